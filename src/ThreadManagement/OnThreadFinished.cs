/*
 * Callback signature with no arguments and a void return.
 */
namespace ThreadManagement
{
    public delegate void OnThreadFinished();
}
