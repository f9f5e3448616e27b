/*
 * A WinForms control for setting up a time-slice execution algo. The user picks a total timespan
 * and a number of clips on two sliders, and can open an options panel for order type, max
 * slippage, size and interval randomness, a price limit and reduce-only. Each slider change goes
 * through SetOrderSizeAndInterval, which refreshes the derived interval label and the per-clip
 * size label. ConstructExecutionAlgoParameters reads the controls into a TimeSliceParams, and
 * SetTradeAction copies a saved TimeSliceParams back into the controls. Both depend on the shared
 * _selectedInstrument and _tradeHelper fields, which stay unset until an instrument arrives
 * through SelectNewInstrument.
 */
using Newtonsoft.Json;
using Sandwich.CustomControls;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.ServiceProviders;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.UIModels;
using static Sandwich.Theming.ThemeColors;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public partial class ucTimeSlice : ucAlgoControlBase, IAlgoTrading
    {
        public bool HasOwnTradingButtons => false;
        public decimal? Price => null;
        public ExecutionAlgoName AlgoName => ExecutionAlgoName.TimeSlice;

        /// <summary>
        /// The dropdowns exist only after InitializeComponent, so SetUpAlgoParameters has to come
        /// after it. Each info label's Tag is set to the name of its TimeSliceParams property
        /// before SetInfoLabels walks both panels, and every label in both panels shares one
        /// tooltip.
        /// </summary>
        public ucTimeSlice()
        {
            InitializeComponent();
            CreateDefaultParameters(AlgoName);
            SetUpAlgoParameters();

            lblInfoTimespan.Tag = nameof(TimeSliceParams.TotalTimeSpanInSeconds);
            lblInfoNumClips.Tag = nameof(TimeSliceParams.NumberOfClips);
            lblInfoClipSize.Tag = nameof(TimeSliceParams.IndividualOrderQuantity);
            lblInfoTimeInterval.Tag = nameof(TimeSliceParams.TimeIntervalInSeconds);
            lblInfoIntervalRandomness.Tag = nameof(TimeSliceParams.TimeVariability);
            lblInfoSizeRandomness.Tag = nameof(TimeSliceParams.SizeVariability);
            lblInfoOrderType.Tag = nameof(TimeSliceParams.OrderType);
            lblInfoMaxSlippage.Tag = nameof(TimeSliceParams.MaxSlippage);
            lblInfoPriceLimit.Tag = nameof(TimeSliceParams.LimitPrice);
            lblReduceOnly.Tag = nameof(TimeSliceParams.ReduceOnly);
            var tt = CreateNewInfoToolTip();
            SetInfoLabels(tpnlTimeSlice.Controls, tt);
            SetInfoLabels(tpnlOptions.Controls, tt);

            SetControlHeight();

            SetColors();
            // This subscription is matched by the unsubscribe in Dispose(true).
            Theming.ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        private void SetColors()
        {
            SetTablePanelColors(tpnlTimeSlice.Controls);
            SetTablePanelColors(tpnlOptions.Controls);
        }

        /// <summary>
        /// Exceptions are logged here rather than passed back to whatever raised the theme change.
        /// </summary>
        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// Once the instrument is accepted, the price limit is cleared and its toggle unchecked,
        /// even when the new instrument is null. Only a non-null instrument sets the increment
        /// (PriceStepSize, or 1 when it has none) and updates the reduce-only toggle.
        /// </summary>
        public override async Task SelectNewInstrument(Sandwich.Forms.SWInstrument_Display selectedInstrument)
        {
            if (!MustSelectNewInstrument(selectedInstrument))
            {
                return;
            }

            _selectedInstrument = selectedInstrument;

            ResetNumericValueControl(nvcPriceLimit);
            tglPriceLimit.Checked = false;
            if (selectedInstrument == null)
            {
                return;
            }
            nvcPriceLimit.IncrementSize = selectedInstrument.PriceStepSize ?? 1m;

            SetReduceOnlyToggleOnInstrumentChange(AlgoName, tglReduceOnly);
        }

        /// <summary>
        /// Runs its checks in order and stops at the first one that fails, returning false with a
        /// message and with prms still null. prms is assigned only after every check passes.
        /// </summary>
        public bool ConstructExecutionAlgoParameters(OrderSide side, out ExecutionAlgoParameters prms, out string errorMessage)
        {
            prms = null;
            var p = new TimeSliceParams();
            errorMessage = "";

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

            var qtyToTrade = GetQuantityToTradeFromOrderSide(side);
            if (qtyToTrade == null)
            {
                errorMessage = "Could not get quantity to trade";
                return false;
            }
            p.TotalOrderQuantity = qtyToTrade.Value;

            // The slider value is in seconds and passes through unchanged, e.g. 300 gives 300.
            var timeSpan = TimeSpan.FromSeconds(sldTotalTimespan.Value);
            p.TotalTimeSpanInSeconds = Convert.ToInt32(timeSpan.TotalSeconds);

            if (tglPriceLimit.Checked)
            {
                // A price limit of zero counts the same as an empty box.
                if (!nvcPriceLimit.CurrentTextBoxValue.HasValue || nvcPriceLimit.CurrentTextBoxValue.Value == 0)
                {
                    errorMessage = "Price limit is checked but not set";
                    return false;
                }
                p.LimitPrice = nvcPriceLimit.CurrentTextBoxValue;
            }

            p.ReduceOnly = ReduceOnly;

            object item = cmbOrderType.SelectedItem;
            AlgoOrderType orderType;
            if (item is AlgoOrderType type)
            {
                orderType = type;
            }
            else
            {
                errorMessage = "Could not be determine algo order type";
                return false;
            }

            // The mapping is Taker to Market, Maker to Limit and Mix to Mix. Any other
            // AlgoOrderType value keeps the Market default.
            TimeSliceOrderTypes timeSliceOrderType = TimeSliceOrderTypes.Market;
            if (orderType == AlgoOrderType.Taker)
            {
                timeSliceOrderType = TimeSliceOrderTypes.Market;
            }
            else if (orderType == AlgoOrderType.Maker)
            {
                timeSliceOrderType = TimeSliceOrderTypes.Limit;
            }
            else if (orderType == AlgoOrderType.Mix)
            {
                timeSliceOrderType = TimeSliceOrderTypes.Mix;
            }
            p.OrderType = timeSliceOrderType;

            p.OrderType = timeSliceOrderType;
            // Slippage is read only for Market and Mix. If the selected string is not a key in
            // _maxSlippages, MaxSlippage keeps whatever value new TimeSliceParams gave it.
            if (timeSliceOrderType != TimeSliceOrderTypes.Limit)
            {
                if (cmbMaxSlippage.SelectedItem is string item1)
                {
                    if (_maxSlippages.TryGetValue(item1, out decimal slippageValue))
                    {
                        p.MaxSlippage = slippageValue;
                    }
                }
            }
            
            // This is decimal division and is not rounded. For example, 10 units over 4 clips
            // gives 2.5 per clip.
            p.IndividualOrderQuantity = qtyToTrade.Value / sldNumOrders.Value;

            item = cmbSizeRandomness.SelectedItem;
            RandomnessLevel sizeRandomness;
            if (item is RandomnessLevel level1)
            {
                sizeRandomness = level1;
            }
            else
            {
                errorMessage = "Size randomness level could not be determined";
                return false;
            }
            p.SizeVariability = GetVariabilityFromRandomnessLevel(sizeRandomness);

            item = cmbTimeRandomness.SelectedItem;
            RandomnessLevel timeRandomness;
            if (item is RandomnessLevel level2)
            {
                timeRandomness = level2;
            }
            else
            {
                errorMessage = "Time randomness level could not be determined";
                return false;
            }
            p.TimeVariability = GetVariabilityFromRandomnessLevel(timeRandomness);

            prms = p;
            return true;
        }

        /// <summary>
        /// Fills the dropdowns from the AlgoOrderType and RandomnessLevel enums, plus the
        /// _maxSlippages keys. The defaults are Taker for order type and None for both randomness
        /// dropdowns. "Any" is added after the slippage keys, so SelectLastItem makes it the
        /// default slippage.
        /// </summary>
        private void SetUpAlgoParameters()
        {
            var algoTypes = Enum.GetValues(typeof(AlgoOrderType));
            foreach (var type in algoTypes)
            {
                cmbOrderType.Add(type);
            }
            cmbOrderType.SelectItem(AlgoOrderType.Taker);
            foreach (var slippage in _maxSlippages.Keys)
            {
                cmbMaxSlippage.Add(slippage);
            }
            cmbMaxSlippage.Add("Any");
            cmbMaxSlippage.SelectLastItem();

            var randomnessLevels = Enum.GetValues(typeof(RandomnessLevel));
            foreach (var level in randomnessLevels)
            {
                cmbTimeRandomness.Add(level);
                cmbSizeRandomness.Add(level);
            }
            cmbTimeRandomness.SelectItem(RandomnessLevel.None);
            cmbSizeRandomness.SelectItem(RandomnessLevel.None);
        }

        public string GetInfoMessage()
        {
            return WinFormsServiceProvider.ExecutionAlgoHelper.GetAlgoDescription(AlgoName);
        }

        /// <summary>
        /// nvcPriceLimit is enabled only while tglPriceLimit is checked, so a click in the order
        /// book sets the limit price only when the user has turned the price limit on.
        /// </summary>
        public async Task SetQuantityPriceOnOrderBookClicked(OrderBookEntryEventArgs orderBookArgs)
        {
            // If a price was clicked, and the price limit control is enabled, set price limit to that clicked in the order book
            if (orderBookArgs.PriceClicked && nvcPriceLimit.Enabled)
            {
                nvcPriceLimit.Value = orderBookArgs.Price;
            }
        }

        public void UpdateUserSettings()
        {
            // do nothing
        }

        /// <summary>
        /// Skipped while the control is being disposed, so the price box is not updated during
        /// teardown.
        /// </summary>
        public async Task UpdateBBO()
        {
            if (Disposing)
                return;
            await UpdateBBO(nvcPriceLimit);
        }

        /// <summary>
        /// Recomputes the labels from the current slider values after the exchange quantity
        /// changes.
        /// </summary>
        public async Task UpdateExchangeQuantity()
        {
            await SetOrderSizeAndInterval(sldTotalTimespan.Value, sldNumOrders.Value);
        }

        /// <summary>
        /// Returns without changes unless the action is an AlgoTradeAction for TimeSlice that
        /// carries TimeSliceParams. The timespan goes through minutes because SetTotalTimespan
        /// expects minutes: 900 s becomes 15 min, which SetTotalTimespan turns back into 900 s.
        /// </summary>
        public async Task SetTradeAction(TradeAction tradeAction)
        {
            var ta = tradeAction as AlgoTradeAction;
            if (ta == null)
            {
                return;
            }
            if (ta.AlgoName != ExecutionAlgoName.TimeSlice)
            {
                return;
            }
            var p = ta.Parameters as TimeSliceParams;
            if (p == null)
            {
                return;
            }

            var timeSpan = TimeSpan.FromSeconds(p.TotalTimeSpanInSeconds);
            SetTotalTimespan(Convert.ToDecimal(timeSpan.TotalMinutes));
            // NumberOfClips goes to the slider through OverrideMaxToSetValue.
            sldNumOrders.OverrideMaxToSetValue(p.NumberOfClips);

            cmbSizeRandomness.SelectedItem = GetRandomnessLevel(p.SizeVariability);
            cmbTimeRandomness.SelectedItem = GetRandomnessLevel(p.TimeVariability);

            // This is the reverse of the mapping in ConstructExecutionAlgoParameters. An
            // unrecognised TimeSliceOrderTypes value leaves Taker selected.
            AlgoOrderType algoOrderType = AlgoOrderType.Taker;
            switch (p.OrderType)
            {
                case TimeSliceOrderTypes.Market:
                    algoOrderType = AlgoOrderType.Taker;
                    break;
                case TimeSliceOrderTypes.Limit:
                    algoOrderType = AlgoOrderType.Maker;
                    break;
                case TimeSliceOrderTypes.Mix:
                    algoOrderType = AlgoOrderType.Mix;
                    break;
                default:
                    break;
            }
            cmbOrderType.SelectedItem = algoOrderType;
            
            cmbMaxSlippage.SelectedItem = GetMaxSlippageString(p.MaxSlippage);
            
            // When the saved action has no limit price, the toggle is unchecked and the box
            // cleared, so a price from an earlier action does not carry over.
            if (p.LimitPrice.HasValue)
            {
                tglPriceLimit.Checked = true;
                nvcPriceLimit.Value = p.LimitPrice.Value; 
            }
            else
            {
                tglPriceLimit.Checked = false;
                nvcPriceLimit.ClearTextBox();
            }

            tglReduceOnly.Checked = p.ReduceOnly;
        }

        /// <summary>
        /// Reduce-only counts only when the toggle is both enabled and checked; a checked toggle
        /// that is disabled gives false.
        /// </summary>
        public bool ReduceOnly => tglReduceOnly.Enabled && tglReduceOnly.Checked;

        public void TrySetReduceOnly(bool reduceOnly)
        {
            // The toggle is checked only when the caller asks for it and the helper reports
            // reduce-only support for this algo and instrument.
            tglReduceOnly.Checked = reduceOnly && WinFormsServiceProvider.ExecutionAlgoHelper.ReduceOnlySupportedForAlgo(AlgoName, _selectedInstrument);
        }

        /// <summary>
        /// The interval is the total ticks divided by the number of clips. For example, 300 s over
        /// 2 clips gives 150 s, and 43200 s over 100 clips gives 432 s. The interval label turns to
        /// the error colour at 250 ms or less.
        /// </summary>
        private async Task SetOrderSizeAndInterval(int totalTime, int numOrders)
        {
            lblNumOrders.Text = numOrders.ToString("N0");
            TimeSpan timeInterval = TimeSpan.FromTicks(TimeSpan.FromSeconds(totalTime).Ticks / numOrders);
            var intervalString = GetTimeStringFromSpan(timeInterval);
            lblTimeInterval.Text = "≈" + intervalString;
            lblTimeInterval.ForeColor = timeInterval.TotalMilliseconds > 250 ? LBL_DMAPlainText : LBL_ErrorText;

            // The interval labels above are updated even without an instrument or trade helper;
            // only the size label needs them. A null quantity from the helper is treated as 0.
            if (_selectedInstrument == null) return;
            if (_tradeHelper == null) return;
            decimal qtyToTrade = _tradeHelper.GetQtyToTrade() ?? 0;

            await SetOrderSizeLabelText(lblOrderSize, qtyToTrade, numOrders);
        }

        /// <summary>
        /// Being async void, this handler must catch its own exceptions, since nothing awaits it to
        /// observe them.
        /// </summary>
        private async void sldTotalTimespan_ValueChanged(object sender, SliderEventArgs e)
        {
            try
            {
                var lblVal = TimeSpan.FromSeconds(e.Value);
                lblTotalTimespan.Text = GetTimeStringFromSpan(lblVal);
                await SetOrderSizeAndInterval(e.Value, sldNumOrders.Value);
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        private async void sldNumOrders_ValueChanged(object sender, SliderEventArgs e)
        {
            try
            {
                await SetOrderSizeAndInterval(sldTotalTimespan.Value, e.Value);
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        private void btnOptions_Click(object sender, EventArgs e)
        {
            try
            {
                // Recomputes the control height after the button changes the options panel.
                SetControlHeight();
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// Maker maps to Limit, for which ConstructExecutionAlgoParameters ignores slippage, so the
        /// slippage dropdown is disabled and its label greyed to match. A selection that is not an
        /// AlgoOrderType leaves both unchanged.
        /// </summary>
        private void cmbOrderType_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                AlgoOrderType algoOrderType;
                object item = cmbOrderType.SelectedItem;
                if (item is AlgoOrderType type)
                {
                    algoOrderType = type;
                }
                else
                {
                    return;
                }
                bool enabled = algoOrderType != AlgoOrderType.Maker;
                cmbMaxSlippage.Enabled = enabled;
                lblInfoMaxSlippage.ForeColor = enabled ? LBL_DMAPlainText : DisabledGray;
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// The price box follows the toggle; the designer starts it disabled to match the unchecked
        /// toggle.
        /// </summary>
        private void tglPriceLimit_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                nvcPriceLimit.Enabled = tglPriceLimit.Checked;
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// The input is in minutes, and null or zero is ignored. For example, 2 minutes gives 120
        /// s, which is below the 300 s minimum and goes through OverrideMinToSetValue. 30 minutes
        /// gives 1800 s, which goes through OverrideMaxToSetValue. Convert.ToInt32 rounds a
        /// fractional second count to the nearest whole number.
        /// </summary>
        private void SetTotalTimespan(decimal? newValue)
        {
            if (!newValue.HasValue)
                return;
            if (newValue.Value == 0)
                return;
            decimal inSeconds = newValue.Value * 60;
            int valueToSet = Convert.ToInt32(inSeconds);
            if (valueToSet < sldTotalTimespan.MinValue)
            {
                sldTotalTimespan.OverrideMinToSetValue(valueToSet);
            }
            else
            {
                sldTotalTimespan.OverrideMaxToSetValue(valueToSet);
            }
        }

        private void lblOrderSize_Click(object sender, EventArgs e)
        {
            try
            {
                // An edit to the order-size label is passed to sldNumOrders, so it changes the
                // clip count rather than a stored size.
                EditQuantityLabelControlWithDefaultCallBack(lblOrderSize, sldNumOrders);
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        private void lblNumOrders_Click(object sender, EventArgs e)
        {
            try
            {
                EditLabelControlWithDefaultCallBack(lblNumOrders, sldNumOrders);
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        private void lblTotalTimespan_Click(object sender, EventArgs e)
        {
            try
            {
                // The editor starts from the slider value in seconds. The callback applies the
                // edited value through SetTotalTimespan, which reads it as minutes, and returns a
                // completed task because that work is synchronous.
                EditTimeLabelControl(lblTotalTimespan, sldTotalTimespan.Value, v => { SetTotalTimespan(v); return Task.CompletedTask; }, true, true, true);
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error(ex);
            }
        }
    }
}
