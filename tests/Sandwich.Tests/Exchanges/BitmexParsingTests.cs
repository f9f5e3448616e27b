using System.Reflection;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.BitMEX;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Xunit;
using static Sandwich.Tests.Exchanges.VenueSocketHarness;

namespace Sandwich.Tests.Exchanges;

public class BitmexParsingTests
{
    [Fact]
    public async Task An_orderBookL2_partial_and_update_reach_the_book_through_the_public_socket_and_bob()
    {
        var logger = Logger();
        var services = Services(logger);
        var key = Key(ExchangeName.BitMEX);
        var frames = new List<BitmexSocketsMessageBase>();
        using var socket = new PublicBitmexBosSocket(key, logger, m => { frames.Add(m); return Task.CompletedTask; }, services, null);

        // BitMEX orderBookL2_25: a partial, then an update that finds its price by the level id (bid 50000 goes to 3000 contracts).
        await Feed(socket, """{"table":"orderBookL2_25","action":"partial","keys":["symbol","id","side"],"types":{},"filter":{"symbol":"XBTUSDT"},"data":[{"symbol":"XBTUSDT","id":88000000001,"side":"Sell","size":2000,"price":50001.5,"timestamp":"2024-01-01T00:00:00.000Z"},{"symbol":"XBTUSDT","id":88000000002,"side":"Buy","size":1000,"price":50000,"timestamp":"2024-01-01T00:00:00.000Z"}]}""");
        await Feed(socket, """{"table":"orderBookL2_25","action":"update","data":[{"symbol":"XBTUSDT","id":88000000002,"side":"Buy","size":3000,"timestamp":"2024-01-01T00:00:01.000Z"}]}""");

        Assert.Equal(2, frames.Count);
        var book = new DoublyLinkedListDictionaryOrderBook(1, ExchangeName.BitMEX, ExchangeSite.Live, "XBTUSDT", ExchangeInstrumentKind.Future, "XBTUSDT", CurrencyType.BaseCurrency, false, null, logger);
        // A linear perpetual: BitMEX sizes are in contracts, which Bob divides by the multiplier.
        var swInstrument = new SWInstrument { SymbolSW = "XBTUSDT", SymbolExchange = "XBTUSDT", BaseCurrency = "XBT", QuoteCurrency = "USDT", SettlementCurrency = "USDT", Multiplier = 1000, InstrumentKind = InstrumentKind.Perp, ExchangeInstrumentKind = ExchangeInstrumentKind.Future };
        using var bob = new BitmexBob(1, new BitmexMarketDataProvider(new BitmexHttpRequestor(key, new BitmexSyncContext(ExchangeName.BitMEX, logger, null), null, false, services), services, null, null), services);
        typeof(Bob).GetMethod("UpdateSWInstrumentsDictionaryAndReturnNotification", BindingFlags.Instance | BindingFlags.NonPublic)!
            .Invoke(bob, [new SWConcDictionary<string, SWInstrument> { ["XBTUSDT"] = swInstrument }]);
        await (Task)typeof(Bob).GetMethod("UpdateSWInstrumentLookupList", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(bob, [])!;

        foreach (var frame in frames)
        {
            // As BitmexMarketDataProvider does: the rows and the action go to Bob as one update.
            var rows = Assert.IsType<BitmexSocketsDataMessage<List<BitmexOrderBookEntry>>>(frame);
            await bob.HandleGeneralOrderBookMessage(new BitmexOrderBookUpdate { Action = rows.Action, Data = rows.Data }, new SWConcDictionary<string, OrderBookBase> { ["XBTUSDT"] = book });
        }

        var snapshot = await book.GetOrderBookSnapshot();
        Assert.Equal([(50000m, 3m)], snapshot.Bids.Select(x => (x.Price, x.Size)).ToList());
        Assert.Equal([(50001.5m, 2m)], snapshot.Offers.Select(x => (x.Price, x.Size)).ToList());
    }

    [Fact]
    public async Task An_order_push_becomes_a_part_filled_post_only_buy_order()
    {
        var logger = Logger();
        var services = Services(logger, "USD");
        var key = Key(ExchangeName.BitMEX);
        var requestor = new BitmexHttpRequestor(key, new BitmexSyncContext(ExchangeName.BitMEX, logger, null), null, false, services);
        using var bob = new BitmexBob(1, new BitmexMarketDataProvider(requestor, services, null, null), services);
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "XBTUSD", SymbolExchange = "XBTUSD", BaseCurrency = "XBT", QuoteCurrency = "USD", SettlementCurrency = "XBT", InstrumentKind = InstrumentKind.Perp, ExchangeInstrumentKind = ExchangeInstrumentKind.Future });
        var privateExchange = new BitmexPrivateExchange(bob, requestor, services, null, null);
        // As Init connects it: the private socket hands each table push to the private exchange.
        using var socket = new BitmexPrivateSocket(key, logger, privateExchange.HandleSocketMessage, services, null);
        VenueTestHelpers.SetField(privateExchange, "_bitmexBosSocket", socket);
        var swExchange = new BitmexSWExchange(privateExchange, services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);
        await privateExchange.SubscribeToOrders(SWSubscribeType.Subscribe, VenueTestHelpers.Handler<Func<List<BitmexOrder>, Task>>(swExchange, "OnOrderUpdates"));

        // BitMEX "order" table push (trimmed).
        await Feed(socket, """
            {"table":"order","action":"update","data":[{"orderID":"57cd1b4e-4ad1-4e2f-8ef1-2b9f8a8e3c11","clOrdID":"my-order-1","account":123456,"symbol":"XBTUSD",
            "side":"Buy","orderQty":100,"price":42000.5,"currency":"USD","settlCurrency":"XBt","ordType":"Limit","timeInForce":"GoodTillCancel","execInst":"ParticipateDoNotInitiate",
            "ordStatus":"PartiallyFilled","leavesQty":60,"cumQty":40,"avgPx":42000.5,"text":"Submitted via API.","transactTime":"2024-01-01T00:00:00.000Z",
            "timestamp":"2024-01-01T00:00:01.000Z"}]}
            """);

        var order = Assert.Single(swExchange.GetOrders());
        Assert.Equal(("57cd1b4e-4ad1-4e2f-8ef1-2b9f8a8e3c11", "XBTUSD", OrderState.PartFilled, OrderType.Limit), (order.Id, order.SymbolSW, order.OrderState, order.OrderType));
        Assert.Equal((100m, 40m, 42000.5m, true), (order.QuantityExchange, order.FilledQuantity, order.Price, order.PostOnly));
    }

    [Fact]
    public void A_position_update_without_isOpen_or_posState_keeps_the_stored_ones()
    {
        var stored = System.Text.Json.JsonSerializer.Deserialize<BitmexPositionUpdate>("""{"account":123456,"symbol":"XBTUSD","currency":"XBt","isOpen":true,"posState":"Liquidation","currentQty":100,"markPrice":42000}""")!;
        // A BitMEX "position" update carries the keys and only the fields that changed.
        var update = System.Text.Json.JsonSerializer.Deserialize<BitmexPositionUpdate>("""{"account":123456,"symbol":"XBTUSD","currency":"XBt","markPrice":42001.5}""")!;

        BitmexPositionUpdate.UpdateBaseObject(stored, update);

        Assert.True(stored.IsOpen);
        Assert.Equal("Liquidation", stored.PosState);
        Assert.Equal(42001.5m, stored.MarkPrice);
        Assert.Equal(100m, stored.CurrentQty);
    }
}
