/*
 * Supplies exchange market data over REST and websocket streams for four product lines: spot,
 * USDT-margined futures, coin-margined futures and options. Init starts the four HTTP requestors
 * together, loads the symbol catalogues, builds rate-limit buckets from the returned exchange
 * info, and then starts a one-shot timer that re-arms itself to refresh the catalogues about a
 * minute after each run. Subscribe calls create the matching socket lazily under a per-socket
 * semaphore and register callbacks in per-key subscriber maps. Each socket's message handler
 * deserializes by event type, updates the cached 24-hour tickers where relevant, and passes the
 * message to a snapshot of that key's subscribers. Dispose sets the disposed flag first, so
 * in-flight handlers return, and then tears down the timer and the sockets.
 */
using System.Text.Json;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using M = MITEVEX.Engine.MasterUtilities;
using ST = MITEVEX.Engine.Time.SWDateTime;

namespace MITEVEX.Engine.Exchanges.Binance
{
    /// <summary>
    /// Holds four requestors, up to four sockets, one symbol catalogue per product line, and one
    /// subscriber map per stream kind and product line. The public catalogues are never reassigned
    /// in this class, because their setters are private and refreshes go through UpdateToOnly on
    /// the same instance. Callers that keep a reference to a catalogue therefore keep reading the
    /// live one.
    /// </summary>
    public class BinanceMarketDataProvider : MarketDataProviderBase
    {
        /// <summary>
        /// The spot requestor is the one passed to the constructor. The USDT-margined,
        /// coin-margined and options requestors are built in the constructor. Each REST method
        /// below chooses one of these four, and that choice decides which market its endpoint path
        /// is sent to.
        /// </summary>
        private BinanceSpotHttpRequestor _spotHttpRequestor;
        private BinanceUSDTMarginedHttpRequestor _usdtMarginedHttpRequestor;
        private BinanceCoinMarginedHttpRequestor _coinMarginedHttpRequestor;
        private BinanceOptionsHttpRequestor _optionsHttpRequestor;
        /// <summary>
        /// Armed in Init as a one-shot timer with a period of -1. The tick handler re-arms it in
        /// its finally block, so a new run is scheduled only after the previous run has finished.
        /// Dispose sets this field to null, and the null-conditional call in the tick then stops
        /// the cycle.
        /// </summary>
        private System.Threading.Timer _publicDataUpdateTimer2;

        private BinanceSpotMarketDataBosSocket _binanceSpotMarketDataBosSocket; //Ensure this is created from a thread safe method.
        private BinanceUSDTMarginedFuturesMarketBosSocket _binanceUSDTMarginedFuturesMarketBosSocket; //Ensure this is created from a thread safe method.

        private BinanceUSDTMarginedFuturesPublicBosSocket _binanceUSDTMarginedFuturesPublicBosSocket; //Ensure this is created from a thread safe method.

        private BinanceCoinMarginedFuturesBosSocket _binanceCoinMarginedFuturesBosSocket; //Ensure this is created from a thread safe method.

        #region Symbol Catalogues

        /// <summary>
        /// Keyed by the exchange's symbol string. The spot and futures catalogues are rebuilt from
        /// exchange info at Init and on each timer tick. When a symbol string appears twice in one
        /// response, TryAdd keeps the first entry.
        /// </summary>
        public SWConcDictionary<string, Binance_Symbol> SpotSymbols { get; private set; } = new SWConcDictionary<string, Binance_Symbol>();

        public SWConcDictionary<string, Binance_Symbol> USDTMarginedSymbols { get; private set; } = new SWConcDictionary<string, Binance_Symbol>();

        public SWConcDictionary<string, Binance_Symbol> CoinMarginedSymbols { get; private set; } = new SWConcDictionary<string, Binance_Symbol>();

        public SWConcDictionary<string, Binance_Option_Information> OptionInstrumentInformation { get; private set; } = new SWConcDictionary<string, Binance_Option_Information>();
        #endregion

        #region Unique Subscriber Lists

        /// <summary>
        /// Used as a set of callbacks for the all-symbols mini-ticker stream: only the keys matter,
        /// and the stored value is always false. A callback added twice is stored once. The first
        /// add opens the socket subscription and the last removal closes it.
        /// </summary>
        private SWConcDictionary<Func<List<Binance_Symbol_Mini_Ticker>, Task>, bool> _allSpotSymbolMiniPriceTickersSubscribers = new SWConcDictionary<Func<List<Binance_Symbol_Mini_Ticker>, Task>, bool>();

        /// <summary>
        /// Per-stream subscriber maps keyed by exchange symbol, with a concurrent set of callbacks
        /// as each value. The socket handlers look up the message's Symbol here and notify a copy
        /// of the set; a symbol with no entry is dropped without notice. The subscribe methods
        /// treat a missing key as the cue to make sure the matching socket exists.
        /// </summary>
        private SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Symbol_Mini_Ticker, Task>>> _spotMiniPriceTickerSubscribers = new SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Symbol_Mini_Ticker, Task>>>();
        private SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Spot_24Hr_Ticker, Task>>> _spot24HrTickerSubscribers = new SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Spot_24Hr_Ticker, Task>>>();

        private SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Futures_24Hr_Ticker, Task>>> _usdtMargined24HrTickerSubscribers = new SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Futures_24Hr_Ticker, Task>>>();
        private SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Futures_24Hr_Ticker, Task>>> _coinMargined24HrTickerSubscribers = new SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Futures_24Hr_Ticker, Task>>>();

        private SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Book_Ticker, Task>>> _usdtMarginedBookTickerSubscribers = new SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Book_Ticker, Task>>>();
        private SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Book_Ticker, Task>>> _coinMarginedBookTickerSubscribers = new SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Book_Ticker, Task>>>();

        private SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Futures_MarkPriceStream, Task>>> _usdtMarginedMarkPriceStreamSubscribers = new SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Futures_MarkPriceStream, Task>>>();
        private SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Futures_MarkPriceStream, Task>>> _coinMarginedMarkPriceStreamSubscribers = new SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Futures_MarkPriceStream, Task>>>();

        private SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Diff_Depth_OrderBook, Task>>> _spotDiffDepthBookSubscribers = new SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Diff_Depth_OrderBook, Task>>>();
        private SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Diff_Depth_OrderBook, Task>>> _usdtMarginedDiffDepthOrderBookSubscribers = new SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Diff_Depth_OrderBook, Task>>>();
        private SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Diff_Depth_OrderBook, Task>>> _coinMarginedDiffDepthBookSubscribers = new SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Diff_Depth_OrderBook, Task>>>();

        private SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Spot_Trade, Task>>> _spotTradeSubscribers = new SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Spot_Trade, Task>>>();
        private SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Futures_AggregateTrade, Task>>> _usdtMarginedTradeSubscribers = new SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Futures_AggregateTrade, Task>>>();
        private SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Futures_AggregateTrade, Task>>> _coinMarginedTradeSubscribers = new SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Futures_AggregateTrade, Task>>>();

        /// <summary>
        /// Kline subscribers are keyed by ExchangeCandleSubscription instead of a bare symbol,
        /// because one symbol can be streamed at several intervals. The handlers rebuild this key
        /// from each incoming kline's interval and symbol.
        /// </summary>
        private SWConcDictionary<ExchangeCandleSubscription, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Kline, Task>>> _spotKlineSubscribers = new SWConcDictionary<ExchangeCandleSubscription, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Kline, Task>>>();
        private SWConcDictionary<ExchangeCandleSubscription, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Kline, Task>>> _usdtMarginedKlineSubscribers = new SWConcDictionary<ExchangeCandleSubscription, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Kline, Task>>>();
        private SWConcDictionary<ExchangeCandleSubscription, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Kline, Task>>> _coinMarginedKlineSubscribers = new SWConcDictionary<ExchangeCandleSubscription, ConcurrentCollections.ConcurrentHashSet<Func<Binance_Kline, Task>>>();

        #endregion

        #region Active Subscription Tickers

        /// <summary>
        /// Latest 24-hour ticker per symbol for each market. The REST getters and the socket
        /// handlers both merge into these maps through the Update...24HrTicker methods. The maps
        /// are also passed to the base subscription helper by the 24-hour ticker subscribe methods.
        /// </summary>
        private SWConcDictionary<string, Binance_Spot_24Hr_Ticker> _spot24HrTickers = new SWConcDictionary<string, Binance_Spot_24Hr_Ticker>();
        private SWConcDictionary<string, Binance_Futures_24Hr_Ticker> _usdtMargined24HrTickers = new SWConcDictionary<string, Binance_Futures_24Hr_Ticker>();
        private SWConcDictionary<string, Binance_Futures_24Hr_Ticker> _coinMargined24HrTickers = new SWConcDictionary<string, Binance_Futures_24Hr_Ticker>();
        #endregion

        #region Options related
        /// <summary>
        /// Replaced through UpdateToOnly in UpdateOptionMarkPrices, using the list the caller
        /// supplies. No method in this class fetches into it by itself.
        /// </summary>
        public SWConcDictionary<string, Binance_Options_Mark_Price> OptionsMarkPrices = new SWConcDictionary<string, Binance_Options_Mark_Price>();
        #endregion

        #region Create Socket Semaphores
        //Initialise socket and create semaphore to avoid multiple socket creation race conditions with Spot
        private SemaphoreSlim _spotSocketCreationSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Each of these semaphores has a count of one and guards the lazy creation of exactly one
        /// socket field. Two concurrent first subscriptions therefore cannot both see a null field
        /// and open duplicate connections.
        /// </summary>
        private SemaphoreSlim _usdtMarginedMarketSocketCreationSemaphore = new SemaphoreSlim(1, 1);
        private SemaphoreSlim _usdtMarginedPublicSocketCreationSemaphore = new SemaphoreSlim(1, 1);
        private SemaphoreSlim _coinMarginedSocketCreationSemaphore = new SemaphoreSlim(1, 1);

        #endregion

        /// <summary>
        /// Wires up the three extra requestors. They receive the spot requestor's key, sync context
        /// and REST logger, which is why requests on every market below can charge
        /// Requestor.SyncContext.SharedRateLimitTopic.
        /// </summary>
        public BinanceMarketDataProvider(HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(requestor, exchangeServicePackage, subWay, sWFunnel)
        {
            // The base requestor must be a BinanceSpotHttpRequestor; any other type makes this
            // cast throw InvalidCastException, and construction fails.
            _spotHttpRequestor = (BinanceSpotHttpRequestor)requestor;

            _usdtMarginedHttpRequestor = new BinanceUSDTMarginedHttpRequestor(Requestor.Key, Requestor.SyncContext, requestor.RestLogger, _exchangeServicePackage, false);
            _coinMarginedHttpRequestor = new BinanceCoinMarginedHttpRequestor(Requestor.Key, Requestor.SyncContext, requestor.RestLogger, _exchangeServicePackage, false);
            _optionsHttpRequestor = new BinanceOptionsHttpRequestor(Requestor.Key, Requestor.SyncContext, requestor.RestLogger, _exchangeServicePackage, false);

            // Each of these three subscriptions is undone in Dispose. A requestor added here needs
            // a matching unsubscribe there.
            _usdtMarginedHttpRequestor.OnRestRequestFeedback += Requestor_OnRestRequestFeedback;
            _coinMarginedHttpRequestor.OnRestRequestFeedback += Requestor_OnRestRequestFeedback;
            _optionsHttpRequestor.OnRestRequestFeedback += Requestor_OnRestRequestFeedback;
        }

        /// <summary>
        /// Startup order matters. All four requestors must finish Init before any exchange-info
        /// request is sent. The catalogues load before the timer is armed, so the first tick
        /// refreshes them instead of racing the first load. An exception from any requestor Init or
        /// from the first catalogue load propagates out of Init, and in that case the timer is
        /// never started.
        /// </summary>
        public override async Task Init()
        {
            var spotInitTask = _spotHttpRequestor.Init(false);
            var usdtMarginedInitTask = _usdtMarginedHttpRequestor.Init(false);
            var coinMarginedInitTask = _coinMarginedHttpRequestor.Init(false);
            var optionsInitTask = _optionsHttpRequestor.Init(false);

            await Task.WhenAll(spotInitTask, usdtMarginedInitTask, coinMarginedInitTask, optionsInitTask);
            await UpdateExchangeSymbols();

            // The first refresh fires two minutes after startup (2 × MillisecondsInMinute). With a
            // period of -1 it fires only once, and the tick handler schedules each later run.
            _publicDataUpdateTimer2 = new System.Threading.Timer(_publicDataUpdateTimer_Tick!);
            _publicDataUpdateTimer2.Change(MasterUtilities.MillisecondsInMinute * 2, -1);

            // The spot socket is opened eagerly only for ExchangeSite.Live. Otherwise it is
            // created on the first spot subscription.
            if (Requestor.Key.Site == ExchangeSite.Live)
            {
                await EnsureSpotBosSocketIsCreatedAndInitialised();
            }
        }

        /// <summary>
        /// Runs as async void from a thread-pool timer, so no caller awaits it and no caller can
        /// catch an exception escaping from it. For that reason the refresh is wrapped in a
        /// catch-all, and the logging call has its own catch as well. The finally block re-arms the
        /// timer for one minute on every path, including the offline early return.
        /// </summary>
        protected async void _publicDataUpdateTimer_Tick(object state)
        {
            try
            {
                // Skipping while offline avoids a round of failing exchange-info requests. The
                // finally block still re-arms the timer, so refreshing resumes on a later tick
                // once OnlineAtLastCheck is true again.
                if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck) { return; }

                await UpdateExchangeSymbols();
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, "_publicDataUpdateTimer_Tick");
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // Null-conditional because Dispose sets the field to null. A tick that finishes
                // after Dispose sees null here and does not re-arm, which ends the refresh cycle.
                _publicDataUpdateTimer2?.Change(MasterUtilities.MillisecondsInMinute, -1);
            }
        }

        /// <summary>
        /// Refreshes every catalogue and then raises the instrument and currency events once. Spot
        /// is awaited alone first, so a spot failure throws before any futures or options request
        /// starts, and neither event is raised. The other three updates run concurrently and are
        /// awaited together.
        /// </summary>
        private async Task UpdateExchangeSymbols()
        {
            await UpdateSpotSymbols();
            var usdtMarginedSymbolsTask = UpdateUSDTMarginedSymbols();
            var coinMarginedSymbolsTask = UpdateCoinMarginedSymbols();
            var optionInstrumentInfoTask = UpdateOptionInstrumentInfo();
            await Task.WhenAll(usdtMarginedSymbolsTask, coinMarginedSymbolsTask, optionInstrumentInfoTask).WithAggregatedExceptions();

            // These events are raised only after all four updates have returned. Listeners
            // therefore see spot and futures catalogues from the same refresh round.
            InvokeExchangeInstrumentsUpdated();
            InvokeExchangeCurrenciesUpdated();
        }

        /// <summary>
        /// Sends a query through the given requestor and unwraps the result. Options responses
        /// arrive inside Binance_Options_Response_Base&lt;T&gt;, so the options requestor is
        /// queried for that wrapper and its Data is returned. Every other requestor returns T
        /// directly in Result.
        /// </summary>
        public async Task<T> BinanceQuery<T>(HttpRequestorBase requestor, QueryParameters qp)
        {
            if (requestor is BinanceOptionsHttpRequestor)
            {
                return (await ((BinanceOptionsHttpRequestor)requestor).Query<Binance_Options_Response_Base<T>>(qp)).Result.Data;
            }
            else
            {
                return (await requestor.Query<T>(qp)).Result;
            }
        }

        /// <summary>
        /// Pages through kline history with the raw fetcher the caller supplies, asking for 1000
        /// rows per request. The first column of each page's last row is parsed as a millisecond
        /// timestamp, and the next request starts one millisecond after it. The loop stops on an
        /// empty page, after a page shorter than 1000 rows, or when a page ends on the same
        /// timestamp as the previous page; that repeated page is not added.
        /// </summary>
        private async Task<List<List<string>>> GetSharedKlineHistory(string symbolExchange, string interval, DateTime startDateTime, DateTime endDateTime, Func<string, string, DateTime, DateTime, int, Task<List<List<string>>>> getKlineHistoryRaw)
        {
            List<List<string>> allKlines = new List<List<string>>();

            List<List<string>> tranche = new List<List<string>>();
            long? previousLastTimestamp = null;
            do
            {
                // endDateTime stays fixed across pages; only startDateTime moves forward.
                tranche = await getKlineHistoryRaw(symbolExchange, interval, startDateTime, endDateTime, 1000);
                if (tranche.Count == 0) { break; }

                // For example, a full page whose last row starts with 1700000060000 sets the next
                // startTime to 1700000060001, so the boundary row is not fetched twice.
                long lastTimestamp = ConversionHelper.ParseInto<long>(tranche.Last()[0]);

                // On the first page previousLastTimestamp is null, so this comparison fails and
                // the page is kept. On later pages it catches a fetch that made no progress.
                if (previousLastTimestamp == lastTimestamp) { break; }
                previousLastTimestamp = lastTimestamp;
                startDateTime = TimeUtils.DateTimeFromMilliseconds(lastTimestamp + 1);
                allKlines.AddRange(tranche);
            }
            while (tranche.Count == 1000);

            return allKlines;
        }

        #region Spot REST Market Data
        /// <summary>
        /// Returns false on any exception, including rate-limit and network failures, instead of
        /// throwing. The response is read as a JsonDocument and not used.
        /// </summary>
        public async Task<bool> SuccessfullyPingedSpotExchange()
        {
            try
            {
                QueryParameters qp = new QueryParameters();
                qp.EndPoint = "/api/v3/ping";
                qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;

                // Weight 1 is charged to the shared topic of the sync context. Requests on every
                // market in this class charge the same topic, except the USDT funding endpoints.
                qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 1 });

                await this.BinanceQuery<JsonDocument>(_spotHttpRequestor, qp);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Weight 20 on the shared topic. The response carries both the spot symbol list and the
        /// rate-limit definitions that CreateRateLimits turns into buckets.
        /// </summary>
        private async Task<Binance_ExchangeInfo> GetSpotExchangeInformation()
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/api/v3/exchangeInfo";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 20 });

            return await this.BinanceQuery<Binance_ExchangeInfo>(_spotHttpRequestor, qp);
        }

        /// <summary>
        /// Builds a fresh map from the exchange info and hands it to UpdateToOnly, so SpotSymbols
        /// keeps the same instance. The rate-limit buckets are then rebuilt from the same response
        /// on every refresh, not only at startup.
        /// </summary>
        private async Task UpdateSpotSymbols()
        {
            var spot_ExchangeInfo = await GetSpotExchangeInformation();

            var tempSymbols = new SWConcDictionary<string, Binance_Symbol>();
            spot_ExchangeInfo.Symbols.ForEach(s => tempSymbols.TryAdd(s.Symbol, s));

            SpotSymbols.UpdateToOnly(tempSymbols);

            CreateRateLimits(spot_ExchangeInfo, _spotHttpRequestor);
        }

        /// <summary>
        /// Turns the exchange's published rate limits into token buckets on the requestor's sync
        /// context. It runs as a fire-and-forget Task.Run, so callers return before any bucket
        /// exists, and failures are only logged. REQUEST_WEIGHT and ORDERS limits become topics and
        /// RAW_REQUESTS is skipped. Any other type, or any interval other than second, minute or
        /// day, logs a warning once and skips that entry.
        /// </summary>
        private void CreateRateLimits(Binance_ExchangeInfo binance_ExchangeInfo, HttpRequestorBase requestor)
        {
            Task.Run(async () =>
            {
                try
                {
                    foreach (var rateLimit in binance_ExchangeInfo.RateLimits)
                    {
                        string topic = null;
                        if (rateLimit.RateLimitType.ToUpper() == "REQUEST_WEIGHT")
                        {
                            // The topic is built from IntervalNum followed by the first letter of
                            // the lowercased interval. For example, a REQUEST_WEIGHT limit with
                            // IntervalNum 1 and Interval "MINUTE" gives x-mbx-used-weight-1m, and
                            // an ORDERS limit with 10 and "SECOND" gives x-mbx-order-count-10s.
                            topic = $"x-mbx-used-weight-{rateLimit.IntervalNum}{rateLimit.Interval.ToLower()[0]}";
                        }
                        else if (rateLimit.RateLimitType.ToUpper() == "ORDERS")
                        {
                            topic = $"x-mbx-order-count-{rateLimit.IntervalNum}{rateLimit.Interval.ToLower()[0]}";
                        }
                        else if (rateLimit.RateLimitType.ToUpper() == "RAW_REQUESTS")
                        {
                            //ignore - We don't do raw requests
                            continue;
                        }
                        else
                        {
                            await Logger.LogWarningMessageOnce("Binance MarketDataProvider could not parse rate limit type " + rateLimit.RateLimitType + ". Please log a feature request to have this fixed.");
                            continue;
                        }

                        TimeSpan interval;
                        var intervalNum = rateLimit.IntervalNum;
                        // ToLower makes the match case-insensitive. IntervalNum becomes the number
                        // of seconds, minutes or days, so a day limit with IntervalNum 1 yields a
                        // 24-hour TimeSpan.
                        switch (rateLimit.Interval.ToLower())
                        {
                            case "second":
                                interval = new TimeSpan(0, 0, intervalNum);
                                break;
                            case "minute":
                                interval = new TimeSpan(0, intervalNum, 0);
                                break;
                            case "day":
                                interval = new TimeSpan(intervalNum, 0, 0, 0);
                                break;
                            default:
                                await Logger.LogWarningMessageOnce("Binance MarketDataProvider could not create timespan for rate limit interval " + rateLimit.Interval.ToLower() + ". Please log a feature request to have this fixed.");
                                continue;
                        }

                        // The comparison is always made against the spot requestor's shared topic,
                        // whichever requestor is being configured. A match creates a shared
                        // token-bucket model. Every other topic is registered as a private topic
                        // under this requestor's HttpRequestorId.
                        if (_spotHttpRequestor.SyncContext.SharedRateLimitTopic == topic)
                        {
                            // One token refills every interval divided by limit, in milliseconds,
                            // using integer division. For example, a limit of 1200 per 1 minute
                            // gives 60000 / 1200 = 50 ms per token, and 1000 per second gives 1
                            // ms.
                            requestor.SyncContext.CreateTokenBucketRateLimitModel("", requestor.HttpRequestorId, topic, true, 1, rateLimit.Limit, Convert.ToInt32(interval.TotalMilliseconds) / rateLimit.Limit, requestor.SyncContext.DefaultPercentageQueueLengthToNotify);
                        }
                        else
                        {
                            // A private topic gets the same per-token spacing as the shared case,
                            // computed the same way, and also records the raw Limit.
                            TokenBucketPrivateTopic tbpt = new TokenBucketPrivateTopic()
                            {
                                Topic = topic,
                                HttpRequestorId = requestor.HttpRequestorId,
                                Limit = rateLimit.Limit,
                                TokensPerInterval = 1,
                                TimeIntervalInMilliseconds = Convert.ToInt32(interval.TotalMilliseconds) / rateLimit.Limit,
                            };
                            await requestor.SyncContext.RegisterPrivateTokenBucketRateLimitTopic(tbpt);
                        }
                    }

                    // Reference comparison, so only the USDT-margined requestor instance gets the
                    // extra funding bucket. The bucket is created again on every USDT catalogue
                    // refresh.
                    if (requestor == _usdtMarginedHttpRequestor)
                    {
                        //Each USDT-M margined endpoint has it's own rate limit topic and we need an overarching rate limit for all fundingRate endpoint requests.
                        var limit = 500;
                        var interval = 300000;
                        // 500 tokens over 300000 ms gives one token every 600 ms.
                        // GetUSDTMarginedFundingInformation and GetUSDTFundingRateHistory charge
                        // this topic instead of the shared one.
                        requestor.SyncContext.CreateTokenBucketRateLimitModel(string.Empty, requestor.HttpRequestorId, BinanceSyncContext.USDTFundingRateLimitTopic, true, 1, limit, interval / limit, requestor.SyncContext.DefaultPercentageQueueLengthToNotify);
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        await Logger.Error(ex, "CreateRateLimits");
                    }
                    catch (Exception)
                    {
                    }
                }
            });
        }

        /// <summary>
        /// Returns the latest price of every spot symbol in a single call at weight 4. The result
        /// is returned as is and not cached.
        /// </summary>
        public async Task<List<Binance_Spot_PriceTicker>> GetAllSpotSymbolPriceTickers()
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/api/v3/ticker/price";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 4 });
            return await this.BinanceQuery<List<Binance_Spot_PriceTicker>>(_spotHttpRequestor, qp);
        }

        /// <summary>
        /// Fetches one symbol's 24-hour ticker at weight 2 and stamps EventTime from the local UTC
        /// clock, which times the ticker by when it was received. It then merges the ticker into
        /// _spot24HrTickers, so REST and socket updates share one cached record.
        /// </summary>
        public async Task<Binance_Spot_24Hr_Ticker> GetSpot24HrTicker(string symbolExchange)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/api/v3/ticker/24hr";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 2 });
            var ticker = await this.BinanceQuery<Binance_Spot_24Hr_Ticker>(_spotHttpRequestor, qp);
            ticker.EventTime = TimeUtils.MillisecondsFromDateTimeUTC(ST.UTCNow);
            UpdateSpot24HrTicker(ticker);
            return ticker;
        }

        //Do REST last trade for exchanges that dont have streaming feed
        public async Task<Binance_Spot_Trade> GetLatestSpotTrade(string symbolExchange)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/api/v3/trades";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("limit", "1");
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 10 });
            // limit=1 asks for only the newest trade. An empty list gives a default-constructed
            // trade instead of null, and Symbol is set in both cases so the result can be routed
            // like a socket trade.
            var restTrade = (await this.BinanceQuery<List<Binance_Rest_Spot_Trade>>(_spotHttpRequestor, qp)).FirstOrDefault() ?? new Binance_Rest_Spot_Trade();
            restTrade.Symbol = symbolExchange;
            return restTrade;
        }

        /// <summary>
        /// An empty list leaves out the symbols parameter, so the request covers every symbol.
        /// Otherwise the whole list is serialized into a single symbols value.
        /// </summary>
        public async Task<List<Binance_Spot_24Hr_Ticker>> GetSpot24HrTickers(List<string> exchangeSymbols)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/api/v3/ticker/24hr";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            if (exchangeSymbols.Count > 0)
            {
                qp.Parameters.Add("symbols", SWSerializer.Serialize(exchangeSymbols));
            }

            // Weight depends on the symbol count: none (all symbols) 80, 1 to 20 symbols 2, 21 to
            // 100 symbols 40, and more than 100 symbols 80. For example, a request for 25 symbols
            // is charged 40.
            int weight = 0;
            if (exchangeSymbols.Count == 0)
            {
                weight = 80;
            }
            else if (exchangeSymbols.Count <= 20)
            {
                weight = 2;
            }
            else if (exchangeSymbols.Count <= 100)
            {
                weight = 40;
            }
            else
            {
                weight = 80;
            }

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = weight });

            var tickerList = await this.BinanceQuery<List<Binance_Spot_24Hr_Ticker>>(_spotHttpRequestor, qp);
            var refTime = TimeUtils.MillisecondsFromDateTimeUTC(ST.UTCNow);
            // A single timestamp, taken after the response arrives, is applied to every ticker in
            // the batch. Unlike GetSpot24HrTicker, these tickers are not merged into
            // _spot24HrTickers.
            tickerList.ForEach(t => t.EventTime = refTime);

            return tickerList;
        }

        public async Task<Binance_OrderBook> GetSpotOrderBook(string symbolExchange, int size)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/api/v3/depth";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("limit", size);
            int weight = 0;
            // Spot depth weight by requested size, with inclusive bounds: up to 100 is 2, up to
            // 500 is 10, up to 1000 is 20, and anything larger is 100. For example, a size of 500
            // is charged 10.
            if (size <= 100) { weight = 2; }
            else if (size <= 500) { weight = 10; }
            else if (size <= 1000) { weight = 20; }
            else { weight = 100; }
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = weight });

            var response = await this.BinanceQuery<Binance_OrderBook>(_spotHttpRequestor, qp);
            response.Symbol = symbolExchange;

            return response;
        }

        /// <summary>
        /// Spot kline history over a date range. GetSharedKlineHistory does the paging and uses
        /// GetSpotKlineHistoryRaw to fetch each page. Rows are returned as raw string lists in the
        /// order the pages arrive.
        /// </summary>
        public Task<List<List<string>>> GetSpotKlineHistory(string symbolExchange, string interval, DateTime startDateTime, DateTime endDateTime)
        {
            return GetSharedKlineHistory(symbolExchange, interval, startDateTime, endDateTime, GetSpotKlineHistoryRaw);
        }

        /// <summary>
        /// Fetches one page of spot klines. Dates are sent as UTC milliseconds, and the weight is 2
        /// whatever the limit, unlike the futures fetchers, whose weight grows with the limit.
        /// </summary>
        private async Task<List<List<string>>> GetSpotKlineHistoryRaw(string symbolExchange, string interval, DateTime startDateTime, DateTime endDateTime, int limit)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/api/v3/klines";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("interval", interval);
            qp.Parameters.Add("startTime", TimeUtils.MillisecondsFromDateTimeUTC(startDateTime));
            qp.Parameters.Add("endTime", TimeUtils.MillisecondsFromDateTimeUTC(endDateTime));
            qp.Parameters.Add("limit", limit);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 2 });

            return await this.BinanceQuery<List<List<string>>>(_spotHttpRequestor, qp);
        }
        #endregion
        #region Spot Socket Market Data

        /// <summary>
        /// Creates and connects the spot socket once. The semaphore serializes the null check and
        /// the creation, so concurrent first subscribers wait for a single Connect instead of each
        /// opening a socket. The release in finally also runs when Connect throws, so later callers
        /// are not blocked.
        /// </summary>
        private async Task EnsureSpotBosSocketIsCreatedAndInitialised()
        {
            try
            {
                await _spotSocketCreationSemaphore.WaitAsync();

                if (_binanceSpotMarketDataBosSocket == null)
                {
                    _binanceSpotMarketDataBosSocket = new BinanceSpotMarketDataBosSocket(_spotHttpRequestor.Key, Logger, ProcessMessage, _exchangeServicePackage, _sWFunnel);
                    // The field is assigned before Connect is awaited, and the stability handler
                    // is attached only after Connect returns. ProcessMessage is the message
                    // callback given to the socket.
                    await _binanceSpotMarketDataBosSocket.Connect();
                    _binanceSpotMarketDataBosSocket.BosSocketStabilityReport += OnBosSocketStabilityReport;
                }
            }
            finally
            {
                _spotSocketCreationSemaphore.Release();
            }
        }

        /// <summary>
        /// Manages the single all-symbols mini-ticker stream. When the first callback is added (the
        /// set size becomes 1), the spot socket is created if needed and subscribed. When the last
        /// callback is removed (the size becomes 0), the stream is unsubscribed, but only if the
        /// socket exists. Adding a callback that is already registered, or removing an unknown one,
        /// changes nothing and sends nothing.
        /// </summary>
        public async Task SubscribeToAllSpotMiniPriceTickers(SWSubscribeType subscribeType, Func<List<Binance_Symbol_Mini_Ticker>, Task> callBack)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                var added = _allSpotSymbolMiniPriceTickersSubscribers.TryAdd(callBack, false);
                if (added && _allSpotSymbolMiniPriceTickersSubscribers.Count == 1)
                {
                    await EnsureSpotBosSocketIsCreatedAndInitialised();
                    await _binanceSpotMarketDataBosSocket.SubscribeToAllSymbolMiniPriceTickers(subscribeType);
                }
            }
            else
            {
                var removed = _allSpotSymbolMiniPriceTickersSubscribers.TryRemove(callBack, out var _);
                if (removed && _allSpotSymbolMiniPriceTickersSubscribers.Count == 0 && _binanceSpotMarketDataBosSocket != null)
                {
                    await _binanceSpotMarketDataBosSocket.SubscribeToAllSymbolMiniPriceTickers(subscribeType);
                }
            }
        }

        /// <summary>
        /// Makes sure the spot socket exists whenever this symbol has no entry yet, for a subscribe
        /// or an unsubscribe. The socket's method group is bound when the arguments below are
        /// evaluated, and binding it to a null socket would throw, so the ensure call has to come
        /// first. The base helper also receives GetSpot24HrTicker as a REST fetcher and the
        /// _spot24HrTickers cache.
        /// </summary>
        public async Task SubscribeToSpot24HrTickerStream(SWSubscribeType subscribeType, string symbolExchange, Func<Binance_Spot_24Hr_Ticker, Task> callBack)
        {
            if (!_spot24HrTickerSubscribers.TryGetValue(symbolExchange, out var _))
            {
                await EnsureSpotBosSocketIsCreatedAndInitialised();
            }

            await SubscribeToMarketDataTopic<Binance_Spot_24Hr_Ticker>(_spot24HrTickerSubscribers,
                subscribeType,
                symbolExchange,
                callBack,
                _binanceSpotMarketDataBosSocket.SubscribeToSpot24HrTickerStream,
                GetSpot24HrTicker,
                _spot24HrTickers);
        }

        public async Task SubscribeToSpotOrderBook(SWSubscribeType subscribeType, string symbolExchange, Func<Binance_Diff_Depth_OrderBook, Task> callBack)
        {
            if (!_spotDiffDepthBookSubscribers.TryGetValue(symbolExchange, out var _))
            {
                await EnsureSpotBosSocketIsCreatedAndInitialised();
            }

            // The diff-depth book passes only the socket subscribe method; no REST fetcher or
            // cache is given to the base helper.
            await SubscribeToMarketDataTopic<Binance_Diff_Depth_OrderBook>(_spotDiffDepthBookSubscribers,
                subscribeType,
                symbolExchange,
                callBack,
                _binanceSpotMarketDataBosSocket.SubscribeToSpotDiffDepthOrderBook);
        }

        public async Task SubscribeToSpotTrades(SWSubscribeType subscribeType, string symbolExchange, Func<Binance_Spot_Trade, Task> callBack)
        {
            if (!_spotTradeSubscribers.TryGetValue(symbolExchange, out var _))
            {
                await EnsureSpotBosSocketIsCreatedAndInitialised();
            }

            // Trades pass GetLatestSpotTrade to the base helper as the REST fetcher.
            await SubscribeToMarketDataTopic<Binance_Spot_Trade>(_spotTradeSubscribers,
                subscribeType,
                symbolExchange,
                callBack,
                _binanceSpotMarketDataBosSocket.SubscribeToSpotTrades,
                GetLatestSpotTrade);
        }

        internal async Task SubscribeToSpotKline(SWSubscribeType subscribeType, ExchangeCandleSubscription exchangeCandleSubscription, Func<Binance_Kline, Task> callBack)
        {
            if (!_spotKlineSubscribers.TryGetValue(exchangeCandleSubscription, out var _))
            {
                await EnsureSpotBosSocketIsCreatedAndInitialised();
            }

            // Candle subscriptions are keyed by symbol and interval together and go through the
            // base SubscribeToMarketCandles helper instead.
            await SubscribeToMarketCandles<Binance_Kline>(_spotKlineSubscribers,
                subscribeType,
                exchangeCandleSubscription,
                callBack,
                _binanceSpotMarketDataBosSocket.SubscribeToSpotKline);
        }

        /// <summary>
        /// Handler for every message from the spot socket. eventType is compared against the
        /// socket's own return names, and the body is deserialized into the matching type.
        /// Per-symbol streams notify a ToList snapshot of the callback set, so a callback that
        /// subscribes or unsubscribes during notification does not change the set being iterated. A
        /// symbol without subscribers is ignored.
        /// </summary>
        private async Task ProcessMessage(string message, string eventType)
        {
            //Since we continuously receive messages, we need to cancel what we're doing if we're disposed.
            if (_disposed) { return; }
            // The return names compared below are read from this socket, so the handler returns
            // while the field is unset.
            if (_binanceSpotMarketDataBosSocket == null) { return; }

            if (eventType == _binanceSpotMarketDataBosSocket.OrderBookSubscriptionReturnName)
            {
                Binance_Diff_Depth_OrderBook binance_OrderBook = _binanceSpotMarketDataBosSocket.DeserializeObject<Binance_Diff_Depth_OrderBook>(message);
                if (_spotDiffDepthBookSubscribers.TryGetValue(binance_OrderBook.Symbol, out var subscribers))
                {
                    await NotifyChanged(subscribers.ToList(),
                        binance_OrderBook);
                }
            }
            else if (eventType == _binanceSpotMarketDataBosSocket.MiniTickerSubscriptionReturnName)
            {
                // The mini-ticker message carries a list covering many symbols. Every registered
                // all-symbols callback receives the whole list, with no filtering by symbol.
                List<Binance_Symbol_Mini_Ticker> binance_Symbol_Mini_Tickers = _binanceSpotMarketDataBosSocket.DeserializeObject<List<Binance_Symbol_Mini_Ticker>>(message);

                await NotifyChanged(_allSpotSymbolMiniPriceTickersSubscribers.Keys.ToList(), binance_Symbol_Mini_Tickers);
            }
            else if (eventType == _binanceSpotMarketDataBosSocket.TwentyFourHoursTickerSubscriptionReturnName)
            {
                Binance_Spot_24Hr_Ticker_Socket binance_Spot_24Hr_Ticker = _binanceSpotMarketDataBosSocket.DeserializeObject<Binance_Spot_24Hr_Ticker_Socket>(message);
                // The cache is updated before subscribers are notified, so the cached ticker
                // already reflects this message when the callbacks run.
                UpdateSpot24HrTicker(binance_Spot_24Hr_Ticker);

                if (_spot24HrTickerSubscribers.TryGetValue(binance_Spot_24Hr_Ticker.Symbol, out var subscribers))
                {
                    await NotifyChanged(subscribers.ToList(),
                        binance_Spot_24Hr_Ticker);
                }
            }
            else if (eventType == _binanceSpotMarketDataBosSocket.TradeFeedSubscriptionReturnName)
            {
                Binance_Spot_Trade binance_Spot_Trade = _binanceSpotMarketDataBosSocket.DeserializeObject<Binance_Spot_Trade>(message);
                if (_spotTradeSubscribers.TryGetValue(binance_Spot_Trade.Symbol, out var subscribers))
                {
                    await NotifyChanged(subscribers.ToList(),
                        binance_Spot_Trade);
                }
            }
            else if (eventType == _binanceSpotMarketDataBosSocket.KlineSubscriptionReturnName)
            {
                Binance_Socket_Kline_Carrier kline_Carrier = _binanceSpotMarketDataBosSocket.DeserializeObject<Binance_Socket_Kline_Carrier>(message);
                // The key is rebuilt from the kline's own interval and symbol. Subscribers
                // registered under that pair receive the inner Kline, not the carrier.
                ExchangeCandleSubscription ecs = new ExchangeCandleSubscription() { ExchangeSpecificInterval = kline_Carrier.Kline.Interval, SymbolExchange = kline_Carrier.Kline.Symbol };
                if (_spotKlineSubscribers.TryGetValue(ecs, out var subscribers))
                {
                    await NotifyChanged(subscribers.ToList(),
                        kline_Carrier.Kline);
                }
            }
            else
            {
                // An unknown event type is logged once, with the raw message attached, and is
                // otherwise ignored instead of thrown.
                await Logger.LogWarningMessageOnce("Unhandled eventType in Binance Spot socket: " + eventType, message);
            }
        }

        /// <summary>
        /// Merges a ticker into the spot cache. The first ticker for a symbol is stored as the very
        /// object passed in, and later tickers update that stored object field by field. Nullable
        /// price and volume fields keep their old value when the new value is null, while the stats
        /// times, trade ids, trade count and EventTime are always overwritten.
        /// </summary>
        private void UpdateSpot24HrTicker(Binance_Spot_24Hr_Ticker newTicker)
        {
            if (!_spot24HrTickers.TryGetValue(newTicker.Symbol, out var oldTicker))
            {
                _spot24HrTickers.TryAdd(newTicker.Symbol, newTicker);
                return;
            }

            // For example, a socket ticker with Close 101 and a null BestBidPrice sets the cached
            // Close to 101 and leaves the cached BestBidPrice unchanged.
            oldTicker.PriceChange = newTicker.PriceChange ?? oldTicker.PriceChange;
            oldTicker.PriceChangePct = newTicker.PriceChangePct ?? oldTicker.PriceChangePct;
            oldTicker.WeightedAvgPrice = newTicker.WeightedAvgPrice ?? oldTicker.WeightedAvgPrice;
            oldTicker.PrevClosePrice = newTicker.PrevClosePrice ?? oldTicker.PrevClosePrice;
            oldTicker.Close = newTicker.Close ?? oldTicker.Close;
            oldTicker.LastQuantity = newTicker.LastQuantity ?? oldTicker.LastQuantity;
            oldTicker.BestBidPrice = newTicker.BestBidPrice ?? oldTicker.BestBidPrice;
            oldTicker.BestBidQuantity = newTicker.BestBidQuantity ?? oldTicker.BestBidQuantity;
            oldTicker.BestAskPrice = newTicker.BestAskPrice ?? oldTicker.BestAskPrice;
            oldTicker.BestAskQuantity = newTicker.BestAskQuantity ?? oldTicker.BestAskQuantity;
            oldTicker.Open = newTicker.Open ?? oldTicker.Open;
            oldTicker.High = newTicker.High ?? oldTicker.High;
            oldTicker.Low = newTicker.Low ?? oldTicker.Low;
            oldTicker.TotalTradedBaseAssetVolume = newTicker.TotalTradedBaseAssetVolume ?? oldTicker.TotalTradedBaseAssetVolume;
            oldTicker.TotalTradedQuoteAssetVolume = newTicker.TotalTradedQuoteAssetVolume ?? oldTicker.TotalTradedQuoteAssetVolume;
            oldTicker.StatsOpenTime = newTicker.StatsOpenTime;
            oldTicker.StatsCloseTime = newTicker.StatsCloseTime;
            oldTicker.FirstTradeId = newTicker.FirstTradeId;
            oldTicker.LastTradeId = newTicker.LastTradeId;
            oldTicker.NumTrades = newTicker.NumTrades;
            oldTicker.EventTime = newTicker.EventTime;
        }
        #endregion

        #region USDT-Margined REST
        /// <summary>
        /// Same contract as the spot ping, sent through the USDT-margined requestor: any exception
        /// gives false.
        /// </summary>
        public async Task<bool> SuccessfullyPingedUSDTMarginedExchange()
        {
            try
            {
                QueryParameters qp = new QueryParameters();
                qp.EndPoint = "/fapi/v1/ping";
                qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
                qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 1 });

                await this.BinanceQuery<JsonDocument>(_usdtMarginedHttpRequestor, qp);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public Task<List<List<string>>> GetUSDTMarginedKlineHistory(string symbolExchange, string interval, DateTime startDateTime, DateTime endDateTime)
        {
            return GetSharedKlineHistory(symbolExchange, interval, startDateTime, endDateTime, GetUSDTMarginedKlineHistoryRaw);
        }

        /// <summary>
        /// Fetches one page of USDT-margined klines. Dates are sent as UTC milliseconds, and the
        /// weight grows with the requested limit.
        /// </summary>
        private async Task<List<List<string>>> GetUSDTMarginedKlineHistoryRaw(string symbolExchange, string interval, DateTime startDateTime, DateTime endDateTime, int limit)
        {
            //https://binance-docs.github.io/apidocs/futures/en/#kline-candlestick-data
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/fapi/v1/klines";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("interval", interval);
            qp.Parameters.Add("startTime", TimeUtils.MillisecondsFromDateTimeUTC(startDateTime));
            qp.Parameters.Add("endTime", TimeUtils.MillisecondsFromDateTimeUTC(endDateTime));
            qp.Parameters.Add("limit", limit);
            // Weight by limit: up to 100 rows is 1, up to 500 is 2, up to 1000 is 5, and anything
            // larger is 10. GetSharedKlineHistory always asks for 1000, so each page costs 5.
            int weight = limit <= 100 ? 1 : limit <= 500 ? 2 : limit <= 1000 ? 5 : 10;
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = weight });

            return await this.BinanceQuery<List<List<string>>>(_usdtMarginedHttpRequestor, qp);
        }

        public async Task<List<Binance_USDT_PriceTicker>> GetAllUSDTSymbolPriceTickers()
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/fapi/v1/ticker/price";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 2 });
            return await this.BinanceQuery<List<Binance_USDT_PriceTicker>>(_usdtMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Weight 1 on the shared topic. The result supplies both the USDT-margined symbols and the
        /// rate limits that CreateRateLimits builds from them.
        /// </summary>
        public async Task<Binance_ExchangeInfo> GetUSDTMarginedExchangeInformation()
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/fapi/v1/exchangeInfo";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 1 });

            return await this.BinanceQuery<Binance_ExchangeInfo>(_usdtMarginedHttpRequestor, qp);
        }

        // Funding info contains min and max funding rates for some symbols. FundingIntervalHours will be incorrect without.
        public async Task<List<Binance_FundingInfo>> GetUSDTMarginedFundingInformation()
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/fapi/v1/fundingInfo";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            // Charged to USDTFundingRateLimitTopic, the bucket CreateRateLimits adds for the
            // USDT-margined requestor, instead of the shared topic.
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = BinanceSyncContext.USDTFundingRateLimitTopic, Shared = true, Weight = 1 });

            return await this.BinanceQuery<List<Binance_FundingInfo>>(_usdtMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Refreshes USDTMarginedSymbols from exchange info, merges in funding intervals, and then
        /// rebuilds the USDT rate limits. If exchange info fails with a status in
        /// PartiallyLoadedStatusCodes, the error is logged and the method returns, leaving the
        /// previous catalogue and limits in place, so the rest of the refresh round can finish. Any
        /// other failure is rethrown and fails UpdateExchangeSymbols.
        /// </summary>
        private async Task UpdateUSDTMarginedSymbols()
        {
            Binance_ExchangeInfo usdtM_ExchangeInfo = null;
            try
            {
                usdtM_ExchangeInfo = await GetUSDTMarginedExchangeInformation();
            }
            catch (ExchangeException e)
            {
                // The null check on ExchangeError keeps the status lookup from throwing. The bare
                // throw keeps the original stack trace.
                if (e.ExchangeError != null && EngineStatics.PartiallyLoadedStatusCodes.Contains(e.ExchangeError.HttpStatusCode))
                {
                    await Logger.Error(e, "UpdateUSDTMarginedSymbols");
                    return;
                }
                else
                {
                    throw;
                }

            }

            var tempSymbols = new SWConcDictionary<string, Binance_Symbol>();
            // When a symbol repeats in the response, TryAdd keeps the first entry.
            usdtM_ExchangeInfo.Symbols.ForEach(s => tempSymbols.TryAdd(s.Symbol, s));

            try
            {
                var fundingInfo = await GetUSDTMarginedFundingInformation();

                foreach (var f in fundingInfo)
                {
                    // Only symbols already in the fresh map get FundingIntervalHours. Funding
                    // entries for unknown symbols are ignored, and symbols without an entry keep
                    // whatever the exchange info gave them.
                    if (tempSymbols.TryGetValue(f.Symbol, out var symbol))
                    { symbol.FundingIntervalHours = f.FundingIntervalHours; }
                }
            }
            //not critcal if error occurs because we may get funding interval hours in funding rate feed
            catch (Exception) { }

            // The new map is handed over only after the funding intervals have been applied to its
            // symbols.
            USDTMarginedSymbols.UpdateToOnly(tempSymbols);

            CreateRateLimits(usdtM_ExchangeInfo, _usdtMarginedHttpRequestor);
        }

        /// <summary>
        /// USDT-margined counterpart of GetSpot24HrTicker: weight 1, EventTime stamped from the
        /// local clock, and the result merged into _usdtMargined24HrTickers before it is returned.
        /// </summary>
        public async Task<Binance_Futures_24Hr_Ticker> GetUSDTMargined24HrTicker(string symbolExchange)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/fapi/v1/ticker/24hr";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 1 });
            var ticker = await this.BinanceQuery<Binance_Futures_24Hr_Ticker>(_usdtMarginedHttpRequestor, qp);
            ticker.EventTime = TimeUtils.MillisecondsFromDateTimeUTC(ST.UTCNow);
            UpdateUsdtMargined24HrTicker(ticker);
            return ticker;
        }

        public async Task<Binance_Futures_AggregateTrade> GetLatestUSDTMarginedTrade(string symbolExchange)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/fapi/v1/aggTrades";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("limit", "1");
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 5 });
            // Fetches aggregate trades instead of individual trades. As with spot, an empty
            // response gives a default object whose Symbol is still set.
            var restTrade = (await this.BinanceQuery<List<Binance_Futures_AggregateTrade>>(_usdtMarginedHttpRequestor, qp)).FirstOrDefault() ?? new Binance_Futures_AggregateTrade();
            restTrade.Symbol = symbolExchange;
            return restTrade;
        }

        /// <summary>
        /// Best bid and ask for one symbol, at weight 2. This method is passed to the base helper
        /// as the REST fetcher for USDT-margined book-ticker subscriptions.
        /// </summary>
        public async Task<Binance_Book_Ticker> GetUSDTMarginedBookTicker(string symbolExchange)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/fapi/v1/ticker/bookTicker";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 2 });


            return await this.BinanceQuery<Binance_Book_Ticker>(_usdtMarginedHttpRequestor, qp);
        }

        public async Task<Binance_Futures_Open_Interest> GetUSDTMarginedOpenInterest(string symbolExchange)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/fapi/v1/openInterest";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 1 });

            return await this.BinanceQuery<Binance_Futures_Open_Interest>(_usdtMarginedHttpRequestor, qp);
        }

        public async Task<Binance_OrderBook> GetUSDTMarginedOrderBook(string symbolExchange, int size)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/fapi/v1/depth";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("limit", size);
            // The futures depth weight uses strict bounds, unlike the spot table: below 100 is 2,
            // below 500 is 5, below 1000 is 10, and otherwise 20. So a size of 100 costs 5 here
            // but 2 on spot.
            if (size < 100)
            {
                qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 2 });
            }
            else if (size < 500)
            {
                qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 5 });
            }
            else if (size < 1000)
            {
                qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 10 });
            }
            else
            {
                qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 20 });
            }


            var response = await this.BinanceQuery<Binance_OrderBook>(_usdtMarginedHttpRequestor, qp);
            response.Symbol = symbolExchange;

            return response;
        }

        /// <summary>
        /// Reads the premium index endpoint for one symbol and returns it as a mark price, without
        /// caching it.
        /// </summary>
        public async Task<Binance_USDTM_Mark_Price> GetUSDTMMarkPrice(string symbolExchange)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/fapi/v1/premiumIndex";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 1 });

            return await this.BinanceQuery<Binance_USDTM_Mark_Price>(_usdtMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Pages through funding history 1000 entries at a time, charging the funding topic. After
        /// each full page, startTime moves to the last FundingTime plus one millisecond, and
        /// AddOrOverride writes it into the same QueryParameters object. An empty page or a page
        /// shorter than 1000 ends the loop. For example, a page ending at FundingTime 1700000000000
        /// makes the next request start at 1700000000001.
        /// </summary>
        public async Task<List<Binance_USDT_FundingRateHistory>> GetUSDTFundingRateHistory(string symbolExchange, DateTime startDateTime, DateTime endDateTime)
        {
            long startTime = TimeUtils.MillisecondsFromDateTimeUTC(startDateTime);

            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/fapi/v1/fundingRate";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("startTime", startTime);
            qp.Parameters.Add("endTime", TimeUtils.MillisecondsFromDateTimeUTC(endDateTime));
            qp.Parameters.Add("limit", 1000);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = BinanceSyncContext.USDTFundingRateLimitTopic, Shared = true, Weight = 1 });

            List<Binance_USDT_FundingRateHistory> fullHistory = new List<Binance_USDT_FundingRateHistory>();
            List<Binance_USDT_FundingRateHistory> tranche = new List<Binance_USDT_FundingRateHistory>();
            do
            {
                tranche = await this.BinanceQuery<List<Binance_USDT_FundingRateHistory>>(_usdtMarginedHttpRequestor, qp);

                if (tranche.Count == 0) { break; }

                fullHistory.AddRange(tranche);
                startTime = tranche.Last().FundingTime + 1;
                qp.Parameters.AddOrOverride("startTime", startTime);
            }
            while (tranche.Count == 1000);

            return fullHistory;
        }
        #endregion
        #region USDT-Margined Socket

        /// <summary>
        /// Lazily creates the USDT-margined market socket under its own semaphore. This socket
        /// serves the 24-hour ticker, mark price, aggregate trade and kline subscriptions.
        /// </summary>
        private async Task EnsureUSDTMarginedFuturesMarketBosSocketIsCreatedAndInitialised()
        {
            try
            {
                await _usdtMarginedMarketSocketCreationSemaphore.WaitAsync();

                if (_binanceUSDTMarginedFuturesMarketBosSocket == null)
                {
                    _binanceUSDTMarginedFuturesMarketBosSocket = new BinanceUSDTMarginedFuturesMarketBosSocket(_usdtMarginedHttpRequestor.Key, Logger, ProcessUSDTSocketMessage, _exchangeServicePackage, _sWFunnel);
                    await _binanceUSDTMarginedFuturesMarketBosSocket.Connect();
                    _binanceUSDTMarginedFuturesMarketBosSocket.BosSocketStabilityReport += OnBosSocketStabilityReport;
                }
            }
            finally
            {
                _usdtMarginedMarketSocketCreationSemaphore.Release();
            }
        }

        /// <summary>
        /// Creates the public socket lazily in the same way, for the book-ticker and diff-depth
        /// subscriptions. It shares the ProcessUSDTSocketMessage handler with the market socket.
        /// </summary>
        private async Task EnsureUSDTMarginedFuturesPublicBosSocketIsCreatedAndInitialised()
        {
            try
            {
                await _usdtMarginedPublicSocketCreationSemaphore.WaitAsync();

                if (_binanceUSDTMarginedFuturesPublicBosSocket == null)
                {
                    _binanceUSDTMarginedFuturesPublicBosSocket = new BinanceUSDTMarginedFuturesPublicBosSocket(_usdtMarginedHttpRequestor.Key, Logger, ProcessUSDTSocketMessage, _exchangeServicePackage, _sWFunnel);
                    await _binanceUSDTMarginedFuturesPublicBosSocket.Connect();
                    _binanceUSDTMarginedFuturesPublicBosSocket.BosSocketStabilityReport += OnBosSocketStabilityReport;
                }
            }
            finally
            {
                _usdtMarginedPublicSocketCreationSemaphore.Release();
            }
        }

        public async Task SubscribeToUSDTMargined24HrTickerStream(SWSubscribeType subscribeType, string symbolExchange, Func<Binance_Futures_24Hr_Ticker, Task> callBack)
        {
            if (!_usdtMargined24HrTickerSubscribers.TryGetValue(symbolExchange, out var _))
            {
                await EnsureUSDTMarginedFuturesMarketBosSocketIsCreatedAndInitialised();
            }

            // The socket method group is bound here, after the ensure call.
            // GetUSDTMargined24HrTicker and the _usdtMargined24HrTickers cache go to the base
            // helper along with it.
            await SubscribeToMarketDataTopic<Binance_Futures_24Hr_Ticker>(_usdtMargined24HrTickerSubscribers,
                subscribeType,
                symbolExchange,
                callBack,
                _binanceUSDTMarginedFuturesMarketBosSocket.SubscribeToUSDTMargined24HrTickerStream,
                GetUSDTMargined24HrTicker,
                _usdtMargined24HrTickers);
        }

        public async Task SubscribeToUSDTMarginedMarkPriceStream(SWSubscribeType subscribeType, string symbolExchange, Func<Binance_Futures_MarkPriceStream, Task> callBack)
        {
            if (!_usdtMarginedMarkPriceStreamSubscribers.TryGetValue(symbolExchange, out var _))
            {
                await EnsureUSDTMarginedFuturesMarketBosSocketIsCreatedAndInitialised();
            }

            // Mark-price subscriptions pass only the socket subscribe method, with no REST fetcher
            // or cache.
            await SubscribeToMarketDataTopic<Binance_Futures_MarkPriceStream>(_usdtMarginedMarkPriceStreamSubscribers,
                subscribeType,
                symbolExchange,
                callBack,
                _binanceUSDTMarginedFuturesMarketBosSocket.SubscribeToUSDTMarkPriceStream);
        }

        public async Task SubscribeToUSDTMarginedBookTicker(SWSubscribeType subscribeType, string symbolExchange, Func<Binance_Book_Ticker, Task> callBack)
        {
            if (!_usdtMarginedBookTickerSubscribers.TryGetValue(symbolExchange, out var _))
            {
                // Book tickers go through the public socket, not the market socket, so the public
                // socket is the one ensured here.
                await EnsureUSDTMarginedFuturesPublicBosSocketIsCreatedAndInitialised();
            }

            await SubscribeToMarketDataTopic<Binance_Book_Ticker>(_usdtMarginedBookTickerSubscribers,
                subscribeType,
                symbolExchange,
                callBack,
                _binanceUSDTMarginedFuturesPublicBosSocket.SubscribeToUSDTMarginedBookTickerStream,
                GetUSDTMarginedBookTicker);
        }

        public async Task SubscribeToUSDTMarginedDiffDepthOrderBook(SWSubscribeType subscribeType, string symbolExchange, Func<Binance_Diff_Depth_OrderBook, Task> callBack)
        {
            if (!_usdtMarginedDiffDepthOrderBookSubscribers.TryGetValue(symbolExchange, out var _))
            {
                // Diff-depth books also use the public socket.
                await EnsureUSDTMarginedFuturesPublicBosSocketIsCreatedAndInitialised();
            }

            await SubscribeToMarketDataTopic<Binance_Diff_Depth_OrderBook>(_usdtMarginedDiffDepthOrderBookSubscribers,
                subscribeType,
                symbolExchange,
                callBack,
                _binanceUSDTMarginedFuturesPublicBosSocket.SubscribeToUSDTMarginedDiffDepthOrderBookStream);
        }

        public async Task SubscribeToUsdtMarginedTrades(SWSubscribeType subscribeType, string symbolExchange, Func<Binance_Futures_AggregateTrade, Task> callBack)
        {
            if (!_usdtMarginedTradeSubscribers.TryGetValue(symbolExchange, out var _))
            {
                await EnsureUSDTMarginedFuturesMarketBosSocketIsCreatedAndInitialised();
            }

            // Trades use the market socket and pass GetLatestUSDTMarginedTrade as the REST
            // fetcher.
            await SubscribeToMarketDataTopic<Binance_Futures_AggregateTrade>(_usdtMarginedTradeSubscribers,
                subscribeType,
                symbolExchange,
                callBack,
                _binanceUSDTMarginedFuturesMarketBosSocket.SubscribeToUSDTMarginedAggregateTradeStream,
                GetLatestUSDTMarginedTrade);
        }

        internal async Task SubscribeToUsdtMarginedKline(SWSubscribeType subscribeType, ExchangeCandleSubscription candleSubscription, Func<Binance_Kline, Task> callBack)
        {
            if (!_usdtMarginedKlineSubscribers.TryGetValue(candleSubscription, out var _))
            {
                await EnsureUSDTMarginedFuturesMarketBosSocketIsCreatedAndInitialised();
            }

            // Klines use the market socket and the base candle helper, keyed by symbol and
            // interval together.
            await SubscribeToMarketCandles<Binance_Kline>(_usdtMarginedKlineSubscribers,
                subscribeType,
                candleSubscription,
                callBack,
                _binanceUSDTMarginedFuturesMarketBosSocket.SubscribeToUSDTMarginedKline);
        }

        /// <summary>
        /// Shared handler for both USDT-margined sockets. Event types are matched against the
        /// market socket's return names. Each branch deserializes the body, updates the 24-hour
        /// cache where relevant, and then notifies a snapshot of that symbol's callbacks.
        /// </summary>
        private async Task ProcessUSDTSocketMessage(string message, string eventType)
        {
            //Since we continuously receive messages, we need to cancel what we're doing if we're disposed.
            if (_disposed) { return; }
            // The return names compared below are read from the market socket, so the handler
            // returns while that field is null.
            if (_binanceUSDTMarginedFuturesMarketBosSocket == null) { return; }

            if (eventType == _binanceUSDTMarginedFuturesMarketBosSocket.OrderBookSubscriptionReturnName)
            {
                Binance_Diff_Depth_OrderBook binance_OrderBook = _binanceUSDTMarginedFuturesMarketBosSocket.DeserializeObject<Binance_Diff_Depth_OrderBook>(message);
                if (_usdtMarginedDiffDepthOrderBookSubscribers.TryGetValue(binance_OrderBook.Symbol, out var subscribers))
                {
                    await NotifyChanged(subscribers.ToList(),
                        binance_OrderBook);
                }
            }
            else if (eventType == _binanceUSDTMarginedFuturesMarketBosSocket.BookTickerSubscriptionReturnName)
            {
                // Deserialized as the socket variant of the book ticker and delivered to callbacks
                // typed for Binance_Book_Ticker.
                Binance_Book_Ticker_Socket binance_BookTicker = _binanceUSDTMarginedFuturesMarketBosSocket.DeserializeObject<Binance_Book_Ticker_Socket>(message);
                if (_usdtMarginedBookTickerSubscribers.TryGetValue(binance_BookTicker.Symbol, out var subscribers))
                {
                    await NotifyChanged(subscribers.ToList(),
                        binance_BookTicker);
                }
            }
            else if (eventType == _binanceUSDTMarginedFuturesMarketBosSocket.TwentyFourHoursTickerSubscriptionReturnName)
            {
                Binance_Futures_24Hr_Ticker_Socket binance_Futures_24Hr_Ticker = _binanceUSDTMarginedFuturesMarketBosSocket.DeserializeObject<Binance_Futures_24Hr_Ticker_Socket>(message);
                // The cache is updated before callbacks run, as in the spot handler.
                UpdateUsdtMargined24HrTicker(binance_Futures_24Hr_Ticker);

                if (_usdtMargined24HrTickerSubscribers.TryGetValue(binance_Futures_24Hr_Ticker.Symbol, out var subscribers))
                {
                    await NotifyChanged(subscribers.ToList(),
                        binance_Futures_24Hr_Ticker);
                }
            }
            else if (eventType == _binanceUSDTMarginedFuturesMarketBosSocket.MarkPriceSubscriptionReturnName)
            {
                Binance_Futures_MarkPriceStream binance_futures_MarkPriceStream = _binanceUSDTMarginedFuturesMarketBosSocket.DeserializeObject<Binance_Futures_MarkPriceStream>(message);
                if (_usdtMarginedMarkPriceStreamSubscribers.TryGetValue(binance_futures_MarkPriceStream.Symbol, out var subscribers))
                {
                    await NotifyChanged(subscribers.ToList(),
                        binance_futures_MarkPriceStream);
                }
            }
            else if (eventType == _binanceUSDTMarginedFuturesMarketBosSocket.TradeFeedSubscriptionReturnName)
            {
                Binance_Futures_AggregateTrade binance_Futures_AggregateTrade = _binanceUSDTMarginedFuturesMarketBosSocket.DeserializeObject<Binance_Futures_AggregateTrade>(message);
                if (_usdtMarginedTradeSubscribers.TryGetValue(binance_Futures_AggregateTrade.Symbol, out var subscribers))
                {
                    await NotifyChanged(subscribers.ToList(),
                        binance_Futures_AggregateTrade);
                }
            }
            else if (eventType == _binanceUSDTMarginedFuturesMarketBosSocket.KlineSubscriptionReturnName)
            {
                Binance_Socket_Kline_Carrier kline_Carrier = _binanceUSDTMarginedFuturesMarketBosSocket.DeserializeObject<Binance_Socket_Kline_Carrier>(message);
                // The key is rebuilt from the kline's interval and symbol; callbacks receive the
                // inner Kline.
                ExchangeCandleSubscription ecs = new ExchangeCandleSubscription() { ExchangeSpecificInterval = kline_Carrier.Kline.Interval, SymbolExchange = kline_Carrier.Kline.Symbol };
                if (_usdtMarginedKlineSubscribers.TryGetValue(ecs, out var subscribers))
                {
                    await NotifyChanged(subscribers.ToList(),
                        kline_Carrier.Kline);
                }
            }
            else
            {
                // An unknown event type is logged once with the raw message and is otherwise
                // ignored.
                await Logger.LogWarningMessageOnce("Unhandled eventType in Binance USDT-Margined socket: " + eventType, message);
            }
        }

        /// <summary>
        /// USDT-margined version of the ticker merge. The first ticker for a symbol is stored as
        /// is. Later tickers overwrite the nullable fields only where the new value is non-null,
        /// and always overwrite the times, trade ids, trade count and EventTime. Pair is merged
        /// here, while the bid and ask fields of the spot merge are not part of it.
        /// </summary>
        private void UpdateUsdtMargined24HrTicker(Binance_Futures_24Hr_Ticker newTicker)
        {
            if (!_usdtMargined24HrTickers.TryGetValue(newTicker.Symbol, out var oldTicker))
            {
                _usdtMargined24HrTickers.TryAdd(newTicker.Symbol, newTicker);
                return;
            }

            oldTicker.Pair = newTicker.Pair ?? oldTicker.Pair;
            oldTicker.PriceChange = newTicker.PriceChange ?? oldTicker.PriceChange;
            oldTicker.PriceChangePct = newTicker.PriceChangePct ?? oldTicker.PriceChangePct;
            oldTicker.WeightedAvgPrice = newTicker.WeightedAvgPrice ?? oldTicker.WeightedAvgPrice;
            oldTicker.Close = newTicker.Close ?? oldTicker.Close;
            oldTicker.LastQuantity = newTicker.LastQuantity ?? oldTicker.LastQuantity;
            oldTicker.Open = newTicker.Open ?? oldTicker.Open;
            oldTicker.High = newTicker.High ?? oldTicker.High;
            oldTicker.Low = newTicker.Low ?? oldTicker.Low;
            oldTicker.TotalTradedBaseAssetVolume = newTicker.TotalTradedBaseAssetVolume ?? oldTicker.TotalTradedBaseAssetVolume;
            oldTicker.TotalTradedQuoteAssetVolume = newTicker.TotalTradedQuoteAssetVolume ?? oldTicker.TotalTradedQuoteAssetVolume;
            oldTicker.StatsOpenTime = newTicker.StatsOpenTime;
            oldTicker.StatsCloseTime = newTicker.StatsCloseTime;
            oldTicker.FirstTradeId = newTicker.FirstTradeId;
            oldTicker.LastTradeId = newTicker.LastTradeId;
            oldTicker.NumTrades = newTicker.NumTrades;
            oldTicker.EventTime = newTicker.EventTime;
        }

        #endregion
        #region Coin-Margined REST
        /// <summary>
        /// Coin-margined ping with the same contract: any exception gives false.
        /// </summary>
        public async Task<bool> SuccessfullyPingedCoinMarginedExchange()
        {
            try
            {
                QueryParameters qp = new QueryParameters();
                qp.EndPoint = "/dapi/v1/ping";
                qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
                qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 1 });

                await this.BinanceQuery<JsonDocument>(_coinMarginedHttpRequestor, qp);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Coin-margined kline history, paged by the shared pager.
        /// </summary>
        public Task<List<List<string>>> GetCoinMarginedKlineHistory(string symbolExchange, string interval, DateTime startDateTime, DateTime endDateTime)
        {
            return GetSharedKlineHistory(symbolExchange, interval, startDateTime, endDateTime, GetCoinMarginedKlineHistoryRaw);
        }

        private async Task<List<List<string>>> GetCoinMarginedKlineHistoryRaw(string symbolExchange, string interval, DateTime startDateTime, DateTime endDateTime, int limit)
        {
            //https://binance-docs.github.io/apidocs/delivery/en/#kline-candlestick-data
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/dapi/v1/klines";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("interval", interval);
            qp.Parameters.Add("startTime", TimeUtils.MillisecondsFromDateTimeUTC(startDateTime));
            qp.Parameters.Add("endTime", TimeUtils.MillisecondsFromDateTimeUTC(endDateTime));
            qp.Parameters.Add("limit", limit);
            // Same weight table as the USDT-margined fetcher, so a 1000-row page costs 5.
            int weight = limit <= 100 ? 1 : limit <= 500 ? 2 : limit <= 1000 ? 5 : 10;
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = weight });

            return await this.BinanceQuery<List<List<string>>>(_coinMarginedHttpRequestor, qp);
        }

        public async Task<List<Binance_Coin_Margined_PriceTicker>> GetAllCoinMarginedSymbolPriceTickers()
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/dapi/v1/ticker/price";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 2 });
            return await this.BinanceQuery<List<Binance_Coin_Margined_PriceTicker>>(_coinMarginedHttpRequestor, qp);
        }

        public async Task<Binance_ExchangeInfo> GetCoinMarginedExchangeInformation()
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/dapi/v1/exchangeInfo";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 1 });

            return await this.BinanceQuery<Binance_ExchangeInfo>(_coinMarginedHttpRequestor, qp);
        }

        /// <summary>
        /// Coin-margined catalogue refresh. It handles partial-load errors like the USDT version
        /// but has no funding-information merge.
        /// </summary>
        private async Task UpdateCoinMarginedSymbols()
        {
            Binance_ExchangeInfo coinM_ExchangeInfo = null;
            try
            {
                coinM_ExchangeInfo = await GetCoinMarginedExchangeInformation();
            }
            catch (ExchangeException e)
            {
                // A status listed in PartiallyLoadedStatusCodes is logged and leaves the previous
                // catalogue in place; any other ExchangeException is rethrown with its stack
                // intact.
                if (e.ExchangeError != null && EngineStatics.PartiallyLoadedStatusCodes.Contains(e.ExchangeError.HttpStatusCode))
                {
                    await Logger.Error(e, "UpdateCoinMarginedSymbols");
                    return;
                }
                else
                {
                    throw;
                }
            }

            var tempSymbols = new SWConcDictionary<string, Binance_Symbol>();
            coinM_ExchangeInfo.Symbols.ForEach(s => tempSymbols.TryAdd(s.Symbol, s));

            CoinMarginedSymbols.UpdateToOnly(tempSymbols);

            CreateRateLimits(coinM_ExchangeInfo, _coinMarginedHttpRequestor);
        }

        public async Task<Binance_Futures_24Hr_Ticker> GetCoinMargined24HrTicker(string symbolExchange)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/dapi/v1/ticker/24hr";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 1 });
            // This endpoint returns a list even when one symbol is requested, so the first element
            // is taken.
            var ticker = (await this.BinanceQuery<List<Binance_Futures_24Hr_Ticker_CoinMargined>>(_coinMarginedHttpRequestor, qp)).FirstOrDefault();

            // An empty list becomes an ExchangeException carrying the key, base URL, endpoint,
            // method, authentication flag, parameters and headers. Callers therefore see a request
            // failure instead of a null ticker.
            if (ticker == null)
            {
                throw new ExchangeException(new MITEVEX.Models.Logging.ExchangeError()
                {
                    ApiKey = _coinMarginedHttpRequestor.Key,
                    Base_URL = _coinMarginedHttpRequestor.BASE_URL,
                    EndPoint = qp.EndPoint,
                    HttpMethod = qp.Method,
                    PerformAuthentication = qp.PerformAuthentication,
                    Parameters = qp.Parameters,
                    Headers = qp.Headers
                });
            }

            ticker.EventTime = TimeUtils.MillisecondsFromDateTimeUTC(ST.UTCNow);
            UpdateCoinMargined24HrTicker(ticker);
            return ticker;
        }

        //Do REST last trade for exchanges that dont have streaming feed
        public async Task<Binance_Futures_AggregateTrade> GetLatestCoinMarginedTrade(string symbolExchange)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/dapi/v1/aggTrades";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("limit", "1");
            // Charged weight 20, compared with 5 for the USDT-margined aggregate-trade call.
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 20 });
            var restTrade = (await this.BinanceQuery<List<Binance_Futures_AggregateTrade>>(_coinMarginedHttpRequestor, qp)).FirstOrDefault() ?? new Binance_Futures_AggregateTrade();
            restTrade.Symbol = symbolExchange;
            return restTrade;
        }

        public async Task<Binance_Book_Ticker> GetCoinMarginedBookTicker(string symbolExchange)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/dapi/v1/ticker/bookTicker";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 2 });

            // This endpoint also returns a list. An empty list throws the same kind of
            // ExchangeException as GetCoinMargined24HrTicker.
            var ticker = (await this.BinanceQuery<List<Binance_Book_Ticker>>(_coinMarginedHttpRequestor, qp)).FirstOrDefault();

            if (ticker == null)
            {
                throw new ExchangeException(new MITEVEX.Models.Logging.ExchangeError()
                {
                    ApiKey = _coinMarginedHttpRequestor.Key,
                    Base_URL = _coinMarginedHttpRequestor.BASE_URL,
                    EndPoint = qp.EndPoint,
                    HttpMethod = qp.Method,
                    PerformAuthentication = qp.PerformAuthentication,
                    Parameters = qp.Parameters,
                    Headers = qp.Headers
                });
            }

            return ticker;
        }

        public async Task<Binance_Futures_Open_Interest> GetCoinMarginedOpenInterest(string symbolExchange)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/dapi/v1/openInterest";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 1 });
            return await this.BinanceQuery<Binance_Futures_Open_Interest>(_coinMarginedHttpRequestor, qp);
        }

        public async Task<Binance_OrderBook> GetCoinMarginedOrderBook(string symbolExchange, int size)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/dapi/v1/depth";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("limit", size);
            // Same strict depth-weight bounds as the USDT-margined order book.
            if (size < 100)
            {
                qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 2 });
            }
            else if (size < 500)
            {
                qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 5 });
            }
            else if (size < 1000)
            {
                qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 10 });
            }
            else
            {
                qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 20 });
            }

            var response = await this.BinanceQuery<Binance_OrderBook>(_coinMarginedHttpRequestor, qp);
            response.Symbol = symbolExchange;
            return response;
        }

        /// <summary>
        /// Same paging as the USDT funding history, but each page is charged to the shared topic
        /// instead of the funding topic.
        /// </summary>
        public async Task<List<Binance_CoinMargined_FundingRateHistory>> GetCoinMarginedFundingRateHistory(string symbolExchange, DateTime startDateTime, DateTime endDateTime)
        {
            long startTime = TimeUtils.MillisecondsFromDateTimeUTC(startDateTime);

            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/dapi/v1/fundingRate";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("startTime", startTime);
            qp.Parameters.Add("endTime", TimeUtils.MillisecondsFromDateTimeUTC(endDateTime));
            qp.Parameters.Add("limit", 1000);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = Requestor.SyncContext.SharedRateLimitTopic, Shared = true, Weight = 1 });

            List<Binance_CoinMargined_FundingRateHistory> fullHistory = new List<Binance_CoinMargined_FundingRateHistory>();
            List<Binance_CoinMargined_FundingRateHistory> tranche = new List<Binance_CoinMargined_FundingRateHistory>();
            do
            {
                tranche = await this.BinanceQuery<List<Binance_CoinMargined_FundingRateHistory>>(_coinMarginedHttpRequestor, qp);

                if (tranche.Count == 0) { break; }

                fullHistory.AddRange(tranche);
                startTime = tranche.Last().FundingTime + 1;
                qp.Parameters.AddOrOverride("startTime", startTime);
            }
            while (tranche.Count == 1000);

            return fullHistory;
        }

        #endregion
        #region Coin-Margined Socket

        /// <summary>
        /// One socket serves every coin-margined stream, so all six coin-margined subscribe methods
        /// ensure this one.
        /// </summary>
        private async Task EnsureCoinMarginedFuturesBosSocketIsCreatedAndInitialised()
        {
            try
            {
                await _coinMarginedSocketCreationSemaphore.WaitAsync();

                if (_binanceCoinMarginedFuturesBosSocket == null)
                {
                    _binanceCoinMarginedFuturesBosSocket = new BinanceCoinMarginedFuturesBosSocket(_coinMarginedHttpRequestor.Key, Logger, ProcessCoinMarginedSocketMessage, _exchangeServicePackage, _sWFunnel);
                    await _binanceCoinMarginedFuturesBosSocket.Connect();
                    _binanceCoinMarginedFuturesBosSocket.BosSocketStabilityReport += OnBosSocketStabilityReport;
                }
            }
            finally
            {
                _coinMarginedSocketCreationSemaphore.Release();
            }
        }

        public async Task SubscribeToCoinMarginedMarkPriceStream(SWSubscribeType subscribeType, string symbolExchange, Func<Binance_Futures_MarkPriceStream, Task> callBack)
        {
            if (!_coinMarginedMarkPriceStreamSubscribers.TryGetValue(symbolExchange, out var _))
            {
                await EnsureCoinMarginedFuturesBosSocketIsCreatedAndInitialised();
            }

            await SubscribeToMarketDataTopic<Binance_Futures_MarkPriceStream>(_coinMarginedMarkPriceStreamSubscribers,
                subscribeType,
                symbolExchange,
                callBack,
                _binanceCoinMarginedFuturesBosSocket.SubscribeToCoinMarginedMarkPriceStream);
        }

        public async Task SubscribeToCoinMargined24HrTickerStream(SWSubscribeType subscribeType, string symbolExchange, Func<Binance_Futures_24Hr_Ticker, Task> callBack)
        {
            if (!_coinMargined24HrTickerSubscribers.TryGetValue(symbolExchange, out var _))
            {
                await EnsureCoinMarginedFuturesBosSocketIsCreatedAndInitialised();
            }

            // GetCoinMargined24HrTicker and the _coinMargined24HrTickers cache go to the base
            // helper with the socket method.
            await SubscribeToMarketDataTopic<Binance_Futures_24Hr_Ticker>(_coinMargined24HrTickerSubscribers,
                subscribeType,
                symbolExchange,
                callBack,
                _binanceCoinMarginedFuturesBosSocket.SubscribeToCoinMargined24HrTickerStream,
                GetCoinMargined24HrTicker,
                _coinMargined24HrTickers);
        }

        public async Task SubscribeToCoinMarginedBookTicker(SWSubscribeType subscribeType, string symbolExchange, Func<Binance_Book_Ticker, Task> callBack)
        {
            if (!_coinMarginedBookTickerSubscribers.TryGetValue(symbolExchange, out var _))
            {
                await EnsureCoinMarginedFuturesBosSocketIsCreatedAndInitialised();
            }

            await SubscribeToMarketDataTopic<Binance_Book_Ticker>(_coinMarginedBookTickerSubscribers,
                subscribeType,
                symbolExchange,
                callBack,
                _binanceCoinMarginedFuturesBosSocket.SubscribeToCoinMarginedBookTickerStream,
                GetCoinMarginedBookTicker);
        }

        public async Task SubscribeToCoinMarginedDiffDepthOrderBook(SWSubscribeType subscribeType, string symbolExchange, Func<Binance_Diff_Depth_OrderBook, Task> callBack)
        {
            if (!_coinMarginedDiffDepthBookSubscribers.TryGetValue(symbolExchange, out var _))
            {
                await EnsureCoinMarginedFuturesBosSocketIsCreatedAndInitialised();
            }

            await SubscribeToMarketDataTopic<Binance_Diff_Depth_OrderBook>(_coinMarginedDiffDepthBookSubscribers,
                subscribeType,
                symbolExchange,
                callBack,
                _binanceCoinMarginedFuturesBosSocket.SubscribeToCoinMarginedDiffDepthOrderBookStream);
        }

        public async Task SubscribeToCoinMarginedTrades(SWSubscribeType subscribeType, string symbolExchange, Func<Binance_Futures_AggregateTrade, Task> callBack)
        {
            if (!_coinMarginedTradeSubscribers.TryGetValue(symbolExchange, out var _))
            {
                await EnsureCoinMarginedFuturesBosSocketIsCreatedAndInitialised();
            }

            await SubscribeToMarketDataTopic<Binance_Futures_AggregateTrade>(_coinMarginedTradeSubscribers,
                subscribeType,
                symbolExchange,
                callBack,
                _binanceCoinMarginedFuturesBosSocket.SubscribeToCoinMarginedAggregateTradeStream,
                GetLatestCoinMarginedTrade);
        }

        internal async Task SubscribeToCoinMarginedKline(SWSubscribeType subscribeType, ExchangeCandleSubscription candleSubscription, Func<Binance_Kline, Task> callBack)
        {
            if (!_coinMarginedKlineSubscribers.TryGetValue(candleSubscription, out var _))
            {
                await EnsureCoinMarginedFuturesBosSocketIsCreatedAndInitialised();
            }

            await SubscribeToMarketCandles<Binance_Kline>(_coinMarginedKlineSubscribers,
                subscribeType,
                candleSubscription,
                callBack,
                _binanceCoinMarginedFuturesBosSocket.SubscribeToCoinMarginedKline);
        }

        /// <summary>
        /// Coin-margined handler, with the same routing as the USDT handler. Every stream here
        /// comes from the single coin-margined socket.
        /// </summary>
        private async Task ProcessCoinMarginedSocketMessage(string message, string eventType)
        {
            //Since we continuously receive messages, we need to cancel what we're doing if we're disposed.
            if (_disposed) { return; }
            if (_binanceCoinMarginedFuturesBosSocket == null) { return; }

            if (eventType == _binanceCoinMarginedFuturesBosSocket.OrderBookSubscriptionReturnName)
            {
                Binance_Diff_Depth_OrderBook binance_OrderBook = _binanceCoinMarginedFuturesBosSocket.DeserializeObject<Binance_Diff_Depth_OrderBook>(message);
                if (_coinMarginedDiffDepthBookSubscribers.TryGetValue(binance_OrderBook.Symbol, out var subscribers))
                {
                    await NotifyChanged(subscribers.ToList(),
                        binance_OrderBook);
                }
            }
            else if (eventType == _binanceCoinMarginedFuturesBosSocket.BookTickerSubscriptionReturnName)
            {
                Binance_Book_Ticker_Socket binance_BookTicker = _binanceCoinMarginedFuturesBosSocket.DeserializeObject<Binance_Book_Ticker_Socket>(message);
                if (_coinMarginedBookTickerSubscribers.TryGetValue(binance_BookTicker.Symbol, out var subscribers))
                {
                    await NotifyChanged(subscribers.ToList(),
                        binance_BookTicker);
                }
            }
            else if (eventType == _binanceCoinMarginedFuturesBosSocket.TwentyFourHoursTickerSubscriptionReturnName)
            {
                // Deserialized into the coin-margined socket ticker type and held as
                // Binance_Futures_24Hr_Ticker_Socket, so the cache merge and the callbacks work
                // with the shared shape.
                Binance_Futures_24Hr_Ticker_Socket binance_Futures_24Hr_Ticker = _binanceCoinMarginedFuturesBosSocket.DeserializeObject<Binance_Futures_24Hr_Ticker_Socket_CoinMargined>(message);
                UpdateCoinMargined24HrTicker(binance_Futures_24Hr_Ticker);

                if (_coinMargined24HrTickerSubscribers.TryGetValue(binance_Futures_24Hr_Ticker.Symbol, out var subscribers))
                {
                    await NotifyChanged(subscribers.ToList(),
                        binance_Futures_24Hr_Ticker);
                }
            }
            else if (eventType == _binanceCoinMarginedFuturesBosSocket.MarkPriceSubscriptionReturnName)
            {
                Binance_Futures_MarkPriceStream binance_futures_MarkPriceStream = _binanceCoinMarginedFuturesBosSocket.DeserializeObject<Binance_Futures_MarkPriceStream>(message);
                if (_coinMarginedMarkPriceStreamSubscribers.TryGetValue(binance_futures_MarkPriceStream.Symbol, out var subscribers))
                {
                    await NotifyChanged(subscribers.ToList(),
                        binance_futures_MarkPriceStream);
                }
            }
            else if (eventType == _binanceCoinMarginedFuturesBosSocket.TradeFeedSubscriptionReturnName)
            {
                Binance_Futures_AggregateTrade binance_Futures_AggregateTrade = _binanceCoinMarginedFuturesBosSocket.DeserializeObject<Binance_Futures_AggregateTrade>(message);
                if (_coinMarginedTradeSubscribers.TryGetValue(binance_Futures_AggregateTrade.Symbol, out var subscribers))
                {
                    await NotifyChanged(subscribers.ToList(),
                        binance_Futures_AggregateTrade);
                }
            }
            else if (eventType == _binanceCoinMarginedFuturesBosSocket.KlineSubscriptionReturnName)
            {
                Binance_Socket_Kline_Carrier kline_Carrier = _binanceCoinMarginedFuturesBosSocket.DeserializeObject<Binance_Socket_Kline_Carrier>(message);
                ExchangeCandleSubscription ecs = new ExchangeCandleSubscription() { ExchangeSpecificInterval = kline_Carrier.Kline.Interval, SymbolExchange = kline_Carrier.Kline.Symbol };
                if (_coinMarginedKlineSubscribers.TryGetValue(ecs, out var subscribers))
                {
                    await NotifyChanged(subscribers.ToList(),
                        kline_Carrier.Kline);
                }
            }
            else
            {
                await Logger.LogWarningMessageOnce("Unhandled eventType in Binance Coin-Margined socket: " + eventType, message);
            }
        }

        /// <summary>
        /// Applies the same merge rules as UpdateUsdtMargined24HrTicker to the coin-margined cache.
        /// </summary>
        private void UpdateCoinMargined24HrTicker(Binance_Futures_24Hr_Ticker newTicker)
        {
            if (!_coinMargined24HrTickers.TryGetValue(newTicker.Symbol, out var oldTicker))
            {
                _coinMargined24HrTickers.TryAdd(newTicker.Symbol, newTicker);
                return;
            }

            oldTicker.Pair = newTicker.Pair ?? oldTicker.Pair;
            oldTicker.PriceChange = newTicker.PriceChange ?? oldTicker.PriceChange;
            oldTicker.PriceChangePct = newTicker.PriceChangePct ?? oldTicker.PriceChangePct;
            oldTicker.WeightedAvgPrice = newTicker.WeightedAvgPrice ?? oldTicker.WeightedAvgPrice;
            oldTicker.Close = newTicker.Close ?? oldTicker.Close;
            oldTicker.LastQuantity = newTicker.LastQuantity ?? oldTicker.LastQuantity;
            oldTicker.Open = newTicker.Open ?? oldTicker.Open;
            oldTicker.High = newTicker.High ?? oldTicker.High;
            oldTicker.Low = newTicker.Low ?? oldTicker.Low;
            oldTicker.TotalTradedBaseAssetVolume = newTicker.TotalTradedBaseAssetVolume ?? oldTicker.TotalTradedBaseAssetVolume;
            oldTicker.TotalTradedQuoteAssetVolume = newTicker.TotalTradedQuoteAssetVolume ?? oldTicker.TotalTradedQuoteAssetVolume;
            oldTicker.StatsOpenTime = newTicker.StatsOpenTime;
            oldTicker.StatsCloseTime = newTicker.StatsCloseTime;
            oldTicker.FirstTradeId = newTicker.FirstTradeId;
            oldTicker.LastTradeId = newTicker.LastTradeId;
            oldTicker.NumTrades = newTicker.NumTrades;
            oldTicker.EventTime = newTicker.EventTime;
        }
        #endregion
        #region Options REST
        /// <summary>
        /// Sent through BinanceQuery, which unwraps the Data field of the options response wrapper.
        /// No rate-limit topic is attached to this request.
        /// </summary>
        public async Task<List<Binance_Option_Information>> GetOptionInstrumentInformation()
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/vapi/v1/optionInfo";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;

            return await this.BinanceQuery<List<Binance_Option_Information>>(_optionsHttpRequestor, qp);
        }

        private async Task UpdateOptionInstrumentInfo()
        {
        }

        public async Task<List<Binance_Options_Mark_Price>> GetOptionMarkPrices()
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/vapi/v1/mark";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            // Authentication is explicitly turned off for the mark-price request.
            qp.PerformAuthentication = false;

            return await this.BinanceQuery<List<Binance_Options_Mark_Price>>(_optionsHttpRequestor, qp);
        }

        /// <summary>
        /// Replaces the option mark-price map with the given list, keyed by Symbol. When a symbol
        /// repeats in the list, the first entry wins. Callers fetch the list themselves, for
        /// example with GetOptionMarkPrices.
        /// </summary>
        public void UpdateOptionMarkPrices(List<Binance_Options_Mark_Price> optionMarkPrices)
        {
            var tempMarkPrices = new SWConcDictionary<string, Binance_Options_Mark_Price>();
            optionMarkPrices.ForEach(s => tempMarkPrices.TryAdd(s.Symbol, s));

            OptionsMarkPrices.UpdateToOnly(tempMarkPrices);
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Tears down in an order that lets in-flight work stop. The disposed flag is set first, so
        /// the three socket handlers return on their next message. Then the timer is stopped, each
        /// socket has its stability handler detached before it is disposed, the requestor feedback
        /// handlers are removed, and the base class runs last.
        /// </summary>
        public override void Dispose()
        {
            _disposed = true;

            _publicDataUpdateTimer2?.Dispose();
            // Setting the field to null stops a tick that is already running from re-arming the
            // timer in its finally block.
            _publicDataUpdateTimer2 = null;

            if (_binanceSpotMarketDataBosSocket != null)
            {
                // The handler is detached before Dispose, so any report raised during socket
                // teardown does not reach this provider.
                _binanceSpotMarketDataBosSocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
                _binanceSpotMarketDataBosSocket.Dispose();
            }

            _allSpotSymbolMiniPriceTickersSubscribers?.Clear();

            if (_binanceUSDTMarginedFuturesMarketBosSocket != null)
            {
                _binanceUSDTMarginedFuturesMarketBosSocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
                _binanceUSDTMarginedFuturesMarketBosSocket.Dispose();
            }

            if (_binanceUSDTMarginedFuturesPublicBosSocket != null)
            {
                _binanceUSDTMarginedFuturesPublicBosSocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
                _binanceUSDTMarginedFuturesPublicBosSocket.Dispose();
            }

            _usdtMarginedMarkPriceStreamSubscribers?.Clear();

            if (_binanceCoinMarginedFuturesBosSocket != null)
            {
                _binanceCoinMarginedFuturesBosSocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
                _binanceCoinMarginedFuturesBosSocket.Dispose();
            }

            _coinMarginedMarkPriceStreamSubscribers?.Clear();

            // Detaches the three handlers attached in the constructor, so these requestors stop
            // calling into this provider.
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

            // The base class is disposed last, after this class has released everything it
            // created.
            base.Dispose();
        }
        #endregion
    }
}
