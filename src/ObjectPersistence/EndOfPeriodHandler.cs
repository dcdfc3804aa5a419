/*
 * Callback type taking nothing and returning nothing.
 */
namespace ObjectPersistence
{
    public delegate void EndOfPeriodHandler();
}
