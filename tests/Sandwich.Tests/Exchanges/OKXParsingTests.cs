using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.OKX;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Sandwich.Tests.Utilities;
using Xunit;
using static Sandwich.Tests.Exchanges.VenueSocketHarness;

namespace Sandwich.Tests.Exchanges;

public class OKXParsingTests
{
    [Fact]
    public async Task A_books_snapshot_and_update_reach_the_book_through_the_public_socket_and_bob()
    {
        var logger = Logger();
        var services = Services(logger);
        var key = Key(ExchangeName.OKX);
        var frames = new List<(string Channel, string Message)>();
        using var socket = new OKXPublicBosSocket(key, logger, (c, m) => { frames.Add((c, m)); return Task.CompletedTask; }, "test", "test", services, null);

        // OKX "books" channel: a snapshot, then an update chained on its seqId (ask 8476.98 leaves, bid 8476.97 goes to 2).
        await Feed(socket, """{"arg":{"channel":"books","instId":"BTC-USDT"},"action":"snapshot","data":[{"asks":[["8476.98","415","0","13"],["8477","7","0","2"]],"bids":[["8476.97","256","0","12"],["8475.55","101","0","1"]],"ts":"1597026383085","checksum":-855196043,"prevSeqId":-1,"seqId":123456}]}""");
        await Feed(socket, """{"arg":{"channel":"books","instId":"BTC-USDT"},"action":"update","data":[{"asks":[["8476.98","0","0","0"]],"bids":[["8476.97","2","0","1"]],"ts":"1597026383185","checksum":0,"prevSeqId":123456,"seqId":123457}]}""");

        Assert.Equal(["books", "books"], frames.Select(x => x.Channel).ToList());

        var book = new DoublyLinkedListDictionaryOrderBook(1, ExchangeName.OKX, ExchangeSite.Live, "BTC-USDT", ExchangeInstrumentKind.UnifiedTrading, "BTC-USDT", CurrencyType.BaseCurrency, false, null, logger);
        var swInstrument = new SWInstrument { SymbolSW = "BTC-USDT", SymbolExchange = "BTC-USDT", BaseCurrency = "BTC", QuoteCurrency = "USDT", InstrumentKind = InstrumentKind.Spot, ExchangeInstrumentKind = ExchangeInstrumentKind.UnifiedTrading };
        using var bob = new OKXBob(1, new OKXMarketDataProvider(new OKXHttpRequestor(key, new OKXSyncContext(ExchangeName.OKX, logger, null), null, false, services), services, null, null), services);
        // Bob looks the instrument up by instId; without Init, its instrument list is filled the way UpdateSWInstrumentsToOnlyAndNotify does.
        typeof(Bob).GetMethod("UpdateSWInstrumentsDictionaryAndReturnNotification", BindingFlags.Instance | BindingFlags.NonPublic)!
            .Invoke(bob, [new SWConcDictionary<string, SWInstrument> { ["BTC-USDT"] = swInstrument }]);
        await (Task)typeof(Bob).GetMethod("UpdateSWInstrumentLookupList", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(bob, [])!;

        foreach (var (_, message) in frames)
        {
            // As OKXMarketDataProvider does: the first data item, with action and instId from the envelope.
            var response = socket.DeserializeObject<OKX_WebSocket_Response_Base_WithData<List<OKX_OrderBook_Message>>>(message)!;
            var update = response.Data!.First();
            update.Action = response.Action;
            update.InstrumentId = response.Argument!.InstrumentId;
            await bob.HandleGeneralOrderBookMessage(update, new SWConcDictionary<string, OrderBookBase> { ["BTC-USDT"] = book }, new());
        }

        var snapshot = await book.GetOrderBookSnapshot();
        Assert.Equal([(8476.97m, 2m), (8475.55m, 101m)], snapshot.Bids.Select(x => (x.Price, x.Size)).ToList());
        Assert.Equal([(8477m, 7m)], snapshot.Offers.Select(x => (x.Price, x.Size)).ToList());
    }

    [Fact]
    public async Task A_filled_orders_push_becomes_a_filled_order_and_its_maker_fill()
    {
        var logger = Logger();
        var services = Services(logger);
        var key = Key(ExchangeName.OKX);
        var requestor = new OKXHttpRequestor(key, new OKXSyncContext(ExchangeName.OKX, logger, null), null, false, services);
        using var bob = new OKXBob(1, new OKXMarketDataProvider(requestor, services, null, null), services);
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "BTC-USDT", SymbolExchange = "BTC-USDT", BaseCurrency = "BTC", QuoteCurrency = "USDT", InstrumentKind = InstrumentKind.Spot, ExchangeInstrumentKind = ExchangeInstrumentKind.Unified, DefaultQuantityCurrencyType = CurrencyType.BaseCurrency });
        var privateExchange = new OKXPrivateExchange(bob, requestor, services, null, null);
        // As Init connects it: the private socket hands each channel push to the private exchange.
        using var socket = new OKXPrivateBosSocket(key, logger, privateExchange.HandleSocketMessage, "test", "test", services, null);
        VenueTestHelpers.SetField(privateExchange, "_okxPrivateBosSocket", socket);
        var swExchange = new OKXSWExchange(privateExchange, services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);
        // As the SWExchange's subscription to the orders channel leaves it.
        VenueTestHelpers.Field<SWConcDictionary<Func<List<OKX_Order>, Task>, bool>>(privateExchange, "_ordersChannelSubscribers")[VenueTestHelpers.Handler<Func<List<OKX_Order>, Task>>(swExchange, "OnOrders")] = false;

        // OKX "orders" channel sample (trimmed).
        await Feed(socket, """
            {"arg":{"channel":"orders","instType":"SPOT","uid":"614488474791936"},"data":[{"accFillSz":"0.001","avgPx":"31527.1","cTime":"1654084334977",
            "clOrdId":"","fee":"-0.02522168","feeCcy":"USDT","fillFee":"-0.02522168","fillFeeCcy":"USDT","fillNotionalUsd":"31.50818374","fillPx":"31527.1",
            "fillSz":"0.001","fillTime":"1654084353263","instId":"BTC-USDT","instType":"SPOT","lever":"0","ordId":"452197707845865472","ordType":"limit",
            "pnl":"0","posSide":"","px":"31527.1","side":"buy","state":"filled","sz":"0.001","tag":"","tdMode":"cash","tgtCcy":"","tradeId":"242589207",
            "uTime":"1654084353264","execType":"M"}]}
            """);

        var order = Assert.Single(swExchange.GetOrders());
        Assert.Equal(("452197707845865472", "BTC-USDT", OrderState.Filled, OrderType.Limit), (order.Id, order.SymbolSW, order.OrderState, order.OrderType));
        Assert.Equal((0.001m, 0.001m, 31527.1m, 0.02522168m), (order.QuantityExchange, order.FilledQuantity, order.Price, order.ExchangeFee));
        var fill = Assert.Single(swExchange.GetFills());
        Assert.Equal(("452197707845865472", 0.001m, 31527.1m, true), (fill.OrderId, fill.FilledQuantity, fill.Price, fill.IsMaker));
    }

    private static OKXHttpRequestor Requestor(TestLogger logger, MITEVEX.Engine.ServicePackages.ExchangeServicePackage services, ApiKey key, VenueTestHelpers.Answers answers)
    {
        var requestor = new OKXHttpRequestor(key, new OKXSyncContext(ExchangeName.OKX, logger, null), null, false, services);
        VenueTestHelpers.SetField(requestor, "_httpClient", new HttpClient(answers));
        return requestor;
    }

    [Fact]
    public async Task Funding_rate_history_longer_than_one_page_comes_back_whole_and_once()
    {
        var logger = Logger();
        var services = Services(logger);
        // 450 eight-hourly fundings; like OKX, a page is the 400 newest fundings older than "after", newest first.
        var times = Enumerable.Range(0, 450).Select(i => 1704067200000L + 28800000L * i).Reverse().ToList();
        var answers = new VenueTestHelpers.Answers(r =>
        {
            var after = long.Parse(Regex.Match(r.RequestUri.Query, "after=([0-9]+)").Groups[1].Value);
            var page = times.Where(t => t < after).Take(400).Select(t => $$"""{"fundingRate":"0.0001","fundingTime":"{{t}}","instId":"BTC-USDT-SWAP","instType":"SWAP","method":"current_period","realizedRate":"0.0001"}""");
            return $$"""{"code":"0","msg":"","data":[{{string.Join(",", page)}}]}""";
        });
        var provider = new OKXMarketDataProvider(Requestor(logger, services, Key(ExchangeName.OKX), answers), services, null, null);

        var history = await provider.GetFundingRateHistory("BTC-USDT-SWAP", new DateTime(2023, 12, 31, 0, 0, 0, DateTimeKind.Utc), new DateTime(2024, 6, 1, 0, 0, 0, DateTimeKind.Utc));

        Assert.Equal(times, history.Select(x => x.FundingTime).ToList());
    }

    [Fact]
    public async Task A_websocket_outage_stays_unstable_when_a_later_status_entry_is_for_another_service()
    {
        var logger = Logger();
        var services = Services(logger);
        var now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        // OKX system status: websocket maintenance going on now, then maintenance of another service (1 = classic account).
        var answers = new VenueTestHelpers.Answers(_ => $$"""
            {"code":"0","msg":"","data":[
            {"begin":"{{now - 3600000}}","end":"{{now + 3600000}}","href":"","preOpenBegin":"","scheDesc":"","serviceType":"0","state":"ongoing","maintType":"1","env":"1","system":"unified","title":"WebSocket maintenance"},
            {"begin":"{{now - 3600000}}","end":"{{now + 3600000}}","href":"","preOpenBegin":"","scheDesc":"","serviceType":"1","state":"ongoing","maintType":"1","env":"1","system":"classic","title":"Classic account maintenance"}]}
            """);
        using var bob = new OKXBob(1, new OKXMarketDataProvider(Requestor(logger, services, Key(ExchangeName.OKX), answers), services, null, null), services);

        await VenueTestHelpers.Call(bob, "QueryBobStabilityAndUpdateBobInfo");

        Assert.False(VenueTestHelpers.Field<BobInfo>(bob, "_bobInfo").PublicSocketDataIsStable);
    }

    [Fact]
    public async Task A_price_only_amend_of_a_partly_filled_order_sends_the_whole_order_size()
    {
        var logger = Logger();
        var services = Services(logger);
        var answers = new VenueTestHelpers.Answers(_ => """{"code":"0","msg":"","data":[{"clOrdId":"","ordId":"452197707845865472","reqId":"","sCode":"0","sMsg":""}]}""");
        var requestor = Requestor(logger, services, new ApiKey { ExchangeName = ExchangeName.OKX, Site = ExchangeSite.Live, Id = "key", Secret = "secret", ThirdEntry = "passphrase" }, answers);
        using var bob = new OKXBob(1, new OKXMarketDataProvider(requestor, services, null, null), services);
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "BTC-USDT", SymbolExchange = "BTC-USDT", BaseCurrency = "BTC", QuoteCurrency = "USDT", InstrumentKind = InstrumentKind.Spot, ExchangeInstrumentKind = ExchangeInstrumentKind.Unified, DefaultQuantityCurrencyType = CurrencyType.BaseCurrency });
        var swExchange = new OKXSWExchange(new OKXPrivateExchange(bob, requestor, services, null, null), services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);
        // A resting buy of 0.003 with 0.001 filled, as the orders channel reports it.
        await VenueTestHelpers.Call(swExchange, "OnOrders", SWSerializer.Deserialize<List<OKX_Order>>("""
            [{"accFillSz":"0.001","avgPx":"31527.1","cTime":"1654084334977","clOrdId":"","fee":"-0.02522168","feeCcy":"USDT","fillPx":"31527.1","fillSz":"0.001","fillTime":"1654084353263",
            "instId":"BTC-USDT","instType":"SPOT","ordId":"452197707845865472","ordType":"limit","posSide":"","px":"31527.1","side":"buy","state":"partially_filled","sz":"0.003","tdMode":"cash","tradeId":"242589207","uTime":"1654084353264"}]
            """));

        await swExchange.AmendOrder(new SWAmendOrder { OrderId = "452197707845865472", Price = 31000m, ProvideTradingFeedback = false });

        Assert.Contains("\"newSz\":\"0.003\"", Assert.Single(answers.Bodies));
    }
}
