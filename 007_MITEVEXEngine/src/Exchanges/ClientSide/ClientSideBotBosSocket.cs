/*
 * Receives bot socket messages and hands each filled-in section to the pipeline registered for
 * that section's bot GUID. It also collects one "Channel|BotGuid" topic per handled section and
 * passes them to the base socket. RegisterClientSidePipeLine fills a concurrent map keyed by GUID
 * text. SubscribeToChannel builds a request with the channel enum's name, and the base Subscribe
 * sends it. HandleData looks pipelines up with the GUID's ToString() text, and its topics use the
 * same format as GetSubscriptionID.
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
using MITEVEX.Utilities;

namespace MITEVEX.Engine.Exchanges.ClientSide
{
    public class ClientSideBotBosSocket : ClientSideBosSocket<SWBotSocketMessage>
    {
        /// <summary>
        /// Keyed by bot GUID text, which must match what ToString() gives for the GUIDs in incoming
        /// messages.
        /// </summary>
        private SWConcDictionary<string, IClientSideBotPipeline> _clientSidePipeLines = new SWConcDictionary<string, IClientSideBotPipeline>();

        /// <summary>
        /// Passes the socket name "bots" and display strings to the base socket.
        /// </summary>
        public ClientSideBotBosSocket(ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel, ClientCertificateManager clientCertificateManager, IServerConfig serverConfig)
            : base("bots", _key, exchangeServicePackage.Logger, "Client Side Bot BosSocket", "This socket provides bot data.", exchangeServicePackage, sWFunnel, clientCertificateManager, serverConfig)
        {
        }

        /// <summary>
        /// The TryAdd result is discarded, so a repeated registration for the same GUID gives the
        /// caller no signal.
        /// </summary>
        internal void RegisterClientSidePipeLine(string botGuid, IClientSideBotPipeline pipeLine)
        {
            _clientSidePipeLines.TryAdd(botGuid, pipeLine);
        }

        /// <summary>
        /// Copies only the bot GUID and channel from the given request, so any other fields it
        /// holds are not carried into the new one.
        /// </summary>
        protected override SubscriptionRequest CreateSubscriptionRequest(bool subscribe, SubscriptionRequest request)
        {
            return new SubscriptionRequest
            {
                BotGuid = request.BotGuid,
                Subscribe = subscribe,
                Channel = request.Channel
            };
        }

        /// <summary>
        /// Example: channel "BotOrders" and GUID g give "BotOrders|g", which matches the topic
        /// HandleData adds for a BotOrders section about g.
        /// </summary>
        protected override string GetSubscriptionID(SubscriptionRequest request)
        {
            return $"{request.Channel}|{request.BotGuid}";
        }

        /// <summary>
        /// Only SWSubscribeType.Subscribe sets Subscribe to true; every other value produces an
        /// unsubscribe request for the channel.
        /// </summary>
        internal Task SubscribeToChannel(SWSubscribeType subscribeType, string botGuid, SWChannel channel)
        {
            var message = new SWSocketMessageBase
            {
                SubscriptionRequest = new SubscriptionRequest
                {
                    BotGuid = botGuid,
                    Subscribe = subscribeType == SWSubscribeType.Subscribe,
                    Channel = channel.ToString(),
                }
            };
            return Subscribe(message);
        }

        /// <summary>
        /// Eight sections are checked in order, and each calls its own pipeline method, awaited in
        /// turn. A message carrying orders and feedback for one bot triggers both handlers and
        /// yields two topics. Topics are added even when no pipeline is registered for the GUID, so
        /// notification does not depend on registration.
        /// </summary>
        protected override async Task HandleData(SWBotSocketMessage message)
        {
            HashSet<string> topics = new HashSet<string>();
            // The logs section is tested against null, while the other sections are tested against
            // Guid.Empty.
            if (message.BotLogs != null && message.BotLogs.BotGuid != null)
            {
                if (_clientSidePipeLines.TryGetValue(message.BotLogs.BotGuid.ToString()!, out var pipeline))
                {
                    await pipeline.HandleBotLogs(message.BotLogs);
                }

                topics.Add($"{SWChannel.BotLogs}|{message.BotLogs.BotGuid}");
            }

            if (message.BotInfo != null && message.BotInfo.BotGuid != Guid.Empty)
            {
                if (_clientSidePipeLines.TryGetValue(message.BotInfo.BotGuid.ToString()!, out var pipeline))
                {
                    await pipeline.HandleBotInfo(message.BotInfo);
                }

                topics.Add($"{SWChannel.BotInfo}|{message.BotInfo.BotGuid}");
            }

            if (message.BotFeedback != null && message.BotFeedback.BotGuid != Guid.Empty)
            {
                if (_clientSidePipeLines.TryGetValue(message.BotFeedback.BotGuid.ToString()!, out var pipeline))
                {
                    await pipeline.HandleBotFeedback(message.BotFeedback);
                }

                topics.Add($"{SWChannel.BotFeedback}|{message.BotFeedback.BotGuid}");
            }

            if (message.BotOrderPlacementFeedback != null && message.BotOrderPlacementFeedback.BotGuid != Guid.Empty)
            {
                if (_clientSidePipeLines.TryGetValue(message.BotOrderPlacementFeedback.BotGuid.ToString()!, out var pipeline))
                {
                    await pipeline.HandleBotOrderPlacementFeedback(message.BotOrderPlacementFeedback);
                }

                topics.Add($"{SWChannel.BotOrderPlacementFeedback}|{message.BotOrderPlacementFeedback.BotGuid}");
            }

            if (message.BotOrders != null && message.BotOrders.BotGuid != Guid.Empty)
            {
                if (_clientSidePipeLines.TryGetValue(message.BotOrders.BotGuid.ToString()!, out var pipeline))
                {
                    await pipeline.HandleBotOrders(message.BotOrders);
                }

                topics.Add($"{SWChannel.BotOrders}|{message.BotOrders.BotGuid}");
            }

            if (message.BotFeedbackSnapshots != null && message.BotFeedbackSnapshots.BotGuid != Guid.Empty)
            {
                if (_clientSidePipeLines.TryGetValue(message.BotFeedbackSnapshots.BotGuid.ToString()!, out var pipeline))
                {
                    await pipeline.HandleBotFeedbackSnapshots(message.BotFeedbackSnapshots);
                }

                topics.Add($"{SWChannel.BotFeedbackSnapshots}|{message.BotFeedbackSnapshots.BotGuid}");
            }

            // Order book snapshots are routed by the bot GUID they carry, on the
            // SpreadOrderbookSnapshots channel.
            if (message.SpreadOrderbookSnapshots != null && message.SpreadOrderbookSnapshots.BotGuid != Guid.Empty)
            {
                if (_clientSidePipeLines.TryGetValue(message.SpreadOrderbookSnapshots.BotGuid.ToString()!, out var pipeline))
                {
                    await pipeline.HandleSpreadOrderbookSnapshots(message.SpreadOrderbookSnapshots);
                }

                topics.Add($"{SWChannel.SpreadOrderbookSnapshots}|{message.SpreadOrderbookSnapshots.BotGuid}");
            }


            // Spread candles are announced on the SpreaderBotCandles channel they are subscribed on.
            if (message.SpreadCandle != null && message.SpreadCandle.BotGuid != Guid.Empty)
            {
                if (_clientSidePipeLines.TryGetValue(message.SpreadCandle.BotGuid.ToString()!, out var pipeline))
                {
                    await pipeline.HandleSpreaderBotCandles(message.SpreadCandle);
                }

                topics.Add($"{SWChannel.SpreaderBotCandles}|{message.SpreadCandle.BotGuid}");
            }

            // Called once per message with every topic gathered above, including when the set is
            // empty.
            NotifyMessagesPerTopic(topics);
        }

    }
}
