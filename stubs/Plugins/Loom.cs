// Stand-in for the Loom threading helper (plug-in not available here).
using System;
using System.Threading;
using UnityEngine;

public static class Loom
{
    // Runs the action on a new thread; an exception is logged, as Unity does for its threads.
    public static Thread RunAsync(Action a)
    {
        Thread thread = new Thread(() =>
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        });
        thread.Start();
        return thread;
    }
}
