using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.Exchanges.HTX;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Exchanges;

public class HTXParsingTests
{
    [Fact]
    public async Task Market_by_price_update_reaches_the_book_and_order_push_parses()
    {
        var push = SWSerializer.Deserialize<HTX_Public_Spot_Socket_Base_Message>(
            """{"ch":"market.btcusdt.mbp.150","ts":1700000000123,"tick":{"seqNum":100000001,"prevSeqNum":100000000,"bids":[["50000.1","0.5"],["49990","0"]],"asks":[["50010.5","1.25"]]}}""");
        var update = SWSerializer.Deserialize<HTX_Spot_Market_By_Price>(push.Tick.ToString());
        Assert.Equal((100000001L, 100000000L), (update.SeqNum, update.PrevSeqNum));
        update.Timestamp = push.TimeStamp.Value;

        var logger = new TestLogger();
        var services = new ExchangeServicePackage(logger, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
        var bob = new HTXBob(1, null, services);
        var book = new DoublyLinkedListDictionaryOrderBook(1, ExchangeName.HTX, ExchangeSite.Live, "btcusdt", ExchangeInstrumentKind.Spot, "BTCUSDT", CurrencyType.BaseCurrency, false, null, logger);
        Assert.True(await book.BootstrapOrderBookFromFullSnapShot([new() { Price = 49990m, Size = 2m }], [new() { Price = 50020m, Size = 1m }], DateTime.UtcNow));

        await bob.ProcessFullSpotOrderBookDelta(update, book, new SWInstrument { SymbolSW = "BTCUSDT", SymbolExchange = "btcusdt" });

        var snapshot = await book.GetOrderBookSnapshot();
        Assert.Equal([(50000.1m, 0.5m)], snapshot.Bids.Select(x => (x.Price.Value, x.Size)));
        Assert.Equal([(50010.5m, 1.25m), (50020m, 1m)], snapshot.Offers.Select(x => (x.Price.Value, x.Size)));

        var orderPush = SWSerializer.Deserialize<HTX_Private_Spot_Socket_Base_Message>(
            """{"action":"push","ch":"orders#btcusdt","data":{"orderSide":"buy","lastActTime":1583853365586,"clientOrderId":"abc123","orderStatus":"submitted","symbol":"btcusdt","eventType":"creation","type":"buy-limit","orderPrice":"10000","orderCreateTime":1583853365586,"orderSize":"0.0001","orderId":27163533,"accountId":1234}}""");
        var order = SWSerializer.Deserialize<HTX_Spot_Order>(orderPush.Data.ToString());
        Assert.Equal(("27163533", "abc123", "btcusdt", "creation", "submitted", "buy-limit", "buy"), (order.OrderId, order.ClientOrderId, order.Symbol, order.EventType, order.OrderStatus, order.Type, order.OrderSide));
        Assert.Equal((10000m, 0.0001m, 1583853365586L, 1583853365586L), (order.OrderPrice, order.OrderSize, order.CreatedAt, order.LastActTime));
    }
}
