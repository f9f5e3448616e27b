/*
 * Turns AltCoinTrader market data into the engine's instrument, currency, price, order-book and
 * currency-converter models. Instruments are built from the market data provider's instrument
 * list, all as spot with fixed step sizes, and currencies are then read back from them. Each
 * subscription passes a handler to the provider. Trade streams feed either last-price subscribers
 * or the currency-converter cache. One order-book stream per symbol feeds an ArrayOrderBook shared
 * by BBO and full-book subscribers. The trade and order-book handlers map the exchange symbol back
 * to a registered instrument and throw if there is none.
 */
using Microsoft.IdentityModel.Tokens;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.EngineModels.Public;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.AltCoinTrader;

public class AltCoinTraderBob : Bob
{
    /// <summary>
    /// MarketDataProvider must be an AltCoinTraderMarketDataProvider; any other type makes each
    /// access throw InvalidCastException.
    /// </summary>
    AltCoinTraderMarketDataProvider AltCoinTraderMarketDataProvider => (AltCoinTraderMarketDataProvider)MarketDataProvider;

    public AltCoinTraderBob(int id, MarketDataProviderBase marketDataProvider, ExchangeServicePackage exchangeServicePackage) : base(id, marketDataProvider, exchangeServicePackage)
    {
    }

    /// <summary>
    /// Currencies are read back from the instruments, so this must run after UpdateSWInstruments. A
    /// currency used by several pairs is added once. Exchange and MITEVEX names are the same
    /// string.
    /// </summary>
    protected override async Task UpdateSWCurrencies()
    {
        var swInstruments = GetSWInstruments();
        var localCurrencies = new SWConcDictionary<string, SWCurrency>();

        foreach (var instrument in swInstruments)
        {
            // For example, with BTC/ZAR then ETH/ZAR, ZAR is created on the first pair and found
            // on the second, so the dictionary ends with three entries.
            if (!localCurrencies.TryGetValue(instrument.BaseCurrency, out var localBase))
            {
                localBase = new SWCurrency();
                localBase.BobId = Id;
                localBase.CurrencyExchange = instrument.BaseCurrency;
                localBase.CurrencySW = instrument.BaseCurrency;
                localCurrencies.TryAdd(localBase.CurrencySW, localBase);
            }

            if (!localCurrencies.TryGetValue(instrument.QuoteCurrency, out var localQuote))
            {
                localQuote = new SWCurrency();
                localQuote.BobId = Id;
                localQuote.CurrencyExchange = instrument.QuoteCurrency;
                localQuote.CurrencySW = instrument.QuoteCurrency;
                localCurrencies.TryAdd(localQuote.CurrencySW, localQuote);
            }
        }

        // The whole rebuilt set is handed over in one call, not added entry by entry.
        await UpdateSWCurrenciesToOnlyAndNotify(localCurrencies);
    }

    protected override async Task UpdateSWInstruments()
    {
        var newInstruments = new SWConcDictionary<string, SWInstrument>();

        foreach (var inst in AltCoinTraderMarketDataProvider.AltCoinTraderInstruments.Values)
        {
            var localInst = new SWInstrument();
            localInst.BobId = Id;
            localInst.ExchangeName = ExchangeName.AltCoinTrader;
            localInst.ExchangeSite = AltCoinTraderMarketDataProvider.ExchangeSite;
            localInst.SymbolExchange = inst.SymbolExchange;
            localInst.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
            localInst.InstrumentKind = InstrumentKind.Spot;
            localInst.BaseCurrency = inst.BaseCurrency;
            localInst.QuoteCurrency = inst.QuoteCurrency;
            // Runs after the symbol, base and quote fields are assigned, because the SymbolSW it
            // sets is the key used below.
            SetSymbolSW(localInst);

            localInst.SWInstrumentTradeable = true;
            localInst.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;
            // Both quantity and price move in steps of 0.00000001, the same for every pair.
            localInst.QuantityStepSize = 0.00000001M;
            localInst.PriceStepSize = 0.00000001M;
            // The minimum order value of 4 is counted in the quote currency set on the next line,
            // not in the base currency.
            localInst.MinValue = 4M;
            localInst.MinValueCurrency = inst.QuoteCurrency;
            localInst.SupportedTimeInForce.Add(TimeInForce.GTC);
            localInst.NotifyBBOFromOrderBook = true;

            SetDisplayCurrenciesAndMultiplier(localInst, localInst.BaseCurrency, localInst.QuoteCurrency);

            // If two exchange instruments give the same SymbolSW, the first one is kept and each
            // later one is only logged.
            if (!newInstruments.TryAdd(localInst.SymbolSW, localInst))
            {
                await Logger.Warn("There is a duplicate symbolSW " + localInst.SymbolSW + " in AltCoinTraderBob. You might want to look at how to ensure uniqueness for symbolSW.");
            }
        }

        await UpdateSWInstrumentsToOnlyAndNotify(newInstruments);
        // Runs after the new instruments are stored, so UpdateSWCurrencies reads this fresh list
        // through GetSWInstruments.
        await UpdateSWCurrencies();
    }

    protected override Task SubscribeToCurrencyConverterPriceInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        if (subscribeType == SWSubscribeType.UnSubscribe)
            throw new NotImplementedException();

        // Uses HandleTradesForCC, so these trades fill the currency-converter cache instead of the
        // last-price objects.
        return AltCoinTraderMarketDataProvider.SubscribeToAltCoinTradePrice(SWSubscribeType.Subscribe, swInstrument.SymbolExchange, HandleTradesForCC);
    }

    protected override async Task SubscribeToPricesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        // The subscribe type is passed through, so the same call both opens and closes the trade
        // stream.
        await AltCoinTraderMarketDataProvider.SubscribeToAltCoinTradePrice(subscribeType, swInstrument.SymbolExchange, HandleTradesForLastPrice);
    }

    protected override async Task SubscribeToBBOInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            // One book per SymbolSW, kept at depth 20, is shared with the full-order-book path, so
            // whichever path subscribes first creates it.
            if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out var orderBook))
            {
                orderBook = new ArrayOrderBook(Id, ExchangeName, ExchangeSite, swInstrument.SymbolExchange, swInstrument.ExchangeInstrumentKind, swInstrument.SymbolSW, 20, CurrencyType.BaseCurrency, false, RefreshOrderBook, Logger);
                _fullOrderBooks.TryAdd(swInstrument.SymbolSW, orderBook);
            }

            // BBO and full-book subscribers share one provider stream, so it is only opened when
            // no full-book subscriber has opened it already.
            if (!_fullOrderBookSubscribers.ContainsKey(swInstrument.SymbolSW))
            {
                await AltCoinTraderMarketDataProvider.SubscribeToOrderbookUpdates(subscribeType, swInstrument.SymbolExchange, HandleOrderbookUpdates);
            }
        }
        else
        {
            // The stream is closed and the shared book dropped only when no full-book subscriber
            // still needs them.
            if (!_fullOrderBookSubscribers.ContainsKey(swInstrument.SymbolSW))
            {
                await AltCoinTraderMarketDataProvider.SubscribeToOrderbookUpdates(subscribeType, swInstrument.SymbolExchange, HandleOrderbookUpdates);
                _fullOrderBooks.TryRemove(swInstrument.SymbolSW, out _);
            }
        }
    }

    protected override async Task SubscribeToFullOrderBookInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out var orderBook))
            {
                orderBook = new ArrayOrderBook(Id, ExchangeName, ExchangeSite, swInstrument.SymbolExchange, swInstrument.ExchangeInstrumentKind, swInstrument.SymbolSW, 20, CurrencyType.BaseCurrency, false, RefreshOrderBook, Logger);
                _fullOrderBooks.TryAdd(swInstrument.SymbolSW, orderBook);
            }

            // Mirrors the BBO path: the shared stream is only opened when no BBO subscriber has
            // opened it already.
            if (!_bboSubscribers.ContainsKey(swInstrument.SymbolSW))
            {
                await AltCoinTraderMarketDataProvider.SubscribeToOrderbookUpdates(subscribeType, swInstrument.SymbolExchange, HandleOrderbookUpdates);
            }
        }
        else
        {
            // The stream is closed and the book dropped only when no BBO subscriber still needs
            // them.
            if (!_bboSubscribers.ContainsKey(swInstrument.SymbolSW))
            {
                await AltCoinTraderMarketDataProvider.SubscribeToOrderbookUpdates(subscribeType, swInstrument.SymbolExchange, HandleOrderbookUpdates);
                _fullOrderBooks.TryRemove(swInstrument.SymbolSW, out _);
            }
        }
    }

    public async Task HandleOrderbookUpdates(OrderBookSnapshot? incomingOrderBookSnapshot)
    {
        if (incomingOrderBookSnapshot == null)
            return;

        var uniqueExchangeSymbol = new UniqueExchangeSymbol(incomingOrderBookSnapshot.SymbolExchange, incomingOrderBookSnapshot.ExchangeInstrumentKind);

        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument? swInstrument))
        {
            throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + uniqueExchangeSymbol + " on Exchange " + ExchangeName.ToString());
        }

        incomingOrderBookSnapshot.BobId = Id;

        // Updates for a symbol whose book was removed on unsubscribe, or never created, are
        // dropped here.
        if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out var orderBook))
            return;

        // Each update is loaded as a full snapshot that rebuilds the book. When the bootstrap
        // reports false, subscribers are not notified.
        if (!await orderBook!.BootstrapOrderBookFromFullSnapShot(incomingOrderBookSnapshot.Bids, incomingOrderBookSnapshot.Offers, incomingOrderBookSnapshot.DateTimeUTC))
            return;

        await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, swInstrument, orderBook);
    }

    async Task HandleTradesForLastPrice(List<SWTrade> trades)
    {
        if (trades.IsNullOrEmpty())
            return;

        // Only the first trade of each batch sets the price. The rest of the batch is ignored.
        var firstTrade = trades.First();

        // The kind is fixed to Spot because every instrument built in UpdateSWInstruments is spot.
        var uniqueExchangeSymbol = new UniqueExchangeSymbol(firstTrade.SymbolExchange, ExchangeInstrumentKind.Spot);

        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument? swInstrument))
        {
            throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + uniqueExchangeSymbol + " on Exchange " + ExchangeName.ToString());
        }

        // A price object is only created and updated while the symbol has last-price subscribers.
        if (_swPriceSubscribers.TryGetValue(swInstrument.SymbolSW, out var swPriceSubscribers))
        {
            if (!_swPrices.TryGetValue(swInstrument.SymbolSW, out var swPrice))
            {
                swPrice = new SWPrice(ExchangeName, ExchangeSite, Id);
                swPrice.SymbolSW = swInstrument.SymbolSW;
                _swPrices.TryAdd(swInstrument.SymbolSW, swPrice);
            }

            swPrice.LastPrice = firstTrade.Price;

            await NotifyChanged<SWPriceDTO, SWPrice>(swPriceSubscribers, swPrice);
        }
    }

    async Task HandleTradesForCC(List<SWTrade> trades)
    {
        if (trades.IsNullOrEmpty())
            return;

        var firstTrade = trades.First();

        var uniqueExchangeSymbol = new UniqueExchangeSymbol(firstTrade.SymbolExchange, ExchangeInstrumentKind.Spot);

        if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument? swInstrument))
        {
            throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + uniqueExchangeSymbol + " on Exchange " + ExchangeName.ToString());
        }

        // Unlike the last-price handler, the price is cached even with no subscribers, so the
        // polling loop in GetCurrencyConverterPrice can find it.
        if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out var currencyConverterPrice))
        {
            currencyConverterPrice = new CurrencyConverterPrice();
            currencyConverterPrice.BobId = Id;
            currencyConverterPrice.BaseCurrency = swInstrument.BaseCurrency;
            currencyConverterPrice.QuoteCurrency = swInstrument.QuoteCurrency;
            currencyConverterPrice.SymbolSW = swInstrument.SymbolSW;

            _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, currencyConverterPrice);
        }

        currencyConverterPrice.LastPrice = firstTrade.Price;

        if (_currencyConverterSubscribers.TryGetValue(swInstrument.SymbolSW, out var subscribers))
        {
            await NotifyChangedWithoutBuffers(subscribers, currencyConverterPrice);
        }
    }

    public override Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping()
    {
        // Returns a new empty list on every call.
        return Task.FromResult(new List<CurrencyConverterPriceDTO>());
    }

    public override async Task<CurrencyConverterPriceDTO?> GetCurrencyConverterPrice(string symbolSW)
    {
        CurrencyConverterPrice? tmp;

        // A cached price is returned at once without subscribing.
        if (_currencyConverterPrices.TryGetValue(symbolSW, out tmp))
        {
            return tmp.GetDTO();
        }

        // An unknown symbol throws before any subscription is made.
        if (!TryGetSWInstrumentInternal(symbolSW, out var swi))
        {
            throw new Exception("Could not retrieve SWInstrument from symbolSW " + symbolSW + " on Exchange " + ExchangeName.ToString());
        }

        await AltCoinTraderMarketDataProvider.SubscribeToAltCoinTradePrice(SWSubscribeType.Subscribe, swi.SymbolExchange, HandleTradesForCC);

        // Polls 20 times, 250 ms apart, waiting for the first trade to fill the cache. That is
        // about 5 seconds before the final check below.
        for (int i = 0; i < 20; i++)
        {
            if (_currencyConverterPrices.TryGetValue(symbolSW, out tmp))
            {
                return tmp.GetDTO();
            }

            await Task.Delay(250);
        }

        if (_currencyConverterPrices.TryGetValue(symbolSW, out tmp))
        {
            return tmp.GetDTO();
        }

        // No trade arrived in time. The subscription stays open, so a later call may hit the
        // cache.
        return null;
    }

    protected override async Task ForceBBOUpdateViaRest_Internal(SWInstrument swInstrument)
    {
        // Makes no REST request. It re-sends the cached BBO, and only when both a BBO and its
        // subscribers exist.
        if (_bbos.TryGetValue(swInstrument.SymbolSW, out var bbo) && _bboSubscribers.TryGetValue(swInstrument.SymbolSW, out var subscribers))
        {
            await NotifyChanged(subscribers, bbo.GetDTO());
        }
    }

    /// <summary>
    /// Handed to each ArrayOrderBook as its refresh callback. It does no work and completes at
    /// once.
    /// </summary>
    Task RefreshOrderBook(UniqueExchangeSymbol ues)
    {
        return Task.CompletedTask;
    }
}
