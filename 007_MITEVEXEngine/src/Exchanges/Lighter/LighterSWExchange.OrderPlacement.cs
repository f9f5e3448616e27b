/*
 * Places orders on Lighter, either one at a time or in groups. Both paths resolve the instrument
 * and market index, assign a client id and parse it as a numeric client order index, build the
 * order info, send it, then look up the exchange order id and any error by transaction hash. When
 * an order id comes back, the order is registered locally and the cashier is notified for billing.
 * Feedbacks move through TradeState Sending, Successful or Failed and are reported through
 * ProvideTradingFeedback. The batch path sends requests group by group, keeps each sent request's
 * hash, and resolves all hashes in one call with a per-hash REST fallback.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Nethereum.ABI.EIP712;
using Nethereum.Util;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using Telegram.BotAPI.AvailableTypes;
using ExchangeName = MITEVEX.WebService.Models.ExchangeName;


namespace MITEVEX.Engine.Exchanges.Lighter
{
    public partial class LighterSWExchange : SWExchangeBase
    {
        

        #region Batch Orders
        /// <summary>
        /// Returns one feedback per input order, in input order, including orders rejected before
        /// sending. Rejected orders are reported as soon as they fail; sent orders are reported
        /// only after the post-send lookup at the end.
        /// </summary>
        protected override async Task<List<SWPlaceOrderFeedback>> PlaceBatchOrder_Internal(List<SWPlaceOrder> orders)
        {
            // Holds every feedback for the return value, while requests below only holds orders
            // that passed validation.
            var feedbacks = new List<SWPlaceOrderFeedback>();
            var requests = new List<BatchOrderSendOrderInfo>();
            // Pairs each sent request with the transaction hash the exchange returned for it; the
            // lookup and the final reporting work only from this list.
            var sentRequestsAndTxHashes = new List<(BatchOrderSendOrderInfo, string)>();

            // Prep all order info
            foreach (var order in orders)
            {
                var feedback = BuildSWPlaceOrderFeedback(order);
                feedbacks.Add(feedback);

                // An unknown symbol fails only this order; continue moves to the next one, so a
                // bad order never stops the rest of the batch.
                if (!Bob.TryGetSWInstrumentInternal(order.SymbolSW, out var swInstrument))
                {
                    feedback.TradeState = TradeState.Failed;
                    feedback.ErrorMessage = $"Could not retrieve SWInstrument from symbolSW {order.SymbolSW} on Exchange {PrivateExchange.ExchangeName}";
                    await ProvideTradingFeedback(feedback);
                    continue;
                }

                if (!_lighterBob.TryGetMarketIndexFromSymbolExchange(swInstrument.SymbolExchange, out var marketIndex))
                {
                    feedback.TradeState = TradeState.Failed;
                    feedback.ErrorMessage = $"Could not find market index for {swInstrument.SymbolExchange} on {Bob.ExchangeName}. Please send logs for this error to be fixed.";
                    await ProvideTradingFeedback(feedback);
                    continue;
                }

                // Assign Client Id
                await AssignClientIdToOrder(order, swInstrument.ExchangeInstrumentKind, feedback);

                // Lighter uses a long for ClientOrderIndex...
                if (!long.TryParse(order.ClientOrderId, out var clientOrderIndex))
                {
                    // The assigned client id must parse as a base-10 long, so an id such as "abc"
                    // fails this order here even though an id was already assigned to it.
                    feedback.TradeState = TradeState.Failed;
                    feedback.ErrorMessage = $"Attempted to assign invalid ClientOrderIndex {order.ClientOrderId} on {Bob.ExchangeName}. Please send logs for this error to be fixed.";
                    await ProvideTradingFeedback(feedback);
                    continue;
                }

                // Errors while building the order info fail just this order and keep it out of the
                // send list.
                try
                {
                    var placeOrderInfo = GetLighterPlaceOrderInfo(order, swInstrument, marketIndex.Value, clientOrderIndex);

                    if (placeOrderInfo.IntegratorFeeInHundredthsOfBps > 0)
                    {
                        // The fee is kept in hundredths of a basis point, so a value of 250 is
                        // recorded as 2.5 bps; a value of zero leaves the field untouched.
                        feedback.BuilderFeeAppliedInBps = (decimal)placeOrderInfo.IntegratorFeeInHundredthsOfBps / 100;
                    }

                    requests.Add(new BatchOrderSendOrderInfo
                    {
                        LighterPlaceOrderInfo = placeOrderInfo,
                        SWPlaceOrderFeedback = feedback,
                        SWInstrument = swInstrument
                    });
                }
                catch (Exception ex)
                {
                    feedback.TradeState = TradeState.Failed;
                    feedback.ErrorMessage = $"Encountered exception while generating LighterPlaceOrderInfo, ex.Message: {ex.Message}";
                    await ProvideTradingFeedback(feedback);
                    continue;
                }
            }

            // Every validated request is marked Sending before anything goes out, which lets the
            // catch block tell apart groups already accepted (Successful) from the failed group
            // and the unsent ones.
            requests.ForEach(x => x.SWPlaceOrderFeedback.TradeState = TradeState.Sending);

            try
            {
                // Send in batches
                foreach (var batch in requests.Batch(_maxBatchTxsPerMessage))
                {
                    // One PlaceGroupedOrders call per group, each carrying at most
                    // _maxBatchTxsPerMessage orders.
                    var txResponse =
                       await _lighterPrivateExchange.PlaceGroupedOrders(batch
                          .Select(x => x.LighterPlaceOrderInfo).ToList());

                    // Zip pairs requests and hashes by position and stops at the shorter list, so
                    // a request without a matching hash gets no entry and is skipped by both loops
                    // below.
                    sentRequestsAndTxHashes.AddRange(batch.Zip(txResponse.TxHashes));

                  
                    foreach (var swPlaceOrderFeedback in batch.Select(x => x.SWPlaceOrderFeedback))
                    {
                        // Successful here means only that the group was accepted; the lookup below
                        // may still turn it into Failed.
                        swPlaceOrderFeedback.TradeState = TradeState.Successful;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure stops all later batches. Batches sent earlier stay ExchangeConfirmed,
                // and their hashes remain in sentRequestsAndTxHashes, so they are still looked up below.
                var exchangeException = ex as ExchangeException;
                // The inner exception's message is preferred, because the outer one may only wrap
                // the real cause.
                var msg = ex.InnerException?.Message ?? ex.Message;
                var errorTasks = new List<Task>();
                // This covers the requests of the failed group and of all unsent groups, since
                // both still carry Sending.
                foreach (var item in requests)
                {
                    //Only update order feedbacks which have not already received a trade state update
                    if (item.SWPlaceOrderFeedback.TradeState == TradeState.Sending)
                    {
                        item.SWPlaceOrderFeedback.TradeState = TradeState.Failed;
                        item.SWPlaceOrderFeedback.ErrorMessage = msg;

                        if (exchangeException is not null)
                        {
                            item.SWPlaceOrderFeedback.PopulateFailedTradeFeedbackFromExchangeException(exchangeException);
                        }
                      
                        errorTasks.Add(ProvideTradingFeedback(item.SWPlaceOrderFeedback));
                    }
                }

                await Task.WhenAll(errorTasks).WithAggregatedExceptions();
            }

            // Fetch all OrderIds and Errors in one go
            var orderDataAndFeedbacks = await TryGetOrderIdsAndOrderFeedbacks(sentRequestsAndTxHashes.Select(x => x.Item2).ToList());

            // Post-processing and feedback assignment
            foreach (var (item, txHash) in sentRequestsAndTxHashes)
            {
                // If the hash is missing from the result, TryGetValue leaves the tuple at its
                // default with both parts null, which triggers the REST lookup for that hash
                // alone.
                orderDataAndFeedbacks.TryGetValue(txHash, out var response);
                if (response.Item1 == default && response.Item2 == default)
                {
                    try
                    {
                        // A failure here is only logged; the tuple stays empty and the order ends
                        // in the no-order-id warning branch.
                        response = await _lighterPrivateExchange.GetOrderIdAndOrderFeedbackRest(txHash);
                    }
                    catch (Exception e)
                    {
                        await Logger.Error(e, "PlaceBatchOrder_Internal");
                    }
                }

                var swFeedback = item.SWPlaceOrderFeedback;

                // An exchange error takes precedence over an order id, so an order carrying both
                // is marked Failed.
                if (response.Item2?.Error != null)
                {
                    swFeedback.TradeState = TradeState.Failed;
                    swFeedback.ErrorMessage = response.Item2.Error.Message;
                }
                else if (response.Item1 != null)
                {
                    swFeedback.ExchangeOrderId = response.Item1;
                    swFeedback.TradeState = TradeState.Successful;

                    var ensureOrder = new SWEnsureOrderAddedInfo
                    {
                        ExchangeOrderId = response.Item1,
                        SymbolExchange = item.SWInstrument.SymbolExchange,
                        ExchangeInstrumentKind = item.SWInstrument.ExchangeInstrumentKind
                    };
                    // The order is registered through TryFindOrder, with a callback that forwards
                    // any orders and the snapshot flag to UpdateOrders.
                    swFeedback.OrderAddedToSWExchange = await EnsureThisOrderIsAddedToSWOrders(ensureOrder, TryFindOrder,
                        async (orders, isSnapShot) => await UpdateOrders(orders, isSnapShot));
                    
                    // Only orders with an exchange order id reach the cashier; the warning branch
                    // below skips billing.
                    await _exchangeServicePackage.Cashier.NewOrderPlacementFeedback(swFeedback, item.SWInstrument);
                }
                else
                {
                    // TradeState is left as it was, so an order without an id stays Successful
                    // from the send step.
                    await Logger.Warn($"{PrivateExchange.ExchangeName} did not return an order Id for symbol: {item.SWInstrument.SymbolExchange}. This will impact billing.");
                }

                // The status is applied last, after the error and order-id branches, so whatever
                // it sets comes after their state.
                if (response.Item2?.Status != null)
                    UpdatePlaceOrderFeedbackFromStatus(swFeedback, response.Item2.Status.Value);
            }

            var feedbackTasks = new List<Task>();
            foreach (var swPlaceOrderFeedback in sentRequestsAndTxHashes.Select(x => x.Item1.SWPlaceOrderFeedback))
            {
                // Only sent orders are reported here; orders that failed validation or belonged to
                // a failed group were already reported and are not sent a second time.
                feedbackTasks.Add(ProvideTradingFeedback(swPlaceOrderFeedback));
            }

            await Task.WhenAll(feedbackTasks).WithAggregatedExceptions();

        return feedbacks;
        }
        #endregion


        #region Single Orders
        /// <summary>
        /// Follows the same validation and lookup steps as the batch path for one order, but sends
        /// it directly and resolves it with a single REST call after a fixed delay. Every return
        /// path reports the feedback once before returning it.
        /// </summary>
        protected override async Task<SWPlaceOrderFeedback> PlaceOrder_Internal(SWPlaceOrder order)
        {


            var feedback = BuildSWPlaceOrderFeedback(order);

            if (!Bob.TryGetSWInstrumentInternal(order.SymbolSW, out var swInstrument))
            {

                feedback.TradeState = TradeState.Failed;

                feedback.ErrorMessage = $"Could not retrieve SWInstrument from symbolSW {order.SymbolSW} on Exchange {PrivateExchange.ExchangeName}";

                await ProvideTradingFeedback(feedback);

                return feedback;
            }

            if (!_lighterBob.TryGetMarketIndexFromSymbolExchange(swInstrument.SymbolExchange, out var marketIndex))
            {

                feedback.TradeState = TradeState.Failed;

                feedback.ErrorMessage = $"Could not find market index for {swInstrument.SymbolExchange} on {Bob.ExchangeName}. Please send logs for this error to be fixed.";

                await ProvideTradingFeedback(feedback);

                return feedback;
            }

            await AssignClientIdToOrder(order, swInstrument.ExchangeInstrumentKind, feedback);

            // Sending is set before the index parse, and a parse failure overwrites it with
            // Failed.
            feedback.TradeState = TradeState.Sending;

            //Lighter uses a long for ClientOrderIndex...
            if (!long.TryParse(order.ClientOrderId, out var clientOrderIndex))
            {
                feedback.TradeState = TradeState.Failed;

                feedback.ErrorMessage = $"Attempted to assign invalid ClientOrderIndex {order.ClientOrderId} on {Bob.ExchangeName}. Please send logs for this error to be fixed.";

                await ProvideTradingFeedback(feedback);

                return feedback;
            }

            LighterPlaceOrderInfo placeOrderInfo;

            try
            {
                 // Assigned inside the try so that a failure returns early and the variable is
                 // always set when used after this block.
                 placeOrderInfo = GetLighterPlaceOrderInfo(order, swInstrument, marketIndex.Value, clientOrderIndex);
            }
            catch (Exception ex)
            {
                feedback.TradeState = TradeState.Failed;

                feedback.ErrorMessage = $"Encountered exception while generating LighterPlaceOrderInfo, ex.Message: {ex.Message}";

                await ProvideTradingFeedback(feedback);

                return feedback;
            }

            LighterTxResponse txResponse;
            try
            {
                txResponse =
                    await _lighterPrivateExchange.PlaceOrder(placeOrderInfo);
                // This marks only that the exchange accepted the transaction; the lookup below can
                // still switch it to Failed.
                feedback.TradeState = TradeState.Successful;
            }
            catch (Exception ex)
            {
                var exchangeException = ex as ExchangeException;
                // The inner exception's message is preferred, as in the batch path.
                var msg = ex.InnerException?.Message ?? ex.Message;
                feedback.TradeState = TradeState.Failed;
                feedback.ErrorMessage = msg;

                if (exchangeException is not null)
                {
                    feedback.PopulateFailedTradeFeedbackFromExchangeException(exchangeException);
                }

                await ProvideTradingFeedback(feedback);
                return feedback;
            }

            // Required as a small delay for results to show
            await Task.Delay(_waitForAccountTxWaitTimeMs);

            // Both start as null, so a failed or empty lookup drops through to the warning branch.
            string orderId = null;
            LighterOrderPlacementFeedback orderResponse = null;

            try
            {
                (orderId, orderResponse) = await _lighterPrivateExchange.GetOrderIdAndOrderFeedbackRest(txResponse
                    .TxHash);

            }
            catch (Exception e)
            {
              // As in the batch path, the order then falls through to the no-order-id warning.
              await Logger.Error(e, nameof(PlaceOrder_Internal));
            }
            // The error is checked first, so a response carrying both an error and an order id
            // counts as Failed.
            if (orderResponse?.Error != null)
            {
                feedback.TradeState = TradeState.Failed;

                feedback.ErrorMessage = orderResponse.Error.Message;
            }
            else if (orderId != null)
            {
                feedback.ExchangeOrderId = orderId;

                feedback.TradeState = TradeState.Successful;

                var ensureOrder = new SWEnsureOrderAddedInfo
                {
                   ExchangeOrderId = orderId,
                   SymbolExchange = swInstrument.SymbolExchange,
                   ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind

                };
                // Registers the order locally, with the same UpdateOrders callback the batch path
                // uses.
                feedback.OrderAddedToSWExchange = await EnsureThisOrderIsAddedToSWOrders(ensureOrder, TryFindOrder, async (orders, isSnapshot) => await UpdateOrders(orders, isSnapshot));
                await _exchangeServicePackage.Cashier.NewOrderPlacementFeedback(feedback, swInstrument);
            }
            else
            {
                await Logger.Warn(
                    $"{PrivateExchange.ExchangeName} did not return an order Id for symbol: {swInstrument.SymbolExchange}. This will impact billing.");
            }

            // Applied after the branches above, so the exchange status has the last word on the
            // feedback's state.
            if (orderResponse?.Status != null)
                UpdatePlaceOrderFeedbackFromStatus(feedback, orderResponse.Status.Value);

            // The single report for the success, error and no-order-id outcomes, sent only after
            // all lookups have finished.
            await ProvideTradingFeedback(feedback);

            return feedback;
        }

        #endregion

    }
}
