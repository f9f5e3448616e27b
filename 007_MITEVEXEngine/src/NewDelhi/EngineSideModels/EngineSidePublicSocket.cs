/*
 * Handles messages from a public market-data websocket, the one subclass that passes true to the
 * base to turn on gzip compression of outgoing messages. OnSocketMessage answers pings, serves
 * subscription-status requests at most once every ten seconds, and routes subscription requests to
 * one PublicSubscriptionManager per Bob id. A manager is created only after the Bob is found among
 * SubWay's Bob DTOs and is initialised. Dispose releases the base socket, then every manager.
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
    public class EngineSidePublicSocket : EngineSideSocketBase
    {
        private readonly ExchangeServicePackage _exchangeServicePackage;
        private DateTime _lastSubscriptionStatusRequest = DateTime.MinValue;
        /// <summary>
        /// Keyed by Bob id; the key stored is bobDTO.Id, which equals the requested BobId because
        /// the lookup matched on it.
        /// </summary>
        private SWConcDictionary<int, PublicSubscriptionManager> _subscriptionManagers = new SWConcDictionary<int, PublicSubscriptionManager>();

        public EngineSidePublicSocket(System.Net.WebSockets.WebSocket webSocket,
                                      ExchangeServicePackage exchangeServicePackage,
                                      Exchanges.SubWay subWay)
                                     : base(webSocket, true, exchangeServicePackage, subWay)
        {
            _exchangeServicePackage = exchangeServicePackage;
        }

        /// <summary>
        /// Invoked by the base incoming buffer for each received string; only one branch acts on a
        /// given message.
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
                var message = SWSerializer.Deserialize<SWPublicSocketMessage>(messageString);

                if (message == null)
                {
                    _exchangeServicePackage.Logger?.Error("NewDelhiPublicSocket could not deserialize message: " + messageString, "OnSocketMessage");

                    return;
                }

                // A ping updates the timestamp the base timer checks every ten seconds; without
                // one for 30 seconds the base closes the connection with PolicyViolation.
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
                        // The window starts at DateTime.MinValue, so the first request always
                        // passes. After an accepted request at t=0s, requests before t=10s are
                        // rejected without resetting the window.
                        if (SWDateTime.UTCNow < _lastSubscriptionStatusRequest.AddSeconds(10))
                        {
                            await CreateErrorMessageAndSendItBack(messageId.Value, "SubscriptionStatusRequest is an expensive operation. Please wait ten seconds between calls.", null);

                            return;
                        }

                        _lastSubscriptionStatusRequest = SWDateTime.UTCNow;

                        var responses = new List<SubscriptionStatusResponse>();

                        foreach (var manager in _subscriptionManagers.Values)
                        {
                            responses.AddRange(manager.RequestSubscriptionStatus(messageId.Value));
                        }

                        var subscriptionStatusResponses = new SWPublicSocketMessage()
                        {
                            SubscriptionStatusResponses = responses
                        };

                        await Send(subscriptionStatusResponses);

                        return;
                    }
                }

                if (message.SubscriptionRequest != null)
                {
                    // BobId is nullable; a missing id is reported through
                    // LogErrorMessageAndSendToClient, which puts the same null BobId in the error.
                    if (message.SubscriptionRequest.BobId == null)
                    {
                        await LogErrorMessageAndSendToClient("Bob Id must be populated on public subscription.", message);

                        return;
                    }

                    // GetBobDTOs is synchronous here; the first DTO whose Id matches is used, and
                    // no match gives null and the error below.
                    var bobDTO = _subWay.GetBobDTOs().Where(x => x.Id == message.SubscriptionRequest.BobId.Value).FirstOrDefault();

                    if (bobDTO == null)
                    {
                        await LogErrorMessageAndSendToClient("Could not find Bob with Id " + message.SubscriptionRequest.BobId.Value, message);

                        return;
                    }

                    // Subscribing does not load a Bob; it must already have been loaded through a
                    // REST request.
                    if (!bobDTO.Initialised)
                    {
                        await LogErrorMessageAndSendToClient("Bob is not yet loaded - please load it using a rest request.", message);

                        return;
                    }


                    PublicSubscriptionManager subscriptionManager;

                    if (!_subscriptionManagers.TryGetValue(message.SubscriptionRequest.BobId.Value, out subscriptionManager))
                    {
                        // The manager receives the Bob DTO, logger, SubWay, this socket for
                        // sending updates, and the server health aggregator.
                        subscriptionManager = new PublicSubscriptionManager(
                            bobDTO, _exchangeServicePackage.Logger, _subWay, this, _exchangeServicePackage.ServerHealthAggregator);

                        _subscriptionManagers.TryAdd(bobDTO.Id, subscriptionManager);
                    }

                    await subscriptionManager.HandleSubscriptionRequest(message);

                    return;
                }
            }
            catch (Exception exception)
            {
                // Errors are returned to the client only once messageId is known, that is after
                // deserialization and the ping check. A failure while sending the error is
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
        /// Disposing the base first marks the socket disposed and stops sends before each manager
        /// is disposed and the map cleared.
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
