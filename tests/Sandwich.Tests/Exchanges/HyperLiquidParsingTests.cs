using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.HyperLiquid;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Xunit;
using static Sandwich.Tests.Exchanges.VenueSocketHarness;

namespace Sandwich.Tests.Exchanges;

public class HyperLiquidParsingTests
{
    [Fact]
    public async Task L2_book_parses_and_an_order_update_becomes_an_open_sell_order()
    {
        var logger = Logger();
        var services = Services(logger);
        var key = Key(ExchangeName.Hyperliquid);
        var books = new List<HyperLiquidSocketMessageWithData<HyperLiquidOrderbookMessage>>();
        using var marketSocket = new HyperLiquidMarketDataWebSocket(key, logger, "test", "test", (channel, message, book) => { books.Add(book); return Task.CompletedTask; }, services, null, []);

        await Feed(marketSocket, """{"channel":"l2Book","data":{"coin":"BTC","time":1700000000000,"levels":[[{"px":"50000","sz":"1.5","n":3},{"px":"49999","sz":"0.2","n":1}],[{"px":"50001","sz":"2","n":1}]]}}""");
        var book = Assert.Single(books).Data;
        Assert.Equal(("BTC", 1700000000000L), (book.Coin, book.Time));
        Assert.Equal([(50000m, 1.5m, 3), (49999m, 0.2m, 1)], book.Levels[0].Select(l => (l.Price, l.Size, l.NumberOfOrders)));
        Assert.Equal([(50001m, 2m, 1)], book.Levels[1].Select(l => (l.Price, l.Size, l.NumberOfOrders)));
        // The socket takes the book's aggregation from the non-zero digits of the best asks: 50001 gives 2.
        Assert.Equal(2, book.SignificantFigures);

        var requestor = new HyperLiquidHttpRequestor(key, new HyperLiquidSyncContext(ExchangeName.Hyperliquid, logger, null), null, services);
        using var bob = new HyperLiquidBob(1, new HyperLiquidMarketDataProvider(requestor, services, null, null), services);
        // As the instrument refresh leaves it: the perp ETH-USDC, named by its coin in user pushes.
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "ETHUSDC-Perp", SymbolExchange = "ETH-USDC", BaseCurrency = "ETH", QuoteCurrency = "USDC", InstrumentKind = InstrumentKind.Perp, ExchangeInstrumentKind = ExchangeInstrumentKind.USDCPerpetual });
        bob.CoinToSymbolExchange["ETH"] = "ETH-USDC";
        var privateExchange = new HyperLiquidPrivateExchange(bob, requestor, services, null, null);
        // As Init connects it: the user socket hands each channel push to the private exchange.
        using var userSocket = new HyperLiquidUserWebSocket(key, logger, "test", "test", (channel, message, orderbook) => VenueTestHelpers.Call(privateExchange, "SocketMessageProcessor", channel, message, orderbook), services, null, []);
        VenueTestHelpers.SetField(privateExchange, "_userSocket", userSocket);
        var swExchange = new HyperLiquidSWExchange(privateExchange, services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);
        // As the SWExchange's subscription to the orders channel leaves it.
        VenueTestHelpers.Field<SWConcDictionary<Func<List<HyperLiquidOrderWrapper>, Task>, bool>>(privateExchange, "_ordersChannelSubscribers")[VenueTestHelpers.Handler<Func<List<HyperLiquidOrderWrapper>, Task>>(swExchange, "OnOrders")] = false;

        await Feed(userSocket, """{"channel":"orderUpdates","data":[{"order":{"coin":"ETH","side":"A","limitPx":"3000.5","sz":"1","oid":91490942,"timestamp":1700000000001,"origSz":"1","cloid":"0x00000000000000000000000000000001"},"status":"open","statusTimestamp":1700000000002}]}""");

        var order = Assert.Single(swExchange.GetOrders());
        Assert.Equal(("91490942", "ETHUSDC-Perp", "0x00000000000000000000000000000001", OrderState.Open), (order.Id, order.SymbolSW, order.ClientOrderId, order.OrderState));
        Assert.Equal((-1m, 3000.5m), (order.QuantityExchange, order.Price));
    }
}
