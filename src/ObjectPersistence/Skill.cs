/*
 * Holds one skill's stored value and converts between value and level with a power curve: level =
 * raw^(4/11) and raw = level^2.75, so level 99 needs roughly 3.1 × 10^5 raw. Reads are scaled down
 * when the owner is not in an interactive sim. Gains go through Increase with an experience or
 * training buff and are capped at MaxLevelRaw. Calculated combines Buff, equipment and Boost into
 * an effective value. Changing any skill other than OVR, FORM or type 0 marks the owner's cached
 * OVR invalid.
 */
using UnityEngine;
using System;


namespace ObjectPersistence
{
    public class Skill
    {
        #region Static Values
        /// <summary>
        /// Applied only in debug builds and only to gains made in a non-interactive sim.
        /// </summary>
        public static float DebugXPMultiplier = 1f;

        public static readonly int MaxLevel = 99;
        #endregion

        /// <summary>
        /// The ceiling of 99^2.75, which is the cap Increase clamps both stored values to.
        /// </summary>
        public readonly int MaxLevelRaw;


        public SkillType Type;
        private int _rawValue;
        /// <summary>
        /// The getter dereferences Owner, so it needs an owner; the setter does not.
        /// </summary>
        public int RawValue
        {
            get
            {
                float simAdjust = Owner.InteractiveSim ? 1f : Constants.NonInteractiveSkillValueMultiplier;
                return Mathf.CeilToInt(_rawValue * simAdjust);
            }
            set
            {
                _rawValue = value;
                _rawValuePotential = value;
                // Setting a value also resets the potential, so any gap between the two
                // disappears.
                if( Owner != null && Type != SkillType.OVR && Type != SkillType.FORM && Type != 0 )
                    Owner.InvalidCachedOVR = true;
            }
        }

        private int _rawValuePotential;
        /// <summary>
        /// Grows by the full gain, without the non-interactive XP multiplier, so it can run ahead
        /// of the stored value.
        /// </summary>
        public int RawValuePotential
        {
            get
            {
                float simAdjust = Owner.InteractiveSim ? 1f : Constants.NonInteractiveSkillValueMultiplier;
                return Mathf.CeilToInt(_rawValuePotential * simAdjust);
            }
        }
        public int Boost;
        public float Buff;
        public float TrainingBuff;
        public float ExperienceBuff;
        public IPlayer Owner;

        public Skill()
        {
            MaxLevelRaw = Mathf.CeilToInt(LevelToRawValue((float)MaxLevel));
        }

        /// <summary>
        /// Shares the Owner reference instead of copying the player.
        /// </summary>
        public Skill(Skill skill)
        {
            Owner = skill.Owner;
            Type = skill.Type;
            _rawValue = skill._rawValue;
            _rawValuePotential = skill._rawValuePotential;
            this.Boost = skill.Boost;
            this.Buff = skill.Buff;
            this.TrainingBuff = skill.TrainingBuff;
            this.ExperienceBuff = skill.ExperienceBuff;

            MaxLevelRaw = Mathf.CeilToInt(LevelToRawValue((float)MaxLevel));
        }

        public void ResetRawValuePotential()
        {
            _rawValuePotential = _rawValue;
        }

        /// <summary>
        /// Sums level bonuses from every item of equipment; Calculated repeats the same sum.
        /// </summary>
        public float GetGearBoost()
        {
            float boost = 0.0f;

            if ((Owner != null) && (Owner.EquipmentList != null))
            {
                foreach (Equipment currentEquipment in Owner.EquipmentList)
                {
                    boost += currentEquipment.GetValueForSkill(Type);
                }
            }

            return boost;
        }

        /// <summary>
        /// Buff scales raw value, equipment adds levels converted back to raw, and Boost adds
        /// further levels on top of those; the total is then scaled by the veteran multiplier for
        /// non-human players when the human's team is in CYVERA.
        /// </summary>
        public float Calculated()
        {

            float equipmentBuff = 0.0f;

            if ((Owner != null) && (Owner.EquipmentList != null))
            {
                foreach (Equipment currentEquipment in Owner.EquipmentList)
                {
                    equipmentBuff += currentEquipment.GetValueForSkill(Type);
                }
            }


            float developmentBuff = 1f;

            // Reads HumanPlayer.Team, so a human player with a team must exist.
            if( Owner != CYVERAGameState.Instance.HumanPlayer && CYVERAGameState.Instance.HumanPlayer.Team.TeamTier == Tier.CYVERA )
            {
                developmentBuff = Promoter.Instance.GetVeteranMultiplier();
            }

            float equipmentBuffValue = 0;
            //Buff
            float buf = RawValue * (1f + Buff);


            // Adds the gear levels to the fractional level and converts back, keeping only the raw
            // amount above RawValue.
            if( equipmentBuff > 0f )
            {
                //boost equipment skill raw values
                equipmentBuffValue = LevelToRawValue( ToLevelFloat() + equipmentBuff ) - RawValue;
            }


            //Boost
            float boost = 0;
            // Example with raw 1000, Buff 0.1, no gear and multiplier 1: the buffed part is 1100.
            // ToLevel floors 12.33 to 12, and with Boost 2 the boost is 14^2.75 - 1000, about 419,
            // for about 1519 in total.
            if (Boost > 0)
            {
                boost = LevelToRawValue(ToLevel() + equipmentBuff + Boost) - ( RawValue + equipmentBuffValue );
            }

            return (buf + boost + equipmentBuffValue) * developmentBuff;
        }

        // For calculating e.g. what we did last game
        public int valueToLevel( float val )
        {
            // Floors the level, so 12.9 reports as 12.
            return Mathf.FloorToInt(valueToLevelFloat( val ));
        }

        public float valueToLevelFloat( float val )
        {
            return Mathf.Pow(val, 0.3636363636363636f);
        }

        public int ToLevel()
        {
            return valueToLevel( RawValue );
        }

        //to allow us to see the progress to the next level
        public float ToLevelFloat( bool forceNotSimming = false )
        {

            //get level based on raw value, not the calculated OVR value

            float raw = forceNotSimming ? _rawValue : RawValue;

            return valueToLevelFloat(raw);
        }

        public int ToEffectiveLevel()
        {
           // The level the combined value reaches, floored.
           return valueToLevel( Calculated() );
        }

        public static float LevelToRawValue(float level)
        {
            return Mathf.Pow(level, 275.0f / 100.0f);
        }

        public static int LevelToValue(int level)
        {
            // Convert.ToInt32 rounds to the nearest integer, and halves go to the even neighbour.
            return Convert.ToInt32(LevelToRawValue(level));
        }

        /// <summary>
        /// Raw 1000 sits at level 12: (1000 - 12^2.75) / (13^2.75 - 12^2.75) is about (1000 - 928)
        /// / 229, or 0.31.
        /// </summary>
        public float percentageNeededForNextLevel()
        {
            int myLevel = ToLevel();
            float myValAtLevel = LevelToRawValue(myLevel);
            return (_rawValue - myValAtLevel) / (LevelToRawValue(myLevel + 1) - myValAtLevel);
        }

        public void IncreaseInGame( float increase )
        {
            Increase( increase, ExperienceBuff );
        }

        public void IncreaseInTraining( float increase )
        {
            Increase( increase, TrainingBuff );
        }

        /// <summary>
        /// Example: increase 100 with buff 0.5 gives 150. In a non-interactive sim the stored value
        /// gains ceil(150 × 0.2) = 30 and the potential gains 150. Rounding up means any positive
        /// gain adds at least 1, and both results are clamped to the range 0 to MaxLevelRaw.
        /// </summary>
        private void Increase( float increase, float buff )
        {

            float adjust = Owner.InteractiveSim ? 1f : Constants.NonInteractiveSkillXPMultipler;

            if (Debug.isDebugBuild && !Owner.InteractiveSim)
            {
                adjust *= DebugXPMultiplier;
            }

            float inc = increase * ( 1f + buff );
            _rawValue += Mathf.CeilToInt(inc * adjust);
            _rawValuePotential += Mathf.CeilToInt(inc);
            _rawValue = Mathf.Clamp(_rawValue, 0, MaxLevelRaw);
            _rawValuePotential = Mathf.Clamp(_rawValuePotential, 0, MaxLevelRaw);


            if( Type != SkillType.OVR && Type != SkillType.FORM && Type != 0 )
                Owner.InvalidCachedOVR = true;
        }
    }
}
