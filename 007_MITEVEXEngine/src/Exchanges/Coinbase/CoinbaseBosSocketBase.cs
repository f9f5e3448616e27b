/*
 * Runs a Coinbase Advanced Trade websocket on top of BosSocketBase. Subscribe builds a paired
 * subscribe/unsubscribe request for one channel and optional product, tracks it under a local key
 * from GetCoinbaseSubscriptionTopic (the channel, or "channel.product", with order book channel
 * names folded into "l2_data"), and sends it. ProcessMessage deserializes each frame, logs error
 * frames, and walks its events. "subscriptions" events reconcile the tracked entries, and data
 * events go to the handler given in the constructor and are then counted against the matching
 * entry. An entry becomes active from the subscriptions acknowledgement or, for order books, from
 * the first snapshot, and the API key is attached to individual requests only when authentication
 * is asked for.
 */
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading.Tasks;
using MITEVEX.Engine.Credentials;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using System.Collections.Generic;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Private;
using System;
using System.Linq;

namespace MITEVEX.Engine.Exchanges.Coinbase;

public class CoinbaseBosSocketBase : BosSocketBase
{
    /// <summary>
    /// Awaited once per data event from the ticker, market_trades, l2_data and user channels, in
    /// order, so a slow handler delays the remaining events of the same frame.
    /// </summary>
    protected Func<CoinbaseSocketEvent, Task> _messageProcessor;

    public override string WsUrlTest    { get { return "";                               } }
    public override string WsUrlLive    { get { return "wss://advanced-trade-ws.coinbase.com"; } }

    protected override bool NeedsAuthentication()
    {
        // the coinbase docs make clear that user authentication is necessary for private data,
        // but they only support sending a JWT with each json subscription command,
        // so it's unclear whether we actually need to authenticate anything
        // UPDATE: It looks like we can subscribe to non-user channels without authentication, but the user channel needs authentication.
        // the bos socket base uses the Key and NeedsAuthentication to determine what type of ws we need,
        // the subscriptions that each websocket maintains should instead determine authentication tokens are added to CoinbaseSocketRequests
        return false;
    }
    protected override Task<BosSocketRequestBase> GetAuthenticationRequest()
    {
        // coinbase private sockets have their api key in the socket
        throw new NotImplementedException("Coinbase Advanced Trade makes use of authentication tokens (created in CoinbaseSocketRequest). Nothing to implement in GetAuthenticationRequest.");
    }

    public CoinbaseBosSocketBase(Func<CoinbaseSocketEvent, Task> messageHandler, ApiKey key, ILogger logger, string name, string description, ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(key, logger, name, description, exchangeServicePackage, sWFunnel)
    {
        this.SendDelay                                 = 350;
        this.UseSubscriptionsNew_ACTIVE_mechanism      = true;
        this._messageProcessor                         = messageHandler;
    }

    /// <summary>
    /// The key is put on the requests only when authenticate is true, so public channels go out
    /// unsigned. An empty productId is treated like null and adds no product. SubscriptionId is set
    /// to the bare channel name, while Subscribe stores the entry under the key from
    /// GetCoinbaseSubscriptionTopic, for example "ticker.BTC-USD".
    /// </summary>
    private BosSocketSubscriptionBase CreateBaseSubscription(string topic, string? productId = null, bool authenticate = false, HttpRequestorBase? httpRequestor = null)
    {
        ApiKey? authKey = null;
        if (authenticate)
            authKey = this.Key;

        var SWsubscribeRequest         = new CoinbaseSocketRequest(BosSocketRequestType.Subscribe, authKey, httpRequestor);
        var SWunsubscribeRequest       = new CoinbaseSocketRequest(BosSocketRequestType.Unsubscribe, authKey, httpRequestor);

        SWsubscribeRequest.Channel     = topic;
        if (productId != null)
        {
            if (productId.Length > 0)
            {
                SWsubscribeRequest.ProductIds.Add(productId);
                SWunsubscribeRequest.ProductIds.Add(productId);
            }
        }

        SWsubscribeRequest.Type        = "subscribe";
        // Seconds since the Unix epoch from SWDateTime.UTCNow, formatted with double.ToString, so
        // it can carry a fractional part. Only the subscribe request is stamped.
        SWsubscribeRequest.Timestamp   = (SWDateTime.UTCNow - DateTime.UnixEpoch).TotalSeconds.ToString();

        SWunsubscribeRequest.Type      = "unsubscribe";
        SWunsubscribeRequest.Channel   = topic;

        return new BosSocketSubscriptionBase
        {
            SubscriptionId      = topic,
            SubscribeRequest    = SWsubscribeRequest,
            UnSubscribeRequest  = SWunsubscribeRequest,
            IsPrivate           = authenticate
        };
    }
    /// <summary>
    /// On subscribe, an entry already tracked under the key is reused with its unsubscribe mark
    /// cleared, and the request sent is the newly built one. On unsubscribe, the lookup is tried up
    /// to 3 times with 2000 ms between tries (up to about 6 s in all), which covers an entry still
    /// being added. If it never shows up, nothing is sent.
    /// </summary>
    protected async Task Subscribe(SWSubscribeType subscribeType, string topic, string? productId, bool privateData = false, HttpRequestorBase httpRequestor = null)
    {
        var baseSubscription = this.CreateBaseSubscription(topic, productId, privateData, httpRequestor);
        // Reassigned only after the requests are built, for example ("level2", "ETH-USD") becomes
        // "l2_data.ETH-USD", which is the key that incoming l2_data events are matched against.
        topic = GetCoinbaseSubscriptionTopic(topic, productId);

        if (subscribeType == SWSubscribeType.Subscribe)
        {
            await WriteToSocketLog($"Subscribe - {topic}");
            if (this.TryGetSubscription(topic, out var subscription))
            {
                subscription.MarkedForUnsubscription = false;
            }
            else
            {
                await this.TryAddSubscription(topic, baseSubscription);
            }

            await this.Send(baseSubscription.SubscribeRequest, "Subscribe");
        }
        else
        {
            await WriteToSocketLog($"Unsubscribe - {topic}"); 
            for (var i = 0 ; i < 3 ; i++)
            {
                if(TryGetSubscription(topic, out var subscription))
                {
                    // The mark is set before sending so that, once the subscriptions
                    // acknowledgement no longer lists this key,
                    // ProcessCoinbaseSubscriptionControlMessage removes the entry instead of only
                    // deactivating it.
                    subscription.MarkedForUnsubscription = true;
                    await this.Send(subscription.UnSubscribeRequest, "Subscribe");
                    break;
                }
                await Task.Delay(2000);
            }
        }
    }

    /// <summary>
    /// Heartbeats are tracked under plain "heartbeats" with no product, and authenticate decides
    /// whether the key is attached.
    /// </summary>
    public async Task SubscribeToHeartbeats(SWSubscribeType subscribeType, bool authenticate)
    {
        await this.Subscribe(subscribeType, "heartbeats", null, authenticate);
    }

                          
    /// <summary>
    /// Any exception, from deserialization or from the handler, is caught here and logged with the
    /// full message text, not rethrown. The null-forgiving operator assumes deserialization yields
    /// an object.
    /// </summary>
    protected override async Task ProcessMessage(string message)
    {
        try
        {
            var data = DeserializeObject<CoinbaseSocketMessage>(message, "ProcessMessage")!;

            // An error frame is recognised by an empty channel plus type "error". It is logged
            // through LogWarningMessageOnce and none of its events are processed.
            if (data.Channel == "" && data.Type == "error")
            {
                await WriteToSocketLog(message);
                await Logger.LogWarningMessageOnce($"Coinbase responded with the following error. {message}", null);
                return;
            }

            if (ShowMessagesInLog)
                await WriteToSocketLog(message);

            foreach (var eventItem in data.Events)
            {

                // Copies the frame timestamp onto every event so the handler sees when Coinbase
                // sent it.
                eventItem.EventTimestamp = data.Timestamp;

                var topic = data.Channel;
                switch (topic)
                {
                    // Acknowledgements only update subscription state and are never passed to the
                    // handler.
                    case ("subscriptions"):
                        await ProcessCoinbaseSubscriptionControlMessage(eventItem);
                        break;
                    case ("heartbeats"):
                        {
                            topic = GetCoinbaseSubscriptionTopic(data.Channel, null);
                            LogMessageCount(topic);
                        }
                        break;
                    case ("ticker"):
                        {
                            await ProcessCoinbaseDataMessage(eventItem);
                            // One ticker event can carry several products, and each is counted
                            // against its own "ticker.<product>" entry.
                            foreach (var ticker in eventItem.Tickers)
                            {
                                topic = GetCoinbaseSubscriptionTopic(data.Channel, ticker.ProductId);
                                LogMessageCount(topic);
                            }
                        }

                        break;
                    case ("market_trades"):
                        {
                            await ProcessCoinbaseDataMessage(eventItem);
                            foreach (var trade in eventItem.Trades)
                            {
                                topic = GetCoinbaseSubscriptionTopic(data.Channel, trade.ProductId);
                                LogMessageCount(topic);
                            }
                        }
                        break;
                    case ("l2_data"):
                        {
                            if (eventItem.Type == "snapshot")
                            {
                                // for level2 data (and long as no errors come on L2_Data socket), success is determined by initial snapshot
                                SetSubscriptionAsActiveFromSnapshotMessage(eventItem);
                            }


                            await ProcessCoinbaseDataMessage(eventItem);
                            // l2_data events carry their product on the event itself, not on
                            // individual items.
                            topic = GetCoinbaseSubscriptionTopic(data.Channel, eventItem.ProductId);
                            LogMessageCount(topic);
                        }
                        break;
                    case ("user"):
                        {
                            await ProcessCoinbaseDataMessage(eventItem);
                            // Counted under "user" with no product, matching how the private
                            // socket registers its order subscription.
                            topic = GetCoinbaseSubscriptionTopic(data.Channel, null);
                            LogMessageCount(topic);
                        }
                        break;
                    // Events from channels not listed here are dropped without logging.
                    default:
                        break;

                }
            }
        }
        catch (Exception ex)
        {
            await Logger.Error($"Failed to handle incoming message from Coinbase Private Data Websocket. Message: {message}. Exception: {ex.Message}", "ProcessMessage");
        }
    }

    /// <summary>
    /// Tracked keys missing from the acknowledgement are deactivated and removed only if marked for
    /// unsubscription. Listed keys are set active. The first listed private entry switches the
    /// socket to authenticated, and the _isAuthenticated check keeps that to a single call. Listed
    /// keys with no tracked entry are ignored.
    /// </summary>
    private async Task ProcessCoinbaseSubscriptionControlMessage(CoinbaseSocketEvent eventItem)
    {
        var (toSubscribe, toUnsubscribe) = GetSubscriptionActions(eventItem.Subscription);
        foreach (var unSubscribeTopic in toUnsubscribe)
        {
            if(TryGetSubscription(unSubscribeTopic, out var bosSubscription))
            {
                bosSubscription.IsActive = false;
                if (bosSubscription.MarkedForUnsubscription)
                    await this.TryRemoveSubscription(unSubscribeTopic);
            }
        }
        foreach (var subscribeTopic in toSubscribe)
        {
            if(TryGetSubscription(subscribeTopic, out var bosSubscription))
            {
                bosSubscription.IsActive = true;
                if (bosSubscription.IsPrivate && !_isAuthenticated)
                    await this.SetAsAuthenticated();
            }
        }
    }

    /// <summary>
    /// Only ever sets IsActive to true. An untracked product or an entry that is already active
    /// leaves everything unchanged.
    /// </summary>
    private void SetSubscriptionAsActiveFromSnapshotMessage(CoinbaseSocketEvent eventItem)
    {
        var topic = GetCoinbaseSubscriptionTopic("l2_data", eventItem.ProductId);
        if (TryGetSubscription(topic, out var subscription))
        {
            if (!subscription.IsActive)
            {
                subscription.IsActive = true;
            }
        }
    }
    

    /// <summary>
    /// Converts Coinbase's per-channel product lists into keys built the same way Subscribe builds
    /// them, so a plain set difference finds stale entries. For example, with tracked
    /// {"heartbeats", "ticker.BTC-USD", "l2_data.ETH-USD"} and an acknowledgement listing
    /// heartbeats and Orderbook ["ETH-USD"], toSubscribe is {"heartbeats", "l2_data.ETH-USD"} and
    /// toUnsubscribe is {"ticker.BTC-USD"}.
    /// </summary>
    private (IEnumerable<string> toSubscribe, IEnumerable<string> toUnsubscribe) GetSubscriptionActions(CoinbasePrivateSocketSubscription subscriptions)
    {
        var bosSubscriptions = GetSubscriptionKeys();
        var coinbaseSubscriptions = new List<string>();

        // The user and heartbeats lists add one fixed key per entry, whatever the entry holds.
        foreach (var userSubscription in subscriptions.User)
        {
            coinbaseSubscriptions.Add(GetCoinbaseSubscriptionTopic("user", null));
        }
        foreach (var userSubscription in subscriptions.Heartbeats)
        {
            coinbaseSubscriptions.Add(GetCoinbaseSubscriptionTopic("heartbeats", null));
        }
        foreach (var userSubscription in subscriptions.Tickers)
        {
            coinbaseSubscriptions.Add(GetCoinbaseSubscriptionTopic("ticker", userSubscription));
        }
        foreach (var userSubscription in subscriptions.Trades)
        {
            coinbaseSubscriptions.Add(GetCoinbaseSubscriptionTopic("market_trades", userSubscription));
        }
        foreach (var userSubscription in subscriptions.Orderbook)
        {
            coinbaseSubscriptions.Add(GetCoinbaseSubscriptionTopic("level2", userSubscription));
        }

        // Except is evaluated lazily while the caller loops over it, and it yields each key only
        // once.
        var toUnsubscribe = bosSubscriptions.Except(coinbaseSubscriptions);

        return (coinbaseSubscriptions, toUnsubscribe);
    }

    

    private async Task ProcessCoinbaseDataMessage(CoinbaseSocketEvent eventItem)
    {
        await _messageProcessor(eventItem);
    }

    /// <summary>
    /// Determines the local topic used for subscription tracking purposes
    /// Also strips various forms of orderbook subscriptions down to "l2_data" so the exchangeBos doesn't need to know about the differences
    /// </summary>
    /// <param name="channelItem">BTC-USDC, etc.</param>
    public static string GetCoinbaseSubscriptionTopic(string channelName, string? channelItem)
    {
        // For example, ("update", "BTC-USD") and ("level2", "BTC-USD") both give
        // "l2_data.BTC-USD", while ("heartbeats", null) gives "heartbeats".
        if (channelName == "update" || channelName == "level2" || channelName == "l2_data")
            channelName = "l2_data";

        if (channelItem == null)
            return $"{channelName}";
        else
            return $"{channelName}.{channelItem}";
    }

    internal void LogMessageCount(string topic)
    {
        if (!this.TryGetSubscription(topic, out var subscription))
        {
            //there can be a 1-2 second delay between when you have unsubscribed from a response VS when the response has actually stopped coming from the other side
            //this is really only relevant for unsub+resub pairs, as you cannot subscribe twice to the same response
            return;
        }

        // Only reached for keys that are still tracked, so late messages for a removed entry are
        // not counted.
        subscription.MessageNoticed();
    }
}
