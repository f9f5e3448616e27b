using MITEVEX.Engine.Exchanges.HyperLiquid;
using MITEVEX.WebService.Models;
using Xunit;
using static Sandwich.Tests.Exchanges.VenueSocketHarness;

namespace Sandwich.Tests.Exchanges;

public class HyperLiquidParsingTests
{
    [Fact]
    public async Task L2_book_and_order_updates_parse_through_the_sockets()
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

        var messages = new List<(string Channel, string Message)>();
        using var userSocket = new HyperLiquidUserWebSocket(key, logger, "test", "test", (channel, message, _) => { messages.Add((channel, message)); return Task.CompletedTask; }, services, null, []);
        await Feed(userSocket, """{"channel":"orderUpdates","data":[{"order":{"coin":"ETH","side":"A","limitPx":"3000.5","sz":"0.4","oid":91490942,"timestamp":1700000000001,"origSz":"1","cloid":"0x00000000000000000000000000000001"},"status":"open","statusTimestamp":1700000000002}]}""");
        var (channel, message) = Assert.Single(messages);
        Assert.Equal("orderUpdates", channel);
        // As HyperLiquidPrivateExchange reads the orderUpdates channel.
        var update = Assert.Single(userSocket.DeserializeObject<HyperLiquidSocketMessageWithData<List<HyperLiquidOrderWrapper>>>(message).Data);
        Assert.Equal(("open", 1700000000002L), (update.Status, update.StatusTimestamp));
        Assert.Equal(("ETH", "A", "91490942", "0x00000000000000000000000000000001"), (update.Order.Coin, update.Order.Side, update.Order.OrderId, update.Order.ClientOrderId));
        Assert.Equal((3000.5m, 0.4m, 1m), (update.Order.LimitPx, update.Order.Size, update.Order.OriginalSize));
    }
}
