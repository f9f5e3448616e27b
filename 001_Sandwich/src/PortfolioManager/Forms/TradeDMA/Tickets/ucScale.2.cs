/*
 * A ticket control that gathers the settings for a scale execution algo: a clip count, lower and
 * upper price bounds, a price distribution slider and a reduce-only toggle. It turns them into
 * ScaleParams when ConstructExecutionAlgoParameters is called. Whenever the clip count, the bounds
 * or the distribution change, SetScaleOrders rebuilds the preview in ucScaleVisual1 from
 * Scale.GetTradeQuantitiesAndPrices, using the quantity reported by _tradeHelper. The inherited
 * _selectedInstrument and _tradeHelper are shared by every path. SelectNewInstrument clears the
 * bounds and _pricesSet, and the next UpdateBBO with a nonzero bid and ask seeds both bounds once.
 */
using Sandwich.CustomControls;
using MITEVEX.Engine;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using Sandwich.PortfolioManager.Forms.TradeDMA.SpinningWheelControl;
using Sandwich.Theming;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Security.AccessControl;
using System.Security.Policy;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public class ucScale : ucAlgoControlBase, IAlgoTrading
    {

        #region Fields

        /// <summary>
        /// False until UpdateBBO has filled the bounds from a valid bid and ask;
        /// SelectNewInstrument sets it back to false so each new instrument is seeded once.
        /// </summary>
        bool _pricesSet = false;

        #endregion

        #region Properties

        /// <summary>
        /// Always false for this ticket.
        /// </summary>
        public bool HasOwnTradingButtons
        {
            get
            {
                return false;
            }
        }

        public decimal? Price
        {
            get
            {
                return null; // Do not set price in TradeHelper <= so that we can keep buy and sell on same screen
            }
        }

        public ExecutionAlgoName AlgoName
        {
            get
            {
                return ExecutionAlgoName.Scale;
            }
        }

        #endregion

        #region Const

        /// <summary>
        /// The info labels' Tag values name the ScaleParams member each label describes, and they
        /// are assigned before SetInfoLabels walks tpnlScale.Controls. The theme handler re-runs
        /// SetColors on every theme change.
        /// </summary>
        public ucScale()
        {
            InitializeComponent();
            CreateDefaultParameters(AlgoName);

            lblInfoNumClips.Tag = nameof(ScaleParams.NumberOfClips);
            lblInfoClipSize.Tag = nameof(ScaleParams.IndividualOrderQuantity);
            lblInfoPriceDistribution.Tag = nameof(ScaleParams.DistributionFactor);
            lblInfoUpperPriceBound.Tag = nameof(ScaleParams.UpperPrice);
            lblInfoLowerPriceBound.Tag = nameof(ScaleParams.LowerPrice);
            lblReduceOnly.Tag = nameof(ScaleParams.ReduceOnly);

            SetInfoLabels(tpnlScale.Controls, CreateNewInfoToolTip());

            SetColors();
            ThemeColors.ThemeChanged += new EventHandler(ThemeColors_ThemeChanged);
        }

        #endregion

        #region Public

        private void SetColors()
        {
            SetTablePanelColors(tpnlScale.Controls);
            ThemeIcons.SetColours(tpnlScale.Controls, false);
        }

        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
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

        /// <summary>
        /// Refreshes the clip count label first, so it stays current even when no instrument or
        /// trade helper is set yet. After that the clip size label is recomputed from the helper's
        /// quantity, with a null quantity treated as 0.
        /// </summary>
        private async Task UpdateOrderSize()
        {
            lblNumOrders.Text = sldNumOrders.Value.ToString("N0");

            if (_selectedInstrument is null)
            {
                return;
            }

            if (_tradeHelper is null)
            {
                return;
            }

            var orderSize = _tradeHelper.GetQtyToTrade() ?? 0;

            await SetOrderSizeLabelText(lblOrderSize, orderSize, sldNumOrders.Value);
        }

        /// <summary>
        /// Every early exit still passes an empty list to ucScaleVisual1, so a stale preview is
        /// cleared rather than left on screen.
        /// </summary>
        private void SetScaleOrders()
        {
            List<OrderVisualHelper> ordersOut = new List<OrderVisualHelper>();
            if (_selectedInstrument is null)
            {
                ucScaleVisual1.UpdateOrders(ordersOut);
                return;
            }

            if (_tradeHelper is null)
            {
                ucScaleVisual1.UpdateOrders(ordersOut);
                return;
            }

            var qty = _tradeHelper.GetQtyToTrade();
            if (!qty.HasValue || qty.Value == 0)
            {
                ucScaleVisual1.UpdateOrders(ordersOut);
                return;
            }

            // Splits the total evenly across clips, so 1000 over 10 clips gives 100 per clip. A
            // clip below the instrument's QuantityStepSize, such as 3 over 10 clips with a step of
            // 1, yields no preview.
            var orderSize = qty.Value / sldNumOrders.Value;
            if (orderSize == 0 || ((orderSize < _selectedInstrument.QuantityStepSize)))
            {
                ucScaleVisual1.UpdateOrders(ordersOut);
                return; // Cannot generate anything with this little quantity
            }

            // Distribution: between -1.0 and 1.0 (toward ends = more weight-age)
            decimal distribution = (decimal)sldPriceDistribution.Value / 10.0m;

            // Empty bound boxes count as 0 for the preview only. ConstructExecutionAlgoParameters
            // rejects missing bounds instead.
            var lowerBound = nvcLowerBound.CurrentTextBoxValue ?? 0;
            var upperBound = nvcUpperBound.CurrentTextBoxValue ?? 0;

            // The result holds the quantities at index 0 and the prices at index 1. The loop pairs
            // them by position for as many entries as there are quantities. A missing minimum
            // value is passed as 0.
            var tradeValues = Scale.GetTradeQuantitiesAndPrices(_selectedInstrument, qty.Value, orderSize, lowerBound, upperBound, distribution, _tradeHelper.GetMinimumValueInDefaultQuantityCurrency() ?? 0);
            var orderQty = tradeValues[0];
            var orderPrices = tradeValues[1];
            for (int i = 0; i < orderQty.Length; i++)
            {
                OrderVisualHelper helper = new OrderVisualHelper();
                helper.Quantity = orderQty[i];
                helper.Price = orderPrices[i];
                ordersOut.Add(helper);
            }

            ucScaleVisual1.UpdateOrders(ordersOut);
        }

        private void lblInfo_Click(object sender, EventArgs e)
        {
            try
            {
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

        /// <summary>
        /// The bottom button moves the distribution slider to its minimum (-10) and the top button
        /// to its maximum (10). Any other button sets it to 0.
        /// </summary>
        private void btnDistribution_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender is not Button btn)
                {
                    return;
                }

                var dist = 0;

                if (btn == btnBarBottom)
                {
                    dist = sldPriceDistribution.MinValue;
                }
                else if (btn == btnBarTop)
                {
                    dist = sldPriceDistribution.MaxValue;
                }

                sldPriceDistribution.Value = dist;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        private void sldPriceDistribution_ValueChanged(object sender, SliderEventArgs e)
        {
            try
            {
                SetScaleOrders();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Both bounds are copied to the visual whichever box changed, so the chart's axis and the
        /// order preview always use the same pair.
        /// </summary>
        private void nvcBound_TextChanged(object? sender, EventArgs e)
        {
            try
            {
                if (sender is not NumericValueControl)
                {
                    return;
                }

                ucScaleVisual1.LowerBound = nvcLowerBound.CurrentTextBoxValue ?? 0;
                ucScaleVisual1.UpperBound = nvcUpperBound.CurrentTextBoxValue ?? 0;
                SetScaleOrders();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// The label update is awaited before the preview is rebuilt. This try/catch is the only
        /// place errors from the awaited call are caught, since an async void handler has no caller
        /// to observe them.
        /// </summary>
        private async void sldNumOrders_ValueChanged(object sender, SliderEventArgs e)
        {
            try
            {
                await UpdateOrderSize();

                SetScaleOrders();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// The checks run in order and stop at the first failure, returning false with errorMessage
        /// set and prms null. Unlike the preview, the quantity here depends on the side through
        /// GetQuantityToTradeFromOrderSide.
        /// </summary>
        public bool ConstructExecutionAlgoParameters(OrderSide side, out ExecutionAlgoParameters? prms, out string errorMessage)
        {
            prms = null;
            ScaleParams scaleParams = new ScaleParams();
            errorMessage = "";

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

            var qty = GetQuantityToTradeFromOrderSide(side);
            if (!qty.HasValue)
            {
                errorMessage = "Could not get quantity to trade";
                return false;
            }

            if(!nvcLowerBound.CurrentTextBoxValue.HasValue || !nvcUpperBound.CurrentTextBoxValue.HasValue)
            {
                errorMessage = "Please enter values for the upper and lower bounds";
                return false;
            }

            scaleParams.TotalOrderQuantity = qty.Value;
            // A total of 2.5 over 5 clips gives 0.5 per clip. NumberOfClips itself is not assigned
            // here.
            scaleParams.IndividualOrderQuantity = qty.Value / sldNumOrders.Value;
            // Uses the same mapping as the preview, so a slider value of -4 becomes -0.4.
            scaleParams.DistributionFactor = (decimal)sldPriceDistribution.Value / 10.0m;
            scaleParams.DistributionType = ScaleDistributionType.Linear;
            scaleParams.LowerPrice = nvcLowerBound.CurrentTextBoxValue.Value;
            scaleParams.UpperPrice = nvcUpperBound.CurrentTextBoxValue.Value;
            // Only true when the toggle is both enabled and checked.
            scaleParams.ReduceOnly = tglReduceOnly.Enabled && tglReduceOnly.Checked;
            prms = scaleParams;
            return true;
        }

        /// <summary>
        /// The bounds are reset and _pricesSet is cleared before the null check, so selecting no
        /// instrument still empties both boxes. A null PriceStepSize falls back to an increment of
        /// 1.
        /// </summary>
        public override async Task SelectNewInstrument(Sandwich.Forms.SWInstrument_Display instrument)
        {
            if(!MustSelectNewInstrument(instrument))
            {
                return;
            }
            _selectedInstrument = instrument;

            ResetNumericValueControl(nvcLowerBound);
            ResetNumericValueControl(nvcUpperBound);

            _pricesSet = false;

            if (instrument is null)
            {
                return;
            }

            ucScaleVisual1.PriceStepSize = instrument.PriceStepSize;

            nvcLowerBound.IncrementSize = instrument.PriceStepSize ?? 1;
            nvcUpperBound.IncrementSize = instrument.PriceStepSize ?? 1;

            ucScaleVisual1.QuoteCurrency = instrument.QuoteCurrency;
            ucScaleVisual1.QtyDefaultCurrency = instrument.DefaultQuantityCurrency;

            SetReduceOnlyToggleOnInstrumentChange(tglReduceOnly);
        }

        public string GetInfoMessage()
        {
            return ExecutionAlgoHelper.Instance.GetAlgoDescription(AlgoName);
        }

        /// <summary>
        /// Does nothing, so clicks on the order book leave this ticket unchanged.
        /// </summary>
        public async Task SetQuantityPriceOnOrderBookClicked(OrderBookEntryEventArgs orderBookArgs)
        {
            // Nothing for now..
        }

        public void UpdateUserSettings()
        {
            //Nothing for now...
        }

        /// <summary>
        /// The base UpdateBBO calls for both bound controls run on the caller's thread. The rest is
        /// run on the UI thread through Invoke when needed. It returns early unless the helper
        /// matches the selected instrument and both bid and ask are present and nonzero.
        /// </summary>
        public void UpdateBBO()
        {
            try
            {
                if (Disposing)
                {
                    return; // Silently ignore
                }

                UpdateBBO(nvcLowerBound);
                UpdateBBO(nvcUpperBound);

                Action action = new Action(() =>
                {
                    try
                    {
                        if (_tradeHelper is null)
                        {
                            return;
                        }

                        if (_selectedInstrument is null)
                        {
                            return;
                        }

                        if (!_tradeHelper.IsCorrectInstrument(_selectedInstrument))
                        {
                            return;
                        }

                        if (!_tradeHelper.Ask.HasValue || !_tradeHelper.Bid.HasValue)
                        {
                            return;
                        }

                        if (_tradeHelper.Bid.Value == 0)
                        {
                            return;
                        }

                        if (_tradeHelper.Ask.Value == 0)
                        {
                            return;
                        }

                        // If these change that's fine
                        ucScaleVisual1.BestBid = _tradeHelper.Bid.Value;
                        ucScaleVisual1.BestOffer = _tradeHelper.Ask.Value;

                        // If it's not yet set then let's take some example values
                        if (_pricesSet)
                        {
                            return;
                        }

                        // Seeds the bounds 1% outside the touch: a bid of 20000 gives a lower
                        // bound of 19800, and an ask of 20010 gives an upper bound of 20210.10.
                        nvcLowerBound.Value = _tradeHelper.Bid.Value * (99.0m / 100.0m);
                        nvcUpperBound.Value = _tradeHelper.Ask.Value * (101.0m / 100.0m);
                        _pricesSet = true;

                        return;


                    }
                    catch (Exception ex)
                    {
                        Loggers.Instance?.LoggerSync?.Error_UI(ex);
                    }
                });

                // Invoke blocks the calling thread until the action has run on the UI thread.
                if (InvokeRequired)
                {
                    Invoke(action);
                }
                else
                {
                    action.Invoke();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Refreshes the clip size label and then the preview, in the same order as the clip slider
        /// handler.
        /// </summary>
        public async Task UpdateExchangeQuantity()
        {
            await UpdateOrderSize();
            SetScaleOrders();
        }

        /// <summary>
        /// Ignores any action that is not an AlgoTradeAction for this algo carrying ScaleParams.
        /// The clip count goes through UpdateNumberOfOrders, so a null or zero count leaves the
        /// slider unchanged.
        /// </summary>
        public void SetTradeAction(TradeAction tradeAction)
        {
            if (tradeAction is not AlgoTradeAction algoTradeAction)
            {
                return;
            }

            if (algoTradeAction.AlgoName != AlgoName)
            {
                return;
            }

            if (algoTradeAction.Parameters is not ScaleParams scaleParams)
            {
                return;
            }

            UpdateNumberOfOrders(scaleParams.NumberOfClips);
            nvcLowerBound.Value = scaleParams.LowerPrice;
            nvcUpperBound.Value = scaleParams.UpperPrice;
            // Scaling by 10 and casting to int truncates, so 0.35 becomes 3, and a null factor
            // becomes 0.
            sldPriceDistribution.Value = (int)(scaleParams.DistributionFactor.GetValueOrDefault() * 10);
            tglReduceOnly.Checked = scaleParams.ReduceOnly;
        }

        public void TrySetReduceOnly(bool reduceOnly)
        {
            // Checked only when reduce-only is requested and the selected instrument supports it
            // for algos; with no instrument it is unchecked.
            tglReduceOnly.Checked = reduceOnly && _selectedInstrument?.ReduceOnlySupportedForAlgos == true;
        }

        #endregion

        #region Private

        /// <summary>
        /// Passes the UpdateOrderSize method group; the overload used is the one matching the
        /// delegate type that EditQuantityLabelControl takes.
        /// </summary>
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

        /// <summary>
        /// Opens an editor seeded with the current slider value; the entered number comes back
        /// through UpdateNumberOfOrders.
        /// </summary>
        private void lblNumOrders_Click(object sender, EventArgs e)
        {
            try
            {
                EditLabelControl(lblNumOrders, sldNumOrders.Value, UpdateNumberOfOrders, false);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Null and zero are ignored. A value above 100 shows a warning but is still assigned to
        /// the slider. Convert.ToInt32 rounds half to even, so 6.5 gives 6 and 7.5 gives 8.
        /// </summary>
        private void UpdateNumberOfOrders(decimal? numOrders)
        {
            if (!numOrders.HasValue)
            {
                return;
            }

            if (numOrders.Value == 0)
            {
                return;
            }

            if (numOrders.Value > 100)
            {
                swMessageBox.Show("Maximum number of clips is 100" + Environment.NewLine + Environment.NewLine + "Certain exchanges have limits on the number of open orders allowed", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            sldNumOrders.Value = Convert.ToInt32(numOrders.Value);
        }

        /// <summary>
        /// Turns a requested clip size into a clip count: 1000 total at 300 per clip gives 3.33,
        /// which UpdateNumberOfOrders rounds to 3. Null or zero sizes, and a zero total, change
        /// nothing.
        /// </summary>
        private void UpdateOrderSize(decimal? orderSize)
        {
            if (!orderSize.HasValue)
            {
                return;
            }

            if (orderSize.Value == 0)
            {
                return;
            }

            var qty = _tradeHelper.GetQtyToTrade() ?? 0;
            if (qty == 0)
            {
                return;
            }

            UpdateNumberOfOrders(qty / orderSize);

        }

        #endregion

        #region Designer

        /// <summary>
        /// Container for the designer components; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tpnlScale;
        private swEditLabel lblOrderSize;
        private Sandwich.CustomControls.swInfoLabel lblInfoClipSize;
        private Sandwich.CustomControls.swInfoLabel lblInfoNumClips;
        private swEditLabel lblNumOrders;
        /// <summary>
        /// Clip count slider, ranging from 5 to 100 with a default of 10.
        /// </summary>
        private Sandwich.CustomControls.swSlider sldNumOrders;
        private Sandwich.CustomControls.swInfoLabel lblInfoLowerPriceBound;
        private Sandwich.CustomControls.swInfoLabel lblInfoUpperPriceBound;
        private NumericValueControl nvcLowerBound;
        private NumericValueControl nvcUpperBound;
        private Sandwich.CustomControls.swInfoLabel lblInfoPriceDistribution;
        /// <summary>
        /// Vertical distribution slider ranging from -10 to 10, read everywhere as value / 10.
        /// </summary>
        private Sandwich.CustomControls.swSlider sldPriceDistribution;
        private System.Windows.Forms.Panel panel1;
        private Sandwich.CustomControls.swButton btnBarBottom;
        private Sandwich.CustomControls.swButton btnBarTop;
        private ucScaleVisual ucScaleVisual1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private Sandwich.CustomControls.swInfoLabel lblReduceOnly;
        private Sandwich.CustomControls.swToggle tglReduceOnly;

        /// <summary>
        /// Disposes the designer components only on an explicit dispose, then defers to the base
        /// class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each ValueChanged and TextBoxTextChanged handler is attached after its control's initial
        /// Value is set, so those designer assignments do not trigger preview rebuilds. Both bound
        /// controls have a minimum of 0 and disallow zero. The preview starts with bounds of 20000
        /// and 30000 until the bound handlers overwrite them.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucScale));
            this.tpnlScale = new System.Windows.Forms.TableLayoutPanel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblReduceOnly = new Sandwich.CustomControls.swInfoLabel();
            this.tglReduceOnly = new Sandwich.CustomControls.swToggle();
            this.panel2 = new System.Windows.Forms.Panel();
            this.ucScaleVisual1 = new ucScaleVisual();
            this.panel1 = new System.Windows.Forms.Panel();
            this.sldPriceDistribution = new Sandwich.CustomControls.swSlider();
            this.btnBarTop = new Sandwich.CustomControls.swButton();
            this.btnBarBottom = new Sandwich.CustomControls.swButton();
            this.lblInfoClipSize = new Sandwich.CustomControls.swInfoLabel();
            this.lblInfoNumClips = new Sandwich.CustomControls.swInfoLabel();
            this.sldNumOrders = new Sandwich.CustomControls.swSlider();
            this.lblInfoLowerPriceBound = new Sandwich.CustomControls.swInfoLabel();
            this.nvcLowerBound = new NumericValueControl();
            this.lblInfoPriceDistribution = new Sandwich.CustomControls.swInfoLabel();
            this.lblInfoUpperPriceBound = new Sandwich.CustomControls.swInfoLabel();
            this.lblOrderSize = new swEditLabel();
            this.lblNumOrders = new swEditLabel();
            this.nvcUpperBound = new NumericValueControl();
            this.tpnlScale.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tpnlScale
            // 
            this.tpnlScale.ColumnCount = 4;
            this.tpnlScale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.tpnlScale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlScale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlScale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.tpnlScale.Controls.Add(this.panel3, 0, 3);
            this.tpnlScale.Controls.Add(this.panel2, 0, 7);
            this.tpnlScale.Controls.Add(this.lblInfoClipSize, 0, 2);
            this.tpnlScale.Controls.Add(this.lblInfoNumClips, 0, 0);
            this.tpnlScale.Controls.Add(this.sldNumOrders, 0, 1);
            this.tpnlScale.Controls.Add(this.lblInfoLowerPriceBound, 0, 4);
            this.tpnlScale.Controls.Add(this.nvcLowerBound, 0, 5);
            this.tpnlScale.Controls.Add(this.lblInfoPriceDistribution, 0, 6);
            this.tpnlScale.Controls.Add(this.lblInfoUpperPriceBound, 2, 4);
            this.tpnlScale.Controls.Add(this.lblOrderSize, 1, 2);
            this.tpnlScale.Controls.Add(this.lblNumOrders, 2, 0);
            this.tpnlScale.Controls.Add(this.nvcUpperBound, 2, 5);
            this.tpnlScale.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpnlScale.Location = new System.Drawing.Point(0, 0);
            this.tpnlScale.Name = "tpnlScale";
            this.tpnlScale.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.tpnlScale.RowCount = 8;
            this.tpnlScale.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlScale.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlScale.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlScale.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlScale.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlScale.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlScale.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlScale.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlScale.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlScale.Size = new System.Drawing.Size(334, 377);
            this.tpnlScale.TabIndex = 6;
            // 
            // panel3
            // 
            this.tpnlScale.SetColumnSpan(this.panel3, 2);
            this.panel3.Controls.Add(this.lblReduceOnly);
            this.panel3.Controls.Add(this.tglReduceOnly);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(23, 88);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(141, 24);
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
            // panel2
            // 
            this.tpnlScale.SetColumnSpan(this.panel2, 4);
            this.panel2.Controls.Add(this.ucScaleVisual1);
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(23, 193);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(288, 181);
            this.panel2.TabIndex = 7;
            // 
            // ucScaleVisual1
            // 
            this.ucScaleVisual1.BestBid = 0m;
            this.ucScaleVisual1.BestOffer = 0m;
            this.ucScaleVisual1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucScaleVisual1.Location = new System.Drawing.Point(33, 0);
            this.ucScaleVisual1.LowerBound = 20000m;
            this.ucScaleVisual1.Name = "ucScaleVisual1";
            this.ucScaleVisual1.PriceStepSize = null;
            this.ucScaleVisual1.QtyDefaultCurrency = "USD";
            this.ucScaleVisual1.QuoteCurrency = "USD";
            this.ucScaleVisual1.Size = new System.Drawing.Size(255, 181);
            this.ucScaleVisual1.TabIndex = 7;
            this.ucScaleVisual1.UpperBound = 30000m;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.sldPriceDistribution);
            this.panel1.Controls.Add(this.btnBarTop);
            this.panel1.Controls.Add(this.btnBarBottom);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(33, 181);
            this.panel1.TabIndex = 7;
            // 
            // sldPriceDistribution
            // 
            this.sldPriceDistribution.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sldPriceDistribution.FillSlider = false;
            this.sldPriceDistribution.GripDiameter = 12F;
            this.sldPriceDistribution.IncrementSize = 1;
            this.sldPriceDistribution.Location = new System.Drawing.Point(0, 24);
            this.sldPriceDistribution.MaxValue = 10;
            this.sldPriceDistribution.MinValue = -10;
            this.sldPriceDistribution.Name = "sldPriceDistribution";
            this.sldPriceDistribution.Orientation = Sandwich.CustomControls.Orientation.Vertical;
            this.sldPriceDistribution.ShowButtons = false;
            this.sldPriceDistribution.Size = new System.Drawing.Size(33, 133);
            this.sldPriceDistribution.SliderHeight = 4F;
            this.sldPriceDistribution.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.sldPriceDistribution.TabIndex = 112;
            this.sldPriceDistribution.Value = 0;
            this.sldPriceDistribution.ValueChanged += new System.EventHandler<Sandwich.CustomControls.SliderEventArgs>(this.sldPriceDistribution_ValueChanged);
            // 
            // btnBarTop
            // 
            this.btnBarTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnBarTop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBarTop.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnBarTop.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnBarTop.Image = (System.Drawing.Image)resources.GetObject("btnBarTop.Image");
            this.btnBarTop.ImageDisabled = (System.Drawing.Image)resources.GetObject("btnBarTop.ImageDisabled");
            this.btnBarTop.Location = new System.Drawing.Point(0, 0);
            this.btnBarTop.Name = "btnBarTop";
            this.btnBarTop.ShowBorder = false;
            this.btnBarTop.Size = new System.Drawing.Size(33, 24);
            this.btnBarTop.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.btnBarTop.TabIndex = 108;
            this.btnBarTop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnBarTop.UseVisualStyleBackColor = true;
            this.btnBarTop.Click += new System.EventHandler(this.btnDistribution_Click);
            // 
            // btnBarBottom
            // 
            this.btnBarBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnBarBottom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBarBottom.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnBarBottom.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnBarBottom.Image = (System.Drawing.Image)resources.GetObject("btnBarBottom.Image");
            this.btnBarBottom.ImageDisabled = (System.Drawing.Image)resources.GetObject("btnBarBottom.ImageDisabled");
            this.btnBarBottom.Location = new System.Drawing.Point(0, 157);
            this.btnBarBottom.Name = "btnBarBottom";
            this.btnBarBottom.ShowBorder = false;
            this.btnBarBottom.Size = new System.Drawing.Size(33, 24);
            this.btnBarBottom.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.btnBarBottom.TabIndex = 107;
            this.btnBarBottom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnBarBottom.UseVisualStyleBackColor = true;
            this.btnBarBottom.Click += new System.EventHandler(this.btnDistribution_Click);
            // 
            // lblInfoClipSize
            // 
            this.lblInfoClipSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoClipSize.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblInfoClipSize.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoClipSize.HideInPrivacyMode = false;
            this.lblInfoClipSize.InfoText = null;
            this.lblInfoClipSize.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoClipSize.Location = new System.Drawing.Point(23, 55);
            this.lblInfoClipSize.Name = "lblInfoClipSize";
            this.lblInfoClipSize.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoClipSize.PrivacyModeReplacementText = "***";
            this.lblInfoClipSize.Size = new System.Drawing.Size(69, 30);
            this.lblInfoClipSize.TabIndex = 90;
            this.lblInfoClipSize.Text = "Clip Size";
            this.lblInfoClipSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoClipSize.WidgetLabelFontSize = 15F;
            // 
            // lblInfoNumClips
            // 
            this.tpnlScale.SetColumnSpan(this.lblInfoNumClips, 2);
            this.lblInfoNumClips.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoNumClips.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblInfoNumClips.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblInfoNumClips.HideInPrivacyMode = false;
            this.lblInfoNumClips.InfoText = null;
            this.lblInfoNumClips.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoNumClips.Location = new System.Drawing.Point(23, 0);
            this.lblInfoNumClips.Name = "lblInfoNumClips";
            this.lblInfoNumClips.PrivacyModeReplacementText = "***";
            this.lblInfoNumClips.Size = new System.Drawing.Size(141, 25);
            this.lblInfoNumClips.TabIndex = 85;
            this.lblInfoNumClips.Text = "Number of Clips";
            this.lblInfoNumClips.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoNumClips.WidgetLabelFontSize = 15F;
            // 
            // sldNumOrders
            // 
            this.tpnlScale.SetColumnSpan(this.sldNumOrders, 4);
            this.sldNumOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sldNumOrders.FillSlider = true;
            this.sldNumOrders.GripDiameter = 12F;
            this.sldNumOrders.IncrementSize = 1;
            this.sldNumOrders.Location = new System.Drawing.Point(23, 28);
            this.sldNumOrders.MaxValue = 100;
            this.sldNumOrders.MinValue = 5;
            this.sldNumOrders.Name = "sldNumOrders";
            this.sldNumOrders.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
            this.sldNumOrders.ShowButtons = true;
            this.sldNumOrders.Size = new System.Drawing.Size(288, 24);
            this.sldNumOrders.SliderHeight = 4F;
            this.sldNumOrders.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.sldNumOrders.TabIndex = 89;
            this.sldNumOrders.Value = 10;
            this.sldNumOrders.ValueChanged += new System.EventHandler<Sandwich.CustomControls.SliderEventArgs>(this.sldNumOrders_ValueChanged);
            // 
            // lblInfoLowerPriceBound
            // 
            this.tpnlScale.SetColumnSpan(this.lblInfoLowerPriceBound, 2);
            this.lblInfoLowerPriceBound.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoLowerPriceBound.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblInfoLowerPriceBound.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblInfoLowerPriceBound.HideInPrivacyMode = false;
            this.lblInfoLowerPriceBound.InfoText = null;
            this.lblInfoLowerPriceBound.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoLowerPriceBound.Location = new System.Drawing.Point(23, 115);
            this.lblInfoLowerPriceBound.Name = "lblInfoLowerPriceBound";
            this.lblInfoLowerPriceBound.PrivacyModeReplacementText = "***";
            this.lblInfoLowerPriceBound.Size = new System.Drawing.Size(141, 25);
            this.lblInfoLowerPriceBound.TabIndex = 106;
            this.lblInfoLowerPriceBound.Text = "Lower Price Bound";
            this.lblInfoLowerPriceBound.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoLowerPriceBound.WidgetLabelFontSize = 15F;
            // 
            // nvcLowerBound
            // 
            this.nvcLowerBound.AllowZeroValue = false;
            this.nvcLowerBound.BackColor = System.Drawing.Color.Transparent;
            this.nvcLowerBound.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.nvcLowerBound.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.tpnlScale.SetColumnSpan(this.nvcLowerBound, 2);
            this.nvcLowerBound.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcLowerBound.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcLowerBound.HideOnMouseClickOffControl = false;
            this.nvcLowerBound.HighlightCurrency = false;
            this.nvcLowerBound.HighlightOnFocus = true;
            this.nvcLowerBound.IncrementDecrementWidth = 20;
            this.nvcLowerBound.IncrementSize = 1m;
            this.nvcLowerBound.IsApproxomateValue = false;
            this.nvcLowerBound.IsDefaultQuantityUnit = false;
            this.nvcLowerBound.IsEditData = false;
            this.nvcLowerBound.Location = new System.Drawing.Point(24, 143);
            this.nvcLowerBound.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.nvcLowerBound.MaximumValue = decimal.MaxValue;
            this.nvcLowerBound.MinimumValue = 0m;
            this.nvcLowerBound.Name = "nvcLowerBound";
            this.nvcLowerBound.Padding = new System.Windows.Forms.Padding(1);
            this.nvcLowerBound.PaddingFillColour = System.Drawing.Color.Silver;
            this.nvcLowerBound.PricingWidgetSelectAndExecuteSettings = PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcLowerBound.SelectedCurrency = null;
            this.nvcLowerBound.ShowAcceptButton = false;
            this.nvcLowerBound.ShowIncrementButtons = true;
            this.nvcLowerBound.Size = new System.Drawing.Size(139, 24);
            this.nvcLowerBound.TabIndex = 109;
            this.nvcLowerBound.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcLowerBound.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcLowerBound.ValidateOnValueChange = false;
            this.nvcLowerBound.Value = 0m;
            this.nvcLowerBound.ValueSelectionWidgetEnabled = false;
            this.nvcLowerBound.ValueType = CurrencyType.Price;
            this.nvcLowerBound.TextBoxTextChanged += new System.EventHandler(this.nvcBound_TextChanged);
            // 
            // lblInfoPriceDistribution
            // 
            this.tpnlScale.SetColumnSpan(this.lblInfoPriceDistribution, 4);
            this.lblInfoPriceDistribution.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoPriceDistribution.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblInfoPriceDistribution.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblInfoPriceDistribution.HideInPrivacyMode = false;
            this.lblInfoPriceDistribution.InfoText = null;
            this.lblInfoPriceDistribution.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoPriceDistribution.Location = new System.Drawing.Point(23, 170);
            this.lblInfoPriceDistribution.Name = "lblInfoPriceDistribution";
            this.lblInfoPriceDistribution.PrivacyModeReplacementText = "***";
            this.lblInfoPriceDistribution.Size = new System.Drawing.Size(288, 20);
            this.lblInfoPriceDistribution.TabIndex = 111;
            this.lblInfoPriceDistribution.Text = "Price Distribution";
            this.lblInfoPriceDistribution.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoPriceDistribution.WidgetLabelFontSize = 15F;
            // 
            // lblInfoUpperPriceBound
            // 
            this.tpnlScale.SetColumnSpan(this.lblInfoUpperPriceBound, 2);
            this.lblInfoUpperPriceBound.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoUpperPriceBound.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblInfoUpperPriceBound.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblInfoUpperPriceBound.HideInPrivacyMode = false;
            this.lblInfoUpperPriceBound.InfoText = null;
            this.lblInfoUpperPriceBound.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoUpperPriceBound.Location = new System.Drawing.Point(170, 115);
            this.lblInfoUpperPriceBound.Name = "lblInfoUpperPriceBound";
            this.lblInfoUpperPriceBound.PrivacyModeReplacementText = "***";
            this.lblInfoUpperPriceBound.Size = new System.Drawing.Size(141, 25);
            this.lblInfoUpperPriceBound.TabIndex = 107;
            this.lblInfoUpperPriceBound.Text = "Upper Price Bound";
            this.lblInfoUpperPriceBound.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoUpperPriceBound.WidgetLabelFontSize = 15F;
            // 
            // lblOrderSize
            // 
            this.lblOrderSize.AlwaysShowPencil = true;
            this.tpnlScale.SetColumnSpan(this.lblOrderSize, 3);
            this.lblOrderSize.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblOrderSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblOrderSize.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblOrderSize.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblOrderSize.HideInPrivacyMode = false;
            this.lblOrderSize.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblOrderSize.Location = new System.Drawing.Point(98, 55);
            this.lblOrderSize.Name = "lblOrderSize";
            this.lblOrderSize.PrivacyModeReplacementText = "***";
            this.lblOrderSize.Size = new System.Drawing.Size(213, 30);
            this.lblOrderSize.TabIndex = 105;
            this.lblOrderSize.Text = "≈0USD";
            this.lblOrderSize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblOrderSize.WidgetLabelFontSize = 15F;
            this.lblOrderSize.Click += new System.EventHandler(this.lblOrderSize_Click);
            // 
            // lblNumOrders
            // 
            this.lblNumOrders.AlwaysShowPencil = true;
            this.tpnlScale.SetColumnSpan(this.lblNumOrders, 2);
            this.lblNumOrders.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblNumOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblNumOrders.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblNumOrders.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblNumOrders.HideInPrivacyMode = false;
            this.lblNumOrders.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblNumOrders.Location = new System.Drawing.Point(170, 0);
            this.lblNumOrders.Name = "lblNumOrders";
            this.lblNumOrders.PrivacyModeReplacementText = "***";
            this.lblNumOrders.Size = new System.Drawing.Size(141, 25);
            this.lblNumOrders.TabIndex = 87;
            this.lblNumOrders.Text = "10";
            this.lblNumOrders.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblNumOrders.WidgetLabelFontSize = 15F;
            this.lblNumOrders.Click += new System.EventHandler(this.lblNumOrders_Click);
            // 
            // nvcUpperBound
            // 
            this.nvcUpperBound.AllowZeroValue = false;
            this.nvcUpperBound.BackColor = System.Drawing.Color.Transparent;
            this.nvcUpperBound.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.nvcUpperBound.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.tpnlScale.SetColumnSpan(this.nvcUpperBound, 2);
            this.nvcUpperBound.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcUpperBound.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcUpperBound.HideOnMouseClickOffControl = false;
            this.nvcUpperBound.HighlightCurrency = false;
            this.nvcUpperBound.HighlightOnFocus = true;
            this.nvcUpperBound.IncrementDecrementWidth = 20;
            this.nvcUpperBound.IncrementSize = 1m;
            this.nvcUpperBound.IsApproxomateValue = false;
            this.nvcUpperBound.IsDefaultQuantityUnit = false;
            this.nvcUpperBound.IsEditData = false;
            this.nvcUpperBound.Location = new System.Drawing.Point(171, 143);
            this.nvcUpperBound.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.nvcUpperBound.MaximumValue = decimal.MaxValue;
            this.nvcUpperBound.MinimumValue = 0m;
            this.nvcUpperBound.Name = "nvcUpperBound";
            this.nvcUpperBound.Padding = new System.Windows.Forms.Padding(1);
            this.nvcUpperBound.PaddingFillColour = System.Drawing.Color.Silver;
            this.nvcUpperBound.PricingWidgetSelectAndExecuteSettings = PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcUpperBound.SelectedCurrency = null;
            this.nvcUpperBound.ShowAcceptButton = false;
            this.nvcUpperBound.ShowIncrementButtons = true;
            this.nvcUpperBound.Size = new System.Drawing.Size(139, 24);
            this.nvcUpperBound.TabIndex = 110;
            this.nvcUpperBound.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcUpperBound.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcUpperBound.ValidateOnValueChange = false;
            this.nvcUpperBound.Value = 0m;
            this.nvcUpperBound.ValueSelectionWidgetEnabled = false;
            this.nvcUpperBound.ValueType = CurrencyType.Price;
            this.nvcUpperBound.TextBoxTextChanged += new System.EventHandler(this.nvcBound_TextChanged);
            // 
            // ucScale
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tpnlScale);
            this.Name = "ucScale";
            this.Size = new System.Drawing.Size(334, 377);
            this.tpnlScale.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
