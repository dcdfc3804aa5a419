/*
 * Keeps a team statistic as a plain stored number that callers set and read directly, and reports
 * which stat types are derived instead of stored.
 */
namespace ObjectPersistence
{
    public class TeamStat : ITeamStat
    {
        TeamStatType _type;
        float _value = -1;

        public TeamStat(TeamStatType type, int statValue)
        {
            // The integer argument is stored as a float.
            _value = statValue;
            _type = type;
        }

        public float Value
        {
            get
            {
                return _value;
            }

            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// A stored stat needs no context, so any arguments are ignored and the stored number comes
        /// back.
        /// </summary>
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

        /// <summary>
        /// Returns true only for WinPercentage and GamesBehind, the two types derived from other
        /// stats rather than held as a number.
        /// </summary>
        public static bool IsCalculatedStat(TeamStatType statType)
        {
            switch (statType)
            {
                case TeamStatType.WinPercentage:
                case TeamStatType.GamesBehind:
                    return true;
                default:
                    return false;
            }
        }
    }
}
