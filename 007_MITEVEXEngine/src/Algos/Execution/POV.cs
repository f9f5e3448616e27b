/*
 * Runs a percentage-of-volume execution algorithm. It validates and stores POVParams, then on a
 * randomised one-shot timer compares the tracked market volume with its own placed volume and
 * submits market, IOC limit or GTC limit orders to keep near the chosen participation rate. Trade
 * updates refresh the volume seen since the last tick and can finish the algo. A separate
 * would-fill path can cancel open orders and sweep the remainder with one IOC order when the book
 * allows it. Timer ticks and the would-fill path share one semaphore, so only one of them acts on
 * orders at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Algos.Execution.Models;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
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
    /// Session algo for percentage-of-volume execution. Feedback is held in the base field
    /// _algoFeedbackBase and read through _povFeedback, so both constructors must leave a
    /// POVFeedback there.
    /// </summary>
    public class POV : SessionAlgoBase<POVParams, POVFeedbackDTO, AlgoExpectations>
    {
        /// <summary>
        /// Casts on every read. It throws InvalidCastException if _algoFeedbackBase was set to
        /// anything other than a POVFeedback.
        /// </summary>
        protected POVFeedback _povFeedback => (POVFeedback)_algoFeedbackBase;
        /// <summary>
        /// Initial count 1, so it works as an async mutex. Timer_Tick waits on it, while
        /// AlgoSpecificWouldFillWork only tries it without waiting and gives up if a tick holds it.
        /// </summary>
        private SemaphoreSlim _mainLogicSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// MarketVolume captured when a tick re-arms the timer. AlgoSpecificOnTradesWork subtracts
        /// it to get the volume traded in the current interval.
        /// </summary>
        private decimal _marketVolumeAtLastTimerTick;

        /// <summary>
        /// Constructor for a new algo. It creates empty POVFeedback keyed by this algo's guid,
        /// which Create then fills.
        /// </summary>
        public POV(ILogger logger, IClock clock, AlgosServicePackage algosServicePackage, ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper)
            : base(logger, clock, algosServicePackage, executionAlgoManager, executionAlgoHelper) 
        { 
            // Must exist before Create runs, because Create writes TotalVolumeToPlace and the
            // reserved volume through _povFeedback.
            _algoFeedbackBase = new POVFeedback(clock, GetAlgoGuid());
            // With this set, SubmitOrder places nothing while any of the algo's orders are in
            // recon.
            AlgoShouldStopWhenReconFails = true;
        }

        /// <summary>
        /// Constructor for restoring a persisted algo. It passes the serialised text to the base,
        /// and ConstructAlgoFromSerialisedFileContents rebuilds the feedback from it.
        /// </summary>
        public POV(ILogger logger, IClock clock, string serialisedAlgo, AlgosServicePackage algosServicePackage, ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper) 
            : base(logger, clock, serialisedAlgo, algosServicePackage, executionAlgoManager, executionAlgoHelper) 
        { 
            AlgoShouldStopWhenReconFails = true;
        }

        /// <summary>
        /// Checks parameters without side effects and returns every finding rather than stopping at
        /// the first. Errors block creation. Warnings are informational, and Create filters them
        /// out. An invalid cast returns a single error at once, because no later check can read the
        /// typed fields.
        /// </summary>
        public async static Task<List<ValidationFeedback>> Validate(ExecutionAlgoParameters prms, ExecutionAlgoHelper executionAlgoHelper, OrderCreationSource orderCreationSource)
        {
            List<ValidationFeedback> feedback = new List<ValidationFeedback>();

            POVParams typedParams;
            try
            {
                typedParams = (POVParams)prms;
            }
            catch (Exception)
            {
                feedback.Add(new ValidationFeedback { PropertyName = "prms", Message = "Could not cast prms into the correct type. Are you passing the correct object?", ValidationFeedbackType = ValidationFeedbackType.Error });
                return feedback;
            }

            // The POV source flag is OR-ed into the caller's source, so the shared checks see this
            // algo as the origin.
            feedback.AddRange(await DefaultAlgoValidation(prms, executionAlgoHelper, OrderCreationSource.POV | orderCreationSource));

            //Confirm the instrumnet
            if (!typedParams.AccountInstrument.MarketOrdersSupported)
            {
                feedback.Add(new ValidationFeedback { PropertyName = "AccountInstrument", Message = "This instrument does not support market orders. Please try another instrument.", ValidationFeedbackType = ValidationFeedbackType.Error });
            }

            // Valid rates lie in (0, 0.5]. For example, 0.5 passes, while 0 and 0.51 fail.
            if (typedParams.ParticipationRate > 0.5M || typedParams.ParticipationRate <= 0M)
            {
                feedback.Add(new ValidationFeedback { PropertyName = "ParticipationRate", Message = "Please enter a participation rate as a percentage between 0 and 0.5 (50%)", ValidationFeedbackType = ValidationFeedbackType.Error });
            }

            if (typedParams.IntervalInSeconds <= 0)
            {
                feedback.Add(new ValidationFeedback { PropertyName = "IntervalInSeconds", Message = "IntervalInSeconds must be a positive number.", ValidationFeedbackType = ValidationFeedbackType.Error });
            }

            // TimeVariability is optional. When present it must lie in [0, 0.5], because it scales
            // the spread of the random timer interval.
            if (typedParams.TimeVariability.HasValue)
            {
                if(typedParams.TimeVariability.Value < 0)
                {
                    feedback.Add(new ValidationFeedback { PropertyName = "TimeVariability", Message = "TimeVariability cannot be negative.", ValidationFeedbackType = ValidationFeedbackType.Error });
                }
                if (typedParams.TimeVariability.Value > 0.5M)
                {
                    feedback.Add(new ValidationFeedback { PropertyName = "TimeVariability", Message = "TimeVariability must be less than 50%.", ValidationFeedbackType = ValidationFeedbackType.Error });
                }
            }

            // MaxSlippage turns market orders into IOC limit orders. The first warning is always
            // added when it is set, even if later checks also raise errors.
            if (typedParams.MaxSlippage.HasValue)
            {
                feedback.Add(new ValidationFeedback { PropertyName = "MaxSlippage", Message = "Adding max slippage could cause this algorithm not to fill in its entirety.", ValidationFeedbackType = ValidationFeedbackType.Warning });

                if(typedParams.MaxSlippage.Value <= 0)
                {
                    feedback.Add(new ValidationFeedback { PropertyName = "MaxSlippage", Message = "MaxSlippage cannot be zero or negative.", ValidationFeedbackType = ValidationFeedbackType.Error });
                }

                if (typedParams.MaxSlippage.Value >= 1)
                {
                    feedback.Add(new ValidationFeedback { PropertyName = "MaxSlippage", Message = "MaxSlippage must be less than 100%.", ValidationFeedbackType = ValidationFeedbackType.Error });
                }

                // Compares the worst buy price factor with the instrument's bid limit. For
                // example, a slippage of 0.05 gives 1.05, which fails against a multiplier of
                // 1.03.
                if (typedParams.BuySell == BuySell.Buy && typedParams.AccountInstrument.BidPriceLimitMultiplierUp.HasValue && (1M + typedParams.MaxSlippage) > typedParams.AccountInstrument.BidPriceLimitMultiplierUp.Value)
                {
                    feedback.Add(new ValidationFeedback { PropertyName = "MaxSlippage", Message = "MaxSlippage exceeds the limit on bids in this instrument. Please reduce the max slippage percentage you are willing to move the book by.", ValidationFeedbackType = ValidationFeedbackType.Error });
                }

                // The mirror check for sells. A slippage of 0.05 gives 0.95, which fails if the
                // instrument's ask floor multiplier is 0.97.
                if (typedParams.BuySell == BuySell.Sell && typedParams.AccountInstrument.AskPriceLimitMultiplierDown.HasValue && (1M - typedParams.MaxSlippage) < typedParams.AccountInstrument.AskPriceLimitMultiplierDown.Value)
                {
                    feedback.Add(new ValidationFeedback { PropertyName = "MaxSlippage", Message = "MaxSlippage exceeds the limit on offers in this instrument. Please reduce the max slippage percentage you are willing to move the book by.", ValidationFeedbackType = ValidationFeedbackType.Error });
                }

                if (typedParams.WouldFillPrice.HasValue && typedParams.WouldFillPrice.Value > 0M)
                {
                    feedback.Add(new ValidationFeedback { PropertyName = "MaxSlippage", Message = "MaxSlippage will be disregarded in the event that WouldFillPrice can be achieved.", ValidationFeedbackType = ValidationFeedbackType.Warning });
                }

                // GetIOCLimitOrder places IOC orders whenever MaxSlippage is set, so the
                // instrument must accept that time in force.
                if (!typedParams.AccountInstrument.SupportedTimeInForce.Contains(TimeInForce.IOC))
                {
                    feedback.Add(new ValidationFeedback { PropertyName = "MaxSlippage", Message = "To have Max slippage enabled the selected instrument has to support Limit IOC order types which this does not.", ValidationFeedbackType = ValidationFeedbackType.Error });
                }

            }

            if (typedParams.WouldFillPrice.HasValue && typedParams.WouldFillPrice <= 0M)
            {
                feedback.Add(new ValidationFeedback { PropertyName = "WouldFillPrice", Message = "WouldFillPrice must be greater than zero.", ValidationFeedbackType = ValidationFeedbackType.Error });
            }

            // The larger of the minimum order value and the instrument's minimum quantity sets the
            // floor for the total order size.
            decimal minimumValue = Math.Max(typedParams.MinValueInDefaultQuantityCurrency, typedParams.AccountInstrument.MinQuantity.GetValueOrDefault());
            // The total must cover at least 30 such minimum slices. For example, a floor of 0.01
            // requires an absolute total of at least 0.3. Math.Abs lets sell totals be negative.
            if (Math.Abs(typedParams.TotalOrderQuantity) < 30 * minimumValue)
            {
                feedback.Add(new ValidationFeedback { PropertyName = "TotalOrderQuantity", Message = "Please adjust TotalOrderQuantity to be at least " + (30 * minimumValue), ValidationFeedbackType = ValidationFeedbackType.Error });
            }

            return feedback;
        }

        /// <summary>
        /// Sets up a new algo once, checks its parameters, sizes the reserve, creates its timers
        /// and registers it with the manager. Any failure is logged and returned as failed feedback
        /// instead of being thrown.
        /// </summary>
        public async override Task<AlgoCreationFeedback> Create(ExecutionAlgoParameters prms, OrderCreationSource creationSource)
        {
            try
            {
                // Runs before the state check, so the algo info already carries this name, time
                // and source when the error path logs.
                SetupAlgoInfoOnCreation(prms, ExecutionAlgoName.POV, _clock.UTCNow, creationSource);

                // A second Create on the same instance finds a state other than None and is
                // refused.
                if (_algoInfoBase.State != AlgorithmState.None)
                {
                    string errorMessage = "Cannot create " + _algoInfoBase.AlgoName.ToString() + " Algo more than once.";
                    await AddWarningLogEntryAndNotify(errorMessage, false);
                    return new AlgoCreationFeedback(new Exception(errorMessage));
                }

                // Only errors abort creation. Only the first message is thrown, and the catch
                // block below turns it into failed feedback.
                var validationFeedback = (await Validate(prms, _executionAlgoHelper, creationSource)).Where(f => f.ValidationFeedbackType != ValidationFeedbackType.Warning).ToList();
                if (validationFeedback.Count > 0)
                {
                    throw new Exception(validationFeedback.FirstOrDefault()?.Message ?? "null");
                }

                _algoParams = (POVParams)prms;

                CreateAlgoEventLogger();

                _povFeedback.TotalVolumeToPlace = _algoParams.TotalOrderQuantity;
                await SetUserCurrencyTotalOrderAmountAtCreation();

                // Two slices of the minimum size are held back from the participation sizing, so a
                // final order at the end is never below the minimum.
                decimal reservedValue = Math.Max(_algoParams.MinValueInDefaultQuantityCurrency, _algoParams.AccountInstrument.MinQuantity.GetValueOrDefault());
                if (_algoParams.BuySell == BuySell.Buy)
                {
                    // For example, a buy of 10 with a reserve of 0.01 gives 9.98.
                    _povFeedback.TotalVolumeLessReservedVolume = _algoParams.TotalOrderQuantity - 2M * (reservedValue);
                }
                else
                {
                    // Adds for sells because sell totals are negative. For example, -10 gives
                    // -9.98, and the absolute value is again 9.98.
                    _povFeedback.TotalVolumeLessReservedVolume = _algoParams.TotalOrderQuantity + 2M * (reservedValue);
                }

                // set timer
                _dataCaptureAndFeedbackTimer = new Timer(DataCaptureAndFeedback_Timer_Tick);
                // Both timers are built without a due time, so nothing fires until something calls
                // Change on them.
                _timer = new Timer(Timer_Tick);

                // Registration happens before the state moves to Ready. If registration throws,
                // the algo stays in None and the catch path runs.
                await _executionAlgoManager.AddAlgo(this);

                // After a successful creation the algo is registered but Ready. Placement only
                // begins once it is started.
                _algoInfoBase.State = AlgorithmState.Ready;

                await AddLogEntryAndNotify(_algoInfoBase);
                await AddLogEntryAndNotify(_povFeedback, true);

                return new AlgoCreationFeedback(GetAlgoGuid().ToString());
            }
            catch (Exception ex)
            {
                // Runs the shared error handling first, then clears the next placement time, then
                // releases the event logger created above.
                await HandleExceptionInMainCodePath(ex);
                await AlgoSpecificExceptionHandling(ex);

                DisposeAlgoEventLogger();
                return new AlgoCreationFeedback(ex);
            }
        }

        /// <summary>
        /// Restores the algo from serialised text. Missing data or missing algo info throws before
        /// any field is touched. A failure after that is logged and rethrown, so the partly
        /// restored instance is not used silently.
        /// </summary>
        protected override void ConstructAlgoFromSerialisedFileContents(string serialisedAlgo)
        {
            PersistedSessionAlgo<POVParams, POVFeedbackDTO, AlgoExpectations>? restoredData = SWSerializer.Deserialize<PersistedSessionAlgo<POVParams, POVFeedbackDTO, AlgoExpectations>>(serialisedAlgo);

            if (restoredData == null || restoredData.AlgoInfo == null)
            {
                throw new Exception("Failed to deserialize " + GetType().Name + " algo.");
            }

            try
            {
                _algoInfoBase = new InternalAlgoInfo(_clock, restoredData.AlgoInfo.AlgoGuid, restoredData.AlgoInfo);

                // A restored algo that was running comes back as Stopped, so loading from cache
                // never resumes placing orders without a new start.
                if (_algoInfoBase.State == AlgorithmState.Running)
                {
                    _algoInfoBase.State = AlgorithmState.Stopped;
                }

                _algoParams = restoredData.AlgoParams;
                _algoFeedbackBase = new POVFeedback(_clock, restoredData.AlgoFeedback);

                _cachedLogs = restoredData.RecentAlgoLogs;
                _algoExpectations = restoredData.AlgoExpectationsBase;
                _feedbackSnapshots.AddRange(restoredData.AlgoFeedbackSnapshots);
                // Restores the ids of orders already placed, so fills from earlier sessions can
                // still be attributed to this algo.
                _uniqueOrderIds = restoredData.AlgoInfo.UniqueOrderIds;

                _wasLoadedFromCache = true;
            }
            catch (Exception)
            {
                _logger.Warn("Failed to construct " + GetType().Name + " algo from serialised file contents.");
                throw;
            }
        }

        public override POVFeedbackDTO GetFeedback()
        {
            return (POVFeedbackDTO)_povFeedback.GetDTO();
        }

        /// <summary>
        /// Records the start time and estimates the first placement time from one draw of the
        /// interval. The timer's actual due time is not set here.
        /// </summary>
        protected async override Task AlgoSpecificStartupWork()
        {
            long firstTimerInterval = GetNextTimerMillisecondInterval(true);

            //This could change in the event someone reboots their computer
            _algoInfoBase.StartedUTC = _clock.UTCNow;

            //Assume that there will be a buffer so that the algo isn't started exactly at the POV interval
            _povFeedback.NextOrderPlacementTimeUTC = _algoInfoBase.StartedUTC!.Value.AddMilliseconds(firstTimerInterval);
        }

        protected async override Task AlgoSpecificStopWork()
        {
            _povFeedback.NextOrderPlacementTimeUTC = null;
            await AddLogEntryAndNotify(_povFeedback, true);
        }

        protected async override Task AlgoSpecificExceptionHandling(Exception ex)
        {
            _povFeedback.NextOrderPlacementTimeUTC = null;
            await AddLogEntryAndNotify(_povFeedback, true);
        }

        private int? _firstValue;
        /// <summary>
        /// Draws the next timer delay in milliseconds. The base is IntervalInSeconds × 1000. For
        /// example, an interval of 60 s gives 60000, and a TimeVariability of 0.1 passes 60000 and
        /// 6000 to NextGaussian. Negative draws are clamped to 0. With no variability the base is
        /// returned unchanged. Convert.ToInt32 throws an OverflowException for intervals beyond the
        /// int range.
        /// </summary>
        protected override long GetNextTimerMillisecondInterval(bool firstRequest = false)
        {
            int milliseconds = 0;
            int baseMilliseconds = Convert.ToInt32(_algoParams.IntervalInSeconds * 1000);
            // A new Random is created on each call. Its draw only matters when TimeVariability is
            // set.
            Random random = new Random();
            if (_algoParams.TimeVariability != null)
            {
                milliseconds = Math.Max(0, Convert.ToInt32(random.NextGaussian(baseMilliseconds, baseMilliseconds * _algoParams.TimeVariability.Value)));
            }
            else
            {
                milliseconds = baseMilliseconds;
            }

            if (firstRequest && _firstValue.HasValue)
            {
                return _firstValue.Value;
            }

            return milliseconds;
        }

        /// <summary>
        /// The main loop runs once per timer interval. It checks state, optionally decides and
        /// submits one order, then either finishes the algo or re-arms the one-shot timer. It is
        /// async void, so every exception is caught here. Otherwise it would escape onto the timer
        /// thread.
        /// </summary>
        private async void Timer_Tick(object? state)
        {
            try
            {
                // Serialises the tick with AlgoSpecificWouldFillWork, so a sweep and a regular
                // slice never run at the same time.
                await _mainLogicSemaphore.WaitAsync();

                // A tick that arrives after finishing or stopping exits quietly. The finally block
                // still releases the semaphore.
                if (_algoInfoBase.State == AlgorithmState.FinishedRunning || _algoInfoBase.State == AlgorithmState.Stopped)
                {
                    return;
                }

                AlgorithmState expectedState = AlgorithmState.Running;
                // Any other state, such as Ready or None, is treated as an error and goes through
                // the exception handlers below.
                if (_algoInfoBase.State != expectedState)
                {
                    throw new Exception(_algoInfoBase.AlgoName.ToString() + " Algo's timer fired but its state is not '" + expectedState.ToString() + "'. Race condition enountered.");
                }

                RaiseExceptionIfAccountOrSWExchangeIsNull(out SWExchangeBase sWExchange);

                // For reduce-only algos, the shared helper checks the position before any order is
                // considered.
                if (_algoParams.ReduceOnly)
                {
                    await StopReduceOnlyAlgoIfNecessary();
                }

                // The BBO may be null before the order book has arrived. ShouldPlaceOrder and the
                // order builders handle that case.
                var bbo = _orderbookSnapshot?.GetBBO();

                var decision = await ShouldPlaceOrder(bbo);

                if (decision.ShouldPlaceOrder)
                {
                    // The BBO is only dereferenced inside branches that check it for null. With no
                    // limit price and no slippage, ShouldPlaceOrder can approve an order while the
                    // BBO is null.
                    await SubmitOrder(bbo!, decision.QuantityToSubmit);
                }

                // Compares absolute values, so the same test works for buys and negative sell
                // totals.
                if (Math.Abs(_povFeedback.VolumePlaced) >= Math.Abs(_povFeedback.TotalVolumeToPlace))
                {
                    await KillPOV();
                }
                else
                {
                    long nextDueTimeMilliseconds = GetNextTimerMillisecondInterval();

                    // The volume snapshot is reset only when the timer is re-armed. The interval
                    // volume that AlgoSpecificOnTradesWork computes therefore counts from this
                    // tick.
                    _marketVolumeAtLastTimerTick = _povFeedback.MarketVolume;
                    _povFeedback.NextOrderPlacementTimeUTC = _clock.UTCNow.AddMilliseconds(nextDueTimeMilliseconds);
                    await AddLogEntryAndNotify(_povFeedback, true);

                    // A one-shot timer with period Timeout.Infinite is re-armed each tick, so every interval
                    // gets a fresh random delay. The timer itself never starts a second tick while
                    // one is running.
                    _timer?.Change(nextDueTimeMilliseconds, Timeout.Infinite);
                }
            }
            catch (Exception ex)
            {
                // Errors from the handlers themselves are swallowed, because nothing above an
                // async void can catch them.
                try
                {
                    await HandleExceptionInMainCodePath(ex);
                    await AlgoSpecificExceptionHandling(ex);
                }
                catch (Exception) { }
            }
            finally
            {
                _mainLogicSemaphore?.Release();
            }
        }

        /// <summary>
        /// Called on each trade update. It refreshes the volume traded since the last tick, which
        /// ShouldPlaceOrder requires to be non-zero, and finishes the algo as soon as the placed
        /// volume reaches the total.
        /// </summary>
        public override async Task AlgoSpecificOnTradesWork(SWTradeDTO swTrade)
        {
            _povFeedback.VolumeInLatestInterval = _povFeedback.MarketVolume - _marketVolumeAtLastTimerTick;

            if (Math.Abs(_povFeedback.VolumePlaced) >= Math.Abs(_povFeedback.TotalVolumeToPlace))
            {
                await KillPOV();
            }
        }

        /// <summary>
        /// When the book can absorb the rest of the order at or better than WouldFillPrice, this
        /// cancels open orders and sends one IOC limit order for the remainder. It never waits for
        /// the semaphore. If a timer tick is running, this call is dropped rather than queued.
        /// </summary>
        protected async override Task AlgoSpecificWouldFillWork(decimal priceToSweepRemainder, decimal remainingVolume)
        {
            if (!await _mainLogicSemaphore.WaitAsync(0))
            {
                return;
            }

            try
            {
                if (!_algoParams.WouldFillPrice.HasValue)
                {
                    return;
                }

                // "Better" depends on side. For example, with a would-fill price of 100, a buy
                // proceeds at a sweep price of 99 or 100, and a sell proceeds at 100 or 101.
                if (_algoParams.BuySell == BuySell.Buy && priceToSweepRemainder <= _algoParams.WouldFillPrice.Value
                    || _algoParams.BuySell == BuySell.Sell && priceToSweepRemainder >= _algoParams.WouldFillPrice.Value)
                {
                    await AddInfoLogEntryAndNotify($"{_algoInfoBase.AlgoName} price to sweep remainder of {remainingVolume} is {priceToSweepRemainder} - better than would fill price. Cancelling all open orders.");
                    await CancelAllOpenOrdersInternal();

                    //Check to see whether the cancellation request has been processed
                    await Task.Delay(await _algosServicePackage.OnlineMonitor.GetExchangeSpecificWaitTimeMilliseconds(_algoInfoBase.ExchangeName));

                    // If any order is still active, the sweep is skipped, so the IOC never stacks
                    // on orders that could still fill.
                    if (GetOrders().Any(o => o.IsActive))
                    {
                        return;
                    }

                    // The caller's remainder is replaced by one rebuilt from fills after the
                    // cancels. For example, a total of 10 with 7 filled gives 3, which becomes -3
                    // for a sell.
                    remainingVolume = Math.Abs(_povFeedback.TotalVolumeToPlace) - Math.Abs(_povFeedback.FilledVolume);
                    if (_algoParams.BuySell == BuySell.Sell)
                    {
                        remainingVolume *= -1M;
                    }

                    //POV finished during cancellation process
                    bool povCompleted = (_algoParams.BuySell == BuySell.Buy && remainingVolume <= 0M) || (_algoParams.BuySell == BuySell.Sell && remainingVolume >= 0M);

                    if (IsInTerminalState() || povCompleted)
                    {
                        return;
                    }

                    // An order is placed only if the snapshot estimates a full fill of the
                    // remainder with a known average price. A partial estimate places nothing.
                    EstimatedMarketFill estimatedMarketFill = _orderbookSnapshot.EstimateMarketFill(remainingVolume);
                    if (estimatedMarketFill.FilledSize == remainingVolume && estimatedMarketFill.AveragePrice.HasValue)
                    {
                        await AddInfoLogEntryAndNotify($"{_algoInfoBase.AlgoName} price to sweep remainder of {remainingVolume} is {priceToSweepRemainder} - better than would fill price. Placing Limit IOC order for remaining quantity.");

                        var order = new SWPlaceLimitOrder();
                        order.SourceGuid = GetAlgoGuid();
                        order.SymbolSW = _algoParams.AccountInstrument.SymbolSW;
                        order.Quantity = remainingVolume;
                        order.OrderSide = _algoParams.OrderSide;
                        order.MarginMode = _algoParams.AccountInstrument.MarginMode;
                        // The price is the would-fill level itself, not the estimated average. The
                        // IOC can fill at prices up to that level and cancels whatever is left.
                        order.Price = _algoParams.WouldFillPrice.Value;
                        order.TimeInForce = TimeInForce.IOC;

                        if (_algoParams.ReduceOnly)
                        {
                            order.ReduceOnly = true;
                        }

                        var response = await PlaceOrder(order, order.Price);
                        await ProcessOrderPlacementFeedback(response);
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
        /// Builds and sends one order slice. It chooses the order type from OrderType and
        /// MaxSlippage, applies the shared symbol, side, margin and reduce-only fields, and then
        /// passes the exchange response to the shared feedback processing.
        /// </summary>
        private async Task SubmitOrder(BBODTO bbo, decimal quantityToSubmit)
        {
            // While any algo order is in recon, this slice is skipped. The next tick tries again.
            if (AlgoShouldStopWhenReconFails && ThereAreAlgoOrdersInRecon)
            {
                await AddInfoLogEntryAndNotify("There are algo orders in recon - this algo will not place new orders whilst we wait for recon.");
                return;
            }

            SWPlaceOrder order;
            switch (_algoParams.OrderType)
            {
                case POVOrderTypes.Market:
                    // With MaxSlippage set, a market slice becomes an IOC limit order capped at
                    // the slippage from the touch.
                    if (_algoParams.MaxSlippage.HasValue)
                    {
                        order = GetIOCLimitOrder(bbo, quantityToSubmit);
                    }
                    else
                    {
                        order = GetMarketOrder(quantityToSubmit);
                    }
                    break;
                case POVOrderTypes.Limit:
                    order = GetLimitOrder(bbo, quantityToSubmit);
                    break;
                // Mix picks limit or market each slice with equal odds: Next(0, 100) gives 0–99,
                // and values 0–49 choose limit.
                case POVOrderTypes.Mix:
                    Random random = new Random();
                    int randomNum = random.Next(0, 100);
                    if (randomNum < 50)
                    {
                        order = GetLimitOrder(bbo, quantityToSubmit);
                    }
                    else
                    {
                        if (_algoParams.MaxSlippage.HasValue)
                        {
                            order = GetIOCLimitOrder(bbo, quantityToSubmit);
                        }
                        else
                        {
                            order = GetMarketOrder(quantityToSubmit);
                        }
                    }
                    break;
                default:
                    order = GetMarketOrder(quantityToSubmit);
                    break;
            }

            order.SymbolSW = _algoParams.AccountInstrument.SymbolSW;
            order.OrderSide = _algoParams.OrderSide;
            order.MarginMode = _algoParams.AccountInstrument.MarginMode;

            if (_algoParams.ReduceOnly)
            {
                order.ReduceOnly = true;
            }

            // The last traded price is passed along with the order. For market orders this is the
            // only price supplied.
            var response = await PlaceOrder(order, _povFeedback.LastPrice);
            await ProcessOrderPlacementFeedback(response);
        }

        /// <summary>
        /// Finishes the algo once. A repeat call finds FinishedRunning and does nothing. The timer
        /// is disabled first and the code waits 100 ms before the state is changed.
        /// </summary>
        private async Task KillPOV()
        {
            if (_algoInfoBase.State != AlgorithmState.FinishedRunning)
            {
                _timer?.Change(Timeout.Infinite, Timeout.Infinite);
                await Task.Delay(100);

                _algoInfoBase.State = AlgorithmState.FinishedRunning;
                _algoInfoBase.EndedUTC = _clock.UTCNow;
                await AddLogEntryAndNotify(_algoInfoBase);

                _povFeedback.NextOrderPlacementTimeUTC = null;
                await AddLogEntryAndNotify(_povFeedback, true);
            }
        }

        /// <summary>
        /// Decides whether this tick places an order and how much. Each guard returns the default
        /// "no order, quantity 0" decision and logs why. An approved quantity is rounded down to
        /// the step size and negated for sells.
        /// </summary>
        private async Task<POVDecision> ShouldPlaceOrder(BBODTO bbo)
        {
            POVDecision decision = new POVDecision();
            decision.QuantityToSubmit = 0M;
            decision.ShouldPlaceOrder = false;

            if (Math.Abs(_povFeedback.VolumePlaced) >= Math.Abs(_povFeedback.TotalVolumeToPlace))
            {
                return decision;
            }

            // The BBO is required only when a limit price or slippage needs it. Plain market
            // slices can proceed without one.
            if ((_algoParams.LimitPrice != null || _algoParams.MaxSlippage != null) && bbo == null)
            {
                await AddInfoLogEntryAndNotify("BBO is not set yet. POV algo will not place order");
                return decision;
            }

            // The limit price is a gate, not an order price. For example, a buy limit of 100 skips
            // the tick while the best offer is 101.
            if (_algoParams.LimitPrice != null)
            {
                if (_algoParams.BuySell == BuySell.Buy && bbo.Offer > _algoParams.LimitPrice.Value)
                {
                    await AddInfoLogEntryAndNotify("Best offer is higher than limit price. POV Algo will not place a buy order at this level.");
                    return decision;
                }
                if (_algoParams.BuySell == BuySell.Sell && bbo.Bid < _algoParams.LimitPrice.Value)
                {
                    await AddInfoLogEntryAndNotify("Best bid is lower than limit price. POV Algo will not place a sell order at this level.");
                    return decision;
                }
            }


            //On first iteration, may not have been any volume in immediately preceeding interval
            if (_povFeedback.VolumeInLatestInterval == 0)
            {
                await AddInfoLogEntryAndNotify("No volume traded during current interval. POV algo will not submit an order.");
                return decision;
            }

            //Work out how much to trade inline with algo participation rate and total order quantity
            decimal absoluteNumberToTrade = GetNextTradeSizeInAbsoluteTerms();

            decision.QuantityToSubmit = InstrumentHelper.RoundQuantityStepSizeDown(_algoParams.AccountInstrument, absoluteNumberToTrade);
            // Rounding can reach zero. For example, 0.004 with a step of 0.01 rounds to 0, which
            // is skipped along with anything below the instrument minimum.
            if (decision.QuantityToSubmit == 0 || (_algoParams.AccountInstrument.MinQuantity.HasValue && decision.QuantityToSubmit < _algoParams.AccountInstrument.MinQuantity.Value))
            {
                await AddInfoLogEntryAndNotify("Volume to place in current interval is less than minimum order size. POV algo will not submit an order.");
                return decision;
            }

            // This minimum value is compared directly with the rounded quantity.
            decimal minimumValue = _algoParams.MinValueInDefaultQuantityCurrency;
            if (decision.QuantityToSubmit < minimumValue)
            {
                await AddInfoLogEntryAndNotify("Volume to place in current interval is less than minimum order value. POV algo will not submit an order.");
                return decision;
            }

            decision.QuantityToSubmit = _algoParams.BuySell == BuySell.Buy ? decision.QuantityToSubmit : -1 * decision.QuantityToSubmit;
            decision.ShouldPlaceOrder = true;
            return decision;
        }

        /// <summary>
        /// Builds an IOC limit order set a MaxSlippage fraction away from the touch. Without a BBO
        /// it falls back to a market order.
        /// </summary>
        private SWPlaceOrder GetIOCLimitOrder(BBODTO bbo, decimal quantity)
        {
            if (bbo == null)
            {
                return GetMarketOrder(quantity);
            }
            else
            {
                var order = new SWPlaceLimitOrder();
                order.SourceGuid = GetAlgoGuid();
                order.Quantity = quantity;
                order.TimeInForce = TimeInForce.IOC;

                decimal limitAdjustment = _algoParams.MaxSlippage ?? 0;

                if (order.BuySell == BuySell.Buy)
                {
                    // For example, an offer of 100 with a slippage of 0.02 gives 102, rounded down
                    // to the price step, so the cap never exceeds the slippage.
                    order.Price = bbo.Offer * (1M + limitAdjustment);
                    order.Price = InstrumentHelper.RoundPriceStepSizeDown(_algoParams.AccountInstrument, order.Price);
                }
                else
                {
                    // For example, a bid of 100 with a slippage of 0.02 gives 98, rounded up to
                    // the price step, so the floor never goes below the slippage.
                    order.Price = bbo.Bid * (1M - limitAdjustment);
                    order.Price = InstrumentHelper.RoundPriceStepSizeUp(_algoParams.AccountInstrument, order.Price);
                }

                return order;
            }
        }

        /// <summary>
        /// Minimal market order. SubmitOrder fills in the symbol, side, margin mode and reduce-only
        /// flag afterwards.
        /// </summary>
        private SWPlaceOrder GetMarketOrder(decimal quantity)
        {
            var order = new SWPlaceMarketOrder();
            order.SourceGuid = GetAlgoGuid();
            order.Quantity = quantity;
            return order;
        }

        /// <summary>
        /// Builds a passive GTC limit order at the touch: buys join the bid and sells join the
        /// offer. Without a BBO it falls back to a market order.
        /// </summary>
        private SWPlaceOrder GetLimitOrder(BBODTO bbo, decimal quantity)
        {
            if (bbo == null)
            {
                return GetMarketOrder(quantity);
            }
            else
            {
                var order = new SWPlaceLimitOrder();
                order.SourceGuid = GetAlgoGuid();
                order.Quantity = quantity;
                order.TimeInForce = TimeInForce.GTC;

                if (order.BuySell == BuySell.Buy)
                {
                    order.Price = bbo.Bid;
                }
                else
                {
                    order.Price = bbo.Offer;
                }

                return order;
            }
        }

        /// <summary>
        /// Solves for the quantity q that brings placed volume to the participation rate once q
        /// itself has traded: rate × (M + q) = P + q. For example, a rate of 0.1, market volume
        /// 1000 and 50 placed give (100 − 50) / 0.9 ≈ 55.56. The result can be zero or negative if
        /// the algo is ahead of the rate, and ShouldPlaceOrder then rejects it after rounding.
        /// </summary>
        private decimal GetNextTradeSizeInAbsoluteTerms()
        {
            var calculatedQuantityToPlace = ((_algoParams.ParticipationRate * Math.Abs(_povFeedback.MarketVolume)) - Math.Abs(_povFeedback.VolumePlaced)) / (1 - _algoParams.ParticipationRate);
            // The outstanding amount is measured against the reserved total, so the held-back
            // slices are not consumed by regular sizing.
            var absoluteOutstandingQuantity = Math.Abs(_povFeedback.TotalVolumeLessReservedVolume) - Math.Abs(_povFeedback.VolumePlaced);

            decimal absoluteNextQuantityToPlace = 0;
            //Need to reserve space to place an order at the end of the order
            if (absoluteOutstandingQuantity < calculatedQuantityToPlace)
            {
                // When the next slice would eat into the reserve, the whole remaining total,
                // reserve included, is placed instead. For example, a total of 10, 9.9 placed and
                // a calculated 0.5 give 0.1.
                absoluteNextQuantityToPlace = Math.Abs(_algoParams.TotalOrderQuantity) - Math.Abs(_povFeedback.VolumePlaced);
            }
            else
            {
                absoluteNextQuantityToPlace = calculatedQuantityToPlace;
            }

            return absoluteNextQuantityToPlace;
        }

        /// <summary>
        /// Disposal is refused while the algo is Running. The warning is sent on a background task
        /// with its errors ignored, so Dispose itself never blocks or throws for that case. Every
        /// other state is disposed through the base.
        /// </summary>
        public override void Dispose()
        {
            AlgorithmState testState = AlgorithmState.Running;
            if (_algoInfoBase.State == testState)
            {
                Task.Run(async () =>
                {
                    try
                    {
                        await AddWarningLogEntryAndNotify("Cannot Dispose of " + _algoInfoBase.AlgoName.ToString() + " Algo when it is in a '" + testState.ToString() + "' state. Please stop it or wait for completion, then try again.", false);
                    } catch (Exception)
                    {
                        //no-op - this is not critical
                    }
                });
            } else
            {
                base.Dispose();
            }
        }
    }
}
