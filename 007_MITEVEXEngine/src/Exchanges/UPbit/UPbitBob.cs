/*
 * Adapts the UPbit spot exchange to the engine's Bob base class. REST ticker data becomes
 * instruments, currencies and currency-converter prices. Socket ticker, trade and orderbook
 * messages are written into the inherited caches (_bbos, _swPrices, _swTrades, _fullOrderBooks and
 * others), after which their subscribers are notified. Each Subscribe...Internal override passes a
 * private handler to UPbitMarketDataProvider as the callback, and every handler first resolves the
 * message's market code to an SWInstrument, so instruments must already be loaded by
 * UpdateSWInstruments before data can be handled. Full orderbooks arrive as separate snapshots per
 * aggregation Level; each is kept in its own book, and all of them are merged into the subscribed
 * book on every update. Price step sizes and minimum order values come from fixed tables in this
 * class.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Telegram.BotAPI.InlineMode;
using Telegram.BotAPI.UpdatingMessages;
using static System.Net.Mime.MediaTypeNames;

namespace MITEVEX.Engine.Exchanges.UPbit
{
    public class UPbitBob : Bob
    {
        /// <summary>
        /// Typed view of the inherited MarketDataProvider; the cast throws InvalidCastException if
        /// the Bob was constructed with any other provider type.
        /// </summary>
        private UPbitMarketDataProvider UPbitMarketDataProvider { get { return (UPbitMarketDataProvider)MarketDataProvider; } }
        /// <summary>
        /// Keyed by SymbolSW, then by the orderbook message's Level. Each inner book holds only the
        /// latest snapshot received for that one Level, and RebuildFullOrderbook merges these into
        /// the book stored in _fullOrderBooks.
        /// </summary>
        private SWConcDictionary<string, SWConcDictionary<decimal, OrderBookBase>> _orderBooksAtLevels = new SWConcDictionary<string, SWConcDictionary<decimal, OrderBookBase>>();
        /// <summary>
        /// Presence of a SymbolSW key means the first SNAPSHOT trade since the last Subscribe has
        /// already been forwarded. The stored bool value itself is never read, only whether the key
        /// exists.
        /// </summary>
        private SWConcDictionary<string, bool> _tradeSubscriptionSnapshotReceived = new SWConcDictionary<string, bool>();

        public UPbitBob(int id, MarketDataProviderBase marketDataProvider, ExchangeServicePackage exchangeServicePackage)
            : base(id, marketDataProvider, exchangeServicePackage)
        { }

        /// <summary>
        /// Any exception from the cheap probe query, whatever its cause, marks public REST data as
        /// unstable; a completed call marks it stable. Nothing is rethrown.
        /// </summary>
        protected override async Task QueryBobStabilityAndUpdateBobInfo()
        {
            try
            {
                await UPbitMarketDataProvider.GetCheapQueryToCheckThatExchangeResponds();
                _bobInfo.PublicRestDataIsStable = true;
            }
            catch (Exception)
            {
                _bobInfo.PublicRestDataIsStable = false;
            }
        }

        /// <summary>
        /// Fetches every ticker in one REST call and keeps only those that parse. Unknown or
        /// non-tradeable markets are silently dropped from the returned list, and each parsed price
        /// is also cached in _currencyConverterPrices as a side effect of
        /// TryParseCurrencyConverterPrice.
        /// </summary>
        public override async Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping()
        {
            var tickerPrices = await UPbitMarketDataProvider.GetTickers();
            var prices = new List<CurrencyConverterPriceDTO>();

            foreach (var ticker in tickerPrices)
            {
                var parseResult = await TryParseCurrencyConverterPrice(ticker);

                if (parseResult.success)
                { prices.Add(parseResult.ccp.GetDTO()); }
            }

            return prices;
        }

        /// <summary>
        /// Returns null either when the SymbolSW is unknown (after a one-time warning) or when
        /// parsing fails, in which case ccp is null. On success the parsed object is written back
        /// into the cache under its SymbolSW.
        /// </summary>
        public override async Task<CurrencyConverterPriceDTO?> GetCurrencyConverterPrice(string symbolSW)
        {
            if (!TryGetSWInstrumentInternal(symbolSW, out MITEVEX.Engine.Models.Public.SWInstrument swInstrument))
            {
                await Logger.LogWarningMessageOnce($"Could not look up swInstrument from SymbolSW {symbolSW} on Exchange {ExchangeName}. CurrencyConverterPrices might not be available for this instrument.", null);
                return null;
            }

            var ticker = await UPbitMarketDataProvider.GetTicker(swInstrument.SymbolExchange);
            var parseResult = await TryParseCurrencyConverterPrice(ticker);

            if (parseResult.success)
            { _currencyConverterPrices[swInstrument.SymbolSW] = parseResult.ccp; }

            return parseResult.ccp?.GetDTO();
        }

        /// <summary>
        /// Shared by the bulk and single-symbol REST paths. It returns false with a null price for
        /// markets with no instrument or a non-tradeable one. Otherwise it reuses the cached
        /// CurrencyConverterPrice or creates and caches a new one, then applies the ticker's price
        /// and volume. priceWasDifferent is true only when TradePrice is present and differs from
        /// the previously stored LastPrice.
        /// </summary>
        private async Task<(bool success, CurrencyConverterPrice ccp,bool priceWasDifferent)> TryParseCurrencyConverterPrice(UPbitTickerRest ticker)
        {
            CurrencyConverterPrice ccp = null;
            bool priceWasDifferent = false;

            UniqueExchangeSymbol uniqueExchangeSymbol = new UniqueExchangeSymbol(ticker.Market, ExchangeInstrumentKind.Spot);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out MITEVEX.Engine.Models.Public.SWInstrument swInstrument))
            {
                await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {ExchangeName}. CurrencyConverterPrices might not be available for this instrument.", null);
                return (false, ccp, priceWasDifferent);
            }

            if (swInstrument.SWInstrumentTradeable == false)
            {
                return (false, ccp, priceWasDifferent);
            }

            // Reusing the cached object means REST updates and socket updates from
            // OnTickerForCurrencyConverter mutate the same instance that subscribers receive.
            if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out ccp))
            {

                ccp = new CurrencyConverterPrice();
                ccp.BobId = Id;
                ccp.BaseCurrency = swInstrument.BaseCurrency;
                ccp.QuoteCurrency = swInstrument.QuoteCurrency;
                ccp.SymbolSW = swInstrument.SymbolSW;
                _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccp);
            }

            // A ticker without TradePrice leaves the last known price in place rather than zeroing
            // it.
            if (ticker.TradePrice.HasValue)
            {
                if (ccp.LastPrice != ticker.TradePrice.Value)
                {
                    ccp.LastPrice = ticker.TradePrice.Value;
                    priceWasDifferent = true;
                }
            }
            if (ticker.AccTradeVolume24h.HasValue)
            { ccp.BaseCurrency24HrVolume = ticker.AccTradeVolume24h.Value; }

            return (true, ccp, priceWasDifferent);
        }


        /// <summary>
        /// Rebuilds the full instrument set from the current REST tickers. Each ticker is handled
        /// inside its own try/catch, so one bad market is logged and skipped while the rest still
        /// load. The finished dictionary is handed to UpdateSWInstrumentsToOnlyAndNotify in one
        /// call.
        /// </summary>
        protected override async Task UpdateSWInstruments()
        {
            SWConcDictionary<string, MITEVEX.Engine.Models.Public.SWInstrument> newSWInstruments = new SWConcDictionary<string, MITEVEX.Engine.Models.Public.SWInstrument>();
            var tickerPrices = await UPbitMarketDataProvider.GetTickers();


            foreach (var ticker in tickerPrices)
            {
                try
                {

                    var swi = new MITEVEX.Engine.Models.Public.SWInstrument();
                    swi.BobId = Id;
                    swi.ExchangeName = ExchangeName.UPbit;
                    swi.ExchangeTradingView = swi.ExchangeName.ToString().ToUpper();
                    swi.ExchangeSite = MarketDataProvider.ExchangeSite;
                    swi.SymbolExchange = ticker.Market;

                    swi.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;

                    // Market codes have the form QUOTE-BASE, so for KRW-BTC the base is BTC while
                    // quote and settlement are both KRW.
                    swi.BaseCurrency = GetBaseCurrency(ticker.Market);
                    swi.QuoteCurrency = GetQuoteCurrency(ticker.Market);
                    swi.SettlementCurrency = GetSettlementCurrency(ticker.Market);

                    swi.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;
                    swi.InstrumentKind = InstrumentKind.Spot;

                    swi.SWInstrumentTradeable = true;

                    swi.CanDoNativeAmendOrder = false;
                    // The minimum is expressed in the settlement currency; for a settlement
                    // currency outside the known table it is left null.
                    swi.MinValue = await GetMinimumValue(swi.SettlementCurrency);
                    swi.MinValueCurrency = swi.SettlementCurrency;
                    //"Minimum similar to Binance. 
                    //For trading of KRW, the minimum order amount is 5,000 KRW or more; 
                    //for trading of BTC, the minimum order amount is 0.00005 BTC or more; 
                    //for trading of USDT, the minimum order amount is 0.5 USDT or more."

                    swi.QuantityStepSize = (decimal)0.00000001; // READ THIS ANSWER: https://stackoverflow.com/questions/19922094/understanding-the-shortest-interval-of-bitcoins
                    // When the ticker has no TradePrice, -1 is passed. That falls through every
                    // threshold in GetPriceStepSize to the smallest step, 0.00000001, except for
                    // KRW-listed hard-coded symbols, which still get 1.
                    swi.PriceStepSize = GetPriceStepSize(swi, ticker.TradePrice ?? -1);
                    //Not sure what the lowest priceStepSize is on UPbit but the most granular I have seen so far is 0.00000001
                    //there are variable tick sizes, in which case we should use 1 sat as default, should there be an exception for a given instrument

                    swi.SupportedTimeInForce.Add(TimeInForce.GTC);

                    // GTC is added for every market, but FOK and IOC are added only when the
                    // code's prefix parses to the KRW market.
                    if (GetMarket(swi.SymbolExchange) == UPbitMarkets.KRW)
                    {
                        swi.SupportedTimeInForce.Add(TimeInForce.FOK);
                        swi.SupportedTimeInForce.Add(TimeInForce.IOC);
                    }

                    swi.PostOnlySupported = false;

                    swi.MarketOrdersSupported = true;

                    swi.SymbolTradingView = GetSymbolTradingView(swi);

                    // SymbolSW must be set here, before the TryAdd below, because it is the key of
                    // newSWInstruments.
                    SetSymbolSW(swi);

                    SetDisplayCurrenciesAndMultiplier(swi, swi.BaseCurrency, swi.QuoteCurrency);

                    // On a duplicate SymbolSW the first instrument is kept and later ones are
                    // dropped, with a single warning logged.
                    if (!newSWInstruments.TryAdd(swi.SymbolSW, swi))
                    {
                        await Logger.LogWarningMessageOnce($"There is a duplicate symbolSW {swi.SymbolSW} in UPbitBob. You might want to look at how to ensure uniqueness for symbolSW.", tickerPrices);
                    }
                }
                catch (Exception ex)
                {
                    await Logger.LogDebugMessageOnce(ex.Message);
                    await Logger.LogWarningMessageOnce($"Could not create SWInstrument for {ticker.Market} on {ExchangeName}. Any data associated with this instrument will be unavailable.");
                }

            }

            // Only instruments that survived the loop are passed on; markets whose construction
            // threw are absent from the new set.
            await UpdateSWInstrumentsToOnlyAndNotify(newSWInstruments);
        }


        /// <summary>
        /// Derives currencies only from base currencies of the provider's known markets, keyed by
        /// the upper-cased code. A base listed in several markets, such as KRW-BTC and USDT-BTC,
        /// yields one entry because later TryAdd calls for the same key are ignored. Quote-only
        /// currencies are never added here.
        /// </summary>
        protected override async Task UpdateSWCurrencies()
        {
            var newCurrencies = new SWConcDictionary<string, MITEVEX.Engine.EngineModels.Public.SWCurrency>();

            foreach (var market in UPbitMarketDataProvider.Markets.Values)
            {
                var swc = new MITEVEX.Engine.EngineModels.Public.SWCurrency();
                swc.BobId = Id;
                swc.CurrencyExchange = GetBaseCurrency(market.Market);
                swc.CurrencySW = swc.CurrencyExchange.ToUpper();

                newCurrencies.TryAdd(swc.CurrencySW, swc);
            }

            await UpdateSWCurrenciesToOnlyAndNotify(newCurrencies);
        }

        /// <summary>
        /// Pulls an orderbook snapshot over REST and runs the first message through the same BBO
        /// handler used for socket data. An empty response leaves the BBO untouched.
        /// </summary>
        protected override async Task ForceBBOUpdateViaRest_Internal(MITEVEX.Engine.Models.Public.SWInstrument swInstrument)
        {
            List<UPbitBaseSocketMessage> orderbookSnapshot = await UPbitMarketDataProvider.GetOrderbookSnapshot(swInstrument.SymbolExchange);

            if (orderbookSnapshot.Count > 0)
            {
                var obsm = orderbookSnapshot.First();
                // The handler resolves the instrument from Code, so Code is overwritten with this
                // instrument's exchange symbol to make that lookup land on the requested
                // instrument whatever the REST message carries.
                obsm.Code = swInstrument.SymbolExchange;
                await HandleOrderBookMessageForBBO(obsm);
            }
        }

        /// <summary>
        /// Currency-converter prices, trade metadata and prices all use the same ticker channel;
        /// only the callback passed differs among the three subscription methods.
        /// </summary>
        protected override Task SubscribeToCurrencyConverterPriceInternal(SWSubscribeType subscribeType, MITEVEX.Engine.Models.Public.SWInstrument swInstrument)
        {
            return UPbitMarketDataProvider.SubscribeToTicker(subscribeType, swInstrument.SymbolExchange, OnTickerForCurrencyConverter);
        }


        protected override Task SubscribeToTradeMetadataInternal(SWSubscribeType subscribeType, MITEVEX.Engine.Models.Public.SWInstrument swInstrument)
        {
            return UPbitMarketDataProvider.SubscribeToTicker(subscribeType, swInstrument.SymbolExchange, OnTickerForSWTradeMeta);
        }

        protected override Task SubscribeToPricesInternal(SWSubscribeType subscribeType, MITEVEX.Engine.Models.Public.SWInstrument swInstrument)
        {
            return UPbitMarketDataProvider.SubscribeToTicker(subscribeType, swInstrument.SymbolExchange, OnTickerForSWPrices);
        }


        /// <summary>
        /// Removing the marker on Subscribe makes HandleTradesMessage forward the next SNAPSHOT
        /// trade again, so a fresh subscription gets its initial trade.
        /// </summary>
        protected override Task SubscribeToTradesInternal(SWSubscribeType subscribeType, MITEVEX.Engine.Models.Public.SWInstrument swInstrument)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                _tradeSubscriptionSnapshotReceived.TryRemove(swInstrument.SymbolSW, out _);
            }
            return UPbitMarketDataProvider.SubscribeToTrades(subscribeType, swInstrument.SymbolExchange, HandleTradesMessage);
        }

        /// <summary>
        /// BBO uses the smallest-level orderbook channel, separate from the all-levels channel used
        /// for full orderbooks.
        /// </summary>
        protected override Task SubscribeToBBOInternal(SWSubscribeType subscribeType, MITEVEX.Engine.Models.Public.SWInstrument swInstrument)
        {
            return UPbitMarketDataProvider.SubscribeToOrderbookSmallestLevel(subscribeType, swInstrument.SymbolExchange, HandleOrderBookMessageForBBO);
        }


        /// <summary>
        /// The aggregate book is created before subscribing because HandleGeneralOrderBookMessage
        /// drops messages for any SymbolSW without an entry in _fullOrderBooks. An existing book is
        /// reused rather than replaced.
        /// </summary>
        protected override Task SubscribeToFullOrderBookInternal(SWSubscribeType subscribeType, MITEVEX.Engine.Models.Public.SWInstrument swInstrument)
        {
            if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase orderBook))
            {
                orderBook = new DoublyLinkedListDictionaryOrderBook(Id, ExchangeName, ExchangeSite, swInstrument.SymbolExchange, swInstrument.ExchangeInstrumentKind, swInstrument.SymbolSW, swInstrument.DefaultQuantityCurrencyType, false, null, Logger);
                _fullOrderBooks.TryAdd(swInstrument.SymbolSW, orderBook);
            }

            return UPbitMarketDataProvider.SubscribeToOrderbookAllLevels(subscribeType, swInstrument.SymbolExchange, HandleOrderBookMessage);
        }

        /// <summary>
        /// Throws when the code maps to no instrument. When subscribers exist, they are notified on
        /// every ticker whether or not the volume changed; a ticker without AccTradeVolume24h keeps
        /// the previous volume.
        /// </summary>
        private async Task OnTickerForSWTradeMeta(IUPbitTickerSocketMessage ticker)
        {
            UniqueExchangeSymbol uniqueExchangeSymbol = new UniqueExchangeSymbol(ticker.Code, ExchangeInstrumentKind.Spot);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out MITEVEX.Engine.Models.Public.SWInstrument swInstrument))
            {
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol?.ToString()} on Exchange {MarketDataProvider.Requestor.Key.ExchangeName.ToString()}");
            }

            if (!_swTradeMetadata.TryGetValue(swInstrument.SymbolSW, out SWTradeMetadatum swTradeMetadatum))
            {
                swTradeMetadatum = new SWTradeMetadatum(ExchangeName, ExchangeSite, Id);
                swTradeMetadatum.SymbolSW = swInstrument.SymbolSW;
                swTradeMetadatum.SymbolExchange = swInstrument.SymbolExchange;
                _swTradeMetadata.TryAdd(swTradeMetadatum.SymbolSW, swTradeMetadatum);
            }

            if (ticker.AccTradeVolume24h.HasValue)
            { swTradeMetadatum.Volume24HrInDefaultCurrency = ticker.AccTradeVolume24h; }

            if (_swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWTradeMetadatumDTO, Task>, SWBuffer<SWTradeMetadatumDTO>> subscribers))
            {
                await NotifyChangedForTradeMetadatumWithCurrencyConversions(subscribers, swTradeMetadatum.GetDTO());
            }

        }
        /// <summary>
        /// Unlike the trade-metadata handler, this one notifies only when swPrice.IsDirty is set.
        /// The flag is cleared after notifying, so it must stay after NotifyChanged; clearing it
        /// first would suppress the notification.
        /// </summary>
        private async Task OnTickerForSWPrices(IUPbitTickerSocketMessage ticker)
        {
            UniqueExchangeSymbol uniqueExchangeSymbol = new UniqueExchangeSymbol(ticker.Code, ExchangeInstrumentKind.Spot);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out MITEVEX.Engine.Models.Public.SWInstrument swInstrument))
            {
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol?.ToString()} on Exchange {MarketDataProvider.Requestor.Key.ExchangeName.ToString()}");
            }


            if (!_swPrices.TryGetValue(swInstrument.SymbolSW, out MITEVEX.Engine.Models.Public.SWPrice swPrice))
            {
                swPrice = new MITEVEX.Engine.Models.Public.SWPrice(ExchangeName, ExchangeSite, Id);
                swPrice.SymbolSW = swInstrument.SymbolSW;
                _swPrices.TryAdd(swPrice.SymbolSW, swPrice);
            }

            if (ticker.TradePrice.HasValue) { swPrice.LastPrice = ticker.TradePrice.Value; }


            if (_swPriceSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWPriceDTO, Task>, SWBuffer<SWPriceDTO>> subscribers))
            {
                if (swPrice.IsDirty)
                {
                    await NotifyChanged(subscribers, swPrice);
                    swPrice.IsDirty = false;
                }
            }
        }
        /// <summary>
        /// Updates volume on every ticker but notifies only when the trade price actually changes.
        /// Subscribers receive the live cached object rather than a DTO, with no buffering.
        /// </summary>
        private async Task OnTickerForCurrencyConverter(IUPbitTickerSocketMessage ticker)
        {
            UniqueExchangeSymbol uniqueExchangeSymbol = new UniqueExchangeSymbol(ticker.Code, ExchangeInstrumentKind.Spot);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out MITEVEX.Engine.Models.Public.SWInstrument swInstrument))
            {
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol?.ToString()} on Exchange {MarketDataProvider.Requestor.Key.ExchangeName.ToString()}");
            }

            if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out CurrencyConverterPrice ccp))
            {
                ccp = new CurrencyConverterPrice();
                ccp.SymbolSW = swInstrument.SymbolSW;
                ccp.BaseCurrency = swInstrument.BaseCurrency;
                ccp.QuoteCurrency = swInstrument.QuoteCurrency;
                _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccp);
            }

            if (ticker.AccTradeVolume24h.HasValue)
            {
                ccp.BaseCurrency24HrVolume = ticker.AccTradeVolume24h.Value;
            }

            if (ticker.TradePrice.HasValue)
            {
                if (ccp.LastPrice != ticker.TradePrice.Value)
                {
                    ccp.LastPrice = ticker.TradePrice.Value;

                    if (_currencyConverterSubscribers.TryGetValue(swInstrument.SymbolSW, out ConcurrentHashSet<Func<CurrencyConverterPrice, Task>> subscribers))
                    {
                        await NotifyChangedWithoutBuffers(subscribers, ccp);
                    }
                }

            }

        }

        /// <summary>
        /// Scans all units for the highest bid and the lowest non-zero ask, since unit order is not
        /// relied on. For example, with units bid 100/ask 101 and bid 99/ask 0, the result is bid
        /// 100 and ask 101; the zero ask is skipped. A side with no usable price keeps its previous
        /// BBO values, yet the timestamp is refreshed and subscribers are notified anyway.
        /// </summary>
        private async Task HandleOrderBookMessageForBBO(IUPbitOrderbookSocketMessage ou)
        {
            UniqueExchangeSymbol uniqueExchangeSymbol = new UniqueExchangeSymbol(ou.Code, ExchangeInstrumentKind.Spot);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out MITEVEX.Engine.Models.Public.SWInstrument swInstrument))
            {
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol?.ToString()} on Exchange {MarketDataProvider.Requestor.Key.ExchangeName.ToString()}");
            }

            if (!_bbos.TryGetValue(swInstrument.SymbolSW, out MITEVEX.Engine.Models.Public.BBO bbo))
            {
                bbo = new MITEVEX.Engine.Models.Public.BBO(ExchangeName, ExchangeSite, Id);
                bbo.SymbolExchange = swInstrument.SymbolExchange;
                bbo.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                bbo.SymbolSW = swInstrument.SymbolSW;
                bbo.SizeCurrencyType = swInstrument.DefaultQuantityCurrencyType;

                _bbos.TryAdd(bbo.SymbolSW, bbo);
            }

            // The timestamp is local receipt time from SWDateTime, not the exchange's message
            // time.
            bbo.DateTimeUTC = SWDateTime.UTCNow;

            decimal? bestBidPrice = null;
            decimal? bestBidSize = null;
            decimal? bestAskPrice = null;
            decimal? bestAskSize = null;

            foreach (var unit in ou.OrderbookUnits)
            {
                if (unit.BidPrice.HasValue && (bestBidPrice == null || unit.BidPrice > bestBidPrice))
                {
                    bestBidPrice = unit.BidPrice.Value;
                    bestBidSize = unit.BidSize;
                }

                if (unit.AskPrice.HasValue && 
                    unit.AskPrice != 0 &&
                    (bestAskPrice == null || unit.AskPrice < bestAskPrice))
                {
                    bestAskPrice = unit.AskPrice.Value;
                    bestAskSize = unit.AskSize;
                }
            }

            if (bestBidPrice.HasValue)
            {
                bbo.Bid = bestBidPrice.Value;
                // A missing size on the winning unit is stored as 0 rather than left unchanged.
                bbo.BidSize = bestBidSize ?? 0;
            }

            if (bestAskPrice.HasValue)
            {
                bbo.Offer = bestAskPrice.Value;
                bbo.OfferSize = bestAskSize ?? 0;
            }

            if (_bboSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<BBODTO, Task>, SWBuffer<BBODTO>> subscribers))
            {
                await NotifyChanged(subscribers, bbo.GetDTO());
            }
        }

        /// <summary>
        /// Unknown symbols are logged once and ignored here, whereas the ticker and orderbook
        /// handlers throw. Trades with an AskBid of "ask" (any case) become Sell and everything
        /// else Buy.
        /// </summary>
        private async Task HandleTradesMessage(IUPbitTradeSocketMessage trade)
        {
            UniqueExchangeSymbol uniqueExchangeSymbol = new UniqueExchangeSymbol(trade.Code, ExchangeInstrumentKind.Spot);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out MITEVEX.Engine.Models.Public.SWInstrument swInstrument))
            {
                await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol?.ToString()} on Exchange {ExchangeName} when parsing trade information.");
                return;
            }

            SWTrade swTrade = new SWTrade();
            swTrade.BobId = Id;
            swTrade.ExchangeName = ExchangeName;
            swTrade.SymbolSW = swInstrument.SymbolSW;
            swTrade.SymbolExchange = trade.Code;
            swTrade.DateTimeUTC = TimeUtils.DateTimeFromMilliseconds(trade.Timestamp);
            swTrade.BuySell = trade.AskBid.ToLower() == "ask" ? BuySell.Sell : BuySell.Buy;
            swTrade.TradeID = $"{trade.SequentialId}" ?? "";
            if (trade.TradePrice.HasValue)
            { swTrade.Price = trade.TradePrice.Value; }

            if (trade.TradeVolume.HasValue)
            { swTrade.Volume = trade.TradeVolume.Value; }

            // Snapshot filtering: after a Subscribe, the first SNAPSHOT trade is stored and
            // forwarded, then the marker is set. Any further SNAPSHOT trades are dropped, while
            // non-snapshot trades are always stored and forwarded. For example, SNAPSHOT,
            // SNAPSHOT, REALTIME after a subscribe forwards the first and third messages.
            var isSnapshot = trade.StreamType == "SNAPSHOT";

            var entryExists = _tradeSubscriptionSnapshotReceived.TryGetValue(swTrade.SymbolSW, out _);
            if (!entryExists || !isSnapshot)
            {
                // _swTrades keeps only the latest trade per SymbolSW; each new trade replaces the
                // previous one.
                _swTrades.AddOrUpdate(swTrade.SymbolSW, swTrade, (key, oldValue) => swTrade);
                if (_swTradeSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWTradeDTO, Task>, SWBuffer<SWTradeDTO>> subscribers))
                { await NotifyChanged(subscribers, swTrade.GetDTO()); }
            }
            // The marker is set only after forwarding, so the check above sees the pre-message
            // state and the first snapshot is not filtered out.
            if (!entryExists && isSnapshot)
            {
                _tradeSubscriptionSnapshotReceived[swTrade.SymbolSW] = true;
            }

        }
        /// <summary>
        /// Entry point for all-levels orderbook messages. It throws on unknown symbols and
        /// otherwise delegates with the resolved instrument.
        /// </summary>
        public async Task HandleOrderBookMessage(IUPbitOrderbookSocketMessage ou)
        {
            UniqueExchangeSymbol uniqueExchangeSymbol = new UniqueExchangeSymbol(ou.Code, ExchangeInstrumentKind.Spot);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out MITEVEX.Engine.Models.Public.SWInstrument swInstrument))
            {
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol?.ToString()} on Exchange {ExchangeName.ToString()}");
            }

            await HandleGeneralOrderBookMessage(ou, swInstrument);
        }

        /// <summary>
        /// Messages for symbols without a full-orderbook subscription are discarded. Subscribers
        /// are notified only when both the level book and the aggregate book rebuild successfully.
        /// </summary>
        private async Task HandleGeneralOrderBookMessage(IUPbitOrderbookSocketMessage ou,
                                                         MITEVEX.Engine.Models.Public.SWInstrument swInstrument)
        {


            if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase orderBook)) { return; }

            var updated = await UpdateFullOrderbook(_orderBooksAtLevels, ou, orderBook, swInstrument);

            if (!updated) return;

            await CreateGenericOrderbookSnapshotAndNotifySubscribers(
                   _fullOrderBookSubscribers, swInstrument, orderBook);
        }

        /// <summary>
        /// Replaces the book for this message's Level with the message contents, then rebuilds the
        /// aggregate book from all stored levels. Level must be present on the message; a null
        /// Level makes the .Value access throw. GetOrAdd means concurrent first messages for the
        /// same symbol or level end up sharing one inner dictionary and one book.
        /// </summary>
        private async Task<bool> UpdateFullOrderbook(SWConcDictionary<string, SWConcDictionary<decimal, OrderBookBase>> orderBooksAtLevels, IUPbitOrderbookSocketMessage orderbookMessage, OrderBookBase orderBook,
            MITEVEX.Engine.Models.Public.SWInstrument swInstrument)
        {
            // The exchange timestamp in milliseconds becomes the snapshot time for both the level
            // book and the rebuilt aggregate.
            DateTime dt = MITEVEX.Core.Utilities.TimeUtils.DateTimeFromMilliseconds(orderbookMessage.Timestamp);
            List<OrderBookEntry> offers = new List<OrderBookEntry>();
            List<OrderBookEntry> bids = new List<OrderBookEntry>();

            if (!orderBooksAtLevels.TryGetValue(orderBook.SymbolSW, out var obAllLevels))
            {
                obAllLevels = new SWConcDictionary<decimal, OrderBookBase>();
                obAllLevels = orderBooksAtLevels.GetOrAdd(orderBook.SymbolSW, obAllLevels);
            }

            if (!obAllLevels.TryGetValue(orderbookMessage.Level!.Value, out var ob))
            {
                ob = new DoublyLinkedListDictionaryOrderBook(orderBook.BobId, orderBook.ExchangeName, orderBook.ExchangeSite, swInstrument.SymbolExchange, swInstrument.ExchangeInstrumentKind, swInstrument.SymbolSW, swInstrument.DefaultQuantityCurrencyType, false, null, Logger);
                ob = obAllLevels.GetOrAdd(orderbookMessage.Level!.Value, ob);
            }


            // Each unit carries one bid and one ask; a side with a zero price is omitted, so a
            // unit with ask 0 contributes only its bid.
            foreach (var unit in orderbookMessage.OrderbookUnits)
            {
                if (unit.BidPrice != 0)
                {
                    bids.Add(new OrderBookEntry
                    {
                        Price = unit.BidPrice,
                        Size = unit.BidSize
                    });

                }
                if (unit.AskPrice != 0)
                {
                    offers.Add(new OrderBookEntry
                    {
                        Price = unit.AskPrice,
                        Size = unit.AskSize
                    });
                }
            }
            // Each message is treated as a complete snapshot of its level, so this bootstrap
            // replaces that level's previous contents. A failed bootstrap stops here, leaving the
            // aggregate book as it was.
            bool success = await ob.BootstrapOrderBookFromFullSnapShot(bids, offers, dt);
            if (!success)
            {
                return false;
            }

            return await RebuildFullOrderbook(orderBook, obAllLevels, dt);
        }

        /// <summary>
        /// Merges per-Level snapshots, taken in ascending Level order, into one book. Each coarser
        /// level contributes only prices beyond the range already covered by finer levels: offers
        /// above the previous level's highest offer, and bids below the previous level's lowest
        /// bid. The aggregate book is then re-bootstrapped from the merged lists.
        /// </summary>
        private static async Task<bool> RebuildFullOrderbook(OrderBookBase orderBook, SWConcDictionary<decimal, OrderBookBase> obAllLevels, DateTime dt)
        {
            List<MITEVEX.Models.EngineModels.OrderBookEntry> fullBids = new();
            List<MITEVEX.Models.EngineModels.OrderBookEntry> fullOffers = new();

            MITEVEX.Models.EngineModels.OrderBookSnapshot prevOrderBook = null;
            decimal prevBestOfferPriceForLevels = 0;
            decimal prevBestBidPriceForLevels = decimal.MaxValue;

            // Ascending order matters: the finest level is taken whole, and each later level is
            // trimmed against the one just before it through prevBestOfferPriceForLevels,
            // prevBestBidPriceForLevels and prevOrderBook.
            foreach (var obLevel in obAllLevels.OrderBy(x => x.Key))
            {
                var slicedOrderbook = await obLevel.Value.GetOrderBookSnapshot();

                foreach (var offer in slicedOrderbook.Offers)
                {
                    if (!offer.Price.HasValue || offer.Price <= prevBestOfferPriceForLevels) { continue; }

                    // Worked example: level 0 holds offers at 100, 101 and 102, so all are added
                    // and the running maximum becomes 102. At level 10, an offer at 110 passes the
                    // filter, and price = 110 - 10 = 100 is below 102. The sizes of the level-0
                    // offers above 100, at 101 and 102, are therefore subtracted from the 110
                    // entry's size.
                    decimal price = offer.Price - obLevel.Key ?? 0;

                    decimal prevPriceInBucket = 0;
                    if (price < prevBestOfferPriceForLevels && prevOrderBook is not null)
                    {
                        prevPriceInBucket = prevOrderBook.Offers.Sum(x=> x.Price>price && x.Price!=null  ? x.Size : 0); //as we are iterating through order book levels from lowest level (i.e. lowest sig. fig. number) to highest level, the offer will be updated for a price that is more granular (i.e with less sf.)...
                        //meaning that any offer prices in a level with lower granularity (i.e at prevOrderBook) with a higher value than the offer(s) starting from ob.Value.BestOffer.Value-Key will have its offers merged with the offers of the more granular order book...
                        //we need to subtract those offers from the model
                    }

                    fullOffers.Add(new()
                    {
                        Price = offer.Price,
                        Size = offer.Size - prevPriceInBucket
                    }
                    );
                    
                }

                // The highest offer of this level becomes the cutoff for the next level, or 0 when
                // no offer has a price.
                prevBestOfferPriceForLevels = slicedOrderbook.Offers.Max(x=> x.Price) ?? 0;

                foreach (var bid in slicedOrderbook.Bids)
                {
                    if (!bid.Price.HasValue || bid.Price >=  prevBestBidPriceForLevels) { continue; }

                    // Mirror of the offer case: the bucket's upper edge is bid price plus Level.
                    // Prior-level bids below that edge are subtracted from this bid's size.
                    decimal price = bid.Price + obLevel.Key ?? 0;

                    decimal prevPriceInBucket = 0;
                    if (price > prevBestBidPriceForLevels && prevOrderBook is not null)
                    {
                        prevPriceInBucket = prevOrderBook.Bids.Sum(x => x.Price<price && x.Price != null ? x.Size : 0); //as we are iterating through order book levels from lowest level (i.e. lowest sig. fig. number) to highest level, the bid will be updated for a price that is more granular (i.e with less sf.)...
                        //meaning that any bid prices in a level with lower granularity (i.e at prevOrderBook) with a lower value than the bid(s) starting from ob.Value.BestBid.Value+Key will have its bids merged with the bids of the more granular order book...
                        //we need to subtract those bids from the model
                    }

                    fullBids.Add(new()
                    {
                        Price = bid.Price,
                        Size = bid.Size-prevPriceInBucket
                    }
                    );                    
                }

                // The lowest bid of this level becomes the cutoff for the next level, falling back
                // to decimal.MaxValue so that no bids are excluded.
                prevBestBidPriceForLevels = slicedOrderbook?.Bids.Min(x => x.Price) ?? decimal.MaxValue;
                prevOrderBook = slicedOrderbook;


            }

            return await orderBook.BootstrapOrderBookFromFullSnapShot(fullBids, fullOffers, dt);
        }
    

        /// <summary>
        /// Values mirror the exchange minimums quoted in UpdateSWInstruments. Any other settlement
        /// currency logs a one-time warning and yields null.
        /// </summary>
        private async Task<decimal?> GetMinimumValue(string settlementCurrency)
        {
            switch (settlementCurrency)
            {
                case "KRW":
                    return 5000;
                case "BTC":
                    return (decimal)0.00005;
                case "USDT":
                    return (decimal)0.5;
                default:
                    await Logger.LogWarningMessageOnce($"Cannot determine min value for {settlementCurrency} on UPbit");
                    return null;
            }
        }

        /// <summary>
        /// For "KRW-BTC" this returns "BTC"; a code without a dash returns an empty string, and
        /// anything after a second dash is ignored.
        /// </summary>
        private static string GetBaseCurrency(string marketCode)
        {
            var ss = marketCode.Split('-');
            if (ss.Length < 2)
            { return ""; }
            return ss[1];
        }

        private static string GetQuoteCurrency(string marketCode)
        {
            var ss = marketCode.Split('-');
            if (ss.Length < 2)
            { return ""; }
            return ss[0]; // Market code is reversed for Upbit as KRW-BTC is Quote_Base. 
        }

        /// <summary>
        /// Same split as GetQuoteCurrency, so settlement always equals quote for these spot
        /// markets.
        /// </summary>
        private static string GetSettlementCurrency(string marketCode)
        {
            var ss = marketCode.Split('-');
            if (ss.Length < 2)
            { return ""; }
            return ss[0];
        }

        /// <summary>
        /// For KRW-BTC this yields "BTCKRW".
        /// </summary>
        private static string GetSymbolTradingView(MITEVEX.Engine.Models.Public.SWInstrument swi)
        {
            // Symbols have no separator on TradingView

            return swi.BaseCurrency + swi.QuoteCurrency;
        }


        /// <summary>
        /// Base currencies that, on the KRW market only, get a fixed tick of 1 regardless of price;
        /// Contains is a case-sensitive match against BaseCurrency.
        /// </summary>
        private static string[] _hardCodedTickSymbols = ["ADA", "ALGO", "BLUR", "CELO", "ELF", "EOS", "GRS", "GRT", "ICX", "MANA", "MINA", "POL", "SAND", "SEI", "STG", "TRX"];
        //price step sizes are taken from https://upbit.com/service_center/guide
        //not sure why Upbit has not made the pice step size available via its REST API and socket API...

        public static decimal GetPriceStepSize(MITEVEX.Engine.Models.Public.SWInstrument instrument, decimal price)
        {
            if (GetMarket(instrument.SymbolExchange) == UPbitMarkets.KRW)
            {
                if (_hardCodedTickSymbols.Contains(instrument.BaseCurrency)) { return 1; }

                if (price > 2000000) { return 1000M; }
                if (price > 1000000) { return 1000M; }
                if (price > 500000) { return 500M; }
                if (price > 100000) { return 100M; }
                if (price > 50000) { return 50M; }
                if (price > 10000) { return 10M; }
                if (price > 5000) { return 5M; }
                if (price > 1000) { return 1M; }
                if (price > 100) { return 1M; }
                if (price > 10) { return 0.1M; }
                if (price > 1) { return 0.01M; }
                if (price > 0.1M) { return 0.001M; }
                if (price > 0.01M) { return 0.0001M; }
                if (price > 0.001M) { return 0.00001M; }
                if (price > 0.0001M) { return 0.000001M; }
                if (price > 0.00001M) { return 0.0000001M; }
                return 0.00000001M;
            }
            if (GetMarket(instrument.SymbolExchange) == UPbitMarkets.USDT)
            {
                if (price > 10M) { return 0.01M; }
                if (price > 1M) { return 0.001M; }
                if (price > 0.1M) { return 0.0001M; }
                if (price > 0.01M) { return 0.00001M; }
                if (price > 0.001M) { return 0.000001M; }
                if (price > 0.0001M) { return 0.0000001M; }
                return 0.00000001M;
            }

            return 0.00000001M;
        }

        /// <summary>
        /// Parses the prefix before the first dash as a UPbitMarkets name. For "KRW-BTC" this gives
        /// KRW; an unparseable prefix gives None. The parse is case-sensitive because the
        /// ignoreCase overload is not used.
        /// </summary>
        public static UPbitMarkets GetMarket(string marketCode)
        {
            var ss = marketCode.Split('-');
            if (ss.Length == 0)
            { return UPbitMarkets.None; }

            if (Enum.TryParse<UPbitMarkets>(ss[0], out var market))
            { return market; }

            return UPbitMarkets.None;
        }

    }

}
