/*
 * Supplies Bitget public market data to the engine through REST queries and two public websocket
 * connections, one for spot and one for futures. Init builds both sockets, starts a one-shot timer
 * that refreshes the instrument tables about once a minute while the online monitor reports
 * online, and loads instruments while the sockets connect. Subscribe calls keep callback sets per
 * symbol or per candle key; the shown subscribe helper opens the socket channel only for the first
 * callback and closes it only when the last one leaves. Socket messages are deserialized by
 * channel, stamped with symbol and instrument kind, cached where tickers are involved, and handed
 * to the callbacks registered for that symbol. Historical candle and funding queries page
 * backwards in time and return the merged, filtered rows.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    /// <summary>
    /// The socket handlers, the refresh timer and subscribe callers can reach the tables below at
    /// the same time, so each is a concurrent dictionary or set.
    /// </summary>
    public class BitgetMarketDataProvider : MarketDataProviderBase
    {
        /// <summary>
        /// Spot instruments keyed by exchange symbol; each refresh adds or overwrites entries, and
        /// nothing in this class removes one.
        /// </summary>
        public SWConcDictionary<string, Bitget_Spot_Symbol> SpotInstruments { get; } = new();
        /// <summary>
        /// Futures contracts from all three product types share this one table keyed by symbol
        /// alone, so a symbol listed under two product types keeps whichever was fetched last (coin
        /// futures are fetched last).
        /// </summary>
        public SWConcDictionary<string, Bitget_Derivative_Symbol> DerivativeInstruments { get; } = new();

        /// <summary>
        /// Ticker callback sets keyed by spot symbol; the spot socket handler looks up each pushed
        /// ticker's symbol here and notifies a copy of the set.
        /// </summary>
        private SWConcDictionary<string, ConcurrentHashSet<Func<Bitget_Ticker, Task>>> _spotTickerSubscribers = new();
        /// <summary>
        /// Futures ticker callbacks for USDT, USDC and coin futures share this map keyed only by
        /// symbol; the subscribe helper below subscribes the socket when a key is first created and
        /// unsubscribes when the last callback leaves.
        /// </summary>
        private SWConcDictionary<string, ConcurrentHashSet<Func<Bitget_Ticker, Task>>> _derivativeTickerSubscribers = new();
        private SWConcDictionary<string, ConcurrentHashSet<Func<Bitget_OrderBook_Message, Task>>> _spotOrderBookSubscribers = new();
        private SWConcDictionary<string, ConcurrentHashSet<Func<Bitget_OrderBook_Message, Task>>> _derivativeOrderBookSubscribers = new();
        private SWConcDictionary<string, ConcurrentHashSet<Func<Bitget_Trade, Task>>> _spotTradeSubscribers = new();
        private SWConcDictionary<string, ConcurrentHashSet<Func<Bitget_Trade, Task>>> _derivativeTradeSubscribers = new();
        /// <summary>
        /// Candle callbacks keyed by symbol plus exchange interval; futures use three separate
        /// maps, one per product type, and DerivativeSocketMessageHandler picks among them from the
        /// message's instType.
        /// </summary>
        private SWConcDictionary<ExchangeCandleSubscription, ConcurrentHashSet<Func<Bitget_WebSocket_Response_With_Data<List<List<string>>>, Task>>> _spotCandleSubscribers = new();
        private SWConcDictionary<ExchangeCandleSubscription, ConcurrentHashSet<Func<Bitget_WebSocket_Response_With_Data<List<List<string>>>, Task>>> _usdtFuturesCandleSubscribers = new();
        private SWConcDictionary<ExchangeCandleSubscription, ConcurrentHashSet<Func<Bitget_WebSocket_Response_With_Data<List<List<string>>>, Task>>> _usdcFuturesCandleSubscribers = new();
        private SWConcDictionary<ExchangeCandleSubscription, ConcurrentHashSet<Func<Bitget_WebSocket_Response_With_Data<List<List<string>>>, Task>>> _coinFuturesCandleSubscribers = new();

        /// <summary>
        /// Latest ticker per symbol: the first ticker seen is stored and later ones are merged into
        /// that same object by Update. The spot cache is handed to the spot ticker subscribe call
        /// as its data cache.
        /// </summary>
        private SWConcDictionary<string, Bitget_Ticker> _spotTickers = new();
        private SWConcDictionary<string, Bitget_Ticker> _derivativeTickers = new();

        /// <summary>
        /// One-shot timer that each tick re-arms from its finally block, so refreshes never
        /// overlap; Dispose nulls it, which turns the re-arm into a no-op.
        /// </summary>
        private System.Threading.Timer? _publicDataUpdateTimer;
        private SpotPublicBitgetBosSocket? _bitgetSpotBosSocket;
        private DerivativePublicBitgetBosSocket? _bitgetDerivativeBosSocket;

        public BitgetMarketDataProvider(HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(requestor, exchangeServicePackage, subWay, sWFunnel)
        {

        }
        /// <summary>
        /// Order matters: the sockets must exist before GetSocketGoing uses them, and the requestor
        /// is initialised before any REST query is sent.
        /// </summary>
        public override async Task Init()
        {
            _bitgetSpotBosSocket = new SpotPublicBitgetBosSocket(SpotSocketMessageHandler, Requestor.Key, Logger, "Bitget Spot BosSocket", "Bitget Spot BosSocket", _exchangeServicePackage, _sWFunnel);
            // Each socket gets its own message handler; ProcessCandleMessage reuses the spot
            // socket's deserializer for both.
            _bitgetDerivativeBosSocket = new DerivativePublicBitgetBosSocket(DerivativeSocketMessageHandler, Requestor.Key, Logger, "Bitget Derivative BosSocket", "Bitget Derivative BosSocket", _exchangeServicePackage, _sWFunnel);
            _publicDataUpdateTimer = new System.Threading.Timer(_publicDataUpdateTimer_Tick);
            // First refresh two minutes out (120000 ms); Timeout.Infinite makes it fire once, and
            // the tick handler re-arms it.
            _publicDataUpdateTimer.Change(120000, Timeout.Infinite);
            await Requestor.Init(false);
            // Instruments load while both sockets connect; if either task throws, the await throws
            // and the stability handlers below are not attached.
            await Task.WhenAll(UpdateInstruments(), GetSocketGoing()).WithAggregatedExceptions();
            _bitgetSpotBosSocket.BosSocketStabilityReport += OnBosSocketStabilityReport;
            _bitgetDerivativeBosSocket.BosSocketStabilityReport += OnBosSocketStabilityReport;
        }

        /// <summary>
        /// async void timer callback: nothing awaits it, and an escaping exception would be
        /// rethrown on the thread pool, so every exception is caught here and a failure while
        /// logging is swallowed as well.
        /// </summary>
        private async void _publicDataUpdateTimer_Tick(object? state)
        {
            try
            {
                // Skips the refresh while the online monitor reported offline at its last check;
                // finally still re-arms the timer, so the next try comes a minute later.
                if (_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck == false)
                {
                    return;
                }
                await UpdateInstruments();
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, nameof(_publicDataUpdateTimer_Tick));
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // Re-arms for one more shot a minute after this tick finished, not after it
                // started, whether the refresh succeeded, failed or was skipped.
                _publicDataUpdateTimer?.Change(TimeUtils.MS_IN_MINUTE, Timeout.Infinite);
            }
        }

        /// <summary>
        /// The spot socket is initialised and connected before the futures one starts, so a spot
        /// failure stops the futures socket from connecting.
        /// </summary>
        private async Task GetSocketGoing()
        {
            await _bitgetSpotBosSocket.Init();
            await _bitgetSpotBosSocket.Connect();

            await _bitgetDerivativeBosSocket.Init();
            await _bitgetDerivativeBosSocket.Connect();
        }

        /// <summary>
        /// Queries run one after another: spot, then USDT, USDC and coin futures; the two updated
        /// events are raised only when all four queries succeed, because any throw ends the method
        /// first.
        /// </summary>
        private async Task UpdateInstruments()
        {
            await GetSpotInstrumentsAsync();
            await GetDerivativeInstruments("USDT-Futures");
            await GetDerivativeInstruments("USDC-Futures");
            await GetDerivativeInstruments("COIN-Futures");
            InvokeExchangeInstrumentsUpdated();
            InvokeExchangeCurrenciesUpdated();
        }

        /// <summary>
        /// Joins the symbol keys of both ticker maps; a symbol subscribed on spot and on futures
        /// appears twice, and futures keys carry no product type.
        /// </summary>
        public List<string> GetAllTickerSubscribers()
        {
            List<string> result = _spotTickerSubscribers.Keys.ToList();
            result.AddRange(_derivativeTickerSubscribers.Keys.ToList());
            return result;
        }

        public List<string> GetSpotTickerSubscribers()
        {
            return _spotTickerSubscribers.Keys.ToList();
        }

        /// <summary>
        /// Public entry for futures history; it fixes the history-candles endpoint and lets the
        /// private overload split the range into 90-day windows.
        /// </summary>
        public async Task<List<List<string>>> GetDerivativeHistoricalCandles(string symbolExchange, string productType, string granularity, DateTime startDateTimeUtc, DateTime endDateTimeUtc)
        {
            return await GetDerivativeHistoricalCandles("/api/v2/mix/market/history-candles", symbolExchange, productType, granularity, startDateTimeUtc, endDateTimeUtc);
        }

        /// <summary>
        /// Pages through funding history 100 rows at a time from page 1, relying on pages going
        /// back in time: it stops on an empty page, once a page reaches the start time, or after
        /// page 499. Example: range 10:00 to 18:00; page 1's oldest row is 12:00 so page 2 is
        /// fetched, its oldest is 08:00 so the loop ends, and only rows from 10:00 to 18:00
        /// inclusive are kept.
        /// </summary>
        public async Task<List<Bitget_HistoricalFundingRate>> GetHistoricalFunding(string symbolExchange, string productType, DateTime startDateTimeUtc, DateTime endDateTimeUtc)
        {
            List<Bitget_HistoricalFundingRate> result = new List<Bitget_HistoricalFundingRate>();
            // An empty or reversed range returns an empty list without sending any request.
            if (endDateTimeUtc <= startDateTimeUtc) return result;

            long startTimestamp = startDateTimeUtc.MillisecondsFromDateTimeUTC();
            long endTimestamp = endDateTimeUtc.MillisecondsFromDateTimeUTC();
            int pageNo = 1;
            while (pageNo < 500)
            {
                QueryParameters qp = new QueryParameters();
                qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
                qp.EndPoint = "/api/v2/mix/market/history-fund-rate";
                qp.Parameters.Add("productType", productType);
                qp.Parameters.Add("symbol", symbolExchange);
                qp.Parameters.Add("pageSize", 100);
                qp.Parameters.Add("pageNo", pageNo);
                qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = true, Weight = 1 });
                // A null data array is treated as an empty page, which ends the loop below.
                List<Bitget_HistoricalFundingRate>? pageData = (await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_HistoricalFundingRate>>>(qp)).Result.Data ?? new List<Bitget_HistoricalFundingRate>();
                if (pageData.Count == 0) break;
                // The oldest funding time on the page decides whether older pages are still
                // needed.
                long oldestTimestamp = pageData.Min(x => x.FundingTime);
                result.AddRange(pageData);
                if (oldestTimestamp <= startTimestamp) break;
                pageNo++;
            }

            // Pages can overshoot in both directions, so rows are trimmed to the requested bounds,
            // both ends inclusive.
            return result.Where(x => x.FundingTime >= startTimestamp && x.FundingTime <= endTimestamp).ToList();
        }

        /// <summary>
        /// Fetches every contract for one product type and upserts each into DerivativeInstruments
        /// by its Symbol.
        /// </summary>
        private async Task GetDerivativeInstruments(string productType)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/api/v2/mix/market/contracts";
            qp.Parameters.Add("productType", productType);
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = true, Weight = 1 });

            QueryResponseBase<Bitget_Query_Response_Base<List<Bitget_Derivative_Symbol>>> x = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Derivative_Symbol>>>(qp);

            foreach (Bitget_Derivative_Symbol symbol in x.Result.Data)
            {
                DerivativeInstruments[symbol.Symbol] = symbol;
            }
        }

        /// <summary>
        /// Fetches tickers for one product type; an empty symbol list sends no symbols parameter,
        /// so the request is not narrowed by symbol, otherwise the whole list goes as one
        /// serialized string. The rows are returned without an InstrumentType stamp, and the
        /// rate-limit topic is registered with Shared set to false.
        /// </summary>
        public async Task<List<Bitget_Ticker>> GetDerivativeTickers(List<string> exchangeSymbols, string productType)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/api/v2/mix/market/tickers";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("productType", productType);
            if (exchangeSymbols.Count > 0)
            {
                qp.Parameters.Add("symbols", SWSerializer.Serialize(exchangeSymbols));
            }
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });
            QueryResponseBase<Bitget_Query_Response_Base<List<Bitget_Ticker>>> x = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Ticker>>>(qp);
            return x.Result.Data;
        }

        /// <summary>
        /// Takes the first ticker of the response (First throws on an empty list) and stamps its
        /// instrument kind from productType, which GetInstrumentType matches exactly against the
        /// upper-case names such as "USDT-FUTURES", throwing for anything else.
        /// </summary>
        public async Task<Bitget_Ticker?> GetDerivativeTicker(string symbolExchange, string productType)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/api/v2/mix/market/ticker";
            qp.Parameters.Add("productType", productType);
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });
            QueryResponseBase<Bitget_Query_Response_Base<List<Bitget_Ticker>>> x = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Ticker>>>(qp);
            Bitget_Ticker output = x.Result.Data.First();
            output.InstrumentType = GetInstrumentType(productType);
            return output;
        }

        /// <summary>
        /// Asks for the single most recent fill; with no fills it returns a blank Bitget_Trade
        /// instead of null, and no symbol is set on the result.
        /// </summary>
        public async Task<Bitget_Trade> GetDerivativeLatestTrade(string symbolExchange, string productType)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/api/v2/mix/market/fills";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("limit", "1");
            qp.Parameters.Add("productType", productType);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = true, Weight = 1 });
            QueryResponseBase<Bitget_Query_Response_Base<List<Bitget_Trade>>> x = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Trade>>>(qp);
            return x.Result.Data.FirstOrDefault() ?? new Bitget_Trade();
        }

        /// <summary>
        /// Fetches all spot symbols and upserts each into SpotInstruments by its Symbol.
        /// </summary>
        private async Task GetSpotInstrumentsAsync()
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/api/v2/spot/public/symbols";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = true, Weight = 1 });
            QueryResponseBase<Bitget_Query_Response_Base<List<Bitget_Spot_Symbol>>> x = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Spot_Symbol>>>(qp);

            foreach (Bitget_Spot_Symbol symbol in x.Result.Data)
            {
                SpotInstruments[symbol.Symbol] = symbol;
            }
        }

        /// <summary>
        /// Spot history goes through the single-loop pager with no product type and no 90-day
        /// windowing.
        /// </summary>
        public async Task<List<List<string>>> GetSpotHistoricalCandles(string symbolExchange, string granularity, DateTime startDateTimeUtc, DateTime endDateTimeUtc)
        {
            return await GetHistoricalCandles("/api/v2/spot/market/history-candles", symbolExchange, granularity, startDateTimeUtc, endDateTimeUtc);
        }

        /// <summary>
        /// Same batch pattern as the futures call but without a product type; an empty list leaves
        /// the symbols parameter out.
        /// </summary>
        public async Task<List<Bitget_Ticker>> GetSpotTickers(List<string> exchangeSymbols)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/api/v2/spot/market/tickers";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            if (exchangeSymbols.Count > 0)
            {
                qp.Parameters.Add("symbols", SWSerializer.Serialize(exchangeSymbols));
            }
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = true, Weight = 1 });
            QueryResponseBase<Bitget_Query_Response_Base<List<Bitget_Ticker>>> x = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Ticker>>>(qp);
            return x.Result.Data;
        }

        /// <summary>
        /// Narrows the tickers endpoint to one symbol, takes the first row (First throws if none)
        /// and merges it into the spot ticker cache before returning it, so a REST read also
        /// refreshes what that cache holds.
        /// </summary>
        public async Task<Bitget_Ticker?> GetSpotTicker(string symbolExchange)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/api/v2/spot/market/tickers";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = true, Weight = 1 });
            QueryResponseBase<Bitget_Query_Response_Base<List<Bitget_Ticker>>> x = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Ticker>>>(qp);
            Bitget_Ticker output = x.Result.Data.First();
            UpdateSpotTicker(output);
            return output;
        }

        /// <summary>
        /// Returns a blank trade when there are no fills; otherwise the row is stamped with the
        /// requested symbol so it matches the Symbol the socket handler sets on streamed trades.
        /// </summary>
        public async Task<Bitget_Trade> GetSpotLatestTrade(string symbolExchange)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/api/v2/spot/market/fills";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("limit", "1");
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = true, Weight = 1 });
            QueryResponseBase<Bitget_Query_Response_Base<List<Bitget_Trade>>> x = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Trade>>>(qp);
            Bitget_Trade? result = x.Result.Data.FirstOrDefault();
            if (result == null) return new Bitget_Trade();
            result.Symbol = symbolExchange;

            return result;
        }

        /// <summary>
        /// Reads the exchange clock from the public time endpoint and returns the Data payload
        /// unchanged.
        /// </summary>
        public async Task<Bitget_Server_Time> GetServerTime()
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = "/api/v2/public/time";
            qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = true, Weight = 1 });
            QueryResponseBase<Bitget_Query_Response_Base<Bitget_Server_Time>> x = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Server_Time>>(qp);
            return x.Result.Data;
        }

        /// <summary>
        /// Splits the range into windows of at most 90 days, oldest first, and pages each window
        /// backwards from its end with startTime fixed at the window start, 200 candles per page.
        /// Rows shorter than six fields are ignored; kept candles are unique per timestamp, inside
        /// the overall range, and sorted ascending. Example: a 200-day request yields windows of
        /// days 0 to 90, 90 to 180 and 180 to 200, the last end clamped to endDateTimeUtc.
        /// </summary>
        private async Task<List<List<string>>> GetDerivativeHistoricalCandles(string endpoint, string symbolExchange, string productType, string granularity, DateTime startDateTimeUtc, DateTime endDateTimeUtc)
        {
            if (endDateTimeUtc <= startDateTimeUtc) return new List<List<string>>();

            TimeSpan maxWindow = TimeSpan.FromDays(90);
            long requestedStartTimestamp = startDateTimeUtc.MillisecondsFromDateTimeUTC();
            long requestedEndTimestamp = endDateTimeUtc.MillisecondsFromDateTimeUTC();
            DateTime windowStart = startDateTimeUtc;
            List<List<string>> klines = new List<List<string>>();
            // Shared across all windows: a candle on a window boundary or at a page boundary can
            // arrive twice, and this set keeps only its first copy.
            HashSet<long> seenTimestamps = new HashSet<long>();
            int windowIndex = 0;

            // Walks one window from its end toward its start; each next request ends at the oldest
            // timestamp of the previous page. It stops on an empty page, a page without any usable
            // candle, a step that does not go back, a page under 200 rows, or after 10000 pages.
            async Task FetchWindowAsync(long windowStartTimestamp, long windowEndTimestamp)
            {
                long queryEndTimestamp = windowEndTimestamp;
                int iterations = 0;
                while (iterations < 10000 && queryEndTimestamp >= windowStartTimestamp)
                {
                    QueryParameters qp = new QueryParameters();
                    qp.EndPoint = endpoint;
                    qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
                    qp.Parameters.Add("symbol", symbolExchange);
                    qp.Parameters.Add("productType", productType);
                    qp.Parameters.Add("granularity", granularity);
                    qp.Parameters.Add("startTime", windowStartTimestamp);
                    qp.Parameters.Add("endTime", queryEndTimestamp);
                    qp.Parameters.Add("limit", 200);
                    qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = true, Weight = 1 });
                    List<List<string>>? data = (await Requestor.Query<Bitget_Query_Response_Base<List<List<string>>>>(qp)).Result.Data ?? new List<List<string>>();
                    if (data.Count == 0) break;

                    // Starts at long.MaxValue so a page with no six-field candle leaves it
                    // untouched and is caught below.
                    long oldestTimestampInPage = long.MaxValue;

                    foreach (List<string> candle in data)
                    {
                        if (candle.Count < 6) continue;
                        // Column 0 holds the candle's open time in epoch milliseconds; it drives
                        // filtering, paging and the final sort.
                        long candleTimestamp = candle[0].ParseInto<long>();
                        if (candleTimestamp < oldestTimestampInPage) oldestTimestampInPage = candleTimestamp;

                        // Filters against the overall requested bounds, not the window's, so
                        // windows only shape the queries.
                        if (candleTimestamp < requestedStartTimestamp || candleTimestamp > requestedEndTimestamp) continue;
                        if (!seenTimestamps.Add(candleTimestamp)) continue;

                        klines.Add(candle);
                    }

                    // Stops here, because a page of only malformed rows gives no timestamp to page
                    // back from.
                    if (oldestTimestampInPage == long.MaxValue) break;

                    long nextQueryEndTimestamp = oldestTimestampInPage;
                    // If the oldest candle is not older than the current end, the next request
                    // would repeat this page, so the window ends.
                    if (nextQueryEndTimestamp >= queryEndTimestamp) break;

                    queryEndTimestamp = nextQueryEndTimestamp;
                    // A page shorter than the 200 limit is taken to mean nothing older remains in
                    // this window.
                    if (data.Count < 200) break;
                    iterations++;
                }
            }

            // Windows advance by up to 90 days until windowStart reaches the end, capped at 10000
            // windows; a 30-day request makes one window clamped to its end.
            while (windowIndex < 10000 && windowStart < endDateTimeUtc)
            {
                DateTime windowEnd = windowStart.Add(maxWindow);
                if (windowEnd > endDateTimeUtc) windowEnd = endDateTimeUtc;
                long windowStartTimestamp = windowStart.MillisecondsFromDateTimeUTC();
                long windowEndTimestamp = windowEnd.MillisecondsFromDateTimeUTC();

                await FetchWindowAsync(windowStartTimestamp, windowEndTimestamp);

                // Guards against a zero-length window, which would keep windowStart from
                // advancing.
                if (windowEnd <= windowStart) break;
                windowStart = windowEnd;
                windowIndex++;
            }

            // Pages were gathered newest-first within each window, so the list is sorted ascending
            // by parsed timestamp before it is returned.
            klines.Sort((a, b) => a[0].ParseInto<long>().CompareTo(b[0].ParseInto<long>()));
            return klines;
        }

        /// <summary>
        /// Single backward pager: sends only endTime, moves it to the oldest candle of each page
        /// and keeps rows within start and end inclusive. It stops on an empty page, no usable
        /// candle, no backward step, a page under 200 rows, once endTime falls before start, or
        /// after 1000 pages. Example: start 1000, end 9000, first page oldest 5000, so the next
        /// request ends at 5000 and a repeated 5000 candle is dropped by seenTimestamps.
        /// </summary>
        private async Task<List<List<string>>> GetHistoricalCandles(string endpoint, string symbolExchange, string granularity, DateTime startDateTimeUtc, DateTime endDateTimeUtc, string? productType = null)
        {
            if (endDateTimeUtc <= startDateTimeUtc) return new List<List<string>>();
            long startTimestamp = startDateTimeUtc.MillisecondsFromDateTimeUTC();
            long endTimestamp = endDateTimeUtc.MillisecondsFromDateTimeUTC();
            // The moving cursor for requests; it starts equal to endTimestamp, which stays fixed
            // for filtering.
            long queryEndTimestamp = endDateTimeUtc.MillisecondsFromDateTimeUTC();
            List<List<string>> klines = new List<List<string>>();
            HashSet<long> seenTimestamps = new HashSet<long>();

            int iterations = 0;
            while (iterations < 1000 && queryEndTimestamp >= startTimestamp)
            {
                QueryParameters qp = new QueryParameters();
                qp.EndPoint = endpoint;
                qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
                qp.Parameters.Add("symbol", symbolExchange);
                qp.Parameters.Add("granularity", granularity);
                qp.Parameters.Add("endTime", queryEndTimestamp);
                qp.Parameters.Add("limit", 200);
                // productType is added only when given; the spot caller passes none.
                if (!string.IsNullOrEmpty(productType)) qp.Parameters.Add("productType", productType);
                qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = true, Weight = 1 });
                List<List<string>>? data = (await Requestor.Query<Bitget_Query_Response_Base<List<List<string>>>>(qp)).Result.Data ?? new List<List<string>>();
                if (data.Count == 0) break;

                long oldestTimestampInPage = long.MaxValue;

                foreach (List<string> candle in data)
                {
                    if (candle.Count < 6) continue;
                    long candleTimestamp = candle[0].ParseInto<long>();
                    if (candleTimestamp < oldestTimestampInPage) oldestTimestampInPage = candleTimestamp;

                    if (candleTimestamp < startTimestamp || candleTimestamp > endTimestamp) continue;
                    if (!seenTimestamps.Add(candleTimestamp)) continue;

                    klines.Add(candle);
                }

                // No candle parsed meaningfully — bail to avoid infinite loop.
                if (oldestTimestampInPage == long.MaxValue) break;

                long nextQueryEndTimestamp = oldestTimestampInPage;
                if (nextQueryEndTimestamp >= queryEndTimestamp) break;

                queryEndTimestamp = nextQueryEndTimestamp;
                // A page shorter than the 200 limit is taken to mean the history before this
                // cursor is exhausted.
                if (data.Count < 200) break;
                iterations++;
            }

            // Rows were collected newest-first, so they are sorted ascending by their parsed open
            // time.
            klines.Sort((a, b) => a[0].ParseInto<long>().CompareTo(b[0].ParseInto<long>()));
            return klines;
        }




        /// <summary>
        /// Spot tickers pass GetSpotTickerInfo as the snapshot source and _spotTickers as the data
        /// cache to the spot subscribe overload.
        /// </summary>
        public async Task SubscribeToSpotTickerStream(SWSubscribeType subscribeType, string symbolExchange, Func<Bitget_Ticker, Task> callBack)
        {
            await SubscribeToMarketDataTopic<Bitget_Ticker>(_spotTickerSubscribers, subscribeType, symbolExchange, callBack, _bitgetSpotBosSocket.SubscribeToTickers, GetSpotTickerInfo, _spotTickers);
        }

        /// <summary>
        /// Spot order books pass neither a snapshot source nor a cache.
        /// </summary>
        public async Task SubscribeToSpotOrderBook(SWSubscribeType subscribeType, string symbolExchange, Func<Bitget_OrderBook_Message, Task> callBack)
        {
            await SubscribeToMarketDataTopic<Bitget_OrderBook_Message>(_spotOrderBookSubscribers, subscribeType, symbolExchange, callBack, _bitgetSpotBosSocket.SubscribeToOrderBook);
        }

        /// <summary>
        /// Spot trades pass GetSpotLatestTrade as the snapshot source and no cache.
        /// </summary>
        public async Task SubscribeToSpotTrades(SWSubscribeType subscribeType, string symbolExchange, Func<Bitget_Trade, Task> callBack)
        {
            await SubscribeToMarketDataTopic<Bitget_Trade>(_spotTradeSubscribers, subscribeType, symbolExchange, callBack, _bitgetSpotBosSocket.SubscribeToTradeFeed, GetSpotLatestTrade);
        }

        /// <summary>
        /// Candle subscriptions are keyed by symbol plus interval in the spot candle map and go
        /// through the candle helper.
        /// </summary>
        public async Task SubscribeToSpotCandles(SWSubscribeType subscribeType, ExchangeCandleSubscription exchangeCandleSubscription, Func<Bitget_WebSocket_Response_With_Data<List<List<string>>>, Task> callBack)
        {
            await SubscribeToMarketCandles<Bitget_WebSocket_Response_With_Data<List<List<string>>>>(_spotCandleSubscribers, subscribeType, exchangeCandleSubscription, callBack, _bitgetSpotBosSocket.SubscribeToCandles);
        }

        /// <summary>
        /// Order books for all three futures product types share _derivativeOrderBookSubscribers;
        /// the product type string goes only to the socket subscription.
        /// </summary>
        public async Task SubscribeToUSDTFuturesOrderBook(SWSubscribeType subscribeType, string symbolExchange, Func<Bitget_OrderBook_Message, Task> callBack)
        {
            await SubscribeToMarketDataTopic<Bitget_OrderBook_Message>(_derivativeOrderBookSubscribers, subscribeType, symbolExchange, "USDT-FUTURES", callBack, _bitgetDerivativeBosSocket.SubscribeToOrderBook);
        }

        public async Task SubscribeToUSDTFuturesTickerStream(SWSubscribeType subscribeType, string symbolExchange, Func<Bitget_Ticker, Task> callBack)
        {
            await SubscribeToMarketDataTopic<Bitget_Ticker>(_derivativeTickerSubscribers, subscribeType, symbolExchange, "USDT-FUTURES", callBack, _bitgetDerivativeBosSocket.SubscribeToTickers);
        }

        public async Task SubscribeToUSDTFuturesTrades(SWSubscribeType subscribeType, string symbolExchange, Func<Bitget_Trade, Task> callBack)
        {
            await SubscribeToMarketDataTopic<Bitget_Trade>(_derivativeTradeSubscribers, subscribeType, symbolExchange, "USDT-FUTURES", callBack, _bitgetDerivativeBosSocket.SubscribeToTradeFeed);
        }

        /// <summary>
        /// The lambda binds "USDT-FUTURES" into the four-argument socket call so it fits the
        /// three-argument delegate the candle helper expects; each product type keeps its own
        /// candle map.
        /// </summary>
        public async Task SubscribeToUSDTFuturesCandles(SWSubscribeType subscribeType, ExchangeCandleSubscription exchangeCandleSubscription, Func<Bitget_WebSocket_Response_With_Data<List<List<string>>>, Task> callBack)
        {
            await SubscribeToMarketCandles<Bitget_WebSocket_Response_With_Data<List<List<string>>>>(_usdtFuturesCandleSubscribers, subscribeType, exchangeCandleSubscription, callBack, (st, symbol, interval) => _bitgetDerivativeBosSocket.SubscribeToCandles(st, symbol, "USDT-FUTURES", interval));
        }

        public async Task SubscribeToUSDCFuturesOrderBook(SWSubscribeType subscribeType, string symbolExchange, Func<Bitget_OrderBook_Message, Task> callBack)
        {
            await SubscribeToMarketDataTopic<Bitget_OrderBook_Message>(_derivativeOrderBookSubscribers, subscribeType, symbolExchange, "USDC-FUTURES", callBack, _bitgetDerivativeBosSocket.SubscribeToOrderBook);
        }

        public async Task SubscribeToUSDCFuturesTickerStream(SWSubscribeType subscribeType, string symbolExchange, Func<Bitget_Ticker, Task> callBack)
        {
            await SubscribeToMarketDataTopic<Bitget_Ticker>(_derivativeTickerSubscribers, subscribeType, symbolExchange, "USDC-FUTURES", callBack, _bitgetDerivativeBosSocket.SubscribeToTickers);
        }

        public async Task SubscribeToUSDCFuturesTrades(SWSubscribeType subscribeType, string symbolExchange, Func<Bitget_Trade, Task> callBack)
        {
            await SubscribeToMarketDataTopic<Bitget_Trade>(_derivativeTradeSubscribers, subscribeType, symbolExchange, "USDC-FUTURES", callBack, _bitgetDerivativeBosSocket.SubscribeToTradeFeed);
        }

        /// <summary>
        /// Same binding as the USDT candle call, with "USDC-FUTURES" and the USDC candle map.
        /// </summary>
        public async Task SubscribeToUSDCFuturesCandles(SWSubscribeType subscribeType, ExchangeCandleSubscription exchangeCandleSubscription, Func<Bitget_WebSocket_Response_With_Data<List<List<string>>>, Task> callBack)
        {
            await SubscribeToMarketCandles<Bitget_WebSocket_Response_With_Data<List<List<string>>>>(_usdcFuturesCandleSubscribers, subscribeType, exchangeCandleSubscription, callBack, (st, symbol, interval) => _bitgetDerivativeBosSocket.SubscribeToCandles(st, symbol, "USDC-FUTURES", interval));
        }

        /// <summary>
        /// The coin-margined methods follow the USDT pattern with "COIN-FUTURES" as the product
        /// type.
        /// </summary>
        public async Task SubscribeToCoinFuturesOrderBook(SWSubscribeType subscribeType, string symbolExchange, Func<Bitget_OrderBook_Message, Task> callBack)
        {
            await SubscribeToMarketDataTopic<Bitget_OrderBook_Message>(_derivativeOrderBookSubscribers, subscribeType, symbolExchange, "COIN-FUTURES", callBack, _bitgetDerivativeBosSocket.SubscribeToOrderBook);
        }

        public async Task SubscribeToCoinFuturesTickerStream(SWSubscribeType subscribeType, string symbolExchange, Func<Bitget_Ticker, Task> callBack)
        {
            await SubscribeToMarketDataTopic<Bitget_Ticker>(_derivativeTickerSubscribers, subscribeType, symbolExchange, "COIN-FUTURES", callBack, _bitgetDerivativeBosSocket.SubscribeToTickers);
        }

        public async Task SubscribeToCoinFuturesTrades(SWSubscribeType subscribeType, string symbolExchange, Func<Bitget_Trade, Task> callBack)
        {
            await SubscribeToMarketDataTopic<Bitget_Trade>(_derivativeTradeSubscribers, subscribeType, symbolExchange, "COIN-FUTURES", callBack, _bitgetDerivativeBosSocket.SubscribeToTradeFeed);
        }

        public async Task SubscribeToCoinFuturesCandles(SWSubscribeType subscribeType, ExchangeCandleSubscription exchangeCandleSubscription, Func<Bitget_WebSocket_Response_With_Data<List<List<string>>>, Task> callBack)
        {
            await SubscribeToMarketCandles<Bitget_WebSocket_Response_With_Data<List<List<string>>>>(_coinFuturesCandleSubscribers, subscribeType, exchangeCandleSubscription, callBack, (st, symbol, interval) => _bitgetDerivativeBosSocket.SubscribeToCandles(st, symbol, "COIN-FUTURES", interval));
        }

        /// <summary>
        /// Forces a fresh order book by unsubscribing and resubscribing the socket channel
        /// directly; the subscriber callbacks are left in place, so they stay registered for the
        /// renewed stream.
        /// </summary>
        public async Task RefreshSpotFullOrderBook(string symbolExchange)
        {
            await _bitgetSpotBosSocket.SubscribeToOrderBook(SWSubscribeType.UnSubscribe, symbolExchange);
            await Logger.Warn($"Refreshing Bitget SpotFullOrderBook for symbolExchange {symbolExchange}");
            await _bitgetSpotBosSocket.SubscribeToOrderBook(SWSubscribeType.Subscribe, symbolExchange);
        }

        /// <summary>
        /// Same refresh for futures; instrumentType takes the same product type strings the
        /// subscribe methods pass, such as "USDT-FUTURES".
        /// </summary>
        public async Task RefreshFuturesFullOrderBook(string symbolExchange, string instrumentType)
        {
            await _bitgetDerivativeBosSocket.SubscribeToOrderBook(SWSubscribeType.UnSubscribe, symbolExchange , instrumentType);
            await Logger.Warn($"Refreshing Bitget USDTFuturesFullOrderBook for symbolExchange {symbolExchange}");
            await _bitgetDerivativeBosSocket.SubscribeToOrderBook(SWSubscribeType.Subscribe, symbolExchange, instrumentType);
        }

        /// <summary>
        /// Thin adapter used as the spot ticker snapshot source; going through GetSpotTicker it
        /// also updates the spot ticker cache.
        /// </summary>
        public async Task<Bitget_Ticker?> GetSpotTickerInfo(string symbolExchange)
        {
            return await GetSpotTicker(symbolExchange);
        }

        /// <summary>
        /// Dispatches one spot socket message by channel name, returning at once after Dispose.
        /// Each item's callbacks are awaited through NotifyChanged before the next item is handled.
        /// </summary>
        private async Task SpotSocketMessageHandler(string channel, string message, string instType)
        {
            if (_disposed) return;
            switch (channel)
            {
                case "ticker":
                    {
                        Bitget_WebSocket_Response_With_Data<List<Bitget_Ticker>?> tickers = _bitgetSpotBosSocket.DeserializeObject<Bitget_WebSocket_Response_With_Data<List<Bitget_Ticker>?>>(message, "SpotSocketMessageHandler")!;
                        if (tickers.Data == null) return;
                        foreach (Bitget_Ticker ticker in tickers.Data)
                        {
                            // Cache first, then notify: subscribers get the pushed ticker object
                            // itself, while the cache keeps its original instance updated in
                            // place.
                            UpdateSpotTicker(ticker);
                            if (_spotTickerSubscribers.TryGetValue(ticker.Symbol, out ConcurrentHashSet<Func<Bitget_Ticker, Task>>? callBacks))
                            {
                                // ToList copies the callback set so subscribes or unsubscribes
                                // during notification do not change this pass.
                                await NotifyChanged(callBacks.ToList(), ticker);
                            }
                        }
                    }
                    break;
                case "books":
                    {
                        Bitget_WebSocket_Response_With_Data<List<Bitget_OrderBook_Message>?> books = _bitgetSpotBosSocket.DeserializeObject<Bitget_WebSocket_Response_With_Data<List<Bitget_OrderBook_Message>?>>(message, "SpotSocketMessageHandler")!;
                        if (books.Data == null) return;
                        foreach (Bitget_OrderBook_Message orderBook in books.Data)
                        {
                            // Order book rows get the action and the argument's instId copied from
                            // the envelope, so each row passed to subscribers carries both.
                            orderBook.Action = books.Action;
                            orderBook.Symbol = books.Argument!.InstrumentId;
                            if (_spotOrderBookSubscribers.TryGetValue(orderBook.Symbol, out ConcurrentHashSet<Func<Bitget_OrderBook_Message, Task>>? callBacks))
                            {
                                await NotifyChanged(callBacks.ToList(), orderBook);
                            }
                        }
                    }
                    break;
                case "trade":
                    {
                        Bitget_WebSocket_Response_With_Data<List<Bitget_Trade>?> trades = _bitgetSpotBosSocket.DeserializeObject<Bitget_WebSocket_Response_With_Data<List<Bitget_Trade>?>>(message, "SpotSocketMessageHandler")!;
                        if (trades.Data == null) return;
                        if (trades.Data.Count == 0) return;
                        // Only the first trade of the batch is stamped and delivered; other
                        // entries in Data are not dispatched. GetInstrumentType throws unless
                        // instType is an exact known value such as "SPOT".
                        trades.Data[0].InstrumentType = GetInstrumentType(instType);
                        trades.Data[0].Symbol = trades.Argument!.InstrumentId;

                        if (_spotTradeSubscribers.TryGetValue(trades.Data[0].Symbol, out ConcurrentHashSet<Func<Bitget_Trade, Task>>? callBacks))
                        {
                            await NotifyChanged(callBacks.ToList(), trades.Data[0]);
                        }
                    }
                    break;
                default:
                    // Candle channels are "candle" plus the interval, so they are matched by
                    // prefix, ignoring case; any other unknown channel is ignored.
                    if(channel.StartsWith("candle", StringComparison.OrdinalIgnoreCase))
                        await ProcessCandleMessage(_spotCandleSubscribers, message, channel);
                    break;
            }
        }

        /// <summary>
        /// Follows the spot handler, but stamps every ticker and order book row with the instrument
        /// kind from instType, so an unknown instType throws, and routes candles by product type.
        /// </summary>
        private async Task DerivativeSocketMessageHandler(string channel, string message, string instType)
        {
            if (_disposed) return;
            switch (channel)
            {
                case "ticker":
                    {
                        Bitget_WebSocket_Response_With_Data<List<Bitget_Ticker>?> tickers = _bitgetDerivativeBosSocket.DeserializeObject<Bitget_WebSocket_Response_With_Data<List<Bitget_Ticker>?>>(message, "DerivativeSocketMessageHandler")!;
                        if (tickers.Data == null) return;
                        foreach (Bitget_Ticker ticker in tickers.Data)
                        {
                            ticker.InstrumentType = GetInstrumentType(instType);
                            UpdateDerivativeTicker(ticker);

                            // The map is keyed by symbol alone; the stamped InstrumentType is what
                            // tells a subscriber which product type the ticker came from.
                            if (_derivativeTickerSubscribers.TryGetValue(ticker.Symbol, out ConcurrentHashSet<Func<Bitget_Ticker, Task>>? callBacks))
                            {
                                await NotifyChanged(callBacks.ToList(), ticker);
                            }
                        }
                    }
                    break;
                case "books":
                    {
                        Bitget_WebSocket_Response_With_Data<List<Bitget_OrderBook_Message>?> books = _bitgetDerivativeBosSocket.DeserializeObject<Bitget_WebSocket_Response_With_Data<List<Bitget_OrderBook_Message>?>>(message, "DerivativeSocketMessageHandler")!;
                        if (books.Data == null) return;
                        foreach (Bitget_OrderBook_Message orderBook in books.Data)
                        {
                            orderBook.InstrumentType = GetInstrumentType(instType);
                            orderBook.Action = books.Action;
                            orderBook.Symbol = books.Argument!.InstrumentId;
                            if (_derivativeOrderBookSubscribers.TryGetValue(orderBook.Symbol, out ConcurrentHashSet<Func<Bitget_OrderBook_Message, Task>>? callBacks))
                            {
                                await NotifyChanged(callBacks.ToList(), orderBook);
                            }
                        }
                    }
                    break;
                case "trade":
                    {
                        Bitget_WebSocket_Response_With_Data<List<Bitget_Trade>?> trades = _bitgetDerivativeBosSocket.DeserializeObject<Bitget_WebSocket_Response_With_Data<List<Bitget_Trade>?>>(message, "DerivativeSocketMessageHandler")!;
                        if (trades.Data == null) return;
                        if (trades.Data.Count == 0) return;
                        trades.Data[0].InstrumentType = GetInstrumentType(instType);
                        trades.Data[0].Symbol = trades.Argument!.InstrumentId;

                        if (_derivativeTradeSubscribers.TryGetValue(trades.Data[0].Symbol, out ConcurrentHashSet<Func<Bitget_Trade, Task>>? callBacks))
                        {
                            await NotifyChanged(callBacks.ToList(), trades.Data[0]);
                        }
                    }
                    break;
                default:
                    if (channel.StartsWith("candle", StringComparison.OrdinalIgnoreCase))
                    {
                        // instType picks the product type's candle map; any other value leaves it
                        // null and the message is dropped.
                        var subscriberDictionary = instType switch
                        {
                            "USDT-FUTURES" => _usdtFuturesCandleSubscribers,
                            "USDC-FUTURES" => _usdcFuturesCandleSubscribers,
                            "COIN-FUTURES" => _coinFuturesCandleSubscribers,
                            _ => null
                        };
                        if (subscriberDictionary != null)
                            await ProcessCandleMessage(subscriberDictionary, message, channel);
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the subscription key from the message's instId and the interval part of the
        /// channel name, then passes the whole message to that key's callbacks. A missing argument,
        /// empty data or blank instId ends it without notifying anyone.
        /// </summary>
        private async Task ProcessCandleMessage(SWConcDictionary<ExchangeCandleSubscription, ConcurrentHashSet<Func<Bitget_WebSocket_Response_With_Data<List<List<string>>>, Task>>> subscriberDictionary, string message, string channel)
        {
            var candlesMessage = _bitgetSpotBosSocket.DeserializeObject<Bitget_WebSocket_Response_With_Data<List<List<string>>>>(message, "ProcessCandleMessage")!;
            if (candlesMessage.Argument == null || candlesMessage.Data == null || candlesMessage.Data.Count == 0) return;

            if (string.IsNullOrEmpty(candlesMessage.Argument.InstrumentId) ||
                string.IsNullOrEmpty(channel) ||
                !channel.StartsWith("candle", StringComparison.OrdinalIgnoreCase))
                return;

            string granularity = channel.Substring("candle".Length); // e.g. candle1m -> 1m
            // The lookup succeeds only when this freshly built key compares equal to the one
            // stored at subscribe time: instId BTCUSDT on channel candle5m matches a subscription
            // for BTCUSDT with interval 5m.
            ExchangeCandleSubscription exchangeCandleSubscription = new() { SymbolExchange = candlesMessage.Argument.InstrumentId, ExchangeSpecificInterval = granularity };

            if (subscriberDictionary.TryGetValue(exchangeCandleSubscription, out var callBacks))
            {
                await NotifyChanged(callBacks.ToList(), candlesMessage);
            }
        }

        /// <summary>
        /// The first ticker per symbol is stored by reference and later ones are merged into it; if
        /// another thread adds the symbol between the check and TryAdd, this ticker is neither
        /// stored nor merged.
        /// </summary>
        private void UpdateSpotTicker(Bitget_Ticker newTicker)
        {
            if (!_spotTickers.TryGetValue(newTicker.Symbol, out Bitget_Ticker? currentTicker))
            {
                _spotTickers.TryAdd(newTicker.Symbol, newTicker);
                return;
            }
            currentTicker.Update(newTicker);
        }

        /// <summary>
        /// Same merge rule for futures; keyed by symbol only, so one symbol's product types share a
        /// single cache entry.
        /// </summary>
        private void UpdateDerivativeTicker(Bitget_Ticker newTicker)
        {
            if (!_derivativeTickers.TryGetValue(newTicker.Symbol, out Bitget_Ticker? currentTicker))
            {
                _derivativeTickers.TryAdd(newTicker.Symbol, newTicker);
                return;
            }
            currentTicker.Update(newTicker);
        }
        /// <summary>
        /// Counts callbacks per symbol: only the subscribe that creates the key fetches the
        /// optional snapshot and subscribes the socket, and only the unsubscribe that empties the
        /// set unsubscribes it and drops cached data. Example: A subscribes, so the key is created
        /// and the socket subscribed; B subscribes and gets cached data if any; A leaves with B
        /// still in the set; B leaves, so the key goes and the socket unsubscribes.
        /// </summary>
        public async Task SubscribeToMarketDataTopic<T>(
            SWConcDictionary<string, ConcurrentHashSet<Func<T, Task>>> subscriberDictionary,
            MITEVEX.Models.EngineModels.SWSubscribeType subscribeType,
            string symbolExchange,
            string instrumentType,
            Func<T, Task> callBack,
            Func<MITEVEX.Models.EngineModels.SWSubscribeType, string, string, Task> websocketSubscriptionMethod,
            Func<string, Task<T?>>? restSnapshotMethod = null,
            SWConcDictionary<string, T>? dataDictionary = null)
        {
            if (subscribeType == MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe)
            {
                if (!subscriberDictionary.TryGetValue(symbolExchange, out var callBacks))
                {
                    callBacks = new ConcurrentHashSet<Func<T, Task>> { callBack };
                    // Lost a race with another first subscriber: joins the winner's set and
                    // returns, leaving the snapshot and the socket call to the winner.
                    if (!subscriberDictionary.TryAdd(symbolExchange, callBacks))
                    {
                        subscriberDictionary.TryGetValue(symbolExchange, out callBacks);
                        callBacks?.Add(callBack);
                        return;
                    }

                    // The snapshot goes to every callback in the new set before the socket
                    // subscription is made; a failing fetch is only logged, and the socket
                    // subscription still goes ahead. A null snapshot is passed on as is.
                    if (restSnapshotMethod != null)
                    {
                        try
                        {
                            var snapshot = await restSnapshotMethod(symbolExchange);
                            await NotifyChanged(callBacks.ToList(), snapshot!);
                        }
                        catch (Exception ex)
                        {
                            await Logger.Error(ex, "SubscribeToMarketDataTopic");
                        }
                    }

                    if (websocketSubscriptionMethod != null)
                    {
                        await websocketSubscriptionMethod(subscribeType, symbolExchange, instrumentType);
                    }
                }
                else
                {
                    // The set ignores duplicates, so a callback subscribed twice is held once and
                    // one unsubscribe removes it.
                    if (!callBacks.Contains(callBack))
                    {
                        callBacks.Add(callBack);
                    }
                    // Replays the cached value to the whole set, not just the newcomer, so
                    // existing callbacks receive it again.
                    if (dataDictionary != null && dataDictionary.TryGetValue(symbolExchange, out var data))
                    {
                        await NotifyChanged(callBacks.ToList(), data);
                    }
                }
            }
            else
            {
                // Unsubscribing a symbol that has no set is a no-op.
                if (!subscriberDictionary.TryGetValue(symbolExchange, out var callBacks))
                {
                    return;
                }

                // A callback not in the set changes nothing, and the socket stays subscribed.
                if (callBacks.Contains(callBack))
                {
                    callBacks.TryRemove(callBack);
                    if (callBacks.Count == 0)
                    {
                        // The key goes before the socket call, so a subscribe arriving meanwhile
                        // creates a fresh key and subscribes the socket again.
                        subscriberDictionary.TryRemove(symbolExchange, out _);

                        if (websocketSubscriptionMethod != null)
                        {
                            await websocketSubscriptionMethod(subscribeType, symbolExchange, instrumentType);
                        }

                        if (dataDictionary != null)
                        {
                            // Cached data is dropped with the last subscriber so a later first
                            // subscriber is not handed a stale value.
                            dataDictionary.TryRemove(symbolExchange, out _);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Maps Bitget product type strings to the engine's instrument kind; the match is exact and
        /// case-sensitive, and any other string throws NotImplementedException.
        /// </summary>
        private ExchangeInstrumentKind GetInstrumentType(string instType)
        {
            switch (instType)
            {
                case "USDT-FUTURES":
                    return ExchangeInstrumentKind.USDTMarginedFuture;
                case "USDC-FUTURES":
                    return ExchangeInstrumentKind.USDCFuture;
                case "COIN-FUTURES":
                    return ExchangeInstrumentKind.CoinMarginedFuture;
                case "SPOT":
                    return ExchangeInstrumentKind.Spot;
                default:
                    throw new NotImplementedException($"Instrument type {instType} not implemented yet.");
            }
        }

        /// <summary>
        /// Sets _disposed first so socket handlers still running drop later messages, then nulls
        /// the timer so a tick already in flight does not re-arm it. Stability reports are unhooked
        /// before each socket is disposed, and the ticker, order book and trade subscriber maps are
        /// cleared before the base cleanup.
        /// </summary>
        public override void Dispose()
        {
            _disposed = true;
            _publicDataUpdateTimer?.Dispose();
            _publicDataUpdateTimer = null;

            if (_bitgetSpotBosSocket != null)
            {
                _bitgetSpotBosSocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
                _bitgetSpotBosSocket.Dispose();
            }
            if (_bitgetDerivativeBosSocket != null)
            {
                _bitgetDerivativeBosSocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
                _bitgetDerivativeBosSocket.Dispose();
            }

            _spotTickerSubscribers?.Clear();
            _derivativeTickerSubscribers?.Clear();
            _spotOrderBookSubscribers?.Clear();
            _derivativeOrderBookSubscribers?.Clear();
            _spotTradeSubscribers?.Clear();
            _derivativeTradeSubscribers?.Clear();

            base.Dispose();
        }

    }
}
