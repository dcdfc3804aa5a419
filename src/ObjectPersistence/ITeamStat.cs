/*
 * A team stat with a stored Value, a CalcValue taking any arguments, and a settable type.
 */
namespace ObjectPersistence
{
    public interface ITeamStat
    {
        float Value { get; }
        float CalcValue(params object[] args);
        TeamStatType StatType { get; set; }
    }
}
