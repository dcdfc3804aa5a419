/*
 * Fixed tuning values shared by the simulation: energy and form caps, multipliers for
 * non-interactive play, bench energy shares per tier, new-game percentages and promotion-score
 * deltas. RoleToShortString turns a player role into a short position label for display.
 */
using UnityEngine;

namespace ObjectPersistence
{
    public static class Constants
    {
        #region Generic Constants
        //Energy
        public static readonly int MaxEnergy = 10000;

        //Form
        public static readonly int MaxForm = 10000;

        //Sim multipliers
        public static readonly float NonInteractiveSkillXPMultipler = 0.20f;
        /// <summary>
        /// Skill.RawValue and RawValuePotential multiply the stored value by this when the owner is
        /// not in an interactive sim, then round up; for example, a stored 101 reads as ceil(50.5)
        /// = 51.
        /// </summary>
        public static readonly float NonInteractiveSkillValueMultiplier = 0.5f;
        public static readonly float NonInteractiveEnergyDecreaseMultiplier = .50f;

        //Increases
        public static readonly float DailyBaseEnergyIncrease = 0.05f;
        /// <summary>
        /// Lower tiers give a benched player a larger energy share, from 0.5 at A down to 0.2 at
        /// CYVERA.
        /// </summary>
        public static readonly float BenchedEnergyPercentage_A = 0.5f;
        public static readonly float BenchedEnergyPercentage_AA = 0.4f;
        public static readonly float BenchedEnergyPercentage_AAA = 0.3f;
        public static readonly float BenchedEnergyPercentage_CYVERA = 0.2f;

        //New Season
        public static readonly float NewGameEnergyPercentage = 1.00f;
        public static readonly float NewGameFormPercentage = 0.5f;

        //Team Constants
        public static readonly float HomeTeamAdvantage = 1.05f;

        //Cash Constants
        public static readonly float CurrencyEarnedDuringSim = .25f;

        /// <summary>
        /// Eight entries, ordered from the largest gain to the largest loss; the last three are
        /// negative.
        /// </summary>
        public static readonly float[] PromotionScoreDelta = { 0.12f,
                                                        0.06f,
                                                        0.045f,
                                                        0.030f,
                                                        0.015f,
                                                        -0.010f,
                                                        -0.030f,
                                                        -.060f};
        public static readonly float PromotionScoreDelta_Benched = -.1f;

        #endregion

        /// <summary>
        /// Maps each role to its usual baseball position abbreviation; None maps to "??".
        /// </summary>
        public static string RoleToShortString(PlayerRole role)
        {
            switch (role)
            {
                case PlayerRole.None:
                    return "??";
                case PlayerRole.Pitcher:
                    return "P";
                case PlayerRole.Catcher:
                    return "C";
                case PlayerRole.FirstBaseman:
                    return "1B";
                case PlayerRole.SecondBaseman:
                    return "2B";
                case PlayerRole.ThirdBaseman:
                    return "3B";
                case PlayerRole.Shortstop:
                    return "SS";
                case PlayerRole.LeftFielder:
                    return "LF";
                case PlayerRole.CenterFielder:
                    return "CF";
                case PlayerRole.RightFielder:
                    return "RF";
                case PlayerRole.DesignatedHitter:
                    return "DH";
            }
            // Reached for any role value that no case matches, so such values display the same as
            // None.
            return "??";
        }

    }
}
