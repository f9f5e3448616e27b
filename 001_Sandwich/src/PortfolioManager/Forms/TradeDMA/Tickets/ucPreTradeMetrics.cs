/*
 * Shows pre-trade estimates for the selected instrument: sweep price and slippage for both the buy
 * and the sell side, plus the order size as a share of 24-hour volume. UpdatePreTradeMetrics
 * builds every string from _tradeHelper.PreTradeMetrics on the calling thread, then applies them
 * in one action on the UI thread. SelectNewInstrument resets all five value labels to "-" until
 * the next update. Load subscribes to ThemeColors.ThemeChanged and the designer's Dispose
 * unsubscribes, so the static event does not keep a disposed control alive.
 */
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public partial class ucPreTradeMetrics : ucTicketBase
    {
        public ucPreTradeMetrics()
        {
            InitializeComponent();
        }

        private async void ucPreTradeMetrics_Load(object sender, EventArgs e)
        {
            try
            {
                SetColors();
                // Pairs with the unsubscribe in Dispose; subscribing anywhere else would need the
                // same pairing.
                ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

                // In the designer only the colours are applied; tooltips are skipped.
                if (IsInDesignMode) return;

                // Only swInfoLabel items with non-empty InfoText get a tooltip, including
                // lblInfoSlippage, whose InfoText is read from the resource file.
                foreach (var item in tableLayoutPanel1.Controls)
                {
                    if (item is swInfoLabel lbl && lbl != null && !string.IsNullOrEmpty(lbl.InfoText))
                    {
                        toolTip1.SetToolTip(lbl, lbl.InfoText);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logging errors are swallowed because an exception escaping an async void handler
                // would crash the process.
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucPreTradeMetrics_Load));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Counts ObjectDisposedExceptions caught in UpdatePreTradeMetrics; a warning is written on
        /// every fifth one.
        /// </summary>
        private int _objectDisposedExceptionCounter = 0;
        public async Task UpdatePreTradeMetrics()
        {
            try
            {
                if (Disposing || IsDisposed) return;

                // All texts are computed before marshalling, so the UI-thread action only compares
                // and assigns strings.
                string buySweep = GetSweepText(BuySell.Buy);
                string sellSweep = GetSweepText(BuySell.Sell);

                string buySlippage = GetSlippageText(BuySell.Buy);
                string sellSlippage = GetSlippageText(BuySell.Sell);

                string pov = GetPOVText();

                Action action = () =>
                {
                    // Each label is assigned only when its text differs, so repeated updates with
                    // equal values leave it untouched.
                    if (lblBuySweep.Text != buySweep) lblBuySweep.Text = buySweep;
                    if (lblSellSweep.Text != sellSweep) lblSellSweep.Text = sellSweep;

                    if (lblBuySlippage.Text != buySlippage) lblBuySlippage.Text = buySlippage;
                    if (lblSellSlippage.Text != sellSlippage) lblSellSlippage.Text = sellSlippage;

                    if (lblPOV.Text != pov) lblPOV.Text = pov;
                };

                // Invoke is synchronous and blocks the caller until the UI thread runs the action;
                // disposal between the check above and this call lands in the catch below.
                if (InvokeRequired)
                    Invoke(action);
                else
                    action();
            }
            catch (ObjectDisposedException)
            {
                _objectDisposedExceptionCounter++;

                // With the modulo test, the warning path runs at counts 5, 10, 15 and so on.
                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{Name} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) " +
                        $"and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. " +
                        $"Please sort out logic to prevent this.", null);
                }
            }
        }

        /// <summary>
        /// Buy values take PositiveGreen and sell values NegativeRed; lblPOV keeps its default
        /// colour.
        /// </summary>
        private void SetColors()
        {
            BackColor = ThemeColors.WB_BackColor;

            lblBuySweep.ForeColor = lblBuySlippage.ForeColor = ThemeColors.PositiveGreen;
            lblSellSweep.ForeColor = lblSellSlippage.ForeColor = ThemeColors.NegativeRed;
        }

        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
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

        public override async Task SelectNewInstrument(SWInstrument_Display? instrument)
        {
            // When MustSelectNewInstrument returns false, the stored instrument and the label
            // texts stay as they are.
            if (!MustSelectNewInstrument(instrument)) return;

            _selectedInstrument = instrument;

            SetLabelText(lblBuySweep, "-");
            SetLabelText(lblBuySlippage, "-");

            SetLabelText(lblSellSweep, "-");
            SetLabelText(lblSellSlippage, "-");

            SetLabelText(lblPOV, "-");
        }

        /// <summary>
        /// Marshals a single text change onto the label's UI thread, and skips the assignment when
        /// the text is already equal.
        /// </summary>
        private void SetLabelText(Label lbl, string text)
        {
            Action action = () =>
            {
                if (lbl.Text == text) return;

                lbl.Text = text;
            };

            if (lbl.InvokeRequired)
                lbl.Invoke(action);
            else
                action();
        }

        /// <summary>
        /// Returns "-" unless the helper, a matching instrument, the metrics and QuantityToTrade
        /// all exist. It also returns "-" when the estimated fill cannot cover the quantity. For
        /// example, with quantity 10 and a buy FilledSize of 7.5, the result is "-".
        /// </summary>
        private string GetSlippageText(BuySell buySell)
        {
            string hyphen = "-";

            if (_tradeHelper == null) return hyphen;
            if (_selectedInstrument == null) return hyphen;
            if (!_tradeHelper.IsCorrectInstrument(_selectedInstrument)) return hyphen;
            if (_tradeHelper.PreTradeMetrics == null) return hyphen;
            if (_tradeHelper.PreTradeMetrics.QuantityToTrade == null) return hyphen;

            if (buySell is BuySell.Buy && _tradeHelper.PreTradeMetrics.EstimatedMarketFillBuy.FilledSize < _tradeHelper.PreTradeMetrics.QuantityToTrade.Value)
            {
                return hyphen;
            }

            // Sell filled size is compared by absolute value, so a negative size such as -12
            // covers a quantity of 10.
            if (buySell is BuySell.Sell && Math.Abs(_tradeHelper.PreTradeMetrics.EstimatedMarketFillSell.FilledSize) < _tradeHelper.PreTradeMetrics.QuantityToTrade.Value)
            {
                return hyphen;
            }

            if (buySell is BuySell.Buy)
            {
                if (_tradeHelper.PreTradeMetrics.EstimatedMarketFillBuy.Slippage != null)
                {
                    // "P2" multiplies by 100 and keeps two decimals; in en-US, 0.0012 becomes
                    // "0.12%".
                    return _tradeHelper.PreTradeMetrics.EstimatedMarketFillBuy.Slippage.Value.ToString("P2");
                }
            }
            if (buySell is BuySell.Sell)
            {
                if (_tradeHelper.PreTradeMetrics.EstimatedMarketFillSell.Slippage != null)
                {
                    return _tradeHelper.PreTradeMetrics.EstimatedMarketFillSell.Slippage.Value.ToString("P2");
                }
            }

            return hyphen;
        }

        /// <summary>
        /// Uses the same guards as GetSlippageText, but when liquidity is short it returns an
        /// insufficient-liquidity message instead of "-".
        /// </summary>
        private string GetSweepText(BuySell buySell)
        {
            string hyphen = "-";

            if (_tradeHelper == null) return hyphen;
            if (_selectedInstrument == null) return hyphen;
            if (!_tradeHelper.IsCorrectInstrument(_selectedInstrument)) return hyphen;

            if (_tradeHelper.PreTradeMetrics == null) return hyphen;
            if (_tradeHelper.PreTradeMetrics.QuantityToTrade == null) return hyphen;

            if (buySell is BuySell.Buy && _tradeHelper.PreTradeMetrics.EstimatedMarketFillBuy.FilledSize < _tradeHelper.PreTradeMetrics.QuantityToTrade.Value)
            {
                return "Insuf. Liq.";
            }

            if (buySell is BuySell.Sell && Math.Abs(_tradeHelper.PreTradeMetrics.EstimatedMarketFillSell.FilledSize) < _tradeHelper.PreTradeMetrics.QuantityToTrade.Value)
            {
                return "Insuf Liq.";
            }

            // Decimal places follow the instrument's price step. If GetDecimals returns 2, the
            // format is "N2" and 1234.5 shows as "1,234.50" in en-US.
            var decimals = NumberUtils.GetDecimals(_selectedInstrument.PriceStepSize);

            var format = $"N{decimals}";

            if (buySell is BuySell.Buy)
            {
                if (_tradeHelper.PreTradeMetrics.EstimatedMarketFillBuy.AveragePrice != null)
                {
                    return _tradeHelper.PreTradeMetrics.EstimatedMarketFillBuy.AveragePrice.Value.ToString(format) ?? "";
                }
            }
            if (buySell is BuySell.Sell)
            {
                if (_tradeHelper.PreTradeMetrics.EstimatedMarketFillSell.AveragePrice != null)
                {
                    return _tradeHelper.PreTradeMetrics.EstimatedMarketFillSell.AveragePrice.Value.ToString(format) ?? "";
                }
            }

            return hyphen;
        }

        /// <summary>
        /// Unlike the sweep and slippage texts, this one does not require QuantityToTrade. It only
        /// needs PercentageOf24HrVol, which is shown with "P2"; in en-US, 0.05 becomes "5.00%".
        /// </summary>
        private string GetPOVText()
        {
            string hyphen = "-";

            if (_tradeHelper == null) return hyphen;
            if (_selectedInstrument == null) return hyphen;
            if (!_tradeHelper.IsCorrectInstrument(_selectedInstrument)) return hyphen;

            if (_tradeHelper.PreTradeMetrics == null) return hyphen;
            if (_tradeHelper.PreTradeMetrics.PercentageOf24HrVol == null) return hyphen;

            return _tradeHelper.PreTradeMetrics.PercentageOf24HrVol.Value.ToString("P2");
        }
    }
}
