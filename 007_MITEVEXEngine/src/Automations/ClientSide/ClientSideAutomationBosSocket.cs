/*
 * Routes incoming automation socket messages to their receivers. Each populated part of a message
 * goes to the ClientSideAutomationWorker stored in _clientSidePipeLines under the message's
 * automation id. Add, update or remove notices go to the ClientSideAutomationManager handed over
 * through RegisterPipline. Subscriptions are keyed by channel, optionally joined with an
 * automation id, and the subscribe and unsubscribe requests sent by the base class are rebuilt
 * from the original request. Add and remove notices are skipped until RegisterPipline has run,
 * while worker notifications depend only on whether a worker is stored for that id.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.ClientSide;
using MITEVEX.Engine.NewDelhi;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels.Automations.UpdateDTOs;

namespace MITEVEX.Engine.Automations.ClientSide
{
    public class ClientSideAutomationBosSocket : ClientSideBosSocket<SWAutomationSocketMessage>
    {
        #region Constructors

        public ClientSideAutomationBosSocket(
            ExchangeServicePackage exchangeServicePackage,
            SWFunnel sWFunnel,
            ClientCertificateManager clientCertificateManager,
            IServerConfig serverConfig)
            : base("automations", _key, exchangeServicePackage.Logger, "Client Side Automation BosSocket", "This socket provides automation data.", exchangeServicePackage, sWFunnel, clientCertificateManager, serverConfig)
        {

        }

        #endregion Constructors

        #region Fields
        /// <summary>
        /// Set by RegisterPipline; while it is null, the add/update/remove branch of HandleData
        /// does nothing.
        /// </summary>
        private ClientSideAutomationManager _clientSideAutomationManager;
        /// <summary>
        /// Workers keyed by automation id; a message whose id has no entry here causes no worker
        /// call for any of its parts.
        /// </summary>
        private readonly SWConcDictionary<Guid, ClientSideAutomationWorker> _clientSidePipeLines = new();
        #endregion Fields

        #region Protected Methods

        protected override string GetSubscriptionID(SubscriptionRequest request)
        {
            // With an automation id the key is "channel|id", so subscriptions to one channel for
            // different automations stay distinct; without one the key is the channel alone, or an
            // empty string when the channel is null too.
            return request.AutomationId == null ? request.Channel ?? "" : $"{request.Channel}|{request.AutomationId}";
        }

        protected override SubscriptionRequest CreateSubscriptionRequest(bool subscribe, SubscriptionRequest request)
        {
            // Only the automation id and channel are copied, together with the requested flag, so
            // the same request can yield both the subscribe and the unsubscribe message.
            return new SubscriptionRequest()
            {
                AutomationId = request.AutomationId,
                Subscribe = subscribe,
                Channel = request.Channel
            };
        }

        protected override async Task HandleData(SWAutomationSocketMessage message)
        {
            var topics = new HashSet<string>();

            // One message can carry several parts; each block below is checked on its own and
            // awaited in turn, so a worker sees feedback, condition, revision, update and
            // readiness notices in that order, and any part on a message without an automation id
            // is ignored.
            if (message.AutomationLogItem != null)
            {
                if (message.AutomationId.HasValue)
                {
                    if (this._clientSidePipeLines.TryGetValue(message.AutomationId.Value, out ClientSideAutomationWorker automationWorker))
                        await automationWorker.NotifyFeedback(message.AutomationLogItem);
                    topics.Add($"{MITEVEX.Models.EngineModels.SWChannel.AutomationFeedback}|{message.AutomationId}");
                }
            }

            if (message.AutomationConditionUpdate != null)
            {
                if (message.AutomationId.HasValue)
                {
                    if (this._clientSidePipeLines.TryGetValue(message.AutomationId.Value, out ClientSideAutomationWorker automationWorker))
                        await automationWorker.NotifyConditionUpdate(message.AutomationConditionUpdate);
                    topics.Add($"{MITEVEX.Models.EngineModels.SWChannel.Automation_Condition}|{message.AutomationId}");
                }
            }

            if (message.AutomationRevisionUpdate != null)
            {
                if (message.AutomationId.HasValue)
                {
                    if (this._clientSidePipeLines.TryGetValue(message.AutomationId.Value, out ClientSideAutomationWorker automationWorker))
                        await automationWorker.NotifyAutomationRevisionUpdate(message.AutomationRevisionUpdate);
                    topics.Add($"{MITEVEX.Models.EngineModels.SWChannel.Automation_Revision}|{message.AutomationId}");
                }
            }

            if (message.AutomationUpdate != null)
            {
                if (message.AutomationId.HasValue)
                {
                    if (this._clientSidePipeLines.TryGetValue(message.AutomationId.Value, out ClientSideAutomationWorker automationWorker))
                        await automationWorker.NotifyAutomationUpdate(message.AutomationUpdate);

                    topics.Add($"{MITEVEX.Models.EngineModels.SWChannel.Automation_Revision}|{message.AutomationId}");
                }
            }

            if (message.AutomationNotReadyReasons != null)
            {
                if (message.AutomationId.HasValue)
                {
                    if (this._clientSidePipeLines.TryGetValue(message.AutomationId.Value, out ClientSideAutomationWorker automationWorker))
                        await automationWorker.NotifyReadyStateChanged(message.AutomationNotReadyReasons);
                    topics.Add($"{MITEVEX.Models.EngineModels.SWChannel.Automation_ReadyStateChanged}|{message.AutomationId}");
                }
            }

            // The manager is notified with the message's automation id, while the topic string
            // below is built from the id inside AutomationAddedOrRemoved.
            if (message.AutomationId.HasValue && message.AutomationAddedOrRemoved != null && this._clientSideAutomationManager != null)
            {
                await this._clientSideAutomationManager.NotifyAutomationAddUpdateRemoveChanged(message.AutomationId.Value, message.AutomationAddedOrRemoved.AutomationModel, message.AutomationAddedOrRemoved.ChangeType);
                topics.Add($"{MITEVEX.Models.EngineModels.SWChannel.Automation_Add_Update_Removed}|{message.AutomationAddedOrRemoved.AutomationId}");

            }
        }

        /// <summary>
        /// Must run before add/remove messages arrive for them to reach a manager; a later call
        /// replaces the earlier manager.
        /// </summary>
        public void RegisterPipline(ClientSideAutomationManager clientSideAutomationManager)
        {
            _clientSideAutomationManager = clientSideAutomationManager;
        }
        #endregion Protected Methods
    }
}
