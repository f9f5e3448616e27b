/*
 * Handles the stop and wind-down side of a session algo. It covers read-only views of the algo's
 * orders, fills and average fill price, and the Stop flow, which checks state, halts timers,
 * cancels orders, optionally sweeps the remainder and then drops market-data subscriptions in
 * fire-and-forget tasks. It also holds the virtual hooks subclasses override, persistence
 * serialisation, currency conversion of the order size at creation, and the thinning of feedback
 * snapshots that doubles the capture interval. The shared state is the `_orders` container and
 * `_algoInfoBase`; `UpdateOrdersAndUnfilledOrdersFlag` keeps them in step with order
 * notifications, filtered by the algo's GUID.
 */
using MessagePack;
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using MITEVEX.Engine.Algos.Execution.Models;
using MITEVEX.Engine.Utilities;
using MITEVEX.Engine.Exchanges;
using log4net;
using MITEVEX.Utilities.Buffers;


namespace MITEVEX.Engine.Algos.Execution
{
    public abstract partial class SessionAlgoBase<TParams, TFeedback, TExpectations> : ISessionAlgo, IDisposable
        where TParams : ExecutionAlgoParameters
        where TFeedback : ExecutionAlgoFeedbackDTO
        where TExpectations : AlgoExpectations
    {
        public bool Completed()
        {
            // The algo counts as completed exactly when the data-capture and feedback timer should
            // stop, so both decisions share one rule.
            return ShouldStopDataCaptureAndFeedbackTimer();
        }

        public List<SWTradeDTO> GetSWTradesInTheFirstTwoMinutesFromStartTime()
        {
            // Returns a list copy so callers can enumerate it while the queue keeps changing.
            return _tradeQueueForFirstTwoMinutes.ToList();
        }

        public List<SWOrderDTO> GetOrders()
        {
            return _orders.ValuesList;
        }

        public List<SWFillDTO> GetFills()
        {
            return _fills.ValuesList;
        }

        public decimal? GetFillPrice()
        {
            // Works on one snapshot of the order values, so both sums below see the same set of
            // orders.
            var myOrders = _orders.ValuesList;
            // Orders with no filled quantity add nothing to either sum.
            var myTotalFilledQuantity = myOrders.Sum(x => x.FilledQuantity);
            var weightedAveragePrice = myOrders.Sum(x => (x.AveragePrice * x.FilledQuantity));
            // Volume-weighted average: filled 2 at 100 and 3 at 110 gives (200 + 330) / 5 = 106.
            // When nothing has filled, it returns null instead of dividing by zero.
            return myTotalFilledQuantity == 0.0m ? null : (weightedAveragePrice / myTotalFilledQuantity);
        }

        public List<SWOrderDTO> GetActiveOrders()
        {
            // A null `_orders` container yields an empty list rather than an exception.
            return _orders?.Values.Where(o => o.IsActive).ToList() ?? new List<SWOrderDTO>();
        }

        /// <summary>
        /// Algos can only Halt and Sweep when in an Active state.
        /// </summary>
        /// <returns></returns>
        public HashSet<AlgorithmState> GetPermissibleHaltAndSweepStates()
        {
            // Builds a fresh set on every call. Stop uses it for the halt-and-sweep state check
            // and joins it into the warning text.
            return new HashSet<AlgorithmState>()
            {
                AlgorithmState.Running,
            };
        }

        /// <summary>
        /// This runs once both when new and when recovering.
        /// </summary>
        protected virtual async Task AlgoSpecificStartupWork()
        {
            // The base does nothing. Subclasses override it to add their own startup steps.
            await Task.CompletedTask;
        }

        public virtual async Task Stop(AlgorithmStopReason stopReason)
        {
            try
            {
                // Halt-and-sweep checks against the permissible-state set, while every other stop
                // reason requires exactly Running. A failed check only logs a warning and returns,
                // leaving all state untouched.
                if(stopReason == AlgorithmStopReason.HaltAndSweepRemaining)
                {
                    var permissibleHaltAndSweepStates = GetPermissibleHaltAndSweepStates();
                    if(!permissibleHaltAndSweepStates.Contains(_algoInfoBase.State))
                    {
                        var permissibleStates = string.Join(" or ", permissibleHaltAndSweepStates);
                        await AddWarningLogEntryAndNotify($"{_algoInfoBase.AlgoName} Algo was not in an expected state - can only halt & sweep remaining when state is {permissibleStates}.", false);
                        return;
                    }
                }
                else
                {
                    if (_algoInfoBase.State != AlgorithmState.Running)
                    {
                        await AddWarningLogEntryAndNotify($"{_algoInfoBase.AlgoName} Algo was not in a '{AlgorithmState.Running}' state - can only stop an algo when its state is '{AlgorithmState.Running}'.", false);
                        return;
                    }
                }

                // Passing Timeout.Infinite for both due time and period disables each timer. They
                // are silenced before the state changes, so no tick runs against a half-stopped
                // algo.
                _timer?.Change(Timeout.Infinite, Timeout.Infinite);
                _dataCaptureAndFeedbackTimer?.Change(Timeout.Infinite, Timeout.Infinite);
                // The state, end time and stop reason are recorded before orders are cancelled, so
                // the notifications raised afterwards already show the algo as Stopped.
                _algoInfoBase.State = AlgorithmState.Stopped;
                _algoInfoBase.EndedUTC = _clock.UTCNow;
                _algoInfoBase.AlgoStopReason = stopReason;
                await AddLogEntryAndNotify(stopReason);
                // Open orders are cancelled before any sweep, so the sweep starts without the
                // algo's resting orders still working.
                await CancelAllOpenOrdersInternal();

                if (stopReason == AlgorithmStopReason.HaltAndSweepRemaining)
                {
                    await SweepRemaining();
                    await KeepForceUpdatingOrdersFor30SecondsAfterSweeping();
                }

                // The algo info is logged again after cancelling and sweeping, so it reflects the
                // final state.
                await AddLogEntryAndNotify(_algoInfoBase);

                // When stopping normally, ignore exceptions when unsubscribing because the subscriptions
                // may already have been removed.
                var ignoreExceptionsWhenUnsubscribing = stopReason == AlgorithmStopReason.Manually;
                // The unsubscribes run in background tasks, so they may still be in progress when
                // Stop returns.
                StopPublicAndOnlineMonitorSubscriptions(ignoreExceptionsWhenUnsubscribing);

                // The subclass stop hook runs last, after the base has finished its own wind-down.
                await AlgoSpecificStopWork();
            }
            catch (Exception ex)
            {
                // Any exception from the stop sequence goes first to the common handler and then
                // to the subclass hook. Steps after the failing one do not run.
                await HandleExceptionInMainCodePath(ex);
                await AlgoSpecificExceptionHandling(ex);
            }
        }

        /// <summary>
        /// This runs when stopping the algo.
        /// </summary>
        protected virtual async Task AlgoSpecificStopWork()
        {
            // The base does nothing, so subclasses without extra teardown need no override.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Override this method to do organisation-specific stuff
        /// </summary>
        /// <param name="ex"></param>
        protected virtual async Task AlgoSpecificExceptionHandling(Exception ex)
        {
            // The base does nothing. It is called from Stop's catch block after the common
            // exception handling.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Do organisation-specific stuff
        /// </summary>
        /// <param name="swTrade"></param>
        /// <returns></returns>
        public virtual async Task AlgoSpecificOnTradesWork(SWTradeDTO swTrade)
        {
            // The base does nothing. It is public so that code outside the class can pass each
            // trade through.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Do organisation-specific stuff with book
        /// </summary>
        /// <returns></returns>
        protected virtual async Task AlgoSpecificWouldFillWork(decimal priceToSweepRemainder, decimal remainingVolume)
        {
            // The base does nothing with the sweep price and remaining volume it receives.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Cancels this algo's open orders when it is in a terminal state and returns its info.
        /// </summary>
        public virtual async Task<AlgoInfoDTO> CancelAllOpenOrdersForAlgoInTerminalStateAndReturnAlgoInfo()
        {
            // Outside a terminal state it only warns and still returns the current algo info, with
            // no orders cancelled.
            if (!IsInTerminalState())
            {
                await AddWarningLogEntryAndNotify($"Cannot cancel all open orders on algo {_algoInfoBase.AlgoName} when its state is '{_algoInfoBase.State}'.", false);
            }
            else
            {
                // The call writes `_swExchange` through its out parameter before the exchange is
                // queried below.
                RaiseExceptionIfAccountOrSWExchangeIsNull(out _swExchange);

                // Takes the exchange's own order list, not `_orders`, limited to active orders
                // whose client order ids this algo manages.
                var thisAlgosOpenOrders = _swExchange.GetOrders()
                    .Where(o => o.IsActive && ManagesClientOrderId(o.ClientOrderId))
                    .Select(o => o.GetDTO()).ToList();

                await CancelOrders(thisAlgosOpenOrders);

                // Give the orders time
                await Task.Delay(500);

                // for the halt and sweep feature, we need to know: HadUnfilledOrders
                _algoInfoBase.HadUnfilledOrders = _swExchange.GetOrders().Where(o => o.IsActive && ManagesClientOrderId(o.ClientOrderId)).Count() > 0;

                // add to possible persistence
                _executionAlgoManager.AddAlgoToTemporaryHistoricalAlgosForPersistence(this);
            }

            return _algoInfoBase.GetDTO();
        }

        public async Task AcknowledgeFailedAlgoOrders()
        {
            // Copies the failed count into the acknowledged count, so the two counts match after
            // this call.
            var localNumberOfFailedOrders = _algoFeedbackBase.NumberOfFailedOrders;
            _algoFeedbackBase.NumberOfAcknowledgedFailedOrders = localNumberOfFailedOrders;

            // only send if something's changed
            if (!_algoFeedbackBase.IsDirty)
            {
                // Nothing is enqueued while the feedback is not marked dirty.
                return;
            }

            // Send to the client so that its internal feedback gets acknowledged.
            var localFeedbackSnapshot = _algoFeedbackBase.GetDTO();
            // The snapshot is taken before the dirty flag is cleared, so the enqueued DTO carries
            // the acknowledged count.
            _algoFeedbackBase.IsDirty = false;

            await _feedbackNotificationBuffer.Enqueue(localFeedbackSnapshot); ;
        }

        /// <summary>
        /// Returns a new AlgoOverview that references this object, too..
        /// </summary>
        /// <returns></returns>
        public AlgoOverview GetAlgoOverviewExHash()
        {
            // Each call builds a new overview that wraps this algo instance.
            return new AlgoOverview(this);
        }

        public virtual string GetSerialisedAlgoToPersist()
        {
            // An algo loaded from cache persists its cached logs, not the recent-log view.
            var persistObject = new PersistedSessionAlgo<TParams, TFeedback, TExpectations>()
            {
                AlgoInfo = GetAlgoInfo(),
                AlgoParams = GetParams(),
                AlgoFeedback = GetFeedback(),
                RecentAlgoLogs = _wasLoadedFromCache ? _cachedLogs : GetRecentAlgoLogs(),
                AlgoExpectationsBase = GetAlgoExpectations(),
                AlgoFeedbackSnapshots = GetFeedbackSnapshots()
            };

            // Use System.Text.Json - this will ignore anything that the public interface holds as [JsonIgnore]
            return SWSerializer.Serialize(persistObject);
        }

        public async Task SetUserCurrencyTotalOrderAmountAtCreation()
        {
            // The user's base currency is recorded first, since it is the target of the conversion
            // below.
            _algoFeedbackBase.UserCurrencyAtTimeOfCreation = _algosServicePackage.EngineSettingsService.GetUserBaseCurrency();

            // start with instrument currency
            var fromCurrency = _algoParams.AccountInstrument.GetDefaultQuantityCurrency();
            // start with what's in the DB
            var quantity = _algoParams.TotalOrderQuantity;


            // but if instrument currency is multiplier, change the fromCurrency to multiplier currency & multiply by multiplier
            if (_algoParams.AccountInstrument.DefaultQuantityCurrencyType == CurrencyType.MultiplierCurrency)
            {
                // For multiplier-quoted instruments, the quantity is expressed in the multiplier
                // currency: 2 contracts with multiplier 100 become 200. A null multiplier counts
                // as 1, so the quantity stays as it is.
                fromCurrency = _algoParams.AccountInstrument.GetMultiplierCurrency();
                var multiplier = _algoParams.AccountInstrument.Multiplier ?? 1.0m;
                quantity = _algoParams.TotalOrderQuantity * multiplier;
            }

            // convert
            var conversionResultCont = await _algosServicePackage.TheCurrencyConverter.ConvertCurrency(fromCurrency,
                                                                                                        _algoFeedbackBase.UserCurrencyAtTimeOfCreation,
                                                                                                        quantity,
                                                                                                        _algoParams.AccountInstrument.ExchangeName,
                                                                                                        _algoParams.AccountInstrument.ExchangeSite);
            // only overwrite when a value was returned
            if (conversionResultCont.ReturnedValue != null)
            {
                // When the converter returns no value, any earlier converted total is kept
                // unchanged.
                _algoFeedbackBase.TotalOrderQuantityInCurrentUserCurrency = conversionResultCont.ReturnedValue.Value;
            }
        }

        private static long GetDataCaptureAndFeedbackTimerIntervalMilliseconds()
        {

            // Returns the static default, not the per-instance
            // `_dataCaptureAndFeedbackTimerInterval` that
            // ReduceFeedbackSnapshotsAndReturnNewTimerIntervalIfNecessary doubles.
            return _defaultDataCaptureAndFeedbackTimerInterval;
        }

        protected static int GetDataCaptureAndFeedbackTimerIntervalSeconds()
        {
            var milliseconds = GetDataCaptureAndFeedbackTimerIntervalMilliseconds();
            // Integer division truncates: 15000 ms gives 15 and 1500 ms gives 1.
            var seconds = milliseconds / 1000;
            if (seconds < int.MinValue || seconds > int.MaxValue)
            {
                // Handle the case where seconds is out of int range
                return 0;
            }
            // Any value outside the int range has already returned 0 above.
            return (int)seconds;
        }

        /// <summary>
        /// Starts at the static default and doubles each time the snapshots are halved, so every
        /// instance tracks its own interval.
        /// </summary>
        private long _dataCaptureAndFeedbackTimerInterval = _defaultDataCaptureAndFeedbackTimerInterval;

        /// <summary>
        /// When the snapshots reach their maximum count, merges each pair of snapshots into one
        /// and doubles the timer interval.
        /// </summary>
        private long ReduceFeedbackSnapshotsAndReturnNewTimerIntervalIfNecessary()
        {
            // Nothing changes below the maximum count, and the current interval is returned as it
            // is.
            if (_feedbackSnapshots.Count >= _algoInfoBase.MaxNumberOfItemsInFeedbackSnapshots)
            {
                var currentSnapshots = _feedbackSnapshots.ToList();
                var reducedSnapshots = new List<ExecutionAlgoFeedbackDTO>();

                // Steps through consecutive pairs (0,1), (2,3) and so on. With 5 snapshots it
                // merges two pairs and leaves index 4 for the odd-count step.
                for (int i = 0; i <= currentSnapshots.Count - 2; i += 2)
                {
                    var first = currentSnapshots[i];
                    var second = currentSnapshots[i + 1];

                    // When both values exist, their mean is kept. When only the second has one, it
                    // is copied over. When only the first has one, it stays as it is.
                    if (first.PeriodicSweepPrice.HasValue && second.PeriodicSweepPrice.HasValue)
                    {
                        first.PeriodicSweepPrice = (first.PeriodicSweepPrice.Value + second.PeriodicSweepPrice.Value) / 2m;
                    }
                    else if (second.PeriodicSweepPrice.HasValue)
                    {
                        first.PeriodicSweepPrice = second.PeriodicSweepPrice;
                    }

                    if (first.MarketTWAP.HasValue && second.MarketTWAP.HasValue)
                    {
                        first.MarketTWAP = (first.MarketTWAP.Value + second.MarketTWAP.Value) / 2m;
                    }
                    else if (second.MarketTWAP.HasValue)
                    {
                        first.MarketTWAP = second.MarketTWAP;
                    }

                    // The first snapshot of each pair is changed in place and kept, so the merged
                    // snapshot keeps the first one's other fields.
                    reducedSnapshots.Add(first);
                }

                // keep the last one if the count is odd
                if (currentSnapshots.Count % 2 != 0 && currentSnapshots.Count > 0)
                {
                    // With an odd count, the unpaired last snapshot is kept unmerged: 5 snapshots
                    // become 3.
                    reducedSnapshots.Add(currentSnapshots[currentSnapshots.Count - 1]);
                }

                _feedbackSnapshots = new List<ExecutionAlgoFeedbackDTO>(reducedSnapshots);
                // Halving the snapshots while doubling the interval keeps the same time span
                // covered with half the points, e.g. 10000 ms becomes 20000 ms.
                _dataCaptureAndFeedbackTimerInterval *= 2;
            }

            return _dataCaptureAndFeedbackTimerInterval;
        }

        protected virtual async Task AlgoSpecificFeedbackWork()
        {
            // The base does nothing. Subclasses override it to add their own periodic feedback
            // steps.
            await Task.CompletedTask;
        }

        private void UnsubscribeFromOrdersInTheBackground(int delay = 0)
        {
            // Fire-and-forget: the caller never awaits this task, so any failure is reported only
            // through the log entries in the catch block.
            _ = Task.Run(async () =>
            {
                try
                {
                    if (delay > 0) await Task.Delay(delay);
                    // With no exchange set, the unsubscribe is skipped, yet the info entry below
                    // is still logged.
                    if (_swExchange is not null)
                       await _swExchange.SubscribeToOrderDeltas(SWSubscribeType.UnSubscribe, OnOrders, false);
                   
                    await AddInfoLogEntryAndNotify("Unsubscribed from Orders.");
                }
                catch (Exception ex)
                {
                    await AddWarningLogEntryAndNotify("There was an exception when unsubscribing from Orders.");
                    await AddLogEntryAndNotify(ex);
                }
            });
        }

        private void UnsubscribeFromFillsInTheBackground(int delay = 0)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    if (delay > 0) await Task.Delay(delay);
                    // Unsubscribes the same OnFills handler, with the same final flag, that the
                    // fill-delta subscription call takes.
                    if (_swExchange is not null)
                        await _swExchange.SubscribeToFillDeltas(SWSubscribeType.UnSubscribe, OnFills, false);

                    await AddInfoLogEntryAndNotify("Unsubscribed from Fills.");
                }
                catch (Exception ex)
                {
                    await AddWarningLogEntryAndNotify("There was an exception when unsubscribing from Fills.");
                    await AddLogEntryAndNotify(ex);
                }
            });
        }

        private void UnsubscribeFromPositionsIntheBackground(int delay = 0)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    if (delay > 0) await Task.Delay(delay);
                    // Like the order and fill variants, a failure here is always logged; there is
                    // no ignore flag.
                    if (_swExchange is not null)
                       await _swExchange.SubscribeToPositionsDeltas(SWSubscribeType.UnSubscribe, OnPositions, false);

                    await AddInfoLogEntryAndNotify("Unsubscribed from Positions.");
                }
                catch (Exception ex)
                {
                    await AddWarningLogEntryAndNotify("There was an exception when unsubscribing from Positions.");
                    await AddLogEntryAndNotify(ex);
                }
            });
        }

        private void UnsubscribeFromReconFeedbackIntheBackground(int delay = 0)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    if (delay > 0) await Task.Delay(delay);
                    // The recon feedback call takes only the subscribe type and handler, with no
                    // extra flag.
                    if (_swExchange is not null)
                        await _swExchange.SubscribeToReconFeedback(SWSubscribeType.UnSubscribe, OnReconFeedback);
                    
                    await AddInfoLogEntryAndNotify("Unsubscribed from Recon Feedback.");
                }
                catch (Exception ex)
                {
                    await AddWarningLogEntryAndNotify("There was an exception when unsubscribing from Recon Feedback.");
                    await AddLogEntryAndNotify(ex);
                }
            });
        }

        private void UnsubscribeFromPrivateDataIntheBackground(int delay = 0)
        {
            // The four unsubscribes start as independent tasks with the same delay, so they can
            // finish in any order.
            UnsubscribeFromOrdersInTheBackground(delay);
            UnsubscribeFromFillsInTheBackground(delay);
            UnsubscribeFromPositionsIntheBackground(delay);
            UnsubscribeFromReconFeedbackIntheBackground(delay);
        }

        private void UnsubscribeFromFullOrderBookInTheBackground(bool ignoreExceptionsWhenUnsubscribing)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    // Rebuilds the subscription object from the same handler, instrument and
                    // quantity currency type so the book source can match and remove it.
                    if (_swExchange?.Bob != null)
                        await _swExchange.Bob.SubscribeToSWFullOrderBook(SWSubscribeType.UnSubscribe, _algoParams.AccountInstrument.SymbolSW, new SWOrderBookSubscription(OnOrderBook, _algoParams.AccountInstrument, (OrderbookQuantityCurrencyType)_algoParams.AccountInstrument.DefaultQuantityCurrencyType));

                    await AddInfoLogEntryAndNotify("Unsubscribed from Order Book (Full Book).");
                }
                catch (Exception ex)
                {
                    // When asked to ignore exceptions, a failure is dropped silently, without the
                    // warning or the exception entry.
                    if (ignoreExceptionsWhenUnsubscribing) return;
                    await AddWarningLogEntryAndNotify("There was an exception when unsubscribing from Order Book (Full Book).");
                    await AddLogEntryAndNotify(ex);
                }
            });
        }
        private void UnSubscribeFromTradesInTheBackground(bool ignoreExceptionsWhenUnsubscribing, int delay = 0)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    // Stop passes a 5000 ms delay here, so trades keep arriving for a while after
                    // the order book has been dropped.
                    if (delay > 0) await Task.Delay(delay);
                    if (_swExchange?.Bob is not null)
                        await _swExchange.Bob.SubscribeToSWTrades(SWSubscribeType.UnSubscribe, _algoParams.AccountInstrument.SymbolSW, OnTrades);

                    await AddInfoLogEntryAndNotify("Unsubscribed from Trades.");
                }
                catch (Exception ex)
                {
                    if(ignoreExceptionsWhenUnsubscribing) return;

                    await AddWarningLogEntryAndNotify("There was an exception when unsubscribing from Trades.");
                    await AddLogEntryAndNotify(ex);
                }
            });
        }
        /// <summary>
        /// This unsubscribe ignores Stop's ignore flag: its failures are always logged.
        /// </summary>
        private void UnSubscribeFromBobInfoInTheBackground(int delay = 0)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    if (delay > 0) await Task.Delay(delay);
                    if (_swExchange?.Bob is not null)
                        await _swExchange.Bob.SubscribeToBobInfo(SWSubscribeType.UnSubscribe, OnBobInfo);

                    await AddInfoLogEntryAndNotify("Unsubscribed from BobInfo.");
                }
                catch (Exception ex)
                {
                    await AddWarningLogEntryAndNotify("There was an exception when unsubscribing from BobInfo.");
                    await AddLogEntryAndNotify(ex);
                }
            });
        }

        protected void StopPublicAndOnlineMonitorSubscriptions(bool ignoreExceptionsWhenUnsubscribing)
        {
            UnsubscribeFromFullOrderBookInTheBackground(ignoreExceptionsWhenUnsubscribing);

            UnSubscribeFromTradesInTheBackground(ignoreExceptionsWhenUnsubscribing, 5000);

            // The online-monitor unsubscribe runs on the calling thread, unlike the other three,
            // which run as background tasks.
            _algosServicePackage.OnlineMonitor.SubscribeToOnlineStatusChanged(SWSubscribeType.UnSubscribe, OnlineMonitor_OnlineStatusChanged);

            UnSubscribeFromBobInfoInTheBackground();
        }

        /// <summary>
        /// Brings `_orders` up to date from one notification and returns copies of only the added
        /// or updated orders that belong to this algo.
        /// </summary>
        private List<SWOrderDTO> UpdateOrdersAndUnfilledOrdersFlag(SWOrderNotification incoming)
        {
            // Add algo-owned orders as they get created - or update them if they're already on our container
            var filteredOrders = new List<SWOrderDTO>(); // filtered to the orders owned by this algo
            foreach (var inAdd in incoming.AddedOrUpdated)
            {
                // Orders from other sources are skipped, so `_orders` only ever holds orders
                // tagged with this algo's GUID.
                if (inAdd.SourceGuid != GetAlgoGuid())
                    continue;
                if (!_orders.TryGetValue(inAdd.ClientOrderId, out var existing))
                {
                    // New orders are stored as the incoming object itself. Known ones are updated
                    // in place, so references already held elsewhere see the new values.
                    _orders.TryAdd(inAdd.ClientOrderId, inAdd);
                }
                else
                {
                    // inAdd is likely to have changed, so update the existing object
                    SWModelsDTOPrivateExtensions.Update(existing, inAdd);
                }

                // The with-expression adds a copy, not the stored object, to the returned list.
                filteredOrders.Add(inAdd with { });
            }

            // Remove algo-owned orders that have been deleted
            foreach (var inDelete in incoming.Deleted)
            {
                if (inDelete.SourceGuid != GetAlgoGuid())
                    continue;
                // Deletes for ids that are not in `_orders` are ignored and not remembered.
                if (_orders.TryRemove(inDelete.ClientOrderId, out var _))
                {
                    // Remember the removed order ids
                    _removedCompletedUnfilledOrderIds.TryAdd(inDelete.ClientOrderId, inDelete.Id);
                }
            }

            // Recomputed from the whole container after the deletions, so removed orders no longer
            // count. Magnitudes are compared and a null fill counts as 0, so an active order
            // filled 3 of 5 sets the flag to true.
            _algoInfoBase.HadUnfilledOrders = _orders.Values
                .Where(o => o.IsActive)
                .Any(o => (Math.Abs(o.FilledQuantity ?? 0.0m) < Math.Abs(o.QuantityExchange)));

            return filteredOrders;
        }
    }
}
