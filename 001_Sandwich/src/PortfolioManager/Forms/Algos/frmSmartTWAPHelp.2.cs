using MITEVEX.Engine.Logging;
using Sandwich.CustomControls;
using MITEVEX.Engine.Utilities;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using Sandwich.Theming;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    public partial class frmSmartTWAPHelp : Form
    {
        /// <summary>
        /// Builds the help dialog, starting on the stage set in the designer, which is Example.
        /// </summary>
        public frmSmartTWAPHelp()
        {
            InitializeComponent();
            // Brings the buttons, description and page counter in line with the starting stage.
            // Without this, the description would show its designer placeholder text.
            UpdateOnPageChanged();
            SetColors();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        #region Widget Interface

        private void SetColors()
        {
            BackColor = ThemeColors.FRM_BackColor;
        }

        #endregion

        #region Event Subscribers

        /// <summary>
        /// Event handler for theme colors theme changed.
        /// Sets colors.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            // Theme changes arrive as an event, so failures are logged rather than thrown into the
            // caller.
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ThemeColors_ThemeChanged");
            }
        }

        /// <summary>
        /// Event handler for sldDeviation value changed.
        /// Updates visual with deviation value.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void sldDeviation_ValueChanged(object sender, SliderEventArgs e)
        {
            try
            {
                // The slider holds whole percents from 0 to 10, and the visual takes a fraction.
                // For example, 5 becomes 0.05, which matches the designer default.
                ucSmarttwapVisual1.Deviation = (decimal)e.Value / (decimal)100;
                // The percentage is drawn in the label's paint handler rather than set as its
                // text, so the label must be repainted to show the new value.
                lblInfoDeviation.Invalidate();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "sldDeviation_ValueChanged");
            }
        }

        /// <summary>
        /// Event handler for sldTotalTimespan value changed.
        /// Updates visual with total timespan minutes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void sldTotalTimespan_ValueChanged(
            object sender,
             SliderEventArgs e)
        {
            try
            {
                // The slider value is in minutes, from 5 to 720 in steps of 5, and is passed
                // through unchanged.
                ucSmarttwapVisual1.TotalMinutes = e.Value;
                lblInfoTotalTimespan.Invalidate();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "sldTotalTimespan_ValueChanged");
            }
        }

        #endregion

        #region Widget Paint Event Override

        /// <summary>
        /// Label paint event to draw the sldTotalTimespan value on the label, right aligned.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblInfoTotalTimespan_Paint(
            object sender,
            PaintEventArgs e)
        {
            try
            {
                // Minutes above 59 roll over into hours. For example, 90 gives 1 hour 30 minutes
                // and 720 gives 12 hours.
                var timespan = new TimeSpan(0, sldTotalTimespan.Value, 0);
                string totalTimespan = TimeUtils.GetTimeStringFromSpan(timespan);
                TextRenderer.DrawText(
                    e.Graphics,
                    totalTimespan,
                    lblInfoTotalTimespan.Font,
                    lblInfoTotalTimespan.ClientRectangle,
                    lblInfoTotalTimespan.ForeColor,
                    TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "lblInfoTotalTimespan_Paint");
            }
        }

        /// <summary>
        /// Label paint event to draw the deviation information and sldDeviation value
        /// on the label.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblInfoDeviation_Paint(
            object sender,
            PaintEventArgs e)
        {
            try
            {
                // The band guide is centred and the value is right-aligned, so both can share the
                // label's full client rectangle.
                string tariffs = "Aggressive (0% - 3%)  •  Neutral (4% - 7%)  •  Passive (8% - 10%)";
                TextRenderer.DrawText(
                    e.Graphics,
                    tariffs,
                    new Font(lblInfoDeviation.Font.FontFamily, 9f, FontStyle.Regular),
                    lblInfoDeviation.ClientRectangle,
                    lblInfoDeviation.ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);

                // Slider 7 gives 0.07, which "P0" shows as seven percent with no decimals. The
                // exact spacing and symbol placement follow the current culture.
                var deviation = ((decimal)sldDeviation.Value / 100m).ToString("P0");
                TextRenderer.DrawText(
                    e.Graphics,
                    deviation,
                    lblInfoDeviation.Font,
                    lblInfoDeviation.ClientRectangle,
                    lblInfoDeviation.ForeColor,
                    TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "lblInfoDeviation_Paint");
            }
        }

        #endregion

        /// <summary>
        /// Updates the description label text depending
        /// on what stage the user is at.
        /// </summary>
        private void UpdateDescriptionLabel()
        {
            try
            {
                string desc = "";
                // Each help page has its own explanation, keyed on the stage the visual is
                // currently showing.
                switch (ucSmarttwapVisual1.Stage)
                {
                    case SmartTWAPVisualStage.Example:
                        desc = "The SmartTWAP targets TWAP. Increasing the deviation will allow algo to try be maker. In this example we will assume a total " +
                            "trade quantity of 1000 units.";
                        break;
                    case SmartTWAPVisualStage.Deviation:
                        desc = "Observe how changing the deviation changes the shape of the boundary. The larger the deviation the more passive the algo becomes as there is " +
                            "a larger area where the algo can execute. In the case of a 1000 unit trade, if the deviation were set to 5%, the algo can trade up to 50 units away" +
                            " from linear TWAP volume.";
                        break;
                    case SmartTWAPVisualStage.TimeOnBook:
                        desc = "Changes in the deviation will also affect the maximum amount of time the algo is allowed to try be maker before executing taker orders to stay " +
                            "within the bounds. While the algo is managing limit orders, the orders will be constantly adjusted to be close to BBO and quantities are randomized" +
                            " to obscure the behaviour.";
                        break;
                    case SmartTWAPVisualStage.Taper:
                        desc = "The algo tapers the boundary at the start so that the algo does not place too much on the book early on. Similarly it tapers at the end to " +
                            "ensure that the algo does not overtrade and that the algo finishes at the correct time.";
                        break;
                    // Any stage without a case here leaves the description empty.
                    default:
                        break;
                }
                lblDescription.Text = desc;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "UpdateDescriptionLabel");
            }
        }

        /// <summary>
        /// Update next or previous button depending on what stage 
        /// of the visual we are currently on.
        /// </summary>
        private void UpdateButtons()
        {
            // On the first page only Next is enabled, and on the last page only Previous is
            // enabled.
            if (ucSmarttwapVisual1.Stage == SmartTWAPVisualStage.Example)
            {
                btnPrevious.Enabled = false;
                btnNext.Enabled = true;
            }
            else if (ucSmarttwapVisual1.Stage == SmartTWAPVisualStage.Taper)
            {
                btnPrevious.Enabled = true;
                btnNext.Enabled = false;
            }
            else
            {
                btnPrevious.Enabled = true;
                btnNext.Enabled = true;
            }
        }

        /// <summary>
        /// Updates the page counter label.
        /// </summary>
        private void UpdatePageNumber()
        {
            var current = Convert.ToInt32(ucSmarttwapVisual1.Stage);
            // The page total is the number of stage names less one, so exactly one stage is
            // expected to sit outside the help pages. The current page is the stage's underlying
            // integer, so the paged stages must be numbered from 1 up to that total for the label
            // to read "1 of 4".
            var total = Enum.GetNames(typeof(SmartTWAPVisualStage)).Count() - 1; // disregard live stage
            lblPage.Text = $"{current} of {total}";
        }

        /// <summary>
        /// Update form elements depending on what stage of the 
        /// visual we are currently on.
        /// </summary>
        private void UpdateOnPageChanged()
        {
            UpdateButtons();
            UpdateDescriptionLabel();
            UpdatePageNumber();
        }

        /// <summary>
        /// Event handler for next button click. Increments the visual stage and
        /// updates the form.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNext_Click(object sender, EventArgs e)
        {
            try
            {
                if (ucSmarttwapVisual1.Stage == SmartTWAPVisualStage.Taper)
                    return;

                // Stepping by one assumes Example through Taper are consecutive enum values. The
                // guard above keeps the stage from passing Taper even if a click arrives while the
                // button is enabled.
                ucSmarttwapVisual1.Stage += 1;
                UpdateOnPageChanged();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnNext_Click");
            }
        }

        /// <summary>
        /// Event handler for previous button click. Decrements the visual stage and
        /// updates the form.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrevious_Click(object sender, EventArgs e)
        {
            try
            {
                if (ucSmarttwapVisual1.Stage == SmartTWAPVisualStage.Example)
                    return;

                // Mirrors the next handler. The guard stops the stage from dropping below Example,
                // the first page.
                ucSmarttwapVisual1.Stage -= 1;
                UpdateOnPageChanged();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnPrevious_Click");
            }
        }

        /// <summary>
        /// Replaces the button text with unicode arrows and aligns the text to 
        /// the middle of the button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnArrow_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                if (btn == null)
                    return;

                // The arrow glyph to draw comes from the button's Tag. A button without a string
                // Tag is left unpainted by this handler.
                string? text = btn.Tag as string;
                if (text == null)
                    return;

                var color = ThemeColors.BTN_ForeColor1;

                // Greys the arrow on a disabled button so the end of the page range is visible.
                if (!btn.Enabled)
                {
                    color = ThemeColors.DisabledGray;
                }

                // A symbol font is used so the arrow glyphs in the Tag render.
                TextRenderer.DrawText(
                    e.Graphics,
                    text,
                    new Font("Segoe UI Symbol", 9.0f),
                    btn.ClientRectangle,
                    color,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnArrow_Paint");
            }
        }
    }
}
