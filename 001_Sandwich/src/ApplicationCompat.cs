using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Sandwich
{
    /// <summary>
    /// Application.SetDefaultFont of the newer Windows Forms, which net48 lacks: the font becomes
    /// the default font of every control created after the call.
    /// </summary>
    internal static class ApplicationCompat
    {
        extension(Application)
        {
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
