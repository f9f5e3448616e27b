/*
 * A label that works as an on/off toggle. Each click flips its own Enabled flag, which raises
 * EnabledChanged; the handler for that event switches the font between regular and strikeout, and
 * ForeColor reports gray while the label is off. Mouse enter and leave set a hover flag and
 * repaint, and OnPaint draws an underline only while the label is both on and hovered.
 */
using MITEVEX.Engine.Logging;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    public class swHoverLabel : System.Windows.Forms.Label
    {
        private bool _mouseEnter;

        /// <summary>
        /// Shares its name with the base Control event, so code holding this type subscribes here,
        /// and only the Enabled setter below raises it.
        /// </summary>
        public event EventHandler EnabledChanged;

        private bool _enabled = true;
        /// <summary>
        /// ForeColor returns this color only while the label is on; a color set while off is kept
        /// and shows once the label is on again.
        /// </summary>
        private Color _foreColor = ThemeColors.LBL_PlainText;
        public swHoverLabel()
        {
            Cursor = Cursors.Hand;
            EnabledChanged += OnEnabledChanged;
        }
        ~swHoverLabel()
        {
            EnabledChanged -= OnEnabledChanged;
        }


        /// <summary>
        /// This plain flag stands in place of the base Enabled, so the base control stays enabled
        /// and keeps getting clicks while off, which is what lets the next click turn it back on.
        /// The setter raises EnabledChanged on every assignment, even when the value does not
        /// change.
        /// </summary>
        public new bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;

                EnabledChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public override Color ForeColor
        {
            get
            {
                if (Enabled)
                {
                    return _foreColor;
                }
                else
                {
                    return ThemeColors.DisabledGray;
                }
            }
            set
            {
                _foreColor = value;
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            try
            {
                base.OnMouseEnter(e);
                _mouseEnter = true;
                base.Invalidate();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnMouseEnter");
            }
        }


        protected override void OnMouseLeave(EventArgs e)
        {
            try
            {
                base.OnMouseLeave(e);
                _mouseEnter = false;
                base.Invalidate();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnMouseLeave");
            }
        }
        /// <summary>
        /// The underline spans the measured text width plus 5 pixels on each side, centered,
        /// clamped to the control and drawn on its bottom pixel row. Example: Width 200 and text 80
        /// wide give left (200-80)/2-5 = 55 and right 55+80+10 = 145; text 250 wide gives left -20,
        /// clamped to 0.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);

                if(!Enabled) { return; }
                if (!_mouseEnter) { return; }

                var g = e.Graphics;

                int width = TextRenderer.MeasureText(Text, Font).Width;
                var left = (Width - width) / 2 - 5;
                left = Math.Max(left, 0);
                var right = left + width + 10;
                right = Math.Min(right, Width);
                g.DrawLine(new Pen(ForeColor), new Point(left, Height - 1), new Point(right, Height - 1));
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnPaint");
            }
        }

        /// <summary>
        /// The state is flipped before base.OnClick, so Click handlers already see the new Enabled
        /// value.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            try
            {
                Enabled = !Enabled;

                base.OnClick(e);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnClick");
            }
        }

        /// <summary>
        /// The font is rebuilt from the current family and size, so any bold or italic style is
        /// dropped and only regular or strikeout remains.
        /// </summary>
        private void OnEnabledChanged(object sender, EventArgs e)
        {
            try
            {
                base.OnEnabledChanged(e);

                if (Enabled)
                {
                    Font = new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Regular);
                }
                else
                {
                    Font = new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Strikeout);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnEnabledChanged");
            }
        }
    }
}
