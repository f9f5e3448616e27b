/*
 * Keeps two numeric boxes in step: one holds the quantity in the instrument's default unit, the
 * other the same quantity in an alternate currency. Entering a box sets its HighlightCurrency,
 * which marks it as the source. Each text change goes through UpdateQuantityBoxes into
 * _tradeHelper.SetQty; the converted figure read back fills the other box, the error labels are
 * refreshed and QuantityChanged is raised. _qtyChanging blocks re-entry, and values typed during
 * an update are replayed afterwards. Quick-fill buttons and position links set quantities through
 * SetQuantity, while user settings decide which box is enabled and which currencies the user box
 * offers.
 */
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using Sandwich.Theming;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public partial class ucQuantityInput : ucTicketBase, IDMASelection
    {
        /// <summary>
        /// Sets what the quick-fill buttons mean: OpenPosition buttons carry amounts in the user
        /// base currency, ClosePosition buttons carry fractions of the position held in
        /// lblPos1.Tag. It also switches on the position-size warning and changes how the
        /// quick-fill table paints.
        /// </summary>
        private QuantityInputPurpose _purpose;
        /// <summary>
        /// True while a sync is awaiting the trade helper; a sync call arriving meanwhile only
        /// records the latest box value and returns.
        /// </summary>
        private bool _qtyChanging = false;
        /// <summary>
        /// Exchange-box value that arrived while a sync was running; null means nothing is waiting
        /// to be replayed.
        /// </summary>
        private decimal? _newExchangeValue;
        /// <summary>
        /// User-box value that arrived while a sync was running; null means nothing is waiting.
        /// </summary>
        private decimal? _newUserValue;

        /// <summary>
        /// The attributes keep BackColor out of the property grid and out of generated designer
        /// code, so the colour comes only from SetTheme at run time.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get => base.BackColor;
            set => base.BackColor = value;
        }
        /// <summary>
        /// Assigning the same purpose returns early; any change rebuilds the quick-fill captions
        /// and tags at once.
        /// </summary>
        public QuantityInputPurpose Purpose
        {
            get => _purpose;
            set
            {
                if (_purpose == value) return;
                _purpose = value;
                SetQuickFillQuantities();
            }
        }
        /// <summary>
        /// Shows or hides the whole quick-fill row; the backing field starts true, matching the
        /// table's default visibility.
        /// </summary>
        public bool ShowQuickFill
        {
            get => _showQuickFill;
            set
            {
                _showQuickFill = value;
                tpnlQuickQuantity.Visible = _showQuickFill;
            }
        }
        /// <summary>
        /// Always the default-unit figure from the exchange box, whichever box the user typed in;
        /// an empty box reads as 0.
        /// </summary>
        public decimal Quantity => this.ucExchangeQuantity.CurrentTextBoxValue ?? 0;
        private bool _showQuickFill = true;

        /// <summary>
        /// Raised once per completed sync, after both boxes and the error labels have been updated.
        /// </summary>
        public event EventHandler QuantityChanged;

        /// <summary>
        /// InitializeComponent must run before SetTheme, which colours the controls it creates.
        /// ClearTextBox then removes the zero Value the designer assigned. In design mode the
        /// constructor returns before UpdateUserSettings reads UserSettings.
        /// </summary>
        public ucQuantityInput()
        {
            InitializeComponent();
            SetTheme();
            this.ucExchangeQuantity.ClearTextBox();
            this.ucUserQuantity.ClearTextBox();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            if (DesignMode) return;
            UpdateUserSettings();
        }

        #region Theme

        /// <summary>
        /// Within the quick-fill table only children that are Label get recoloured here; the
        /// buttons keep their own style.
        /// </summary>
        private void SetTheme()
        {
            this.BackColor = ThemeColors.WB_BackColor;
            this.lblHeader.ForeColor = ThemeColors.LBL_DMAPlainText;
            this.lblOpenPosition.ForeColor = ThemeColors.LBL_DMAPlainText;
            this.lblQuantityErrorUser.ForeColor = ThemeColors.LBL_ErrorText;
            this.lblQtyErrorExchange.ForeColor = ThemeColors.LBL_ErrorText;
            this.tpnlQuickQuantity.BackColor = ThemeColors.OB_RowColor2;
            foreach (var ctrl in this.tpnlQuickQuantity.Controls)
            {
                if (ctrl is Label lbl)
                {
                    lbl.ForeColor = ThemeColors.LBL_DMAPlainText;
                    lbl.BackColor = ThemeColors.OB_RowColor2;
                }
            }
            // Both links share these colours until UpdatePositionSize sets LinkColor from each
            // position's sign.
            this.lblPos1.LinkColor = this.lblPos2.LinkColor = ThemeColors.LBL_ActiveLinkColor;
            this.lblPos1.ActiveLinkColor = this.lblPos2.ActiveLinkColor = ThemeColors.LBL_DMAPlainText;
            SetTradingWidgetControlColors(Controls);
        }
        /// <summary>
        /// Recurses depth-first into every container, so numeric boxes nested inside panels such as
        /// pnlExchangeQuantity are reached too; Invalidate forces them to repaint in the new
        /// colours.
        /// </summary>
        private void SetTradingWidgetControlColors(ControlCollection controls)
        {
            foreach (Control ctrl in controls)
            {
                if (ctrl.Controls.Count > 0)
                    SetTradingWidgetControlColors(ctrl.Controls);

                if (ctrl is NumericValueControl nvc)
                {
                    nvc.PaddingFillColour = ThemeColors.FTR_SeparatorLineColor;
                    nvc.BackColor = ThemeColors.OB_RowColor2;
                    nvc.ForeColor = ThemeColors.NVC_NumbrColor;
                    nvc.Invalidate();
                }
            }
        }
        /// <summary>
        /// Any failure is logged here and goes no further, so a broken recolour never reaches
        /// whatever raised ThemeChanged.
        /// </summary>
        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try { SetTheme(); }
            catch (Exception c) { Loggers.Instance?.LoggerSync?.Error_UI(c, nameof(ThemeColors_ThemeChanged)); }
        }

        #endregion

        /// <summary>
        /// A new trade helper clears the highlighted box so that a quantity entered for the
        /// previous helper is not carried over.
        /// </summary>
        public override void SetTradeHelper(SWTradeHelper tradeHelper)
        {
            base.SetTradeHelper(tradeHelper);
            ClearTextBoxes();
        }
        /// <summary>
        /// Returns early when MustSelectNewInstrument says no change is needed. The currency lists
        /// and tooltip are rebuilt on the UI thread, through Invoke when the caller runs on another
        /// thread.
        /// </summary>
        public override async Task SelectNewInstrument(SWInstrument_Display instrument)
        {
            if (!MustSelectNewInstrument(instrument)) return;
            _selectedInstrument = instrument;
            var action = new Action(() =>
            {
                UpdateCurrencyOptions();
                SetToolTip();
            });
            if (InvokeRequired) Invoke(action);
            else action.Invoke();
        }
        /// <summary>
        /// Wipes both currency lists and both texts before rebuilding, so a null instrument leaves
        /// both boxes empty with no currencies. The exchange box only ever gets the instrument's
        /// default currency.
        /// </summary>
        private void UpdateCurrencyOptions()
        {
            this.ucExchangeQuantity.ClearCurrencyAndTypeDictionary();
            this.ucUserQuantity.ClearCurrencyAndTypeDictionary();
            this.ucExchangeQuantity.ClearTextBox();
            this.ucUserQuantity.ClearTextBox();
            if (_selectedInstrument == null) return;
            this.ucExchangeQuantity.AddCurrencyAndTypeToDictionary(_selectedInstrument.DefaultQuantityCurrency, CurrencyType.DefaultQuantityUnit);
            var allOptions = GetAllQuantityCurrenciesApartFromDefault(_selectedInstrument);
            // Any offers every non-default currency; ExchangeCurrency offers one alternate paired
            // with the default; UserCurrency offers the single best match for the user's base
            // currency.
            switch (UserSettings.Instance.QuantityInputView)
            {
                case QuantityInputOption.Any:
                    foreach (var opt in allOptions) this.ucUserQuantity.AddCurrencyAndTypeToDictionary(opt.Key, opt.Value);
                    break;
                case QuantityInputOption.ExchangeCurrency:
                    var defaultOption = GetAlternateCurrencyForDefaultOnly(_selectedInstrument);
                    this.ucUserQuantity.AddCurrencyAndTypeToDictionary(defaultOption.Key, defaultOption.Value);
                    break;
                case QuantityInputOption.UserCurrency:
                    var userBaseOption = GetBestUserCurrencyOption(_selectedInstrument);
                    this.ucUserQuantity.AddCurrencyAndTypeToDictionary(userBaseOption.Key, userBaseOption.Value);
                    break;
            }
            // The step-size string is preferred, then QuantityStepSize, then 1; for example
            // "0.001" gives an increment of 0.001 on the exchange box.
            if (decimal.TryParse(_selectedInstrument.QuantityStepSizeString, out decimal stpSzDec)) this.ucExchangeQuantity.IncrementSize = stpSzDec;
            else this.ucExchangeQuantity.IncrementSize = _selectedInstrument.QuantityStepSize.HasValue ? _selectedInstrument.QuantityStepSize.Value : 1;
        }

        /// <summary>
        /// Replaces the exchange box value (no increment) by routing through SetQuantity with the
        /// default currency; nothing happens without an instrument.
        /// </summary>
        public async Task SetExchangeQuantity(decimal value)
        {
            if (_selectedInstrument == null) return;
            await SetQuantity(_selectedInstrument.DefaultQuantityCurrency, value, false);
        }

        /// <summary>
        /// Goes further than ClearTextBoxes by also emptying both boxes' currency lists.
        /// </summary>
        public void ResetTextBoxes()
        {
            ClearTextBoxes();
            this.ucExchangeQuantity.ClearCurrenyList();
            this.ucUserQuantity.ClearCurrenyList();
        }
        /// <summary>
        /// Only the highlighted box is cleared, and the exchange box wins if both are flagged; when
        /// neither is highlighted nothing changes.
        /// </summary>
        public void ClearTextBoxes()
        {
            if (this.ucExchangeQuantity.HighlightCurrency) this.ucExchangeQuantity.ClearTextBox();
            else if (this.ucUserQuantity.HighlightCurrency) this.ucUserQuantity.ClearTextBox();
        }
        /// <summary>
        /// The highlighted box is the source, set on TextBoxEnter or by SetQuantity; the exchange
        /// box takes priority if both are flagged.
        /// </summary>
        public async Task UpdateQuantityBoxes()
        {
            if (this.ucExchangeQuantity.HighlightCurrency) await UpdateTextBoxesOnExchangeQuantityChanged();
            else if (this.ucUserQuantity.HighlightCurrency) await UpdateTextBoxesOnUserQuantityChanged();
        }
        /// <summary>
        /// If the user types 1 then 12 while SetQty for 1 is still awaiting, the second call stores
        /// 12 and returns. After the first run finishes, 12 differs from 1, so the method runs
        /// again and reads the box afresh. An equal value or a failed run (processedValue stays
        /// null) does not replay.
        /// </summary>
        private async Task UpdateTextBoxesOnExchangeQuantityChanged()
        {
            if (_qtyChanging) { _newExchangeValue = ucExchangeQuantity.CurrentTextBoxValue; return; }
            // Cleared before starting, so only values that arrive during this run can trigger the
            // replay below.
            _newExchangeValue = null;
            if (_tradeHelper == null) return;
            decimal? processedValue = null;
            try
            {
                _qtyChanging = true;
                var value = ucExchangeQuantity.CurrentTextBoxValue;
                // The helper recalculates every quantity representation from the default-unit
                // value.
                await _tradeHelper.SetQty(_tradeHelper.Instrument.DefaultQuantityCurrencyType, value);
                SetQuantityErrorMessages(_tradeHelper.Instrument.DefaultQuantityCurrencyType, ucUserQuantity.ValueType);
                // Starts at 0, so a user box typed as DefaultQuantityUnit (no matching case) is
                // set to 0; a null read-back from the helper clears the box instead.
                decimal? outValue = 0;
                switch (ucUserQuantity.ValueType)
                {
                    case CurrencyType.Multiplier: outValue = _tradeHelper.QtyMultiplier.Value; break;
                    case CurrencyType.Base: outValue = _tradeHelper.QtyBase.Value; break;
                    case CurrencyType.Quote: outValue = _tradeHelper.QtyQuote.Value; break;
                    case CurrencyType.User: outValue = _tradeHelper.QtyUser.Value; break;
                    case CurrencyType.DefaultQuantityUnit: break;
                }
                if (outValue != null) ucUserQuantity.Value = outValue.Value;
                else ucUserQuantity.ClearTextBox();
                QuantityChanged?.Invoke(this, EventArgs.Empty);
                processedValue = value;
            }
            finally { _qtyChanging = false; }
            // Replays with the newest text when it changed while this run was awaiting.
            if (_newExchangeValue != null && processedValue != null && _newExchangeValue.Value != processedValue.Value)
                await UpdateTextBoxesOnExchangeQuantityChanged();
        }
        /// <summary>
        /// Mirrors the exchange-side sync in the other direction. The helper is fed the user box's
        /// currency type, and the result goes into the exchange box.
        /// </summary>
        private async Task UpdateTextBoxesOnUserQuantityChanged()
        {
            if (_qtyChanging) { _newUserValue = ucUserQuantity.CurrentTextBoxValue; return; }
            _newUserValue = null;
            if (_tradeHelper == null) return;
            decimal? processedValue = null;
            try
            {
                _qtyChanging = true;
                var value = ucUserQuantity.CurrentTextBoxValue;
                var type = ucUserQuantity.ValueType;
                await _tradeHelper.SetQty(type, value);
                // Without an instrument the flag is reset and the method returns before touching
                // the exchange box or raising QuantityChanged.
                if (_selectedInstrument == null) { _qtyChanging = false; return; }
                CurrencyType def = _selectedInstrument.DefaultQuantityCurrencyType;
                SetQuantityErrorMessages(_tradeHelper.Instrument.DefaultQuantityCurrencyType, type);
                // Starts at 0, so a default type other than Base, Quote or Contract writes 0 into
                // the exchange box.
                decimal? outValue = 0;
                switch (def)
                {
                    case CurrencyType.Base: outValue = _tradeHelper.QtyBase.Value; break;
                    case CurrencyType.Quote: outValue = _tradeHelper.QtyQuote.Value; break;
                    case CurrencyType.Contract: outValue = _tradeHelper.QtyContracts.Value; break;
                }
                if (outValue != null) ucExchangeQuantity.Value = outValue.Value;
                else ucExchangeQuantity.ClearTextBox();
                QuantityChanged?.Invoke(this, EventArgs.Empty);
                processedValue = value;
            }
            finally { _qtyChanging = false; }
            if (_newUserValue != null && processedValue != null && _newUserValue.Value != processedValue.Value)
                await UpdateTextBoxesOnUserQuantityChanged();
        }

        /// <summary>
        /// Lists candidates as type→currency, including Multiplier only for contract instruments.
        /// It then inverts them to currency→type, skipping the default type and any currency equal
        /// to the default currency; the first type seen keeps a currency. For default Base BTC,
        /// quote USD and user currency USD, Base is skipped, Quote adds USD and User's USD is
        /// dropped, giving {USD: Quote}. A null instrument returns null.
        /// </summary>
        private Dictionary<string, CurrencyType> GetAllQuantityCurrenciesApartFromDefault(SWInstrument_Display selectedInstrument)
        {
            if (selectedInstrument == null) return null;
            var allQuantityCystring = new Dictionary<CurrencyType, string>();
            if (selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.Contract) allQuantityCystring.Add(CurrencyType.Multiplier, selectedInstrument.MultiplierCurrency);
            allQuantityCystring.Add(CurrencyType.Base, selectedInstrument.BaseCurrency);
            allQuantityCystring.Add(CurrencyType.Quote, selectedInstrument.QuoteCurrency);
            allQuantityCystring.Add(CurrencyType.User, UserSettings.Instance.UserBaseCurrency);
            var returnValue = new Dictionary<string, CurrencyType>();
            foreach (var qtyKv in allQuantityCystring)
            {
                if (qtyKv.Key != selectedInstrument.DefaultQuantityCurrencyType && qtyKv.Value != selectedInstrument.DefaultQuantityCurrency
                    && !returnValue.ContainsKey(qtyKv.Value)) returnValue.Add(qtyKv.Value, qtyKv.Key);
            }
            return returnValue;
        }
        /// <summary>
        /// Order of preference: the default unit itself when it is already the user currency, then
        /// Multiplier (contract instruments only), then Quote, then Base, then the user currency as
        /// type User. For a contract instrument whose multiplier currency is USD, with user
        /// currency USD, the result is (USD, Multiplier).
        /// </summary>
        private KeyValuePair<string, CurrencyType> GetBestUserCurrencyOption(SWInstrument_Display selectedInstrument)
        {
            if (selectedInstrument.DefaultQuantityCurrency == UserSettings.Instance.UserBaseCurrency)
                return new KeyValuePair<string, CurrencyType>(selectedInstrument.DefaultQuantityCurrency, selectedInstrument.DefaultQuantityCurrencyType);
            if (selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.Contract && selectedInstrument.MultiplierCurrency == UserSettings.Instance.UserBaseCurrency)
                return new KeyValuePair<string, CurrencyType>(selectedInstrument.MultiplierCurrency, CurrencyType.Multiplier);
            else if (selectedInstrument.QuoteCurrency == UserSettings.Instance.UserBaseCurrency)
                return new KeyValuePair<string, CurrencyType>(selectedInstrument.QuoteCurrency, CurrencyType.Quote);
            else if (selectedInstrument.BaseCurrency == UserSettings.Instance.UserBaseCurrency)
                return new KeyValuePair<string, CurrencyType>(selectedInstrument.BaseCurrency, CurrencyType.Base);
            return new KeyValuePair<string, CurrencyType>(UserSettings.Instance.UserBaseCurrency, CurrencyType.User);
        }
        /// <summary>
        /// Picks the one alternate for the ExchangeCurrency view: Multiplier for contracts priced
        /// in the user currency, Quote for a Base default, Base for a Quote default, and otherwise
        /// the user currency. A BTC/USD instrument with default Base yields (USD, Quote).
        /// </summary>
        private KeyValuePair<string, CurrencyType> GetAlternateCurrencyForDefaultOnly(SWInstrument_Display selectedInstrument)
        {
            if (selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.Contract && selectedInstrument.MultiplierCurrency == UserSettings.Instance.UserBaseCurrency)
                return new KeyValuePair<string, CurrencyType>(selectedInstrument.MultiplierCurrency, CurrencyType.Multiplier);
            else if (selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.Base)
                return new KeyValuePair<string, CurrencyType>(selectedInstrument.QuoteCurrency, CurrencyType.Quote);
            else if (selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.Quote)
                return new KeyValuePair<string, CurrencyType>(selectedInstrument.BaseCurrency, CurrencyType.Base);
            return new KeyValuePair<string, CurrencyType>(UserSettings.Instance.UserBaseCurrency, CurrencyType.User);
        }

        /// <summary>
        /// Only warning and error statuses make a label visible. The exchange label follows the
        /// helper instrument's default type; for a type outside Base, Quote and Contract, it keeps
        /// its previous state.
        /// </summary>
        private void SetQuantityErrorMessages(CurrencyType defaultExchangeType, CurrencyType userType)
        {
            var errorColours = new Dictionary<SWTradeQtyStatus, Color>
            {
                { SWTradeQtyStatus.success, ThemeColors.Black},
                { SWTradeQtyStatus.advise, ThemeColors.LoadingBlue},
                { SWTradeQtyStatus.warning, ThemeColors.WarningOrange},
                { SWTradeQtyStatus.error, ThemeColors.LBL_ErrorText}
            };
            // Statuses that show a message; success and advise leave the label hidden.
            var validStatus = new List<SWTradeQtyStatus> { SWTradeQtyStatus.warning, SWTradeQtyStatus.error };

            bool visible = false;
            switch (_tradeHelper.Instrument.DefaultQuantityCurrencyType)
            {
                case CurrencyType.Base:
                    visible = validStatus.Contains(_tradeHelper.QtyBase.Status);
                    lblQtyErrorExchange.Visible = visible;
                    if (visible) { lblQtyErrorExchange.ForeColor = errorColours[_tradeHelper.QtyBase.Status]; lblQtyErrorExchange.Text = _tradeHelper.QtyBase.Feedback; }
                    break;
                case CurrencyType.Quote:
                    visible = validStatus.Contains(_tradeHelper.QtyQuote.Status);
                    lblQtyErrorExchange.Visible = visible;
                    if (visible) { lblQtyErrorExchange.ForeColor = errorColours[_tradeHelper.QtyQuote.Status]; lblQtyErrorExchange.Text = _tradeHelper.QtyQuote.Feedback; }
                    break;
                case CurrencyType.Contract:
                    visible = validStatus.Contains(_tradeHelper.QtyContracts.Status);
                    lblQtyErrorExchange.Visible = visible;
                    if (visible) { lblQtyErrorExchange.ForeColor = errorColours[_tradeHelper.QtyContracts.Status]; lblQtyErrorExchange.Text = _tradeHelper.QtyContracts.Feedback; }
                    break;
            }
            // In ClosePosition mode, when no exchange warning is already shown, the quantity to
            // trade is compared with the absolute first position. A position of -3 and a quantity
            // of 5 give 3 < 5, so the warning appears. No position in lblPos1.Tag skips the check,
            // and a null quantity makes the comparison false.
            if (!visible && _purpose == QuantityInputPurpose.ClosePosition)
            {
                const string POS_ERR = "Size to trade is greater than position size";
                if (this.lblPos1.Tag is decimal pos1)
                {
                    decimal absPos1 = Math.Abs(pos1);
                    var qty = _tradeHelper.GetQtyToTrade();
                    if (absPos1 < qty && qty != null)
                    {
                        lblQtyErrorExchange.Visible = true;
                        lblQtyErrorExchange.ForeColor = errorColours[SWTradeQtyStatus.warning];
                        lblQtyErrorExchange.Text = POS_ERR;
                    }
                }
            }
            // The user label follows the user box's type; a type with no case here leaves the
            // label as it was.
            switch (userType)
            {
                case CurrencyType.Base:
                    lblQuantityErrorUser.Visible = validStatus.Contains(_tradeHelper.QtyBase.Status);
                    if (lblQuantityErrorUser.Visible) { lblQuantityErrorUser.ForeColor = errorColours[_tradeHelper.QtyBase.Status]; lblQuantityErrorUser.Text = _tradeHelper.QtyBase.Feedback; }
                    break;
                case CurrencyType.Quote:
                    lblQuantityErrorUser.Visible = validStatus.Contains(_tradeHelper.QtyQuote.Status);
                    if (lblQuantityErrorUser.Visible) { lblQuantityErrorUser.ForeColor = errorColours[_tradeHelper.QtyQuote.Status]; lblQuantityErrorUser.Text = _tradeHelper.QtyQuote.Feedback; }
                    break;
                case CurrencyType.User:
                    lblQuantityErrorUser.Visible = validStatus.Contains(_tradeHelper.QtyUser.Status);
                    if (lblQuantityErrorUser.Visible) { lblQuantityErrorUser.ForeColor = errorColours[_tradeHelper.QtyUser.Status]; lblQuantityErrorUser.Text = _tradeHelper.QtyUser.Feedback; }
                    break;
                case CurrencyType.Multiplier:
                    lblQuantityErrorUser.Visible = validStatus.Contains(_tradeHelper.QtyMultiplier.Status);
                    if (lblQuantityErrorUser.Visible) { lblQuantityErrorUser.ForeColor = errorColours[_tradeHelper.QtyMultiplier.Status]; lblQuantityErrorUser.Text = _tradeHelper.QtyMultiplier.Feedback; }
                    break;
            }
        }

        /// <summary>
        /// Each known view gets its text plus a pointer to User Settings; an unknown view returns
        /// the empty string with no suffix. With no instrument the exchange-currency text shows
        /// empty parentheses.
        /// </summary>
        private string GetTooltipText()
        {
            string ttText = "";
            switch (UserSettings.Instance.QuantityInputView)
            {
                case QuantityInputOption.Any:
                    ttText = "Enter quantity in any currency";
                    break;
                case QuantityInputOption.ExchangeCurrency:
                    ttText = "You have set your settings to only allow for quantity\r\ninput in exchange default currency (" + _selectedInstrument?.DefaultQuantityCurrency + ")";
                    break;
                case QuantityInputOption.UserCurrency:
                    ttText = "You have set your settings to only allow for quantity\r\ninput in user currency (" + UserSettings.Instance.UserBaseCurrency + ")";
                    break;
                default:
                    return ttText;
            }
            ttText += Environment.NewLine + Environment.NewLine + "You are able to adjust this in User Settings under the Input Boxes category";
            return ttText;
        }

        /// <summary>
        /// Entering a box makes it the sync source and unflags the other, which steers
        /// UpdateQuantityBoxes and ClearTextBoxes.
        /// </summary>
        private void ucExchangeQuantity_TextBoxEnter(object sender, EventArgs e) { try { this.ucExchangeQuantity.HighlightCurrency = true; this.ucUserQuantity.HighlightCurrency = false; } catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ucExchangeQuantity_TextBoxEnter)); } }
        private void ucUserQuantity_TextBoxEnter(object sender, EventArgs e) { try { this.ucExchangeQuantity.HighlightCurrency = false; this.ucUserQuantity.HighlightCurrency = true; } catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ucUserQuantity_TextBoxEnter)); } }

        /// <summary>
        /// Both text handlers run the same dispatch; exceptions are caught and logged because no
        /// caller can observe an async void's exception.
        /// </summary>
        private async void UcExchangeQuantity_TextBoxTextChanged(object sender, EventArgs e) { try { await UpdateQuantityBoxes(); } catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(UcExchangeQuantity_TextBoxTextChanged)); } }
        private async void UcUserQuantity_TextBoxTextChanged(object sender, EventArgs e) { try { await UpdateQuantityBoxes(); } catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(UcUserQuantity_TextBoxTextChanged)); } }
        /// <summary>
        /// Fiat codes are looked up lowercased and stablecoins uppercased; either gives a step of
        /// 0.01, anything else 0.0001. The sync then runs from the exchange box, so the user box
        /// shows the same quantity in the newly chosen currency.
        /// </summary>
        private async void UcUserQuantity_CurrencySelectionChanged(object sender, EventArgs e)
        {
            try
            {
                bool fiat = EngineStatics.FiatCurrencies.Contains(ucUserQuantity.SelectedCurrency.ToLower());
                bool stblcn = EngineStatics.StableCoins.Contains(ucUserQuantity.SelectedCurrency.ToUpper());
                if (fiat || stblcn) ucUserQuantity.IncrementSize = 0.01m;
                else ucUserQuantity.IncrementSize = 0.0001m;

                await UpdateTextBoxesOnExchangeQuantityChanged();
                // && binds tighter than ||, so the exchange box gets focus when the user box is
                // empty but the exchange box has a value, or whenever the exchange box is
                // highlighted.
                if (ucUserQuantity.CurrentTextBoxValue == null && ucExchangeQuantity.CurrentTextBoxValue != null
                    || ucExchangeQuantity.HighlightCurrency) ucExchangeQuantity.SetTextboxFocus();
                else if (ucUserQuantity.HighlightCurrency) ucUserQuantity.SetTextboxFocus();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(UcUserQuantity_CurrencySelectionChanged)); }
           
        }
       
        private async void ucUserQuantity_Leave(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Marshals to the UI thread and skips disposed controls. Null or empty input hides the
        /// panel. One entry fills lblPos1 under "Current Position". Two or more show only the first
        /// two, with lblPos1 docked to the top.
        /// </summary>
        public void UpdatePositionQuantities(List<decimal> positionQuantites)
        {
            if (IsDisposed || Disposing) return;
            if (InvokeRequired) { Invoke(new Action(() => { UpdatePositionQuantities(positionQuantites); })); return; }
            if (positionQuantites == null || positionQuantites.Count == 0)
            {
                pnlFillPosition.Visible = false;
                UpdatePositionSize(null, lblPos1);
                UpdatePositionSize(null, lblPos1);
                return;
            }
            pnlFillPosition.Visible = true;
            if (positionQuantites.Count == 1)
            {
                this.lblOpenPosition.Text = "Current Position";
                UpdatePositionSize(positionQuantites[0], lblPos1);
                UpdatePositionSize(null, lblPos2);
                this.lblPos1.Dock = DockStyle.Fill;
            }
            else
            {
                this.lblOpenPosition.Text = "Current Positions";
                UpdatePositionSize(positionQuantites[0], lblPos1);
                UpdatePositionSize(positionQuantites[1], lblPos2);
                this.lblPos1.Dock = DockStyle.Top;
            }
        }
        /// <summary>
        /// The order matters: enabled state and tooltip first, then the currency label, then the
        /// quick-fill captions. UpdateCurrencyOptions comes last and rebuilds the currency lists
        /// and clears both boxes.
        /// </summary>
        public void UpdateUserSettings()
        {
            if (InvokeRequired) { Invoke(new Action(UpdateUserSettings)); return; }
            SetInputBoxes();
            SetUserCurrency();
            SetQuickFillQuantities();
            UpdateCurrencyOptions();
        }
        /// <summary>
        /// The asterisk marks a restricted view. ExchangeCurrency also disables the quick-fill
        /// buttons, since OpenPosition quick fill enters amounts in the user base currency.
        /// </summary>
        private void SetInputBoxes()
        {
            switch (UserSettings.Instance.QuantityInputView)
            {
                case QuantityInputOption.Any:
                    this.lblHeader.Text = "Quantity";
                    this.ucExchangeQuantity.Enabled = true;
                    this.ucUserQuantity.Enabled = true;
                    EnableQuickFillButtons(true);
                    break;
                case QuantityInputOption.ExchangeCurrency:
                    this.lblHeader.Text = "Quantity*";
                    this.ucExchangeQuantity.Enabled = true;
                    this.ucUserQuantity.Enabled = false;
                    EnableQuickFillButtons(false);
                    break;
                case QuantityInputOption.UserCurrency:
                    this.lblHeader.Text = "Quantity*";
                    this.ucExchangeQuantity.Enabled = false;
                    this.ucUserQuantity.Enabled = true;
                    EnableQuickFillButtons(true);
                    break;
            }
            SetToolTip();
        }
        /// <summary>
        /// The same text goes to the info label's InfoText and to the hover tooltip.
        /// </summary>
        private void SetToolTip()
        {
            string ttText = GetTooltipText();
            this.lblHeader.InfoText = ttText;
            toolTip1.SetToolTip(this.lblHeader, ttText);
        }
        /// <summary>
        /// Every button in the row, CE included, follows the flag; the currency label is greyed and
        /// the table repainted so its separators pick up the matching colour.
        /// </summary>
        private void EnableQuickFillButtons(bool enable)
        {
            foreach (var ctrl in tpnlQuickQuantity.Controls)
                if (ctrl is swButton btn) btn.Enabled = enable;
            this.lblUserCurrency.ForeColor = enable ? ThemeColors.LBL_DMAPlainText : ThemeColors.DisabledGray;
            this.tpnlQuickQuantity.Invalidate();
        }
        private void SetUserCurrency() { this.lblUserCurrency.Text = UserSettings.Instance.UserBaseCurrency; }
        /// <summary>
        /// In OpenPosition mode the amounts come from settings when exactly four are stored,
        /// otherwise from a built-in list; each Tag holds the raw amount the click handler uses.
        /// Purposes other than OpenPosition and ClosePosition leave the buttons untouched.
        /// </summary>
        private void SetQuickFillQuantities()
        {
            if (_purpose == QuantityInputPurpose.OpenPosition)
            {
                lblUserCurrency.Visible = true;
                tpnlQuickQuantity.ColumnStyles[0].Width = 37;

                var quickTradeQtys = UserSettings.Instance.QuickTradeQuantities;
                if (quickTradeQtys == null || quickTradeQtys.Count != 4) quickTradeQtys = new List<decimal> { 1000, 5000, 10000, 100000 };
                btnQuantity1.Text = GetQuantityString(quickTradeQtys[0]); btnQuantity1.Tag = quickTradeQtys[0];
                btnQuantity2.Text = GetQuantityString(quickTradeQtys[1]); btnQuantity2.Tag = quickTradeQtys[1];
                btnQuantity3.Text = GetQuantityString(quickTradeQtys[2]); btnQuantity3.Tag = quickTradeQtys[2];
                btnQuantity4.Text = GetQuantityString(quickTradeQtys[3]); btnQuantity4.Tag = quickTradeQtys[3];
                lblUserCurrency.Visible = true;
                tpnlQuickQuantity.ColumnStyles[0].Width = 0;
            }
            else if (_purpose == QuantityInputPurpose.ClosePosition)
            {
                lblUserCurrency.Visible = false;
                tpnlQuickQuantity.ColumnStyles[0].Width = 0;
                // The decimal constructor takes a scale, so (25, scale 2) is 0.25 and (5, scale 1)
                // is 0.5; the tags become fractions of the position.
                btnQuantity1.Text = "25 %"; btnQuantity1.Tag = new decimal(25, 0, 0, false, 2);
                btnQuantity2.Text = "50 %"; btnQuantity2.Tag = new decimal(5, 0, 0, false, 1);
                btnQuantity3.Text = "75 %"; btnQuantity3.Tag = new decimal(75, 0, 0, false, 2);
                btnQuantity4.Text = "100 %"; btnQuantity4.Tag = (decimal)1;
            }
        }
        #region QUANTITY INPUT

        /// <summary>
        /// A currency matching the exchange box or the user box's current selection sets that box
        /// directly. One the user box merely lists is selected there first. Anything else is
        /// converted to the exchange currency, rounded down to the step size and passed back in,
        /// and that recursive call takes the first branch. With increment on, a box showing 1000
        /// plus 5000 becomes 6000, and an empty box counts as 0. A null conversion result changes
        /// nothing.
        /// </summary>
        public async Task SetQuantity(string currency, decimal value, bool incrementCurrentValue)
        {
            if (this.ucExchangeQuantity.SelectedCurrency == currency)
            {
                this.ucExchangeQuantity.HighlightCurrency = true;
                this.ucUserQuantity.HighlightCurrency = false;
                decimal curTxtVal = ucExchangeQuantity.CurrentTextBoxValue ?? 0;
                decimal txtVal = incrementCurrentValue ? curTxtVal + value : value;
                this.ucExchangeQuantity.Value = txtVal;
                // When the exchange box is disabled by the input view, focus moves to the user
                // box.
                if (ucExchangeQuantity.Enabled) ucExchangeQuantity.SetTextboxFocus();
                else ucUserQuantity.SetTextboxFocus();
            }
            else if (this.ucUserQuantity.SelectedCurrency == currency)
            {
                this.ucExchangeQuantity.HighlightCurrency = false;
                this.ucUserQuantity.HighlightCurrency = true;
                decimal curTxtVal = ucUserQuantity.CurrentTextBoxValue ?? 0;
                decimal txtVal = incrementCurrentValue ? curTxtVal + value : value;
                ucUserQuantity.Value = txtVal;
                ucUserQuantity.SetTextboxFocus();
            }
            else if (ucUserQuantity.ContainsCurrency(currency, out var type))
            {
                this.ucExchangeQuantity.HighlightCurrency = false;
                this.ucUserQuantity.HighlightCurrency = true;
                ucUserQuantity.SelectNewCurrency(currency);
                decimal curTxtVal = ucUserQuantity.CurrentTextBoxValue ?? 0;
                decimal txtVal = incrementCurrentValue ? curTxtVal + value : value;
                ucUserQuantity.Value = txtVal;
                ucUserQuantity.SetTextboxFocus();
            }
            else
            {
                var val = await TheCurrencyConverter.Instance.ConvertCurrency(currency, ucExchangeQuantity.SelectedCurrency, value, _selectedInstrument.ExchangeName, _selectedInstrument.ExchangeSite, 0);
                if (val.ReturnedValue != null)
                {
                    decimal adjValue = InstrumentHelper.RoundQuantityStepSizeDown(_selectedInstrument, val.ReturnedValue.Value);
                    await SetQuantity(this.ucExchangeQuantity.SelectedCurrency, adjValue, incrementCurrentValue);
                }
            }
        }
        /// <summary>
        /// Scales to k, M or B and then shortens: 12,345,678 becomes 12.345678, "0.##" gives
        /// "12.35" (5 chars), so "0.#" gives "12.3" and the result is "12.3M". Values under 1000
        /// keep no suffix. When quick-fill increments, a "+" prefix is added.
        /// </summary>
        public static string GetQuantityString(decimal value)
        {
            decimal value1 = 0;
            string letter = "";
            if (value < 1000)
                value1 = value;
            else if (value >= 1000 && value < 1000000)
            {
                value1 = value / 1000;
                letter = "k";
            }
            else if (value >= 1000000 && value < 1000000000)
            {
                value1 = value / 1000000;
                letter = "M";
            }
            else
            {
                value1 = value / 1000000000;
                letter = "B";
            }
            string value2 = $"{value1:0.##}";
            if (value2.Length > 4) value2 = $"{value1:0.#}";
            if (value2.Length > 4) value2 = $"{value1:0}";
            value2 = value2 + letter;
            if (UserSettings.Instance.QuickFillButtonsIncrmement) value2 = "+" + value2;
            return value2;
        }
        /// <summary>
        /// Tag carries the signed size, which the ClosePosition quick fill, the position warning
        /// and the link click read; null hides the label and clears Tag. Positive sizes show "+" in
        /// green; zero and negatives show "-" in red, followed by the absolute size and the default
        /// currency.
        /// </summary>
        private void UpdatePositionSize(decimal? size, LinkLabel lbl)
        {
            if (size == null) { lbl.Visible = false; lbl.Tag = null; return; }
            lbl.Visible = true;
            lbl.Tag = size.Value;
            bool buy = size.Value > 0; string buySell = buy ? "+" : "-";
            lbl.Text = buySell + " " + NumberUtils.ToNiceNumber(Math.Abs(size.Value)) + " " + _selectedInstrument?.DefaultQuantityCurrency;
            lbl.LinkColor = buy ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed;
        }
        /// <summary>
        /// Sets the exchange box to the signed size stored in Tag; zero or a missing Tag is
        /// ignored.
        /// </summary>
        private async void lblFillPos_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (sender is LinkLabel ll && ll.Tag is decimal value) if (value != 0) await SetExchangeQuantity(value);
            }
            catch (Exception c) { Loggers.Instance?.LoggerSync?.Error_UI(c, nameof(lblFillPos_LinkClicked)); }
        }
        /// <summary>
        /// OpenPosition enters the tagged amount in the user base currency, adding or replacing
        /// according to the increment setting. ClosePosition asks InstrumentHelper for the tagged
        /// fraction of the absolute first position and replaces the quantity. Without a trade
        /// helper or, in close mode, without a position, nothing happens.
        /// </summary>
        private async void btnQuickFillQuantity_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender is Button btn && btn.Tag is decimal value)
                {
                    if (_tradeHelper == null) return;
                    if (_purpose == QuantityInputPurpose.OpenPosition)
                    {
                        string defCy = UserSettings.Instance.UserBaseCurrency;
                        await SetQuantity(defCy, value, UserSettings.Instance.QuickFillButtonsIncrmement);
                    }
                    else if (_purpose == QuantityInputPurpose.ClosePosition)
                    {
                        if (this.lblPos1.Tag is decimal d)
                        {
                            decimal value1 = InstrumentHelper.GetCloseAtMarketQuantity(_selectedInstrument, Math.Abs(d), value);
                            await SetQuantity(_selectedInstrument.DefaultQuantityCurrency, value1, false);
                        }
                    }
                }
            }
            catch (Exception c) { Loggers.Instance?.LoggerSync?.Error_UI(c, nameof(btnQuickFillQuantity_Click)); }
        }
        /// <summary>
        /// Clears only the highlighted box, as ClearTextBoxes does.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e) { try { this.ClearTextBoxes(); } catch (Exception c) { Loggers.Instance?.LoggerSync?.Error_UI(c, nameof(btnClear_Click)); } }
        /// <summary>
        /// Draws a vertical separator on the right edge of each cell, inset 7 pixels at top and
        /// bottom. It skips the last column, and column 0 in ClosePosition mode where the currency
        /// label is hidden. Separators are greyed in the ExchangeCurrency view, matching the
        /// disabled buttons.
        /// </summary>
        private void tpnlQuickQuantity_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {
            try
            {
                var gfx = e.Graphics; Rectangle rect = e.CellBounds;
                if (_purpose == QuantityInputPurpose.ClosePosition && e.Column == 0) return;
                if (e.Column == tpnlQuickQuantity.ColumnCount - 1) return;
                var col = UserSettings.Instance.QuantityInputView == QuantityInputOption.ExchangeCurrency ? ThemeColors.DisabledGray : ThemeColors.FTR_SeparatorLineColor;
                gfx.DrawLine(new Pen(col), new Point(rect.Right, rect.Top + 7), new Point(rect.Right, rect.Bottom - 7));
            }
            catch (Exception c) { Loggers.Instance?.LoggerSync?.Error_UI(c, nameof(tpnlQuickQuantity_CellPaint)); }
        }
        /// <summary>
        /// Paints the table's gradient border in the same colour rule as the cell separators.
        /// </summary>
        private void pnl_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                var col = UserSettings.Instance.QuantityInputView == QuantityInputOption.ExchangeCurrency ? ThemeColors.DisabledGray : ThemeColors.FTR_SeparatorLineColor;
                Utils.PaintGradientBorder(sender, e, col);
            }
            catch (Exception c) { Loggers.Instance?.LoggerSync?.Error_UI(c, nameof(pnl_Paint)); }
        }


        #endregion
    }
}
