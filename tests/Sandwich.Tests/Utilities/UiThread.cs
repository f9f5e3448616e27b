namespace Sandwich.Tests.Utilities;

/// <summary>
/// A UI thread as the program's: an STA thread that runs a message loop, so the engine's threads
/// can Invoke onto the controls made on it. Each step runs there, its awaits resuming there too.
/// </summary>
public static class UiThread
{
    /// <summary>
    /// Posts through a control of the UI thread. Mono's WindowsFormsSynchronizationContext posts through one
    /// control, made on the thread that first made any control (often a test's thread, with no message loop),
    /// so it is neither used here nor installed by the controls the steps make.
    /// </summary>
    private sealed class ControlContext(Control pump) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object? state) => pump.BeginInvoke(d, state);
    }

    private static readonly Lazy<SynchronizationContext> _context = new(() =>
    {
        var started = new TaskCompletionSource<SynchronizationContext>();
        var thread = new Thread(() =>
        {
            WindowsFormsSynchronizationContext.AutoInstall = false;
            // As Program: an exception on the UI thread is handled (the program logs it) rather than ending the loop.
            Application.ThreadException += (s, e) => { };
            var pump = new Control();
            pump.CreateControl();
            SynchronizationContext.SetSynchronizationContext(new ControlContext(pump));
            started.SetResult(SynchronizationContext.Current);
            Application.Run();
        }) { IsBackground = true, Name = "Test UI" };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        return started.Task.Result;
    });

    public static Task Run(Func<Task> step)
    {
        var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        _context.Value.Post(async _ =>
        {
            try
            {
                await step();
                done.SetResult(true);
            }
            catch (Exception ex)
            {
                done.SetException(ex);
            }
        }, null);
        return done.Task;
    }
}
