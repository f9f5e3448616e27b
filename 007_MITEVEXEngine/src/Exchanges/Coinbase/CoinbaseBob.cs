/*
 * Turns the market data of one exchange into the cached objects and subscriber notifications that
 * the Bob base class keeps. Currencies and instruments are rebuilt from the provider's instrument
 * map, and the same pass builds the alias lookups the provider uses to translate product ids both
 * ways. Subscribe methods seed caches from REST where a first value is needed, then register one
 * of this class's websocket callbacks. Each callback resolves the incoming product id back to an
 * SWInstrument, updates that symbol's cached object in place and notifies that symbol's
 * subscribers. Instruments have to be loaded before messages can be used, since a callback drops
 * any message whose product it cannot resolve.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.EngineModels.Public;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities.Buffers;

namespace MITEVEX.Engine.Exchanges.Coinbase
{
    /// <summary>
    /// The caches (_swPrices, _bbos, _fullOrderBooks and the rest) are keyed by SymbolSW and filled
    /// only with TryAdd, with existing objects changed in place. The one removal here is the full
    /// order book on unsubscribe.
    /// </summary>
    internal class CoinbaseBob : Bob
    {
        /// <summary>
        /// The cast throws InvalidCastException if the constructor was given a different provider
        /// type, and every exchange call below goes through it.
        /// </summary>
        private CoinbaseMarketDataProvider CoinbaseMarketDataProvider => (CoinbaseMarketDataProvider)MarketDataProvider;

        public CoinbaseBob(int id, MarketDataProviderBase marketDataProvider, ExchangeServicePackage exchangeServicePackage) : base(id, marketDataProvider, exchangeServicePackage)
        {
        }
        /// <summary>
        /// Each instrument adds both its base and quote currency, and a currency shared by several
        /// products is stored once under its upper-cased code. TryAdd keeps the spelling from the
        /// first product seen: "btc" on one product and "BTC" on a later one both key "BTC", and
        /// the entry keeps "btc" as CurrencyExchange.
        /// </summary>
        protected override async Task UpdateSWCurrencies()
        {
            SWConcDictionary<String, SWCurrency> newSWCItems = new SWConcDictionary<string, SWCurrency>();
            foreach (CoinbaseInstrument ci in CoinbaseMarketDataProvider.Instruments.Values)
            {
                SWCurrency nSWCBase = new SWCurrency();
                nSWCBase.BobId = this.Id;
                nSWCBase.CurrencyExchange = ci.BaseCurrencyId;
                nSWCBase.CurrencySW = ci.BaseCurrencyId.ToUpper(); // What would it mean if there are two currencies with different casing on the exchange
                newSWCItems.TryAdd(nSWCBase.CurrencySW, nSWCBase);

                SWCurrency nSWCQuote = new SWCurrency();
                nSWCQuote.BobId = this.Id;
                nSWCQuote.CurrencyExchange = ci.QuoteCurrencyId;
                nSWCQuote.CurrencySW = ci.QuoteCurrencyId.ToUpper(); // What would it mean if there are two currencies with different casing on the exchange
                newSWCItems.TryAdd(nSWCQuote.CurrencySW, nSWCQuote);
            }

            // The whole set is passed to the base class in a single call after the loop, never
            // piece by piece.
            await UpdateSWCurrenciesToOnlyAndNotify(newSWCItems);
        }
        /// <summary>
        /// Builds one SWInstrument for each product that aliases no other, plus lookup entries for
        /// every product. A product whose fields throw is logged and skipped, and the loop goes on
        /// with the rest.
        /// </summary>
        protected override async Task UpdateSWInstruments()
        {
            // Fallback used when the exchange reports 0 for the minimum quote size or the base
            // increment.
            Decimal oneDecimal = 1m;
            SWConcDictionary<String, SWInstrument> newSWInstruments = new SWConcDictionary<string, SWInstrument>();
            SWConcDictionary<String, CoinbaseLookup> newLookups = new SWConcDictionary<string, CoinbaseLookup>();

            foreach (CoinbaseInstrument ci in CoinbaseMarketDataProvider.Instruments.Values)
            {
                try
                {
                    SWInstrument swi = new SWInstrument();
                    swi.BaseCurrency = ci.BaseCurrencyId;
                    swi.BobId = Id;
                    swi.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;
                    swi.ExchangeInstrumentKind = WebService.Models.ExchangeInstrumentKind.Spot;
                    swi.ExchangeName = WebService.Models.ExchangeName.Coinbase;
                    swi.ExchangeSite = CoinbaseMarketDataProvider.ExchangeSite;
                    swi.ExchangeTradingView = swi.ExchangeName.ToString().ToUpper();
                    swi.ExposureCurrencyType = CurrencyType.BaseCurrency;
                    swi.InstrumentKind = InstrumentKind.Spot;
                    swi.MaxValueMarket = ci.QuoteMaxSize;
                    swi.MaxValueLimit = ci.QuoteMaxSize;
                    swi.MaxValueCurrency = ci.QuoteCurrencyId;
                    // Both the limit and the market quantity maximums use the same value, rounded
                    // down against the base increment.
                    swi.MaxQuantityLimit = ci.BaseMaxSize.RoundValueDownToStepSize(ci.BaseIncrement);
                    swi.MaxQuantityMarket = ci.BaseMaxSize.RoundValueDownToStepSize(ci.BaseIncrement);
                    swi.MinQuantity = ci.BaseMinSize;
                    // A zero minimum quote size becomes 1, so MinValue is never 0: QuoteMinSize 0
                    // gives MinValue 1, and 10 gives 10.
                    swi.MinValue = ci.QuoteMinSize == 0 ? oneDecimal : ci.QuoteMinSize;
                    swi.MinValueCurrency = ci.QuoteCurrencyId;
                    swi.PriceStepSize = ci.PriceIncrement;
                    swi.QuoteCurrency = ci.QuoteCurrencyId;
                    // Called only after BaseCurrency and QuoteCurrency are assigned.
                    SetSymbolSW(swi);
                    // Same fallback: an increment of 0 gives a quantity step of 1, and 0.001 stays
                    // 0.001.
                    swi.QuantityStepSize = ci.BaseIncrement == 0 ? oneDecimal : ci.BaseIncrement;
                    swi.SymbolExchange = ci.ProductId;
                    // The display symbols are joined with no separator, so "BTC" and "USD" give
                    // "BTCUSD".
                    swi.SymbolTradingView = ci.BaseDisplaySymbol + ci.QuoteDisplaySymbol;
                    swi.SupportedTimeInForce.Add(TimeInForce.FOK);
                    swi.SupportedTimeInForce.Add(TimeInForce.GTC);
                    // Starts as not tradeable. Only a Status of exactly "online" (case-sensitive)
                    // lets TradingDisabled decide the value.
                    swi.SWInstrumentTradeable = false;
                    swi.PostOnlySupported = true;
                    // Products flagged as limit-only report no market order support.
                    swi.MarketOrdersSupported = !ci.LimitOnly;

                    if (ci.Status == "online")
                        swi.SWInstrumentTradeable = Convert.ToBoolean(!ci.TradingDisabled);

                    CoinbaseLookup newLookup = new CoinbaseLookup();
                    // A product with no AliasTo entries gets an instrument and a lookup keyed by
                    // its own product id. A product with AliasTo entries gets only lookup entries,
                    // so it never becomes an SWInstrument, and its messages resolve to the product
                    // it names.
                    if (ci.AliasTo.Count == 0)
                    {
                        // On a duplicate SymbolSW the first product keeps the slot, and the later
                        // one logs a warning and gets no lookup.
                        if (!newSWInstruments.TryAdd(swi.SymbolSW, swi))
                        {
                            await Logger.Warn("There is a duplicate symbolSW " + swi.SymbolSW + " in CoinbaseBob. You might want to look at how to ensure uniqueness for symbolSW.");
                        }
                        else
                        {
                            newLookup.AliasSymbolExchange = swi.SymbolExchange;
                            // The underlying symbol is built from the currency ids as
                            // "BASE-QUOTE", so base "ETH" and quote "USD" give "ETH-USD".
                            // GetSWInstrumentFromProductLookup resolves incoming product ids to
                            // this string.
                            newLookup.UnderlyingSymbolExchange = swi.BaseCurrency + "-" + swi.QuoteCurrency;
                            // The websocket symbol is the product's Alias. If that is empty,
                            // GetInstrumentSocketSubscriptionSymbol falls back to the product id.
                            newLookup.CoinbaseSymbolForInternalWebsocketSubscriptions = ci.Alias;
                            newLookups.TryAdd(newLookup.AliasSymbolExchange, newLookup);
                        }
                    }
                    else
                    {
                        foreach (String alias in ci.AliasTo)
                        {
                            // For an aliasing product, the websocket symbol is its own product id
                            // and the underlying symbol is the product named in AliasTo. Every
                            // iteration uses the same lookup object and the same key.
                            newLookup.AliasSymbolExchange = swi.SymbolExchange;
                            newLookup.UnderlyingSymbolExchange = alias;
                            newLookup.CoinbaseSymbolForInternalWebsocketSubscriptions = swi.SymbolExchange;
                            newLookups.TryAdd(newLookup.AliasSymbolExchange, newLookup);
                        }
                    }


                    // Runs for every instrument built in this iteration, after its lookup
                    // handling.
                    SetDisplayCurrenciesAndMultiplier(swi, swi.BaseCurrency, swi.QuoteCurrency, null);
                }
                catch (Exception e)
                {
                    await Logger.LogDebugMessageOnce(e.Message);
                    await Logger.LogWarningMessageOnce($"Could not create SWInstrument for {ci.ProductId} on {this.ExchangeName}. Any data associated with this instrument will be unavailable.");
                }
            }

            // Lookups are handed to the provider before the instruments are announced, so code
            // reacting to the new instruments already finds the matching lookups in place.
            CoinbaseMarketDataProvider.UpdateCoinbaseLookupsToOnly(newLookups);
            await UpdateSWInstrumentsToOnlyAndNotify(newSWInstruments);
        }
        /// <summary>
        /// On subscribe, seeds a first price from recent public trades when none is cached, then
        /// joins the ticker channel. On unsubscribe, it only makes the socket call.
        /// </summary>
        protected override async Task SubscribeToPricesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                // First updates from ticker contain 0's in the instrument id so we have to get trades
                if (!_swPrices.TryGetValue(swInstrument.SymbolSW, out SWPrice? price))
                {
                    CoinbasePublicTrades publicTrades = await CoinbaseMarketDataProvider.GetPublicMarketTrades(swInstrument.SymbolExchange);
                    // Picks the newest trade by Time. An empty trade list gives null, and then
                    // nothing is seeded.
                    CoinbaseTrade? mostRecentTrade = publicTrades.Trades.OrderByDescending(x => x.Time).FirstOrDefault();

                    if (mostRecentTrade is not null)
                        if (mostRecentTrade.Price.HasValue)
                        {
                            price = new SWPrice();
                            price.BobId = Id;
                            price.ExchangeName = ExchangeName;
                            price.ExchangeSite = ExchangeSite;
                            price.SymbolSW = swInstrument.SymbolSW;
                            price.LastPrice = mostRecentTrade.Price.Value;
                            _swPrices.TryAdd(swInstrument.SymbolSW, price);
                        }

                }
                // Both a freshly seeded price and an already cached one go out to subscribers at
                // once. With no cache and no usable trade, the first notification waits for a
                // ticker.
                if (price is not null && _swPriceSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWPriceDTO, Task>, SWBuffer<SWPriceDTO>>? valuesD))
                    await NotifyChanged(valuesD, price.GetDTO());
            }

            // Subscribes with the lookup-mapped websocket symbol rather than SymbolExchange
            // itself.
            String subbedSymbolExchange = GetInstrumentSocketSubscriptionSymbol(swInstrument.SymbolExchange);

            // The same subscribeType goes to the provider, so an unsubscribe removes this callback
            // from the ticker channel.
            await CoinbaseMarketDataProvider.SubscribeToSpotTickers(subscribeType, subbedSymbolExchange, OnSpotTickerForSWPrices);

            return;

        }
        /// <summary>
        /// Trades get no REST seeding, so the first notification waits for a live trade.
        /// </summary>
        protected override async Task SubscribeToTradesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            String subbedSymbolExchange = GetInstrumentSocketSubscriptionSymbol(swInstrument.SymbolExchange);

            await CoinbaseMarketDataProvider.SubscribeToTrades(subscribeType, subbedSymbolExchange, OnSpotTrades);

            return;
        }
        /// <summary>
        /// Metadata, currency conversion, prices and BBOs share the ticker channel, but each
        /// registers its own callback, so each kind is added and removed on its own.
        /// </summary>
        protected override async Task SubscribeToTradeMetadataInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            String subbedSymbolExchange = GetInstrumentSocketSubscriptionSymbol(swInstrument.SymbolExchange);

            await CoinbaseMarketDataProvider.SubscribeToSpotTickers(subscribeType, subbedSymbolExchange, OnTickerForSWTradeMeta);

            return;
        }
        protected override async Task SubscribeToCurrencyConverterPriceInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            String subbedSymbolExchange = GetInstrumentSocketSubscriptionSymbol(swInstrument.SymbolExchange);

            await CoinbaseMarketDataProvider.SubscribeToSpotTickers(subscribeType, subbedSymbolExchange, OnTickerForCurrencyConversion);

            return;
        }
        /// <summary>
        /// With no cached BBO, the REST fetch fills the cache and notifies subscribers itself. With
        /// a cached BBO, that BBO is sent at once. Either way a new subscriber gets a value before
        /// the first ticker, unless the REST book comes back empty or incomplete.
        /// </summary>
        protected override async Task SubscribeToBBOInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (!_bbos.TryGetValue(swInstrument.SymbolSW, out BBO? bbo))
                {
                    await ForceBBOUpdateViaRest_Internal(swInstrument);
                }
                else
                    if (_bboSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<BBODTO, Task>, SWBuffer<BBODTO>>? subscribersWithBuffers))
                    await NotifyChanged(subscribersWithBuffers, bbo.GetDTO());
            }

            String subbedSymbolExchange = GetInstrumentSocketSubscriptionSymbol(swInstrument.SymbolExchange);

            await CoinbaseMarketDataProvider.SubscribeToSpotTickers(subscribeType, subbedSymbolExchange, OnTickerForSWBBOs);
            return;

        }
        /// <summary>
        /// One book is created per SymbolSW and given RefreshFullOrderBook as its refresh callback.
        /// OnGeneralOrderBookMessage drops messages for symbols that have no book.
        /// </summary>
        protected override async Task SubscribeToFullOrderBookInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            String subbedSymbolExchange = GetInstrumentSocketSubscriptionSymbol(swInstrument.SymbolExchange);

            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase? orderBook))
                {
                    orderBook = new DoublyLinkedListDictionaryOrderBook(Id, ExchangeName, ExchangeSite, swInstrument.SymbolExchange, swInstrument.ExchangeInstrumentKind, swInstrument.SymbolSW, swInstrument.DefaultQuantityCurrencyType, true, RefreshFullOrderBook, Logger);
                    _fullOrderBooks.TryAdd(swInstrument.SymbolSW, orderBook);
                }
                await CoinbaseMarketDataProvider.SubscribeToFullOrderbook(subscribeType, subbedSymbolExchange, OnGeneralOrderBookMessage);
            }
            else
            {
                // The socket is unsubscribed before the book is removed, so late messages fail the
                // book lookup in OnGeneralOrderBookMessage and are dropped.
                await CoinbaseMarketDataProvider.SubscribeToFullOrderbook(subscribeType, subbedSymbolExchange, OnGeneralOrderBookMessage);
                _fullOrderBooks.TryRemove(swInstrument.SymbolSW, out OrderBookBase? _);
                return;
            }


        }
        /// <summary>
        /// Maps a REST product id to the symbol used on the websocket. With a lookup whose
        /// websocket symbol is non-empty, that symbol is returned; in every other case the input
        /// comes back unchanged.
        /// </summary>
        private String GetInstrumentSocketSubscriptionSymbol(String symbolExchange)
        {
            String instrumentRestSymbolToUse = symbolExchange;
            if (CoinbaseMarketDataProvider.CoinbaseLookups.TryGetValue(instrumentRestSymbolToUse, out CoinbaseLookup? lookup))
            {
                if (lookup is not null)
                    if (lookup.CoinbaseSymbolForInternalWebsocketSubscriptions != String.Empty)
                        return lookup.CoinbaseSymbolForInternalWebsocketSubscriptions;
                return instrumentRestSymbolToUse;
            }
            return instrumentRestSymbolToUse;
        }

        /// <summary>
        /// Always completes with an empty list.
        /// </summary>
        public override Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping()
        {
            return Task.FromResult(new List<CurrencyConverterPriceDTO>());
        }


        #region Coinbase Instrument Websocket Callbacks
        /// <summary>
        /// Ticker prices are applied only while the symbol has price subscribers. With none, the
        /// ticker is ignored and the cache is left untouched.
        /// </summary>
        public async Task OnSpotTickerForSWPrices(CoinbaseSocketTicker ticker)
        {
            SWInstrument? swInstrument = await GetSWInstrumentFromProductLookup(ticker.ProductId);
            if (swInstrument is null)
                return;
            if (_swPriceSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWPriceDTO, Task>, SWBuffer<SWPriceDTO>>? valuesD))
            {
                if (!_swPrices.TryGetValue(swInstrument.SymbolSW, out SWPrice? price))
                {
                    price = new SWPrice(ExchangeName, ExchangeSite, Id);
                    price.SymbolSW = swInstrument.SymbolSW;
                    _swPrices.TryAdd(price.SymbolSW, price);
                }

                price.LastPrice = ticker.Price;


                // Whether subscribers hear of this ticker depends on IsDirty after the assignment.
                // The flag is cleared after notifying, so nothing is resent until it is set again.
                if (price.IsDirty)
                {
                    await NotifyChanged(valuesD, price);
                    price.IsDirty = false;
                }
            }
        }
        /// <summary>
        /// One SWTrade per symbol is reused: each trade overwrites the previous fields, and
        /// subscribers receive the result of GetDTO.
        /// </summary>
        public async Task OnSpotTrades(CoinbaseSocketTrade trade)
        {
            SWInstrument? swInstrument = await GetSWInstrumentFromProductLookup(trade.ProductId);
            if (swInstrument is null)
                return;
            // Trades missing a price or a size are dropped without logging.
            if (!trade.Price.HasValue) return;
            if (!trade.Size.HasValue) return;
            if (!_swTrades.TryGetValue(swInstrument.SymbolSW, out SWTrade? st))
            {
                st = new SWTrade();
                st.BobId = this.Id;
                st.ExchangeName = ExchangeName;
                st.SymbolSW = swInstrument.SymbolSW;
                // Taken from the message's product id, which can be an alias id rather than the
                // instrument's SymbolExchange.
                st.SymbolExchange = trade.ProductId;
                _swTrades.TryAdd(st.SymbolSW, st);
            }
            st.DateTimeUTC = trade.Time;
            // Any side other than "buy" (in any case) counts as Sell: "BUY" gives Buy, while
            // "sell" or "" give Sell.
            st.BuySell = trade.Side.ToLower() == "buy" ? BuySell.Buy : BuySell.Sell;
            st.Price = trade.Price.Value;
            st.Volume = trade.Size.Value;
            st.TradeID = trade.TradeId;

            if (_swTradeSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWTradeDTO, Task>, SWBuffer<SWTradeDTO>>? valuesD))
            {
                await NotifyChanged(valuesD, st.GetDTO());
            }
        }
        public async Task OnTickerForSWTradeMeta(CoinbaseSocketTicker ticker)
        {
            SWInstrument? swInstrument = await GetSWInstrumentFromProductLookup(ticker.ProductId);
            if (swInstrument is null)
                return;

            // Created on the first ticker whether or not anyone has subscribed.
            if (!_swTradeMetadata.TryGetValue(swInstrument.SymbolSW, out SWTradeMetadatum? metaDatum))
            {
                metaDatum = new SWTradeMetadatum(ExchangeName, ExchangeSite, Id);
                metaDatum.SymbolSW = swInstrument.SymbolSW;
                metaDatum.SymbolExchange = swInstrument.SymbolExchange;
                _swTradeMetadata.TryAdd(swInstrument.SymbolSW, metaDatum);
            }

            // Each field is overwritten only when the ticker carries it, so missing values keep
            // their last known value.
            if (ticker.Volume24h.HasValue) metaDatum.Volume24HrInDefaultCurrency = ticker.Volume24h.Value;
            // Turns a percentage into a fraction: 2.5 becomes 0.025, and -4 becomes -0.04.
            if (ticker.PercentageChg24h.HasValue) metaDatum.Change24Hr = ticker.PercentageChg24h / 100;
            if (ticker.High24h.HasValue) metaDatum.High24Hr = ticker.High24h;
            if (ticker.Low24h.HasValue) metaDatum.Low24Hr = ticker.Low24h;

            if (_swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWTradeMetadatumDTO, Task>, SWBuffer<SWTradeMetadatumDTO>>? valuesD))
            {
                // Uses the notify variant that applies currency conversions, unlike the other
                // callbacks here.
                await NotifyChangedForTradeMetadatumWithCurrencyConversions(valuesD, metaDatum.GetDTO());
            }
        }
        public async Task OnTickerForCurrencyConversion(CoinbaseSocketTicker ticker)
        {
            SWInstrument? swInstrument = await GetSWInstrumentFromProductLookup(ticker.ProductId);
            if (swInstrument is null)
                return;

            // The cache is filled whether or not anyone has subscribed, so
            // GetCurrencyConverterPrice's TryAdd leaves entries from here in place.
            if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out CurrencyConverterPrice? ccp))
            {
                ccp = new CurrencyConverterPrice();
                ccp.SymbolSW = swInstrument.SymbolSW;
                ccp.BaseCurrency = swInstrument.BaseCurrency;
                ccp.QuoteCurrency = swInstrument.QuoteCurrency;
                _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccp);
            }

            // Volume is updated without notifying; only a change in price triggers subscribers. A
            // price of 100 followed by another 100 notifies once.
            if (ticker.Volume24h.HasValue) ccp.BaseCurrency24HrVolume = ticker.Volume24h;
            if (ticker.Price.HasValue)
                if (ccp.LastPrice != ticker.Price)
                {
                    ccp.LastPrice = ticker.Price.Value;

                    // These subscribers have no buffers, so each callback is handed the cached
                    // object itself.
                    if (_currencyConverterSubscribers.TryGetValue(swInstrument.SymbolSW, out ConcurrentHashSet<Func<CurrencyConverterPrice, Task>>? subscribers))
                    {
                        await NotifyChangedWithoutBuffers(subscribers, ccp);
                    }
                }


        }
        private async Task OnTickerForSWBBOs(CoinbaseSocketTicker ticker)
        {
            SWInstrument? swInstrument = await GetSWInstrumentFromProductLookup(ticker.ProductId);
            if (swInstrument is null)
                return;

            // Created on the first ticker whether or not anyone has subscribed; sizes count in
            // base currency.
            if (!_bbos.TryGetValue(swInstrument.SymbolSW, out BBO? bbo))
            {
                bbo = new BBO(ExchangeName, ExchangeSite, Id);
                bbo.SymbolExchange = swInstrument.SymbolExchange;
                bbo.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                bbo.SymbolSW = swInstrument.SymbolSW;
                bbo.SizeCurrencyType = CurrencyType.BaseCurrency;
                _bbos.TryAdd(bbo.SymbolSW, bbo);
            }
            // Uses the event time when present, otherwise the local UTC clock.
            if (ticker.EventDateTimeUTC.HasValue)
                bbo.DateTimeUTC = ticker.EventDateTimeUTC.Value;
            else
                bbo.DateTimeUTC = SWDateTime.UTCNow;
            // Each side is overwritten only when present, so a partial ticker leaves the other
            // fields from earlier updates.
            if (ticker.BestBid.HasValue) bbo.Bid = ticker.BestBid.Value;
            if (ticker.BestBidQuantity.HasValue) bbo.BidSize = ticker.BestBidQuantity.Value;
            if (ticker.BestAsk.HasValue) bbo.Offer = ticker.BestAsk.Value;
            if (ticker.BestAskQuantity.HasValue) bbo.OfferSize = ticker.BestAskQuantity.Value;

            if (_bboSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<BBODTO, Task>, SWBuffer<BBODTO>>? bboSubscribers))
            {
                await NotifyChanged(bboSubscribers, bbo.GetDTO());
            }
        }
        /// <summary>
        /// Reads only index 0 of each REST side. It returns without touching the cache or notifying
        /// when the book is missing, when either side is empty, or when a top level lacks a price
        /// or a size. Otherwise bid and offer are overwritten together.
        /// </summary>
        protected override async Task ForceBBOUpdateViaRest_Internal(SWInstrument swInstrument)
        {
            CoinbaseOrderbookRest? orderbookRest = await CoinbaseMarketDataProvider.GetInstrumentOrderbook(swInstrument.SymbolExchange, 1);
            PriceBook? priceBook = orderbookRest?.PriceBook;
            if (priceBook is null)
                return;
            if (priceBook.Bids.Count == 0 || priceBook.Asks.Count == 0)
                return;
            if (!priceBook.Bids[0].Price.HasValue || !priceBook.Bids[0].Size.HasValue || !priceBook.Asks[0].Price.HasValue || !priceBook.Asks[0].Size.HasValue)
                return;

            if (!_bbos.TryGetValue(swInstrument.SymbolSW, out BBO? bbo))
            {
                bbo = new BBO(ExchangeName, ExchangeSite, Id);
                bbo.SymbolExchange = swInstrument.SymbolExchange;
                bbo.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                bbo.SymbolSW = swInstrument.SymbolSW;
                bbo.SizeCurrencyType = CurrencyType.BaseCurrency;
                _bbos.TryAdd(bbo.SymbolSW, bbo);
            }

            // The REST time is converted to UTC before it is stored.
            bbo.DateTimeUTC = orderbookRest!.PriceBook.Time.ToUniversalTime();
            bbo.Bid = priceBook.Bids[0].Price.Value;
            bbo.BidSize = priceBook.Bids[0].Size.Value;
            bbo.Offer = priceBook.Asks[0].Price.Value;
            bbo.OfferSize = priceBook.Asks[0].Size.Value;

            if (_bboSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<BBODTO, Task>, SWBuffer<BBODTO>>? bboSubscribers))
            {
                await NotifyChanged(bboSubscribers, bbo.GetDTO());
            }
        }
        /// <summary>
        /// A "snapshot" rebuilds the book and an "update" applies deltas. A failed step returns
        /// before any notification. Any other Type skips both branches and still notifies with the
        /// current book.
        /// </summary>
        public async Task OnGeneralOrderBookMessage(CoinbaseSocketEvent eventItem)
        {
            SWInstrument? swInstrument = await GetSWInstrumentFromProductLookup(eventItem.ProductId);
            if (swInstrument is null)
                return;
            OrderBookBase? orderBook;
            if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out orderBook))
                return;
            if (eventItem.Type == "snapshot")
            {
                #region Bootstrapping from full snapshot
                // Levels without a new quantity are skipped. Bids are matched by "bid" and offers
                // by "offer", case-sensitively.
                List<OrderBookEntry> newOrderBookEntriesBids = eventItem.OrderbookUpdate
                    .Where(e => e.Side == "bid" && e.NewQuantity.HasValue)
                    .Select(e => new OrderBookEntry() { Price = e.PriceLevel, Size = e.NewQuantity!.Value }).ToList();
                List<OrderBookEntry> newOrderBookEntriesOffers = eventItem.OrderbookUpdate
                    .Where(e => e.Side == "offer" && e.NewQuantity.HasValue)
                    .Select(e => new OrderBookEntry() { Price = e.PriceLevel, Size = e.NewQuantity!.Value }).ToList();
                // Falls back to the local UTC clock when the event has no timestamp.
                DateTime ts = default;
                if (eventItem.EventTimestamp.HasValue)
                    ts = eventItem.EventTimestamp.Value;
                else
                    ts = SWDateTime.UTCNow;
                // A failed bootstrap returns with no notification.
                if (!await orderBook.BootstrapOrderBookFromFullSnapShot(newOrderBookEntriesBids, newOrderBookEntriesOffers, ts)) return;
                #endregion
            }
            else if (eventItem.Type == "update")
            {
                // Updates are dropped, with no notification, while StateValid is false.
                if (!orderBook.StateValid) return;

                #region Processing Event
                // Entries missing a price or a quantity are ignored. The query is lazy, so each of
                // the four filters below re-reads the event.
                IEnumerable<CoinbaseOrderBookDelta> deltas = eventItem.OrderbookUpdate.Where(e => e.PriceLevel.HasValue && e.NewQuantity.HasValue)
                    .Select(e => new CoinbaseOrderBookDelta
                    {
                        Price = e.PriceLevel!.Value,
                        Size = e.NewQuantity!.Value,
                        Side = e.Side,
                        EventTime = e.EventTime,
                    });

                // A size of zero marks a level for deletion, and any other size is inserted or
                // updated. Levels with "bid" 0.5 and "offer" 0 give one bid upsert and one offer
                // delete.
                IEnumerable<CoinbaseOrderBookDelta> bidsToDelete = deltas.Where(o => o.Side == "bid" && o.Size == 0);
                IEnumerable<CoinbaseOrderBookDelta> offersToDelete = deltas.Where(o => o.Side == "offer" && o.Size == 0);
                IEnumerable<CoinbaseOrderBookDelta> bidsToInsertOrUpdate = deltas.Where(o => o.Side == "bid" && o.Size != 0);
                IEnumerable<CoinbaseOrderBookDelta> offersToInsertOrUpdate = deltas.Where(o => o.Side == "offer" && o.Size != 0);


                // The order is bid deletions, then offer deletions, then bid upserts, then offer
                // upserts. The first false return stops the method: earlier changes stay applied
                // and subscribers are not notified.
                foreach (CoinbaseOrderBookDelta delta in bidsToDelete)
                {
                    OrderBookEntry obe = new OrderBookEntry() { Price = delta.Price, Size = delta.Size };
                    if (!await orderBook.DeleteBid(obe, delta.EventTime)) return;
                }
                foreach (CoinbaseOrderBookDelta delta in offersToDelete)
                {
                    OrderBookEntry obe = new OrderBookEntry() { Price = delta.Price, Size = delta.Size };
                    if (!await orderBook.DeleteOffer(obe, delta.EventTime)) return;
                }
                foreach (CoinbaseOrderBookDelta delta in bidsToInsertOrUpdate)
                {
                    OrderBookEntry obe = new OrderBookEntry() { Price = delta.Price, Size = delta.Size };
                    if (!await orderBook.InsertOrUpdateBid(obe, delta.EventTime)) return;
                }
                foreach (CoinbaseOrderBookDelta delta in offersToInsertOrUpdate)
                {
                    OrderBookEntry obe = new OrderBookEntry() { Price = delta.Price, Size = delta.Size };
                    if (!await orderBook.InsertOrUpdateOffer(obe, delta.EventTime)) return;
                }


                #endregion
            }


            // Create snapshot and notify subscribers
            await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, swInstrument, orderBook);
        }
        /// <summary>
        /// Resolves a product id through the lookups to its underlying symbol, then finds the
        /// matching spot instrument. An unknown symbol logs a warning and returns null, which every
        /// callback treats as a reason to drop the message.
        /// </summary>
        private async Task<SWInstrument?> GetSWInstrumentFromProductLookup(String lookupInstrument)
        {
            if (CoinbaseMarketDataProvider.CoinbaseLookups.TryGetValue(lookupInstrument, out CoinbaseLookup? val))
            {
                // A non-aliasing product maps to its "BASE-QUOTE" string, and an aliasing product
                // maps to the product named in AliasTo. Ids with no lookup are used as they come.
                lookupInstrument = val.UnderlyingSymbolExchange;
            }

            var target = new UniqueExchangeSymbol(lookupInstrument, WebService.Models.ExchangeInstrumentKind.Spot);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(target, out SWInstrument? swInstrument))
            {
                await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {target} on Exchange {ExchangeName.ToString()}");
                return null;
            }
            else
            {
                return swInstrument;
            }
        }
        /// <summary>
        /// The refresh callback handed to each order book. It refreshes through the websocket
        /// symbol, and for anything that is not spot it only logs an error.
        /// </summary>
        private async Task RefreshFullOrderBook(UniqueExchangeSymbol ues)
        {
            String instrumentRestSymbolToUse = GetInstrumentSocketSubscriptionSymbol(ues.SymbolExchange);
            if (ues.ExchangeInstrumentKind == WebService.Models.ExchangeInstrumentKind.Spot)
            {
                await CoinbaseMarketDataProvider.RefreshSpotFullOrderBook(instrumentRestSymbolToUse);
            }
            else
            {
                await Logger.Error("Could not refresh Coinbase full orderbook for UniqueExchangeSymbol " + $"{ues}", "RefreshFullOrderBook");
            }
        }

        #endregion

        /// <summary>
        /// A product that is not found, or volume and price strings that do not parse, give the DTO
        /// of an empty CurrencyConverterPrice instead of throwing. The strings are parsed with the
        /// invariant culture. TryAdd never replaces an entry already cached by the ticker path.
        /// </summary>
        public override async Task<CurrencyConverterPriceDTO> GetCurrencyConverterPrice(String symbolSW)
        {
            bool foundSwInstrument = TryGetSWInstrumentInternal(symbolSW, out SWInstrument? swInstrument);
            CurrencyConverterPrice ccp = new CurrencyConverterPrice();
            if (!foundSwInstrument)
            {
                await Logger.LogWarningMessageOnce($"Could not retrieve currency converter price for product {symbolSW}.");
                return ccp.GetDTO();
            }
            // Fetches by the "BASE-QUOTE" string built from the currencies, not by SymbolExchange.
            CoinbaseInstrument coinbaseInstrument = await CoinbaseMarketDataProvider.GetSingleCoinbaseInstrument($"{swInstrument!.BaseCurrency}-{swInstrument.QuoteCurrency}");

            if (!decimal.TryParse(coinbaseInstrument.Volume24h, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal baseCurrency24Vol)) { await Logger.LogWarningMessageOnce($"Could not retrieve currency converter price for product {symbolSW}."); return ccp.GetDTO(); }
            if (!decimal.TryParse(coinbaseInstrument.Price, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal lastPrice)) { await Logger.LogWarningMessageOnce($"Could not retrieve currency converter price for product {symbolSW}."); return ccp.GetDTO(); }
            ccp.BobId = Id;
            ccp.SymbolSW = symbolSW;
            ccp.BaseCurrency = swInstrument.BaseCurrency;
            ccp.QuoteCurrency = swInstrument.QuoteCurrency;
            ccp.BaseCurrency24HrVolume = baseCurrency24Vol;
            ccp.LastPrice = lastPrice;
            _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccp);
            return ccp.GetDTO();
        }
        /// <summary>
        /// Stability means the server time request completed; its value is not used. Any exception
        /// marks public REST data as unstable and is not rethrown.
        /// </summary>
        protected override async Task QueryBobStabilityAndUpdateBobInfo()
        {
            try
            {
                await CoinbaseMarketDataProvider.GetServerTime();
                _bobInfo.PublicRestDataIsStable = true;

            }
            catch (Exception)
            {
                _bobInfo.PublicRestDataIsStable = false;
            }
        }
    }
}
