/*
 * Team standing statistic kinds, numbered implicitly from Wins at 0 to GamesBehind at 7.
 */
namespace ObjectPersistence
{
    public enum TeamStatType
    {
        Wins,
        Losses,
        WinsInLastTen,
        WinningStreak,
        HomeRecord,
        AwayRecord,
        WinPercentage,
        GamesBehind
    }
}
