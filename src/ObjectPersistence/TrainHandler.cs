/*
 * Callback signature with no parameters and no return value.
 */
namespace ObjectPersistence
{
    public delegate void TrainHandler();
}
