/*
 * Thread lifecycle states numbered 0 to 3, with None as the default value.
 */
namespace ThreadManagement
{
    public enum ThreadStatus
    {
        None,
        Ready,
        Running,
        Finished
    }
}
