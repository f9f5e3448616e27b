/*
 * Streams and caches public Bybit market data for spot, linear and inverse instruments, and
 * fetches snapshots and history over REST. Init builds three public sockets, loads the symbol
 * lists and starts a timer that re-arms itself. Socket messages reach two handlers that split the
 * topic, deserialize the payload and pass it to callback sets keyed by symbol or candle
 * subscription. Linear and inverse share one handler, one set of derivative subscriber maps and
 * one derivative ticker cache, so a symbol key covers both categories. Init must finish before any
 * subscribe or refresh call, because the sockets exist only after it.
 */
using ConcurrentCollections;
using HtmlAgilityPack;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using System.Collections.Concurrent;

namespace MITEVEX.Engine.Exchanges.Bybit;

public class BybitMarketDataProvider : MarketDataProviderBase
{
    /// <summary>
    /// Casts the base Requestor on every access, so it throws InvalidCastException if the provider
    /// was built with any other requestor type.
    /// </summary>
    private BybitHttpRequestor _bybitRequestor => (BybitHttpRequestor)Requestor;
    /// <summary>
    /// The three sockets and the timer are assigned in Init and set to null in Dispose, so calls
    /// made before Init or after Dispose reach a null socket.
    /// </summary>
    private BybitSpotPublicSocket _spotSocket;
    private BybitLinearPublicSocket _linearSocket;
    private BybitInversePublicSocket _inverseSocket;

    // Caching Fields
    private Timer? _publicDataUpdateTimer;

    /// <summary>
    /// Public symbol maps keyed by the exchange symbol string. UpdateSpotSymbols and
    /// UpdateDerivativeSymbols rebuild them on each symbol refresh.
    /// </summary>
    public SWConcDictionary<string, Bybit_Spot_SymbolInfo> SpotSymbols = [];
    public SWConcDictionary<string, Bybit_Derivative_SymbolInfo> DerivativeSymbols = [];
    /// <summary>
    /// Each subscriber map goes from a key to a set of async callbacks. Because the value is a set,
    /// registering the same delegate instance twice for a key keeps a single entry.
    /// </summary>
    private SWConcDictionary<string, ConcurrentHashSet<Func<Bybit_Ticker, Task>>> _spotTickerSubscribers = new();
    private SWConcDictionary<string, ConcurrentHashSet<Func<List<Bybit_Trade>, Task>>> _spotTradeSubscribers = new();
    /// <summary>
    /// Linear and inverse subscriptions both write into the derivative maps, so a callback
    /// registered through either category receives derivative messages for that symbol from both
    /// sockets.
    /// </summary>
    private SWConcDictionary<string, ConcurrentHashSet<Func<Bybit_Ticker, Task>>> _derivativeTickerSubscribers = new();
    private SWConcDictionary<string, ConcurrentHashSet<Func<List<Bybit_Trade>, Task>>> _derivativeTradeSubscribers = new();
    private SWConcDictionary<string, ConcurrentHashSet<Func<Bybit_OrderBook_Message, Task>>> _spotOrderBookSubscribers = new();
    private SWConcDictionary<string, ConcurrentHashSet<Func<Bybit_OrderBook_Message, Task>>> _derivativeOrderBookSubscribers = new();
    /// <summary>
    /// Full and plain order book maps are kept apart, but both are filled from the same socket
    /// order book subscription, and every order book message goes to both maps.
    /// </summary>
    private SWConcDictionary<string, ConcurrentHashSet<Func<Bybit_OrderBook_Message, Task>>> _spotFullOrderBookSubscribers = new();
    private SWConcDictionary<string, ConcurrentHashSet<Func<Bybit_OrderBook_Message, Task>>> _derivativeFullOrderBookSubscribers = new();
    /// <summary>
    /// Kline maps are keyed by ExchangeCandleSubscription, so a callback is found only when the key
    /// built in the handler from symbol and interval equals the one registered.
    /// </summary>
    private SWConcDictionary<ExchangeCandleSubscription, ConcurrentHashSet<Func<Bybit_Kline, Task>>> _spotKlineSubscribers = new();
    private SWConcDictionary<ExchangeCandleSubscription, ConcurrentHashSet<Func<Bybit_Kline, Task>>> _derivativeKlineSubscribers = new();

    // For Ticker Cache
    private SWConcDictionary<string, Bybit_Ticker> _spotTickers = new();
    /// <summary>
    /// Ticker caches hold one object per symbol. That object is created by the first message or
    /// REST result and then updated in place by UpdateBybitTicker.
    /// </summary>
    private SWConcDictionary<string, Bybit_Ticker> _derivativeTickers = new();

    /// <summary>
    /// The constructor only forwards its arguments to the base. Sockets, timer and symbol data are
    /// all set up in Init.
    /// </summary>
    public BybitMarketDataProvider(HttpRequestorBase requestor,
        ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) :
        base(requestor, exchangeServicePackage, subWay, sWFunnel)
    {
    }

    // Abstract Methods
    public override async Task Init()
    {
        // The spot socket gets its own handler. The linear and inverse sockets both use
        // DerivativeSocketMessageHandler.
        _spotSocket = new BybitSpotPublicSocket(SpotSocketMessageHandler, Requestor.Key, Logger,
            "Bybit Public v5 Socket - Spot", "This socket provides market data for Spot instruments.",
            _exchangeServicePackage, _sWFunnel);
        _linearSocket = new BybitLinearPublicSocket(DerivativeSocketMessageHandler, Requestor.Key, Logger,
            "Bybit Public v5 Socket - Linear", "This socket provides market data for Linear Derivative instruments.",
            _exchangeServicePackage, _sWFunnel);
        _inverseSocket = new BybitInversePublicSocket(DerivativeSocketMessageHandler, Requestor.Key, Logger,
            "Bybit Public v5 Socket - Inverse", "This socket provides market data for Inverse Derivative instruments.",
            _exchangeServicePackage, _sWFunnel);

        // Timer(callback) creates the timer without starting it. The Change call below arms a
        // single tick after 2000 * 60 = 120000 ms, and the tick re-arms itself each time, so ticks
        // never overlap.
        _publicDataUpdateTimer = new Timer(_publicDataUpdateTimer_Tick);
        _publicDataUpdateTimer.Change(2000 * 60, Timeout.Infinite);

        // The requestor is initialized before UpdateSymbols runs, because UpdateSymbols sends its
        // REST queries through it.
        await Requestor.Init(false);

        // The symbol refresh and the three socket connects run at the same time. If any one fails,
        // the failure propagates out of Init and the stability handlers below are never attached.
        await Task.WhenAll(
                UpdateSymbols(),
                _spotSocket.Connect(),
                _linearSocket.Connect(),
                _inverseSocket.Connect()).WithAggregatedExceptions();

        // The stability handlers are attached only after the connects finish, so stability reports
        // raised while connecting are not received here.
        _spotSocket.BosSocketStabilityReport += OnBosSocketStabilityReport;
        _linearSocket.BosSocketStabilityReport += OnBosSocketStabilityReport;
        _inverseSocket.BosSocketStabilityReport += OnBosSocketStabilityReport;
    }

    /// <summary>
    /// This is async void because it is a timer callback. Every exception is therefore caught
    /// inside, since an unhandled one would otherwise escape to the thread pool.
    /// </summary>
    protected async void _publicDataUpdateTimer_Tick(object? state)
    {
        // This timer handles data that usually updates at specific intervals and for which live websocket data is not available.

        try
        {
            // When the online monitor reports offline, the refresh is skipped. The return still
            // passes through finally, so the timer is re-armed for the next check.
            if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
            {
                return;
            }

            await UpdateSymbols();
        }
        catch (Exception ex)
        {
            // A failure while logging is swallowed, so a broken logger cannot crash the process
            // from this void callback.
            try
            {
                await Logger.Error(ex);
                return;
            }
            catch (Exception)
            {
                return;
            }
        }
        finally
        {
            // Re-arming in finally keeps the one-shot schedule going after success, skip or
            // failure. After Dispose the field is null and the timer is not re-armed.
            _publicDataUpdateTimer?.Change(TimeUtils.MS_IN_MINUTE, Timeout.Infinite);
        }
    }

    /// <summary>
    /// Each ticker subscribe passes the subscriber map, the socket subscription method, a REST
    /// single-ticker fetch and the ticker cache to the shared base helper.
    /// </summary>
    public async Task SubscribeToSpotTicker(SWSubscribeType subscribeType, string symbolExchange, Func<Bybit_Ticker, Task> callBack)
    {
        await SubscribeToMarketDataTopic(_spotTickerSubscribers, subscribeType, symbolExchange, callBack,
            _spotSocket.SubscribeToTickers, GetSpotTickerInfo, _spotTickers);
    }

    public async Task SubscribeToLinearTicker(SWSubscribeType subscribeType, string symbolExchange, Func<Bybit_Ticker, Task> callBack)
    {
        await SubscribeToMarketDataTopic(_derivativeTickerSubscribers, subscribeType, symbolExchange, callBack,
            _linearSocket.SubscribeToTickers, GetLinearTickerInfo, _derivativeTickers);
    }

    /// <summary>
    /// Inverse uses the same derivative subscriber map and cache as linear and differs only in
    /// socket and REST category.
    /// </summary>
    public async Task SubscribeToInverseTicker(SWSubscribeType subscribeType, string symbolExchange, Func<Bybit_Ticker, Task> callBack)
    {
        await SubscribeToMarketDataTopic(_derivativeTickerSubscribers, subscribeType, symbolExchange, callBack,
            _inverseSocket.SubscribeToTickers, GetInverseTickerInfo, _derivativeTickers);
    }

    /// <summary>
    /// Trade subscriptions pass a REST latest-trade fetch but no cache, because trades are not
    /// cached here.
    /// </summary>
    public async Task SubscribeToSpotTrades(SWSubscribeType subscribeType, string symbolExchange, Func<List<Bybit_Trade>, Task> callBack)
    {
        await SubscribeToMarketDataTopic(_spotTradeSubscribers, subscribeType, symbolExchange, callBack,
            _spotSocket.SubscribeToTrades, GetLatestSpotTrade);
    }

    public async Task SubscribeToLinearTrades(SWSubscribeType subscribeType, string symbolExchange, Func<List<Bybit_Trade>, Task> callBack)
    {
        await SubscribeToMarketDataTopic(_derivativeTradeSubscribers, subscribeType, symbolExchange, callBack,
            _linearSocket.SubscribeToTrades, GetLatestLinearTrade);
    }

    public async Task SubscribeToInverseTrades(SWSubscribeType subscribeType, string symbolExchange, Func<List<Bybit_Trade>, Task> callBack)
    {
        await SubscribeToMarketDataTopic(_derivativeTradeSubscribers, subscribeType, symbolExchange, callBack,
            _inverseSocket.SubscribeToTrades, GetLatestInverseTrade);
    }

    /// <summary>
    /// Order book subscriptions pass no REST fetch and no cache, so data comes only from socket
    /// messages.
    /// </summary>
    public async Task SubscribeToSpotOrderBook(SWSubscribeType subscribeType, string symbolExchange,
        Func<Bybit_OrderBook_Message, Task> callBack)
    {
        await SubscribeToMarketDataTopic(_spotOrderBookSubscribers, subscribeType, symbolExchange, callBack,
            _spotSocket.SubscribeToOrderBook_L1000);
    }

    public async Task SubscribeToLinearOrderBook(SWSubscribeType subscribeType, string symbolExchange,
        Func<Bybit_OrderBook_Message, Task> callBack)
    {
        await SubscribeToMarketDataTopic(_derivativeOrderBookSubscribers, subscribeType, symbolExchange, callBack,
            _linearSocket.SubscribeToOrderBook_L1000);
    }

    public async Task SubscribeToInverseOrderBook(SWSubscribeType subscribeType, string symbolExchange,
        Func<Bybit_OrderBook_Message, Task> callBack)
    {
        await SubscribeToMarketDataTopic(_derivativeOrderBookSubscribers, subscribeType, symbolExchange, callBack,
            _inverseSocket.SubscribeToOrderBook_L1000);
    }

    /// <summary>
    /// The full order book variants call the same SubscribeToOrderBook_L1000 as the plain ones and
    /// differ only in which subscriber map they register in.
    /// </summary>
    public async Task SubscribeToSpotFullOrderBook(SWSubscribeType subscribeType, string symbolExchange,
        Func<Bybit_OrderBook_Message, Task> callBack)
    {
        await SubscribeToMarketDataTopic(_spotFullOrderBookSubscribers, subscribeType, symbolExchange, callBack,
            _spotSocket.SubscribeToOrderBook_L1000);
    }

    public async Task SubscribeToLinearFullOrderBook(SWSubscribeType subscribeType, string symbolExchange,
        Func<Bybit_OrderBook_Message, Task> callBack)
    {
        await SubscribeToMarketDataTopic(_derivativeFullOrderBookSubscribers, subscribeType, symbolExchange, callBack,
            _linearSocket.SubscribeToOrderBook_L1000);
    }

    public async Task SubscribeToInverseFullOrderBook(SWSubscribeType subscribeType, string symbolExchange,
        Func<Bybit_OrderBook_Message, Task> callBack)
    {
        await SubscribeToMarketDataTopic(_derivativeFullOrderBookSubscribers, subscribeType, symbolExchange, callBack,
            _inverseSocket.SubscribeToOrderBook_L1000);
    }

    /// <summary>
    /// Kline subscriptions go through SubscribeToMarketCandles and are keyed by symbol and
    /// exchange-specific interval, not by symbol alone.
    /// </summary>
    public async Task SubscribeToSpotKline(SWSubscribeType subscribeType, ExchangeCandleSubscription exchangeCandleSubscription,
        Func<Bybit_Kline, Task> callBack)
    {
        await SubscribeToMarketCandles(_spotKlineSubscribers, subscribeType, exchangeCandleSubscription, callBack,
            _spotSocket.SubscribeToKline);
    }

    public async Task SubscribeToLinearKline(SWSubscribeType subscribeType, ExchangeCandleSubscription exchangeCandleSubscription,
        Func<Bybit_Kline, Task> callBack)
    {
        await SubscribeToMarketCandles(_derivativeKlineSubscribers, subscribeType, exchangeCandleSubscription, callBack,
            _linearSocket.SubscribeToKline);
    }

    public async Task SubscribeToInverseKline(SWSubscribeType subscribeType, ExchangeCandleSubscription exchangeCandleSubscription,
        Func<Bybit_Kline, Task> callBack)
    {
        await SubscribeToMarketCandles(_derivativeKlineSubscribers, subscribeType, exchangeCandleSubscription, callBack,
            _inverseSocket.SubscribeToKline);
    }

    /// <summary>
    /// Handles every spot socket message. It returns early after disposal and for messages without
    /// a topic, such as control replies.
    /// </summary>
    private async Task SpotSocketMessageHandler(BybitSocketResponse message)
    {
        if (_disposed)
            return;

        if (message?.Topic == null)
            return;

        // The first segment of the dot-separated topic picks the branch. For example
        // "kline.1.BTCUSDT" splits into ["kline", "1", "BTCUSDT"].
        var topic = message.Topic.Split('.');        

        if (topic[0] == Bybit_Public_Socket_Topics.orderbook.ToString())
        {
            // Only the Data payload is deserialized, so Type and Timestamp are copied from the
            // envelope afterwards to keep them available to subscribers.
            var orderBookMessage = _spotSocket.DeserializeObject<Bybit_OrderBook_Message>(message.Data!.ToString()!);

            orderBookMessage.Type = message.Type;
            orderBookMessage.Timestamp = message.Timestamp;

            // Full book subscribers are awaited before plain ones. Each set is copied with ToList
            // first, so callbacks may change subscriptions while being notified.
            if (_spotFullOrderBookSubscribers.TryGetValue(orderBookMessage.Symbol, out var fullOrderBookSubscribers))
            {
                await NotifyChanged(fullOrderBookSubscribers.ToList(), orderBookMessage);
            }

            if (_spotOrderBookSubscribers.TryGetValue(orderBookMessage.Symbol, out var orderBookSubscribers))
            {
                await NotifyChanged(orderBookSubscribers.ToList(), orderBookMessage);
            }
        }
        else if (topic[0] == Bybit_Public_Socket_Topics.tickers.ToString())
        {
            var result = _spotSocket.DeserializeObject<Bybit_Ticker>(message.Data!.ToString()!);

            // The cache is updated before notifying, but subscribers receive the raw deserialized
            // message, not the merged cached ticker, so fields missing from a delta are still null
            // in what they get.
            UpdateSpotTicker(result);
            if (_spotTickerSubscribers.TryGetValue(result.Symbol, out var subscribers))
            {
                await NotifyChanged(subscribers.ToList(), result);
            }
        }
        else if (topic[0] == Bybit_Public_Socket_Topics.publicTrade.ToString())
        {
            var trades = _spotSocket.DeserializeObject<List<Bybit_Trade>>(message.Data!.ToString()!);

            // The whole batch is routed by the first trade's symbol. An empty batch has no symbol,
            // so it is logged once and dropped.
            var symbol = trades.FirstOrDefault()?.Symbol;

            if (string.IsNullOrEmpty(symbol))
            {
                await Logger.LogWarningMessageOnce("Unable to extract symbol from trade message in Bybit MarketDataProvider.", null);
                return;
            }

            if (_spotTradeSubscribers.TryGetValue(symbol, out var subscribers))
            {
                await NotifyChanged(subscribers.ToList(), trades);
            }
        }
        else if (topic[0] == Bybit_Public_Socket_Topics.kline.ToString())
        {
            // A kline topic must have exactly three segments (kind, interval, symbol). Anything
            // else is logged once and ignored.
            if (topic.Length != 3)
            {
                await Logger.LogWarningMessageOnce($"Invalid topic format for kline message in Bybit MarketDataProvider. Topic: {message.Topic}", null);
                return;
            }
            var klines = _spotSocket.DeserializeObject<List<Bybit_Kline>>(message.Data!.ToString()!) ?? [];

            // Candles are sorted by Timestamp so subscribers see them oldest first, whatever order
            // the payload used.
            foreach (var kline in klines.OrderBy(x => x.Timestamp))
            {
                // Candles whose interval is missing or differs from the topic's interval are
                // skipped. For topic "kline.5.ETHUSDT", only candles with Interval "5" pass.
                if (string.IsNullOrEmpty(kline.Interval) || kline.Interval != topic[1])
                    continue;

                // The symbol is taken from the topic and written onto each candle, since routing
                // and subscribers both rely on it.
                kline.Symbol = topic[2];

                var subscription = new ExchangeCandleSubscription()
                {
                    SymbolExchange = topic[2],
                    ExchangeSpecificInterval = kline.Interval,
                };
                if (_spotKlineSubscribers.TryGetValue(subscription, out var subscribers))
                {
                    await NotifyChanged(subscribers.ToList(), kline);
                }
            }
        }
        else
        {
            // Unknown topics are logged as errors on every occurrence, unlike the once-only
            // warnings above.
            await Logger.Error($"Unhandled socket topic in {ExchangeName} MarketDataProvider. Topic: {message.Topic}");
        }
    }

    /// <summary>
    /// Serves messages from both the linear and inverse sockets, and deserializes them all with the
    /// linear socket's DeserializeObject.
    /// </summary>
    private async Task DerivativeSocketMessageHandler(BybitSocketResponse message)
    {
        if (_disposed)
            return;

        if (message?.Topic == null)
            return;

        var topic = message.Topic.Split('.');

        if (topic[0] == Bybit_Public_Socket_Topics.orderbook.ToString())
        {
            var orderBookMessage = _linearSocket.DeserializeObject<Bybit_OrderBook_Message>(message.Data!.ToString()!);
            orderBookMessage.Type = message.Type;
            orderBookMessage.Timestamp = message.Timestamp;

            // Because linear and inverse share these maps, one subscriber set under a symbol
            // receives order book messages from either socket.
            if (_derivativeFullOrderBookSubscribers.TryGetValue(orderBookMessage.Symbol, out var fullOrderBookSubscribers))
            {
                await NotifyChanged(fullOrderBookSubscribers.ToList(), orderBookMessage);
            }

            if (_derivativeOrderBookSubscribers.TryGetValue(orderBookMessage.Symbol, out var orderBookSubscribers))
            {
                await NotifyChanged(orderBookSubscribers.ToList(), orderBookMessage);
            }
        }
        else if (topic[0] == Bybit_Public_Socket_Topics.tickers.ToString())
        {
            // For Tickers, we need to parse the message to a Bybit_Ticker object.
            var result = _linearSocket.DeserializeObject<Bybit_Ticker>(message.Data!.ToString()!);

            // Linear and inverse tickers are merged into the single derivative cache keyed by
            // symbol.
            UpdateDerivativeTicker(result);
            if (_derivativeTickerSubscribers.TryGetValue(result.Symbol, out var subscribers))
            {
                await NotifyChanged(subscribers.ToList(), result);
            }
        }
        else if (topic[0] == Bybit_Public_Socket_Topics.publicTrade.ToString())
        {
            // Same routing as the spot trade branch, but into the derivative trade map.
            var trades = _linearSocket.DeserializeObject<List<Bybit_Trade>>(message.Data!.ToString()!);

            var symbol = trades.FirstOrDefault()?.Symbol;

            if (string.IsNullOrEmpty(symbol))
            {
                await Logger.LogWarningMessageOnce("Unable to extract symbol from trade message in Bybit MarketDataProvider.", null);
                return;
            }

            if (_derivativeTradeSubscribers.TryGetValue(symbol, out var subscribers))
            {
                await NotifyChanged(subscribers.ToList(), trades);
            }
        }
        else if (topic[0] == Bybit_Public_Socket_Topics.kline.ToString())
        {
            // Same three-segment topic check and interval filter as the spot kline branch, routed
            // to the derivative kline map.
            if (topic.Length != 3)
            {
                await Logger.LogWarningMessageOnce($"Invalid topic format for kline message in Bybit MarketDataProvider. Topic: {message.Topic}", null);
                return;
            }
            var klines = _linearSocket.DeserializeObject<List<Bybit_Kline>>(message.Data!.ToString()!) ?? [];

            foreach (var kline in klines.OrderBy(x => x.Timestamp))
            {
                if (string.IsNullOrEmpty(kline.Interval) || kline.Interval != topic[1])
                    continue;

                kline.Symbol = topic[2];

                var subscription = new ExchangeCandleSubscription()
                {
                    SymbolExchange = topic[2],
                    ExchangeSpecificInterval = kline.Interval,
                };
                if (_derivativeKlineSubscribers.TryGetValue(subscription, out var subscribers))
                {
                    await NotifyChanged(subscribers.ToList(), kline);
                }
            }
        }
        else
        {
            await Logger.Error($"Unhandled socket topic in {ExchangeName} MarketDataProvider. Topic: {message.Topic}");
        }
    }


    // Ticker Handling
    private void UpdateSpotTicker(Bybit_Ticker newTicker)
    {
        // On the first sighting the incoming object itself becomes the cache entry, so a caller
        // holding that reference later sees merged updates on it.
        if (!_spotTickers.TryGetValue(newTicker.Symbol, out var existingTicker))
        {
            // If the ticker does not exist, add it to the cache.
            _spotTickers.TryAdd(newTicker.Symbol, newTicker);
            return;
        }

        // Update the existing ticker with the new ticker values.
        UpdateBybitTicker(existingTicker, newTicker);
    }

    private void UpdateDerivativeTicker(Bybit_Ticker newTicker)
    {
        // Same add-or-merge step as UpdateSpotTicker, applied to the derivative cache.
        if (!_derivativeTickers.TryGetValue(newTicker.Symbol, out var existingTicker))
        {
            // If the ticker does not exist, add it to the cache.
            _derivativeTickers.TryAdd(newTicker.Symbol, newTicker);
            return;
        }

        // Update the existing ticker with the new ticker values.
        UpdateBybitTicker(existingTicker, newTicker);
    }

    /// <summary>
    /// Merges field by field, copying only non-null values. For example, a delta with only
    /// LastPrice = 101 changes LastPrice and leaves Bid1Price and the rest as they were. A field
    /// can never be cleared back to null this way, and Symbol is never touched.
    /// </summary>
    private void UpdateBybitTicker(Bybit_Ticker existingTicker, Bybit_Ticker newTicker)
    {
        existingTicker.TickDirection = newTicker.TickDirection ?? existingTicker.TickDirection;
        existingTicker.Price24hPcnt = newTicker.Price24hPcnt ?? existingTicker.Price24hPcnt;
        existingTicker.LastPrice = newTicker.LastPrice ?? existingTicker.LastPrice;
        existingTicker.PrevPrice24h = newTicker.PrevPrice24h ?? existingTicker.PrevPrice24h;
        existingTicker.HighPrice24h = newTicker.HighPrice24h ?? existingTicker.HighPrice24h;
        existingTicker.LowPrice24h = newTicker.LowPrice24h ?? existingTicker.LowPrice24h;
        existingTicker.PrevPrice1h = newTicker.PrevPrice1h ?? existingTicker.PrevPrice1h;
        existingTicker.MarkPrice = newTicker.MarkPrice ?? existingTicker.MarkPrice;
        existingTicker.IndexPrice = newTicker.IndexPrice ?? existingTicker.IndexPrice;
        existingTicker.OpenInterest = newTicker.OpenInterest ?? existingTicker.OpenInterest;
        existingTicker.OpenInterestValue = newTicker.OpenInterestValue ?? existingTicker.OpenInterestValue;
        existingTicker.Turnover24h = newTicker.Turnover24h ?? existingTicker.Turnover24h;
        existingTicker.Volume24h = newTicker.Volume24h ?? existingTicker.Volume24h;
        existingTicker.NextFundingTime = newTicker.NextFundingTime ?? existingTicker.NextFundingTime;
        existingTicker.FundingRate = newTicker.FundingRate ?? existingTicker.FundingRate;
        existingTicker.Bid1Price = newTicker.Bid1Price ?? existingTicker.Bid1Price;
        existingTicker.Bid1Size = newTicker.Bid1Size ?? existingTicker.Bid1Size;
        existingTicker.Ask1Price = newTicker.Ask1Price ?? existingTicker.Ask1Price;
        existingTicker.Ask1Size = newTicker.Ask1Size ?? existingTicker.Ask1Size;
        existingTicker.PredictedDeliveryPrice = newTicker.PredictedDeliveryPrice ?? existingTicker.PredictedDeliveryPrice;
        existingTicker.BasisRate = newTicker.BasisRate ?? existingTicker.BasisRate;
        existingTicker.DeliveryFeeRate = newTicker.DeliveryFeeRate ?? existingTicker.DeliveryFeeRate;
        existingTicker.DeliveryTime = newTicker.DeliveryTime ?? existingTicker.DeliveryTime;
        existingTicker.Basis = newTicker.Basis ?? existingTicker.Basis;
    }

    #region Latency
    /// <summary>
    /// Queries the status endpoint once and returns the list from the response body, with no retry
    /// or caching.
    /// </summary>
    public async Task<List<Bybit_SystemStatusDetail>?> GetServerStatusses()
    {
        var queryParameters = new QueryParameters()
        {
            Method = MITEVEX.Models.EngineModels.HttpMethod.GET,
            EndPoint = "/v5/system/status"
        };

        var latencyResult = await Requestor.Query<Bybit_RestResponseJson<Bybit_SystemStatusDetail>>(queryParameters);

        // Walks two nested Result properties: the requestor's response wrapper, then the API body,
        // then its List.
        return latencyResult.Result.Result.List;
    }
    #endregion

    /// <summary>
    /// Spot and derivative symbols refresh in parallel. The two update events fire only if both
    /// succeed, because an exception from the awaited WhenAll skips them.
    /// </summary>
    private async Task UpdateSymbols()
    {
        await Task.WhenAll(
            UpdateSpotSymbols(),
            UpdateDerivativeSymbols()).WithAggregatedExceptions();

        InvokeExchangeCurrenciesUpdated();

        InvokeExchangeInstrumentsUpdated();
    }
    /// <summary>
    /// Builds a complete new map before touching SpotSymbols, so a failed fetch leaves the
    /// published map as it was.
    /// </summary>
    private async Task UpdateSpotSymbols()
    {
        var newSpotSymbols = new SWConcDictionary<string, Bybit_Spot_SymbolInfo>();

        var symbols = await GetSpotSymbols();

        foreach (var symbol in symbols)
        {
            // When a symbol repeats, the first occurrence is kept and the repeat is logged once
            // and dropped.
            if (!newSpotSymbols.TryAdd(symbol.Symbol, symbol))
            {
                await Logger.LogWarningMessageOnce($"There seems to be a duplicate Spot symbol that will not be available in Bybit MDP: {symbol.Symbol}", null);
            }
        }

        // The finished set is handed to UpdateToOnly in one call, rather than being added to
        // SpotSymbols entry by entry.
        SpotSymbols.UpdateToOnly(newSpotSymbols);
    }

    /// <summary>
    /// Runs the four category and status queries one after another and merges the results into one
    /// map, then publishes it the same way as spot.
    /// </summary>
    private async Task UpdateDerivativeSymbols()
    {
        var newDerivativeSymbols = new SWConcDictionary<string, Bybit_Derivative_SymbolInfo>();

        var derivativeSymbols = new List<Bybit_Derivative_SymbolInfo>();

        // 1. Linear - TradingStatus.Trading
        var symbols = await GetDerivativeSymbols("linear");
        // Because insertion below keeps the first occurrence, a symbol returned by both a regular
        // query and a prelaunch query keeps the regular query's entry.
        derivativeSymbols.AddRange(symbols);

        // 2. Linear Prelaunch - TradingStatus.PreLaunch
        symbols = await GetDerivativeSymbols("linear", true);
        derivativeSymbols.AddRange(symbols);

        // 3. Inverse - TradingStatus.Trading
        symbols = await GetDerivativeSymbols("inverse");
        derivativeSymbols.AddRange(symbols);

        // 4. Inverse Prelaunch - TradingStatus.PreLaunch
        symbols = await GetDerivativeSymbols("inverse", true);
        derivativeSymbols.AddRange(symbols);

        foreach (var symbol in derivativeSymbols)
        {
            if (!newDerivativeSymbols.TryAdd(symbol.Symbol, symbol))
            {
                await Logger.LogWarningMessageOnce($"There seems to be a duplicate Derivative symbol that will not be available in Bybit MDP: {symbol.Symbol}", null);
            }
        }

        DerivativeSymbols.UpdateToOnly(newDerivativeSymbols);
    }

    /// <summary>
    /// Fetches every instrument for one category, adding the PreLaunch status filter when prelaunch
    /// is true, and follows cursors page by page.
    /// </summary>
    private async Task<List<Bybit_Derivative_SymbolInfo>> GetDerivativeSymbols(string category, bool prelaunch = false)
    {
        QueryParameters parms = new QueryParameters()
        {
            Method = MITEVEX.Models.EngineModels.HttpMethod.GET,
            EndPoint = "/v5/market/instruments-info",
        };

        parms.Parameters.Add("category", category);

        // The limit is 1000, and the loop condition compares each page's size with this same 1000.
        parms.Parameters.Add("limit", 1000);

        if (prelaunch)
            parms.Parameters.Add("status", "PreLaunch");

        var symbols = new List<Bybit_Derivative_SymbolInfo>();
        var result = new QueryResponseBase<Bybit_RestResponseJson<Bybit_Derivative_SymbolInfo>>();

        do
        {
            result = await Requestor.Query<Bybit_RestResponseJson<Bybit_Derivative_SymbolInfo>>(parms);
            symbols.AddRange(result.Result.Result.List);

            var nextPageCursor = result.Result.Result.NextPageCursor;

            if (!string.IsNullOrEmpty(nextPageCursor))
            {
                // AddOrOverride replaces the cursor from the previous page, so each request
                // carries only the newest cursor.
                parms.Parameters.AddOrOverride("cursor", nextPageCursor);
            }
        }
        while (result.Result.Result.List.Count() == 1000);

        return symbols;
    }

    /// <summary>
    /// Same cursor paging as GetDerivativeSymbols, for the spot category without a status filter.
    /// </summary>
    private async Task<List<Bybit_Spot_SymbolInfo>> GetSpotSymbols()
    {
        QueryParameters parms = new QueryParameters()
        {
            Method = MITEVEX.Models.EngineModels.HttpMethod.GET,
            EndPoint = "/v5/market/instruments-info",
        };

        parms.Parameters.Add("category", "spot");

        parms.Parameters.Add("limit", 1000);

        var symbols = new List<Bybit_Spot_SymbolInfo>();
        var result = new QueryResponseBase<Bybit_RestResponseJson<Bybit_Spot_SymbolInfo>>();

        do
        {
            result = await Requestor.Query<Bybit_RestResponseJson<Bybit_Spot_SymbolInfo>>(parms);
            symbols.AddRange(result.Result.Result.List);

            var nextPageCursor = result.Result.Result.NextPageCursor;

            if (!string.IsNullOrEmpty(nextPageCursor))
            {
                parms.Parameters.AddOrOverride("cursor", nextPageCursor);
            }
        }
        while (result.Result.Result.List.Count() == 1000);

        return symbols;
    }

    /// <summary>
    /// Returns all spot tickers from a single request. Unlike GetTickerInfo, it does not update the
    /// ticker cache.
    /// </summary>
    public async Task<List<Bybit_Ticker>> GetSpotTickers()
    {
        QueryParameters parms = new QueryParameters()
        {
            Method = MITEVEX.Models.EngineModels.HttpMethod.GET,
            EndPoint = "/v5/market/tickers",
        };

        parms.Parameters.Add("category", "spot");

        var result = await Requestor.Query<Bybit_RestResponseJson<Bybit_Ticker>>(parms);

        return result.Result.Result.List;
    }

    public async Task<Bybit_Ticker> GetSpotTickerInfo(string symbolExchange)
    {
        return await GetTickerInfo("spot", symbolExchange);
    }

    public async Task<Bybit_Ticker> GetLinearTickerInfo(string symbolExchange)
    {
        return await GetTickerInfo("linear", symbolExchange);
    }

    public async Task<Bybit_Ticker> GetInverseTickerInfo(string symbolExchange)
    {
        return await GetTickerInfo("inverse", symbolExchange);
    }

    /// <summary>
    /// Fetches one symbol's ticker and merges it into the cache: "spot" goes to the spot cache, and
    /// every other category goes to the derivative cache.
    /// </summary>
    public async Task<Bybit_Ticker> GetTickerInfo(string category, string symbol)
    {
        // https://bybit-exchange.github.io/docs/v5/market/tickers

        QueryParameters parms = new QueryParameters()
        {
            Method = MITEVEX.Models.EngineModels.HttpMethod.GET,
            EndPoint = "/v5/market/tickers",
        };


        parms.Parameters.Add("category", category);

        parms.Parameters.Add("symbol", symbol);

        var result = await Requestor.Query<Bybit_RestResponseJson<Bybit_Ticker>>(parms);

        // FirstOrDefault takes the first listed ticker, since the query names a single symbol.
        var ticker = result.Result.Result.List.FirstOrDefault();

        if (category == "spot")
            UpdateSpotTicker(ticker);
        else
            UpdateDerivativeTicker(ticker);

        // If the symbol was not cached yet, the returned object is now the cache entry itself and
        // is changed in place by later updates.
        return ticker;
    }

    public async Task<Bybit_Trade> GetLatestSpotTrade(string symbolExchange)
    {
        return await GetLatestTrade("spot", symbolExchange);
    }

    public async Task<Bybit_Trade> GetLatestLinearTrade(string symbolExchange)
    {
        return await GetLatestTrade("linear", symbolExchange);
    }

    public async Task<Bybit_Trade> GetLatestInverseTrade(string symbolExchange)
    {
        return await GetLatestTrade("inverse", symbolExchange);
    }

    /// <summary>
    /// Asks for only the most recent trade and returns it as a Bybit_Trade.
    /// </summary>
    public async Task<Bybit_Trade> GetLatestTrade(string category, string symbol)
    {
        QueryParameters parms = new QueryParameters()
        {
            Method = MITEVEX.Models.EngineModels.HttpMethod.GET,
            EndPoint = "/v5/market/recent-trade",
        };

        parms.Parameters.Add("category", category);

        parms.Parameters.Add("symbol", symbol);

        parms.Parameters.Add("limit", "1");

        var result = await Requestor.Query<Bybit_RestResponseJson<Bybit_Rest_Trade>>(parms);

        // An empty result gives a new default Bybit_Rest_Trade rather than null.
        return result.Result.Result.List.FirstOrDefault() ?? new Bybit_Rest_Trade();
    }

    /// <summary>
    /// Pages backward from endDateTime toward startDateTime and returns raw candles as string lists
    /// whose first element is the open time in milliseconds.
    /// </summary>
    public async Task<List<List<string>>> GetKlines(string category, string symbol, string interval, DateTime startDateTime, DateTime endDateTime)
    {
        const int requestLimit = 1000;
        // maxPages caps the work at 500 requests, that is at most 500 * 1000 = 500000 candles per
        // call.
        const int maxPages = 500;

        // An empty or reversed range returns an empty list without any request.
        if (endDateTime <= startDateTime)
        {
            return [];
        }

        var startTimestampMs = startDateTime.MillisecondsFromDateTimeUTC();
        var queryEndTimestampMs = endDateTime.MillisecondsFromDateTimeUTC();

        var parms = new QueryParameters
        {
            Method = MITEVEX.Models.EngineModels.HttpMethod.GET,
            EndPoint = "/v5/market/kline",
        };
        parms.Parameters.Add("category", category);
        parms.Parameters.Add("symbol", symbol);
        parms.Parameters.Add("interval", interval);
        parms.Parameters.Add("start", startTimestampMs);
        parms.Parameters.Add("end", queryEndTimestampMs);
        parms.Parameters.Add("limit", requestLimit);

        var candles = new List<List<string>>();
        for (var page = 0; page < maxPages; page++)
        {
            var result = await Requestor.Query<Bybit_RestResponseJson<List<string>>>(parms);
            var pageCandles = result.Result.Result.List ?? [];

            // An empty page means nothing is left in the range.
            if (pageCandles.Count == 0)
            {
                break;
            }

            candles.AddRange(pageCandles);

            // A page shorter than the 1000 limit is taken as the last one.
            if (pageCandles.Count < requestLimit)
            {
                break;
            }

            // The next window ends 1 ms before the oldest candle on this page. For example, an
            // oldest open time of 1700000000000 makes the next end 1699999999999, so that candle
            // is not fetched again.
            var oldestTimestampMs = pageCandles.Min(x => x[0].ParseInto<long>()) - 1;
            // Stops if the new end falls before the start or fails to move below the current end,
            // which prevents requesting the same window repeatedly.
            if (oldestTimestampMs < startTimestampMs || oldestTimestampMs >= queryEndTimestampMs)
            {
                break;
            }

            // Both the local end and the query parameter are updated, because the next comparison
            // uses the local value.
            queryEndTimestampMs = oldestTimestampMs;
            parms.Parameters.AddOrOverride("end", queryEndTimestampMs);
        }

        return candles;
    }

    /// <summary>
    /// Same backward paging as GetKlines, using limit 200, startTime/endTime parameters and
    /// FundingRateTimestamp as the cursor.
    /// </summary>
    public async Task<List<Bybit_FundingRateHistory>> GetFundingRateHistory(string category, string symbolExchange, DateTime startDateTime, DateTime endDateTime)
    {
        const int requestLimit = 200;
        const int maxPages = 500;
        var bybitFundingRates = new List<Bybit_FundingRateHistory>();

        // Unlike GetKlines, equal start and end still sends a request; only a reversed range
        // returns empty.
        if (endDateTime < startDateTime)
        {
            return bybitFundingRates;
        }

        var startTimestampMs = startDateTime.MillisecondsFromDateTimeUTC();
        var queryEndTimestampMs = endDateTime.MillisecondsFromDateTimeUTC();

        var parms = new QueryParameters
        {
            Method = MITEVEX.Models.EngineModels.HttpMethod.GET,
            EndPoint = "/v5/market/funding/history",
        };
        parms.Parameters.Add("category", category);
        parms.Parameters.Add("symbol", symbolExchange);
        parms.Parameters.Add("startTime", startTimestampMs);
        parms.Parameters.Add("endTime", queryEndTimestampMs);
        parms.Parameters.Add("limit", requestLimit);

        for (var page = 0; page < maxPages; page++)
        {
            var result = await Requestor.Query<Bybit_RestResponseJson<Bybit_FundingRateHistory>>(parms);
            var pageRates = result.Result.Result.List ?? [];

            if (pageRates.Count == 0)
            {
                break;
            }

            bybitFundingRates.AddRange(pageRates);

            if (pageRates.Count < requestLimit)
            {
                break;
            }

            // The next endTime is 1 ms before the oldest funding timestamp on the page, so pages
            // do not overlap.
            var oldestTimestampMs = pageRates.Min(x => x.FundingRateTimestamp) - 1;
            if (oldestTimestampMs < startTimestampMs || oldestTimestampMs >= queryEndTimestampMs)
            {
                break;
            }

            queryEndTimestampMs = oldestTimestampMs;
            parms.Parameters.AddOrOverride("endTime", queryEndTimestampMs);
        }

        return bybitFundingRates;
    }

    #region RefreshOrderBooks

    /// <summary>
    /// Unsubscribes and then resubscribes to order book, to refresh data via WS "snapshot"
    /// </summary>
    /// <param name="symbolExchange"></param>
    /// <returns></returns>
    public async Task RefreshSpotOrderBook(string symbolExchange)
    {
        // Goes straight to the socket, bypassing the subscriber maps, so registered callbacks stay
        // in place and receive whatever data the resubscription brings.
        await _spotSocket.SubscribeToOrderBook_L1000(SWSubscribeType.UnSubscribe, symbolExchange);
        await Logger.Warn("Refreshing Bybit SpotOrderBook for symbolExchange " + symbolExchange);
        await _spotSocket.SubscribeToOrderBook_L1000(SWSubscribeType.Subscribe, symbolExchange);
    }

    /// <summary>
    /// Unsubscribes and then resubscribes to order book, to refresh data via WS "snapshot"
    /// </summary>
    /// <param name="symbolExchange"></param>
    /// <returns></returns>
    public async Task RefreshLinearDerivativeOrderBook(string symbolExchange)
    {
        // Same unsubscribe, warn, resubscribe order on the linear socket. Inverse callbacks are
        // unaffected because they are served by the inverse socket.
        await _linearSocket.SubscribeToOrderBook_L1000(SWSubscribeType.UnSubscribe, symbolExchange);
        await Logger.Warn("Refreshing Bybit LinearDerivativeOrderBook for symbolExchange " + symbolExchange);
        await _linearSocket.SubscribeToOrderBook_L1000(SWSubscribeType.Subscribe, symbolExchange);
    }

    /// <summary>
    /// Unsubscribes and then resubscribes to order book, to refresh data via WS "snapshot"
    /// </summary>
    /// <param name="symbolExchange"></param>
    /// <returns></returns>
    public async Task RefreshInverseDerivativeOrderBook(string symbolExchange)
    {
        // Same sequence on the inverse socket.
        await _inverseSocket.SubscribeToOrderBook_L1000(SWSubscribeType.UnSubscribe, symbolExchange);
        await Logger.Warn("Refreshing Bybit InverseDerivativeOrderBook for symbolExchange " + symbolExchange);
        await _inverseSocket.SubscribeToOrderBook_L1000(SWSubscribeType.Subscribe, symbolExchange);
    }


    /// <summary>
    /// Unsubscribes and then resubscribes to full order book, to refresh data via WS "snapshot"
    /// </summary>
    /// <param name="symbolExchange"></param>
    /// <returns></returns>
    public async Task RefreshSpotFullOrderBook(string symbolExchange)
    {
        // Sends exactly the same socket calls as RefreshSpotOrderBook, so plain book subscribers
        // for the symbol are refreshed too.
        await _spotSocket.SubscribeToOrderBook_L1000(SWSubscribeType.UnSubscribe, symbolExchange);
        await Logger.Warn("Refreshing Bybit SpotFullOrderBook for symbolExchange " + symbolExchange);
        await _spotSocket.SubscribeToOrderBook_L1000(SWSubscribeType.Subscribe, symbolExchange);
    }

    /// <summary>
    /// Unsubscribes and then resubscribes to full order book, to refresh data via WS "snapshot"
    /// </summary>
    /// <param name="symbolExchange"></param>
    /// <returns></returns>
    public async Task RefreshLinearDerivativeFullOrderBook(string symbolExchange)
    {
        // Same socket calls as RefreshLinearDerivativeOrderBook.
        await _linearSocket.SubscribeToOrderBook_L1000(SWSubscribeType.UnSubscribe, symbolExchange);
        await Logger.Warn("Refreshing Bybit LinearDerivativeFullOrderBook for symbolExchange " + symbolExchange);
        await _linearSocket.SubscribeToOrderBook_L1000(SWSubscribeType.Subscribe, symbolExchange);
    }

    /// <summary>
    /// Unsubscribes and then resubscribes to full order book, to refresh data via WS "snapshot"
    /// </summary>
    /// <param name="symbolExchange"></param>
    /// <returns></returns>
    public async Task RefreshInverseDerivativeFullOrderBook(string symbolExchange)
    {
        // Same socket calls as RefreshInverseDerivativeOrderBook.
        await _inverseSocket.SubscribeToOrderBook_L1000(SWSubscribeType.UnSubscribe, symbolExchange);
        await Logger.Warn("Refreshing Bybit InverseDerivativeFullOrderBook for symbolExchange " + symbolExchange);
        await _inverseSocket.SubscribeToOrderBook_L1000(SWSubscribeType.Subscribe, symbolExchange);
    }

    #endregion RefreshOrderBooks

    /// <summary>
    /// Runs base disposal first; the base holds the _disposed flag that both message handlers check
    /// before processing.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        // The field is set to null after disposing the timer, which makes the tick's finally skip
        // re-arming.
        _publicDataUpdateTimer?.Dispose();
        _publicDataUpdateTimer = null;

        // Each socket is null-checked, so Dispose can run before Init or more than once. The
        // stability handler is detached before the socket is disposed.
        if (_spotSocket != null)
        {
            _spotSocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
            _spotSocket.Dispose();
            _spotSocket = null;
        }

        if (_linearSocket != null)
        {
            _linearSocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
            _linearSocket.Dispose();
            _linearSocket = null;
        }

        if (_inverseSocket != null)
        {
            _inverseSocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
            _inverseSocket.Dispose();
            _inverseSocket = null;
        }
    }
}
