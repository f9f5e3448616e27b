/*
 * Runs a simulated market for one symbol. A background loop places orders into a MatchingEngine
 * after delays drawn from a PoissonProcess, and the orders are priced around a mid price. A
 * one-shot timer moves that mid price with a jump-diffusion step and rolls idle candles forward.
 * Trades broadcast by the matching engine are folded, under one lock, into live candles for each
 * interval and into a bounded 1-minute history, and clones are published back to subscribers.
 * Historical requests merge that cached minute data, aggregated to the requested interval, with
 * deterministic synthetic minutes for earlier times. Start begins the loop and the timer, and Stop
 * or Dispose ends them.
 */
using System.Collections.Concurrent;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges.SimExchange.Matching;
using EngineModels = MITEVEX.Models.EngineModels;

public class SimulationEngine : ISimulationEngine
{
    #region Private Fields

    /// <summary>
    /// Owns the order book. Dispose sets this to null, which is why the candle publishing paths
    /// reach it through null-conditionals.
    /// </summary>
    private MatchingEngine _matchingEngine;
    /// <summary>
    /// Shared mutable settings. GenerateNewMidPrice rewrites MidPrice and the order loop reads it;
    /// TradingHalted and CandleIntervals are also changed at runtime through this reference.
    /// </summary>
    private SimulationConfiguration _config;
    private Timer _midPriceTimer;
    private ILogger _logger;
    /// <summary>
    /// Only Simulate touches this queue, in FIFO order: from iteration 1000 on, each new order id
    /// pushes out the oldest one, which is then cancelled.
    /// </summary>
    private Queue<long> _orderIds = new(); // for the simulated matching engines to track the order ids they have created
    /// <summary>
    /// Seeded from the configured Seed and used only by GenerateNewMidPrice, so for a given seed
    /// the sequence of mid-price steps is repeatable.
    /// </summary>
    private Random _priceRand;
    /// <summary>
    /// Guards _activeCandles, _candleHistory and _liveCandleIntervals. Methods whose names end in
    /// NoLock expect the caller to already hold it.
    /// </summary>
    private readonly object _candleLock = new();
    /// <summary>
    /// One in-progress candle per interval, mutated in place as trades arrive; anything handed
    /// outside the lock is a clone.
    /// </summary>
    private readonly Dictionary<EngineModels.Interval, SimExchangeMarketCandle> _activeCandles = new();
    /// <summary>
    /// Finished candles per interval, keyed by start time. Sorting makes First the oldest, which
    /// TrimCandleHistoryNoLock relies on.
    /// </summary>
    private readonly Dictionary<EngineModels.Interval, SortedDictionary<DateTime, SimExchangeMarketCandle>> _candleHistory = new();
    /// <summary>
    /// Intervals updated on every trade. SetupCandleIntervals always puts OneMinute in this set,
    /// because historical aggregation reads only the 1-minute data.
    /// </summary>
    private readonly HashSet<EngineModels.Interval> _liveCandleIntervals = new();
    private UserId _userId;
    private double _ordersPerSecond;
    private GBMParameters _gbmParameters;
    /// <summary>
    /// Mid price captured at construction. Synthetic history is computed from this value rather
    /// than from the drifting live mid, so repeated requests for the same past range agree.
    /// </summary>
    private readonly double _initialMidPrice;

    #endregion Private Fields

    #region Public Properties

    public SimulationEngineState State { get; private set; }
    public string Symbol => _config.Symbol;
    public SimulationConfiguration Configuration => _config;
    public bool TradingHalted => _config.TradingHalted;

    #endregion Public Properties

    #region Constructor

    /// <summary>
    /// The order of steps matters: the matching engine must exist before its listener can be
    /// hooked, and SetupParameters must fill _gbmParameters and _ordersPerSecond before any price
    /// or volume is generated.
    /// </summary>
    public SimulationEngine(SimulationConfiguration config, ILogger logger)
    {
        _logger = logger;
        _config = config;
        _matchingEngine = new MatchingEngine(_config.Symbol, _config.FeeProvider, _config.StepSize, _config.QuoteCurrencyDecimalPlaces, _logger);
        // Trade-driven candles are only wired up when the public listener is a PublicDataListener;
        // with any other listener type the live candles never receive trades.
        if (_matchingEngine.PublicListener is PublicDataListener publicListener)
        {
            publicListener.TradeBroadcasted += OnTradeBroadcasted;
        }
        _priceRand = new Random(_config.Seed);
        _userId = new UserId(0);
        _initialMidPrice = _config.MidPrice;
        SetupParameters();
        SetupCandleIntervals();

        State = SimulationEngineState.Ready;
    }
    
    #endregion Constructor

    #region Private Methods

    /// <summary>
    /// Starts from the Medium/Upwards defaults and overrides them per enum case, so an unmatched
    /// enum value keeps those defaults. The jump intensity lambda stays 0.01 in every case.
    /// </summary>
    private void SetupParameters()
    {
        var mu = 0.001;
        var sigma = 0.002;
        var lambda = 0.01;
        var jumpMean = 0.002;
        var drift = 0.0;
        var jumpStdDev = 0.001;

        // The scales run from Low (sigma 0.0004) to High (sigma 0.01), 25 times wider, with jump
        // sizes scaled the same way.
        switch (_config.Volatility)
        {
            case SimulatedVolatility.Low:
                sigma = 4 * 0.0001;
                jumpMean = 4 * 0.0001;
                jumpStdDev = 2 * 0.0001;
                break;

            case SimulatedVolatility.Medium:
                sigma = 0.002;
                jumpMean = 0.002;
                jumpStdDev = 0.001;
                break;

            case SimulatedVolatility.High:
                sigma = 100 * 0.0001;
                jumpMean = 100 * 0.0001;
                jumpStdDev = 50 * 0.0001;
                break;
        }

        switch (_config.Trend)
        {
            case SimulatedTrend.Upwards:
                mu = 0.001;
                drift = 0.001;
                break;

            case SimulatedTrend.Sideways:
                mu = 0.00;
                drift = 0.00;
                break;

            case SimulatedTrend.Downwards:
                mu = -0.001;
                drift = -0.001;
                break;
        }

        _gbmParameters = new GBMParameters(mu, sigma, lambda, jumpMean, drift, jumpStdDev);

        // The rate feeds both the PoissonProcess delays in Simulate and the synthetic minute
        // volume. Low gives 10 orders per second, Medium 100 and High 20,000.
        switch (_config.Throughput)
        {
            case SimulatedThroughput.Low:
                _ordersPerSecond = 10;
                break;
            case SimulatedThroughput.Medium:
                _ordersPerSecond = 100;
                break;
            case SimulatedThroughput.High:
                _ordersPerSecond = 20_000;
                break;
        }
        
    }

    /// <summary>
    /// A null configured list is treated as empty and duplicates collapse in the set. Unknown and
    /// OneSecond entries are skipped here without an error, whereas AddLiveCandleInterval throws
    /// for them.
    /// </summary>
    private void SetupCandleIntervals()
    {
        _liveCandleIntervals.Clear();
        _liveCandleIntervals.Add(EngineModels.Interval.OneMinute); // Always keep canonical 1m candles live for upper-interval aggregation.

        foreach (var interval in _config.CandleIntervals ?? new List<EngineModels.Interval>())
        {
            if (interval == EngineModels.Interval.Unknown || interval == EngineModels.Interval.OneSecond)
            {
                continue;
            }

            _liveCandleIntervals.Add(interval);
        }
    }

    #endregion Private Methods

    #region Public Methods

    /// <summary>
    /// Start the simulation of exchange
    /// </summary>
    public void Start()
    {
        // The timer is created unarmed. Change arms a single shot, and _Timer_Tick re-arms it
        // after each run.
        _midPriceTimer = new Timer(_Timer_Tick);
        _midPriceTimer.Change(_config.TimerIntervalMilliseconds, Timeout.Infinite);
        // The task is discarded, so Start returns at once and the loop's lifetime is governed only
        // by State.
        _ = Task.Run(async () => await Simulate());
    }

    /// <summary>
    /// Stop the simulation of exchange
    /// </summary>
    public void Stop()
    {
        // The order loop sees the state after its current delay. The timer is released here and
        // Start makes a new one.
        State = SimulationEngineState.Stopped;
        // The timer is disposed before the field is nulled. A tick still in flight then reaches
        // `_midPriceTimer?.Change` in its finally block with null and does not re-arm.
        _midPriceTimer?.Dispose();
        _midPriceTimer = null;
    }

    public void SetTradingHalted(bool halted)
    {
        // Within this class, only the synthetic order loop reads this flag. PlaceOrder forwards
        // orders to the matching engine without checking it.
        _config.TradingHalted = halted;
    }

    public void AddPrivateSubscriber(Func<SimExchangeSocketMessage, Task> subscriber, UserId userId)
    {
        // Pass-through to the matching engine's private listener, keyed by user id.
        _matchingEngine.PrivateListener.AddSubscriber(subscriber, userId);
    }

    public void RemovePrivateSubscriber(Func<SimExchangeSocketMessage, Task> subscriber, UserId userId)
    {
        _matchingEngine.PrivateListener.RemoveSubscriber(subscriber, userId);
    }

    public void AddPublicSubscriber(Func<SimExchangeSocketMessage, Task> subscriber)
    {
        _matchingEngine.PublicListener.AddSubscriber(subscriber);
    }

    public void RemovePublicSubscriber(Func<SimExchangeSocketMessage, Task> subscriber)
    {
        _matchingEngine.PublicListener.RemoveSubscriber(subscriber);
    }

    public void AddLiveCandleInterval(EngineModels.Interval interval)
    {
        // Throws NotSupportedException for any interval that has no entry in GetIntervalDuration,
        // which includes Unknown and OneSecond.
        ValidateSupportedCandleInterval(interval);
        if (interval == EngineModels.Interval.OneSecond)
        {
            throw new NotSupportedException("SimExchange no longer supports one-second candle subscriptions.");
        }

        lock (_candleLock)
        {
            // Adding an interval that is already live returns early, leaving its current active
            // candle untouched.
            if (!_liveCandleIntervals.Add(interval))
            {
                return;
            }

            // Keeps the configuration's list in step with the live set; a null list is created on
            // first use.
            _config.CandleIntervals ??= new List<EngineModels.Interval>();
            if (!_config.CandleIntervals.Contains(interval))
            {
                _config.CandleIntervals.Add(interval);
            }

            // Builds the current bucket from cached minutes so it does not start empty. For
            // example, adding FiveMinute at 12:03:20 folds the 12:00 to 12:03 minute candles into
            // an active 12:00 candle.
            PrimeActiveCandleFromOneMinuteCacheNoLock(interval);
        }
    }

    public async Task<SimExchangeOrderMatchingResult> PlaceOrder(SimExchangeOrder order)
    {
        return await _matchingEngine.AddOrder(order, false);
    }

    public async Task<SimExchangeOrderMatchingResultStatus> CancelOrder(long orderId)
    {
        return await _matchingEngine.CancelOrder((OrderId)orderId);
    }

    public async Task<SimExchangeOrder> GetOrder(long orderId)
    {
        return await _matchingEngine.GetOrder((OrderId)orderId);
    }

    public async Task<List<SimExchangeOrder>> GetOrders(long userId)
    {
        return await _matchingEngine.GetOrders((UserId)userId);
    }

    /// <summary>
    /// Builds an order for the internal user 0. Only the quantity is aligned; the price is
    /// converted as given.
    /// </summary>
    public SimExchangeOrder CreateOrder(double quantity, double price, bool isBid)
    {
        // A zero or negative StepSize falls back to 1e-8.
        var step = _config.StepSize > 0m ? _config.StepSize : 0.00000001m;
        var q = Convert.ToDecimal(quantity);
        // align down to step and ensure at least one step
        q = Math.Floor(q / step) * step;
        // The quantity is floored to a whole number of steps and never drops below one step. With
        // step 0.001, 0.0257 becomes 0.025, and 0.0004 floors to 0 and is raised to 0.001.
        if (q < step) q = step;

        return new()
        {
            UserId = (long)_userId,
            IsBuy = isBid,
            Price = Convert.ToDecimal(price),
            Quantity = q
        };
    }

    /// <summary>
    /// Returns at most the configured number of candles for [start, end). Cached 1-minute data is
    /// aggregated to the interval, and any time before the earliest cached minute is filled with
    /// synthetic candles.
    /// </summary>
    public Task<List<SimExchangeMarketCandle>> GetHistoricalCandles(EngineModels.Interval interval, DateTime startDateTimeUtc, DateTime endDateTimeUtc)
    {
        // An empty or inverted range returns before validation, so an unsupported interval does
        // not throw in that case.
        if (endDateTimeUtc <= startDateTimeUtc)
        {
            return Task.FromResult(new List<SimExchangeMarketCandle>());
        }

        // The range is validated first; over-long ranges keep their end and move their start. With
        // the default limit of 1000 and OneHour, a 2000-hour request becomes its last 1000 hours.
        ValidateSupportedCandleInterval(interval);
        (startDateTimeUtc, endDateTimeUtc) = TrimHistoricalRangeToDataPointLimit(interval, startDateTimeUtc, endDateTimeUtc);

        List<SimExchangeMarketCandle> cachedCandles;
        SimExchangeMarketCandle firstCachedMinuteCandle;
        // Only the cache snapshot needs the lock. Synthetic generation below reads configuration
        // and seeded Random instances, so it runs outside the lock.
        lock (_candleLock)
        {
            firstCachedMinuteCandle = GetFirstCachedOneMinuteCandleNoLock();
            cachedCandles = GetCachedCandlesNoLock(interval, startDateTimeUtc, endDateTimeUtc);
        }

        var candles = new List<SimExchangeMarketCandle>();

        // With no cached minute at all, the whole range is synthetic and is not anchored to any
        // real price.
        if (firstCachedMinuteCandle == null)
        {
            candles.AddRange(GenerateSyntheticCandles(interval, startDateTimeUtc, endDateTimeUtc));
        }
        else
        {
            // When the cache starts after the requested start, synthetic candles fill the gap up
            // to the earlier of the first cached minute and the end. They are scaled so their last
            // close meets that minute's open.
            if (firstCachedMinuteCandle.StartDateTimeUTC > startDateTimeUtc)
            {
                var syntheticEnd = firstCachedMinuteCandle.StartDateTimeUTC < endDateTimeUtc ? firstCachedMinuteCandle.StartDateTimeUTC : endDateTimeUtc;
                candles.AddRange(GenerateSyntheticCandles(interval, startDateTimeUtc, syntheticEnd, firstCachedMinuteCandle.Open));
            }

        }


        // Cached candles are appended after the synthetic ones. Because OrderBy is stable, when
        // two candles share a start time and the same Final flag, Last keeps the cached one.
        candles.AddRange(cachedCandles);

        // One candle per start time, preferring final ones; only the most recent bars are returned.
        var combinedCandles = candles
            .GroupBy(c => c.StartDateTimeUTC)
            .Select(g => g.OrderBy(c => c.Final).Last())
            .OrderBy(c => c.StartDateTimeUTC)
            .TakeLast(GetHistoricalCandleDataPointLimit())
            .ToList();

        // All the work is synchronous; the Task wrapper only matches the interface shape.
        return Task.FromResult(combinedCandles);
    }

    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// Called by the public listener for each trade. Snapshots are built under the lock and
    /// published after it is released, so subscriber callbacks never run while the lock is held.
    /// </summary>
    private void OnTradeBroadcasted(SimExchangeMarketTrade trade)
    {
        List<SimExchangeMarketCandle> updatedCandles;
        lock (_candleLock)
        {
            updatedCandles = UpdateCandlesNoLock(trade);
            TrimCandleHistoryNoLock();
        }

        foreach (var candle in updatedCandles)
        {
            // The null-conditional guards against the engine being released on Dispose.
            _matchingEngine?.PublicListener?.OnCandle(candle);
        }
    }

    /// <summary>
    /// For each live interval, a trade in a new bucket first finalizes the previous candle, storing
    /// it and emitting a final clone, then opens a candle at the trade price. For example, with
    /// FiveMinute active at 12:00, a trade at 12:07:10 aligns to 12:05 and closes the 12:00 candle.
    /// Skipped buckets are not filled here; only the roll-forward path does that.
    /// </summary>
    private List<SimExchangeMarketCandle> UpdateCandlesNoLock(SimExchangeMarketTrade trade)
    {
        var updatedCandles = new List<SimExchangeMarketCandle>();
        foreach (var interval in _liveCandleIntervals)
        {
            // Trade timestamps are milliseconds and are converted before alignment.
            var startDateTimeUtc = AlignToIntervalStart(trade.Timestamp.DateTimeFromMilliseconds(), interval);
            if (!_activeCandles.TryGetValue(interval, out var candle) || candle.StartDateTimeUTC != startDateTimeUtc)
            {
                if (candle != null)
                {
                    candle.Final = true;
                    AddHistoricalCandleNoLock(candle);
                    updatedCandles.Add(CloneCandle(candle));
                }

                candle = CreateCandle(interval, startDateTimeUtc, trade.Price);
                _activeCandles[interval] = candle;
            }

            // Each interval yields an in-progress clone per trade, plus a final clone when a
            // bucket has just closed.
            ApplyTradeToCandle(candle, trade);
            updatedCandles.Add(CloneCandle(candle));
        }

        return updatedCandles;
    }

    /// <summary>
    /// Runs from the timer tick and is a no-op unless RollCandlesForwardWithoutTrades is enabled.
    /// It uses the current UTC time and publishes outside the lock, as OnTradeBroadcasted does.
    /// </summary>
    private void RollCandlesForwardWithoutTrades()
    {
        if (!_config.RollCandlesForwardWithoutTrades)
        {
            return;
        }

        List<SimExchangeMarketCandle> updatedCandles;
        lock (_candleLock)
        {
            updatedCandles = RollCandlesForwardWithoutTradesNoLock(SWDateTime.UTCNow);
            TrimCandleHistoryNoLock();
        }

        foreach (var candle in updatedCandles)
        {
            _matchingEngine?.PublicListener?.OnCandle(candle);
        }
    }

    /// <summary>
    /// Closes every bucket whose end has passed and opens flat, zero-volume candles at the previous
    /// close. With a 1-minute candle at 12:00 and a time of 12:03:30, it finalizes 12:00, 12:01 and
    /// 12:02 and leaves 12:03 active.
    /// </summary>
    private List<SimExchangeMarketCandle> RollCandlesForwardWithoutTradesNoLock(DateTime dateTimeUtc)
    {
        var updatedCandles = new List<SimExchangeMarketCandle>();
        foreach (var interval in _liveCandleIntervals.ToList())
        {
            // An interval with no active candle yet, because it has had no trade or priming, is
            // skipped, so rolling never starts an interval.
            if (!_activeCandles.TryGetValue(interval, out var candle))
            {
                continue;
            }

            var duration = GetIntervalDuration(interval);
            var nextStartDateTimeUtc = candle.StartDateTimeUTC + duration;
            while (nextStartDateTimeUtc <= dateTimeUtc)
            {
                candle.Final = true;
                AddHistoricalCandleNoLock(candle);
                updatedCandles.Add(CloneCandle(candle));

                candle = CreateCandle(interval, nextStartDateTimeUtc, candle.Close);
                _activeCandles[interval] = candle;
                nextStartDateTimeUtc = candle.StartDateTimeUTC + duration;
            }
        }

        return updatedCandles;
    }

    /// <summary>
    /// OneMinute is maintained directly from trades and needs no priming. If the current bucket has
    /// no cached minutes, nothing is set and the next trade opens the candle.
    /// </summary>
    private void PrimeActiveCandleFromOneMinuteCacheNoLock(EngineModels.Interval interval)
    {
        if (interval == EngineModels.Interval.OneMinute)
        {
            return;
        }

        var now = SWDateTime.UTCNow;
        var startDateTimeUtc = AlignToIntervalStart(now, interval);
        // The end bound is exclusive, so one tick is added to include a minute that starts exactly
        // now.
        var sourceCandles = GetCachedOneMinuteCandlesNoLock(startDateTimeUtc, now.AddTicks(1));
        var aggregatedCandle = AggregateCandles(sourceCandles, interval, startDateTimeUtc, now.AddTicks(1)).LastOrDefault();
        if (aggregatedCandle == null)
        {
            return;
        }

        // The aggregate may come out final when all its minutes are, but the bucket is still open,
        // so the flag is forced back to false.
        aggregatedCandle.Final = false;
        _activeCandles[interval] = aggregatedCandle;
    }

    /// <summary>
    /// Every interval is derived from the 1-minute cache. The per-interval histories written by
    /// AddHistoricalCandleNoLock are not read here.
    /// </summary>
    private List<SimExchangeMarketCandle> GetCachedCandlesNoLock(EngineModels.Interval interval, DateTime startDateTimeUtc, DateTime endDateTimeUtc)
    {
        var oneMinuteCandles = GetCachedOneMinuteCandlesNoLock(startDateTimeUtc, endDateTimeUtc);
        if (interval == EngineModels.Interval.OneMinute)
        {
            return oneMinuteCandles;
        }

        return AggregateCandles(oneMinuteCandles, interval, startDateTimeUtc, endDateTimeUtc);
    }

    /// <summary>
    /// Start is inclusive and end exclusive. The active minute candle is included when it falls in
    /// range, and everything is cloned so callers cannot mutate cached state.
    /// </summary>
    private List<SimExchangeMarketCandle> GetCachedOneMinuteCandlesNoLock(DateTime startDateTimeUtc, DateTime endDateTimeUtc)
    {
        var candles = new List<SimExchangeMarketCandle>();
        if (_candleHistory.TryGetValue(EngineModels.Interval.OneMinute, out var history))
        {
            candles.AddRange(history.Values
                .Where(c => c.StartDateTimeUTC >= startDateTimeUtc && c.StartDateTimeUTC < endDateTimeUtc)
                .Select(CloneCandle));
        }

        if (_activeCandles.TryGetValue(EngineModels.Interval.OneMinute, out var activeCandle) &&
            activeCandle.StartDateTimeUTC >= startDateTimeUtc &&
            activeCandle.StartDateTimeUTC < endDateTimeUtc)
        {
            candles.Add(CloneCandle(activeCandle));
        }

        return candles.OrderBy(c => c.StartDateTimeUTC).ToList();
    }

    /// <summary>
    /// Picks the earliest of the oldest stored minute and the active minute, returning a clone or
    /// null when neither exists.
    /// </summary>
    private SimExchangeMarketCandle GetFirstCachedOneMinuteCandleNoLock()
    {
        SimExchangeMarketCandle candle = null;

        if (_candleHistory.TryGetValue(EngineModels.Interval.OneMinute, out var history) && history.Count > 0)
        {
            candle = history.First().Value;
        }

        if (_activeCandles.TryGetValue(EngineModels.Interval.OneMinute, out var activeCandle))
        {
            if (candle == null || activeCandle.StartDateTimeUTC < candle.StartDateTimeUTC)
            {
                candle = activeCandle;
            }
        }

        return candle != null ? CloneCandle(candle) : null;
    }

    /// <summary>
    /// Groups minutes by bucket start. Open comes from the first minute, close from the last, high
    /// is the maximum, low the minimum, volume the sum, and the result is final only when every
    /// minute in the group is. Buckets overlapping [start, end) are kept, built only from the
    /// minutes passed in.
    /// </summary>
    private List<SimExchangeMarketCandle> AggregateCandles(List<SimExchangeMarketCandle> sourceCandles, EngineModels.Interval interval, DateTime startDateTimeUtc, DateTime endDateTimeUtc)
    {
        return sourceCandles
            .GroupBy(c => AlignToIntervalStart(c.StartDateTimeUTC, interval))
            .Select(g =>
            {
                var ordered = g.OrderBy(c => c.StartDateTimeUTC).ToList();
                return new SimExchangeMarketCandle
                {
                    Symbol = _config.Symbol,
                    Interval = interval,
                    StartDateTimeUTC = g.Key,
                    Open = ordered.First().Open,
                    High = ordered.Max(c => c.High),
                    Low = ordered.Min(c => c.Low),
                    Close = ordered.Last().Close,
                    Volume = ordered.Sum(c => c.Volume),
                    Final = ordered.All(c => c.Final)
                };
            })
            .Where(c => c.StartDateTimeUTC < endDateTimeUtc && (c.StartDateTimeUTC + GetIntervalDuration(interval)) > startDateTimeUtc)
            .OrderBy(c => c.StartDateTimeUTC)
            .ToList();
    }

    /// <summary>
    /// Generates synthetic minutes from the minute containing start, optionally scales them toward
    /// the anchor, and then trims them to the range or aggregates them.
    /// </summary>
    private List<SimExchangeMarketCandle> GenerateSyntheticCandles(EngineModels.Interval interval, DateTime startDateTimeUtc, DateTime endDateTimeUtc, decimal? endCloseAnchor = null)
    {
        var syntheticStart = AlignToIntervalStart(startDateTimeUtc, EngineModels.Interval.OneMinute);
        var syntheticOneMinuteCandles = GenerateSyntheticOneMinuteCandles(syntheticStart, endDateTimeUtc);
        AnchorSyntheticCandlesToEndPrice(syntheticOneMinuteCandles, endCloseAnchor);

        if (interval == EngineModels.Interval.OneMinute)
        {
            return syntheticOneMinuteCandles
                .Where(c => c.StartDateTimeUTC < endDateTimeUtc && (c.StartDateTimeUTC + GetIntervalDuration(EngineModels.Interval.OneMinute)) > startDateTimeUtc)
                .ToList();
        }

        return AggregateCandles(syntheticOneMinuteCandles, interval, startDateTimeUtc, endDateTimeUtc);
    }

    /// <summary>
    /// Applies a linear ramp of scale factors from 1 at the first candle to the target ratio at the
    /// last. With a generated end of 100 and an anchor of 110 over three candles, the factors are
    /// 1.0, 1.05 and 1.1, so the last close becomes 110. A single candle gets the full ratio, and
    /// non-positive prices leave the list unchanged.
    /// </summary>
    private static void AnchorSyntheticCandlesToEndPrice(List<SimExchangeMarketCandle> candles, decimal? endCloseAnchor)
    {
        if (endCloseAnchor == null || candles.Count == 0)
        {
            return;
        }

        var generatedEndPrice = candles.Last().Close;
        if (generatedEndPrice <= 0m || endCloseAnchor.Value <= 0m)
        {
            return;
        }

        var targetRatio = endCloseAnchor.Value / generatedEndPrice;
        var lastIndex = candles.Count - 1;
        for (var i = 0; i < candles.Count; i++)
        {
            var progress = lastIndex == 0 ? 1m : i / (decimal)lastIndex;
            var correctionRatio = 1m + (targetRatio - 1m) * progress;
            ScaleCandlePrices(candles[i], correctionRatio);
        }
    }

    /// <summary>
    /// Scales prices only, not volume. The ratio is positive, so high and low keep their order.
    /// </summary>
    private static void ScaleCandlePrices(SimExchangeMarketCandle candle, decimal ratio)
    {
        candle.Open *= ratio;
        candle.High *= ratio;
        candle.Low *= ratio;
        candle.Close *= ratio;
    }

    /// <summary>
    /// The first open comes from GetSyntheticPrice, and each later open chains from the previous
    /// close. The series is repeatable for a given seed and start, and a different start minute
    /// shifts everything after it.
    /// </summary>
    private List<SimExchangeMarketCandle> GenerateSyntheticOneMinuteCandles(DateTime startDateTimeUtc, DateTime endDateTimeUtc)
    {
        var minuteStart = AlignToIntervalStart(startDateTimeUtc, EngineModels.Interval.OneMinute);
        var candles = new List<SimExchangeMarketCandle>();
        // The floor of 1e-8 keeps prices positive.
        var open = Convert.ToDecimal(Math.Max(0.00000001d, GetSyntheticPrice(EngineModels.Interval.OneMinute, minuteStart)));
        while (minuteStart < endDateTimeUtc)
        {
            var candle = GenerateSyntheticOneMinuteCandle(minuteStart, open);
            candles.Add(candle);
            open = candle.Close;
            minuteStart = minuteStart.AddMinutes(1);
        }

        return candles;
    }

    private SimExchangeMarketCandle GenerateSyntheticOneMinuteCandle(DateTime startDateTimeUtc, decimal open)
    {
        // Each minute has its own Random seeded from its start time and takes four price steps.
        // High and low include the open.
        var candleRandom = new Random(CreateStableSeed(EngineModels.Interval.OneMinute, startDateTimeUtc));
        var high = open;
        var low = open;
        var close = open;
        var price = Convert.ToDouble(open);
        for (var i = 0; i < 4; i++)
        {
            price = NextSimulatedPrice(price, candleRandom);
            var normalizedPrice = Convert.ToDecimal(Math.Max(0.00000001d, price));
            high = Math.Max(high, normalizedPrice);
            low = Math.Min(low, normalizedPrice);
            close = normalizedPrice;
        }

        // The volume is max(1, ordersPerSecond × 60 / 100) × MeanTradeSize × a factor in [0.5,
        // 1.5). At Medium throughput (100 per second) that is 60 × mean × factor.
        var volumeWeight = Convert.ToDecimal(Math.Max(1d, _ordersPerSecond * 60d / 100d) * _config.MeanTradeSize * (0.5 + candleRandom.NextDouble()));
        // The candle is marked final only once its whole minute lies in the past.
        return new SimExchangeMarketCandle
        {
            Symbol = _config.Symbol,
            Interval = EngineModels.Interval.OneMinute,
            StartDateTimeUTC = startDateTimeUtc,
            Open = open,
            High = high,
            Low = low,
            Close = close,
            Volume = volumeWeight,
            Final = startDateTimeUtc.AddMinutes(1) <= SWDateTime.UTCNow
        };
    }

    /// <summary>
    /// Depends only on the seed, interval and start time: the initial mid × exp(mu × (dayOfYear −
    /// 1) × dt + sigma × a normal draw). The day-of-year term restarts each January 1.
    /// </summary>
    private double GetSyntheticPrice(EngineModels.Interval interval, DateTime startDateTimeUtc)
    {
        var random = new Random(CreateStableSeed(interval, startDateTimeUtc));
        var drift = _gbmParameters.Mu * (startDateTimeUtc.DayOfYear - 1) * _gbmParameters.Dt;
        var diffusion = _gbmParameters.Sigma * NextGaussian(random);
        return _initialMidPrice * Math.Exp(drift + diffusion);
    }

    /// <summary>
    /// The same jump-diffusion step as GenerateNewMidPrice, but driven by the supplied Random so
    /// synthetic candles stay repeatable.
    /// </summary>
    private double NextSimulatedPrice(double price, Random random)
    {
        var diffusion = Math.Sqrt(_gbmParameters.Dt) * NextGaussian(random);
        var jump = random.NextDouble() < _gbmParameters.Lambda * _gbmParameters.Dt
            ? NextGaussian(random, _gbmParameters.JumpMean, _gbmParameters.JumpStdDev)
            : 0d;
        return price * Math.Exp((_gbmParameters.Mu - 0.5 * _gbmParameters.Sigma * _gbmParameters.Sigma) * _gbmParameters.Dt + (_gbmParameters.Sigma * diffusion) + jump);
    }


    /// <summary>
    /// Caps the window at limit × interval duration and keeps the end fixed.
    /// </summary>
    private (DateTime StartDateTimeUtc, DateTime EndDateTimeUtc) TrimHistoricalRangeToDataPointLimit(EngineModels.Interval interval, DateTime startDateTimeUtc, DateTime endDateTimeUtc)
    {
        var limit = GetHistoricalCandleDataPointLimit();
        var duration = GetIntervalDuration(interval);
        var maxWindow = TimeSpan.FromTicks(duration.Ticks * limit);
        if ((endDateTimeUtc - startDateTimeUtc) <= maxWindow)
        {
            return (startDateTimeUtc, endDateTimeUtc);
        }

        return (endDateTimeUtc - maxWindow, endDateTimeUtc);
    }

    /// <summary>
    /// A zero or negative configured limit means 1000.
    /// </summary>
    private int GetHistoricalCandleDataPointLimit()
    {
        return _config.HistoricalCandleDataPointLimit > 0 ? _config.HistoricalCandleDataPointLimit : 1000;
    }

    private SimExchangeMarketCandle CreateCandle(EngineModels.Interval interval, DateTime startTime, decimal price)
    {
        return new SimExchangeMarketCandle
        {
            Symbol = _config.Symbol,
            Interval = interval,
            StartDateTimeUTC = startTime,
            Open = price,
            High = price,
            Low = price,
            Close = price,
            Volume = 0m,
            Final = false
        };
    }

    /// <summary>
    /// Zero volume means no trade has hit the candle yet, so the placeholder prices set at
    /// creation, roll-forward or priming are replaced. A flat rolled candle at 100 whose first
    /// trade is at 101 opens at 101.
    /// </summary>
    private void ApplyTradeToCandle(SimExchangeMarketCandle candle, SimExchangeMarketTrade trade)
    {
        if (candle.Volume == 0m)
        {
            candle.Open = trade.Price;
            candle.High = trade.Price;
            candle.Low = trade.Price;
            candle.Close = trade.Price;
        }

        candle.High = Math.Max(candle.High, trade.Price);
        candle.Low = Math.Min(candle.Low, trade.Price);
        candle.Close = trade.Price;
        candle.Volume += trade.Quantity;
        candle.Final = false;
    }

    private void AddHistoricalCandleNoLock(SimExchangeMarketCandle candle)
    {
        if (!_candleHistory.TryGetValue(candle.Interval, out var intervalHistory))
        {
            intervalHistory = new SortedDictionary<DateTime, SimExchangeMarketCandle>();
            _candleHistory[candle.Interval] = intervalHistory;
        }

        // Stored as a clone so later changes to the active candle cannot alter history. A candle
        // with the same start overwrites the earlier entry.
        intervalHistory[candle.StartDateTimeUTC] = CloneCandle(candle);
    }

    private void TrimCandleHistoryNoLock()
    {
        // Each interval keeps at most this many candles, 10,000 when the setting is not positive,
        // dropping the oldest first.
        var limit = _config.HistoricalCandleRetentionCount <= 0 ? 10000 : _config.HistoricalCandleRetentionCount;
        foreach (var intervalHistory in _candleHistory.Values)
        {
            while (intervalHistory.Count > limit)
            {
                var firstKey = intervalHistory.First().Key;
                intervalHistory.Remove(firstKey);
            }
        }
    }

    /// <summary>
    /// A field-by-field copy, used wherever a candle leaves the lock or enters history.
    /// </summary>
    private static SimExchangeMarketCandle CloneCandle(SimExchangeMarketCandle candle)
    {
        return new SimExchangeMarketCandle
        {
            Symbol = candle.Symbol,
            Interval = candle.Interval,
            StartDateTimeUTC = candle.StartDateTimeUTC,
            Open = candle.Open,
            High = candle.High,
            Low = candle.Low,
            Close = candle.Close,
            Volume = candle.Volume,
            Final = candle.Final
        };
    }

    /// <summary>
    /// Floors the ticks counted from DateTime.MinValue, so 12:07:10 becomes 12:05:00 for
    /// FiveMinute. Day buckets start at midnight, and multi-day and week buckets count from year 1,
    /// not from calendar boundaries. The result's Kind is set to Utc.
    /// </summary>
    private static DateTime AlignToIntervalStart(DateTime dateTimeUtc, EngineModels.Interval interval)
    {
        var duration = GetIntervalDuration(interval);
        return new DateTime((dateTimeUtc.Ticks / duration.Ticks) * duration.Ticks, DateTimeKind.Utc);
    }

    /// <summary>
    /// This is the single table of supported intervals; anything else, including OneSecond and
    /// Unknown, throws.
    /// </summary>
    private static TimeSpan GetIntervalDuration(EngineModels.Interval interval)
    {
        return interval switch
        {
            EngineModels.Interval.OneMinute => TimeSpan.FromMinutes(1),
            EngineModels.Interval.ThreeMinute => TimeSpan.FromMinutes(3),
            EngineModels.Interval.FiveMinute => TimeSpan.FromMinutes(5),
            EngineModels.Interval.TenMinute => TimeSpan.FromMinutes(10),
            EngineModels.Interval.FifteenMinute => TimeSpan.FromMinutes(15),
            EngineModels.Interval.ThirtyMinute => TimeSpan.FromMinutes(30),
            EngineModels.Interval.OneHour => TimeSpan.FromHours(1),
            EngineModels.Interval.TwoHours => TimeSpan.FromHours(2),
            EngineModels.Interval.FourHours => TimeSpan.FromHours(4),
            EngineModels.Interval.SixHours => TimeSpan.FromHours(6),
            EngineModels.Interval.EightHours => TimeSpan.FromHours(8),
            EngineModels.Interval.TwelveHours => TimeSpan.FromHours(12),
            EngineModels.Interval.OneDay => TimeSpan.FromDays(1),
            EngineModels.Interval.TwoDays => TimeSpan.FromDays(2),
            EngineModels.Interval.ThreeDays => TimeSpan.FromDays(3),
            EngineModels.Interval.OneWeek => TimeSpan.FromDays(7),
            _ => throw new NotSupportedException($"SimExchange candle interval {interval} is not supported by the simulation engine.")
        };
    }

    private static void ValidateSupportedCandleInterval(EngineModels.Interval interval)
    {
        // Called only for the exception it may throw.
        _ = GetIntervalDuration(interval);
    }

    /// <summary>
    /// Combines the seed, the interval and the start ticks into one seed. Overflow wraps under
    /// unchecked, and long.GetHashCode is not randomized per process, so seeds repeat across runs.
    /// </summary>
    private int CreateStableSeed(EngineModels.Interval interval, DateTime startDateTimeUtc)
    {
        unchecked
        {
            var hash = _config.Seed;
            hash = (hash * 397) ^ (int)interval;
            hash = (hash * 397) ^ startDateTimeUtc.Ticks.GetHashCode();
            return hash;
        }
    }

    /// <summary>
    /// State becomes Running on the loop's own thread. Each iteration waits, skips order creation
    /// while halted, and otherwise places an order and may cancel an old one. Stop is noticed only
    /// after the current delay.
    /// </summary>
    private async Task Simulate()
    {
        State = SimulationEngineState.Running;
        var arrivalProcess = new PoissonProcess(_ordersPerSecond, _config.Seed);
        var rand = new Random(_config.Seed);
        // keep running forever
        for (int iteration = 0; iteration < 10_000_000_000; iteration++)
        {
            if (State == SimulationEngineState.Stopped)
                break;

            // PoissonProcess returns the wait in seconds.
            await Task.Delay(TimeSpan.FromSeconds(arrivalProcess.GenerateNextOrderTime()));

            if (!_config.TradingHalted)
            {
                // Create a new order
                var quantity = GenerateRandomOrderSize(rand, _config.MeanTradeSize);
                // Next(1, BookDepth) yields 1 to BookDepth − 1. With BookDepth 10, a distance of
                // 0.001 and a draw of 3, a bid sits at 0.997 × mid and an ask at 1.003 × mid.
                var priceDistance = rand.Next(1, _config.BookDepth) * _config.PriceLevelDistance;
                // Iterations alternate between bids on even numbers and asks on odd numbers, and
                // the count keeps advancing while trading is halted.
                var isBid = iteration % 2 == 0;
                var price = isBid ? (1 - priceDistance) * _config.MidPrice : (1 + priceDistance) * _config.MidPrice;
                // every 100th order will be an aggressive order
                price = iteration % 100 == 0 ? 0 : price;
                var order = CreateOrder(quantity, price, isBid);

                // The quantity has already been floored to the step size by CreateOrder.
                var orderMatchingResult = await _matchingEngine.AddOrder(order, false);

                // The cancel targets the oldest queued id, which may already be filled, and its
                // result is not checked.
                _orderIds.Enqueue(orderMatchingResult.OrderId);
                if (iteration >= 1000 && _orderIds.TryDequeue(out var oldOrderId))
                {
                    // cancel an order
                    await _matchingEngine.CancelOrder((OrderId)oldOrderId);
                }
            }
        }
    }

    /// <summary>
    /// The timer is one-shot and rescheduled in finally, so ticks never overlap and a failing tick
    /// still schedules the next one. Stop and Dispose null the timer, which ends the rescheduling.
    /// </summary>
    private async void _Timer_Tick(object state)
    {
        // The mid price moves before roll-forward, and both steps share one exception handler.
        try
        {
            await GenerateNewMidPrice();
            RollCandlesForwardWithoutTrades();
        }
        catch (Exception e)
        {
            try
            {
                // A failure while logging is swallowed so that the finally block still re-arms the
                // timer.
                await _logger.Error(e, nameof(_Timer_Tick));
            }
            catch (Exception)
            {
            }
        }
        finally
        {
            // TimerIntervalMilliseconds is read on every re-arm, so a changed setting applies from
            // the next tick.
            _midPriceTimer?.Change(_config.TimerIntervalMilliseconds, Timeout.Infinite);
        }
    }

    /// <summary>
    /// A Box–Muller draw. Using 1 − NextDouble gives values in (0, 1], which keeps Log away from
    /// zero.
    /// </summary>
    private double NextGaussian(Random r, double mean = 0, double stdDev = 1)
    {
        double u1 = 1.0 - r.NextDouble();
        double u2 = 1.0 - r.NextDouble();
        var randStdNormal = Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Sin(2.0 * Math.PI * u2);
        return mean + stdDev * randStdNormal;
    }

    /// <summary>
    /// Inverse-transform sampling of an exponential distribution with the given mean. A mean of 2
    /// and u = 0.5 give −ln(0.5) × 2 ≈ 1.386.
    /// </summary>
    public static double GenerateRandomOrderSize(Random random, double mean)
    {
        // Calculate the exponential distribution rate parameter (lambda) from the mean
        double lambda = 1 / mean;

        // Generate a random value in the range [0, 1)
        double u = random.NextDouble();

        // Use the inverse transform method to generate an exponentially distributed random value
        return -Math.Log(1 - u) / lambda;
    }

    /// <summary>
    /// One jump-diffusion step on the mid: mid × exp((μ − σ²/2)dt + σ√dt·Z + J), where J is a
    /// normal jump drawn only when a uniform value falls below λ·dt. The draws from _priceRand
    /// always come in the same order, and errors are logged by message and swallowed.
    /// </summary>
    public async Task GenerateNewMidPrice()
    {
        try
        {
            var μ = _gbmParameters.Mu;
            var σ = _gbmParameters.Sigma;
            var dt = _gbmParameters.Dt;
            var λ = _gbmParameters.Lambda;
            var jump_mean = _gbmParameters.JumpMean;
            var jump_stddev = _gbmParameters.JumpStdDev;

            var randomNormalValue = Math.Sqrt(dt) * NextGaussian(_priceRand);

            var random = _priceRand.NextDouble();

            var jump = 0.0;

            if (random < λ * dt)
            {
                jump = NextGaussian(_priceRand, jump_mean, jump_stddev);
            }

            // The new mid is written into the shared configuration, where the order loop reads it
            // for its next prices.
            _config.MidPrice = _config.MidPrice * Math.Exp((μ - 0.5 * σ * σ) * dt + σ * randomNormalValue + jump);
        }
        catch (Exception e)
        {
            await _logger.Error(e.Message, nameof(GenerateNewMidPrice));
        }
    }

    /// <summary>
    /// Releases the timer in the same way Stop does and drops the matching engine reference. State
    /// is not changed here.
    /// </summary>
    public void Dispose()
    {
        _midPriceTimer?.Dispose();
        _midPriceTimer = null;
        _matchingEngine = null;
    }

    #endregion Private Methods
}
