/*
 * Polls Bitget for open positions and open orders across spot, USDT-margined, USDC and
 * coin-margined futures, and passes each result to the matching update routine. It also turns
 * engine order requests into Bitget place-order payloads and groups those payloads into batch
 * placement calls. Polling fans out per settlement kind with Task.WhenAll, so each kind's fetch
 * and update run alongside the others. The _spotPermissionFailed and _futuresPermissionFailed
 * flags decide which markets are polled at all, and trigger orders (spot triggers, futures limit
 * triggers, TP/SL and trailing stops) are only fetched on passes where _reconCounter is zero.
 * Regular futures order lists go through a reconciliation step keyed by the order IDs just
 * received, while trigger order lists are only passed to UpdateFuturesOrders.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Models;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public partial class BitgetSWExchange : SWExchangeBase
    {
        /// <summary>
        /// Fetches positions for the three futures settlement kinds at once, then runs their three
        /// updates at once, each with enforceRecon set to true. All three fetches are awaited
        /// together first, so a failure in any one fetch throws here and none of the three updates
        /// run on this pass.
        /// </summary>
        private async Task GetPositionsAndUpdate()
        {
            // Only the futures flag stops this poll; spot permission has no bearing on positions.
            if (_futuresPermissionFailed) return;

            var usdtFuturesPositionsTask = _bitgetPrivateExchange.GetUSDTFuturesPositions();
            var usdcFuturesPositionsTask = _bitgetPrivateExchange.GetUSDCFuturesPositions();
            var coinFuturesPositionsTask = _bitgetPrivateExchange.GetCoinFuturesPositions();

            await Task.WhenAll(new[] { usdtFuturesPositionsTask, usdcFuturesPositionsTask, coinFuturesPositionsTask });

            // These awaits complete at once, because the WhenAll above has already finished all
            // three fetches; they only unwrap the results.
            var updateUsdtPositionsTask = UpdateFuturesPositions(await usdtFuturesPositionsTask, true, WebService.Models.ExchangeInstrumentKind.USDTMarginedFuture);
            var updateUsdcPositionsTask = UpdateFuturesPositions(await usdcFuturesPositionsTask, true, WebService.Models.ExchangeInstrumentKind.USDCFuture);
            var updateCoinPositionsTask = UpdateFuturesPositions(await coinFuturesPositionsTask, true, WebService.Models.ExchangeInstrumentKind.CoinMarginedFuture);

            await Task.WhenAll(new[] { updateUsdtPositionsTask, updateUsdcPositionsTask, updateCoinPositionsTask });
        }

        /// <summary>
        /// Spot polling is always scheduled and checks its own permission flag. Futures polling is
        /// only scheduled when the futures flag is clear, and that check is also the only guard
        /// GetFuturesTriggerOrdersAndUpdate relies on.
        /// </summary>
        private async Task GetOrdersAndUpdate()
        {
            var allTasks = new List<Task> { GetSpotOrdersAndUpdate() };

            if (!_futuresPermissionFailed)
                allTasks.Add(GetFuturesOrdersAndUpdate());

            await Task.WhenAll(allTasks).WithAggregatedExceptions();
        }

        private async Task GetSpotOrdersAndUpdate()
        {
            if (_spotPermissionFailed) return;

            // The returned list is extended in place below, so trigger orders end up in the same
            // list that is handed to UpdateSpotOrders.
            var spotOrders = await _bitgetPrivateExchange.GetAllOpenSpotOrders();

            // Trigger orders are fetched one symbol at a time with a delay between requests, and
            // they are only added on passes where _reconCounter is zero. On other passes
            // UpdateSpotOrders sees only the regular open spot orders.
            if (_reconCounter == 0)
            {
                var spotTriggerOrders = await GetSpotTriggerOrdersAndUpdate();
                spotOrders.AddRange(spotTriggerOrders);
            }

            await UpdateSpotOrders(spotOrders, true);
        }

        /// <summary>
        /// Returns the trigger orders for every symbol in the spot ticker subscriber list as one
        /// flat list. It calls no update itself; the caller merges the list into the spot orders.
        /// With no subscribers it returns an empty list without any delay.
        /// </summary>
        private async Task<List<Bitget_Order_Base>> GetSpotTriggerOrdersAndUpdate()
        {
            var allOrders = new List<Bitget_Order_Base>();
            var fetchTasks = new List<Task<List<Bitget_Order_Base>>>();

            if (_spotPermissionFailed) return allOrders;

            var subscribers = _bitgetMarketDataProvider.GetSpotTickerSubscribers();

            foreach (var symbol in subscribers)
            {
                var task = _bitgetPrivateExchange.GetSpotTriggerOrders(symbol);
                fetchTasks.Add(task);
                // Each request is started before the delay, so the requests overlap but start 100
                // ms apart. With 10 subscribed symbols the last request starts at least 900 ms
                // after the first, and this method cannot finish sooner than that.
                await Task.Delay(100);
            }

            // If any symbol's request fails, this await throws and no orders from the other
            // symbols are returned.
            var results = await Task.WhenAll(fetchTasks);

            foreach (var orders in results)
                allOrders.AddRange(orders);

            return allOrders;
        }

        /// <summary>
        /// Normal futures orders are polled on every pass. Limit trigger, TP/SL and trailing orders
        /// are added only when _reconCounter is zero, and are then polled alongside the normal
        /// orders.
        /// </summary>
        private async Task GetFuturesOrdersAndUpdate()
        {
            if (_reconCounter == 0)
            {
                await Task.WhenAll(new[] { GetFuturesNormalOrdersAndUpdate(), GetFuturesTriggerOrdersAndUpdate() }).WithAggregatedExceptions();
            }
            else
            {
                await GetFuturesNormalOrdersAndUpdate();
            }
        }

        private async Task GetFuturesNormalOrdersAndUpdate()
        {
            if (_futuresPermissionFailed) return;

            // The three settlement kinds are fetched and updated independently, so a failure in
            // one does not stop the other two from being started.
            var getAndUpdateUSDTFuturesOrdersTask = GetAndUpdateUSDTFuturesOrders();
            var getAndUpdateUSDCFuturesOrdersTask = GetAndUpdateUSDCFuturesOrders();
            var getAndUpdateCoinFuturesOrdersTask = GetAndUpdateCoinFuturesOrders();

            await Task.WhenAll(new[] { getAndUpdateUSDTFuturesOrdersTask, getAndUpdateUSDCFuturesOrdersTask, getAndUpdateCoinFuturesOrdersTask }).WithAggregatedExceptions();
        }



        /// <summary>
        /// Each of these three helpers fetches the open orders for one settlement kind and applies
        /// them with enforceRecon set, which turns on the reconciliation step.
        /// </summary>
        private async Task GetAndUpdateUSDTFuturesOrders()
        {
            var futuresOrders = await _bitgetPrivateExchange.GetUSDTFuturesOrders();

            await UpdateUSDTFuturesOrders(futuresOrders, true);
        }

        private async Task GetAndUpdateUSDCFuturesOrders()
        {
            var futuresOrders = await _bitgetPrivateExchange.GetUSDCFuturesOrders();

            await UpdateUSDCFuturesOrders(futuresOrders, true);
        }

        private async Task GetAndUpdateCoinFuturesOrders()
        {
            var futuresOrders = await _bitgetPrivateExchange.GetCoinFuturesOrders();

            await UpdateCoinFuturesOrders(futuresOrders, true);
        }

        /// <summary>
        /// Does not check _futuresPermissionFailed itself; it is only reached through
        /// GetOrdersAndUpdate, which skips futures when that flag is set.
        /// </summary>
        private async Task GetFuturesTriggerOrdersAndUpdate()
        {
            var getAndUpdateUSDTFuturesTriggerOrdersTask = GetAndUpdateUSDTFuturesTriggerOrders();
            var getAndUpdateUSDCFuturesTriggerOrdersTask = GetAndUpdateUSDCFuturesTriggerOrders();
            var getAndUpdateCoinFuturesTriggerOrdersTask = GetAndUpdateCoinFuturesTriggerOrders();

            await Task.WhenAll(new[] { getAndUpdateUSDTFuturesTriggerOrdersTask, getAndUpdateUSDCFuturesTriggerOrdersTask, getAndUpdateCoinFuturesTriggerOrdersTask }).WithAggregatedExceptions();
        }

        /// <summary>
        /// The three order kinds are fetched and applied one after another, not in parallel. If a
        /// fetch or an update throws, the later kinds are not polled on this pass. The USDC and
        /// coin variants below follow the same sequence.
        /// </summary>
        private async Task GetAndUpdateUSDTFuturesTriggerOrders()
        {
            var futuresTriggerOrders = await _bitgetPrivateExchange.GetUSDTFuturesLimitTriggerOrders();
            await UpdateUSDTFuturesLimitTriggerOrders(futuresTriggerOrders, true);

            var futuresTpSlTriggerOrders = await _bitgetPrivateExchange.GetUSDTFuturesTpSlTriggerOrders();
            await UpdateUSDTFuturesTPSLOrders(futuresTpSlTriggerOrders, true);

            var futuresTrailingStopTriggerOrders = await _bitgetPrivateExchange.GetUSDTFuturesTrailingStopTriggerOrders();
            await UpdateUSDTFuturesTrailingOrders(futuresTrailingStopTriggerOrders, true);
        }

        private async Task GetAndUpdateUSDCFuturesTriggerOrders()
        {
            var futuresTriggerOrders = await _bitgetPrivateExchange.GetUSDCFuturesLimitTriggerOrders();
            await UpdateUSDCFuturesLimitTriggerOrders(futuresTriggerOrders, true);

            var futuresTpSlTriggerOrders = await _bitgetPrivateExchange.GetUSDCFuturesTpSlTriggerOrders();
            await UpdateUSDCFuturesTPSLOrders(futuresTpSlTriggerOrders, true);

            var futuresTrailingStopTriggerOrders = await _bitgetPrivateExchange.GetUSDCFuturesTrailingStopTriggerOrders();
            await UpdateUSDCFuturesTrailingOrders(futuresTrailingStopTriggerOrders, true);
        }

        private async Task GetAndUpdateCoinFuturesTriggerOrders()
        {
            var futuresTriggerOrders = await _bitgetPrivateExchange.GetCoinFuturesLimitTriggerOrders();
            await UpdateCoinFuturesLimitTriggerOrders(futuresTriggerOrders, true);

            var futuresTpSlTriggerOrders = await _bitgetPrivateExchange.GetCoinFuturesTpSlTriggerOrders();
            await UpdateCoinFuturesTPSLOrders(futuresTpSlTriggerOrders, true);

            var futuresTrailingStopTriggerOrders = await _bitgetPrivateExchange.GetCoinFuturesTrailingStopTriggerOrders();
            await UpdateCoinFuturesTrailingOrders(futuresTrailingStopTriggerOrders, true);
        }

        /// <summary>
        /// Applies the list through UpdateFuturesOrders and then, only when enforceRecon is true,
        /// runs the reconciliation step scoped to USDT-margined futures.
        /// </summary>
        private async Task UpdateUSDTFuturesOrders(List<Bitget_Futures_Order> futuresOrders, bool enforceRecon)
        {
            await UpdateFuturesOrders(futuresOrders, enforceRecon);

            if (enforceRecon)
            {
                var queryOrderMethod = GetQueryOrderMethod(WebService.Models.ExchangeInstrumentKind.USDTMarginedFuture);

                // IDs are compared as strings, so the set holds OrderId.ToString() for every order
                // in the received list; duplicate IDs collapse into one entry.
                var found = futuresOrders
                    .Select(o => o.OrderId.ToString())
                    .ToHashSet();

                // Passes this method itself as the callback, with the kind list limited to
                // USDT-margined futures and the query method resolved for that kind.
                await ReconcileOrdersAndUpdateIfNecessary(
                    found,
                    [WebService.Models.ExchangeInstrumentKind.USDTMarginedFuture],
                    queryOrderMethod,
                    UpdateUSDTFuturesOrders);
            }
        }

        /// <summary>
        /// Same sequence as UpdateUSDTFuturesOrders, but the query method, the kind list and the
        /// callback are all for USDC futures.
        /// </summary>
        private async Task UpdateUSDCFuturesOrders(List<Bitget_Futures_Order> futuresOrders, bool enforceRecon)
        {
            await UpdateFuturesOrders(futuresOrders, enforceRecon);

            if (enforceRecon)
            {
                var queryOrderMethod = GetQueryOrderMethod(WebService.Models.ExchangeInstrumentKind.USDCFuture);

                var found = futuresOrders
                    .Select(o => o.OrderId.ToString())
                    .ToHashSet();

                await ReconcileOrdersAndUpdateIfNecessary(
                    found,
                    [WebService.Models.ExchangeInstrumentKind.USDCFuture],
                    queryOrderMethod,
                    UpdateUSDCFuturesOrders);
            }
        }

        /// <summary>
        /// Same sequence as UpdateUSDTFuturesOrders, but the query method, the kind list and the
        /// callback are all for coin-margined futures.
        /// </summary>
        private async Task UpdateCoinFuturesOrders(List<Bitget_Futures_Order> futuresOrders, bool enforceRecon)
        {
            await UpdateFuturesOrders(futuresOrders, enforceRecon);

            if (enforceRecon)
            {
                var queryOrderMethod = GetQueryOrderMethod(WebService.Models.ExchangeInstrumentKind.CoinMarginedFuture);

                var found = futuresOrders
                    .Select(o => o.OrderId.ToString())
                    .ToHashSet();

                await ReconcileOrdersAndUpdateIfNecessary(
                    found,
                    [WebService.Models.ExchangeInstrumentKind.CoinMarginedFuture],
                    queryOrderMethod,
                    UpdateCoinFuturesOrders);
            }
        }

        /// <summary>
        /// The limit trigger, TP/SL and trailing lists for all three settlement kinds are forwarded
        /// unchanged to UpdateFuturesOrders. Unlike the regular order lists, they get no
        /// reconciliation step here, even when enforceRecon is true.
        /// </summary>
        private async Task UpdateUSDTFuturesLimitTriggerOrders(List<Bitget_Futures_Order> futuresTriggerOrders, bool enforceRecon)
        {
            await UpdateFuturesOrders(futuresTriggerOrders, enforceRecon);
        }

        private async Task UpdateUSDTFuturesTPSLOrders(List<Bitget_Futures_Order> futuresTriggerOrders, bool enforceRecon)
        {
            await UpdateFuturesOrders(futuresTriggerOrders, enforceRecon);
        }

        private async Task UpdateUSDTFuturesTrailingOrders(List<Bitget_Futures_Order> futuresTriggerOrders, bool enforceRecon)
        {
            await UpdateFuturesOrders(futuresTriggerOrders, enforceRecon);
        }

        private async Task UpdateUSDCFuturesLimitTriggerOrders(List<Bitget_Futures_Order> futuresTriggerOrders, bool enforceRecon)
        {
            await UpdateFuturesOrders(futuresTriggerOrders, enforceRecon);
        }

        private async Task UpdateUSDCFuturesTPSLOrders(List<Bitget_Futures_Order> futuresTriggerOrders, bool enforceRecon)
        {
            await UpdateFuturesOrders(futuresTriggerOrders, enforceRecon);
        }

        private async Task UpdateUSDCFuturesTrailingOrders(List<Bitget_Futures_Order> futuresTriggerOrders, bool enforceRecon)
        {
            await UpdateFuturesOrders(futuresTriggerOrders, enforceRecon);
        }

        private async Task UpdateCoinFuturesLimitTriggerOrders(List<Bitget_Futures_Order> futuresTriggerOrders, bool enforceRecon)
        {
            await UpdateFuturesOrders(futuresTriggerOrders, enforceRecon);
        }

        private async Task UpdateCoinFuturesTPSLOrders(List<Bitget_Futures_Order> futuresTriggerOrders, bool enforceRecon)
        {
            await UpdateFuturesOrders(futuresTriggerOrders, enforceRecon);
        }

        private async Task UpdateCoinFuturesTrailingOrders(List<Bitget_Futures_Order> futuresTriggerOrders, bool enforceRecon)
        {
            await UpdateFuturesOrders(futuresTriggerOrders, enforceRecon);
        }

        /// <summary>
        /// Builds the Bitget payload for one engine order and returns it. It returns null instead
        /// after reporting a failed state through tf when a hedge-mode order has an unrecognised
        /// side. Fields are filled in a fixed order, and the later futures steps overwrite
        /// ReduceOnly and, in hedge mode, Side.
        /// </summary>
        private async Task<Bitget_Place_Order> CreateOrder(SWPlaceOrder order, AccountInstrument ai, SWPlaceOrderFeedback tf)
        {
            var BitgetPlaceOrder = new Bitget_Place_Order();
            BitgetPlaceOrder.Symbol = ai.SymbolExchange;
            BitgetPlaceOrder.SyncHelper = order.SyncHelper;

            // ClientOid is left unset when the engine order carries no client ID.
            if (!string.IsNullOrEmpty(order.ClientOrderId))
            {
                BitgetPlaceOrder.ClientOid = order.ClientOrderId;
            }

            // Side comes from the sign of the quantity, and zero counts as a buy. For example, a
            // quantity of -3 gives "sell" with a size of "3", while 0 gives "buy".
            BitgetPlaceOrder.Side = order.Quantity >= 0 ? "buy" : "sell";

            if (order is SWPlaceLimitOrder swPlaceLimitOrder)
            {
                BitgetPlaceOrder.Price = swPlaceLimitOrder.Price.ToString();
                BitgetPlaceOrder.OrderType = "limit";
                BitgetPlaceOrder.Size = Math.Abs(order.Quantity).ToString();

                // For non-spot instruments this value is replaced by the ReduceOnly assignment
                // further down, so it only reaches the exchange for spot orders.
                if (order.ReduceOnly)
                {
                    BitgetPlaceOrder.ReduceOnly = "Yes";
                }

                // Post-only takes precedence over the time in force: a post-only order is sent as
                // "post_only" whatever TimeInForce says. Any time in force other than FOK or IOC
                // is sent as "gtc".
                if (swPlaceLimitOrder.PostOnly)
                {
                    BitgetPlaceOrder.Force = "post_only";
                }
                else
                {
                    BitgetPlaceOrder.Force = swPlaceLimitOrder.TimeInForce switch
                    {
                        TimeInForce.FOK => "fok",
                        TimeInForce.IOC => "ioc",
                        TimeInForce.GTC => "gtc",
                        _ => "gtc",
                    };
                }
            }
            // An order that is neither a limit nor a market order leaves Price, OrderType and Size
            // unset.
            if (order is SWPlaceMarketOrder swPlaceMarketOrder)
            {
                BitgetPlaceOrder.OrderType = "market";

                // Market sells and futures market buys send the absolute quantity in base units.
                // Only spot market buys send a size converted into the quote currency.
                if (BitgetPlaceOrder.Side == "sell")
                    BitgetPlaceOrder.Size = Math.Abs(order.Quantity).ToString();
                else
                {
                    // Only in spot
                    if (ai.ExchangeInstrumentKind == WebService.Models.ExchangeInstrumentKind.Spot)
                    {
                        var sizeQuote = await GetSizeForQuantityInQuote(order, ai);

                        // When no quote size comes back, Size is not assigned and keeps the
                        // payload's default.
                        if (sizeQuote != null)
                        {
                            BitgetPlaceOrder.Size = sizeQuote.Value.ToString();
                        }
                    }
                    else
                    {
                        BitgetPlaceOrder.Size = Math.Abs(order.Quantity).ToString();
                    }
                }

            }

            // ProductType is set for every kind, spot included; all the remaining fields apply
            // only to futures.
            BitgetPlaceOrder.ProductType = GetProductType(ai.ExchangeInstrumentKind);

            if (ai.ExchangeInstrumentKind != WebService.Models.ExchangeInstrumentKind.Spot)
            {
                // USDT and USDC futures use a fixed margin coin, while coin-margined futures use
                // the instrument's base currency; a base currency of BTC, for example, makes
                // MarginCoin BTC.
                if (ai.ExchangeInstrumentKind == WebService.Models.ExchangeInstrumentKind.USDTMarginedFuture)
                    BitgetPlaceOrder.MarginCoin = "USDT";

                if (ai.ExchangeInstrumentKind == WebService.Models.ExchangeInstrumentKind.USDCFuture)
                    BitgetPlaceOrder.MarginCoin = "USDC";

                if (ai.ExchangeInstrumentKind == WebService.Models.ExchangeInstrumentKind.CoinMarginedFuture)
                    BitgetPlaceOrder.MarginCoin = ai.BaseCurrency;

                // Futures send lowercase "yes" or null, which replaces any value set in the limit
                // branch.
                BitgetPlaceOrder.ReduceOnly = order.ReduceOnly ? "yes" : null;

                // Only cross and isolated margin modes are mapped. Any other mode throws
                // NotImplementedException, so no payload is returned for that order.
                BitgetPlaceOrder.MarginMode = ai.MarginMode switch
                {
                    MarginMode.Cross => "crossed",
                    MarginMode.Isolated => "isolated",
                    _ => throw new NotImplementedException($"Margin mode {ai.MarginMode} not catered for. Request this from the devs.")
                };

                // In hedge mode, CloseLong, CloseShort and Sell force Side regardless of the
                // quantity's sign: the exchange closes a long with "buy" and a short with "sell".
                // Buy keeps the side derived from the sign.
                if (ai.PositionMode == PositionMode.Hedge)
                {
                    switch (order.OrderSide)
                    {
                        case OrderSide.Buy:
                            BitgetPlaceOrder.TradeSide = "open";
                            break;
                        case OrderSide.CloseShort:
                            BitgetPlaceOrder.TradeSide = "close";
                            BitgetPlaceOrder.Side = "sell";
                            break;
                        case OrderSide.CloseLong:
                            BitgetPlaceOrder.TradeSide = "close";
                            BitgetPlaceOrder.Side = "buy";
                            break;
                        case OrderSide.Sell:
                            BitgetPlaceOrder.TradeSide = "open";
                            BitgetPlaceOrder.Side = "sell";
                            break;
                        default:
                            // An unknown side reports an error through the feedback and returns no
                            // order, so the callers send nothing for it.
                            tf.TradeState = TradeState.Failed;
                            tf.ErrorMessage = "Unknown orderside for an instrument in Hedge Mode. This likely means you have switched position mode since creating the algo/automation placing this order";
                            await ProvideTradingFeedback(tf);
                            return null;

                    };
                }
                else
                {
                    // One-way mode sends no TradeSide, so only Side and ReduceOnly describe the
                    // direction of the order.
                    BitgetPlaceOrder.TradeSide = null;
                }
            }

            return BitgetPlaceOrder;
        }

        /// <summary>
        /// Turns per-symbol payload lists into batch placement calls of at most 50 orders each, and
        /// returns the started tasks without awaiting them; the caller must await them to see
        /// results or failures. For example, 120 orders for one symbol give batches of 50, 50 and
        /// 20, which means three calls. An empty dictionary, or an empty list for a symbol,
        /// produces no tasks.
        /// </summary>
        private List<Task<Bitget_Batch_Order_Amendment_Feedback>> CreatePlaceOrderBatches(Dictionary<string, List<Bitget_Place_Order>> groupedSymbolOrders, string productType)
        {
            var tasks = new List<Task<Bitget_Batch_Order_Amendment_Feedback>>();

            foreach (var kv in groupedSymbolOrders)
            {
                // Chunk never yields an empty batch, so First() below always finds an element.
                var orderBatches = kv.Value.Chunk(50).ToList();

                var batchedPlaceOrders = new List<Bitget_Batch_Orders<Bitget_Place_Order>>();

                orderBatches.ForEach(batch =>
                {
                    // Symbol, MarginMode and MarginCoin are taken from the first order in each
                    // batch, so all orders in one group are expected to share them; the dictionary
                    // key itself is not used.
                    var placeBitgetBatchOrder = new Bitget_Batch_Orders<Bitget_Place_Order>
                    {
                        Symbol = batch.First().Symbol,
                        ProductType = productType,
                        MarginMode = batch.First().MarginMode,
                        MarginCoin = batch.First().MarginCoin,
                        OrderList = batch.ToList(),
                    };

                    if (productType != "COIN-FUTURES")
                        placeBitgetBatchOrder.MarginCoin = batch.First().MarginCoin;

                    batchedPlaceOrders.Add(placeBitgetBatchOrder);
                });

                foreach (var bitgetBatchPlace in batchedPlaceOrders)
                {
                    // PlaceFuturesOrders is invoked for every batch as it is added, so all batches
                    // across all symbols are in flight together.
                    tasks.Add(_bitgetPrivateExchange.PlaceFuturesOrders(bitgetBatchPlace));
                }
            }

            return tasks;
        }
    }
}
