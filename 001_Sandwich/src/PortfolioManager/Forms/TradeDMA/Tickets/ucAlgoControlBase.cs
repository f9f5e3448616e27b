/*
 * Drives the algo parameter editors on a DMA trade ticket for an instrument: building default
 * parameters, tooltips, order-size labels, reference prices, increment sizes and inline editors
 * for quantity and time values. Clicking a label swaps it for a NumericValueControl inside the
 * same TableLayoutPanel. When the user accepts a value, it is converted back to the instrument's
 * default quantity currency, or to minutes, and passed to a callback. The clip size fields written
 * by SetOrderSizeLabelText are read again when a quantity editor opens and when its currency
 * changes, so that method should run before those editors are shown. The time editor keeps its
 * current unit in _selectedTimeFrame, so a number can be reinterpreted when the unit changes.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Enums;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Engine.Settings;
using MITEVEX.Core.Utilities;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Utilities;
using System.ComponentModel;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    /// <summary>
    /// Base class for algo ticket controls, shared by the concrete algo tickets, that uses
    /// _selectedInstrument and _tradeHelper from ucTicketBase; most helpers return quietly when
    /// either is null.
    /// </summary>
    public class ucAlgoControlBase : ucTicketBase
    {
        /// <summary>
        /// Set by CreateDefaultParameters; SetInfoLabels and GetText produce no text while it is
        /// null.
        /// </summary>
        protected ExecutionAlgoParameters? _executionAlgoParameters = null;

        /// <summary>
        /// Maps each display label to the fraction it stands for, e.g. "0.5%" to 0.005;
        /// GetMaxSlippageString does the reverse lookup by value.
        /// </summary>
        protected Dictionary<string, decimal> _maxSlippages = new Dictionary<string, decimal>()
        {
            {"0.01%",(decimal).0001 },
            {"0.1%",(decimal).001 },
            {"0.5%",(decimal).005 },
            {"1%",   (decimal).01 },
        };

        /// <summary>
        /// Per-order quantity in the instrument's default quantity currency, rounded to its step
        /// size; reset on each SetOrderSizeLabelText call and overwritten when a quantity editor
        /// opens.
        /// </summary>
        private decimal _clipSize = 0;
        /// <summary>
        /// Converted clip size in the user's base currency, or null when no conversion was made or
        /// none returned a value.
        /// </summary>
        private decimal? _clipSizeInUserCurrency = null;

        /// <summary>
        /// Units offered by the time editor; the same strings are compared in the time handlers, so
        /// renaming one means changing those checks too.
        /// </summary>
        private List<string> _defaultTimeFrames = new List<string>()
        {
            "secs" ,
            "mins",
            "hrs",
            "days"
        };

        /// <summary>
        /// Unit currently shown in the open time editor, used to reinterpret the typed number when
        /// the user picks another unit.
        /// </summary>
        private string _selectedTimeFrame = String.Empty;

        protected string? _notesForCloneAndEdit = null;

        /// <summary>
        /// Counts ObjectDisposedExceptions swallowed by UpdateBBO; a warning is logged on every
        /// fifth one (5, 10, 15 ...).
        /// </summary>
        private int _objectDisposedExceptionCounter = 0;

        /// <summary>
        /// Throws ArgumentException when the helper cannot build parameters for the algo, so a
        /// ticket never keeps a null parameter set after a successful call.
        /// </summary>
        protected virtual void CreateDefaultParameters(ExecutionAlgoName algoName)
        {
            if (!WinFormsServiceProvider.ExecutionAlgoHelper.CreateAlgoParameters(algoName, out ExecutionAlgoParameters? parameters))
                throw new ArgumentException($"Could not instantiate algo of type {algoName}");

            _executionAlgoParameters = parameters!;
        }

        /// <summary>
        /// Makes the control exactly as tall as the summed heights of its visible direct children,
        /// e.g. rows of 30, 40 and a hidden 50 give 70.
        /// </summary>
        protected void SetControlHeight()
        {
            int height = 0;
            foreach (Control control in Controls)
            {
                if (control.Visible == false)
                    continue;

                height += control.Height;
            }

            // Skips the assignment when nothing changed, so no resize or relayout is triggered.
            if (this.Height == height)
                return;

            this.Height = height;
        }

        protected ToolTip CreateNewInfoToolTip()
        {
            return new ToolTip()
            {
                BackColor = Color.Gainsboro,
                ForeColor = Color.Black,
                ToolTipTitle = "Parameter Info",
                ToolTipIcon = ToolTipIcon.Info //adds the Title Icon 
            };
        }

        /// <summary>
        /// Walks the control tree and gives each swInfoLabel its description as tooltip and
        /// InfoText.
        /// </summary>
        protected void SetInfoLabels(Control.ControlCollection controls, ToolTip ttip)
        {
            if (_executionAlgoParameters == null)
                return;

            foreach (Control ctl in controls)
            {
                // Only containers with more than one child are searched; a panel holding a single
                // child is not descended into.
                if (ctl.Controls.Count > 1)
                    SetInfoLabels(ctl.Controls, ttip);

                if (ctl is swInfoLabel infoLabel)
                {
                    string text = GetText(infoLabel);
                    ttip.SetToolTip(ctl, text);
                    infoLabel.InfoText = text;
                }
            }
        }

        /// <summary>
        /// Splits the total volume evenly over numOrders and shows the approximate per-order size,
        /// plus a second line in the user's base currency when a conversion succeeds. E.g. 10 units
        /// over 4 orders gives 2.5 each. The minimum quantity and minimum value checks use the
        /// unrounded size and replace the text with an error message in the error colour.
        /// </summary>
        protected async Task SetOrderSizeLabelText(Label lbl, decimal totalOrderVolume, int numOrders)
        {
            // Reset first so that every early return leaves a zero clip size and no user-currency
            // value rather than the values from an earlier instrument or volume.
            _clipSize = 0;
            _clipSizeInUserCurrency = null;

            if (_selectedInstrument == null)
                return;

            if (_tradeHelper == null)
                return;

            // Guards the division below; with zero orders the label text is left unchanged and the
            // clip size stays zero.
            if (numOrders == 0)
                return;

            decimal orderSize = totalOrderVolume / numOrders;

            // Stored rounded to the step size, although the minimum checks below compare the
            // unrounded orderSize.
            _clipSize = InstrumentHelper.RoundToQuantityStepSize(_selectedInstrument, orderSize);

            if (_selectedInstrument.MinQuantity != null)
            {
                if (_selectedInstrument.MinQuantity > orderSize)
                {
                    lbl.ForeColor = ThemeColors.LBL_ErrorText;
                    lbl.Text = "< Min Order Size";
                    return;
                }
            }

            // The minimum value is expressed in the default quantity currency, so it is compared
            // directly with orderSize.
            var minimumValue = await _tradeHelper.GetMinimumValueInDefaultQuantityCurrency();
            if (minimumValue != null && minimumValue > orderSize)
            {
                lbl.ForeColor = ThemeColors.LBL_ErrorText;
                lbl.Text = "< Min Order Value";
                return;
            }
            else
            {
                lbl.ForeColor = ThemeColors.LBL_DMAPlainText;
            }

            // An instrument with no step size rounds to whole units.
            var stepSize = _selectedInstrument.QuantityStepSize ?? 1;

            decimal roundedQty = 0;
            // Small orders, or any order on a whole-number step, snap to the step, e.g. 2.567 with
            // step 0.01 gives 2.57; larger orders on a fractional step use the display rounding
            // instead.
            if (orderSize < 1000 || stepSize >= 1)
            {
                roundedQty = orderSize.RoundToNearestValue(stepSize);
            }
            else
            {
                roundedQty = orderSize.RoundDecimalForDisplay();
            }

            string barrierString = "≈" + roundedQty.ToNiceNumber() + " " + _selectedInstrument.GetDefaultQuantityCurrency();

            string userCurrency = UserSettings.Instance.UserBaseCurrency;
            // No second line is added when the quantity is already in the user's base currency.
            if (_selectedInstrument.GetDefaultQuantityCurrency() != userCurrency)
            {
                string from = _selectedInstrument.GetDefaultQuantityCurrency();
                decimal valueToConvert = roundedQty;

                // For contracts the notional is converted from the multiplier currency, e.g. 3
                // contracts with multiplier 100 convert 300; a missing multiplier counts as 1.
                if(_selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.Contracts)
                {
                    from = _selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.Contracts ? _selectedInstrument.GetMultiplierCurrency() : _selectedInstrument.GetDefaultQuantityCurrency(); ;
                    var contractMultiplier = _selectedInstrument.Multiplier ?? 1;
                    valueToConvert = roundedQty * contractMultiplier;
                }
                    
                CurrencyConversion convertedValue = await WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(from, userCurrency, valueToConvert, _selectedInstrument.ExchangeName, _selectedInstrument.ExchangeSite);

                if (convertedValue.ReturnedValue != null)
                {
                    barrierString += $"{Environment.NewLine}≈{convertedValue.ReturnedValue.Value.RoundToSignificantPlaces(4).ToNiceNumber() + " " + userCurrency}";
                    // If neither conversion returns a value, or the currencies already match, this
                    // field stays null.
                    _clipSizeInUserCurrency = convertedValue.ReturnedValue.Value;
                }
                else if (_selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.BaseCurrency)
                {
                    decimal? midPrice = _tradeHelper.GetPriceForValidation();

                    var valueOfOrder = midPrice * valueToConvert;

                    CurrencyConversion convertedValue2 = await WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(_selectedInstrument.QuoteCurrency, userCurrency, valueOfOrder, _selectedInstrument.ExchangeName, _selectedInstrument.ExchangeSite);

                    if (convertedValue2.ReturnedValue != null)
                    {
                        barrierString += $"{Environment.NewLine}≈{convertedValue2.ReturnedValue.Value.RoundToSignificantPlaces(4).ToNiceNumber() + " " + userCurrency}";
                        _clipSizeInUserCurrency = convertedValue2.ReturnedValue.Value;
                    }
                }
            }

            lbl.Text = barrierString;
        }

        /// <summary>
        /// Spans under one second show milliseconds only, e.g. 250ms; longer spans use the shared
        /// formatter.
        /// </summary>
        protected string GetTimeStringFromSpan(TimeSpan span)
        {
            if (span.TotalSeconds < 1)
                return $"{span.Milliseconds}ms";
            else
                return TimeUtils.GetTimeStringFromSpan(span);
        }

        /// <summary>
        /// Little maps to 1%, Moderate to 5% and Significant to 10%; None and any other value give
        /// null.
        /// </summary>
        protected decimal? GetVariabilityFromRandomnessLevel(RandomnessLevel level)
        {
            switch (level)
            {
                case RandomnessLevel.None:
                default:
                    return null;
                case RandomnessLevel.Little:
                    return (decimal).01;
                case RandomnessLevel.Moderate:
                    return (decimal).05;
                case RandomnessLevel.Significant:
                    return (decimal).1;
            }
        }

        /// <summary>
        /// Inverse of GetVariabilityFromRandomnessLevel; only the three exact fractions match, so
        /// e.g. 0.02 maps to None.
        /// </summary>
        protected RandomnessLevel GetRandomnessLevel(decimal? variability)
        {
            if (variability == null)
                return RandomnessLevel.None;

            if (variability.Value == (decimal).01)
                return RandomnessLevel.Little;
            else if (variability.Value == (decimal).05)
                return RandomnessLevel.Moderate;
            else if (variability.Value == (decimal).1)
                return RandomnessLevel.Significant;
            else
                return RandomnessLevel.None;
        }

        /// <summary>
        /// Null means no limit and shows "Any"; a value not in _maxSlippages gives a null label,
        /// because FirstOrDefault returns a default pair.
        /// </summary>
        protected string GetMaxSlippageString(decimal? slippage)
        {
            if (slippage == null)
                return "Any";
            else
                return _maxSlippages.FirstOrDefault(x => x.Value == slippage.Value).Key;
        }

        /// <summary>
        /// Copies the helper's ask and bid into the editor as reference prices, but only while this
        /// control is alive, the helper tracks the selected instrument and both sides are present;
        /// otherwise the previous values stay.
        /// </summary>
        protected async Task UpdateBBO(NumericValueControl nvc)
        {
            try
            {
                if (this.Disposing || this.IsDisposed)
                    return;

                if (_tradeHelper == null)
                    return;

                if (_selectedInstrument == null)
                    return;

                if (!_tradeHelper.IsCorrectInstrument(_selectedInstrument))
                    return;

                if (_tradeHelper.Ask == null || _tradeHelper.Bid == null)
                    return;

                nvc.BestOffer = _tradeHelper.Ask.Value;
                nvc.BestBid = _tradeHelper.Bid.Value;
            }
            catch (ObjectDisposedException)
            {
                // The exception is swallowed; only the count is kept and reported.
                _objectDisposedExceptionCounter++;
                if(_objectDisposedExceptionCounter % 5 == 0)
                {
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{this.Name} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
                
                // Don't care, best get to the catch of this before blowing it up.
            }
            catch (Exception e)
            {
                // Any other failure is logged and not rethrown, so a bad price update does not
                // escape to the caller.
                await WinFormsServiceProvider.Logger.Error_UI(e, nameof(UpdateBBO));
            }
        }

        /// <summary>
        /// Picks the editor step for its selected currency, in this order. The instrument's step
        /// string is used when it parses, then its numeric step, both only when the selected
        /// currency is the default quantity currency. Otherwise 0.01 applies to fiat and
        /// stablecoins and 0.0001 to anything else. The result goes to both the out parameter and
        /// the editor.
        /// </summary>
        protected void SetQuantityIncrementSize(NumericValueControl nvc, out decimal increment)
        {
            increment = 1;

            if (nvc.SelectedCurrency == _selectedInstrument?.GetDefaultQuantityCurrency() && decimal.TryParse(_selectedInstrument.QuantityStepSizeString, out decimal parsedIncrement))
            {
                increment = parsedIncrement;
            }
            else if (nvc.SelectedCurrency == _selectedInstrument?.GetDefaultQuantityCurrency() && _selectedInstrument.QuantityStepSize != null)
            {
                increment = _selectedInstrument.QuantityStepSize.Value;
            }
            else if (EngineStatics.FiatCurrencies.Contains(nvc.SelectedCurrency.ToLower()) || EngineStatics.StableCoins.Contains(nvc.SelectedCurrency.ToUpper()))
            {
                increment = .01M;
            }
            else
            {
                increment = .0001M;
            }

            nvc.IncrementSize = increment;
        }

        /// <summary>
        /// In hedge mode the toggle is always enabled and its checked state untouched; otherwise it
        /// follows the helper and is cleared when reduce-only is unsupported.
        /// </summary>
        protected void SetReduceOnlyToggleOnInstrumentChange(ExecutionAlgoName algoName, swToggle tgl)
        {
            if (_selectedInstrument == null)
                return;

            if (_selectedInstrument.HedgeMode)
            {
                tgl.Enabled = true;
                return;
            }

            bool reduceOnly = WinFormsServiceProvider.ExecutionAlgoHelper.ReduceOnlySupportedForAlgo(algoName, _selectedInstrument);
            tgl.Enabled = reduceOnly;
            if (!reduceOnly)
                tgl.Checked = false;
        }

        /// <summary>
        /// Returns a label's existing InfoText first, so each label is looked up once; otherwise
        /// its string Tag names a property of _executionAlgoParameters whose DescriptionAttribute
        /// text is used.
        /// </summary>
        private string GetText(swInfoLabel lbl)
        {
            if (!String.IsNullOrEmpty(lbl.InfoText))
                return lbl.InfoText;

            string text = "";
            if (_executionAlgoParameters == null)
                return text;

            // A label without a string Tag gets empty text.
            if (lbl.Tag is string strVal)
            {
                text = (TypeDescriptor.GetProperties(_executionAlgoParameters)[strVal].Attributes[typeof(DescriptionAttribute)] as DescriptionAttribute).Description;
            }
            return text;
        }

        /// <summary>
        /// Chooses the starting value for the current quantity view; the user-currency view starts
        /// from the converted clip size, or 0 when none was computed.
        /// </summary>
        protected void EditQuantityLabelControlWithDefaultClipSize(Label lbl, Func<decimal?, Task> callBack)
        {
            decimal quantity = new();
            switch (UserSettings.Instance.QuantityInputView)
            {
                case QuantityInputOption.Any:
                    quantity = _clipSize;
                    break;
                case QuantityInputOption.ExchangeCurrency:
                    quantity = _clipSize;
                    break;
                case QuantityInputOption.UserCurrency:
                    quantity = _clipSizeInUserCurrency ?? 0;
                    break;
            }
            EditQuantityLabelControl(lbl, quantity, _clipSizeInUserCurrency, callBack);
        }

        /// <summary>
        /// Opens an inline quantity editor in the label's place; it needs the label to sit in a
        /// TableLayoutPanel and an instrument to be selected. Which currencies are offered depends
        /// on the quantity view setting.
        /// </summary>
        protected void EditQuantityLabelControl(Label lbl, decimal clipSize, decimal? clipSizeInUserCurrency, Func<decimal?, Task> callBack)
        {
            if (lbl.Parent == null)
                return;

            if (!(lbl.Parent is TableLayoutPanel tl))
                return;

            if (_selectedInstrument == null)
                return;

            lbl.Visible = false;

            // Later currency switches in this editor read these two fields, so they must hold the
            // values for this editor before it opens.
            _clipSize = clipSize;
            _clipSizeInUserCurrency = clipSizeInUserCurrency;

            NumericValueControl nvc = CreateNumericValueControl(tl, lbl, callBack, EditQuantityControl_NewValueAccepted, EditQuantityControl_CurrencySelectionChanged);
            nvc.IsApproxomateValue = true;

            switch (UserSettings.Instance.QuantityInputView)
            {
                case QuantityInputOption.Any:
                    nvc.AddCurrencyAndTypeToDictionary(_selectedInstrument.GetDefaultQuantityCurrency(), _selectedInstrument.DefaultQuantityCurrencyType);
                    // The user currency is added only when it differs, so the same currency is not
                    // listed twice.
                    if (_selectedInstrument.GetDefaultQuantityCurrency() != UserSettings.Instance.UserBaseCurrency)
                        nvc.AddCurrencyAndTypeToDictionary(UserSettings.Instance.UserBaseCurrency, CurrencyType.UserCurrency);
                    break;
                case QuantityInputOption.ExchangeCurrency:
                    nvc.AddCurrencyAndTypeToDictionary(_selectedInstrument.GetDefaultQuantityCurrency(), _selectedInstrument.DefaultQuantityCurrencyType);
                    break;
                case QuantityInputOption.UserCurrency:
                    nvc.AddCurrencyAndTypeToDictionary(UserSettings.Instance.UserBaseCurrency, CurrencyType.UserCurrency);
                    break;
            }
            
            decimal increment;
            SetQuantityIncrementSize(nvc, out increment);
            // The starting value is snapped to the increment for the editor's selected currency.
            nvc.Value = clipSize.RoundToNearestValue(increment);
            nvc.SelectAllText();
            nvc.NewValueAccepted += EditQuantityControl_NewValueAccepted;
            nvc.CurrencySelectionChanged += EditQuantityControl_CurrencySelectionChanged;
        }

        /// <summary>
        /// Opens an inline time editor. currentValue is in minutes, or in seconds when fromSeconds
        /// is set, and is shown in the largest whole unit; days and seconds can be hidden. On
        /// accept the callback always receives minutes.
        /// </summary>
        protected void EditTimeLabelControl(Label lbl, decimal currentValue, Func<decimal?, Task> callBack, bool fromSeconds = false, bool showSeconds = false, bool showDays = true)
        {
            if (lbl.Parent == null)
                return;

            if (!(lbl.Parent is TableLayoutPanel tl))
                return;

            lbl.Visible = false;

            NumericValueControl nvc = CreateNumericValueControl(tl, lbl, callBack, EditTimeControl_NewValueAccepted, EditTimeControl_CurrencySelectionChanged);
            int newValue = Convert.ToInt32(currentValue);
            // The value is read as minutes unless fromSeconds is set. The largest unit that holds
            // the value as a whole number is chosen, e.g. 90 minutes shows as 90 mins.
            string currency = GetConcatonatedTimeString(currentValue, out newValue, fromSeconds);

            List<string> timeFrames = new List<string>();
            // Copied so that removing units for this editor leaves the shared default list intact.
            this._defaultTimeFrames.ForEach(s => timeFrames.Add(s));
            if (!showDays)
                timeFrames.Remove("days");
            if (!showSeconds)
                timeFrames.Remove("secs");

            foreach (string frame in timeFrames)
                nvc.AddCurrencyAndTypeToDictionary(frame, default(CurrencyType));

            nvc.SelectNewCurrency(currency);
            // Recorded so EditTimeControl_CurrencySelectionChanged knows which unit the typed
            // number is in.
            _selectedTimeFrame = currency;

            nvc.IsApproxomateValue = false;
            nvc.IncrementSize = 1;
            nvc.Value = newValue;
            nvc.SelectAllText();
            nvc.CurrencySelectionChanged += EditTimeControl_CurrencySelectionChanged;
            nvc.NewValueAccepted += EditTimeControl_NewValueAccepted;
        }

        /// <summary>
        /// The callback ignores null or zero and moves the slider to the typed value.
        /// Convert.ToInt32 rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        protected void EditLabelControlWithDefaultCallBack(Label lbl, swSlider sld)
        {
            Func<decimal?, Task> callBack = (newValue) =>
            {
                if (newValue == null)
                    return Task.CompletedTask;

                if (newValue.Value == 0)
                    return Task.CompletedTask;

                sld.OverrideMaxToSetValue(Convert.ToInt32(newValue.Value));

                return Task.CompletedTask;
            };

            EditLabelControl(lbl, sld.Value, callBack);
        }

        /// <summary>
        /// The callback treats the typed value as a clip size and sets the slider to the number of
        /// orders it implies, e.g. a quantity of 10 with a clip of 2.5 gives 4. The zero checks
        /// keep the division from failing.
        /// </summary>
        protected void EditQuantityLabelControlWithDefaultCallBack(Label lbl, swSlider sld)
        {
            Func<decimal?, Task> callBack = (newValue) =>
            {
                if (newValue == null)
                    return Task.CompletedTask;

                if (newValue.Value == 0)
                    return Task.CompletedTask;

                // A missing quantity becomes 0 and is then ignored.
                var qty = _tradeHelper.GetQtyToTrade().GetValueOrDefault();

                if (qty == 0)
                    return Task.CompletedTask;

                int newMaxValue = Convert.ToInt32(qty / newValue.Value);
                sld.OverrideMaxToSetValue(newMaxValue);

                return Task.CompletedTask;
            };

            EditQuantityLabelControlWithDefaultClipSize(lbl, callBack);
        }

        /// <summary>
        /// Returns the unit label and, through convertedValue, the number shown in that unit, e.g.
        /// 1440 minutes gives 1 "days" and 0.5 minutes gives 30 "secs".
        /// </summary>
        private string GetConcatonatedTimeString(decimal currentValue, out int convertedValue, bool fromSeconds = false)
        {
            double newValue = Convert.ToDouble(currentValue);
            convertedValue = Convert.ToInt32(currentValue);
            TimeSpan boxTimespan = new TimeSpan();

            if (fromSeconds)
                boxTimespan = TimeSpan.FromSeconds(newValue);
            else
                boxTimespan = TimeSpan.FromMinutes(newValue);

            // Units are tried from largest to smallest and used only when the value is a whole
            // number of them, e.g. 1500 seconds shows as 25 mins and 90 seconds as 90 secs.
            if (boxTimespan.TotalDays >= 1 && boxTimespan.TotalDays % 1 == 0)
            {
                convertedValue = Convert.ToInt32(boxTimespan.TotalDays);
                return "days";
            }
            else if (boxTimespan.TotalHours >= 1 && boxTimespan.TotalHours % 1 == 0)
            {
                convertedValue = Convert.ToInt32(boxTimespan.TotalHours);
                return "hrs";
            }
            else if (boxTimespan.TotalMinutes >= 1 && boxTimespan.TotalMinutes % 1 == 0)
            {
                convertedValue = Convert.ToInt32(boxTimespan.TotalMinutes);
                return "mins";
            }
            else
            {
                // Anything else shows rounded seconds.
                convertedValue = Convert.ToInt32(boxTimespan.TotalSeconds);
                return "secs";
            }
        }

        /// <summary>
        /// Converts the accepted value back to the instrument's default quantity currency,
        /// reversing the conversion in SetOrderSizeLabelText, then calls the callback and closes
        /// the editor. When no conversion returns a value the typed number is passed through
        /// unchanged. If anything throws, the error is logged and the editor stays open.
        /// </summary>
        private async Task EditQuantityControl_NewValueAccepted(object? source, NumericValueEventArgs e)
        {
            try
            {
                if (!(source is NumericValueControl nvc))
                    return;

                // The tag carries the callback that receives the accepted value.
                if (!EditControlHasCorrectTag(nvc, out EditControlHelper helper))
                    return;

                if (_selectedInstrument == null)
                    return;

                decimal? newValue = nvc.Value;
                string selectedCurrency = nvc.SelectedCurrency;

                if (selectedCurrency != _selectedInstrument.GetDefaultQuantityCurrency())
                {
                    string from = _selectedInstrument.GetDefaultQuantityCurrency();

                    // For contracts the entered amount is divided by the multiplier and converted
                    // into the multiplier currency; a missing multiplier counts as 1.
                    if (_selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.Contracts)
                    {
                        from = _selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.Contracts ? _selectedInstrument.GetMultiplierCurrency() : _selectedInstrument.GetDefaultQuantityCurrency();
                        var contractMultiplier = _selectedInstrument.Multiplier ?? 1;
                        newValue = newValue / contractMultiplier;
                    }

                    CurrencyConversion convertedValue = await WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(selectedCurrency, from, newValue, _selectedInstrument.ExchangeName, _selectedInstrument.ExchangeSite);
                    if (convertedValue.ReturnedValue != null)
                    {
                        newValue = convertedValue.ReturnedValue.Value;
                    }
                    else if (_selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.BaseCurrency)
                    {
                        // Fallback for base-currency instruments: the value is divided by the
                        // price before the quote-currency conversion; a null price yields a null
                        // value.
                        var midPrice = _tradeHelper.GetPriceForValidation();

                        var valueOfOrder = newValue / midPrice;

                        CurrencyConversion convertedValue2 = await WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(selectedCurrency, _selectedInstrument.QuoteCurrency, valueOfOrder, _selectedInstrument.ExchangeName, _selectedInstrument.ExchangeSite);
                        if (convertedValue2.ReturnedValue != null)
                        {
                            newValue = convertedValue2.ReturnedValue.Value;
                        }
                    }
                }

                await helper.CallBack(newValue);

                CloseNumericValueControl(nvc);
            }
            catch (Exception exc)
            {
                await WinFormsServiceProvider.Logger.Error_UI(exc, nameof(EditQuantityControl_NewValueAccepted));
            }
        }

        /// <summary>
        /// Turns the number in the chosen unit into minutes for the callback, e.g. 2 hrs gives 120.
        /// An unrecognised unit leaves a zero span and sends 0.
        /// </summary>
        private async Task EditTimeControl_NewValueAccepted(object? source, NumericValueEventArgs e)
        {
            try
            {
                if (!(source is NumericValueControl nvc))
                    return;

                if (!EditControlHasCorrectTag(nvc, out EditControlHelper helper))
                    return;

                TimeSpan boxTimespan = new TimeSpan();
                var newValue = Decimal.ToDouble(nvc.Value);

                if (nvc.SelectedCurrency == "secs")
                    boxTimespan = TimeSpan.FromSeconds(newValue);
                else if (nvc.SelectedCurrency == "mins")
                    boxTimespan = TimeSpan.FromMinutes(newValue);
                else if (nvc.SelectedCurrency == "hrs")
                    boxTimespan = TimeSpan.FromHours(newValue);
                else if (nvc.SelectedCurrency == "days")
                    boxTimespan = TimeSpan.FromDays(newValue);

                decimal minutes = (decimal)boxTimespan.TotalMinutes;

                await helper.CallBack(minutes);

                CloseNumericValueControl(nvc);
            }
            catch (Exception exc)
            {
                await WinFormsServiceProvider.Logger.Error_UI(exc, nameof(EditTimeControl_NewValueAccepted));
            }
        }

        /// <summary>
        /// Recomputes the increment and shows the stored clip size for the newly chosen currency;
        /// any other currency keeps the typed value. Exceptions, including ones from logging, are
        /// caught here because an async void handler cannot pass them to a caller.
        /// </summary>
        private async void EditQuantityControl_CurrencySelectionChanged(object? sender, EventArgs e)
        {
            try
            {
                if (!(sender is NumericValueControl nvc))
                    return;

                decimal increment;
                SetQuantityIncrementSize(nvc, out increment);

                if (_selectedInstrument == null)
                    return;

                // The instrument's default currency shows the stored clip size; the user's base
                // currency shows the converted one, or 0 when none was computed.
                if (nvc.SelectedCurrency == _selectedInstrument.GetDefaultQuantityCurrency())
                {
                    nvc.Value = _clipSize.RoundToNearestValue(increment);
                }
                else if (nvc.SelectedCurrency == UserSettings.Instance.UserBaseCurrency)
                {
                    nvc.Value = (_clipSizeInUserCurrency ?? 0).RoundToNearestValue(increment);
                }
            }
            catch (Exception exc)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exc, nameof(EditQuantityControl_CurrencySelectionChanged));
                }
                catch (Exception) { /* ignore */ }
            }
        }

        /// <summary>
        /// Reinterprets the typed number in the previous unit and expresses it in the new one,
        /// rounded down, e.g. 90 mins switched to hrs gives 1.5, shown as 1. Choosing the same unit
        /// or an empty one changes nothing.
        /// </summary>
        private async void EditTimeControl_CurrencySelectionChanged(object? sender, EventArgs e)
        {
            try
            {
                if (!(sender is NumericValueControl nvc))
                    return;

                string currency = nvc.SelectedCurrency;

                if (currency == "")
                    return;

                if (_selectedTimeFrame == currency)
                    return;

                TimeSpan boxTimespan = new TimeSpan();
                int newValue = Convert.ToInt32(nvc.CurrentTextBoxValue);

                if (_selectedTimeFrame == "days")
                    boxTimespan = TimeSpan.FromDays(newValue);
                else if (_selectedTimeFrame == "hrs")
                    boxTimespan = TimeSpan.FromHours(newValue);
                else if (_selectedTimeFrame == "mins")
                    boxTimespan = TimeSpan.FromMinutes(newValue);
                else if (_selectedTimeFrame == "secs")
                    boxTimespan = TimeSpan.FromSeconds(newValue);

                double convertedValue = 0;

                if (currency == "days")
                    convertedValue = boxTimespan.TotalDays;
                else if (currency == "hrs")
                    convertedValue = boxTimespan.TotalHours;
                else if (currency == "mins")
                    convertedValue = boxTimespan.TotalMinutes;
                else if (currency == "secs")
                    convertedValue = boxTimespan.TotalSeconds;

                // Updated before the value is written, so the next switch converts from the new
                // unit.
                _selectedTimeFrame = currency;

                nvc.Value = Convert.ToDecimal(Math.Floor(convertedValue));
            }
            catch (Exception exc)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exc, nameof(EditTimeControl_CurrencySelectionChanged));
                }
                catch (Exception) { /* ignore */ }
            }
        }
    }
}
