/*
 * Drives the Iceberg algo ticket: a limit-price input, a clip-count slider, a size-randomness
 * dropdown and a reduce-only toggle, plus a visual of how much of the order stays hidden. Slider
 * changes and exchange-quantity updates both go through UpdateOrderSize. That method refreshes the
 * clip-count label, the visual and the order-size label, but only once an instrument is selected
 * and a trade helper is set. ConstructExecutionAlgoParameters reads these controls into
 * IcebergParams. SetTradeAction does the reverse, writing received IcebergParams back into the
 * controls. Every UI event handler catches and logs its own exceptions, so a failure never escapes
 * into the form.
 */
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.Html.TradingView.Events;
using Sandwich.Theming;
using System;
using System.Windows.Forms;
using System.Threading.Tasks;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public partial class ucIceberg : ucAlgoControlBase, IAlgoTrading
    {
        #region IAlgoTrading interface

        public bool HasOwnTradingButtons => false;

        public ExecutionAlgoName AlgoName => ExecutionAlgoName.Iceberg;

        public bool IsAlgoOrder => true;

        // Price may be chanted from outside, i.e. event may be triggered from outside
        public decimal? Price => ucPriceInput1.Price;
        /// <summary>
        /// Raised only by ucPriceInput1_PriceChanged, which relays changes from the inner price
        /// input to the owner of this ticket.
        /// </summary>
        public event EventHandler? PriceChanged;

        public ucIceberg()
        {
            InitializeComponent();

            CreateDefaultParameters(AlgoName);

            // Fill size random ness combobox with values from the RandomnessLevel enum
            foreach (var value in Enum.GetValues(typeof(RandomnessLevel)))
            {
                // Items are added in the order Enum.GetValues returns them, which is the enum's
                // underlying numeric order.
                cmbSizeRandomness.Add(value);
            }

            // A default is required because ConstructExecutionAlgoParameters fails when
            // SelectedItem is not a RandomnessLevel.
            cmbSizeRandomness.SelectItem(RandomnessLevel.None);      // must never be null!

            // The tags must be set before SetInfoLabels runs; that method reaches these labels
            // through the table's control collection.
            lblInfoNumClips.Tag = "NumberOfClips";
            lblInfoClipSize.Tag = "IndividualOrderQuantity";
            lblInfoSizeRandomness.Tag = "SizeVariability";
            lblReduceOnly.Tag = "ReduceOnly";
            SetInfoLabels(tpnlIceberg.Controls, CreateNewInfoToolTip());
            SetColors();

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        private void SetColors()
        {
            SetTablePanelColors(tpnlIceberg.Controls);
        }

        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ThemeColors_ThemeChanged");
            }
        }

        /// <summary>
        /// Recomputes the clip breakdown from the trade helper's current quantity and the slider's
        /// clip count.
        /// </summary>
        private async Task UpdateOrderSize()
        {
            // This runs before the guards, so the clip-count label follows the slider even before
            // an instrument or trade helper exists.
            lblNumberOfClips.Text = sldNumOrders.Value.ToString("N0");

            if (_selectedInstrument == null)
            {
                return;
            }

            if (_tradeHelper == null)
            {
                return;
            }

            // A missing quantity is treated as zero, which the percentage line below handles
            // specially.
            var quantity = _tradeHelper.GetQtyToTrade() ?? 0;

            ucIcebergVisual1.TotalOrderVolume = quantity;

            // For example, a quantity of 1000 split into 4 clips gives clips of 250. The next line
            // then shows 100 * (1 - 250/1000) = 75% hidden.
            var individualClip = quantity / sldNumOrders.Value;
            
            // With a zero quantity, the hidden share is shown as 100% instead of dividing by zero.
            ucIcebergVisual1.PercentageOfOrderHidden = quantity == 0 ? 100 : 100 * (1 - individualClip / quantity);

            await SetOrderSizeLabelText(lblOrderSize, quantity, sldNumOrders.Value);
        }

        #region UI Events

        private void lblInfo_Click(object? sender, EventArgs e)
        {
            try
            {
                var label = sender as Label;
                if (label is null) return;

                ShowInfoMessageBox(label);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "lblInfo_Click");
            }
        }

        /// <summary>
        /// Because this handler is async void, exceptions are caught here; otherwise they would
        /// surface on the UI thread unhandled.
        /// </summary>
        private async void sldNumOrders_ValueChanged(object? sender, SliderEventArgs e)
        {
            try
            {
                await UpdateOrderSize();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "sldNumOrders_ValueChanged");
            }
        }

        private void ucPriceInput1_PriceChanged(object? sender, EventArgs e)
        {
            try
            {
                PriceChanged?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ucPriceInput1_PriceChanged");
            }
        }

        #endregion

        /// <summary>
        /// Runs its checks in order and stops at the first failure. On failure it returns false,
        /// leaves prms null and sets errorMessage; on success errorMessage stays empty.
        /// </summary>
        public bool ConstructExecutionAlgoParameters(OrderSide side, out ExecutionAlgoParameters? prms, out string errorMessage)
        {
            prms = null;
            var localPrms = new IcebergParams();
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

            localPrms.TotalOrderQuantity = qty.Value;
            // The designer limits the slider to 2 through 20, so the divisor is at least 2 within
            // that range. Any remainder of the division is not carried into the clip size.
            localPrms.IndividualOrderQuantity = qty.Value / sldNumOrders.Value;

            if (!ucPriceInput1.Price.HasValue)
            {
                errorMessage = "Could not get limit price";
                return false;
            }

            localPrms.LimitPrice = ucPriceInput1.Price.Value;

            // Size Variability
            if (cmbSizeRandomness.SelectedItem is RandomnessLevel level == false)
            {
                errorMessage = "Could not determine size randomness level";
                return false;
            }

            localPrms.SizeVariability = GetVariabilityFromRandomnessLevel(level);

            // A toggle that is checked but disabled still sends false, so only an enabled toggle
            // can request reduce-only.
            localPrms.ReduceOnly = tglReduceOnly.Enabled && tglReduceOnly.Checked;

            prms = localPrms;
            return true;
        }
        public override void SetTradeHelper(SWTradeHelper tradeHelper)
        {
            base.SetTradeHelper(tradeHelper);

            ucPriceInput1.SetTradeHelper(tradeHelper);
        }

        /// <summary>
        /// Skips the rest when MustSelectNewInstrument says the instrument should not be
        /// reselected.
        /// </summary>
        public override async Task SelectNewInstrument(SWInstrument_Display? instrument)
        {
            if (!MustSelectNewInstrument(instrument))
            {
                return;
            }

            _selectedInstrument = instrument;

            await ucPriceInput1.SelectNewInstrument(instrument);

            // The visual is reset before the null check, so clearing the instrument leaves an
            // empty currency and a rounding step of 1.
            ucIcebergVisual1.Currency = "";
            ucIcebergVisual1.RoundToNearest = 1;

            if (instrument is null)
            {
                return;
            }

            ucIcebergVisual1.Currency = instrument.DefaultQuantityCurrency;

            if (instrument.QuantityStepSize.HasValue)
            {
                ucIcebergVisual1.RoundToNearest = instrument.QuantityStepSize.Value;
            }

            // Reached only for a non-null instrument; clearing the instrument leaves the toggle as
            // it was.
            SetReduceOnlyToggleOnInstrumentChange(tglReduceOnly);
        }

        // This is an entry point by which the owning dialog can update the trade ticket when the current selected instrument on the trading widget
        // changes
        public void UpdateBBO()
        {
            // Guards against pushing a price into controls while they are being torn down.
            if (Disposing)
            {
                return;
            }

            ucPriceInput1.SetPriceOnBBOChanged();
        }

        public string GetInfoMessage()
        {
            return ExecutionAlgoHelper.Instance.GetAlgoDescription(AlgoName);
        }

        public async Task SetQuantityPriceOnOrderBookClicked(OrderBookEntryEventArgs orderBookArgs)
        {
            // Iceberg relies on limit order
        }

        public void UpdateUserSettings()
        {
        }

        /// <summary>
        /// Quantity changes from outside reuse the same recomputation as the slider.
        /// </summary>
        public async Task UpdateExchangeQuantity()
        {
            await UpdateOrderSize();
        }

        /// <summary>
        /// Ignores any action that is not an AlgoTradeAction for Iceberg carrying IcebergParams.
        /// Otherwise it restores the price, the clip count, the randomness level and reduce-only;
        /// the total quantity is not applied here.
        /// </summary>
        public void SetTradeAction(TradeAction tradeAction)
        {
            if (tradeAction is not AlgoTradeAction action)
            {
                return;
            }

            if (action.AlgoName != AlgoName)
            {
                return;
            }

            if (action.Parameters is not IcebergParams prms)
            {
                return;
            }

            ucPriceInput1.Price = prms.LimitPrice;

            // There may be a mismatch between the maximum number of clips and the number of clips received from SW.Server.
            // The maximum will always be min(100, number of clips received from SW.Server). Thus only update the ui only when the max of slider
            // ui equals number of received clips
            sldNumOrders.OverrideMaxToSetValue(prms.NumberOfClips);

            // Assigned directly to SelectedItem, so a null result would break the non-null
            // assumption set in the constructor.
            cmbSizeRandomness.SelectedItem = GetRandomnessLevel(prms.SizeVariability);

            tglReduceOnly.Checked = prms.ReduceOnly;
        }

        public void TrySetReduceOnly(bool reduceOnly)
        {
            // Ends up true only when true is requested and the selected instrument supports
            // reduce-only for algos; with no instrument it is false.
            tglReduceOnly.Checked = reduceOnly && (_selectedInstrument?.ReduceOnlySupportedForAlgos ?? false);
        }

        private void lblOrderSize_Click(object? sender, EventArgs e)
        {
            try
            {
                // Editing the order size is routed through the clip slider, the same control that
                // drives the clip calculation.
                EditQuantityLabelControlWithDefaultCallBack(lblOrderSize, sldNumOrders);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "lblOrderSize_Click");
            }
        }

        private void lblNumberOfClips_Click(object? sender, EventArgs e)
        {
            try
            {
                EditLabelControlWithDefaultCallBack(lblNumberOfClips, sldNumOrders);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "lblNumberOfClips_Click");
            }
        }
    }
    #endregion
}
