/*
 * Sends order placement and cancellation requests for Bitget spot and futures instruments and
 * reports each outcome as trading feedback. A single placement resolves the account instrument,
 * builds the exchange request through CreateOrder, calls the spot or futures endpoint, normalizes
 * the response, and then confirms the order appears in the local order store before logging it
 * with the cashier. Batch placement builds one request per order, groups the requests by product
 * type and symbol, sends the groups concurrently and matches the results back to feedback keyed by
 * client order id. Cancellation looks the order up in _orders, picks the regular or trigger
 * endpoint by order type and instrument kind, and for regular orders confirms the cancellation
 * afterwards.
 */
using MessagePack;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Bitget;

public partial class BitgetSWExchange : SWExchangeBase
{
    /// <summary>
    /// Places one order and returns its feedback object, which is also pushed through
    /// ProvideTradingFeedback on every path that reaches the exchange or fails a pre-check.
    /// </summary>
    protected override async Task<SWPlaceOrderFeedback> PlaceOrder_Internal(SWPlaceOrder order)
    {
        // The feedback object is created first so that every early exit below can mark it failed
        // and publish it.
        var tf = BuildSWPlaceOrderFeedback(order);

        // The account instrument supplies the instrument kind and exchange symbol that the rest of
        // the method depends on, so nothing can proceed without it.
        if (!TryGetAccountInstrumentInternal(order.SymbolSW, out var ai))
        {
            tf.TradeState = TradeState.Failed;
            tf.ErrorMessage = $"Could not retrieve AccountInstrument from symbolSW {order.SymbolSW} on Exchange {PrivateExchange.ExchangeName.ToString()}";
            await ProvideTradingFeedback(tf);
            return tf;
        }

        // Early termination if the order kind requires Futures permissions and the API key failed Futures permission check
        if (ai.ExchangeInstrumentKind != ExchangeInstrumentKind.Spot && _futuresPermissionFailed)
        {
            tf.TradeState = TradeState.Failed;
            tf.ErrorMessage = "No futures trading permission for this API key. Please update the API key permissions and reconnect the account to trade.";
            await ProvideTradingFeedback(tf);
            return tf;
        }

        // A client id is generated only when the caller left it empty; a caller-supplied id is
        // sent unchanged.
        if (string.IsNullOrEmpty(order.ClientOrderId))
        {
            await AssignClientIdToOrder(order, ai.ExchangeInstrumentKind, tf);
        }

        // CreateOrder returns null when it cannot build a request. In that case tf is returned in
        // whatever state CreateOrder left it.
        var exchangeOrderRequest = await CreateOrder(order, ai, tf);

        if (exchangeOrderRequest == null)
        {
            return tf;
        }

        tf.TradeState = TradeState.Sending;
        Bitget_Order_Amendment_Feedback? bitgetFeedback;

        try
        {
            // All three futures kinds share the same futures endpoint; the product type inside the
            // request distinguishes them.
            switch (ai.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    bitgetFeedback = await _bitgetPrivateExchange.PlaceSpotOrder(exchangeOrderRequest);
                    break;
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    bitgetFeedback = await _bitgetPrivateExchange.PlaceFuturesOrder(exchangeOrderRequest);
                    break;
                case ExchangeInstrumentKind.USDCFuture:
                    bitgetFeedback = await _bitgetPrivateExchange.PlaceFuturesOrder(exchangeOrderRequest);
                    break;
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    bitgetFeedback = await _bitgetPrivateExchange.PlaceFuturesOrder(exchangeOrderRequest);
                    break;
                case ExchangeInstrumentKind.None:
                case ExchangeInstrumentKind.Option:
                default:
                    // Setting the feedback to null here makes the null check after the try block
                    // return tf with this failure already recorded.
                    bitgetFeedback = null;
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = $"Unhandled ExchangeInstrumentKind in BithgetSWExchange when trying to place an order with exchange instrument kind {ai.ExchangeInstrumentKind}.";
                    break;
            }

            // A response without a status code is treated as a success by forcing its message to
            // "success", which the check below relies on.
            if (bitgetFeedback != null && bitgetFeedback.StatusCode is null)
            {
                bitgetFeedback.Message = "success";
            }
        }
        catch (MITEVEX.Models.EngineModels.ExchangeException ex)
        {
            // Exchange errors are copied into tf and published, and tf is returned without any
            // order-store confirmation.
            tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
            await ProvideTradingFeedback(tf);
            return tf;
        }

        if (bitgetFeedback == null)
        {
            return tf;
        }

        // Any message other than "success" marks the order failed and exposes the status code and
        // message to the caller.
        if (bitgetFeedback.Message != "success")
        {
            tf.TradeState = TradeState.Failed;
            if (bitgetFeedback is not null)
            {
                tf.ExchangeFeedback = bitgetFeedback.StatusCode;
                tf.ErrorMessage = bitgetFeedback.Message;
            }

            await ProvideTradingFeedback(tf);
            return tf;
        }

        tf.TradeState = TradeState.Sending;
        // The null-forgiving operators assume that a successful response carries both the client
        // and exchange order ids.
        tf.ClientOrderId = bitgetFeedback.ClientOid!;
        tf.ExchangeOrderId = bitgetFeedback.OrderId!;
        tf.ExchangeFeedback = bitgetFeedback;

        // Confirmation and cashier logging both need the exchange order id. Without it, only a
        // warning is logged and the feedback is still published.
        if (!string.IsNullOrEmpty(tf.ExchangeOrderId))
        {
            var eoai = new SWEnsureOrderAddedInfo()
            {
                ExchangeOrderId = tf.ExchangeOrderId,
                SymbolExchange = ai.SymbolExchange,
                ExchangeInstrumentKind = ai.ExchangeInstrumentKind,
            };

            // Spot orders are confirmed with the spot query and spot update methods. Every other
            // kind uses the futures order type, the query method chosen by GetQueryOrderMethod and
            // UpdateFuturesOrders. The boolean result is recorded on the feedback.
            tf.OrderAddedToSWExchange = ai.ExchangeInstrumentKind switch
            {
                ExchangeInstrumentKind.Spot
                    => await EnsureThisOrderIsAddedToSWOrders<Bitget_Order_Base>(
                        eoai,
                        _bitgetPrivateExchange.QuerySpotOrder,
                        UpdateSpotOrders),
                _ => await EnsureThisOrderIsAddedToSWOrders<Bitget_Futures_Order>(
                    eoai,
                    GetQueryOrderMethod(ai.ExchangeInstrumentKind, null),
                    UpdateFuturesOrders)
            };

            await LogOrderWithCashier(tf, order.SymbolSW);
        }
        else
        {
            await Logger.Warn(
                $"{PrivateExchange.ExchangeName} did not return an order Id for symbol: {ai.SymbolExchange}. This will impact billing.");
        }
        await ProvideTradingFeedback(tf);

        return tf;
    }

    /// <summary>
    /// Places many orders through Bitget batch endpoints and returns the feedback for every order
    /// that passed the instrument lookup.
    /// </summary>
    protected override async Task<List<SWPlaceOrderFeedback>> PlaceBatchOrder_Internal(List<SWPlaceOrder> orders)
    {
        var bitgetOrders = new List<Bitget_Place_Order>();
        var swTradeFeedback = new Dictionary<string, SWPlaceOrderFeedback>();

        // Each order is validated and converted on its own, so one bad order does not stop the
        // others from being sent.
        foreach (var order in orders)
        {
            var tf = BuildSWPlaceOrderFeedback(order);

            // confirm the SWSymbol is valid AND it is tradeable (Spot, Futures_USDT, Futures_Coin etc)
            if (!TryGetAccountInstrumentInternal(order.SymbolSW, out var ai))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = $"Could not retrieve AccountInstrument from symbolSW {order.SymbolSW} on Exchange {PrivateExchange.ExchangeName.ToString()}";
                await ProvideTradingFeedback(tf);
                // Orders that fail this lookup are published as failed but are not added to
                // swTradeFeedback, so they are absent from the returned list.
                continue;
            }

            // Unlike single placement, a client id is assigned here whether or not the order
            // already has one, because the dictionary below is keyed on it.
            await AssignClientIdToOrder(order, ai.ExchangeInstrumentKind, tf);

            // TryAdd keeps the first feedback for a repeated client id, although the later order
            // is still built and queued.
            swTradeFeedback.TryAdd(order.ClientOrderId, tf);

            var exchangeOrderRequest = await CreateOrder(order, ai, tf);

            // Only orders that CreateOrder could convert are sent. The others keep the feedback
            // state that CreateOrder gave them.
            if (exchangeOrderRequest != null)
            {
                bitgetOrders.Add(exchangeOrderRequest);
                tf.TradeState = TradeState.Sending;
            }
        }

        // ensures that orders are grouped by product type and symbol
        var groupedSpotOrders = bitgetOrders
            .Select(o => o)
            .GroupBy(x => x.ProductType)
            .ToDictionary(g => g.Key, g => g.ToList());

        // Collects every batch request task across all product types so that results can be
        // matched to feedback after all groups are processed.
        var placeOrderTasks = new List<Task<Bitget_Batch_Order_Amendment_Feedback>>();
        var errorMessage = "";

        try
        {
            foreach (var batches in groupedSpotOrders)
            {
                // Within a product type, orders are grouped again by symbol, since each batch
                // request carries a single symbol.
                var productedType = batches.Value.Select(o => o)
                    .GroupBy(x => x.Symbol)
                    .ToDictionary(g => g.Key, g => g.ToList());

                switch (batches.Key)
                {
                    // A null or empty product type is treated as spot, which is how spot requests
                    // without a product type end up in this branch.
                    case "":
                    case null:
                    case "SPOT":
                        foreach (var batch in productedType)
                        {
                            // Example: 120 spot orders for one symbol become chunks of 50, 50 and
                            // 20, and each chunk is sent as its own request.
                            var chunkedOrders = batch.Value
                                .Chunk(50)
                                .ToList(); // Bitget allows for a maximum of 50 orders in a batch 

                            var batchedPlaceOrders = new List<Bitget_Batch_Orders<Bitget_Place_Order>>();
                            chunkedOrders.ForEach(batch => batchedPlaceOrders.Add(new Bitget_Batch_Orders<Bitget_Place_Order>
                            {
                                Symbol = batch.First().Symbol,
                                OrderList = batch.ToList(),
                            }));

                            foreach (var bitgetBatch in batchedPlaceOrders)
                            {
                                placeOrderTasks.Add(_bitgetPrivateExchange.PlaceSpotOrders(bitgetBatch));
                            }
                        }

                        break;
                    case "USDT-FUTURES":
                        // The futures product types are handed to CreatePlaceOrderBatches along
                        // with the product type key, which it needs to build the requests.
                        placeOrderTasks.AddRange(CreatePlaceOrderBatches(productedType, batches.Key));
                        break;
                    case "USDC-FUTURES":
                        placeOrderTasks.AddRange(CreatePlaceOrderBatches(productedType, batches.Key));
                        break;
                    case "COIN-FUTURES":
                        placeOrderTasks.AddRange(CreatePlaceOrderBatches(productedType, batches.Key));
                        break;
                    default:
                        // This throw is caught below, so any later groups are not sent, while
                        // tasks already started stay in placeOrderTasks for feedback.
                        throw new NotImplementedException(
                            $"Batch placing not supported for product type {batches.Key}. Ask a dev to add this feature.");
                }

                // Waits for all tasks collected so far. A failure in any of them ends the loop and
                // moves control to the catch.
                await Task.WhenAll(placeOrderTasks).WithAggregatedExceptions();
            }
        }
        catch (Exception ex)
        {
            // Only the message is kept. It is passed on so that orders in failed or unfinished
            // batches can be given an error.
            errorMessage = ex.InnerException?.Message ?? ex.Message;
        }

        // Matches each completed batch result to its feedback by client id and publishes it, using
        // errorMessage for orders without a result.
        await LoopThroughBatchOrderPlacementTasksAndProvideFeedback(swTradeFeedback, placeOrderTasks, errorMessage);

        return swTradeFeedback.Values.ToList();
    }

    /// <summary>
    /// Cancels an order already tracked in _orders and publishes the outcome. Unsupported
    /// instrument kinds fail through a thrown exception.
    /// </summary>
    public override async Task<SWTradeFeedback> CancelOrder(SWCancelOrder cancelOrder)
    {
        var tf = BuildSWCancelOrderFeedback(cancelOrder);

        // _orders is keyed by the id the caller passes as OrderId. An unknown id fails
        // immediately, without any call to the exchange.
        if (!_orders.TryGetValue(cancelOrder.OrderId, out var order))
        {
            tf.TradeState = TradeState.Failed;
            tf.ErrorMessage =
                $"Order not available in Sandwich on Exchange {Key.ExchangeName.ToString()}.";
            await ProvideTradingFeedback(tf);
            return tf;
        }
        // Copies the stored order onto the feedback so that the caller can see which order the
        // cancel applies to.
        tf.SetSWOrder(order.GetDTO());

        try
        {
            tf.TradeState = TradeState.Sending;

            // Built before the request so that regular orders can be checked for cancellation once
            // the request has been sent.
            var eoai = new SWEnsureOrderAddedInfo()
            {
                ExchangeOrderId = tf.ExchangeOrderId,
                SymbolExchange = order.SymbolExchange,
                ExchangeInstrumentKind = order.ExchangeInstrumentKind,
            };

            // Limit, market and OCO orders use the regular cancel endpoints. Every other order
            // type goes through the trigger or plan cancel path in the else branch.
            if (order.OrderType is OrderType.Limit or OrderType.Market or OrderType.OneCancelsOther)
            {
                switch (order.ExchangeInstrumentKind)
                {

                    case ExchangeInstrumentKind.Spot:
                        await _bitgetPrivateExchange.CancelSpotOrder(new Bitget_Cancel_Order()
                        {
                            OrderId = cancelOrder.OrderId,
                            Symbol = order.SymbolExchange,
                        });
                        break;
                    case ExchangeInstrumentKind.USDTMarginedFuture:
                        await _bitgetPrivateExchange.CancelFuturesOrder(new Bitget_Cancel_Order()
                        {
                            OrderId = cancelOrder.OrderId,
                            Symbol = order.SymbolExchange,
                            ProductType = "USDT-FUTURES",
                        });
                        break;
                    case ExchangeInstrumentKind.USDCFuture:
                        await _bitgetPrivateExchange.CancelFuturesOrder(new Bitget_Cancel_Order()
                        {
                            OrderId = cancelOrder.OrderId,
                            Symbol = order.SymbolExchange,
                            ProductType = "USDC-FUTURES",
                        });
                        break;
                    case ExchangeInstrumentKind.CoinMarginedFuture:
                        await _bitgetPrivateExchange.CancelFuturesOrder(new Bitget_Cancel_Order()
                        {
                            OrderId = cancelOrder.OrderId,
                            Symbol = order.SymbolExchange,
                            ProductType = "COIN-FUTURES",
                        });
                        break;
                    case ExchangeInstrumentKind.None:
                    case ExchangeInstrumentKind.Option:
                    default:
                        // NotImplementedException is not an ExchangeException, so it is not caught
                        // by the handler below and reaches the caller.
                        throw new NotImplementedException(
                            $"Cannot cancel order with unsupported instrument type {order.ExchangeInstrumentKind}");
                }

                // For regular orders, the outcome of the order-store check is recorded on the
                // feedback. Trigger orders skip this check.
                tf.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelled(eoai);
            }
            else
            {
                // The futures plan-cancel endpoint takes a list of order ids, so this single order
                // is wrapped in a one-item list. Only the futures branches use it.
                var cancelOrders = new List<Bitget_Cancel_Order>()
                {
                    new()
                    {
                        OrderId = cancelOrder.OrderId,
                    }
                };

                // The plan type is derived from the order type and sent with the futures cancel
                // requests.
                var planType = GetPlanType(order.OrderType);

                switch (order.ExchangeInstrumentKind)
                {
                    case ExchangeInstrumentKind.Spot:
                        // Spot trigger orders have their own cancel endpoint. Other non-regular
                        // spot types use the regular spot cancel with a TPSL type.
                        if (order.OrderType == OrderType.Trigger)
                        {
                            await _bitgetPrivateExchange.CancelSpotTriggerOrder(new Bitget_Cancel_Order()
                            {
                                OrderId = cancelOrder.OrderId,
                                Symbol = order.SymbolExchange,
                            });
                        }
                        else
                        {
                            await _bitgetPrivateExchange.CancelSpotOrder(new Bitget_Cancel_Order()
                            {
                                OrderId = cancelOrder.OrderId,
                                Symbol = order.SymbolExchange,
                                TpslType = order.OrderType == OrderType.Trigger ? "normal" : "tpsl",
                            });
                        }
                        break;
                    case ExchangeInstrumentKind.USDTMarginedFuture:
                        await _bitgetPrivateExchange.CancelFuturesTriggerOrder(new Bitget_Batch_Orders<Bitget_Cancel_Order>()
                        {
                            OrderIdList = cancelOrders,
                            ProductType = "USDT-FUTURES",
                            PlanType = planType,
                        });
                        break;
                    case ExchangeInstrumentKind.USDCFuture:
                        await _bitgetPrivateExchange.CancelFuturesTriggerOrder(new Bitget_Batch_Orders<Bitget_Cancel_Order>()
                        {
                            OrderIdList = cancelOrders,
                            ProductType = "USDC-FUTURES",
                            PlanType = planType,
                        });
                        break;
                    case ExchangeInstrumentKind.CoinMarginedFuture:
                        await _bitgetPrivateExchange.CancelFuturesTriggerOrder(new Bitget_Batch_Orders<Bitget_Cancel_Order>()
                        {
                            OrderIdList = cancelOrders,
                            ProductType = "COIN-FUTURES",
                            PlanType = planType,
                        });
                        break;
                    case ExchangeInstrumentKind.None:
                    case ExchangeInstrumentKind.Option:
                    default:
                        throw new NotImplementedException(
                            $"Cannot cancel order with unsupported instrument type {order.ExchangeInstrumentKind}");
                }
            }
        }
        catch (MITEVEX.Models.EngineModels.ExchangeException ex)
        {
            tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
            await ProvideTradingFeedback(tf);
            return tf;
        }

        // Reaching this point means the cancel request was accepted. The state stays Sending, and
        // the exchange order id is taken from the request.
        tf.TradeState = TradeState.Sending;
        tf.ExchangeOrderId = cancelOrder.OrderId;

        await ProvideTradingFeedback(tf);

        return tf;
    }

    /// <summary>
    /// Dispatches the cancellation check to the generic helper, passing the query and local update
    /// methods that match the instrument kind. The result is true when the check succeeds.
    /// </summary>
    protected virtual async Task<bool> EnsureThisOrderIsCancelled(SWEnsureOrderAddedInfo eoai)
    {
        try
        {
            switch(eoai.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    return await this.EnsureThisOrderIsCancelled<Bitget_Order_Base>(
                        eoai,
                        _bitgetPrivateExchange.QuerySpotOrder,
                        UpdateSpotOrders);
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    return await this.EnsureThisOrderIsCancelled<Bitget_Futures_Order>(
                        eoai,
                        _bitgetPrivateExchange.QueryUSDTFuturesOrder,
                        UpdateUSDTFuturesOrders);
                case ExchangeInstrumentKind.USDCFuture:
                    return await this.EnsureThisOrderIsCancelled<Bitget_Futures_Order>(
                        eoai,
                        _bitgetPrivateExchange.QueryUSDCFuturesOrder,
                        UpdateUSDCFuturesOrders);
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    return await this.EnsureThisOrderIsCancelled<Bitget_Futures_Order>(
                        eoai,
                        _bitgetPrivateExchange.QueryCoinFuturesOrder,
                        UpdateCoinFuturesOrders);
                case ExchangeInstrumentKind.None:
                case ExchangeInstrumentKind.Option:
                default:
                    // Unsupported kinds are only logged, and true is returned, so the caller
                    // records the order as cancelled.
                    Logger?.Warn(PrivateExchange.ExchangeName.ToString() + " EnsureThisOrderIsCancelled received a request for ExchangeInstrumentKind " + eoai.ExchangeInstrumentKind.ToString() + " that is doesn't handle. Please send logs for a developer to fix this.");
                    return true; // just return true here
            }
        }
        catch (Exception ex)
        {
            // Any failure in the query or update is logged, and the order is handed to
            // EnsureThisOrderIsBroughtBackDuringRecon so a later reconciliation can restore its
            // state.
            Logger?.Error(ex, "EnsureThisOrderIsCancelled");

            await EnsureThisOrderIsBroughtBackDuringRecon(eoai);

            // False tells the caller that the cancellation could not be confirmed in the local
            // order store.
            return false;
        }
    }
}
