/*
 * Builds the ticket for a percentage-of-volume execution algo and turns its controls into
 * POVParams and back. The sliders hold whole numbers. Participation rate is stored in hundredths
 * of a percent, so a value of 10 means 0.1% and 2500 means 25%. The interval is stored in seconds,
 * from 5 to 600. ConstructExecutionAlgoParameters reads the controls and validates them into a
 * POVParams. SetTradeAction works the other way, loading an existing POVParams back into the same
 * controls. SelectNewInstrument clears the price inputs whenever the instrument changes. The
 * constructor subscribes to ThemeColors.ThemeChanged, and Dispose in the designer part removes
 * that subscription.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.UIModels;
using MITEVEX.Utilities;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.Theming;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.ServiceProviders;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public partial class ucPOV : ucAlgoControlBase, IAlgoTrading
    {
        /// <summary>
        /// The percentage-of-volume ticket has no single order price, so it always reports null.
        /// </summary>
        public decimal? Price => null;

        /// <summary>
        /// A checked toggle only counts while it is also enabled, so a disabled toggle yields false
        /// even if it was left checked.
        /// </summary>
        public bool ReduceOnly => tglReduceOnly.Enabled && tglReduceOnly.Checked;

        public bool HasOwnTradingButtons => false;

        public ExecutionAlgoName AlgoName => ExecutionAlgoName.POV;

        /// <summary>
        /// InitializeComponent must run first because every later step touches designer-created
        /// controls. Each info label's Tag is set to the parameter name it describes before
        /// SetInfoLabels walks both tables, so the tags are already in place during that pass.
        /// </summary>
        public ucPOV()
        {
            InitializeComponent();
            CreateDefaultParameters(AlgoName);
            SetUpAlgoParameters();
            this.lblInfoParticipationRate.Tag = "ParticipationRate";
            this.lblInfoInterval.Tag = "IntervalInSeconds";
            this.lblInfoTimeRandomness.Tag = "TimeVariability";
            this.lblInfoOrderType.Tag = "OrderType";
            this.lblInfoMaxSlippage.Tag = "MaxSlippage";
            this.lblInfoPriceLimit.Tag = "LimitPrice";
            this.lblInfoWouldFill.Tag = "WouldFillPrice";
            this.lblReduceOnly.Tag = "ReduceOnly";
            ToolTip toolTip = CreateNewInfoToolTip();
            SetInfoLabels(tpnlPOV.Controls, toolTip);
            SetInfoLabels(tpnlOptions.Controls, toolTip);
            SetControlHeight();

            SetColors();

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// This runs at construction and again on every theme change. It overrides the bold 9pt
        /// font that the designer gives btnOptions with Semibold 8pt.
        /// </summary>
        private void SetColors()
        {
            SetTablePanelColors(tpnlPOV.Controls);
            SetTablePanelColors(tpnlOptions.Controls);
            btnOptions.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        }

        /// <summary>
        /// This is an async void event handler, so any exception is logged here rather than
        /// escaping. A failure while logging is swallowed as well. The other UI handlers in this
        /// class follow the same pattern.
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
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Returns false with errorMessage set and prms left null at the first failed check. On
        /// success prms holds the filled POVParams and errorMessage is empty.
        /// </summary>
        public bool ConstructExecutionAlgoParameters(OrderSide side, out ExecutionAlgoParameters prms, out string errorMessage)
        {
            prms = null;
            POVParams povParams = new POVParams();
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
            decimal? quantityToTrade = GetQuantityToTradeFromOrderSide(side);
            if (quantityToTrade.HasValue == false)
            {
                errorMessage = "Could not get quantity to trade";
                return false;
            }
            povParams.TotalOrderQuantity = quantityToTrade.Value;
            // This converts hundredths of a percent to a fraction. For example, a slider value of
            // 250 gives 0.025, which is 2.5%.
            povParams.ParticipationRate = sldParticipationRate.Value / 10000M;
            povParams.IntervalInSeconds = sldInterval.Value;
            AlgoOrderType algoOrderType;
            POVOrderTypes orderType;

            if (tglPriceLimit.Checked)
            {
                // A price of zero is rejected just like an empty text box, so an enabled limit
                // price must be nonzero.
                if (nvcPriceLimit.CurrentTextBoxValue == null || nvcPriceLimit.CurrentTextBoxValue == 0)
                {
                    errorMessage = "Price limit is checked but not set";
                    return false;
                }
                povParams.LimitPrice = nvcPriceLimit.CurrentTextBoxValue;
            }
            if (tglWouldFill.Checked)
            {
                if (nvcWouldFill.CurrentTextBoxValue == null || nvcWouldFill.CurrentTextBoxValue == 0)
                {
                    errorMessage = "Would fill price is checked but not set";
                    return false;
                }
                povParams.WouldFillPrice = nvcWouldFill.CurrentTextBoxValue;
            }
            povParams.ReduceOnly = ReduceOnly;
            var selectedOrderType = cmbOrderType.SelectedItem;
            if (selectedOrderType is AlgoOrderType algoOrderTypeSelected)
            {
                algoOrderType = algoOrderTypeSelected;
            }
            else
            {
                errorMessage = "Selected order type cannot be determined";
                return false;
            }
            // Taker maps to Market, Maker to Limit and Mix to Mix. Any other enum value falls back
            // to Market.
            orderType = POVOrderTypes.Market;
            if (algoOrderType == AlgoOrderType.Taker)
                orderType = POVOrderTypes.Market;
            else if (algoOrderType == AlgoOrderType.Maker)
                orderType = POVOrderTypes.Limit;
            else if (algoOrderType == AlgoOrderType.Mix)
                orderType = POVOrderTypes.Mix;
            povParams.OrderType = orderType;
            // Slippage is sent only for non-Limit orders, which matches the combo being disabled
            // for Maker. The "Any" entry is never a key in _maxSlippages, so choosing it leaves
            // MaxSlippage unset.
            if (orderType != POVOrderTypes.Limit)
            {
                if (cmbMaxSlippage.SelectedItem is string maxSlippage &&
                _maxSlippages.TryGetValue(maxSlippage, out decimal maxSlippageDec))
                {
                    povParams.MaxSlippage = maxSlippageDec;
                }
            }

            // This reuses the selectedOrderType variable to hold the time randomness selection.
            selectedOrderType = cmbTimeRandomness.SelectedItem;
            RandomnessLevel randomnessLevel;
            if (selectedOrderType is RandomnessLevel randLevel)
            {
                randomnessLevel = randLevel;
            }
            else
            {
                errorMessage = "Could not determine time randomness level";
                return false;
            }
            povParams.TimeVariability = GetVariabilityFromRandomnessLevel(randomnessLevel);
            povParams.Notes = _notesForCloneAndEdit;
            prms = povParams;
            return true;
        }

        /// <summary>
        /// Every value of each enum is offered. The defaults are Taker and no randomness, and the
        /// slippage list defaults to "Any".
        /// </summary>
        private void SetUpAlgoParameters()
        {
            foreach (AlgoOrderType algoOrderType in Enum.GetValues(typeof(AlgoOrderType)))
            {
                cmbOrderType.Add(algoOrderType);
            }
            cmbOrderType.SelectItem(AlgoOrderType.Taker);

            foreach (RandomnessLevel level in Enum.GetValues(typeof(RandomnessLevel)))
            {
                cmbTimeRandomness.Add(level);
            }
            cmbTimeRandomness.SelectItem(RandomnessLevel.None);

            PopulateMaxSlippageComboBox();
        }

        private async void sldParticipationRate_ValueChanged(object sender, SliderEventArgs e)
        {
            try
            {
                // For example, a slider value of 250 is shown as "2.5%".
                this.lblParticipationRate.Text = $"{(Convert.ToDecimal(sldParticipationRate.Value) / 100)}%";
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(sldParticipationRate_ValueChanged));
                }
                catch (Exception) { }
            }
        }

        private async void sldInterval_ValueChanged(object sender, SliderEventArgs e)
        {
            try
            {
                // The slider value is in seconds and is formatted here as a time string.
                lblInterval.Text = GetTimeStringFromSpan(TimeSpan.FromSeconds(sldInterval.Value));
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(sldInterval_ValueChanged));
                }
                catch (Exception) { }
            }
        }

        private async void btnOptions_Click(object sender, EventArgs e)
        {
            try
            {
                // The height is recalculated after the click; btnOptions is linked to tpnlOptions
                // as its HideableControl.
                SetControlHeight();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnOptions_Click));
                }
                catch (Exception) { }
            }
        }

        private async void tglPriceLimit_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The price box is editable only while its toggle is on.
                // ConstructExecutionAlgoParameters reads the price only when the toggle is on.
                nvcPriceLimit.Enabled = tglPriceLimit.Checked;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(tglPriceLimit_CheckedChanged));
                }
                catch (Exception) { }
            }
        }

        private async void tglWouldFill_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                this.nvcWouldFill.Enabled = tglWouldFill.Checked;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(tglWouldFill_CheckedChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Any selection that is not an AlgoOrderType is ignored and leaves the slippage controls
        /// as they were.
        /// </summary>
        private async void cmbOrderType_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                AlgoOrderType algoOrderType;
                var selectedOrderType = cmbOrderType.SelectedItem;
                if (selectedOrderType is AlgoOrderType algoOrderTypeSelected)
                {
                    algoOrderType = algoOrderTypeSelected;
                }
                else
                {
                    return;
                }
                // A Maker order maps to POVOrderTypes.Limit, which never sends slippage, so the
                // slippage combo and its label are greyed out.
                bool isEnabled = algoOrderType != AlgoOrderType.Maker;
                cmbMaxSlippage.Enabled = isEnabled;
                this.lblInfoMaxSlippage.ForeColor = isEnabled ? ThemeColors.LBL_DMAPlainText : ThemeColors.DisabledGray;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(cmbOrderType_SelectedItemChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The price inputs and their toggles are cleared even when the new instrument is null.
        /// Clearing the toggles fires their CheckedChanged handlers, which disable the price boxes.
        /// Step sizes and the reduce-only toggle are updated only for a non-null instrument.
        /// </summary>
        public override async System.Threading.Tasks.Task SelectNewInstrument(SWInstrument_Display instrument)
        {
            if (!MustSelectNewInstrument(instrument))
                return;

            _selectedInstrument = instrument;
            ResetNumericValueControl(nvcPriceLimit);
            tglPriceLimit.Checked = false;

            ResetNumericValueControl(nvcWouldFill);
            tglWouldFill.Checked = false;

            if (instrument == null)
                return;

            // A missing PriceStepSize falls back to a step of 1.
            nvcPriceLimit.IncrementSize = instrument.PriceStepSize == null ? 1 : instrument.PriceStepSize.Value;
            nvcWouldFill.IncrementSize = instrument.PriceStepSize == null ? 1 : instrument.PriceStepSize.Value;

            SetReduceOnlyToggleOnInstrumentChange(AlgoName, tglReduceOnly);
        }

        public string GetInfoMessage()
        {
            return WinFormsServiceProvider.ExecutionAlgoHelper.GetAlgoDescription(AlgoName);
        }

        public Task SetQuantityPriceOnOrderBookClicked(OrderBookEntryEventArgs orderBookArgs)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each setting is stored as a fraction and keyed by its percent text, so 0.005 is keyed as
        /// 0.5 formatted by ToNiceNumber plus "%". If two options format to the same text, TryAdd
        /// keeps the first one. "Any" is added last, and SelectLastItem makes it the default after
        /// each rebuild.
        /// </summary>
        private void PopulateMaxSlippageComboBox()
        {
            _maxSlippages = new Dictionary<string, decimal>();

            foreach (decimal slippageOption in UserSettings.Instance.MaxSlippageOptions)
            {
                _maxSlippages.TryAdd($"{((decimal?)(slippageOption * 100)).ToNiceNumber()}%", slippageOption);
            }

            cmbMaxSlippage.Clear();
            foreach (string maxSlippage in _maxSlippages.Keys)
            {
                cmbMaxSlippage.Add(maxSlippage);
            }
            cmbMaxSlippage.Add("Any");
            cmbMaxSlippage.SelectLastItem();
        }

        /// <summary>
        /// Rebuilding the list resets the selection to "Any", discarding any earlier choice.
        /// </summary>
        public void UpdateUserSettings()
        {
            PopulateMaxSlippageComboBox();
        }

        /// <summary>
        /// The update is skipped during disposal. Otherwise the two price controls are refreshed
        /// one after the other.
        /// </summary>
        public async Task UpdateBBO()
        {
            if (Disposing)
                return;

            await UpdateBBO(nvcPriceLimit);
            await UpdateBBO(nvcWouldFill);
        }

        public Task UpdateExchangeQuantity()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Anything other than an AlgoTradeAction for POV carrying POVParams is ignored without
        /// changing the controls.
        /// </summary>
        public async Task SetTradeAction(TradeAction tradeAction)
        {
            if (!(tradeAction is AlgoTradeAction algoTradeAction))
                return;

            if (algoTradeAction.AlgoName != ExecutionAlgoName.POV)
                return;

            if (!(algoTradeAction.Parameters is POVParams parameters))
                return;

            // This converts the fraction back to a percent for SetParticipationRate. For example,
            // 0.025 becomes 2.5, which sets the slider to 250.
            await SetParticipationRate(parameters.ParticipationRate * 100);
            TimeSpan timeSpan = TimeSpan.FromSeconds(parameters.IntervalInSeconds);
            // UpdateInterval expects minutes, so 90 seconds is passed as 1.5 and turned back into
            // 90.
            await UpdateInterval((decimal)timeSpan.TotalMinutes);

            cmbTimeRandomness.SelectedItem = GetRandomnessLevel(parameters.TimeVariability);

            // This starts as Taker, so an unrecognised POVOrderTypes value loads as Taker.
            AlgoOrderType algoOrderType = AlgoOrderType.Taker;
            switch (parameters.OrderType)
            {
                case POVOrderTypes.Market:
                    algoOrderType = AlgoOrderType.Taker;
                    break;
                case POVOrderTypes.Limit:
                    algoOrderType = AlgoOrderType.Maker;
                    break;
                case POVOrderTypes.Mix:
                    algoOrderType = AlgoOrderType.Mix;
                    break;
            }
            cmbOrderType.SelectedItem = algoOrderType;

            cmbMaxSlippage.SelectedItem = GetMaxSlippageString(parameters.MaxSlippage);

            if (parameters.LimitPrice.HasValue)
            {
                // Checking the toggle first enables the price box through its handler, and then
                // the stored limit price is written into it.
                tglPriceLimit.Checked = true;
                nvcPriceLimit.Value = parameters.LimitPrice.Value;
            }
            else
            {
                tglPriceLimit.Checked = false;
                nvcPriceLimit.ClearTextBox();
            }

            if (parameters.WouldFillPrice.HasValue)
            {
                tglWouldFill.Checked = true;
                nvcWouldFill.Value = parameters.WouldFillPrice.Value;
            }
            else
            {
                tglWouldFill.Checked = false;
                nvcWouldFill.ClearTextBox();
            }

            _notesForCloneAndEdit = parameters.Notes;
            // Reduce-only is forced on for any order that closes a long or short position, even if
            // the stored flag is false.
            tglReduceOnly.Checked = parameters.ReduceOnly ||
                parameters.OrderSide == OrderSide.CloseLong ||
                parameters.OrderSide == OrderSide.CloseShort;
        }

        public void TrySetReduceOnly(bool reduceOnly)
        {
            // The toggle is checked only when both the request and
            // ExecutionAlgoHelper.ReduceOnlySupportedForAlgo for the current instrument allow it.
            tglReduceOnly.Checked = reduceOnly && WinFormsServiceProvider.ExecutionAlgoHelper.ReduceOnlySupportedForAlgo(AlgoName, _selectedInstrument);
        }

        private async void lblParticipationRate_Click(object sender, EventArgs e)
        {
            try
            {
                // The current rate is passed as a percent, for example 2.5 for a slider value of
                // 250. SetParticipationRate receives the edited percent.
                EditLabelControl(lblParticipationRate, (Convert.ToDecimal(sldParticipationRate.Value) / 100), SetParticipationRate, true, false);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(lblParticipationRate_Click));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The input is a percent that is scaled to the slider's hundredths, so 1.25 gives 125. A
        /// null or zero input is ignored and leaves the slider unchanged.
        /// </summary>
        private Task SetParticipationRate(decimal? participationRate)
        {
            if (participationRate == null)
                return Task.CompletedTask;

            if (participationRate == 0)
                return Task.CompletedTask;

            // Convert.ToInt32 rounds decimals to the nearest integer, sending a tie to the even
            // neighbour, so any finer precision is lost.
            sldParticipationRate.OverrideMaxToSetValue(Convert.ToInt32(participationRate * 100));

            return Task.CompletedTask;
        }

        private async void lblInterval_Click(object sender, EventArgs e)
        {
            try
            {
                // The current value is passed in seconds, while UpdateInterval reads its argument
                // as minutes.
                EditTimeLabelControl(lblInterval, sldInterval.Value, UpdateInterval, true, true, true);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(lblInterval_Click));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The input is in minutes and is converted to whole seconds; for example, 2.5 gives 150. A
        /// null or zero input is ignored.
        /// </summary>
        private Task UpdateInterval(decimal? newValue)
        {
            if (newValue == null)
                return Task.CompletedTask;

            if (newValue == 0)
                return Task.CompletedTask;

            int test = Convert.ToInt32(newValue.Value * 60);
            sldInterval.OverrideMaxToSetValue(test);

            return Task.CompletedTask;
        }
    }
}
