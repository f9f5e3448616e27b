/*
 * Turns the market data provider's raw instrument list into SWInstrument records, plus currency
 * records taken from spot pairs, and converts the exchange's streams into the engine's own models.
 * Ticker, trade, open-interest, funding, candle and order-book messages each go to a handler that
 * finds the SWInstrument by exchange symbol and updates a cached object held by the Bob base class
 * (price, BBO, trade metadatum, candle, order book). The handler then pushes that object to the
 * subscriber buffers for its SymbolSW. Most handlers throw when the exchange symbol is unknown, so
 * they depend on UpdateSWInstruments having built the instrument set first. Order-book updates are
 * chained by sequence id per symbol, and any gap invalidates the book and triggers a refresh.
 * Stability of the public REST and socket feeds is polled by one of two strategies, and the choice
 * switches for good after a rate-limit error.
 */
using MITEVEX.Engine.Utilities;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.EngineModels;
using System;
using Interval = MITEVEX.Models.EngineModels.Interval;
using MITEVEX.Engine.Time;
using System.Diagnostics.CodeAnalysis;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Settings;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Models.DTO.Public;

namespace MITEVEX.Engine.Exchanges.OKX
{
    public class OKXBob : Bob
    {
        /// <summary>
        /// Casts the provider passed to the base constructor on every access. If this Bob is built
        /// with a provider of another type, every use of this property throws InvalidCastException.
        /// </summary>
        private OKXMarketDataProvider _okxMarketDataProvider => (OKXMarketDataProvider)MarketDataProvider;
        /// <summary>
        /// Maps each exchange instrument type to an engine InstrumentKind. The constructor fills
        /// it, and GetInstrumentKind reads it with a linear search.
        /// </summary>
        private List<OKX_InstrumentType_Mapping> _okxInstrumentTypes = new List<OKX_InstrumentType_Mapping>();

        /// <summary>
        /// Maps candle interval codes in both directions. PopulateCandleIntervalMappings fills the
        /// forward map, then builds the reverse map by inverting it, so each exchange code must map
        /// to a distinct Interval or the inverting Add throws.
        /// </summary>
        private Dictionary<string, Interval> _exchangeIntervalToSWIntervalMapping = new Dictionary<string, Interval>();
        private Dictionary<Interval, string> _swIntervalToExchangeIntervalMapping = new Dictionary<Interval, string>();

        /// <summary>
        /// Holds the last accepted order-book sequence id per SymbolSW. A snapshot sets it and each
        /// in-order update advances it. A sequence gap removes it, and after that every update is
        /// rejected until a new snapshot arrives.
        /// </summary>
        private SWConcDictionary<string, long> _orderbookPreviousSequenceIds = new SWConcDictionary<string, long>();

        /// <summary>
        /// Starts false. Once set, QueryBobStabilityAndUpdateBobInfo only pings server time from
        /// then on; nothing in this class clears it.
        /// </summary>
        private bool _useMethodThatIsMoreRobustAgainstPublicRateLimitProblems;
        /// <summary>
        /// A status entry only marks a service unstable when its state is one of these and its
        /// begin/end window contains the current time.
        /// </summary>
        private IReadOnlyList<string> _statesWeCareAbout = new string[2] { "ongoing", "pre_open" };
        /// <summary>
        /// MinValue makes the first stability check run the full status query instead of only the
        /// server-time ping.
        /// </summary>
        private DateTime _lastExchangeStatusReceived = DateTime.MinValue;

        /// <summary>
        /// Registers one mapping for each of the five exchange instrument types. A type parsed from
        /// instrument data but missing here becomes InstrumentKind.None and is rejected in
        /// UpdateSWInstruments.
        /// </summary>
        public OKXBob(int id, MarketDataProviderBase marketDataProvider, ExchangeServicePackage exchangeServicePackage) : base(id, marketDataProvider, exchangeServicePackage)
        {
            _okxInstrumentTypes.Add(new OKX_InstrumentType_Mapping() { OKXInstrumentType = OKXInstrumentType.SPOT, InstrumentKind = InstrumentKind.Spot });
            _okxInstrumentTypes.Add(new OKX_InstrumentType_Mapping() { OKXInstrumentType = OKXInstrumentType.MARGIN, InstrumentKind = InstrumentKind.Margin });
            _okxInstrumentTypes.Add(new OKX_InstrumentType_Mapping() { OKXInstrumentType = OKXInstrumentType.FUTURES, InstrumentKind = InstrumentKind.Future });
            _okxInstrumentTypes.Add(new OKX_InstrumentType_Mapping() { OKXInstrumentType = OKXInstrumentType.SWAP, InstrumentKind = InstrumentKind.Perp });
            _okxInstrumentTypes.Add(new OKX_InstrumentType_Mapping() { OKXInstrumentType = OKXInstrumentType.OPTION, InstrumentKind = InstrumentKind.Option });
        }

        /// <summary>
        /// Builds the currency set from the base and quote currency of two groups: tradeable spot
        /// instruments, and the untradeable conversion-only spot instruments that
        /// UpdateSWInstruments creates for perps. The exchange code and the engine code are the
        /// same string. TryAdd keeps the first record per code, so a quote currency shared by many
        /// pairs, such as one quote used by fifty spot pairs, is recorded once.
        /// </summary>
        protected override async Task UpdateSWCurrencies()
        {
            var swCurrencies = new SWConcDictionary<string, EngineModels.Public.SWCurrency>();

            // The query is lazy, so the instrument set is read when the loop below enumerates it,
            // not here.
            var spotInstruments = GetSWInstrumentsInternal().Where(x => x.InstrumentKind == InstrumentKind.Spot && x.SWInstrumentTradeable);

            foreach (var spotInstrument in spotInstruments)
            {
                var cur = new EngineModels.Public.SWCurrency();
                cur.BobId = Id;
                cur.CurrencyExchange = spotInstrument.BaseCurrency;
                cur.CurrencySW = cur.CurrencyExchange;
                swCurrencies.TryAdd(cur.CurrencySW, cur);

                var cur2 = new EngineModels.Public.SWCurrency();
                cur2.BobId = Id;
                cur2.CurrencyExchange = spotInstrument.QuoteCurrency;
                cur2.CurrencySW = cur2.CurrencyExchange;
                swCurrencies.TryAdd(cur2.CurrencySW, cur2);
            }

            //if the instrument is not tradeable, but its the derivative underlying for a conversion price, we add it here.
            var derivativesWithSpotUnderlyingAvailable = GetSWInstrumentsInternal().Where(x => x.InstrumentKind == InstrumentKind.Spot && 
                                                                                          x.SWInstrumentTradeable == false && 
                                                                                          x.DerivativeUnderlyingForCurrencyConversion == true);
            foreach (var spotInstrument in derivativesWithSpotUnderlyingAvailable)
            {
                var cur = new EngineModels.Public.SWCurrency();
                cur.BobId = Id;
                cur.CurrencyExchange = spotInstrument.BaseCurrency;
                cur.CurrencySW = cur.CurrencyExchange;
                swCurrencies.TryAdd(cur.CurrencySW, cur);

                var cur2 = new EngineModels.Public.SWCurrency();
                cur2.BobId = Id;
                cur2.CurrencyExchange = spotInstrument.QuoteCurrency;
                cur2.CurrencySW = cur2.CurrencyExchange;
                swCurrencies.TryAdd(cur2.CurrencySW, cur2);
            }

            // The dictionary is passed complete, so each currency appears in it once no matter how
            // many instruments list it.
            await UpdateSWCurrenciesToOnlyAndNotify(swCurrencies);
        }

        /// <summary>
        /// Runs in three passes over the provider's instruments. First it builds one SWInstrument
        /// per usable exchange instrument. Next it adds a conversion-only spot instrument for each
        /// perp whose base currency has no spot pair. Last it sets display base currencies on
        /// derivatives, then publishes the whole dictionary. Problems with a single instrument are
        /// logged once and that instrument is skipped, so one bad record never stops the rest.
        /// </summary>
        protected override async Task UpdateSWInstruments()
        {
            SWConcDictionary<string, Models.Public.SWInstrument> newSWInstruments = new SWConcDictionary<string, Models.Public.SWInstrument>();

            foreach (OKX_Instrument oki in _okxMarketDataProvider.Instruments.Values)
            {
                try
                {
                    // Outside the Avalonia build, linear instruments whose id contains
                    // "-USD_UM-SWAP" are skipped, because (as the log text says) they would yield
                    // a SymbolSW that another instrument already uses.
                    if (!EngineStatics.Avalonia && oki.ContractType == "linear" && oki.InstrumentId.Contains("-USD_UM-SWAP"))
                    {
                        await Logger.LogWarningMessageOnce(
                            $"Sandwich is preventing the creation of a duplicate symbolSW in OKXBob from OKX instrument {oki.InstrumentId}. " +
                            "This instrument is not available in the WinForms version of the app, but is available in the cross-platform app. ", oki);
                        continue;
                    }

                    // Pre-open instruments are left out entirely, not added as untradeable. A null
                    // or empty status passes this check.
                    if (!string.IsNullOrEmpty(oki.InstrumentStatus) && oki.InstrumentStatus.ToLower().Contains("preopen"))
                    {
                        continue;
                    }

                    Models.Public.SWInstrument swi = new Models.Public.SWInstrument();
                    swi.BobId = Id;
                    swi.ExchangeName = WebService.Models.ExchangeName.OKX;
                    // The TradingView exchange label is the upper-cased enum name of the exchange.
                    swi.ExchangeTradingView = swi.ExchangeName.ToString().ToUpper();
                    swi.ExchangeSite = _okxMarketDataProvider.ExchangeSite;
                    swi.SymbolExchange = oki.InstrumentId;
                    swi.ExchangeInstrumentKind = WebService.Models.ExchangeInstrumentKind.UnifiedTrading;

                    // Enum.TryParse without ignoreCase is case-sensitive, so the type string must
                    // match an enum member name exactly. Any other type is logged once and
                    // skipped.
                    if (!Enum.TryParse(oki.InstrumentType, out OKXInstrumentType okxType))
                    {
                        await Logger.LogWarningMessageOnce("Unable to determine InstrumentKind for symbol " + swi.SymbolExchange + " on " + ExchangeName.ToString() + ". This SWInstrument will not be available.", oki);
                        continue;
                    }

                    // Currencies are set before the kind switch because the Future and Perp
                    // branches call IsQuanto and compare the settlement currency or quote
                    // currency.
                    swi.BaseCurrency = GetBaseCurrency(oki);
                    swi.QuoteCurrency = GetQuoteCurrency(oki);
                    swi.SettlementCurrency = GetSettlementCurrency(oki);
                    // An exchange type with no entry in _okxInstrumentTypes comes back as
                    // InstrumentKind.None and falls to the default branch of the switch below.
                    swi.InstrumentKind = GetInstrumentKind(okxType, swi);
                    swi.MarginAdjustmentIncrementSize = 0.01M;

                    // A continue inside these switch cases continues the enclosing foreach, so a
                    // zero multiplier or an unknown kind drops the instrument before any of the
                    // common settings further down.
                    switch (swi.InstrumentKind)
                    {
                        case InstrumentKind.Spot:
                            swi.ExposureCurrencyType = CurrencyType.BaseCurrency;
                            swi.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;

                            // Margin instruments go through the same display setup as spot, but
                            // they leave both price-limit multipliers unset, unlike the spot and
                            // derivative branches.
                            SetDisplayCurrenciesAndMultiplier(swi, swi.BaseCurrency, swi.QuoteCurrency);
                            swi.BidPriceLimitMultiplierUp = 1.0049M;
                            swi.AskPriceLimitMultiplierDown = 0.9951M;

                            break;
                        case InstrumentKind.Margin:
                            swi.ExposureCurrencyType = CurrencyType.BaseCurrency;
                            swi.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;

                            SetDisplayCurrenciesAndMultiplier(swi, swi.BaseCurrency, swi.QuoteCurrency);

                            break;
                        case InstrumentKind.Future:
                            // Quanto and non-quanto futures get the same settings except for
                            // MultiplierCurrencyType, which quanto contracts always take in the
                            // quote currency.
                            if (swi.IsQuanto())
                            {
                                // GetMultiplier returns 0 when ContractMultiplier or ContractValue
                                // is missing, after logging once. Zero is the signal to skip the
                                // instrument.
                                var multi = await GetMultiplier(oki);
                                if (multi == 0M) { continue; }
                                else { swi.Multiplier = multi; }

                                swi.DefaultQuantityCurrencyType = CurrencyType.Contracts;
                                swi.ExposureCurrencyType = CurrencyType.QuoteCurrency;
                                swi.MultiplierCurrencyType = CurrencyType.QuoteCurrency;
                                swi.MarginModeRequired = true;
                                swi.BidPriceLimitMultiplierUp = 1.0049M;
                                swi.AskPriceLimitMultiplierDown = 0.9951M;
                            }
                            else
                            {
                                var multi = await GetMultiplier(oki);
                                if (multi == 0M) { continue; }
                                else { swi.Multiplier = multi; }

                                swi.DefaultQuantityCurrencyType = CurrencyType.Contracts;
                                swi.ExposureCurrencyType = CurrencyType.QuoteCurrency;
                                // When the settlement currency equals the quote currency, the
                                // contract is sized in base units, otherwise in quote units. For
                                // example, settle USDT with quote USDT gives BaseCurrency, and
                                // settle BTC with quote USD gives QuoteCurrency.
                                swi.MultiplierCurrencyType = 
                                    swi.SettlementCurrency == swi.GetCurrencyString(CurrencyType.QuoteCurrency) ? 
                                        CurrencyType.BaseCurrency : 
                                        CurrencyType.QuoteCurrency;
                                swi.MarginModeRequired = true;
                                swi.BidPriceLimitMultiplierUp = 1.0049M;
                                swi.AskPriceLimitMultiplierDown = 0.9951M;
                            }

                            break;
                        case InstrumentKind.Perp:
                            if (swi.IsQuanto())
                            {
                                var multi = await GetMultiplier(oki);
                                if (multi == 0M) { continue; }
                                else { swi.Multiplier = multi; }

                                swi.DefaultQuantityCurrencyType = CurrencyType.Contracts;
                                swi.ExposureCurrencyType = CurrencyType.QuoteCurrency;
                                swi.MultiplierCurrencyType = CurrencyType.QuoteCurrency;
                                swi.MarginModeRequired = true;
                                swi.BidPriceLimitMultiplierUp = 1.0049M;
                                swi.AskPriceLimitMultiplierDown = 0.9951M;
                            }
                            else
                            {
                                var multi = await GetMultiplier(oki);
                                if (multi == 0M) { continue; }
                                else { swi.Multiplier = multi; }

                                swi.DefaultQuantityCurrencyType = CurrencyType.Contracts;
                                swi.ExposureCurrencyType = CurrencyType.QuoteCurrency;
                                // Non-quanto perps decide by the literal quote "USD" instead of by
                                // settlement currency. BTC-USD perps get QuoteCurrency and
                                // BTC-USDT perps get BaseCurrency.
                                swi.MultiplierCurrencyType = swi.QuoteCurrency == "USD" ? CurrencyType.QuoteCurrency : CurrencyType.BaseCurrency;
                                swi.MarginModeRequired = true;
                                swi.BidPriceLimitMultiplierUp = 1.0049M;
                                swi.AskPriceLimitMultiplierDown = 0.9951M;
                            }

                            break;
                        case InstrumentKind.Option:
                            var multi2 = await GetMultiplier(oki);
                            if (multi2 == 0M) { continue; }
                            else { swi.Multiplier = multi2; }

                            // The strike is copied only when present, so an option without one
                            // keeps the default StrikePrice.
                            if (oki.StrikePrice != null) { swi.StrikePrice = (decimal)oki.StrikePrice; }

                            // Any OptionType containing "C" in upper case becomes a Call, and
                            // every other value becomes a Put. A null OptionType throws here, and
                            // the catch below turns that into a skipped instrument.
                            swi.OptionKind = oki.OptionType.ToUpper().Contains("C") ? OptionKind.Call : OptionKind.Put;
                            break;
                        default:
                            await Logger.LogWarningMessageOnce("Unknown InstrumentKind for symbol " + swi.SymbolExchange + " on " + ExchangeName.ToString() + ". This SWInstrument will not be available.", oki);
                            continue;
                    }

                    // Only instruments with status "live" (any case) become tradeable, and options
                    // never do. Everything else stays in the set but is marked untradeable, which
                    // affects which currencies UpdateSWCurrencies picks up.
                    if (oki.InstrumentStatus.ToLower() == "live" && swi.InstrumentKind != InstrumentKind.Option)
                    {
                        swi.SWInstrumentTradeable = true;
                    }

                    swi.MinQuantity = oki.MinimumOrderSize;
                    // The limit-order maximum is passed through RoundValueDownToStepSize with the
                    // lot size, so it stays on the same grid as QuantityStepSize below.
                    swi.MaxQuantityLimit = oki.MaxLimitOrderSize.RoundValueDownToStepSize(oki.LotSize);
                    // Market-order maximum quantity is filled only for derivatives. Spot and
                    // margin instruments keep the default value.
                    if (swi.InstrumentKind != InstrumentKind.Spot && swi.InstrumentKind != InstrumentKind.Margin)
                    {
                        swi.MaxQuantityMarket = oki.MaxMarketOrderSize.RoundValueDownToStepSize(oki.LotSize);
                    }

                    // Both value caps are labelled in USD regardless of the instrument's quote
                    // currency.
                    swi.MaxValueLimit = oki.MaxLimitOrderAmount;
                    swi.MaxValueMarket = oki.MaxMarketOrderAmount;
                    swi.MaxValueCurrency = "USD";

                    swi.QuantityStepSize = oki.LotSize;
                    swi.PriceStepSize = oki.TickSize;

                    // Every instrument gets the same three time-in-force options, post-only and
                    // market orders. Reduce-only support is added for every kind except spot, so
                    // margin instruments get it as well.
                    swi.SupportedTimeInForce.Add(TimeInForce.IOC);
                    swi.SupportedTimeInForce.Add(TimeInForce.FOK);
                    swi.SupportedTimeInForce.Add(TimeInForce.GTC);
                    swi.PostOnlySupported = true;
                    swi.MarketOrdersSupported = true;
                    if (swi.InstrumentKind != InstrumentKind.Spot)
                    {
                        swi.ReduceOnlyTIFSupported.Add(TimeInForce.IOC);
                        swi.ReduceOnlyTIFSupported.Add(TimeInForce.FOK);
                        swi.ReduceOnlyTIFSupported.Add(TimeInForce.GTC);
                        swi.ReduceOnlyMarketSupported = true;
                    }

                    // The expiry arrives as epoch milliseconds. GetFuturesSymbolTradingView reads
                    // ExpiryDateTime.Value, so a future without ExpiryTime throws at the symbol
                    // step and is skipped by the catch.
                    if (oki.ExpiryTime != null)
                    {
                        swi.ExpiryDateTime = TimeUtils.DateTimeFromMilliseconds((long)oki.ExpiryTime);
                    }

                    // SetSymbolSW must run first because GetSymbolTradingView returns SymbolSW
                    // unchanged for spot instruments.
                    SetSymbolSW(swi);
                    swi.SymbolTradingView = GetSymbolTradingView(swi);

                    // Options are fully built and then dropped here after a one-time log, so no
                    // option ever enters the published set.
                    if (swi.InstrumentKind == InstrumentKind.Option)
                    {
                        await Logger.LogWarningMessageOnce("Sandwich does not yet support options trading. Please contact support if you would like to see this feature added.");
                        continue;
                    }

                    // The first instrument with a given SymbolSW wins, and later ones with the
                    // same SymbolSW are logged and discarded.
                    if (!newSWInstruments.TryAdd(swi.SymbolSW, swi))
                    {
                        await Logger.LogWarningMessageOnce($"There is a duplicate symbolSW {swi.SymbolSW} in OKXBob. You might want to look at how to ensure uniqueness for symbolSW.", oki);
                    }
                }
                catch (Exception ex)
                {
                    // The exception text goes to the debug log and a one-time warning names the
                    // instrument. The continue then moves on to the next raw instrument.
                    await Logger.LogDebugMessageOnce(ex.Message);
                    await Logger.LogWarningMessageOnce($"Could not create SWInstrument for {oki.InstrumentId} on {ExchangeName}. Any data associated with this instrument will be unavailable");
                    continue;
                }
            }

            //populate the Conversion instruments for derivative currencies that have no spot underlying
            foreach (var ei in newSWInstruments.Values)
            {
                // Only perps get conversion instruments; futures without a matching spot pair get
                // none.
                if (ei.InstrumentKind != InstrumentKind.Perp) { continue; }

                //if there even exists an underlying currency as a spot... if not, create a conversion currency class
                if (newSWInstruments.Values.Any(x => x.InstrumentKind == InstrumentKind.Spot && x.BaseCurrency == ei.BaseCurrency)) { continue; }

                // For a perp with base XYZ and quote USDT and no XYZ spot pair, this adds an
                // untradeable spot-kind instrument with exchange symbol "XYZ-USDT".
                // UpdateSWCurrencies then includes XYZ, and its converter price is read from the
                // "XYZ-USDT-SWAP" ticker.
                var swInstrumentToAddToConversions = CreateSpecialinstrumentForDerivativeWithoutUnderlyingSpotCurrency(ei);

                // Two perps with the same base and quote would produce the same conversion symbol.
                // The second is logged and not added.
                if (!newSWInstruments.TryAdd(swInstrumentToAddToConversions.SymbolSW, swInstrumentToAddToConversions))
                {
                    await Logger.LogWarningMessageOnce($"There is a duplicate symbolSW {swInstrumentToAddToConversions.SymbolSW} in OKXBob for a specal currency converter instrument. You might want to look at how to ensure uniqueness for symbolSW.");
                }
            }

            //Display Base Currency and Display Quote Currency
            HashSet<InstrumentKind> kinds = new HashSet<InstrumentKind>() { InstrumentKind.Spot, InstrumentKind.Margin };
            // Conversion-only instruments are spot kind, so they are excluded from this pass along
            // with real spot and margin instruments.
            foreach (var derivativeEI in newSWInstruments.Values.Where(i => !kinds.Contains(i.InstrumentKind)))
            {
                await SetDerivativeDisplayBaseCurrency(newSWInstruments, derivativeEI);
            }

            // Published only after all three passes, so subscribers never see a set that lacks the
            // conversion instruments or the display currencies.
            await UpdateSWInstrumentsToOnlyAndNotify(newSWInstruments);
        }
        protected override async Task SubscribeToPricesInternal(SWSubscribeType subscribeType, Models.Public.SWInstrument swInstrument)
        {
            // The ticker channel feeds three different handlers depending on what was subscribed:
            // prices, BBOs and trade metadata.
            await _okxMarketDataProvider.SubscribeToTicker(subscribeType, swInstrument.SymbolExchange, OnTickerForSWPrices);
        }
        protected override async Task SubscribeToTradesInternal(SWSubscribeType subscribeType, Models.Public.SWInstrument swInstrument)
        {
            await _okxMarketDataProvider.SubscribeToTrades(subscribeType, swInstrument.SymbolExchange, OnTrades);
        }
        protected override async Task SubscribeToBBOInternal(SWSubscribeType subscribeType, Models.Public.SWInstrument swInstrument)
        {
            await _okxMarketDataProvider.SubscribeToTicker(subscribeType, swInstrument.SymbolExchange, OnTickerForSWBBOs);
        }
        /// <summary>
        /// Perps get open interest, funding and ticker feeds; futures get open interest and ticker;
        /// every other kind gets the ticker only. All three handlers write into the same
        /// SWTradeMetadatum per symbol.
        /// </summary>
        protected override async Task SubscribeToTradeMetadataInternal(SWSubscribeType subscribeType, Models.Public.SWInstrument swInstrument)
        {
            if (swInstrument.InstrumentKind is InstrumentKind.Perp or InstrumentKind.Future)
            {
                await _okxMarketDataProvider.SubscribeToOpenInterest(subscribeType, swInstrument.SymbolExchange, OnOpenInterest);
            }

            if (swInstrument.InstrumentKind is InstrumentKind.Perp)
            {
                await _okxMarketDataProvider.SubscribeToFundingRates(subscribeType, swInstrument.SymbolExchange, OnFundingRates);
            }

            await _okxMarketDataProvider.SubscribeToTicker(subscribeType, swInstrument.SymbolExchange, OnTickerForSWTradeMeta);
        }

        /// <summary>
        /// On subscribe, the book is created before the socket subscription, because
        /// HandleGeneralOrderBookMessage silently drops messages for symbols that have no book. On
        /// unsubscribe, the socket is unsubscribed before the book is removed.
        /// </summary>
        protected override async Task SubscribeToFullOrderBookInternal(SWSubscribeType subscribeType, Models.Public.SWInstrument swInstrument)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase ob))
                {
                    // RefreshFullOrderBook is handed to the book so the book can ask the provider
                    // to resend data for this symbol.
                    ob = new DoublyLinkedListDictionaryOrderBook(
                    bobId: Id,
                    exchangeName: ExchangeName,
                    exchangeSite: ExchangeSite,
                    symbolExchange: swInstrument.SymbolExchange,
                    exchangeInstrumentKind: swInstrument.ExchangeInstrumentKind,
                    symbolSW: swInstrument.SymbolSW,
                    currencyType: swInstrument.DefaultQuantityCurrencyType,
                    true,
                    RefreshFullOrderBook,
                    Logger);

                    // TryAdd loses quietly if another subscription added a book for the same
                    // symbol first. The local ob is then not the stored one, but only the stored
                    // book is used by the handler.
                    _fullOrderBooks.TryAdd(swInstrument.SymbolSW, ob);
                }

                await _okxMarketDataProvider.SubscribeToOrderbook(subscribeType, swInstrument.SymbolExchange, HandleFullOrderBookMessage);
            }
            else
            {
                await _okxMarketDataProvider.SubscribeToOrderbook(subscribeType, swInstrument.SymbolExchange, HandleFullOrderBookMessage);
                _fullOrderBooks.TryRemove(swInstrument.SymbolSW, out _);
            }
        }
        /// <summary>
        /// A conversion-only instrument has no real spot market, so its price comes from the perp
        /// ticker "&lt;SymbolExchange&gt;-SWAP". For example, "XYZ-USDT" subscribes to
        /// "XYZ-USDT-SWAP", and the handler strips "-SWAP" again to find the instrument.
        /// </summary>
        protected override async Task SubscribeToCurrencyConverterPriceInternal(SWSubscribeType subscribeType, Models.Public.SWInstrument swInstrument)
        {
            if (!swInstrument.DerivativeUnderlyingForCurrencyConversion)
            {
                await _okxMarketDataProvider.SubscribeToTicker(subscribeType, swInstrument.SymbolExchange, OnTickerForCurrencyConversion);
            }
            else
            {
                await _okxMarketDataProvider.SubscribeToTicker(subscribeType, swInstrument.SymbolExchange + "-SWAP", OnTickerForCurrencyConversionForDerivativeUnderlying);
            }
        }

        protected override Task SubscribeToMarketCandlesInternal(SWSubscribeType subscribeType, Models.Public.SWInstrument swInstrument, MITEVEX.Models.SubscriptionModels.SWCandleSubscription sWCandleSubscription, ExchangeCandleSubscription exchangeCandleSubcription)
        {
            // The exchange-side subscription object already carries the symbol and interval code,
            // so only it is passed on to the provider.
            return _okxMarketDataProvider.SubscribeToMarketCandles(subscribeType, exchangeCandleSubcription, OnMarketCandle);
        }

        /// <summary>
        /// Does nothing unless some consumer has subscribed to this symbol's price. The SWPrice is
        /// created on first use, updated from Last when present, and pushed only while IsDirty. The
        /// flag is cleared after the push, so a ticker that leaves the price unchanged sends
        /// nothing.
        /// </summary>
        private async Task OnTickerForSWPrices(OKX_Ticker okt)
        {
            var ues = new UniqueExchangeSymbol(okt.InstId, WebService.Models.ExchangeInstrumentKind.UnifiedTrading);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out Models.Public.SWInstrument swInstrument)) { throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString()); }

            if (_swPriceSubscribers.TryGetValue(swInstrument.SymbolSW, out var swPriceSubscribers))
            {
                if (!_swPrices.TryGetValue(swInstrument.SymbolSW, out Models.Public.SWPrice swPrice))
                {
                    swPrice = new Models.Public.SWPrice(ExchangeName, ExchangeSite, Id);
                    swPrice.SymbolSW = swInstrument.SymbolSW;
                    _swPrices.TryAdd(swPrice.SymbolSW, swPrice);
                }

                if (okt.Last != null) { swPrice.LastPrice = okt.Last; }

                if (swPrice.IsDirty)
                {
                    await NotifyChanged(swPriceSubscribers, swPrice);
                    swPrice.IsDirty = false;
                }
            }
        }
        /// <summary>
        /// Unlike the price handler, this one updates and caches the BBO even when nobody
        /// subscribes, and pushes on every ticker without a dirty check.
        /// ForceBBOUpdateViaRest_Internal reuses it, so REST and socket tickers take the same path.
        /// </summary>
        private async Task OnTickerForSWBBOs(OKX_Ticker okt)
        {
            var ues = new UniqueExchangeSymbol(okt.InstId, WebService.Models.ExchangeInstrumentKind.UnifiedTrading);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out Models.Public.SWInstrument swInstrument)) { throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + MarketDataProvider.Requestor.Key.ExchangeName.ToString()); }

            if (!_bbos.TryGetValue(swInstrument.SymbolSW, out Models.Public.BBO bbo))
            {
                bbo = new Models.Public.BBO(ExchangeName, ExchangeSite, Id);
                bbo.SymbolExchange = swInstrument.SymbolExchange;
                bbo.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                bbo.SymbolSW = swInstrument.SymbolSW;
                // The BBO size currency type is set to QuoteCurrency once, when the BBO is first
                // created.
                bbo.SizeCurrencyType = CurrencyType.QuoteCurrency;

                _bbos.TryAdd(bbo.SymbolSW, bbo);
            }

            // The BBO time is the exchange ticker timestamp in epoch milliseconds, not the time
            // the message was received.
            bbo.DateTimeUTC = TimeUtils.DateTimeFromMilliseconds(okt.TimeStamp);
            if (okt.BidPx != null) { bbo.Bid = (decimal)okt.BidPx; }
            if (okt.AskPx != null) { bbo.Offer = (decimal)okt.AskPx; }

            if (_bboSubscribers.TryGetValue(swInstrument.SymbolSW, out var bboSubs))
            {
                await NotifyChanged(bboSubs, bbo.GetDTO());
            }
        }

        /// <summary>
        /// Fills the 24h fields of the shared trade metadatum from a ticker; the open-interest and
        /// funding handlers fill the other fields of the same object. Each field is overwritten
        /// only when the ticker carries it, so missing values keep their previous state.
        /// </summary>
        private async Task OnTickerForSWTradeMeta(OKX_Ticker okt)
        {
            var ues = new UniqueExchangeSymbol(okt.InstId, WebService.Models.ExchangeInstrumentKind.UnifiedTrading);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out Models.Public.SWInstrument swInstrument)) { throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + MarketDataProvider.Requestor.Key.ExchangeName.ToString()); }

            if (!_swTradeMetadata.TryGetValue(swInstrument.SymbolSW, out SWTradeMetadatum tradeMetaData))
            {
                tradeMetaData = new SWTradeMetadatum(ExchangeName, ExchangeSite, Id);
                tradeMetaData.SymbolSW = swInstrument.SymbolSW;
                tradeMetaData.SymbolExchange = swInstrument.SymbolExchange;
                _swTradeMetadata.TryAdd(tradeMetaData.SymbolSW, tradeMetaData);
            }

            if (okt.Last is not null && okt.Open24h is not null)
            {
                // This gives the fractional 24h change: with Last 105 and Open24h 100, 105/100 - 1
                // = 0.05.
                tradeMetaData.Change24Hr = (okt.Last / okt.Open24h) - 1;
            }

            if (okt.Vol24h is not null)
            {
                tradeMetaData.Volume24HrInDefaultCurrency = okt.Vol24h;
            }

            if (okt.High24h is not null)
            {
                tradeMetaData.High24Hr = (decimal)okt.High24h;
            }

            if (okt.Low24h is not null)
            {
                tradeMetaData.Low24Hr = (decimal)okt.Low24h;
            }

            if (_swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW, out var swTMDSubs))
            {
                await NotifyChangedForTradeMetadatumWithCurrencyConversions(swTMDSubs, tradeMetaData.GetDTO());
            }
        }

        /// <summary>
        /// Subscribers are notified only when the last price moved. A ticker that changes only the
        /// 24h volume updates the cache silently.
        /// </summary>
        private async Task OnTickerForCurrencyConversion(OKX_Ticker okt)
        {
            var (ccp, priceWasDiiferent) = await TryParseCurrencyConverterPrice(okt);

            if (ccp != null && priceWasDiiferent)
            {
                if (_currencyConverterSubscribers.TryGetValue(ccp.SymbolSW, out var currencyC))
                    await NotifyChangedWithoutBuffers(currencyC, ccp);
            }
        }
        
        /// <summary>
        /// Same as the plain handler, except that the parser strips "-SWAP" from the ticker id to
        /// reach the conversion-only spot instrument.
        /// </summary>
        private async Task OnTickerForCurrencyConversionForDerivativeUnderlying(OKX_Ticker okt)
        {
            var (ccp, priceWasDifferent) = await TryParseCurrencyConverterPrice(okt, true);

            if (ccp != null && priceWasDifferent)
            {
                if (_currencyConverterSubscribers.TryGetValue(ccp.SymbolSW, out var currencyC))
                    await NotifyChangedWithoutBuffers(currencyC, ccp);
            }
        }

        /// <summary>
        /// Unlike the other stream handlers, an unknown instrument here is logged once and the
        /// trade dropped instead of throwing.
        /// </summary>
        private async Task OnTrades(OKX_Trade okt)
        {
            var ues = new UniqueExchangeSymbol(okt.InstrumentId, WebService.Models.ExchangeInstrumentKind.UnifiedTrading);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out Models.Public.SWInstrument swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString() + " when parsing trade information.");
                return;
            }

            SWTrade swTrade = new SWTrade();
            swTrade.BobId = Id;
            swTrade.ExchangeName = ExchangeName;
            swTrade.SymbolSW = swInstrument.SymbolSW;
            swTrade.SymbolExchange = okt.InstrumentId;
            swTrade.DateTimeUTC = TimeUtils.DateTimeFromMilliseconds(okt.Timestamp);
            // Any side other than "buy" (any case) is recorded as a sell.
            swTrade.BuySell = okt.Side.ToLower() == "buy" ? BuySell.Buy : BuySell.Sell;
            swTrade.TradeID = okt.TradeId.ToString();
            if (okt.Price != null) { swTrade.Price = (decimal)okt.Price; }
            if (okt.Size != null) { swTrade.Volume = (decimal)okt.Size; }

            // The update delegate returns the new trade, so _swTrades keeps only the latest trade
            // per symbol.
            _swTrades.AddOrUpdate(
                swTrade.SymbolSW,
                swTrade,
                (key, oldValue) =>
                {
                    return swTrade;
                });

            if (_swTradeSubscribers.TryGetValue(swInstrument.SymbolSW, out var swTradeSubscribers))
            {
                await NotifyChanged(swTradeSubscribers, swTrade.GetDTO());
            }
        }

        /// <summary>
        /// Open interest is stored in contracts when the instrument's default quantity unit is
        /// contracts, else in currency units. UpdateSWInstruments gives every perp and future
        /// contracts as the default, and only those kinds subscribe here.
        /// </summary>
        private async Task OnOpenInterest(OKX_OpenInterest oki)
        {
            var ues = new UniqueExchangeSymbol(oki.InstrumentId, WebService.Models.ExchangeInstrumentKind.UnifiedTrading);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out Models.Public.SWInstrument swInstrument)) { throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString()); }

            if (!_swTradeMetadata.TryGetValue(swInstrument.SymbolSW, out SWTradeMetadatum tradeMetaData))
            {
                tradeMetaData = new SWTradeMetadatum(ExchangeName, ExchangeSite, Id);
                tradeMetaData.SymbolSW = swInstrument.SymbolSW;
                tradeMetaData.SymbolExchange = swInstrument.SymbolExchange;
                _swTradeMetadata.TryAdd(tradeMetaData.SymbolSW, tradeMetaData);
            }

            if (swInstrument.DefaultQuantityCurrencyType == CurrencyType.Contracts)
            {
                tradeMetaData.OpenInterestInDefaultCurrency = oki.OpenInterestContracts;
            }
            else
            {
                tradeMetaData.OpenInterestInDefaultCurrency = oki.OpenInterestCurrency;
            }

            if (_swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW, out var swTMDSubs))
            {
                await NotifyChangedForTradeMetadatumWithCurrencyConversions(swTMDSubs, tradeMetaData.GetDTO());
            }
        }
        /// <summary>
        /// Besides the predicted rate and time, this derives the instrument's funding interval from
        /// the gap between the current and next funding times. In this class that is the only place
        /// FundingIntervalInMinutes is set, so GetHistoricalFundingRates throws for a perp until at
        /// least one funding message has arrived.
        /// </summary>
        private async Task OnFundingRates(OKX_FundingRate okf)
        {
            var ues = new UniqueExchangeSymbol(okf.InstrumentId, WebService.Models.ExchangeInstrumentKind.UnifiedTrading);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out Models.Public.SWInstrument swInstrument)) { throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString()); }

            if (!_swTradeMetadata.TryGetValue(swInstrument.SymbolSW, out SWTradeMetadatum tradeMetaData))
            {
                tradeMetaData = new SWTradeMetadatum(ExchangeName, ExchangeSite, Id);
                tradeMetaData.SymbolSW = swInstrument.SymbolSW;
                tradeMetaData.SymbolExchange = swInstrument.SymbolExchange;
                _swTradeMetadata.TryAdd(tradeMetaData.SymbolSW, tradeMetaData);
            }

            tradeMetaData.PredictedFundingRate = okf.FundingRate;
            tradeMetaData.PredictedFundingTimeUTC = TimeUtils.DateTimeFromMilliseconds(okf.FundingTime);

            // The times are in milliseconds and integer division truncates. A gap of 28,800,000 ms
            // gives 28,800 s and then 480 minutes, and 28,800,500 ms also gives 480.
            swInstrument.FundingIntervalInMinutes = (int)((okf.NextFundingTime - okf.FundingTime) / 1000 / 60);

            // Called after the interval update so both calculations receive the instrument with
            // the current funding interval.
            Models.Public.ExtensionMethods.PopulatePredictedAPR(tradeMetaData, swInstrument);
            Models.Public.ExtensionMethods.PopulatePredictedEIR(tradeMetaData, swInstrument);

            // A changed funding interval marks the instrument dirty, and that change is broadcast
            // as an instrument update, separate from the metadatum push below.
            if (swInstrument.IsDirty) { InvokeSWInstrumentsUpdated(); }

            if (_swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW, out var swTMDSubs))
            {
                await NotifyChangedForTradeMetadatumWithCurrencyConversions(swTMDSubs, tradeMetaData.GetDTO());
            }
        }

        /// <summary>
        /// Keeps one live candle per (SymbolSW, interval) and updates it in place from each
        /// candlestick in the message. A message with an interval code missing from the mapping
        /// throws.
        /// </summary>
        private async Task OnMarketCandle(OKX_Candlestick_Message okxCandlestickMessage)
        {
            var ues = new UniqueExchangeSymbol(okxCandlestickMessage.InstrumentId, WebService.Models.ExchangeInstrumentKind.UnifiedTrading);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out Models.Public.SWInstrument swInstrument))
            {
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {ExchangeName}");
            }

            if (!_exchangeIntervalToSWIntervalMapping.TryGetValue(okxCandlestickMessage.Interval, out var swInterval))
            {
                throw new Exception($"Could not map candle resolution {okxCandlestickMessage.Interval} on Exchange {ExchangeName}");
            }

            var swCandleSubscription = new MITEVEX.Models.SubscriptionModels.SWCandleSubscription() { SymbolSW = swInstrument.SymbolSW, Interval = swInterval };

            if (!_swMarketCandles.TryGetValue(swCandleSubscription, out var marketCandle))
            {
                marketCandle = CreateMarketCandle(swInstrument, swInterval);
                _swMarketCandles.TryAdd(swCandleSubscription, marketCandle);
            }

            // The candle is created before this check, so an empty message still registers the
            // candle slot but sends nothing.
            if (okxCandlestickMessage.Candlesticks.Count == 0) { return; }

            //count down so we go from smallest to most recent (array comes as most recent to smallest)
            for (int i = okxCandlestickMessage.Candlesticks.Count - 1; i >= 0; i--)
            {
                List<string> candleStick = okxCandlestickMessage.Candlesticks[i];

                UpdateMarketCandle(candleStick, marketCandle);

                if (marketCandle.IsDirty)
                {
                    await NotifyCandle(marketCandle);
                    marketCandle.IsDirty = false;
                }
            }
        }

        public async Task HandleFullOrderBookMessage(OKX_OrderBook_Message orderbookMessage)
        {
            await HandleGeneralOrderBookMessage(orderbookMessage, _fullOrderBooks, _fullOrderBookSubscribers);
        }

        /// <summary>
        /// Keeps a local book in step with the exchange stream. A "snapshot" rebuilds the book and
        /// records its sequence id. An "update" is applied only if its PreviousSequenceId equals
        /// the stored id. For example, stored 100 and an update with previous 100 and sequence 105
        /// is applied and stores 105. A next update claiming previous 103 is a gap: the book is
        /// invalidated and refreshed and the stored id dropped. Any book operation that returns
        /// false ends processing without notifying subscribers.
        /// </summary>
        public async Task HandleGeneralOrderBookMessage(OKX_OrderBook_Message orderbookMessage, SWConcDictionary<string, OrderBookBase> orderBookDictionary, SWConcDictionary<string, SWConcDictionary<SWOrderBookSubscription, SWBuffer<OrderBookSnapshot>>> subscriberDictionary)
        {
            var ues = new UniqueExchangeSymbol(orderbookMessage.InstrumentId, WebService.Models.ExchangeInstrumentKind.UnifiedTrading);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out Models.Public.SWInstrument swInstrument)) { throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString()); }

            // Messages for symbols without a book, for example after unsubscribe has removed it,
            // are ignored.
            if (!orderBookDictionary.TryGetValue(swInstrument.SymbolSW, out OrderBookBase orderBook)) { return; }

            var newBids = new List<OrderBookEntry>();

            // Each entry is read as an array whose first element is the price and second the size;
            // any further elements are not read.
            orderbookMessage.Bids.ForEach(b => { newBids.Add(new OrderBookEntry() { Price = b[0], Size = b[1] }); });

            var newAsks = new List<OrderBookEntry>();

            orderbookMessage.Asks.ForEach(a => { newAsks.Add(new OrderBookEntry() { Price = (a[0]), Size = a[1] }); });

            if (orderbookMessage.Action.ToLower() == "snapshot")
            {
                if (!await orderBook.BootstrapOrderBookFromFullSnapShot(newBids, newAsks, TimeUtils.DateTimeFromMilliseconds(orderbookMessage.Timestamp)))
                {
                    return; //this is either a corrupt orderbook message that we dont want to make then, or its an old message
                }

                // Recorded only after a successful bootstrap, so a rejected snapshot leaves the
                // previous id (or no id) in place.
                _orderbookPreviousSequenceIds[swInstrument.SymbolSW] = orderbookMessage.SequenceId;
            }
            else if (orderbookMessage.Action.ToLower() == "update")
            {
                if (!_orderbookPreviousSequenceIds.TryGetValue(swInstrument.SymbolSW, out var previousSequenceIdForSymbol))
                {
                    //this means we are a new subscriber to this order book, and we have not resynced since we are a new subscriber.
                    await orderBook.SetStateInvalidAndRefreshOrderBook("Received orderbook update before snapshot. Refreshing orderbook.");

                    _orderbookPreviousSequenceIds.TryRemove(swInstrument.SymbolSW, out _);

                    return;
                }

                // A mismatch removes the stored id, so every following update also takes the
                // branch above and is rejected until a fresh snapshot arrives and stores a new id.
                if (previousSequenceIdForSymbol != orderbookMessage.PreviousSequenceId)
                {
                    await orderBook.SetStateInvalidAndRefreshOrderBook($"Sequence Id mismatch detected. Expected PreviousSequenceId={previousSequenceIdForSymbol}, received PreviousSequenceId={orderbookMessage.PreviousSequenceId}. Refreshing orderbook.");

                    _orderbookPreviousSequenceIds.TryRemove(swInstrument.SymbolSW, out _);

                    return;
                }

                // The id is advanced before the entries are applied, so an update whose book
                // operations fail partway still counts as consumed for sequencing.
                _orderbookPreviousSequenceIds[swInstrument.SymbolSW] = orderbookMessage.SequenceId;

                //in the case of OKX books: we remove any book entries that have a 0 size for the price. only happens in the update, never the snapshot.
                //this has to be performed according to okx docs, so lets do that.
                var currentUpdateDateTime =  TimeUtils.DateTimeFromMilliseconds(orderbookMessage.Timestamp);

                // Zero-size levels are deletions and are applied before inserts and updates, bids
                // first and then asks.
                var bidsToRemove = newBids.Where(b => b.Size == 0).ToList();

                foreach (var bidToRemove in bidsToRemove)
                {
                    if (!await orderBook.DeleteBid(bidToRemove, currentUpdateDateTime)) { return; }
                }

                var offersToRemove = newAsks.Where(b => b.Size == 0).ToList();

                foreach (var offerToRemove in offersToRemove)
                {
                    if (!await orderBook.DeleteOffer(offerToRemove, currentUpdateDateTime)) { return; }
                }


                //the remaining entries in the update message are then updated normally in a update by update method.
                var bidsToUpdate = newBids.Where(b => b.Size != 0).ToList();

                foreach (var bidToUpdate in bidsToUpdate)
                {
                    if (!await orderBook.InsertOrUpdateBid(bidToUpdate, currentUpdateDateTime)) { return; }
                }

                var offersToUpdate = newAsks.Where(b => b.Size != 0).ToList();

                foreach (var offerToUpdate in offersToUpdate)
                {
                    if (!await orderBook.InsertOrUpdateOffer(offerToUpdate, currentUpdateDateTime)) { return; }
                }
            }

            // Reached after a successful snapshot or update, and also for any action that is
            // neither, in which case the book is left unchanged but a snapshot is still sent.
            await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, swInstrument, orderBook);
        }

        protected override async Task QueryBobStabilityAndUpdateBobInfo()
        {
            // Once the flag is set, the full status query is never attempted again.
            if (_useMethodThatIsMoreRobustAgainstPublicRateLimitProblems)
            {
                await MethodThatIsMoreRobustAgainstPublicRateLimitProblems();
            }
            else
            {
                await MethodThatIsMoreSusceptibleToPublicRateLimitProblems();
            }
        }

        /// <summary>
        /// Uses only the server-time call as a health probe. Success marks public REST stable. The
        /// rate-limit error code leaves every flag unchanged, and any other exchange error marks
        /// REST unstable. The socket flag is never touched here, and exceptions other than
        /// ExchangeException propagate to the caller.
        /// </summary>
        private async Task MethodThatIsMoreRobustAgainstPublicRateLimitProblems()
        {
            try
            {
                var time = await _okxMarketDataProvider.GetServerTime(); //this should fail if the public endpoint is rate limited, thats the purpose of this method
                _bobInfo.PublicRestDataIsStable = true;
            }
            catch (ExchangeException ee)
            {
                if (ee.ExchangeError.ExchangeErrorCode == "50011") { return; } //this means we are being rate limited.. do nothing.

                _bobInfo.PublicRestDataIsStable = false;
            }
        }
        /// <summary>
        /// Asks the exchange status endpoint at most once every two minutes and only pings server
        /// time in between, so ping errors still reach the catch below. Only production entries are
        /// read. A service is marked unstable when any entry of its type is in an ongoing or
        /// pre-open state and its window contains now. Where production entries exist but none
        /// matches, the service is marked stable. With no production entries at all, both flags are
        /// left as they were.
        /// </summary>
        private async Task MethodThatIsMoreSusceptibleToPublicRateLimitProblems()
        {
            try
            {
                var now = SWDateTime.UTCNow;

                if (now < _lastExchangeStatusReceived.AddMinutes(2))
                {
                    await _okxMarketDataProvider.GetServerTime();
                    return;
                }

                var okxStatuses = await _okxMarketDataProvider.QueryExchangeStatus();

                // Set only after the query succeeds, so a failed query is retried on the next call
                // instead of waiting two minutes.
                _lastExchangeStatusReceived = now; //dont update until after the await actually goes through, of course.

                // An empty list counts as a healthy exchange, so both the socket and REST flags
                // are set true.
                if (okxStatuses.Count == 0) //if nothing is there, then OKX says we're good to go
                {
                    _bobInfo.PublicSocketDataIsStable = true;
                    _bobInfo.PublicRestDataIsStable = true;
                    return;
                }

                bool? socketStable = null;
                bool? restStable = null;

                foreach (var okxStatus in okxStatuses)
                {
                    if (okxStatus.Env == "1") //1=production
                    {
                        // A missing Begin becomes MinValue, which always satisfies begin <= now. A
                        // missing End also becomes MinValue, which never satisfies end >= now, so
                        // an entry without an end time never marks a service unstable. With begin
                        // at 10:00, end at 11:00 and now at 10:30, an ongoing socket entry sets
                        // socketStable to false.
                        DateTime begin = DateTime.MinValue;
                        if (okxStatus.Begin != null) { begin = TimeUtils.DateTimeFromMilliseconds((long)okxStatus.Begin); }

                        DateTime end = DateTime.MinValue;
                        if (okxStatus.End != null) { end = TimeUtils.DateTimeFromMilliseconds((long)okxStatus.End); }

                        // A matching production entry marks its service unstable, and later
                        // entries in the list cannot reset it to stable.
                        if (okxStatus.ServiceType == "0" && _statesWeCareAbout.Contains(okxStatus.State) && begin <= now && end >= now) //0=websocket
                        {
                            socketStable = false;
                        }
                        else
                        {
                            // The ??= only sets true while no earlier entry has decided the value.
                            socketStable ??= true;
                        }

                        if (okxStatus.ServiceType == "5" && _statesWeCareAbout.Contains(okxStatus.State) && begin <= now && end >= now) //5=rest api
                        {
                            restStable = false;
                        }
                        else
                        {
                            restStable ??= true;
                        }
                    }
                }

                if (socketStable != null) { _bobInfo.PublicSocketDataIsStable = socketStable.Value; }
                if (restStable != null) { _bobInfo.PublicRestDataIsStable = restStable.Value; }

                return;

            }
            catch (ExchangeException ee)
            {
                if (ee.ExchangeError.ExchangeErrorCode == "50011") //this means we are being rate limited on getting the exchange status... since the exchange status endpoint doesnt have its own endpoint for rate limiting
                {
                    //this means we are also being rate limited on getting the server time, lets try the more robust method next time
                    _useMethodThatIsMoreRobustAgainstPublicRateLimitProblems = true;

                    return; //do nothing.
                }

                // Exchange errors other than rate limiting mark REST unstable but leave the socket
                // flag as it was.
                _bobInfo.PublicRestDataIsStable = false;
            }
        }

        protected override async Task ForceBBOUpdateViaRest_Internal(MITEVEX.Engine.Models.Public.SWInstrument swInstrument)
        {
            // Fetches one ticker by REST and feeds it through the socket BBO handler, so the cache
            // and the subscribers are updated the same way as for a streamed ticker.
            var data = await _okxMarketDataProvider.GetLatestTicker(swInstrument.SymbolExchange);

            await OnTickerForSWBBOs(data);
        }
        /// <summary>
        /// Fetches every spot ticker in one REST call and parses each through the same path as
        /// streamed converter prices. This also refreshes the cached converter prices but notifies
        /// no subscribers. Tickers whose instrument is unknown, or is neither tradeable nor
        /// conversion-only, yield null and are left out of the list.
        /// </summary>
        public override async Task<List<MITEVEX.Models.DTO.Public.CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping()
        {
            var data = await _okxMarketDataProvider.GetTickers(OKXInstrumentType.SPOT);

            var prices = new List<MITEVEX.Models.DTO.Public.CurrencyConverterPriceDTO>();

            foreach (var okt in data)
            {
                (var ccp, var priceWasDifferent) = await TryParseCurrencyConverterPrice(okt); //this is for this particular BOB, there is no overarching MARKETDATAPROVIDER here.

                if (ccp != null) { prices.Add(ccp.GetDTO()); }
            }

            return prices;
        }
        public override async Task<MITEVEX.Models.DTO.Public.CurrencyConverterPriceDTO> GetCurrencyConverterPrice(string symbolSW)
        {
            // Each call fetches and parses the full spot ticker list and then filters it. The
            // result is null when no entry has the requested SymbolSW.
            return (await TryGetAllCurrencyConverterPricesForVolumeMapping()).Where(x => x.SymbolSW == symbolSW).FirstOrDefault();
        }
        /// <summary>
        /// Translates the interval through the reverse mapping. An interval missing from the
        /// mapping throws NotImplementedException before any request is made. The returned candles
        /// are ordered oldest first.
        /// </summary>
        public override async Task<List<MITEVEX.Models.DTO.Public.MarketCandleDTO>> GetMarketCandleHistory(string symbolSW, Interval interval, DateTime startDateTimeUtc, DateTime endDateTimeUtc)
        {
            if (!TryGetSWInstrumentInternal(symbolSW, out var swInstrument))
            {
                throw new Exception("Could not retrieve SWInstrument from symbolSW " + symbolSW + " on Exchange " + ExchangeName.ToString());
            }

            if (!_swIntervalToExchangeIntervalMapping.TryGetValue(interval, out var exchangeInterval))
            {
                throw new NotImplementedException($"{ExchangeName} does not support the interval {interval}.");
            }

            List<List<string>> candlesticks = await _okxMarketDataProvider.GetCandleStickHistory(swInstrument.SymbolExchange, exchangeInterval, startDateTimeUtc, endDateTimeUtc);

            //package up the data
            return CreateMarketCandles(candlesticks, swInstrument, interval);
        }
        public override async Task<List<MITEVEX.Models.DTO.Public.SWHistoricalFundingRateDTO>> GetHistoricalFundingRates(string symbolSW, DateTime startDateTimeUtc, DateTime endDateTimeUtc)
        {
            if (!TryGetSWInstrumentInternal(symbolSW, out var swInstrument))
            {
                throw new Exception("Could not retrieve SWInstrument from symbolSW " + symbolSW + " on Exchange " + ExchangeName.ToString());
            }

            // Only perps have funding history. A non-perp and a perp whose funding interval has
            // not yet been learned from a funding message both throw before any request is made.
            if (swInstrument.InstrumentKind != InstrumentKind.Perp)
            {
                throw new Exception($"Cannot request funding history for a symbol of type {swInstrument.InstrumentKind}.");
            }

            if (swInstrument.FundingIntervalInMinutes == null || swInstrument.FundingIntervalInMinutes.Value == 0)
            {
                throw new Exception($"The FundingIntervalInMinutes for a perp is not set correctly for {swInstrument.SymbolSW} on {ExchangeName} bob. Devs investigate.");
            }

            var okxFundingHistory = await _okxMarketDataProvider.GetFundingRateHistory(swInstrument.SymbolExchange, startDateTimeUtc, endDateTimeUtc);

            var sWHistoricalFundings = new List<MITEVEX.Models.DTO.Public.SWHistoricalFundingRateDTO>();

            foreach (var oktFundingRate in okxFundingHistory)
            {
                sWHistoricalFundings.Add(CreateHistoricalFundingRateDTO(swInstrument, oktFundingRate.FundingRate, TimeUtils.DateTimeFromMilliseconds(oktFundingRate.FundingTime)));
            }


            // The DTOs are sorted newest first, whatever order the provider returned them in.
            return sWHistoricalFundings.OrderByDescending(x => x.TimestampUTC).ToList();
        }

        /// <summary>
        /// Returns the cached converter price for the ticker's instrument and whether its last
        /// price changed. With a cached 100, a ticker Last of 100 gives false and 101 gives true.
        /// It returns (null, false) when the instrument is unknown (logged once) or is neither
        /// tradeable nor conversion-only. A missing Last never counts as a change, while a present
        /// Vol24h always overwrites the cached volume.
        /// </summary>
        private async Task<(MITEVEX.Models.EngineModels.CurrencyConverterPrice?, bool)> TryParseCurrencyConverterPrice(OKX_Ticker okt, bool IsDerivativeUnderlying = false)
        {
            MITEVEX.Models.EngineModels.CurrencyConverterPrice? ccp = null;
            bool priceWasDifferent = false;

            // With the derivative flag, every "-SWAP" in the ticker id is removed, so
            // "XYZ-USDT-SWAP" maps back to the conversion instrument "XYZ-USDT".
            string instrumentId = IsDerivativeUnderlying ? okt.InstId.Replace("-SWAP", "") : okt.InstId;

            var ues = new UniqueExchangeSymbol(instrumentId, WebService.Models.ExchangeInstrumentKind.UnifiedTrading);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString() + ". CurrencyConverterPrices might not be available for this instrument.");

                return (ccp, priceWasDifferent);
            }

            if (swInstrument.SWInstrumentTradeable == false && swInstrument.DerivativeUnderlyingForCurrencyConversion == false) { return (ccp, priceWasDifferent); }

            // The price object is created and cached on first sight, so LastPrice starts at its
            // default. A first ticker with a different Last therefore reports a change.
            if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out ccp))
            {
                ccp = new MITEVEX.Models.EngineModels.CurrencyConverterPrice();
                ccp.BobId = Id;
                ccp.BaseCurrency = swInstrument.BaseCurrency;
                ccp.QuoteCurrency = swInstrument.QuoteCurrency;
                ccp.SymbolSW = swInstrument.SymbolSW;

                _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccp);
            }

            if (okt.Last is not null) 
            {
                if (ccp.LastPrice != okt.Last)
                {
                    ccp.LastPrice = (decimal)okt.Last;
                    priceWasDifferent = true;
                }
            }

            if (okt.Vol24h is not null) { ccp.BaseCurrency24HrVolume = (decimal)okt.Vol24h; }

            return (ccp, priceWasDifferent);
        }

        /// <summary>
        /// Retrieves a list of all the candlestick intervals that Sandwich supports for a particular instrument on this exchange.
        /// </summary>
        /// <returns></returns>
        public override List<Interval> GetSupportedCandleIntervals(MITEVEX.Models.DTO.Public.ISWInstrument a)
        {
            // Every instrument gets the same list; the instrument argument is not read. The list
            // holds the 16 keys of the reverse mapping.
            return _swIntervalToExchangeIntervalMapping.Keys.ToList();
        }
        internal override bool TryGetExchangeSpecificCandleIntervalForSocketSubscription(Interval interval, Models.Public.SWInstrument a, [NotNullWhen(true)] out string exchangeSpecificInterval)
        {
            // Returns false and leaves the out value null when the interval has no exchange code.
            return _swIntervalToExchangeIntervalMapping.TryGetValue(interval, out exchangeSpecificInterval);
        }

        /// <summary>
        /// Fills both interval maps. Codes are case-sensitive: "1m" and "3m" are minutes while "1M"
        /// and "3M" are months. Calling this a second time throws on the duplicate Add.
        /// </summary>
        protected override void PopulateCandleIntervalMappings()
        {
            _exchangeIntervalToSWIntervalMapping.Add("1m", Interval.OneMinute);
            _exchangeIntervalToSWIntervalMapping.Add("3m", Interval.ThreeMinute);
            _exchangeIntervalToSWIntervalMapping.Add("5m", Interval.FiveMinute);
            _exchangeIntervalToSWIntervalMapping.Add("15m", Interval.FifteenMinute);
            _exchangeIntervalToSWIntervalMapping.Add("30m", Interval.ThirtyMinute);
            _exchangeIntervalToSWIntervalMapping.Add("1H", Interval.OneHour);
            _exchangeIntervalToSWIntervalMapping.Add("2H", Interval.TwoHours);
            _exchangeIntervalToSWIntervalMapping.Add("4H", Interval.FourHours);
            _exchangeIntervalToSWIntervalMapping.Add("6H", Interval.SixHours);
            _exchangeIntervalToSWIntervalMapping.Add("12H", Interval.TwelveHours);
            _exchangeIntervalToSWIntervalMapping.Add("1D", Interval.OneDay);
            _exchangeIntervalToSWIntervalMapping.Add("2D", Interval.TwoDays);
            _exchangeIntervalToSWIntervalMapping.Add("3D", Interval.ThreeDays);
            _exchangeIntervalToSWIntervalMapping.Add("1W", Interval.OneWeek);
            _exchangeIntervalToSWIntervalMapping.Add("1M", Interval.OneMonth);
            _exchangeIntervalToSWIntervalMapping.Add("3M", Interval.ThreeMonths);

            foreach (var interval in _exchangeIntervalToSWIntervalMapping)
            {
                _swIntervalToExchangeIntervalMapping.Add(interval.Value, interval.Key);
            }
        }

        /// <summary>
        /// Reads a candlestick as positional strings: [0] start time in epoch milliseconds, [1] to
        /// [4] open, high, low and close, [5] volume, [6] a flag where only "1" marks the candle
        /// final. An array shorter than seven elements throws.
        /// </summary>
        private void UpdateMarketCandle(List<string> candlestick, MITEVEX.Models.DTO.Public.IMarketCandle marketCandle)
        {
            marketCandle.StartDateTimeUTC = TimeUtils.DateTimeFromMilliseconds(candlestick[0].ParseInto<long>());
            marketCandle.Open = candlestick[1].ParseInto<decimal>();
            marketCandle.High = candlestick[2].ParseInto<decimal>();
            marketCandle.Low = candlestick[3].ParseInto<decimal>();
            marketCandle.Close = candlestick[4].ParseInto<decimal>();
            marketCandle.Volume = candlestick[5].ParseInto<decimal>();
            marketCandle.Final = candlestick[6] == "1";
        }

        /// <summary>
        /// Each candlestick gets a new DTO. Walking the list from the end turns the newest-first
        /// input into oldest-first output.
        /// </summary>
        private List<MITEVEX.Models.DTO.Public.MarketCandleDTO> CreateMarketCandles(List<List<string>> candlesticks, Models.Public.SWInstrument swInstrument, Interval interval)
        {
            List<MITEVEX.Models.DTO.Public.MarketCandleDTO> marketHistoryDTO = new List<MITEVEX.Models.DTO.Public.MarketCandleDTO>(candlesticks.Count);

            //put it in oldest to recent dates
            for (int i = candlesticks.Count - 1; i >= 0; i--)
            {
                List<string> candlestick = candlesticks[i];

                MITEVEX.Models.DTO.Public.MarketCandleDTO marketHistory = CreateMarketCandleDto(swInstrument, interval);
                UpdateMarketCandle(candlestick, marketHistory);

                marketHistoryDTO.Add(marketHistory);
            }

            return marketHistoryDTO;
        }
        /// <summary>
        /// Builds an untradeable spot-kind instrument with
        /// DerivativeUnderlyingForCurrencyConversion set. That flag makes UpdateSWCurrencies
        /// include its currencies and makes SubscribeToCurrencyConverterPriceInternal read its
        /// price from the perp ticker. SymbolExchange keeps the perp's currency case while
        /// BaseCurrency and QuoteCurrency are upper-cased.
        /// </summary>
        private Models.Public.SWInstrument CreateSpecialinstrumentForDerivativeWithoutUnderlyingSpotCurrency(Models.Public.SWInstrument ei)
        {
            Models.Public.SWInstrument instrument = new Models.Public.SWInstrument();

            instrument.BobId = Id;
            instrument.ExchangeName = ExchangeName;
            instrument.ExchangeSite = ExchangeSite;
            instrument.SymbolExchange = ei.BaseCurrency + "-" + ei.QuoteCurrency;
            instrument.ExchangeInstrumentKind = WebService.Models.ExchangeInstrumentKind.UnifiedTrading;
            instrument.InstrumentKind = InstrumentKind.Spot;
            instrument.BaseCurrency = ei.BaseCurrency.ToUpper();
            instrument.QuoteCurrency = ei.QuoteCurrency.ToUpper();
            SetSymbolSW(instrument);
            instrument.SWInstrumentTradeable = false; //this is how we know its a special case.
            instrument.DerivativeUnderlyingForCurrencyConversion = true;

            return instrument;
        }

        /// <summary>
        /// Spot instruments use the base currency field directly. Every other type takes the part
        /// before the first '-' of Underlying, so "BTC-USD" gives "BTC", and an Underlying with no
        /// '-' gives "".
        /// </summary>
        private string GetBaseCurrency(OKX_Instrument oki)
        {
            if (oki.InstrumentType == "SPOT")
            {
                return oki.BaseCurrency;
            }
            else
            {
                var contractId = oki.Underlying.Split('-');
                if (contractId.Length < 2) { return ""; }
                return contractId[0];
            }
        }

        /// <summary>
        /// Same split as GetBaseCurrency but returns the second part: "BTC-USDT" gives "USDT". An
        /// Underlying with no '-' gives "".
        /// </summary>
        public string GetQuoteCurrency(OKX_Instrument oki)
        {
            if (oki.InstrumentType == "SPOT")
            {
                return oki.QuoteCurrency;
            }
            else
            {
                var contractId = oki.Underlying.Split('-');
                if (contractId.Length < 2) { return ""; }
                return contractId[1];
            }
        }
        /// <summary>
        /// Codes of five characters or fewer are returned unchanged. Longer names are mapped:
        /// "BITCOIN" to BTC, "ETHEREUM" to ETH, and any name containing "test" (any case) to USD.
        /// Every other long name gives "", which then never equals a quote currency in the future
        /// branch.
        /// </summary>
        public string GetSettlementCurrency(OKX_Instrument oki)
        {
            if (oki.SettleCurrency.Length <= 5) { return oki.SettleCurrency; }

            switch (oki.SettleCurrency.ToUpper().Trim())
            {
                case "BITCOIN":
                    return "BTC";
                case "ETHEREUM":
                    return "ETH";
                case "TESTPM":
                    return "USD";
                default:
                    if (oki.SettleCurrency.ToLower().Contains("test"))
                    {
                        return "USD";
                    }
                    break;
            }

            return "";
        }

        /// <summary>
        /// The engine multiplier is ContractMultiplier times ContractValue; for example 1 × 0.01
        /// gives 0.01. A missing factor is logged once and returns 0. A product that is genuinely 0
        /// is also treated by the caller as unusable.
        /// </summary>
        private async Task<decimal> GetMultiplier(OKX_Instrument oki)
        {
            if (oki.ContractMultiplier == null)
            {
                await Logger.LogWarningMessageOnce("Unable to obtain the ContractMultiplier for Exchange Instrument " + oki.InstrumentId + " on Exchange " + ExchangeName.ToString() + ". This swInstrument will not be available.");
                return default(decimal);
            }

            if (oki.ContractValue == null)
            {
                await Logger.LogWarningMessageOnce("Unable to obtain the ContractValue for Exchange Instrument " + oki.InstrumentId + " on Exchange " + ExchangeName.ToString() + ". This swInstrument will not be available.");
                return default(decimal);
            }

            return (decimal)oki.ContractMultiplier * (decimal)oki.ContractValue;
        }

        /// <summary>
        /// Perps become BASE+QUOTE+".P", such as "BTCUSDT.P", futures use month-coded names, spot
        /// reuses SymbolSW, and every other kind gets "".
        /// </summary>
        private string GetSymbolTradingView(Models.Public.SWInstrument instrument)
        {
            switch (instrument.InstrumentKind)
            {
                case InstrumentKind.Perp:
                    return instrument.BaseCurrency + instrument.QuoteCurrency + ".P";
                case InstrumentKind.Future:
                    return GetFuturesSymbolTradingView(instrument);
                case InstrumentKind.Spot:
                    return instrument.SymbolSW;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Builds BASE + two-digit day + futures month letter + four-digit year, inserting the
        /// quote currency unless it is USD. An expiry on day 7 of June gives "07" and "M".
        /// ExpiryDateTime must be set or .Value throws.
        /// </summary>
        private string GetFuturesSymbolTradingView(Models.Public.SWInstrument instrument)
        {
            var year = instrument.ExpiryDateTime.Value.Year.ToString();
            var month = instrument.ExpiryDateTime.Value.Month;
            string day = instrument.ExpiryDateTime.Value.Day.ToString("00");

            Dictionary<int, string> monthCodes = new Dictionary<int, string>() { { 1, "F" }, { 2, "G" }, { 3, "H" }, { 4, "J" }, { 5, "K" }, { 6, "M" }, { 7, "N" }, { 8, "Q" }, { 9, "U" }, { 10, "V" }, { 11, "X" }, { 12, "Z" } };

            if (instrument.QuoteCurrency == "USD")
            {
                return instrument.BaseCurrency + day + monthCodes[month] + year;
            }
            else
            {
                return instrument.BaseCurrency + instrument.QuoteCurrency + day + monthCodes[month] + year;
            }
        }

        /// <summary>
        /// Reads only the mapping list; the instrument argument is not used. An unmapped type
        /// returns InstrumentKind.None.
        /// </summary>
        private InstrumentKind GetInstrumentKind(OKXInstrumentType okxInstrumentType, Models.Public.SWInstrument swi)
        {
            var instrumentKind = InstrumentKind.None;

            var mapping = _okxInstrumentTypes.Where(x => x.OKXInstrumentType == okxInstrumentType).FirstOrDefault();

            if (mapping == null) { return instrumentKind; }

            instrumentKind = mapping.InstrumentKind;

            return instrumentKind;
        }

        /// <summary>
        /// Called back by an order book after it becomes invalid. It asks the provider to refresh
        /// the book for the symbol's exchange code.
        /// </summary>
        private async Task RefreshFullOrderBook(UniqueExchangeSymbol ues)
        {
            await _okxMarketDataProvider.RefreshFullOrderBook(ues.SymbolExchange);
        }
    }
}
