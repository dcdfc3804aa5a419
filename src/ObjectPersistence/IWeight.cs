/*
 * Arithmetic-like weight: Add, Subtract and Scale return T values, alongside Range and ToArray.
 */
namespace ObjectPersistence
{
    public interface IWeight<T>
    {
        float Range();
        float[] ToArray();
        T Add(T v);
        T Subtract(T v);
        T Scale(float f);
    }
}
