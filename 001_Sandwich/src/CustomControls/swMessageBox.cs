/*
 * Static entry points that build a swMessageBoxForm from the given arguments, show it modally and
 * return the DialogResult the user closed it with. Each overload passes its arguments straight to
 * the matching form constructor and then calls ShowDialog, with or without an owner window. The
 * using block disposes the form once the dialog has closed. The overloads taking an IWin32Window
 * differ from their ownerless counterparts only in passing that owner to ShowDialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.CustomControls
{
    ///  <summary>
    ///  Provides methods to display a custom message box to the user
    ///  </summary>
    public abstract class swMessageBox
    {
        public static DialogResult Show(string text)
        {
            // The result is copied out inside the using block because the form is disposed on
            // leaving it; DialogResult is an enum value, so the copy stays valid afterwards.
            DialogResult result;
            using (swMessageBoxForm messageBox = new swMessageBoxForm(text))
            {
                result = messageBox.ShowDialog();
            }
            return result;
        }

        public static DialogResult Show(string text, string caption)
        {
            DialogResult result;
            using (swMessageBoxForm messageBox = new swMessageBoxForm(text, caption))
            {
                result = messageBox.ShowDialog();
            }
            return result;
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            DialogResult result;
            using (swMessageBoxForm messageBox = new swMessageBoxForm(text, caption, buttons))
            {
                result = messageBox.ShowDialog();
            }
            return result;
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            DialogResult result;
            using (swMessageBoxForm messageBox = new swMessageBoxForm(text, caption, buttons, icon))
            {
                result = messageBox.ShowDialog();
            }
            return result;
        }

        /// <summary>
        /// Uses the same call pattern as the others; the four-argument form constructor taking a
        /// Size is what separates this overload from the one taking a MessageBoxIcon.
        /// </summary>
        public static DialogResult Show(string filePath, string caption, MessageBoxButtons buttons, Size maxSize)
        {
            DialogResult result;
            using (swMessageBoxForm messageBox = new swMessageBoxForm(filePath, caption, buttons, maxSize))
            {
                result = messageBox.ShowDialog();
            }
            return result;
        }

        /// <summary>
        /// Returns from inside the using block: ShowDialog's result is evaluated first and the form
        /// is still disposed before the caller gets it. The callBacks array is passed through
        /// unchanged.
        /// </summary>
        public static DialogResult Show(string linkText, Action[] callBacks, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (swMessageBoxForm messageBox = new swMessageBoxForm(linkText, callBacks, caption, buttons, icon))
            {
                return messageBox.ShowDialog();
            }
        }

        public static DialogResult Show(IWin32Window owner, string text)
        {
            DialogResult result;
            using (swMessageBoxForm messageBox = new swMessageBoxForm(text))
            {
                result = messageBox.ShowDialog(owner);
            }
            return result;
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption)
        {
            DialogResult result;
            using (swMessageBoxForm messageBox = new swMessageBoxForm(text, caption))
            {
                result = messageBox.ShowDialog(owner);
            }
            return result;
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons)
        {
            DialogResult result;
            using (swMessageBoxForm messageBox = new swMessageBoxForm(text, caption, buttons))
            {
                result = messageBox.ShowDialog(owner);
            }
            return result;
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            DialogResult result;
            using (swMessageBoxForm messageBox = new swMessageBoxForm(text, caption, buttons, icon))
            {
                result = messageBox.ShowDialog(owner);
            }
            return result;
        }

        public static DialogResult Show(IWin32Window owner, string linkText, Action[] callBacks, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (swMessageBoxForm messageBox = new swMessageBoxForm(linkText, callBacks, caption, buttons, icon))
            {
                return messageBox.ShowDialog(owner);
            }
        }
    }
}
