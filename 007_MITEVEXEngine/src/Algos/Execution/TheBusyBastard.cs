/*
 * Defines a session execution algorithm that, once running, repeatedly posts small batches of GTC
 * limit orders on both sides of the book, priced about one percent away from the best bid and
 * offer, and trims its resting orders so only a capped number stay active. Create validates the
 * parameters, rounds the quantity, builds the volume models and registers the algo in a Ready
 * state. Startup work then arms a separate cancellation timer. Two self-rescheduling one-shot
 * timers share the algo state: Timer_Tick places orders every two to four seconds and stops the
 * algo once the time span has passed, while CancellationTimer_Tick prunes orders every second
 * until the state is Stopped. Persisted algos are rebuilt from serialised contents, and a saved
 * Running state becomes Error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Algos.Execution.Models;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Algos.Execution
{
    public class TheBusyBastard : SessionAlgoBase<TheBusyBastardParams, TheBusyBastardFeedbackDTO, TheBusyBastardExpectations>
    {
        /// <summary>
        /// Volume curves built in Create from the reduced absolute quantity and the time span; the
        /// upper and lower ones also take DeviationPercent as the allowed spread around the target.
        /// </summary>
        private UpperBoundaryVolumeModel _upperBoundaryVolumeModel;
        private TargetVolumeModel _targetVolumeModel;
        private LowerBoundaryVolumeModel _lowerBoundaryVolumeModel;
        /// <summary>
        /// Source of the jittered delay between order-placing ticks.
        /// </summary>
        private Random _random = new Random();
        private List<TheBusyBastardInternalModel> _tradeTimeModels = new List<TheBusyBastardInternalModel>();

        private bool _logVerboselyForDebugging;
        /// <summary>
        /// One-shot timer created at startup; each tick re-arms it for one second later until the
        /// algo is Stopped, and stop work disposes it.
        /// </summary>
        protected System.Threading.Timer _orderCancellationTimer;

        public TheBusyBastard(ILogger logger, IClock clock, AlgosServicePackage algosServicePackage,
            ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper) : base(logger, clock,
            algosServicePackage, executionAlgoManager, executionAlgoHelper)
        {
            // Fresh feedback object bound to this algo's guid; _bbFeedback reads it back through a
            // cast, so it must be a TheBusyBastardFeedback.
            _algoFeedbackBase = new TheBusyBastardFeedback(clock, GetAlgoGuid());

            //Important!
            base.AlgoShouldStopWhenReconFails = false;

            // Debug builds turn on verbose debugging logs; other builds leave the flag false.
            if (BuildConfigStatics.IsDebug)
            {
                _logVerboselyForDebugging = true;
            }
        }

        /// <summary>
        /// Unlike the other constructor, this one does not create the feedback object;
        /// ConstructAlgoFromSerialisedFileContents builds it from the persisted feedback.
        /// </summary>
        public TheBusyBastard(ILogger logger, IClock clock, string serialisedAlgo, AlgosServicePackage algosServicePackage,
            ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper) : base(logger, clock,
            serialisedAlgo, algosServicePackage, executionAlgoManager, executionAlgoHelper)
        {
            //Important!
            base.AlgoShouldStopWhenReconFails = false;

            if (BuildConfigStatics.IsDebug)
            {
                _logVerboselyForDebugging = true;
            }
        }

        /// <summary>
        /// Collects errors instead of throwing. A failed cast returns a single error at once;
        /// otherwise the shared default checks run first and the type-specific checks are appended,
        /// so several errors can be reported together.
        /// </summary>
        public static async Task<List<ValidationFeedback>> Validate(ExecutionAlgoParameters prms, ExecutionAlgoHelper executionAlgoHelper,
            OrderCreationSource orderCreationSource)
        {
            var feedback = new List<ValidationFeedback>();

            TheBusyBastardParams typedParams;

            try
            {
                typedParams = (TheBusyBastardParams) prms;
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

            // Adds the TheBusyBastard flag to the caller's creation source with a bitwise OR
            // before running the shared checks.
            feedback.AddRange(
                await DefaultAlgoValidation(prms, executionAlgoHelper, orderCreationSource | OrderCreationSource.TheBusyBastard));
            //Extend this list with specific Algo params as below:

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

            // Reported under the user-facing name FillVariability, which maps to DeviationPercent;
            // both 0 and 1 are accepted.
            if (typedParams.DeviationPercent < 0 ||
                typedParams.DeviationPercent > 1)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "FillVariability",
                    Message = "FillVariability must be between zero and one (inclusive).",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }
            
            // Minimum unit size is the larger of the configured minimum value and the instrument
            // minimum, with a missing instrument minimum taken as zero. Example: MinValue 0.5 and
            // MinQuantity 2 give 2, so the order needs an absolute quantity of at least 60.
            var minAllowable = Max(typedParams.MinValueInDefaultQuantityCurrency, typedParams.AccountInstrument.MinQuantity ?? decimal.Zero);

            // The absolute value means a negative (sell) quantity is judged by its size.
            if (Math.Abs(typedParams.TotalOrderQuantity) < 30 * minAllowable)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = nameof(typedParams.TotalOrderQuantity),
                    Message = "The Algo's minimum order size for this instrument is " + (30 * minAllowable).ToString(),
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }

            return feedback;
        }

        /// <summary>
        /// Only an algo still in the None state can be created. Any error from validation aborts
        /// with the first message, and any exception becomes failed creation feedback after logging
        /// and releasing the event logger.
        /// </summary>
        public override async Task<AlgoCreationFeedback> Create(ExecutionAlgoParameters prms, OrderCreationSource creationSource)
        {
            try
            {
                SetupAlgoInfoOnCreation(prms, ExecutionAlgoName.TheBusyBastard, _clock.UTCNow, creationSource);

                if (_algoInfoBase.State != AlgorithmState.None)
                {
                    var warning = $"Cannot create {_algoInfoBase.AlgoName} Algo more than once.";
                    await AddWarningLogEntryAndNotify(warning);
                    return new AlgoCreationFeedback(new Exception(warning));
                }

                // Warnings are dropped so that only errors block creation.
                var feedback = (await Validate(prms, _executionAlgoHelper, creationSource)).Where(f => f.ValidationFeedbackType != ValidationFeedbackType.Warning)
                    .ToList();

                if (feedback.Count > 0)
                {
                    throw new Exception(feedback.FirstOrDefault()?.Message ?? "null");
                }

                // Params are stored only after validation passes, and the quantity is rounded in
                // place on this stored object.
                _algoParams = (TheBusyBastardParams)prms;

                CreateAlgoEventLogger();

                //If it's a sell order - round up - so its quantity cannot go from -0.00001 - to 0. 
                if (_algoParams.AccountInstrument.QuantityStepSize.HasValue)
                {
                    // Buys round down to the step size.
                    if (_algoParams.BuySell == BuySell.Buy)
                    {
                        _algoParams.TotalOrderQuantity = InstrumentHelper.RoundQuantityStepSizeDown(_algoParams.AccountInstrument,
                            _algoParams.TotalOrderQuantity);
                    }
                    else
                    {
                        _algoParams.TotalOrderQuantity = InstrumentHelper.RoundQuantityStepSizeUp(_algoParams.AccountInstrument,
                            _algoParams.TotalOrderQuantity);
                    }
                    
                }

                // Feedback reports the rounded but unreduced quantity as the total to place; the
                // reduced figure below is only for the models.
                _bbFeedback.TotalVolumeToPlace = _algoParams.TotalOrderQuantity;

                await SetUserCurrencyTotalOrderAmountAtCreation();

                //We increase our order size slightly to ensure we are never undertrades - we use this lower figure to calculate our models.
                var adjustment = Max(_algoParams.MinValueInDefaultQuantityCurrency, _algoParams.AccountInstrument.MinQuantity ?? decimal.Zero);
                // Pulls the quantity two minimum sizes toward zero while keeping its sign.
                // Example: a buy of 100 with adjustment 1 gives 98, a sell of -100 gives -98, and
                // the three models take the absolute value 98.
                var buySellMultipler = _algoParams.BuySell == BuySell.Buy ? decimal.One : -decimal.One;
                _totalOrderQuantityToPreventUndertrading = _algoParams.TotalOrderQuantity - (2 * adjustment * buySellMultipler);
                
                _upperBoundaryVolumeModel = new UpperBoundaryVolumeModel(_algoParams.AccountInstrument, _algoParams.DeviationPercent,
                    Math.Abs(_totalOrderQuantityToPreventUndertrading), _algoParams.TotalTimeSpanInSeconds);

                _targetVolumeModel = new TargetVolumeModel(_algoParams.AccountInstrument, Math.Abs(_totalOrderQuantityToPreventUndertrading),
                    _algoParams.TotalTimeSpanInSeconds);

                _lowerBoundaryVolumeModel = new LowerBoundaryVolumeModel(_algoParams.AccountInstrument, _algoParams.DeviationPercent,
                    Math.Abs(_totalOrderQuantityToPreventUndertrading), _algoParams.TotalTimeSpanInSeconds);

                // This algo keeps no expectations object, so it is set to null at creation.
                _algoExpectations = null;

                // Both timers are created with only a callback, so they stay unarmed until a due
                // time is set elsewhere.
                _dataCaptureAndFeedbackTimer = new System.Threading.Timer(DataCaptureAndFeedback_Timer_Tick);

                _timer = new System.Threading.Timer(Timer_Tick);
                // Registered with the manager before the state becomes Ready and the info and
                // feedback are published.
                await _executionAlgoManager.AddAlgo(this);
                _algoInfoBase.State = AlgorithmState.Ready;
                await AddLogEntryAndNotify(_algoInfoBase);
                await AddLogEntryAndNotify(_bbFeedback);

                return new AlgoCreationFeedback(GetAlgoGuid().ToString());
            }
            catch (Exception ex)
            {
                // Shared handling logs the failure, then the current feedback is published and the
                // event logger opened above is released.
                await HandleExceptionInMainCodePath(ex);
                await AlgoSpecificExceptionHandling(ex);
                DisposeAlgoEventLogger();
                return new AlgoCreationFeedback(ex);
            }
        }

        /// <summary>
        /// Rebuilds state from a persisted session algo. A null result or missing AlgoInfo throws,
        /// and a failure while copying fields is logged as a warning and rethrown.
        /// </summary>
        protected override void ConstructAlgoFromSerialisedFileContents(string serialisedAlgo)
        {
            var sessionAlgo = SWSerializer.Deserialize<PersistedSessionAlgo<TheBusyBastardParams, TheBusyBastardFeedbackDTO, TheBusyBastardExpectations>>(serialisedAlgo);

            if (sessionAlgo == null ||
                sessionAlgo.AlgoInfo == null)
            {
                throw new Exception($"Failed to deserialize {GetType().Name} algo.");
            }

            try
            {
                _algoInfoBase = new InternalAlgoInfo(_clock, sessionAlgo.AlgoInfo.AlgoGuid, sessionAlgo.AlgoInfo);
                // A saved Running state becomes Error, since this method arms no timers and the
                // algo cannot carry on running.
                if (_algoInfoBase.State == AlgorithmState.Running)
                {
                    _algoInfoBase.State = AlgorithmState.Error;
                }
                _algoParams = sessionAlgo.AlgoParams;
                _algoFeedbackBase = new TheBusyBastardFeedback(_clock, sessionAlgo.AlgoFeedback);
                _cachedLogs = sessionAlgo.RecentAlgoLogs;
                _algoExpectations = sessionAlgo.AlgoExpectationsBase;
                _feedbackSnapshots.AddRange(sessionAlgo.AlgoFeedbackSnapshots);
                _uniqueOrderIds = sessionAlgo.AlgoInfo.UniqueOrderIds;
                _wasLoadedFromCache = true;
            }
            catch (Exception)
            {
                _logger.Warn($"Failed to construct {GetType().Name} algo from serialised file contents.");
                throw;
            }
        }

        public override TheBusyBastardFeedbackDTO GetFeedback()
        {
            return (TheBusyBastardFeedbackDTO)_bbFeedback.GetDTO();
        }

        /// <summary>
        /// Any failure also republishes the feedback so observers see the latest fill state.
        /// </summary>
        protected override Task AlgoSpecificExceptionHandling(Exception ex)
        {
            return AddLogEntryAndNotify(_bbFeedback);
        }

        /// <summary>
        /// The first tick comes after one second and later ones after a random 2000 to 4000
        /// milliseconds inclusive, because Random.Next excludes its upper bound.
        /// </summary>
        protected override long GetNextTimerMillisecondInterval(bool firstRequest = false)
        {
            if (firstRequest)
            {
                return 1000;
            }

            return _random.Next(2000, 4001);
        }

        /// <summary>
        /// Runs as async void from the timer, so every exception is caught here and passed to the
        /// handlers, and a failure inside those handlers is swallowed. After an exception the timer
        /// is not re-armed, so order placement stops.
        /// </summary>
        private async void Timer_Tick(object state)
        {
            try
            {
                // A Stopped algo returns without re-arming the timer; this also ends the extra
                // tick scheduled after the algo stops itself below.
                if (_algoInfoBase.State is AlgorithmState.Stopped or
                    AlgorithmState.Stopped) return;

                // Any state other than Running or Stopped is raised as an exception, which ends
                // this tick's chain.
                if (_algoInfoBase.State != AlgorithmState.Running)
                {
                    var state1 = AlgorithmState.Running;
                    throw new Exception(
                        $"{_algoInfoBase.AlgoName} Algo's timer fired but its state is not '{state1}'. Race condition enountered.");
                }

                RaiseExceptionIfAccountOrSWExchangeIsNull(out SWExchangeBase swExchangeClient);

                // Reduce-only algos first check whether they should stop.
                if (_algoParams.ReduceOnly)
                {
                    await StopReduceOnlyAlgoIfNecessary();
                }

                // Taken before placing orders, so the end check uses the elapsed time at the start
                // of the tick; it also throws if the algo has no start time.
                var tradeTimeModel = GetInternalModel();

                // With AlgoShouldStopWhenReconFails set to false in both constructors, this
                // short-circuits and orders keep being placed while algo orders are in recon.
                if (AlgoShouldStopWhenReconFails &&
                    ThereAreAlgoOrdersInRecon)
                {
                    await AddInfoLogEntryAndNotify("There are algo orders in recon - this algo will not place new orders whilst we wait for recon.");
                    return;
                }
                else
                {
                    // Each order uses twice the minimum size, the same step Create removed from
                    // the total.
                    var adjustment = Max(_algoParams.MinValueInDefaultQuantityCurrency, _algoParams.AccountInstrument.MinQuantity ?? decimal.Zero);

                    var newOrders = new List<SWPlaceOrder>();

                    // The first half, by integer division, is priced off the bid on the algo's own
                    // side. The second loop takes the remainder, so an odd NumOrders puts the
                    // extra order on the flipped side. Example: NumOrders 5 gives two orders here
                    // and three below.
                    for (int i = 0; i < _algoParams.NumOrders / 2; i++)
                    {
                        var swOrder = new SWPlaceLimitOrder();
                        swOrder.SourceGuid = GetAlgoGuid();
                        swOrder.SymbolSW = _algoParams.AccountInstrument.SymbolSW;
                        // Signed like the parent order: positive for buys, negative for sells.
                        swOrder.Quantity = 2 * adjustment * (_algoParams.BuySell == BuySell.Buy ? decimal.One : -decimal.One);
                        swOrder.OrderSide = _algoParams.OrderSide;
                        swOrder.MarginMode = _algoParams.AccountInstrument.MarginMode;
                        var multipler = GetOutTheMoneyMultipler(_algoParams.OrderSide);
                        // Bid times the side's multiplier, rounded up to the price step. Example:
                        // a Buy side with bid 100 gives 99. With no best bid the price becomes
                        // zero.
                        swOrder.Price = InstrumentHelper.RoundPriceStepSizeUp(_algoParams.AccountInstrument ,(_orderbookSnapshot.GetBBO()?.Bid ?? decimal.Zero) * multipler);
                        swOrder.TimeInForce = TimeInForce.GTC;
                        newOrders.Add(swOrder);
                    }

                    for (int i = _algoParams.NumOrders / 2; i < _algoParams.NumOrders; i++)
                    {
                        var swOrder = new SWPlaceLimitOrder();
                        swOrder.SourceGuid = GetAlgoGuid();
                        swOrder.SymbolSW = _algoParams.AccountInstrument.SymbolSW;
                        // The negated quantity and flipped side make these the opposite-direction
                        // orders.
                        swOrder.Quantity = -2 * adjustment * (_algoParams.BuySell == BuySell.Buy ? decimal.One : -decimal.One);
                        swOrder.OrderSide = FlipOrderSide(_algoParams.OrderSide);
                        swOrder.MarginMode = _algoParams.AccountInstrument.MarginMode;
                        var multipler = GetOutTheMoneyMultipler(swOrder.OrderSide);
                        // Priced off the offer instead of the bid. Example: a Buy algo flips to
                        // Sell, and an offer of 101 times 1.01 gives 102.01 before rounding.
                        swOrder.Price = InstrumentHelper.RoundPriceStepSizeUp(_algoParams.AccountInstrument ,(_orderbookSnapshot.GetBBO()?.Offer ?? decimal.Zero) * multipler);
                        swOrder.TimeInForce = TimeInForce.GTC;
                        newOrders.Add(swOrder);
                    }

                    // All orders go out in one batch, together with the last known price from
                    // feedback.
                    var feedback = await PlaceBatchOrder(newOrders, _bbFeedback.LastPrice);

                    await ProcessOrderPlacementFeedback(feedback);

                    // Once the elapsed seconds exceed the time span, both timers are halted. After
                    // a half-second pause the algo is marked Stopped, its end time is logged and
                    // all open orders are cancelled.
                    if (tradeTimeModel.SecondsSinceStart > _algoParams.TotalTimeSpanInSeconds)
                    {
                        _timer?.Change(Timeout.Infinite, Timeout.Infinite);
                        _orderCancellationTimer?.Change(Timeout.Infinite, Timeout.Infinite);
                        await Task.Delay(500);
                        _algoInfoBase.State = AlgorithmState.Stopped;
                        _algoInfoBase.EndedUTC = _clock.UTCNow;
                        await AddLogEntryAndNotify(_algoInfoBase);
                        await CancelAllOpenOrdersInternal();
                    }
                }

                // Re-arms the one-shot timer for the next jittered interval. This also runs right
                // after stopping, and that next tick exits at the Stopped check.
                _timer?.Change(GetNextTimerMillisecondInterval(), Timeout.Infinite);
            }
            catch (Exception ex)
            {
                try
                {
                    await HandleExceptionInMainCodePath(ex);
                    await AlgoSpecificExceptionHandling(ex);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        /// <summary>
        /// Copies the absolute filled volume into the feedback on each feedback cycle.
        /// </summary>
        protected override Task AlgoSpecificFeedbackWork()
        {
            var tradeTimeModel = GetInternalModel();

            _bbFeedback.FilledVolumeAbs = tradeTimeModel.FilledVolumeAbs;

            return Task.CompletedTask;
        }

        /// <summary>
        /// The cancellation timer's first pass comes five seconds after startup.
        /// </summary>
        protected override Task AlgoSpecificStartupWork()
        {
            _orderCancellationTimer = new Timer(CancellationTimer_Tick, null, 5_000, Timeout.Infinite);
            return Task.CompletedTask;
        }
        
        /// <summary>
        /// Factor applied to the reference price: 0.99 for buying sides (Buy, CloseShort, OpenLong)
        /// and 1.01 for selling sides (Sell, CloseLong, OpenShort), placing orders about one
        /// percent away. None gives zero, which makes the price zero, and any other value gives 1.
        /// </summary>
        private decimal GetOutTheMoneyMultipler(OrderSide orderSide)
        {
            switch (orderSide)
            {
                case OrderSide.None:
                    return decimal.Zero;
                case OrderSide.Buy:
                    return 0.99m;
                case OrderSide.Sell:
                    return 1.01m;
                case OrderSide.CloseShort:
                    return 0.99m;
                case OrderSide.CloseLong:
                    return 1.01m;
                case OrderSide.OpenShort:
                    return 1.01m;
                case OrderSide.OpenLong:
                    return 0.99m;
            }

            return 1.0m;
        }
        
        /// <summary>
        /// Maps each side to its opposite direction: Buy and Sell swap, CloseShort and OpenShort
        /// swap, and CloseLong and OpenLong swap. None and unknown values give None.
        /// </summary>
        private OrderSide FlipOrderSide(OrderSide orderSide)
        {
            switch (orderSide)
            {
                case OrderSide.None:
                    return OrderSide.None;
                case OrderSide.Buy:
                    return OrderSide.Sell;
                case OrderSide.Sell:
                    return OrderSide.Buy;
                case OrderSide.CloseShort:
                    return OrderSide.OpenShort;
                case OrderSide.CloseLong:
                    return OrderSide.OpenLong;
                case OrderSide.OpenShort:
                    return OrderSide.CloseShort;
                case OrderSide.OpenLong:
                    return OrderSide.CloseLong;
            }

            return OrderSide.None;
        }

        /// <summary>
        /// Runs one pruning pass, then re-arms itself for one second later unless the algo is
        /// Stopped; the pass still runs on the tick that finds it Stopped. As in Timer_Tick, an
        /// exception leaves the timer unarmed.
        /// </summary>
        private async void CancellationTimer_Tick(object state)
        {
            try
            {
                await CancelOrdersNearestToBidPrice(_algoParams.MaxNumActiveOrders);
                if (_algoInfoBase.State == AlgorithmState.Stopped) return;
                _orderCancellationTimer.Change(1000, Timeout.Infinite);
            }
            catch (Exception ex)
            {
                try
                {
                    await HandleExceptionInMainCodePath(ex);
                    await AlgoSpecificExceptionHandling(ex);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        /// <summary>
        /// Sorts active orders by distance from the best bid, farthest first, keeps the first
        /// numberOfOrdersToLeaveActive and cancels the rest, which are the ones closest to the bid.
        /// Example: with a limit of 2 and orders 1, 3 and 5 away, the order 1 away is cancelled. A
        /// missing bid counts as zero, so the distance becomes the order price itself.
        /// </summary>
        private async Task CancelOrdersNearestToBidPrice(int numberOfOrdersToLeaveActive)
        {
            var bidPrice = _orderbookSnapshot.GetBBO()?.Bid ?? decimal.Zero;

            //Cancel orders
            var orders = GetActiveOrders().OrderByDescending(x => Math.Abs(bidPrice - x.Price.Value)).ToList();

            var cancelOrders = new List<SWCancelOrder>();
            foreach (var swOrderDto in orders.Skip(numberOfOrdersToLeaveActive))
            {
                var cancel = new SWCancelOrder()
                {
                    ApiKeyUniqueId = swOrderDto.ApiKeyUniqueId,
                    OrderId = swOrderDto.Id
                };

                // Each cancel carries the creation source of the order it cancels.
                cancel.AddOrderCreationSource(swOrderDto.OrderCreationSource);

                cancelOrders.Add(cancel);
            }

            // All cancels go through the funnel in one call, and each result is logged.
            var cancelFeedback = await _algosServicePackage.Funnel.CancelOrders(cancelOrders);

            foreach (var cf in cancelFeedback)
            {
                await AddLogEntryAndNotify(cf);
            }
        }

        /// <summary>
        /// Gives size the sign of the total quantity and rounds it to the step size: up for sells
        /// and down for buys, matching the rounding in Create.
        /// </summary>
        private decimal GetCorrectSide(decimal size)
        {
            if (_algoParams.TotalOrderQuantity < 0)
            {
                size = -1.0m * size;
                return InstrumentHelper.RoundQuantityStepSizeUp(_algoParams.AccountInstrument, size);
            }

            return InstrumentHelper.RoundQuantityStepSizeDown(_algoParams.AccountInstrument, size);
        }

        private static decimal Max(decimal d1, decimal d2)
        {
            if (d1 > d2)
            {
                return d1;
            }

            return d2;
        }

        private static decimal Min(decimal d1, decimal d2)
        {
            if (d1 < d2)
            {
                return d1;
            }

            return d2;
        }

        /// <summary>
        /// Builds a fresh snapshot on each call holding the current time, whole seconds since
        /// start, and the filled volume with its absolute value. It throws if the algo has no start
        /// time or the clock reads earlier than it.
        /// </summary>
        private TheBusyBastardInternalModel GetInternalModel()
        {
            var tradeTimeModel = new TheBusyBastardInternalModel()
            {
                DateTimeUTC = _clock.UTCNow,
            };

            if (!_algoInfoBase.StartedUTC.HasValue)
            {
                throw new Exception("Timer running but no starttime set on Algo!");
            }

            // Convert.ToInt32 rounds the double to the nearest integer, with halves going to the
            // even number, so 2.5 seconds gives 2.
            tradeTimeModel.SecondsSinceStart = Convert.ToInt32((tradeTimeModel.DateTimeUTC - _algoInfoBase.StartedUTC.Value).TotalSeconds);

            if (tradeTimeModel.SecondsSinceStart < 0)
            {
                throw new Exception("Seconds since starting the algo cannot be negative!");
            }

            tradeTimeModel.FilledVolume = _bbFeedback.FilledVolume;
            tradeTimeModel.FilledVolumeAbs = Math.Abs(tradeTimeModel.FilledVolume);

            return tradeTimeModel;
        }

        /// <summary>
        /// Halts and then disposes the cancellation timer created in AlgoSpecificStartupWork.
        /// </summary>
        protected override Task AlgoSpecificStopWork()
        {
            _orderCancellationTimer.Change(Timeout.Infinite, Timeout.Infinite);
            _orderCancellationTimer.Dispose();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Refuses to dispose a Running algo. The warning is sent on a background task whose errors
        /// are ignored, and the method returns without disposing; other states go to the base
        /// dispose.
        /// </summary>
        public override void Dispose()
        {
            var state = AlgorithmState.Running;
            if (_algoInfoBase.State == state)
            {
                _ = Task.Run(async () =>
                {
                    try
                    {
                        await AddWarningLogEntryAndNotify(
                            $"Cannot Dispose of {_algoInfoBase.AlgoName} Algo when it is in a '{state}' state. Please stop it or wait for completion, then try again.");
                    }
                    catch (Exception)
                    {
                    }
                });

                return;
            }

            base.Dispose();
        }

        /// <summary>
        /// Signed total with two minimum sizes removed, kept from Create where it feeds the volume
        /// models.
        /// </summary>
        private decimal _totalOrderQuantityToPreventUndertrading { get; set; }

        /// <summary>
        /// Typed view of the shared feedback object; the cast throws if the feedback is of another
        /// type.
        /// </summary>
        protected TheBusyBastardFeedback _bbFeedback => (TheBusyBastardFeedback) _algoFeedbackBase;
    }
}
