using System.ComponentModel;
using MITEVEX.Engine.Logging;
using Sandwich.Theming;

namespace Sandwich.CustomControls
{
    /// <summary>
    /// A label that displays a <see cref="MessageBox"/> with text from <see cref="InfoText"/> when clicked.
    /// Derives from <see cref="swLabel"/>.
    /// </summary>
    public class swInfoLabel : swLabel
    {
        /// <summary>
        /// Gets or sets the text to display when the label is clicked.
        /// </summary>
        /// <value>The information text.</value>
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design", "System.Drawing.Design.UITypeEditor")]
        public string InfoText { get; set; }

        /// <summary>
        /// Set on hover rather than on enter, so the underline appears only after the pointer rests
        /// on the label.
        /// </summary>
        private bool _mouseEnter;

        /// <summary>
        /// Gets the cursor that is displayed when the mouse pointer is over the control.
        /// </summary>
        /// <value>Returns the <see cref="Cursors.Help"/> cursor.</value>
        public override Cursor Cursor
        {
            // Always the Help cursor; the setter is inherited, and whatever is assigned through it
            // is ignored by this getter.
            get { return Cursors.Help; }
        }

        /// <summary>
        /// Occurs when the mouse pointer enters the control.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
		protected override void OnMouseEnter(EventArgs e)
		{
			try
			{
				base.OnMouseEnter(e);
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

        /// <summary>
        /// Raises the <see cref="E:MouseHover" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected override void OnMouseHover(EventArgs e)
        {
            try
            {
                base.OnMouseHover(e);
                // Flag read by OnPaint to draw the dashed underline.
                _mouseEnter = true;
                Invalidate();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Occurs when the mouse pointer leaves the control.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
		protected override void OnMouseLeave(EventArgs e)
		{
			try
			{
				base.OnMouseLeave(e);

				// Cleared on leave so the next paint removes the underline.
				_mouseEnter = false;
				Invalidate();
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		/// <summary>
		/// Raises the <see cref="E:PaintEventArgs" /> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				base.OnPaint(e);

				if (!_mouseEnter)
				{
					return;
				}

				// The line length follows the measured width of the displayed text, which is the
				// replacement text in privacy mode.
				int widthOfLabelText = TextRenderer.MeasureText(Text, this.Font).Width;

				// A new pen is created on each hovered paint and is not disposed here.
				Pen signaturePen = new Pen(this.ForeColor)
				{
					DashStyle = System.Drawing.Drawing2D.DashStyle.Dash
				};

				// Drawn on the bottom pixel row from the left padding, for example from x=3 to
				// x=3+60 for 60-pixel text.
				Point startingPoint = new Point(Padding.Left, Height - 1);
				Point endPoint = new Point(Padding.Left + widthOfLabelText, Height - 1);

				e.Graphics.DrawLine(signaturePen, startingPoint, endPoint);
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
				base.OnClick(e);

				// Shown after the base Click handlers have run; a null InfoText is passed through
				// as is.
				swMessageBox.Show(InfoText, "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}
    }
}
