using System.Text.Json;
using System.Text.Json.Serialization;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels;
using ILogger = MITEVEX.Models.Interfaces.ILogger;

namespace MITEVEX.Engine.Exchanges.GateIO
{
    /// <summary>
    /// Request of the v4 socket: {"time", "channel", "event": "subscribe"|"unsubscribe", "payload"}.
    /// </summary>
    public class GateIOSocketRequest : BosSocketRequestBase
    {
        public GateIOSocketRequest(BosSocketRequestType requestType) : base(requestType)
        {
        }

        [JsonPropertyName("time")]
        public long Time { get; set; }

        [JsonPropertyName("channel")]
        public string Channel { get; set; }

        [JsonPropertyName("event")]
        public string Event { get; set; }

        [JsonPropertyName("payload")]
        public List<string> Payload { get; set; }

        [JsonIgnore]
        public override string Json => SWSerializer.SerializeIgnoreNull(this);
    }

    /// <summary>
    /// Public spot socket. Subscriptions are keyed "channel|pair"; data messages reach the handler
    /// typed by their channel.
    /// </summary>
    public class GateIOSpotPublicWebSocket : BosSocketBase
    {
        public const string TickersChannel = "spot.tickers";
        public const string TradesChannel = "spot.trades";
        public const string OrderBookUpdateChannel = "spot.order_book_update";

        private readonly Func<GateIOSocketMessage, Task> _messageProcessor;

        public override string WsUrlTest => "wss://ws-testnet.gate.com/v4/ws/spot";
        public override string WsUrlLive => "wss://api.gateio.ws/ws/v4/";

        public GateIOSpotPublicWebSocket(Func<GateIOSocketMessage, Task> messageProcessor, ApiKey key, ILogger logger, string name, string description,
            ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(key, logger, name, description, exchangeServicePackage, sWFunnel)
        {
            _messageProcessor = messageProcessor;
        }

        public Task SubscribeToTickers(SWSubscribeType subscribeType, string currencyPair) => Subscribe(subscribeType, TickersChannel, currencyPair);

        public Task SubscribeToTrades(SWSubscribeType subscribeType, string currencyPair) => Subscribe(subscribeType, TradesChannel, currencyPair);

        public Task SubscribeToOrderBook100ms(SWSubscribeType subscribeType, string currencyPair) => Subscribe(subscribeType, OrderBookUpdateChannel, currencyPair, "100ms");

        private async Task Subscribe(SWSubscribeType subscribeType, string channel, params string[] payload)
        {
            string topic = channel + "|" + payload[0];
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                var subscription = new BosSocketSubscriptionBase()
                {
                    IsPrivate = false,
                    SubscribeRequest = new GateIOSocketRequest(BosSocketRequestType.Subscribe) { Channel = channel, Event = "subscribe", Payload = payload.ToList(), Time = new DateTimeOffset(SWDateTime.UTCNow).ToUnixTimeSeconds() },
                    UnSubscribeRequest = new GateIOSocketRequest(BosSocketRequestType.Unsubscribe) { Channel = channel, Event = "unsubscribe", Payload = payload.ToList(), Time = new DateTimeOffset(SWDateTime.UTCNow).ToUnixTimeSeconds() },
                };
                await WriteToSocketLog("Subscribe - " + topic);
                if (TryGetSubscription(topic, out var existing))
                    existing.MarkedForUnsubscription = false;
                else
                    await TryAddSubscription(topic, subscription);
                await Send(subscription.SubscribeRequest, nameof(Subscribe));
            }
            else if (TryGetSubscription(topic, out var existing))
            {
                await WriteToSocketLog("Unsubscribe - " + topic);
                existing.MarkedForUnsubscription = true;
                await Send(existing.UnSubscribeRequest, nameof(Subscribe));
            }
        }

        protected override async Task ProcessMessage(string message)
        {
            try
            {
                var envelope = DeserializeObject<GateIOSocketDataMessage<JsonElement>>(message, nameof(ProcessMessage));
                if (envelope == null)
                    return;

                if (envelope.Error != null)
                {
                    await Logger.LogWarningMessageOnce($"GateIO responded with the following error. {message}", null);
                    return;
                }

                if (envelope.Event == "subscribe" || envelope.Event == "unsubscribe")
                {
                    var result = envelope.Result.ValueKind == JsonValueKind.Object ? envelope.Result.Deserialize<GateIOSocketSubscriptionResult>() : null;
                    if (result?.Status == "success")
                        await SetSubscriptionsOfChannel(envelope.Channel, envelope.Event == "subscribe");
                    return;
                }

                if (envelope.Event != "update")
                    return;

                GateIOSocketMessage typed = envelope.Channel switch
                {
                    TickersChannel => DeserializeObject<GateIOSocketDataMessage<GateIOTicker>>(message, nameof(ProcessMessage)),
                    TradesChannel => DeserializeObject<GateIOSocketDataMessage<GateIOTrade>>(message, nameof(ProcessMessage)),
                    OrderBookUpdateChannel => DeserializeObject<GateIOSocketDataMessage<GateIOOrderBookUpdate>>(message, nameof(ProcessMessage)),
                    _ => envelope,
                };
                await _messageProcessor(typed);
            }
            catch (Exception e)
            {
                await Logger.Error(e, nameof(ProcessMessage));
            }
        }

        /// <summary>
        /// The reply names the channel only, so every subscription on it follows the reply.
        /// </summary>
        private async Task SetSubscriptionsOfChannel(string channel, bool active)
        {
            foreach (var key in GetSubscriptionKeys().Where(k => k.StartsWith(channel + "|")))
            {
                if (!TryGetSubscription(key, out var subscription))
                    continue;
                subscription.IsActive = active;
                if (!active && subscription.MarkedForUnsubscription)
                    await TryRemoveSubscription(key);
            }
        }

        protected override Task<BosSocketRequestBase> GetAuthenticationRequest()
        {
            // Public market data needs no authentication.
            return Task.FromResult<BosSocketRequestBase>(null);
        }
    }
}
