/*
 * Drives an execution algo that runs on a server while keeping a local mirror of its state. Create
 * connects the private socket, adjusts the order quantity, asks the server to create the algo, and
 * registers this instance under the guid the server returns. Start and Stop call the server and
 * change the local state only after the server answers. Once registered, the socket pushes
 * feedback, info, logs, orders and placement feedback into the explicit pipeline handlers, which
 * store the latest DTOs and queue notifications. The getters and persistence prefer those pushed
 * DTOs over the base class's local objects. Calls are expected in the order Create, Start, Stop,
 * and each one first checks the current state.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Algos.Execution.Models;
using MITEVEX.Engine.Exchanges.ClientSide;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System.Text.Json;

namespace MITEVEX.Engine.Algos.Execution.ClientSide
{
    /// <summary>
    /// TParams must be the runtime type of the params passed to Create, because Create casts to it.
    /// TFeedback must match what the socket pushes, or GetFeedback's cast fails.
    /// </summary>
    public class ClientSideAlgo<TParams, TFeedback, TExpectations> : SessionAlgoBase<TParams, TFeedback, TExpectations>, IClientSideAlgoPipeline<ExecutionAlgoFeedbackDTO> where TParams : ExecutionAlgoParameters where TFeedback : ExecutionAlgoFeedbackDTO where TExpectations : AlgoExpectations
    {
        /// <summary>
        /// Create connects this socket and registers the instance on it, and every channel
        /// subscribe or unsubscribe goes through it.
        /// </summary>
        protected readonly ClientSideAlgoBosSocket _clientSidePrivateSocket;
        /// <summary>
        /// HTTP client used for the server-side create, start, stop and log-upload calls.
        /// </summary>
        protected readonly NewDelhiHttpRequestor _newDelhiHttpRequestor;
        /// <summary>
        /// Newest feedback pushed by the socket. It stays null until the first push, and until then
        /// GetFeedbackBase falls back to the base object.
        /// </summary>
        protected ExecutionAlgoFeedbackDTO _feedbackDTO;
        /// <summary>
        /// Newest info pushed by the socket. It stays null until the first push, and
        /// IsInTerminalState reads it.
        /// </summary>
        protected AlgoInfoDTO _infoDTO;
        /// <summary>
        /// Becomes true after a subscribe round completes and false after an unsubscribe round, so
        /// a terminal info push unsubscribes only while the channels are subscribed.
        /// </summary>
        private bool _subscribed;
        /// <summary>
        /// Constructor for a fresh algo. The name is written onto the base's info object after the
        /// base constructor has run.
        /// </summary>
        public ClientSideAlgo(ILogger logger, IClock clock,
                              ExecutionAlgoName name,
                              AlgosServicePackage algosServicePackage,
                              ClientSideAlgoBosSocket clientSideAlgoBosSocket,
                              NewDelhiHttpRequestor newDelhiHttpRequestor,
                              ExecutionAlgoManager executionAlgoManager,
                              ExecutionAlgoHelper executionAlgoHelper) : base(logger, clock, algosServicePackage, executionAlgoManager, executionAlgoHelper)
        {
            _algoInfoBase.AlgoName = name;
            _clientSidePrivateSocket = clientSideAlgoBosSocket;
            _newDelhiHttpRequestor = newDelhiHttpRequestor;
        }

        /// <summary>
        /// Constructor that hands the serialised string to the base constructor. The name is
        /// written afterwards, so it replaces any name already on the info object.
        /// </summary>
        public ClientSideAlgo(ILogger logger,
                              IClock clock,
                              string serialisedAlgo,
                              ExecutionAlgoName name,
                              AlgosServicePackage algosServicePackage,
                              ClientSideAlgoBosSocket clientSideAlgoBosSocket,
                              NewDelhiHttpRequestor newDelhiHttpRequestor,
                              ExecutionAlgoManager executionAlgoManager,
                              ExecutionAlgoHelper executionAlgoHelper) :
                              base(logger, clock, serialisedAlgo, algosServicePackage, executionAlgoManager, executionAlgoHelper)
        {
            _algoInfoBase.AlgoName = name;
            _clientSidePrivateSocket = clientSideAlgoBosSocket;
            _newDelhiHttpRequestor = newDelhiHttpRequestor;
        }

        /// <summary>
        /// Returns the server's creation feedback on success. Any exception, such as a failed
        /// socket connect, a wrong TParams cast or an unparsable guid, is handled and returned as
        /// failure feedback instead of being thrown.
        /// </summary>
        public async override Task<AlgoCreationFeedback> Create(ExecutionAlgoParameters prms, OrderCreationSource creationSource)
        {
            try
            {
                await _clientSidePrivateSocket.Connect();
                // Setup runs before the guard below, so a repeated call still invokes it before
                // the guard rejects any state other than None.
                SetupAlgoInfoOnCreation(prms, _algoInfoBase.AlgoName, _clock.UTCNow, creationSource);
                if (_algoInfoBase.State != AlgorithmState.None)
                {
                    var warning = $"Cannot create {_algoInfoBase.AlgoName} Algo more than once.";
                    await AddWarningLogEntryAndNotify(warning, false);
                    return new AlgoCreationFeedback(new Exception(warning));
                }
                // This cast throws InvalidCastException when prms is not a TParams, which sends
                // control to the catch. It keeps the same reference, so changes made through
                // _algoParams also reach the prms sent to CreateAlgo.
                _algoParams = (TParams)prms;
                CreateAlgoEventLogger();
                // Quantity is adjusted only when the instrument defines a step size. Buys go
                // through the round-down helper and sells through the round-up helper, and the
                // result is written back onto the params object.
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

                await SetUserCurrencyTotalOrderAmountAtCreation();
                // State becomes Created before the server call. If CreateAlgo or the Guid parse
                // throws, the catch sets it to Error and returns failure feedback.
                _algoInfoBase.State = AlgorithmState.Ready;
                var creationFeedback = await _newDelhiHttpRequestor.CreateAlgo(prms, _algoInfoBase.AlgoName);
                var algoGuid = new Guid(creationFeedback.Guid);
                _algoInfoBase.AlgoGuid = algoGuid;
                _algoFeedbackBase.AlgoGuid = algoGuid;

                // Registration waits until the guid is assigned. The socket pipeline is keyed by
                // the guid's string form, which is the same string SubscribeToAPIChannels
                // subscribes with.
                await _executionAlgoManager.AddAlgo(this);
                _clientSidePrivateSocket.RegisterClientSidePipeLine(algoGuid.ToString(), this);
                await AddLogEntryAndNotify(_algoInfoBase);
                await AddLogEntryAndNotify(_algoFeedbackBase, true, false);

                return creationFeedback;
            }
            catch (Exception ex)
            {
                await HandleExceptionInMainCodePath(ex);
                await AlgoSpecificExceptionHandling(ex);
                return new AlgoCreationFeedback(ex);
            }
        }

        /// <summary>
        /// Proceeds only from Ready, the state Create sets. In any other state it warns and
        /// returns.
        /// </summary>
        public async override Task Start()
        {
            try
            {
                var requiredState = AlgorithmState.Ready;
                if (_algoInfoBase.State != requiredState)
                {
                    await AddWarningLogEntryAndNotify($"{_algoInfoBase.AlgoName} Algo was not in a '{requiredState}' state - can only start an algo when its state is '{requiredState}'.", false);
                    return;
                }
                // Subscribes to online-status changes before the server call. It also seeds the
                // feedback with the last checked status so that field is filled before any change
                // event.
                _algosServicePackage.OnlineMonitor.SubscribeToOnlineStatusChanged(SWSubscribeType.Subscribe, OnlineMonitor_OnlineStatusChanged);
                _algoFeedbackBase.OnlineStatus = _algosServicePackage.OnlineMonitor.StatusAtLastCheck;

                // Throws when the account or exchange is missing. The throw skips the server start
                // and the channel subscription, and the catch handles it.
                RaiseExceptionIfAccountOrSWExchangeIsNull(out _swExchange);
                var startedOK = await _newDelhiHttpRequestor.StartAlgo(GetAlgoGuid());
                // If the server start fails, the state becomes Error, but the channels below are
                // still subscribed and the info is still logged.
                if (startedOK)
                {
                    _algoInfoBase.State = AlgorithmState.Running;
                    _algoInfoBase.StartedUTC = _clock.UTCNow;
                }
                else
                {
                    _algoInfoBase.State = AlgorithmState.Error;
                    await AddWarningLogEntryAndNotify($"Could not start algo on server side", false);
                }

                await SubscribeToAPIChannels(SWSubscribeType.Subscribe);
                await AddLogEntryAndNotify(_algoInfoBase);
            }
            catch (Exception ex)
            {
                await HandleExceptionInMainCodePath(ex);
                await AlgoSpecificExceptionHandling(ex);
            }
        }

        /// <summary>
        /// Proceeds only from Running. If the server refuses, the state stays Running and no end
        /// time is set. Open orders are still cancelled and the public and online-monitor
        /// subscriptions are still stopped. The socket channels stay open until a terminal info
        /// push unsubscribes them.
        /// </summary>
        public async override Task Stop(AlgorithmStopReason stopReason)
        {
            try
            {
                var requiredState = AlgorithmState.Running;
                if (_algoInfoBase.State != requiredState)
                {
                    await AddWarningLogEntryAndNotify($"{_algoInfoBase.AlgoName} Algo was not in a '{requiredState}' state - can only stop an algo when its state is '{requiredState}'.", false);
                    return;
                }

                var stoppedOK = await _newDelhiHttpRequestor.StopAlgo(GetAlgoGuid());
                if (stoppedOK)
                {
                    _algoInfoBase.State = AlgorithmState.Stopped;
                    _algoInfoBase.EndedUTC = _clock.UTCNow;
                    await AddLogEntryAndNotify(stopReason);
                }
                else
                {
                    await AddWarningLogEntryAndNotify($"Could not stop algo on server side", false);
                }

                await AddLogEntryAndNotify(_algoInfoBase);
                await CancelAllOpenOrdersInternal();
                StopPublicAndOnlineMonitorSubscriptions(false);
            }
            catch (Exception ex)
            {
                await HandleExceptionInMainCodePath(ex);
                await AlgoSpecificExceptionHandling(ex);
            }
        }

        /// <summary>
        /// A null explanation is replaced by an empty string before the upload. Failures come back
        /// as feedback carrying the exception message.
        /// </summary>
        public async override Task<SendAlgoLogsFeedback> SendAlgoLogs(string userExplanation = null)
        {
            try
            {
                return await _newDelhiHttpRequestor.SendAlgoLogs(GetAlgoGuid(), userExplanation ?? "");
            }
            catch (Exception ex)
            {
                await HandleExceptionInMainCodePath(ex);
                await AlgoSpecificExceptionHandling(ex);
                return new SendAlgoLogsFeedback(ex.Message);
            }
        }

        /// <summary>
        /// Subscribes or unsubscribes the algo channels listed below for this guid, one after
        /// another.
        /// </summary>
        private async Task SubscribeToAPIChannels(SWSubscribeType subscribe)
        {
            // The 5-second wait keeps the channels open for that long, so pushes sent right after
            // the terminal info still reach the handlers.
            if (subscribe == SWSubscribeType.UnSubscribe)
                await Task.Delay(5000);
            var guid = GetAlgoGuid().ToString();
            await _clientSidePrivateSocket.SubscribeToChannel(subscribe, guid, SWChannel.AlgoOrderPlacementFeedback);
            await _clientSidePrivateSocket.SubscribeToChannel(subscribe, guid, SWChannel.AlgoOrders);
            await _clientSidePrivateSocket.SubscribeToChannel(subscribe, guid, SWChannel.AlgoOrders);
            await _clientSidePrivateSocket.SubscribeToChannel(subscribe, guid, SWChannel.AlgoInfo);
            await _clientSidePrivateSocket.SubscribeToChannel(subscribe, guid, SWChannel.AlgoFeedback);
            // Set only after all awaits have finished. If one of them throws, the flag keeps its
            // previous value.
            _subscribed = subscribe == SWSubscribeType.Subscribe;
        }

        /// <summary>
        /// Makes the push the current feedback, appends it to the snapshots that persistence saves,
        /// and then queues it for notification.
        /// </summary>
        async Task IClientSideAlgoPipeline<ExecutionAlgoFeedbackDTO>.HandleAlgoFeedback(ExecutionAlgoFeedbackDTO af)
        {
            _feedbackDTO = af;
            _feedbackSnapshots.Add(af);
            await _feedbackNotificationBuffer.Enqueue(af);
        }

        /// <summary>
        /// The info is stored before the terminal check because IsInTerminalState reads _infoDTO. A
        /// terminal state while subscribed triggers the delayed unsubscribe, which this handler
        /// awaits.
        /// </summary>
        async Task IClientSideAlgoPipeline<ExecutionAlgoFeedbackDTO>.HandleAlgoInfo(AlgoInfoDTO info)
        {
            _infoDTO = info;
            await _infoNotificationBuffer.Enqueue(info);
            if (IsInTerminalState() && _subscribed)
                await SubscribeToAPIChannels(SWSubscribeType.UnSubscribe);
        }

        async Task IClientSideAlgoPipeline<ExecutionAlgoFeedbackDTO>.HandleAlgoLogs(AlgoLogEntryDTO logs)
        {
            await _logNotificationBuffer.Enqueue(logs);
        }

        /// <summary>
        /// Placement feedback entries are processed one at a time, in the order they were received.
        /// </summary>
        async Task IClientSideAlgoPipeline<ExecutionAlgoFeedbackDTO>.HandleAlgoOrderPlacementFeedback(AlgoOrderPlacementFeedback bopf)
        {
            foreach (var opf in bopf.TradeFeedback)
            {
                await ProcessOrderPlacementFeedback(opf);
            }
        }

        /// <summary>
        /// Upserts each order by ClientOrderId, so a later entry with the same id, in this batch or
        /// a later one, replaces the earlier one. The whole batch is then queued as a single delta.
        /// </summary>
        async Task IClientSideAlgoPipeline<ExecutionAlgoFeedbackDTO>.HandleAlgoOrders(AlgoOrders bo)
        {
            foreach (var o in bo.Orders)
            {
                _orders[o.ClientOrderId] = o;
            }
            await _orderDeltaNotificationBuffer.Enqueue(bo);
        }

        public override ExecutionAlgoFeedbackDTO GetFeedbackBase() => _feedbackDTO ?? base.GetFeedbackBase();

        /// <summary>
        /// Throws InvalidCastException when the stored feedback is not a TFeedback.
        /// </summary>
        public override TFeedback GetFeedback() => (TFeedback)GetFeedbackBase();

        public override AlgoInfoDTO GetAlgoInfo() => _infoDTO ?? base.GetAlgoInfo();

        /// <summary>
        /// Built from the getters, so the pushed server DTOs are saved when present and the local
        /// base objects otherwise.
        /// </summary>
        public override string GetSerialisedAlgoToPersist()
        {
            var algoToPersist = new CachedClientSideAlgo<TParams, TFeedback, TExpectations>()
            {
                AlgoInfo = GetAlgoInfo(),
                AlgoParams = GetParams(),
                AlgoFeedback = GetFeedback(),
                RecentAlgoLogs = GetRecentAlgoLogs(),
                AlgoExpectationsBase = GetAlgoExpectations(),
                AlgoFeedbackSnapshots = GetFeedbackSnapshots()
            };
            var serialisedAlgo = SWSerializer.Serialize(algoToPersist);
            return serialisedAlgo;
        }

        /// <summary>
        /// Rebuilds the base state from persisted data. A null result or missing info throws before
        /// any field is touched. A failure while assigning, such as AddRange on a null snapshot
        /// list, is logged as a warning and rethrown with its stack intact. Loaded snapshots are
        /// appended to any already present.
        /// </summary>
        protected override void ConstructAlgoFromSerialisedFileContents(string serialisedAlgo)
        {
            var algoToConstruct = SWSerializer.Deserialize<PersistedSessionAlgo<TParams, TFeedback, TExpectations>>(serialisedAlgo);
            if (algoToConstruct == null || algoToConstruct.AlgoInfo == null)
                throw new Exception($"Failed to deserialize {GetType().Name} algo.");


            try
            {
                _algoInfoBase = new InternalAlgoInfo(_clock, algoToConstruct.AlgoInfo.AlgoGuid, algoToConstruct.AlgoInfo);
                _algoParams = algoToConstruct.AlgoParams;
                _algoFeedbackBase = new InternalExecutionAlgoFeedback(_clock, algoToConstruct.AlgoFeedback);
                _cachedLogs = algoToConstruct.RecentAlgoLogs;
                _algoExpectations = algoToConstruct.AlgoExpectationsBase;
                _feedbackSnapshots.AddRange(algoToConstruct.AlgoFeedbackSnapshots);
                _wasLoadedFromCache = true;
            }
            catch (Exception)
            {
                _logger.Warn($"Failed to construct {GetType().Name} algo from serialised file contents.");
                throw;
            }
        }

        /// <summary>
        /// Needs a prior info push; otherwise _infoDTO is null and reading its State throws
        /// NullReferenceException.
        /// </summary>
        protected virtual bool IsInTerminalState() => _terminalStates.Contains(_infoDTO.State);

        /// <summary>
        /// Fixed 5-second interval, including the first request.
        /// </summary>
        protected override long GetNextTimerMillisecondInterval(bool firstRequest = false) => 5000;
    }

    /// <summary>
    /// Settable property bag that GetSerialisedAlgoToPersist fills from the getters and then
    /// serialises.
    /// </summary>
    public class CachedClientSideAlgo<TParams, TFeedback, TExpectations>
    {
        public AlgoInfoDTO AlgoInfo { get; set; }

        public TParams AlgoParams { get; set; }

        public TFeedback AlgoFeedback { get; set; }

        public List<AlgoLogEntryDTO> RecentAlgoLogs { get; set; }

        public TExpectations AlgoExpectationsBase { get; set; }

        /// <summary>
        /// Filled from GetFeedbackSnapshots, which holds each feedback push in order of arrival.
        /// </summary>
        public List<TFeedback> AlgoFeedbackSnapshots { get; set; }
    }
}
