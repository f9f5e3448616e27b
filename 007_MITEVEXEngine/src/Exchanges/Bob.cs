/*
 * Base class for per-exchange adapters that hold an exchange's currency and instrument catalogues,
 * map them to the engine's own symbols, and fan market data out to subscribers. The
 * MarketDataProvider raises events, and the handlers here rebuild the catalogues or pass feedback
 * into buffers from the service package's BufferManager. Subclasses push prices, trades, books and
 * candles through the NotifyChanged helpers. Subscriptions are kept per symbol as
 * callback-to-buffer maps: the first subscriber for a symbol opens the exchange feed and the last
 * one to leave closes it. Init must run before use, because it creates the buffers and timers that
 * the handlers and Dispose rely on.
 */
using MITEVEX.Utilities;
using ConcurrentCollections;
using System.Diagnostics.CodeAnalysis;
using Microsoft.IdentityModel.Tokens;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.EngineModels.Public;
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using DTOExtensions = MITEVEX.Models.DTO.Public.Extensions;
using EngineExtensions = MITEVEX.Engine.Models.Public.ExtensionMethods;
using ExchangeExtensions = MITEVEX.Utilities.ExchangeUtils;

namespace MITEVEX.Engine.Exchanges;

/// <summary>
/// Subclasses must supply UpdateSWInstruments and ForceBBOUpdateViaRest_Internal, and they override
/// the Subscribe*Internal hooks. The default hooks here only log a warning once and open no feed.
/// Because of that, a subscription is still recorded in the dictionaries below even when no data
/// will ever arrive for it.
/// </summary>
public abstract class Bob : IBob, IDisposable
{
    /// <summary>
    /// Set first thing in Dispose. Every NotifyChanged variant checks it and returns at once, so
    /// data pushed by a subclass feed while teardown is under way is not enqueued into buffers that
    /// are being disposed.
    /// </summary>
    protected bool _disposed;

    protected readonly ExchangeServicePackage _exchangeServicePackage;

    /// <summary>
    /// Taken from the service package in the constructor. Most calls in this class dereference it
    /// without a null check, so the package must carry a logger.
    /// </summary>
    protected ILogger? Logger = null;

    public int Id => _bobInfo.Id;


    public virtual ExchangeName ExchangeName => _bobInfo.ExchangeName;
    public virtual ExchangeSite ExchangeSite => _bobInfo.ExchangeSite;

    public MarketDataProviderBase MarketDataProvider { get; private set; }

    /// <summary>
    /// Stays null until Init builds it through GetExchangeCurrencyConverter. Instrument updates
    /// handled before then skip TryAddSingleExchangeRateNode, because that call uses the
    /// null-conditional operator.
    /// </summary>
    public ExchangeCurrencyConverter ExchangeCurrencyConverter { get; protected set; } = null;

    /// <summary>
    /// Created in Init as an all-items buffer whose handler is PassAlongCurrenciesUpdated. Currency
    /// notifications therefore reach subscribers through the buffer, not from inside the catalogue
    /// rebuild.
    /// </summary>
    protected SWSingleActionBuffer<SWCurrencyNotification> _swCurrenciesUpdatedBuffer;

    /// <summary>
    /// Created in Init as an all-items buffer whose handler is PassAlongInstrumentsUpdated. It
    /// carries both rebuild notifications and the dirty-only notifications from
    /// InvokeSWInstrumentsUpdated.
    /// </summary>
    protected SWSingleActionBuffer<SWInstrumentsNotification> _swInstrumentsUpdatedBuffer;

    /// <summary>
    /// Status record published to SubscribeToBobInfo callbacks. NotifyBobInfoChanged sends it only
    /// while its IsDirty flag is set and then clears the flag.
    /// </summary>
    protected BobInfo _bobInfo = null;
    /// <summary>
    /// Created in Init as a last-item buffer with a zero interval, which is the form used for the
    /// BobInfo DTOs passed to PassAlongBobInfoUpdated.
    /// </summary>
    private SWBuffer<BobInfoDTO> _bobInfoUpdatedBuffer;
    /// <summary>
    /// A null provider makes the status record fall back to ExchangeName.None and
    /// ExchangeSite.Live. Init dereferences MarketDataProvider, however, so a working instance
    /// needs a provider. The logger is read from the package without a check, so the package itself
    /// must be non-null.
    /// </summary>
    public Bob(int id, MarketDataProviderBase marketDataProvider, ExchangeServicePackage exchangeServicePackage)
    {
        _bobInfo = new BobInfo(id, marketDataProvider?.ExchangeName ?? ExchangeName.None, marketDataProvider?.ExchangeSite ?? ExchangeSite.Live);

        MarketDataProvider = marketDataProvider;

        _exchangeServicePackage = exchangeServicePackage;
        Logger = exchangeServicePackage.Logger;
    }

    public abstract Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping();

    /// <summary>
    /// The order of the steps matters. Display prefixes and candle mappings come first, then the
    /// buffers, then the event hooks, then the provider's own Init, and last the currency converter
    /// and the stability timer. Subclasses that override this method should call it so that the
    /// buffers and hooks exist.
    /// </summary>
    public virtual async Task Init()
    {
        await Logger.Debug($"Initializing Bob for {ExchangeName} {ExchangeSite}");

        // Filled before the provider is hooked up and initialised. Any instrument update that the
        // provider triggers during Init can then already use the prefixes in
        // SetDerivativeDisplayBaseCurrency.
        SetupMultiplierPrefixesForDisplay();
        PopulateCandleIntervalMappings();

        // The buffers are created before the event hooks below because the handlers enqueue into
        // them. An event that found a null buffer would throw inside an async void handler, where
        // the exception would only be logged.
        _swCurrenciesUpdatedBuffer = _exchangeServicePackage.BufferManager.CreateAllItemsBuffer<SWCurrencyNotification>(PassAlongCurrenciesUpdated, $"Bob|{ExchangeName}|SWCurrenciesUpdated");
        _swInstrumentsUpdatedBuffer = _exchangeServicePackage.BufferManager.CreateAllItemsBuffer<SWInstrumentsNotification>(PassAlongInstrumentsUpdated, $"Bob|{ExchangeName}|SWInstrumentsUpdated");

        _bobInfoUpdatedBuffer = _exchangeServicePackage.BufferManager.CreateLastItemBuffer<BobInfoDTO>(PassAlongBobInfoUpdated, 0, $"Bob|{ExchangeName}|BobInfoUpdated");
        _onRestRequestFeedbackBuffer = _exchangeServicePackage.BufferManager.CreateAllItemsBuffer<RestRequestFeedbackDTO>(PassAlongRestRequestFeedback, $"Bob|{ExchangeName}|RestRequestFeedback");
        // Handlers are attached before MarketDataProvider.Init, so any event the provider raises
        // while it initialises reaches them. Dispose detaches these same four handlers.
        MarketDataProvider.ExchangeInstrumentsUpdated += _marketDataProvider_ExchangeInstrumentsUpdated;
        MarketDataProvider.ExchangeCurrenciesUpdated += _marketDataProvider_ExchangeCurrenciesUpdated;
        MarketDataProvider.BosSocketStabilityReport += OnBosSocketStabilityReport;
        MarketDataProvider.OnRestRequestFeedback += MarketDataProvider_OnRestRequestFeedback;

        await MarketDataProvider.Init();

        // The converter is built only after the provider has initialised, and it receives this
        // instance so it can read the catalogues held here.
        ExchangeCurrencyConverter = GetExchangeCurrencyConverter();
        await ExchangeCurrencyConverter.Init();

        // Starts the one-shot stability timer. Its tick re-arms the timer, so stability queries
        // continue until Dispose.
        SetupBobStabilityTimer();

        await Logger.Debug($"Initialized Bob for {ExchangeName} {ExchangeSite}");

        // Publishes a status only if something has marked _bobInfo dirty by this point, for
        // example a socket stability report raised during initialisation.
        await NotifyBobInfoChanged();
    }

    /// <summary>
    /// Handler of the instruments buffer. It awaits each subscriber in turn, so a slow callback
    /// delays the callbacks after it for this notification, and a throwing callback stops the loop;
    /// what happens to that exception is up to the buffer.
    /// </summary>
    private async Task PassAlongInstrumentsUpdated(SWInstrumentsNotification args)
    {
        foreach (var subscriber in _swInstrumentsUpdatedSubscribers)
        {
            await subscriber(args);
        }
    }

    /// <summary>
    /// Same fan-out as PassAlongInstrumentsUpdated, applied to the currency notifications drained
    /// from _swCurrenciesUpdatedBuffer.
    /// </summary>
    private async Task PassAlongCurrenciesUpdated(SWCurrencyNotification args)
    {
        foreach (var subscriber in _swCurrenciesUpdatedSubscribers)
        {
            await subscriber(args);
        }
    }

    /// <summary>
    /// Builds a new list of DTOs through GetDTO from the current entries, keyed by the engine
    /// currency code.
    /// </summary>
    public List<SWCurrencyDTO> GetSWCurrencies()
    {
        return new List<SWCurrencyDTO>(_swCurrencies.Select(x => x.Value.GetDTO()));
    }

    /// <summary>
    /// Looks up by the engine's currency code; on a miss the out value is null and the result is
    /// false.
    /// </summary>
    public bool TryGetSWCurrency(string currencySW, out SWCurrencyDTO swCurrency)
    {
        swCurrency = null;
        if (_swCurrencies.TryGetValue(currencySW, out var value))
        {
            swCurrency = value.GetDTO();
            return true;
        }

        return false;
    }

    /// <summary>
    /// A hash set of delegates, so subscribing the same callback twice keeps one entry. .NET
    /// delegate equality compares the method and the target.
    /// </summary>
    protected ConcurrentHashSet<Func<SWCurrencyNotification, Task>> _swCurrenciesUpdatedSubscribers = new();
    /// <summary>
    /// Any subscribe type other than Subscribe is treated as unsubscribe. Removal uses delegate
    /// equality, so the caller must pass a delegate for the same method and target it subscribed
    /// with.
    /// </summary>
    public void SubscribeToSWCurrenciesDeltas(SWSubscribeType subscribeType, Func<SWCurrencyNotification, Task> callback)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            _swCurrenciesUpdatedSubscribers.Add(callback);
        }
        else
        {
            _swCurrenciesUpdatedSubscribers.TryRemove(callback);
        }
    }

    /// <summary>
    /// This is an async void event handler, so the caller cannot await it or see its exceptions.
    /// Errors are logged, and a failure while logging is swallowed too, so nothing escapes onto the
    /// synchronization context.
    /// </summary>
    protected async void _marketDataProvider_ExchangeCurrenciesUpdated(object sender, EventArgs e)
    {
        try
        {
            await UpdateSWCurrencies();
        }
        catch (Exception ex)
        {
            try
            {
                await Logger.Error(ex, "_marketDataProvider_ExchangeCurrenciesUpdated");
                return;
            }
            catch (Exception) { return; }
        }
    }

    /// <summary>
    /// Does nothing here, so currency events change nothing unless a subclass overrides this
    /// method. UpdateSWCurrenciesToOnlyAndNotify is the helper that applies a full new set.
    /// </summary>
    protected virtual Task UpdateSWCurrencies()
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// The dictionary is updated first and the exchange-code lookup is rebuilt from it second. Only
    /// then is the notification enqueued, so a subscriber reacting to it can already resolve codes
    /// through TryGetSWCurrencyFromExchangeCurrency. The notification is enqueued even when nothing
    /// changed.
    /// </summary>
    protected async Task UpdateSWCurrenciesToOnlyAndNotify(SWConcDictionary<string, SWCurrency> newSWCurrencies)
    {
        var notification = UpdateSWCurrenciesDictionaryAndReturnNotification(newSWCurrencies);

        await UpdateSWCurrencyLookupList();

        await _swCurrenciesUpdatedBuffer.Enqueue(notification);
    }

    /// <summary>
    /// Makes _swCurrencies match the new set exactly and reports the difference. Example: stored
    /// {A, B}, new {B', C}, where B' changes B. The result is AddedOrUpdated [B, C] and Deleted
    /// [A], and B keeps its object identity.
    /// </summary>
    private SWCurrencyNotification UpdateSWCurrenciesDictionaryAndReturnNotification(SWConcDictionary<string, SWCurrency> newSWCurrencies)
    {
        SWCurrencyNotification notification = new SWCurrencyNotification();

        foreach (var kvp in newSWCurrencies)
        {
            // An existing object is updated in place rather than replaced, so references to it
            // held elsewhere see the new values. It is reported only if Update left IsDirty set.
            if (_swCurrencies.TryGetValue(kvp.Key, out var existing))
            {
                existing.Update(kvp.Value);
                if (existing.IsDirty)
                {
                    existing.IsDirty = false;
                    notification.AddedOrUpdated.Add(existing.GetDTO());
                }
            }
            else
            {
                // A new entry is stored as the caller's own object. Its dirty flag is cleared so
                // that a later InvokeSWInstrumentsUpdated-style scan does not report it again.
                _swCurrencies[kvp.Key] = kvp.Value;
                kvp.Value.IsDirty = false;
                notification.AddedOrUpdated.Add(kvp.Value.GetDTO());
            }
        }

        // Materialised with ToList before any removal, so the dictionary is not changed while it
        // is being enumerated. Entries missing from the new set are reported as deleted with their
        // last values.
        var deleteList = _swCurrencies.Where(kvp => !newSWCurrencies.ContainsKey(kvp.Key)).ToList();
        foreach (var kvp in deleteList)
        {
            _swCurrencies.TryRemove(kvp.Key, out var ignored);
            notification.Deleted.Add(kvp.Value.GetDTO());
        }

        return notification;
    }

    /// <summary>
    /// Rebuilds the map from the exchange's own currency code to the SWCurrency, starting from
    /// scratch each time so that removed currencies drop out, and hands the result to UpdateToOnly.
    /// </summary>
    private async Task UpdateSWCurrencyLookupList()
    {
        SWConcDictionary<string, SWCurrency> newLookups = new SWConcDictionary<string, SWCurrency>();

        foreach (var kvp in _swCurrencies.Values)
        {
            // If two currencies share an exchange code, the first one enumerated keeps the slot
            // and the other one only produces a warning.
            if (!newLookups.TryAdd(kvp.CurrencyExchange, kvp))
            {
                await Logger.Warn($"There is a duplicate currencyExchange {kvp.CurrencyExchange} in Bob for {ExchangeName}. You might want to look at how to ensure uniqueness to the lookup.");
            }
        }

        _exchangeCurrency_to_SWCurrency.UpdateToOnly(newLookups);
    }

    /// <summary>
    /// Resolves an exchange-side currency code through the lookup built by
    /// UpdateSWCurrencyLookupList. It reflects the state as of the last currency update.
    /// </summary>
    public bool TryGetSWCurrencyFromExchangeCurrency(string exchangeCurrency, out SWCurrencyDTO swCurrency)
    {
        swCurrency = null;
        if (_exchangeCurrency_to_SWCurrency.TryGetValue(exchangeCurrency, out var value))
        {
            swCurrency = value.GetDTO();
            return true;
        }

        return false;
    }

    /// <summary>
    /// _swCurrencies is keyed by the engine currency code. _exchangeCurrency_to_SWCurrency holds
    /// the same objects keyed by CurrencyExchange.
    /// </summary>
    private SWConcDictionary<string, SWCurrency> _swCurrencies = new SWConcDictionary<string, SWCurrency>();
    private SWConcDictionary<string, SWCurrency> _exchangeCurrency_to_SWCurrency = new SWConcDictionary<string, SWCurrency>();

    public List<SWInstrumentDTO> GetSWInstruments()
    {
        return new List<SWInstrumentDTO>(_swInstruments.Select(x => x.Value.GetDTO()));
    }

    /// <summary>
    /// Unlike GetSWInstruments, this returns the live SWInstrument objects, so changes made by
    /// engine code through the list affect the catalogue.
    /// </summary>
    internal List<SWInstrument> GetSWInstrumentsInternal()
    {
        return new List<SWInstrument>(_swInstruments.Select(x => x.Value));
    }

    public bool TryGetSWInstrument(string symbolSW, out SWInstrumentDTO swInstrument)
    {
        if (_swInstruments.TryGetValue(symbolSW, out var value))
        {
            swInstrument = value.GetDTO();
            return true;
        }

        swInstrument = null;
        return false;
    }

    /// <summary>
    /// Returns the live object. Every subscription method below calls it first and throws when the
    /// symbol is unknown.
    /// </summary>
    internal bool TryGetSWInstrumentInternal(string symbolSW, out SWInstrument swInstrument)
    {
        return _swInstruments.TryGetValue(symbolSW, out swInstrument);
    }

    /// <summary>
    /// Same set-based subscriber model as the currency subscribers: a duplicate delegate is kept
    /// once, and removal uses delegate equality.
    /// </summary>
    protected ConcurrentHashSet<Func<SWInstrumentsNotification, Task>> _swInstrumentsUpdatedSubscribers = new();
    public void SubscribeToSWInstrumentDeltas(SWSubscribeType subscribeType, Func<SWInstrumentsNotification, Task> callback)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            _swInstrumentsUpdatedSubscribers.Add(callback);
        }
        else
        {
            _swInstrumentsUpdatedSubscribers.TryRemove(callback);
        }
    }

    /// <summary>
    /// Async void handler for instrument events. It delegates to the abstract UpdateSWInstruments,
    /// logs any failure, and swallows errors raised while logging.
    /// </summary>
    protected async void _marketDataProvider_ExchangeInstrumentsUpdated(object sender, EventArgs e)
    {
        try
        {
            await UpdateSWInstruments();
        }
        catch (Exception ex)
        {
            try
            {
                await Logger.Error(ex, "_marketDataProvider_ExchangeInstrumentsUpdated");
                return;
            }
            catch (Exception) { return; }
        }
    }

    /// <summary>
    /// Same order as the currency version: the dictionary is merged, then the exchange-symbol
    /// lookup is rebuilt, then the notification is enqueued, so subscribers can resolve new symbols
    /// when they are told about them.
    /// </summary>
    protected async Task UpdateSWInstrumentsToOnlyAndNotify(SWConcDictionary<string, SWInstrument> newSWInstruments)
    {
        var notification = UpdateSWInstrumentsDictionaryAndReturnNotification(newSWInstruments);

        await UpdateSWInstrumentLookupList();

        await _swInstrumentsUpdatedBuffer.Enqueue(notification);
    }

    /// <summary>
    /// Applies the same add, update and delete diff as the currency version to _swInstruments,
    /// keyed by SymbolSW, and returns the resulting notification.
    /// </summary>
    private SWInstrumentsNotification UpdateSWInstrumentsDictionaryAndReturnNotification(SWConcDictionary<string, SWInstrument> newSWInstruments)
    {
        SWInstrumentsNotification notification = new SWInstrumentsNotification();

        foreach (var kvp in newSWInstruments)
        {
            if (_swInstruments.TryGetValue(kvp.Key, out var existing))
            {
                existing.Update(kvp.Value);
                if (existing.IsDirty)
                {
                    existing.IsDirty = false;
                    notification.AddedOrUpdated.Add(existing.GetDTO());
                }
            }
            else
            {
                _swInstruments[kvp.Key] = kvp.Value;
                kvp.Value.IsDirty = false;
                // Only instruments that are new to the catalogue are offered to the converter's
                // exchange-rate graph. Updated instruments are not offered again, and the call is
                // skipped while the converter is still null during early Init.
                ExchangeCurrencyConverter?.TryAddSingleExchangeRateNode(kvp.Value);
                notification.AddedOrUpdated.Add(kvp.Value.GetDTO());
            }
        }

        // Instruments absent from the new set are removed from the catalogue and listed in Deleted
        // with their last values.
        var deleteList = _swInstruments.Where(kvp => !newSWInstruments.ContainsKey(kvp.Key)).ToList();
        foreach (var kvp in deleteList)
        {
            _swInstruments.TryRemove(kvp.Key, out var ignored);
            notification.Deleted.Add(kvp.Value.GetDTO());
        }

        return notification;
    }

    /// <summary>
    /// Looks up by exchange symbol and instrument kind together, using the map that
    /// UpdateSWInstrumentLookupList rebuilds after each catalogue update. The out value is whatever
    /// that lookup returns.
    /// </summary>
    internal bool GetSWInstrumentFromUniqueExchangeSymbolInternal(UniqueExchangeSymbol ues, out SWInstrument swInstrument)
    {
        swInstrument = new SWInstrument();
        swInstrument.BobId = Id;

        return _uniqueExchangeSymbol_SWInstruments.TryGetValue(ues, out swInstrument);
    }

    /// <summary>
    /// Rebuilds the reverse map from scratch. UniqueExchangeSymbol pairs SymbolExchange with
    /// ExchangeInstrumentKind, so instruments of different kinds that share one exchange symbol
    /// each get their own entry.
    /// </summary>
    private async Task UpdateSWInstrumentLookupList()
    {
        SWConcDictionary<UniqueExchangeSymbol, SWInstrument> newLookups = new SWConcDictionary<UniqueExchangeSymbol, SWInstrument>();

        foreach (var kvp in _swInstruments.Values)
        {
            var ues = new UniqueExchangeSymbol(kvp.SymbolExchange, kvp.ExchangeInstrumentKind);
            // If two instruments produce the same pair, the first one enumerated wins and the
            // second only produces a warning.
            if (!newLookups.TryAdd(ues, kvp))
            {
                await Logger.Warn($"There is a duplicate symbolExchange {kvp.SymbolExchange} in Bob for {ExchangeName}. You might want to look at how to ensure uniqueness to the lookup.");
            }
        }

        _uniqueExchangeSymbol_SWInstruments.UpdateToOnly(newLookups);
    }

    private SWConcDictionary<UniqueExchangeSymbol, SWInstrument> _uniqueExchangeSymbol_SWInstruments = new SWConcDictionary<UniqueExchangeSymbol, SWInstrument>();
    private SWConcDictionary<string, SWInstrument> _swInstruments = new SWConcDictionary<string, SWInstrument>();

    /// <summary>
    /// Publishes only instruments whose IsDirty flag is set. The flag is cleared inside the Select,
    /// which runs when ToList enumerates it. The notification carries no deletions.
    /// </summary>
    public void InvokeSWInstrumentsUpdated()
    {
        SWInstrumentsNotification notification = new SWInstrumentsNotification();
        notification.AddedOrUpdated = _swInstruments.Values.Where(x => x.IsDirty).Select(x =>
        {
            x.IsDirty = false;
            return x.GetDTO();
        }).ToList();

        _swInstrumentsUpdatedBuffer.Enqueue(notification);
    }

    /// <summary>
    /// Maps a leading multiplier text to its numeric value, for example "1000" to 1000. It is
    /// filled by SetupMultiplierPrefixesForDisplay and read in descending value order.
    /// </summary>
    internal Dictionary<string, int> MultiplierPrefixesForDisplay { get; set; } = new Dictionary<string, int>();
    /// <summary>
    /// Counterpart for trailing multiplier text. This class adds no entries, so suffix handling
    /// matches nothing unless entries are added elsewhere.
    /// </summary>
    internal Dictionary<string, int> MultiplierSuffixesForDisplay { get; set; } = new Dictionary<string, int>();

    /// <summary>
    /// A base currency equal to one of these strings keeps its own base and quote for display, and
    /// no prefix or suffix stripping is applied to it.
    /// </summary>
    private readonly HashSet<string> _manualOverrideDisplayCurrencies = new HashSet<string>() { "1000X" };

    /// <summary>
    /// Records the uppercased raw base currency and the display base it maps to. TryAdd keeps the
    /// first mapping found for a given raw base.
    /// </summary>
    internal Dictionary<string, string> BaseToDisplayBaseCurrencyMapping { get; set; } = new Dictionary<string, string>();

    /// <summary>
    /// TryAdd makes repeated calls harmless. The values run from 100 to 10,000,000 in powers of
    /// ten, each keyed by its own decimal text.
    /// </summary>
    private void SetupMultiplierPrefixesForDisplay()
    {
        MultiplierPrefixesForDisplay.TryAdd("100", 100);
        MultiplierPrefixesForDisplay.TryAdd("1000", 1000);
        MultiplierPrefixesForDisplay.TryAdd("10000", 10000);
        MultiplierPrefixesForDisplay.TryAdd("100000", 100000);
        MultiplierPrefixesForDisplay.TryAdd("1000000", 1000000);
        MultiplierPrefixesForDisplay.TryAdd("10000000", 10000000);
    }

    /// <summary>
    /// Starts by resetting the display currencies to the instrument's own base and quote, so a
    /// later match only overrides them. It then tries the prefixes and, only if no prefix led to a
    /// hit, the suffixes. newSWInstruments is the incoming catalogue keyed by SymbolSW.
    /// </summary>
    protected virtual async Task SetDerivativeDisplayBaseCurrency(SWConcDictionary<string, SWInstrument> newSWInstruments, SWInstrument deriv, bool logMessage = false)
    {
        deriv.SWDisplayBaseCurrency = deriv.BaseCurrency;
        deriv.SWDisplayQuoteCurrency = deriv.QuoteCurrency;

        if (_manualOverrideDisplayCurrencies.Contains(deriv.BaseCurrency))
        {
            return;
        }

        // Matching is done on an uppercased copy, while the quote currency is used as given. A
        // spot SymbolSW is built as base plus quote, so the keys looked up later must match that
        // casing.
        var deriBaseCurrency = deriv.BaseCurrency.ToUpper();
        var deriQuoteCurrency = deriv.QuoteCurrency;

        if (await HandlePrefixes(newSWInstruments, deriv, deriBaseCurrency, deriQuoteCurrency, logMessage))
        {
            return;
        }

        await HandleSuffixes(newSWInstruments, deriv, deriBaseCurrency, deriQuoteCurrency, logMessage);
    }

    /// <summary>
    /// Example: base "1000ABC" with quote "XYZ". The prefix "1000" is stripped to give "ABC". If
    /// "ABCXYZ" or "1000ABCXYZ" exists in the new catalogue, the derivative's display base becomes
    /// "ABC" with multiplier 1000 and the method returns true.
    /// </summary>
    private async Task<bool> HandlePrefixes(SWConcDictionary<string, SWInstrument> newSWInstruments, SWInstrument deriv, string derivativeBaseCurrency, string derivativeQuoteCurrency, bool logMessage)
    {
        // Longest multiplier first. For "10000ABC" this matches "10000" and yields "ABC"; an
        // ascending order would hit "100" first and yield "00ABC".
        foreach (var (multiplierString, multiplier) in MultiplierPrefixesForDisplay.OrderByDescending(x => x.Value))
        {
            if (derivativeBaseCurrency.StartsWith(multiplierString.ToUpper()))
            {
                // The slice is taken from the original casing of BaseCurrency, so the display base
                // keeps the exchange's casing even though the match was done in uppercase.
                var exPrefix = deriv.BaseCurrency[multiplierString.Length..];
                var derivExPrefix = exPrefix + derivativeQuoteCurrency;
                var spotWithPrefix = derivativeBaseCurrency + derivativeQuoteCurrency;
                var prefixHit = false;

                // Case 1: an instrument named with the stripped base exists, for example "ABCXYZ".
                // Only the derivative's display is changed, and the raw-to-display mapping is
                // recorded.
                if (newSWInstruments.TryGetValue(derivExPrefix, out var derivCoin))
                {
                    SetDisplayCurrenciesAndMultiplier(deriv, exPrefix, derivativeQuoteCurrency, multiplier);
                    BaseToDisplayBaseCurrencyMapping.TryAdd(derivativeBaseCurrency, exPrefix);

                    if (logMessage)
                    {
                        await Logger.LogInfoMessageOnce($"---------- Set derivative base currency for display to {exPrefix} for {deriv.SymbolSW} on {ExchangeName}.");
                    }

                    prefixHit = true;
                }

                // Case 2: a spot instrument whose name keeps the multiplier exists, for example
                // "1000ABCXYZ". The derivative and that spot instrument both display the stripped
                // base with the multiplier. Both cases can apply for the same prefix.
                if (newSWInstruments.TryGetValue(spotWithPrefix, out var spotCoin))
                {
                    SetDisplayCurrenciesAndMultiplier(deriv, exPrefix, derivativeQuoteCurrency, multiplier);
                    if (logMessage)
                    {
                        await Logger.LogInfoMessageOnce($"---------- Set derivative base currency for display to {exPrefix} for {deriv.SymbolSW} on {ExchangeName}.");
                    }
                    SetDisplayCurrenciesAndMultiplier(spotCoin, exPrefix, derivativeQuoteCurrency, multiplier);
                    if (logMessage)
                    {
                        await Logger.LogInfoMessageOnce($"---------- Set spot base currency for display to {exPrefix} for {deriv.SymbolSW} on {ExchangeName}.");
                    }

                    BaseToDisplayBaseCurrencyMapping.TryAdd(derivativeBaseCurrency, exPrefix);
                    prefixHit = true;
                }

                // The method returns on the first prefix that finds an instrument. A prefix whose
                // text matches but that finds neither instrument lets the loop go on: "10000ABC"
                // with no hit for "10000" is then tried with "1000", giving "0ABC".
                if (prefixHit)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Mirror of HandlePrefixes for trailing multiplier text, run only when no prefix hit. With the
    /// suffix table empty it returns false at once.
    /// </summary>
    private async Task<bool> HandleSuffixes(SWConcDictionary<string, SWInstrument> newSWInstruments, SWInstrument deriv, string derivativeBaseCurrency, string derivativeQuoteCurrency, bool logMessage)
    {
        foreach (var (multiplierString, multiplier) in MultiplierSuffixesForDisplay.OrderByDescending(x => x.Value))
        {
            if (derivativeBaseCurrency.EndsWith(multiplierString.ToUpper()))
            {
                // The range [..^n] drops the last n characters, so with a suffix "1000" the base
                // "ABC1000" becomes "ABC".
                var exSuffix = deriv.BaseCurrency[..^multiplierString.Length];
                var derivExSuffix = exSuffix + derivativeQuoteCurrency;
                var spotWithSuffix = derivativeBaseCurrency + derivativeQuoteCurrency;
                var suffixHit = false;

                if (newSWInstruments.TryGetValue(derivExSuffix, out var derivCoin))
                {
                    SetDisplayCurrenciesAndMultiplier(deriv, exSuffix, derivativeQuoteCurrency, multiplier);
                    BaseToDisplayBaseCurrencyMapping.TryAdd(derivativeBaseCurrency, exSuffix);

                    if (logMessage)
                    {
                        await Logger.LogInfoMessageOnce($"---------- Set derivative base currency for display to {exSuffix} for {deriv.SymbolSW} on {ExchangeName}.");
                    }

                    suffixHit = true;
                }

                if (newSWInstruments.TryGetValue(spotWithSuffix, out var spotCoin))
                {
                    SetDisplayCurrenciesAndMultiplier(deriv, exSuffix, derivativeQuoteCurrency, multiplier);
                    if (logMessage)
                    {
                        await Logger.LogInfoMessageOnce($"---------- Set derivative base currency for display to {exSuffix} for {deriv.SymbolSW} on {ExchangeName}.");
                    }
                    SetDisplayCurrenciesAndMultiplier(spotCoin, exSuffix, derivativeQuoteCurrency, multiplier);
                    if (logMessage)
                    {
                        await Logger.LogInfoMessageOnce($"---------- Set spot base currency for display to {exSuffix} for {deriv.SymbolSW} on {ExchangeName}.");
                    }

                    BaseToDisplayBaseCurrencyMapping.TryAdd(derivativeBaseCurrency, exSuffix);
                    suffixHit = true;
                }

                if (suffixHit)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A null multiplier leaves SWDisplayMultiplier as it was. Callers that pass one overwrite any
    /// previous value.
    /// </summary>
    protected void SetDisplayCurrenciesAndMultiplier(SWInstrument instrument, string baseCurrency, string quoteCurrency, int? multiplier = null)
    {
        instrument.SWDisplayBaseCurrency = baseCurrency;
        instrument.SWDisplayQuoteCurrency = quoteCurrency;
        if (multiplier != null)
        {
            instrument.SWDisplayMultiplier = multiplier;
        }
    }

    /// <summary>
    /// Reads the cached price kept for live currency-converter subscriptions. The entry is dropped
    /// when the last subscriber for the symbol leaves, so a miss can simply mean that nobody is
    /// subscribed.
    /// </summary>
    public bool TryGetCurrencyConverterPrice(string symbolSW, out CurrencyConverterPriceDTO ccPrice)
    {
        ccPrice = null;

        if (_currencyConverterPrices.TryGetValue(symbolSW, out var value))
        {
            ccPrice = value.GetDTO();
            return true;
        }

        return false;
    }

    /// <summary>
    /// The default returns an empty list, so an exchange that does not override this method
    /// advertises no candle intervals.
    /// </summary>
    public virtual List<Interval> GetSupportedCandleIntervals(ISWInstrument instrument)
    {
        return new List<Interval>();
    }

    protected virtual void PopulateCandleIntervalMappings()
    {
    }

    /// <summary>
    /// The default refuses every interval. Because SubscribeToSWMarketCandles throws when this
    /// returns false, candle subscriptions fail on exchanges that do not override it.
    /// </summary>
    internal virtual bool TryGetExchangeSpecificCandleIntervalForSocketSubscription(Interval interval, SWInstrument instrument, [NotNullWhen(true)] out string? exchangeSpecificInterval)
    {
        exchangeSpecificInterval = null;
        return false;
    }

    /// <summary>
    /// The three REST-style queries below throw NotImplementedException unless a subclass overrides
    /// them. Callers must be ready for that exception.
    /// </summary>
    public virtual Task<CurrencyConverterPriceDTO> GetCurrencyConverterPrice(string symbolsSW)
    {
        throw new NotImplementedException(GetType().Name + " does not implement the method GetCurrencyConverterPrices yet. Please log a feature request.");
    }

    public virtual Task<List<MarketCandleDTO>> GetMarketCandleHistory(string symbolSW, Interval interval, DateTime startDateTimeUtc, DateTime endDateTimeUtc)
    {
        throw new NotImplementedException(GetType().Name + " does not implement the method GetMarketCandleHistory yet. Please log a feature request.");
    }

    public virtual Task<List<SWHistoricalFundingRateDTO>> GetHistoricalFundingRates(string symbolSW, DateTime startDateTimeUtc, DateTime endDateTimeUtc)
    {
        throw new NotImplementedException(GetType().Name + " does not implement the method GetHistoricalFundingRates yet. Please log a feature request.");
    }

    /// <summary>
    /// A subclass builds its full instrument set here, usually to pass to
    /// UpdateSWInstrumentsToOnlyAndNotify. It is invoked from the instruments-updated event
    /// handler.
    /// </summary>
    protected abstract Task UpdateSWInstruments();

    /// <summary>
    /// Internal entry point that forwards to the subclass's REST BBO refresh for one instrument.
    /// </summary>
    internal Task ForceBBOUpdateViaRest(SWInstrument swInstrument)
    {
        return ForceBBOUpdateViaRest_Internal(swInstrument);
    }

    protected abstract Task ForceBBOUpdateViaRest_Internal(SWInstrument swInstrument);

    /// <summary>
    /// Reads the latest cached price for a subscribed symbol. The cache entry is removed when the
    /// last price subscriber for that symbol unsubscribes.
    /// </summary>
    public bool TryGetSWPrice(string symbolSW, out SWPriceDTO swPrice)
    {
        if (_swPrices.TryGetValue(symbolSW, out var price))
        {
            swPrice = price.GetDTO();
            return true;
        }

        swPrice = null;
        return false;
    }

    /// <summary>
    /// Reads a cached candle by subscription key, which pairs the symbol with the interval.
    /// </summary>
    internal bool TryGetSWMarketCandle(SWCandleSubscription candleSubscription, out MarketCandleDTO candle)
    {
        candle = null;
        if (_swMarketCandles.TryGetValue(candleSubscription, out var subCandle))
        {
            candle = subCandle.GetDTO();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Keyed by SymbolSW. Each symbol holds a plain set of callbacks with no buffers, because these
    /// callbacks are awaited directly through NotifyChangedWithoutBuffers.
    /// </summary>
    protected SWConcDictionary<string, ConcurrentHashSet<Func<CurrencyConverterPrice, Task>>> _currencyConverterSubscribers = new SWConcDictionary<string, ConcurrentHashSet<Func<CurrencyConverterPrice, Task>>>();
    protected SWConcDictionary<string, CurrencyConverterPrice> _currencyConverterPrices = new SWConcDictionary<string, CurrencyConverterPrice>();

    /// <summary>
    /// Uses the path without buffers, so a new subscriber receives the cached price by a direct
    /// await, and later pushes run on the pushing thread.
    /// </summary>
    internal virtual Task SubscribeToCurrencyConverterPrice(SWSubscribeType subscribeType, string symbolSW, Func<CurrencyConverterPrice, Task> callBack)
    {
        return SubscribeToGenericMarketDataTopicWithoutBuffer(_currencyConverterSubscribers, subscribeType, symbolSW, callBack, SubscribeToCurrencyConverterPriceInternal, _currencyConverterPrices);
    }

    /// <summary>
    /// Keyed by SymbolSW, then by callback, with one SWBuffer per callback. _bbos caches the last
    /// BBO per symbol so that late subscribers can receive it at once.
    /// </summary>
    protected SWConcDictionary<string, SWConcDictionary<Func<BBODTO, Task>, SWBuffer<BBODTO>>> _bboSubscribers = new SWConcDictionary<string, SWConcDictionary<Func<BBODTO, Task>, SWBuffer<BBODTO>>>();
    protected SWConcDictionary<string, BBO> _bbos = new SWConcDictionary<string, BBO>();
    /// <summary>
    /// timeIntervalMilliseconds must be 0, 100 or 1000, or CreateSWBuffer throws. Some callback
    /// targets get a fixed interval that replaces the requested one.
    /// </summary>
    public Task SubscribeToSWBBO(SWSubscribeType subscribeType, string symbolSW, Func<BBODTO, Task> callBack, int timeIntervalMilliseconds = 0)
    {
        return SubscribeToGenericMarketDataTopic(_bboSubscribers, subscribeType, symbolSW, callBack, SubscribeToBBOInternal, _bbos, timeIntervalMilliseconds);
    }

    /// <summary>
    /// One live order book per symbol, shared by full-snapshot and delta subscribers. The exchange
    /// feed for a symbol stays open while either kind has subscribers.
    /// </summary>
    protected SWConcDictionary<string, OrderBookBase> _fullOrderBooks = new SWConcDictionary<string, OrderBookBase>();
    protected SWConcDictionary<string, SWConcDictionary<SWOrderBookSubscription, SWBuffer<OrderBookSnapshot>>> _fullOrderBookSubscribers = new SWConcDictionary<string, SWConcDictionary<SWOrderBookSubscription, SWBuffer<OrderBookSnapshot>>>();
    /// <summary>
    /// Subscribes a snapshot subscription through SubscribeToGenericOrderBook, using the shared
    /// book and the full-book feed hook.
    /// </summary>
    public virtual Task SubscribeToSWFullOrderBook(SWSubscribeType subscribeType, string symbolSW, SWOrderBookSubscription swOrderBookSubscription)
    {
        return SubscribeToGenericOrderBook(_fullOrderBooks, _fullOrderBookSubscribers, subscribeType, symbolSW, swOrderBookSubscription, SubscribeToFullOrderBookInternal);
    }

    /// <summary>
    /// Keyed by SWCandleSubscription, which pairs the symbol with the interval, so the same symbol
    /// at two intervals has two independent subscriber groups and feeds.
    /// </summary>
    protected SWConcDictionary<SWCandleSubscription, SWConcDictionary<Func<MarketCandleDTO, Task>, SWBuffer<MarketCandleDTO>>> _swMarketCandleSubscribers = new SWConcDictionary<SWCandleSubscription, SWConcDictionary<Func<MarketCandleDTO, Task>, SWBuffer<MarketCandleDTO>>>();
    protected SWConcDictionary<SWCandleSubscription, MarketCandle> _swMarketCandles = new SWConcDictionary<SWCandleSubscription, MarketCandle>();
    /// <summary>
    /// Both lookups run before any state changes, so an unknown symbol or an unsupported interval
    /// throws and leaves nothing registered. The exchange-specific interval string is resolved once
    /// and passed to the feed hook.
    /// </summary>
    public async Task SubscribeToSWMarketCandles(SWSubscribeType subscribeType, SWCandleSubscription swCandleSubscription, Func<MarketCandleDTO, Task> callBack)
    {
        if (!TryGetSWInstrumentInternal(swCandleSubscription.SymbolSW, out var swInstrument))
            throw new Exception($"Could not retrieve SWInstrument from symbolSW {swCandleSubscription.SymbolSW} on Exchange {ExchangeName}");

        if (!TryGetExchangeSpecificCandleIntervalForSocketSubscription(swCandleSubscription.Interval, swInstrument, out var exchangeSpecificInterval))
            throw new Exception($"Interval {swCandleSubscription.Interval} not supported for symbolSW {swCandleSubscription.SymbolSW} on Exchange {ExchangeName}");

        var exchangeCandleSubscription = new ExchangeCandleSubscription()
        {
            SymbolExchange = swInstrument.SymbolExchange,
            ExchangeSpecificInterval = exchangeSpecificInterval
        };

        SWConcDictionary<Func<MarketCandleDTO, Task>, SWBuffer<MarketCandleDTO>> callbacksAndBuffers;

        if (subscribeType == SWSubscribeType.Subscribe)
        {
            // First subscriber for this symbol and interval. The buffer is created before the
            // group is published, so the callback is in place when the feed is opened below.
            if (!_swMarketCandleSubscribers.TryGetValue(swCandleSubscription, out callbacksAndBuffers))
            {
                callbacksAndBuffers = new SWConcDictionary<Func<MarketCandleDTO, Task>, SWBuffer<MarketCandleDTO>>();
                var buffer = CreateSWBuffer(swCandleSubscription, callBack);
                // If another caller published a group for the same key first, the callback is
                // added to that group instead of the local one.
                if (!_swMarketCandleSubscribers.TryAdd(swCandleSubscription, callbacksAndBuffers))
                {
                    _swMarketCandleSubscribers.TryGetValue(swCandleSubscription, out callbacksAndBuffers);
                }

                callbacksAndBuffers.TryAdd(callBack, buffer);

                await SubscribeToMarketCandlesInternal(subscribeType, swInstrument, swCandleSubscription, exchangeCandleSubscription);
            }
            else if (!callbacksAndBuffers.ContainsKey(callBack))
            {
                var buffer = CreateSWBuffer(swCandleSubscription, callBack);
                callbacksAndBuffers.TryAdd(callBack, buffer);

                if (_swMarketCandles != null && _swMarketCandles.TryGetValue(swCandleSubscription, out var candle))
                {
                    var tup = new Dictionary<Func<MarketCandleDTO, Task>, SWBuffer<MarketCandleDTO>>();
                    tup.TryAdd(callBack, buffer);
                    await NotifyChanged<MarketCandleDTO, IGetDTO<MarketCandleDTO>>(tup, candle);
                }
            }
        }
        else
        {
            // Unsubscribing something that was never subscribed is a silent no-op. A removed
            // callback has its buffer disposed through the buffer manager.
            if (!_swMarketCandleSubscribers.TryGetValue(swCandleSubscription, out callbacksAndBuffers))
            {
                return;
            }

            if (callbacksAndBuffers.TryRemove(callBack, out var buffer))
            {
                _exchangeServicePackage.BufferManager.DisposeOfBuffer(buffer);
            }
            // When the last callback leaves, the group and the cached candle are dropped before
            // the feed hook is told to unsubscribe.
            if (callbacksAndBuffers.Count == 0)
            {
                _swMarketCandleSubscribers.TryRemove(swCandleSubscription, out var ignored);
                _swMarketCandles.TryRemove(swCandleSubscription, out var ignored1);

                await SubscribeToMarketCandlesInternal(subscribeType, swInstrument, swCandleSubscription, exchangeCandleSubscription);
            }
        }
    }

    /// <summary>
    /// Delta subscribers share _fullOrderBooks with snapshot subscribers but have their own
    /// subscriber map, per-subscription timers and baselines.
    /// </summary>
    public Task SubscribeToSWFullOrderBookDeltas(SWSubscribeType subscribeType, string symbolSW, SWOrderBookDeltasSubscription swOrderBookSubscription)
    {
        return SubscribeToGenericOrderBookDeltas(_fullOrderBooks, _fullOrderBookDeltasSubscribers, subscribeType, symbolSW, swOrderBookSubscription, SubscribeToFullOrderBookInternal);
    }

    /// <summary>
    /// Keyed by SymbolSW, then by the delta subscription object, each with an all-items buffer. The
    /// subscription object also keys the timers and the delta baselines.
    /// </summary>
    protected SWConcDictionary<string, SWConcDictionary<SWOrderBookDeltasSubscription, SWBuffer<SWOrderBookUpdate>>> _fullOrderBookDeltasSubscribers = new SWConcDictionary<string, SWConcDictionary<SWOrderBookDeltasSubscription, SWBuffer<SWOrderBookUpdate>>>();

    protected SWConcDictionary<string, SWConcDictionary<Func<SWPriceDTO, Task>, SWBuffer<SWPriceDTO>>> _swPriceSubscribers = new SWConcDictionary<string, SWConcDictionary<Func<SWPriceDTO, Task>, SWBuffer<SWPriceDTO>>>();
    protected SWConcDictionary<string, SWPrice> _swPrices = new SWConcDictionary<string, SWPrice>();
    public Task SubscribeToSWPrices(SWSubscribeType subscribeType, string symbolSW, Func<SWPriceDTO, Task> callBack, int timeIntervalMilliseconds = 0)
    {
        return SubscribeToGenericMarketDataTopic(_swPriceSubscribers, subscribeType, symbolSW, callBack, SubscribeToPricesInternal, _swPrices, timeIntervalMilliseconds);
    }

    protected SWConcDictionary<string, SWConcDictionary<Func<SWTradeMetadatumDTO, Task>, SWBuffer<SWTradeMetadatumDTO>>> _swTradeMetadataSubscribers = new SWConcDictionary<string, SWConcDictionary<Func<SWTradeMetadatumDTO, Task>, SWBuffer<SWTradeMetadatumDTO>>>();
    protected SWConcDictionary<string, SWTradeMetadatum> _swTradeMetadata = new SWConcDictionary<string, SWTradeMetadatum>();
    public Task SubscribeToSWTradeMetadata(SWSubscribeType subscribeType, string symbolSW, Func<SWTradeMetadatumDTO, Task> callBack, int timeIntervalMilliseconds = 0)
    {
        return SubscribeToGenericMarketDataTopic(_swTradeMetadataSubscribers, subscribeType, symbolSW, callBack, SubscribeToTradeMetadataInternal, _swTradeMetadata, timeIntervalMilliseconds);
    }

    protected SWConcDictionary<string, SWConcDictionary<Func<SWTradeDTO, Task>, SWBuffer<SWTradeDTO>>> _swTradeSubscribers = new SWConcDictionary<string, SWConcDictionary<Func<SWTradeDTO, Task>, SWBuffer<SWTradeDTO>>>();
    protected SWConcDictionary<string, SWTrade> _swTrades = new SWConcDictionary<string, SWTrade>();
    /// <summary>
    /// Trades pass a fixed interval of 0, but CreateSWBuffer gives SWTradeDTO the all-items kind
    /// whatever the interval is.
    /// </summary>
    public Task SubscribeToSWTrades(SWSubscribeType subscribeType, string symbolSW, Func<SWTradeDTO, Task> callBack)
    {
        return SubscribeToGenericMarketDataTopic(_swTradeSubscribers, subscribeType, symbolSW, callBack, SubscribeToTradesInternal, _swTrades, 0);
    }

    /// <summary>
    /// Shared logic for the buffered topics. It adds or removes one callback for one symbol and
    /// opens or closes the exchange feed only at the first and last subscriber. dataDictionary
    /// holds the last value per symbol, which is replayed to late joiners.
    /// </summary>
    protected async Task SubscribeToGenericMarketDataTopic<TDTO, TInternal>(SWConcDictionary<string, SWConcDictionary<Func<TDTO, Task>, SWBuffer<TDTO>>> subscriberDictionary, SWSubscribeType subscribeType, string symbolSW, Func<TDTO, Task> callBack, Func<SWSubscribeType, SWInstrument, Task> methodToMakeSubscription, SWConcDictionary<string, TInternal> dataDictionary, int timeIntervalMillseconds) where TInternal : IGetDTO<TDTO>
    {
        if (!TryGetSWInstrumentInternal(symbolSW, out var swInstrument))
            throw new Exception($"Could not retrieve SWInstrument from symbolSW {symbolSW} on Exchange {ExchangeName}");

        SWConcDictionary<Func<TDTO, Task>, SWBuffer<TDTO>> callbacksAndBuffers;

        if (subscribeType == SWSubscribeType.Subscribe)
        {
            if (!subscriberDictionary.TryGetValue(symbolSW, out callbacksAndBuffers))
            {
                callbacksAndBuffers = new SWConcDictionary<Func<TDTO, Task>, SWBuffer<TDTO>>();
                // The buffer is built before the group is published. A bad interval or an
                // unsupported DTO type therefore throws before any state changes.
                var buffer = CreateSWBuffer(symbolSW, callBack, timeIntervalMillseconds);

                // Handles the race where another caller published a group for the symbol between
                // the lookup and TryAdd. The callback then joins that caller's group.
                if (!subscriberDictionary.TryAdd(symbolSW, callbacksAndBuffers))
                {
                    if (subscriberDictionary.TryGetValue(symbolSW, out callbacksAndBuffers))
                    {
                        if (callbacksAndBuffers.TryAdd(callBack, buffer))
                        {
                            var failedType = callBack.GetType().GenericTypeArguments[0];
                            await Logger.Debug($"{failedType} DTO subscription with buffer failure prevented by failover mechanism");
                        }
                    }
                }

                callbacksAndBuffers.TryAdd(callBack, buffer);

                // Only the first subscriber for a symbol opens the exchange feed. The cached value
                // is not replayed here, since a symbol with no subscribers has had its cached
                // value removed.
                await methodToMakeSubscription.Invoke(subscribeType, swInstrument);
            }
            else if (!callbacksAndBuffers.ContainsKey(callBack))
            {
                var buffer = CreateSWBuffer(symbolSW, callBack, timeIntervalMillseconds);
                callbacksAndBuffers.TryAdd(callBack, buffer);

                if (dataDictionary != null && dataDictionary.TryGetValue(symbolSW, out var internalData))
                {
                    var tup = new Dictionary<Func<TDTO, Task>, SWBuffer<TDTO>>();
                    tup.TryAdd(callBack, buffer);
                    await NotifyChanged<TDTO, IGetDTO<TDTO>>(tup, internalData);
                }
            }
        }
        else
        {
            if (!subscriberDictionary.TryGetValue(symbolSW, out callbacksAndBuffers))
            {
                return;
            }

            // Removing a callback disposes its buffer through the buffer manager, so no more items
            // are delivered to it.
            if (callbacksAndBuffers.TryRemove(callBack, out var buffer))
            {
                _exchangeServicePackage.BufferManager.DisposeOfBuffer(buffer);
            }
            // At zero callbacks the group and the cached value are removed before the feed hook is
            // told to unsubscribe. A later first subscriber then starts from an empty cache.
            if (callbacksAndBuffers.Count == 0)
            {
                subscriberDictionary.TryRemove(symbolSW, out var ignored);
                dataDictionary.TryRemove(symbolSW, out var ignored1);

                await methodToMakeSubscription.Invoke(subscribeType, swInstrument);
            }
        }
    }

    /// <summary>
    /// Unbuffered twin of SubscribeToGenericMarketDataTopic. Each symbol holds a set of callbacks,
    /// late joiners get the cached item through a direct await, and the feed is opened and closed
    /// at the first and last subscriber.
    /// </summary>
    protected async Task SubscribeToGenericMarketDataTopicWithoutBuffer<T>(SWConcDictionary<string, ConcurrentHashSet<Func<T, Task>>> subscriberDictionary, SWSubscribeType subscribeType, string symbolSW, Func<T, Task> callBack, Func<SWSubscribeType, SWInstrument, Task> methodToMakeSubscription, SWConcDictionary<string, T> dataDictionary)
    {
        if (!TryGetSWInstrumentInternal(symbolSW, out var swInstrument))
            throw new Exception($"Could not retrieve SWInstrument from symbolSW {symbolSW} on Exchange {ExchangeName}");

        ConcurrentHashSet<Func<T, Task>> subscribers;

        if (subscribeType == SWSubscribeType.Subscribe)
        {
            if (!subscriberDictionary.TryGetValue(symbolSW, out subscribers))
            {
                // The new set already contains the callback, so if this TryAdd wins the race no
                // separate add is needed.
                subscribers = new ConcurrentHashSet<Func<T, Task>>() { callBack };

                if (!subscriberDictionary.TryAdd(symbolSW, subscribers))
                {
                    if (subscriberDictionary.TryGetValue(symbolSW, out subscribers))
                    {
                        subscribers.Add(callBack);
                        var failedType = callBack.GetType().GenericTypeArguments[0];
                        await Logger.Debug($"{failedType} non DTO subscription with buffer failure prevented by failover mechanism");
                    }
                }

                await methodToMakeSubscription.Invoke(subscribeType, swInstrument);
            }
            else if (!subscribers.Contains(callBack))
            {
                subscribers.Add(callBack);
                if (dataDictionary != null && dataDictionary.TryGetValue(symbolSW, out var item))
                {
                    await NotifyChangedWithoutBuffers(new List<Func<T, Task>>() { callBack }, item);
                }
            }
        }
        else
        {
            if (!subscriberDictionary.TryGetValue(symbolSW, out subscribers))
            {
                return;
            }

            // The unsubscribe path then checks the count even if the callback was not present, so
            // a symbol left with an empty set is cleaned up and its feed closed.
            if (subscribers.Contains(callBack))
            {
                subscribers.TryRemove(callBack);
            }

            if (subscribers.Count == 0)
            {
                subscriberDictionary.TryRemove(symbolSW, out var ignored);
                dataDictionary.TryRemove(symbolSW, out var ignored1);

                await methodToMakeSubscription.Invoke(subscribeType, swInstrument);
            }
        }
    }

    /// <summary>
    /// Subscribes or unsubscribes one full-snapshot subscription for a symbol. The exchange feed is
    /// shared with delta subscribers, so it is opened or closed only when no delta subscriber
    /// exists for the symbol.
    /// </summary>
    protected async Task SubscribeToGenericOrderBook(SWConcDictionary<string, OrderBookBase> orderbooks, SWConcDictionary<string, SWConcDictionary<SWOrderBookSubscription, SWBuffer<OrderBookSnapshot>>> orderBookSubscribers, SWSubscribeType subscribeType, string symbolSW, SWOrderBookSubscription swOrderBookSubscription, Func<SWSubscribeType, SWInstrument, Task> methodToMakeSubscription)
    {
        if (!TryGetSWInstrumentInternal(symbolSW, out var swInstrument))
            throw new Exception($"Could not retrieve SWInstrument from symbolSW {symbolSW} on Exchange {ExchangeName}");

        SWConcDictionary<SWOrderBookSubscription, SWBuffer<OrderBookSnapshot>> subscriptionsAndBuffers;

        if (subscribeType == SWSubscribeType.Subscribe)
        {
            SWBuffer<OrderBookSnapshot> buffer = null;

            if (!orderBookSubscribers.TryGetValue(swInstrument.SymbolSW, out subscriptionsAndBuffers))
            {
                subscriptionsAndBuffers = new SWConcDictionary<SWOrderBookSubscription, SWBuffer<OrderBookSnapshot>>();
                // The snapshot buffer interval depends on the callback target, as set in the
                // order-book CreateSWBuffer overload.
                buffer = CreateSWBuffer(swInstrument.SymbolSW, swOrderBookSubscription);

                if (!orderBookSubscribers.TryAdd(swInstrument.SymbolSW, subscriptionsAndBuffers))
                {
                    if (orderBookSubscribers.TryGetValue(swInstrument.SymbolSW, out subscriptionsAndBuffers))
                    {
                        if (subscriptionsAndBuffers.TryAdd(swOrderBookSubscription, buffer))
                        {
                            await Logger.Debug("Orderbook subscription failure prevented by failover mechanism");
                        }
                    }
                }

                subscriptionsAndBuffers.TryAdd(swOrderBookSubscription, buffer);

                // If delta subscribers already keep the book alive, the feed is already open and
                // must not be subscribed a second time.
                if (!_fullOrderBookDeltasSubscribers.TryGetValue(swInstrument.SymbolSW, out var _))
                {
                    await methodToMakeSubscription.Invoke(subscribeType, swInstrument);
                }

            }
            else if (!subscriptionsAndBuffers.ContainsKey(swOrderBookSubscription))
            {
                buffer = CreateSWBuffer(swInstrument.SymbolSW, swOrderBookSubscription);
                subscriptionsAndBuffers.TryAdd(swOrderBookSubscription, buffer);

                // A late joiner is bootstrapped from the live book. If the book is not there yet,
                // the subscription stays registered and only a one-time warning is logged.
                if (!orderbooks.TryGetValue(swInstrument.SymbolSW, out var orderBook))
                {
                    await Logger.LogWarningMessageOnce($"Could not find orderBook to bootstrap for subscription with currency type {swOrderBookSubscription.CurrencyType} and symbolSW {swInstrument.SymbolSW}.");
                    return;
                }

                // This pushes the new snapshot to every snapshot subscriber of the symbol, not
                // only the new one, and to BBO subscribers when the instrument takes its BBO from
                // the book.
                await CreateGenericOrderbookSnapshotAndNotifySubscribers(orderBookSubscribers, swInstrument, orderBook);
            }
        }
        else
        {
            if (!orderBookSubscribers.TryGetValue(swInstrument.SymbolSW, out subscriptionsAndBuffers))
            {
                return;
            }

            if (subscriptionsAndBuffers.TryRemove(swOrderBookSubscription, out var buffer))
            {
                _exchangeServicePackage.BufferManager.DisposeOfBuffer(buffer);
            }

            if (subscriptionsAndBuffers.Count == 0)
            {
                orderBookSubscribers.TryRemove(swInstrument.SymbolSW, out var ignored);
                // The feed is closed only when the delta side has no subscribers for this symbol
                // either.
                if (!_fullOrderBookDeltasSubscribers.TryGetValue(swInstrument.SymbolSW, out var _))
                {
                    await methodToMakeSubscription.Invoke(subscribeType, swInstrument);
                }
            }
        }
    }

    /// <summary>
    /// Default feed hooks. Each one logs a warning once and opens nothing, so subscriptions are
    /// recorded but no data arrives unless a subclass overrides the hook.
    /// </summary>
    protected virtual async Task SubscribeToPricesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        await Logger.LogWarningMessageOnce(ExchangeName + " does not implement the method SubscribeToPricesInternal yet. Please log a feature request.");
    }


    protected virtual async Task SubscribeToTradesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        await Logger.LogWarningMessageOnce(ExchangeName + " does not implement the method SubscribeToTradesInternal yet. Please log a feature request.");
    }

    protected virtual async Task SubscribeToBBOInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        await Logger.LogWarningMessageOnce(ExchangeName + " does not implement the method SubscribeToBBOInternal yet. Please log a feature request.");
    }

    protected virtual async Task SubscribeToCurrencyConverterPriceInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        await Logger.LogWarningMessageOnce(ExchangeName + " does not implement the method SubscribeToCurrencyConverterPricesInternal yet. Please log a feature request.");
    }

    protected virtual async Task SubscribeToTradeMetadataInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        await Logger.LogWarningMessageOnce(ExchangeName + " does not implement the method SubscribeToTradeMetadataInternal yet. Please log a feature request.");
    }

    protected virtual async Task SubscribeToFullOrderBookInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        await Logger.LogWarningMessageOnce(ExchangeName + " does not implement the method SubscribeToFullOrderBookInternal yet. Please log a feature request.");
    }

    protected virtual async Task SubscribeToMarketCandlesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument, SWCandleSubscription sWCandleSubscription, ExchangeCandleSubscription exchangeCandleSubcription)
    {
        await Logger.LogWarningMessageOnce(ExchangeName + " does not implement the method SubscribeToMarketCandlesInternal yet. Please log a feature request.");
    }

    /// <summary>
    /// The only accepted update intervals in milliseconds. 0 is the default that most subscribe
    /// methods pass.
    /// </summary>
    private HashSet<int> _supportedSubscriptionTimeIntervalsMs = new HashSet<int>() { 0, 100, 1000 };
    /// <summary>
    /// Chooses between the buffer manager's all-items and last-item kinds by DTO type name, and for
    /// some types by the callback's target type. The buffer label combines the exchange, type,
    /// symbol, target class and method, for diagnostics.
    /// </summary>
    protected SWBuffer<T> CreateSWBuffer<T>(string symbolSW, Func<T, Task> callBack, int timeIntervalMilliseconds)
    {
        if (!_supportedSubscriptionTimeIntervalsMs.Contains(timeIntervalMilliseconds))
        {
            throw new Exception($"Subscription time interval not supported. Valid intervals are: {string.Join(", ", _supportedSubscriptionTimeIntervalsMs)} milliseconds.");
        }

        string invocationTargetClassName = (callBack.Target != null) ? callBack.Target.GetType().Name : "null";
        string invocationMethodName = callBack.Method.Name;
        var typeName = typeof(T).Name;
        var targetType = callBack.Target?.GetType();
        // True when the callback's target object implements ISWTradeHelper. A static method or a
        // null target counts as false.
        bool supportsTradeHelper = targetType?.GetInterfaces().Contains(typeof(ISWTradeHelper)) ?? false;
        switch (typeName)
        {
            // Trades use the all-items kind and ignore the requested interval.
            case "SWTradeDTO":
                return _exchangeServicePackage.BufferManager.CreateAllItemsBuffer(callBack, $"Bob|{ExchangeName}|{typeName}|{symbolSW} -> {invocationTargetClassName}|{invocationMethodName}");
            case "BBODTO":
            case "CurrencyConverterPriceDTO":
            case "SWTradeMetadatumDTO":
                // For BBO, converter-price and trade-metadata DTOs, targets that implement
                // ISWTradeHelper get a fixed 200 ms last-item buffer. Other targets fall through
                // to the requested interval.
                if (supportsTradeHelper)
                {
                    return _exchangeServicePackage.BufferManager.CreateLastItemBuffer(callBack, 200, $"Bob|{ExchangeName}|{typeName}|{symbolSW} -> {invocationTargetClassName}|{invocationMethodName}");
                }
                break;
            case "SWPriceDTO":
                // Price callbacks on SWExchangeBase subclasses are fixed at 1000 ms, and the
                // ISWTradeHelper case at 200 ms. Others use the requested interval. Any DTO type
                // not listed throws.
                if (targetType != null && targetType.IsSubclassOf(typeof(SWExchangeBase)))
                    return _exchangeServicePackage.BufferManager.CreateLastItemBuffer(callBack, 1000, $"Bob|{ExchangeName}|{typeName}|{symbolSW} -> {invocationTargetClassName}|{invocationMethodName}");
                if (supportsTradeHelper)
                {
                    return _exchangeServicePackage.BufferManager.CreateLastItemBuffer(callBack, 200, $"Bob|{ExchangeName}|{typeName}|{symbolSW} -> {invocationTargetClassName}|{invocationMethodName}");
                }
                break;
            default:
                throw new Exception($"The type {typeName} has not been set up with a specific SWBuffer behaviour (all or last) inside Bob. Developer to fix this.");
        }

        // Reached by the break cases: a last-item buffer at the caller's interval, which was
        // already checked to be 0, 100 or 1000.
        return _exchangeServicePackage.BufferManager.CreateLastItemBuffer(callBack, timeIntervalMilliseconds, $"Bob|{ExchangeName}|{typeName}|{symbolSW} -> {invocationTargetClassName}|{invocationMethodName}");
    }

    /// <summary>
    /// Snapshot buffers are last-item buffers with an interval of 50 ms for ISWTradeHelper targets
    /// and 0 ms for any other target.
    /// </summary>
    private SWBuffer<OrderBookSnapshot> CreateSWBuffer(string symbolSW, SWOrderBookSubscription swOrderBookSubscription)
    {
        string invocationTargetClassName = (swOrderBookSubscription.CallBack.Target != null) ? swOrderBookSubscription.CallBack.Target.GetType().Name : "null";
        string invocationMethodName = swOrderBookSubscription.CallBack.Method.Name;
        var targetType = swOrderBookSubscription.CallBack.Target?.GetType();
        bool supportsTradeHelper = targetType?.GetInterfaces().Contains(typeof(ISWTradeHelper)) ?? false;

        if (supportsTradeHelper)
        {
            return _exchangeServicePackage.BufferManager.CreateLastItemBuffer(swOrderBookSubscription.CallBack, 50, $"Bob|{ExchangeName}|OrderbookSnapshot|{symbolSW}|{swOrderBookSubscription.CurrencyType} -> {invocationTargetClassName}|{invocationMethodName}");
        }

        return _exchangeServicePackage.BufferManager.CreateLastItemBuffer(swOrderBookSubscription.CallBack, 0, $"Bob|{ExchangeName}|OrderbookSnapshot|{symbolSW}|{swOrderBookSubscription.CurrencyType} -> {invocationTargetClassName}|{invocationMethodName}");

    }
    /// <summary>
    /// Delta buffers use the all-items kind. Each delta update is computed against the previous
    /// update sent for the same subscription, so every one of them matters to the receiver.
    /// </summary>
    private SWBuffer<SWOrderBookUpdate> CreateSWBuffer(string symbolSW, SWOrderBookDeltasSubscription swOrderBookSubscription)
    {
        string invocationTargetClassName = (swOrderBookSubscription.CallBack.Target != null) ? swOrderBookSubscription.CallBack.Target.GetType().Name : "null";
        string invocationMethodName = swOrderBookSubscription.CallBack.Method.Name;

        return _exchangeServicePackage.BufferManager.CreateAllItemsBuffer(swOrderBookSubscription.CallBack, $"Bob|{ExchangeName}|OrderbookDeltas|{symbolSW}|{swOrderBookSubscription.Frequency}|{swOrderBookSubscription.CurrencyType} -> {invocationTargetClassName}|{invocationMethodName}");
    }

    /// <summary>
    /// Candle buffers use the all-items kind and are labelled by symbol only, so two intervals of
    /// the same symbol share a label.
    /// </summary>
    private SWBuffer<MarketCandleDTO> CreateSWBuffer(SWCandleSubscription swCandleSubscription, Func<MarketCandleDTO, Task> callBack)
    {
        string invocationTargetClassName = callBack.Target != null ? callBack.Target.GetType().Name : "null";
        string invocationMethodName = callBack.Method.Name;

        return _exchangeServicePackage.BufferManager.CreateAllItemsBuffer(callBack, $"Bob|{ExchangeName}|MarketCandles|{swCandleSubscription.SymbolSW} -> {invocationTargetClassName}|{invocationMethodName}");
    }


    /// <summary>
    /// An async void handler for the provider's socket report. It updates the stable flag in
    /// _bobInfo and publishes the status if the flag change marked it dirty.
    /// </summary>
    private async void OnBosSocketStabilityReport(object sender, BosSocketStabilityEventArgs e)
    {
        try
        {
            // Stable means connected with fewer than 10 reconnects in the last minute. For
            // example, 9 reconnects while connected counts as stable, while 10 reconnects, or
            // being disconnected, does not.
            if (e.IsConnected && e.NumberOfReconnectsInLastMinute < 10)
            {
                _bobInfo.PublicSocketDataIsStable = true;
            }
            else
            {
                _bobInfo.PublicSocketDataIsStable = false;
            }

            await NotifyBobInfoChanged();
        }
        catch (Exception ex)
        {
            try
            {
                await Logger.Error(ex, "OnBosSocketStabilityReport");
                return;
            }
            catch (Exception) { return; }
        }
    }

    /// <summary>
    /// Set-based subscribers fed through _onRestRequestFeedbackBuffer. Each feedback event is
    /// forwarded to all of them by PassAlongRestRequestFeedback.
    /// </summary>
    private ConcurrentHashSet<Func<RestRequestFeedbackDTO, Task>> _onRestRequestFeedbackSubscribers = new();

    public void SubscribeToRestRequestFeedback(SWSubscribeType subscribeType, Func<RestRequestFeedbackDTO, Task> callback)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            _onRestRequestFeedbackSubscribers.Add(callback);
        }
        else
        {
            _onRestRequestFeedbackSubscribers.TryRemove(callback);
        }
    }

    private SWBuffer<RestRequestFeedbackDTO> _onRestRequestFeedbackBuffer;
    /// <summary>
    /// The buffer's handler. It awaits each subscriber in turn with the same feedback object.
    /// </summary>
    private async Task PassAlongRestRequestFeedback(RestRequestFeedbackDTO feedback)
    {
        foreach (var item in _onRestRequestFeedbackSubscribers)
        {
            await item(feedback);
        }
    }

    /// <summary>
    /// An async void handler. It only enqueues, so the provider's thread is not held while
    /// subscribers run. Failures, including a null buffer before Init, are logged.
    /// </summary>
    private async void MarketDataProvider_OnRestRequestFeedback(object sender, RestRequestFeedbackDTO e)
    {
        try
        {
            await _onRestRequestFeedbackBuffer.Enqueue(e);
        }
        catch (Exception ex)
        {
            try
            {
                await Logger.Error(ex, "MarketDataProvider_OnRestRequestFeedback");
                return;
            }
            catch (Exception) { return; }
        }
    }

    /// <summary>
    /// Lists the current subscriptions across channels. Currency and instrument subscribers are
    /// included only when their sets are non-empty. This overload does not include the order-book
    /// delta channel, which the filtered overload does include.
    /// </summary>
    public List<SWSubscription> GetSWSubscriptions()
    {
        var ret = new List<SWSubscription>();

        if (_swCurrenciesUpdatedSubscribers.IsNullOrEmpty() == false)
        {
            ret.AddRange(ExchangeExtensions.GetBasicSWSubscriptions<SWCurrencyNotification>(SWChannel.Currencies.ToString(), _swCurrenciesUpdatedSubscribers));
        }
        if (_swInstrumentsUpdatedSubscribers.IsNullOrEmpty() == false)
        {
            ret.AddRange(ExchangeExtensions.GetBasicSWSubscriptions<SWInstrumentsNotification>(SWChannel.Instruments.ToString(), _swInstrumentsUpdatedSubscribers));
        }
        ret.AddRange(ExchangeExtensions.GetSimpleSWSubscriptionsWithoutBuffers<CurrencyConverterPrice>(SWChannel.CurrencyConverterPrices.ToString(), _currencyConverterSubscribers));
        ret.AddRange(ExchangeExtensions.GetSimpleSWSubscriptions<BBODTO>(SWChannel.BBOs.ToString(), _bboSubscribers));
        ret.AddRange(GetOrderbookSubscriptions(SWChannel.FullOrderbookSnapshots.ToString(), _fullOrderBookSubscribers));
        ret.AddRange(ExchangeExtensions.GetSimpleSWSubscriptions<SWPriceDTO>(SWChannel.Prices.ToString(), _swPriceSubscribers));
        ret.AddRange(ExchangeExtensions.GetSimpleSWSubscriptions<SWTradeMetadatumDTO>(SWChannel.TradeMetadata.ToString(), _swTradeMetadataSubscribers));
        ret.AddRange(ExchangeExtensions.GetSimpleSWSubscriptions<SWTradeDTO>(SWChannel.Trades.ToString(), _swTradeSubscribers));

        return ret;
    }

    /// <summary>
    /// One row per snapshot subscription per symbol. The target class and method names come from
    /// the subscription's callback, with "null" when either is missing.
    /// </summary>
    private List<SWSubscription> GetOrderbookSubscriptions(string channelName, SWConcDictionary<string, SWConcDictionary<SWOrderBookSubscription, SWBuffer<OrderBookSnapshot>>> subscriberDictionary)
    {
        var ret = new List<SWSubscription>();
        foreach (var kvp in subscriberDictionary)
        {
            foreach (var innerKVP in kvp.Value.Keys)
            {
                var toAdd = new SWSubscription();
                toAdd.Channel = channelName;
                toAdd.SymbolSW = kvp.Key;
                toAdd.CurrencyType = innerKVP.CurrencyType.ToString();
                toAdd.InvocationTargetClassName = innerKVP.CallBack?.Target?.GetType().Name ?? "null";
                toAdd.InvocationTargetMethodName = innerKVP.CallBack?.Method?.Name ?? "null";
                ret.Add(toAdd);
            }
        }

        return ret;
    }

    /// <summary>
    /// Same listing, restricted to callbacks whose target is the given object. A null argument
    /// returns an empty list rather than matching static callbacks.
    /// </summary>
    public List<SWSubscription> GetSWSubscriptions(object? invocationTargetClass)
    {
        var ret = new List<SWSubscription>();

        if (invocationTargetClass == null)
        {
            return ret;
        }

        if (_swCurrenciesUpdatedSubscribers.IsNullOrEmpty() == false)
        {
            ret.AddRange(ExchangeExtensions.GetBasicSWSubscriptions<SWCurrencyNotification>(SWChannel.Currencies.ToString(), _swCurrenciesUpdatedSubscribers, invocationTargetClass));
        }
        if (_swInstrumentsUpdatedSubscribers.IsNullOrEmpty() == false)
        {
            ret.AddRange(ExchangeExtensions.GetBasicSWSubscriptions<SWInstrumentsNotification>(SWChannel.Instruments.ToString(), _swInstrumentsUpdatedSubscribers, invocationTargetClass));
        }
        ret.AddRange(ExchangeExtensions.GetSimpleSWSubscriptionsWithoutBuffers<CurrencyConverterPrice>(SWChannel.CurrencyConverterPrices.ToString(), _currencyConverterSubscribers, invocationTargetClass));
        ret.AddRange(ExchangeExtensions.GetSimpleSWSubscriptions<BBODTO>(SWChannel.BBOs.ToString(), _bboSubscribers, invocationTargetClass));
        ret.AddRange(GetOrderbookSubscriptions(SWChannel.FullOrderbookSnapshots.ToString(), _fullOrderBookSubscribers, invocationTargetClass));
        ret.AddRange(GetOrderbookSubscriptions(SWChannel.FullOrderbookDeltas.ToString(), _fullOrderBookDeltasSubscribers, invocationTargetClass));
        ret.AddRange(ExchangeExtensions.GetSimpleSWSubscriptions<SWPriceDTO>(SWChannel.Prices.ToString(), _swPriceSubscribers, invocationTargetClass));
        ret.AddRange(ExchangeExtensions.GetSimpleSWSubscriptions<SWTradeMetadatumDTO>(SWChannel.TradeMetadata.ToString(), _swTradeMetadataSubscribers, invocationTargetClass));
        ret.AddRange(ExchangeExtensions.GetSimpleSWSubscriptions<SWTradeDTO>(SWChannel.Trades.ToString(), _swTradeSubscribers, invocationTargetClass));

        return ret;
    }

    private List<SWSubscription> GetOrderbookSubscriptions(string channelName, SWConcDictionary<string, SWConcDictionary<SWOrderBookSubscription, SWBuffer<OrderBookSnapshot>>> subscriberDictionary, object? invocationTargetClass)
    {
        var ret = new List<SWSubscription>();
        foreach (var kvp in subscriberDictionary)
        {
            foreach (var innerKVP in kvp.Value.Keys)
            {
                // The == here is reference comparison on object, so only subscriptions whose
                // callback target is that exact instance are listed.
                if (innerKVP.CallBack?.Target == invocationTargetClass)
                {
                    var toAdd = new SWSubscription();
                    toAdd.Channel = channelName;
                    toAdd.SymbolSW = kvp.Key;
                    toAdd.CurrencyType = innerKVP.CurrencyType.ToString();
                    toAdd.InvocationTargetClassName = innerKVP.CallBack?.Target?.GetType().Name ?? "null";
                    toAdd.InvocationTargetMethodName = innerKVP.CallBack?.Method?.Name ?? "null";
                    ret.Add(toAdd);
                }
            }
        }

        return ret;
    }

    private List<SWSubscription> GetOrderbookSubscriptions(string channelName, SWConcDictionary<string, SWConcDictionary<SWOrderBookDeltasSubscription, SWBuffer<SWOrderBookUpdate>>> subscriberDictionary, object? invocationTargetClass)
    {
        var ret = new List<SWSubscription>();
        foreach (var kvp in subscriberDictionary)
        {
            foreach (var innerKVP in kvp.Value.Keys)
            {
                if (innerKVP.CallBack?.Target == invocationTargetClass)
                {
                    var toAdd = new SWSubscription();
                    toAdd.Channel = channelName;
                    toAdd.SymbolSW = kvp.Key;
                    toAdd.CurrencyType = innerKVP.CurrencyType.ToString();
                    toAdd.InvocationTargetClassName = innerKVP.CallBack?.Target?.GetType().Name ?? "null";
                    toAdd.InvocationTargetMethodName = innerKVP.CallBack?.Method?.Name ?? "null";
                    ret.Add(toAdd);
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Builds a lookup key from the candle's symbol and interval. Subscribers are found only if
    /// SWCandleSubscription keys compare equal by those two values.
    /// </summary>
    protected async Task NotifyCandle(MarketCandle candle)
    {
        SWCandleSubscription candleSubscription = new SWCandleSubscription()
        {
            SymbolSW = candle.SymbolSW,
            Interval = candle.Interval
        };
        if (_swMarketCandleSubscribers.TryGetValue(candleSubscription, out var callbacksAndBuffers))
        {
            await NotifyChanged<MarketCandleDTO, MarketCandle>(callbacksAndBuffers, candle);
        }
        // The dirty flag is cleared even when no subscriber was found, so the candle will not be
        // treated as changed again until it is next updated.
        candle.IsDirty = false;

    }

    /// <summary>
    /// The DTO is built once and the same instance is enqueued into every buffer. A failing enqueue
    /// is logged and the loop goes on to the remaining buffers. Callbacks are not invoked here;
    /// their buffers deliver the DTO.
    /// </summary>
    protected async Task NotifyChanged<TDTO, TInternal>(IDictionary<Func<TDTO, Task>, SWBuffer<TDTO>> callBacksAndBuffers, IGetDTO<TDTO> item)
    {
        if (_disposed)
            return;

        var dto = item.GetDTO();

        foreach (var callbackAndBuffer in callBacksAndBuffers)
        {
            if (callbackAndBuffer.Key != null && callbackAndBuffer.Value != null)
            {
                try
                {
                    await callbackAndBuffer.Value.Enqueue(dto);
                }
                catch (Exception ex)
                {
                    await Logger.Error(ex, "NotifyChanged");
                }
            }
        }
    }

    /// <summary>
    /// Convenience overload that fixes TInternal to IGetDTO&lt;TDTO&gt;.
    /// </summary>
    protected Task NotifyChanged<TDTO>(IDictionary<Func<TDTO, Task>, SWBuffer<TDTO>> callBacksAndBuffers, IGetDTO<TDTO> item) => NotifyChanged<TDTO, IGetDTO<TDTO>>(callBacksAndBuffers, item);

    /// <summary>
    /// Enqueues the given object as it is, so every subscriber's buffer holds the same instance.
    /// </summary>
    protected async Task NotifyChanged<T>(IDictionary<Func<T, Task>, SWBuffer<T>> callBacksAndBuffers, T item)
    {
        if (_disposed)
            return;

        foreach (var callbackAndBuffer in callBacksAndBuffers)
        {
            if (callbackAndBuffer.Key != null && callbackAndBuffer.Value != null)
            {
                try
                {
                    await callbackAndBuffer.Value.Enqueue(item);
                }
                catch (Exception ex)
                {
                    await Logger.Error(ex, "NotifyChanged");
                }
            }
        }
    }

    /// <summary>
    /// Awaits each callback directly and in order. A thrown exception is logged, and the remaining
    /// callbacks still run.
    /// </summary>
    protected async Task NotifyChangedWithoutBuffers<T>(IEnumerable<Func<T, Task>> mySubscribers, T item)
    {
        if (_disposed)
            return;

        foreach (var callback in mySubscribers)
        {
            if (callback != null)
            {
                try
                {
                    await callback(item);
                }
                catch (Exception ex)
                {
                    await Logger.Error(ex, "NotifyChangedWithoutBuffers");
                }
            }
        }
    }

    /// <summary>
    /// Fills in the user-currency values on the DTO itself and then enqueues that same object.
    /// Every subscriber therefore sees the converted fields.
    /// </summary>
    protected async Task NotifyChangedForTradeMetadatumWithCurrencyConversions(IDictionary<Func<SWTradeMetadatumDTO, Task>, SWBuffer<SWTradeMetadatumDTO>> callBacksAndBuffers, SWTradeMetadatumDTO item)
    {
        await UpdateUserCurrencyValuesOnSingleTradeMetadatum(item);
        await NotifyChanged(callBacksAndBuffers, item);

    }

    /// <summary>
    /// Derives one factor that turns one default-quantity unit into the user's base currency and
    /// applies it to open interest and 24-hour volume. If the instrument or the conversion is
    /// missing, the user-currency fields stay as they were.
    /// </summary>
    private async Task UpdateUserCurrencyValuesOnSingleTradeMetadatum(SWTradeMetadatumDTO tradeMetadatum)
    {
        var userSettingsCurrency = _exchangeServicePackage.EngineSettingsService.GetUserBaseCurrency();

        if (!TryGetSWInstrument(tradeMetadatum.SymbolSW, out var swi))
        {
            Logger?.LogWarningMessageOnce($"Could not look up SWInstrumentDTO {tradeMetadatum.SymbolSW} on Exchange {ExchangeName} to calculate open interest or 24H volume in user currency.");
            return;
        }

        // Contract-quoted instruments convert from the multiplier's currency; others convert from
        // their default quantity currency. Example: multiplier 0.001 ABC per contract and 1 ABC
        // worth 30,000 user units give a factor of 30, so 5,000 contracts of open interest become
        // 150,000.
        string conversionBase = swi.DefaultQuantityCurrencyType == CurrencyType.Contracts ? swi.GetMultiplierCurrency() : swi.GetDefaultQuantityCurrency();
        var conversionResult = await _exchangeServicePackage.TheCurrencyConverter.ConvertCurrency(conversionBase, userSettingsCurrency, 1, ExchangeName, ExchangeSite);

        if (conversionResult.ReturnedValue == null)
        {
            Logger?.LogWarningMessageOnce($"Could not perform a currency conversion on a SWTradeMetadatum for {tradeMetadatum.SymbolSW} on Exchange {ExchangeName}  to calculate open interest or 24H volume in user currency.");
            return;
        }

        decimal conversionMultiplier = conversionResult.ReturnedValue.Value;
        // A missing multiplier counts as 1, so a contract-quoted instrument without one is treated
        // as one currency unit per contract.
        var multiplier = swi.Multiplier ?? 1;
        var baseUnitReturnedValue = swi.DefaultQuantityCurrencyType == CurrencyType.Contracts ? conversionMultiplier * multiplier : conversionMultiplier;

        tradeMetadatum.OpenInterestInUserCurrency = tradeMetadatum.OpenInterestInDefaultCurrency * baseUnitReturnedValue;
        tradeMetadatum.Volume24HrInUserCurrency = tradeMetadatum.Volume24HrInDefaultCurrency * baseUnitReturnedValue;
    }

    /// <summary>
    /// Takes one snapshot of the live book and fans it out: first as a BBO, when the instrument
    /// takes its BBO from the book and someone subscribes to it, then to snapshot subscribers in
    /// their requested currencies. A null snapshot sends nothing.
    /// </summary>
    protected async Task CreateGenericOrderbookSnapshotAndNotifySubscribers(SWConcDictionary<string, SWConcDictionary<SWOrderBookSubscription, SWBuffer<OrderBookSnapshot>>> orderBookSubscribers, SWInstrument swInstrument, OrderBookBase orderBook)
    {
        var obs = await orderBook.GetOrderBookSnapshot();
        if (obs == null)
        {
            return;
        }
        if (swInstrument.NotifyBBOFromOrderBook)
        {
            if (_bboSubscribers.TryGetValue(swInstrument.SymbolSW, out var subscribersAndBuffers))
            {
                var bbo = obs.GetBBO();

                if (bbo != null)
                {
                    bbo.SymbolSW = swInstrument.SymbolSW;
                    await NotifyChanged(subscribersAndBuffers, bbo);
                }
            }
        }

        await DoOBSConversionsAndNotifySubscribers(swInstrument, obs, orderBookSubscribers);

    }

    /// <summary>
    /// Groups the symbol's subscribers by currency type, so each conversion runs once per snapshot
    /// however many subscribers share a type. A subscriber whose type cannot be produced receives
    /// nothing for this snapshot.
    /// </summary>
    protected async Task DoOBSConversionsAndNotifySubscribers(SWInstrument swInstrument, OrderBookSnapshot initialObs, SWConcDictionary<string, SWConcDictionary<SWOrderBookSubscription, SWBuffer<OrderBookSnapshot>>> subscriberDictionary)
    {
        if (subscriberDictionary.TryGetValue(swInstrument.SymbolSW, out var subscribersAndBuffers))
        {
            var fromCurrencyTypes = subscribersAndBuffers.Select(s => s.Key.CurrencyType).ToHashSet();
            var mappings = await GetMappingsAndSpecificCurrencyOrderbooks(swInstrument, initialObs, fromCurrencyTypes);

            foreach (var kvp in subscribersAndBuffers)
            {
                if (mappings.TryGetValue(kvp.Key.CurrencyType, out var obs))
                {
                    await kvp.Value.Enqueue(obs);
                }
            }
        }
    }

    /// <summary>
    /// Produces one snapshot per requested currency type, starting from initialObs. It reuses the
    /// input when the type or the resolved currency text already matches. Otherwise it converts
    /// contracts by the multiplier, converts between base and quote by price, or converts base or
    /// quote to user currency through the currency converter. A target the method cannot reach gets
    /// no entry.
    /// </summary>
    private async Task<Dictionary<CurrencyType, OrderBookSnapshot>> GetMappingsAndSpecificCurrencyOrderbooks(SWInstrument swInstrument, OrderBookSnapshot initialObs, HashSet<CurrencyType> toCurrencyTypes)
    {
        var mappings = new Dictionary<CurrencyType, OrderBookSnapshot>();

        foreach (var toCurrencyType in toCurrencyTypes)
        {
            var obs = initialObs;
            var fromCurrencyType = initialObs.CurrencyType;

            if (fromCurrencyType == toCurrencyType)
            {
                // Orderbook already in the correct currency
                if (!mappings.ContainsKey(toCurrencyType))
                {
                    mappings.Add(toCurrencyType, obs);
                }
                continue;
            }

            var fromCurrencyString = swInstrument.GetCurrencyString(fromCurrencyType);
            var toCurrencyString = swInstrument.GetCurrencyString(toCurrencyType);
            if (fromCurrencyString == toCurrencyString)
            {
                // Orderbook already in the correct specific currency e.g. USDT1000 and BTC
                if (!mappings.ContainsKey(toCurrencyType))
                {
                    mappings.Add(toCurrencyType, obs);
                }
                continue;
            }

            // Contracts are first turned into the target currency by the multiplier. A missing
            // multiplier skips this target entirely, and no mapping is produced for it.
            if (fromCurrencyType == CurrencyType.Contracts)
            {
                if (!swInstrument.Multiplier.HasValue)
                {
                    await Logger.LogWarningMessageOnce("Multiplier not set for OrderBookSnapshot conversion from contracts.");
                    continue;
                }

                // Convert orderbook from contracts then set the fromCurrencyType so that we can do conversions to different instrument currencies
                obs = await ConvertOrderBookSnapshotFromContractsToToCurrency(obs, swInstrument, toCurrencyType);

                // At this point we've done a Contracts to User conversion, which we can reuse. No more conversions needed so add and move on
                if (toCurrencyType == CurrencyType.UserCurrency)
                {
                    if (!mappings.ContainsKey(toCurrencyType))
                    {
                        mappings.Add(toCurrencyType, obs);
                    }

                    continue;
                }

                // fromCurrencyType is still Contracts at this point, so it is set to the target.
                // The check that follows then stores the converted snapshot without a second
                // conversion.
                if (fromCurrencyType != CurrencyType.BaseCurrency && fromCurrencyType != CurrencyType.QuoteCurrency)
                {
                    fromCurrencyType = toCurrencyType;
                }
            }

            if (fromCurrencyType == toCurrencyType)
            {
                if (!mappings.ContainsKey(toCurrencyType))
                {
                    mappings.Add(toCurrencyType, obs);
                }

                continue;
            }

            // Quote to base divides each size by its price, with no external rate. Base to quote
            // below multiplies instead.
            if (fromCurrencyType == CurrencyType.QuoteCurrency && toCurrencyType == CurrencyType.BaseCurrency)
            {
                if (!mappings.ContainsKey(toCurrencyType))
                {
                    mappings.Add(toCurrencyType, ConvertOrderBookSnapshotFromQuoteToBase(obs));
                }

                continue;
            }

            if (fromCurrencyType == CurrencyType.BaseCurrency && toCurrencyType == CurrencyType.QuoteCurrency)
            {
                if (!mappings.ContainsKey(toCurrencyType))
                {
                    mappings.Add(toCurrencyType, ConvertOrderBookSnapshotFromBaseToQuote(obs));
                }

                continue;
            }

            // Sources other than base or quote that got this far, such as user currency, cannot be
            // converted further, so the target is skipped.
            if (fromCurrencyType != CurrencyType.BaseCurrency && fromCurrencyType != CurrencyType.QuoteCurrency)
            {
                continue;
            }

            // Base or quote to user currency goes through the other leg of the pair: a base source
            // is valued in quote and then converted, and a quote source is turned into base and
            // then converted.
            if (toCurrencyType == CurrencyType.UserCurrency)
            {
                // To User conversions
                var userCurrency = _exchangeServicePackage.EngineSettingsService.GetUserBaseCurrency();
                OrderBookSnapshot? convertedObs;
                switch (fromCurrencyType)
                {
                    case CurrencyType.BaseCurrency:
                        convertedObs = await ConvertOrderBookSnapshotFromBaseUsingCC(obs, swInstrument.GetCurrencyString(CurrencyType.QuoteCurrency), userCurrency, toCurrencyType);
                        break;
                    case CurrencyType.QuoteCurrency:
                        convertedObs = await ConvertOrderBookSnapshotFromQuoteUsingCC(obs, swInstrument.GetCurrencyString(CurrencyType.BaseCurrency), userCurrency, toCurrencyType);
                        break;
                    default:
                        throw new Exception($"Cannot convert to User currency with fromCurrency {fromCurrencyType}. Code path should not get here please send to a dev.");

                }
                if (!mappings.ContainsKey(toCurrencyType))
                {
                    mappings.Add(toCurrencyType, convertedObs);
                }

                continue;
            }
        }
        return mappings;
    }

    /// <summary>
    /// Scales each size by the contract multiplier, converted into the target currency when that
    /// differs from the multiplier's currency. Prices are kept. Example: multiplier 0.001 ABC and a
    /// target of ABC turn 200 contracts into 0.2 ABC.
    /// </summary>
    private async Task<OrderBookSnapshot?> ConvertOrderBookSnapshotFromContractsToToCurrency(OrderBookSnapshot obs, SWInstrument swInstrument, CurrencyType toCurrencyType)
    {
        if (!swInstrument.Multiplier.HasValue)
        {
            await Logger.LogWarningMessageOnce("Multiplier not set for OrderBookSnapshot conversion from contracts.");
            return obs;
        }

        var convertedObs = new OrderBookSnapshot();
        convertedObs.BobId = Id;
        convertedObs.ExchangeName = obs.ExchangeName;
        convertedObs.SymbolExchange = obs.SymbolExchange;
        convertedObs.ExchangeInstrumentKind = obs.ExchangeInstrumentKind;
        convertedObs.SymbolSW = obs.SymbolSW;
        convertedObs.OrderBookSize = obs.OrderBookSize;
        convertedObs.CurrencyType = toCurrencyType;
        convertedObs.DateTimeUTC = obs.DateTimeUTC;

        var currentConverter = _exchangeServicePackage.TheCurrencyConverter;
        var multiplierValue = swInstrument.Multiplier.Value;

        // The multiplier amount itself is converted. With 0.001 ABC per contract and 1 ABC worth
        // 30,000 user units, the multiplier becomes 30, so 200 contracts become 6,000 user units.
        if (toCurrencyType != swInstrument.MultiplierCurrencyType)
        {
            var convertedCurrency = toCurrencyType == CurrencyType.UserCurrency ? _exchangeServicePackage.EngineSettingsService.GetUserBaseCurrency() : swInstrument.GetCurrencyString(toCurrencyType);
            var multiplierResult = await currentConverter.ConvertCurrency(swInstrument.GetCurrencyString(swInstrument.MultiplierCurrencyType), convertedCurrency, multiplierValue, swInstrument.ExchangeName, swInstrument.ExchangeSite);
            // If the converter returns no value, the raw multiplier is used, and the sizes come
            // out in the multiplier's own currency even though CurrencyType says otherwise.
            if (multiplierResult.ReturnedValue != null)
            {
                multiplierValue = multiplierResult.ReturnedValue.Value;
            }
        }

        convertedObs.Bids = new List<OrderBookEntry>();
        foreach (var bid in obs.Bids)
        {
            convertedObs.Bids.Add(new OrderBookEntry() { Price = bid.Price, Size = bid.Size * multiplierValue });
        }

        convertedObs.Offers = new List<OrderBookEntry>();
        foreach (var ask in obs.Offers)
        {
            convertedObs.Offers.Add(new OrderBookEntry() { Price = ask.Price, Size = ask.Size * multiplierValue });
        }

        // NonNullBids and NonNullOffers count entries that have a price. All converters here
        // recompute them from the new lists.
        convertedObs.NonNullBids = convertedObs.Bids.Where(b => b.Price != null).Count();
        convertedObs.NonNullOffers = convertedObs.Offers.Where(o => o.Price != null).Count();

        return convertedObs;
    }

    /// <summary>
    /// Divides each size by its price. Example: 500 quote at price 25,000 gives 0.02 base. A null
    /// or zero price keeps the entry with size 0, so the depth count is unchanged.
    /// </summary>
    private OrderBookSnapshot? ConvertOrderBookSnapshotFromQuoteToBase(OrderBookSnapshot obs)
    {
        var convertedObs = new OrderBookSnapshot();
        convertedObs.BobId = Id;
        convertedObs.ExchangeName = obs.ExchangeName;
        convertedObs.SymbolExchange = obs.SymbolExchange;
        convertedObs.ExchangeInstrumentKind = obs.ExchangeInstrumentKind;
        convertedObs.SymbolSW = obs.SymbolSW;
        convertedObs.OrderBookSize = obs.OrderBookSize;
        convertedObs.CurrencyType = CurrencyType.BaseCurrency;
        convertedObs.DateTimeUTC = obs.DateTimeUTC;

        convertedObs.Bids = new List<OrderBookEntry>();
        foreach (var bid in obs.Bids)
        {
            decimal base_size = 0;
            if (bid.Price != null && bid.Price != 0)
            {
                base_size = bid.Size / (decimal)bid.Price;
            }
            convertedObs.Bids.Add(new OrderBookEntry() { Price = bid.Price, Size = base_size });
        }

        convertedObs.Offers = new List<OrderBookEntry>();
        foreach (var ask in obs.Offers)
        {
            decimal base_size = 0;
            if (ask.Price != null && ask.Price != 0)
            {
                base_size = ask.Size / (decimal)ask.Price;
            }
            convertedObs.Offers.Add(new OrderBookEntry() { Price = ask.Price, Size = base_size });
        }

        convertedObs.NonNullBids = convertedObs.Bids.Where(b => b.Price != null).Count();
        convertedObs.NonNullOffers = convertedObs.Offers.Where(o => o.Price != null).Count();

        return convertedObs;
    }

    /// <summary>
    /// Multiplies each size by its price. Example: 0.02 base at price 25,000 gives 500 quote. A
    /// null or zero price keeps the entry with size 0.
    /// </summary>
    private OrderBookSnapshot? ConvertOrderBookSnapshotFromBaseToQuote(OrderBookSnapshot obs)
    {
        var convertedObs = new OrderBookSnapshot();
        convertedObs.BobId = Id;
        convertedObs.ExchangeName = obs.ExchangeName;
        convertedObs.SymbolExchange = obs.SymbolExchange;
        convertedObs.ExchangeInstrumentKind = obs.ExchangeInstrumentKind;
        convertedObs.SymbolSW = obs.SymbolSW;
        convertedObs.OrderBookSize = obs.OrderBookSize;
        convertedObs.CurrencyType = CurrencyType.QuoteCurrency;
        convertedObs.DateTimeUTC = obs.DateTimeUTC;

        convertedObs.Bids = new List<OrderBookEntry>();
        foreach (var bid in obs.Bids)
        {
            decimal quote_size = 0;
            if (bid.Price != null && bid.Price != 0)
            {
                quote_size = bid.Size * (decimal)bid.Price;
            }
            convertedObs.Bids.Add(new OrderBookEntry() { Price = bid.Price, Size = quote_size });
        }

        convertedObs.Offers = new List<OrderBookEntry>();
        foreach (var ask in obs.Offers)
        {
            decimal quote_size = 0;
            if (ask.Price != null && ask.Price != 0)
            {
                quote_size = ask.Size * (decimal)ask.Price;
            }
            convertedObs.Offers.Add(new OrderBookEntry() { Price = ask.Price, Size = quote_size });
        }

        convertedObs.NonNullBids = convertedObs.Bids.Where(b => b.Price != null).Count();
        convertedObs.NonNullOffers = convertedObs.Offers.Where(o => o.Price != null).Count();

        return convertedObs;
    }

    /// <summary>
    /// Turns quote sizes into base (size divided by price) and then applies the rate for one base
    /// unit in the target currency. Entries with a null or zero price are left out. Example: 500
    /// quote at 25,000 is 0.02 base, which at a rate of 30,000 gives 600.
    /// </summary>
    private async Task<OrderBookSnapshot?> ConvertOrderBookSnapshotFromQuoteUsingCC(OrderBookSnapshot obs, string baseCurrency, string toCurrency, CurrencyType toCurrencyType)
    {
        var convertedObs = new OrderBookSnapshot();
        convertedObs.BobId = Id;
        convertedObs.ExchangeName = obs.ExchangeName;
        convertedObs.SymbolExchange = obs.SymbolExchange;
        convertedObs.ExchangeInstrumentKind = obs.ExchangeInstrumentKind;
        convertedObs.SymbolSW = obs.SymbolSW;
        convertedObs.OrderBookSize = obs.OrderBookSize;
        convertedObs.CurrencyType = toCurrencyType;
        convertedObs.DateTimeUTC = obs.DateTimeUTC;

        var ccResultNullable = await _exchangeServicePackage.TheCurrencyConverter.ConvertCurrency(baseCurrency, toCurrency, 1, ExchangeName, ExchangeSite);
        var ccResult = ccResultNullable.ReturnedValue;
        if (ccResult != null)
        {
            convertedObs.Bids = new List<OrderBookEntry>();
            foreach (var bid in obs.Bids)
            {
                if (bid.Price != null && bid.Price != 0)
                {
                    var tempBaseSize = bid.Size / (decimal)bid.Price;
                    var userSize = tempBaseSize * ccResult.Value;
                    convertedObs.Bids.Add(new OrderBookEntry() { Price = bid.Price, Size = userSize });
                }
            }

            convertedObs.Offers = new List<OrderBookEntry>();
            foreach (var ask in obs.Offers)
            {
                if (ask.Price != null && ask.Price != 0)
                {
                    var tempBaseSize = ask.Size / (decimal)ask.Price;
                    var userSize = tempBaseSize * ccResult.Value;
                    convertedObs.Offers.Add(new OrderBookEntry() { Price = ask.Price, Size = userSize });
                }
            }
        }


        convertedObs.NonNullBids = convertedObs.Bids.Where(b => b.Price != null).Count();
        convertedObs.NonNullOffers = convertedObs.Offers.Where(o => o.Price != null).Count();

        return convertedObs;
    }

    /// <summary>
    /// Turns base sizes into quote (size times price) and then applies the rate for one quote unit
    /// in the target currency. Only null-price entries are dropped. Example: 0.02 base at 25,000 is
    /// 500 quote, which at a rate of 1.2 gives 600.
    /// </summary>
    private async Task<OrderBookSnapshot?> ConvertOrderBookSnapshotFromBaseUsingCC(OrderBookSnapshot obs, string quoteCurrency, string toCurrency, CurrencyType toCurrencyType)
    {
        var convertedObs = new OrderBookSnapshot();
        convertedObs.BobId = Id;
        convertedObs.ExchangeName = obs.ExchangeName;
        convertedObs.SymbolExchange = obs.SymbolExchange;
        convertedObs.ExchangeInstrumentKind = obs.ExchangeInstrumentKind;
        convertedObs.SymbolSW = obs.SymbolSW;
        convertedObs.OrderBookSize = obs.OrderBookSize;
        convertedObs.CurrencyType = toCurrencyType;
        convertedObs.DateTimeUTC = obs.DateTimeUTC;

        var conversionResult = await _exchangeServicePackage.TheCurrencyConverter.ConvertCurrency(quoteCurrency, toCurrency, 1, ExchangeName, ExchangeSite);
        var ccResult = conversionResult.ReturnedValue;

        if (ccResult != null)
        {
            convertedObs.Bids = new List<OrderBookEntry>();
            foreach (var bid in obs.Bids)
            {
                if (bid.Price != null)
                {
                    var tempQuoteSize = (bid.Size * (decimal)bid.Price);
                    var userSize = tempQuoteSize * ccResult.Value;
                    convertedObs.Bids.Add(new OrderBookEntry() { Price = bid.Price, Size = userSize });
                }
            }

            convertedObs.Offers = new List<OrderBookEntry>();
            foreach (var ask in obs.Offers)
            {
                if (ask.Price != null)
                {
                    var tempQuoteSize = (ask.Size * (decimal)ask.Price);
                    var userSize = tempQuoteSize * ccResult.Value;
                    convertedObs.Offers.Add(new OrderBookEntry() { Price = ask.Price, Size = userSize });
                }
            }
        }

        convertedObs.NonNullBids = convertedObs.Bids.Where(b => b.Price != null).Count();
        convertedObs.NonNullOffers = convertedObs.Offers.Where(o => o.Price != null).Count();

        return convertedObs;
    }

    /// <summary>
    /// Delta version of SubscribeToGenericOrderBook. The exchange feed is shared with snapshot
    /// subscribers, each subscription gets its own one-shot timer, and the deltas are computed
    /// against a baseline kept for that subscription.
    /// </summary>
    protected async Task SubscribeToGenericOrderBookDeltas(SWConcDictionary<string, OrderBookBase> orderbooks, SWConcDictionary<string, SWConcDictionary<SWOrderBookDeltasSubscription, SWBuffer<SWOrderBookUpdate>>> orderBookSubscribers, SWSubscribeType subscribeType, string symbolSW, SWOrderBookDeltasSubscription swOrderBookSubscription, Func<SWSubscribeType, SWInstrument, Task> methodToMakeSubscription)
    {
        if (!TryGetSWInstrumentInternal(symbolSW, out var swInstrument))
            throw new Exception($"Could not retrieve SWInstrument from symbolSW {symbolSW} on Exchange {ExchangeName}");

        SWConcDictionary<SWOrderBookDeltasSubscription, SWBuffer<SWOrderBookUpdate>> subscriptionsAndBuffers;

        if (subscribeType == SWSubscribeType.Subscribe)
        {

            if (!orderBookSubscribers.TryGetValue(swInstrument.SymbolSW, out subscriptionsAndBuffers))
            {
                subscriptionsAndBuffers = new SWConcDictionary<SWOrderBookDeltasSubscription, SWBuffer<SWOrderBookUpdate>>();
                var buffer = CreateSWBuffer(swInstrument.SymbolSW, swOrderBookSubscription);

                if (!orderBookSubscribers.TryAdd(swInstrument.SymbolSW, subscriptionsAndBuffers))
                {
                    if (orderBookSubscribers.TryGetValue(swInstrument.SymbolSW, out subscriptionsAndBuffers))
                    {
                        if (subscriptionsAndBuffers.TryAdd(swOrderBookSubscription, buffer))
                        {
                            await Logger.Debug("Orderbook deltas subscription failure prevented by failover mechanism");
                        }
                    }
                }

                subscriptionsAndBuffers.TryAdd(swOrderBookSubscription, buffer);

                // The feed is opened only if no snapshot subscriber already keeps the book alive
                // for this symbol.
                if (!_fullOrderBookSubscribers.TryGetValue(swInstrument.SymbolSW, out var _))
                {
                    await methodToMakeSubscription.Invoke(subscribeType, swInstrument);
                }

            }
            else if (!subscriptionsAndBuffers.ContainsKey(swOrderBookSubscription))
            {
                var buffer = CreateSWBuffer(swInstrument.SymbolSW, swOrderBookSubscription);
                subscriptionsAndBuffers.TryAdd(swOrderBookSubscription, buffer);

                if (!orderbooks.TryGetValue(swInstrument.SymbolSW, out var orderBook))
                {
                    await Logger.LogWarningMessageOnce($"Could not find orderBook to bootstrap for subscription with currency type {swOrderBookSubscription.CurrencyType} and symbolSW {swInstrument.SymbolSW}.");
                    return;
                }

                // A late joiner gets a full snapshot wrapped as an update straight into its
                // buffer, and HasSentSnapshot is set on the subscription. The first subscriber
                // gets no snapshot here, and its first timer tick sends a full one instead.
                var update = new SWOrderBookUpdate(await orderBook.GetOrderBookSnapshot());
                swOrderBookSubscription.HasSentSnapshot = true;
                await buffer.Enqueue(update);
            }


            // Runs on every subscribe call, including repeats. StartIntervalTimer disposes any
            // timer already held for this subscription, so a repeat restarts the countdown.
            StartIntervalTimer(swOrderBookSubscription);
        }
        else
        {
            if (!orderBookSubscribers.TryGetValue(swInstrument.SymbolSW, out subscriptionsAndBuffers))
            {
                return;
            }

            if (subscriptionsAndBuffers.TryRemove(swOrderBookSubscription, out var buffer))
            {
                _exchangeServicePackage.BufferManager.DisposeOfBuffer(buffer);
            }

            if (subscriptionsAndBuffers.Count == 0)
            {
                orderBookSubscribers.TryRemove(swInstrument.SymbolSW, out var ignored);
                if (!_fullOrderBookSubscribers.TryGetValue(swInstrument.SymbolSW, out var _))
                {
                    await methodToMakeSubscription.Invoke(subscribeType, swInstrument);
                }
            }

            // The timer and the baseline are removed for the subscription even when other delta
            // subscribers remain. A later resubscribe therefore starts again with a full update.
            StopIntervalTimerIfEmpty(swOrderBookSubscription);
            if (_orderBooksToCalculateDeltaBasedOn.TryGetValue(swInstrument.SymbolSW, out var baselines))
                baselines.TryRemove(swOrderBookSubscription, out var _);
        }
    }

    /// <summary>
    /// Creates a single-shot timer for the subscription's frequency.
    /// CalculateAndEnqueueOrderbookDeltas re-arms it after each run, so runs for one subscription
    /// cannot overlap.
    /// </summary>
    private void StartIntervalTimer(SWOrderBookDeltasSubscription subscription)
    {
        var timeSpan = GetTimeSpan(subscription.Frequency);
        var milliseconds = Convert.ToInt32(timeSpan.TotalMilliseconds);
        if (_orderbookUpdateTimers.TryGetValue(subscription, out var existingTimer))
            existingTimer?.Dispose();
        // A period of -1 disables periodic firing, so the timer fires once after the due time of
        // 100 or 1000 ms.
        var timer = new System.Threading.Timer(OnTimerCallback, subscription, milliseconds, -1);
        _orderbookUpdateTimers[subscription] = timer;
    }

    private void OnTimerCallback(object state)
    {
        if (state is SWOrderBookDeltasSubscription swOrderBookSubscription)
            CalculateAndEnqueueOrderbookDeltas(swOrderBookSubscription);
    }

    /// <summary>
    /// Only the 100 ms and one-second frequencies are mapped. Any other value throws
    /// NotImplementedException, both when the timer is started and when it is re-armed.
    /// </summary>
    private TimeSpan GetTimeSpan(OrderbookUpdateFrequency updateFrequency)
    {
        switch (updateFrequency)
        {
            case OrderbookUpdateFrequency.OneHundredMilliseconds:
                return TimeSpan.FromMilliseconds(100);
            case OrderbookUpdateFrequency.OneSecond:
                return TimeSpan.FromSeconds(1);
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Removes and disposes the subscription's timer. Once it is gone, a callback already in flight
    /// finds no timer to re-arm and stops.
    /// </summary>
    private void StopIntervalTimerIfEmpty(SWOrderBookDeltasSubscription subscription)
    {
        if (_orderbookUpdateTimers.TryRemove(subscription, out var timer))
            timer?.Dispose();
    }

    /// <summary>
    /// One single-shot timer per delta subscription, keyed by the subscription object.
    /// </summary>
    private SWConcDictionary<SWOrderBookDeltasSubscription, System.Threading.Timer> _orderbookUpdateTimers = new SWConcDictionary<SWOrderBookDeltasSubscription, System.Threading.Timer>();
    /// <summary>
    /// Per symbol, the last snapshot sent to each delta subscription, already in that
    /// subscription's currency. It is the baseline for the next diff.
    /// </summary>
    private SWConcDictionary<string, SWConcDictionary<SWOrderBookDeltasSubscription, OrderBookSnapshot>> _orderBooksToCalculateDeltaBasedOn = new SWConcDictionary<string, SWConcDictionary<SWOrderBookDeltasSubscription, OrderBookSnapshot>>();
    /// <summary>
    /// Runs on each timer tick. It takes a fresh snapshot, converts it to the subscription's
    /// currency when that differs from the book's, and sends either a full update (when there is no
    /// baseline) or the diff against the baseline. Missing pieces produce a warning and skip the
    /// tick.
    /// </summary>
    private async void CalculateAndEnqueueOrderbookDeltas(SWOrderBookDeltasSubscription subscription)
    {
        try
        {
            if (!_fullOrderBooks.TryGetValue(subscription.SymbolSW, out var ob))
            {
                await Logger.Warn($"Could not retrieve orderbook for {subscription.SymbolSW} on exchange {ExchangeName}");
                return;
            }

            if (!_fullOrderBookDeltasSubscribers.TryGetValue(subscription.SymbolSW, out var subsAndBuffers))
            {
                await Logger.Warn($"Could not retrieve orderbook delta subscription for {subscription.SymbolSW} on exchange {ExchangeName}");
                return;
            }

            if (!subsAndBuffers.TryGetValue(subscription, out var buffer))
            {
                await Logger.Warn($"Could not retrieve orderbook delta subscription buffer for {subscription.SymbolSW} on exchange {ExchangeName}");
                return;
            }

            var obsNewRaw = await ob.GetOrderBookSnapshot();
            if (obsNewRaw == null)
            {
                await Logger.Debug($"Orderbook subscription to {subscription.SymbolSW} on exchange {ExchangeName} with interval {subscription.Frequency} returned a null snapshot");
            }
            else
            {
                var obsNew = obsNewRaw;

                // A conversion runs only when the currency types differ and the instrument can be
                // found. If the instrument cannot be found, the snapshot is sent in the book's own
                // currency.
                if (subscription.CurrencyType != ob.CurrencyType && TryGetSWInstrumentInternal(ob.SymbolSW, out var swi))
                {
                    var conversionDict = await GetMappingsAndSpecificCurrencyOrderbooks(swi, obsNew, [subscription.CurrencyType]);
                    if (!conversionDict.TryGetValue(subscription.CurrencyType, out var convertedOb))
                    {
                        throw new Exception($"Could not get mapping for required currency type for {swi} on {ExchangeName}");
                    }
                    obsNew = convertedOb;
                }

                // The inner map is created lazily. TryAdd ignores a map that another thread added
                // first, which only affects where this tick's baseline is stored.
                if (!_orderBooksToCalculateDeltaBasedOn.TryGetValue(subscription.SymbolSW, out var subs))
                {
                    subs = new SWConcDictionary<SWOrderBookDeltasSubscription, OrderBookSnapshot>();
                    _orderBooksToCalculateDeltaBasedOn.TryAdd(subscription.SymbolSW, subs);
                }

                SWOrderBookUpdate update;
                // With no baseline, for example on the first tick or after a resubscribe, the
                // whole converted snapshot is sent as an update.
                if (!subs.TryGetValue(subscription, out var obsOld) || obsOld == null)
                    update = new SWOrderBookUpdate(obsNew);
                else
                    update = GetSWOrderbookUpdate(obsOld, obsNew);

                // The baseline is stored after conversion, so the next diff compares snapshots in
                // the same currency.
                subs[subscription] = obsNew;
                await buffer.Enqueue(update);
            }
        }
        catch (Exception ex)
        {
            try
            {
                await Logger.Error(ex, "CalculateAndEnqueueOrderbookDeltas");
                return;
            }
            catch (Exception) { return; }
        }
        finally
        {
            // Re-arms the single-shot timer after the work has finished, whether it succeeded or
            // failed. If the subscription's timer has been removed, nothing is re-armed and the
            // cycle ends.
            var timeSpan = GetTimeSpan(subscription.Frequency);
            var milliseconds = Convert.ToInt32(timeSpan.TotalMilliseconds);
            if (_orderbookUpdateTimers.TryGetValue(subscription, out var timer))
                timer?.Change(milliseconds, -1);
        }
    }

    /// <summary>
    /// Builds an Update-type message from the bid and offer diffs. The checksum is computed from
    /// the new snapshot, so a receiver can check its own book after applying the diff.
    /// </summary>
    private SWOrderBookUpdate GetSWOrderbookUpdate(OrderBookSnapshot obsOld, OrderBookSnapshot obsNew)
    {
        var deltasBids = GetDeltas(obsOld.Bids, obsNew.Bids, true);
        var deltasOffers = GetDeltas(obsOld.Offers, obsNew.Offers, false);

        return new SWOrderBookUpdate()
        {
            BobId = Id,
            SymbolSW = obsOld.SymbolSW,
            Bids = deltasBids,
            Offers = deltasOffers,
            OBUpdateType = OrderbookUpdateType.Update,
            Checksum = ExchangeExtensions.GetSWChecksum(obsNew)
        };
    }

    /// <summary>
    /// Returns a snapshot of the live book with no currency conversion, or null when no book exists
    /// for the symbol.
    /// </summary>
    public async Task<OrderBookSnapshot?> TryGetSWorderBookSnapshot(string symbolSW, SWOrderBookDeltasSubscription subscription)
    {
        OrderBookSnapshot snapshot = null;

        if (_fullOrderBooks.TryGetValue(symbolSW, out var orderBook))
        {
            snapshot = await orderBook.GetOrderBookSnapshot();
        }

        return snapshot;
    }

    /// <summary>
    /// A merge walk over two price-sorted ladders, descending for bids and ascending for offers. A
    /// changed size emits the new entry, a price gone from the new ladder emits that price with
    /// size 0, and a new price emits its entry. Example with bids: old [100:5, 99:3, 98:2] and new
    /// [100:5, 99:4, 97:1] give [99:4, 98:0, 97:1].
    /// </summary>
    private List<OrderBookEntry> GetDeltas(List<OrderBookEntry> oldEntries, List<OrderBookEntry> newEntries, bool descending)
    {
        int oldEntriesIndex = 0;
        int newEntriesIndex = 0;

        List<OrderBookEntry> deltas = new List<OrderBookEntry>();

        while (oldEntriesIndex < oldEntries.Count && newEntriesIndex < newEntries.Count)
        {

            var entryOld = oldEntries[oldEntriesIndex];
            var entryNew = newEntries[newEntriesIndex];

            if (entryNew.Price == entryOld.Price)
            {
                if (entryNew.Size != entryOld.Size)
                {
                    deltas.Add(entryNew);
                }
                oldEntriesIndex++;
                newEntriesIndex++;
            }
            else if ((descending && entryNew.Price < entryOld.Price) || (!descending && entryNew.Price > entryOld.Price))
            {
                deltas.Add(new OrderBookEntry() { Price = entryOld.Price, Size = 0 });
                oldEntriesIndex++;
            }
            else
            {
                deltas.Add(entryNew);
                newEntriesIndex++;
            }
        }

        // Whatever remains of the new ladder is additions. Zero-size entries are skipped in this
        // tail.
        while (newEntriesIndex < newEntries.Count)
        {
            var entry = newEntries[newEntriesIndex];
            if (entry.Size != 0)
            {
                deltas.Add(entry);
            }
            newEntriesIndex++;
        }

        // Whatever remains of the old ladder has disappeared, so each of those prices is emitted
        // with size 0.
        while (oldEntriesIndex < oldEntries.Count)
        {
            deltas.Add(new OrderBookEntry() { Price = oldEntries[oldEntriesIndex].Price, Size = 0 });
            oldEntriesIndex++;
        }

        return deltas;
    }

    private ConcurrentHashSet<Func<BobInfoDTO, Task>> _bobInfoUpdatedSubscribers = new();

    /// <summary>
    /// A newly added callback immediately receives the current status, and a repeated subscribe is
    /// ignored. That first status is sent by a direct await, not through the buffer.
    /// </summary>
    public async Task SubscribeToBobInfo(SWSubscribeType subscribeType, Func<BobInfoDTO, Task> callback)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            if (_bobInfoUpdatedSubscribers.Add(callback))
            {
                await callback(_bobInfo.GetDTO());
            }
        }
        else
        {
            _bobInfoUpdatedSubscribers.TryRemove(callback);
        }
    }

    /// <summary>
    /// Enqueues the status only while it is dirty and clears the flag afterwards. If the enqueue
    /// throws, the flag stays set, so the next call tries again.
    /// </summary>
    protected async Task NotifyBobInfoChanged()
    {
        if (_bobInfo.IsDirty)
        {
            await _bobInfoUpdatedBuffer.Enqueue(_bobInfo.GetDTO());
            _bobInfo.IsDirty = false;
        }
    }

    /// <summary>
    /// The handler of _bobInfoUpdatedBuffer. It awaits each status subscriber in turn with the same
    /// DTO.
    /// </summary>
    private async Task PassAlongBobInfoUpdated(BobInfoDTO dto)
    {
        foreach (var item in _bobInfoUpdatedSubscribers)
        {
            await item(dto);
        }
    }

    /// <summary>
    /// The wait between stability checks in milliseconds. Since the timer is re-armed after each
    /// run, the period is this value plus the run time.
    /// </summary>
    protected int _bobStabilityIntervalMilliseconds = 10000;
    protected System.Threading.Timer _bobStabilityTimer;

    protected void SetupBobStabilityTimer()
    {
        // Created without a due time, so it does not fire until Change arms it for a single shot.
        _bobStabilityTimer = new System.Threading.Timer(BobStabilityTimer_Tick);
        _bobStabilityTimer.Change(_bobStabilityIntervalMilliseconds, -1);
    }

    /// <summary>
    /// An async void timer callback. It asks the subclass to refresh the stability status,
    /// publishes it if dirty, and logs failures without letting them escape.
    /// </summary>
    private async void BobStabilityTimer_Tick(object state)
    {
        try
        {
            await QueryBobStabilityAndUpdateBobInfo();
            await NotifyBobInfoChanged();
        }
        catch (Exception ex)
        {
            try
            {
                await Logger.Error(ex, "BobStabilityTimer_Tick");
                return;
            }
            catch (Exception) { return; }
        }
        finally
        {
            // Re-arms the timer after each run, even after an error. After Dispose the field is
            // null, so the cycle stops.
            _bobStabilityTimer?.Change(_bobStabilityIntervalMilliseconds, -1);
        }
    }

    /// <summary>
    /// The default does nothing, so status changes come only from socket reports unless a subclass
    /// overrides this method.
    /// </summary>
    protected virtual Task QueryBobStabilityAndUpdateBobInfo()
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Validates the fields the symbol needs, builds SymbolSW from them by instrument kind, and
    /// then refreshes the instrument's hash, which is computed after the symbol is set. A missing
    /// required field throws before anything is written.
    /// </summary>
    protected void SetSymbolSW(SWInstrument swi)
    {
        ValidateBaseCurrency(swi);
        ValidateQuoteCurrency(swi);
        ValidateExchangeName(swi);

        switch (swi.InstrumentKind)
        {
            case InstrumentKind.Spot:
                // Spot symbols are just base plus quote, for example "ABC" and "XYZ" give
                // "ABCXYZ". The display-prefix matching relies on this same form.
                swi.SymbolSW = CreateSpotSymbolSW(swi.BaseCurrency, swi.QuoteCurrency);
                break;
            case InstrumentKind.Margin:
                swi.SymbolSW = $"{swi.BaseCurrency}{swi.QuoteCurrency}-Margin";
                break;
            case InstrumentKind.Future:
                {
                    ValidateExpiryDateTime(swi);

                    // Futures add the expiry as yyMMdd and the settlement currency in parentheses.
                    swi.SymbolSW = $"{swi.BaseCurrency}{swi.QuoteCurrency}-{swi.ExpiryDateTime:yyMMdd}({swi.SettlementCurrency})";
                }
                break;
            case InstrumentKind.Perp:
                ValidateSettlementCurrency(swi);

                // Perpetuals carry the settlement currency in parentheses only when the
                // EngineStatics flag checked here is set or the instrument is quanto. Otherwise
                // they end in "-Perp".
                if (EngineStatics.Avalonia || swi.IsQuanto())
                {
                    swi.SymbolSW = $"{swi.BaseCurrency}{swi.QuoteCurrency}-Perp({swi.SettlementCurrency})";
                }
                else
                {
                    swi.SymbolSW = $"{swi.BaseCurrency}{swi.QuoteCurrency}-Perp";
                }
                break;
            case InstrumentKind.Option:
                {
                    ValidateExpiryDateTime(swi);

                    // Options combine the expiry as yyMMdd, the strike price and the option kind,
                    // in that order.
                    swi.SymbolSW = $"{swi.BaseCurrency}{swi.QuoteCurrency}-{swi.ExpiryDateTime:yyMMdd}-{swi.StrikePrice}-{swi.OptionKind}";
                }
                break;
            case InstrumentKind.None:
            default:
                throw new Exception("Could not set SymbolSW for an instrument on exchange " + swi.ExchangeName);
        }
        swi.SetSWInstrumentHash();
    }

    /// <summary>
    /// Shared with subclasses so that spot symbols built elsewhere follow the same base-plus-quote
    /// form.
    /// </summary>
    protected string CreateSpotSymbolSW(string baseCurrency, string quoteCurrency)
    {
        return baseCurrency + quoteCurrency;
    }

    private void ValidateExchangeName(SWInstrument swi)
    {
        if (swi.ExchangeName == ExchangeName.None)
        {
            throw new Exception($"The ExchangeName for an instrument needs to be set before SymbolSW can be set on Exchange {ExchangeName}");
        }
    }

    private void ValidateBaseCurrency(SWInstrument swi)
    {
        if (String.IsNullOrEmpty(swi.BaseCurrency))
        {
            throw new Exception($"The BaseCurrency for an instrument needs to be set before SymbolSW can be set on Exchange {ExchangeName}");
        }
    }

    private void ValidateQuoteCurrency(SWInstrument swi)
    {
        if (String.IsNullOrEmpty(swi.QuoteCurrency))
        {
            throw new Exception($"The QuoteCurrency for an instrument needs to be set before SymbolSW can be set on Exchange {ExchangeName}");
        }
    }

    private void ValidateExpiryDateTime(SWInstrument swi)
    {
        if (swi.ExpiryDateTime == null)
        {
            throw new Exception($"The ExpiryDateTime for this instrument needs to be set before SymbolSW can be set on Exchange {ExchangeName}");
        }
    }

    private void ValidateSettlementCurrency(SWInstrument swi)
    {
        if (String.IsNullOrEmpty(swi.SettlementCurrency))
        {
            throw new Exception($"The SettlementCurrency for this instrument needs to be set before SymbolSW can be set on Exchange {ExchangeName}");
        }
    }

    /// <summary>
    /// Picks the exchange-specific converter for this instance's ExchangeName. One listed exchange
    /// yields null, and an ExchangeName with no case throws NotImplementedException.
    /// </summary>
    protected ExchangeCurrencyConverter GetExchangeCurrencyConverter()
    {
        switch (ExchangeName)
        {
            case ExchangeName.AltCoinTrader:
                return new AltCoinTrader.AltCoinTraderCurrencyConverter(this, _exchangeServicePackage);
            case ExchangeName.Backtesting:
                return new BacktestingExchange.BacktestingCurrencyConverter(this, _exchangeServicePackage);
            case ExchangeName.Binance:
                return new Binance.BinanceCurrencyConverter(this, _exchangeServicePackage);
            case ExchangeName.Bitget:
                return new Bitget.BitgetCurrencyConverter(this, _exchangeServicePackage);
            case ExchangeName.BitMEX:
                return new BitMEX.BitmexCurrencyConverter(this, _exchangeServicePackage);
            case ExchangeName.Bybit:
                return new Bybit.BybitCurrencyConverter(this, _exchangeServicePackage);
            case ExchangeName.Coinbase:
                return new Coinbase.CoinbaseCurrencyConverter(this, _exchangeServicePackage);
            case ExchangeName.CoinGecko:
                return new CoinGecko.CoinGeckoCurrencyConverter(this, _exchangeServicePackage);
            case ExchangeName.CustomBalance:
                return new CustomBalance.CustomBalanceCurrencyConverter(this, _exchangeServicePackage);
            case ExchangeName.Deribit:
                return new Deribit.DeribitCurrencyConverter(this, _exchangeServicePackage);
            case ExchangeName.FTX:
                return null;
            case ExchangeName.GateIO:
                return new GateIO.GateIOCurrencyConverter(this, _exchangeServicePackage);
            case ExchangeName.HTX:
                return new HTX.HTXCurrencyConverter(this, _exchangeServicePackage);
            case ExchangeName.KrakenFutures:
                return new KrakenFutures.KrakenFuturesCurrencyConverter(this, _exchangeServicePackage);
            case ExchangeName.KrakenSpot:
                return new KrakenSpot.KrakenSpotCurrencyConverter(this, _exchangeServicePackage);
            case ExchangeName.OKX:
                return new OKX.OKXCurrencyConverter(this, _exchangeServicePackage);
            case ExchangeName.SimExchange:
                return new SimExchange.SimExchangeCurrencyConverter(this, _exchangeServicePackage);
            case ExchangeName.VALR:
                return new VALR.VALRCurrencyConverter(this, _exchangeServicePackage);
            case ExchangeName.UPbit:
                return new UPbit.UPbitCurrencyConverter(this, _exchangeServicePackage);
            case ExchangeName.Hyperliquid:
                return new HyperLiquid.HyperLiquidCurrencyConverter(this, _exchangeServicePackage);
            case ExchangeName.Lighter:
                return new Lighter.LighterCurrencyConverter(this, _exchangeServicePackage);
            default:
                throw new NotImplementedException("Please ask a developer to write code to instantiate an ExchangeCurrencyConverter for this instance of Bob: " + ExchangeName);
        }
    }

    /// <summary>
    /// Fills in only the identity fields. The candle values are set by the caller.
    /// </summary>
    protected MarketCandle CreateMarketCandle(SWInstrument swInstrument, Interval interval)
    {
        return new MarketCandle()
        {
            BobId = Id,
            ExchangeName = ExchangeName,
            ExchangeSite = ExchangeSite,
            SymbolExchange = swInstrument.SymbolExchange,
            SymbolSW = swInstrument.SymbolSW,
            Interval = interval
        };
    }

    /// <summary>
    /// DTO counterpart of CreateMarketCandle, with the same identity fields and the values left to
    /// the caller.
    /// </summary>
    protected MarketCandleDTO CreateMarketCandleDto(SWInstrument swInstrument, Interval interval)
    {
        return new MarketCandleDTO()
        {
            BobId = Id,
            ExchangeName = ExchangeName,
            ExchangeSite = ExchangeSite,
            SymbolExchange = swInstrument.SymbolExchange,
            SymbolSW = swInstrument.SymbolSW,
            Interval = interval
        };
    }

    /// <summary>
    /// Throws if the instrument has no funding interval or if InstrumentHelper.CalculateAPR returns
    /// null, so every DTO it returns has both the interval and the APR set.
    /// </summary>
    protected SWHistoricalFundingRateDTO CreateHistoricalFundingRateDTO(SWInstrument swInstrument, decimal fundingRate, DateTime timeStampUTC)
    {
        SWHistoricalFundingRateDTO fundingData = new SWHistoricalFundingRateDTO()
        {
            BobId = Id,
            ExchangeName = ExchangeName,
            ExchangeSite = ExchangeSite,
            SymbolExchange = swInstrument.SymbolExchange,
            SymbolSW = swInstrument.SymbolSW,
            FundingRate = fundingRate
        };

        if (swInstrument.FundingIntervalInMinutes == null)
            throw new NullReferenceException("FundingIntervalInMinutes is null. Cannot create funding history dto");
        fundingData.FundingIntervalInMinutes = (decimal)swInstrument.FundingIntervalInMinutes;

        var fundingAPR = InstrumentHelper.CalculateAPR(swInstrument, fundingRate);
        if (fundingAPR == null)
            throw new NullReferenceException("FundingAPR is null. Cannot create funding history dto");
        fundingData.FundingAPR = (decimal)fundingAPR;

        fundingData.TimestampUTC = timeStampUTC;

        return fundingData;
    }

    /// <summary>
    /// Keys are copied with ToList before removal, so the dictionaries are not changed while being
    /// enumerated. Each removed buffer is disposed through the buffer manager.
    /// </summary>
    private void DisposeOfSubscriberDictionary<T1, T2>(SWConcDictionary<string, SWConcDictionary<T1, SWBuffer<T2>>> subscribers)
    {
        foreach (var key in subscribers.Keys.ToList())
        {
            if (subscribers.TryRemove(key, out var ignored))
            {
                foreach (var toDispose in ignored.Keys.ToList())
                {
                    if (ignored.TryRemove(toDispose, out var buffer))
                    {
                        _exchangeServicePackage.BufferManager.DisposeOfBuffer(buffer);
                    }
                }
            }
        }
        subscribers.Clear();
    }

    /// <summary>
    /// Sets _disposed first, so concurrent notifications stop, then disposes the converter and the
    /// delta timers before their subscriber maps. Event handlers are detached before the provider
    /// is disposed. The status and feedback buffers are disposed last.
    /// </summary>
    public virtual void Dispose()
    {
        _disposed = true;

        ExchangeCurrencyConverter?.Dispose();
        // Timers are removed and disposed before the delta subscriber map is cleared, so a late
        // tick finds no timer to re-arm.
        foreach (var timerKey in _orderbookUpdateTimers.Keys.ToList())
        {
            if (_orderbookUpdateTimers.TryRemove(timerKey, out var timer))
                timer?.Dispose();
        }
        DisposeOfSubscriberDictionary(_fullOrderBookDeltasSubscribers);
        _orderBooksToCalculateDeltaBasedOn.Clear();
        foreach (var candleCallbacksAndBuffers in _swMarketCandleSubscribers.Values.ToList())
        {
            foreach (var candleBuffer in candleCallbacksAndBuffers.Values.ToList())
                _exchangeServicePackage.BufferManager.DisposeOfBuffer(candleBuffer);
        }
        _swMarketCandleSubscribers.Clear();
        _swMarketCandles.Clear();
        DisposeOfSubscriberDictionary(_fullOrderBookSubscribers);
        _fullOrderBooks.Clear();
        // Currency-converter subscribers hold no buffers, so clearing the map is enough.
        _currencyConverterSubscribers.Clear();
        _currencyConverterPrices.Clear();
        DisposeOfSubscriberDictionary(_swTradeMetadataSubscribers);
        _swTradeMetadata.Clear();
        DisposeOfSubscriberDictionary(_swTradeSubscribers);
        _swTrades.Clear();
        DisposeOfSubscriberDictionary(_swPriceSubscribers);
        _swPrices.Clear();
        DisposeOfSubscriberDictionary(_bboSubscribers);
        _bbos.Clear();
        _uniqueExchangeSymbol_SWInstruments.Clear();
        _swInstruments.Clear();
        _exchangeCurrency_to_SWCurrency.Clear();
        _swCurrencies.Clear();


        // Handlers are detached before the provider is disposed, so events raised during the
        // provider's teardown no longer reach this instance.
        if (MarketDataProvider != null)
        {
            MarketDataProvider.ExchangeInstrumentsUpdated -= _marketDataProvider_ExchangeInstrumentsUpdated;
            MarketDataProvider.ExchangeCurrenciesUpdated -= _marketDataProvider_ExchangeCurrenciesUpdated;
            MarketDataProvider.BosSocketStabilityReport -= OnBosSocketStabilityReport;
            MarketDataProvider.OnRestRequestFeedback -= MarketDataProvider_OnRestRequestFeedback;
            MarketDataProvider.Dispose();
        }

        _bobInfoUpdatedSubscribers.Clear();
        _onRestRequestFeedbackSubscribers.Clear();

        _bobStabilityTimer?.Dispose();
        _bobStabilityTimer = null;

        // These four buffers exist only after Init. Disposal here hands each one to the buffer
        // manager.
        _exchangeServicePackage.BufferManager.DisposeOfBuffer(_swCurrenciesUpdatedBuffer);
        _exchangeServicePackage.BufferManager.DisposeOfBuffer(_swInstrumentsUpdatedBuffer);
        _exchangeServicePackage.BufferManager.DisposeOfBuffer(_bobInfoUpdatedBuffer);
        _exchangeServicePackage.BufferManager.DisposeOfBuffer(_onRestRequestFeedbackBuffer);
    }
}
