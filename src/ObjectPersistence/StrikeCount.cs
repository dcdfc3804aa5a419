/*
 * Strike counts from None at 0 to Two at 2, with no member for a third strike.
 */
namespace ObjectPersistence
{
    public enum StrikeCount
    {
        None,
        One,
        Two
    }
}
