/*
 * Extends the themed button into a toggle for another control: each click flips HideableControl's
 * visibility and repaints. Painting adds a one-pixel line that fades from the separator color to
 * the button's back color, plus an up or down arrow showing whether the target is visible. With no
 * HideableControl, the button paints and clicks like its base.
 */
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using System.Drawing.Drawing2D;
using System.Windows.Forms.VisualStyles;

namespace Sandwich.CustomControls
{
    public class swGradientButton : swButton
    {
        /// <summary>
        /// Chooses the row of the gradient line; the default, Bottom, places it on the last pixel
        /// row.
        /// </summary>
        public VerticalAlignment LineAlignment { get; set; } = VerticalAlignment.Bottom;
        public Control HideableControl { get; set; } = null;

        public swGradientButton() : base()
        {
        }

        protected override async void OnPaint(PaintEventArgs pevent)
        {
            try
            {
                base.OnPaint(pevent);

                if (HideableControl == null)
                {
                    return;
                }

                Graphics g = pevent.Graphics;

                var yCordiation = 0;
                switch (LineAlignment)
                {
                    case VerticalAlignment.Center:
                        // With Height 31, Center gives 15 and Bottom gives 30; Top leaves 0.
                        yCordiation = (Height - 1) / 2;
                        break;
                    case VerticalAlignment.Bottom:
                        yCordiation = Height - 1;
                        break;
                    case VerticalAlignment.Top:
                    default:
                        break;
                }

                // Spans the width between the left and right padding and is one pixel tall.
                Rectangle rect = new Rectangle(Padding.Left, yCordiation, Width - (Padding.Left + Padding.Right), 1);
                // A 20-pixel cell just inside the right padding, used for the arrow glyph.
                Rectangle expandArrow = new Rectangle(Width - (Padding.Right + 20), 0, 20, Height - 1);
                using (LinearGradientBrush brush = new LinearGradientBrush(new Point(rect.Left, rect.Bottom), new Point(rect.Right, rect.Bottom), ThemeColors.FTR_SeparatorLineColor, BackColor))
                {
                    g.FillRectangle(brush, rect);
                }

                // Shows an up arrow while the target is visible and a down arrow while it is
                // hidden.
                string ch = HideableControl.Visible ? "▲" : "▼";

                TextRenderer.DrawText(g, ch, new Font(this.Font.FontFamily, 9), expandArrow, ForeColor, TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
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
                if (HideableControl == null)
                {
                    base.OnClick(e);
                    return;
                }

                // The toggle happens before base.OnClick, so Click subscribers already see the new
                // visibility.
                HideableControl.Visible = !HideableControl.Visible;
                // Repaints so the arrow matches the new state.
                Invalidate();

                base.OnClick(e);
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
