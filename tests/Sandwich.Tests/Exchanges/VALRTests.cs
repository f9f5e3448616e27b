using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.VALR;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Exchanges;

public class VALRTests
{
    private static async Task<(VALRBob Bob, VALRHttpRequestor Requestor)> Venue(TestLogger logger, MITEVEX.Engine.ServicePackages.ExchangeServicePackage services)
    {
        var key = new ApiKey { ExchangeName = ExchangeName.VALR, Site = ExchangeSite.Live };
        var requestor = new VALRHttpRequestor(key, new EmptySyncContext(ExchangeName.VALR, logger), null, services);
        // The provider's constructor reads the public socket key from valr.json; the book is fed
        // here as its trade socket would.
        var provider = (VALRMarketDataProvider)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(VALRMarketDataProvider));
        VenueTestHelpers.SetField(provider, "<Requestor>k__BackingField", requestor);
        var bob = new VALRBob(1, provider, services);
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "BTCZAR", SymbolExchange = "BTCZAR", ExchangeInstrumentKind = ExchangeInstrumentKind.Spot, InstrumentKind = InstrumentKind.Spot, BaseCurrency = "BTC", QuoteCurrency = "ZAR", DefaultQuantityCurrencyType = CurrencyType.BaseCurrency });
        return (bob, requestor);
    }

    [Fact]
    public async Task Aggregated_order_book_update_replaces_the_full_book()
    {
        var logger = new TestLogger();
        var services = VenueTestHelpers.Services(logger);
        var (bob, _) = await Venue(logger, services);
        var book = new ArrayOrderBook(1, ExchangeName.VALR, ExchangeSite.Live, "BTCZAR", ExchangeInstrumentKind.Spot, "BTCZAR", 40, CurrencyType.BaseCurrency, false, null, logger);
        VenueTestHelpers.Field<SWConcDictionary<string, OrderBookBase>>(bob, "_fullOrderBooks")["BTCZAR"] = book;

        var message = SWSerializer.Deserialize<VALR_Base_Socket_Message<object>>("""
            {"type":"AGGREGATED_ORDERBOOK_UPDATE","currencyPairSymbol":"BTCZAR","data":{
              "Asks":[{"side":"sell","quantity":"0.005","price":"1200100","currencyPair":"BTCZAR","orderCount":1},{"side":"sell","quantity":"0.1","price":"1200000","currencyPair":"BTCZAR","orderCount":2}],
              "Bids":[{"side":"buy","quantity":"0.2","price":"1199000","currencyPair":"BTCZAR","orderCount":1},{"side":"buy","quantity":"0.3","price":"1199500","currencyPair":"BTCZAR","orderCount":1}],
              "LastChange":"2024-12-24T10:00:00.000Z","SequenceNumber":123}}
            """);
        await bob.HandleAggregatedOrderbookMessages(SWSerializer.Deserialize<VALR_Aggregated_Orderbook_Update>(message.Data.ToString()));

        var snapshot = await book.GetOrderBookSnapshot();
        Assert.Equal(1199500m, snapshot.Bids[0].Price);
        Assert.Equal(0.3m, snapshot.Bids[0].Size);
        Assert.Equal(1200000m, snapshot.Offers[0].Price);
        Assert.Equal(0.1m, snapshot.Offers[0].Size);
    }

    [Fact]
    public async Task Open_orders_update_becomes_a_partly_filled_post_only_sell()
    {
        var logger = new TestLogger();
        var services = VenueTestHelpers.Services(logger, "ZAR");
        var (bob, requestor) = await Venue(logger, services);
        var swExchange = new VALRSWExchange(new VALRPrivateExchange(bob, requestor, services, null, null), services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);

        var message = SWSerializer.Deserialize<VALR_Base_Socket_Message<object>>("""
            {"type":"OPEN_ORDERS_UPDATE","data":[{"orderId":"38511e49-a755-4f8f-a2b1-232bae6967dc","side":"sell","quantity":"0.2","price":"1210000","currencyPair":"BTCZAR",
              "createdAt":"2024-12-24T10:00:00.000Z","originalQuantity":"0.4","filledPercentage":"50.00","customerOrderId":"","updatedAt":"2024-12-24T10:00:01.000Z",
              "status":"Partially Filled","type":"post-only limit","timeInForce":"GTC"}]}
            """);
        await swExchange.ParseOpenOrdersUpdate(SWSerializer.Deserialize<List<VALR_Open_Orders_Update>>(message.Data.ToString()));

        var order = Assert.Single(swExchange.GetOrders());
        Assert.Equal("38511e49-a755-4f8f-a2b1-232bae6967dc", order.Id);
        Assert.Equal(OrderState.PartFilled, order.OrderState);
        Assert.Equal(OrderType.Limit, order.OrderType);
        Assert.True(order.PostOnly);
        Assert.Equal(1210000m, order.Price);
        Assert.Equal(-0.4m, order.QuantityExchange);
        Assert.Equal(-0.2m, order.FilledQuantity);
    }

    [Fact]
    public async Task An_older_entry_in_an_open_orders_batch_leaves_the_later_orders_in_it_processed()
    {
        var logger = new TestLogger();
        var services = VenueTestHelpers.Services(logger, "ZAR");
        var (bob, requestor) = await Venue(logger, services);
        var swExchange = new VALRSWExchange(new VALRPrivateExchange(bob, requestor, services, null, null), services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);
        static List<VALR_Open_Orders_Update> Orders(params (string Id, string UpdatedAt)[] orders) => SWSerializer.Deserialize<List<VALR_Open_Orders_Update>>("[" + string.Join(",", orders.Select(o =>
            $$"""{"orderId":"{{o.Id}}","side":"buy","quantity":"0.1","price":"1190000","currencyPair":"BTCZAR","createdAt":"2024-12-24T10:00:00.000Z","originalQuantity":"0.1","filledPercentage":"0.00","customerOrderId":"","updatedAt":"{{o.UpdatedAt}}","status":"Placed","type":"limit","timeInForce":"GTC"}""")) + "]");

        await swExchange.ParseOpenOrdersUpdate(Orders(("order-a", "2024-12-24T10:00:02.000Z")));
        // A late copy of order-a's older state arrives in the same batch as a new order.
        await swExchange.ParseOpenOrdersUpdate(Orders(("order-a", "2024-12-24T10:00:01.000Z"), ("order-b", "2024-12-24T10:00:01.000Z")));

        Assert.Equal(["order-a", "order-b"], swExchange.GetOrders().Select(o => o.Id).OrderBy(id => id).ToList());
    }

    [Fact]
    public async Task A_price_subscriber_that_comes_after_a_bbo_subscriber_gets_the_market_summary_price()
    {
        var logger = new TestLogger();
        var services = VenueTestHelpers.Services(logger);
        var (bob, _) = await Venue(logger, services);
        // The market summary topic is already open on the trade socket, so handlers only join it and the socket is not called.
        VenueTestHelpers.SetField(bob.MarketDataProvider, "_tradeBossocket", System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(VALRTradeBosSocket)));
        var summaryHandlers = new ConcurrentHashSet<Func<VALR_Market_Summary_Update, Task>>();
        VenueTestHelpers.SetField(bob.MarketDataProvider, "_marketSummaryUpdateSubscribers", new SWConcDictionary<string, ConcurrentHashSet<Func<VALR_Market_Summary_Update, Task>>> { ["BTCZAR"] = summaryHandlers });
        var price = new TaskCompletionSource<SWPriceDTO>();

        await bob.SubscribeToSWBBO(SWSubscribeType.Subscribe, "BTCZAR", _ => Task.CompletedTask);
        await bob.SubscribeToSWPrices(SWSubscribeType.Subscribe, "BTCZAR", p => { price.TrySetResult(p); return Task.CompletedTask; });
        var summary = SWSerializer.Deserialize<VALR_Market_Summary_Update>("""{"currencyPairSymbol":"BTCZAR","askPrice":"1200000","bidPrice":"1199000","lastTradedPrice":"1199500","baseVolume":"12.5","created":"2024-12-24T10:00:00.000Z"}""");
        foreach (var handler in summaryHandlers.ToList())
            await handler(summary);

        Assert.Same(price.Task, await Task.WhenAny(price.Task, Task.Delay(5000)));
        Assert.Equal(1199500m, price.Task.Result.LastPrice);
    }

    [Fact]
    public void A_transaction_history_entry_keeps_its_type_and_order_details()
    {
        var transaction = Assert.Single(SWSerializer.Deserialize<List<VALR_TransactionHistory>>("""
            [{"transactionType":{"type":"LIMIT_BUY","description":"Limit Buy"},"debitCurrency":"ZAR","debitValue":"1200","creditCurrency":"BTC","creditValue":"0.001","feeCurrency":"BTC","feeValue":"0.0000015",
              "eventAt":"2024-12-24T10:00:01.000Z","additionalInfo":{"costPerCoin":1200000,"costPerCoinSymbol":"ZAR","currencyPairSymbol":"BTCZAR","orderId":"38511e49-a755-4f8f-a2b1-232bae6967dc"},"id":"5d9a7d8e"}]
            """));

        Assert.Equal(("LIMIT_BUY", "BTCZAR", "38511e49-a755-4f8f-a2b1-232bae6967dc"), (transaction.Type, transaction.CurrencyPairSymbol, transaction.OrderId));
    }
}
