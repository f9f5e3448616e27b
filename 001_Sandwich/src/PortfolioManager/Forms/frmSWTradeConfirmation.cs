/*
 * A modal confirmation dialog shown before orders are placed, amended or cancelled, or before
 * positions are closed. Each data-carrying constructor chains to the base constructor, which
 * builds the controls, stores the shared values and applies the theme. It then stores its own
 * order or position list and calls SetUpForm, which picks one view by TradeConfirmationKind and
 * fills the title, the label grid, the message line and the checkbox caption. When several items
 * are summarised, a view may move, relabel or hide grid rows and shrink the form. Confirm writes
 * the don't-show-again choice to UserSettings and returns DialogResult.OK, while the designer's
 * Cancel button returns Cancel.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.Theming;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Sandwich.ServiceProviders;
using MITEVEX.Models;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSWTradeConfirmation : Form
    {
        private Color _color;

        /// <summary>
        /// Orders from the DMA page. Only the first order decides the side, type and flags shown,
        /// and the list's count decides between the single and multiple layouts.
        /// </summary>
        private List<SWPlaceOrder> _placeOrders;

        /// <summary>
        /// Chosen once in the constructor. It selects the view in SetUpForm and the UserSettings
        /// flag that btnProceed_Click updates.
        /// </summary>
        private TradeConfirmationKind _feedbackKind;
        private ExchangeName          _exchangeName;
        private string                _accountName;

        /// <summary>
        /// Either a title override or, in the amend view, an error line. Each view reads it
        /// differently, so the same text can show in different places.
        /// </summary>
        private string _message;
        /// <summary>
        /// Optional centred line under the title, used by the cancel and close views in their
        /// summary layouts.
        /// </summary>
        private string _additionalInfo;


        private List<DisplayOrder>    _displayOrders;
        private List<DisplayPosition> _displayPositions;

        /// <summary>
        /// The requested change. A null Price or Quantity means that field is left as it is, and no
        /// arrow is drawn for it.
        /// </summary>
        private SWAmendOrder _swAmendOrder;

        /// <summary>
        /// Unit texts appended to formatted numbers in the place view and in
        /// GetMultipleOrderQuantityString.
        /// </summary>
        private string _quantityCurrency;
        private string _priceCurrency;
        private string _baseCurrency;

        /// <summary>
        /// Fraction of each position to close. The default of 1 means the whole position. It scales
        /// the shown quantity and UPnL but not the entry price.
        /// </summary>
        private decimal _percentToClose;

        /// <summary>
        /// Base constructor that every other constructor chains to. It does not call SetUpForm, so
        /// a dialog made with it alone keeps the designer's placeholder "-" texts.
        /// </summary>
        public frmSWTradeConfirmation(TradeConfirmationKind feedbackKind, ExchangeName exchangeName, string accountName, string message = "", decimal percentToClose = 1)
        {
            InitializeComponent();

            _feedbackKind = feedbackKind;
            _exchangeName = exchangeName;
            _accountName  = accountName;
            _message      = message;
            _percentToClose = percentToClose;

            // The two buttons are docked left and right in the bottom panel. Each gets half the
            // form width so they meet in the middle regardless of the designer widths.
            var halfWidth = Width / 2;
            btnProceed.Width = halfWidth;
            btnCancel.Width  = halfWidth;

            // SetTheme runs here, before any view runs. This lets views override the themed button
            // colour afterwards, for example with the cancel, buy or sell colour.
            SetTheme();
        }

        /// <summary>
        /// Confirmation view for dma page
        /// </summary>
        public frmSWTradeConfirmation(TradeConfirmationKind feedbackKind, ExchangeName exchangeName, string accountName, List<SWPlaceOrder> placeOrders, string quantityCurreny, string priceCurrency, string baseCurrency, string message = "") :
            this(feedbackKind, exchangeName, accountName, message)
        {
            // These fields must be set before SetUpForm runs, because the chained base constructor
            // has already finished by this point.
            _placeOrders   = placeOrders;
            _quantityCurrency = quantityCurreny;
            _priceCurrency    = priceCurrency;
            _baseCurrency = baseCurrency;

            SetUpForm(_feedbackKind);
        }

        /// <summary>
        /// Confirmation for amending one order. The order to show is looked up in the list by the
        /// amend request's OrderId.
        /// </summary>
        public frmSWTradeConfirmation(TradeConfirmationKind feedbackKind, ExchangeName exchangeName, string accountName, SWAmendOrder swAmendOrder, List<DisplayOrder> orders, string message = "") :
            this(feedbackKind, exchangeName, accountName, message)
        {
            _displayOrders = orders;
            _swAmendOrder    = swAmendOrder;

            SetUpForm(_feedbackKind);
        }

        /// <summary>
        /// Confirmation view for active orders page (cancel order)
        /// </summary>
        public frmSWTradeConfirmation(TradeConfirmationKind feedbackKind, ExchangeName exchangeName, string accountName, List<DisplayOrder> orders, string message = "", string additionalInfo = "")  :
            this(feedbackKind, exchangeName, accountName, message) 
        {
            _displayOrders = orders;
            _additionalInfo  = additionalInfo;

            SetUpForm(_feedbackKind);
        }

        /// <summary>
        /// Confirmation view for open positions page (close positions)
        /// </summary>
        public frmSWTradeConfirmation(TradeConfirmationKind feedbackKind, ExchangeName exchangeName, string accountName, List<DisplayPosition> positions, string message = "", string additionalInfo = "", decimal percentToClose = 1) :
            this(feedbackKind, exchangeName, accountName, "", percentToClose)
        {
            // The base call receives an empty message, and _message is assigned here instead. The
            // close views therefore read the caller's message, not the default.
            _displayPositions = positions;
            _additionalInfo     = additionalInfo;
            _message          = message;

            SetUpForm(_feedbackKind);
        }

        private void SetTheme()
        {
            BackColor         = ThemeColors.FRM_BackColor_DMA;

            pnlOuter.BackColor = ThemeColors.FRM_BackColor_DMA;
            pnlInner.BackColor = ThemeColors.FRM_BackColor;

            panel1.BackColor  = ThemeColors.FRM_BackColor_DMA;

            btnProceed.BackColor = ThemeColors.BTN_BackColor2;
            btnProceed.FlatAppearance.BorderSize = 0;

            btnCancel.BackColor  = ThemeColors.BTN_BackColor1;


            btnProceed.ForeColor = ThemeColors.BTN_ForeColor2;
            btnCancel.ForeColor  = ThemeColors.BTN_ForeColor1;
            btnCancel.FlatAppearance.BorderSize = 0;

            // Recolours the grid's child controls after the panel and button colours are set.
            ThemeIcons.SetColours(tableLayoutPanel1.Controls, false);
        }

        private void SetUpForm(TradeConfirmationKind feedbackKind)
        {
            // Hidden first so that a view shows it only when it has text to put in it.
            lblMessage.Visible = false;

            // Any kind without a case here leaves every label at its designer default.
            switch (feedbackKind)
            {
                case TradeConfirmationKind.Cancel:
                    SetUpCancelView();
                    break;
                case TradeConfirmationKind.Place:
                case TradeConfirmationKind.QuickTrade:
                    SetUpPlaceView();
                    break;
                case TradeConfirmationKind.Amend:
                    SetUpAmendView();
                    break;
                case TradeConfirmationKind.MarketClose:
                    SetUpCloseAtMarketView();
                    break;
                case TradeConfirmationKind.AlgoClose:
                    SetUpCloseWithAlgoView();
                    break;
            }
        }

        /// <summary>
        /// One order fills the grid with its details. Several orders hide the grid and show only a
        /// title, an optional info line and the checkbox. A null list throws rather than showing an
        /// empty dialog.
        /// </summary>
        private void SetUpCancelView()
        {
            if (_displayOrders == null)
            {
                throw new Exception("Could not cancel orders");
            }

            btnProceed.BackColor = ThemeColors.TC_CancelColor;

            var msg = "";

            if (_displayOrders.Count == 1)
            {
                var order = _displayOrders.First();

                // The buy colour goes to buy orders and the sell colour to all others.
                var moneyTextColor = order.BuySell == BuySell.Buy ? ThemeColors.TC_BuyColor : ThemeColors.TC_SellColor;

                var niceOrderSide = GetNiceOrderSide(order.OrderSide);
                
                lblMainAction.Text = "Cancel Order";

                SetExchangeAccountImageAndText(_exchangeName, _accountName);
                SetInstrumentImageAndText(order.BaseCurrency, order.SymbolExchange);

                lblSide.Text      = niceOrderSide;
                lblSide.ForeColor = moneyTextColor;

                // The sign is dropped, so sells show a positive size. The decimal count comes from
                // NumberUtils.GetDecimals of the same value, and the N format adds group
                // separators. For example, 1234.5 with 2 decimals shows as 1,234.50.
                lblQuantity.Text       = Math.Abs(order.QuantityExchange).ToString($"N{NumberUtils.GetDecimals(order.QuantityExchange)}") + " " + order.QuantityExchangeUnit;
                lblQuantity.ForeColor = moneyTextColor;

                // A null Price makes the conditional call yield null, so the label shows only a
                // space and the quote currency.
                lblPrice.Text = order.Price?.ToString($"N{NumberUtils.GetDecimals(order.Price)}") + " " + order.QuoteCurrency;
                
                // Flags start with the time-in-force name. Post Only and Reduce Only are appended
                // in that order, comma-separated.
                lblFlags.Text = order.TimeInForce.ToString();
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

                // Default summary title, for example "Cancel 3 Orders". A non-empty caller message
                // replaces it.
                msg = $"Cancel {_displayOrders.Count} Orders";
                if (!string.IsNullOrEmpty(_message))
                {
                    msg = _message;
                }
                lblMainAction.Text = msg;


                if (!string.IsNullOrEmpty(_additionalInfo))
                {
                    lblMessage.Text                 = _additionalInfo;
                    lblMessage.Visible              = true;
                    lblMessage.ForeColor            = ThemeColors.LBL_PlainText;
                    lblMessage.TextAlign            = ContentAlignment.MiddleCenter;
                    lblMainAction.TextAlign         = ContentAlignment.MiddleCenter;
                    lblMainAction.Padding           = new Padding(0, 0, 0, 0);
                }

                cbDontShowAgain.CheckBoxText = "Don't show on cancel orders again";

                // Shrinks the form by the hidden grid and message heights, less 30 pixels of
                // slack. With the designer sizes, that is 337 + 44 - 30 = 351 pixels shorter.
                // lblMessage counts even when it is shown again.
                var newFormHeight = Height - tableLayoutPanel1.Height - lblMessage.Height + 30;
                Height = newFormHeight;
            }
        }

        /// <summary>
        /// Builds the view from the first pending order. When there are several orders, it shows a
        /// quantity breakdown and the info icon. It throws when the list is empty.
        /// </summary>
        private void SetUpPlaceView()
        {
            // FirstOrDefault on an empty list yields null, which is turned into an exception. A
            // null list itself would fail here before that check.
            var firstOrder = _placeOrders.FirstOrDefault();
            if (firstOrder == null)
            {
                throw new Exception("Order placement unsuccessful");
            }

            // Place orders use the positive and negative theme colours for the title and side,
            // while the button colour is set separately at the end.
            var moneyTextColor = firstOrder.BuySell == BuySell.Buy ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed;

            lblMainAction.ForeColor = moneyTextColor;

            string quantity = "";
            if (_placeOrders.Count == 1)
            {
                quantity = Math.Abs(firstOrder.Quantity).ToString($"N{NumberUtils.GetDecimals(firstOrder.Quantity)}") + " " + _quantityCurrency;
                lblQuantity.ForeColor = moneyTextColor;
            }
            else
            {
                // Several orders mean a split order. The quantity shows one line per distinct size
                // in warning orange, and the info label that explains the split is made visible.
                quantity = GetMultipleOrderQuantityString(_placeOrders);
                lblQuantityInfo.Visible = true;
                lblQuantity.ForeColor = ThemeColors.WarningOrange;
            }

            var side = GetNiceOrderSide(firstOrder.OrderSide);

            SetExchangeAccountImageAndText(_exchangeName, _accountName);

            // The concrete order type decides the title, price text and flags. A type not matched
            // here keeps the designer's "-" price and flags.
            if (firstOrder is SWPlaceMarketOrder)
            {
                tableLayoutPanel1.Invalidate();

                // For example, "Open Long at Market". Market orders show only the Reduce Only
                // flag, or "None" when it is not set.
                lblMainAction.Text = $"{side} at Market"; 
                
                lblPrice.Text = "MARKET";

                lblFlags.Text = firstOrder.ReduceOnly ? "Reduce Only" : "None";
            }
            else if (firstOrder is SWPlaceLimitOrder limitOrder)
            {
                lblMainAction.Text = $"Limit {side}";

                lblPrice.Text = limitOrder.Price.ToString($"N{NumberUtils.GetDecimals(limitOrder.Price)}") + " " + _priceCurrency;
                
                lblFlags.Text = limitOrder.TimeInForce.ToString();
                if (limitOrder.PostOnly)
                {
                    lblFlags.Text += ", Post Only";
                }
                if (limitOrder.ReduceOnly)
                {
                    lblFlags.Text += ", Reduce Only";
                }
            }
            else if (firstOrder is SWPlaceMaxPercentSlippageIOCLimitOrder iocOrder)
            {
                lblMainAction.Text = $"Limit IOC {side}";

                // The percent format multiplies by 100. A slippage of 0.005 shows as "0.5 %", so a
                // buy reads "Best Offer + 0.5 %".
                var priceString = iocOrder.MaxSlippageInPercent.ToString("0.## %");

                lblPrice.Text = iocOrder.BuySell == BuySell.Buy ? "Best Offer + " + priceString : "Best Bid - " + priceString ;
                
                lblFlags.Text = iocOrder.TimeInForce.ToString();
                if (iocOrder.ReduceOnly)
                {
                    lblFlags.Text += ", Reduce Only";
                }
            }

            if (_placeOrders.Count > 1)
            {
                // Prefixes whichever title the type branch chose, for example "Multiple Limit Open
                // Long".
                lblMainAction.Text = $"Multiple " + lblMainAction.Text;
            }

            SetInstrumentImageAndText(_baseCurrency, firstOrder.SymbolSW);

            lblQuantity.Text = quantity;
            lblSide.Text     = side;
            lblSide.ForeColor = moneyTextColor;

            var name = "";

            switch (_feedbackKind)
            {
                case TradeConfirmationKind.Place:
                    name = "order placement";
                    break;
                case TradeConfirmationKind.QuickTrade:
                    name = "quick trade";
                    break;
                case TradeConfirmationKind.MarketClose:
                    name = "close at market";
                    break;
            }
            // The caption names the kind that SetUpForm routed here. Only Place and QuickTrade
            // reach this view.
            cbDontShowAgain.CheckBoxText = $"Don't show on {name} again";

            btnProceed.BackColor = firstOrder.BuySell == BuySell.Buy ? ThemeColors.TC_BuyColor : ThemeColors.TC_SellColor;
        }

        /// <summary>
        /// Shows the stored order with old→new values for each field the amend request changes.
        /// Changed fields are drawn in the active-link colour.
        /// </summary>
        private void SetUpAmendView()
        {
            // When the list is null this throws before the null check. When no order matches the
            // id, the null check throws instead.
            var order = _displayOrders.Where(x => x.Id == _swAmendOrder.OrderId).FirstOrDefault();
            if (order == null)
            {
                throw new Exception("Order amendment unsuccessful");
            }

            var moneyTextColor = order.BuySell == BuySell.Buy ? ThemeColors.TC_BuyColor : ThemeColors.TC_SellColor;

            var niceOrderSide = GetNiceOrderSide(order.OrderSide);

            lblMainAction.Text = $"Amend {niceOrderSide} Order";

            SetExchangeAccountImageAndText(_exchangeName, _accountName);
            SetInstrumentImageAndText(order.BaseCurrency, order.SymbolExchange);

            lblSide.Text      = niceOrderSide;
            lblSide.ForeColor = moneyTextColor;

            lblFlags.Text = order.TimeInForce.ToString();
            if (order.PostOnly)
            {
                lblFlags.Text += ", Post Only";
            }
            if (order.ReduceOnly)
            {
                lblFlags.Text += ", Reduce Only";
            }

            // Quantities are compared as absolute sizes, so a sell order's amendment reads like a
            // buy's.
            var quantityExchange = Math.Abs(order.QuantityExchange);
            lblPrice.Text         = order.Price?.ToString($"N{NumberUtils.GetDecimals(order.Price)}") + " " + order.QuoteCurrency;
            lblQuantity.Text = quantityExchange.ToString($"N{NumberUtils.GetDecimals(quantityExchange)}") + " " + order.QuantityExchangeUnit;

            if (_swAmendOrder.Price != null)
            {
                // Rebuilds the price as old→new with each side using its own decimal count. For
                // example, 100 amended to 105.5 shows as "100→105.5 USD" when GetDecimals gives 0
                // and 1.
                lblPrice.Text      = order.Price?.ToString($"N{NumberUtils.GetDecimals(order.Price)}") + $"→{_swAmendOrder.Price.Value.ToString($"N{NumberUtils.GetDecimals(_swAmendOrder.Price)}")} " + order.QuoteCurrency;
                lblPrice.ForeColor = ThemeColors.LBL_ActiveLinkColor;
            }

            if (_swAmendOrder.Quantity != null)
            {
                lblQuantity.Text      = quantityExchange.ToString($"N{NumberUtils.GetDecimals(quantityExchange)}") + $"→{Math.Abs(_swAmendOrder.Quantity.Value).ToString($"N{NumberUtils.GetDecimals(Math.Abs(_swAmendOrder.Quantity.Value))}")} " + order.QuantityExchangeUnit;
                lblQuantity.ForeColor = ThemeColors.LBL_ActiveLinkColor;
            }

            // In this view a caller message is shown as an error line under the grid, not as the
            // title.
            if (!string.IsNullOrEmpty(_message))
            {
                lblMessage.Text       = _message;
                lblMessage.ForeColor = ThemeColors.LBL_ErrorText;
                lblMessage.Visible    = true;
            }

            cbDontShowAgain.CheckBoxText = "Don't show on order amendment again";

            btnProceed.BackColor         = order.BuySell == BuySell.Buy ? ThemeColors.TC_BuyColor : ThemeColors.TC_SellColor;
        }

        /// <summary>
        /// One position fills a reordered grid with side, closing quantity, entry price and scaled
        /// UPnL. Several positions hide the grid and show the caller's message as the title.
        /// </summary>
        private void SetUpCloseAtMarketView()
        {
            if (_displayPositions == null)
            {
                throw new Exception("Could not close positions");
            }

            // Kept as the title only when there are several positions. The single-position branch
            // overwrites it.
            lblMainAction.Text = _message;

            if (_displayPositions.Count == 1)
            {
                lblMainAction.Text = $"Close Position @ Market";

                var position = _displayPositions.First();

                var moneyTextColor = position.BuySell == BuySell.Buy ? ThemeColors.TC_BuyColor : ThemeColors.TC_SellColor;

                SetExchangeAccountImageAndText(_exchangeName, _accountName);
                SetInstrumentImageAndText(position.BaseCurrency, position.SymbolExchange);

                // The market-close view moves Side up to row 2 and shifts Quantity, Price and
                // Flags down one row each. The Flags row is reused for UPnL.
                tableLayoutPanel1.SetCellPosition(lblSideTitle, new TableLayoutPanelCellPosition(1, 2));
                tableLayoutPanel1.SetCellPosition(lblSide, new TableLayoutPanelCellPosition(2, 2));
                tableLayoutPanel1.SetCellPosition(lblQuantityTitle, new TableLayoutPanelCellPosition(1, 3));
                tableLayoutPanel1.SetCellPosition(lblQuantity, new TableLayoutPanelCellPosition(2, 3));
                tableLayoutPanel1.SetCellPosition(lblPriceTitle, new TableLayoutPanelCellPosition(1, 4));
                tableLayoutPanel1.SetCellPosition(lblPrice, new TableLayoutPanelCellPosition(2, 4));
                tableLayoutPanel1.SetCellPosition(lblFlagsTitle, new TableLayoutPanelCellPosition(1, 5));
                tableLayoutPanel1.SetCellPosition(lblFlags, new TableLayoutPanelCellPosition(2, 5));

                
                lblSide.Text      = position.PositionSide.ToString();
                lblSide.ForeColor = moneyTextColor;

                // The closing size is the position size times the fraction, without its sign. For
                // example, -2.5 at 0.4 shows 1.0, formatted with the decimal count of the unscaled
                // 2.5.
                var quantity = Math.Abs(position.QuantityExchange * _percentToClose);
                lblQuantity.Text       = quantity.ToString($"N{NumberUtils.GetDecimals(position.QuantityExchange)}") + " " + position.QuantityExchangeUnit;
                lblQuantity.ForeColor = moneyTextColor;

                var price = position.EntryPriceQuoteCurrency;
                lblPrice.Text         = price.ToString($"N{NumberUtils.GetDecimals(position.EntryPriceQuoteCurrency)}") + " " + position.QuoteCurrency;
                lblPriceTitle.Text    = "Entry Price";

                lblFlagsTitle.Text    = "UPnL";
                // A null PnL counts as 0 in the text. In the colour test below, a null compares
                // false and takes the sell colour.
                lblFlags.Text         = NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay((position.UnrealisedPnLUserCurrency ?? 0) * _percentToClose)) + " " + UserSettings.Instance.UserBaseCurrency;
                // Copies the quantity label's type so the UPnL value matches the quantity's look.
                lblFlags.LabelType    = lblQuantity.LabelType;
                lblFlags.ForeColor    = position.UnrealisedPnLUserCurrency >= 0 ? ThemeColors.TC_BuyColor : ThemeColors.TC_SellColor;

            }
            else
            {
                tableLayoutPanel1.Visible = false;

                if (!string.IsNullOrEmpty(_additionalInfo))
                {
                    lblMessage.Text      = _additionalInfo;
                    lblMessage.Visible   = true;
                    lblMessage.ForeColor = ThemeColors.LBL_PlainText;
                    lblMessage.TextAlign = ContentAlignment.MiddleCenter;
                    lblMainAction.TextAlign = ContentAlignment.MiddleCenter;
                    lblMainAction.Padding       = new Padding(0, 0, 0, 0);
                }

                // Same height reduction as in the multi-order cancel view, since the grid is
                // hidden here too.
                var newFormHeight = Height - tableLayoutPanel1.Height - lblMessage.Height + 30;
                Height = newFormHeight;
            }
        }

        /// <summary>
        /// Closing by algo. One position shows the same reordered grid as the market view. Several
        /// positions collapse the grid to aggregate rows of account and instrument counts, sides
        /// and total UPnL.
        /// </summary>
        private void SetUpCloseWithAlgoView()
        {
            if (_displayPositions == null)
            {
                throw new Exception("Could not close positions");
            }

            lblMainAction.Text = _message;

            // Side moves to row 2 in both branches, and the later row moves depend on the branch.
            tableLayoutPanel1.SetCellPosition(lblSideTitle, new TableLayoutPanelCellPosition(1, 2));
            tableLayoutPanel1.SetCellPosition(lblSide, new TableLayoutPanelCellPosition(2, 2));

            if (_displayPositions.Count > 1)
            {
                lblMainAction.Text = "Close Positions @ Algo";

                tableLayoutPanel1.SetCellPosition(lblFlagsTitle, new TableLayoutPanelCellPosition(1, 3));
                tableLayoutPanel1.SetCellPosition(lblFlags, new TableLayoutPanelCellPosition(2, 3));

                // Quantity and price labels are disposed in the multi-position layout, so the grid
                // keeps only the account, instrument, side and flags rows.
                lblQuantityTitle.Dispose();
                lblQuantity.Dispose();
                lblPriceTitle.Dispose();
                lblPrice.Dispose();

                // Removing index 4 three times drops the styles that were at indexes 4, 5 and 6,
                // including the absolute 20-pixel row, which leaves four percent rows.
                tableLayoutPanel1.RowStyles.RemoveAt(4);
                tableLayoutPanel1.RowStyles.RemoveAt(4);
                tableLayoutPanel1.RowStyles.RemoveAt(4);

                // One entry per distinct position side, joined with commas, for example "Long,
                // Short".
                var distinctSidePositions = _displayPositions.DistinctBy(x => x.PositionSide).ToList();

                var sides = "";
                for (int i = 0; i < distinctSidePositions.Count; i++)
                {
                    sides += distinctSidePositions[i].PositionSide.ToString();
                    if (i + 1 < distinctSidePositions.Count)
                    {
                        sides += ", ";
                    }
                }
                lblSide.Text = sides;

                var currentValue = _displayPositions.Sum(x => x.CurrentValueUserCurrency ?? 0);
                lblQuantityTitle.Text = "Current Value";
                lblQuantity.Text      = NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(currentValue)) + " " + UserSettings.Instance.UserBaseCurrency;

                lblInstrumentTitle.Text = "Instrument(s)";
                lblInstrument.Text      = $"{_displayPositions.Count}";

                lblAccountTitle.Text = "Account(s)";
                // Counts distinct API keys among the positions as the number of accounts.
                lblAccount.Text      = $"{_displayPositions.DistinctBy(x => x.ApiKeyUniqueId).Count()}";

                var entryValue = _displayPositions.Sum(x => x.EntryQuantityInCurrentUserCurrency ?? 0);
                lblPrice.Text      = NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(entryValue)) + " " + UserSettings.Instance.UserBaseCurrency;
                lblPriceTitle.Text = "Entry Value";

                lblFlagsTitle.Text = "UPnL";
                var unrealisedPnL  = _displayPositions.Sum(x => x.UnrealisedPnLUserCurrency ?? 0);
                // The summed UPnL of all positions, with nulls counted as 0, is scaled by the
                // close fraction. Its sign before scaling picks the colour.
                lblFlags.Text      = NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(unrealisedPnL * _percentToClose)) + " " + UserSettings.Instance.UserBaseCurrency;
                lblFlags.LabelType = lblQuantity.LabelType;
                lblFlags.ForeColor = unrealisedPnL >= 0 ? ThemeColors.TC_BuyColor : ThemeColors.TC_SellColor;
            }
            else
            {
                tableLayoutPanel1.SetCellPosition(lblQuantityTitle, new TableLayoutPanelCellPosition(1, 3));
                tableLayoutPanel1.SetCellPosition(lblQuantity, new TableLayoutPanelCellPosition(2, 3));
                tableLayoutPanel1.SetCellPosition(lblPriceTitle, new TableLayoutPanelCellPosition(1, 4));
                tableLayoutPanel1.SetCellPosition(lblPrice, new TableLayoutPanelCellPosition(2, 4));
                tableLayoutPanel1.SetCellPosition(lblFlagsTitle, new TableLayoutPanelCellPosition(1, 5));
                tableLayoutPanel1.SetCellPosition(lblFlags, new TableLayoutPanelCellPosition(2, 5));

                lblMainAction.Text = "Close Position @ Algo";

                var position = _displayPositions.First();

                var moneyTextColor = position.BuySell == BuySell.Buy ? ThemeColors.TC_BuyColor : ThemeColors.TC_SellColor;

                SetExchangeAccountImageAndText(_exchangeName, _accountName);
                SetInstrumentImageAndText(position.BaseCurrency, position.SymbolExchange);

                lblSide.Text      = position.PositionSide.ToString();
                lblSide.ForeColor = moneyTextColor;

                var quantity = Math.Abs(position.QuantityExchange * _percentToClose);
                lblQuantity.Text      = quantity.ToString($"N{NumberUtils.GetDecimals(position.QuantityExchange)}") + " " + position.QuantityExchangeUnit;
                lblQuantity.ForeColor = moneyTextColor;

                var price = position.EntryPriceQuoteCurrency;
                lblPrice.Text      = price.ToString($"N{NumberUtils.GetDecimals(position.EntryPriceQuoteCurrency)}") + " " + position.QuoteCurrency;
                lblPriceTitle.Text = "Entry Price";

                lblFlagsTitle.Text = "UPnL";
                lblFlags.Text      = NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay((position.UnrealisedPnLUserCurrency ?? 0) * _percentToClose)) + " " + UserSettings.Instance.UserBaseCurrency;
                lblFlags.LabelType = lblQuantity.LabelType;
                lblFlags.ForeColor = position.UnrealisedPnLUserCurrency >= 0 ? ThemeColors.TC_BuyColor : ThemeColors.TC_SellColor;
            }

            // Unlike the market view, this line is shown in both branches whenever extra info is
            // given.
            if (!string.IsNullOrEmpty(_additionalInfo))
            {
                lblMessage.Text         = _additionalInfo;
                lblMessage.Visible      = true;
                lblMessage.ForeColor    = ThemeColors.LBL_PlainText;
                lblMessage.TextAlign    = ContentAlignment.MiddleCenter;
                lblMainAction.TextAlign = ContentAlignment.MiddleCenter;
                lblMainAction.Padding   = new Padding(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Spaces out the four open and close sides. Any other OrderSide falls back to its enum
        /// name.
        /// </summary>
        private string GetNiceOrderSide(OrderSide orderSide)
        {
            string niceOrderSide = orderSide.ToString();
            switch (orderSide)
            {
                case OrderSide.OpenLong:
                    niceOrderSide = "Open Long";
                    break;
                case OrderSide.CloseLong:
                    niceOrderSide = "Close Long";
                    break;
                case OrderSide.OpenShort:
                    niceOrderSide = "Open Short";
                    break;
                case OrderSide.CloseShort:
                    niceOrderSide = "Close Short";
                    break;
            }

            return niceOrderSide;
        }

        /// <summary>
        /// Groups orders by signed quantity and writes one line per group as "size unit xcount".
        /// For example, quantities 5, 5 and 2 in BTC give two lines, "5 BTC x2" and "2 BTC x1". The
        /// line break goes only between entries.
        /// </summary>
        private string GetMultipleOrderQuantityString(List<SWPlaceOrder> orders)
        {
            var quantityNoOfOrderDict = new Dictionary<decimal, int>(); 

            foreach (var order in orders)
            {
                if (!quantityNoOfOrderDict.ContainsKey(order.Quantity))
                {
                    quantityNoOfOrderDict.Add(order.Quantity, 0);
                }
                quantityNoOfOrderDict[order.Quantity]++;
            }

            var msg = "";
            int n = 0;
            foreach(var dictPair in quantityNoOfOrderDict)
            {
                n++;
                // The key is shown without its sign, so -5 and 5 would print alike on separate
                // lines.
                msg += $"{Math.Abs(dictPair.Key).ToString($"N{NumberUtils.GetDecimals(dictPair.Key)}")} {_quantityCurrency} x{dictPair.Value}";

                if(n < quantityNoOfOrderDict.Count )
                {
                    msg += Environment.NewLine;
                }
            }


            return msg;
        }

        private void SetExchangeAccountImageAndText(ExchangeName exchange, string accountName)
        {
            lblAccount.Image = Theming.ImageUtils.GetExchangeImage(exchange);
            // The leading spaces keep the text clear of the exchange image, which the designer
            // aligns MiddleLeft.
            lblAccount.Text  = "       " + accountName;
        }

        private void SetInstrumentImageAndText(string baseCurrency, string instrumentName)
        {
            // The coin image is requested at 16 by 16, and the text is padded the same way as the
            // account label.
            lblInstrument.Image = Theming.ImageUtils.GetCoinImage(baseCurrency, 16, 16);
            lblInstrument.Text  = "       " + instrumentName;
        }

        #region Event Handlers

        /// <summary>
        /// Saves the don't-show-again choice for this kind, then closes the dialog with OK. Any
        /// exception is logged, and the dialog then stays open.
        /// </summary>
        private async void btnProceed_Click(object sender, EventArgs e)
        {
            try
            {
                var settingChanged = false;

                switch (_feedbackKind)
                {
                    case TradeConfirmationKind.Cancel:
                        // The setting stores "show", while the checkbox means "don't show". Equal
                        // values therefore mean the stored choice differs from the box. For
                        // example, when Show is true and the box is checked, Show becomes false
                        // and is saved.
                        if (UserSettings.Instance.ShowConfirmationCancelOrder == cbDontShowAgain.Checked)
                        {
                            settingChanged = true;
                            UserSettings.Instance.ShowConfirmationCancelOrder = !cbDontShowAgain.Checked;
                        }
                        break;
                    case TradeConfirmationKind.Place:
                        if (UserSettings.Instance.ShowConfirmationDMA == cbDontShowAgain.Checked)
                        {
                            settingChanged = true;
                            UserSettings.Instance.ShowConfirmationDMA = !cbDontShowAgain.Checked;
                        }
                        break;
                    case TradeConfirmationKind.MarketClose:
                        if (UserSettings.Instance.ShowConfirmationCloseAtMarket == cbDontShowAgain.Checked)
                        {
                            settingChanged = true;
                            UserSettings.Instance.ShowConfirmationCloseAtMarket = !cbDontShowAgain.Checked;
                        }
                        break;
                    case TradeConfirmationKind.Amend:
                        if (UserSettings.Instance.ShowConfirmationAmendOrder == cbDontShowAgain.Checked)
                        {
                            settingChanged = true;
                            UserSettings.Instance.ShowConfirmationAmendOrder = !cbDontShowAgain.Checked;
                        }
                        break;
                    case TradeConfirmationKind.QuickTrade:
                        if (UserSettings.Instance.ShowConfirmationQuickTrade == cbDontShowAgain.Checked)
                        {
                            settingChanged = true;
                            UserSettings.Instance.ShowConfirmationQuickTrade = !cbDontShowAgain.Checked;
                        }
                        break;
                }

                // Settings are saved only when a flag actually flipped. Kinds without a case, such
                // as AlgoClose, never trigger a save.
                if (settingChanged)
                {
                    UserSettings.Instance.Save();
                }

                // Setting DialogResult closes a modally shown form and returns OK to the caller.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                try
                {
                    // A failure while logging is swallowed so that the async void handler cannot
                    // raise an unhandled exception.
                    await WinFormsServiceProvider.Logger.Error(ex, "btnProceed_Click");
                }
                catch (Exception)
                {
                }
            }
        }

        private async void tableLayoutPanel1_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {
            try
            {
                var g    = e.Graphics;
                var rect = e.CellBounds;

                // Draws a one-pixel separator along the bottom edge of every cell, including empty
                // ones.
                g.DrawLine(new Pen(ThemeColors.AlgoMetrics_BackColor), new Point(rect.Left, rect.Bottom - 1), new Point(rect.Right, rect.Bottom - 1));
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "tableLayoutPanel1_CellPaint");
                }
                catch (Exception)
                {
                }
            }
        }

        private async void lblQuantityInfo_Click(object sender, EventArgs e)
        {
            try
            {
                // The info label is made visible only for split orders in the place view, so
                // _placeOrders holds several orders whenever this runs.
                swMessageBox.Show($"Order is larger than maximum order size allowed on {_exchangeName}. \r\n\r\nIt will be split to multiple orders of the following quantities:\r\n\r\n{GetMultipleOrderQuantityString(_placeOrders)}", "Maximum Order Size Exceeded");
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "lblQuantityInfo_Click");
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion
    }
}
