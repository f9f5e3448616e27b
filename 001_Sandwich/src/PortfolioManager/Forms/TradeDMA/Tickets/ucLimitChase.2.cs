/*
 * A WinForms control that collects the settings for a limit chase execution algo: a chase distance
 * from a slider, an optional limit price and a reduce-only flag. The slider works in hundredths of
 * a percent, so the label shows the value divided by 100 as a percent and the parameters carry the
 * value divided by 10000 as a fraction. ConstructExecutionAlgoParameters checks the control's
 * state and builds LimitChaseParams from the controls, and SetTradeAction does the reverse by
 * loading saved parameters back into them. SelectNewInstrument resets the price limit and adapts
 * it to the new instrument. The theme handler is attached in the constructor and detached in
 * Dispose.
 */
#region Dependencies

using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;

#endregion


namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public class ucLimitChase : ucAlgoControlBase, IAlgoTrading, ITradingBase, IDMASelection
    {
        #region Private Fields

        private IContainer components;

        private swInfoLabel lblInfoChaseDistance;
        private NumericValueControl nvcPriceLimit;
        private Panel panel1;
        private swInfoLabel lblInfoPriceLimit;
        private swToggle tglPriceLimit;
        private swSlider sldChaseDistance;
        private swEditLabel lblChaseDistance;
        private TableLayoutPanel tpnlLimitChase;
        private Panel panel3;
        private swInfoLabel lblReduceOnly;
        private swToggle tglReduceOnly;
        #endregion


        #region Public Properties
        /// <summary>
        /// The base control's trading buttons are used, not buttons of its own.
        /// </summary>
        public bool HasOwnTradingButtons => false;

        /// <summary>
        /// Always null, because the optional limit price goes into LimitChaseParams.LimitPrice
        /// rather than through this property.
        /// </summary>
        public decimal? Price => null;

        public ExecutionAlgoName AlgoName => ExecutionAlgoName.LimitChase;
        #endregion


        #region Constructor
        public ucLimitChase()
        {
            InitializeComponent();
            CreateDefaultParameters(AlgoName);

            // The tags hold the names of LimitChaseParams properties. They are set before
            // SetInfoLabels is given the table's controls and a new tooltip.
            lblInfoPriceLimit.Tag = nameof(LimitChaseParams.LimitPrice);
            lblInfoChaseDistance.Tag = nameof(LimitChaseParams.Distance);
            lblReduceOnly.Tag = nameof(LimitChaseParams.ReduceOnly);
            SetInfoLabels(tpnlLimitChase.Controls, CreateNewInfoToolTip());

            SetColors();
            // This is detached in Dispose. The event is reached through the type, so a handler
            // left attached would keep this control referenced after it is closed.
            Sandwich.Theming.ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }
        #endregion



        #region UI Events

        private void SetColors() => SetTablePanelColors(tpnlLimitChase.Controls);

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        private void lblInfo_Click(object sender, EventArgs e)
        {
            try
            {
                // Clicks from anything that is not a Label are ignored.
                if (sender is not Label lbl)
                {
                    return;
                }

                ShowInfoMessageBox(lbl);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        private void tglPriceLimit_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The limit price box can be edited only while the toggle is on. Its initial state
                // is disabled, matching the unchecked toggle.
                nvcPriceLimit.Enabled = tglPriceLimit.Checked;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// A slider value of 250 shows as 2.5%. The slider's range of 0 to 500 therefore spans 0%
        /// to 5%.
        /// </summary>
        private void sldChaseDistance_ValueChanged(object sender, SliderEventArgs e)
        {
            try
            {
                // update lbl
                lblChaseDistance.Text = $"{Math.Round((decimal)sldChaseDistance.Value / 100, 2)}%";
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }
        #endregion



        #region IAlgo Implementation

        /// <summary>
        /// The checks run in order: instrument, trade helper, quantity, then limit price. The first
        /// one that fails returns false with a message, and prms stays null. After them, Distance
        /// is the slider value divided by 10000, so 250 gives 0.025. Reduce-only is set only when
        /// its toggle is both enabled and checked.
        /// </summary>
        public bool ConstructExecutionAlgoParameters(OrderSide side, out ExecutionAlgoParameters prms, out string errorMessage)
        {
            prms = null;
            errorMessage = "";

            var p = new LimitChaseParams();

            if (_selectedInstrument is null)
            {
                errorMessage = "No instrument selected";
                return false;
            }

            if (_tradeHelper is null)
            {
                errorMessage = "Trade helper was not yet instantiated";
                return false;
            }

            // quantity
            var quantity = GetQuantityToTradeFromOrderSide(side);
            if (quantity is null)
            {
                errorMessage = "Could not get quantity to trade";
                return false;
            }

            p.TotalOrderQuantity = quantity.Value;

            // limit price
            if (tglPriceLimit.Checked)
            {
                // An empty box and a zero both count as not set, so a checked toggle needs a
                // non-zero price.
                if (!nvcPriceLimit.CurrentTextBoxValue.HasValue || nvcPriceLimit.CurrentTextBoxValue.Value == 0)
                {
                    errorMessage = "Price limit is checked but not set";
                    return false;
                }

                p.LimitPrice = nvcPriceLimit.CurrentTextBoxValue;
            }

            // chase distance
            p.Distance = (decimal)sldChaseDistance.Value / 10000;

            // reduce only
            p.ReduceOnly = tglReduceOnly.Enabled && tglReduceOnly.Checked;

            prms = p;

            return true;
        }

        /// <summary>
        /// If MustSelectNewInstrument declines, nothing changes. Otherwise the price limit is
        /// cleared and switched off even for a null instrument. The price step and the reduce-only
        /// toggle are updated only when an instrument is present.
        /// </summary>
        public override async Task SelectNewInstrument(SWInstrument_Display instrument)
        {
            if (!MustSelectNewInstrument(instrument))
            {
                return;
            }

            _selectedInstrument = instrument;

            // limit price
            ResetNumericValueControl(nvcPriceLimit);
            tglPriceLimit.Checked = false;

            if (instrument is null)
            {
                return;
            }

            // When the instrument has no price step, the increment falls back to 1.
            nvcPriceLimit.IncrementSize = instrument.PriceStepSize ?? 1;

            // reduce only
            SetReduceOnlyToggleOnInstrumentChange(tglReduceOnly);
        }

        /// <summary>
        /// Any action that is not an AlgoTradeAction for LimitChase carrying LimitChaseParams is
        /// ignored. The distance is converted back into slider units, so 0.025 × 10000 = 250. A
        /// null distance resets the slider to 0.
        /// </summary>
        public void SetTradeAction(TradeAction tradeAction)
        {
            if (tradeAction is not AlgoTradeAction a)
            {
                return;
            }

            if (a.AlgoName != AlgoName)
            {
                return;
            }

            if (a.Parameters is not LimitChaseParams prms)
            {
                return;
            }

            // chase distance
            if (prms.Distance is not null)
                sldChaseDistance.OverrideMaxToSetValue((int)(prms.Distance * 10000)!);
            else
                sldChaseDistance.Value = 0;

            // limit price
            if (prms.LimitPrice is not null)
            {
                // A saved limit price turns the toggle on and fills the box. Without one, the
                // toggle is turned off and the box is cleared.
                tglPriceLimit.Checked = true;
                nvcPriceLimit.Value = prms.LimitPrice.Value;
            }
            else
            {
                tglPriceLimit.Checked = false;
                nvcPriceLimit.ClearTextBox();
            }

            // reduce only
            tglReduceOnly.Checked = prms.ReduceOnly;
        }

        /// <summary>
        /// Reduce-only is checked only when it is requested and the selected instrument supports it
        /// for algos. A null instrument gives false.
        /// </summary>
        public void TrySetReduceOnly(bool reduceOnly) => tglReduceOnly.Checked = reduceOnly ? _selectedInstrument?.ReduceOnlySupportedForAlgos ?? false : false;

        public string GetInfoMessage() => ExecutionAlgoHelper.Instance.GetAlgoDescription(AlgoName);

        public async Task UpdateExchangeQuantity()
        {
        }

        public async Task SetQuantityPriceOnOrderBookClicked(OrderBookEntryEventArgs orderBookArgs)
        {
        }

        /// <summary>
        /// The return while Disposing keeps the price control from being touched during teardown.
        /// </summary>
        public void UpdateBBO()
        {
            // UI Thread Protection
            if (Disposing)
            {
                return;
            }

            // limit price
            UpdateBBO(nvcPriceLimit);
        }

        public void UpdateUserSettings()
        {
        }
        #endregion


        #region Editable Labels

        #region Edit Chase Distance

        private void lblChaseDistance_Click(object sender, EventArgs e)
        {
            try
            {
                // The editor is given the current value as a percent, slider value over 100, and
                // UpdateChaseDistance receives the edited percent.
                EditLabelControl(lblChaseDistance, (decimal)sldChaseDistance.Value / 100, UpdateChaseDistance);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// A null result leaves the slider unchanged, and so does a result of zero. Zero can
        /// therefore only be reached with the slider itself.
        /// </summary>
        private void UpdateChaseDistance(decimal? returnValue)
        {
            if (returnValue is null)
            {
                return;
            }

            if (returnValue.Value == 0)
            {
                return;
            }

            // The percent is converted back to slider units, so 1.25 becomes 125.
            sldChaseDistance.OverrideMaxToSetValue(Convert.ToInt32(returnValue.Value * 100));
        }
        #endregion

        #endregion


        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer components are released first. The theme handler is then detached, and
            // only when disposing is true.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                Sandwich.Theming.ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            lblInfoChaseDistance = new swInfoLabel();
            lblChaseDistance = new swEditLabel();
            panel1 = new Panel();
            lblInfoPriceLimit = new swInfoLabel();
            tglPriceLimit = new swToggle();
            sldChaseDistance = new swSlider();
            nvcPriceLimit = new NumericValueControl();
            tpnlLimitChase = new TableLayoutPanel();
            panel3 = new Panel();
            lblReduceOnly = new swInfoLabel();
            tglReduceOnly = new swToggle();
            panel1.SuspendLayout();
            tpnlLimitChase.SuspendLayout();
            panel3.SuspendLayout();
            SuspendLayout();
            // 
            // lblInfoChaseDistance
            // 
            lblInfoChaseDistance.Dock = DockStyle.Fill;
            lblInfoChaseDistance.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblInfoChaseDistance.FontWeighting = swLabel.FontWeight.Semibold;
            lblInfoChaseDistance.HideInPrivacyMode = false;
            lblInfoChaseDistance.InfoText = null;
            lblInfoChaseDistance.LabelType = swLabel.Type.PlainText;
            lblInfoChaseDistance.Location = new System.Drawing.Point(23, 0);
            lblInfoChaseDistance.Name = "lblInfoChaseDistance";
            lblInfoChaseDistance.PrivacyModeReplacementText = "***";
            lblInfoChaseDistance.Size = new System.Drawing.Size(141, 30);
            lblInfoChaseDistance.TabIndex = 93;
            lblInfoChaseDistance.Text = "Chase Distance";
            lblInfoChaseDistance.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblInfoChaseDistance.WidgetLabelFontSize = 15F;
            // 
            // lblChaseDistance
            // 
            lblChaseDistance.AlwaysShowPencil = true;
            lblChaseDistance.Cursor = Cursors.Hand;
            lblChaseDistance.Dock = DockStyle.Fill;
            lblChaseDistance.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblChaseDistance.FontWeighting = swLabel.FontWeight.Bold;
            lblChaseDistance.HideInPrivacyMode = false;
            lblChaseDistance.LabelType = swLabel.Type.PlainText;
            lblChaseDistance.Location = new System.Drawing.Point(170, 0);
            lblChaseDistance.Name = "lblChaseDistance";
            lblChaseDistance.PrivacyModeReplacementText = "***";
            lblChaseDistance.Size = new System.Drawing.Size(141, 30);
            lblChaseDistance.TabIndex = 109;
            lblChaseDistance.Text = "0%";
            lblChaseDistance.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblChaseDistance.WidgetLabelFontSize = 15F;
            lblChaseDistance.Click += lblChaseDistance_Click;
            // 
            // panel1
            // 
            panel1.Controls.Add(lblInfoPriceLimit);
            panel1.Controls.Add(tglPriceLimit);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(23, 63);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(141, 24);
            panel1.TabIndex = 102;
            // 
            // lblInfoPriceLimit
            // 
            lblInfoPriceLimit.Dock = DockStyle.Fill;
            lblInfoPriceLimit.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblInfoPriceLimit.FontWeighting = swLabel.FontWeight.Semibold;
            lblInfoPriceLimit.HideInPrivacyMode = false;
            lblInfoPriceLimit.InfoText = null;
            lblInfoPriceLimit.LabelType = swLabel.Type.PlainText;
            lblInfoPriceLimit.Location = new System.Drawing.Point(0, 0);
            lblInfoPriceLimit.Name = "lblInfoPriceLimit";
            lblInfoPriceLimit.Padding = new Padding(15, 0, 0, 0);
            lblInfoPriceLimit.PrivacyModeReplacementText = "***";
            lblInfoPriceLimit.Size = new System.Drawing.Size(103, 24);
            lblInfoPriceLimit.TabIndex = 80;
            lblInfoPriceLimit.Text = "Price Limit";
            lblInfoPriceLimit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblInfoPriceLimit.WidgetLabelFontSize = 15F;
            // 
            // tglPriceLimit
            // 
            tglPriceLimit.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            tglPriceLimit.Checked = false;
            tglPriceLimit.Dock = DockStyle.Right;
            tglPriceLimit.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            tglPriceLimit.Location = new System.Drawing.Point(103, 0);
            tglPriceLimit.Name = "tglPriceLimit";
            tglPriceLimit.Size = new System.Drawing.Size(38, 24);
            tglPriceLimit.TabIndex = 81;
            tglPriceLimit.Text = null;
            tglPriceLimit.CheckedChanged += tglPriceLimit_CheckedChanged;
            // 
            // sldChaseDistance
            // 
            tpnlLimitChase.SetColumnSpan(sldChaseDistance, 2);
            sldChaseDistance.Dock = DockStyle.Fill;
            sldChaseDistance.FillSlider = true;
            sldChaseDistance.GripDiameter = 12F;
            sldChaseDistance.IncrementSize = 1;
            sldChaseDistance.Location = new System.Drawing.Point(23, 33);
            sldChaseDistance.MaxValue = 500;
            sldChaseDistance.MinValue = 0;
            sldChaseDistance.Name = "sldChaseDistance";
            sldChaseDistance.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
            sldChaseDistance.ShowButtons = true;
            sldChaseDistance.Size = new System.Drawing.Size(288, 24);
            sldChaseDistance.SliderHeight = 4F;
            sldChaseDistance.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            sldChaseDistance.TabIndex = 108;
            sldChaseDistance.Value = 0;
            sldChaseDistance.ValueChanged += sldChaseDistance_ValueChanged;
            // 
            // nvcPriceLimit
            // 
            nvcPriceLimit.AllowZeroValue = false;
            nvcPriceLimit.BackColor = System.Drawing.Color.Transparent;
            nvcPriceLimit.BorderStyle = swBorderStyle.Gradient;
            nvcPriceLimit.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            nvcPriceLimit.Dock = DockStyle.Fill;
            nvcPriceLimit.Enabled = false;
            nvcPriceLimit.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            nvcPriceLimit.HideOnMouseClickOffControl = false;
            nvcPriceLimit.HighlightCurrency = false;
            nvcPriceLimit.HighlightOnFocus = true;
            nvcPriceLimit.IncrementDecrementWidth = 20;
            nvcPriceLimit.IncrementSize = 1M;
            nvcPriceLimit.IsApproxomateValue = false;
            nvcPriceLimit.IsDefaultQuantityUnit = false;
            nvcPriceLimit.IsEditData = false;
            nvcPriceLimit.Location = new System.Drawing.Point(171, 63);
            nvcPriceLimit.Margin = new Padding(4, 3, 4, 3);
            nvcPriceLimit.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            nvcPriceLimit.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            nvcPriceLimit.Name = "nvcPriceLimit";
            nvcPriceLimit.Padding = new Padding(1);
            nvcPriceLimit.PaddingFillColour = System.Drawing.Color.Silver;
            nvcPriceLimit.PricingWidgetSelectAndExecuteSettings = PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            nvcPriceLimit.SelectedCurrency = null;
            nvcPriceLimit.ShowAcceptButton = false;
            nvcPriceLimit.ShowIncrementButtons = true;
            nvcPriceLimit.Size = new System.Drawing.Size(139, 24);
            nvcPriceLimit.TabIndex = 103;
            nvcPriceLimit.TextAlignment = HorizontalAlignment.Left;
            nvcPriceLimit.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            nvcPriceLimit.ValidateOnValueChange = false;
            nvcPriceLimit.Value = 0M;
            nvcPriceLimit.ValueSelectionWidgetEnabled = false;
            nvcPriceLimit.ValueType = CurrencyType.PriceToBTC;
            // 
            // tpnlLimitChase
            // 
            tpnlLimitChase.ColumnCount = 2;
            tpnlLimitChase.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tpnlLimitChase.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tpnlLimitChase.Controls.Add(panel3, 0, 3);
            tpnlLimitChase.Controls.Add(panel1, 0, 2);
            tpnlLimitChase.Controls.Add(nvcPriceLimit, 1, 2);
            tpnlLimitChase.Controls.Add(lblInfoChaseDistance, 0, 0);
            tpnlLimitChase.Controls.Add(lblChaseDistance, 1, 0);
            tpnlLimitChase.Controls.Add(sldChaseDistance, 0, 1);
            tpnlLimitChase.Dock = DockStyle.Top;
            tpnlLimitChase.Location = new System.Drawing.Point(0, 0);
            tpnlLimitChase.Name = "tpnlLimitChase";
            tpnlLimitChase.Padding = new Padding(20, 0, 20, 0);
            tpnlLimitChase.RowCount = 5;
            tpnlLimitChase.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            tpnlLimitChase.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            tpnlLimitChase.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            tpnlLimitChase.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            tpnlLimitChase.RowStyles.Add(new RowStyle());
            tpnlLimitChase.Size = new System.Drawing.Size(334, 123);
            tpnlLimitChase.TabIndex = 110;
            // 
            // panel3
            // 
            panel3.Controls.Add(lblReduceOnly);
            panel3.Controls.Add(tglReduceOnly);
            panel3.Dock = DockStyle.Fill;
            panel3.Location = new System.Drawing.Point(23, 93);
            panel3.Name = "panel3";
            panel3.Size = new System.Drawing.Size(141, 24);
            panel3.TabIndex = 127;
            // 
            // lblReduceOnly
            // 
            lblReduceOnly.Dock = DockStyle.Fill;
            lblReduceOnly.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblReduceOnly.FontWeighting = swLabel.FontWeight.Semibold;
            lblReduceOnly.HideInPrivacyMode = false;
            lblReduceOnly.InfoText = null;
            lblReduceOnly.LabelType = swLabel.Type.PlainText;
            lblReduceOnly.Location = new System.Drawing.Point(0, 0);
            lblReduceOnly.Name = "lblReduceOnly";
            lblReduceOnly.Padding = new Padding(15, 0, 0, 0);
            lblReduceOnly.PrivacyModeReplacementText = "***";
            lblReduceOnly.Size = new System.Drawing.Size(103, 24);
            lblReduceOnly.TabIndex = 80;
            lblReduceOnly.Text = "Reduce Only";
            lblReduceOnly.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblReduceOnly.WidgetLabelFontSize = 15F;
            // 
            // tglReduceOnly
            // 
            tglReduceOnly.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            tglReduceOnly.Checked = false;
            tglReduceOnly.Dock = DockStyle.Right;
            tglReduceOnly.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            tglReduceOnly.Location = new System.Drawing.Point(103, 0);
            tglReduceOnly.Name = "tglReduceOnly";
            tglReduceOnly.Size = new System.Drawing.Size(38, 24);
            tglReduceOnly.TabIndex = 117;
            tglReduceOnly.Text = null;
            // 
            // ucLimitChase
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tpnlLimitChase);
            Name = "ucLimitChase";
            Size = new System.Drawing.Size(334, 123);
            panel1.ResumeLayout(false);
            tpnlLimitChase.ResumeLayout(false);
            panel3.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion

        #endregion
    }
}
