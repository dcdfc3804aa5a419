/*
 * Single lookup from a PlayerStatType to its IPlayerStat.
 */
namespace ObjectPersistence
{
    public interface IStatProvider
    {
        IPlayerStat GetStat(PlayerStatType type);
    }
}
