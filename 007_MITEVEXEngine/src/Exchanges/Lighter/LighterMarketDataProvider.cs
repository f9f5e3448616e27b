/*
 * Lighter exchange market data: it loads market and asset reference data over REST, refreshes it
 * once a minute, and streams live data from a single websocket. Init must run first. It starts
 * both HTTP requestors, sets up the rate limits, fills the market maps, and only then opens the
 * socket. The subscribe methods look markets up in those maps. Socket messages go through
 * ProcessWebSocketMessage, which picks a handler by channel. Each handler updates the shared
 * caches and awaits every callback registered for that symbol or market index. Perp and spot stats
 * are keyed by symbol, while trades, BBOs, order books and candles are keyed by the market index
 * as a string.
 */
using ConcurrentCollections;
using log4net.Plugin;
using MessagePack;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json.Nodes;
using System.Web;
using System.Numerics;
using MITEVEX.Engine.Exchanges.Sockets;

namespace MITEVEX.Engine.Exchanges.Lighter;

public class LighterMarketDataProvider : MarketDataProviderBase
{
    /// <summary>
    /// Explorer requestor, taken from the base requestor passed to the constructor; it serves the
    /// market list.
    /// </summary>
    private LighterExplorerHttpRequestor _explorerRequestor;
    /// <summary>
    /// Mainnet requestor built here; it serves asset details, trades, candles, order books and
    /// funding history.
    /// </summary>
    private LighterMainnetHttpRequestor _mainNetRequestor;
    /// <summary>
    /// Re-cast on every access, so it throws if the base requestor's sync context is a different
    /// type.
    /// </summary>
    private LighterSyncContext _syncContext => (LighterSyncContext)Requestor.SyncContext;
    /// <summary>
    /// The one socket shared by every live subscription; created in Init and released in Dispose.
    /// </summary>
    private LighterMarketDataWebSocket _lighterBosSocket;

    /// <summary>
    /// One-shot timer, re-armed after each tick so refreshes never overlap.
    /// </summary>
    private System.Threading.Timer _publicDataUpdateTimer;

    /// <summary>
    /// Callbacks that receive the full list of perp stats from each market_stats message.
    /// </summary>
    private ConcurrentHashSet<Func<List<LighterPerpMarketStat>, Task>> _allPerpMarketStatsSubscribers = new ConcurrentHashSet<Func<List<LighterPerpMarketStat>, Task>>();
    /// <summary>
    /// Per-symbol perp stat callbacks, keyed by symbol and not by market index.
    /// </summary>
    private SWConcDictionary<string, ConcurrentHashSet<Func<LighterPerpMarketStat, Task>>> _perpMarketStatsSubscribersBySymbolExchange = new SWConcDictionary<string, ConcurrentHashSet<Func<LighterPerpMarketStat, Task>>>();
    /// <summary>
    /// Last perp stat seen for each symbol; it serves as the snapshot for new symbol subscribers.
    /// </summary>
    private SWConcDictionary<string, LighterPerpMarketStat> _perpMarketStats = new SWConcDictionary<string, LighterPerpMarketStat>();

    private ConcurrentHashSet<Func<List<LighterSpotMarketStat>, Task>> _allSpotMarketStatsSubscribers = new ConcurrentHashSet<Func<List<LighterSpotMarketStat>, Task>>();
    private SWConcDictionary<string, ConcurrentHashSet<Func<LighterSpotMarketStat, Task>>> _spotMarketStatsSubscribersBySymbolExchange = new SWConcDictionary<string, ConcurrentHashSet<Func<LighterSpotMarketStat, Task>>>();
    private SWConcDictionary<string, LighterSpotMarketStat> _spotMarketStats = new SWConcDictionary<string, LighterSpotMarketStat>();

    /// <summary>
    /// Trade, BBO, order book and candle maps below are keyed by market index text, matching the
    /// socket channel parameter.
    /// </summary>
    private SWConcDictionary<string, ConcurrentHashSet<Func<List<LighterTrade>, Task>>> _tradeSubscribers = new SWConcDictionary<string, ConcurrentHashSet<Func<List<LighterTrade>, Task>>>();
    private SWConcDictionary<string, ConcurrentHashSet<Func<LighterBBO, Task>>> _bboSubscribers = new SWConcDictionary<string, ConcurrentHashSet<Func<LighterBBO, Task>>>();
    /// <summary>
    /// Newest BBO per market index; ProcessBBO uses its nonce to drop stale updates.
    /// </summary>
    private SWConcDictionary<string, LighterBBO> _latestBBOs = new SWConcDictionary<string, LighterBBO>();

    private SWConcDictionary<string, ConcurrentHashSet<Func<LighterOrderBookMessage, Task>>> _orderBookSubscribers = new SWConcDictionary<string, ConcurrentHashSet<Func<LighterOrderBookMessage, Task>>>();
    private SWConcDictionary<ExchangeCandleSubscription, ConcurrentHashSet<Func<LighterWebSocketCandleMessage, Task>>> _candleSubscribers = new SWConcDictionary<ExchangeCandleSubscription, ConcurrentHashSet<Func<LighterWebSocketCandleMessage, Task>>>();

    /// <summary>
    /// Symbol to market, used to turn a caller's symbol into the market index the socket and REST
    /// calls need.
    /// </summary>
    internal SWConcDictionary<string, LighterMarket> LighterMarketsBySymbol = new SWConcDictionary<string, LighterMarket>();
    /// <summary>
    /// Reverse map from market index to symbol, used when a BBO snapshot is built from REST.
    /// </summary>
    internal SWConcDictionary<int, string> LighterMarketIdToSymbolExchange = new SWConcDictionary<int, string>();

    /// <summary>
    /// Asset details keyed by asset symbol, with the id-to-symbol map below; both are filled by
    /// UpdateAssets.
    /// </summary>
    internal SWConcDictionary<string, LighterAssetDetail> LighterAssets = new SWConcDictionary<string, LighterAssetDetail>();
    internal SWConcDictionary<int, string> LighterAssetIdToAssetString = new SWConcDictionary<int, string>();

    public LighterMarketDataProvider(HttpRequestorBase requestor, ServicePackages.ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(requestor, exchangeServicePackage, subWay, sWFunnel)
    {
        // The cast requires the base requestor to be the explorer requestor; any other type throws
        // here.
        _explorerRequestor = (LighterExplorerHttpRequestor)requestor;
        // The mainnet requestor shares the explorer's key, sync context and REST logger.
        _mainNetRequestor = new LighterMainnetHttpRequestor(Requestor.Key, Requestor.SyncContext, requestor.RestLogger, _exchangeServicePackage);
    }

    public override async Task Init()
    {
        // Both requestors start before any query runs, and the market maps are filled before the
        // socket opens, so subscribe calls can find markets.
        await _explorerRequestor.Init(false);
        await _mainNetRequestor.Init(false);
        SetupPublicRateLimitModel();

        await UpdateExchangeCurrenciesAndSymbols();
        await UpdateAssets();

        // This constructor leaves the timer disabled; the Change call below arms it for a single
        // run one minute later.
        _publicDataUpdateTimer = new System.Threading.Timer(_publicDataUpdateTimer_Tick);
        _publicDataUpdateTimer.Change(TimeUtils.MS_IN_MINUTE, Timeout.Infinite);

        // Messages from the socket come back through ProcessWebSocketMessage.
        _lighterBosSocket = new LighterMarketDataWebSocket(ProcessWebSocketMessage, Requestor.Key, Logger, _exchangeServicePackage, _sWFunnel);
        await _lighterBosSocket.Connect();
        _lighterBosSocket.BosSocketStabilityReport += OnBosSocketStabilityReport;
        // Subscribes to all market stats at once, which feeds ProcessPerpMarketStats and
        // ProcessSpotMarketStats for every symbol.
        await _lighterBosSocket.SubscribeToAllMarketStatsForCurrencyConverterPrices();
    }

    private void SetupPublicRateLimitModel()
    {
        // Token-bucket limits under two topic names, each refilling once a minute up to its own
        // limit.
        Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, Requestor.HttpRequestorId, "ExplorerTopic", true, LighterSyncContext.ExplorerLimit, LighterSyncContext.ExplorerLimit, TimeUtils.MS_IN_MINUTE, _syncContext.DefaultPercentageQueueLengthToNotify);
        Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, Requestor.HttpRequestorId, "MainNetStandardTopic", true, LighterSyncContext.StandardMainNetLimit, LighterSyncContext.StandardMainNetLimit, TimeUtils.MS_IN_MINUTE, _syncContext.DefaultPercentageQueueLengthToNotify);
    }

    /// <summary>
    /// Async void so it can serve as a timer callback. Every exception is caught here, because one
    /// escaping would not be observed by any caller.
    /// </summary>
    private async void _publicDataUpdateTimer_Tick(object state)
    {
        try
        {
            // Skips the refresh while the exchange was offline at the last check; the finally
            // block still re-arms the timer.
            if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
            {
                return;
            }

            await UpdateExchangeCurrenciesAndSymbols();
            await UpdateAssets();
        }
        catch (Exception ex)
        {
            try
            {
                // The inner try keeps a failure to log from escaping the callback.
                await Logger.Error(ex, "_publicDataUpdateTimer_Tick");
            }
            catch (Exception)
            {
            }
        }
        finally
        {
            // Re-armed only after the refresh finishes or fails, so the next run starts one minute
            // after this one ends. The null check covers a timer already cleared by Dispose.
            _publicDataUpdateTimer?.Change(TimeUtils.MS_IN_MINUTE, Timeout.Infinite);
        }
    }

    private async Task UpdateExchangeCurrenciesAndSymbols()
    {
        // The market list comes from the explorer requestor; asset details come from mainnet.
        var response = await GetLighterMarkets();

        // Sorted by symbol before both maps are rebuilt from the same list.
        response = response.OrderBy(x => x.Symbol).ToList();
        // Both maps are built from one response so symbol and market index stay matched. The
        // update events fire only after both are set.
        LighterMarketsBySymbol.UpdateToOnly(new SWConcDictionary<string, LighterMarket>(response.Select(x => new KeyValuePair<string, LighterMarket>(x.Symbol, x))));
        LighterMarketIdToSymbolExchange.UpdateToOnly(new SWConcDictionary<int, string>(response.Select(x => new KeyValuePair<int, string>(x.MarketIndex, x.Symbol))));
        InvokeExchangeCurrenciesUpdated();
        InvokeExchangeInstrumentsUpdated();
    }

    /// <summary>
    /// Entries are added or overwritten, never removed, so an asset missing from a later response
    /// stays cached.
    /// </summary>
    private async Task UpdateAssets()
    {
        var response = await GetLighterAssetDetails();

        foreach (var assetDetail in response.AssetDetails)
        {
            LighterAssetIdToAssetString[assetDetail.AssetId] = assetDetail.Symbol;
            LighterAssets[assetDetail.Symbol] = assetDetail;
        }
    }

    /// <summary>
    /// Queries the mainnet requestor with a single-space endpoint and returns only the result part.
    /// </summary>
    internal async Task<LighterMainetStatus> GetMainNetStatus()
    {
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = " ";
        qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
        var response = await _mainNetRequestor.Query<LighterMainetStatus>(qp);
        return response.Result;
    }

    internal async Task<List<LighterMarket>> GetLighterMarkets()
    {
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "api/markets";
        qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
        var response = await _explorerRequestor.Query<List<LighterMarket>>(qp);
        return response.Result;
    }

    internal async Task<LighterAssetDetails> GetLighterAssetDetails()
    {
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v1/assetDetails";
        qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
        var response = await _mainNetRequestor.Query<LighterAssetDetails>(qp);
        return response.Result;
    }

    /// <summary>
    /// The market index arrives as text and is parsed, so non-numeric input throws FormatException.
    /// The limit of 1 asks for the newest trade only; this is the snapshot source for trade
    /// subscriptions.
    /// </summary>
    internal async Task<List<LighterTrade>> GetLastTrade(string marketIndex)
    {
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v1/recentTrades";
        qp.Parameters.Add("market_id", int.Parse(marketIndex));
        qp.Parameters.Add("limit", 1);
        qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
        var rr = await _mainNetRequestor.Query<LighterRestTrades>(qp);
        return rr.Result.Trades;
    }


    /// <summary>
    /// Calls GetOrderBookDetails with no market id, so only the "all" filter is sent.
    /// </summary>
    internal async Task<LighterOrderBookDetails> GetAllOrderBookDetails()
    {
        return await GetOrderBookDetails();
    }

    /// <summary>
    /// Sends the candle window, count and timestamp flag as given. A null result becomes an empty
    /// list, so callers never get null.
    /// </summary>
    internal async Task<List<LighterRestCandle>> GetCandles(int marketId, long startTime, long endTime, string resolution, int countBack = 500, bool setTimestampToEnd = false)
    {
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "api/v1/candles";
        qp.Parameters.Add("market_id", marketId);
        qp.Parameters.Add("resolution", resolution);
        qp.Parameters.Add("start_timestamp", startTime);
        qp.Parameters.Add("end_timestamp", endTime);
        qp.Parameters.Add("count_back", countBack);
        qp.Parameters.Add("set_timestamp_to_end", setTimestampToEnd);
        qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
        var response = await _mainNetRequestor.Query<LighterRestCandles>(qp);
        return response.Result?.Candles ?? new List<LighterRestCandle>();
    }

    internal async Task<LighterOrderBookDetails> GetOrderBookDetails(int? marketId = null)
    {
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v1/orderBookDetails";

        // Without a market id the request covers every market.
        if (marketId != null)
        {
            qp.Parameters.Add("market_id", marketId);
        }

        qp.Parameters.Add("filter", "all");
        qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
        var response = await _mainNetRequestor.Query<LighterOrderBookDetails>(qp);
        return response.Result;
    }

    /// <summary>
    /// Returns null for an unknown symbol. It also returns null unless exactly one perp or exactly
    /// one spot entry comes back; perp is checked first.
    /// </summary>
    internal async Task<LighterOrderbookDetail> GetOrderbookDetailFromSymbolExchange(string symbolExchange)
    {
        if (!LighterMarketsBySymbol.TryGetValue(symbolExchange, out var market))
        {
            return null;
        }

        var result = await GetOrderBookDetails(market.MarketIndex);

        if (result.PerpOrderBookDetails.Count == 1)
        {
            return result.PerpOrderBookDetails.First();
        }

        if (result.SpotOrderBookDetails.Count == 1)
        {
            return result.SpotOrderBookDetails.First();
        }

        return null;
    }

    /// <summary>
    /// Fetches one level per side of the book for the symbol's market; returns null for an unknown
    /// symbol.
    /// </summary>
    internal async Task<LighterRestOrderBookResponse> GetBBOViaRest(string symbolExhange)
    {
        if (LighterMarketsBySymbol.TryGetValue(symbolExhange, out var market))
        {
            return await GetRestOrderbook(market.MarketIndex, 1);
        }

        return null;
    }

    internal async Task<LighterRestOrderBookResponse> GetRestOrderbook(int marketId, int numResults)
    {
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v1/orderBookOrders";
        qp.Parameters.Add("market_id", marketId);
        qp.Parameters.Add("limit", numResults);
        qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;
        var response = await _mainNetRequestor.Query<LighterRestOrderBookResponse>(qp);
        return response.Result;
    }

    /// <summary>
    /// Pages backwards in time with hourly resolution, up to 1000 entries a page. Results are
    /// appended page by page, so each later page holds older data than the one before.
    /// </summary>
    internal async Task<List<LighterHistoricalFundingRate>> GetHistoricalFundingRates(int marketIndex, long startTimeStamp, long endTimeStamp)
    {
        List<LighterHistoricalFundingRate> historicalFundingRates = new List<LighterHistoricalFundingRate>();
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v1/fundings";
        qp.Parameters.Add("market_id", marketIndex);
        qp.Parameters.Add("resolution", "1h");
        qp.Parameters.Add("start_timestamp", startTimeStamp);
        qp.Parameters.Add("end_timestamp", endTimeStamp);
        qp.Parameters.Add("count_back", 1000);
        qp.Method = MITEVEX.Models.EngineModels.HttpMethod.GET;

        do
        {
            var response = await _mainNetRequestor.Query<LighterHistoricalFundingResponse>(qp);

            // An empty or null page ends the loop; without this check an empty page would fail on
            // First.
            if (response.Result.Fundings == null || response.Result.Fundings.Count == 0)
            {
                break;
            }

            historicalFundingRates.AddRange(response.Result.Fundings);
            endTimeStamp = response.Result.Fundings.First().Timestamp;
            // The oldest timestamp on this page becomes the new upper bound, so each request walks
            // further back in time. The loop stops when a page comes back empty or that bound is
            // no longer after startTimeStamp. Example: with start 1000, a page whose first entry
            // is at 5000 makes the next request use end_timestamp 4999.
            qp.Parameters.AddOrOverride("end_timestamp", endTimeStamp - 1);
        }
        while (endTimeStamp > startTimeStamp);

        return historicalFundingRates;
    }

    #region Subscriptions

    /// <summary>
    /// The subscribe type picks between add and remove, and both complete synchronously. A set
    /// ignores duplicate adds, and removing an absent callback does nothing.
    /// </summary>
    internal Task SubscribeToAllLighterPerpMarketStats(MITEVEX.Models.EngineModels.SWSubscribeType subscribeType, Func<List<LighterPerpMarketStat>, Task> callback)
    {
        if (subscribeType == MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe)
        {
            _allPerpMarketStatsSubscribers.Add(callback);
        }
        else
        {
            _allPerpMarketStatsSubscribers.TryRemove(callback);
        }            

        return Task.CompletedTask;
    }

    /// <summary>
    /// Creates the symbol's subscriber set ahead of the base helper if none exists. Passes no
    /// socket subscribe, because market stats already stream for all symbols from Init; the cached
    /// stat serves as the lookup.
    /// </summary>
    internal async Task SubscribeToLighterPerpMarketStats(MITEVEX.Models.EngineModels.SWSubscribeType subscribeType, string symbolExchange, Func<LighterPerpMarketStat, Task> callback)
    {
        _perpMarketStatsSubscribersBySymbolExchange.TryGetValue(symbolExchange, out var subscribers);
        if (subscribers == null)
        {
            subscribers = new ConcurrentHashSet<Func<LighterPerpMarketStat, Task>>();
            _perpMarketStatsSubscribersBySymbolExchange.TryAdd(symbolExchange, subscribers);
        }

        await SubscribeToMarketDataTopic(_perpMarketStatsSubscribersBySymbolExchange, subscribeType, symbolExchange, callback, null, LookupLighterPerpMarketStat, _perpMarketStats);
    }

    internal Task SubscribeToAllLighterSpotMarketStats(MITEVEX.Models.EngineModels.SWSubscribeType subscribeType, Func<List<LighterSpotMarketStat>, Task> callback)
    {
        if (subscribeType == MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe)
        {
            _allSpotMarketStatsSubscribers.Add(callback);
        }
        else
        {
            _allSpotMarketStatsSubscribers.TryRemove(callback);
        }   
        
        return Task.CompletedTask;
    }

    internal async Task SubscribeToLighterSpotMarketStats(MITEVEX.Models.EngineModels.SWSubscribeType subscribeType, string symbolExchange, Func<LighterSpotMarketStat, Task> callback)
    {
        _spotMarketStatsSubscribersBySymbolExchange.TryGetValue(symbolExchange, out var subscribers);
        if (subscribers == null)
        {
            subscribers = new ConcurrentHashSet<Func<LighterSpotMarketStat, Task>>();
            _spotMarketStatsSubscribersBySymbolExchange.TryAdd(symbolExchange, subscribers);
        }

        await SubscribeToMarketDataTopic(_spotMarketStatsSubscribersBySymbolExchange, subscribeType, symbolExchange, callback, null, LookupLighterSpotMarketStat, _spotMarketStats);
    }

    /// <summary>
    /// Unknown symbols are ignored without error. The market index text is the key, the socket
    /// trade subscribe is the feed, and GetLastTrade provides the REST snapshot.
    /// </summary>
    internal async Task SubscribeToTrades(MITEVEX.Models.EngineModels.SWSubscribeType subscribeType, string symbolExchange, Func<List<LighterTrade>, Task> callBack)
    {
        if (LighterMarketsBySymbol.TryGetValue(symbolExchange, out var market))
        {
            await SubscribeToMarketDataTopic(_tradeSubscribers, subscribeType, market.MarketIndex.ToString(), callBack, _lighterBosSocket.SubscribeToTrades, GetLastTrade);
        }
    }

    /// <summary>
    /// Same shape as trades. The snapshot comes from CreateBBO, and _latestBBOs is the cache that
    /// ProcessBBO also updates.
    /// </summary>
    internal async Task SubscribeToBBO(MITEVEX.Models.EngineModels.SWSubscribeType subscribeType, string symbolExchange, Func<LighterBBO, Task> callBack)
    {
        if (LighterMarketsBySymbol.TryGetValue(symbolExchange, out var market))
        {
            await SubscribeToMarketDataTopic(_bboSubscribers, subscribeType, market.MarketIndex.ToString(), callBack, _lighterBosSocket.SubscribeToTicker, CreateBBO, _latestBBOs);
        }
    }

    /// <summary>
    /// No snapshot function is passed, so order book subscribers get only socket messages.
    /// </summary>
    internal async Task SubscribeToOrderBook(MITEVEX.Models.EngineModels.SWSubscribeType subscribeType, string symbolExchange, Func<LighterOrderBookMessage, Task> callBack)
    {
        if (LighterMarketsBySymbol.TryGetValue(symbolExchange, out var market))
        {
            await SubscribeToMarketDataTopic(_orderBookSubscribers, subscribeType, market.MarketIndex.ToString(), callBack, _lighterBosSocket.SubscribeToOrderbook);
        }
    }

    /// <summary>
    /// Overwrites the caller's SymbolExchange with the market index, so the object the caller
    /// passed is changed. The subscription key then uses the index, as the socket channel does.
    /// </summary>
    internal async Task SubscribeToCandles(MITEVEX.Models.EngineModels.SWSubscribeType subscribeType, ExchangeCandleSubscription exchangeCandleSubscription, Func<LighterWebSocketCandleMessage, Task> callBack)
    {
        if (LighterMarketsBySymbol.TryGetValue(exchangeCandleSubscription.SymbolExchange, out var market))
        {
            exchangeCandleSubscription.SymbolExchange = market.MarketIndex.ToString();
            await SubscribeToMarketCandles(_candleSubscribers, subscribeType, exchangeCandleSubscription, callBack, _lighterBosSocket.SubscribeToCandles);
        }
    }

    #endregion

    #region Websocket Message Handling

    /// <summary>
    /// pureChannel selects the handler, and lwb carries the split channel. Parameter 1 of that
    /// channel is taken as the market index key for trades, ticker and order book.
    /// </summary>
    private async Task ProcessWebSocketMessage(string pureChannel, string message, LighterWebSocketMessageBase lwb)
    {
        switch (pureChannel)
        {
            case "market_stats":
                var perpMarketStats = SWSerializer.Deserialize<LighterPerpMarketStats>(message);
                if (perpMarketStats == null)
                {
                    // Null results are logged once and then dropped, so one bad message does not
                    // stop later ones.
                    await Logger.LogWarningMessageOnce("LighterBosSocket deserialized a Perp Market Stats message to null. Please ask a developer to follow up on this: " + message.ToString());
                    break;
                }

                await ProcessPerpMarketStats(perpMarketStats);
                break;
            case "spot_market_stats":
                var spotMarketStats = SWSerializer.Deserialize<LighterSpotMarketStats>(message);
                if (spotMarketStats == null)
                {
                    await Logger.LogWarningMessageOnce("LighterBosSocket deserialized a Spot Market Stats message to null. Please ask a developer to follow up on this: " + message.ToString());
                    break;
                }

                await ProcessSpotMarketStats(spotMarketStats);
                break;
            case "trade":
                var trades = SWSerializer.Deserialize<LighterWebSocketTrades>(message);
                if (trades == null)
                {
                    await Logger.LogWarningMessageOnce("LighterBosSocket deserialized a Trades message to null. Please ask a developer to follow up on this: " + message.ToString());
                    break;
                }
                // Copies the channel parts onto the typed message so subscribers can read them.
                trades.SplitChannel = lwb.SplitChannel;
                await ProcessTrades(trades, lwb.TryGetParameterAtIndex(1));
                break;
            case "ticker":
                var bbo = SWSerializer.Deserialize<LighterBBO>(message);
                if (bbo == null)
                {
                    await Logger.LogWarningMessageOnce("LighterBosSocket deserialized a BBO message to null. Please ask a developer to follow up on this: " + message.ToString());
                    break;
                }
                bbo.SplitChannel = lwb.SplitChannel;
                await ProcessBBO(bbo, lwb.TryGetParameterAtIndex(1));
                break;
            case "order_book":
                var orderBookMessage = SWSerializer.Deserialize<LighterOrderBookMessage>(message);
                if (orderBookMessage == null)
                {
                    await Logger.LogWarningMessageOnce("LighterBosSocket deserialized an OrderBook message to null. Please ask a developer to follow up on this: " + message.ToString());
                    break;
                }
                orderBookMessage.SplitChannel = lwb.SplitChannel;
                await ProcessOrderBookMessage(orderBookMessage, lwb.TryGetParameterAtIndex(1));
                break;
            case "candle":
                // Null candle messages are dropped without a warning, unlike the other channels.
                var candleMessage = SWSerializer.Deserialize<LighterWebSocketCandleMessage>(message);
                if (candleMessage == null)
                {
                    break;
                }
                // Messages with no candles are not passed to subscribers.
                if (candleMessage.Candles == null || candleMessage.Candles.Count == 0)
                {
                    return;
                }
                candleMessage.SplitChannel = lwb.SplitChannel;
                await ProcessCandleMessage(candleMessage);
                break;
            default:
                await Logger.LogWarningMessageOnce("Lighter MarketDataProvider does not know how to process a websocket message from channel " + pureChannel + " yet. Please log a request for a developer to fix this.");
                break;
        }
    }

    /// <summary>
    /// Each stat is cached and sent to its symbol's subscribers in message order. The full batch
    /// then goes to the all-market subscribers. Subscriber sets are copied with ToList, so a
    /// subscribe or unsubscribe during notification does not change the loop.
    /// </summary>
    private async Task ProcessPerpMarketStats(LighterPerpMarketStats lighterPerpMarketStats)
    {
        var stats = new List<LighterPerpMarketStat>();

        foreach (var perpMarketStat in lighterPerpMarketStats.PerpMarketStats.Values)
        {
            _perpMarketStats[perpMarketStat.Symbol] = perpMarketStat;
            stats.Add(perpMarketStat);

            if (_perpMarketStatsSubscribersBySymbolExchange.TryGetValue(perpMarketStat.Symbol, out var subscribers))
            {
                await NotifyChanged(subscribers.ToList(), perpMarketStat);
            }
        }

        await NotifyChanges(_allPerpMarketStatsSubscribers.ToList(), stats);
    }

    /// <summary>
    /// Same flow as the perp handler, with spot caches and subscriber sets.
    /// </summary>
    private async Task ProcessSpotMarketStats(LighterSpotMarketStats lighterSpotMarketStats)
    {
        var stats = new List<LighterSpotMarketStat>();

        foreach (var spotMarketStat in lighterSpotMarketStats.SpotMarketStats.Values)
        {
            _spotMarketStats[spotMarketStat.Symbol] = spotMarketStat;
            stats.Add(spotMarketStat);

            if (_spotMarketStatsSubscribersBySymbolExchange.TryGetValue(spotMarketStat.Symbol, out var subscribers))
            {
                await NotifyChanged(subscribers.ToList(), spotMarketStat);
            }
        }

        await NotifyChanges(_allSpotMarketStatsSubscribers.ToList(), stats);
    }

    /// <summary>
    /// Trades for a market index with no subscriber set are dropped.
    /// </summary>
    private async Task ProcessTrades(LighterWebSocketTrades lighterWebSocketTrades, string marketId)
    {
        if (_tradeSubscribers.TryGetValue(marketId, out var subscribers))
        {
            await NotifyChanged(subscribers.ToList(), lighterWebSocketTrades.Trades);
        }
    }

    /// <summary>
    /// A BBO is kept only if its nonce is strictly greater than the cached one. With a cached nonce
    /// of 10, an update at 10 or 9 is dropped and one at 11 is stored and sent on. The first BBO
    /// for a market is stored without any check.
    /// </summary>
    private async Task ProcessBBO(LighterBBO lbbo, string marketId)
    {
        if (_latestBBOs.TryGetValue(marketId, out var currentLatestBBO))
        {
            if (lbbo.Nonce > currentLatestBBO.Nonce)
            {
                _latestBBOs[marketId] = lbbo;
            }
            else
            {
                return;
            }
        }
        else
        {
            _latestBBOs.TryAdd(marketId, lbbo);
        }

        if (_bboSubscribers.TryGetValue(marketId, out var subscribers))
        {
            await NotifyChanged(subscribers.ToList(), lbbo);
        }
    }

    /// <summary>
    /// Order book messages are passed through unchanged, with no caching and no ordering check.
    /// </summary>
    private async Task ProcessOrderBookMessage(LighterOrderBookMessage lighterOrderBookMessage, string marketId)
    {
        if (_orderBookSubscribers.TryGetValue(marketId, out var subscribers))
        {
            await NotifyChanged(subscribers.ToList(), lighterOrderBookMessage);
        }
    }

    /// <summary>
    /// Rebuilds the subscription key from the message's own parameters. It matches only if the
    /// market index and interval equal what SubscribeToCandles stored.
    /// </summary>
    private async Task ProcessCandleMessage(LighterWebSocketCandleMessage candleMessage)
    {
        var (symbolExchange, exchangeSpecificInterval) = candleMessage.TryGetCandleParameters();

        var exchangeCandleSubscription = new ExchangeCandleSubscription() { ExchangeSpecificInterval = exchangeSpecificInterval, SymbolExchange = symbolExchange };
        if (_candleSubscribers.TryGetValue(exchangeCandleSubscription, out var subscribers))
        {
            await NotifyChanged(subscribers.ToList(), candleMessage);
        }
    }

    #endregion

    #region Lookups

    /// <summary>
    /// Throws rather than returning null when no stat has arrived yet for the symbol.
    /// </summary>
    private Task<LighterPerpMarketStat> LookupLighterPerpMarketStat(string symbolExchange)
    {
       if(_perpMarketStats.TryGetValue(symbolExchange, out var perpMarketStat))
        {
            return Task.FromResult(perpMarketStat);
        }

        throw new Exception("Failed to lookup LighterPerpMarketStat for SymbolExchange: " + symbolExchange);
    }

    private Task<LighterSpotMarketStat> LookupLighterSpotMarketStat(string symbolExchange)
    {
        if (_spotMarketStats.TryGetValue(symbolExchange, out var spotMarketStat))
        {
            return Task.FromResult(spotMarketStat);
        }

        throw new Exception("Failed to lookup LighterSpotMarketStat for SymbolExchange: " + symbolExchange);
    }

    /// <summary>
    /// Builds a BBO snapshot from the top REST book level. Nonce -1 lets any socket ticker with
    /// nonce 0 or more replace it in ProcessBBO. An empty side leaves that price and size null. An
    /// index missing from LighterMarketIdToSymbolExchange throws after the REST call has already
    /// been made.
    /// </summary>
    private async Task<LighterBBO> CreateBBO(string marketIndex)
    {
        var restOrderbook = await GetRestOrderbook(int.Parse(marketIndex), 1);

        if (!LighterMarketIdToSymbolExchange.TryGetValue(int.Parse(marketIndex), out var symbolExchange))
        {
            throw new Exception("Failed to get BBO snapshot with rest on Exchange: " + ExchangeName.ToString() + " for market index: " + marketIndex);
        }

        return new LighterBBO()
        {
            Nonce = -1,
            Ticker = new LighterTicker()
            {
                Symbol = symbolExchange,
                Bid = new LighterTickerOrder() { Price = restOrderbook.Bids.FirstOrDefault()?.Price, Size = restOrderbook.Bids.FirstOrDefault()?.RemainingBaseAmount },
                Ask = new LighterTickerOrder() { Price = restOrderbook.Asks.FirstOrDefault()?.Price, Size = restOrderbook.Asks.FirstOrDefault()?.RemainingBaseAmount }
            }
        };

    }
    #endregion

    /// <summary>
    /// Disposes the timer first so no refresh starts during teardown. It unhooks the stability
    /// handler before disposing the socket.
    /// </summary>
    public override void Dispose()
    {
        _publicDataUpdateTimer?.Dispose();
        _publicDataUpdateTimer = null;

        if (_lighterBosSocket != null)
        {
            _lighterBosSocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
            _lighterBosSocket.Dispose();
        }

        base.Dispose();
    }
}
