/*
 * Starts an execution algo as an automation action and tracks each algo's state, keyed by the
 * algo's guid. Initialize instantiates a session algo for the configured name and account, and
 * makes a serialization round-trip copy of the algo parameters. It fills in the account and
 * instrument on that copy and then marks the worker ready. RunAction_Internal refuses to run if
 * duplicate prevention is on and a recorded algo is still Running. It then checks initialization
 * and billing, creates and starts the algo, and subscribes OnAlgoInfo, which keeps the recorded
 * state current until the algo completes. After a successful create, exchange load events stop
 * recomputing readiness until the next Initialize.
 */
using MITEVEX.Engine.Logging;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Actions;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Automations.Actions
{
    public class StartAlgoActionWorker : BaseActionWorker
    {
        /// <summary>
        /// When true, RunAction_Internal refuses to start while any recorded result still reports
        /// AlgorithmState.Running.
        /// </summary>
        private static readonly bool _preventDuplicateRunningAlgos;

        public StartAlgoActionModel StartAlgoActionModel { get; init; }


        /// <summary>
        /// Set after a successful create and cleared by Initialize; while it is true,
        /// Instance_OnSwExchangeLoadChanged does nothing.
        /// </summary>
        private bool _hasStartedAlgoSinceInitialization = false;
        /// <summary>
        /// Replaced by each Initialize. Create and Start run on this instance, and its AlgoGuid is
        /// the key under which results are stored.
        /// </summary>
        private ISessionAlgo? _lastInitializedSessionAlgo;
        /// <summary>
        /// The copy built by Initialize; it is assigned only after every Initialize step has
        /// succeeded.
        /// </summary>
        private ExecutionAlgoParameters? _algoParameters;

        public StartAlgoActionWorker(IFilePerProcessLogger<AutomationLogItemBase> logger,
            StartAlgoActionModel model,
            ServicePackages.AutomationServicePackage automationServicePackage) : base(logger, model, automationServicePackage)
        {
            StartAlgoActionModel = model;

            AutomationServicePackage.SubWay.SubscribeToSWExchangeLoadProgress(MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe, Instance_OnSwExchangeLoadChanged);
        }

        /// <summary>
        /// Only while no algo has been started since the last Initialize does it recompute
        /// readiness and raise the change event; exceptions are logged rather than rethrown.
        /// </summary>
        private async Task Instance_OnSwExchangeLoadChanged(MITEVEX.Models.DTO.Private.SWExchangeLoadProgressDTO e)
        {
            try
            {
                if (!_hasStartedAlgoSinceInitialization)
                {
                    UpdateIsReadyToRunAction();
                    RaiseOnReadyStateChanged();
                }
            }
            catch (Exception ex)
            {
                await AutomationServicePackage.Logger.Error(ex, "Instance_OnSwExchangeLoadChanged");
            }
        }

        protected override async Task<bool> RunAction_Internal(MITEVEX.Models.EngineModels.Automations.AutomationModel model)
        {
            try
            {
                #region If preventing duplicate algos
                if (_preventDuplicateRunningAlgos)
                {
                    // Scans every recorded result, not just the latest one, so an algo started by
                    // an earlier run also blocks a new run.
                    if (StartAlgoActionModel.StartAlgoActionResults.Any(x => x.Value.LastKnownState == MITEVEX.Models.EngineModels.Algos.Execution.AlgorithmState.Running))
                    {
                        AddLogEntry("Cannot run algo action if preventDuplicateRunningAlgos is true and algo is still running", AutomationLogLevel.Error);

                        if (_lastInitializedSessionAlgo != null)
                            await AddToSessionAlgoActionResult(_lastInitializedSessionAlgo.GetAlgoInfo().AlgoGuid, new RunActionResult<AlgoCreationFeedback, AlgorithmState>(null, AlgorithmState.Stopped, false));

                        return false;
                    }
                }
                #endregion

                // Both fields must be set, which happens only after Initialize has instantiated
                // the algo and cloned its parameters.
                if (_algoParameters == null || _lastInitializedSessionAlgo == null)
                {
                    AddLogEntry("Must call Initialize before RunAction", AutomationLogLevel.Error);

                    if (_lastInitializedSessionAlgo != null)
                    {
                        await AddToSessionAlgoActionResult(_lastInitializedSessionAlgo.GetAlgoInfo().AlgoGuid, new RunActionResult<AlgoCreationFeedback, AlgorithmState>(null, AlgorithmState.Stopped, false));
                        await EnqueuAllRunActionResult();
                    }

                    return false;
                }


                // Account name and site come straight from the parameters, and the creation source
                // is OR-ed with Automations, the same way as in Create below.
                if (!await AutomationServicePackage.EngineSideBillingPolicy.AllowUserToPlaceOrderFrom(StartAlgoActionModel.Parameters.Account.ExchangeName, StartAlgoActionModel.Parameters.Account.Site, StartAlgoActionModel.Parameters.CreationSource | OrderCreationSource.Automations))
                {
                    AddLogEntry("Automation failed: user has not acknowledged billing policy.", AutomationLogLevel.Error);

                    if (_lastInitializedSessionAlgo != null)
                        await AddToSessionAlgoActionResult(_lastInitializedSessionAlgo.GetAlgoInfo().AlgoGuid, new RunActionResult<AlgoCreationFeedback, AlgorithmState>(null, AlgorithmState.Stopped, false));

                    return false;
                }


                // For example, algo name A, exchange E, side Buy, quantity 5 and symbol S give the
                // text A-E-Buy-5-S.
                string algoDescription = $"{this.StartAlgoActionModel.Parameters.ExecutionAlgoName}-{this.StartAlgoActionModel.Parameters.Account.ExchangeName}-{this.StartAlgoActionModel.Parameters.AlgoParameters.BuySell}-{this.StartAlgoActionModel.Parameters.AlgoParameters.TotalOrderQuantity}-{this.StartAlgoActionModel.Parameters.AlgoParameters.SymbolSW}";


                AddLogEntry($"Creating algo: {algoDescription}", AutomationLogLevel.Verbose);

                var result = await _lastInitializedSessionAlgo.Create(_algoParameters, this.StartAlgoActionModel.Parameters.CreationSource | OrderCreationSource.Automations);

                if (result.Success)
                {
                    // The state recorded here is the one right after create; it is updated again
                    // once Start returns.
                    var actionState = new RunActionResult<AlgoCreationFeedback, AlgorithmState>(result, _lastInitializedSessionAlgo.GetAlgoInfo().State, true);

                    await AddToSessionAlgoActionResult(_lastInitializedSessionAlgo.GetAlgoInfo().AlgoGuid, actionState);

                    // Set before Start is awaited, so load events that arrive while the algo is
                    // starting no longer touch readiness.
                    this._hasStartedAlgoSinceInitialization = true;

                    AddLogEntry($"Starting algo: {algoDescription}", AutomationLogLevel.Info);
                    await _lastInitializedSessionAlgo.Start();

                    actionState.UpdateLastKnownState(_lastInitializedSessionAlgo.GetAlgoInfo().State);
                    await EnqueuAllRunActionResult();


                    // OnAlgoInfo is subscribed only after Start returns, and it removes itself
                    // once the algo reports that it has completed.
                    await _lastInitializedSessionAlgo.SubscribeToInfoNotifications(MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe, OnAlgoInfo);

                    return true;
                }
                else
                {
                    AddLogEntry("Unable to create algo", AutomationLogLevel.Error);

                    var actionState = new RunActionResult<AlgoCreationFeedback, AlgorithmState>(result, AlgorithmState.Stopped, false);

                    // A failed create is still stored under the session algo's guid, with state
                    // Stopped.
                    await AddToSessionAlgoActionResult(_lastInitializedSessionAlgo.GetAlgoInfo().AlgoGuid, actionState);

                    return false;
                }
            }
            catch (Exception ex)
            {
                // If the exception occurs after the started flag has been set, the flag stays true
                // until the next Initialize.
                await AutomationServicePackage.Logger.Error(ex, "RunAction_Internal");
                return false;
            }
        }


        private async Task AddToSessionAlgoActionResult(Guid algoGuid, RunActionResult<AlgoCreationFeedback, AlgorithmState> actionResult)
        {
            // TryAdd keeps the first result stored for a guid. A later result for the same guid is
            // dropped, but the full set is still enqueued.
            StartAlgoActionModel.StartAlgoActionResults.TryAdd(algoGuid, actionResult);
            await EnqueuAllRunActionResult();
        }

        /// <summary>
        /// Ignores guids that have no recorded result. It updates the stored state, re-enqueues all
        /// results, and unsubscribes once the manager reports the session algo as completed.
        /// </summary>
        private async Task OnAlgoInfo(AlgoInfoDTO e)
        {
            if (StartAlgoActionModel.StartAlgoActionResults.TryGetValue(e.AlgoGuid, out var actionResult))
            {
                actionResult.UpdateLastKnownState(e.State);
                await EnqueuAllRunActionResult();

                if (AutomationServicePackage.ExecutionAlgoManager.TryGetSessionAlgo(e.AlgoGuid, out ISessionAlgo? sessionAlgo) && sessionAlgo.Completed())
                {
                   await sessionAlgo.SubscribeToInfoNotifications(MITEVEX.Models.EngineModels.SWSubscribeType.UnSubscribe, OnAlgoInfo);
                }
            }
        }

        public override IEnumerable<ApiKeyDTO> GetNecessaryAccounts()
        {
            var acct = new List<ApiKeyDTO>();

            acct.Add(this.StartAlgoActionModel.Parameters.Account);

            return acct;
        }


        /// <summary>
        /// Each step that fails logs an error and returns, leaving readiness unchanged.
        /// _lastInitializedSessionAlgo is replaced before the later steps, while _algoParameters
        /// changes only after all of them succeed.
        /// </summary>
        public override async Task Initialize()
        {
            AddLogEntry("Initializing action", AutomationLogLevel.Verbose);

            var result = await AutomationServicePackage.ExecutionAlgoManager.ExecutionAlgoHelper.InstantiateSessionAlgo(this.StartAlgoActionModel.Parameters.ExecutionAlgoName, this.StartAlgoActionModel.Parameters.Account.UniqueId);
            if (!result.Item1)
            {
                AddLogEntry($"Unable to Instantiate algo from {this.StartAlgoActionModel.Parameters.ExecutionAlgoName}", AutomationLogLevel.Error);
                return;
            }

            _lastInitializedSessionAlgo = result.Item2;

            AutomationServicePackage.SubWay.SubscribeToSWExchangeLoadProgress(MITEVEX.Models.EngineModels.SWSubscribeType.UnSubscribe, Instance_OnSwExchangeLoadChanged);
            AutomationServicePackage.SubWay.SubscribeToSWExchangeLoadProgress(MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe, Instance_OnSwExchangeLoadChanged);


            AddLogEntry($"Cloning parameters", AutomationLogLevel.Verbose);

            // The round trip gives a separate object of the same runtime type, so setting the
            // account and instrument below leaves the model's own parameters unchanged.
            var serializedParams = Core.Utilities.SWSerializer.Serialize(this.StartAlgoActionModel.Parameters.AlgoParameters);

            object? duplicateParams = Core.Utilities.SWSerializer.Deserialize(serializedParams, this.StartAlgoActionModel.Parameters.AlgoParameters.GetType());

            // Rejects a null result and any type not derived from ExecutionAlgoParameters.
            if(duplicateParams == null || (duplicateParams is ExecutionAlgoParameters) == false)
            {
                AddLogEntry("Could not clone algo parameters", AutomationLogLevel.Error);
                return;
            }

            var clonedParameters = (ExecutionAlgoParameters)duplicateParams;


            AddLogEntry($"Getting instrument {StartAlgoActionModel.Parameters.AlgoParameters.SymbolSW}", AutomationLogLevel.Verbose);


            if(!AutomationServicePackage.SubWay.TryGetSWExchangeInternal(StartAlgoActionModel.Parameters.Account, out var swExchange))
            {
                AddLogEntry("Could not get SWExchange.", AutomationLogLevel.Error);
                return;
            }

            if(!swExchange.TryGetAccountInstrument(StartAlgoActionModel.Parameters.AlgoParameters.SymbolSW, out AccountInstrumentDTO instrument))
            {
                AddLogEntry("Could not get AccountInstrument from SWExchange.", AutomationLogLevel.Error);
                return;
            }


            AddLogEntry("Updating parameters", AutomationLogLevel.Verbose);

            // These two fields are set only on the copy passed to Create.
            clonedParameters.ApiKeyDTO = StartAlgoActionModel.Parameters.Account;
            clonedParameters.AccountInstrument = instrument;

            _algoParameters = clonedParameters;
            this._hasStartedAlgoSinceInitialization = false;
            // Readiness is set last, after the parameters are stored and the started flag is
            // cleared, so listeners see a fully initialized worker.
            this.IsReadyToRunAction = true;

            AddLogEntry("Action initialization complete", AutomationLogLevel.Verbose);
        }


        #region Removing Subscriptions

        public override Task ShutdownWorkerInternal()
        {
            this.IsReadyToRunAction = false;
            AutomationServicePackage.SubWay.SubscribeToSWExchangeLoadProgress(MITEVEX.Models.EngineModels.SWSubscribeType.UnSubscribe, Instance_OnSwExchangeLoadChanged);

            return Task.CompletedTask;
        }

        #endregion


        private bool _isReadyToRunAction = false;

        /// <summary>
        /// Each read calls UpdateIsReadyToRunAction before returning the backing field. The setter
        /// returns early when the value is unchanged, so it raises an event only on a real change.
        /// </summary>
        public override bool IsReadyToRunAction
        {
            get
            {
                UpdateIsReadyToRunAction();

                return _isReadyToRunAction;
            }
            protected set
            {
                if (_isReadyToRunAction == value)
                    return;

                _isReadyToRunAction = value;
                RaiseOnReadyStateChanged();
            }
        }
    }
}
