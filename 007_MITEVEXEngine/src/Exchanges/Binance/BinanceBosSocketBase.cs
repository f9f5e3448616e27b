/*
 * Routes public Binance market-data websocket traffic. ProcessMessage logs selected messages and
 * reads each message's event type and symbol. It then either passes the raw text and event name to
 * the processor delegate given at construction, or treats an event-less reply that carries an id
 * as a subscription confirmation. SubscribeToStream builds a SUBSCRIBE/UNSUBSCRIBE request pair
 * with ids from a shared counter and registers it under the lowercase stream name. A one-shot
 * timer, re-armed after each run, asks the server for its stream list, and the reply deactivates
 * subscriptions the server no longer reports.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Public;
using System.Collections.Concurrent;
using MITEVEX.Engine.ServicePackages;

namespace MITEVEX.Engine.Exchanges.Binance
{

    public abstract class BinanceBosSocketBase : MITEVEX.Engine.Exchanges.Sockets.BosSocketBase
    {
        #region Class Fields                      

        /// <summary>
        /// Called with (raw message, event name) for each message whose event type could be read;
        /// subclasses supply it through the constructor.
        /// </summary>
        private System.Func<string, string, Task> _messageProcessor;

        /// <summary>
        /// Shared request id counter, starting at 0, so the first id handed out by GetRequestId is
        /// 1.
        /// </summary>
        protected uint _webSocketRequestId = 0;

        /// <summary>
        /// One-shot timer whose callback re-arms it, so a new check is scheduled only after the
        /// previous one has finished.
        /// </summary>
        private System.Threading.Timer _listSubscriptionsTimer;

        private int _listSubscriptionsTimerDelayMS = 10000;

        /// <summary>
        /// Fixed id for LIST_SUBSCRIPTIONS requests, which lets HandleSubscriptionEvent tell their
        /// reply apart from subscribe and unsubscribe acknowledgements, whose ids come from the
        /// counter.
        /// </summary>
        private int _listSubscriptionsID = 999999999;

        /// <summary>
        /// Event type names compared with the incoming event type; each subscription stores one as
        /// SubscriptionReturnName so LogMessageCount can credit its messages.
        /// </summary>
        public string MiniTickerSubscriptionReturnName = "24hrMiniTicker";

        public string TwentyFourHoursTickerSubscriptionReturnName = "24hrTicker";

        public string MarkPriceSubscriptionReturnName = "markPriceUpdate";

        public string BookTickerSubscriptionReturnName = "bookTicker";

        public string OrderBookSubscriptionReturnName = "depthUpdate";

        public string KlineSubscriptionReturnName = "kline";

        #endregion
        
        #region Class Construction  

        /// <summary>
        /// A single-slot semaphore, so concurrent callers of GetRequestId never receive the same
        /// id.
        /// </summary>
        private System.Threading.SemaphoreSlim _semaphoreRequestId = new System.Threading.SemaphoreSlim(1, 1);

        public BinanceBosSocketBase(MITEVEX.Engine.Credentials.ApiKey key, MITEVEX.Models.Interfaces.ILogger logger, System.Func<string, string, Task> messageProcessor, string name, string description, ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel)
            : base(key, logger, name, description, exchangeServicePackage, sWFunnel)
        {
            this.UseSubscriptionsNew_ACTIVE_mechanism = true;

            this.MaximumMessageProcessDelay = 20000;

            _messageProcessor = messageProcessor;

            // A period of -1 disables automatic repeats; the first check runs after 10000 ms and
            // each later one is scheduled by the callback's finally block.
            _listSubscriptionsTimer = new System.Threading.Timer(ListSubscriptionsTimer, null, _listSubscriptionsTimerDelayMS, -1);
        }

        /// <summary>
        /// Async void to fit the Timer callback signature, so every exception is caught here rather
        /// than left to escape.
        /// </summary>
        private async void ListSubscriptionsTimer(object state)
        {
            try
            {
                // When the socket is closed or disconnected, this round sends nothing, but the
                // timer is still re-armed.
                if (IsOpen && IsConnected)
                {
                    await Send($@"{{""method"":""LIST_SUBSCRIPTIONS"",""id"":{_listSubscriptionsID}}}");
                }
            }
            catch (Exception e)
            {
                // Nested try so that a failure while logging cannot escape the async void method
                // either.
                try
                {
                    await Logger.Error(e);
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                _listSubscriptionsTimer.Change(_listSubscriptionsTimerDelayMS, Timeout.Infinite);
            }
        }

        #endregion

        #region Public Methods    

        /// <summary>
        /// Public streams need no authentication, so any request for an authentication message
        /// throws.
        /// </summary>
        protected override Task<MITEVEX.Engine.Exchanges.Sockets.BosSocketRequestBase> GetAuthenticationRequest()
        {
            throw new NotImplementedException("No authentication needed for public market data");
        }

        #endregion

        #region Private Methods

        protected override async Task ProcessMessage(string message)
        {
            // Empty messages are dropped before message[0] is read.
            if (message.Length < 1)
            {
                return;
            }

            // Errors, ping/pong frames and replies with "result": are logged in full; other
            // messages are logged, cut to 100 characters, only when ShowMessagesInLog is set.
            if (message.Contains("error") || message.Contains("ping") || message.Contains("pong"))
            {
                await WriteToSocketLog(message);
            }
            else if (message.Contains(@"""result"":"))
            {
                await WriteToSocketLog(message);
            }
            else if (ShowMessagesInLog)
            {
                await WriteToSocketLog(message.Substring(0, Math.Min(100, message.Length)));
            }
                                                         
            string eventName = null;
            string symbol = "";

            // Array payloads, such as the all-symbol mini ticker, give only the first element's
            // event type and leave symbol as "", which matches the subscription created with an
            // empty exchangeSymbol.
            if (message[0] == '[')
            {
                var ss = this.DeserializeObject<List<Binance_Socket_Identifier>>(message).FirstOrDefault();

                // An empty array forwards nothing.
                if (ss == null)
                {
                    return;
                }

                eventName = ss.EventType;
            }
            else
            {
                var dd = this.DeserializeObject<Binance_Socket_Identifier>(message);

                eventName = dd.EventType;
                symbol = dd.Symbol;
            }

            // A message with no event type is a control reply; only one containing an id is
            // handled as a confirmation, and all others are dropped.
            if(eventName == null)
            {
                if(message.Contains(@"""id"":"))
                {
                    var conf = this.DeserializeObject<Binance_Subscription_Confirmation>(message); 
                    
                    await HandleSubscriptionEvent(conf);
                }

                return;

            }

            LogMessageCount(symbol, eventName);
            
            await _messageProcessor(message, eventName);
        }

        /// <summary>
        /// Credits the message to each registered Binance subscription whose Symbol and
        /// SubscriptionReturnName equal the given values exactly, using case-sensitive string
        /// comparison.
        /// </summary>
        protected virtual void LogMessageCount(string symbol, string subscriptionReturnName)
        {
            foreach (var sub in this.GetBosSocketSubscriptionsInternal())
            {
                if (sub is BinanceBosSocketSubscription nsub && nsub.Symbol == symbol && nsub.SubscriptionReturnName == subscriptionReturnName)
                {
                    nsub.MessageNoticed();
                }
            }
        }

        /// <summary>
        /// Handles two kinds of reply: the LIST_SUBSCRIPTIONS reply, recognised by its fixed id and
        /// a non-null Result, and subscribe or unsubscribe acknowledgements, which have a null
        /// Result and are matched by request id.
        /// </summary>
        private async Task HandleSubscriptionEvent(Binance_Subscription_Confirmation confo)
        {
            if (confo.Id == _listSubscriptionsID && confo.Result != null)
            {
                var sa = confo.Result;

                // Any subscription whose SubscriptionId is missing from the returned list is set
                // inactive; none are activated here.
                foreach (var bsb in GetBosSocketSubscriptions())
                {
                    if (!sa.Contains(bsb.SubscriptionId))
                    {
                        bsb.IsActive = false;
                    }
                }

                return;
            }

            if (confo.Result == null)
            {
                // Ids are collected and removed after the loop, so the subscription collection is
                // not changed while it is being enumerated.
                var l = new List<string>();

                foreach (var sub in GetBosSocketSubscriptionsInternal())
                {
                    if(sub.SubscribeRequest is BinanceWebSocketRequest nsub && nsub.Id == confo.Id)
                    {
                        // A subscribe acknowledgement activates the subscription and records a
                        // message notice for it.
                        sub.IsActive = true;

                        sub.MessageNoticed();
                    }
                    else if (sub.UnSubscribeRequest is BinanceWebSocketRequest nsub1 && nsub1.Id == confo.Id)
                    {
                        sub.IsActive = false;

                        // Removal happens only while the mark is still set; a resubscribe made
                        // before the acknowledgement arrives clears the mark, so the subscription
                        // stays registered but inactive.
                        if (sub.MarkedForUnsubscription)
                        {
                            l.Add(sub.SubscriptionId);
                        }
                    }
                }

                foreach (var subId in l)
                {
                    await TryRemoveSubscription(subId);
                }
            }
        }
        

        /// <summary>
        /// Increments the shared counter under the semaphore and returns the new value, for example
        /// 1, then 2.
        /// </summary>
        private async Task<uint> GetRequestId()
        {
            await _semaphoreRequestId.WaitAsync();

            try
            {
                _webSocketRequestId++;

                return _webSocketRequestId;

            }
            finally
            {
                _semaphoreRequestId.Release();
            }
        }

        protected async Task SubscribeToStream(SWSubscribeType subscribeType, string exchangeSymbol, string streamIdentifier, string subscriptionReturnName = "")
        {
            // Builds the stream name, for example "BTCUSDT" + "@trade" gives "btcusdt@trade", and
            // "" + "!miniTicker@arr" gives "!miniTicker@arr".
            var binanceStreamName = exchangeSymbol.ToLower() + streamIdentifier;

            if (subscribeType == SWSubscribeType.Subscribe)
            {
                // For a stream that is already registered, a new subscribe sends nothing and only
                // clears any pending unsubscription mark.
                if (!TryGetSubscription(binanceStreamName, out var existingSubscription))
                {
                    var subscribeRequest = new BinanceWebSocketRequest(MITEVEX.Engine.Exchanges.Sockets.BosSocketRequestType.Subscribe);

                    subscribeRequest.Method = "SUBSCRIBE";
                    subscribeRequest.Params.Add(binanceStreamName);
                    // Each new subscription uses two ids, for example 1 for subscribe and 2 for
                    // unsubscribe, so either acknowledgement can be matched later.
                    subscribeRequest.Id = await GetRequestId();

                    var unSubscribeRequest = new BinanceWebSocketRequest(MITEVEX.Engine.Exchanges.Sockets.BosSocketRequestType.Unsubscribe);

                    unSubscribeRequest.Method = "UNSUBSCRIBE";
                    unSubscribeRequest.Params.Add(binanceStreamName);
                    unSubscribeRequest.Id = await GetRequestId();

                    var bosSocketSubscriptionPOCO = new BinanceBosSocketSubscription();
                    bosSocketSubscriptionPOCO.StreamName = binanceStreamName;
                    bosSocketSubscriptionPOCO.SubscriptionReturnName = subscriptionReturnName;
                    bosSocketSubscriptionPOCO.StreamIdentifier = streamIdentifier;
                    bosSocketSubscriptionPOCO.Symbol = exchangeSymbol;
                    bosSocketSubscriptionPOCO.IsPrivate = false;
                    bosSocketSubscriptionPOCO.SubscribeRequest = subscribeRequest;
                    bosSocketSubscriptionPOCO.UnSubscribeRequest = unSubscribeRequest;
                                        
                    // Registered before sending, so the acknowledgement, matched by id, finds the
                    // subscription.
                    await TryAddSubscription(binanceStreamName, bosSocketSubscriptionPOCO);
                    
                    await Send(bosSocketSubscriptionPOCO.SubscribeRequest);
                }
                else
                {
                    existingSubscription.MarkedForUnsubscription = false;
                }
            }
            else
            {
                // Looks the stream up at most three times, waiting 2000 ms after each miss, in
                // case it is not registered yet; after three misses it gives up without sending.
                for (int i = 0; i < 3; i++)
                {
                    if (TryGetSubscription(binanceStreamName, out var sub1))
                    {
                        // Marked before sending, so the unsubscribe acknowledgement leads to
                        // removal in HandleSubscriptionEvent.
                        sub1.MarkedForUnsubscription = true;

                        await Send(sub1.UnSubscribeRequest);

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
    }
}
