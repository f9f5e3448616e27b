using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.UPbit;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using ConcurrentCollections;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Exchanges;

public class UPbitTests
{
    private static async Task<(UPbitBob Bob, UPbitMarketDataProvider Provider, UPbitHttpRequestor Requestor)> Venue(TestLogger logger, MITEVEX.Engine.ServicePackages.ExchangeServicePackage services)
    {
        var key = new ApiKey { ExchangeName = ExchangeName.UPbit, Site = ExchangeSite.Live };
        var requestor = new UPbitHttpRequestor(key, new UPbitSyncContext(ExchangeName.UPbit, logger, null), null, services);
        var provider = new UPbitMarketDataProvider(requestor, services, null, null);
        var bob = new UPbitBob(1, provider, services);
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "BTCKRW", SymbolExchange = "KRW-BTC", ExchangeInstrumentKind = ExchangeInstrumentKind.Spot, InstrumentKind = InstrumentKind.Spot, BaseCurrency = "BTC", QuoteCurrency = "KRW", DefaultQuantityCurrencyType = CurrencyType.BaseCurrency });
        return (bob, provider, requestor);
    }

    [Fact]
    public async Task Smallest_level_order_book_message_sets_the_best_bid_and_offer()
    {
        var logger = new TestLogger();
        var services = VenueTestHelpers.Services(logger);
        var (bob, provider, _) = await Venue(logger, services);
        VenueTestHelpers.Field<SWConcDictionary<string, UPbitSupportedOBLevels>>(provider, "_supportedLevels")["KRW-BTC"] = new UPbitSupportedOBLevels { Market = "KRW-BTC", SupportedLevels = [0, 10000] };
        VenueTestHelpers.Field<SWConcDictionary<string, ConcurrentHashSet<Func<IUPbitOrderbookSocketMessage, Task>>>>(provider, "_smallestLevelOrderbookSubscribers")["KRW-BTC"] =
            new ConcurrentHashSet<Func<IUPbitOrderbookSocketMessage, Task>> { m => VenueTestHelpers.Call(bob, "HandleOrderBookMessageForBBO", m) };

        await provider.OnSocketMessage(SWSerializer.Deserialize<UPbitBaseSocketMessage>("""
            {"type":"orderbook","code":"KRW-BTC","timestamp":1746601573804,"total_ask_size":4.79158413,"total_bid_size":2.65609625,
             "orderbook_units":[{"ask_price":137002000,"bid_price":137001000,"ask_size":0.10623869,"bid_size":0.03656812},
                                {"ask_price":137023000,"bid_price":137000000,"ask_size":0.06144079,"bid_size":0.33543284}],
             "stream_type":"REALTIME","level":0}
            """));
        // A coarser level is not the smallest one, so it must not move the BBO.
        await provider.OnSocketMessage(SWSerializer.Deserialize<UPbitBaseSocketMessage>("""
            {"type":"orderbook","code":"KRW-BTC","timestamp":1746601573900,"orderbook_units":[{"ask_price":137010000,"bid_price":136990000,"ask_size":1,"bid_size":1}],"stream_type":"REALTIME","level":10000}
            """));

        var bbo = VenueTestHelpers.Field<SWConcDictionary<string, BBO>>(bob, "_bbos")["BTCKRW"];
        Assert.Equal(137001000m, bbo.Bid);
        Assert.Equal(0.03656812m, bbo.BidSize);
        Assert.Equal(137002000m, bbo.Offer);
        Assert.Equal(0.10623869m, bbo.OfferSize);
        Assert.Equal(CurrencyType.BaseCurrency, bbo.SizeCurrencyType);
    }

    [Fact]
    public async Task My_order_message_becomes_a_partly_filled_buy_order()
    {
        var logger = new TestLogger();
        var services = VenueTestHelpers.Services(logger, "KRW");
        var (bob, _, requestor) = await Venue(logger, services);
        var swExchange = new UPbitSWExchange(new UPbitPrivateExchange(bob, requestor, services, null, null), services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);

        var message = SWSerializer.Deserialize<UPbitBaseSocketMessage>("""
            {"type":"myOrder","code":"KRW-BTC","uuid":"ac2dc2a3-fce9-40a2-a4f6-5987c25c438f","ask_bid":"BID","order_type":"limit","state":"trade",
             "trade_uuid":"68315169-fba4-4175-ade3-aff14a616657","price":100000000,"avg_price":100000000,"volume":0.001,"remaining_volume":0.001,
             "executed_volume":0.001,"trades_count":1,"paid_fee":50,"executed_funds":100000,"time_in_force":null,"is_maker":true,
             "identifier":null,"order_timestamp":1710751590000,"timestamp":1710751597500,"stream_type":"REALTIME"}
            """);
        await swExchange.OnMyOrder(message);

        var order = Assert.Single(swExchange.GetOrders());
        Assert.Equal("ac2dc2a3-fce9-40a2-a4f6-5987c25c438f", order.Id);
        Assert.Equal("BTCKRW", order.SymbolSW);
        Assert.Equal(OrderType.Limit, order.OrderType);
        Assert.Equal(100000000m, order.Price);
        Assert.Equal(0.001m, order.FilledQuantity);
        var fill = Assert.Single(swExchange.GetFills());
        Assert.Equal("68315169-fba4-4175-ade3-aff14a616657", fill.Id);
        Assert.Equal(0.001m, fill.FilledQuantity);
    }

    [Fact]
    public async Task Sell_order_trades_read_over_rest_reach_fill_subscribers_as_negative_fills()
    {
        var logger = new TestLogger();
        var services = VenueTestHelpers.Services(logger, "KRW");
        var (bob, _, requestor) = await Venue(logger, services);
        var swExchange = new UPbitSWExchange(new UPbitPrivateExchange(bob, requestor, services, null, null), services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);
        // Marked loaded so that subscribing opens no private socket.
        VenueTestHelpers.Field<MITEVEX.Engine.Models.Private.SWExchangeInfo>(swExchange, "_swExchangeInfo").FillsLoaded = true;
        var received = new TaskCompletionSource<SWFillNotification>();
        await swExchange.SubscribeToFillDeltas(SWSubscribeType.Subscribe, n => { received.TrySetResult(n); return Task.CompletedTask; });

        var order = SWSerializer.Deserialize<UPbitOrder>("""
            {"uuid":"9ca023a5-851b-4fec-9f0a-48cd83c2eaae","side":"ask","ord_type":"limit","price":100000000,"state":"done","market":"KRW-BTC",
             "created_at":"2024-03-18T10:00:00+09:00","volume":0.002,"executed_volume":0.002,"paid_fee":100,"trades_count":1,
             "trades":[{"uuid":"1b7e1d1f-6c6d-4f2f-9a2b-3c1c3f0e8b11","price":100000000,"volume":0.002,"created_at":"2024-03-18T10:00:01+09:00"}]}
            """);
        order.RestRequestTimeUTC = DateTime.UtcNow;
        await VenueTestHelpers.Call(swExchange, "ProcessOrderUpdate", order, null);

        Assert.Equal(-0.002m, Assert.Single(swExchange.GetFills()).FilledQuantity);
        Assert.Same(received.Task, await Task.WhenAny(received.Task, Task.Delay(5000)));
        Assert.Equal(-0.002m, Assert.Single(received.Task.Result.AddedOrUpdated).FilledQuantity);
    }
}
