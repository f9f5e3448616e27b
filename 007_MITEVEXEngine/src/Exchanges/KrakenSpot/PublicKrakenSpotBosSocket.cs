/*
 * Public spot websocket for market data feeds: trade, ticker, spread and order books at depth 25
 * or 1000, each per ticker. Subscriptions are keyed by channel, ticker and, for books, the depth
 * name. A confirmation supplies a numeric channel ID stored in _krakenSubscriptions, because data
 * messages carry only that ID. A one-shot timer, re-armed after every run, resends requests for
 * flagged subscriptions until the unsubscribed confirmation removes them.
 */
using System.Net.WebSockets;
using System.Text.Json;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using static MITEVEX.Engine.Exchanges.KrakenSpot.PublicKrakenSpotBosSocket;

namespace MITEVEX.Engine.Exchanges.KrakenSpot;

public class PublicKrakenSpotBosSocket : KrakenSpotBosSocketBase
{
    /// <summary>
    /// The timer is created with a 1000 ms due time and no period, so each callback runs once and
    /// re-arms it itself, and runs never overlap.
    /// </summary>
    private Timer _unsubscribeTimer;

    public override string WsUrlTest { get; } = "wss://ws.kraken.com/";
    public override string WsUrlLive { get; } = "wss://ws.kraken.com/";

    /// <summary>
    /// Maps the server's numeric channel ID to the subscription it confirmed, so data messages
    /// carrying only the ID can be routed.
    /// </summary>
    private SWConcDictionary<int, KrakenSpotPublicSocketSubscription> _krakenSubscriptions =
        new SWConcDictionary<int, KrakenSpotPublicSocketSubscription>();

    private int _unsubscribeTimerInterval = 1000;

    public PublicKrakenSpotBosSocket(ApiKey key, ILogger logger,
        Func<string, JsonElement?, Task> messageProcessor, ExchangeServicePackage exchangeServicePackage,
        SWFunnel sWFunnel) : base(key, logger, messageProcessor, "KrakenSpot Public WebSocket",
        "KrakenSpot Public WebSocket", exchangeServicePackage, sWFunnel)
    {
        UseSubscriptionsNew_ACTIVE_mechanism = true;
        MaximumMessageProcessDelay = 20000;
        _unsubscribeTimer = new Timer(UnsubscribeTimer_Callback, null, _unsubscribeTimerInterval, Timeout.Infinite);
    }

    /// <summary>
    /// Because the method is async void, every exception must be caught here; the catch logs and
    /// swallows it, and a failure while logging is swallowed too.
    /// </summary>
    private async void UnsubscribeTimer_Callback(object state)
    {
        try
        {
            // Nothing is sent unless the socket is connected, open and online, yet the finally
            // block still re-arms the timer, so the check repeats every second.
            if (IsConnected && IsOpen && _isOnline)
            {
                var subscriptions = GetBosSocketSubscriptionsInternal();

                foreach (var subscription in subscriptions)
                {
                    if (subscription.MarkedForUnsubscription)
                    {
                        // A flagged but inactive subscription gets its subscribe request and an
                        // active one its unsubscribe request. This repeats each tick until the
                        // unsubscribed confirmation removes the entry.
                        if (!subscription.IsActive)
                        {
                            await Send(subscription.SubscribeRequest, nameof(UnsubscribeTimer_Callback));
                        }
                        else
                        {
                            await Send(subscription.UnSubscribeRequest, nameof(UnsubscribeTimer_Callback));
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            try
            {
                await Logger.Error(e, nameof(UnsubscribeTimer_Callback));
            }
            catch (Exception)
            {
            }
        }
        finally
        {
            //always restart timer, unless the socket has been disposed
            try
            {
                // Change throws ObjectDisposedException once Dispose has disposed the timer, and
                // that ends the loop.
                _unsubscribeTimer.Change(_unsubscribeTimerInterval, Timeout.Infinite);
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }

    private void LogMessageCount(string subscriptionKey)
    {
        if (TryGetSubscription(subscriptionKey, out var subscription))
        {
            subscription.MessageNoticed();
        }
    }

    protected override async Task ProcessMessage(string message)
    {
        if (message.Contains("heartbeat"))
        {
            return;
        }

        if (message.Contains("systemStatus")) // connection confirmation
        {
            await WriteToSocketLog(message);
            KrakenSpotSystemStatusMessage confirmSubscriptionResult =
                this.DeserializeObject<KrakenSpotSystemStatusMessage>(message, nameof(ProcessMessage));

            // Unlike the private socket, online status triggers nothing here; only a non-online
            // status is logged.
            if (confirmSubscriptionResult.Status != "online")
            {
                await Logger.Info(
                    $"KrakenSpot server is currently in {confirmSubscriptionResult.Status} mode. Websocket connection cannot be made.");
            }
        }

        else if (message.Contains("subscriptionStatus"))
        {
            await WriteToSocketLog(message);
            KrakenSpotSocketEvent subscriptionResult =
                this.DeserializeObject<KrakenSpotSocketEvent>(message, nameof(ProcessMessage));
            if (subscriptionResult.Subscription == null)
            {
                await Logger.Error(
                    $"There is no subscription object on Kraken Un/Subscription confirmation socket message, ChannelName: {subscriptionResult.ChannelName}",
                    nameof(ProcessMessage));

                return;
            }

            // The key matches CreateKrakenSubscription's SubscriptionId: channel|pair, plus
            // |DepthName for books. For example, a book subscription for ticker T at Depth25 is
            // book|T|Depth25.
            var subscriptionKey =
                $"{subscriptionResult.Subscription.Name}|{subscriptionResult.Pair}";
            if (subscriptionResult.Subscription.Name == "book")
            {
                if (!string.IsNullOrEmpty(subscriptionResult.Subscription.Depth)
                    && int.TryParse(subscriptionResult.Subscription.Depth, out var rawBookDepth))
                {
                    // Casting to BookDepth and interpolating writes the enum name, so "25" becomes
                    // Depth25; a value outside the enum prints as its number and matches no stored
                    // key.
                    subscriptionKey += $"|{(BookDepth)rawBookDepth}";
                }
                else
                {
                    // A book confirmation without a parsable depth cannot be matched to a key and
                    // is dropped after logging.
                    await Logger.Error(
                        $"Cannot determine BookDepth on Kraken socket book subscription confirmation , ChannelName: {subscriptionResult.ChannelName}",
                        nameof(ProcessMessage));

                    return;
                }
            }

            if (subscriptionResult.Status == "subscribed")
            {
                LogMessageCount(subscriptionKey);
                if (TryGetSubscription(subscriptionKey, out var subscription))
                {
                    subscription.IsActive = true;
                    // The ID is recorded only when ChannelID parses as an integer; without it,
                    // data for this subscription is never routed.
                    if (subscription is KrakenSpotPublicSocketSubscription krakenSubscription
                        && int.TryParse(subscriptionResult.ChannelID, out var channelId))
                    {
                        krakenSubscription.ChannelID = channelId;
                        if (!_krakenSubscriptions.ContainsKey(channelId))
                        {
                            _krakenSubscriptions.TryAdd(channelId, krakenSubscription);
                        }

                        _krakenSubscriptions[channelId] = krakenSubscription;
                    }
                }
            }
            else if (subscriptionResult.Status == "unsubscribed")
            {
                if (TryGetSubscription(subscriptionKey, out var subscription))
                {
                    subscription.IsActive = false;
                    // Only subscriptions flagged by an unsubscribe call are removed; their channel
                    // ID entry in _krakenSubscriptions is left in place.
                    if (subscription.MarkedForUnsubscription)
                    {
                        await TryRemoveSubscription(subscriptionKey);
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
            // The first array element is the channel ID, and a non-numeric one becomes -1, used as
            // a miss key so the message is dropped; root[0] throws if the root is not an array.
            var channelId = root[0].ValueKind == JsonValueKind.Number ? root[0].GetInt32() : -1;

            if (_krakenSubscriptions.TryGetValue(channelId, out var subscription))
            {
                LogMessageCount(subscription.SubscriptionId);
                // The message is forwarded with the stored channel name rather than the numeric
                // ID, and the root element is valid only until this method returns.
                await _messageProcessor(subscription.ChannelName, root);
            }
        }
    }

    public async Task SubscribeToTradeFeed(SWSubscribeType subscribeType, string ticker)
    {
        await SubscribeToChannel("trade", subscribeType, ticker);
    }

    public async Task SubscribeToTickerFeed(SWSubscribeType subscribeType, string ticker)
    {
        await SubscribeToChannel("ticker", subscribeType, ticker);
    }

    public async Task SubscribeToSpreadFeed(SWSubscribeType subscribeType, string ticker)
    {
        await SubscribeToChannel("spread", subscribeType, ticker);
    }

    public async Task SubscribeToOrderBookFeed25(SWSubscribeType subscribeType, string ticker)
    {
        // Both book depths share the book channel name and are told apart only by the depth part
        // of their keys.
        await SubscribeToChannel("book", subscribeType, ticker, BookDepth.Depth25);
    }

    public async Task SubscribeToOrderBookFeed1000(SWSubscribeType subscribeType, string ticker)
    {
        await SubscribeToChannel("book", subscribeType, ticker, BookDepth.Depth1000);
    }

    private KrakenSpotPublicSocketSubscription CreateKrakenSubscription(string channel, string ticker,
        BookDepth bookDepth)
    {
        var subscribeRequest = new KrakenSpotPublicSubscriptionRequest(BosSocketRequestType.Subscribe);
        subscribeRequest.Event = "subscribe";
        subscribeRequest.Params.Add("name", channel);

        // None, the default, adds no depth parameter; otherwise the enum's numeric value, for
        // example 25, is sent.
        if (bookDepth != BookDepth.None)
        {
            // https://docs.kraken.com/websockets/#message-subscribe
            subscribeRequest.Params.Add("depth", (int)bookDepth);
        }

        subscribeRequest.Pair.Add(ticker);

        var unSubscribeRequest = new KrakenSpotPublicSubscriptionRequest(
            BosSocketRequestType.Unsubscribe);
        unSubscribeRequest.Event = "unsubscribe";
        unSubscribeRequest.Params.Add("name", channel);

        if (bookDepth != BookDepth.None)
        {
            // https://docs.kraken.com/websockets/#message-subscribe
            unSubscribeRequest.Params.Add("depth", (int)bookDepth);
        }

        unSubscribeRequest.Pair.Add(ticker);

        const bool isPrivate = false;
        // Channel trade with ticker T gives trade|T; book at Depth1000 gives book|T|Depth1000,
        // since interpolating the enum writes its name.
        return new KrakenSpotPublicSocketSubscription
        {
            SubscriptionId = $"{channel}|{ticker}{(bookDepth != BookDepth.None ? $"|{bookDepth}" : "")}",
            ChannelName = channel,
            IsPrivate = isPrivate,
            SubscribeRequest = subscribeRequest,
            UnSubscribeRequest = unSubscribeRequest,
        };
    }

    private async Task SubscribeToChannel(string channel, SWSubscribeType subscribeType, string ticker,
        BookDepth bookDepth = BookDepth.None)
    {
        var subscription = CreateKrakenSubscription(channel, ticker, bookDepth);
        await PerformActualSubscription(subscribeType, subscription);
    }

    protected override Task<BosSocketRequestBase?> GetAuthenticationRequest()
    {
        throw new NotImplementedException("Public socket shouldn't have to authenticate");
    }

    public override void Dispose()
    {
        // Disposing the timer first makes the callback's next re-arm throw
        // ObjectDisposedException, which ends the resend loop.
        _unsubscribeTimer.Dispose();
        base.Dispose();
    }

    /// <summary>
    /// The values equal the depth numbers sent to the server, so the int cast when subscribing and
    /// the cast back in ProcessMessage round-trip, and the names form the depth part of
    /// subscription keys.
    /// </summary>
    enum BookDepth
    {
        None = 0,
        Depth10 = 10,
        Depth25 = 25,
        Depth100 = 100,
        Depth500 = 500,
        Depth1000 = 1000,
    }
}
