/*
 * Keeps this exchange's order and account-instrument state in step with the exchange, and routes
 * updates and orders between subscribers and the exchange-specific code. Cancellation checks poll
 * the shared _orders dictionary, then query the exchange once and feed the answer back through a
 * caller-supplied update method. Rate-limit, requestor-health and REST-feedback events are only
 * enqueued into buffers, and separate PassAlong methods await each subscriber callback in turn.
 * Account instruments are kept in _accountInstruments keyed by SymbolSW and rebuilt from
 * instrument notifications; each change is published as a DTO notification through a buffer. Order
 * placement first turns max-slippage IOC orders into limit orders, then hands them to overridable
 * internal placement methods.
 */
using ConcurrentCollections;
using Microsoft.IdentityModel.Tokens;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;
using System.Collections.Concurrent;

namespace MITEVEX.Engine.Exchanges
{
    public abstract partial class SWExchangeBase : IDisposable, ISWExchange
    {
        #region EnsureThisOrderIsCancelled

        //Before calling any methods that require EnsureThisOrderIsCancelled to be called, the Private Exchange must already have Connected and be syncing.
        /// <returns>whether the order was cancelled (or already doesn't exist) on the exchange.</returns> 
        protected virtual async Task<bool> EnsureThisOrderIsCancelled<T>(SWEnsureOrderAddedInfo eoai, Func<string, Task<T>> orderQueryMethod, Func<List<T>, bool, Task> orderUpdateMethod)
        {
            try
            {
                decimal waitTime = await _exchangeServicePackage.OnlineMonitor.GetExchangeSpecificWaitTimeMilliseconds(Bob.ExchangeName);
                // Each of the ten polls waits a tenth of the exchange wait time. For example, a
                // 505 ms wait gives 50.5, which Convert.ToInt32 rounds to the even 50, so polling
                // lasts about 500 ms in all.
                int averageDelayMilliseconds = Convert.ToInt32(waitTime / 10);

                // An order unknown locally returns false, so absence here counts as not confirmed
                // rather than as cancelled.
                if (!_orders.TryGetValue(eoai.ExchangeOrderId, out SWOrder? order)) { return false; }

                // The loop checks the same SWOrder instance fetched above on each pass, so only
                // changes made to that instance end the wait early.
                for (int i = 0; i < 10; i++)
                {
                    if (!order.IsActive()) { return true; }
                    await Task.Delay(averageDelayMilliseconds);
                }

                // The exchange is queried only once, after polling has failed to see the order go
                // inactive.
                T exchangeOrder = await orderQueryMethod(eoai.ExchangeOrderId);

                // The dictionary is read again because the order may have been removed or replaced
                // while the query was awaited.
                if (!_orders.TryGetValue(eoai.ExchangeOrderId, out order)) { return false; } //We will have wasted some queries but oh well. The order does not exist anymore.
                if (!order.IsActive()) { return true; }

                // The queried order goes back through the caller's update method as a one-element
                // list, with false as the second argument, so the local order can take on the
                // exchange's state.
                await orderUpdateMethod(new List<T> { exchangeOrder }, false);

                // Unlike the earlier checks, an order missing after the update is treated as
                // cancelled; only a still-active order returns false.
                if (_orders.TryGetValue(eoai.ExchangeOrderId, out order) && order.IsActive()) { return false; }

                Logger?.Info($"Sandwich ensured order with ExchangeOrderId {eoai.ExchangeOrderId} for " +
                                     $"SymbolExchange {eoai.SymbolExchange} on {PrivateExchange.ExchangeName} " +
                                     $"{eoai.ExchangeInstrumentKind} was cancelled through the SW failover mechanism.");

                return true;
            }
            catch (Exception ex)
            {
                // Any exception makes the method return false, but only after it has logged and
                // attempted the recon bring-back.
                Logger?.Error(ex, nameof(EnsureThisOrderIsCancelled));
                //We will still attempt to bring back the order, just in case.
                await EnsureThisOrderIsBroughtBackDuringRecon(eoai);
                return false;
            }
        }

        //Before calling any methods that require EnsureThisOrderIsCancelled to be called, the Private Exchange must already have Connected and be syncing.
        /// <returns>whether the order was cancelled (or already doesn't exist) on the exchange.</returns> 
        protected virtual async Task<bool> EnsureThisOrderIsCancelled<T>(SWEnsureOrderAddedInfo eoai, Func<string, string, Task<T>> orderQueryMethod, Func<List<T>, bool, Task> orderUpdateMethod)
        {
            // Follows the same steps as the overload above; only the query callback differs,
            // taking the symbol and then the order id.
            try
            {
                decimal waitTime = await _exchangeServicePackage.OnlineMonitor.GetExchangeSpecificWaitTimeMilliseconds(Bob.ExchangeName);
                int averageDelayMilliseconds = Convert.ToInt32(waitTime / 10);

                if (!_orders.TryGetValue(eoai.ExchangeOrderId, out SWOrder? order)) { return false; }

                for (int i = 0; i < 10; i++)
                {
                    if (!order.IsActive()) { return true; }
                    await Task.Delay(averageDelayMilliseconds);
                }

                // Arguments go symbol first, then exchange order id, matching the Func<string,
                // string, Task<T>> parameter order.
                T exchangeOrder = await orderQueryMethod(eoai.SymbolExchange, eoai.ExchangeOrderId);

                if (!_orders.TryGetValue(eoai.ExchangeOrderId, out order)) { return false; } //We will have wasted some queries but oh well. The order does not exist anymore.
                if (!order.IsActive()) { return true; }

                await orderUpdateMethod(new List<T> { exchangeOrder }, false);

                if (_orders.TryGetValue(eoai.ExchangeOrderId, out order) && order.IsActive()) { return false; }

                Logger?.Info($"Sandwich ensured order with ExchangeOrderId {eoai.ExchangeOrderId} for " +
                         $"SymbolExchange {eoai.SymbolExchange} on {PrivateExchange.ExchangeName} " +
                         $"{eoai.ExchangeInstrumentKind} was cancelled through the SW failover mechanism.");

                return true;
            }
            catch (Exception ex)
            {
                Logger?.Error(ex, nameof(EnsureThisOrderIsCancelled));
                //We will still attempt to bring back the order, just in case.
                await EnsureThisOrderIsBroughtBackDuringRecon(eoai);
                return false;
            }
        }
        #endregion EnsureThisOrderIsCancelled

        /// <summary>
        /// Removes orders that are inactive, have zero filled quantity and were last updated at
        /// least 30 minutes ago. An order last updated 29 minutes ago stays; one updated 30 or more
        /// minutes ago is removed.
        /// </summary>
        protected async Task RemoveCompletedUnfilledOrdersIfNecessary()
        {
            List<SWOrderDTO> swoDTOs = new();

            foreach (var o in _orders.ValuesList)
            {
                if (!o.IsActive() && o.FilledQuantity == 0 && o.LastUpdateTimeUTC.AddMinutes(30) <= SWDateTime.UTCNow)
                {
                    // TryRemove may fail if something else removed the order first; only orders
                    // this call actually removed are recorded and reported.
                    if (_orders.TryRemove(o.Id, out var removedOrder))
                    {
                        // Maps ClientOrderId to the removed order's Id; TryAdd keeps the first Id
                        // if the same ClientOrderId is already recorded.
                        _removedCompletedUnfilledOrderIds.TryAdd(removedOrder.ClientOrderId, removedOrder.Id);
                        swoDTOs.Add(removedOrder.GetDTO());
                    }
                }
            }

            // NotifyOrdersRemoved is called even when nothing was removed, with an empty list.
            await NotifyOrdersRemoved(swoDTOs);
        }

        #region Rate Limit Updates
        /// <summary>
        /// On Subscribe, the new callback immediately gets the current dirty rate-limit snapshots,
        /// awaited, and later subscribers are not called. Unsubscribe only removes the callback.
        /// </summary>
        public virtual async Task SubscribeToRateLimitUpdates(SWSubscribeType subscribeType, Func<List<RateLimitSnapshotDTO>, Task> callback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                _onRateLimitUpdateSubscribers.Add(callback);
                List<RateLimitSnapshotDTO> snapshots = await PrivateExchange.Requestor.SyncContext.GetDirtyRateLimitSnapshots();
                await callback(snapshots);
            }
            else
            {
                _onRateLimitUpdateSubscribers.TryRemove(callback);
            }
        }

        protected async Task PassAlongRateLimitUpdates(List<RateLimitSnapshotDTO> snapshots)
        {
            // Callbacks run one after another; an exception from one stops the rest and reaches
            // the caller.
            foreach (var callback in _onRateLimitUpdateSubscribers)
            {
                await callback(snapshots);
            }
        }

        /// <summary>
        /// The handler is async void, so an escaping exception could not be observed by whoever
        /// raised the event; both the enqueue and the logging are wrapped, and a failed log is
        /// dropped.
        /// </summary>
        private async void SyncContext_OnRateLimitsChanged(object? sender, List<RateLimitSnapshotDTO> e)
        {
            try { await _onRateLimitUpdatesBuffer.Enqueue(e); }
            catch (Exception ex) { try { await Logger.Error(ex, nameof(SyncContext_OnRateLimitsChanged)); } catch (Exception) { } }
        }
        #endregion Rate Limit Updates

        #region RequestorHealth Updates

        /// <summary>
        /// Unlike rate-limit subscription, subscribing here delivers no initial snapshot.
        /// </summary>
        public void SubscribeToRequestorHealthUpdate(SWSubscribeType subscribeType, Func<List<RequestorHealthDTO>, Task> callback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                _onRequestorHealthUpdatesSubscribers.Add(callback);
            }
            else
            {
                _onRequestorHealthUpdatesSubscribers.TryRemove(callback);
            }
        }

        /// <summary>
        /// Awaits each health subscriber in turn; a throwing callback stops delivery to the rest.
        /// </summary>
        private async Task PassAlongRequestorHealthUpdates(List<RequestorHealthDTO> healths)
        {
            foreach (var callback in _onRequestorHealthUpdatesSubscribers)
            {
                await callback(healths);
            }
        }

        /// <summary>
        /// Same async void pattern as the rate-limit handler: it only enqueues, and every exception
        /// is caught.
        /// </summary>
        private async void PrivateExchange_OnRequestorHealthUpdate(object? sender, List<RequestorHealthDTO> e)
        {
            try { await _onRequestorHealthUpdatesBuffer.Enqueue(e); }
            catch (Exception ex) { try { await Logger.Error(ex, nameof(PrivateExchange_OnRequestorHealthUpdate)); } catch (Exception) { } }
        }
        #endregion RequestorHealth Updates

        #region RestRequestFeedback
        /// <summary>
        /// Subscribing gives no replay of earlier feedback; only items passed along later reach the
        /// callback.
        /// </summary>
        public void SubscribeToRestRequestFeedback(SWSubscribeType subscribeType, Func<RestRequestFeedbackDTO, Task> callback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                _onRestRequestFeedbackSubscribers.Add(callback);
            }
            else
            {
                _onRestRequestFeedbackSubscribers.TryRemove(callback);
            }
        }

        /// <summary>
        /// Feedback items are delivered to subscribers one at a time, awaiting each callback.
        /// </summary>
        private async Task PassAlongRestRequestFeedback(RestRequestFeedbackDTO feedback)
        {
            foreach (var callback in _onRestRequestFeedbackSubscribers)
            {
                await callback(feedback);
            }
        }

        /// <summary>
        /// Only enqueues the feedback item; all exceptions, including logging failures, are
        /// swallowed.
        /// </summary>
        private async void PrivateExchange_OnRestRequestFeedback(object? sender, RestRequestFeedbackDTO e)
        {
            try { await _onRestRequestFeedbackBuffer.Enqueue(e); }
            catch (Exception ex) { try { await Logger.Error(ex, nameof(PrivateExchange_OnRestRequestFeedback)); } catch (Exception) { } }
        }
        #endregion RestRequestFeedback

        #region AccountInstrument Methods
        /// <summary>
        /// Builds a new list by calling GetDTO on each stored account instrument.
        /// </summary>
        public List<AccountInstrumentDTO> GetAccountInstruments()
        {
            return _accountInstruments.Select(kvp => kvp.Value.GetDTO()).ToList();
        }

        /// <summary>
        /// Returns the stored AccountInstrument objects themselves in a new list, so changes made
        /// to them change the shared state.
        /// </summary>
        protected internal List<AccountInstrument> GetAccountInstrumentsInternal()
        {
            return _accountInstruments.Select(kvp => kvp.Value).ToList();
        }

        /// <summary>
        /// Lookup is by SymbolSW; on a miss the out value is null and the result false.
        /// </summary>
        public bool TryGetAccountInstrument(string symbolSW, out AccountInstrumentDTO? accountInstrument)
        {
            if (_accountInstruments.TryGetValue(symbolSW, out AccountInstrument? ai))
            {
                accountInstrument = ai.GetDTO();
                return true;
            }

            accountInstrument = null;
            return false;
        }



        protected internal bool TryGetAccountInstrumentInternal(string symbolSW, out AccountInstrument? accountInstrument)
        {
            return _accountInstruments.TryGetValue(symbolSW, out accountInstrument);
        }


        /// <summary>
        /// Resolves the unique exchange symbol to an SWInstrument through Bob, then looks up that
        /// SymbolSW. Short-circuiting means a failed first step leaves accountInstrument at the
        /// null set above.
        /// </summary>
        internal bool GetAccountInstrumentFromUniqueExchangeSymbolInternal(UniqueExchangeSymbol ues, out AccountInstrument? accountInstrument)
        {
            accountInstrument = null;

            return Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swi) && TryGetAccountInstrumentInternal(swi.SymbolSW, out accountInstrument);
        }

        /// <summary>
        /// Update failures are logged here instead of reaching whoever raised the instrument
        /// notification.
        /// </summary>
        protected async Task Bob_SWInstrumentsUpdated(SWInstrumentsNotification notification)
        {
            try { await UpdateAccountInstruments(notification); }
            catch (Exception e) { await Logger.Error(e, nameof(Bob_SWInstrumentsUpdated)); }
        }

        /// <summary>
        /// Merges an instrument notification into _accountInstruments. It collects a notification
        /// of added, changed and deleted account instruments and enqueues it only if something
        /// changed.
        /// </summary>
        protected async Task UpdateAccountInstruments(SWInstrumentsNotification notification)
        {
            AccountInstrumentsNotification ain = new();

            // Captured once before the loop, so on the first load no new instrument gets the
            // hedge-mode and leverage update, even as the dictionary fills.
            bool initialAccountLoad = _accountInstruments.IsEmpty; // Account for initial load where default hedge mode and leverage are created

            foreach (var i in notification.AddedOrUpdated)
            {
                bool wasAdded = false;

                // A missing symbol gets default values from the overridable setup hook before the
                // shared update below.
                if (!_accountInstruments.TryGetValue(i.SymbolSW, out var ai))
                {
                    ai = SetupDefaultAccountInstrumentsValues(i);
                    if (_accountInstruments.TryAdd(i.SymbolSW, ai))
                    {
                        wasAdded = true;
                        if (!initialAccountLoad) // After initial load, we need to update the account instrument to have update to date UI METADATA
                        {
                            UpdateHedgeModeMarginAndLeverageForAccountInstrument(ai);
                        }
                    }
                }

                // Every incoming instrument, new or existing, is applied and then offered to the
                // additional-changes hook. It is published if it was just added, if the hook
                // reports a change, or if it is dirty.
                ai.Update(i);
                bool changeAdditionalNeeded = await PerformAdditionalChangesToAccountInstrument(ai);

                if ((wasAdded || changeAdditionalNeeded || ai.IsDirty))
                {
                    ain.AddedOrUpdated.Add(ai.GetDTO());
                    // The dirty flag is cleared only after its DTO has been captured, so the same
                    // change is not published again by a later sweep.
                    ai.IsDirty = false;
                }

                ai = null;
            }

            // Deleted may be null or empty; only symbols actually removed from the dictionary are
            // reported.
            if (!notification.Deleted.IsNullOrEmpty())
            {
                foreach (var i in notification.Deleted)
                {
                    if (_accountInstruments.TryRemove(i.SymbolSW, out var ai))
                    {
                        ain.Deleted.Add(ai.GetDTO());
                    }
                }
            }

            // Nothing is enqueued when the notification brings no change.
            if (ain.AddedOrUpdated.Count > 0 || ain.Deleted.Count > 0)
            {
                await _accountInstrumentsNotificationBuffer.Enqueue(ain);
            }
        }

        /// <summary>
        /// Example: Update Hedge Mode and Leverage
        /// </summary>
        protected internal virtual void UpdateHedgeModeMarginAndLeverageForAccountInstrument(ISWInstrument ai)
        {

        }

        /// <summary>
        /// By default no extra changes are made and false is returned, so publishing then depends
        /// only on wasAdded or IsDirty.
        /// </summary>
        protected internal virtual Task<bool> PerformAdditionalChangesToAccountInstrument(AccountInstrument ai) => Task.FromResult(false);

        /// <summary>
        /// By default a new account instrument is built only from the requestor key's UniqueId; the
        /// instrument argument is not used.
        /// </summary>
        protected internal virtual AccountInstrument SetupDefaultAccountInstrumentsValues(ISWInstrument swi) => new(PrivateExchange.Requestor.Key.UniqueId);

        /// <summary>
        /// Sweeps all account instruments, publishes the dirty ones and clears their flags, so each
        /// change is reported once.
        /// </summary>
        internal void InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs()
        {
            AccountInstrumentsNotification ain = new();

            foreach (var ai in _accountInstruments.Values)
            {
                if (ai.IsDirty)
                {
                    ain.AddedOrUpdated.Add(ai.GetDTO());
                    ai.IsDirty = false;
                }
            }

            // No await since we not in an async method
            _accountInstrumentsNotificationBuffer.Enqueue(ain);
        }

        /// <summary>
        /// Returns true only when the subscriber set actually changed; adding a callback already
        /// present returns false and sends no snapshot. A new subscription enqueues a full snapshot
        /// of every account instrument as AddedOrUpdated.
        /// </summary>
        public virtual async Task<bool> SubscribeToAccountInstrumentsUpdated(SWSubscribeType subscribeType, Func<AccountInstrumentsNotification, Task> callback, bool includeSnapshot = false)
        {
            bool success = false;

            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (_accountInstrumentsSubscribers.Add(callback))
                {
                    success = true;
                    AccountInstrumentsNotification ain = new() { AddedOrUpdated = _accountInstruments.Values.Select(ai => ai.GetDTO()).ToList() };
                    await _accountInstrumentsNotificationBuffer.Enqueue(ain);
                }
            }
            else
            {
                if (_accountInstrumentsSubscribers.TryRemove(callback))
                {
                    success = true;
                }
            }

            return success;
        }

        /// <summary>
        /// Notifications reach subscribers one at a time; one throwing callback stops the rest.
        /// </summary>
        private async Task PassAlongAccountInstrumentsNotification(AccountInstrumentsNotification notification)
        {
            foreach (var callback in _accountInstrumentsSubscribers)
            {
                await callback(notification);
            }
        }
        #endregion AccountInstrument Methods

        /// <summary>
        /// Some methods may fail because of dependence on SWInstruments. Best attempt at solving issue.
        /// </summary>
        protected async Task WaitForSWInstruments(int maxWaitSeconds)
        {
            // Checks every 100 ms, so maxWaitSeconds of 3 allows up to 30 checks, about 3 seconds.
            // It returns silently either way, and zero or a negative value does no check.
            for (int i = 0; i < maxWaitSeconds * 10; i++)
            {
                var swis = Bob.GetSWInstruments();

                if (swis.Count > 0) { break; }

                await Task.Delay(100);
            }
        }

        #region TradingCapabilities

        /// <summary>
        /// The base throws; exchanges that support cancellation must override.
        /// </summary>
        public virtual Task<SWTradeFeedback> CancelOrder(SWCancelOrder order)
        {
            throw new NotImplementedException("Order cancellation not yet implemented for this exchange.");
        }

        public virtual Task<List<SWTradeFeedback>> CancelOrders(List<SWCancelOrder> orders)
        {
            throw new NotImplementedException("Bulk order cancellation not yet implemented for this exchange.");
        }

        /// <summary>
        /// Builds one cancel request per active order, carrying its API key id, order id and
        /// creation source. With no active orders it returns an empty list without calling
        /// CancelOrders.
        /// </summary>
        public virtual Task<List<SWTradeFeedback>> CancelAllOrders()
        {
            var ordersToCancel = GetOrdersInternal().Where(o => o.IsActive()).Select(o =>
            {
                SWCancelOrder cancelOrder = new()
                {
                    ApiKeyUniqueId = o.ApiKeyUniqueId,
                    OrderId = o.Id
                };

                cancelOrder.AddOrderCreationSource(o.OrderCreationSource);

                return cancelOrder;
            }).ToList();

            if (ordersToCancel.IsNullOrEmpty()) { return Task.FromResult(new List<SWTradeFeedback>()); }

            return CancelOrders(ordersToCancel);
        }

        /// <summary>
        /// A conversion failure comes back as feedback with the exception message instead of a
        /// throw; the feedback carries the original max-slippage order, since order was not
        /// reassigned.
        /// </summary>
        public async Task<SWPlaceOrderFeedback> PlaceOrder(SWPlaceOrder order)
        {
            if (order is SWPlaceMaxPercentSlippageIOCLimitOrder maxMarketOrder)
            {
                try
                {
                    order = await CreateSWPlaceLimitOrderFrom(maxMarketOrder);
                }
                catch (Exception e)
                {
                    return new(order, Key.ExchangeName, Key.Site) { ErrorMessage = e.Message };
                }
            }

            return await PlaceOrder_Internal(order);
        }

        /// <summary>
        /// The base throws; exchange-specific classes supply the actual placement.
        /// </summary>
        protected virtual Task<SWPlaceOrderFeedback> PlaceOrder_Internal(SWPlaceOrder order)
        {
            throw new NotImplementedException("Order placement not implemented for this exchange yet.");
        }

        /// <summary>
        /// Results are not in input order: conversion failures come first, then the internal
        /// placement results. Converted orders are also placed after the orders that needed no
        /// conversion.
        /// </summary>
        public async Task<List<SWPlaceOrderFeedback>> PlaceBatchOrder(List<SWPlaceOrder> orders)
        {
            List<SWPlaceOrderFeedback> result = new();
            List<SWPlaceOrder> ordersToSendToInternalBatchPlacement = new();

            Dictionary<SWPlaceOrder, Task<SWPlaceLimitOrder?>> tasks = new();

            foreach (SWPlaceOrder o in orders)
            {
                if (o is SWPlaceMaxPercentSlippageIOCLimitOrder maxMarketOrder)
                {
                    try
                    {
                        tasks.Add(o, CreateSWPlaceLimitOrderFrom(maxMarketOrder));
                    }
                    catch (Exception e)
                    {
                        result.Add(new(o, Key.ExchangeName, Key.Site) { ErrorMessage = e.Message });
                    }
                }
                else
                {
                    ordersToSendToInternalBatchPlacement.Add(o);
                }
            }

            // Awaiting all conversions at once lets them run concurrently; a failure is not thrown
            // here because each task is checked below.
            try { await Task.WhenAll(tasks.Values); }
            catch (Exception) { } // Failed conversions are reported per order below.

            foreach (var kvp in tasks)
            {
                // Only a task that completed successfully with a non-null limit order goes on to
                // placement; every other conversion becomes an error feedback for its original
                // order.
                if (kvp.Value.IsCompletedSuccessfully && kvp.Value.Exception == null && kvp.Value.Result != null)
                {
                    ordersToSendToInternalBatchPlacement.Add(kvp.Value.Result);
                }
                else
                {
                    // For a faulted task the message is the task's AggregateException message; the
                    // fixed text covers a null result or a cancelled task.
                    result.Add(new(kvp.Key, Key.ExchangeName, Key.Site) { ErrorMessage = kvp.Value.Exception?.Message ?? "Failed to convert market order with max slippage to IOC limit order and there was no exception from the task." });
                }
            }

            result.AddRange(await PlaceBatchOrder_Internal(ordersToSendToInternalBatchPlacement));

            return result;
        }

        /// <summary>
        /// Starts PlaceOrder_Internal for every order at once and returns the results in the same
        /// order as the input list.
        /// </summary>
        protected virtual async Task<List<SWPlaceOrderFeedback>> PlaceBatchOrder_Internal(List<SWPlaceOrder> orders)
        {
            List<Task<SWPlaceOrderFeedback>> tasks = new();

            orders.ForEach(order =>
            {
                tasks.Add(PlaceOrder_Internal(order));
            });

            await Task.WhenAll(tasks).WithAggregatedExceptions();

            return tasks.Select(x => x.Result).ToList();
        }

        /// <summary>
        /// Converts a max-slippage order into a limit order priced by GetMaxSlippagePrice. A symbol
        /// unknown to Bob throws, which the callers turn into error feedback.
        /// </summary>
        private async Task<SWPlaceLimitOrder> CreateSWPlaceLimitOrderFrom(SWPlaceMaxPercentSlippageIOCLimitOrder maxSlippageOrder)
        {
            if (!Bob.TryGetSWInstrumentInternal(maxSlippageOrder.SymbolSW, out var instrument))
            {
                throw new Exception($"Could not get SWInstrument {maxSlippageOrder.SymbolSW}");
            }

            decimal price = await GetMaxSlippagePrice(maxSlippageOrder.SymbolSW, maxSlippageOrder.OrderSide, maxSlippageOrder.MaxSlippageInPercent, instrument);

            // Copies the order's margin mode, side, quantity, reduce-only flag, symbol, client id
            // and time in force; only the price is newly computed.
            SWPlaceLimitOrder o = new()
            {
                MarginMode = maxSlippageOrder.MarginMode,
                OrderSide = maxSlippageOrder.OrderSide,
                Quantity = maxSlippageOrder.Quantity,
                ReduceOnly = maxSlippageOrder.ReduceOnly,
                SymbolSW = maxSlippageOrder.SymbolSW,
                ClientOrderId = maxSlippageOrder.ClientOrderId,
                TimeInForce = maxSlippageOrder.TimeInForce,
                Price = price
            };

            // The creation source is carried over so the converted order can be traced back to
            // what created it.
            o.AddOrderCreationSource(maxSlippageOrder.OrderCreationSource);

            return o;
        }
        #endregion TradingCapabilities
    }
}
