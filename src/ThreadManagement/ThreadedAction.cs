/*
 * Delegate type for a parameterless method that returns nothing.
 */
namespace ThreadManagement
{
    public delegate void ThreadedAction();
}
