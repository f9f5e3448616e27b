/*
 * Hosts the POV algo ticket: two sliders for participation rate and interval, plus a collapsible
 * options panel for interval randomness, order type, max slippage, price limit and reduce-only.
 * The constructor fills the drop-downs, tags the info labels and applies theme colours, and the
 * slider handlers keep the edit labels in step with the slider values.
 * ConstructExecutionAlgoParameters reads the controls into a POVParams in a fixed order and stops
 * at the first unusable input with a message. SetTradeAction does the reverse and loads a saved
 * POVParams back into the controls. The instrument set through SelectNewInstrument is shared
 * state: it resets the price limit, supplies the price increment and gates reduce-only.
 */
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Classes;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using Sandwich.Theming;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Exchanges;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public class ucPOV : ucAlgoControlBase, IAlgoTrading
    {
        /// <summary>
        /// There is never a single ticket price; a limit, if any, goes into POVParams.LimitPrice
        /// instead.
        /// </summary>
        public decimal? Price => null;
        public bool HasOwnTradingButtons => false;
        public ExecutionAlgoName AlgoName => ExecutionAlgoName.POV;

        public ucPOV()
        {
            InitializeComponent();

            // The drop-downs must be filled before the first order-type selection, because the
            // slippage enablement handler reads the selected item.
            this.CreateDefaultParameters(AlgoName);
            this.SetUpAlgoParameters();

            // Set up info tags
            this.lblInfoParticipationRate.Tag = nameof(POVParams.ParticipationRate);
            // Each tag holds the name of the POVParams property the label describes, and
            // SetInfoLabels picks it up for the shared tooltip.
            this.lblInfoInterval.Tag = nameof(POVParams.IntervalInSeconds);
            this.lblInfoTimeRandomness.Tag = nameof(POVParams.TimeVariability);
            this.lblInfoOrderType.Tag = nameof(POVParams.OrderType);
            this.lblInfoMaxSlippage.Tag = nameof(POVParams.MaxSlippage);
            this.lblInfoPriceLimit.Tag = nameof(POVParams.LimitPrice);
            this.lblReduceOnly.Tag = nameof(POVParams.ReduceOnly);

            ToolTip toolTip = this.CreateNewInfoToolTip();

            this.SetInfoLabels(this.tpnlPOV.Controls, toolTip);
            this.SetInfoLabels(this.tpnlOptions.Controls, toolTip);

            // Fix alignment after widgets are set up
            this.SetControlHeight();

            this.SetColors();

            // The handler only recolours the controls, and it logs rather than throws if
            // recolouring fails.
            ThemeColors.ThemeChanged += new EventHandler(ThemeColors_ThemeChanged);
        }

        private void SetColors()
        {
            this.SetTablePanelColors(this.tpnlPOV.Controls);
            this.SetTablePanelColors(this.tpnlOptions.Controls);
        }

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                this.SetColors();
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(this.ThemeColors_ThemeChanged));
            }
        }

        /// <summary>
        /// Returns false with prms left null and a message on the first failed check, in this
        /// order: instrument, trade helper, quantity, price limit, order type, randomness. On
        /// success, prms holds a fully populated POVParams.
        /// </summary>
        public bool ConstructExecutionAlgoParameters(OrderSide side, out ExecutionAlgoParameters? prms, out string errorMessage)
        {
            prms = null;
            var pp = new POVParams();

            errorMessage = "";

            if (this._selectedInstrument is null)
            {
                errorMessage = "No instrument selected";
                return false;
            }

            if (this._tradeHelper is null)
            {
                errorMessage = "Trade helper was not yet instantiated";
                return false;
            }

            decimal? quantity = GetQuantityToTradeFromOrderSide(side);

            if (quantity is null)
            {
                errorMessage = "Could not get quantity to trade";
                return false;
            }

            pp.TotalOrderQuantity = quantity.Value;
            // The slider holds hundredths of a percent, so its 10 to 2500 range maps to a
            // fraction: 10 gives 0.001 (0.1%) and 2500 gives 0.25.
            pp.ParticipationRate = sldParticipationRate.Value / 10000m;
            // The interval slider already works in whole seconds (5 to 600), so no conversion is
            // needed.
            pp.IntervalInSeconds = sldInterval.Value;

            if (this.tglPriceLimit.Checked)
            {
                // A ticked toggle with an empty or zero box is rejected rather than sent with no
                // limit; when the toggle is unticked, LimitPrice is not assigned at all.
                if (this.nvcPriceLimit.CurrentTextBoxValue is null || this.nvcPriceLimit.CurrentTextBoxValue.Value == 0)
                {
                    errorMessage = "Price limit is checked but not set";
                    return false;
                }

                pp.LimitPrice = this.nvcPriceLimit.CurrentTextBoxValue;
            }

            // A ticked but disabled toggle still counts as false, so reduce-only cannot be sent
            // for an instrument where the toggle was switched off.
            pp.ReduceOnly = tglReduceOnly.Enabled && tglReduceOnly.Checked;

            AlgoOrderType algoOrderType;

            if (this.cmbOrderType.SelectedItem is AlgoOrderType aot)
            {
                algoOrderType = aot;
            }
            else
            {
                errorMessage = "Selected order type cannot be determined";
                return false;
            }


            // Taker is the fallback if the order type is not one of the three mapped values.
            POVOrderTypes povOrderType = POVOrderTypes.Taker;
            if (algoOrderType == AlgoOrderType.Taker)
            {
                povOrderType = POVOrderTypes.Taker;
            }
            else if (algoOrderType == AlgoOrderType.Maker)
            {
                povOrderType = POVOrderTypes.Maker;
            }
            else if (algoOrderType == AlgoOrderType.Mix)
            {
                povOrderType = POVOrderTypes.Mix;
            }

            pp.OrderType = povOrderType;

            if (povOrderType != POVOrderTypes.Maker)
            {
                // "Any" is not a key of _maxSlippages, so choosing it fails TryGetValue and leaves
                // MaxSlippage unassigned. For Maker orders the drop-down is skipped entirely,
                // matching its disabled state.
                if (this.cmbMaxSlippage.SelectedItem is string selectedString &&
                    this._maxSlippages.TryGetValue(selectedString, out decimal val))
                {
                    pp.MaxSlippage = val;
                }
            }

            RandomnessLevel randomnessLevel;
            if (this.cmbTimeRandomness.SelectedItem is RandomnessLevel rl)
            {
                randomnessLevel = rl;
            }
            else
            {
                errorMessage = "Could not determine time randomness level";
                return false;
            }

            pp.TimeVariability = GetVariabilityFromRandomnessLevel(randomnessLevel);

            prms = pp;
            return true;
        }

        private void SetUpAlgoParameters()
        {
            foreach (var val in Enum.GetValues(typeof(AlgoOrderType)))
            {
                this.cmbOrderType.Add(val);
            }

            // Taker is the initial order type; "Any" for slippage and None for randomness are the
            // other defaults.
            this.cmbOrderType.SelectItem(AlgoOrderType.Taker);

            foreach (string s in this._maxSlippages.Keys)
            {
                this.cmbMaxSlippage.Add(s);
            }

            // "Any" is added after the dictionary keys, so SelectLastItem makes it the default.
            this.cmbMaxSlippage.Add("Any");
            this.cmbMaxSlippage.SelectLastItem();

            foreach (var val in Enum.GetValues(typeof(RandomnessLevel)))
            {
                this.cmbTimeRandomness.Add(val);
            }

            this.cmbTimeRandomness.SelectItem(RandomnessLevel.None);
        }

        private void lblInfo_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender is not Label lbl)
                {
                    return;
                }

                this.ShowInfoMessageBox(lbl);
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(this.lblInfo_Click));
            }
        }

        private void sldParticipationRate_ValueChanged(object sender, SliderEventArgs e)
        {
            try
            {
                // The text shows the slider value as a percent, for example 250 becomes "2.5%".
                this.lblParticipationRate.Text = $"{sldParticipationRate.Value / 100m}%";
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(this.sldParticipationRate_ValueChanged));
            }
        }

        private void sldInterval_ValueChanged(object sender, SliderEventArgs e)
        {
            try
            {
                this.lblInterval.Text = this.GetTimeStringFromSpan(TimeSpan.FromSeconds(sldInterval.Value));
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(this.sldInterval_ValueChanged));
            }
        }

        private void btnOptions_Click(object sender, EventArgs e)
        {
            try
            {
                SetControlHeight();
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(this.btnOptions_Click));
            }
        }

        private void tglPriceLimit_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The price box can be edited only while the toggle is ticked.
                this.nvcPriceLimit.Enabled = this.tglPriceLimit.Checked;
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(this.tglPriceLimit_CheckedChanged));
            }
        }

        private void cmbOrderType_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                AlgoOrderType algoOrderType;

                if (this.cmbOrderType.SelectedItem is AlgoOrderType aot)
                {
                    algoOrderType = aot;
                }
                else
                {
                    return;
                }

                // Max slippage applies only to non-Maker orders, the same rule
                // ConstructExecutionAlgoParameters uses.
                bool enable = algoOrderType != AlgoOrderType.Maker;
                this.cmbMaxSlippage.Enabled = enable;
                this.lblInfoMaxSlippage.ForeColor = enable ? ThemeColors.LBL_DMAPlainText : ThemeColors.DisabledGray;
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(this.cmbOrderType_SelectedItemChanged));
            }
        }

        public override async Task SelectNewInstrument(Sandwich.Forms.SWInstrument_Display? instrument)
        {
            if (!this.MustSelectNewInstrument(instrument))
            {
                return;
            }

            // The field is set before the null check, so deselecting an instrument clears it and
            // later parameter construction fails with "No instrument selected".
            _selectedInstrument = instrument;

            // Restore defaults
            this.ResetNumericValueControl(this.nvcPriceLimit);
            // The price limit is reset before the null check, so a null instrument still leaves
            // the limit cleared and unticked.
            this.tglPriceLimit.Checked = false;

            if (instrument is null)
            {
                return;
            }

            // The price box steps by the instrument's tick size, falling back to 1 when the
            // instrument has none.
            this.nvcPriceLimit.IncrementSize = instrument.PriceStepSize ?? 1;

            this.SetReduceOnlyToggleOnInstrumentChange(tglReduceOnly);
        }

        public string GetInfoMessage()
        {
            return ExecutionAlgoHelper.Instance.GetAlgoDescription(this.AlgoName);
        }

        public async Task SetQuantityPriceOnOrderBookClicked(OrderBookEntryEventArgs orderBookArgs)
        {

        }

        public void UpdateUserSettings()
        {

        }

        public void UpdateBBO()
        {
            // This guard skips BBO pushes that arrive while the control is being disposed.
            if (Disposing)
            {
                return;
            }

            this.UpdateBBO(this.nvcPriceLimit);
        }

        public async Task UpdateExchangeQuantity()
        {
            // We don't need this method for POV
        }

        public void SetTradeAction(TradeAction tradeAction)
        {
            // Actions are ignored unless they are algo actions for POV that carry POVParams; any
            // of these mismatches leaves the controls untouched.
            if (tradeAction is not AlgoTradeAction ata)
            {
                return;
            }

            if (ata.AlgoName != AlgoName)
            {
                return;
            }

            if (ata.Parameters is not POVParams params0)
            {
                return;
            }

            // The stored fraction is turned into the percent that SetParticipationRate expects:
            // 0.005 becomes 0.5, which becomes slider value 50.
            this.SetParticipationRate(params0.ParticipationRate * 100);

            TimeSpan duration = TimeSpan.FromSeconds(params0.IntervalInSeconds);

            // Seconds go to minutes here because UpdateInterval works in minutes: 90 s becomes 1.5
            // minutes, which becomes 90 s again on the slider.
            this.UpdateInterval((decimal)duration.TotalMinutes);

            this.cmbTimeRandomness.SelectedItem = this.GetRandomnessLevel(params0.TimeVariability);

            AlgoOrderType orderType = AlgoOrderType.Taker;
            switch (params0.OrderType)
            {
                case POVOrderTypes.Taker:
                    orderType = AlgoOrderType.Taker;
                    break;
                case POVOrderTypes.Maker:
                    orderType = AlgoOrderType.Maker;
                    break;
                case POVOrderTypes.Mix:
                    orderType = AlgoOrderType.Mix;
                    break;
            }

            // The enum mapping mirrors the one in ConstructExecutionAlgoParameters; an unmapped
            // value falls back to Taker.
            this.cmbOrderType.SelectedItem = orderType;

            this.cmbMaxSlippage.SelectedItem = this.GetMaxSlippageString(params0.MaxSlippage);

            if (params0.LimitPrice is not null)
            {
                // The toggle is ticked before the value is written, so the price box is already
                // enabled when it receives the limit.
                this.tglPriceLimit.Checked = true;
                this.nvcPriceLimit.Value = params0.LimitPrice.Value;
            }
            else
            {
                this.tglPriceLimit.Checked = false;
                this.nvcPriceLimit.ClearTextBox();
            }

            tglReduceOnly.Checked = params0.ReduceOnly;
        }

        public void TrySetReduceOnly(bool reduceOnly)
        {
            // Reduce-only is only turned on when the selected instrument supports it for algos;
            // with no instrument, the toggle is always cleared.
            tglReduceOnly.Checked = reduceOnly && _selectedInstrument?.ReduceOnlySupportedForAlgos == true;
        }

        private void lblParticipationRate_Click(object sender, EventArgs e)
        {
            try
            {
                // The current value is passed as a percent (slider value / 100), and the edited
                // value comes back through SetParticipationRate in the same unit.
                EditLabelControl(this.lblParticipationRate, sldParticipationRate.Value / 100m, this.SetParticipationRate, true,
                    false);
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(this.lblParticipationRate_Click));
            }
        }

        private void SetParticipationRate(decimal? participationRate)
        {
            if (participationRate is null)
            {
                return;
            }

            // A null or zero value is ignored, so cancelling the edit or entering 0 leaves the
            // slider unchanged.
            if (participationRate.Value == 0)
            {
                return;
            }

            // Percent is scaled to hundredths: 1.25 becomes 125. Convert.ToInt32 rounds half to
            // even, so 0.125 becomes 12.
            this.sldParticipationRate.OverrideMaxToSetValue(Convert.ToInt32(participationRate.Value * 100));
        }

        private void lblInterval_Click(object sender, EventArgs e)
        {
            try
            {
                this.EditTimeLabelControl(this.lblInterval, sldInterval.Value, this.UpdateInterval, true, false, true);
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(this.lblInterval_Click));
            }
        }

        private void UpdateInterval(decimal? newValue)
        {
            if (newValue is null)
            {
                return;
            }

            if (newValue.Value == 0)
            {
                return;
            }

            // Minutes are turned into whole seconds: 2.5 becomes 150. Half seconds round to even,
            // so 0.075 minutes (4.5 s) becomes 4.
            var secs = Convert.ToInt32(newValue.Value * 60); // newValue is in minutes
            this.sldInterval.OverrideMaxToSetValue(secs);
        }

        #region Designer

        private IContainer components;
        private TableLayoutPanel tpnlPOV;
        private swEditLabel lblParticipationRate;
        private Sandwich.CustomControls.swInfoLabel lblInfoParticipationRate;
        /// <summary>
        /// Integer slider in hundredths of a percent, running from 10 to 2500 in steps of 10 as set
        /// in InitializeComponent.
        /// </summary>
        private Sandwich.CustomControls.swSlider sldParticipationRate;
        private Sandwich.CustomControls.swInfoLabel lblInfoInterval;
        private swEditLabel lblInterval;
        /// <summary>
        /// Integer slider in seconds, running from 5 to 600 in steps of 5.
        /// </summary>
        private Sandwich.CustomControls.swSlider sldInterval;
        private Sandwich.CustomControls.swGradientButton btnOptions;
        /// <summary>
        /// Starts hidden; btnOptions shows and hides it as its HideableControl, and
        /// SetControlHeight is called after each click.
        /// </summary>
        private TableLayoutPanel tpnlOptions;
        private NumericValueControl nvcPriceLimit;
        private Panel panel1;
        private Sandwich.CustomControls.swInfoLabel lblInfoPriceLimit;
        private Sandwich.CustomControls.swToggle tglPriceLimit;
        private Sandwich.CustomControls.swDropDownMenu cmbTimeRandomness;
        private Sandwich.CustomControls.swInfoLabel lblInfoTimeRandomness;
        private Sandwich.CustomControls.swDropDownMenu cmbOrderType;
        private Sandwich.CustomControls.swDropDownMenu cmbMaxSlippage;
        private Sandwich.CustomControls.swInfoLabel lblInfoMaxSlippage;
        private Sandwich.CustomControls.swInfoLabel lblInfoOrderType;
        private Panel panel3;
        private Sandwich.CustomControls.swInfoLabel lblReduceOnly;
        private Sandwich.CustomControls.swToggle tglReduceOnly;

        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed before the base control so its components are
            // released with this control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds two top-docked table panels. tpnlOptions is added before tpnlPOV, so tpnlPOV
        /// docks first and sits on top, with the hidden options panel below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.tpnlPOV = new System.Windows.Forms.TableLayoutPanel();
            this.lblParticipationRate = new swEditLabel();
            this.lblInfoParticipationRate = new Sandwich.CustomControls.swInfoLabel();
            this.sldParticipationRate = new Sandwich.CustomControls.swSlider();
            this.lblInfoInterval = new Sandwich.CustomControls.swInfoLabel();
            this.lblInterval = new swEditLabel();
            this.sldInterval = new Sandwich.CustomControls.swSlider();
            this.btnOptions = new Sandwich.CustomControls.swGradientButton();
            this.tpnlOptions = new System.Windows.Forms.TableLayoutPanel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblReduceOnly = new Sandwich.CustomControls.swInfoLabel();
            this.tglReduceOnly = new Sandwich.CustomControls.swToggle();
            this.nvcPriceLimit = new NumericValueControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblInfoPriceLimit = new Sandwich.CustomControls.swInfoLabel();
            this.tglPriceLimit = new Sandwich.CustomControls.swToggle();
            this.cmbTimeRandomness = new Sandwich.CustomControls.swDropDownMenu();
            this.lblInfoTimeRandomness = new Sandwich.CustomControls.swInfoLabel();
            this.cmbOrderType = new Sandwich.CustomControls.swDropDownMenu();
            this.cmbMaxSlippage = new Sandwich.CustomControls.swDropDownMenu();
            this.lblInfoMaxSlippage = new Sandwich.CustomControls.swInfoLabel();
            this.lblInfoOrderType = new Sandwich.CustomControls.swInfoLabel();
            this.tpnlPOV.SuspendLayout();
            this.tpnlOptions.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tpnlPOV
            // 
            this.tpnlPOV.ColumnCount = 2;
            this.tpnlPOV.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 45F));
            this.tpnlPOV.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 55F));
            this.tpnlPOV.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlPOV.Controls.Add(this.lblParticipationRate, 1, 0);
            this.tpnlPOV.Controls.Add(this.lblInfoParticipationRate, 0, 0);
            this.tpnlPOV.Controls.Add(this.sldParticipationRate, 0, 1);
            this.tpnlPOV.Controls.Add(this.lblInfoInterval, 0, 2);
            this.tpnlPOV.Controls.Add(this.lblInterval, 1, 2);
            this.tpnlPOV.Controls.Add(this.sldInterval, 0, 3);
            this.tpnlPOV.Controls.Add(this.btnOptions, 0, 4);
            this.tpnlPOV.Cursor = System.Windows.Forms.Cursors.Hand;
            this.tpnlPOV.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlPOV.Location = new System.Drawing.Point(0, 0);
            this.tpnlPOV.Name = "tpnlPOV";
            this.tpnlPOV.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.tpnlPOV.RowCount = 6;
            this.tpnlPOV.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlPOV.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlPOV.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlPOV.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlPOV.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlPOV.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tpnlPOV.Size = new System.Drawing.Size(334, 154);
            this.tpnlPOV.TabIndex = 5;
            // 
            // lblParticipationRate
            // 
            this.lblParticipationRate.AlwaysShowPencil = true;
            this.lblParticipationRate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblParticipationRate.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblParticipationRate.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblParticipationRate.HideInPrivacyMode = false;
            this.lblParticipationRate.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblParticipationRate.Location = new System.Drawing.Point(155, 0);
            this.lblParticipationRate.Name = "lblParticipationRate";
            this.lblParticipationRate.PrivacyModeReplacementText = "***";
            this.lblParticipationRate.Size = new System.Drawing.Size(156, 30);
            this.lblParticipationRate.TabIndex = 3;
            this.lblParticipationRate.Text = "0.1%";
            this.lblParticipationRate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblParticipationRate.WidgetLabelFontSize = 15F;
            this.lblParticipationRate.Click += new System.EventHandler(this.lblParticipationRate_Click);
            // 
            // lblInfoParticipationRate
            // 
            this.lblInfoParticipationRate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoParticipationRate.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblInfoParticipationRate.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblInfoParticipationRate.HideInPrivacyMode = false;
            this.lblInfoParticipationRate.InfoText = null;
            this.lblInfoParticipationRate.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoParticipationRate.Location = new System.Drawing.Point(23, 0);
            this.lblInfoParticipationRate.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.lblInfoParticipationRate.Name = "lblInfoParticipationRate";
            this.lblInfoParticipationRate.PrivacyModeReplacementText = "***";
            this.lblInfoParticipationRate.Size = new System.Drawing.Size(126, 27);
            this.lblInfoParticipationRate.TabIndex = 1;
            this.lblInfoParticipationRate.Text = "Participation Rate";
            this.lblInfoParticipationRate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoParticipationRate.WidgetLabelFontSize = 15F;
            // 
            // sldParticipationRate
            // 
            this.tpnlPOV.SetColumnSpan(this.sldParticipationRate, 2);
            this.sldParticipationRate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sldParticipationRate.FillSlider = true;
            this.sldParticipationRate.GripDiameter = 12F;
            this.sldParticipationRate.IncrementSize = 10;
            this.sldParticipationRate.Location = new System.Drawing.Point(23, 33);
            this.sldParticipationRate.MaxValue = 2500;
            this.sldParticipationRate.MinValue = 10;
            this.sldParticipationRate.Name = "sldParticipationRate";
            this.sldParticipationRate.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
            this.sldParticipationRate.ShowButtons = true;
            this.sldParticipationRate.Size = new System.Drawing.Size(288, 24);
            this.sldParticipationRate.SliderHeight = 4F;
            this.sldParticipationRate.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.sldParticipationRate.TabIndex = 2;
            this.sldParticipationRate.Value = 10;
            this.sldParticipationRate.ValueChanged += new System.EventHandler<Sandwich.CustomControls.SliderEventArgs>(this.sldParticipationRate_ValueChanged);
            // 
            // lblInfoInterval
            // 
            this.lblInfoInterval.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoInterval.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblInfoInterval.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblInfoInterval.HideInPrivacyMode = false;
            this.lblInfoInterval.InfoText = null;
            this.lblInfoInterval.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoInterval.Location = new System.Drawing.Point(23, 60);
            this.lblInfoInterval.Name = "lblInfoInterval";
            this.lblInfoInterval.PrivacyModeReplacementText = "***";
            this.lblInfoInterval.Size = new System.Drawing.Size(126, 30);
            this.lblInfoInterval.TabIndex = 85;
            this.lblInfoInterval.Text = "Interval/Cadence";
            this.lblInfoInterval.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoInterval.WidgetLabelFontSize = 15F;
            // 
            // lblInterval
            // 
            this.lblInterval.AlwaysShowPencil = true;
            this.lblInterval.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInterval.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblInterval.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblInterval.HideInPrivacyMode = false;
            this.lblInterval.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInterval.Location = new System.Drawing.Point(155, 60);
            this.lblInterval.Name = "lblInterval";
            this.lblInterval.PrivacyModeReplacementText = "***";
            this.lblInterval.Size = new System.Drawing.Size(156, 30);
            this.lblInterval.TabIndex = 87;
            this.lblInterval.Text = "5s";
            this.lblInterval.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblInterval.WidgetLabelFontSize = 15F;
            this.lblInterval.Click += new System.EventHandler(this.lblInterval_Click);
            // 
            // sldInterval
            // 
            this.tpnlPOV.SetColumnSpan(this.sldInterval, 2);
            this.sldInterval.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sldInterval.FillSlider = true;
            this.sldInterval.GripDiameter = 12F;
            this.sldInterval.IncrementSize = 5;
            this.sldInterval.Location = new System.Drawing.Point(23, 93);
            this.sldInterval.MaxValue = 600;
            this.sldInterval.MinValue = 5;
            this.sldInterval.Name = "sldInterval";
            this.sldInterval.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
            this.sldInterval.ShowButtons = true;
            this.sldInterval.Size = new System.Drawing.Size(288, 24);
            this.sldInterval.SliderHeight = 4F;
            this.sldInterval.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.sldInterval.TabIndex = 89;
            this.sldInterval.Value = 5;
            this.sldInterval.ValueChanged += new System.EventHandler<Sandwich.CustomControls.SliderEventArgs>(this.sldInterval_ValueChanged);
            // 
            // btnOptions
            // 
            this.tpnlPOV.SetColumnSpan(this.btnOptions, 2);
            this.btnOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOptions.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOptions.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnOptions.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnOptions.HideableControl = this.tpnlOptions;
            this.btnOptions.Image = null;
            this.btnOptions.ImageDisabled = null;
            this.btnOptions.Location = new System.Drawing.Point(23, 123);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.btnOptions.ShowBorder = false;
            this.btnOptions.Size = new System.Drawing.Size(288, 24);
            this.btnOptions.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.btnOptions.TabIndex = 106;
            this.btnOptions.Text = "Optional Parameters";
            this.btnOptions.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOptions.UseVisualStyleBackColor = true;
            this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // tpnlOptions
            // 
            this.tpnlOptions.ColumnCount = 2;
            this.tpnlOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 55F));
            this.tpnlOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 45F));
            this.tpnlOptions.Controls.Add(this.panel3, 0, 4);
            this.tpnlOptions.Controls.Add(this.nvcPriceLimit, 1, 3);
            this.tpnlOptions.Controls.Add(this.panel1, 0, 3);
            this.tpnlOptions.Controls.Add(this.cmbTimeRandomness, 1, 0);
            this.tpnlOptions.Controls.Add(this.lblInfoTimeRandomness, 0, 0);
            this.tpnlOptions.Controls.Add(this.cmbOrderType, 1, 1);
            this.tpnlOptions.Controls.Add(this.cmbMaxSlippage, 1, 2);
            this.tpnlOptions.Controls.Add(this.lblInfoMaxSlippage, 0, 2);
            this.tpnlOptions.Controls.Add(this.lblInfoOrderType, 0, 1);
            this.tpnlOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlOptions.Location = new System.Drawing.Point(0, 154);
            this.tpnlOptions.Name = "tpnlOptions";
            this.tpnlOptions.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.tpnlOptions.RowCount = 6;
            this.tpnlOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tpnlOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tpnlOptions.Size = new System.Drawing.Size(334, 163);
            this.tpnlOptions.TabIndex = 107;
            this.tpnlOptions.Visible = false;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.lblReduceOnly);
            this.panel3.Controls.Add(this.tglReduceOnly);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(23, 128);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(155, 24);
            this.panel3.TabIndex = 128;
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
            this.lblReduceOnly.Size = new System.Drawing.Size(117, 24);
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
            this.tglReduceOnly.Location = new System.Drawing.Point(117, 0);
            this.tglReduceOnly.Margin = new System.Windows.Forms.Padding(0);
            this.tglReduceOnly.Name = "tglReduceOnly";
            this.tglReduceOnly.Size = new System.Drawing.Size(38, 24);
            this.tglReduceOnly.TabIndex = 117;
            this.tglReduceOnly.Text = null;
            // 
            // nvcPriceLimit
            // 
            this.nvcPriceLimit.AllowZeroValue = false;
            this.nvcPriceLimit.BackColor = System.Drawing.Color.Transparent;
            this.nvcPriceLimit.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.nvcPriceLimit.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcPriceLimit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcPriceLimit.Enabled = false;
            this.nvcPriceLimit.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcPriceLimit.HideOnMouseClickOffControl = false;
            this.nvcPriceLimit.HighlightCurrency = false;
            this.nvcPriceLimit.HighlightOnFocus = true;
            this.nvcPriceLimit.IncrementDecrementWidth = 20;
            this.nvcPriceLimit.IncrementSize = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nvcPriceLimit.IsApproxomateValue = false;
            this.nvcPriceLimit.IsDefaultQuantityUnit = false;
            this.nvcPriceLimit.IsEditData = false;
            this.nvcPriceLimit.Location = new System.Drawing.Point(185, 93);
            this.nvcPriceLimit.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.nvcPriceLimit.MaximumValue = new decimal(new int[] {
            -1,
            -1,
            -1,
            0});
            this.nvcPriceLimit.MinimumValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.nvcPriceLimit.Name = "nvcPriceLimit";
            this.nvcPriceLimit.Padding = new System.Windows.Forms.Padding(1);
            this.nvcPriceLimit.PaddingFillColour = System.Drawing.Color.Silver;
            this.nvcPriceLimit.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcPriceLimit.SelectedCurrency = null;
            this.nvcPriceLimit.ShowAcceptButton = false;
            this.nvcPriceLimit.ShowIncrementButtons = true;
            this.nvcPriceLimit.Size = new System.Drawing.Size(125, 29);
            this.nvcPriceLimit.TabIndex = 103;
            this.nvcPriceLimit.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcPriceLimit.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcPriceLimit.ValidateOnValueChange = false;
            this.nvcPriceLimit.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.nvcPriceLimit.ValueSelectionWidgetEnabled = false;
            this.nvcPriceLimit.ValueType = MITEVEX.Engine.Exchanges.CurrencyType.Quote;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblInfoPriceLimit);
            this.panel1.Controls.Add(this.tglPriceLimit);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(23, 93);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(155, 29);
            this.panel1.TabIndex = 102;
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
            this.lblInfoPriceLimit.Size = new System.Drawing.Size(117, 29);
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
            this.tglPriceLimit.Location = new System.Drawing.Point(117, 0);
            this.tglPriceLimit.Name = "tglPriceLimit";
            this.tglPriceLimit.Size = new System.Drawing.Size(38, 29);
            this.tglPriceLimit.TabIndex = 81;
            this.tglPriceLimit.Text = null;
            this.tglPriceLimit.CheckedChanged += new System.EventHandler(this.tglPriceLimit_CheckedChanged);
            // 
            // cmbTimeRandomness
            // 
            this.cmbTimeRandomness.AllowEmptyDropDownOpen = false;
            this.cmbTimeRandomness.AllowSingleItemDrop = true;
            this.cmbTimeRandomness.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.cmbTimeRandomness.DisplayMember = null;
            this.cmbTimeRandomness.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbTimeRandomness.DropDownOpen = false;
            this.cmbTimeRandomness.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbTimeRandomness.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.cmbTimeRandomness.HasSubItems = false;
            this.cmbTimeRandomness.HighlightSelectedItem = true;
            this.cmbTimeRandomness.IsError = false;
            this.cmbTimeRandomness.IsSelected = false;
            this.cmbTimeRandomness.Location = new System.Drawing.Point(185, 3);
            this.cmbTimeRandomness.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cmbTimeRandomness.Name = "cmbTimeRandomness";
            this.cmbTimeRandomness.Renderer = null;
            this.cmbTimeRandomness.SelectedItem = null;
            this.cmbTimeRandomness.Size = new System.Drawing.Size(125, 24);
            this.cmbTimeRandomness.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.cmbTimeRandomness.TabIndex = 99;
            this.cmbTimeRandomness.UseVisualStyleBackColor = false;
            // 
            // lblInfoTimeRandomness
            // 
            this.lblInfoTimeRandomness.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoTimeRandomness.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblInfoTimeRandomness.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoTimeRandomness.HideInPrivacyMode = false;
            this.lblInfoTimeRandomness.InfoText = null;
            this.lblInfoTimeRandomness.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoTimeRandomness.Location = new System.Drawing.Point(23, 0);
            this.lblInfoTimeRandomness.Name = "lblInfoTimeRandomness";
            this.lblInfoTimeRandomness.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoTimeRandomness.PrivacyModeReplacementText = "***";
            this.lblInfoTimeRandomness.Size = new System.Drawing.Size(155, 30);
            this.lblInfoTimeRandomness.TabIndex = 98;
            this.lblInfoTimeRandomness.Text = "Interval Randomness";
            this.lblInfoTimeRandomness.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoTimeRandomness.WidgetLabelFontSize = 15F;
            // 
            // cmbOrderType
            // 
            this.cmbOrderType.AllowEmptyDropDownOpen = false;
            this.cmbOrderType.AllowSingleItemDrop = true;
            this.cmbOrderType.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.cmbOrderType.DisplayMember = null;
            this.cmbOrderType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbOrderType.DropDownOpen = false;
            this.cmbOrderType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbOrderType.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.cmbOrderType.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.cmbOrderType.HasSubItems = false;
            this.cmbOrderType.HighlightSelectedItem = true;
            this.cmbOrderType.IsError = false;
            this.cmbOrderType.IsSelected = false;
            this.cmbOrderType.Location = new System.Drawing.Point(185, 33);
            this.cmbOrderType.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cmbOrderType.Name = "cmbOrderType";
            this.cmbOrderType.Renderer = null;
            this.cmbOrderType.SelectedItem = null;
            this.cmbOrderType.Size = new System.Drawing.Size(125, 24);
            this.cmbOrderType.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.cmbOrderType.TabIndex = 83;
            this.cmbOrderType.UseVisualStyleBackColor = false;
            this.cmbOrderType.SelectedItemChanged += new System.EventHandler(this.cmbOrderType_SelectedItemChanged);
            // 
            // cmbMaxSlippage
            // 
            this.cmbMaxSlippage.AllowEmptyDropDownOpen = false;
            this.cmbMaxSlippage.AllowSingleItemDrop = true;
            this.cmbMaxSlippage.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.cmbMaxSlippage.DisplayMember = null;
            this.cmbMaxSlippage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbMaxSlippage.DropDownOpen = false;
            this.cmbMaxSlippage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbMaxSlippage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.cmbMaxSlippage.HasSubItems = false;
            this.cmbMaxSlippage.HighlightSelectedItem = true;
            this.cmbMaxSlippage.IsError = false;
            this.cmbMaxSlippage.IsSelected = false;
            this.cmbMaxSlippage.Location = new System.Drawing.Point(185, 63);
            this.cmbMaxSlippage.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cmbMaxSlippage.Name = "cmbMaxSlippage";
            this.cmbMaxSlippage.Renderer = null;
            this.cmbMaxSlippage.SelectedItem = null;
            this.cmbMaxSlippage.Size = new System.Drawing.Size(125, 24);
            this.cmbMaxSlippage.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.cmbMaxSlippage.TabIndex = 84;
            this.cmbMaxSlippage.UseVisualStyleBackColor = false;
            // 
            // lblInfoMaxSlippage
            // 
            this.lblInfoMaxSlippage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoMaxSlippage.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblInfoMaxSlippage.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoMaxSlippage.HideInPrivacyMode = false;
            this.lblInfoMaxSlippage.InfoText = null;
            this.lblInfoMaxSlippage.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoMaxSlippage.Location = new System.Drawing.Point(23, 60);
            this.lblInfoMaxSlippage.Name = "lblInfoMaxSlippage";
            this.lblInfoMaxSlippage.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoMaxSlippage.PrivacyModeReplacementText = "***";
            this.lblInfoMaxSlippage.Size = new System.Drawing.Size(155, 30);
            this.lblInfoMaxSlippage.TabIndex = 80;
            this.lblInfoMaxSlippage.Text = "Max Slippage";
            this.lblInfoMaxSlippage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoMaxSlippage.WidgetLabelFontSize = 15F;
            // 
            // lblInfoOrderType
            // 
            this.lblInfoOrderType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoOrderType.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblInfoOrderType.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoOrderType.HideInPrivacyMode = false;
            this.lblInfoOrderType.InfoText = null;
            this.lblInfoOrderType.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoOrderType.Location = new System.Drawing.Point(23, 30);
            this.lblInfoOrderType.Name = "lblInfoOrderType";
            this.lblInfoOrderType.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoOrderType.PrivacyModeReplacementText = "***";
            this.lblInfoOrderType.Size = new System.Drawing.Size(155, 30);
            this.lblInfoOrderType.TabIndex = 79;
            this.lblInfoOrderType.Text = "Order Type";
            this.lblInfoOrderType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoOrderType.WidgetLabelFontSize = 15F;
            // 
            // ucPOV
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tpnlOptions);
            this.Controls.Add(this.tpnlPOV);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Name = "ucPOV";
            this.Size = new System.Drawing.Size(334, 313);
            this.tpnlPOV.ResumeLayout(false);
            this.tpnlOptions.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
