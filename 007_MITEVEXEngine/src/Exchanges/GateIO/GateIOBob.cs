/*
 * Turns GateIO spot market data into the engine's generic models and pushes each change to the
 * subscribers kept by the `Bob` base class. The subscribe methods register handlers on
 * `GateIOMarketDataProvider`, and each handler finds the `SWInstrument` for the incoming currency
 * pair, updates a cached per-symbol object and then notifies. Full order books are kept in sync by
 * comparing exchange update ids. A REST snapshot sets the starting id, contiguous deltas are
 * applied at once, and deltas that are early or out of order wait in a per-symbol queue until they
 * line up or force a throttled snapshot refresh. The class also rebuilds the currency and
 * instrument catalogs from provider metadata, and fetches candle history backwards in windows of
 * at most 999 intervals.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.EngineModels.Public;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.GateIO
{
    /// <summary>
    /// Exchange adapter for GateIO spot. Its own state is the order-book sync bookkeeping below,
    /// keyed by `SymbolSW`; the books, prices and subscriber sets live in the base class.
    /// </summary>
    internal class GateIOBob : Bob
    {
        /// <summary>
        /// The cast throws `InvalidCastException` if the provider passed to the constructor is not
        /// a `GateIOMarketDataProvider`.
        /// </summary>
        private GateIOMarketDataProvider GateIOMarketDataProvider => (GateIOMarketDataProvider)MarketDataProvider;
        /// <summary>
        /// Last exchange update id applied to each symbol's full book. A missing entry means no
        /// snapshot has been processed yet, so `OnSpotFullOrderBookUpdate` only queues incoming
        /// deltas.
        /// </summary>
        SWConcDictionary<string, long> _fullOrderBookLastUpdateIds = new SWConcDictionary<string, long>();
        /// <summary>
        /// Per-symbol FIFO of deltas that arrived before the snapshot or out of sequence. A queue
        /// is created on the first delta for its symbol.
        /// </summary>
        SWConcDictionary<string, ConcurrentQueue<GateIOOrderBookUpdate>> _fullOrderBookFIFOQueues = new SWConcDictionary<string, ConcurrentQueue<GateIOOrderBookUpdate>>();

        public GateIOBob(int id, MarketDataProviderBase marketDataProvider, ExchangeServicePackage exchangeServicePackage) : base(id, marketDataProvider, exchangeServicePackage) { }

        #region Subscriptions


        /// <summary>
        /// The currency-converter, trade-metadata and price subscriptions all use the same spot
        /// ticker stream and differ only in the handler they register.
        /// </summary>
        protected override async Task SubscribeToCurrencyConverterPriceInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            await GateIOMarketDataProvider.SubscribeToSpotTicker(subscribeType, swInstrument.SymbolExchange, OnSpotTickerForCurrencyConversion);
        }
        protected override async Task SubscribeToTradeMetadataInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            await GateIOMarketDataProvider.SubscribeToSpotTicker(subscribeType, swInstrument.SymbolExchange, OnSpotTickerForSWTradeMeta);
        }
        protected override async Task SubscribeToPricesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            await GateIOMarketDataProvider.SubscribeToSpotTicker(subscribeType, swInstrument.SymbolExchange, OnSpotTickerForSWPrice);
        }
        /// <summary>
        /// No provider subscription is made for BBO. The method completes at once so that
        /// base-class callers do not fail.
        /// </summary>
        protected override Task SubscribeToBBOInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            return Task.CompletedTask;
        }
        protected override async Task SubscribeToTradesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            await GateIOMarketDataProvider.SubscribeToSpotTrades(subscribeType, swInstrument.SymbolExchange, OnSpotTrade);
        }
        protected override async Task SubscribeToFullOrderBookInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            // Passes the provider's 100 ms spot order book stream as the subscription delegate, so
            // the helper below stays independent of the stream variant.
            await SubscribeToFullOrderBook(GateIOMarketDataProvider.SubscribeToSpotOrderbook100ms, subscribeType, swInstrument, OnSpotFullOrderBookUpdate);
        }

 

        /// <summary>
        /// On subscribe, the stream is registered before the REST snapshot is fetched. Deltas that
        /// arrive in between are queued, because no last id exists for the symbol yet. On
        /// unsubscribe, the book is removed, so later callbacks for the symbol return early at the
        /// book lookup.
        /// </summary>
        private async Task SubscribeToFullOrderBook(Func<SWSubscribeType, string, Func<GateIOOrderBookUpdate, Task>, Task> mdpSubscriptionMethod, SWSubscribeType subscribeType, SWInstrument swInstrument, Func<GateIOOrderBookUpdate, Task> handlerMethod)
        {


            if (subscribeType == SWSubscribeType.Subscribe)
            {
                //Optimization: only create a new order book if instrument is handled for the first time
                if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out var fullOrderBook))
                {
                    // The book receives `RefreshFullOrderBook` as a callback, which gives it a way
                    // to request a throttled snapshot reload through this class.
                    fullOrderBook = new DoublyLinkedListDictionaryOrderBook(Id, ExchangeName, ExchangeSite, swInstrument.SymbolExchange, swInstrument.ExchangeInstrumentKind, swInstrument.SymbolSW, swInstrument.DefaultQuantityCurrencyType, true, RefreshFullOrderBook, Logger);
                    _fullOrderBooks.TryAdd(swInstrument.SymbolSW, fullOrderBook);
                }

                await mdpSubscriptionMethod(subscribeType, swInstrument.SymbolExchange, handlerMethod);
                // During this two-second pause, stream deltas are already being queued, so the
                // snapshot that follows has buffered deltas against which its id can be compared.
                await Task.Delay(2000);
                var fullOrderBookCompleteSnapshot = await GateIOMarketDataProvider.GetSpotOrderbookSnapshot(swInstrument.SymbolExchange);
                // Processing the snapshot stores its id as the last applied id. Queued deltas are
                // not drained here; they are discarded or applied the next time a delta arrives
                // out of sequence.
                await ProcessFullSpotOrderBookSnapshot(fullOrderBookCompleteSnapshot);
            }
            else
            {
                await mdpSubscriptionMethod(subscribeType, swInstrument.SymbolExchange, handlerMethod);
                _fullOrderBooks.TryRemove(swInstrument.SymbolSW, out _);
            }
        }

        /// <summary>
        /// Resolves the instrument from the snapshot's currency pair and throws if it is unknown.
        /// It returns quietly if the symbol has no subscribed book. Otherwise it bootstraps the
        /// book from the full bid and ask lists, records the snapshot id, and notifies
        /// full-order-book subscribers.
        /// </summary>
        private async Task ProcessFullSpotOrderBookSnapshot(GateIOOrderBookSnapshot obs)
        {
            var ues = new UniqueExchangeSymbol(obs.CurrencyPair, ExchangeInstrumentKind.Spot);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {ExchangeName.ToString()}");

            if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase orderBook))
                return;

            //Create a new snapshot of previous spot order book
            var bids = obs.Bids.Select(e => new OrderBookEntry() { Price = e[0], Size = e[1] }).ToList();
            var offers = obs.Asks.Select(e => new OrderBookEntry() { Price = e[0], Size = e[1] }).ToList();

            // `Current` is a millisecond timestamp and becomes the book's update time.
            var dateTime = TimeUtils.DateTimeFromMilliseconds(obs.Current);

            await orderBook.BootstrapOrderBookFromFullSnapShot(bids, offers, dateTime);

            // Recording the snapshot id sets the sequence baseline. With id 500, a delta whose
            // first id is 501 is applied directly.
            _fullOrderBookLastUpdateIds.AddOrUpdate(swInstrument.SymbolSW, obs.Id, (oldKey, oldValue) => obs.Id);

            await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, swInstrument, orderBook);
        }

        /// <summary>
        /// Stream callback for one spot order book delta. Unknown pairs throw, and symbols without
        /// a book are ignored. The delta is then either applied at once, queued and drained, or
        /// only queued, depending on whether a last id exists and whether the delta follows it
        /// exactly.
        /// </summary>
        public async Task OnSpotFullOrderBookUpdate(GateIOOrderBookUpdate book)
        {
            var ues = new UniqueExchangeSymbol(book.CurrencyPair, ExchangeInstrumentKind.Spot);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {ExchangeName.ToString()}");

            if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase orderBook))
                return;

            //Initialize spot order book update queues
            if (!_fullOrderBookFIFOQueues.TryGetValue(swInstrument.SymbolSW, out ConcurrentQueue<GateIOOrderBookUpdate> queue))
            {
                queue = new ConcurrentQueue<GateIOOrderBookUpdate>();
                _fullOrderBookFIFOQueues.TryAdd(swInstrument.SymbolSW, queue);
            }

            //Retrieve last full orderbook update id for given instrument
            if (_fullOrderBookLastUpdateIds.TryGetValue(swInstrument.SymbolSW, out long fullOrderBookLastUpdateId))
            {
                //If last updated order book id is one less than the first update id of this update
                //THEN process immediately without enqueuing item
                if (book.FirstUpdateOrderbookId == fullOrderBookLastUpdateId + 1)
                {
                    await ProcessFullSpotOrderBookDelta(book, orderBook, swInstrument);
                }
                else
                {
                    //ELSE enqueue!
                    queue.Enqueue(book);

                    // Drains from the current baseline. Stale entries are dropped, overlapping
                    // ones are applied, and a gap triggers a snapshot refresh.
                    await ProcessFullSpotOrderBookDeltasFromQueue(queue, orderBook, fullOrderBookLastUpdateId, swInstrument);
                }
            }
            else
            {
                //If we don't have complete order book yet.. enqueue command
                //once the first REST result is in, we process all queued items
                queue.Enqueue(book);
            }
        }

        /// <summary>
        /// Applies one delta to the book. A size of 0 deletes the price level, and any other size
        /// inserts or replaces it. All deletions run before all insertions, bids before offers.
        /// After applying, it advances the stored last id to the delta's last id and notifies
        /// full-book subscribers.
        /// </summary>
        public async Task ProcessFullSpotOrderBookDelta(GateIOOrderBookUpdate book, OrderBookBase orderBook, SWInstrument swInstrument)
        {
            var bids = book.Bids.Select(e => new OrderBookEntry() { Price = e[0], Size = e[1] }).ToList();
            var offers = book.Asks.Select(e => new OrderBookEntry() { Price = e[0], Size = e[1] }).ToList();
            var dateTime = TimeUtils.DateTimeFromMilliseconds(book.UpdateTimeMs);

            //DELETE => where size = 0
            var bidsForDeletion = bids.Where(b => b.Size == 0).ToList();
            foreach (var bid in bidsForDeletion)
                await orderBook.DeleteBid(bid, dateTime);

            var offersForDeletion = offers.Where(b => b.Size == 0).ToList();
            foreach (var offer in offersForDeletion)
                await orderBook.DeleteOffer(offer, dateTime);

            //ADD/UPDATE => where size > 0
            var bidsToInsertOrUpdate = bids.Where(b => b.Size != 0).ToList();
            foreach (var bid in bidsToInsertOrUpdate)
                await orderBook.InsertOrUpdateBid(bid, dateTime);

            var offersToInsertOrUpdate = offers.Where(b => b.Size != 0).ToList();
            foreach (var offer in offersToInsertOrUpdate)
                await orderBook.InsertOrUpdateOffer(offer, dateTime);

            //Remember the last processed update id
            _fullOrderBookLastUpdateIds.AddOrUpdate(orderBook.SymbolSW, book.LastUpdateOrderbookId, (oldKey, oldValue) => book.LastUpdateOrderbookId);

            await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, swInstrument, orderBook);
        }
        /// <summary>
        /// Walks the queue from its head. Example with last id 100 and queue [90..98, 99..104,
        /// 106..110]: the first entry is dropped as stale and the second contains 101, so it is
        /// applied and the last id becomes 104. The third starts at 106, past 105, so a snapshot
        /// refresh is requested and the loop stops, leaving 106..110 queued.
        /// </summary>
        public async Task ProcessFullSpotOrderBookDeltasFromQueue(ConcurrentQueue<GateIOOrderBookUpdate> fifoQueue, OrderBookBase orderBook, long lastUpdatedId, SWInstrument swInstrument)
        {
            while (fifoQueue.TryPeek(out GateIOOrderBookUpdate nextInQueue))
            {
                //If the current update in the queue is "outdated"
                //THEN Dequeue and keep processing `while` loop
                if(nextInQueue.LastUpdateOrderbookId <= lastUpdatedId)
                {
                    // The dequeued item is discarded, because everything it changes is already
                    // reflected in the book.
                    fifoQueue.TryDequeue(out GateIOOrderBookUpdate dequeued);
                    //DO NOT process...continue
                }

                //IF the current order book is in sync with update
                //THEN Dequeue and then process
                //AND Update last processed order book id and keep processing `while` loop
                else if (nextInQueue.FirstUpdateOrderbookId <= lastUpdatedId + 1 && nextInQueue.LastUpdateOrderbookId >= lastUpdatedId + 1)
                {
                    fifoQueue.TryDequeue(out nextInQueue);
                    await ProcessFullSpotOrderBookDelta(nextInQueue, orderBook, swInstrument);
                    // The local baseline moves forward so that the next queued item is checked
                    // against what was just applied.
                    lastUpdatedId = nextInQueue.LastUpdateOrderbookId;
                }

                //ELSE refresh orderbook from snapshot
                //AND stop processing `while` loop
                else
                {
                    // The refresh is throttled and may do nothing. In either case the gapped delta
                    // stays at the head of the queue for a later drain, where the new snapshot id
                    // decides whether it is stale.
                    await RefreshOrderbookWithSnapshot(orderBook.SymbolExchange);

                    break;
                }
            }
        }

        /// <summary>
        /// Keeps a per-symbol currency-converter price from ticker pushes. Unknown pairs throw.
        /// Volume is copied whenever it is present, but subscribers are notified only when the last
        /// price actually changes; a repeated last price of 10 followed by 10 sends nothing.
        /// </summary>
        public async Task OnSpotTickerForCurrencyConversion(GateIOTicker ticker)
        {
            var ues = new UniqueExchangeSymbol(ticker.CurrencyPair, ExchangeInstrumentKind.Spot);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {MarketDataProvider.Requestor.Key.ExchangeName.ToString()}");

            if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out CurrencyConverterPrice ccp))
            {
                ccp = new CurrencyConverterPrice();
                ccp.SymbolSW = swInstrument.SymbolSW;
                ccp.BaseCurrency = swInstrument.BaseCurrency;
                ccp.QuoteCurrency = swInstrument.QuoteCurrency;
                _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccp);
            }

            if (ticker.BaseVolume.HasValue)
                ccp.BaseCurrency24HrVolume = ticker.BaseVolume.Value;

            if (ticker.Last.HasValue)
            {
                if (ccp.LastPrice != ticker.Last.Value)
                {
                    ccp.LastPrice = ticker.Last.Value;

                    // Notification uses `NotifyChangedWithoutBuffers` with the mutable cached
                    // object itself rather than a DTO.
                    if (_currencyConverterSubscribers.TryGetValue(swInstrument.SymbolSW, out ConcurrentHashSet<Func<CurrencyConverterPrice, Task>> currencyConverterSubscribers))
                    {
                        await NotifyChangedWithoutBuffers(currencyConverterSubscribers, ccp);
                    }
                }
            }
        }

        /// <summary>
        /// Updates and publishes the last price only when the symbol has price subscribers. Without
        /// subscribers, no `SWPrice` is created or updated.
        /// </summary>
        public async Task OnSpotTickerForSWPrice(GateIOTicker ticker)
        {
            var ues = new UniqueExchangeSymbol(ticker.CurrencyPair, ExchangeInstrumentKind.Spot);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {MarketDataProvider.Requestor.Key.ExchangeName.ToString()}");


            //Notify SWPrice Subscriber
            if (_swPriceSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWPriceDTO, Task>, SWBuffer<SWPriceDTO>> swPricesubscribers))
            {
                if (!_swPrices.TryGetValue(swInstrument.SymbolSW, out SWPrice swPrice))
                {
                    swPrice = new SWPrice(ExchangeName, ExchangeSite, Id);
                    swPrice.SymbolSW = swInstrument.SymbolSW;
                    _swPrices.TryAdd(swPrice.SymbolSW, swPrice);
                }
                if (ticker.Last.HasValue)
                    swPrice.LastPrice = ticker.Last.Value;

                // Subscribers are notified only when `swPrice` reports `IsDirty`. The flag is
                // cleared after notifying, so it must be reset here rather than inside
                // `NotifyChanged`.
                if (swPrice.IsDirty)
                {
                    await NotifyChanged<SWPriceDTO, SWPrice>(swPricesubscribers, swPrice);
                    swPrice.IsDirty = false;
                }
            }
        }
        /// <summary>
        /// Keeps 24-hour statistics per symbol. The cached metadatum is updated on every ticker
        /// even without subscribers, and with subscribers its DTO is sent on every ticker through
        /// the base-class path that adds currency conversions.
        /// </summary>
        public async Task OnSpotTickerForSWTradeMeta(GateIOTicker ticker)
        {
            var ues = new UniqueExchangeSymbol(ticker.CurrencyPair, ExchangeInstrumentKind.Spot);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {MarketDataProvider.Requestor.Key.ExchangeName.ToString()}");


            //Can not use `notifyChanged` because not all exchanges have the same SWTradeMetadata DTO
            if (!_swTradeMetadata.TryGetValue(swInstrument.SymbolSW, out SWTradeMetadatum swTradeMetadatum))
            {
                swTradeMetadatum = new SWTradeMetadatum(ExchangeName, ExchangeSite, Id);
                swTradeMetadatum.SymbolSW = swInstrument.SymbolSW;
                swTradeMetadatum.SymbolExchange = swInstrument.SymbolExchange;
                _swTradeMetadata.TryAdd(swTradeMetadatum.SymbolSW, swTradeMetadatum);
            }

            if (ticker.High24h.HasValue)
                swTradeMetadatum.High24Hr = ticker.High24h.Value;
            if (ticker.Low24h.HasValue)
                swTradeMetadatum.Low24Hr = ticker.Low24h.Value;
            if (ticker.ChangePercentage.HasValue)
                swTradeMetadatum.Change24Hr = ticker.ChangePercentage.Value / 100;
            if (ticker.BaseVolume.HasValue)
                swTradeMetadatum.Volume24HrInDefaultCurrency = ticker.BaseVolume.Value;


            if (_swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWTradeMetadatumDTO, Task>, SWBuffer<SWTradeMetadatumDTO>> swTradeMetadataDatumsubscribers))
            {
                await NotifyChangedForTradeMetadatumWithCurrencyConversions(swTradeMetadataDatumsubscribers, swTradeMetadatum.GetDTO());
            }
        }

        /// <summary>
        /// Converts one public trade into an `SWTrade`, caches it as the symbol's latest trade, and
        /// notifies trade subscribers. Unlike the ticker handlers, an unknown pair only logs a
        /// warning once and returns instead of throwing.
        /// </summary>
        public async Task OnSpotTrade(GateIOTrade trade)
        {
            var ues = new UniqueExchangeSymbol(trade.CurrencyPair, ExchangeInstrumentKind.Spot);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {ExchangeName.ToString()}");
                return;
            }

            var swTrade = new SWTrade();

            swTrade.BobId = Id;
            swTrade.ExchangeName = ExchangeName;

            swTrade.SymbolSW = swInstrument.SymbolSW;
            swTrade.SymbolExchange = trade.CurrencyPair;

            swTrade.DateTimeUTC = TimeUtils.DateTimeFromMilliseconds(trade.CreateTime);
            // Only a side equal to "buy", ignoring case, counts as Buy; every other value is
            // mapped to Sell.
            swTrade.BuySell = trade.Side.ToLower() == "buy" ? BuySell.Buy : BuySell.Sell;
            swTrade.TradeID = trade.Id.ToString();

            // Missing price or amount leaves the property at its default value instead of failing.
            if (trade.Price.HasValue)
                swTrade.Price = trade.Price.Value;
            if (trade.Amount.HasValue)
                swTrade.Volume = trade.Amount.Value;

            //Remember the latest trade in case some subscribers join later and need the latest value
            _swTrades.AddOrUpdate(swTrade.SymbolSW, swTrade, (key, oldValue) => swTrade);

            //Notify new subscribers of the new trade
            if (_swTradeSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWTradeDTO, Task>, SWBuffer<SWTradeDTO>> swTradesubscribers))
            {
                await NotifyChanged(swTradesubscribers, swTrade.GetDTO());
            }
        }
        #endregion
        /// <summary>
        /// Rebuilds the currency list from provider metadata and then replaces the base-class set
        /// through `UpdateSWCurrenciesToOnlyAndNotify`.
        /// </summary>
        protected override async Task UpdateSWCurrencies()
        {
            SWConcDictionary<string, SWCurrency> swCurrencies = new SWConcDictionary<string, SWCurrency>();

            foreach (var currency in GateIOMarketDataProvider.Currencies.Values)
            {
                string strippedSymbol = "";
                // A currency containing '_' has the "_" + `Chain` suffix removed: "ABC_XYZ" with
                // chain "XYZ" becomes "ABC". If the suffix does not match the chain, the name is
                // kept unchanged.
                if (currency.Currency.Contains('_'))
                    strippedSymbol = currency.Currency.Replace("_" + currency.Chain, "");
                else strippedSymbol = currency.Currency;



                var swCurrency = new SWCurrency();
                swCurrency.BobId = Id;
                swCurrency.CurrencyExchange = strippedSymbol;
                swCurrency.CurrencySW = swCurrency.CurrencyExchange.ToUpper();
                // Keys are upper-cased, so two entries that strip to the same symbol collide and
                // only the first one is kept.
                swCurrencies.TryAdd(swCurrency.CurrencySW, swCurrency);
            }

            await UpdateSWCurrenciesToOnlyAndNotify(swCurrencies);
        }

        /// <summary>
        /// Builds a spot `SWInstrument` for each provider currency pair and then replaces the
        /// base-class instrument set through `UpdateSWInstrumentsToOnlyAndNotify`.
        /// </summary>
        protected override async Task UpdateSWInstruments()
        {
            SWConcDictionary<string, SWInstrument> newInstruments = new SWConcDictionary<string, SWInstrument>();
            foreach (var kvp in GateIOMarketDataProvider.CurrencyPairs)
            {
                var gateIOCurrencyPair = kvp.Value;

                var swInstrument = new SWInstrument();
                swInstrument.BobId = Id;
                swInstrument.ExchangeName = ExchangeName;
                swInstrument.ExchangeSite = ExchangeSite;
                swInstrument.SymbolExchange = gateIOCurrencyPair.Id;
                swInstrument.SymbolTradingView = gateIOCurrencyPair.Id;
                swInstrument.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
                swInstrument.InstrumentKind = InstrumentKind.Spot;
                swInstrument.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;

                swInstrument.BaseCurrency = gateIOCurrencyPair.Base.ToUpper();
                swInstrument.QuoteCurrency = gateIOCurrencyPair.Quote.ToUpper();
                // Only pairs whose `TradeStatus` is `Tradable` are marked tradeable. This flag
                // later decides whether `TryParseCurrencyConverterPrice` produces a price.
                swInstrument.SWInstrumentTradeable = gateIOCurrencyPair.TradeStatus == TradeStatusEnum.Tradable;

                //Creating the canonical symbolSW needs the `Bob.ExchangeName` property to be set
                SetSymbolSW(swInstrument);

                swInstrument.ExchangeTradingView = "GATEIO";
                // This overwrites the value set from the pair id above with the plain
                // concatenation of the upper-cased base and quote currencies.
                swInstrument.SymbolTradingView = swInstrument.BaseCurrency + swInstrument.QuoteCurrency;

                swInstrument.MinQuantity = gateIOCurrencyPair.MinBaseAmount;
                swInstrument.MinValue = gateIOCurrencyPair.MinQuoteAmount;
                swInstrument.MaxValueLimit = gateIOCurrencyPair.MaxQuoteAmount;
                swInstrument.MaxValueMarket = gateIOCurrencyPair.MaxQuoteAmount;
                swInstrument.MinValueCurrency = swInstrument.QuoteCurrency;

                swInstrument.MarketOrdersSupported = true;
                // Converts decimal-place precision into a step size: `AmountPrecision` 4 gives
                // 10^-4 = 0.0001. The value is computed as a double and then cast to decimal.
                swInstrument.QuantityStepSize = (decimal)Math.Pow(10, -gateIOCurrencyPair.AmountPrecision);
                swInstrument.PriceStepSize = (decimal)Math.Pow(10, -gateIOCurrencyPair.Precision);

                swInstrument.SupportedTimeInForce = new List<TimeInForce>() { TimeInForce.GTC, TimeInForce.FOK, TimeInForce.IOC };


                // If two pairs produce the same `SymbolSW`, the first is kept and a warning is
                // logged once.
                if (!newInstruments.TryAdd(swInstrument.SymbolSW, swInstrument))
                    await Logger.LogWarningMessageOnce($"There is a duplicate symbolSW {swInstrument.SymbolSW} in GateIOBob. You might want to look at how to ensure uniqueness for symbolSW.");
            }

            await UpdateSWInstrumentsToOnlyAndNotify(newInstruments);
        }

        /// <summary>
        /// A single timestamp shared by all symbols. A refresh for one instrument blocks refreshes
        /// for every instrument for 5 seconds: after symbol A refreshes at time t, a request for
        /// symbol B at t+3 s is skipped.
        /// </summary>
        DateTime _lastSnapshotRequested = DateTime.MinValue;
        private async Task RefreshOrderbookWithSnapshot(string symbolExchange)
        {
            //To avoid lots of unnecessary repeated calls we limit the snapshot request to once per 5 seconds
            if (SWDateTime.UTCNow >= _lastSnapshotRequested.AddSeconds(5))
            {
                // The timestamp is set before the awaited REST call, so concurrent callers
                // arriving during the fetch are throttled too.
                _lastSnapshotRequested = SWDateTime.UTCNow;
                var fullOrderBookCompleteSnapshot = await GateIOMarketDataProvider.GetSpotOrderbookSnapshot(symbolExchange);
                await ProcessFullSpotOrderBookSnapshot(fullOrderBookCompleteSnapshot);
            }
        }


        /// <summary>
        /// Fetches every spot ticker in one REST call and returns DTOs for the tickers that map to
        /// a known instrument that is tradeable or marked as a derivative underlying. Parsing also
        /// updates the shared cache without notifying anyone.
        /// </summary>
        public override async Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping()
        {
            var allTickerInfo = await GateIOMarketDataProvider.GetAllSpotTickersInfo();
            List<CurrencyConverterPriceDTO> prices = new List<CurrencyConverterPriceDTO>();
            foreach (var tickerInfo in allTickerInfo)
            {
                var (generatedCCP, wasItDirty) = await TryParseCurrencyConverterPrice(tickerInfo, false);
                if (generatedCCP != null)
                {
                    prices.Add(generatedCCP.GetDTO());
                }
            }

            return prices;
        }

        /// <summary>
        /// Returns null, after a one-time warning, when the symbol is unknown. It also returns null
        /// when parsing yields no price.
        /// </summary>
        public override async Task<CurrencyConverterPriceDTO> GetCurrencyConverterPrice(string symbolSW)
        {
            if (!TryGetSWInstrument(symbolSW, out var swi))
            {
                await Logger.LogWarningMessageOnce($"Could not get currency converter price for symbolSW {symbolSW}");
                return null;
            }

            var tickerInfo = await GateIOMarketDataProvider.GetSingleSpotTickerInfo(swi.SymbolExchange);
            var ccp = await TryParseCurrencyConverterPrice(tickerInfo, false);
            return ccp.Item1?.GetDTO();
        }

        /// <summary>
        /// Resolves the ticker's instrument and returns (null, false) if the instrument is unknown,
        /// or if it is neither tradeable nor a derivative underlying. Otherwise it creates or
        /// reuses the cached price, overwrites the last price and volume, and reports `IsDirty`
        /// without clearing it.
        /// </summary>
        private async Task<(CurrencyConverterPrice, bool)> TryParseCurrencyConverterPrice(GateIO_Ticker_Info ticker, bool IsDerivativeUnderlying)
        {
            CurrencyConverterPrice ccp = null;
            bool priceWasDifferent = false;
            var ues = new UniqueExchangeSymbol(ticker.CurrencyPair, ExchangeInstrumentKind.Spot);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
            {
                await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {ExchangeName.ToString()}. CurrencyConverterPrices might not be available for this instrument.");
                return (ccp, priceWasDifferent);
            }

            if (!swInstrument.SWInstrumentTradeable && !swInstrument.DerivativeUnderlyingForCurrencyConversion)
            {
                return (ccp, priceWasDifferent);
            }

            if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out ccp))
            {
                ccp = new CurrencyConverterPrice();
                ccp.BobId = Id;
                ccp.BaseCurrency = swInstrument.BaseCurrency;
                ccp.QuoteCurrency = swInstrument.QuoteCurrency;
                ccp.SymbolSW = swInstrument.SymbolSW;
                _currencyConverterPrices.TryAdd(ccp.SymbolSW, ccp);
            }

            ccp.LastPrice = ticker.Last;
            ccp.BaseCurrency24HrVolume = ticker.BaseVolume;

            return (ccp, ccp.IsDirty);
        }
        /// <summary>
        /// Only spot instruments are supported. An unknown symbol throws `Exception`, and any other
        /// instrument kind throws `NotImplementedException`.
        /// </summary>
        public override async Task<List<MarketCandleDTO>> GetMarketCandleHistory(string symbolSW, Interval interval, DateTime startDateTime, DateTime endDateTime)
        {
            if (!TryGetSWInstrumentInternal(symbolSW, out SWInstrument swInstrument))
                throw new Exception($"Could not retrieve SWInstrument from symbolSW {symbolSW} on Exchange {ExchangeName.ToString()}");

            if (swInstrument.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot)
                return await GetSpotMarketCandleHistory(swInstrument, interval, startDateTime, endDateTime);


            throw new NotImplementedException($"{GetType().Name} can not query historical candles for ExchangeInstrumentKind {swInstrument.ExchangeInstrumentKind.ToString()} yet. Please log a feature request.");
        }

        private async Task<List<MarketCandleDTO>> GetSpotMarketCandleHistory(SWInstrument swInstrument, Interval interval, DateTime startDateTime, DateTime endDateTime)
        {
            // Uses the first mapping for the requested interval that is flagged as supported. If
            // none exists, the interval is rejected with `NotImplementedException`.
            var candlestickMap = GateIOMarketDataProvider.Candlesticks_Mapping.Values.Where(x => x.SWInterval == interval && x.Supported).FirstOrDefault();
            if (candlestickMap == null)
                throw new NotImplementedException($"{ExchangeName.ToString()} Spot does not suport the interval {interval.ToString()}");

            return await GetMarketCandles(swInstrument, candlestickMap, startDateTime, endDateTime);
        }
        /// <summary>
        /// Note that the timespan between startTime and endTime should not be larger than (interval * 1000)
        /// Therefore we will run this retrieval in a while loop using the endDateTime as the latest date and then minus(interval * 1000) until we hit the startDateTime
        /// also note that GateIO can only give us 1000 candles at a time
        /// </summary>
        /// <param name="swInstrument"></param>
        /// <param name="candleMap"></param>
        /// <param name="startDateTime"></param>
        /// <param name="endDateTime"></param>
        /// <returns></returns>
        public async Task<List<MarketCandleDTO>> GetMarketCandles(SWInstrument swInstrument, GateIO_Candlesticks_Map candleMap, DateTime startDateTime, DateTime endDateTime)
        {
            // Requires a `TimeSpan` for the interval; its whole seconds set the window size for
            // the paging loop below.
            if (!MITEVEX.Utilities.ExchangeUtils.IntervalLookups.TryGetValue(candleMap.SWInterval, out var lookupInterval))
                throw new Exception($"Unable to lookup Interval {candleMap.SWInterval.ToString()}");

            var numberOfSeconds = Convert.ToInt64(lookupInterval.TotalSeconds);
            long fromSeconds = TimeUtils.SecondsFromDateTimeUTC(startDateTime);
            long toSeconds = TimeUtils.SecondsFromDateTimeUTC(endDateTime);
            List<List<string>> exchangeCandles = new List<List<string>>();

            bool keepquerying = false;
            do
            {
                // Clamps each request to 999 intervals. With 60 s candles, start 0 and end 100000:
                // 100000 - 0 = 100000 exceeds 59940, so the first query covers 40060..100000. Then
                // `toSeconds` becomes 40000 and the second query covers 0..40000. Then `toSeconds`
                // becomes -60 and the loop ends.
                if (toSeconds - fromSeconds > 999 * numberOfSeconds)
                    fromSeconds = toSeconds - (999 * numberOfSeconds);


                var candles = await GateIOMarketDataProvider.GetCandleSticks(swInstrument.SymbolExchange, candleMap.GateIOInterval, fromSeconds, toSeconds);
                // An empty page ends paging immediately, even if earlier parts of the requested
                // range were never queried.
                if (candles.Count > 0)
                {
                    exchangeCandles.AddRange(candles);
                    keepquerying = true;
                }
                else
                {
                    keepquerying = false;
                }

                //set new endDateTime
                toSeconds = fromSeconds - numberOfSeconds;
                // `fromSeconds` is reset to the original start each time, so the clamp above
                // recomputes the next window relative to the new end.
                fromSeconds = TimeUtils.SecondsFromDateTimeUTC(startDateTime);

                //check the while loop to see when we reach the beginning of the time frame requested
                if (toSeconds <= fromSeconds)
                    keepquerying = false;
            } while (keepquerying);

            //Create a result-set
            var marketCandles = new List<MarketCandleDTO>();
            // Pages are appended newest window first, so the result is not guaranteed to be sorted
            // by time.
            foreach (var candle in exchangeCandles)
            {
                var swCandle = new MarketCandle();
                swCandle.ExchangeName = ExchangeName;
                swCandle.BobId = Id;
                swCandle.ExchangeSite = ExchangeSite;
                swCandle.SymbolExchange = swInstrument.SymbolExchange;
                swCandle.SymbolSW = swInstrument.SymbolSW;
                swCandle.Interval = candleMap.SWInterval;
                // Each raw candle is a list of strings: index 0 is the start time in seconds, 5
                // open, 3 high, 4 low, 2 close and 6 volume. Numbers are parsed with the invariant
                // culture so that the decimal point does not depend on the locale.
                swCandle.StartDateTimeUTC = TimeUtils.DateTimeFromSeconds(long.Parse(candle[0]));
                swCandle.Open = decimal.Parse(candle[5], CultureInfo.InvariantCulture);
                swCandle.High = decimal.Parse(candle[3], CultureInfo.InvariantCulture);
                swCandle.Low = decimal.Parse(candle[4], CultureInfo.InvariantCulture);
                swCandle.Close = decimal.Parse(candle[2], CultureInfo.InvariantCulture);
                swCandle.Volume = decimal.Parse(candle[6], CultureInfo.InvariantCulture);
                // Every returned candle is marked final.
                swCandle.Final = true;

                marketCandles.Add(swCandle.GetDTO());
            }

            return marketCandles;
        }


        /// <summary>
        /// No REST request is made here. After a one-time warning, the cached BBO is re-sent to its
        /// subscribers, and only when both a cached BBO and subscribers exist for the symbol.
        /// </summary>
        protected override async Task ForceBBOUpdateViaRest_Internal(SWInstrument swInstrument)
        {
            await Logger.LogWarningMessageOnce($"TODO: Come implement ForceBBOUpdateViaRest_Internal in GateIOBob");

            //Refresh BBO manually
            if (_bbos.TryGetValue(swInstrument.SymbolSW, out BBO bbo) && _bboSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<BBODTO, Task>, SWBuffer<BBODTO>> bboSubscribers))
            {
                await NotifyChanged(bboSubscribers, bbo.GetDTO());
            }
        }

        /// <summary>
        /// Callback handed to each `DoublyLinkedListDictionaryOrderBook`. It routes the book's
        /// refresh request into the shared 5-second throttle, using the exchange symbol from the
        /// `UniqueExchangeSymbol`.
        /// </summary>
        private async Task RefreshFullOrderBook(UniqueExchangeSymbol ues)
        {
            await RefreshOrderbookWithSnapshot(ues.SymbolExchange);
        }
    }
}
