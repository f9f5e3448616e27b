/*
 * Receives private socket messages whose lists may mix entries for several API keys. It splits
 * them per ApiKeyUniqueId and hands each slice to the pipeline registered for that key.
 * RegisterClientSidePipeLine fills the map. SubscribeToChannel requests a channel for one key.
 * HandleData groups and dispatches incoming data, and AuthenticateKey marks the socket
 * authenticated. Topics use the "Channel|ApiKeyUniqueId" form that GetSubscriptionID also
 * produces, so each topic names the subscription that covers it.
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
using MITEVEX.Models.DTO.Private;
namespace MITEVEX.Engine.Exchanges.ClientSide
{
    public class ClientSidePrivateBosSocket : ClientSideBosSocket<SWPrivateSocketMessage>
    {
        /// <summary>
        /// Keyed by API key unique id exactly as the entries in incoming lists carry it; there is
        /// no conversion step as in the GUID-based sockets.
        /// </summary>
        private SWConcDictionary<string, IClientSidePrivatePipeline> _clientSidePipeLines = new SWConcDictionary<string, IClientSidePrivatePipeline>();

        /// <summary>
        /// Passes the socket name "private" and display strings to the base socket.
        /// </summary>
        public ClientSidePrivateBosSocket(ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel, ClientCertificateManager clientCertificateManager, IServerConfig serverConfig)
            : base("private", _key, exchangeServicePackage.Logger, "Client Side Private BosSocket", "This socket provides private data.", exchangeServicePackage, sWFunnel, clientCertificateManager, serverConfig)
        {
        }

        /// <summary>
        /// The TryAdd result is discarded, so the caller is not told when the key was already
        /// registered.
        /// </summary>
        internal void RegisterClientSidePipeLine(string apiKeyUniqueId, IClientSidePrivatePipeline pipeLine)
        {
            _clientSidePipeLines.TryAdd(apiKeyUniqueId, pipeLine);
        }

        /// <summary>
        /// Copies only the API key id and channel into the new request, along with the subscribe
        /// flag.
        /// </summary>
        protected override SubscriptionRequest CreateSubscriptionRequest(bool subscribe, SubscriptionRequest request)
        {
            return new SubscriptionRequest
            {
                APIKeyUniqueId=request.APIKeyUniqueId,
                Subscribe = subscribe,
                Channel = request.Channel
            };
        }

        /// <summary>
        /// Example: channel "Fills" and key K give "Fills|K", the same topic HandleData adds for
        /// fills belonging to K.
        /// </summary>
        protected override string GetSubscriptionID(SubscriptionRequest request)
        {
            return $"{request.Channel}|{request.APIKeyUniqueId}";
        }

        /// <summary>
        /// Subscribe is true only for SWSubscribeType.Subscribe; the enum name of the channel
        /// becomes the Channel string.
        /// </summary>
        internal Task SubscribeToChannel(SWSubscribeType subscribeType, string apiKeyUniqueId, SWChannel channel)
        {
            var message = new SWSocketMessageBase
            {
                SubscriptionRequest = new SubscriptionRequest
                {
                    APIKeyUniqueId = apiKeyUniqueId,
                    Subscribe = subscribeType == SWSubscribeType.Subscribe,
                    Channel = channel.ToString(),
                }
            };
            return Subscribe(message);
        }

        /// <summary>
        /// Balances, positions, orders, fills and rate limits all follow one pattern: group the
        /// list by key, await the pipeline call per group, and add one topic per group. For
        /// example, balances for keys A, B, A form two groups. HandleBalances receives A's two
        /// entries and then B's one, and the topics are "Balances|A" and "Balances|B".
        /// </summary>
        protected override async Task HandleData(SWPrivateSocketMessage message)
        {
            HashSet<string> topics = new HashSet<string>();
            if (message.Balances != null)
            {
                var g = message.Balances.GroupBy(x => x.ApiKeyUniqueId);
                foreach (var group in g)
                {
                    if (_clientSidePipeLines.TryGetValue(group.Key, out var pipeline))
                    {
                        await pipeline.HandleBalances(group.ToList());
                    }
                    topics.Add($"{SWChannel.Balances}|{group.Key}");
                }
            }

            if (message.Positions != null)
            {
                var g = message.Positions.GroupBy(x => x.ApiKeyUniqueId);
                foreach (var group in g)
                {
                    if (_clientSidePipeLines.TryGetValue(group.Key, out var pipeline))
                    {
                        await pipeline.HandlePositions(group.ToList());
                    }
                    topics.Add($"{SWChannel.Positions}|{group.Key}");
                }
            }

            if (message.Orders != null)
            {
                var g = message.Orders.GroupBy(x => x.ApiKeyUniqueId);
                foreach (var group in g)
                {
                    if (_clientSidePipeLines.TryGetValue(group.Key, out var pipeline))
                    {
                        await pipeline.HandleOrders(group.ToList());
                    }
                    topics.Add($"{SWChannel.Orders}|{group.Key}");
                }
            }

            if (message.Fills != null)
            {
                var g = message.Fills.GroupBy(x => x.ApiKeyUniqueId);
                foreach (var group in g)
                {
                    if (_clientSidePipeLines.TryGetValue(group.Key, out var pipeline))
                    {
                        await pipeline.HandleFills(group.ToList());
                    }
                    topics.Add($"{SWChannel.Fills}|{group.Key}");
                }
            }

            // Account instruments arrive as two lists that can each span several keys. They are
            // rebuilt into one notification per key so that every pipeline sees only its own
            // entries.
            if (message.AccountInstrumentsNotification!=null)
            {
                HashSet<string> apiKeyUniqueIds = new HashSet<string>();
                // A null list is skipped through ?. and adds no keys.
                message.AccountInstrumentsNotification.AddedOrUpdated?.ForEach(x => apiKeyUniqueIds.Add(x.ApiKeyUniqueId));
                message.AccountInstrumentsNotification.Deleted?.ForEach(x => apiKeyUniqueIds.Add(x.ApiKeyUniqueId));
                // Keys come from the HashSet above, so each Add here gets a distinct key.
                var messages = new Dictionary<string, AccountInstrumentsNotification>();
                foreach (var uid in apiKeyUniqueIds)
                {
                    // Example: AddedOrUpdated holds a1 for A and b1 for B, and Deleted holds a2
                    // for A. Key A gets Added [a1] and Deleted [a2]. Key B gets Added [b1] and an
                    // empty Deleted list, not null.
                    var a = new AccountInstrumentsNotification
                    {
                        AddedOrUpdated = message.AccountInstrumentsNotification.AddedOrUpdated?.Where(x => x.ApiKeyUniqueId == uid).ToList() ?? new List<AccountInstrumentDTO>(),
                        Deleted = message.AccountInstrumentsNotification.Deleted?.Where(x => x.ApiKeyUniqueId == uid).ToList() ?? new List<AccountInstrumentDTO>()
                    };
                    messages.Add(uid, a);
                }
                foreach (var kvp in messages)
                {
                    if (_clientSidePipeLines.TryGetValue(kvp.Key, out var pipeline))
                    {
                        await pipeline.HandleAccountInstruments(kvp.Value);
                    }
                    topics.Add($"{SWChannel.AccountInstruments}|{kvp.Key}");
                }
            }

            // Recon feedback holds one key rather than a list. Here the topic is added only when a
            // pipeline is registered for that key, unlike the other sections.
            if (message.ReconFeedback != null && _clientSidePipeLines.TryGetValue(message.ReconFeedback.ApiKeyUniqueId, out var reconPipeline))
            {
                await reconPipeline.HandleReconFeedback(message.ReconFeedback);
                topics.Add($"{SWChannel.ReconFeedback}|{message.ReconFeedback.ApiKeyUniqueId}");
            }

            if (message.RateLimits != null)
            {
                var g = message.RateLimits.GroupBy(x => x.ApiKeyUniqueId);
                foreach (var group in g)
                {
                    if (_clientSidePipeLines.TryGetValue(group.Key, out var pipeline))
                    {
                        await pipeline.HandleRateLimits(group.ToList());
                    }
                    topics.Add($"{SWChannel.RateLimits}|{group.Key}");
                }
            }

            // Runs once after every section, with all topics collected for this message.
            NotifyMessagesPerTopic(topics);
        }

        /// <summary>
        /// Marks the socket authenticated directly; this override performs no credential exchange
        /// of its own.
        /// </summary>
        protected override async Task AuthenticateKey()
        {
            await SetAsAuthenticated();
        }
    }
}
