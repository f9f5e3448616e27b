/*
 * Maintains Kraken spot market data for the engine. Init prepares the HTTP requestor, loads assets
 * and tradable pairs over public REST, sets up a token bucket rate limit, starts a one-minute
 * refresh timer and connects a public socket that delivers its messages to HandleMessage.
 * Subscriptions are stored per pair in per-channel sets of async callbacks through
 * SubscribeToMarketDataTopic; ticker, spread and trade feeds also pass a REST snapshot function.
 * HandleMessage routes each socket message by channel to a handler that builds the typed message
 * and passes it to that pair's callbacks, and ticker messages are merged into a cache as well. The
 * socket-to-REST lookup filled by UpdateInstruments must hold a pair before any snapshot is
 * requested for it, because the snapshot methods throw on an unknown socket pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.KrakenSpot
{
    public class KrakenSpotMarketDataProvider : MarketDataProviderBase
    {
        // Private variables that are not updated on Market Data Provider Update Timer Tick.
        private System.Threading.Timer _publicDataUpdateTimer;
        /// <summary>
        /// Created only in Init, so it is null until Init has run. Every subscribe and refresh
        /// method dereferences it, and Dispose checks it for null.
        /// </summary>
        private PublicKrakenSpotBosSocket _krakenSpotBosSocket;

        /// <summary>
        /// Casts the requestor's shared sync context. If the requestor carries a different context
        /// type, this throws InvalidCastException when first read.
        /// </summary>
        private KrakenSpotSyncContext KrakenSpotSyncContext => (KrakenSpotSyncContext)Requestor.SyncContext;

        /// <summary>
        /// Keyed by the asset key from the Assets response. UpdateCurrencies rebuilds the full set
        /// and hands it over with UpdateToOnly.
        /// </summary>
        public SWConcDictionary<string, KrakenSpotAsset> ExchangeCurrencies { get; } = new SWConcDictionary<string, KrakenSpotAsset>();
        /// <summary>
        /// Keyed by the pair key from the AssetPairs response. UpdateInstruments rebuilds it the
        /// same way UpdateCurrencies rebuilds the currencies.
        /// </summary>
        public SWConcDictionary<string, KrakenSpotTradeableAsset> ExchangeInstruments = new SWConcDictionary<string, KrakenSpotTradeableAsset>();
        /// <summary>
        /// Maps a pair's REST alternate name to its socket pair name. It is filled only with
        /// TryAdd, so a name's first mapping is kept, and this code never removes entries.
        /// </summary>
        public SWConcDictionary<string, string> KrakenRestToSocketSymbolExchangeLookup { get; private set; } = new SWConcDictionary<string, string>();
        /// <summary>
        /// Reverse of the lookup above. GetTickerInformation and GetTradeSnapshot use it to turn
        /// the socket pair they receive into the pair parameter for REST.
        /// </summary>
        public SWConcDictionary<string, string> KrakenSocketToRestSymbolExchangeLookup { get; private set; } = new SWConcDictionary<string, string>();

        /// <summary>
        /// Callbacks keyed by pair, which must match the Pair of incoming socket messages. Because
        /// a ConcurrentHashSet is used, adding the same delegate twice for a pair keeps only one
        /// entry.
        /// </summary>
        private SWConcDictionary<string, ConcurrentHashSet<Func<KrakenSpotTickerMessageSocket, Task>>> _tickerSubscribers = new SWConcDictionary<string, ConcurrentHashSet<Func<KrakenSpotTickerMessageSocket, Task>>>();
        private SWConcDictionary<string, ConcurrentHashSet<Func<KrakenSpotSpreadMessageSocket, Task>>> _spreadSubscribers = new SWConcDictionary<string, ConcurrentHashSet<Func<KrakenSpotSpreadMessageSocket, Task>>>();
        private SWConcDictionary<string, ConcurrentHashSet<Func<KrakenSpotTradesMessage, Task>>> _tradeSubscribers = new SWConcDictionary<string, ConcurrentHashSet<Func<KrakenSpotTradesMessage, Task>>>();
        private SWConcDictionary<string, ConcurrentHashSet<Func<KrakenSpotOrderBookUpdate, Task>>> _orderbookSubscribers = new SWConcDictionary<string, ConcurrentHashSet<Func<KrakenSpotOrderBookUpdate, Task>>>();
        /// <summary>
        /// Holds callbacks for the deep book. Messages reach this set instead of the one above only
        /// when their channel name is "book-" followed by FullOrderBookDepth.
        /// </summary>
        private SWConcDictionary<string, ConcurrentHashSet<Func<KrakenSpotOrderBookUpdate, Task>>> _fullOrderbookSubscribers = new SWConcDictionary<string, ConcurrentHashSet<Func<KrakenSpotOrderBookUpdate, Task>>>();

        // Ticker Cache
        private SWConcDictionary<string, KrakenSpotTickerMessageSocket> _tickers = new SWConcDictionary<string, KrakenSpotTickerMessageSocket>();

        /// <summary>
        /// Both depths are turned into channel names such as "book-25" and "book-1000" to route
        /// book messages. If a value no longer matches the depth the socket subscribes with, those
        /// messages reach no subscriber.
        /// </summary>
        public int OrderBookDepth = 25;
        public int FullOrderBookDepth = 1000;

        public KrakenSpotMarketDataProvider(HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay,
            SWFunnel sWFunnel) :
            base(requestor, exchangeServicePackage, subWay, sWFunnel)
        {
        }

        #region Initialisation and Disposal

        /// <summary>
        /// The order matters: the requestor must be initialised before the REST loads, and the
        /// instruments must be loaded so the symbol lookups are filled before any subscriber asks
        /// for a snapshot.
        /// </summary>
        public override async Task Init()
        {
            await Requestor.Init(false);
            await UpdateCurrencies();
            await UpdateInstruments();

            // Rate Limiting
            SetupPublicRateLimitModel();

            // The timer is created with no due time and then armed as one-shot: a one-minute delay
            // with an infinite period. Each tick re-arms it only when it finishes, so refreshes
            // never overlap.
            _publicDataUpdateTimer = new System.Threading.Timer(PublicDataUpdateTimer_Tick);
            _publicDataUpdateTimer.Change(TimeUtils.MS_IN_MINUTE, Timeout.Infinite);

            // Initialise Public Market Data Socket
            _krakenSpotBosSocket = new PublicKrakenSpotBosSocket(Requestor.Key, Logger, HandleMessage, _exchangeServicePackage, _sWFunnel);
            // The socket connects before the stability event handler is attached. Any stability
            // report raised during Connect is therefore not seen here.
            await _krakenSpotBosSocket.Connect();

            // Subscribes to socket events
            _krakenSpotBosSocket.BosSocketStabilityReport += OnBosSocketStabilityReport;
        }

        /// <summary>
        /// This is async void because it is a timer callback. Every exception is caught inside,
        /// since one escaping an async void method could bring down the process. Logging sits in
        /// its own try, so a failing logger cannot escape either.
        /// </summary>
        private async void PublicDataUpdateTimer_Tick(object state)
        {
            try
            {
                await UpdateCurrencies();
                await UpdateInstruments();
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error($"Error updating public market data for: {ExchangeName}. Details: {ex}", nameof(PublicDataUpdateTimer_Tick));
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // Re-arms the one-shot timer whether or not the refresh succeeded. The
                // null-conditional skips this when Dispose has already cleared the field.
                _publicDataUpdateTimer?.Change(TimeUtils.MS_IN_MINUTE, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Registers a token bucket rate limit on the shared sync context. It is keyed by the
        /// requestor's key id and requestor id, and the shared topic and notify threshold come from
        /// KrakenSpotSyncContext.
        /// </summary>
        private void SetupPublicRateLimitModel()
        {
            // The public rate limit will utilize each httpRequestor's ID as a shared topic, while sharing the same endpoint name.
            Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, Requestor.HttpRequestorId,
                this.KrakenSpotSyncContext.SharedRateLimitTopic, true, 1, 15, 1200,
                this.KrakenSpotSyncContext.DefaultPercentageQueueLengthToNotify);
        }

        #endregion

        #region Public Update Calls 

        /// <summary>
        /// Builds a fresh asset set from the public Assets endpoint, swaps it into
        /// ExchangeCurrencies and raises the currencies-updated notification. Query or parsing
        /// failures propagate to the caller; from the timer they are only logged.
        /// </summary>
        public async Task UpdateCurrencies()
        {
            // https://docs.kraken.com/rest/#tag/Market-Data/operation/getAssetInfo
            QueryParameters qp = new()
            {
                EndPoint = "/0/public/Assets",
                Method = HttpMethod.GET,
                PerformAuthentication = false,
            };

            // The first Result is the query response wrapper and the second is the Kraken result
            // payload. A null payload makes the loop below throw.
            Dictionary<string, KrakenSpotAssetInfo> response = (await Requestor.Query<KrakenSpotResponse<Dictionary<string, KrakenSpotAssetInfo>>>(qp)).Result.Result;
            SWConcDictionary<string, KrakenSpotAsset> assets = new SWConcDictionary<string, KrakenSpotAsset>();
            foreach (var k in response.Keys)
            {
                KrakenSpotAsset asset = new KrakenSpotAsset();
                if (response.TryGetValue(k, out var assetInfo))
                {
                    asset.AssetName = k;
                    asset.AssetClass = response[k].AssetClass;
                    asset.AlternateName = response[k].AlternateName;
                    asset.Decimals = response[k].Decimals;
                    asset.DisplayDecimals = response[k].DisplayDecimals;
                    // Keys come straight from the response, so TryAdd on this new dictionary meets
                    // no duplicates.
                    assets.TryAdd(asset.AssetName, asset);
                }
            }

            ExchangeCurrencies.UpdateToOnly(assets);
            InvokeExchangeCurrenciesUpdated();
        }

        /// <summary>
        /// Works like UpdateCurrencies for tradable pairs, and also fills both symbol lookups that
        /// the snapshot methods and socket routing depend on.
        /// </summary>
        private async Task UpdateInstruments()
        {
            // https://docs.kraken.com/rest/#tag/Market-Data/operation/getTradableAssetPairs
            QueryParameters qp = new()
            {
                EndPoint = "/0/public/AssetPairs",
                Method = HttpMethod.GET,
                PerformAuthentication = false
            };

            Dictionary<string, KrakenSpotTradeableAssetInfo> response = (await Requestor.Query<KrakenSpotResponse<Dictionary<string, KrakenSpotTradeableAssetInfo>>>(qp)).Result.Result;
            SWConcDictionary<string, KrakenSpotTradeableAsset> assets = new SWConcDictionary<string, KrakenSpotTradeableAsset>();
            foreach (var k in response.Keys)
            {
                KrakenSpotTradeableAsset asset = new KrakenSpotTradeableAsset();
                if (response.TryGetValue(k, out var assetInfo))
                {
                    asset.AssetName = k;
                    asset.AlternateName = response[k].AlternateName;
                    asset.WebSocketPairName = response[k].WebSocketPairName;
                    asset.AssetClassBase = response[k].AssetClassBase;
                    asset.Base = response[k].Base;
                    asset.AssetClassQuote = response[k].AssetClassQuote;
                    asset.Quote = response[k].Quote;
                    asset.PairDecimals = response[k].PairDecimals;
                    asset.LotDecimals = response[k].LotDecimals;
                    asset.LotMultiplier = response[k].LotMultiplier;
                    asset.LeverageBuy = response[k].LeverageBuy;
                    asset.LeverageSell = response[k].LeverageSell;
                    asset.FeeVolumeCurrency = response[k].FeeVolumeCurrency;
                    asset.MarginCall = response[k].MarginCall;
                    asset.MarginStop = response[k].MarginStop;
                    asset.OrderMin = response[k].OrderMin;
                    asset.Fees = response[k].Fees;
                    asset.FeesMaker = response[k].FeesMaker;
                    assets.TryAdd(asset.AssetName, asset);
                }

                // This runs outside the if block, for every response key. Because only TryAdd is
                // used, a pair whose socket name changes between refreshes keeps its old mapping.
                // For example, a pair with AlternateName A and WebSocketPairName W adds A→W here
                // and W→A below.
                KrakenRestToSocketSymbolExchangeLookup.TryAdd(asset.AlternateName, asset.WebSocketPairName);
                KrakenSocketToRestSymbolExchangeLookup.TryAdd(asset.WebSocketPairName, asset.AlternateName);
            }

            ExchangeInstruments.UpdateToOnly(assets);
            InvokeExchangeInstrumentsUpdated();
        }

        /// <summary>
        /// Converts the socket pair to its REST alternate name, queries the Ticker endpoint for
        /// that one pair, and maps Kraken's positional arrays into named fields. The returned Pair
        /// is the REST response key; the snapshot wrappers overwrite it.
        /// </summary>
        public async Task<KrakenSpotTickerMessageRest> GetTickerInformation(string socket_pair)
        {
            if (KrakenSocketToRestSymbolExchangeLookup.TryGetValue(socket_pair, out var rest_pair) == false)
                throw new Exception("Could not retrieve rest_pair from socket_pair " + socket_pair + " on Exchange " + ExchangeName.ToString());

            // https://docs.kraken.com/rest/#tag/Market-Data/operation/getTickerInformation
            QueryParameters qp = new()
            {
                EndPoint = "/0/public/Ticker",
                Method = HttpMethod.GET,
                PerformAuthentication = false
            };

            qp.Parameters.Add("pair", rest_pair);

            var response = (await Requestor.Query<KrakenSpotResponse<Dictionary<string, KrakenSpotTickerMessageRestDTO>>>(qp)).Result.Result;
            // Only one pair was requested, so only the first entry is used. An empty result gives
            // a default pair with a null Value, and the field reads below then throw
            // NullReferenceException.
            var kvp = response.FirstOrDefault();

            // Array positions are fixed. For a and b they are price, whole lot volume and lot
            // volume; for c they are price and lot volume; for the two-element arrays they are
            // today and last 24 hours. O is a single value, and T is converted to Int64 counts.
            return new KrakenSpotTickerMessageRest
            {
                Pair = kvp.Key,

                AskBestPrice = Convert.ToDecimal(kvp.Value.A[0]),
                AskWholeLotVolume = Convert.ToDecimal(kvp.Value.A[1]),
                AskLotVolume = Convert.ToDecimal(kvp.Value.A[2]),

                BidBestPrice = Convert.ToDecimal(kvp.Value.B[0]),
                BidWholeLotVolume = Convert.ToDecimal(kvp.Value.B[1]),
                BidLotVolume = Convert.ToDecimal(kvp.Value.B[2]),

                LastClosePrice = Convert.ToDecimal(kvp.Value.C[0]),
                LastCloseLotVolume = Convert.ToDecimal(kvp.Value.C[1]),
                VolumeToday = Convert.ToDecimal(kvp.Value.V[0]),
                VolumeLast24Hours = Convert.ToDecimal(kvp.Value.V[1]),
                PriceToday = Convert.ToDecimal(kvp.Value.P[0]),
                PriceLast24Hours = Convert.ToDecimal(kvp.Value.P[1]),
                NumTradesToday = Convert.ToInt64(kvp.Value.T[0]),
                NumTradesLast24Hours = Convert.ToInt64(kvp.Value.T[1]),
                LowToday = Convert.ToDecimal(kvp.Value.L[0]),
                LowLast24Hours = Convert.ToDecimal(kvp.Value.L[1]),
                HighToday = Convert.ToDecimal(kvp.Value.H[0]),
                HighLast24Hours = Convert.ToDecimal(kvp.Value.H[1]),
                OpenToday = Convert.ToDecimal(kvp.Value.O),
            };
        }

        /// <summary>
        /// Replaces the REST pair name with the socket pair name, so the snapshot's Pair matches
        /// the key used by the spread subscribers.
        /// </summary>
        public async Task<KrakenSpotSpreadMessageSocket> GetSpreadSnapshot(string socket_pair)
        {
            var snapshotTickArray = await GetTickerInformation(socket_pair);
            snapshotTickArray.Pair = socket_pair;
            return new KrakenSpotSpreadMessageSocket(snapshotTickArray);
        }

        /// <summary>
        /// Works the same as GetSpreadSnapshot, but wraps the REST ticker in the socket ticker type
        /// used by the ticker subscribers and the cache.
        /// </summary>
        public async Task<KrakenSpotTickerMessageSocket> GetTickerSnapshot(string socket_pair)
        {
            var snapshotTickArray = await GetTickerInformation(socket_pair);
            snapshotTickArray.Pair = socket_pair;
            return new KrakenSpotTickerMessageSocket(snapshotTickArray);
        }

        /// <summary>
        /// Requests one recent trade for the pair and converts its positional row into a
        /// single-element trade message under the socket pair name. It throws if the pair is
        /// unknown or no trade row comes back.
        /// </summary>
        public async Task<KrakenSpotTradesMessage> GetTradeSnapshot(string socket_pair)
        {
            if (KrakenSocketToRestSymbolExchangeLookup.TryGetValue(socket_pair, out var rest_pair) == false)
                throw new Exception("Could not retrieve rest_pair from socket_pair " + socket_pair + " on Exchange " + ExchangeName.ToString());

            // https://docs.kraken.com/rest/#tag/Market-Data/operation/getRecentTrades
            QueryParameters qp = new()
            {
                EndPoint = "/0/public/Trades",
                Method = HttpMethod.GET,
                PerformAuthentication = false,
            };
            qp.Parameters.Add("pair", rest_pair);
            qp.Parameters.Add("count", "1");
            // Result values are typed as object because the pair's trade rows are re-read below as
            // text. The first result entry is assumed to be the trade list.
            QueryResponseBase<KrakenSpotResponse<Dictionary<string, object>>> response = await Requestor.Query<KrakenSpotResponse<Dictionary<string, object>>>(qp);
            var latestTrade = response.Result.Result.FirstOrDefault();
            // Serializes the first entry's value back to text, parses it as a list of string rows
            // and takes the first row. An empty row list yields null, but an empty result
            // dictionary would already fail at latestTrade.Value.
            var list = SWSerializer.Deserialize<List<List<string>>>(latestTrade.Value.ToString(), null)?.FirstOrDefault();
            if (list is null)
            {
                // Fills the response's ExchangeError from the query, then replaces its message
                // with a pair-specific one before throwing it as an ExchangeException.
                Requestor.PopulateExchangeErrorFromQueryParameters(qp, response, "GetTradeSnapshot");
                response.ExchangeError.ExchangeErrorMessage = $"No latest trade found for pair {socket_pair}.";
                throw new ExchangeException(response.ExchangeError);
            }

            KrakenSpotTradesMessage asset = new KrakenSpotTradesMessage
            {
                Pair = socket_pair,
                Trades = new KrakenSpotTradeValues[1]
            };

            // Row positions are price, volume, time, side, order type, misc and trade id. A row
            // shorter than seven elements throws ArgumentOutOfRangeException.
            asset.Trades[0] = new KrakenSpotTradeValues
            {
                Price = Convert.ToDecimal(list[0]),
                Volume = Convert.ToDecimal(list[1]),
                Time = Convert.ToDecimal(list[2]),
                Side = list[3],
                OrderType = list[4],
                Misc = list[5],
                TradeId = list[6],
            };

            return asset;
        }

        public async Task<KrakenSpotSystemStatus> GetSystemStatus()
        {
            // https://docs.kraken.com/rest/#tag/Market-Data/operation/getSystemStatus
            QueryParameters qp = new()
            {
                EndPoint = "/0/public/SystemStatus",
                Method = HttpMethod.GET,
                PerformAuthentication = false,
            };

            // Returns the Kraken result payload without any checking, so it is null if the payload
            // is null.
            return (await Requestor.Query<KrakenSpotResponse<KrakenSpotSystemStatus>>(qp)).Result.Result;
        }


        #endregion

        #region Public Socket Calls

        /// <summary>
        /// Passes the spread subscriber set, a lambda that forwards the subscribe type and symbol
        /// to the socket, and GetSpreadSnapshot as the snapshot function.
        /// </summary>
        public async Task SubscribeToSpreadFeed(SWSubscribeType subscribeType, string symbolExchange, Func<KrakenSpotSpreadMessageSocket, Task> callBack)
        {
            await SubscribeToMarketDataTopic(_spreadSubscribers, subscribeType, symbolExchange, callBack,
                (swType, s) => _krakenSpotBosSocket.SubscribeToSpreadFeed(swType, s),
                GetSpreadSnapshot);
        }

        public async Task SubscribeToTickerFeed(SWSubscribeType subscribeType, string symbolExchange, Func<KrakenSpotTickerMessageSocket, Task> callBack)
        {
            // Like the spread feed, but it also passes the _tickers cache that
            // HandleTickerFeedMessage keeps current.
            await SubscribeToMarketDataTopic(_tickerSubscribers, subscribeType, symbolExchange, callBack,
                (swType, s) => _krakenSpotBosSocket.SubscribeToTickerFeed(swType, s),
                GetTickerSnapshot, _tickers);
        }

        /// <summary>
        /// Shares the same ticker subscriber set, socket call and cache as SubscribeToTickerFeed,
        /// but passes no snapshot function.
        /// </summary>
        public async Task SubscribeToTickerFeedForCurrencyConverter(SWSubscribeType subscribeType, string symbolExchange, Func<KrakenSpotTickerMessageSocket, Task> callBack)
        {
            await SubscribeToMarketDataTopic(_tickerSubscribers, subscribeType, symbolExchange, callBack,
                (swType, s) => _krakenSpotBosSocket.SubscribeToTickerFeed(swType, s),
                null, _tickers);
        }

        public async Task SubscribeToTradeFeed(SWSubscribeType subscribeType, string symbolExchange, Func<KrakenSpotTradesMessage, Task> callBack)
        {
            await SubscribeToMarketDataTopic(_tradeSubscribers, subscribeType, symbolExchange, callBack,
                (swType, s) => _krakenSpotBosSocket.SubscribeToTradeFeed(swType, s),
                GetTradeSnapshot);
        }

        /// <summary>
        /// No snapshot function is passed, because book snapshots arrive over the socket and are
        /// routed by HandleMessage.
        /// </summary>
        public async Task SubscribeToOrderbook25(SWSubscribeType subscribeType, string symbolExchange, Func<KrakenSpotOrderBookUpdate, Task> callBack)
        {
            await SubscribeToMarketDataTopic(_orderbookSubscribers, subscribeType, symbolExchange, callBack,
                (swType, s) => _krakenSpotBosSocket.SubscribeToOrderBookFeed25(swType, s), null);
        }

        public async Task SubscribeToOrderbook1000(SWSubscribeType subscribeType, string symbolExchange, Func<KrakenSpotOrderBookUpdate, Task> callBack)
        {
            await SubscribeToMarketDataTopic(_fullOrderbookSubscribers, subscribeType, symbolExchange, callBack,
                (swType, s) => _krakenSpotBosSocket.SubscribeToOrderBookFeed1000(swType, s), null);
        }

        /// <summary>
        /// Every socket message for this provider enters here. A message must be a JSON array, and
        /// null or non-array input is rejected with a warning logged once.
        /// </summary>
        public async Task HandleMessage(string channel, JsonElement? tokenArray)
        {
            if (tokenArray is null || tokenArray.Value.ValueKind != JsonValueKind.Array)
            {
                await Logger.LogWarningMessageOnce("KrakenSpot received an invalid token array.", tokenArray?.ToString() ?? "null");
                return;
            }

            JsonElement token = tokenArray.Value;

            switch (channel)
            {
                case "ticker":
                    await HandleTickerFeedMessage(token);
                    break;
                case "trade":
                    await HandleTradeFeedMessage(token);
                    break;
                case "spread":
                    await HandleSpreadFeedMessage(token);
                    break;
                // Book messages are told apart by the first property of element 1: "as" or "bs"
                // marks a snapshot, and "a" or "b" marks an incremental update. Any other book
                // shape falls to default. The guard indexes token[1], so a book array with fewer
                // than two elements throws here.
                case "book" when token[1].ValueKind == JsonValueKind.Object
                                   && token[1].EnumerateObject().Any()
                                   && token[1].EnumerateObject().First().Name is "as" or "bs":
                    await HandleOrderBookSnapshot(token);
                    break;
                case "book" when token[1].ValueKind == JsonValueKind.Object
                                   && token[1].EnumerateObject().Any()
                                   && token[1].EnumerateObject().First().Name is "a" or "b":
                    await HandleOrderBookUpdate(token);
                    break;
                default:
                    await Logger.LogWarningMessageOnce("KrakenSpot has received an unhandled message type inside MarketDataProvider.", $"{token}");
                    break;
            }
        }

        /// <summary>
        /// The cache is updated before subscribers are notified, so a callback that reads the cache
        /// sees the new values.
        /// </summary>
        private async Task HandleTickerFeedMessage(JsonElement? tokenArray)
        {
            var kt = new KrakenSpotTickerMessageSocket(tokenArray);

            UpdateTicker(kt);

            var exchangeInstrumentKindList = new List<ExchangeInstrumentKind>
            {
                ExchangeInstrumentKind.Spot, ExchangeInstrumentKind.Margin
            };

            foreach (var exchangeInstrumentKind in exchangeInstrumentKindList)
            {
                // The lookup depends only on the pair, and the break after notifying means each
                // message reaches its callbacks at most once.
                if (_tickerSubscribers.TryGetValue(kt.Pair, out var subscribers) == false)
                    continue;

                // ToList copies the current callbacks, so a subscriber added or removed during
                // notification does not affect this pass.
                await this.NotifyChanged(subscribers.ToList(), kt);
                break;
            }
        }

        private async Task HandleTradeFeedMessage(JsonElement? tokenArray)
        {
            var kt = new KrakenSpotTradesMessage(tokenArray);
            if (_tradeSubscribers.TryGetValue(kt.Pair, out var subscribers) == false)
                return;

            // Messages for pairs with no trade subscribers are dropped; this handler keeps no
            // cache.
            await this.NotifyChanged(subscribers.ToList(), kt);
        }

        private async Task HandleSpreadFeedMessage(JsonElement? tokenArray)
        {
            var kt = new KrakenSpotSpreadMessageSocket(tokenArray);
            if (_spreadSubscribers.TryGetValue(kt.Pair, out var subscribers) == false)
                return;

            await this.NotifyChanged(subscribers.ToList(), kt);
        }

        /// <summary>
        /// Sends a book snapshot to the deep or shallow book subscribers according to its channel
        /// name. A snapshot on any other depth, or for a pair with no subscribers, is dropped.
        /// </summary>
        private async Task HandleOrderBookSnapshot(JsonElement? tokenArray)
        {
            var kt = new KrakenSpotBookSnapshotMessage(tokenArray);
            if (kt.ChannelName == $"book-{FullOrderBookDepth}" && _fullOrderbookSubscribers.TryGetValue(kt.Pair, out var subscribers))
                await this.NotifyChanged(subscribers.ToList(), kt);
            else if (kt.ChannelName == $"book-{OrderBookDepth}" && _orderbookSubscribers.TryGetValue(kt.Pair, out var subscribers2))
                await this.NotifyChanged(subscribers2.ToList(), kt);
        }

        private async Task HandleOrderBookUpdate(JsonElement? tokenArray)
        {
            // Routes updates with the same channel-name rule as snapshots, so update and snapshot
            // subscribers for a depth are the same set.
            var kt = new KrakenSpotBookUpdateMessage(tokenArray);
            if (kt.ChannelName == $"book-{FullOrderBookDepth}" && _fullOrderbookSubscribers.TryGetValue(kt.Pair, out var subscribers))
                await this.NotifyChanged(subscribers.ToList(), kt);
            else if (kt.ChannelName == $"book-{OrderBookDepth}" && _orderbookSubscribers.TryGetValue(kt.Pair, out var subscribers2))
                await this.NotifyChanged(subscribers2.ToList(), kt);
        }

        /// <summary>
        /// The first message for a pair is stored as the cached object itself. Later messages copy
        /// their values into that same instance instead of replacing it, so anything holding the
        /// cached ticker sees the new values.
        /// </summary>
        private void UpdateTicker(KrakenSpotTickerMessageSocket newTicker)
        {
            if (!_tickers.TryGetValue(newTicker.Pair, out var ticker))
            {
                _tickers.TryAdd(newTicker.Pair, newTicker);
                return;
            }

            UpdateBestPriceVolume(ticker.Ask, newTicker.Ask);
            UpdateBestPriceVolume(ticker.Bid, newTicker.Bid);
            UpdateClosePriceVolume(ticker.Close, newTicker.Close);
            UpdateTodayAnd24HourValue(ticker.Volume, newTicker.Volume);
            UpdateTodayAnd24HourValue(ticker.VolumeWeightedAveragePrice, newTicker.VolumeWeightedAveragePrice);
            UpdateTodayAnd24HourValue(ticker.Trades, newTicker.Trades);
            UpdateTodayAnd24HourValue(ticker.LowPrice, newTicker.LowPrice);
            UpdateTodayAnd24HourValue(ticker.HighPrice, newTicker.HighPrice);
            UpdateTodayAnd24HourValue(ticker.OpenPrice, newTicker.OpenPrice);
        }

        /// <summary>
        /// This and the two helpers below copy values field by field into the existing object. They
        /// assume neither argument is null.
        /// </summary>
        private void UpdateBestPriceVolume(BestPriceVolume existingVolume, BestPriceVolume newVolume)
        {
            existingVolume.BestPrice = newVolume.BestPrice;
            existingVolume.WholeLotVolume = newVolume.WholeLotVolume;
            existingVolume.LotVolume = newVolume.LotVolume;
        }

        private void UpdateClosePriceVolume(ClosePriceVolume existingClose, ClosePriceVolume newClose)
        {
            existingClose.Price = newClose.Price;
            existingClose.LotVolume = newClose.LotVolume;
        }

        private void UpdateTodayAnd24HourValue<TValue>(TodayAnd24HourValue<TValue> existingValue, TodayAnd24HourValue<TValue> newValue)
        {
            existingValue.Today = newValue.Today;
            existingValue.Last24Hours = newValue.Last24Hours;
        }

        /// <summary>
        /// This method is used to refresh the orderbook
        /// </summary>
        /// <param name="symbolExchange"></param>
        /// <returns></returns>
        public async Task RefreshOrderBook(string symbolExchange)
        {
            // Unsubscribes and then resubscribes the 25-level book feed for the symbol. The
            // subscriber sets are left untouched, so existing callbacks receive the restarted
            // feed's messages.
            await _krakenSpotBosSocket.SubscribeToOrderBookFeed25(SWSubscribeType.UnSubscribe, symbolExchange);
            await Logger.Warn($"Refreshing KrakenSpot OrderBook for symbolExchange {symbolExchange}");
            await _krakenSpotBosSocket.SubscribeToOrderBookFeed25(SWSubscribeType.Subscribe, symbolExchange);
        }

        /// <summary>
        /// This method is used to refresh the orderbook
        /// </summary>
        /// <param name="symbolExchange"></param>
        /// <returns></returns>
        public async Task RefreshFullOrderBook(string symbolExchange)
        {
            // Works like RefreshOrderBook, but for the 1000-level book feed.
            await _krakenSpotBosSocket.SubscribeToOrderBookFeed1000(SWSubscribeType.UnSubscribe, symbolExchange);
            await Logger.Warn($"Refreshing KrakenSpot FullOrderBook for symbolExchange {symbolExchange}");
            await _krakenSpotBosSocket.SubscribeToOrderBookFeed1000(SWSubscribeType.Subscribe, symbolExchange);
        }

        #endregion

        #region Dispose

        public override void Dispose()
        {
            // The timer is disposed and nulled first, so a tick that is already running finds the
            // field null and does not re-arm it.
            _publicDataUpdateTimer?.Dispose();
            _publicDataUpdateTimer = null;

            if (_krakenSpotBosSocket is not null)
            {
                // The stability handler is detached before the socket is disposed, so no report
                // reaches this provider during or after disposal.
                _krakenSpotBosSocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
                _krakenSpotBosSocket.Dispose();
            }

            // Clears the ticker, 25-level and 1000-level subscriber sets before the base type
            // disposes.
            _tickerSubscribers.Clear();
            _orderbookSubscribers.Clear();
            _fullOrderbookSubscribers.Clear();
            base.Dispose();
        }

        #endregion
    }
}
