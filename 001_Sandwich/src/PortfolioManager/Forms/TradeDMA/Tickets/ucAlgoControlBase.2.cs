/*
 * Supports algo ticket controls by building default algo parameters, sizing the control, attaching
 * description tooltips, showing a per-order clip size with an optional conversion to the user's
 * base currency, and swapping labels for inline numeric editors for quantity and time values.
 * SetOrderSizeLabelText writes _clipSize and _clipSizeInUserCurrency, and the quantity editor
 * reads them when it opens and when its currency is switched, so the label must be refreshed first
 * for the editor to start from current figures. Time editors show the value in the largest unit
 * that holds it as a whole number and track the current unit in _selectedTimeFrame so that
 * switching units rescales the value. Accepted time values reach the callback in minutes, and
 * quantities entered in another currency are converted back to the instrument's default quantity
 * currency first. The event handlers and UpdateBBO catch and log their own exceptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.HelperForms.ExchangeSelector;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using Sandwich.Theming;
using Sandwich.TradeDMA;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Algos.Execution.TakeProfitStopLossSingle;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Interfaces.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Logging.MessageTypes;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Utilities;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public class ucAlgoControlBase : ucTicketBase
    {
        /// <summary>
        /// Set by CreateDefaultParameters. While it is null, SetInfoLabels does nothing and GetText
        /// returns an empty string, so no parameter descriptions appear.
        /// </summary>
        protected ExecutionAlgoParameters _executionAlgoParameters;

        /// <summary>
        /// Per-order quantity in the instrument's default quantity currency, rounded to the
        /// quantity step. It stays zero when there is no instrument, no trade helper or no orders.
        /// </summary>
        protected decimal _clipSize = 0M;
        private decimal? _clipSizeInUserCurrency = null;

        /// <summary>
        /// Maps display labels to fractional slippage, for example "0.5%" to 0.005.
        /// GetMaxSlippageString looks a label up by its value.
        /// </summary>
        protected Dictionary<string, decimal> _maxSlippages = new Dictionary<string, decimal>()
        {
            { "0.01%", 0.0001M },
            { "0.1%", 0.001M },
            { "0.5%", 0.005M },
            { "1%", 0.01M }
        };
        /// <summary>
        /// Unit names offered in the time editor. The handlers identify units by these exact
        /// strings, so a renamed entry would no longer match any of their branches.
        /// </summary>
        private List<string> _defaultTimeFrames = new List<string>()
        {
            "secs",
            "mins",
            "hrs",
            "days"
        };

        /// <summary>
        /// Unit currently shown in the open time editor. It is set when the editor opens and after
        /// each unit switch, and the switch handler uses it as the unit being converted from.
        /// </summary>
        private string _selectedTimeFrame = string.Empty;

        public ucAlgoControlBase()
        {

        }

        /// <summary>
        /// Throws ArgumentException when the helper cannot create parameters for the algo. In that
        /// case the existing field is left unchanged.
        /// </summary>
        protected virtual void CreateDefaultParameters(ExecutionAlgoName algoName)
        {
            ExecutionAlgoParameters executionAlgoParameters;
            if (!ExecutionAlgoHelper.Instance.CreateAlgoParameters(algoName, out executionAlgoParameters))
            {
                throw new ArgumentException($"Could not instantiate algo of type {algoName}");
            }
            _executionAlgoParameters = executionAlgoParameters;
        }

        protected void SetControlHeight()
        {
            // Only direct child controls that are visible are summed. Nested controls, margins and
            // padding add nothing to the height.
            int height = 0;
            foreach (Control control in Controls)
            {
                if (control.Visible)
                {
                    height += control.Height;
                }
            }

            if (Height == height)
            {
                return;
            }
            Height = height;
        }

        protected ToolTip CreateNewInfoToolTip()
        {
            ToolTip ttip = new ToolTip
            {
                BackColor = Color.Gainsboro,
                ForeColor = Color.Black,
                ToolTipTitle = "Parameter Info",
                ToolTipIcon = ToolTipIcon.Info
            };

            return ttip;
        }

        /// <summary>
        /// Recurses only into a child that has more than one control of its own. Each swInfoLabel
        /// found gets the Description text of the parameter property named by its Tag, both as a
        /// tooltip and as InfoText.
        /// </summary>
        protected void SetInfoLabels(Control.ControlCollection controls, ToolTip ttip)
        {
            if (_executionAlgoParameters == null)
                return;
            foreach (Control control in controls)
            {
                if (control.Controls.Count > 1)
                {
                    SetInfoLabels(control.Controls, ttip);
                }

                if (control is swInfoLabel ctrl)
                {
                    string text = GetText(ctrl);
                    ttip.SetToolTip(ctrl, text);
                    ctrl.InfoText = text;
                }
            }
        }


        /// <summary>
        /// Splits the total into numOrders clips and checks each clip against the minimum quantity,
        /// the minimum value and the maximum quantity. The label then shows either an error text or
        /// an approximate clip, optionally with a second line in the user's base currency. For
        /// example, a total of 10 over 4 orders gives a clip of 2.5.
        /// </summary>
        protected async Task SetOrderSizeLabelText(Label lbl, decimal totalOrderVolume, int numOrders)
        {
            // Reset first so that every early return leaves the clip size at zero and no
            // user-currency value rather than values from a previous instrument or order count.
            _clipSize = 0M;
            _clipSizeInUserCurrency = null;
            if (_selectedInstrument == null)
                return;
            if (_tradeHelper == null)
                return;
            // The zero check keeps the division below from throwing. A negative order count is not
            // caught here.
            if (numOrders == 0)
                return;
            // The limit checks and the display both use this unrounded value. Only the stored
            // _clipSize is rounded to the step.
            decimal clipSize = totalOrderVolume / numOrders;
            _clipSize = InstrumentHelper.RoundToQuantityStepSize(_selectedInstrument, clipSize);

            if (_selectedInstrument.MinQuantity != null && _selectedInstrument.MinQuantity > clipSize)
            {
                lbl.ForeColor = ThemeColors.LBL_ErrorText;
                lbl.Text = "< Min Order Size";
                return;
            }
            // A missing minimum value counts as zero, so this check never fails for a positive
            // clip.
            if (_tradeHelper.GetMinimumValueInDefaultQuantityCurrency().GetValueOrDefault() > clipSize)
            {
                lbl.ForeColor = ThemeColors.LBL_ErrorText;
                lbl.Text = "< Min Order Value";
                return;
            }
            if (_selectedInstrument.MaxQuantity != null && _selectedInstrument.MaxQuantity < clipSize)
            {
                lbl.ForeColor = ThemeColors.LBL_ErrorText;
                lbl.Text = "> Max Order Size";
                return;
            }

            lbl.ForeColor = ThemeColors.LBL_DMAPlainText;
            // A missing quantity step counts as 1.
            decimal qtyStepSize = _selectedInstrument.QuantityStepSize == null ? 1 : (decimal)_selectedInstrument.QuantityStepSize;

            decimal roundedDisplay = 0;
            // Clips under 1000, or any clip whose step is at least 1, are aligned to the step.
            // Larger clips with a fractional step use display rounding instead.
            if (clipSize < 1000M || qtyStepSize >= 1M)
                roundedDisplay = NumberUtils.RoundToNearestValue(clipSize, qtyStepSize);
            else
                roundedDisplay = NumberUtils.RoundDecimalForDisplay(clipSize);

            string labelText = "≈" + NumberUtils.ToNiceNumber(roundedDisplay) + " " + _selectedInstrument.DefaultQuantityCurrency;

            string userCurrency = UserSettings.Instance.UserBaseCurrency;
            // Conversion happens only when the instrument's quantity currency differs from the
            // user's base currency. For contracts, the amount is first expressed in the multiplier
            // currency: 3 contracts with a multiplier of 100 become 300.
            if (_selectedInstrument.DefaultQuantityCurrency != userCurrency)
            {
                //Need to convert to user currency
                string currency = _selectedInstrument.DefaultQuantityCurrency;
                decimal convertedValue = roundedDisplay;
                if (_selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.CONTRACT)
                {
                    currency = _selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.CONTRACT ? _selectedInstrument.MultiplierCurrency : _selectedInstrument.DefaultQuantityCurrency;
                    decimal multiplier = _selectedInstrument.Multiplier == null ? 1 : (decimal)_selectedInstrument.Multiplier;
                    convertedValue = roundedDisplay * multiplier;
                }

                // _clipSize is already set before this await. The label text and
                // _clipSizeInUserCurrency are written only after the conversion finishes.
                CurrencyConversion result = await TheCurrencyConverter.Instance.ConvertCurrency(currency, userCurrency, convertedValue, _selectedInstrument.ExchangeName, _selectedInstrument.ExchangeSite);
                if (result.ReturnedValue != null)
                {
                    labelText = labelText + Environment.NewLine + "≈" + NumberUtils.ToNiceNumber(NumberUtils.RoundToSignificantPlaces(result.ReturnedValue.Value, 4)) + " " + userCurrency;
                    // This is the user-currency figure that the quantity editor uses for the
                    // user-currency view and when switching currencies. It is set only when a
                    // conversion succeeds, so a failure leaves it null.
                    _clipSizeInUserCurrency = result.ReturnedValue.Value;
                }
                else if (_selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.BASE)
                {
                    //Alt case - need to convert the quote currency to the user currency now

                    decimal? priceTouse = _tradeHelper.GetPriceForValidation();

                    // This is the fallback for a base-currency quantity when the direct conversion
                    // gives nothing. The amount is valued in the quote currency at the validation
                    // price, so 2 units at 30000 become 60000, and that figure is then converted.
                    // With no price, the value passed on is null.
                    decimal? convertedValueFree = priceTouse == null ? null : priceTouse.GetValueOrDefault() * convertedValue;

                    CurrencyConversion result2 = await TheCurrencyConverter.Instance.ConvertCurrency(_selectedInstrument.QuoteCurrency, userCurrency, convertedValueFree, _selectedInstrument.ExchangeName, _selectedInstrument.ExchangeSite);

                    if (result2.ReturnedValue != null)
                    {
                        labelText = labelText + Environment.NewLine + "≈" + NumberUtils.ToNiceNumber(NumberUtils.RoundToSignificantPlaces(result2.ReturnedValue.Value, 4)) + " " + userCurrency;
                        _clipSizeInUserCurrency = result2.ReturnedValue.Value;
                    }
                }
            }
            // The label is written once, at the end. When every conversion fails, only the first
            // line in the instrument currency appears.
            lbl.Text = labelText;
        }


        /// <summary>
        /// Spans under one second show only their milliseconds component, so 250 ms gives "250ms".
        /// Longer spans are formatted by TimeUtils.
        /// </summary>
        protected string GetTimeStringFromSpan(TimeSpan span)
        {
            if(span.TotalSeconds < 1)
            {
                return $"{span.Milliseconds}ms";
            }
            return TimeUtils.GetTimeStringFromSpan(span);
        }

        /// <summary>
        /// None and any unlisted level map to null, meaning no variability. The other levels map to
        /// 1%, 5% and 10% as fractions.
        /// </summary>
        protected decimal? GetVariabilityFromRandomnessLevel(RandomnessLevel level)
        {

            switch (level)
            {
                case RandomnessLevel.None:
                    return null;
                case RandomnessLevel.Little:
                    return 0.01M;
                case RandomnessLevel.Moderate:
                    return 0.05M;
                case RandomnessLevel.Significant:
                    return 0.1M;
            }
            return null;
        }

        /// <summary>
        /// Does the reverse of GetVariabilityFromRandomnessLevel, matching exact values only. Any
        /// other value, such as 0.02, gives None.
        /// </summary>
        protected RandomnessLevel GetRandomnessLevel(decimal? variability)
        {
            if (variability == null)
                return RandomnessLevel.None;

            if (variability.Value == 0.01M)
            {
                return RandomnessLevel.Little;
            }

            if (variability.Value == 0.05M)
            {
                return RandomnessLevel.Moderate;
            }

            if (variability.Value == 0.1M)
            {
                return RandomnessLevel.Significant;
            }

            return RandomnessLevel.None;
        }

        /// <summary>
        /// Null means no limit and shows "Any". A value that is not in _maxSlippages returns the
        /// default pair's Key, which is null.
        /// </summary>
        protected string GetMaxSlippageString(decimal? slippage)
        {
            if (slippage == null)
                return "Any";

            return _maxSlippages.FirstOrDefault(x => x.Value == slippage.Value).Key;
        }


        /// <summary>
        /// Copies the helper's ask and bid into the editor on the UI thread. This happens only when
        /// both prices exist and the helper is for the selected instrument. Invoke is synchronous,
        /// so a caller on another thread waits until the UI thread has run the action.
        /// </summary>
        protected void UpdateBBO(NumericValueControl nvc)
        {

            try
            {
                // Skips controls being torn down. The outer catch also logs failures from Invoke
                // itself, such as on a control without a handle.
                if (this.Disposing)
                    return;
                Action act = () =>
                {
                    try
                    {
                        if (_tradeHelper == null)
                            return;
                        if (_selectedInstrument == null)
                            return;
                        if (!_tradeHelper.IsCorrectInstrument(_selectedInstrument))
                            return;
                        if (_tradeHelper.Ask == null || _tradeHelper.Bid == null)
                            return;
                        nvc.BestOffer = (decimal)_tradeHelper.Ask;
                        nvc.BestBid = (decimal)_tradeHelper.Bid;
                    }
                    catch (Exception e)
                    {
                        Loggers.Instance?.LoggerSync?.Error_UI(e, "UpdateBBO");
                    }
                };

                if (InvokeRequired)
                    this.Invoke(act);
                else
                    act();
            }
            catch (Exception e)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(e, "UpdateBBO");
            }
        }

        /// <summary>
        /// The message text comes from the Description of the parameter named in the label's Tag.
        /// It is empty when no parameters exist.
        /// </summary>
        protected void ShowInfoMessageBox(Label lbl)
        {
            string text = GetText(lbl);
            swMessageBox.Show(text, "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }


        /// <summary>
        /// Checks are tried in this order: the instrument's step string when the selected currency
        /// is the default quantity currency, then its numeric step, then 0.01 for fiat or
        /// stablecoins, and otherwise 0.0001. Fiat codes are matched in lower case and stablecoins
        /// in upper case. The chosen step is also returned through the out parameter.
        /// </summary>
        protected void SetIncrementSize(NumericValueControl nvc, out decimal increment)
        {
            increment = 1;
            if (nvc.SelectedCurrency == _selectedInstrument?.DefaultQuantityCurrency && decimal.TryParse(_selectedInstrument.QuantityStepSizeString, out decimal qtyStepSize))
            {
                increment = qtyStepSize;
            }
            else if (nvc.SelectedCurrency == _selectedInstrument?.DefaultQuantityCurrency && _selectedInstrument.QuantityStepSize != null)
            {
                increment = _selectedInstrument.QuantityStepSize.Value;
            }
            else if (EngineStatics.FiatCurrencies.Contains(nvc.SelectedCurrency.ToLower()) || EngineStatics.StableCoins.Contains(nvc.SelectedCurrency.ToUpper()))
            {
                increment = 0.01M;
            }
            else
            {
                increment = 0.0001M;
            }

            nvc.IncrementSize = increment;
        }

        /// <summary>
        /// Reads the DescriptionAttribute of the parameter property whose name is the label's Tag.
        /// It returns an empty string when there are no parameters or the Tag is not a string.
        /// </summary>
        private string GetText(Label lbl)
        {
            string result = "";

            if (_executionAlgoParameters == null)
            {
                return result;
            }
            if (lbl.Tag is string tag && _executionAlgoParameters != null)
            {
                result = ((DescriptionAttribute)TypeDescriptor.GetProperties(_executionAlgoParameters)[tag].Attributes[typeof(DescriptionAttribute)]).Description;

            }

            return result;
        }


        /// <summary>
        /// Hides the label and places a numeric editor in the label's TableLayoutPanel. The
        /// currencies offered follow the user's QuantityInputView setting. Does nothing when the
        /// label is not in a TableLayoutPanel or no instrument is selected. The accepted value
        /// reaches callBack converted to the default quantity currency.
        /// </summary>
        protected void EditQuantityLabelControl(Label lbl, Action<decimal?> callBack)
        {
            if (lbl.Parent == null || !(lbl.Parent is TableLayoutPanel tlp))
                return;

            if (_selectedInstrument == null)
            {
                return;
            }

            lbl.Visible = false;

            NumericValueControl nvc = this.CreateNumericValueControl(tlp, lbl, callBack, EditQuantityControl_NewValueAccepted, EditQuantityControl_CurrencySelectionChanged);
            nvc.IsApproxomateValue = true;
            //Add supported currency and type list
            decimal value = 0M;

            // Any offers both currencies, with the user's base currency added only if it differs.
            // In the Any and ExchangeCurrency views the editor starts at _clipSize. In
            // UserCurrency it starts at the converted clip, or 0 when no conversion succeeded.
            switch (UserSettings.Instance.QuantityInputView)
            {
                case QuantityInputOption.Any:
                    {
                        nvc.AddCurrencyAndTypeToDictionary(_selectedInstrument.DefaultQuantityCurrency, _selectedInstrument.DefaultQuantityCurrencyType);
                        if (_selectedInstrument.DefaultQuantityCurrency != UserSettings.Instance.UserBaseCurrency)
                        {
                            nvc.AddCurrencyAndTypeToDictionary(UserSettings.Instance.UserBaseCurrency, CurrencyType.FIAT);
                        }
                        value = _clipSize;
                        break;
                    }
                case QuantityInputOption.ExchangeCurrency:
                    {
                        nvc.AddCurrencyAndTypeToDictionary(_selectedInstrument.DefaultQuantityCurrency, _selectedInstrument.DefaultQuantityCurrencyType);
                        value = _clipSize;
                        break;
                    }

                case QuantityInputOption.UserCurrency:
                    {
                        nvc.AddCurrencyAndTypeToDictionary(UserSettings.Instance.UserBaseCurrency, CurrencyType.FIAT);
                        value = _clipSizeInUserCurrency == null ? 0M : _clipSizeInUserCurrency.Value;
                        break;
                    }
            }
            // The increment is found before the starting value is set, so the value is aligned to
            // the step of the selected currency.
            SetIncrementSize(nvc, out decimal increment);
            nvc.Value = NumberUtils.RoundToNearestValue(value, increment);
            nvc.SetTextboxFocus();
            nvc.NewValueAccepted += new NumericValueEventHandler(EditQuantityControl_NewValueAccepted);
            nvc.CurrencySelectionChanged += new System.EventHandler(this.EditQuantityControl_CurrencySelectionChanged);
        }

        /// <summary>
        /// Converts an entered amount back to the instrument's default quantity currency before
        /// calling the callback. For contracts, the amount is divided by the multiplier and then
        /// converted to the multiplier currency: 500 with a multiplier of 100 becomes 5 before
        /// conversion. If every conversion gives nothing, the callback receives the amount
        /// unconverted apart from any contract division.
        /// </summary>
        private async Task EditQuantityControl_NewValueAccepted(object source, NumericValueEventArgs e)
        {
            try
            {
                NumericValueControl nvc = (source as NumericValueControl);
                if (nvc == null)
                    return;
                if (!EditControlHasCorrectTag(nvc, out EditControlHelper helper))
                    return;
                if (_selectedInstrument == null)
                    return;
                decimal? result = nvc.Value;

                string incomingCurr = nvc.SelectedCurrency;

                if (incomingCurr != _selectedInstrument.DefaultQuantityCurrency)
                {
                    string targetCurency = _selectedInstrument.DefaultQuantityCurrency;

                    if (_selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.CONTRACT)
                    {
                        // need to convert to Multiplier, not quote currency                        
                        targetCurency = _selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.CONTRACT ? _selectedInstrument.MultiplierCurrency : _selectedInstrument.DefaultQuantityCurrency;

                        decimal multiplier = _selectedInstrument.Multiplier == null ? 1 : (decimal)_selectedInstrument.Multiplier;

                        result = result / multiplier;
                    }

                    CurrencyConversion conversion = await TheCurrencyConverter.Instance.ConvertCurrency(incomingCurr, targetCurency, result, _selectedInstrument.ExchangeName, _selectedInstrument.ExchangeSite);

                    if (conversion.ReturnedValue != null)
                    {
                        result = conversion.ReturnedValue.Value;
                    }
                    else if (_selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.BASE)
                    {
                        //Alt case - need to convert to the quote currency now
                        decimal? priceForValidation = _tradeHelper.GetPriceForValidation();
                        // The entered amount is divided by the validation price to get a
                        // base-currency amount, so 600 at a price of 30000 gives 0.02. A null
                        // price makes the result null through lifted arithmetic.
                        decimal? adjustedValue = result / priceForValidation;

                        CurrencyConversion altResult = await TheCurrencyConverter.Instance.ConvertCurrency(incomingCurr, _selectedInstrument.QuoteCurrency, adjustedValue, _selectedInstrument.ExchangeName, _selectedInstrument.ExchangeSite);

                        if (altResult.ReturnedValue != null)
                        {
                            result = altResult.ReturnedValue.Value;
                        }
                    }
                }

                //Set the label
                helper.CallBack.Invoke(result);

                //Close the numeric control
                CloseNumericValueControl(nvc);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "EditQuantityControl_NewValueAccepted");
            }
         }

        /// <summary>
        /// currentValue is in minutes, or in seconds when fromSeconds is set. The editor starts in
        /// the unit chosen by GetConcatonatedTimeString and steps by whole units. The accepted
        /// value reaches callBack in minutes.
        /// </summary>
        protected void EditTimeLabelControl(Label lbl, decimal currentValue, Action<decimal?> callBack, bool fromSeconds = false, bool showSeconds = false, bool showDays = true)
        {
            if (lbl.Parent == null || !(lbl.Parent is TableLayoutPanel tlp))
                return;

            lbl.Visible = false;
            NumericValueControl nvc = this.CreateNumericValueControl(tlp, lbl, callBack, EditTimeControl_NewValueAccepted, EditTimeControl_CurrencySelectionChanged);
            
            int convertedValue = Convert.ToInt32(currentValue);
            // Picks the largest unit that holds the value as a whole number of units, and gives
            // the value in that unit.
            string selectedItem = GetConcatonatedTimeString(currentValue, out convertedValue, fromSeconds);

            List<string> timeFrames = new List<string>();
            // Works on a copy so that removing units for this editor leaves the shared default
            // list unchanged.
            _defaultTimeFrames.ForEach(s =>
            {
                timeFrames.Add(s);
            });

            if(!showDays)
                timeFrames.Remove("days");
            if (!showSeconds)
                timeFrames.Remove("secs");

            foreach (string s in timeFrames)
            {
                nvc.AddCurrencyAndTypeToDictionary(s, CurrencyType.OTHER);
            }

            nvc.SelectNewCurrency(selectedItem);
            _selectedTimeFrame = selectedItem;
            nvc.IsApproxomateValue = false;
            nvc.IncrementSize = 1;
            nvc.Value = convertedValue;
            nvc.SetTextboxFocus();
            nvc.CurrencySelectionChanged += new System.EventHandler(this.EditTimeControl_CurrencySelectionChanged);
            nvc.NewValueAccepted += new NumericValueEventHandler(EditTimeControl_NewValueAccepted);
        }

        /// <summary>
        /// Null and zero inputs are ignored. Otherwise the value goes to the slider as an int, and
        /// Convert.ToInt32 rounds halves to even, so 2.5 becomes 2.
        /// </summary>
        protected void EditLabelControlWithDefaultCallBack(Label lbl, swSlider sld)
        {

            Action<decimal?> callBack = newValue =>
            {
                if (newValue == null)
                    return;
                if (newValue == 0)
                    return;

                sld.OverrideMaxToSetValue(Convert.ToInt32(newValue.Value));
            };
            EditLabelControl(lbl, sld.Value, callBack);
        }

        /// <summary>
        /// Turns an accepted per-order quantity into an order count. A total of 10 with a clip of
        /// 2.5 gives 4, and 10 with a clip of 3 gives 3.33, which becomes 3. The callback does
        /// nothing when the quantity to trade is missing or zero.
        /// </summary>
        protected void EditQuantityLabelControlWithDefaultCallBack(Label lbl, swSlider sld)
        {
            Action<decimal?> callBack = newValue =>
            {
                if (newValue == null)
                    return;
                if (newValue == 0)
                    return;
                decimal total = _tradeHelper.GetQtyToTrade() == null ? 0M : (decimal)_tradeHelper.GetQtyToTrade();
                if (total == 0)
                    return;

                int sliceNum = (Convert.ToInt32(total / newValue.Value));
                sld.OverrideMaxToSetValue(sliceNum);
            };

            EditQuantityLabelControl(lbl, callBack);
        }

        /// <summary>
        /// Checks days, then hours, then minutes, and falls back to seconds. For example, 120
        /// minutes gives 2 hrs, 90 minutes gives 90 mins because 1.5 hours is not whole, and 0.5
        /// minutes gives 30 secs.
        /// </summary>
        private string GetConcatonatedTimeString(decimal currentValue, out int convertedValue, bool fromSeconds = false)
        {
            double value = Convert.ToDouble(currentValue);
            //default convertedValue
            convertedValue = Convert.ToInt32(currentValue);

            TimeSpan span = new TimeSpan();

            if (fromSeconds)
                span = TimeSpan.FromSeconds(value);
            else
                span = TimeSpan.FromMinutes(value);

            if (span.TotalDays >= 1 && span.TotalDays % 1 == 0)
            {
                // A unit is used only when the value is a whole number of it. For example, 1500
                // minutes gives 25 hours rather than 1 day.
                convertedValue = Convert.ToInt32(span.TotalDays);
                return "days";
            }
            else if (span.TotalHours >= 1 && span.TotalHours % 1 == 0)
            {
                convertedValue = Convert.ToInt32(span.TotalHours);
                return "hrs";
            }
            else if (span.TotalMinutes >= 1 && span.TotalMinutes % 1 == 0)
            {
                convertedValue = Convert.ToInt32(span.TotalMinutes);
                return "mins";
            }
            else
            {
                convertedValue = Convert.ToInt32(span.TotalSeconds);
                return "secs";
            }
        }

        /// <summary>
        /// Turns the entered number in the selected unit into a TimeSpan and reports its total
        /// minutes. For example, 2 hrs gives 120 and 30 secs gives 0.5. An unrecognised unit leaves
        /// the span at zero, so the callback receives 0.
        /// </summary>
        private async Task EditTimeControl_NewValueAccepted(object source, NumericValueEventArgs e)
        {
            try
            {
                NumericValueControl nvc = (source as NumericValueControl);
                if (nvc == null)
                    return;
                if (!EditControlHasCorrectTag(nvc, out EditControlHelper helper))
                    return;
                TimeSpan span = new TimeSpan();

                double val = Decimal.ToDouble(nvc.Value);

                if (nvc.SelectedCurrency == "secs")
                {
                    span = TimeSpan.FromSeconds(val);
                }
                else if (nvc.SelectedCurrency == "mins")
                {
                    span = TimeSpan.FromMinutes(val);
                }
                else if (nvc.SelectedCurrency == "hrs")
                {
                    span = TimeSpan.FromHours(val);
                }
                else if (nvc.SelectedCurrency == "days")
                {
                    span = TimeSpan.FromDays(val);
                }

                //returning parameters in minutes
                decimal actualResult = (decimal)span.TotalMinutes;

                helper.CallBack.Invoke(actualResult);

                //Close the numeric control
                CloseNumericValueControl(nvc);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "EditTimeControl_NewValueAccepted");
            }
        }

        /// <summary>
        /// Rescales the text box value from the previous unit to the newly selected one and floors
        /// the result. For example, 90 mins switched to hrs gives 1.5, which becomes 1. An empty
        /// selection or the same unit is ignored.
        /// </summary>
        private void EditTimeControl_CurrencySelectionChanged(object sender, EventArgs e)
        {
            try
            {
                NumericValueControl nvc = sender as NumericValueControl;
                if (nvc == null)
                    return;
                string selectedTimeFrame = nvc.SelectedCurrency;

                if (selectedTimeFrame == "")
                    return;
                if (_selectedTimeFrame == selectedTimeFrame)
                    return;

                TimeSpan oldSpan = new TimeSpan();
                // The typed value is rounded to a whole number first, with halves going to even,
                // so 2.5 hrs is treated as 2 hrs.
                int oldValue = Convert.ToInt32(nvc.CurrentTextBoxValue == null ? 0 : nvc.CurrentTextBoxValue.Value);

                if (_selectedTimeFrame == "days")
                    oldSpan = TimeSpan.FromDays(oldValue);
                else if (_selectedTimeFrame == "hrs")
                    oldSpan = TimeSpan.FromHours(oldValue);
                else if (_selectedTimeFrame == "mins")
                    oldSpan = TimeSpan.FromMinutes(oldValue);
                else if (_selectedTimeFrame == "secs")
                    oldSpan = TimeSpan.FromSeconds(oldValue);

                double newValue = 0;
                if (selectedTimeFrame == "days")
                {
                    newValue = oldSpan.TotalDays;
                }
                else if (selectedTimeFrame == "hrs")
                {
                    newValue = oldSpan.TotalHours;
                }
                else if (selectedTimeFrame == "mins")
                {
                    newValue = oldSpan.TotalMinutes;
                }

                else if (selectedTimeFrame == "secs")
                {
                    newValue = oldSpan.TotalSeconds;
                }
                // Updated before the value is written, so the next switch converts from the unit
                // now shown.
                _selectedTimeFrame = selectedTimeFrame;

                nvc.Value = Convert.ToDecimal(Math.Floor(newValue));
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "EditTimeControl_CurrencySelectionChanged");
            }
        }

        /// <summary>
        /// Refreshes the step for the newly selected currency, then shows the stored clip in that
        /// currency. The user's base currency shows 0 when no conversion succeeded. Any other
        /// currency keeps the typed value.
        /// </summary>
        private void EditQuantityControl_CurrencySelectionChanged(object sender, EventArgs e)
        {
            try
            {
                NumericValueControl nvc = sender as NumericValueControl;
                if (nvc == null)
                    return;
                SetIncrementSize(nvc, out decimal increment);

                if (_selectedInstrument == null)
                    return;

                if (nvc.SelectedCurrency == _selectedInstrument.DefaultQuantityCurrency)
                {
                    
                    nvc.Value = NumberUtils.RoundToNearestValue(_clipSize, increment);
                }
                else if (nvc.SelectedCurrency == UserSettings.Instance.UserBaseCurrency)
                {
                    nvc.Value = NumberUtils.RoundToNearestValue(_clipSizeInUserCurrency.GetValueOrDefault(), increment);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "EditQuantityControl_CurrencySelectionChanged");
            }

        }
    }
}
