/*
 * Runs in-process price simulations, one SimulationEngine per symbol, and passes their output on
 * to market-data callbacks. Callbacks are held in per-topic sets keyed by symbol, or by symbol and
 * interval for candles. While any of these sets for a symbol is non-empty, SocketMessageHandler is
 * registered with that symbol's engine, and it routes each engine message by topic to the matching
 * callbacks. Init starts a default BTCUSDT simulation and a self-rearming 30-second timer that
 * re-raises the instrument and currency update events. Engines can be replaced, halted or removed
 * at runtime, and StartNewSimulation rebinds existing subscribers to the replacement engine.
 */
using System.Diagnostics.CodeAnalysis;
using ConcurrentCollections;
using MITEVEX.Engine.Exchanges.SimExchange.Matching;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.SimExchange;

public class SimExchangeMarketDataProvider : MarketDataProviderBase
{
    private Timer? _publicDataUpdateTimer;
    /// <summary>
    /// Raised only when an engine is actually stored in the map, and before its Start call.
    /// </summary>
    public event EventHandler<SimulationEngine> OnEngineAdded;

    private SWConcDictionary<string, ConcurrentHashSet<Func<SimExchangeOrderBookSnapshot, Task>>> _orderBookSubscribers = new();

    private SWConcDictionary<string, ConcurrentHashSet<Func<SimExchangeMarketTrade, Task>>> _tradeSubscribers = new();

    private SWConcDictionary<string, ConcurrentHashSet<Func<SimExchangeMarketPrice, Task>>> _priceSubscribers = new();
    
    private SWConcDictionary<string, ConcurrentHashSet<Func<SimExchangeBBO, Task>>> _bboSubscribers = new();

    /// <summary>
    /// Keyed by the whole subscription. SocketMessageHandler builds a fresh key for each candle, so
    /// lookups rely on ExchangeCandleSubscription equality matching on SymbolExchange and
    /// ExchangeSpecificInterval.
    /// </summary>
    private SWConcDictionary<ExchangeCandleSubscription, ConcurrentHashSet<Func<SimExchangeMarketCandle, Task>>>
        _candleSubscribers = new();

    private SWConcDictionary<string, SimulationEngine>
        _simulationEngines = new();

    /// <summary>
    /// Read only when the default configuration is built during Init; changing it later does not
    /// move a running engine.
    /// </summary>
    public double OpeningPrice = 100000.00d;

    public SimExchangeMarketDataProvider(HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage,
        SubWay subWay, SWFunnel sWFunnel)
        : base(requestor, exchangeServicePackage, subWay, sWFunnel)
    {
    }

    public override async Task Init()
    {
        await Requestor.Init(false);
        
        InvokeExchangeInstrumentsUpdated();
        InvokeExchangeCurrenciesUpdated();

        // The default run simulates BTCUSDT around OpeningPrice with high volatility, a sideways
        // trend and low throughput.
        var marketConditions = new SimulatedMarketConditions
        {
            Volatility = SimulatedVolatility.High,
            Trend = SimulatedTrend.Sideways,
            Throughput = SimulatedThroughput.Low
        };
        var config = GetDefaultSimulationConfig(marketConditions);
        await CreateAndStartSimulation(config);

        // The timer is created unstarted and armed as one-shot. The tick re-arms it in finally, so
        // ticks never overlap and a failing tick still schedules the next one.
        _publicDataUpdateTimer = new Timer(_publicDataUpdateTimer_Tick);
        _publicDataUpdateTimer.Change(30_000, Timeout.Infinite);
    }

    /// <summary>
    /// This is async void because it is a timer callback; errors from raising the update events are
    /// caught and logged here instead of escaping.
    /// </summary>
    private async void _publicDataUpdateTimer_Tick(object? state)
    {
        try
        {
            InvokeExchangeInstrumentsUpdated();
            InvokeExchangeCurrenciesUpdated();
        }
        catch (Exception ex)
        {
            await Logger.Error($"Error in public data update timer: {ex.Message}", nameof(_publicDataUpdateTimer_Tick));
        }
        finally
        {
            _publicDataUpdateTimer?.Change(30_000, Timeout.Infinite);
        }
    }

    private SimulationConfiguration GetDefaultSimulationConfig(SimulatedMarketConditions conditions)
    {
        return new SimulationConfiguration
        {
            Symbol = "BTCUSDT",
            Volatility = conditions.Volatility,
            Trend = conditions.Trend,
            Throughput = conditions.Throughput,
            FeeProvider = new FeeProvider(),
            StepSize = 0.00000001m,
            QuoteCurrencyDecimalPlaces = 8,
            MidPrice = OpeningPrice
        };
    }

    private Task CreateAndStartSimulation(SimulationConfiguration config)
    {
        var engine = new SimulationEngine(config, Logger);
        // If an engine for the symbol already exists, TryAdd fails and the new engine is dropped
        // without being started or announced. StartNewSimulation removes the old engine first to
        // avoid that.
        if (_simulationEngines.TryAdd(config.Symbol, engine))
        {
            OnEngineAdded?.Invoke(this, engine);
            engine.Start();
        }

        return Task.CompletedTask;
    }

    public async Task StartNewSimulation(SimulationConfiguration config)
    {
        if (_simulationEngines.TryGetValue(config.Symbol, out var existingEngine))
        {
            existingEngine.Stop();
            _simulationEngines.TryRemove(config.Symbol, out _);
        }

        await CreateAndStartSimulation(config);

        // The replacement engine starts with no subscribers, so existing subscriptions are
        // re-bound. Every candle interval with live callbacks is re-added, intervals that do not
        // parse as Interval are skipped, and one handler is registered for all topics.
        if (HasAnyPublicSubscriber(config.Symbol) &&
            _simulationEngines.TryGetValue(config.Symbol, out var newEngine))
        {
            foreach (var kvp in _candleSubscribers)
            {
                if (kvp.Key.SymbolExchange == config.Symbol && kvp.Value.Count > 0 &&
                    Enum.TryParse<Interval>(kvp.Key.ExchangeSpecificInterval, out var interval))
                {
                    newEngine.AddLiveCandleInterval(interval);
                }
            }

            newEngine.AddPublicSubscriber(SocketMessageHandler);
        }
    }

    public bool TryGetSimulationEngine(string symbolExchange, [NotNullWhen(true)] out SimulationEngine? engine)
    {
        return _simulationEngines.TryGetValue(symbolExchange, out engine);
    }

    /// <summary>
    /// Unknown symbols throw here, whereas StopAndRemoveSimulation ignores them.
    /// </summary>
    public Task SetSimulationTradingHalted(string symbolExchange, bool halted)
    {
        if (!_simulationEngines.TryGetValue(symbolExchange, out var engine))
        {
            throw new Exception($"Simulation engine for {symbolExchange} not found.");
        }

        engine.SetTradingHalted(halted);
        return Task.CompletedTask;
    }

    public async Task<List<SimExchangeMarketCandle>> GetHistoricalCandles(
        string symbolExchange,
        Interval interval,
        DateTime startDateTimeUtc,
        DateTime endDateTimeUtc)
    {
        var engine = _simulationEngines.TryGetValue(symbolExchange, out var eng) ? eng : null;
        if (engine == null)
            throw new Exception($"Simulation engine for {symbolExchange} not found.");
        
        return await engine.GetHistoricalCandles(interval, startDateTimeUtc, endDateTimeUtc);
    }
    
    /// <summary>
    /// Missing symbols are ignored. Subscriber callbacks stay recorded, so a later
    /// StartNewSimulation for the same symbol rebinds them.
    /// </summary>
    public Task StopAndRemoveSimulation(string symbolExchange)
    {
        if (_simulationEngines.TryGetValue(symbolExchange, out var engine))
        {
            engine.Stop();
            _simulationEngines.TryRemove(symbolExchange, out _);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Stops every engine and then empties the map; the subscriber sets are left as they are.
    /// </summary>
    public Task StopAndClearSimulations()
    {
        foreach (var engine in _simulationEngines.Values)
        {
            engine.Stop();
        }

        _simulationEngines.Clear();
        return Task.CompletedTask;
    }

    public async Task SubscribeToOrderBook(SWSubscribeType subscribeType, string symbolExchange,
        Func<SimExchangeOrderBookSnapshot, Task> callBack)
    {
        await base.SubscribeToMarketDataTopic(_orderBookSubscribers, subscribeType, symbolExchange, callBack);
        // Binding runs after the base call, so an unsubscribe sees the updated counts when
        // deciding whether to detach.
        UpdateEngineBinding(subscribeType, symbolExchange);
    }

    public async Task SubscribeToTrades(SWSubscribeType subscribeType, string symbolExchange,
        Func<SimExchangeMarketTrade, Task> callBack)
    {
        await base.SubscribeToMarketDataTopic(_tradeSubscribers, subscribeType, symbolExchange, callBack);
        UpdateEngineBinding(subscribeType, symbolExchange);
    }

    /// <summary>
    /// Unlike the other topics, the handler is attached before the callback is recorded, and
    /// unsubscribe rebinding happens only afterwards. A missing engine on subscribe only logs a
    /// one-time warning; the callback is still recorded.
    /// </summary>
    public async Task SubscribeToLastPrice(SWSubscribeType subscribeType, string symbolExchange,
        Func<SimExchangeMarketPrice, Task> callBack)
    {
        if (_simulationEngines.TryGetValue(symbolExchange, out var engine))
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                engine.AddPublicSubscriber(SocketMessageHandler);
            }
        }
        else if (subscribeType == SWSubscribeType.Subscribe)
        {
            await Logger.LogWarningMessageOnce(
                $"Simulation engine for {symbolExchange} not found. Subscribing callback without direct engine binding.",
                null);
        }

        await base.SubscribeToMarketDataTopic(_priceSubscribers, subscribeType, symbolExchange, callBack);
        if (subscribeType == SWSubscribeType.UnSubscribe)
        {
            UpdateEngineBinding(subscribeType, symbolExchange);
        }
    }

    public async Task SubscribeToBBO(SWSubscribeType subscribeType, string symbolExchange, Func<SimExchangeBBO, Task> callBack)
    {
        await base.SubscribeToMarketDataTopic(_bboSubscribers, subscribeType, symbolExchange, callBack);
        UpdateEngineBinding(subscribeType, symbolExchange);
    }

    /// <summary>
    /// Subscribe re-registers the handler with the engine. Unsubscribe detaches it only once no
    /// topic for the symbol has a subscriber left, because one handler serves all five topics. With
    /// no engine there is nothing to bind.
    /// </summary>
    private void UpdateEngineBinding(SWSubscribeType subscribeType, string symbolExchange)
    {
        if (!_simulationEngines.TryGetValue(symbolExchange, out var engine))
            return;

        if (subscribeType == SWSubscribeType.Subscribe)
        {
            engine.AddPublicSubscriber(SocketMessageHandler);
        }
        else if (!HasAnyPublicSubscriber(symbolExchange))
        {
            engine.RemovePublicSubscriber(SocketMessageHandler);
        }
    }

    public async Task SubscribeToMarketCandles(SWSubscribeType subscribeType,
        ExchangeCandleSubscription exchangeCandleSubscription, Func<SimExchangeMarketCandle, Task> callBack)
    {
        var symbolExchange = exchangeCandleSubscription.SymbolExchange;
        if (subscribeType == SWSubscribeType.Subscribe &&
            _simulationEngines.TryGetValue(symbolExchange, out var engine))
        {
            // An unparseable interval throws before the callback is recorded, but only when an
            // engine exists; without one, the interval is not checked.
            if (!Enum.TryParse<Interval>(exchangeCandleSubscription.ExchangeSpecificInterval, out var interval))
            {
                throw new NotSupportedException(
                    $"SimExchange candle interval {exchangeCandleSubscription.ExchangeSpecificInterval} is not supported.");
            }

            engine.AddLiveCandleInterval(interval);
            engine.AddPublicSubscriber(SocketMessageHandler);
        }
        else if (subscribeType == SWSubscribeType.Subscribe)
        {
            await Logger.LogWarningMessageOnce(
                $"Simulation engine for {symbolExchange} not found. Subscribing candle callback without direct engine binding.",
                null);
        }

        await base.SubscribeToMarketCandles(_candleSubscribers, subscribeType, exchangeCandleSubscription, callBack);

        // Detaching runs after the base unsubscribe, so the counts already exclude the removed
        // callback.
        if (subscribeType == SWSubscribeType.UnSubscribe &&
            _simulationEngines.TryGetValue(symbolExchange, out engine) &&
            !HasAnyPublicSubscriber(symbolExchange))
        {
            engine.RemovePublicSubscriber(SocketMessageHandler);
        }
    }

    /// <summary>
    /// Only non-empty sets count, so a key left with an empty set does not keep the engine bound.
    /// Candle keys are scanned in full because the symbol is only part of their key.
    /// </summary>
    private bool HasAnyPublicSubscriber(string symbolExchange)
    {
        var hasCandleSubscribers = _candleSubscribers.Any(kvp =>
            kvp.Key.SymbolExchange == symbolExchange && kvp.Value.Count > 0);
        var hasPriceSubscribers = _priceSubscribers.TryGetValue(symbolExchange, out var priceSubscribers) &&
                                  priceSubscribers.Count > 0;
        var hasBookSubscribers = _orderBookSubscribers.TryGetValue(symbolExchange, out var bookSubscribers) &&
                                 bookSubscribers.Count > 0;
        var hasTradeSubscribers = _tradeSubscribers.TryGetValue(symbolExchange, out var tradeSubscribers) &&
                                  tradeSubscribers.Count > 0;
        var hasBBOSubscribers = _bboSubscribers.TryGetValue(symbolExchange, out var bboSubscribers) &&
                                  bboSubscribers.Count > 0;
        return hasCandleSubscribers || hasPriceSubscribers || hasBookSubscribers || hasTradeSubscribers || hasBBOSubscribers;
    }

    /// <summary>
    /// Data is cast to the type implied by Topic, so a payload that does not match its topic throws
    /// InvalidCastException. Each subscriber set is copied with ToList before notifying, so
    /// callbacks added or removed during a notification do not affect the current pass.
    /// </summary>
    public async Task SocketMessageHandler(SimExchangeSocketMessage message)
    {
        if (message.Data is null)
            return;

        if (message.Topic == SimExchangeSocketTopic.book)
        {
            var snapshot = (SimExchangeOrderBookSnapshot)message.Data;
            if (_orderBookSubscribers.TryGetValue(snapshot.Symbol, out var subscribers))
            {
                await base.NotifyChanged(subscribers.ToList(), snapshot);
            }
        }
        else if (message.Topic == SimExchangeSocketTopic.trades)
        {
            var trade = (SimExchangeMarketTrade)message.Data;
            if (_tradeSubscribers.TryGetValue(trade.Symbol, out var subscribers))
            {
                await base.NotifyChanged(subscribers.ToList(), trade);
            }
        }
        else if (message.Topic == SimExchangeSocketTopic.price)
        {
            var priceData = (SimExchangeMarketPrice)message.Data;
            if (_priceSubscribers.TryGetValue(priceData.Symbol, out var subscribers))
            {
                await base.NotifyChanged(subscribers.ToList(), priceData);
            }
        }
        else if (message.Topic == SimExchangeSocketTopic.bbo)
        {
            var bbo = (SimExchangeBBO)message.Data;
            if (_bboSubscribers.TryGetValue(bbo.Symbol, out var subscribers))
            {
                await base.NotifyChanged(subscribers.ToList(), bbo);
            }
        }
        else if (message.Topic == SimExchangeSocketTopic.candles)
        {
            var candle = (SimExchangeMarketCandle)message.Data;
            // The interval is keyed by Interval.ToString(), the enum name that Enum.TryParse reads
            // when subscribing. ExchangeSpecificInterval must therefore be written as that name
            // for candles to reach their callbacks.
            var key = new ExchangeCandleSubscription
            {
                SymbolExchange = candle.Symbol,
                ExchangeSpecificInterval = candle.Interval.ToString()
            };

            if (_candleSubscribers.TryGetValue(key, out var subscribers))
            {
                await base.NotifyChanged(subscribers.ToList(), candle);
            }
        }
        else
        {
            // Unknown topics are logged rather than thrown.
            await Logger.Error($"Unhandled socket topic in {ExchangeName} MarketDataProvider. Topic: {message.Topic}",
                nameof(SocketMessageHandler));
        }
    }

    /// <summary>
    /// Stops the timer and all engines, then drops the subscriber maps. After Dispose, any
    /// subscribe call or non-empty engine message would hit a null map, so the provider must not be
    /// used again.
    /// </summary>
    public override void Dispose()
    {
        _publicDataUpdateTimer?.Dispose();
        StopAndClearSimulations();
        _bboSubscribers = null!;
        _orderBookSubscribers = null!;
        _priceSubscribers = null!;
        _tradeSubscribers = null!;
        _candleSubscribers = null!;
        base.Dispose();
    }

    /// <summary>
    /// Returns a snapshot list; later additions to or removals from the map do not change it.
    /// </summary>
    public List<SimulationEngine> GetEngines()
    {
        return _simulationEngines.Values.ToList();
    }
}
