/*
 * A read-only stat: its type, its numeric value and its display strings.
 */
namespace ObjectPersistence
{
    public interface IPlayerStat
    {
        PlayerStatType Type { get; }
        float Value { get; }
        string DisplayValue { get; }
        string DisplayName { get; }
        string ShortName { get; }
    }
}
