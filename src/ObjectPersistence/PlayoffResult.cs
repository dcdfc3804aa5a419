/*
 * Playoff outcome, running from Missed at 0 through Eliminated to Won at 2.
 */
namespace ObjectPersistence
{
    public enum PlayoffResult
    {
        Missed,
        Eliminated,
        Won
    }
}
