/*
 * Runs the BitMEX public market-data WebSocket. It builds subscribe and unsubscribe requests for
 * instrument, trade and order-book channels and stores them as subscriptions keyed by channel
 * name, such as "trade:XBTUSD". ProcessMessage reads each frame first as a generic envelope. A
 * data frame is then read again as its typed list, tied to the channel built from its table and
 * first item's symbol, counted through LogMessageCount and handed to the processor given to the
 * constructor. Subscribe and unsubscribe acknowledgements set the subscription's IsActive flag,
 * and an unsubscribe acknowledgement also removes a subscription that SubscribeToChannel marked
 * for unsubscription.
 */
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.BitMEX;

public class PublicBitmexBosSocket : BitmexBosSocketBase
{
    public PublicBitmexBosSocket(ApiKey key, ILogger logger,
                Func<BitmexSocketsMessageBase, Task> messageProcessor,
                ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel
                )
                : base(key, logger, messageProcessor, "BitMEX Public WebSocket", "BitMEX Public WebSocket", exchangeServicePackage, sWFunnel)
    {
        // IsActive is set on stored subscriptions only from server acknowledgements in
        // ProcessMessage.
        UseSubscriptionsNew_ACTIVE_mechanism = true;
        //DEV: https://support.bitmex.com/hc/en-us/requests/5247005 they advised to set this to 10 seconds at the very minimum
        MaximumMessageProcessDelay = 20000;
       
    }

    protected override async Task ProcessMessage(string message)
    {
        try
        {
            // The envelope only supplies Table, Success, Subscribe, Unsubscribe and Info; data
            // frames are deserialized a second time into their typed form below.
            var envelope = DeserializeObject<BitmexSocketsMessageBase>(message, nameof(ProcessMessage));
            if (envelope.Table != null)
            {
                if (ShowMessagesInLog)
                {
                    await WriteToSocketLog(message);
                }   

                BitmexSocketsMessageBase? msg = null;
                string symbol = "";
                // A table not listed here, or a frame whose data list is null or empty, leaves msg
                // null, so the frame is neither counted nor forwarded.
                switch (envelope.Table)
                {
                    case "instrument":
                        var instrumentMessage = DeserializeObject<BitmexSocketsDataMessage<List<BitmexInstrumentUpdate>>>(message, nameof(ProcessMessage));
                        var instruments = instrumentMessage.Data;
                        if (instruments != null && instruments.Count > 0)
                        {

                            msg = instrumentMessage;
                            // Only the first item's symbol is read, so the whole frame is counted
                            // against that item's channel.
                            symbol = instrumentMessage.Data[0].Symbol;
                        }
                        break;
                    case "trade":
                        var tradeMessage = DeserializeObject<BitmexSocketsDataMessage<List<BitmexTrade>>>(message, nameof(ProcessMessage));
                        var trades = tradeMessage.Data;
                        if (trades != null && trades.Count > 0)
                        {
                            msg = tradeMessage;
                            symbol = tradeMessage.Data[0].Symbol;
                        }
                        break;
                    case "orderBookL2":
                    // Both order-book tables share one entry type; they are told apart later
                    // through GetChannelName.
                    case "orderBookL2_25":
                        var orderBookMessage = DeserializeObject<BitmexSocketsDataMessage<List<BitmexOrderBookEntry>>>(message, nameof(ProcessMessage));
                        var orderBookEntries = orderBookMessage.Data;
                        if (orderBookEntries != null && orderBookEntries.Count > 0)
                        {
                            msg = orderBookMessage;
                            symbol = orderBookMessage.Data[0].Symbol;
                        }
                        break;
                }
                
                // For example, table "orderBookL2_25" with first symbol "xbtusd" gives
                // "orderBookL2_25:XBTUSD", the same key SubscribeToChannel stored the subscription
                // under.
                if (msg != null && symbol != "")
                {
                    string channelName = GetChannelName(envelope.Table, symbol);
                    LogMessageCount(channelName);
                    await _messageProcessor(msg);
                }
            }
            else if (envelope.Success == true && envelope.Subscribe != null)
            {
                await WriteToSocketLog(message);
                // envelope.Subscribe carries the channel name, so the lookup uses the same key as
                // TryAddSubscription.
                LogMessageCount(envelope.Subscribe);
                if (envelope.Success == true && TryGetSubscription(envelope.Subscribe, out var su))
                {
                    su.IsActive = true;
                }
            }
            else if (envelope.Success == true && envelope.Unsubscribe != null)
            {
                await WriteToSocketLog(message);
                // An unsubscribe acknowledgement for a subscription that is not marked only
                // deactivates it and keeps it stored.
                if (TryGetSubscription(envelope.Unsubscribe, out var su))
                {
                    su.IsActive = false;
                    //delete any subscriptons that have already been unsubscribed (when no messages left)
                    if (su.MarkedForUnsubscription)
                    {
                        await TryRemoveSubscription(envelope.Unsubscribe);
                    }
                }
            }
            else if (envelope.Info != null)
            {
                //do nothing but we have to catch these [{"info":"Welcome to the BitMEX Realtime API.","version":"2.9.0","timestamp":"2025-02-13T16:50:19.566Z","docs":"https://www.bitmex.com/app/wsAPI","heartbeatEnabled":false,"limit":{"remaining":39}}]
            }
            
        }
        catch (Exception e)
        {
            // Any exception while handling a frame is logged with the concrete type name and is
            // not rethrown.
            await Logger.Error($"Unknown message inside {GetType().Name}: {e.Message}", nameof(ProcessMessage));
        }
    }

    #region Helpers

    #region public WS API Methods

    /// <summary>
    /// Each public method picks a channel type and passes the ticker on; GetChannelName upper-cases
    /// the ticker when it builds the key.
    /// </summary>
    public async Task SubscribeToInstrumentFeed(SWSubscribeType subscribeType, string ticker)
    {
        await SubscribeToChannel(GetChannelName(BitmexBosSocketChannelType.Instrument, ticker), subscribeType);
    }
    
    public async Task SubscribeToTradeFeed(SWSubscribeType subscribeType, string ticker)
    {
        await SubscribeToChannel(GetChannelName(
            BitmexBosSocketChannelType.Trade, ticker), 
            subscribeType);
    }

    public async Task SubscribeToOrderBookL2(SWSubscribeType subscribeType, string ticker)
    {
        await SubscribeToChannel(GetChannelName(BitmexBosSocketChannelType.OrderBookL2, ticker), subscribeType);
    }

    public async Task SubscribeToOrderBookL2_25(SWSubscribeType subscribeType, string ticker)
    {
        await SubscribeToChannel(GetChannelName(BitmexBosSocketChannelType.OrderBookL2_25, ticker), subscribeType);
    }

    #endregion

    #region SubscribeToChannel

    /// <summary>
    /// Both requests are built on every call so that a newly added subscription stores its own
    /// unsubscribe request, even though only one of them is sent here.
    /// </summary>
    protected async Task SubscribeToChannel(string channelName, SWSubscribeType subscribeType)
    {
        var subscribeRequest = new BitmexSocketRequest(BosSocketRequestType.Subscribe);
        subscribeRequest.Operation = "subscribe";
        subscribeRequest.Args.Add(channelName);

        var unsubscribeRequest = new BitmexSocketRequest(BosSocketRequestType.Unsubscribe);
        unsubscribeRequest.Operation = "unsubscribe";
        unsubscribeRequest.Args.Add(channelName);

        var subscription = new BosSocketSubscriptionBase()
        {
            SubscribeRequest = subscribeRequest,
            UnSubscribeRequest = unsubscribeRequest,
        };

        if (subscribeType == SWSubscribeType.Subscribe)
        {
            await WriteToSocketLog("Subscribe - " + channelName);

            // Subscribing again to a stored channel keeps the existing subscription object and
            // clears its mark, so a later unsubscribe acknowledgement will not remove it. The
            // subscribe request is sent in both cases.
            if (TryGetSubscription(channelName, out var subscription2))
            {
                subscription2.MarkedForUnsubscription = false;
            }
            else
            {
                await TryAddSubscription(channelName, subscription);
            }
            
            await Send(subscription.SubscribeRequest, nameof(SubscribeToChannel));
        }
        else
        {
            await WriteToSocketLog("Unsubscribe - " + channelName);
            // The lookup is tried up to three times with a 2-second wait after each miss, about 6
            // seconds at most. If the channel is never found, nothing is sent and no error is
            // raised.
            for (int i = 0; i < 3; i++)
            {
                if (TryGetSubscription(channelName, out var subscription2))
                {
                    // The mark is set before sending so that the acknowledgement branch of
                    // ProcessMessage removes the subscription.
                    subscription2.MarkedForUnsubscription = true;
                    await Send(subscription2.UnSubscribeRequest, nameof(SubscribeToChannel));
                    break;
                }
                else
                {
                    await Task.Delay(2000);
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Maps a server table name without regard to case; an unrecognised name stays None and makes
    /// the other overload throw.
    /// </summary>
    private string GetChannelName(string tableName, string symbol)
    {
        BitmexBosSocketChannelType chanelcType = BitmexBosSocketChannelType.None;
        switch (tableName.ToLower())
        {
            case "instrument":
                chanelcType = BitmexBosSocketChannelType.Instrument;
                break;
            case "trade":
                chanelcType = BitmexBosSocketChannelType.Trade;
                break;
            case "orderbookl2":
                chanelcType = BitmexBosSocketChannelType.OrderBookL2;
                break;
            case "orderbookl2_25":
                chanelcType = BitmexBosSocketChannelType.OrderBookL2_25;
                break;

        }
        return GetChannelName(chanelcType, symbol);
    }

    private string GetChannelName(BitmexBosSocketChannelType channelType, string ticker)
    {
        switch (channelType)
        {
            case BitmexBosSocketChannelType.Instrument:
                // Upper-casing makes "xbtusd" and "XBTUSD" produce the same subscription key.
                return "instrument:" + ticker.ToUpper();
            case BitmexBosSocketChannelType.Trade:
                return "trade:" + ticker.ToUpper();
            case BitmexBosSocketChannelType.OrderBookL2:
                return "orderBookL2:" + ticker.ToUpper();
            case BitmexBosSocketChannelType.OrderBookL2_25:
                return "orderBookL2_25:" + ticker.ToUpper();
            default:
                throw new Exception($"{nameof(PublicBitmexBosSocket)}.{nameof(SubscribeToChannel)} unknown Channel {channelType}");
        }
    }

    protected override bool NeedsAuthentication()
    {
        return false;
    }

    /// <summary>
    /// Throws whenever it is called; NeedsAuthentication above reports that this socket needs no
    /// authentication.
    /// </summary>
    protected override Task<BosSocketRequestBase?> GetAuthenticationRequest()
    {
        throw new NotImplementedException("Public socket shouldn't have to authenticate");
    }

    #endregion
}
