/*
 * Receives algo socket messages and hands each filled-in section to the pipeline registered for
 * that section's algo GUID. It also gathers "Channel|AlgoGuid" topics for the base socket.
 * Pipelines enter a concurrent map through RegisterClientSidePipeLine. SubscribeToChannel builds a
 * subscription request and passes it to the base Subscribe. The HandleData override looks up
 * pipelines by the GUID's ToString() text. Topic strings use the same format as GetSubscriptionID,
 * so each topic equals the ID of the subscription for that channel and GUID.
 */
#nullable enable

using System.Threading.Channels;
using NuGet.Versioning;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.ClientSide;
using MITEVEX.Engine.NewDelhi;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Algo.Bots;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Utilities;

namespace MITEVEX.Engine.Exchanges.ClientSide
{
    public class ClientSideAlgoBosSocket : ClientSideBosSocket<SWAlgoSocketMessage>
    {
        /// <summary>
        /// Keys must equal the text that HandleData gets from the message GUID's ToString(), or
        /// that GUID's pipeline is never found.
        /// </summary>
        private SWConcDictionary<string, IClientSideAlgoPipeline<ExecutionAlgoFeedbackDTO>> _clientSidePipeLines = new SWConcDictionary<string, IClientSideAlgoPipeline<ExecutionAlgoFeedbackDTO>>();

        /// <summary>
        /// Passes the socket name "algos" and display strings to the base socket; no pipelines
        /// exist until RegisterClientSidePipeLine is called.
        /// </summary>
        public ClientSideAlgoBosSocket(ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel, ClientCertificateManager clientCertificateManager, IServerConfig serverConfig)
            : base("algos", _key, exchangeServicePackage.Logger, "Client Side Algo BosSocket", "This socket provides algo data.", exchangeServicePackage, sWFunnel, clientCertificateManager, serverConfig)
        {
        }

        /// <summary>
        /// The TryAdd result is discarded, so the caller is not told whether a pipeline was already
        /// registered under this GUID.
        /// </summary>
        internal void RegisterClientSidePipeLine(string algoGuid, IClientSideAlgoPipeline<ExecutionAlgoFeedbackDTO> pipeLine)
        {
            _clientSidePipeLines.TryAdd(algoGuid, pipeLine);
        }

        /// <summary>
        /// Builds a new request that copies only the algo GUID and channel from the given one and
        /// sets the subscribe flag from the argument.
        /// </summary>
        protected override SubscriptionRequest CreateSubscriptionRequest(bool subscribe, SubscriptionRequest request)
        {
            return new SubscriptionRequest
            {
                AlgoGuid = request.AlgoGuid,
                Subscribe = subscribe,
                Channel = request.Channel
            };
        }

        /// <summary>
        /// Example: channel "AlgoInfo" and GUID g give "AlgoInfo|g", the same string HandleData
        /// adds to topics for an AlgoInfo section about g.
        /// </summary>
        protected override string GetSubscriptionID(SubscriptionRequest request)
        {
            return $"{request.Channel}|{request.AlgoGuid}";
        }

        /// <summary>
        /// Subscribe is true only for SWSubscribeType.Subscribe, so any other value builds an
        /// unsubscribe request. The channel enum's name becomes the Channel string that
        /// GetSubscriptionID and the HandleData topics depend on.
        /// </summary>
        internal Task SubscribeToChannel(SWSubscribeType subscribeType, string algoGuid, SWChannel channel)
        {
            var message = new SWSocketMessageBase
            {
                SubscriptionRequest = new SubscriptionRequest
                {
                    AlgoGuid = algoGuid,
                    Subscribe = subscribeType == SWSubscribeType.Subscribe,
                    Channel = channel.ToString(),
                }
            };
            return Subscribe(message);
        }

        /// <summary>
        /// Five sections are checked in a fixed order, and each is handled on its own. One message
        /// can therefore reach several pipeline methods, each awaited before the next section. A
        /// section's topic is added whether or not a pipeline is registered for its GUID.
        /// </summary>
        protected override async Task HandleData(SWAlgoSocketMessage message)
        {
            HashSet<string> topics = new HashSet<string>();
            if (message.AlgoLogs != null && message.AlgoLogs.AlgoGuid != null)
            {
                if (_clientSidePipeLines.TryGetValue(message.AlgoLogs.AlgoGuid.ToString()!, out var pipeline))
                {
                    await pipeline.HandleAlgoLogs(message.AlgoLogs);
                }

                topics.Add($"{SWChannel.AlgoLogs}|{message.AlgoLogs.AlgoGuid}");
            }

            if (message.AlgoInfo != null && message.AlgoInfo.AlgoGuid != Guid.Empty)
            {
                if (_clientSidePipeLines.TryGetValue(message.AlgoInfo.AlgoGuid.ToString()!, out var pipeline))
                {
                    await pipeline.HandleAlgoInfo(message.AlgoInfo);
                }

                topics.Add($"{SWChannel.AlgoInfo}|{message.AlgoInfo.AlgoGuid}");
            }

            if (message.AlgoFeedback != null && message.AlgoFeedback.AlgoGuid != Guid.Empty)
            {
                if (_clientSidePipeLines.TryGetValue(message.AlgoFeedback.AlgoGuid.ToString()!, out var pipeline))
                {
                    await pipeline.HandleAlgoFeedback(message.AlgoFeedback);
                }

                topics.Add($"{SWChannel.AlgoFeedback}|{message.AlgoFeedback.AlgoGuid}");
            }

            if (message.AlgoOrderPlacementFeedback != null && message.AlgoOrderPlacementFeedback.AlgoGuid != Guid.Empty)
            {
                if (_clientSidePipeLines.TryGetValue(message.AlgoOrderPlacementFeedback.AlgoGuid.ToString()!, out var pipeline))
                {
                    await pipeline.HandleAlgoOrderPlacementFeedback(message.AlgoOrderPlacementFeedback);
                }

                topics.Add($"{SWChannel.AlgoOrderPlacementFeedback}|{message.AlgoOrderPlacementFeedback.AlgoGuid}");
            }

            if (message.AlgoOrders != null && message.AlgoOrders.AlgoGuid != Guid.Empty)
            {
                if (_clientSidePipeLines.TryGetValue(message.AlgoOrders.AlgoGuid.ToString()!, out var pipeline))
                {
                    await pipeline.HandleAlgoOrders(message.AlgoOrders);
                }

                topics.Add($"{SWChannel.AlgoOrders}|{message.AlgoOrders.AlgoGuid}");
            }

            // Runs once per message after all sections, even when no section matched and topics is
            // empty.
            NotifyMessagesPerTopic(topics);
        }

    }
}
