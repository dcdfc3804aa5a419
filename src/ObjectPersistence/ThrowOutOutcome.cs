/*
 * Result of a throw-out attempt, where Out is 0 and the default and Safe is 1.
 */
namespace ObjectPersistence
{
    public enum ThrowOutOutcome
    {
        Out,
        Safe
    }
}
