/*
 * Serves a Bob's public market data from a ClientSideMarketDataProvider rather than from its own
 * exchange connections. Init registers the instance as that provider's IClientSidePublicPipeline.
 * After that, data arrives through the explicit interface handlers, which cache the latest value
 * per SymbolSW in base-class dictionaries and pass it to the callbacks registered for that symbol.
 * Subscribe overrides forward the request to the provider by SymbolSW, and full order books are
 * rebuilt locally from deltas. Every handler returns early once `_disposed` is set.
 */
using MITEVEX.Engine.Exchanges.Binance;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Engine.EngineModels.Public;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Models;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.WebService.Models;
using MITEVEX.Engine.Components.Orderbooks;

namespace MITEVEX.Engine.Exchanges.ClientSide
{
    public class ClientSideBob : Bob, IClientSidePublicPipeline
    {
        /// <summary>
        /// Source of Id, ExchangeName and ExchangeSite. Dispose sets it to null, after which the
        /// two properties fall back to None and Live.
        /// </summary>
        private BobDTO? _apiBob = null;
        /// <summary>
        /// The cast throws InvalidCastException unless the provider given to the constructor is a
        /// ClientSideMarketDataProvider, even though the parameter type is MarketDataProviderBase.
        /// </summary>
        private ClientSideMarketDataProvider ClientSideMarketDataProvider => (ClientSideMarketDataProvider)MarketDataProvider;

        /// <summary>
        /// Filled only by HandleOrderBook; a later snapshot for the same symbol and CurrencyType
        /// replaces the earlier one.
        /// </summary>
        private SWConcDictionary<string, SWConcDictionary<CurrencyType, OrderBookSnapshot>> _orderBookSnapshots = new SWConcDictionary<string, SWConcDictionary<CurrencyType, OrderBookSnapshot>>();//outer key is SymbolSW,inner key is CurrencyType
        /// <summary>
        /// Filled only by HandleFullOrderbookSnapshots, with the same replace-per-CurrencyType rule
        /// as _orderBookSnapshots.
        /// </summary>
        private SWConcDictionary<string, SWConcDictionary<CurrencyType, OrderBookSnapshot>> _fullOrderBookSnapshots = new SWConcDictionary<string, SWConcDictionary<CurrencyType, OrderBookSnapshot>>();//outer key is SymbolSW,inner key is CurrencyType

        public ClientSideBob(BobDTO apiBob, MarketDataProviderBase marketDataProvider, ExchangeServicePackage exchangeServicePackage) : base(apiBob.Id, marketDataProvider, exchangeServicePackage)
        {
            _apiBob = apiBob;
        }

        public override ExchangeName ExchangeName => _apiBob?.ExchangeName ?? ExchangeName.None;
        public override ExchangeSite ExchangeSite => _apiBob?.ExchangeSite ?? ExchangeSite.Live;

        public override async Task Init()
        {
            await base.Init();
            // Registration runs only after base.Init has completed, so the pipeline is attached to
            // an initialised base.
            ClientSideMarketDataProvider.RegisterClientSidePipeLine(this);
        }

        protected override async Task UpdateSWCurrencies()
        {
            await HandleCurrencies(ClientSideMarketDataProvider.ExchangeCurrencies);
        }
        /// <summary>
        /// Builds a fresh dictionary from the provider's list and hands it to the base, which
        /// replaces the current currency set and notifies. Returns without change after dispose.
        /// </summary>
        private async Task HandleCurrencies(List<SWCurrencyDTO> swCurrencies)
        {
            if (_disposed) return;
            var newCurrencies = new SWConcDictionary<string, SWCurrency>();
            // TryAdd keeps the first DTO when two share a CurrencySW; later duplicates are
            // silently dropped.
            swCurrencies.ForEach(x => newCurrencies.TryAdd(x.CurrencySW, new SWCurrency(x)));
            await UpdateSWCurrenciesToOnlyAndNotify(newCurrencies);
        }

        protected override async Task UpdateSWInstruments()
        {
            await HandleInstruments(ClientSideMarketDataProvider.ExchangeInstruments);
        }
        private async Task HandleInstruments(List<SWInstrumentDTO> swInstruments)
        {
            if (_disposed) return;
            var swid = new SWConcDictionary<string, SWInstrument>();
            // As with currencies, the first instrument per SymbolSW wins and duplicates are
            // ignored.
            swInstruments.ForEach(x => swid.TryAdd(x.SymbolSW, new SWInstrument(x)));
            await UpdateSWInstrumentsToOnlyAndNotify(swid);
        }

        /// <summary>
        /// Asks the provider for all converter prices for this Bob's Id, overwrites each one in the
        /// local cache by SymbolSW, then returns DTO copies in the provider's order.
        /// </summary>
        public override async Task<List<CurrencyConverterPriceDTO>?> TryGetAllCurrencyConverterPricesForVolumeMapping()
        {
            var result = await ClientSideMarketDataProvider.TryGetAllCurrencyConverterPricesForVolumeMapping(_apiBob.Id);
            result.ForEach(x => _currencyConverterPrices[x.SymbolSW] = x);
            return result.Select(x => x.GetDTO()).ToList();
        }
        public override async Task<CurrencyConverterPriceDTO?> GetCurrencyConverterPrice(string symbolSW)
        {
            var result = await ClientSideMarketDataProvider.GetCurrencyConverterPrice(_apiBob.Id, symbolSW);
            // A null result leaves the cache untouched and is returned as null.
            if (result != null)
            {
                _currencyConverterPrices[result.SymbolSW] = result;
                return result.GetDTO();
            }
            return null;
        }

        /// <summary>
        /// A no-op: BBOs for this Bob come only through HandleBBO.
        /// </summary>
        protected override Task ForceBBOUpdateViaRest_Internal(SWInstrument swInstrument)
        {
            return Task.CompletedTask;
        }
        /// <summary>
        /// Non-Binance exchanges use the base's generic per-symbol path. On Binance, one provider
        /// subscription to the dummy symbol carries every converter price, and per-symbol callbacks
        /// are tracked locally. A second subscribe with a callback already present changes nothing.
        /// </summary>
        internal override async Task SubscribeToCurrencyConverterPrice(SWSubscribeType subscribeType, string symbolSW, Func<CurrencyConverterPrice, Task> callBack)
        {
            if (ExchangeName != ExchangeName.Binance)
            {
                await SubscribeToGenericMarketDataTopicWithoutBuffer(_currencyConverterSubscribers, subscribeType, symbolSW, callBack, SubscribeToCurrencyConverterPriceInternal, _currencyConverterPrices);
                return;
            }
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (!_currencyConverterSubscribers.TryGetValue(symbolSW, out var callBackContainer))
                {
                    callBackContainer = new ConcurrentCollections.ConcurrentHashSet<Func<CurrencyConverterPrice, Task>>() { callBack };
                    _currencyConverterSubscribers.TryAdd(symbolSW, callBackContainer);
                    // Each newly seen symbol triggers a provider subscribe to the dummy symbol,
                    // not to symbolSW itself.
                    await ClientSideMarketDataProvider.SubscribeToCurrencyConverterPrice(subscribeType, BinanceStatics.DummyCurrencyConverterSymbolSW);
                }
                else if (!callBackContainer.Contains(callBack))
                {
                    callBackContainer.Add(callBack);
                    // When a callback joins an existing symbol, every cached price is replayed to
                    // the callbacks held under the dummy symbol, not only to the new one.
                    if (_currencyConverterSubscribers.TryGetValue(BinanceStatics.DummyCurrencyConverterSymbolSW, out var dummyCallBackContainer))
                    {
                        foreach (var kvp in _currencyConverterPrices.Values)
                            await NotifyChangedWithoutBuffers(dummyCallBackContainer, kvp);
                    }
                }
            }
            else if (_currencyConverterSubscribers.TryGetValue(symbolSW, out var callBackContainer))
            {
                // Unsubscribe only changes local state: the provider subscription to the dummy
                // symbol is left in place. The symbol entry is deleted once its last callback is
                // removed.
                callBackContainer.TryRemove(callBack);
                if (callBackContainer.Count == 0)
                    _currencyConverterSubscribers.TryRemove(symbolSW, out var _);
            }
        }
        /// <summary>
        /// These forwarders pass only SymbolSW. Any reference counting across subscribers is left
        /// to the base and the provider.
        /// </summary>
        protected override Task SubscribeToBBOInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            return ClientSideMarketDataProvider.SubscribeToSWBBO(subscribeType, swInstrument.SymbolSW);
        }
        protected override Task SubscribeToPricesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            return ClientSideMarketDataProvider.SubscribeToSWPrices(subscribeType, swInstrument.SymbolSW);
        }
        protected override Task SubscribeToTradesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            return ClientSideMarketDataProvider.SubscribeToSWTrades(subscribeType, swInstrument.SymbolSW);
        }
        protected override Task SubscribeToTradeMetadataInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            return ClientSideMarketDataProvider.SubscribeToSWTradeMetadata(subscribeType, swInstrument.SymbolSW);
        }
        /// <summary>
        /// On subscribe, the local book is created only if the symbol has none, so a repeated
        /// subscribe keeps the existing book while still asking the provider again. The book gets
        /// RefreshFullOrderBook as its refresh callback.
        /// </summary>
        protected override async Task SubscribeToFullOrderBookInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out var orderBook))
                {
                    orderBook = new DoublyLinkedListDictionaryOrderBook(Id, ExchangeName, ExchangeSite, swInstrument.SymbolExchange, swInstrument.ExchangeInstrumentKind, swInstrument.SymbolSW, swInstrument.DefaultQuantityCurrencyType, true, RefreshFullOrderBook, Logger);
                    _fullOrderBooks.TryAdd(swInstrument.SymbolSW, orderBook);
                }
                await ClientSideMarketDataProvider.SubscribeToSWFullOrderBookDeltas(subscribeType, swInstrument.SymbolSW);
            }
            else
            {
                // The provider is unsubscribed before the book is removed. Once the book is gone,
                // HandleFullOrderbookDeltas drops any further deltas for that symbol.
                await ClientSideMarketDataProvider.SubscribeToSWFullOrderBookDeltas(subscribeType, swInstrument.SymbolSW);
                _fullOrderBooks.TryRemove(swInstrument.SymbolSW, out var orderBook);
            }
        }
        protected override Task SubscribeToCurrencyConverterPriceInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            return ClientSideMarketDataProvider.SubscribeToCurrencyConverterPrice(subscribeType, swInstrument.SymbolSW);
        }
        protected override Task SubscribeToMarketCandlesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument, SWCandleSubscription sWCandleSubscription, ExchangeCandleSubscription exchangeCandleSubcription)
        {
            // Only the symbol is forwarded; both candle subscription arguments are not passed to
            // the provider.
            return ClientSideMarketDataProvider.SubscribeToMarketCandles(subscribeType, swInstrument.SymbolSW);
        }



        async Task IClientSidePublicPipeline.HandleBBO(BBODTO bbo)
        {
            if (_disposed) return;

            // The value is cached even when nobody is subscribed, so later readers see the latest
            // BBO. The same cache-then-notify order holds for the price, trade and metadata
            // handlers.
            _bbos[bbo.SymbolSW] = new MITEVEX.Engine.Models.Public.BBO(bbo);
            if (_bboSubscribers.TryGetValue(bbo.SymbolSW, out var callBackContainer))
                await NotifyChanged(callBackContainer, bbo);
        }
        async Task IClientSidePublicPipeline.HandleSWPrice(SWPriceDTO swp)
        {
            if (_disposed) return;

            _swPrices[swp.SymbolSW] = new MITEVEX.Engine.Models.Public.SWPrice(swp);
            if (_swPriceSubscribers.TryGetValue(swp.SymbolSW, out var callBackContainer))
                await NotifyChanged(callBackContainer, swp);
        }

        async Task IClientSidePublicPipeline.HandleSWTrade(SWTradeDTO swt)
        {
            if (_disposed) return;

            _swTrades[swt.SymbolSW] = new SWTrade(swt);
            if (_swTradeSubscribers.TryGetValue(swt.SymbolSW, out var callBackContainer))
                await NotifyChanged(callBackContainer, swt);
        }

        async Task IClientSidePublicPipeline.HandleSWTradeMetadatum(SWTradeMetadatumDTO tm)
        {
            if (_disposed) return;

            _swTradeMetadata[tm.SymbolSW] = new SWTradeMetadatum(tm);
            if (_swTradeMetadataSubscribers.TryGetValue(tm.SymbolSW, out var callBackContainer))
                await NotifyChanged(callBackContainer, tm);
        }

        async Task IClientSidePublicPipeline.HandleFullOrderbookSnapshots(OrderBookSnapshot obs)
        {
            if (_disposed) return;

            // Creates the per-symbol inner dictionary on first use. Snapshots with different
            // CurrencyType values for one symbol are kept side by side.
            if (!_fullOrderBookSnapshots.TryGetValue(obs.SymbolSW, out var symbolSubDict))
            {
                symbolSubDict = new SWConcDictionary<CurrencyType, OrderBookSnapshot>();
                _fullOrderBookSnapshots.TryAdd(obs.SymbolSW, symbolSubDict);
            }
            symbolSubDict[obs.CurrencyType] = obs;

            if (_fullOrderBookSubscribers.TryGetValue(obs.SymbolSW, out var callBackContainer))
            {
                // Each subscriber entry's Value is its buffer; the snapshot is queued rather than
                // delivered by a direct callback.
                foreach (var kvp in callBackContainer)
                    await kvp.Value.Enqueue(obs);
            }
        }
        /// <summary>
        /// Applies a provider update to the local book and then publishes a fresh snapshot. Updates
        /// are ignored for symbols with no book, which means not subscribed, or with no known
        /// instrument.
        /// </summary>
        async Task IClientSidePublicPipeline.HandleFullOrderbookDeltas(SWOrderBookUpdate obs)
        {
            if (_disposed) return;

            if (!_fullOrderBooks.TryGetValue(obs.SymbolSW, out var orderBook) || !TryGetSWInstrument(obs.SymbolSW, out var swInstrument))
                return;

            // One timestamp is taken per update, and every level change from it carries the same
            // time.
            var utcNow = SWDateTime.UTCNow;
            if (obs.OBUpdateType == OrderbookUpdateType.Snapshot)
            {
                // A snapshot-type update rebuilds the whole book. If bootstrapping fails, nothing
                // is published.
                if (!await orderBook.BootstrapOrderBookFromFullSnapShot(obs.Bids, obs.Offers, utcNow))
                    return;
            }
            else
            {
                // Zero size marks removal. Deletions on both sides run before any insert or
                // update. For example, bids {100 size 0, 99 size 2} first delete level 100 and
                // then insert or update 99 with size 2.
                foreach (var bid in obs.Bids.Where(b => b.Size == decimal.Zero))
                    await orderBook.DeleteBid(bid, utcNow);

                foreach (var offer in obs.Offers.Where(b => b.Size == decimal.Zero))
                    await orderBook.DeleteOffer(offer, utcNow);

                foreach (var bid in obs.Bids.Where(b => b.Size != decimal.Zero))
                    await orderBook.InsertOrUpdateBid(bid, utcNow);

                foreach (var offer in obs.Offers.Where(b => b.Size != decimal.Zero))
                    await orderBook.InsertOrUpdateOffer(offer, utcNow);
            }

            var snapshot = await orderBook.GetOrderBookSnapshot();
            // A null snapshot means the book has nothing to publish, and subscribers are not
            // notified.
            if (snapshot == null)
                return;
            
            if (_fullOrderBookSubscribers.TryGetValue(obs.SymbolSW, out var callBackContainer))
            {
                foreach (var kvp in callBackContainer)
                    await kvp.Value.Enqueue(snapshot);
            }
        }

        /// <summary>
        /// Notifies exact-symbol callbacks directly, without buffers. On Binance it also notifies
        /// the dummy-symbol callbacks, so those receive every converter price whatever its symbol.
        /// </summary>
        async Task IClientSidePublicPipeline.HandleCurrencyConverterPrice(CurrencyConverterPrice ccp)
        {
            if (_disposed) return;

            _currencyConverterPrices[ccp.SymbolSW] = ccp;
            if (_currencyConverterSubscribers.TryGetValue(ccp.SymbolSW, out var callBackContainer))
                await NotifyChangedWithoutBuffers(callBackContainer, ccp);
            if (ExchangeName == ExchangeName.Binance && _currencyConverterSubscribers.TryGetValue(BinanceStatics.DummyCurrencyConverterSymbolSW, out var dummyCallBackContainer))
                await NotifyChangedWithoutBuffers(dummyCallBackContainer, ccp);


        }

        async Task IClientSidePublicPipeline.HandleMarketCandle(MarketCandleDTO mc)
        {
            if (_disposed) return;

            // Wraps the DTO and leaves dispatch of the candle to the base's NotifyCandle.
            await NotifyCandle(new MarketCandle(mc));
        }

        /// <summary>
        /// Partial book snapshots are cached separately from full ones but are still queued to the
        /// full-order-book subscribers of the symbol.
        /// </summary>
        async Task IClientSidePublicPipeline.HandleOrderBook(OrderBookSnapshot obs)
        {
            if (_disposed) return;

            if (!_orderBookSnapshots.TryGetValue(obs.SymbolSW, out var symbolSubDict))
            {
                symbolSubDict = new SWConcDictionary<CurrencyType, OrderBookSnapshot>();
                _orderBookSnapshots.TryAdd(obs.SymbolSW, symbolSubDict);
            }
            symbolSubDict[obs.CurrencyType] = obs;

            if (_fullOrderBookSubscribers.TryGetValue(obs.SymbolSW, out var callBackContainer))
            {
                foreach (var kvp in callBackContainer)
                    await kvp.Value.Enqueue(obs);
            }
        }

        /// <summary>
        /// The order book invokes this to resynchronise. It re-subscribes to deltas for the
        /// resolved symbol, and does nothing if the unique exchange symbol maps to no instrument.
        /// </summary>
        private async Task RefreshFullOrderBook(MITEVEX.Models.EngineModels.UniqueExchangeSymbol ues)
        {
            if (GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
                await ClientSideMarketDataProvider.SubscribeToSWFullOrderBookDeltas(SWSubscribeType.Subscribe, swInstrument.SymbolSW);
        }

        public override void Dispose()
        {
            // Clearing the DTO and snapshot caches before base.Dispose makes ExchangeName report
            // None from here on.
            _apiBob = null;

            _fullOrderBookSnapshots.Clear();
            _orderBookSnapshots.Clear();

            base.Dispose();
        }
    }
}
