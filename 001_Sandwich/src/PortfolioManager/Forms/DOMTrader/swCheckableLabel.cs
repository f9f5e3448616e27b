/*
 * A label that flips a checked state on each enabled click, raises CheckChanged, and paints a
 * rounded highlight behind its text while hovered or checked. The Checked setter and the mouse
 * enter/leave handlers call Invalidate, so each state change leads to OnPaint. OnPaint reads
 * Enabled, Checked, the hover flag and TightToText to pick the highlight colour and bounds. Each
 * override logs its exceptions through the UI logger instead of letting them escape, and a failure
 * while logging is swallowed.
 */
using Sandwich.CustomControls;
using Sandwich.Forms;
using System.Drawing;
using System.Windows.Forms;
using System;
using Sandwich.ServiceProviders;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.DOMTrader
{
    public class swCheckableLabel : swLabel
    {
        /// <summary>
        /// Setting this from code repaints the label but does not raise CheckChanged; only OnClick
        /// raises it.
        /// </summary>
        public bool Checked
        {
            get { return _checked; }
            set
            {
                _checked = value;
                Invalidate();
            }
        }
        private bool _checked = false;
        private bool _mouseEnter = false;

        public event EventHandler CheckChanged;

        /// <summary>
        /// When true, the highlight wraps the measured text with a 3-pixel margin on each side
        /// instead of filling the padded client area.
        /// </summary>
        public bool TightToText { get; set; }

        public swCheckableLabel() : base()
        {
        }

        /// <summary>
        /// Disabled takes priority over checked, so a checked but disabled label still shows the
        /// disabled gray.
        /// </summary>
        public override Color ForeColor
        {
            get
            {
                if (!Enabled) return ThemeColors.DisabledGray;
                else if (Checked) return ThemeColors.BTN_ForeColor5;
                else return base.ForeColor;
            }
        }


        protected override async void OnClick(EventArgs e)
        {
            try
            {
                // The base call runs before the Enabled check, so Click handlers still fire on a
                // disabled label even though its state does not change.
                base.OnClick(e);

                if (!Enabled)
                    return;

                Checked = !Checked;
                // Raised after the toggle, so handlers already see the new Checked value.
                CheckChanged?.Invoke(this, EventArgs.Empty);
                Invalidate();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnClick)); } catch { }
            }
        }
        protected override async void OnPaint(PaintEventArgs e)
        {
            try
            {
                var g = e.Graphics;
                var flags = TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix |
                            Sandwich.Forms.Utils.GetFormatFlagsFromContentAlignment(TextAlign);

                // The inner area is the client size minus padding and one more pixel. For example,
                // Width 100 with Padding.Left 2 and Padding.Right 2 gives a width of 95.
                var rr = new Rectangle(Padding.Left, Padding.Top,
                    Width - (Padding.Left + Padding.Right + 1),
                    Height - (Padding.Top + Padding.Bottom + 1));

                // The text is drawn before the Enabled check, so a disabled label still shows its
                // text but never gets a highlight.
                TextRenderer.DrawText(g, Text, Font, rr, ForeColor, flags);

                if (!Enabled) return;

                var bc = Checked ? ThemeColors.TGL_BarHighlightColor : ThemeColors.FRM_BackColor;

                // The shift depends on the base colour's mean channel value. For example,
                // (250,250,250) averages 250 and gets -10, (30,30,30) gets 50, and anything from
                // 100 to 240 keeps 10.
                int average = (bc.R + bc.G + bc.B) / 3;
                int colorShiftFactor = 10;

                if (average > 240)
                    colorShiftFactor = -10;
                else if (average < 100)
                    colorShiftFactor = 50;

                if (_mouseEnter)
                    bc = ThemeColors.ShiftColor(bc, colorShiftFactor);



                // While neither hovered nor checked, only the plain text from the first draw stays
                // visible.
                if (_mouseEnter || Checked)
                {
                    Rectangle r = new Rectangle(rr.Location, rr.Size);
                    if (TightToText)
                    {
                        var textSize = TextRenderer.MeasureText(g, Text, Font, rr.Size, flags);
                        r = new Rectangle(GetTextLocation(rr, textSize), textSize);
                        r.Inflate(3, 3);
                    }

                    Sandwich.Forms.Utils.PaintRoundedRectangle(r, 6, bc, e);
                    // The text is drawn again because the rounded rectangle was painted over the
                    // first draw.
                    TextRenderer.DrawText(g, Text, Font, rr, ForeColor, flags);
                }

            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnPaint)); } catch { }
            }
        }
        /// <summary>
        /// The hover flag is read only by OnPaint, to shift the highlight colour and to show the
        /// highlight while unchecked.
        /// </summary>
        protected override async void OnMouseEnter(EventArgs e)
        {
            try
            {
                base.OnMouseEnter(e);
                _mouseEnter = true;
                Invalidate();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnMouseEnter)); } catch { }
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
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnMouseLeave)); } catch { }
            }
        }

        /// <summary>
        /// Returns where the text's top-left corner falls inside innerRect for the current
        /// TextAlign, in control coordinates. For example, with MiddleCenter, an inner width of 100
        /// and a text width of 40, x is 30 plus innerRect.Left. Text wider than the rectangle gives
        /// a negative offset.
        /// </summary>
        private Point GetTextLocation(Rectangle innerRect, Size textSize)
        {
            int x = 0, y = 0;
            switch (TextAlign)
            {
                case ContentAlignment.TopLeft:
                    x = 0;
                    y = 0;
                    break;
                case ContentAlignment.TopCenter:
                    x = (innerRect.Width - textSize.Width) / 2;
                    y = 0;
                    break;
                case ContentAlignment.TopRight:
                    x = innerRect.Width - textSize.Width;
                    y = 0;
                    break;
                case ContentAlignment.MiddleLeft:
                    x = 0;
                    y = (innerRect.Height - textSize.Height) / 2;
                    break;
                case ContentAlignment.MiddleCenter:
                    x = (innerRect.Width - textSize.Width) / 2;
                    y = (innerRect.Height - textSize.Height) / 2;
                    break;
                case ContentAlignment.MiddleRight:
                    x = innerRect.Width - textSize.Width;
                    y = (innerRect.Height - textSize.Height) / 2;
                    break;
                case ContentAlignment.BottomLeft:
                    x = 0;
                    y = innerRect.Height - textSize.Height;
                    break;
                case ContentAlignment.BottomCenter:
                    x = (innerRect.Width - textSize.Width) / 2;
                    y = innerRect.Height - textSize.Height;
                    break;
                case ContentAlignment.BottomRight:
                    x = innerRect.Width - textSize.Width;
                    y = innerRect.Height - textSize.Height;
                    break;
            }
            return new Point(x + innerRect.Left, y + innerRect.Top);

        }
    }

}
