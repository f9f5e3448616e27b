/*
 * Turns a label into a help link. It shows the help cursor, draws a dashed underline under its
 * text once the mouse hovers, and on click opens a message box showing InfoText. _mouseEnter
 * carries the hover state from the mouse handlers to OnPaint, and each change is followed by
 * Invalidate so the underline appears or disappears. Every override logs exceptions to the UI
 * logger and swallows errors from logging.
 */
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using System.ComponentModel;

namespace Sandwich.CustomControls
{
    public class swInfoLabel : swLabel
    {
        /// <summary>
        /// Set on hover rather than on enter, so the underline appears only after the system hover
        /// delay; it is cleared on leave.
        /// </summary>
        private bool _mouseEnter = false;

        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design", "System.Drawing.Design.UITypeEditor")]
        public string InfoText { get; set; }

        /// <summary>
        /// Only the getter is overridden, so reads return the help cursor whatever value is
        /// assigned.
        /// </summary>
        public override Cursor Cursor
        {
            get
            {
                return Cursors.Help;
            }
        }

        protected override async void OnMouseEnter(EventArgs e)
        {
            try
            {
                base.OnMouseEnter(e);
            }
            catch (System.Exception ex)
            {
                // log the error
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (System.Exception)
                {
                }
            }
        }

        protected override async void OnMouseHover(EventArgs e)
        {
            try
            {
                base.OnMouseHover(e);
                _mouseEnter = true;

                Invalidate();
            }
            catch (System.Exception ex)
            {
                // log the error
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (System.Exception)
                {
                }
            }
        }

        protected override async void OnMouseLeave(EventArgs e)
        {
            try
            {
                base.OnMouseLeave(e);
                _mouseEnter = false;

                Invalidate();
            }
            catch (System.Exception ex)
            {
                // log the error
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (System.Exception)
                {
                }
            }
        }

        protected override async void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);
                if (!_mouseEnter)
                {
                    return;
                }

                // Measures the displayed Text in the label's font so the underline matches the
                // text width. The underline starts at the left padding on the bottom pixel row.
                var size = TextRenderer.MeasureText(Text, Font);
                e.Graphics.DrawLine(new Pen(ForeColor) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash }, new Point(Padding.Left, Height - 1), new Point(Padding.Left + size.Width, Height - 1));
            }
            catch (System.Exception ex)
            {
                // log the error
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (System.Exception)
                {
                }
            }
        }

        protected override async void OnClick(EventArgs e)
        {
            try
            {
                base.OnClick(e);
                // Runs after base.OnClick, so Click subscribers run before the message box is
                // shown.
                swMessageBox.Show(InfoText, "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (System.Exception ex)
            {
                // log the error
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (System.Exception)
                {
                }
            }
        }
    }
}
