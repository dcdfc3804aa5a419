/*
 * Callback signature that takes no arguments and returns nothing.
 */
namespace ObjectPersistence
{
    public delegate void OnDurabilityOverAction();
}
