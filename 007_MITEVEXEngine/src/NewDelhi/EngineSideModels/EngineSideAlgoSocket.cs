/*
 * Engine-side WebSocket endpoint for execution algos. Each incoming text message is deserialized
 * to an SWAlgoSocketMessage and handled as a ping, a throttled subscription status request, or a
 * subscription request. Subscription requests go to one AlgoSubscriptionManager per AlgoGuid,
 * created on first use and kept in _subscriptionManagers for the life of the socket. A status
 * request gathers rows from every manager into a single reply. Dispose tears down the base socket
 * and then every manager.
 */
using System.Net.WebSockets;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.NewDelhi.EngineSideModels
{
    public class EngineSideAlgoSocket : EngineSideSocketBase
    {
        /// <summary>
        /// Handed to each new AlgoSubscriptionManager along with the service package.
        /// </summary>
        private readonly ExecutionAlgoManager _executionAlgoManager;
        private readonly AlgosServicePackage _algosServicePackage;
        /// <summary>
        /// Logger from the service package, used for deserialize failures and caught exceptions.
        /// </summary>
        private ILogger _logger;

        /// <summary> A little load managment - we won't answer subscription status requests except inf this long increments </summary>
        private DateTime _lastSubscriptionStatusRequest = DateTime.MinValue;
        /// <summary>
        /// One manager per AlgoGuid string. Entries are never removed until Dispose clears the map.
        /// </summary>
        private SWConcDictionary<string, AlgoSubscriptionManager> _subscriptionManagers =
            new SWConcDictionary<string, AlgoSubscriptionManager>();


        public EngineSideAlgoSocket(WebSocket webSocket, AlgosServicePackage algosServicePackage,
            ExecutionAlgoManager executionAlgoManager, Exchanges.SubWay subWay) : base(webSocket, 
                false, algosServicePackage, subWay)
        {
            _executionAlgoManager = executionAlgoManager;
            _algosServicePackage = algosServicePackage;
            this._logger = algosServicePackage.Logger;
        }

        /// <summary>
        /// Order matters here. The ping check runs before messageId is read, so failures before
        /// that point are logged but get no error reply.
        /// </summary>
        protected override async Task OnSocketMessage(string messageString)
        {
            if (_disposed)
                return;

            uint? messageId = null;
            try
            {
                var sm = SWSerializer.Deserialize<SWAlgoSocketMessage>(messageString);

                if (sm == null)
                {
                    string errMsg = "NewDelhiAlgoSocket could not deserialize message: " + messageString;
                    _ = _logger?.Error(errMsg, nameof(OnSocketMessage));
                    return;
                }

                // A ping refreshes _lastPingReceivedUTC and ends handling, so nothing else in the
                // same message is processed.
                if (sm.PingPong == "ping")
                {
                    _lastPingReceivedUTC = SWDateTime.UTCNow;
                    await SendPongReply();
                    return;
                }

                messageId = sm.MessageId;

                if (sm.SubscriptionStatusRequest != null)
                {
                    // A false status flag falls through, so the same message can still carry a
                    // subscription request.
                    if (sm.SubscriptionStatusRequest.Value)
                    {
                        // This throttle is shared by the whole socket. With the last accepted
                        // request at t=100s, a request at t=107s is rejected and one at t=110s is
                        // accepted. Rejections do not move the timestamp, and the first request
                        // passes because the field starts at DateTime.MinValue.
                        if (SWDateTime.UTCNow < _lastSubscriptionStatusRequest.AddSeconds(10))
                        {
                            await CreateErrorMessageAndSendItBack(messageId.Value, $"SubscriptionStatusRequest is an expensive operation. Please wait ten seconds between calls.");
                            return;
                        }

                        _lastSubscriptionStatusRequest = SWDateTime.UTCNow;

                        var responses = new List<SubscriptionStatusResponse>();

                        // Managers are queried one after another, and all their rows go back
                        // together in one message.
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
                    if (string.IsNullOrEmpty(sm.SubscriptionRequest.AlgoGuid))
                    {
                        await CreateErrorMessageAndSendItBack(sm.MessageId, "AlgoGuid must be populated on Algo subscription.", bobId: sm.SubscriptionRequest.BobId);
                        return;
                    }

                    // A manager is created on the first request for this AlgoGuid and reused
                    // afterwards, so later requests for the same algo reach the same manager.
                    if (!_subscriptionManagers.TryGetValue(sm.SubscriptionRequest.AlgoGuid, out var sockSub))
                    {
                        sockSub = new AlgoSubscriptionManager(sm.SubscriptionRequest.AlgoGuid, this, _algosServicePackage, _executionAlgoManager);
                        _subscriptionManagers.TryAdd(sm.SubscriptionRequest.AlgoGuid, sockSub);
                    }

                    await sockSub.HandleSubscriptionRequest(sm);
                    return;
                }
            }
            catch (Exception ex)
            {
                await _logger.Error(ex, nameof(OnSocketMessage));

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
        /// Disposes the base socket first, then each manager, then clears the map so no manager
        /// stays reachable.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            foreach (var v in _subscriptionManagers.Values)
            {
                if(v != null)
                    v.Dispose();
            }

            _subscriptionManagers.Clear();
        }
    }
}
