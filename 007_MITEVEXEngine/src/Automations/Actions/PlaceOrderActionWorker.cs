/*
 * Places one order through the exchange linked to the configured account and records the outcome
 * of each attempt. Initialize looks up that exchange, checks that the order's symbol resolves to
 * an account instrument, and only then marks the worker ready. RunAction_Internal checks the
 * billing policy and tags the stored order as created by automations. It then clears the order's
 * client id and source guid and submits the order. Apart from the exception path, each outcome
 * appends a result to the model and enqueues all results. Exchange load progress events recompute
 * readiness and raise the ready-state change until ShutdownWorkerInternal unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MITEVEX.Engine.Logging;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Actions;
using MITEVEX.Models.EngineModels.TradingFeedback;

namespace MITEVEX.Engine.Automations.Actions
{
    public class PlaceOrderActionWorker : BaseActionWorker
    {
        /// <summary>
        /// Holds the order parameters and the result list; results accumulate across runs and are
        /// never cleared here.
        /// </summary>
        public PlaceOrderActionModel PlaceOrderActionModel { get; }

        /// <summary>
        /// Filled by Initialize through TryGetSWExchangeInternal; while it is null,
        /// RunAction_Internal records a failed result and returns false.
        /// </summary>
        private Exchanges.SWExchangeBase? _swExchange;
        public PlaceOrderActionWorker(IFilePerProcessLogger<AutomationLogItemBase> logger,
            PlaceOrderActionModel model,
            ServicePackages.AutomationServicePackage automationServicePackage) : base(logger, model, automationServicePackage)
        {
            PlaceOrderActionModel = model;
            // Initialize unsubscribes this handler and subscribes it again, so calling Initialize
            // after construction does not register it a second time.
            AutomationServicePackage.SubWay.SubscribeToSWExchangeLoadProgress(MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe, Instance_OnSwExchangeLoadChanged);
        }

        /// <summary>
        /// Recomputes readiness and raises the change event on every load progress event, even if
        /// readiness did not change. It logs exceptions instead of rethrowing them, because nothing
        /// awaits this handler.
        /// </summary>
        private async Task Instance_OnSwExchangeLoadChanged(MITEVEX.Models.DTO.Private.SWExchangeLoadProgressDTO e)
        {
            try
            {
                UpdateIsReadyToRunAction();
                RaiseOnReadyStateChanged();
            }
            catch (Exception ex)
            {
                await AutomationServicePackage.Logger.Error(ex, "Instance_OnSwExchangeLoadChanged");
            }
        }

        /// <summary>
        /// Returns true only when the exchange reports TradeState.Sending; a refusal, a failure or
        /// an exception returns false.
        /// </summary>
        protected override async Task<bool> RunAction_Internal(MITEVEX.Models.EngineModels.Automations.AutomationModel model)
        {
            try
            {
                if(_swExchange == null)
                {
                    AddLogEntry("Must call Initialize before RunAction", AutomationLogLevel.Error);

                    await AddToPlaceOrderActionResults(new RunActionResult<SWPlaceOrderFeedback, TradeState>(null, TradeState.Unknown, false));

                    return false;
                }


                // The parameters' creation source is OR-ed with the Automations flag, so the
                // billing check always sees the automation origin along with any source already
                // set.
                if (!await AutomationServicePackage.EngineSideBillingPolicy.AllowUserToPlaceOrderFrom(_swExchange.PrivateExchange.ExchangeName, _swExchange.PrivateExchange.ExchangeSite, this.PlaceOrderActionModel.Parameters.CreationSource | WebService.Models.OrderCreationSource.Automations))
                {
                    AddLogEntry("Automation failed: user has not acknowledged billing policy.", AutomationLogLevel.Error);

                    await AddToPlaceOrderActionResults(new RunActionResult<SWPlaceOrderFeedback, TradeState>(null, TradeState.Unknown, false));

                    return false;
                }


                // Changes the order held in the model itself, so the flag stays set for later
                // runs.
                PlaceOrderActionModel.Parameters.PlaceOrder.AddOrderCreationSource(WebService.Models.OrderCreationSource.Automations);

                // Reset on every run, so a client id or source guid left on the stored order by an
                // earlier submission is not sent again.
                PlaceOrderActionModel.Parameters.PlaceOrder.ClientOrderId = "";
                PlaceOrderActionModel.Parameters.PlaceOrder.SourceGuid = Guid.Empty;


                AddLogEntry($"Placing order: {PlaceOrderActionModel.Parameters.PlaceOrder.DisplayString()}", AutomationLogLevel.Info);

                var result = await _swExchange.PlaceOrder(PlaceOrderActionModel.Parameters.PlaceOrder);

                // Only TradeState.Sending counts as success. Error is logged as an error, and any
                // other state is logged as a warning and recorded as a failure.
                if (result.TradeState == TradeState.Failed)
                {
                    AddLogEntry($"Failed to place order. Error: {result.ErrorMessage}. Order: {result.PlaceOrder.DisplayString()}", AutomationLogLevel.Error);

                    await AddToPlaceOrderActionResults(new RunActionResult<SWPlaceOrderFeedback, TradeState>(result, result.TradeState, false));

                    return false;
                }
                else if (result.TradeState == TradeState.Sending)
                {
                    AddLogEntry($"Succesfully placed order: {result.PlaceOrder.DisplayString()}", AutomationLogLevel.Info);

                    await AddToPlaceOrderActionResults(new RunActionResult<SWPlaceOrderFeedback, TradeState>(result, result.TradeState, true));

                    return true;
                }
                else
                {
                    AddLogEntry($"Unknown order state {result.TradeState} for order {result.PlaceOrder.DisplayString()}", AutomationLogLevel.Warn);

                    await AddToPlaceOrderActionResults(new RunActionResult<SWPlaceOrderFeedback, TradeState>(result, result.TradeState, false));

                    return false;
                }
            }
            catch (Exception ex)
            {
                // No result is appended on this path, so GetLatestPlaceOrderActionResult still
                // returns the result of an earlier run.
                await AutomationServicePackage.Logger.Error(ex, "RunAction_Internal");
                return false;
            }
        }


        /// <summary>
        /// Appends first and then calls EnqueuAllRunActionResult, so the enqueued set includes this
        /// result.
        /// </summary>
        private async Task AddToPlaceOrderActionResults(RunActionResult<MITEVEX.Models.EngineModels.TradingFeedback.SWPlaceOrderFeedback, TradeState> actionResult)
        {
            this.PlaceOrderActionModel.PlaceOrderActionResults.Add(actionResult);
            await EnqueuAllRunActionResult();
        }


        public RunActionResult<SWPlaceOrderFeedback, TradeState>? GetLatestPlaceOrderActionResult()
        {
            if (PlaceOrderActionModel.PlaceOrderActionResults.Count == 0)
                return null;

            // OrderBy is a stable sort, so when two results share a ResultCreated value, Last
            // returns the one added later.
            return this.PlaceOrderActionModel.PlaceOrderActionResults.OrderBy(x => x.ResultCreated).Last();
        }

        /// <summary>
        /// The order's account is the only account this action needs.
        /// </summary>
        public override IEnumerable<ApiKeyDTO> GetNecessaryAccounts()
        {
            var acct = new List<ApiKeyDTO>();

            acct.Add(this.PlaceOrderActionModel.Parameters.Account);

            return acct;
        }

        /// <summary>
        /// Completes synchronously. If either lookup fails, it logs and returns without setting
        /// readiness. The instrument is only checked for existence, and the value it returns is not
        /// kept.
        /// </summary>
        public override Task Initialize()
        {
            AddLogEntry("Initializing action", AutomationLogLevel.Verbose);

            AutomationServicePackage.SubWay.SubscribeToSWExchangeLoadProgress(MITEVEX.Models.EngineModels.SWSubscribeType.UnSubscribe, Instance_OnSwExchangeLoadChanged);
            AutomationServicePackage.SubWay.SubscribeToSWExchangeLoadProgress(MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe, Instance_OnSwExchangeLoadChanged);

            AddLogEntry($"Getting instrument {PlaceOrderActionModel.Parameters.PlaceOrder.SymbolSW}", AutomationLogLevel.Verbose);


            if (!AutomationServicePackage.SubWay.TryGetSWExchangeInternal(PlaceOrderActionModel.Parameters.Account, out _swExchange))
            {
                AddLogEntry("Could not get SWExchange.", AutomationLogLevel.Error);
                return Task.CompletedTask;
            }

            if(!_swExchange.TryGetAccountInstrument(PlaceOrderActionModel.Parameters.PlaceOrder.SymbolSW, out AccountInstrumentDTO instrument))
            {
                AddLogEntry("Could not get AccountInstrument from SWExchange.", AutomationLogLevel.Error);
                return Task.CompletedTask;
            }

            // Set only after both lookups succeed; the setter raises the change event only if the
            // value actually changes.
            IsReadyToRunAction = true;

            AddLogEntry("Action initialization complete", AutomationLogLevel.Verbose);


            return Task.CompletedTask;
        }


        #region Removing Subscriptions

        public override Task ShutdownWorkerInternal()
        {
            // Readiness is cleared before the unsubscribe, so a consumer notified by the setter
            // already sees the worker as not ready.
            this.IsReadyToRunAction = false;
            AutomationServicePackage.SubWay.SubscribeToSWExchangeLoadProgress(MITEVEX.Models.EngineModels.SWSubscribeType.UnSubscribe, Instance_OnSwExchangeLoadChanged);

            return Task.CompletedTask;
        }

        #endregion


        private bool _isReadyToRunAction = false;

        /// <summary>
        /// Each read first calls UpdateIsReadyToRunAction and then returns the backing field.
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
                // Setting true twice in a row raises the change event only once.
                if (_isReadyToRunAction != value)
                {
                    _isReadyToRunAction = value;
                    RaiseOnReadyStateChanged();
                }
            }
        }
    }
}
