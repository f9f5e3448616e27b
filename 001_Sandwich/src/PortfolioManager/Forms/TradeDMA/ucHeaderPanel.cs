/*
 * Shows a header strip for a trading view: an instrument picker, an account picker, a row of
 * market statistics and buttons that raise events for the hosting form. Callers supply a trade
 * helper through SetTradeHelper and choose the instrument and account through SelectNewInstrument
 * and SelectNewAccount. Two Windows Forms timers then poll that helper on the UI thread and
 * rewrite the labels, but only while the helper reports that it matches the selected instrument.
 * Selecting a new instrument blanks the labels into a loading state and shows or hides the open
 * interest and funding rate labels by instrument kind.
 */
using NuGet.Versioning;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using static System.Windows.Forms.LinkLabel;
using Timer = System.Windows.Forms.Timer;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public partial class ucHeaderPanel : UserControl, IDMASelection
    {
        /// <summary>
        /// Ties the account button to its dropdown control; HideDropDowns and
        /// ShowExchangeAccountSelectionDropDown go through it.
        /// </summary>
        private CustomDropDownHelper _helperAccounts;
        private CustomDropDownHelper _helperInstruments;
        /// <summary>
        /// Source of all market figures shown; stays null until SetTradeHelper is called, and both
        /// label refreshes do nothing while it is null.
        /// </summary>
        private SWTradeHelper _tradeHelper;

        /// <summary>
        /// Last price seen on the previous 250 ms tick, used only to choose the rise or fall colour
        /// of the last price label.
        /// </summary>
        private decimal? _previousLastPrice = null;

        private SWInstrument_Display _selectedInstrument;
        private ExchangeName _selectedExchange;
        public ucAccountSelection AccountSelection { get; private set; }

        public ucInstrumentSelection InstrumentSelection { get; private set; }
        public event EventHandler CreateNewDMA;
        public event EventHandler LockDMA;

        /// <summary>
        /// Hiding this property from designer serialization keeps a back colour out of
        /// InitializeComponent, so SetTheme alone decides it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        public MITEVEX.Models.Interfaces.ISWExchange SelectedAccount { get; private set; }

        List<Label> _plaintextLabels = new List<Label>();
        List<Label> _dimGrayLabels = new List<Label>();

        Timer _timerMetadata;
        Timer _timerLastPrice;

        public ucHeaderPanel()
        {
            // Must run first, because every later step reads the buttons and labels it creates.
            InitializeComponent();

            AccountSelection = new ucAccountSelection();
            InstrumentSelection = new ucInstrumentSelection();

            // The dropdown controls are created here rather than in the designer, so the helpers
            // must be built after them.
            _helperAccounts = new CustomDropDownHelper(btnAccountSelection, AccountSelection);
            _helperInstruments = new CustomDropDownHelper(btnInstrumentSelection, InstrumentSelection);

            _helperInstruments.SelectNewInstrument(null);

           

            // Statistics refresh once a second, while the last price below refreshes every 250 ms;
            // both run on the UI thread, so they never overlap with each other or with selection
            // calls.
            _timerMetadata = new Timer();
            _timerMetadata.Interval = 1000;
            _timerMetadata.Tick += _timerMetadata_Tick;
            _timerMetadata.Start();

            _timerLastPrice = new Timer();
            _timerLastPrice.Interval = 250;
            _timerLastPrice.Tick += _timerLastPrice_Tick;
            _timerLastPrice.Start();

            btnInstrumentSelection.Text = "";

            // The subscription is removed in Dispose; without that, the static event would keep
            // this control reachable after it is closed.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
             SetTheme();

            // Starts with both dropdowns closed.
            HideDropDowns();
        }

        private void SetTheme()
        {
            BackColor = ThemeColors.WB_BackColor;

            btnInstrumentSelection.BackColor = ThemeColors.Empty;
            btnInstrumentSelection.FlatAppearance.MouseOverBackColor = ThemeColors.Empty;
            btnInstrumentSelection.FlatAppearance.MouseDownBackColor = ThemeColors.Empty;

            btnAccountSelection.BackColor = ThemeColors.Empty;
            btnAccountSelection.FlatAppearance.MouseOverBackColor = ThemeColors.Empty;
            btnAccountSelection.FlatAppearance.MouseDownBackColor = ThemeColors.Empty;

            lblLastPrice.ValueColor = ThemeColors.LBL_DMAPlainText;

            InstrumentSelection.BackColor = ThemeColors.CMS_ToolStripDropDownBackground;
            AccountSelection.BackColor = ThemeColors.CMS_ToolStripDropDownBackground;

            // Passing the whole control collection lets the icons on every button pick up the
            // current theme in one call.
            ThemeIcons.SetColours(Controls, false);
        }

        /// <summary>
        /// Exceptions in an async void handler would otherwise escape to the UI context; the inner
        /// try keeps a failing logger from doing the same.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetTheme();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "ThemeColors_ThemeChanged");
                }
                catch (Exception ex2) { }
            }
        }

        private void SetLabelsOnTradeMetaDataChanged()
        {
            // The timers can still tick while the control is being torn down, so this guard and
            // the ones below make the method a no-op instead of writing to disposed labels.
            if (Disposing || IsDisposed)
                return;

            if (!this.Visible)//Parent doesnt mean its still visible
                return;

            if (_tradeHelper == null)
                return;

            // Skips the refresh while the helper still holds data for a previously selected
            // instrument, so stale figures are never written under a new heading.
            if (!_tradeHelper.IsCorrectInstrument(_selectedInstrument))
                return;
            // Indexed by Math.Sign(value) + 1: -1 gives red, 0 gives the plain colour and 1 gives
            // green.
            Color[] valueColors = { ThemeColors.NegativeRed, ThemeColors.LBL_DMAPlainText, ThemeColors.PositiveGreen };

            // Change, high and low fall back to what the labels already show, so a dash set by
            // SetRibbonData stays put when the helper has no value, while volume, open interest
            // and funding are cleared to empty.
            string value24HChange = lbl24HChange.Value;
            Color color24HChange = valueColors[1];
            string value24HVolume = "";
            string value24HVolumeUser = "";
            string valueOI = "";
            string valueOIUser = "";
            string value24HLow = lbl24hLow.Value;
            string value24HHigh = lbl24hHigh.Value;
            string valueFundingR = "";
            Color colorFundingR = valueColors[1];
            string valueFundingAPR = "";
            Color colorFundingAPR = valueColors[1];

            if (_tradeHelper.High24Hr.HasValue)
            {
                value24HHigh = _tradeHelper.Instrument.FormatPrice(_tradeHelper.High24Hr.Value);
            }

            if (_tradeHelper.Low24Hr.HasValue)
            {
                value24HLow = _tradeHelper.Instrument.FormatPrice(_tradeHelper.Low24Hr.Value);
            }

            if (_tradeHelper.Change24Hr.HasValue)
            {
                int sign = Math.Sign(_tradeHelper.Change24Hr.Value);
                string prefix = sign > 0 ? "+" : "";

                // For example a change of 0.0123 gives sign 1, prefix "+" and about "+1.23%" in
                // green; a negative value already carries its minus sign, so no prefix is added.
                value24HChange = $"{prefix}{_tradeHelper.Change24Hr.Value:P2}";
                color24HChange = valueColors[sign + 1];
            }

            if (_tradeHelper.Volume24Hr.HasValue)
            {
                value24HVolume = $"{_tradeHelper.Volume24Hr.Value:N0} {_tradeHelper.Volume24HrCurrency}";
            }

            if (_tradeHelper.Volume24HrUserCurrency.HasValue)
            {
                value24HVolumeUser = $"{_tradeHelper.Volume24HrUserCurrency.Value:N0} {UserSettings.Instance.UserBaseCurrency}";
            }

            if (_tradeHelper.OpenInterest.HasValue)
            {
                valueOI = $"{_tradeHelper.OpenInterest.Value:N0} {_tradeHelper.OpenInterestCurrency}";
            }

            if (_tradeHelper.OpenInterestUserCurrency.HasValue)
            {
                valueOIUser = $"{_tradeHelper.OpenInterestUserCurrency.Value:N0} {UserSettings.Instance.UserBaseCurrency}";
            }

            // The funding label shows its second line only while an annual rate is available.
            lblFundingRate.HasSecondaryText = _tradeHelper.FundingAPR.HasValue;

            if (_tradeHelper.FundingRate.HasValue)
            {
                // Zero counts as green here; only a positive rate is shown in red.
                colorFundingR = _tradeHelper.FundingRate.Value > 0 ? ThemeColors.NegativeRed : ThemeColors.PositiveGreen;

                valueFundingR = $"{_tradeHelper.FundingRate.Value:P4}";

                if (_tradeHelper.FundingRateTime.HasValue)
                {
                    // Appends the time left until the funding time, for example a rate of 0.0001
                    // due in 1 h 5 min 3 s shows as about "0.0100% / 01:05:03".
                    valueFundingR += $" / {(_tradeHelper.FundingRateTime.Value - DateTime.UtcNow):hh\\:mm\\:ss}";
                }
            }

            if (_tradeHelper.FundingAPR.HasValue)
            {
                // The annual rate is shown in the same colour as the funding rate it comes from.
                colorFundingAPR = colorFundingR;
                valueFundingAPR = $"{_tradeHelper.FundingAPR.Value:P2}";
            }

            lbl24hLow.Value = value24HLow;
            lbl24hLow.ValueColor = ThemeColors.PlainTextGray;

            lbl24hHigh.Value =value24HHigh;
            lbl24hHigh.ValueColor = ThemeColors.PlainTextGray;

            lbl24HChange.Value = value24HChange;
            lbl24HChange.ValueColor = color24HChange;

            lbl24HVolume.Value = value24HVolume;
            lbl24HVolume.ValueColor = ThemeColors.PlainTextGray;

            lbl24HVolume.SecondaryValue = value24HVolumeUser;
            lbl24HVolume.SecondaryValueColor = ThemeColors.PlainTextGray;

            lblOpenInterest.Value = valueOI;
            lblOpenInterest.ValueColor = ThemeColors.PlainTextGray;
            
            lblOpenInterest.SecondaryValue =valueOIUser;
            lblOpenInterest.SecondaryValueColor = ThemeColors.PlainTextGray;

            lblFundingRate.Value =valueFundingR;
            lblFundingRate.ValueColor = colorFundingR;

            lblFundingRate.SecondaryValue = valueFundingAPR;
            lblFundingRate.SecondaryValueColor = colorFundingAPR;
        }

        private void SetLabelsOnLastPriceChanged()
        {
            if (Disposing || IsDisposed)
                return;

            if (_tradeHelper == null)
                return;

            if (!_tradeHelper.IsCorrectInstrument(_selectedInstrument))
                return;

            // On the first tick after a new instrument, the previous price is seeded with the
            // current one, so the comparison below is equal and the label keeps its colour.
            if (_previousLastPrice == null)
                _previousLastPrice = _tradeHelper.LastPrice;

            var color = ThemeColors.PlainTextGray;

            // Comparisons with a null price on either side are false, which also falls through to
            // keeping the current colour.
            if (_previousLastPrice > _tradeHelper.LastPrice)
            {
                color = ThemeColors.NegativeRed;
            }
            else if(_previousLastPrice < _tradeHelper.LastPrice)
            {
                color = ThemeColors.PositiveGreen;
            }
            else //==
            {
                // An unchanged price keeps the last colour, so the label stays green after a rise
                // until the price actually falls.
                color = lblLastPrice.ValueColor;
            }

            _previousLastPrice = _tradeHelper.LastPrice;

            var value = "";
            
            // A missing price clears the label rather than leaving an old value on screen.
            if (_tradeHelper.LastPrice.HasValue)
                value = _tradeHelper?.Instrument?.FormatPrice(_tradeHelper.LastPrice) ?? "";

            lblLastPrice.Value = value;
            lblLastPrice.ValueColor = color;
        }

        /// <summary>
        /// Blanks every statistic and switches each label into its loading state until the next
        /// refresh writes a value.
        /// </summary>
        private void SetLoadingInstrumentData()
        {
            lbl24hHigh.Value = "";
            lbl24hLow.Value = "";
            lblLastPrice.Value = "";
            lbl24HChange.Value = "";
            lbl24HVolume.Value = "";
            lblOpenInterest.Value = "";
            lblFundingRate.Value = "";

            lbl24hHigh.SetIsLoading(true);
            lbl24hLow.SetIsLoading(true);
            lblLastPrice.SetIsLoading(true);
            lbl24HChange.SetIsLoading(true);
            lbl24HVolume.SetIsLoading(true);
            lblOpenInterest.SetIsLoading(true);
            lblFundingRate.SetIsLoading(true);
        }

        private void SetRibbonData(SWInstrument_Display selectedInstrument)
        {
            // A null instrument leaves the labels as they are.
            if (selectedInstrument == null)
                return;

            SetLoadingInstrumentData();

            // These exchanges get a dash in place of figures; because
            // SetLabelsOnTradeMetaDataChanged starts from the label values, the dash remains
            // unless the helper later supplies a number.
            if (selectedInstrument.ExchangeName == ExchangeName.FTXUS)
            {
                lbl24HChange.Value = "-";
                lbl24hHigh.Value = "-";
                lbl24hLow.Value = "-";
            }
            else if (selectedInstrument.ExchangeName == ExchangeName.CustomBalance)
            {
                lbl24hHigh.Value = "-";
                lbl24hLow.Value = "-";
            }

            // Spot hides funding and open interest, futures show both, options show only open
            // interest; any other kind leaves visibility as it was.
            switch (selectedInstrument.InstrumentKind)
            {
                case MITEVEX.Models.EngineModels.InstrumentKind.Spot:
                    {
                        lblFundingRate.Visible = false;
                        lblOpenInterest.Visible = false;
                        break;
                    }
                case MITEVEX.Models.EngineModels.InstrumentKind.Future:
                    {
                        lblFundingRate.Visible = true;
                        lblOpenInterest.Visible = true;
                        break;
                    }
                case MITEVEX.Models.EngineModels.InstrumentKind.Option:
                    {
                        lblFundingRate.Visible = false;
                        lblOpenInterest.Visible = true;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        private async void _timerMetadata_Tick(object sender, EventArgs e)
        {
            try
            {
                if (Disposing || IsDisposed)
                    return;

                // Hidden panels skip polling, so a header on an inactive tab does no label work.
                if (!this.Visible)
                    return;

                SetLabelsOnTradeMetaDataChanged();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "_timerMetadata_Tick");
                }
                catch { }
            }
        }

        private async void _timerLastPrice_Tick(object sender, EventArgs e)
        {
            try
            {
                if (Disposing || IsDisposed)
                    return;

                if (!this.Visible)
                    return;

                SetLabelsOnLastPriceChanged();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "_timerLastPrice_Tick");
                }
                catch { }
            }
        }
        
        private async void btnSettings_Click(object sender, EventArgs e)
        {
            try
            {
                // The settings form is modal and is disposed as soon as it closes.
                using (var frm = new frmUserSettings(WinFormsServiceProvider.CredentialsManager.SignedInUser, UserSettingsView.InputBoxes))
                {
                    frm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "btnSettings_Click");
                }
                catch { }
            }
        }
       
        private async void btnNewDMA_Click(object sender, EventArgs e)
        {
            try
            {
                // The header does not create anything itself; subscribers decide what a new view
                // means.
                CreateNewDMA?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "btnNewDMA_Click");
                }
                catch { }
            }
        }

        private async void btnLockWidgets_Click(object sender, EventArgs e)
        {
            try
            {
                // Raised only; the button starts hidden, so this fires only after the host makes
                // it visible.
                LockDMA?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "btnLockWidgets_Click");
                }
                catch { }
            }
        }

        private async void btnLayout_Click(object sender, EventArgs e)
        {
            try
            {
                // The sender's position and size place the menu, so any other sender is ignored.
                if (sender is not Button btn)
                    return;

                // The layout menu is whatever context menu the host assigned to this control; with
                // none, the click does nothing.
                if (ContextMenuStrip == null)
                    return;

                var menu = ContextMenuStrip;
                // Aligns the menu's right edge with the button's right edge, just below it: a
                // button at X 1321, width 40, height 64 with a 200-wide menu opens at local (1161,
                // 64), then converted to screen coordinates.
                menu.Show(PointToScreen(new Point(btn.Location.X + btn.Width - menu.Width, btn.Location.Y + btn.Height)));
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "btnLayout_Click");
                }
                catch { }
            }
        }

        public void SetTradeHelper(MITEVEX.Utilities.SWTradeHelper tradeHelper)
        {
            // Replacing the helper takes effect on the next timer tick; no labels are reset here.
            _tradeHelper = tradeHelper;
        }

        public void SetInstruments(List<SWInstrument_Display> instruments)
        {
            // Only the first instrument is checked: when its exchange name and site match the
            // selected account, the instrument picker is narrowed to that account before the list
            // is assigned.
            if (SelectedAccount != null)//Select account that was just selected
            {
                if (instruments.Count > 0 &&
                    instruments[0].ExchangeName == SelectedAccount.SWExchangeInfo.KeyDTO.ExchangeName &&
                    instruments[0].ExchangeSite == SelectedAccount.SWExchangeInfo.KeyDTO.Site)
                {
                    InstrumentSelection.SelectedAccounts = new List<MITEVEX.Models.Interfaces.ISWExchange>() { SelectedAccount };
                }
            }

            // Assigned after the account filter, so the picker can apply that filter when it
            // receives the list.
            InstrumentSelection.Instruments = instruments;
        }

        public void ShowExchangeAccountSelectionDropDown()
        {
            _helperAccounts.ShowDropDown(true);
        }

        public void HideDropDowns()
        {
            _helperAccounts.ShowDropDown(false);
            _helperInstruments.ShowDropDown(false);
        }

        public Task SelectNewInstrument(SWInstrument_Display instrument)
        {
            // Reselecting the same instance, or an instrument with the same exchange symbol,
            // returns early so the labels are not thrown back into the loading state.
            if (instrument != null && _selectedInstrument == instrument)
                return Task.CompletedTask;

            if (_selectedInstrument != null && _selectedInstrument.IsSameExchangeSWSymbol(instrument))
                return Task.CompletedTask;

            // Order matters: the field is set before the labels are reset, so the next tick checks
            // the helper against the new instrument.
            _selectedInstrument = instrument;
            _helperInstruments.SelectNewInstrument(_selectedInstrument);
            SetLoadingInstrumentData();
            SetRibbonData(_selectedInstrument);
            // Keeps the dropdown's own selection in step with the button text set by the helper.
            InstrumentSelection.SelectedInstrument = _selectedInstrument;
            // All work is synchronous; the Task return only satisfies the selection interface.
            return Task.CompletedTask;
        }

        public Task SelectNewAccount(MITEVEX.Models.Interfaces.ISWExchange? account, ExchangeName? exchangeName)
        {
            // Returns early for the same account, or for the same account (including none) with
            // the same exchange name, so repeated calls do not refresh the button.
            if (account != null && SelectedAccount == account)
                return Task.CompletedTask;

            if (account == SelectedAccount &&
                exchangeName != null &&
                exchangeName == _selectedExchange)
                return Task.CompletedTask;

            // With neither input there is no exchange to show on the account button.
            if (account == null && exchangeName == null)
                throw new Exception("DMA: Header panel needs account or exchangeName");

            SelectedAccount = account;

            // An account's own exchange name takes precedence over the exchangeName argument.
            _selectedExchange = account != null ? account.SWExchangeInfo.KeyDTO.ExchangeName : exchangeName.Value;

            _helperAccounts.SelectNewAccountOrExchange(SelectedAccount, _selectedExchange);
            return Task.CompletedTask;
        }

        private async void ucHeaderPanel_Paint(object sender, PaintEventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "ucHeaderPanel_Paint");
                }
                catch { }
            }
        }

        /// <summary>
        /// Raised by the refresh button; the header leaves reloading entirely to subscribers.
        /// </summary>
        public event EventHandler ReloadClicked;

        private async void swButton1_Click(object sender, EventArgs e)
        {
            try
            {
                ReloadClicked?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "swButton1_Click");
                }
                catch { }
            }
        }
    }
}
