/*
 * Starts a stopwatch on construction and stops it on Dispose, so a using block times its body.
 */
using System;
using System.Diagnostics;

public struct Timer : IDisposable
{
    string name;
    Stopwatch sw;
    public Timer(string name)
    {
        this.name = name;
        sw = new Stopwatch();
        sw.Start();
    }

    #region IDisposable Members

    public void Dispose()
    {
        sw.Stop();
    }

    #endregion
}
