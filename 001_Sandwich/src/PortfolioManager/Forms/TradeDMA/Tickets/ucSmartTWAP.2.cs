/*
 * Gathers SmartTWAP settings from the panel's controls and turns them into a SmartTWAPParams in
 * ConstructExecutionAlgoParameters. SetTradeAction does the reverse and loads an existing
 * parameter set back into the controls. The time and deviation sliders also drive the
 * ucSmartTWAPVisual1 preview, which gets its quantity from _tradeHelper in UpdateExchangeQuantity.
 * The UI holds the timespan in minutes and the deviation in whole percent, while the parameters
 * hold seconds and a fraction. _selectedInstrument and _tradeHelper must be set before parameters
 * can be built.
 */
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.Theming;
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public partial class ucSmartTWAP : ucAlgoControlBase, IAlgoTrading, ITradingBase, IDMASelection
    {
        #region IAlgoTrading Members

        /// <summary>
        /// A price that the algo uses
        /// </summary>
        public decimal? Price
        {
            get
            {
                // Returns null: any limit price is carried inside the parameters that
                // ConstructExecutionAlgoParameters builds.
                return null;
            }
        }

        public bool HasOwnTradingButtons
        {
            get
            {
                return false;
            }
        }

        public ExecutionAlgoName AlgoName
        {
            get
            {
                return ExecutionAlgoName.SmartTWAP;
            }
        }

        public ucSmartTWAP()
        {
            InitializeComponent();
            CreateDefaultParameters(AlgoName);
            // The slippage choices are the keys of _maxSlippages plus a final "Any" entry, and
            // selecting the last item makes "Any" the starting choice.
            foreach (var maxSlippage in _maxSlippages.Keys)
            {
                cmbMaxSlippage.Add(maxSlippage);
            }
            cmbMaxSlippage.Add("Any");
            cmbMaxSlippage.SelectLastItem();

            // Each info label's Tag is set to the matching SmartTWAPParams property name before
            // SetInfoLabels walks the panel's controls with the new tooltip.
            lblInfoTotalTimespan.Tag = nameof( SmartTWAPParams.TotalTimeSpanInSeconds );
            lblInfoDeviation.Tag = nameof( SmartTWAPParams.DeviationPercent );
            lblInfoMaxSlippage.Tag = nameof( SmartTWAPParams.MaxSlippage );
            lblInfoPriceLimit.Tag = nameof( SmartTWAPParams.LimitPrice );
            lblReduceOnly.Tag = nameof( SmartTWAPParams.ReduceOnly );

            var tooltip = CreateNewInfoToolTip();
            SetInfoLabels(this.tpnlSmartTWAP.Controls, tooltip);

            // A theme change re-applies the table panel colours, and the handler logs any
            // exception instead of letting it escape.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            SetTheme();
        }

        private void SetTheme()
        {
            SetTablePanelColors(tpnlSmartTWAP.Controls);
        }


        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetTheme();
            }
            catch ( Exception ex )
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Checks run in order (instrument, trade helper, quantity, price limit), and the first one
        /// that fails returns false with errorMessage set and prms still null. For example, a
        /// timespan slider of 30 gives 1800 seconds, and a deviation slider of 5 gives 0.05.
        /// </summary>
        public bool ConstructExecutionAlgoParameters(OrderSide side, out ExecutionAlgoParameters? prms, out string errorMessage)
        {
            prms = null;

            var smartTwapParams = new SmartTWAPParams();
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

            var qty = GetQuantityToTradeFromOrderSide(side);

            if (!qty.HasValue)
            {
                errorMessage = "Could not get quantity to trade";
                return false;
            }

            smartTwapParams.TotalOrderQuantity = qty.Value;


            // Get total timespan on minutes
            var timeSpan = TimeSpan.FromMinutes(sldTotalTimespan.Value);

            smartTwapParams.TotalTimeSpanInSeconds = Convert.ToInt32(timeSpan.TotalSeconds);
            smartTwapParams.DeviationPercent = Convert.ToDecimal(sldDeviation.Value) / 100M;

            // If the selected text has no entry in _maxSlippages, MaxSlippage is left at the value
            // SmartTWAPParams starts with.
            if (cmbMaxSlippage.SelectedItem is string selectedSlippage && _maxSlippages.TryGetValue(selectedSlippage, out var maxSlippage))
            {
                smartTwapParams.MaxSlippage = maxSlippage;
            }

            if (tglPriceLimit.Checked)
            {
                // With the limit toggle on, a blank or zero price is rejected rather than sent as
                // a limit.
                if (!nvcPriceLimit.CurrentTextBoxValue.HasValue || nvcPriceLimit.CurrentTextBoxValue.Value == 0)
                {
                    errorMessage = "Price limit is checked but not set";
                    return false;
                }

                smartTwapParams.LimitPrice = nvcPriceLimit.CurrentTextBoxValue;
            }

            // A reduce-only toggle that is checked but disabled still yields false.
            smartTwapParams.ReduceOnly = tglReduceOnly.Enabled && tglReduceOnly.Checked;

            prms = smartTwapParams;

            return true;
        }

        public string GetInfoMessage()
        {
            return ExecutionAlgoHelper.Instance.GetAlgoDescription(this.AlgoName);
        }

        public override async Task SelectNewInstrument(SWInstrument_Display? selectedInstrument)
        {
            if (!MustSelectNewInstrument(selectedInstrument))
            {
                return;
            }

            // The selection is stored before the null check, so passing null clears it, and the
            // price limit is reset and switched off on every accepted change.
            _selectedInstrument = selectedInstrument;

            ResetNumericValueControl(nvcPriceLimit);
            tglPriceLimit.Checked = false;

            if (selectedInstrument == null)
                return;

            // Set proper increment size
            nvcPriceLimit.IncrementSize = selectedInstrument.PriceStepSize ?? 1;

            // Runs only for a non-null instrument, after the price step has been applied to
            // nvcPriceLimit.
            SetReduceOnlyToggleOnInstrumentChange(this.tglReduceOnly);
        }

        /// <summary>
        /// Quietly ignores any action that is not an AlgoTradeAction for SmartTWAP carrying
        /// SmartTWAPParams.
        /// </summary>
        public void SetTradeAction(TradeAction tradeAction)
        {
            if (tradeAction is not AlgoTradeAction algoAction)
            {
                return;
            }

            if (algoAction.AlgoName != ExecutionAlgoName.SmartTWAP)
            {
                return;
            }

            if (algoAction.Parameters is not SmartTWAPParams prms)
            {
                return;
            }

            // prms.TotalTimeSpanInSeconds is always initialized as seconds
            var timeSpan = TimeSpan.FromSeconds(prms.TotalTimeSpanInSeconds);
            // Seconds become whole minutes by Convert.ToInt32, which rounds halves to even. For
            // example, 90 s is 1.5 min and becomes 2, while 150 s is 2.5 min and also becomes 2.
            // This slider is set through OverrideMaxToSetValue, unlike the deviation slider.
            this.sldTotalTimespan.OverrideMaxToSetValue(Convert.ToInt32(timeSpan.TotalMinutes));

            // Turns the stored fraction back into slider percent, so 0.05 becomes 5.
            this.sldDeviation.Value = Convert.ToInt32(prms.DeviationPercent * 100);

            // GetMaxSlippageString maps the stored slippage back to its drop-down text.
            this.cmbMaxSlippage.SelectedItem = GetMaxSlippageString(prms.MaxSlippage);

            if (prms.LimitPrice.HasValue)
            {
                tglPriceLimit.Checked = true;
                nvcPriceLimit.Value = prms.LimitPrice.Value;
            }
            else
            {
                tglPriceLimit.Checked = false;
                nvcPriceLimit.ClearTextBox();
            }

            this.tglReduceOnly.Checked = prms.ReduceOnly;
        }

        public void TrySetReduceOnly(bool reduceOnly)
        {
            // Stays unchecked unless the selected instrument reports ReduceOnlySupportedForAlgos
            // as true, so a null instrument always gives false.
            this.tglReduceOnly.Checked = reduceOnly && _selectedInstrument?.ReduceOnlySupportedForAlgos == true;
        }

        /// <summary>
        /// Has no body, so order book clicks change nothing on this ticket.
        /// </summary>
        public async Task SetQuantityPriceOnOrderBookClicked(OrderBookEntryEventArgs orderBookArgs)
        {
        }

        public void UpdateBBO()
        {
            // Skips the price update while the control is being disposed.
            if (Disposing)
                return;

            UpdateBBO(this.nvcPriceLimit);
        }

        public async Task UpdateExchangeQuantity()
        {
            if (_tradeHelper == null)
            {
                this.ucSmartTWAPVisual1.Quantity = 0;
            }
            else
            {
                // A null quantity from the trade helper is shown as 0 in the preview.
                this.ucSmartTWAPVisual1.Quantity = _tradeHelper.GetQtyToTrade() ?? 0;
            }
        }

        public void UpdateUserSettings()
        {
            // No user settings
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// The slider works in minutes, and the same value feeds both the time label and the
        /// preview.
        /// </summary>
        private void sldTotalTimespan_ValueChanged(object sender, SliderEventArgs e)
        {
            try
            {
                var totalMinutes = e.Value;
                this.lblTotalTimespan.Text = GetTimeStringFromSpan(TimeSpan.FromMinutes(totalMinutes));
                this.ucSmartTWAPVisual1.TotalMinutes = totalMinutes;
            }
            catch ( Exception ex )
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        private void sldAggression_ValueChanged(object sender, SliderEventArgs e)
        {
            try
            {
                // Slider value 5 becomes 0.05, which the P0 format shows as "5%".
                var deviation = Convert.ToDecimal(e.Value) / 100;
                this.lblDeviation.Text = $"{deviation:P0}";
                this.ucSmartTWAPVisual1.Deviation = deviation;
            }
            catch ( Exception ex )
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        private void tglPriceLimit_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                nvcPriceLimit.Enabled = tglPriceLimit.Checked;
            }
            catch ( Exception ex ) 
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        private void lblInfoDeviation_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                var label = sender as Label;

                if (label == null)
                    return;

                // Reads the current deviation as a fraction and draws its aggression text in
                // 8-point type just to the right of the label's own text.
                var minValue = Convert.ToDecimal( sldDeviation.Value) / 100;
                var width = TextRenderer.MeasureText(label.Text, label.Font).Width;
                var aggressionInParents = $"({AlgoUIHelper.GetAggressionFromDeviance(minValue)})";

                var r = new Rectangle(label.ClientRectangle.Left + width, label.ClientRectangle.Top, label.ClientRectangle.Width - width, label.ClientRectangle.Height);
                TextRenderer.DrawText(e.Graphics, aggressionInParents, new Font(label.Font.FontFamily, 8), r, label.ForeColor, TextFormatFlags.VerticalCenter);
            }
            catch ( Exception ex )
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Ignores null and zero, and otherwise rounds the entered decimal to an int before pushing
        /// it to the slider.
        /// </summary>
        void SetTotalTimespan(decimal? newValue)
        {
            if (!newValue.HasValue)
                return;

            if (newValue.Value == 0)
                return;

            var newIntValue = Convert.ToInt32(newValue.Value);
            this.sldTotalTimespan.OverrideMaxToSetValue(newIntValue);
        }

        private void lblTotalTimespan_Click(object sender, EventArgs e)
        {
            try
            {
                Action<decimal?> updateValueProc = SetTotalTimespan;

                // Opens the time editor seeded with the slider's current minutes, and
                // SetTotalTimespan applies the result.
                this.EditTimeLabelControl(this.lblTotalTimespan, sldTotalTimespan.Value, updateValueProc, false, false, true);
            }catch(Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        #endregion

    }
}
