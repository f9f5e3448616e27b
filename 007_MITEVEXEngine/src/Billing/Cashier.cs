/*
 * Bills completed trades by tracking each placed order from its first feedback to its final
 * settlement with the web service. Successful or failed placement feedback is buffered, turned
 * into a BillingNewOrder and held in a set. A self-rearming timer posts that set every five
 * seconds and then records the orders as inserted. Order notifications from the funnel trigger
 * UpdateOrders, which prices each inactive, inserted and not yet completed order in USD credits,
 * posts the batch, and sorts each per-order result into done, retried or counted toward giving up.
 * Credit balance, billing policy override and minimum amount due are refreshed from the web
 * service and passed to subscribers through buffers.
 */
using System.Collections.Concurrent;
using ConcurrentCollections;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using Telegram.BotAPI;
using MITEVEX.Engine.Services;

namespace MITEVEX.Engine.Billing
{
	public class Cashier : IBillingCashier
	{
		#region Fields
		/// <summary>
		/// This is the only condition of the loop in ContinuousMinAmountDueTimer, so as a constant
		/// true it keeps that loop running for the object's lifetime.
		/// </summary>
		private const bool _enabled = true;
		/// <summary>
		/// Traced through HandleOrderNotUpdated, the counter is 1 after the first false result and
		/// reaches 8 on the eighth, so the order is given up on at its ninth false result.
		/// </summary>
		private const int _failedOrderUpdateThreshold = 8; // Order must fail to update this many times before giving up on it
		/// <summary>
		/// Traced through HandleOrderNotInBackend, the counter reaches 3 on the third null result,
		/// so the order is given up on at its fourth.
		/// </summary>
		private const int _missingOrderUpdateThreshold = 3; // If backend returns account missing an order won't process until this threshold is met
		private readonly SWBuffer<EmptyBufferType> _availableCreditsChangedBuffer;
		private readonly SWBuffer<MinimumAmountDueUSDCheckEventArgs> _minimumAmountDueUSDCheckBuffer;
		/// <summary>
		/// This is a one-shot timer. It is armed for 5000 ms with no period, and each tick re-arms
		/// it in its finally block, so two ticks never run at once.
		/// </summary>
		private readonly Timer _bulkSendNewOrdersTimer;
		private readonly SWBuffer<EmptyBufferType> _ordersToSendForCompletionBuffer;
		private readonly SWBuffer<NewOrderPlacementBufferParameter> _newOrderPlacementBuffer;
		private readonly SWFunnel _sWFunnel;
		private readonly CredentialsManager _credentialsManager;
		private readonly SW_WebService _webService;
		private readonly ITheCurrencyConverter _theCurrencyConverter;
		private readonly ILogger _logger;
		/// <summary>
		/// Delegates are compared by reference, so unsubscribing needs the same delegate instance
		/// that was subscribed.
		/// </summary>
		private readonly ConcurrentHashSet<Func<EmptyBufferType, Task>> _availableCreditsChangedSubscribers = [];
		private readonly ConcurrentHashSet<Func<Task>> _minimumAmountDueUSDCheckSubscribers = [];
		/// <summary>
		/// These are new orders waiting for the next timer tick. A tick takes a snapshot of the set
		/// and removes only the items in that snapshot.
		/// </summary>
		private readonly ConcurrentHashSet<BillingNewOrder> _ordersToSendInBulk = [];

        /// <summary>
        /// orderId -> billingOrder
        /// </summary>
        private readonly SWConcDictionary<string, BillingOrderBase> _ordersSentForInsertion = new();
        /// <summary>
        /// UpdateOrders skips any ID in this map, so an order lands here once, either when the
        /// backend confirms it or when its retries run out. Its count is also reported in the
        /// stats.
        /// </summary>
        private readonly Dictionary<string, CompletedOrder> _ordersAlreadySentForCompletion = []; // SWOrderCashierUniqueID -> Order
        /// <summary>
        /// Holds orders whose completion the backend answered with false, together with how many
        /// times that happened.
        /// </summary>
        private readonly Dictionary<string, (CompletedOrder Order, int FailedUpdateTries)> _failedOrderUpdates = [];
        /// <summary>
        /// Holds orders whose completion the backend answered with null, together with how many
        /// times that happened.
        /// </summary>
        private readonly Dictionary<string, (CompletedOrder Order, int FailedUpdateTries)> _missingOrderUpdates = [];
        /// <summary>
        /// Holds the durations of recent bulk-send ticks, capped at 50 entries, which
        /// GetCashierStats averages.
        /// </summary>
        protected ConcurrentQueue<double> MillisecondsBulkOrderSendTimerTickRuntimes = new ConcurrentQueue<double>();
        /// <summary>
        /// Ten tenths make one basis point, which is 0.01% of the billed value.
        /// </summary>
        public int BpsToChargeInTenthsOfBps => 10; // 10 tenths of a basis point
        public decimal? MinimumAmountDueUSD { get; private set; }
        /// <summary>
        /// This is null until the first successful refresh and is reset to null whenever a new user
        /// signs in.
        /// </summary>
        public long? CurrentCreditBalance { get; private set; }
        public int? OverrideBillingPolicyId { get; private set; }
        #endregion
        #region Constructor
        public Cashier(SWFunnel sWFunnel, SW_WebService webService, IBufferManager bufferManager, ITheCurrencyConverter theCurrencyConverter,
            EngineSideBillingPolicy billingPolicy, CredentialsManager credentialsManager, ILogger logger)
        {
            _sWFunnel = sWFunnel;
            _credentialsManager = credentialsManager;
            _webService = webService;
            _theCurrencyConverter = theCurrencyConverter;
            _logger = logger;
            // Setup is called here before any credits are known and again in the startup task once
            // the web service answers.
            billingPolicy.Setup(this);
            // The buffer payload is empty, so only the fact of a trigger matters and UpdateOrders
            // re-reads every order from the funnel each time it runs.
            _ordersToSendForCompletionBuffer = bufferManager.CreateLastItemBuffer<EmptyBufferType>(UpdateOrders, 5000, "Cashier|ToSendForCompletion");
            // The all-items buffer hands each placement feedback to
            // NewOrderPlacementFeedbackBufferAction on its own.
            _newOrderPlacementBuffer = bufferManager.CreateAllItemsBuffer<NewOrderPlacementBufferParameter>(NewOrderPlacementFeedbackBufferAction, "Cashier|NewOrderPlacement");
            _availableCreditsChangedBuffer = bufferManager.CreateLastItemBuffer<EmptyBufferType>(PassAlongAvailableCreditsChanged, 0, "Cashier|AvailableCreditsChanged");
            _minimumAmountDueUSDCheckBuffer = bufferManager.CreateAllItemsBuffer<MinimumAmountDueUSDCheckEventArgs>(PassAlongMinimumAmountDueUSDCheck, "Cashier|MinimumAmountDueUSDCheck");
            _bulkSendNewOrdersTimer = new Timer(BulkSendNewOrdersTimer_Tick);


            // The previous user's balance and override are cleared so they are not shown for the
            // new user. Nothing is cleared on sign-out, because the handler acts only when
            // SignedInUser is not null.
            _credentialsManager.OnSignedInUserChanged += (sender, args) =>
            {
                if (_credentialsManager.SignedInUser is not null)
                {
                    CurrentCreditBalance = null;
                    OverrideBillingPolicyId = null;
                    // This is fire-and-forget. RefreshCreditsAndBillingPolicy catches its own
                    // exceptions, so the ignored task does not fault.
                    Task.Run(async () => await RefreshCreditsAndBillingPolicy()); // no need to await
                }
            };

            // The order notification payload is ignored. It only triggers the completion buffer.
            _sWFunnel.SubscribeToOrders(SWSubscribeType.Subscribe, Instance_OnOrders);

            // Startup runs in the background so the constructor returns at once.
            Task.Run(async () =>
            {
                try
                {
                    // Polls every 500 ms, because orders cannot be billed until UserId is
                    // available from the signed-in user.
                    while (_credentialsManager.SignedInUser is null)
                    {
                        await Task.Delay(500);
                    }

                    // The first tick comes five seconds after sign-in, and every later tick is
                    // re-armed by the previous one.
                    _bulkSendNewOrdersTimer.Change(5000, Timeout.Infinite); // That will repeat forever

                    await RefreshCreditsAndBillingPolicy(); // Sets billing coefficient to last known value in case the below operation fails
                    // This second credit query is used only to decide whether Setup runs again.
                    var availableCredits = await webService.GetAvailableCredits();


                    // Guarantee that billing policy gets set if RefreshCreditsAndBillingPolicy did not get it
                    if (availableCredits is not null)
                    {
                        billingPolicy.Setup(this);
                    }

                    // The loop calls UpdateMinAmountDue at once and then every six hours.
                    ContinuousMinAmountDueTimer();

                    _logger.Debug("The cashier is ready to handle orders");
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, ".ctor");
                }
            });

        }
        #endregion
        #region Private logic
        private async Task RefreshCreditsAndBillingPolicy()
        {
            try
            {
                var availableCredits = await _webService.GetAvailableCredits();
                if (availableCredits is not null)
                {
                    // This is a lifted comparison on nullable longs, so it is false when the
                    // stored balance is still null. It is true only when the balance rises, for
                    // example 100 to 150, but not 150 to 100.
                    var shouldUpdateMinAmountDue = CurrentCreditBalance < availableCredits.CurrentCreditBalance;
                    CurrentCreditBalance = availableCredits.CurrentCreditBalance;
                    OverrideBillingPolicyId = availableCredits.OverrideBillingPolicyId;
                    // The block flag from the backend is handed to the credentials manager on
                    // every successful refresh.
                    await _credentialsManager.UpdateBillingAccountBlockStatus(availableCredits.IsBlocked);
                    // Subscribers are notified through the buffer, so a slow subscriber does not
                    // hold up this refresh.
                    await _availableCreditsChangedBuffer.Enqueue(EmptyBufferType.Empty);
                    if (shouldUpdateMinAmountDue)
                    {
                        await UpdateMinAmountDue();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers such as UpdateOrders go on after a
                // failed refresh.
                _logger.Error(ex, nameof(RefreshCreditsAndBillingPolicy));
            }
        }
        private async Task Instance_OnOrders(SWOrderNotification orders)
        {
            try
            {
                await _ordersToSendForCompletionBuffer.Enqueue(EmptyBufferType.Empty);
            }
            catch (Exception ex)
            {
                // A failing UI log must not escape, because this handler is called by the funnel.
                try
                {
                    await _logger.Error_UI(ex, nameof(Instance_OnOrders));
                }
                catch (Exception)
                {
                    // Don't let a logging failure propagate
                }
            }
        }
        /// <summary>
        /// Runs when the completion buffer fires, which happens on order notifications and after
        /// every bulk-send tick.
        /// </summary>
        private async Task UpdateOrders(EmptyBufferType empty)
        {
            try
            {
                var ordersToSendForCompletion = new Dictionary<string, CompletedOrder>();
                // Flattens every order notification the funnel still holds. The same order can
                // appear more than once, and the checks below and the map keep it to one entry per
                // run.
                var orders = _sWFunnel.GetOrders().SelectMany(o => o.AddedOrUpdated).ToList();
                foreach (var order in orders)
                {
                    var id = GetSWOrderCashierUniqueID(order);
                    // An order qualifies only once it is inactive, has been posted by a bulk-send
                    // tick, and is not yet settled. An order placed but not yet inserted is picked
                    // up by a later run.
                    if (!order.IsActive
                        && _ordersSentForInsertion.ContainsKey(id)
                        && !_ordersAlreadySentForCompletion.ContainsKey(id))
                    {
                        // When quantity is counted in the quote currency, the filled quantity
                        // already is the quote amount. This writes into the order object the
                        // funnel returned.
                        if (order.FilledQuantityQuote is null && order.QuantityExchangeUnit == order.QuoteCurrency)
                        {
                            order.FilledQuantityQuote = order.FilledQuantity;
                        }

                        // This only warns. The order is still billed with a quote amount of 0.
                        if (order.FilledQuantity is not null && order.FilledQuantity != 0 &&
                            order.FilledQuantityQuote is null or 0)
                        {
                            await _logger.LogWarningMessageOnce($"The FilledQuantity has a value but the FilledQuantityQuote does not on {order.ExchangeName}, for {order.ExchangeInstrumentKind} with QuoteCurrency {order.QuoteCurrency}");
                        }
                        
                        var filledQuantityQuote = order.FilledQuantityQuote ?? 0;
                        // Converts the filled quote amount to USD for the order's exchange and
                        // site. The converter's rate is stored with the order.
                        var convertedCurrency = await _theCurrencyConverter.ConvertCurrency(order.QuoteCurrency, "USD", filledQuantityQuote, order.ExchangeName, order.ExchangeSite);
                        var exchangeRate = convertedCurrency.ExchangeRate;
                        var dollarValue = convertedCurrency.ReturnedValue;

                        // Credits takes the USD value cast to long, which truncates toward zero:
                        // 12.9 becomes 12 and -3.7 becomes -3. Credits stays null when the
                        // conversion gave no value.
                        var completedOrder = new CompletedOrder
                        {
                            ExchangeName = order.ExchangeName,
                            ExchangeInstrumentKind = order.ExchangeInstrumentKind,
                            Site = order.ExchangeSite,
                            // Using the orderId as it's important we get the fills right!
                            ExchangeOrderId = order.Id,
                            SWOrderCashierUniqueID = GetSWOrderCashierUniqueID(order),
                            DateCompleted = SWDateTime.UTCNow,
                            OrderHadFills = order.FilledQuantity > 0,
                            Credits = dollarValue is null ? null : (long)dollarValue,
                            ConversionRate = exchangeRate,
                        };

                        // Negative values are made positive, so -3 becomes 3 credits.
                        if (completedOrder.Credits is not null)
                        {
                            completedOrder.Credits = Math.Abs((long)completedOrder.Credits);
                        }

                        // A value between 0 and 1 dollar truncates to 0 credits, so the exact
                        // amount is kept as text: 0.45 gives Credits 0 and "Notional value $0.45".
                        // A value of -0.45 also gives 0 but gets no text, because the check is dv
                        // > 0.
                        if (completedOrder.Credits == 0 && dollarValue is not null)
                        {
                            var dv = dollarValue ?? 0;
                            if (dv > 0 && dv < 1)
                            {
                                completedOrder.AdditionalInfo = $"Notional value ${dollarValue}";
                            }
                        }

                        // The key equals completedOrder.SWOrderCashierUniqueID, so the first copy
                        // of a repeated order wins.
                        if (!ordersToSendForCompletion.ContainsKey(id))
                        {
                            ordersToSendForCompletion.Add(completedOrder.SWOrderCashierUniqueID, completedOrder);
                        }
                    }
                }

                var hasUpdatedAvailableCredits = false;

                if (ordersToSendForCompletion.Count > 0)
                {
                    var result = await _webService.ProcessCompletedOrders([.. ordersToSendForCompletion.Values]);
                    // Nothing was recorded as settled, so the next run rebuilds this whole batch.
                    // The early return also skips the credit refresh below.
                    if (result is null)
                    {
                        await _logger.LogWarningMessageOnce($"There was an error updating the orders in the database. It will retry next time. Did not get response from webservice");
                        return; // We wanna retry all of these as it failed
                    }

                    // Each key maps to a tri-state result: true means settled, false means counted
                    // toward the limit of 8, and null means counted toward the limit of 3. An
                    // order with no result is only warned about and is retried on the next run.
                    foreach (var item in ordersToSendForCompletion)
                    {
                        var updateResult = result.Results.TryGetValue(item.Key, out var processed);
                        if (updateResult)
                        {
                            //If update succeeded the order has been registered in backend. If it returned false there was a problem, and nothing happened
                            if (processed == true)
                            {
                                _ordersAlreadySentForCompletion.TryAdd(item.Key, item.Value);
                            }
                            else if (processed == false) // Backend returned the order was not updated
                            {
                                await HandleOrderNotUpdated(item);
                            }
                            else if (processed is null) // The backend does not know the user, so we want to wait a while to retry
                            {
                                await HandleOrderNotInBackend(item);
                            }
                        }
                        else
                        {
                            await _logger.LogWarningMessageOnce($"An order was sent for completion but was not part of the response. This should never have happened");
                        }
                    }

                    // When the response reports credit details, the balance is re-read from the
                    // web service rather than taken from the response.
                    if (result.CurrentCreditDetails is not null)
                    {
                        await RefreshCreditsAndBillingPolicy(); // Trying this to see whether it updates the user interface correctly
                        hasUpdatedAvailableCredits = true;
                    }
                }

                // The balance is refreshed on every run that gets this far, even with no orders to
                // send.
                if (!hasUpdatedAvailableCredits) // If `result.CurrentCreditDetails` is not null, then there's no need to run this
                {
                    await RefreshCreditsAndBillingPolicy(); // Keep the available credits up to date
                }
            }
            catch (Exception ex)
            {
                await _logger.LogErrorMessageOnce("Failed to update orders for payment. " + ex.Message, nameof(UpdateOrders));
            }
        }
        /// <summary>
        /// This is async void because Timer needs a void callback. The bare outer catch keeps any
        /// exception from escaping onto the thread pool, where it would typically end the process.
        /// </summary>
        private async void BulkSendNewOrdersTimer_Tick(object? state)
        {
            try
            {
                var start = SWDateTime.UTCNow;
                try
                {
                    var newOrdersToLog = new List<BillingNewOrder>();
                    try
                    {
                        // Only the snapshotted items are removed, so orders added during this tick
                        // stay in the set for the next one.
                        newOrdersToLog = [.. _ordersToSendInBulk];
                        foreach (var item in newOrdersToLog)
                        {
                            _ordersToSendInBulk.TryRemove(item);
                        }
                    }
                    catch (Exception ex)
                    {
                        await _logger.Error("Failed to send bulk orders. " + ex.Message, nameof(BulkSendNewOrdersTimer_Tick));
                    }

                    if (newOrdersToLog.Count > 0)
                    {
                        // If this post throws, the catch skips the insertion and the enqueue
                        // below. The snapshot has already been taken out of the set by then.
                        await _webService.LogNewOrders(newOrdersToLog);
                    }

                    foreach (var n in newOrdersToLog)
                    {
                        // Only orders in this map are eligible for completion in UpdateOrders. The
                        // keys match the IDs UpdateOrders builds from funnel orders.
                        _ordersSentForInsertion.TryAdd(n.SWOrderCashierUniqueID, n);
                    }

                    // Runs the completion check at once, so orders that finished before insertion
                    // are not left waiting for the next notification.
                    await _ordersToSendForCompletionBuffer.Enqueue(EmptyBufferType.Empty); // Check if any inserted ordersToSendForCompletion is ready to be sent for completion as well

                }
                catch (Exception ex)
                {
                    await _logger.Error("Failed to send bulk orders. " + ex.Message, nameof(BulkSendNewOrdersTimer_Tick));
                }
                finally // Run it no matter if it fails or succeeds
                {
                    // Re-arming after the work is done makes the real interval five seconds plus
                    // the tick's runtime.
                    _bulkSendNewOrdersTimer.Change(5000, Timeout.Infinite); // That will repeat forever
                }

                // The measured time includes the web service post and the enqueue.
                var bulkTimerTickDuration = SWDateTime.UTCNow - start;
                var durationInMilleconds = bulkTimerTickDuration.TotalMilliseconds;
                MillisecondsBulkOrderSendTimerTickRuntimes.Enqueue(durationInMilleconds);

                // Trims the queue to the 50 most recent durations.
                while (MillisecondsBulkOrderSendTimerTickRuntimes.Count > 50)
                {
                    if (MillisecondsBulkOrderSendTimerTickRuntimes.TryDequeue(out _))
                    {
                        // Ignore
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Returns the enqueue task. The work itself happens later in
        /// NewOrderPlacementFeedbackBufferAction.
        /// </summary>
        public Task NewOrderPlacementFeedback(SWPlaceOrderFeedback orderFeedback, SWInstrument instrument)
        {
            return _newOrderPlacementBuffer.Enqueue(new(orderFeedback, instrument));
        }
        private async Task NewOrderPlacementFeedbackBufferAction(NewOrderPlacementBufferParameter newOrderPlacementBufferParameter)
        {
            try
            {
                // The signed-in user supplies UserId, so feedback that arrives before sign-in is
                // dropped, not deferred.
                if (_credentialsManager.SignedInUser is null)
                {
                    await _logger.LogWarningMessageOnce($"User not logged in yet. Can't log order.");
                    return;
                }

                // Only final states are billed. Feedback in any other state is ignored without a
                // log.
                if (newOrderPlacementBufferParameter.OrderFeedback.TradeState != TradeState.Failed &&
                    newOrderPlacementBufferParameter.OrderFeedback.TradeState != TradeState.Successful)
                {
                    return;
                }

                // Without an exchange order ID the order cannot be matched later, so it is
                // skipped. This also means the helper's empty-string path is never reached from
                // here.
                if (string.IsNullOrWhiteSpace(newOrderPlacementBufferParameter.OrderFeedback.ExchangeOrderId))
                {
                    await _logger.LogWarningMessageOnce($"No exchange orderId populated for {newOrderPlacementBufferParameter.Instrument.SymbolSW} coming from exchange: {newOrderPlacementBufferParameter.Instrument.ExchangeName}. Order not logged");
                    return;
                }

                // Orders that are neither limit nor market are billed as Unknown.
                var orderType = OrderTypeForBilling.Unknown;
                if (newOrderPlacementBufferParameter.OrderFeedback.PlaceOrder is SWPlaceLimitOrder)
                {
                    orderType = OrderTypeForBilling.Limit;
                }
                else if (newOrderPlacementBufferParameter.OrderFeedback.PlaceOrder is SWPlaceMarketOrder)
                {
                    orderType = OrderTypeForBilling.Market;
                }

                var newOrder = new BillingNewOrder()
                {
                    SWOrderCashierUniqueID = GetSWOrderCashierUniqueID(newOrderPlacementBufferParameter.OrderFeedback, newOrderPlacementBufferParameter.Instrument),
                    DatePlaced = SWDateTime.UTCNow,
                    ExchangeInstrumentKind = newOrderPlacementBufferParameter.Instrument.ExchangeInstrumentKind,
                    ExchangeName = newOrderPlacementBufferParameter.Instrument.ExchangeName,
                    ExchangeOrderId = newOrderPlacementBufferParameter.OrderFeedback.ExchangeOrderId,
                    Site = newOrderPlacementBufferParameter.Instrument.ExchangeSite,
                    UserId = _credentialsManager.SignedInUser.SandwichToken,
                    OrderTypeForBilling = orderType,
                    OrderSource = newOrderPlacementBufferParameter.OrderFeedback.PlaceOrder.OrderCreationSource,
                    BuilderFeeAppliedInBps = newOrderPlacementBufferParameter.OrderFeedback.BuilderFeeAppliedInBps,
                };

                // The order waits here until the next bulk-send tick posts it.
                _ordersToSendInBulk.Add(newOrder);
            }
            catch (Exception ex)
            {
                await _logger.Error(ex, nameof(NewOrderPlacementFeedbackBufferAction));
            }
        }
        /// <summary>
        /// The discard lets the loop run unobserved. Each iteration catches its own errors, so one
        /// failure does not stop later checks.
        /// </summary>
        private void ContinuousMinAmountDueTimer()
        {
            _ = Task.Run(async () =>
            {
                while (_enabled)
                {
                    try
                    {
                        await UpdateMinAmountDue();
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            await _logger.Error(e, nameof(ContinuousMinAmountDueTimer));
                        }
                        catch (Exception)
                        {
                            // Eat the exception. We want to keep the loop going.
                        }
                    }
                    // The delay runs after each check, whether it succeeded or not.
                    await Task.Delay(new TimeSpan(6, 0, 0));
                }
            });
        }
        /// <summary>
        /// Unlike the callers in this class, this public method lets web service exceptions
        /// propagate to its caller.
        /// </summary>
        public async Task UpdateMinAmountDue()
        {
            var newMinAmountDue = await _webService.GetMinimumAmountDue();
            // A change from null to a value counts as updated, so the first check always reports a
            // change.
            var updated = MinimumAmountDueUSD != newMinAmountDue;
            MinimumAmountDueUSD = newMinAmountDue;
            // Subscribers are notified even when nothing changed. The flag sits in the args, but
            // PassAlongMinimumAmountDueUSDCheck does not pass it on.
            await _minimumAmountDueUSDCheckBuffer.Enqueue(new(updated));
        }
        /// <summary>
        /// Asks for the statement dated the first of the current month, using local time, and
        /// throws when the server gives no answer.
        /// </summary>
        public async Task<bool> IsAccountInGoodStanding()
        {
            var now = SWDateTime.Now;
            // For any day in a month, for example the 17th, this yields the 1st of that month at
            // midnight.
            var firstOfTheMonth = new DateTime(now.Year, now.Month, 1);
            var result = await _webService.GetStatement(firstOfTheMonth, firstOfTheMonth);
            if (result is null)
            {
                throw new Exception("Unable to get response from server to check if account is in good standing");
            }

            return result.AccountInGoodStandingAtStatementDue;
        }
        public CashierStats GetCashierStats()
        {
            var averageBulkOrderSendRuntime = 0d;
            if (MillisecondsBulkOrderSendTimerTickRuntimes.Count > 0)
            {
                // Averages at most the last 50 tick durations and returns 0 before the first tick.
                averageBulkOrderSendRuntime = MillisecondsBulkOrderSendTimerTickRuntimes.Average();
            }
            var orderCompletionBufferStats = _ordersToSendForCompletionBuffer.GetBufferStatus();
            var stats = new CashierStats(_ordersAlreadySentForCompletion.Count, averageBulkOrderSendRuntime, orderCompletionBufferStats.Length, orderCompletionBufferStats.AvgRuntime);
            return stats;
        }
        /// <summary>
        /// Any value other than Subscribe unsubscribes.
        /// </summary>
        public void SubscribeToMinimumAmountDueUSDCheck(SWSubscribeType subscribeType, Func<Task> callback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                _minimumAmountDueUSDCheckSubscribers.Add(callback);
            }
            else
            {
                _minimumAmountDueUSDCheckSubscribers.TryRemove(callback);
            }
        }
        public void SubscribeToAvailableCreditsChanged(SWSubscribeType subscribeType, Func<EmptyBufferType, Task> callback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                _availableCreditsChangedSubscribers.Add(callback);
            }
            else
            {
                _availableCreditsChangedSubscribers.TryRemove(callback);
            }
        }
        /// <summary>
        /// Subscribers are awaited one at a time, so a throwing subscriber stops the rest from
        /// being called in that pass.
        /// </summary>
        private async Task PassAlongMinimumAmountDueUSDCheck(MinimumAmountDueUSDCheckEventArgs args)
        {
            foreach (var sub in _minimumAmountDueUSDCheckSubscribers)
            {
                await sub();
            }
        }
        /// <summary>
        /// Subscribers are awaited one at a time, so a throwing subscriber stops the rest from
        /// being called in that pass.
        /// </summary>
        private async Task PassAlongAvailableCreditsChanged(EmptyBufferType e)
        {
            foreach (var sub in _availableCreditsChangedSubscribers)
            {
                await sub(e);
            }
        }
        #endregion
        #region Helpers
        /// <summary>
        /// Builds the ID from a funnel order, using order.Id in the position where placement uses
        /// ExchangeOrderId.
        /// </summary>
        private static string GetSWOrderCashierUniqueID(SWOrderDTO order)
        {
            return GetSWOrderCashierUniqueID(order.ExchangeName, order.ExchangeInstrumentKind, order.ExchangeSite, order.Id); // using orderId as it's important that we get this right!
        }
        private static string GetSWOrderCashierUniqueID(SWTradeFeedback tf, SWInstrument instrument)
        {
            // Returns an empty string instead of building a partial key.
            if (string.IsNullOrWhiteSpace(tf.ExchangeOrderId))
            {
                return "";
            }
            return GetSWOrderCashierUniqueID(instrument.ExchangeName, instrument.ExchangeInstrumentKind, instrument.ExchangeSite, tf.ExchangeOrderId);
        }
        /// <summary>
        /// The format is exchange|instrument kind|site|order ID, so the same exchange order ID on
        /// two sites gives two distinct keys.
        /// </summary>
        private static string GetSWOrderCashierUniqueID(ExchangeName exchangeName, ExchangeInstrumentKind exchangeInstrumentKind, ExchangeSite exchangeSite, string exchangeOrderId)
        {
            return $"{exchangeName}|{exchangeInstrumentKind}|{exchangeSite}|{exchangeOrderId}";
        }
        #endregion
        #region Nested type(s)
        /// <summary>
        /// Pairs the feedback with its instrument, so both travel through the all-items buffer as
        /// one item.
        /// </summary>
        public class NewOrderPlacementBufferParameter
        {
            public NewOrderPlacementBufferParameter(SWPlaceOrderFeedback orderFeedback, SWInstrument instrument)
            {
                OrderFeedback = orderFeedback;
                Instrument = instrument;
            }
            public SWPlaceOrderFeedback OrderFeedback { get; }
            public SWInstrument Instrument { get; }
        }
        #endregion
        #region Update count trackers
        /// <summary>
        /// Used whenever the order does not update because of a webservice error
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private async Task HandleOrderNotUpdated(KeyValuePair<string, CompletedOrder> item)
        {
            // The first false result stores a count of 1 and each later one adds 1. When a count
            // of 8 is already stored, the order is marked settled so UpdateOrders stops resending
            // it.
            if (!_failedOrderUpdates.ContainsKey(item.Key))
            {
                _failedOrderUpdates.Add(item.Key, new(item.Value, 1));
            }
            else
            {
                var (order, failedTries) = _failedOrderUpdates[item.Key];
                if (failedTries >= _failedOrderUpdateThreshold)
                {
                    await _logger.LogWarningMessageOnce($"An order failed to update {_failedOrderUpdateThreshold} times. Giving up on it.");
                    _ordersAlreadySentForCompletion.TryAdd(item.Key, order);
                    _failedOrderUpdates.Remove(item.Key);
                }
                else
                {
                    _failedOrderUpdates[item.Key] = new(order, failedTries + 1);
                }
            }
        }
        /// <summary>
        /// Used whenever the order does not update because the username or sitewide account Id could not be found in the backend
        /// </summary>
        private async Task HandleOrderNotInBackend(KeyValuePair<string, CompletedOrder> item)
        {
            // The first null result stores a count of 1. Once 3 is already stored, the next null
            // result marks the order settled and drops the counter.
            if (!_missingOrderUpdates.ContainsKey(item.Key))
            {
                _missingOrderUpdates.Add(item.Key, new(item.Value, 1));
            }
            else
            {
                var (order, failedTries) = _missingOrderUpdates[item.Key];
                if (failedTries >= _missingOrderUpdateThreshold)
                {
                    await _logger.LogWarningMessageOnce($"An order failed to update {_missingOrderUpdateThreshold}s. Giving up on it.");
                    _ordersAlreadySentForCompletion.TryAdd(item.Key, order);
                    _missingOrderUpdates.Remove(item.Key);
                }
                else
                {
                    _missingOrderUpdates[item.Key] = new(order, failedTries + 1);
                }
            }
        }
        #endregion
    }
}
