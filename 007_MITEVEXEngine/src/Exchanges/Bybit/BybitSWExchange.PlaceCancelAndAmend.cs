/*
 * Places, cancels and amends Bybit orders for this exchange, turning each request into a feedback
 * object that moves through Sending to Successful or Failed and is reported through
 * ProvideTradingFeedback. Single-order paths first resolve local state, either the tracked order
 * in _orders or the instrument via Bob, and fail early without a network call when that lookup
 * misses. The instrument kind picks the Bybit category string ("spot", "linear" or "inverse")
 * passed to _bybitPrivateExchange. After Bybit accepts a request, placement checks that the order
 * reaches the local order store and cancellation checks that it shows as cancelled, and the
 * feedback records the outcome. Batch placement feedback is settled by matching the returned
 * OrderLinkId values against feedback entries keyed by client order id.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Logging;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Bybit
{
    public partial class BybitSWExchange : SWExchangeBase
    {

        /// <summary>
        /// Cancels one tracked order and returns its feedback, publishing it on every handled
        /// outcome. Only ExchangeException is caught. The NotImplementedException for an unhandled
        /// instrument kind reaches the caller with the feedback still in Sending.
        /// </summary>
        public async override Task<SWTradeFeedback> CancelOrder(SWCancelOrder cancelOrder)
        {
            SWCancelOrderFeedback tf = BuildSWCancelOrderFeedback(cancelOrder);
            // An order unknown to _orders fails here, before Bybit is contacted.
            if (!_orders.TryGetValue(cancelOrder.OrderId, out SWOrder? swOrder))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = $"Order not available in Sandwich on Exchange {Key.ExchangeName}.";
                await ProvideTradingFeedback(tf);
                return tf;
            }
            else
            {
                // The switch below reads tf.SWOrder!.ExchangeInstrumentKind, so it depends on this
                // assignment having run.
                tf.SetSWOrder(swOrder.GetDTO());
            }

            // Classic accounts cannot trade USDC-quoted instruments, so the request is rejected
            // locally instead of being sent to Bybit.
            if (_accountConfig!.IsClassicAccount && swOrder.QuoteCurrency == "USDC")
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = "Bybit v5 API does not support USDC instrument trading for Normal accounts at the time of writing. Sandwich is monitoring this for updates. If you believe the instrument should be available, please log a feature request.";
                await ProvideTradingFeedback(tf);
                return tf;
            }

            // A repeat cancel of a locally cancelled order is reported as a low-severity failure
            // and makes no API call.
            if (swOrder.OrderState == MITEVEX.Models.EngineModels.OrderState.Cancelled)
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = "Order has already been cancelled.";
                tf.ErrorSeverity = ErrorSeverity.Low;
                await ProvideTradingFeedback(tf);
                return tf;
            }

            try
            {
                tf.TradeState = TradeState.Sending;

                switch (tf.SWOrder!.ExchangeInstrumentKind)
                {
                    case ExchangeInstrumentKind.InverseDerivative:
                        await _bybitPrivateExchange.CancelOrder(cancelOrder.OrderId, swOrder.SymbolExchange, "inverse");
                        break;
                    case ExchangeInstrumentKind.Spot:
                        await _bybitPrivateExchange.CancelOrder(cancelOrder.OrderId, swOrder.SymbolExchange, "spot");
                        break;
                    case ExchangeInstrumentKind.LinearDerivative:
                        await _bybitPrivateExchange.CancelOrder(cancelOrder.OrderId, swOrder.SymbolExchange, "linear");
                        break;
                    default:
                        throw new NotImplementedException($"Bybit order cancellation for ExchangeInstrumentKind {tf.SWOrder.ExchangeInstrumentKind} not implemented.");
                }

                // The cancel response is not read, so the exchange order id is taken from the
                // requested OrderId.
                tf.TradeState = TradeState.Successful;
                tf.ExchangeOrderId = cancelOrder.OrderId;

                SWEnsureOrderAddedInfo eoai = new()
                {
                    ExchangeOrderId = tf.ExchangeOrderId,
                    SymbolExchange = swOrder.SymbolExchange,
                    ExchangeInstrumentKind = swOrder.ExchangeInstrumentKind
                };

                // Records whether the cancel is confirmed locally. This is false when the
                // confirmation threw, although the feedback stays Successful.
                tf.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelled(eoai);

                await ProvideTradingFeedback(tf);
            }
            catch (ExchangeException ex)
            {
                // Bybit rejections are turned into Failed feedback, published and returned rather
                // than rethrown.
                tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
                await ProvideTradingFeedback(tf);
                return tf;
            }
            return tf;
        }

        /// <summary>
        /// Confirms a cancel by calling the generic overload with the kind-specific realtime query
        /// and local update method. An unhandled kind is logged and returns true, so callers treat
        /// it as confirmed. Any exception is logged, handed to
        /// EnsureThisOrderIsBroughtBackDuringRecon, and reported as false.
        /// </summary>
        protected async Task<bool> EnsureThisOrderIsCancelled(SWEnsureOrderAddedInfo eoai)
        {
            try
            {
                switch (eoai.ExchangeInstrumentKind)
                {
                    case ExchangeInstrumentKind.InverseDerivative:
                        return await EnsureThisOrderIsCancelled<Bybit_Order>(eoai, _bybitPrivateExchange.QueryInverseOrderRealtime, UpdateInverseOrders);
                    case ExchangeInstrumentKind.Spot:
                        return await EnsureThisOrderIsCancelled<Bybit_Order>(eoai, _bybitPrivateExchange.QuerySpotOrderRealtime, UpdateSpotOrders);
                    case ExchangeInstrumentKind.LinearDerivative:
                        return await EnsureThisOrderIsCancelled<Bybit_Order>(eoai, _bybitPrivateExchange.QueryLinearOrderRealtime, UpdateLinearOrders);
                    default:
                        Logger?.Warn($"{PrivateExchange.ExchangeName} EnsureThisOrderIsCancelled received a request for ExchangeInstrumentKind {eoai.ExchangeInstrumentKind} that is doesn't handle. Please send logs for a developer to fix this.");
                        return true;
                }
            }
            catch (Exception ex)
            {
                Logger?.Error(ex, "EnsureThisOrderIsCancelled");
                await EnsureThisOrderIsBroughtBackDuringRecon(eoai);
                return false;
            }
        }

        /// <summary>
        /// Starts every CancelOrder call at once rather than one after another, then waits for all
        /// of them. Each call publishes its own feedback.
        /// </summary>
        public async override Task<List<SWTradeFeedback>> CancelOrders(List<SWCancelOrder> cancelOrders)
        {
            List<Task<SWTradeFeedback>> cancelOrderTasks = [];
            cancelOrders.ForEach(cancelOrder =>
            {
                cancelOrderTasks.Add(CancelOrder(cancelOrder));
            });
            await Task.WhenAll(cancelOrderTasks).WithAggregatedExceptions();

            // The tasks are complete once awaited, so Result does not block, and the list keeps
            // the order of cancelOrders.
            return [.. cancelOrderTasks.Select(t => t.Result)];
        }

        /// <summary>
        /// Issues Bybit cancel-all requests per category and settlement coin: spot once with no
        /// coin, linear once per linear coin, and inverse once per inverse coin. Request failures
        /// are logged, not thrown, and each order Bybit reports as cancelled becomes one feedback
        /// entry keyed by OrderId.
        /// </summary>
        public async override Task<List<SWTradeFeedback>> CancelAllOrders()
        {
            var swTradeFeedback = new Dictionary<string, SWCancelOrderFeedback>();
            var cancelOrderTasks = new List<Task<List<Bybit_PlaceOrCancelOrder_Response>>>();
            var linearCoins = GetSettlementCurrenciesForExchangeInstrumentKind(ExchangeInstrumentKind.LinearDerivative);
            var inverseCoins = GetSettlementCurrenciesForExchangeInstrumentKind(ExchangeInstrumentKind.InverseDerivative);

            try
            {
                // Spot and linear requests are all started before the inverse loop, so they run
                // without any pause.
                cancelOrderTasks.Add(_bybitPrivateExchange.CancelAllOrders("spot", null));
                linearCoins.ForEach(coin => cancelOrderTasks.Add(_bybitPrivateExchange.CancelAllOrders("linear", coin)));
                foreach (var settleCoin in inverseCoins)
                {
                    cancelOrderTasks.Add(_bybitPrivateExchange.CancelAllOrders("inverse", settleCoin));
                    // Waits 100 ms after starting each inverse request, so inverse cancels are
                    // spaced out while earlier tasks keep running.
                    await Task.Delay(100);
                }

                await Task.WhenAll(cancelOrderTasks).WithAggregatedExceptions();
            }
            catch (Exception ex)
            {
                // When the aggregated exception wraps the real cause, the inner message is logged
                // in its place.
                string causation = ex.InnerException?.Message ?? ex.Message;
                await Logger.Error($"Exception cancelling all orders on {PrivateExchange.ExchangeName}: {causation}", nameof(CancelAllOrders));
            }

            var exchangeCancelOrderResponses = new List<Bybit_PlaceOrCancelOrder_Response>();
            foreach (var completedTask in cancelOrderTasks)
            {
                // Faulted or cancelled tasks are skipped, so one failing category or coin does not
                // drop the responses of the others.
                if (completedTask.IsCompletedSuccessfully)
                {
                    exchangeCancelOrderResponses.AddRange(completedTask.Result);
                }
            }

            foreach (var exchangeCancelOrderResponse in exchangeCancelOrderResponses)
            {
                var cancelOrder = new SWCancelOrder
                {
                    ApiKeyUniqueId = PrivateExchange.Requestor.Key.UniqueId,
                    OrderId = exchangeCancelOrderResponse.OrderId,
                };

                // Each order Bybit cancelled gets its own feedback built from a synthetic cancel
                // request carrying this key's UniqueId.
                var tf = BuildSWCancelOrderFeedback(cancelOrder);

                // Orders cancelled on Bybit but not tracked locally still get feedback, marked
                // Failed, without an SWOrder or a confirmation step.
                if (!_orders.TryGetValue(cancelOrder.OrderId, out SWOrder? swOrder))
                {
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = $"Order not available in Sandwich on Exchange {Key.ExchangeName}.";
                    await ProvideTradingFeedback(tf);
                    swTradeFeedback.TryAdd(cancelOrder.OrderId, tf);
                    continue;
                }
                else
                {
                    tf.SetSWOrder(swOrder.GetDTO());

                    cancelOrder.AddOrderCreationSource(swOrder.OrderCreationSource);

                    var eoai = new SWEnsureOrderAddedInfo
                    {
                        ExchangeOrderId = tf.ExchangeOrderId,
                        SymbolExchange = swOrder.SymbolExchange,
                        ExchangeInstrumentKind = swOrder.ExchangeInstrumentKind
                    };

                    // Only tracked orders reach this confirmation step; its result is stored on
                    // the feedback without affecting TradeState.
                    tf.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelled(eoai);
                }

                // TryAdd keeps the first feedback for a repeated OrderId, but a duplicate is still
                // confirmed and published. The stored object is the same reference, so the state
                // set next is visible in the dictionary.
                swTradeFeedback.TryAdd(cancelOrder.OrderId, tf);
                // Set whatever the confirmation returned; OrderStateIsCancelledInSWExchange
                // carries that result separately.
                tf.TradeState = TradeState.Successful;
                await ProvideTradingFeedback(tf);
            }

            return [.. swTradeFeedback.Values];
        }

        /// <summary>
        /// Places one order. It resolves the instrument, applies the classic-account USDC rule,
        /// assigns a client id when none was given, and sends to the category for the instrument
        /// kind. When Bybit returns an order id, it confirms local tracking and reports the
        /// placement to the Cashier. Only ExchangeException is caught here.
        /// </summary>
        protected override async Task<SWPlaceOrderFeedback> PlaceOrder_Internal(SWPlaceOrder order)
        {

            var tf = BuildSWPlaceOrderFeedback(order);

            if (!Bob.TryGetSWInstrumentInternal(order.SymbolSW, out SWInstrument? swInstrument))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = $"{Bob.ExchangeName} could not look up SWInstrument from SymbolSW: {order.SymbolSW}";
                await ProvideTradingFeedback(tf);
                return tf;
            }

            if (_accountConfig!.IsClassicAccount && swInstrument.QuoteCurrency == "USDC")
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = "Bybit v5 API does not support USDC instrument trading for Normal accounts at the time of writing. Sandwich is monitoring this for updates. If you believe the instrument should be available, please log a feature request.";
                await ProvideTradingFeedback(tf);
                return tf;
            }

            // A client order id supplied by the caller is kept; one is generated only when it is
            // null or empty.
            if (string.IsNullOrEmpty(order.ClientOrderId))
            {
                await AssignClientIdToOrder(order, swInstrument.ExchangeInstrumentKind, tf);
            }

            try
            {
                tf.TradeState = TradeState.Sending;

                Bybit_PlaceOrCancelOrder_Response? placeOrderResponse;

                switch (swInstrument.ExchangeInstrumentKind)
                {
                    case ExchangeInstrumentKind.InverseDerivative:
                        placeOrderResponse = await CreateAndPlaceOrder("inverse", order, swInstrument);
                        break;
                    case ExchangeInstrumentKind.Spot:
                        placeOrderResponse = await CreateAndPlaceOrder("spot", order, swInstrument);
                        break;
                    case ExchangeInstrumentKind.LinearDerivative:
                        placeOrderResponse = await CreateAndPlaceOrder("linear", order, swInstrument);
                        break;
                    default:
                        throw new NotImplementedException($"Bybit order placement for ExchangeInstrumentKind {swInstrument.ExchangeInstrumentKind} not implemented.");
                }

                tf.TradeState = TradeState.Successful;
                // The ids on the feedback come from Bybit's response, not from the request.
                tf.ClientOrderId = placeOrderResponse.OrderLinkId;
                tf.ExchangeOrderId = placeOrderResponse.OrderId;

                // Without an exchange order id, both the local confirmation and the Cashier report
                // are skipped, and only a warning is logged.
                if (!string.IsNullOrEmpty(tf.ExchangeOrderId))
                {
                    tf.OrderAddedToSWExchange = await EnsureThisOrderIsAddedToOrders(new SWEnsureOrderAddedInfo
                    {
                        ExchangeOrderId = tf.ExchangeOrderId,
                        SymbolExchange = swInstrument.SymbolExchange,
                        ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind
                    });
                    await _exchangeServicePackage.Cashier.NewOrderPlacementFeedback(tf, swInstrument);
                }
                else
                {
                    await Logger.Warn($"{PrivateExchange.ExchangeName} did not return an order Id for symbol: {swInstrument.SymbolExchange}. This will impact billing.");
                }

                await ProvideTradingFeedback(tf);

            }
            catch (ExchangeException ex)
            {
                // ExchangeFeedback always gets the error text. The fuller population runs only
                // when Bybit supplied an error message.
                tf.TradeState = TradeState.Failed;
                tf.ExchangeFeedback = ex.ExchangeError.ToString();
                if (ex.ExchangeError.ExchangeErrorMessage != null)
                {
                    tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
                }
                await ProvideTradingFeedback(tf);
                return tf;
            }

            return tf;
        }

        /// <summary>
        /// Settles feedback after batch placement. Orders from successfully completed tasks are
        /// flattened and matched to swTradeFeedback by OrderLinkId. A match becomes Successful, is
        /// confirmed locally when the account instrument is found, then is published and logged
        /// with the Cashier. Any entry still Sending afterwards is failed with errorMessage. For
        /// example, three orders sent with two returned give two successes and one failure. Orders
        /// from faulted tasks never match, so their entries end up failed.
        /// </summary>
        private async Task LoopThroughBatchOrderPlacementTasksAndProvideFeedback(Dictionary<string, SWPlaceOrderFeedback> swTradeFeedback, List<Task<List<Bybit_Order>>> batchOrderTasks, string errorMessage)
        {
            //Provide the feedback for completed batch order tasks
            foreach (var order in batchOrderTasks.Where(x => x.IsCompletedSuccessfully)
                                                .Select(x => x.Result)
                                                .SelectMany(x => x)
                                                .ToList())
            {
                // A returned OrderLinkId that Sandwich did not send is only logged at debug level,
                // with no feedback.
                if (swTradeFeedback.TryGetValue(order.OrderLinkId, out var swFeedback))
                {
                    swFeedback.TradeState = TradeState.Successful;
                    swFeedback.ClientOrderId = order.OrderLinkId;
                    swFeedback.ExchangeOrderId = order.OrderId;
                    swFeedback.ExchangeFeedback = order;

                    // When the account instrument is missing, the order stays Successful but is
                    // marked as not added locally.
                    if (TryGetAccountInstrument(swFeedback.SymbolSW, out AccountInstrumentDTO? inst))
                    {
                        var eoai = new SWEnsureOrderAddedInfo
                        {
                            ExchangeOrderId = swFeedback.ExchangeOrderId,
                            SymbolExchange = inst.SymbolExchange,
                            ExchangeInstrumentKind = inst.ExchangeInstrumentKind
                        };

                        swFeedback.OrderAddedToSWExchange = await EnsureThisOrderIsAddedToOrders(eoai);
                    }
                    else
                    {
                        swFeedback.OrderAddedToSWExchange = false;
                    }

                    await ProvideTradingFeedback(swFeedback);
                    // Cashier logging comes after the feedback is published and is skipped, with a
                    // warning, when the SWInstrument cannot be found.
                    await LogOrderWithCashier(swFeedback, swFeedback.SymbolSW);
                }
                else
                {
                    await Logger.Debug($"{PrivateExchange.ExchangeName} returned a ClientOrderId: {order.OrderLinkId} that sandwich did not send during batch order placement.");
                }
            }

            //Provide the failures
            var timedOutResponses = swTradeFeedback.Values.Where(v => v.TradeState == TradeState.Sending).ToList();
            // Entries still in Sending are the ones no returned order matched, either because
            // Bybit left them out or because their task did not complete successfully.
            foreach (var timedOutResponse in timedOutResponses)
            {
                timedOutResponse.TradeState = TradeState.Failed;
                timedOutResponse.ErrorMessage = errorMessage;
                await ProvideTradingFeedback(timedOutResponse);
            }
        }

        /// <summary>
        /// Looks up the SWInstrument from the symbol and passes the feedback and instrument to the
        /// Cashier. It returns with only a warning when the lookup fails.
        /// </summary>
        private async Task LogOrderWithCashier(SWPlaceOrderFeedback orderPlacementFeedback, string symbolSW)
        {
            if (!Bob.TryGetSWInstrumentInternal(symbolSW, out SWInstrument? swInstrument))
            {
                await Logger.Warn($"Unable to lookup SWInstrument from {symbolSW}. Order not logged");
                return;
            }

            await _exchangeServicePackage.Cashier.NewOrderPlacementFeedback(orderPlacementFeedback, swInstrument);
        }

        /// <summary>
        /// Amends a tracked order. Spot orders are handed to the base implementation. Linear and
        /// inverse orders get a native Bybit amend that carries only the price and quantity the
        /// request sets. Bybit rejections become Failed feedback, with extra text when Bybit
        /// reports an illegal category.
        /// </summary>
        public async override Task<SWTradeFeedback> AmendOrder(SWAmendOrder amendOrder)
        {
            SWNativeAmendOrderFeedback tf = BuildSWNativeAmendOrderFeedback(amendOrder);
            if (!_orders.TryGetValue(amendOrder.OrderId, out SWOrder? orderToAmend))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = $"Order not available in Sandwich on Exchange {Key.ExchangeName}.";
                await ProvideTradingFeedback(tf);
                return tf;
            }
            else
            {
                tf.SetOriginalOrder(orderToAmend.GetDTO());
            }
            if (!Bob.TryGetSWInstrumentInternal(orderToAmend.SymbolSW, out SWInstrument? swInstrument))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = $"{Bob.ExchangeName} could not look up SWInstrument from SymbolSW: {orderToAmend.SymbolSW}";
                await ProvideTradingFeedback(tf);
                return tf;
            }

            if (swInstrument.ExchangeInstrumentKind is ExchangeInstrumentKind.Spot)
            {
                // For spot, the base result is cast to SWAmendOrderCancelReplaceFeedback and
                // returned, so the tf built above is not published here.
                return (SWAmendOrderCancelReplaceFeedback)await base.AmendOrder(amendOrder);
            }

            var order = new Bybit_Order();
            order.Symbol = swInstrument.SymbolExchange;
            // The amend targets Bybit's order id, taken from the tracked order's Id.
            order.OrderId = orderToAmend.Id;
            if (amendOrder.Quantity != null)
            {
                // A null quantity leaves the field unset so it is not changed. A signed quantity
                // is sent as its magnitude, for example -2.5 becomes 2.5.
                order.Quantity = Math.Abs((decimal)amendOrder.Quantity);
            }
            if (amendOrder.Price != null)
            {
                order.Price = (decimal)amendOrder.Price;
            }

            try
            {
                switch (swInstrument.ExchangeInstrumentKind)
                {
                    case ExchangeInstrumentKind.InverseDerivative:
                        order.Category = "inverse";
                        break;
                    case ExchangeInstrumentKind.LinearDerivative:
                        order.Category = "linear";
                        break;
                    default:
                        // Thrown inside the try so that an unsupported kind is reported through
                        // the same ExchangeException path as a Bybit rejection.
                        throw new ExchangeException(new ExchangeError
                        {
                            ExchangeErrorMessage = $"Bybit does not support order amendment for ExchangeInstrumentKind {swInstrument.ExchangeInstrumentKind} yet. Please log a feature request."
                        });
                }

                tf.TradeState = TradeState.Sending;
                await _bybitPrivateExchange.AmendOrder(order);
            }
            catch (ExchangeException ex)
            {

                tf.TradeState = TradeState.Failed;
                tf.ExchangeFeedback = ex.ExchangeError.ToString();
                if (ex.ExchangeError.ExchangeErrorMessage != null)
                {
                    tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
                    // The match ignores case, so any casing of "illegal category" gets the
                    // explanation appended.
                    if (ex.ExchangeError.ExchangeErrorMessage.ToLower().Contains("illegal category"))
                    {
                        tf.ErrorMessage += ". This is because Bybit does not currently support order amendment for this instrument kind in UTA accounts. This may change in future.";
                    }
                }
                await ProvideTradingFeedback(tf);
                return tf;
            }

            // Reached only when the AmendOrder call returned without an ExchangeException.
            tf.TradeState = TradeState.Successful;

            await ProvideTradingFeedback(tf);

            return tf;
        }
    }
}
