/*
 * Turns BitMEX market data from BitmexMarketDataProvider into the engine's SW models and pushes
 * changes to subscribers. UpdateSWCurrencies and UpdateSWInstruments rebuild the currency and
 * instrument catalogs from the provider's cached asset, instrument and index maps. The subscribe
 * overrides register one of this class's handlers on a provider feed. Each handler resolves the
 * message's exchange symbol to a registered SWInstrument, updates per-symbol state held in the
 * base class (prices, BBOs, trade metadata, trades, order books, converter prices), then notifies
 * subscribers. Instruments must therefore be built before feed messages arrive, because handlers
 * throw or log and return when the lookup fails.
 */
using Microsoft.IdentityModel.Tokens;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.EngineModels.Public;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using MITEVEX.Utilities.Buffers;
using ConcurrentCollections;

namespace MITEVEX.Engine.Exchanges.BitMEX;

/// <summary>
/// BitMEX implementation of the base Bob hooks: catalog building, feed subscriptions, REST
/// fallbacks and funding history, all served by the BitMEX market data provider given to the
/// constructor.
/// </summary>
public class BitmexBob : Bob
{
    /// <summary>
    /// Casts the base provider on every access, so the object passed to the constructor must be a
    /// BitmexMarketDataProvider or each use throws InvalidCastException.
    /// </summary>
    private BitmexMarketDataProvider BitmexMarketDataProvider => (BitmexMarketDataProvider)MarketDataProvider;

    /// <summary>
    /// Maps a BitMEX order book entry id to its price. Update and delete messages identify a level
    /// by id, so the price is recorded when a partial or insert message arrives and looked up
    /// later. A single map serves every symbol.
    /// </summary>
    private SWConcDictionary<long, decimal> _orderBookIds =
        new SWConcDictionary<long, decimal>();

    public BitmexBob(int id, MarketDataProviderBase marketDataProvider, ExchangeServicePackage exchangeServicePackage) :
        base(id, marketDataProvider, exchangeServicePackage)
    {
    }

    /// <summary>
    /// Builds a fresh currency set on each call, first from the provider's assets, then from the
    /// underlying and quote currency of each index, and hands the whole set to the base class in
    /// one call.
    /// </summary>
    protected override async Task UpdateSWCurrencies()
    {
        SWConcDictionary<string, SWCurrency> newSWCurrencies = new SWConcDictionary<string, SWCurrency>();
        foreach (var assetUpdate in BitmexMarketDataProvider.Currencies.Values)
        {
            SWCurrency currency = new SWCurrency();
            currency.BobId = Id;
            currency.CurrencyExchange = assetUpdate.Asset.ToUpper();
            // The exchange code is uppercased and XBT is renamed to BTC. For example, an asset
            // "xbt" gives CurrencyExchange "XBT" and CurrencySW "BTC", and "usdt" gives "USDT" for
            // both. The set is keyed by CurrencySW.
            currency.CurrencySW = currency.CurrencyExchange.ToUpper() == "XBT" ? "BTC" : currency.CurrencyExchange.ToUpper();
            // Assets are added before the index-derived currencies, so a currency seen in both
            // places gets its entry from the asset loop.
            newSWCurrencies.TryAdd(currency.CurrencySW, currency);
        }
        foreach (var instrumentUpdate in BitmexMarketDataProvider.Indices.Values)
        {
            SWCurrency currency = new SWCurrency();
            currency.BobId = Id;
            currency.CurrencyExchange = instrumentUpdate.Underlying.ToUpper();
            currency.CurrencySW = currency.CurrencyExchange.ToUpper() == "XBT" ?
                "BTC" : currency.CurrencyExchange.ToUpper();
            if (currency.CurrencyExchange == currency.CurrencySW || currency.CurrencySW == "BTC")
            {
                newSWCurrencies.TryAdd(currency.CurrencySW, currency);
            }

            // Each index contributes a second candidate currency from its quote side, built with
            // the same XBT-to-BTC renaming as the underlying.
            SWCurrency currency2 = new SWCurrency();
            currency2.BobId = Id;
            currency2.CurrencyExchange = instrumentUpdate.QuoteCurrency.ToUpper();
            currency2.CurrencySW = currency2.CurrencyExchange.ToUpper() == "XBT" ?
                "BTC" : currency2.CurrencyExchange.ToUpper();
            if (currency2.CurrencyExchange == currency2.CurrencySW || currency2.CurrencySW == "BTC")
            {
                newSWCurrencies.TryAdd(currency2.CurrencySW, currency2);
            }
        }
        // The rebuilt set is passed as a whole, so a currency missing from the provider caches on
        // this pass is absent from what the base class receives.
        await UpdateSWCurrenciesToOnlyAndNotify(newSWCurrencies);
    }

    /// <summary>
    /// Builds SWInstruments from both tradable instruments and indices using the same
    /// GetSWInstrument builder, then fills in derivative display currencies once the full set
    /// exists.
    /// </summary>
    protected override async Task UpdateSWInstruments()
    {
        SWConcDictionary<string, SWInstrument> newSWInstruments = new SWConcDictionary<string, SWInstrument>();
        foreach (var instrumentUpdate in BitmexMarketDataProvider.Instruments.Values)
        {
            try
            {
                // GetSWInstrument returns null for a future without an expiry, and such
                // instruments are skipped rather than added.
                SWInstrument newInstrument = await GetSWInstrument(instrumentUpdate);
                if (newInstrument != null)
                {
                    newSWInstruments.TryAdd(newInstrument.SymbolSW, newInstrument);
                }
            }
            catch (Exception e)
            {
                // A failure on one instrument is logged once and the loop moves on, so one bad
                // entry does not block the rest of the catalog.
                await Logger.LogDebugMessageOnce(e.Message);
                await Logger.LogWarningMessageOnce($"Could not create SWInstrument for {instrumentUpdate.Symbol} on {ExchangeName}. Any data associated with this instrument will be unavailable.");
            }
        }

        // Indices go through the same builder. They are added after the instruments, and the set
        // is keyed by SymbolSW.
        foreach (var indexUpdate in BitmexMarketDataProvider.Indices.Values)
        {
            try
            {
                SWInstrument newInstrument = await GetSWInstrument(indexUpdate);
                if (newInstrument != null)
                {
                    newSWInstruments.TryAdd(newInstrument.SymbolSW, newInstrument);
                }
            }
            catch (Exception e)
            {
                await Logger.LogDebugMessageOnce(e.Message);
                await Logger.LogWarningMessageOnce($"Could not create SWInstrument for {indexUpdate.Symbol} on {ExchangeName}. Any data associated with this instrument will be unavailable.");
            }
        }

        //This is needed so that we can determinte if the QuoteCurrency is a coin display the price conversion for an instrument
        foreach (var derivativeInstrument in newSWInstruments.Values.Where(i => i.InstrumentKind != InstrumentKind.Spot))
        {
            // This runs only after both loops because it receives the complete newSWInstruments
            // set, which lets it look up other instruments such as the matching spot pair.
            await SetDerivativeDisplayBaseCurrency(newSWInstruments, derivativeInstrument);
        }

        // Publishing happens last, so subscribers never see instruments whose derivative display
        // currency has not been set.
        await UpdateSWInstrumentsToOnlyAndNotify(newSWInstruments);
    }

    protected override async Task SubscribeToPricesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        // Prices, BBOs, trade metadata and currency conversion all ride on the same provider
        // instrument feed, each with its own handler. They differ only in the callback passed
        // here.
        await BitmexMarketDataProvider.SubscribeToInstrumentFeed(subscribeType, swInstrument.SymbolExchange,
            HandleInstrumentMessageForSWPrices);
    }

    protected override async Task SubscribeToTradesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        // Trades have their own feed, and each message is handled by HandleTradeMessage.
        await BitmexMarketDataProvider.SubscribeToTradeFeed(subscribeType, swInstrument.SymbolExchange,
            HandleTradeMessage);
    }

    protected override async Task SubscribeToBBOInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        await BitmexMarketDataProvider.SubscribeToInstrumentFeed(subscribeType, swInstrument.SymbolExchange,
            HandleInstrumentMessageForSWBBOs);
    }

    protected override async Task SubscribeToTradeMetadataInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        await BitmexMarketDataProvider.SubscribeToInstrumentFeed(subscribeType, swInstrument.SymbolExchange,
            HandleInstrumentMessageForSWTradeMeta);
    }
    
    /// <summary>
    /// Subscribing creates the local order book for the symbol if none exists and then subscribes
    /// to the L2 feed. Unsubscribing does the reverse.
    /// </summary>
    protected override async Task SubscribeToFullOrderBookInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            // The book is created once per SymbolSW and reused on later subscribe calls.
            // RefreshFullOrderBook is passed so the book can ask the provider to resend the full
            // book.
            if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase orderBook))
            {
                //Swap out implementation of internal orderbook here
                orderBook = new DoublyLinkedListDictionaryOrderBook(Id, ExchangeName, ExchangeSite,
                    swInstrument.SymbolExchange,
                    swInstrument.ExchangeInstrumentKind,
                    swInstrument.SymbolSW, swInstrument.DefaultQuantityCurrencyType, false, RefreshFullOrderBook, Logger);

                _fullOrderBooks.TryAdd(swInstrument.SymbolSW, orderBook);
            }
            // The book is registered before the feed is subscribed, so the first partial message
            // finds it. HandleGeneralOrderBookMessage returns silently when no book is registered.
            await BitmexMarketDataProvider.SubscribeToOrderbookL2(subscribeType, swInstrument.SymbolExchange,
                HandleFullOrderBookMessage);
        }
        else
        {
            // The feed is unsubscribed before the book is removed. Any message that arrives after
            // removal falls through the missing-book check in HandleGeneralOrderBookMessage.
            await BitmexMarketDataProvider.SubscribeToOrderbookL2(subscribeType, swInstrument.SymbolExchange,
                HandleFullOrderBookMessage);

            _fullOrderBooks.TryRemove(swInstrument.SymbolSW, out OrderBookBase orderBook);
        }
    }

    protected override async Task SubscribeToCurrencyConverterPriceInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        await BitmexMarketDataProvider.SubscribeToInstrumentFeed(subscribeType, swInstrument.SymbolExchange,
            HandleInstrumentMessageForCurrencyConversion);
    }

    /// <summary>
    /// Entry point for the L2 feed. It routes into the general handler using the full order book
    /// dictionary.
    /// </summary>
    public async Task HandleFullOrderBookMessage(BitmexOrderBookUpdate orderbookMessage)
    {
        await HandleGeneralOrderBookMessage(orderbookMessage, _fullOrderBooks);
    }

    /// <summary>
    /// Applies one BitMEX L2 message to the local book: partial rebuilds it, insert adds levels,
    /// update resizes them and delete removes them. After a successful apply it sends a snapshot to
    /// full order book subscribers. If any book operation returns false, the method returns before
    /// notifying.
    /// </summary>
    public async Task HandleGeneralOrderBookMessage(BitmexOrderBookUpdate orderbookMessage, SWConcDictionary<string, OrderBookBase> orderBookDictionary)
    {
        //All of the items in the array share the symbol
        string symbol = orderbookMessage.Data.FirstOrDefault().Symbol;
        // Every SWInstrument built in GetSWInstrument uses ExchangeInstrumentKind.Future, so all
        // lookups in this class use Future whatever the instrument's actual kind.
        var symbolToMonitor = new UniqueExchangeSymbol(symbol, ExchangeInstrumentKind.Future);
        SWInstrument swInstrument = null;
        // An unknown symbol throws instead of being logged, so the feed caller sees the exception.
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(symbolToMonitor, out swInstrument))
            throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + symbolToMonitor + " on Exchange " + ExchangeName.ToString());

        List<BitmexOrderBookEntry> entries = orderbookMessage.Data;
        // Multiplier instruments (spot, plus linear perps and futures, as decided by
        // IsMultiplierInstrument) use the instrument's multiplier. Others use 1. A null or zero
        // multiplier stops processing, which also avoids dividing by zero.
        decimal? multiplier =  IsMultiplierInstrument(swInstrument) ? swInstrument.Multiplier : 1;
        if (!multiplier.HasValue || multiplier.Value == 0)
        {
            await Logger.LogWarningMessageOnce("Unable to retrieve multiplier for symbol " + symbol
                            + " on BitMEX. Orderbook will not be populated.");
            return;
        }
        // Sizes are converted in place before any branch runs, so stored levels are in converted
        // units. For example, a size of 5000 with multiplier 1000 becomes 5.
        entries.ForEach(e => e.Size /= multiplier.Value);

        // With no registered book the message is dropped. This is the normal case after
        // unsubscribing.
        if (!orderBookDictionary.TryGetValue(swInstrument.SymbolSW, out OrderBookBase orderBook))
            return;

        // Action names are compared in lower case. An action matching no branch changes nothing
        // but still reaches the snapshot notification at the end.
        if (orderbookMessage.Action.ToLower() == "partial")
        {
            List<OrderBookEntry> bids = entries.Where(e => e.Side.ToLower() == "buy")
                .Select(e => new OrderBookEntry() { Price = e.Price, Size = e.Size }).ToList();
            List<OrderBookEntry> asks = entries.Where(e => e.Side.ToLower() == "sell")
                .Select(e => new OrderBookEntry() { Price = e.Price, Size = e.Size }).ToList();

            // Every level's id-to-price pair from the snapshot is recorded so that later update
            // and delete messages, which identify levels by id, can be resolved.
            entries.ForEach(e => { _orderBookIds.TryAdd(e.Id, e.Price); });

            // The snapshot timestamp comes from the first entry. A false result from the bootstrap
            // stops the method before any snapshot goes out.
            if (!await orderBook.BootstrapOrderBookFromFullSnapShot(bids, asks, entries.FirstOrDefault().Timestamp))
                return;
        }
        else if (orderbookMessage.Action.ToLower() == "insert")
        {
            foreach (var entry in entries)
            {
                OrderBookEntry newEntry = new OrderBookEntry()
                {
                    Price = entry.Price,
                    Size = entry.Size,
                };

                // The id is recorded even if the insert below fails, and an entry whose side is
                // neither buy nor sell is recorded but not inserted.
                _orderBookIds.TryAdd(entry.Id, entry.Price);
                if (entry.Side.ToLower() == "buy")
                {
                    if (!await orderBook.InsertBid(newEntry, entry.Timestamp))
                        return;
                }
                else if (entry.Side.ToLower() == "sell")
                {
                    if (!await orderBook.InsertOffer(newEntry, entry.Timestamp))
                        return;
                }
            }
        }
        else if (orderbookMessage.Action.ToLower() == "update")
        {
            foreach (var entry in entries)
            {
                // Entries whose id was never seen in a partial or insert message are skipped
                // without error.
                if (_orderBookIds.TryGetValue(entry.Id, out decimal price))
                {
                    if (entry.Side.ToLower() == "buy")
                    {
                        // The price comes from the id map and the size from the message, because
                        // only the id locates the level.
                        OrderBookEntry newEntry = new OrderBookEntry()
                        {
                            Price = price,
                            Size = entry.Size,
                        };

                        if (!await orderBook.UpdateBid(newEntry, entry.Timestamp))
                            return;
                    }
                    else if (entry.Side.ToLower() == "sell")
                    {
                        OrderBookEntry newEntry = new OrderBookEntry()
                        {
                            Price = price,
                            Size = entry.Size,
                        };
                        if (!await orderBook.UpdateOffer(newEntry, entry.Timestamp))
                            return;
                    }
                }
            }
        }
        else if (orderbookMessage.Action.ToLower() == "delete")
        {
            // Delete messages are resolved through the id map in the same way. Only the stored
            // price is needed to remove a level.
            foreach (var bitmexOrder in entries)
            {
                if (_orderBookIds.TryGetValue(bitmexOrder.Id, out decimal price))
                {
                    if (bitmexOrder.Side.ToLower() == "buy")
                    {
                        OrderBookEntry newEntry = new OrderBookEntry()
                        {
                            Price = price
                        };

                        if (!await orderBook.DeleteBid(newEntry, bitmexOrder.Timestamp))
                            return;
                    }
                    else if (bitmexOrder.Side.ToLower() == "sell")
                    {
                        OrderBookEntry newEntry = new OrderBookEntry()
                        {
                            Price = price
                        };
                        if (!await orderBook.DeleteOffer(newEntry, bitmexOrder.Timestamp))
                            return;
                    }
                }
                // The id is removed after each delete entry, whether or not it was found or
                // matched a side. A failed book delete returns before this line is reached.
                _orderBookIds.TryRemove(bitmexOrder.Id, out price);
            }
        }

        // Sent once per message after all entries are applied. Early returns above skip it, so
        // subscribers get no snapshot for a failed update.
        await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, swInstrument, orderBook);
    }

    /// <summary>
    /// Updates the cached SWPrice for the instrument and notifies price subscribers. Quanto
    /// instruments also have their multiplier recalculated from the message's FairPrice.
    /// </summary>
    public async Task HandleInstrumentMessageForSWPrices(BitmexInstrumentUpdate instrumentUpdate)
    {
        var symbolToMonitor = new UniqueExchangeSymbol(instrumentUpdate.Symbol, ExchangeInstrumentKind.Future);
        SWInstrument swInstrument = null;
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(symbolToMonitor, out swInstrument))
            throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + symbolToMonitor + " on Exchange " + MarketDataProvider.Requestor.Key.ExchangeName.ToString());

        //On quantos, we constantly update the multiplier as the fairPrice changes
        //to get an accurate underlying contract volume conversion
        if (swInstrument.IsQuanto())
        {
            // A message without FairPrice, or a failed multiplier lookup, leaves the previous
            // Multiplier unchanged.
            if (instrumentUpdate.FairPrice.HasValue)
            {
                (bool isSuccess, Decimal multiplier) = await GetQuantoMultiplier(instrumentUpdate.Symbol, instrumentUpdate.FairPrice.Value);
                if (isSuccess)
                {
                    swInstrument.Multiplier = multiplier;
                }
            }
        }

        // Price state is created and updated only while the symbol has price subscribers. Without
        // subscribers, messages for it change nothing beyond the quanto multiplier.
        if (_swPriceSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWPriceDTO, Task>, SWBuffer<SWPriceDTO>> dictionary))
        {
            if (!_swPrices.TryGetValue(swInstrument.SymbolSW, out SWPrice swPrice))
            {
                swPrice = new SWPrice(ExchangeName, ExchangeSite, Id)
                {
                    SymbolSW = swInstrument.SymbolSW
                };
                _swPrices.TryAdd(swPrice.SymbolSW, swPrice);
            }

            // Only fields present in the message overwrite the cached values, so partial messages
            // keep earlier prices. IndicativeSettlePrice is stored as IndexPrice.
            if (instrumentUpdate.LastPrice.HasValue)
                swPrice.LastPrice = instrumentUpdate.LastPrice;
            if (instrumentUpdate.MarkPrice.HasValue)
                swPrice.MarkPrice = instrumentUpdate.MarkPrice;
            if (instrumentUpdate.IndicativeSettlePrice.HasValue)
                swPrice.IndexPrice = instrumentUpdate.IndicativeSettlePrice;
            
            // Subscribers are notified on every message for a subscribed symbol, whether or not
            // any field changed.
            await NotifyChanged(dictionary, swPrice);
        }
    }

    /// <summary>
    /// Keeps the cached BBO for the instrument in step with bid and ask prices from the instrument
    /// feed, and notifies BBO subscribers when either side was present.
    /// </summary>
    public async Task HandleInstrumentMessageForSWBBOs(BitmexInstrumentUpdate instrumentUpdate)
    {
        var symbolToMonitor = new UniqueExchangeSymbol(instrumentUpdate.Symbol, ExchangeInstrumentKind.Future);
        SWInstrument swInstrument = null;
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(symbolToMonitor, out swInstrument))
            throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + symbolToMonitor + " on Exchange " + MarketDataProvider.Requestor.Key.ExchangeName.ToString());

        // The BBO is created on first use and kept even with no subscribers. Its size currency is
        // set to base currency.
        if (!_bbos.TryGetValue(swInstrument.SymbolSW, out BBO bbo))
        {
            bbo = new BBO(ExchangeName, ExchangeSite, Id);
            bbo.SymbolExchange = swInstrument.SymbolExchange;
            bbo.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
            bbo.SymbolSW = swInstrument.SymbolSW;
            bbo.SizeCurrencyType = CurrencyType.BaseCurrency;
            _bbos.TryAdd(bbo.SymbolSW, bbo);
        }

        // The timestamp is updated on every message, including messages that carry neither price.
        bbo.DateTimeUTC = instrumentUpdate.Timestamp;

        bool isBBODirty = false;
        if (instrumentUpdate.BidPrice != null)
        {
            bbo.Bid = instrumentUpdate.BidPrice.Value;
            isBBODirty = true;
        }
        if (instrumentUpdate.AskPrice != null)
        {
            bbo.Offer = instrumentUpdate.AskPrice.Value;
            isBBODirty = true;
        }

        // Subscribers are notified only when the message carried a bid or an ask. A message with
        // only other fields updates the timestamp silently.
        if (isBBODirty && _bboSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<BBODTO, Task>, SWBuffer<BBODTO>> dictionary))
        {
            await NotifyChanged(dictionary, bbo.GetDTO());
        }
    }

    /// <summary>
    /// Updates cached trade metadata from the instrument feed: funding, 24h change, high and low,
    /// volume and open interest. It then sends the DTO through the currency-converting
    /// notification.
    /// </summary>
    public async Task HandleInstrumentMessageForSWTradeMeta(BitmexInstrumentUpdate instrumentUpdate)
    {
        // Used as the constant 1 in the 24h change ratio below.
        int marketSingleKind = 1;

        var symbolToMonitor = new UniqueExchangeSymbol(instrumentUpdate.Symbol, ExchangeInstrumentKind.Future);
        SWInstrument swInstrument = null;
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(symbolToMonitor, out swInstrument))
            throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + symbolToMonitor + " on Exchange " + MarketDataProvider.Requestor.Key.ExchangeName.ToString());

        if (!_swTradeMetadata.TryGetValue(swInstrument.SymbolSW, out SWTradeMetadatum swTradeMetadatum))
        {
            swTradeMetadatum = new SWTradeMetadatum(ExchangeName, ExchangeSite, Id);
            swTradeMetadatum.SymbolSW = swInstrument.SymbolSW;
            swTradeMetadatum.SymbolExchange = swInstrument.SymbolExchange;
            _swTradeMetadata.TryAdd(swTradeMetadatum.SymbolSW, swTradeMetadatum);
        }

        if (instrumentUpdate.FundingRate != null)
        {
            swTradeMetadatum.PredictedFundingRate = instrumentUpdate.FundingRate.Value;
            // APR and EIR are derived from the rate just stored and the instrument, so they are
            // refreshed only when a funding rate arrives.
            swTradeMetadatum.PopulatePredictedAPR(swInstrument);
            swTradeMetadatum.PopulatePredictedEIR(swInstrument);
        }
        if (instrumentUpdate.FundingTimestamp != null)
        {
            swTradeMetadatum.PredictedFundingTimeUTC = instrumentUpdate.FundingTimestamp.Value;
        }

        if (instrumentUpdate.LastPrice.HasValue && instrumentUpdate.PrevPrice24h.HasValue && instrumentUpdate.PrevPrice24h != 0)
        {
            // A fractional change: LastPrice 105 and PrevPrice24h 100 give 105 / 100 - 1 = 0.05.
            // The zero check guards the division.
            swTradeMetadatum.Change24Hr = (instrumentUpdate.LastPrice / instrumentUpdate.PrevPrice24h) - marketSingleKind;
        }
        if (instrumentUpdate.HighPrice != null)
        {
            swTradeMetadatum.High24Hr = instrumentUpdate.HighPrice.Value;
        }
        if (instrumentUpdate.LowPrice != null)
        {
            swTradeMetadatum.Low24Hr = instrumentUpdate.LowPrice.Value;
        }
        // Volume source depends on kind. Spot and linear use HomeNotional24h. Inverse and quanto
        // use the raw Volume24h. The branches are tried in order, so the first match wins.
        if (swInstrument.InstrumentKind == InstrumentKind.Spot)
        {
            if (instrumentUpdate.HomeNotional24h != null)
            {
                swTradeMetadatum.Volume24HrInDefaultCurrency = instrumentUpdate.HomeNotional24h;
            }
        }
        else if (swInstrument.IsLinear())
        {
            if (instrumentUpdate.HomeNotional24h != null)
            {
                swTradeMetadatum.Volume24HrInDefaultCurrency = instrumentUpdate.HomeNotional24h;
            }
            if (instrumentUpdate.OpenInterest != null && instrumentUpdate.UnderlyingToPositionMultiplier > 0)
            {
                // Open interest is converted by the position multiplier. For example, 500000 /
                // 10000 = 50. The positive check guards the division.
                swTradeMetadatum.OpenInterestInDefaultCurrency = instrumentUpdate.OpenInterest.Value / instrumentUpdate.UnderlyingToPositionMultiplier;
            }
        }
        else if (swInstrument.IsInverse())
        {
            if (instrumentUpdate.Volume24h != null)
            {
                swTradeMetadatum.Volume24HrInDefaultCurrency = instrumentUpdate.Volume24h;
            }
            if (instrumentUpdate.OpenInterest != null)
            {
                // For inverse and quanto instruments, open interest is passed through without
                // conversion.
                swTradeMetadatum.OpenInterestInDefaultCurrency = instrumentUpdate.OpenInterest.Value;
            }
        }
        else if (swInstrument.IsQuanto())
        {
            if (instrumentUpdate.Volume24h != null)
            {
                swTradeMetadatum.Volume24HrInDefaultCurrency = instrumentUpdate.Volume24h;
            }
            if (instrumentUpdate.OpenInterest != null)
            {
                swTradeMetadatum.OpenInterestInDefaultCurrency = instrumentUpdate.OpenInterest.Value;
            }
        }

        if (_swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWTradeMetadatumDTO, Task>, SWBuffer<SWTradeMetadatumDTO>> dictionary))
        {
            // Notification runs on every message for a subscribed symbol, and the metadata state
            // is kept even without subscribers.
            await NotifyChangedForTradeMetadatumWithCurrencyConversions(dictionary, swTradeMetadatum.GetDTO());
        }
    }

    /// <summary>
    /// Combined handler for the currency conversion subscription. It refreshes converter prices for
    /// spot instruments and then updates prices, BBO and trade metadata for any instrument, each
    /// with its own subscriber set.
    /// </summary>
    public async Task HandleInstrumentMessageForCurrencyConversion(BitmexInstrumentUpdate instrumentUpdate)
    {
        int marketSingleKind = 1;

        var symbolToMonitor = new UniqueExchangeSymbol(instrumentUpdate.Symbol, ExchangeInstrumentKind.Future);
        SWInstrument swInstrument = null;
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(symbolToMonitor, out swInstrument))
            throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + symbolToMonitor + " on Exchange " + ExchangeName.ToString());

        //On quantos, we constantly update the multiplier as the fairPrice changes
        //to get an accurate underlying contract volume conversion
        if (swInstrument.IsQuanto())
        {
            // Same quanto multiplier refresh as in the price handler. If FairPrice is missing or
            // the lookup fails, the old value is kept.
            if (instrumentUpdate.FairPrice.HasValue)
            {
                (bool isSuccess, Decimal multiplier) = await GetQuantoMultiplier(instrumentUpdate.Symbol, instrumentUpdate.FairPrice.Value);
                if (isSuccess)
                {
                    swInstrument.Multiplier = multiplier;
                }
            }
        }

        if (swInstrument.InstrumentKind == InstrumentKind.Spot)
        {
            // Converter prices are kept only for spot instruments and are cached by SymbolSW. The
            // same cache is filled by TryParseCurrencyConverterPrice.
            if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out CurrencyConverterPrice currencyConverterPrice))
            {
                currencyConverterPrice = new CurrencyConverterPrice();
                currencyConverterPrice.BobId = Id;
                currencyConverterPrice.SymbolSW = swInstrument.SymbolSW;
                currencyConverterPrice.BaseCurrency = swInstrument.BaseCurrency;
                currencyConverterPrice.QuoteCurrency = swInstrument.QuoteCurrency;
                _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, currencyConverterPrice);
            }

            if (instrumentUpdate.Volume24h != null)
            {
                currencyConverterPrice.BaseCurrency24HrVolume = instrumentUpdate.Volume24h.Value;
            }
            // Volume is updated silently. Subscribers are told only when the last price actually
            // differs from the cached one.
            if (instrumentUpdate.LastPrice != null && currencyConverterPrice.LastPrice != instrumentUpdate.LastPrice.Value)
            {
                currencyConverterPrice.LastPrice = instrumentUpdate.LastPrice.Value;
                if (_currencyConverterSubscribers.TryGetValue(swInstrument.SymbolSW, out ConcurrentHashSet<Func<CurrencyConverterPrice, Task>> subscribers))
                {
                    // Converter subscribers are a plain set of callbacks and are notified
                    // directly, with no buffers.
                    await NotifyChangedWithoutBuffers(subscribers, currencyConverterPrice);
                }
            }
        }

        if (_swPriceSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWPriceDTO, Task>, SWBuffer<SWPriceDTO>> dictionary))
        {
            if (!_swPrices.TryGetValue(swInstrument.SymbolSW, out SWPrice swPrice))
            {
                swPrice = new SWPrice(ExchangeName, ExchangeSite, Id)
                {
                    SymbolSW = swInstrument.SymbolSW
                };
                _swPrices.TryAdd(swPrice.SymbolSW, swPrice);
            }

            if (instrumentUpdate.LastPrice.HasValue)
                swPrice.LastPrice = instrumentUpdate.LastPrice;
            if (instrumentUpdate.MarkPrice.HasValue)
                swPrice.MarkPrice = instrumentUpdate.MarkPrice;
            if (instrumentUpdate.IndicativeSettlePrice.HasValue)
                swPrice.IndexPrice = instrumentUpdate.IndicativeSettlePrice;

            // Unlike HandleInstrumentMessageForSWPrices, this path notifies only while
            // swPrice.IsDirty is true and then clears the flag.
            if (swPrice.IsDirty)
            {
                await NotifyChanged(dictionary, swPrice);
                swPrice.IsDirty = false;
            }
        }

        // The BBO is built and updated whatever the subscriptions. Here subscribers are notified
        // on every message, even one that carries no bid or ask.
        if (!_bbos.TryGetValue(swInstrument.SymbolSW, out BBO bbo))
        {
            bbo = new BBO(ExchangeName, ExchangeSite, Id);
            bbo.SymbolExchange = swInstrument.SymbolExchange;
            bbo.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
            bbo.SymbolSW = swInstrument.SymbolSW;
            bbo.SizeCurrencyType = CurrencyType.BaseCurrency;
            _bbos.TryAdd(bbo.SymbolSW, bbo);
        }

        bbo.DateTimeUTC = instrumentUpdate.Timestamp;
        
        if (instrumentUpdate.BidPrice != null)
        {
            bbo.Bid = instrumentUpdate.BidPrice.Value;
        }
        if (instrumentUpdate.AskPrice != null)
        {
            bbo.Offer = instrumentUpdate.AskPrice.Value;
        }

        if (_bboSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<BBODTO, Task>, SWBuffer<BBODTO>> bboDictionary))
        {
            await NotifyChanged(bboDictionary, bbo.GetDTO());
        }

        if (!_swTradeMetadata.TryGetValue(swInstrument.SymbolSW, out SWTradeMetadatum swTradeMetadatum))
        {
            swTradeMetadatum = new SWTradeMetadatum(ExchangeName, ExchangeSite, Id);
            swTradeMetadatum.SymbolSW = swInstrument.SymbolSW;
            swTradeMetadatum.SymbolExchange = swInstrument.SymbolExchange;
            _swTradeMetadata.TryAdd(swTradeMetadatum.SymbolSW, swTradeMetadatum);
        }

        if (instrumentUpdate.FundingRate != null)
        {
            // This path stores the funding rate without recomputing the predicted APR and EIR that
            // HandleInstrumentMessageForSWTradeMeta derives.
            swTradeMetadatum.PredictedFundingRate = instrumentUpdate.FundingRate.Value;
        }
        if (instrumentUpdate.FundingTimestamp != null)
        {
            swTradeMetadatum.PredictedFundingTimeUTC = instrumentUpdate.FundingTimestamp.Value;
        }

        if (instrumentUpdate.LastPrice.HasValue && instrumentUpdate.PrevPrice24h.HasValue && instrumentUpdate.PrevPrice24h != 0)
        {
            // Same ratio as the trade metadata handler: LastPrice / PrevPrice24h - 1, guarded
            // against a zero previous price.
            swTradeMetadatum.Change24Hr = (instrumentUpdate.LastPrice / instrumentUpdate.PrevPrice24h) - marketSingleKind;
        }
        if (instrumentUpdate.HighPrice != null)
        {
            swTradeMetadatum.High24Hr = instrumentUpdate.HighPrice.Value;
        }
        if (instrumentUpdate.LowPrice != null)
        {
            swTradeMetadatum.Low24Hr = instrumentUpdate.LowPrice.Value;
        }
        if (swInstrument.InstrumentKind == InstrumentKind.Spot)
        {
            if (instrumentUpdate.HomeNotional24h != null)
            {
                swTradeMetadatum.Volume24HrInDefaultCurrency = instrumentUpdate.HomeNotional24h;
            }
        }
        else if (swInstrument.IsLinear())
        {
            if (instrumentUpdate.HomeNotional24h != null)
            {
                swTradeMetadatum.Volume24HrInDefaultCurrency = instrumentUpdate.HomeNotional24h;
            }
            if (instrumentUpdate.OpenInterest != null && instrumentUpdate.UnderlyingToPositionMultiplier > 0)
            {
                swTradeMetadatum.OpenInterestInDefaultCurrency = instrumentUpdate.OpenInterest.Value / instrumentUpdate.UnderlyingToPositionMultiplier;
            }
        }
        else if (swInstrument.IsInverse())
        {
            if (instrumentUpdate.Volume24h != null)
            {
                swTradeMetadatum.Volume24HrInDefaultCurrency = instrumentUpdate.Volume24h;
            }
            if (instrumentUpdate.OpenInterest != null)
            {
                swTradeMetadatum.OpenInterestInDefaultCurrency = instrumentUpdate.OpenInterest.Value;
            }
        }
        else if (swInstrument.IsQuanto())
        {
            if (instrumentUpdate.Volume24h != null)
            {
                swTradeMetadatum.Volume24HrInDefaultCurrency = instrumentUpdate.Volume24h;
            }
            if (instrumentUpdate.OpenInterest != null)
            {
                swTradeMetadatum.OpenInterestInDefaultCurrency = instrumentUpdate.OpenInterest.Value;
            }
        }

        // Trade metadata subscribers are notified through the same currency-converting path as the
        // dedicated handler.
        if (_swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWTradeMetadatumDTO, Task>, SWBuffer<SWTradeMetadatumDTO>> tradeMetadatDictionary))
        {
            await NotifyChangedForTradeMetadatumWithCurrencyConversions(tradeMetadatDictionary, swTradeMetadatum.GetDTO());
        }
    }

    /// <summary>
    /// Converts one BitMEX trade to an SWTrade, drops it if it equals the last stored trade for the
    /// symbol, stores it as the latest and notifies trade subscribers.
    /// </summary>
    public async Task HandleTradeMessage(BitmexTrade bt)
    {
        var symbolToMonitor = new UniqueExchangeSymbol(bt.Symbol, ExchangeInstrumentKind.Future);
        SWInstrument swInstrument = null;
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(symbolToMonitor, out swInstrument))
        {
            // Unlike the instrument handlers, an unknown symbol here is logged once and the trade
            // is dropped, with no exception thrown.
            await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + symbolToMonitor + " on Exchange " + ExchangeName.ToString() + " when parsing trade information.");
            return;
        }

        // Uses the same multiplier rule as the order book: sizes of multiplier instruments are
        // divided by Multiplier, and a missing or zero multiplier drops the trade.
        decimal? multiplier =  IsMultiplierInstrument(swInstrument) ? swInstrument.Multiplier : 1;
        if (!multiplier.HasValue || multiplier.Value == 0)
        {
            await Logger.LogWarningMessageOnce("Unable to retrieve multiplier for symbol " + bt.Symbol
                            + " on BitMEX.");
            return;
        }

        // Volume is in converted units. For example, a trade size of 2000 with multiplier 1000
        // gives Volume 2. Any side other than "buy" is treated as Sell.
        SWTrade swTrade = new SWTrade()
        {
            BobId = Id,
            ExchangeName = ExchangeName,
            SymbolSW = swInstrument.SymbolSW,
            SymbolExchange = bt.Symbol,
            DateTimeUTC = bt.Timestamp,
            Price = bt.Price,
            Volume = bt.Size / multiplier.Value,
            BuySell = bt.Side.ToLower() == "buy" ? BuySell.Buy : BuySell.Sell,
            TradeID = bt.TrdMatchID
        };

        //Check if we have already handled this trade
        if (_swTrades.TryGetValue(swTrade.SymbolSW, out SWTrade lastSWTrade))
        {
            // Only the single most recent trade per symbol is compared, using SWTrade.Equals, so a
            // repeat of an older trade is not caught.
            if (swTrade.Equals(lastSWTrade))
                return;
        }

        // The new trade always replaces the stored one, so the comparison above sees it next time.
        _swTrades.AddOrUpdate(swTrade.SymbolSW,
                swTrade,
                (key, oldValue) => { return swTrade; }
            );

        if (_swTradeSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWTradeDTO, Task>, SWBuffer<SWTradeDTO>> dictionary))
        {
            await NotifyChanged(dictionary, swTrade.GetDTO());
        }
    }

    protected override async Task ForceBBOUpdateViaRest_Internal(SWInstrument swInstrument)
    {
        // REST fallback for BBOs. It asks the provider for the instrument snapshot and feeds the
        // first result through the normal BBO handler.
        var bbos = await BitmexMarketDataProvider.GetInstrumentBBO(swInstrument.SymbolExchange);

        if (bbos != null && !bbos.IsNullOrEmpty())
        {
            // Going through HandleInstrumentMessageForSWBBOs means the cached BBO and subscriber
            // notification behave exactly as for a feed message.
            await HandleInstrumentMessageForSWBBOs(bbos.First());
        }
    }

    public override async Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping()
    {
        // Only spot instruments marked tradeable are queried, and they are passed to the provider
        // by exchange symbol.
        var swInstruments = GetSWInstruments().Where(x => x.InstrumentKind == InstrumentKind.Spot && x.SWInstrumentTradeable).Select(y => y.SymbolExchange).ToList();
        var bmis = await BitmexMarketDataProvider.GetInstrumentPrices(swInstruments);
        List<CurrencyConverterPriceDTO> prices = new List<CurrencyConverterPriceDTO>();

        foreach (BitmexInstrumentUpdate bmi in bmis)
        {
            // Instruments that fail the symbol lookup return null and are left out of the result.
            CurrencyConverterPrice ccp = await TryParseCurrencyConverterPrice(bmi);
            if (ccp != null)
            {
                prices.Add(ccp.GetDTO());
            }
        }
        return prices;
    }

    /// <summary>
    /// Fetches a fresh REST price for one SymbolSW. It returns null when the instrument is unknown,
    /// the response has no matching symbol, or parsing fails.
    /// </summary>
    public override async Task<CurrencyConverterPriceDTO> GetCurrencyConverterPrice(string symbolSW)
    {
        if (!TryGetSWInstrumentInternal(symbolSW, out SWInstrument swInstrument))
        {
            await Logger.LogWarningMessageOnce("Could not look up swInstrument from SymbolSW " + symbolSW
                + " on Exchange " + ExchangeName + ". CurrencyConverterPrices might not be available for this instrument.");
            return null;
        }
        var bmis = await BitmexMarketDataProvider.GetInstrumentPrices(new List<string>() { swInstrument.SymbolExchange });

        // The response is filtered to the exact exchange symbol that was requested.
        var bmi = bmis.Where(x => x.Symbol == swInstrument.SymbolExchange).FirstOrDefault();
        if (bmi == null)
        {
            return null;
        }
        CurrencyConverterPrice ccp = await TryParseCurrencyConverterPrice(bmi);
        if (ccp == null)
        {
            return null;
        }
        return ccp.GetDTO();
    }

    /// <summary>
    /// Resolves the instrument for a REST instrument snapshot and updates the shared converter
    /// price cache. It returns the cached object, or null only when the symbol is unknown.
    /// </summary>
    private async Task<CurrencyConverterPrice> TryParseCurrencyConverterPrice(BitmexInstrumentUpdate bmi)
    {
        CurrencyConverterPrice ccp = null;
        var symbolToMonitor = new UniqueExchangeSymbol(bmi.Symbol, ExchangeInstrumentKind.Future);
        SWInstrument swInstrument = null;
        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(symbolToMonitor, out swInstrument))
        {
            await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + symbolToMonitor + 
                " on Exchange " + ExchangeName.ToString() + ". CurrencyConverterPrices might not be available for this instrument.");
            return ccp;
        }

        // The cached object is reused and changed in place, so REST results also update the state
        // read by HandleInstrumentMessageForCurrencyConversion.
        if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out ccp))
        {
            ccp = new CurrencyConverterPrice();
            ccp.BobId = Id;
            ccp.BaseCurrency = swInstrument.BaseCurrency;
            ccp.QuoteCurrency = swInstrument.QuoteCurrency;
            ccp.SymbolSW = swInstrument.SymbolSW;
            _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccp);
        }

        // Fields missing from the response leave the cached values as they were.
        if (bmi.LastPrice != null)
            ccp.LastPrice = bmi.LastPrice.Value;

        if (bmi.Volume24h.HasValue)
            ccp.BaseCurrency24HrVolume = bmi.Volume24h.Value;
        
        return ccp;
    }

    /// <summary>
    /// Uses a single provider REST call as a health probe for public REST data.
    /// </summary>
    protected override async Task QueryBobStabilityAndUpdateBobInfo()
    {
        try
        {
            // The result is discarded. Only whether the call throws decides the flag, and any
            // exception marks public REST data as unstable.
            await BitmexMarketDataProvider.GetUrgentAnnouncements();
            _bobInfo.PublicRestDataIsStable = true;
        }
        catch (Exception)
        {
            _bobInfo.PublicRestDataIsStable = false;
        }
    }

    /// <summary>
    /// Returns funding rate history for a perp between the given times, converted to DTOs and
    /// sorted newest first.
    /// </summary>
    public override async Task<List<SWHistoricalFundingRateDTO>> GetHistoricalFundingRates(string symbolSW, DateTime startDateTimeUTC, DateTime endDateTimeUTC)
    {
        // Retrieve instrument object, assert that it's a perp, and obtain funding interval for history calculation
        if (!TryGetSWInstrumentInternal(symbolSW, out SWInstrument swInstrument))
        {
            throw new Exception("Could not retrieve SWInstrument from symbolSW " + symbolSW + " on Exchange " + ExchangeName.ToString());
        }
        // Only perps carry funding history, and any other kind throws.
        if (swInstrument.InstrumentKind != InstrumentKind.Perp)
            throw new Exception($"Cannot request funding history for a symbol of type {swInstrument.InstrumentKind}.");
        
        // A perp needs a non-zero funding interval here. GetSWInstrument sets it to 480 minutes
        // for every perp.
        if (!swInstrument.FundingIntervalInMinutes.HasValue || swInstrument.FundingIntervalInMinutes.Value == 0)
            throw new Exception($"The FundingIntervalInMinutes for a perp is not set correctly for {swInstrument.SymbolSW} on {ExchangeName} bob. Devs investigate.");
        
        // Retrieve funding history from provider
        var response = await BitmexMarketDataProvider.GetFundingRateHistory(swInstrument.SymbolExchange, startDateTimeUTC, endDateTimeUTC);
        
        var rateDTOs = new List<SWHistoricalFundingRateDTO>();
        
        foreach (var rate in response)
        {
            // Each provider record becomes one DTO built from the instrument, its funding rate and
            // its timestamp.
            rateDTOs.Add(CreateHistoricalFundingRateDTO(
                swInstrument,
                rate.FundingRate,
                rate.Timestamp
            ));
        }

        // The sort is applied here whatever order the provider returns.
        return rateDTOs.OrderByDescending(x => x.TimestampUTC).ToList();
    }
    
    /// <summary>
    /// Asks the provider to refresh the order book for the symbol's exchange code.
    /// </summary>
    private async Task RefreshOrderBook(UniqueExchangeSymbol ues)
    {
        await BitmexMarketDataProvider.RefreshOrderBook(ues.SymbolExchange);
    }

    /// <summary>
    /// Passed to each DoublyLinkedListDictionaryOrderBook as its refresh callback, and forwards to
    /// the provider's full order book refresh.
    /// </summary>
    private async Task RefreshFullOrderBook(UniqueExchangeSymbol ues)
    {
        await BitmexMarketDataProvider.RefreshFullOrderBook(ues.SymbolExchange);
    }

    /// <summary>
    /// Maps BitMEX's instrument type code, compared in upper case, to an InstrumentKind. Only Perp,
    /// Spot and Future are ever returned.
    /// </summary>
    private async Task<InstrumentKind> GetInstrumentKind(string type)
    {
        switch (type.ToUpper())
        {
            case "FFWCSX":
                return InstrumentKind.Perp;
            case "FFWCSF":
                return InstrumentKind.Perp;
            case "IFXXXP":
                return InstrumentKind.Spot;
            case "MRCXXX":
                return InstrumentKind.Spot;
            case "MRFXXX":
                return InstrumentKind.Spot;
            case "FFCCSX":
                return InstrumentKind.Future;
            case "MRBXXX":
                return InstrumentKind.Spot;
            case "MRRXXX":
                return InstrumentKind.Spot;
            case "MRIXXX":
                return InstrumentKind.Spot;
            // An unrecognised code is logged once and treated as Spot, so the instrument still
            // gets built.
            default:
                await Logger.LogWarningMessageOnce("Could not determine InstrumentKind for an instrument on " + ExchangeName.ToString() + " from the string " + type);
                return InstrumentKind.Spot;
        }
    }

    /// <summary>
    /// Builds an SWInstrument from one BitMEX instrument or index record: currencies, multiplier,
    /// per-kind exposure and minimum quantity, maximum quantities, step sizes and order options. It
    /// returns null for a future with no expiry.
    /// </summary>
    private async Task<SWInstrument> GetSWInstrument(BitmexInstrumentUpdate bmi)
    {
        // The value stored as FundingIntervalInMinutes for perps.
        int marketMinuteKind = 480;
        // ExchangeInstrumentKind is always Future here, which is why every lookup elsewhere in the
        // class builds its UniqueExchangeSymbol with Future.
        SWInstrument swi = new SWInstrument() { BobId = Id, 
                                                InstrumentKind = await GetInstrumentKind(bmi.Typ), 
                                                ExchangeInstrumentKind = ExchangeInstrumentKind.Future, 
                                                ExchangeName = WebService.Models.ExchangeName.BitMEX, 
                                                ExchangeTradingView = "BITMEX", 
                                                ExchangeSite = BitmexMarketDataProvider.ExchangeSite,
                                                SymbolExchange = bmi.Symbol,
                                                BaseCurrency = (bmi.Underlying.ToUpper() == "XBT" ? "BTC" : bmi.Underlying.ToUpper()),
                                                QuoteCurrency = (bmi.QuoteCurrency.ToUpper()) == "XBT" ? "BTC" : (bmi.QuoteCurrency.ToUpper()),
                                                MarginAdjustmentIncrementSize = 0.01m, //BitMEX does not return this value, so it is hard coded
                                              };

        // An empty or null settle currency leaves SettlementCurrency unset. XBT and GWEI are
        // mapped, and anything else is uppercased.
        if (!string.IsNullOrEmpty(bmi.SettleCurrency))
        {
            switch (bmi.SettleCurrency.ToUpper())
            {
                case "XBT":
                    swi.SettlementCurrency = "BTC";
                    break;
                case "GWEI":
                    swi.SettlementCurrency = "ETH";
                    break;
                default:
                    swi.SettlementCurrency = bmi.SettleCurrency.ToUpper();
                    break;
            }
        }
        swi.ExpiryDateTime = bmi.Expiry;
        // Perps get a ".P" suffix on the TradingView symbol. For example, a perp with symbol "abc"
        // gives "ABC.P".
        swi.SymbolTradingView = bmi.Symbol.ToUpper() + (swi.InstrumentKind == InstrumentKind.Perp ? ".P" : "");
        // Only the "unlisted" state, compared in lower case, makes the instrument non-tradeable.
        swi.SWInstrumentTradeable = bmi.State.ToLower() != "unlisted";
        // Non-tradeable spot entries are flagged for currency conversion use only.
        if (swi.InstrumentKind == InstrumentKind.Spot && !swi.SWInstrumentTradeable)
            swi.DerivativeUnderlyingForCurrencyConversion = true;

        // Multiplier instruments take the absolute UnderlyingToPositionMultiplier, or else the
        // absolute UnderlyingToSettleMultiplier. If neither is present, Multiplier stays unset and
        // the order book and trade handlers later drop data for it. Other instruments take the
        // absolute Multiplier, or 1.
        if (IsMultiplierInstrument(swi))
        {
            if (bmi.UnderlyingToPositionMultiplier.HasValue)
            {
                swi.Multiplier = Math.Abs(bmi.UnderlyingToPositionMultiplier.Value);

            }
            else if (bmi.UnderlyingToSettleMultiplier.HasValue)
            {
                swi.Multiplier = Math.Abs(bmi.UnderlyingToSettleMultiplier.Value);
            }
        }
        else
            swi.Multiplier = (bmi.Multiplier.HasValue ? Math.Abs(bmi.Multiplier.Value) : 1);

        //Compile per instrument type rules
        switch (swi.InstrumentKind)
        {
            //Spot
            case InstrumentKind.Spot:
                {
                    //Exposure, this is always the more valued instrument
                    swi.ExposureCurrencyType = CurrencyType.BaseCurrency;

                    //Probably should start storing underlying currency and quote currency so we can write away from string manipulation
                    swi.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;

                    //MinQuantity 
                    //MinQuantity must equal the increment size for the symbol on the exchange
                    swi.MinQuantity = bmi.LotSize / bmi.UnderlyingToPositionMultiplier;
                    // Spot MinQuantity was set just above as LotSize /
                    // UnderlyingToPositionMultiplier. For example, 100 / 10000 = 0.01. Only spot
                    // instruments call SetDisplayCurrenciesAndMultiplier here. Derivatives get
                    // their display currency later in UpdateSWInstruments.
                    SetSymbolSW(swi);
                    SetDisplayCurrenciesAndMultiplier(swi, swi.BaseCurrency, swi.QuoteCurrency);
                    break;
                }
            case InstrumentKind.Perp:
                {
                    //Not going to give meangingful value here on Bitmex
                    swi.FundingIntervalInMinutes = marketMinuteKind;

                    //If it's a quanto
                    if (bmi.IsQuanto == true)
                    {
                        // Quanto perps are sized in contracts. Their multiplier is in quote
                        // currency and replaces the value set earlier when a FairPrice is
                        // available.
                        swi.InstrumentKind = InstrumentKind.Perp;
                        swi.ExposureCurrencyType = CurrencyType.BaseCurrency;
                        swi.DefaultQuantityCurrencyType = CurrencyType.Contracts;
                        swi.MultiplierCurrencyType = CurrencyType.QuoteCurrency;

                        if (bmi.FairPrice.HasValue)
                        {
                            (bool isSuccess, Decimal multiplier) = await GetQuantoMultiplier(bmi.Symbol, bmi.FairPrice.Value);
                            if (isSuccess)
                            {
                                swi.Multiplier = multiplier;
                            }
                        }
  
                        // For quantos, the lot size is the minimum quantity without conversion,
                        // since quantity is counted in contracts.
                        swi.MinQuantity = bmi.LotSize;
                        SetSymbolSW(swi);
                    }
                    else if (bmi.IsInverse == true)
                    {
                        swi.ExposureCurrencyType = CurrencyType.BaseCurrency;
                        swi.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;

                        if (bmi.Multiplier.HasValue && bmi.UnderlyingToSettleMultiplier.HasValue &&
                            bmi.LotSize.HasValue &&
                            bmi.UnderlyingToSettleMultiplier.HasValue && 
                            bmi.UnderlyingToSettleMultiplier.Value != 0)
                        {

                            // Inverse minimum quantity. For example, Multiplier -100,
                            // UnderlyingToSettleMultiplier -100000000 and LotSize 100 give
                            // 0.000001 * 100 = 0.0001. If any input is missing or the divisor is
                            // zero, MinQuantity stays unset.
                            swi.MinQuantity = bmi.Multiplier / bmi.UnderlyingToSettleMultiplier * bmi.LotSize;
                        }

                        SetSymbolSW(swi);
                    }
                    else
                    {
                        swi.ExposureCurrencyType = CurrencyType.BaseCurrency;

                        swi.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;

                        if (bmi.Multiplier.HasValue && bmi.QuoteToSettleMultiplier.HasValue && bmi.LotSize.HasValue &&
                            bmi.QuoteToSettleMultiplier.Value != 0)
                        {
                            // Remaining perps use QuoteToSettleMultiplier as the divisor, with the
                            // same guards for missing values and a zero divisor.
                            swi.MinQuantity = bmi.Multiplier / bmi.QuoteToSettleMultiplier * bmi.LotSize;
                        }
                        SetSymbolSW(swi);
                    }
                    break;
                }
            case InstrumentKind.Future:
                {
                    //If it's a quanto
                    if (bmi.IsQuanto == true)
                    {
                        swi.InstrumentKind = InstrumentKind.Future;
                        //Exposure, this is always the more valued instrument
                        swi.ExposureCurrencyType = CurrencyType.BaseCurrency;

                        swi.DefaultQuantityCurrencyType = CurrencyType.Contracts;
                        swi.MultiplierCurrencyType = CurrencyType.QuoteCurrency;

                        if (bmi.FairPrice.HasValue)
                        {
                            (bool isSuccess, Decimal multiplier) = await GetQuantoMultiplier(bmi.Symbol, bmi.FairPrice.Value);
                            if (isSuccess)
                            {
                                swi.Multiplier = multiplier;
                            }
                        }

                        swi.MinQuantity = bmi.LotSize;
                        // A quanto future needs an expiry. Without one, a warning is logged and
                        // null is returned, and UpdateSWInstruments skips null.
                        if (swi.ExpiryDateTime != null)
                        {
                            SetSymbolSW(swi);
                        }
                        else
                        {
                            await Logger.LogWarningMessageOnce($"Unable to create SWInstrument for Instrument with exchange symbol {bmi.Symbol} this instrument will not be available.");
                            return null;
                        }
                    }
                    else if (bmi.IsInverse == true)
                    {
                        swi.ExposureCurrencyType = CurrencyType.BaseCurrency;
                        swi.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;

                        if (bmi.Multiplier.HasValue && bmi.UnderlyingToSettleMultiplier.HasValue &&
                            bmi.LotSize.HasValue &&
                            bmi.UnderlyingToSettleMultiplier.HasValue && bmi.UnderlyingToSettleMultiplier.Value != 0)
                        {
                            // Same inverse minimum quantity formula as for perps.
                            swi.MinQuantity = bmi.Multiplier / bmi.UnderlyingToSettleMultiplier * bmi.LotSize;
                        }

                        // Futures without an expiry are rejected in each branch, so every future
                        // in the catalog has ExpiryDateTime set.
                        if (swi.ExpiryDateTime != null)
                        {
                            SetSymbolSW(swi);
                        }
                        else
                        {
                            await Logger.LogWarningMessageOnce($"Unable to create SWInstrument for Instrument with exchange symbol {bmi.Symbol} this instrument will not be available.");
                            return null;
                        }
                    }
                    else
                    {
                        swi.ExposureCurrencyType = CurrencyType.BaseCurrency;

                        swi.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;

                        if (bmi.Multiplier.HasValue && bmi.QuoteToSettleMultiplier.HasValue && bmi.LotSize.HasValue &&
                            bmi.QuoteToSettleMultiplier.Value != 0)
                        {
                            // Same quote-settled formula as for perps. MinQuantity stays unset
                            // when inputs are missing or the divisor is zero.
                            swi.MinQuantity = bmi.Multiplier / bmi.QuoteToSettleMultiplier * bmi.LotSize;
                        }
                        if (swi.ExpiryDateTime != null)
                        {
                            SetSymbolSW(swi);
                        }
                        else
                        {
                            await Logger.LogWarningMessageOnce($"Unable to create SWInstrument for Instrument with exchange symbol {bmi.Symbol} this instrument will not be available.");
                            return null;
                        }
                    }
                    break;
                }
            // Logged once. The instrument is still returned with only the common fields below set.
            default:
                await Logger.LogWarningMessageOnce("Bitmex instrument kind '" + bmi.Typ + "' not catered for - please ask a developer to look at this.");
                break;
        }

        // Maximum order quantities are set only when BitMEX reports MaxOrderQty. Multiplier
        // instruments need a non-zero Multiplier, otherwise the limits stay unset.
        if (bmi.MaxOrderQty.HasValue)
        {
            if (IsMultiplierInstrument(swi))
            {
                if (swi.Multiplier.HasValue && swi.Multiplier.Value != 0)
                {
                    // Converted to the same units as order book and trade sizes, then passed
                    // through RoundValueDownToStepSize with TickSize. For example, MaxOrderQty
                    // 10000000 with Multiplier 10000 gives 1000 before rounding.
                    swi.MaxQuantityLimit = (bmi.MaxOrderQty / swi.Multiplier).RoundValueDownToStepSize(bmi.TickSize);
                    swi.MaxQuantityMarket = (bmi.MaxOrderQty / swi.Multiplier).RoundValueDownToStepSize(bmi.TickSize);
                }
            }
            else
            {
                swi.MaxQuantityLimit = bmi.MaxOrderQty.Value.RoundValueDownToStepSize(bmi.TickSize);
                swi.MaxQuantityMarket = bmi.MaxOrderQty.Value.RoundValueDownToStepSize(bmi.TickSize);
            }
            
        }

        //BitMEX does not give us steps, they just use the min for trade sizes
        swi.QuantityStepSize = swi.MinQuantity;

        // The price step is the exchange tick size with no conversion.
        swi.PriceStepSize = bmi.TickSize;

        // The same three time-in-force values are added for every instrument, for both normal and
        // reduce-only orders.
        swi.SupportedTimeInForce.Add(TimeInForce.GTC);
        swi.SupportedTimeInForce.Add(TimeInForce.FOK);
        swi.SupportedTimeInForce.Add(TimeInForce.IOC);
        swi.PostOnlySupported = true;

        swi.MarketOrdersSupported = true;
        swi.ReduceOnlyMarketSupported = true;
        swi.ReduceOnlyTIFSupported.Add(TimeInForce.GTC);
        swi.ReduceOnlyTIFSupported.Add(TimeInForce.FOK);
        swi.ReduceOnlyTIFSupported.Add(TimeInForce.IOC);

        return swi;
    }

    //This is called by QUANTOS only
    private async Task<(bool isSuccess, Decimal multiplier)> GetQuantoMultiplier(string symbolExchange, Decimal fairPrice)
    {
        // Returned as 0 on every failure path, together with false.
        Decimal multiplier = 0;
        // Reads the provider's instrument cache rather than the record passed to the caller, so a
        // symbol absent from that cache fails here.
        if (!BitmexMarketDataProvider.Instruments.TryGetValue(symbolExchange, out BitmexInstrumentUpdate exchangeInstrument))
        {
            await Logger.LogWarningMessageOnce("Unable to retrieve exchangeInstrument " + symbolExchange
                                                + " from BitMEX. Contract value in settlement currency will not be displayed.");
            return (false, multiplier);
        }

        if (exchangeInstrument.Multiplier.HasValue)
        {
            if (exchangeInstrument.SettleCurrency.ToUpper() == "XBT")
            {
                // For XBT settlement: Multiplier 100 with fairPrice 30000 gives 100 / 100000000 *
                // 30000 = 0.03.
                multiplier = (exchangeInstrument.Multiplier.Value / 100_000_000) * fairPrice;
                return (true, multiplier);
            }
            else if (exchangeInstrument.SettleCurrency.ToUpper() == "ETH" || exchangeInstrument.SettleCurrency.ToUpper() == "GWEI")
            {
                // For ETH or GWEI settlement: Multiplier 1000 with fairPrice 2000 gives 1000 /
                // 1000000000 * 2000 = 0.002.
                multiplier = (exchangeInstrument.Multiplier.Value / 1_000_000_000) * fairPrice;
                return (true, multiplier);
            }
            else
            {
                // Any other settle currency is logged once and reported as a failure.
                await Logger.LogWarningMessageOnce("Sandwich does not yet cater for Quantos settled in currencies other than XBT and ETH on BitMEX"
                                                + ". Contract value in settlement currency will not be displayed. Please log a feature request.");
                return (false, multiplier);
            }
        }
        else
        {
            await Logger.LogWarningMessageOnce("Unable to calculate quanto multiplier for instrument: " + symbolExchange +
            " on BitMEX. ExchangeInstrument.Multiplier doesn't have value. Contract value in settlement currency will not be displayed.");
            return (false, multiplier);
        }
    }

    /// <summary>
    /// Decides whether sizes are divided by Multiplier in the order book, trade and max quantity
    /// code. It is true for spot and for linear perps and futures, and false for every other
    /// instrument.
    /// </summary>
    public bool IsMultiplierInstrument(SWInstrument swi)
    {
        if (swi.InstrumentKind == InstrumentKind.Spot)
            return true;
        if (swi.IsLinear()) 
        {
            if (swi.InstrumentKind == InstrumentKind.Perp || swi.InstrumentKind == InstrumentKind.Future)
                return true;
        }
        // Inverse and quanto instruments, and linear instruments of any other kind, end up here.
        return false;
    }
}
