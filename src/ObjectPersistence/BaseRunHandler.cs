/*
 * Callback type given the number of bases run, as an int.
 */
namespace ObjectPersistence
{
    public delegate void BaseRunHandler(int basesRun);
}
