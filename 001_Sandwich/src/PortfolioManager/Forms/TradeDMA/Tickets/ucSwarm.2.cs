/*
 * Builds the Swarm execution ticket, which splits one total quantity into several clips placed by
 * the algo. The number of clips comes from a slider, size randomness from a dropdown and
 * reduce-only from a toggle. ConstructExecutionAlgoParameters turns these into SwarmParams, and
 * SetTradeAction fills the same controls back from saved parameters. UpdateOrderSize keeps the
 * clip-count label, the preview visual and the per-clip size label in step with the slider and the
 * exchange quantity. Building parameters or showing a clip size needs both _selectedInstrument and
 * _tradeHelper to be set first.
 */
using System;
using WeifenLuo.WinFormsUI.Docking;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Exchanges;
using Sandwich.Forms;
using Sandwich.CustomControls;
using Sandwich;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Models.Relative_Value;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public partial class ucSwarm : ucAlgoControlBase, Engine.Algos.Execution.IAlgoTrading
    {
        public bool HasOwnTradingButtons => false;

        public decimal? Price => null;

        public ExecutionAlgoName AlgoName => ExecutionAlgoName.Swarm;

        public ucSwarm()
        {
            InitializeComponent();

            CreateDefaultParameters(AlgoName);

            // Set info labels tags, for info button binding
            lblInfoNumClips.Tag = "" + nameof(SwarmParams.NumberOfClips);
            lblInfoClipSize.Tag = "" + nameof(SwarmParams.IndividualOrderQuantity);
            lblInfoSizeJitter.Tag = "" + nameof(SwarmParams.SizeVariability);
            lblReduceOnly.Tag = "" + nameof(SwarmParams.ReduceOnly);

            // Set text and controls for info labels
            SetInfoLabels(tpnlSwarm.Controls, CreateNewInfoToolTip());


            // Every RandomnessLevel value is listed and None is then selected, so the dropdown
            // does not start empty; ConstructExecutionAlgoParameters fails if no RandomnessLevel
            // is selected.
            foreach (var enumItem in Enum.GetValues(typeof(RandomnessLevel)))
                cmbSizeRandomness.Add(enumItem);

			cmbSizeRandomness.SelectItem(RandomnessLevel.None);

            SetColors();

            // A theme change only re-runs SetColors on the table's controls.
            Sandwich.Theming.ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        void SetColors()
        {
            SetTablePanelColors(this.tpnlSwarm.Controls);
        }

        void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            // Errors from recolouring are logged so they do not escape the event raised by the
            // theme.
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        #region IAlgoTrading

        /// <summary>
        /// Checks run in order (instrument, trade helper, quantity, randomness) and the first
        /// failure returns false with its message while prms stays null. On success prms holds a
        /// SwarmParams and errorMessage is empty.
        /// </summary>
        public bool ConstructExecutionAlgoParameters(OrderSide side, out ExecutionAlgoParameters prms, out string errorMessage)
        {

            prms = null;
            errorMessage = "";

            // Get user selected parameters, return as an out parameter
            var swarmPrms = new SwarmParams();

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

            swarmPrms.TotalOrderQuantity = qtyToTrade.Value;

            // The per-clip size is a decimal division of the total by the slider value, e.g. 1000
            // over 4 clips gives 250 and 1000 over 3 gives 333.33…, not a rounded size.
            swarmPrms.IndividualOrderQuantity = qtyToTrade.Value / sldNumOrders.Value;

            if (cmbSizeRandomness.SelectedItem is RandomnessLevel variability)
            {
                swarmPrms.SizeVariability = GetVariabilityFromRandomnessLevel(variability);
            }
            else
            {
                errorMessage = "Randomness level could not be determined";
                return false;
            }

            // A checked toggle counts only while it is enabled, so a checked but disabled toggle
            // sends false.
            swarmPrms.ReduceOnly = this.tglReduceOnly.Enabled && this.tglReduceOnly.Checked;


            prms = swarmPrms;
            return true;
        }

        public void CreateParametersForInfoLabels()
        {

        }

        #endregion

        public override async Task SelectNewInstrument(SWInstrument_Display selectedInstrument)
        {
            // The base check decides whether anything changes; if not, the stored instrument and
            // the toggle stay as they are.
            if (!MustSelectNewInstrument(selectedInstrument))
                return;

            _selectedInstrument = selectedInstrument;

            // A null instrument is still stored, but the reduce-only toggle is then left as it
            // was.
            if (selectedInstrument == null)
                return;

            SetReduceOnlyToggleOnInstrumentChange(tglReduceOnly);

        }

        /// <summary>
        /// The clip-count label and the preview are updated first, even with no instrument, so the
        /// slider always shows its effect. Without a trade helper the size label is not touched; a
        /// null quantity from the helper is shown as 0.
        /// </summary>
        async Task UpdateOrderSize()
        {

            this.lblNumOrders.Text = sldNumOrders.Value.ToString("N0");

            this.ucSwarmVisual1.NumberOfOrders = sldNumOrders.Value;

            if (_selectedInstrument == null)
                return;

            if (_tradeHelper == null)
                return;

            decimal qtyToTrade = _tradeHelper.GetQtyToTrade() ?? 0;

            await SetOrderSizeLabelText(lblOrderSize, qtyToTrade, sldNumOrders.Value);

        }

        /// <summary>
        /// The handler is async void, so the try/catch is the only place errors thrown after the
        /// await can be caught and logged.
        /// </summary>
        private async void sldNumOrders_ValueChanged(object sender, SliderEventArgs e)
        {
            try
            {
                await UpdateOrderSize();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        private void cmbSizeRandomness_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                // Anything that is not a RandomnessLevel leaves the preview unchanged.
                if (cmbSizeRandomness.SelectedItem is RandomnessLevel variability)
                {
                    this.ucSwarmVisual1.Randomness = variability;
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        public string GetInfoMessage()
        {
            return ExecutionAlgoHelper.Instance.GetAlgoDescription(AlgoName);
        }

		public async Task SetQuantityPriceOnOrderBookClicked(OrderBookEntryEventArgs orderBookArgs)
		{

		}

		public void UpdateBBO()
		{
        }

        public void UpdateUserSettings()
        {
        }

        public async Task UpdateExchangeQuantity()
		{
			// A new exchange quantity changes the per-clip size, so the same refresh as for the
			// slider is run.
			await UpdateOrderSize();
        }

		public void SetTradeAction(Sandwich.TradeAction tradeAction)
		{
			// Actions for other algos, or whose parameters are not SwarmParams, are ignored.
			if (tradeAction is AlgoTradeAction algoTradeAction)
			{
				if (algoTradeAction.AlgoName != ExecutionAlgoName.Swarm)
					return;

				// The clip count goes through UpdateNumberOfOrders, so null or zero is ignored and
				// more than 20 shows the warning. The toggle is set as saved, and
				// ConstructExecutionAlgoParameters still ignores it while the toggle is disabled.
				if (algoTradeAction.Parameters is SwarmParams prms)
				{
                    // Update num orders

                    UpdateNumberOfOrders(prms.NumberOfClips);

                    // Update randomness
                    cmbSizeRandomness.SelectedItem = GetRandomnessLevel(prms.SizeVariability);

                    // Update reduce only
                    tglReduceOnly.Checked = prms.ReduceOnly;

                }			
			}
		}

        public void TrySetReduceOnly(bool reduceOnly)
		{
			// Only check if reduce only is supported by instrument
			tglReduceOnly.Checked = reduceOnly && _selectedInstrument?.ReduceOnlySupportedForAlgos == true;
		}

		private void lblOrderSize_Click(object sender, EventArgs e)
        {
            try
            {
                EditQuantityLabelControl(lblOrderSize, UpdateOrderSize);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        private void lblNumOrders_Click(object sender, EventArgs e)
        {
            try
            {
                // The edit starts from the current slider value, and the number entered is handed
                // to UpdateNumberOfOrders.
                EditLabelControl(lblNumOrders, sldNumOrders.Value, UpdateNumberOfOrders);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

		/// <summary>
		/// Null and zero are ignored, but negative values are not. Above 20 a warning is shown and
		/// the value is still assigned to the slider, whose designer MaxValue is 20.
		/// Convert.ToInt32 rounds half to even, so 2.5 gives 2 and 3.5 gives 4.
		/// </summary>
		private void UpdateNumberOfOrders(decimal? numOrders)
        {
            if (numOrders == null)
                return;
            if (numOrders.Value == 0)
                return;

            if (numOrders.Value > 20)
            {
                swMessageBox.Show("Maximum number of clips is 20" + Environment.NewLine + Environment.NewLine + "This is to prevent rate limits as the swarm places orders in parallel", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            sldNumOrders.Value = Convert.ToInt32(numOrders.Value);
        }

        /// <summary>
        /// Turns a typed per-clip size into a clip count. For example, a total of 1000 with a clip
        /// size of 300 gives 3.33…, which UpdateNumberOfOrders rounds to 3. It stops when the size
        /// or the total quantity is zero.
        /// </summary>
        private void UpdateOrderSize(decimal? orderSize)
        {
            if (orderSize == null)
                return;
            if (orderSize.Value == 0)
                return;
            if ((_tradeHelper.GetQtyToTrade() ?? 0) == 0)
                return;

            decimal totalOrderSize = (_tradeHelper.GetQtyToTrade() ?? 0);

            UpdateNumberOfOrders(totalOrderSize / (orderSize ?? 1));
        }
    }
}
