/*
 * Parameterless callback type with no return value.
 */
namespace ObjectPersistence
{
    public delegate void FieldingTouchHandler();
}
