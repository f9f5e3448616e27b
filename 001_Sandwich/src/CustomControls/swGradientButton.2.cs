using System.Drawing.Drawing2D;
using MITEVEX.Engine.Logging;
using Sandwich.Theming;

namespace Sandwich.CustomControls
{
    /// <summary>
    /// A button styled to reveal/hide a control.
    /// Derives from <see cref="swButton"/>.
    /// </summary>
    public class swGradientButton : swButton
    {
        /// <summary>
        /// Gets or sets the hideable control, the hiding and showing of which is controlled by this button.
        /// </summary>
        /// <value>The hideable control.</value>
        public Control HideableControl { get; set; }

        /// <summary>
        /// Raises the <see cref="E:PaintEventArgs" /> event.
        /// </summary>
        /// <param name="pevent">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            try
            {
                base.OnPaint(pevent);
                // With no linked control the button paints as a plain swButton, with no gradient
                // line or arrow.
                if (HideableControl == null)
                {
                    return;
                }

                Graphics g = pevent.Graphics;
                // A strip starting on the bottom pixel row and spanning the width inside the left
                // and right padding; with FillRectangle clipping, only that bottom row shows.
                Rectangle rectangle = new Rectangle(
                    Padding.Left,
                    Height - 1,
                    Width - (Padding.Left + Padding.Right),
                    Height - 1);
                Color backColor = BackColor;

                // Horizontal gradient from the separator colour on the left to the button's own
                // back colour, so the line fades out to the right.
                using (LinearGradientBrush brush = new LinearGradientBrush(
                    new Point(rectangle.Left, rectangle.Bottom),
                    new Point(rectangle.Right, rectangle.Bottom),
                        ThemeColors.FTR_SeparatorLineColor, backColor))
                {
                    g.FillRectangle(brush, rectangle);
                }

                Rectangle toggleConsoleRectangle = new Rectangle(
                    Width - (Padding.Right + 20),
                    0,
                    20,
                    Height - 1);
                // The arrow shows the current state of the linked control: up while it is visible,
                // down while it is hidden.
                string arrow = HideableControl.Visible ? "▲" : "▼";

                TextRenderer.DrawText(
                    g,
                    arrow,
                    new Font(Font.FontFamily, 9f),
                        toggleConsoleRectangle,
                        ForeColor,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:Click" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected override void OnClick(EventArgs e)
        {
            try
            {
                if (HideableControl == null)
                {
                    base.OnClick(e);
                }
                else
                {
                    // Visibility is toggled before the base Click handlers run, so subscribers see
                    // the new state.
                    HideableControl.Visible = !HideableControl.Visible;
                    // Repaint so the arrow glyph matches the new visibility.
                    Invalidate();
                    base.OnClick(e);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }
    }
}
