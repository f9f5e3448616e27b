/*
 * Cancels Binance orders held in `_orders`, subscribes to order updates per market type, and gives
 * new orders a client order id before placement. Portfolio-margin accounts are handed off to
 * `CancelPMOrder`, `CancelPMOrders` or the base `CancelAllOrders` before any of this logic runs. A
 * single cancel looks up the order, sends it to the cancel call for its instrument kind, marks the
 * feedback Successful, and then checks the result through `EnsureThisOrderIsCancelled`. A batch
 * cancel keys one feedback per requested order id and sends grouped requests.
 * `LoopThroughBatchOrderCancelTasksAndProvideFeedback` then matches the responses back by order id
 * and fails whatever is still Sending. Cancel-all sends one cancel-all request per symbol that has
 * open orders and builds feedback from the order ids that come back.
 */
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text.RegularExpressions;
using log4net;
using log4net.Config;
using Microsoft.IdentityModel.Tokens;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Binance;

public partial class BinanceSWExchange : SWExchangeBase
{
    /// <summary>
    /// Unlike the USDT- and coin-margined variants, no open orders are imported before the user
    /// data stream call.
    /// </summary>
    private async Task SubscribeToIsolatedMarginOrders(SWSubscribeType subscribeType)
    {
        await SubscribeToIsolatedMarginUserDataUpdates(subscribeType);
    }

    /// <summary>
    /// On Subscribe, existing open orders are imported first so they are in place before stream
    /// updates arrive. For any other subscribe type, only the stream call runs.
    /// </summary>
    private async Task SubscribeToUSDTMarginedOrders(SWSubscribeType subscribeType)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
            await ImportUSDTMarginedOpenOrdersAndParseIntoSWOrders();

        await SubscribeToUSDTMarginedUserDataUpdates(subscribeType);
    }

    private async Task SubscribeToCoinMarginedOrders(SWSubscribeType subscribeType)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
            await ImportCoinMarginedOpenOrdersAndParseIntoSWOrders();

        await SubscribeToCoinMarginedUserDataUpdates(subscribeType);
    }

    /// <summary>
    /// The base is always called with false, whatever `includeSnapshot` is. `FillsLoaded` is set
    /// and the change notified only on the first call that finds it false.
    /// </summary>
    public override async Task SubscribeToFillDeltas(SWSubscribeType subscribeType, Func<SWFillNotification, Task> callBack,
        bool includeSnapshot = false)
    {
        await base.SubscribeToFillDeltas(subscribeType, callBack, false);

        if (!_swExchangeInfo.FillsLoaded)
        {
            _swExchangeInfo.FillsLoaded = true;
            await NotifySWExchangeInfoChanged();
        }
    }

    /// <summary>
    /// The id is the prefix, an underscore, then the base id. Spot gets one prefix and every other
    /// kind gets the other. Both prefixes are 10 characters, so the prefix and underscore take 11.
    /// A 20-character base id gives 31 and is kept, while a 21-character one gives 32 and triggers
    /// the fallback to the bare base id.
    /// </summary>
    protected override async Task AssignClientIdToOrder(SWPlaceOrder order, ExchangeInstrumentKind exchangeInstrumentKind,
        SWPlaceOrderFeedback sWPlaceOrderFeedback)
    {
        var clientOrderId = string.Empty;
        var baseClientOrderId = await GetBaseClientOrderId(false, 20, false, order.OrderCreationSource);
        var orderReferencePrefix = "";
        if (exchangeInstrumentKind == ExchangeInstrumentKind.Spot)
            orderReferencePrefix = "x-SPOTBRKR";
        else
            orderReferencePrefix = "x-FUTSBRKR";

        clientOrderId = orderReferencePrefix + "_" + baseClientOrderId;

        //Format the id to prevent rejected order placements, based on the following:
        //Any order reference you'd like to receive confirmation of when sending.
        //Must match the following: ^[.A-Z:/a-z0-9_-]{1,32}$
        //If an invalid format is passed, the re-ff will not be returned, and the client order ID will be auto-generated instead.

        if (clientOrderId.Length >= 32)
        {
            await Logger.Warn($"ClientOrderId {clientOrderId} on Binance is >= 32 characters long. Please consider sending in your logs for investigation.");
            //For this very unlikely scneario, assign a very long client id that we can later identify, even if its not an SW order id
            order.ClientOrderId = baseClientOrderId.ToString();
        }
        else if (!Regex.IsMatch(clientOrderId, "^[\\.A-Z\\:/a-z0-9_-]{1,36}$"))
        {
            await Logger.Warn($"ClientOrderId {clientOrderId} on Binance does not meeting the regex rule. Please consider sending in your logs for investigation.");
            //For this very unlikely scneario, assign a very long client id that we can later identify, even if its not an SW order id
            order.ClientOrderId = baseClientOrderId.ToString();
        }
        else
        {
            order.ClientOrderId = clientOrderId;
        }

        // The feedback reports whichever id was finally chosen, the prefixed one or the fallback.
        sWPlaceOrderFeedback.ClientOrderId = order.ClientOrderId;

        // Maps the client id to its creation source and source guid. TryAdd leaves an existing
        // entry for the same id untouched.
        if (!order.ClientOrderId.IsNullOrEmpty())
            _orderCreationSource.TryAdd(order.ClientOrderId,
                (order.OrderCreationSource, order.SourceGuid));
        else
            await Logger.LogWarningMessageOnce($"Failed to create client order ID for a {exchangeInstrumentKind} order on exchange {PrivateExchange.ExchangeName}.");
    }

    /// <summary>
    /// Unknown order ids fail without any exchange call. Exchange errors fail before verification.
    /// Otherwise the feedback is Successful and also carries whether the local order was confirmed
    /// cancelled.
    /// </summary>
    public override async Task<SWTradeFeedback> CancelOrder(SWCancelOrder order)
    {
        if (BinancePrivateExchange.IsPortfolioMargin)
            return await CancelPMOrder(order);

        var tf = BuildSWCancelOrderFeedback(order);

        // An order id not in `_orders` is reported and returned as Failed, and nothing is sent to
        // Binance.
        if (!_orders.TryGetValue(order.OrderId, out var swOrder))
        {
            tf.TradeState = TradeState.Failed;
            tf.ErrorMessage = $"Order not available in Sandwich on Exchange {(Key.ExchangeName)}.";
            await ProvideTradingFeedback(tf);
            return tf;
        }

        tf.SetSWOrder(swOrder.GetDTO());

        try
        {
            // The feedback is marked Sending before the request. It is only reported again after
            // the exchange answers or throws.
            tf.TradeState = TradeState.Sending;
            // The cross and isolated margin kinds share one call and differ only by its boolean
            // flag. An unlisted kind throws `NotImplementedException`, which the
            // `ExchangeException` catch below does not handle.
            if (tf.SWOrder!.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot)
                await BinancePrivateExchange.CancelOrder_Spot(order.OrderId, swOrder.SymbolExchange);
            else if (tf.SWOrder.ExchangeInstrumentKind == ExchangeInstrumentKind.CrossMargin)
                await BinancePrivateExchange.CancelOrder_Margin(order.OrderId, swOrder.SymbolExchange, false);
            else if (tf.SWOrder.ExchangeInstrumentKind == ExchangeInstrumentKind.IsolatedMargin)
                await BinancePrivateExchange.CancelOrder_Margin(order.OrderId, swOrder.SymbolExchange, true);
            else if (tf.SWOrder.ExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture)
                await BinancePrivateExchange.CancelOrder_USDTMarginedFuture(order.OrderId, swOrder.SymbolExchange);
            else if (tf.SWOrder.ExchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture)
                await BinancePrivateExchange.CancelOrder_CoinMarginedFuture(order.OrderId, swOrder.SymbolExchange);
            else
                throw new NotImplementedException($"Binance order cancellation for ExchangeInstrumentKind {tf.SWOrder!.ExchangeInstrumentKind} not implemented.");
        }
        catch (ExchangeException ex)
        {
            // On an exchange error, the failed feedback is reported and returned, and the
            // cancellation check below is skipped.
            tf.PopulateFailedTradeFeedbackFromExchangeException(ex);

            await ProvideTradingFeedback(tf);
            return tf;
        }

        //Exchange acknowledged order cancellation
        tf.TradeState = TradeState.Successful;
        // Identifies the order for the follow-up check by the feedback's exchange order id and the
        // stored order's symbol and kind.
        var eoai = new SWEnsureOrderAddedInfo
        {
            ExchangeOrderId = tf.ExchangeOrderId,
            SymbolExchange = swOrder.SymbolExchange,
            ExchangeInstrumentKind = swOrder.ExchangeInstrumentKind
        };

        // A false result is recorded here, but `TradeState` stays Successful because the exchange
        // accepted the cancel.
        tf.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelled(eoai);

        await ProvideTradingFeedback(tf);
        return tf;
    }

    /// <summary>
    /// Spot and both future kinds pass their query and update functions to the overload. Other
    /// kinds, including both margin kinds, are logged and return true without any check. If an
    /// exception is thrown, the order is queued for reconciliation and false is returned.
    /// </summary>
    protected virtual async Task<bool> EnsureThisOrderIsCancelled(SWEnsureOrderAddedInfo eoai)
    {
        try
        {
            switch (eoai.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    return await EnsureThisOrderIsCancelled(eoai,
                        BinancePrivateExchange.QuerySpotOrder,
                        UpdateSpotOrders);
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    return await EnsureThisOrderIsCancelled(eoai,
                        BinancePrivateExchange.QueryUSDTMarginedOrder,
                        UpdateUSDTMarginedOrders);
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    return await EnsureThisOrderIsCancelled(eoai,
                        BinancePrivateExchange.QueryCoinMarginedOrder,
                        UpdateCoinMarginedOrders);
                default:
                    Logger?.Warn($"{PrivateExchange.ExchangeName} EnsureThisOrderIsCancelled received a request for ExchangeInstrumentKind {eoai.ExchangeInstrumentKind} that is doesn't handle. Please send logs for a developer to fix this.");
                    return true;
            }
        }
        catch (Exception ex)
        {
            Logger?.Error(ex, nameof(EnsureThisOrderIsCancelled));
            await EnsureThisOrderIsBroughtBackDuringRecon(eoai);
            return false;
        }
    }

    public override async Task<List<SWTradeFeedback>> CancelOrders(List<SWCancelOrder> cancelOrders)
    {
        if (BinancePrivateExchange.IsPortfolioMargin)
            return await CancelPMOrders(cancelOrders);

        // A single order goes through `CancelOrder`, so it gets the same per-order path and
        // verification.
        if (cancelOrders.Count == 1)
        {
            var tfs = await CancelOrder(cancelOrders.First());
            return new List<SWTradeFeedback> { tfs };
        }

        // Keyed by order id. Because of the TryAdd below, a duplicated id in the request keeps
        // only its first feedback.
        var swTradeFeedback = new Dictionary<string, SWCancelOrderFeedback>();

        foreach (var cancelOrder in cancelOrders)
        {
            var tf = BuildSWCancelOrderFeedback(cancelOrder);

            if (!_orders.TryGetValue(cancelOrder.OrderId, out var swOrder))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = $"Order not available in Sandwich on Exchange {(Key.ExchangeName)}.";
                await ProvideTradingFeedback(tf);
            }
            else
            {
                tf.SetSWOrder(swOrder.GetDTO());
            }

            swTradeFeedback.TryAdd(cancelOrder.OrderId, tf);
        }

        // Orders not found in `_orders` have no `SWOrder` and are left out of every group. The
        // query is deferred, so it runs only when the loop inside the try enumerates it.
        IEnumerable<(ExchangeInstrumentKind ExchangeInstrumentKind, string SymbolExchange, List<SWOrderDTO> Orders)> cancelOrderGroups =
            swTradeFeedback.Values.Where(o => o.SWOrder != null).Select(o => o.SWOrder!).GroupBy(x => new { x.ExchangeInstrumentKind, x.SymbolExchange }).Select(g =>
                 (g.Key.ExchangeInstrumentKind, g.Key.SymbolExchange, g.ToList()));

        // Every entry is set to Sending here, including unknown orders already reported as Failed.
        // Any entry still Sending after responses are matched is failed at the end.
        foreach (var by in swTradeFeedback.Values)
        {
            by.TradeState = TradeState.Sending;
        }

        // Declared outside the try so that requests already started are still read in the finally
        // if building later groups throws.
        var cancelOrderTasks = new List<Task<List<Binance_Cancellation_Response>>>();

        var errorMessage = "";
        try
        {
            //Binance foolishly chose different JSON structures for what are allegedly the same API types.
            foreach (var orderGroup in cancelOrderGroups)
            {
                // For example, 23 USDT-margined orders on one symbol become chunks of 10, 10 and
                // 3, which is three requests. A kind without a case, such as either margin kind,
                // throws. That throw is caught below, and its message becomes the error for every
                // order still Sending.
                switch (orderGroup.ExchangeInstrumentKind)
                {
                    case ExchangeInstrumentKind.Spot:
                        // Spot orders are cancelled with one request per order, not in chunks.
                        orderGroup.Orders.ForEach(order => cancelOrderTasks.Add(BinancePrivateExchange.CancelOrder_Spot(order.Id, order.SymbolExchange)));
                        break;
                    case ExchangeInstrumentKind.USDTMarginedFuture:
                        orderGroup.Orders.Chunk(10).ToList().ForEach(orderList => cancelOrderTasks.Add(BinancePrivateExchange.CancelOrders_USDTMarginedFuture(orderList.Select(o => o.Id).ToList(), orderGroup.SymbolExchange)));
                        break;
                    case ExchangeInstrumentKind.CoinMarginedFuture:
                        orderGroup.Orders.Chunk(10).ToList().ForEach(orderList => cancelOrderTasks.Add(BinancePrivateExchange.CancelOrders_CoinMarginedFuture(orderList.Select(o => o.Id).ToList(), orderGroup.SymbolExchange)));
                        break;
                    default:
                        throw new NotImplementedException($"Binance bulk order cancellation for ExchangeInstrumentKind {orderGroup.ExchangeInstrumentKind} not implemented.");
                }
            }

            await Task.WhenAll(cancelOrderTasks).WithAggregatedExceptions();
        }
        catch (Exception ex)
        {
            // The inner exception's message is preferred when there is one, and the outer message
            // is used otherwise.
            errorMessage = ex.InnerException?.Message ?? ex.Message;
        }
        finally
        {
            // Runs on both success and failure, so every feedback entry is reported once the
            // requests settle.
            await LoopThroughBatchOrderCancelTasksAndProvideFeedback(swTradeFeedback, cancelOrderTasks, errorMessage);
        }

        return swTradeFeedback.Values.ToList<SWTradeFeedback>();
    }

    /// <summary>
    /// Only spot, USDT-margined and coin-margined symbols with open orders are cancelled; margin
    /// kinds are not requested. Feedback is built only from order ids the exchange returns, and no
    /// `EnsureThisOrderIsCancelled` check is made.
    /// </summary>
    public override async Task<List<SWTradeFeedback>> CancelAllOrders()
    {
        if (BinancePrivateExchange.IsPortfolioMargin)
            return await base.CancelAllOrders();

        var swTradeFeedback = new Dictionary<string, SWCancelOrderFeedback>();

        var spotCancelOrderTasks = new List<Task<List<Binance_Cancellation_Response>>>();
        // Each spot cancel-all call yields a list of responses, while each futures call yields a
        // single response, so the two are kept in separate lists.
        var futuresCancelOrderTasks = new List<Task<Binance_Cancellation_Response>>();

        var spotCoins = GetSymbolsWithOpenOrdersForExchangeInstrumentKind(ExchangeInstrumentKind.Spot);
        var usdtMarginedCoins = GetSymbolsWithOpenOrdersForExchangeInstrumentKind(ExchangeInstrumentKind.USDTMarginedFuture);
        var coinMarginedCoins = GetSymbolsWithOpenOrdersForExchangeInstrumentKind(ExchangeInstrumentKind.CoinMarginedFuture);

        try
        {
            spotCoins.ForEach(coin => spotCancelOrderTasks.Add(BinancePrivateExchange.CancelAllOpenOrders_Spot(coin)));
            usdtMarginedCoins.ForEach(coin => futuresCancelOrderTasks.Add(BinancePrivateExchange.CancelAllOpenOrders_USDTMarginedFuture(coin)));
            coinMarginedCoins.ForEach(coin => futuresCancelOrderTasks.Add(BinancePrivateExchange.CancelAllOpenOrders_CoinMarginedFuture(coin)));

            // The futures tasks are awaited even if the spot wait throws, so none are still
            // running at the IsCompletedSuccessfully checks below.
            try
            {
                await Task.WhenAll(spotCancelOrderTasks).WithAggregatedExceptions();
            }
            finally
            {
                await Task.WhenAll(futuresCancelOrderTasks).WithAggregatedExceptions();
            }
        }
        catch (Exception ex)
        {
            // The error is logged and not rethrown, so responses from the requests that did
            // succeed are still processed below.
            var errorMessage = ex.InnerException?.Message ?? ex.Message;
            await Logger.Error($"Exception cancelling all orders on {PrivateExchange.ExchangeName}: {errorMessage}", nameof(CancelAllOrders));
        }

        var cancelAllOrdersResponseList = new List<Binance_Cancellation_Response>();

        foreach (var cancelAllOrdersTask in spotCancelOrderTasks)
        {
            //Some cancel all orders calls may fail, if the user doesn't have orders for a particular market.
            if (cancelAllOrdersTask.IsCompletedSuccessfully)
                cancelAllOrdersResponseList.AddRange(cancelAllOrdersTask.Result);
        }

        foreach (var cancelAllOrdersTask in futuresCancelOrderTasks)
        {
            //Some cancel all orders calls may fail, if the user doesn't have orders for a particular market.
            if (cancelAllOrdersTask.IsCompletedSuccessfully)
                cancelAllOrdersResponseList.Add(cancelAllOrdersTask.Result);
        }

        //Reconstitute cancel order tasks
        foreach (var caor in cancelAllOrdersResponseList)
        {
            // Responses without an order id are skipped.
            if (!string.IsNullOrEmpty(caor.OrderId))
            {
                // Builds a cancel request after the fact for the returned id, using the requestor
                // key's unique id, so it goes through the same feedback builder as an explicit
                // cancel.
                var cancelOrder = new SWCancelOrder { ApiKeyUniqueId = PrivateExchange.Requestor.Key.UniqueId, OrderId = caor.OrderId };

                var tf = BuildSWCancelOrderFeedback(cancelOrder);

                if (!_orders.TryGetValue(cancelOrder.OrderId, out var swOrder))
                {
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = $"Order not available in Sandwich on Exchange {(Key.ExchangeName)}.";
                    await ProvideTradingFeedback(tf);
                }
                else
                {
                    tf.SetSWOrder(swOrder.GetDTO());

                    // Copies the creation source of the stored order onto the cancel request.
                    cancelOrder.AddOrderCreationSource(swOrder.OrderCreationSource);
                }

                // TryAdd keeps the first feedback if the same order id comes back from more than
                // one response.
                swTradeFeedback.TryAdd(cancelOrder.OrderId, tf);

                //Exchange acknowledged order cancellation
                tf.TradeState = TradeState.Successful;
                await ProvideTradingFeedback(tf);
            }
        }

        return swTradeFeedback.Values.ToList<SWTradeFeedback>();
    }

    /// <summary>
    /// Any order left in Sending after all successful responses are matched is failed with the
    /// batch error message.
    /// </summary>
    private async Task LoopThroughBatchOrderCancelTasksAndProvideFeedback(Dictionary<string, SWCancelOrderFeedback> swTradeFeedback,
        List<Task<List<Binance_Cancellation_Response>>> cancelOrderTasks, string errorMessage)
    {
        // Only tasks that completed successfully give responses. Orders whose request task faulted
        // get no response here and stay Sending.
        var cancelOrderResponseList = cancelOrderTasks.Where(x => x.IsCompletedSuccessfully).Select(t => t.Result).SelectMany(x => x).ToList();

        //Reconstitute cancel order tasks
        foreach (var cof in cancelOrderResponseList)
        {
            if (!string.IsNullOrEmpty(cof.OrderId))
            {
                // Responses for ids that are not in this batch are ignored.
                if (swTradeFeedback.TryGetValue(cof.OrderId.ToString(), out var tf))
                {
                    // A non-empty `Msg` on a response with an order id is treated as a rejection.
                    // The message is copied to both `ExchangeFeedback` and `ErrorMessage`.
                    if (!string.IsNullOrEmpty(cof.Msg))
                    {
                        tf.TradeState = TradeState.Failed;
                        tf.ExchangeFeedback = cof.Msg;
                        tf.ErrorMessage = cof.Msg;
                        await ProvideTradingFeedback(tf);
                        continue;
                    }

                    tf.TradeState = TradeState.Successful;

                    var eoai = new SWEnsureOrderAddedInfo
                    {
                        ExchangeOrderId = tf.ExchangeOrderId,
                        SymbolExchange = tf.SWOrder!.SymbolExchange,
                        ExchangeInstrumentKind = tf.SWOrder.ExchangeInstrumentKind
                    };

                    // As in `CancelOrder`, a false result leaves the feedback Successful and only
                    // records that the local state was not confirmed.
                    tf.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelled(eoai);
                    await ProvideTradingFeedback(tf);
                }

                continue;
            }

            //some responses will have a code and a message but an empty orderId, if the attempted cancellation failed.
            //only the failed responses should be left in swTradeFeedback -- the cancellations are processed and fed back to the subscriber.
        }

        // For example, if one chunk's request faulted, its 10 orders are still Sending and each is
        // reported Failed with `errorMessage`. That message is empty when no exception was caught.
        foreach (var v in swTradeFeedback.Values.Where(v => v.TradeState == TradeState.Sending))
        {
            v.TradeState = TradeState.Failed;
            v.ErrorMessage = errorMessage;
            await ProvideTradingFeedback(v);
        }
    }
}
