/*
 * A Label that runs the normal label painting first, then draws a Silver rounded outline within
 * its padding and draws its text again, centred inside that outline.
 */
using Sandwich.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.CustomControls
{
    public class swRoundedLabel : Label
    {
        private int _cornerRadius = 10;

        public int CornerRadius
        {
            get { return _cornerRadius; }
            set
            {
                _cornerRadius = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The extra 1 keeps the right and bottom edges inside the control; a 100x30 label with
            // Padding 2 gives 2,2,95,25.
            Rectangle bounds = new Rectangle(Padding.Left, Padding.Top, Width - (Padding.Left + Padding.Right + 1), Height - (Padding.Top + Padding.Bottom + 1));

            Utils.PaintRoundedRectangle(bounds, CornerRadius, Color.Silver, e);

            TextRenderer.DrawText(e.Graphics, Text, Font, bounds, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
