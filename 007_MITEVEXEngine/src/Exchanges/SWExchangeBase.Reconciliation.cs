/*
 * Reconciles the exchange's in-memory balances, positions and orders against snapshots from REST
 * responses, and answers how much balance is available for transfers. Balance and position
 * reconciliation zero out entries of one instrument kind that a snapshot no longer lists; zeroed
 * positions can also unsubscribe their symbol's price and trade-metadata feeds. Order
 * reconciliation queries the exchange for stale active orders and for orders parked in
 * _orderInfoBucket, hands every fetched detail to the caller's update method in one batch, then
 * prunes the bucket. EnsureThisOrderIsAddedToSWOrders polls _orders for a new order, queries it
 * directly if it never appears, and parks it in the bucket when that fails.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges
{
    public abstract partial class SWExchangeBase : IDisposable, ISWExchange
    {
        /// <summary>
        /// Sums BaseCurrency_Available over balances matching both kind and currency, skipping
        /// entries whose available amount is null. No match gives 0, not null, because Sum over an
        /// empty decimal sequence is 0. A null kind matches only balances whose kind is null.
        /// Example: two spot USDT balances with 5 and 3 available return 8.
        /// </summary>
        public virtual decimal? GetAvailableBalanceForTransfers(ExchangeInstrumentKind? kind, string currency)
        {
            return GetBalancesInternal().Where(b => b.ExchangeInstrumentKind == kind && b.BaseCurrency == currency && b.BaseCurrency_Available.HasValue).Select(b => b.BaseCurrency_Available.Value).Sum();
        }

        /// <summary>
        /// An unknown sub-account name yields 0 rather than null; otherwise the same filter and sum
        /// as the main-account version runs over that sub-account's balances.
        /// </summary>
        public virtual Task<decimal?> GetAvailableSubAccountBalanceForTransfer(string subAccountName, ExchangeInstrumentKind? kind, string currency)
        {
            if (!_subAccounts.TryGetValue(subAccountName, out SWSubAccount? subAccount))
            {
                return Task.FromResult<decimal?>(0m);
            }

            return Task.FromResult<decimal?>(subAccount.Balances.Values.Where(b => b.ExchangeInstrumentKind == kind && b.BaseCurrency == currency && b.BaseCurrency_Available.HasValue).Select(b => b.BaseCurrency_Available.Value).Sum());
        }

        /// <summary>
        /// Entries are zeroed in place, never removed from _balances. Example: _balances holds BTC
        /// and ETH for this kind and the response lists only BTC, so ETH is set to zero.
        /// </summary>
        protected virtual async Task ReconcileBalancesAndRemoveIfNecessary(HashSet<string> coinsInRestResponse, ExchangeInstrumentKind exchangeInstrumentKind)
        {
            try
            {
                HashSet<string>? allBC = _balances.Values?.Where(b => b.ExchangeInstrumentKind == exchangeInstrumentKind).Select(b => b.BaseCurrency).ToHashSet();
                if (allBC == null)
                {
                    return;
                }

                // Currencies held locally for this kind but missing from the response; an empty
                // result means everything is still reported and nothing changes.
                HashSet<string>? bcToSetToEmpty = allBC.Except(coinsInRestResponse).ToHashSet();
                if (bcToSetToEmpty == null || bcToSetToEmpty.Count == 0)
                {
                    return;
                }

                foreach (string bc in bcToSetToEmpty)
                {
                    // The lookup key is built with an empty third argument, so only a balance
                    // stored under that exact key form is found; if none exists the currency is
                    // skipped.
                    string balanceKey = GetBalanceKey(exchangeInstrumentKind, bc, "");

                    if (_balances.TryGetValue(balanceKey, out SWBalance? balance))
                    {
                        balance.SetToZero();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so a failure partway leaves earlier
                // currencies zeroed and later ones untouched.
                await Logger.Error(ex, "ReconcileBalancesAndRemoveIfNecessary");
            }
        }

        /// <summary>
        /// Positions are compared by dictionary key, not by symbol: every key of this kind absent
        /// from the snapshot is zeroed. Passing no callbacks zeroes positions without any
        /// unsubscription.
        /// </summary>
        protected virtual async Task ReconcilePositionsAndSetToZeroIfNecessary(HashSet<string> positionKeysInSnapshot, ExchangeInstrumentKind exchangeInstrumentKind, Func<SWPriceDTO, Task>? swPriceCallback = null, Func<SWTradeMetadatumDTO, Task>? swTradeMetadataCallback = null)
        {
            try
            {
                HashSet<string>? allPositionKeysForThisKind = _positions.Where(p => p.Value.ExchangeInstrumentKind == exchangeInstrumentKind).Select(p => p.Key).ToHashSet();
                if (allPositionKeysForThisKind == null || allPositionKeysForThisKind.Count == 0)
                {
                    return;
                }

                HashSet<string>? keysForPositionsToSetToZero = allPositionKeysForThisKind.Except(positionKeysInSnapshot).ToHashSet();
                if (keysForPositionsToSetToZero == null || keysForPositionsToSetToZero.Count == 0)
                {
                    return;
                }

                // Only reached when at least one local key of this kind is missing from the
                // snapshot; failures inside are caught and logged below.
                await SetPositionsToZeroAndUnsubscribeIfNecessary(keysForPositionsToSetToZero, swPriceCallback, swTradeMetadataCallback);
                
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, "ReconcilePositionsAndSetToZeroIfNecessary");
            }
        }

        /// <summary>
        /// Keys not present in _positions are skipped. Each found position is zeroed but stays in
        /// the dictionary.
        /// </summary>
        protected async Task SetPositionsToZeroAndUnsubscribeIfNecessary(HashSet<string> keysForPositionsToSetToZero, Func<SWPriceDTO, Task>? swPriceCallback = null, Func<SWTradeMetadatumDTO, Task>? swTradeMetadataCallback = null)
        {
            foreach (string p in keysForPositionsToSetToZero)
            {
                if (_positions.TryGetValue(p, out SWPosition? swPosition))
                {
                    swPosition.SetToZero();

                    // If we no longer have any positions for this SymbolSW, unsubscribe from it
                    if (_positions.IsEmpty || !_positions.Any(kvp => !keysForPositionsToSetToZero.Contains(kvp.Key) && kvp.Value.SymbolSW == swPosition.SymbolSW))
                    {
                        // Each feed is unsubscribed only if its callback was supplied, since the
                        // callback identifies the subscription to drop.
                        if (swPriceCallback != null)
                        {
                            await Bob.SubscribeToSWPrices(SWSubscribeType.UnSubscribe, swPosition.SymbolSW, swPriceCallback);
                        }

                        if (swTradeMetadataCallback != null)
                        {
                            await Bob.SubscribeToSWTradeMetadata(SWSubscribeType.UnSubscribe, swPosition.SymbolSW, swTradeMetadataCallback);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs in three phases: query stale active orders, query parked bucket orders, then apply
        /// all details in one batch and prune the bucket. Query failures are logged and skipped,
        /// but exceptions from the id lookup or the update method reach the caller.
        /// </summary>
        protected virtual async Task ReconcileOrdersAndUpdateIfNecessary<T>(HashSet<string> orderIdsInRestResponse, List<ExchangeInstrumentKind> exchangeInstrumentKinds, Func<string, Task<T>> getOrderDetailMethod, Func<List<T>, bool, Task> updateOrdersMethod)
        {
            List<T> orderDetails = new();

            // Active orders of the given kinds, not reconciled in the last minute, whose ids the
            // exchange response did not include.
            HashSet<string>? internalOrderIdsToCreateQueryFor = await GetInternalOrderIdsToRequestFromExchange(orderIdsInRestResponse, exchangeInstrumentKinds);
            foreach (string id in internalOrderIdsToCreateQueryFor)
            {
                // Orders that have reached _numberOfGeneralOrderRefreshAttemps are no longer
                // queried. The counter and LastReconTimeUTC are updated before the query, so a
                // failing query still uses up an attempt and delays the next one by a minute.
                if (_orders.TryGetValue(id, out SWOrder? swOrder) && swOrder.NumberOfRefreshAttempts < _numberOfGeneralOrderRefreshAttemps)
                {
                    try
                    {
                        swOrder.NumberOfRefreshAttempts += 1;
                        swOrder.LastReconTimeUTC = SWDateTime.UTCNow;

                        await Logger.Info($"Order recon process is going to query {PrivateExchange.ExchangeName.ToString()} for an order on symbolSW: {swOrder.SymbolSW}");
                        T orderDetail = await getOrderDetailMethod(id);
                        orderDetails.Add(orderDetail);
                    }
                    catch (Exception ex)
                    {
                        await Logger.Info($"Order recon process encountered an exception for an order on {PrivateExchange.ExchangeName.ToString()} in symbolSW: {swOrder.SymbolSW}. ex.Message: {ex.Message}");
                    }
                }
            }

            // Bucket entries of these kinds are checked here: those already in _orders are
            // dropped, and the rest are queried without any attempt cap, which is applied only in
            // the final pass.
            List<SWEnsureOrderAddedInfo> orderInfos = _orderInfoBucket.Values.Where(i => exchangeInstrumentKinds.Contains(i.ExchangeInstrumentKind)).ToList();
            foreach (SWEnsureOrderAddedInfo order in orderInfos)
            {
                if (_orders.ContainsKey(order.ExchangeOrderId))
                {
                    await Logger.Info($"Order on {PrivateExchange.ExchangeName.ToString()} for symbolExchange: {order.SymbolExchange} is now in the internal dictionary.");
                    _orderInfoBucket.TryRemove(order.ExchangeOrderId, out _);
                    continue;
                }

                try
                {
                    // Incremented before the query, so a thrown query still counts toward the
                    // bucket limit.
                    order.NumberOfRefreshAttempts += 1;

                    await Logger.Info($"Order recon process is going to query {PrivateExchange.ExchangeName.ToString()} for an order on symbolExchange: {order.SymbolExchange}");
                    T orderDetail = await getOrderDetailMethod(order.ExchangeOrderId);
                    orderDetails.Add(orderDetail);
                }
                catch (Exception ex)
                {
                    await Logger.Info($"Order recon process encountered an exception for an order on {PrivateExchange.ExchangeName.ToString()} in symbolExchange: {order.SymbolExchange}. ex.Message: {ex.Message}");
                }
            }

            // A single batched update; details from both passes go in together, and an empty list
            // is still passed through.
            await updateOrdersMethod(orderDetails, false);

            // The bucket is re-read after the update so entries the update inserted into _orders
            // are removed. Example: with a limit of 3, an entry on its third pass reaches 3
            // attempts; if it is still missing after the update, 3 >= 3 drops it and triggers the
            // notification.
            orderInfos = _orderInfoBucket.Values.Where(i => exchangeInstrumentKinds.Contains(i.ExchangeInstrumentKind)).ToList();
            foreach (SWEnsureOrderAddedInfo order in orderInfos)
            {
                if (_orders.ContainsKey(order.ExchangeOrderId))
                {
                    await Logger.Info($"Order on {PrivateExchange.ExchangeName.ToString()} for symbolExchange: {order.SymbolExchange} is now in the internal dictionary.");
                    _orderInfoBucket.TryRemove(order.ExchangeOrderId, out _);
                    continue;
                }

                if (order.NumberOfRefreshAttempts >= _numberOfBucketOrderRefreshAttemps)
                {
                    await Logger.Info($"Order on {PrivateExchange.ExchangeName.ToString()} for symbolExchange: {order.SymbolExchange} is still not in the internal dictionary. The recon process has exceeded its number of retry attempts for this order.");
                    _orderInfoBucket.TryRemove(order.ExchangeOrderId, out _);
                    await NotifyOrderReconTriesExceeded(order.ExchangeOrderId);
                }
            }
        }

        /// <summary>
        /// Same three-phase flow as the overload above, but the query delegate also receives the
        /// exchange symbol, taken from the stored order or the bucket entry.
        /// </summary>
        protected virtual async Task ReconcileOrdersAndUpdateIfNecessary<T>(HashSet<string> orderIdsInRestResponse, List<ExchangeInstrumentKind> exchangeInstrumentKinds, Func<string, string, Task<T>> getOrderDetailMethod, Func<List<T>, bool, Task> updateOrdersMethod)
        {
            List<T> orderDetails = new();

            HashSet<string>? internalOrderIdsToCreateQueryFor = await GetInternalOrderIdsToRequestFromExchange(orderIdsInRestResponse, exchangeInstrumentKinds);
            foreach (string id in internalOrderIdsToCreateQueryFor)
            {
                if (_orders.TryGetValue(id, out SWOrder? swOrder) && swOrder.NumberOfRefreshAttempts < _numberOfGeneralOrderRefreshAttemps)
                {
                    try
                    {
                        swOrder.NumberOfRefreshAttempts += 1;
                        swOrder.LastReconTimeUTC = SWDateTime.UTCNow;

                        await Logger.Info($"Order recon process is going to query {PrivateExchange.ExchangeName.ToString()} for an order on symbolSW: {swOrder.SymbolSW}");
                        T orderDetail = await getOrderDetailMethod(swOrder.SymbolExchange, id);
                        orderDetails.Add(orderDetail);
                    }
                    catch (Exception ex)
                    {
                        await Logger.Info($"Order recon process encountered an exception for an order on {PrivateExchange.ExchangeName.ToString()} in symbolSW: {swOrder.SymbolSW}. ex.Message: {ex.Message}");
                    }
                }
            }

            List<SWEnsureOrderAddedInfo> orderInfos = _orderInfoBucket.Values.Where(i => exchangeInstrumentKinds.Contains(i.ExchangeInstrumentKind)).ToList();
            foreach (SWEnsureOrderAddedInfo order in orderInfos)
            {
                if (_orders.ContainsKey(order.ExchangeOrderId))
                {
                    await Logger.Info($"Order on {PrivateExchange.ExchangeName.ToString()} for symbolExchange: {order.SymbolExchange} is now in the internal dictionary.");
                    _orderInfoBucket.TryRemove(order.ExchangeOrderId, out _);
                    continue;
                }

                try
                {
                    order.NumberOfRefreshAttempts += 1;

                    await Logger.Info($"Order recon process is going to query {PrivateExchange.ExchangeName.ToString()} for an order on symbolExchange: {order.SymbolExchange}");
                    T orderDetail = await getOrderDetailMethod(order.SymbolExchange, order.ExchangeOrderId);
                    orderDetails.Add(orderDetail);
                }
                catch (Exception ex)
                {
                    await Logger.Info($"Order recon process encountered an exception for an order on {PrivateExchange.ExchangeName.ToString()} in symbolExchange: {order.SymbolExchange}. ex.Message: {ex.Message}");
                }
            }

            await updateOrdersMethod(orderDetails, false);

            orderInfos = _orderInfoBucket.Values.Where(i => exchangeInstrumentKinds.Contains(i.ExchangeInstrumentKind)).ToList();
            foreach (SWEnsureOrderAddedInfo order in orderInfos)
            {
                if (_orders.ContainsKey(order.ExchangeOrderId))
                {
                    await Logger.Info($"Order on {PrivateExchange.ExchangeName.ToString()} for symbolExchange: {order.SymbolExchange} is now in the internal dictionary.");
                    _orderInfoBucket.TryRemove(order.ExchangeOrderId, out _);
                    continue;
                }

                if (order.NumberOfRefreshAttempts >= _numberOfBucketOrderRefreshAttemps)
                {
                    await Logger.Info($"Order on {PrivateExchange.ExchangeName.ToString()} for symbolExchange: {order.SymbolExchange} is still not in the internal dictionary. The recon process has exceeded its number of retry attempts for this order.");
                    _orderInfoBucket.TryRemove(order.ExchangeOrderId, out _);
                    await NotifyOrderReconTriesExceeded(order.ExchangeOrderId);
                }
            }
        }

        /// <summary>
        /// Completes synchronously. A null _orders yields an empty set. Example: an order last
        /// reconciled at 10:00:00 is excluded at 10:00:45 and included at 10:01:01, provided the
        /// response omits its id.
        /// </summary>
        protected Task<HashSet<string>> GetInternalOrderIdsToRequestFromExchange(HashSet<string> orderIdsInRestResponse, List<ExchangeInstrumentKind> exchangeInstrumentKinds)
        {
            if (_orders == null)
            {
                return Task.FromResult<HashSet<string>>(new HashSet<string>());
            }

            return Task.FromResult<HashSet<string>>(_orders.Values.Where(o => o.IsActive() && exchangeInstrumentKinds.Contains(o.ExchangeInstrumentKind) && o.LastReconTimeUTC.AddMinutes(1) < SWDateTime.UTCNow).Select(o => o.Id).ToHashSet().Except(orderIdsInRestResponse).ToHashSet());
        }

        /// <summary>
        /// Parks an order in _orderInfoBucket so the next order reconciliation queries it.
        /// </summary>
        protected async Task EnsureThisOrderIsBroughtBackDuringRecon(SWEnsureOrderAddedInfo eoai)
        {
            // A blank id is logged at debug level and dropped, because the bucket is keyed by
            // exchange order id.
            if (string.IsNullOrWhiteSpace(eoai.ExchangeOrderId))
            {
                await Logger.Debug($"{PrivateExchange.ExchangeName.ToString()} wanted to add an order to buckets for recon, but its orderId was missing. Please send in logs for a developer to write code so this doesn't happen. Orders with failed tradeState should not be put into recon process.");
                return;
            }
            
            // TryAdd keeps an existing entry for the same id, together with its attempt count, and
            // ignores the new one.
            _orderInfoBucket.TryAdd(eoai.ExchangeOrderId, eoai);
        }

        /// <summary>
        /// Returns true once the order is in _orders or after its queried detail has been applied;
        /// returns false only when an exception occurs, after parking the order for reconciliation.
        /// </summary>
        protected virtual async Task<bool> EnsureThisOrderIsAddedToSWOrders<T>(SWEnsureOrderAddedInfo eoai, Func<string, Task<T>> orderQueryMethod, Func<List<T>, bool, Task> orderUpdateMethod)
        {
            try
            {
                decimal waitTime = await _exchangeServicePackage.OnlineMonitor.GetExchangeSpecificWaitTimeMilliseconds(Bob.ExchangeName);
                // The exchange-specific wait is split into ten polls. Example: 2000 ms gives ten
                // 200 ms delays, about two seconds in total before querying. Convert.ToInt32
                // rounds the decimal to the nearest integer, with halves going to even.
                int averageDelayMilliseconds = Convert.ToInt32(waitTime/10);
                for (int i = 0; i < 10; i++)
                {
                    if (_orders.ContainsKey(eoai.ExchangeOrderId))
                    {
                        return true;
                    }
                    await Task.Delay(averageDelayMilliseconds);
                }

                // The order is queried only after all ten polls have missed it.
                T orderDetail = await orderQueryMethod(eoai.ExchangeOrderId);
                // The order may have arrived through another path while the query ran; in that
                // case the update is skipped.
                if (_orders.ContainsKey(eoai.ExchangeOrderId))
                {
                    return true;
                }

                // Returns true right after the update, without checking _orders again.
                await orderUpdateMethod(new List<T>() { orderDetail }, false);
                await Logger.Info($"Sandwich ensured order with ExchangeOrderId {eoai.ExchangeOrderId} for SymbolExchange {eoai.SymbolExchange} on {PrivateExchange.ExchangeName.ToString()} {eoai.ExchangeInstrumentKind.ToString()} was added through the SW failover mechanism.");
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from the wait lookup, the query or the update sends the order to
                // the reconciliation bucket.
                await Logger.Error(ex, "EnsureThisOrderIsAddedToSWOrders");
                await EnsureThisOrderIsBroughtBackDuringRecon(eoai);
                return false;
            }
        }

        /// <summary>
        /// Same polling and fallback as the overload above, but the query delegate also receives
        /// the order's exchange symbol.
        /// </summary>
        protected virtual async Task<bool> EnsureThisOrderIsAddedToSWOrders<T>(SWEnsureOrderAddedInfo eoai, Func<string, string, Task<T>> orderQueryMethod, Func<List<T>, bool, Task> orderUpdateMethod)
        {
            try
            {
                // Same split as above: one tenth of the exchange wait time per poll, ten polls.
                decimal waitTime = await _exchangeServicePackage.OnlineMonitor.GetExchangeSpecificWaitTimeMilliseconds(Bob.ExchangeName);
                int averageDelayMilliseconds = Convert.ToInt32(waitTime/10);
                for (int i = 0; i < 10; i++)
                {
                    if (_orders.ContainsKey(eoai.ExchangeOrderId))
                    {
                        return true;
                    }
                    await Task.Delay(averageDelayMilliseconds);
                }

                T orderDetail = await orderQueryMethod(eoai.SymbolExchange, eoai.ExchangeOrderId);
                if (_orders.ContainsKey(eoai.ExchangeOrderId))
                {
                    return true;
                }

                await orderUpdateMethod(new List<T>() { orderDetail }, false);
                await Logger.Info($"Sandwich ensured order with ExchangeOrderId {eoai.ExchangeOrderId} for SymbolExchange {eoai.SymbolExchange} on {PrivateExchange.ExchangeName.ToString()} {eoai.ExchangeInstrumentKind.ToString()} was added through the SW failover mechanism.");
                return true;
            }
            catch (Exception ex)
            {
                // Failure parks the order for reconciliation, exactly as in the single-argument
                // overload.
                await Logger.Error(ex, "EnsureThisOrderIsAddedToSWOrders");
                await EnsureThisOrderIsBroughtBackDuringRecon(eoai);
                return false;
            }
        }
    }
}
