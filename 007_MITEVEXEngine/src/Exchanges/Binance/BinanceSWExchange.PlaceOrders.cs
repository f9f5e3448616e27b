/*
 * Places orders on Binance for spot, USDT-margined futures and coin-margined futures, and reports
 * each result as trading feedback. When the private exchange is in portfolio-margin mode, both the
 * single and the batch entry points hand off to the portfolio-margin methods. A single order
 * resolves its instrument, gets a client order id if it has none, and is sent by instrument kind.
 * A successful single order is then confirmed in the local order lists and passed to the cashier.
 * A batch builds one feedback per order keyed by client order id, groups the orders by kind and
 * sends each group concurrently, then matches the responses back into that dictionary. Any order
 * left in the Sending state is marked failed with the caught error message.
 */
using MessagePack;
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;


namespace MITEVEX.Engine.Exchanges.Binance
{
    public partial class BinanceSWExchange : SWExchangeBase
    {
        /// <summary>
        /// Sends one order and returns its feedback object, whose TradeState tells the caller
        /// whether placement succeeded.
        /// </summary>
        protected override async Task<SWPlaceOrderFeedback> PlaceOrder_Internal(SWPlaceOrder order)
        {
            // Portfolio-margin accounts use a separate placement path, and its result is returned
            // unchanged.
            if (BinancePrivateExchange.IsPortfolioMargin)
            {
                return await PlacePMOrder(order);
            }

            // The feedback is built first, so every outcome below fills in and returns this same
            // object.
            var tf = BuildSWPlaceOrderFeedback(order);

            //--- create swInstrument
            if (!Bob.TryGetSWInstrumentInternal(order.SymbolSW, out var swInstrument))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = $"Could not retrieve SWInstrument from symbolSW {order.SymbolSW} on Exchange {PrivateExchange.ExchangeName}";
                await ProvideTradingFeedback(tf);
                return tf;
            }

            //--- create clientOrderId
            if (string.IsNullOrEmpty(order.ClientOrderId))
            {
                // A client id is assigned only when the caller left it empty, and it is copied
                // into the feedback either way so the exchange response can be matched to it.
                await AssignClientIdToOrder(order, swInstrument.ExchangeInstrumentKind, tf);
            }
            tf.ClientOrderId = order.ClientOrderId;

            switch (swInstrument.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    await PlaceOrder_Spot(order, swInstrument, tf);
                    break;
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    await PlaceOrder_USDTMarginedFutures(order, swInstrument, tf);
                    break;
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    await PlaceOrder_CoinMarginedFutures(order, swInstrument, tf);
                    break;
                default:
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = $"Unhandled ExchangeInstrumentKind in BinanceSWExchange when trying to place an order.";
                    break;
            }

            // Only a successful placement is confirmed in the local order lists and reported to
            // the cashier. The order of these calls means the feedback already carries
            // OrderAddedToSWExchange when it is provided.
            if (tf.TradeState == TradeState.Successful)
            {
                tf.OrderAddedToSWExchange = await EnsureThisOrderIsAddedToOrders(new SWEnsureOrderAddedInfo()
                {
                    ExchangeOrderId = tf.ExchangeOrderId,
                    SymbolExchange = swInstrument.SymbolExchange,
                    ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind
                });
                await ProvideTradingFeedback(tf);
                await _exchangeServicePackage.Cashier.NewOrderPlacementFeedback(tf, swInstrument);
            }
            else
            {
                await ProvideTradingFeedback(tf);
            }
            return tf;
        }

        /// <summary>
        /// Chooses the query method and the order-list updater that match the instrument kind, and
        /// returns whether the order is now present locally. An unhandled kind logs a warning and
        /// returns true. An exception logs the error, schedules the order to be recovered during
        /// reconciliation, and returns false.
        /// </summary>
        protected virtual async Task<bool> EnsureThisOrderIsAddedToOrders(SWEnsureOrderAddedInfo eoai)
        {
            try
            {

                switch (eoai.ExchangeInstrumentKind)
                {
                    case ExchangeInstrumentKind.Spot:
                        return await EnsureThisOrderIsAddedToSWOrders(eoai, BinancePrivateExchange.QuerySpotOrder, UpdateSpotOrders);
                    case ExchangeInstrumentKind.USDTMarginedFuture:
                        return await EnsureThisOrderIsAddedToSWOrders(eoai, BinancePrivateExchange.QueryUSDTMarginedOrder, UpdateUSDTMarginedOrders);
                    case ExchangeInstrumentKind.CoinMarginedFuture:
                        return await EnsureThisOrderIsAddedToSWOrders(eoai, BinancePrivateExchange.QueryCoinMarginedOrder, UpdateCoinMarginedOrders);
                    default:
                        await Logger.Warn($"{PrivateExchange.ExchangeName} EnsureThisOrderIsAddedToOrders received a request for ExchangeInstrumentKind {eoai.ExchangeInstrumentKind} that is doesn't handle. Please send logs for a developer to fix this.");
                        return true;
                }
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, "EnsureThisOrderIsAddedToOrders");
                await EnsureThisOrderIsBroughtBackDuringRecon(eoai);
                return false;
            }
        }

        /// <summary>
        /// Places many orders at once and returns one feedback per input order, including orders
        /// that failed before sending.
        /// </summary>
        protected override async Task<List<SWPlaceOrderFeedback>> PlaceBatchOrder_Internal(List<SWPlaceOrder> orders)
        {
            if (BinancePrivateExchange.IsPortfolioMargin)
            {
                return await PlacePMBatchOrder(orders);
            }

            // Feedback keyed by client order id, which is how the batch responses are matched back
            // to their orders.
            Dictionary<string, SWPlaceOrderFeedback> swTradeFeedback = new Dictionary<string, SWPlaceOrderFeedback>();
            // Orders are grouped by instrument kind because each kind is placed through a
            // different endpoint.
            Dictionary<ExchangeInstrumentKind, List<(SWPlaceOrder, SWInstrument)>> groupedOrders = new Dictionary<ExchangeInstrumentKind, List<(SWPlaceOrder, SWInstrument)>>();
            for (int i = 0; i < orders.Count; i++)
            {
                var order = orders[i];
                var tf = BuildSWPlaceOrderFeedback(order);

                //--- create swInstrument
                if (!Bob.TryGetSWInstrumentInternal(order.SymbolSW, out var swInstrument))
                {
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = $"Could not retrieve SWInstrument from symbolSW {order.SymbolSW} on Exchange {PrivateExchange.ExchangeName}";
                    // An order whose instrument cannot be resolved has no client id yet, so it is
                    // stored under its negated index. For example, index 3 becomes "-3", and the
                    // failed order is still included in the returned list.
                    swTradeFeedback.TryAdd((-1 * i).ToString(), tf);
                    await ProvideTradingFeedback(tf);
                    continue;
                }

                //--- create clientOrderId
                await AssignClientIdToOrder(order, swInstrument.ExchangeInstrumentKind, tf);

                // TryAdd keeps the first feedback if two orders share a client id.
                swTradeFeedback.TryAdd(order.ClientOrderId, tf);

                if (!groupedOrders.TryGetValue(swInstrument.ExchangeInstrumentKind, out var list))
                {
                    groupedOrders.TryAdd(swInstrument.ExchangeInstrumentKind, new List<(SWPlaceOrder, SWInstrument)> { (order, swInstrument) });
                }
                else
                {
                    list.Add((order, swInstrument));
                }
                // Sending marks an order as handed to placement. CheckForFailedBatchPlacements
                // later turns any order still in this state into Failed.
                tf.TradeState = TradeState.Sending;
            }

            List<Task<List<SWPlaceOrderFeedback>>> spotBatchOrderTasks = new List<Task<List<SWPlaceOrderFeedback>>>();
            List<Task<List<Binance_Futures_PlaceOrder_Response>>> usdtMBatchOrderTasks = new List<Task<List<Binance_Futures_PlaceOrder_Response>>>();
            // The request objects are kept in send order so that responses can later be paired
            // with them by position.
            List<Binance_Futures_PlaceOrder> usdtMBinanceFuturesOrders = new List<Binance_Futures_PlaceOrder>();
            List<Task<List<Binance_Futures_PlaceOrder_Response>>> coinMBatchOrderTasks = new List<Task<List<Binance_Futures_PlaceOrder_Response>>>();
            List<Binance_Futures_PlaceOrder> coinMBinanceFuturesOrders = new List<Binance_Futures_PlaceOrder>();

            string errorMessage = "";
            try
            {
                //--- process orders and place them
                foreach (var kvp in groupedOrders)
                {
                    switch (kvp.Key)
                    {
                        case ExchangeInstrumentKind.Spot:
                            // Spot orders go through the base class batch implementation, which
                            // returns SWPlaceOrderFeedback directly rather than raw exchange
                            // responses.
                            spotBatchOrderTasks.Add(base.PlaceBatchOrder_Internal(kvp.Value.Select(x => x.Item1).ToList()));
                            break;
                        case ExchangeInstrumentKind.USDTMarginedFuture:
                            kvp.Value.ForEach(order =>
                            {
                                usdtMBinanceFuturesOrders.Add(CreateOrder_USDTMarginedFutures(order.Item1, order.Item2));
                            });
                            //--- group into chunks of 5
                            usdtMBinanceFuturesOrders.Chunk(5).ToList().ForEach(orderBatch =>
                            {
                                // Each chunk of up to five is started as its own task without
                                // being awaited, so the chunks run concurrently. For example, 12
                                // orders give chunks of 5, 5 and 2, which means three tasks.
                                usdtMBatchOrderTasks.Add(BinancePrivateExchange.PlaceBatchOrder_USDTMarginedFuture(orderBatch.ToList()));
                            });
                            break;
                        case ExchangeInstrumentKind.CoinMarginedFuture:
                            kvp.Value.ForEach(order =>
                            {
                                coinMBinanceFuturesOrders.Add(CreateOrder_CoinMarginedFutures(order.Item1, order.Item2));
                            });
                            //--- group into chunks of 5
                            coinMBinanceFuturesOrders.Chunk(5).ToList().ForEach(orderBatch =>
                            {
                                coinMBatchOrderTasks.Add(BinancePrivateExchange.PlaceBatchOrder_CoinMarginedFuture(orderBatch.ToList()));
                            });
                            break;
                        default:
                            // Orders of an unhandled kind fail at once. Because they are no longer
                            // Sending, the final sweep does not touch them.
                            foreach (var order in kvp.Value)
                            {
                                if (swTradeFeedback.TryGetValue(order.Item1.ClientOrderId, out var orderFeedback))
                                {
                                    orderFeedback.TradeState = TradeState.Failed;
                                    orderFeedback.ErrorMessage = $"Unhandled ExchangeInstrumentKind in BinanceSWExchange when trying to place an order.";
                                    await ProvideTradingFeedback(orderFeedback);
                                }
                            }
                            break;
                    }
                }
                //--- await for completion
                await Task.WhenAll(spotBatchOrderTasks).WithAggregatedExceptions();
                await Task.WhenAll(usdtMBatchOrderTasks).WithAggregatedExceptions();
                await Task.WhenAll(coinMBatchOrderTasks).WithAggregatedExceptions();
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred, so the error text comes from the
                // underlying failure rather than from the wrapper.
                errorMessage = ex.InnerException?.Message ?? ex.Message;
                // Let every batch still running finish, so its result is read below instead of
                // being treated as failed. WhenAny does not rethrow.
                await Task.WhenAny(Task.WhenAll(spotBatchOrderTasks.Cast<Task>().Concat(usdtMBatchOrderTasks).Concat(coinMBatchOrderTasks)));
            }
            // Successful results are merged for spot, then USDT-margined, then coin-margined
            // orders. After that, whatever is still Sending is failed with the captured message.
            await LoopThroughSpotBatchOrderPlacementTasksAndProvideFeedback(swTradeFeedback, spotBatchOrderTasks);
            await LoopThroughFuturesBatchOrderPlacementTasksAndProvideFeedback(swTradeFeedback, usdtMBinanceFuturesOrders, usdtMBatchOrderTasks);
            await LoopThroughFuturesBatchOrderPlacementTasksAndProvideFeedback(swTradeFeedback, coinMBinanceFuturesOrders, coinMBatchOrderTasks);
            await CheckForFailedBatchPlacements(swTradeFeedback, errorMessage);
            return swTradeFeedback.Values.ToList();
        }

        /// <summary>
        /// Replaces each matching dictionary entry with the spot feedback returned by the base
        /// batch call. This method does not itself provide trading feedback.
        /// </summary>
        private async Task LoopThroughSpotBatchOrderPlacementTasksAndProvideFeedback(Dictionary<string, SWPlaceOrderFeedback> swTradeFeedback, List<Task<List<SWPlaceOrderFeedback>>> spotBatchOrderTasks)
        {
            // Only tasks that completed successfully are read. Orders in a faulted task keep their
            // Sending state and are failed by CheckForFailedBatchPlacements.
            var orderPlacementTasksResult = spotBatchOrderTasks.Where(x => x.IsCompletedSuccessfully).Select(x => x.Result).SelectMany(x => x).ToList();

            foreach (var orderPlacementFeedback in orderPlacementTasksResult)
            {
                if (orderPlacementFeedback != null)
                {
                    if (swTradeFeedback.ContainsKey(orderPlacementFeedback.ClientOrderId))
                    {
                        swTradeFeedback[orderPlacementFeedback.ClientOrderId] = orderPlacementFeedback;
                    }
                    else
                    {
                        // A returned client id that is not in the dictionary is logged and
                        // dropped, and no entry is added for it.
                        await Logger.Error($"{PrivateExchange.ExchangeName} returned a ClientOrderId for {orderPlacementFeedback.SymbolSW} that sandwich did not send during batch order placement.");
                    }
                }
            }
        }

        /// <summary>
        /// Pairs the i-th flattened response with the i-th request, so it relies on the responses
        /// arriving in the same order as the requests in futuresOrders.
        /// </summary>
        private async Task LoopThroughFuturesBatchOrderPlacementTasksAndProvideFeedback(Dictionary<string, SWPlaceOrderFeedback> swTradeFeedback, List<Binance_Futures_PlaceOrder> futuresOrders, List<Task<List<Binance_Futures_PlaceOrder_Response>>> futuresBatchOrderTasks)
        {
            var futures = futuresBatchOrderTasks.Where(x => x.IsCompletedSuccessfully).Select(x => x.Result).SelectMany(x => x).ToList();

            for (int i = 0; i < futures.Count; i++)
            {
                var orderPlacementFeedback = futures[i];
                var orderPlaced = futuresOrders[i];
                // A response without a client id is a rejected entry. The request's
                // NewClientOrderId at the same position is used to find which order it was.
                if (string.IsNullOrEmpty(orderPlacementFeedback.ClientOrderId))
                {
                    if (swTradeFeedback.TryGetValue(orderPlaced.NewClientOrderId, out SWPlaceOrderFeedback swFeedback))
                    {
                        swFeedback.TradeState = TradeState.Failed;
                        swFeedback.ExchangeFeedback = orderPlacementFeedback.Message;
                        swFeedback.ErrorMessage = orderPlacementFeedback.Message;
                        await ProvideTradingFeedback(swFeedback);
                    }
                    else
                    {
                        await Logger.Debug($"{PrivateExchange.ExchangeName} returned a ClientOrderId for symbol {orderPlacementFeedback.Symbol} that sandwich did not send during batch order placement.");
                    }
                }
                else
                {
                    SWPlaceOrderFeedback swFeedback;
                    if (swTradeFeedback.TryGetValue(orderPlacementFeedback.ClientOrderId, out swFeedback))
                    {
                        // A response that has a client id but also carries a message is treated as
                        // a failure for that order.
                        if (!string.IsNullOrEmpty(orderPlacementFeedback.Message))
                        {
                            swFeedback.TradeState = TradeState.Failed;
                            swFeedback.ExchangeFeedback = orderPlacementFeedback.Message;
                            swFeedback.ErrorMessage = orderPlacementFeedback.Message;
                            await ProvideTradingFeedback(swFeedback);
                        }
                        else
                        {
                            swFeedback.TradeState = TradeState.Successful;
                            swFeedback.ClientOrderId = orderPlacementFeedback.ClientOrderId;
                            // The numeric exchange order id is stored as a string, matching the
                            // single-order path.
                            swFeedback.ExchangeOrderId = orderPlacementFeedback.OrderId.ToString();
                            swFeedback.ExchangeFeedback = orderPlacementFeedback;

                            // The instrument kind and exchange symbol come from the account
                            // instrument. If that lookup fails, the order is reported as not added
                            // locally and the check is not attempted.
                            if (TryGetAccountInstrumentInternal(swFeedback.SymbolSW, out AccountInstrument accountInstrument))
                            {
                                swFeedback.OrderAddedToSWExchange = await EnsureThisOrderIsAddedToOrders(new SWEnsureOrderAddedInfo()
                                {
                                    ExchangeOrderId = swFeedback.ExchangeOrderId,
                                    SymbolExchange = accountInstrument.SymbolExchange,
                                    ExchangeInstrumentKind = accountInstrument.ExchangeInstrumentKind
                                });
                            }
                            else
                            {
                                swFeedback.OrderAddedToSWExchange = false;
                            }

                            await ProvideTradingFeedback(swFeedback);
                            // The cashier is notified only after feedback has been provided, as in
                            // the single-order path.
                            await LogOrderWithCashier(swFeedback, swFeedback.SymbolSW);

                        }
                    }
                    else
                    {
                        await Logger.Debug($"{PrivateExchange.ExchangeName} returned a ClientOrderId for symbol {orderPlacementFeedback.Symbol} that sandwich did not send during batch order placement.");
                    }
                }
            }
        }

        /// <summary>
        /// Fails every order still marked Sending, which means it never received a successful
        /// result, with the caught error message. When no exception occurred, that message keeps
        /// its initial value.
        /// </summary>
        private async Task CheckForFailedBatchPlacements(Dictionary<string, SWPlaceOrderFeedback> swTradeFeedback, string errorMessage)
        {
            var failedPlacements = swTradeFeedback.Values.Where(v => v.TradeState == TradeState.Sending).ToList();
            foreach (var value in failedPlacements)
            {
                value.TradeState = TradeState.Failed;
                value.ErrorMessage = errorMessage;
                await ProvideTradingFeedback(value);
            }
        }

        /// <summary>
        /// Resolves the SWInstrument that the cashier needs. If the symbol is unknown, it logs a
        /// warning and skips the cashier call.
        /// </summary>
        private async Task LogOrderWithCashier(SWPlaceOrderFeedback orderPlacementFeedback, string symbolSW)
        {
            if (!Bob.TryGetSWInstrumentInternal(symbolSW, out var swInstrument))
            {
                await Logger.Warn($"Unable to lookup SWInstrument from {symbolSW}. Order not logged");
                return;
            }
            await _exchangeServicePackage.Cashier.NewOrderPlacementFeedback(orderPlacementFeedback, swInstrument);
        }
    }
}
