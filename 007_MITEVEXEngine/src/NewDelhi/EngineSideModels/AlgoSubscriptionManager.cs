/*
 * Serves one algo's subscription requests arriving on an engine-side algo socket.
 * HandleSubscriptionRequest checks the requested channel, maps it through
 * NewDelhiStatics.NewDelhiChannels, and routes it to a per-channel handler; every handler funnels
 * into HandleAlgoSubscription. That method resolves the algo from the guid fixed at construction,
 * registers or removes a callback on it, and confirms success back over the socket. The registered
 * callbacks wrap each pushed notification in an SWAlgoSocketMessage and send it on the same
 * socket. Dispose first sets the disposed flag, which stops both request handling and forwarding,
 * and then unsubscribes every channel the algo reports for this manager.
 */
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Models.SubscriptionModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MITEVEX.Engine.NewDelhi.EngineSideModels
{
    internal class AlgoSubscriptionManager : IDisposable
    {
        /// <summary>
        /// Read by HandleSubscriptionRequest and by every notification callback, so once it is set
        /// no new request is handled and no further notification is sent.
        /// </summary>
        private bool _disposed = false;
        private readonly AlgosServicePackage _algosServicePackage;
        private readonly ExecutionAlgoManager _executionAlgoManager;
        /// <summary>
        /// Kept as the raw string and parsed on every request, so a malformed guid is reported back
        /// per request rather than failing construction.
        /// </summary>
        private string _algoGuid;
        private EngineSideAlgoSocket _serverSocket;
        private SWExchangeBase _swExchange;
        internal AlgoSubscriptionManager(string algoGuid, EngineSideAlgoSocket serverSocket, AlgosServicePackage algosServicePackage, ExecutionAlgoManager executionAlgoManager)
        {
            _algosServicePackage = algosServicePackage;
            _executionAlgoManager = executionAlgoManager;
            _algoGuid = algoGuid;
            _serverSocket = serverSocket;
        }

        internal async Task HandleSubscriptionRequest(SWAlgoSocketMessage sm)
        {
            if (_disposed)
                return;
            // The null-conditional covers both a message without a SubscriptionRequest and a
            // request without a Channel; the error reply still carries the message id.
            if (sm.SubscriptionRequest?.Channel == null)
                await SendErrorMessage("Channel must be populated on algo subscription", sm);
            else if (!NewDelhiStatics.NewDelhiChannels.TryGetValue(sm.SubscriptionRequest.Channel, out SWChannel channel))
                await SendErrorMessage($"Unknown Channel " + sm.SubscriptionRequest.Channel, sm);
            else
            {
                // A request with Subscribe false becomes an unsubscribe through the same handler,
                // so a single path serves both directions.
                var subscriptionType = sm.SubscriptionRequest.Subscribe ? SWSubscribeType.Subscribe : SWSubscribeType.UnSubscribe;
                switch (channel)
                {
                    case SWChannel.AlgoLogs:
                        await HandleAlgoLogsSubscription(sm, subscriptionType);
                        break;
                    case SWChannel.AlgoInfo:
                        await HandleAlgoInfoSubscription(sm, subscriptionType);
                        break;
                    case SWChannel.AlgoOrders:
                        await HandleAlgoOrdersSubscription(sm, subscriptionType);
                        break;
                    case SWChannel.AlgoOrderPlacementFeedback:
                        await HandleAlgoOrderPlacementFeedbackSubscription(sm, subscriptionType);
                        break;
                    case SWChannel.AlgoFeedback:
                        await HandleAlgoFeedbackSubscription(sm, subscriptionType);
                        break;
                    // Reached for a name that is in the shared channel table but is not one of the
                    // five algo channels, so the request is rejected rather than ignored.
                    default:
                        await SendErrorMessage($"Unknown Channel {channel}", sm);
                        break;
                }
            }
        }

        private async Task HandleAlgoLogsSubscription(SWAlgoSocketMessage sm, SWSubscribeType subscriptionType)
        {
            await HandleAlgoSubscription(sm, subscriptionType, SubscribeToAlgoLogsNotifications);
        }

        private async Task HandleAlgoInfoSubscription(SWAlgoSocketMessage sm, SWSubscribeType subscriptionType)
        {
            await HandleAlgoSubscription(sm, subscriptionType, SubscribeToAlgoInfoNotifications);
        }

        private async Task HandleAlgoOrdersSubscription(SWAlgoSocketMessage sm, SWSubscribeType subscriptionType)
        {
            await HandleAlgoSubscription(sm, subscriptionType, SubscribeToAlgoOrderDeltas);
        }

        private async Task HandleAlgoOrderPlacementFeedbackSubscription(SWAlgoSocketMessage sm, SWSubscribeType subscriptionType)
        {
            await HandleAlgoSubscription(sm, subscriptionType, SubscribeToAlgoOrderPlacementFeedback);
        }

        private async Task HandleAlgoFeedbackSubscription(SWAlgoSocketMessage sm, SWSubscribeType subscriptionType)
        {
            await HandleAlgoSubscription(sm, subscriptionType, SubscribeToAlgoFeedback);
        }

        /// <summary>
        /// Resolves the algo, runs the channel-specific subscribe function, and replies only on
        /// success. If the guid is empty, malformed or unknown, the lookup has already sent the
        /// error and subscribeFunc is never called.
        /// </summary>
        private async Task HandleAlgoSubscription(SWAlgoSocketMessage sm, SWSubscribeType subscriptionType, Func<ISessionAlgo, SWSubscribeType, Task<bool>> subscribeFunc)
        {
            var algo = await TryGetAlgoAndSendErrorMessageIfNotFound(_algoGuid, sm.MessageId);
            bool success = algo != null;
            if (success)
                success = await subscribeFunc(algo, subscriptionType);
            // UnsubscribeFromAllFeeds passes empty messages with no SubscriptionRequest, so its
            // internal unsubscribes send no confirmation to the client.
            if (success && sm.SubscriptionRequest != null)
                // send back successful subscription/unsubscription response
                await CreateSuccessfulSubscriptionResponseAndSendItBack(sm, algo.GetAlgoGuid(), subscriptionType);
        }

        /// <summary>
        /// Each of these wrappers passes the matching Handle method as the callback; the bool the
        /// algo returns decides whether a success response is sent.
        /// </summary>
        private async Task<bool> SubscribeToAlgoLogsNotifications(ISessionAlgo algo, SWSubscribeType subscriptionType)
        {
            return await algo.SubscribeToLogNotifications(subscriptionType, HandleAlgoLogs);
        }

        private async Task<bool> SubscribeToAlgoInfoNotifications(ISessionAlgo algo, SWSubscribeType subscriptionType)
        {
            return await algo.SubscribeToInfoNotifications(subscriptionType, HandleAlgoInfo);
        }

        private async Task<bool> SubscribeToAlgoOrderDeltas(ISessionAlgo algo, SWSubscribeType subscriptionType)
        {
            return await algo.SubscribeToOrderDeltaNotifications(subscriptionType, HandleAlgoOrderDeltas);
        }

        private async Task<bool> SubscribeToAlgoOrderPlacementFeedback(ISessionAlgo algo, SWSubscribeType subscriptionType)
        {
            return await algo.SubscribeToOrderPlacementFeedbackNotifications(subscriptionType, HandleAlgoOrderPlacementFeedback);
        }

        private async Task<bool> SubscribeToAlgoFeedback(ISessionAlgo algo, SWSubscribeType subscriptionType)
        {
            return await algo.SubscribeToFeedbackNotifications(subscriptionType, HandleAlgoFeedback);
        }

        /// <summary>
        /// These callbacks are invoked by the algo when it pushes data. The _disposed check drops
        /// anything still arriving after Dispose instead of sending it on the socket.
        /// </summary>
        private Task HandleAlgoLogs(AlgoLogEntryDTO algoLogs)
        {
            return _disposed ? Task.CompletedTask : _serverSocket.Send(new SWAlgoSocketMessage { AlgoLogs = algoLogs });
        }

        private Task HandleAlgoInfo(AlgoInfoDTO algoInfo)
        {
            return _disposed ? Task.CompletedTask : _serverSocket.Send(new SWAlgoSocketMessage { AlgoInfo = algoInfo });
        }

        private Task HandleAlgoOrderDeltas(AlgoOrders algoOrders)
        {
            return _disposed ? Task.CompletedTask : _serverSocket.Send(new SWAlgoSocketMessage { AlgoOrders = algoOrders });
        }

        private Task HandleAlgoOrderPlacementFeedback(AlgoOrderPlacementFeedback algoOrderPlacementFeedback)
        {
            return _disposed ? Task.CompletedTask : _serverSocket.Send(new SWAlgoSocketMessage { AlgoOrderPlacementFeedback = algoOrderPlacementFeedback });
        }

        private Task HandleAlgoFeedback(ExecutionAlgoFeedbackDTO algoFeedback)
        {
            return _disposed ? Task.CompletedTask : _serverSocket.Send(new SWAlgoSocketMessage { AlgoFeedback = algoFeedback });
        }

        private async Task SendErrorMessage(string message, SWAlgoSocketMessage sm)
        {
            // Echoes the request's BobId and APIKeyUniqueId so the client can correlate the error;
            // the key falls back to an empty string when there is no request.
            await _serverSocket.CreateErrorMessageAndSendItBack(sm.MessageId, message, sm.SubscriptionRequest?.BobId, sm.SubscriptionRequest?.APIKeyUniqueId ?? "");
        }

        /// <summary>
        /// Used where only a message id is known, such as the algo lookup, so no BobId or key is
        /// echoed.
        /// </summary>
        private async Task SendErrorMessage(uint messageId, string message)
        {
            await _serverSocket.CreateErrorMessageAndSendItBack(messageId, message);
        }

        /// <summary>
        /// Builds one status row per subscription the algo reports for this manager, each stamped
        /// with the caller's message id and this algo's guid. It returns an empty list if the algo
        /// cannot be found, after the lookup has sent an error.
        /// </summary>
        internal async Task<List<SubscriptionStatusResponse>> RequestSubscriptionStatus(uint messageId)
        {
            List<SubscriptionStatusResponse> ssrs = new List<SubscriptionStatusResponse>();
            var algo = await TryGetAlgoAndSendErrorMessageIfNotFound(_algoGuid, messageId);
            if (algo != null)
            {
                var swSubscriptions = algo.GetSWSubscriptions(this);
                ssrs.AddRange(swSubscriptions.Select(x => new SubscriptionStatusResponse
                {
                    AlgoGuid = _algoGuid,
                    OriginalMessageId = messageId,
                    Channel = x.Channel,
                    SymbolSW = x.SymbolSW,
                    CurrencyType = x.CurrencyType
                }).ToList());
            }
            return ssrs;
        }

        /// <summary>
        /// Returns null in three cases, each after sending an error: empty guid, a string
        /// Guid.TryParse rejects, and a guid the ExecutionAlgoManager does not know. For example,
        /// "abc" yields "Invalid AlgoGuid format: abc".
        /// </summary>
        private async Task<ISessionAlgo> TryGetAlgoAndSendErrorMessageIfNotFound(string algoGuidString, uint messageId)
        {
            if(string.IsNullOrEmpty(algoGuidString))
            {
                await SendErrorMessage(messageId, "AlgoGuid must be populated on Algo subscription.");
                return null;
            }
            else if(!System.Guid.TryParse(algoGuidString, out Guid algoGuid))
            {
                // This branch and the next fall through to the shared null return at the end.
                await SendErrorMessage(messageId, $"Invalid AlgoGuid format: {algoGuidString}");
            }
            else if (!_executionAlgoManager.TryGetSessionAlgo(algoGuid, out ISessionAlgo algo))
            {
                await SendErrorMessage(messageId, $"Could not find Algo with Guid: {algoGuidString}");
            }
            else
                return algo;
            return null;
        }

        /// <summary>
        /// AlgoGuid comes from the parsed Guid, so the reply carries Guid.ToString()'s lowercase
        /// hyphenated form even when the request used uppercase.
        /// </summary>
        private async Task CreateSuccessfulSubscriptionResponseAndSendItBack(SWAlgoSocketMessage osr, Guid algoGuid, SWSubscribeType subscribeType)
        {
            var assr = new SubscriptionResponse
            {
                BobId = osr.SubscriptionRequest.BobId,
                APIKeyUniqueId = osr.SubscriptionRequest.APIKeyUniqueId,
                OriginalMessageId = osr.MessageId,
                AlgoGuid = algoGuid.ToString(),
                Channel = osr.SubscriptionRequest.Channel,
                Subscribe = subscribeType == SWSubscribeType.Subscribe,
                Success = true
            };
            await _serverSocket.Send(new SWAlgoSocketMessage
            {
                SubscriptionResponse = assr
            });
        }

        /// <summary>
        /// Drives teardown by asking for the current subscription status and unsubscribing each
        /// channel listed. Channel names are parsed with Enum.TryParse, not with the
        /// NewDelhiChannels table used for incoming requests.
        /// </summary>
        private async Task UnsubscribeFromAllFeeds()
        {
            // Zero stands in for a request id, since no client message triggered this call.
            var ssrs = await RequestSubscriptionStatus(0);
            foreach (var ssr in ssrs)
            {
                // A name that does not parse is logged once as a warning and skipped; channels
                // that parse but are not algo channels hit the default and are skipped silently.
                if(Enum.TryParse(ssr.Channel, out SWChannel channel))
                {
                    switch (channel)
                    {
                        case SWChannel.AlgoLogs:
                            // An empty message has no SubscriptionRequest, so the shared handler
                            // unsubscribes without sending a confirmation.
                            await HandleAlgoLogsSubscription(new(), SWSubscribeType.UnSubscribe);
                            break;
                        case SWChannel.AlgoInfo:
                            await HandleAlgoInfoSubscription(new(), SWSubscribeType.UnSubscribe);
                            break;
                        case SWChannel.AlgoOrders:
                            await HandleAlgoOrdersSubscription(new(), SWSubscribeType.UnSubscribe);
                            break;
                        case SWChannel.AlgoOrderPlacementFeedback:
                            await HandleAlgoOrderPlacementFeedbackSubscription(new(), SWSubscribeType.UnSubscribe);
                            break;
                        case SWChannel.AlgoFeedback:
                            await HandleAlgoFeedbackSubscription(new(), SWSubscribeType.UnSubscribe);
                            break;
                        default:
                            break;
                    }
                }
                else
                    await _algosServicePackage.Logger.LogWarningMessageOnce($"Unexpected Channel {ssr.Channel} encountered in " + this.GetType().Name);
            }
        }

        /// <summary>
        /// The flag is set before unsubscribing, so notifications still in flight are dropped by
        /// the callbacks rather than sent during teardown.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;
            UnsubscribeFromAllFeeds();
        }
    }
}
