using System;
using System.Drawing;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich
{
    /// <summary>
    /// Members of the newer Windows Forms that net48 lacks: Application.SetDefaultFont and
    /// Control.InvokeAsync.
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
