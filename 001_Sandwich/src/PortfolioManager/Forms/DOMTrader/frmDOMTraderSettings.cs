/*
 * Settings dialog for the DOM trader. The constructor fills four drop-downs (the given price
 * groupings, every DOMScaleDistribution value, and fixed lists of update speeds and profile
 * windows), then shows the passed settings and applies theme colours. Apply builds a fresh
 * DOMTraderSettings from the controls, stores it in Settings and closes with OK. Close only sets
 * Cancel. Each event handler logs its own exceptions and swallows any failure of the logger, so
 * nothing escapes the async void handlers.
 */
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.DOMTrader
{
    public partial class frmDOMTraderSettings : Form
    {
        #region Private Internal Classes

        /// <summary>
        /// Wraps a millisecond count so the drop-down shows text such as "250 ms" through ToString,
        /// while Accept can still read the plain int back.
        /// </summary>
        private class DOMUpdateSpeed
        {
            public DOMUpdateSpeed(int updateSpeedInMilliseconds)
            {
                UpdateSpeedInMilliseconds = updateSpeedInMilliseconds;
            }

            public int UpdateSpeedInMilliseconds { get; private set; }

            public override string ToString()
            {
                return UpdateSpeedInMilliseconds.ToString() + " ms";
            }
        }

        /// <summary>
        /// Same pattern as DOMUpdateSpeed but for minutes; for example, 60 is shown as "60 min".
        /// </summary>
        private class DOMProfilePeriodWindow
        {
            public DOMProfilePeriodWindow(int windowInMinutes)
            {
                WindowInMinutes = windowInMinutes;
            }

            public int WindowInMinutes { get; private set; }

            public override string ToString()
            {
                return WindowInMinutes.ToString() + " min";
            }
        }

        #endregion // Private Internal Classes

        #region Private Properties

        /// <summary>
        /// Maps each raw number to the exact object added to its drop-down, so SetUpDefaults can
        /// select that instance. These classes keep default reference equality, so a newly built
        /// object with the same number would not equal the listed one.
        /// </summary>
        private Dictionary<int, DOMUpdateSpeed> _updateSpeeds = new Dictionary<int, DOMUpdateSpeed>();
        private Dictionary<int, DOMProfilePeriodWindow> _profileWindows = new Dictionary<int, DOMProfilePeriodWindow>();

        #endregion // Private Properties

        #region Public Properties

        /// <summary>
        /// Assigned only by a successful Apply; it stays null if the dialog is closed with Close.
        /// </summary>
        public DOMTraderSettings Settings { get; private set; }

        #endregion // Public Properties

        #region Constructors

        /// <summary>
        /// The drop-downs must be filled before SetUpDefaults runs, because it selects items out of
        /// them.
        /// </summary>
        public frmDOMTraderSettings(DOMTraderSettings settings, List<decimal> priceGroupings)
        {
            InitializeComponent();

            foreach (var grouping in priceGroupings)
            {
                ddmGrouping.Add(grouping);
            }

            foreach (DOMScaleDistribution scaleDistribution in Enum.GetValues(typeof(DOMScaleDistribution)))
            {
                ddmDistribution.Add(scaleDistribution);
            }

            // Dictionary.Add throws on a repeated key, so each value in this list must be
            // distinct; the same holds for the profile windows below.
            var updateSpeeds = new List<int>();
            updateSpeeds.Add(100);
            updateSpeeds.Add(250);
            updateSpeeds.Add(500);
            updateSpeeds.Add(1000);
            foreach (var updateSpeed in updateSpeeds)
            {
                var domUpdateSpeed = new DOMUpdateSpeed(updateSpeed);
                _updateSpeeds.Add(updateSpeed, domUpdateSpeed);
                ddmUpdateSpeed.Add(domUpdateSpeed);
            }

            var profilePeriodWindows = new List<int>();
            profilePeriodWindows.Add(1);
            profilePeriodWindows.Add(5);
            profilePeriodWindows.Add(60);
            foreach (var profilePeriodWindow in profilePeriodWindows)
            {
                var profilePeriodWindowObj = new DOMProfilePeriodWindow(profilePeriodWindow);
                _profileWindows.Add(profilePeriodWindow, profilePeriodWindowObj);
                ddmVolumeProfilePeriod.Add(profilePeriodWindowObj);
            }

            SetUpDefaults(settings);
            SetColors();

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        #endregion // Constructors

        #region Private Methods

        /// <summary>
        /// Copies the toggles straight from the settings and selects the grouping and distribution
        /// by value.
        /// </summary>
        private void SetUpDefaults(DOMTraderSettings settings)
        {
            tglLocked.Checked = settings.LockToMidPrice;
            tglShowQuantitiesInLotSize.Checked = settings.ShowQuantitiesInLotSize;
            tglAbbreviateQuantity.Checked = settings.AbbreviateQuantities;
            tglShowAlgoOrders.Checked = settings.ShowAlgoOrders;
            tglShowVolumeColumns.Checked = settings.ShowVolumeColumns;
            tglShowVWAP.Checked = settings.ShowVWAP;

            ddmGrouping.SelectItem(settings.GroupingIncrement);
            ddmDistribution.SelectItem(settings.ScaleDistribution);

            DOMUpdateSpeed updateSpeed;
            // A stored speed that is not offered (for example 750) falls back to the first item,
            // 100 ms. A period that is not listed (for example 15) likewise falls back to 1 min.
            if (_updateSpeeds.TryGetValue(settings.UpdateSpeedMilliseconds, out updateSpeed))
            {
                ddmUpdateSpeed.SelectItem(updateSpeed);
            }
            else
            {
                ddmUpdateSpeed.SelectFirstItem();
            }

            DOMProfilePeriodWindow profilePeriodWindow;
            if (_profileWindows.TryGetValue(settings.VolumeProfilePeriodMinutes, out profilePeriodWindow))
            {
                ddmVolumeProfilePeriod.SelectItem(profilePeriodWindow);
            }
            else
            {
                ddmVolumeProfilePeriod.SelectFirstItem();
            }
        }

        /// <summary>
        /// The form colour shows only in the 4-pixel padding of pnlOuter around pnlInner, which
        /// gives the settings area a border of a second colour.
        /// </summary>
        private void SetColors()
        {
            BackColor = ThemeColors.FRM_BackColor_DMA;

            pnlInner.BackColor = ThemeColors.FRM_BackColor;
        }

        #endregion // Private Methods

        #region Events

        /// <summary>
        /// Runs whenever the theme changes, so the dialog recolours itself while it is open.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "ThemeColors_ThemeChanged");
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Draws the separator under each setting row as a horizontal gradient. It starts at the
        /// underline colour on the left and fades into the panel's own back colour on the right.
        /// </summary>
        private async void pnl_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                var pnl = sender as Panel;
                if (pnl == null) { return; }

                var g = e.Graphics;

                // For a 508x70 row with no side padding the rectangle is (0, 69, 508, 69). Only
                // its top pixel row, y = 69, falls inside the panel, which is the row's 1-pixel
                // bottom padding; the rest is clipped.
                var gradientRectangle = new System.Drawing.Rectangle(pnl.Padding.Left,
                    pnl.Height - 1,
                    pnl.Width - (pnl.Padding.Left + pnl.Padding.Right),
                    pnl.Height - 1);

                using (var lgb = new LinearGradientBrush(
                   new Point(gradientRectangle.Left, gradientRectangle.Bottom),
                   new Point(gradientRectangle.Right, gradientRectangle.Bottom),
                   ThemeColors.TXT_UnderlineColor,
                   pnl.BackColor))
                {
                    g.FillRectangle(lgb, gradientRectangle);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "pnl_Paint");
                }
                catch (Exception)
                { }
            }
        }

        private async void ucFooter_Cancel(object sender, EventArgs e)
        {
            try
            {
                // Setting DialogResult on a form shown with ShowDialog closes it.
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "ucFooter_Cancel");
                }
                catch (Exception)
                { }
            }
        }

        private async void ucFooter_Accept(object sender, EventArgs e)
        {
            try
            {
                // A new object is built rather than editing the one passed in. Any drop-down
                // without a usable selection leaves its field at whatever a new DOMTraderSettings
                // holds.
                var settings = new DOMTraderSettings();
                settings.LockToMidPrice = tglLocked.Checked;
                settings.ShowQuantitiesInLotSize = tglShowQuantitiesInLotSize.Checked;
                settings.AbbreviateQuantities = tglAbbreviateQuantity.Checked;
                settings.ShowAlgoOrders = tglShowAlgoOrders.Checked;
                settings.ShowVolumeColumns = tglShowVolumeColumns.Checked;
                settings.ShowVWAP = tglShowVWAP.Checked;

                var groupingItem = ddmGrouping.SelectedItem;
                // SelectedItem is an object; the type check skips null or any item of another
                // type.
                if (groupingItem is decimal)
                {
                    var grouping = (decimal)groupingItem;

                    settings.GroupingIncrement = grouping;
                }

                var distributionItem = ddmDistribution.SelectedItem;
                if (distributionItem is DOMScaleDistribution)
                {
                    var distribution = (DOMScaleDistribution)distributionItem;

                    settings.ScaleDistribution = distribution;
                }

                // The as-cast yields null for no selection or a foreign type, and then the field
                // is left unset.
                var updateSpeedItem = ddmUpdateSpeed.SelectedItem as DOMUpdateSpeed;
                if (updateSpeedItem != null)
                {
                    settings.UpdateSpeedMilliseconds = updateSpeedItem.UpdateSpeedInMilliseconds;
                }

                var volumeProfilePeriodItem = ddmVolumeProfilePeriod.SelectedItem as DOMProfilePeriodWindow;
                if (volumeProfilePeriodItem != null)
                {
                    settings.VolumeProfilePeriodMinutes = volumeProfilePeriodItem.WindowInMinutes;
                }

                // Settings is set before DialogResult, so a caller that reads Settings after
                // ShowDialog returns OK sees the new values.
                Settings = settings;
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "ucFooter_Accept");
                }
                catch (Exception)
                { }
            }
        }

        #endregion // Events
    }
}
