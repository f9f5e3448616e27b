using System.IO.Compression;
using System.Reflection;
using System.Text;
using ConcurrentCollections;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.HTX;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Xunit;
using static Sandwich.Tests.Exchanges.VenueSocketHarness;

namespace Sandwich.Tests.Exchanges;

public class HTXParsingTests
{
    [Fact]
    public async Task Market_by_price_update_reaches_the_book_through_the_public_socket()
    {
        var logger = Logger();
        var services = Services(logger);
        var key = Key(ExchangeName.HTX);
        var provider = new HTXMarketDataProvider(new HTXHttpRequestor(key, null, null, services), services, null, null);
        using var publicSocket = new HTXPublicSpotBosSocket(m => VenueTestHelpers.Call(provider, "SpotSocketMessageHandler", m), key, logger, services, null);
        // As Init leaves it: the provider reads its socket's messages.
        VenueTestHelpers.SetField(provider, "_spotSocket", publicSocket);
        using var bob = new HTXBob(1, provider, services);
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "BTCUSDT", SymbolExchange = "btcusdt", BaseCurrency = "BTC", QuoteCurrency = "USDT", InstrumentKind = InstrumentKind.Spot, ExchangeInstrumentKind = ExchangeInstrumentKind.Spot });
        var book = new DoublyLinkedListDictionaryOrderBook(1, ExchangeName.HTX, ExchangeSite.Live, "btcusdt", ExchangeInstrumentKind.Spot, "BTCUSDT", CurrencyType.BaseCurrency, false, null, logger);
        await book.BootstrapOrderBookFromFullSnapShot([new() { Price = 49990m, Size = 2m }], [new() { Price = 50020m, Size = 1m }], DateTime.UtcNow);
        // As the snapshot leaves it: the book and the sequence number it was built at.
        VenueTestHelpers.Field<SWConcDictionary<string, OrderBookBase>>(bob, "_fullOrderBooks")["BTCUSDT"] = book;
        VenueTestHelpers.Field<SWConcDictionary<string, long>>(bob, "_fullOrderBookLastUpdateIds")["BTCUSDT"] = 100000000;
        VenueTestHelpers.Field<SWConcDictionary<string, ConcurrentHashSet<Func<HTX_Spot_Market_By_Price, Task>>>>(provider, "_marketByPriceSubscribers")["btcusdt"] = new() { bob.HandleFullSpotOrderBookMessage };

        // Documented market.$symbol.mbp.150 push, gzip-compressed as HTX sends every public frame.
        await FeedCompressed(publicSocket, """{"ch":"market.btcusdt.mbp.150","ts":1700000000123,"tick":{"seqNum":100000001,"prevSeqNum":100000000,"bids":[["50000.1","0.5"],["49990","0"]],"asks":[["50010.5","1.25"]]}}""");

        var snapshot = await book.GetOrderBookSnapshot();
        Assert.Equal([(50000.1m, 0.5m)], snapshot.Bids.Select(x => (x.Price.Value, x.Size)));
        Assert.Equal([(50010.5m, 1.25m), (50020m, 1m)], snapshot.Offers.Select(x => (x.Price.Value, x.Size)));
    }

    [Fact]
    public async Task An_order_on_an_unlisted_pair_does_not_hide_the_orders_after_it()
    {
        var logger = Logger();
        var services = Services(logger);
        var requestor = new HTXHttpRequestor(Key(ExchangeName.HTX), new EmptySyncContext(ExchangeName.HTX, logger), null, services);
        using var bob = new HTXBob(1, new HTXMarketDataProvider(requestor, services, null, null), services);
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "BTCUSDT", SymbolExchange = "btcusdt", BaseCurrency = "BTC", QuoteCurrency = "USDT", InstrumentKind = InstrumentKind.Spot, ExchangeInstrumentKind = ExchangeInstrumentKind.Spot });
        var swExchange = new HTXSWExchange(new HTXPrivateExchange(bob, requestor, services, null, null), services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);

        // An open-order poll whose first order is on a pair the connector does not list.
        await VenueTestHelpers.Call(swExchange, "UpdateOrders", new List<HTX_Spot_Order>
        {
            new() { Id = "101", Symbol = "xyzusdt", Type = "buy-limit", Price = 1m, OrderSize = 10m, State = "submitted", CreatedAt = 1700000000000 },
            new() { Id = "102", Symbol = "btcusdt", Type = "sell-limit", Price = 50000m, OrderSize = 0.5m, State = "submitted", CreatedAt = 1700000000000 },
        }, false);

        var order = Assert.Single(swExchange.GetOrders());
        Assert.Equal(("102", "BTCUSDT", 50000m), (order.Id, order.SymbolSW, order.Price));
    }

    /// <summary>Calls the socket's protected ProcessData, as its receive loop does for each binary frame.</summary>
    private static Task FeedCompressed(BosSocketBase socket, string frame)
    {
        using var output = new MemoryStream();
        using (var gzip = new GZipStream(output, CompressionMode.Compress))
        {
            var bytes = Encoding.UTF8.GetBytes(frame);
            gzip.Write(bytes, 0, bytes.Length);
        }
        return (Task)socket.GetType().GetMethod("ProcessData", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(socket, [output.ToArray()])!;
    }
}
