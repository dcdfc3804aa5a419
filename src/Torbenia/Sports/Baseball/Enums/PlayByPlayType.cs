/*
 * Kinds of play-by-play entries; members take implicit values from 0 (BaseRun) to 18 (Debug), so
 * reordering them changes each member's integer value.
 */
namespace Torbenia.Sports.Baseball.Enums
{
    public enum PlayByPlayType
    {
        BaseRun,
        BaseRunAttempt,
        BaseRunAttemptSafeAtHome,
        BaseRunSafeAtHome,
        HomeRun,
        RunScored,
        Hit,
        StrikeOut,
        Walk,
        WildPitch,
        Catch,
        OutCount,
        Steal,
        EndMatch,
        TeamAtBat,
        MultipleOuts,
        NewPlay,
        Error,
        Debug
    }
}
