/*
 * Handles text messages from a bot-facing websocket and routes them by bot GUID. The base class
 * reads frames and queues each decoded string to OnSocketMessage. That method answers pings,
 * serves throttled subscription-status requests, and hands subscription requests to one
 * BotSubscriptionManager per BotGuid, creating it on first use. Managers receive this socket so
 * they can reply through the shared outgoing queue. Dispose shuts down the base socket first, then
 * every manager.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Algos.Bots;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace MITEVEX.Engine.NewDelhi.EngineSideModels
{
    public class EngineSideBotSocket : EngineSideSocketBase
    {
        private readonly BotServicePackage _botServicePackage;
        private readonly BotFather _botFather;
        private DateTime _lastSubscriptionStatusRequest = DateTime.MinValue;
        /// <summary>
        /// One manager per BotGuid, created on the first subscription request for that GUID and
        /// kept until Dispose; status requests fan out over all of them.
        /// </summary>
        private SWConcDictionary<string, BotSubscriptionManager> _subscriptionManagers = new SWConcDictionary<string, BotSubscriptionManager>();

        public EngineSideBotSocket(System.Net.WebSockets.WebSocket webSocket,
                                   BotServicePackage botsServicePackage,
                                   BotFather botFather,
                                   Exchanges.SubWay subWay)
                                  : base(webSocket, false, botsServicePackage, subWay)
        {
            _botServicePackage = botsServicePackage;
            _botFather = botFather;
        }

        /// <summary>
        /// Runs for each queued incoming string, and at most one branch handles a message: ping,
        /// status request or subscription request. Anything else is ignored without a reply,
        /// including a status request set to false with no subscription request.
        /// </summary>
        protected override async Task OnSocketMessage(string messageString)
        {
            if (_disposed)
            {
                return;
            }

            uint? messageId = null;

            try
            {
                var message = SWSerializer.Deserialize<SWBotSocketMessage>(messageString);

                if (message == null)
                {
                    _baseServicesPackage.Logger?.Error("NewDelhiBotSocket could not deserialize message: " + messageString, "OnSocketMessage");

                    return;
                }

                // A ping refreshes the timestamp that the base ping timer checks, so the
                // connection is not closed for PingTimeout. No message id has been recorded yet,
                // so a failure here sends no error back.
                if (message.PingPong == "ping")
                {
                    _lastPingReceivedUTC = SWDateTime.UTCNow;
                    await SendPongReply();

                    return;
                }

                messageId = message.MessageId;

                if (message.SubscriptionStatusRequest.HasValue)
                {
                    if (message.SubscriptionStatusRequest.Value == true)
                    {
                        // Throttled per socket. With the last accepted request at t=0s, a request
                        // at t=7s is rejected and does not move the window, while one at t=10s is
                        // accepted.
                        if (SWDateTime.UTCNow < _lastSubscriptionStatusRequest.AddSeconds(10))
                        {
                            await CreateErrorMessageAndSendItBack(messageId.Value, "SubscriptionStatusRequest is an expensive operation. Please wait ten seconds between calls.", null);

                            return;
                        }

                        _lastSubscriptionStatusRequest = SWDateTime.UTCNow;

                        var responses = new List<SubscriptionStatusResponse>();

                        // Each manager is awaited in turn, so responses are grouped by manager and
                        // the single reply goes out only after all have answered.
                        foreach (var manager in _subscriptionManagers.Values)
                        {
                            responses.AddRange(await manager.RequestSubscriptionStatus(messageId.Value));
                        }

                        var subscriptionStatusResponses = new SWBotSocketMessage()
                        {
                            SubscriptionStatusResponses = responses
                        };

                        await Send(subscriptionStatusResponses);

                        return;
                    }
                }

                if (message?.SubscriptionRequest != null)
                {
                    if (string.IsNullOrEmpty(message.SubscriptionRequest.BotGuid))
                    {
                        await CreateErrorMessageAndSendItBack(message.MessageId, "BotGuid must be populated on Bot subscription.", message.SubscriptionRequest.BobId);

                        return;
                    }

                    BotSubscriptionManager subscriptionManager;

                    // Reuses the manager already held for this GUID, so repeated requests for one
                    // bot share its state; a new manager is built only the first time.
                    if (!_subscriptionManagers.TryGetValue(message.SubscriptionRequest.BotGuid, out subscriptionManager))
                    {
                        subscriptionManager = new BotSubscriptionManager(message.SubscriptionRequest.BotGuid,
                                                                         this, _botServicePackage, _botFather);

                        _subscriptionManagers.TryAdd(message.SubscriptionRequest.BotGuid, subscriptionManager);
                    }

                    await subscriptionManager.HandleSubscriptionRequest(message);

                    return;
                }
            }
            catch (Exception exception)
            {
                // messageId is set only after deserialization and the ping check, so an error
                // reply goes back only for failures from there on. A failure while sending that
                // reply is swallowed, so the handler does not throw.
                await _baseServicesPackage.Logger.Error(exception, "OnSocketMessage");

                if (messageId.HasValue)
                {
                    try
                    {
                        await CreateErrorMessageAndSendItBack(messageId.Value, exception.Message, null);
                    }
                    catch (Exception subException)
                    {
                        // silent fail
                    }
                }
            }
        }

        /// <summary>
        /// Base disposal runs first and sets _disposed, so later queued messages return early and
        /// Send drops replies while the managers are being disposed.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            foreach (var subscriptionManager in _subscriptionManagers.Values)
            {
                subscriptionManager?.Dispose();
            }

            _subscriptionManagers.Clear();
        }
    }
}
