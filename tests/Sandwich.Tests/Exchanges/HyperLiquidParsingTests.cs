using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.HyperLiquid;
using Xunit;

namespace Sandwich.Tests.Exchanges;

public class HyperLiquidParsingTests
{
    [Fact]
    public void L2_book_and_order_updates_parse_from_the_documented_socket_messages()
    {
        var book = SWSerializer.Deserialize<HyperLiquidSocketMessageWithData<HyperLiquidOrderbookMessage>>(
            """{"channel":"l2Book","data":{"coin":"BTC","time":1700000000000,"levels":[[{"px":"50000","sz":"1.5","n":3},{"px":"49999","sz":"0.2","n":1}],[{"px":"50001","sz":"2","n":1}]]}}""");
        Assert.Equal(("l2Book", "BTC", 1700000000000L), (book.Channel, book.Data.Coin, book.Data.Time));
        Assert.Equal([(50000m, 1.5m, 3), (49999m, 0.2m, 1)], book.Data.Levels[0].Select(l => (l.Price, l.Size, l.NumberOfOrders)));
        Assert.Equal([(50001m, 2m, 1)], book.Data.Levels[1].Select(l => (l.Price, l.Size, l.NumberOfOrders)));

        var orders = SWSerializer.Deserialize<HyperLiquidSocketMessageWithData<List<HyperLiquidOrderWrapper>>>(
            """{"channel":"orderUpdates","data":[{"order":{"coin":"ETH","side":"A","limitPx":"3000.5","sz":"0.4","oid":91490942,"timestamp":1700000000001,"origSz":"1","cloid":"0x00000000000000000000000000000001"},"status":"open","statusTimestamp":1700000000002}]}""");
        var update = Assert.Single(orders.Data);
        Assert.Equal(("open", 1700000000002L), (update.Status, update.StatusTimestamp));
        Assert.Equal(("ETH", "A", "91490942", "0x00000000000000000000000000000001"), (update.Order.Coin, update.Order.Side, update.Order.OrderId, update.Order.ClientOrderId));
        Assert.Equal((3000.5m, 0.4m, 1m), (update.Order.LimitPx, update.Order.Size, update.Order.OriginalSize));
    }
}
