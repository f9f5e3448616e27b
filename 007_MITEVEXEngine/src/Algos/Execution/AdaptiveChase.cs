/*
 * Runs a chase-style execution algo that works a total quantity as randomly sized resting limit
 * clips at the touch: the best bid for buys, the best offer for sells. A clip is cancelled once
 * the touch reaches a reference price set at placement, and finishes the job with a market or
 * into-the-book limit order for the remainder. Order-book updates, order notifications and a
 * 5-second one-shot timer all funnel into AlgoMainLogic. A single-permit semaphore, taken without
 * waiting, makes overlapping triggers return at once instead of queueing. The same semaphore
 * serialises a separate would-fill sweep path. Decisions rest on state in the feedback object
 * (filled volume, best and reference price, and the volume thresholds computed once in Create), so
 * Create must run before any of the event paths act.
 */
using MessagePack;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Algos.Execution.Models;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using MITEVEX.Utilities;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Engine.Exchanges;
using NuGet.Versioning;

namespace MITEVEX.Engine.Algos.Execution
{
    /// <summary>
    /// Chase algo typed on AdaptiveChaseParams; the private fields below hold throttling timestamps
    /// and flags shared by the timer, order-book and order-notification paths.
    /// </summary>
    public class AdaptiveChase : SessionAlgoBase<AdaptiveChaseParams, AdaptiveChaseFeedbackDTO, AlgoExpectations>
    {
        /// <summary>
        /// Typed view of the base feedback object; the cast relies on the first constructor and
        /// ConstructAlgoFromSerialisedFileContents both assigning an AdaptiveChaseFeedback.
        /// </summary>
        protected AdaptiveChaseFeedback _adaptiveChaseFeedback => (AdaptiveChaseFeedback)_algoFeedbackBase!;
        /// <summary>
        /// Time of the last would-fill IOC sweep; both the sweep path and the regular clip path
        /// wait 2 seconds after it, and the initial MinValue lets the first check pass immediately.
        /// </summary>
        private DateTime _lastTimeBookWasSweptUtc = DateTime.MinValue;
        /// <summary>
        /// Latest completion time of filled orders seen in OnOrders; while null, IsInLockOutPeriod
        /// returns false because the lifted addition yields null.
        /// </summary>
        private DateTime? _lastCompleteFillTime = null;
        /// <summary>
        /// Set after every clip and final order; starts at default(DateTime) so the first placement
        /// is not throttled. Clips wait the exchange-specific delay after it, and the final trade
        /// waits 3 seconds.
        /// </summary>
        private DateTime _lastTradeTime;
        /// <summary>
        /// One permit, acquired with WaitAsync(0), so a second concurrent caller of AlgoMainLogic
        /// or AlgoSpecificWouldFillWork returns at once rather than waiting; the chase pass and the
        /// sweep therefore never overlap.
        /// </summary>
        private SemaphoreSlim _mainLogicSemaphore = new(1, 1);
        /// <summary>
        /// Volatile so the timer and event threads see the latest value; once true,
        /// PlaceRunOfTheMillLimitOrder, the would-fill sweep and PlaceFinalTrade all return without
        /// placing anything.
        /// </summary>
        private volatile bool _finalTradeHasBeenPlacedSuccessfully = false;
        /// <summary>
        /// Limits the activation-price info message to one every 10 seconds.
        /// </summary>
        private DateTime _lastTimePriceRangeMessageWasLogged = DateTime.MinValue;

        #region Constructor

        /// <summary>
        /// Builds a fresh algo with new feedback keyed to this algo's guid.
        /// AlgoShouldStopWhenReconFails makes clip placement pause, and the final trade stop the
        /// algo, while orders are in recon.
        /// </summary>
        public AdaptiveChase(ILogger logger, IClock clock, AlgosServicePackage algosServicePackage, ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper)
            : base(logger, clock, algosServicePackage, executionAlgoManager, executionAlgoHelper)
        {
            _algoFeedbackBase = new AdaptiveChaseFeedback(_clock, GetAlgoGuid());
            AlgoShouldStopWhenReconFails = true;
        }

        /// <summary>
        /// Restoring constructor: the serialised text goes to the base, and the feedback object is
        /// built by ConstructAlgoFromSerialisedFileContents rather than here.
        /// </summary>
        public AdaptiveChase(ILogger logger, IClock clock, string serialisedAlgo, AlgosServicePackage algosServicePackage, ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper) : base(logger, clock, serialisedAlgo, algosServicePackage, executionAlgoManager, executionAlgoHelper)
        {
            AlgoShouldStopWhenReconFails = true;
        }

        /// <summary>
        /// Rebuilds params, feedback, logs, expectations, snapshots and order ids from a persisted
        /// session algo; a null result or null AlgoInfo throws before any field is touched.
        /// </summary>
        protected override void ConstructAlgoFromSerialisedFileContents(string serialisedAlgo)
        {
            var algo = SWSerializer.Deserialize<PersistedSessionAlgo<AdaptiveChaseParams, AdaptiveChaseFeedbackDTO, AlgoExpectations>>(serialisedAlgo);
            if (algo == null || algo.AlgoInfo == null)
            {
                throw new Exception("Failed to deserialize " + GetType().Name + " algo.");
            }

            try
            {
                _algoInfoBase = new InternalAlgoInfo(_clock, algo.AlgoInfo.AlgoGuid, algo.AlgoInfo);
                // A persisted Running state is downgraded to Stopped so a reloaded algo is not
                // reported as live before anything restarts it.
                if (_algoInfoBase.State == AlgorithmState.Running) _algoInfoBase.State = AlgorithmState.Stopped;
                _algoParams = algo.AlgoParams;
                _algoFeedbackBase = new AdaptiveChaseFeedback(_clock, algo.AlgoFeedback);
                _cachedLogs = algo.RecentAlgoLogs;
                _algoExpectations = algo.AlgoExpectationsBase;
                // Snapshots are appended to the existing list rather than replacing it.
                _feedbackSnapshots.AddRange(algo.AlgoFeedbackSnapshots);
                _uniqueOrderIds = algo.AlgoInfo.UniqueOrderIds;
                _wasLoadedFromCache = true;
            }
            catch (Exception ex)
            {
                _logger.Warn("Failed to construct " + GetType().Name + " algo from serialised file contents.");
                // Rethrows the original exception after logging, so the caller still sees why
                // reconstruction failed.
                throw;
            }
        }
        #endregion
        #region Validation
        /// <summary>
        /// Checks and normalises parameters. Every entry added here is a Warning, and MinOrderSize,
        /// MaxOrderSize and LimitPrice are rounded in place on typedParams. Because typedParams and
        /// prms are the same object, those adjustments carry into Create.
        /// </summary>
        public static async Task<List<ValidationFeedback>> Validate(ExecutionAlgoParameters prms, ExecutionAlgoHelper executionAlgoHelper, OrderCreationSource orderCreationSource)
        {
            List<ValidationFeedback> feedback = new List<ValidationFeedback>();

            AdaptiveChaseParams typedParams;
            try
            {
                // An object of another parameter type makes the cast throw; that is reported as a
                // single entry and no further checks run.
                typedParams = (AdaptiveChaseParams)prms!;
            }
            catch (Exception ex)
            {
                feedback.Add(new ValidationFeedback { PropertyName = nameof(prms), Message = "Could not cast prms into the correct type. Are you passing the correct object?", ValidationFeedbackType = ValidationFeedbackType.Warning });
                return feedback;
            }

            // =========================================================================================

            feedback.AddRange(await DefaultAlgoValidation(prms, executionAlgoHelper, orderCreationSource | OrderCreationSource.AdaptiveChase));

            // MinOrderSize is rounded up to the quantity step before the exchange minimum checks
            // below, so those checks see the size that will actually be used.
            if (prms!.AccountInstrument.QuantityStepSize != null)
            {
                var roundedVal = InstrumentHelper.RoundQuantityStepSizeUp(prms!.AccountInstrument, typedParams.MinOrderSize);
                if (roundedVal != typedParams.MinOrderSize)
                {
                    feedback.Add(new ValidationFeedback { PropertyName = nameof(typedParams.MinOrderSize), Message = "MinOrderSize will be rounded to " + roundedVal + ".", ValidationFeedbackType = ValidationFeedbackType.Warning });
                    typedParams.MinOrderSize = roundedVal;
                }
            }
            if (prms!.AccountInstrument.MinQuantity != null)
            {
                // Compared in absolute terms because order sizes may carry a sign.
                if (prms!.AccountInstrument.MinQuantity.Value > Math.Abs(typedParams.MinOrderSize))
                {
                    feedback.Add(new ValidationFeedback { PropertyName = nameof(typedParams.MinOrderSize), Message = "MinOrderSize is less than minimum order size that the exchange requires", ValidationFeedbackType = ValidationFeedbackType.Warning });
                }
            }
            if (prms!.MinValueInDefaultQuantityCurrency > Math.Abs(typedParams.MinOrderSize))
            {
                feedback.Add(new ValidationFeedback { PropertyName = nameof(typedParams.MinOrderSize), Message = "MinOrderSize size is less than minimum order value that the exchange requires", ValidationFeedbackType = ValidationFeedbackType.Warning });
            }

            if (prms!.AccountInstrument.QuantityStepSize != null)
            {
                var roundedVal = InstrumentHelper.RoundQuantityStepSizeUp(prms!.AccountInstrument, typedParams.MaxOrderSize);
                if (roundedVal != typedParams.MaxOrderSize)
                {
                    feedback.Add(new ValidationFeedback { PropertyName = nameof(typedParams.MaxOrderSize), Message = "MaxOrderSize will be rounded to " + roundedVal + ".", ValidationFeedbackType = ValidationFeedbackType.Warning });
                    typedParams.MaxOrderSize = roundedVal;
                }
            }

            // Compares the signed values, while the two checks against TotalOrderQuantity below
            // use absolute values.
            if (typedParams.MinOrderSize >= typedParams.MaxOrderSize)
            {
                feedback.Add(new ValidationFeedback { PropertyName = "Min and " + nameof(typedParams.MaxOrderSize), Message = $"{nameof(typedParams.MinOrderSize)} must be less than {nameof(typedParams.MaxOrderSize)}.", ValidationFeedbackType = ValidationFeedbackType.Warning });
            }
            if (Math.Abs(typedParams.MinOrderSize) >= Math.Abs(typedParams.TotalOrderQuantity))
            {
                feedback.Add(new ValidationFeedback { PropertyName = nameof(typedParams.MinOrderSize), Message = $"{nameof(typedParams.MinOrderSize)} must be less than {nameof(typedParams.TotalOrderQuantity)}.", ValidationFeedbackType = ValidationFeedbackType.Warning });
            }
            if (Math.Abs(typedParams.MaxOrderSize) >= Math.Abs(typedParams.TotalOrderQuantity))
            {
                feedback.Add(new ValidationFeedback { PropertyName = nameof(typedParams.MaxOrderSize), Message = $"{nameof(typedParams.MaxOrderSize)} must be less than {nameof(typedParams.TotalOrderQuantity)}.", ValidationFeedbackType = ValidationFeedbackType.Warning });
            }

            if (typedParams.PostOnly)
            {
                if (prms!.AccountInstrument.PostOnlySupported == false)
                {
                    feedback.Add(new ValidationFeedback { PropertyName = nameof(typedParams.PostOnly), Message = "PostOnly is not supported by this instrument on this exchange. If you have checked on their website and confirmed that it is supported, please send us a mail with the exchange & symbol.", ValidationFeedbackType = ValidationFeedbackType.Warning });
                }
            }

            if (typedParams.ChaseDistance < 0m)
            {
                feedback.Add(new ValidationFeedback { PropertyName = nameof(typedParams.ChaseDistance), Message = "ChaseDistance must be greater than or equal to zero.", ValidationFeedbackType = ValidationFeedbackType.Warning });
            }
            // Decimal remainder test: with a step of 0.5, a distance of 1.25 leaves 0.25 and is
            // flagged, while 1.5 leaves 0 and passes.
            if (typedParams.ChaseDistance % prms!.AccountInstrument.PriceStepSize != 0m)
            {
                feedback.Add(new ValidationFeedback { PropertyName = nameof(typedParams.ChaseDistance), Message = "ChaseDistance must be in increments of price step size.", ValidationFeedbackType = ValidationFeedbackType.Warning });
            }

            if (typedParams.LimitPrice != null && typedParams.LimitPrice <= 0m)
            {
                feedback.Add(new ValidationFeedback { PropertyName = nameof(typedParams.LimitPrice), Message = "The algo noticed that you set a limit price that is less than or equal to zero.", ValidationFeedbackType = ValidationFeedbackType.Warning });
            }
            if (typedParams.LimitPrice != null) // adjust the limit price so that it is in increments of the instrument's price step size
            {
                // Buy limits are rounded down and sell limits up to the price step, so the
                // adjusted cap does not move to a worse price for the user.
                var limitPriceAdjusted = (typedParams.BuySell == BuySell.Buy ?
                                            InstrumentHelper.RoundPriceStepSizeDown(prms!.AccountInstrument, typedParams.LimitPrice!.Value) :
                                            InstrumentHelper.RoundPriceStepSizeUp(prms!.AccountInstrument, typedParams.LimitPrice!.Value));
                if (limitPriceAdjusted != typedParams.LimitPrice!.Value)
                {
                    feedback.Add(new ValidationFeedback { PropertyName = nameof(typedParams.LimitPrice), Message = "LimitPrice will be adjusted to match the exchange's price step interval.", ValidationFeedbackType = ValidationFeedbackType.Warning });
                    typedParams.LimitPrice = limitPriceAdjusted;
                }
            }
            if (typedParams.WouldFillPrice != null)
            {
                if (typedParams.WouldFillPrice <= 0m)
                {
                    feedback.Add(new ValidationFeedback { PropertyName = nameof(typedParams.WouldFillPrice), Message = "WouldFillPrice must be greater than zero.", ValidationFeedbackType = ValidationFeedbackType.Warning });
                }
            }
            if (typedParams.LockoutPeriod != null)
            {
                if (typedParams.LockoutPeriod <= TimeSpan.Zero)
                {
                    feedback.Add(new ValidationFeedback { PropertyName = nameof(typedParams.LockoutPeriod), Message = "LockoutPeriod must be greater than zero if enabled.", ValidationFeedbackType = ValidationFeedbackType.Warning });
                }
            }

            // The floor is the larger of the minimum value and the minimum quantity, times a
            // per-algo multiplier. For example, min value 5, min quantity 10 and multiplier 3
            // require an absolute total of at least 30.
            decimal minOrderSize = Math.Max(prms.MinValueInDefaultQuantityCurrency, prms!.AccountInstrument.MinQuantity ?? 0m);
            decimal multiplier = executionAlgoHelper.GetMinQuantityOrValueMultiplier(ExecutionAlgoName.AdaptiveChase);
            if (Math.Abs(prms!.TotalOrderQuantity) < (multiplier * minOrderSize))
            {
                feedback.Add(new ValidationFeedback { PropertyName = nameof(prms.TotalOrderQuantity), Message = $"Please adjust TotalOrderQuantity to be at least {(multiplier * minOrderSize)}", ValidationFeedbackType = ValidationFeedbackType.Warning });
            }

            // Max clip is checked against the instrument's GTC limit-order maximum with its safety
            // margin; a null result means no maximum is known and the check is skipped.
            var maxLimitOrderSize = InstrumentHelper.GetMaxQuantityWithSafetyMarginBasedOnOrderTypeInDefaultQuantityCurrency(prms!.AccountInstrument, OrderType.Limit, TimeInForce.GTC);
            if (maxLimitOrderSize != null && Math.Abs(typedParams.MaxOrderSize) > maxLimitOrderSize)
            {
                feedback.Add(new ValidationFeedback { PropertyName = nameof(typedParams.MaxOrderSize), Message = $"Please adjust the Max Clip Size to be less than or equal to the maximum limit order size of {maxLimitOrderSize:N2} {prms!.AccountInstrument.GetDefaultQuantityCurrency()} for this instrument.", ValidationFeedbackType = ValidationFeedbackType.Warning });
            }

            return feedback;
        }

        #endregion

        /// <summary>
        /// Sets up algo info, rejects a second creation, validates, stores params and derives the
        /// volume thresholds. It then creates both timers, registers with the manager and marks the
        /// algo Ready. Any exception is logged, clears the feedback prices, disposes the event
        /// logger and is returned as failed creation feedback.
        /// </summary>
        public override async Task<AlgoCreationFeedback> Create(ExecutionAlgoParameters prms, OrderCreationSource creationSource)
        {
            try
            {
                SetupAlgoInfoOnCreation(prms, ExecutionAlgoName.AdaptiveChase, _clock.UTCNow, creationSource);

                if (_algoInfoBase.State != AlgorithmState.None)
                {
                    var errorMessage = $"Cannot create {_algoInfoBase.AlgoName.ToString()} Algo more than once.";
                    await AddWarningLogEntryAndNotify(errorMessage);
                    return new AlgoCreationFeedback(new Exception(errorMessage));
                }
                // Warnings are filtered out, and Validate itself only produces Warnings, so only
                // non-warning entries from DefaultAlgoValidation block creation; the first one's
                // message becomes the exception text.
                var errors = (await Validate(prms, this._executionAlgoHelper!, creationSource)).Where(f => f.ValidationFeedbackType != ValidationFeedbackType.Warning).ToList();
                if (errors.Count > 0)
                {
                    throw new Exception(errors.FirstOrDefault()?.Message ?? "null");
                }

                _algoParams = (AdaptiveChaseParams)prms;
                CreateAlgoEventLogger();

                _adaptiveChaseFeedback.TotalVolumeToPlace = _algoParams!.TotalOrderQuantity;
                await SetUserCurrencyTotalOrderAmountAtCreation();

                // Reserve is the larger of min value and min quantity, kept back twice. Example
                // buy: total 100 and reserve 2 give 96 available to clips; MinOrderSize 5 gives 91
                // as the fill level that triggers the final trade. A sell of -100 gives -96 and
                // -91.
                var reserveVolume = Math.Max(_algoParams.MinValueInDefaultQuantityCurrency, _algoParams.AccountInstrument.MinQuantity??0m);
                if (_algoParams.BuySell == BuySell.Buy)
                {
                    _adaptiveChaseFeedback.TotalVolumeLessReservedVolume = _algoParams!.TotalOrderQuantity - 2m * reserveVolume;
                    _adaptiveChaseFeedback.VolumeBeyondWhichToPlaceFinalTrade = _adaptiveChaseFeedback.TotalVolumeLessReservedVolume - _algoParams.MinOrderSize;
                }
                else
                {
                    _adaptiveChaseFeedback.TotalVolumeLessReservedVolume = _algoParams!.TotalOrderQuantity + 2m * reserveVolume;
                    _adaptiveChaseFeedback.VolumeBeyondWhichToPlaceFinalTrade = _adaptiveChaseFeedback.TotalVolumeLessReservedVolume + _algoParams.MinOrderSize;
                }

                // Timers built with only a callback have infinite due time and period, so neither
                // fires until something calls Change on it.
                _dataCaptureAndFeedbackTimer = new Timer(DataCaptureAndFeedback_Timer_Tick);
                _timer = new Timer(Timer_Tick);

                // Registered with the manager before the state becomes Ready.
                await _executionAlgoManager.AddAlgo(this);

                _algoInfoBase.State = AlgorithmState.Ready;
                await AddLogEntryAndNotify(_algoInfoBase);
                await AddLogEntryAndNotify(_adaptiveChaseFeedback);

                return new AlgoCreationFeedback(GetAlgoGuid().ToString());
            }
            catch (Exception ex)
            {
                await HandleExceptionInMainCodePath(ex);
                await AlgoSpecificExceptionHandling(ex);
                DisposeAlgoEventLogger();
                return new AlgoCreationFeedback(ex);
            }
        }

        /// <summary>
        /// Returns the feedback's DTO form, cast to the algo-specific type.
        /// </summary>
        public override AdaptiveChaseFeedbackDTO GetFeedback() { return (AdaptiveChaseFeedbackDTO)_adaptiveChaseFeedback.GetDTO(); }

        /// <summary>
        /// A fixed 5 seconds; Timer_Tick re-arms the timer with an infinite period only at the end
        /// of a successful pass, so the next tick starts 5 seconds after the previous one finishes.
        /// </summary>
        protected override long GetNextTimerMillisecondInterval(bool firstRequest = false)
        {
            return 5000; // do not queue as take actions based on how much time has elapsed in the callback
        }

        /// <summary>
        /// Sweep path: when the price to fill the remainder is at least as good as WouldFillPrice
        /// (for a buy, sweep price at or below it; for a sell, at or above), it cancels all open
        /// orders and waits the exchange delay. It then recomputes the remainder and, if the book
        /// can absorb all of it, sends one IOC limit at WouldFillPrice.
        /// </summary>
        protected override async Task AlgoSpecificWouldFillWork(decimal priceToSweepRemainder, decimal remainingVolume)
        {
            // Non-blocking acquire: if a chase pass or another sweep holds the permit, this signal
            // is dropped and a later call re-evaluates.
            if (!await this._mainLogicSemaphore.WaitAsync(0))
            {
                return;
            }

            try
            {
                if (_algoParams!.WouldFillPrice == null || _finalTradeHasBeenPlacedSuccessfully)
                {
                    return;
                }
                // Two seconds must pass after a previous sweep so its fills can arrive before
                // another sweep is sized.
                if (_clock.UTCNow < _lastTimeBookWasSweptUtc.AddSeconds(2d))
                {
                    return;
                }

                if ((_algoParams.BuySell == BuySell.Buy && priceToSweepRemainder <= _algoParams.WouldFillPrice!.Value) ||
                    (_algoParams.BuySell == BuySell.Sell && priceToSweepRemainder >= _algoParams.WouldFillPrice!.Value))
                {
                    await AddInfoLogEntryAndNotify($"{_algoInfoBase.AlgoName.ToString()} price to sweep remainder of {remainingVolume} is {priceToSweepRemainder} - better than would fill price. Cancelling all open orders.");
                    await CancelAllOpenOrdersInternal();

                    await Task.Delay(await _algosServicePackage.OnlineMonitor.GetExchangeSpecificWaitTimeMilliseconds(_algoInfoBase.ExchangeName));

                    // Any order still active after the cancel and wait aborts the sweep, so an IOC
                    // is not sent while resting clips could still fill.
                    if (GetOrders().Any(o => o.IsActive)) return;

                    // Recomputed from feedback instead of using the argument, because clips may
                    // have filled during cancellation. Example sell: total -50 and filled -20 give
                    // 30, then -30.
                    remainingVolume = Math.Abs(_adaptiveChaseFeedback.TotalVolumeToPlace) - Math.Abs(_adaptiveChaseFeedback.FilledVolume);
                    if (_algoParams.BuySell == BuySell.Sell)
                    {
                        remainingVolume *= -1;
                    }

                    // Nothing is placed if the algo is terminal, finished, or the signed remainder
                    // shows no volume left in the trading direction.
                    if ((IsInTerminalState() || AdaptiveChaseIsFinished() ||
                         ((_algoParams.BuySell == BuySell.Buy && remainingVolume <= 0) || (_algoParams.BuySell == BuySell.Sell && remainingVolume >= 0))))
                    {
                        return;
                    }

                    // The estimate is made on the cached snapshot with the signed remainder; the
                    // order goes out only when the full amount can be filled and an average price
                    // exists.
                    var fill = _orderbookSnapshot!.EstimateMarketFill(remainingVolume);
                    if (fill.FilledSize == remainingVolume)
                    {
                        if (fill.AveragePrice != null)
                        {
                            await AddInfoLogEntryAndNotify($"{_algoInfoBase.AlgoName.ToString()} price to sweep remainder of {remainingVolume} is {priceToSweepRemainder} - better than would fill price. Placing Limit IOC order for remaining quantity.");
                            // Priced at WouldFillPrice rather than the estimated average, so the
                            // IOC cannot fill beyond that price; any unfilled part is cancelled by
                            // the exchange instead of resting.
                            var newOrder = new SWPlaceLimitOrder
                            {
                                SourceGuid = GetAlgoGuid(),
                                SymbolSW = _algoParams!.AccountInstrument!.SymbolSW,
                                Quantity = remainingVolume,
                                OrderSide = _algoParams.OrderSide,
                                MarginMode = _algoParams.AccountInstrument.MarginMode,
                                Price = _algoParams.WouldFillPrice!.Value,
                                TimeInForce = TimeInForce.IOC
                            };
                            if (_algoParams.ReduceOnly)
                        {
                            newOrder.ReduceOnly = true;
                        }
                            var feedbackz = await PlaceOrder(newOrder, newOrder.Price);
                            await ProcessOrderPlacementFeedback(feedbackz);
                            // The sweep timestamp is set after placement whatever the feedback,
                            // which starts the 2-second gap for both placement paths.
                            this._lastTimeBookWasSweptUtc = _clock.UTCNow;
                        }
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
                // Releases the permit taken at the top; every return inside the try reaches this
                // finally.
                this._mainLogicSemaphore?.Release();
            }
        }

        /// <summary>
        /// One pass of the chase. Guards come first: no book, terminal state, activation price,
        /// lockout. A finished algo is terminated. Past the final-trade threshold it cancels clips
        /// or places the final trade. With no open orders it places a clip at the touch; otherwise
        /// it cancels once the touch reaches the stored reference price, and the replacement comes
        /// on a later pass.
        /// </summary>
        private async Task AlgoMainLogic(OrderBookSnapshot? obs = null) // job can be triggered by price feed or by orders
        {
            if (obs == null)
            {
                // Order notifications call without a snapshot, so the last cached book is used.
                obs = _orderbookSnapshot; // sync main logic however it has been triggered
            }

            if (!await this._mainLogicSemaphore.WaitAsync(0))
            {
                return;
            }
            try
            {
                // Still null when no order book has been received yet; the pass does nothing.
                if (obs == null) return;
                if (IsInTerminalState()) return;

                // =====================================================================================
                
                if (await IsWithinPriceRangeToTrade(obs) != true) return;
                // No new action while the lockout after the latest complete fill is running.
                if (IsInLockOutPeriod()) return;
                
                // =====================================================================================

                if (AdaptiveChaseIsFinished())
                {
                    await TerminateAdaptiveChase();
                    return;
                }

                // =====================================================================================

                if (Math.Abs(_adaptiveChaseFeedback.FilledVolume) >= Math.Abs(_adaptiveChaseFeedback.VolumeBeyondWhichToPlaceFinalTrade)) // place final trade
                {
                    // Final-trade zone: the first pass cancels resting clips and waits 500 ms; the
                    // final trade is placed only on a later pass with no unfilled orders, so its
                    // size comes from fills after the cancellations settle.
                    if (HasUnfilledOrders()) // some orders to be cancelled
                    {
                        await CancelAllOpenOrdersInternal();
                        _adaptiveChaseFeedback.BestPrice = null;
                        _adaptiveChaseFeedback.ReferencePrice = null;
                        await AddLogEntryAndNotify(_adaptiveChaseFeedback, true);
                        await Task.Delay(500); // arbitrary wait time for cancellation events to be processed
                    }
                    else // no open orders, place the final trade manually
                    {
                        await PlaceFinalTrade();
                    }
                    return; // in either event the algo is done
                }

                if (!HasUnfilledOrders()) // place new run of the mill order
                {
                    // Clip throttle: with a 200 ms exchange wait and the last trade at time t, a
                    // new clip is allowed only after t + 200 ms.
                    if (_lastTradeTime.AddMilliseconds(await _algosServicePackage.OnlineMonitor.GetExchangeSpecificWaitTimeMilliseconds(_algoInfoBase.ExchangeName)) >= _clock.UTCNow)
                    {
                        return;
                    }

                    if (_algoParams.BuySell == BuySell.Buy)
                    {
                        if (obs.Bids.Count <= 0) return;
                        var bestPrice = obs.Bids[0].Price;
                        if (bestPrice == null) return;
                        // Reference is bid plus ChaseDistance. Example: bid 100 and distance 0.5
                        // give 100.5; the clip is placed at the bid, capped by ApplyPriceCap.
                        var referencePrice = bestPrice + _algoParams.ChaseDistance;
                        if (referencePrice == null) return;
                        _adaptiveChaseFeedback.BestPrice = bestPrice.Value;
                        _adaptiveChaseFeedback.ReferencePrice = referencePrice.Value;

                        await PlaceRunOfTheMillLimitOrder(bestPrice.Value);

                        await AddLogEntryAndNotify(_adaptiveChaseFeedback, true);
                    }
                    else
                    {
                        if (obs.Offers.Count <= 0) return;
                        var bestPrice = obs.Offers[0].Price;
                        if (bestPrice == null) return;
                        // Sell mirror: offer 101 and distance 0.5 give a reference of 100.5, and
                        // the clip is placed at the offer, capped by ApplyPriceCap.
                        var referencePrice = bestPrice - _algoParams.ChaseDistance;
                        if (referencePrice == null) return;
                        _adaptiveChaseFeedback.BestPrice = bestPrice.Value;
                        _adaptiveChaseFeedback.ReferencePrice = referencePrice.Value;

                        await PlaceRunOfTheMillLimitOrder(bestPrice.Value);

                        await AddLogEntryAndNotify(_adaptiveChaseFeedback, true);
                    }
                }
                else // cancel and replace existing order
                {
                    var openOrders = GetActiveOrders();
                    // A single order already at the limit price stays; a cancel-and-replace would
                    // be capped back to the same price.
                    if (_algoParams.LimitPrice != null && openOrders.Count == 1)
                    {
                        if (openOrders[0].Price == _algoParams.LimitPrice) // existing order is sitting at the limit price - no need to cancel and replace
                        {
                            return;
                        }
                    }

                    // A null reference price while orders are open comes from exception handling,
                    // stop work or the final-trade cleanup clearing it; all orders are cancelled
                    // so the next pass starts from a fresh reference.
                    if (_adaptiveChaseFeedback.ReferencePrice == null)
                    {
                        await CancelAllOpenOrdersInternal();
                        _adaptiveChaseFeedback.BestPrice = null;
                        _adaptiveChaseFeedback.ReferencePrice = null;

                        await AddLogEntryAndNotify(_adaptiveChaseFeedback, true);
                        return;
                    }

                    if (_algoParams.BuySell == BuySell.Buy)
                    {
                        if (obs.Bids.Count <= 0) return;
                        var bestPrice = obs.Bids[0].Price;
                        if (bestPrice == null) return;
                        var referencePrice = bestPrice + _algoParams.ChaseDistance;
                        if (referencePrice == null) return;

                        // Cancels only when the bid has risen to the stored reference. Example:
                        // bid 100 and reference 100.5 keep the clip until the bid reaches 100.5; a
                        // falling bid leaves it resting. With ChaseDistance 0, an unchanged bid
                        // also meets the test.
                        if ((bestPrice >= _adaptiveChaseFeedback.ReferencePrice))
                        {
                            // At the limit price the clip is kept, and best and reference are
                            // cleared; with orders open, the next pass takes the null-reference
                            // branch above.
                            if (_algoParams.LimitPrice != null && openOrders.Count == 1)
                            {
                                if (openOrders[0].Price == _algoParams.LimitPrice) // existing order is sitting at the limit price - no need to cancel and replace
                                {
                                    _adaptiveChaseFeedback.BestPrice = null;
                                    _adaptiveChaseFeedback.ReferencePrice = null;

                                    await AddLogEntryAndNotify(_adaptiveChaseFeedback, true);
                                    return;
                                }
                            }

                            // Best and reference are stored before cancelling; the clip placed on
                            // a later pass sets them again from the book at that time.
                            _adaptiveChaseFeedback.BestPrice = bestPrice.Value;
                            _adaptiveChaseFeedback.ReferencePrice = referencePrice.Value;

                            // Cancelled clips are replaced on a later pass, once HasUnfilledOrders
                            // reports none.
                            await CancelOrders(openOrders); // will replace on next pass thru

                            await AddLogEntryAndNotify(_adaptiveChaseFeedback, true);
                        }
                    }
                    else
                    {
                        if (obs.Offers.Count <= 0) return;
                        var bestPrice = obs.Offers[0].Price;
                        if (bestPrice == null) return;
                        var referencePrice = bestPrice - _algoParams.ChaseDistance;
                        if (referencePrice == null) return;

                        // Sell mirror: cancels when the offer has fallen to the stored reference
                        // or below, for example from 101 to 100.5; a rising offer leaves the clip
                        // resting.
                        if ((bestPrice <= _adaptiveChaseFeedback.ReferencePrice))
                        {
                            if (_algoParams.LimitPrice != null && openOrders.Count == 1)
                            {
                                if (openOrders[0].Price == _algoParams.LimitPrice) // existing order is sitting at the limit price - no need to cancel and replace
                                {
                                    _adaptiveChaseFeedback.BestPrice = null;
                                    _adaptiveChaseFeedback.ReferencePrice = null;
                                    await AddLogEntryAndNotify(_adaptiveChaseFeedback, true);
                                    return;
                                }
                            }

                            _adaptiveChaseFeedback.BestPrice = bestPrice.Value;
                            _adaptiveChaseFeedback.ReferencePrice = referencePrice.Value;

                            await CancelOrders(openOrders); // will replace on next pass thru

                            await AddLogEntryAndNotify(_adaptiveChaseFeedback, true);
                        }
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
                this._mainLogicSemaphore.Release();
            }
        }

        /// <summary>
        /// Async void timer callback: exceptions cannot reach the timer, so everything sits in a
        /// try, and the handlers themselves are wrapped. A throw skips the re-arm at the end, so no
        /// further tick is scheduled.
        /// </summary>
        private async void Timer_Tick(object state)
        {
            try
            {
                // A Stopped algo returns without re-arming the timer, so ticking ends there.
                if (this._algoInfoBase.State == AlgorithmState.Stopped || this._algoInfoBase.State == AlgorithmState.Stopped)
                {
                    return;
                }
                // Any other non-Running state throws into the catch below, which also leaves the
                // timer disarmed.
                if (this._algoInfoBase.State != AlgorithmState.Running)
                {
                    throw new Exception($"{_algoInfoBase.AlgoName.ToString()} Algo's timer fired but its state is not '{AlgorithmState.Running}'. Race condition enountered.");
                }

                // ============================================================================================

                this.RaiseExceptionIfAccountOrSWExchangeIsNull(out SWExchangeBase _);
                // Reduce-only algos check whether they must stop before running the chase pass.
                if (_algoParams!.ReduceOnly)
                {
                    await StopReduceOnlyAlgoIfNecessary();
                }

                // --------------------------------

                if (this._orderbookSnapshot != null) await AlgoMainLogic(this._orderbookSnapshot);

                // --------------------------------

                await AddLogEntryAndNotify(_adaptiveChaseFeedback, true);

                // --------------------------------

                _timer?.Change(GetNextTimerMillisecondInterval(firstRequest: false), Timeout.Infinite);
            }
            catch (Exception ex)
            {
                try
                {
                    await HandleExceptionInMainCodePath(ex);
                    await AlgoSpecificExceptionHandling(ex);
                }
                catch (Exception exx) { }
            }
        }

        /// <summary>
        /// Ignores notification batches with no order from this algo. It records the latest
        /// completion time of filled orders for the lockout, lets the base process the batch, then
        /// runs a chase pass on the cached book.
        /// </summary>
        protected override async Task OnOrders(SWOrderNotification incoming)
        {
            try
            {
                if (_disposed) return;

                // ===============================================
                if (!incoming.AddedOrUpdated.Any(o => o.SourceGuid == GetAlgoGuid()))
                {
                    return;
                }

                // ------------------------------

                var maxOrderCompletionTimeUtc = incoming.AddedOrUpdated.Where(o => o.OrderState == OrderState.Filled)
                                                                .Select(o => o.OrderCompletionTimeSWUTC).Max();
                // A null maximum leaves the previous fill time in place, so the lockout keeps
                // counting from the last known fill.
                if (maxOrderCompletionTimeUtc != null)
                {
                    _lastCompleteFillTime = maxOrderCompletionTimeUtc;
                }

                // ------------------------------

                await base.OnOrders(incoming);

                // ------------------------------

                await AlgoMainLogic();
            }
            catch (Exception ex)
            {
                try
                {
                    await HandleExceptionInMainCodePath(ex);
                    await AlgoSpecificExceptionHandling(ex);
                }
                catch (Exception exx) { }
            }
        }

        /// <summary>
        /// The base handles the snapshot first, then the chase pass runs on this snapshot;
        /// exceptions here are only logged, without the exception-handling hooks used elsewhere.
        /// </summary>
        protected override async Task OnOrderBook(OrderBookSnapshot obs)
        {
            try
            {
                if (_disposed) return;

                // ===============================================

                await base.OnOrderBook(obs);

                // -----------------------------------------

                await AlgoMainLogic(obs);
            }
            catch (Exception ex)
            {
                await AddLogEntryAndNotify(ex);
            }
        }
        /// <summary>
        /// Sizes a clip at random between MinOrderSize and the remaining headroom capped at
        /// MaxOrderSize. Example: 96 available, 40 filled and MaxOrderSize 10 give 10; with
        /// MinOrderSize 2 and a random 0.3, 0.3 × 8 + 2 = 4.4 before step rounding. Sells are
        /// negated.
        /// </summary>
        private async Task PlaceRunOfTheMillLimitOrder(decimal price)
        {
            // While algo orders are in recon, no clip is placed; the pass simply returns and
            // retries later.
            if (AlgoShouldStopWhenReconFails && ThereAreAlgoOrdersInRecon)
            {
                await this.AddInfoLogEntryAndNotify($"There are algo orders in recon - this algo will not place new orders whilst we wait for recon.");
                return;
            }

            if (_finalTradeHasBeenPlacedSuccessfully)
            {
                return;
            }
            if (_clock.UTCNow < _lastTimeBookWasSweptUtc.AddSeconds(2d))
            {
                return;
            }

            decimal remainingVolume = Math.Min(Math.Abs(_adaptiveChaseFeedback.TotalVolumeLessReservedVolume) - Math.Abs(_adaptiveChaseFeedback.FilledVolume), _algoParams!.MaxOrderSize);
            // When headroom is below MinOrderSize the range goes negative. Example: headroom 1 and
            // min 2 give a value in (1, 2], which the clamp below lifts to 2.
            decimal tradeQuantity = ((decimal)Random.Shared.NextDouble()) * (remainingVolume - _algoParams.MinOrderSize) + _algoParams.MinOrderSize;
            tradeQuantity = InstrumentHelper.RoundToQuantityStepSize(_algoParams.AccountInstrument, tradeQuantity);
            if (tradeQuantity >= _algoParams.MaxOrderSize)
            {
                tradeQuantity = _algoParams.MaxOrderSize;
            }
            else if (tradeQuantity <= _algoParams.MinOrderSize)
            {
                tradeQuantity = _algoParams.MinOrderSize;
            }
            if (_algoParams.BuySell == BuySell.Sell)
            {
                tradeQuantity = -1m * tradeQuantity;
            }

            // A GTC clip at the capped price, honouring PostOnly; a sell's negative quantity
            // carries the side together with OrderSide.
            var newOrder = new SWPlaceLimitOrder
            {
                SourceGuid = GetAlgoGuid(),
                SymbolSW = _algoParams!.AccountInstrument!.SymbolSW,
                Quantity = tradeQuantity,
                OrderSide = _algoParams.OrderSide,
                MarginMode = _algoParams.AccountInstrument.MarginMode,
                Price = ApplyPriceCap(price),
                TimeInForce = TimeInForce.GTC,
                PostOnly = _algoParams.PostOnly
            };
            if (_algoParams.ReduceOnly)
            {
                newOrder.ReduceOnly = true;
            }
            var feedback = await PlaceOrder(newOrder, newOrder.Price);
            await ProcessOrderPlacementFeedback(feedback);
            // Timestamp taken after placement whatever the feedback, feeding the clip throttle and
            // the final-trade 3-second guard.
            this._lastTradeTime = _clock.UTCNow;
            
        }

        /// <summary>
        /// Applies the user's limit: for a buy, the lower of price and limit; for a sell, the
        /// higher. It then rounds to the price step, down for buys and up for sells. Example buy:
        /// bid 101 and limit 100 give 100.
        /// </summary>
        private decimal ApplyPriceCap(decimal uncappedPrice)
        {
            var priceToUse = uncappedPrice;
            if (this._algoParams!.LimitPrice!= null)
            {
                if (this._algoParams.BuySell == BuySell.Buy)
                {
                    priceToUse = Math.Min(priceToUse, this._algoParams.LimitPrice!.Value);
                }
                else
                {
                    priceToUse = Math.Max(priceToUse, this._algoParams.LimitPrice!.Value);
                }
            }

            if (_algoParams.BuySell == BuySell.Buy)
            {
                priceToUse = InstrumentHelper.RoundPriceStepSizeDown(_algoParams.AccountInstrument, priceToUse);
            }
            else
            {
                priceToUse = InstrumentHelper.RoundPriceStepSizeUp(_algoParams.AccountInstrument, priceToUse);
            }
            return priceToUse;
        }

        /// <summary>
        /// Places the rest of the full total, including the reserve held back from clips, as one
        /// order. Example: total 100 and filled 93 give 7, rounded up to the quantity step and
        /// negated for sells. The success flag is set only when all feedback is Successful, so a
        /// failed attempt can be retried on a later pass after the 3-second guard.
        /// </summary>
        private async Task PlaceFinalTrade()
        {
            if (AlgoShouldStopWhenReconFails && this.ThereAreAlgoOrdersInRecon)
            {
                await this.AddInfoLogEntryAndNotify($"There are algo orders in recon - this algo will not place the final trade whilst we wait for orders to be reconciled.");
                // Stops the algo instead of waiting, because unreconciled fills could make the
                // remainder too large and cause an extra trade.
                await this.Stop(AlgorithmStopReason.ReconFailed); // ensure we don't place extra trade by stopping it
                return;
            }
            if (_lastTradeTime.AddSeconds(3) >= _clock.UTCNow) // extra safety added to avoid race conditions incase a trade is being placed in a separate task
            {
                return;
            }
            if (_finalTradeHasBeenPlacedSuccessfully)
            {
                return;
            }

            decimal remainingVolume =  (Math.Abs(_algoParams!.TotalOrderQuantity)) - Math.Abs(_adaptiveChaseFeedback.FilledVolume);

            // Nothing is placed when fills already cover the total.
            if (remainingVolume <= 0m)
            {
                return;
            }

            // =============================================================

            remainingVolume = InstrumentHelper.RoundQuantityStepSizeUp(_algoParams.AccountInstrument, remainingVolume);
            if (_algoParams.BuySell == BuySell.Sell)
            {
                remainingVolume = -1m * remainingVolume;
            }
            List<SWPlaceOrderFeedback> feedback;
            // Market order when the instrument supports it; otherwise a non-post-only GTC limit
            // priced into the book.
            if (_algoParams.AccountInstrument.MarketOrdersSupported)
            {
                var newOrder = new SWPlaceMarketOrder
                {
                    SourceGuid = GetAlgoGuid(),
                    SymbolSW = _algoParams!.AccountInstrument!.SymbolSW,
                    Quantity = remainingVolume,
                    OrderSide = _algoParams.OrderSide,
                    MarginMode = _algoParams.AccountInstrument.MarginMode,
                };
                if (_algoParams.ReduceOnly)
                {
                    newOrder.ReduceOnly = true;
                }
                feedback = await PlaceOrder(newOrder, _adaptiveChaseFeedback.LastPrice);
                await ProcessOrderPlacementFeedback(feedback);
                _lastTradeTime = _clock.UTCNow;
                _finalTradeHasBeenPlacedSuccessfully = feedback.All(f => f.TradeState == TradeState.Successful);
            }
            else
            {
                // Price comes from the last traded price, falling back to the best bid; if neither
                // is known, the exception goes to the caller's exception handling.
                var orderPrice = _adaptiveChaseFeedback.LastPrice ?? _orderbookSnapshot?.GetBBO()?.Bid ?? throw new Exception("Unable to determine price for final trade of algo.");

                // The side-specific InstrumentHelper adjustment moves the price into the book so
                // the limit order can trade on arrival.
                if (_algoParams.BuySell == BuySell.Buy)
                {
                    orderPrice = InstrumentHelper.GetHighestIntoTheBookBuyPrice(_algoParams.AccountInstrument, orderPrice);
                }
                else
                {
                    orderPrice = InstrumentHelper.GetLowestIntoTheBookSellPrice(_algoParams.AccountInstrument, orderPrice);
                }

                var newOrder = new SWPlaceLimitOrder
                {
                    SourceGuid = GetAlgoGuid(),
                    SymbolSW = _algoParams!.AccountInstrument!.SymbolSW,
                    Quantity = remainingVolume,
                    OrderSide = _algoParams.OrderSide,
                    MarginMode = _algoParams.AccountInstrument.MarginMode,
                    Price = orderPrice,
                    TimeInForce = TimeInForce.GTC,
                    PostOnly = false
                };
                if (_algoParams.ReduceOnly)
                {
                    newOrder.ReduceOnly = true;
                }
                feedback = await PlaceOrder(newOrder, newOrder.Price);
                await ProcessOrderPlacementFeedback(feedback);
                _lastTradeTime = _clock.UTCNow;
                _finalTradeHasBeenPlacedSuccessfully = feedback.All(f => f.TradeState == TradeState.Successful);
            }
        }

        /// <summary>
        /// Finished when any of three conditions holds. A: Kraken spot fills reach the
        /// reserved-less volume (for example 96 of 100), so no final trade is needed there. B: a
        /// Bitfinex spot buy has placed its final trade successfully. C: fills reach the full
        /// total.
        /// </summary>
        private bool AdaptiveChaseIsFinished()
        {
            var statementA = _algoParams!.ApiKeyDTO.ExchangeName == ExchangeName.KrakenSpot && _algoParams.AccountInstrument.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot &&  Math.Abs(_adaptiveChaseFeedback.FilledVolume) >= Math.Abs(_adaptiveChaseFeedback.TotalVolumeLessReservedVolume);
            var statementB = _algoParams.ApiKeyDTO.ExchangeName == ExchangeName.Bitfinex && _algoParams.AccountInstrument.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot && _algoParams.BuySell == BuySell.Buy && _finalTradeHasBeenPlacedSuccessfully;
            var statementC = Math.Abs(_adaptiveChaseFeedback.FilledVolume) >= Math.Abs(_algoParams.TotalOrderQuantity);
            return (statementA || statementB || statementC);
        }

        /// <summary>
        /// Both operands are nullable, so no fill yet or no LockoutPeriod yields null and no
        /// lockout. Example: last fill at 10:00:00 and a 30 s lockout block action until 10:00:30.
        /// </summary>
        private bool IsInLockOutPeriod()
        {
            var utcNow = _clock.UTCNow;
            var lockOutEndTimeUtc = this._lastCompleteFillTime + this._algoParams!.LockoutPeriod;
            if (lockOutEndTimeUtc == null) return false;
            return (utcNow < lockOutEndTimeUtc);
        }

        /// <summary>
        /// Acts only once. It disarms the timer and pauses briefly, then marks the algo Stopped
        /// with an end time and publishes it. Finally it clears the prices and cancels any
        /// remaining orders.
        /// </summary>
        private async Task TerminateAdaptiveChase()
        {
            if (this._algoInfoBase.State != AlgorithmState.Stopped)
            {
                _timer?.Change(Timeout.Infinite, Timeout.Infinite);
                await Task.Delay(100);
                this._algoInfoBase.State = AlgorithmState.Stopped;
                _algoInfoBase.EndedUTC = _clock.UTCNow;
                await AddLogEntryAndNotify(_algoInfoBase);

                _adaptiveChaseFeedback.BestPrice = null;
                _adaptiveChaseFeedback.ReferencePrice = null;
                await AddLogEntryAndNotify(_adaptiveChaseFeedback, true);
                await this.CancelAllOpenOrdersInternal();
            }
        }

        /// <summary>
        /// With no activation price, trading is always allowed. A buy waits until the best bid is
        /// at or above it; a sell waits until the best offer is at or below it. A missing BBO also
        /// blocks, and the blocking message is throttled by SWDateTime.UTCNow rather than _clock.
        /// </summary>
        private async Task<bool> IsWithinPriceRangeToTrade(OrderBookSnapshot obs)
        {
            if (this._algoParams!.ActivationPrice == null)
            {
                return true;
            }

            var bbo = obs.GetBBO();
            var priceIssue = string.Empty;
            if (bbo == null)
            {
                priceIssue = "BBO is not set yet. Adaptive Chase algo will not place order.";
            }
            else
            {
                if (this._algoParams.BuySell == BuySell.Buy)
                {
                    if (bbo.Bid < this._algoParams.ActivationPrice.Value)
                    {
                        priceIssue = "You've set an activation price on the Adaptive Chase Algo. Currently, best bid is lower than that activation price. The algo will not place an order at this point in time: it is programmed to start buying above the activation price.";
                    }
                }
                if (this._algoParams.BuySell == BuySell.Sell)
                {
                    if (bbo.Offer > this._algoParams.ActivationPrice.Value)
                    {
                        priceIssue = "You've set an activation price on the Adaptive Chase Algo. Currently, best offer is higher than that activation price. The algo will not place an order at this point in time: it is programmed to start selling below the activation price.";
                    }
                }
            }

            if (!string.IsNullOrEmpty(priceIssue))
            {
                if (SWDateTime.UTCNow > _lastTimePriceRangeMessageWasLogged.AddSeconds(10))
                {
                    await AddInfoLogEntryAndNotify(priceIssue);
                    _lastTimePriceRangeMessageWasLogged = SWDateTime.UTCNow;   
                }
                return false;
            }

            return true;
        }
        /// <summary>
        /// Clears best and reference after an exception; with orders still open, the next chase
        /// pass takes the null-reference branch and cancels them.
        /// </summary>
        protected override Task AlgoSpecificExceptionHandling(Exception ex)
        {
            _adaptiveChaseFeedback.BestPrice = null;
            _adaptiveChaseFeedback.ReferencePrice = null;

            return AddLogEntryAndNotify(_adaptiveChaseFeedback, true);
        }

        /// <summary>
        /// Stop hook: clears best and reference price and republishes the feedback.
        /// </summary>
        protected virtual Task AlgoSpecificStopWork(Exception? ex)
        {
            _adaptiveChaseFeedback.BestPrice = null;
            _adaptiveChaseFeedback.ReferencePrice = null;

            return AddLogEntryAndNotify(_adaptiveChaseFeedback, true);
        }

        /// <summary>
        /// A Running algo is not disposed; a warning is logged on a background task whose
        /// exceptions are swallowed, and the method returns. Any other state goes to base disposal.
        /// </summary>
        public override void Dispose()
        {
            if (this._algoInfoBase.State == AlgorithmState.Running)
            {
                _ = Task.Run(async () =>
                {
                    try
                    {
                        await AddWarningLogEntryAndNotify($"Cannot Dispose of {_algoInfoBase.AlgoName.ToString()} Algo when it is in a '{AlgorithmState.Running.ToString()}' state. Please stop it or wait for completion, then try again.");
                    }
                    catch (Exception) { }
                    return;
                });
                return;
            }
            base.Dispose();
        }
    }
}
