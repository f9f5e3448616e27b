/*
 * Renders a grid of one-click order buttons and turns a click into a market or limit order, which
 * it raises through the PlaceOrder event. Each button carries its own order type, time in force,
 * post-only flag, bid-or-ask reference and tick increment. A button's grid column decides its side
 * and color: columns 0 and 1 buy and columns 2 and 3 sell, and in hedge mode the Open/Close radio
 * buttons turn that into open or close sides. The selected account and instrument decide
 * visibility and height, and the user's simple or expanded setting decides which buttons show and
 * how tall the rows are. Limit prices come from the trade helper's best bid or ask, shifted by the
 * instrument's price step times the button's increment.
 */
using System;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MITEVEX.Engine.Configuration;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using Sandwich.Forms;
using MITEVEX.Engine.Credentials;
using MITEVEX.WebService.Models;
using Sandwich.CustomControls;
using Sandwich.Theming;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public class ucQuickTrading : ucTicketBase, IDefaultTrading
    {
        private TableLayoutPanel tpnlOpenClose;
        private TableLayoutPanel tpnlTradeButtons;
        private Label lblBuy;
        private Label lblSell;
        private swQuickTradeButton btnTakeBid;
        private swQuickTradeButton btnOfferBid;
        private swQuickTradeButton btnMarketSell;
        private swQuickTradeButton btnMarketBuy;
        private swQuickTradeButton btnOfferAsk;
        private swQuickTradeButton btnTakeAsk;
        private swQuickTradeButton btnTakeAskPlus1;
        private swQuickTradeButton btnOfferAskPlus1;
        private swQuickTradeButton btnOfferBidMinus1;
        private swQuickTradeButton btnTakeBidMinus1;
        private Panel panel1;
        private swQuickTradeButton btnTakeAskPlusCustom;
        private swQuickTradeButton btnOfferAskMinus1;
        private swQuickTradeButton btnOfferBidPlus1;
        private swQuickTradeButton btnTakeBidMinusCustom;
        private swRadioButton rbtnClose;
        private swRadioButton rbtnOpen;
        private swButton btnSettings;

        /// <summary>
        /// Kept out of designer serialization; after construction the height in use is the one
        /// assigned from GetHeight whenever the selection, grid visibility or view changes.
        /// </summary>
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public new int Height
        {
            get
            {
                return base.Height;

            }
            set
            {
                base.Height = value;
            }
        }

        /// <summary>
        /// Margin pieces in pixels used by both view setups: side for the control's outer edges,
        /// middle for the gap between the buy and sell halves, split between a main button and its
        /// small increment buttons or between two stacked small buttons, and top/bottom for a
        /// cell's outer vertical edges.
        /// </summary>
        int _paddingSide = 7;
        int _paddingSplit = 2;
        int _paddingMiddle = 5;
        int _paddingTopBottom = 3;
        /// <summary>
        /// Order matters: InitializeComponent creates every control the later calls touch,
        /// UpdateButtonSide replaces the designer Side values by column, UpdateUserSettings applies
        /// the view and margins, and SetTradingButtonsVisible(false) hides the grid until
        /// SelectNewAccount shows it.
        /// </summary>
        public ucQuickTrading() : base()
        {
            InitializeComponent();

            UpdateButtonSide();
            SetLabels();
            UpdateUserSettings();
            SetTradingButtonsVisible(false);
            SetTheme();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        private void SetTheme()
        {
            lblBuy.ForeColor = lblSell.ForeColor = ThemeColors.LBL_DMAPlainText;
            // take bid red => positives
            foreach (Control ctrl in tpnlTradeButtons.Controls)
            {
                // Only Button controls placed directly in the grid are colored; the labels and the
                // settings button inside panel1 keep their own look.
                if (ctrl is Button btn)
                {
                    var pos = tpnlTradeButtons.GetCellPosition(btn);
                    // Same column split as SetOrderSide, so color always matches side: btnOfferBid
                    // in column 0 turns green, btnTakeBidMinus1 in column 3 red.
                    var clr = pos.Column <= 1 ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed;
                    btn.BackColor = clr;
                    btn.FlatAppearance.BorderColor = clr;
                    btn.ForeColor = ThemeColors.White;
                }
            }

            rbtnOpen.FontSize = rbtnClose.FontSize = 10;
            rbtnOpen.FontBold = rbtnClose.FontBold = true;

        }

        /// <summary>
        /// Theme changes arrive through a static event; any exception is logged here rather than
        /// passed back to whoever raised the event.
        /// </summary>
        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetTheme();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
            }
        }

        /// <summary>
        /// The four main buttons shrink to one column so that the 45-pixel columns 1 and 3 hold the
        /// small +/- buttons, and rows 1, 2, 4 and 5 take the market row's height. With the
        /// designer's 50-pixel row 3, the absolute rows total 20+50+50+50+50+50+10 = 280.
        /// </summary>
        private void SetUpExpandedView()
        {
            tpnlTradeButtons.SetColumnSpan(btnTakeAsk, 1);
            tpnlTradeButtons.SetColumnSpan(btnOfferAsk, 1);
            tpnlTradeButtons.SetColumnSpan(btnOfferBid, 1);
            tpnlTradeButtons.SetColumnSpan(btnTakeBid, 1);
            // Row 3 is the market row and is never resized by either view, so it is the reference
            // both views scale from; changing its designer height rescales the whole grid.
            var height = tpnlTradeButtons.RowStyles[3].Height;
            tpnlTradeButtons.RowStyles[1].Height = tpnlTradeButtons.RowStyles[2].Height = height;
            tpnlTradeButtons.RowStyles[4].Height = tpnlTradeButtons.RowStyles[5].Height = height;

            btnTakeAskPlusCustom.Visible = true;
            btnTakeAskPlus1.Visible = true;
            btnOfferAskPlus1.Visible = true;
            btnOfferAskMinus1.Visible = true;
            btnOfferBidPlus1.Visible = true;
            btnOfferBidMinus1.Visible = true;
            btnTakeBidMinus1.Visible = true;
            btnTakeBidMinusCustom.Visible = true;

            btnTakeAsk.Margin = new Padding(_paddingSide, _paddingTopBottom, _paddingSplit, _paddingTopBottom);
            btnTakeAskPlusCustom.Margin = new Padding(_paddingSplit, _paddingTopBottom, _paddingMiddle, _paddingSplit);
            btnTakeAskPlus1.Margin = new Padding(_paddingSplit, _paddingSplit, _paddingMiddle, _paddingTopBottom);
            btnMarketBuy.Margin = new Padding(_paddingSide, _paddingTopBottom, _paddingMiddle, _paddingTopBottom);
            btnOfferBid.Margin = new Padding(_paddingSide, _paddingTopBottom, _paddingSplit, _paddingTopBottom);
            btnOfferBidPlus1.Margin = new Padding(_paddingSplit, _paddingTopBottom, _paddingMiddle, _paddingSplit);
            btnOfferBidMinus1.Margin = new Padding(_paddingSplit, _paddingSplit, _paddingMiddle, _paddingTopBottom);
            btnOfferAsk.Margin = new Padding(_paddingMiddle, _paddingTopBottom, _paddingSplit, _paddingTopBottom);
            btnOfferAskPlus1.Margin = new Padding(_paddingSplit, _paddingTopBottom, _paddingSide, _paddingSplit);
            btnOfferAskMinus1.Margin = new Padding(_paddingSplit, _paddingSplit, _paddingSide, _paddingTopBottom);
            btnMarketSell.Margin = new Padding(_paddingMiddle, _paddingTopBottom, _paddingSide, _paddingTopBottom);
            btnTakeBid.Margin = new Padding(_paddingMiddle, _paddingTopBottom, _paddingSplit, _paddingTopBottom);
            btnTakeBidMinus1.Margin = new Padding(_paddingSplit, _paddingTopBottom, _paddingSide, _paddingSplit);
            btnTakeBidMinusCustom.Margin = new Padding(_paddingSplit, _paddingSplit, _paddingSide, _paddingTopBottom);
        }

        /// <summary>
        /// Hides the eight increment buttons and lets each main button span both columns of its
        /// half. Rows 1, 2, 4 and 5 are halved so that a main button's two rows together match the
        /// market row. With row 3 at 50 this gives 20+25+25+50+25+25+10 = 180 absolute pixels.
        /// </summary>
        private void SetUpSimpleView()
        {
            btnTakeAskPlusCustom.Visible = false;
            btnTakeAskPlus1.Visible = false;
            btnOfferAskPlus1.Visible = false;
            btnOfferAskMinus1.Visible = false;
            btnOfferBidPlus1.Visible = false;
            btnOfferBidMinus1.Visible = false;
            btnTakeBidMinus1.Visible = false;
            btnTakeBidMinusCustom.Visible = false;

            tpnlTradeButtons.SetColumnSpan(btnTakeAsk, 2);
            tpnlTradeButtons.SetColumnSpan(btnOfferAsk, 2);
            tpnlTradeButtons.SetColumnSpan(btnOfferBid, 2);
            tpnlTradeButtons.SetColumnSpan(btnTakeBid, 2);
            var height = tpnlTradeButtons.RowStyles[3].Height;
            tpnlTradeButtons.RowStyles[1].Height = tpnlTradeButtons.RowStyles[2].Height = height / 2;
            tpnlTradeButtons.RowStyles[4].Height = tpnlTradeButtons.RowStyles[5].Height = height / 2;

            // Only side and middle margins are needed here because no increment buttons sit beside
            // the main buttons.
            btnTakeAsk.Margin = btnMarketBuy.Margin = btnOfferBid.Margin = new Padding(_paddingSide, _paddingTopBottom, _paddingMiddle, _paddingTopBottom);
            btnOfferAsk.Margin = btnMarketSell.Margin = btnTakeBid.Margin = new Padding(_paddingMiddle, _paddingTopBottom, _paddingSide, _paddingTopBottom);
        }

        /// <summary>
        /// The open/close strip's height counts when the instrument is in hedge mode, and the
        /// summed absolute grid rows count when an account is selected; with neither, the result is
        /// 0.
        /// </summary>
        private int GetHeight()
        {
            return
                0
                + (_selectedInstrument == null ? 0 : _selectedInstrument.HedgeMode ? tpnlOpenClose.Height : 0)
                + (_selectedAccount == null ? 0 : (int)GetTpnlHeight(tpnlTradeButtons))
                ;
        }

        /// <summary>
        /// Only Absolute rows are summed, so the trailing auto-size row and the panel's padding add
        /// nothing.
        /// </summary>
        private float GetTpnlHeight(TableLayoutPanel tpnl)
        {
            var height = 0f;
            foreach (RowStyle style in tpnl.RowStyles)
            {
                if (style.SizeType == SizeType.Absolute)
                {
                    height += style.Height;
                }
            }
            return height;
        }
        /// <summary>
        /// Grid visibility follows _selectedAccount as it stands after the base call, and button
        /// sides are refreshed only when an account is present.
        /// </summary>
        public async override Task SelectNewAccount(SandwichManager_Account account, ExchangeName? exchangeName = null)
        {
            await base.SelectNewAccount(account, exchangeName);
            SetTradingButtonsVisible(_selectedAccount != null);

            if (_selectedAccount == null) return;

            UpdateButtonSide();
        }

        public void SetTradingButtonsVisible(bool visible)
        {
            tpnlTradeButtons.Visible = visible;
            int height = GetHeight();
            // Height is assigned only when it differs, which avoids a needless resize and layout
            // pass.
            if (Height != height)
            {
                Height = height;
            }
        }


        /// <summary>
        /// The same reference returns at once. An equal instrument also returns unless
        /// HedgeModeUpdateRequired reports a change, so a hedge-mode switch on the same instrument
        /// still redraws. In every other case the open/close strip is hidden first.
        /// </summary>
        public async override Task SelectNewInstrument(SWInstrument_Display instrument)
        {
            if (_selectedInstrument == instrument) return;

            if (_selectedInstrument != null)
            {
                if (_selectedInstrument.Equals(instrument))
                {
                    if (!_selectedInstrument.HedgeModeUpdateRequired(instrument))
                    {
                        return;
                    }
                }
            }

            tpnlOpenClose.Visible = false;
            SetLabels();
            _selectedInstrument = instrument;

            // A null instrument leaves the strip hidden and the height unchanged.
            if (_selectedInstrument == null) return;


            // Sides, strip visibility, height and labels are all refreshed from the new
            // instrument's hedge mode.
            UpdateButtonSide();
            tpnlOpenClose.Visible = _selectedInstrument.HedgeMode;

            int height = GetHeight();
            if (Height != height)
            {
                Height = height;
            }

            SetLabels();
        }

        void UpdateButtonSide()
        {
            foreach (Control ctrl in tpnlTradeButtons.Controls)
            {
                if (ctrl is swQuickTradeButton btn)
                {
                    SetOrderSide(btn);
                }
            }
        }

        /// <summary>
        /// Buttons in columns 0–1 buy and those in columns 2–3 sell, whatever Side the designer
        /// gave them. In hedge mode, Open picks OpenLong/OpenShort and Close picks
        /// CloseShort/CloseLong; for example, btnTakeBid in column 2 with Close checked becomes
        /// CloseLong.
        /// </summary>
        void SetOrderSide(swQuickTradeButton btn)
        {
            OrderSide side = OrderSide.Buy;
            var pos = tpnlTradeButtons.GetCellPosition(btn);
            if (pos.Column <= 1)
            {
                side = OrderSide.Buy;
                if (_selectedInstrument != null)
                {
                    if (_selectedInstrument.HedgeMode)
                    {
                        side = rbtnOpen.Checked ? OrderSide.OpenLong : OrderSide.CloseShort;
                    }
                }

            }
            else
            {
                side = OrderSide.Sell;
                if (_selectedInstrument != null)
                {
                    if (_selectedInstrument.HedgeMode)
                    {
                        side = rbtnOpen.Checked ? OrderSide.OpenShort : OrderSide.CloseLong;
                    }
                }
            }

            btn.Side = side;
        }

        /// <summary>
        /// Returns null if the helper, the instrument or the chosen quote is missing. For example,
        /// with bid 100.5 and step 0.5, btnOfferBidMinus1 (increment -1) gives 100.0; with ask 101,
        /// btnTakeAskPlusCustom (+5) gives 103.5. Without a step size the raw quote is returned and
        /// the increment is ignored.
        /// </summary>
        private decimal? GetOrderPrice(swQuickTradeButton btn)
        {
            decimal? price = null;
            if (_tradeHelper == null) return price;
            if (_selectedInstrument == null) return price;

            if (btn.IsBid)
            {
                price = _tradeHelper.Bid;
            }
            else
            {
                price = _tradeHelper.Ask;
            }
            if (!price.HasValue) return price;

            if (!_selectedInstrument.PriceStepSize.HasValue) return price;

            return price.Value + (_selectedInstrument.PriceStepSize.Value * btn.Increment);
        }

        /// <summary>
        /// Builds one order from the clicked button's settings, the trade helper's symbol and
        /// quantity, and the current selection, then raises PlaceOrder with confirmation skipped.
        /// Any exception, including the one for an unsupported order type, is logged and not shown
        /// to the user.
        /// </summary>
        void btnTrade_Click(Object sender, EventArgs e)
        {
            try
            {
                if (!(sender is swQuickTradeButton btn)) return;
                if (_selectedAccount == null) return;
                if (_selectedInstrument == null) return;
                if (_tradeHelper == null) return;


                SWPlaceOrder placeSwOrder;

                // Market orders get no price, time in force or post-only flag; those apply only to
                // limit orders.
                if (btn.OrderType == OrderType.Market)
                {
                    placeSwOrder = new SWPlaceMarketOrder
                    {
                        OrderActionSource = OrderActionSource.QuickTradeWidget
                    };

                }
                else if (btn.OrderType == OrderType.Limit)
                {
                    SWPlaceLimitOrder sWPlaceLimitOrder = new SWPlaceLimitOrder
                    {
                        OrderActionSource = OrderActionSource.QuickTradeWidget
                    };

                    sWPlaceLimitOrder.PostOnly = btn.PostOnly;
                    sWPlaceLimitOrder.TimeInForce = btn.TIF;
                    {
                        var price = GetOrderPrice(btn);
                        // A missing quote stops the click with a message box before any order is
                        // raised.
                        if (!price.HasValue)
                        {
                            swMessageBox.Show("Could not determine price", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        sWPlaceLimitOrder.Price = price.Value;
                    }
                    placeSwOrder = sWPlaceLimitOrder;
                }
                else
                {
                    throw new Exception("Order type is not yet supported");
                }

                // The symbol comes from the trade helper's instrument, while the margin mode below
                // comes from _selectedInstrument.
                placeSwOrder.SymbolSW = _tradeHelper.Instrument.SymbolSW;

                var qty = _tradeHelper.GetQtyToTrade();
                // A null or zero quantity stops the click; otherwise the value is taken as given.
                if (!qty.HasValue || qty.Value == 0)
                {
                    swMessageBox.Show("Order quantity must be specified", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                placeSwOrder.OrderSide = btn.Side;
                // Quantity carries the direction: a side that maps to Sell turns 3 into -3, and
                // buy-mapped sides keep it positive.
                if (ExchangeUtils.GetBuySellFromOrderSide(placeSwOrder.OrderSide) == BuySell.Sell)
                {
                    placeSwOrder.Quantity = -qty.Value;
                }
                else
                {
                    placeSwOrder.Quantity = qty.Value;
                }
                // Margin mode is set only when the instrument requires it.
                if (_tradeHelper.Instrument.MarginModeRequired)
                {
                    placeSwOrder.MarginMode = _selectedInstrument.MarginMode;
                }

                // The clicked button is passed on as the sender.
                PlaceOrder?.Invoke(sender, new PlaceSWOrderEventArgs(new PlaceOrderTradeAction(_selectedAccount, _selectedInstrument, placeSwOrder) { TradeConfirmationKind = MITEVEX.Engine.Exchanges.TradeConfirmationKind.SkipPlaceOrderConfirmation }));
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(btnTrade_Click));
            }

        }

        /// <summary>
        /// Both radio buttons share this handler; labels and button sides are recomputed together
        /// so that the captions match the sides btnTrade_Click will send.
        /// </summary>
        private void rbtnHedge_CheckChanged(object sender, EventArgs e)
        {
            try
            {
                SetLabels();
                UpdateButtonSide();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(rbtnHedge_CheckChanged));
            }
        }

        /// <summary>
        /// Follows the same cases as SetOrderSide: with no instrument or no hedge mode the captions
        /// are Buy/Sell, otherwise they are the Open or Close pair.
        /// </summary>
        private void SetLabels()
        {
            if (_selectedInstrument == null)
            {
                lblBuy.Text = "Buy";
                lblSell.Text = "Sell";
                return;
            }

            if (!_selectedInstrument.HedgeMode)
            {
                lblBuy.Text = "Buy";
                lblSell.Text = "Sell";
                return;
            }

            else if (rbtnOpen.Checked)
            {
                lblBuy.Text = "Open Long";
                lblSell.Text = "Open Short";
                return;
            }
            else
            {
                lblBuy.Text = "Close Short";
                lblSell.Text = "Close Long";
                return;
            }
        }

        public bool GetOrder(OrderSide side, out SWPlaceOrder swOrder, out string errorMessage)
        {
            throw new NotImplementedException("Quick Tradihg Widget: Get Order => Developers Investigate");
        }

        /// <summary>
        /// Help text describing the four main buttons in their designer setup of time in force and
        /// post-only.
        /// </summary>
        public string GetInfoMessage()
        {
            return "\"Lift Offer\" is to enter an immediate-or-cancel BUY limit order at a price level equivalent to the prevailing best offer price." + Environment.NewLine + Environment.NewLine +
                    "\"Place Bid\" is to enter a post-only BUY limit order at a price level equivalent to the prevailing best bid price." + Environment.NewLine + Environment.NewLine +
                    "\"Hit Bid\" is to enter an immediate-or-cancel SELL limit order at a price level equivalent to the prevailing best bid price." + Environment.NewLine + Environment.NewLine +
                    "\"Place Offer\" is to enter a post-only SELL limit order at a price level equivalent to the prevailing best offer price.";
        }

        public async Task SetQuantityPriceOnOrderBookClicked(OrderBookEntryEventArgs orderBookArgs)
        {
        }

        /// <summary>
        /// Layout is suspended while spans, row heights and margins change, so the grid lays out
        /// once on resume; the height is resynced in between from the new row heights.
        /// </summary>
        public void UpdateUserSettings()
        {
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
            if (Height != height)
            {
                Height = height;
            }

            tpnlTradeButtons.ResumeLayout();
        }

        /// <summary>
        /// Opens the settings dialog modally on the trading view; the quick-trading view changes
        /// only when UpdateUserSettings is called, not from this handler.
        /// </summary>
        private void btnSettings_Click(object sender, EventArgs e)
        {
            try
            {
                using (frmUserSettings frm = new frmUserSettings(CredentialsManager.Instance.SignedInUser, UserSettingsView.Trading))
                {
                    frm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(btnSettings_Click));
            }
        }

        public void UpdateBBO()
        {
        }

        public async Task UpdateExchangeQuantity()
        {
        }

        public void SetTradeAction(TradeAction tradeAction)
        {
        }

        public void TrySetReduceOnly(bool reduceOnly)
        {
        }



        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Grid placement here is behaviour: the column a button is added to decides its side in
        /// SetOrderSide and its color in SetTheme. The Side, BackColor and Margin values set below
        /// are replaced at runtime by those methods and by the view setups.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucQuickTrading));
            this.tpnlTradeButtons = new System.Windows.Forms.TableLayoutPanel();
            this.btnOfferBid = new swQuickTradeButton();
            this.btnMarketSell = new swQuickTradeButton();
            this.btnTakeBidMinusCustom = new swQuickTradeButton();
            this.btnOfferAskMinus1 = new swQuickTradeButton();
            this.btnOfferAskPlus1 = new swQuickTradeButton();
            this.btnMarketBuy = new swQuickTradeButton();
            this.lblBuy = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnSettings = new Sandwich.CustomControls.swButton();
            this.lblSell = new System.Windows.Forms.Label();
            this.btnTakeAskPlus1 = new swQuickTradeButton();
            this.btnTakeAskPlusCustom = new swQuickTradeButton();
            this.btnTakeAsk = new swQuickTradeButton();
            this.btnOfferBidMinus1 = new swQuickTradeButton();
            this.btnOfferBidPlus1 = new swQuickTradeButton();
            this.btnTakeBid = new swQuickTradeButton();
            this.btnOfferAsk = new swQuickTradeButton();
            this.btnTakeBidMinus1 = new swQuickTradeButton();
            this.tpnlOpenClose = new System.Windows.Forms.TableLayoutPanel();
            this.rbtnClose = new Sandwich.CustomControls.swRadioButton();
            this.rbtnOpen = new Sandwich.CustomControls.swRadioButton();
            this.tpnlTradeButtons.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tpnlOpenClose.SuspendLayout();
            this.SuspendLayout();
            // 
            // tpnlTradeButtons
            // 
            this.tpnlTradeButtons.ColumnCount = 4;
            this.tpnlTradeButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlTradeButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.tpnlTradeButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlTradeButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.tpnlTradeButtons.Controls.Add(this.btnOfferBid, 0, 4);
            this.tpnlTradeButtons.Controls.Add(this.btnMarketSell, 2, 3);
            this.tpnlTradeButtons.Controls.Add(this.btnTakeBidMinusCustom, 3, 2);
            this.tpnlTradeButtons.Controls.Add(this.btnOfferAskMinus1, 3, 5);
            this.tpnlTradeButtons.Controls.Add(this.btnOfferAskPlus1, 3, 4);
            this.tpnlTradeButtons.Controls.Add(this.btnMarketBuy, 0, 3);
            this.tpnlTradeButtons.Controls.Add(this.lblBuy, 0, 0);
            this.tpnlTradeButtons.Controls.Add(this.panel1, 2, 0);
            this.tpnlTradeButtons.Controls.Add(this.btnTakeAskPlus1, 1, 2);
            this.tpnlTradeButtons.Controls.Add(this.btnTakeAskPlusCustom, 1, 1);
            this.tpnlTradeButtons.Controls.Add(this.btnTakeAsk, 0, 1);
            this.tpnlTradeButtons.Controls.Add(this.btnOfferBidMinus1, 1, 5);
            this.tpnlTradeButtons.Controls.Add(this.btnOfferBidPlus1, 1, 4);
            this.tpnlTradeButtons.Controls.Add(this.btnTakeBid, 2, 1);
            this.tpnlTradeButtons.Controls.Add(this.btnOfferAsk, 2, 4);
            this.tpnlTradeButtons.Controls.Add(this.btnTakeBidMinus1, 3, 1);
            this.tpnlTradeButtons.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlTradeButtons.Location = new System.Drawing.Point(0, 27);
            this.tpnlTradeButtons.Name = "tpnlTradeButtons";
            this.tpnlTradeButtons.Padding = new System.Windows.Forms.Padding(20, 1, 20, 1);
            this.tpnlTradeButtons.RowCount = 8;
            this.tpnlTradeButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlTradeButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tpnlTradeButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tpnlTradeButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tpnlTradeButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tpnlTradeButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tpnlTradeButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tpnlTradeButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tpnlTradeButtons.Size = new System.Drawing.Size(350, 284);
            this.tpnlTradeButtons.TabIndex = 1;
            // 
            // btnOfferBid
            // 
            this.btnOfferBid.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnOfferBid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOfferBid.FlatAppearance.BorderSize = 0;
            this.btnOfferBid.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOfferBid.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnOfferBid.ForeColor = System.Drawing.Color.White;
            this.btnOfferBid.Increment = 0;
            this.btnOfferBid.IsBid = true;
            this.btnOfferBid.Location = new System.Drawing.Point(27, 176);
            this.btnOfferBid.Margin = new System.Windows.Forms.Padding(7, 5, 2, 5);
            this.btnOfferBid.Name = "btnOfferBid";
            this.btnOfferBid.OrderType = MITEVEX.Engine.Exchanges.OrderType.Limit;
            this.btnOfferBid.PostOnly = true;
            this.tpnlTradeButtons.SetRowSpan(this.btnOfferBid, 2);
            this.btnOfferBid.Side = MITEVEX.Engine.Exchanges.OrderSide.Buy;
            this.btnOfferBid.Size = new System.Drawing.Size(101, 90);
            this.btnOfferBid.TabIndex = 10;
            this.btnOfferBid.Text = "Place Bid";
            this.btnOfferBid.TIF = MITEVEX.Engine.Exchanges.TimeInForce.PostOnly;
            this.btnOfferBid.UseVisualStyleBackColor = false;
            this.btnOfferBid.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnMarketSell
            // 
            this.btnMarketSell.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnMarketSell.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.tpnlTradeButtons.SetColumnSpan(this.btnMarketSell, 2);
            this.btnMarketSell.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnMarketSell.FlatAppearance.BorderSize = 0;
            this.btnMarketSell.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMarketSell.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnMarketSell.ForeColor = System.Drawing.Color.White;
            this.btnMarketSell.Increment = 0;
            this.btnMarketSell.IsBid = false;
            this.btnMarketSell.Location = new System.Drawing.Point(182, 126);
            this.btnMarketSell.Margin = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.btnMarketSell.Name = "btnMarketSell";
            this.btnMarketSell.OrderType = MITEVEX.Engine.Exchanges.OrderType.Market;
            this.btnMarketSell.PostOnly = false;
            this.btnMarketSell.Side = MITEVEX.Engine.Exchanges.OrderSide.Sell;
            this.btnMarketSell.Size = new System.Drawing.Size(141, 40);
            this.btnMarketSell.TabIndex = 9;
            this.btnMarketSell.Text = "Market";
            this.btnMarketSell.TIF = MITEVEX.Engine.Exchanges.TimeInForce.PostOnly;
            this.btnMarketSell.UseVisualStyleBackColor = false;
            this.btnMarketSell.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnTakeBidMinusCustom
            // 
            this.btnTakeBidMinusCustom.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnTakeBidMinusCustom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnTakeBidMinusCustom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnTakeBidMinusCustom.FlatAppearance.BorderSize = 0;
            this.btnTakeBidMinusCustom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTakeBidMinusCustom.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnTakeBidMinusCustom.ForeColor = System.Drawing.Color.White;
            this.btnTakeBidMinusCustom.Increment = -5;
            this.btnTakeBidMinusCustom.IsBid = true;
            this.btnTakeBidMinusCustom.Location = new System.Drawing.Point(287, 73);
            this.btnTakeBidMinusCustom.Margin = new System.Windows.Forms.Padding(2, 2, 7, 5);
            this.btnTakeBidMinusCustom.Name = "btnTakeBidMinusCustom";
            this.btnTakeBidMinusCustom.OrderType = MITEVEX.Engine.Exchanges.OrderType.Limit;
            this.btnTakeBidMinusCustom.PostOnly = false;
            this.btnTakeBidMinusCustom.Side = MITEVEX.Engine.Exchanges.OrderSide.Sell;
            this.btnTakeBidMinusCustom.Size = new System.Drawing.Size(36, 43);
            this.btnTakeBidMinusCustom.TabIndex = 20;
            this.btnTakeBidMinusCustom.Text = "-5";
            this.btnTakeBidMinusCustom.TIF = MITEVEX.Engine.Exchanges.TimeInForce.IOC;
            this.btnTakeBidMinusCustom.UseVisualStyleBackColor = false;
            this.btnTakeBidMinusCustom.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnOfferAskMinus1
            // 
            this.btnOfferAskMinus1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnOfferAskMinus1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnOfferAskMinus1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOfferAskMinus1.FlatAppearance.BorderSize = 0;
            this.btnOfferAskMinus1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOfferAskMinus1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnOfferAskMinus1.ForeColor = System.Drawing.Color.White;
            this.btnOfferAskMinus1.Increment = -1;
            this.btnOfferAskMinus1.IsBid = false;
            this.btnOfferAskMinus1.Location = new System.Drawing.Point(287, 223);
            this.btnOfferAskMinus1.Margin = new System.Windows.Forms.Padding(2, 2, 7, 5);
            this.btnOfferAskMinus1.Name = "btnOfferAskMinus1";
            this.btnOfferAskMinus1.OrderType = MITEVEX.Engine.Exchanges.OrderType.Limit;
            this.btnOfferAskMinus1.PostOnly = true;
            this.btnOfferAskMinus1.Side = MITEVEX.Engine.Exchanges.OrderSide.Sell;
            this.btnOfferAskMinus1.Size = new System.Drawing.Size(36, 43);
            this.btnOfferAskMinus1.TabIndex = 18;
            this.btnOfferAskMinus1.Text = "-1";
            this.btnOfferAskMinus1.TIF = MITEVEX.Engine.Exchanges.TimeInForce.PostOnly;
            this.btnOfferAskMinus1.UseVisualStyleBackColor = false;
            this.btnOfferAskMinus1.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnOfferAskPlus1
            // 
            this.btnOfferAskPlus1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnOfferAskPlus1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnOfferAskPlus1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOfferAskPlus1.FlatAppearance.BorderSize = 0;
            this.btnOfferAskPlus1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOfferAskPlus1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnOfferAskPlus1.ForeColor = System.Drawing.Color.White;
            this.btnOfferAskPlus1.Increment = 1;
            this.btnOfferAskPlus1.IsBid = false;
            this.btnOfferAskPlus1.Location = new System.Drawing.Point(287, 176);
            this.btnOfferAskPlus1.Margin = new System.Windows.Forms.Padding(2, 5, 7, 2);
            this.btnOfferAskPlus1.Name = "btnOfferAskPlus1";
            this.btnOfferAskPlus1.OrderType = MITEVEX.Engine.Exchanges.OrderType.Limit;
            this.btnOfferAskPlus1.PostOnly = true;
            this.btnOfferAskPlus1.Side = MITEVEX.Engine.Exchanges.OrderSide.Sell;
            this.btnOfferAskPlus1.Size = new System.Drawing.Size(36, 43);
            this.btnOfferAskPlus1.TabIndex = 13;
            this.btnOfferAskPlus1.Text = "+1";
            this.btnOfferAskPlus1.TIF = MITEVEX.Engine.Exchanges.TimeInForce.PostOnly;
            this.btnOfferAskPlus1.UseVisualStyleBackColor = false;
            this.btnOfferAskPlus1.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnMarketBuy
            // 
            this.btnMarketBuy.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.tpnlTradeButtons.SetColumnSpan(this.btnMarketBuy, 2);
            this.btnMarketBuy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnMarketBuy.FlatAppearance.BorderSize = 0;
            this.btnMarketBuy.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMarketBuy.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnMarketBuy.ForeColor = System.Drawing.Color.White;
            this.btnMarketBuy.Increment = 0;
            this.btnMarketBuy.IsBid = false;
            this.btnMarketBuy.Location = new System.Drawing.Point(27, 126);
            this.btnMarketBuy.Margin = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.btnMarketBuy.Name = "btnMarketBuy";
            this.btnMarketBuy.OrderType = MITEVEX.Engine.Exchanges.OrderType.Market;
            this.btnMarketBuy.PostOnly = false;
            this.btnMarketBuy.Side = MITEVEX.Engine.Exchanges.OrderSide.Buy;
            this.btnMarketBuy.Size = new System.Drawing.Size(141, 40);
            this.btnMarketBuy.TabIndex = 8;
            this.btnMarketBuy.Text = "Market";
            this.btnMarketBuy.TIF = MITEVEX.Engine.Exchanges.TimeInForce.PostOnly;
            this.btnMarketBuy.UseVisualStyleBackColor = false;
            this.btnMarketBuy.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // lblBuy
            // 
            this.tpnlTradeButtons.SetColumnSpan(this.lblBuy, 2);
            this.lblBuy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblBuy.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblBuy.Location = new System.Drawing.Point(23, 1);
            this.lblBuy.Name = "lblBuy";
            this.lblBuy.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblBuy.Size = new System.Drawing.Size(149, 20);
            this.lblBuy.TabIndex = 0;
            this.lblBuy.Text = "Buy";
            this.lblBuy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            this.tpnlTradeButtons.SetColumnSpan(this.panel1, 2);
            this.panel1.Controls.Add(this.btnSettings);
            this.panel1.Controls.Add(this.lblSell);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(175, 1);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(0, 0, 7, 0);
            this.panel1.Size = new System.Drawing.Size(155, 20);
            this.panel1.TabIndex = 16;
            // 
            // btnSettings
            // 
            this.btnSettings.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSettings.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnSettings.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnSettings.Image = ((System.Drawing.Image)(resources.GetObject("btnSettings.Image")));
            this.btnSettings.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("btnSettings.ImageDisabled")));
            this.btnSettings.Location = new System.Drawing.Point(128, 0);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.ShowBorder = false;
            this.btnSettings.Size = new System.Drawing.Size(20, 20);
            this.btnSettings.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.btnSettings.TabIndex = 2;
            this.btnSettings.UseVisualStyleBackColor = true;
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            // 
            // lblSell
            // 
            this.lblSell.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSell.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblSell.Location = new System.Drawing.Point(0, 0);
            this.lblSell.Name = "lblSell";
            this.lblSell.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblSell.Size = new System.Drawing.Size(148, 20);
            this.lblSell.TabIndex = 1;
            this.lblSell.Text = "Sell";
            this.lblSell.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnTakeAskPlus1
            // 
            this.btnTakeAskPlus1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnTakeAskPlus1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnTakeAskPlus1.FlatAppearance.BorderSize = 0;
            this.btnTakeAskPlus1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTakeAskPlus1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnTakeAskPlus1.ForeColor = System.Drawing.Color.White;
            this.btnTakeAskPlus1.Increment = 1;
            this.btnTakeAskPlus1.IsBid = false;
            this.btnTakeAskPlus1.Location = new System.Drawing.Point(132, 73);
            this.btnTakeAskPlus1.Margin = new System.Windows.Forms.Padding(2, 2, 7, 5);
            this.btnTakeAskPlus1.Name = "btnTakeAskPlus1";
            this.btnTakeAskPlus1.OrderType = MITEVEX.Engine.Exchanges.OrderType.Limit;
            this.btnTakeAskPlus1.PostOnly = false;
            this.btnTakeAskPlus1.Side = MITEVEX.Engine.Exchanges.OrderSide.Buy;
            this.btnTakeAskPlus1.Size = new System.Drawing.Size(36, 43);
            this.btnTakeAskPlus1.TabIndex = 12;
            this.btnTakeAskPlus1.Text = "+1";
            this.btnTakeAskPlus1.TIF = MITEVEX.Engine.Exchanges.TimeInForce.IOC;
            this.btnTakeAskPlus1.UseVisualStyleBackColor = false;
            this.btnTakeAskPlus1.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnTakeAskPlusCustom
            // 
            this.btnTakeAskPlusCustom.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnTakeAskPlusCustom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnTakeAskPlusCustom.FlatAppearance.BorderSize = 0;
            this.btnTakeAskPlusCustom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTakeAskPlusCustom.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnTakeAskPlusCustom.ForeColor = System.Drawing.Color.White;
            this.btnTakeAskPlusCustom.Increment = 5;
            this.btnTakeAskPlusCustom.IsBid = false;
            this.btnTakeAskPlusCustom.Location = new System.Drawing.Point(132, 26);
            this.btnTakeAskPlusCustom.Margin = new System.Windows.Forms.Padding(2, 5, 7, 2);
            this.btnTakeAskPlusCustom.Name = "btnTakeAskPlusCustom";
            this.btnTakeAskPlusCustom.OrderType = MITEVEX.Engine.Exchanges.OrderType.Limit;
            this.btnTakeAskPlusCustom.PostOnly = false;
            this.btnTakeAskPlusCustom.Side = MITEVEX.Engine.Exchanges.OrderSide.Buy;
            this.btnTakeAskPlusCustom.Size = new System.Drawing.Size(36, 43);
            this.btnTakeAskPlusCustom.TabIndex = 17;
            this.btnTakeAskPlusCustom.Text = "+5";
            this.btnTakeAskPlusCustom.TIF = MITEVEX.Engine.Exchanges.TimeInForce.IOC;
            this.btnTakeAskPlusCustom.UseVisualStyleBackColor = false;
            this.btnTakeAskPlusCustom.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnTakeAsk
            // 
            this.btnTakeAsk.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnTakeAsk.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnTakeAsk.FlatAppearance.BorderSize = 0;
            this.btnTakeAsk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTakeAsk.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnTakeAsk.ForeColor = System.Drawing.Color.White;
            this.btnTakeAsk.Increment = 0;
            this.btnTakeAsk.IsBid = false;
            this.btnTakeAsk.Location = new System.Drawing.Point(27, 26);
            this.btnTakeAsk.Margin = new System.Windows.Forms.Padding(7, 5, 2, 5);
            this.btnTakeAsk.Name = "btnTakeAsk";
            this.btnTakeAsk.OrderType = MITEVEX.Engine.Exchanges.OrderType.Limit;
            this.btnTakeAsk.PostOnly = false;
            this.tpnlTradeButtons.SetRowSpan(this.btnTakeAsk, 2);
            this.btnTakeAsk.Side = MITEVEX.Engine.Exchanges.OrderSide.Buy;
            this.btnTakeAsk.Size = new System.Drawing.Size(101, 90);
            this.btnTakeAsk.TabIndex = 5;
            this.btnTakeAsk.Text = "Lift Offer";
            this.btnTakeAsk.TIF = MITEVEX.Engine.Exchanges.TimeInForce.IOC;
            this.btnTakeAsk.UseVisualStyleBackColor = false;
            this.btnTakeAsk.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnOfferBidMinus1
            // 
            this.btnOfferBidMinus1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnOfferBidMinus1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOfferBidMinus1.FlatAppearance.BorderSize = 0;
            this.btnOfferBidMinus1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOfferBidMinus1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnOfferBidMinus1.ForeColor = System.Drawing.Color.White;
            this.btnOfferBidMinus1.Increment = -1;
            this.btnOfferBidMinus1.IsBid = true;
            this.btnOfferBidMinus1.Location = new System.Drawing.Point(132, 223);
            this.btnOfferBidMinus1.Margin = new System.Windows.Forms.Padding(2, 2, 7, 5);
            this.btnOfferBidMinus1.Name = "btnOfferBidMinus1";
            this.btnOfferBidMinus1.OrderType = MITEVEX.Engine.Exchanges.OrderType.Limit;
            this.btnOfferBidMinus1.PostOnly = true;
            this.btnOfferBidMinus1.Side = MITEVEX.Engine.Exchanges.OrderSide.Buy;
            this.btnOfferBidMinus1.Size = new System.Drawing.Size(36, 43);
            this.btnOfferBidMinus1.TabIndex = 14;
            this.btnOfferBidMinus1.Text = " -1";
            this.btnOfferBidMinus1.TIF = MITEVEX.Engine.Exchanges.TimeInForce.PostOnly;
            this.btnOfferBidMinus1.UseVisualStyleBackColor = false;
            this.btnOfferBidMinus1.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnOfferBidPlus1
            // 
            this.btnOfferBidPlus1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnOfferBidPlus1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOfferBidPlus1.FlatAppearance.BorderSize = 0;
            this.btnOfferBidPlus1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOfferBidPlus1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnOfferBidPlus1.ForeColor = System.Drawing.Color.White;
            this.btnOfferBidPlus1.Increment = 1;
            this.btnOfferBidPlus1.IsBid = true;
            this.btnOfferBidPlus1.Location = new System.Drawing.Point(132, 176);
            this.btnOfferBidPlus1.Margin = new System.Windows.Forms.Padding(2, 5, 7, 2);
            this.btnOfferBidPlus1.Name = "btnOfferBidPlus1";
            this.btnOfferBidPlus1.OrderType = MITEVEX.Engine.Exchanges.OrderType.Limit;
            this.btnOfferBidPlus1.PostOnly = true;
            this.btnOfferBidPlus1.Side = MITEVEX.Engine.Exchanges.OrderSide.Buy;
            this.btnOfferBidPlus1.Size = new System.Drawing.Size(36, 43);
            this.btnOfferBidPlus1.TabIndex = 19;
            this.btnOfferBidPlus1.Text = "+1";
            this.btnOfferBidPlus1.TIF = MITEVEX.Engine.Exchanges.TimeInForce.PostOnly;
            this.btnOfferBidPlus1.UseVisualStyleBackColor = false;
            this.btnOfferBidPlus1.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnTakeBid
            // 
            this.btnTakeBid.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnTakeBid.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnTakeBid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnTakeBid.FlatAppearance.BorderSize = 0;
            this.btnTakeBid.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTakeBid.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnTakeBid.ForeColor = System.Drawing.Color.White;
            this.btnTakeBid.Increment = 0;
            this.btnTakeBid.IsBid = true;
            this.btnTakeBid.Location = new System.Drawing.Point(182, 26);
            this.btnTakeBid.Margin = new System.Windows.Forms.Padding(7, 5, 2, 5);
            this.btnTakeBid.Name = "btnTakeBid";
            this.btnTakeBid.OrderType = MITEVEX.Engine.Exchanges.OrderType.Limit;
            this.btnTakeBid.PostOnly = false;
            this.tpnlTradeButtons.SetRowSpan(this.btnTakeBid, 2);
            this.btnTakeBid.Side = MITEVEX.Engine.Exchanges.OrderSide.Sell;
            this.btnTakeBid.Size = new System.Drawing.Size(101, 90);
            this.btnTakeBid.TabIndex = 11;
            this.btnTakeBid.Text = "Hit Bid";
            this.btnTakeBid.TIF = MITEVEX.Engine.Exchanges.TimeInForce.IOC;
            this.btnTakeBid.UseVisualStyleBackColor = false;
            this.btnTakeBid.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnOfferAsk
            // 
            this.btnOfferAsk.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnOfferAsk.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnOfferAsk.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOfferAsk.FlatAppearance.BorderSize = 0;
            this.btnOfferAsk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOfferAsk.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnOfferAsk.ForeColor = System.Drawing.Color.White;
            this.btnOfferAsk.Increment = 0;
            this.btnOfferAsk.IsBid = false;
            this.btnOfferAsk.Location = new System.Drawing.Point(182, 176);
            this.btnOfferAsk.Margin = new System.Windows.Forms.Padding(7, 5, 2, 5);
            this.btnOfferAsk.Name = "btnOfferAsk";
            this.btnOfferAsk.OrderType = MITEVEX.Engine.Exchanges.OrderType.Limit;
            this.btnOfferAsk.PostOnly = true;
            this.tpnlTradeButtons.SetRowSpan(this.btnOfferAsk, 2);
            this.btnOfferAsk.Side = MITEVEX.Engine.Exchanges.OrderSide.Sell;
            this.btnOfferAsk.Size = new System.Drawing.Size(101, 90);
            this.btnOfferAsk.TabIndex = 7;
            this.btnOfferAsk.Text = "Place Offer";
            this.btnOfferAsk.TIF = MITEVEX.Engine.Exchanges.TimeInForce.PostOnly;
            this.btnOfferAsk.UseVisualStyleBackColor = false;
            this.btnOfferAsk.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnTakeBidMinus1
            // 
            this.btnTakeBidMinus1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnTakeBidMinus1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnTakeBidMinus1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnTakeBidMinus1.FlatAppearance.BorderSize = 0;
            this.btnTakeBidMinus1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTakeBidMinus1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnTakeBidMinus1.ForeColor = System.Drawing.Color.White;
            this.btnTakeBidMinus1.Increment = -1;
            this.btnTakeBidMinus1.IsBid = true;
            this.btnTakeBidMinus1.Location = new System.Drawing.Point(287, 26);
            this.btnTakeBidMinus1.Margin = new System.Windows.Forms.Padding(2, 5, 7, 2);
            this.btnTakeBidMinus1.Name = "btnTakeBidMinus1";
            this.btnTakeBidMinus1.OrderType = MITEVEX.Engine.Exchanges.OrderType.Limit;
            this.btnTakeBidMinus1.PostOnly = false;
            this.btnTakeBidMinus1.Side = MITEVEX.Engine.Exchanges.OrderSide.Sell;
            this.btnTakeBidMinus1.Size = new System.Drawing.Size(36, 43);
            this.btnTakeBidMinus1.TabIndex = 15;
            this.btnTakeBidMinus1.Text = "-1";
            this.btnTakeBidMinus1.TIF = MITEVEX.Engine.Exchanges.TimeInForce.IOC;
            this.btnTakeBidMinus1.UseVisualStyleBackColor = false;
            this.btnTakeBidMinus1.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // tpnlOpenClose
            // 
            this.tpnlOpenClose.ColumnCount = 2;
            this.tpnlOpenClose.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlOpenClose.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlOpenClose.Controls.Add(this.rbtnClose, 1, 0);
            this.tpnlOpenClose.Controls.Add(this.rbtnOpen, 0, 0);
            this.tpnlOpenClose.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlOpenClose.Location = new System.Drawing.Point(0, 0);
            this.tpnlOpenClose.Name = "tpnlOpenClose";
            this.tpnlOpenClose.Padding = new System.Windows.Forms.Padding(25, 0, 25, 10);
            this.tpnlOpenClose.RowCount = 1;
            this.tpnlOpenClose.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlOpenClose.Size = new System.Drawing.Size(350, 27);
            this.tpnlOpenClose.TabIndex = 9;
            this.tpnlOpenClose.Visible = false;
            // 
            // rbtnClose
            // 
            this.rbtnClose.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnClose.AutoSize = true;
            this.rbtnClose.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Underline;
            this.rbtnClose.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbtnClose.FontBold = false;
            this.rbtnClose.FontSize = 9F;
            this.rbtnClose.Location = new System.Drawing.Point(178, 3);
            this.rbtnClose.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnClose.Name = "rbtnClose";
            this.rbtnClose.OverrideTheme = true;
            this.rbtnClose.Size = new System.Drawing.Size(144, 21);
            this.rbtnClose.TabIndex = 1;
            this.rbtnClose.Text = "Close";
            this.rbtnClose.UseVisualStyleBackColor = true;
            this.rbtnClose.CheckedChanged += new System.EventHandler(this.rbtnHedge_CheckChanged);
            // 
            // rbtnOpen
            // 
            this.rbtnOpen.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnOpen.AutoSize = true;
            this.rbtnOpen.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Underline;
            this.rbtnOpen.Checked = true;
            this.rbtnOpen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbtnOpen.FontBold = false;
            this.rbtnOpen.FontSize = 9F;
            this.rbtnOpen.Location = new System.Drawing.Point(28, 3);
            this.rbtnOpen.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnOpen.Name = "rbtnOpen";
            this.rbtnOpen.OverrideTheme = true;
            this.rbtnOpen.Size = new System.Drawing.Size(144, 21);
            this.rbtnOpen.TabIndex = 0;
            this.rbtnOpen.TabStop = true;
            this.rbtnOpen.Text = "Open";
            this.rbtnOpen.UseVisualStyleBackColor = true;
            this.rbtnOpen.CheckedChanged += new System.EventHandler(this.rbtnHedge_CheckChanged);
            // 
            // ucQuickTrading
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tpnlTradeButtons);
            this.Controls.Add(this.tpnlOpenClose);
            this.Name = "ucQuickTrading";
            this.Size = new System.Drawing.Size(350, 309);
            this.tpnlTradeButtons.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tpnlOpenClose.ResumeLayout(false);
            this.tpnlOpenClose.PerformLayout();
            this.ResumeLayout(false);

        }


        #endregion

        #endregion

        /// <summary>
        /// Raised once for each click that passes every check, carrying a PlaceOrderTradeAction;
        /// placing the order is up to subscribers.
        /// </summary>
        public event EventHandler<PlaceSWOrderEventArgs> PlaceOrder;

        /// <summary>
        /// Matches the confirmation kind btnTrade_Click sets on each action it raises.
        /// </summary>
        public TradeConfirmationKind PlacementKind => TradeConfirmationKind.SkipPlaceOrderConfirmation;

        /// <summary>
        /// No single price is exposed; each limit price is computed per click in GetOrderPrice.
        /// </summary>
        public decimal? Price => null;

        public bool HasOwnTradingButtons => true;

        /// <summary>
        /// A plain Button extended with the order parameters the designer assigns to each button.
        /// GetOrderPrice reads IsBid and Increment, btnTrade_Click reads the rest, and SetOrderSide
        /// overwrites Side.
        /// </summary>
        private class swQuickTradeButton : Button
        {
            public TimeInForce TIF { get; set; } = TimeInForce.PostOnly;
            public bool PostOnly { get; set; }
            public OrderSide Side { get; set; }
            public OrderType OrderType { get; set; }
            /// <summary>
            /// Offset from the chosen quote in price steps, e.g. -5 on btnTakeBidMinusCustom or 0
            /// on the main buttons.
            /// </summary>
            public int Increment { get; set; }
            public bool IsBid { get; set; }
        }

    }
}
