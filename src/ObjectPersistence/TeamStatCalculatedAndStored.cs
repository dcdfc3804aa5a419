/*
 * Derives two team statistics on demand from the Wins and Losses stats of an ITeam, so nothing is
 * cached and each read reflects the current totals. Win percentage needs only its own team and is
 * read through Value. Games behind compares against a lead team, so it must be read through
 * CalcValue with that team as the single argument, while its Value only logs an error and returns
 * -1.
 */
using UnityEngine;

namespace ObjectPersistence
{
    public class TeamStatWinPercentage : ITeamStat
    {
        /// <summary>
        /// The team whose Wins and Losses stats are read on every request.
        /// </summary>
        ITeam _provider;
        TeamStatType _type;

        public TeamStatWinPercentage(TeamStatType type, ITeam provider)
        {
            _type = type;
            _provider = provider;
        }

        public float Value
        {
            get
            {
                float wins = _provider.GetStat(TeamStatType.Wins).Value;
                float losses = _provider.GetStat(TeamStatType.Losses).Value;
                // A team with no games yet reports 0 rather than dividing by zero.
                if (wins + losses == 0) return 0;
                // For example, 6 wins and 2 losses give 6 / 8 = 0.75, a fraction rather than a
                // percentage.
                return wins / (wins + losses);
            }
        }

        public float CalcValue(params object[] args)
        {
            return Value;
        }

        public TeamStatType StatType
        {
            get
            {
                return _type;
            }

            set
            {
                _type = value;
            }
        }
    }

    public class GamesBehind : ITeamStat
    {
        ITeam _provider;
        TeamStatType _type;

        public GamesBehind(TeamStatType type, ITeam provider)
        {
            _type = type;
            _provider = provider;
        }

        public float Value
        {
            get
            {
                Debug.LogError("Cannot use .Value with TeamStatType.GamesBehind. Use CalcValue instead.");
                return -1f;
            }
        }

        public float CalcValue(params object[] args)
        {
            // A wrong argument count is only logged and execution continues, so an empty call
            // still fails at args[0] and any arguments after the first are ignored.
            if(args.Length != 1)  Debug.LogError("Must supply lead team to TeamStatType.GamesBehind");
            ITeam leadTeam = (ITeam)args[0];

            float leadWins = leadTeam.GetStat(TeamStatType.Wins).Value;
            float leadLosses = leadTeam.GetStat(TeamStatType.Losses).Value;
            // Signed differences are used, so a team ahead of the lead team shows a
            // negative value. For example, a lead of 10-5 against 8-7 gives (2 + 2) / 2 = 2.
            float behind = ((leadWins - _provider.GetStat(TeamStatType.Wins).Value) + (_provider.GetStat(TeamStatType.Losses).Value - leadLosses)) / 2f;
            return behind;
        }

        public TeamStatType StatType
        {
            get
            {
                return _type;
            }

            set
            {
                _type = value;
            }
        }
    }
}
