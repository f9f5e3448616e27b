using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.EngineModels.Public;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static MITEVEX.Models.DTO.Public.Extensions;

namespace MITEVEX.Engine.Exchanges.Binance
{
    /// <summary>
    /// Exchange-specific Bob: it fills the caches and subscriber maps inherited from Bob
    /// (_swPrices, _bbos, _swTradeMetadata, _fullOrderBooks, _currencyConverterPrices and others)
    /// from Binance streams, and adds its own order book sequencing state and interval mappings.
    /// </summary>
    public class BinanceBob : Bob
    {
        /// <summary>
        /// Fires once per Change call because the period is -1; the tick handler re-arms it in its
        /// finally block, so a slow tick delays the next one instead of overlapping with it.
        /// </summary>
        Timer _publicDataSlowChangingTimer;

        /// <summary>
        /// Typed view of the base MarketDataProvider; the cast runs on every access and throws
        /// InvalidCastException if the constructor was given a provider of another type.
        /// </summary>
        BinanceMarketDataProvider BinanceMarketDataProvider => (BinanceMarketDataProvider)MarketDataProvider;

        /// <summary>
        /// SymbolSW keys read by UpdateLastPriceOfFutureCreditsModeStables; they must equal what
        /// SetSymbolSW assigns to the BNFCR and BFUSD instruments built in
        /// UpdateFutureCreditsSWInstruments, or TryGetSWInstrument finds nothing and no price is
        /// pushed.
        /// </summary>
        private static readonly List<string> _futureCreditSymbolSWs = new List<string>() { "BNFCRUSDT", "BFUSDUSDT" };

        /// <summary>
        /// Cap on buffered diff updates per symbol: once a queue holds more than 45 (this minus 5)
        /// it is cut to its 5 newest entries and a fresh snapshot is requested; above 25 (half) the
        /// queue is re-sorted.
        /// </summary>
        int _fifoQueueLimit = 50;
        /// <summary>
        /// Depth requested for spot REST snapshots and the capacity given to each spot order book;
        /// snapshot processing also truncates each side to this many rows.
        /// </summary>
        int _fullSpotOrderBookSize = 5000;
        /// <summary>
        /// Depth requested for USDT-margined and coin-margined REST snapshots; derivative snapshot
        /// processing truncates each side to this many rows.
        /// </summary>
        int _fullDerivativeOrderBookSize = 1000;

        /// <summary>
        /// Per-SymbolSW buffers of diff updates that could not be applied yet; created lazily by
        /// the diff handlers, ordered by FirstUpdateId through the housekeeping step, and removed
        /// on unsubscribe.
        /// </summary>
        SWConcDictionary<string, ConcurrentQueue<Binance_Diff_Depth_OrderBook>> _fullOrderBookFIFOQueues = new SWConcDictionary<string, ConcurrentQueue<Binance_Diff_Depth_OrderBook>>();
        /// <summary>
        /// Last update id applied to each full order book, written by snapshot processing and by
        /// every fully applied delta; while a symbol has no entry, incoming diffs are only buffered
        /// because no snapshot has been processed yet.
        /// </summary>
        SWConcDictionary<string, long> _fullOrderBookLastUpdateIds = new SWConcDictionary<string, long>();

        /// <summary>
        /// Most recent spot 24h ticker per SymbolSW, overwritten by OnSpot24HrTickerForSWPrices on
        /// every message.
        /// </summary>
        SWConcDictionary<string, Binance_Spot_24Hr_Ticker> _spot24HrTickerSubscriptions = new SWConcDictionary<string, Binance_Spot_24Hr_Ticker>();

        /// <summary>
        /// Binance interval code to engine Interval, used to translate incoming klines; filled by
        /// PopulateCandleIntervalMappings.
        /// </summary>
        private Dictionary<string, Interval> _exchangeIntervalToSWIntervalMapping = new Dictionary<string, Interval>();
        /// <summary>
        /// Reverse of the mapping above, built from it in PopulateCandleIntervalMappings and used
        /// for REST candle history, socket subscriptions and the list of supported intervals.
        /// </summary>
        private Dictionary<Interval, string> _swIntervalToExchangeIntervalMapping = new Dictionary<Interval, string>();

        /// <summary>
        /// Registers the "1M" display prefix worth 1,000,000; TryAdd leaves any entry the base
        /// class already put under that key untouched.
        /// </summary>
        public BinanceBob(int id, MarketDataProviderBase marketDataProvider, ServicePackages.ExchangeServicePackage exchangeServicePackage) : base(id, marketDataProvider, exchangeServicePackage)
        {
            MultiplierPrefixesForDisplay.TryAdd("1M", 1000000);
        }

        /// <summary>
        /// Runs the base initialisation first and only then starts the timer, so the first
        /// slow-data tick happens one minute after base.Init completes.
        /// </summary>
        public override async Task Init()
        {
            await base.Init();

            SetupSlowChangingDataTimer();
        }

        private void SetupSlowChangingDataTimer()
        {
            // Constructed without a due time, so the timer does not fire until Change is called on
            // the next line.
            _publicDataSlowChangingTimer = new Timer(PublicDataSlowChangingTimer_Tick);
            // Due in one minute with period -1 (Timeout.Infinite), making this a single shot that
            // the tick handler renews.
            _publicDataSlowChangingTimer.Change(MasterUtilities.MillisecondsInMinute, -1);
        }

        /// <summary>
        /// async void because it is a TimerCallback; an exception escaping here would not be
        /// observed by any caller, so everything is caught, and even a failing logger is swallowed.
        /// </summary>
        private async void PublicDataSlowChangingTimer_Tick(object state)
        {
            try
            {
                // Open interest runs before the stable prices; if it throws, the stable price
                // update is skipped for this tick and retried on the next one.
                await GetOpenInterestForSubscribersAndUpdate();
                await UpdateLastPriceOfFutureCreditsModeStables();
            }
            catch (Exception e)
            {
                try
                {
                    await Logger.Error($"Error updating public market data for: {ExchangeName}. Details: {e}", nameof(PublicDataSlowChangingTimer_Tick));
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // Re-arms for one more minute whether the tick succeeded or not; after Dispose
                // sets the field to null the null-conditional stops the chain.
                _publicDataSlowChangingTimer?.Change(MasterUtilities.MillisecondsInMinute, -1);
            }
        }

        protected override async Task UpdateSWCurrencies()
        {
            // Built from scratch and handed over as a whole, so currencies no longer referenced by
            // any qualifying instrument drop out on this refresh.
            var newSWCurrencies = new SWConcDictionary<string, SWCurrency>();

            // Currencies come from tradeable spot pairs here and from conversion-only pairs below.
            // TryAdd keeps the first entry for each code, and the exchange and MITEVEX codes are
            // always the same string.
            IEnumerable<Models.Public.SWInstrument> getSWInstruments = GetSWInstrumentsInternal().Where(x => x.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot && x.SWInstrumentTradeable == true);
            foreach (var getSWInstrument in getSWInstruments)
            {
                var getSWCurrencyBase = new SWCurrency
                {
                    BobId = Id,
                    CurrencyExchange = getSWInstrument.BaseCurrency,
                    CurrencySW = getSWInstrument.BaseCurrency
                };
                newSWCurrencies.TryAdd(getSWCurrencyBase.CurrencySW, getSWCurrencyBase);

                var getSWCurrencyQuote = new SWCurrency
                {
                    BobId = Id,
                    CurrencyExchange = getSWInstrument.QuoteCurrency,
                    CurrencySW = getSWInstrument.QuoteCurrency
                };
                newSWCurrencies.TryAdd(getSWCurrencyQuote.CurrencySW, getSWCurrencyQuote);
            }

            // Second pass over non-tradeable spot entries flagged for currency conversion, such as
            // the future-credit instruments and the special instruments made for USDT-margined
            // symbols without a spot market; their currencies appear only if those instruments are
            // already in the set GetSWInstrumentsInternal returns.
            getSWInstruments = GetSWInstrumentsInternal().Where(x => x.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot && x.SWInstrumentTradeable == false && x.DerivativeUnderlyingForCurrencyConversion == true);
            foreach (var getSWInstrument in getSWInstruments)
            {
                var getSWCurrencyBase = new SWCurrency
                {
                    BobId = Id,
                    CurrencyExchange = getSWInstrument.BaseCurrency,
                    CurrencySW = getSWInstrument.BaseCurrency
                };
                newSWCurrencies.TryAdd(getSWCurrencyBase.CurrencySW, getSWCurrencyBase);

                var getSWCurrencyQuote = new SWCurrency
                {
                    BobId = Id,
                    CurrencyExchange = getSWInstrument.QuoteCurrency,
                    CurrencySW = getSWInstrument.QuoteCurrency
                };
                newSWCurrencies.TryAdd(getSWCurrencyQuote.CurrencySW, getSWCurrencyQuote);
            }

            // Replaces the current currency set with this one and notifies listeners.
            await UpdateSWCurrenciesToOnlyAndNotify(newSWCurrencies);
        }

        protected override async Task UpdateSWInstruments()
        {
            // All instrument builders write into this one dictionary, so the first builder to
            // claim a SymbolSW wins and later duplicates are rejected by TryAdd.
            var newSWInstruments = new SWConcDictionary<string, Models.Public.SWInstrument>();

            // Spot must be loaded before USDT-margined, because UpdateUSDTMarginedSWInstruments
            // checks this dictionary for a spot instrument with the same base currency and creates
            // a conversion instrument only when none exists; reversing the order would create one
            // for every USDT-margined base.
            await UpdateSpotSWInstruments(newSWInstruments);
            await UpdateCoinMarginedSWInstruments(newSWInstruments);
            await UpdateUSDTMarginedSWInstruments(newSWInstruments);

            // Added last without a duplicate check, so if a builder above already produced the
            // same SymbolSW, TryAdd keeps that earlier entry and this synthetic one is dropped
            // silently.
            UpdateFutureCreditsSWInstruments(newSWInstruments);

            await UpdateSWInstrumentsToOnlyAndNotify(newSWInstruments);
        }

        /// <summary>
        /// Creates one non-tradeable spot instrument per prefix, quoted in USDT and flagged for
        /// currency conversion, so balances in these credit currencies can be converted even though
        /// they have no listed spot market here.
        /// </summary>
        private void UpdateFutureCreditsSWInstruments(SWConcDictionary<string, Models.Public.SWInstrument> newSWInstruments)
        {
            var preFixes = new List<string> { "BNFCR", "BFUSD" };

            foreach (var preFix in preFixes)
            {
                var newSwInstrument = new Models.Public.SWInstrument
                {
                    BobId = Id,
                    ExchangeName = ExchangeName.Binance,
                    ExchangeSite = BinanceMarketDataProvider.ExchangeSite,
                    ExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                    InstrumentKind = InstrumentKind.Spot,
                    SymbolExchange = preFix + "USDT",
                    SWInstrumentTradeable = false,
                    DerivativeUnderlyingForCurrencyConversion = true,
                    BaseCurrency = preFix,
                    QuoteCurrency = "USDT"
                };
    
                // SetSymbolSW runs after kind, base, quote and exchange symbol are set because it
                // derives the key from the filled-in instrument; the resulting SymbolSW must match
                // the entries in _futureCreditSymbolSWs.
                SetSymbolSW(newSwInstrument);

                newSWInstruments.TryAdd(newSwInstrument.SymbolSW, newSwInstrument);
            }
        }

        /// <summary>
        /// Publishes a fixed LastPrice of 1 against USDT for each future-credit symbol; it reuses a
        /// cached CurrencyConverterPrice when one exists, and otherwise builds a new one that is
        /// notified but not stored, so a new one is built again on the next tick.
        /// </summary>
        private async Task UpdateLastPriceOfFutureCreditsModeStables()
        {
            foreach (var getSymbolSW in _futureCreditSymbolSWs)
            {
                // Symbols not present in the current instrument set are skipped without logging.
                if (TryGetSWInstrument(getSymbolSW, out var swi))
                {
                    if (!_currencyConverterPrices.TryGetValue(swi.SymbolSW, out CurrencyConverterPrice ccp))
                    {
                        ccp = new CurrencyConverterPrice
                        {
                            BobId = Id,
                            SymbolSW = swi.SymbolSW,
                            BaseCurrency = swi.BaseCurrency,
                            QuoteCurrency = "USDT"
                        };
                    }

                    // Overwritten on every tick, so any other value written to the cached entry,
                    // for example by the mark-price handler, is reset to 1 within a minute.
                    ccp.LastPrice = 1;

                    // Reaches only callbacks registered under the dummy converter symbol, see
                    // NotifyCurrencyConverterPrices.
                    await NotifyCurrencyConverterPrices(ccp);
                }
            }
        }

        private async Task UpdateSpotSWInstruments(SWConcDictionary<string, Models.Public.SWInstrument> newSWInstruments)
        {
            // Each symbol is built inside its own try block, so one malformed entry costs only
            // that instrument; the loop continues with the rest.
            foreach (var symbol in BinanceMarketDataProvider.SpotSymbols.Values)
            {
                try
                {
                   // Tradeable only when the status, compared case-insensitively, is "trading"; a
                   // null status becomes an empty string and yields false.
                   var newSWInstrument = new Models.Public.SWInstrument
                    {
                        BobId = Id,
                        ExchangeName = ExchangeName.Binance,
                        ExchangeTradingView = ExchangeName.Binance.ToString().ToUpper(),
                        ExchangeSite = BinanceMarketDataProvider.ExchangeSite,
                        SymbolExchange = symbol.Symbol,
                        SymbolTradingView = symbol.Symbol,
                        SWInstrumentTradeable = (symbol.Status?.ToLower() ?? "") == "trading" ? true : false,
                        CanDoNativeAmendOrder = false,
                        ExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                        InstrumentKind = InstrumentKind.Spot,
                        BaseCurrency = symbol.BaseAsset,
                        QuoteCurrency = symbol.QuoteAsset
                    };

                    // SymbolSW is assigned before any filter is read, so the duplicate check and
                    // the warning below can use it.
                    SetSymbolSW(newSWInstrument);

                    newSWInstrument.DefaultQuantityCurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;

                    // LOT_SIZE gives minimum, maximum and step for limit quantities; the maximum
                    // is rounded down to the step, e.g. a max of 9000.0005 with step 0.001 becomes
                    // 9000.000. Without this filter all three stay unset.
                    var filter = symbol.Filters.Where(f => f.FilterType == "LOT_SIZE").FirstOrDefault();
                    if (filter != null)
                    {
                        newSWInstrument.MinQuantity = filter.MinQty;
                        newSWInstrument.MaxQuantityLimit = NumberUtils.RoundValueDownToStepSize(filter.MaxQty , filter.StepSize);
                        newSWInstrument.QuantityStepSize = filter.StepSize;
                    }

                    // MARKET_LOT_SIZE caps market order quantity, rounded down to its own step.
                    filter = symbol.Filters.Where(f => f.FilterType == "MARKET_LOT_SIZE").FirstOrDefault();
                    if (filter != null)
                    {
                        newSWInstrument.MaxQuantityMarket = NumberUtils.RoundValueDownToStepSize(filter.MaxQty, filter.StepSize);
                    }

                    // The market cap is clipped to the limit cap when both exist: market 10000
                    // with limit 9000 gives 9000, market 100 with limit 9000 stays 100. The
                    // derivative builders do not clip.
                    if (newSWInstrument.MaxQuantityMarket != null)
                    {
                        if (newSWInstrument.MaxQuantityLimit != null)
                        {
                            newSWInstrument.MaxQuantityMarket = Math.Min(newSWInstrument.MaxQuantityLimit.Value, newSWInstrument.MaxQuantityMarket.Value);
                        }
                    }

                    // PRICE_FILTER supplies the tick size used as PriceStepSize.
                    filter = symbol.Filters.Where(f => f.FilterType == "PRICE_FILTER").FirstOrDefault();
                    if (filter != null)
                    {
                        newSWInstrument.PriceStepSize = filter.TickSize;
                    }

                    // Scales the exchange's bid and ask percent bands by the engine factor k: a
                    // down multiplier m becomes 1 - (1 - m)·k and an up multiplier m becomes (m -
                    // 1)·k + 1, e.g. a bid-down of 0.8 gives 1 - 0.2k and k = 1 leaves values
                    // unchanged. A missing multiplier is read as 0, which yields 1 - k on either
                    // side.
                    filter = symbol.Filters.Where(f => f.FilterType == "PERCENT_PRICE_BY_SIDE").FirstOrDefault();
                    if (filter != null)
                    {
                        newSWInstrument.BidPriceLimitMultiplierDown = 1.0m - ((1.0m - (filter.BidMultiplierDown ?? 0m)) * EngineStatics.CustomAdjustmentForUnknownPremiumOrReferencePrice);
                        newSWInstrument.BidPriceLimitMultiplierUp = ((filter.BidMultiplierUp ?? 0m) - 1.0m) * EngineStatics.CustomAdjustmentForUnknownPremiumOrReferencePrice + 1.0m;
                        newSWInstrument.AskPriceLimitMultiplierUp = ((filter.AskMultiplierUp ?? 0m) - 1.0m) * EngineStatics.CustomAdjustmentForUnknownPremiumOrReferencePrice + 1.0m;
                        newSWInstrument.AskPriceLimitMultiplierDown = 1.0m - ((1.0m - (filter.AskMultiplierDown ?? 0m)) * EngineStatics.CustomAdjustmentForUnknownPremiumOrReferencePrice);
                    }

                    // NOTIONAL provides both the minimum and maximum order value in the quote
                    // currency; the maximum is copied to market orders only when ApplyMaxToMarket
                    // is set, otherwise MaxValueMarket stays unset.
                    filter = symbol.Filters.Where(f => f.FilterType == "NOTIONAL").FirstOrDefault();
                    if (filter != null)
                    {
                        newSWInstrument.MinValue = filter.MinNotional;
                        newSWInstrument.MinValueCurrency = newSWInstrument.QuoteCurrency;
                        newSWInstrument.MaxValueLimit = filter.MaxNotional;
                        if (filter.ApplyMaxToMarket)
                        {
                            newSWInstrument.MaxValueMarket = filter.MaxNotional;
                        }
                        newSWInstrument.MaxValueCurrency = newSWInstrument.QuoteCurrency;
                    }

                    // For spot, LIMIT support alone enables GTC, IOC and FOK; no per-symbol
                    // time-in-force list is consulted, unlike the futures builders.
                    if (symbol.OrderTypes?.Contains("LIMIT") ?? false)
                    {
                        newSWInstrument.SupportedTimeInForce.Add(MITEVEX.Models.EngineModels.TimeInForce.GTC);
                        newSWInstrument.SupportedTimeInForce.Add(MITEVEX.Models.EngineModels.TimeInForce.IOC);
                        newSWInstrument.SupportedTimeInForce.Add(MITEVEX.Models.EngineModels.TimeInForce.FOK);
                    }

                    // Post-only support is inferred from the LIMIT_MAKER order type.
                    if (symbol.OrderTypes?.Contains("LIMIT_MAKER") ?? false)
                    {
                        newSWInstrument.PostOnlySupported = true;
                    }

                    if (symbol.OrderTypes?.Contains("MARKET") ?? false)
                    {
                        newSWInstrument.MarketOrdersSupported = true;
                    }

                    // Spot display currencies are simply the instrument's own base and quote.
                    SetDisplayCurrenciesAndMultiplier(newSWInstrument, newSWInstrument.BaseCurrency, newSWInstrument.QuoteCurrency);

                    // TryAdd rejects a second instrument with the same SymbolSW; the first one
                    // stays and a warning is logged.
                    if (!newSWInstruments.TryAdd(newSWInstrument.SymbolSW, newSWInstrument))
                    {
                        await Logger.Warn("There is a duplicate spot instrument with symbolSW " + newSWInstrument.SymbolSW + " in " + nameof(BinanceBob) + ". You might want to look at how to ensure uniqueness for symbolSW.");
                    }
                }
                catch (Exception e)
                {
                    // The raw exception message goes to debug and a one-time warning to the normal
                    // log, so repeated refreshes do not flood the log for the same failing symbol.
                    await Logger.LogDebugMessageOnce(e.Message);
                    await Logger.LogWarningMessageOnce($"Could not create {nameof(Models.Public.SWInstrument)} for {symbol.Symbol} on {ExchangeName}. Any data associated with this instrument will be unavailable");
                }
            }
        }

        private async Task UpdateUSDTMarginedSWInstruments(SWConcDictionary<string, Models.Public.SWInstrument> newSWInstruments)
        {
            // Each symbol is wrapped in its own try block, as in the spot builder, so a failure
            // skips only that symbol.
            foreach (var symbol in BinanceMarketDataProvider.USDTMarginedSymbols.Values)
            {
                try
                {
                    // Only symbols whose Pair equals base plus quote are kept, e.g. base BTC,
                    // quote USDT and Pair BTCUSDT passes; any symbol whose Pair is built
                    // differently is skipped before an instrument is created.
                    if (symbol.BaseAsset + symbol.QuoteAsset != symbol.Pair)
                    {
                        continue;
                    }

                    // SymbolTradingView gets a PERP suffix for every USDT-margined symbol, dated
                    // futures included; settlement is in the quote asset and margin is adjusted in
                    // steps of 0.01.
                    var newSWInstrument = new Models.Public.SWInstrument
                    {
                        BobId = Id,
                        ExchangeName = ExchangeName.Binance,
                        ExchangeTradingView = ExchangeName.Binance.ToString().ToUpper(),
                        ExchangeSite = BinanceMarketDataProvider.ExchangeSite,
                        SymbolExchange = symbol.Symbol,
                        SymbolTradingView = symbol.Symbol + "PERP",
                        SWInstrumentTradeable = (symbol.Status?.ToLower() ?? "") == "trading" ? true : false,
                        CanDoNativeAmendOrder = true,
                        BaseCurrency = symbol.BaseAsset,
                        QuoteCurrency = symbol.QuoteAsset,
                        SettlementCurrency = symbol.QuoteAsset,
                        MarginAdjustmentIncrementSize = 0.01m,
                        ExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture
                    };

                    // PERPETUAL contracts become Perp instruments with a funding interval; every
                    // other contract type is treated as a dated Future with an expiry.
                    if (symbol.ContractType == "PERPETUAL")
                    {
                        newSWInstrument.InstrumentKind = InstrumentKind.Perp;
                        // Both branches set InstrumentKind, and the future branch also
                        // ExpiryDateTime, before SetSymbolSW so the key is derived from the final
                        // kind and expiry.
                        SetSymbolSW(newSWInstrument);
                        // Hours converted to minutes; a missing FundingIntervalHours defaults to
                        // 8, giving 480, while 4 would give 240.
                        newSWInstrument.FundingIntervalInMinutes = ((decimal?)(symbol.FundingIntervalHours ?? 8) * 60);
                    }
                    else
                    {
                        newSWInstrument.InstrumentKind = InstrumentKind.Future;
                        // DeliveryDate is in epoch milliseconds.
                        newSWInstrument.ExpiryDateTime = TimeUtils.DateTimeFromMilliseconds(symbol.DeliveryDate);
                        SetSymbolSW(newSWInstrument);
                    }

                    // Quantities and exposure are in the base asset for USDT-margined contracts,
                    // unlike coin-margined ones which use contracts and quote currency.
                    newSWInstrument.DefaultQuantityCurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
                    newSWInstrument.ExposureCurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;

                    var filter = symbol.Filters.Where(f => f.FilterType == "LOT_SIZE").FirstOrDefault();
                    if (filter != null)
                    {
                        newSWInstrument.MinQuantity = filter.MinQty;
                        newSWInstrument.MaxQuantityLimit = NumberUtils.RoundValueDownToStepSize(filter.MaxQty, filter.StepSize);
                        newSWInstrument.QuantityStepSize = filter.StepSize;
                    }

                    filter = symbol.Filters.Where(f => f.FilterType == "MARKET_LOT_SIZE").FirstOrDefault();
                    if (filter != null)
                    {
                        newSWInstrument.MaxQuantityMarket = NumberUtils.RoundValueDownToStepSize(filter.MaxQty, filter.StepSize);
                    }

                    filter = symbol.Filters.Where(f => f.FilterType == "PRICE_FILTER").FirstOrDefault();
                    if (filter != null)
                    {
                        newSWInstrument.PriceStepSize = filter.TickSize;
                    }

                    // PERCENT_PRICE here sets only the bid-up and ask-down limits, using the same
                    // k scaling as the spot builder; bid-down and ask-up keep their defaults.
                    filter = symbol.Filters.Where(f => f.FilterType == "PERCENT_PRICE").FirstOrDefault();
                    if (filter != null)
                    {
                        newSWInstrument.BidPriceLimitMultiplierUp = ((filter.MultiplierUp ?? 0m) - 1.0m) * EngineStatics.CustomAdjustmentForUnknownPremiumOrReferencePrice + 1.0m;
                        newSWInstrument.AskPriceLimitMultiplierDown = 1.0m - ((1.0m - (filter.MultiplierDown ?? 0m)) * EngineStatics.CustomAdjustmentForUnknownPremiumOrReferencePrice);
                    }

                    // The minimum order value comes from MIN_NOTIONAL's Notional field in the
                    // quote currency; the maximum comes separately from NOTIONAL below.
                    filter = symbol.Filters.Where(f => f.FilterType == "MIN_NOTIONAL").FirstOrDefault();
                    if (filter != null)
                    {
                        newSWInstrument.MinValue = filter.Notional;
                        newSWInstrument.MinValueCurrency = newSWInstrument.QuoteCurrency;
                    }

                    filter = symbol.Filters.Where(f => f.FilterType == "NOTIONAL").FirstOrDefault();
                    if (filter != null)
                    {
                        newSWInstrument.MaxValueLimit = filter.MaxNotional;
                        if (filter.ApplyMaxToMarket)
                        {
                            newSWInstrument.MaxValueMarket = filter.MaxNotional;
                        }
                        newSWInstrument.MaxValueCurrency = newSWInstrument.QuoteCurrency;
                    }

                    // Each time in force is added only if the symbol lists it, and only when LIMIT
                    // orders exist; GTX in that list is how post-only support is detected.
                    if (symbol.OrderTypes?.Contains("LIMIT") ?? false)
                    {
                        if (symbol.TimeInForce?.Contains("GTC") ?? false)
                        {
                            newSWInstrument.SupportedTimeInForce.Add(MITEVEX.Models.EngineModels.TimeInForce.GTC);
                        }

                        if (symbol.TimeInForce?.Contains("IOC") ?? false)
                        {
                            newSWInstrument.SupportedTimeInForce.Add(MITEVEX.Models.EngineModels.TimeInForce.IOC);
                        }

                        if (symbol.TimeInForce?.Contains("FOK") ?? false)
                        {
                            newSWInstrument.SupportedTimeInForce.Add(MITEVEX.Models.EngineModels.TimeInForce.FOK);
                        }

                        if (symbol.TimeInForce?.Contains("GTX") ?? false)
                        {
                            newSWInstrument.PostOnlySupported = true;
                        }
                    }

                    // Reduce-only market orders and reduce-only GTC, IOC and FOK are set for every
                    // USDT-margined instrument, without reading the symbol data.
                    newSWInstrument.ReduceOnlyMarketSupported = true;
                    newSWInstrument.ReduceOnlyTIFSupported.Add(MITEVEX.Models.EngineModels.TimeInForce.GTC);
                    newSWInstrument.ReduceOnlyTIFSupported.Add(MITEVEX.Models.EngineModels.TimeInForce.IOC);
                    newSWInstrument.ReduceOnlyTIFSupported.Add(MITEVEX.Models.EngineModels.TimeInForce.FOK);

                    if (symbol.OrderTypes?.Contains("MARKET") ?? false)
                    {
                        newSWInstrument.MarketOrdersSupported = true;
                    }

                    // ExchangeInstrumentKind was set to USDTMarginedFuture in the initializer, so
                    // this branch runs for every symbol that reaches it.
                    if (newSWInstrument.ExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture)
                    {
                        // Looks only at instruments already collected in this refresh, which is
                        // why spot must be built first; when no spot instrument shares the base
                        // currency, a non-tradeable spot instrument base+quote is added so the
                        // base currency can still be converted.
                        if (newSWInstruments.Values.Any(x => x.InstrumentKind == InstrumentKind.Spot && x.BaseCurrency == newSWInstrument.BaseCurrency) == false)
                        {
                            // The special instrument is priced later from this contract's
                            // USDT-margined mark price stream through
                            // SubscribeToUSDTMarkPricesForCCInternal.
                            var ei = CreateSpecialinstrumentForDerivativeWithoutUnderlyingSpotCurrency(newSWInstrument);
                            if (!newSWInstruments.TryAdd(ei.SymbolSW, ei))
                            {
                                await Logger.LogWarningMessageOnce("There is a duplicate symbolSW " + ei.SymbolSW + " in " + nameof(BinanceBob) + " for a specal currency converter instrument. You might want to look at how to ensure uniqueness for symbolSW.");
                            }
                        }
                    }

                    // Receives the collection built so far, so the spot instruments and any
                    // special instrument added just above are visible to it.
                    await SetDerivativeDisplayBaseCurrency(newSWInstruments, newSWInstrument);

                    if (!newSWInstruments.TryAdd(newSWInstrument.SymbolSW, newSWInstrument))
                    {
                        await Logger.Warn("There is a duplicate USDT-M instrument with symbolSW " + newSWInstrument.SymbolSW + " in " + nameof(BinanceBob) + ". You might want to look at how to ensure uniqueness for symbolSW.");
                    }
                }
                catch (Exception e)
                {
                    await Logger.LogDebugMessageOnce(e.Message);
                    await Logger.LogWarningMessageOnce($"Could not create {nameof(Models.Public.SWInstrument)} for {symbol.Symbol} on {ExchangeName}. Any data associated with this instrument will be unavailable");
                }
            }
        }

        private async Task UpdateCoinMarginedSWInstruments(SWConcDictionary<string, Models.Public.SWInstrument> newSWInstruments)
        {
            // Every coin-margined perp is given a fixed 480-minute (8-hour) funding interval; the
            // symbol data is not consulted for it.
            var standardCoinMFundingIntervalInMinutes = 480;

            foreach (var symbol in BinanceMarketDataProvider.CoinMarginedSymbols.Values)
            {
                try
                {
                    // Tradeability comes from ContractStatus rather than Status; settlement is in
                    // the base asset and margin is adjusted in steps of 0.0001.
                    var newSWInstrument = new Models.Public.SWInstrument
                    {
                        BobId = Id,
                        ExchangeName = ExchangeName.Binance,
                        ExchangeTradingView = ExchangeName.Binance.ToString().ToUpper(),
                        ExchangeSite = BinanceMarketDataProvider.ExchangeSite,
                        SymbolExchange = symbol.Symbol,
                        SWInstrumentTradeable = (symbol.ContractStatus?.ToLower() ?? "") == "trading" ? true : false,
                        CanDoNativeAmendOrder = true,
                        BaseCurrency = symbol.BaseAsset,
                        QuoteCurrency = symbol.QuoteAsset,
                        SettlementCurrency = symbol.BaseAsset,
                        MarginAdjustmentIncrementSize = 0.0001m,
                        ExchangeInstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture
                    };

                    if (symbol.ContractType == "PERPETUAL")
                    {
                        newSWInstrument.InstrumentKind = InstrumentKind.Perp;
                        // The coin-margined perp's SymbolTradingView is the base currency plus
                        // PERP, not the exchange symbol.
                        newSWInstrument.SymbolTradingView = newSWInstrument.BaseCurrency + "PERP";
                        SetSymbolSW(newSWInstrument);
                        newSWInstrument.FundingIntervalInMinutes = standardCoinMFundingIntervalInMinutes;
                    }
                    else
                    {
                        newSWInstrument.InstrumentKind = InstrumentKind.Future;
                        newSWInstrument.ExpiryDateTime = TimeUtils.DateTimeFromMilliseconds(symbol.DeliveryDate);
                        // Built from the base currency, the month code returned by
                        // GetDeliveryMonthSymbol and the four-digit year of the expiry;
                        // ExpiryDateTime must be set first because .Value is read here.
                        newSWInstrument.SymbolTradingView = newSWInstrument.BaseCurrency + newSWInstrument.ExpiryDateTime.Value.GetDeliveryMonthSymbol() + newSWInstrument.ExpiryDateTime.Value.Year.ToString();
                        SetSymbolSW(newSWInstrument);
                    }

                    // ContractSize becomes the per-contract multiplier expressed in the quote
                    // currency, and quantities default to a count of contracts.
                    newSWInstrument.Multiplier = symbol.ContractSize;
                    newSWInstrument.MultiplierCurrencyType = MITEVEX.Models.EngineModels.CurrencyType.QuoteCurrency;
                    newSWInstrument.ExposureCurrencyType = MITEVEX.Models.EngineModels.CurrencyType.QuoteCurrency;
                    newSWInstrument.DefaultQuantityCurrencyType = MITEVEX.Models.EngineModels.CurrencyType.Contracts;

                    var filter = symbol.Filters.Where(f => f.FilterType == "LOT_SIZE").FirstOrDefault();
                    if (filter != null)
                    {
                        newSWInstrument.MinQuantity = filter.MinQty;
                        newSWInstrument.MaxQuantityLimit = NumberUtils.RoundValueDownToStepSize(filter.MaxQty, filter.StepSize);
                        newSWInstrument.QuantityStepSize = filter.StepSize;
                    }

                    filter = symbol.Filters.Where(f => f.FilterType == "MARKET_LOT_SIZE").FirstOrDefault();
                    if (filter != null)
                    {
                        newSWInstrument.MaxQuantityMarket = NumberUtils.RoundValueDownToStepSize(filter.MaxQty, filter.StepSize);
                    }

                    filter = symbol.Filters.Where(f => f.FilterType == "PRICE_FILTER").FirstOrDefault();
                    if (filter != null)
                    {
                        newSWInstrument.PriceStepSize = filter.TickSize;
                    }

                    filter = symbol.Filters.Where(f => f.FilterType == "PERCENT_PRICE").FirstOrDefault();
                    if (filter != null)
                    {
                        newSWInstrument.BidPriceLimitMultiplierUp = ((filter.MultiplierUp ?? 0m) - 1.0m) * EngineStatics.CustomAdjustmentForUnknownPremiumOrReferencePrice + 1.0m;
                        newSWInstrument.AskPriceLimitMultiplierDown = 1.0m - ((1.0m - (filter.MultiplierDown ?? 0m)) * EngineStatics.CustomAdjustmentForUnknownPremiumOrReferencePrice);
                    }

                    // For coin-margined symbols MIN_NOTIONAL carries both the minimum and the
                    // maximum order value; there is no separate NOTIONAL lookup as in the
                    // USDT-margined builder.
                    filter = symbol.Filters.Where(f => f.FilterType == "MIN_NOTIONAL").FirstOrDefault();
                    if (filter != null)
                    {
                        newSWInstrument.MinValue = filter.Notional;
                        newSWInstrument.MinValueCurrency = newSWInstrument.QuoteCurrency;
                        newSWInstrument.MaxValueLimit = filter.MaxNotional;
                        if (filter.ApplyMaxToMarket)
                        {
                            newSWInstrument.MaxValueMarket = filter.MaxNotional;
                        }
                        newSWInstrument.MaxValueCurrency = newSWInstrument.QuoteCurrency;
                    }

                    // Same time-in-force and GTX post-only detection as the USDT-margined builder.
                    if (symbol.OrderTypes?.Contains("LIMIT") ?? false)
                    {
                        if (symbol.TimeInForce?.Contains("GTC") ?? false)
                        {
                            newSWInstrument.SupportedTimeInForce.Add(MITEVEX.Models.EngineModels.TimeInForce.GTC);
                        }

                        if (symbol.TimeInForce?.Contains("IOC") ?? false)
                        {
                            newSWInstrument.SupportedTimeInForce.Add(MITEVEX.Models.EngineModels.TimeInForce.IOC);
                        }

                        if (symbol.TimeInForce?.Contains("FOK") ?? false)
                        {
                            newSWInstrument.SupportedTimeInForce.Add(MITEVEX.Models.EngineModels.TimeInForce.FOK);
                        }

                        if (symbol.TimeInForce?.Contains("GTX") ?? false)
                        {
                            newSWInstrument.PostOnlySupported = true;
                        }
                    }

                    newSWInstrument.ReduceOnlyMarketSupported = true;
                    newSWInstrument.ReduceOnlyTIFSupported.Add(MITEVEX.Models.EngineModels.TimeInForce.GTC);
                    newSWInstrument.ReduceOnlyTIFSupported.Add(MITEVEX.Models.EngineModels.TimeInForce.IOC);
                    newSWInstrument.ReduceOnlyTIFSupported.Add(MITEVEX.Models.EngineModels.TimeInForce.FOK);

                    if (symbol.OrderTypes?.Contains("MARKET") ?? false)
                    {
                        newSWInstrument.MarketOrdersSupported = true;
                    }

                    // No special conversion instrument is created for coin-margined contracts;
                    // only display currencies are set.
                    await SetDerivativeDisplayBaseCurrency(newSWInstruments, newSWInstrument);

                    if (!newSWInstruments.TryAdd(newSWInstrument.SymbolSW, newSWInstrument))
                    {
                        await Logger.Warn("There is a duplicate Coin-M instrument with symbolSW " + newSWInstrument.SymbolSW + " in " + nameof(BinanceBob) + ". You might want to look at how to ensure uniqueness for symbolSW.");
                    }
                }
                catch (Exception e)
                {
                    await Logger.LogDebugMessageOnce(e.Message);
                    await Logger.LogWarningMessageOnce($"Could not create {nameof(Models.Public.SWInstrument)} for {symbol.Symbol} on {ExchangeName}. Any data associated with this instrument will be unavailable");
                }
            }
        }

        /// <summary>
        /// The dummy symbol stands for all spot conversion prices at once and is served by one
        /// all-symbols mini ticker stream; any other symbol is handled per instrument.
        /// </summary>
        internal override async Task SubscribeToCurrencyConverterPrice(SWSubscribeType subscribeType, string symbolSW, Func<CurrencyConverterPrice, Task> callBack)
        {
            if (symbolSW == BinanceStatics.DummyCurrencyConverterSymbolSW)
            {
                if (subscribeType == SWSubscribeType.Subscribe)
                {
                    // The first subscriber creates the callback set and opens the mini ticker
                    // stream; later subscribers only join the set, so the stream is opened at most
                    // once while the entry exists.
                    if (!_currencyConverterSubscribers.TryGetValue(BinanceStatics.DummyCurrencyConverterSymbolSW, out var callBacks))
                    {
                        callBacks = new ConcurrentCollections.ConcurrentHashSet<Func<CurrencyConverterPrice, Task>>() { callBack };
                        _currencyConverterSubscribers.TryAdd(symbolSW, callBacks);
                        await BinanceMarketDataProvider.SubscribeToAllSpotMiniPriceTickers(subscribeType, OnSpotMiniPriceTicker);
                    }
                    else
                    {
                        // The set ignores duplicate callbacks, so subscribing the same callback
                        // twice registers it once.
                        if (!callBacks.Contains(callBack))
                        {
                            callBacks.Add(callBack);
                        }

                        // Replays every cached converter price so a late subscriber gets current
                        // values; this goes through NotifyCurrencyConverterPrices and so also
                        // reaches every callback registered earlier.
                        foreach (var getCCP in _currencyConverterPrices.Values)
                        {
                            await NotifyCurrencyConverterPrices(getCCP);
                        }
                    }
                }
                else
                {
                    // Unsubscribing an unknown key does nothing.
                    if (!_currencyConverterSubscribers.TryGetValue(symbolSW, out var callBacks))
                    {
                        return;
                    }

                    if (callBacks.Contains(callBack))
                    {
                        callBacks.TryRemove(callBack);
                    }

                    // The entry is removed once its last callback is gone, so the next subscribe
                    // takes the first-subscriber path again.
                    if (callBacks.Count == 0)
                    {
                        _currencyConverterSubscribers.TryRemove(symbolSW, out _);
                    }
                }
            }
            else
            {
                // An unknown symbol logs one warning and returns without subscribing.
                if (!TryGetSWInstrumentInternal(symbolSW, out var swInstrument))
                {
                    await Logger.LogWarningMessageOnce("Could not retrieve SWInstrument from symbolSW " + symbolSW + " on Exchange " + ExchangeName.ToString());

                    return;
                }

                // Non-tradeable spot instruments flagged for conversion have no spot market, so
                // they are priced from the USDT-margined mark price stream of the same exchange
                // symbol.
                if (swInstrument.InstrumentKind == InstrumentKind.Spot && swInstrument.SWInstrumentTradeable == false && swInstrument.DerivativeUnderlyingForCurrencyConversion == true)
                {
                    await SubscribeToGenericMarketDataTopicWithoutBuffer(_currencyConverterSubscribers, subscribeType, symbolSW, callBack, SubscribeToUSDTMarkPricesForCCInternal, _currencyConverterPrices);
                }
                else if (swInstrument.InstrumentKind != InstrumentKind.Spot || swInstrument.SWInstrumentTradeable == false)
                {
                    await Logger.LogWarningMessageOnce("Binance: Request for unknown currencyConverter subscription: " + symbolSW);
                }
            }
        }

        private Task SubscribeToUSDTMarkPricesForCCInternal(SWSubscribeType subscribeType, Models.Public.SWInstrument swi)
        {
            // The spot instrument's exchange symbol is used as the USDT-margined symbol, which
            // works for the special instruments because their SymbolExchange is base plus quote.
            return BinanceMarketDataProvider.SubscribeToUSDTMarginedMarkPriceStream(subscribeType, swi.SymbolExchange, OnUSDTMarginedMarkPricesForCurrencyConverter);
        }

        private async Task OnUSDTMarginedMarkPricesForCurrencyConverter(Binance_Futures_MarkPriceStream mp)
        {
            // Resolved as Spot, not USDT-margined, so the price lands on the conversion instrument
            // rather than on the contract that shares the exchange symbol.
            var ues = new UniqueExchangeSymbol(mp.Symbol, ExchangeInstrumentKind.Spot);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString() + ". CurrencyConverterPrices might not be available for this instrument.");
            }

            if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out CurrencyConverterPrice ccp))
            {
                ccp = new CurrencyConverterPrice
                {
                    BobId = Id,
                    BaseCurrency = swInstrument.BaseCurrency,
                    QuoteCurrency = swInstrument.QuoteCurrency,
                    SymbolSW = swInstrument.SymbolSW,
                };

                // Unlike the mini ticker path, a new entry is cached here, so it is replayed to
                // later dummy subscribers.
                _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccp);
            }

            // The index price, not the mark price, is used as the conversion rate.
            if (mp.IndexPrice.HasValue)
            {
                // Notifies only when the index price actually changed, so identical consecutive
                // stream messages produce no callbacks.
                if (ccp.LastPrice != mp.IndexPrice.Value)
                {
                    ccp.LastPrice = mp.IndexPrice.Value;
                    await NotifyCurrencyConverterPrices(ccp);
                }
            }
        }

        protected override async Task SubscribeToPricesInternal(SWSubscribeType subscribeType, Models.Public.SWInstrument swInstrument)
        {
            // Spot prices come from the 24h ticker's close; futures combine their 24h ticker for
            // the last price with the mark price stream for mark and index prices, both writing
            // into the same cached SWPrice.
            switch (swInstrument.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    await BinanceMarketDataProvider.SubscribeToSpot24HrTickerStream(subscribeType, swInstrument.SymbolExchange, OnSpot24HrTickerForSWPrices);
                    break;
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    await BinanceMarketDataProvider.SubscribeToUSDTMargined24HrTickerStream(subscribeType, swInstrument.SymbolExchange, OnUSDTMargined24HrTickerForSWPrices);
                    await BinanceMarketDataProvider.SubscribeToUSDTMarginedMarkPriceStream(subscribeType, swInstrument.SymbolExchange, OnUSDTMarkPriceForSWPrices);
                    break;
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    await BinanceMarketDataProvider.SubscribeToCoinMargined24HrTickerStream(subscribeType, swInstrument.SymbolExchange, OnCoinMargined24HrTickerForSWPrices);
                    await BinanceMarketDataProvider.SubscribeToCoinMarginedMarkPriceStream(subscribeType, swInstrument.SymbolExchange, OnCoinMarginedMarkPriceForSWPrices);
                    break;
                default:
                    throw new NotImplementedException("Unhandled " + nameof(ExchangeInstrumentKind) + " in " + nameof(BinanceBob) + " when trying to subscribe to " + nameof(SWPrice) + "s.");
            }
        }

        protected override async Task SubscribeToTradesInternal(SWSubscribeType subscribeType, Models.Public.SWInstrument swInstrument)
        {
            // Spot subscribes to individual trades; both futures kinds subscribe to aggregate
            // trades and share HandleSharedDerivativesTrades.
            switch (swInstrument.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    await BinanceMarketDataProvider.SubscribeToSpotTrades(subscribeType, swInstrument.SymbolExchange, HandleSpotTrades);
                    break;
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    await BinanceMarketDataProvider.SubscribeToUsdtMarginedTrades(subscribeType, swInstrument.SymbolExchange, OnUSDTMarginedTrade);
                    break;
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    await BinanceMarketDataProvider.SubscribeToCoinMarginedTrades(subscribeType, swInstrument.SymbolExchange, OnCoinMarginedTrade);
                    break;
                default:
                    throw new NotImplementedException("Unhandled " + nameof(ExchangeInstrumentKind) + " in " + nameof(BinanceBob) + " when trying to subscribe to " + nameof(SWTrade) + "s.");
            }
        }

        protected override async Task SubscribeToBBOInternal(SWSubscribeType subscribeType, Models.Public.SWInstrument swInstrument)
        {
            // Spot best bid and offer are taken from the 24h ticker stream, which carries them;
            // futures use their dedicated book ticker streams.
            switch (swInstrument.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    await BinanceMarketDataProvider.SubscribeToSpot24HrTickerStream(subscribeType, swInstrument.SymbolExchange, OnSpot24HrTickerForSWBBOs);
                    break;
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    await BinanceMarketDataProvider.SubscribeToUSDTMarginedBookTicker(subscribeType, swInstrument.SymbolExchange, OnUSDTMarginedBookTicker);
                    break;
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    await BinanceMarketDataProvider.SubscribeToCoinMarginedBookTicker(subscribeType, swInstrument.SymbolExchange, OnCoinMarginedBookTicker);
                    break;
                default:
                    throw new NotImplementedException("Unhandled " + nameof(ExchangeInstrumentKind) + " in " + nameof(BinanceBob) + " when trying to subscribe to " + nameof(BBO) + ".");
            }
        }

        protected override async Task SubscribeToTradeMetadataInternal(SWSubscribeType subscribeType, Models.Public.SWInstrument swInstrument)
        {
            switch (swInstrument.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    await BinanceMarketDataProvider.SubscribeToSpot24HrTickerStream(subscribeType, swInstrument.SymbolExchange, OnSpot24HrTickerForSWTradeMeta);
                    break;
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    // Open interest has no stream here, so one REST request fills it immediately
                    // on subscribe; afterwards the minute timer refreshes it through
                    // GetOpenInterestForSubscribersAndUpdate.
                    if (subscribeType == SWSubscribeType.Subscribe)
                    {
                        var oi = await BinanceMarketDataProvider.GetUSDTMarginedOpenInterest(swInstrument.SymbolExchange);
                        await OnUSDTMarginedOpenInterest(oi);
                    }

                    await BinanceMarketDataProvider.SubscribeToUSDTMargined24HrTickerStream(subscribeType, swInstrument.SymbolExchange, OnUSDTMargined24HrTickerForSWTradeMeta);
                    // The mark price stream supplies funding rates or implied funding cost for the
                    // metadata, see OnFuturesMarkPriceForSWTradeMeta.
                    await BinanceMarketDataProvider.SubscribeToUSDTMarginedMarkPriceStream(subscribeType, swInstrument.SymbolExchange, OnUSDTMarginedMarkPriceForSWTradeMeta);
                    break;
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    if (subscribeType == SWSubscribeType.Subscribe)
                    {
                        var oi = await BinanceMarketDataProvider.GetCoinMarginedOpenInterest(swInstrument.SymbolExchange);
                        await OnCoinMarginedOpenInterest(oi);
                    }

                    await BinanceMarketDataProvider.SubscribeToCoinMargined24HrTickerStream(subscribeType, swInstrument.SymbolExchange, OnCoinMargined24HrTickerForSWTradeMeta);
                    await BinanceMarketDataProvider.SubscribeToCoinMarginedMarkPriceStream(subscribeType, swInstrument.SymbolExchange, OnCoinMarginedMarkPriceForSWTradeMeta);
                    break;
                default:
                    throw new NotImplementedException("Unhandled " + nameof(ExchangeInstrumentKind) + " in " + nameof(BinanceBob) + " when trying to subscribe to SWTradeMetadata.");
            }
        }

        protected override async Task SubscribeToFullOrderBookInternal(SWSubscribeType subscribeType, Models.Public.SWInstrument swInstrument)
        {
            // Each kind builds its book, opens the diff stream, waits briefly for buffered diffs
            // and then bootstraps from a REST snapshot.
            switch (swInstrument.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    await SubscribeToFullSpotOrderBook(subscribeType, swInstrument);
                    break;
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    await SubscribeToFullUSDTMarginedOrderBook(subscribeType, swInstrument);
                    break;
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    await SubscribeToFullCoinMarginedOrderBook(subscribeType, swInstrument);
                    break;
                default:
                    throw new NotImplementedException("Unhandled " + nameof(ExchangeInstrumentKind) + " in " + nameof(BinanceBob) + " when trying to subscribe to Orderbook.");
            }
        }

        /// <summary>
        /// The stream is opened before the snapshot is fetched, so diffs arriving while the
        /// snapshot is in flight are buffered and can be chained onto it instead of being lost.
        /// </summary>
        private async Task SubscribeToFullSpotOrderBook(SWSubscribeType subscribeType, Models.Public.SWInstrument swInstrument)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                // A repeat subscribe reuses the existing book; the book must exist before the
                // stream opens because HandleFullSpotOrderBookMessage drops messages for symbols
                // without a book.
                if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase orderBook))
                {
                    // RefreshFullOrderBook is handed to the book as the callback through which it
                    // can ask for a fresh snapshot.
                    orderBook = new FixedSizedDoublyLinkedListDictionaryOrderBook(Id, ExchangeName, ExchangeSite, swInstrument.SymbolExchange, swInstrument.ExchangeInstrumentKind, swInstrument.SymbolSW, _fullSpotOrderBookSize, swInstrument.DefaultQuantityCurrencyType, true, RefreshFullOrderBook, Logger, false);
                    _fullOrderBooks.TryAdd(swInstrument.SymbolSW, orderBook);
                }

                await BinanceMarketDataProvider.SubscribeToSpotOrderBook(subscribeType, swInstrument.SymbolExchange, HandleFullSpotOrderBookMessage);

                // Polls every 100 ms, at most 100 times (about 10 seconds), until the first diff
                // is queued; after the last attempt it fetches the snapshot anyway.
                for (int i = 0; i < 100; i++)
                {
                    if (!_fullOrderBookFIFOQueues.TryGetValue(swInstrument.SymbolSW, out ConcurrentQueue<Binance_Diff_Depth_OrderBook> q))
                    {
                        await Task.Delay(100);
                        continue;
                    }
                    else
                    {
                        if (q.Count > 0)
                        {
                            break;
                        }
                        else
                        {
                            await Task.Delay(100);
                            continue;
                        }
                    }
                }

                // Processing the snapshot sets the last update id, after which diffs that chain
                // onto it are applied.
                var obs = await BinanceMarketDataProvider.GetSpotOrderBook(swInstrument.SymbolExchange, _fullSpotOrderBookSize);
                await ProcessFullSpotOrderBookSnapshot(obs);
            }
            else
            {
                // Unsubscribes the stream before dropping the book, so late messages find no book
                // and return early.
                await BinanceMarketDataProvider.SubscribeToSpotOrderBook(subscribeType, swInstrument.SymbolExchange, HandleFullSpotOrderBookMessage);

                // The last-update-id entry is not removed here; a later resubscribe replaces it
                // when its snapshot is processed.
                _fullOrderBooks.TryRemove(swInstrument.SymbolSW, out _);
                _fullOrderBookFIFOQueues.TryRemove(swInstrument.SymbolSW, out _);
            }
        }

        private async Task SubscribeToFullUSDTMarginedOrderBook(SWSubscribeType subscribeType, Models.Public.SWInstrument swInstrument)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase orderBook))
                {
                    // The USDT-margined book is given a capacity of 1000, while the snapshot below
                    // asks for _fullDerivativeOrderBookSize rows.
                    orderBook = new FixedSizedDoublyLinkedListDictionaryOrderBook(Id, ExchangeName, ExchangeSite, swInstrument.SymbolExchange, swInstrument.ExchangeInstrumentKind, swInstrument.SymbolSW, 1000, swInstrument.DefaultQuantityCurrencyType, true, RefreshFullOrderBook, Logger, false);
                    _fullOrderBooks.TryAdd(swInstrument.SymbolSW, orderBook);
                }

                await BinanceMarketDataProvider.SubscribeToUSDTMarginedDiffDepthOrderBook(subscribeType, swInstrument.SymbolExchange, HandleUSDTMarginedDiffDepthOrderBookMessage);

                // Same wait as the spot path: up to 100 polls of 100 ms for the first buffered
                // diff.
                for (int i = 0; i < 100; i++)
                {
                    if (!_fullOrderBookFIFOQueues.TryGetValue(swInstrument.SymbolSW, out ConcurrentQueue<Binance_Diff_Depth_OrderBook> q))
                    {
                        await Task.Delay(100);
                        continue;
                    }
                    else
                    {
                        if (q.Count > 0)
                        {
                            break;
                        }
                        else
                        {
                            await Task.Delay(100);
                            continue;
                        }
                    }
                }

                var obs = await BinanceMarketDataProvider.GetUSDTMarginedOrderBook(swInstrument.SymbolExchange, _fullDerivativeOrderBookSize);
                // The kind is passed so the snapshot's symbol is resolved against USDT-margined
                // instruments.
                await ProcessFullDerivativeOrderBookSnapshot(obs, swInstrument.ExchangeInstrumentKind);
            }
            else
            {
                await BinanceMarketDataProvider.SubscribeToUSDTMarginedDiffDepthOrderBook(subscribeType, swInstrument.SymbolExchange, HandleUSDTMarginedDiffDepthOrderBookMessage);

                _fullOrderBooks.TryRemove(swInstrument.SymbolSW, out _);
                _fullOrderBookFIFOQueues.TryRemove(swInstrument.SymbolSW, out _);
            }
        }

        private async Task SubscribeToFullCoinMarginedOrderBook(SWSubscribeType subscribeType, Models.Public.SWInstrument swInstrument)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase orderBook))
                {
                    // Coin-margined books use _fullDerivativeOrderBookSize both for capacity and
                    // for the snapshot depth.
                    orderBook = new FixedSizedDoublyLinkedListDictionaryOrderBook(Id, ExchangeName, ExchangeSite, swInstrument.SymbolExchange, swInstrument.ExchangeInstrumentKind, swInstrument.SymbolSW, _fullDerivativeOrderBookSize, swInstrument.DefaultQuantityCurrencyType, true, RefreshFullOrderBook, Logger, false);
                    _fullOrderBooks.TryAdd(swInstrument.SymbolSW, orderBook);
                }

                await BinanceMarketDataProvider.SubscribeToCoinMarginedDiffDepthOrderBook(subscribeType, swInstrument.SymbolExchange, HandleCoinMarginedDiffDepthOrderBookMessage);

                // Same bounded wait for the first buffered diff before the snapshot is requested.
                for (int i = 0; i < 100; i++)
                {
                    if (!_fullOrderBookFIFOQueues.TryGetValue(swInstrument.SymbolSW, out ConcurrentQueue<Binance_Diff_Depth_OrderBook> q))
                    {
                        await Task.Delay(100);
                        continue;
                    }
                    else
                    {
                        if (q.Count > 0)
                        {
                            break;
                        }
                        else
                        {
                            await Task.Delay(100);
                            continue;
                        }
                    }
                }

                var obs = await BinanceMarketDataProvider.GetCoinMarginedOrderBook(swInstrument.SymbolExchange, _fullDerivativeOrderBookSize);
                await ProcessFullDerivativeOrderBookSnapshot(obs, swInstrument.ExchangeInstrumentKind);
            }
            else
            {
                await BinanceMarketDataProvider.SubscribeToCoinMarginedDiffDepthOrderBook(subscribeType, swInstrument.SymbolExchange, HandleCoinMarginedDiffDepthOrderBookMessage);

                _fullOrderBooks.TryRemove(swInstrument.SymbolSW, out _);
                _fullOrderBookFIFOQueues.TryRemove(swInstrument.SymbolSW, out _);
            }
        }

        protected override Task SubscribeToMarketCandlesInternal(SWSubscribeType subscribeType, Models.Public.SWInstrument swInstrument, MITEVEX.Models.SubscriptionModels.SWCandleSubscription sWCandleSubscription, ExchangeCandleSubscription exchangeCandleSubcription)
        {
            // Candle streams are selected by kind; the exchange-specific interval is already
            // resolved inside exchangeCandleSubcription.
            return swInstrument.ExchangeInstrumentKind switch
            {
                ExchangeInstrumentKind.Spot => BinanceMarketDataProvider.SubscribeToSpotKline(subscribeType, exchangeCandleSubcription, OnSpotKline),
                ExchangeInstrumentKind.USDTMarginedFuture => BinanceMarketDataProvider.SubscribeToUsdtMarginedKline(subscribeType, exchangeCandleSubcription, OnUSDTMarginedKline),
                ExchangeInstrumentKind.CoinMarginedFuture => BinanceMarketDataProvider.SubscribeToCoinMarginedKline(subscribeType, exchangeCandleSubcription, OnCoinMarginedKline),
                _ => throw new NotImplementedException("Unhandled " + nameof(ExchangeInstrumentKind) + " in " + nameof(BinanceBob) + " when trying to subscribe to SWMarketCandles."),
            };
        }

        /// <summary>
        /// Unknown symbols throw, so the error surfaces in the provider that invoked the callback
        /// rather than being logged here.
        /// </summary>
        private async Task OnSpot24HrTickerForSWPrices(Binance_Spot_24Hr_Ticker twenty4HourTicker)
        {
            var ues = new UniqueExchangeSymbol(twenty4HourTicker.Symbol, ExchangeInstrumentKind.Spot);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString());
            }

            // The placeholder null is overwritten on the next line, so after this pair the map
            // always holds the latest ticker.
            if (!_spot24HrTickerSubscriptions.ContainsKey(swInstrument.SymbolSW))
            {
                _spot24HrTickerSubscriptions.TryAdd(swInstrument.SymbolSW, null);
            }

            _spot24HrTickerSubscriptions[swInstrument.SymbolSW] = twenty4HourTicker;

            // An SWPrice is created and cached only while someone subscribes to prices for this
            // symbol.
            if (_swPriceSubscribers.TryGetValue(swInstrument.SymbolSW, out var callBacks))
            {
                if (!_swPrices.TryGetValue(swInstrument.SymbolSW, out SWPrice swPrice))
                {
                    swPrice = new SWPrice(ExchangeName, ExchangeSite, Id);
                    swPrice.SymbolSW = swInstrument.SymbolSW;
                    _swPrices.TryAdd(swPrice.SymbolSW, swPrice);
                }

                swPrice.LastPrice = twenty4HourTicker.Close;

                // IsDirty is checked after LastPrice is assigned and cleared after notifying, so
                // callbacks run only when the SWPrice reports a change.
                if (swPrice.IsDirty)
                {
                    await NotifyChanged(callBacks, swPrice);

                    swPrice.IsDirty = false;
                }
            }
        }

        /// <summary>
        /// Best bid and offer come from the 24h ticker; every message notifies subscribers, with no
        /// change check.
        /// </summary>
        private async Task OnSpot24HrTickerForSWBBOs(Binance_Spot_24Hr_Ticker twenty4HourTicker)
        {
            var ues = new UniqueExchangeSymbol(twenty4HourTicker.Symbol, ExchangeInstrumentKind.Spot);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + MarketDataProvider.Requestor.Key.ExchangeName.ToString());
            }

            if (!_bbos.TryGetValue(swInstrument.SymbolSW, out BBO bbo))
            {
                bbo = new BBO(ExchangeName, ExchangeSite, Id);
                bbo.SymbolExchange = swInstrument.SymbolExchange;
                bbo.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                bbo.SymbolSW = swInstrument.SymbolSW;
                bbo.SizeCurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;

                // A new BBO is cached only when the first ticker has all four values; otherwise it
                // is filled and sent but not cached, and the next message builds another one.
                if (twenty4HourTicker.BestBidPrice != null && twenty4HourTicker.BestBidQuantity != null && twenty4HourTicker.BestAskPrice != null && twenty4HourTicker.BestAskQuantity != null)
                {
                    _bbos.TryAdd(bbo.SymbolSW, bbo);
                }
            }

            bbo.DateTimeUTC = TimeUtils.DateTimeFromMilliseconds(twenty4HourTicker.EventTime);
            // Each side is copied only when present, so a cached BBO keeps its previous value for
            // any field missing from a later ticker.
            if (twenty4HourTicker.BestBidPrice != null)
            {
                bbo.Bid = twenty4HourTicker.BestBidPrice.Value;
            }

            if (twenty4HourTicker.BestBidQuantity != null)
            {
                bbo.BidSize = twenty4HourTicker.BestBidQuantity.Value;
            }

            if (twenty4HourTicker.BestAskPrice != null)
            {
                bbo.Offer = twenty4HourTicker.BestAskPrice.Value;
            }

            if (twenty4HourTicker.BestAskQuantity != null)
            {
                bbo.OfferSize = twenty4HourTicker.BestAskQuantity.Value;
            }

            if (_bboSubscribers.TryGetValue(swInstrument.SymbolSW, out var callBacks))
            {
                await NotifyChanged(callBacks, bbo.GetDTO());
            }
        }

        private async Task OnSpot24HrTickerForSWTradeMeta(Binance_Spot_24Hr_Ticker twenty4HourTicker)
        {
            var ues = new UniqueExchangeSymbol(twenty4HourTicker.Symbol, ExchangeInstrumentKind.Spot);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + MarketDataProvider.Requestor.Key.ExchangeName.ToString());
            }

            // Metadata is created and cached even when nobody subscribes, so later subscribers and
            // the other metadata handlers share one object.
            if (!_swTradeMetadata.TryGetValue(swInstrument.SymbolSW, out SWTradeMetadatum swTradeMetadatum))
            {
                swTradeMetadatum = new SWTradeMetadatum(ExchangeName, ExchangeSite, Id);
                swTradeMetadatum.SymbolSW = swInstrument.SymbolSW;
                swTradeMetadatum.SymbolExchange = swInstrument.SymbolExchange;
                _swTradeMetadata.TryAdd(swTradeMetadatum.SymbolSW, swTradeMetadatum);
            }

            swTradeMetadatum.High24Hr = twenty4HourTicker.High;
            swTradeMetadatum.Low24Hr = twenty4HourTicker.Low;
            // The percentage is turned into a fraction, e.g. 2.5 becomes 0.025.
            swTradeMetadatum.Change24Hr = twenty4HourTicker.PriceChangePct / 100;
            // Spot volume is always the base asset volume.
            swTradeMetadatum.Volume24HrInDefaultCurrency = twenty4HourTicker.TotalTradedBaseAssetVolume;

            if (_swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW, out var callBacks))
            {
                await NotifyChangedForTradeMetadatumWithCurrencyConversions(callBacks, swTradeMetadatum.GetDTO());
            }
        }

        /// <summary>
        /// Handles one batch of mini tickers from the all-symbols stream; unknown symbols are
        /// logged once and skipped instead of aborting the rest of the batch.
        /// </summary>
        private async Task OnSpotMiniPriceTicker(List<Binance_Symbol_Mini_Ticker> miniTickers)
        {
            foreach (var mt in miniTickers)
            {
                var ues = new UniqueExchangeSymbol(mt.Symbol, ExchangeInstrumentKind.Spot);
                if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
                {
                    await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString() + " when parsing mini Ticker information.");
                    continue;
                }

                // A new CurrencyConverterPrice built here is not stored in
                // _currencyConverterPrices, so cached entries come only from the other converter
                // paths.
                if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out CurrencyConverterPrice ccp))
                {
                    ccp = new CurrencyConverterPrice
                    {
                        BobId = Id,
                        SymbolSW = swInstrument.SymbolSW,
                        BaseCurrency = swInstrument.BaseCurrency,
                        QuoteCurrency = swInstrument.QuoteCurrency,
                    };
                }

                // Close and base volume are copied only when present; a reused cached entry keeps
                // its prior values for missing fields.
                if (mt.Close.HasValue)
                {
                    ccp.LastPrice = mt.Close.Value;
                }

                if (mt.BaseAssetVolume.HasValue)
                {
                    ccp.BaseCurrency24HrVolume = mt.BaseAssetVolume.Value;
                }

                // Notified on every mini ticker entry, changed or not.
                await NotifyCurrencyConverterPrices(ccp);
            }
        }

        private async Task HandleSpotTrades(Binance_Spot_Trade trade)
        {
            var ues = new UniqueExchangeSymbol(trade.Symbol, ExchangeInstrumentKind.Spot);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString() + " when parsing trade information.");
                return;
            }

            var swTrade = new SWTrade();
            swTrade.BobId = Id;
            swTrade.ExchangeName = ExchangeName;
            swTrade.SymbolSW = swInstrument.SymbolSW;
            swTrade.SymbolExchange = trade.Symbol;
            swTrade.DateTimeUTC = TimeUtils.DateTimeFromMilliseconds(trade.TradeTime);
            // BuyerMarketMaker true means the buyer's order was resting, so the aggressor sold;
            // that maps to Sell, otherwise Buy.
            swTrade.BuySell = trade.BuyerMarketMaker ? BuySell.Sell : BuySell.Buy;
            swTrade.TradeID = (trade.TradeId).ToString();

            if (trade.Price != null)
            {
                swTrade.Price = trade.Price.Value;
            }

            if (trade.Quantity != null)
            {
                swTrade.Volume = trade.Quantity.Value;
            }

            // cache swtrade for later
            _swTrades.AddOrUpdate(swTrade.SymbolSW, swTrade, (key, oldValue) => swTrade);

            if (_swTradeSubscribers.TryGetValue(swInstrument.SymbolSW, out var callBacks))
            {
                await NotifyChanged(callBacks, swTrade.GetDTO());
            }
        }

        private async Task OnSpotKline(Binance_Kline kline)
        {
            await HandleSharedKline(kline, ExchangeInstrumentKind.Spot);
        }

        /// <summary>
        /// Spot diffs chain when a diff's FirstUpdateId is exactly the last applied id plus one;
        /// e.g. with last id 100 a diff 101..105 is applied at once, while a diff starting at 103
        /// is queued and the queue is then drained.
        /// </summary>
        public async Task HandleFullSpotOrderBookMessage(Binance_Diff_Depth_OrderBook ou)
        {
            var ues = new UniqueExchangeSymbol(ou.Symbol, ExchangeInstrumentKind.Spot);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString());
            }

            // No book means the symbol is not subscribed or was just unsubscribed, so the message
            // is dropped.
            if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase orderBook))
            {
                return;
            }

            if (!_fullOrderBookFIFOQueues.TryGetValue(swInstrument.SymbolSW, out ConcurrentQueue<Binance_Diff_Depth_OrderBook> fifoQueue))
            {
                fifoQueue = new ConcurrentQueue<Binance_Diff_Depth_OrderBook>();
                _fullOrderBookFIFOQueues.TryAdd(swInstrument.SymbolSW, fifoQueue);
            }

            // Without a stored id no snapshot has been processed yet, so the diff is only buffered
            // for the later drain.
            if (_fullOrderBookLastUpdateIds.TryGetValue(swInstrument.SymbolSW, out long lastUpdatedId))
            {
                if (ou.FirstUpdateId == lastUpdatedId + 1)
                {
                    await ProcessFullSpotOrderBookDelta(ou, orderBook, swInstrument);
                }
                else
                {
                    await EnqueueFullSpotOrderBookUpdateAndDoHouseKeeping(fifoQueue, ou, swInstrument.SymbolExchange);

                    await ProcessFullSpotOrderBookDeltasFromQueue(fifoQueue, orderBook, lastUpdatedId, swInstrument);
                }
            }
            else
            {
                await EnqueueFullSpotOrderBookUpdateAndDoHouseKeeping(fifoQueue, ou, swInstrument.SymbolExchange);
            }
        }

        /// <summary>
        /// Appends the diff and keeps the queue bounded and ordered; it returns a completed task
        /// because all the work here is synchronous and the snapshot runs in the background.
        /// </summary>
        private Task EnqueueFullSpotOrderBookUpdateAndDoHouseKeeping(ConcurrentQueue<Binance_Diff_Depth_OrderBook> fifoQueue, Binance_Diff_Depth_OrderBook ou, string symbolExchange)
        {
            // enqueue and do houskeeping
            fifoQueue.Enqueue(ou);

            // Triggers once the queue exceeds 45 entries: the five with the highest FirstUpdateId
            // are kept and a fresh snapshot is fetched, since a queue this long means the chain is
            // broken.
            if (fifoQueue.Count > _fifoQueueLimit - 5)
            {
                var bosToProcess = fifoQueue.OrderByDescending(x => x.FirstUpdateId).Take(5).ToList();
                // Empties the queue entirely before the kept entries are re-added.
                do { } while (fifoQueue.TryDequeue(out _));

                // put back into queue in ascending order
                foreach (var bo in bosToProcess.OrderBy(x => x.FirstUpdateId))
                {
                    fifoQueue.Enqueue(bo);
                }

                // Fire-and-forget so the stream handler is not blocked by REST; the snapshot
                // resets the last id, and the kept diffs are chained on at the next drain. Errors
                // are logged and a failing logger is swallowed.
                _ = Task.Run(async () =>
                {
                    try
                    {
                        var snapshot = await BinanceMarketDataProvider.GetSpotOrderBook(symbolExchange, _fullSpotOrderBookSize);
                        await ProcessFullSpotOrderBookSnapshot(snapshot);
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            await Logger.Error(ex, nameof(EnqueueFullSpotOrderBookUpdateAndDoHouseKeeping));
                        }
                        catch (Exception)
                        {
                        }
                    }
                });
            }

            // Above 25 entries the whole queue is re-sorted by FirstUpdateId so the peek-based
            // drain always sees the oldest diff first; just after a trim the queue holds 5 and
            // this step is skipped.
            if (fifoQueue.Count > _fifoQueueLimit / 2)
            {
                var oldbosToProcess = fifoQueue.OrderBy(x => x.FirstUpdateId).ToList();
                do { } while (fifoQueue.TryDequeue(out _));

                // put back into queue in ascending order
                foreach (var bo in oldbosToProcess)
                {
                    fifoQueue.Enqueue(bo);
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Applies one diff to the book: rows become OrderBookEntry lists, size-zero rows delete
        /// levels and the rest insert or update, with bids before offers and deletes before
        /// upserts. A false from the book aborts without recording the id, so the next diff no
        /// longer chains and goes through the queue.
        /// </summary>
        public async Task ProcessFullSpotOrderBookDelta(Binance_Diff_Depth_OrderBook ou, OrderBookBase orderBook, Models.Public.SWInstrument swInstrument)
        {
            int bidsLength = 0;

            if (ou.Bids != null)
            {
                // Each side is an n×2 array of nullable price and size; GetLength(0) is the row
                // count, and a null side counts as zero rows.
                bidsLength = ou.Bids.GetLength(0);
            }

            var bids = new List<OrderBookEntry>(bidsLength);

            for (int i = 0; i < bidsLength; i++)
            {
                decimal value = default;

                // Rows with a null price or null size are skipped rather than applied as zero.
                if (ou.Bids![i, 0] != null)
                {
                    value = ou.Bids[i, 0].Value;
                }
                else
                {
                    continue;
                }

                decimal size = default;

                if (ou.Bids[i, 1] != null)
                {
                    size = ou.Bids[i, 1].Value;
                }
                else
                {
                    continue;
                }

                bids.Add(new OrderBookEntry { Price = value, Size = size });
            }

            int asksLength = 0;

            if (ou.Asks != null)
            {
                asksLength = ou.Asks.GetLength(0);
            }

            var offers = new List<OrderBookEntry>(asksLength);

            for (int i = 0; i < asksLength; i++)
            {
                decimal value = default;

                if (ou.Asks![i, 0] != null)
                {
                    value = ou.Asks[i, 0].Value;
                }
                else
                {
                    continue;
                }

                decimal size = default;

                if (ou.Asks[i, 1] != null)
                {
                    size = ou.Asks[i, 1].Value;
                }
                else
                {
                    continue;
                }

                offers.Add(new OrderBookEntry { Price = value, Size = size });
            }

            // Spot diffs are stamped with their EventTime in milliseconds.
            var timeStamp = TimeUtils.DateTimeFromMilliseconds(ou.EventTime);

            // A size of 0 is the exchange's signal to remove that price level.
            var deleteBids = bids.Where(b => b.Size == 0).ToList();

            foreach (var orderBookEntry in deleteBids)
            {
                if (!await orderBook.DeleteBid(orderBookEntry, timeStamp))
                {
                    // Any rejected step aborts the rest of the diff, leaving the book partly
                    // updated and the last id unchanged.
                    return;
                }
            }

            var deleteAsks = offers.Where(b => b.Size == 0).ToList();

            foreach (var orderBookEntry in deleteAsks)
            {
                if (!await orderBook.DeleteOffer(orderBookEntry, timeStamp))
                {
                    return;
                }
            }

            var updateBids = bids.Where(b => b.Size != 0).ToList();

            foreach (var orderBookEntry in updateBids)
            {
                if (!await orderBook.InsertOrUpdateBid(orderBookEntry, timeStamp))
                {
                    return;
                }
            }

            var updateAsks = offers.Where(b => b.Size != 0).ToList();

            foreach (var orderBookEntry in updateAsks)
            {
                if (!await orderBook.InsertOrUpdateOffer(orderBookEntry, timeStamp))
                {
                    return;
                }
            }

            // Recorded only after every step succeeded, so the id always marks the last fully
            // applied diff.
            _fullOrderBookLastUpdateIds.AddOrUpdate(orderBook.SymbolSW, ou.FinalUpdateId, (oldKey, oldValue) => ou.FinalUpdateId);

            // Subscribers receive a snapshot of the whole book after every applied diff.
            await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, swInstrument, orderBook);
        }

        /// <summary>
        /// Drains queued spot diffs against lastUpdatedId: stale ones are dropped, one that covers
        /// lastUpdatedId + 1 is applied and the id is reread, and a gap stops the loop; e.g. with
        /// id 100, a queue of 95..99, 98..104, 105..110, 112..120 drops the first, applies the next
        /// two and stops at 112.
        /// </summary>
        public async Task ProcessFullSpotOrderBookDeltasFromQueue(ConcurrentQueue<Binance_Diff_Depth_OrderBook> fifoQueue, OrderBookBase orderBook, long lastUpdatedId, Models.Public.SWInstrument swInstrument)
        {
            while (true)
            {
                if (!fifoQueue.TryPeek(out Binance_Diff_Depth_OrderBook delta))
                {
                    break;
                }

                // pop deltas that are older or equal to the snapshot, wait for new ones to arrive
                if (delta.FinalUpdateId <= lastUpdatedId)
                {
                    fifoQueue.TryDequeue(out _);
                }
                else
                {
                    // found delta that is the direct follow up to the snapshot
                    // Take the delta only if it's not in the future and if it's the successor of the last processed update (in case of websocket missed messages or something
                    if (delta.FirstUpdateId <= lastUpdatedId + 1 && delta.FinalUpdateId >= lastUpdatedId + 1)
                    {
                        fifoQueue.TryDequeue(out delta);

                        await ProcessFullSpotOrderBookDelta(delta, orderBook, swInstrument);

                        // keep track of last updated ID
                        _fullOrderBookLastUpdateIds.TryGetValue(orderBook.SymbolSW, out lastUpdatedId);
                    }
                    else
                    {
                        // A gap leaves the remaining diffs queued until more arrive or
                        // housekeeping fetches a new snapshot.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the book's contents with a REST snapshot; it throws for unknown symbols or a
        /// missing book, which occurs when a background snapshot finishes after the symbol was
        /// unsubscribed.
        /// </summary>
        private async Task ProcessFullSpotOrderBookSnapshot(Binance_OrderBook obs)
        {
            var ues = new UniqueExchangeSymbol(obs.Symbol, ExchangeInstrumentKind.Spot);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString());
            }

            // pull corresponding orderbook
            if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase orderBook))
            {
                throw new Exception("Could not find orderBook to bootstrap.");
            }

            int bidsLength = 0;

            if (obs.Bids != null)
            {
                bidsLength = obs.Bids.GetLength(0);
            }

            var bids = new List<OrderBookEntry>(bidsLength);

            // Rows beyond _fullSpotOrderBookSize are ignored for each side.
            int iterations = 0;

            // append the snapshot to the current order book
            for (; iterations < Math.Min(bidsLength, _fullSpotOrderBookSize); iterations++)
            {
                decimal value = default;

                if (obs.Bids![iterations, 0] != null)
                {
                    value = obs.Bids[iterations, 0].Value;
                }
                else
                {
                    continue;
                }

                decimal size = default;

                if (obs.Bids[iterations, 1] != null)
                {
                    size = obs.Bids[iterations, 1].Value;
                }
                else
                {
                    continue;
                }

                bids.Add(new OrderBookEntry { Price = value, Size = size });
            }

            int asksLength = 0;

            if (obs.Asks != null)
            {
                asksLength = obs.Asks.GetLength(0);
            }

            var offers = new List<OrderBookEntry>(asksLength);

            iterations = 0;

            for (; iterations < Math.Min(asksLength, _fullSpotOrderBookSize); iterations++)
            {
                decimal value = default;

                if (obs.Asks![iterations, 0] != null)
                {
                    value = obs.Asks[iterations, 0].Value;
                }
                else
                {
                    continue;
                }

                decimal size = default;

                if (obs.Asks[iterations, 1] != null)
                {
                    size = obs.Asks[iterations, 1].Value;
                }
                else
                {
                    continue;
                }

                offers.Add(new OrderBookEntry { Price = value, Size = size });
            }

            var snapshotTime = SWDateTime.UTCNow;

            // The snapshot carries no timestamp information
            // We take the point in time when we process it as the timestamp information
            await orderBook.BootstrapOrderBookFromFullSnapShot(bids, offers, snapshotTime);
            
            // From now on a diff starting at LastUpdateId + 1 applies directly; queued diffs are
            // not drained here but on the next diff that does not chain.
            _fullOrderBookLastUpdateIds.AddOrUpdate(swInstrument.SymbolSW, obs.LastUpdateId, (oldKey, oldValue) => obs.LastUpdateId);

            // Subscribers get the bootstrapped book at once, before any diff is applied.
            await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, swInstrument, orderBook);
        }

        /// <summary>
        /// This and the following one-line handlers only bind the instrument kind, so one shared
        /// futures implementation serves both USDT-margined and coin-margined streams.
        /// </summary>
        private async Task OnUSDTMargined24HrTickerForSWPrices(Binance_Futures_24Hr_Ticker twenty4HourTicker)
        {
            await On24HrFuturesTickerForSWPrices(twenty4HourTicker, ExchangeInstrumentKind.USDTMarginedFuture);
        }

        private async Task OnUSDTMargined24HrTickerForSWTradeMeta(Binance_Futures_24Hr_Ticker twenty4HourTicker)
        {
            await On24HrFuturesTickerForSWTradeMeta(twenty4HourTicker, ExchangeInstrumentKind.USDTMarginedFuture);
        }

        private async Task OnUSDTMarkPriceForSWPrices(Binance_Futures_MarkPriceStream binanceMarkPrice)
        {
            await OnFuturesMarkPriceForSWPrices(binanceMarkPrice, ExchangeInstrumentKind.USDTMarginedFuture);
        }

        private async Task OnUSDTMarginedMarkPriceForSWTradeMeta(Binance_Futures_MarkPriceStream binanceMarkPrice)
        {
            await OnFuturesMarkPriceForSWTradeMeta(binanceMarkPrice, ExchangeInstrumentKind.USDTMarginedFuture);
        }

        private async Task OnUSDTMarginedBookTicker(Binance_Book_Ticker bookTicker)
        {
            await OnFuturesBookTickerForSWBBOs(bookTicker, ExchangeInstrumentKind.USDTMarginedFuture);
        }

        private async Task OnUSDTMarginedOpenInterest(Binance_Futures_Open_Interest oi)
        {
            await OnFuturesOpenInterest(oi, ExchangeInstrumentKind.USDTMarginedFuture);
        }

        private async Task OnUSDTMarginedTrade(Binance_Futures_AggregateTrade t)
        {
            await HandleSharedDerivativesTrades(t, ExchangeInstrumentKind.USDTMarginedFuture);
        }

        private async Task OnUSDTMarginedKline(Binance_Kline kline)
        {
            await HandleSharedKline(kline, ExchangeInstrumentKind.USDTMarginedFuture);
        }

        /// <summary>
        /// Resolves the symbol as USDT-margined and hands over to the shared derivative sequencing
        /// logic; unknown symbols throw.
        /// </summary>
        public async Task HandleUSDTMarginedDiffDepthOrderBookMessage(Binance_Diff_Depth_OrderBook ou)
        {
            // find corresponding swInstrument we cached before
            var ues = new UniqueExchangeSymbol(ou.Symbol, ExchangeInstrumentKind.USDTMarginedFuture);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString());
            }

            await HandleSharedDerivativeDiffDepthOrderBookMessage(ou, swInstrument);
        }

        /// <summary>
        /// Same as the spot price handler except that the raw ticker is not cached; LastPrice comes
        /// from the ticker close and notification depends on IsDirty.
        /// </summary>
        private async Task On24HrFuturesTickerForSWPrices(Binance_Futures_24Hr_Ticker twenty4HourTicker, ExchangeInstrumentKind exchangeInstrumentKind)
        {
            var ues = new UniqueExchangeSymbol(twenty4HourTicker.Symbol, exchangeInstrumentKind);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString());
            }

            if (_swPriceSubscribers.TryGetValue(swInstrument.SymbolSW, out var callBacks))
            {
                if (!_swPrices.TryGetValue(swInstrument.SymbolSW, out SWPrice swPrice))
                {
                    swPrice = new SWPrice(ExchangeName, ExchangeSite, Id);
                    swPrice.SymbolSW = swInstrument.SymbolSW;
                    _swPrices.TryAdd(swPrice.SymbolSW, swPrice);
                }

                swPrice.LastPrice = twenty4HourTicker.Close;

                if (swPrice.IsDirty)
                {
                    await NotifyChanged(callBacks, swPrice);
                    swPrice.IsDirty = false;
                }
            }
        }

        /// <summary>
        /// Shared trade metadata update for both futures kinds; change, high and low are copied,
        /// and the volume source depends on whether the contract is inverse.
        /// </summary>
        private async Task On24HrFuturesTickerForSWTradeMeta(Binance_Futures_24Hr_Ticker twenty4HourTicker, ExchangeInstrumentKind exchangeInstrumentKind)
        {
            var ues = new UniqueExchangeSymbol(twenty4HourTicker.Symbol, exchangeInstrumentKind);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + MarketDataProvider.Requestor.Key.ExchangeName.ToString());
            }

            if (!_swTradeMetadata.TryGetValue(swInstrument.SymbolSW, out SWTradeMetadatum swTradeMetadatum))
            {
                swTradeMetadatum = new SWTradeMetadatum(ExchangeName, ExchangeSite, Id);
                swTradeMetadatum.SymbolSW = swInstrument.SymbolSW;
                swTradeMetadatum.SymbolExchange = swInstrument.SymbolExchange;
                _swTradeMetadata.TryAdd(swTradeMetadatum.SymbolSW, swTradeMetadatum);
            }

            swTradeMetadatum.Change24Hr = twenty4HourTicker.PriceChangePct / 100;
            swTradeMetadatum.High24Hr = twenty4HourTicker.High;
            swTradeMetadatum.Low24Hr = twenty4HourTicker.Low;

            bool setVolToBased = false;

            // IsInverse() true with kind Perp or Future uses the quote-asset volume; every other
            // combination falls back to the base-asset volume.
            if (swInstrument.IsInverse())
            {
                if (swInstrument.InstrumentKind == InstrumentKind.Perp || swInstrument.InstrumentKind == InstrumentKind.Future)
                {
                    swTradeMetadatum.Volume24HrInDefaultCurrency = twenty4HourTicker.TotalTradedQuoteAssetVolume;
                }
                else
                {
                    setVolToBased = true;
                }
            }
            else
            {
                setVolToBased = true;
            }

            if (setVolToBased)
            {
                swTradeMetadatum.Volume24HrInDefaultCurrency = twenty4HourTicker.TotalTradedBaseAssetVolume;
            }

            if (_swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW, out var callBacks))
            {
                await NotifyChangedForTradeMetadatumWithCurrencyConversions(callBacks, swTradeMetadatum.GetDTO());
            }
        }

        /// <summary>
        /// Only runs while price subscribers exist; mark and index prices are copied when present,
        /// and callbacks fire only if the SWPrice reports a change.
        /// </summary>
        private async Task OnFuturesMarkPriceForSWPrices(Binance_Futures_MarkPriceStream binanceMarkPrice, ExchangeInstrumentKind exchangeInstrumentKind)
        {
            var ues = new UniqueExchangeSymbol(binanceMarkPrice.Symbol, exchangeInstrumentKind);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString());
            }

            if (_swPriceSubscribers.TryGetValue(swInstrument.SymbolSW, out var callBacks))
            {
                if (!_swPrices.TryGetValue(swInstrument.SymbolSW, out SWPrice swPrice))
                {
                    swPrice = new SWPrice(ExchangeName, ExchangeSite, Id);
                    swPrice.SymbolSW = swInstrument.SymbolSW;
                    _swPrices.TryAdd(swPrice.SymbolSW, swPrice);
                }

                if (binanceMarkPrice.MarkPrice != null)
                {
                    swPrice.MarkPrice = binanceMarkPrice.MarkPrice;
                }

                if (binanceMarkPrice.IndexPrice != null)
                {
                    swPrice.IndexPrice = binanceMarkPrice.IndexPrice;
                }

                if (swPrice.IsDirty)
                {
                    await NotifyChanged(callBacks, swPrice);

                    swPrice.IsDirty = false;
                }
            }
        }

        /// <summary>
        /// Keeps SWPrice current even without price subscribers, because the implied funding
        /// calculation below reads its LastPrice and IndexPrice; price subscribers are still
        /// notified here when the price is dirty.
        /// </summary>
        private async Task OnFuturesMarkPriceForSWTradeMeta(Binance_Futures_MarkPriceStream binanceMarkPrice, ExchangeInstrumentKind exchangeInstrumentKind)
        {
            var ues = new UniqueExchangeSymbol(binanceMarkPrice.Symbol, exchangeInstrumentKind);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + MarketDataProvider.Requestor.Key.ExchangeName.ToString());
            }

            if (!_swPrices.TryGetValue(swInstrument.SymbolSW, out SWPrice swPrice))
            {
                swPrice = new SWPrice(ExchangeName, ExchangeSite, Id);
                swPrice.SymbolSW = swInstrument.SymbolSW;
                _swPrices.TryAdd(swPrice.SymbolSW, swPrice);
            }

            if (binanceMarkPrice.MarkPrice != null)
            {
                swPrice.MarkPrice = binanceMarkPrice.MarkPrice;
            }

            if (binanceMarkPrice.IndexPrice != null)
            {
                swPrice.IndexPrice = binanceMarkPrice.IndexPrice;
            }

            if (_swPriceSubscribers.TryGetValue(swInstrument.SymbolSW, out var pricecallBacks))
            {
                if (swPrice.IsDirty)
                {
                    await NotifyChanged(pricecallBacks, swPrice);
                    swPrice.IsDirty = false;
                }
            }

            if (!_swTradeMetadata.TryGetValue(swInstrument.SymbolSW, out SWTradeMetadatum swTradeMetadatum))
            {
                swTradeMetadatum = new SWTradeMetadatum(ExchangeName, ExchangeSite, Id);
                swTradeMetadatum.SymbolSW = swInstrument.SymbolSW;
                swTradeMetadatum.SymbolExchange = swInstrument.SymbolExchange;
                _swTradeMetadata.TryAdd(swTradeMetadatum.SymbolSW, swTradeMetadatum);
            }

            // Perps carry a funding rate: the predicted rate, its derived APR and EIR, and the
            // next funding time in epoch milliseconds are stored.
            if (binanceMarkPrice.FundingRate.HasValue)
            {
                swTradeMetadatum.PredictedFundingRate = binanceMarkPrice.FundingRate.Value;

                swTradeMetadatum.PopulatePredictedAPR(swInstrument);

                swTradeMetadatum.PopulatePredictedEIR(swInstrument);

                swTradeMetadatum.PredictedFundingTimeUTC = TimeUtils.DateTimeFromMilliseconds(binanceMarkPrice.NextFundingTime);
            }
            else
            {
                // Dated futures have no funding rate, so an implied annual cost is derived from
                // the basis between last and index price over the time left to expiry.
                if (swInstrument.ExpiryDateTime != null && swInstrument.ExpiryDateTime != default)
                {
                    var timeLeft = (swInstrument.ExpiryDateTime.Value - SWDateTime.UTCNow).TotalMilliseconds;
                    var year = new TimeSpan(365, 0, 0, 0).TotalMilliseconds;

                    // Years to expiry on a 365-day year; an expired contract gives a non-positive
                    // value and the calculation is skipped.
                    var years = (decimal)(timeLeft / year);

                    if (swPrice.LastPrice != null && swPrice.IndexPrice != null && years > 0)
                    {
                        // Continuously compounded rate ln(last / index) / years, e.g. last 101,
                        // index 100 and half a year left give ln(1.01) / 0.5 ≈ 0.0199 per year;
                        // the log is taken in double and cast back to decimal.
                        var cc = (decimal)Math.Log((double)(swPrice.LastPrice.Value / swPrice.IndexPrice.Value)) / years;
                        swTradeMetadatum.ContinuouslyCompoundedImpliedFundingCostPerYear = cc;
                        // The continuously compounded figure is also converted to a simple rate by
                        // GetSimpleRateGivenContinuouslyCompoundedRate.
                        swTradeMetadatum.ImpliedFundingCostEIR = NumberUtils.GetSimpleRateGivenContinuouslyCompoundedRate(swTradeMetadatum.ContinuouslyCompoundedImpliedFundingCostPerYear.Value);
                    }
                }
            }

            if (_swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW, out var callBacks))
            {
                await NotifyChangedForTradeMetadatumWithCurrencyConversions(callBacks, swTradeMetadatum.GetDTO());
            }
        }

        /// <summary>
        /// Futures BBO from the book ticker, with the same caching rule as the spot version: cached
        /// on creation only when all four values are present, fields copied only when present, and
        /// subscribers notified on every message.
        /// </summary>
        private async Task OnFuturesBookTickerForSWBBOs(Binance_Book_Ticker bookTicker, ExchangeInstrumentKind exchangeInstrumentKind)
        {
            var ues = new UniqueExchangeSymbol(bookTicker.Symbol, exchangeInstrumentKind);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString());
            }

            if (!_bbos.TryGetValue(swInstrument.SymbolSW, out BBO bbo))
            {
                bbo = new BBO(ExchangeName, ExchangeSite, Id);
                bbo.SymbolExchange = swInstrument.SymbolExchange;
                bbo.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                bbo.SymbolSW = swInstrument.SymbolSW;
                bbo.SizeCurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;

                if (bookTicker.BestBidPrice != null && bookTicker.BestBidQuantity != null && bookTicker.BestAskPrice != null && bookTicker.BestAskQuantity != null)
                {
                    _bbos.TryAdd(bbo.SymbolSW, bbo);
                }
            }

            // Stamped with the book ticker's TransactionTime in epoch milliseconds.
            bbo.DateTimeUTC = TimeUtils.DateTimeFromMilliseconds(bookTicker.TransactionTime);

            if (bookTicker.BestBidPrice != null)
            {
                bbo.Bid = bookTicker.BestBidPrice.Value;
            }

            if (bookTicker.BestBidQuantity != null)
            {
                bbo.BidSize = bookTicker.BestBidQuantity.Value;
            }

            if (bookTicker.BestAskPrice != null)
            {
                bbo.Offer = bookTicker.BestAskPrice.Value;
            }

            if (bookTicker.BestAskQuantity != null)
            {
                bbo.OfferSize = bookTicker.BestAskQuantity.Value;
            }

            if (_bboSubscribers.TryGetValue(swInstrument.SymbolSW, out var callBacks))
            {
                await NotifyChanged(callBacks, bbo.GetDTO());
            }
        }

        /// <summary>
        /// Stores the reported open interest value unchanged as OpenInterestInDefaultCurrency and
        /// notifies metadata subscribers; called from the subscribe path and from the minute timer.
        /// </summary>
        private async Task OnFuturesOpenInterest(Binance_Futures_Open_Interest futuresOpenInterest, ExchangeInstrumentKind exchangeInstrumentKind)
        {
            var ues = new UniqueExchangeSymbol(futuresOpenInterest.Symbol, exchangeInstrumentKind);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString());
            }

            if (!_swTradeMetadata.TryGetValue(swInstrument.SymbolSW, out SWTradeMetadatum swTradeMetadatum))
            {
                swTradeMetadatum = new SWTradeMetadatum(ExchangeName, ExchangeSite, Id);
                swTradeMetadatum.SymbolSW = swInstrument.SymbolSW;
                swTradeMetadatum.SymbolExchange = swInstrument.SymbolExchange;
                _swTradeMetadata.TryAdd(swTradeMetadatum.SymbolSW, swTradeMetadatum);
            }

            swTradeMetadatum.OpenInterestInDefaultCurrency = futuresOpenInterest.OpenInterest;

            if (_swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW, out var callBacks))
            {
                await NotifyChangedForTradeMetadatumWithCurrencyConversions(callBacks, swTradeMetadatum.GetDTO());
            }
        }

        /// <summary>
        /// Futures trades arrive as aggregate trades, so TradeID is the aggregate id; side mapping
        /// and caching match HandleSpotTrades.
        /// </summary>
        private async Task HandleSharedDerivativesTrades(Binance_Futures_AggregateTrade trade, ExchangeInstrumentKind exchangeInstrumentKind)
        {
            var ues = new UniqueExchangeSymbol(trade.Symbol, exchangeInstrumentKind);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString() + " when parsing trade information.");
                return;
            }

            var swTrade = new SWTrade();
            swTrade.BobId = Id;
            swTrade.ExchangeName = ExchangeName;
            swTrade.SymbolSW = swInstrument.SymbolSW;
            swTrade.SymbolExchange = trade.Symbol;
            swTrade.DateTimeUTC = TimeUtils.DateTimeFromMilliseconds(trade.TradeTime);
            swTrade.BuySell = trade.BuyerMarketMaker ? BuySell.Sell : BuySell.Buy;
            swTrade.TradeID = trade.AggregateTradeId.ToString();

            if (trade.Price != null)
            {
                swTrade.Price = trade.Price.Value;
            }

            if (trade.Quantity != null)
            {
                swTrade.Volume = trade.Quantity.Value;
            }

            // cache swtrade for later
            _swTrades.AddOrUpdate(swTrade.SymbolSW, swTrade, (key, oldValue) => swTrade);

            if (_swTradeSubscribers.TryGetValue(swInstrument.SymbolSW, out var callBacks))
            {
                await NotifyChanged(callBacks, swTrade.GetDTO());
            }
        }

        /// <summary>
        /// Shared kline handler for all three kinds; an unknown symbol logs a warning once, and an
        /// interval code not in the mapping is ignored silently.
        /// </summary>
        private async Task HandleSharedKline(Binance_Kline kline, ExchangeInstrumentKind exchangeInstrumentKind)
        {
            var ues = new UniqueExchangeSymbol(kline.Symbol, exchangeInstrumentKind);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString() + " when parsing trade information.");
                return;
            }

            if (!_exchangeIntervalToSWIntervalMapping.TryGetValue(kline.Interval, out var interval))
            {
                return;
            }

            // The cache key is the interval plus SymbolSW, so each interval of a symbol has its
            // own candle.
            var sWCandleSubscription = new MITEVEX.Models.SubscriptionModels.SWCandleSubscription
            {
                Interval = interval,
                SymbolSW = swInstrument.SymbolSW
            };

            if (!_swMarketCandles.TryGetValue(sWCandleSubscription, out Models.Public.MarketCandle candle))
            {
                candle = CreateMarketCandle(swInstrument, interval);

                _swMarketCandles.TryAdd(sWCandleSubscription, candle);
            }

            // Overwrites every candle field from the kline; subscribers are notified only if that
            // makes the candle dirty.
            UpdateMarketCandle(kline, candle);

            if (candle.IsDirty)
            {
                await NotifyCandle(candle);

                candle.IsDirty = false;
            }
        }

        /// <summary>
        /// Derivative diffs chain through PreviousFinalUpdateId, which must equal the last applied
        /// id; e.g. with last id 500 a diff whose previous id is 500 and final id 510 is applied
        /// and moves the id to 510, while any other diff is queued and the queue drained.
        /// </summary>
        public async Task HandleSharedDerivativeDiffDepthOrderBookMessage(Binance_Diff_Depth_OrderBook ou, Models.Public.SWInstrument swInstrument)
        {
            if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase orderBook))
            {
                return;
            }

            if (!_fullOrderBookFIFOQueues.TryGetValue(swInstrument.SymbolSW, out ConcurrentQueue<Binance_Diff_Depth_OrderBook> fifoQueue))
            {
                fifoQueue = new ConcurrentQueue<Binance_Diff_Depth_OrderBook>();
                _fullOrderBookFIFOQueues.TryAdd(swInstrument.SymbolSW, fifoQueue);
            }

            if (_fullOrderBookLastUpdateIds.TryGetValue(swInstrument.SymbolSW, out long lastUpdatedId))
            {
                if (ou.PreviousFinalUpdateId == lastUpdatedId)
                {
                    await ProcessFullDerivativeOrderBookDelta(ou, orderBook, swInstrument);
                }
                else
                {
                    await EnqueueFullDerivativeOrderBookUpdateAndDoHouseKeeping(fifoQueue, ou, swInstrument.SymbolExchange, swInstrument.ExchangeInstrumentKind);

                    await ProcessFullDerivativeOrderBookDeltasFromQueue(fifoQueue, orderBook, lastUpdatedId, swInstrument);
                }
            }
            else
            {
                await EnqueueFullDerivativeOrderBookUpdateAndDoHouseKeeping(fifoQueue, ou, swInstrument.SymbolExchange, swInstrument.ExchangeInstrumentKind);
            }
        }

        /// <summary>
        /// Same trimming and re-sorting as the spot version; the background snapshot is fetched
        /// from the endpoint matching the kind, and any other kind fetches nothing.
        /// </summary>
        private Task EnqueueFullDerivativeOrderBookUpdateAndDoHouseKeeping(ConcurrentQueue<Binance_Diff_Depth_OrderBook> fifoQueue, Binance_Diff_Depth_OrderBook ou, string symbolExchange, ExchangeInstrumentKind exchangeInstrumentKind)
        {
            // enqueue and do houskeeping
            fifoQueue.Enqueue(ou);

            if (fifoQueue.Count > _fifoQueueLimit - 5)
            {
                var bosToProcess = fifoQueue.OrderByDescending(x => x.FirstUpdateId).Take(5).ToList();
                do { } while (fifoQueue.TryDequeue(out _));

                // put back into queue in ascending order
                foreach (var bo in bosToProcess.OrderBy(x => x.FirstUpdateId))
                {
                    fifoQueue.Enqueue(bo);
                }

                _ = Task.Run(async () =>
                {
                    try
                    {
                        if (exchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture)
                        {
                            var snapshot = await BinanceMarketDataProvider.GetUSDTMarginedOrderBook(symbolExchange, _fullDerivativeOrderBookSize);
                            await ProcessFullDerivativeOrderBookSnapshot(snapshot, exchangeInstrumentKind);
                        }
                        else if (exchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture)
                        {
                            var snapshot = await BinanceMarketDataProvider.GetCoinMarginedOrderBook(symbolExchange, _fullDerivativeOrderBookSize);
                            await ProcessFullDerivativeOrderBookSnapshot(snapshot, exchangeInstrumentKind);
                        }
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            await Logger.Error(ex, nameof(EnqueueFullDerivativeOrderBookUpdateAndDoHouseKeeping));
                        }
                        catch (Exception)
                        {
                        }
                    }
                });
            }

            if (fifoQueue.Count > _fifoQueueLimit / 2)
            {
                var oldbosToProcess = fifoQueue.OrderBy(x => x.FirstUpdateId).ToList();
                do { } while (fifoQueue.TryDequeue(out _));

                // put back into queue in ascending order
                foreach (var bo in oldbosToProcess)
                {
                    fifoQueue.Enqueue(bo);
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Same parsing and apply order as the spot delta; only the timestamp source differs, using
        /// the diff's TransactionTime.
        /// </summary>
        public async Task ProcessFullDerivativeOrderBookDelta(Binance_Diff_Depth_OrderBook ou, OrderBookBase orderBook, Models.Public.SWInstrument swInstrument)
        {
            int bidsLength = 0;

            if (ou.Bids != null)
            {
                bidsLength = ou.Bids.GetLength(0);
            }

            var bids = new List<OrderBookEntry>(bidsLength);

            for (int i = 0; i < bidsLength; i++)
            {
                decimal value = default;

                if (ou.Bids![i, 0] != null)
                {
                    value = ou.Bids[i, 0].Value;
                }
                else
                {
                    continue;
                }

                decimal size = default;

                if (ou.Bids[i, 1] != null)
                {
                    size = ou.Bids[i, 1].Value;
                }
                else
                {
                    continue;
                }

                bids.Add(new OrderBookEntry { Price = value, Size = size });
            }

            var offersLength = 0;

            if (ou.Asks != null)
            {
                offersLength = ou.Asks.GetLength(0);
            }

            var offers = new List<OrderBookEntry>(offersLength);

            for (int i = 0; i < offersLength; i++)
            {
                decimal value = default;

                if (ou.Asks![i, 0] != null)
                {
                    value = ou.Asks[i, 0].Value;
                }
                else
                {
                    continue;
                }

                decimal size = default;

                if (ou.Asks[i, 1] != null)
                {
                    size = ou.Asks[i, 1].Value;
                }
                else
                {
                    continue;
                }

                offers.Add(new OrderBookEntry { Price = value, Size = size });
            }

            var timeStamp = TimeUtils.DateTimeFromMilliseconds(ou.TransactionTime);

            var deleteBids = bids.Where(b => b.Size == 0).ToList();
            foreach (var orderBookEntry in deleteBids)
            {
                if (!await orderBook.DeleteBid(orderBookEntry, timeStamp))
                {
                    return;
                }
            }

            var deleteAsks = offers.Where(b => b.Size == 0).ToList();
            foreach (var orderBookEntry in deleteAsks)
            {
                if (!await orderBook.DeleteOffer(orderBookEntry, timeStamp))
                {
                    return;
                }
            }

            var updateBids = bids.Where(b => b.Size != 0).ToList();
            foreach (var orderBookEntry in updateBids)
            {
                if (!await orderBook.InsertOrUpdateBid(orderBookEntry, timeStamp))
                {
                    return;
                }
            }

            var updateAsks = offers.Where(b => b.Size != 0).ToList();
            foreach (var orderBookEntry in updateAsks)
            {
                if (!await orderBook.InsertOrUpdateOffer(orderBookEntry, timeStamp))
                {
                    return;
                }
            }

            // Recorded only when every delete and upsert succeeded, as in the spot version.
            _fullOrderBookLastUpdateIds.AddOrUpdate(orderBook.SymbolSW, ou.FinalUpdateId, (oldKey, oldValue) => ou.FinalUpdateId);

            await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, swInstrument, orderBook);
        }

        /// <summary>
        /// Drains queued derivative diffs: those ending before lastUpdatedId are dropped, one whose
        /// previous id equals it is applied, one whose range contains it is applied, and anything
        /// else stops the loop; e.g. with id 500, a diff 495..505 whose previous id is not 500 is
        /// still applied because it covers 500.
        /// </summary>
        public async Task ProcessFullDerivativeOrderBookDeltasFromQueue(ConcurrentQueue<Binance_Diff_Depth_OrderBook> fifoQueue, OrderBookBase orderBook, long lastUpdatedId, Models.Public.SWInstrument swInstrument)
        {
            while (true)
            {
                if (!fifoQueue.TryPeek(out Binance_Diff_Depth_OrderBook delta))
                {
                    break;
                }

                // pop deltas that are older than the snapshot, wait for new ones to arrive
                if (delta.FinalUpdateId < lastUpdatedId)
                {
                    fifoQueue.TryDequeue(out _);
                }
                else if (delta.PreviousFinalUpdateId == lastUpdatedId)
                {
                    // found delta that is the direct follow up to the snapshot
                    fifoQueue.TryDequeue(out delta);

                    await ProcessFullDerivativeOrderBookDelta(delta, orderBook, swInstrument);

                    // Reread after applying; an aborted delta leaves the id unchanged.
                    _fullOrderBookLastUpdateIds.TryGetValue(orderBook.SymbolSW, out lastUpdatedId);
                }
                else
                {
                    // Take the delta only if it's not in the future and if it covers the last processed update (in case of websocket missed messages or something
                    if (delta.FirstUpdateId <= lastUpdatedId && delta.FinalUpdateId >= lastUpdatedId)
                    {
                        fifoQueue.TryDequeue(out delta);

                        await ProcessFullDerivativeOrderBookDelta(delta, orderBook, swInstrument);

                        // keep track of last updated ID
                        _fullOrderBookLastUpdateIds.TryGetValue(orderBook.SymbolSW, out lastUpdatedId);
                    }
                    else
                    {
                        break;
                    }
                }

            }
        }

        /// <summary>
        /// Same bootstrap as the spot snapshot but limited to _fullDerivativeOrderBookSize rows per
        /// side and stamped with the snapshot's TransactionTime.
        /// </summary>
        private async Task ProcessFullDerivativeOrderBookSnapshot(Binance_OrderBook obs, ExchangeInstrumentKind exchangeInstrumentKind)
        {
            var ues = new UniqueExchangeSymbol(obs.Symbol, exchangeInstrumentKind);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString());
            }

            // pull corresponding orderbook
            if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase orderBook))
            {
                throw new Exception("Could not find orderBook to bootstrap.");
            }

            int bidsLength = 0;

            if (obs.Bids != null)
            {
                bidsLength = obs.Bids.GetLength(0);
            }

            var bids = new List<OrderBookEntry>(bidsLength);

            int iterations = 0;

            // append the snapshot to the current order book
            for (; iterations < Math.Min(bidsLength, _fullDerivativeOrderBookSize); iterations++)
            {
                decimal value = default;

                if (obs.Bids![iterations, 0] != null)
                {
                    value = obs.Bids[iterations, 0].Value;
                }
                else
                {
                    continue;
                }

                decimal size = default;

                if (obs.Bids[iterations, 1] != null)
                {
                    size = obs.Bids[iterations, 1].Value;
                }
                else
                {
                    continue;
                }

                bids.Add(new OrderBookEntry { Price = value, Size = size });
            }

            var asksLength = 0;

            if (obs.Asks != null)
            {
                asksLength = obs.Asks.GetLength(0);
            }

            var offers = new List<OrderBookEntry>(asksLength);

            iterations = 0;

            for (; iterations < Math.Min(asksLength, _fullDerivativeOrderBookSize); iterations++)
            {
                decimal value = default;

                if (obs.Asks![iterations, 0] != null)
                {
                    value = obs.Asks[iterations, 0].Value;
                }
                else
                {
                    continue;
                }

                decimal size = default;

                if (obs.Asks[iterations, 1] != null)
                {
                    size = obs.Asks[iterations, 1].Value;
                }
                else
                {
                    continue;
                }

                offers.Add(new OrderBookEntry { Price = value, Size = size });
            }

            var snapshotTime = TimeUtils.DateTimeFromMilliseconds(obs.TransactionTime);
            await orderBook.BootstrapOrderBookFromFullSnapShot(bids, offers, snapshotTime);

            // From now on a diff whose previous id equals LastUpdateId applies directly.
            _fullOrderBookLastUpdateIds.AddOrUpdate(swInstrument.SymbolSW, obs.LastUpdateId, (oldKey, oldValue) => obs.LastUpdateId);

            await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, swInstrument, orderBook);
        }

        private async Task OnCoinMargined24HrTickerForSWPrices(Binance_Futures_24Hr_Ticker twenty4HourTicker)
        {
            await On24HrFuturesTickerForSWPrices(twenty4HourTicker, ExchangeInstrumentKind.CoinMarginedFuture);
        }

        private async Task OnCoinMargined24HrTickerForSWTradeMeta(Binance_Futures_24Hr_Ticker twenty4HourTicker)
        {
            await On24HrFuturesTickerForSWTradeMeta(twenty4HourTicker, ExchangeInstrumentKind.CoinMarginedFuture);
        }

        private async Task OnCoinMarginedMarkPriceForSWPrices(Binance_Futures_MarkPriceStream binanceMarkPrice)
        {
            await OnFuturesMarkPriceForSWPrices(binanceMarkPrice, ExchangeInstrumentKind.CoinMarginedFuture);
        }

        private async Task OnCoinMarginedMarkPriceForSWTradeMeta(Binance_Futures_MarkPriceStream binanceMarkPrice)
        {
            await OnFuturesMarkPriceForSWTradeMeta(binanceMarkPrice, ExchangeInstrumentKind.CoinMarginedFuture);
        }

        private async Task OnCoinMarginedBookTicker(Binance_Book_Ticker bookTicker)
        {
            await OnFuturesBookTickerForSWBBOs(bookTicker, ExchangeInstrumentKind.CoinMarginedFuture);
        }

        private async Task OnCoinMarginedOpenInterest(Binance_Futures_Open_Interest oi)
        {
            await OnFuturesOpenInterest(oi, ExchangeInstrumentKind.CoinMarginedFuture);
        }

        private async Task OnCoinMarginedTrade(Binance_Futures_AggregateTrade t)
        {
            await HandleSharedDerivativesTrades(t, ExchangeInstrumentKind.CoinMarginedFuture);
        }

        private async Task OnCoinMarginedKline(Binance_Kline kline)
        {
            await HandleSharedKline(kline, ExchangeInstrumentKind.CoinMarginedFuture);
        }

        /// <summary>
        /// Resolves the symbol as coin-margined and hands over to the shared derivative sequencing
        /// logic; unknown symbols throw.
        /// </summary>
        public async Task HandleCoinMarginedDiffDepthOrderBookMessage(Binance_Diff_Depth_OrderBook ou)
        {
            // find corresponding swInstrument we cached before
            var ues = new UniqueExchangeSymbol(ou.Symbol, ExchangeInstrumentKind.CoinMarginedFuture);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString());
            }

            await HandleSharedDerivativeDiffDepthOrderBookMessage(ou, swInstrument);
        }

        /// <summary>
        /// Pings the three markets concurrently; public REST data counts as stable only when all
        /// three report true, and if any ping throws, WhenAll rethrows and the flag keeps its
        /// previous value.
        /// </summary>
        protected override async Task QueryBobStabilityAndUpdateBobInfo()
        {
            var spotStatus = BinanceMarketDataProvider.SuccessfullyPingedSpotExchange();
            var usdtMStatus = BinanceMarketDataProvider.SuccessfullyPingedUSDTMarginedExchange();
            var coinMStatus = BinanceMarketDataProvider.SuccessfullyPingedCoinMarginedExchange();

            await Task.WhenAll(spotStatus, usdtMStatus, coinMStatus);

            _bobInfo.PublicRestDataIsStable = new[] { spotStatus.Result, usdtMStatus.Result, coinMStatus.Result }.All(r => r == true);
        }

        /// <summary>
        /// Forces a BBO refresh over REST by passing the response to the same handler the stream
        /// uses, so caching and notification behave identically; spot uses the single-symbol 24h
        /// ticker.
        /// </summary>
        protected override async Task ForceBBOUpdateViaRest_Internal(Models.Public.SWInstrument swInstrument)
        {
            switch (swInstrument.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    var spot = await BinanceMarketDataProvider.GetSpot24HrTicker(swInstrument.SymbolExchange);
                    await OnSpot24HrTickerForSWBBOs(spot);
                    break;
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    var usdtM = await BinanceMarketDataProvider.GetUSDTMarginedBookTicker(swInstrument.SymbolExchange);
                    await OnUSDTMarginedBookTicker(usdtM);
                    break;
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    var coinM = await BinanceMarketDataProvider.GetCoinMarginedBookTicker(swInstrument.SymbolExchange);
                    await OnCoinMarginedBookTicker(coinM);
                    break;
                default:
                    throw new NotImplementedException("Unhandled " + nameof(ExchangeInstrumentKind) + " in " + nameof(BinanceBob) + " when trying to force update " + nameof(BBO) + ".");
            }
        }

        /// <summary>
        /// Runs on the minute timer: for each symbol with metadata subscribers the open interest is
        /// requested one after another, while the resulting handler tasks are collected and awaited
        /// together.
        /// </summary>
        private async Task GetOpenInterestForSubscribersAndUpdate()
        {
            // With no metadata subscribers nothing is requested.
            if (_swTradeMetadataSubscribers.Count > 0)
            {
                List<Task> tasks = new List<Task>();
                foreach (var swInstrument in _swTradeMetadataSubscribers.Keys)
                {
                    if (!TryGetSWInstrumentInternal(swInstrument, out var foundSWInstrument))
                    {
                        // An unknown subscribed symbol throws, ending this tick; the timer handler
                        // logs it and re-arms.
                        throw new Exception("Could not retrieve SWInstrument from symbolSW " + swInstrument + " on Exchange " + ExchangeName.ToString());
                    }

                    switch (foundSWInstrument.ExchangeInstrumentKind)
                    {
                        case ExchangeInstrumentKind.USDTMarginedFuture:
                            var usdtM = await BinanceMarketDataProvider.GetUSDTMarginedOpenInterest(foundSWInstrument.SymbolExchange);
                            tasks.Add(OnUSDTMarginedOpenInterest(usdtM));
                            break;
                        case ExchangeInstrumentKind.CoinMarginedFuture:
                            var coinM = await BinanceMarketDataProvider.GetCoinMarginedOpenInterest(foundSWInstrument.SymbolExchange);
                            tasks.Add(OnCoinMarginedOpenInterest(coinM));
                            break;
                        // Spot has no open interest, so spot subscribers are skipped.
                        case ExchangeInstrumentKind.Spot:
                            break;
                        default:
                            await Logger.Warn($"Unhandled {nameof(ExchangeInstrumentKind)} in {ExchangeName} when requesting open interest. Please log a feature request.");
                            break;
                    }
                }

                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }
        }

        /// <summary>
        /// Requests spot 24h tickers with an empty symbol filter and turns each into a converter
        /// price DTO; tickers that cannot be mapped or belong to non-tradeable instruments yield
        /// null and are left out.
        /// </summary>
        public override async Task<List<MITEVEX.Models.DTO.Public.CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping()
        {
            var tickers = await BinanceMarketDataProvider.GetSpot24HrTickers(new List<string>());

            var prices = new List<MITEVEX.Models.DTO.Public.CurrencyConverterPriceDTO>();

            foreach (var ticker in tickers)
            {
                // TryParseCurrencyConverterPrice also writes each parsed price into
                // _currencyConverterPrices.
                var ccp = await TryParseCurrencyConverterPrice(ticker);

                if (ccp != null)
                {
                    prices.Add(ccp.GetDTO());
                }
            }

            return prices;
        }

        /// <summary>
        /// Returns null for unknown symbols, for missing tickers or failed parses, and for any
        /// instrument that is not spot, since ccp stays null in that case.
        /// </summary>
        public override async Task<MITEVEX.Models.DTO.Public.CurrencyConverterPriceDTO> GetCurrencyConverterPrice(string symbolSW)
        {
            if (!TryGetSWInstrumentInternal(symbolSW, out var swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not look up swInstrument from SymbolSW " + symbolSW + " on Exchange " + ExchangeName.ToString() + ". CurrencyConverterPrices might not be available for this instrument.");
                return null;
            }

            CurrencyConverterPrice ccp = null;
            // Tradeable spot is priced from its own 24h ticker, located in the response by
            // exchange symbol.
            if (swInstrument.InstrumentKind == InstrumentKind.Spot && swInstrument.SWInstrumentTradeable == true)
            {
                List<string> symbols = new List<string>();
                symbols.Add(swInstrument.SymbolExchange);

                var tickers = await BinanceMarketDataProvider.GetSpot24HrTickers(symbols);
                var ticker = tickers.Where(x => x.Symbol == swInstrument.SymbolExchange).FirstOrDefault();
                if (ticker == null)
                {
                    return null;
                }

                ccp = await TryParseCurrencyConverterPrice(ticker);

                if (ccp == null)
                {
                    return null;
                }
            }
            else if (swInstrument.InstrumentKind == InstrumentKind.Spot && swInstrument.SWInstrumentTradeable == false)
            {
                // for future credit modes stables
                var mp = await BinanceMarketDataProvider.GetUSDTMMarkPrice(swInstrument.SymbolExchange);
                ccp = await TryParseCurrencyConverterPrice(mp);

                if (ccp == null)
                {
                    return null;
                }
            }

            return ccp?.GetDTO();
        }

        /// <summary>
        /// Maps a spot ticker to a cached CurrencyConverterPrice; unknown symbols are logged as
        /// warnings only when the ticker shows a non-zero close or volume, and as debug otherwise,
        /// so inactive listings do not raise warnings.
        /// </summary>
        private async Task<CurrencyConverterPrice> TryParseCurrencyConverterPrice(Binance_Spot_24Hr_Ticker ticker)
        {
            CurrencyConverterPrice ccp = null;

            var ues = new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.Spot);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                var log = "Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString() + ". CurrencyConverterPrices might not be available for this instrument.";

                if ((ticker.Close != null && ticker.Close.Value != 0) || (ticker.TotalTradedBaseAssetVolume != null && ticker.TotalTradedBaseAssetVolume.Value != 0))
                {
                    await Logger.LogWarningMessageOnce(log);
                }
                else
                {
                    await Logger.LogDebugMessageOnce(log);
                }

                return ccp;
            }

            // Non-tradeable instruments yield null from this overload; they are priced from mark
            // prices instead.
            if (swInstrument.SWInstrumentTradeable == false)
            {
                return ccp;
            }

            if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out ccp))
            {
                ccp = new CurrencyConverterPrice
                {
                    BobId = Id,
                    BaseCurrency = swInstrument.BaseCurrency,
                    QuoteCurrency = swInstrument.QuoteCurrency,
                    SymbolSW = swInstrument.SymbolSW,
                };

                _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccp);
            }

            // Close and base volume overwrite the cached entry only when present.
            if (ticker.Close != null)
            {
                ccp.LastPrice = ticker.Close.Value;
            }

            if (ticker.TotalTradedBaseAssetVolume != null)
            {
                ccp.BaseCurrency24HrVolume = ticker.TotalTradedBaseAssetVolume;
            }

            return ccp;
        }

        /// <summary>
        /// Maps a USDT-margined mark price to the converter price of the spot instrument with the
        /// same exchange symbol, using the index price as LastPrice; unlike the ticker overload it
        /// does not check tradeability.
        /// </summary>
        private async Task<CurrencyConverterPrice> TryParseCurrencyConverterPrice(Binance_USDTM_Mark_Price mp)
        {
            CurrencyConverterPrice ccp = null;

            var ues = new UniqueExchangeSymbol(mp.Symbol, ExchangeInstrumentKind.Spot);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString() + ". CurrencyConverterPrices might not be available for this instrument.");

                return ccp;
            }

            if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out ccp))
            {
                ccp = new CurrencyConverterPrice
                {
                    BobId = Id,
                    BaseCurrency = swInstrument.BaseCurrency,
                    QuoteCurrency = swInstrument.QuoteCurrency,
                    SymbolSW = swInstrument.SymbolSW,
                };

                _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccp);
            }

            if (mp.IndexPrice != null)
            {
                ccp.LastPrice = mp.IndexPrice.Value;
            }

            return ccp;
        }

        /// <summary>
        /// Throws for unknown symbols, for intervals without a Binance code and for unsupported
        /// kinds; otherwise returns one DTO per REST kline row.
        /// </summary>
        public override async Task<List<MITEVEX.Models.DTO.Public.MarketCandleDTO>> GetMarketCandleHistory(string symbolSW, Interval interval, DateTime startDateTime, DateTime endDateTime)
        {
            if (!TryGetSWInstrumentInternal(symbolSW, out var swInstrument))
            {
                throw new Exception("Could not retrieve SWInstrument from symbolSW " + symbolSW + " on Exchange " + ExchangeName.ToString());
            }

            if (!_swIntervalToExchangeIntervalMapping.TryGetValue(interval, out string exchangeInterval))
            {
                throw new NotImplementedException("Binance does not suport the interval " + interval.ToString());
            }

            List<List<string>> candles;

            switch (swInstrument.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    candles = await BinanceMarketDataProvider.GetSpotKlineHistory(swInstrument.SymbolExchange, exchangeInterval, startDateTime, endDateTime);
                    break;
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    candles = await BinanceMarketDataProvider.GetUSDTMarginedKlineHistory(swInstrument.SymbolExchange, exchangeInterval, startDateTime, endDateTime);
                    break;
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    candles = await BinanceMarketDataProvider.GetCoinMarginedKlineHistory(swInstrument.SymbolExchange, exchangeInterval, startDateTime, endDateTime);
                    break;
                default:
                    throw new NotImplementedException(GetType().Name + " can not query historical candles for " + nameof(ExchangeInstrumentKind) + " " + swInstrument.ExchangeInstrumentKind.ToString() + " yet. Please log a feature request.");
            }

            // Each row is a list of strings: open time in epoch milliseconds, then open, high,
            // low, close and volume at positions 1 to 5; e.g. [t, "100", "110", "95", "105",
            // "12.5"] gives Open 100 and Volume 12.5.
            var result = new List<MITEVEX.Models.DTO.Public.MarketCandleDTO>(candles.Count);
            foreach (var getCandle in candles)
            {
                var candle = CreateMarketCandleDto(swInstrument, interval);

                candle.StartDateTimeUTC = TimeUtils.DateTimeFromMilliseconds(getCandle[0].ParseInto<long>());
                candle.Open = getCandle[1].ParseInto<decimal>();
                candle.High = getCandle[2].ParseInto<decimal>();
                candle.Low = getCandle[3].ParseInto<decimal>();
                candle.Close = getCandle[4].ParseInto<decimal>();
                candle.Volume = getCandle[5].ParseInto<decimal>();
                // Historical rows are all marked final, in contrast to stream klines whose Final
                // follows IsClosed.
                candle.Final = true;

                result.Add(candle);
            }

            return result;
        }

        /// <summary>
        /// Only perps have funding history; any other kind throws before a request is made.
        /// </summary>
        public override Task<List<MITEVEX.Models.DTO.Public.SWHistoricalFundingRateDTO>> GetHistoricalFundingRates(string symbolSW, DateTime startDateTimeUtc, DateTime endDateTimeUtc)
        {
            if (!TryGetSWInstrumentInternal(symbolSW, out var swInstrument))
            {
                throw new Exception("Could not retrieve SWInstrument from symbolSW " + symbolSW + " on Exchange " + ExchangeName.ToString());
            }

            if (swInstrument.InstrumentKind != InstrumentKind.Perp)
            {
                throw new Exception($"Cannot request funding history for a symbol of type {swInstrument.InstrumentKind}.");
            }

            return swInstrument.ExchangeInstrumentKind switch
            {
                ExchangeInstrumentKind.USDTMarginedFuture => GetUSDTMarginedHistoricalFundingRates(swInstrument, startDateTimeUtc, endDateTimeUtc),
                ExchangeInstrumentKind.CoinMarginedFuture => GetCoinMarginedHistoricalFundingRates(swInstrument, startDateTimeUtc, endDateTimeUtc),
                _ => throw new NotImplementedException($"Cannot get historical funding rates for {swInstrument.ExchangeInstrumentKind} instruments. Instrument {swInstrument.SymbolSW} on {swInstrument.ExchangeName}"),
            };
        }

        /// <summary>
        /// Requires a non-zero funding interval before fetching, and returns the rates newest
        /// first.
        /// </summary>
        private async Task<List<MITEVEX.Models.DTO.Public.SWHistoricalFundingRateDTO>> GetUSDTMarginedHistoricalFundingRates(Models.Public.SWInstrument swInstrument, DateTime startDateTime, DateTime endDateTime)
        {
            if (!swInstrument.FundingIntervalInMinutes.HasValue || swInstrument.FundingIntervalInMinutes.Value == 0)
            {
                throw new Exception($"The FundingIntervalInMinutes for a perp is not set correctly for {swInstrument.SymbolSW} on {ExchangeName} bob. Devs investigate.");
            }

            var result = await BinanceMarketDataProvider.GetUSDTFundingRateHistory(swInstrument.SymbolExchange, startDateTime, endDateTime);

            var hist = new List<MITEVEX.Models.DTO.Public.SWHistoricalFundingRateDTO>();

            foreach (var r in result)
            {
                hist.Add(CreateHistoricalFundingRateDTO(swInstrument, r.FundingRate, TimeUtils.DateTimeFromMilliseconds(r.FundingTime)));
            }

            return hist.OrderByDescending(x => x.TimestampUTC).ToList();
        }


        /// <summary>
        /// Same checks and ordering as the USDT-margined version, using the coin-margined funding
        /// endpoint.
        /// </summary>
        private async Task<List<MITEVEX.Models.DTO.Public.SWHistoricalFundingRateDTO>> GetCoinMarginedHistoricalFundingRates(Models.Public.SWInstrument swInstrument, DateTime startDateTime, DateTime endDateTime)
        {
            if (!swInstrument.FundingIntervalInMinutes.HasValue || swInstrument.FundingIntervalInMinutes.Value == 0)
            {
                throw new Exception($"The FundingIntervalInMinutes for a perp is not set correctly for {swInstrument.SymbolSW} on {ExchangeName} bob. Devs investigate.");
            }

            var result = await BinanceMarketDataProvider.GetCoinMarginedFundingRateHistory(swInstrument.SymbolExchange, startDateTime, endDateTime);

            var hist = new List<MITEVEX.Models.DTO.Public.SWHistoricalFundingRateDTO>();

            foreach (var r in result)
            {
                hist.Add(CreateHistoricalFundingRateDTO(swInstrument, r.FundingRate, TimeUtils.DateTimeFromMilliseconds(r.FundingTime)));
            }

            return hist.OrderByDescending(x => x.TimestampUTC).ToList();
        }

        /// <summary>
        /// Copies a stream kline onto a candle; volume is the base asset volume and Final becomes
        /// true only once the kline is closed.
        /// </summary>
        private void UpdateMarketCandle(Binance_Kline kline, MITEVEX.Models.DTO.Public.IMarketCandle marketCandle)
        {
            marketCandle.StartDateTimeUTC = TimeUtils.DateTimeFromMilliseconds(kline.StartTime);
            marketCandle.Open = kline.Open;
            marketCandle.High = kline.High;
            marketCandle.Low = kline.Low;
            marketCandle.Close = kline.Close;
            marketCandle.Volume = kline.BaseAssetVolume;
            marketCandle.Final = kline.IsClosed;
        }

        /// <summary>
        /// Builds the non-tradeable spot conversion instrument for a USDT-margined contract whose
        /// base currency has no spot market; SymbolExchange is the raw base plus quote
        /// concatenation, while BaseCurrency and QuoteCurrency are upper-cased.
        /// </summary>
        private Models.Public.SWInstrument CreateSpecialinstrumentForDerivativeWithoutUnderlyingSpotCurrency(Models.Public.SWInstrument ei)
        {
            var newSWInstrument = new Models.Public.SWInstrument()
            {
                BobId = Id,
                ExchangeName = ExchangeName,
                ExchangeSite = ExchangeSite,
                SymbolExchange = ei.BaseCurrency + ei.QuoteCurrency,
                ExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                InstrumentKind = InstrumentKind.Spot,
                BaseCurrency = ei.BaseCurrency.ToUpper(),
                QuoteCurrency = ei.QuoteCurrency.ToUpper()
            };

            SetSymbolSW(newSWInstrument);

            newSWInstrument.SWInstrumentTradeable = false;
            newSWInstrument.DerivativeUnderlyingForCurrencyConversion = true;

            return newSWInstrument;
        }

        /// <summary>
        /// Callback given to each full order book to request a resync: the REST snapshot is awaited
        /// here, so request errors reach the caller, while processing runs in the background with
        /// its errors logged; unhandled kinds do nothing.
        /// </summary>
        private async Task RefreshFullOrderBook(UniqueExchangeSymbol ues)
        {
            await Logger.Debug(ExchangeName + " received a request to refresh the full orderbook for SymbolExchange " + ues.SymbolExchange + " with ExchangeInstrumentKind " + ues.ExchangeInstrumentKind);

            switch (ues.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    var spot = await BinanceMarketDataProvider.GetSpotOrderBook(ues.SymbolExchange, _fullSpotOrderBookSize);
                    _ = Task.Run(async () =>
                    {
                        try
                        {
                            await ProcessFullSpotOrderBookSnapshot(spot);
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                await Logger.Error(ex, nameof(RefreshFullOrderBook));
                            }
                            catch (Exception)
                            {
                            }
                        }
                    });
                    break;
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    var usdtM = await BinanceMarketDataProvider.GetUSDTMarginedOrderBook(ues.SymbolExchange, _fullDerivativeOrderBookSize);
                    _ = Task.Run(async () =>
                    {
                        try
                        {
                            await ProcessFullDerivativeOrderBookSnapshot(usdtM, ues.ExchangeInstrumentKind);
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                await Logger.Error(ex, nameof(RefreshFullOrderBook));
                            }
                            catch (Exception)
                            {
                            }
                        }
                    });
                    break;
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    var coinM = await BinanceMarketDataProvider.GetCoinMarginedOrderBook(ues.SymbolExchange, _fullDerivativeOrderBookSize);
                    _ = Task.Run(async () =>
                    {
                        try
                        {
                            await ProcessFullDerivativeOrderBookSnapshot(coinM, ues.ExchangeInstrumentKind);
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                await Logger.Error(ex, nameof(RefreshFullOrderBook));
                            }
                            catch (Exception)
                            {
                            }
                        }
                    });
                    break;
            }
        }

        /// <summary>
        /// The same set of intervals is reported for every instrument; the parameter is ignored.
        /// </summary>
        public override List<Interval> GetSupportedCandleIntervals(MITEVEX.Models.DTO.Public.ISWInstrument _) => _swIntervalToExchangeIntervalMapping.Keys.ToList();

        /// <summary>
        /// Succeeds only for intervals present in the mapping, and then returns their Binance code.
        /// </summary>
        internal override bool TryGetExchangeSpecificCandleIntervalForSocketSubscription(Interval interval, Models.Public.SWInstrument _, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out string exchangeSpecificInterval) => _swIntervalToExchangeIntervalMapping.TryGetValue(interval, out exchangeSpecificInterval);

        /// <summary>
        /// Dictionary.Add throws on duplicate keys, so a second call on the same instance throws
        /// ArgumentException; "1m" and "1M" coexist because the default string comparer is
        /// case-sensitive.
        /// </summary>
        protected override void PopulateCandleIntervalMappings()
        {
            _exchangeIntervalToSWIntervalMapping.Add("1m", Interval.OneMinute);
            _exchangeIntervalToSWIntervalMapping.Add("3m", Interval.ThreeMinute);
            _exchangeIntervalToSWIntervalMapping.Add("5m", Interval.FiveMinute);
            _exchangeIntervalToSWIntervalMapping.Add("15m", Interval.FifteenMinute);
            _exchangeIntervalToSWIntervalMapping.Add("30m", Interval.ThirtyMinute);
            _exchangeIntervalToSWIntervalMapping.Add("1h", Interval.OneHour);
            _exchangeIntervalToSWIntervalMapping.Add("2h", Interval.TwoHours);
            _exchangeIntervalToSWIntervalMapping.Add("4h", Interval.FourHours);
            _exchangeIntervalToSWIntervalMapping.Add("8h", Interval.EightHours);
            _exchangeIntervalToSWIntervalMapping.Add("12h", Interval.TwelveHours);
            _exchangeIntervalToSWIntervalMapping.Add("1d", Interval.OneDay);
            _exchangeIntervalToSWIntervalMapping.Add("3d", Interval.ThreeDays);
            _exchangeIntervalToSWIntervalMapping.Add("1w", Interval.OneWeek);
            _exchangeIntervalToSWIntervalMapping.Add("1M", Interval.OneMonth);

            // The reverse map is derived from the forward one, so adding an interval requires only
            // one new Add line above.
            foreach (var getKVP in _exchangeIntervalToSWIntervalMapping)
            {
                _swIntervalToExchangeIntervalMapping.Add(getKVP.Value, getKVP.Key);
            }
        }

        /// <summary>
        /// Delivers a price to the callbacks registered under the dummy converter symbol only,
        /// whatever symbol the price belongs to, and without buffering.
        /// </summary>
        protected async Task NotifyCurrencyConverterPrices(CurrencyConverterPrice ccp)
        {
            if (_currencyConverterSubscribers.TryGetValue(BinanceStatics.DummyCurrencyConverterSymbolSW, out var callBacks))
            {
                await NotifyChangedWithoutBuffers(callBacks, ccp);
            }
        }

        /// <summary>
        /// Disposes the timer and clears the field before the base cleanup, so a tick already
        /// running finds null and does not re-arm.
        /// </summary>
        public override void Dispose()
        {
            _publicDataSlowChangingTimer?.Dispose();
            _publicDataSlowChangingTimer = null;

            base.Dispose();
        }
    }
}
