/*
 * Bridges the Deribit exchange into the engine's standard model: it turns the market data
 * provider's currency, index and instrument lists into SWCurrency and SWInstrument records, then
 * maps the provider's websocket messages into prices, BBOs, trades, trade metadata, order books,
 * candles and currency-converter prices for subscribers. The base Bob runs the Update methods
 * during Init, and every later handler depends on what they built, because each incoming message
 * is matched to an SWInstrument through its exchange name and ExchangeInstrumentKind.Future. The
 * Subscribe*Internal overrides route several subscription kinds onto one ticker feed with
 * different handlers. Each handler updates a per-symbol cache object, and only then notifies that
 * symbol's subscribers.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.EngineModels.Public;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.Deribit
{
    //REST API: https://docs.deribit.com/
    //WebSocket API: https://docs.deribit.com/#subscriptions
	public class DeribitBob : Bob
	{
        /// <summary>
        /// Initialises the Deribit Bob. This is used to act as a bridge between Sandwich and Deribit Exchange.
        /// It stands for Broker Of Broker
        /// </summary>
        /// <param name="id">a unique number that you can use to identify this Bob instance</param>
        /// <param name="marketDataProvider">any market data provider that will be used to read and parse exchange specific market data from and to</param>
        /// <param name="exchangeServicePackage">The ExchangeServicePackage instance provides the environment for standardisation methods such as GTranslateToStandardFormat and GetTranslatedExceptionDetails</param>
        public DeribitBob(int id, MarketDataProviderBase marketDataProvider, ExchangeServicePackage exchangeServicePackage) : base(id, marketDataProvider, exchangeServicePackage)
        {            
        }

        /// <summary>
        /// Casts the base provider on every access, so it throws InvalidCastException if this Bob
        /// was built with any provider other than a DeribitMarketDataProvider.
        /// </summary>
        private DeribitMarketDataProvider DeribitMarketDataProvider => (DeribitMarketDataProvider)MarketDataProvider;
        /// <summary>
        /// Filled once by PopulateCandleIntervalMappings. HandleSharedDeribitChartTrade uses it to
        /// turn the exchange's resolution string (for example "60") into an Interval, and drops any
        /// message whose resolution is not a key here.
        /// </summary>
        private Dictionary<string, Interval> _exchangeIntervalToSWIntervalMapping = new Dictionary<string, Interval>();
        /// <summary>
        /// Reverse of the map above, built from it so both always hold the same pairs.
        /// </summary>
        private Dictionary<Interval, string> _swIntervalToExchangeIntervalMapping = new Dictionary<Interval, string>();

        //Called during Init within Bob
        protected async override Task UpdateSWCurrencies()
        {
            // Keys are the upper-cased currency codes, and TryAdd keeps the first entry for a key.
            // A code that appears both as a currency and inside an index name therefore yields one
            // SWCurrency.
            SWConcDictionary<string, SWCurrency> newSWCurrencies = new SWConcDictionary<string, SWCurrency>();
            foreach (var c in DeribitMarketDataProvider.Currencies.Values)
            {
                SWCurrency newSWCurrency = new SWCurrency();
                newSWCurrency.BobId = Id;
                newSWCurrency.CurrencyExchange = c.Currency;
                newSWCurrency.CurrencySW = newSWCurrency.CurrencyExchange.ToUpper();
                newSWCurrencies.TryAdd(newSWCurrency.CurrencySW, newSWCurrency);
            }
            // Index names are split on '_', and only names with exactly two parts are used; for
            // example "btc_usd" adds BTC and USD. Names with more or fewer parts add nothing.
            foreach (var i in DeribitMarketDataProvider.Indices)
            {
                string[] ii = i.Split('_');
                if (ii.Length == 2)
                {
                    SWCurrency newSWCurrency = new SWCurrency();
                    newSWCurrency.BobId = Id;
                    newSWCurrency.CurrencyExchange = ii[0];
                    newSWCurrency.CurrencySW = newSWCurrency.CurrencyExchange.ToUpper();
                    newSWCurrencies.TryAdd(newSWCurrency.CurrencySW, newSWCurrency);
                    SWCurrency newSWCurrency2 = new SWCurrency();
                    newSWCurrency2.BobId = Id;
                    newSWCurrency2.CurrencyExchange = ii[1];
                    newSWCurrency2.CurrencySW = newSWCurrency2.CurrencyExchange.ToUpper();
                    newSWCurrencies.TryAdd(newSWCurrency2.CurrencySW, newSWCurrency2);
                }
            }
            // Replaces the Bob's currency set with the newly built one and notifies listeners. It
            // is awaited last so that listeners see the full set from both loops.
            await UpdateSWCurrenciesToOnlyAndNotify(newSWCurrencies);
        }

        //Called during Init within Bob
        protected async override Task UpdateSWInstruments()
        {
            // 8 hours, given in minutes (480). It is stored on every perpetual and later checked
            // by GetHistoricalFundingRates, which refuses perps without it.
            int PERP_Funding_Interval_In_Minutes = 8 * 60;

            SWConcDictionary<string, SWInstrument> newSWInstruments = new SWConcDictionary<string, SWInstrument>();
            // Each instrument is handled in its own try block. A throw while mapping one
            // instrument is logged and skipped, and the remaining instruments still load. A
            // 'continue' drops an instrument before it is added to the dictionary.
            foreach (Deribit_Instrument di in DeribitMarketDataProvider.Instruments.Values)
            {
                try
                {
                    SWInstrument swi = new SWInstrument();
                    swi.BobId = Id;
                    swi.ExchangeName = ExchangeName.Deribit;
                    swi.ExchangeTradingView = swi.ExchangeName.ToString().ToUpper();
                    swi.ExchangeSite = DeribitMarketDataProvider.ExchangeSite;
                    swi.SymbolExchange = di.Instrument_Name;
                    swi.SymbolTradingView = swi.SymbolExchange;
                    swi.MarginAdjustmentIncrementSize = 0.01m;
                    // Every SWInstrument from this Bob is given ExchangeInstrumentKind.Future,
                    // options and spot included. That is why every handler below looks up messages
                    // with ExchangeInstrumentKind.Future, whatever the instrument's real kind.
                    swi.ExchangeInstrumentKind = ExchangeInstrumentKind.Future;
                    // Kind and Option_Type are compared after ToLower, so the case of the text
                    // does not matter. Settlement_Period and Future_Type below are compared
                    // exactly as given.
                    if (di.Kind.ToLower() == "option")
                    {
                        swi.InstrumentKind = InstrumentKind.Option;
                        swi.BaseCurrency = di.Base_Currency;
                        swi.QuoteCurrency = di.Quote_Currency;
                        swi.SettlementCurrency = di.Settlement_Currency;
                        swi.ExpiryDateTime = TimeUtils.DateTimeFromMilliseconds(di.Expiration_Timestamp);
                        if (di.Option_Type.ToLower() == "call")
                        {
                            swi.OptionKind = OptionKind.Call;
                        }
                        else if (di.Option_Type.ToLower() == "put")
                        {
                            swi.OptionKind = OptionKind.Put;
                        }
                        else
                        {
                            // An option type other than call or put drops the instrument.
                            // LogWarningMessageOnce keeps repeated instruments from flooding the
                            // log.
                            await Logger.LogWarningMessageOnce("Unknown option type in Deribit: " + di.Option_Type + ". This SWInstrument will not be shown.");
                            continue;
                        }
                        swi.StrikePrice = di.Strike;

                        swi.ExposureCurrencyType = CurrencyType.BaseCurrency;
                        swi.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;

                        // Options are loaded for market data only and are never tradeable,
                        // whatever Is_Active says.
                        swi.SWInstrumentTradeable = false; //We cannot handle LIMIT That Post Only for Options yet (although the exchange obviously can)
                        this.SetSymbolSW(swi);
                    }
                    //https://docs.deribit.com/?shell#notational-value-of-cash-and-derivatives
                    else if (di.Kind.ToLower() == "future")
                    {
                        swi.BaseCurrency = di.Base_Currency;
                        swi.QuoteCurrency = di.Quote_Currency;
                        swi.SettlementCurrency = di.Settlement_Currency;
                        if (di.Settlement_Period == "perpetual")
                        {
                            swi.InstrumentKind = InstrumentKind.Perp;
                            // A USD-quoted perp gets BaseCurrency + "PERP" (for example BTCPERP).
                            // Any other quote currency gets base + quote + "PERP" (for example
                            // ETHUSDCPERP).
                            if (swi.QuoteCurrency == "USD")
                            {
                                swi.SymbolTradingView = swi.BaseCurrency + "PERP";
                            }
                            else
                            {
                                swi.SymbolTradingView = swi.BaseCurrency + swi.QuoteCurrency + "PERP";
                            }                      
                            // SymbolSW is set after SymbolTradingView and before
                            // FundingIntervalInMinutes.
                            this.SetSymbolSW(swi);
                            swi.FundingIntervalInMinutes = PERP_Funding_Interval_In_Minutes;
                        }
                        else
                        {
                            swi.InstrumentKind = InstrumentKind.Future;
                            swi.ExpiryDateTime = TimeUtils.DateTimeFromMilliseconds(di.Expiration_Timestamp);
                            // A dated future needs a known weekly, monthly or daily settlement
                            // period. Any other value logs a warning and drops the instrument.
                            if (di.Settlement_Period == "week")
                            {
                                swi.FuturePeriodicity = FuturePeriodicity.Weekly;
                            }
                            else if (di.Settlement_Period == "month")
                            {
                                swi.FuturePeriodicity = FuturePeriodicity.Monthly;
                            }
                            else if (di.Settlement_Period == "day")
                            {
                                swi.FuturePeriodicity = FuturePeriodicity.Daily;
                            }
                            else
                            {
                                await Logger.LogWarningMessageOnce("Unable to obtain the Settlement_Period from " + swi.SymbolExchange + " on Exchange " + this.ExchangeName.ToString() + ". This SWInstrument will not be available.");
                                continue;
                            }

                            // Builds the dated symbol from the base currency, the expiry's
                            // two-digit day, the month code from GetDeliveryMonthSymbol and the
                            // two-digit year. ExpiryDateTime was set just above, so .Value cannot
                            // be empty here.
                            swi.SymbolTradingView = swi.BaseCurrency + swi.ExpiryDateTime.Value.ToString("dd") + MITEVEX.Engine.Utilities.Extensions.GetDeliveryMonthSymbol(swi.ExpiryDateTime.Value) + swi.ExpiryDateTime.Value.ToString("yy");
                            
                            this.SetSymbolSW(swi);
                        }
                        // Linear futures are sized and exposed in the base currency. Reversed
                        // (inverse) futures are sized and exposed in the quote currency, which
                        // also makes PopulateOpenInterestAndFundingRates report their volume from
                        // VolumeUsd.
                        if (di.Future_Type == "linear")
                        {
                            swi.ExposureCurrencyType = CurrencyType.BaseCurrency;
                            swi.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;
                        }
                        else if (di.Future_Type == "reversed")
                        {
                            swi.ExposureCurrencyType = CurrencyType.QuoteCurrency;
                            swi.DefaultQuantityCurrencyType = CurrencyType.QuoteCurrency;
                        }
                        else
                        {
                            await Logger.LogWarningMessageOnce("Unable to obtain the Future Type from " + swi.SymbolExchange + " on Exchange " + this.ExchangeName.ToString() + ". This SWInstrument will not be available.");
                            // Kind is set to None before skipping. The instrument is never added,
                            // though, because 'continue' jumps past the TryAdd below.
                            swi.InstrumentKind = InstrumentKind.None;
                            continue;
                        }

                        swi.SWInstrumentTradeable = di.Is_Active;
                    }
                    else if (di.Kind.ToLower() == "future_combo" || di.Kind.ToLower() == "option_combo")
                    {
                        await Logger.LogWarningMessageOnce("Sandwich does not cater for the new instrumentKind 'option_combo' or 'future_combo' on Exchange " + ExchangeName.ToString() + " yet. These SWInstruments will not be available.");
                        continue;
                    }
                    else if (di.Kind.ToLower() == "spot")
                    {
                        swi.InstrumentKind = InstrumentKind.Spot;
                        swi.BaseCurrency = di.Base_Currency;
                        swi.QuoteCurrency = di.Quote_Currency;
                        this.SetSymbolSW(swi);
                        // Spot is the only branch that calls SetDisplayCurrenciesAndMultiplier.
                        // Derivatives get their display base currency later, from
                        // SetDerivativeDisplayBaseCurrency.
                        this.SetDisplayCurrenciesAndMultiplier(swi, swi.BaseCurrency, swi.QuoteCurrency);
                        swi.ExposureCurrencyType = CurrencyType.BaseCurrency;
                        swi.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;
                        swi.SWInstrumentTradeable = di.Is_Active;
                        swi.SymbolTradingView = swi.BaseCurrency+ swi.QuoteCurrency;
                        swi.AskPriceLimitMultiplierUp = 1.09m;
                    }        
                    else
                    {
                        await Logger.LogWarningMessageOnce("Unable to obtain the InstrumentKind from " + di.Kind.ToLower() + " for instrument "+ swi.SymbolExchange+" on Exchange " + this.ExchangeName.ToString() + ". This SWInstrument will not be available.");
                        swi.InstrumentKind = InstrumentKind.None;
                        continue;
                    }

                    // Minimum quantity and quantity step both come from Min_Trade_Amount. For
                    // example, a minimum of 10 allows only 10, 20, 30 and so on.
                    swi.MinQuantity = di.Min_Trade_Amount;
                    swi.QuantityStepSize = di.Min_Trade_Amount;
                    swi.PriceStepSize = di.Tick_Size;
                    // Every instrument that reaches this point gets the same GTC/FOK/IOC,
                    // post-only, market and reduce-only capabilities.
                    swi.SupportedTimeInForce.Add(TimeInForce.GTC);
                    swi.SupportedTimeInForce.Add(TimeInForce.FOK);
                    swi.SupportedTimeInForce.Add(TimeInForce.IOC);
                    swi.PostOnlySupported = true;
                    swi.MarketOrdersSupported = true;

                    //https://docs.deribit.com/#private-buy
                    swi.ReduceOnlyMarketSupported = true;
                    swi.ReduceOnlyTIFSupported.Add(TimeInForce.GTC);
                    swi.ReduceOnlyTIFSupported.Add(TimeInForce.IOC);
                    swi.ReduceOnlyTIFSupported.Add(TimeInForce.FOK);

                    // When two instruments map to the same SymbolSW, the first is kept and the
                    // second is only logged.
                    if (!newSWInstruments.TryAdd(swi.SymbolSW, swi))
                    {
                        await Logger.Warn("There is a duplicate symbolSW " + swi.SymbolSW + " in DeribitBob. You might want to look at how to ensure uniqueness for symbolSW.");
                    }
                }
                catch (Exception ex)
                {
                    await Logger.LogDebugMessageOnce(ex.Message);
                    await Logger.LogWarningMessageOnce($"Could not create SWInstrument for {di.Instrument_Name} on {this.ExchangeName}. Any data associated with this instrument will be unavailable.");
                }
            }

            // A second pass adds each two-part index as a non-tradeable Spot instrument. These
            // exist so their index price can serve as a currency-conversion rate
            // (DerivativeUnderlyingForCurrencyConversion). SymbolExchange holds the raw index
            // name, which HandleIndexPriceMessage matches against.
            foreach (string i in DeribitMarketDataProvider.Indices)
            {
                try
                {
                    string[] ii = i.Split('_');

                    if (ii.Length != 2) //for now these are vanilla don't worry about indices that are more complex for now
                    {
                        continue;
                    }

                    SWInstrument swi = new SWInstrument();
                    swi.BobId = Id;
                    swi.ExchangeName = ExchangeName.Deribit;
                    swi.ExchangeSite = DeribitMarketDataProvider.ExchangeSite;
                    swi.SymbolExchange = i;
                    swi.ExchangeInstrumentKind = ExchangeInstrumentKind.Future;
                    swi.InstrumentKind = InstrumentKind.Spot;
                    // Unlike the currency codes in UpdateSWCurrencies, only the instrument's base
                    // and quote are upper-cased here; SymbolExchange keeps the original text.
                    swi.BaseCurrency = ii[0].ToUpper();
                    swi.QuoteCurrency = ii[1].ToUpper();
                    swi.SWInstrumentTradeable = false;
                    this.SetSymbolSW(swi);
                    swi.DerivativeUnderlyingForCurrencyConversion = true;
                    // A duplicate SymbolSW is ignored without a warning, so an index never
                    // replaces a real instrument that was added in the first loop.
                    newSWInstruments.TryAdd(swi.SymbolSW, swi);
                }
                catch (Exception ex)
                {
                    await Logger.LogDebugMessageOnce(ex.Message);
                    await Logger.LogWarningMessageOnce($"Could not create SWInstrument for {i} on {this.ExchangeName}. Any data associated with this instrument will be unavailable.");
                }
            }

            // Runs after both loops because SetDerivativeDisplayBaseCurrency is given the whole
            // dictionary, including the index-based spot entries. Only non-spot instruments are
            // adjusted.
            foreach(SWInstrument swi in newSWInstruments.Values.Where(i=>i.InstrumentKind != InstrumentKind.Spot))
            {
                await this.SetDerivativeDisplayBaseCurrency(newSWInstruments, swi, false);
            }

            // Replaces the Bob's instrument set in one step and notifies listeners. Until this
            // runs, handlers cannot resolve any of the new symbols.
            await UpdateSWInstrumentsToOnlyAndNotify(newSWInstruments);
        }      

        protected async override Task SubscribeToPricesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            // Prices, BBOs and trade metadata all subscribe to the same ticker interval feed for
            // the symbol, each with its own handler; only the callback differs.
            await DeribitMarketDataProvider.SubscribeToTickerIntervalFeed(subscribeType, swInstrument.SymbolExchange, HandleTickerMessageForSWPrices);
        }

        protected async override Task SubscribeToTradesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            await DeribitMarketDataProvider.SubscribeToTradeFeed(subscribeType, swInstrument.SymbolExchange, HandleTradesMessage);
        }

        protected async override Task SubscribeToBBOInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            await DeribitMarketDataProvider.SubscribeToTickerIntervalFeed(subscribeType, swInstrument.SymbolExchange, HandleTickerMessageForSWBBOs);
        }

        protected async override Task SubscribeToTradeMetadataInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            await DeribitMarketDataProvider.SubscribeToTickerIntervalFeed(subscribeType, swInstrument.SymbolExchange, HandleTickerMessageForSWTradeMeta);
        }

        protected async override Task SubscribeToFullOrderBookInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            // On subscribe, the order book is created before the feed is subscribed, so the first
            // snapshot finds a book to fill. An existing book for the symbol is reused.
            if(subscribeType == SWSubscribeType.Subscribe)
            {
                if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase orderBook))
                {
                    // RefreshFullOrderBook is passed to the book as its callback, so the book can
                    // ask the provider to resend the feed for this symbol.
                    orderBook = new DoublyLinkedListDictionaryOrderBook(Id, ExchangeName, ExchangeSite, swInstrument.SymbolExchange, swInstrument.ExchangeInstrumentKind, swInstrument.SymbolSW, swInstrument.DefaultQuantityCurrencyType, false, RefreshFullOrderBook, Logger);
                    _fullOrderBooks.TryAdd(swInstrument.SymbolSW, orderBook);
                }
                await DeribitMarketDataProvider.SubscribeToFullOrderbook(subscribeType, swInstrument.SymbolExchange, HandleFullOrderBookUpdate);
            }
            else
            {
                // On unsubscribe, the feed is dropped first and the book removed second. A message
                // that still arrives after removal finds no book, and the handler returns without
                // doing anything.
                await DeribitMarketDataProvider.SubscribeToFullOrderbook(subscribeType, swInstrument.SymbolExchange, HandleFullOrderBookUpdate);
                _fullOrderBooks.TryRemove(swInstrument.SymbolSW, out var _);
            }            
        }

        protected async override Task SubscribeToMarketCandlesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument, SWCandleSubscription sWCandleSubscription, ExchangeCandleSubscription exchangeCandleSubcription)
        {
            // Candles do not use the SWInstrument. The exchange-side subscription object carries
            // the symbol and resolution, and every resulting message goes to one shared handler.
            await DeribitMarketDataProvider.SubscribeToChartTrades(subscribeType, exchangeCandleSubcription, HandleSharedDeribitChartTrade);
        }

        protected override Task SubscribeToCurrencyConverterPriceInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            // Returns the provider's task directly instead of awaiting it, so any fault surfaces
            // to the caller's await.
            return DeribitMarketDataProvider.SubscribeToIndexPrice(subscribeType, swInstrument.SymbolExchange, HandleIndexPriceMessage);
        }

        /// <summary>
        /// Works only when this symbol has price subscribers; otherwise the ticker is ignored and
        /// no SWPrice is cached.
        /// </summary>
        public async Task HandleTickerMessageForSWPrices(Deribit_Ticker_Interval intervalTicker)
        {
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(intervalTicker.InstrumentName, ExchangeInstrumentKind.Future);
            
            // An unknown instrument name is logged once and the message dropped; this does not
            // throw.
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString() + ". A lot of market data won't be available.");
                return;
            }            

            if (_swPriceSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWPriceDTO, Task>, SWBuffer<SWPriceDTO>> subscribers))
            {
                if (!_swPrices.TryGetValue(swInstrument.SymbolSW, out SWPrice swPrice))
                {
                    swPrice = new SWPrice(ExchangeName, ExchangeSite, Id);
                    swPrice.SymbolSW = swInstrument.SymbolSW;
                    _swPrices.TryAdd(swPrice.SymbolSW, swPrice);
                }
                // LastPrice, MarkPrice and IndexPrice are copied on every tick. Notification
                // happens only while IsDirty is set, and the flag is cleared after subscribers
                // have been told.
                swPrice.LastPrice = intervalTicker.LastPrice;
                swPrice.MarkPrice = intervalTicker.MarkPrice;
                swPrice.IndexPrice = intervalTicker.IndexPrice;
                if (swPrice.IsDirty)
                {
                    await NotifyChanged(subscribers, swPrice);
                    swPrice.IsDirty = false;
                }
            }
        }

        /// <summary>
        /// Keeps one BBO per symbol and pushes its DTO to BBO subscribers on every ticker, even
        /// when nothing changed.
        /// </summary>
        public async Task HandleTickerMessageForSWBBOs(Deribit_Ticker_Interval intervalTicker)
        {
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(intervalTicker.InstrumentName, ExchangeInstrumentKind.Future);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString() + ". A lot of market data won't be available.");
                return;
            }
            
            if (_bboSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<BBODTO, Task>, SWBuffer<BBODTO>> subscribers))
            {
                if (!_bbos.TryGetValue(swInstrument.SymbolSW, out BBO swBBO))
                {
                    swBBO = new BBO(ExchangeName, ExchangeSite, Id);
                    swBBO.SymbolExchange = swInstrument.SymbolExchange;
                    swBBO.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                    swBBO.SymbolSW = swInstrument.SymbolSW;
                    swBBO.SizeCurrencyType = swInstrument.DefaultQuantityCurrencyType;
                    // A new BBO is cached only when the ticker carries all four bid/ask price and
                    // size values. Until then, each message builds a fresh BBO that is sent but
                    // not stored.
                    if (intervalTicker.BestBidPrice.HasValue && intervalTicker.BestAskPrice.HasValue && intervalTicker.BestBidAmount.HasValue && intervalTicker.BestAskAmount.HasValue)
                    {
                        _bbos.TryAdd(swBBO.SymbolSW, swBBO);  
                    }                    
                }

                swBBO.DateTimeUTC = TimeUtils.DateTimeFromMilliseconds(intervalTicker.Timestamp);
                // Each side is overwritten only when the ticker has that value. A cached BBO
                // therefore keeps its earlier bid or offer when a ticker leaves one out.
                if (intervalTicker.BestBidPrice.HasValue)
                {
                    swBBO.Bid = intervalTicker.BestBidPrice.Value;
                }
                if (intervalTicker.BestBidAmount.HasValue)
                {
                    swBBO.BidSize = intervalTicker.BestBidAmount.Value;
                }
                if (intervalTicker.BestAskPrice.HasValue)
                {
                    swBBO.Offer = intervalTicker.BestAskPrice.Value;
                }
                if (intervalTicker.BestAskAmount.HasValue)
                {
                    swBBO.OfferSize = intervalTicker.BestAskAmount.Value;
                }
                // Subscribers are looked up again instead of reusing 'subscribers', so the notify
                // step sees the dictionary as it is after the update.
                if (_bboSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<BBODTO, Task>, SWBuffer<BBODTO>> e))
                {
                    await NotifyChanged(e, swBBO.GetDTO());
                }                
            }
        }

        /// <summary>
        /// Fills per-symbol metadata from the ticker. The fields depend on InstrumentKind, and
        /// options have no branch. An option's metadata object is still created and sent, just
        /// without values from this ticker.
        /// </summary>
        public async Task HandleTickerMessageForSWTradeMeta(Deribit_Ticker_Interval intervalTicker)
        {
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(intervalTicker.InstrumentName, ExchangeInstrumentKind.Future);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString() + ". A lot of market data won't be available.");
                return;
            }

            if (_swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWTradeMetadatumDTO, Task>, SWBuffer<SWTradeMetadatumDTO>> subscribers))
            {
                if (!_swTradeMetadata.TryGetValue(swInstrument.SymbolSW, out SWTradeMetadatum swTradeMetadatum))
                {
                    swTradeMetadatum = new SWTradeMetadatum(ExchangeName, ExchangeSite, Id);
                    swTradeMetadatum.SymbolSW = swInstrument.SymbolSW;
                    swTradeMetadatum.SymbolExchange = swInstrument.SymbolExchange;
                    _swTradeMetadata.TryAdd(swInstrument.SymbolSW, swTradeMetadatum);
                }

                if (swInstrument.InstrumentKind == InstrumentKind.Perp)
                {
                    // Perps and dated futures share the open-interest, 24h stats and funding
                    // logic. Dated futures also get an implied funding cost from their basis to
                    // the index.
                    await PopulateOpenInterestAndFundingRates(swTradeMetadatum, swInstrument, intervalTicker);
                }
                else if (swInstrument.InstrumentKind == InstrumentKind.Future)
                {
                    await PopulateOpenInterestAndFundingRates(swTradeMetadatum, swInstrument, intervalTicker);
                    this.PopulateImpliedFundingCost(swTradeMetadatum, swInstrument, intervalTicker);
                }
                else if (swInstrument.InstrumentKind == InstrumentKind.Spot)
                {
                    // The percentage change is divided by 100, so 2.5 becomes 0.025. Unlike the
                    // derivative path, this spot branch reads Stats and its values without
                    // HasValue checks.
                    swTradeMetadatum.Change24Hr = intervalTicker.Stats.PriceChange / 100;
                    swTradeMetadatum.High24Hr = intervalTicker.Stats.High;
                    swTradeMetadatum.Low24Hr = intervalTicker.Stats.Low;
                    swTradeMetadatum.Volume24HrInDefaultCurrency = intervalTicker.Stats.VolumeBase;                    
                }

                if (_swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWTradeMetadatumDTO, Task>, SWBuffer<SWTradeMetadatumDTO>> e))
                {
                    // This notify call also applies currency conversions before sending, unlike
                    // the plain NotifyChanged used for prices and BBOs.
                    await NotifyChangedForTradeMetadatumWithCurrencyConversions(e, swTradeMetadatum.GetDTO());
                }
            }
        }

        /// <summary>
        /// Every trade message becomes a new SWTrade. It replaces the symbol's entry in _swTrades,
        /// which holds only the latest trade per symbol, and is then pushed to trade subscribers if
        /// there are any.
        /// </summary>
        public async Task HandleTradesMessage(Deribit_Trade trade)
        {
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(trade.InstrumentName, ExchangeInstrumentKind.Future);
            
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString() + " when parsing trade information.");
                return;
            }

            SWTrade swTrade = new SWTrade();
            swTrade.BobId = Id;
            swTrade.ExchangeName = ExchangeName;
            swTrade.SymbolSW = swInstrument.SymbolSW;
            swTrade.SymbolExchange = trade.InstrumentName;
            swTrade.DateTimeUTC = TimeUtils.DateTimeFromMilliseconds(trade.Timestamp);
            swTrade.Price = trade.Price;
            swTrade.Volume = trade.Amount;
            // A direction of "buy" in any case becomes Buy; every other value, including an
            // unexpected one, becomes Sell.
            swTrade.BuySell = trade.Direction.ToLower() == "buy" ? BuySell.Buy : BuySell.Sell;
            swTrade.TradeID = trade.TradeId;
            _swTrades.AddOrUpdate(swTrade.SymbolSW, swTrade, (key, oldValue) => swTrade);

            if (_swTradeSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWTradeDTO, Task>, SWBuffer<SWTradeDTO>> subscribers))
            {
                await NotifyChanged(subscribers, swTrade.GetDTO());
            }
        }

        /// <summary>
        /// Synchronous work wrapped in a Task so it can be awaited like the other handlers. Each
        /// field is written only when the ticker carries it, so missing values leave earlier
        /// figures in place.
        /// </summary>
        private Task PopulateOpenInterestAndFundingRates(SWTradeMetadatum swTradeMetadatum, SWInstrument swInstrument, Deribit_Ticker_Interval intervalTicker)
        {
            if (intervalTicker.OpenInterest.HasValue)
            {
                swTradeMetadatum.OpenInterestInDefaultCurrency = intervalTicker.OpenInterest.Value;
            }

            if (intervalTicker.Stats != null)
            {
                if (intervalTicker.Stats.PriceChange.HasValue)
                {
                    swTradeMetadatum.Change24Hr = intervalTicker.Stats.PriceChange.Value / 100;
                }

                if (intervalTicker.Stats.VolumeBase.HasValue)
                {
                    // The guard checks VolumeBase, but quote-sized instruments (reversed futures)
                    // take VolumeUsd instead. For them, volume is updated only on tickers that
                    // also carry VolumeBase.
                    if (swInstrument.DefaultQuantityCurrencyType == CurrencyType.QuoteCurrency)
                    {
                        swTradeMetadatum.Volume24HrInDefaultCurrency = intervalTicker.Stats.VolumeUsd;
                    }
                    else
                    {
                        swTradeMetadatum.Volume24HrInDefaultCurrency = intervalTicker.Stats.VolumeBase.Value;
                    }

                }
                if (intervalTicker.Stats.High.HasValue)
                {
                    swTradeMetadatum.High24Hr = intervalTicker.Stats.High.Value;
                }
                if (intervalTicker.Stats.Low.HasValue)
                {
                    swTradeMetadatum.Low24Hr = intervalTicker.Stats.Low.Value;
                }
            }

            if (intervalTicker.CurrentFunding.HasValue)
            {
                // CurrentFunding is treated as the predicted rate for one 8-hour period and is
                // annualised over 1095 periods (365 days times 3). The effective rate is then
                // filled from the instrument.
                swTradeMetadatum.PredictedFundingRate = intervalTicker.CurrentFunding.Value;

                decimal OneThousandAndNinetyFiveDays = 365 * 3; //Three times per day

                swTradeMetadatum.PredictedFundingAPR = NumberUtils.GetSimpleRateGivenPeriodRate(swTradeMetadatum.PredictedFundingRate.Value, OneThousandAndNinetyFiveDays);
                swTradeMetadatum.PopulatePredictedEIR(swInstrument);
            }

            if (intervalTicker.Funding8h.HasValue)
            {
                // Funding8h is stored as the last realised rate, and the APR and effective rate
                // are derived from it.
                swTradeMetadatum.LastFundingRate = intervalTicker.Funding8h.Value;
                swTradeMetadatum.PopulateLastAPR(swInstrument);
                swTradeMetadatum.PopulateLastEIR(swInstrument);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Estimates the annual carry a dated future implies: the continuously compounded rate is
        /// ln(last price / index price) divided by years to expiry, using a 365-day year. For
        /// example, last 102, index 100 and half a year left gives ln(1.02)/0.5 ≈ 0.0396.
        /// </summary>
        private void PopulateImpliedFundingCost(SWTradeMetadatum swTradeMetadatum, SWInstrument swInstrument, Deribit_Ticker_Interval intervalTicker)
        {
            // Only dated instruments carry an expiry; without one there is no time base to divide
            // by.
            if (!swInstrument.ExpiryDateTime.HasValue)
            {
                return;            
            }

            double totalMillisecondsTillExpiry = (swInstrument.ExpiryDateTime.Value - SWDateTime.UTCNow).TotalMilliseconds;
            double millisecondsInOneYear = new TimeSpan(365, 0, 0, 0, 0).TotalMilliseconds;
            decimal totalYearsTillExpiry = (decimal)(totalMillisecondsTillExpiry/ millisecondsInOneYear);

            //e.g. Deribit Future A Last Price 927 and Index 760 Days to Expiry 368 (close to 1 year) then Continuous Rate is Ln((927/760))/1
            if (intervalTicker.LastPrice.HasValue)
            {
                if (intervalTicker.IndexPrice.HasValue)
                {
                    // A future at or past expiry gives zero or negative years and is skipped,
                    // which avoids dividing by zero or producing a reversed sign.
                    if (totalYearsTillExpiry > 0)
                    {
                        decimal contRate = (decimal)Math.Log((double)(intervalTicker.LastPrice.Value / intervalTicker.IndexPrice.Value)) / totalYearsTillExpiry;
                        swTradeMetadatum.ContinuouslyCompoundedImpliedFundingCostPerYear = contRate;
                        // The continuous rate is also turned into a simple annual (EIR) figure, so
                        // it can be compared with the funding APRs above.
                        swTradeMetadatum.ImpliedFundingCostEIR = NumberUtils.GetSimpleRateGivenContinuouslyCompoundedRate(swTradeMetadatum.ContinuouslyCompoundedImpliedFundingCostPerYear.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole book from a two-field [price, size] snapshot. A missing instrument
        /// throws. A book that is not being tracked, any malformed row, or a failed bootstrap stops
        /// the update silently, with no notification.
        /// </summary>
        public async Task HandleOrderBookUpdate(Deribit_OrderBook_Snapshot os)
        {
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(os.InstrumentName, ExchangeInstrumentKind.Future);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString());
            }

            if(!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase orderBook))
            {
                return;
            }

            // A level must hold exactly price and size. A single bad row drops the whole message
            // instead of applying part of a book.
            List<OrderBookEntry> bids = new List<OrderBookEntry>(os.Bids.Count);
            for (int i = 0; i < os.Bids.Count; i++)
            {
                if (os.Bids[i].Count != 2)
                {
                    return;
                }
                bids.Add(new OrderBookEntry() { Price = os.Bids[i][0], Size = os.Bids[i][1] });
            }

            List<OrderBookEntry> asks = new List<OrderBookEntry>(os.Asks.Count);
            for (int i = 0; i < os.Asks.Count; i++)
            {
                if (os.Asks[i].Count != 2)
                {
                    return;
                }
                asks.Add(new OrderBookEntry() { Price = os.Asks[i][0], Size = os.Asks[i][1] });
            }
            DateTime timestamp = TimeUtils.DateTimeFromMilliseconds(os.Timestamp);
            if(!await orderBook.BootstrapOrderBookFromFullSnapShot(bids, asks, timestamp))
            {
                return;
            }

            await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, swInstrument, orderBook);
        }

        /// <summary>
        /// Applies the full-book feed. Each level is [action, price, size]. A "snapshot" message
        /// (case ignored) rebuilds the book; any other type, including a missing one, is treated as
        /// a delta. Subscribers get a new book snapshot only after every step has succeeded.
        /// </summary>
        public async Task HandleFullOrderBookUpdate(Deribit_OrderBook_Snapshot_or_Delta osod)
        {
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(osod.InstrumentName, ExchangeInstrumentKind.Future);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                // Unlike the ticker handlers, an unknown instrument throws here instead of being
                // logged.
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString());
            }

            if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase orderBook))
            {
                return;
            }

            List<DeribitOrderBookEntry> bids = new List<DeribitOrderBookEntry>(osod.Bids.Count);
            for (int i = 0; i < osod.Bids.Count; i++)
            {
                if (osod.Bids[i].Count != 3)
                {
                    return;
                }

                // Each element is turned into text and parsed with the invariant culture, so
                // numbers in exponent form such as "1e-05" parse too. Unparseable text throws out
                // of the handler.
                bids.Add(new DeribitOrderBookEntry() { Action = osod.Bids[i][0].ToString(), Price = GetDecimalFromString(osod.Bids[i][1].ToString()), Size = GetDecimalFromString(osod.Bids[i][2].ToString()) });
            }

            List<DeribitOrderBookEntry> offers = new List<DeribitOrderBookEntry>(osod.Asks.Count);
            for (int i = 0; i < osod.Asks.Count; i++)
            {
                if (osod.Asks[i].Count != 3)
                {
                    return;
                }
                offers.Add(new DeribitOrderBookEntry() { Action = osod.Asks[i][0].ToString(), Price = GetDecimalFromString(osod.Asks[i][1].ToString()), Size = GetDecimalFromString(osod.Asks[i][2].ToString()) });
            }

            var timeStamp = TimeUtils.DateTimeFromMilliseconds(osod.Timestamp);

            if(osod.Type?.ToLower() == "snapshot")
            {
                // For a snapshot the action column is ignored, and all levels are copied into
                // plain entries to rebuild the book.
                if(!await orderBook.BootstrapOrderBookFromFullSnapShot(bids.Select(b => new OrderBookEntry() { Price = b.Price, Size = b.Size }).ToList(), offers.Select(o => new OrderBookEntry() { Price = o.Price, Size = o.Size }).ToList(), timeStamp))
                {
                    return;
                }
            }
            else
            {
                // Deltas run in a fixed order: deletes, then changes, then inserts, and bids
                // before offers within each. A price deleted and re-added in one message is
                // therefore removed before it is inserted again. The first step the book rejects
                // ends the message without notifying, leaving earlier steps applied.
                foreach (var bid in bids.Where(b => b.Action == "delete"))
                {
                    // A delete needs only the price, so Size is left unset.
                    if (!await orderBook.DeleteBid(new OrderBookEntry() { Price = bid.Price }, timeStamp))
                    {
                        return;
                    }
                }
                foreach (var offer in offers.Where(b => b.Action == "delete"))
                {
                    if (!await orderBook.DeleteOffer(new OrderBookEntry() { Price = offer.Price }, timeStamp))
                    {
                        return;
                    }
                }

                foreach (var bid in bids.Where(b => b.Action == "change"))
                {
                    if (!await orderBook.UpdateBid(new OrderBookEntry() { Price = bid.Price, Size = bid.Size }, timeStamp))
                    {
                        return;
                    }
                }
                foreach (var offer in offers.Where(b => b.Action == "change"))
                {
                    if (!await orderBook.UpdateOffer(new OrderBookEntry() { Price = offer.Price, Size = offer.Size }, timeStamp))
                    {
                        return;
                    }
                }

                foreach (var bid in bids.Where(b => b.Action == "new"))
                {
                    if (!await orderBook.InsertBid(new OrderBookEntry() { Price = bid.Price, Size = bid.Size }, timeStamp))
                    {
                        return;
                    }
                }
                foreach (var offer in offers.Where(b => b.Action == "new"))
                {
                    if (!await orderBook.InsertOffer(new OrderBookEntry() { Price = offer.Price, Size = offer.Size }, timeStamp))
                    {
                        return;
                    }
                }
            }

            // Built from the book's whole state after the update, not from this delta, so
            // subscribers always receive a full book.
            await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, swInstrument, orderBook);
        }

        /// <summary>
        /// Index prices update the shared currency-converter cache. Subscribers are notified
        /// directly without buffering, and only when the index name resolves to an instrument.
        /// </summary>
        public async Task HandleIndexPriceMessage(Deribit_Socket_Index_Price dsip)
        {
            CurrencyConverterPrice ccp = await TryParseCurrencyConverterPrice(dsip);

            if(ccp != null)
            {
                if (_currencyConverterSubscribers.TryGetValue(ccp.SymbolSW, out var subscribers))
                {
                    await NotifyChangedWithoutBuffers(subscribers, ccp);
                }
            }
        }

        /// <summary>
        /// Turns one chart-trade message into the running candle for its symbol and interval. The
        /// candle is cached and reused across messages, and subscribers get it only when it
        /// changed.
        /// </summary>
        public async Task HandleSharedDeribitChartTrade(Deribit_Chart_Trade dct)
        {
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(dct.InstrumentName, ExchangeInstrumentKind.Future);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString());
            }

            // Resolutions missing from _exchangeIntervalToSWIntervalMapping are dropped, so only
            // the mapped intervals produce candles.
            if (!_exchangeIntervalToSWIntervalMapping.TryGetValue(dct.Interval, out Interval swInterval))
            {
                return;
            }

            // This subscription object acts as the cache key: one candle per symbol and interval.
            SWCandleSubscription swCandleSubscription = new SWCandleSubscription()
            {
                SymbolSW = swInstrument.SymbolSW,
                Interval = swInterval
            };

            if (!_swMarketCandles.TryGetValue(swCandleSubscription, out MarketCandle candle))
            {
                candle = new MarketCandle();
                candle.BobId = Id;
                candle.ExchangeName = ExchangeName;
                candle.ExchangeSite = ExchangeSite;
                candle.SymbolExchange = swInstrument.SymbolExchange;
                candle.SymbolSW = swInstrument.SymbolSW;
                candle.Interval = swInterval;
                _swMarketCandles.TryAdd(swCandleSubscription, candle);
            }
            // Every field is overwritten from the message. Final is set to null, so this handler
            // never marks a candle as closed.
            candle.StartDateTimeUTC = TimeUtils.DateTimeFromMilliseconds(dct.Tick); 
            candle.Open = dct.Open;
            candle.High = dct.High;
            candle.Low = dct.Low;
            candle.Close = dct.Close;
            candle.Volume = dct.Volume;
            candle.Final = null;

            // NotifyCandle runs only while IsDirty is set, and the flag is cleared afterwards.
            if (candle.IsDirty)
            {
                await NotifyCandle(candle);
                candle.IsDirty = false;
            }
        }

        /// <summary>
        /// Collects current conversion prices for tradeable spot instruments, one REST or cached
        /// lookup each. Symbols that return null are left out, so the list can be shorter than the
        /// symbol list or empty. The index-based spot entries are not tradeable, so they are never
        /// part of this list.
        /// </summary>
        public async override Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping()
        {
            //get only spot instruments that are tradeable. 
            List<string> symbolSWs = GetSWInstruments().Where(x => x.InstrumentKind == InstrumentKind.Spot && x.SWInstrumentTradeable).Select(y => y.SymbolSW).ToList();
            List<CurrencyConverterPriceDTO> ccps = new List<CurrencyConverterPriceDTO>();
            foreach (string symbolSW in symbolSWs)
            {
                var ccpDTO = await GetCurrencyConverterPrice(symbolSW);
                if (ccpDTO != null)
                {
                    ccps.Add(ccpDTO);
                }
            }
            return ccps;
        }

        public override async Task<CurrencyConverterPriceDTO> GetCurrencyConverterPrice(string symbolSW)
        {
            // An unknown symbol is logged once and returns null; it does not throw.
            if (!TryGetSWInstrumentInternal(symbolSW, out SWInstrument swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not look up swInstrument from SymbolSW " + symbolSW + " on Exchange " + ExchangeName.ToString() + ". CurrencyConverterPrices might not be available for this instrument.");
                return null;
            }

            // The symbol's exchange name decides the source: listed instruments are priced from
            // their REST ticker, index-based instruments from their index price, and any other
            // symbol returns null.
            if (DeribitMarketDataProvider.Instruments.ContainsKey(swInstrument.SymbolExchange))
            {
                var ticker = await DeribitMarketDataProvider.GetTicker(swInstrument.SymbolExchange);
                var ccp = await TryParseCurrencyConverterPrice(ticker);
                if (ccp != null)
                {
                    return ccp.GetDTO();
                }
            }
            else if (DeribitMarketDataProvider.Indices.Contains(swInstrument.SymbolExchange))
            {
                var index = await DeribitMarketDataProvider.GetIndexPrice(swInstrument.SymbolExchange);
                var ccp = await TryParseCurrencyConverterPrice(index);
                if (ccp != null)
                {
                    return ccp.GetDTO();
                }
            }
            return null;
        }

        /// <summary>
        /// Finds or creates the cached CurrencyConverterPrice for the ticker's instrument and
        /// refreshes its price. This overload and the index overload share
        /// _currencyConverterPrices, so both update the same object for a symbol.
        /// </summary>
        private async Task<CurrencyConverterPrice> TryParseCurrencyConverterPrice(Deribit_Ticker_Interval ticker)
        {
            CurrencyConverterPrice ccp = null;

            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(ticker.InstrumentName, ExchangeInstrumentKind.Future);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString() + ". CurrencyConverterPrices might not be available for this instrument.");
                return ccp;
            }

            if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out ccp))
            {
                ccp = new CurrencyConverterPrice();
                ccp.BobId = Id;
                ccp.BaseCurrency = swInstrument.BaseCurrency;
                ccp.QuoteCurrency = swInstrument.QuoteCurrency;
                ccp.SymbolSW = swInstrument.SymbolSW;
                _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccp);
            }

            // A ticker without a last price leaves the cached price as it was. A newly created
            // entry then stays without a price.
            if (ticker.LastPrice.HasValue)
            {
                ccp.LastPrice = ticker.LastPrice.Value; 
            }

            return ccp;
        }

        private async Task<CurrencyConverterPrice> TryParseCurrencyConverterPrice(Deribit_Socket_Index_Price dip)
        {
            CurrencyConverterPrice ccp = null;

            // Index messages are matched by index name, which resolves only because
            // UpdateSWInstruments stored each two-part index name as the SymbolExchange of a spot
            // instrument.
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(dip.Index_Name, ExchangeInstrumentKind.Future);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName.ToString() + ". CurrencyConverterPrices might not be available for this instrument.");
                return ccp;
            }

            if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out ccp))
            {
                ccp = new CurrencyConverterPrice();
                ccp.BobId = Id;
                ccp.BaseCurrency = swInstrument.BaseCurrency;
                ccp.QuoteCurrency = swInstrument.QuoteCurrency;
                ccp.SymbolSW = swInstrument.SymbolSW;
                _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccp);
            }

            // Index prices always carry a value, so the cached price is overwritten
            // unconditionally.
            ccp.LastPrice = dip.Price;

            return ccp;
        }

        /// <summary>
        /// Pulls the ticker over REST and feeds it through the websocket BBO handler, so it caches
        /// and notifies in exactly the same way. With no BBO subscribers it does nothing beyond the
        /// request.
        /// </summary>
        protected async override Task ForceBBOUpdateViaRest_Internal(SWInstrument swInstrument)
        {
            var tickerInterval = await DeribitMarketDataProvider.GetTicker(swInstrument.SymbolExchange);
            await HandleTickerMessageForSWBBOs(tickerInterval);
        }

        /// <summary>
        /// Public REST data counts as stable only when the version call succeeds and returns a
        /// non-empty version. An empty version and an exception both mark it unstable.
        /// </summary>
        protected async override Task QueryBobStabilityAndUpdateBobInfo()
        {
            try
            {
                var apiVersion = await this.DeribitMarketDataProvider.SuccessfullyReceivedApiVersion();
                if (string.IsNullOrEmpty(apiVersion.Version))
                {
                    _bobInfo.PublicRestDataIsStable = false;
                    return;
                }

                _bobInfo.PublicRestDataIsStable = true;
            }
            catch (Exception)
            {
                _bobInfo.PublicRestDataIsStable = false;
            }
        }

        /// <summary>
        /// Requires a perp with a non-zero funding interval; any other symbol throws before the
        /// exchange is asked. Each returned record becomes one DTO from its 8-hour interest and
        /// timestamp, and the list is returned newest first.
        /// </summary>
        public async override Task<List<SWHistoricalFundingRateDTO>> GetHistoricalFundingRates(string symbolSW, DateTime startDateTimeUtc, DateTime endDateTimeUtc)
        {
            if (!TryGetSWInstrumentInternal(symbolSW, out var swInstrument))
            {
                throw new Exception("Could not retrieve SWInstrument from symbolSW " + symbolSW + " on Exchange " + this.ExchangeName.ToString());
            }

            if (swInstrument.InstrumentKind != InstrumentKind.Perp)
            {
                throw new Exception($"Cannot request funding history for a symbol of type {swInstrument.InstrumentKind}.");
            }

            if(!swInstrument.FundingIntervalInMinutes.HasValue|| swInstrument.FundingIntervalInMinutes.Value == 0)
            {
                throw new Exception($"The FundingIntervalInMinutes for a perp is not set correctly for {swInstrument.SymbolSW} on {ExchangeName} bob. Devs investigate.");
            }

            var deribitFundingRateHistory = await DeribitMarketDataProvider.GetFundingRateHistory(swInstrument.SymbolExchange, startDateTimeUtc, endDateTimeUtc);
            List<SWHistoricalFundingRateDTO> historicalFundingRateDTOs = new List<SWHistoricalFundingRateDTO>();
            foreach (var item in deribitFundingRateHistory)
            {
                historicalFundingRateDTOs.Add(CreateHistoricalFundingRateDTO(swInstrument, item.Interest_8h, TimeUtils.DateTimeFromMilliseconds(item.Timestamp)));
            }

            return historicalFundingRateDTOs.OrderByDescending(x => x.TimestampUTC).ToList();
        }

        /// <summary>
        /// Maps the exchange's resolution strings onto Interval values. Dictionary.Add throws on a
        /// duplicate key, so this must run only once per instance. Resolutions not listed here are
        /// not mapped.
        /// </summary>
        protected override void PopulateCandleIntervalMappings()
        {
            //The content of the string array it accepts in Period enumeration https://docs.deribit.com/#public-get_tradingview_chart_data
            //The supported resolutions include: 1, 3, 5, 10, 15, 30, 60, 120, 180, 360, 720, D (1440 minutes)
            _exchangeIntervalToSWIntervalMapping.Add("1", Interval.OneMinute);
            _exchangeIntervalToSWIntervalMapping.Add("3", Interval.ThreeMinute);
            _exchangeIntervalToSWIntervalMapping.Add("5", Interval.FiveMinute);
            _exchangeIntervalToSWIntervalMapping.Add("10", Interval.TenMinute);
            _exchangeIntervalToSWIntervalMapping.Add("15", Interval.FifteenMinute);
            _exchangeIntervalToSWIntervalMapping.Add("30", Interval.ThirtyMinute);
            _exchangeIntervalToSWIntervalMapping.Add("60", Interval.OneHour);
            _exchangeIntervalToSWIntervalMapping.Add("120", Interval.TwoHours);
            _exchangeIntervalToSWIntervalMapping.Add("720", Interval.TwelveHours);
            _exchangeIntervalToSWIntervalMapping.Add("D", Interval.OneDay);

            // The reverse map is filled from the forward one, so any change needs to be made in
            // the list above only.
            foreach (var kp in _exchangeIntervalToSWIntervalMapping)
            {
                _swIntervalToExchangeIntervalMapping.Add(kp.Value, kp.Key);
            }
        }

        /// <summary>
        /// Parses with the Float style and the invariant culture: '.' is the decimal point and
        /// exponents are allowed, so "5e-4" gives 0.0005. Invalid input throws FormatException.
        /// </summary>
        private decimal GetDecimalFromString(string input)
        {
            return decimal.Parse(input, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The callback given to each DoublyLinkedListDictionaryOrderBook: it asks the provider to
        /// refresh the full book for the book's exchange symbol.
        /// </summary>
        async Task RefreshFullOrderBook(UniqueExchangeSymbol ues)
        {
            await DeribitMarketDataProvider.RefreshFullOrderBook(ues.SymbolExchange);
        }
    }
}
