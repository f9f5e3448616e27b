/*
 * A label that acts as a clickable on/off toggle: each click flips its own Enabled flag, which is
 * kept apart from the base Control.Enabled. Flipping it raises the label's own EnabledChanged
 * event, whose handler switches the font between regular and strikeout. While off, ForeColor
 * reports a gray color. While on and under the mouse, OnPaint draws an underline along the bottom
 * edge. Every override catches its exceptions and passes them to the UI logger, and any failure of
 * the logging call itself is ignored.
 */
using Sandwich.ServiceProviders;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    public class swHoverLabel : Label
    {
        /// <summary>
        /// Set by OnMouseEnter and cleared by OnMouseLeave, and OnPaint reads it to decide whether
        /// to draw the underline.
        /// </summary>
        private bool _mouseEnter;

        public swHoverLabel()
        {
            this.Cursor = Cursors.Hand;
            // Inside this class EnabledChanged is the event declared below, not the base Control
            // event, so this handler runs only when the new Enabled setter raises it.
            this.EnabledChanged += OnEnabledChanged;
        }

        ~swHoverLabel()
        {
            // Detaches the same handler that Dispose also detaches.
            this.EnabledChanged -= OnEnabledChanged;
        }

        /// <summary>
        /// Hides Control.Enabled, so the base control stays enabled and keeps receiving clicks and
        /// mouse events even while this flag is false, which is what lets a click turn it back on.
        /// </summary>
        public new bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                // Raised on every assignment, even when the value does not change, so the font is
                // rebuilt each time.
                EnabledChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        private bool _enabled = true;

        private Color _foreColor = ThemeColors.LBL_PlainText;
        public override Color ForeColor
        {
            get
            {
                // Reading through Enabled means a caller's ForeColor is stored but not shown while
                // the label is off; the stored value comes back when it is turned on.
                if (this.Enabled)
                {
                    return _foreColor;
                } else
                {
                    return ThemeColors.DisabledGray;
                }
            }
            set
            {
                _foreColor = value;
            }
        }

        protected override async void OnMouseEnter(EventArgs e)
        {

            try
            {
                base.OnMouseEnter(e);
                _mouseEnter = true;
                // Forces a repaint so OnPaint can add or remove the underline right away.
                this.Invalidate();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "OnMouseEnter");
                }
                catch (Exception)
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
                this.Invalidate();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "OnMouseLeave");
                }
                catch (Exception)
                {

                }
            }
        }
        protected override async void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);
                // Nothing beyond the base text is drawn when off or when the pointer is outside
                // the label.
                if (!Enabled)
                {
                    return;
                }

                if (!_mouseEnter)
                {
                    return;
                }

                Graphics g = e.Graphics;

                // Measure the width of the text
                int textWidth = TextRenderer.MeasureText(Text, Font).Width;

                // Calculate the left position of the centered text
                int centerX = (Width - textWidth) / 2;

                // Calculate the start and end positions for the line
                int lineStart = Math.Max(centerX - 5, 0); // Start 5px before the text, but not less than 0
                // The line spans the text width plus 5px on each side, clamped to the label.
                // Example: Width 100, textWidth 60 gives centerX 20, lineStart 15, lineEnd 85.
                // With Width 50 and textWidth 60, centerX is -5, lineStart clamps to 0 and lineEnd
                // clamps to 50.
                int lineEnd = Math.Min(lineStart + textWidth + 10, Width); // End 5px after text, but not more than label width

                // Create a pen for the line
                Pen pen = new Pen(ForeColor);

                // Draw the line
                g.DrawLine(pen, new Point(lineStart, Height - 1), new Point(lineEnd, Height - 1));
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "OnPaint");
                }
                catch (Exception)
                {

                }
            }
        }
        protected override async void OnClick(EventArgs e)
        {
            try
            {
                // Goes through the new Enabled setter, so every click raises EnabledChanged and
                // restyles the font before the base Click handlers run.
                Enabled = !Enabled;

                base.OnClick(e);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "OnClick");
                }
                catch (Exception)
                {

                }
            }
        }
        protected override async void Dispose(bool disposing)
        {
            try
            {
                // Detaches the handler before the base dispose runs.
                this.EnabledChanged -= OnEnabledChanged;
                base.Dispose(disposing);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "Dispose");
                }
                catch (Exception)
                {

                }
            }
        }

        private async void OnEnabledChanged(object sender, EventArgs e)
        {
            try
            {
                // Also raises the base Control.EnabledChanged, so code holding the label as a
                // plain Control still sees the toggle.
                base.OnEnabledChanged(e);
                if (this.Enabled)
                {
                    // Set normal font when enabled
                    this.Font = new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Regular);
                }
                else
                {
                    // Set strikeout font when disabled
                    this.Font = new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Strikeout);
                }

            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "OnEnabledChanged");
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Hides Control.EnabledChanged. Subscribers see this event only when they reference the
        /// label as swHoverLabel.
        /// </summary>
        public new event EventHandler EnabledChanged;
    }
}
