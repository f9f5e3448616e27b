/*
 * Connects the VALR market data provider to the engine's shared market data model.
 * UpdateSWCurrencies and UpdateSWInstruments build the currency and instrument catalogs from
 * provider metadata. The Subscribe*Internal overrides route each subscribe or unsubscribe request
 * to a provider feed, together with a handler from this class. Each handler resolves the exchange
 * symbol to an SWInstrument as Spot, updates a base-class dictionary keyed by SymbolSW (prices,
 * BBOs, trades, candles, order books, converter prices) and pushes the result to that symbol's
 * subscribers. Most handlers throw when the symbol is not in the catalog, so instruments must be
 * loaded before feeds deliver messages. REST market summaries feed the same BBO and converter
 * paths.
 */
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.EngineModels.Public;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.WebService.Models;
using MITEVEX.Engine.Utilities;
using MITEVEX.Utilities.Buffers;
using System.Diagnostics.CodeAnalysis;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.SubscriptionModels;
using ConcurrentCollections;

namespace MITEVEX.Engine.Exchanges.VALR
{
    public class VALRBob : Bob
    {
        /// <summary>
        /// Recasts the base MarketDataProvider on every access. The explicit cast throws
        /// InvalidCastException if the constructor was given any other provider type, so this class
        /// only works with a VALRMarketDataProvider.
        /// </summary>
        private VALRMarketDataProvider VALRMarketDataProvider => (VALRMarketDataProvider)MarketDataProvider;

        /// <summary>
        /// Exchange interval text to engine Interval, for example "1m" to OneMinute.
        /// PopulateCandleIntervalMappings fills it.
        /// </summary>
        private Dictionary<string, Interval> _exchangeIntervalToSWIntervalMapping = new();
        /// <summary>
        /// Inverse of the mapping above. PopulateCandleIntervalMappings builds it from that
        /// dictionary, so the two stay in step as long as entries are only added there before the
        /// loop.
        /// </summary>
        private Dictionary<Interval, string> _swIntervalToExchangeIntervalMapping = new();


        /// <summary>
        /// Passes everything to the base class and does no VALR-specific setup. Candle mappings are
        /// filled separately through the PopulateCandleIntervalMappings override.
        /// </summary>
        public VALRBob(int id, MarketDataProviderBase marketDataProvider, ExchangeServicePackage exchangeServicePackage) : base(id, marketDataProvider, exchangeServicePackage)
        {

        }


        /// <summary>
        /// Builds a complete new currency set on each call rather than patching the existing one.
        /// The exchange spelling is kept in CurrencyExchange, and the upper-cased form becomes the
        /// key; for example "zar" is stored under "ZAR".
        /// </summary>
        protected override async Task UpdateSWCurrencies()
        {
            var newSWCurrencies = new SWConcDictionary<string, SWCurrency>();

            foreach (var c in VALRMarketDataProvider.Currencies.Values)
            {
                var swCurrency = new SWCurrency()
                {
                    BobId = Id,
                    CurrencyExchange = c.ShortName,
                    CurrencySW = c.ShortName.ToUpper(),
                };
                // The TryAdd result is ignored here. Unlike UpdateSWInstruments, a key clash
                // between two currencies is not logged.
                newSWCurrencies.TryAdd(swCurrency.CurrencySW, swCurrency);
            }

            // Hands the whole freshly built set to the base class in one call.
            await UpdateSWCurrenciesToOnlyAndNotify(newSWCurrencies);            
        }

        /// <summary>
        /// Builds one instrument per provider currency pair. Pairs whose type cannot be mapped are
        /// logged and skipped, and a duplicate SymbolSW is logged and dropped.
        /// </summary>
        protected override async Task UpdateSWInstruments()
        {
            var newSWInstruments = new SWConcDictionary<string, SWInstrument>();

            foreach (var currencyPair in VALRMarketDataProvider.CurrencyPairs.Values)
            {
                // ExchangeInstrumentKind is Spot for every pair, even when InstrumentKind below
                // resolves to Future. Every handler in this class builds its UniqueExchangeSymbol
                // with Spot, which matches this value.
                var swInstrument = new SWInstrument()
                {
                    BobId = Id,
                    ExchangeName = ExchangeName.VALR,
                    ExchangeTradingView = ExchangeName.VALR.ToString().ToUpper(),
                    ExchangeSite = VALRMarketDataProvider.ExchangeSite,
                    SymbolExchange = currencyPair.Symbol,
                    ExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                };

                InstrumentKind instrumentKind;

                // An unknown CurrencyPairType leaves the pair out of the catalog. Any later
                // message for that symbol then fails the instrument lookup in the handlers.
                if (!GetInstrumentKind(currencyPair.CurrencyPairType, out instrumentKind))
                {
                    await Logger.LogWarningMessageOnce("Unable to determine instrumentKind for ExchangeSymbol " + currencyPair.Symbol +  " on " + ExchangeName.ToString() + ". This symbol will not be available. Please log a feature request so that a developer can look at it.");

                    continue;
                }

                swInstrument.InstrumentKind = instrumentKind;
                swInstrument.BaseCurrency = currencyPair.BaseCurrency;
                swInstrument.QuoteCurrency = currencyPair.QuoteCurrency;
                // Inactive pairs stay in the catalog and are only marked not tradeable.
                swInstrument.SWInstrumentTradeable = currencyPair.Active; ;
                swInstrument.CanDoNativeAmendOrder = false;
                swInstrument.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;

                // MinBaseAmount serves both as the minimum quantity and, four lines down, as the
                // quantity step. With MinBaseAmount 0.0001, the smallest order and the increment
                // are both 0.0001.
                swInstrument.MinQuantity = currencyPair.MinBaseAmount; 
                swInstrument.MaxQuantityLimit = currencyPair.MaxBaseAmount;
                // Limit and market orders share the same maximum, MaxBaseAmount.
                swInstrument.MaxQuantityMarket = currencyPair.MaxBaseAmount; 
                swInstrument.QuantityStepSize = currencyPair.MinBaseAmount; 

                swInstrument.PriceStepSize = currencyPair.TickSize;

                swInstrument.MinValue = currencyPair.MinQuoteAmount; //Min Value of the Order (Price x Qty)
                // MinQuoteAmount is expressed in quote currency, so the minimum value is tagged
                // with QuoteCurrency.
                swInstrument.MinValueCurrency = swInstrument.QuoteCurrency;

                // The time-in-force set, post-only and market-order flags are fixed for every
                // pair, not read from the pair data.
                swInstrument.SupportedTimeInForce.Add(TimeInForce.GTC);
                swInstrument.SupportedTimeInForce.Add(TimeInForce.FOK);
                swInstrument.SupportedTimeInForce.Add(TimeInForce.IOC);

                swInstrument.PostOnlySupported = true;
                swInstrument.MarketOrdersSupported = true;

                // Must run before the TryAdd below, because SymbolSW is the dictionary key.
                SetSymbolSW(swInstrument);

                // Depends on BaseCurrency and QuoteCurrency, which are assigned above.
                SetDisplayCurrenciesAndMultiplier(swInstrument, swInstrument.BaseCurrency, swInstrument.QuoteCurrency);

                // On a SymbolSW clash the first pair is kept and each later one is only logged.
                if(!newSWInstruments.TryAdd(swInstrument.SymbolSW, swInstrument))
                {
                    await Logger.Warn("There is a duplicate symbolSW " + swInstrument.SymbolSW + " in VALRBob. You might want to look at how to ensure uniqueness for symbolSW.");
                }
            }

            // Hands the complete new instrument set to the base class in one call.
            await UpdateSWInstrumentsToOnlyAndNotify(newSWInstruments);
        }

        /// <summary>
        /// Subscribes the price handler to the exchange's market summary feed, or unsubscribes it.
        /// Both price and BBO use that same feed, each with its own handler, and the feed stays
        /// open while either handler is on it.
        /// </summary>
        protected override async Task SubscribeToPricesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            await VALRMarketDataProvider.SubscribeToMarketSummaryUpdates(subscribeType, swInstrument.SymbolExchange, HandleMarketSummaryUpdateForSWPrice);
        }

        /// <summary>
        /// Trade messages for the symbol are delivered to OnTrade.
        /// </summary>
        protected override async Task SubscribeToTradesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            await VALRMarketDataProvider.SubscribeToTrades(subscribeType, swInstrument.SymbolExchange, OnTrade);
        }

        /// <summary>
        /// Subscribes the BBO handler to the exchange's market summary feed, or unsubscribes it. This
        /// is the mirror of SubscribeToPricesInternal.
        /// </summary>
        protected override async Task SubscribeToBBOInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            await VALRMarketDataProvider.SubscribeToMarketSummaryUpdates(subscribeType, swInstrument.SymbolExchange, HandleMarketSummaryUpdateForBBO);
        }

        /// <summary>
        /// On subscribe, the book is created before the feed is opened, so the first message finds
        /// it. On unsubscribe, the feed is closed before the book is removed. A message that
        /// arrives in between is dropped by the missing-book check in
        /// HandleAggregatedOrderbookMessages.
        /// </summary>
        protected override async Task SubscribeToFullOrderBookInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                OrderBookBase orderBook;

                // A book already present for the symbol is reused, and only the feed subscription
                // is repeated.
                if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out orderBook))
                {
                    orderBook = new FixedSizedDoublyLinkedListDictionaryOrderBook(
                        Id,
                        ExchangeName,
                        ExchangeSite,
                        swInstrument.SymbolExchange,
                        swInstrument.ExchangeInstrumentKind,
                        swInstrument.SymbolSW,
                        40,
                        swInstrument.DefaultQuantityCurrencyType,
                        false,
                        RefreshOrderbook,
                        Logger);

                    _fullOrderBooks.TryAdd(swInstrument.SymbolSW, orderBook);
                }

                await VALRMarketDataProvider.SubscribeToAggregatedOrderbookUpdate(subscribeType, swInstrument.SymbolExchange, HandleAggregatedOrderbookMessages);
            }
            else
            {
                await VALRMarketDataProvider.SubscribeToAggregatedOrderbookUpdate(subscribeType, swInstrument.SymbolExchange, HandleAggregatedOrderbookMessages);

                _fullOrderBooks.TryRemove(swInstrument.SymbolSW, out var removed);
            }
        }

        protected override async Task SubscribeToMarketCandlesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument, SWCandleSubscription sWCandleSubscription, ExchangeCandleSubscription exchangeCandleSubscription)
        {
            // Candle data comes from the provider's trade bucket feed and is handled by
            // OnTradeBucket. OnTradeBucket accepts only 60-second buckets.
            await VALRMarketDataProvider.SubscribeToTradeBucket(subscribeType, exchangeCandleSubscription, OnTradeBucket);
        }

        protected override async Task SubscribeToCurrencyConverterPriceInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            // A third handler on the same market summary feed used for price and BBO, this time
            // for currency converter prices.
            await VALRMarketDataProvider.SubscribeToMarketSummaryUpdates(subscribeType, swInstrument.SymbolExchange, HandleCurrencyConverterPriceUpdate);
        }

        /// <summary>
        /// Treats every aggregated update as a full book. It sorts bids best-first and asks
        /// best-first, keeps up to 40 levels per side and rebuilds the stored book from them.
        /// Subscribers are notified only when the book reports that a new snapshot was prepared.
        /// </summary>
        public async Task HandleAggregatedOrderbookMessages(VALR_Aggregated_Orderbook_Update ou)
        {
            // An update with no bids or no asks is ignored entirely, so a one-sided book is never
            // published.
            if(ou.Bids.FirstOrDefault() == null)
            {
                return;
            }

            if (ou.Asks.FirstOrDefault() == null)
            {
                return;
            }

            string symbolExchange;

            // The symbol is taken from the first bid and falls back to the first ask when the
            // bid's CurrencyPair is blank.
            if(!string.IsNullOrWhiteSpace(ou.Bids[0].CurrencyPair))
            {
                symbolExchange = ou.Bids[0].CurrencyPair;
            }
            else
            {
                symbolExchange = ou.Asks[0].CurrencyPair;
            }

            var ues = new UniqueExchangeSymbol(symbolExchange, ExchangeInstrumentKind.Spot);

            SWInstrument? swInstrument;

            // An unknown symbol throws here. OnTrade, by contrast, only logs and returns.
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out swInstrument))
            {
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {ExchangeName}");
            }

            OrderBookBase orderBook;

            // No stored book means the symbol is not subscribed, or was just unsubscribed, so the
            // message is dropped.
            if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out orderBook))
            {
                return;
            }

            var bids = ou.Bids.Select(x => new OrderBookEntry() { Price = x.Price, Size = x.Quantity }).ToArray();

            // Highest price first. Bids at 99, 101 and 100 become 101, 100, 99.
            Array.Sort<OrderBookEntry>(bids, new DescendingOrderBookEntryComparer());

            var bidsList = bids.Take(40).ToList();

            var asks = ou.Asks.Select(x => new OrderBookEntry() { Price = x.Price, Size = x.Quantity }).ToArray();

            // Lowest price first, so the best ask is at index 0.
            Array.Sort<OrderBookEntry>(asks, new AscendingOrderBookEntryComparer());

            var asksList = asks.Take(40).ToList();

            // ou.LastChange is passed along with both sides. The returned flag alone decides
            // whether subscribers hear about this update.
            var newSnapShotPrepared = await orderBook.BootstrapOrderBookFromFullSnapShot(bidsList, asksList, ou.LastChange);

            if (newSnapShotPrepared)
            {
                await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, swInstrument, orderBook);
            }
        }

        /// <summary>
        /// Turns a trade bucket into a one-minute MarketCandle kept per SymbolSW and Interval. Each
        /// price or volume field is overwritten only when the bucket carries it. Subscribers are
        /// notified only while the candle's IsDirty flag is set, and the flag is cleared
        /// afterwards.
        /// </summary>
        public async Task OnTradeBucket(VALR_Trade_Bucket tradeBucket)
        {
            var symbolExchange = tradeBucket.CurrencyPairSymbol;

            var ues = new UniqueExchangeSymbol(symbolExchange, ExchangeInstrumentKind.Spot);

            SWInstrument? swInstrument;

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out swInstrument))
            {
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {ExchangeName}");
            }

            // Only 60-second buckets are accepted, matching the single "1m" mapping. Any other
            // period throws.
            if(tradeBucket.BucketPeriodInSeconds != 60)
            {
                throw new Exception("Market Candle interval not supported on Exchange " + ExchangeName.ToString() + ". Please log a feature request.");
            }

            var interval = Interval.OneMinute;

            var swCandleSubscription = new SWCandleSubscription()
            {
                SymbolSW = swInstrument.SymbolSW,
                Interval = interval,
            };

            // The candle is created once per symbol and interval and then updated in place by
            // later buckets.
            if (!_swMarketCandles.TryGetValue(swCandleSubscription, out var candle))
            {
                candle = new MarketCandle();
                candle.BobId = Id;
                candle.ExchangeName = ExchangeName;
                candle.ExchangeSite = ExchangeSite;
                candle.SymbolExchange = swInstrument.SymbolExchange;
                candle.SymbolSW = swInstrument.SymbolSW;
                candle.Interval = interval;

                _swMarketCandles.TryAdd(swCandleSubscription, candle);
            }

            // The start time is overwritten on every bucket, so the stored candle always describes
            // the most recent bucket received.
            candle.StartDateTimeUTC = tradeBucket.StartTime;

            if (tradeBucket.Open.HasValue)
            {
                candle.Open = tradeBucket.Open.Value;
            }

            if (tradeBucket.High.HasValue)
            {
                candle.High = tradeBucket.High.Value;
            }

            if (tradeBucket.Low.HasValue)
            {
                candle.Low = tradeBucket.Low.Value;
            }

            if (tradeBucket.Close.HasValue)
            {
                candle.Close = tradeBucket.Close.Value;
            }

            if (tradeBucket.Volume.HasValue)
            {
                candle.Volume = tradeBucket.Volume.Value;
            }

            // Every bucket is marked final as it arrives.
            candle.Final = true;

            if (candle.IsDirty)
            {
                await NotifyCandle(candle);                
                candle.IsDirty = false;
            }
        }

        /// <summary>
        /// Converts one trade into an SWTrade, stores it as the latest trade for the symbol and
        /// notifies trade subscribers. An unknown symbol is logged and skipped instead of thrown,
        /// unlike the other socket handlers.
        /// </summary>
        public async Task OnTrade(VALR_Trade trade)
        {
            var symbolExchange = trade.CurrencyPair;

            var ues = new UniqueExchangeSymbol(symbolExchange, ExchangeInstrumentKind.Spot);

            SWInstrument? swInstrument;

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out swInstrument))
            {
                await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {ExchangeName} when parsing trade information.");

                return;
            }

            var swTrade = new SWTrade();
            swTrade.BobId = Id;
            swTrade.ExchangeName = ExchangeName;
            swTrade.SymbolSW = swInstrument.SymbolSW;
            swTrade.SymbolExchange = trade.CurrencyPair;
            swTrade.DateTimeUTC = trade.TradedAt;
            // Lower-casing makes "Buy" and "BUY" match. Any other value, including an empty one,
            // is treated as Sell.
            swTrade.BuySell = trade.TakerSide.ToLower() == "buy" ? BuySell.Buy : BuySell.Sell;

            // A missing price or quantity leaves that field at whatever a new SWTrade starts with.
            if (trade.Price.HasValue)
            {
                swTrade.Price = trade.Price.Value;
            }

            if (trade.Quantity.HasValue)
            {
                swTrade.Volume = trade.Quantity.Value;
            }

            // The trade is stored whether or not anyone is subscribed, replacing the previous one.
            // Notification below happens only when subscribers exist.
            _swTrades.AddOrUpdate(swTrade.SymbolSW, swTrade,
                    (key, oldValue) =>
                    {
                        return swTrade; //Always return the latest trade price
                    });

            if (_swTradeSubscribers.TryGetValue(swInstrument.SymbolSW, out var swTradeBuffers))
            {
                await NotifyChanged(swTradeBuffers, swTrade.GetDTO());
            }
        }

        /// <summary>
        /// Does nothing beyond the instrument lookup unless the symbol has price subscribers. In
        /// that case it creates the SWPrice on first use, sets the last traded price and notifies
        /// only while IsDirty is set, then clears the flag.
        /// </summary>
        public async Task HandleMarketSummaryUpdateForSWPrice(VALR_Market_Summary_Update msu)
        {
            var symbolExchange = msu.CurrencyPairSymbol;

            var ues = new UniqueExchangeSymbol(symbolExchange, ExchangeInstrumentKind.Spot);

            SWInstrument? swInstrument;

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out swInstrument))
            {
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {ExchangeName}");
            }

            if (_swPriceSubscribers.TryGetValue(swInstrument.SymbolSW, out var swPriceBuffers))
            {
                if (!_swPrices.TryGetValue(swInstrument.SymbolSW, out var swPrice))
                {
                    swPrice = new SWPrice(ExchangeName, ExchangeSite, Id);
                    swPrice.SymbolSW = swInstrument.SymbolSW;

                    _swPrices.TryAdd(swPrice.SymbolSW, swPrice);
                }

                // Assigned directly, without the HasValue check that
                // HandleCurrencyConverterPriceUpdate applies to the same field.
                swPrice.LastPrice = msu.LastTradedPrice;

                if (swPrice.IsDirty)
                {
                    await NotifyChanged(swPriceBuffers, swPrice);
                    swPrice.IsDirty = false;
                }
            }
        }

        /// <summary>
        /// Socket entry point for BBO. It resolves the instrument and hands off to
        /// HandleMarketSummaryBaseForBBO, the same path the REST summary takes.
        /// </summary>
        public async Task HandleMarketSummaryUpdateForBBO(VALR_Market_Summary_Update msu)
        {
            var symbolExchange = msu.CurrencyPairSymbol;

            var ues = new UniqueExchangeSymbol(symbolExchange, ExchangeInstrumentKind.Spot);

            SWInstrument? swInstrument;

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out swInstrument))
            {
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {ExchangeName}");
            }

            await HandleMarketSummaryBaseForBBO(msu, swInstrument);
        }

        /// <summary>
        /// REST entry point for BBO, used by ForceBBOUpdateViaRest_Internal. It throws on an
        /// unknown symbol in the same way as the socket path.
        /// </summary>
        public async Task HandleMarketSummaryRestForBBO(VALR_Market_Summary_Rest msr)
        {
            var symbolExchange = msr.CurrencyPair;

            var ues = new UniqueExchangeSymbol(symbolExchange, ExchangeInstrumentKind.Spot);

            SWInstrument? swInstrument;

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out swInstrument))
            {
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {ExchangeName}");
            }

            await HandleMarketSummaryBaseForBBO(msr, swInstrument);
        }

        /// <summary>
        /// Works on the base summary type, so both socket and REST messages pass through the same
        /// code. A BBO is stored only if its first message carries both bid and ask. Otherwise the
        /// new object is filled in and sent to subscribers but not kept, and the next message
        /// starts again from a fresh BBO.
        /// </summary>
        public async Task HandleMarketSummaryBaseForBBO(VALR_Market_Summary_Base msb, SWInstrument swInstrument)
        {
            if (!_bbos.TryGetValue(swInstrument.SymbolSW, out var bbo))
            {
                bbo = new BBO(ExchangeName, ExchangeSite, Id);
                bbo.SymbolExchange = swInstrument.SymbolExchange;
                bbo.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                bbo.SymbolSW = swInstrument.SymbolSW;
                bbo.SizeCurrencyType = CurrencyType.BaseCurrency;

                if (msb.BidPrice.HasValue && msb.AskPrice.HasValue)
                {
                    _bbos.TryAdd(bbo.SymbolSW, bbo);//so that we will only have BBOs to work with who have spreads.
                    //This system has been designed around the fact that a value of null for Bid or Offer means that the obo does not have an active spread
                }
            }

            // The timestamp is refreshed on every message, even when neither price is present.
            bbo.DateTimeUTC = msb.Created;

            // Once a BBO is stored, a message that lacks one side keeps that side's previous
            // value.
            if (msb.BidPrice.HasValue)
            {
                bbo.Bid = msb.BidPrice.Value;
            }

            if (msb.AskPrice.HasValue)
            {
                bbo.Offer = msb.AskPrice.Value;
            }

            // Subscribers are notified on every message, with no dirty or change check.
            if (_bboSubscribers.TryGetValue(swInstrument.SymbolSW, out var bboSubscribers))
            {
                await NotifyChanged(bboSubscribers, bbo.GetDTO());
            }
        }

        /// <summary>
        /// Keeps the currency converter price for the symbol up to date from socket summaries.
        /// Volume is updated whenever it is present, but subscribers are notified only when the
        /// last traded price actually changes. For example, 100 then 100 sends nothing, while 100
        /// then 101 sends once.
        /// </summary>
        public async Task HandleCurrencyConverterPriceUpdate(VALR_Market_Summary_Update msu)
        {
            var symbolExchange = msu.CurrencyPairSymbol;

            var ues = new UniqueExchangeSymbol(symbolExchange, ExchangeInstrumentKind.Spot);

            SWInstrument? swInstrument;

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out swInstrument))
            {
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {ExchangeName}");
            }

            // This cache is shared with TryParseCurrencyConverterPrice, so REST and socket updates
            // write to the same object.
            if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out var ccp))
            {
                ccp = new CurrencyConverterPrice();
                ccp.BobId = Id;
                ccp.BaseCurrency = swInstrument.BaseCurrency;
                ccp.QuoteCurrency = swInstrument.QuoteCurrency;
                ccp.SymbolSW = swInstrument.SymbolSW;

                _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccp);
            }

            if (msu.BaseVolume.HasValue)
            {
                ccp.BaseCurrency24HrVolume = msu.BaseVolume;
            }

            if (msu.LastTradedPrice.HasValue)
            {
                if (ccp.LastPrice != msu.LastTradedPrice.Value)
                {
                    ccp.LastPrice = msu.LastTradedPrice.Value;

                    if (_currencyConverterSubscribers.TryGetValue(swInstrument.SymbolSW, out var currencyConverterSubscribers))
                    {
                        await NotifyChangedWithoutBuffers(currencyConverterSubscribers, ccp);
                    }
                }
            }
        }

        /// <summary>
        /// Fetches every market summary over REST and parses each one. Summaries whose symbol is
        /// not in the catalog come back null and are skipped. As a side effect, the shared
        /// converter cache is updated without notifying subscribers.
        /// </summary>
        public override async Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping()
        {
            var allMarketSummaries = await VALRMarketDataProvider.GetAllMarketSummaries();

            var ccps = new List<CurrencyConverterPriceDTO>();

            foreach (var marketSummary in allMarketSummaries)
            {
                var ccp = await TryParseCurrencyConverterPrice(marketSummary);

                if (ccp != null)
                {
                    ccps.Add(ccp.GetDTO());
                }
            }

            return ccps;
        }

        /// <summary>
        /// Returns null, with a warning, when the SymbolSW is unknown or the summary cannot be
        /// matched to an instrument. Otherwise it makes one REST call for that symbol.
        /// </summary>
        public override async Task<CurrencyConverterPriceDTO?> GetCurrencyConverterPrice(string symbolSW)
        {
            SWInstrument? swInstrument;

            if (!TryGetSWInstrumentInternal(symbolSW, out swInstrument))
            {
                await Logger.LogWarningMessageOnce($"Could not look up swInstrument from SymbolSW {symbolSW} on Exchange {ExchangeName}. CurrencyConverterPrices might not be available for this instrument.");

                return null;
            }

            var marketSummary = await VALRMarketDataProvider.GetMarketSummary(swInstrument.SymbolExchange);

            var ccp = await TryParseCurrencyConverterPrice(marketSummary);

            if(ccp == null)
            {
                return null;
            }

            return ccp.GetDTO();
        }

        /// <summary>
        /// REST counterpart to HandleCurrencyConverterPriceUpdate. It creates or updates the cached
        /// entry and overwrites the price and volume only when they are present. It returns null
        /// only when the instrument lookup fails, and it never notifies subscribers.
        /// </summary>
        private async Task<CurrencyConverterPrice?> TryParseCurrencyConverterPrice(VALR_Market_Summary_Rest ms)
        {
            CurrencyConverterPrice? ccp = null;

            var symbolExchange = ms.CurrencyPair;

            var ues = new UniqueExchangeSymbol(symbolExchange, ExchangeInstrumentKind.Spot);

            SWInstrument? swInstrument;

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out swInstrument))
            {
                await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {ExchangeName}. CurrencyConverterPrices might not be available for this instrument.");

                // ccp is still null at this point, so callers receive null.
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

            if (ms.LastTradedPrice.HasValue)
            {
                ccp.LastPrice = ms.LastTradedPrice.Value;
            }

            if (ms.BaseVolume.HasValue)
            {
                ccp.BaseCurrency24HrVolume = ms.BaseVolume;
            }

            return ccp;
        }

        /// <summary>
        /// Fetches a fresh summary over REST and runs it through the same BBO path as socket
        /// updates. This includes the throw on an unknown symbol.
        /// </summary>
        protected override async Task ForceBBOUpdateViaRest_Internal(SWInstrument swInstrument)
        {
            var ms = await VALRMarketDataProvider.GetMarketSummary(swInstrument.SymbolExchange);

            await HandleMarketSummaryRestForBBO(ms);
        }

        /// <summary>
        /// Handed to every order book created in SubscribeToFullOrderBookInternal.
        /// </summary>
        private Task RefreshOrderbook(UniqueExchangeSymbol ues)//Nothing to do for VALR as it provides aggregated orderbook updates.
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Case-insensitive, because the input is upper-cased first. "spot" gives Spot and "Future"
        /// gives Future. Anything else returns false and leaves the out value as None.
        /// </summary>
        private bool GetInstrumentKind(string currencyPairType, out InstrumentKind instrumentKind)
        {
            instrumentKind = InstrumentKind.None;

            switch (currencyPairType.ToUpper())
            {
                case "SPOT":
                    instrumentKind = InstrumentKind.Spot;
                    return true;
                case "FUTURE":
                    instrumentKind = InstrumentKind.Future;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The result does not depend on the instrument. After PopulateCandleIntervalMappings it
        /// holds only OneMinute; before that call it is empty.
        /// </summary>
        public override List<Interval> GetSupportedCandleIntervals(ISWInstrument swInstrument)
        {
            return _swIntervalToExchangeIntervalMapping.Keys.ToList();
        }

        /// <summary>
        /// An interval with no mapping returns false, and the out value is then null.
        /// </summary>
        internal override bool TryGetExchangeSpecificCandleIntervalForSocketSubscription(Interval interval, SWInstrument instrument, [NotNullWhen(true)] out string? exchangeSpecificInterval)
        {
            return _swIntervalToExchangeIntervalMapping.TryGetValue(interval, out exchangeSpecificInterval);
        }

        /// <summary>
        /// Only "1m" is mapped. This must run once only, because Dictionary.Add throws
        /// ArgumentException on a repeated key.
        /// </summary>
        protected override void PopulateCandleIntervalMappings()
        {
            _exchangeIntervalToSWIntervalMapping.Add("1m", Interval.OneMinute);

            // Builds the reverse mapping from the forward one, so new intervals only need adding
            // above this loop.
            foreach(var kvp in _exchangeIntervalToSWIntervalMapping)
            {
                _swIntervalToExchangeIntervalMapping.Add(kvp.Value, kvp.Key);
            }
        }

        /// <summary>
        /// Adds no cleanup of its own and defers entirely to the base class.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
