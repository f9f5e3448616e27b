/*
 * Shows a modal confirmation dialog before orders are placed, cancelled or amended, and records
 * the user's "don't show again" choice. Every public constructor chains to the base constructor,
 * which stores the common values, splits the bottom bar between the two buttons and applies the
 * theme. Each constructor then stores the data its kind needs and calls SetUpForm, which passes
 * control to the cancel, place or amend setup method to fill the labels. The kind must match the
 * constructor used: place kinds read _placeOrders, while cancel and amend read _displayOrders
 * (amend also reads _swAmendOrder). Confirm saves the preference for that kind and returns
 * DialogResult.OK.
 */
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.Theming;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSWTradeConfirmation : Form
    {
        Color _color;
        /// <summary>
        /// Set only by the place-order constructor; read by the place view and by the quantity info
        /// click, which lists the split quantities again.
        /// </summary>
        List<SWPlaceOrder> _placeOrders;
        /// <summary>
        /// Selects which setup method fills the form and which user setting the Confirm click
        /// updates.
        /// </summary>
        TradeConfirmationKind _feedbackKind;
        ExchangeName _exchangeName;
        string _accountName;
        string _message;
        string _additionalInfo;
        /// <summary>
        /// Set by the cancel and amend constructors; the cancel view throws if it is null.
        /// </summary>
        List<DisplayOrder> _displayOrders;
        SWAmendOrder _swAmendOrder;

        /// <summary>
        /// Unit suffixes used only by the place view and the multi-quantity string; the cancel and
        /// amend views take units from the DisplayOrder instead.
        /// </summary>
        string _quantityCurrency;
        string _priceCurrency;
        string _baseCurrency;

        /// <summary>
        /// Runs first for every other constructor. It does not call SetUpForm, so on its own the
        /// value labels keep their designer text "-".
        /// </summary>
        public frmSWTradeConfirmation(TradeConfirmationKind feedbackKind, ExchangeName exchangeName, string accountName,string message="")
        {
            InitializeComponent();

            _feedbackKind = feedbackKind;
            _exchangeName = exchangeName;
            _accountName = accountName;
            _message = message;

            // Integer half of the form width, so the left-docked Confirm button and the
            // right-docked Cancel button share the bottom panel; an odd width leaves one pixel
            // unused.
            var btnWidth = this.Width / 2;
            btnProceed.Width = btnWidth;
            btnCancel.Width = btnWidth;

            SetTheme();

        }
        /// <summary>
        /// Used for the Limit, QuickTrade and Market kinds. SetTheme has already run, so the
        /// colours set in SetUpPlaceView replace the theme's button colours.
        /// </summary>
        public frmSWTradeConfirmation(TradeConfirmationKind feedbackKind, ExchangeName exchangeName, string accountName, List<SWPlaceOrder> placeOrders , string quantityCurreny,string priceCurrency,string baseCurrency, string message = "") : this(feedbackKind, exchangeName, accountName, message)
        {
            _placeOrders = placeOrders;

            _quantityCurrency = quantityCurreny;
            _priceCurrency = priceCurrency;
            _baseCurrency = baseCurrency;

            SetUpForm(_feedbackKind);
        }
        /// <summary>
        /// Used for the Amend kind: the order being amended is looked up in orders by
        /// _swAmendOrder.OrderId.
        /// </summary>
        public frmSWTradeConfirmation(TradeConfirmationKind feedbackKind, ExchangeName exchangeName, string accountName, SWAmendOrder swAmendOrder, List<DisplayOrder> orders,string message="") : this(feedbackKind, exchangeName, accountName,message)
        {
            _displayOrders = orders;
            _swAmendOrder = swAmendOrder;

            SetUpForm(_feedbackKind);
        }
        /// <summary>
        /// Used for the Cancel kind; additionalInfo is shown only when more than one order is
        /// cancelled.
        /// </summary>
        public frmSWTradeConfirmation(TradeConfirmationKind feedbackKind, ExchangeName exchangeName, string accountName, List<DisplayOrder> orders, string message="",string additionalInfo="") : this(feedbackKind, exchangeName, accountName,message)
        {
            _displayOrders = orders;
            _additionalInfo = additionalInfo;

            SetUpForm(_feedbackKind);
        }

        /// <summary>
        /// Gives base colours only; the setup methods run after it and override the Confirm
        /// button's back colour for each kind.
        /// </summary>
        private void SetTheme()
        {
            this.BackColor = ThemeColors.FRM_BackColor_DMA;
            pnlOuter.BackColor = ThemeColors.FRM_BackColor_DMA;
            pnlInner.BackColor = ThemeColors.FRM_BackColor;

            panel1.BackColor = ThemeColors.FRM_BackColor_DMA;

            btnProceed.BackColor = ThemeColors.BTN_BackColor2;
            btnProceed.FlatAppearance.BorderSize = 0;

            btnCancel.BackColor = ThemeColors.BTN_BackColor1;

            btnProceed.ForeColor = ThemeColors.BTN_ForeColor2;
            btnCancel.ForeColor = ThemeColors.BTN_ForeColor1;

            btnCancel.FlatAppearance.BorderSize = 0;

            ThemeIcons.SetColours(tableLayoutPanel1.Controls, false);
        }
        /// <summary>
        /// Hides the message first; a kind not listed in the switch leaves every label as the
        /// designer set it.
        /// </summary>
        private void SetUpForm(TradeConfirmationKind feedbackKind)
        {
            lblMessage.Visible = false;

            switch (feedbackKind)
            {
                case TradeConfirmationKind.Cancel:
                    SetUpCancelView();
                    break;                                      
                case TradeConfirmationKind.Limit:
                case TradeConfirmationKind.QuickTrade:
                case TradeConfirmationKind.Market:
                    SetUpPlaceView();
                    break;
                case TradeConfirmationKind.Amend:
                    SetUpAmendView();
                    break;
            }
        }
        private void SetUpCancelView()
        {
            // The exception leaves the constructor, so the caller gets no form instead of an empty
            // dialog.
            if (_displayOrders == null)
            {
                throw new Exception("Could not cancel orders");
            }
            
            btnProceed.BackColor = ThemeColors.TC_CancelColor;

            // One order fills the detail table; any other count hides the table and shows only a
            // summary title.
            if (_displayOrders.Count == 1)
            {
                var order = _displayOrders.First();

                var col = order.BuySell == BuySell.Buy ? ThemeColors.TC_BuyColor : ThemeColors.TC_SellColor;

                var orderSide = GetNiceOrderSide(order.OrderSide);

                lblMainAction.Text = "Cancel Order";

                SetExchangeAccountImageAndText(_exchangeName, _accountName);
                SetInstrumentImageAndText(order.BaseCurrency, order.SymbolExchange);


                lblSide.Text = GetNiceOrderSide(order.OrderSide);
                lblSide.ForeColor = col;

                // Quantity is shown unsigned, to as many decimals as NumberUtils.GetDecimals
                // reports for the value, then the exchange unit.
                lblQuantity.Text = Math.Abs(order.QuantityExchange).ToString($"N{NumberUtils.GetDecimals(order.QuantityExchange)}") + " " + order.QuantityExchangeUnit;
                lblQuantity.ForeColor = col;

                // A null Price makes the ?. chain null, so the label shows only the space and the
                // quote currency.
                lblPrice.Text = order.Price?.ToString($"N{NumberUtils.GetDecimals(order.Price)}") + " " + order.QuoteCurrency;

                lblFlags.Text = $"{order.TimeInForce}";

                if (order.PostOnly)
                {
                    lblFlags.Text += ", Post Only";
                }
                if (order.ReduceOnly)
                {
                    lblFlags.Text += ", Reduce Only";
                }
            }
            else
            {
                tableLayoutPanel1.Visible = false;

                // For example, three orders give "Cancel 3 Orders"; a non-empty _message replaces
                // this title completely.
                var mainAction = $"Cancel {_displayOrders.Count} Orders";

                if (!String.IsNullOrEmpty(_message))
                {
                    mainAction = _message;
                }

                lblMainAction.Text = mainAction;                

                if (!String.IsNullOrEmpty(_additionalInfo))
                {
                    lblMessage.Text = _additionalInfo;
                    lblMessage.Visible = true;
                    lblMessage.ForeColor = ThemeColors.LBL_PlainText;
                    lblMessage.TextAlign = ContentAlignment.MiddleCenter;
                    lblMainAction.TextAlign = ContentAlignment.MiddleCenter;
                    lblMainAction.Padding = new Padding(0);
                }

                cbDontShowAgain.CheckBoxText = "Don't show on cancel orders again";

                // Shrinks the dialog because the table is hidden. With the designer sizes (table
                // 337, message 44) the form loses 337 + 44 - 30 = 351 pixels. lblMessage's height
                // is subtracted even when it has been made visible.
                var newHeight = this.Height - tableLayoutPanel1.Height - lblMessage.Height + 30;
                this.Height = newHeight;
            }
        }
        private void SetUpPlaceView()
        {
            // An empty list gives null and the exception below. The first order alone decides the
            // side, colours, order type, flags and instrument for the whole group.
            var placeOrder = _placeOrders.FirstOrDefault();

            if (placeOrder == null)
            {
                throw new Exception("Order placement unsuccessful");
            }

            // This view colours by side with PositiveGreen/NegativeRed, while the button below
            // uses the TC_ buy and sell colours.
            Color col = placeOrder.BuySell == BuySell.Buy ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed;
            lblMainAction.ForeColor = col;

            string quantityString = "";

            // A single order shows its quantity. Several orders show one line for each distinct
            // quantity, with a warning colour and the clickable info icon that explains the split.
            if (_placeOrders.Count == 1)
            {
                quantityString = Math.Abs(placeOrder.Quantity).ToString($"N{NumberUtils.GetDecimals(placeOrder.Quantity)}") + " " + _quantityCurrency;
                lblQuantity.ForeColor = col;
            }
            else
            {
                quantityString = GetMultipleOrderQuantityString(_placeOrders);
                lblQuantityInfo.Visible = true;
                lblQuantity.ForeColor = ThemeColors.WarningOrange;
            }

            string side = GetNiceOrderSide(placeOrder.OrderSide);

            SetExchangeAccountImageAndText(_exchangeName, _accountName);

            // A market order has no price or time-in-force, so only the ReduceOnly flag is
            // reported. A placeOrder that is neither type leaves the title, price and flags
            // unchanged.
            if (placeOrder is SWPlaceMarketOrder)
            {
                tableLayoutPanel1.Invalidate();

                lblMainAction.Text = $"{side} at Market";
                lblPrice.Text = "MARKET";
                lblFlags.Text = $"{(placeOrder.ReduceOnly ? "Reduce Only" : "None")}";
            }
            else if (placeOrder is SWPlaceLimitOrder limitOrder)
            {
                lblMainAction.Text = $"Limit {side}";

                lblPrice.Text = limitOrder.Price.ToString($"N{NumberUtils.GetDecimals(limitOrder.Price)}") + " " + _priceCurrency;
                lblFlags.Text = $"{limitOrder.TimeInForce}";

                if (limitOrder.PostOnly)
                {
                    lblFlags.Text += ", Post Only";
                }
                        
                if(limitOrder.ReduceOnly == true)
                {
                    lblFlags.Text += ", Reduce Only";
                }
            }

            // Prefixes the title already built, e.g. "Limit Open Long" becomes "Multiple Limit
            // Open Long".
            if (_placeOrders.Count > 1)
            {
                lblMainAction.Text = "Multiple " + lblMainAction.Text;
            }

            SetInstrumentImageAndText(_baseCurrency, placeOrder.SymbolSW);

            lblQuantity.Text = quantityString;

            lblSide.Text = side;
            lblSide.ForeColor = col;

            var confirmText = "";

            // Only the three place kinds reach this method, so confirmText is always set here.
            switch (_feedbackKind)
            {
                case TradeConfirmationKind.Limit:
                    confirmText = "place";
                    break;
                case TradeConfirmationKind.QuickTrade:
                    confirmText = "quick trade";
                    break;
                case TradeConfirmationKind.Market:
                    confirmText = "close at market";
                    break;
            }

            cbDontShowAgain.CheckBoxText = "Don't show on " + confirmText + " again";

            btnProceed.BackColor = placeOrder.BuySell == BuySell.Buy ? ThemeColors.TC_BuyColor : ThemeColors.TC_SellColor;       
        }
        private void SetUpAmendView()
        {
            // Gives null when the amended order id is not in the list, and the exception below
            // then stops construction.
            var order = _displayOrders.Where(x => x.Id == _swAmendOrder.OrderId).FirstOrDefault();

            if (order == null)
            {
                throw new Exception("Order amendment unsuccessful");
            }

            var col = order.BuySell == BuySell.Buy ? ThemeColors.TC_BuyColor : ThemeColors.TC_SellColor;

            var orderSide = GetNiceOrderSide(order.OrderSide);

            lblMainAction.Text = $"Amend {orderSide} Order";

            SetExchangeAccountImageAndText(_exchangeName, _accountName);
            SetInstrumentImageAndText(order.BaseCurrency, order.SymbolExchange);

            lblSide.Text = orderSide;
            lblSide.ForeColor = col;

            lblFlags.Text = $"{order.TimeInForce}";

            if (order.PostOnly)
            {
                lblFlags.Text += ", Post Only";
            }
            if(order.ReduceOnly)
            {
                lblFlags.Text += ", Reduce Only";
            }

            // Unsigned old quantity, used both for the plain text and as the left side of the
            // "old→new" text.
            var oldQty = Math.Abs(order.QuantityExchange);

            lblPrice.Text = order.Price?.ToString($"N{NumberUtils.GetDecimals(order.Price)}") + " " + order.QuoteCurrency;

            lblQuantity.Text = oldQty.ToString($"N{NumberUtils.GetDecimals(oldQty)}") + " " + order.QuantityExchangeUnit;

            // A non-null amended price changes the label to "old→new" plus the quote currency and
            // turns it link-coloured. The quantity below works the same way, with the new quantity
            // also shown unsigned.
            if (_swAmendOrder.Price != null)
            {
                lblPrice.Text = order.Price?.ToString($"N{NumberUtils.GetDecimals(order.Price)}") + $"→{_swAmendOrder.Price.Value.ToString($"N{NumberUtils.GetDecimals(_swAmendOrder.Price)}")} " + order.QuoteCurrency;
                lblPrice.ForeColor = ThemeColors.LBL_ActiveLinkColor;
            }

            if (_swAmendOrder.Quantity != null)
            {
                lblQuantity.Text = oldQty.ToString($"N{NumberUtils.GetDecimals(oldQty)}") + $"→{Math.Abs(_swAmendOrder.Quantity.Value).ToString($"N{NumberUtils.GetDecimals(Math.Abs(_swAmendOrder.Quantity.Value))}")} " + order.QuantityExchangeUnit;
                lblQuantity.ForeColor = ThemeColors.LBL_ActiveLinkColor;
            }

            // In this view the message is shown as error text under the table, not as the title.
            if (!string.IsNullOrEmpty(_message))
            {
                lblMessage.Text = _message;
                lblMessage.ForeColor = ThemeColors.LBL_ErrorText;
                lblMessage.Visible = true;
            }

            cbDontShowAgain.CheckBoxText = "Don't show on amend orders again";

            btnProceed.BackColor = order.BuySell == BuySell.Buy ? ThemeColors.TC_BuyColor : ThemeColors.TC_SellColor;
        }

        /// <summary>
        /// The four open/close values get spaced wording; any other value falls back to its enum
        /// name unchanged.
        /// </summary>
        private string GetNiceOrderSide(OrderSide orderSide)
        {
            var orderSideString = orderSide.ToString();

            switch (orderSide)
            {
                case OrderSide.OpenLong:
                    orderSideString = "Open Long";
                    break;
                case OrderSide.CloseLong:
                    orderSideString = "Close Long";
                    break;
                case OrderSide.OpenShort:
                    orderSideString = "Open Short";
                    break;
                case OrderSide.CloseShort:
                    orderSideString = "Close Short";
                    break;
            }

            return orderSideString;
        }
        /// <summary>
        /// Groups orders by their exact signed quantity and counts each group. For quantities 10,
        /// 10 and 3 it builds two lines, "10 … x2" and "3 … x1", each using _quantityCurrency.
        /// Because the key is signed, 5 and -5 form separate lines that both read 5.
        /// </summary>
        private string GetMultipleOrderQuantityString(List<SWPlaceOrder> orders)
        {
            var quantities = new Dictionary<decimal, int>();

            foreach (var order in orders)
            {
                if (!quantities.ContainsKey(order.Quantity))
                {
                    quantities.Add(order.Quantity, 0);
                }

                quantities[order.Quantity]++;
            }

            var quantityString = "";

            var count = 0;
            foreach (var item in quantities)
            {
                count++;

                quantityString += $"{Math.Abs(item.Key).ToString($"N{NumberUtils.GetDecimals(item.Key)}")} {_quantityCurrency} x{item.Value}";

                // Adds a newline between entries but none after the last one, so the label has no
                // trailing blank line.
                if (count < quantities.Count)
                {
                    quantityString += Environment.NewLine;
                }
            }

            return quantityString;
        }
        /// <summary>
        /// The seven leading spaces push the text past the exchange image, which the designer
        /// aligns to the left of the label.
        /// </summary>
        private void SetExchangeAccountImageAndText(ExchangeName exchange, string accountName)
        {
            lblAccount.Image = ImageUtils.GetExchangeImage(exchange);
            lblAccount.Text = new string(' ', 7) + accountName;
        }
        /// <summary>
        /// Same layout as the account label: a 16×16 coin image for the base currency, with the
        /// text padded to clear it.
        /// </summary>
        private void SetInstrumentImageAndText(string baseCurrency, string instrumentName)
        {
            lblInstrument.Image = ImageUtils.GetCoinImage(baseCurrency, 16, 16);
            lblInstrument.Text = new string(' ', 7) + instrumentName;
        }

        /// <summary>
        /// Each setting stores "show confirmation", while the checkbox means "don't show". They are
        /// equal only when the stored value differs from the user's choice. For example, a stored
        /// true with a ticked box sets it to false and saves; a stored true with an unticked box
        /// writes nothing.
        /// </summary>
        private void btnProceed_Click(object sender, EventArgs e)
        {
            try
            {
                var doSave = false;

                switch (_feedbackKind)
                {
                    case TradeConfirmationKind.Cancel:
                        if (UserSettings.Instance.ShowConfirmationCancelOrder == cbDontShowAgain.Checked)
                        {
                            doSave = true;
                            UserSettings.Instance.ShowConfirmationCancelOrder = !cbDontShowAgain.Checked;
                        }
                        break;
                    case TradeConfirmationKind.Limit:
                        if (UserSettings.Instance.ShowConfirmationDMA == cbDontShowAgain.Checked)
                        {
                            doSave = true;
                            UserSettings.Instance.ShowConfirmationDMA = !cbDontShowAgain.Checked;
                        }
                        break;
                    case TradeConfirmationKind.Market:
                        if (UserSettings.Instance.ShowConfirmationCloseAtMarket == cbDontShowAgain.Checked)
                        {
                            doSave = true;
                            UserSettings.Instance.ShowConfirmationCloseAtMarket = !cbDontShowAgain.Checked;
                        }
                        break;
                    case TradeConfirmationKind.Amend:
                        if (UserSettings.Instance.ShowConfirmationAmendOrder == cbDontShowAgain.Checked)
                        {
                            doSave = true;
                            UserSettings.Instance.ShowConfirmationAmendOrder = !cbDontShowAgain.Checked;
                        }
                        break;
                    case TradeConfirmationKind.QuickTrade:
                        if (UserSettings.Instance.ShowConfirmationQuickTrade == cbDontShowAgain.Checked)
                        {
                            doSave = true;
                            UserSettings.Instance.ShowConfirmationQuickTrade = !cbDontShowAgain.Checked;
                        }
                        break;
                }

                if (doSave)
                {
                    UserSettings.Instance.Save();
                }

                // Setting DialogResult closes the modal dialog as OK. If anything above throws,
                // the error is logged and the dialog stays open. Cancel returns through the
                // button's designer-set DialogResult.Cancel.
                this.DialogResult = DialogResult.OK;
            }
            catch(Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnProceed_Click));
            }
        }

        /// <summary>
        /// Draws a line along the bottom pixel row of every cell, giving the separator lines
        /// between the table rows.
        /// </summary>
        private void tableLayoutPanel1_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {
            try
            {
                var g = e.Graphics;
                var r = e.CellBounds;

                g.DrawLine(new Pen(ThemeColors.AlgoMetrics_BackColor), new Point(r.Left, r.Bottom - 1), new Point(r.Right, r.Bottom - 1));
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(tableLayoutPanel1_CellPaint));
            }
        }
        /// <summary>
        /// The info icon is visible only in the multi-order place view, so _placeOrders is set
        /// whenever it can be clicked; the split list is rebuilt with the same grouping as the
        /// quantity label.
        /// </summary>
        private void lblQuantityInfo_Click(object sender, EventArgs e)
        {
            try
            {
                swMessageBox.Show($"Order is larger than maximum order size allowed on {_exchangeName}. \r\n\r\nIt will be split to multiple orders of the following quantities:\r\n\r\n{GetMultipleOrderQuantityString(_placeOrders)}", "Maximum Order Size Exceeded");
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(lblQuantityInfo_Click));
            }
        }
    }
}
