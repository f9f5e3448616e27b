using System.Net.Http;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.Lighter;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using ConcurrentCollections;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Exchanges;

public class LighterTests
{
    [Fact]
    public async Task Order_book_snapshot_and_update_messages_build_the_full_book()
    {
        var logger = new TestLogger();
        var services = VenueTestHelpers.Services(logger);
        var key = new ApiKey { ExchangeName = ExchangeName.Lighter, Site = ExchangeSite.Live };
        var syncContext = VenueTestHelpers.Create<SyncContext>("MITEVEX.Engine.Exchanges.Lighter.LighterSyncContext", ExchangeName.Lighter, logger, null);
        var requestor = VenueTestHelpers.Create<HttpRequestorBase>("MITEVEX.Engine.Exchanges.Lighter.LighterExplorerHttpRequestor", key, syncContext, null, services);
        var provider = new LighterMarketDataProvider(requestor, services, null, null);
        var bob = new LighterBob(1, provider, services);
        VenueTestHelpers.Field<SWConcDictionary<int, string>>(provider, "LighterMarketIdToSymbolExchange")[0] = "ETH";
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "ETH-USD", SymbolExchange = "ETH", ExchangeInstrumentKind = ExchangeInstrumentKind.None, BaseCurrency = "ETH", QuoteCurrency = "USD" });
        var book = new DoublyLinkedListDictionaryOrderBook(1, ExchangeName.Lighter, ExchangeSite.Live, "ETH", ExchangeInstrumentKind.None, "ETH-USD", CurrencyType.BaseCurrency, true, null, logger);
        VenueTestHelpers.Field<SWConcDictionary<string, OrderBookBase>>(bob, "_fullOrderBooks")["ETH-USD"] = book;
        VenueTestHelpers.Field<SWConcDictionary<string, ConcurrentHashSet<Func<LighterOrderBookMessage, Task>>>>(provider, "_orderBookSubscribers")["0"] =
            new ConcurrentHashSet<Func<LighterOrderBookMessage, Task>> { m => VenueTestHelpers.Call(bob, "OnOrderbookMessage", m) };

        async Task Receive(string json)
        {
            // As the socket does: parse the envelope and split its channel before dispatching.
            var envelope = SWSerializer.Deserialize<LighterWebSocketMessageBase>(json);
            envelope.SplitChannel = envelope.Channel.Split(':');
            await VenueTestHelpers.Call(provider, "ProcessWebSocketMessage", "order_book", json, envelope);
        }

        await Receive("""{"channel":"order_book:0","offset":1,"order_book":{"code":0,"asks":[{"price":"3000.50","size":"1.2"},{"price":"3001.00","size":"0.5"}],"bids":[{"price":"2999.75","size":"2.0"}],"offset":1},"timestamp":1735000000000,"type":"subscribed/order_book"}""");
        await Receive("""{"channel":"order_book:0","offset":2,"order_book":{"code":0,"asks":[{"price":"3000.50","size":"0.0000"}],"bids":[{"price":"2999.80","size":"0.4"}],"offset":2},"timestamp":1735000001000,"type":"update/order_book"}""");

        var snapshot = await book.GetOrderBookSnapshot();
        Assert.Equal(new[] { 2999.80m, 2999.75m }, snapshot.Bids.Where(x => x.Size > 0).Select(x => x.Price.Value));
        Assert.Equal(3001.00m, snapshot.Offers.First(x => x.Size > 0).Price);
        Assert.Equal(0.5m, snapshot.Offers.First(x => x.Size > 0).Size);
    }

    [Fact]
    public async Task Account_orders_message_becomes_a_partly_filled_sell_order()
    {
        var logger = new TestLogger();
        var services = VenueTestHelpers.Services(logger);
        var key = new ApiKey { ExchangeName = ExchangeName.Lighter, Site = ExchangeSite.Live, Id = "1", AccountName = "main" };
        var syncContext = VenueTestHelpers.Create<SyncContext>("MITEVEX.Engine.Exchanges.Lighter.LighterSyncContext", ExchangeName.Lighter, logger, null);
        var requestor = VenueTestHelpers.Create<HttpRequestorBase>("MITEVEX.Engine.Exchanges.Lighter.LighterExplorerHttpRequestor", key, syncContext, null, services);
        var provider = new LighterMarketDataProvider(requestor, services, null, null);
        var bob = new LighterBob(1, provider, services);
        VenueTestHelpers.Field<SWConcDictionary<int, string>>(provider, "LighterMarketIdToSymbolExchange")[0] = "ETH";
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "ETH-USD", SymbolExchange = "ETH", ExchangeInstrumentKind = ExchangeInstrumentKind.PerpetualSwap, InstrumentKind = InstrumentKind.Perp, BaseCurrency = "ETH", QuoteCurrency = "USD", DefaultQuantityCurrencyType = CurrencyType.BaseCurrency });
        var privateExchange = VenueTestHelpers.PrivateExchange<LighterPrivateExchange>(bob, requestor, services);
        var swExchange = new LighterSWExchange(privateExchange, services, null, new MITEVEX.Engine.Exchanges.ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);

        var message = SWSerializer.Deserialize<LighterUserOrders>("""
            {"channel":"account_all_orders:7","type":"update/account_all_orders","orders":{"0":[{"order_index":281476929781779,"client_order_index":0,"order_id":"281476929781779","client_order_id":"0","market_index":0,"owner_account_index":7,"initial_base_amount":"2.0000","price":"3100.00","nonce":5,"remaining_base_amount":"1.5000","is_ask":true,"base_size":20000,"base_price":310000,"filled_base_amount":"0.5000","filled_quote_amount":"1550.000000","side":"","type":"limit","time_in_force":"good-till-time","reduce_only":false,"trigger_price":"0.00","order_expiry":1737000000000,"status":"open","trigger_status":"na","trigger_time":0,"parent_order_index":0,"parent_order_id":"0","block_height":100,"timestamp":1735000000,"created_at":1735000000,"updated_at":1735000001}]}}
            """);
        await VenueTestHelpers.Call(swExchange, "UpdateOrders", message.Orders.Values.SelectMany(x => x).ToList(), false);

        var order = Assert.Single(swExchange.GetOrders());
        Assert.Equal("281476929781779", order.Id);
        Assert.Equal("ETH-USD", order.SymbolSW);
        Assert.Equal(BuySell.Sell, order.BuySell);
        Assert.Equal(OrderType.Limit, order.OrderType);
        Assert.Equal(3100m, order.Price);
        Assert.Equal(-2m, order.QuantityExchange);
        Assert.Equal(-0.5m, order.FilledQuantity);
        Assert.Equal(3100m, order.AveragePrice);
    }

    [Fact]
    public async Task Account_orders_message_for_a_completely_filled_buy_order_marks_it_filled()
    {
        var swExchange = await SWExchange();

        var message = SWSerializer.Deserialize<LighterUserOrders>("""
            {"channel":"account_all_orders:7","type":"update/account_all_orders","orders":{"0":[{"order_index":281476929781780,"client_order_index":0,"order_id":"281476929781780","market_index":0,"initial_base_amount":"2.0000","price":"3100.00","is_ask":false,"filled_base_amount":"2.0000","filled_quote_amount":"6200.000000","type":"limit","time_in_force":"good-till-time","reduce_only":false,"trigger_price":"0.00","status":"filled","created_at":1735000000,"updated_at":1735000001}]}}
            """);
        await VenueTestHelpers.Call(swExchange, "UpdateOrders", message.Orders.Values.SelectMany(x => x).ToList(), false);

        var order = Assert.Single(swExchange.GetOrders());
        Assert.Equal((OrderState.Filled, 2m), (order.OrderState, order.FilledQuantity));
    }

    [Fact]
    public async Task Cancel_of_an_order_not_held_is_returned_as_failed()
    {
        var swExchange = await SWExchange();

        var feedback = Assert.Single(await swExchange.CancelOrders([new SWCancelOrder { OrderId = "281476929781779", ProvideTradingFeedback = false }]));

        Assert.Equal(TradeState.Failed, feedback.TradeState);
    }

    /// <summary>A Lighter SWExchange with ETH-USD loaded, built as in the account orders test.</summary>
    private static async Task<LighterSWExchange> SWExchange()
    {
        var logger = new TestLogger();
        var services = VenueTestHelpers.Services(logger);
        var key = new ApiKey { ExchangeName = ExchangeName.Lighter, Site = ExchangeSite.Live, Id = "1", AccountName = "main" };
        var syncContext = VenueTestHelpers.Create<SyncContext>("MITEVEX.Engine.Exchanges.Lighter.LighterSyncContext", ExchangeName.Lighter, logger, null);
        var requestor = VenueTestHelpers.Create<HttpRequestorBase>("MITEVEX.Engine.Exchanges.Lighter.LighterExplorerHttpRequestor", key, syncContext, null, services);
        var provider = new LighterMarketDataProvider(requestor, services, null, null);
        var bob = new LighterBob(1, provider, services);
        VenueTestHelpers.Field<SWConcDictionary<int, string>>(provider, "LighterMarketIdToSymbolExchange")[0] = "ETH";
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "ETH-USD", SymbolExchange = "ETH", ExchangeInstrumentKind = ExchangeInstrumentKind.PerpetualSwap, InstrumentKind = InstrumentKind.Perp, BaseCurrency = "ETH", QuoteCurrency = "USD", DefaultQuantityCurrencyType = CurrencyType.BaseCurrency });
        var swExchange = new LighterSWExchange(VenueTestHelpers.PrivateExchange<LighterPrivateExchange>(bob, requestor, services), services, null, new MITEVEX.Engine.Exchanges.ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);
        return swExchange;
    }

    [Fact]
    public async Task Funding_history_whose_oldest_entry_is_after_the_start_is_read_once()
    {
        var logger = new TestLogger();
        var services = VenueTestHelpers.Services(logger);
        var key = new ApiKey { ExchangeName = ExchangeName.Lighter, Site = ExchangeSite.Live };
        var syncContext = VenueTestHelpers.Create<SyncContext>("MITEVEX.Engine.Exchanges.Lighter.LighterSyncContext", ExchangeName.Lighter, logger, null);
        var requestor = VenueTestHelpers.Create<HttpRequestorBase>("MITEVEX.Engine.Exchanges.Lighter.LighterExplorerHttpRequestor", key, syncContext, null, services);
        var provider = new LighterMarketDataProvider(requestor, services, null, null);
        // Hourly fundings at or before end_timestamp, and none after five calls.
        var calls = 0;
        var fundings = new VenueTestHelpers.Answers(r =>
        {
            var end = long.Parse(System.Text.RegularExpressions.Regex.Match(r.RequestUri.Query, "end_timestamp=(-?[0-9]+)").Groups[1].Value);
            var page = ++calls > 5 ? [] : new[] { 7200L, 10800L }.Where(x => x <= end).Select(x => $$"""{"timestamp":{{x}},"rate":0.01,"direction":"long"}""");
            return $$"""{"code":200,"fundings":[{{string.Join(",", page)}}]}""";
        });
        VenueTestHelpers.SetField(VenueTestHelpers.Field<HttpRequestorBase>(provider, "_mainNetRequestor"), "_httpClient", new HttpClient(fundings));

        var rates = await (Task<List<LighterHistoricalFundingRate>>)VenueTestHelpers.Invoke(provider, "GetHistoricalFundingRates", 0, 3600L, 10800L);

        Assert.Equal(new[] { 7200L, 10800L }, rates.Select(x => x.Timestamp));
    }
}
