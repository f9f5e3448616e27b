/*
 * Runs a time-sliced execution algo: a total quantity is split into clips that go out as market,
 * limit, IOC limit or mixed orders at randomized intervals across a set time span. Validate checks
 * the parameters and may amend them. Create then rounds the total, fixes the order count,
 * precomputes one interval and one clip size per order, and registers the algo as Ready. Once
 * running, a one-shot timer fires Timer_Tick, which places the clip for the current index and
 * re-arms itself with the next interval; order book updates and would-fill sweeps run alongside
 * it. A single semaphore keeps a tick and a would-fill sweep from overlapping, and
 * _numberOfTimesTheTimerCompleted indexes both precomputed lists.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Algos.Execution.Models;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
namespace MITEVEX.Engine.Algos.Execution
{
    /// <summary>
    /// Holds the run state shared across ticks: the tick counter and its target, the precomputed
    /// interval and clip lists, the count of ticks refused for price, and the time of the last
    /// would-fill attempt.
    /// </summary>
    public class TimeSlice : SessionAlgoBase<TimeSliceParams, TimeSliceFeedbackDTO, AlgoExpectations>
    {
        /// <summary>
        /// Typed view of the base feedback object. Both construction paths store a
        /// Models.TimeSliceFeedback there, and any other type would make this cast throw.
        /// </summary>
        protected Models.TimeSliceFeedback _timeSliceFeedback => (Models.TimeSliceFeedback)_algoFeedbackBase;

        /// <summary>
        /// Index of the current tick. It selects the clip size from _tradeQuantities, and plus one
        /// it selects the next delay from _tradeIntervals. Timer_Tick raises it in its finally
        /// block on every tick, including ticks that place nothing.
        /// </summary>
        private int _numberOfTimesTheTimerCompleted = 0;

        /// <summary>
        /// Set to TotalNumberOfOrdersToPlace in SetupTradeIntervalsAndQuantities; ticks at or
        /// beyond this count place no order.
        /// </summary>
        private int _totalNumberOfTimesTheTimerShouldComplete = 0;

        /// <summary>
        /// Counts ticks on which ShouldPlaceOrder refused to trade. AlgoIsFinished adds these to
        /// the placed count, so an algo whose price limit keeps blocking it still ends.
        /// </summary>
        private int _numberOfTimesOrderCouldNotBePlacedDueToPriceConditions = 0;

        /// <summary>
        /// One clip size per planned order, generated once at creation; TotalVolumeToPlace is their
        /// sum.
        /// </summary>
        private List<decimal> _tradeQuantities = new List<decimal>();

        /// <summary>
        /// One delay in milliseconds per planned order: entry 0 is the wait before the first tick,
        /// and entry n is the wait scheduled by tick n-1.
        /// </summary>
        private List<long> _tradeIntervals = new List<long>();

        /// <summary>
        /// Time of the last would-fill IOC placement; Timer_Tick places no clip within 2 seconds of
        /// it. MinValue means no attempt yet.
        /// </summary>
        private DateTime _lastWouldFillAttempt = DateTime.MinValue;

        /// <summary>
        /// Timer_Tick holds this for a whole tick, while AlgoSpecificWouldFillWork only tries it
        /// without waiting, so a sweep is dropped rather than queued while a tick is in progress.
        /// </summary>
        private SemaphoreSlim _mainLogicSemaphore = new SemaphoreSlim(1);

        /// <summary>
        /// Builds a new algo with fresh feedback keyed by this algo's guid.
        /// </summary>
        public TimeSlice(ILogger logger, IClock clock, AlgosServicePackage algosServicePackage, ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper) : base(logger, clock, algosServicePackage, executionAlgoManager, executionAlgoHelper)
        {
            _algoFeedbackBase = new Models.TimeSliceFeedback(clock, GetAlgoGuid());

            AlgoShouldStopWhenReconFails = false;
        }

        /// <summary>
        /// Rebuilds an algo from persisted text. Unlike the other constructor, it does not create
        /// feedback here; ConstructAlgoFromSerialisedFileContents builds that from the persisted
        /// feedback.
        /// </summary>
        public TimeSlice(ILogger logger, IClock clock, string serialisedAlgo, AlgosServicePackage algosServicePackage, ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper) : base(logger, clock, serialisedAlgo, algosServicePackage, executionAlgoManager, executionAlgoHelper)
        {
            AlgoShouldStopWhenReconFails = false;
        }

        /// <summary>
        /// Collects every error and warning rather than stopping at the first. The one exception is
        /// a failed cast, which returns that single error at once. Create treats every non-Warning
        /// entry as blocking.
        /// </summary>
        public static async Task<List<ValidationFeedback>> Validate(ExecutionAlgoParameters prms, ExecutionAlgoHelper executionAlgoHelper, OrderCreationSource orderCreationSource)
        {
            var feedback = new List<ValidationFeedback>();

            TimeSliceParams typedParams;
            try
            {
                typedParams = (TimeSliceParams)prms;
            }
            catch (Exception)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = nameof(prms),
                    Message = "Could not cast prms into the correct type. Are you passing the correct object?",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
                return feedback;
            }

            // OrderCreationSource is used as flags here: TimeSlice is added to whatever source the
            // caller passed.
            feedback.AddRange(await DefaultAlgoValidation(prms, executionAlgoHelper, OrderCreationSource.TimeSlice | orderCreationSource));

            // Runs before the clip-size check because it can overwrite IndividualOrderQuantity on
            // the params object, so the clip-size check sees the amended size.
            feedback.AddRange(TimeSliceOrdersPerSecondValidation(typedParams));

            feedback.AddRange(IndividualClipSizeAlgoValidation(prms, typedParams.IndividualOrderQuantity));

            if (!typedParams.AccountInstrument.MarketOrdersSupported)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = nameof(typedParams.AccountInstrument),
                    Message = "This instrument does not support market orders. Please try another instrument.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }

            if (typedParams.TotalTimeSpanInSeconds <= 0)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = nameof(typedParams.TotalTimeSpanInSeconds),
                    Message = "TotalTimeSpanInSeconds must be a positive number.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }

            // Only a warning: sub-second intervals are still accepted.
            if (typedParams.TimeIntervalInSeconds < 1)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = nameof(typedParams.TimeIntervalInSeconds),
                    Message = "Time interval is less than a second. This can cause rate limiting from the exchange.",
                    ValidationFeedbackType = ValidationFeedbackType.Warning
                });
            }

            // The accepted range is 0 to 0.5 inclusive; null skips the check entirely.
            if (typedParams.SizeVariability is not null)
            {
                if (typedParams.SizeVariability < 0)
                {
                    feedback.Add(new ValidationFeedback()
                    {
                        PropertyName = nameof(typedParams.SizeVariability),
                        Message = "SizeVariability cannot be negative.",
                        ValidationFeedbackType = ValidationFeedbackType.Error
                    });
                }

                if (typedParams.SizeVariability > 0.5m)
                {
                    feedback.Add(new ValidationFeedback()
                    {
                        PropertyName = nameof(typedParams.SizeVariability),
                        Message = "SizeVariability must be less than 50%.",
                        ValidationFeedbackType = ValidationFeedbackType.Error
                    });
                }
            }

            // Uses the same 0 to 0.5 inclusive range as SizeVariability.
            if (typedParams.TimeVariability is not null)
            {
                if (typedParams.TimeVariability < 0)
                {
                    feedback.Add(new ValidationFeedback()
                    {
                        PropertyName = nameof(typedParams.TimeVariability),
                        Message = "TimeVariability cannot be negative.",
                        ValidationFeedbackType = ValidationFeedbackType.Error
                    });
                }

                if (typedParams.TimeVariability > 0.5m)
                {
                    feedback.Add(new ValidationFeedback()
                    {
                        PropertyName = nameof(typedParams.TimeVariability),
                        Message = "TimeVariability must be less than 50%.",
                        ValidationFeedbackType = ValidationFeedbackType.Error
                    });
                }
            }

            // Any non-null MaxSlippage produces a warning even when it is valid. The errors below
            // require it to lie strictly between 0 and 1.
            if (typedParams.MaxSlippage is not null)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = nameof(typedParams.MaxSlippage),
                    Message = "Adding max slippage could cause this algorithm not to fill in its entirety.",
                    ValidationFeedbackType = ValidationFeedbackType.Warning
                });

                if (typedParams.MaxSlippage <= 0)
                {
                    feedback.Add(new ValidationFeedback()
                    {
                        PropertyName = nameof(typedParams.MaxSlippage),
                        Message = "MaxSlippage cannot be zero or negative.",
                        ValidationFeedbackType = ValidationFeedbackType.Error
                    });
                }

                if (typedParams.MaxSlippage >= 1.0m)
                {
                    feedback.Add(new ValidationFeedback()
                    {
                        PropertyName = nameof(typedParams.MaxSlippage),
                        Message = "MaxSlippage must be less than 100%.",
                        ValidationFeedbackType = ValidationFeedbackType.Error
                    });
                }

                // For buys, 1 + MaxSlippage must not exceed the instrument's bid multiplier. With
                // BidPriceLimitMultiplierUp 1.05, a slippage of 0.04 gives 1.04 and passes, while
                // 0.06 gives 1.06 and fails.
                if (typedParams.BuySell == BuySell.Buy)
                {
                    if (typedParams.AccountInstrument.BidPriceLimitMultiplierUp is not null)
                    {
                        if (1.0m + typedParams.MaxSlippage > typedParams.AccountInstrument.BidPriceLimitMultiplierUp)
                        {
                            feedback.Add(new ValidationFeedback()
                            {
                                PropertyName = nameof(typedParams.MaxSlippage),
                                Message = "MaxSlippage exceeds the limit on bids in this instrument. Please reduce the max slippage percentage you are willing to move the book by.",
                                ValidationFeedbackType = ValidationFeedbackType.Error
                            });
                        }
                    }
                }

                // For sells, the mirror test uses 1 - MaxSlippage. With
                // AskPriceLimitMultiplierDown 0.95, a slippage of 0.1 gives 0.90, which is below
                // the limit and fails.
                if (typedParams.BuySell == BuySell.Sell)
                {
                    if (typedParams.AccountInstrument.AskPriceLimitMultiplierDown is not null)
                    {
                        if (1.0m - typedParams.MaxSlippage < typedParams.AccountInstrument.AskPriceLimitMultiplierDown)
                        {
                            feedback.Add(new ValidationFeedback()
                            {
                                PropertyName = nameof(typedParams.MaxSlippage),
                                Message = "MaxSlippage exceeds the limit on offers in this instrument. Please reduce the max slippage percentage you are willing to move the book by.",
                                ValidationFeedbackType = ValidationFeedbackType.Error
                            });
                        }
                    }
                }

                if (typedParams.WouldFillPrice is not null && typedParams.WouldFillPrice > 0)
                {
                    feedback.Add(new ValidationFeedback()
                    {
                        PropertyName = nameof(typedParams.MaxSlippage),
                        Message = "MaxSlippage will be disregarded in the event that WouldFillPrice can be achieved.",
                        ValidationFeedbackType = ValidationFeedbackType.Warning
                    });
                }

                // Slippage-bounded clips are sent as Limit IOC by GetIOCLimitOrder, so the
                // instrument must list IOC among its supported time-in-force values.
                if (!typedParams.AccountInstrument.SupportedTimeInForce.Contains(TimeInForce.IOC))
                {
                    feedback.Add(new ValidationFeedback()
                    {
                        PropertyName = nameof(typedParams.MaxSlippage),
                        Message = "To have Max slippage enabled the selected instrument has to support Limit IOC order types which this does not.",
                        ValidationFeedbackType = ValidationFeedbackType.Error
                    });
                }
            }

            // Checked independently of MaxSlippage, so a WouldFillPrice set without slippage is
            // still validated.
            if (typedParams.WouldFillPrice is not null)
            {
                if (typedParams.WouldFillPrice <= 0)
                {
                    feedback.Add(new ValidationFeedback()
                    {
                        PropertyName = nameof(typedParams.WouldFillPrice),
                        Message = "WouldFillPrice must be greater than zero.",
                        ValidationFeedbackType = ValidationFeedbackType.Error
                    });
                }
            }

            return feedback;
        }

        /// <summary>
        /// Runs once per instance: any state other than None is refused. The order of steps
        /// matters. Validation may amend IndividualOrderQuantity, the total is rounded before the
        /// order count is derived, and the intervals and clips must exist before TotalVolumeToPlace
        /// is summed and the algo is registered.
        /// </summary>
        public override async Task<AlgoCreationFeedback> Create(ExecutionAlgoParameters prms, OrderCreationSource creationSource)
        {
            try
            {
                SetupAlgoInfoOnCreation(prms, ExecutionAlgoName.TimeSlice, _clock.UTCNow, creationSource);

                if (_algoInfoBase.State != AlgorithmState.None)
                {
                    var warning = $"Cannot create {_algoInfoBase.AlgoName} Algo more than once.";
                    await AddWarningLogEntryAndNotify(warning, false);
                    return new AlgoCreationFeedback(new Exception(warning));
                }

                var validationResult = await Validate(prms, _executionAlgoHelper, creationSource);
                // Warnings are dropped. The first remaining entry becomes the exception message,
                // and the catch below turns it into failed creation feedback.
                List<ValidationFeedback> errors = validationResult.Where(f => f.ValidationFeedbackType != ValidationFeedbackType.Warning).ToList();
                if (errors.Count > 0)
                {
                    throw new Exception(errors.FirstOrDefault()?.Message ?? "null");
                }

                _algoParams = (TimeSliceParams)prms;

                CreateAlgoEventLogger();

                // Rounds the total down to the instrument's quantity step, when one is defined,
                // before the total is divided into orders.
                if (_algoParams.AccountInstrument.QuantityStepSize.HasValue)
                {
                    _algoParams.TotalOrderQuantity = InstrumentHelper.RoundQuantityStepSizeDown(_algoParams.AccountInstrument, _algoParams.TotalOrderQuantity);
                }

                // Convert.ToInt32 on a decimal rounds to the nearest integer with ties to even.
                // For example, 10 / 3 gives 3, 10 / 4 = 2.5 gives 2, and 14 / 4 = 3.5 gives 4. A
                // zero result makes SetupTradeIntervalsAndQuantities throw, which fails creation.
                _timeSliceFeedback.TotalNumberOfOrdersToPlace = Convert.ToInt32(_algoParams.TotalOrderQuantity / _algoParams.IndividualOrderQuantity);

                await SetupTradeIntervalsAndQuantities();

                // The volume target is the sum of the generated clips rather than
                // TotalOrderQuantity; AlgoIsFinished and the would-fill sweep compare against this
                // value.
                _timeSliceFeedback.TotalVolumeToPlace = _tradeQuantities.Sum();

                await SetUserCurrencyTotalOrderAmountAtCreation();

                // A timer built with only a callback starts disarmed, so nothing fires until a
                // Change call schedules it.
                _dataCaptureAndFeedbackTimer = new Timer(DataCaptureAndFeedback_Timer_Tick);
                _timer = new Timer(Timer_Tick);

                await _executionAlgoManager.AddAlgo(this);

                _algoInfoBase.State = AlgorithmState.Ready;

                await AddLogEntryAndNotify(_algoInfoBase);
                await AddLogEntryAndNotify(_timeSliceFeedback, true);

                return new AlgoCreationFeedback(GetAlgoGuid().ToString());
            }
            catch (Exception ex)
            {
                // Creation failures never throw to the caller. The exception is logged, the
                // next-placement fields are cleared, and the exception is returned inside the
                // feedback.
                await HandleExceptionInMainCodePath(ex);
                await AlgoSpecificExceptionHandling(ex);
                DisposeAlgoEventLogger();
                return new AlgoCreationFeedback(ex);
            }
        }

        /// <summary>
        /// Restores params, feedback, logs, expectations, snapshots and order ids from persisted
        /// text, and marks the instance as loaded from cache.
        /// </summary>
        protected override void ConstructAlgoFromSerialisedFileContents(string serialisedAlgo)
        {
            var persistedAlgo = SWSerializer.Deserialize<PersistedSessionAlgo<TimeSliceParams, TimeSliceFeedbackDTO, AlgoExpectations>>(serialisedAlgo);
            // A null result or a missing AlgoInfo throws before any field is assigned.
            if (persistedAlgo == null || persistedAlgo.AlgoInfo == null)
            {
                throw new Exception($"Failed to deserialize {GetType().Name} algo.");
            }

            try
            {
                _algoInfoBase = new InternalAlgoInfo(_clock, persistedAlgo.AlgoInfo.AlgoGuid, persistedAlgo.AlgoInfo);

                // A persisted Running state comes back as Stopped, so a reloaded algo is never
                // reported as Running.
                if (_algoInfoBase.State == AlgorithmState.Running)
                {
                    _algoInfoBase.State = AlgorithmState.Stopped;
                }

                _algoParams = persistedAlgo.AlgoParams;
                _algoFeedbackBase = new Models.TimeSliceFeedback(_clock, persistedAlgo.AlgoFeedback);

                _cachedLogs = persistedAlgo.RecentAlgoLogs;
                _algoExpectations = persistedAlgo.AlgoExpectationsBase;
                _feedbackSnapshots.AddRange(persistedAlgo.AlgoFeedbackSnapshots);
                _uniqueOrderIds = persistedAlgo.AlgoInfo.UniqueOrderIds;
                _wasLoadedFromCache = true;
            }
            catch (Exception)
            {
                // Logs which algo type failed, then rethrows the original exception unchanged.
                _logger.Warn($"Failed to construct {GetType().Name} algo from serialised file contents.");
                throw;
            }
        }

        public override TimeSliceFeedbackDTO GetFeedback() => (TimeSliceFeedbackDTO)_timeSliceFeedback.GetDTO();

        /// <summary>
        /// Fills in the first schedule preview at start. For example, intervals [1000, 1200, 800]
        /// give a next placement at start + 1 s, a final placement at start + 3 s (the sum of all
        /// intervals, since the counter is still 0), and the first clip as the next size.
        /// </summary>
        protected override Task AlgoSpecificStartupWork()
        {
            long millisecondInterval = GetNextTimerMillisecondInterval(firstRequest: true);

            // Update the feedback now that the algo has started

            _algoInfoBase.StartedUTC = _clock.UTCNow;
            _timeSliceFeedback.NextOrderPlacementTimeUTC = _algoInfoBase.StartedUTC!.Value.AddMilliseconds(millisecondInterval);
            _timeSliceFeedback.FinalOrderPlacementTimeUTC = _algoInfoBase.StartedUTC.Value.AddMilliseconds(GetMillisecondsRemaining(_numberOfTimesTheTimerCompleted));
            _timeSliceFeedback.NextOrderPlacementSize = GetTradeSize(_numberOfTimesTheTimerCompleted);
            return AddLogEntryAndNotify(_timeSliceFeedback, true);
        }

        /// <summary>
        /// Sweeps the rest of the order in one IOC order when the price to take the remaining
        /// volume is at or better than WouldFillPrice: at or below it for buys, at or above it for
        /// sells. For example, a buy with WouldFillPrice 100 qualifies at a sweep price of 99.5 but
        /// not at 100.5.
        /// </summary>
        protected override async Task AlgoSpecificWouldFillWork(decimal priceToSweepRemainder, decimal remainingVolume)
        {
            // WaitAsync(0) returns false at once when a tick holds the semaphore, so this update
            // is skipped rather than queued. The return happens before the try block, so no
            // Release runs.
            if (!await _mainLogicSemaphore.WaitAsync(0))
            {
                return;
            }

            try
            {
                // Returning inside the try block still reaches the finally block, which releases
                // the semaphore taken above.
                if (_algoParams.WouldFillPrice is null)
                {
                    return;
                }

                if ((_algoParams.BuySell == BuySell.Buy && priceToSweepRemainder <= _algoParams.WouldFillPrice) ||
                    (_algoParams.BuySell == BuySell.Sell && priceToSweepRemainder >= _algoParams.WouldFillPrice))
                {
                    await AddInfoLogEntryAndNotify($"{_algoInfoBase.AlgoName} price to sweep remainder of {remainingVolume} is {priceToSweepRemainder} - better than would fill price. Cancelling all open orders.");
                    // Cancels every open clip before sweeping. After the wait below, any order
                    // that is still active aborts the sweep, so nothing is placed on top of
                    // working orders.
                    await CancelAllOpenOrdersInternal();

                    // Waits at least 500 ms, or the exchange-specific wait time when that is
                    // longer.
                    await Task.Delay(Math.Max(await _algosServicePackage.OnlineMonitor.GetExchangeSpecificWaitTimeMilliseconds(_algoInfoBase.ExchangeName), 500));
                    if (GetOrders().Any(o => o.IsActive))
                    {
                        return;
                    }

                    // Recomputed from feedback after the cancels, replacing the caller's figure,
                    // as absolute target minus absolute filled, then negated for sells. For
                    // example, a target of 10 with 4 filled gives 6 for a buy and -6 for a sell.
                    remainingVolume = Math.Abs(_timeSliceFeedback.TotalVolumeToPlace) - Math.Abs(_timeSliceFeedback.FilledVolume);
                    if (_algoParams.BuySell == BuySell.Sell)
                    {
                        remainingVolume *= -1;
                    }

                    // Zero, or a value past the target in the side's direction, means there is
                    // nothing left to sweep.
                    bool remainingVolumeIsZeroOrNegative = (_algoParams.BuySell == BuySell.Buy && remainingVolume <= 0) ||
                                                           (_algoParams.BuySell == BuySell.Sell && remainingVolume >= 0);

                    if (IsInTerminalState() || remainingVolumeIsZeroOrNegative)
                    {
                        return;
                    }

                    // Proceeds only when the book snapshot can fill the whole remainder and
                    // reports an average price; a partial estimate places nothing.
                    var estimatedMarketFill = _orderbookSnapshot.EstimateMarketFill(remainingVolume);
                    if (estimatedMarketFill.FilledSize == remainingVolume && estimatedMarketFill.AveragePrice is decimal averageFillPrice)
                    {
                        await AddInfoLogEntryAndNotify($"{_algoInfoBase.AlgoName} price to sweep remainder of {remainingVolume} is {priceToSweepRemainder} - better than would fill price. Placing Limit IOC order for remaining quantity.");

                        // The order is priced at WouldFillPrice itself, not at the estimated
                        // average, and uses IOC so any part not filled immediately is cancelled.
                        SWPlaceLimitOrder placeOrder = new SWPlaceLimitOrder()
                        {
                            SourceGuid = GetAlgoGuid(),
                            SymbolSW = _algoParams.AccountInstrument.SymbolSW,
                            Quantity = remainingVolume,
                            OrderSide = _algoParams.OrderSide,
                            MarginMode = _algoParams.AccountInstrument.MarginMode,
                            Price = _algoParams.WouldFillPrice.Value,
                            TimeInForce = TimeInForce.IOC,
                        };

                        if (_algoParams.ReduceOnly)
                        {
                            placeOrder.ReduceOnly = true;
                        }

                        List<SWPlaceOrderFeedback> orderPlacementFeedback = await PlaceOrder(placeOrder, placeOrder.Price);
                        await ProcessOrderPlacementFeedback(orderPlacementFeedback);
                        // Recorded after placement, so Timer_Tick holds off placing clips for the
                        // next 2 seconds.
                        _lastWouldFillAttempt = SWDateTime.UTCNow;
                    }
                }
            }
            catch (Exception ex)
            {
                await HandleExceptionInMainCodePath(ex);
                await AlgoSpecificExceptionHandling(ex);
            }
            finally
            {
                _mainLogicSemaphore?.Release();
            }
        }

        /// <summary>
        /// Clears the schedule preview fields so that no pending placement is shown, then publishes
        /// the feedback.
        /// </summary>
        protected override Task AlgoSpecificStopWork()
        {
            _timeSliceFeedback.NextOrderPlacementTimeUTC = null;
            _timeSliceFeedback.FinalOrderPlacementTimeUTC = null;
            _timeSliceFeedback.NextOrderPlacementSize = null;
            return AddLogEntryAndNotify(_timeSliceFeedback, true);
        }

        /// <summary>
        /// After a failure, clears the same schedule preview fields as AlgoSpecificStopWork and
        /// publishes the feedback.
        /// </summary>
        protected override Task AlgoSpecificExceptionHandling(Exception ex)
        {
            _timeSliceFeedback.NextOrderPlacementTimeUTC = null;
            _timeSliceFeedback.FinalOrderPlacementTimeUTC = null;
            _timeSliceFeedback.NextOrderPlacementSize = null;
            return AddLogEntryAndNotify(_timeSliceFeedback, true);
        }

        /// <summary>
        /// Returns the delay until the next tick. The first request gets entry 0. Later requests
        /// get the entry after the current counter, which is read before Timer_Tick's finally block
        /// raises it; with 3 intervals, tick 0 gets entry 1, tick 1 gets entry 2, and tick 2 gets
        /// 500. An empty list on the first request throws inside the try block and yields 0.
        /// </summary>
        protected override long GetNextTimerMillisecondInterval(bool firstRequest = false)
        {
            try
            {
                if (firstRequest)
                {
                    return _tradeIntervals[0];
                }
                else if (_numberOfTimesTheTimerCompleted + 1 >= _tradeIntervals.Count)
                {
                    return 500;
                }

                return _tradeIntervals[_numberOfTimesTheTimerCompleted + 1];
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// This is an async void timer callback, so no exception may escape it. Every failure is
        /// caught here, including failures of the handlers themselves, and the whole tick runs
        /// under _mainLogicSemaphore.
        /// </summary>
        private async void Timer_Tick(object? state)
        {
            try
            {
                await _mainLogicSemaphore.WaitAsync();
                // Ticks in the Stopped or FinishedRunning state do nothing and do not re-arm the
                // timer, which ends the ticking.
                if (_algoInfoBase.State != AlgorithmState.Stopped && _algoInfoBase.State != AlgorithmState.FinishedRunning)
                {
                    const AlgorithmState expectedState = AlgorithmState.Running;
                    // Any state other than Running at this point is reported as an error and goes
                    // through the exception handlers below.
                    if (_algoInfoBase.State != expectedState)
                    {
                        throw new Exception($"{_algoInfoBase.AlgoName} Algo's timer fired but its state is not '{expectedState}'. Race condition enountered.");
                    }

                    RaiseExceptionIfAccountOrSWExchangeIsNull(out SWExchangeBase swExchange);

                    if (_algoParams.ReduceOnly)
                    {
                        await StopReduceOnlyAlgoIfNecessary();
                    }

                    // The finish check runs before placing, so a tick that finds the target
                    // already met stops the timer instead of placing a clip.
                    if (AlgoIsFinished())
                    {
                        await SetAlgoToFinishedRunning();
                    }
                    else if (SWDateTime.UTCNow >= _lastWouldFillAttempt.AddSeconds(2))
                    {

                        // Ticks past the planned count place nothing but still re-arm the timer
                        // every 500 ms, so finish checks keep running.
                        if (_numberOfTimesTheTimerCompleted < _totalNumberOfTimesTheTimerShouldComplete)
                        {
                            // The BBO is null until a book snapshot has arrived. Unless
                            // ShouldPlaceOrder refuses first, the order builders then fall back to
                            // a market order.
                            await TryPlaceOrder(_orderbookSnapshot?.GetBBO());
                        }

                        long millisecondInterval = GetNextTimerMillisecondInterval();
                        // The preview is refreshed only while another planned tick follows. With 3
                        // planned ticks, tick index 2 skips the refresh and leaves the previous
                        // preview in place.
                        if (_numberOfTimesTheTimerCompleted < _totalNumberOfTimesTheTimerShouldComplete - 1) // scenario in which there is nothing left to do.
                        {
                            // populate next order placement feedback
                            await PopulateNextOrderPlacementFeedback(millisecondInterval);
                        }

                        // One-shot re-arm: the period is infinite, so each tick schedules exactly
                        // one next tick.
                        _timer?.Change(millisecondInterval, Timeout.Infinite);
                    }
                    else
                    {
                        // Within 2 seconds of a would-fill sweep this tick places nothing, but it
                        // must still schedule the next one.
                        _timer?.Change(GetNextTimerMillisecondInterval(), Timeout.Infinite);
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await HandleExceptionInMainCodePath(ex);
                    await AlgoSpecificExceptionHandling(ex);
                }
                catch (Exception) { }
            }
            finally
            {
                // Raised on every tick whatever the outcome, so a skipped or failed tick still
                // consumes its interval and clip index.
                _numberOfTimesTheTimerCompleted++;
                _mainLogicSemaphore?.Release();
            }
        }

        /// <summary>
        /// Runs the finish check on every book update, so completion through fills is noticed
        /// between ticks. Failures are logged here rather than rethrown.
        /// </summary>
        protected override async Task OnOrderBook(OrderBookSnapshot obs)
        {
            try
            {
                if (_disposed)
                {
                    return;
                }

                await base.OnOrderBook(obs);

                if (AlgoIsFinished())
                {
                    await SetAlgoToFinishedRunning();
                }
            }
            catch (Exception ex)
            {
                await AddLogEntryAndNotify(ex);
            }
        }

        /// <summary>
        /// A refused tick is counted, so AlgoIsFinished can end the algo once placed plus refused
        /// ticks reach the order count.
        /// </summary>
        private async Task TryPlaceOrder(BBODTO? bbo)
        {
            bool orderShoudlBePlaced = await ShouldPlaceOrder(bbo);
            if (orderShoudlBePlaced)
            {
                await SubmitOrder(bbo);
            }
            else
            {
                _numberOfTimesOrderCouldNotBePlacedDueToPriceConditions++;
            }
        }

        /// <summary>
        /// Builds the order for the current clip synchronously, so the clip size is read before the
        /// tick's counter moves. It then sends the order on a background task and returns at once,
        /// so neither the tick nor its semaphore waits for the exchange.
        /// </summary>
        private Task SubmitOrder(BBODTO? bbo)
        {
            SWPlaceOrder? placeOrder;

            switch (_algoParams.OrderType)
            {
                case TimeSliceOrderTypes.Market:

                    // With MaxSlippage set, a market clip becomes a Limit IOC bounded by the
                    // slippage; otherwise it is a plain market order.
                    placeOrder = _algoParams.MaxSlippage.HasValue ? GetIOCLimitOrder(bbo) : GetMarketOrder();
                    break;
                case TimeSliceOrderTypes.Limit:

                    placeOrder = GetLimitOrder(bbo);
                    break;
                case TimeSliceOrderTypes.Mix:

                    // Mix chooses limit or market with roughly equal odds, using a new Random on
                    // each call.
                    var random = new Random();
                    var shouldBeLimitOrder = random.Next(0, 100) < 50 ? true : false;

                    if (shouldBeLimitOrder)
                    {
                        placeOrder = GetLimitOrder(bbo);
                    }
                    else
                    {
                        placeOrder = _algoParams.MaxSlippage.HasValue ? GetIOCLimitOrder(bbo) : GetMarketOrder();
                    }

                    break;

                // Any unknown order type falls back to a market order.
                default:

                    placeOrder = GetMarketOrder();
                    break;
            }

            // Symbol, side, margin mode and reduce-only are set here for every branch, after the
            // builder has run.
            placeOrder.SymbolSW = _algoParams.AccountInstrument.SymbolSW;
            placeOrder.OrderSide = _algoParams.OrderSide;
            placeOrder.MarginMode = _algoParams.AccountInstrument.MarginMode;
            if (_algoParams.ReduceOnly)
            {
                placeOrder.ReduceOnly = true;
            }

            Task.Run(async () =>
            {
                try
                {
                    List<SWPlaceOrderFeedback> orderPlacementFeedback = await PlaceOrder(placeOrder, _timeSliceFeedback.LastPrice);
                    // When placement reports more than one feedback entry, the extra entries are
                    // added to the planned order count, so AlgoIsFinished compares against the
                    // larger total.
                    if (orderPlacementFeedback.Count > 1)
                    {
                        _timeSliceFeedback.TotalNumberOfOrdersToPlace += (orderPlacementFeedback.Count - 1);
                    }
                    await ProcessOrderPlacementFeedback(orderPlacementFeedback);
                }
                catch (Exception ex)
                {
                    // Failures here are handled on the background task and never reach Timer_Tick.
                    await HandleExceptionInMainCodePath(ex);
                }
            });
            return Task.CompletedTask;
        }

        /// <summary>
        /// Previews the next tick, counting from now. The next size is clip counter+1, the next
        /// time is now plus the interval just scheduled, and the final time is now plus all
        /// intervals from counter+1 onward. For example, counter 0 with intervals [1000, 1200, 800]
        /// gives now + 1.2 s and now + 2 s.
        /// </summary>
        private async Task PopulateNextOrderPlacementFeedback(long nextMillisecondInterval)
        {
            _timeSliceFeedback.NextOrderPlacementSize = GetTradeSize(_numberOfTimesTheTimerCompleted + 1);
            if (_algoInfoBase.StartedUTC.HasValue)
            {
                var now = _clock.UTCNow;
                _timeSliceFeedback.NextOrderPlacementTimeUTC = now.AddMilliseconds(nextMillisecondInterval);
                _timeSliceFeedback.FinalOrderPlacementTimeUTC = now.AddMilliseconds(GetMillisecondsRemaining(_numberOfTimesTheTimerCompleted + 1));
            }

            await AddLogEntryAndNotify(_timeSliceFeedback, true);
        }

        /// <summary>
        /// The algo finishes in any of three cases: orders placed reach the planned count, absolute
        /// volume placed reaches the absolute target, or placed plus price-refused ticks reach the
        /// planned count. For example, 5 planned orders with 3 placed and 2 refused ends the algo
        /// even though volume is short.
        /// </summary>
        private bool AlgoIsFinished()
        {
            var volumeAchieved = _timeSliceFeedback.TotalNumberOfOrdersPlaced >= _timeSliceFeedback.TotalNumberOfOrdersToPlace ||
                                Math.Abs(_timeSliceFeedback.VolumePlaced) >= Math.Abs(_timeSliceFeedback.TotalVolumeToPlace);

            var couldNotExecuteBecauseOfPriceConditions = _timeSliceFeedback.TotalNumberOfOrdersPlaced + _numberOfTimesOrderCouldNotBePlacedDueToPriceConditions >= _timeSliceFeedback.TotalNumberOfOrdersToPlace;
            return volumeAchieved || couldNotExecuteBecauseOfPriceConditions;
        }

        /// <summary>
        /// Only a Running algo moves on. The timer is stopped first and a 500 ms pause lets book
        /// processing update the feedback before the state and end time are set. Once
        /// FinishedRunning, later calls do nothing.
        /// </summary>
        private async Task SetAlgoToFinishedRunning()
        {
            // prevent race condition and duplication of effort
            if (_algoInfoBase.State == AlgorithmState.Running)
            {
                _timer?.Change(Timeout.Infinite, Timeout.Infinite);

                await Task.Delay(500); // wait for all current order book processing to complete to ensure _timeSliceFeedback is up to date.

                _algoInfoBase.State = AlgorithmState.FinishedRunning;
                _algoInfoBase.EndedUTC = _clock.UTCNow;
                await AlgoSpecificStopWork();
                await AddLogEntryAndNotify(_algoInfoBase);
            }
        }

        /// <summary>
        /// Caps the order rate by exchange: 0.5 per second on the Binance test site, 1 per second
        /// on Binance, and 4 per second elsewhere. When clips per second exceed the cap, it
        /// rewrites IndividualOrderQuantity on the passed params and reports only a warning. For
        /// example, 100 over 10 s in 100 clips elsewhere is 10 per second; the size becomes 100 /
        /// 10 / 4 = 2.5, giving 40 clips at 4 per second.
        /// </summary>
        private static List<ValidationFeedback> TimeSliceOrdersPerSecondValidation(TimeSliceParams typedParams)
        {
            var feedback = new List<ValidationFeedback>();

            decimal maxOrdersPerSecond;
            string msg;

            if (typedParams.ApiKeyDTO.ExchangeName == ExchangeName.Binance && typedParams.ApiKeyDTO.Site == ExchangeSite.Test)
            {
                maxOrdersPerSecond = 0.5m;
                msg = "TimeSlice algo cannot exceed 1 order every 2 seconds.";
            }
            else if (typedParams.ApiKeyDTO.ExchangeName == ExchangeName.Binance)
            {
                maxOrdersPerSecond = 1m;
                msg = "TimeSlice algo cannot exceed 1 order per second.";
            }
            else
            {
                maxOrdersPerSecond = 4m;
                msg = "TimeSlice algo cannot exceed 4 orders per second.";
            }

            var totalTimeSpan = Convert.ToDecimal(typedParams.TotalTimeSpanInSeconds);
            var totalNumberOfOrders = Convert.ToDecimal(typedParams.NumberOfClips);

            // A zero span skips this check; Validate raises the positive-span error separately.
            if (totalTimeSpan != 0 && (totalNumberOfOrders / totalTimeSpan) > maxOrdersPerSecond)
            {
                typedParams.IndividualOrderQuantity = (typedParams.TotalOrderQuantity / typedParams.TotalTimeSpanInSeconds) / maxOrdersPerSecond;
                var numberOfClips = Convert.ToInt32(typedParams.TotalOrderQuantity / typedParams.IndividualOrderQuantity);

                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = nameof(typedParams.NumberOfClips),
                    Message = $"{msg} NumberOfClips will be amended to {numberOfClips}.",
                    ValidationFeedbackType = ValidationFeedbackType.Warning
                });
            }

            return feedback;
        }

        /// <summary>
        /// Without a limit price or max slippage, a missing BBO does not block the order. With a
        /// limit price, a buy is refused when the best offer is above it and a sell when the best
        /// bid is below it; an equal price still trades.
        /// </summary>
        private async Task<bool> ShouldPlaceOrder(BBODTO? bbo)
        {
            if (_algoParams.LimitPrice is not null || _algoParams.MaxSlippage is not null)
            {
                if (bbo == null)
                {
                    await AddInfoLogEntryAndNotify("BBO is not set yet. Time Slice algo will not place order and might not fill completely.");
                    return false;
                }
            }

            if (_algoParams.LimitPrice is not null)
            {
                if (_algoParams.BuySell == BuySell.Buy)
                {
                    if (bbo?.Offer > _algoParams.LimitPrice.Value)
                    {
                        await AddInfoLogEntryAndNotify("You set a limit price on the Time Slice Algo. Currently best offer is higher than that limit price. The algo will not place an order at this point in time: it is programmed not participate when price is beyond the limit price. Your algo will likely not fill completely because of the limit price.");

                        return false;
                    }
                }

                if (_algoParams.BuySell == BuySell.Sell)
                {
                    if (bbo?.Bid < _algoParams.LimitPrice.Value)
                    {
                        await AddInfoLogEntryAndNotify("You set a limit price on the Time Slice Algo. Currently, best bid is lower than that limit price. The algo will not place an order at this point in time: it is programmed not participate when price is beyond the limit price. Your algo will likely not fill completely because of the limit price.");

                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// In the buy branch, an offer of 100 with slippage 0.01 gives 101, rounded down to the
        /// price step. The sell branch takes bid × (1 − slippage) and rounds up. Both roundings
        /// keep the price inside the slippage bound. Without a BBO, a market order is returned
        /// instead.
        /// </summary>
        private SWPlaceOrder? GetIOCLimitOrder(BBODTO? bbo)
        {
            if (bbo == null)
            {
                return GetMarketOrder();
            }

            var limitOrder = new SWPlaceLimitOrder()
            {
                SourceGuid = GetAlgoGuid(),
                Quantity = GetTradeSize(_numberOfTimesTheTimerCompleted),
                TimeInForce = TimeInForce.IOC // fill and kill
            };

            decimal maxSlippage = _algoParams.MaxSlippage ?? 0;

            if (limitOrder.BuySell == BuySell.Buy)
            {
                limitOrder.Price = bbo.Offer * (1.0m + maxSlippage);
                limitOrder.Price = InstrumentHelper.RoundPriceStepSizeDown(_algoParams.AccountInstrument, limitOrder.Price);
            }
            else // Sell
            {
                limitOrder.Price = bbo.Bid * (1.0m - maxSlippage);
                limitOrder.Price = InstrumentHelper.RoundPriceStepSizeUp(_algoParams.AccountInstrument, limitOrder.Price);
            }

            return limitOrder;
        }

        /// <summary>
        /// Builds a market clip for the current counter; GetTradeSize throws if the counter is past
        /// the end of the clip list.
        /// </summary>
        private SWPlaceOrder? GetMarketOrder()
        {
            return new SWPlaceMarketOrder()
            {
                SourceGuid = GetAlgoGuid(),
                Quantity = GetTradeSize(_numberOfTimesTheTimerCompleted),
            };
        }

        /// <summary>
        /// Builds a resting GTC limit on the algo's own side of the book: buys at the bid rounded
        /// down, sells at the offer rounded up. Without a BBO, a market order is returned instead.
        /// </summary>
        private SWPlaceOrder? GetLimitOrder(BBODTO? bbo)
        {
            if (bbo == null)
            {
                return GetMarketOrder();
            }

            var limitOrder = new SWPlaceLimitOrder()
            {
                SourceGuid = GetAlgoGuid(),
                Quantity = GetTradeSize(_numberOfTimesTheTimerCompleted),
                TimeInForce = TimeInForce.GTC
            };

            if (limitOrder.BuySell == BuySell.Buy)
            {
                limitOrder.Price = InstrumentHelper.RoundPriceStepSizeDown(_algoParams.AccountInstrument, bbo.Bid);
            }
            else // Sell
            {
                limitOrder.Price = InstrumentHelper.RoundPriceStepSizeUp(_algoParams.AccountInstrument, bbo.Offer);
            }

            return limitOrder;
        }

        /// <summary>
        /// Sums the intervals from the given index to the end; an index at or past the end gives 0.
        /// </summary>
        private long GetMillisecondsRemaining(int fromIndexInclusive)
        {
            long result = 0;
            for (int i = fromIndexInclusive; i < _tradeIntervals.Count; i++)
            {
                result += _tradeIntervals[i];
            }
            return result;
        }

        /// <summary>
        /// Throws for an index past the end of the list, with a message naming the algo.
        /// </summary>
        private decimal GetTradeSize(int tradeIndex)
        {
            if (tradeIndex >= _tradeQuantities.Count)
            {
                throw new Exception($"Unable to get next trade size - {_algoInfoBase.AlgoName} algo in invalid internal state.");
            }

            return _tradeQuantities[tradeIndex];
        }

        /// <summary>
        /// Resets the counters and regenerates both lists, one entry per planned order. For
        /// example, 60 s over 6 orders gives 10000 ms spacing, and a TimeVariability of 0.2 passes
        /// a spread of 2000 ms to NextGaussian. With zero planned orders, the spacing division
        /// throws.
        /// </summary>
        private Task SetupTradeIntervalsAndQuantities()
        {
            _tradeIntervals.Clear();
            _tradeQuantities.Clear();
            _numberOfTimesTheTimerCompleted = 0;
            _totalNumberOfTimesTheTimerShouldComplete = _timeSliceFeedback.TotalNumberOfOrdersToPlace;

            long[] intervals = new long[_timeSliceFeedback.TotalNumberOfOrdersToPlace];

            // evenly spaced intervals across the total time span, one per order, with some variance added.
            long spacingBetweenTrades = Convert.ToInt64(_algoParams.TotalTimeSpanInSeconds * 1000 / _timeSliceFeedback.TotalNumberOfOrdersToPlace);

            var randomGen = new Random();
            for (int i = 0; i < _timeSliceFeedback.TotalNumberOfOrdersToPlace; i++)
            {
                // The ?? applies to the product, so a null TimeVariability gives a spread of 0.
                // Draws below zero are clamped to 0 ms.
                long ms = Math.Max(Convert.ToInt64(randomGen.NextGaussian(spacingBetweenTrades, spacingBetweenTrades * _algoParams.TimeVariability ?? default(decimal))), 0);
                intervals[i] = ms;
            }
            _tradeIntervals = intervals.ToList();

            _tradeQuantities = GetCorrectlyFormattedClipQuantities(_algoParams.SizeVariability, _timeSliceFeedback.TotalNumberOfOrdersToPlace).ToList();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Refuses to dispose a Running algo. It posts a warning on a fire-and-forget task, ignores
        /// any failure there, and returns without calling base.Dispose.
        /// </summary>
        public override void Dispose()
        {
            const AlgorithmState notDisposableState = AlgorithmState.Running;
            if (_algoInfoBase.State == notDisposableState)
            {
                var _ = Task.Run(async () =>
                {
                    try
                    {
                        await AddWarningLogEntryAndNotify($"Cannot Dispose of {_algoInfoBase.AlgoName} Algo when it is in a '{notDisposableState}' state. Please stop it or wait for completion, then try again.", false);
                    }
                    catch (Exception) { }
                });
                return;
            }
            base.Dispose();
        }
    }
}
