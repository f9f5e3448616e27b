using System.Collections.Concurrent;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.GateIO;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Xunit;
using static Sandwich.Tests.Exchanges.VenueSocketHarness;

namespace Sandwich.Tests.Exchanges;

public class GateIOParsingTests
{
    [Fact]
    public async Task Order_book_update_reaches_the_book_through_the_spot_socket()
    {
        var logger = Logger();
        var services = Services(logger);
        var messages = new List<GateIOSocketMessage>();
        using var socket = new GateIOSpotPublicWebSocket(m => { messages.Add(m); return Task.CompletedTask; }, Key(ExchangeName.GateIO), logger, "test", "test", services, null);

        // Documented spot.order_book_update: bid 19137.74 to 0.0001, bid 19088.37 leaves, ask 19137.75 to 0.6135.
        await Feed(socket, """{"time":1606294781,"time_ms":1606294781236,"channel":"spot.order_book_update","event":"update","result":{"t":1606294781123,"e":"depthUpdate","E":1606294781,"s":"BTC_USDT","U":48776301,"u":48776306,"b":[["19137.74","0.0001"],["19088.37","0"]],"a":[["19137.75","0.6135"]]}}""");
        var update = Assert.IsType<GateIOSocketDataMessage<GateIOOrderBookUpdate>>(Assert.Single(messages)).Result;
        Assert.Equal(("BTC_USDT", 48776301L, 48776306L), (update.CurrencyPair, update.FirstUpdateOrderbookId, update.LastUpdateOrderbookId));

        var book = new DoublyLinkedListDictionaryOrderBook(1, ExchangeName.GateIO, ExchangeSite.Live, "BTC_USDT", ExchangeInstrumentKind.Spot, "BTCUSDT", CurrencyType.BaseCurrency, false, null, logger);
        await book.BootstrapOrderBookFromFullSnapShot([new() { Price = 19088.37m, Size = 1m }], [new() { Price = 19140m, Size = 2m }], DateTime.UtcNow);
        var bob = VenueTestHelpers.Create<Bob>("MITEVEX.Engine.Exchanges.GateIO.GateIOBob", 1, null, services);
        await VenueTestHelpers.Call(bob, "ProcessFullSpotOrderBookDelta", update, book, new SWInstrument { SymbolSW = "BTCUSDT", SymbolExchange = "BTC_USDT" });

        var snapshot = await book.GetOrderBookSnapshot();
        Assert.Equal([(19137.74m, 0.0001m)], snapshot.Bids.Select(x => (x.Price.Value, x.Size)));
        Assert.Equal([(19137.75m, 0.6135m), (19140m, 2m)], snapshot.Offers.Select(x => (x.Price.Value, x.Size)));
    }

    [Fact]
    public async Task Queued_update_ending_at_the_applied_id_is_dropped_and_the_next_one_applied()
    {
        var logger = Logger();
        var services = Services(logger);
        var book = new DoublyLinkedListDictionaryOrderBook(1, ExchangeName.GateIO, ExchangeSite.Live, "BTC_USDT", ExchangeInstrumentKind.Spot, "BTCUSDT", CurrencyType.BaseCurrency, false, null, logger);
        await book.BootstrapOrderBookFromFullSnapShot([new() { Price = 19088.37m, Size = 1m }], [new() { Price = 19140m, Size = 2m }], DateTime.UtcNow);
        var bob = VenueTestHelpers.Create<Bob>("MITEVEX.Engine.Exchanges.GateIO.GateIOBob", 1, null, services);
        // A snapshot was just requested, so a resync would wait and leave the queue as it is.
        VenueTestHelpers.SetField(bob, "_lastSnapshotRequested", SWDateTime.UTCNow);
        // The book is at id 100: the first update ends exactly there, the second starts at 101.
        var queue = new ConcurrentQueue<GateIOOrderBookUpdate>();
        queue.Enqueue(new() { CurrencyPair = "BTC_USDT", FirstUpdateOrderbookId = 95, LastUpdateOrderbookId = 100, Bids = [[19000m, 5m]] });
        queue.Enqueue(new() { CurrencyPair = "BTC_USDT", FirstUpdateOrderbookId = 101, LastUpdateOrderbookId = 105, Bids = [[19137.74m, 0.0001m]] });

        await VenueTestHelpers.Call(bob, "ProcessFullSpotOrderBookDeltasFromQueue", queue, book, 100L, new SWInstrument { SymbolSW = "BTCUSDT", SymbolExchange = "BTC_USDT" });

        Assert.Empty(queue);
        var snapshot = await book.GetOrderBookSnapshot();
        Assert.Equal([(19137.74m, 0.0001m), (19088.37m, 1m)], snapshot.Bids.Select(x => (x.Price.Value, x.Size)));
    }
}
