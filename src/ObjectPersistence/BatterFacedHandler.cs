/*
 * Callback type with no arguments and no result.
 */
namespace ObjectPersistence
{
    public delegate void BatterFacedHandler();
}
