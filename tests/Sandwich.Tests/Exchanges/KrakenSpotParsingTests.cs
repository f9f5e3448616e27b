using System.Text.Json;
using ConcurrentCollections;
using MITEVEX.Engine.Exchanges.KrakenSpot;
using MITEVEX.Engine.Utilities;
using MITEVEX.WebService.Models;
using Xunit;
using static Sandwich.Tests.Exchanges.VenueSocketHarness;

namespace Sandwich.Tests.Exchanges;

public class KrakenSpotParsingTests
{
    [Fact]
    public void Book_update_and_open_orders_parse_from_the_documented_socket_messages()
    {
        var bookUpdate = new KrakenSpotBookUpdateMessage(JsonDocument.Parse(
            """[1234,{"a":[["5541.30000","2.50700000","1534614248.456738"]],"b":[["5541.20000","0.00000000","1534614335.345903"]],"c":"974942666"},"book-10","XBT/USD"]""").RootElement);
        Assert.Equal(("XBT/USD", "book-10", 974942666u), (bookUpdate.Pair, bookUpdate.ChannelName, bookUpdate.Checksum));
        Assert.Equal((5541.3m, 2.507m), (bookUpdate.Asks[0].Price, bookUpdate.Asks[0].Volume));
        Assert.Equal((5541.2m, 0m), (bookUpdate.Bids[0].Price, bookUpdate.Bids[0].Volume));

        var openOrders = new KrakenSpotOpenOrdersMessage(JsonDocument.Parse(
            """[[{"OGTT3Y-C6I3P-XRI6HX":{"refid":null,"userref":42,"status":"open","opentm":"1616665531.0000","starttm":"0","expiretm":"0","descr":{"pair":"XBT/EUR","type":"buy","ordertype":"limit","price":"34.50000","price2":"0.00000","leverage":"0:1","order":"buy 10.00345345 XBT/EUR @ limit 34.50000","close":""},"vol":"10.00345345","vol_exec":"0.00000000","cost":"0.00000","fee":"0.00000","avg_price":"0.00000","stopprice":"0.00000","limitprice":"0.00000","misc":"","oflags":"fcib"}}],"openOrders",{"sequence":234}]""").RootElement);
        Assert.Equal("openOrders", openOrders.ChannelName);
        var order = Assert.Single(openOrders.Orders);
        Assert.Equal(("OGTT3Y-C6I3P-XRI6HX", 42L, "open"), (order.OrderId, order.UserRef, order.Status));
        Assert.Equal((10.00345345m, 0m), (order.Volume, order.VolumeExecuted));
    }

    [Fact]
    public async Task Open_orders_update_carrying_only_a_status_cancels_the_order()
    {
        var logger = Logger();
        var services = Services(logger);
        var requestor = new KrakenSpotHttpRequestor(Key(ExchangeName.KrakenSpot), new KrakenSpotSyncContext(ExchangeName.KrakenSpot, logger, null), null, services);
        var bob = new KrakenSpotBob(1, new KrakenSpotMarketDataProvider(requestor, services, null, null), services);
        await VenueTestHelpers.AddInstruments(bob, new MITEVEX.Engine.Models.Public.SWInstrument { SymbolSW = "ETHUSD", SymbolExchange = "ETH/USD", ExchangeInstrumentKind = ExchangeInstrumentKind.Spot, BaseCurrency = "ETH", QuoteCurrency = "USD" });
        var swExchange = new KrakenSpotSWExchange(VenueTestHelpers.PrivateExchange<KrakenSpotPrivateExchange>(bob, requestor, services), services, null, new MITEVEX.Engine.Exchanges.ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);
        Task Receive(string json) => swExchange.OnOrderUpdates(new KrakenSpotOpenOrdersMessage(JsonDocument.Parse(json).RootElement).Orders);

        // Kraken's documented feed: the new order in full, then an update with its status alone, without "userref".
        await Receive("""[[{"OH6WIE-OYECX-FIIN3H":{"avg_price":"0.00000","cost":"0.00000","descr":{"close":"","leverage":"5:1","order":"buy 0.00200000 ETH/USD @ limit 100.00000 with 5:1 leverage","ordertype":"limit","pair":"ETH/USD","price":"100.00000","price2":"0.00000","type":"buy"},"expiretm":"1570445592","fee":"0.00000","limitprice":"0.00000","misc":"","oflags":"fciq","opentm":"1570445562.883878","refid":null,"starttm":null,"status":"pending","stopprice":"0.00000","userref":0,"vol":"0.00200000","vol_exec":"0.00000000"}}],"openOrders"]""");
        await Receive("""[[{"OH6WIE-OYECX-FIIN3H":{"status":"canceled"}}],"openOrders"]""");

        Assert.Equal(MITEVEX.Models.EngineModels.OrderState.Cancelled, Assert.Single(swExchange.GetOrders()).OrderState);
    }

    [Fact]
    public async Task Ticker_feed_message_reaches_its_subscriber_once()
    {
        var logger = Logger();
        var services = Services(logger);
        var provider = new KrakenSpotMarketDataProvider(new KrakenSpotHttpRequestor(Key(ExchangeName.KrakenSpot), null, null, services), services, null, null);
        var tickers = new List<KrakenSpotTickerMessageSocket>();
        VenueTestHelpers.Field<SWConcDictionary<string, ConcurrentHashSet<Func<KrakenSpotTickerMessageSocket, Task>>>>(provider, "_tickerSubscribers")["XBT/USD"] = new() { t => { tickers.Add(t); return Task.CompletedTask; } };

        // Documented v1 ticker: the whole-lot volumes in "a" and "b" are JSON numbers.
        await VenueTestHelpers.Call(provider, "HandleTickerFeedMessage", JsonDocument.Parse(
            """[0,{"a":["5525.40000",1,"1.000"],"b":["5525.10000",1,"1.000"],"c":["5525.10000","0.00398963"],"h":["5783.00000","5783.00000"],"l":["5505.00000","5505.00000"],"o":["5760.70000","5763.40000"],"p":["5631.44067","5653.78939"],"t":[11493,16267],"v":["2634.11501494","3591.17907851"]},"ticker","XBT/USD"]""").RootElement);

        var ticker = Assert.Single(tickers);
        Assert.Equal((5525.4m, 1m, 5525.1m), (ticker.Ask.BestPrice, ticker.Ask.WholeLotVolume, ticker.Bid.BestPrice));
    }

    [Fact]
    public async Task Own_trades_message_keeps_the_fills_after_a_trade_on_an_unknown_pair()
    {
        var logger = Logger();
        var services = Services(logger);
        var requestor = new KrakenSpotHttpRequestor(Key(ExchangeName.KrakenSpot), new KrakenSpotSyncContext(ExchangeName.KrakenSpot, logger, null), null, services);
        var bob = new KrakenSpotBob(1, new KrakenSpotMarketDataProvider(requestor, services, null, null), services);
        await VenueTestHelpers.AddInstruments(bob, new MITEVEX.Engine.Models.Public.SWInstrument { SymbolSW = "BTCUSD", SymbolExchange = "XBT/USD", ExchangeInstrumentKind = ExchangeInstrumentKind.Spot, BaseCurrency = "BTC", QuoteCurrency = "USD" });
        var swExchange = new KrakenSpotSWExchange(VenueTestHelpers.PrivateExchange<KrakenSpotPrivateExchange>(bob, requestor, services), services, null, new MITEVEX.Engine.Exchanges.ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);

        var trades = new KrakenSpotOwnTradesMessage(JsonDocument.Parse(
            """[[{"items":{"TDLH43-DVQXD-2KHVYY":{"ordertxid":"TDLH43-DVQXD-AAAAAA","pair":"FOO/BAR","price":1.5,"time":1560516023,"type":"buy","vol":2}}},{"items":{"TDLH43-DVQXD-3KHVYY":{"ordertxid":"TDLH43-DVQXD-BBBBBB","pair":"XBT/USD","price":5541.2,"time":1560516024,"type":"sell","vol":0.5}}}],"ownTrades"]""").RootElement).Trades;
        await swExchange.OnOwnTrades(trades);

        var fill = Assert.Single(swExchange.GetFills());
        Assert.Equal(("TDLH43-DVQXD-3KHVYY", "BTCUSD", -0.5m), (fill.Id, fill.SymbolSW, fill.FilledQuantity));
    }
}
