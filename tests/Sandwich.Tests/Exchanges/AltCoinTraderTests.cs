using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.AltCoinTrader;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Exchanges;

public class AltCoinTraderTests
{
    private static readonly SWInstrument BtcZar = new() { SymbolSW = "BTCZAR", SymbolExchange = "BTCZAR", ExchangeInstrumentKind = ExchangeInstrumentKind.Spot, InstrumentKind = InstrumentKind.Spot, BaseCurrency = "BTC", QuoteCurrency = "ZAR", DefaultQuantityCurrencyType = CurrencyType.BaseCurrency };

    private static async Task<(AltCoinTraderBob Bob, AltCoinTraderMarketDataProvider Provider, AltCoinTraderHttpRequestor Requestor)> Venue(TestLogger logger, MITEVEX.Engine.ServicePackages.ExchangeServicePackage services)
    {
        var key = new ApiKey { ExchangeName = ExchangeName.AltCoinTrader, Site = ExchangeSite.Live };
        var requestor = new AltCoinTraderHttpRequestor(key, new EmptySyncContext(ExchangeName.AltCoinTrader, logger), null, services);
        var provider = new AltCoinTraderMarketDataProvider(requestor, services, null, null);
        var bob = new AltCoinTraderBob(1, provider, services);
        await VenueTestHelpers.AddInstruments(bob, BtcZar);
        return (bob, provider, requestor);
    }

    [Fact]
    public async Task Coin_page_buy_and_sell_tables_become_the_order_book()
    {
        var logger = new TestLogger();
        var services = VenueTestHelpers.Services(logger);
        var (bob, provider, _) = await Venue(logger, services);
        await VenueTestHelpers.Call(bob, "SubscribeToBBOInternal", SWSubscribeType.Subscribe, BtcZar);

        const string table = "<table class='table table-striped table-hover table-sm sortable-theme-minimal'>";
        await VenueTestHelpers.Call(provider, "ProcessCoinPageHtml", $"""
            <html><body>
            {table}<tr><th>Price</th><th>BTC</th><th>ZAR</th></tr><tr><td>1199000</td><td>0.25</td><td>299750</td></tr><tr><td>1198000</td><td>1.5</td><td>1797000</td></tr></table>
            {table}<tr><th>Price</th><th>BTC</th><th>ZAR</th></tr><tr><td>1200500</td><td>0.1</td><td>120050</td></tr></table>
            </body></html>
            """);

        var snapshot = await VenueTestHelpers.Field<SWConcDictionary<string, OrderBookBase>>(bob, "_fullOrderBooks")["BTCZAR"].GetOrderBookSnapshot();
        Assert.Equal(1199000m, snapshot.Bids[0].Price);
        Assert.Equal(0.25m, snapshot.Bids[0].Size);
        Assert.Equal(1198000m, snapshot.Bids[1].Price);
        Assert.Equal(1200500m, snapshot.Offers[0].Price);
        Assert.Equal(0.1m, snapshot.Offers[0].Size);
    }

    [Fact]
    public async Task Open_orders_read_from_the_coin_page_are_tracked_and_closed_when_gone()
    {
        var logger = new TestLogger();
        var services = VenueTestHelpers.Services(logger, "ZAR");
        var (bob, _, requestor) = await Venue(logger, services);
        var swExchange = new AltCoinTraderSWExchange(new AltCoinTraderPrivateExchange(bob, requestor, services, null, null), services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);

        await swExchange.OnOrders(new List<AltCoinTraderOpenOrder> { new() { Id = "9911", Symbol = "BTCZAR", BaseCurrency = "BTC", QuoteCurrency = "ZAR", Price = 1190000m, Quantity = -0.05m } });
        var order = Assert.Single(swExchange.GetOrders());
        Assert.Equal(OrderState.Open, order.OrderState);
        Assert.Equal(1190000m, order.Price);
        Assert.Equal(-0.05m, order.QuantityExchange);

        await swExchange.OnOrders(new List<AltCoinTraderOpenOrder>());
        Assert.Equal(OrderState.Closed, Assert.Single(swExchange.GetOrders()).OrderState);
    }

    private class RecordingCoinPage : IAltCoinTraderCoinPage
    {
        public List<string> Placed { get; } = new();
        public Task<string> GetHtmlForPublicData(bool forceRefresh) => Task.FromResult("");
        public Task<List<AltCoinTraderOpenOrder>> GetOrders(bool forceRefresh, List<string> currencies) => Task.FromResult(new List<AltCoinTraderOpenOrder>());
        public Task<bool> PlaceOrder(string baseCurrency, decimal quantity, decimal price) { Placed.Add(baseCurrency); return Task.FromResult(true); }
        public Task CancelOrder(string orderId) => Task.CompletedTask;
        public Task<bool> HasCloudFlareError() => Task.FromResult(false);
        public Task FixCloudFlareError() => Task.CompletedTask;
    }

    [Fact]
    public async Task A_limit_order_goes_to_the_coin_page_of_its_base_currency()
    {
        var logger = new TestLogger();
        var services = VenueTestHelpers.Services(logger, "ZAR");
        var (bob, _, requestor) = await Venue(logger, services);
        var privateExchange = new AltCoinTraderPrivateExchange(bob, requestor, services, null, null);
        var ethPage = new RecordingCoinPage();
        privateExchange.SetCoinPage("ETH", ethPage);

        var order = new SWPlaceLimitOrder { SymbolSW = "ETHZAR", Quantity = 0.5m, Price = 40000m };
        var feedback = new SWPlaceOrderFeedback(order, ExchangeName.AltCoinTrader, ExchangeSite.Live);
        await privateExchange.PlaceOrder(order, feedback);

        Assert.Equal(["ETH"], ethPage.Placed);
        Assert.Equal(TradeState.Successful, feedback.TradeState);
    }
}
