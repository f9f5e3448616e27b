/*
 * Serves subscription requests on an engine-side automation socket, using the same
 * request-to-confirmation flow as the algo side but with no per-target lookup.
 * AutomationAddUpdateRemove is the only channel that switch routes; any other known name gets an
 * error reply. The subscription is registered directly on the shared AutomationManager, whose
 * synchronous bool result is wrapped in a completed task to fit the common handler shape. Added,
 * updated or removed automations are forwarded to the socket until Dispose sets the flag and
 * unsubscribes whatever the manager still lists for this instance.
 */
using MITEVEX.Engine.Automations;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MITEVEX.Engine.NewDelhi.EngineSideModels
{
    public class AutomationManagerSubscriptionManager : IDisposable
    {
        /// <summary>
        /// Once true, incoming requests are ignored and the add/update/remove callback stops
        /// sending to the socket.
        /// </summary>
        private bool _disposed = false;
        private readonly EngineSideAutomationSocket _serverSocket;
        private readonly ILogger _logger;
        private readonly AutomationManager _automationManager;

        internal AutomationManagerSubscriptionManager(EngineSideAutomationSocket serverSocket, ILogger logger, AutomationManager automationManager)
        {
            _serverSocket = serverSocket;
            _logger = logger;
            _automationManager = automationManager;
        }

        internal async Task HandleSubscriptionRequest(SWAutomationSocketMessage sm)
        {
            if (_disposed)
                return;
            // A missing SubscriptionRequest or Channel both produce this error, which still echoes
            // the message id.
            if (sm.SubscriptionRequest?.Channel == null)
                await SendErrorMessage("Channel must be populated on automation subscription", sm);
            else if (!NewDelhiStatics.NewDelhiChannels.TryGetValue(sm.SubscriptionRequest.Channel, out SWChannel channel))
                await SendErrorMessage($"Unknown Channel " + sm.SubscriptionRequest.Channel, sm);
            else
            {
                var subscriptionType = sm.SubscriptionRequest.Subscribe ? SWSubscribeType.Subscribe : SWSubscribeType.UnSubscribe;
                switch (channel)
                {
                    case SWChannel.AutomationAddUpdateRemove:
                        await HandleAutomationAddUpdateRemoveSubscription(sm, subscriptionType);
                        break;
                    // Catches channels that appear in the shared table but belong to other
                    // sockets, such as the algo channels.
                    default:
                        await SendErrorMessage($"Unknown Channel {channel}", sm);
                        break;
                }
            }
        }

        private async Task SendErrorMessage(string message, SWAutomationSocketMessage sm)
        {
            // Echoes BobId and APIKeyUniqueId when present; the key becomes an empty string when
            // the request is absent.
            await _serverSocket.CreateErrorMessageAndSendItBack(sm.MessageId, message, sm.SubscriptionRequest?.BobId, sm.SubscriptionRequest?.APIKeyUniqueId ?? "");
        }

        private Task HandleAutomationAddUpdateRemoveSubscription(SWAutomationSocketMessage sm, SWSubscribeType subscriptionType)
        {
            return HandleAutomationSubscription(sm, subscriptionType, SubscribeToAutomationAddUpdateRemove);
        }

        /// <summary>
        /// Unlike the algo version there is nothing to resolve first, so the subscribe function
        /// runs straight away.
        /// </summary>
        private async Task HandleAutomationSubscription(SWAutomationSocketMessage sm, SWSubscribeType subscriptionType, Func<SWSubscribeType, Task<bool>> subscribeFunc)
        {
            var success = await subscribeFunc.Invoke(subscriptionType);
            // The SubscriptionRequest check keeps teardown unsubscribes, which pass an empty
            // message, from sending a confirmation.
            if (success && sm.SubscriptionRequest != null)
                // send back successful subscription/unsubscription response
                await CreateSuccessfulSubscriptionResponseAndSendItBack(sm, subscriptionType);
        }

        private Task<bool> SubscribeToAutomationAddUpdateRemove(SWSubscribeType subscribeType)
        {
            // AutomationManager.SubscribeToAutomationAddUpdateRemove returns a plain bool;
            // Task.FromResult adapts it to the Func<SWSubscribeType, Task<bool>> the shared
            // handler expects.
            return Task.FromResult(_automationManager.SubscribeToAutomationAddUpdateRemove(subscribeType, HandleAutomationAddUpdateRemove));
        }

        private Task HandleAutomationAddUpdateRemove(AutomationAddedOrRemoved automationAddedOrRemoved)
        {
            // Called by AutomationManager for each change; after Dispose it completes without
            // sending.
            return _disposed ? Task.CompletedTask : _serverSocket.Send(new SWAutomationSocketMessage { AutomationAddedOrRemoved = automationAddedOrRemoved });
        }

        private async Task CreateSuccessfulSubscriptionResponseAndSendItBack(SWAutomationSocketMessage osr, SWSubscribeType subscribeType)
        {
            // This response has no AlgoGuid, because automation subscriptions are not tied to a
            // single target.
            var assr = new SubscriptionResponse
            {
                BobId = osr.SubscriptionRequest.BobId,
                APIKeyUniqueId = osr.SubscriptionRequest.APIKeyUniqueId,
                OriginalMessageId = osr.MessageId,
                Channel = osr.SubscriptionRequest.Channel,
                Subscribe = subscribeType == SWSubscribeType.Subscribe,
                Success = true
            };
            await _serverSocket.Send(new SWAutomationSocketMessage
            {
                SubscriptionResponse = assr
            });
        }

        /// <summary>
        /// Lists this instance's subscriptions and unsubscribes each one it recognises; unparseable
        /// channel names are logged once as warnings.
        /// </summary>
        private async Task UnsubscribeFromAllFeeds()
        {
            // Zero is used as the message id because no client request drives teardown.
            var ssrs = await RequestSubscriptionStatus(0);
            foreach (var ssr in ssrs)
            {
                if (Enum.TryParse(ssr.Channel, out SWChannel channel))
                {
                    switch (channel)
                    {
                        case SWChannel.AutomationAddUpdateRemove:
                            // The empty message carries no SubscriptionRequest, so no confirmation
                            // is sent.
                            await HandleAutomationAddUpdateRemoveSubscription(new(), SWSubscribeType.UnSubscribe);
                            break;
                        default:
                            break;
                    }
                }
                else
                    await _logger.LogWarningMessageOnce($"Unexpected Channel {ssr.Channel} encountered in " + this.GetType().Name);
            }
        }

        internal Task<List<SubscriptionStatusResponse>> RequestSubscriptionStatus(uint messageId)
        {
            List<SubscriptionStatusResponse> ssrs = new List<SubscriptionStatusResponse>();
            // This instance is passed to the manager, and each subscription it returns is turned
            // into a status row carrying the given message id.
            var swSubscriptions = _automationManager.GetSWSubscriptions(this);
            ssrs.AddRange(swSubscriptions.Select(x => new SubscriptionStatusResponse
            {
                OriginalMessageId = messageId,
                Channel = x.Channel,
                SymbolSW = x.SymbolSW,
                CurrencyType = x.CurrencyType
            }).ToList());
            return Task.FromResult(ssrs);
        }

        public void Dispose()
        {
            // The flag goes first so any change notification arriving during teardown is dropped
            // rather than sent.
            _disposed = true;
            UnsubscribeFromAllFeeds();
        }
    }
}
