/*
 * Two-valued result in which Positive is 0 and so the default value.
 */
namespace ObjectPersistence
{
    public enum Outcome
    {
        Positive,
        Negative
    }
}
