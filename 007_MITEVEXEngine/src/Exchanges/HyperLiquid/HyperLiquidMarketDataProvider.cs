/*
 * Supplies exchange market data in two ways: REST queries to the "/info" endpoint, each booked
 * against the requestor's shared rate-limit topic with a weight, and websocket channels whose
 * messages go to per-key callback sets. Init must run first and in order: it initialises the
 * requestor, arms a one-shot refresh timer, loads the dex list, builds and connects the socket
 * with that list, then loads symbols and raises the instrument and currency events. Loading
 * symbols fills the shared lookup maps (asset IDs, spot name mappings, mark prices, margin
 * tables), and the timer reloads them about once a minute while the exchange is online. A symbol
 * written as "dex:coin" makes requests carry a "dex" parameter.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.HyperLiquid
{
    public class HyperLiquidMarketDataProvider : MarketDataProviderBase
    {
        /// <summary>
        /// Created in Init only after Dexes is loaded, because the dex list is passed to its
        /// constructor; it stays null until then, which is why Dispose checks it.
        /// </summary>
        private HyperLiquidMarketDataWebSocket _hyperLiquidMarketDataSocket;
        /// <summary>
        /// Runs without a period; each tick schedules the next one in its finally block.
        /// </summary>
        private Timer _publicDataUpdateTimer;

        #region Topic Subscribers

        /// <summary>
        /// Keyed by the coin name exactly as it arrives in a socket message's Data.Coin. Each value
        /// is a set, so one delegate instance is held once per key. Every l2Book message for the
        /// coin reaches these callbacks.
        /// </summary>
        private SWConcDictionary<string, ConcurrentHashSet<Func<HyperLiquidOrderbookMessage, Task>>> _orderBookSubscribers = new SWConcDictionary<string, ConcurrentHashSet<Func<HyperLiquidOrderbookMessage, Task>>>();
        /// <summary>
        /// Gets the same l2Book channel as above, but the handler only passes on messages whose
        /// SignificantFigures value matches the expected one for the coin and price.
        /// </summary>
        private SWConcDictionary<string, ConcurrentHashSet<Func<HyperLiquidOrderbookMessage, Task>>> _minOrderbookSubscribers = new SWConcDictionary<string, ConcurrentHashSet<Func<HyperLiquidOrderbookMessage, Task>>>();
        private SWConcDictionary<string, ConcurrentHashSet<Func<List<HyperLiquidTrade>, Task>>> _tradeSubscribers = new SWConcDictionary<string, ConcurrentHashSet<Func<List<HyperLiquidTrade>, Task>>>();
        private SWConcDictionary<string, ConcurrentHashSet<Func<HyperLiquidAssetContextMessage, Task>>> _assetContextSubscribers = new SWConcDictionary<string, ConcurrentHashSet<Func<HyperLiquidAssetContextMessage, Task>>>();
        private SWConcDictionary<string, ConcurrentHashSet<Func<HyperLiquidBBO, Task>>> _bboSubscribers = new SWConcDictionary<string, ConcurrentHashSet<Func<HyperLiquidBBO, Task>>>();
        private SWConcDictionary<string, ConcurrentHashSet<Func<Dictionary<string, decimal?>, Task>>> _midPriceSubscribers = new SWConcDictionary<string, ConcurrentHashSet<Func<Dictionary<string, decimal?>, Task>>>();
        /// <summary>
        /// The handler builds a fresh ExchangeCandleSubscription from each message, so a lookup
        /// only succeeds if that type's equality compares the interval and symbol values.
        /// </summary>
        private SWConcDictionary<ExchangeCandleSubscription, ConcurrentHashSet<Func<HyperliquidCandleData, Task>>> _candleSubscribers = new SWConcDictionary<ExchangeCandleSubscription, ConcurrentHashSet<Func<HyperliquidCandleData, Task>>>();

        #endregion Topic Subscribers

        /// <summary>
        /// Latest trade per coin from the trades channel; it is passed to the shared subscribe
        /// helper alongside the trade subscribers.
        /// </summary>
        private SWConcDictionary<string, HyperLiquidTrade> _trades = new SWConcDictionary<string, HyperLiquidTrade>();
        public HyperLiquidSpotInstrumentResponse SpotInstruments { get; set; } = new HyperLiquidSpotInstrumentResponse();
        public SWConcDictionary<string, HyperLiquidPerpUniverse> PerpInstruments { get; set; } = new SWConcDictionary<string, HyperLiquidPerpUniverse>();
        /// <summary>
        /// Spot symbol in "BASE/QUOTE" form mapped to 10000 plus the universe index. It is a plain
        /// Dictionary, written during symbol refresh and read by GetSpotAssetIDFromSymbol.
        /// </summary>
        private Dictionary<string, int> _spotCoinToAsset = new Dictionary<string, int>();
        /// <summary>
        /// Perp coin name mapped to its position in its own dex's universe. The position restarts
        /// at 0 for each dex, so coins in different dexes can map to the same number.
        /// </summary>
        private Dictionary<string, int> _perpCoinToAsset = new Dictionary<string, int>();
        /// <summary>
        /// Replaced with a new dictionary on every GetAllMidPrices call, not updated in place.
        /// </summary>
        public Dictionary<string, decimal?> LastMidsFetched = new Dictionary<string, decimal?>();
        public SWConcDictionary<int, MarginTableDetails> MarginTables { get; set; } = new SWConcDictionary<int, MarginTableDetails>();
        /// <summary>
        /// Names are only added here, for perps flagged delisted, and this class never removes
        /// them.
        /// </summary>
        public ConcurrentHashSet<string> PerpInstrumentsThatAreNotTradeable { get; set; } = new ConcurrentHashSet<string>();
        /// <summary>
        /// Filled together with SpotUniverseToTokenMapping so that either name can be turned into
        /// the other.
        /// </summary>
        public SWConcDictionary<string, string> SpotTokensToUniverseMapping { get; set; } = new SWConcDictionary<string, string>();
        public SWConcDictionary<string, string> SpotUniverseToTokenMapping { get; set; } = new SWConcDictionary<string, string>();

        public HyperLiquidMarketDataProvider(HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(requestor, exchangeServicePackage, subWay, sWFunnel)
        {
        }

        public async override Task Init()
        {
            // The requestor must be ready before any query below, including PopulateDexes.
            await Requestor.Init(false);
            // The timer is created with no due time, so it stays idle until Change arms it.
            _publicDataUpdateTimer = new Timer(_publicDataUpdateTimer_Tick);
            // First refresh fires after 120000 ms with no period; later ticks are scheduled from
            // the tick itself.
            _publicDataUpdateTimer.Change(120_000, -1);
            // Must finish before the socket is built and before symbols load, because both read
            // Dexes.
            await PopulateDexes();
            _hyperLiquidMarketDataSocket = new HyperLiquidMarketDataWebSocket(Requestor.Key, Logger, "HyperLiquid Public BosSocket", "HyperLiquid Public BosSocket", SocketMessageHandler, _exchangeServicePackage, _sWFunnel,Dexes);
            await SetupSockets();
            // Loads perp and spot symbols and raises the update events once at start-up.
            await UpdateExchangeSymbols(invoke: true);
            // The stability handler is attached only after the first symbol load succeeds; if an
            // earlier step throws, it is never attached.
            _hyperLiquidMarketDataSocket.BosSocketStabilityReport += OnBosSocketStabilityReport;
        }
        /// <summary>
        /// Mark price per coin, written for both spot and perp coins on every symbol refresh; perp
        /// coins keep their "dex:" prefix if the exchange returns one.
        /// </summary>
        public SWConcDictionary<string, decimal> CoinToPriceMappingForStepSize { get; set; } = new();

        /// <summary>
        /// Contains all Dexes supported on HyperLiquid
        /// </summary>
        public List<HyperliquidDex> Dexes { get; set; }
        /// <summary>
        /// This is async void, so every exception is caught here; one that escaped would be raised
        /// on the thread pool instead of reaching a caller.
        /// </summary>
        private async void _publicDataUpdateTimer_Tick(object state)
        {
            try
            {
                // When the online monitor last saw the exchange as offline, the refresh is
                // skipped, but finally still reschedules the timer.
                if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
                {
                    return;
                }
                await UpdateExchangeSymbols(invoke: true);
            }
            catch (Exception ex)
            {
                try
                {
                    // Logging failures are swallowed too, so nothing leaves the async void method.
                    await Logger.LogErrorMessageOnce(ex.ToString(), "_publicDataUpdateTimer_Tick");
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // Reschedules one minute after every tick, whether it refreshed, skipped or
                // failed. The null check matters because Dispose sets the field to null.
                _publicDataUpdateTimer?.Change(TimeUtils.MS_IN_MINUTE, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Populates Dexes
        /// </summary>
        /// <returns></returns>
        private async Task PopulateDexes()
        {
            // Posts "perpDexs" with weight 20. Each dex gets its position in the response as
            // Index; null entries are skipped for that step but stay in the list.
            QueryParameters parameters = new QueryParameters();
            parameters.EndPoint = "/info";
            parameters.Method = MITEVEX.Models.EngineModels.HttpMethod.POST;
            parameters.Parameters.Add("type", "perpDexs");
            parameters.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Shared = true, Topic = Requestor.SyncContext.SharedRateLimitTopic, Weight = 20 });
            var queryResponse = await Requestor.Query<List<HyperliquidDex>>(parameters);
            for (int i = 0; i < queryResponse.Result.Count; i++)
            {
                var dex = queryResponse.Result[i];
                if (dex is null) continue;
                // Index is the position in the full response, so it stays correct after the
                // Take(10) below.
                dex.Index = i;
            }
            //Optimize for frontent
            this.Dexes = !MITEVEX.Engine.Settings.EngineStatics.ClientSide ? queryResponse.Result.ToList() : queryResponse.Result.Take(10).ToList();
        }
        private async Task SetupSockets()
        {
            // The socket must be initialised before Connect is called.
            await _hyperLiquidMarketDataSocket.Init();
            await _hyperLiquidMarketDataSocket.Connect();
        }
        //HyperLiquid has one shared web socket for private and public data. Private data namespace has slash.
        private async Task SocketMessageHandler(string channel, string message, HyperLiquidSocketMessageWithData<HyperLiquidOrderbookMessage> books = null)
        {
            // l2Book messages arrive already parsed in books, and every other channel is parsed
            // from the raw message here. Each notification gets a ToList copy of the callback set,
            // so subscribe or unsubscribe calls made during the awaits do not change the set being
            // iterated.
            switch (channel)
            {
                case "l2Book":

                    if (_orderBookSubscribers.TryGetValue(books.Data.Coin, out var bookCallbacks))
                    {
                        await NotifyChanged(bookCallbacks.ToList(), books.Data);
                    }                    
                    // Example: BTC with a first level price of 100500 passes only when
                    // SignificantFigures is 6; BTC at 95000, or any other coin, passes only when
                    // it is 5. Every other book stops at break.
                    if (_minOrderbookSubscribers.TryGetValue(books.Data.Coin, out var smallestBookCallbacks))
                    {
                        if (books.Data.Coin == "BTC" && books.Data.Levels[0][0].Price >= 100_000)
                        {
                            if (books.Data.SignificantFigures != 6) break;
                            await NotifyChanged(smallestBookCallbacks.ToList(), books.Data);
                            break;
                        }
                        else if (books.Data.SignificantFigures != 5) break;
                        await NotifyChanged(smallestBookCallbacks.ToList(), books.Data);
                    }
                    break;

                case "trades":

                    // The cache keeps only the first trade of each batch, keyed by its coin.
                    var tradesDto = SWSerializer.Deserialize<HyperLiquidSocketMessageWithDataList<HyperLiquidTrade>>(message);
                    var trade = tradesDto.Data.FirstOrDefault();
                    if (trade != null)
                    {
                        _trades[trade.Coin] = trade;
                    }
                    // Subscribers are found by the first trade's coin, and the whole batch list is
                    // passed to them.
                    if (_tradeSubscribers.TryGetValue(tradesDto.Data[0].Coin, out var tradeCallbacks))
                    {
                        await NotifyChanged(tradeCallbacks.ToList(), tradesDto.Data);
                    }
                    break;

                // Perp and spot context messages share one subscriber map, keyed by the message's
                // coin.
                case "activeAssetCtx":
                case "activeSpotAssetCtx":
                    var assetContext = SWSerializer.Deserialize<HyperLiquidSocketMessageWithData<HyperLiquidAssetContextMessage>>(message);
                    if (_assetContextSubscribers.TryGetValue(assetContext.Data.Coin, out var assetContextCallbacks))
                    {
                        await NotifyChanged(assetContextCallbacks.ToList(), assetContext.Data);
                    }
                    break;

                case "bbo":
                    var bboData = SWSerializer.Deserialize<HyperLiquidSocketMessageWithData<HyperLiquidBBO>>(message);
                    if (_bboSubscribers.TryGetValue(bboData.Data.Coin, out var bboListenerCallbacks))
                    {
                        await NotifyChanged(bboListenerCallbacks.ToList(), bboData.Data);
                    }
                    break;

                case "candle":
                    var candleData = SWSerializer.Deserialize<HyperLiquidSocketMessageWithData<HyperliquidCandleData>>(message);
                    // The key is rebuilt from the message's own interval and symbol so it can
                    // match the subscription object registered in SubscribeToCandleFeed.
                    var candleSub = new ExchangeCandleSubscription { ExchangeSpecificInterval = candleData.Data.Interval, SymbolExchange = candleData.Data.Symbol };
                    if (_candleSubscribers.TryGetValue(candleSub, out var candleListeners))
                    {
                        await NotifyChanged(candleListeners.ToList(), candleData.Data);
                    }
                    break;

                default:
                    // Any channel not handled above is only logged, once per message text.
                    await Logger.LogErrorMessageOnce("unknown HyperLiquidChannel " + channel, "SocketMessageHandler");
                    break;
            }
        }

        #region Initialization

        public async Task UpdateExchangeSymbols(bool invoke = true)
        {
            // Perp and spot loads run at the same time. Both write CoinToPriceMappingForStepSize,
            // which is a concurrent dictionary.
            var taskList = new[] { GetPerpsSymbols(), GetSpotSymbols() };
            await Task.WhenAll(taskList).WithAggregatedExceptions();
            // Events are raised only if invoke is true and both loads completed; an exception from
            // either load skips them.
            if (invoke)
            {
                InvokeExchangeInstrumentsUpdated();
                InvokeExchangeCurrenciesUpdated();
            }
        }

        private async Task GetSpotSymbols()
        {
            // Result[0] holds the spot metadata and Result[1] the matching asset contexts.
            var metaResponse = await GetSpotMetaAndAssetContexts();
            var spot = SWSerializer.Deserialize<HyperLiquidSpotInstrumentResponse>(metaResponse.Result[0]);
            SpotInstruments = spot;
            foreach (var universe in spot.Universe)
            {
                // Each token index in the universe is resolved to a token name. For example, token
                // indexes mapping to "PURR" and "USDC" give "PURR/USDC"; First throws if an index
                // has no token.
                string symbol = spot.Tokens.Where(x => x.Index == universe.Tokens[0]).Select(x => x.Name).First() + "/"
                        + spot.Tokens.Where(x => x.Index == universe.Tokens[1]).Select(x => x.Name).First();
                // TryAdd keeps the first value seen for a name, so later refreshes never change an
                // existing pair.
                SpotTokensToUniverseMapping.TryAdd(symbol, universe.Name);
                SpotUniverseToTokenMapping.TryAdd(universe.Name, symbol);
                // The asset ID, unlike the mappings, is overwritten on every refresh.
                _spotCoinToAsset[symbol] = 10000 + universe.Index;
            }
            // Fixed pairs added after the loop; since TryAdd is used, they take effect only where
            // the loop did not already add that key.
            SpotTokensToUniverseMapping.TryAdd("PURR/USDC", "@71");
            SpotUniverseToTokenMapping.TryAdd("@71", "PURR/USDC");
            SpotTokensToUniverseMapping.TryAdd("USDC", "@98");
            SpotUniverseToTokenMapping.TryAdd("@98", "USDC");
            try
            {
                // A failure while reading prices is logged, and the metadata and mappings already
                // applied are kept.
                var spotAssetContexts = SWSerializer.Deserialize<List<HyperLiquidAssetContext>>(metaResponse.Result[1]);
                foreach (var asset in spotAssetContexts)
                {
                    CoinToPriceMappingForStepSize[asset.Coin] = asset.MarkPrice;
                }
            }
            catch (Exception ex)
            {
                await Logger.LogErrorMessageOnce(ex.ToString(), "GetSpotSymbols");
            }
            SpotInstruments = spot;
        }

        private async Task GetPerpsSymbols()
        {
            // Dexes are queried one after another, not at the same time.
            foreach (var dex in Dexes)
            {
                // A null dex entry gives a null name, so the request is sent without a "dex"
                // parameter.
                var metaResponse = await GetPerpsMetaAndAssetContexts(dex?.Name);
                var perps = SWSerializer.Deserialize<HyperLiquidPerpInstrumentResponse>(metaResponse.Result[0]);
                var assetContexts = SWSerializer.Deserialize<List<HyperLiquidAssetContext>>(metaResponse.Result[1]);
                var index = 0;
                foreach (var universe in perps.Universe)
                {
                    // The collateral token is copied onto every universe entry from its dex's
                    // response.
                    universe.CollateralToken = perps.CollateralToken;
                    // Index is the position in this dex's universe; it feeds _perpCoinToAsset.
                    universe.Index = index++;
                    // IsDelisted is nullable, and only an explicit true counts as not tradeable.
                    if (universe.IsDelisted != null && universe.IsDelisted.HasValue && universe.IsDelisted.Value)
                    {
                        PerpInstrumentsThatAreNotTradeable.Add(universe.Name);
                    }
                    // Keyed by name across all dexes, so if two dexes return the same name, the
                    // one processed later wins.
                    PerpInstruments[universe.Name] = universe;
                    _perpCoinToAsset[universe.Name] = universe.Index;
                }
                // Contexts are paired with universe entries by position: the i-th context gives
                // the mark price of the i-th universe name. If there are more contexts than
                // entries, the indexing throws, the error is logged, and prices written before
                // that point stay.
                int i = 0;
                try
                {
                    foreach (var asset in assetContexts)
                    {
                        CoinToPriceMappingForStepSize[perps.Universe[i].Name] = asset.MarkPrice;
                        i++;
                    }
                }
                catch (Exception ex)
                {
                    await Logger.LogErrorMessageOnce(ex.ToString(), "GetPerpsSymbols");
                }
                // Margin tables from every dex merge into one map by id, and a later dex
                // overwrites an earlier one with the same id.
                foreach (var item in perps.MarginTables)
                {
                    MarginTables[item.Key] = item.Value;
                }
            }
           
        }

        #endregion Initialization

        public int GetSpotAssetIDFromSymbol(string symbol)
        {
            // Throws if the symbol is unknown, which includes any call made before the first spot
            // load.
            if (!_spotCoinToAsset.TryGetValue(symbol, out var assetID))
            {
                throw new Exception($"Could not look up spot asset ID for symbol {symbol} inside HyperLiquid MarketDataProvider.");
            }
            return assetID;
        }

        public int GetPerpAssetIDFromSymbol(string coin)
        {
            // Throws if the coin is unknown, which includes any call made before the first perp
            // load.
            if (!_perpCoinToAsset.TryGetValue(coin, out var assetID))
            {
                throw new Exception($"Could not look up perp asset ID for coin {coin} inside HyperLiquid MarketDataProvider.");
            }
            return assetID;
        }

        #region Market Data Endpoints

        public async Task<HyperliquidStatus> GetExchangeStatus()
        {
            // Weight 2 on the shared rate-limit topic.
            var queryParameters = new QueryParameters
            {
                EndPoint = "/info",
                Method = MITEVEX.Models.EngineModels.HttpMethod.POST,
                Parameters = { { "type", "exchangeStatus" } },
                RateLimitTopicsAndWeight =
                {
                    new RateLimitTopicAndWeight{Shared = true,Topic =Requestor.SyncContext.SharedRateLimitTopic,Weight = 2 }
                }
            };
            var response = await Requestor.Query<HyperliquidStatus>(queryParameters);
            return response.Result;
        }

        /// <summary>
        /// Gets spot meta and asset contexts for us to later determine symbols that trade on spot
        /// </summary>
        /// <returns></returns>
        private async Task<QueryResponseBase<List<System.Text.Json.JsonElement>>> GetSpotMetaAndAssetContexts()
        {
            // Weight 20. The caller gets the raw JSON array and picks its elements by position.
            var queryParameters = new QueryParameters
            {
                EndPoint = "/info",
                Method = MITEVEX.Models.EngineModels.HttpMethod.POST,
                Parameters = { { "type", "spotMetaAndAssetCtxs" } },
                RateLimitTopicsAndWeight =
                {
                    new RateLimitTopicAndWeight{Shared = true,Topic =Requestor.SyncContext.SharedRateLimitTopic,Weight = 20 }
                }
            };
            return await Requestor.Query<List<System.Text.Json.JsonElement>>(queryParameters);
        }

        /// <summary>
        /// Gets perp meta and asset contexts for us to later determine symbols that trade on spot
        /// </summary>
        /// <returns></returns>
        public async Task<QueryResponseBase<List<System.Text.Json.JsonElement>>> GetPerpsMetaAndAssetContexts(string dexName)
        {
            var queryParameters = new QueryParameters
            {
                EndPoint = "/info",
                Method = MITEVEX.Models.EngineModels.HttpMethod.POST,
                Parameters = { { "type", "metaAndAssetCtxs" } },
                RateLimitTopicsAndWeight =
                {
                    new RateLimitTopicAndWeight{Shared = true,Topic =Requestor.SyncContext.SharedRateLimitTopic,Weight = 20 }
                }
            };
            // The "dex" parameter is sent only when a name is given, so null means the request
            // without a dex.
            if (dexName != null)
            {
                queryParameters.Parameters.Add("dex", dexName);
            }
            return await Requestor.Query<List<System.Text.Json.JsonElement>>(queryParameters);
        }

        /// <summary>
        /// Retrieve mids for all actively traded coins. Each mid is calculated as: midpoint of the best bid and ask if both sides are present, the value of the single side if only one side is present, the value of the last trade if neither side is present.
        /// </summary>
        /// <returns></returns>
        public async Task<Dictionary<string, decimal?>> GetAllMidPrices()
        {
            // One "allMids" query with weight 2 per dex. Results merge into a single dictionary,
            // and a key returned by a later dex overwrites an earlier value.
            var allMids = new Dictionary<string, decimal?>();
            foreach (var dex in Dexes)
            {
                var queryParameters = new QueryParameters
                {
                    EndPoint = "/info",
                    Method = MITEVEX.Models.EngineModels.HttpMethod.POST,
                    Parameters = { { "type", "allMids" } },
                    RateLimitTopicsAndWeight =
                        {
                            new RateLimitTopicAndWeight{Shared = true,Topic =Requestor.SyncContext.SharedRateLimitTopic,Weight = 2 }
                        }
                };
                if (dex != null)
                {
                    queryParameters.Parameters.Add("dex", dex.Name);
                }
                var result = await Requestor.Query<Dictionary<string, decimal?>>(queryParameters);
                // A null result from a dex adds nothing, and the loop moves on to the next dex.
                if (result.Result != null)
                {
                    foreach (var item in result.Result)
                    {
                        allMids[item.Key] = item.Value;
                    }
                }
            }
            // The new dictionary replaces the reference, so readers holding the old one keep
            // seeing the previous values.
            LastMidsFetched = allMids;
            return allMids;
        }

        /// <summary>
        /// Fetches mids for every dex on each call. It throws when the symbol is missing or its mid
        /// is null, otherwise wraps the mid as a trade stamped with the current time in ms.
        /// </summary>
        private async Task<HyperLiquidTrade> GetMidPriceInTradePocoFormat(string symbolExchange)
        {
            var allMidPrices = await GetAllMidPrices();
            if (!allMidPrices.TryGetValue(symbolExchange, out var mid) || mid == null)
            {
                throw new Exception($"Could not find mid price on exchange Hyperliquid for exchange symbol {symbolExchange}");
            }
            return new HyperLiquidTrade { Price = mid.Value, Coin = symbolExchange, Time = TimeUtils.MillisecondsFromDateTimeUTC(SWDateTime.UTCNow) };
        }

        /// <summary>
        /// Get orderbook snapshot and use the smallest level aggregation
        /// </summary>
        /// <param name="symbolExchange"></param>
        /// <returns></returns>

        public async Task<HyperLiquidOrderbookMessage> GetOrderbookSnapshotSmallestLevel(string symbolExchange)
        {
            // Weight 2. A "dex:coin" symbol also adds the dex parameter.
            var queryParameters = new QueryParameters
            {
                EndPoint = "/info",
                Method = MITEVEX.Models.EngineModels.HttpMethod.POST,
                Parameters = { { "type", "l2Book" }, { "coin", symbolExchange } },
                RateLimitTopicsAndWeight =
                {
                    new RateLimitTopicAndWeight{Shared = true,Topic =Requestor.SyncContext.SharedRateLimitTopic,Weight = 2 }
                }
            };
            //Check if perpetual
            var dex = GetDexNameFromSymbolExchange(symbolExchange);
            if (dex != null)
            {
                queryParameters.Parameters.Add("dex", dex);
            }
            var result = await Requestor.Query<HyperLiquidOrderbookMessage>(queryParameters);
            return result.Result;
        }

        /// <summary>
        /// Get L2 orderbook as Best Bid and Offer
        /// </summary>
        /// <param name="symbolExchange"></param>
        /// <returns></returns>
        public async Task<HyperLiquidBBO> GetOrderbookPackagedAsBBO(string symbolExchange)
        {
            var orderbook = await GetOrderbookSnapshotSmallestLevel(symbolExchange);
            // Takes the first level of each of the two sides of the snapshot, together with its
            // coin and time.
            return new HyperLiquidBBO { Coin = orderbook.Coin, Levels = new List<HyperLiquidOrderbookLevel> { orderbook.Levels[0][0], orderbook.Levels[1][0] }, Time = orderbook.Time };
        }

        public async Task<List<HyperliquidCandleData>> GetCandles(string symbolExchange, DateTime startTime, DateTime endTime, string interval, MITEVEX.Models.EngineModels.Interval swInterval)
        {
            // Worked example: 24 hours of one-minute candles expects 1440 results; 1440 / 60 by
            // integer division gives 24, so the total weight is 44. The 5000 cap limits the extra
            // weight to 83.
            var expectedResult = swInterval.GetExpectedResultCount(startTime, endTime);
            var weight = (int)Math.Min(expectedResult, 5000) / 60;
            var req = new HyperliquidCandleRequest
            {
                Coin = symbolExchange,
                Interval = interval,
                StartTime = TimeUtils.MillisecondsFromDateTimeUTC(startTime),
                EndTime = TimeUtils.MillisecondsFromDateTimeUTC(endTime)
            };
            var queryParameters = new QueryParameters
            {
                EndPoint = "/info",
                Method = MITEVEX.Models.EngineModels.HttpMethod.POST,
                Parameters = { { "type", "candleSnapshot" }, { "req", req } },
                RateLimitTopicsAndWeight =
                {
                    new RateLimitTopicAndWeight{Shared = true,Topic =Requestor.SyncContext.SharedRateLimitTopic,Weight = 20 + weight }
                }
            };
            //Check if perpetual
            var dex = GetDexNameFromSymbolExchange(symbolExchange);
            if (dex != null)
            {
                queryParameters.Parameters.Add("dex", dex);
            }
            var result = await Requestor.Query<List<HyperliquidCandleData>>(queryParameters);
            return result.Result;
        }

        /// <summary>
        /// Pages through Hyperliquid's capped 500-entry response.
        /// Historical funding from HL goes back to inceptiom so the end time could be NULL
        /// </summary>
        /// <param name="symbolExchange"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public async Task<List<HyperLiquidHistoricalFunding>> GetHistoricalFundingRates(string symbolExchange, DateTime startTime, DateTime? endTime)
        {
            var allRates = new List<HyperLiquidHistoricalFunding>();

            // Stops after at most 500 pages, on an empty page, or on a page shorter than 500
            // entries.
            for (int page = 0; page < 500; page++)
            {
                var batch = await GetHistoricalFunding(symbolExchange, startTime, endTime);

                if (batch.Count == 0)
                {
                    // No more data available
                    break;
                }

                allRates.AddRange(batch);

                if (batch.Count < 500)
                {
                    // We pulled everything
                    break;
                }

                // Hyperliquid hit the cap. Move the window forward.
                // We add exactly 1ms to the max time returned to avoid querying the exact same boundary again.
                var maxTimeInBatch = batch.Max(x => x.Time);
                // Example: if a full page's newest entry has Time T, the next page starts at T + 1
                // ms; endTime stays the same.
                startTime = TimeUtils.DateTimeFromMilliseconds(maxTimeInBatch + 1);
            }

            return allRates;
        }

        private async Task<List<HyperLiquidHistoricalFunding>> GetHistoricalFunding(string symbolExchange, DateTime startTime, DateTime? endTime)
        {
            // True encoded weight: 20 + floor(items_returned / 20).
            // Because the package only refunds rate-limit slots on timeouts, not exceptions, we must send a fully valid request
            // so that the weight is attributed to us correctly.
            var itemCount = Math.Min((int)Math.Ceiling(((endTime ?? DateTime.UtcNow) - startTime).TotalHours), 500);
            // Example: a 30-day window is 720 hours, capped to 500 items, giving 25 and a total
            // weight of 45. A null endTime is measured up to the current UTC time.
            var weight = itemCount / 20;

            var queryParameters = new QueryParameters
            {
                EndPoint = "/info",
                Method = MITEVEX.Models.EngineModels.HttpMethod.POST,
                Parameters =
                {
                    { "type", "fundingHistory" },
                    { "coin", symbolExchange }
                },
                RateLimitTopicsAndWeight =
                {
                    new RateLimitTopicAndWeight
                    {
                        Shared = true,
                        Topic = Requestor.SyncContext.SharedRateLimitTopic,
                        Weight = 20 + weight
                    }
                }
            };

            // Construct startTime strictly
            queryParameters.Parameters.Add("startTime", TimeUtils.MillisecondsFromDateTimeUTC(startTime));

            // endTime is sent only when given; otherwise the window has no upper bound.
            if (endTime.HasValue)
            {
                queryParameters.Parameters.Add("endTime", TimeUtils.MillisecondsFromDateTimeUTC(endTime.Value));
            }

            // A "dex:coin" symbol also adds the dex parameter, as in the other queries.
            var dex = GetDexNameFromSymbolExchange(symbolExchange);
            if (dex != null)
            {
                queryParameters.Parameters.Add("dex", dex);
            }

            var result = await Requestor.Query<List<HyperLiquidHistoricalFunding>>(queryParameters);
            return result.Result;
        }

        /// <summary>
        /// Get timeseries 1 minute candles for the last 24 hours. Ensures that only last 24 hours are returned
        /// </summary>
        /// <param name="symbolExchange"></param>
        /// <returns></returns>
        public async Task<List<HyperliquidCandleData>> Get24HMinuteCandles(string symbolExchange)
        {
            // The current time is read once, so both ends of the window come from the same
            // instant.
            var now = SWDateTime.UTCNow;
            return await GetCandles(symbolExchange, now.AddDays(-1), now, "1m", MITEVEX.Models.EngineModels.Interval.OneMinute);
        }

        #endregion Market Data Endpoints

        #region Public Data Subscription

        public async Task SubscribeToOrderBookSmallestLevel(MITEVEX.Models.EngineModels.SWSubscribeType subscribeType, string symbolExchange, Func<HyperLiquidOrderbookMessage, Task> callBack)
        {
            // The smallest-level feed gives the shared helper a REST snapshot getter and no cache.
            // All-levels, asset context and candle feeds give no snapshot getter, trades give the
            // mid-price getter with the last-trade cache, and BBO gives the REST-built BBO.
            await this.SubscribeToMarketDataTopic(_minOrderbookSubscribers, subscribeType, symbolExchange, callBack, _hyperLiquidMarketDataSocket.SubscribeToOrderbookSmallestLevel, GetOrderbookSnapshotSmallestLevel, null);
        }
        public async Task SubscribeToAllOrderbookLevels(MITEVEX.Models.EngineModels.SWSubscribeType subscribeType, string symbolExchange, Func<HyperLiquidOrderbookMessage, Task> callBack)
        {
            await this.SubscribeToMarketDataTopic(_orderBookSubscribers, subscribeType, symbolExchange, callBack, _hyperLiquidMarketDataSocket.SubscribeToOrderbookAllLevels);
        }

        public async Task SubscribeToTrades(MITEVEX.Models.EngineModels.SWSubscribeType subscribeType, string symbolExchange, Func<List<HyperLiquidTrade>, Task> callBack)
        {
            await this.SubscribeToMarketDataTopic(_tradeSubscribers, subscribeType, symbolExchange, callBack, _hyperLiquidMarketDataSocket.SubscribeToTradeFeed, GetMidPriceInTradePocoFormat, _trades);
        }

        public async Task SubscribeToAssetContext(MITEVEX.Models.EngineModels.SWSubscribeType subscribeType, string symbolExchange, Func<HyperLiquidAssetContextMessage, Task> callBack)
        {
            await this.SubscribeToMarketDataTopic(_assetContextSubscribers, subscribeType, symbolExchange, callBack, _hyperLiquidMarketDataSocket.SubscribeToAssetContext);
        }

        public async Task SubscribeToBBOFeed(MITEVEX.Models.EngineModels.SWSubscribeType subscribeType, string symbolExchange, Func<HyperLiquidBBO, Task> callBack)
        {
            await this.SubscribeToMarketDataTopic(_bboSubscribers, subscribeType, symbolExchange, callBack, _hyperLiquidMarketDataSocket.SubscribeToBBO, GetOrderbookPackagedAsBBO);
        }

        public async Task SubscribeToCandleFeed(MITEVEX.Models.EngineModels.SWSubscribeType subscribeType, ExchangeCandleSubscription exchangeCandleSubscription, Func<HyperliquidCandleData, Task> callBack)
        {
            await this.SubscribeToMarketCandles(_candleSubscribers, subscribeType, exchangeCandleSubscription, callBack, _hyperLiquidMarketDataSocket.SubscribeToCandles);
        }
        #endregion Public Data Subscription

        public override void Dispose()
        {
            // The stability handler is detached before the socket is disposed.
            if (_hyperLiquidMarketDataSocket != null)
            {
                //Only dispose sockets if they exist
                _hyperLiquidMarketDataSocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
                _hyperLiquidMarketDataSocket.Dispose();
            }
            _publicDataUpdateTimer?.Dispose();
            // Setting the field to null makes a tick already running skip its reschedule, because
            // of the null-conditional Change.
            _publicDataUpdateTimer = null;
            base.Dispose();
        }

        public string GetDexNameFromSymbolExchange(string symbolExchange)
        {
            // Example: "xyz:ABC" gives "xyz", while "BTC" or "a:b:c" (one or three parts) gives
            // null, so there is no dex parameter.
            var splits = symbolExchange.Split(':');
            return splits.Length == 2 ? splits[0] : null;
        }

        public HyperliquidDex GetDexFromSymbolExchange(string symbolExchange)
        {
            // Returns the first entry of Dexes whose name matches, skipping null entries; returns
            // null if there is no match or the symbol has no prefix.
            string? dexName = GetDexNameFromSymbolExchange(symbolExchange);
            if(dexName is not null)
            return Dexes.Where(x=>x?.Name == dexName).FirstOrDefault();
            return null;
        }
    }
}
