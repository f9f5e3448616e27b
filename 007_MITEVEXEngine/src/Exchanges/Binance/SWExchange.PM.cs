/*
 * Routes order placement, amendment, leverage changes and Spot/portfolio-margin transfers for the
 * portfolio-margin account to separate Spot, USDT-margined (UM) and coin-margined (CM) handling.
 * Each public method builds a feedback object first. It fills that object in on every failure or
 * success branch and passes it to the matching Provide...Feedback call before returning it, so
 * callers and listeners receive the same object. Instruments are resolved through Bob and the
 * account-instrument lookup. Orders are then placed or modified through BinancePrivateExchange.
 * Afterwards the local order, position or balance state is refreshed so it matches what the
 * exchange accepted.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Linq;

using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.Binance
{
    public partial class BinanceSWExchange
    {
        /// <summary>
        /// Places one order and reports the outcome. It resolves the instrument, makes sure a
        /// client order id exists, and dispatches by instrument kind. Only an order still in the
        /// Sending state goes on to be reconciled into local orders and reported to the Cashier.
        /// Any failure returns early after the feedback has been sent.
        /// </summary>
        public async Task<SWPlaceOrderFeedback> PlacePMOrder(SWPlaceOrder order)
        {
            SWPlaceOrderFeedback tf = BuildSWPlaceOrderFeedback(order);
            // An unknown SymbolSW fails before any client id is assigned or any request is made.
            if (!Bob.TryGetSWInstrumentInternal(order.SymbolSW, out SWInstrument swInstrument))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = "Could not retrieve SWInstrument from symbolSW " + order.SymbolSW + " on Exchange " + PrivateExchange.ExchangeName;
                await ProvideTradingFeedback(tf);
                return tf;
            }
            // The id is assigned before dispatch so CreatePMOrder can forward it as
            // NewClientOrderId and the feedback carries it even if placement fails.
            if (string.IsNullOrEmpty(order.ClientOrderId))
            {
                await AssignClientIdToOrder(order, swInstrument.ExchangeInstrumentKind, tf);
            }
            tf.ClientOrderId = order.ClientOrderId;

            switch (swInstrument.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    await PlaceOrder_Spot(order, swInstrument, tf);
                    break;
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    await PlaceUMOrder(order, swInstrument, tf);
                    break;
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    await PlaceCMOrder(order, swInstrument, tf);
                    break;
                default:
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = "Unhandled ExchangeInstrumentKind in BinanceSWExchange when trying to place an order.";
                    break;
            }

            // Sending after dispatch is the success marker. The UM and CM helpers set it after a
            // successful call, and the default branch sets Failed, so an unhandled kind or a
            // rejected order skips order tracking and the Cashier.
            if (tf.TradeState != TradeState.Sending)
            {
                await ProvideTradingFeedback(tf);
                return tf;
            }

            // Confirms the new exchange order id is present in the local order collections. A
            // false result means it could not be confirmed and has been handed to reconciliation;
            // it does not stop the feedback below.
            tf.OrderAddedToSWExchange = await EnsureThisOrderIsAddedToPMOrders(new SWEnsureOrderAddedInfo() { ExchangeOrderId = tf.ExchangeOrderId, SymbolExchange = swInstrument.SymbolExchange, ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind });

            await ProvideTradingFeedback(tf);

            // The Cashier is told about the placement only after the feedback has been sent, and
            // only for orders that reached this point.
            await _exchangeServicePackage.Cashier.NewOrderPlacementFeedback(tf, swInstrument);

            return tf;
        }

        /// <summary>
        /// Starts every order at once through PlaceOrder_Internal, waits for all of them, and
        /// returns the feedbacks in the same order as the input list. An empty list gives an empty
        /// result.
        /// </summary>
        public async Task<List<SWPlaceOrderFeedback>> PlacePMBatchOrder(List<SWPlaceOrder> orders)
        {
            List<Task<SWPlaceOrderFeedback>> tasks = new List<Task<SWPlaceOrderFeedback>>();

            orders.ForEach(order => tasks.Add(PlaceOrder_Internal(order)));

            // Waiting on all tasks before reading Result means no placement is left running when
            // this method returns.
            await Task.WhenAll(tasks).WithAggregatedExceptions();


            return tasks.Select(x => x.Result).ToList();
        }

        /// <summary>
        /// Checks by instrument kind that a placed order appears in local state. Returns true when
        /// it does, or when the kind has no handler. Returns false when an exception occurred and
        /// the order was queued for reconciliation instead.
        /// </summary>
        protected async Task<bool> EnsureThisOrderIsAddedToPMOrders(SWEnsureOrderAddedInfo eoai)
        {
            try
            {
                switch (eoai.ExchangeInstrumentKind)
                {
                    case ExchangeInstrumentKind.Spot:
                        return await EnsureThisOrderIsAddedToOrders(eoai);
                    case ExchangeInstrumentKind.USDTMarginedFuture:
                        // Futures use the shared routine with their own query endpoint and
                        // order-update callback, so UM and CM orders are fetched and stored
                        // separately.
                        return await EnsureThisOrderIsAddedToSWOrders(eoai, BinancePrivateExchange.QueryUMOrder, UpdateUMOrders);
                    case ExchangeInstrumentKind.CoinMarginedFuture:
                        return await EnsureThisOrderIsAddedToSWOrders(eoai, BinancePrivateExchange.QueryCMOrder, UpdateCMOrders);
                    default:
                        await Logger.Warn(PrivateExchange.ExchangeName + " EnsureThisOrderIsAddedToOrders received a request for ExchangeInstrumentKind " + eoai.ExchangeInstrumentKind + " that is doesn't handle. Please send logs for a developer to fix this.");
                        // Returning true here keeps an unknown kind from being reported as a
                        // missing order; only the warning records the gap.
                        return true;
                }
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, nameof(EnsureThisOrderIsAddedToPMOrders));
                // On any exception the order is registered to be recovered during reconciliation,
                // so it is not lost from local state.
                await EnsureThisOrderIsBroughtBackDuringRecon(eoai);

                return false;
            }
        }

        #region PlaceOrders

        /// <summary>
        /// Sends a UM order and writes the result into tf. A successful call leaves TradeState at
        /// Sending with the exchange's client id, numeric order id as a string, and raw response.
        /// An ExchangeException is turned into failure feedback without rethrowing. Other
        /// exceptions propagate to the caller.
        /// </summary>
        private async Task PlaceUMOrder(SWPlaceOrder order, SWInstrument swInstrument, SWPlaceOrderFeedback tf)
        {
            Binance_PM_PlaceOrder bo = CreatePMOrder(order, swInstrument);

            Binance_PM_Order bor;
            try
            {
                // Marked Sending before the request so the feedback shows an in-flight order while
                // the call is awaited.
                tf.TradeState = TradeState.Sending;
                bor = await BinancePrivateExchange.PlaceUMOrder(bo);
            }
            catch (ExchangeException ex)
            {
                // Keeps the requested client id on the feedback, since no exchange response exists
                // to take it from.
                tf.ClientOrderId = order.ClientOrderId;
                tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
                return;
            }

            tf.TradeState = TradeState.Sending;
            // The exchange's echoed client id replaces the requested one on success.
            tf.ClientOrderId = bor.ClientOrderId;
            tf.ExchangeOrderId = bor.OrderId.ToString();
            tf.ExchangeFeedback = bor;
        }

        /// <summary>
        /// Same flow as PlaceUMOrder but sent to the CM endpoint, so both need to change together
        /// when the placement rules change.
        /// </summary>
        private async Task PlaceCMOrder(SWPlaceOrder order, SWInstrument swInstrument, SWPlaceOrderFeedback tf)
        {
            Binance_PM_PlaceOrder bo = CreatePMOrder(order, swInstrument);

            Binance_PM_Order bor;
            try
            {
                tf.TradeState = TradeState.Sending;
                bor = await BinancePrivateExchange.PlaceCMOrder(bo);
            }
            catch (ExchangeException ex)
            {
                tf.ClientOrderId = order.ClientOrderId;
                tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
                return;
            }

            tf.TradeState = TradeState.Sending;
            tf.ClientOrderId = bor.ClientOrderId;
            tf.ExchangeOrderId = bor.OrderId.ToString();
            tf.ExchangeFeedback = bor;
        }

        /// <summary>
        /// Converts a Sandwich order into the exchange request shape. An OrderSide outside the six
        /// handled values leaves PositionSide unset. An order type other than limit or market
        /// leaves Type unset.
        /// </summary>
        private Binance_PM_PlaceOrder CreatePMOrder(SWPlaceOrder order, SWInstrument swInstrument)
        {
            Binance_PM_PlaceOrder bo = new();
            bo.Symbol = swInstrument.SymbolExchange;
            bo.SyncHelper = order.SyncHelper;
            // The exchange side comes from BuySell uppercased, while the position mode below comes
            // from OrderSide, so both fields must be consistent on the incoming order.
            bo.Side = order.BuySell.ToString().ToUpper();

            if (order.OrderSide == OrderSide.Buy || order.OrderSide == OrderSide.Sell)
            {
                // Plain Buy/Sell map to the one-way BOTH position, while open/close variants pick
                // the hedge-mode LONG or SHORT leg.
                bo.PositionSide = "BOTH";
            }
            else if (order.OrderSide == OrderSide.OpenLong || order.OrderSide == OrderSide.CloseLong)
            {
                bo.PositionSide = "LONG";
            }
            else if (order.OrderSide == OrderSide.OpenShort || order.OrderSide == OrderSide.CloseShort)
            {
                bo.PositionSide = "SHORT";
            }

            if (order is SWPlaceLimitOrder limitOrder)
            {
                bo.Price = limitOrder.Price;
                bo.Type = "LIMIT";
                // PostOnly overrides TimeInForce and is sent as GTX. Otherwise the TimeInForce
                // enum name is sent uppercased.
                bo.TimeInForce = limitOrder.PostOnly ? "GTX" : limitOrder.TimeInForce.ToString().ToUpper();
            }
            else if (order is SWPlaceMarketOrder)
            {
                bo.Type = "MARKET";
            }

            // The exchange expects a positive size, with direction carried by Side, so a quantity
            // of -5 is sent as 5.
            bo.Quantity = Math.Abs(order.Quantity);

            // ReduceOnly is only copied for BOTH. With LONG or SHORT the close variants already
            // imply reduction, so the flag is not sent.
            if (bo.PositionSide == "BOTH")
            {
                bo.ReduceOnly = order.ReduceOnly;
            }

            // An empty client id is left out of the request so the exchange generates its own.
            if (!string.IsNullOrEmpty(order.ClientOrderId))
            {
                bo.NewClientOrderId = order.ClientOrderId;
            }

            return bo;
        }

        #endregion PlaceOrders

        #region AmendOrder

        /// <summary>
        /// Amends an order known to the local _orders map. The request is built from the cached
        /// original order plus the requested changes. Spot orders are passed to the base
        /// implementation, whose result is returned directly, so the tf built here is neither sent
        /// nor returned on that path.
        /// </summary>
        public async Task<SWTradeFeedback> AmendPMOrder(SWAmendOrder amendOrder)
        {
            SWNativeAmendOrderFeedback tf = BuildSWNativeAmendOrderFeedback(amendOrder);

            // Orders not in the local map cannot be amended, because symbol, side and fallback
            // price and quantity all come from the cached original.
            if (!_orders.TryGetValue(amendOrder.OrderId, out SWOrder origOrder))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = "Order not available in Sandwich on Exchange " + Key.ExchangeName + ".";
                await ProvideTradingFeedback(tf);
                return tf;
            }

            // The original order DTO has to be set before the UM and CM helpers run, since they
            // read symbol, side, quantity and price from tf.OriginalOrder.
            tf.SetOriginalOrder(origOrder.GetDTO());

            if (!Bob.TryGetSWInstrumentInternal(origOrder.SymbolSW, out SWInstrument swInstrument))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = Bob.ExchangeName + " could not look up SWInstrument from SymbolSW: " + origOrder.SymbolSW;
                await ProvideTradingFeedback(tf);
                return tf;
            }


            switch (swInstrument.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    return await base.AmendOrder(amendOrder);
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    await AmendUMOrder(amendOrder, swInstrument, tf);
                    // Feedback is sent whatever the helper produced: Sending on success, or the
                    // failure details set inside it.
                    await ProvideTradingFeedback(tf);
                    break;
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    await AmendCMOrder(amendOrder, swInstrument, tf);
                    await ProvideTradingFeedback(tf);
                    break;
                default:
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = "Unhandled ExchangeInstrumentKind in BinanceSWExchange when trying to amend an order.";
                    await ProvideTradingFeedback(tf);
                    break;
            }

            return tf;
        }

        /// <summary>
        /// Builds and sends a UM order modification, taking each unspecified field from the
        /// original order. A non-numeric OrderId throws a plain Exception, which is not caught here
        /// or in AmendPMOrder.
        /// </summary>
        private async Task AmendUMOrder(SWAmendOrder amendOrder, SWInstrument swInstrument, SWNativeAmendOrderFeedback tf)
        {
            Binance_Futures_AmendOrder boo = new();

            if (!long.TryParse(amendOrder.OrderId, out long orderId))
            {
                throw new Exception("Could not get orderId for " + swInstrument.SymbolSW + " on Binance");
            }
            boo.OrderId = orderId;
            boo.OrigClientOrderId = tf.OriginalOrder.ClientOrderId;
            boo.Symbol = tf.OriginalOrder.SymbolExchange;
            boo.Side = tf.OriginalOrder.BuySell == BuySell.Buy ? "BUY" : "SELL";
            // When no new quantity is given, the original exchange quantity is resent, made
            // positive like on placement.
            if (amendOrder.Quantity.HasValue)
            {
                boo.Quantity = Math.Abs(amendOrder.Quantity.Value);
            }
            else
            {
                boo.Quantity = Math.Abs(tf.OriginalOrder.QuantityExchange);
            }

            // Price falls back to the original order's price. Amending only the quantity of a
            // limit order at 100 to 3 sends price 100 and quantity 3. An order with no price of
            // its own and none requested fails here without contacting the exchange.
            if (amendOrder.Price.HasValue)
            {
                boo.Price = amendOrder.Price.Value;
            }
            else if (tf.OriginalOrder.Price.HasValue)
            {
                boo.Price = tf.OriginalOrder.Price.Value;
            }
            else
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = "Could not get price for " + swInstrument.SymbolSW + " on Binance";
                return;
            }

            Binance_PM_Order boor;

            try
            {
                tf.TradeState = TradeState.Sending;
                boor = await BinancePrivateExchange.ModifyUMOrder(boo);
            }
            catch (ExchangeException ex)
            {
                tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
                return;
            }

            // Success leaves TradeState at Sending with the exchange's modified-order response
            // attached.
            tf.ExchangeFeedback = boor;
            tf.TradeState = TradeState.Sending;
        }

        /// <summary>
        /// Same logic as AmendUMOrder but using the CM modify endpoint, so the two must be kept in
        /// step.
        /// </summary>
        private async Task AmendCMOrder(SWAmendOrder amendOrder, SWInstrument swInstrument, SWNativeAmendOrderFeedback tf)
        {
            Binance_Futures_AmendOrder boo = new();

            if (!long.TryParse(amendOrder.OrderId, out long orderId))
            {
                throw new Exception("Could not get orderId for " + swInstrument.SymbolSW + " on Binance");
            }
            boo.OrderId = orderId;
            boo.OrigClientOrderId = tf.OriginalOrder.ClientOrderId;
            boo.Symbol = tf.OriginalOrder.SymbolExchange;
            boo.Side = tf.OriginalOrder.BuySell == BuySell.Buy ? "BUY" : "SELL";
            if (amendOrder.Quantity.HasValue)
            {
                boo.Quantity = Math.Abs(amendOrder.Quantity.Value);
            }
            else
            {
                boo.Quantity = Math.Abs(tf.OriginalOrder.QuantityExchange);
            }

            if (amendOrder.Price.HasValue)
            {
                boo.Price = amendOrder.Price.Value;
            }
            else if (tf.OriginalOrder.Price.HasValue)
            {
                boo.Price = tf.OriginalOrder.Price.Value;
            }
            else
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = "Could not get price for " + swInstrument.SymbolSW + " on Binance";
                return;
            }

            Binance_PM_Order boor;

            try
            {
                tf.TradeState = TradeState.Sending;
                boor = await BinancePrivateExchange.ModifyCMOrder(boo);
            }
            catch (ExchangeException ex)
            {
                tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
                return;
            }

            tf.ExchangeFeedback = boor;
            tf.TradeState = TradeState.Sending;
        }

        #endregion AmendOrder

        #region Leverage

        /// <summary>
        /// Sets the initial leverage for one UM or CM instrument and reports the leverage the
        /// exchange confirms. On success it starts a background position refresh and sends feedback
        /// without waiting for that refresh to finish.
        /// </summary>
        public async Task<SWMarginAndLeverageFeedback> AdjustPMInstrumentLeverage(string symbolSW, decimal leverage)
        {
            SWMarginAndLeverageFeedback leverageFeedback = new()
            {
                ExchangeName = PrivateExchange.ExchangeName,
                ExchangeSite = PrivateExchange.ExchangeSite
            };

            if (!TryGetAccountInstrument(symbolSW, out AccountInstrumentDTO ai))
            {
                leverageFeedback.Success = false;
                leverageFeedback.ErrorMessage = $"Failed to look up account instrument for symbolSW {symbolSW} on {PrivateExchange.ExchangeName}.";
                await ProvideMarginAndLeverageFeedback(leverageFeedback);
                return leverageFeedback;
            }

            Binance_Initial_Leverage bil = new()
            {
                Symbol = ai.SymbolExchange,
                Leverage = (int)leverage
            };

            try
            {
                switch (ai.ExchangeInstrumentKind)
                {
                    case ExchangeInstrumentKind.USDTMarginedFuture:
                        {
                            var lr = await BinancePrivateExchange.ChangeUMInitialLeverage(bil);
                            // The feedback takes the leverage from the exchange response, not from
                            // the requested value.
                            leverageFeedback.Leverage = lr.Leverage;
                            leverageFeedback.Success = true;
                        }
                        break;
                    case ExchangeInstrumentKind.CoinMarginedFuture:
                        {
                            var lr = await BinancePrivateExchange.ChangeCMInitialLeverage(bil);
                            leverageFeedback.Leverage = lr.Leverage;
                            leverageFeedback.Success = true;
                        }
                        break;
                    // Kinds other than UM and CM, including Spot, are rejected without contacting
                    // the exchange.
                    default:
                        leverageFeedback.Success = false;
                        leverageFeedback.ErrorMessage = "Selected exchange instrument does not support changing leverage on Binance.";
                        await ProvideMarginAndLeverageFeedback(leverageFeedback);
                        return leverageFeedback;
                }

            }
            catch (ExchangeException ex)
            {
                leverageFeedback.Success = false;
                leverageFeedback.ExchangeFeedback = ex.ExchangeError.ToString();
                leverageFeedback.ErrorMessage = ex.ExchangeError.ExchangeErrorMessage;
                await ProvideMarginAndLeverageFeedback(leverageFeedback);
                return leverageFeedback;
            }

            // The refresh is not awaited, so the feedback below can arrive before local positions
            // show the new leverage.
            UpdatePMLeverageInTheBackground(ai);
            await ProvideMarginAndLeverageFeedback(leverageFeedback);

            return leverageFeedback;
        }

        /// <summary>
        /// Fire-and-forget refresh of all positions for the instrument's futures kind, so stored
        /// leverage matches the exchange. Other kinds do nothing. Errors are logged, and a failure
        /// while logging is swallowed, so the detached task never ends in an unhandled exception.
        /// </summary>
        private void UpdatePMLeverageInTheBackground(IAccountInstrument swi)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    if (swi.ExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture)
                    {
                        await GetAllUMPositionsAndUpdate();
                        return;
                    }

                    if (swi.ExchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture)
                    {
                        await GetAllCMPositionsAndUpdate();
                        return;
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        await Logger.Error(ex, nameof(UpdatePMLeverageInTheBackground));
                    }
                    catch (Exception)
                    {
                    }
                }
            });
        }

        #endregion Leverage

        #region TransferMargin

        /// <summary>
        /// Supported internal transfers are calculated BASED ON the balances in _balances dictionary.
        /// </summary>
        public async Task<ConcurrentHashSet<SupportedInternalTransfer>> LoadPMInternalTransfers()
        {
            // Returns at most two directions, Spot to UnifiedTrading and back. Each lists the
            // coins with a nonzero wallet balance and a positive available amount on the source
            // side. Both entries carry the universal-transfer permission of the API key.
            ConcurrentHashSet<SupportedInternalTransfer> supportedInternalTransfers = new();

            try
            {
                // The key restrictions are read first. If that call fails, the catch returns the
                // set before anything has been added.
                Binance_Api_Key_Restrictions bakr = await BinancePrivateExchange.GetApiKeyRestrictions();

                // PORTFOLIO MARGIN TRANSFERS
                var spotWalletCoins = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot && b.BaseCurrency_WalletBalance != 0 && b.BaseCurrency_Available > 0).Select(b => b.BaseCurrency).ToList();
                // A direction is added even when its coin list is empty, so callers still see the
                // pair and its permission flag.
                supportedInternalTransfers.Add(new SupportedInternalTransfer() { FromExchangeInstrumentKind = ExchangeInstrumentKind.Spot, ToExchangeInstrumentKind = ExchangeInstrumentKind.UnifiedTrading, TransferableCoins = spotWalletCoins, HasApiKeyPermissions = bakr.PermitsUniversalTransfer });

                var pmWalletCoins = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.UnifiedTrading && b.BaseCurrency_WalletBalance != 0 && b.BaseCurrency_Available > 0).Select(b => b.BaseCurrency).ToList();
                supportedInternalTransfers.Add(new SupportedInternalTransfer() { FromExchangeInstrumentKind = ExchangeInstrumentKind.UnifiedTrading, ToExchangeInstrumentKind = ExchangeInstrumentKind.Spot, TransferableCoins = pmWalletCoins, HasApiKeyPermissions = bakr.PermitsUniversalTransfer });

                return supportedInternalTransfers;
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, nameof(LoadPMInternalTransfers));
                return supportedInternalTransfers;
            }
        }

        /// <summary>
        /// Moves a currency between the Spot wallet and the portfolio-margin wallet. Any other pair
        /// of kinds is rejected before a request is made. After the request, both wallets' balances
        /// are refreshed and then the feedback is sent.
        /// </summary>
        public async Task<SWTransferFeedback> PMInternalTransfer(SWInternalTransfer transfer)
        {
            SWTransferFeedback transferFeedback = new()
            {
                ExchangeName = PrivateExchange.ExchangeName,
                ExchangeSite = PrivateExchange.ExchangeSite
            };

            // The Sandwich currency is mapped to the exchange's asset code, which is what the
            // request uses.
            if (!Bob.TryGetSWCurrency(transfer.CurrencySW, out SWCurrencyDTO swCurrency))
            {
                transferFeedback.Success = false;
                transferFeedback.ErrorMessage = "Could not retrieve SWCurrency from CurrencySW " + transfer.CurrencySW + " on Exchange " + PrivateExchange.ExchangeName;
                await ProvideInternalTransferFeedback(transferFeedback, transfer);
                return transferFeedback;
            }
            transferFeedback.CurrencySW = swCurrency.CurrencySW;


            Binance_Internal_Transfer bt = new();
            bt.Asset = swCurrency.CurrencyExchange;
            bt.Amount = transfer.Amount;
            bt.Timestamp = SWDateTime.UTCNow.Ticks;

            // Only these two directions map to exchange transfer types. Every other combination
            // ends in the unsupported-transfer branch below.
            if (transfer.FromExchangeInstrumentKind == ExchangeInstrumentKind.Spot && transfer.ToExchangeInstrumentKind == ExchangeInstrumentKind.UnifiedTrading)
            {
                bt.TransferType = Binance_Transfer_Types.MAIN_PORTFOLIO_MARGIN;
            }
            else if (transfer.FromExchangeInstrumentKind == ExchangeInstrumentKind.UnifiedTrading && transfer.ToExchangeInstrumentKind == ExchangeInstrumentKind.Spot)
            {
                bt.TransferType = Binance_Transfer_Types.PORTFOLIO_MARGIN_MAIN;
            }
            else
            {
                transferFeedback.Success = false;
                transferFeedback.ErrorMessage = $"This type of transfer is not yet supported for {PrivateExchange.ExchangeName} in Sandwich. Please log a feature request.";
                await ProvideInternalTransferFeedback(transferFeedback, transfer);
                return transferFeedback;
            }

            try
            {
                var br = await BinancePrivateExchange.AssetTransfer(bt);
                // Success is set only when the exchange returns a positive transaction id. A
                // response without one leaves Success unset, yet the flow still continues to the
                // balance refresh.
                if (br.TranId.HasValue && br.TranId.Value > 0)
                {
                    transferFeedback.Success = true;
                }
            }
            catch (ExchangeException ex)
            {
                transferFeedback.Success = false;
                transferFeedback.ExchangeFeedback = ex.ExchangeError.ToString();
                transferFeedback.ErrorMessage = ex.ExchangeError.ExchangeErrorMessage;
                await ProvideInternalTransferFeedback(transferFeedback, transfer);
                return transferFeedback;
            }

            // Both balance sources are reloaded in parallel before the feedback is sent, so
            // listeners that read balances on feedback see the post-transfer amounts.
            await Task.WhenAll(
                ImportSpotAccountInformationAndParseIntoSWBalances(),
                GetAllPMAccountBalancesAndUpdate()
                ).WithAggregatedExceptions();

            await ProvideInternalTransferFeedback(transferFeedback, transfer);
            return transferFeedback;
        }

        #endregion TransferMargin
    }
}
