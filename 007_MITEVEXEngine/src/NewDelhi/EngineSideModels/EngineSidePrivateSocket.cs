/*
 * Handles messages from a private-data websocket and routes subscription requests to one
 * PrivateSubscriptionManager per API key unique id. OnSocketMessage answers pings, serves
 * subscription-status requests at most once every ten seconds, and checks that the requested
 * exchange exists in SubWay and is initialised before creating or reusing a manager. Managers get
 * this socket and SubWay so they can send replies and reach exchange data. Dispose releases the
 * base socket first, then every manager.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace MITEVEX.Engine.NewDelhi.EngineSideModels
{
    public class EngineSidePrivateSocket : EngineSideSocketBase
    {
        private readonly ExchangeServicePackage _exchangeServicePackage;
        private DateTime _lastSubscriptionStatusRequest = DateTime.MinValue;
        /// <summary>
        /// Keyed by APIKeyUniqueId; an entry is added only after the exchange lookup and
        /// initialisation checks pass.
        /// </summary>
        private SWConcDictionary<string, PrivateSubscriptionManager> _subscriptionManagers = new SWConcDictionary<string, PrivateSubscriptionManager>();

        public EngineSidePrivateSocket(System.Net.WebSockets.WebSocket webSocket,
                                       ExchangeServicePackage exchangeServicePackage,
                                       Exchanges.SubWay subWay)
                                      : base(webSocket, false, exchangeServicePackage, subWay)
        {
            _exchangeServicePackage = exchangeServicePackage;
        }

        /// <summary>
        /// Called for each incoming string queued by the base class; at most one of the ping,
        /// status or subscription branches handles a message.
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
                var message = SWSerializer.Deserialize<SWPrivateSocketMessage>(messageString);

                if (message == null)
                {
                    _exchangeServicePackage.Logger?.Error("NewDelhiPrivateSocket could not deserialize message: " + messageString, "OnSocketMessage");

                    return;
                }

                // Refreshing _lastPingReceivedUTC keeps the base timer from closing the socket
                // after 30 seconds of silence. No message id is captured before this point, so
                // errors here produce no client reply.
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
                        // Rejected requests do not update the timestamp. If the last accepted
                        // request was at t=0s, one at t=9s fails and one at t=10s succeeds.
                        if (SWDateTime.UTCNow < _lastSubscriptionStatusRequest.AddSeconds(10))
                        {
                            await CreateErrorMessageAndSendItBack(messageId.Value, "SubscriptionStatusRequest is an expensive operation. Please wait ten seconds between calls.", null);

                            return;
                        }

                        _lastSubscriptionStatusRequest = SWDateTime.UTCNow;

                        var responses = new List<SubscriptionStatusResponse>();

                        // Here RequestSubscriptionStatus returns its responses directly, so the
                        // managers are queried synchronously in enumeration order.
                        foreach (var manager in _subscriptionManagers.Values)
                        {
                            responses.AddRange(manager.RequestSubscriptionStatus(messageId.Value));
                        }

                        var subscriptionStatusResponses = new SWPrivateSocketMessage()
                        {
                            SubscriptionStatusResponses = responses
                        };

                        await Send(subscriptionStatusResponses);

                        return;
                    }
                }

                if (message?.SubscriptionRequest != null)
                {
                    // LogErrorMessageAndSendToClient logs the error and echoes the request's
                    // MessageId and BobId in the error, so the client can match it to its request.
                    if (string.IsNullOrEmpty(message.SubscriptionRequest.APIKeyUniqueId))
                    {
                        await LogErrorMessageAndSendToClient("APIKeyUniqueId must be populated on private subscription.", message);

                        return;
                    }

                    // Fetches every exchange DTO and takes the first whose UniqueId matches; no
                    // match yields null and the error below.
                    var swExchange = (await _subWay.GetSWExchangeDTOs()).Where(x => x.UniqueId == message.SubscriptionRequest.APIKeyUniqueId).FirstOrDefault();

                    if (swExchange == null)
                    {
                        await LogErrorMessageAndSendToClient("Could not find SWExchange with UniqueId " + message.SubscriptionRequest.APIKeyUniqueId, message);

                        return;
                    }

                    // The socket does not load an exchange itself; the client must load it through
                    // a REST request before subscribing.
                    if (!swExchange.Initialised)
                    {
                        await LogErrorMessageAndSendToClient("SWExchange is not yet loaded - please load it using a rest request.", message);

                        return;
                    }

                    PrivateSubscriptionManager subscriptionManager;

                    // A manager is created only when this key has none, so later requests for the
                    // same API key go to the existing manager.
                    if (!_subscriptionManagers.TryGetValue(message.SubscriptionRequest.APIKeyUniqueId, out subscriptionManager))
                    {
                        subscriptionManager = new PrivateSubscriptionManager(message.SubscriptionRequest.APIKeyUniqueId,
                                                                              this, _exchangeServicePackage, _subWay);

                        _subscriptionManagers.TryAdd(message.SubscriptionRequest.APIKeyUniqueId, subscriptionManager);
                    }

                    await subscriptionManager.HandleSubscriptionRequest(message);

                    return;
                }
            }
            catch (Exception exception)
            {
                // Any failure after messageId was recorded is logged and returned to the client as
                // an error carrying the exception text; a failure while sending that error is
                // swallowed.
                await _exchangeServicePackage.Logger.Error(exception, "OnSocketMessage");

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
        /// base.Dispose sets _disposed first, so queued incoming messages and new sends are ignored
        /// while the managers are disposed and the map is emptied.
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
