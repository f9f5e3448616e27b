/*
 * Cancels Lighter orders and settles what happened to sent transactions by polling per transaction
 * hash. CancelOrders checks each requested cancel against the local order map and the market-index
 * lookup. It sends the orders that pass in batches, then resolves each returned hash from the
 * private exchange's feedback lookup, falling back to a REST query. It then confirms the order is
 * cancelled locally and publishes the feedback. The same polling pattern, with the shared attempt
 * count and delay fields, finds order ids and placement feedback for placed orders, and a builder
 * turns a generic place order into Lighter's integer price and amount units.
 */
using System.Numerics;
using System.Text.Json;
using Nethereum.Util;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.HyperLiquid;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;

namespace MITEVEX.Engine.Exchanges.Lighter
{
    public partial class LighterSWExchange : SWExchangeBase
    {
        /// <summary>
        /// Returns one feedback per requested cancel, in input order. Cancels that fail a local
        /// lookup publish their feedback at once. Cancels lost to a send error publish it in the
        /// catch block. Sent cancels publish it at the end, after their hash has been resolved.
        /// </summary>
        public override async Task<List<SWTradeFeedback>> CancelOrders(
            List<SWCancelOrder> cancelOrders)
        {
            // Holds only the cancels that passed every lookup, paired with their feedback so
            // results can be written back after sending.
            List<(LighterOrderInfo, SWCancelOrderFeedback)> orderInfosAndCancelFeedbacks = new List<(LighterOrderInfo, SWCancelOrderFeedback)>();
            List<SWCancelOrderFeedback> cancelOrderFeedbacks = new List<SWCancelOrderFeedback>();
            foreach (SWCancelOrder cancelOrder in cancelOrders)
            {
                SWCancelOrderFeedback cancelFeedback = BuildSWCancelOrderFeedback(cancelOrder);
                cancelOrderFeedbacks.Add(cancelFeedback);
                // Unknown order ids fail at once; nothing is sent for them.
                if (!_orders.TryGetValue(cancelOrder.OrderId, out var sWOrder))
                {
                    cancelFeedback.TradeState = TradeState.Failed;
                    cancelFeedback.ErrorMessage =
                        $"Order not available in Sandwich on Exchange {Key.ExchangeName}.";
                    await ProvideTradingFeedback(cancelFeedback);
                    continue;
                }
                cancelFeedback.SetSWOrder(sWOrder.GetDTO());
                // Lighter addresses orders by market index, so a symbol with no known index cannot
                // be cancelled.
                if (!_lighterBob.TryGetMarketIndexFromSymbolExchange(sWOrder.SymbolExchange, out int? marketIndex))
                {
                    cancelFeedback.TradeState = TradeState.Failed;
                    cancelFeedback.ErrorMessage = $"Could not find market index for {sWOrder.SymbolExchange} on {Bob.ExchangeName}. Please send logs for this error to be fixed.";
                    await ProvideTradingFeedback(cancelFeedback);
                    continue;
                }
                // The stored order id must parse as a long because it is sent as the exchange's
                // order index.
                if (!long.TryParse(sWOrder.Id, out var orderIndex))
                {
                    cancelFeedback.TradeState = TradeState.Failed;
                    cancelFeedback.ErrorMessage = $"Could not convert order id {sWOrder.Id} to OrderIndex on Exchange {Key.ExchangeName}.";
                    await ProvideTradingFeedback(cancelFeedback);
                    continue;
                }
                LighterOrderInfo lighterOrderInfo = new LighterOrderInfo()
                {
                    MarketIndex = marketIndex.Value,
                    OrderIndex = orderIndex
                };
                orderInfosAndCancelFeedbacks.Add((lighterOrderInfo, cancelFeedback));
            }
            // All orders that passed the lookups can be marked as Valid as no subsequent operation has been made on them.
            orderInfosAndCancelFeedbacks
                .ForEach(x => x.Item2.TradeState = TradeState.Successful);
            // Tracks only cancels whose batch was actually sent. Zip pairs feedbacks with hashes
            // by position and stops at the shorter sequence.
            List<(SWCancelOrderFeedback cancelOrderFeedback, string txHash)> sentCancelFeedbacksAndTxHashs = new List<(SWCancelOrderFeedback, string)>();
            try
            {
                // Each batch is at most _maxBatchTxsPerMessage cancels and goes out in one
                // CancelGroupedOrders call.
                foreach (var batch in orderInfosAndCancelFeedbacks
                    .Batch(_maxBatchTxsPerMessage))
                {
                    LighterBatchTxResponse cancelTxs = await _lighterPrivateExchange.CancelGroupedOrders(batch.Select(x => x.Item1).ToList());
                    sentCancelFeedbacksAndTxHashs.AddRange(batch.Select(x => x.Item2).Zip(cancelTxs.TxHashes));
                    // Moving sent feedbacks to Sending separates them from the ones still marked
                    // Successful. The catch block fails only the Successful ones. For example,
                    // with five valid cancels and a batch size of two, an error on the second
                    // batch leaves two at Sending and fails the other three.
                    foreach (var feedback in batch.Select(x => x.Item2))
                        feedback.TradeState = TradeState.Sending;
                }
            }
            catch (Exception ex)
            {
                ExchangeException? exchangeEx = ex as ExchangeException;
                // The inner exception's message is preferred when there is one, and the same text
                // goes to every unsent cancel.
                string errMsg = ex.InnerException?.Message ?? ex.Message;
                List<Task> provideFeedbackTasks = new List<Task>();
                foreach (var feedback in cancelOrderFeedbacks)
                {
                    if (feedback.TradeState == TradeState.Successful)
                    {
                        feedback.TradeState = TradeState.Failed;
                        feedback.ErrorMessage = errMsg;
                        if (exchangeEx != null)
                            feedback.PopulateFailedTradeFeedbackFromExchangeException(exchangeEx);
                        provideFeedbackTasks.Add(ProvideTradingFeedback(feedback));
                    }
                }
                // Only the unsent cancels are published here. Sent ones still flow into the hash
                // resolution below.
                await Task.WhenAll(provideFeedbackTasks).WithAggregatedExceptions();
            }
            // Polls all sent hashes concurrently. A hash maps to null when polling timed out, and
            // it is absent when its lookup threw.
            var errorMessagesByTxHash = await TryGetCancelOrdersErrorMessages(sentCancelFeedbacksAndTxHashs.Select(x => x.txHash).ToList());
            foreach (var sentCancelFeedbackAndTxHash in sentCancelFeedbacksAndTxHashs)
            {
                // A missing key leaves errorMessage null, the same as a timeout, so both fall
                // through to the REST query.
                errorMessagesByTxHash.TryGetValue(sentCancelFeedbackAndTxHash.txHash, out string? errorMessage);
                if (errorMessage == null)
                {
                    try
                    {
                        errorMessage = await _lighterPrivateExchange.GetCancelOrderErrorRest(sentCancelFeedbackAndTxHash.txHash);
                    }
                    catch (Exception ex)
                    {
                        // A failed REST query is only logged. errorMessage stays null and the
                        // feedback keeps the Sending state.
                        await Logger.Error(ex);
                    }
                }   
                if (errorMessage != null)
                {
                    // An empty string means the exchange reported no error, so the cancel
                    // succeeded. Any other text is the rejection reason.
                    if (errorMessage == string.Empty)
                    {
                        sentCancelFeedbackAndTxHash.cancelOrderFeedback.TradeState = TradeState.Successful;
                    }
                    else
                    {
                        sentCancelFeedbackAndTxHash.cancelOrderFeedback.TradeState = TradeState.Failed;
                        sentCancelFeedbackAndTxHash.cancelOrderFeedback.ErrorMessage = errorMessage;
                    }
                }
                // Built whatever the outcome above, so the local cancelled-state check runs for
                // every sent cancel.
                var info = new SWEnsureOrderAddedInfo
                {
                    ExchangeOrderId = sentCancelFeedbackAndTxHash.cancelOrderFeedback.ExchangeOrderId,
                    SymbolExchange = sentCancelFeedbackAndTxHash.cancelOrderFeedback.SWOrder!.SymbolExchange,
                    ExchangeInstrumentKind = sentCancelFeedbackAndTxHash.cancelOrderFeedback.SWOrder!.ExchangeInstrumentKind
                };
                // Records whether the order now shows as cancelled locally, using TryFindOrder and
                // UpdateOrders to look it up and refresh it.
                sentCancelFeedbackAndTxHash.cancelOrderFeedback.OrderStateIsCancelledInSWExchange =
                    await EnsureThisOrderIsCancelled(info, TryFindOrder, UpdateOrders);
            }
            // Feedback for every sent cancel is published together, after all hashes have been
            // resolved.
            List<Task> tasks = new List<Task>();
            foreach (var x in sentCancelFeedbacksAndTxHashs.Select(x => x.Item1))
            {
                tasks.Add(ProvideTradingFeedback(x));
            }
            await Task.WhenAll(tasks).WithAggregatedExceptions();
            // Includes the early failures, the send failures and the sent cancels alike.
            return cancelOrderFeedbacks.ToList<SWTradeFeedback>();
        }

        /// <summary>
        /// Asks the private exchange for the cancel result up to _waitForAccountTxAttemps times,
        /// waiting _waitForAccountTxWaitTimeMs after each miss. It returns the first non-null
        /// result, or null after the last attempt.
        /// </summary>
        private async Task<string?> TryGetCancelOrderErrorMessage(string hash)
        {
            for (int i = 0; i < _waitForAccountTxAttemps; i++)
            {
                var res = _lighterPrivateExchange.TryGetCancelOrderFeedback(hash);
                if (res != null)
                    return res;
                await Task.Delay(_waitForAccountTxWaitTimeMs);
            }
            return null;
        }

        /// <summary>
        /// Starts one polling task per hash and waits for them all. Each task catches and logs its
        /// own exception, so one bad hash leaves only its key missing.
        /// </summary>
        private async Task<SWConcDictionary<string, string?>> TryGetCancelOrdersErrorMessages(List<string> hashes)
        {
            // A concurrent dictionary, because the polling tasks write to it in parallel.
            SWConcDictionary<string, string?> hashesToFeedback = new SWConcDictionary<string, string?>();
            Func<string, Task> action = async x =>
            {
                try
                {
                    string? feedback = await TryGetCancelOrderErrorMessage(x);
                    hashesToFeedback[x] = feedback;
                }
                catch (Exception ex)
                {
                    await Logger.Error(ex);
                }
            };
            List<Task> tasks = new List<Task>();
            foreach (var hash in hashes)
            {
                tasks.Add(action(hash));
            }
            await Task.WhenAll(tasks).WithAggregatedExceptions();
            return hashesToFeedback;
        }

        /// <summary>
        /// Converts prices and quantities into integer step counts by dividing by the instrument's
        /// step size. For example, a limit price of 2500.5 with step 0.1 becomes 25005. A quantity
        /// of -3 with step 0.01 becomes BaseAmount 300 with IsAsk true.
        /// </summary>
        private LighterPlaceOrderInfo GetLighterPlaceOrderInfo(SWPlaceOrder order, SWInstrument swInstrument,
            int marketIndex, long clientOrderIndex)
        {
            // A zero step size would make the division fail, so it throws. A null step size passes
            // this check and divides by 1.
            if (swInstrument.QuantityStepSize == 0)
                throw new Exception($"Invalid quantity step size {swInstrument.QuantityStepSize} on Exchange {PrivateExchange.ExchangeName} for SWPlaceLimitOrder.");
            LighterPlaceOrderInfo ret = new LighterPlaceOrderInfo();
            ret.MarketIndex = marketIndex;
            if (order is SWPlaceLimitOrder limitOrder)
            {
                if (swInstrument.PriceStepSize == 0)
                    throw new Exception($"Invalid price step size {swInstrument.PriceStepSize} on Exchange {PrivateExchange.ExchangeName} for SWPlaceLimitOrder.");
                ret.OrderType = (int)LighterOrderType.Limit;
                ret.TimeInForce = limitOrder.TimeInForce switch
                {
                    TimeInForce.IOC => (int)LighterTIF.ImmediateOrCancel,
                    TimeInForce.GTC => (int)LighterTIF.GoodTillTime,
                    _ =>
                        throw new Exception($"Unexpected TimeInForce {limitOrder.TimeInForce} on Exchange {PrivateExchange.ExchangeName} for SWPlaceLimitOrder.")
                };
                // PostOnly replaces the mapped time in force, so a post-only IOC order is sent as
                // ForcePostOnly.
                if (limitOrder.PostOnly)
                    ret.TimeInForce = (int)LighterTIF.ForcePostOnly;
                // The expiry follows the final time in force, so post-only orders get the 28-day
                // expiry.
                if (ret.TimeInForce == (int)LighterTIF.ImmediateOrCancel)
                    ret.OrderExpiry = (long)LighterOrderExpiry.DefaultIocExpiry;
                else
                    ret.OrderExpiry = (long)LighterOrderExpiry.Default28DayOrderExpiry;
                // The cast to int truncates any remainder below one price step.
                ret.Price = (int)(limitOrder.Price / (swInstrument.PriceStepSize ?? 1));
            }
            else if (order is SWPlaceMarketOrder marketOrder)
            {
                ret.OrderType = (int)LighterOrderType.Market;
                ret.TimeInForce = (int)LighterTIF.ImmediateOrCancel;
                ret.OrderExpiry = (long)LighterOrderExpiry.DefaultIocExpiry;
                // Market orders carry an extreme price, int.MaxValue for a buy and one step unit
                // for a sell, so the price never bounds a buy and a sell accepts any price down to
                // one unit.
                if (marketOrder.BuySell == BuySell.Buy)
                    ret.Price = int.MaxValue;
                else
                    ret.Price = 1;
            }
            else
            {
                throw new Exception($"Unexpected order type for Exchange {Bob.ExchangeName}. Currently supported order types: Market, Limit.");
            }
            // Integrator fields are set only when an approved integrator exists, the billing
            // policy does not prefer credit billing, and it does not zero-rate this order's
            // creation source.
            if (_lighterPrivateExchange.HasApprovedIntegrator && !_exchangeServicePackage.EngineSideBillingPolicy.PreferCreditBilling 
                && !_exchangeServicePackage.EngineSideBillingPolicy.ShouldZeroRateOrder(order.OrderCreationSource))
            {

                ret.IntegratorAccountIndex = LighterPrivateExchange.IntegratorAccountIndex;
                ret.IntegratorFeeInHundredthsOfBps = GetIntegratorFeeInHundredthsOfBps();
            }
            ret.ClientOrderIndex = clientOrderIndex;
            // The absolute quantity sets the size, and its sign alone sets the side.
            ret.BaseAmount = (long)(Math.Abs(order.Quantity) / (swInstrument.QuantityStepSize ?? 1));
            // A negative quantity means a sell, which is sent as an ask.
            ret.IsAsk = order.Quantity < 0;
            ret.ReduceOnly = order.ReduceOnly;
            return ret;
        }
        /// <summary>
        /// Maps status codes 5 to 11 to failure messages. Any other status leaves the feedback's
        /// state and message unchanged.
        /// </summary>
        private void UpdatePlaceOrderFeedbackFromStatus(SWPlaceOrderFeedback tf, short status)
        {
            switch (status)
            {
                case 5:
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = $"Order cancelled by exchange due to order being post only.";
                    break;
                case 6:
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = $"Order cancelled by exchange due to order being reduce only.";
                    break;
                case 7:
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = $"Order cancelled by exchange due to position not being allowed.";
                    break;
                case 8:
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = $"Order cancelled by exchange due to insufficient margin.";
                    break;
                case 9:
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = $"Order cancelled by exchange due to too much slippage.";
                    break;
                case 10:
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = $"Order cancelled by exchange due lack of liquidity.";
                    break;
                case 11:
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = $"Order cancelled by exchange to prevent self trade.";
                    break;
            }
        }

        /// <summary>
        /// Polls until either an order id or placement feedback is present, returning the pair as
        /// found. After _waitForAccountTxAttemps misses it returns both as null.
        /// </summary>
        private async Task<(string?, LighterOrderPlacementFeedback?)> TryGetOrderIdAndOrderFeedback(string txHash)
        {
            for (int retries = 0; retries < _waitForAccountTxAttemps; retries++)
            {
                var websocketFeedback = _lighterPrivateExchange.TryGetPlaceOrderFeedback(txHash);
                string? orderId = websocketFeedback.orderId;
                LighterOrderPlacementFeedback? lighterOrderFeedback = websocketFeedback.placeOrderFeedback;
                if (orderId != null || lighterOrderFeedback != null)
                    return (orderId, lighterOrderFeedback);
                await Task.Delay(_waitForAccountTxWaitTimeMs);
            }
            return (null, null);
        }

        /// <summary>
        /// Polls every hash concurrently and stores each pair by hash. Unlike the cancel lookup,
        /// there is no catch inside each task, so an exception from one poll is not logged and
        /// skipped here.
        /// </summary>
        private async Task<SWConcDictionary<string, (string?, LighterOrderPlacementFeedback?)>> TryGetOrderIdsAndOrderFeedbacks(List<string> hashes)
        {
            SWConcDictionary<string, (string?, LighterOrderPlacementFeedback?)> hashesToFeedback = new SWConcDictionary<string, (string?, LighterOrderPlacementFeedback?)>();
            Func<string, Task> action = async x =>
            {
                var feedback = await TryGetOrderIdAndOrderFeedback(x);
                hashesToFeedback[x] = feedback;
            };
            List<Task> tasks = new List<Task>();
            foreach (var hash in hashes)
            {
                tasks.Add(action(hash));
            }
            await Task.WhenAll(tasks).WithAggregatedExceptions();
            return hashesToFeedback;
        }
    }
}
