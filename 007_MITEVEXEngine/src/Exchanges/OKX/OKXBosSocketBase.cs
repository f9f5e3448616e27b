/*
 * Runs an OKX WebSocket connection on top of BosSocketBase. Each subscription is built as a pair
 * of subscribe and unsubscribe requests and registered under a "channel|id" key. It is then
 * activated or removed as the server's event replies arrive. Incoming data is matched back to its
 * subscription by rebuilding the same key from the message argument, counted, and handed with its
 * channel name to the injected message processor. Init must run before either timer does anything:
 * one pings after a quiet spell, the other disconnects once the hourly subscribe plus unsubscribe
 * count exceeds 480.
 */
using Microsoft.Extensions.Logging;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Logging;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.OKX;

#nullable disable

public abstract class OKXBosSocketBase : BosSocketBase
{
    /// <summary>
    /// Receives the channel name and the raw JSON text of each data message, and also of events
    /// with an unrecognized name.
    /// </summary>
    private Func<string, string, Task> _messageProcessor;
    /// <summary>
    /// Default delay will be 14 seconds.
    /// </summary>
    private int _pingDelay = 14000;
    /// <summary>
    /// Channels whose subscription key ends in the instrument type rather than an instrument ID;
    /// see GetSubscriptionKey.
    /// </summary>
    private readonly HashSet<string> _typeChannels = new() { "account", "positions", "orders", "orders-algo", "algo-advance", "instruments" };
    /// <summary>
    /// Channels keyed by instrument ID; any channel whose name starts with "candle" is keyed the
    /// same way.
    /// </summary>
    private readonly HashSet<string> _idChannels = new() { "tickers", "books", "open-interest", "funding-rate", "trades" };
    private bool _disposing = false;

    private Timer _webSocketPingTimer;
    private Timer _resetConnectionTimer;

    public OKXBosSocketBase(ApiKey key, MITEVEX.Models.Interfaces.ILogger logger, Func<string, string, Task> messageProcessor, string name, string description, ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(key, logger, name, description, exchangeServicePackage, sWFunnel, null)
    {
        UseSubscriptionsNew_ACTIVE_mechanism = true;
        _messageProcessor = messageProcessor;
    }

    public event EventHandler<SWDataType> SWBPODone;

    /// <summary>
    /// Recomputed on every read, so the hourly counts slide with the current time.
    /// </summary>
    DateTime _dateHourAgo => SWDateTime.UTCNow.AddHours(-1);

    /// <summary>
    /// Backend services can use this function
    /// to start timers etc
    /// </summary>
    public Task Init()
    {
        // Created disarmed and only armed by AdjustPingTimer when a message is received, so no
        // ping goes out before the first incoming message; the second timer first checks after
        // 1000 ms, then every 500 ms.
        _webSocketPingTimer = new Timer(_webSocketPingTimer_Elapsed, null, Timeout.Infinite, Timeout.Infinite);
        _resetConnectionTimer = new Timer(_resetConnectionTimer_Elapsed, null, 1000, 500);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Counts sent-subscription timestamps newer than one hour ago; a null list gives 0.
    /// </summary>
    public int SubsInLastHour
    {
        get
        {
            if (SubscriptionsSent != null)
            {
                return SubscriptionsSent.Count(x => x > _dateHourAgo);
            }

            return 0;
        }
    }

    public int UnsubsInLastHour
    {
        get
        {
            if (UnSubscriptionsSent != null)
            {
                return UnSubscriptionsSent.Count(x => x > _dateHourAgo);
            }

            return 0;
        }
    }

    private async void _resetConnectionTimer_Elapsed(object state)
    {
        try
        {
            if (IsConnected)
            {
                // Strictly more than 480: 300 subscribes plus 181 unsubscribes (481) disconnect,
                // while 300 plus 180 (480) do not.
                if (SubsInLastHour + UnsubsInLastHour > 480)
                {
                    await Logger.Debug($"OKX Socket Subscription Limit. Bouncing socket connection. Subs: {SubsInLastHour}, UnSubs: {UnsubsInLastHour}, Total: {SubsInLastHour + UnsubsInLastHour}, Max: 480");

                    await Disconnect();
                }
            }
        }
        catch (Exception e)
        {
            // Errors from the logger itself are swallowed so nothing escapes this async void
            // handler.
            try
            {
                await Logger.Error(e, "_resetConnectionTimer_Elapsed");
            }
            catch (Exception)
            {

            }
        }
    }

    /// <summary>
    ///     A base subscription
    /// </summary>
    /// <param name="channel"></param>
    /// <param name="symbolExchange"></param>
    /// <param name="instrumentType"></param>
    /// <param name="isPrivate"></param>
    /// <returns></returns>
    private BosSocketSubscriptionBase CreateBaseSubscription(string channel, string symbolExchange, string instrumentType, bool isPrivate)
    {
        // Both requests carry the same channel, instrument ID and instrument type, so the
        // unsubscribe targets exactly what the subscribe opened.
        OKX_WebSocket_Request_Base<OKX_WebSocket_Subscription> subRequest = new OKX_WebSocket_Request_Base<OKX_WebSocket_Subscription>(BosSocketRequestType.Subscribe);
        subRequest.Operation = "subscribe";
        var sub = new OKX_WebSocket_Subscription();
        sub.Channel = channel;
        sub.InstrumentId = symbolExchange;
        sub.InstrumentType = instrumentType;
        subRequest.Arguments.Add(sub);

        OKX_WebSocket_Request_Base<OKX_WebSocket_Subscription> unSubRequest = new OKX_WebSocket_Request_Base<OKX_WebSocket_Subscription>(BosSocketRequestType.Unsubscribe);
        unSubRequest.Operation = "unsubscribe";
        var unSub = new OKX_WebSocket_Subscription();
        unSub.Channel = channel;
        unSub.InstrumentId = symbolExchange;
        unSub.InstrumentType = instrumentType;
        unSubRequest.Arguments.Add(unSub);

        // The key is channel plus instrument ID, falling back to instrument type when no ID is
        // given, e.g. "tickers|BTC-USDT" or "instruments|SPOT"; GetSubscriptionKey must rebuild
        // the same string from server replies for lookups to match.
        return new BosSocketSubscriptionBase()
        {
            IsPrivate = isPrivate,
            SubscriptionId = channel + "|" + (symbolExchange != null
                ? symbolExchange
                : instrumentType),
            SubscribeRequest = subRequest,
            UnSubscribeRequest = unSubRequest
        };
    }

    /// <summary>
    /// Subscribe registers the subscription or revives a stored one, then always sends the request;
    /// unsubscribe only marks the stored entry and sends its unsubscribe request, leaving removal
    /// to HandleUnSubscriptionConfirmation.
    /// </summary>
    protected async Task SubscribeToChannel(string channel, SWSubscribeType subscribeType, string symbolExchange = null, string instrumentType = null, bool isPrivate = false)
    {
        var bosSocketSubscriptionPOCO = CreateBaseSubscription(channel, symbolExchange, instrumentType, isPrivate);
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            await WriteToSocketLog($"Subscribe - {bosSocketSubscriptionPOCO.SubscriptionId}");
            if (TryGetSubscription(bosSocketSubscriptionPOCO.SubscriptionId, out BosSocketSubscriptionBase subscription))
            {
                // With the mark cleared, a pending unsubscribe confirmation deactivates this entry
                // but no longer removes it.
                subscription.MarkedForUnsubscription = false;
            }
            else
            {
                await TryAddSubscription(bosSocketSubscriptionPOCO.SubscriptionId, bosSocketSubscriptionPOCO);
            }

            await Send(bosSocketSubscriptionPOCO.SubscribeRequest);
        }
        else
        {
            await WriteToSocketLog($"Unsubscribe - {bosSocketSubscriptionPOCO.SubscriptionId}");
            // Up to three lookups spaced 2 seconds apart, giving a just-added subscription time to
            // appear; if it is never found nothing is sent and the call returns after about 6
            // seconds.
            for (int i = 0; i < 3; i++)
            {
                if (TryGetSubscription(bosSocketSubscriptionPOCO.SubscriptionId,
                    out BosSocketSubscriptionBase bosSocketSubscription))
                {
                    bosSocketSubscription.MarkedForUnsubscription = true;
                    await Send(bosSocketSubscription.UnSubscribeRequest);
                    break;
                }

                await Task.Delay(2000);
            }
        }
    }

    protected override async Task ProcessMessage(string message)
    {
        try
        {
            // Any incoming text, "pong" included, pushes the next ping back by the full delay.
            AdjustPingTimer();
            if (message == "pong")
            {
                return; //not neccesary return, is just a pong, but lets return it and avoid deserialization and other code
            }

            OKX_WebSocket_Response_Base response = DeserializeObject<OKX_WebSocket_Response_Base>(message, "ProcessMessage");
            // A null or zero code counts as success; any other code is logged and the message goes
            // no further.
            if (response.Code != null && response.Code != 0)
            {
                if (response.Code == 60005)
                {
                    await _sWFunnel.AppFeedback("Invalid Okex API key", LoggerLevel.Error, ExchangeName.OKX);
                }

                await Logger.Warn("OKExBosSocket received message with errorCode != 0. message: " + message);
            }
            else if (response.Event is null && response.Argument is null)
            {
                await Logger.Info("OKExBosSocket received message without an event and null arg: " + message);
            }
            else if (response.Event is null && response.Argument is not null)
            {
                if (ShowMessagesInLog)
                {
                    await WriteToSocketLog(message);
                }

                // Throws for a channel with no key rule; the catch below logs it and the processor
                // is not called for that message.
                LogMessageCount(GetSubscriptionKey(response.Argument));
                await _messageProcessor(response.Argument.Channel, message);
            }
            else if (response.Event is not null)
            {
                await WriteToSocketLog(message);

                // Event replies are always written to the socket log, while data messages depend
                // on ShowMessagesInLog.
                switch (response.Event)
                {
                    case "login":
                        await SetAsAuthenticated();
                        break;
                    case "subscribe":
                        HandleSubscriptionConfirmation(response.Argument);
                        break;
                    case "unsubscribe":
                        await HandleUnSubscriptionConfirmation(response.Argument);
                        break;
                    default:
                        await Logger.Debug("OKExBosSocket received message with unknown event. message: " + message);
                        // Unknown events still reach the processor, with a placeholder channel
                        // name when the reply has no argument.
                        await _messageProcessor(response.Argument?.Channel ?? "unknown OKX websocket channel", message);
                        break;
                }
            }
        }
        catch (Exception e)
        {
            await Logger.Error(e, "ProcessMessage");
        }
    }

    /// <summary>
    /// Sends each stored subscription's unsubscribe JSON without marking any, so their
    /// confirmations only set IsActive to false.
    /// </summary>
    public async Task UnsubscribeAll()
    {
        var subs = GetBosSocketSubscriptionsInternal();

        foreach (var sub in subs)
        {
            await Send(sub.UnSubscribeRequest.Json);
        }
    }

    private void LogMessageCount(string subscriptionKey)
    {
        // Messages whose key has no stored subscription are not counted.
        if (TryGetSubscription(subscriptionKey, out var subscription))
        {
            subscription.MessageNoticed();
        }
    }

    /// <summary>
    ///     Gets a subscription key from the OKX_WebSocket_Subscription
    /// </summary>
    /// <param name="sub"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    private string GetSubscriptionKey(OKX_WebSocket_Subscription sub)
    {
        string subscriptionKey = "";
        // An "orders" reply with instrument type SWAP gives "orders|SWAP"; a "books" reply for
        // BTC-USDT gives "books|BTC-USDT".
        if (_typeChannels.Contains(sub.Channel))
        {
            subscriptionKey = sub.Channel + "|" + sub.InstrumentType;
        }
        else if (_idChannels.Contains(sub.Channel) || sub.Channel.StartsWith("candle"))
        {
            subscriptionKey = sub.Channel + "|" + sub.InstrumentId;
        }

        // An empty key means the channel matched neither set nor the candle prefix; the exception
        // goes up to ProcessMessage's catch.
        if (subscriptionKey == "")
        {
            throw new Exception("Subscription key could not be determined for OKX socket message: " + sub.Channel);
        }

        return subscriptionKey;
    }

    /// <summary>
    ///     Sets IsActive = true
    ///     Also raises a SWBPODone if applicable
    /// </summary>
    private void HandleSubscriptionConfirmation(OKX_WebSocket_Subscription sub)
    {
        // Balance and position readiness is signalled on the confirmation itself, whether or not a
        // stored subscription is found.
        if (sub.Channel == "account")
        {
            SWBPODone?.Invoke(this, SWDataType.Balances);
        }
        else if (sub.Channel == "positions")
        {
            SWBPODone?.Invoke(this, SWDataType.Positions);
        }

        var subscriptionKey = GetSubscriptionKey(sub);
        LogMessageCount(subscriptionKey);
        if (TryGetSubscription(subscriptionKey, out var subscription))
        {
            subscription.IsActive = true;
        }

    }

    /// <summary>
    ///     Sets IsActive = false
    ///     Removes the subscription if it was marked for unsubscription
    /// </summary>
    private async Task HandleUnSubscriptionConfirmation(OKX_WebSocket_Subscription sub)
    {
        var subscriptionKey = GetSubscriptionKey(sub);
        if (TryGetSubscription(subscriptionKey, out var subscription))
        {
            subscription.IsActive = false;
            // Only subscriptions unsubscribed through SubscribeToChannel carry the mark; the
            // others stay stored as inactive.
            if (subscription.MarkedForUnsubscription)
            {
                await TryRemoveSubscription(subscriptionKey);
            }
        }
    }

    private void AdjustPingTimer()
    {
        // Sets a one-shot 14-second due time; with an infinite period it fires once unless pushed
        // back again. _disposing stops re-arming once Dispose has begun.
        if (_webSocketPingTimer != null && !_disposing)
        {
            _webSocketPingTimer.Change(_pingDelay, Timeout.Infinite);
        }
    }

    private async void _webSocketPingTimer_Elapsed(object state)
    {
        try
        {
            var request = new OKX_Ping(BosSocketRequestType.Ping);
            await Send(request);
        }
        catch (Exception e)
        {
            try
            {
                await Logger.Error(e, "_webSocketPingTimer_Elapsed");
            }
            catch (Exception)
            {
            }
        }
        finally
        {
            // Re-arms after every attempt, successful or not, so pings repeat every 14 seconds
            // while nothing arrives; the null check covers a timer already cleared by Dispose.
            _webSocketPingTimer?.Change(_pingDelay, Timeout.Infinite);
        }
    }

    public override void Dispose()
    {
        _disposing = true;
        _webSocketPingTimer?.Dispose();
        _webSocketPingTimer = null;
        _resetConnectionTimer?.Dispose();
        _resetConnectionTimer = null;
        base.Dispose();
    }
}
