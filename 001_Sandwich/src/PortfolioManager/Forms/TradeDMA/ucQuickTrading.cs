/*
 * A quick-trade widget: a grid of preset buttons, each turning one click into a market or limit
 * order for the selected account and instrument. The order is handed out through the PlaceOrder
 * event rather than sent from here. Each swQuickTradeButton carries its order type, post-only
 * flag, time in force, bid/ask reference and tick increment, and btnTrade_Click reads them. The
 * button's grid column decides its side: columns 0 and 1 buy, columns 2 and 3 sell. Account and
 * instrument selection, the hedge-mode Open/Close radio buttons and the simple/expanded user
 * setting all feed back into button sides, header labels, row heights and the control's Height.
 */
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.UIModels;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;

using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public partial class ucQuickTrading : Tickets.ucTicketBase, IDefaultTrading
    {
        public ucQuickTrading()
        {
            InitializeComponent();
            // UpdateButtonSide and SetLabels run before any instrument is selected, so every
            // button starts as plain Buy or Sell and the headers read Buy and Sell.
            UpdateButtonSide();
            SetLabels();
            UpdateUserSettings();
            // Starts with the grid hidden; with no account GetHeight counts none of the grid rows,
            // so the control collapses until SelectNewAccount receives an account.
            SetTradingButtonsVisible(false);
            SetTheme();
            // This static-event subscription is removed again in Dispose; without that, the theme
            // event would keep a disposed control alive and call into it.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }
        /// <summary>
        /// Colours follow the grid column, not the button's Side: columns 0 and 1 get the positive
        /// colour, columns 2 and 3 the negative one. Only Button controls are recoloured, so the
        /// header label and panel1 are skipped.
        /// </summary>
        private void SetTheme()
        {
            this.lblBuy.ForeColor = this.lblSell.ForeColor = ThemeColors.LBL_DMAPlainText;
            foreach (Control c in this.tpnlTradeButtons.Controls)
            {
                if (c is Button btn)
                {
                    var cellPos = tpnlTradeButtons.GetCellPosition(c);
                    Color color = cellPos.Column <= 1 ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed;
                    btn.BackColor = color;
                    btn.FlatAppearance.BorderColor = color;
                    btn.ForeColor = ThemeColors.White;
                }
            }

            rbtnOpen.FontSize = rbtnClose.FontSize = 10;
            rbtnOpen.FontBold = rbtnClose.FontBold = true;
        }

        /// <summary>
        /// Async void handlers cannot pass exceptions to the caller, so failures are logged here,
        /// and a failing logger is swallowed so the UI thread never sees an exception.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetTheme();
            }
            catch (Exception lEX)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(lEX); } catch (Exception) { }
            }
        }
        #region Constants
        /// <summary>
        /// Margin sizes in pixels shared by SetUpExpandedView and SetUpSimpleView: outer edge, gap
        /// between a large button and its small ones, centre gap between the buy and sell halves,
        /// and top/bottom.
        /// </summary>
        int _paddingSide = 7;
        int _paddingSplit = 2;
        int _paddingMiddle = 5;
        int _paddingTopBottom = 3;
        #endregion

        /// <summary>
        /// Re-declared only to hide it from designer serialization; the real height is computed at
        /// run time by GetHeight.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new int Height
        {
            get { return base.Height; }
            set { base.Height = value; }
        }
        /// <summary>
        /// Fixed answers for the trading interface: quick trades never reduce-only, have no single
        /// price and bring their own buttons.
        /// </summary>
        public bool ReduceOnly { get { return false; } }
        public event EventHandler ReduceOnlyCheckChanged;
        public TradeConfirmationKind PlacementKind { get { return TradeConfirmationKind.QuickTrade; } }
        public decimal? Price { get { return null; } }
        public bool HasOwnTradingButtons { get { return true; } }
        #region Order UI
        /// <summary>
        /// The only way an order leaves this control; raised by btnTrade_Click.
        /// </summary>
        public event EventHandler<PlaceSWOrderEventArgs> PlaceOrder;

        #endregion

        #region UI functions
        private void SetUpExpandedView()
        {
            this.tpnlTradeButtons.SetColumnSpan(this.btnTakeAsk, 1);
            this.tpnlTradeButtons.SetColumnSpan(this.btnOfferAsk, 1);
            this.tpnlTradeButtons.SetColumnSpan(this.btnOfferBid, 1);
            this.tpnlTradeButtons.SetColumnSpan(this.btnTakeBid, 1);

            // Row 3 (the market row) is never resized by either view, so its designer height of 50
            // is the reference. The expanded view gives rows 1, 2, 4 and 5 that full height, so
            // each small button gets a 50 px row and each large button spans two of them.
            var rowHeight = tpnlTradeButtons.RowStyles[3].Height;
            tpnlTradeButtons.RowStyles[1].Height = tpnlTradeButtons.RowStyles[2].Height = rowHeight;
            tpnlTradeButtons.RowStyles[4].Height = tpnlTradeButtons.RowStyles[5].Height = rowHeight;

            this.btnTakeAskPlusCustom.Visible = true;
            this.btnTakeAskPlus1.Visible = true;
            this.btnOfferAskPlus1.Visible = true;
            this.btnOfferAskMinus1.Visible = true;
            this.btnOfferBidPlus1.Visible = true;
            this.btnOfferBidMinus1.Visible = true;
            this.btnTakeBidMinus1.Visible = true;
            this.btnTakeBidMinusCustom.Visible = true;

            // Large buttons get the split gap on their right and the small buttons sit against it,
            // so each large button and its pair of small ones read as one group.
            this.btnTakeAsk.Margin = new Padding(_paddingSide, _paddingTopBottom, _paddingSplit, _paddingTopBottom);
            this.btnTakeAskPlusCustom.Margin = new Padding(_paddingSplit, _paddingTopBottom, _paddingMiddle, _paddingSplit);
            this.btnTakeAskPlus1.Margin = new Padding(_paddingSplit, _paddingSplit, _paddingMiddle, _paddingTopBottom);

            this.btnMarketBuy.Margin = new Padding(_paddingSide, _paddingTopBottom, _paddingMiddle, _paddingTopBottom);

            this.btnOfferBid.Margin = new Padding(_paddingSide, _paddingTopBottom, _paddingSplit, _paddingTopBottom);
            this.btnOfferBidPlus1.Margin = new Padding(_paddingSplit, _paddingTopBottom, _paddingMiddle, _paddingSplit);
            this.btnOfferBidMinus1.Margin = new Padding(_paddingSplit, _paddingSplit, _paddingMiddle, _paddingTopBottom);

            this.btnOfferAsk.Margin = new Padding(_paddingMiddle, _paddingTopBottom, _paddingSplit, _paddingTopBottom);
            this.btnOfferAskPlus1.Margin = new Padding(_paddingSplit, _paddingTopBottom, _paddingSide, _paddingSplit);
            this.btnOfferAskMinus1.Margin = new Padding(_paddingSplit, _paddingSplit, _paddingSide, _paddingTopBottom);


            this.btnMarketSell.Margin = new Padding(_paddingMiddle, _paddingTopBottom, _paddingSide, _paddingTopBottom);

            this.btnTakeBid.Margin = new Padding(_paddingMiddle, _paddingTopBottom, _paddingSplit, _paddingTopBottom);
            this.btnTakeBidMinus1.Margin = new Padding(_paddingSplit, _paddingTopBottom, _paddingSide, _paddingSplit);
            this.btnTakeBidMinusCustom.Margin = new Padding(_paddingSplit, _paddingSplit, _paddingSide, _paddingTopBottom);
        }

        /// <summary>
        /// The simple view hides the eight tick-offset buttons and widens each large button over
        /// the freed column.
        /// </summary>
        private void SetUpSimpleView()
        {
            this.btnTakeAskPlusCustom.Visible = false;
            this.btnTakeAskPlus1.Visible = false;
            this.btnOfferAskPlus1.Visible = false;
            this.btnOfferAskMinus1.Visible = false;
            this.btnOfferBidPlus1.Visible = false;
            this.btnOfferBidMinus1.Visible = false;
            this.btnTakeBidMinus1.Visible = false;
            this.btnTakeBidMinusCustom.Visible = false;

            this.tpnlTradeButtons.SetColumnSpan(this.btnTakeAsk, 2);
            this.tpnlTradeButtons.SetColumnSpan(this.btnOfferAsk, 2);
            this.tpnlTradeButtons.SetColumnSpan(this.btnOfferBid, 2);
            this.tpnlTradeButtons.SetColumnSpan(this.btnTakeBid, 2);

            // Halving rows 1, 2, 4 and 5 to 25 keeps each large button, which still spans two
            // rows, at 50 px, the same height as the market row.
            var rowHeight = tpnlTradeButtons.RowStyles[3].Height;
            tpnlTradeButtons.RowStyles[1].Height = tpnlTradeButtons.RowStyles[2].Height = rowHeight / 2;
            tpnlTradeButtons.RowStyles[4].Height = tpnlTradeButtons.RowStyles[5].Height = rowHeight / 2;

            this.btnTakeAsk.Margin = btnMarketBuy.Margin = this.btnOfferBid.Margin = new Padding(_paddingSide, _paddingTopBottom, _paddingMiddle, _paddingTopBottom);
            this.btnOfferAsk.Margin = this.btnMarketSell.Margin = this.btnTakeBid.Margin = new Padding(_paddingMiddle, _paddingTopBottom, _paddingSide, _paddingTopBottom);
        }

        /// <summary>
        /// Sums the Open/Close strip (only in hedge mode) and the grid's absolute rows (only with
        /// an account). Grid rows are 25+50+50+50+50+50+10 = 285 expanded and 25+25+25+50+25+25+10
        /// = 185 simple. A hedge-mode instrument adds tpnlOpenClose.Height on top.
        /// </summary>
        private int GetHeight()
        {
            int height = 0;
            height += _selectedInstrument == null ? 0 : (_selectedInstrument.HedgeMode ? tpnlOpenClose.Height : 0);
            height += _selectedAccount == null ? 0 : (int)GetTpnlHeight(tpnlTradeButtons);

            return height;
        }
        /// <summary>
        /// Only Absolute rows are counted, so the last auto-sized row and the panel's own padding
        /// add nothing.
        /// </summary>
        private float GetTpnlHeight(TableLayoutPanel tpnl)
        {
            float height = 0;
            foreach (RowStyle rs in tpnl.RowStyles)
            {
                if (rs.SizeType == SizeType.Absolute)
                {
                    height += rs.Height;
                }
            }
            return height;
        }
        #endregion

        #region Trading functions
        #region DMA Selection
        /// <summary>
        /// After the base class handles the selection, the grid is shown only if _selectedAccount
        /// is set, and the height is recomputed inside SetTradingButtonsVisible.
        /// </summary>
        public override async Task SelectNewAccount(ISWExchange account, ExchangeName? exchangeName = null)
        {
            await base.SelectNewAccount(account, exchangeName);

            this.SetTradingButtonsVisible(_selectedAccount != null);
            if (_selectedAccount == null)
                return;

            UpdateButtonSide();
        }
        public void SetTradingButtonsVisible(bool visible)
        {
            this.tpnlTradeButtons.Visible = visible;
            int height = GetHeight();
            if (this.Height != height)
                this.Height = height;
        }
        public override async Task SelectNewInstrument(SWInstrument_Display instrument)
        {
            // Skips the work when it is the same object, or the same exchange symbol with no
            // hedge-mode change, so button sides and layout are not rebuilt needlessly.
            if (_selectedInstrument == instrument)
                return;

            if (_selectedInstrument != null)
            {
                if (_selectedInstrument.IsSameExchangeSWSymbol(instrument))
                {
                    if (!_selectedInstrument.HedgeModeUpdateRequired(instrument))
                    {
                        return;
                    }
                }
            }

            // Hides Open/Close before switching; labels are set again at the end, once the new
            // instrument's hedge mode is known.
            this.tpnlOpenClose.Visible = false;
            SetLabels();

            _selectedInstrument = instrument;
            if (_selectedInstrument == null)
                return;

            UpdateButtonSide();

            this.tpnlOpenClose.Visible = _selectedInstrument.HedgeMode;
            int height = GetHeight();
            if (this.Height != height)
                this.Height = height;
            SetLabels();
        }

        // If Hedge Mode is in Effect, quick buttons will have an extra side => Open/Close positions
        // Selection is controlled with two RadioButtons: "Open" positions, "Close" positions
        private void UpdateButtonSide()
        {
            foreach (Control c in this.tpnlTradeButtons.Controls)
            {
                if (c is not swQuickTradeButton btn)
                    continue;

                SetOrderSide(btn);
            }
        }
        /// <summary>
        /// Overwrites the designer's Side. The buy half becomes Buy, or OpenLong/CloseShort in
        /// hedge mode; the sell half becomes Sell, or OpenShort/CloseLong, following the Open radio
        /// button.
        /// </summary>
        private void SetOrderSide(swQuickTradeButton btn)
        {
            OrderSide side = OrderSide.Buy;
            if (tpnlTradeButtons.GetCellPosition(btn).Column <= 1)
            {
                side = OrderSide.Buy;
                if (_selectedInstrument != null && _selectedInstrument.HedgeMode)
                    side = this.rbtnOpen.Checked ? OrderSide.OpenLong : OrderSide.CloseShort;
            }
            else
            {
                side = OrderSide.Sell;
                if (_selectedInstrument != null && _selectedInstrument.HedgeMode)
                    side = this.rbtnOpen.Checked ? OrderSide.OpenShort : OrderSide.CloseLong;
            }
            btn.Side = side;
        }

        #endregion

        #region Widget Events
        #region Methods
        /// <summary>
        /// Picks the helper's best bid or ask by IsBid, then shifts it by Increment price steps.
        /// Returns null when there is no helper, no instrument or no quote. Without a step size, it
        /// returns the raw quote with the increment ignored.
        /// </summary>
        private decimal? GetOrderPrice(swQuickTradeButton btn)
        {
            decimal? orderPrice = null;

            if (_tradeHelper == null)
                return orderPrice;
            if (_selectedInstrument == null)
                return orderPrice;

            if (btn.IsBid)
                orderPrice = _tradeHelper.Bid;
            else
                orderPrice = _tradeHelper.Ask;

            if (orderPrice == null)
                return orderPrice;

            if (!_selectedInstrument.PriceStepSize.HasValue)
                return orderPrice;

            // E.g. ask 100.50, step 0.05, Increment 5 gives 100.75; Increment -1 on a bid of
            // 100.40 gives 100.35.
            return orderPrice.Value + (_selectedInstrument.PriceStepSize.Value * btn.Increment);
        }
        #endregion
        /// <summary>
        /// Builds the order from the clicked button's settings and the trade helper's quote and
        /// quantity. It bails out silently when account, instrument or helper is missing, and shows
        /// a message box when the price or quantity cannot be determined.
        /// </summary>
        private async void btnTrade_Click(object sender, EventArgs e)
        {
            try
            {
                if (!(sender is swQuickTradeButton btn))
                    return;
                if (_selectedAccount == null)
                    return;
                if (_selectedInstrument == null)
                    return;
                if (_tradeHelper == null)
                    return;

                SWPlaceOrder order;
                if (btn.OrderType == OrderType.Market)
                {
                    order = new SWPlaceMarketOrder();
                }
                else if (btn.OrderType == OrderType.Limit)
                {
                    order = new SWPlaceLimitOrder()
                    {
                        PostOnly = btn.PostOnly,
                        TimeInForce = btn.TIF,
                    };
                    decimal? orderPrice = GetOrderPrice(btn);
                    if (orderPrice == null)
                    {
                        swMessageBox.Show("Could not determine price", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    ((SWPlaceLimitOrder)order).Price = orderPrice.Value;
                }
                else
                {
                    // Caught by the handler's own catch below and logged, so no order is raised.
                    throw new Exception("Order type is not yet supported");
                }

                order.AddOrderCreationSource(OrderCreationSource.QuickTrade);
                order.SymbolSW = _tradeHelper.Instrument.SymbolSW;

                // The quantity comes from the trade helper each click; null and zero are both
                // rejected.
                decimal? qty = _tradeHelper.GetQtyToTrade();
                if (qty == null || qty.Value == 0)
                {
                    swMessageBox.Show("Order quantity must be specified", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                order.OrderSide = btn.Side;
                // Sell-type sides are sent with a negative quantity: a quantity of 2 on Hit Bid
                // gives -2, on Lift Offer +2.
                if (ExchangeUtils.GetBuySellFromOrderSide(order.OrderSide) == MITEVEX.Models.EngineModels.BuySell.Sell)
                    order.Quantity = -qty.Value;
                else
                    order.Quantity = qty.Value;

                if (_tradeHelper.Instrument.MarginModeRequired)
                {
                    // Set margin mode, when the instrument requires it
                    order.MarginMode = _selectedInstrument.MarginMode!;
                }
                // Hands the account key, instrument and order to whoever handles PlaceOrder,
                // tagged as a quick-trade placement for confirmation.
                PlaceOrder?.Invoke(sender, new PlaceSWOrderEventArgs(new PlaceOrderTradeAction(_selectedAccount.SWExchangeInfo!.KeyDTO, _selectedInstrument, order)
                { TradeConfirmationKind = PlacementKind }));

            }
            catch (Exception lEX)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(lEX); } catch (Exception) { }
            }
            return;
        }


        /// <summary>
        /// Both radio buttons use this handler, so switching raises it twice, once for the button
        /// that unchecks and once for the one that checks. Both calls read the same final state, so
        /// the result is the same.
        /// </summary>
        private async void rbtnHedge_CheckChanged(object sender, EventArgs e)
        {
            try
            {
                SetLabels();
                UpdateButtonSide();
            }
            catch (Exception lEX)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(lEX); } catch (Exception) { }
            }
            return;
        }
        /// <summary>
        /// Headers show Buy/Sell unless the instrument is in hedge mode. Then Open gives Open
        /// Long/Open Short and Close gives Close Short/Close Long, matching the sides SetOrderSide
        /// assigns.
        /// </summary>
        private void SetLabels()
        {
            if (_selectedInstrument == null)
            {
                this.lblBuy.Text = "Buy";
                this.lblSell.Text = "Sell";
            }
            else
            {
                if (!_selectedInstrument.HedgeMode)
                {
                    this.lblBuy.Text = "Buy";
                    this.lblSell.Text = "Sell";
                }
                else
                {
                    if (rbtnOpen.Checked)
                    {
                        this.lblBuy.Text = "Open Long";
                        this.lblSell.Text = "Open Short";
                    }
                    else
                    {
                        this.lblBuy.Text = "Close Short";
                        this.lblSell.Text = "Close Long";
                    }
                }
            }
        }
        #endregion

        #region IDefaultTrading
        public bool GetOrder(OrderSide side, out SWPlaceOrder swOrder, out string errorMessage)
        {
            throw new NotImplementedException("Quick Tradihg Widget: Get Order => Developers Investigate");
        }
        #endregion

        /// <summary>
        /// Describes only the four large buttons, not the market or tick-offset buttons.
        /// </summary>
        public string GetInfoMessage()
        {
            return "\"Lift Offer\" is to enter an immediate-or-cancel BUY limit order at a price level equivalent to the prevailing best offer price." +
                "\r\n\r\n\"Place Bid\" is to enter a post-only BUY limit order at a price level equivalent to the prevailing best bid price." +
                "\r\n\r\n\"Hit Bid\" is to enter an immediate-or-cancel SELL limit order at a price level equivalent to the prevailing best bid price." +
                "\r\n\r\n\"Place Offer\" is to enter a post-only SELL limit order at a price level equivalent to the prevailing best offer price.";
        }

        #endregion

        #region IWidget interface implementations

        /// <summary>
        /// Order book clicks do not change anything here, since prices come from the live bid and
        /// ask at click time.
        /// </summary>
        public Task SetQuantityPriceOnOrderBookClicked(OrderBookEntryEventArgs orderBookArgs)
        {
            return Task.CompletedTask;
        }
        /// <summary>
        /// Re-runs itself on the UI thread if called from another thread. It then applies the
        /// simple or expanded view inside a layout suspension and resizes the control to the new
        /// row total.
        /// </summary>
        public void UpdateUserSettings()
        {
            if (InvokeRequired)
            {
                Invoke(UpdateUserSettings);
                return;
            }

            tpnlTradeButtons.SuspendLayout();

            if (UserSettings.Instance.IsSimpleQuickTradingView)
            {
                SetUpSimpleView();
            }
            else
            {
                SetUpExpandedView();
            }

            int height = GetHeight();
            if (this.Height != height)
                this.Height = height;
            tpnlTradeButtons.ResumeLayout();
        }
        #endregion

        /// <summary>
        /// Opens the trading page of the user settings dialog modally; the form is disposed when it
        /// closes.
        /// </summary>
        private async void btnSettings_Click(object sender, EventArgs e)
        {
            try
            {
                using (frmUserSettings lfrm = new frmUserSettings(WinFormsServiceProvider.CredentialsManager.SignedInUser, UserSettingsView.Trading))
                {
                    lfrm.ShowDialog();
                }
            }
            catch (Exception lEX)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(lEX); } catch (Exception) { }
            }
        }

        public async Task UpdateBBO()
        {
        }

        public Task UpdateExchangeQuantity()
        {
            return Task.CompletedTask;
        }
        
        public Task SetTradeAction(TradeAction tradeAction)
        {
            return Task.CompletedTask;
        }

        public void TrySetReduceOnly(bool reduceOnly)
        {
        }

        /// <summary>
        /// A plain Button carrying the order parameters set in the designer. Side is replaced at
        /// run time by SetOrderSide, and TIF defaults to DAY when not set.
        /// </summary>
        class swQuickTradeButton : Button
        {
            public bool PostOnly { get; set; }
            public OrderSide Side { get; set; }
            public OrderType OrderType { get; set; }
            public int Increment { get; set; }

            public bool IsBid { get; set; }
            public TimeInForce TIF { get; set; } = TimeInForce.DAY;
        }
    }
}
