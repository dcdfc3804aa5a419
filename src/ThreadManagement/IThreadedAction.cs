/*
 * Interface with a single parameterless void PerformAction method for implementers to supply.
 */
namespace ThreadManagement
{
    public interface IThreadedAction
    {
        void PerformAction();
    }
}
