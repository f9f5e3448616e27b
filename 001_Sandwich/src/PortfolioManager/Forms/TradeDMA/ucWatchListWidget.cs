/*
 * Wraps a DMA watchlist grid with a small header that holds an add-item button and an
 * exchange-filter toggle, and passes account, instrument and grid-layout calls straight through to
 * the inner list. The filter state lives in the inner list's ExchangeFilter operator and is kept
 * in step with the stored user setting FilterWatchlistOnExchangeDMA. SetFilter is the one place
 * that changes the operator and the button icon together. The constructor subscribes to settings
 * and theme change events, which Dispose unsubscribes. Every event handler catches and logs its
 * own exceptions, and ignores any failure of the logger itself.
 */
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.Theming;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public partial class ucWatchListWidget : UserControl, IDMASelection
    {
        #region Constructor
        public ucWatchListWidget()
        {
            // InitializeComponent must run first, because ApplyUserSettings and SetColors use
            // btnFilter, ucWatchlist1 and tpnlHeader, which are created there.
            InitializeComponent();
            ApplyUserSettings();
            UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;
            SetColors();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }
        /// <summary>
        /// In an async void handler an uncaught exception would be rethrown on the UI context, so
        /// the outer try catches it and the inner try also absorbs any failure of the logger.
        /// </summary>
        private async void Instance_OnSettingsChanged(object? sender, EventArgs e)
        {
            try
            {
                ApplyUserSettings();
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(Instance_OnSettingsChanged));
                }
                catch (Exception) { }
            }
        }
        private void ApplyUserSettings()
        {
            SetFilter(UserSettings.Instance.FilterWatchlistOnExchangeDMA);
        }
        /// <summary>
        /// True sets the Equals operator and the checked icon, false sets NoFilter and the
        /// unchecked icon; both icons are recoloured with the ButtonOption2Enabled theme colour.
        /// </summary>
        private void SetFilter(bool filter)
        {
            if (filter)
            {
                btnFilter.Image = ThemeIcons.ChangeColor(Properties.Resources.FilterChecked, ThemeIcons.GetColor(ThemeIconTypes.ButtonOption2Enabled));
                ucWatchlist1.ExchangeFilter.FilterOperator = Sandwich.CustomControls.AdvancedDataGridView.FilterOperator.Equals;
            }
            else
            {
                btnFilter.Image = ThemeIcons.ChangeColor(Properties.Resources.FilterNonChecked, ThemeIcons.GetColor(ThemeIconTypes.ButtonOption2Enabled));
                ucWatchlist1.ExchangeFilter.FilterOperator = Sandwich.CustomControls.AdvancedDataGridView.FilterOperator.NoFilter;
            }
            // Invalidate repaints the button so that btnFilter_Paint adds or removes the
            // active-filter dot to match the new operator.
            btnFilter.Invalidate();
        }
        private void SetColors()
        {
            this.BackColor = ThemeColors.WB_BackColor;
            tpnlHeader.BackColor = ThemeColors.WB_BackColor;
        }
        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
                }
                catch (Exception) { }
            }
        }
        #endregion
        #region Layout
        /// <summary>
        /// Both layout methods forward to the inner list, so saved grid settings describe that list
        /// and not this wrapper.
        /// </summary>
        public Sandwich.Forms.DataGridViewSettings GetDataGridViewSettings()
        {
            return ucWatchlist1.GetDataGridViewSettings();
        }
        public Task SetDataGridViewSettings(Sandwich.Forms.DataGridViewSettings dataGridViewSetting, bool skipDisplaySettings)
        {
            return ucWatchlist1.SetDataGridViewSettings(dataGridViewSetting, skipDisplaySettings);
        }
        #endregion
        #region Custom Events
        public event EventHandler<DisplayWatchListItem>? InstrumentClicked;
        /// <summary>
        /// Re-raises the inner list's click with its original sender, so subscribers see the inner
        /// list as sender rather than this widget; with no subscribers it does nothing.
        /// </summary>
        private async void swWatchListTable1_InstrumentClicked(object sender, DisplayWatchListItem e)
        {
            try
            {
                if (InstrumentClicked is null)
                    return;

                InstrumentClicked.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(swWatchListTable1_InstrumentClicked));
                }
                catch (Exception) { }
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Forwards to the inner list; exchangeName defaults to null and is passed on unchanged.
        /// </summary>
        public Task SelectNewAccount(ISWExchange account, MITEVEX.WebService.Models.ExchangeName? exchangeName = null)
        {
            return ucWatchlist1.SelectNewAccount(account, exchangeName);
        }
        public Task SelectNewInstrument(SWInstrument_Display instrument)
        {
            return ucWatchlist1.SelectNewInstrument(instrument);
        }
        #endregion
        #region Event Handlers
        private async void btnAddFavourite_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog is shown modally and disposed by the using block; its result is not
                // read here.
                using(var fm = new frmAddWatchlistItem())
                {
                    fm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnAddFavourite_Click));
                }
                catch (Exception) { }
            }
        }
        private async void btnFilter_Click(object sender, EventArgs e)
        {
            try
            {
                // b is true while the filter is on, and the toggle applies !b: for example, Equals
                // becomes NoFilter and the setting is stored as false.
                bool b = ucWatchlist1.ExchangeFilter.FilterOperator == Sandwich.CustomControls.AdvancedDataGridView.FilterOperator.Equals;
                
                SetFilter(!b);
                // The new value is written to the setting and saved, so ApplyUserSettings restores
                // it the next time the widget is constructed.
                UserSettings.Instance.FilterWatchlistOnExchangeDMA = !b;
                UserSettings.Instance.Save();
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnFilter_Click));
                }
                catch (Exception) { }
            }
        }
        private async void btnFilter_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // If sender is not a Button, nothing is drawn.
                if (!(sender is Button b))
                    return;

                if (ucWatchlist1.ExchangeFilter.FilterOperator == Sandwich.CustomControls.AdvancedDataGridView.FilterOperator.NoFilter)
                    return;

                // Draws a 2x2 dot near the bottom-right corner while any filter is active; on the
                // 16x16 button its box starts at (11, 11).
                e.Graphics.FillEllipse(new SolidBrush(ThemeColors.LBL_ActiveLinkColor), new Rectangle(b.Width - 5, b.Height - 5, 2, 2));
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnFilter_Paint));
                }
                catch (Exception) { }
            }
        }
        #endregion
    }
}
