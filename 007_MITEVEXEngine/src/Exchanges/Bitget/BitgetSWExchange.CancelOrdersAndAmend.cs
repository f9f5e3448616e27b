/*
 * Cancels groups of Bitget orders in batches and amends single orders. CancelOrders first looks up
 * every requested id in _orders, reports unknown ones as failed, and groups the known ones by
 * instrument kind. Each kind is split into regular and trigger orders, chunked into batch requests
 * and started at once. All of these requests are awaited together. Any exception is reduced to one
 * message, and LoopThroughBatchOrderCancelTasksAndProvideFeedback matches the task results to the
 * per-order feedback dictionary. AmendOrder checks that the order and its instrument are known,
 * then hands the four supported instrument kinds to the base implementation.
 */
using System.Collections.Concurrent;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Core.Utilities;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Bitget;

public partial class BitgetSWExchange : SWExchangeBase
{
    /// <summary>
    /// Batches cancels by instrument kind, symbol and plan type, and returns one feedback per
    /// distinct requested order id.
    /// </summary>
    public override async Task<List<SWTradeFeedback>> CancelOrders(List<SWCancelOrder> cancelOrders)
    {
        // A single cancel goes through CancelOrder instead of the batch path. An empty list does
        // not match here and falls through to the batch path, which starts no requests.
        if (cancelOrders.Count == 1)
        {
            SWTradeFeedback tf = await CancelOrder(cancelOrders.First());
            return new List<SWTradeFeedback> {tf};
        }

        // Keyed by OrderId so batch results can be matched back to requests. Because of TryAdd
        // below, a duplicate id keeps the first feedback. For example, two cancels for the same id
        // yield one entry.
        Dictionary<string, SWCancelOrderFeedback> swTradeFeedback = new Dictionary<string, SWCancelOrderFeedback>();
        foreach (SWCancelOrder cancelOrder in cancelOrders)
        {
            SWCancelOrderFeedback tf = BuildSWCancelOrderFeedback(cancelOrder);
            
            // Only orders found here get an SWOrder attached. Entries without one are filtered out
            // of the grouping below, so no exchange request is made for them.
            if (!(_orders.TryGetValue(cancelOrder.OrderId, out var swOrder)))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = $"Order not available in Sandwich on Exchange {Key.ExchangeName}.";
                await ProvideTradingFeedback(tf);
            }
            else
            {
                tf.SetSWOrder(swOrder.GetDTO());
            }
            
            swTradeFeedback.TryAdd(cancelOrder.OrderId, tf);
        }

        foreach (SWCancelOrderFeedback feedback in swTradeFeedback.Values)
        {
            feedback.TradeState = TradeState.Sending;
        }
        
        // cancel orders with exchange
        Dictionary<ExchangeInstrumentKind, List<SWOrderDTO>> groupByInstrumentKind = swTradeFeedback.Values
            .Where(o => o.SWOrder != null)
            .Select(o => o.SWOrder)
            .GroupBy(x => x.ExchangeInstrumentKind)
            .ToDictionary(g => g.Key, g => g.ToList());
        
        
        // Requests from every instrument kind are collected here and awaited together once all
        // batches have been started.
        List<Task<Bitget_Batch_Order_Amendment_Feedback>> cancelOrderTasks =
            new List<Task<Bitget_Batch_Order_Amendment_Feedback>>();
        // Stays empty unless grouping, request creation or the combined wait throws.
        string errorMessage = "";
        try
        {
            
            foreach (KeyValuePair<ExchangeInstrumentKind, List<SWOrderDTO>> instrumentKindGroup in groupByInstrumentKind)
            {
                // separate out this kind's trigger orders and group by planType
                Dictionary<string, List<SWOrderDTO>> groupedByPlanType = instrumentKindGroup.Value
                    .Where(o => o.OrderType is not (OrderType.Limit or OrderType.Market or OrderType.OneCancelsOther))
                    .ToList()
                    .GroupBy(x => GetPlanType(x.OrderType))
                    .ToDictionary(o => o.Key, o => o.ToList());

                // separate out regular orders and group by symbol
                var groupedByRegularOrderType = instrumentKindGroup.Value
                    .Where(o => o.OrderType is OrderType.Limit or OrderType.Market or OrderType.OneCancelsOther)
                    .Select(o => o)
                    .GroupBy(x => x.SymbolExchange).ToDictionary(g => g.Key, g => g.ToList());

                // Spot sends only regular orders, through CancelSpotOrders. The three futures
                // kinds also cancel trigger orders and pass Bitget's product type string.
                switch (instrumentKindGroup.Key)
                {
                    case ExchangeInstrumentKind.Spot:
                        foreach (KeyValuePair<string, List<SWOrderDTO>> group in
                                 groupedByRegularOrderType)
                        {
                            // Spot batches hold at most 20 orders. For example, 45 orders for one
                            // symbol become requests of 20, 20 and 5.
                            var batches = group.Value.Chunk(20).ToList();
                            List<Bitget_Batch_Orders<Bitget_Cancel_Order>> batchedCancelOrders =
                                new List<Bitget_Batch_Orders<Bitget_Cancel_Order>>();
                            batches.ForEach(batch =>
                            {
                                // Every order in a batch shares SymbolExchange, because the groups
                                // are keyed by it. Taking the symbol from the first order
                                // therefore covers the whole batch.
                                var batchedSWOrders = new Bitget_Batch_Orders<Bitget_Cancel_Order>
                                {
                                    Symbol = batch.First().SymbolExchange,
                                    OrderList = batch.Select(order => new Bitget_Cancel_Order()
                                    {
                                        OrderId = order.Id,
                                        ClientOrderId = order.ClientOrderId
                                    }).ToList()
                                };
                                batchedCancelOrders.Add(batchedSWOrders);
                            });
                            // cancel in batches
                            foreach (var batchedSWCancelOrders in batchedCancelOrders)
                            {
                                // The task is started but not awaited here, so all batches run
                                // concurrently.
                                cancelOrderTasks.Add(_bitgetPrivateExchange.CancelSpotOrders(batchedSWCancelOrders));
                            }
                        }

                        break;
                    case ExchangeInstrumentKind.USDTMarginedFuture:
                        cancelOrderTasks.AddRange(LoopThroughBatchesAndCancel(
                            groupedByRegularOrderType,
                            groupedByPlanType,
                            "USDT-FUTURES"));
                        break;
                    case ExchangeInstrumentKind.USDCFuture:
                        cancelOrderTasks.AddRange(LoopThroughBatchesAndCancel(
                            groupedByRegularOrderType,
                            groupedByPlanType,
                            "USDC-FUTURES"));
                        break;
                    case ExchangeInstrumentKind.CoinMarginedFuture:
                        cancelOrderTasks.AddRange(LoopThroughBatchesAndCancel(
                            groupedByRegularOrderType,
                            groupedByPlanType,
                            "COIN-FUTURES"));
                        break;
                    // Throwing here lands in the catch below. Tasks already added are still passed
                    // on for feedback, and kinds not yet reached in the loop start no requests.
                    default:
                        throw new NotImplementedException($"Cancelling batch orders with {instrumentKindGroup.Key} not implemented yet");
                }
            }

            // Waits for every started request. If any request fails, control passes to the catch.
            await Task.WhenAll(cancelOrderTasks).WithAggregatedExceptions();
        }
        catch (Exception exception)
        {
            // The inner exception's message is preferred, since it usually carries the underlying
            // failure rather than the wrapper's text.
            errorMessage = exception.InnerException?.Message ?? exception.Message;
        }
        
        // Receives every task, whether it completed or faulted, together with the shared error
        // message, so each order's feedback can be finalized.
        await LoopThroughBatchOrderCancelTasksAndProvideFeedback(swTradeFeedback, cancelOrderTasks, errorMessage);
        
        return swTradeFeedback.Values.ToList<SWTradeFeedback>();
    }

    /// <summary>
    /// Builds and starts the futures cancel requests for one product type. It returns the started
    /// tasks and leaves the awaiting to the caller.
    /// </summary>
    private List<Task<Bitget_Batch_Order_Amendment_Feedback>> LoopThroughBatchesAndCancel(Dictionary<string, List<SWOrderDTO>> groupedBySymbolOrders, Dictionary<string, List<SWOrderDTO>> groupedByPlanType, string productType)
    {
        List<Task<Bitget_Batch_Order_Amendment_Feedback>> cancelOrderTasks =
            new List<Task<Bitget_Batch_Order_Amendment_Feedback>>();

        foreach (KeyValuePair<string, List<SWOrderDTO>> group in groupedBySymbolOrders)
        {
            // Regular futures cancels are chunked by 50 per symbol. For example, 120 orders become
            // requests of 50, 50 and 20.
            var batches = group.Value.Chunk(50).ToList();
            List<Bitget_Batch_Orders<Bitget_Cancel_Order>> batchedCancelOrders =
                new List<Bitget_Batch_Orders<Bitget_Cancel_Order>>();
            batches.ForEach(batch =>
            {
                var batchedSWOrders = new Bitget_Batch_Orders<Bitget_Cancel_Order>
                {
                    Symbol = batch.First().SymbolExchange,
                    ProductType = productType,
                    OrderIdList = batch.Select(order => new Bitget_Cancel_Order()
                    {
                        OrderId = order.Id,
                        ClientOrderId = order.ClientOrderId
                    }).ToList()
                };
                batchedCancelOrders.Add(batchedSWOrders);
            });
            // cancel in batches
            foreach (var batchedSWCancelOrders in batchedCancelOrders)
            {
                cancelOrderTasks.Add(_bitgetPrivateExchange.CancelFuturesOrders(batchedSWCancelOrders));
            }
        }
        
        
        // group triggerOrders
        foreach (var triggerGroup in groupedByPlanType)
        {
            // Trigger orders are grouped by plan type only and chunked by 20. Each request takes
            // its Symbol from the first order in the batch and carries the group's plan type.
            var batchedTriggers = triggerGroup.Value.Chunk(20).ToList();
            List<Bitget_Batch_Orders<Bitget_Cancel_Order>> batchedTriggerCancelOrders =
                new List<Bitget_Batch_Orders<Bitget_Cancel_Order>>();
            batchedTriggers.ForEach(batch =>
            {
                var batchedSWOrders = new Bitget_Batch_Orders<Bitget_Cancel_Order>
                {
                    Symbol = batch.First().SymbolExchange,
                    ProductType = productType,
                    PlanType = triggerGroup.Key,
                    OrderIdList = batch.Select(order => new Bitget_Cancel_Order()
                    {
                        OrderId = order.Id,
                        ClientOrderId = order.ClientOrderId
                    }).ToList()
                };
                batchedTriggerCancelOrders.Add(batchedSWOrders);
            });
            foreach (Bitget_Batch_Orders<Bitget_Cancel_Order> batchTriggers in batchedTriggerCancelOrders)
            {
                cancelOrderTasks.Add(_bitgetPrivateExchange.CancelFuturesTriggerOrder(batchTriggers));
            }
        }

        // These tasks are already running when returned.
        return cancelOrderTasks;
    }

    /// <summary>
    /// Validates the order and its instrument locally, then leaves the actual amend to the base
    /// class.
    /// </summary>
    public override async Task<SWTradeFeedback> AmendOrder(SWAmendOrder amendOrder)
    {
        SWAmendOrderCancelReplaceFeedback tf = BuildAmendOrderCancelReplaceFeedback(amendOrder);

        // An unknown order fails at once, and feedback is sent before returning.
        if (!(_orders.TryGetValue(amendOrder.OrderId, out var swOrder)))
        {
            tf.TradeState = TradeState.Failed;
            tf.ErrorMessage = $"Order not available in Sandwich on Exchange {Key.ExchangeName}.";
            await ProvideTradingFeedback(tf);
            return tf;
        }
        
        // Records the original order before the instrument lookup, so that a lookup failure is
        // reported together with the order it concerns.
        tf.SetOriginalOrder(swOrder.GetDTO());

        if (!Bob.TryGetSWInstrumentInternal(swOrder.SymbolSW, out SWInstrument instrument))
        {
            tf.TradeState = TradeState.Failed;
            tf.ErrorMessage = $"{Bob.ExchangeName} could not look up SWInstrument from SymbolSW: {swOrder.SymbolSW}";
            await ProvideTradingFeedback(tf);
            return tf;
        }

        // For the four supported kinds, the base result is returned and the tf built here is not
        // used.
        switch (instrument.ExchangeInstrumentKind)
        {
            case ExchangeInstrumentKind.Spot:
                return await base.AmendOrder(amendOrder);
            case ExchangeInstrumentKind.USDTMarginedFuture:
                return await base.AmendOrder(amendOrder);
            case ExchangeInstrumentKind.USDCFuture:
                return await base.AmendOrder(amendOrder);
            case ExchangeInstrumentKind.CoinMarginedFuture:
                return await base.AmendOrder(amendOrder);
            // Any other instrument kind is reported as failed without contacting the exchange.
            default:
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = $"Unhandled ExchangeInstrumentKind {instrument.ExchangeInstrumentKind} in BitgetSWExchange when trying to amend an order.";
                await ProvideTradingFeedback(tf);
                return tf;
        }
    }
}
