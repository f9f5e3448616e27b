/*
 * Keeps two linked numeric boxes in step for a trade ticket: one holds the quantity in the
 * instrument's default quantity currency and the other holds it in one alternate currency chosen
 * from the user settings. When text changes, the box whose HighlightCurrency flag is set drives
 * the update. Its value goes to the trade helper through SetQty, and the converted quantity is
 * read back into the other box. The error labels are then refreshed and QuantityChanged is raised.
 * Quick-fill buttons and the position links route through SetQuantity, which converts currencies
 * when neither box offers the requested one. The _qtyChanging flag and the two pending-value
 * fields make sure that only one recompute runs at a time while an await is outstanding.
 */
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Engine.Settings;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Enums;
using MITEVEX.Models.UIModels;
using MITEVEX.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public partial class ucQuantityInput : ucTicketBase, IDMASelection
    {
        #region Class variables
        /// <summary>
        /// Backing field for ShowQuickFill; the quick-fill panel starts visible.
        /// </summary>
        private bool _showQuickFill = true;
        /// <summary>
        /// Statuses that count as a real quantity problem. When the current status is one of these,
        /// the "greater than position size" message and its orange colour do not replace it. None
        /// is not in this list.
        /// </summary>
        private List<SWTradeQtyStatus> _errorStatus = new List<SWTradeQtyStatus>() { SWTradeQtyStatus.Error,
                                                                                     SWTradeQtyStatus.Warning,
                                                                                     SWTradeQtyStatus.MaxSizeWarning};
        /// <summary>
        /// Set only through Purpose. It switches the quick-fill buttons between amounts and
        /// percentages, and changes the status wording and colour.
        /// </summary>
        private TicketsPurpose _purpose;
        /// <summary>
        /// True while a recompute is awaiting SetQty. A text change that arrives during that time
        /// only records the newest value in _newExchangeValue or _newUserValue.
        /// </summary>
        private bool _qtyChanging;
        /// <summary>
        /// The user base currency last applied to the currency label. UpdateUserSettings skips
        /// rebuilding the currency options while the setting still equals this value. It starts
        /// null, so the first call rebuilds them unless the setting is also null.
        /// </summary>
        private string _previousUserCurrency;
        /// <summary>
        /// The latest exchange-box value seen while a recompute was running. After that recompute,
        /// it is compared with the value that was handled to decide whether to run once more.
        /// </summary>
        private decimal? _newExchangeValue;
        /// <summary>
        /// Same as _newExchangeValue, for recomputes driven by the user box.
        /// </summary>
        private decimal? _newUserValue;

        #endregion

        #region Constructors

        public ucQuantityInput()
        {
            InitializeComponent();
            // Theme colours are applied before the boxes are cleared and before the theme
            // subscription is added, so the first paint already uses the current theme.
            SetTheme();
            this.ucExchangeQuantity.ClearTextBox();
            this.ucUserQuantity.ClearTextBox();
            // The Dispose override removes this handler, so a disposed control is not repainted on
            // theme changes.
            Sandwich.Theming.ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // UpdateUserSettings reads UserSettings.Instance, so it is skipped when the control
            // reports DesignMode.
            if (this.DesignMode)
            {
                return;
            }
            UpdateUserSettings();
        }


        #endregion

        #region Methods

        /// <summary>
        /// Applies theme colours to the control, the error labels and the quick-fill panel. Only
        /// Label children of the panel are recoloured here; the buttons keep their designer Style.
        /// The walk over all numeric boxes comes last.
        /// </summary>
        private void SetTheme()
        {
            this.BackColor = ThemeColors.WB_BackColor;
            this.lblQuantityErrorUser.ForeColor = ThemeColors.LBL_ErrorText;
            this.lblQtyErrorExchange.ForeColor = ThemeColors.LBL_ErrorText;
            this.tpnlQuickQuantity.BackColor = ThemeColors.OB_RowColor2;
            foreach (var control in tpnlQuickQuantity.Controls)
            {
                var lbl = control as Label;
                if (lbl != null)
                {
                    lbl.ForeColor = ThemeColors.LBL_DMAPlainText;
                    lbl.BackColor = ThemeColors.OB_RowColor2;
                }
            }

            lblPos1.LinkColor = ThemeColors.LBL_ActiveLinkColor;
            lblPos2.LinkColor = ThemeColors.LBL_ActiveLinkColor;
            lblPos1.ActiveLinkColor = ThemeColors.LBL_DMAPlainText;
            lblPos2.ActiveLinkColor = ThemeColors.LBL_DMAPlainText;

            SetTradingWidgetControlColors(Controls);

        }

        /// <summary>
        /// Walks the whole control tree depth-first, recursing into children before checking the
        /// control itself. Every NumericValueControl at any depth gets the separator, row and
        /// number colours, then Invalidate so it repaints at once.
        /// </summary>
        private void SetTradingWidgetControlColors(Control.ControlCollection controls)
        {

            foreach (Control c in controls)
            {
                if (c.Controls.Count > 0)
                {
                    SetTradingWidgetControlColors(c.Controls);
                }

                var nvbc = c as Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl;
                if (nvbc != null)
                {
                    nvbc.PaddingFillColour = ThemeColors.FTR_SeparatorLineColor;
                    nvbc.BackColor = ThemeColors.OB_RowColor2;
                    nvbc.ForeColor = ThemeColors.NVC_NumbrColor;
                    nvbc.Invalidate();
                }
            }
        }

        /// <summary>
        /// Async void handler: an exception from SetTheme is logged through Error_UI, and a failure
        /// while logging is swallowed so nothing escapes the handler. Every event handler below
        /// follows the same pattern.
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
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Clears the highlighted box before the base class takes the new helper, so a value typed
        /// for the previous helper is not carried over.
        /// </summary>
        public override Task SetTradeHelper(SWTradeHelper tradeHelper)
        {
            ClearTextBoxes();
            return base.SetTradeHelper(tradeHelper);
        }


        /// <summary>
        /// Does nothing when the base check MustSelectNewInstrument says the instrument needs no
        /// reselection. Otherwise it stores the instrument and rebuilds the currency options and
        /// tooltip on the UI thread.
        /// </summary>
        public async override Task SelectNewInstrument(SWInstrument_Display instrument)
        {
            if (!MustSelectNewInstrument(instrument))
            {
                return;
            }

            _selectedInstrument = instrument;
            void act()
            {
                UpdateCurrencyOptions();
                SetToolTip();
                return;
            }
            // The rebuild touches child controls, so a call from a background thread is marshalled
            // with Invoke. Invoke blocks until the rebuild has finished.
            if (this.InvokeRequired)
            {
                this.Invoke(act);
            }
            else
            {
                act();
            }
        }

        /// <summary>
        /// Rebuilds which currencies each box offers. Both dictionaries and both text boxes are
        /// emptied first, so with no instrument both boxes end up empty. The exchange box offers
        /// only the default quantity currency. The user box's options follow QuantityInputView:
        /// every other currency for Any, one alternate for ExchangeCurrency, and the closest match
        /// to the user base currency for UserCurrency.
        /// </summary>
        private void UpdateCurrencyOptions()
        {

            ucExchangeQuantity.ClearCurrencyAndTypeDictionary();
            ucUserQuantity.ClearCurrencyAndTypeDictionary();
            ucExchangeQuantity.ClearTextBox();
            ucUserQuantity.ClearTextBox();
            if (_selectedInstrument is null)
            {
                return;
            }

            ucExchangeQuantity.AddCurrencyAndTypeToDictionary(_selectedInstrument.GetDefaultQuantityCurrency(), _selectedInstrument.DefaultQuantityCurrencyType);
            var currencies = GetAllQuantityCurrenciesApartFromDefault(_selectedInstrument);
            var quantityInputOption = UserSettings.Instance.QuantityInputView;

            if (quantityInputOption == QuantityInputOption.Any)
            {
                foreach (var currency in currencies)
                {
                    ucUserQuantity.AddCurrencyAndTypeToDictionary(currency.Key, currency.Value);
                }
            }
            else if (quantityInputOption == QuantityInputOption.ExchangeCurrency)
            {
                var currency = GetAlternateCurrencyForDefaultOnly(_selectedInstrument);
                ucUserQuantity.AddCurrencyAndTypeToDictionary(currency.Key, currency.Value);
            }
            else if (quantityInputOption == QuantityInputOption.UserCurrency)
            {
                var currency = GetBestUserCurrencyOption(_selectedInstrument);
                ucUserQuantity.AddCurrencyAndTypeToDictionary(currency.Key, currency.Value);
            }

            // The step size comes from QuantityStepSizeString when it parses, for example "0.001"
            // gives 0.001. Otherwise it comes from the nullable QuantityStepSize, and falls back
            // to 1 when both are missing.
            if (Decimal.TryParse(_selectedInstrument.QuantityStepSizeString, out decimal result))
            {
                ucExchangeQuantity.IncrementSize = result;
            }
            else
            {
                ucExchangeQuantity.IncrementSize = _selectedInstrument.QuantityStepSize.HasValue ? _selectedInstrument.QuantityStepSize.Value : 1m;
            }
        }

        /// <summary>
        /// Entry point used by the position links. It is a no-op until an instrument is selected,
        /// and otherwise replaces, rather than adds to, the value in the given currency.
        /// </summary>
        public Task SetExchangeQuantity(string quantityCurrency, decimal value)
        {
            if (_selectedInstrument is null)
            {
                return Task.CompletedTask;
            }

            return SetQuantity(quantityCurrency, value, false);
        }

        /// <summary>
        /// Clears the highlighted box and also empties both currency lists, so the boxes offer no
        /// currency until UpdateCurrencyOptions runs again.
        /// </summary>
        public void ResetTextBoxes()
        {
            ClearTextBoxes();
            ucExchangeQuantity.ClearCurrenyList();
            ucUserQuantity.ClearCurrenyList();
        }

        /// <summary>
        /// Clears only the highlighted box. If the exchange box is highlighted, the user box keeps
        /// its text; if neither box is highlighted, nothing is cleared.
        /// </summary>
        public void ClearTextBoxes()
        {
            if (ucExchangeQuantity.HighlightCurrency)
            {
                ucExchangeQuantity.ClearTextBox();
                return;
            }
            else if (ucUserQuantity.HighlightCurrency)
            {
                ucUserQuantity.ClearTextBox();
            }
        }

        /// <summary>
        /// The highlighted box, not the box that raised the event, decides the direction. A text
        /// change in the other box therefore recomputes from the highlighted one.
        /// </summary>
        public async Task UpdateQuantityBoxes()
        {
            if (ucExchangeQuantity.HighlightCurrency)
            {
                await UpdateTextBoxesOnExchangeQuantityChanged();
            }
            else if (ucUserQuantity.HighlightCurrency)
            {
                await UpdateTextBoxesOnUserQuantityChanged();
            }
        }

        /// <summary>
        /// Drives the user box from the exchange box. The exchange value is sent to the helper in
        /// the instrument's default currency type. The error labels are refreshed, and the helper's
        /// converted quantity for the user box's currency type is written back. QuantityChanged is
        /// raised after that.
        /// </summary>
        private async Task UpdateTextBoxesOnExchangeQuantityChanged()
        {
            // Re-entrant call while an earlier recompute is awaiting: the newest text is recorded
            // and handled after the running call finishes.
            if (_qtyChanging)
            {
                _newExchangeValue = ucExchangeQuantity.CurrentTextBoxValue;
                return;
            }
            // A fresh run starts with no pending value, so only changes that arrive during this
            // run can trigger the follow-up.
            _newExchangeValue = null;

            if (_tradeHelper is null)
            {
                return;
            }

            decimal? handledValue = null;
            try
            {
                _qtyChanging = true;
                var value = ucExchangeQuantity.CurrentTextBoxValue;

                // The exchange box always holds the default quantity currency, so that type is
                // passed together with the raw value. The value may be null when the box is empty.
                await _tradeHelper.SetQty(_tradeHelper.Instrument.DefaultQuantityCurrencyType, value);
                SetQuantityErrorMessages(_tradeHelper.Instrument.DefaultQuantityCurrencyType, ucUserQuantity.CurrencyType);

                // Types outside this switch leave userValue at 0, so the user box is set to 0
                // rather than cleared. A null Value from the helper clears the box.
                decimal? userValue = 0m;
                switch (ucUserQuantity.CurrencyType)
                {
                    case CurrencyType.MultiplierCurrency:
                        userValue = _tradeHelper.QtyMultiplier.Value;
                        break;
                    case CurrencyType.BaseCurrency:
                        userValue = _tradeHelper.QtyBase.Value;
                        break;
                    case CurrencyType.QuoteCurrency:
                        userValue = _tradeHelper.QtyQuote.Value;
                        break;
                    case CurrencyType.UserCurrency:
                        userValue = _tradeHelper.QtyUser.Value;
                        break;
                    default:
                        break;
                }

                if (userValue.HasValue)
                {
                    ucUserQuantity.Value = userValue.Value;
                }
                else
                {
                    ucUserQuantity.ClearTextBox();
                }

                QuantityChanged?.Invoke(this, EventArgs.Empty);
                handledValue = value;
            }
            finally
            {
                // Resetting in finally keeps the flag from staying set after SetQty throws;
                // otherwise every later text change would only be recorded.
                _qtyChanging = false;
            }

            // Catches up with typing that happened during the await. For example, if "1" was being
            // handled and "12" arrived meanwhile, 12 differs from 1 and the method runs again with
            // 12. It runs again only when both values are non-null and differ.
            if (_newExchangeValue.HasValue && handledValue.HasValue && _newExchangeValue.Value != handledValue.Value)
            {
                await UpdateTextBoxesOnExchangeQuantityChanged();
            }
        }

        /// <summary>
        /// Mirror of the exchange-driven update. The user box's value is sent in its own currency
        /// type, and the helper's quantity in the instrument's default type is written into the
        /// exchange box.
        /// </summary>
        private async Task UpdateTextBoxesOnUserQuantityChanged()
        {
            if (_qtyChanging)
            {
                _newUserValue = ucUserQuantity.CurrentTextBoxValue;
                return;
            }
            _newUserValue = null;

            if (_tradeHelper is null)
            {
                return;
            }

            decimal? handledValue = null;
            try
            {
                _qtyChanging = true;
                var value = ucUserQuantity.CurrentTextBoxValue;

                var type = ucUserQuantity.CurrencyType;
                await _tradeHelper.SetQty(type, value);

                // Without a selected instrument the exchange type is unknown. The flag is cleared
                // here and the method returns without touching the exchange box or raising
                // QuantityChanged.
                if (_selectedInstrument is null)
                {
                    _qtyChanging = false;
                    return;
                }

                var exchangeType = _selectedInstrument.DefaultQuantityCurrencyType;
                SetQuantityErrorMessages(_tradeHelper.Instrument.DefaultQuantityCurrencyType, type);

                // Only Base, Quote and Contracts can be a default quantity type here. Any other
                // type leaves exchangeValue at 0, so the exchange box is set to 0.
                decimal? exchangeValue = 0m;
                switch (exchangeType)
                {
                    case CurrencyType.BaseCurrency:
                        exchangeValue = _tradeHelper.QtyBase.Value;
                        break;
                    case CurrencyType.QuoteCurrency:
                        exchangeValue = _tradeHelper.QtyQuote.Value;
                        break;
                    case CurrencyType.Contracts:
                        exchangeValue = _tradeHelper.QtyContracts.Value;
                        break;
                    default:
                        break;
                }

                if (exchangeValue.HasValue)
                {
                    ucExchangeQuantity.Value = exchangeValue.Value;
                }
                else
                {
                    ucExchangeQuantity.ClearTextBox();
                }

                QuantityChanged?.Invoke(this, EventArgs.Empty);
                handledValue = value;
            }
            finally
            {
                _qtyChanging = false;
            }

            // Same catch-up rule as the exchange direction: it runs again only when a different
            // non-null value arrived while this one was being handled.
            if (_newUserValue.HasValue && handledValue.HasValue && _newUserValue.Value != handledValue.Value)
            {
                await UpdateTextBoxesOnUserQuantityChanged();
            }
        }

        /// <summary>
        /// Lists every currency the user box may offer when QuantityInputView is Any. First a
        /// type-to-code map is built, with the multiplier currency added only for contract
        /// instruments. It is then inverted to code-to-type, dropping the default type, any code
        /// equal to the default currency and repeated codes. For example, ETH/BTC with default Base
        /// (ETH) and user currency USD gives {BTC: Quote, USD: User}.
        /// </summary>
        private Dictionary<string, CurrencyType> GetAllQuantityCurrenciesApartFromDefault(SWInstrument_Display selectedInstrument)
        {
            if (selectedInstrument is null)
            {
                return null;
            }

            var quantityCurrency = new Dictionary<CurrencyType, string>();
            if (selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.Contracts)
            {
                quantityCurrency.Add(CurrencyType.MultiplierCurrency, selectedInstrument.GetMultiplierCurrency());
            }
            quantityCurrency.Add(CurrencyType.BaseCurrency, selectedInstrument.BaseCurrency);
            quantityCurrency.Add(CurrencyType.QuoteCurrency, selectedInstrument.QuoteCurrency);
            quantityCurrency.Add(CurrencyType.UserCurrency, UserSettings.Instance.UserBaseCurrency);

            var outputDictionary = new Dictionary<string, CurrencyType>();
            foreach (var currency in quantityCurrency)
            {
                if (currency.Key != selectedInstrument.DefaultQuantityCurrencyType && currency.Value != selectedInstrument.GetDefaultQuantityCurrency() && !outputDictionary.ContainsKey(currency.Value))
                {
                    outputDictionary.Add(currency.Value, currency.Key);
                }
            }

            return outputDictionary;
        }

        /// <summary>
        /// Picks the single option offered when QuantityInputView is UserCurrency. Checks run in
        /// this order: the default currency itself, the multiplier currency for contracts, the
        /// quote currency, then the base currency, each compared with the user base currency. If
        /// none matches, the plain user currency is used. For example, default Base BTC, quote USD
        /// and user USD give (USD, Quote).
        /// </summary>
        private KeyValuePair<string, CurrencyType> GetBestUserCurrencyOption(SWInstrument_Display selectedInstrument)
        {
            // When the default currency already equals the user base currency, the user box offers
            // the same currency and type as the exchange box.
            if (selectedInstrument.GetDefaultQuantityCurrency() == UserSettings.Instance.UserBaseCurrency)
            {
                return new KeyValuePair<string, CurrencyType>(selectedInstrument.GetDefaultQuantityCurrency(), selectedInstrument.DefaultQuantityCurrencyType);
            }

            if (selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.Contracts && selectedInstrument.GetMultiplierCurrency() == UserSettings.Instance.UserBaseCurrency)
            {
                return new KeyValuePair<string, CurrencyType>(selectedInstrument.GetMultiplierCurrency(), CurrencyType.MultiplierCurrency);
            }

            if (selectedInstrument.QuoteCurrency == UserSettings.Instance.UserBaseCurrency)
            {
                return new KeyValuePair<string, CurrencyType>(selectedInstrument.QuoteCurrency, CurrencyType.QuoteCurrency);
            }

            if (selectedInstrument.BaseCurrency == UserSettings.Instance.UserBaseCurrency)
            {
                return new KeyValuePair<string, CurrencyType>(selectedInstrument.BaseCurrency, CurrencyType.BaseCurrency);
            }

            return new KeyValuePair<string, CurrencyType>(UserSettings.Instance.UserBaseCurrency, CurrencyType.UserCurrency);
        }

        /// <summary>
        /// Picks the single option offered when QuantityInputView is ExchangeCurrency: the opposite
        /// side of the pair for Base or Quote defaults. A contract instrument gets its multiplier
        /// currency only when that equals the user base currency; otherwise it falls through to the
        /// user currency.
        /// </summary>
        private KeyValuePair<string, CurrencyType> GetAlternateCurrencyForDefaultOnly(SWInstrument_Display selectedInstrument)
        {
            if (selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.Contracts && selectedInstrument.GetMultiplierCurrency() == UserSettings.Instance.UserBaseCurrency)
            {
                return new KeyValuePair<string, CurrencyType>(selectedInstrument.GetMultiplierCurrency(), CurrencyType.MultiplierCurrency);
            }
            else if (selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.BaseCurrency)
            {
                return new KeyValuePair<string, CurrencyType>(selectedInstrument.QuoteCurrency, CurrencyType.QuoteCurrency);
            }
            else if (selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.QuoteCurrency)
            {
                return new KeyValuePair<string, CurrencyType>(selectedInstrument.BaseCurrency, CurrencyType.BaseCurrency);
            }
            else
            {
                return new KeyValuePair<string, CurrencyType>(UserSettings.Instance.UserBaseCurrency, CurrencyType.UserCurrency);
            }

        }

        /// <summary>
        /// Fills the two error labels from the helper's per-currency quantity details. The exchange
        /// label uses the detail for the instrument's default type and the user label uses the
        /// detail for the user box's type. Each label is shown only when its message is non-empty.
        /// </summary>
        private void SetQuantityErrorMessages(CurrencyType defaultExchangeType, CurrencyType userType)
        {
            // A new detail is used when the default type is none of the three cases below, so the
            // exchange message comes from an empty detail.
            var selectedQuantityInDefault = new SWTradeQtyDetail();
            switch (_tradeHelper.Instrument.DefaultQuantityCurrencyType)
            {
                case CurrencyType.BaseCurrency:
                    selectedQuantityInDefault = _tradeHelper.QtyBase;
                    break;
                case CurrencyType.QuoteCurrency:
                    selectedQuantityInDefault = _tradeHelper.QtyQuote;
                    break;
                case CurrencyType.Contracts:
                    selectedQuantityInDefault = _tradeHelper.QtyContracts;
                    break;
                default:
                    break;
            }
            string exchangeMessage = GetStatusMessage(selectedQuantityInDefault, _purpose, false);
            lblQtyErrorExchange.Text = exchangeMessage;
            lblQtyErrorExchange.ForeColor = GetStatusMessageColor(selectedQuantityInDefault.Status, _purpose);
            lblQtyErrorExchange.Visible = !String.IsNullOrEmpty(exchangeMessage);


            // Starts from the exchange detail, so a user type not matched below, such as
            // Contracts, shows the same status as the exchange box.
            var selectedQuantityInUser = selectedQuantityInDefault;
            switch (userType)
            {
                case CurrencyType.BaseCurrency:
                    selectedQuantityInUser = _tradeHelper.QtyBase;
                    break;
                case CurrencyType.QuoteCurrency:
                    selectedQuantityInUser = _tradeHelper.QtyQuote;
                    break;
                case CurrencyType.UserCurrency:
                    selectedQuantityInUser = _tradeHelper.QtyUser;
                    break;
                case CurrencyType.MultiplierCurrency:
                    selectedQuantityInUser = _tradeHelper.QtyMultiplier;
                    break;
                default:
                    break;

            }

            string userMessage = GetStatusMessage(selectedQuantityInUser, _purpose, true);
            lblQuantityErrorUser.Text = userMessage;
            lblQuantityErrorUser.ForeColor = GetStatusMessageColor(selectedQuantityInUser.Status, _purpose);
            lblQuantityErrorUser.Visible = !String.IsNullOrEmpty(userMessage);
        }

        /// <summary>
        /// Chooses the label colour for a status. When closing a position, a quantity larger than
        /// the held position is orange unless the status is already an error. Otherwise None is
        /// plain text, Warning is orange, Error is red, and any unknown status is plain text.
        /// </summary>
        private Color GetStatusMessageColor(SWTradeQtyStatus status, TicketsPurpose purpose)
        {
            var isError = _errorStatus.Contains(status);

            if (purpose == TicketsPurpose.ClosePosition && !isError && PositionSizeExceeded())
            {
                return ThemeColors.WarningOrange;
            }

            switch (status)
            {
                case SWTradeQtyStatus.None:
                    return ThemeColors.LBL_DMAPlainText;
                case SWTradeQtyStatus.Warning:
                    return ThemeColors.WarningOrange;
                case SWTradeQtyStatus.MaxSizeWarning:
                    // In DMA tickets an oversize order is orange, matching the "will
                    // split order" text. Elsewhere it is red.
                    if (purpose == TicketsPurpose.DMA)
                    {
                        return ThemeColors.WarningOrange;
                    }
                    return ThemeColors.LBL_ErrorText;
                case SWTradeQtyStatus.Error:
                    return ThemeColors.LBL_ErrorText;

                default:
                    return ThemeColors.LBL_DMAPlainText;
            }
        }

        /// <summary>
        /// Builds the text for one label. For algo orders a MaxSizeWarning gives an empty message,
        /// which hides the label. When closing a position, the exchange label reports an oversize
        /// quantity ahead of the helper's feedback. Otherwise the feedback is used, and
        /// MaxSizeWarning adds a suffix, so feedback F becomes "F -&gt; will split order" on DMA
        /// tickets.
        /// </summary>
        private string GetStatusMessage(SWTradeQtyDetail detail, TicketsPurpose purpose, bool isUserMessage)
        {
            if (detail.Status == SWTradeQtyStatus.MaxSizeWarning && _tradeHelper.IsAlgoOrder)
            {
                return "";
            }

            bool isError = _errorStatus.Contains(detail.Status);
            // Only the exchange label carries the position-size message (isUserMessage is false),
            // and only while no error status is present.
            if (purpose == TicketsPurpose.ClosePosition && !isUserMessage && !isError && PositionSizeExceeded())
            {
                return "Size to trade is greater than position size";
            }

            string str = detail.Feedback;
            if (detail.Status == SWTradeQtyStatus.MaxSizeWarning)
            {
                str = str + (purpose == TicketsPurpose.DMA ? " -> will split order" : " -> reduce qty");
            }

            return str;
        }

        /// <summary>
        /// Tooltip for the quantity header, matching QuantityInputView. An unrecognised view
        /// returns an empty string without the settings hint. The ExchangeCurrency text names the
        /// instrument's default currency, which is left empty when no instrument is selected.
        /// </summary>
        private string GetTooltipText()
        {
            string str = "";
            switch (UserSettings.Instance.QuantityInputView)
            {
                case QuantityInputOption.Any:
                    str = "Enter quantity in any currency";
                    break;
                case QuantityInputOption.ExchangeCurrency:
                    str = "You have set your settings to only allow for quantity\r\ninput in exchange default currency (" + _selectedInstrument?.GetDefaultQuantityCurrency() + ")";
                    break;
                case QuantityInputOption.UserCurrency:
                    str = "You have set your settings to only allow for quantity\r\ninput in user currency (" + UserSettings.Instance.UserBaseCurrency + ")";
                    break;
                default:
                    return str;
            }

            str = str + Environment.NewLine + Environment.NewLine + "You are able to adjust this in User Settings under the Input Boxes category";

            return str;
        }

        /// <summary>
        /// Compares the first position's size with the quantity to trade, ignoring the position's
        /// sign. For example, a position of -3 and a quantity of 5 gives 3 &lt; 5, which is true.
        /// It returns false when lblPos1 has no size in its Tag or when the helper returns no
        /// quantity.
        /// </summary>
        private bool PositionSizeExceeded()
        {
            if (lblPos1.Tag is decimal posSize)
            {
                var absoluteSize = Math.Abs(posSize);
                var qtyToTrade = _tradeHelper.GetQtyToTrade();
                return qtyToTrade != null && (absoluteSize < qtyToTrade);
            }

            return false;
        }

        #endregion
        #region Events

        /// <summary>
        /// Entering a box makes it the highlighted one. That flag is what UpdateQuantityBoxes,
        /// ClearTextBoxes, SetQuantity focus and GetLastSelectedBox go by.
        /// </summary>
        private async void ucExchangeQuantity_TextBoxEnter(object sender, EventArgs e)
        {
            try
            {
                ucExchangeQuantity.HighlightCurrency = true;
                ucUserQuantity.HighlightCurrency = false;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucExchangeQuantity_TextBoxEnter));
                }
                catch (Exception) { }
            }
        }

        private async void ucUserQuantity_TextBoxEnter(object sender, EventArgs e)
        {
            try
            {
                ucExchangeQuantity.HighlightCurrency = false;
                ucUserQuantity.HighlightCurrency = true;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucUserQuantity_TextBoxEnter));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Both text-changed handlers share UpdateQuantityBoxes, so the direction of the update
        /// comes from the highlight and not from the sender.
        /// </summary>
        private async void UcExchangeQuantity_TextBoxTextChanged(object sender, EventArgs e)
        {
            try
            {
                await UpdateQuantityBoxes();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(UcExchangeQuantity_TextBoxTextChanged));
                }
                catch (Exception) { }
            }
        }

        private async void UcUserQuantity_TextBoxTextChanged(object sender, EventArgs e)
        {
            try
            {
                await UpdateQuantityBoxes();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(UcUserQuantity_TextBoxTextChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// When the user box switches currency, its step becomes 0.01 for fiat or stablecoin codes
        /// and 0.0001 for anything else. Fiat codes are looked up in lower case and stablecoins in
        /// upper case. The user box is then recomputed from the exchange value, whichever box is
        /// highlighted.
        /// </summary>
        private async void UcUserQuantity_CurrencySelectionChanged(object sender, EventArgs e)
        {
            try
            {
                var fiat = MITEVEX.Engine.Settings.EngineStatics.FiatCurrencies.Contains(ucUserQuantity.SelectedCurrency.ToLower());
                var stableCoins = MITEVEX.Engine.Settings.EngineStatics.StableCoins.Contains(ucUserQuantity.SelectedCurrency.ToUpper());
                if (fiat || stableCoins)
                {
                    ucUserQuantity.IncrementSize = .01m;
                }
                else
                {
                    ucUserQuantity.IncrementSize = .0001m;
                }

                await UpdateTextBoxesOnExchangeQuantityChanged();

                // Focus goes back to the exchange box when it is highlighted, or when the user box
                // came out empty while the exchange box holds a value. Otherwise the user box
                // keeps focus if it was highlighted.
                if ((!ucUserQuantity.CurrentTextBoxValue.HasValue && ucExchangeQuantity.CurrentTextBoxValue.HasValue) || ucExchangeQuantity.HighlightCurrency)
                {
                    ucExchangeQuantity.SetTextboxFocus();
                }
                else if (ucUserQuantity.HighlightCurrency)
                {
                    ucUserQuantity.SetTextboxFocus();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(UcUserQuantity_CurrencySelectionChanged));
                }
                catch (Exception) { }
            }
        }

        private async void ucUserQuantity_Leave(object sender, EventArgs e)
        {

        }

        #endregion

        #region Overrides

        /// <summary>
        /// Hidden from the property grid and from designer serialization, so the colour set by
        /// SetTheme is not written into designer code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor { get => base.BackColor; set => base.BackColor = value; }

        #endregion

        #region IDMASelection methods
        /// <summary>
        /// Raised after each completed recompute in either direction, after the other box and the
        /// error labels have been updated.
        /// </summary>
        public event EventHandler QuantityChanged;

        /// <summary>
        /// Assigning the current value does nothing. A new value rebuilds the quick-fill buttons at
        /// once, and later status messages and colours use it.
        /// </summary>
        public TicketsPurpose Purpose
        {
            get { return _purpose; }
            set
            {
                if (_purpose == value)
                {
                    return;
                }

                _purpose = value;
                SetQuickFillQuantities();

            }
        }

        /// <summary>
        /// Shows or hides the whole quick-fill row; the buttons' Tags and texts are left as they
        /// are.
        /// </summary>
        public bool ShowQuickFill
        {
            get { return _showQuickFill; }
            set
            {
                _showQuickFill = value;
                tpnlQuickQuantity.Visible = _showQuickFill;

            }
        }
        /// <summary>
        /// Always read from the exchange box, so the quantity is in the default quantity currency;
        /// an empty box reads as 0.
        /// </summary>
        public decimal Quantity { get { return ucExchangeQuantity.CurrentTextBoxValue.GetValueOrDefault(); } }

        /// <summary>
        /// Shows up to two position sizes as clickable links. The Tags these calls set are what
        /// PositionSizeExceeded and the quick-fill and link handlers read. Sizes beyond the second
        /// are ignored.
        /// </summary>
        public void UpdatePositionQuantities(List<decimal> positionQuantites)
        {
            try
            {
                // The list can arrive from another thread after the control has gone; the catch
                // below covers disposal between this check and Invoke.
                if (IsDisposed || Disposing)
                {
                    return;
                }
                if (InvokeRequired)
                {
                    Invoke(new Action(() => { UpdatePositionQuantities(positionQuantites); }));
                    return;
                }

                // No positions hides the panel and clears lblPos1's Tag, which turns off the
                // close-position percentage fills and the oversize check.
                if (positionQuantites == null || positionQuantites.Count == 0)
                {
                    pnlFillPosition.Visible = false;
                    UpdatePositionSize(null, lblPos1);
                    UpdatePositionSize(null, lblPos1);
                }
                else
                {
                    pnlFillPosition.Visible = true;
                    // A single position fills the whole panel height; with two, both links dock to
                    // the top and stack.
                    if (positionQuantites.Count == 1)
                    {
                        lblOpenPosition.Text = "Current Position";
                        UpdatePositionSize(positionQuantites[0], lblPos1);
                        UpdatePositionSize(null, lblPos2);
                        lblPos1.Dock = System.Windows.Forms.DockStyle.Fill;
                    }
                    else
                    {
                        lblOpenPosition.Text = "Current Positions";
                        UpdatePositionSize(positionQuantites[0], lblPos1);
                        UpdatePositionSize(positionQuantites[1], lblPos2);
                        lblPos1.Dock = System.Windows.Forms.DockStyle.Top;
                        lblPos2.Dock = System.Windows.Forms.DockStyle.Top;
                    }
                }
            }
            catch (ObjectDisposedException) { WinFormsServiceProvider.Logger.LogDebugMessageOnce("Caught ObjectDisposedException in ucQuantityInput.UpdatePositionQuantities.", null); }
        }

        /// <summary>
        /// Reapplies user settings on the UI thread. Input-box enablement and the quick-fill
        /// amounts are refreshed on every call. The currency label and currency options are rebuilt
        /// only when the user base currency differs from the last one applied.
        /// </summary>
        public void UpdateUserSettings()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => UpdateUserSettings()));
                return;
            }
            SetInputBoxes();
            SetQuickFillQuantities();
            if (_previousUserCurrency == UserSettings.Instance.UserBaseCurrency)
            {
                return;
            }

            SetUserCurrency();
            UpdateCurrencyOptions();
        }

        /// <summary>
        /// Enables the boxes that QuantityInputView allows and marks a restricted mode with
        /// "Quantity*". The quick-fill buttons enter amounts in the user base currency, so they are
        /// disabled in ExchangeCurrency mode together with the user box.
        /// </summary>
        private void SetInputBoxes()
        {
            switch (UserSettings.Instance.QuantityInputView)
            {
                case QuantityInputOption.Any:
                    lblHeader.Text = "Quantity";
                    ucExchangeQuantity.Enabled = true;
                    ucUserQuantity.Enabled = true;
                    EnableQuickFillButtons(true);
                    break;
                case QuantityInputOption.ExchangeCurrency:
                    lblHeader.Text = "Quantity*";
                    ucExchangeQuantity.Enabled = true;
                    ucUserQuantity.Enabled = false;
                    EnableQuickFillButtons(false);
                    break;
                case QuantityInputOption.UserCurrency:
                    lblHeader.Text = "Quantity*";
                    ucExchangeQuantity.Enabled = false;
                    ucUserQuantity.Enabled = true;
                    EnableQuickFillButtons(true);

                    break;
                default:
                    break;
            }
            SetToolTip();
        }

        /// <summary>
        /// The same text goes to the info label's InfoText and to the WinForms tooltip, so both
        /// show identical help.
        /// </summary>
        private void SetToolTip()
        {
            string ttText = GetTooltipText();
            lblHeader.InfoText = ttText;
            toolTip1.SetToolTip(lblHeader, ttText);
        }

        /// <summary>
        /// Toggles only children that are Buttons. The currency label is greyed when they are
        /// disabled. Invalidate repaints the cell separators, whose colour CellPaint picks from the
        /// input view.
        /// </summary>
        private void EnableQuickFillButtons(bool enable)
        {
            foreach (var control in tpnlQuickQuantity.Controls)
            {
                var btn = control as Button;
                if (btn != null)
                {
                    btn.Enabled = enable;
                }
            }
            lblUserCurrency.ForeColor = enable ? ThemeColors.LBL_DMAPlainText : ThemeColors.DisabledGray;
            tpnlQuickQuantity.Invalidate();
        }

        private void SetUserCurrency()
        {
            this.lblUserCurrency.Text = UserSettings.Instance.UserBaseCurrency;
            // Remembered so that UpdateUserSettings can tell whether the user base currency has
            // changed since the last rebuild.
            _previousUserCurrency = UserSettings.Instance.UserBaseCurrency;
        }

        /// <summary>
        /// Sets the four quick-fill buttons. Their Tag holds the decimal that the click handler
        /// reads, and the Text is only for display. When closing a position the Tags are the
        /// fractions 0.25 to 1.0 of the open position and the currency column is hidden. Otherwise
        /// the Tags are amounts in the user base currency.
        /// </summary>
        private void SetQuickFillQuantities()
        {
            if (this._purpose == TicketsPurpose.ClosePosition)
            {
                lblUserCurrency.Visible = false;
                tpnlQuickQuantity.ColumnStyles[0].Width = 0F;
                btnQuantity1.Text = "25 %";
                btnQuantity1.Tag = .25m;
                btnQuantity2.Text = "50 %";
                btnQuantity2.Tag = .50m;
                btnQuantity3.Text = "75 %";
                btnQuantity3.Tag = .75m;
                btnQuantity4.Text = "100 %";
                btnQuantity4.Tag = 1.0m;
            }
            else
            {
                lblUserCurrency.Visible = true;
                tpnlQuickQuantity.ColumnStyles[0].Width = 37F;

                var list = UserSettings.Instance.QuickTradeQuantities;

                // Exactly four saved amounts are needed; any other count, or none, uses the
                // defaults, which display as 1k, 5k, 10k and 100k.
                if (list == null || list.Count != 4)
                {
                    list = new List<decimal>() { 1000m, 5000m, 10000m, 100000m };
                }

                btnQuantity1.Text = GetQuantityString(list[0]);
                btnQuantity1.Tag = list[0];
                btnQuantity2.Text = GetQuantityString(list[1]);
                btnQuantity2.Tag = list[1];
                btnQuantity3.Text = GetQuantityString(list[2]);
                btnQuantity3.Tag = list[2];
                btnQuantity4.Text = GetQuantityString(list[3]);
                btnQuantity4.Tag = list[3];

                lblUserCurrency.Visible = true;
                tpnlQuickQuantity.ColumnStyles[0].Width = 0F;
            }
        }

        /// <summary>
        /// Puts a value into the box that offers the given currency, replacing it or adding to the
        /// current value. A currency offered by neither box is converted into the exchange currency
        /// and rounded down to the step size. Then the method calls itself, landing in the first
        /// branch. If the conversion returns no value, nothing is set.
        /// </summary>
        public async Task SetQuantity(string currency, decimal value, bool incrementCurrentValue)
        {
            if (ucExchangeQuantity.SelectedCurrency == currency)
            {
                // The highlight is set before Value, so a text-change handler fired by the new
                // value recomputes from this box.
                ucExchangeQuantity.HighlightCurrency = true;
                ucUserQuantity.HighlightCurrency = false;

                var currentValue = ucExchangeQuantity.CurrentTextBoxValue.GetValueOrDefault();
                var newValue = incrementCurrentValue ? currentValue + value : value;
                ucExchangeQuantity.Value = newValue;
                // When the exchange box is disabled, as in UserCurrency view, focus goes to the
                // user box instead.
                if (ucExchangeQuantity.Enabled)
                {
                    ucExchangeQuantity.SetTextboxFocus();
                }
                else
                {
                    ucUserQuantity.SetTextboxFocus();
                }
            }
            else if (ucUserQuantity.SelectedCurrency != currency && !ucUserQuantity.ContainsCurrency(currency, out CurrencyType ctype))
            {
                decimal? baseValue = null;
                CurrencyConversion conversion;
                // For contract instruments with a non-zero multiplier, the amount is converted
                // into the multiplier currency and then divided by the multiplier to get
                // contracts. For example, 1000 USD with multiplier 100 gives 10 before rounding to
                // the step.
                if (_selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.Contracts && _selectedInstrument.Multiplier.HasValue && _selectedInstrument.Multiplier.Value != 0.0m)
                {
                    conversion = await WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(currency, _selectedInstrument.GetMultiplierCurrency(), value, _selectedInstrument.ExchangeName, _selectedInstrument.ExchangeSite);
                    baseValue = conversion.ReturnedValue.HasValue ? conversion.ReturnedValue.Value / _selectedInstrument.Multiplier.Value : null;
                }
                else
                {
                    conversion = await WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(currency, ucExchangeQuantity.SelectedCurrency, value, _selectedInstrument.ExchangeName, _selectedInstrument.ExchangeSite);
                    baseValue = conversion.ReturnedValue.HasValue ? conversion.ReturnedValue.Value : null;
                }

                if (baseValue != null)
                {
                    var convertedValue = InstrumentHelper.RoundQuantityStepSizeDown(_selectedInstrument, baseValue.Value);
                    await SetQuantity(ucExchangeQuantity.SelectedCurrency, convertedValue, incrementCurrentValue);
                }
            }
            else
            {
                // The currency is in the user box's list but not selected, so the box switches to
                // it before the value is written.
                if (ucUserQuantity.SelectedCurrency != currency)
                {
                    ucUserQuantity.SelectNewCurrency(currency);
                }

                ucExchangeQuantity.HighlightCurrency = false;
                ucUserQuantity.HighlightCurrency = true;

                var currentValue = ucUserQuantity.CurrentTextBoxValue.GetValueOrDefault();
                var newValue = incrementCurrentValue ? currentValue + value : value;
                ucUserQuantity.Value = newValue;
                ucUserQuantity.SetTextboxFocus();
            }
        }

        /// <summary>
        /// Turns a quick-fill amount into short button text. The amount is scaled to k, M or B and
        /// shown with at most two decimals, dropping to one and then to none while the number part
        /// is longer than four characters. For example, 12345 becomes 12.345, then "12.35" is too
        /// long, giving "12.3k". In increment mode a "+" is prefixed.
        /// </summary>
        public static string GetQuantityString(decimal value)
        {
            decimal d = 0.0m;
            string str = "";
            if (value < 1000M)
            {
                d = value;
            }
            else if (value >= 1000M && value < 1000000M)
            {
                d = value / 1000M;
                str = "k";
            }
            else if (value >= 1000000M && value < 1000000000M)
            {
                d = value / 1000000M;
                str = "M";
            }
            else
            {
                d = value / 1000000000M;
                str = "B";
            }
            string paddingValueString = $"{d:0.##}";
            if (paddingValueString.Length > 4)
            {
                paddingValueString = $"{d:0.#}";
            }
            if (paddingValueString.Length > 4)
            {
                paddingValueString = $"{d:0}";
            }

            paddingValueString = paddingValueString + str;

            if (UserSettings.Instance.QuickFillButtonsIncrmement)
            {
                paddingValueString = "+" + paddingValueString;
            }

            return paddingValueString;
        }

        /// <summary>
        /// Returns both boxes' current values keyed by role and selected currency; an empty box is
        /// recorded as the text "null".
        /// </summary>
        public Dictionary<string, string> GetQuantityInputValues()
        {
            Dictionary<string, string> inputValues = new Dictionary<string, string>();
            var exchangeCurrency = "DefaultCurrencyBoxValue(" + ucExchangeQuantity.SelectedCurrency + ")";
            var userCurrency = "UserCurrencyBoxCurrency(" + ucUserQuantity.SelectedCurrency + ")";
            inputValues.TryAdd(exchangeCurrency, ucExchangeQuantity.CurrentTextBoxValue?.ToString() ?? "null");
            inputValues.TryAdd(userCurrency, ucUserQuantity.CurrentTextBoxValue?.ToString() ?? "null");

            return inputValues;
        }

        /// <summary>
        /// Reports the currency of the highlighted box, or "none" when no box has been entered or
        /// set yet.
        /// </summary>
        public string GetLastSelectedBox()
        {
            if (ucExchangeQuantity.HighlightCurrency)
            {
                return ucExchangeQuantity.SelectedCurrency;
            }

            if (ucUserQuantity.HighlightCurrency)
            {
                return ucUserQuantity.SelectedCurrency;
            }
            return "none";
        }

        /// <summary>
        /// Shows one position size on a link label, or hides it and clears the Tag when the size is
        /// null. The signed size stays in the Tag for the click handlers and the oversize check.
        /// The text shows the sign, the absolute size and the default currency, coloured green for
        /// positive and red otherwise.
        /// </summary>
        private void UpdatePositionSize(decimal? size, LinkLabel lbl)
        {
            if (size is null)
            {
                lbl.Visible = false;
                lbl.Tag = null;
                return;
            }
            lbl.Visible = true;
            lbl.Tag = size.Value;
            var isPositiveSize = size.Value > 0.0m;
            var sign = isPositiveSize ? "+" : "-";

            lbl.Text = sign + " " + MITEVEX.Core.Utilities.NumberUtils.ToNiceNumber(Math.Abs(size.Value)) + " " + _selectedInstrument?.GetDefaultQuantityCurrency();

            lbl.LinkColor = isPositiveSize ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed;
        }

        #endregion

        #region private event handlers

        /// <summary>
        /// Clicking a position link puts its stored signed size into the exchange box as a
        /// replacement value. A zero size, or a label with no size, does nothing.
        /// </summary>
        private async void lblFillPos_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                var lbl = sender as LinkLabel;
                if (lbl == null)
                {
                    return;
                }

                if (lbl.Tag is decimal dec)
                {
                    if (dec == 0.0m)
                    {
                        return;
                    }
                    else
                    {
                        await SetExchangeQuantity(_selectedInstrument.GetDefaultQuantityCurrency(), dec);
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(lblFillPos_LinkClicked));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// For a close-position ticket, the button's fraction is applied to the first position's
        /// absolute size through GetCloseAtMarketQuantity. The result replaces the value in the
        /// default currency. For other tickets the Tag amount is entered in the user base currency,
        /// added to the current value when QuickFillButtonsIncrmement is set. Nothing happens
        /// without a trade helper.
        /// </summary>
        private async void btnQuickFillQuantity_Click(object sender, EventArgs e)
        {
            try
            {
                Button opt = sender as Button;
                if (opt == null)
                {
                    return;
                }

                decimal newValue;
                if (opt.Tag is decimal dec)
                {
                    newValue = dec;
                }
                else
                {
                    return;
                }

                if (_tradeHelper is null)
                {
                    return;
                }

                if (Purpose == TicketsPurpose.ClosePosition)
                {
                    // A percentage needs a position to take it from; without lblPos1's Tag the
                    // click is ignored.
                    if (lblPos1.Tag is decimal pos1)
                    {
                        var qty = InstrumentHelper.GetCloseAtMarketQuantity(_selectedInstrument, Math.Abs(pos1), dec);
                        await SetQuantity(_selectedInstrument.GetDefaultQuantityCurrency(), qty, false);
                    }
                    else
                    {
                        return;
                    }

                }
                else
                {
                    var currency = UserSettings.Instance.UserBaseCurrency;
                    await SetQuantity(currency, newValue, UserSettings.Instance.QuickFillButtonsIncrmement);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnQuickFillQuantity_Click));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Clears only the highlighted box, through the same rule as ClearTextBoxes.
        /// </summary>
        private async void btnClear_Click(object sender, EventArgs e)
        {
            try
            {
                ClearTextBoxes();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnClear_Click));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Draws a short vertical separator on the right edge of each quick-fill cell, inset 7
        /// pixels top and bottom. The hidden currency column in close mode and the last column get
        /// no separator. The line is grey when the buttons are disabled by the ExchangeCurrency
        /// view.
        /// </summary>
        private async void tpnlQuickQuantity_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {
            try
            {
                Graphics g = e.Graphics;
                Rectangle r = e.CellBounds;

                if (this._purpose == TicketsPurpose.ClosePosition && e.Column == 0)
                {
                    return;
                }

                if (e.Column == tpnlQuickQuantity.ColumnCount - 1)
                {
                    return;
                }

                var color = UserSettings.Instance.QuantityInputView == QuantityInputOption.ExchangeCurrency ? ThemeColors.DisabledGray : ThemeColors.FTR_SeparatorLineColor;
                g.DrawLine(new Pen(color), new Point(r.Right, r.Top + 7), new Point(r.Right, r.Bottom - 7));
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(tpnlQuickQuantity_CellPaint));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Draws the gradient border around the quick-fill row, greyed in ExchangeCurrency view to
        /// match the disabled buttons.
        /// </summary>
        private async void pnl_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                var color = UserSettings.Instance.QuantityInputView == QuantityInputOption.ExchangeCurrency ? ThemeColors.DisabledGray : ThemeColors.FTR_SeparatorLineColor;
                Utils.PaintGradientBorder(sender, e, color);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(pnl_Paint));
                }
                catch (Exception) { }
            }
        }

        #endregion



    }
}
