/*
 * Runs a simulated perpetual-swap exchange as a Bob. It keeps perp definitions keyed by exchange
 * symbol and starts, halts and stops their simulations through SimExchangeMarketDataProvider.
 * After each change it republishes the instrument and currency lists. Init must run first: it
 * starts the provider, may replace the default BTCUSDT perp with instruments read from the
 * persisted JSON config, and then subscribes currency-conversion prices. Each published perp gets
 * spot shadow instruments that exist only for currency-path lookup. Provider callbacks resolve a
 * symbol as a Swap instrument, update cached prices, BBOs, trades, 24-hour metadata, candles or
 * order books keyed by SymbolSW, and notify that symbol's subscribers.
 */
using ConcurrentCollections;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.EngineModels.Public;
using MITEVEX.Engine.Exchanges.SimExchange.Matching;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.WebService.Models;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using MITEVEX.Utilities.Buffers;
using ExchangeName = MITEVEX.WebService.Models.ExchangeName;

namespace MITEVEX.Engine.Exchanges.SimExchange;

public class SimExchangeBob : Bob
{
    // Strongly-typed accessor for the sim provider (base field is MarketDataProviderBase)
    private SimExchangeMarketDataProvider _simExchangeMarketDataProvider => (SimExchangeMarketDataProvider)MarketDataProvider;

    /// <summary>
    /// Perp definitions keyed by exchange symbol. UpdateSWInstruments publishes an entry only while
    /// the provider also has an engine for that symbol, so adding an entry here alone does not list
    /// an instrument.
    /// </summary>
    private Dictionary<string, SWInstrument> _simExchangeInstruments = new();

    // Keyed by exchange symbol: the mid price each added simulation started from.
    private readonly SWConcDictionary<string, decimal> _simulationOpeningPrices = new();

    // Mappings: interval name (e.g. "FiveMinutes") <-> MITEVEX.Models.EngineModels.Interval
    private readonly Dictionary<string, Interval> _exchangeIntervalToSWIntervalMapping = new();
    /// <summary>
    /// Reverse of the mapping above. Its keys are the supported candle intervals, and it validates
    /// history and socket requests. Both maps stay empty until PopulateCandleIntervalMappings runs,
    /// and until then every history request throws.
    /// </summary>
    private readonly Dictionary<Interval, string> _swIntervalToExchangeIntervalMapping = new();

    /// <summary>
    /// Indented JSON with enums written as names. TryLoadPersistedConfiguration reads with these
    /// options and GetPersistenceJsonOptions hands out the same instance, so saved and loaded files
    /// agree on the enum format.
    /// </summary>
    private static readonly JsonSerializerOptions _simExchangePersistenceJsonOptions = new()
    {
        WriteIndented = true,
        Converters = { new JsonStringEnumConverter() }
    };

    public override async Task Init()
    {
        await base.Init();
        await Logger.Debug($"Initializing Bob for {ExchangeName} {ExchangeSite}");
        // The provider is started before the persisted config is loaded, because loading stops,
        // clears and starts simulations on it. Loading comes before the conversion subscriptions
        // so that those cover the restored instruments, and the converter is created only after
        // both.
        await MarketDataProvider.Init();
        await TryLoadPersistedConfiguration();
        await MakeCurrencyConversionSubscriptionsOnLoad();
        ExchangeCurrencyConverter = GetExchangeCurrencyConverter();
        await ExchangeCurrencyConverter.Init();
        await Logger.Debug($"Initialized Bob for {ExchangeName} {ExchangeSite}");
    }

    /// <summary>
    /// Seeds one default BTCUSDT perp with a quantity step of 0.000001. No opening price is stored
    /// for it, so OnTrade measures its change against the provider's OpeningPrice.
    /// TryLoadPersistedConfiguration removes it when a persisted file yields at least one valid
    /// entry.
    /// </summary>
    public SimExchangeBob(int id, MarketDataProviderBase marketDataProvider, ExchangeServicePackage exchangeServicePackage)
        : base(id, marketDataProvider, exchangeServicePackage)
    {
        _simExchangeInstruments.Add("BTCUSDT", CreatePerpInstrument(
            "BTCUSDT", 
            quantityStepSize: 0.000001m,
            new SimExchangeInstrumentConfiguration
            {
                BaseCurrency = "BTC",
                QuoteCurrency = "USDT",
                SettlementCurrency = "USDT",
                MinQuantity = 0.00005m,
                MaxQuantityLimit = 5m,
                MaxQuantityMarket = 1m,
                PriceStepSize = 0.01m
            }));
    }

    /// <summary>
    /// Registers or overwrites a perp and starts its simulation. The definition and opening price
    /// are stored before StartNewSimulation, and the lists are republished after it, because
    /// UpdateSWInstruments only lists symbols that have both a definition and a running engine. The
    /// currency-conversion subscription comes last, once the instrument is published.
    /// </summary>
    public async Task AddNewInstrumentToSimExchange(SimulationConfiguration config, SimExchangeInstrumentConfiguration instrumentConfig)
    {
        _simExchangeInstruments[config.Symbol] = CreatePerpInstrument(config.Symbol, config.StepSize, instrumentConfig);
        // Taken before the start, because the running simulation moves config.MidPrice.
        _simulationOpeningPrices[config.Symbol] = Convert.ToDecimal(config.MidPrice);

        await _simExchangeMarketDataProvider.StartNewSimulation(config);
        await UpdateSWInstruments();
        await UpdateSWCurrencies();

        // This lookup finds the entry stored above. It subscribes the symbol's last-price feed to
        // OnLastPriceForCurrencyConversion so that conversion prices get filled.
        if (_simExchangeInstruments.TryGetValue(config.Symbol, out var instrument))
        {
            await SubscribeToCurrencyConverterPriceInternal(SWSubscribeType.Subscribe, instrument);
        }
    }

    /// <summary>
    /// Replaces an existing perp's limits and flags while keeping its currencies and quantity step;
    /// an unknown symbol only logs a warning. Because CreatePerpInstrument sets
    /// SWInstrumentTradeable to true, a perp marked untradeable becomes tradeable again after this
    /// call. The running simulation is not touched.
    /// </summary>
    public async Task UpdateInstrumentMetadataOnSimExchange(string symbolExchange, SimExchangeInstrumentConfiguration instrumentConfig)
    {
        if (!_simExchangeInstruments.TryGetValue(symbolExchange, out var existing))
        {
            await Logger.LogWarningMessageOnce(
                $"Cannot update metadata for '{symbolExchange}' on {ExchangeName}: instrument is not on the sim exchange.");
            return;
        }

        // Currency assignments are fixed at AddNewInstrument time and must never change.
        instrumentConfig.BaseCurrency = existing.BaseCurrency;
        instrumentConfig.QuoteCurrency = existing.QuoteCurrency;
        instrumentConfig.SettlementCurrency = existing.SettlementCurrency;

        // The quantity step falls back to the price step and then to 0.000001. For example, a null
        // QuantityStepSize with a PriceStepSize of 0.01 gives a step of 0.01.
        decimal quantityStepSize = existing.QuantityStepSize ?? existing.PriceStepSize ?? 0.000001m;
        _simExchangeInstruments[symbolExchange] = CreatePerpInstrument(symbolExchange, quantityStepSize, instrumentConfig);
        await UpdateSWInstruments();
        await UpdateSWCurrencies();
    }

    /// <summary>
    /// Rebuilds the perp from its own current settings and overrides only the tradeable flag, since
    /// CreatePerpInstrument always starts from true. An unknown symbol logs a warning and returns.
    /// </summary>
    public async Task SetInstrumentTradeableOnSimExchange(string symbolExchange, bool tradeable)
    {
        if (!_simExchangeInstruments.TryGetValue(symbolExchange, out var existing))
        {
            await Logger.LogWarningMessageOnce(
                $"Cannot change tradability for '{symbolExchange}' on {ExchangeName}: instrument is not on the sim exchange.");
            return;
        }

        decimal quantityStepSize = existing.QuantityStepSize ?? existing.PriceStepSize ?? 0.000001m;
        var instrumentConfig = BuildInstrumentConfiguration(existing);
        var recreated = CreatePerpInstrument(symbolExchange, quantityStepSize, instrumentConfig);
        recreated.SWInstrumentTradeable = tradeable;
        _simExchangeInstruments[symbolExchange] = recreated;
        await UpdateSWInstruments();
        await UpdateSWCurrencies();
    }

    /// <summary>
    /// Unlike the other management methods, an unknown symbol throws here instead of logging. Only
    /// the simulation is halted; the published instrument and its tradeable flag stay as they are.
    /// </summary>
    public Task SetSimulationTradingHaltedOnSimExchange(string symbolExchange, bool halted)
    {
        if (!_simExchangeInstruments.ContainsKey(symbolExchange))
        {
            throw new Exception($"Cannot change trading halt for '{symbolExchange}' on {ExchangeName}: instrument is not on the sim exchange.");
        }

        return _simExchangeMarketDataProvider.SetSimulationTradingHalted(symbolExchange, halted);
    }

    /// <summary>
    /// Delists in a fixed order. The simulation is stopped first, then the definition is dropped
    /// and the conversion feed unsubscribed. Finally both lists are rebuilt, and they omit the
    /// symbol because neither its engine nor its definition remains.
    /// </summary>
    public async Task DelistInstrumentFromSimExchange(string symbolExchange)
    {
        if (!_simExchangeInstruments.TryGetValue(symbolExchange, out var existing))
        {
            await Logger.LogWarningMessageOnce(
                $"Cannot delist '{symbolExchange}' on {ExchangeName}: instrument is not on the sim exchange.");
            return;
        }

        await _simExchangeMarketDataProvider.StopAndRemoveSimulation(symbolExchange);
        _simExchangeInstruments.Remove(symbolExchange);
        // The removed instrument is still held in existing, so the unsubscribe can use its
        // exchange symbol even though the dictionary entry is gone.
        await SubscribeToCurrencyConverterPriceInternal(SWSubscribeType.UnSubscribe, existing);
        await UpdateSWInstruments();
        await UpdateSWCurrencies();
    }

    /// <summary>
    /// Builds a persistable snapshot from the provider's running engines paired with their perp
    /// definitions. Engines without a definition are skipped. Each engine configuration is copied
    /// through CloneSimulationConfiguration before it goes into the snapshot.
    /// </summary>
    public SimExchangeConfig GetCurrentSimExchangeConfig()
    {
        var config = new SimExchangeConfig();

        foreach (var engine in _simExchangeMarketDataProvider.GetEngines())
        {
            if (!_simExchangeInstruments.TryGetValue(engine.Symbol, out var swInstrument))
            {
                continue;
            }

            config.SimExchangeInstruments.Add(new SimExchangeInstrumentEntry
            {
                SimulationConfiguration = CloneSimulationConfiguration(engine.Configuration),
                SimExchangeInstrumentConfiguration = BuildInstrumentConfiguration(swInstrument)
            });
        }

        return config;
    }

    /// <summary>
    /// Reverses CreatePerpInstrument for persistence and rebuilds. Null limits fall back to the
    /// same defaults the constructor uses for BTCUSDT, and the time-in-force list is copied into a
    /// new list.
    /// </summary>
    private static SimExchangeInstrumentConfiguration BuildInstrumentConfiguration(SWInstrument instrument)
    {
        return new SimExchangeInstrumentConfiguration
        {
            BaseCurrency = instrument.BaseCurrency,
            QuoteCurrency = instrument.QuoteCurrency,
            SettlementCurrency = instrument.SettlementCurrency,
            MinQuantity = instrument.MinQuantity ?? 0.00005m,
            MaxQuantityLimit = instrument.MaxQuantityLimit ?? 5m,
            MaxQuantityMarket = instrument.MaxQuantityMarket ?? 1m,
            PriceStepSize = instrument.PriceStepSize ?? 0.01m,
            PostOnlySupported = instrument.PostOnlySupported,
            MarketOrdersSupported = instrument.MarketOrdersSupported,
            CanDoNativeAmendOrder = instrument.CanDoNativeAmendOrder,
            CanCancelAdvancedOrder = instrument.CanCancelAdvancedOrder,
            MarginModeRequired = instrument.MarginModeRequired,
            ReduceOnlyMarketSupported = instrument.ReduceOnlyMarketSupported,
            SupportedTimeInForce = instrument.SupportedTimeInForce.ToList()
        };
    }

    public static JsonSerializerOptions GetPersistenceJsonOptions() => _simExchangePersistenceJsonOptions;

    /// <summary>
    /// Restores instruments from the persisted file. A missing or blank file, an empty entry list,
    /// or a list whose entries are all rejected leaves the default instrument running. Any
    /// exception is logged and swallowed, so Init continues; a failure after the clear leaves only
    /// the instruments added up to that point.
    /// </summary>
    private async Task TryLoadPersistedConfiguration()
    {
        try
        {
            string configPath = SimExchangePersistence.GetConfigFilePath();
            if (!File.Exists(configPath))
            {
                return;
            }

            string json = await File.ReadAllTextAsync(configPath);
            if (string.IsNullOrWhiteSpace(json))
            {
                return;
            }

            var persisted = JsonSerializer.Deserialize<SimExchangeConfig>(json, _simExchangePersistenceJsonOptions);
            if (persisted?.SimExchangeInstruments == null || persisted.SimExchangeInstruments.Count == 0)
            {
                return;
            }

            // Deduplicate on SimulationConfiguration.Symbol (first instance wins).
            var acceptedSymbols = new HashSet<string>();
            var validEntries = new List<SimExchangeInstrumentEntry>();
            foreach (var entry in persisted.SimExchangeInstruments)
            {
                // An entry needs both configuration objects, a non-blank symbol not seen before,
                // and all three currencies. Each rejection is logged once and the entry is
                // skipped.
                if (entry?.SimulationConfiguration == null || entry.SimExchangeInstrumentConfiguration == null)
                {
                    await Logger.LogWarningMessageOnce(
                        "Skipping persisted sim exchange entry due to missing configuration objects.");
                    continue;
                }

                string symbol = entry.SimulationConfiguration.Symbol;
                if (string.IsNullOrWhiteSpace(symbol))
                {
                    await Logger.LogWarningMessageOnce(
                        "Skipping persisted sim exchange entry due to empty symbol.");
                    continue;
                }

                // HashSet.Add returns false for a repeat. Because the symbol is recorded before
                // the currency check, a symbol listed twice keeps only its first entry, even if
                // that first entry is then rejected for missing currencies.
                if (!acceptedSymbols.Add(symbol))
                {
                    await Logger.LogWarningMessageOnce(
                        $"Duplicate persisted sim exchange symbol '{symbol}' detected. First instance wins.");
                    continue;
                }

                if (string.IsNullOrWhiteSpace(entry.SimExchangeInstrumentConfiguration.BaseCurrency)
                    || string.IsNullOrWhiteSpace(entry.SimExchangeInstrumentConfiguration.QuoteCurrency)
                    || string.IsNullOrWhiteSpace(entry.SimExchangeInstrumentConfiguration.SettlementCurrency))
                {
                    await Logger.LogWarningMessageOnce(
                        $"Skipping persisted sim exchange entry for '{symbol}' due to missing currency fields.");
                    continue;
                }

                validEntries.Add(entry);
            }

            if (validEntries.Count == 0)
            {
                return;
            }

            // Replace the default BTCUSDT instrument with persisted state.
            await _simExchangeMarketDataProvider.StopAndClearSimulations();
            _simExchangeInstruments.Clear();

            // Each entry goes through AddNewInstrumentToSimExchange, which republishes the lists
            // and subscribes conversion prices for that entry. The update pair below runs once
            // more after all entries are added.
            foreach (var entry in validEntries)
            {
                // Rehydrate runtime-only references the provider normally injects.
                var simConfig = CloneSimulationConfiguration(entry.SimulationConfiguration);
                simConfig.FeeProvider = new FeeProvider();

                await AddNewInstrumentToSimExchange(simConfig, entry.SimExchangeInstrumentConfiguration);
            }

            await UpdateSWInstruments();
            await UpdateSWCurrencies();
        }
        catch (Exception ex)
        {
            await Logger.Error(ex, "TryLoadPersistedConfiguration");
        }
    }

    /// <summary>
    /// Field-by-field copy. CandleIntervals is copied into a new list, or an empty one when null,
    /// while FeeProvider is the same reference as in the source.
    /// </summary>
    private static SimulationConfiguration CloneSimulationConfiguration(SimulationConfiguration source)
    {
        return new SimulationConfiguration
        {
            Volatility = source.Volatility,
            Trend = source.Trend,
            Throughput = source.Throughput,
            Symbol = source.Symbol,
            FeeProvider = source.FeeProvider,
            StepSize = source.StepSize,
            QuoteCurrencyDecimalPlaces = source.QuoteCurrencyDecimalPlaces,
            MidPrice = source.MidPrice,
            BookDepth = source.BookDepth,
            PriceLevelDistance = source.PriceLevelDistance,
            TimerIntervalMilliseconds = source.TimerIntervalMilliseconds,
            Seed = source.Seed,
            MeanTradeSize = source.MeanTradeSize,
            CandleIntervals = source.CandleIntervals?.ToList() ?? new List<Interval>(),
            HistoricalCandleRetentionCount = source.HistoricalCandleRetentionCount,
            HistoricalCandleDataPointLimit = source.HistoricalCandleDataPointLimit,
            RollCandlesForwardWithoutTrades = source.RollCandlesForwardWithoutTrades,
            TradingHalted = source.TradingHalted
        };
    }


    /// <summary>
    /// Derives the currency list only from instruments that are spot, not tradeable and flagged for
    /// conversion, which is how both shadow builders below create them. For a BTCUSDT perp, the
    /// shadows BTC/USDT and BTC/USD yield BTC, USDT and USD. TryAdd keeps the first entry per
    /// currency, so a currency shared by several instruments is added once.
    /// </summary>
    protected override async Task UpdateSWCurrencies()
    {
        var newSWCurrencies = new SWConcDictionary<string, SWCurrency>();

        foreach (var instrument in GetSWInstrumentsInternal().Where(x =>
                     x.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot
                     && !x.SWInstrumentTradeable
                     && x.DerivativeUnderlyingForCurrencyConversion))
        {
            var baseCurrency = new SWCurrency
            {
                BobId = Id,
                CurrencyExchange = instrument.BaseCurrency,
                CurrencySW = instrument.BaseCurrency
            };
            newSWCurrencies.TryAdd(baseCurrency.CurrencySW, baseCurrency);

            var quoteCurrency = new SWCurrency
            {
                BobId = Id,
                CurrencyExchange = instrument.QuoteCurrency,
                CurrencySW = instrument.QuoteCurrency
            };
            newSWCurrencies.TryAdd(quoteCurrency.CurrencySW, quoteCurrency);
        }

        await UpdateSWCurrenciesToOnlyAndNotify(newSWCurrencies);
    }

    /// <summary>
    /// Rebuilds the instrument list from the provider's engines, so the result holds only simulated
    /// symbols that also have a definition; an engine without one is logged and skipped. Spot
    /// shadows are added in a second pass.
    /// </summary>
    protected override async Task UpdateSWInstruments()
    {
        var newSWInstruments = new SWConcDictionary<string, SWInstrument>();
        foreach (var engine in _simExchangeMarketDataProvider.GetEngines())
        {
            if (!_simExchangeInstruments.TryGetValue(engine.Symbol, out var swInstrument))
            {
                await Logger.LogWarningMessageOnce(
                    $"Could not find swInstrument for symbol {engine.Symbol} on Exchange {ExchangeName}");
                continue;
            }

            newSWInstruments.TryAdd(swInstrument.SymbolSW, swInstrument);
        }

        // We add shadow instruments for spot currency path reading
        foreach (var instrument in newSWInstruments.Values)
        {
            // Each instrument gets a spot shadow with the same currencies, and a stablecoin-quoted
            // one also gets a USD-quoted shadow, so a BTC/USDT perp adds spot BTCUSDT and BTCUSD.
            // When a shadow's SymbolSW is already present, the earlier entry stays. Only this
            // first shadow logs a warning in that case; the USD shadow is skipped silently.
            var special = CreateSpecialinstrumentForDerivativeWithoutUnderlyingSpotCurrency(instrument);
            if (!newSWInstruments.TryAdd(special.SymbolSW, special))
            {
                await Logger.LogWarningMessageOnce(
                    $"There is a duplicate symbolSW {special.SymbolSW} in SimExchangeBob for a specal currency converter instrument. You might want to look at how to ensure uniqueness for symbolSW.");
            }

            if (instrument.QuoteCurrency == "USDT" || instrument.QuoteCurrency == "USDC")
            {
                var special2 = CreateSpecialinstrumentForUserCurrencyConversions(instrument);

                newSWInstruments.TryAdd(special2.SymbolSW, special2);
            }
        }

        await UpdateSWInstrumentsToOnlyAndNotify(newSWInstruments);
    }

    /// <summary>
    /// Builds the published form of a sim perp: a swap on the SimExchange live site whose exposure
    /// and default quantity are in base currency. Limits and capability flags come from the
    /// configuration, and the time-in-force list is copied. SetSymbolSW runs after all fields are
    /// set.
    /// </summary>
    private SWInstrument CreatePerpInstrument(
        string symbolExchange,
        decimal quantityStepSize,
        SimExchangeInstrumentConfiguration instrumentConfig)
    {
        var instrument = new SWInstrument
        {
            ExchangeName = WebService.Models.ExchangeName.SimExchange,
            ExchangeSite = ExchangeSite.Live,
            SymbolExchange = symbolExchange,
            ExchangeInstrumentKind = ExchangeInstrumentKind.Swap,
            InstrumentKind = InstrumentKind.Perp,
            BaseCurrency = instrumentConfig.BaseCurrency,
            QuoteCurrency = instrumentConfig.QuoteCurrency,
            SettlementCurrency = instrumentConfig.SettlementCurrency,
            ExposureCurrencyType = CurrencyType.BaseCurrency,
            SWInstrumentTradeable = true,
            DefaultQuantityCurrencyType = CurrencyType.BaseCurrency,
            MinQuantity = instrumentConfig.MinQuantity,
            MaxQuantityLimit = instrumentConfig.MaxQuantityLimit,
            MaxQuantityMarket = instrumentConfig.MaxQuantityMarket,
            QuantityStepSize = quantityStepSize,
            PriceStepSize = instrumentConfig.PriceStepSize,
            PostOnlySupported = instrumentConfig.PostOnlySupported,
            MarketOrdersSupported = instrumentConfig.MarketOrdersSupported,
            CanDoNativeAmendOrder = instrumentConfig.CanDoNativeAmendOrder,
            CanCancelAdvancedOrder = instrumentConfig.CanCancelAdvancedOrder,
            MarginModeRequired = instrumentConfig.MarginModeRequired,
            ReduceOnlyMarketSupported = instrumentConfig.ReduceOnlyMarketSupported,
            SupportedTimeInForce = instrumentConfig.SupportedTimeInForce.ToList(),
        };

        SetSymbolSW(instrument);
        return instrument;
    }

    /// <summary>
    /// Spot shadow named by joining base and quote, so BTC and USDT give SymbolExchange BTCUSDT. It
    /// is not tradeable and exists only so currency conversion can find a spot path for the
    /// derivative's currencies.
    /// </summary>
    private SWInstrument CreateSpecialinstrumentForDerivativeWithoutUnderlyingSpotCurrency(SWInstrument instrument)
    {
        var renamed = new SWInstrument();
        renamed.BobId = Id;
        renamed.ExchangeName = ExchangeName;
        renamed.ExchangeSite = ExchangeSite;
        renamed.SymbolExchange = instrument.BaseCurrency + instrument.QuoteCurrency;
        renamed.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
        renamed.InstrumentKind = InstrumentKind.Spot;
        renamed.BaseCurrency = instrument.BaseCurrency.ToUpper();
        renamed.QuoteCurrency = instrument.QuoteCurrency.ToUpper();
        renamed.SWInstrumentTradeable = false;
        renamed.DerivativeUnderlyingForCurrencyConversion = true;
        SetSymbolSW(renamed);
        return renamed;
    }

    /// <summary>
    /// Second shadow that restates a USDT- or USDC-quoted perp against USD; for example, ETH/USDC
    /// becomes ETHUSD, matching the USD-quoted prices that OnLastPriceForCurrencyConversion stores.
    /// </summary>
    private SWInstrument CreateSpecialinstrumentForUserCurrencyConversions(SWInstrument instrument)
    {
        var renamed = new SWInstrument();
        renamed.BobId = Id;
        renamed.ExchangeName = ExchangeName;
        renamed.ExchangeSite = ExchangeSite;
        renamed.BaseCurrency = instrument.BaseCurrency.ToUpper();
        renamed.QuoteCurrency = "USD";
        renamed.SymbolExchange = renamed.BaseCurrency + renamed.QuoteCurrency;
        renamed.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
        renamed.InstrumentKind = InstrumentKind.Spot;
        renamed.SWInstrumentTradeable = false;
        renamed.DerivativeUnderlyingForCurrencyConversion = true;
        SetSymbolSW(renamed);

        return renamed;
    }

    /// <summary>
    /// The conversion feed and the price feed below subscribe to the same provider last-price
    /// stream for the exchange symbol; only the handler differs.
    /// </summary>
    protected override async Task SubscribeToCurrencyConverterPriceInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        await _simExchangeMarketDataProvider.SubscribeToLastPrice(subscribeType, swInstrument.SymbolExchange, OnLastPriceForCurrencyConversion);
    }

    protected override async Task SubscribeToPricesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        await _simExchangeMarketDataProvider.SubscribeToLastPrice(subscribeType, swInstrument.SymbolExchange, OnLastPrice);

    }

    protected override async Task SubscribeToBBOInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        await _simExchangeMarketDataProvider.SubscribeToBBO(subscribeType, swInstrument.SymbolExchange, OnBBO);

    }

    
    /// <summary>
    /// Trade metadata needs no feed of its own, because OnTrade updates it from each trade.
    /// </summary>
    protected override Task SubscribeToTradeMetadataInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        return Task.CompletedTask;
    }

    protected override async Task SubscribeToTradesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        await _simExchangeMarketDataProvider.SubscribeToTrades(subscribeType, swInstrument.SymbolExchange, OnTrade);

    }

    /// <summary>
    /// Unlike the other subscriptions, this one passes the exchange candle subscription rather than
    /// the instrument's symbol to the provider.
    /// </summary>
    protected override Task SubscribeToMarketCandlesInternal(
        SWSubscribeType subscribeType,
        SWInstrument swInstrument,
        SWCandleSubscription sWCandleSubscription,
        ExchangeCandleSubscription exchangeCandleSubcription)
    {
        return _simExchangeMarketDataProvider.SubscribeToMarketCandles(
            subscribeType,
            exchangeCandleSubcription,
            OnMarketCandle);
    }

    /// <summary>
    /// On subscribe, the local book is created before the provider subscription, because
    /// HandleFullOrderBookSnapshot drops any snapshot that arrives without a book. On unsubscribe,
    /// the feed is stopped first and the book removed afterwards.
    /// </summary>
    protected override async Task SubscribeToFullOrderBookInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out var orderBook))
            {
                // An existing book for the SymbolSW is reused rather than replaced.
                // RefreshFullOrderBook is passed in as the refresh callback.
                orderBook = new ListOrderBook(
                    Id,
                    ExchangeName,
                    ExchangeSite,
                    swInstrument.SymbolExchange,
                    swInstrument.ExchangeInstrumentKind,
                    swInstrument.SymbolSW,
                    swInstrument.DefaultQuantityCurrencyType,
                    false,
                    RefreshFullOrderBook,
                    Logger);
                _fullOrderBooks.TryAdd(swInstrument.SymbolSW, orderBook);
            }

            await _simExchangeMarketDataProvider.SubscribeToOrderBook(
                subscribeType,
                swInstrument.SymbolExchange,
                HandleFullOrderBookSnapshot);
        }
        else
        {
            await _simExchangeMarketDataProvider.SubscribeToOrderBook(
                subscribeType,
                swInstrument.SymbolExchange,
                HandleFullOrderBookSnapshot);
            _fullOrderBooks.TryRemove(swInstrument.SymbolSW, out _);
        }
    }

    /// <summary>
    /// Resolves the symbol as a Swap, so prices attach to the perp and not to its spot shadows. The
    /// SWPrice is created on first use and then updated in place; subscribers are notified only if
    /// any are registered.
    /// </summary>
    public async Task OnLastPrice(SimExchangeMarketPrice price)
    {
        var uSymbol = new UniqueExchangeSymbol(price.Symbol, ExchangeInstrumentKind.Swap);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uSymbol, out var tradedInstrument))
        {
            await Logger.LogWarningMessageOnce(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uSymbol} on Exchange {MarketDataProvider.Requestor.Key.ExchangeName}");
            return;
        }

        if (!_swPrices.TryGetValue(tradedInstrument.SymbolSW, out var swPrice))
        {
            swPrice = new SWPrice(ExchangeName, ExchangeSite, Id) { SymbolSW = tradedInstrument.SymbolSW };
            _swPrices.TryAdd(swPrice.SymbolSW, swPrice);
        }

        swPrice.LastPrice = price.LastPrice;

        if (_swPriceSubscribers.TryGetValue(tradedInstrument.SymbolSW, out var subscribers))
        {
            await NotifyChanged(subscribers, swPrice);
        }
    }

    /// <summary>
    /// Fills conversion prices keyed by base plus quote. A BTCUSDT perp trading at 60000 stores
    /// BTCUSDT = 60000 and, because the quote is USDT, also BTCUSD = 60000. Unlike the other
    /// handlers, an unresolved symbol throws instead of logging. Notification goes through
    /// NotifyChangedWithoutBuffers.
    /// </summary>
    public async Task OnLastPriceForCurrencyConversion(SimExchangeMarketPrice price)
    {
        var uSymbol = new UniqueExchangeSymbol(price.Symbol, ExchangeInstrumentKind.Swap);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uSymbol, out var tradedInstrument))
        {
            throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {uSymbol} on Exchange {MarketDataProvider.Requestor.Key.ExchangeName}");
        }

        string symbolSW = $"{tradedInstrument.BaseCurrency}{tradedInstrument.QuoteCurrency}";

        if (!_currencyConverterPrices.TryGetValue(symbolSW, out var currencyConverterPrice))
        {
            currencyConverterPrice = new();
            currencyConverterPrice.SymbolSW = symbolSW;
            currencyConverterPrice.BaseCurrency = tradedInstrument.BaseCurrency;
            currencyConverterPrice.QuoteCurrency = tradedInstrument.QuoteCurrency;
            _currencyConverterPrices.TryAdd(symbolSW, currencyConverterPrice);
        }
        currencyConverterPrice.LastPrice = price.LastPrice;

        if (_currencyConverterSubscribers.TryGetValue(currencyConverterPrice.SymbolSW, out var subscribers))
        {
            await NotifyChangedWithoutBuffers(subscribers, currencyConverterPrice);
        }

        // classic USD quote assumption
        if (tradedInstrument.QuoteCurrency == "USDT" || tradedInstrument.QuoteCurrency == "USDC")
        {
            symbolSW = $"{tradedInstrument.BaseCurrency}USD";
            if (!_currencyConverterPrices.TryGetValue(symbolSW, out var currencyConverterPrice2))
            {
                currencyConverterPrice2 = new();
                currencyConverterPrice2.SymbolSW = symbolSW;
                currencyConverterPrice2.BaseCurrency = tradedInstrument.BaseCurrency;
                currencyConverterPrice2.QuoteCurrency = "USD";
                _currencyConverterPrices.TryAdd(symbolSW, currencyConverterPrice2);
            }
            currencyConverterPrice2.LastPrice = price.LastPrice;
            if (_currencyConverterSubscribers.TryGetValue(currencyConverterPrice2.SymbolSW, out subscribers))
            {
                await NotifyChangedWithoutBuffers(subscribers, currencyConverterPrice2);
            }
        }
    }

    /// <summary>
    /// Keeps one BBO per SymbolSW and overwrites it in place. The timestamp is the local UTC time
    /// on arrival, not a time taken from the simulation. Sizes are in base currency, matching the
    /// perp's quantity type.
    /// </summary>
    public async Task OnBBO(SimExchangeBBO bbo)
    {
        var uSymbol = new UniqueExchangeSymbol(bbo.Symbol, ExchangeInstrumentKind.Swap);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uSymbol, out var tradedInstrument))
        {
            await Logger.LogWarningMessageOnce(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uSymbol} on Exchange {MarketDataProvider.Requestor.Key.ExchangeName}");
            return;
        }

        if (!_bbos.TryGetValue(tradedInstrument.SymbolSW, out var snapshot))
        {
            snapshot = new BBO(ExchangeName, ExchangeSite, Id);
            snapshot.SymbolExchange = tradedInstrument.SymbolExchange;
            snapshot.ExchangeInstrumentKind = tradedInstrument.ExchangeInstrumentKind;
            snapshot.SymbolSW = tradedInstrument.SymbolSW;
            snapshot.SizeCurrencyType = CurrencyType.BaseCurrency;
            _bbos.TryAdd(snapshot.SymbolSW, snapshot);
        }

        snapshot.DateTimeUTC = SWDateTime.UTCNow;
        snapshot.Bid = bbo.BestBidPrice;
        snapshot.BidSize = bbo.BestBidQuantity;
        snapshot.Offer = bbo.BestAskPrice;
        snapshot.OfferSize = bbo.BestAskQuantity;

        if (_bboSubscribers.TryGetValue(tradedInstrument.SymbolSW, out var bboSubscribers))
        {
            await NotifyChanged(bboSubscribers, snapshot.GetDTO());
        }
    }

    /// <summary>
    /// Turns a sim trade into an SWTrade, publishes it, and folds it into the symbol's trade
    /// metadata. TakerSide true maps to Buy and false to Sell, and the trade ID joins the taker and
    /// maker order IDs with a pipe, for example 17|42.
    /// </summary>
    public async Task OnTrade(SimExchangeMarketTrade trade)
    {
        var uSymbol = new UniqueExchangeSymbol(trade.Symbol, ExchangeInstrumentKind.Swap);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uSymbol, out var tradedInstrument))
        {
            await Logger.LogWarningMessageOnce(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uSymbol} on Exchange {MarketDataProvider.Requestor.Key.ExchangeName}");
            return;
        }

        var swTrade = new SWTrade
        {
            ExchangeName = ExchangeName,
            SymbolSW = tradedInstrument.SymbolSW,
            SymbolExchange = trade.Symbol,
            DateTimeUTC = Core.Utilities.TimeUtils.DateTimeFromMilliseconds(trade.Timestamp),
            BuySell = trade.TakerSide ? BuySell.Buy : BuySell.Sell,
            Price = trade.Price,
            Volume = trade.Quantity,
            TradeID = $"{trade.TakerOrderId}|{trade.MakerOrderId}"
        };

        // Only the latest trade per symbol is kept, because AddOrUpdate replaces any earlier one.
        _swTrades.AddOrUpdate(swTrade.SymbolSW, swTrade, (_, _) => swTrade);

        if (_swTradeSubscribers.TryGetValue(tradedInstrument.SymbolSW, out var tradeSubscribers))
        {
            await NotifyChanged(tradeSubscribers, swTrade.GetDTO());
        }

        if (!_swTradeMetadata.TryGetValue(tradedInstrument.SymbolSW, out var metadata))
        {
            metadata = new SWTradeMetadatum(ExchangeName, ExchangeSite, Id);
            metadata.SymbolSW = tradedInstrument.SymbolSW;
            metadata.SymbolExchange = tradedInstrument.SymbolExchange;
            _swTradeMetadata.TryAdd(metadata.SymbolSW, metadata);
        }

        // The 24-hour volume adds the quantity of every trade since the metadata was created, and
        // nothing here removes older trades. A first trade of 0.5 sets it to 0.5, and a second of
        // 0.2 gives 0.7.
        if (metadata.Volume24HrInDefaultCurrency != null)
        {
            metadata.Volume24HrInDefaultCurrency += trade.Quantity;
        }
        else
        {
            metadata.Volume24HrInDefaultCurrency = trade.Quantity;
        }

        // Measured against the mid price the symbol's simulation started from, falling back to
        // the provider-wide OpeningPrice for the default simulation. An opening price of 100 and a
        // trade at 102 give 0.02. An opening price of 0 makes the decimal division throw.
        if (!_simulationOpeningPrices.TryGetValue(trade.Symbol, out var openingPrice))
        {
            openingPrice = Convert.ToDecimal(_simExchangeMarketDataProvider.OpeningPrice);
        }
        metadata.Change24Hr = trade.Price / openingPrice - 1.0m;

        // The first trade sets both high and low; later trades only widen the range.
        if (metadata.High24Hr == null)
        {
            metadata.High24Hr = trade.Price;
        }
        else if (trade.Price > metadata.High24Hr)
        {
            metadata.High24Hr = trade.Price;
        }

        if (metadata.Low24Hr == null)
        {
            metadata.Low24Hr = trade.Price;
        }
        else if (trade.Price < metadata.Low24Hr)
        {
            metadata.Low24Hr = trade.Price;
        }

        // Non-spot instruments report a fixed predicted funding rate of 0.0001.
        if(tradedInstrument.InstrumentKind != InstrumentKind.Spot)
        {
            metadata.PredictedFundingRate = 0.0001m;
        }


        if (_swTradeMetadataSubscribers.TryGetValue(tradedInstrument.SymbolSW, out var metadataSubscribers))
        {
            await NotifyChangedForTradeMetadatumWithCurrencyConversions(metadataSubscribers, metadata.GetDTO());
        }
    }

    /// <summary>
    /// Candles are cached per SymbolSW and interval through SWCandleSubscription. Each sim candle
    /// overwrites the cached candle's fields. Subscribers are told only when IsDirty is set
    /// afterwards, and the flag is cleared after notifying so the next update decides afresh.
    /// </summary>
    public async Task OnMarketCandle(SimExchangeMarketCandle simCandle)
    {
        var uSymbol = new UniqueExchangeSymbol(simCandle.Symbol, ExchangeInstrumentKind.Swap);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uSymbol, out var tradedInstrument))
        {
            await Logger.LogWarningMessageOnce(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uSymbol} on Exchange {MarketDataProvider.Requestor.Key.ExchangeName} when parsing candles.");
            return;
        }

        var candleSubscription = new SWCandleSubscription
        {
            SymbolSW = tradedInstrument.SymbolSW,
            Interval = simCandle.Interval
        };

        if (!_swMarketCandles.TryGetValue(candleSubscription, out var marketCandle))
        {
            marketCandle = CreateMarketCandle(tradedInstrument, simCandle.Interval);
            _swMarketCandles.TryAdd(candleSubscription, marketCandle);
        }

        UpdateMarketCandle(simCandle, marketCandle);

        if (marketCandle.IsDirty)
        {
            await NotifyCandle(marketCandle);
            marketCandle.IsDirty = false;
        }
    }

    /// <summary>
    /// An unresolved symbol throws, while a missing local book returns quietly, which covers
    /// snapshots for a symbol with no full-book subscription. Each snapshot replaces the book in
    /// full, and when BootstrapOrderBookFromFullSnapShot returns false, subscribers are not
    /// notified.
    /// </summary>
    public async Task HandleFullOrderBookSnapshot(SimExchangeOrderBookSnapshot snapshot)
    {
        var uSymbol = new UniqueExchangeSymbol(snapshot.Symbol, ExchangeInstrumentKind.Swap);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uSymbol, out var tradedInstrument))
        {
            throw new Exception(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uSymbol} on Exchange {ExchangeName}");
        }

        if (!_fullOrderBooks.TryGetValue(tradedInstrument.SymbolSW, out var orderBook))
        {
            return;
        }

        var bids = snapshot.Bids.Select(e => new OrderBookEntry
        {
            Price = e.Price,
            Size = e.Quantity
        }).ToList();

        var offers = snapshot.Offers.Select(e => new OrderBookEntry
        {
            Price = e.Price,
            Size = e.Quantity
        }).ToList();

        if (!await orderBook.BootstrapOrderBookFromFullSnapShot(bids, offers, SWDateTime.UTCNow))
        {
            return;
        }

        await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, tradedInstrument, orderBook);
    }

    /// <summary>
    /// Requires a published SymbolSW and a mapped interval, and throws if either is missing. Each
    /// sim candle is copied into a fresh DTO, and the result is sorted by start time, so the order
    /// does not depend on the provider's.
    /// </summary>
    public override async Task<List<MarketCandleDTO>> GetMarketCandleHistory(
        string symbolSW,
        Interval interval,
        DateTime startDateTimeUtc,
        DateTime endDateTimeUtc)
    {
        if (!TryGetSWInstrumentInternal(symbolSW, out var swInstrument))
        {
            throw new Exception($"Could not retrieve SWInstrument from symbolSW {symbolSW} on Exchange {ExchangeName}");
        }

        if (!_swIntervalToExchangeIntervalMapping.ContainsKey(interval))
        {
            throw new NotImplementedException($"SimExchange does not support the interval {interval}");
        }

        var simCandles = await _simExchangeMarketDataProvider.GetHistoricalCandles(
            swInstrument.SymbolExchange,
            interval,
            startDateTimeUtc,
            endDateTimeUtc);

        return simCandles
            .Select(c =>
            {
                var swCandle = CreateMarketCandleDto(swInstrument, interval);
                UpdateMarketCandle(c, swCandle);
                return swCandle;
            })
            .OrderBy(c => c.StartDateTimeUTC)
            .ToList();
    }

    /// <summary>
    /// No REST call is made; the cached BBO is simply resent. Nothing happens until OnBBO has
    /// cached a BBO and someone is subscribed.
    /// </summary>
    protected override async Task ForceBBOUpdateViaRest_Internal(SWInstrument swInstrument)
    {
        if (_bbos.TryGetValue(swInstrument.SymbolSW, out var bbo) && _bboSubscribers.TryGetValue(swInstrument.SymbolSW, out var bboSubscribers))
        {
            await NotifyChanged(bboSubscribers, bbo.GetDTO());
        }
    }

    /// <summary>
    /// Every instrument gets the same list, all mapped intervals, whatever the argument.
    /// </summary>
    public override List<Interval> GetSupportedCandleIntervals(ISWInstrument instrument)
    {
        return _swIntervalToExchangeIntervalMapping.Keys.ToList();
    }

    internal override bool TryGetExchangeSpecificCandleIntervalForSocketSubscription(Interval interval, SWInstrument instrument, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out string? exchangeSpecificInterval)
    {
        return _swIntervalToExchangeIntervalMapping.TryGetValue(interval, out exchangeSpecificInterval);
    }

    /// <summary>
    /// Registers sixteen intervals, from one minute to one year, each under its enum name.
    /// </summary>
    protected override void PopulateCandleIntervalMappings()
    {
        AddCandleIntervalMapping(Interval.OneMinute);
        AddCandleIntervalMapping(Interval.ThreeMinute);
        AddCandleIntervalMapping(Interval.FiveMinute);
        AddCandleIntervalMapping(Interval.FifteenMinute);
        AddCandleIntervalMapping(Interval.ThirtyMinute);
        AddCandleIntervalMapping(Interval.FortyFiveMinutes);
        AddCandleIntervalMapping(Interval.OneHour);
        AddCandleIntervalMapping(Interval.TwoHours);
        AddCandleIntervalMapping(Interval.ThreeHours);
        AddCandleIntervalMapping(Interval.FourHours);
        AddCandleIntervalMapping(Interval.OneDay);
        AddCandleIntervalMapping(Interval.TwoDays);
        AddCandleIntervalMapping(Interval.OneWeek);
        AddCandleIntervalMapping(Interval.TwoWeeks);
        AddCandleIntervalMapping(Interval.OneMonth);
        AddCandleIntervalMapping(Interval.OneYear);
    }

    private void AddCandleIntervalMapping(Interval interval)
    {
        // The exchange interval is the enum name, so Interval.FiveMinute maps to "FiveMinute".
        string exchangeInterval = interval.ToString();
        _exchangeIntervalToSWIntervalMapping[exchangeInterval] = interval;
        _swIntervalToExchangeIntervalMapping[interval] = exchangeInterval;
    }

    /// <summary>
    /// Copies every candle field, including Final. Through IMarketCandle it serves both the live
    /// cached candles and the history DTOs.
    /// </summary>
    private void UpdateMarketCandle(SimExchangeMarketCandle simCandle, IMarketCandle marketCandle)
    {
        marketCandle.StartDateTimeUTC = simCandle.StartDateTimeUTC;
        marketCandle.Open = simCandle.Open;
        marketCandle.High = simCandle.High;
        marketCandle.Low = simCandle.Low;
        marketCandle.Close = simCandle.Close;
        marketCandle.Volume = simCandle.Volume;
        marketCandle.Final = simCandle.Final;
    }

    private async Task MakeCurrencyConversionSubscriptionsOnLoad()
    {
        // simexchange exclusively has a linearperp product as USDT/USD is the native quote, thus we can
        // make initial subscriptions on Init

        if (_currencyConverterPrices.Count == 0)
        {
            // Subscribes the conversion feed by exchange symbol for each instrument that is
            // published at this point, shadow instruments included.
            foreach (var instrument in GetSWInstrumentsInternal())
            {
                await SubscribeToCurrencyConverterPriceInternal(SWSubscribeType.Subscribe, instrument);
            }
        }
    }

    /// <summary>
    /// Waits for the simulation to deliver a first conversion price, checking up to 100 times at 50
    /// ms apart, about 5 seconds in all. It then returns whatever is cached, which can be an empty
    /// list.
    /// </summary>
    public override async Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping()
    {
        for (int i = 0; i < 100; i++)
        {
            if (_currencyConverterPrices.Count > 0)
            {
                break;
            }

            await Task.Delay(50);
        }

        return _currencyConverterPrices.Values.Select(x => x.GetDTO()).ToList();
    }

    /// <summary>
    /// Returns the cached price at once when present. Otherwise the symbol must be a published
    /// instrument or this throws. It then polls 100 times at 50 ms, about 5 seconds, checks once
    /// more, and returns null if no price arrived.
    /// </summary>
    public override async Task<CurrencyConverterPriceDTO?> GetCurrencyConverterPrice(string symbolSW)
    {
        if (_currencyConverterPrices.TryGetValue(symbolSW, out var cached))
        {
            return cached.GetDTO();
        }

        if (!TryGetSWInstrumentInternal(symbolSW, out _))
        {
            throw new Exception($"Could not retrieve SWInstrument from symbolSW {symbolSW} on Exchange {ExchangeName}");
        }

        // Wait for the simulation to seed the cache.
        for (int i = 0; i < 100; i++)
        {
            if (_currencyConverterPrices.TryGetValue(symbolSW, out cached))
            {
                return cached.GetDTO();
            }

            await Task.Delay(50);
        }

        if (_currencyConverterPrices.TryGetValue(symbolSW, out cached))
        {
            return cached.GetDTO();
        }

        return null;
    }

    /// <summary>
    /// Refresh callback for ListOrderBook, and a no-op, since every provider snapshot rebuilds the
    /// book in full.
    /// </summary>
    private Task RefreshFullOrderBook(UniqueExchangeSymbol ues)
    {
        return Task.CompletedTask;
    }
}
