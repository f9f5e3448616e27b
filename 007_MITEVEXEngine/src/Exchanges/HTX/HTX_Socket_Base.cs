/*
 * Runs the exchange's public spot market-data WebSocket. It builds topic strings for ticker, best
 * bid/offer, trade detail and market-by-price channels, sends subscribe and unsubscribe requests,
 * and routes incoming frames. HTX_Public_Spot_Socket_Base_Message is both the outgoing request and
 * the shape each decompressed frame is parsed into. HTXSocketBase adds a self-rearming 5-second
 * timer that resends subscribe requests for subscriptions flagged active that have no recorded
 * message time. HTXPublicSpotBosSocket keeps one subscription record per topic, added before its
 * request is sent. ProcessData then does four things: it answers pings, logs error frames,
 * forwards tick or data frames to the caller's processor, and flips IsActive on subbed and
 * unsubbed acknowledgements, removing a record only when an unsubscribe was requested here.
 */
using System.Text.Json.Serialization;

using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Logging;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;

using MessagePack;

namespace MITEVEX.Engine.Exchanges.HTX
{
    // https://huobiapi.github.io/docs/spot/v1/en/#spot-url-different-between-restful-api-and-websocket

    public class HTX_Public_Spot_Socket_Base_Message : BosSocketRequestBase
    {
        public HTX_Public_Spot_Socket_Base_Message(BosSocketRequestType requestType) : base(requestType)
        {

        }

        /// <summary>
        /// Nullable so that fields absent from a frame stay null. ProcessData spots heartbeats by
        /// Ping being non-null, and null fields are left out when a request is serialized with
        /// SerializeIgnoreNull.
        /// </summary>
        [JsonPropertyName("ping")]
        public long? Ping{get; set; }
        [JsonPropertyName("pong")]
        public long? Pong { get; set; }

        /// <summary>
        /// Sub, Req and UnSub carry the topic of an outgoing subscribe, one-off request or
        /// unsubscribe. Subbed and UnSubbed are the server's acknowledgements; they echo that topic
        /// and are used to look up the record.
        /// </summary>
        [JsonPropertyName("sub")]
        public string Sub { get; set; } // mbp (short for market by price) or detail

        [JsonPropertyName("req")]
        public string Req { get; set; } // mbp (short for market by price) or detail

        [JsonPropertyName("unsub")]
        public string UnSub { get; set; } // mbp (short for market by price) or detail
        
        [JsonPropertyName("id")]
        public string Id { get; set; }
        
        [JsonPropertyName("status")]
        public string Status { get; set; }
        
        [JsonPropertyName("err-code")]
        public string ErrCode { get; set; }

        [JsonPropertyName("subbed")]
        public string Subbed { get; set; } // mbp (short for market by price) or detail

        [JsonPropertyName("unsubbed")]
        public string UnSubbed { get; set; } // mbp (short for market by price) or detail
        
        [JsonPropertyName("ts")]
        public long? TimeStamp { get; set; }
        [JsonPropertyName("ch")]
        public string Channel { get; set; }

        [JsonPropertyName("rep")]
        public string Rep { get; set; }

        /// <summary>
        /// Tick and Data stay as object. ProcessData forwards a frame when either one is present
        /// and leaves parsing to the processor.
        /// </summary>
        [JsonPropertyName("tick")]
        public object Tick { get; set; }

        [JsonPropertyName("data")]
        public object Data { get; set; }

        [JsonIgnore]
        public override string Json
        {
            get
            {
                return Core.Utilities.SWSerializer.SerializeIgnoreNull(this);
            }
        }
    }

    public abstract class HTXSocketBase : BosSocketBase
    {
        /// <summary>
        /// A one-shot timer that is re-armed at the end of each callback, so checks never overlap.
        /// Each run starts 5 s after the previous one finished.
        /// </summary>
        private Timer _inactiveSubscriptionsCheckTimer;

        protected HTXSocketBase(ApiKey key, MITEVEX.Models.Interfaces.ILogger logger,
            string name,
            string description,
            ExchangeServicePackage exchangeServicePackage,
            SWFunnel sWFunnel) : base(key, logger, name, description, exchangeServicePackage, sWFunnel)
        {
            UseSubscriptionsNew_ACTIVE_mechanism = true;

            // Started in the constructor, so the first check fires about 5 s after construction
            // whether or not the socket is connected yet.
            _inactiveSubscriptionsCheckTimer = new Timer(
            _inactiveSubscriptionsCheckTimerCallBack, // method to execute
            null, // no state needed to pass to this method
            5000, // time to wait before running the method for the first time
            -1); // run once only    
        }

        /// <summary>
        /// async void because Timer needs a void callback. Every exception is caught inside, since
        /// one escaping an async void method would be raised on the thread pool.
        /// </summary>
        private async void _inactiveSubscriptionsCheckTimerCallBack(object state)
        {
            try
            {
                try
                {
                    foreach (var sub in GetBosSocketSubscriptionsInternal())
                    {
                        // Resends the subscribe request while a subscription is flagged active and
                        // its LastMessageReceivedUTC is still DateTime.MinValue. This repeats
                        // every 5 s until a time is recorded or IsActive is cleared.
                        if (sub.IsActive && sub.LastMessageReceivedUTC == DateTime.MinValue)
                        {
                            await Send(sub.SubscribeRequest, nameof(_inactiveSubscriptionsCheckTimerCallBack));
                        }
                    }
                }
                catch (Exception e)
                {
                    // The log call is wrapped as well, so a failing logger cannot escape the async
                    // void method.
                    try
                    {
                        await Logger.Error(e, nameof(_inactiveSubscriptionsCheckTimerCallBack));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            finally
            {
                // Runs after both success and failure. The null check covers Dispose having
                // cleared the field.
                _inactiveSubscriptionsCheckTimer?.Change(5000, -1); // run once only
            }
        }

        /// <summary>
        /// ProcessData calls this for every frame that has a ch value. Every subscription whose
        /// SubscriptionId equals the channel gets MessageNoticed, so duplicate ids are all updated;
        /// null or empty topics are ignored.
        /// </summary>
        protected void LogMessageCount(string topic)
        {
            if (string.IsNullOrEmpty(topic))
            {
                return;
            }
            foreach (var sub in GetBosSocketSubscriptionsInternal())
            {
                if (sub.SubscriptionId == topic)
                {
                    sub.MessageNoticed();
                }
            }
        }

        public override void Dispose()
        {
            // The timer is disposed and the field nulled before the base dispose, so a callback
            // that finishes later skips its re-arm.
            _inactiveSubscriptionsCheckTimer?.Dispose();
            _inactiveSubscriptionsCheckTimer = null;
            base.Dispose();
        }
    }

    public class HTXPublicSpotBosSocket : HTXSocketBase
    {
        Func<HTX_Public_Spot_Socket_Base_Message, Task> _messageProcessor;
        /// <summary>
        /// Request-id counter. Each public Subscribe... method takes one value, and
        /// CreateBaseSubscription takes two more.
        /// </summary>
        long _requestId;

        public override string WsUrlTest
        {
            get { throw new NotImplementedException("No testnet for HTX"); }
        }

        public override string WsUrlLive
        {
            get { return "wss://api.huobi.pro/ws"; }
        }

        /// <summary>
        /// The suffixes are public and settable. A topic is "market." + symbol + suffix, so symbol
        /// xyzusdt with the ticker suffix gives market.xyzusdt.ticker.
        /// </summary>
        public string MarketTickerSuffix = ".ticker";
        public string MarketBBOSuffix = ".bbo";
        public string MarketByPriceSuffix = ".mbp.150";
        public string TradeDetailSuffix = ".trade.detail";


        public HTXPublicSpotBosSocket(
           Func<HTX_Public_Spot_Socket_Base_Message, Task> messageProcessor,
           ApiKey key, MITEVEX.Models.Interfaces.ILogger logger,
           ExchangeServicePackage exchangeServicePackage,
           SWFunnel sWFunnel) : base(key, logger, "HTX Public Spot Socket", "HTX Public Spot Socket", exchangeServicePackage, sWFunnel)
        {
            _messageProcessor = messageProcessor;
        }

        protected override async Task ProcessData(byte[] data)
        {
            try
            {
                // All data from huobi is encoded using GZIP and must be decompressed first
                string stringData = EngineUtils.Decompress(data);
                var hsb = DeserializeObject<HTX_Public_Spot_Socket_Base_Message>(stringData);

                // When a channel arrives with no record, one is created and marked active.
                // Channels the server delivers are then tracked, resent by the timer and
                // unsubscribable even without an earlier Subscribe call here.
                if (!string.IsNullOrEmpty(hsb.Channel))
                {
                    if (!TryGetSubscription(hsb.Channel, out var subPOCO))
                    {
                        subPOCO = CreateBaseSubscription(hsb.Channel, hsb.Id);
                        subPOCO.IsActive = true;
                        await TryAddSubscription(hsb.Channel, subPOCO);
                    }
                    LogMessageCount(hsb.Channel);
                }

                // The first matching branch wins, in this order: ping, error, data,
                // acknowledgements. A frame with both error status and data only logs a warning
                // and is not forwarded.
                if(hsb.Ping != null)
                {
                    await SendPingResponse(hsb.Ping.Value);
                }
                else if (hsb.Status == "error")
                {
                    await Logger.LogWarningMessageOnce($"Received error message from HTXPublicSpotBosSocket with err-code {hsb.ErrCode}.", hsb);
                }
                else if (hsb.Tick != null || hsb.Data != null)
                {
                    await _messageProcessor(hsb);
                }
                else if (!string.IsNullOrEmpty(hsb.Subbed))
                {
                    // An acknowledgement for an unknown topic is ignored.
                    if (TryGetSubscription(hsb.Subbed, out var sub))
                    {
                        sub.IsActive = true;
                    }
                }
                else if (!string.IsNullOrEmpty(hsb.UnSubbed))
                {
                    if (TryGetSubscription(hsb.UnSubbed, out var sub))
                    {
                        sub.IsActive = false;
                        // Only unsubscriptions started through Subscribe set this flag. Otherwise
                        // the record stays, inactive, so the timer stops resending it.
                        if (sub.MarkedForUnsubscription)
                        {
                            await TryRemoveSubscription(hsb.UnSubbed);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                await Logger.Error(e, "ProcessData");
            }
        }

        /// <summary>
        /// Example: with _requestId at 4, a ticker subscription first draws 5 for its caller's id,
        /// then 6 for the subscribe request and 7 for the unsubscribe request.
        /// </summary>
        BosSocketSubscriptionBase CreateBaseSubscription(string topic, string id)
        {
            var subscribeRequest = new HTX_Public_Spot_Socket_Base_Message(BosSocketRequestType.Subscribe)
            {
                Sub = topic,
                Id = (++_requestId).ToString()
            };

            var unsubscribeRequest = new HTX_Public_Spot_Socket_Base_Message(BosSocketRequestType.Unsubscribe)
            {
                UnSub = topic,
                Id = (++_requestId).ToString()
            };

            return new BosSocketSubscriptionBase()
            {
                IsPrivate = false,
                SubscribeRequest = subscribeRequest,
                UnSubscribeRequest = unsubscribeRequest
            };
        }

        /// <summary>
        /// The record is added before the request is sent, so the subbed acknowledgement and early
        /// data find it instead of creating a second one.
        /// </summary>
        protected async Task Subscribe(SWSubscribeType subscribeType, string topic, string id)
        {
            BosSocketSubscriptionBase bosSocketSubscriptionPOCO = CreateBaseSubscription(topic, id);

            if (subscribeType == SWSubscribeType.Subscribe)
            {
                await WriteToSocketLog("Subscribe - " + topic);
                // Add the subscription to our list of subscriptions
                await TryAddSubscription(topic, bosSocketSubscriptionPOCO);
                await Send(bosSocketSubscriptionPOCO.SubscribeRequest, nameof(Subscribe));
            }
            else // Unsubscribe
            {
                await WriteToSocketLog("Unsubscribe - " + topic);

                // Attempt to unsubscribe (a few times, if there is an intermittent retrieval error)
                for(int i = 0; i < 3; i++)
                {
                    // Up to three lookups 2 s apart, about 6 s in total when the topic is never
                    // found. After that the call returns without sending anything or reporting.
                    if (TryGetSubscription(topic, out var sub))
                    {
                        // Set before sending so that the unsubbed acknowledgement removes the
                        // record instead of only deactivating it.
                        sub.MarkedForUnsubscription = true;
                        await Send(sub.UnSubscribeRequest, nameof(Subscribe));
                        break;
                    }
                    else
                    {
                        await Task.Delay(2000);
                    }
                }
            }
        }

        public async Task SubscribeToMarketTicker(SWSubscribeType subscribeType, string symbolExchange)
        {
            await Subscribe(subscribeType, $"market.{symbolExchange}{this.MarketTickerSuffix}", (++_requestId).ToString());
        }

        public async Task SubscribeToBestBidOffer(SWSubscribeType subscribeType, string symbolExchange)
        {
            await Subscribe(subscribeType, $"market.{symbolExchange}{this.MarketBBOSuffix}", (++_requestId).ToString());
        }

        public async Task SubscribeToTradeDetail(SWSubscribeType subscribeType, string symbolExchange)
        {
            await Subscribe(subscribeType, $"market.{symbolExchange}{this.TradeDetailSuffix}", (++_requestId).ToString());
        }

        public async Task SubscribeToMarketByPriceUpdates(SWSubscribeType subscribeType, string symbolExchange)
        {
            await Subscribe(subscribeType, $"market.{symbolExchange}{this.MarketByPriceSuffix}", "update|" + (++_requestId).ToString());
        }

        /// <summary>
        /// A one-off req for the same market-by-price topic. It is not registered as a
        /// subscription, so the timer never resends it; its id is "snapshot|" plus the next counter
        /// value.
        /// </summary>
        public async Task RequestMarketByPriceSnapshot(string symbolExchange)
        {
            var request = new HTX_Public_Spot_Socket_Base_Message(BosSocketRequestType.Subscribe);
            request.Req = $"market.{symbolExchange}{this.MarketByPriceSuffix}";
            request.Id = $"snapshot|" + (++_requestId).ToString();
            await Send(request, "RequestMarketByPriceSnapshot");
        }

        protected override Task<BosSocketRequestBase> GetAuthenticationRequest()
        {
            // Huobi doesn't require authentication for public data
            return Task.FromResult<BosSocketRequestBase>(null);
        }

        /// <summary>
        /// Echoes the server's ping value back as pong. The frame's other nullable fields stay
        /// null, so they are omitted from what is sent.
        /// </summary>
        public async Task SendPingResponse(long pong)
        {
            var request = new HTX_Public_Spot_Socket_Base_Message(BosSocketRequestType.Ping);
            request.Pong = pong;
            await Send(request, nameof(SendPingResponse));
        }

    }
}
