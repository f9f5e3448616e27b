using ConcurrentCollections;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.Coinbase;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Xunit;
using static Sandwich.Tests.Exchanges.VenueSocketHarness;

namespace Sandwich.Tests.Exchanges;

public class CoinbaseParsingTests
{
    [Fact]
    public async Task Level2_update_reaches_the_book_and_user_order_pushes_become_an_open_part_filled_order_with_a_fill_each()
    {
        var logger = Logger();
        var services = Services(logger, "USD");
        var key = Key(ExchangeName.Coinbase);
        var requestor = new CoinbaseHttpRequestor(key, new CoinbaseSyncContext(ExchangeName.Coinbase, logger, null), null, false, services);
        var provider = new CoinbaseMarketDataProvider(requestor, services, null, null);
        using var bob = VenueTestHelpers.Create<Bob>("MITEVEX.Engine.Exchanges.Coinbase.CoinbaseBob", 1, provider, services);
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "BTCUSD", SymbolExchange = "BTC-USD", BaseCurrency = "BTC", QuoteCurrency = "USD", InstrumentKind = InstrumentKind.Spot, ExchangeInstrumentKind = ExchangeInstrumentKind.Spot });
        var book = new DoublyLinkedListDictionaryOrderBook(1, ExchangeName.Coinbase, ExchangeSite.Live, "BTC-USD", ExchangeInstrumentKind.Spot, "BTCUSD", CurrencyType.BaseCurrency, false, null, logger);
        await book.BootstrapOrderBookFromFullSnapShot([new() { Price = 21920m, Size = 1m }], [new() { Price = 21921.74m, Size = 2m }, new() { Price = 21925m, Size = 3m }], DateTime.UtcNow);
        VenueTestHelpers.Field<SWConcDictionary<string, OrderBookBase>>(bob, "_fullOrderBooks")["BTCUSD"] = book;
        // As SubscribeToFullOrderbook leaves it: the bob listens to the product's level2 events.
        VenueTestHelpers.Field<SWConcDictionary<string, ConcurrentHashSet<Func<CoinbaseSocketEvent, Task>>>>(provider, "_orderbookSubscribers")["BTC-USD"] = new() { e => VenueTestHelpers.Call(bob, "OnGeneralOrderBookMessage", e) };
        using var publicSocket = new CoinbasePublicBosSocket(e => VenueTestHelpers.Call(provider, "PublicSocketMessageHandler", e), key, logger, "test", "test", services, null);

        // Documented level2 update: bid 21921.73 comes in at 0.06317902, offer 21921.74 leaves.
        await Feed(publicSocket, """{"channel":"l2_data","client_id":"","timestamp":"2023-02-09T20:32:50.714964855Z","sequence_num":3,"events":[{"type":"update","product_id":"BTC-USD","updates":[{"side":"bid","event_time":"2023-02-09T20:32:50.714964Z","price_level":"21921.73","new_quantity":"0.06317902"},{"side":"offer","event_time":"2023-02-09T20:32:50.714964Z","price_level":"21921.74","new_quantity":"0"}]}]}""");

        var snapshot = await book.GetOrderBookSnapshot();
        Assert.Equal([(21921.73m, 0.06317902m), (21920m, 1m)], snapshot.Bids.Select(x => (x.Price.Value, x.Size)));
        Assert.Equal([(21925m, 3m)], snapshot.Offers.Select(x => (x.Price.Value, x.Size)));

        var privateExchange = new CoinbasePrivateExchange(bob, requestor, services, null, null);
        // As Init connects it: the private socket hands each user event to the private exchange.
        using var privateSocket = new CoinbasePrivateBosSocket(e => VenueTestHelpers.Call(privateExchange, "CoinbasePrivateSocketMessageHandler", e), key, logger, "test", "test", requestor, services, null);
        VenueTestHelpers.SetField(privateExchange, "_privateSocket", privateSocket);
        var swExchange = VenueTestHelpers.Create<SWExchangeBase>("MITEVEX.Engine.Exchanges.Coinbase.CoinbaseSWExchange", privateExchange, services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);
        await privateExchange.SubscribeToOrders(SWSubscribeType.Subscribe, VenueTestHelpers.Handler<Func<List<CoinbaseSocketOrder>, Task>>(swExchange, "OnOrders"));

        await Feed(privateSocket, """{"channel":"user","client_id":"","timestamp":"2023-02-09T20:33:57.609931463Z","sequence_num":0,"events":[{"type":"snapshot","orders":[{"order_id":"XXX","client_order_id":"YYY","cumulative_quantity":"0.0004","leaves_quantity":"0.001","avg_price":"21000","total_fees":"0.01","status":"OPEN","product_id":"BTC-USD","creation_time":"2022-12-07T19:42:18.719312Z","order_side":"BUY","order_type":"Limit","limit_price":"21000","post_only":true,"time_in_force":"GOOD_UNTIL_CANCELLED"}]}]}""");

        var order = Assert.Single(swExchange.GetOrders());
        Assert.Equal(("XXX", "BTCUSD", OrderState.Open, OrderType.Limit), (order.Id, order.SymbolSW, order.OrderState, order.OrderType));
        Assert.Equal((0.0014m, 0.0004m, 21000m), (order.QuantityExchange, order.FilledQuantity, order.Price));
        var fill = Assert.Single(swExchange.GetFills());
        Assert.Equal(("XXX", 0.0004m, 21000m), (fill.OrderId, fill.FilledQuantity, fill.Price));

        // A later push of the same order at a higher cumulative quantity is a second fill of the difference.
        await Feed(privateSocket, """{"channel":"user","client_id":"","timestamp":"2023-02-09T20:34:05.101010101Z","sequence_num":1,"events":[{"type":"update","orders":[{"order_id":"XXX","client_order_id":"YYY","cumulative_quantity":"0.001","leaves_quantity":"0.0004","avg_price":"21000","total_fees":"0.02","status":"OPEN","product_id":"BTC-USD","creation_time":"2022-12-07T19:42:18.719312Z","order_side":"BUY","order_type":"Limit","limit_price":"21000","post_only":true,"time_in_force":"GOOD_UNTIL_CANCELLED"}]}]}""");

        Assert.Equal([0.0004m, 0.0006m], swExchange.GetFills().Select(f => f.FilledQuantity).OrderBy(q => q));
    }

    [Fact]
    public async Task Rest_open_order_without_fill_figures_is_read_as_an_open_limit_order()
    {
        var logger = Logger();
        var services = Services(logger, "USD");
        var key = Key(ExchangeName.Coinbase);
        var requestor = new CoinbaseHttpRequestor(key, new CoinbaseSyncContext(ExchangeName.Coinbase, logger, null), null, false, services);
        var provider = new CoinbaseMarketDataProvider(requestor, services, null, null);
        using var bob = VenueTestHelpers.Create<Bob>("MITEVEX.Engine.Exchanges.Coinbase.CoinbaseBob", 1, provider, services);
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "BTCUSD", SymbolExchange = "BTC-USD", BaseCurrency = "BTC", QuoteCurrency = "USD", InstrumentKind = InstrumentKind.Spot, ExchangeInstrumentKind = ExchangeInstrumentKind.Spot });
        var privateExchange = new CoinbasePrivateExchange(bob, requestor, services, null, null);
        var swExchange = VenueTestHelpers.Create<SWExchangeBase>("MITEVEX.Engine.Exchanges.Coinbase.CoinbaseSWExchange", privateExchange, services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);
        // An unfilled open order read back over REST carries no filled size, filled value or average price.
        var restOrder = new CoinbaseRestOrder { OrderId = "XXX", ProductId = "BTC-USD", Side = "BUY", Status = "OPEN", TimeInForce = "GOOD_UNTIL_CANCELLED", CreatedTime = DateTime.UtcNow, RestRequestTimeUTC = DateTime.UtcNow };
        restOrder.OrderConfiguration.LimitLimitGtc = new CoinbaseSocketEventOrderConfiguration { BaseSize = 0.001m, LimitPrice = 21000m };

        await VenueTestHelpers.Call(swExchange, "UpdateOrdersFromRest", new List<CoinbaseRestOrder> { restOrder }, false);

        var order = Assert.Single(swExchange.GetOrders());
        Assert.Equal((OrderState.Open, OrderType.Limit, 0.001m, 21000m), (order.OrderState, order.OrderType, order.QuantityExchange, order.Price));

        // A filled market buy read back over REST: its price is the average fill price, not the filled value.
        var marketOrder = new CoinbaseRestOrder { OrderId = "ZZZ", ProductId = "BTC-USD", Side = "BUY", Status = "FILLED", TimeInForce = "IMMEDIATE_OR_CANCEL", CreatedTime = DateTime.UtcNow, RestRequestTimeUTC = DateTime.UtcNow, FilledSize = 0.001m, FilledValue = 21m, AverageFilledPrice = 21000m };
        marketOrder.OrderConfiguration.MarketMarketIoc = new CoinbaseSocketEventOrderConfiguration { QuoteSize = 21m };

        await VenueTestHelpers.Call(swExchange, "UpdateOrdersFromRest", new List<CoinbaseRestOrder> { marketOrder }, false);

        var market = swExchange.GetOrders().Single(o => o.Id == "ZZZ");
        Assert.Equal((OrderType.Market, 21000m), (market.OrderType, market.Price));
    }
}
