/*
 * Adapts Bybit market data to the engine's shared model. It builds currency and instrument lists
 * from the spot and derivative symbol info held by BybitMarketDataProvider, then wires
 * subscriptions for tickers, trades, klines and full order books to handlers that turn each Bybit
 * message into engine objects. Every feed follows the same path: a Subscribe...Internal override
 * picks the spot, linear or inverse provider call by ExchangeInstrumentKind. The provider calls
 * back an On... handler, which resolves the SWInstrument from exchange symbol and kind, updates a
 * cached object keyed by SymbolSW in the inherited dictionaries, and notifies that symbol's
 * subscribers. Handlers depend on UpdateSWInstruments having run, and candle handling depends on
 * PopulateCandleIntervalMappings. REST methods for history, funding, forced BBOs and converter
 * prices reuse the same parsing paths.
 */
using System.Diagnostics.CodeAnalysis;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.EngineModels.Public;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Bybit;

/// <summary>
/// Per-instrument state lives in inherited dictionaries (_swPrices, _bbos, _swTradeMetadata,
/// _swTrades, _swMarketCandles, _fullOrderBooks, _currencyConverterPrices) and their subscriber
/// counterparts, all keyed by SymbolSW; the handlers here create entries on first use and update
/// them in place afterwards.
/// </summary>
public class BybitBob : Bob
{
    /// <summary>
    /// Casts the inherited MarketDataProvider on every access, so this class only works when
    /// constructed with a BybitMarketDataProvider; any other provider type makes each use of this
    /// property throw InvalidCastException.
    /// </summary>
    private BybitMarketDataProvider BybitMarketDataProvider => (BybitMarketDataProvider)MarketDataProvider;

    /// <summary>
    /// Filled by PopulateCandleIntervalMappings and read when decoding socket klines, e.g. Bybit
    /// code "60" maps to Interval.OneHour; while it is empty every kline is dropped with a warning.
    /// </summary>
    private Dictionary<string, Interval> _exchangeIntervalToSWIntervalMapping = new();
    /// <summary>
    /// Reverse of the map above, derived from it, e.g. Interval.OneHour maps to "60"; its keys are
    /// the only intervals offered to callers, and history requests for any other interval throw.
    /// </summary>
    private Dictionary<Interval, string> _swIntervalToExchangeIntervalMapping = new();

    /// <summary>
    /// Product ids matched against each server status entry's Product list in
    /// QueryBobStabilityAndUpdateBobInfo; an ongoing issue that lists only other products does not
    /// mark data unstable.
    /// </summary>
    private IReadOnlyList<int> _productsWeCareAbout = new[] { 1, 2 };

    public BybitBob(int id, MarketDataProviderBase marketDataProvider, ExchangeServicePackage exchangeServicePackage)
        : base(id, marketDataProvider, exchangeServicePackage)
    {
        // Registered in the constructor so the inherited MultiplierSuffixesForDisplay table
        // already holds the "1000" entry, with factor 1000, before any instrument update calls
        // SetDisplayCurrenciesAndMultiplier.
        MultiplierSuffixesForDisplay.Add("1000", 1000);
    }

    /// <summary>
    /// Rebuilds the full currency set from scratch on each call, from spot symbols first and
    /// derivative symbols second, and passes the whole set to UpdateSWCurrenciesToOnlyAndNotify in
    /// a single call at the end.
    /// </summary>
    protected override async Task UpdateSWCurrencies()
    {
        // Keyed by the upper-cased coin, so "btc" and "BTC" coming from different symbols collapse
        // into one entry; TryAdd keeps the first SWCurrency seen and later duplicates are dropped
        // without any message.
        SWConcDictionary<string, SWCurrency> currencies = new();

        foreach (Bybit_Spot_SymbolInfo symbolInfo in BybitMarketDataProvider.SpotSymbols.Values)
        {
            // Spot coins count only when the symbol's status equals "trading" in any letter case;
            // a null Status compares as null and the symbol is skipped.
            if (symbolInfo.Status?.ToLower() == "trading")
            {
                SWCurrency baseCurrency = new SWCurrency();
                baseCurrency.BobId = Id;
                baseCurrency.CurrencyExchange = symbolInfo.BaseCoin;
                // CurrencyExchange keeps Bybit's spelling while CurrencySW holds the upper-cased
                // form used as the key, e.g. a coin sent as "usdt" keeps "usdt" in
                // CurrencyExchange and becomes "USDT" in CurrencySW.
                baseCurrency.CurrencySW = baseCurrency.CurrencyExchange.ToUpper();
                currencies.TryAdd(baseCurrency.CurrencySW, baseCurrency);

                SWCurrency quoteCurrency = new SWCurrency();
                quoteCurrency.BobId = Id;
                quoteCurrency.CurrencyExchange = symbolInfo.QuoteCoin;
                quoteCurrency.CurrencySW = quoteCurrency.CurrencyExchange.ToUpper();
                currencies.TryAdd(quoteCurrency.CurrencySW, quoteCurrency);
            }
        }

        // Derivative coins are added regardless of status, so a coin that appears only on a
        // non-trading derivative is still listed; coins already added from spot symbols win on
        // duplicate keys because TryAdd keeps the first entry.
        foreach (Bybit_Derivative_SymbolInfo symbolInfo in BybitMarketDataProvider.DerivativeSymbols.Values)
        {
            SWCurrency baseCurrency = new SWCurrency();
            baseCurrency.BobId = Id;
            baseCurrency.CurrencyExchange = symbolInfo.BaseCoin;
            baseCurrency.CurrencySW = baseCurrency.CurrencyExchange.ToUpper();
            currencies.TryAdd(baseCurrency.CurrencySW, baseCurrency);

            SWCurrency quoteCurrency = new SWCurrency();
            quoteCurrency.BobId = Id;
            quoteCurrency.CurrencyExchange = symbolInfo.QuoteCoin;
            quoteCurrency.CurrencySW = quoteCurrency.CurrencyExchange.ToUpper();
            currencies.TryAdd(quoteCurrency.CurrencySW, quoteCurrency);
        }

        await UpdateSWCurrenciesToOnlyAndNotify(currencies);
    }

    /// <summary>
    /// Rebuilds the instrument set in three steps: spot symbols, then derivative symbols with any
    /// converter placeholders they need, then one UpdateSWInstrumentsToOnlyAndNotify call. Spot
    /// must be processed first because the derivative pass checks newSWInstruments for a matching
    /// spot pair before creating a converter. A failure on one symbol is caught and logged, and the
    /// loop moves on to the next symbol.
    /// </summary>
    protected override async Task UpdateSWInstruments()
    {
        // Cleared at the end of each successful try and set in the catch otherwise; it is checked
        // after each try so the logging awaits run outside the catch block.
        Exception? exception;

        SWConcDictionary<string, SWInstrument> newSWInstruments = new();
        foreach (Bybit_Spot_SymbolInfo ei in BybitMarketDataProvider.SpotSymbols.Values)
        {
            try
            {
                // Each spot symbol gets a fresh SWInstrument; nothing from a previous update run
                // is reused.
                SWInstrument swi = new SWInstrument();
                swi.BobId = Id;
                swi.ExchangeName = ExchangeName.Bybit;
                // The TradingView exchange label is the upper-cased ExchangeName enum name.
                swi.ExchangeTradingView = swi.ExchangeName.ToString().ToUpper();
                swi.ExchangeSite = BybitMarketDataProvider.ExchangeSite;
                swi.SymbolExchange = ei.Symbol;
                // Spot reuses the raw Bybit symbol for TradingView, whereas derivatives build
                // their TradingView symbol from coins and expiry in
                // PopulateBybitDerivativeSWInstrument.
                swi.SymbolTradingView = ei.Symbol;
                swi.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
                swi.InstrumentKind = InstrumentKind.Spot;
                swi.BaseCurrency = ei.BaseCoin;
                swi.QuoteCurrency = ei.QuoteCoin;

                // A null status becomes an empty string, which is neither "trading" nor
                // "prelaunch", so such a symbol is still created but marked untradeable rather
                // than skipped.
                string status = ei.Status?.ToLower() ?? "";
                swi.SWInstrumentTradeable = status == "trading" || status == "prelaunch";

                // SymbolSW is assigned only after ExchangeInstrumentKind, InstrumentKind, base and
                // quote are set; it becomes the key under which the instrument is stored in
                // newSWInstruments below.
                SetSymbolSW(swi);

                // Spot quantities default to base-currency units.
                swi.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;

                // LotSizeFilter may be null; every read from it goes through ?. so a missing
                // filter leaves the minimum quantity null instead of throwing.
                swi.MinQuantity = ei.LotSizeFilter?.MinOrderQty;
                // Maximum quantities are passed through NumberUtils.RoundValueDownToStepSize with
                // BasePrecision as the step. If that call throws, Live sites skip the whole symbol
                // after a warning, while other sites fall back to the unrounded API maximums.
                try
                {
                    swi.MaxQuantityLimit =
                        NumberUtils.RoundValueDownToStepSize(ei.LotSizeFilter?.MaxLimitOrderQtyApi, ei.LotSizeFilter?.BasePrecision);
                    swi.MaxQuantityMarket =
                        NumberUtils.RoundValueDownToStepSize(ei.LotSizeFilter?.MaxMarketOrderQtyApi, ei.LotSizeFilter?.BasePrecision);
                }
                catch
                {
                    if (ExchangeSite == ExchangeSite.Live)
                    {
                        await Logger.LogWarningMessageOnce(
                            $"Could not create SWInstrument for exchange symbol {ei.Symbol} on exchange {ExchangeName} due to exception in NumberUtils.RoundValueDownToStepSize");
                        // continue leaves the loop body from inside the catch, so this instrument
                        // is never added and the exception check after the try is not reached for
                        // this symbol.
                        continue;
                    }

                    swi.MaxQuantityLimit = ei.LotSizeFilter?.MaxLimitOrderQtyApi;
                    swi.MaxQuantityMarket = ei.LotSizeFilter?.MaxMarketOrderQtyApi;
                }

                // BasePrecision doubles as the quantity step, the same value used for rounding the
                // maximums above.
                swi.QuantityStepSize = ei.LotSizeFilter?.BasePrecision;
                // Unlike LotSizeFilter, PriceFilter is read without ?., so a symbol lacking it
                // throws here and is reported by the outer catch as an instrument that could not
                // be created.
                swi.PriceStepSize = ei.PriceFilter.TickSize;
                // AskPriceLimitMultiplierDown takes whichever floor is higher: the X ratio scaled
                // by EngineStatics.CustomAdjustmentForUnknownPremiumOrReferencePrice, or the plain
                // Y ratio. Example with X 0.05, Y 0.15 and an adjustment of 2: max(1 - 0.1, 1 -
                // 0.15) = 0.9. Without RiskParameters both terms are 1, so the multiplier is 1.
                decimal referencePriceMultiplerForInitialPriceLimitRatioX =
                    (1 - (ei.RiskParameters?.PriceLimitRatioX ?? 0) *
                        EngineStatics.CustomAdjustmentForUnknownPremiumOrReferencePrice);
                swi.AskPriceLimitMultiplierDown = Math.Max(referencePriceMultiplerForInitialPriceLimitRatioX,
                    (1 - (ei.RiskParameters?.PriceLimitRatioY ?? 0)));
                // BidPriceLimitMultiplierUp mirrors this and takes the lower ceiling: with the
                // same numbers, min(1 + 0.1, 1 + 0.15) = 1.1. Without RiskParameters it is again
                // 1.
                decimal referencePriceMultiplerForInitialPriceLimitRatioXUp =
                    (1 + (ei.RiskParameters?.PriceLimitRatioX ?? 0) *
                        EngineStatics.CustomAdjustmentForUnknownPremiumOrReferencePrice);
                swi.BidPriceLimitMultiplierUp = Math.Min(referencePriceMultiplerForInitialPriceLimitRatioXUp,
                    (1 + (ei.RiskParameters?.PriceLimitRatioY ?? 0)));
                // Minimum and maximum values are both expressed in the quote currency; for spot
                // only a market-order maximum value is set.
                swi.MinValue = ei.LotSizeFilter?.MinOrderAmt;
                swi.MinValueCurrency = swi.QuoteCurrency;
                swi.MaxValueCurrency = swi.QuoteCurrency;
                swi.MaxValueMarket = ei.LotSizeFilter?.MaxOrderAmt;

                // Spot supports GTC, IOC and FOK, market orders and post-only, but not native
                // amend; the derivative pass below enables amend.
                swi.SupportedTimeInForce.Add(TimeInForce.GTC);
                swi.SupportedTimeInForce.Add(TimeInForce.IOC);
                swi.SupportedTimeInForce.Add(TimeInForce.FOK);

                swi.MarketOrdersSupported = true;
                swi.CanDoNativeAmendOrder = false;

                swi.PostOnlySupported = true;

                // These flags are fixed for every spot instrument rather than read from Bybit
                // symbol info.
                swi.NotifyBBOFromOrderBook = true;
                swi.ExecutedQuantityMayDifferFromSubmittedQuantityBuy = true;

                // Display currencies are derived from the instrument's own base and quote, after
                // every other field above is set.
                SetDisplayCurrenciesAndMultiplier(swi, swi.BaseCurrency, swi.QuoteCurrency);

                // On a duplicate SymbolSW the first instrument stays and this one is discarded
                // after a warning; exception is still cleared, so the generic failure message is
                // not logged as well.
                if (!newSWInstruments.TryAdd(swi.SymbolSW, swi))
                {
                    await Logger.LogWarningMessageOnce(
                        $"There is a duplicate symbolSW {swi.SymbolSW} in BybitBob for a spot instrument. You might want to look at how to ensure uniqueness for symbolSW.");
                }

                exception = null;
            }
            catch (Exception ex)
            {
                exception = ex;
            }

            if (exception is not null)
            {
                // The exception text is logged at debug level, followed by a warning that names
                // the symbol but not the error.
                await Logger.LogDebugMessageOnce(exception.Message);
                await Logger.LogWarningMessageOnce(
                    $"Could not create SWInstrument for {ei.Symbol} on {ExchangeName}. Any data associated with this instrument will be unavailable.");
            }
        }

        // Derivatives are filled by PopulateBybitDerivativeSWInstrument, which returns false for
        // unknown contract types and for futures without an expiry; those symbols are skipped by
        // continue without reaching the exception check.
        foreach (Bybit_Derivative_SymbolInfo ei in BybitMarketDataProvider.DerivativeSymbols.Values)
        {
            try
            {
                SWInstrument swi = new SWInstrument();
                bool success = await PopulateBybitDerivativeSWInstrument(swi, ei);

                if (!success)
                {
                    continue;
                }

                // Derivatives support all three time-in-force values, both for normal and for
                // reduce-only orders, plus post-only and reduce-only market orders.
                swi.SupportedTimeInForce.Add(TimeInForce.GTC);
                swi.SupportedTimeInForce.Add(TimeInForce.IOC);
                swi.SupportedTimeInForce.Add(TimeInForce.FOK);

                swi.PostOnlySupported = true;
                // Native amend is enabled for derivatives, unlike spot.
                swi.CanDoNativeAmendOrder = true;

                swi.CanCancelAdvancedOrder = false;

                swi.ReduceOnlyMarketSupported = true;
                swi.ReduceOnlyTIFSupported.Add(TimeInForce.GTC);
                swi.ReduceOnlyTIFSupported.Add(TimeInForce.IOC);
                swi.ReduceOnlyTIFSupported.Add(TimeInForce.FOK);

                swi.FundingIntervalInMinutes = ei.FundingInterval;

                // A fixed margin adjustment step is applied to every derivative rather than read
                // from Bybit symbol info.
                swi.MarginAdjustmentIncrementSize = 0.0001M;

                // When no spot-kind instrument already has this derivative's base and quote, a
                // non-tradeable converter placeholder is added so currency conversion can still
                // price the pair. The check sees every real spot instrument and also converters
                // created for earlier derivatives, so a second derivative on the same pair reuses
                // the first one's converter. Base and quote are compared with ==, so the
                // comparison is case-sensitive, while the converter stores them upper-cased.
                if (swi.ExchangeInstrumentKind == ExchangeInstrumentKind.LinearDerivative &&
                    !newSWInstruments.Values.Any(x => x.InstrumentKind == InstrumentKind.Spot &&
                                                      x.BaseCurrency == swi.BaseCurrency &&
                                                      x.QuoteCurrency == swi.QuoteCurrency))
                {
                    SWInstrument underlyingCurrencyConverterInstrument =
                        CreateSpecialinstrumentForDerivativeWithoutUnderlyingSpotCurrency(swi);

                    if (!newSWInstruments.TryAdd(underlyingCurrencyConverterInstrument.SymbolSW,
                            underlyingCurrencyConverterInstrument))
                    {
                        await Logger.LogWarningMessageOnce(
                            $"There is a duplicate symbolSW {underlyingCurrencyConverterInstrument.SymbolSW} in BybitBob for a specal currency converter instrument. You might want to look at how to ensure uniqueness for symbolSW.");
                    }
                }

                // Same rule for inverse derivatives; this block differs from the linear one only
                // in the kind it tests.
                if (swi.ExchangeInstrumentKind == ExchangeInstrumentKind.InverseDerivative &&
                    !newSWInstruments.Values.Any(x => x.InstrumentKind == InstrumentKind.Spot &&
                                                      x.BaseCurrency == swi.BaseCurrency &&
                                                      x.QuoteCurrency == swi.QuoteCurrency))
                {
                    SWInstrument underlyingCurrencyConverterInstrument =
                        CreateSpecialinstrumentForDerivativeWithoutUnderlyingSpotCurrency(swi);

                    if (!newSWInstruments.TryAdd(underlyingCurrencyConverterInstrument.SymbolSW,
                            underlyingCurrencyConverterInstrument))
                    {
                        await Logger.LogWarningMessageOnce(
                            $"There is a duplicate symbolSW {underlyingCurrencyConverterInstrument.SymbolSW} in BybitBob for a specal currency converter instrument. You might want to look at how to ensure uniqueness for symbolSW.");
                    }
                }

                // Runs after any converter has been added, so the dictionary it receives already
                // holds this derivative's converter, though not yet the derivative itself.
                await SetDerivativeDisplayBaseCurrency(newSWInstruments, swi, false);

                // A duplicate SymbolSW keeps the earlier instrument, which may be a converter
                // created above, and discards this derivative with a warning.
                if (!newSWInstruments.TryAdd(swi.SymbolSW, swi))
                {
                    await Logger.LogWarningMessageOnce(
                        $"There is a duplicate symbolSW {swi.SymbolSW} in BybitBob for a derivative instrument. You might want to look at how to ensure uniqueness for symbolSW.");
                }

                exception = null;
            }
            catch (Exception ex)
            {
                exception = ex;
            }

            if (exception is not null)
            {
                await Logger.LogDebugMessageOnce(exception.Message);
                await Logger.LogWarningMessageOnce(
                    $"Could not create SWInstrument for {ei.Symbol} on {ExchangeName}. Any data associated with this instrument will be unavailable.");
            }
        }

        // Publishes spot instruments, converter placeholders and derivatives together in one call.
        await UpdateSWInstrumentsToOnlyAndNotify(newSWInstruments);
    }

    /// <summary>
    /// Picks the feed that keeps a CurrencyConverterPrice current for a spot-kind instrument.
    /// Tradeable spot pairs use the spot ticker's last price. Non-tradeable pairs are served only
    /// when flagged DerivativeUnderlyingForCurrencyConversion, through the linear ticker if a
    /// linear derivative exists under the same exchange symbol, otherwise through the inverse one.
    /// If neither exists, nothing is subscribed.
    /// </summary>
    protected override async Task SubscribeToCurrencyConverterPriceInternal(SWSubscribeType subscribeType,
        SWInstrument swInstrument)
    {
        // Derivative instruments never act as converters here, so the call is a no-op for them.
        if (swInstrument.InstrumentKind != InstrumentKind.Spot)
        {
            return;
        }

        if (swInstrument.SWInstrumentTradeable)
        {
            await BybitMarketDataProvider.SubscribeToSpotTicker(subscribeType, swInstrument.SymbolExchange,
                OnSpotTickerForCurrencyConversion);
        }
        else
        {
            // A non-tradeable spot that was not created as a derivative's converter has no price
            // source and is left unsubscribed.
            if (!swInstrument.DerivativeUnderlyingForCurrencyConversion)
            {
                return;
            }

            SWInstrument? linearPerp;

            // The derivative is found by pairing this instrument's SymbolExchange with the
            // derivative kind, so a converter's SymbolExchange must match a real derivative's
            // exchange symbol for this branch to subscribe; the out values are used only as
            // found-or-not.
            if (GetSWInstrumentFromUniqueExchangeSymbolInternal(
                    new UniqueExchangeSymbol(swInstrument.SymbolExchange, ExchangeInstrumentKind.LinearDerivative),
                    out linearPerp))
            {
                // Subscribes under the converter's own exchange symbol;
                // OnLinearTickerForCurrencyConversion resolves incoming tickers as Spot kind,
                // which finds this converter rather than the derivative.
                await BybitMarketDataProvider.SubscribeToLinearTicker(subscribeType, swInstrument.SymbolExchange,
                    OnLinearTickerForCurrencyConversion);
            }
            else
            {
                SWInstrument? inversePerp;

                // The inverse lookup runs only when no linear derivative matched, so linear wins
                // when both exist.
                if (GetSWInstrumentFromUniqueExchangeSymbolInternal(
                        new UniqueExchangeSymbol(swInstrument.SymbolExchange,
                            ExchangeInstrumentKind.InverseDerivative), out inversePerp))
                {
                    await BybitMarketDataProvider.SubscribeToInverseTicker(subscribeType, swInstrument.SymbolExchange,
                        OnInverseTickerForCurrencyConversion);
                }
            }
        }
    }

    /// <summary>
    /// Routes by ExchangeInstrumentKind to the matching ticker stream; an unknown kind is logged as
    /// an error and nothing is subscribed, whereas candles and order books throw instead.
    /// </summary>
    protected override async Task SubscribeToPricesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        switch (swInstrument.ExchangeInstrumentKind)
        {
            case ExchangeInstrumentKind.Spot:
                await BybitMarketDataProvider.SubscribeToSpotTicker(subscribeType, swInstrument.SymbolExchange,
                    OnSpotTickerForSWPrices);

                break;
            case ExchangeInstrumentKind.LinearDerivative:
                await BybitMarketDataProvider.SubscribeToLinearTicker(subscribeType, swInstrument.SymbolExchange,
                    OnLinearTickerForSWPrices);

                break;
            case ExchangeInstrumentKind.InverseDerivative:
                await BybitMarketDataProvider.SubscribeToInverseTicker(subscribeType, swInstrument.SymbolExchange,
                    OnInverseTickerForSWPrices);

                break;
            default:
                await Logger.Error(
                    $"Unsupported exchange instrument kind when subscribing to Prices in Bybit Bob: {swInstrument.ExchangeInstrumentKind}",
                    "SubscribeToPricesInternal");

                break;
        }
    }

    /// <summary>
    /// BBOs are taken from the ticker stream's Bid1 and Ask1 fields, not from an order book;
    /// routing is the same as for prices, with BBO handlers.
    /// </summary>
    protected override async Task SubscribeToBBOInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        switch (swInstrument.ExchangeInstrumentKind)
        {
            case ExchangeInstrumentKind.Spot:
                await BybitMarketDataProvider.SubscribeToSpotTicker(subscribeType, swInstrument.SymbolExchange,
                    OnSpotTickerForSWBBOs);

                break;
            case ExchangeInstrumentKind.LinearDerivative:
                await BybitMarketDataProvider.SubscribeToLinearTicker(subscribeType, swInstrument.SymbolExchange,
                    OnLinearTickerForSWBBOs);

                break;
            case ExchangeInstrumentKind.InverseDerivative:
                await BybitMarketDataProvider.SubscribeToInverseTicker(subscribeType, swInstrument.SymbolExchange,
                    OnInverseTickerForSWBBOs);

                break;
            default:
                await Logger.Error(
                    $"Unsupported exchange instrument kind when subscribing to BBO in Bybit Bob: {swInstrument.ExchangeInstrumentKind}",
                    "SubscribeToBBOInternal");

                break;
        }
    }

    /// <summary>
    /// Trade metadata (funding, 24h statistics, open interest) also comes from the ticker stream,
    /// so one symbol's ticker can feed prices, BBOs, metadata and conversion through different
    /// handlers.
    /// </summary>
    protected override async Task SubscribeToTradeMetadataInternal(SWSubscribeType subscribeType,
        SWInstrument swInstrument)
    {
        switch (swInstrument.ExchangeInstrumentKind)
        {
            case ExchangeInstrumentKind.Spot:
                await BybitMarketDataProvider.SubscribeToSpotTicker(subscribeType, swInstrument.SymbolExchange,
                    OnSpotTickerForSWTradeMeta);

                break;
            case ExchangeInstrumentKind.LinearDerivative:
                await BybitMarketDataProvider.SubscribeToLinearTicker(subscribeType, swInstrument.SymbolExchange,
                    OnLinearTickerForSWTradeMeta);

                break;
            case ExchangeInstrumentKind.InverseDerivative:
                await BybitMarketDataProvider.SubscribeToInverseTicker(subscribeType, swInstrument.SymbolExchange,
                    OnInverseTickerForSWTradeMeta);

                break;
            default:
                await Logger.Error(
                    $"Unsupported exchange instrument kind when subscribing to TradeMeta in Bybit Bob: {swInstrument.ExchangeInstrumentKind}",
                    "SubscribeToTradeMetadataInternal");

                break;
        }
    }

    /// <summary>
    /// Trades have their own spot, linear and inverse streams; unknown kinds are logged and
    /// skipped.
    /// </summary>
    protected override async Task SubscribeToTradesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        switch (swInstrument.ExchangeInstrumentKind)
        {
            case ExchangeInstrumentKind.Spot:
                await BybitMarketDataProvider.SubscribeToSpotTrades(subscribeType, swInstrument.SymbolExchange,
                    OnSpotTrades);

                break;
            case ExchangeInstrumentKind.LinearDerivative:
                await BybitMarketDataProvider.SubscribeToLinearTrades(subscribeType, swInstrument.SymbolExchange,
                    OnLinearTrades);

                break;
            case ExchangeInstrumentKind.InverseDerivative:
                await BybitMarketDataProvider.SubscribeToInverseTrades(subscribeType, swInstrument.SymbolExchange,
                    OnInverseTrades);

                break;
            default:
                await Logger.Error(
                    $"Unsupported exchange instrument kind when subscribing to Trades in Bybit Bob: {swInstrument.ExchangeInstrumentKind}",
                    "SubscribeToTradesInternal");

                break;
        }
    }

    /// <summary>
    /// Only exchangeCandleSubcription reaches the provider; swInstrument is used just to choose the
    /// stream, and unknown kinds throw NotImplementedException.
    /// </summary>
    protected override async Task SubscribeToMarketCandlesInternal(SWSubscribeType subscribeType,
        SWInstrument swInstrument, SWCandleSubscription sWCandleSubscription,
        ExchangeCandleSubscription exchangeCandleSubcription)
    {
        switch (swInstrument.ExchangeInstrumentKind)
        {
            case ExchangeInstrumentKind.Spot:
                await BybitMarketDataProvider.SubscribeToSpotKline(subscribeType, exchangeCandleSubcription,
                    OnSpotKline);

                break;
            case ExchangeInstrumentKind.LinearDerivative:
                await BybitMarketDataProvider.SubscribeToLinearKline(subscribeType, exchangeCandleSubcription,
                    OnLinearKline);

                break;
            case ExchangeInstrumentKind.InverseDerivative:
                await BybitMarketDataProvider.SubscribeToInverseKline(subscribeType, exchangeCandleSubcription,
                    OnInverseKline);

                break;
            default:
                throw new NotImplementedException(
                    "Unhandled ExchangeInstrumentKind in BybitBob when trying to subscribe to SWMarketCandles.");
        }
    }

    /// <summary>
    /// Full order books also need a local book object in _fullOrderBooks, which the shared helper
    /// below manages around the provider call; unknown kinds throw NotImplementedException.
    /// </summary>
    protected override async Task SubscribeToFullOrderBookInternal(SWSubscribeType subscribeType,
        SWInstrument swInstrument)
    {
        switch (swInstrument.ExchangeInstrumentKind)
        {
            case ExchangeInstrumentKind.Spot:
                await SubscribeToFullOrderBook(BybitMarketDataProvider.SubscribeToSpotFullOrderBook, subscribeType,
                    swInstrument, OnSpotFullOrderBook);
                break;
            case ExchangeInstrumentKind.LinearDerivative:
                await SubscribeToFullOrderBook(BybitMarketDataProvider.SubscribeToLinearFullOrderBook, subscribeType,
                    swInstrument, OnLinearFullOrderBook);
                break;
            case ExchangeInstrumentKind.InverseDerivative:
                await SubscribeToFullOrderBook(BybitMarketDataProvider.SubscribeToInverseFullOrderBook, subscribeType,
                    swInstrument, OnInverseFullOrderBook);
                break;
            default:
                throw new NotImplementedException(
                    "Unhandled ExchangeInstrumentKind in BybitBob when trying to subscribe to SWOrderBook.");
        }
    }

    /// <summary>
    /// On subscribe, the local book is created before the provider subscription, so the first
    /// snapshot finds it in HandleGeneralOrderBookMessage, and an existing book for the same
    /// SymbolSW is reused. On unsubscribe, the provider is unsubscribed first and the book removed
    /// afterwards, so messages arriving in between still find it, while any later ones are dropped
    /// by the missing-book check.
    /// </summary>
    private async Task SubscribeToFullOrderBook(
        Func<SWSubscribeType, string, Func<Bybit_OrderBook_Message, Task>, Task> mdpSubscriptionMethod,
        SWSubscribeType subscribeType, SWInstrument swInstrument,
        Func<Bybit_OrderBook_Message, Task> handlerMethod)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out var orderBook))
            {
                // The book is built with RefreshFullOrderBook as a callback, which maps its
                // UniqueExchangeSymbol back to the right provider refresh call; the remaining
                // arguments are fixed here, including a size argument of 1000.
                orderBook = new FixedSizedDoublyLinkedListDictionaryOrderBook(Id, ExchangeName, ExchangeSite,
                    swInstrument.SymbolExchange, swInstrument.ExchangeInstrumentKind, swInstrument.SymbolSW, 1000,
                    swInstrument.DefaultQuantityCurrencyType, true, RefreshFullOrderBook, Logger, false);
                _fullOrderBooks.TryAdd(swInstrument.SymbolSW, orderBook);
            }

            await mdpSubscriptionMethod(subscribeType, swInstrument.SymbolExchange, handlerMethod);
        }
        else
        {
            await mdpSubscriptionMethod(subscribeType, swInstrument.SymbolExchange, handlerMethod);
            _fullOrderBooks.TryRemove(swInstrument.SymbolSW, out var orderBook);
        }
    }

    /// <summary>
    /// The three price wrappers differ only in the kind used to resolve the symbol; an unresolved
    /// symbol throws instead of being logged.
    /// </summary>
    public async Task OnSpotTickerForSWPrices(Bybit_Ticker ticker)
    {
        UniqueExchangeSymbol uniqueExchangeSymbol =
            new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.Spot);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
        {
            throw new Exception(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {ExchangeName}");
        }

        await OnTickerForSWPrices(ticker, swInstrument);
    }

    public async Task OnLinearTickerForSWPrices(Bybit_Ticker ticker)
    {
        UniqueExchangeSymbol uniqueExchangeSymbol =
            new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.LinearDerivative);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
        {
            throw new Exception(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {ExchangeName}");
        }

        await OnTickerForSWPrices(ticker, swInstrument);
    }

    public async Task OnInverseTickerForSWPrices(Bybit_Ticker ticker)
    {
        UniqueExchangeSymbol uniqueExchangeSymbol =
            new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.InverseDerivative);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
        {
            throw new Exception(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {ExchangeName}");
        }

        await OnTickerForSWPrices(ticker, swInstrument);
    }

    /// <summary>
    /// Works only when the symbol has price subscribers; otherwise the tick is ignored and no
    /// SWPrice is cached. Each price field is copied only when present, so a ticker without mark or
    /// index price leaves those fields at their earlier values.
    /// </summary>
    public async Task OnTickerForSWPrices(Bybit_Ticker ticker, SWInstrument swInstrument)
    {
        if (_swPriceSubscribers.TryGetValue(swInstrument.SymbolSW,
                out SWConcDictionary<Func<SWPriceDTO, Task>, MITEVEX.Utilities.Buffers.SWBuffer<SWPriceDTO>>? subscribers))
        {
            // The first tick for a subscribed symbol creates the cached SWPrice, and later ticks
            // update that same object.
            if (!_swPrices.TryGetValue(swInstrument.SymbolSW, out SWPrice? swPrice))
            {
                swPrice = new(ExchangeName, ExchangeSite, Id);
                swPrice.SymbolSW = swInstrument.SymbolSW;
                _swPrices.TryAdd(swPrice.SymbolSW, swPrice);
            }

            if (ticker.LastPrice.HasValue)
            {
                swPrice.LastPrice = ticker.LastPrice.Value;
            }

            if (ticker.MarkPrice.HasValue)
            {
                swPrice.MarkPrice = ticker.MarkPrice.Value;
            }

            if (ticker.IndexPrice.HasValue)
            {
                swPrice.IndexPrice = ticker.IndexPrice.Value;
            }

            // Subscribers are notified only when IsDirty is set after the assignments; the flag is
            // cleared after notifying, so the next tick is judged only on its own changes.
            if (swPrice.IsDirty)
            {
                await NotifyChanged(subscribers, swPrice);
                swPrice.IsDirty = false;
            }
        }
    }

    /// <summary>
    /// BBO wrappers name the exchange through MarketDataProvider.Requestor in their error text but
    /// otherwise match the price wrappers.
    /// </summary>
    public async Task OnSpotTickerForSWBBOs(Bybit_Ticker ticker)
    {
        UniqueExchangeSymbol uniqueExchangeSymbol =
            new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.Spot);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
        {
            throw new Exception(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {MarketDataProvider.Requestor.Key.ExchangeName}");
        }

        await OnTickerForSWBBOs(ticker, swInstrument);
    }

    public async Task OnLinearTickerForSWBBOs(Bybit_Ticker ticker)
    {
        UniqueExchangeSymbol uniqueExchangeSymbol =
            new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.LinearDerivative);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
        {
            throw new Exception(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {MarketDataProvider.Requestor.Key.ExchangeName}");
        }

        await OnTickerForSWBBOs(ticker, swInstrument);
    }

    public async Task OnInverseTickerForSWBBOs(Bybit_Ticker ticker)
    {
        UniqueExchangeSymbol uniqueExchangeSymbol =
            new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.InverseDerivative);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
        {
            throw new Exception(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {MarketDataProvider.Requestor.Key.ExchangeName}");
        }

        await OnTickerForSWBBOs(ticker, swInstrument);
    }

    /// <summary>
    /// Unlike prices, the BBO is cached and updated whether or not anyone subscribes, so it
    /// reflects the last tick received, including ones fetched by ForceBBOUpdateViaRest_Internal.
    /// Fields missing from the ticker keep their earlier values.
    /// </summary>
    public async Task OnTickerForSWBBOs(Bybit_Ticker ticker, SWInstrument swInstrument)
    {
        if (!_bbos.TryGetValue(swInstrument.SymbolSW, out BBO? bbo))
        {
            bbo = new(ExchangeName, ExchangeSite, Id);
            bbo.SymbolExchange = swInstrument.SymbolExchange;
            bbo.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
            bbo.SymbolSW = swInstrument.SymbolSW;
            // Sizes are tagged as quote-currency amounts for every instrument kind.
            bbo.SizeCurrencyType = CurrencyType.QuoteCurrency;
            _bbos.TryAdd(bbo.SymbolSW, bbo);
        }

        // The timestamp is local receipt time from SWDateTime.UTCNow, not a time taken from the
        // ticker.
        bbo.DateTimeUTC = SWDateTime.UTCNow;
        if (ticker.Bid1Price.HasValue)
        {
            bbo.Bid = ticker.Bid1Price!.Value;
        }

        if (ticker.Bid1Size.HasValue)
        {
            bbo.BidSize = ticker.Bid1Size!.Value;
        }

        if (ticker.Ask1Price.HasValue)
        {
            bbo.Offer = ticker.Ask1Price!.Value;
        }

        if (ticker.Ask1Size.HasValue)
        {
            bbo.OfferSize = ticker.Ask1Size!.Value;
        }

        // Subscribers get a fresh DTO on every tick, even when no field changed, because there is
        // no dirty check here.
        if (_bboSubscribers.TryGetValue(swInstrument.SymbolSW,
                out SWConcDictionary<Func<BBODTO, Task>, MITEVEX.Utilities.Buffers.SWBuffer<BBODTO>>? subscribers))
        {
            await NotifyChanged(subscribers, bbo.GetDTO());
        }
    }

    public async Task OnSpotTickerForSWTradeMeta(Bybit_Ticker ticker)
    {
        UniqueExchangeSymbol uniqueExchangeSymbol =
            new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.Spot);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
        {
            throw new Exception(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {MarketDataProvider.Requestor.Key.ExchangeName}");
        }

        await OnTickerForSWTradeMeta(ticker, swInstrument);
    }

    public async Task OnLinearTickerForSWTradeMeta(Bybit_Ticker ticker)
    {
        UniqueExchangeSymbol uniqueExchangeSymbol =
            new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.LinearDerivative);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
        {
            throw new Exception(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {MarketDataProvider.Requestor.Key.ExchangeName}");
        }

        await OnTickerForSWTradeMeta(ticker, swInstrument);
    }

    public async Task OnInverseTickerForSWTradeMeta(Bybit_Ticker ticker)
    {
        UniqueExchangeSymbol uniqueExchangeSymbol =
            new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.InverseDerivative);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
        {
            throw new Exception(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {MarketDataProvider.Requestor.Key.ExchangeName}");
        }

        await OnTickerForSWTradeMeta(ticker, swInstrument);
    }

    /// <summary>
    /// Fills the cached SWTradeMetadatum from the ticker and, as with BBOs, updates the cache
    /// whether or not anyone subscribes. Fields absent from the ticker keep their previous values,
    /// and the message goes through the currency-converting notify path instead of plain
    /// NotifyChanged.
    /// </summary>
    public async Task OnTickerForSWTradeMeta(Bybit_Ticker ticker, SWInstrument swInstrument)
    {
        if (!_swTradeMetadata.TryGetValue(swInstrument.SymbolSW, out SWTradeMetadatum? sWTradeMetadatum))
        {
            sWTradeMetadatum = new(ExchangeName, ExchangeSite, Id);
            sWTradeMetadatum.SymbolSW = swInstrument.SymbolSW;
            sWTradeMetadatum.SymbolExchange = swInstrument.SymbolExchange;
            _swTradeMetadata.TryAdd(sWTradeMetadatum.SymbolSW, sWTradeMetadatum);
        }

        if (ticker.FundingRate.HasValue)
        {
            sWTradeMetadatum.PredictedFundingRate = ticker.FundingRate.Value;
        }

        if (ticker.NextFundingTime.HasValue)
        {
            // NextFundingTime is converted from epoch milliseconds with
            // TimeUtils.DateTimeFromMilliseconds.
            sWTradeMetadatum.PredictedFundingTimeUTC = TimeUtils.DateTimeFromMilliseconds(ticker.NextFundingTime.Value);
        }

        if (ticker.HighPrice24h.HasValue)
        {
            sWTradeMetadatum.High24Hr = ticker.HighPrice24h.Value;
        }

        if (ticker.LowPrice24h.HasValue)
        {
            sWTradeMetadatum.Low24Hr = ticker.LowPrice24h.Value;
        }

        if (ticker.Price24hPcnt.HasValue)
        {
            // Price24hPcnt is stored as Change24Hr without any scaling.
            sWTradeMetadatum.Change24Hr = ticker.Price24hPcnt.Value;
        }

        if (ticker.SingleOpenInterest.HasValue)
        {
            // SingleOpenInterest and Volume24h are stored as amounts in the instrument's default
            // currency.
            sWTradeMetadatum.OpenInterestInDefaultCurrency = ticker.SingleOpenInterest.Value;
        }

        if (ticker.Volume24h.HasValue)
        {
            sWTradeMetadatum.Volume24HrInDefaultCurrency = ticker.Volume24h.Value;
        }

        // Predicted APR and EIR are recomputed on every tick after the funding fields have been
        // updated, so they use this tick's funding rate when one was present.
        sWTradeMetadatum.PopulatePredictedAPR(swInstrument);
        sWTradeMetadatum.PopulatePredictedEIR(swInstrument);

        if (_swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW,
                out SWConcDictionary<Func<SWTradeMetadatumDTO, Task>, MITEVEX.Utilities.Buffers.SWBuffer<SWTradeMetadatumDTO>>? subscribers))
        {
            await NotifyChangedForTradeMetadatumWithCurrencyConversions(subscribers,
                sWTradeMetadatum.GetDTO());
        }
    }

    /// <summary>
    /// Keeps the cached CurrencyConverterPrice of a spot pair current. Volume is updated on every
    /// tick, but subscribers are notified only when the last price actually changes; for example, a
    /// tick repeating 100.5 after 100.5 notifies nobody.
    /// </summary>
    public async Task OnSpotTickerForCurrencyConversion(Bybit_Ticker ticker)
    {
        UniqueExchangeSymbol uniqueExchangeSymbol =
            new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.Spot);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
        {
            throw new Exception(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {MarketDataProvider.Requestor.Key.ExchangeName}");
        }

        // Converter prices are created on demand, even if TryParseCurrencyConverterPrice has not
        // created one earlier for this symbol.
        if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW,
                out CurrencyConverterPrice? currencyConverterPrice))
        {
            currencyConverterPrice = new CurrencyConverterPrice();
            currencyConverterPrice.BobId = Id;
            currencyConverterPrice.SymbolSW = swInstrument.SymbolSW;
            currencyConverterPrice.BaseCurrency = swInstrument.BaseCurrency;
            currencyConverterPrice.QuoteCurrency = swInstrument.QuoteCurrency;
            _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, currencyConverterPrice);
        }

        if (ticker.Volume24h.HasValue)
        {
            currencyConverterPrice.BaseCurrency24HrVolume = ticker.Volume24h.Value;
        }

        if (ticker.LastPrice.HasValue)
        {
            if (currencyConverterPrice.LastPrice != ticker.LastPrice.Value)
            {
                currencyConverterPrice.LastPrice = ticker.LastPrice.Value;
                if (_currencyConverterSubscribers.TryGetValue(swInstrument.SymbolSW,
                        out var subscribers))
                {
                    await NotifyChangedWithoutBuffers(subscribers, currencyConverterPrice);
                }
            }
        }
    }

    /// <summary>
    /// Linear-ticker variant for converter placeholders: the symbol is resolved as Spot kind
    /// because the subscription was made for the spot-kind converter, and the ticker's index price
    /// becomes the converter's LastPrice, with the same change-only notification.
    /// </summary>
    private async Task OnLinearTickerForCurrencyConversion(Bybit_Ticker ticker)
    {
        UniqueExchangeSymbol uniqueExchangeSymbol =
            new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.Spot);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
        {
            throw new Exception(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {ExchangeName}");
        }

        if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW,
                out CurrencyConverterPrice? currencyConverterPrice))
        {
            currencyConverterPrice = new CurrencyConverterPrice();
            currencyConverterPrice.BobId = Id;
            currencyConverterPrice.SymbolSW = swInstrument.SymbolSW;
            currencyConverterPrice.BaseCurrency = swInstrument.BaseCurrency;
            currencyConverterPrice.QuoteCurrency = swInstrument.QuoteCurrency;
            _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, currencyConverterPrice);
        }

        if (ticker.Volume24h.HasValue)
        {
            currencyConverterPrice.BaseCurrency24HrVolume = ticker.Volume24h.Value;
        }

        if (ticker.IndexPrice.HasValue)
        {
            if (currencyConverterPrice.LastPrice != ticker.IndexPrice.Value)
            {
                currencyConverterPrice.LastPrice = ticker.IndexPrice.Value;
                if (_currencyConverterSubscribers.TryGetValue(swInstrument.SymbolSW,
                        out var subscribers))
                {
                    await NotifyChangedWithoutBuffers(subscribers, currencyConverterPrice);
                }
            }
        }
    }

    /// <summary>
    /// Inverse variant, identical to the linear one except that it is bound to the inverse
    /// subscription.
    /// </summary>
    private async Task OnInverseTickerForCurrencyConversion(Bybit_Ticker ticker)
    {
        UniqueExchangeSymbol uniqueExchangeSymbol =
            new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.Spot);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
        {
            throw new Exception(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {ExchangeName}");
        }

        if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW,
                out CurrencyConverterPrice? currencyConverterPrice))
        {
            currencyConverterPrice = new CurrencyConverterPrice();
            currencyConverterPrice.BobId = Id;
            currencyConverterPrice.SymbolSW = swInstrument.SymbolSW;
            currencyConverterPrice.BaseCurrency = swInstrument.BaseCurrency;
            currencyConverterPrice.QuoteCurrency = swInstrument.QuoteCurrency;
            _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, currencyConverterPrice);
        }

        if (ticker.Volume24h.HasValue)
        {
            currencyConverterPrice.BaseCurrency24HrVolume = ticker.Volume24h.Value;
        }

        if (ticker.IndexPrice.HasValue)
        {
            if (currencyConverterPrice.LastPrice != ticker.IndexPrice.Value)
            {
                currencyConverterPrice.LastPrice = ticker.IndexPrice.Value;
                if (_currencyConverterSubscribers.TryGetValue(swInstrument.SymbolSW,
                        out var subscribers))
                {
                    await NotifyChangedWithoutBuffers(subscribers, currencyConverterPrice);
                }
            }
        }
    }

    /// <summary>
    /// A whole batch is attributed to the instrument resolved from its first trade's symbol. An
    /// unknown symbol logs a warning and drops the batch, rather than throwing as the ticker
    /// handlers do; for an empty batch the symbol is null and the loop has nothing to process.
    /// </summary>
    public async Task OnSpotTrades(List<Bybit_Trade> trades)
    {
        UniqueExchangeSymbol uniqueExchangeSymbol = new UniqueExchangeSymbol(trades.FirstOrDefault()?.Symbol,
            ExchangeInstrumentKind.Spot);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol,
                out SWInstrument? swInstrument))
        {
            await Logger.LogWarningMessageOnce(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {ExchangeName}");
            return;
        }

        foreach (Bybit_Trade trade in trades)
        {
            await OnTrade(trade, swInstrument);
        }
    }

    public async Task OnLinearTrades(List<Bybit_Trade> trades)
    {
        UniqueExchangeSymbol uniqueExchangeSymbol = new UniqueExchangeSymbol(trades.FirstOrDefault()?.Symbol,
            ExchangeInstrumentKind.LinearDerivative);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol,
                out SWInstrument? swInstrument))
        {
            await Logger.LogWarningMessageOnce(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {ExchangeName}");
            return;
        }

        foreach (Bybit_Trade trade in trades)
        {
            await OnTrade(trade, swInstrument);
        }
    }

    public async Task OnInverseTrades(List<Bybit_Trade> trades)
    {
        UniqueExchangeSymbol uniqueExchangeSymbol = new UniqueExchangeSymbol(trades.FirstOrDefault()?.Symbol,
            ExchangeInstrumentKind.InverseDerivative);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol,
                out SWInstrument? swInstrument))
        {
            await Logger.LogWarningMessageOnce(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {ExchangeName}");
            return;
        }

        foreach (Bybit_Trade trade in trades)
        {
            await OnTrade(trade, swInstrument);
        }
    }

    /// <summary>
    /// Builds one SWTrade per Bybit trade. Side compares SideOfTaker case-insensitively, so any
    /// value other than "buy" is recorded as Sell.
    /// </summary>
    public async Task OnTrade(Bybit_Trade trade, SWInstrument swInstrument)
    {
        SWTrade swTrade = new SWTrade();
        swTrade.BobId = Id;
        swTrade.ExchangeName = ExchangeName;
        swTrade.SymbolSW = swInstrument.SymbolSW;
        swTrade.SymbolExchange = trade.Symbol;
        // Trade time is the exchange's timestamp in milliseconds, unlike BBOs, which use receipt
        // time.
        swTrade.DateTimeUTC = TimeUtils.DateTimeFromMilliseconds(trade.Timestamp);
        swTrade.BuySell = trade.SideOfTaker.ToLower() == "buy" ? BuySell.Buy : BuySell.Sell;
        swTrade.TradeID = trade.Id;

        if (trade.Price.HasValue)
        {
            swTrade.Price = trade.Price.Value;
        }

        if (trade.Volume.HasValue)
        {
            swTrade.Volume = trade.Volume.Value;
        }

        // Only the latest trade per SymbolSW is kept; each new trade replaces the previous one.
        _swTrades.AddOrUpdate(swTrade.SymbolSW, swTrade, (key, oldValue) => swTrade);

        // Trade subscribers are notified for every trade in the batch, one DTO each, in the
        // batch's order.
        if (_swTradeSubscribers.TryGetValue(swInstrument.SymbolSW,
                out SWConcDictionary<Func<SWTradeDTO, Task>, MITEVEX.Utilities.Buffers.SWBuffer<SWTradeDTO>>? subscribers))
        {
            await NotifyChanged(subscribers, swTrade.GetDTO());
        }
    }

    /// <summary>
    /// The three kline wrappers only fix the kind passed to HandleSharedKline.
    /// </summary>
    public async Task OnSpotKline(Bybit_Kline kline)
    {
        await HandleSharedKline(kline, ExchangeInstrumentKind.Spot);
    }

    public async Task OnLinearKline(Bybit_Kline kline)
    {
        await HandleSharedKline(kline, ExchangeInstrumentKind.LinearDerivative);
    }

    public async Task OnInverseKline(Bybit_Kline kline)
    {
        await HandleSharedKline(kline, ExchangeInstrumentKind.InverseDerivative);
    }

    /// <summary>
    /// Resolves the instrument and maps Bybit's interval code, e.g. "D" to Interval.OneDay; an
    /// unknown symbol or code logs a warning and drops the kline. Candles are cached per SymbolSW
    /// and interval, overwritten from each kline, and pushed only when IsDirty is set, with the
    /// flag cleared afterwards.
    /// </summary>
    private async Task HandleSharedKline(Bybit_Kline kline, ExchangeInstrumentKind exchangeInstrumentKind)
    {
        UniqueExchangeSymbol uniqueExchangeSymbol = new UniqueExchangeSymbol(kline.Symbol, exchangeInstrumentKind);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol,
                out SWInstrument? swInstrument))
        {
            await Logger.LogWarningMessageOnce(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {ExchangeName} when parsing candles.");
            return;
        }

        if (!_exchangeIntervalToSWIntervalMapping.TryGetValue(kline.Interval, out Interval swInterval))
        {
            await Logger.LogWarningMessageOnce(
                $"Could not retrieve MITEVEX interval from exchange interval {kline.Interval} on Exchange {ExchangeName} when parsing candles.");
            return;
        }

        SWCandleSubscription candleSubscription = new()
        {
            SymbolSW = swInstrument.SymbolSW, Interval = swInterval
        };

        if (!_swMarketCandles.TryGetValue(candleSubscription, out MarketCandle? candle))
        {
            candle = CreateMarketCandle(swInstrument, swInterval);
            _swMarketCandles.TryAdd(candleSubscription, candle);
        }

        UpdateMarketCandle(kline, candle);
        if (candle.IsDirty)
        {
            await NotifyCandle(candle);
            candle.IsDirty = false;
        }
    }

    /// <summary>
    /// Overwrites every field, so a kline with a new StartTime turns the same cached candle into
    /// the next period's candle; Final mirrors Bybit's Confirm flag.
    /// </summary>
    private void UpdateMarketCandle(Bybit_Kline kline, IMarketCandle marketCandle)
    {
        marketCandle.StartDateTimeUTC = TimeUtils.DateTimeFromMilliseconds(kline.StartTime);
        marketCandle.Open = kline.Open;
        marketCandle.High = kline.High;
        marketCandle.Low = kline.Low;
        marketCandle.Close = kline.Close;
        marketCandle.Volume = kline.Volume;
        marketCandle.Final = kline.Confirm;
    }

    /// <summary>
    /// Order book wrappers throw on unknown symbols and pass the shared _fullOrderBooks dictionary
    /// to the general handler.
    /// </summary>
    public async Task OnSpotFullOrderBook(Bybit_OrderBook_Message book)
    {
        UniqueExchangeSymbol uniqueExchangeSymbol =
            new UniqueExchangeSymbol(book.Symbol, ExchangeInstrumentKind.Spot);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
        {
            throw new Exception(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {ExchangeName}");
        }

        await HandleGeneralOrderBookMessage(book, swInstrument, _fullOrderBooks);
    }

    public async Task OnLinearFullOrderBook(Bybit_OrderBook_Message book)
    {
        UniqueExchangeSymbol uniqueExchangeSymbol =
            new UniqueExchangeSymbol(book.Symbol, ExchangeInstrumentKind.LinearDerivative);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
        {
            throw new Exception(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {ExchangeName}");
        }

        await HandleGeneralOrderBookMessage(book, swInstrument, _fullOrderBooks);
    }

    public async Task OnInverseFullOrderBook(Bybit_OrderBook_Message book)
    {
        UniqueExchangeSymbol uniqueExchangeSymbol =
            new UniqueExchangeSymbol(book.Symbol, ExchangeInstrumentKind.InverseDerivative);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
        {
            throw new Exception(
                $"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {ExchangeName}");
        }

        await HandleGeneralOrderBookMessage(book, swInstrument, _fullOrderBooks);
    }

    /// <summary>
    /// Applies one Bybit order book message to the local book, then publishes a snapshot to full
    /// order book subscribers. Each level arrives as a two-element array read as price at index 0
    /// and size at index 1. A "snapshot" rebuilds the book and stops if bootstrapping fails; a
    /// "delta" applies level changes; any other type changes nothing but still publishes.
    /// </summary>
    public async Task HandleGeneralOrderBookMessage(Bybit_OrderBook_Message orderbookMessage,
        SWInstrument swInstrument,
        SWConcDictionary<string, OrderBookBase> orderBookDictionary)
    {
        // No local book means the symbol is not subscribed, or was just unsubscribed, so the
        // message is ignored.
        if (!orderBookDictionary.TryGetValue(swInstrument.SymbolSW, out var orderBook))
        {
            return;
        }

        List<OrderBookEntry> bids = orderbookMessage.Bids
            .Select(e => new OrderBookEntry
            {
                Price = e[0],
                Size = e[1]
            })
            .ToList();

        List<OrderBookEntry> offers = orderbookMessage.Asks
            .Select(e => new OrderBookEntry
            {
                Price = e[0],
                Size = e[1]
            })
            .ToList();

        // The same message timestamp is applied to every level change below.
        DateTime timestamp = TimeUtils.DateTimeFromMilliseconds(orderbookMessage.Timestamp);

        if (orderbookMessage.Type.ToLower() == "snapshot")
        {
            bool orderbookBootstrapSucceeded =
                await orderBook.BootstrapOrderBookFromFullSnapShot(bids, offers, timestamp);

            if (!orderbookBootstrapSucceeded)
            {
                return;
            }
        }
        else if (orderbookMessage.Type.ToLower() == "delta")
        {
            // A size of 0 means the level is removed. All deletions run before any insert or
            // update, bids before offers; for example, bids [[100, 0], [99, 2]] delete 100 and
            // then upsert 99 with size 2.
            List<OrderBookEntry> bidDeletions = bids.Where(b => b.Size == 0).ToList();
            foreach (OrderBookEntry bidToDelete in bidDeletions)
            {
                await orderBook.DeleteBid(bidToDelete, timestamp);
            }

            List<OrderBookEntry> offerDeletions = offers.Where(b => b.Size == 0).ToList();
            foreach (OrderBookEntry offerToDelete in offerDeletions)
            {
                await orderBook.DeleteOffer(offerToDelete, timestamp);
            }

            List<OrderBookEntry> bidInsertsOrUpdates = bids.Where(b => b.Size != 0).ToList();
            foreach (OrderBookEntry bidToUpsert in bidInsertsOrUpdates)
            {
                await orderBook.InsertOrUpdateBid(bidToUpsert, timestamp);
            }

            List<OrderBookEntry> offerInsertsOrUpdates = offers.Where(b => b.Size != 0).ToList();
            foreach (OrderBookEntry offerToUpsert in offerInsertsOrUpdates)
            {
                await orderBook.InsertOrUpdateOffer(offerToUpsert, timestamp);
            }
        }

        await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, swInstrument,
            orderBook);
    }

    /// <summary>
    /// Marks public data unstable when any mainnet status entry is "ongoing" and lists a product in
    /// _productsWeCareAbout; entries with a null Product list are ignored. If the status call
    /// fails, only PublicRestDataIsStable is cleared and the socket flag keeps its last value.
    /// </summary>
    protected override async Task QueryBobStabilityAndUpdateBobInfo()
    {
        try
        {
            bool gotSomeIssues = (await BybitMarketDataProvider.GetServerStatusses()).Any(x =>
                x.Env == 1 // Mainnet
                && x.Product != null
                && x.Product.Any(p => _productsWeCareAbout.Contains(p))
                && x.State == "ongoing");

            _bobInfo.PublicRestDataIsStable = !gotSomeIssues;
            _bobInfo.PublicSocketDataIsStable = !gotSomeIssues;
        }
        catch (Exception)
        {
            _bobInfo.PublicRestDataIsStable = false;
        }
    }

    /// <summary>
    /// Fetches klines over REST. Each row is a list of strings read by position: start time in
    /// milliseconds, open, high, low, close, volume. Final is set to null, and results are sorted
    /// oldest first whatever order the provider returns.
    /// </summary>
    public override async Task<List<MarketCandleDTO>> GetMarketCandleHistory(string symbolSW, Interval interval,
        DateTime startDateTime, DateTime endDateTime)
    {
        if (!TryGetSWInstrumentInternal(symbolSW, out SWInstrument? swInstrument))
        {
            throw new Exception(
                $"Could not retrieve SWInstrument from symbolSW {symbolSW} on Exchange {ExchangeName}");
        }

        // Intervals outside the mapping throw NotImplementedException, which keeps this method
        // consistent with GetSupportedCandleIntervals.
        if (!_swIntervalToExchangeIntervalMapping.TryGetValue(interval, out string? exchangeInterval))
        {
            throw new NotImplementedException($"Bybit does not support the interval {interval}");
        }

        // The Bybit category ("spot", "linear" or "inverse") selects the REST endpoint family in
        // the provider call.
        string exchangeInstrumentCategory = GetBybitInstrumentCategory(swInstrument);

        List<MarketCandleDTO> candles = new List<MarketCandleDTO>();
        foreach (List<string> bybitkline in await BybitMarketDataProvider.GetKlines(
                     exchangeInstrumentCategory, swInstrument.SymbolExchange, exchangeInterval, startDateTime,
                     endDateTime))
        {
            long unixMillis = ConversionHelper.ParseInto<long>(bybitkline[0]);
            MarketCandleDTO mcd = CreateMarketCandleDto(swInstrument, interval);
            mcd.StartDateTimeUTC = TimeUtils.DateTimeFromMilliseconds(unixMillis);
            mcd.Open = ConversionHelper.ParseInto<decimal>(bybitkline[1]);
            mcd.High = ConversionHelper.ParseInto<decimal>(bybitkline[2]);
            mcd.Low = ConversionHelper.ParseInto<decimal>(bybitkline[3]);
            mcd.Close = ConversionHelper.ParseInto<decimal>(bybitkline[4]);
            mcd.Volume = ConversionHelper.ParseInto<decimal>(bybitkline[5]);
            mcd.Final = null;
            candles.Add(mcd);
        }

        return candles.OrderBy(x => x.StartDateTimeUTC).ToList();
    }

    /// <summary>
    /// Only perps are accepted, and only with a non-zero FundingIntervalInMinutes; anything else
    /// throws before any REST call. Results are sorted newest first, the opposite of candle
    /// history.
    /// </summary>
    public override async Task<List<SWHistoricalFundingRateDTO>> GetHistoricalFundingRates(string symbolSW,
        DateTime startDateTimeUtc, DateTime endDateTimeUtc)
    {
        if (!TryGetSWInstrumentInternal(symbolSW, out SWInstrument? swInstrument))
        {
            throw new Exception(
                $"Could not retrieve SWInstrument from symbolSW {symbolSW} on Exchange {ExchangeName}");
        }

        if (swInstrument.InstrumentKind != InstrumentKind.Perp)
        {
            throw new Exception(
                $"Cannot request funding history for a symbol of type {swInstrument.InstrumentKind}.");
        }

        if (!swInstrument.FundingIntervalInMinutes.HasValue || swInstrument.FundingIntervalInMinutes.Value == 0M)
        {
            throw new Exception(
                $"The {nameof(SWInstrument.FundingIntervalInMinutes)} for a perp is not set correctly for {swInstrument.SymbolSW} on {ExchangeName} bob. Devs investigate.");
        }

        string exchangeInstrumentCategory = GetBybitInstrumentCategory(swInstrument);

        List<Bybit_FundingRateHistory> historicalFundingRateModels =
            await BybitMarketDataProvider.GetFundingRateHistory(exchangeInstrumentCategory,
                swInstrument.SymbolExchange, startDateTimeUtc, endDateTimeUtc);

        List<SWHistoricalFundingRateDTO> fundingDtos = new List<SWHistoricalFundingRateDTO>();

        foreach (Bybit_FundingRateHistory modelItem in historicalFundingRateModels)
        {
            // Funding timestamps are epoch milliseconds; each rate becomes one DTO built by the
            // inherited CreateHistoricalFundingRateDTO.
            fundingDtos.Add(CreateHistoricalFundingRateDTO(swInstrument, modelItem.FundingRate,
                TimeUtils.DateTimeFromMilliseconds(modelItem.FundingRateTimestamp)));
        }

        return fundingDtos.OrderByDescending(x => x.TimestampUTC).ToList();
    }

    /// <summary>
    /// Fetches the ticker over REST and feeds it through the same wrappers as the socket stream, so
    /// the cached BBO and its subscribers update exactly as for a live tick; unknown kinds throw.
    /// </summary>
    protected override async Task ForceBBOUpdateViaRest_Internal(SWInstrument swInstrument)
    {
        switch (swInstrument.ExchangeInstrumentKind)
        {
            case ExchangeInstrumentKind.Spot:
                Bybit_Ticker spotTicker = await BybitMarketDataProvider.GetSpotTickerInfo(swInstrument.SymbolExchange);
                await OnSpotTickerForSWBBOs(spotTicker);
                break;
            case ExchangeInstrumentKind.LinearDerivative:
                Bybit_Ticker linearTicker =
                    await BybitMarketDataProvider.GetLinearTickerInfo(swInstrument.SymbolExchange);
                await OnLinearTickerForSWBBOs(linearTicker);
                break;
            case ExchangeInstrumentKind.InverseDerivative:
                Bybit_Ticker inverseTicker =
                    await BybitMarketDataProvider.GetInverseTickerInfo(swInstrument.SymbolExchange);
                await OnInverseTickerForSWBBOs(inverseTicker);
                break;
            default:
                throw new NotImplementedException(
                    "Unhandled ExchangeInstrumentKind in BybitBob when trying to force update BBO.");
        }
    }

    /// <summary>
    /// Pulls every spot ticker and turns those whose symbol resolves to a known spot instrument
    /// into DTOs; tickers for unknown symbols are skipped. Each parse also updates the cached
    /// converter prices, but without notifying subscribers.
    /// </summary>
    public override async Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping()
    {
        List<CurrencyConverterPriceDTO> ccps = new();
        foreach (Bybit_Ticker ticker in await BybitMarketDataProvider.GetSpotTickers())
        {
            if (TryParseCurrencyConverterPrice(ticker, out CurrencyConverterPrice? ccp))
            {
                ccps.Add(ccp.GetDTO());
            }
        }

        return ccps;
    }

    /// <summary>
    /// Returns null for unknown symbols and non-spot instruments. Tradeable spot uses the spot
    /// ticker's last price; converter placeholders use the index price from the linear ticker, or
    /// else from the inverse ticker. A non-tradeable spot without the converter flag, or a
    /// converter with no matching derivative, also ends with null.
    /// </summary>
    public override async Task<CurrencyConverterPriceDTO?> GetCurrencyConverterPrice(string symbolSW)
    {
        if (!TryGetSWInstrumentInternal(symbolSW, out SWInstrument? swInstrument))
        {
            await Logger.LogWarningMessageOnce(
                $"Could not look up swInstrument from {nameof(SWInstrument.SymbolSW)} {symbolSW} on Exchange {ExchangeName}. {nameof(CurrencyConverterPrice)}s might not be available for this instrument.");
            return null;
        }

        CurrencyConverterPriceDTO? ccp = null;

        if (swInstrument.InstrumentKind != InstrumentKind.Spot)
        {
            return ccp;
        }

        // Tradeable pairs are priced straight from their own spot ticker over REST.
        if (swInstrument.SWInstrumentTradeable)
        {
            Bybit_Ticker spotTicker = await BybitMarketDataProvider.GetSpotTickerInfo(swInstrument.SymbolExchange);
            if (!TryParseCurrencyConverterPrice(spotTicker, out CurrencyConverterPrice? spotCcp))
            {
                return null;
            }

            ccp = spotCcp.GetDTO();
        }
        else
        {
            if (!swInstrument.DerivativeUnderlyingForCurrencyConversion)
            {
                return ccp;
            }

            // Same linear-then-inverse lookup as SubscribeToCurrencyConverterPriceInternal, so
            // REST and socket pricing pick the same derivative.
            if (GetSWInstrumentFromUniqueExchangeSymbolInternal(
                    new UniqueExchangeSymbol(swInstrument.SymbolExchange, ExchangeInstrumentKind.LinearDerivative),
                    out var linearPerp))
            {
                Bybit_Ticker linearTicker =
                    await BybitMarketDataProvider.GetLinearTickerInfo(swInstrument.SymbolExchange);
                if (!TryParseCurrencyConverterPriceFromIndex(linearTicker, out ccp))
                {
                    return null;
                }
            }
            else if (GetSWInstrumentFromUniqueExchangeSymbolInternal(
                         new UniqueExchangeSymbol(swInstrument.SymbolExchange,
                             ExchangeInstrumentKind.InverseDerivative), out var inversePerp))
            {
                Bybit_Ticker inverseTicker =
                    await BybitMarketDataProvider.GetInverseTickerInfo(swInstrument.SymbolExchange);
                if (!TryParseCurrencyConverterPriceFromIndex(inverseTicker, out ccp))
                {
                    return null;
                }
            }
        }

        return ccp;
    }

    /// <summary>
    /// Resolves the ticker's symbol as a spot instrument and updates or creates its cached
    /// CurrencyConverterPrice. It returns true whenever the symbol resolves, even if the ticker had
    /// no last price, in which case the cached price keeps its earlier value, or none on a fresh
    /// entry.
    /// </summary>
    private bool TryParseCurrencyConverterPrice(Bybit_Ticker ticker,
        [NotNullWhen(true)] out CurrencyConverterPrice? ccp)
    {
        ccp = null;
        UniqueExchangeSymbol uniqueExchangeSymbol =
            new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.Spot);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument? swInstrument))
        {
            return false;
        }

        if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW,
                out ccp))
        {
            ccp = new CurrencyConverterPrice();
            ccp.BobId = Id;
            ccp.BaseCurrency = swInstrument.BaseCurrency;
            ccp.QuoteCurrency = swInstrument.QuoteCurrency;
            ccp.SymbolSW = swInstrument.SymbolSW;
            _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccp);
        }

        if (ticker.LastPrice.HasValue)
        {
            ccp.LastPrice = ticker.LastPrice.Value;
        }

        if (ticker.Volume24h.HasValue)
        {
            ccp.BaseCurrency24HrVolume = ticker.Volume24h.Value;
        }

        return true;
    }

    /// <summary>
    /// Same as above but takes the index price, for converter placeholders priced off a derivative,
    /// and returns a DTO; the cached object itself is updated in place.
    /// </summary>
    private bool TryParseCurrencyConverterPriceFromIndex(Bybit_Ticker ticker,
        out CurrencyConverterPriceDTO? ccpOut)
    {
        ccpOut = null;
        UniqueExchangeSymbol uniqueExchangeSymbol =
            new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.Spot);
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument? swInstrument))
        {
            return false;
        }

        if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW,
                out CurrencyConverterPrice? ccp))
        {
            ccp = new CurrencyConverterPrice();
            ccp.BobId = Id;
            ccp.BaseCurrency = swInstrument.BaseCurrency;
            ccp.QuoteCurrency = swInstrument.QuoteCurrency;
            ccp.SymbolSW = swInstrument.SymbolSW;
            _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccp);
        }

        if (ticker.IndexPrice.HasValue)
        {
            ccp.LastPrice = ticker.IndexPrice.Value;
        }

        if (ticker.Volume24h.HasValue)
        {
            ccp.BaseCurrency24HrVolume = ticker.Volume24h.Value;
        }

        ccpOut = ccp.GetDTO();

        return true;
    }

    /// <summary>
    /// Offers the keys of the reverse map for every instrument alike: 13 intervals once
    /// PopulateCandleIntervalMappings has run, none before.
    /// </summary>
    public override List<Interval> GetSupportedCandleIntervals(ISWInstrument instrument) => _swIntervalToExchangeIntervalMapping
        .Keys.ToList();

    /// <summary>
    /// A socket candle subscription is possible only for intervals present in the reverse map, e.g.
    /// Interval.OneWeek gives "W".
    /// </summary>
    internal override bool TryGetExchangeSpecificCandleIntervalForSocketSubscription(Interval interval,
        SWInstrument instrument, [NotNullWhen(true)] out string? exchangeSpecificInterval) =>
        _swIntervalToExchangeIntervalMapping.TryGetValue(interval, out exchangeSpecificInterval);

    /// <summary>
    /// Minute counts map directly, and D, W and M stand for day, week and month. The reverse map is
    /// derived from the forward one, so adding a pair to the forward map is enough to support it
    /// both ways.
    /// </summary>
    protected override void PopulateCandleIntervalMappings()
    {
        _exchangeIntervalToSWIntervalMapping["1"] = Interval.OneMinute;
        _exchangeIntervalToSWIntervalMapping["3"] = Interval.ThreeMinute;
        _exchangeIntervalToSWIntervalMapping["5"] = Interval.FiveMinute;
        _exchangeIntervalToSWIntervalMapping["15"] = Interval.FifteenMinute;
        _exchangeIntervalToSWIntervalMapping["30"] = Interval.ThirtyMinute;
        _exchangeIntervalToSWIntervalMapping["60"] = Interval.OneHour;
        _exchangeIntervalToSWIntervalMapping["120"] = Interval.TwoHours;
        _exchangeIntervalToSWIntervalMapping["240"] = Interval.FourHours;
        _exchangeIntervalToSWIntervalMapping["360"] = Interval.SixHours;
        _exchangeIntervalToSWIntervalMapping["720"] = Interval.TwelveHours;
        _exchangeIntervalToSWIntervalMapping["D"] = Interval.OneDay;
        _exchangeIntervalToSWIntervalMapping["W"] = Interval.OneWeek;
        _exchangeIntervalToSWIntervalMapping["M"] = Interval.OneMonth;

        foreach (var mappingItem in _exchangeIntervalToSWIntervalMapping)
        {
            // All 13 values are distinct, so every forward pair produces exactly one reverse
            // entry.
            _swIntervalToExchangeIntervalMapping[mappingItem.Value] = mappingItem.Key;
        }
    }

    /// <summary>
    /// Fills the common fields, then branches on ContractType, compared case-insensitively. Linear
    /// contracts quoted in USD are relabelled USDC, while inverse ones keep their quote. Futures
    /// need a non-zero DeliveryTime for an ExpiryDateTime; without one, or for an unknown contract
    /// type, the method warns and returns false so the caller skips the symbol. SetSymbolSW runs
    /// only after kind and quote are final.
    /// </summary>
    private async Task<bool> PopulateBybitDerivativeSWInstrument(SWInstrument swi, Bybit_Derivative_SymbolInfo ei)
    {
        swi.BobId = Id;
        swi.ExchangeName = ExchangeName.Bybit;
        swi.ExchangeSite = BybitMarketDataProvider.ExchangeSite;
        swi.SymbolExchange = ei.Symbol;
        swi.ExchangeTradingView = swi.ExchangeName.ToString().ToUpper();

        swi.BaseCurrency = ei.BaseCoin;
        swi.QuoteCurrency = ei.QuoteCoin;
        swi.SettlementCurrency = ei.SettleCoin;

        // A DeliveryTime of 0 is treated as no expiry, which leaves ExpiryDateTime unset and sends
        // the symbol into the ".P" TradingView branch below.
        if (ei.DeliveryTime.HasValue)
        {
            if (ei.DeliveryTime.Value != 0)
            {
                swi.ExpiryDateTime =
                    TimeUtils.DateTimeFromMilliseconds(ei.DeliveryTime.Value);
            }
        }

        switch (ei.ContractType?.ToLower())
        {
            case "linearperpetual":
                swi.ExchangeInstrumentKind = ExchangeInstrumentKind.LinearDerivative;
                swi.QuoteCurrency =
                    (swi.QuoteCurrency == "USD"
                        ? "USDC"
                        : ei.QuoteCoin); // Special rule: We treat the USD Perp as USDC perp; even though the data coming from Bybit has QuoteCoin = USD. This is done since there is no additional info on Bybit about how USD Perp deviates from USDC Perp.
                swi.InstrumentKind = InstrumentKind.Perp;
                swi.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;
                swi.ExposureCurrencyType = CurrencyType.BaseCurrency;
                SetSymbolSW(swi);
                break;
            case "linearfutures":
                swi.ExchangeInstrumentKind = ExchangeInstrumentKind.LinearDerivative;
                swi.QuoteCurrency =
                    (swi.QuoteCurrency == "USD"
                        ? "USDC"
                        : ei.QuoteCoin); // Special rule: We treat the USD Futures as USDC Futures; even though the data coming from Bybit has QuoteCoin = USD. This is done since there is no additional info on Bybit about how USD Perp deviates from USDC Perp, and also for MITEVEX internal record keeping.
                swi.InstrumentKind = InstrumentKind.Future;
                swi.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;
                swi.ExposureCurrencyType = CurrencyType.BaseCurrency;
                if (swi.ExpiryDateTime.HasValue)
                {
                    SetSymbolSW(swi);
                }
                else
                {
                    await Logger.LogWarningMessageOnce(
                        $"Unable to determine ExpiryDateTime for derivate symbol {ei.Symbol} on Bob in {ExchangeName}. This SWInstrument will not be available.");
                    return false;
                }

                break;
            case "inverseperpetual":
                swi.ExchangeInstrumentKind = ExchangeInstrumentKind.InverseDerivative;
                swi.InstrumentKind = InstrumentKind.Perp;
                // Inverse contracts size orders and exposure in the quote currency; linear ones
                // use the base currency.
                swi.DefaultQuantityCurrencyType = CurrencyType.QuoteCurrency;
                swi.ExposureCurrencyType = CurrencyType.QuoteCurrency;
                SetSymbolSW(swi);
                break;
            case "inversefutures":
                swi.ExchangeInstrumentKind = ExchangeInstrumentKind.InverseDerivative;
                swi.InstrumentKind = InstrumentKind.Future;
                swi.DefaultQuantityCurrencyType = CurrencyType.QuoteCurrency;
                swi.ExposureCurrencyType = CurrencyType.QuoteCurrency;
                if (swi.ExpiryDateTime.HasValue)
                {
                    SetSymbolSW(swi);
                }
                else
                {
                    await Logger.LogWarningMessageOnce(
                        $"Unable to determine ExpiryDateTime for derivate symbol {ei.Symbol} on Bob in {ExchangeName}. This SWInstrument will not be available.");
                    return false;
                }

                break;
            default:
                await Logger.LogWarningMessageOnce(
                    $"Unable to determine ExchangeInstrumentKind for derivate symbol {ei.Symbol} on Bob in {ExchangeName}. This SWInstrument will not be available.");
                return false;
        }

        // A zero or missing funding interval leaves FundingIntervalInMinutes unset at this point.
        if (ei.FundingInterval.HasValue)
        {
            if (ei.FundingInterval.Value != 0)
            {
                swi.FundingIntervalInMinutes = ei.FundingInterval.Value;
            }
        }

        // Futures get base, quote, the delivery month symbol and the four-digit year; contracts
        // without expiry get base, quote and ".P", e.g. BTC and USDT give "BTCUSDT.P". Linear
        // contracts use the relabelled quote here, so a USD-quoted linear perp becomes
        // "BTCUSDC.P".
        if (swi.ExpiryDateTime.HasValue)
        {
            swi.SymbolTradingView = swi.BaseCurrency + swi.QuoteCurrency +
                                    swi.ExpiryDateTime.Value.GetDeliveryMonthSymbol() +
                                    swi.ExpiryDateTime.Value.ToString("yyyy");
        }
        else
        {
            swi.SymbolTradingView = swi.BaseCurrency + swi.QuoteCurrency + ".P";
        }

        swi.MarketOrdersSupported = true;

        // Same tradeable rule as spot: only "trading" or "prelaunch" in any case, with null
        // treated as untradeable.
        string status = ei.Status?.ToLower() ?? "";
        swi.SWInstrumentTradeable = status == "trading" || status == "prelaunch";

        // PriceFilter is read without a null check, so a missing filter throws and the caller logs
        // the symbol as not created.
        swi.PriceStepSize = ei.PriceFilter.TickSize;

        // Without a LotSizeFilter, the quantity fields and minimum value stay unset rather than
        // failing the instrument.
        if (ei.LotSizeFilter != null)
        {
            swi.MinValue = ei.LotSizeFilter.MinNotionalValue;
            swi.MinValueCurrency = swi.QuoteCurrency;

            swi.QuantityStepSize = ei.LotSizeFilter.QtyStep;
            swi.MinQuantity = ei.LotSizeFilter.MinOrderQty;
            swi.MaxQuantityLimit = NumberUtils.RoundValueDownToStepSize(ei.LotSizeFilter?.MaxOrderQty, ei.LotSizeFilter?.QtyStep);
            swi.MaxQuantityMarket =
                NumberUtils.RoundValueDownToStepSize(ei.LotSizeFilter?.MaxMarketOrderQty, ei.LotSizeFilter?.QtyStep);
        }

        return true;
    }

    /// <summary>
    /// Builds a non-tradeable spot-kind placeholder that only carries a price for converting
    /// between the derivative's base and quote. A linear USDC-quoted derivative gets base + "PERP",
    /// e.g. BTC gives "BTCPERP"; any other gets base + quote, e.g. an inverse BTC/USD gives
    /// "BTCUSD". SubscribeToCurrencyConverterPriceInternal later looks for a derivative with this
    /// same exchange symbol.
    /// </summary>
    private SWInstrument CreateSpecialinstrumentForDerivativeWithoutUnderlyingSpotCurrency(SWInstrument ei)
    {
        SWInstrument swi = new SWInstrument();
        swi.BobId = Id;
        swi.ExchangeName = ExchangeName;
        swi.ExchangeSite = ExchangeSite;
        string quoteAssumedForSymbol =
            ei.ExchangeInstrumentKind == ExchangeInstrumentKind.LinearDerivative &&
            ei.QuoteCurrency == "USDC"
                ? "PERP"
                : ei.QuoteCurrency; // Special rule: If we have a Linear perp on Bybit, .QuoteCurrency will show USD. This would mean that the symbol that was created will collide with a BTC/USD inverse perp symbol, so we add an information in the exchange symbol that gives more information about the nature of the instrument
        swi.SymbolExchange = ei.BaseCurrency +
                             quoteAssumedForSymbol; // Granted, this won't resolve on the exchange site, but has no use either way since it is just a fake instrument for price conversion. 
        swi.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
        swi.InstrumentKind = InstrumentKind.Spot;
        // Base and quote are upper-cased here, unlike the derivative's own values, which keep
        // Bybit's spelling.
        swi.BaseCurrency = ei.BaseCurrency.ToUpper();
        swi.QuoteCurrency = ei.QuoteCurrency.ToUpper();
        swi.SWInstrumentTradeable = false;
        SetSymbolSW(swi);
        // This flag routes the placeholder to the derivative-ticker branches in
        // SubscribeToCurrencyConverterPriceInternal and GetCurrencyConverterPrice.
        swi.DerivativeUnderlyingForCurrencyConversion = true;

        return swi;
    }

    /// <summary>
    /// Maps a UniqueExchangeSymbol to the matching provider order book refresh by kind; unknown
    /// kinds are reported through Logger, accessed with ?..
    /// </summary>
    private async Task RefreshOrderBook(UniqueExchangeSymbol ues)
    {
        switch (ues.ExchangeInstrumentKind)
        {
            case ExchangeInstrumentKind.Spot:
                await BybitMarketDataProvider.RefreshSpotOrderBook(ues.SymbolExchange);
                break;
            case ExchangeInstrumentKind.LinearDerivative:
                await BybitMarketDataProvider.RefreshLinearDerivativeOrderBook(ues.SymbolExchange);
                break;
            case ExchangeInstrumentKind.InverseDerivative:
                await BybitMarketDataProvider.RefreshInverseDerivativeOrderBook(ues.SymbolExchange);
                break;
            default:
                Logger?.Error($"Could not refresh Bybit orderbook for UniqueExchangeSymbol {ues}", nameof(RefreshOrderBook));
                break;
        }
    }

    /// <summary>
    /// Refresh callback handed to each full order book in SubscribeToFullOrderBook; the book's kind
    /// picks the spot, linear or inverse full-book refresh on the provider, and unknown kinds are
    /// logged as errors.
    /// </summary>
    private async Task RefreshFullOrderBook(UniqueExchangeSymbol ues)
    {
        switch (ues.ExchangeInstrumentKind)
        {
            case ExchangeInstrumentKind.Spot:
                await BybitMarketDataProvider.RefreshSpotFullOrderBook(ues.SymbolExchange);
                break;
            case ExchangeInstrumentKind.LinearDerivative:
                await BybitMarketDataProvider.RefreshLinearDerivativeFullOrderBook(ues.SymbolExchange);
                break;
            case ExchangeInstrumentKind.InverseDerivative:
                await BybitMarketDataProvider.RefreshInverseDerivativeFullOrderBook(ues.SymbolExchange);
                break;
            default:
                await Logger.Error($"Could not refresh Bybit full orderbook for UniqueExchangeSymbol {ues}",
                    nameof(RefreshFullOrderBook));
                break;
        }
    }

    /// <summary>
    /// Category strings passed to the provider's REST calls for klines and funding history; any
    /// other kind throws NotImplementedException naming the symbol.
    /// </summary>
    private string GetBybitInstrumentCategory(SWInstrument instrument)
    {
        return instrument.ExchangeInstrumentKind switch
        {
            ExchangeInstrumentKind.Spot => "spot",
            ExchangeInstrumentKind.LinearDerivative => "linear",
            ExchangeInstrumentKind.InverseDerivative => "inverse",
            _ => throw new NotImplementedException(
                $"Unrecognized exchange instrument kind in Bybit Bob {instrument.ExchangeInstrumentKind}. Symbol: {instrument.SymbolSW}")
        };
    }
}
