/*
 * Delegate type for a parameterless method that returns the non-generic IEnumerator imported here.
 */
using System.Collections;

namespace ThreadManagement
{
    public delegate IEnumerator CoroutineToThread();
}
