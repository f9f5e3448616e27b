/*
 * A ticket panel that gathers the settings for an adaptive chase execution algo: a level slider,
 * minimum and maximum clip sizes, and optional price limit, post-only and reduce-only toggles.
 * Each clip size can be typed in the instrument's default quantity currency or in the user's base
 * currency, and the text-changed handlers keep four fields holding both forms in step, converting
 * asynchronously through the currency converter and showing the other-currency amount in a helper
 * label. SelectNewInstrument must run first: it stores the instrument, resets the inputs and sets
 * up currency options and increment sizes. ConstructExecutionAlgoParameters then reads the fields
 * and toggles into an AdaptiveChaseParams, and SetTradeAction loads saved parameters back into the
 * controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Sandwich.Theming;
using Sandwich.Controls;
using Sandwich.Forms;
using Sandwich.CustomControls;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MITEVEX.Engine.Algos.Configuration;
using Sandwich.Properties;
using MITEVEX.Engine.Algos.Execution.Configurables;
using MITEVEX.Engine.Algos.Execution;

using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exceptions;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Helpers;
using MITEVEX.Engine.Utilities;
using System.Drawing.Drawing2D;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using Sandwich.PortfolioManager.Forms.Controls;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    /// <summary>
    /// Implements IAlgoTrading on top of ucAlgoControlBase, whose _selectedInstrument and
    /// _tradeHelper fields and helper methods are used throughout.
    /// </summary>
    public class ucAdaptiveChase : ucAlgoControlBase, IAlgoTrading
    {
        /// <summary>
        /// The four clip fields pair up: _minClipSize and _maxClipSize are in the instrument's
        /// default quantity currency and are what gets sent, while the ...InUserCurrency fields
        /// hold the same amounts in the user's base currency; null means not entered or not
        /// convertible.
        /// </summary>
        private decimal? _minClipSizeInUserCurrency;
        private decimal? _maxClipSizeInUserCurrency;
        private decimal? _maxClipSize;
        private decimal? _minClipSize;

        /// <summary>
        /// Dispose releases this container only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Sandwich.CustomControls.swInfoLabel lblInfoMinClipSize;
        private Sandwich.CustomControls.swInfoLabel lblInfoMaxClipSize;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nvcMinClipSize;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nvcMaxClipSize;
        private System.Windows.Forms.TableLayoutPanel tpnlAdaptiveChase;
        private Sandwich.CustomControls.swInfoLabel lblInfoLevel;
        private Sandwich.CustomControls.swSlider sldLevel;
        private Sandwich.CustomControls.swToggle tglPostOnly;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel1;
        private Sandwich.CustomControls.swInfoLabel lblInfoPriceLimit;
        private Sandwich.CustomControls.swToggle tglPriceLimit;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nvcPriceLimit;
        private System.Windows.Forms.Panel panel2;
        private Sandwich.CustomControls.swInfoLabel lblInfoPostOnly;
        private Sandwich.CustomControls.swLabel lblAggression;
        private System.Windows.Forms.Panel panel3;
        private Sandwich.CustomControls.swInfoLabel lblReduceOnly;
        private Sandwich.CustomControls.swToggle tglReduceOnly;
        private Sandwich.CustomControls.swLabel lblMinClipHelp;
        private Sandwich.CustomControls.swLabel lblMaxClipHelp;

        public ucAdaptiveChase()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it and the lines below touch controls that
            // only exist once the designer code has built them.
            CreateDefaultParameters(AlgoName);

            ((Control)this.lblInfoLevel).Tag = "Level";
            ((Control)this.lblInfoMinClipSize).Tag = "MinOrderSize";
            ((Control)this.lblInfoMaxClipSize).Tag = "MaxOrderSize";
            ((Control)this.lblInfoPriceLimit).Tag = "LimitPrice";
            ((Control)this.lblInfoPostOnly).Tag = "PostOnly";
            ((Control)this.lblReduceOnly).Tag = "ReduceOnly";

            // Runs after the Tag assignments above, so every info label already carries its tag
            // string when the panel's controls are passed in along with a new tooltip.
            SetInfoLabels(tpnlAdaptiveChase.Controls, CreateNewInfoToolTip());
            SetColors();
            // Recolors the panel on each theme change; the handler catches its own exceptions.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// Gets the name of the execution algo
        /// </summary>
        /// <value>
        /// The name of the execution algo.
        /// </value>
        public MITEVEX.Engine.Algos.Execution.ExecutionAlgoName AlgoName
        {
            // Fixed for this ticket; the constructor, GetInfoMessage and SetTradeAction all rely
            // on this value.
            get { return MITEVEX.Engine.Algos.Execution.ExecutionAlgoName.AdapativeChase; }
        }

        public bool IsAlgoOrder => true;

        /// <summary>
        /// Always null; a limit, when wanted, travels as LimitPrice inside the built parameters
        /// instead.
        /// </summary>
        public decimal? Price => null;

        public bool HasOwnTradingButtons => false;

        private void SetColors()
        {
            // Called at construction and again on every theme change.
            SetTablePanelColors(tpnlAdaptiveChase.Controls);
        }

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            // The catch keeps a failure in recoloring from propagating back to whatever raised
            // ThemeChanged; it is logged instead.
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                // The null-conditionals skip logging when no logger is available rather than
                // throwing inside the catch.
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ThemeColors_ThemeChanged");
            }
        }

        /// <summary>
        /// Constructs the execution algo parameters.
        /// </summary>
        /// <param name="side">The order side.</param>
        /// <param name="prms">The prms.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>True when the parameters could be built.</returns>
        public bool ConstructExecutionAlgoParameters(OrderSide side, out MITEVEX.Engine.Algos.Execution.ExecutionAlgoParameters prms, out string errorMessage)
        {
            // Both out parameters are assigned up front, so every early return leaves prms null
            // and a message in errorMessage.
            prms = null;
            errorMessage = "";

            // Checks run in order and the first failure's message is the one reported.
            if (_selectedInstrument == null)
            {
                errorMessage = "No instrument selected";
                return false;
            }

            if (_tradeHelper == null)
            {
                errorMessage = "Trade helper was not yet instantiated";
                return false;
            }

            MITEVEX.Engine.Algos.Execution.AdaptiveChaseParams adapChaseParams = new MITEVEX.Engine.Algos.Execution.AdaptiveChaseParams();

            // The base class supplies the total for the side; a null result stops the build before
            // any clip size is read.
            var totalQty = GetQuantityToTradeFromOrderSide(side);
            if (totalQty == null)
            {
                errorMessage = "Could not get quantity to trade";
                return false;
            }

            adapChaseParams.TotalOrderQuantity = totalQty.Value;

            // This field is always in the default quantity currency, even when the user typed in
            // their base currency, because the text handler stores the converted amount here.
            if (_minClipSize == null)
            {
                errorMessage = "Could not determine min clip size";
                return false;
            }

            // Rounded to the instrument's quantity step before it is sent; max size gets the same
            // treatment below.
            adapChaseParams.MinOrderSize = InstrumentHelper.RoundToQuantityStepSize(_selectedInstrument, _minClipSize.Value);

            if (_maxClipSize == null)
            {
                errorMessage = "Could not determine max clip size";
                return false;
            }

            adapChaseParams.MaxOrderSize = InstrumentHelper.RoundToQuantityStepSize(_selectedInstrument, _maxClipSize.Value);
            // The designer limits the slider to 1 through 20 in steps of 1, starting at 5.
            adapChaseParams.Level = sldLevel.Value;

            // LimitPrice is assigned only while the toggle is on; with it off this method leaves
            // LimitPrice unset.
            if (tglPriceLimit.Checked)
            {
                // An empty box and a zero both count as not set, so a checked toggle with either
                // fails the build.
                if (nvcPriceLimit.CurrentTextBoxValue == null || nvcPriceLimit.CurrentTextBoxValue == 0)
                {
                    errorMessage = "Price limit is checked but not set";
                    return false;
                }

                adapChaseParams.LimitPrice = nvcPriceLimit.CurrentTextBoxValue;
            }

            adapChaseParams.PostOnly = tglPostOnly.Checked;
            // A checked toggle still sends false when the toggle is disabled, so ReduceOnly needs
            // both Enabled and Checked.
            adapChaseParams.ReduceOnly = tglReduceOnly.Enabled && tglReduceOnly.Checked;

            prms = adapChaseParams;
            return true;
        }

        /// <summary>
        /// Converts an amount in the instrument's default quantity currency to the user's base
        /// currency. For margin instruments it first multiplies by Multiplier (1 when null) and
        /// converts from MultiplierCurrency, e.g. 2 contracts with multiplier 10 become 20 before
        /// conversion. If that conversion returns nothing and the quantity is a base asset, it
        /// retries as value times the validation price in the quote currency, e.g. 0.5 at price 100
        /// converts 50. Returns null when every path fails.
        /// </summary>
        private async Task<decimal?> GetUserCurrencyValueFromDefaultCurrency(decimal? defaultValue)
        {
            if (defaultValue == null)
            {
                return null;
            }

            if (_selectedInstrument == null)
            {
                return null;
            }

            var userCurrency = UserSettings.Instance.UserBaseCurrency;

            // With only one currency involved, the amount is returned unchanged and no conversion
            // is made.
            if (_selectedInstrument.DefaultQuantityCurrency == userCurrency)
            {
                return defaultValue;
            }
            else
            {
                var toCurrency = _selectedInstrument.DefaultQuantityCurrency;
                decimal? value = defaultValue;

                // Margin quantities are contracts, so they are scaled into MultiplierCurrency
                // units before converting.
                if (_selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.Margin)
                {
                    toCurrency = _selectedInstrument.MultiplierCurrency;
                    var multiplier = _selectedInstrument.Multiplier ?? 1;
                    value = defaultValue * multiplier;
                }

                var conversion = await TheCurrencyConverter.Instance.ConvertCurrency(toCurrency, userCurrency, value, _selectedInstrument.ExchangeName, _selectedInstrument.ExchangeSite, 0);

                if (conversion.ReturnedValue != null)
                {
                    return conversion.ReturnedValue.Value;
                }
                else if (_selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.BaseAsset)
                {
                    // The fallback prices the base-asset amount in the quote currency and converts
                    // that instead.
                    var price = _tradeHelper.GetPriceForValidation();

                    var conversionResult = await TheCurrencyConverter.Instance.ConvertCurrency(_selectedInstrument.QuoteCurrency, userCurrency, price * value, _selectedInstrument.ExchangeName, _selectedInstrument.ExchangeSite, 0);

                    if (conversionResult.ReturnedValue != null)
                    {
                        return conversionResult.ReturnedValue.Value;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Reverse of GetUserCurrencyValueFromDefaultCurrency: turns a user-currency amount into
        /// the default quantity currency. It converts to MultiplierCurrency for margin instruments,
        /// otherwise to the default currency; if that fails for a base asset it converts to the
        /// quote currency and divides by the validation price. Margin results are then divided by
        /// Multiplier, e.g. 1000 converting to 500 with multiplier 10 gives 50 contracts.
        /// </summary>
        private async Task<decimal?> GetDefaultCurrencyValueFromUserCurrency(decimal? userCurrnecyValue)
        {
            if (userCurrnecyValue == null)
            {
                return null;
            }

            if (_selectedInstrument == null)
            {
                return null;
            }

            var userCurrency = UserSettings.Instance.UserBaseCurrency;

            if (_selectedInstrument.DefaultQuantityCurrency == userCurrency)
            {
                return userCurrnecyValue;
            }
            else
            {
                // Despite its name, this is the currency converted into below.
                var fromCurrency = _selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.Margin ? _selectedInstrument.MultiplierCurrency : _selectedInstrument.DefaultQuantityCurrency;

                var conversion = await TheCurrencyConverter.Instance.ConvertCurrency(userCurrency, fromCurrency, userCurrnecyValue, _selectedInstrument.ExchangeName, _selectedInstrument.ExchangeSite, 0);

                decimal? value = null;

                if (conversion.ReturnedValue != null)
                {
                    value = conversion.ReturnedValue.Value;
                }
                else if (_selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.BaseAsset)
                {
                    // Converted before the price is read; the result is used only if the price
                    // check that follows passes.
                    var conversionResult = await TheCurrencyConverter.Instance.ConvertCurrency(userCurrency, _selectedInstrument.QuoteCurrency, userCurrnecyValue, _selectedInstrument.ExchangeName, _selectedInstrument.ExchangeSite, 0);

                    var price = _tradeHelper.GetPriceForValidation();

                    // A null or zero validation price leaves value null instead of dividing by it.
                    if (conversionResult.ReturnedValue != null && price !=null && price != 0)
                    {
                        value = conversionResult.ReturnedValue.Value / price;
                    }
                }

                // Applies to whichever path produced value; a null value stays null through the
                // lifted division.
                if (_selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.Margin)
                {
                    var multiplier = _selectedInstrument.Multiplier;

                    var calc = value / (multiplier ?? 1);

                    value = calc;
                }

                return value;
            }
        }

        /// <summary>
        /// Builds the text of the small label beside a clip input. It is empty with no instrument
        /// or no value, and also when the default quantity currency equals the user's currency,
        /// since only one currency is then offered. When the selected currency is the default one,
        /// value is the user-currency equivalent, shown as "≈" plus the display-rounded amount and
        /// the user currency. Otherwise value is the default-currency amount, shown as "±" plus the
        /// amount rounded to the quantity step and the default currency.
        /// </summary>
        private string GetHelperLabelText(string selectedCurrency, decimal? value)
        {
            if (_selectedInstrument == null || !value.HasValue)
            {
                return "";
            }

            if (_selectedInstrument.DefaultQuantityCurrency == UserSettings.Instance.UserBaseCurrency)
            {
                return "";
            }

            if (selectedCurrency == _selectedInstrument.DefaultQuantityCurrency)
            {
                if (value == null) return "";

                return "≈" + (NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(value.Value))) + " " + UserSettings.Instance.UserBaseCurrency;
            }
            else
            {
                if (value == null) return "";

                return "±" + (NumberUtils.ToNiceNumber(InstrumentHelper.RoundToQuantityStepSize(_selectedInstrument, value.Value))) + " " + _selectedInstrument.DefaultQuantityCurrency;
            }
        }
        private void sldLevel_ValueChanged(object sender, SliderEventArgs e)
        {
            try
            {
                // Mirrors the slider into lblAggression; both start at 5 from the designer.
                lblAggression.Text = $"{sldLevel.Value}";
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "sldLevel_ValueChanged");
            }
        }

        private void tglPriceLimit_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The price input is usable only while the toggle is on; the designer starts it
                // disabled.
                nvcPriceLimit.Enabled = tglPriceLimit.Checked;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "tglPriceLimit_CheckedChanged");
            }
        }

        /// <summary>
        /// On a currency switch the stored amount for the newly chosen currency is shown, rather
        /// than reconverting the current text. Both stored amounts must be known, otherwise the
        /// control is left as it is. The value is rounded to the increment that SetIncrementSize
        /// reports for the control. A currency that is neither the default nor the user's leaves
        /// the value untouched.
        /// </summary>
        private void nvcMinClipSize_CurrencySelectionChanged(object sender, EventArgs e)
        {
            try
            {
                var control = sender as NumericValueControl;

                if (control == null)
                {
                    return;
                }

                if (_minClipSize == null || _minClipSizeInUserCurrency == null)
                {
                    return;
                }

                SetIncrementSize(control, out var incrementSize);

                if (_selectedInstrument == null)
                {
                    return;
                }

                if (control.SelectedCurrency == _selectedInstrument.DefaultQuantityCurrency)
                {
                    control.Value = NumberUtils.RoundToNearestValue(_minClipSize, incrementSize);
                }
                else if (control.SelectedCurrency == UserSettings.Instance.UserBaseCurrency)
                {
                    control.Value = NumberUtils.RoundToNearestValue(_minClipSizeInUserCurrency.GetValueOrDefault(), incrementSize);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "nvcMinClipSize_CurrencySelectionChanged");
            }
        }

        /// <summary>
        /// Same flow as the minimum handler, driven by the max clip fields.
        /// </summary>
        private void nvcMaxClipSize_CurrencySelectionChanged(object sender, EventArgs e)
        {
            try
            {
                var control = sender as NumericValueControl;

                if (control == null)
                {
                    return;
                }

                if (_maxClipSize == null || _maxClipSizeInUserCurrency == null)
                {
                    return;
                }

                SetIncrementSize(control, out var incrementSize);

                if (_selectedInstrument == null)
                {
                    return;
                }

                if (control.SelectedCurrency == _selectedInstrument.DefaultQuantityCurrency)
                {
                    control.Value = NumberUtils.RoundToNearestValue(_maxClipSize, incrementSize);
                }
                else if (control.SelectedCurrency == UserSettings.Instance.UserBaseCurrency)
                {
                    control.Value = NumberUtils.RoundToNearestValue(_maxClipSizeInUserCurrency, incrementSize);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "nvcMaxClipSize_CurrencySelectionChanged");
            }
        }

        /// <summary>
        /// An async void handler, so the try/catch is what stops a failed conversion from escaping
        /// as an unobserved exception. In the default currency the typed amount is stored as sent
        /// and then converted for the label; in the user currency the text is converted back and
        /// both fields are stored afterwards. For example, typing 1000 with the user's currency
        /// selected sets _minClipSizeInUserCurrency to 1000 and _minClipSize to its converted
        /// amount.
        /// </summary>
        private async void nvcMinClipSize_TextBoxTextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_selectedInstrument == null)
                {
                    return;
                }

                // Captured once so the comparison after the await can tell whether the text
                // changed while converting.
                var textBoxVal = nvcMinClipSize.CurrentTextBoxValue;

                if (nvcMinClipSize.SelectedCurrency == _selectedInstrument.DefaultQuantityCurrency)
                {
                    // Stored before the await, so the amount that gets sent is current at once
                    // while the user-currency pair catches up.
                    _minClipSize = textBoxVal;
                    _minClipSizeInUserCurrency = await GetUserCurrencyValueFromDefaultCurrency(textBoxVal);

                    lblMinClipHelp.Text = GetHelperLabelText(nvcMinClipSize.SelectedCurrency, _minClipSizeInUserCurrency);
                }
                else
                {
                    var convertedMinClipSize = await GetDefaultCurrencyValueFromUserCurrency(textBoxVal);

                    // A later edit has its own conversion, so a result for older text is dropped.
                    if (nvcMinClipSize.CurrentTextBoxValue != textBoxVal)
                    {
                        return;
                    }

                    // Both fields are written together after the staleness check, so a dropped
                    // result changes neither.
                    _minClipSize = convertedMinClipSize;
                    _minClipSizeInUserCurrency = textBoxVal;

                    lblMinClipHelp.Text = GetHelperLabelText(nvcMinClipSize.SelectedCurrency, _minClipSize);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "nvcMinClipSize_TextBoxTextChanged");
            }
        }

        /// <summary>
        /// Same flow as the minimum handler, writing the max clip fields and label.
        /// </summary>
        private async void nvcMaxClipSize_TextBoxTextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_selectedInstrument == null)
                {
                    return;
                }

                var textBoxVal = nvcMaxClipSize.CurrentTextBoxValue;

                if (nvcMaxClipSize.SelectedCurrency == _selectedInstrument.DefaultQuantityCurrency)
                {
                    _maxClipSize = textBoxVal;
                    _maxClipSizeInUserCurrency = await GetUserCurrencyValueFromDefaultCurrency(textBoxVal);

                    lblMaxClipHelp.Text = GetHelperLabelText(nvcMaxClipSize.SelectedCurrency, _maxClipSizeInUserCurrency);
                }
                else
                {
                    var convertedMaxClipSize = await GetDefaultCurrencyValueFromUserCurrency(textBoxVal);

                    // A later edit has its own conversion, so a result for older text is dropped.
                    if (nvcMaxClipSize.CurrentTextBoxValue != textBoxVal)
                    {
                        return;
                    }

                    _maxClipSize = convertedMaxClipSize;
                    _maxClipSizeInUserCurrency = textBoxVal;

                    lblMaxClipHelp.Text = GetHelperLabelText(nvcMaxClipSize.SelectedCurrency, _maxClipSize);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "nvcMaxClipSize_TextBoxTextChanged");
            }
        }

        /// <summary>
        /// Selects the new instrument.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        public override async Task SelectNewInstrument(SWInstrument_Display instrument)
        {
            // When the base class reports no change is needed, nothing is reset.
            if (!MustSelectNewInstrument(instrument))
                return;

            // Stored before the resets and setup below, which read _selectedInstrument.
            _selectedInstrument = instrument;

            // The resets run even for a null instrument, leaving an empty ticket when nothing is
            // selected.
            ResetNumericValueControl(nvcMaxClipSize);
            ResetNumericValueControl(nvcMinClipSize);
            ResetNumericValueControl(nvcPriceLimit);

            tglPriceLimit.Checked = false;

            if (instrument == null)
            {
                return;
            }

            // The price input steps by the instrument's price step, or by 1 when it has none.
            nvcPriceLimit.IncrementSize = instrument.PriceStepSize ?? 1m;

            SetCurrencyOptions();

            SetIncrementSize(nvcMaxClipSize, out _);
            SetIncrementSize(nvcMinClipSize, out _);
            // The base helper decides the reduce-only toggle's state for the new instrument, which
            // in turn decides whether ConstructExecutionAlgoParameters can send ReduceOnly.
            SetReduceOnlyToggleOnInstrumentChange(tglReduceOnly);
        }

        /// <summary>
        /// Chooses which currencies both clip inputs offer from the user's setting. Any offers the
        /// default quantity currency, plus the user's currency when it differs; ExchangeCurrency
        /// offers only the default; UserCurrency offers only the user's. For example, a USD default
        /// with a EUR user under Any gives both, while a USD user gets just USD. Other setting
        /// values add nothing.
        /// </summary>
        private void SetCurrencyOptions()
        {
            if (_selectedInstrument == null)
            {
                return;
            }

            switch (UserSettings.Instance.QuantityInputView)
            {
                case QuantityInputOption.Any:
                    {
                        nvcMaxClipSize.AddCurrencyAndTypeToDictionary(_selectedInstrument.DefaultQuantityCurrency, CurrencyType.Any);
                        nvcMinClipSize.AddCurrencyAndTypeToDictionary(_selectedInstrument.DefaultQuantityCurrency, CurrencyType.Any);

                        if (_selectedInstrument.DefaultQuantityCurrency != UserSettings.Instance.UserBaseCurrency)
                        {
                            nvcMaxClipSize.AddCurrencyAndTypeToDictionary(UserSettings.Instance.UserBaseCurrency, CurrencyType.UserCurrency);
                            nvcMinClipSize.AddCurrencyAndTypeToDictionary(UserSettings.Instance.UserBaseCurrency, CurrencyType.UserCurrency);
                        }

                        break;
                    }
                case QuantityInputOption.ExchangeCurrency:
                    {
                        nvcMaxClipSize.AddCurrencyAndTypeToDictionary(_selectedInstrument.DefaultQuantityCurrency, CurrencyType.Any);
                        nvcMinClipSize.AddCurrencyAndTypeToDictionary(_selectedInstrument.DefaultQuantityCurrency, CurrencyType.Any);
                        break;
                    }
                case QuantityInputOption.UserCurrency:
                    {
                        nvcMaxClipSize.AddCurrencyAndTypeToDictionary(UserSettings.Instance.UserBaseCurrency, CurrencyType.UserCurrency);
                        nvcMinClipSize.AddCurrencyAndTypeToDictionary(UserSettings.Instance.UserBaseCurrency, CurrencyType.UserCurrency);
                        break;
                    }
            }
        }

        public void UpdateBBO()
        {
            // Skipped while the control is being disposed, so a late quote update does not touch
            // controls being torn down.
            if (Disposing)
            {
                return;
            }

            // The base overload refreshes the price limit input from the best bid and offer.
            UpdateBBO(nvcPriceLimit);
        }

        public string GetInfoMessage()
        {
            return ExecutionAlgoHelper.Instance.GetAlgoDescription(AlgoName);
        }

        public async Task SetQuantityPriceOnOrderBookClicked(OrderBookEntryEventArgs orderBookArgs)
        {
        }

        /// <summary>
        /// Hides the base method with new. Calls from other threads are marshalled to the UI thread
        /// by re-entering through Invoke. Only the clip inputs are reset and rebuilt here; the
        /// price limit and toggles keep their state.
        /// </summary>
        public new void UpdateUserSettings()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(UpdateUserSettings));
                return;
            }

            ResetNumericValueControl(nvcMaxClipSize);
            ResetNumericValueControl(nvcMinClipSize);

            SetCurrencyOptions();

            SetIncrementSize(nvcMaxClipSize, out _);
            SetIncrementSize(nvcMinClipSize, out _);
        }

        public async Task UpdateExchangeQuantity()
        {
        }

        /// <summary>
        /// Loads a saved order into the controls; anything other than an AlgoTradeAction for this
        /// algo with AdaptiveChaseParams is silently ignored.
        /// </summary>
        public void SetTradeAction(TradeAction tradeAction)
        {
            var algoOrder = tradeAction as AlgoTradeAction;

            if (algoOrder == null)
                return;

            if (algoOrder.AlgoName != ExecutionAlgoName.AdapativeChase)
                return;

            var adaptChaseParameters = algoOrder.Parameters as MITEVEX.Engine.Algos.Execution.AdaptiveChaseParams;

            if (adaptChaseParameters == null)
                return;

            sldLevel.Value = adaptChaseParameters.Level;
            nvcMinClipSize.Value = adaptChaseParameters.MinOrderSize;
            nvcMaxClipSize.Value = adaptChaseParameters.MaxOrderSize;

            // A stored limit turns the toggle on and fills the input; no limit turns it off and
            // clears the box.
            if (adaptChaseParameters.LimitPrice != null)
            {
                tglPriceLimit.Checked = true;
                nvcPriceLimit.Value = adaptChaseParameters.LimitPrice.Value;
            }
            else
            {
                tglPriceLimit.Checked = false;
                nvcPriceLimit.ClearTextBox();
            }

            tglPostOnly.Checked = adaptChaseParameters.PostOnly;
            tglReduceOnly.Checked = adaptChaseParameters.ReduceOnly;
        }

        public void TrySetReduceOnly(bool reduceOnly)
        {
            // Checks the toggle only when asked to and the instrument reports reduce-only support
            // for algos; with no instrument it is unchecked.
            tglReduceOnly.Checked = reduceOnly && _selectedInstrument?.ReduceOnlySupportedForAlgos == true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base class disposal always runs, whether or not components was set.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout: a two-column, eleven-row table with the level label and
        /// value in row 0, the slider in row 1, clip labels with their helper labels in rows 2 and
        /// 4, clip inputs spanning both columns in rows 3 and 5, an optional-parameters heading in
        /// row 6, price limit in row 7, post-only in row 8, reduce-only in row 9 and a filler row
        /// last. Layout is suspended while controls are added and resumed at the end, and the
        /// slider, toggle and clip input events are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblInfoMinClipSize = new Sandwich.CustomControls.swInfoLabel();
            this.lblInfoMaxClipSize = new Sandwich.CustomControls.swInfoLabel();
            this.nvcMinClipSize = new Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
            this.nvcMaxClipSize = new Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
            this.tpnlAdaptiveChase = new System.Windows.Forms.TableLayoutPanel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblReduceOnly = new Sandwich.CustomControls.swInfoLabel();
            this.tglReduceOnly = new Sandwich.CustomControls.swToggle();
            this.sldLevel = new Sandwich.CustomControls.swSlider();
            this.lblInfoLevel = new Sandwich.CustomControls.swInfoLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblInfoPriceLimit = new Sandwich.CustomControls.swInfoLabel();
            this.tglPriceLimit = new Sandwich.CustomControls.swToggle();
            this.nvcPriceLimit = new Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblInfoPostOnly = new Sandwich.CustomControls.swInfoLabel();
            this.tglPostOnly = new Sandwich.CustomControls.swToggle();
            this.lblAggression = new Sandwich.CustomControls.swLabel();
            this.lblMinClipHelp = new Sandwich.CustomControls.swLabel();
            this.lblMaxClipHelp = new Sandwich.CustomControls.swLabel();
            this.tpnlAdaptiveChase.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblInfoMinClipSize
            // 
            this.lblInfoMinClipSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoMinClipSize.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblInfoMinClipSize.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblInfoMinClipSize.HideInPrivacyMode = false;
            this.lblInfoMinClipSize.InfoText = null;
            this.lblInfoMinClipSize.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoMinClipSize.Location = new System.Drawing.Point(20, 60);
            this.lblInfoMinClipSize.Margin = new System.Windows.Forms.Padding(0);
            this.lblInfoMinClipSize.Name = "lblInfoMinClipSize";
            this.lblInfoMinClipSize.PrivacyModeReplacementText = "***";
            this.lblInfoMinClipSize.Size = new System.Drawing.Size(147, 25);
            this.lblInfoMinClipSize.TabIndex = 107;
            this.lblInfoMinClipSize.Text = "Min Clip Size";
            this.lblInfoMinClipSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoMinClipSize.WidgetLabelFontSize = 15F;
            // 
            // lblInfoMaxClipSize
            // 
            this.lblInfoMaxClipSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoMaxClipSize.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblInfoMaxClipSize.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblInfoMaxClipSize.HideInPrivacyMode = false;
            this.lblInfoMaxClipSize.InfoText = null;
            this.lblInfoMaxClipSize.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoMaxClipSize.Location = new System.Drawing.Point(20, 115);
            this.lblInfoMaxClipSize.Margin = new System.Windows.Forms.Padding(0);
            this.lblInfoMaxClipSize.Name = "lblInfoMaxClipSize";
            this.lblInfoMaxClipSize.PrivacyModeReplacementText = "***";
            this.lblInfoMaxClipSize.Size = new System.Drawing.Size(147, 25);
            this.lblInfoMaxClipSize.TabIndex = 108;
            this.lblInfoMaxClipSize.Text = "Max Clip Size";
            this.lblInfoMaxClipSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoMaxClipSize.WidgetLabelFontSize = 15F;
            // 
            // nvcMinClipSize
            // 
            this.nvcMinClipSize.AllowZeroValue = false;
            this.nvcMinClipSize.BackColor = System.Drawing.Color.Transparent;
            this.nvcMinClipSize.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.nvcMinClipSize.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.tpnlAdaptiveChase.SetColumnSpan(this.nvcMinClipSize, 2);
            this.nvcMinClipSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcMinClipSize.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMinClipSize.HideOnMouseClickOffControl = false;
            this.nvcMinClipSize.HighlightCurrency = false;
            this.nvcMinClipSize.HighlightOnFocus = true;
            this.nvcMinClipSize.IncrementDecrementWidth = 20;
            this.nvcMinClipSize.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            this.nvcMinClipSize.IsApproxomateValue = false;
            this.nvcMinClipSize.IsDefaultQuantityUnit = false;
            this.nvcMinClipSize.IsEditData = false;
            this.nvcMinClipSize.Location = new System.Drawing.Point(20, 85);
            this.nvcMinClipSize.Margin = new System.Windows.Forms.Padding(0);
            this.nvcMinClipSize.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            this.nvcMinClipSize.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcMinClipSize.Name = "nvcMinClipSize";
            this.nvcMinClipSize.Padding = new System.Windows.Forms.Padding(1);
            this.nvcMinClipSize.PaddingFillColour = System.Drawing.Color.Silver;
            this.nvcMinClipSize.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcMinClipSize.SelectedCurrency = null;
            this.nvcMinClipSize.ShowAcceptButton = false;
            this.nvcMinClipSize.ShowIncrementButtons = true;
            this.nvcMinClipSize.Size = new System.Drawing.Size(294, 30);
            this.nvcMinClipSize.TabIndex = 110;
            this.nvcMinClipSize.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcMinClipSize.TextBoxFont = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.nvcMinClipSize.ValidateOnValueChange = false;
            this.nvcMinClipSize.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcMinClipSize.ValueSelectionWidgetEnabled = false;
            this.nvcMinClipSize.ValueType = MITEVEX.Engine.Exchanges.CurrencyType.None;
            this.nvcMinClipSize.CurrencySelectionChanged += new System.EventHandler(this.nvcMinClipSize_CurrencySelectionChanged);
            this.nvcMinClipSize.TextBoxTextChanged += new System.EventHandler(this.nvcMinClipSize_TextBoxTextChanged);
            // 
            // nvcMaxClipSize
            // 
            this.nvcMaxClipSize.AllowZeroValue = false;
            this.nvcMaxClipSize.BackColor = System.Drawing.Color.Transparent;
            this.nvcMaxClipSize.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.nvcMaxClipSize.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.tpnlAdaptiveChase.SetColumnSpan(this.nvcMaxClipSize, 2);
            this.nvcMaxClipSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcMaxClipSize.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMaxClipSize.HideOnMouseClickOffControl = false;
            this.nvcMaxClipSize.HighlightCurrency = false;
            this.nvcMaxClipSize.HighlightOnFocus = true;
            this.nvcMaxClipSize.IncrementDecrementWidth = 20;
            this.nvcMaxClipSize.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            this.nvcMaxClipSize.IsApproxomateValue = false;
            this.nvcMaxClipSize.IsDefaultQuantityUnit = false;
            this.nvcMaxClipSize.IsEditData = false;
            this.nvcMaxClipSize.Location = new System.Drawing.Point(20, 140);
            this.nvcMaxClipSize.Margin = new System.Windows.Forms.Padding(0);
            this.nvcMaxClipSize.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            this.nvcMaxClipSize.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcMaxClipSize.Name = "nvcMaxClipSize";
            this.nvcMaxClipSize.Padding = new System.Windows.Forms.Padding(1);
            this.nvcMaxClipSize.PaddingFillColour = System.Drawing.Color.Silver;
            this.nvcMaxClipSize.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcMaxClipSize.SelectedCurrency = null;
            this.nvcMaxClipSize.ShowAcceptButton = false;
            this.nvcMaxClipSize.ShowIncrementButtons = true;
            this.nvcMaxClipSize.Size = new System.Drawing.Size(294, 30);
            this.nvcMaxClipSize.TabIndex = 111;
            this.nvcMaxClipSize.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcMaxClipSize.TextBoxFont = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.nvcMaxClipSize.ValidateOnValueChange = false;
            this.nvcMaxClipSize.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcMaxClipSize.ValueSelectionWidgetEnabled = false;
            this.nvcMaxClipSize.ValueType = MITEVEX.Engine.Exchanges.CurrencyType.None;
            this.nvcMaxClipSize.CurrencySelectionChanged += new System.EventHandler(this.nvcMaxClipSize_CurrencySelectionChanged);
            this.nvcMaxClipSize.TextBoxTextChanged += new System.EventHandler(this.nvcMaxClipSize_TextBoxTextChanged);
            // 
            // tpnlAdaptiveChase
            // 
            this.tpnlAdaptiveChase.ColumnCount = 2;
            this.tpnlAdaptiveChase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlAdaptiveChase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlAdaptiveChase.Controls.Add(this.panel3, 0, 9);
            this.tpnlAdaptiveChase.Controls.Add(this.sldLevel, 0, 1);
            this.tpnlAdaptiveChase.Controls.Add(this.lblInfoLevel, 0, 0);
            this.tpnlAdaptiveChase.Controls.Add(this.label3, 0, 6);
            this.tpnlAdaptiveChase.Controls.Add(this.panel1, 0, 7);
            this.tpnlAdaptiveChase.Controls.Add(this.nvcPriceLimit, 1, 7);
            this.tpnlAdaptiveChase.Controls.Add(this.panel2, 0, 8);
            this.tpnlAdaptiveChase.Controls.Add(this.nvcMinClipSize, 0, 3);
            this.tpnlAdaptiveChase.Controls.Add(this.lblInfoMinClipSize, 0, 2);
            this.tpnlAdaptiveChase.Controls.Add(this.lblInfoMaxClipSize, 0, 4);
            this.tpnlAdaptiveChase.Controls.Add(this.nvcMaxClipSize, 0, 5);
            this.tpnlAdaptiveChase.Controls.Add(this.lblAggression, 1, 0);
            this.tpnlAdaptiveChase.Controls.Add(this.lblMinClipHelp, 1, 2);
            this.tpnlAdaptiveChase.Controls.Add(this.lblMaxClipHelp, 1, 4);
            this.tpnlAdaptiveChase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpnlAdaptiveChase.Location = new System.Drawing.Point(0, 0);
            this.tpnlAdaptiveChase.Name = "tpnlAdaptiveChase";
            this.tpnlAdaptiveChase.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.tpnlAdaptiveChase.RowCount = 11;
            this.tpnlAdaptiveChase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlAdaptiveChase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tpnlAdaptiveChase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlAdaptiveChase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlAdaptiveChase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlAdaptiveChase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlAdaptiveChase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlAdaptiveChase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlAdaptiveChase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlAdaptiveChase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlAdaptiveChase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlAdaptiveChase.Size = new System.Drawing.Size(334, 289);
            this.tpnlAdaptiveChase.TabIndex = 112;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.lblReduceOnly);
            this.panel3.Controls.Add(this.tglReduceOnly);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(23, 258);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(141, 24);
            this.panel3.TabIndex = 126;
            // 
            // lblReduceOnly
            // 
            this.lblReduceOnly.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblReduceOnly.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblReduceOnly.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblReduceOnly.HideInPrivacyMode = false;
            this.lblReduceOnly.InfoText = null;
            this.lblReduceOnly.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblReduceOnly.Location = new System.Drawing.Point(0, 0);
            this.lblReduceOnly.Name = "lblReduceOnly";
            this.lblReduceOnly.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblReduceOnly.PrivacyModeReplacementText = "***";
            this.lblReduceOnly.Size = new System.Drawing.Size(103, 24);
            this.lblReduceOnly.TabIndex = 80;
            this.lblReduceOnly.Text = "Reduce Only";
            this.lblReduceOnly.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblReduceOnly.WidgetLabelFontSize = 15F;
            // 
            // tglReduceOnly
            // 
            this.tglReduceOnly.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.tglReduceOnly.Checked = false;
            this.tglReduceOnly.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglReduceOnly.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.tglReduceOnly.Location = new System.Drawing.Point(103, 0);
            this.tglReduceOnly.Margin = new System.Windows.Forms.Padding(0);
            this.tglReduceOnly.Name = "tglReduceOnly";
            this.tglReduceOnly.Size = new System.Drawing.Size(38, 24);
            this.tglReduceOnly.TabIndex = 117;
            this.tglReduceOnly.Text = null;
            // 
            // sldLevel
            // 
            this.tpnlAdaptiveChase.SetColumnSpan(this.sldLevel, 2);
            this.sldLevel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sldLevel.FillSlider = true;
            this.sldLevel.GripDiameter = 12F;
            this.sldLevel.IncrementSize = 1;
            this.sldLevel.Location = new System.Drawing.Point(20, 25);
            this.sldLevel.Margin = new System.Windows.Forms.Padding(0);
            this.sldLevel.MaxValue = 20;
            this.sldLevel.MinValue = 1;
            this.sldLevel.Name = "sldLevel";
            this.sldLevel.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
            this.sldLevel.ShowButtons = true;
            this.sldLevel.Size = new System.Drawing.Size(294, 35);
            this.sldLevel.SliderHeight = 4F;
            this.sldLevel.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.sldLevel.TabIndex = 114;
            this.sldLevel.Value = 5;
            this.sldLevel.ValueChanged += new System.EventHandler<Sandwich.CustomControls.SliderEventArgs>(this.sldLevel_ValueChanged);
            // 
            // lblInfoLevel
            // 
            this.lblInfoLevel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoLevel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblInfoLevel.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblInfoLevel.HideInPrivacyMode = false;
            this.lblInfoLevel.InfoText = null;
            this.lblInfoLevel.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoLevel.Location = new System.Drawing.Point(20, 0);
            this.lblInfoLevel.Margin = new System.Windows.Forms.Padding(0);
            this.lblInfoLevel.Name = "lblInfoLevel";
            this.lblInfoLevel.PrivacyModeReplacementText = "***";
            this.lblInfoLevel.Size = new System.Drawing.Size(147, 25);
            this.lblInfoLevel.TabIndex = 113;
            this.lblInfoLevel.Text = "Level";
            this.lblInfoLevel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoLevel.WidgetLabelFontSize = 15F;
            // 
            // label3
            // 
            this.tpnlAdaptiveChase.SetColumnSpan(this.label3, 2);
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.label3.Location = new System.Drawing.Point(23, 170);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(288, 25);
            this.label3.TabIndex = 119;
            this.label3.Text = "Optional Parameters";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblInfoPriceLimit);
            this.panel1.Controls.Add(this.tglPriceLimit);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(23, 198);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(141, 24);
            this.panel1.TabIndex = 120;
            // 
            // lblInfoPriceLimit
            // 
            this.lblInfoPriceLimit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoPriceLimit.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblInfoPriceLimit.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoPriceLimit.HideInPrivacyMode = false;
            this.lblInfoPriceLimit.InfoText = null;
            this.lblInfoPriceLimit.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoPriceLimit.Location = new System.Drawing.Point(0, 0);
            this.lblInfoPriceLimit.Name = "lblInfoPriceLimit";
            this.lblInfoPriceLimit.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoPriceLimit.PrivacyModeReplacementText = "***";
            this.lblInfoPriceLimit.Size = new System.Drawing.Size(103, 24);
            this.lblInfoPriceLimit.TabIndex = 80;
            this.lblInfoPriceLimit.Text = "Price Limit";
            this.lblInfoPriceLimit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoPriceLimit.WidgetLabelFontSize = 15F;
            // 
            // tglPriceLimit
            // 
            this.tglPriceLimit.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.tglPriceLimit.Checked = false;
            this.tglPriceLimit.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglPriceLimit.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.tglPriceLimit.Location = new System.Drawing.Point(103, 0);
            this.tglPriceLimit.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tglPriceLimit.Name = "tglPriceLimit";
            this.tglPriceLimit.Size = new System.Drawing.Size(38, 24);
            this.tglPriceLimit.TabIndex = 81;
            this.tglPriceLimit.Text = null;
            this.tglPriceLimit.CheckedChanged += new System.EventHandler(this.tglPriceLimit_CheckedChanged);
            // 
            // nvcPriceLimit
            // 
            this.nvcPriceLimit.AllowZeroValue = false;
            this.nvcPriceLimit.BackColor = System.Drawing.Color.Transparent;
            this.nvcPriceLimit.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.nvcPriceLimit.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.nvcPriceLimit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcPriceLimit.Enabled = false;
            this.nvcPriceLimit.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcPriceLimit.HideOnMouseClickOffControl = false;
            this.nvcPriceLimit.HighlightCurrency = false;
            this.nvcPriceLimit.HighlightOnFocus = true;
            this.nvcPriceLimit.IncrementDecrementWidth = 20;
            this.nvcPriceLimit.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            this.nvcPriceLimit.IsApproxomateValue = false;
            this.nvcPriceLimit.IsDefaultQuantityUnit = false;
            this.nvcPriceLimit.IsEditData = false;
            this.nvcPriceLimit.Location = new System.Drawing.Point(167, 195);
            this.nvcPriceLimit.Margin = new System.Windows.Forms.Padding(0);
            this.nvcPriceLimit.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            this.nvcPriceLimit.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcPriceLimit.Name = "nvcPriceLimit";
            this.nvcPriceLimit.Padding = new System.Windows.Forms.Padding(1);
            this.nvcPriceLimit.PaddingFillColour = System.Drawing.Color.Silver;
            this.nvcPriceLimit.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcPriceLimit.SelectedCurrency = null;
            this.nvcPriceLimit.ShowAcceptButton = false;
            this.nvcPriceLimit.ShowIncrementButtons = true;
            this.nvcPriceLimit.Size = new System.Drawing.Size(147, 30);
            this.nvcPriceLimit.TabIndex = 121;
            this.nvcPriceLimit.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcPriceLimit.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcPriceLimit.ValidateOnValueChange = false;
            this.nvcPriceLimit.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcPriceLimit.ValueSelectionWidgetEnabled = false;
            this.nvcPriceLimit.ValueType = MITEVEX.Engine.Exchanges.CurrencyType.Price;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lblInfoPostOnly);
            this.panel2.Controls.Add(this.tglPostOnly);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(23, 228);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(141, 24);
            this.panel2.TabIndex = 122;
            // 
            // lblInfoPostOnly
            // 
            this.lblInfoPostOnly.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoPostOnly.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblInfoPostOnly.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoPostOnly.HideInPrivacyMode = false;
            this.lblInfoPostOnly.InfoText = null;
            this.lblInfoPostOnly.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoPostOnly.Location = new System.Drawing.Point(0, 0);
            this.lblInfoPostOnly.Name = "lblInfoPostOnly";
            this.lblInfoPostOnly.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoPostOnly.PrivacyModeReplacementText = "***";
            this.lblInfoPostOnly.Size = new System.Drawing.Size(103, 24);
            this.lblInfoPostOnly.TabIndex = 80;
            this.lblInfoPostOnly.Text = "Post Only";
            this.lblInfoPostOnly.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoPostOnly.WidgetLabelFontSize = 15F;
            // 
            // tglPostOnly
            // 
            this.tglPostOnly.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.tglPostOnly.Checked = false;
            this.tglPostOnly.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglPostOnly.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.tglPostOnly.Location = new System.Drawing.Point(103, 0);
            this.tglPostOnly.Margin = new System.Windows.Forms.Padding(0);
            this.tglPostOnly.Name = "tglPostOnly";
            this.tglPostOnly.Size = new System.Drawing.Size(38, 24);
            this.tglPostOnly.TabIndex = 117;
            this.tglPostOnly.Text = null;
            // 
            // lblAggression
            // 
            this.lblAggression.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAggression.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblAggression.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblAggression.HideInPrivacyMode = false;
            this.lblAggression.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblAggression.Location = new System.Drawing.Point(170, 0);
            this.lblAggression.Name = "lblAggression";
            this.lblAggression.PrivacyModeReplacementText = "***";
            this.lblAggression.Size = new System.Drawing.Size(141, 25);
            this.lblAggression.TabIndex = 125;
            this.lblAggression.Text = "5";
            this.lblAggression.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblAggression.WidgetLabelFontSize = 15F;
            // 
            // lblMinClipHelp
            // 
            this.lblMinClipHelp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMinClipHelp.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblMinClipHelp.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblMinClipHelp.HideInPrivacyMode = false;
            this.lblMinClipHelp.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblMinClipHelp.Location = new System.Drawing.Point(170, 60);
            this.lblMinClipHelp.Name = "lblMinClipHelp";
            this.lblMinClipHelp.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblMinClipHelp.PrivacyModeReplacementText = "***";
            this.lblMinClipHelp.Size = new System.Drawing.Size(141, 25);
            this.lblMinClipHelp.TabIndex = 127;
            this.lblMinClipHelp.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblMinClipHelp.WidgetLabelFontSize = 15F;
            // 
            // lblMaxClipHelp
            // 
            this.lblMaxClipHelp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMaxClipHelp.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblMaxClipHelp.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblMaxClipHelp.HideInPrivacyMode = false;
            this.lblMaxClipHelp.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblMaxClipHelp.Location = new System.Drawing.Point(170, 115);
            this.lblMaxClipHelp.Name = "lblMaxClipHelp";
            this.lblMaxClipHelp.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblMaxClipHelp.PrivacyModeReplacementText = "***";
            this.lblMaxClipHelp.Size = new System.Drawing.Size(141, 25);
            this.lblMaxClipHelp.TabIndex = 128;
            this.lblMaxClipHelp.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblMaxClipHelp.WidgetLabelFontSize = 15F;
            // 
            // ucAdaptiveChase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tpnlAdaptiveChase);
            this.Name = "ucAdaptiveChase";
            this.Size = new System.Drawing.Size(334, 289);
            this.tpnlAdaptiveChase.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
