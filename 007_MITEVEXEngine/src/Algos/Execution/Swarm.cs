/*
 * Runs the Swarm execution algo, which splits a total quantity into many market orders sent at a
 * fixed rate. Create validates the parameters and rounds the total to the quantity step. It then
 * derives the order count and per-order quantities, registers the algo with the manager and marks
 * it Ready. On startup a background loop sends one order per slot, each in its own fire-and-forget
 * task, paced by OrdersPerSecond. After the loop, a one-shot timer re-armed every 2 seconds checks
 * the shared feedback counters until the placed volume or order count reaches its target. A second
 * constructor restores the algo from serialised state instead.
 */
using System.Collections.Concurrent;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using MITEVEX.Models.DTO.Algo;
using System.Runtime.InteropServices;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.Interfaces;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Engine.Algos.Execution.Models;
using MITEVEX.Engine.ServicePackages;

namespace MITEVEX.Engine.Algos.Execution
{
    public class Swarm : SessionAlgoBase<SwarmParams, SwarmFeedbackDTO, AlgoExpectations>
    {
        /// <summary>
        /// The cast succeeds only after _algoFeedbackBase has been set to a SwarmFeedback, either
        /// by the first constructor or by ConstructAlgoFromSerialisedFileContents.
        /// </summary>
        protected SwarmFeedback _swarmFeedback => (SwarmFeedback)_algoFeedbackBase;
        /// <summary>
        /// A snapshot of the order count taken at creation and used as the SubmitOrders loop bound.
        /// Growth of TotalNumberOfOrdersToPlace from split placements does not change it.
        /// </summary>
        int _totalNumberOfOrdersToAttempt;
        /// <summary>
        /// One quantity per order, read by loop index in SubmitOrders and filled by
        /// SetupTradeQuantities during Create.
        /// </summary>
        private List<decimal> _tradeQuantities = new List<decimal>();
        /// <summary>
        /// Used for a new algo, so the feedback object is created at once, tied to this algo's
        /// guid.
        /// </summary>
        public Swarm(ILogger logger, IClock clock, AlgosServicePackage algosServicePackage, ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper) : base(logger, clock, algosServicePackage, executionAlgoManager, executionAlgoHelper)
        {
            _algoFeedbackBase = new SwarmFeedback(clock, GetAlgoGuid());
        }

        /// <summary>
        /// Within this class, the feedback object for this path is set only by
        /// ConstructAlgoFromSerialisedFileContents.
        /// </summary>
        public Swarm(ILogger logger, IClock clock, string serialisedAlgo, AlgosServicePackage algosServicePackage, ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper) : base(logger, clock, serialisedAlgo, algosServicePackage, executionAlgoManager, executionAlgoHelper)
        {
        }

        /// <summary>
        /// A failed cast returns a single error at once. Otherwise the default, clip-size, rate and
        /// market-order checks all run, and every finding is collected in one list.
        /// </summary>
        public static async Task<List<ValidationFeedback>> Validate(ExecutionAlgoParameters prms, ExecutionAlgoHelper executionAlgoHelper, OrderCreationSource orderCreationSource)
        {
            var feedback = new List<ValidationFeedback>();

            SwarmParams typedParams;
            try
            {
                // An explicit cast of an object that is not SwarmParams throws
                // InvalidCastException, which the catch turns into feedback.
                typedParams = (SwarmParams)prms;
            }
            catch (Exception)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = nameof(prms),
                    Message = $"Could not cast {nameof(prms)} into the correct type. Are you passing the correct object?",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
                return feedback;
            }

            // The Swarm flag is combined with the caller's source through a bitwise OR before the
            // shared validation runs.
            feedback.AddRange(await DefaultAlgoValidation(prms, executionAlgoHelper, OrderCreationSource.Swarm | orderCreationSource));

            feedback.AddRange(IndividualClipSizeAlgoValidation(prms, typedParams.IndividualOrderQuantity));

            // SubmitOrders divides 1000 by this value to get the pause between orders, so zero or
            // negative values are rejected here.
            if (typedParams.OrdersPerSecond <= 0)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = nameof(typedParams.OrdersPerSecond),
                    Message = $"Orders per second must be greater than zero",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }

            // Every order this algo sends is an SWPlaceMarketOrder, so an instrument without
            // market orders cannot run it.
            if (!typedParams.AccountInstrument.MarketOrdersSupported)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = nameof(typedParams.AccountInstrument),
                    Message = $"This instrument does not support market orders. Please try another instrument",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }

            return feedback;
        }

        public override async Task<AlgoCreationFeedback> Create(ExecutionAlgoParameters prms, OrderCreationSource creationSource)
        {
            try
            {
                SetupAlgoInfoOnCreation(prms, ExecutionAlgoName.Swarm, _clock.UTCNow, creationSource);

                // Any state other than None means this instance has already been created, so a
                // second Create is refused with a warning.
                if (_algoInfoBase.State != AlgorithmState.None)
                {
                    string errorMessage = $"Cannot create {_algoInfoBase.AlgoName.ToString()} Algo more than once.";
                    await AddWarningLogEntryAndNotify(errorMessage, false);
                    return new AlgoCreationFeedback(new Exception(errorMessage));
                }
                var validationFeed = await Validate(prms, _executionAlgoHelper, creationSource);
                // Any feedback that is not a Warning counts as an error. The first one's message
                // is thrown into the catch below, which returns it as failed creation feedback.
                var errorValidations = validationFeed.Where(f => f.ValidationFeedbackType != ValidationFeedbackType.Warning).ToList();
                if (errorValidations.Count > 0)
                {
                    throw new Exception(errorValidations.FirstOrDefault()?.Message ?? "null");
                }

                _algoParams = (SwarmParams)prms;

                CreateAlgoEventLogger();

                // The single-argument Timer constructor leaves both timers idle until Change is
                // called on them.
                _dataCaptureAndFeedbackTimer = new Timer(DataCaptureAndFeedback_Timer_Tick);
                _timer = new Timer(Timer_Tick);

                if (_algoParams.AccountInstrument.QuantityStepSize.HasValue)
                {
                    // Rounded down to the quantity step so that the total never exceeds what was
                    // requested.
                    _algoParams.TotalOrderQuantity = InstrumentHelper.RoundQuantityStepSizeDown(_algoParams.AccountInstrument, _algoParams.TotalOrderQuantity);
                }
                // Convert.ToInt32 rounds the decimal ratio to the nearest integer, with halves
                // going to even. For example, 10 / 3 = 3.33 → 3, 10 / 4 = 2.5 → 2 and 14 / 4 = 3.5
                // → 4.
                _swarmFeedback.TotalNumberOfOrdersToPlace = Convert.ToInt32(_algoParams.TotalOrderQuantity / _algoParams.IndividualOrderQuantity);
                _totalNumberOfOrdersToAttempt = _swarmFeedback.TotalNumberOfOrdersToPlace;
                await SetupTradeQuantities();
                // The target volume is the sum of the generated clips rather than
                // TotalOrderQuantity, so the completion check compares against what will actually
                // be sent.
                _swarmFeedback.TotalVolumeToPlace = _tradeQuantities.Sum();
                await SetUserCurrencyTotalOrderAmountAtCreation();
                await _executionAlgoManager.AddAlgo(this);

                // Ready is set only after validation, sizing and registration have all succeeded.
                _algoInfoBase.State = AlgorithmState.Ready;

                await AddLogEntryAndNotify(_algoInfoBase);
                await AddLogEntryAndNotify(_swarmFeedback);

                return new AlgoCreationFeedback(GetAlgoGuid().ToString());
            }
            catch (Exception ex)
            {
                // On any failure, the error is logged and handled, the event logger opened earlier
                // is released, and the exception is returned instead of rethrown.
                await HandleExceptionInMainCodePath(ex);
                await AlgoSpecificExceptionHandling(ex);
                DisposeAlgoEventLogger();
                return new AlgoCreationFeedback(ex);
            }
        }

        protected override void ConstructAlgoFromSerialisedFileContents(string serialisedAlgo)
        {
            // A null result or missing AlgoInfo is treated as a failed load and throws before any
            // field is assigned.
            var algoDTO = SWSerializer.Deserialize<PersistedSessionAlgo<SwarmParams, SwarmFeedbackDTO, AlgoExpectations>>(serialisedAlgo);

            if (algoDTO == null || algoDTO.AlgoInfo == null)
            {
                throw new Exception("Failed to deserialize " + GetType().Name + " algo.");
            }

            try
            {
                _algoInfoBase = new InternalAlgoInfo(_clock, algoDTO.AlgoInfo.AlgoGuid, algoDTO.AlgoInfo);

                // Nothing restarts the algo during loading, so a saved Running state is recorded
                // as Error rather than reporting it as active.
                if (_algoInfoBase.State == AlgorithmState.Running)
                {
                    _algoInfoBase.State = AlgorithmState.Error;
                }

                _algoParams = algoDTO.AlgoParams;
                _algoFeedbackBase = new SwarmFeedback(_clock, algoDTO.AlgoFeedback);
                _cachedLogs = algoDTO.RecentAlgoLogs;
                _algoExpectations = algoDTO.AlgoExpectationsBase;
                _feedbackSnapshots.AddRange(algoDTO.AlgoFeedbackSnapshots);
                _uniqueOrderIds = algoDTO.AlgoInfo.UniqueOrderIds;
                _wasLoadedFromCache = true;
            }
            catch (Exception)
            {
                _logger.Warn("Failed to construct " + GetType().Name + " algo from serialised file contents.");
                throw;
            }
        }

        public override SwarmFeedbackDTO GetFeedback()
        {
            return (SwarmFeedbackDTO)_swarmFeedback.GetDTO();
        }

        protected override Task AlgoSpecificStartupWork()
        {
            // Returns at once while orders go out in the background. The completion timer is armed
            // only after the whole submission loop has finished.
            _ = Task.Run(async () =>
            {
                await SubmitOrders();
                _timer?.Change(GetNextTimerMillisecondInterval(), Timeout.Infinite);
            });

            return Task.CompletedTask;
        }

        protected override async Task AlgoSpecificStopWork()
        {
            // Wait for orders to register with the system
            await Task.Delay(5000);

            // Cancel all open orders
            await CancelAllOpenOrdersInternal();
        }

        /// <summary>
        /// A fixed two-second interval for every tick; firstRequest is not used.
        /// </summary>
        protected override long GetNextTimerMillisecondInterval(bool firstRequest = false)
        {
            return 2000;
        }

        /// <summary>
        /// An async void timer callback gives its caller no task to observe, so every exception is
        /// caught here. Failures inside the error handlers are swallowed as well.
        /// </summary>
        private async void Timer_Tick(object? state)
        {
            try
            {
                if (_algoInfoBase.State == AlgorithmState.Stopped || _algoInfoBase.State == AlgorithmState.FinishedRunning)
                    return;

                // Throws into the catch below when the account or exchange is missing.
                RaiseExceptionIfAccountOrSWExchangeIsNull(out SWExchangeBase SWExchange);

                // The timer is one-shot and is re-armed only inside this call. An exception before
                // it leaves the timer unarmed, which ends the periodic checks.
                await MarkAlgoIfFinishedAndResetTimer();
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

        private Task SetupTradeQuantities()
        {
            // Clip sizes come from the base helper, driven by the size variability and the planned
            // order count.
            _tradeQuantities = GetCorrectlyFormattedClipQuantities(_algoParams.SizeVariability, _swarmFeedback.TotalNumberOfOrdersToPlace)
                                .ToList();

            return Task.CompletedTask;
        }

        private async Task MarkAlgoIfFinishedAndResetTimer()
        {
            // Absolute values let the check work for signed volumes. For example, a target of 10
            // is met once fills of 6 and 4 bring VolumePlaced to 10, or once the order count
            // reaches its target.
            if (Math.Abs(_swarmFeedback.VolumePlaced) >= Math.Abs(_swarmFeedback.TotalVolumeToPlace) || _swarmFeedback.TotalNumberOfOrdersPlaced >= _swarmFeedback.TotalNumberOfOrdersToPlace)
            {
                // Only a Running algo moves to FinishedRunning; other states are left as they are.
                if (_algoInfoBase.State == AlgorithmState.Running)
                {
                    await Task.Delay(500);
                    _algoInfoBase.State = AlgorithmState.FinishedRunning;
                    _algoInfoBase.EndedUTC = _clock.UTCNow;
                    await AddLogEntryAndNotify(_algoInfoBase);
                }
            }

            // Re-arms for another two-second check unless the algo has finished. The period is
            // always Infinite, so each arming fires once.
            _timer?.Change(_algoInfoBase.State == AlgorithmState.FinishedRunning ? Timeout.Infinite : GetNextTimerMillisecondInterval(), Timeout.Infinite);
        }

        private async Task SubmitOrders()
        {
            for (var i = 0; i < _totalNumberOfOrdersToAttempt; i++)
            {
                // Checked once per order, so a stop halts further sends, but placements already
                // dispatched continue.
                if (_algoInfoBase.State == AlgorithmState.Stopped)
                    return;

                var placeOrder = new SWPlaceMarketOrder
                {
                    SourceGuid = GetAlgoGuid(),
                    SymbolSW = _algoParams.AccountInstrument.SymbolSW,
                    Quantity = _tradeQuantities[i],
                    OrderSide = _algoParams.OrderSide,
                    MarginMode = _algoParams.AccountInstrument.MarginMode
                };

                if (_algoParams.ReduceOnly)
                {
                    placeOrder.ReduceOnly = true;
                }

                // Each placement runs in its own fire-and-forget task. Pacing depends on the delay
                // below, not on placements finishing, so placements can overlap.
                _ = Task.Run(async () =>
                {
                    try
                    {
                        // A missing last price only raises a warning; the order is still placed
                        // with a null price.
                        if (!_swarmFeedback.LastPrice.HasValue)
                        {
                            await AddWarningLogEntryAndNotify("The accurate calculation & breakdown of large orders requires a Last Price when this algo executes. If there is no last price, it usually means the MDP did not make a rest request for that data. Please ask a developer to fix this.",
                                false);
                        }

                        List<SWPlaceOrderFeedback> orderFeedbacks = await PlaceOrder(placeOrder, _swarmFeedback.LastPrice);

                        // When one placement returns several feedbacks, the planned order count
                        // rises by the extras so the completion check matches. For example, three
                        // feedbacks add two.
                        if (orderFeedbacks.Count > 1)
                        {
                            _swarmFeedback.TotalNumberOfOrdersToPlace += orderFeedbacks.Count - 1;
                        }

                        await ProcessOrderPlacementFeedback(orderFeedbacks);
                    }
                    catch (Exception e)
                    {
                        await HandleExceptionInMainCodePath(e);
                    }
                });
                if (_algoParams.OrdersPerSecond <= 0)
                {
                    throw new Exception("OrdersPerSecond must be greater than zero.");
                }
                // Integer division sets the gap: 3 orders per second gives 1000 / 3 = 333 ms, and
                // anything above 1000 gives 0 ms.
                await Task.Delay(1000 / _algoParams.OrdersPerSecond); //We don't care about this being on the timer logic
            }
        }

        public override void Dispose()
        {
            var uneditableState = AlgorithmState.Running;
            // While Running, disposal is refused. A warning is posted from a background task, and
            // the base resources stay in place.
            if (_algoInfoBase.State == uneditableState)
            {
                _ = Task.Run(async () =>
                {
                    try
                    {
                        await AddWarningLogEntryAndNotify($"Cannot Dispose of {_algoInfoBase.AlgoName.ToString()} Algo when it is in a '{uneditableState.ToString()}' state. Please stop it or wait for completion, then try again.",
                            false);
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                });
                return;
            }
            base.Dispose();
        }
    }
}
