/*
 * Displays one execution algo's instrument, account, ordered quantity, state with percent filled,
 * and a progress bar of filled and working volume. SelectNewAlgo binds the algo and fills the
 * labels, either through its params and feedback (live path) or through its algo info (cached
 * path). UpdateAlgo passes feedback for the bound algo to UpdateFeedback, which refreshes the
 * volume fields that pnlProgress_Paint reads. The theme subscription made in the constructor is
 * removed in Dispose.
 */
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.Enums;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces.Algos.Execution;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public partial class ucAlgoDetailVisual : UserControl
    {
        private ISessionAlgo _algo = null;
        private decimal _totalVolume = 0;
        private decimal _volumeFilled = 0;
        private decimal _activeVolume = 0;
        /// <summary>
        /// Filled share as a percentage, or 0 when there is no total. For example, 2.5 filled of 10
        /// gives 25.
        /// </summary>
        private decimal _percentFilled
        {
            get
            {
                if (_totalVolume == 0)
                {
                    return 0;
                }

                return (_volumeFilled / _totalVolume) * 100;
            }
        }
        /// <summary>
        /// Chooses the bar colour: green for Buy, red otherwise.
        /// </summary>
        private BuySell _buySell = BuySell.Buy;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]    
        [Browsable(false)]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        public ucAlgoDetailVisual()
        {
            this.InitializeComponent();  
            this.DoubleBuffered = true;
            // Panel's DoubleBuffered property is protected, so reflection sets it. This stops the
            // bar flickering on every Invalidate.
            typeof(Panel).InvokeMember("DoubleBuffered", System.Reflection.BindingFlags.SetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, pnlProgress, new object[] { true });
            this.SetColors();
            // A static event keeps this control referenced until Dispose unsubscribes.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        private void SetColors()
        {
            this.lblSelectedInstrument.ForeColor = ThemeColors.LBL_PlainText;
            this.lblSelectedAccount.ForeColor = ThemeColors.LBL_PlainText;
            this.lblQuantityFilled.ForeColor = ThemeColors.LBL_ActiveLinkColor;
            this.lblQuantity.ForeColor = ThemeColors.LBL_PlainText;
            this.pnlProgress.Invalidate();
        }

        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                this.SetColors();
            }
            catch (Exception ex)
            {
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged)); } catch (Exception) { }
            }
        }

        public void Clear()
        {
            // With no bound algo, UpdateAlgo and UpdateFeedback do nothing until SelectNewAlgo is
            // called again.
            _algo = null;
            lblSelectedInstrument.Text = "-";
            lblSelectedInstrument.Image = null;
            lblSelectedAccount.Text = "-";
            lblSelectedAccount.Image = null;
            _totalVolume = 0;
            _activeVolume = 0;
            _volumeFilled = 0;
            lblQuantity.Text = "";
            lblQuantityFilled.ForeColor = ThemeColors.LBL_ActiveLinkColor;
            lblQuantityFilled.Text = "-";
        }

        public void SelectNewAlgo(ISessionAlgo algo)
        {
            // A null argument keeps whatever algo was bound before.
            if (algo == null)
            {
                return;
            }

            this._algo = algo;

            var feedback = algo.GetFeedbackBase();

            if (!algo.WasLoadedFromCache())
            {
                var algodata = algo.GetParamsBase(); 

                if (algodata != null)
                {
                    // The six leading spaces leave room for the 16×16 icon, which is aligned
                    // middle-left in the same label.
                    this.lblSelectedInstrument.Text = new string(' ', 6) + algodata.AccountInstrument.SymbolExchange;
                    this.lblSelectedInstrument.Image = ImageUtils.GetCoinImage(algodata.AccountInstrument.BaseCurrency, 16, 16);
                    this.lblSelectedAccount.Text = new string(' ', 6) + algodata.ApiKeyDTO.AccountName;
                    this.lblSelectedAccount.Image = ImageUtils.GetExchangeImage(algodata.ApiKeyDTO.ExchangeName);
                    this._buySell = algodata.BuySell;
                    // The absolute value is used because the side is shown separately, taken from
                    // BuySell.
                    var quantity = Math.Abs(algodata.TotalOrderQuantity);
                    var decimals = NumberUtils.GetDecimals(quantity);
                    var sQuantity = quantity.ToString("N" + decimals);
                    this.lblQuantity.Text = $"{algodata.BuySell.ToString()} {sQuantity} {algodata.AccountInstrument.GetDefaultQuantityCurrency()}";
                    this.lblQuantityFilled.ForeColor = ThemeColors.LBL_ActiveLinkColor;
                }

                // Fills the volume fields and the state label, and repaints the bar.
                UpdateFeedback(feedback);
            }
            else
            {
                //loaded from cache
                var info = algo.GetAlgoInfo();
                // Cached algos show plain text with no icons or padding, and no currency after the
                // quantity.
                this.lblSelectedInstrument.Text = info.SymbolExchange;
                this.lblSelectedInstrument.Image = null;
                this.lblSelectedAccount.Text = info.AccountName;
                this.lblSelectedAccount.Image = null;
                var algodata = algo.GetParamsBase();
                var qty = Math.Abs(algodata.TotalOrderQuantity);
                var dec = NumberUtils.GetDecimals(qty);
                var sQty = qty.ToString("N" + dec);
                this.lblQuantity.Text = algodata.BuySell.ToString() + " " + sQty;

                // Failed (Error) or stopped algos show a red "Error" instead of a percentage.
                if (info.State == AlgorithmState.Error || info.State == AlgorithmState.Stopped)
                {
                    this.lblQuantityFilled.ForeColor = Color.Red;
                    this.lblQuantityFilled.Text = "Error";
                }
                else
                {
                    this.lblQuantityFilled.ForeColor = ThemeColors.LBL_ActiveLinkColor;
                    // PercentageofVolumeFilled is treated as a fraction: 0.427 × 100 = 42.7, which
                    // rounds to 43%.
                    this.lblQuantityFilled.Text = $"{info.State} ({Math.Abs(Math.Round(feedback.PercentageofVolumeFilled * 100))}%)";
                }

                // These values are fixed for cached algos, because UpdateFeedback returns early
                // for them. _activeVolume is 0, so the bar shows only the filled part.
                _totalVolume = algodata.TotalOrderQuantity; ;
                _volumeFilled = feedback.FilledVolume;
                _activeVolume = 0;
            }
        }

        public void UpdateAlgo(ISessionAlgo algo)
        {
            if (_algo == null)
            {
                return;
            }

            // Updates for any other algo, compared by AlgoGuid, are dropped.
            if (_algo.GetAlgoInfo().AlgoGuid != algo.GetAlgoInfo().AlgoGuid)
            {
                return;
            }

            UpdateFeedback(algo.GetFeedbackBase());
        } 

        private void UpdateFeedback(ExecutionAlgoFeedbackDTO feedback)
        {
            if (_algo == null || _algo.WasLoadedFromCache())
            {
                return;
            }

            // Absolute values are taken so sell-side negatives still give a positive percentage.
            // For example, a total of −10 and a fill of −4 give 40%.
            _totalVolume = Math.Abs(feedback.TotalVolumeToPlace);
            _volumeFilled = Math.Abs(feedback.FilledVolume);
            _activeVolume = Math.Abs(feedback.UnfilledActiveVolume);           

            this.lblQuantityFilled.Text = $"{_algo.GetAlgoInfo().State} ({Math.Abs(Math.Round(_percentFilled))}%)";
            this.pnlProgress.Invalidate();
        }        

        private async void pnlProgress_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                var panel = sender as Panel;
                if (panel == null)
                {
                    return;
                }

                // The rectangle is one pixel smaller than the panel so the outline drawn by
                // DrawRectangle stays inside it.
                var borders = new Rectangle(0, 0, panel.Width - 1, panel.Height - 1);

                var g = e.Graphics;
                // The ratio is pixels per unit of volume. For example, a width of 363 and a total
                // of 10 give 36.3. Filled 4 plus active 2 then spans 217.8 pixels, of which 145.2
                // are filled.
                var ratio = borders.Width / (float)_totalVolume;
                var w = ratio * (float)(_volumeFilled + _activeVolume);
                var wFilled = ratio * (float)_volumeFilled;

                var dimProgress = new RectangleF(
                    borders.Left,
                    borders.Top,
                    w,
                    borders.Height);

                var dimProgressFilled = new RectangleF(
                    borders.Left,
                    borders.Top,
                    wFilled,
                    borders.Height);

                var color = _buySell == BuySell.Buy ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed;

                // The drawing order matters: silver for filled plus working volume first, then the
                // side colour over the filled part, then the outline on top.
                g.FillRectangle(new SolidBrush(Color.Silver), dimProgress);
                g.FillRectangle(new SolidBrush(color), dimProgressFilled);
                g.DrawRectangle(new Pen(ThemeColors.LBL_DMAPlainText), borders);
            }
            catch (Exception ex)
            {
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(pnlProgress_Paint)); } catch (Exception) { }
            }
        }
    }
}
