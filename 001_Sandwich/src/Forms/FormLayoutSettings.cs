/*
 * Captures a Windows Forms window's placement into plain properties and later applies it back to a
 * form. The Get methods read from a form, and the Set methods write to one. The two Size methods
 * do the same job as the LocationAndSize pair but leave the position alone. For a maximised or
 * minimised window, the recorded rectangle is the normal-state one from RestoreBounds. Restoring
 * then brings back both the state and the size the window returns to when un-maximised.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.Forms
{
    public class FormLayoutSettings
    {
        public string FormName { get; set; }
        public bool WindowMaximised { get; set; }
        public bool WindowMinimised { get; set; } = false;
        public Point WindowLocation { get; set; } = new Point(0, 0);
        public Size WindowSize { get; set; } = new Size(0, 0);
        public Dictionary<string, object> CustomProperties { get; set;} = new Dictionary<string, object>();
            /// <summary>
            /// Exactly one of WindowMaximised and WindowMinimised ends up true, or neither for a
            /// normal window. The final else branch covers Minimized, the one remaining
            /// FormWindowState.
            /// </summary>
            public void GetFormLocationAndSize(Form frm)
        {
            if (frm.WindowState == FormWindowState.Maximized)
            {
                WindowMaximised = true;
                WindowMinimised = false;
                // While maximised, Location and Size give the maximised bounds. RestoreBounds
                // keeps the rectangle the user had before, so that is what gets stored.
                WindowLocation = frm.RestoreBounds.Location;
                WindowSize = frm.RestoreBounds.Size;
                return;
            }

            else if (frm.WindowState == FormWindowState.Normal)
            {
                 WindowLocation = frm.Location;
                 WindowMaximised = false;
                 WindowMinimised = false;
                 WindowSize = frm.Size;
                return;
            }
            else
            {
                WindowLocation = frm.RestoreBounds.Location;
                WindowMaximised = false;
                WindowMinimised = true;
                WindowSize = frm.RestoreBounds.Size;
                return;
            }
        }

        public void SetFormLocationsAndSize(Form frm)
        {
            // Without Manual start positioning, the form's default start position can override the
            // Location assigned below when the form is shown.
            frm.StartPosition = FormStartPosition.Manual;

            if (WindowMaximised)
            {
                // Location and Size are applied before switching to Maximized, so they become the
                // bounds the window returns to when the user restores it.
                frm.Location = WindowLocation;
                frm.Size = WindowSize;
                frm.WindowState = FormWindowState.Maximized;
                return;
            }
            else if (WindowMinimised)
            {
                frm.Location = WindowLocation;
                frm.Size = WindowSize;
                frm.WindowState = FormWindowState.Minimized;
                return;
            }
            else
            {
                // The state is forced to Normal first so that the following Location and Size
                // apply to the visible window rather than to a maximised or minimised one.
                frm.WindowState = FormWindowState.Normal;
                frm.Location = WindowLocation;
                frm.Size = WindowSize;
                return;
            }
        }

        /// <summary>
        /// Records state and size like GetFormLocationAndSize but leaves WindowLocation unchanged,
        /// so a previously stored position survives.
        /// </summary>
        public void GetFormSize(Form frm)
        {
            if (frm.WindowState == FormWindowState.Maximized)
            {
                WindowMaximised = true;
                WindowMinimised = false;
                WindowSize = frm.RestoreBounds.Size;
                return;
            }

            else if (frm.WindowState == FormWindowState.Normal)
            {
                WindowMaximised = false;
                WindowMinimised = false;
                WindowSize = frm.Size;
                return;
            }
            else
            {
                WindowMaximised = false;
                WindowMinimised = true;
                WindowSize = frm.RestoreBounds.Size;
                return;
            }
        }

        public void SetFormSize(Form frm)
        {

            // The order of steps mirrors SetFormLocationsAndSize, but StartPosition and Location
            // are untouched.
            if (WindowMaximised)
            {
                frm.Size = WindowSize;
                frm.WindowState = FormWindowState.Maximized;
                return;
            }
            else if (WindowMinimised)
            {
                frm.Size = WindowSize;
                frm.WindowState = FormWindowState.Minimized;
                return;
            }
            else
            {
                frm.WindowState = FormWindowState.Normal;
                frm.Size = WindowSize;
                return;
            }
        }
    }
}
