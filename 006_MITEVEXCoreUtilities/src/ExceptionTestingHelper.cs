/*
 * Deliberately raises exceptions that no caller can catch, each by a different route: an async
 * void method, a one-shot threading timer callback, and a discarded faulted Task.
 */
using System;

namespace MITEVEX.Core.Utilities;

public static class ExceptionTestingHelper
{
    private static void DontUseThisCallback(object state)
    {
        _testTimer?.Dispose();
        throw new Exception("This method illustrates what happens when an exception is thrown inside a System.Threading.Timer eventHandler.");
    }
    /// <summary>
    /// The static field keeps the timer reachable until its callback runs and disposes it.
    /// </summary>
    private static System.Threading.Timer _testTimer;

    public static void ThrowUnhandledExceptionFromAsyncVoid()
    {
        System.Threading.Tasks.Task.Run(() => DontCallThis());
    }

    private static async void DontCallThis()
    {
        throw new Exception("This method illustrates what happens when an exception is thrown inside an async void method from a background thread.");
    }


    public static void ThrowUnhandledExceptionInThreadingTimer()
    {
        _testTimer = new System.Threading.Timer(DontUseThisCallback);
        // Due after 10 ms with period Timeout.Infinite, so the callback runs once.
        _testTimer.Change(10, Timeout.Infinite);
    }


    /// <summary>
    /// The exception is stored in the returned Task, which is discarded, so nothing awaits or
    /// observes it.
    /// </summary>
    public static void ThrowUnhandledExceptionInTask()
    {
        System.Threading.Tasks.Task.Run(() =>
        {
            throw new Exception("This method illustrates what happens when an exception is thrown inside a Task.");
        });
    }
}
