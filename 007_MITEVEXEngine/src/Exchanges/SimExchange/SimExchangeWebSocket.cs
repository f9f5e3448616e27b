/*
 * Connects to a simulated exchange on localhost over WebSocket through a shared base class and two
 * concrete sockets, one for public market data and one for private orders. The base deserializes
 * each incoming text frame and marks the socket authenticated when an authenticated event arrives.
 * It then hands every message to a processor delegate supplied by the caller. Each subscription
 * call builds a paired subscribe/unsubscribe message for one topic and sends only the one matching
 * the requested type. The private socket marks itself authenticated in the background at
 * construction instead of waiting for the server's event.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.SimExchange
{
    public abstract class SimExchangeWebSocketBase : BosSocketBase
    {
        /// <summary>
        /// Supplied through the constructor and awaited once per incoming message, after the
        /// authenticated check, so it sees the socket already marked authenticated.
        /// </summary>
        protected Func<SimExchangeSocketMessageInternal, Task> _messageProcessor;
        protected SWConcDictionary<string, BosSocketSubscriptionBase> _subScriptionWishList = new();

        public SimExchangeWebSocketBase(Func<SimExchangeSocketMessageInternal, Task> messageHandler, ApiKey key, Logger logger, string name, string description, ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(key, logger, name, description, exchangeServicePackage, sWFunnel)
        {
            _messageProcessor = messageHandler;
        }


        /// <summary>
        /// Any failure, whether in deserialization, in SetAsAuthenticated or in the processor, is
        /// caught and logged here. A bad frame is therefore reported but not propagated out of
        /// message processing.
        /// </summary>
        protected override async Task ProcessMessage(string message)
        {
            try
            {
                var json = DeserializeObject<SimExchangeSocketMessageInternal>(message, "ProcessMessage");
                if (json.Event == SimExchangeEventType.authenticated)
                    await SetAsAuthenticated();
                await _messageProcessor(json);
            }

            catch (Exception ex)
            {
                await Logger.Error(ex, "ProcessMessage");
            }
        }

        #region Subscription

        /// <summary>
        /// Both requests share the fixed "demo-user" id and the given topic. Only
        /// SWSubscribeType.Subscribe sends the subscribe message; any other value sends the
        /// unsubscribe message. The subscription object is built locally and discarded after
        /// sending, so nothing here records what is currently subscribed.
        /// </summary>
        protected async Task SubscribeToSimExchangeFeedInternal(SWSubscribeType subscribeType, SimExchangeSocketTopicInternal topic)
        {
            var subRequest = new SimExchangeSocketMessageInternal(BosSocketRequestType.Subscribe)
            {
                Event = SimExchangeEventType.subscribe,
                UserId = "demo-user",
                Topic = topic
            };
            var unSubRequest = new SimExchangeSocketMessageInternal(BosSocketRequestType.Unsubscribe)
            {
                Event = SimExchangeEventType.unsubscribe,
                UserId = "demo-user",
                Topic = topic
            };

            var sub = new BosSocketSubscriptionBase()
            {
                IsPrivate = false,
                SubscribeRequest = subRequest,
                UnSubscribeRequest = unSubRequest,
            };
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                await Send(sub.SubscribeRequest, "SubscribeToSimExchangeFeedInternal");
            }
            else
            {
                await Send(sub.UnSubscribeRequest, "SubscribeToSimExchangeFeedInternal");
            }
        }
        #endregion
        #region BOS Overrides
        /// <summary>
        /// Sends a connect event with the fixed user id. ProcessMessage marks the socket
        /// authenticated when a message with the authenticated event arrives.
        /// </summary>
        protected override Task<BosSocketRequestBase> GetAuthenticationRequest()
        {
            var req = new SimExchangeSocketMessageInternal(BosSocketRequestType.Subscribe)
            {
                Event = SimExchangeEventType.connect,
                UserId = "demo-user",
            };

            return Task.FromResult(req as BosSocketRequestBase);
        }


        public override void Dispose()
        {
            base.Dispose();
        }
        #endregion
    }

    /// <summary>
    /// The test and live URLs are the same local public endpoint. Each subscribe method maps to
    /// exactly one topic: trades, book, bbo or price.
    /// </summary>
    public class SimExchangePublicWebSocket : SimExchangeWebSocketBase
    {
        public override string WsUrlTest => "ws://localhost:5000/ws/public";

        public override string WsUrlLive => "ws://localhost:5000/ws/public";

        public SimExchangePublicWebSocket(Func<SimExchangeSocketMessageInternal, Task> messageHandler, ApiKey key, Logger logger, string name, string description, ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(messageHandler, key, logger, name, description, exchangeServicePackage, sWFunnel)
        {
            _messageProcessor = messageHandler;
        }

        /// <summary>
        /// Subscribes to trades for the given ticker.
        /// </summary>
        /// <param name="subscribeType"></param>
        /// <param name="ticker"></param>
        /// <returns></returns>
        public async Task SubscribeToTrades(SWSubscribeType subscribeType, string ticker)
        {
            await SubscribeToSimExchangeFeedInternal(subscribeType, SimExchangeSocketTopicInternal.trades);
        }

        public async Task SubscribeToBook(SWSubscribeType subscribeType, string ticker)
        {
            await SubscribeToSimExchangeFeedInternal(subscribeType, SimExchangeSocketTopicInternal.book);
        }

        public async Task SubscribeToBBO(SWSubscribeType subscribeType, string ticker)
        {
            await SubscribeToSimExchangeFeedInternal(subscribeType, SimExchangeSocketTopicInternal.bbo);
        }

        public async Task SubscribeToLastPrice(SWSubscribeType subscribeType, string ticker)
        {
            await SubscribeToSimExchangeFeedInternal(subscribeType, SimExchangeSocketTopicInternal.price);
        }

    }

    /// <summary>
    /// The test and live URLs are the same local private endpoint. It carries order updates, and
    /// authentication state is set without a server round trip.
    /// </summary>
    public class SimExchangePrivateWebSocket : SimExchangeWebSocketBase
    {
        public override string WsUrlTest => "ws://localhost:5000/ws/private";

        public override string WsUrlLive => "ws://localhost:5000/ws/private";

        public SimExchangePrivateWebSocket(Func<SimExchangeSocketMessageInternal, Task> messageHandler, ApiKey key, Logger logger, string name, string description, ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(messageHandler, key, logger, name, description, exchangeServicePackage, sWFunnel)
        {
            _messageProcessor = messageHandler;

            // Called last in the constructor, after the base constructor has run and the processor
            // is assigned.
            SetAuth();
        }


        private void SetAuth()
        {
            //so we are not waiting for connection to be established
            _ = Task.Run(async () => 
            { 
                // Not awaited by the constructor, so authentication may complete after
                // construction returns. Any exception from this task is not observed by the
                // caller.
                await SetAsAuthenticated(); 
            });
        }

        /// <summary>
        /// Subscribes to orders.
        /// </summary>
        /// <param name="subscribeType"></param>
        /// <returns></returns>
        public async Task SubscribeToOrders(SWSubscribeType subscribeType)
        {
            // Uses the same subscribe/unsubscribe path as the public feeds, with the orders topic.
            await SubscribeToSimExchangeFeedInternal(subscribeType, SimExchangeSocketTopicInternal.orders);
        }

    }
}
