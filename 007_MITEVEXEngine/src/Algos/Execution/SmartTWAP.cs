/*
 * Works a signed total order quantity into the market over a fixed number of seconds. It keeps the
 * cumulative filled volume between a lower and an upper deviation line that bracket a target line.
 * Create validates the parameters, rounds the quantity, builds three volume models plus a table of
 * expected volumes, and registers two timers. Each main tick holds a one-slot semaphore that the
 * would-fill path also uses. The tick samples the lines for the elapsed seconds and buffers order
 * book snapshots. It then picks a scenario from where the filled volume sits, and that scenario
 * places, amends or cancels limit, IOC or market orders. Once the span has passed, it sweeps any
 * remainder with an immediate order, marks itself Stopped and cancels whatever is still open.
 */
using MySqlConnector;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Engine.Algos.Execution.Models;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System.Collections.Concurrent;

namespace MITEVEX.Engine.Algos.Execution
{
    /// <summary>
    /// Sell quantities are held as negative numbers throughout, as the sign handling in Create,
    /// AlgoSpecificWouldFillWork and GetCorrectSide shows. Scenario sizing is done on absolute
    /// values, and the sign is put back only when an order is built.
    /// </summary>
    public class SmartTWAP : SessionAlgoBase<SmartTWAPParams, SmartTWAPFeedbackDTO, SmartTWAPExpectations>
    {
        #region Members
        /// <summary>
        /// This is a signed quantity that stops short of the total. It is the total minus twice the
        /// larger of the minimum value and the minimum quantity, applied in the direction of the
        /// trade. For example, a buy of 10 with a minimum of 0.1 gives 9.8, and a sell of -10 gives
        /// -9.8. The deviation lines are clamped to its absolute value, and Scenario F sweeps the
        /// gap up to the full total.
        /// </summary>
        private decimal _totalOrderQuantityToPreventUndertrading { get; set; }

        /// <summary>
        /// This and the next two models are sampled every tick by GetAdjustedDeviationLines, using
        /// the seconds since start, to produce the upper, target and lower volume lines.
        /// </summary>
        private VolumeModel _upperBoundaryVolumeModel;
        private VolumeModel _targetVolumeModel;
        private VolumeModel _lowerBoundaryVolumeModel;

        /// <summary>
        /// This is a typed view over the base feedback object, and the cast throws if the base
        /// holds any other feedback type.
        /// </summary>
        protected SmartTWAPFeedback _smartTwapFeedback
        {
            get
            {
                return (SmartTWAPFeedback)_algoFeedbackBase;
            }
        }

        /// <summary>
        /// The same Random instance drives both the jitter of the timer interval and the random
        /// order sizes chosen inside each band.
        /// </summary>
        private Random _random = new Random();
        /// <summary>
        /// A model is appended here only when verbose logging is on, once per main tick after the
        /// scenario has run.
        /// </summary>
        private List<SmartTWAPInternalModel> _tradeTimeModels = new List<SmartTWAPInternalModel>();
        /// <summary>
        /// Both constructors turn this on in Debug builds. It gates every debug log line and the
        /// after-trade model capture.
        /// </summary>
        protected bool _logVerboselyForDebugging = false;

        /// <summary>
        /// Sometimes the book is changing really fast. Sometimes we are behind when getting model from orderbook.
        /// This is important to know when we're placing+deleting orders and/or we're at a vol limit.
        /// We'll wait until the time it would take to process a few orderbook updates before commiting to volatility.
        /// </summary>
        private ConcurrentQueue<OrderBookSnapshot> _orderbookSnapshotQueue = new ConcurrentQueue<OrderBookSnapshot>();

        /// <summary>
        /// Prevent orders being placed when the previous set hasn't finished.
        /// </summary>
        private SemaphoreSlim _mainLogicSemaphore = new(1);
        #endregion

        #region Construction
        public SmartTWAP(MITEVEX.Models.Interfaces.ILogger logger, MITEVEX.Models.Interfaces.IClock clock, AlgosServicePackage algosServicePackage, ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper) 
            : base(logger, clock, algosServicePackage, executionAlgoManager, executionAlgoHelper)
        {
            // A new algo gets fresh feedback tied to its own guid. The cached-construction path
            // builds its feedback from the persisted DTO instead.
            _algoFeedbackBase = new SmartTWAPFeedback(clock, GetAlgoGuid());

            // When reconciliation reports algo orders in recon, the order helpers below use this
            // flag to refuse new orders and to cancel amendments.
            AlgoShouldStopWhenReconFails = true;

            if (BuildConfigStatics.IsDebug) {
                _logVerboselyForDebugging = true;
            }
        }

        /// <summary>
        /// This constructor restores an algo from serialised text. It does not create feedback
        /// itself, because ConstructAlgoFromSerialisedFileContents fills _algoFeedbackBase from the
        /// persisted DTO.
        /// </summary>
        public SmartTWAP(MITEVEX.Models.Interfaces.ILogger logger, MITEVEX.Models.Interfaces.IClock clock, string serialisedAlgo, AlgosServicePackage algosServicePackage, ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper) 
            : base(logger, clock, serialisedAlgo, algosServicePackage, executionAlgoManager, executionAlgoHelper)
        {
            AlgoShouldStopWhenReconFails = true;

            if (BuildConfigStatics.IsDebug) {
                _logVerboselyForDebugging = true;
            }
        }
        #endregion

        #region Validation
        /// <summary>
        /// Designed so that it can be called before we commit to creating the real algo, and so I can unit test in one place.
        /// </summary>
        /// <param name="prms"></param>
        /// <param name="executionAlgoHelper"></param>
        /// <param name="orderCreationSource"></param>
        /// <returns></returns>
        public async static Task<List<ValidationFeedback>> Validate(ExecutionAlgoParameters prms, ExecutionAlgoHelper executionAlgoHelper, OrderCreationSource orderCreationSource)
        {
            //Algo-specific
            List<ValidationFeedback> feedback = new List<ValidationFeedback>();
            SmartTWAPParams typedParams;

            try
            {
                // An explicit cast throws for any other parameter type. The catch then returns
                // that single error, and none of the remaining checks run.
                typedParams = (SmartTWAPParams)prms;
            }
            catch (Exception)
            {
                feedback.Add(new ValidationFeedback() { PropertyName = nameof(prms), Message = "Could not cast prms into the correct type. Are you passing the correct object?", ValidationFeedbackType = ValidationFeedbackType.Error });
                return feedback;
            }

            //Generic
            feedback.AddRange(await DefaultAlgoValidation(typedParams, executionAlgoHelper, OrderCreationSource.SmartTWAP | orderCreationSource));

            //Market Orders Supported?
            if (!typedParams.AccountInstrument.MarketOrdersSupported)
            {
                feedback.Add(new ValidationFeedback() { PropertyName = nameof(typedParams.AccountInstrument), Message = "This instrument does not support market orders. Please try another instrument.", ValidationFeedbackType = ValidationFeedbackType.Error });
            }

            //Timespan valid?
            if (typedParams.TotalTimeSpanInSeconds < 300)
            {
                // The span is in seconds, so the minimum allowed is 300.
                feedback.Add(new ValidationFeedback() { PropertyName = nameof(typedParams.TotalTimeSpanInSeconds), Message = "Total TimeSpan must be five minutes or more.", ValidationFeedbackType = ValidationFeedbackType.Error });
            }

            //Deviation percent?
            if (typedParams.DeviationPercent < 0 || typedParams.DeviationPercent > 1)
            {
                // The property name reported here is FillVariability, while the value checked is
                // DeviationPercent. Both 0 and 1 are accepted.
                feedback.Add(new ValidationFeedback() { PropertyName = "FillVariability", Message = "FillVariability must be between zero and one (inclusive).", ValidationFeedbackType = ValidationFeedbackType.Error });
            }

            //LimitPrice?
            if (typedParams.LimitPrice.HasValue)
            {
                // A limit price gives only a warning. A non-positive limit price adds a second
                // warning, not an error.
                feedback.Add(new ValidationFeedback() { PropertyName = nameof(typedParams.LimitPrice), Message = "Adding a limit price could cause this algorithm not to fill in its entirety.", ValidationFeedbackType = ValidationFeedbackType.Warning });

                if (typedParams.LimitPrice.Value <= 0)
                {
                    feedback.Add(new ValidationFeedback() { PropertyName = nameof(typedParams.LimitPrice), Message = "You added a limit price that is less than or equal to zero. Did you intend to do that?", ValidationFeedbackType = ValidationFeedbackType.Warning });
                }
            }

            //Min order size i.e. enough to meet the min order size of a few orders.
            var SmartTWAPdMinOrderSizeToConsiderItValid = Max(typedParams.MinValueInDefaultQuantityCurrency, typedParams.AccountInstrument.MinQuantity.GetValueOrDefault());
            // The minimum order size is the larger of the minimum value and the instrument's
            // minimum quantity, scaled by this per-algo multiplier. For example, a minimum value
            // of 5, a minimum quantity of 1 and a multiplier of 3 require an absolute total of at
            // least 15.
            var algoMultiplierForMinOrderSize = executionAlgoHelper.GetMinQuantityOrValueMultiplier(ExecutionAlgoName.SmartTWAP);
            if (Math.Abs(typedParams.TotalOrderQuantity) < algoMultiplierForMinOrderSize * SmartTWAPdMinOrderSizeToConsiderItValid)
            {
                feedback.Add(new ValidationFeedback() { PropertyName = nameof(typedParams.TotalOrderQuantity), Message = "The Algo's minimum order size for this instrument is " + (algoMultiplierForMinOrderSize * SmartTWAPdMinOrderSizeToConsiderItValid), ValidationFeedbackType = ValidationFeedbackType.Error });
            }

            //MaxSlippage?
            if (typedParams.MaxSlippage.HasValue)
            {
                // A slippage value gives a warning in every case, plus errors when it is zero or
                // below, one or above, or beyond the instrument's price band.
                feedback.Add(new ValidationFeedback() { PropertyName = nameof(typedParams.MaxSlippage), Message = "Adding max slippage could cause this algorithm not to fill in its entirety.", ValidationFeedbackType = ValidationFeedbackType.Warning });
                if (typedParams.MaxSlippage.Value <= 0)
                {
                    feedback.Add(new ValidationFeedback() { PropertyName = nameof(typedParams.MaxSlippage), Message = "MaxSlippage cannot be zero or negative.", ValidationFeedbackType = ValidationFeedbackType.Error });
                }
                if (typedParams.MaxSlippage.Value >= 1)
                {
                    feedback.Add(new ValidationFeedback() { PropertyName = nameof(typedParams.MaxSlippage), Message = "MaxSlippage must be less than 100%.", ValidationFeedbackType = ValidationFeedbackType.Error });
                }

                // For a buy with a bid multiplier of 1.05, a slippage of 0.1 gives 1.1, which is
                // greater than 1.05 and so is an error. A slippage of 0.04 gives 1.04 and passes.
                if (typedParams.BuySell == BuySell.Buy && typedParams.AccountInstrument.BidPriceLimitMultiplierUp.HasValue && 1 + typedParams.MaxSlippage.Value > typedParams.AccountInstrument.BidPriceLimitMultiplierUp.Value)
                {
                    feedback.Add(new ValidationFeedback() { PropertyName = nameof(typedParams.MaxSlippage), Message = "MaxSlippage exceeds the limit on bids in this instrument. Please reduce the max slippage percentage you are willing to move the book by.", ValidationFeedbackType = ValidationFeedbackType.Error });
                }

                // For a sell with an ask multiplier of 0.95, a slippage of 0.1 gives 0.9, which is
                // below 0.95 and so is an error.
                if (typedParams.BuySell == BuySell.Sell && typedParams.AccountInstrument.AskPriceLimitMultiplierDown.HasValue && 1 - typedParams.MaxSlippage.Value < typedParams.AccountInstrument.AskPriceLimitMultiplierDown.Value)
                {
                    feedback.Add(new ValidationFeedback() { PropertyName = nameof(typedParams.MaxSlippage), Message = "MaxSlippage exceeds the limit on offers in this instrument. Please reduce the max slippage percentage you are willing to move the book by.", ValidationFeedbackType = ValidationFeedbackType.Error });
                }

                // This is only a warning. AlgoSpecificWouldFillWork places its sweep order at
                // WouldFillPrice itself, and ApplyPriceCap is not involved.
                if (typedParams.WouldFillPrice.HasValue && typedParams.WouldFillPrice.Value > 0)
                    feedback.Add(new ValidationFeedback() { PropertyName = nameof(typedParams.MaxSlippage), Message = "MaxSlippage will be disregarded in the event that WouldFillPrice can be achieved.", ValidationFeedbackType = ValidationFeedbackType.Warning });

                // With slippage set, this check makes IOC support mandatory. So the GTC fallback
                // in PlaceImmediateOrder is reached only when LimitPrice is set without
                // MaxSlippage.
                if (!typedParams.AccountInstrument.SupportedTimeInForce.Contains(TimeInForce.IOC))
                    feedback.Add(new ValidationFeedback() { PropertyName = nameof(typedParams.MaxSlippage), Message = "To have Max slippage enabled the selected instrument has to support Limit IOC order types which this does not.", ValidationFeedbackType = ValidationFeedbackType.Error });
            }

            //WouldFillPrice?
            if (typedParams.WouldFillPrice.HasValue) {
                // A WouldFillPrice that is present but zero or negative is an error. A missing one
                // is not checked further.
                if (typedParams.WouldFillPrice.GetValueOrDefault() <= 0)
                {
                    feedback.Add(new ValidationFeedback() { PropertyName = nameof(typedParams.WouldFillPrice), Message = "WouldFillPrice must be greater than zero.", ValidationFeedbackType = ValidationFeedbackType.Error });
                }
            }

            // Warnings and errors are returned together. Create discards the warnings and fails on
            // the first error.
            return feedback;
        }

        #endregion

        #region Create
        /// <summary>
        /// The order of steps matters. Setup and the state check come first, then validation, typed
        /// parameters, quantity rounding, the volume models, the timers and registration with the
        /// manager. Only after all of that is the state set to Ready. Any exception is caught,
        /// logged and returned as failed creation feedback rather than thrown.
        /// </summary>
        public override async Task<AlgoCreationFeedback> Create(ExecutionAlgoParameters prms, OrderCreationSource creationSource)
        {
            try
            {
                SetupAlgoInfoOnCreation(prms, ExecutionAlgoName.SmartTWAP, _clock.UTCNow, creationSource);
                // SetupAlgoInfoOnCreation runs first, so a state other than None means this
                // instance was already created. A second call is then rejected.
                if (_algoInfoBase.State != AlgorithmState.None)
                {
                    string warning = "Cannot create " + _algoInfoBase.AlgoName + " Algo more than once.";
                    await AddWarningLogEntryAndNotify(warning, false);
                    return new AlgoCreationFeedback(new Exception(warning));
                }

                //Validate
                List<ValidationFeedback> feedback = (await Validate(prms, _executionAlgoHelper, creationSource)).Where(f => f.ValidationFeedbackType != ValidationFeedbackType.Warning).ToList();
                if (feedback.Count > 0) {
                    // Only the first error's message is carried into the exception. The catch
                    // below turns it into the returned creation feedback.
                    throw new Exception(feedback.FirstOrDefault()?.Message ?? "null");
                }

                //Algo-Specific
                _algoParams = (SmartTWAPParams)prms; //Cast prms into a concrete type.
                // The event logger is created after the typed parameters are assigned.
                CreateAlgoEventLogger();

                // Buys round down and signed-negative sells round up to the quantity step. This is
                // the same pairing that GetCorrectSide uses for order sizes.
                if (_algoParams.AccountInstrument.QuantityStepSize.HasValue)
                {
                    if (_algoParams.BuySell == BuySell.Buy)
                    {
                        _algoParams.TotalOrderQuantity = InstrumentHelper.RoundQuantityStepSizeDown(_algoParams.AccountInstrument, _algoParams.TotalOrderQuantity);
                    }
                    else
                    {
                        _algoParams.TotalOrderQuantity = InstrumentHelper.RoundQuantityStepSizeUp(_algoParams.AccountInstrument, _algoParams.TotalOrderQuantity);
                    }
                }
                // The rounded signed total becomes the volume the feedback reports as still to
                // place. AlgoSpecificWouldFillWork later subtracts filled volume from it.
                _smartTwapFeedback.TotalVolumeToPlace = _algoParams.TotalOrderQuantity;

                await SetUserCurrencyTotalOrderAmountAtCreation();

                // The sign factor moves the quantity toward zero on either side. A buy of 10 with
                // a minimum of 0.1 gives 10 - 0.2 = 9.8. A sell of -10 gives -10 + 0.2 = -9.8.
                _totalOrderQuantityToPreventUndertrading = _algoParams.TotalOrderQuantity - 2 * Max(_algoParams.MinValueInDefaultQuantityCurrency, _algoParams.AccountInstrument.MinQuantity.GetValueOrDefault()) * (_algoParams.BuySell == BuySell.Buy ? 1 : -1);

                // The same static routine can be called without a live algo. Here it receives the
                // reduced quantity, so every line tops out short of the full total.
                var models = await SetupVolumeModelsAndAlgoExpectations(_algoParams, _totalOrderQuantityToPreventUndertrading, _logVerboselyForDebugging, AddDebugLogEntryAndNotify); 
                _algoExpectations = models.Expectations;
                _upperBoundaryVolumeModel = models.UpperBoundaryVolumeModel;
                _targetVolumeModel = models.TargetVolumeModel;
                _lowerBoundaryVolumeModel = models.LowerBoundaryVolumeModel;

                // Both timers are created without a due time, so neither fires until something
                // else schedules it.
                _dataCaptureAndFeedbackTimer = new Timer(DataCaptureAndFeedback_Timer_Tick);
                _timer = new Timer(Timer_Tick);
                await _executionAlgoManager.AddAlgo(this);

                // Ready is set only after the manager has accepted the algo, so a failure in any
                // earlier step leaves the state as it was.
                _algoInfoBase.State = AlgorithmState.Ready;
                await AddLogEntryAndNotify(_algoInfoBase);
                await AddLogEntryAndNotify(_smartTwapFeedback, true, false);

                return new AlgoCreationFeedback(GetAlgoGuid().ToString());
            }
            catch (Exception e)
            {
                await HandleExceptionInMainCodePath(e);
                await AlgoSpecificExceptionHandling(e);
                return new AlgoCreationFeedback(e);
            }
        }

        /// <summary>
        /// Builds the target model and either two copies of it, or the upper and lower boundary
        /// models, and then records expected volumes at key seconds. It is static so that it can be
        /// run before an algo exists.
        /// </summary>
        public async static Task<SmartTWAPVolumeModelsAndExpectations> SetupVolumeModelsAndAlgoExpectations(SmartTWAPParams prms, decimal totalOrderQuantityToPreventUndertrading, bool logVerboselyForDebugging, Func<string, Task>? logCallback = null)
        {
            SmartTWAPVolumeModelsAndExpectations models = new SmartTWAPVolumeModelsAndExpectations()
            {
                TargetVolumeModel = new TargetVolumeModel(prms.AccountInstrument, Math.Abs(totalOrderQuantityToPreventUndertrading), prms.TotalTimeSpanInSeconds)
            };

            int secondsFromStart;
            AdjustedDeviationLines adjustedDeviationLines;

            // With zero deviation, the upper and lower lines use the same target model, so the
            // three lines coincide.
            if (prms.DeviationPercent == 0)
            {
                //No deviation lines
                models.UpperBoundaryVolumeModel = new TargetVolumeModel(prms.AccountInstrument, Math.Abs(totalOrderQuantityToPreventUndertrading), prms.TotalTimeSpanInSeconds);
                models.LowerBoundaryVolumeModel = new TargetVolumeModel(prms.AccountInstrument, Math.Abs(totalOrderQuantityToPreventUndertrading), prms.TotalTimeSpanInSeconds);

                //Seconds from start = 0
                secondsFromStart = 0;
                adjustedDeviationLines = await GetAdjustedDeviationLines(totalOrderQuantityToPreventUndertrading, secondsFromStart, logVerboselyForDebugging, models.UpperBoundaryVolumeModel, models.TargetVolumeModel, models.LowerBoundaryVolumeModel, logCallback);
                models.Expectations.Upper.Add(secondsFromStart, adjustedDeviationLines.Upper);
                models.Expectations.Target.Add(secondsFromStart, adjustedDeviationLines.Target);
                models.Expectations.Lower.Add(secondsFromStart, -1 * adjustedDeviationLines.Upper);

                //Seconds from start == totalTime
                secondsFromStart = prms.TotalTimeSpanInSeconds;
                // At the end of the span the expected values are clamped to the reduced quantity.
                adjustedDeviationLines = await GetAdjustedDeviationLines(totalOrderQuantityToPreventUndertrading, secondsFromStart, logVerboselyForDebugging, models.UpperBoundaryVolumeModel, models.TargetVolumeModel, models.LowerBoundaryVolumeModel, logCallback);
                models.Expectations.Upper.Add(secondsFromStart, adjustedDeviationLines.Upper);
                models.Expectations.Target.Add(secondsFromStart, adjustedDeviationLines.Target);
                models.Expectations.Lower.Add(secondsFromStart, adjustedDeviationLines.Lower);

                //Expires in a timer interval
                secondsFromStart = prms.TotalTimeSpanInSeconds + GetDataCaptureAndFeedbackTimerIntervalSeconds();
                // The final point lies one feedback interval after the span, and it uses the full
                // absolute total instead of the reduced quantity. So the expectations finish at
                // the whole order.
                models.Expectations.Upper.Add(secondsFromStart, Math.Abs(prms.TotalOrderQuantity));
                models.Expectations.Target.Add(secondsFromStart, Math.Abs(prms.TotalOrderQuantity));
                models.Expectations.Lower.Add(secondsFromStart, Math.Abs(prms.TotalOrderQuantity));
            }
            else
            {
                // With a nonzero deviation, separate boundary models are built from the same
                // reduced quantity and span.
                models.UpperBoundaryVolumeModel = new UpperBoundaryVolumeModel(prms.AccountInstrument, prms.DeviationPercent, Math.Abs(totalOrderQuantityToPreventUndertrading), prms.TotalTimeSpanInSeconds);
                models.LowerBoundaryVolumeModel = new LowerBoundaryVolumeModel(prms.AccountInstrument, prms.DeviationPercent, Math.Abs(totalOrderQuantityToPreventUndertrading), prms.TotalTimeSpanInSeconds);

                //Seconds from start == 0
                secondsFromStart = 0;
                adjustedDeviationLines = await GetAdjustedDeviationLines(totalOrderQuantityToPreventUndertrading, secondsFromStart, logVerboselyForDebugging, models.UpperBoundaryVolumeModel, models.TargetVolumeModel, models.LowerBoundaryVolumeModel, logCallback);
                models.Expectations.Upper.Add(secondsFromStart, adjustedDeviationLines.Upper);
                models.Expectations.Target.Add(secondsFromStart, adjustedDeviationLines.Target);
                models.Expectations.Lower.Add(secondsFromStart, adjustedDeviationLines.Lower);

                //Seconds from start == totalTime * deviationPercent
                secondsFromStart = Convert.ToInt32(prms.DeviationPercent * prms.TotalTimeSpanInSeconds);
                // Convert.ToInt32 rounds a decimal to the nearest integer, with ties going to
                // even. For a span of 3600 seconds and a deviation of 0.2, this point is at 720
                // seconds.
                adjustedDeviationLines = await GetAdjustedDeviationLines(totalOrderQuantityToPreventUndertrading, secondsFromStart, logVerboselyForDebugging, models.UpperBoundaryVolumeModel, models.TargetVolumeModel, models.LowerBoundaryVolumeModel, logCallback);
                models.Expectations.Upper.Add(secondsFromStart, adjustedDeviationLines.Upper);
                models.Expectations.Target.Add(secondsFromStart, adjustedDeviationLines.Target);
                models.Expectations.Lower.Add(secondsFromStart, adjustedDeviationLines.Lower);
                
                //Seconds from start == totalTime * (1 - deviationPercent)
                secondsFromStart = Convert.ToInt32((1 - prms.DeviationPercent) * prms.TotalTimeSpanInSeconds);
                // For a deviation of 0.2 over 3600 seconds, this point is at 2880.
                adjustedDeviationLines = await GetAdjustedDeviationLines(totalOrderQuantityToPreventUndertrading, secondsFromStart, logVerboselyForDebugging, models.UpperBoundaryVolumeModel, models.TargetVolumeModel, models.LowerBoundaryVolumeModel, logCallback);
                // The indexer is used instead of Add because this key can already exist. A
                // deviation of 0.5 makes it equal the previous point, and a deviation of 1 makes
                // it 0. Add would throw on the duplicate key.
                models.Expectations.Upper[secondsFromStart] = adjustedDeviationLines.Upper;
                models.Expectations.Target[secondsFromStart] = adjustedDeviationLines.Target;
                models.Expectations.Lower[secondsFromStart] = adjustedDeviationLines.Lower;

                //Seconds from start == total time span
                secondsFromStart = prms.TotalTimeSpanInSeconds;
                adjustedDeviationLines = await GetAdjustedDeviationLines(totalOrderQuantityToPreventUndertrading, secondsFromStart, logVerboselyForDebugging, models.UpperBoundaryVolumeModel, models.TargetVolumeModel, models.LowerBoundaryVolumeModel, logCallback);
                // A deviation of 1 puts the earlier point exactly at the span, so the indexer
                // overwrites it instead of throwing.
                models.Expectations.Upper[secondsFromStart] = adjustedDeviationLines.Upper;
                models.Expectations.Target[secondsFromStart] = adjustedDeviationLines.Target;
                models.Expectations.Lower[secondsFromStart] = adjustedDeviationLines.Lower;

                //Expires in a timer interval
                secondsFromStart = prms.TotalTimeSpanInSeconds + GetDataCaptureAndFeedbackTimerIntervalSeconds();
                // The expiry key is always larger than the span, because it adds a timer interval.
                models.Expectations.Upper.Add(secondsFromStart, Math.Abs(prms.TotalOrderQuantity));
                models.Expectations.Target.Add(secondsFromStart, Math.Abs(prms.TotalOrderQuantity));
                models.Expectations.Lower.Add(secondsFromStart, Math.Abs(prms.TotalOrderQuantity));
            }

            return models;
        }

        #endregion

        #region Construct From Cache
        /// <summary>
        /// Rebuilds state from the persisted session object. It throws if deserialisation yields
        /// nothing or has no algo info, and it logs and rethrows if any later step fails.
        /// </summary>
        protected override void ConstructAlgoFromSerialisedFileContents(string serialisedAlgo)
        {
            //Deserialize cached object
            var persistedAlgo = SWSerializer.Deserialize<PersistedSessionAlgo<SmartTWAPParams, SmartTWAPFeedbackDTO, SmartTWAPExpectations>>(serialisedAlgo);
            if (persistedAlgo == null || persistedAlgo.AlgoInfo is null) {
                throw new Exception("Failed to deserialize " + GetType().Name + " algo.");
            }

            //Set up params and io
            try
            {
                _algoInfoBase = new InternalAlgoInfo(_clock, persistedAlgo.AlgoInfo.AlgoGuid, persistedAlgo.AlgoInfo);
                // A restored algo is never resumed as Running. A persisted Running state is turned
                // into Error.
                if (_algoInfoBase.State == AlgorithmState.Running)
                {
                    _algoInfoBase.State = AlgorithmState.Error;
                }

                _algoParams = persistedAlgo.AlgoParams;
                _algoFeedbackBase = new SmartTWAPFeedback(_clock, persistedAlgo.AlgoFeedback);
                _cachedLogs = persistedAlgo.RecentAlgoLogs;
                _algoExpectations = persistedAlgo.AlgoExpectationsBase;
                _feedbackSnapshots.AddRange(persistedAlgo.AlgoFeedbackSnapshots);
                // The order ids are restored so that orders placed before the restart are still
                // attributed to this algo.
                _uniqueOrderIds = persistedAlgo.AlgoInfo.UniqueOrderIds;
                _wasLoadedFromCache = true;
            }
            catch (Exception)
            {
                // The warning is logged, and the original exception is rethrown to the caller
                // unchanged.
                _logger.Warn("Failed to construct " + GetType().Name + " algo from serialised file contents.");
                throw;
            }
        }
        #endregion

        #region Public Interface
        public override SmartTWAPFeedbackDTO GetFeedback()
        {
            // This returns the DTO produced by the typed feedback, cast to this algo's feedback
            // DTO type.
            return (SmartTWAPFeedbackDTO)_smartTwapFeedback.GetDTO();
        }

        #endregion

        #region Virtual Method Overrides

        protected override Task AlgoSpecificExceptionHandling(Exception ex)
        {
            // On any failure the current feedback is pushed out, so that observers see the latest
            // state.
            return AddLogEntryAndNotify(_smartTwapFeedback, true, false);
        }

        /// <summary>
        /// Sweeps the whole remainder with one IOC limit order at WouldFillPrice when the sweep
        /// price is at least as good as that price. Open orders are cancelled first, and the method
        /// waits for them to clear.
        /// </summary>
        protected async override Task AlgoSpecificWouldFillWork(decimal priceToSweepRemainder, decimal remainingVolume)
        {
            //Don't let main logic concurrently run so we don't place orders after we stop. Also, keep it the same format as main logic so its consistent.
            if (!await _mainLogicSemaphore.WaitAsync(0))
            {
                // A zero timeout makes WaitAsync return false at once while a main tick holds the
                // slot. This call is then skipped, not queued.
                return;
            }

            try
            {
                if (!_algoParams.WouldFillPrice.HasValue)
                {
                    return;
                }

                // A buy qualifies when the sweep price is at or below WouldFillPrice, and a sell
                // when it is at or above. The && operators bind before ||, so each side is tested
                // as a pair.
                if (_algoParams.BuySell == BuySell.Buy && priceToSweepRemainder <= _algoParams.WouldFillPrice.Value ||
                _algoParams.BuySell == BuySell.Sell && priceToSweepRemainder >= _algoParams.WouldFillPrice.Value)
                {
                    await AddInfoLogEntryAndNotify($"{_algoInfoBase.AlgoName} price to sweep remainder of {remainingVolume} is {priceToSweepRemainder} - better than would fill price. Cancelling all open orders.");
                    await CancelAllOpenOrdersInternal();

                    // The wait is exchange-specific. If any order is still active afterwards, the
                    // method gives up for this call and relies on a later call to finish the
                    // sweep.
                    await Task.Delay(await _algosServicePackage.OnlineMonitor.GetExchangeSpecificWaitTimeMilliseconds(_algoInfoBase.ExchangeName)); //give orders a chance to cancel before we check in with the order DTOs below.
                    if (GetOrders().Any(o => o.IsActive))
                    {
                        return; //Wait until orders are cancelled
                    }

                    // The remainder is recomputed from feedback because cancellations may have
                    // brought fills. For example, a total of 10 with 7 filled gives 3, and a sell
                    // turns that into -3.
                    remainingVolume = Math.Abs(_smartTwapFeedback.TotalVolumeToPlace) - Math.Abs(_smartTwapFeedback.FilledVolume); //Refresh
                    if (_algoParams.BuySell == BuySell.Sell)
                    {
                        remainingVolume *= -1;
                    }

                    // A zero or overshot remainder means fills are still being processed, and a
                    // terminal state means the algo has finished. Nothing is placed in either
                    // case.
                    if ((_algoParams.BuySell == BuySell.Buy && remainingVolume <= 0) || (_algoParams.BuySell == BuySell.Sell && remainingVolume >= 0) || IsInTerminalState()) //Wait for fills to be processed
                    {
                        return;
                    }

                    //Be careful, but the 'WeightedPrice' would fill must be the weighted price by remainder, which could involve multiple price levels. This is hard to do with taker fees on the exchange. Get what we can.
                    EstimatedMarketFill emf = _orderbookSnapshot.EstimateMarketFill(remainingVolume);
                    // The order goes out only if the estimate says the book can absorb the entire
                    // remainder. The order price is WouldFillPrice, not the estimated average
                    // price.
                    if (emf.FilledSize == remainingVolume && emf.AveragePrice.HasValue)
                    {
                        //Place the order. Let the exchange reject it and try again on the next cycle if we can't get the weighed fill price.
                        await AddInfoLogEntryAndNotify($"{_algoInfoBase.AlgoName} price to sweep remainder of {remainingVolume} is {priceToSweepRemainder} - better than would fill price. Placing Limit IOC order for remaining quantity.");
                        SWPlaceLimitOrder po = new SWPlaceLimitOrder();
                        po.SourceGuid = GetAlgoGuid();
                        po.SymbolSW = _algoParams.AccountInstrument.SymbolSW;
                        po.Quantity = remainingVolume;
                        po.OrderSide = _algoParams.OrderSide;
                        po.MarginMode = _algoParams.AccountInstrument.MarginMode;
                        po.Price = _algoParams.WouldFillPrice.Value;
                        // IOC means any part that cannot fill at WouldFillPrice is dropped instead
                        // of resting.
                        po.TimeInForce = TimeInForce.IOC;
                        if (_algoParams.ReduceOnly)
                        {
                            po.ReduceOnly = true;
                        }
                        List<SWPlaceOrderFeedback> orderFeedback = await PlaceOrder(po, po.Price);
                        await ProcessOrderPlacementFeedback(orderFeedback);
                    }
                }
            }
            catch (Exception e)
            {
                //Can't call HandleException as it releases the semaphore. Replicating what it does:
                await HandleExceptionInMainCodePath(e);
                // These two steps mirror the main tick's catch, so that the finally block stays
                // the only place that releases the slot.
                await AlgoSpecificExceptionHandling(e);
            }
            finally
            {
                // The slot is released only on paths that acquired it. The early return at the top
                // skips this try block entirely.
                _mainLogicSemaphore?.Release();
            }
        }

        /// <summary>
        /// The first request returns 1000 ms. Every later call returns a random 2000 to 4000 ms
        /// inclusive, because Random.Next treats its upper bound as exclusive.
        /// </summary>
        protected override long GetNextTimerMillisecondInterval(bool firstRequest = false)
        {
            if (firstRequest)
            {
                //We use this to gate keep the recon timer. We want to make sure we have orderbooks and balances locally to recon with, but we don't want to wait too long in case there really are no interesting trades yet.
                return 1000;
            }

            //IMPORTANT TIMING STUFF - Any change made here must be noted in the timing spreadsheet. Don't overload the exchanges with too many requests, but also handle the book moving too fast.
            return _random.Next(2000, 4001);
        }

        /// <summary>
        /// Copies freshly sampled lines and the absolute filled volume into the feedback. It does
        /// not take the main semaphore.
        /// </summary>
        protected async override Task AlgoSpecificFeedbackWork()
        {
            var im = await GetInternalModel();

            _smartTwapFeedback.UpperDeviationLine = im.UpperDeviationLine;
            _smartTwapFeedback.TargetVolumeLine = im.TargetVolumeLine;
            _smartTwapFeedback.LowerDeviationLine = im.LowerDeviationLine;
            _smartTwapFeedback.FilledVolumeAbs = im.FilledVolumeAbs;
        }
        #endregion

        #region Main Logic
        /// <summary>
        /// This is the main loop. Each run is one-shot and decides its own next due time. The
        /// method is async void, so every exception has to be caught inside it.
        /// </summary>
        private async void Timer_Tick(object? state)
        {
            //Prevent main logic concurrently, and prevent feedback updates concurrently.
            if (!await _mainLogicSemaphore.WaitAsync(0))
            {
                return;
            }

            try
            {
                //If exhaust signal received, shutdown this algo.
                if (_algoInfoBase.State == AlgorithmState.Stopped || _algoInfoBase.State == AlgorithmState.Stopped)
                {
                    return;
                }

                //Take a snapshot of the current situation.
                AlgorithmState expectedState = AlgorithmState.Running;
                // Every state other than Stopped and Running reaches this throw. The exception is
                // handled by the catch below, and the timer is then not rescheduled by this tick.
                if (_algoInfoBase.State != expectedState)
                {
                    throw new Exception(_algoInfoBase.AlgoName + " Algo's timer fired but its state is not '" + expectedState + "'. Race condition enountered.");
                }

                RaiseExceptionIfAccountOrSWExchangeIsNull(out SWExchangeBase swExchange);

                if (_algoParams.ReduceOnly)
                {
                    // For reduce-only algos this check runs before any sizing, on every tick.
                    await StopReduceOnlyAlgoIfNecessary();
                }

                //Get latest data
                SmartTWAPInternalModel im = await GetInternalModel();

                //Orderbook Model
                _orderbookSnapshotQueue.Enqueue(_orderbookSnapshot);
                // The queue is capped at 40 snapshots, which is exactly the count
                // CalculateVolatility needs before it uses real data instead of its default.
                while (_orderbookSnapshotQueue.Count > 40)
                {
                    _orderbookSnapshotQueue.TryDequeue(out OrderBookSnapshot? wasRemoved);
                }

                //Choose action
                bool orderModified = false;

                // GetAdjustedDeviationLines keeps lower ≤ target ≤ upper, so the four bands below
                // cover every filled value, and the first match wins on shared edges. For example,
                // with lines at 200, 300 and 400: filled 150 gives A, 250 gives B, 300 gives B,
                // 350 gives C and 450 gives D. Past the span, F is chosen regardless of volume.
                if (im.SecondsSinceStart > _algoParams.TotalTimeSpanInSeconds)
                {
                    //Scenario F - After the algo is scheduled to finish. This is to ensure we are completely finished, and to close beyond total order quantity if necessary.
                    orderModified = await HandleScenarioF(im);
                }
                else if (im.FilledVolumeAbs < im.LowerDeviationLine)
                {
                    //Scenario A - Aggressive, we are below the minimum volume at this time.
                    orderModified = await HandleScenarioA(im);
                }
                else if (im.LowerDeviationLine <= im.FilledVolumeAbs && im.FilledVolumeAbs <= im.TargetVolumeLine)
                {
                    //Scenario B - Slight aggression. Somewhere between the lower and target.
                    orderModified = await HandleScenarioB(im);
                }
                else if (im.TargetVolumeLine <= im.FilledVolumeAbs && im.FilledVolumeAbs <= im.UpperDeviationLine)
                {
                    //Scenari0 C - Passive, somewhere between the target and the upper.
                    orderModified = await HandleScenarioC(im);
                }
                else if (im.FilledVolumeAbs >= im.UpperDeviationLine)
                {
                    //Scenario D - Very passive. We're ahead of our volume goal for this time - Cancel any outstanding orders and wait for the price to come back towards us. Best bid or React aggressively if the market moves away.
                    orderModified = await HandleScenarioD(im);
                }
                else
                {
                    throw new Exception("Algo filled volume in inconsistent state - please send feedback to Brightline and include your algo logs.");
                }

                // The model is taken again after the scenario, so the log shows the effect of any
                // fills that have already landed.
                if(_logVerboselyForDebugging)
                {
                    var afterTradeInternalModel = await GetInternalModel();
                    _tradeTimeModels.Add(afterTradeInternalModel);
                    await AddDebugLogEntryAndNotify("AfterTradeInternalModel");
                    await AddDebugLogEntryAndNotify(afterTradeInternalModel.ToString());
                }

                //Check termination.
                if (Math.Abs(_smartTwapFeedback.FilledVolume) >= Math.Abs(_algoParams.TotalOrderQuantity) || im.SecondsSinceStart > _algoParams.TotalTimeSpanInSeconds)
                {
                    // The timer is stopped before the state changes, so no further tick starts
                    // while the closing steps run.
                    _timer?.Change(Timeout.Infinite, Timeout.Infinite);
                    await Task.Delay(500); //give the orders an extra chance to complete; our estimate of volume complete has a degree of error.

                    // The stop is triggered either by the full absolute total being filled or by
                    // the time span having passed.
                    _algoInfoBase.State = AlgorithmState.Stopped;
                    _algoInfoBase.EndedUTC = _clock.UTCNow;

                    await AddLogEntryAndNotify(_algoInfoBase);
                    await CancelAllOpenOrdersInternal(); //just in case

                    //~~~the main logic trigger will restart every few seconds until the running algos have dealt with the closure steps.
                }
                else
                {
                    // A scenario returns true when a fill landed between the model snapshot and
                    // its own check. The tick then reruns after 20 ms instead of waiting the usual
                    // 2 to 4 seconds.
                    if (orderModified)
                    {
                        _timer?.Change(20, Timeout.Infinite);
                    }
                    else
                    {
                        _timer?.Change(GetNextTimerMillisecondInterval(), Timeout.Infinite);
                    }
                }
            }
            catch (Exception e)
            {
                //Can't call HandleException as it releases the semaphore. Replicating what it does:
                try
                {
                    // The inner try swallows failures from the handlers themselves. An exception
                    // escaping an async void method cannot be observed by any caller.
                    await HandleExceptionInMainCodePath(e);
                    await AlgoSpecificExceptionHandling(e);
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // This releases the slot taken at the top of the tick. Early returns inside the
                // try also pass through here.
                _mainLogicSemaphore.Release();
            }
        }

        /// <summary>
        /// Used when behind the lower line. It keeps at most one resting limit order at the top of
        /// the book and fires an immediate order that lifts filled volume into the lower-to-target
        /// band. The resting order is sized to carry the total into the target-to-upper band.
        /// </summary>
        private async Task<bool> HandleScenarioA(SmartTWAPInternalModel im)
        {
            SWOrderDTO? limitOrder = null;

            //Get orders - Cancel anything that shouldn't be there.
            List<SWOrderDTO> activeOrders = await GetActiveOrdersAndCancelTheRest(1);
            if (activeOrders.Count == 1)
            {
                limitOrder = activeOrders[0];
            }
            else if (activeOrders.Count > 1)
            {
                // GetActiveOrdersAndCancelTheRest returns at most the requested count, so this
                // throw guards that contract.
                throw new Exception("More active orders than required.");
            }

            //If we've had another fill on this past orderbook update, do nothing.
            if (im.FilledVolume != _smartTwapFeedback.FilledVolume)
            {
                // A fill that arrived after the model was taken makes the sizes stale. Returning
                // true reschedules the tick after 20 ms.
                return true;
            }

            //Calculate order sizes.
            decimal marketOrderSize = GetRandomOrderSizeBetween(im.LowerDeviationLine, im.TargetVolumeLine) - im.FilledVolumeAbs;
            // For example, take lines of 200, 300 and 400 with 150 filled. A random 260 gives a
            // market size of 110, and this correction is 300 - 260 = 40. A random 350 then gives a
            // limit size of 40 + 350 - 300 = 90, so both fills together reach 350.
            decimal targetCorrectionAmount = im.TargetVolumeLine - (im.FilledVolumeAbs + marketOrderSize);
            decimal limitOrderSize = targetCorrectionAmount + GetRandomOrderSizeBetween(im.TargetVolumeLine, im.UpperDeviationLine) - im.TargetVolumeLine; //Another check on the size of the target limit order
            if (_logVerboselyForDebugging)
            {
                await AddDebugLogEntryAndNotify(im.ToString());
                await AddDebugLogEntryAndNotify("Scenario A. marketOrderSize: " + marketOrderSize + " limitOrderSize: " + limitOrderSize);
            }

            //Orderbook not populated yet:
            if (_orderbookSnapshot == null)
            {
                // The sizes above are computed, but nothing is sent until a snapshot exists,
                // because every price helper reads the order book.
                await AddInfoLogEntryAndNotify("Orderbook is not populated yet, algo will wait for orderbook to update before placing / amending orders.");
                return false;
            }

            //If there is a resting order, amend it to the correct parameters.
            if (limitOrder == null)
            {
                // The first order rests at the best price on our own side, capped by
                // ApplyPriceCap.
                await PlaceLimitOrder(GetOrder1Price(), GetCorrectSide(limitOrderSize));
            }
            else
            {
                // An existing order is moved only when it has fallen more than one volatility
                // fraction behind the new price. This avoids amending on every small tick.
                decimal stdDevPerc = CalculateVolatility();
                decimal newPrice = GetOrder1Price();
                if (ShouldAmendOrder(limitOrder.Price, stdDevPerc, newPrice))
                {
                    await AmendOrder(limitOrder, newPrice, GetCorrectSide(limitOrderSize));
                }
            }

            //Immediate order - This must work the first time around.
            await PlaceImmediateOrder(GetCorrectSide(marketOrderSize));
            // False means the normal randomised interval, even though orders were sent.
            return false;
        }

        /// <summary>
        /// Used between the lower and target lines. It works two limit orders: one at the top of
        /// the book sized to reach at most the target, and one slightly behind it sized to carry
        /// the total into the target-to-upper band.
        /// </summary>
        private async Task<bool> HandleScenarioB(SmartTWAPInternalModel im)
        {
            SWOrderDTO? order1 = null;
            SWOrderDTO? order2 = null;

            //Get orders - Cancel anything that shouldn't be there.
            List<SWOrderDTO> activeOrders = await GetActiveOrdersAndCancelTheRest(2);
            // The orders come sorted best price first, so order1 is always the more aggressive of
            // the pair.
            if (activeOrders.Count == 1)
            {
                order1 = activeOrders[0];
            }
            else if (activeOrders.Count == 2)
            {
                order1 = activeOrders[0];
                order2 = activeOrders[1];
            }
            else if (activeOrders.Count > 2)
            {
                throw new Exception("More active orders than required.");
            }

            //If we've had another fill on this past orderbook update, do nothing.
            if (im.FilledVolume != _smartTwapFeedback.FilledVolume)
            {
                return true;
            }

            //Calculate order sizes.
            decimal order1Size = GetRandomOrderSizeBetween(im.FilledVolumeAbs, im.TargetVolumeLine) - im.FilledVolumeAbs;
            // For example, with 250 filled, a target of 300 and an upper of 400, a random 280
            // gives order1 = 30. This correction is then 20, and a random 360 makes order2 = 20 +
            // 60 = 80, for 360 in total.
            decimal targetCorrectionAmount = im.TargetVolumeLine - (im.FilledVolumeAbs + order1Size);
            //Another check on the size of the target limit order and order2, after order1's rounding has taken place, to account for the error sum.
            decimal order2Size = targetCorrectionAmount + GetRandomOrderSizeBetween(im.TargetVolumeLine, im.UpperDeviationLine) - im.TargetVolumeLine; 
                                                                                                                                                          
            if (_logVerboselyForDebugging)
            {
                await AddDebugLogEntryAndNotify(im.ToString());
                await AddDebugLogEntryAndNotify("Scenario B. order1Size: " + order1Size + " order2Size: " + order2Size);
            }

            //Orderbook not populated yet:
            if (_orderbookSnapshot == null)
            {
                await AddInfoLogEntryAndNotify("Orderbook is not populated yet, algo will wait for orderbook to update before placing / amending orders.");
                return false;
            }

            // Zero marks the volatility as not yet computed, so it is calculated at most once when
            // both orders exist.
            decimal stdDevPerc = 0;

            //Script:
            decimal firstOrderPrice = GetOrder1Price();
            if (order1 == null)
            {
                await PlaceLimitOrder(firstOrderPrice, GetCorrectSide(order1Size));
            }
            else
            {
                stdDevPerc = CalculateVolatility();
                if (ShouldAmendOrder(order1.Price, stdDevPerc, firstOrderPrice))
                {
                    await AmendOrder(order1, firstOrderPrice, GetCorrectSide(order1Size));
                }
            }

            //Limit order, less passive
            decimal secondOrderPrice = GetOrder2Price();
            if (order2 == null)
            {
                await PlaceLimitOrder(secondOrderPrice, GetCorrectSide(order2Size));
            }
            else
            {
                // CalculateVolatility can itself return 0 when every sampled price is equal. That
                // only leads to a harmless second calculation.
                if (stdDevPerc == 0)
                {
                    stdDevPerc = CalculateVolatility();
                }
                if (ShouldAmendOrder(order2.Price, stdDevPerc, secondOrderPrice))
                {
                    await AmendOrder(order2, secondOrderPrice, GetCorrectSide(order2Size));
                }
            }

            return false;
        }

        /// <summary>
        /// Used between the target and upper lines. It keeps a single passive limit order just
        /// behind the best price, sized to reach a random point up to the upper line.
        /// </summary>
        private async Task<bool> HandleScenarioC(SmartTWAPInternalModel im)
        {
            //Get orders - Cancel anything that shouldn't be there.
            List<SWOrderDTO> activeOrders = await GetActiveOrdersAndCancelTheRest(1);
            SWOrderDTO? limitOrder = null;
            if (activeOrders.Count == 1)
            {
                limitOrder = activeOrders[0];
            }
            else if (activeOrders.Count > 1)
            {
                // At most one order is kept here, so a larger count would break the one-order
                // contract.
                throw new Exception("More active orders than required.");
            }

            //If we've had another fill on this past orderbook update, do nothing.
            if (im.FilledVolume != _smartTwapFeedback.FilledVolume)
            {
                // This is the same stale-fill check as in the other scenarios.
                return true;
            }

            //Calculate order sizes.
            decimal limitOrderSize = GetRandomOrderSizeBetween(im.FilledVolumeAbs, im.UpperDeviationLine) - im.FilledVolumeAbs;

            //Orderbook not populated yet:
            if (_orderbookSnapshot == null)
            {
                await AddInfoLogEntryAndNotify("Orderbook is not populated yet, algo will wait for orderbook to update before placing / amending orders.");
                return false;
            }
            if (_logVerboselyForDebugging)
            {
                await AddDebugLogEntryAndNotify(im.ToString());
                await AddDebugLogEntryAndNotify("Scenario C. limitOrderSize: " + limitOrderSize);
            }

            //If there is a resting order, amend it to the correct parameters.
            if (limitOrder == null)
            {
                // The price sits 0.05% behind the best price on our own side, as built by
                // GetOrder2Price.
                await PlaceLimitOrder(GetOrder2Price(), GetCorrectSide(limitOrderSize));
            }
            else
            {
                decimal stdDevPerc = CalculateVolatility();
                decimal newPrice = GetOrder2Price();
                if (ShouldAmendOrder(limitOrder.Price, stdDevPerc, newPrice))
                {
                    await AmendOrder(limitOrder, newPrice, GetCorrectSide(limitOrderSize));
                }
            }

            return false;
        }

        /// <summary>
        /// Used when ahead of the upper line. Passing zero cancels every active order and places
        /// nothing new.
        /// </summary>
        private async Task<bool> HandleScenarioD(SmartTWAPInternalModel im)
        {
            if (_logVerboselyForDebugging)
            {
                await AddDebugLogEntryAndNotify("Scenario D");
            }

            //Cancel all orders and wait.
            await GetActiveOrdersAndCancelTheRest(0);
            return false;
        }

        /// <summary>
        /// Runs once the span is over. It cancels everything and then sends one immediate order for
        /// the gap up to the full absolute total, not the reduced quantity the lines were capped
        /// at.
        /// </summary>
        private async Task<bool> HandleScenarioF(SmartTWAPInternalModel im)
        {
            if (_logVerboselyForDebugging)
            {
                await AddDebugLogEntryAndNotify("Scenario F");
            }

            //Cancel all orders - And place a market order for the remainder so we finish on time.
            await GetActiveOrdersAndCancelTheRest(0);
            // The model is read again after the cancels so that the remainder reflects any fills
            // that arrived meanwhile.
            im = await GetInternalModel();
            if (im.FilledVolumeAbs < Math.Abs(_algoParams.TotalOrderQuantity))
            {
                decimal remainderSize = Math.Abs(_algoParams.TotalOrderQuantity) - im.FilledVolumeAbs;
                await PlaceImmediateOrder(GetCorrectSide(remainderSize));
                // The short pause gives the immediate order time to report before the caller
                // checks for termination.
                await Task.Delay(300);
            }

            return false;
        }
        #endregion

        #region Order Management
        /// <summary>
        /// Drops the order when the size is zero, below the minimum quantity, below the minimum
        /// value, or while algo orders are in recon. Otherwise it sends a GTC limit order whose
        /// price passes through ApplyPriceCap once more.
        /// </summary>
        private async Task PlaceLimitOrder(decimal price, decimal size)
        {
            //Maths Check - Don't put stuff on the exchange which we want to cancel immediately anyway
            if (size == 0)
            {
                if (_logVerboselyForDebugging)
                {
                    await AddDebugLogEntryAndNotify("Model wants to place a limit order of size 0 - not placing this order.");
                }
                return;
            }
            if (_algoParams.AccountInstrument.MinQuantity != null && Math.Abs(size) < _algoParams.AccountInstrument.MinQuantity)
            {
                if (_logVerboselyForDebugging)
                {
                    await AddDebugLogEntryAndNotify("Model wants to place a limit order smaller than the minimum order size - not placing this order.");
                }
                return;
            }
            // The signed size is compared by absolute value directly against
            // MinValueInDefaultQuantityCurrency.
            if (Math.Abs(size) < _algoParams.MinValueInDefaultQuantityCurrency)
            {
                if (_logVerboselyForDebugging)
                {
                    await AddDebugLogEntryAndNotify("Model wants to place a limit order smaller than the minimum order value - not placing this order.");
                }
                return;
            }

            //No orders in recon - Don't act when we don't have the full state of the account
            if (AlgoShouldStopWhenReconFails && ThereAreAlgoOrdersInRecon)
            {
                await AddInfoLogEntryAndNotify("There are algo orders in recon - this algo will not place new orders whilst we wait for recon.");
                return;
            }

            //Everything checks out, send it.
            SWPlaceLimitOrder po = new SWPlaceLimitOrder();
            po.SourceGuid = GetAlgoGuid();
            po.SymbolSW = _algoParams.AccountInstrument.SymbolSW;
            po.Quantity = size;
            po.OrderSide = _algoParams.OrderSide;
            po.MarginMode = _algoParams.AccountInstrument.MarginMode;
            // Callers pass prices that are already capped. Capping again still rounds the price to
            // the step and keeps any slippage or limit cap.
            po.Price = ApplyPriceCap(price);
            po.TimeInForce = TimeInForce.GTC;
            if (_algoParams.ReduceOnly)
            {
                po.ReduceOnly = true;
            }

            List<SWPlaceOrderFeedback> orderFeedback = await PlaceOrder(po, po.Price);
            await ProcessOrderPlacementFeedback(orderFeedback);
        }

        /// <summary>
        /// Amends an order toward the new price and size. Every case that would make the order
        /// invalid cancels it instead, and so does a pending recon. No request is sent when the
        /// order would stay the same.
        /// </summary>
        private async Task AmendOrder(SWOrderDTO order, decimal price, decimal size)
        {
            //Maths Check -  Don't put stuff on the exchange which we want to cancel immediately anyway
            if (size == 0)
            {
                if (_logVerboselyForDebugging)
                {
                    await AddDebugLogEntryAndNotify("Model wants to amend an order to have zero size - cancelling this order.");
                }
                // A size of zero turns the amend into a cancel of this single order through the
                // exchange directly.
                SWCancelOrder cancel = new SWCancelOrder() { ApiKeyUniqueId = order.ApiKeyUniqueId, OrderId = order.Id };
                cancel.AddOrderCreationSource(order.OrderCreationSource);
                SWTradeFeedback feedback = await _swExchange.CancelOrder(cancel);
                await AddLogEntryAndNotify(feedback);
                return;
            }
            if (_algoParams.AccountInstrument.MinQuantity != null && Math.Abs(size) < _algoParams.AccountInstrument.MinQuantity)
            {
                if (_logVerboselyForDebugging)
                {
                    await AddDebugLogEntryAndNotify("Model wants to amend an order's size to be smaller than the minimum order size - cancelling this order.");
                }
                SWCancelOrder cancel = new SWCancelOrder() { ApiKeyUniqueId = order.ApiKeyUniqueId, OrderId = order.Id };
                cancel.AddOrderCreationSource(order.OrderCreationSource);
                SWTradeFeedback feedback = await _swExchange.CancelOrder(cancel);
                await AddLogEntryAndNotify(feedback);
                return;
            }
            if (Math.Abs(size) < _algoParams.MinValueInDefaultQuantityCurrency)
            {
                if (_logVerboselyForDebugging)
                {
                    await AddDebugLogEntryAndNotify("Model wants to amend an order's size to be smaller than the minimum order value - cancelling this order.");
                }
                SWCancelOrder cancel = new SWCancelOrder() { ApiKeyUniqueId = order.ApiKeyUniqueId, OrderId = order.Id };
                cancel.AddOrderCreationSource(order.OrderCreationSource);
                SWTradeFeedback feedback = await _swExchange.CancelOrder(cancel);
                await AddLogEntryAndNotify(feedback);
                return;
            }

            //No orders in recon - Don't act when we don't have the full state of the account
            if (AlgoShouldStopWhenReconFails && ThereAreAlgoOrdersInRecon)
            {
                // Unlike PlaceLimitOrder, which only skips, a pending recon here cancels the
                // resting order.
                await AddInfoLogEntryAndNotify("There are algo orders in recon - this algo will not amend orders whilst we wait for recon. Cancelling this order.");

                SWCancelOrder cancel = new SWCancelOrder() { ApiKeyUniqueId = order.ApiKeyUniqueId, OrderId = order.Id };
                cancel.AddOrderCreationSource(order.OrderCreationSource);
                SWTradeFeedback feedback = await _swExchange.CancelOrder(cancel);
                await AddLogEntryAndNotify(feedback);
                return;
            }

            //Don't act if you don't need to.
            if (order.Price == price && order.FilledQuantity.HasValue) //If some fill amount has loaded (BitStamp doesn't send it with GetOrdersResponse, but we can't amend BitStamp orders anyway).
            {
                // For example, an order of 5 at the same price with 2 already filled leaves 3. A
                // requested size of 3 then changes nothing, so no request is sent.
                decimal netQtyAfterAmendment = order.QuantityExchange - order.FilledQuantity.Value;
                if (netQtyAfterAmendment != 0 && netQtyAfterAmendment == size)
                {
                    if (_logVerboselyForDebugging)
                    {
                        await AddDebugLogEntryAndNotify("Model wants to amend an order and the price and size is exactly the same. Leaving order as is.");
                    }
                    return;
                }
            }



            //Everything checks out, send it, cap it at the exchanges limit.
            decimal? maxlimitOrderQuantity = await InstrumentHelper.GetMaximumQuantityWithSafetyMarginInDefaultQuantityCurrency(_algosServicePackage.TheCurrencyConverter, _algoParams.AccountInstrument, OrderType.Limit, TimeInForce.GTC, price);
            // The maximum is worked out at the amend price. An oversized request is cut to that
            // maximum, and GetCorrectSide restores the sign and rounds it to the step.
            if (maxlimitOrderQuantity != null && Math.Abs(size) > maxlimitOrderQuantity)
            {
                size = GetCorrectSide(maxlimitOrderQuantity.Value);
                await AddInfoLogEntryAndNotify("Model wants to amend an order to a quantity that exceeds max limit order quantity for this instrument. Order quantity will be amended to max limit order quantity.");
            }

            SWAmendOrder ao = new SWAmendOrder();
            ao.OrderId = order.Id;
            // The amend price is capped and rounded just as a new order's price would be.
            ao.Price = ApplyPriceCap(price);
            ao.Quantity = size;
            ao.SourceGuid = GetAlgoGuid();
            ao.AddOrderCreationSource(order.OrderCreationSource);
            SWTradeFeedback feedback2 = await _swExchange.AmendOrder(ao);
            await ProcessOrderPlacementFeedback(feedback2);
        }

        /// <summary>
        /// Sends an order meant to fill at once, after the same size and recon checks as a limit
        /// order. With slippage or a limit price, it becomes an IOC limit order, or a resting GTC
        /// limit order if IOC is unsupported. Otherwise a plain market order is sent.
        /// </summary>
        private async Task PlaceImmediateOrder(decimal size)
        {
            //Maths Check - Don't put stuff on the exchange which we want to cancel immediately anyway
            if (size == 0)
            {
                if (_logVerboselyForDebugging)
                {
                    await AddDebugLogEntryAndNotify("Model wants to place a market order of size 0 - not placing this order.");
                }
                return;
            }
            if (_algoParams.AccountInstrument.MinQuantity != null && Math.Abs(size) < _algoParams.AccountInstrument.MinQuantity)
            {
                if (_logVerboselyForDebugging)
                {
                    await AddDebugLogEntryAndNotify("Model wants to place a market order smaller than the minimum order size - not placing this order.");
                }
                return;
            }
            if (Math.Abs(size) < _algoParams.MinValueInDefaultQuantityCurrency)
            {
                if (_logVerboselyForDebugging)
                {
                    await AddDebugLogEntryAndNotify("Model wants to place a market order smaller than the minimum order value - not placing this order.");
                }
                return;
            }

            //No orders in recon - Don't act when we don't have the full state of the account
            if (AlgoShouldStopWhenReconFails && ThereAreAlgoOrdersInRecon)
            {
                await AddInfoLogEntryAndNotify("There are algo orders in recon - this algo will not place new orders whilst we wait for recon.");
                return;
            }
            // Validation rejects slippage without IOC support, so the GTC branch below is reached
            // only when a limit price is set without slippage.
            if (_algoParams.MaxSlippage.HasValue || _algoParams.LimitPrice.HasValue) //If the user cares about slippage, we turn market orders into IOC limit orders.
            {
                if (_algoParams.AccountInstrument.SupportedTimeInForce.Contains(TimeInForce.IOC)) {
                    //Place a limit immediate or cancel at our capped slippage percentage (i.e. we're willing to pay a premium to get the last bit filled within say 1% of volatility).
                    await PlaceIOCLimitOrder(size);
                } else {
                    //Emulate a limit immediate or cancel order by placing a LimitGTC order at the capped price.
                    await PlaceCappedLimitOrder(size);
                }
            }
            else
            {
                // The last traded price from feedback goes only to PlaceOrder. The market order
                // itself carries no price field here.
                await PlaceMarketOrder(size, _smartTwapFeedback.LastPrice); //Market order with a last price for FTX's weird stuff
            }
        }

        /// <summary>
        /// The price is set far through the book and then pulled back by ApplyPriceCap to the
        /// slippage or limit bound. The IOC order therefore takes what it can up to that bound and
        /// drops the rest.
        /// </summary>
        private async Task PlaceIOCLimitOrder(decimal size)
        {
            decimal orderPrice = GetCappedPriceForImmediateOrders();
            // The order is skipped when its price would equal the limit price and an active order
            // already rests there. This stops immediate orders at the limit price from stacking.
            if (orderPrice == _algoParams.LimitPrice && GetActiveOrders().Any(o => o.Price == _algoParams.LimitPrice))
            {
                if (_logVerboselyForDebugging)
                {
                    await AddDebugLogEntryAndNotify("Model wants to place an IOC limit order at the limit price but there is already an active order at this price - not placing this order.");
                }
                return;
            }

            SWPlaceLimitOrder po = new SWPlaceLimitOrder();
            po.SourceGuid = GetAlgoGuid();
            po.SymbolSW = _algoParams.AccountInstrument.SymbolSW;
            po.Quantity = size;
            po.OrderSide = _algoParams.OrderSide;
            po.MarginMode = _algoParams.AccountInstrument.MarginMode;
            po.Price = orderPrice;
            po.TimeInForce = TimeInForce.IOC;
            if (_algoParams.ReduceOnly)
            {
                po.ReduceOnly = true;
            }

            List<SWPlaceOrderFeedback> orderFeedback = await PlaceOrder(po, po.Price);
            await ProcessOrderPlacementFeedback(orderFeedback);
        }

        /// <summary>
        /// Stands in for IOC on instruments without it. The order rests as GTC at the capped price,
        /// so it may stay open after this tick.
        /// </summary>
        private async Task PlaceCappedLimitOrder(decimal size)
        {
            decimal orderPrice = GetCappedPriceForImmediateOrders();
            // Resting GTC orders at the limit price would otherwise pile up each tick. The same
            // duplicate check applies here.
            if (orderPrice == _algoParams.LimitPrice && GetActiveOrders().Any(o => o.Price == _algoParams.LimitPrice))
            {
                if (_logVerboselyForDebugging)
                {
                    await AddDebugLogEntryAndNotify("Model wants to place a capped limit order at the limit price but there is already an active order at this price - not placing this order.");
                }
                return;
            }

            SWPlaceLimitOrder po = new SWPlaceLimitOrder();
            po.SourceGuid = GetAlgoGuid();
            po.SymbolSW = _algoParams.AccountInstrument.SymbolSW;
            po.Quantity = size;
            po.OrderSide = _algoParams.OrderSide;
            po.MarginMode = _algoParams.AccountInstrument.MarginMode;
            po.Price = orderPrice;
            po.TimeInForce = TimeInForce.GTC;
            if (_algoParams.ReduceOnly)
            {
                po.ReduceOnly = true;
            }

            List<SWPlaceOrderFeedback> orderFeedback = await PlaceOrder(po, po.Price);
            await ProcessOrderPlacementFeedback(orderFeedback);
        }

        /// <summary>
        /// Builds a market order with no price or time in force. The price argument goes only to
        /// PlaceOrder.
        /// </summary>
        private async Task PlaceMarketOrder(decimal size, decimal? price)
        {
            SWPlaceMarketOrder po = new SWPlaceMarketOrder();
            po.SourceGuid = GetAlgoGuid();
            po.SymbolSW = _algoParams.AccountInstrument.SymbolSW;
            po.Quantity = size;
            po.OrderSide = _algoParams.OrderSide;
            po.MarginMode = _algoParams.AccountInstrument.MarginMode;

            if (_algoParams.ReduceOnly)
            {
                po.ReduceOnly = true;
            }

            List<SWPlaceOrderFeedback> orderFeedback = await PlaceOrder(po, price);
            await ProcessOrderPlacementFeedback(orderFeedback);
        }


        /// <summary>
        /// Sorts active orders best price first: highest first for buys and lowest first for sells.
        /// It keeps the first N and cancels the rest in one batch. For example, buys at 99, 101 and
        /// 100 with N = 1 keep 101 and cancel 100 and 99, and an N of 0 cancels all.
        /// </summary>
        private async Task<List<SWOrderDTO>> GetActiveOrdersAndCancelTheRest(int numberOfOrdersToReturn)
        {
            //Order by maker price
            List<SWOrderDTO> activeOrders;
            if (_algoParams.BuySell == BuySell.Buy)
            {
                activeOrders = GetActiveOrders().OrderByDescending(x => x.Price).ToList();
            }
            else
            {
                activeOrders = GetActiveOrders().OrderBy(x => x.Price).ToList();
            }

            //Do nothing if we have the correct amount of orders.
            if (activeOrders.Count <= numberOfOrdersToReturn)
            {
                // When there is nothing to cancel, the full sorted list is returned, which may
                // hold fewer than N orders.
                return activeOrders;
            }

            //Create return collection
            List<SWOrderDTO> ordersToReturn = activeOrders.Take(numberOfOrdersToReturn).ToList();

            //Cancel the most passive unwanted
            List<SWCancelOrder> outstandingCancels = new List<SWCancelOrder>();
            foreach (var order in activeOrders.Skip(numberOfOrdersToReturn))
            {
                SWCancelOrder co = new SWCancelOrder() { ApiKeyUniqueId = order.ApiKeyUniqueId, OrderId = order.Id };
                co.AddOrderCreationSource(order.OrderCreationSource);
                outstandingCancels.Add(co);
            }
            // The cancels go out as one batch request, and each result is logged. The kept orders
            // are returned without waiting to see them cancelled.
            List<SWTradeFeedback> cancelFeedbacks = await _algosServicePackage.Funnel.CancelOrders(outstandingCancels);
            foreach (var feedback in cancelFeedbacks)
            {
                await AddLogEntryAndNotify(feedback);
            }

            return ordersToReturn;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Returns the population standard deviation of the top-of-book price on our own side
        /// across the buffered snapshots, as a fraction of the mean, capped at 0.0005. With fewer
        /// than 40 snapshots, or no usable prices, it returns 0.0005.
        /// </summary>
        private decimal CalculateVolatility()
        {
            //Get orderbook values
            List<decimal> values = new List<decimal>();
            decimal defaultPercentage = 0.0005m;
            int numberOfOrderbookUpdatesToThinkAbout = 40;
            if (_orderbookSnapshotQueue.Count < numberOfOrderbookUpdatesToThinkAbout)
            {
                return defaultPercentage;
            }
            // Snapshots that are null, or whose own side is empty, are skipped. So the sample can
            // hold fewer than 40 prices.
            foreach (var orderbook in _orderbookSnapshotQueue)
            {
                if (orderbook != null)
                {
                    decimal? firstPrice = null;
                    if (_algoParams.BuySell == BuySell.Buy)
                    {
                        if (orderbook.Bids != null && orderbook.Bids.Count > 0)
                        {
                            firstPrice = orderbook.Bids[0].Price;
                        }
                    }
                    else
                    {
                        if (orderbook.Offers != null && orderbook.Offers.Count > 0)
                        {
                            firstPrice = orderbook.Offers[0].Price;
                        }
                    }
                    if (firstPrice != null)
                    {
                        values.Add(firstPrice.Value);
                    }
                }
            }

            if (values.Count == 0)
            {
                return defaultPercentage;
            }
            decimal mean = values.Average();
            // This divides by the count, not count minus one. For example, prices split evenly
            // between 100 and 100.1 give a mean of 100.05 and a standard deviation of 0.05, so the
            // fraction is about 0.0004998, which is under the cap.
            decimal standardDeviation = (decimal)Math.Sqrt((double)(values.Select(price => (price - mean) * (price - mean)).Sum() / values.Count));
            decimal percentage = standardDeviation / mean;
            // Math.Min keeps the result at or below the default, so volatility can only tighten
            // the amend threshold, never widen it.
            return Math.Min(percentage, defaultPercentage);
        }

        /// <summary>
        /// If we choose to amend an order based on its price, the exchange's fees, and the liquidity market,
        /// it could get stuck where it is, even if we aren't hitting our volume targets. So far only
        /// Kraken has the choice.
        /// </summary>
        /// <param name="restingOrderPrice"></param>
        /// <param name="stdDevPerc"></param>
        /// <param name="newPrice"></param>
        /// <returns></returns>
        private bool ShouldAmendOrder(decimal? restingOrderPrice, decimal stdDevPerc, decimal newPrice)
        {
            //Probably this following few lines should be taken care of elsewhere except we don't have orderbooks stats and this model doesn't know the last order price at exchange anyway, so it's here.
            if (restingOrderPrice == null)
            {
                // With no known resting price, the order is always amended.
                return true;
            }

            decimal factoredPriceLayer;
            if (_algoParams.BuySell == BuySell.Buy)
            {
                // For a buy with a new price of 100 and 0.0005, the threshold is 99.95. A resting
                // bid at 99.9 is amended, while one at 99.97, or one above 100, is left in place.
                factoredPriceLayer = (newPrice * (1 - stdDevPerc));
                return restingOrderPrice.Value < factoredPriceLayer;
            }
            else
            {
                // Sells mirror this. With a new offer of 100, only a resting price above 100.05 is
                // amended.
                decimal priceLayer = (newPrice * (1 + stdDevPerc));
                return restingOrderPrice.Value > priceLayer;
            }
        }


        /// <summary>
        /// Turns an absolute size into a signed, step-rounded order size. The sign comes from the
        /// total order quantity, and negative sizes are rounded up while positive ones are rounded
        /// down.
        /// </summary>
        private decimal GetCorrectSide(decimal size)
        {
            //For trailing logic
            if (_algoParams.TotalOrderQuantity < 0)
            {
                size *= -1m;
                return InstrumentHelper.RoundQuantityStepSizeUp(_algoParams.AccountInstrument, size);
            }

            return InstrumentHelper.RoundQuantityStepSizeDown(_algoParams.AccountInstrument, size);
        }

        /// <summary>
        /// These are local decimal Max and Min helpers, used by Validate, Create and ApplyPriceCap.
        /// </summary>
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
        /// Takes the clock time, works out the whole seconds since start, samples and clamps the
        /// three lines, and records the signed and absolute filled volume. It throws if the algo
        /// has no start time or the clock is behind it.
        /// </summary>
        private async Task<SmartTWAPInternalModel> GetInternalModel()
        {
            SmartTWAPInternalModel im = new SmartTWAPInternalModel();
            im.DateTimeUTC = _clock.UTCNow;

            //Time elapsed
            if (!_algoInfoBase.StartedUTC.HasValue)
            {
                throw new Exception("Timer running but no starttime set on Algo!");
            }
            // Convert.ToInt32 rounds the elapsed seconds to the nearest whole second, with ties
            // going to even.
            im.SecondsSinceStart = Convert.ToInt32((im.DateTimeUTC - _algoInfoBase.StartedUTC.Value).TotalSeconds);
            if (im.SecondsSinceStart < 0)
            {
                throw new Exception("Seconds since starting the algo cannot be negative!");
            }

            //Automatically adjusts target time if necessary. Sometimes the instrument's min order size means we should target a greater volume than linear per moment, or we have undertraded and need to adjust the closing time.
            AdjustedDeviationLines adjustedDeviationLines = await GetAdjustedDeviationLines(_totalOrderQuantityToPreventUndertrading, im.SecondsSinceStart, _logVerboselyForDebugging, _upperBoundaryVolumeModel, _targetVolumeModel, _lowerBoundaryVolumeModel, AddDebugLogEntryAndNotify);

            //Populate DTO
            im.UpperDeviationLine = adjustedDeviationLines.Upper;
            im.TargetVolumeLine = adjustedDeviationLines.Target;
            im.LowerDeviationLine = adjustedDeviationLines.Lower;

            // The scenarios compare this snapshot of filled volume against live feedback to detect
            // fills that arrived while they worked.
            im.FilledVolume = _smartTwapFeedback.FilledVolume;
            im.FilledVolumeAbs = Math.Abs(im.FilledVolume);

            return im;
        }

        /// <summary>
        /// Clamps the sampled lines so that target ≤ |cap|, lower ≤ target, and target ≤ upper ≤
        /// |cap|. For example, with a cap of 9.8, a sampled target of 9.9 becomes 9.8, a lower of
        /// 9.85 becomes 9.8, and an upper of 10.2 becomes 9.8.
        /// </summary>
        private async static Task<AdjustedDeviationLines> GetAdjustedDeviationLines(decimal totalOrderQuantityToPreventUndertrading, int secondsSinceStart, bool logVerboselyForDebugging, VolumeModel upperBoundaryVolumeModel, VolumeModel targetVolumeModel, VolumeModel lowerBoundaryVolumeModel, Func<string, Task>? logCallback)
        {
            decimal upper = upperBoundaryVolumeModel.GetRoundedVolume(secondsSinceStart);
            decimal target = targetVolumeModel.GetRoundedVolume(secondsSinceStart);
            decimal lower = lowerBoundaryVolumeModel.GetRoundedVolume(secondsSinceStart);

            if (target > Math.Abs(totalOrderQuantityToPreventUndertrading))
            {
                target = Math.Abs(totalOrderQuantityToPreventUndertrading);
                if (logVerboselyForDebugging && logCallback != null)
                {
                    await logCallback.Invoke("Algo had to adjust TargetVolumeLine so that TargetVolumeLine <= TotalOrderQuantityToPreventUndertrading. TargetVolumeLine is now " + target);
                }
            }
            // The lower line is clamped only against the target after the target's own cap, so it
            // can never exceed the target.
            if (lower > target)
            {
                lower = target;
                if (logVerboselyForDebugging && logCallback != null)
                {
                    await logCallback.Invoke("Algo had to adjust LowerDeviationLine so that LowerDeviationLine <= TargetVolumeLine. LowerDeviationLine is now " + lower);
                }
            }

            if (upper > Math.Abs(totalOrderQuantityToPreventUndertrading))
            {
                upper = Math.Abs(totalOrderQuantityToPreventUndertrading);
                if (logVerboselyForDebugging && logCallback != null)
                {
                    await logCallback.Invoke("Algo had to adjust UppderDeviationLine so that UppderDeviationLine <= TotalOrderQuantityToPreventUndertrading. UpperDeviationLine is now " + upper);
                }
            }
            // This runs after the upper cap. Because the target is already at or below the cap,
            // raising the upper line to the target cannot push it past the cap.
            if (upper < target)
            {
                upper = target;
                if (logVerboselyForDebugging && logCallback != null)
                {
                    await logCallback.Invoke("Algo had to adjust UppderDeviationLine so that UppderDeviationLine >= TargetVolumeLine. UpperDeviationLine is now " + upper);
                }
            }

            return new AdjustedDeviationLines() { Lower = lower, Target = target, Upper = upper };
        }

        /// <summary>
        /// Returns a step-rounded value in the half-open range (lower, upper]. NextDouble is in
        /// [0,1), so upper minus a fraction of the range never reaches lower. For example, with 200
        /// and 300 and a draw of 0.25, the value is 275.
        /// </summary>
        private decimal GetRandomOrderSizeBetween(decimal exclusiveLowerBound, decimal inclusiveUpperBound)
        {
            //Exchanges like Kraken do things like: 2455.3988030292892976679350 which is too many decimal places to be accepted when placing an order. Rounding to quantityStepSize first should fix it.
            if (exclusiveLowerBound == inclusiveUpperBound)
            {
                // Equal bounds return that value directly, without a random draw or rounding.
                return inclusiveUpperBound;
            }
            decimal random = inclusiveUpperBound - ((decimal)_random.NextDouble() * (inclusiveUpperBound - exclusiveLowerBound));
            decimal randomRounded = InstrumentHelper.RoundQuantityStepSizeUp(_algoParams.AccountInstrument, random);

            //'Rounded up' could have gone over the number, which could wipe out a whole order if there is floor rounding happening elsewhere. We should adjust it down...
            if (randomRounded > inclusiveUpperBound)
            {
                // Returning the upper bound here may leave a value off the step. GetCorrectSide
                // rounds it again before an order is built.
                return inclusiveUpperBound;
            }
            return randomRounded;
        }

        /// <summary>
        /// Returns the best bid for buys, rounded down to the price step, or the best offer for
        /// sells, rounded up, and then applies ApplyPriceCap. A missing quote falls back to 0.
        /// </summary>
        private decimal GetOrder1Price()
        {
            var bbo = _orderbookSnapshot.GetBBO();
            decimal priceBasedOnSide;
            if (_algoParams.BuySell == BuySell.Buy)
            {
                priceBasedOnSide = InstrumentHelper.RoundPriceStepSizeDown(_algoParams.AccountInstrument, bbo?.Bid ?? 0);
            }
            else
            {
                priceBasedOnSide = InstrumentHelper.RoundPriceStepSizeUp(_algoParams.AccountInstrument, bbo?.Offer ?? 0);
            }

            return ApplyPriceCap(priceBasedOnSide);
        }

        /// <summary>
        /// Sits 0.05% behind the best price. For example, a bid of 100 gives 99.95, rounded down,
        /// and an offer of 100 gives 100.05, rounded up.
        /// </summary>
        private decimal GetOrder2Price()
        {
            decimal bestPriceProximity = 0.0005m;
            var bbo = _orderbookSnapshot.GetBBO();
            decimal nearBestPrice;
            if (_algoParams.BuySell == BuySell.Buy)
            {
                nearBestPrice = InstrumentHelper.RoundPriceStepSizeDown(_algoParams.AccountInstrument, (bbo?.Bid ?? 0) * (1 - bestPriceProximity));
            }
            else
            {
                nearBestPrice = InstrumentHelper.RoundPriceStepSizeUp(_algoParams.AccountInstrument, (bbo?.Offer ?? 0) * (1 + bestPriceProximity));
            }

            return ApplyPriceCap(nearBestPrice);
        }

        /// <summary>
        /// Deliberately sets a price far through the book, at twice the offer for buys or 1% of the
        /// bid for sells. ApplyPriceCap then pulls it back to the slippage or limit bound. For
        /// example, a buy with an offer of 100 and slippage of 0.01 goes from 200 to 101.
        /// </summary>
        private decimal GetCappedPriceForImmediateOrders()
        {
            decimal veryUncompetitivePrice;
            var bbo = _orderbookSnapshot.GetBBO();
            if (_algoParams.BuySell == BuySell.Buy)
            {
                veryUncompetitivePrice = (bbo?.Offer ?? 0) * 2;
                veryUncompetitivePrice = InstrumentHelper.RoundPriceStepSizeDown(_algoParams.AccountInstrument, veryUncompetitivePrice);
            }
            else
            {
                veryUncompetitivePrice = (bbo?.Bid ?? 0) * (1m / 100); //i.e. 1%
                veryUncompetitivePrice = InstrumentHelper.RoundPriceStepSizeUp(_algoParams.AccountInstrument, veryUncompetitivePrice);
            }

            return ApplyPriceCap(veryUncompetitivePrice);
        }


        /// <summary>
        /// Price should already be rounded to the right amount. The output will be again.
        /// </summary>
        /// <param name="uncappedPrice"></param>
        /// <returns></returns>
        private decimal ApplyPriceCap(decimal uncappedPrice)
        {
            // The two caps only make the price more passive. The final rounding then rounds down
            // for buys and up for sells.
            decimal result = uncappedPrice;

            //Grab the highest or lowest comparison to the users wanted max slippage, and the previous value
            //This correctly calculates MaxSlippage when the market is locked (first tick of an order placement)
            if (_algoParams.MaxSlippage.HasValue)
            {
                var bbo = _orderbookSnapshot.GetBBO();

                if (_algoParams.BuySell == BuySell.Buy)
                {
                    // A buy's price can never exceed the best offer times (1 + slippage). For
                    // example, an offer of 100 with slippage of 0.02 caps it at 102.
                    result = Min(result, (bbo?.Offer ?? 0) * (1 + _algoParams.MaxSlippage.Value));
                }
                else
                {
                    // A sell's price can never go below the best bid times (1 - slippage).
                    result = Max(result, (bbo?.Bid ?? 0) * (1 - _algoParams.MaxSlippage.Value));
                }
            }

            if (_algoParams.LimitPrice.HasValue)
            {
                if (_algoParams.BuySell == BuySell.Buy)
                {
                    // The limit price applies after slippage, so the stricter of the two bounds
                    // wins.
                    result = Min(result, _algoParams.LimitPrice.Value);
                }
                else
                {
                    result = Max(result, _algoParams.LimitPrice.Value);
                }
            }

            // Rounding down for buys and up for sells keeps a capped price from crossing past the
            // cap because of the price step.
            if (_algoParams.BuySell == BuySell.Buy)
            {
                result = InstrumentHelper.RoundPriceStepSizeDown(_algoParams.AccountInstrument, result);
            }
            else
            {
                result = InstrumentHelper.RoundPriceStepSizeUp(_algoParams.AccountInstrument, result);
            }

            return result;
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Refuses to dispose while the algo is Running. The warning is logged on a background task
        /// whose exceptions are swallowed, because Dispose cannot await it. Any other state hands
        /// disposal to the base class.
        /// </summary>
        public override void Dispose()
        {
            //Check if we can dispose
            var expectedState = AlgorithmState.Running;
            if (_algoInfoBase.State == expectedState)
            {
                _ = Task.Run(async () =>
                {
                    try
                    {
                        await AddWarningLogEntryAndNotify("Cannot Dispose of " + _algoInfoBase.AlgoName + " Algo when it is in a '" + expectedState + "' state. Please stop it or wait for completion, then try again.", false);
                    }
                    catch (Exception)
                    {
                    }
                    return;
                });
                return;
            }

            //Let base do the rest.
            base.Dispose();
        }
        #endregion
    }

}
