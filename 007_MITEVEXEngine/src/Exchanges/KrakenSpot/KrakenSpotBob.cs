/*
 * Turns Kraken spot market data into the engine's shared models. Currency and instrument catalogs
 * are built from the provider's metadata, and each subscription is routed to a provider feed with
 * a handler callback. Ticker, spread, trade and order-book messages then update cached prices,
 * BBOs, trade metadata, trades, currency-converter prices and order books, which are pushed to
 * subscribers. Handlers find instruments by exchange pair plus Spot or Margin kind, so currencies
 * must be loaded before instruments, and instruments before any message can be resolved. Full
 * order books are created on subscribe, bootstrapped from snapshots and patched by updates. On
 * every 1000th message per symbol a book is checked against a CRC32 checksum, and a failed check
 * triggers a refresh through the provider.
 */
using System.Text;
using Force.Crc32;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.EngineModels.Public;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using BBO = MITEVEX.Engine.Models.Public.BBO;
using SWInstrument = MITEVEX.Engine.Models.Public.SWInstrument;

namespace MITEVEX.Engine.Exchanges.KrakenSpot
{
    /// <summary>
    /// Adds the Kraken spot feed handlers on top of Bob; the caches and subscriber maps used below
    /// (_swPrices, _bbos, _fullOrderBooks and others) are inherited, not declared here.
    /// </summary>
    public class KrakenSpotBob : Bob
    {
        /// <summary>
        /// Casts the base provider on every access, so the constructor must be given a
        /// KrakenSpotMarketDataProvider or each use throws InvalidCastException.
        /// </summary>
        private KrakenSpotMarketDataProvider KrakenSpotMarketDataProvider => (KrakenSpotMarketDataProvider)MarketDataProvider;
        protected SWConcDictionary<string, long> _orderBookMessageCounter25 = new SWConcDictionary<string, long>();
        /// <summary>
        /// Per-SymbolSW count of full order-book messages that produced a snapshot;
        /// HandleFullOrderBookMessage passes it in to decide when the checksum is verified.
        /// </summary>
        protected SWConcDictionary<string, long> _orderBookMessageCounter1000 = new SWConcDictionary<string, long>();

        /// <summary>
        /// Single-slot semaphore that lets only one GetCurrencyConverterPrice call run at a time;
        /// together with that method's 500 ms delay, REST ticker requests from it are spaced out
        /// rather than fired in parallel.
        /// </summary>
        private SemaphoreSlim _ccSemaphore = new SemaphoreSlim(1, 1);

        public KrakenSpotBob(int id, MarketDataProviderBase marketDataProvider, ExchangeServicePackage exchangeServicePackage) : base(id, marketDataProvider, exchangeServicePackage)
        {
        }

        /// <summary>
        /// Builds a fresh currency map keyed by the engine code, keeping the exchange's asset name
        /// in CurrencyExchange. The alternate name XBT is renamed to BTC, for example alternate
        /// name XBT becomes CurrencySW BTC. If two assets yield the same engine code, TryAdd keeps
        /// the first and drops the later one without a log.
        /// </summary>
        protected override async Task UpdateSWCurrencies()
        {
            SWConcDictionary<string, SWCurrency> newSwCurrencies = new SWConcDictionary<string, SWCurrency>();
            foreach (var ksCurrency in KrakenSpotMarketDataProvider.ExchangeCurrencies.Values)
            {
                SWCurrency swCurrency = new SWCurrency();
                swCurrency.BobId = Id;
                swCurrency.CurrencyExchange = ksCurrency.AssetName;
                swCurrency.CurrencySW = ksCurrency.AlternateName == "XBT" ? "BTC" : ksCurrency.AlternateName;
                newSwCurrencies.TryAdd(swCurrency.CurrencySW, swCurrency);
            }

            // The map goes to the base class only after the loop has finished, so it receives one
            // complete set rather than piecemeal additions.
            await UpdateSWCurrenciesToOnlyAndNotify(newSwCurrencies);
        }

        /// <summary>
        /// Each tradeable asset yields a Spot instrument, plus a Margin instrument when it has any
        /// leverage entries. Both carry the same SymbolExchange (the websocket pair name), which is
        /// why every handler builds its lookup key from the pair together with an
        /// ExchangeInstrumentKind. A duplicate SymbolSW is logged and the first instrument kept.
        /// </summary>
        protected override async Task UpdateSWInstruments()
        {
            SWConcDictionary<string, MITEVEX.Engine.Models.Public.SWInstrument> newSWInstruments = new SWConcDictionary<string, MITEVEX.Engine.Models.Public.SWInstrument>();
            foreach (var ksi in KrakenSpotMarketDataProvider.ExchangeInstruments.Values)
            {
                try
                {
                    // Throws when the base or quote currency is missing from the currency map, so
                    // UpdateSWCurrencies must have run first. The catch below then skips this
                    // asset only, including its margin instrument, because that is built after
                    // this call.
                    MITEVEX.Engine.Models.Public.SWInstrument spotSWInstrument = SetupKrakenSpotInstrumentInformation(ksi);
                    if (!newSWInstruments.TryAdd(spotSWInstrument.SymbolSW, spotSWInstrument))
                        await Logger.Warn($"There is a duplicate symbolSW {spotSWInstrument.SymbolSW} in Bob on {ExchangeName.ToString()}. You might want to look at how to ensure uniqueness for symbolSW.");

                    // Either side is enough, e.g. LeverageBuy empty and LeverageSell holding two
                    // entries still creates the margin instrument.
                    if (ksi.LeverageBuy.Length > 0 || ksi.LeverageSell.Length > 0)
                    {
                        var marginSWInstrument = SetupKrakenMarginInstrumentInformation(ksi);
                        if (!newSWInstruments.TryAdd(marginSWInstrument.SymbolSW, marginSWInstrument))
                            await Logger.Warn($"There is a duplicate symbolSW {marginSWInstrument.SymbolSW} in Bob on {ExchangeName.ToString()}. You might want to look at how to ensure uniqueness for symbolSW.");
                    }
                }
                catch (Exception e)
                {
                    // The raw exception text goes to the debug log, while the warning names the
                    // asset so the lost instrument can be traced.
                    await Logger.LogDebugMessageOnce(e.Message);
                    string logMsg = $"Could not create SWInstrument for {ksi.AssetName} on {ExchangeName}. Any data associated with this instrument will be unavailable.";
                    await Logger.LogWarningMessageOnce(logMsg);
                }
            }

            await UpdateSWInstrumentsToOnlyAndNotify(newSWInstruments);
        }

        protected override async Task SubscribeToPricesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            // Prices and trade metadata both use the ticker feed, told apart only by the handler
            // passed in here and in SubscribeToTradeMetadataInternal.
            await KrakenSpotMarketDataProvider.SubscribeToTickerFeed(subscribeType, swInstrument.SymbolExchange, HandleTickerMessageForSWPrices);
        }

        protected override async Task SubscribeToTradesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            await KrakenSpotMarketDataProvider.SubscribeToTradeFeed(subscribeType, swInstrument.SymbolExchange, HandleTradesMessage);
        }

        protected override async Task SubscribeToBBOInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            // BBOs come from the spread feed, whose best bid and ask map directly onto a BBO in
            // HandleSpreadMessage.
            await KrakenSpotMarketDataProvider.SubscribeToSpreadFeed(subscribeType, swInstrument.SymbolExchange, HandleSpreadMessage);
        }

        protected override async Task SubscribeToTradeMetadataInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            await KrakenSpotMarketDataProvider.SubscribeToTickerFeed(subscribeType, swInstrument.SymbolExchange, HandleTickerMessageForSWTradeMeta);
        }

        /// <summary>
        /// On subscribe the book is created before the feed subscription, so the first snapshot
        /// finds it; HandleGeneralOrderBookMessage silently drops messages for symbols with no
        /// book. On unsubscribe the feed is stopped first and the book removed afterwards.
        /// </summary>
        protected override async Task SubscribeToFullOrderBookInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                OrderBookBase orderBook;
                // A repeated subscribe reuses the existing book instead of replacing it, so its
                // state survives.
                if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out orderBook))
                {
                    // Depth comes from the provider, and RefreshFullOrderBook is handed in as the
                    // callback the book uses when it needs a fresh snapshot, e.g. after
                    // SetStateInvalidAndRefreshOrderBook.
                    orderBook = new FixedSizedDoublyLinkedListDictionaryOrderBook(Id, ExchangeName, ExchangeSite, swInstrument.SymbolExchange,
                        swInstrument.ExchangeInstrumentKind, swInstrument.SymbolSW, KrakenSpotMarketDataProvider.FullOrderBookDepth, swInstrument.DefaultQuantityCurrencyType,
                        false,
                        RefreshFullOrderBook, Logger, true);
                    _fullOrderBooks.TryAdd(swInstrument.SymbolSW, orderBook);
                }

                await KrakenSpotMarketDataProvider.SubscribeToOrderbook1000(subscribeType, swInstrument.SymbolExchange, HandleFullOrderBookMessage);
            }
            else
            {
                await KrakenSpotMarketDataProvider.SubscribeToOrderbook1000(subscribeType, swInstrument.SymbolExchange, HandleFullOrderBookMessage);
                _fullOrderBooks.TryRemove(swInstrument.SymbolSW, out _);
            }
        }

        protected override async Task SubscribeToCurrencyConverterPriceInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            await KrakenSpotMarketDataProvider.SubscribeToTickerFeedForCurrencyConverter(subscribeType, swInstrument.SymbolExchange, HandleTickerForCurrencyConverterPrices);
        }

        /// <summary>
        /// One ticker message updates two prices for the same pair. The margin price is optional,
        /// since only pairs with leverage have a margin instrument. The spot instrument is
        /// required, and the exception for a missing one is thrown only after the margin price has
        /// already been handled.
        /// </summary>
        public async Task HandleTickerMessageForSWPrices(KrakenSpotTickerMessageSocket kti)
        {
            MITEVEX.Models.EngineModels.UniqueExchangeSymbol usymbol =
                new MITEVEX.Models.EngineModels.UniqueExchangeSymbol(kti.Pair, ExchangeInstrumentKind.Margin);
            MITEVEX.Engine.Models.Public.SWInstrument marginInstrument;
            if (GetSWInstrumentFromUniqueExchangeSymbolInternal(usymbol, out marginInstrument))
            {
                SWPrice swMarginPrice;
                if (!_swPrices.TryGetValue(marginInstrument.SymbolSW, out swMarginPrice))
                {
                    swMarginPrice = new SWPrice(ExchangeName, ExchangeSite, Id);
                    swMarginPrice.SymbolSW = marginInstrument.SymbolSW;
                    _swPrices.TryAdd(marginInstrument.SymbolSW, swMarginPrice);
                }

                // A zero close price is ignored, so an empty close field cannot overwrite the last
                // known price with zero.
                if (kti.Close.Price != decimal.Zero)
                {
                    swMarginPrice.LastPrice = kti.Close.Price;
                    swMarginPrice.MarkPrice = kti.Close.Price;
                }

                // Notification needs both subscribers and IsDirty, and the flag is cleared only
                // after a notification, so a price that changes while nobody subscribes stays
                // dirty until the next subscribed tick.
                if (_swPriceSubscribers.TryGetValue(marginInstrument.SymbolSW, out var subscribers) && swMarginPrice.IsDirty)
                {
                    await NotifyChanged(subscribers, swMarginPrice);
                    swMarginPrice.IsDirty = false;
                }
            }

            MITEVEX.Models.EngineModels.UniqueExchangeSymbol spotUsymbol =
                new MITEVEX.Models.EngineModels.UniqueExchangeSymbol(kti.Pair, ExchangeInstrumentKind.Spot);
            SWInstrument spotInstrument;
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(spotUsymbol, out spotInstrument))
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {spotUsymbol} on Exchange {ExchangeName.ToString()}");

            SWPrice swSpotPrice;
            if (!_swPrices.TryGetValue(spotInstrument.SymbolSW, out swSpotPrice))
            {
                swSpotPrice = new SWPrice(ExchangeName, ExchangeSite, Id);
                swSpotPrice.SymbolSW = spotInstrument.SymbolSW;
                _swPrices.TryAdd(spotInstrument.SymbolSW, swSpotPrice);
            }

            if (kti.Close.Price != decimal.Zero)
            {
                swSpotPrice.LastPrice = kti.Close.Price;
                swSpotPrice.MarkPrice = kti.Close.Price;
            }

            if (_swPriceSubscribers.TryGetValue(spotInstrument.SymbolSW, out var spotSubscribers) && swSpotPrice.IsDirty)
            {
                await NotifyChanged(spotSubscribers, swSpotPrice);
                swSpotPrice.IsDirty = false;
            }
        }

        /// <summary>
        /// Each metadata field is updated only when its part of the ticker is present, so a partial
        /// message keeps earlier values. Subscribers are notified on every message, with no dirty
        /// check, and receive a DTO rather than the cached object.
        /// </summary>
        public async Task HandleTickerMessageForSWTradeMeta(KrakenSpotTickerMessageSocket kti)
        {
            MITEVEX.Models.EngineModels.UniqueExchangeSymbol usymbol =
                new MITEVEX.Models.EngineModels.UniqueExchangeSymbol(kti.Pair, ExchangeInstrumentKind.Spot);
            MITEVEX.Engine.Models.Public.SWInstrument swInstrument;
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(usymbol, out swInstrument))
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {usymbol} on Exchange {MarketDataProvider.Requestor.Key.ExchangeName.ToString()}");

            SWTradeMetadatum swTradeMetadata;
            if (!_swTradeMetadata.TryGetValue(swInstrument.SymbolSW, out swTradeMetadata))
            {
                swTradeMetadata = new SWTradeMetadatum(ExchangeName, ExchangeSite, Id);
                swTradeMetadata.SymbolSW = swInstrument.SymbolSW;
                swTradeMetadata.SymbolExchange = swInstrument.SymbolExchange;
                _swTradeMetadata.TryAdd(swInstrument.SymbolSW, swTradeMetadata);
            }

            if (kti.Volume != null)
            {
                swTradeMetadata.Volume24HrInDefaultCurrency = kti.Volume.Last24Hours;
            }

            if (kti.Close != null)
            {
                // Change24Hr is a fraction, e.g. close 105 and 24h open 100 gives 105/100 - 1 =
                // 0.05; a null or zero open skips it and avoids division by zero.
                if (kti.OpenPrice?.Last24Hours > 0)
                {
                    swTradeMetadata.Change24Hr = kti.Close.Price / kti.OpenPrice.Last24Hours - 1;
                }
            }

            if (kti.HighPrice != null)
            {
                swTradeMetadata.High24Hr = kti.HighPrice.Last24Hours;
            }

            if (kti.LowPrice != null)
            {
                swTradeMetadata.Low24Hr = kti.LowPrice.Last24Hours;
            }

            if (_swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW, out var subscribers))
                await NotifyChangedForTradeMetadatumWithCurrencyConversions(subscribers, swTradeMetadata.GetDTO());
        }

        /// <summary>
        /// Copies the spread's best bid and ask into the cached BBO for the spot instrument; sizes
        /// are flagged as base-currency amounts.
        /// </summary>
        public async Task HandleSpreadMessage(KrakenSpotSpreadMessageSocket ksp)
        {
            MITEVEX.Models.EngineModels.UniqueExchangeSymbol usymbol =
                new MITEVEX.Models.EngineModels.UniqueExchangeSymbol(ksp.Pair, ExchangeInstrumentKind.Spot);
            MITEVEX.Engine.Models.Public.SWInstrument swInstrument;
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(usymbol, out swInstrument))
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {usymbol} on Exchange {MarketDataProvider.Requestor.Key.ExchangeName.ToString()}");

            MITEVEX.Engine.Models.Public.BBO bbo;
            if (!_bbos.TryGetValue(swInstrument.SymbolSW, out bbo))
            {
                bbo = new MITEVEX.Engine.Models.Public.BBO(ExchangeName, ExchangeSite, Id);
                bbo.SymbolExchange = swInstrument.SymbolExchange;
                bbo.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                bbo.SymbolSW = swInstrument.SymbolSW;
                bbo.SizeCurrencyType = CurrencyType.BaseCurrency;
                _bbos.TryAdd(bbo.SymbolSW, bbo);
            }

            // The timestamp is the local receive time, not a time taken from the spread message.
            bbo.DateTimeUTC = SWDateTime.UTCNow;
            bbo.Bid = ksp.Bid;
            bbo.BidSize = ksp.BidVolume;
            bbo.Offer = ksp.Ask;
            bbo.OfferSize = ksp.AskVolume;

            if (_bboSubscribers.TryGetValue(swInstrument.SymbolSW, out var bboSubscribers))
                await NotifyChanged(bboSubscribers, bbo.GetDTO());
        }

        /// <summary>
        /// Unlike the other handlers, an unknown pair here is logged once and the whole message
        /// dropped instead of throwing.
        /// </summary>
        public async Task HandleTradesMessage(KrakenSpotTradesMessage kt)
        {
            MITEVEX.Models.EngineModels.UniqueExchangeSymbol usymbol =
                new MITEVEX.Models.EngineModels.UniqueExchangeSymbol(kt.Pair, ExchangeInstrumentKind.Spot);
            MITEVEX.Engine.Models.Public.SWInstrument swInstrument;
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(usymbol, out swInstrument))
            {
                await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {usymbol} on Exchange {ExchangeName.ToString()} when parsing trade information.");
                return;
            }

            // Trades are sorted by Time ascending, so subscribers see them in order and _swTrades,
            // which AddOrUpdate overwrites per symbol, ends holding the latest trade of the batch.
            var orderedTrades = kt.Trades.ToList().OrderBy(t => t.Time);
            foreach (KrakenSpotTradeValues krakenSpotTrade in orderedTrades)
            {
                MITEVEX.Models.EngineModels.SWTrade swTrade = new MITEVEX.Models.EngineModels.SWTrade();
                swTrade.BobId = Id;
                swTrade.ExchangeName = ExchangeName;
                swTrade.SymbolSW = swInstrument.SymbolSW;
                swTrade.SymbolExchange = kt.Pair;
                // Time is in seconds and the cast to long drops any fractional part, e.g. 1.9
                // becomes 1.
                swTrade.DateTimeUTC = ((long)krakenSpotTrade.Time).DateTimeFromSeconds();
                swTrade.Price = krakenSpotTrade.Price;
                swTrade.Volume = krakenSpotTrade.Volume;
                // Unknown side or order-type codes give None or Unknown rather than an exception,
                // so the trade is still stored and published.
                swTrade.BuySell = await GetTradeOrderSide(krakenSpotTrade.Side);
                swTrade.OrderType = await GetTradeOrderType(krakenSpotTrade.OrderType);
                swTrade.TradeID = krakenSpotTrade.TradeId;

                _swTrades.AddOrUpdate(swTrade.SymbolSW, swTrade, (key, oldValue) => swTrade);

                if (_swTradeSubscribers.TryGetValue(swInstrument.SymbolSW, out var subscribers))
                {
                    await NotifyChanged(subscribers, swTrade.GetDTO());
                }
            }
        }

        /// <summary>
        /// Full-book messages always resolve to the Spot instrument and are handed on with the
        /// full-book dictionary and the 1000-message counter.
        /// </summary>
        public async Task HandleFullOrderBookMessage(KrakenSpotOrderBookUpdate ou)
        {
            MITEVEX.Engine.Models.Public.SWInstrument swInstrument;
            var usymbol = new MITEVEX.Models.EngineModels.UniqueExchangeSymbol(ou.Pair, ExchangeInstrumentKind.Spot);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(usymbol, out swInstrument))
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {usymbol} on Exchange {ExchangeName.ToString()}");

            await HandleGeneralOrderBookMessage(ou, swInstrument, _fullOrderBooks, _orderBookMessageCounter1000);
        }

        /// <summary>
        /// Shared book routine: convert levels, then bootstrap from a snapshot or apply an update's
        /// deltas, take a snapshot, count the message, run the periodic checksum check, and
        /// publish. The dictionary and counter are parameters so the same steps can serve any set
        /// of books.
        /// </summary>
        public async Task HandleGeneralOrderBookMessage(KrakenSpotOrderBookUpdate ou, MITEVEX.Engine.Models.Public.SWInstrument swInstrument,
            SWConcDictionary<string, OrderBookBase> orderBookDictionary, SWConcDictionary<string, long> _orderBookMessageCounter)
        {
            OrderBookBase orderBook;
            // Messages for symbols without a book, such as after unsubscribe, are dropped here
            // before any work.
            if (!orderBookDictionary.TryGetValue(swInstrument.SymbolSW, out orderBook))
                return;

            // A null Asks or Bids array is treated as an empty side, so a one-sided update still
            // works.
            var offersLength = ou.Asks?.Length ?? 0;
            List<OrderBookEntry> offers = new List<OrderBookEntry>(offersLength);
            for (int i = 0; i < offersLength; i++)
            {
                offers.Add(new OrderBookEntry { Price = ou.Asks[i].Price, Size = ou.Asks[i].Volume });
            }

            var bidsLength = ou.Bids?.Length ?? 0;
            List<OrderBookEntry> bids = new List<OrderBookEntry>(bidsLength);
            for (int i = 0; i < bidsLength; i++)
            {
                bids.Add(new OrderBookEntry { Price = ou.Bids[i].Price, Size = ou.Bids[i].Volume });
            }

            // Exact type comparison: a message that is neither of these two types skips both
            // branches and goes straight to the snapshot and publish steps.
            if (ou.GetType() == typeof(KrakenSpotBookSnapshotMessage))
            {
                // Snapshot time is the newest level timestamp across both sides in milliseconds,
                // e.g. bid max 1000 and ask max 1500 gives 1500. A side with no levels contributes
                // 0.
                long bidTimestampMilli = 0;
                if (ou.Bids != null && ou.Bids.Length > 0)
                    bidTimestampMilli = Convert.ToInt64(ou.Bids.Max(x => x.Timestamp));
                long askTimestampMilli = 0;
                if (ou.Asks != null && ou.Asks.Length > 0)
                    askTimestampMilli = Convert.ToInt64(ou.Asks.Max(x => x.Timestamp));

                DateTime orderBookLastUpdateTimestamp = Math.Max(bidTimestampMilli, askTimestampMilli).DateTimeFromMilliseconds();
                // When bootstrapping reports failure, nothing is counted or published for this
                // message.
                if (!await orderBook.BootstrapOrderBookFromFullSnapShot(bids, offers, orderBookLastUpdateTimestamp))
                    return;
            }
            else if (ou.GetType() == typeof(KrakenSpotBookUpdateMessage))
            {
                // An update's time defaults to now and takes the first bid's timestamp, then the
                // first ask's if present, so with both sides the ask's time is used.
                DateTime orderBookLastUpdateTimestamp = SWDateTime.UTCNow;
                if (ou.Bids != null && ou.Bids.Length > 0)
                    orderBookLastUpdateTimestamp = ((long)ou.Bids?[0].Timestamp).DateTimeFromMilliseconds();
                if (ou.Asks != null && ou.Asks.Length > 0)
                    orderBookLastUpdateTimestamp = ((long)ou.Asks?[0].Timestamp).DateTimeFromMilliseconds();

                // A size of 0 removes the level at that price and any other size inserts or
                // replaces it; offers are applied before bids.
                foreach (var offer in offers)
                {
                    if (offer.Size == 0)
                        await orderBook.DeleteOffer(offer, orderBookLastUpdateTimestamp);
                    else
                        await orderBook.InsertOrUpdateOffer(offer, orderBookLastUpdateTimestamp);
                }

                foreach (var bid in bids)
                {
                    if (bid.Size == 0)
                        await orderBook.DeleteBid(bid, orderBookLastUpdateTimestamp);
                    else
                        await orderBook.InsertOrUpdateBid(bid, orderBookLastUpdateTimestamp);
                }
            }

            var obs = await orderBook.GetOrderBookSnapshot();
            // A null snapshot ends the routine before the counter advances, so only
            // published-ready messages count toward the checksum interval.
            if (obs == null)
                return;

            // The first message for a symbol seeds 0 and is then counted as 1, so checks fall on
            // the 1000th, 2000th and so on; a checksum of 0 skips the check.
            if (!_orderBookMessageCounter.TryGetValue(swInstrument.SymbolSW, out long orderBookMessageCount))
            {
                orderBookMessageCount = 0;
                _orderBookMessageCounter.TryAdd(swInstrument.SymbolSW, orderBookMessageCount);
            }

            orderBookMessageCount++;
            _orderBookMessageCounter[swInstrument.SymbolSW] = orderBookMessageCount;
            if (orderBookMessageCount % 1000 == 0)
            {
                if (ou.Checksum > 0 && orderBook.StateValid) //Don't bother if the OrderBook is already invalid. It will be refreshed shortly.
                {
                    // On mismatch the book is marked invalid and a refresh requested, and this
                    // message is not published to subscribers.
                    if (!CheckOrderBookStateValid(obs, ou.Checksum))
                    {
                        await orderBook.SetStateInvalidAndRefreshOrderBook("CRC32 Check failed.");
                        return;
                    }
                }
            }

            await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, swInstrument, orderBook);
        }

        /// <summary>
        /// The 24h volume is stored on every message, but LastPrice is replaced and subscribers
        /// notified only when the close differs from the cached price; e.g. two ticks both closing
        /// at 100 notify once.
        /// </summary>
        public async Task HandleTickerForCurrencyConverterPrices(KrakenSpotTickerMessageSocket kti)
        {
            var spotInstrumentUSymbol = new MITEVEX.Models.EngineModels.UniqueExchangeSymbol(kti.Pair, ExchangeInstrumentKind.Spot);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(spotInstrumentUSymbol, out var spotInstrument))
                throw new Exception($"Could not retrieve swInstrument from UniqueExchangeSymbol {spotInstrumentUSymbol} on Exchange {ExchangeName.ToString()}");

            if (!_currencyConverterPrices.TryGetValue(spotInstrument.SymbolSW, out var ccPrice))
            {
                ccPrice = new CurrencyConverterPrice();
                ccPrice.BobId = Id;
                ccPrice.SymbolSW = spotInstrument.SymbolSW;
                ccPrice.BaseCurrency = spotInstrument.BaseCurrency;
                ccPrice.QuoteCurrency = spotInstrument.QuoteCurrency;
                _currencyConverterPrices.TryAdd(spotInstrument.SymbolSW, ccPrice);
            }

            if (kti.Volume != null)
                ccPrice.BaseCurrency24HrVolume = kti.Volume.Last24Hours;

            if (kti.Close != null && ccPrice.LastPrice != kti.Close.Price)
            {
                ccPrice.LastPrice = kti.Close.Price;

                if (_currencyConverterSubscribers.TryGetValue(spotInstrument.SymbolSW, out var ccSubscribers))
                {
                    await NotifyChangedWithoutBuffers(ccSubscribers, ccPrice);
                }
            }
        }

        /// <summary>
        /// REST fallback for a BBO: the ticker response is wrapped as a spread message and fed
        /// through HandleSpreadMessage so it takes the same path as feed data. Pair is set because
        /// that handler looks the instrument up by it.
        /// </summary>
        protected override async Task ForceBBOUpdateViaRest_Internal(MITEVEX.Engine.Models.Public.SWInstrument swInstrument)
        {
            var usi = await KrakenSpotMarketDataProvider.GetTickerInformation(swInstrument.SymbolExchange);
            KrakenSpotSpreadMessageSocket ksp =
                new KrakenSpotSpreadMessageSocket(usi);
            ksp.Pair = swInstrument.SymbolExchange;

            await HandleSpreadMessage(ksp);
        }

        public override Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping()
        {
            return null;
        }

        /// <summary>
        /// Fetches a one-off price over REST while holding _ccSemaphore. It resolves the
        /// instrument, waits 500 ms, requests the ticker and stores its last close in the shared
        /// cache before returning a DTO. An unknown symbol or any exception returns null.
        /// </summary>
        public override async Task<CurrencyConverterPriceDTO> GetCurrencyConverterPrice(string symbolSW)
        {
            try
            {
                await _ccSemaphore.WaitAsync();
                MITEVEX.Engine.Models.Public.SWInstrument swInstrument;
                if (!TryGetSWInstrumentInternal(symbolSW, out swInstrument))
                {
                    await Logger.LogWarningMessageOnce($"Could not look up swInstrument from SymbolSW {symbolSW} on Exchange {ExchangeName.ToString()}. CurrencyConverterPrices might not be available for this instrument.");
                    return null;
                }
                await Task.Delay(500);
                var ccPrice = await KrakenSpotMarketDataProvider.GetTickerInformation(swInstrument.SymbolExchange);

                if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out var ccSwPrice))
                {
                    ccSwPrice = new CurrencyConverterPrice();
                    ccSwPrice.BobId = Id;
                    ccSwPrice.BaseCurrency = swInstrument.BaseCurrency;
                    ccSwPrice.QuoteCurrency = swInstrument.QuoteCurrency;
                    ccSwPrice.SymbolSW = swInstrument.SymbolSW;
                    _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccSwPrice);
                }

                ccSwPrice.LastPrice = ccPrice.LastClosePrice;

                return ccSwPrice.GetDTO();
            }
            catch (Exception e)
            {
                await Logger.Error(e.Message, nameof(GetCurrencyConverterPrice));
                return null;
            }
            finally
            {
                // The release in finally also runs on the early null return, so the slot is freed
                // on every path through the try.
                _ccSemaphore?.Release();
            }
        }

        /// <summary>
        /// Public REST data counts as stable only when the status string is exactly "online"; any
        /// other status or a thrown exception marks it unstable.
        /// </summary>
        protected override async Task QueryBobStabilityAndUpdateBobInfo()
        {
            try
            {
                var krakenSpotSystemStatus = await KrakenSpotMarketDataProvider.GetSystemStatus();
                if (krakenSpotSystemStatus.Status == "online")
                {
                    _bobInfo.PublicRestDataIsStable = true;
                    return;
                }
                _bobInfo.PublicRestDataIsStable = false;
            }
            catch (Exception)
            {
                _bobInfo.PublicRestDataIsStable = false;
            }
        }

        /// <summary>
        /// Maps the single-letter trade codes, "m" to Market and "l" to Limit; any other value is
        /// logged once and mapped to Unknown.
        /// </summary>
        private async Task<OrderType> GetTradeOrderType(string type)
        {
            switch (type)
            {
                case "m":
                    return OrderType.Market;
                case "l":
                    return OrderType.Limit;
                default:
                    await Logger.LogWarningMessageOnce($"Could not determine OrderType for an order on {ExchangeName.ToString()} from the string {type}");
                    return OrderType.Unknown;
            }
        }

        /// <summary>
        /// Maps "b" to Buy and "s" to Sell; any other value is logged once and returned as None so
        /// the trade can still be built.
        /// </summary>
        private async Task<BuySell> GetTradeOrderSide(string side)
        {
            switch (side)
            {
                case "b":
                    return BuySell.Buy;
                case "s":
                    return BuySell.Sell;
                default:
                    await Logger.LogWarningMessageOnce($"Could not determine OrderSide for an order on {ExchangeName.ToString()} from the string {side}");
                    return BuySell.None;
            }
        }

        /// <summary>
        /// Builds the tradeable spot instrument with GTC and IOC support. Step sizes come from
        /// decimal counts, e.g. LotDecimals 8 gives a quantity step of 0.00000001 and PairDecimals
        /// 1 gives a price step of 0.1.
        /// </summary>
        private MITEVEX.Engine.Models.Public.SWInstrument SetupKrakenSpotInstrumentInformation(KrakenSpotTradeableAsset ksi)
        {
            MITEVEX.Engine.Models.Public.SWInstrument swInstrument = new MITEVEX.Engine.Models.Public.SWInstrument();
            swInstrument.BobId = Id;
            swInstrument.InstrumentKind = InstrumentKind.Spot;
            swInstrument.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
            swInstrument.ExchangeName = ExchangeName.KrakenSpot;
            swInstrument.ExchangeTradingView = "KRAKEN";
            swInstrument.ExchangeSite = KrakenSpotMarketDataProvider.ExchangeSite;
            swInstrument.SymbolExchange = ksi.WebSocketPairName;
            if (!TryGetSWCurrencyFromExchangeCurrency(ksi.Base, out var currencyDto))
            {
                throw new Exception($"Could not look up BaseCurrency for symbol: {swInstrument.SymbolExchange} on {ExchangeName.ToString()}. This instrument will not be available on {ExchangeName.ToString()}");
            }

            swInstrument.BaseCurrency = currencyDto.CurrencySW;
            if (!TryGetSWCurrencyFromExchangeCurrency(ksi.Quote, out currencyDto))
            {
                throw new Exception($"Could not look up QuoteCurrency for symbol: {swInstrument.SymbolExchange} on {ExchangeName.ToString()}. This instrument will not be available on {ExchangeName.ToString()}");
            }

            swInstrument.QuoteCurrency = currencyDto.CurrencySW;
            swInstrument.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;
            swInstrument.ExposureCurrencyType = CurrencyType.BaseCurrency;
            swInstrument.SWInstrumentTradeable = true;
            swInstrument.MinQuantity = ksi.OrderMin;
            swInstrument.QuantityStepSize = (decimal)Math.Pow(10, -ksi.LotDecimals);
            swInstrument.PriceStepSize = (decimal)Math.Pow(10, -ksi.PairDecimals);
            swInstrument.SupportedTimeInForce.Add(TimeInForce.GTC);
            swInstrument.SupportedTimeInForce.Add(TimeInForce.IOC);
            swInstrument.PostOnlySupported = true;
            swInstrument.MarketOrdersSupported = true;
            SetSymbolSW(swInstrument);
            SetDisplayCurrenciesAndMultiplier(swInstrument, swInstrument.BaseCurrency, swInstrument.QuoteCurrency);
            // Set after SetSymbolSW so the TradingView symbol copies the generated SymbolSW.
            swInstrument.SymbolTradingView = swInstrument.SymbolSW;
            return swInstrument;
        }

        /// <summary>
        /// Builds the margin counterpart, which shares SymbolExchange with the spot one but is not
        /// tradeable, adds GTD to the time-in-force options and settles in the quote currency.
        /// </summary>
        private MITEVEX.Engine.Models.Public.SWInstrument SetupKrakenMarginInstrumentInformation(KrakenSpotTradeableAsset ksi)
        {
            MITEVEX.Engine.Models.Public.SWInstrument swInstrument = new MITEVEX.Engine.Models.Public.SWInstrument();
            swInstrument.BobId = Id;
            swInstrument.InstrumentKind = InstrumentKind.Spot;
            swInstrument.ExchangeInstrumentKind = ExchangeInstrumentKind.Margin;
            swInstrument.ExchangeName = ExchangeName.KrakenSpot;
            swInstrument.ExchangeTradingView = "KRAKEN";
            swInstrument.ExchangeSite = KrakenSpotMarketDataProvider.ExchangeSite;
            swInstrument.SymbolExchange = ksi.WebSocketPairName;
            if (!TryGetSWCurrencyFromExchangeCurrency(ksi.Base, out var currencyDto))
            {
                throw new Exception($"Could not look up BaseCurrency for symbol: {swInstrument.SymbolExchange} on {ExchangeName.ToString()}. This instrument will not be available on {ExchangeName.ToString()}");
            }

            swInstrument.BaseCurrency = currencyDto.CurrencySW;
            if (!TryGetSWCurrencyFromExchangeCurrency(ksi.Quote, out currencyDto))
            {
                throw new Exception($"Could not look up QuoteCurrency for symbol: {swInstrument.SymbolExchange} on {ExchangeName.ToString()}. This instrument will not be available on {ExchangeName.ToString()}");
            }

            swInstrument.QuoteCurrency = currencyDto.CurrencySW;
            swInstrument.SettlementCurrency = swInstrument.QuoteCurrency;
            swInstrument.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;
            swInstrument.ExposureCurrencyType = CurrencyType.BaseCurrency;
            swInstrument.SymbolTradingView = swInstrument.SymbolSW;
            swInstrument.SWInstrumentTradeable = false;
            swInstrument.MinQuantity = ksi.OrderMin;
            swInstrument.QuantityStepSize = (decimal)Math.Pow(10, -ksi.LotDecimals);
            swInstrument.PriceStepSize = (decimal)Math.Pow(10, -ksi.PairDecimals);
            swInstrument.SupportedTimeInForce.Add(TimeInForce.GTC);
            swInstrument.SupportedTimeInForce.Add(TimeInForce.GTD);
            swInstrument.SupportedTimeInForce.Add(TimeInForce.IOC);
            swInstrument.PostOnlySupported = true;
            swInstrument.MarketOrdersSupported = true;
            SetSymbolSW(swInstrument);
            SetDisplayCurrenciesAndMultiplier(swInstrument, swInstrument.BaseCurrency, swInstrument.QuoteCurrency);
            return swInstrument;
        }

        private async Task RefreshOrderBook(MITEVEX.Models.EngineModels.UniqueExchangeSymbol ues)
        {
            await KrakenSpotMarketDataProvider.RefreshOrderBook(ues.SymbolExchange);
        }

        /// <summary>
        /// Passed to each full book as its refresh callback; it asks the provider to refresh the
        /// full book for that exchange symbol.
        /// </summary>
        private async Task RefreshFullOrderBook(MITEVEX.Models.EngineModels.UniqueExchangeSymbol ues)
        {
            await KrakenSpotMarketDataProvider.RefreshFullOrderBook(ues.SymbolExchange);
        }

        /// <summary>
        /// Rebuilds the checksum string from the top ten levels of each side, offers first and then
        /// bids. Each price and size is rendered with ToString, the dot removed and leading zeros
        /// trimmed, e.g. price 0.05 with size 1.5 becomes "5" + "15" = "515". A side with fewer
        /// than ten levels uses the levels it has.
        /// </summary>
        private bool CheckOrderBookStateValid(MITEVEX.Models.EngineModels.OrderBookSnapshot obs, uint checkSum)
        {
            string offersStr = "";
            string bidsStr = "";
            for (var i = 0; i < 10; i++)
            {
                if (i < obs.Offers.Count)
                {
                    var offerPriceVal = obs.Offers[i].Price.ToString().Replace(".", "").TrimStart(new char[] { '0' });
                    var offerSizeVal = obs.Offers[i].Size.ToString().Replace(".", "").TrimStart(new char[] { '0' });
                    offersStr = offersStr + offerPriceVal + offerSizeVal;
                }

                if (i < obs.Bids.Count)
                {
                    var bidPriceVal = obs.Bids[i].Price.ToString().Replace(".", "").TrimStart(new char[] { '0' });
                    var bidSizeVal = obs.Bids[i].Size.ToString().Replace(".", "").TrimStart(new char[] { '0' });
                    bidsStr = bidsStr + bidPriceVal + bidSizeVal;
                }
            }

            var crc32BaseString = offersStr + bidsStr;
            // The string is hashed as ASCII bytes with the Force.Crc32 algorithm.
            var crc32BaseBytes = Encoding.ASCII.GetBytes(crc32BaseString);
            Crc32Algorithm crc32 = new Crc32Algorithm();
            var crc32Values = crc32.ComputeHash(crc32BaseBytes);
            // The four hash bytes are combined most significant first into an int and compared
            // with the checksum cast to int.
            if ((crc32Values[0] << 24) + (crc32Values[1] << 16) + (crc32Values[2] << 8) + crc32Values[3] != (int)checkSum)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the base cleanup first, then clears both per-symbol message counters.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _orderBookMessageCounter25.Clear();
            _orderBookMessageCounter1000.Clear();
        }
    }
}
