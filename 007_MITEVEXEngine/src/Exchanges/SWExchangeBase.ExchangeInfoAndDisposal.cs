/*
 * Covers four jobs of the exchange account object: reporting its status to subscribers, estimating
 * order sizes, building lookup keys for balances and positions, and checking API keys. It also
 * tears the account down on disposal. Status changes are written to the shared _swExchangeInfo,
 * flagged dirty, and pushed through _swExchangeInfoUpdatedBuffer only when that flag is set. Delta
 * subscribers each get their own buffer, stored in a dictionary keyed by callback, so
 * unsubscribing or disposing must remove the entry and hand the buffer back to the BufferManager.
 * Dispose first starts background removal notices, then detaches events, timers and buffers, and
 * finally disposes PrivateExchange.
 */
using ConcurrentCollections;
using MySqlConnector;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Services;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges
{
    public abstract partial class SWExchangeBase : IDisposable, ISWExchange
    {
        /// <summary>
        /// Subscribe adds the callback to the set and any other type removes it. Nothing here is
        /// asynchronous, so the method returns an already finished task.
        /// </summary>
        public Task SubscribeToSWExchangeInfo(SWSubscribeType subscribeType, Func<SWExchangeInfoDTO, Task> callback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
                _swExchangeInfoUpdatedSubscribers.Add(callback);
            else
                _swExchangeInfoUpdatedSubscribers.TryRemove(callback);

            return Task.CompletedTask;
        }

        private async Task PassAlongSWExchangeInfoUpdated(SWExchangeInfoDTO dto)
        {
            // Each callback is awaited in turn before the next is called, so a slow subscriber
            // delays the rest, and one that throws ends the loop for the callbacks after it.
            foreach (var callback in _swExchangeInfoUpdatedSubscribers)
                await callback(dto);
        }


        internal async Task UpdateLoadingStatus(SWExchangeLoadingStatus loadingStatus)
        {
            // The setter is expected to raise IsDirty when the value changes;
            // NotifySWExchangeInfoChanged only sends something when that flag is set.
            _swExchangeInfo.LoadingStatus = loadingStatus;
            await NotifySWExchangeInfoChanged();
        }

        protected async Task NotifySWExchangeInfoChanged()
        {
            // Calling this when nothing has changed sends nothing, so callers can invoke it freely
            // after every possible change. The flag is cleared only after the enqueue finishes.
            if (_swExchangeInfo.IsDirty)
            {
                await _swExchangeInfoUpdatedBuffer.Enqueue(SWExchangeInfo);
                _swExchangeInfo.IsDirty = false;
            }
        }

        protected void SetBaseCurrencyOnSWBalance(SWBalance balance, string baseCurrency)
        {
            balance.BaseCurrency = baseCurrency;
            // The classification is derived from the base currency alone, so both fields stay
            // consistent whenever this helper is used.
            balance.Classification = _classificationHelper.GetCoinClassification(baseCurrency);
        }

        /// <summary>
        /// Works out what a base-quantity order is worth in the quote currency. It prefers a live
        /// order book estimate and falls back to the currency converter when no snapshot arrives
        /// within the wait window.
        /// </summary>
        protected async Task<decimal?> GetSizeForQuantityInQuote(SWPlaceOrder order, SWInstrument swInstrument)
        {
            OrderBookSnapshot? snapshot = null;

            Func<OrderBookSnapshot, Task> callBack = (orderBookSnapshot) =>
            {
                // The callback only records the latest snapshot; the polling loop below reads this
                // captured variable.
                snapshot = orderBookSnapshot;
                return Task.CompletedTask;
            };

            var sub = new SWOrderBookSubscription(callBack, swInstrument, (OrderbookQuantityCurrencyType)swInstrument.DefaultQuantityCurrencyType);

            try
            {
                await Bob.SubscribeToSWFullOrderBook(SWSubscribeType.Subscribe, swInstrument.SymbolSW, sub);

                // Total wait is at most 10 ms plus ten 100 ms polls, roughly one second, before
                // falling back to conversion.
                await Task.Delay(10);

                for (var i = 0; i < 10; i++) // check if orderbook is populated
                {
                    if (snapshot != null)
                        break;
                    await Task.Delay(100);
                }

                if (snapshot != null)
                {
                    // Example: a quantity of 2 filling at an average price of 50 returns 100 in
                    // quote units.
                    var marketFill = snapshot.EstimateMarketFill(order.Quantity);
                    return order.Quantity * marketFill.AveragePrice;
                }
                else
                {
                    var conversion = await CurrencyConverter.ConvertCurrency(swInstrument.BaseCurrency, swInstrument.QuoteCurrency, order.Quantity, PrivateExchange.ExchangeName, PrivateExchange.ExchangeSite);
                    if (conversion.ReturnedValue != null)
                        return Math.Abs(conversion.ReturnedValue.Value);

                    throw new Exception($"Currency converter could not convert from {swInstrument.BaseCurrency} to {swInstrument.QuoteCurrency} for order for exchange {PrivateExchange.ExchangeName} for market order. @Developers: If we're seeing this message, consider adding another failover mechanism to make this more robust.");
                }
            }
            finally
            {
                // Runs on every path, including the throw above, so the temporary order book
                // subscription never outlives this call.
                await Bob.SubscribeToSWFullOrderBook(SWSubscribeType.UnSubscribe, swInstrument.SymbolSW, sub);
            }
        }

        internal string GetBalanceKey(WebService.Models.ExchangeInstrumentKind exchangeInstrumentKind, string baseCurrency, string house = "")
        {
            // Keys are pipe-joined and the house part defaults to empty. For example, base "BTC"
            // with no house gives "<kind>|BTC|", keeping the trailing separator, so keys built
            // with and without a house never collide.
            return $"{exchangeInstrumentKind}|{baseCurrency}|{house}";
        }

        internal string GetPositionKey(AccountInstrument ai, PositionSide positionSide, MarginMode marginMode)
        {
            // Delegates to the string overload so both overloads produce identical keys for the
            // same account instrument.
            return GetPositionKey(ai.SymbolSW, ai.ExchangeInstrumentKind, positionSide, marginMode);
        }

        internal string GetPositionKey(string symbolSW, WebService.Models.ExchangeInstrumentKind exchangeInstrumentKind, PositionSide positionSide, MarginMode marginMode)
        {
            return $"{symbolSW}|{exchangeInstrumentKind}|{positionSide}|{marginMode}";
        }

        /// <summary>
        /// No index by symbol exists, so every combination of 3 sides and 2 margin modes is probed,
        /// giving at most six lookups. Results come back in Long, Short, Net order, with Isolated
        /// before Cross within each side.
        /// </summary>
        protected List<SWPosition> GetPositionsForSymbolAndKind(string symbolSW, WebService.Models.ExchangeInstrumentKind exchangeInstrumentKind)
        {
            List<SWPosition> result = new List<SWPosition>();
            foreach (PositionSide positionSide in new List<PositionSide> { PositionSide.Long, PositionSide.Short, PositionSide.Net })
            {
                foreach (MarginMode marginMode in new List<MarginMode> { MarginMode.Isolated, MarginMode.Cross })
                {
                    string positionKey = GetPositionKey(symbolSW, exchangeInstrumentKind, positionSide, marginMode);
                    SWPosition pos;
                    if (_positions.TryGetValue(positionKey, out pos))
                    {
                        result.Add(pos);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Does the same probing as the overload above, but builds keys from an AccountInstrument.
        /// </summary>
        protected List<SWPosition> GetPositionsForSymbolAndKind(AccountInstrument ai)
        {
            List<SWPosition> result = new List<SWPosition>();
            foreach (PositionSide positionSide in new List<PositionSide> { PositionSide.Long, PositionSide.Short, PositionSide.Net })
            {
                foreach (MarginMode marginMode in new List<MarginMode> { MarginMode.Isolated, MarginMode.Cross })
                {
                    string positionKey = GetPositionKey(ai, positionSide, marginMode);
                    SWPosition pos;
                    if (_positions.TryGetValue(positionKey, out pos))
                    {
                        result.Add(pos);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Runs detached from the caller, so the method returns at once. Errors are logged, and a
        /// failure while logging is swallowed so the background task never faults.
        /// </summary>
        protected void UnsubscribeFromAllSWPricesInTheBackground(Func<SWPriceDTO, Task> callBack)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    if (Bob is null)
                    {
                        return;
                    }
                    // One unsubscribe is sent per held position, so a symbol with several
                    // positions is unsubscribed more than once.
                    foreach (KeyValuePair<string, SWPosition> entry in _positions)
                    {
                        await Bob.SubscribeToSWPrices(SWSubscribeType.UnSubscribe, entry.Value.SymbolSW, callBack);
                    }
                }
                catch (Exception ex) { try { await Logger.Error(ex, nameof(UnsubscribeFromAllSWPricesInTheBackground)); } catch (Exception) { } }
            });
        }

        /// <summary>
        /// Like the overload above, but it only touches positions of the given instrument kind and
        /// checks Bob for each entry rather than once.
        /// </summary>
        protected void UnsubscribeFromAllSWPricesInTheBackground(WebService.Models.ExchangeInstrumentKind exchangeInstrumentKind, Func<SWPriceDTO, Task> callBack)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    foreach (KeyValuePair<string, SWPosition> entry in _positions)
                    {
                        if (entry.Value.ExchangeInstrumentKind == exchangeInstrumentKind && Bob != null)
                        {
                            await Bob.SubscribeToSWPrices(SWSubscribeType.UnSubscribe, entry.Value.SymbolSW, callBack);
                        }
                    }
                }
                catch (Exception ex) { try { await Logger.Error(ex, nameof(UnsubscribeFromAllSWPricesInTheBackground)); } catch (Exception) { } }
            });
        }


        /// <summary>
        /// Keys are copied to a list first so entries can be removed while iterating. Each removed
        /// buffer is returned to the BufferManager, and the final Clear drops anything added in the
        /// meantime.
        /// </summary>
        private void DisposeOfSubscriberDictionary<T1, T2>(SWConcDictionary<T1, SWBuffer<T2>> subscribers) where T1 : notnull
        {
            foreach (T1 key in subscribers.Keys.ToList())
            {
                if (subscribers.TryRemove(key, out SWBuffer<T2> buffer))
                    _exchangeServicePackage.BufferManager.DisposeOfBuffer(buffer);
            }
            subscribers.Clear();
        }


        /// <summary>
        /// Validation failures are recorded in _accountInitializationErrors and the KeyValid status
        /// is pushed to subscribers. Nothing is thrown, so callers decide from the returned result.
        /// </summary>
        public async Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameter)
        {
            var validationresult = new SWApiKeyValidationResultInfo();
            try
            {
                validationresult = await PrivateExchange.ValidateApiKey(validationParameter);
                _swExchangeInfo.KeyValid = validationresult.Valid;
                await NotifySWExchangeInfoChanged();
                if (!validationresult.Valid)
                    if (!string.IsNullOrEmpty(validationresult.Error))
                        _accountInitializationErrors.Add(validationresult.Error);
                    else
                        _accountInitializationErrors.Add($"The key is not valid. There is no further information from the exchange. Please refresh API keys on the exchange website and try again.");

                // A missing expiry counts as DateTime.MaxValue, so keys without an expiry never
                // count as expired here.
                if ((validationresult.Expiry ?? DateTime.MaxValue) < SWDateTime.UTCNow)
                {
                    validationresult.Valid = false;
                    _swExchangeInfo.KeyValid = validationresult.Valid;
                    await NotifySWExchangeInfoChanged();
                    validationresult.Error = $"Key expired for account: {Key.AccountName}. The account will not be loaded. Please refresh API keys on the exchange website and try again.";
                }
            }
            catch (Exception ex)
            {
                // An exception from the exchange is turned into an invalid result whose message
                // becomes the error text.
                validationresult.Valid = false;
                validationresult.Error = ex.Message;
                _swExchangeInfo.KeyValid = validationresult.Valid;
                if (!string.IsNullOrEmpty(validationresult.Error))
                    _accountInitializationErrors.Add(validationresult.Error);
                else
                    _accountInitializationErrors.Add($"The key is not valid. There is no further information from the exchange. Please refresh API keys on the exchange website and try again.");
                await NotifySWExchangeInfoChanged();
                // don't throw any exception here - that way the Account won't be loaded and the error is in place.

            }
            finally
            {
                // Runs after both success and failure. Each stored error that matches a configured
                // override for this exchange is replaced by the override's text, as long as that
                // text is not empty.
                for (int i = 0; i < _accountInitializationErrors.Count; i++)
                {
                    if (_exchangeServicePackage.ExchangeErrorHelper.TryGetExchangeErrorOverrideContainingMessage(Key.ExchangeName, _accountInitializationErrors[i], out ExchangeErrorOverride eo) && !string.IsNullOrEmpty(eo.NewTextMessage))
                    {
                        _accountInitializationErrors[i] = eo.NewTextMessage;
                    }
                }
            }
            return validationresult;
        }

        public async Task<Dictionary<string, List<object>>> GetHistoricalTrades(HistoricalTradesParams historicalTradesParams)
        {
            return await PrivateExchange.GetHistoricalTrades(historicalTradesParams);
        }


        public override string ToString()
        {
            // Gives exchange and account name, for example "X - Y", so log lines identify the
            // account.
            return $"{Key.ExchangeName} - {Key.AccountName}";
        }

        private async Task NotifyBPOFRemovedAndClearSubscriberDictionaries()
        {
            // The four removal notices run concurrently, and WithAggregatedExceptions collects
            // their failures. They must finish before the dictionaries below are emptied, so
            // subscribers still get the notices through their buffers.
            await Task.WhenAll(new List<Task>
            {
                NotifyAllBalancesRemoved(),
                NotifyAllOrdersRemoved(),
                NotifyAllPositionsRemoved(),
                NotifyAllFillsRemoved()
            }).WithAggregatedExceptions();

            DisposeOfSubscriberDictionary(_balanceDeltaSubscribers);
            DisposeOfSubscriberDictionary(_positionDeltasSubscribers);
            DisposeOfSubscriberDictionary(_orderDeltaSubscribers);
            DisposeOfSubscriberDictionary(_fillDeltaSubscribers);

        }

        public virtual void Dispose()
        {
            // Marked first so status consumers see the disposed state. The removal notices then
            // run in the background while the rest of disposal continues synchronously.
            _swExchangeInfo.IsDisposed = true;
            _ = Task.Run(async () =>
            {
                try { await NotifyBPOFRemovedAndClearSubscriberDictionaries(); } catch (Exception ex) { try { await Logger.Error(ex, nameof(Dispose)); } catch (Exception) { } }
            });

            // Event handlers are detached before PrivateExchange is disposed, so no callbacks
            // arrive into this object after teardown.
            PrivateExchange.OnRestRequestFeedback -= PrivateExchange_OnRestRequestFeedback;
            PrivateExchange.OnRequestorHealthUpdate -= PrivateExchange_OnRequestorHealthUpdate;
            PrivateExchange.Requestor.SyncContext.OnRateLimitsChanged -= SyncContext_OnRateLimitsChanged;
            // Each timer is disposed and then set to null, so a repeated Dispose call skips it
            // through the null-conditional check.
            _bpoReconTimer?.Dispose();
            _bpoReconTimer = null;
            _balancesTimer?.Dispose();
            _balancesTimer = null;
            _slowChangingDataPushingTimer?.Dispose();
            _slowChangingDataPushingTimer = null;
            if (Bob != null)
                Bob.SubscribeToSWInstrumentDeltas(SWSubscribeType.UnSubscribe, Bob_SWInstrumentsUpdated);

            _exchangeServicePackage.BufferManager.DisposeOfBuffer(_accountInstrumentsNotificationBuffer);
            _exchangeServicePackage.BufferManager.DisposeOfBuffer(_onRateLimitUpdatesBuffer);
            _exchangeServicePackage.BufferManager.DisposeOfBuffer(_onRequestorHealthUpdatesBuffer);
            _exchangeServicePackage.BufferManager.DisposeOfBuffer(_onRestRequestFeedbackBuffer);
            _exchangeServicePackage.BufferManager.DisposeOfBuffer(_swExchangeInfoUpdatedBuffer);
            _accountInstruments.Clear();

            // Called last because the event unsubscriptions above still use PrivateExchange and
            // its Requestor.
            PrivateExchange?.Dispose();
        }

        /// <summary>
        /// Each callback gets its own buffer, and subscribing a callback that is already present
        /// does nothing, so no second snapshot is sent. Unsubscribing removes the callback and
        /// returns its buffer to the BufferManager.
        /// </summary>
        private async Task SubscribeToDeltasHelper<T, TData>(SWSubscribeType subscribeType, SWConcDictionary<Func<T, Task>, SWBuffer<T>> subscriberDictionary, Func<T, Task> callBack, bool includeSnapshot, Func<List<TData>> getSnapshotMethod) where T : SWAccountNotification<TData>, new()
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (!subscriberDictionary.TryGetValue(callBack, out SWBuffer<T> buffer))
                {
                    buffer = CreateAllItemSWBuffer(callBack);

                    // The snapshot is enqueued before the buffer is published in the dictionary,
                    // so it reaches the subscriber ahead of any delta delivered through that
                    // buffer.
                    if (includeSnapshot)
                    {
                        var notification = new T { ApiKeyUniqueId = Key.UniqueId, AddedOrUpdated = getSnapshotMethod() };
                        await buffer.Enqueue(notification);
                    }

                    subscriberDictionary.TryAdd(callBack, buffer);
                }
            }
            else
            {
                if (subscriberDictionary.TryRemove(callBack, out SWBuffer<T> buffer))
                    _exchangeServicePackage.BufferManager.DisposeOfBuffer(buffer);
            }
        }
    }
}
