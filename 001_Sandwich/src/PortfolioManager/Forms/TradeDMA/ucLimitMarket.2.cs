/*
 * Turns this ticket panel's inputs into an order request, either a limit order or a market order.
 * SwitchOrderType decides which inputs are shown. SelectNewInstrument, SwitchOrderType and
 * time-in-force changes each re-check which optional toggles the instrument allows, and a toggle
 * that is not allowed is unchecked. GetOrder then reads the price input, the toggles and the
 * stored slippage fraction, together with the trade helper set through SetTradeHelper, to build an
 * SWPlaceOrder. If the max-slippage toggle is checked, a market order is sent as a fill-or-kill
 * limit order priced off the best bid or ask.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Sandwich.Forms;
using HtmlAgilityPack;
using MITEVEX.Engine.DataServer;
using Newtonsoft.Json;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public partial class ucLimitMarket : Tickets.ucTicketBase, IDefaultTrading
    {
        #region members

        private OrderType _orderType;
        /// <summary>
        /// Stored as a fraction, not a percent: 0.01 means 1%. UpdateMaxSlippage divides its
        /// percent input by 100 to get it.
        /// </summary>
        decimal _maxSlippage;

        #endregion

        #region properties

        public OrderType OrderType
        {
            get { return _orderType; }
            set { _orderType = value; }
        }

        /// <summary>
        /// Always None for this ticket.
        /// </summary>
        public TradeConfirmationKind PlacementKind { get { return TradeConfirmationKind.None; } }

        /// <summary>
        /// Besides enabling or disabling, this replaces the info text and its tooltip. Disabling
        /// also unchecks the toggle, so GetOrder cannot turn a market order into a slippage-limited
        /// one.
        /// </summary>
        public void EnableMaxSlippage(bool enable, string infoText)
        {
            tglMaxSlippage.Enabled = enable;
            if (!enable)
                tglMaxSlippage.Checked = false;

            lblMaxSlippage.Enabled = enable;
            lblInfoMaxSlippage.InfoText = infoText;
            toolTip1.SetToolTip(lblInfoMaxSlippage, infoText);
        }

        /// <summary>
        /// Always false, so this ticket supplies no trading buttons of its own.
        /// </summary>
        public bool HasOwnTradingButtons { get { return false; } }

        public decimal? Price { get { return ucPriceInput1.Price; } }

        public event EventHandler PriceChanged;

        #endregion

        #region constructors

        ucLimitMarket()
        {
            InitializeComponent();

            // The setting is scaled by 100 because UpdateMaxSlippage takes a percent.
            UpdateMaxSlippage(UserSettings.Instance.DefaultMaxSlippageForMarketOrders * 100);

            toolTip1.SetToolTip(lblInfoMaxSlippage, lblInfoMaxSlippage.InfoText);
            toolTip1.SetToolTip(lblInfoPostOnly, lblInfoPostOnly.InfoText);
            toolTip1.SetToolTip(lblInfoReduceOnly, lblInfoReduceOnly.InfoText);

            SetTheme();

            // This handler re-applies the table colours whenever the theme changes.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// The order type is applied after the designer layout, so the rows and height start out
        /// matching the requested type.
        /// </summary>
        public ucLimitMarket(OrderType orderType) : this()
        {
            SwitchOrderType(orderType);
        }

        private void SetTheme()
        {
            SetTablePanelColors(tableLayoutPanel1.Controls);
        }

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetTheme();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        #endregion

        #region override

        public override async Task SelectNewInstrument(SWInstrument_Display selectedInstrument)
        {
            // The same instance is ignored, so the price input is not reset for no reason.
            if (selectedInstrument == _selectedInstrument)
                return;

            if (!MustSelectNewInstrument(selectedInstrument))
            {
                // Only the margin mode is carried over when no full switch is needed.
                _selectedInstrument.MarginMode = selectedInstrument.MarginMode;
                return;
            }

            _selectedInstrument = selectedInstrument;

            await ucPriceInput1.SelectNewInstrument(selectedInstrument);

            // With no instrument the toggles keep their current enabled state.
            if (selectedInstrument == null)
                return;

            // Max slippage needs fill-or-kill support, because GetOrder places slippage-limited
            // orders as fill-or-kill limit orders.
            bool supportsFillOrKill = _selectedInstrument.SupportedTimeInForce.Contains(TimeInForce.FillOrKill);

            EnableToggle(tglMaxSlippage, supportsFillOrKill);
            EnableToggle(tglPostOnly, SupportsPostOnly());
            EnableToggle(tglReduceOnly, SupportsReduceOnly());
        }

        /// <summary>
        /// Post only is offered only for a limit order on an instrument that allows it, with the
        /// time in force set to good-till-canceled.
        /// </summary>
        private bool SupportsPostOnly()
        {
            if (_selectedInstrument == null)
                return false;
            if (OrderType != OrderType.Limit)
                return false;
            if (!_selectedInstrument.PostOnlySupported)
                return false;
            if (ucPriceInput1.TimeInForce != TimeInForce.GoodTillCanceled)
                return false;
            return true;
        }

        /// <summary>
        /// Reduce only is never offered for spot instruments or in hedge mode. Market orders depend
        /// on an instrument flag, and limit orders on whether the current time in force is in the
        /// instrument's reduce-only list.
        /// </summary>
        private bool SupportsReduceOnly()
        {
            if (_selectedInstrument == null)
                return false;
            if (_selectedInstrument.InstrumentKindSW == InstrumentKindSW.Spot)
                return false; // cannot do reduce only for spot
            if (_selectedInstrument.HedgeMode)
                return false;

            if (OrderType == OrderType.Market)
                return _selectedInstrument.ReduceOnlyMarketSupported;
            else
                return _selectedInstrument.ReduceOnlyTIFSupported.Contains(ucPriceInput1.TimeInForce);
        }

        public void SwitchOrderType(OrderType orderType)
        {
            // Nothing is re-laid out unless the type actually changes.
            if (orderType == _orderType)
                return;

            _orderType = orderType;

            bool isLimit = _orderType == OrderType.Limit;

            ucPriceInput1.Visible = isLimit;
            // Row 1 holds the max-slippage controls and row 3 holds post only. Collapsing one row
            // to height 0 and giving the other 25 swaps which row shows.
            tableLayoutPanel1.RowStyles[1].Height = isLimit ? 0 : 25;

            lblMaxSlippage.Visible = !isLimit;
            tglMaxSlippage.Visible = !isLimit;
            tableLayoutPanel1.RowStyles[3].Height = isLimit ? 25 : 0;
            tglPostOnly.Visible = isLimit;
            EnableToggle(tglPostOnly, SupportsPostOnly());
            EnableToggle(tglReduceOnly, SupportsReduceOnly());


            int newHeight = 0;

            // Hidden controls still keep their Height, so the sum includes the price input either
            // way. For a market order it is subtracted: with the designer sizes of 57 and 100, a
            // limit ticket is 157 high and a market ticket 100.
            foreach (Control ctrl in Controls)
                newHeight += ctrl.Height;

            Height = isLimit ? newHeight : newHeight - ucPriceInput1.Height;
        }

        private void ucPriceInput1_PriceChanged(object sender, EventArgs e)
        {
            try
            {
                // The panel's own PriceChanged is raised with this control as sender.
                PriceChanged?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        private void ucPriceInput1_TimeInForceChanged(object sender, EventArgs e)
        {
            try
            {
                // Both toggles depend on the time in force, so they are re-checked on every change
                // to it.
                EnableToggle(tglPostOnly, SupportsPostOnly());
                EnableToggle(tglReduceOnly, SupportsReduceOnly());
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// A disabled toggle is also unchecked, because GetOrder reads tglMaxSlippage.Checked and
        /// tglPostOnly.Checked without checking Enabled.
        /// </summary>
        private void EnableToggle(CustomControls.swToggle tgl, bool enable)
        {
            tgl.Enabled = enable;
            if (!enable)
                tgl.Checked = false;
        }

        private void lblMaxSlippage_Click(object sender, EventArgs e)
        {
            try
            {
                Label lbl = sender as Label;
                if (lbl == null)
                    return;

                // The stored fraction is turned back into a percent for editing, and
                // UpdateMaxSlippage receives the edited value.
                EditLabelControl(lbl, _maxSlippage * 100, UpdateMaxSlippage, true, false);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        private void UpdateMaxSlippage(decimal? value)
        {
            // A null value, such as from an edit that gave no value, leaves the current slippage
            // as it is.
            if (value == null)
                return;

            _maxSlippage = value.Value / 100;
            // The % format multiplies by 100 again. For example, an input of 1.5 is stored as
            // 0.015 and shown as "1.5 %".
            lblMaxSlippage.Text = _maxSlippage.ToString("0.## %");
        }

        public void UpdateUserSettings()
        {
        }

        public async Task SetQuantityPriceOnOrderBookClicked(OrderBookEntryEventArgs orderBookArgs)
        {
            // Only the clicked price is used; the order book's quantity is not applied here.
            if (orderBookArgs.PriceClicked)
                ucPriceInput1.Price = orderBookArgs.Price;
        }

        public string GetInfoMessage()
        {
            // For example, "Place a Limit Order".
            return $"Place a {OrderType} Order";
        }

        public bool GetOrder(OrderSide side, out SWPlaceOrder swOrder, out string errorMessage)
        {
            swOrder = null;
            errorMessage = "";

            if (_tradeHelper == null)
            {
                errorMessage = "Trade helper was not yet instantiated";
                return false;
            }

            // The branch follows the trade helper's order type, not this control's OrderType
            // property.
            if (_tradeHelper.OrderType == OrderType.Limit)
            {
                var swOrderLimit = new SWPlaceLimitOrder { OrderActionSource = OrderActionSource.Ticket };

                var timeInForce = ucPriceInput1.TimeInForce;
                if (timeInForce == TimeInForce.None)
                {
                    errorMessage = "Could not determine Time in Force";
                    return false;
                }
                else
                {
                    swOrderLimit.TimeInForce = timeInForce;

                    // PostOnly is set only for good-till-canceled, matching SupportsPostOnly.
                    if (timeInForce == TimeInForce.GoodTillCanceled)
                        swOrderLimit.PostOnly = tglPostOnly.Checked;
                }

                // A price of zero is rejected the same way as a missing price.
                if (ucPriceInput1.Price == null || ucPriceInput1.Price == decimal.Zero)
                {
                    errorMessage = "Please specify price for limit order";
                    return false;
                }
                else
                    swOrderLimit.Price = ucPriceInput1.Price.GetValueOrDefault(); 

                swOrder = swOrderLimit;
            }
            else if (_tradeHelper.OrderType == OrderType.Market)
            {
                // If 'Use max slippage' is checked, the market order is placed as a fill-or-kill limit order
                if (tglMaxSlippage.Checked)
                {
                    var swOrderMarket = new SWPlaceLimitOrder { OrderActionSource = OrderActionSource.Ticket };

                    swOrderMarket.TimeInForce = TimeInForce.FillOrKill;
                    decimal slippagePrice = GetMaxSlippagePrice(side);

                    // A zero price means there was no side, no trade helper or no bid/ask to work
                    // from.
                    if (slippagePrice == decimal.Zero)
                    {
                        errorMessage = "Could not get price to set max slippage";
                        return false;
                    }

                    swOrderMarket.Price = slippagePrice;
                    swOrder = swOrderMarket;
                }
                else
                    swOrder = new SWPlaceMarketOrder { OrderActionSource = OrderActionSource.Ticket };
            }
            else
            {
                errorMessage = "Trade Helper did not have an order type";
                return false;
            }

            // The quantity check runs only after the order object is built, so a missing quantity
            // is reported only when the price checks pass.
            decimal? quantity = GetQuantityToTradeFromOrderSide(side);
            if (quantity == null || quantity.Value == decimal.Zero)
            {
                errorMessage = "Please specify a quantity for the order";
                return false;
            }

            swOrder.Quantity = quantity.Value;

            // The margin mode comes from the selected instrument, and only when the helper's
            // instrument requires one.
            if (_tradeHelper.Instrument.MarginModeRequired)
                swOrder.MarginMode = _selectedInstrument.MarginMode;

            swOrder.SymbolSW = _tradeHelper.Instrument.SymbolSW;
            swOrder.OrderSide = side;
            // Reduce only counts only while its toggle is enabled.
            swOrder.ReduceOnly = tglReduceOnly.Enabled && tglReduceOnly.Checked;

            return true;
        }

        /// <summary>
        /// Buy-type sides cap the price above the ask and round down to the price step; sell-type
        /// sides cap it below the bid and round up. For example, an ask of 100 and a slippage of
        /// 0.01 gives 101 before rounding. A missing helper or missing bid/ask passes 0.
        /// </summary>
        private decimal GetMaxSlippagePrice(OrderSide side)
        {
            switch (side)
            {
                case OrderSide.Buy:
                case OrderSide.Cover:
                case OrderSide.TpBuy:
                    return InstrumentHelper.RoundPriceStepSizeDown(_selectedInstrument, _tradeHelper?.Ask * (1 + _maxSlippage) ?? default);

                case OrderSide.Sell:
                case OrderSide.Short:
                case OrderSide.TpSell:
                    return InstrumentHelper.RoundPriceStepSizeUp(_selectedInstrument, _tradeHelper?.Bid * (1 - _maxSlippage) ?? default);

                case OrderSide.None:
                default:
                    return decimal.Zero;
            }
        }

        public override void SetTradeHelper(SWTradeHelper tradeHelper)
        {
            base.SetTradeHelper(tradeHelper);
            // The price input receives the same helper, so it can fill in prices from bid and ask.
            ucPriceInput1.SetTradeHelper(tradeHelper);
        }

        public void UpdateBBO()
        {
            // Skipped while disposing, so the price input is not updated during teardown.
            if (this.Disposing)
                return;

            ucPriceInput1.SetPriceOnBBOChanged();
        }

        public async Task UpdateExchangeQuantity()
        {

        }

        public void SetTradeAction(Tickets.TradeAction tradeAction)
        {
            // Only place-order actions are copied; any other action leaves the ticket unchanged.
            if (tradeAction is not Tickets.PlaceOrderTradeAction placeOrderTradeAction) return;
            
            // The flag is copied as is, without the SupportsReduceOnly check that TrySetReduceOnly
            // applies.
            tglReduceOnly.Checked = placeOrderTradeAction.Order.ReduceOnly;

            if (placeOrderTradeAction.Order is SWPlaceLimitOrder limitOrder)
            {
                tglPostOnly.Checked = limitOrder.PostOnly;
                ucPriceInput1.Price = limitOrder.Price;
                ucPriceInput1.TimeInForce = limitOrder.TimeInForce;
            }
            else
            {
                // A non-limit order cannot be post only, so any leftover check is cleared.
                tglPostOnly.Checked = false;
            }
        }

        public void TrySetReduceOnly(bool reduceOnly)
        {
            // The request is ignored when reduce only is not supported for the current instrument
            // and order type.
            tglReduceOnly.Checked = reduceOnly && SupportsReduceOnly();
        }
        #endregion
    }
}
