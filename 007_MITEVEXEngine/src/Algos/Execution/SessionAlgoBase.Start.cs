using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Models.DTO.Algo;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Utilities;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace MITEVEX.Engine.Algos.Execution
{
    public abstract partial class SessionAlgoBase<TParams, TFeedback, TExpectations> : ISessionAlgo, IDisposable where TParams: ExecutionAlgoParameters where TFeedback : ExecutionAlgoFeedbackDTO where TExpectations : AlgoExpectations
    {
        public virtual async Task Start()
        {
            try
            {
                // Only a NotStarted algo may start, so a second call just logs a warning and
                // returns without subscribing to anything twice.
                if (_algoInfoBase.State != AlgorithmState.Ready)
                {
                    await AddWarningLogEntryAndNotify($"{_algoInfoBase.AlgoName} Algo was not in a '{AlgorithmState.Ready}' state - can only start an algo when its state is '{AlgorithmState.Ready}'.", false);
                    return;
                }

                // Subscribing before reading StatusAtLastCheck means a status change that lands
                // between the two steps is still delivered to the handler.
                _algosServicePackage.OnlineMonitor.SubscribeToOnlineStatusChanged(SWSubscribeType.Subscribe, OnlineMonitor_OnlineStatusChanged);
                _algoFeedbackBase.OnlineStatus = _algosServicePackage.OnlineMonitor.StatusAtLastCheck;  //set for the first time here.

                RaiseExceptionIfAccountOrSWExchangeIsNull(out _swExchange);

                //we do not raise exceptions if any of the following events already exist - since we should not close down an account because of subscriptions when multiple algos are running...
                RaiseExceptionIfAccountInstrumentIsInDifferentPositionMode(_swExchange);

                //if this algo depends on streams from an Algos Account, well this algo's Account must already be running for them to be there, if this Algo and the Account use the same instrument.
                //in the OnlyHistoric case, this subscription may not actually connect with the stream, instead it may return contents one-by-one from the logs dictionary until the populated flag for this subscription becomes false.
                await _swExchange.SubscribeToOrderDeltas(SWSubscribeType.Subscribe, OnOrders);
                await _swExchange.SubscribeToFillDeltas(SWSubscribeType.Subscribe, OnFills);
                await _swExchange.SubscribeToPositionsDeltas(SWSubscribeType.Subscribe, OnPositions);

                // Order-book updates arrive through this subscription object, which reaches
                // OnOrderBook with quantities in the instrument's default quantity currency type.
                var tmpOrderBookSubscriptionPlaceholder = new SWOrderBookSubscription(OnOrderBook, _algoParams.AccountInstrument, (OrderbookQuantityCurrencyType)_algoParams.AccountInstrument.DefaultQuantityCurrencyType);

                await _swExchange.SubscribeToReconFeedback(SWSubscribeType.Subscribe, OnReconFeedback);
                await _swExchange.Bob.SubscribeToSWFullOrderBook(SWSubscribeType.Subscribe, _algoParams.AccountInstrument.SymbolSW, tmpOrderBookSubscriptionPlaceholder);
                await _swExchange.Bob.SubscribeToSWTrades(SWSubscribeType.Subscribe, _algoInfoBase.SymbolSW, OnTrades);
                await _swExchange.Bob.SubscribeToBobInfo(SWSubscribeType.Subscribe, OnBobInfo);

                // Every feed is subscribed before the algo-specific startup work runs and before
                // the state becomes Started.
                await AlgoSpecificStartupWork();

                // State and start time are set before the timers are armed, so the first timer
                // callback sees a Started algo.
                _algoInfoBase.State = AlgorithmState.Running;
                _algoInfoBase.StartedUTC = _clock.UTCNow;
                // Both timers are one-shot (period Timeout.Infinite). Each fires once unless its
                // callback re-arms it with Change.
                _timer.Change(GetNextTimerMillisecondInterval(), Timeout.Infinite);
                _dataCaptureAndFeedbackTimer.Change(GetDataCaptureAndFeedbackTimerIntervalMilliseconds(), Timeout.Infinite);
                await AddLogEntryAndNotify(_algoInfoBase);

                CheckComputerSleepSettingsAtAlgoStart();  //only does anything if this algo uses the PC (i.e. LocalAlgosService)
            }
            catch (Exception ex)
            {
                // The shared handling runs first, then the algo's own. A throw anywhere above
                // leaves the state as it was.
                await HandleExceptionInMainCodePath(ex);
                await AlgoSpecificExceptionHandling(ex);
            }
        }

        protected async Task StopReduceOnlyAlgoIfNecessary()
        {
            // This guard skips non-reduce-only algos and keeps an already stopped algo from being
            // stopped again.
            if (!IsReduceOnlyAlgo() || _algoInfoBase.State == AlgorithmState.Stopped)
                return;

            var relevantPositions = _swExchange?.GetPositionsInternal()?
                .Where(p => p.SymbolSW == _algoParams.AccountInstrument.SymbolSW && p.PositionSide == GetReduceOnlyPositionSide()).ToList();

            // A null exchange or position list counts as no position, so the algo stops below as
            // complete.
            if(relevantPositions is null)
                relevantPositions = new List<SWPosition>();

            if (relevantPositions.Count == 0)
            {
                // no position in the instrument - reduce-only algo has nothing to do.
                await AddInfoLogEntryAndNotify($"Reduce-only algo is stopping as there is no position in the selected instrument.");
                await Stop(AlgorithmStopReason.NoPositionForReduceOnly);
            }

            // More than one match means positions on several sides in this instrument, which a
            // reduce-only algo cannot settle.
            if (relevantPositions.Count > 1)
            {
                // various positionSides in the instrument.
                await Stop(AlgorithmStopReason.ReduceOnlyMultiplePositions);
            }

            var relevantPosition = relevantPositions.FirstOrDefault();

            if (relevantPosition is not null && DetermineWhetherReduceOnlyAlgoIsCompleted(relevantPosition))
            {
                //position is closed - reduce-only algo is done
                await AddInfoLogEntryAndNotify($"Reduce-only algo is stopping as there is no longer a position in the selected instrument.");
                await Stop(AlgorithmStopReason.NoPositionForReduceOnly);
            }
        }
    }

    public class SmartTWAPInternalModel
    {
        [DisplayName("DateTimeUTC")]
        [Description("DateTimeUTC")]
        public DateTime DateTimeUTC { get; set; }

        [DisplayName("Seconds since start")]
        [Description("Seconds since start")]
        public int SecondsSinceStart { get; set; }

        [DisplayName("UpperDeviationLine Absolute Value")]
        [Description("UpperDeviationLine Absolute Value")]
        public decimal UpperDeviationLine { get; set; }

        [DisplayName("TargetVolumeLine Absolute Value")]
        [Description("TargetVolumeLine Absolute Value")]
        public decimal TargetVolumeLine { get; set; }

        [DisplayName("LowerDeviationLine Absolute Value")]
        [Description("LowerDeviationLine Absolute Value")]
        public decimal LowerDeviationLine { get; set; }

        [DisplayName("Volume Filled Absolute Value")]
        [Description("Volume Filled Absolute Value")]
        public decimal FilledVolumeAbs { get; set; }


        [DisplayName("Volume Filled")]
        [Description("Volume Filled")]
        public decimal FilledVolume { get; set; }

        /// <summary>
        /// Serialized through SWSerializer, so a logged row holds every property.
        /// </summary>
        public override string ToString() => SWSerializer.Serialize(this);
    }
}
