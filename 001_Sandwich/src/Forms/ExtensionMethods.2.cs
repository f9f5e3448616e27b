/*
 * General extension helpers. They iterate a list in reverse, read an enum member's Description
 * attribute, format a colour as a hex string, and restore a minimized form through the Win32
 * ShowWindow call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Sandwich.Forms
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Walks the indices from Count-1 down to 0 without copying or reversing the list. Count is
        /// read once, when enumeration begins.
        /// </summary>
        public static IEnumerable<T> FastReverse<T>(this IList<T> items)
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                yield return items[i];
            }
        }
        /// <summary>
        /// Returns null when the value is not a single named member, such as a combined flags value
        /// or an undefined number, or when that member has no DescriptionAttribute.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            Type type = value.GetType();
            string name = Enum.GetName(type, value);
            if (name != null)
            {
                System.Reflection.FieldInfo field = type.GetField(name);
                if (field != null)
                {
                    DescriptionAttribute attr =
                           Attribute.GetCustomAttribute(field,
                             typeof(DescriptionAttribute)) as DescriptionAttribute;
                    if (attr != null)
                    {
                        return attr.Description;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Alpha is dropped. For example, Color.FromArgb(255, 128, 0) gives "#FF8000".
        /// </summary>
        public static string HexCode(this Color c)
        {
            return "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
        }

        #region "Restore minimized window"
        [DllImport("user32.dll")]
        static extern int ShowWindow(IntPtr hWnd, uint Msg);

        const uint SW_RESTORE = 0x09;
        /// <summary>
        /// Does nothing unless the form is minimized. ShowWindow then restores it to its previous
        /// size and position.
        /// </summary>
        public static void Restore(this Form form)
        {
            if (form.WindowState == FormWindowState.Minimized)
            {
                ShowWindow(form.Handle, SW_RESTORE);  // SW_RESTORE = 9
            }
        }
        #endregion
    }
}
