/*
 * Connects to the exchange's websocket feeds through a shared base class that keeps the connection
 * alive with a ping every 14 seconds and sorts incoming messages by their Type field. The base
 * handles the control messages (authenticated, subscribed, unsubscribed, error and pong) itself.
 * Every other message goes unchanged to the messageProcessor delegate supplied by the caller. The
 * trade socket builds paired subscribe and unsubscribe requests for an event and symbol, stores
 * each subscribe request in a wish list keyed by event name, and promotes it to a confirmed
 * subscription only when the server's SUBSCRIBED reply names that event. The accounts socket adds
 * only its endpoint, because its data is pushed without subscriptions.
 */
using ConcurrentCollections;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;

namespace MITEVEX.Engine.Exchanges.VALR;

/// <summary>
/// Shared base for the trade and account endpoints. The ping timer is created and started only in
/// Init, so a socket that never calls Init sends no pings.
/// </summary>
public abstract class VALRBosSocketBase : BosSocketBase
{
    /// <summary>
    /// Reading this property always throws, so any code path that picks the test URL fails here.
    /// </summary>
    public override string WsUrlTest => throw new NotImplementedException("No testnet for VALR");

    /// <summary>
    /// The base value throws, and each concrete socket overrides it with its own endpoint.
    /// </summary>
    public override string WsUrlLive => throw new NotImplementedException("Abstract class");

    /// <summary>
    /// Event names sent in subscription requests. They also serve as the keys of
    /// _subScriptionWishList and _tradeEventSubscriptions.
    /// </summary>
    protected string _newTradeBucket = @"NEW_TRADE_BUCKET";
    protected string _newTrade = @"NEW_TRADE";
    protected string _marketSummaryUpdate = @"MARKET_SUMMARY_UPDATE";
    protected string _aggregatedOrderbookUpdate = @"AGGREGATED_ORDERBOOK_UPDATE";

    /// <summary>
    /// Keyed by event name only, not by symbol. TryAdd keeps an existing entry, so a later
    /// subscribe to the same event with another symbol does not replace the stored request.
    /// </summary>
    protected SWConcDictionary<string, BosSocketSubscriptionBase> _subScriptionWishList = new SWConcDictionary<string, BosSocketSubscriptionBase>();

    /// <summary>
    /// Receives the whole deserialized message whenever its Type matches none of the cases in
    /// ProcessMessage.
    /// </summary>
    private Func<VALR_Base_Socket_Message<object>, Task> _messageProcessor = null!;
    private Timer _pingTimer = null!;

    public VALRBosSocketBase(ApiKey key, ILogger logger, Func<VALR_Base_Socket_Message<object>, Task> messageProcessor, string name, string description, ExchangeServicePackage exchangeServicePackage, SWFunnel? sWFunnel) : base(key, logger, name, description, exchangeServicePackage, sWFunnel)
    {
        _messageProcessor = messageProcessor;
    }

    /// <summary>
    /// The new modifier hides the base Init rather than overriding it. A call made through a
    /// BosSocketBase reference therefore runs the base version, not this one.
    /// </summary>
    public async new Task Init()
    {
        await Logger.Warn(@"Beta warning: The VALR Websocket API is still in beta. This means that it may still undergo incompatible changes.");
        _pingTimer = new Timer();
        // The interval is in milliseconds. System.Timers.Timer has AutoReset true by default, so
        // Elapsed fires again every 14 seconds until the timer is stopped.
        _pingTimer.Interval = 14000; // 14 seconds;
        _pingTimer.Elapsed += _pingTimer_Elapsed;
        _pingTimer.Start();
    }

    /// <summary>
    /// This is an async void event handler, so an exception it let escape could not be awaited by
    /// anyone. The outer catch logs the failure, and the empty inner catch swallows any error from
    /// the logger itself. Elapsed runs on thread-pool threads, so a ping can be sent at the same
    /// time as another Send.
    /// </summary>
    protected async virtual void _pingTimer_Elapsed(object? sender, ElapsedEventArgs e)
    {
        try
        {
            VALR_Ping_Request request = new VALR_Ping_Request(BosSocketRequestType.Ping);
            await Send(request, @"_pingTimer_Elapsed");
        }
        catch (Exception ex)
        {
            try
            {
                await Logger.Error(ex, @"_pingTimer_Elapsed");
            }
            catch (Exception)
            {
            }
        }
    }

    protected override async Task ProcessMessage(string message)
    {
        // The payload is read as object, so the header fields can be checked before the delegate
        // interprets the payload.
        VALR_Base_Socket_Message<object> messageHeader = DeserializeObject<VALR_Base_Socket_Message<object>>(message, nameof(ProcessMessage));

        switch (messageHeader!.Type!)
        {
            case @"AUTHENTICATED":
            {
                await SetAsAuthenticated();
                break;
            }

            case @"SUBSCRIBED":
            {
                // The key is the text before the first colon of Message. For example,
                // "NEW_TRADE:BTCZAR" gives "NEW_TRADE", which matches the event-name keys of the
                // wish list.
                int index = messageHeader.Message.IndexOf(@":");
                string value = messageHeader.Message.Substring(0, index);
                // A reply is promoted only if a Subscribe call earlier registered that event in
                // the wish list; replies for other keys are ignored.
                if (_subScriptionWishList.TryGetValue(value, out BosSocketSubscriptionBase subscription))
                {
                    await TryAddSubscription(value, subscription);
                }

                break;
            }

            case @"UNSUBSCRIBED":
            {
                int index = messageHeader.Message.IndexOf(@":");
                string value = messageHeader.Message.Substring(0, index);
                // Removal uses the same prefix key as the SUBSCRIBED case.
                await TryRemoveSubscription(value);
                break;
            }

            case @"ERROR":
            {

                // The raw message is kept as the error JSON and Payload as the error text. The
                // exception then leaves ProcessMessage, so no further handling of this message
                // takes place.
                QueryResponseBase queryResponseBase = new QueryResponseBase();
                queryResponseBase.ExchangeError = new ExchangeError();
                queryResponseBase.ExchangeError.CallingMethodName = @"ProcessMessage";
                queryResponseBase.ExchangeError.ApiKey = Key;
                queryResponseBase.ExchangeError.ExchangeErrorJson = message;
                queryResponseBase.ExchangeError.ExchangeErrorMessage = messageHeader!.Payload!;
                throw new MITEVEX.Models.EngineModels.ExchangeException(queryResponseBase.ExchangeError);
            }
            // Replies to the timer's pings need no handling.
            case @"PONG":
            {
                break;
            }
            default:
            {
                await _messageProcessor.Invoke(messageHeader);
                break;
            }
        }
    }

    /// <summary>
    /// Returning false reports that no authentication request is needed. GetAuthenticationRequest
    /// throws if it is ever called.
    /// </summary>
    protected override bool NeedsAuthentication()
    {
        return false;
    }

    protected override Task<BosSocketRequestBase> GetAuthenticationRequest()
    {
        throw new NotImplementedException("VALR Authentication happens in headers");
    }

    /// <summary>
    /// This also hides the base method, so it runs only through a reference typed as this class or
    /// a subclass. The timer is stopped before base teardown so that no ping fires during it.
    /// </summary>
    public new void Dispose()
    {
        _pingTimer?.Stop();
        _pingTimer?.Dispose();
        _pingTimer = null!;
        base.Dispose();
    }
}

public class VALRTradeBosSocket : VALRBosSocketBase
{
    public override string WsUrlLive => @"wss://api.valr.com/ws/trade";

    /// <summary>
    /// Maps each event name to a set of symbols. GetAllEventSubscribers fills it, and the
    /// unsubscribe branches remove symbols from it.
    /// </summary>
    private SWConcDictionary<string, ConcurrentHashSet<string>> _tradeEventSubscriptions = new SWConcDictionary<string, ConcurrentHashSet<string>>();

    public VALRTradeBosSocket(ApiKey key, ILogger logger, Func<VALR_Base_Socket_Message<object>, Task> messageProcessor, ExchangeServicePackage exchangeServicePackage, SWFunnel? sWFunnel) : base(key, logger, messageProcessor, @"VALR Trade BosSocket", @"Socket connection for VALR public data.", exchangeServicePackage, sWFunnel)
    {
    }

    /// <summary>
    /// On Subscribe, the request is registered as a wish, sent, and followed by a one-second wait.
    /// On any other value, the unsubscribe is sent only if the event already has a confirmed
    /// subscription.
    /// </summary>
    public async Task SubscribeToTradeBuckets(SWSubscribeType subscribeType, string symbol)
    {
        string subscriptionKey = _newTradeBucket;

        BosSocketSubscriptionBase subscription = GetSubscriptionPOCOForCurrentSubscriptions(_newTradeBucket, symbol);

        if (subscribeType == SWSubscribeType.Subscribe)
        {
            _subScriptionWishList.TryAdd(subscriptionKey, subscription);

            await Send(subscription.SubscribeRequest!, nameof(SubscribeToTradeBuckets));

            // Holds the caller for one second after each subscribe send, which spaces out
            // back-to-back subscription requests.
            await Task.Delay(1000);
        }
        else
        {
            // A wish whose SUBSCRIBED reply has not yet arrived is not found here. In that case
            // nothing is sent, and the wish stays in _subScriptionWishList.
            if (TryGetSubscription(subscriptionKey, out BosSocketSubscriptionBase _))
            {
                await Send(subscription.UnSubscribeRequest, nameof(SubscribeToTradeBuckets));
                // Only the symbol is dropped from the event's set; the confirmed subscription is
                // left for the UNSUBSCRIBED reply to remove.
                if (_tradeEventSubscriptions.TryGetValue(subscriptionKey, out ConcurrentHashSet<string> symbols))
                {
                    symbols.TryRemove(symbol);
                }
            }
        }
    }

    /// <summary>
    /// Same flow as SubscribeToTradeBuckets, for market summary updates.
    /// </summary>
    public async Task SubscribeToMarketSummaryUpdates(SWSubscribeType subscribeType, string symbol)
    {
        string subscriptionKey = _marketSummaryUpdate;

        BosSocketSubscriptionBase subscription = GetSubscriptionPOCOForCurrentSubscriptions(_marketSummaryUpdate, symbol);

        if (subscribeType == SWSubscribeType.Subscribe)
        {
            _subScriptionWishList.TryAdd(subscriptionKey, subscription);

            await Send(subscription.SubscribeRequest!, nameof(SubscribeToMarketSummaryUpdates));

            await Task.Delay(1000);
        }
        else
        {
            if (TryGetSubscription(subscriptionKey, out BosSocketSubscriptionBase _))
            {
                await Send(subscription.UnSubscribeRequest, nameof(SubscribeToMarketSummaryUpdates));
                if (_tradeEventSubscriptions.TryGetValue(subscriptionKey, out ConcurrentHashSet<string> symbols))
                {
                    symbols.TryRemove(symbol);
                }
            }
        }
    }

    /// <summary>
    /// Same flow as SubscribeToTradeBuckets, for individual trades.
    /// </summary>
    public async Task SubscribeToTrades(SWSubscribeType subscribeType, string symbol)
    {
        string subscriptionKey = _newTrade;

        BosSocketSubscriptionBase subscription = GetSubscriptionPOCOForCurrentSubscriptions(_newTrade, symbol);

        if (subscribeType == SWSubscribeType.Subscribe)
        {
            _subScriptionWishList.TryAdd(subscriptionKey, subscription);

            await Send(subscription.SubscribeRequest!, nameof(SubscribeToTrades));

            await Task.Delay(1000);
        }
        else
        {
            if (TryGetSubscription(subscriptionKey, out BosSocketSubscriptionBase _))
            {
                await Send(subscription.UnSubscribeRequest, nameof(SubscribeToTrades));
                if (_tradeEventSubscriptions.TryGetValue(subscriptionKey, out ConcurrentHashSet<string> symbols))
                {
                    symbols.TryRemove(symbol);
                }
            }
        }
    }

    /// <summary>
    /// Same flow as SubscribeToTradeBuckets, for aggregated order book updates.
    /// </summary>
    public async Task SubscribeToAggregatedOrderbook(SWSubscribeType subscribeType, string symbol)
    {
        string subscriptionKey = _aggregatedOrderbookUpdate;

        BosSocketSubscriptionBase subscription = GetSubscriptionPOCOForCurrentSubscriptions(_aggregatedOrderbookUpdate, symbol);

        if (subscribeType == SWSubscribeType.Subscribe)
        {
            _subScriptionWishList.TryAdd(subscriptionKey, subscription);

            await Send(subscription.SubscribeRequest!, nameof(SubscribeToAggregatedOrderbook));

            await Task.Delay(1000);
        }
        else
        {
            if (TryGetSubscription(subscriptionKey, out BosSocketSubscriptionBase _))
            {
                await Send(subscription.UnSubscribeRequest, nameof(SubscribeToAggregatedOrderbook));
                if (_tradeEventSubscriptions.TryGetValue(subscriptionKey, out ConcurrentHashSet<string> symbols))
                {
                    symbols.TryRemove(symbol);
                }
            }
        }
    }

    /// <summary>
    /// Returns the symbols recorded for an event, after adding symbolToAdd if it is not empty.
    /// symbolToRemove is left out of the returned list but stays in the stored set. For example,
    /// with {BTCZAR} stored, adding ETHZAR and removing BTCZAR returns [ETHZAR] and leaves {BTCZAR,
    /// ETHZAR} stored.
    /// </summary>
    public List<string> GetAllEventSubscribers(string eventName, string? symbolToAdd, string? symbolToRemove)
    {
        if (!_tradeEventSubscriptions.TryGetValue(eventName, out ConcurrentHashSet<string>? eventSubscions))
        {
            // On the first use of an event, an empty set is created and stored, so later calls
            // take the else branch.
            eventSubscions = new ConcurrentHashSet<string>();

            if (!string.IsNullOrEmpty(symbolToAdd))
            {
                eventSubscions.Add(symbolToAdd);
            }

            _tradeEventSubscriptions.TryAdd(eventName, eventSubscions);

            if (!string.IsNullOrEmpty(symbolToRemove))
            {
                return eventSubscions.Where(p => p != symbolToRemove).ToList();
            }
            else
            {
                return eventSubscions.ToList();
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(symbolToAdd))
            {
                eventSubscions!.Add(symbolToAdd);
            }
            if (!string.IsNullOrEmpty(symbolToRemove))
            {
                return eventSubscions!.Where(p => p != symbolToRemove).ToList();
            }
            else
            {
                return eventSubscions!.ToList();
            }
        }
    }

    /// <summary>
    /// GetSubscriptionPOCOForCurrentSubscriptions - in the case of valr, there is no need to build subscription lists, but will follow the same structure anyways.
    /// For all new subscriptions, the total list of subscriptions are checked, and send back,so that the caller can add all the subscriptions to the list.
    /// In the case of Unsubscribing, we copy the subscription and send that, and don't modify the current list. This is because, there cant be any other subscriptions, as the event will be unsubscribed.
    /// e.g. we cant have us unsubscrive to BTCUSDC, and staying subscribed to BTCZAR
    /// </summary>
    /// <param name="valr_event"></param>
    /// <param name="symbol"></param>
    /// <returns></returns>
    private BosSocketSubscriptionBase GetSubscriptionPOCOForCurrentSubscriptions(string valr_event, string symbol)
    {
        // Both requests are built fresh on every call and hold one subscription each, for this
        // event and symbol.
        VALR_Subscription_Request subscribeMessage = new VALR_Subscription_Request(BosSocketRequestType.Subscribe);
        subscribeMessage.Type = @"SUBSCRIBE";
        VALR_Subscription subscription = new VALR_Subscription(this, symbol, null);
        subscription.Event = valr_event;
        subscribeMessage.Subscriptions.Add(subscription);


        VALR_Subscription_Request unSubscribeMessage = new VALR_Subscription_Request(BosSocketRequestType.Unsubscribe);
        unSubscribeMessage.Type = @"SUBSCRIBE";
        // The symbol is passed in the third constructor argument, where the subscribe entry above
        // passes it in the second.
        VALR_Subscription unSubscription = new VALR_Subscription(this, null, symbol);
        unSubscription.Event = valr_event;
        unSubscribeMessage.Subscriptions.Add(unSubscription);

        return new BosSocketSubscriptionBase
        {
            SubscribeRequest = subscribeMessage,
            UnSubscribeRequest = unSubscribeMessage,
        };
    }
    
}

/// <summary>
/// Has no subscribe methods. Every message other than the control types goes straight to the
/// delegate passed in.
/// </summary>
public class VALRAccountsBosSocket : VALRBosSocketBase
{
    public override string WsUrlLive => @"wss://api.valr.com/ws/account";

    public VALRAccountsBosSocket(ApiKey key, ILogger logger, Func<VALR_Base_Socket_Message<object>, Task> messageProcessor, ExchangeServicePackage exchangeServicePackage, SWFunnel? sWFunnel) : base(key, logger, messageProcessor, @"VALR Accounts BosSocket", @"Socket connection for VALR private data - no subscriptions, data simply gets pushed.", exchangeServicePackage, sWFunnel)
    {
    }
}
