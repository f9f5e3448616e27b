using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.SimExchange;
using MITEVEX.Engine.Exchanges.SimExchange.Matching;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Sandwich.Tests.Exchanges;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.SimExchange;

public class SimExchangePrivateExchangeTests
{
    private static async Task<(ExchangeServicePackage, SimExchangeMarketDataProvider, SimExchangeBob, SimExchangePrivateExchange)> Venue()
    {
        var logger = new TestLogger();
        var services = VenueTestHelpers.Services(logger);
        var key = new ApiKey { ExchangeName = ExchangeName.SimExchange, Site = ExchangeSite.Live };
        var requestor = new SimExchangeHttpRequestor(key, new EmptySyncContext(ExchangeName.SimExchange, logger), null, services);
        var provider = new SimExchangeMarketDataProvider(requestor, services, null, null);
        var bob = new SimExchangeBob(1, provider, services);
        var privateExchange = new SimExchangePrivateExchange(bob, requestor, services, null, null);
        await privateExchange.Init();
        return (services, provider, bob, privateExchange);
    }

    [Fact]
    public async Task Private_exchange_trades_on_the_engine_of_the_symbol_and_hears_back_its_orders_and_fills()
    {
        var (services, provider, bob, privateExchange) = await Venue();
        var orders = new List<SimExchangeOrderStatus>();
        var fills = new List<SimExchangeFill>();
        await privateExchange.SubscribeToOrders(SWSubscribeType.Subscribe, o => { orders.Add(o.OrderStatus); return Task.CompletedTask; });
        await privateExchange.SubscribeToFills(SWSubscribeType.Subscribe, f => { fills.Add(f); return Task.CompletedTask; });

        // An engine started after Init is joined too.
        await provider.StartNewSimulation(new SimulationConfiguration { Symbol = "ETHUSDT", FeeProvider = new FeeProvider(), StepSize = 0.01m, QuoteCurrencyDecimalPlaces = 8, MidPrice = 100, TradingHalted = true });
        Assert.True(provider.TryGetSimulationEngine("ETHUSDT", out var engine));
        try
        {
            await engine.PlaceOrder(new SimExchangeOrder { Symbol = "ETHUSDT", UserId = 2, IsBuy = false, Price = 100m, Quantity = 1m });
            var order = new SimExchangeOrder { Symbol = "ETHUSDT", UserId = 1, IsBuy = true, Price = 100m, Quantity = 2m, ClientOrderId = "c1" };
            var result = await privateExchange.PlaceOrder(order);

            Assert.Equal(SimExchangeOrderMatchingResultStatus.OK, result.OrderMatchingStatus);
            Assert.Equal("c1", result.ClientOrderId);
            Assert.Equal(new List<SimExchangeOrderStatus> { SimExchangeOrderStatus.Open, SimExchangeOrderStatus.PartFilled }, orders);
            Assert.Equal((1m, 100m, "BUY", "c1"), (fills.Single().FilledQuantity, fills.Single().Price, fills.Single().BuySell, fills.Single().ClientOrderId));
            Assert.Same(order, await privateExchange.GetOrder(result.OrderId.ToString()));

            Assert.Equal(SimExchangeOrderMatchingResultStatus.CancelAccepted, await privateExchange.CancelOrder("ETHUSDT", result.OrderId.ToString()));
            Assert.Equal(SimExchangeOrderStatus.Cancelled, orders.Last());
            Assert.Equal(SimExchangeOrderMatchingResultStatus.OrderDoesNotExist, await privateExchange.CancelOrder("XRPUSDT", result.OrderId.ToString()));
            await Assert.ThrowsAsync<ExchangeException>(() => privateExchange.PlaceOrder(new SimExchangeOrder { Symbol = "XRPUSDT", UserId = 1, IsBuy = true, Price = 1m, Quantity = 1m }));
        }
        finally
        {
            await provider.StopAndClearSimulations();
            engine.Dispose();
        }
    }

    [Fact]
    public async Task SWExchange_lists_the_account_order_as_the_engine_reports_it()
    {
        var (services, provider, bob, privateExchange) = await Venue();
        await provider.StartNewSimulation(new SimulationConfiguration { Symbol = "BTCUSDT", FeeProvider = new FeeProvider(), StepSize = 0.01m, QuoteCurrencyDecimalPlaces = 8, MidPrice = 100, TradingHalted = true });
        await VenueTestHelpers.AddInstruments(bob, VenueTestHelpers.Field<Dictionary<string, SWInstrument>>(bob, "_simExchangeInstruments")["BTCUSDT"]);
        var swExchange = new SimExchangeSWExchange(privateExchange, services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);
        await swExchange.SubscribeToOrderDeltas(SWSubscribeType.Subscribe, _ => Task.CompletedTask);
        provider.TryGetSimulationEngine("BTCUSDT", out var engine);
        try
        {
            await engine.PlaceOrder(new SimExchangeOrder { Symbol = "BTCUSDT", UserId = 2, IsBuy = true, Price = 100m, Quantity = 1m });
            var result = await privateExchange.PlaceOrder(new SimExchangeOrder { Symbol = "BTCUSDT", UserId = 1, IsBuy = false, Price = 100m, Quantity = 2m });

            var order = Assert.Single(swExchange.GetOrders());
            Assert.Equal(result.OrderId.ToString(), order.Id);
            Assert.Equal(OrderState.PartFilled, order.OrderState);
            Assert.Equal(OrderType.Limit, order.OrderType);
            Assert.Equal(100m, order.Price);
        }
        finally
        {
            await provider.StopAndClearSimulations();
            engine.Dispose();
        }
    }
}
