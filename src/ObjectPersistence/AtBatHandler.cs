/*
 * Callback type that receives the AtBat outcome and returns nothing.
 */
namespace ObjectPersistence
{
    public delegate void AtBatHandler(AtBat outcome);
}
