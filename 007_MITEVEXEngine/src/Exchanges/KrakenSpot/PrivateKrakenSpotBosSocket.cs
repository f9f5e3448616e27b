/*
 * Private spot websocket for the account channels openOrders and ownTrades. Each subscribe or
 * unsubscribe builds a fresh request pair carrying a token from the private exchange, then goes
 * through PerformActualSubscription. Incoming text is sorted by substring: heartbeats are dropped,
 * systemStatus online triggers SetAsAuthenticated, subscriptionStatus replies update the tracked
 * subscription, and anything else is routed by the channel name in its second array element. The
 * openOrders confirmation is also handed to the private exchange's CreateRateLimitModel.
 */
using System.Text.Json;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges.KrakenSpot;

public class PrivateKrakenSpotBosSocket : KrakenSpotBosSocketBase
{
    private KrakenSpotPrivateExchange _krakenSpotPrivateExchange;
    public override string WsUrlTest { get; } = "wss://ws-auth.kraken.com/";
    public override string WsUrlLive { get; } = "wss://ws-auth.kraken.com/";

    public PrivateKrakenSpotBosSocket(ApiKey key, ILogger logger,
        Func<string, JsonElement?, Task> messageProcessor, KrakenSpotPrivateExchange krakenSpotPrivateExchange,
        ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(key,
        logger, messageProcessor, "KrakenSpot Private WebSocket", "KrakenSpot Private WebSocket",
        exchangeServicePackage,
        sWFunnel)
    {
        _krakenSpotPrivateExchange = krakenSpotPrivateExchange;
        UseSubscriptionsNew_ACTIVE_mechanism = true;
    }

    /// <summary>
    /// Keys here are bare channel names, because CreateKrakenSubscription sets SubscriptionId to
    /// the channel; an unknown key is ignored.
    /// </summary>
    private void LogMessageCount(string subscriptionKey)
    {
        if (TryGetSubscription(subscriptionKey,
                out var subscription))
        {
            subscription.MessageNoticed();
        }
    }

    protected override async Task ProcessMessage(string message)
    {
        // These are plain substring tests on the raw text, run in this order, so any message
        // containing heartbeat is dropped before the other checks.
        if (message.Contains("heartbeat"))
        {
            return;
        }

        if (message.Contains("systemStatus"))
        {
            await WriteToSocketLog(message);
            KrakenSpotSystemStatusMessage confirmSubscriptionResult =
                this.DeserializeObject<KrakenSpotSystemStatusMessage>(message, nameof(ProcessMessage));

            if (confirmSubscriptionResult.Status != "online")
            {
                await Logger.Info(
                    $"KrakenSpot server is currently in {confirmSubscriptionResult.Status} mode. Websocket connection cannot be made.");
            }
            else
            {
                // This socket returns false from NeedsAuthentication and has no authentication
                // request, so reaching online status is what calls SetAsAuthenticated.
                await SetAsAuthenticated();
            }
        }

        else if (message.Contains("subscriptionStatus"))
        {
            await WriteToSocketLog(message);
            KrakenSpotSocketEvent subscriptionResult =
                this.DeserializeObject<KrakenSpotSocketEvent>(message, nameof(ProcessMessage));

            string channelName = subscriptionResult.Subscription.Name;

            if (subscriptionResult.Status == "subscribed")
            {
                LogMessageCount(channelName);
                if (TryGetSubscription(channelName,
                        out var subscription))
                {
                    subscription.IsActive = true;
                }

                // Only the openOrders confirmation, whose subscribe request set ratecounter, is
                // passed on to CreateRateLimitModel.
                if (channelName == "openOrders") // could be moved to a subscription that finishes post phase creation
                {
                    await _krakenSpotPrivateExchange.CreateRateLimitModel(subscriptionResult);
                }
            }
            else if (subscriptionResult.Status == "unsubscribed")
            {
                if (TryGetSubscription(channelName,
                        out var subscription))
                {
                    subscription.IsActive = false;
                    // Removal happens only for subscriptions flagged by an unsubscribe call; an
                    // unflagged one stays tracked as inactive.
                    if (subscription.MarkedForUnsubscription)
                    {
                        await TryRemoveSubscription(channelName);
                    }
                }
            }
            else if (subscriptionResult.Status == "error")
            {
                // A session error drops the tracked entry and subscribes again, which calls
                // GetToken again through CreateKrakenSubscription.
                if (subscriptionResult.ErrorMessage.Contains("ESession"))
                {
                    // resubscribe
                    await TryRemoveSubscription(channelName);
                    await SubscribeToChannel(channelName, SWSubscribeType.Subscribe);
                }
                else if (subscriptionResult.ErrorMessage == "Already subscribed")
                {
                    // An already-subscribed error is treated like a confirmation, so the entry is
                    // still counted and marked active.
                    LogMessageCount(channelName);

                    if (TryGetSubscription(channelName,
                            out var subscription))
                    {
                        subscription.IsActive = true;
                    }
                }
            }
        }
        else //otherwise forward the message to messageProcessor, with the channel associated
        {
            if (ShowMessagesInLog)
            {
                await WriteToSocketLog(message);
            }

            using var jsonDocument = JsonDocument.Parse(message);
            var root = jsonDocument.RootElement;
            // The second array element is read as the channel name; root[1] throws if the root is
            // not an array, and messages for untracked channels are dropped.
            var channelName = $"{root[1]}";
            if (TryGetSubscription(channelName,
                    out var subscription))
            {
                LogMessageCount(subscription.SubscriptionId);
                // The root element stays valid only until this method returns, when the using
                // declaration disposes the document.
                await _messageProcessor(channelName, root);
            }
        }
    }

    public async Task SubscribeToOwnTrades(SWSubscribeType subscribeType)
    {
        await SubscribeToChannel("ownTrades", subscribeType);
    }

    public async Task SubscribeToOpenOrders(SWSubscribeType subscribeType)
    {
        await SubscribeToChannel("openOrders", subscribeType);
    }

    private async Task<KrakenSpotPublicSocketSubscription> CreateKrakenSubscription(string channel)
    {
        // Each call fetches a token; a null token stops the subscription with an exception before
        // anything is sent.
        KrakenSpotAuthToken? authToken = await _krakenSpotPrivateExchange.GetToken();
        if (authToken == null)
        {
            throw new Exception(
                "Unable to retrieve websocket token on KrakenSpot. Your ApiKey is likely invalid. Please validate and generate new keys if necessary.");
        }

        var subscribeRequest = new KrakenSpotPrivateSubscriptionRequest(BosSocketRequestType.Subscribe);
        subscribeRequest.Event = "subscribe";
        subscribeRequest.Params.Add("name", channel);
        subscribeRequest.Params.Add("token", authToken.Token);

        // These are channel-specific options: openOrders sets ratecounter and ownTrades sets
        // snapshot to false, while other channel names get neither.
        switch (channel)
        {
            case "openOrders":
                subscribeRequest.Params.Add("ratecounter", true);
                break;
            case "ownTrades":
                subscribeRequest.Params.Add("snapshot", false);
                break;
        }


        var unSubscribeRequest = new KrakenSpotPrivateSubscriptionRequest(BosSocketRequestType.Unsubscribe);
        unSubscribeRequest.Event = "unsubscribe";
        unSubscribeRequest.Params.Add("name", channel);
        unSubscribeRequest.Params.Add("token", authToken.Token);

        const bool isPrivate = true;
        // SubscriptionId and ChannelName are both the bare channel name, matching the keys
        // ProcessMessage takes from confirmations and data.
        return new KrakenSpotPublicSocketSubscription
        {
            SubscriptionId = channel,
            ChannelName = channel,
            IsPrivate = isPrivate,
            SubscribeRequest = subscribeRequest,
            UnSubscribeRequest = unSubscribeRequest,
        };
    }

    private async Task SubscribeToChannel(string channel, SWSubscribeType subscribeType)
    {
        var subscription = await CreateKrakenSubscription(channel);
        await PerformActualSubscription(subscribeType, subscription);
    }

    protected override Task<BosSocketRequestBase?> GetAuthenticationRequest()
    {
        throw new NotImplementedException(
            "KrakenSpot makes use of auth tokens - should not be authenticated in the bossocket sense");
    }

    protected override bool NeedsAuthentication()
    {
        return false;
    }

    public override void Dispose()
    {
        _krakenSpotPrivateExchange = null;
        base.Dispose();
    }
}
