using System;
using System.Drawing;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich
{
    /// <summary>
    /// Members of the newer .NET that net48 lacks: Application.SetDefaultFont, Control.InvokeAsync,
    /// Control.Invoke<T>, Timer.DisposeAsync, DateTime.UnixEpoch, the CancelTryContinue buttons and
    /// their results, and the TimeSpan multiply and divide operators.
    /// </summary>
    internal static class ApplicationCompat
    {
        /// <summary>
        /// Runs the callback on the control's UI thread; the task ends when it has run.
        /// </summary>
        public static Task InvokeAsync(this Control control, Action callback)
        {
            var done = new TaskCompletionSource<bool>();
            control.BeginInvoke(new Action(() =>
            {
                try
                {
                    callback();
                    done.SetResult(true);
                }
                catch (Exception ex)
                {
                    done.SetException(ex);
                }
            }));
            return done.Task;
        }

        /// <summary>
        /// Runs the function on the control's UI thread and returns its result.
        /// </summary>
        public static T Invoke<T>(this Control control, Func<T> method) => (T)control.Invoke(method);

        public static Task DisposeAsync(this System.Threading.Timer timer)
        {
            timer.Dispose();
            return Task.CompletedTask;
        }

        extension(DateTime)
        {
            public static DateTime UnixEpoch => new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        }

        extension(MessageBoxButtons)
        {
            public static MessageBoxButtons CancelTryContinue => (MessageBoxButtons)6;
        }

        extension(DialogResult)
        {
            public static DialogResult TryAgain => (DialogResult)10;

            public static DialogResult Continue => (DialogResult)11;
        }

        extension(TimeSpan)
        {
            public static TimeSpan operator *(TimeSpan timeSpan, double factor) => TimeSpan.FromTicks((long)Math.Round(timeSpan.Ticks * factor));

            public static double operator /(TimeSpan timeSpan, TimeSpan divisor) => (double)timeSpan.Ticks / divisor.Ticks;
        }

        extension(Application)
        {
            /// <summary>
            /// The font becomes the default font of every control created after the call.
            /// </summary>
            public static void SetDefaultFont(Font font)
            {
                const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;
                // .NET Framework keeps the default in a static field of Control.
                FieldInfo field = typeof(Control).GetField("defaultFont", flags);
                if (field != null)
                {
                    field.SetValue(null, font);
                    return;
                }
                // Mono reads it from the current theme.
                Assembly winForms = typeof(Control).Assembly;
                object theme = winForms.GetType("System.Windows.Forms.ThemeEngine")?.GetProperty("Current", flags)?.GetValue(null);
                winForms.GetType("System.Windows.Forms.Theme")?.GetField("default_font", flags)?.SetValue(theme, font);
            }
        }
    }
}

namespace System.Threading
{
    /// <summary>
    /// The PeriodicTimer of the newer .NET: each WaitForNextTickAsync ends at the next multiple of
    /// the period; a tick missed while the caller was busy ends the next wait at once.
    /// </summary>
    internal sealed class PeriodicTimer : IDisposable
    {
        private readonly TimeSpan _period;
        private DateTime _next;
        private bool _disposed;

        public PeriodicTimer(TimeSpan period)
        {
            _period = period;
            _next = DateTime.UtcNow + period;
        }

        public async Task<bool> WaitForNextTickAsync(CancellationToken cancellationToken = default)
        {
            if (_disposed) { return false; }
            var delay = _next - DateTime.UtcNow;
            if (delay > TimeSpan.Zero)
            {
                await Task.Delay(delay, cancellationToken);
            }

            _next = _next + _period > DateTime.UtcNow ? _next + _period : DateTime.UtcNow + _period;
            return !_disposed;
        }

        public void Dispose() => _disposed = true;
    }
}
