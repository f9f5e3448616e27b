/*
 * Wraps an exchange account's private REST endpoints and user-data streams behind one object,
 * covering spot, cross margin, isolated margin, USDT-margined and coin-margined futures, portfolio
 * margin and options. Each endpoint method fills a QueryParameters with path, HTTP method,
 * authentication flag and rate-limit topics and weights, then passes it to BinanceQuery together
 * with the requestor for that product family. Live updates come from per-family sockets that are
 * opened when the first callback subscribes. Every family except spot first needs a listen key
 * fetched over REST, and a self-rearming timer refreshes or recreates those keys; isolated margin
 * is instead polled every ten seconds. Init must complete before use: it starts all five
 * requestors, then reads hedge mode, main-account status and portfolio-margin status, then starts
 * the listen-key timer. Historical trades are paged per symbol and per instrument kind, and the
 * results are grouped by kind name.
 */
using System.Diagnostics;
using System.Net;
using System.Web;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using HttpMethod = MITEVEX.Models.EngineModels.HttpMethod;

namespace MITEVEX.Engine.Exchanges.Binance
{
    /// <summary>
    /// Requestor, the base-class requestor passed to the constructor, is the same object as the
    /// spot requestor. Its Key and SyncContext are handed to the four product requestors built in
    /// the constructor, so all five requestors draw rate-limit budget from one sync context.
    /// </summary>
    public class BinancePrivateExchange : PrivateExchangeBase
    {
        /// <summary>
        /// The same instance as the base Requestor, cast to the spot type. It carries every /api
        /// and /sapi call, including the cross and isolated margin endpoints.
        /// </summary>
        BinanceSpotHttpRequestor _spotHttpRequestor;

        /// <summary>
        /// Created by the first spot order subscriber and then kept until Dispose. This class
        /// tracks no listen key or refresh schedule for it.
        /// </summary>
        BosSocketBase? _binanceSpotUserStreamBosSocket;
        /// <summary>
        /// Callback sets keyed by the delegate itself. Every value is stored as false and only the
        /// keys are read, so each dictionary works as a set, and adding the same delegate twice
        /// changes nothing.
        /// </summary>
        SWConcDictionary<Func<List<Binance_Spot_Account_Update>, Task>, bool> _spotAccountUpdateSubscribers =
            new();
        /// <summary>
        /// The size of this set, not of the account set, decides when the spot socket is first
        /// created.
        /// </summary>
        SWConcDictionary<Func<List<Binance_Spot_Order_Update>, Task>, bool> _spotOrderUpdateSubscribers =
            new();


        /// <summary>
        /// Disposed and replaced whenever a new cross margin token is fetched through the setup
        /// method.
        /// </summary>
        BinanceCrossMarginUserStreamBosSocket? _binanceCrossMarginUserStreamBosSocket;
        /// <summary>
        /// Starts with no key, so the first subscriber or the first timer check fetches one. Every
        /// successful fetch replaces the whole object.
        /// </summary>
        Binance_ListenKey_Management_POCO _crossMarginListenKeyPOCO = new();
        /// <summary>
        /// A non-empty set is what makes the timer keep the cross margin token alive. The first
        /// callback added here is also what opens the cross margin socket.
        /// </summary>
        SWConcDictionary<Func<List<Binance_Spot_Account_Update>, Task>, bool> _crossMarginAccountUpdateSubscribers =
            new();
        /// <summary>
        /// Receives executionReport events from the cross margin socket. Adding a callback here
        /// alone does not open that socket.
        /// </summary>
        SWConcDictionary<Func<List<Binance_Spot_Order_Update>, Task>, bool> _crossMarginOrderUpdateSubscribers =
            new();

        /// <summary>
        /// Polling timer for isolated margin, which has no socket in this class. It is created when
        /// the first isolated account callback subscribes and is disposed in Dispose.
        /// </summary>
        private System.Timers.Timer? _isolatedMarginUpdateTimer;
        /// <summary>
        /// Latched to true when polling hits exchange error -3003. After that every tick returns at
        /// once, and nothing in this class sets it back to false.
        /// </summary>
        private bool _isolatedMarginAuthenticationFailed = false;
        /// <summary>
        /// Each poll passes these callbacks a one-item list holding the whole isolated margin
        /// account.
        /// </summary>
        SWConcDictionary<Func<List<Binance_Isolated_Margin_Account_Information>, Task>, bool> _isolatedMarginAccountUpdateSubscribers =
            new();
        /// <summary>
        /// Fed twice over: by each poll with open orders collected symbol by symbol, and by
        /// CancelOrder_Margin with the single order returned from an isolated cancel.
        /// </summary>
        SWConcDictionary<Func<List<Binance_Spot_Order>, Task>, bool> _isolatedMarginOrderUpdateSubscribers =
            new();

        /// <summary>
        /// The field is declared with the spot requestor class, but the constructor assigns the
        /// USDT-margined requestor to it. Every /fapi call goes through it.
        /// </summary>
        BinanceSpotHttpRequestor _usdtMarginedHttpRequestor;
        /// <summary>
        /// Rebuilt, with the previous socket disposed, each time
        /// SetupAndConnectUSDTMarginedUserStreamBosSocket fetches a key.
        /// </summary>
        BinanceUSDTMarginedUserStreamBosSocket? _binanceUSDTMarginedUserStreamBosSocket;
        /// <summary>
        /// A successful key fetch replaces this object and sets both of its timestamps. A refresh
        /// moves only LastRefreshDateTimeUTC.
        /// </summary>
        Binance_ListenKey_Management_POCO _usdtMarginedListenKeyPOCO = new();
        /// <summary>
        /// While this set has members, each timer tick checks the USDT-margined listen key.
        /// </summary>
        SWConcDictionary<Func<List<Binance_USDT_Margined_User_Data_Update>, Task>, bool> _usdtMarginedAccountUserDataUpdateSubscribers =
            new();

        /// <summary>
        /// Also declared with the spot requestor class; it holds the coin-margined requestor and
        /// carries /dapi calls.
        /// </summary>
        BinanceSpotHttpRequestor _coinMarginedHttpRequestor;
        /// <summary>
        /// Replaced on every coin-margined setup, and the old socket is disposed first.
        /// </summary>
        BinanceCoinMarginedUserStreamBosSocket? _binanceCoinMarginedUserStreamBosSocket;
        /// <summary>
        /// Same life cycle as the USDT-margined key: replaced on each fetch, with only the refresh
        /// time moved on each keep-alive.
        /// </summary>
        Binance_ListenKey_Management_POCO _coinMarginedListenKeyPOCO = new();
        /// <summary>
        /// A non-empty set makes the timer maintain the coin-margined listen key.
        /// </summary>
        SWConcDictionary<Func<List<Binance_Coin_Margined_User_Data_Update>, Task>, bool> _coinMarginedAccountUserDataUpdateSubscribers = new();

        /// <summary>
        /// Carries the /papi portfolio margin calls.
        /// </summary>
        BinancePortfolioMarginedHttpRequestor _portfolioMarginedHttpRequestor;
        /// <summary>
        /// Replaced on each portfolio margin setup. Its handler forwards some event types to the
        /// cross margin handler.
        /// </summary>
        BinancePortfolioMarginedUserStreamBosSocket? _binancePortfolioMarginedUserStreamBosSocket;
        /// <summary>
        /// Portfolio margin listen key and its creation and refresh times, used by the timer's age
        /// checks.
        /// </summary>
        Binance_ListenKey_Management_POCO _portfolioMarginedListenKeyPOCO = new();
        /// <summary>
        /// Receives only the futures-style ORDER_TRADE_UPDATE and ACCOUNT_UPDATE events from the
        /// portfolio margin stream.
        /// </summary>
        SWConcDictionary<Func<List<Binance_PM_UserData_Update>, Task>, bool> _portfolioMarginedAccountUserDataUpdateSubscribers =
            new();

        /// <summary>
        /// Carries the /vapi options calls. BinanceQuery unwraps the responses of this requestor
        /// differently from the others.
        /// </summary>
        BinanceOptionsHttpRequestor _optionsHttpRequestor;
        /// <summary>
        /// Replaced, with the old socket disposed, on each options setup.
        /// </summary>
        BinanceOptionsUserStreamBosSocket? _binanceOptionsUserStreamBosSocket;
        /// <summary>
        /// Options listen key and its timestamps. Its refresh sends the key as a parameter instead
        /// of a header.
        /// </summary>
        Binance_ListenKey_Management_POCO _optionsListenKeyPOCO = new();
        /// <summary>
        /// Callbacks that receive each options stream message except the login confirmation.
        /// </summary>
        SWConcDictionary<Func<List<Binance_Options_User_Data_Update>, Task>, bool> _optionsAccountUserDataUpdateSubscribers =
            new();

        /// <summary>
        /// A one-shot System.Threading.Timer. Init arms it for one minute ahead, and every tick
        /// re-arms it for 30 seconds in its finally block, so the next tick is scheduled only after
        /// the current one has finished.
        /// </summary>
        protected Timer? _listenKeyTimer;

        /// <summary>
        /// Casts the base market data provider to the exchange-specific type. It throws
        /// InvalidCastException if the base holds a different provider type.
        /// </summary>
        public BinanceMarketDataProvider BinanceMarketDataProvider
        {
            get
            {
                return (BinanceMarketDataProvider)base.MarketDataProviderBase;
            }
        }

        /// <summary>
        /// Set once during Init from the USDT-margined dual-side position flag. It stays false if
        /// that lookup throws.
        /// </summary>
        public bool InitialUSDTMarginedInHedgeMode { get; private set; }
        /// <summary>
        /// Set during Init from the coin-margined dual-side flag, but only if the USDT lookup
        /// before it succeeded.
        /// </summary>
        public bool InitialCoinMarginedInHedgeMode { get; private set; }
        /// <summary>
        /// Decided in CheckIfMainAccount by probing two sub-account endpoints.
        /// </summary>
        public bool IsMainAccount { get; private set; }
        /// <summary>
        /// Set by CheckIfPortfolioMarginAndSetOnKey, which runs in Init and, for live keys, in
        /// ValidateApiKey.
        /// </summary>
        public bool IsPortfolioMargin { get; private set; }
        /// <summary>
        /// CheckIfBinanceFuturesCreditMode only ever sets this to true; nothing here sets it back
        /// to false.
        /// </summary>
        public bool IsBinanceFuturesCreditTradingMode { get; private set; }

        /// <summary>
        /// Typed view of the shared sync context. It is used to look up the order-count rate-limit
        /// topics for a given requestor id.
        /// </summary>
        BinanceSyncContext _binanceSyncContext
        {
            get
            {
                return (BinanceSyncContext)Requestor.SyncContext;
            }
        }

        /// <summary>
        /// The requestor argument must be the spot requestor, because it is cast directly and an
        /// InvalidCastException would follow otherwise. The four product requestors are built from
        /// its key, sync context and REST logger, plus the service package.
        /// </summary>
        public BinancePrivateExchange(Bob bob, HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel)
            : base(bob, requestor, exchangeServicePackage, subWay, sWFunnel)
        {
            _spotHttpRequestor = (BinanceSpotHttpRequestor)requestor;

            _usdtMarginedHttpRequestor = new BinanceUSDTMarginedHttpRequestor(Requestor.Key, Requestor.SyncContext, requestor.RestLogger, _exchangeServicePackage, true);
            _coinMarginedHttpRequestor = new BinanceCoinMarginedHttpRequestor(Requestor.Key, Requestor.SyncContext, requestor.RestLogger, _exchangeServicePackage, true);
            _portfolioMarginedHttpRequestor = new BinancePortfolioMarginedHttpRequestor(Requestor.Key, Requestor.SyncContext, requestor.RestLogger, _exchangeServicePackage, true);
            _optionsHttpRequestor = new BinanceOptionsHttpRequestor(Requestor.Key, Requestor.SyncContext, requestor.RestLogger, _exchangeServicePackage, true);

            // Feedback from each extra requestor goes to the same base handler as the spot
            // requestor's. Dispose removes these four subscriptions again.
            _usdtMarginedHttpRequestor.OnRestRequestFeedback += Requestor_OnRestRequestFeedback;
            _coinMarginedHttpRequestor.OnRestRequestFeedback += Requestor_OnRestRequestFeedback;
            _portfolioMarginedHttpRequestor.OnRestRequestFeedback += Requestor_OnRestRequestFeedback;
            _optionsHttpRequestor.OnRestRequestFeedback += Requestor_OnRestRequestFeedback;
        }

        /// <summary>
        /// The order matters. All five requestors are initialised together and must finish before
        /// any setup query runs, because those queries go through them. The three setup tasks then
        /// run at the same time. Each of them catches its own exceptions, so Init fails only when a
        /// requestor's Init fails.
        /// </summary>
        public override async Task Init()
        {
            var initTasks = new[] { _spotHttpRequestor.Init(), _usdtMarginedHttpRequestor.Init(), _coinMarginedHttpRequestor.Init(), _portfolioMarginedHttpRequestor.Init(), _optionsHttpRequestor.Init() };

            await Task.WhenAll(initTasks);

            var setupTasks = new[] { GetInitialInstrumentHedgeMode(), CheckIfMainAccount(), CheckIfPortfolioMarginAndSetOnKey() };

            await Task.WhenAll(setupTasks);

            // Due in one minute with an infinite period, so it fires once; the tick handler
            // schedules each later run itself.
            _listenKeyTimer = new System.Threading.Timer(_listenKeyTimer_Tick, null, MasterUtilities.MillisecondsInMinute, System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// Handler for the listen-key timer. It catches everything inside, because an async void
        /// timer callback has no caller that could receive an exception.
        /// </summary>
        async void _listenKeyTimer_Tick(object? state)
        {
            try
            {
                // Skips the whole round while offline. The finally block still re-arms the timer,
                // so checks resume 30 seconds later.
                if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
                {
                    return;
                }

                // Only families with at least one subscriber are checked. Spot is not among them
                // because no spot listen key is tracked here, and isolated margin has its own
                // polling timer.
                var tasks = new List<Task>();

                if (!_usdtMarginedAccountUserDataUpdateSubscribers.IsEmpty)
                {
                    tasks.Add(RecreateOrRefreshUSDTMarginedListenKeyIfNecessary());
                }

                if (!_coinMarginedAccountUserDataUpdateSubscribers.IsEmpty)
                {
                    tasks.Add(RecreateOrRefreshCoinMarginedListenKeyIfNecessary());
                }

                if (!_portfolioMarginedAccountUserDataUpdateSubscribers.IsEmpty)
                {
                    tasks.Add(RecreateOrRefreshPortfolioMarginedListenKeyIfNecessary());
                }

                // Cross margin is gated by its account callbacks, not by its order callbacks.
                if (!_crossMarginAccountUpdateSubscribers.IsEmpty)
                {
                    tasks.Add(RecreateOrRefreshCrossMarginListenKeyIfNecessary());
                }

                if (!_optionsAccountUserDataUpdateSubscribers.IsEmpty)
                {
                    tasks.Add(RecreateOrRefreshOptionsListenKeyIfNecessary());
                }

                // Each refresh method logs its own exceptions, so one failing family does not stop
                // the others from finishing.
                await Task.WhenAll(tasks).WithAggregatedExceptions();
                
            }
            catch (Exception e)
            {
                // Errors while logging are swallowed as well, so nothing escapes the async void
                // handler.
                try
                {
                    await Logger.Error(e);
                }
                catch (Exception ee)
                {
                    
                }
            }
            finally
            {
                // Arms a single shot 30 seconds ahead. Dispose sets the field to null, so a tick
                // that finishes after disposal does not reschedule.
                _listenKeyTimer?.Change(30_000, System.Threading.Timeout.Infinite);
            }
        }

        /// <summary>
        /// Probes sub-account endpoints to classify the key. If the sub-account list can be read,
        /// the key counts as a main account. Otherwise, a readable sub-user transfer history marks
        /// it as a sub-account. If both calls fail, it defaults to main account. Example: a key
        /// whose list call throws but whose history call succeeds leaves IsMainAccount false.
        /// </summary>
        public async Task CheckIfMainAccount()
        {
            try
            {
                await GetSubAccountList();

                IsMainAccount = true;
            }
            catch
            {                
                try
                {
                    await GetSubAccountTransferHistory();

                    IsMainAccount = false;
                }
                catch
                {
                    // When both probes fail the result is true, not false.
                    IsMainAccount = true;
                }
            }
        }

        /// <summary>
        /// Funding wallet balances. Unlike the other balance reads, this endpoint is called with
        /// POST.
        /// </summary>
        public async Task<List<Binance_Funding_Balance>> GetFundingBalances()
        {
            QueryParameters qp = new ();

            qp.EndPoint = "/sapi/v1/asset/get-funding-asset";
            qp.Method = HttpMethod.POST;
            qp.PerformAuthentication = true;
            
            // Registers this call's cost: Weight units on the SyncContext's shared topic, which
            // all five requestors built on that context use. The same pattern with different
            // weights recurs throughout the class.
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            // BinanceQuery sends the request through the given requestor and returns the
            // deserialized result.
            return await BinanceQuery<List<Binance_Funding_Balance>>(_spotHttpRequestor, qp);
        }

        /// <summary>
        /// Flexible Simple Earn positions. The response is a wrapper, and only its Balances list is
        /// returned.
        /// </summary>
        public async Task<List<Binance_Simple_Earn_Flexible_Balance>> GetSimpleEarnFlexibleBalances()
        {
            QueryParameters qp = new();

            qp.EndPoint = "/sapi/v1/simple-earn/flexible/position";
            qp.Method = HttpMethod.GET;
            qp.PerformAuthentication = true;
            
            // Charged 150 units on the shared topic, far more than the single-unit calls around
            // it.
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 150,
            });

            // Reads Balances directly from the deserialized wrapper.
            return (await BinanceQuery<Binance_Simple_Earn_Balances<Binance_Simple_Earn_Flexible_Balance>>(_spotHttpRequestor, qp)).Balances;
        }

        /// <summary>
        /// Locked Simple Earn positions. Same wrapper as the flexible call, but charged only 1
        /// unit.
        /// </summary>
        public async Task<List<Binance_Simple_Earn_Locked_Balance>> GetSimpleEarnLockedBalances()
        {
            QueryParameters qp = new();

            qp.EndPoint = "/sapi/v1/simple-earn/locked/position";
            qp.Method = HttpMethod.GET;
            qp.PerformAuthentication = true;
            
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return (await BinanceQuery<Binance_Simple_Earn_Balances<Binance_Simple_Earn_Locked_Balance>>(_spotHttpRequestor, qp)).Balances;
        }

        /// <summary>
        /// ETH staking account summary, charged 150 units like the flexible Simple Earn call.
        /// </summary>
        public async Task<Binance_Staking_Balance> GetStakingBalances()
        {
            QueryParameters qp = new();

            qp.EndPoint = "/sapi/v2/eth-staking/account";
            qp.Method = HttpMethod.GET;
            qp.PerformAuthentication = true;
            
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 150,
            });

            return await BinanceQuery<Binance_Staking_Balance>(_spotHttpRequestor, qp);
        }

        /// <summary>
        /// Subscribing adds both callbacks. The socket is built only when the order callback is
        /// newly added and is then the only one, so subscribing the same delegate again does
        /// nothing more. Unsubscribing removes both callbacks but leaves the socket open. A later
        /// first subscriber reaches the setup method, which returns early because a socket already
        /// exists.
        /// </summary>
        public async Task SubscribeToSpotUserDataUpdates(SWSubscribeType subscribeType,
            Func<List<Binance_Spot_Account_Update>, Task> spotAccountUpdateCallBack,
            Func<List<Binance_Spot_Order_Update>, Task> spotOrderUpdateCallback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                // TryAdd returns false for a delegate that is already present and leaves the set
                // unchanged.
                _spotAccountUpdateSubscribers.TryAdd(spotAccountUpdateCallBack, false);

                if (_spotOrderUpdateSubscribers.TryAdd(spotOrderUpdateCallback, false))
                {
                    // A count of 1 right after a successful add means this is the first order
                    // callback.
                    if (_spotOrderUpdateSubscribers.Count == 1)
                    {
                        await SetupAndConnectSpotUserStreamBosSocket();
                    }
                }
            }
            else
            {
                // Removing a delegate that is not present is a no-op.
                _spotAccountUpdateSubscribers.TryRemove(spotAccountUpdateCallBack, out _);

                _spotOrderUpdateSubscribers.TryRemove(spotOrderUpdateCallback, out _);
            }
        }

        /// <summary>
        /// Builds and connects the spot socket only when none exists. The field is assigned before
        /// Connect is awaited, so a second call during connection sees a socket and returns without
        /// waiting.
        /// </summary>
        async Task SetupAndConnectSpotUserStreamBosSocket()
        {
            if (_binanceSpotUserStreamBosSocket == null)
            {
                _binanceSpotUserStreamBosSocket = new BinanceSpotUserDataBosSocket(Requestor.Key, Logger,
                HandleSpotAccountMessage, "Binance Spot UserStream BosSocket", "Binance makes use of ListenKeys: Authentication happens on the REST call. Also expect zero subscriptions for this socket. Balances, Positions and Orders get fed via UserStream.", _exchangeServicePackage, _sWFunnel);

                await _binanceSpotUserStreamBosSocket.Connect();
            }

        }

        /// <summary>
        /// Deserializes the message once to read only its event type, then again into the concrete
        /// type. outboundAccountPosition goes to account callbacks and executionReport to order
        /// callbacks; any other event type is dropped. Each update is wrapped in a one-item list to
        /// match the callback signature.
        /// </summary>
        async Task HandleSpotAccountMessage(string message)
        {
            var eventType = _binanceSpotUserStreamBosSocket!.DeserializeObject<Binance_Spot_User_Data_Event_Type>(message);

            if (eventType.EventType == "outboundAccountPosition")
            {
                var accountUpdate = _binanceSpotUserStreamBosSocket.DeserializeObject<Binance_Spot_Account_Update>(message);
                var accounts = new List<Binance_Spot_Account_Update> { accountUpdate };
                // Keys are copied with ToList, so callbacks added or removed during notification
                // do not change the list being walked.
                await NotifyChanges(_spotAccountUpdateSubscribers.Keys.ToList(), accounts);
            }

            if (eventType.EventType == "executionReport")
            {
                // Execution reports carry single order changes, which are passed to order
                // callbacks one at a time.
                var openOrderUpdate = _binanceSpotUserStreamBosSocket.DeserializeObject<Binance_Spot_Order_Update>(message);
                var openOrders = new List<Binance_Spot_Order_Update>();
                openOrders.Add(openOrderUpdate);

                await NotifyChanged(_spotOrderUpdateSubscribers.Keys.ToList(), openOrders);
            }
        }

        /// <summary>
        /// Recent API referral kickback records, deserialized as a string. No rate-limit topic is
        /// attached.
        /// </summary>
        public async Task<string> GetSpotRebateRecord()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v1/apiReferral/kickback/recentRecord",
                Method = HttpMethod.GET,
                PerformAuthentication = true
            };
             return await BinanceQuery<string>(_spotHttpRequestor, qp);
        }
        /// <summary>
        /// Referral status query sent through the spot requestor with a fixed agent code parameter
        /// and no rate-limit entry.
        /// </summary>
        public async Task<Binance_Spot_WillGetRebate_Response> GetSpotWillGetRebateForUser()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v1/apiReferral/ifNewUser",
                Method = HttpMethod.GET,
                PerformAuthentication = true
            };
            qp.Parameters.Add("apiAgentCode", "YOUR_API_AGENT_CODE");
            return await BinanceQuery<Binance_Spot_WillGetRebate_Response>(_spotHttpRequestor, qp);
        }
        /// <summary>
        /// Full spot account snapshot at weight 20. On live keys ValidateApiKey uses its success or
        /// failure to decide whether the key is valid.
        /// </summary>
        public async Task<Binance_Spot_Account_Information> GetSpotAccountInformation()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/api/v3/account",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 20,
            });

            return await BinanceQuery<Binance_Spot_Account_Information>(_spotHttpRequestor, qp);
        }
        /// <summary>
        /// No symbol is sent, so open orders for all symbols come back; the call is charged 80
        /// units.
        /// </summary>
        public async Task<List<Binance_Spot_Order>> GetSpotOpenOrders()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/api/v3/openOrders",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 80,
            });

            return await BinanceQuery<List<Binance_Spot_Order>>(_spotHttpRequestor, qp);
        }

        /// <summary>
        /// Looks up one order by symbol and exchange order id at weight 4.
        /// </summary>
        public async Task<Binance_Spot_Order> QuerySpotOrder(string symbolExchange, string orderId)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/api/v3/order",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("orderId", orderId);

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 4,
            });

            return await BinanceQuery<Binance_Spot_Order>(_spotHttpRequestor, qp);
        }

        /// <summary>
        /// Copies every non-null property of the order into the parameters, so optional fields left
        /// unset are not sent. Besides weight 1 on the shared topic, it adds weight 1 to each
        /// order-count topic the sync context lists for the spot requestor, so placed orders are
        /// counted apart from request weight.
        /// </summary>
        public async Task<Binance_Spot_PlaceOrder_Response> PlaceOrder_Spot(Binance_Spot_PlaceOrder order)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/api/v3/order",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };

            qp.Parameters.AddOrOverrideNonNullPocoProperties(order);

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            // Passes the order's SyncHelper along with the query.
            qp.SyncHelper = order.SyncHelper;

            // The topics come from the sync context per requestor id, so spot orders count only
            // against the spot requestor's order topics.
            foreach (var limitTopic in _binanceSyncContext.GetOrderCountTopics(_spotHttpRequestor.HttpRequestorId))
            {
                qp.RateLimitTopicsAndWeight.Add(new()
                {
                    Topic = limitTopic,
                    Weight = 1,
                });
            }

            return await BinanceQuery<Binance_Spot_PlaceOrder_Response>(_spotHttpRequestor, qp);
        }

        /// <summary>
        /// Cancels one spot order. The single response is wrapped in a list to match the return
        /// type of CancelAllOpenOrders_Spot.
        /// </summary>
        public async Task<List<Binance_Cancellation_Response>> CancelOrder_Spot(string orderId, string symbol)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/api/v3/order",
                Method = HttpMethod.DELETE,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("symbol", symbol);
            qp.Parameters.Add("orderId", orderId);

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            var result = await BinanceQuery<Binance_Cancellation_Response>(_spotHttpRequestor, qp);
            // A list with exactly one element.
            return new List<Binance_Cancellation_Response>() { result };

        }

        /// <summary>
        /// Cancels every open spot order for one symbol. The exchange response is already a list.
        /// </summary>
        public async Task<List<Binance_Cancellation_Response>> CancelAllOpenOrders_Spot(string symbol)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/api/v3/openOrders",
                Method = HttpMethod.DELETE,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("symbol", symbol);

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<List<Binance_Cancellation_Response>>(_spotHttpRequestor, qp);
        }

        /// <summary>
        /// Cancels an order and places another in one request. Unlike a plain cancel, it also
        /// charges weight 1 per order-count topic, the same as a placement.
        /// </summary>
        public async Task<Binance_Spot_CancelOrder_Response> CancelReplace_Spot(Binance_Spot_CancelReplace cancelReplaceOrder)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/api/v3/order/cancelReplace",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };
            qp.Parameters.AddOrOverrideNonNullPocoProperties(cancelReplaceOrder);

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            foreach (var limitTopic in _binanceSyncContext.GetOrderCountTopics(_spotHttpRequestor.HttpRequestorId))
            {
                qp.RateLimitTopicsAndWeight.Add(new()
                {
                    Topic = limitTopic,
                    Weight = 1,
                });
            }

            return await BinanceQuery<Binance_Spot_CancelOrder_Response>(_spotHttpRequestor, qp);


        }
        /// <summary>
        /// The test site has no cross-margin stream, so subscribe and unsubscribe both
        /// return without doing anything.
        /// </summary>
        public async Task SubscribeToCrossMarginUserDataUpdates(SWSubscribeType subscribeType,
            Func<List<Binance_Spot_Account_Update>, Task> crossMarginAccountUpdateCallBack,
            Func<List<Binance_Spot_Order_Update>, Task> crossMarginOrderUpdateCallBack)
        {
            if (Requestor.Key.Site == ExchangeSite.Test)
            {
                return;
            }

            if (subscribeType == SWSubscribeType.Subscribe)
            {
                // The order callback is stored with no further action. Only a newly added account
                // callback that is the only one triggers fetching a token and connecting.
                _crossMarginOrderUpdateSubscribers.TryAdd(crossMarginOrderUpdateCallBack, false);

                if (_crossMarginAccountUpdateSubscribers.TryAdd(crossMarginAccountUpdateCallBack, false))
                {
                    if (_crossMarginAccountUpdateSubscribers.Count == 1)
                    {
                        // With no key held yet, the helper goes straight to setup. Its errors are
                        // logged there and do not reach the caller.
                        await RecreateOrRefreshCrossMarginListenKeyIfNecessary();
                    }
                }
            }
            else
            {
                // Unsubscribing keeps the socket and the token. The timer stops renewing the token
                // once no account callback remains.
                _crossMarginAccountUpdateSubscribers.TryRemove(crossMarginAccountUpdateCallBack, out _);

                _crossMarginOrderUpdateSubscribers.TryRemove(crossMarginOrderUpdateCallBack, out _);
            }
        }

        /// <summary>
        /// Fetches a new token first, then disposes the old socket and opens a new one bound to
        /// that token. If the fetch throws, the old socket is left untouched. If the fetch returns
        /// no token, the POCO keeps its previous key and the new socket is built with it.
        /// </summary>
        async Task SetupAndConnectCrossMarginUserStreamBosSocket()
        {
            await GetListenKeyForCrossMarginUserUpdates();

            _binanceCrossMarginUserStreamBosSocket?.Dispose();

            _binanceCrossMarginUserStreamBosSocket = new BinanceCrossMarginUserStreamBosSocket(Requestor.Key, Logger,
                HandleCrossMarginAccountMessage, _crossMarginListenKeyPOCO.ListenKey!, "Binance Cross-Margin UserStream BosSocket", "Binance makes use of ListenKeys: Authentication happens on the REST call. Also expect zero subscriptions for this socket. Balances, Positions and Orders get fed via UserStream.", _exchangeServicePackage, _sWFunnel);

            await _binanceCrossMarginUserStreamBosSocket.Connect();
        }

        /// <summary>
        /// Cross margin tokens are only recreated, never refreshed in place. A new one is fetched
        /// when none is held or when the current one is more than 23.5 hours old. Example: with
        /// ticks every 30 seconds, a token created at hour 0 is kept until hour 23.5 and replaced
        /// at the first tick after that.
        /// </summary>
        async Task RecreateOrRefreshCrossMarginListenKeyIfNecessary()
        {
            try
            {
                if (string.IsNullOrEmpty(_crossMarginListenKeyPOCO.ListenKey) || _crossMarginListenKeyPOCO.CreateDateTimeUTC.AddHours(23.5) < SWDateTime.UTCNow)
                {
                    await SetupAndConnectCrossMarginUserStreamBosSocket();
                }
            }
            catch (Exception e)
            {
                await Logger.Error(e);
            }
        }

        /// <summary>
        /// Cross margin account snapshot at weight 10. The result is stamped with the time of the
        /// request.
        /// </summary>
        public async Task<Binance_Cross_Margin_Account_Information> GetCrossMarginAccountInformation()
        {
            // On the test site an empty object is returned instead of an error, so callers see no
            // margin balances.
            if (Requestor.Key.Site == ExchangeSite.Test)
            {
                return new Binance_Cross_Margin_Account_Information(); // Not supported; return empty object
            }

            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v1/margin/account",
                Method = HttpMethod.GET,
                PerformAuthentication = true
            };
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 10,
            });

            var accountInformation = await BinanceQuery<Binance_Cross_Margin_Account_Information>(_spotHttpRequestor, qp);

            // RequestTimeUTC is read from qp after the query, so it reflects the time recorded for
            // this request.
            accountInformation.RestRequestTimeUTC = qp.RequestTimeUTC;

            return accountInformation;
        }

        /// <summary>
        /// Cross margin open orders. On the test site it returns an empty list without sending
        /// anything.
        /// </summary>
        public async Task<List<Binance_Spot_Order>> GetCrossMarginOpenOrders()
        {
            if (Requestor.Key.Site == ExchangeSite.Test)
            {
                return new List<Binance_Spot_Order>(); // Not supported; return empty object
            }

            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v1/margin/openOrders",
                Method = HttpMethod.GET,
                PerformAuthentication = true
            };
            // FALSE selects the cross margin account, as opposed to isolated pairs.
            qp.Parameters.Add("isIsolated", "FALSE");

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 10,
            });

            return await BinanceQuery<List<Binance_Spot_Order>>(_spotHttpRequestor, qp);
        }
        /// <summary>
        /// Requests a user listen token with the API key in the X-MBX-APIKEY header; no
        /// PerformAuthentication flag is set on this query. A non-empty token replaces the whole
        /// POCO, with creation and refresh times both set to now. A null or empty answer changes
        /// nothing and does not throw.
        /// </summary>
        private async Task GetListenKeyForCrossMarginUserUpdates()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v1/userListenToken",
                Method = HttpMethod.POST,
            };
            qp.Headers.Add("X-MBX-APIKEY", Requestor.Key.Id);
            qp.RateLimitTopicsAndWeight.Add(new()
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            var listenTokenObject = await BinanceQuery<Binance_ListenToken>(_spotHttpRequestor, qp);

            if (listenTokenObject is not null && !string.IsNullOrEmpty(listenTokenObject.Token))
            {
                _crossMarginListenKeyPOCO = new Binance_ListenKey_Management_POCO
                {
                    ListenKey = listenTokenObject.Token,
                    CreateDateTimeUTC = SWDateTime.UTCNow,
                    LastRefreshDateTimeUTC = SWDateTime.UTCNow
                };

                // Logs only the first four characters followed by an ellipsis, so the full token
                // is not written to the log. Tokens of four characters or fewer are not logged at
                // all.
                if (_crossMarginListenKeyPOCO.ListenKey.Length > 4)
                {
                    await Logger.Debug($"Binance CrossMargin listenToken created: {_crossMarginListenKeyPOCO.ListenKey[..4] + "..." } at: {_crossMarginListenKeyPOCO.CreateDateTimeUTC}");
                }
            }
        }



        /// <summary>
        /// Routes events the same way as the spot handler, but to the cross margin callback sets.
        /// balanceUpdate is skipped explicitly, and other types are dropped without a log. It
        /// deserializes through the cross margin socket, so that socket must exist before a message
        /// gets here, including messages forwarded by the portfolio margin handler.
        /// </summary>
        async Task HandleCrossMarginAccountMessage(string message)
        {
            var eventType = _binanceCrossMarginUserStreamBosSocket!.DeserializeObject<Binance_Spot_User_Data_Event_Type>(message);

            if (eventType.EventType == "outboundAccountPosition")
            {
                var accountUpdate = _binanceCrossMarginUserStreamBosSocket.DeserializeObject<Binance_Spot_Account_Update>(message);
                var accounts = new List<Binance_Spot_Account_Update> { accountUpdate };
                await NotifyChanges(_crossMarginAccountUpdateSubscribers.Keys.ToList(), accounts);
            }
            else if (eventType.EventType == "balanceUpdate")
            {
                // Ignore
            }
            else if (eventType.EventType == "executionReport")
            {
                var openOrderUpdate = _binanceCrossMarginUserStreamBosSocket.DeserializeObject<Binance_Spot_Order_Update>(message);
                var openOrders = new List<Binance_Spot_Order_Update>();
                openOrders.Add(openOrderUpdate);

                await NotifyChanged(_crossMarginOrderUpdateSubscribers.Keys.ToList(), openOrders);
            }
        }

        /// <summary>
        /// Places a margin order. The response is read and discarded. No shared-topic weight is
        /// charged, only 6 units on each order-count topic of the spot requestor.
        /// </summary>
        public async Task PlaceOrder_Margin(Binance_Margin_PlaceOrder order)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v1/margin/order",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };

            qp.Parameters.AddOrOverrideNonNullPocoProperties(order);

            // Passes the order's SyncHelper through, as the spot placement does.
            qp.SyncHelper = order.SyncHelper;

            foreach (var limitTopic in _binanceSyncContext.GetOrderCountTopics(_spotHttpRequestor.HttpRequestorId))
            {
                qp.RateLimitTopicsAndWeight.Add(new()
                {
                    Topic = limitTopic,
                    Weight = 6,
                });
            }

            await BinanceQuery<Binance_Margin_Order>(_spotHttpRequestor, qp);
        }
        
        /// <summary>
        /// Cancels one margin order, cross or isolated according to isIsolated. For isolated
        /// cancels, the returned order goes to isolated order callbacks at once rather than waiting
        /// for the next ten-second poll.
        /// </summary>
        public async Task CancelOrder_Margin(string orderId, string symbol, bool isIsolated)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v1/margin/order",
                Method = HttpMethod.DELETE,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("symbol", symbol);
            // Sent as a bool value; the cross open-orders call uses the string "FALSE" instead.
            qp.Parameters.Add("isIsolated", isIsolated);
            qp.Parameters.Add("orderId", orderId);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 10,
            });

            var result = await BinanceQuery<Binance_Spot_Order>(_spotHttpRequestor, qp);

            if (isIsolated)
            {
                var list = new List<Binance_Spot_Order> { result };
                await NotifyChanges(_isolatedMarginOrderUpdateSubscribers.Keys.ToList(), list);
            }
        }

        /// <summary>
        /// Returns at once on the test site. The first newly added account callback starts a
        /// ten-second polling timer, replacing any earlier one, and runs one update straight away
        /// so subscribers do not wait for the first tick. Unsubscribing leaves the timer running;
        /// its ticks do nothing while the account set is empty.
        /// </summary>
        public async Task SubscribeToIsolatedMarginUserDataUpdates(SWSubscribeType subscribeType,
            Func<List<Binance_Isolated_Margin_Account_Information>, Task> isolatedMarginAccountInfoCallBack,
            Func<List<Binance_Spot_Order>, Task> isolatedMarginOpenOrderCallBack)
        {
            if (Requestor.Key.Site == ExchangeSite.Test)
            {
                return;
            }

            if (subscribeType == SWSubscribeType.Subscribe)
            {
                _isolatedMarginOrderUpdateSubscribers.TryAdd(isolatedMarginOpenOrderCallBack, false);

                if (_isolatedMarginAccountUpdateSubscribers.TryAdd(isolatedMarginAccountInfoCallBack, false))
                {
                    if (_isolatedMarginAccountUpdateSubscribers.Count == 1)
                    {
                        _isolatedMarginUpdateTimer?.Dispose();
                        // System.Timers.Timer repeats by default, so this fires every 10,000 ms on
                        // a pool thread until it is disposed.
                        _isolatedMarginUpdateTimer = new System.Timers.Timer(10 * 1000);

                        _isolatedMarginUpdateTimer.Elapsed += _isolatedMarginUpdateTimer_Elapsed;
                        _isolatedMarginUpdateTimer.Start();

                        // Exceptions from this first update reach the subscribing caller.
                        // Exceptions raised during timer ticks do not.
                        await UpdateIsolatedMarginAccountInformationAndOpenOrders();
                    }
                }
            }
            else
            {
                _isolatedMarginAccountUpdateSubscribers.TryRemove(isolatedMarginAccountInfoCallBack, out _);

                _isolatedMarginOrderUpdateSubscribers.TryRemove(isolatedMarginOpenOrderCallBack, out _);
            }
        }
        /// <summary>
        /// Skips the tick when authentication failed earlier or the last online check was negative.
        /// Exchange error -3003 sets the failure flag so polling stops for good. Other exchange
        /// errors are dropped without logging, and any other exception is logged.
        /// </summary>
        private async void _isolatedMarginUpdateTimer_Elapsed(object? sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (_isolatedMarginAuthenticationFailed)
                {
                    return;
                }

                if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
                {
                    return;
                }

                // Guards against ticks after every account callback has been removed.
                if (_isolatedMarginAccountUpdateSubscribers.Count > 0)
                {
                    await UpdateIsolatedMarginAccountInformationAndOpenOrders();
                }
            }
            catch (ExchangeException eee)
            {
                if (eee.ExchangeError.ExchangeErrorCode == "-3003")
                {
                    _isolatedMarginAuthenticationFailed = true;
                }
            }
            catch (Exception ee)
            {
                try
                {
                    await Logger.Error(ee);
                }
                catch (Exception eee)
                {

                }
            }
        }
        /// <summary>
        /// Fetches the account first and notifies its callbacks, then queries open orders for each
        /// asset in that same snapshot. If an order query throws, account callbacks have already
        /// been notified for this round.
        /// </summary>
        async Task UpdateIsolatedMarginAccountInformationAndOpenOrders()
        {
            var accountInformation = await GetIsolatedMarginAccountInformation();
            var accounts = new List<Binance_Isolated_Margin_Account_Information> { accountInformation };
            await NotifyChanges(_isolatedMarginAccountUpdateSubscribers.Keys.ToList(), accounts);

            var openOrders = await GetIsolatedMarginOpenOrders(accountInformation);

            await NotifyChanges(_isolatedMarginOrderUpdateSubscribers.Keys.ToList(), openOrders);
        }
        /// <summary>
        /// Isolated margin account with all its asset pairs at weight 10. The test site gets an
        /// empty object.
        /// </summary>
        public async Task<Binance_Isolated_Margin_Account_Information> GetIsolatedMarginAccountInformation()
        {
            if (Requestor.Key.Site == ExchangeSite.Test)
            {
                return new Binance_Isolated_Margin_Account_Information(); // Not supported; return empty object
            }

            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v1/margin/isolated/account",
                Method = HttpMethod.GET,
                PerformAuthentication = true
            };
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 10,
            });

            return await BinanceQuery<Binance_Isolated_Margin_Account_Information>(_spotHttpRequestor, qp);

        }
        /// <summary>
        /// Sends one request per isolated pair, one after another, and appends the results in asset
        /// order. Example: an account with 3 pairs costs 3 requests at weight 1 each per poll. An
        /// account with no assets yields an empty list without any request.
        /// </summary>
        public async Task<List<Binance_Spot_Order>> GetIsolatedMarginOpenOrders(Binance_Isolated_Margin_Account_Information accountInformation)
        {
            var orders = new List<Binance_Spot_Order>();

            foreach (var asset in accountInformation.Assets)
            {
                orders.AddRange(await GetIsolateMarginOpenOrder(asset.Symbol));
            }

            return orders;
        }
        /// <summary>
        /// Open orders for one isolated pair at weight 1. The nullable symbol is passed on
        /// unchanged.
        /// </summary>
        public async Task<List<Binance_Spot_Order>> GetIsolateMarginOpenOrder(string? symbol)
        {
            if (Requestor.Key.Site == ExchangeSite.Test)
            {
                return new List<Binance_Spot_Order>(); // Not supported; return empty object
            }

            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v1/margin/openOrders",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("symbol", symbol);
            // TRUE targets the isolated account of this symbol, not the cross account.
            qp.Parameters.Add("isIsolated", "TRUE");

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<List<Binance_Spot_Order>>(_spotHttpRequestor, qp);
        }

        /// <summary>
        /// The first newly added callback fetches a listen key and opens the socket, and later
        /// subscribers share it. Unsubscribing keeps the socket and the key; the timer stops
        /// maintaining the key once the set is empty.
        /// </summary>
        public async Task SubscribeToUSDTMarginedUserDataUpdates(SWSubscribeType subscribeType, 
            Func<List<Binance_USDT_Margined_User_Data_Update>, Task> usdtMarginedAccountUserDataUpdateCallBack)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (_usdtMarginedAccountUserDataUpdateSubscribers.TryAdd(usdtMarginedAccountUserDataUpdateCallBack, false))
                {
                    if (_usdtMarginedAccountUserDataUpdateSubscribers.Count == 1)
                    {
                        await SetupAndConnectUSDTMarginedUserStreamBosSocket();
                    }
                }
            }
            else
            {
                _usdtMarginedAccountUserDataUpdateSubscribers.TryRemove(usdtMarginedAccountUserDataUpdateCallBack, out _);
            }
        }

        /// <summary>
        /// Fetches a key, disposes the old socket, then builds and connects a new one. Every
        /// failure is logged and none is thrown, so a subscriber is not told when its stream failed
        /// to open. Exchange error -4109 is logged through LogErrorMessageOnce rather than Error.
        /// </summary>
        async Task SetupAndConnectUSDTMarginedUserStreamBosSocket()
        {
            try
            {
                await GetListenKeyForUSDTMarginedAccountUpdates();

                _binanceUSDTMarginedUserStreamBosSocket?.Dispose();

                // Uses whatever key the POCO holds after the fetch, which is the previous key if
                // the fetch returned none.
                _binanceUSDTMarginedUserStreamBosSocket = new BinanceUSDTMarginedUserStreamBosSocket(Requestor.Key, Logger,
                    HandleUSDTMarginedAccountUserDataUpdates, _usdtMarginedListenKeyPOCO.ListenKey!, _exchangeServicePackage, _sWFunnel);

                await _binanceUSDTMarginedUserStreamBosSocket.Connect();
            }
            catch (ExchangeException eee)
            {
                if (eee.ExchangeError?.ExchangeErrorCode is not null && eee.ExchangeError?.ExchangeErrorCode == "-4109")
                {
                    await Logger.LogErrorMessageOnce(eee.ToString(), nameof(SetupAndConnectUSDTMarginedUserStreamBosSocket));
                }
                else
                {
                    await Logger.Error(eee, nameof(SetupAndConnectUSDTMarginedUserStreamBosSocket));
                }
            }
            catch (Exception e)
            {
                await Logger.Error(e, nameof(SetupAndConnectUSDTMarginedUserStreamBosSocket));
            }
        }

        /// <summary>
        /// Uses two thresholds. A key more than 23.5 hours past creation is replaced and the socket
        /// rebuilt. Otherwise, a key last refreshed more than 28 minutes ago is extended in place.
        /// Example: a key created and refreshed at minute 0 is first refreshed on the first tick
        /// after minute 28, and replaced on the first tick after hour 23.5.
        /// </summary>
        async Task RecreateOrRefreshUSDTMarginedListenKeyIfNecessary()
        {
            try
            {
                if (_usdtMarginedListenKeyPOCO.CreateDateTimeUTC.AddHours(23.5) < SWDateTime.UTCNow)
                {
                    await SetupAndConnectUSDTMarginedUserStreamBosSocket();
                }
                else if (_usdtMarginedListenKeyPOCO.LastRefreshDateTimeUTC.AddMinutes(28) < SWDateTime.UTCNow)
                {
                    await RefreshListenKeyForUSDTMarginedAccountUpdates();
                }
            }
            catch (Exception e)
            {
                await Logger.Error(e, nameof(RecreateOrRefreshUSDTMarginedListenKeyIfNecessary));
            }
        }

        /// <summary>
        /// Deserializes every message as a USDT-margined update without checking its event type,
        /// and passes it on as a one-item list.
        /// </summary>
        async Task HandleUSDTMarginedAccountUserDataUpdates(string message)
        {
            var userDataUpdate = Requestor.DeserializeObject<Binance_USDT_Margined_User_Data_Update>(message, null, nameof(HandleUSDTMarginedAccountUserDataUpdates));

            var list = new List<Binance_USDT_Margined_User_Data_Update>() { userDataUpdate };
            await NotifyChanged(_usdtMarginedAccountUserDataUpdateSubscribers.Keys.ToList(), list);
        }
        /// <summary>
        /// Futures income history returned as a string, charged 30 units on the shared topic.
        /// </summary>
        public async Task<string> GetFuturesRebateRecord()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/income",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 30,
            });
            return await BinanceQuery<string>(_usdtMarginedHttpRequestor, qp);
        }
        /// <summary>
        /// Referral status query for futures, sent with a fixed broker id parameter and no
        /// rate-limit entry.
        /// </summary>
        public async Task<Binance_Futures_WillGetRebate_Response> GetFuturesWillGetRebateForUser()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/apiReferral/ifNewUser",
                Method = HttpMethod.GET,
                PerformAuthentication = true
            };
            qp.Parameters.Add("brokerId", "YOUR_BROKER_ID");
            return await BinanceQuery<Binance_Futures_WillGetRebate_Response>(_usdtMarginedHttpRequestor, qp);
        }
        /// <summary>
        /// USDT-margined account snapshot at weight 10, stamped with the request time like the
        /// cross margin snapshot.
        /// </summary>
        public async Task<Binance_USDT_Margined_Account_Information> GetUSDTMarginedAccountInformation()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v2/account",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 10,
            });

            var accountInformation = await BinanceQuery<Binance_USDT_Margined_Account_Information>(_usdtMarginedHttpRequestor, qp);

            accountInformation.RestRequestTimeUTC = qp.RequestTimeUTC;

            return accountInformation;
        }
        /// <summary>
        /// No symbol is sent, so open futures orders for all symbols come back at weight 40.
        /// </summary>
        public async Task<List<Binance_USDT_Margined_Order>> GetUSDTMarginedOpenOrders()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/openOrders",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 40,
            });

            return await BinanceQuery<List<Binance_USDT_Margined_Order>>(_usdtMarginedHttpRequestor, qp);
        }
        /// <summary>
        /// Looks up one USDT-margined order by symbol and order id.
        /// </summary>
        public async Task<Binance_USDT_Margined_Order> QueryUSDTMarginedOrder(string symbolExchange, string orderId)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/order",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("orderId", orderId);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<Binance_USDT_Margined_Order>(_usdtMarginedHttpRequestor, qp);

        }
        /// <summary>
        /// Position risk for all symbols. Each returned position gets the same request time.
        /// </summary>
        public async Task<List<Binance_USDT_Margined_PositionRisk>> GetUSDTMarginedPositionInfo()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v2/positionRisk",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 10,
            });

            var results = await BinanceQuery<List<Binance_USDT_Margined_PositionRisk>>(_usdtMarginedHttpRequestor, qp);

            results.ForEach(p => p.RestRequestTimeUTC = qp.RequestTimeUTC);

            return results;
        }
        /// <summary>
        /// Creates a listen key with POST, sending only the API key header. A non-empty answer
        /// resets both timestamps to now; an empty or null answer leaves the old key and times as
        /// they were.
        /// </summary>
        private async Task GetListenKeyForUSDTMarginedAccountUpdates()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/listenKey",
                Method = HttpMethod.POST,
            };
            qp.Headers.Add("X-MBX-APIKEY", Requestor.Key.Id);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            var listenKeyObject = await BinanceQuery<Binance_Socket_ListenKey>(_usdtMarginedHttpRequestor, qp);

            if (listenKeyObject is not null && !string.IsNullOrEmpty(listenKeyObject.ListenKey))
            {
                _usdtMarginedListenKeyPOCO = new Binance_ListenKey_Management_POCO
                {
                    ListenKey = listenKeyObject.ListenKey,
                    CreateDateTimeUTC = SWDateTime.UTCNow,
                    LastRefreshDateTimeUTC = SWDateTime.UTCNow
                };

                if (_usdtMarginedListenKeyPOCO.ListenKey.Length > 4)
                {
                    await Logger.Debug($"Binance USDT Margined listenKey created: {_usdtMarginedListenKeyPOCO.ListenKey[..4] + "..." } at: {_usdtMarginedListenKeyPOCO.CreateDateTimeUTC}");
                }
            }
        }
        /// <summary>
        /// Keeps the current key alive with PUT and moves only LastRefreshDateTimeUTC. When the
        /// exchange answers -1125, a new key is fetched instead, which resets both timestamps; this
        /// path does not rebuild the socket. Other exchange errors are rethrown to the caller,
        /// which logs them.
        /// </summary>
        private async Task RefreshListenKeyForUSDTMarginedAccountUpdates()
        {
            // Captured before the call so that the log lines name the key that was refreshed, even
            // if a new key replaces it.
            var listenKey = _usdtMarginedListenKeyPOCO.ListenKey ?? "";

            try
            {
                QueryParameters qp = new()
                {
                    EndPoint = "/fapi/v1/listenKey",
                    Method = HttpMethod.PUT,
                };
                qp.Headers.Add("X-MBX-APIKEY", Requestor.Key.Id);
                qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
                {
                    Topic = Requestor.SyncContext.SharedRateLimitTopic,
                    Shared = true,
                    Weight = 1,
                });
                await BinanceQuery<object>(_usdtMarginedHttpRequestor, qp);

                _usdtMarginedListenKeyPOCO.LastRefreshDateTimeUTC = SWDateTime.UTCNow;

                if (listenKey.Length > 4)
                {
                    await Logger.Debug($"Binance USDT Margined listenKey refreshed: {listenKey[..4] + "..."}");
                }
            }
            catch (ExchangeException eee)
            {
                if (eee.ExchangeError.ExchangeErrorCode == "-1125") // This listenKey does not exist.
                {
                    if (listenKey.Length > 4)
                    {
                        await Logger.Debug($"Binance USDT Margined listenKey does not exist: {listenKey[..4] + "..."} - we need to request a new one...");
                    }

                    await GetListenKeyForUSDTMarginedAccountUpdates();
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads whether dual-side (hedge) positions are on, at weight 30. Init uses it to set
        /// InitialUSDTMarginedInHedgeMode.
        /// </summary>
        public async Task<Binance_Position_Mode> GetCurrentUSDTMarginedPositionMode()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/positionSide/dual",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 30,
            });
            return await BinanceQuery<Binance_Position_Mode>(_usdtMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Sets initial leverage from the non-null properties of the request object.
        /// </summary>
        public async Task<Binance_Initial_Leverage> ChangeUSDTMarginedInitialLeverage(Binance_Initial_Leverage leverage)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/leverage",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };
            qp.Parameters.AddOrOverrideNonNullPocoProperties(leverage);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<Binance_Initial_Leverage>(_usdtMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Switches the margin type of a symbol using the non-null fields of the request.
        /// </summary>
        public async Task<Binance_Margin_Change> ChangeUSDTMarginedMarginType(Binance_Margin_Change margin)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/marginType",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };
            qp.Parameters.AddOrOverrideNonNullPocoProperties(margin);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<Binance_Margin_Change>(_usdtMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Adds or removes margin on an isolated position according to the transfer's non-null
        /// fields.
        /// </summary>
        public async Task<Binance_Margin_Change> ModifyUSDTMarginedIsolatedPositionMargin(Binance_Margin_Transfer margin)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/positionMargin",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };
            qp.Parameters.AddOrOverrideNonNullPocoProperties(margin);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });
            return await BinanceQuery<Binance_Margin_Change>(_usdtMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Places one USDT-margined order. It charges nothing on the shared topic, only weight 1
        /// per order-count topic of the USDT requestor.
        /// </summary>
        public async Task<Binance_Futures_PlaceOrder_Response> PlaceOrder_USDTMarginedFuture(Binance_Futures_PlaceOrder order)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/order",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };
            qp.Parameters.AddOrOverrideNonNullPocoProperties(order);
            qp.SyncHelper = order.SyncHelper;

            foreach (var limitTopic in _binanceSyncContext.GetOrderCountTopics(_usdtMarginedHttpRequestor.HttpRequestorId))
            {
                qp.RateLimitTopicsAndWeight.Add(new()
                {
                    Topic = limitTopic,
                    Weight = 1,
                });
            }

            return await BinanceQuery<Binance_Futures_PlaceOrder_Response>(_usdtMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Each order is converted to the batch order type by its cast, and the list is serialized
        /// as one JSON array without nulls, escaped, and sent as batchOrders. The charge is 5 per
        /// order-count topic no matter how many orders the list holds. Example: a batch of 3 orders
        /// adds 5, not 3, to each order-count topic.
        /// </summary>
        public async Task<List<Binance_Futures_PlaceOrder_Response>> PlaceBatchOrder_USDTMarginedFuture(List<Binance_Futures_PlaceOrder> orders)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/batchOrders",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };

            var placeBatchOrders = orders.Select(order => (Binance_Futures_PlaceBatchOrder)order).ToList();

            qp.Parameters.Add("batchOrders", Uri.EscapeDataString(placeBatchOrders.SerializeIgnoreNull()));

            foreach (var limitTopic in _binanceSyncContext.GetOrderCountTopics(_usdtMarginedHttpRequestor.HttpRequestorId))
            {
                qp.RateLimitTopicsAndWeight.Add(new()
                {
                    Topic = limitTopic,
                    Weight = 5,
                });
            }

            return await BinanceQuery<List<Binance_Futures_PlaceOrder_Response>>(_usdtMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Cancels one USDT-margined order. The response is read and discarded, and no rate-limit
        /// entry is added.
        /// </summary>
        public async Task CancelOrder_USDTMarginedFuture(string orderId, string symbol)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/order",
                Method = HttpMethod.DELETE,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("symbol", symbol);
            qp.Parameters.Add("orderId", orderId);

            await BinanceQuery<Binance_USDT_Margined_Order>(_usdtMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// orderIdList is built as a bracketed comma list. Example: ids 11 and 12 give [11,12], and
        /// an empty list gives [].
        /// </summary>
        public async Task<List<Binance_Cancellation_Response>> CancelOrders_USDTMarginedFuture(List<string> orderIds, string symbol)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/batchOrders",
                Method = HttpMethod.DELETE,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("symbol", symbol);
            qp.Parameters.Add("orderIdList", "[" + string.Join(",", orderIds) + "]");

            return await BinanceQuery<List<Binance_Cancellation_Response>>(_usdtMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Cancels every open USDT-margined order for one symbol; the result is one cancellation
        /// response, not a list.
        /// </summary>
        public async Task<Binance_Cancellation_Response> CancelAllOpenOrders_USDTMarginedFuture(string symbol)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/allOpenOrders",
                Method = HttpMethod.DELETE,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("symbol", symbol);

            return await BinanceQuery<Binance_Cancellation_Response>(_usdtMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Amends an existing order with PUT. It is charged weight 1 per order-count topic, like a
        /// placement.
        /// </summary>
        public async Task<Binance_Futures_AmendOrder_Response> AmendOrder_USDTMarginedFuture(Binance_Futures_AmendOrder amendOrder)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/order",
                Method = HttpMethod.PUT,
                PerformAuthentication = true,
            };

            qp.Parameters.AddOrOverrideNonNullPocoProperties(amendOrder);

            foreach (var limitTopic in _binanceSyncContext.GetOrderCountTopics(_usdtMarginedHttpRequestor.HttpRequestorId))
            {
                qp.RateLimitTopicsAndWeight.Add(new()
                {
                    Topic = limitTopic,
                    Weight = 1,
                });
            }

            return await BinanceQuery<Binance_Futures_AmendOrder_Response>(_usdtMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Same subscription rules as the USDT-margined version, applied to the coin-margined set.
        /// </summary>
        public async Task SubscribeToCoinMarginedUserDataUpdates(SWSubscribeType subscribeType, 
            Func<List<Binance_Coin_Margined_User_Data_Update>, Task> coinMarginedAccountUserDataUpdateCallBack)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (_coinMarginedAccountUserDataUpdateSubscribers.TryAdd(coinMarginedAccountUserDataUpdateCallBack, false))
                {
                    if (_coinMarginedAccountUserDataUpdateSubscribers.Count == 1)
                    {
                        await SetupAndConnectCoinMarginedAccountUpdates();
                    }
                }
            }
            else
            {
                _coinMarginedAccountUserDataUpdateSubscribers.TryRemove(coinMarginedAccountUserDataUpdateCallBack, out _);
            }
        }

        /// <summary>
        /// Fetches a key, disposes the old socket, then builds and connects a new one. This version
        /// has no try/catch, so failures reach the subscriber or the refresh helper, which logs
        /// them.
        /// </summary>
        async Task SetupAndConnectCoinMarginedAccountUpdates()
        {
            await GetListenKeyForCoinMarginedAccountUpdates();

            _binanceCoinMarginedUserStreamBosSocket?.Dispose();

            _binanceCoinMarginedUserStreamBosSocket = new BinanceCoinMarginedUserStreamBosSocket(Requestor.Key, Logger,
                HandleCoinMarginedAccountUserDataUpdates, _coinMarginedListenKeyPOCO.ListenKey!, _exchangeServicePackage, _sWFunnel);

            await _binanceCoinMarginedUserStreamBosSocket.Connect();
        }

        /// <summary>
        /// Same 23.5-hour replace and 28-minute refresh rule as the USDT-margined key.
        /// </summary>
        async Task RecreateOrRefreshCoinMarginedListenKeyIfNecessary()
        {
            try
            {
                if (_coinMarginedListenKeyPOCO.CreateDateTimeUTC.AddHours(23.5) < SWDateTime.UTCNow)
                {
                    await SetupAndConnectCoinMarginedAccountUpdates();
                }
                else if (_coinMarginedListenKeyPOCO.LastRefreshDateTimeUTC.AddMinutes(28) < SWDateTime.UTCNow)
                {
                    await RefreshListenKeyForCoinMarginedAccountUpdates();
                }
            }
            catch (Exception e)
            {
                await Logger.Error(e, nameof(RecreateOrRefreshCoinMarginedListenKeyIfNecessary));
            }
        }

        /// <summary>
        /// Treats every message as a coin-margined update and forwards it as a one-item list.
        /// </summary>
        async Task HandleCoinMarginedAccountUserDataUpdates(string message)
        {
            var userDataUpdate = Requestor.DeserializeObject<Binance_Coin_Margined_User_Data_Update>(message, null, nameof(HandleCoinMarginedAccountUserDataUpdates));

            var list = new List<Binance_Coin_Margined_User_Data_Update>() { userDataUpdate };
            await NotifyChanged(_coinMarginedAccountUserDataUpdateSubscribers.Keys.ToList(), list);
        }
        /// <summary>
        /// Coin-margined account snapshot at weight 5. Unlike the USDT version, no request time is
        /// stamped on it.
        /// </summary>
        public async Task<Binance_Coin_Margined_Account_Information> GetCoinMarginedAccountInformation()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/dapi/v1/account",
                Method = HttpMethod.GET,
                PerformAuthentication = true
            };
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 5,
            });

            return await BinanceQuery<Binance_Coin_Margined_Account_Information>(_coinMarginedHttpRequestor, qp);
        }
        /// <summary>
        /// Coin-margined positions, each stamped with the request time.
        /// </summary>
        public async Task<List<Binance_Coin_Margined_Position>> GetCoinMarginedPositionInformation()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/dapi/v1/positionRisk",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            var results = await BinanceQuery<List<Binance_Coin_Margined_Position>>(_coinMarginedHttpRequestor, qp);

            results.ForEach(p => p.RestRequestTimeUTC = qp.RequestTimeUTC);

            return results;
        }

        /// <summary>
        /// POST on the /dapi listen key path with only the API key header. Only a non-empty answer
        /// replaces the stored key.
        /// </summary>
        private async Task GetListenKeyForCoinMarginedAccountUpdates()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/dapi/v1/listenKey",
                Method = HttpMethod.POST,
            };
            qp.Headers.Add("X-MBX-APIKEY", Requestor.Key.Id);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            var listenKeyObject = await BinanceQuery<Binance_Socket_ListenKey>(_coinMarginedHttpRequestor, qp);

            if (listenKeyObject is not null && !string.IsNullOrEmpty(listenKeyObject.ListenKey))
            {
                _coinMarginedListenKeyPOCO = new Binance_ListenKey_Management_POCO
                {
                    ListenKey = listenKeyObject.ListenKey,
                    CreateDateTimeUTC = SWDateTime.UTCNow,
                    LastRefreshDateTimeUTC = SWDateTime.UTCNow
                };

                if (_coinMarginedListenKeyPOCO.ListenKey.Length > 4)
                {
                    await Logger.Debug($"Binance Coin Margined listenKey created: {_coinMarginedListenKeyPOCO.ListenKey[..4] + "..." } at: {_coinMarginedListenKeyPOCO.CreateDateTimeUTC}");
                }
            }
        }
        /// <summary>
        /// PUT keep-alive for the coin-margined key. On -1125 a new key is fetched without
        /// rebuilding the socket; other exchange errors are rethrown.
        /// </summary>
        private async Task RefreshListenKeyForCoinMarginedAccountUpdates()
        {
            var listenKey = _coinMarginedListenKeyPOCO.ListenKey ?? "";

            try
            {
                QueryParameters qp = new()
                {
                    EndPoint = "/dapi/v1/listenKey",
                    Method = HttpMethod.PUT,
                };
                qp.Headers.Add("X-MBX-APIKEY", Requestor.Key.Id);
                qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
                {
                    Topic = Requestor.SyncContext.SharedRateLimitTopic,
                    Shared = true,
                    Weight = 1,
                });
                await BinanceQuery<object>(_coinMarginedHttpRequestor, qp);

                _coinMarginedListenKeyPOCO.LastRefreshDateTimeUTC = SWDateTime.UTCNow;

                if (listenKey.Length > 4)
                {
                    await Logger.Debug($"Binance Coin Margined listenKey refreshed: {listenKey[..4] + "..."}");
                }
            }
            catch (ExchangeException eee)
            {
                if (eee.ExchangeError.ExchangeErrorCode == "-1125") // This listenKey does not exist.
                {
                    if (listenKey.Length > 4)
                    {
                        await Logger.Debug($"Binance Coin Margined listenKey does not exist: {listenKey[..4] + "..."} - we need to request a new one...");
                    }

                    await GetListenKeyForCoinMarginedAccountUpdates();
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Open coin-margined orders for all symbols at weight 40.
        /// </summary>
        public async Task<List<Binance_Coin_Margined_Order>> GetCoinMarginedOpenOrders()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/dapi/v1/openOrders",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 40,
            });

            return await BinanceQuery<List<Binance_Coin_Margined_Order>>(_coinMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Looks up one coin-margined order by symbol and order id.
        /// </summary>
        public async Task<Binance_Coin_Margined_Order> QueryCoinMarginedOrder(string symbolExchange, string orderId)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/dapi/v1/order",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("orderId", orderId);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<Binance_Coin_Margined_Order>(_coinMarginedHttpRequestor, qp);

        }
        /// <summary>
        /// Reads the coin-margined dual-side flag at weight 1. Init runs it after the USDT query.
        /// </summary>
        public async Task<Binance_Position_Mode> GetCurrentCoinMarginedPositionMode()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/dapi/v1/positionSide/dual",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });
            return await BinanceQuery<Binance_Position_Mode>(_coinMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Sets initial leverage on the coin-margined account from the request's non-null fields.
        /// </summary>
        public async Task<Binance_Initial_Leverage> ChangeCoinMarginedInitialLeverage(Binance_Initial_Leverage leverage)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/dapi/v1/leverage",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };
            qp.Parameters.AddOrOverrideNonNullPocoProperties(leverage);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<Binance_Initial_Leverage>(_coinMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Switches the coin-margined margin type of a symbol.
        /// </summary>
        public async Task<Binance_Margin_Change> ChangeCoinMarginedMarginType(Binance_Margin_Change margin)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/dapi/v1/marginType",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };
            qp.Parameters.AddOrOverrideNonNullPocoProperties(margin);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<Binance_Margin_Change>(_coinMarginedHttpRequestor, qp);

        }

        /// <summary>
        /// Adds or removes margin on an isolated coin-margined position.
        /// </summary>
        public async Task<Binance_Margin_Change> ModifyCoinMarginedIsolatedPositionMargin(Binance_Margin_Transfer margin)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/dapi/v1/positionMargin",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };
            qp.Parameters.AddOrOverrideNonNullPocoProperties(margin);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });
            return await BinanceQuery<Binance_Margin_Change>(_coinMarginedHttpRequestor, qp);

        }

        /// <summary>
        /// Places one coin-margined order, charged only on the coin requestor's order-count topics.
        /// </summary>
        public async Task<Binance_Futures_PlaceOrder_Response> PlaceOrder_CoinMarginedFuture(Binance_Futures_PlaceOrder order)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/dapi/v1/order",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };
            qp.Parameters.AddOrOverrideNonNullPocoProperties(order);
            qp.SyncHelper = order.SyncHelper;

            foreach (var limitTopic in _binanceSyncContext.GetOrderCountTopics(_coinMarginedHttpRequestor.HttpRequestorId))
            {
                qp.RateLimitTopicsAndWeight.Add(new()
                {
                    Topic = limitTopic,
                    Weight = 1,
                });
            }

            return await BinanceQuery<Binance_Futures_PlaceOrder_Response>(_coinMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Builds the batch the same way as the USDT version and charges a flat 5 per order-count
        /// topic.
        /// </summary>
        public async Task<List<Binance_Futures_PlaceOrder_Response>> PlaceBatchOrder_CoinMarginedFuture(List<Binance_Futures_PlaceOrder> orders)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/dapi/v1/batchOrders",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };

            var placeBatchOrders = orders.Select(order => (Binance_Futures_PlaceBatchOrder)order).ToList();

            qp.Parameters.Add("batchOrders", Uri.EscapeDataString(placeBatchOrders.SerializeIgnoreNull()));

            foreach (var limitTopic in _binanceSyncContext.GetOrderCountTopics(_coinMarginedHttpRequestor.HttpRequestorId))
            {
                qp.RateLimitTopicsAndWeight.Add(new()
                {
                    Topic = limitTopic,
                    Weight = 5,
                });
            }

            return await BinanceQuery<List<Binance_Futures_PlaceOrder_Response>>(_coinMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Cancels one coin-margined order and discards the response; no rate-limit entry is added.
        /// </summary>
        public async Task CancelOrder_CoinMarginedFuture(string orderId, string symbol)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/dapi/v1/order",
                Method = HttpMethod.DELETE,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("symbol", symbol);
            qp.Parameters.Add("orderId", orderId);

            await BinanceQuery<Binance_Coin_Margined_Order>(_coinMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Bracketed comma-separated id list, built the same way as the USDT batch cancel.
        /// </summary>
        public async Task<List<Binance_Cancellation_Response>> CancelOrders_CoinMarginedFuture(List<string> orderIds, string symbol)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/dapi/v1/batchOrders",
                Method = HttpMethod.DELETE,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("symbol", symbol);
            qp.Parameters.Add("orderIdList", "[" + string.Join(",", orderIds) + "]");

            return await BinanceQuery<List<Binance_Cancellation_Response>>(_coinMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Cancels all open coin-margined orders for one symbol.
        /// </summary>
        public async Task<Binance_Cancellation_Response> CancelAllOpenOrders_CoinMarginedFuture(string symbol)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/dapi/v1/allOpenOrders",
                Method = HttpMethod.DELETE,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("symbol", symbol);

            return await BinanceQuery<Binance_Cancellation_Response>(_coinMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Amends a coin-margined order with PUT, charging weight 1 per order-count topic.
        /// </summary>
        public async Task<Binance_Futures_AmendOrder_Response> AmendOrder_CoinMarginedFuture(Binance_Futures_AmendOrder amendOrder)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/dapi/v1/order",
                Method = HttpMethod.PUT,
                PerformAuthentication = true,
            };

            qp.Parameters.AddOrOverrideNonNullPocoProperties(amendOrder);

            foreach (var limitTopic in _binanceSyncContext.GetOrderCountTopics(_coinMarginedHttpRequestor.HttpRequestorId))
            {
                qp.RateLimitTopicsAndWeight.Add(new()
                {
                    Topic = limitTopic,
                    Weight = 1,
                });
            }

            return await BinanceQuery<Binance_Futures_AmendOrder_Response>(_coinMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// The first newly added callback opens the portfolio margin stream. Unsubscribing only
        /// removes the callback.
        /// </summary>
        public async Task SubscribeToPortfolioMarginUserDataUpdates(SWSubscribeType subscribeType, 
            Func<List<Binance_PM_UserData_Update>, Task> portfolioMarginedAccountUserDataUpdateCallBack)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (_portfolioMarginedAccountUserDataUpdateSubscribers.TryAdd(portfolioMarginedAccountUserDataUpdateCallBack, false))
                {
                    if (_portfolioMarginedAccountUserDataUpdateSubscribers.Count == 1)
                    {
                        await SetupAndConnectPortfolioMarginUserStreamBosSocket();
                    }
                }
            }
            else
            {
                _portfolioMarginedAccountUserDataUpdateSubscribers.TryRemove(portfolioMarginedAccountUserDataUpdateCallBack, out _);
            }
        }

        /// <summary>
        /// Fetches a key, replaces the socket and connects. Every failure is logged and none is
        /// thrown.
        /// </summary>
        async Task SetupAndConnectPortfolioMarginUserStreamBosSocket()
        {
            try
            {
                await GetListenKeyForPortfolioMarginAccountUpdates();

                _binancePortfolioMarginedUserStreamBosSocket?.Dispose();

                _binancePortfolioMarginedUserStreamBosSocket = new BinancePortfolioMarginedUserStreamBosSocket(Requestor.Key, Logger,
                    HandlePortfolioMarginAccountUserDataUpdates, _portfolioMarginedListenKeyPOCO.ListenKey!, _exchangeServicePackage, _sWFunnel);

                await _binancePortfolioMarginedUserStreamBosSocket.Connect();
            }
            catch (Exception e)
            {
                await Logger.Error(e, nameof(SetupAndConnectPortfolioMarginUserStreamBosSocket));
            }
        }

        /// <summary>
        /// POST for a portfolio margin listen key. Unlike the other families, an empty answer logs
        /// a warning through LogWarningMessageOnce.
        /// </summary>
        private async Task GetListenKeyForPortfolioMarginAccountUpdates()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/listenKey",
                Method = HttpMethod.POST,
            };
            qp.Headers.Add("X-MBX-APIKEY", Requestor.Key.Id);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            var listenKeyObject = await BinanceQuery<Binance_Socket_ListenKey>(_portfolioMarginedHttpRequestor, qp);

            if (listenKeyObject is not null && !string.IsNullOrEmpty(listenKeyObject.ListenKey))
            {
                _portfolioMarginedListenKeyPOCO = new Binance_ListenKey_Management_POCO
                {
                    ListenKey = listenKeyObject.ListenKey,
                    CreateDateTimeUTC = SWDateTime.UTCNow,
                    LastRefreshDateTimeUTC = SWDateTime.UTCNow
                };

                if (_portfolioMarginedListenKeyPOCO.ListenKey.Length > 4)
                {
                    await Logger.Debug($"Binance Portfolio Margined listenKey created: {_portfolioMarginedListenKeyPOCO.ListenKey[..4] + "..." } at: {_portfolioMarginedListenKeyPOCO.CreateDateTimeUTC}");
                }
            }
            else
            {
                await Logger.LogWarningMessageOnce("Failed to retrieve listen key for portfiolio margined account.");
            }
        }

        /// <summary>
        /// PUT keep-alive for the portfolio margin key. On -1125 a new key is fetched without
        /// rebuilding the socket; other exchange errors are rethrown.
        /// </summary>
        private async Task RefreshListenKeyForPortfolioMarginAccountUpdates()
        {
            var listenKey = _portfolioMarginedListenKeyPOCO.ListenKey ?? "";

            try
            {
                QueryParameters qp = new()
                {
                    EndPoint = "/papi/v1/listenKey",
                    Method = HttpMethod.PUT,
                };
                qp.Headers.Add("X-MBX-APIKEY", Requestor.Key.Id);
                qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
                {
                    Topic = Requestor.SyncContext.SharedRateLimitTopic,
                    Shared = true,
                    Weight = 1,
                });
                await BinanceQuery<object>(_portfolioMarginedHttpRequestor, qp);

                _portfolioMarginedListenKeyPOCO.LastRefreshDateTimeUTC = SWDateTime.UTCNow;

                if (listenKey.Length > 4)
                {
                    await Logger.Debug($"Binance Portfolio Margined listenKey refreshed: {listenKey[..4] + "..."}");
                }
            }
            catch (ExchangeException eee)
            {
                if (eee.ExchangeError.ExchangeErrorCode == "-1125") // This listenKey does not exist.
                {
                    if (listenKey.Length > 4)
                    {
                        await Logger.Debug($"Binance Portfolio Margined listenKey does not exist: {listenKey[..4] + "..."} - we need to request a new one...");
                    }

                    await GetListenKeyForPortfolioMarginAccountUpdates();
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Same 23.5-hour replace and 28-minute refresh rule as the futures keys.
        /// </summary>
        private async Task RecreateOrRefreshPortfolioMarginedListenKeyIfNecessary()
        {
            try
            {
                if (_portfolioMarginedListenKeyPOCO.CreateDateTimeUTC.AddHours(23.5) < SWDateTime.UTCNow)
                {
                    await SetupAndConnectPortfolioMarginUserStreamBosSocket();
                }
                else if (_portfolioMarginedListenKeyPOCO.LastRefreshDateTimeUTC.AddMinutes(28) < SWDateTime.UTCNow)
                {
                    await RefreshListenKeyForPortfolioMarginAccountUpdates();
                }
            }
            catch (Exception e)
            {
                await Logger.Error(e, nameof(RecreateOrRefreshPortfolioMarginedListenKeyIfNecessary));
            }
        }

        /// <summary>
        /// Drops liabilityChange and openOrderLoss. Spot-style events (outboundAccountPosition,
        /// executionReport, balanceUpdate) are passed to the cross margin handler, so they reach
        /// cross margin callbacks, not portfolio margin ones. ORDER_TRADE_UPDATE and ACCOUNT_UPDATE
        /// go to portfolio margin callbacks, and any other type logs a warning.
        /// </summary>
        async Task HandlePortfolioMarginAccountUserDataUpdates(string message)
        {
            var eventType = _binancePortfolioMarginedUserStreamBosSocket!.DeserializeObject<Binance_Spot_User_Data_Event_Type>(message);

            if (eventType.EventType == "liabilityChange")
            {
                return;
            }
            else if (eventType.EventType == "openOrderLoss")
            {
                return;
            }

            if (eventType.EventType == "outboundAccountPosition")
            {
                // The cross margin handler parses the message again through the cross margin
                // socket, so that socket must exist at this point.
                await HandleCrossMarginAccountMessage(message);
                return;
            }
            else if (eventType.EventType == "executionReport")
            {
                await HandleCrossMarginAccountMessage(message);
                return;
            }
            else if (eventType.EventType == "balanceUpdate")
            {
                await HandleCrossMarginAccountMessage(message);
                return;
            }

            else if (eventType.EventType == "ORDER_TRADE_UPDATE" || eventType.EventType == "ACCOUNT_UPDATE")
            {
                // Both futures-style event types deserialize into the same update type.
                var userDataUpdate = _binancePortfolioMarginedUserStreamBosSocket.DeserializeObject<Binance_PM_UserData_Update>(message, null);

                var list = new List<Binance_PM_UserData_Update>() { userDataUpdate };
                await NotifyChanged(_portfolioMarginedAccountUserDataUpdateSubscribers.Keys.ToList(), list);

            }
            else
            {
                await Logger.LogWarningMessageOnce($"Event encountered inside BinancePrivateExchange that is not yet catered for: {eventType.EventType}.");
            }
        }

        /// <summary>
        /// Portfolio margin account summary at weight 20. CheckIfPortfolioMarginAndSetOnKey treats
        /// its success as proof of a portfolio margin key.
        /// </summary>
        public async Task<Binance_PM_AccountInfo> GetPortfolioMarginAccountInformation()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/account",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 20,
            });

            return await BinanceQuery<Binance_PM_AccountInfo>(_portfolioMarginedHttpRequestor, qp);
        }
        /// <summary>
        /// USDT-margined (UM) detail inside portfolio margin, stamped with the request time.
        /// CheckIfBinanceFuturesCreditMode reads its assets.
        /// </summary>
        public async Task<Binance_PM_AccountDetail> GetUMAccountDetail()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/um/account",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 5,
            });

            var results = await BinanceQuery<Binance_PM_AccountDetail>(_portfolioMarginedHttpRequestor, qp);

            results.RestRequestTimeUTC = qp.RequestTimeUTC;

            return results;
        }

        /// <summary>
        /// Coin-margined (CM) detail inside portfolio margin, stamped with the request time.
        /// </summary>
        public async Task<Binance_PM_AccountDetail> GetCMAccountDetail()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/cm/account",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 5,
            });

            var results = await BinanceQuery<Binance_PM_AccountDetail>(_portfolioMarginedHttpRequestor, qp);

            results.RestRequestTimeUTC = qp.RequestTimeUTC;

            return results;
        }

        /// <summary>
        /// Per-asset portfolio margin balances at weight 20.
        /// </summary>
        public async Task<List<Binance_PM_Asset>> GetPortfolioMarginBalances()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/balance",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 20,
            });

            return await BinanceQuery<List<Binance_PM_Asset>>(_portfolioMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// UM positions, each stamped with the same request time.
        /// </summary>
        public async Task<List<Binance_PM_PositionInfo>> GetUMPositions()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/um/positionRisk",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 5,
            });
            var results = await BinanceQuery<List<Binance_PM_PositionInfo>>(_portfolioMarginedHttpRequestor, qp);

            results.ForEach(p => p.RestRequestTimeUTC = qp.RequestTimeUTC);

            return results;
        }

        /// <summary>
        /// CM positions, each stamped with the same request time.
        /// </summary>
        public async Task<List<Binance_PM_PositionInfo>> GetCMPositions()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/cm/positionRisk",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 5,
            });
            var results = await BinanceQuery<List<Binance_PM_PositionInfo>>(_portfolioMarginedHttpRequestor, qp);


            results.ForEach(p => p.RestRequestTimeUTC = qp.RequestTimeUTC);

            return results;
        }

        /// <summary>
        /// Reads the UM dual-side flag at weight 30.
        /// </summary>
        public async Task<Binance_Position_Mode> GetUMPositionMode()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/um/positionSide/dual",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 30,
            });
            return await BinanceQuery<Binance_Position_Mode>(_portfolioMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Reads the CM dual-side flag at weight 30.
        /// </summary>
        public async Task<Binance_Position_Mode> GetCMPositionMode()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/cm/positionSide/dual",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 30,
            });
            return await BinanceQuery<Binance_Position_Mode>(_portfolioMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// UM open orders for all symbols at weight 40.
        /// </summary>
        public async Task<List<Binance_PM_Order>> GetUMOpenOrders()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/um/openOrders",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 40,
            });

            return await BinanceQuery<List<Binance_PM_Order>>(_portfolioMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Looks up one UM order by symbol and order id.
        /// </summary>
        public async Task<Binance_PM_Order> QueryUMOrder(string symbolExchange, string orderId)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/um/order",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("orderId", orderId);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<Binance_PM_Order>(_portfolioMarginedHttpRequestor, qp);

        }

        /// <summary>
        /// CM open orders for all symbols at weight 40.
        /// </summary>
        public async Task<List<Binance_PM_Order>> GetCMOpenOrders()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/cm/openOrders",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 40,
            });

            return await BinanceQuery<List<Binance_PM_Order>>(_portfolioMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Looks up one CM order by symbol and order id.
        /// </summary>
        public async Task<Binance_PM_Order> QueryCMOrder(string symbolExchange, string orderId)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/cm/order",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("orderId", orderId);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<Binance_PM_Order>(_portfolioMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Sets UM initial leverage from the request's non-null fields.
        /// </summary>
        public async Task<Binance_Initial_Leverage> ChangeUMInitialLeverage(Binance_Initial_Leverage leverage)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/um/leverage",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };
            qp.Parameters.AddOrOverrideNonNullPocoProperties(leverage);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<Binance_Initial_Leverage>(_portfolioMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Sets CM initial leverage from the request's non-null fields.
        /// </summary>
        public async Task<Binance_Initial_Leverage> ChangeCMInitialLeverage(Binance_Initial_Leverage leverage)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/cm/leverage",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };
            qp.Parameters.AddOrOverrideNonNullPocoProperties(leverage);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<Binance_Initial_Leverage>(_portfolioMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Places a UM order, charging weight 1 per order-count topic of the portfolio margin
        /// requestor and nothing on the shared topic.
        /// </summary>
        public async Task<Binance_PM_Order> PlaceUMOrder(Binance_PM_PlaceOrder order)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/um/order",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };
            qp.Parameters.AddOrOverrideNonNullPocoProperties(order);
            qp.SyncHelper = order.SyncHelper;

            foreach (var limitTopic in _binanceSyncContext.GetOrderCountTopics(_portfolioMarginedHttpRequestor.HttpRequestorId))
            {
                qp.RateLimitTopicsAndWeight.Add(new()
                {
                    Topic = limitTopic,
                    Weight = 1,
                });
            }
            return await BinanceQuery<Binance_PM_Order>(_portfolioMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Cancels a UM order at weight 1 on the shared topic and returns the order the exchange
        /// sends back.
        /// </summary>
        public async Task<Binance_PM_Order> CancelUMOrder(string orderId, string symbolExchange)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/um/order",
                Method = HttpMethod.DELETE,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("orderId", orderId);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<Binance_PM_Order>(_portfolioMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Places a CM order, charged the same way as a UM placement.
        /// </summary>
        public async Task<Binance_PM_Order> PlaceCMOrder(Binance_PM_PlaceOrder order)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/cm/order",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };
            qp.Parameters.AddOrOverrideNonNullPocoProperties(order);
            qp.SyncHelper = order.SyncHelper;

            foreach (var limitTopic in _binanceSyncContext.GetOrderCountTopics(_portfolioMarginedHttpRequestor.HttpRequestorId))
            {
                qp.RateLimitTopicsAndWeight.Add(new()
                {
                    Topic = limitTopic,
                    Weight = 1,
                });
            }
            return await BinanceQuery<Binance_PM_Order>(_portfolioMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Cancels a CM order and returns the exchange's order record.
        /// </summary>
        public async Task<Binance_PM_Order> CancelCMOrder(string orderId, string symbolExchange)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/cm/order",
                Method = HttpMethod.DELETE,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("orderId", orderId);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<Binance_PM_Order>(_portfolioMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Cancels a margin order under portfolio margin at weight 2.
        /// </summary>
        public async Task<Binance_PM_Order> CancelPMMarginOrder(string orderId, string symbolExchange)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/margin/order",
                Method = HttpMethod.DELETE,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("orderId", orderId);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 2,
            });

            return await BinanceQuery<Binance_PM_Order>(_portfolioMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Amends a UM order with PUT, charging weight 1 per order-count topic.
        /// </summary>
        public async Task<Binance_PM_Order> ModifyUMOrder(Binance_Futures_AmendOrder amendOrder)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/um/order",
                Method = HttpMethod.PUT,
                PerformAuthentication = true,
            };

            qp.Parameters.AddOrOverrideNonNullPocoProperties(amendOrder);

            foreach (var limitTopic in _binanceSyncContext.GetOrderCountTopics(_portfolioMarginedHttpRequestor.HttpRequestorId))
            {
                qp.RateLimitTopicsAndWeight.Add(new()
                {
                    Topic = limitTopic,
                    Weight = 1,
                });
            }
            return await BinanceQuery<Binance_PM_Order>(_portfolioMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Amends a CM order with PUT, charging weight 1 per order-count topic.
        /// </summary>
        public async Task<Binance_PM_Order> ModifyCMOrder(Binance_Futures_AmendOrder amendOrder)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/cm/order",
                Method = HttpMethod.PUT,
                PerformAuthentication = true,
            };

            qp.Parameters.AddOrOverrideNonNullPocoProperties(amendOrder);

            foreach (var limitTopic in _binanceSyncContext.GetOrderCountTopics(_portfolioMarginedHttpRequestor.HttpRequestorId))
            {
                qp.RateLimitTopicsAndWeight.Add(new()
                {
                    Topic = limitTopic,
                    Weight = 1,
                });
            }

            return await BinanceQuery<Binance_PM_Order>(_portfolioMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// The first newly added callback opens the options stream; unsubscribing only removes the
        /// callback.
        /// </summary>
        public async Task SubscribeToOptionsUserDataUpdates(SWSubscribeType subscribeType, 
            Func<List<Binance_Options_User_Data_Update>, Task> optionsAccountUserDataUpdateCallBack)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (_optionsAccountUserDataUpdateSubscribers.TryAdd(optionsAccountUserDataUpdateCallBack, false))
                {
                    if (_optionsAccountUserDataUpdateSubscribers.Count == 1)
                    {
                        await SetupAndConnectOptionsUserStreamBosSocket();
                    }
                }
            }
            else
            {
                _optionsAccountUserDataUpdateSubscribers.TryRemove(optionsAccountUserDataUpdateCallBack, out _);
            }
        }

        /// <summary>
        /// Fetches a key, replaces the socket and connects. There is no try/catch, so errors reach
        /// the subscriber or the refresh helper.
        /// </summary>
        async Task SetupAndConnectOptionsUserStreamBosSocket()
        {
            await GetListenKeyForOptionsAccountUpdates();

            _binanceOptionsUserStreamBosSocket?.Dispose();

            _binanceOptionsUserStreamBosSocket = new BinanceOptionsUserStreamBosSocket(Requestor.Key, Logger,
                HandleOptionsAccountUserDataUpdates, _optionsListenKeyPOCO.ListenKey!, _exchangeServicePackage, _sWFunnel);

            await _binanceOptionsUserStreamBosSocket.Connect();
        }

        /// <summary>
        /// Same 23.5-hour replace and 28-minute refresh rule as the other listen keys.
        /// </summary>
        async Task RecreateOrRefreshOptionsListenKeyIfNecessary()
        {
            try
            {
                if (_optionsListenKeyPOCO.CreateDateTimeUTC.AddHours(23.5) < SWDateTime.UTCNow)
                {
                    await SetupAndConnectOptionsUserStreamBosSocket();
                }
                else if (_optionsListenKeyPOCO.LastRefreshDateTimeUTC.AddMinutes(28) < SWDateTime.UTCNow)
                {
                    await RefreshListenKeyForOptionsAccountUpdates();
                }
            }
            catch (Exception e)
            {
                await Logger.Error(e, nameof(RecreateOrRefreshOptionsListenKeyIfNecessary));
            }
        }

        /// <summary>
        /// Options account assets. BinanceQuery unwraps the options envelope, and each asset is
        /// stamped with the request time. No rate-limit entry is added.
        /// </summary>
        public async Task<List<Binance_Options_Account_Asset_Information>> GetOptionsAccountAssetInformation()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/vapi/v1/account",
                Method = HttpMethod.GET,
                PerformAuthentication = true
            };
            var accountInformation = await BinanceQuery<List<Binance_Options_Account_Asset_Information>>(_optionsHttpRequestor, qp);

            accountInformation.ForEach(i => i.RestRequestTimeUTC = qp.RequestTimeUTC);


            return accountInformation;
        }

        /// <summary>
        /// Options positions through the options envelope, with no rate-limit entry.
        /// </summary>
        public async Task<List<Binance_Options_Rest_Position>> GetOptionsPositions()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/vapi/v1/position",
                Method = HttpMethod.GET,
                PerformAuthentication = true
            };

            return await BinanceQuery<List<Binance_Options_Rest_Position>>(_optionsHttpRequestor, qp);
        }

        /// <summary>
        /// Queries every option symbol known to the market data provider, sorted. With more than
        /// two symbols, the first two are queried one after another before the rest run
        /// concurrently; with two or fewer, all run concurrently. Example: for symbols A, B, C, D,
        /// A is queried, then B, then C and D together. Results are appended in sorted symbol
        /// order.
        /// </summary>
        public async Task<List<Binance_Options_Order>> GetOptionsOrders()
        {
            //https://binance-docs.github.io/apidocs/voptions/en/#option-open-order-info-user_data

            var symbols = BinanceMarketDataProvider.OptionInstrumentInformation.Values
                .Select(si => si.Symbol)
                .OrderBy(x => x)
                .ToList();

            var orders = new List<Binance_Options_Order>();

            if (symbols.Count > 2)
            {
                orders.AddRange(await GetOptionsOrder(symbols[0]!));
                orders.AddRange(await GetOptionsOrder(symbols[1]!));
                symbols = symbols.Skip(2).ToList();
            }

            // Starts one task per remaining symbol at once; the options calls carry no rate-limit
            // entries.
            var tasks = symbols.Select(async s =>
            {
                return await GetOptionsOrder(s);
            }).ToList();

            await Task.WhenAll(tasks);

            tasks.ForEach(t =>
            {
                // Result is read only after WhenAll, so every task has already completed here.
                orders.AddRange(t.Result);
            });

            return orders;
        }
        /// <summary>
        /// Open options orders for one symbol.
        /// </summary>
        public async Task<List<Binance_Options_Order>> GetOptionsOrder(string symbol)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/vapi/v1/openOrders",
                Method = HttpMethod.GET,
                PerformAuthentication = true
            };
            qp.Parameters.Add("symbol", symbol);
            return await BinanceQuery<List<Binance_Options_Order>>(_optionsHttpRequestor, qp);
        }

        /// <summary>
        /// Unlike the futures families, this key request is signed and carries no rate-limit topic.
        /// </summary>
        private async Task GetListenKeyForOptionsAccountUpdates()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/vapi/v1/userDataStream",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };
            qp.Headers.Add("X-MBX-APIKEY", Requestor.Key.Id);

            var listenKeyObject = await BinanceQuery<Binance_Socket_ListenKey>(_optionsHttpRequestor, qp);

            if (listenKeyObject is not null && !string.IsNullOrEmpty(listenKeyObject.ListenKey))
            {
                _optionsListenKeyPOCO = new Binance_ListenKey_Management_POCO
                {
                    ListenKey = listenKeyObject.ListenKey,
                    CreateDateTimeUTC = SWDateTime.UTCNow,
                    LastRefreshDateTimeUTC = SWDateTime.UTCNow
                };

                if (_optionsListenKeyPOCO.ListenKey.Length > 4)
                {
                    await Logger.Debug($"Binance Options listenKey created: {_optionsListenKeyPOCO.ListenKey[..4] + "..." } at: {_optionsListenKeyPOCO.CreateDateTimeUTC}");
                }
            }
        }

        /// <summary>
        /// Keep-alive for the options key. The key is sent as a listenKey parameter on a signed
        /// PUT. On -1125 a new key is fetched without rebuilding the socket; other exchange errors
        /// are rethrown.
        /// </summary>
        private async Task RefreshListenKeyForOptionsAccountUpdates()
        {
            var listenKey = _optionsListenKeyPOCO.ListenKey ?? "";

            try
            {
                QueryParameters qp = new()
                {
                    EndPoint = "/vapi/v1/userDataStream",
                    Method = HttpMethod.PUT,
                    PerformAuthentication = true,
                };
                // AddOrOverride on a fresh qp just adds the parameter.
                qp.Parameters.AddOrOverride("listenKey", listenKey);

                await BinanceQuery<object>(_optionsHttpRequestor, qp);

                _optionsListenKeyPOCO.LastRefreshDateTimeUTC = SWDateTime.UTCNow;

                if (listenKey.Length > 4)
                {
                    await Logger.Debug($"Binance Options listenKey refreshed: {listenKey[..4] + "..."}");
                }
            }
            catch (ExchangeException eee)
            {
                if (eee.ExchangeError.ExchangeErrorCode == "-1125") // This listenKey does not exist.
                {
                    if (listenKey.Length > 4)
                    {
                        await Logger.Debug($"Binance Options listenKey does not exist: {listenKey[..4] + "..."} - we need to request a new one...");
                    }

                    await GetListenKeyForOptionsAccountUpdates();
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Skips messages that contain the login confirmation text. Every other message is treated
        /// as an options update and forwarded as a one-item list.
        /// </summary>
        async Task HandleOptionsAccountUserDataUpdates(string message)
        {
            if (message.Contains("Login success listener key"))
            {
                return;
            }

            var userDataUpdate = Requestor.DeserializeObject<Binance_Options_User_Data_Update>(message, null, nameof(HandleOptionsAccountUserDataUpdates));

            var list = new List<Binance_Options_User_Data_Update>() { userDataUpdate };
            await NotifyChanges(_optionsAccountUserDataUpdateSubscribers.Keys.ToList(), list);
        }

        /// <summary>
        /// First counts every symbol across the requested kinds so progress can show n of total,
        /// then fetches trades kind by kind. Spot tickers are loaded once and shared by spot, cross
        /// margin and isolated margin. Results are keyed by the kind's ToString(), so a kind listed
        /// twice makes Dictionary.Add throw. Example: Spot with 400 symbols plus USDTMarginedFuture
        /// with 200 gives a total of 600.
        /// </summary>
        public override async Task<Dictionary<string, List<object>>> GetHistoricalTrades(HistoricalTradesParams historicalTradesParams)
        {
            var result = new Dictionary<string, List<object>>();

            List<Binance_USDT_PriceTicker> usdtSymbols = new();
            List<Binance_Coin_Margined_PriceTicker> coinSymbols = new();
            List<Binance_Spot_PriceTicker> spotSymbols = new();
            List<Binance_Options_Mark_Price> optionSymbols = new();

            if (historicalTradesParams.InstrumentKinds.Contains(ExchangeInstrumentKind.Spot)
                 || historicalTradesParams.InstrumentKinds.Contains(ExchangeInstrumentKind.CrossMargin)
                 || historicalTradesParams.InstrumentKinds.Contains(ExchangeInstrumentKind.IsolatedMargin))
            {
                spotSymbols = await BinanceMarketDataProvider.GetAllSpotSymbolPriceTickers();
            }

            // Resets the shared progress counter, which GetAllBinanceSymbolTrades increments once
            // per symbol across all kinds.
            historicalTradesParams.Counter = 1;

            var total = 0;

            foreach (var historicalTradeParam in historicalTradesParams.InstrumentKinds)
            {
                // Spot tickers are counted again for each margin kind requested. Example: Spot and
                // CrossMargin with 400 symbols add 800 to the total.
                if (historicalTradeParam == ExchangeInstrumentKind.Spot || historicalTradeParam == ExchangeInstrumentKind.CrossMargin || historicalTradeParam == ExchangeInstrumentKind.IsolatedMargin)
                {
                    total = total + spotSymbols.Count;
                }
                else if (historicalTradeParam == ExchangeInstrumentKind.USDTMarginedFuture)
                {
                    usdtSymbols = await BinanceMarketDataProvider.GetAllUSDTSymbolPriceTickers();
                    total = total + usdtSymbols.Count;
                }
                else if (historicalTradeParam == ExchangeInstrumentKind.CoinMarginedFuture)
                {
                    coinSymbols = await BinanceMarketDataProvider.GetAllCoinMarginedSymbolPriceTickers();
                    total = total + coinSymbols.Count;
                }
                else if (historicalTradeParam == ExchangeInstrumentKind.Option)
                {
                    optionSymbols = await BinanceMarketDataProvider.GetOptionMarkPrices();
                    total = total + optionSymbols.Count;
                }
            }

            foreach (ExchangeInstrumentKind historicalTradeParam in historicalTradesParams.InstrumentKinds)
            {
                if (historicalTradeParam == ExchangeInstrumentKind.Spot)
                {
                    var spotTrades = await GetAllBinanceSymbolTrades(historicalTradesParams, spotSymbols.Cast<Binance_Ticker_Base>().ToList(), total, GetBinanceHistoricalSpotTrades);
                    result.Add(historicalTradeParam.ToString(), spotTrades);
                }

                if (historicalTradeParam == ExchangeInstrumentKind.CrossMargin)
                {
                    var crossMargin = await GetAllBinanceSymbolTrades(historicalTradesParams, spotSymbols.Cast<Binance_Ticker_Base>().ToList(), total, GetBinanceHistoricalCrossMarginTrades);
                    result.Add(historicalTradeParam.ToString(), crossMargin);
                }

                if (historicalTradeParam == ExchangeInstrumentKind.IsolatedMargin)
                {
                    var isloMargin = await GetAllBinanceSymbolTrades(historicalTradesParams, spotSymbols.Cast<Binance_Ticker_Base>().ToList(), total, GetBinanceHistoricalIsolatedMarginTrades);
                    result.Add(historicalTradeParam.ToString(), isloMargin);
                }

                if (historicalTradeParam == ExchangeInstrumentKind.USDTMarginedFuture)
                {
                    var usdtMarginedFuture = await GetAllBinanceSymbolTrades(historicalTradesParams, usdtSymbols.Cast<Binance_Ticker_Base>().ToList(), total, GetBinanceHistoricalUSDTMarginTrades);
                    result.Add(historicalTradeParam.ToString(), usdtMarginedFuture);
                }

                if (historicalTradeParam == ExchangeInstrumentKind.CoinMarginedFuture)
                {
                    var coinMarginedFuture = await GetAllBinanceSymbolTrades(historicalTradesParams, coinSymbols.Cast<Binance_Ticker_Base>().ToList(), total, GetBinanceHistoricalCoinMarginTrades);
                    result.Add(historicalTradeParam.ToString(), coinMarginedFuture);
                }

                if (historicalTradeParam == ExchangeInstrumentKind.Option)
                {
                    var options = await GetAllBinanceSymbolTrades(historicalTradesParams, optionSymbols.Cast<Binance_Ticker_Base>().ToList(), total, GetBinanceHistoricalOptionTrades);
                    result.Add(historicalTradeParam.ToString(), options);
                }
            }
            return result;
        }

        /// <summary>
        /// Walks the symbols in order. It reports progress before each one and increments the
        /// shared counter after it, and flattens all trades into one object list.
        /// </summary>
        private async Task<List<object>> GetAllBinanceSymbolTrades(HistoricalTradesParams historicalTradesParams, List<Binance_Ticker_Base> symbols, int total, Func<HistoricalTradesParams, string, DateTime, string, Task<List<Binance_HistoricalTrades_Base>>> GetTrades)
        {
            var trades = new List<object>();

            foreach (var sy in symbols)
            {
                historicalTradesParams.Feedback.Invoke($"Getting {sy.Symbol} trades", $"({historicalTradesParams.Counter}/{total})");

                var historicalSpotTrades = await GetAllBinanceHistoricalTrades(historicalTradesParams, sy.Symbol, GetTrades);

                historicalSpotTrades.ForEach(x => trades.Add(x));

                historicalTradesParams.Counter++;
            }

            return trades;
        }

        /// <summary>
        /// Pages one symbol's trades from StartDate up to EndDate. If the first page already
        /// reaches past EndDate, that page is returned as is. After a non-empty page it continues
        /// from the newest trade's OrderId. After an empty page it jumps 185 days ahead by time and
        /// stops once the jump reaches EndDate. Example: start at day 0 and end at day 300 with a
        /// first page that is empty: the start moves to day 185; if that page is empty too,
        /// maxDateTime becomes day 370, so the loop ends.
        /// </summary>
        private async Task<List<Binance_HistoricalTrades_Base>> GetAllBinanceHistoricalTrades(HistoricalTradesParams historicalTradesParams, string symbol, Func<HistoricalTradesParams, string, DateTime, string, Task<List<Binance_HistoricalTrades_Base>>> GetHistoricalTrades)
        {
            var startDate = historicalTradesParams.StartDate;

            var trades = await GetHistoricalTrades(historicalTradesParams, symbol, startDate, "");

            var limitTrades = new List<Binance_HistoricalTrades_Base>();

            DateTime maxDateTime;

            if (trades.Count != 0)
            {
                // Max time of the first page decides the early return.
                maxDateTime = trades.Max(t => t.Time);

                if (maxDateTime > historicalTradesParams.EndDate)
                {
                    return trades;
                }
            }

            limitTrades = trades;

            do
            {
                if (limitTrades.Count == 0)
                {
                    startDate = startDate.AddDays(185);

                    if (startDate >= historicalTradesParams.EndDate)
                    {
                        break;
                    }

                    limitTrades = await GetHistoricalTrades(historicalTradesParams, symbol, startDate, "");

                    if (limitTrades.Count != 0)
                    {
                        trades.AddRange(limitTrades);
                        maxDateTime = limitTrades.Max(t => t.Time);
                    }
                    else
                    {
                        // An empty time-based page pushes maxDateTime one more window ahead, so
                        // the loop can end without another request.
                        maxDateTime = startDate.AddDays(185);
                    }
                }
                else
                {
                    // Takes the newest trade gathered so far; trades is non-empty here because
                    // every non-empty page was added to it.
                    var firsttrades = trades.OrderByDescending(t => t.Time).FirstOrDefault();

                    var firstTradeId = firsttrades.OrderId;

                    limitTrades = await GetHistoricalTrades(historicalTradesParams, symbol, startDate, firstTradeId);

                    // The id request is inclusive, so the trade it started from is dropped.
                    limitTrades = limitTrades.Where(t => t.OrderId != firstTradeId).ToList();


                    if (limitTrades.Count == 0)
                    {
                        // After dropping the starting trade, an empty result sets maxDateTime 185
                        // days past the current startDate.
                        maxDateTime = startDate.AddDays(185);
                    }
                    else
                    {
                        trades.AddRange(limitTrades);

                        maxDateTime = limitTrades.Max(t => t.Time);

                    }
                }
            } while (maxDateTime < historicalTradesParams.EndDate);


            return trades;
        }

        /// <summary>
        /// Throws OperationCanceledException once cancellation has been requested; the check runs
        /// before each page. It sends fromId when one is given and startTime otherwise, never both.
        /// It waits 500 ms after each page before returning.
        /// </summary>
        private async Task<List<Binance_HistoricalTrades_Base>> GetBinanceHistoricalSpotTrades(HistoricalTradesParams historicalTradesParams, string symbol, DateTime startDate, string fromId = "")
        {
            if (historicalTradesParams.CancellationTokenSource.Token.IsCancellationRequested)
            {
                historicalTradesParams.CancellationTokenSource.Token.ThrowIfCancellationRequested();
            }

            QueryParameters qp = new()
            {
                EndPoint = "/api/v3/myTrades",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };

            qp.Parameters.Add("limit", 1000);
            qp.Parameters.Add("symbol", symbol);

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 20,
            });

            // An empty fromId means a time-based first page or a jump after an empty page.
            if (!string.IsNullOrEmpty(fromId))
            {
                qp.Parameters.Add("fromId", fromId);
            }
            else
            {
                qp.Parameters.Add("startTime", startDate.MillisecondsFromDateTimeUTC());
            }

            qp.Parameters.Add("timestamp", SWDateTime.UTCNow.MillisecondsFromDateTimeUTC());

            var trades = await BinanceQuery<List<Binance_HistoricalTrades_Futures>>(_spotHttpRequestor, qp);
            await Task.Delay(500);
            return trades.Cast<Binance_HistoricalTrades_Base>().ToList();
        }

        /// <summary>
        /// Cross margin trades for one symbol at weight 10, paged like the spot fetcher and with
        /// the same 500 ms pause.
        /// </summary>
        private async Task<List<Binance_HistoricalTrades_Base>> GetBinanceHistoricalCrossMarginTrades(HistoricalTradesParams historicalTradesParams, string symbol, DateTime startDate, string fromId = "")
        {
            if (historicalTradesParams.CancellationTokenSource.Token.IsCancellationRequested)
            {
                historicalTradesParams.CancellationTokenSource.Token.ThrowIfCancellationRequested();
            }

            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v1/margin/myTrades",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };

            qp.Parameters.Add("limit", 1000);
            qp.Parameters.Add("isIsolated", "FALSE");
            qp.Parameters.Add("symbol", symbol);

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 10,
            });

            if (!string.IsNullOrEmpty(fromId))
            {
                qp.Parameters.Add("fromId", fromId);
            }
            else
            {
                qp.Parameters.Add("startTime", startDate.MillisecondsFromDateTimeUTC());
            }

            qp.Parameters.Add("timestamp", SWDateTime.UTCNow.MillisecondsFromDateTimeUTC());

            var trades = await BinanceQuery<List<Binance_HistoricalTrades_Margin>>(_spotHttpRequestor, qp);
            await Task.Delay(500);
            return trades.Cast<Binance_HistoricalTrades_Base>().ToList();
        }

        /// <summary>
        /// Isolated margin trades for one symbol, with isIsolated set to TRUE; otherwise the same
        /// as the cross margin fetcher.
        /// </summary>
        private async Task<List<Binance_HistoricalTrades_Base>> GetBinanceHistoricalIsolatedMarginTrades(HistoricalTradesParams historicalTradesParams, string symbol, DateTime startDate, string fromId = "")
        {
            if (historicalTradesParams.CancellationTokenSource.Token.IsCancellationRequested)
            {
                historicalTradesParams.CancellationTokenSource.Token.ThrowIfCancellationRequested();
            }

            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v1/margin/myTrades",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };

            qp.Parameters.Add("limit", 1000);
            qp.Parameters.Add("isIsolated", "TRUE");
            qp.Parameters.Add("symbol", symbol);

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 10,
            });

            if (!string.IsNullOrEmpty(fromId))
            {
                qp.Parameters.Add("fromId", fromId);
            }
            else
            {
                qp.Parameters.Add("startTime", startDate.MillisecondsFromDateTimeUTC());
            }

            qp.Parameters.Add("timestamp", SWDateTime.UTCNow.MillisecondsFromDateTimeUTC());

            var trades = await BinanceQuery<List<Binance_HistoricalTrades_Margin>>(_spotHttpRequestor, qp);
            await Task.Delay(500);
            return trades.Cast<Binance_HistoricalTrades_Base>().ToList();

        }

        /// <summary>
        /// USDT-margined trades for one symbol at weight 5. Unlike the spot and margin fetchers, it
        /// does not pause after a page.
        /// </summary>
        public async Task<List<Binance_HistoricalTrades_Base>> GetBinanceHistoricalUSDTMarginTrades(HistoricalTradesParams historicalTradesParams, string symbol, DateTime startDate, string fromId = "")
        {
            if (historicalTradesParams.CancellationTokenSource.Token.IsCancellationRequested)
            {
                historicalTradesParams.CancellationTokenSource.Token.ThrowIfCancellationRequested();
            }

            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/userTrades",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };

            qp.Parameters.Add("limit", 1000);

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 5,
            });

            qp.Parameters.Add("symbol", symbol);

            if (!string.IsNullOrEmpty(fromId))
            {
                qp.Parameters.Add("fromId", fromId);
            }
            else
            {
                qp.Parameters.Add("startTime", startDate.MillisecondsFromDateTimeUTC());
            }

            qp.Parameters.Add("timestamp", SWDateTime.UTCNow.MillisecondsFromDateTimeUTC());

            var trades = await BinanceQuery<List<Binance_HistoricalTrades_Futures>>(_usdtMarginedHttpRequestor, qp);

            return trades.Cast<Binance_HistoricalTrades_Base>().ToList();
        }

        /// <summary>
        /// Coin-margined trades for one symbol with a page limit of 100 at weight 20, and no pause.
        /// </summary>
        private async Task<List<Binance_HistoricalTrades_Base>> GetBinanceHistoricalCoinMarginTrades(HistoricalTradesParams historicalTradesParams, string symbol, DateTime startDate, string fromId = "")
        {
            if (historicalTradesParams.CancellationTokenSource.Token.IsCancellationRequested)
            {
                historicalTradesParams.CancellationTokenSource.Token.ThrowIfCancellationRequested();
            }

            QueryParameters qp = new()
            {
                EndPoint = "/dapi/v1/userTrades",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };

            qp.Parameters.Add("limit", 100);

            qp.Parameters.Add("symbol", symbol);

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 20,
            });

            if (!string.IsNullOrEmpty(fromId))
            {
                qp.Parameters.Add("fromId", fromId);
            }
            else
            {
                qp.Parameters.Add("startTime", startDate.MillisecondsFromDateTimeUTC());
            }

            qp.Parameters.Add("timestamp", SWDateTime.UTCNow.MillisecondsFromDateTimeUTC());

            var trades = await BinanceQuery<List<Binance_HistoricalTrades_Futures>>(_coinMarginedHttpRequestor, qp);

            return trades.Cast<Binance_HistoricalTrades_Base>().ToList();


        }

        /// <summary>
        /// Returns an empty list for every call, so paging option symbols only steps through the
        /// range in 185-day jumps.
        /// </summary>
        private async Task<List<Binance_HistoricalTrades_Base>> GetBinanceHistoricalOptionTrades(HistoricalTradesParams historicalTradesParams, string symbol, DateTime startDate, string fromId = "")
        {
            return new List<Binance_HistoricalTrades_Base>();
        }

        /// <summary>
        /// All USDT-margined orders for one symbol since startDate at weight 5, in a single
        /// request.
        /// </summary>
        public async Task<List<Binance_USDT_Margined_Order>> QueryUSDTMarginedAllOrders(DateTime startDate, string symbolExchange)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/allOrders",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("startTime", startDate.MillisecondsFromDateTimeUTC());
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 5,
            });

            return await BinanceQuery<List<Binance_USDT_Margined_Order>>(_usdtMarginedHttpRequestor, qp);
        }
        /// <summary>
        /// Pages by time. After each full page of 1000, startTime moves to the newest trade's time
        /// and the same qp is sent again. The first page with fewer than 1000 trades ends the loop,
        /// including an empty page. Example: pages of 1000, 1000 and 350 take three requests.
        /// </summary>
        public async Task<List<Binance_HistoricalTrades_Spot>> GetBinanceHistoricalSpotTrades(DateTime startDate, string symbol)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/api/v3/myTrades",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("symbol", symbol);
            qp.Parameters.Add("limit", 1000);
            qp.Parameters.Add("startTime", startDate.MillisecondsFromDateTimeUTC());
            qp.Parameters.Add("timestamp", SWDateTime.UTCNow.MillisecondsFromDateTimeUTC());
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 20,
            });

            var limitTrades = new List<Binance_HistoricalTrades_Spot>();

            var trades = new List<Binance_HistoricalTrades_Spot>();

            do
            {
                limitTrades = await BinanceQuery<List<Binance_HistoricalTrades_Spot>>(_spotHttpRequestor, qp);

                if (limitTrades.Count > 0)
                {
                    trades.AddRange(limitTrades);

                    var maxDateTime = limitTrades.Select(f => f.Time).Max();

                    // AddOrOverride replaces the existing startTime instead of adding a second
                    // one.
                    qp.Parameters.AddOrOverride("startTime", maxDateTime.MillisecondsFromDateTimeUTC());
                }


            } while (limitTrades.Count == 1000);


            return trades;
        }
        /// <summary>
        /// Same time-based paging as the spot version, through the USDT-margined requestor at
        /// weight 5.
        /// </summary>
        public async Task<List<Binance_HistoricalTrades_Futures>> GetBinanceHistoricalUSDTMarginTrades(DateTime startDate, string symbol)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/userTrades",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("limit", 1000);
            qp.Parameters.Add("symbol", symbol);
            qp.Parameters.Add("startTime", startDate.MillisecondsFromDateTimeUTC());
            qp.Parameters.Add("timestamp", SWDateTime.UTCNow.MillisecondsFromDateTimeUTC());
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 5,
            });

            var limitTrades = new List<Binance_HistoricalTrades_Futures>();

            var trades = new List<Binance_HistoricalTrades_Futures>();

            do
            {
                limitTrades = await BinanceQuery<List<Binance_HistoricalTrades_Futures>>(_usdtMarginedHttpRequestor, qp);

                if (limitTrades.Count > 0)
                {
                    trades.AddRange(limitTrades);

                    var maxDateTime = limitTrades.Select(f => f.Time).Max();

                    qp.Parameters.AddOrOverride("startTime", maxDateTime.MillisecondsFromDateTimeUTC());
                }


            } while (limitTrades.Count == 1000);

            return trades;

        }

        /// <summary>
        /// Same time-based paging with a page size of 1000, through the coin-margined requestor.
        /// </summary>
        public async Task<List<Binance_HistoricalTrades_Futures>> GetBinanceHistoricalCoinMarginTrades(DateTime startDate, string symbol)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/dapi/v1/userTrades",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("limit", 1000);
            qp.Parameters.Add("symbol", symbol);
            qp.Parameters.Add("startTime", startDate.MillisecondsFromDateTimeUTC());
            qp.Parameters.Add("timestamp", SWDateTime.UTCNow.MillisecondsFromDateTimeUTC());
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 20,
            });

            var limitTrades = new List<Binance_HistoricalTrades_Futures>();

            var trades = new List<Binance_HistoricalTrades_Futures>();

            do
            {
                limitTrades = await BinanceQuery<List<Binance_HistoricalTrades_Futures>>(_coinMarginedHttpRequestor, qp);

                if (limitTrades.Count > 0)
                {
                    trades.AddRange(limitTrades);

                    var maxDateTime = limitTrades.Select(f => f.Time).Max();

                    qp.Parameters.AddOrOverride("startTime", maxDateTime.MillisecondsFromDateTimeUTC());
                }


            } while (limitTrades.Count == 1000);

            return trades;

        }
        /// <summary>
        /// Every endpoint method in this class goes through this method. For the options requestor,
        /// the response is deserialized as an options envelope and its Data is returned. For any
        /// other requestor, T is read directly from Result.
        /// </summary>
        public async Task<T> BinanceQuery<T>(HttpRequestorBase requestor, QueryParameters qp)
        {
            if (requestor is BinanceOptionsHttpRequestor resthttpr)
            {
                var result = await resthttpr.Query<Binance_Options_Response_Base<T>>(qp);
                return result.Result.Data;
            }
            else
            {
                var result = await requestor.Query<T>(qp);
                return result.Result;
            }
        }

        /// <summary>
        /// Reads the USDT mode first, then the coin mode. Any failure ends the method and is
        /// swallowed. A USDT failure leaves both flags false; a coin failure leaves only the coin
        /// flag false.
        /// </summary>
        private async Task GetInitialInstrumentHedgeMode()
        {
            try
            {
                var underlyingPositionModeUSDTFutures = await GetCurrentUSDTMarginedPositionMode();
                InitialUSDTMarginedInHedgeMode = underlyingPositionModeUSDTFutures.DualSidePosition;

                var underlyingPositionModeCoinFutures = await GetCurrentCoinMarginedPositionMode();
                InitialCoinMarginedInHedgeMode = underlyingPositionModeCoinFutures.DualSidePosition;
            }
            catch { }
        }

        /// <summary>
        /// Restrictions attached to the API key, at weight 1.
        /// </summary>
        public async Task<Binance_Api_Key_Restrictions> GetApiKeyRestrictions()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v1/account/apiRestrictions",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<Binance_Api_Key_Restrictions>(_spotHttpRequestor, qp);
        }

        /// <summary>
        /// Sub-user transfer history. CheckIfMainAccount takes a successful call as a sign of a
        /// sub-account.
        /// </summary>
        public async Task<List<Binance_SubAccount_Transfer_History>> GetSubAccountTransferHistory()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v1/sub-account/transfer/subUserHistory",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<List<Binance_SubAccount_Transfer_History>>(_spotHttpRequestor, qp);
        }
        /// <summary>
        /// Moves assets between this account's wallets, using the transfer's non-null fields. It is
        /// charged 900 units on the shared topic, the heaviest weight in this class.
        /// </summary>
        public async Task<Binance_Transfer_Response> AssetTransfer(Binance_Internal_Transfer transfer)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v1/asset/transfer",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };

            qp.Parameters.AddOrOverrideNonNullPocoProperties(transfer);

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 900,
            });

            return await BinanceQuery<Binance_Transfer_Response>(_spotHttpRequestor, qp);
        }

        /// <summary>
        /// Enables futures for the sub-account with the given email.
        /// </summary>
        public async Task<Binance_Futures_Enabled> EnableFuturesTrading(string email)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v1/sub-account/futures/enable",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };

            qp.Parameters.Add("email", email);

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<Binance_Futures_Enabled>(_spotHttpRequestor, qp);
        }
        /// <summary>
        /// Public asset index: PerformAuthentication is false, but the call is still charged on the
        /// shared topic.
        /// </summary>
        public async Task<List<Binance_USDTMargined_Futures_Asset>> GetUSDTMarginedFuturesAssetIndex()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/assetIndex",
                Method = HttpMethod.GET,
                PerformAuthentication = false,
            };

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 10,
            });

            return await BinanceQuery<List<Binance_USDTMargined_Futures_Asset>>(_usdtMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Lists every margin asset at weight 1.
        /// </summary>
        public async Task<List<Binance_Margin_Asset>> GetAllMarginAssets()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v1/margin/allAssets",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<List<Binance_Margin_Asset>>(_spotHttpRequestor, qp);
        }



        /// <summary>
        /// Lists sub-accounts and returns only SubAccounts. CheckIfMainAccount treats a successful
        /// call as a main account.
        /// </summary>
        public async Task<List<Binance_SubAccount>> GetSubAccountList()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v1/sub-account/list",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            var binance_response = await BinanceQuery<Binance_SubAccount_Response>(_spotHttpRequestor, qp);

            return binance_response.SubAccounts;
        }

        /// <summary>
        /// Spot balances of one sub-account, found by email, at weight 60.
        /// </summary>
        public async Task<List<Binance_Spot_Balance>> GetSubAccountSpotAssets(string email)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v3/sub-account/assets",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("email", email);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 60,
            });

            var toReturn = await BinanceQuery<Binance_SubAccount_Balances_Response>(_spotHttpRequestor, qp);

            return toReturn.Balances;
        }

        /// <summary>
        /// Futures assets of one sub-account. futuresType is passed through as an integer.
        /// </summary>
        public async Task<Bianance_Binance_SubAccount_Futures_Assets_Wrap> GetSubAccountFuturesAssets(string email, int futuresType)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v2/sub-account/futures/account",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };

            qp.Parameters.Add("email", email);
            qp.Parameters.Add("futuresType", futuresType);

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<Bianance_Binance_SubAccount_Futures_Assets_Wrap>(_spotHttpRequestor, qp);
        }
        /// <summary>
        /// Universal transfer built from the transfer's non-null properties.
        /// </summary>
        public async Task<Binance_Transfer_Response> UniversalTransfer(Binance_SubAccount_Transfer transfer)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v1/sub-account/universalTransfer",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };

            qp.Parameters.AddOrOverrideNonNullPocoProperties(transfer);

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<Binance_Transfer_Response>(_spotHttpRequestor, qp);
        }
        /// <summary>
        /// Sends only Asset and Amount from the transfer object; its other properties are not used.
        /// </summary>
        public async Task<Binance_Transfer_Response> SubToMasterTransfer(Binance_SubAccount_Transfer transfer)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v1/sub-account/transfer/subToMaster",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };
            qp.Parameters.Add("asset", transfer.Asset);
            qp.Parameters.Add("amount", transfer.Amount);

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<Binance_Transfer_Response>(_spotHttpRequestor, qp);
        }

        /// <summary>
        /// Hedge maps to "true"; every other PositionMode value maps to "false".
        /// </summary>
        public async Task<Binance_ErrorPayload> ChangePositionModeStableM(PositionMode positionMode)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/positionSide/dual",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };

            qp.Parameters.Add("dualSidePosition", positionMode == PositionMode.Hedge ? "true" : "false");

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<Binance_ErrorPayload>(_usdtMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Same mapping as the USDT version, sent to /dapi.
        /// </summary>
        public async Task<Binance_ErrorPayload> ChangePositionModeCoinM(PositionMode positionMode)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/dapi/v1/positionSide/dual",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };

            qp.Parameters.Add("dualSidePosition", positionMode == PositionMode.Hedge ? "true" : "false");

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<Binance_ErrorPayload>(_coinMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Sets the UM position mode inside portfolio margin.
        /// </summary>
        public async Task<Binance_ErrorPayload> ChangePositionModePMStableM(PositionMode positionMode)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/um/positionSide/dual",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };

            qp.Parameters.Add("dualSidePosition", positionMode == PositionMode.Hedge ? "true" : "false");

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<Binance_ErrorPayload>(_portfolioMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Sets the CM position mode inside portfolio margin.
        /// </summary>
        public async Task<Binance_ErrorPayload> ChangePositionModePMCoinM(PositionMode positionMode)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/papi/v1/cm/positionSide/dual",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };

            qp.Parameters.Add("dualSidePosition", positionMode == PositionMode.Hedge ? "true" : "false");

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            return await BinanceQuery<Binance_ErrorPayload>(_portfolioMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Reads the spot fee-burn flag from the response.
        /// </summary>
        public async Task<bool> GetSpotFeeBurnMode()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v1/bnbBurn",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            var toReturn = await BinanceQuery<Binance_SpotFeeBurnResponse>(_spotHttpRequestor, qp);

            return toReturn.SpotBNBBurn;
        }

        /// <summary>
        /// Returns true only when the flag the exchange reports back equals the requested value.
        /// </summary>
        public async Task<bool> ChangeSpotFeeBurnMode(bool burnBNB)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/sapi/v1/bnbBurn",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };

            qp.Parameters.Add("spotBNBBurn", burnBNB);

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            var toReturn = await BinanceQuery<Binance_SpotFeeBurnResponse>(_spotHttpRequestor, qp);

            return toReturn.SpotBNBBurn == burnBNB;
        }

        /// <summary>
        /// Reads the futures fee-burn flag.
        /// </summary>
        public async Task<bool> GetUSDTFeeBurnMode()
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/feeBurn",
                Method = HttpMethod.GET,
                PerformAuthentication = true,
            };

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            var toReturn = await BinanceQuery<Binance_USDTFeeBurnResponse>(_usdtMarginedHttpRequestor, qp);

            return toReturn.FeeBurn;
        }

        /// <summary>
        /// Treats the change as successful only when the response Code equals 200.
        /// </summary>
        public async Task<bool> ChangeUSDTFeeBurnMode(bool burnBNB)
        {
            QueryParameters qp = new()
            {
                EndPoint = "/fapi/v1/feeBurn",
                Method = HttpMethod.POST,
                PerformAuthentication = true,
            };

            qp.Parameters.Add("feeBurn", burnBNB);

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight
            {
                Topic = Requestor.SyncContext.SharedRateLimitTopic,
                Shared = true,
                Weight = 1,
            });

            var toReturn = await BinanceQuery<Binance_ErrorPayload>(_usdtMarginedHttpRequestor, qp);

            return toReturn.Code == 200;
        }

        /// <summary>
        /// Checks whether the stored API key works and returns the outcome as a
        /// SWApiKeyValidationResultInfo.
        /// </summary>
        internal override async Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameters)
        {
            var keyInfo = new SWApiKeyValidationResultInfo();

            // For keys on the test site, the key counts as valid if any one of the three
            // calls succeeds. Failures are swallowed and leave Error empty.
            if (Requestor.Key.Site == ExchangeSite.Test)
            {
                try
                {
                    await GetSpotAccountInformation();
                    keyInfo.Valid = true;
                }
                catch (Exception e)
                {
                }

                try
                {
                    await GetUSDTMarginedAccountInformation();
                    keyInfo.Valid = true;
                }
                catch (Exception e)
                {
                }

                try
                {
                    await GetOptionsAccountAssetInformation();
                    keyInfo.Valid = true;
                }
                catch (Exception e)
                {
                }
            }
            else
            {
                // For live keys, the portfolio margin status is refreshed first, and that step
                // catches its own errors. The spot account query then decides validity, and its
                // exception message becomes Error.
                try
                {
                    await CheckIfPortfolioMarginAndSetOnKey();

                    await GetSpotAccountInformation();

                    keyInfo.Valid = true;
                }
                catch (Exception e)
                {
                    if (!string.IsNullOrEmpty(e.Message))
                    {
                        keyInfo.Error = e.Message;
                    }
                }
            }

            return keyInfo;
        }

        /// <summary>
        /// A successful portfolio margin account query marks the key as portfolio margin. Any
        /// exception, including a network failure, marks it false. The result is also written as
        /// the string "true" or "false" into the key's AdditionalInformation under
        /// IsPortfolioMargin.
        /// </summary>
        private async Task CheckIfPortfolioMarginAndSetOnKey()
        {
            try
            {
                await GetPortfolioMarginAccountInformation();

                IsPortfolioMargin = true;

                Requestor.Key.AdditionalInformation["IsPortfolioMargin"] = "true";
            }
            catch (Exception e)
            {
                IsPortfolioMargin = false;

                Requestor.Key.AdditionalInformation["IsPortfolioMargin"] = "false";
            }
        }

        /// <summary>
        /// Looks for a BNFCR asset: in the UM account detail for portfolio margin keys, or in the
        /// USDT-margined account otherwise. Finding it sets the flag. Query errors propagate to the
        /// caller.
        /// </summary>
        internal async Task CheckIfBinanceFuturesCreditMode()
        {
            if (IsPortfolioMargin)
            {
                var infoUM = await GetUMAccountDetail();

                var uMAccountAsset = infoUM.Assets.Where(x => x.Asset == "BNFCR").FirstOrDefault();

                if (uMAccountAsset is not null)
                {
                    IsBinanceFuturesCreditTradingMode = true;
                }
            }
            else
            {
                var info = await GetUSDTMarginedAccountInformation();

                var account = info.Assets.Where(x => x.Asset == "BNFCR").FirstOrDefault();

                if (account is not null)
                {
                    IsBinanceFuturesCreditTradingMode = true;
                }
            }
        }

        /// <summary>
        /// Disposes the timers first, then each stream socket, clearing the matching callback sets.
        /// It then detaches the feedback handlers of the four extra requestors before the base
        /// class disposes.
        /// </summary>
        public override void Dispose()
        {
            _listenKeyTimer?.Dispose();
            // With the field set to null, a tick that is still running skips its final re-arm.
            _listenKeyTimer = null;

            _isolatedMarginUpdateTimer?.Dispose();
            _isolatedMarginUpdateTimer = null;

            _binanceSpotUserStreamBosSocket?.Dispose();
            _spotAccountUpdateSubscribers?.Clear();
            _spotOrderUpdateSubscribers?.Clear();

            _binanceCrossMarginUserStreamBosSocket?.Dispose();
            _crossMarginAccountUpdateSubscribers?.Clear();
            _isolatedMarginAccountUpdateSubscribers?.Clear();

            _binanceUSDTMarginedUserStreamBosSocket?.Dispose();
            _usdtMarginedAccountUserDataUpdateSubscribers?.Clear();

            _binanceCoinMarginedUserStreamBosSocket?.Dispose();
            _coinMarginedAccountUserDataUpdateSubscribers.Clear();

            _binanceOptionsUserStreamBosSocket?.Dispose();
            _optionsAccountUserDataUpdateSubscribers.Clear();

            _binancePortfolioMarginedUserStreamBosSocket?.Dispose();
            _portfolioMarginedAccountUserDataUpdateSubscribers.Clear();

            if (_usdtMarginedHttpRequestor != null)
            {
                _usdtMarginedHttpRequestor.OnRestRequestFeedback -= Requestor_OnRestRequestFeedback;
            }

            if (_coinMarginedHttpRequestor != null)
            {
                _coinMarginedHttpRequestor.OnRestRequestFeedback -= Requestor_OnRestRequestFeedback;
            }

            if (_optionsHttpRequestor != null)
            {
                _optionsHttpRequestor.OnRestRequestFeedback -= Requestor_OnRestRequestFeedback;
            }

            if (_portfolioMarginedHttpRequestor != null)
            {
                _portfolioMarginedHttpRequestor.OnRestRequestFeedback -= Requestor_OnRestRequestFeedback;
            }

            base.Dispose();
        }

    }
}
