/*
 * Works a total limit order quantity as a series of smaller clips at one limit price, placing the
 * next clip only once every earlier placement has completed. Create validates and rounds the
 * parameters, splits the total into per-clip quantities, creates the timers and registers the algo
 * with the manager. Timer ticks and order notifications both drive AlgoMainLogic, which a
 * single-slot semaphore serialises. Across calls, the precomputed clip list and a placement
 * counter that indexes into it are shared. When the placed volume or the order count reaches its
 * target, the algo stops its timer and marks itself finished.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Algos.Execution.Models;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.WebService.Models;

using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;

namespace MITEVEX.Engine.Algos.Execution;

public class Iceberg : SessionAlgoBase<IcebergParams, IcebergFeedbackDTO, AlgoExpectations>
{
    protected IcebergFeedback _icebergFeedback => (IcebergFeedback)_algoFeedbackBase;
    /// <summary>
    /// Per-clip quantities built once by SetupTradeQuantities and read in placement order through
    /// _numberOfOrderPlacements.
    /// </summary>
    List<decimal> _tradeQuantities = [];
    /// <summary>
    /// Count of one, so a timer tick and an order notification never run AlgoMainLogic at the same
    /// time.
    /// </summary>
    SemaphoreSlim _mainLogicSemaphore = new(1);
    /// <summary>
    /// Incremented before PlaceOrder is awaited, so a placement that fails still advances the clip
    /// index and counts as an outstanding order in ShouldPlaceOrder.
    /// </summary>
    int _numberOfOrderPlacements = 0;

    public Iceberg(ILogger logger, IClock clock, AlgosServicePackage algosServicePackage, ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper)
        : base(logger, clock, algosServicePackage, executionAlgoManager, executionAlgoHelper)
    {
        _algoFeedbackBase = new IcebergFeedback(clock, GetAlgoGuid());
        // SubmitOrder reads this flag with ThereAreAlgoOrdersInRecon to hold back new clips while
        // orders are in recon.
        AlgoShouldStopWhenReconFails = true;
    }

    public Iceberg(ILogger logger, IClock clock, string serialisedAlgo, AlgosServicePackage algosServicePackage, ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper) : base(logger, clock, serialisedAlgo, algosServicePackage, executionAlgoManager, executionAlgoHelper)
    {
        AlgoShouldStopWhenReconFails = true;
    }

    #region Validation
    public static async Task<List<ValidationFeedback>> Validate(ExecutionAlgoParameters prms, ExecutionAlgoHelper executionAlgoHelper, OrderCreationSource orderCreationSource)
    {
        List<ValidationFeedback> feedback = [];

        IcebergParams typedParams;
        try
        {
            // A direct cast throws on the wrong runtime type, and the catch turns that into a
            // single error entry.
            typedParams = (IcebergParams)prms;
        }
        catch (Exception)
        {
            feedback.Add(new ValidationFeedback { PropertyName = "prms", Message = "Could not cast prms into the correct type. Are you passing the correct object?", ValidationFeedbackType = ValidationFeedbackType.Error });
            return feedback; // no more validation possible
        }

        // The Iceberg flag is OR-ed into the caller's source before the shared checks run.
        feedback.AddRange(await DefaultAlgoValidation(prms, executionAlgoHelper, OrderCreationSource.Iceberg | orderCreationSource));

        feedback.AddRange(IndividualClipSizeAlgoValidation(prms, typedParams.IndividualOrderQuantity));

        // ClipSizeVariability
        if (typedParams.SizeVariability.HasValue)
        {
            // A null SizeVariability skips both checks; otherwise the accepted range is 0 to 0.5
            // inclusive.
            if (typedParams.SizeVariability.Value < 0)
            {
                feedback.Add(new ValidationFeedback { PropertyName = nameof(typedParams.SizeVariability), Message = "SizeVariability cannot be negative.", ValidationFeedbackType = ValidationFeedbackType.Error });
            }

            if (typedParams.SizeVariability.Value > 0.5M)
            {
                feedback.Add(new ValidationFeedback { PropertyName = nameof(typedParams.SizeVariability), Message = "SizeVariability must be less than 50%.", ValidationFeedbackType = ValidationFeedbackType.Error });
            }
        }

        return feedback;
    }
    #endregion

    public override async Task<AlgoCreationFeedback> Create(ExecutionAlgoParameters prms, OrderCreationSource creationSource)
    {
        try
        {
            SetupAlgoInfoOnCreation(prms, ExecutionAlgoName.Iceberg, _clock.UTCNow, creationSource);

            // SetupAlgoInfoOnCreation has already run, so any state other than None means this
            // instance was created before.
            if (_algoInfoBase.State != AlgorithmState.None)
            {
                var errorMessage = "Cannot create " + _algoInfoBase.AlgoName.ToString() + " Algo more than once.";
                await AddWarningLogEntryAndNotify(errorMessage);
                return new AlgoCreationFeedback(new Exception(errorMessage));
            }

            // throws an exception if invalid
            var validationFeedbacks = (await Validate(prms, _executionAlgoHelper, creationSource)).Where(f => f.ValidationFeedbackType != ValidationFeedbackType.Warning).ToList();
            // Warnings are dropped, so only errors block creation; the first error's message
            // becomes the exception, which the catch below reports.
            if (validationFeedbacks.Count > 0)
            {
                throw new Exception(validationFeedbacks.FirstOrDefault()?.Message ?? "null");
            }

            _algoParams = (IcebergParams)prms;

            // CreateAlgoEventLogger must happen after _algoInfo is assigned.
            CreateAlgoEventLogger();

            if (_algoParams.AccountInstrument.QuantityStepSize.HasValue)
            {
                // Rounding down keeps the total within the requested size, and it happens before
                // the clip count is derived from it.
                _algoParams.TotalOrderQuantity = InstrumentHelper.RoundQuantityStepSizeDown(_algoParams.AccountInstrument, _algoParams.TotalOrderQuantity);
            }

            // Convert.ToInt32 rounds to the nearest integer, with ties going to the even one:
            // total 10 and clip 3 gives 3.33, so 3 orders; total 5 and clip 2 gives 2.5, so 2
            // orders.
            _icebergFeedback.TotalNumberOfOrdersToPlace = Convert.ToInt32(_algoParams.TotalOrderQuantity / _algoParams.IndividualOrderQuantity);

            // Buys round down and sells round up, so the rounded price is never more aggressive
            // than the requested one.
            _algoParams.LimitPrice = _algoParams.BuySell == BuySell.Buy
                  ? InstrumentHelper.RoundPriceStepSizeDown(_algoParams.AccountInstrument, _algoParams.LimitPrice)
                  : InstrumentHelper.RoundPriceStepSizeUp(_algoParams.AccountInstrument, _algoParams.LimitPrice);

            // Must follow the order-count calculation, because the clip list is built from
            // TotalNumberOfOrdersToPlace.
            SetupTradeQuantities();

            // start dataCaptureAndFeedbackTimer + mainTimer
            _dataCaptureAndFeedbackTimer = new(new TimerCallback(DataCaptureAndFeedback_Timer_Tick));
            // Both timers are built with only a callback, so neither fires until Change schedules
            // it.
            _timer = new Timer(new TimerCallback(Timer_Tick));

            // The volume target is the sum of the clip list, and ShouldPlaceOrder and
            // StoppingConditionMet compare against it.
            _icebergFeedback.TotalVolumeToPlace = _tradeQuantities.Sum();

            await SetUserCurrencyTotalOrderAmountAtCreation();

            await _executionAlgoManager.AddAlgo(this);

            // Ready is set only after registration with the manager has succeeded.
            _algoInfoBase.State = AlgorithmState.Ready;
            await AddLogEntryAndNotify(_algoInfoBase);
            await AddLogEntryAndNotify(_icebergFeedback);

            return new AlgoCreationFeedback(GetAlgoGuid().ToString());
        }
        catch (Exception ex)
        {
            // Any failure, including failed validation, is logged, clears the next clip size,
            // releases the event logger and is returned as feedback rather than thrown.
            await HandleExceptionInMainCodePath(ex);
            await AlgoSpecificExceptionHandling(ex);
            DisposeAlgoEventLogger();
            return new AlgoCreationFeedback(ex);
        }
    }

    protected override void ConstructAlgoFromSerialisedFileContents(string serialisedAlgo)
    {
        var persistedAlgo = SWSerializer.Deserialize<PersistedSessionAlgo<IcebergParams, IcebergFeedbackDTO, AlgoExpectations>>(serialisedAlgo);

        if (persistedAlgo == null || persistedAlgo.AlgoInfo == null)
        {
            throw new Exception("Failed to deserialize " + GetType().Name + " algo.");
        }

        try
        {
            _algoInfoBase = new InternalAlgoInfo(_clock, persistedAlgo.AlgoInfo.AlgoGuid, persistedAlgo.AlgoInfo);

            // Set Halted status when loading a stored algo that had executed at least one order
            if (_algoInfoBase.State == AlgorithmState.Running)
            {
                _algoInfoBase.State = AlgorithmState.Stopped;
            }

            _algoParams = persistedAlgo.AlgoParams;

            _algoFeedbackBase = new IcebergFeedback(_clock, persistedAlgo.AlgoFeedback);
            _cachedLogs = persistedAlgo.RecentAlgoLogs;
            _algoExpectations = persistedAlgo.AlgoExpectationsBase;
            _feedbackSnapshots.AddRange(persistedAlgo.AlgoFeedbackSnapshots);
            _uniqueOrderIds = persistedAlgo.AlgoInfo.UniqueOrderIds;
            _wasLoadedFromCache = true;
        }
        catch (Exception)
        {
            _logger.Warn($"Failed to construct {GetType().Name} algo from serialised file contents.");
            // Rethrowing keeps the original exception and stack for the caller after the warning
            // is logged.
            throw;
        }
    }

    public override IcebergFeedbackDTO GetFeedback() => (IcebergFeedbackDTO)_icebergFeedback.GetDTO();

    protected override Task AlgoSpecificStopWork()
    {
        // Clearing the next size means the feedback no longer shows a pending clip once the algo
        // is stopped.
        _icebergFeedback.NextOrderPlacementSize = null;

        return AddLogEntryAndNotify(_icebergFeedback);
    }

    protected override Task AlgoSpecificExceptionHandling(Exception ex)
    {
        _icebergFeedback.NextOrderPlacementSize = null;

        return AddLogEntryAndNotify(_icebergFeedback);
    }

    #region Timer Logic
    /// <summary>
    /// The first tick fires at once; each later tick is 2000 ms after the previous pass ends.
    /// </summary>
    protected override long GetNextTimerMillisecondInterval(bool firstRequest = false)
    {
        return firstRequest ? 0 : 2000;
    }

    /// <summary>
    /// Because this is async void, every exception must be caught here, since none can reach the
    /// timer's caller.
    /// </summary>
    async void Timer_Tick(object? state)
    {
        try
        {
            await AlgoMainLogic();
            // A one-shot reschedule with an infinite period, so the next tick is queued only after
            // this pass finishes and ticks never overlap.
            _timer?.Change(GetNextTimerMillisecondInterval(), Timeout.Infinite);
        }
        catch (Exception ex)
        {
            try
            {
                await HandleExceptionInMainCodePath(ex);
                await AlgoSpecificExceptionHandling(ex);
            }
            catch (Exception) { } // exception handling has failed - not an awful lot we can do
        }
    }
    #endregion

    #region Main Logic

    async Task AlgoMainLogic()
    {
        await _mainLogicSemaphore.WaitAsync();
        try
        {
            // Finished algos return before the Running check, which would otherwise throw on every
            // late tick or notification.
            if (IsInCompletedState())
            {
                return;
            }

            RaiseExceptionIfAlgoIsNotInExpectedState(AlgorithmState.Running);

            RaiseExceptionIfAccountOrSWExchangeIsNull(out _);

            if (_algoParams.ReduceOnly)
            {
                await StopReduceOnlyAlgoIfNecessary();
            }

            // Submission comes before the stopping check in the same pass, so placing the last
            // clip can finish the algo at once.
            if (ShouldPlaceOrder())
            {
                await SubmitOrder();
            }

            if (StoppingConditionMet())
            {
                await KillIceberg();
            }
            else
            {
                // Only reached while the algo is still going, so the feedback shows the clip that
                // the next placement will use.
                _icebergFeedback.NextOrderPlacementSize = GetNextTradeSize();
            }

            await AddLogEntryAndNotify(_icebergFeedback);
        }
        catch (Exception ex)
        {
            try
            {
                await HandleExceptionInMainCodePath(ex);
                await AlgoSpecificExceptionHandling(ex);
            }
            catch (Exception) { } // exception handling has failed - not an awful lot we can do

            return;
        }
        finally
        {
            // Runs on every exit, including the early return above, so the semaphore is always
            // released.
            _mainLogicSemaphore?.Release();
        }
    }

    protected override async Task OnOrders(SWOrderNotification incoming)
    {
        try
        {
            // if we do not do anything on this event then do not proceed to main logic
            var anyEventsRelatedToAlgo = incoming.AddedOrUpdated.Any(o => o.SourceGuid == GetAlgoGuid());
            // Notifications for other algos' orders, or any notification after disposal, are
            // ignored before the base handler runs.
            if (_disposed || !anyEventsRelatedToAlgo)
            {
                return;
            }

            // Base handling runs first, then the main logic re-evaluates placement and stopping
            // with the incoming order data.
            await base.OnOrders(incoming);

            await AlgoMainLogic();
        }
        catch (Exception ex)
        {
            try
            {
                await HandleExceptionInMainCodePath(ex);
                await AlgoSpecificExceptionHandling(ex);
            }
            catch (Exception) { } // exception handling has failed - not an awful lot we can do

            return;
        }
    }

    async Task SubmitOrder()
    {
        if (AlgoShouldStopWhenReconFails && ThereAreAlgoOrdersInRecon)
        {
            await AddInfoLogEntryAndNotify("There are algo orders in recon - this algo will not place new orders whilst we wait for recon.");
            return;
        }

        var order = new SWPlaceLimitOrder
        {
            SourceGuid = GetAlgoGuid(),
            SymbolSW = _algoParams.AccountInstrument.SymbolSW,
            Quantity = GetNextTradeSize(),
            OrderSide = _algoParams.OrderSide,
            MarginMode = _algoParams.AccountInstrument.MarginMode,
            TimeInForce = TimeInForce.GTC,
            Price = _algoParams.LimitPrice
        };

        if (_algoParams.ReduceOnly)
        {
            order.ReduceOnly = true;
        }

        _numberOfOrderPlacements++;
        var feedbacks = await PlaceOrder(order, order.Price);
        // Extra feedback entries raise the order target: 3 feedbacks add 2 to
        // TotalNumberOfOrdersToPlace.
        if (feedbacks.Count > 1)
        {
            _icebergFeedback.TotalNumberOfOrdersToPlace += feedbacks.Count - 1;
        }
        await ProcessOrderPlacementFeedback(feedbacks);
    }

    bool StoppingConditionMet()
    {
        // Either target is enough to stop; volumes are compared by magnitude, so their sign does
        // not matter.
        return _icebergFeedback.TotalNumberOfOrdersPlaced >= _icebergFeedback.TotalNumberOfOrdersToPlace ||
            Math.Abs(_icebergFeedback.VolumePlaced) >= Math.Abs(_icebergFeedback.TotalVolumeToPlace);
    }

    async Task KillIceberg()
    {
        // Makes a repeat call harmless once the algo is finished.
        if (_algoInfoBase.State == AlgorithmState.FinishedRunning)
        {
            return;
        }

        // The timer is halted before the state changes, and the short delay comes before the algo
        // is marked finished.
        _timer?.Change(Timeout.Infinite, Timeout.Infinite);
        await Task.Delay(500);

        _algoInfoBase.State = AlgorithmState.FinishedRunning;
        _algoInfoBase.EndedUTC = _clock.UTCNow;
        _icebergFeedback.NextOrderPlacementSize = null;
        await AddLogEntryAndNotify(_algoInfoBase);
        await AddLogEntryAndNotify(_icebergFeedback);
    }

    bool ShouldPlaceOrder()
    {
        // Once the placed volume reaches the target, no more clips are sent even if the order
        // count has not reached its target.
        if (Math.Abs(_icebergFeedback.VolumePlaced) >= Math.Abs(_icebergFeedback.TotalVolumeToPlace))
        {
            return false;
        }

        var completedOrderCount = CompletedOrderCount();

        // For example, after 3 placements with only 2 completed orders, the third is still open,
        // so no new clip goes out until it completes.
        if (completedOrderCount != _numberOfOrderPlacements)
        {
            return false; // outstanding orders to reconcile
        }

        return true;
    }

    int CompletedOrderCount()
    {
        // Completed orders are the inactive ones still tracked plus completed unfilled orders
        // whose ids were removed from tracking.
        return _orders.ValuesList.Count(o => !o.IsActive) + _removedCompletedUnfilledOrderIds.Count;
    }
    #endregion

    #region Misc Private Functions
    decimal GetNextTradeSize()
    {
        // With 4 clips and 4 placements already made there is no clip left, and the throw is
        // handled by the caller's exception path.
        if (_numberOfOrderPlacements >= _tradeQuantities.Count)
        {
            throw new Exception("Unable to get next trade volume - " + _algoInfoBase.AlgoName.ToString() + " algo in invalid internal state.");
        }

        return _tradeQuantities[_numberOfOrderPlacements];
    }

    void SetupTradeQuantities()
    {
        _tradeQuantities = GetCorrectlyFormattedClipQuantities(_algoParams.SizeVariability, _icebergFeedback.TotalNumberOfOrdersToPlace).ToList();
    }
    #endregion

    public override void Dispose()
    {
        var disallowedState = AlgorithmState.Running;
        if (_algoInfoBase.State == disallowedState)
        {
            // The warning is sent fire-and-forget so Dispose stays synchronous, and its exceptions
            // are swallowed; a Running algo stays undisposed.
            _ = Task.Run(async () =>
            {
                try { await AddWarningLogEntryAndNotify($"Cannot Dispose of {_algoInfoBase.AlgoName.ToString()} Algo when it is in a '{disallowedState.ToString()}' state. Please stop it or wait for completion, then try again."); } // fire-and-forget
                catch (Exception) { }
            });

            return;
        }

        base.Dispose();
    }
}
