/*
 * Engine-side WebSocket endpoint for automations, using the same ping, throttled status and
 * subscription flow as the algo socket but split by target. A request without an AutomationId goes
 * to one AutomationManagerSubscriptionManager created with the socket. A request with an id goes
 * to a per-Guid AutomationSubscriptionManager created on first use. Status requests gather rows
 * only from the per-automation managers. Dispose releases the base socket, then the manager-level
 * subscriber, then every per-automation manager.
 */
using System.Net.WebSockets;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.NewDelhi.EngineSideModels
{
    public class EngineSideAutomationSocket : EngineSideSocketBase
    {
        /// <summary>
        /// Shared by the manager-level subscriber and by every per-automation manager.
        /// </summary>
        private readonly AutomationManager _automationManager;
        /// <summary>
        /// Handles requests that name no AutomationId. It is built once in the constructor with
        /// this socket as its sender.
        /// </summary>
        private readonly AutomationManagerSubscriptionManager _automationManagerSubscriptionManager;

        /// <summary> A little load managment - we won't answer subscription status requests except inf this long increments </summary>
        private DateTime _lastSubscriptionStatusRequest = DateTime.MinValue;
        /// <summary>
        /// One manager per AutomationId, kept until Dispose clears the map.
        /// </summary>
        private SWConcDictionary<Guid, AutomationSubscriptionManager> _subscriptionManagers =
            new SWConcDictionary<Guid, AutomationSubscriptionManager>();


        public EngineSideAutomationSocket(WebSocket webSocket, BaseServicesPackage baseServicesPackage,
            Exchanges.SubWay subWay, AutomationManager automationManager)
            : base(webSocket, false, baseServicesPackage, subWay)
        {
            _automationManager = automationManager;
            _automationManagerSubscriptionManager = new AutomationManagerSubscriptionManager(this,baseServicesPackage.Logger, _automationManager);
        }

        /// <summary>
        /// messageId stays null until the message is deserialized and found not to be a ping, so
        /// errors before that point are only logged.
        /// </summary>
        protected override async Task OnSocketMessage(string messageString)
        {
            if (_disposed)
                return;

            uint? messageId = null;
            try
            {
                var sm = SWSerializer.Deserialize<SWAutomationSocketMessage>(messageString);

                if (sm == null)
                {
                    string errMsg = "NewDelhiAlgoSocket could not deserialize message: " + messageString;
                    await _baseServicesPackage.Logger.Error(errMsg, nameof(OnSocketMessage));
                    return;
                }

                if (sm.PingPong == "ping")
                {
                    _lastPingReceivedUTC = SWDateTime.UTCNow;
                    await SendPongReply();
                    return;
                }

                messageId = sm.MessageId;

                if (sm.SubscriptionStatusRequest != null)
                {
                    if (sm.SubscriptionStatusRequest.Value)
                    {
                        // Uses the same ten-second throttle as the algo socket. After a request
                        // accepted at t=0, calls before t=10s get an error and do not reset the
                        // clock.
                        if (SWDateTime.UTCNow < _lastSubscriptionStatusRequest.AddSeconds(10))
                        {
                            await CreateErrorMessageAndSendItBack(messageId.Value, $"SubscriptionStatusRequest is an expensive operation. Please wait ten seconds between calls.");
                            return;
                        }

                        _lastSubscriptionStatusRequest = SWDateTime.UTCNow;

                        var responses = new List<SubscriptionStatusResponse>();

                        // Only per-automation managers contribute rows.
                        // _automationManagerSubscriptionManager is not asked for status.
                        foreach (var sockSub in _subscriptionManagers.Values)
                        {
                            responses.AddRange(await sockSub.RequestSubscriptionStatus(messageId.Value));
                        }

                        await Send(new SWAlgoSocketMessage() { SubscriptionStatusResponses = responses });
                        return;
                    }
                }

                if (sm?.SubscriptionRequest != null)
                {
                    // A null AutomationId sends the request to the single manager-level subscriber
                    // instead of a per-automation manager.
                    if (sm.SubscriptionRequest.AutomationId == null)
                    {
                        await _automationManagerSubscriptionManager.HandleSubscriptionRequest(sm);
                    }
                    else
                    {
                        // The nullable id is cast to Guid only on this branch, where it is known
                        // to be non-null. A new manager is stored and reused for later requests
                        // with the same id.
                        if (!_subscriptionManagers.TryGetValue((Guid)sm.SubscriptionRequest.AutomationId, out var sockSub))
                        {
                            sockSub = new AutomationSubscriptionManager(sm.SubscriptionRequest.AutomationId!.Value, this, _baseServicesPackage.Logger, _automationManager);
                            _subscriptionManagers.TryAdd((Guid)sm.SubscriptionRequest.AutomationId, sockSub);
                        }

                        await sockSub.HandleSubscriptionRequest(sm);
                    }
                }
            }
            catch (Exception ex)
            {
                await _baseServicesPackage.Logger.Error(ex, nameof(OnSocketMessage));

                //  Send an error response if the messageId is known, otherwise we cannot respond to the client or we'll probably respond to the wrong message.
                //  We also need to trap this background task, it should never crashe the process.
                if (messageId.HasValue)
                {
                    try
                    {
                        await CreateErrorMessageAndSendItBack(messageId.Value, ex.Message);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Disposal order: the base socket first, then the manager-level subscriber, then each
        /// per-automation manager, then the map is cleared.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            _automationManagerSubscriptionManager.Dispose();

            foreach (var subscriptionManager in _subscriptionManagers.Values)
            {
                subscriptionManager?.Dispose();
            }

            _subscriptionManagers.Clear();
        }
    }
}
