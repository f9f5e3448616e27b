using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.SimExchange;
using MITEVEX.Engine.Exchanges.SimExchange.Matching;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Sandwich.Tests.Automations;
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

    private static SimulationConfiguration Eth() => new() { Symbol = "ETHUSDT", FeeProvider = new FeeProvider(), StepSize = 0.01m, QuoteCurrencyDecimalPlaces = 8, MidPrice = 100, TradingHalted = true };

    private static async Task Trade(SimulationEngine engine, decimal price)
    {
        await engine.PlaceOrder(new SimExchangeOrder { Symbol = engine.Symbol, UserId = 2, IsBuy = false, Price = price, Quantity = 1m });
        await engine.PlaceOrder(new SimExchangeOrder { Symbol = engine.Symbol, UserId = 3, IsBuy = true, Price = price, Quantity = 1m });
    }

    [Fact]
    public async Task A_trades_subscriber_hears_the_engine_and_still_does_after_a_price_subscriber_leaves()
    {
        var (_, provider, _, _) = await Venue();
        await provider.StartNewSimulation(Eth());
        provider.TryGetSimulationEngine("ETHUSDT", out var engine);
        var trades = new List<decimal>();
        Func<SimExchangeMarketPrice, Task> price = _ => Task.CompletedTask;
        try
        {
            await provider.SubscribeToTrades(SWSubscribeType.Subscribe, "ETHUSDT", t => { trades.Add(t.Price); return Task.CompletedTask; });
            await Trade(engine, 100m);
            await provider.SubscribeToLastPrice(SWSubscribeType.Subscribe, "ETHUSDT", price);
            await provider.SubscribeToLastPrice(SWSubscribeType.UnSubscribe, "ETHUSDT", price);
            await Trade(engine, 101m);

            Assert.Equal(new[] { 100m, 101m }, trades);
        }
        finally
        {
            await provider.StopAndClearSimulations();
            engine.Dispose();
        }
    }

    [Fact]
    public async Task A_restarted_simulation_keeps_feeding_the_symbols_subscribers()
    {
        var (_, provider, _, _) = await Venue();
        await provider.StartNewSimulation(Eth());
        provider.TryGetSimulationEngine("ETHUSDT", out var first);
        var prices = new List<decimal>();
        await provider.SubscribeToLastPrice(SWSubscribeType.Subscribe, "ETHUSDT", p => { prices.Add(p.LastPrice); return Task.CompletedTask; });

        await provider.StartNewSimulation(Eth());
        provider.TryGetSimulationEngine("ETHUSDT", out var engine);
        try
        {
            await Trade(engine, 100m);
            Assert.Equal(new[] { 100m }, prices);
        }
        finally
        {
            await provider.StopAndClearSimulations();
            first.Dispose();
            engine.Dispose();
        }
    }

    [Fact]
    public async Task An_added_instrument_reports_its_change_against_the_price_its_simulation_opened_at()
    {
        var bob = (SimExchangeBob)await TestEngine.Services.GetRequiredService<SubWay>().GetBob(ExchangeName.SimExchange, ExchangeSite.Live);
        var config = new SimulationConfiguration { Symbol = "SOLUSDT", FeeProvider = new FeeProvider(), StepSize = 0.01m, QuoteCurrencyDecimalPlaces = 8, MidPrice = 100, TradingHalted = true };
        await bob.AddNewInstrumentToSimExchange(config, new SimExchangeInstrumentConfiguration { BaseCurrency = "SOL", QuoteCurrency = "USDT", SettlementCurrency = "USDT", MinQuantity = 0.01m, MaxQuantityLimit = 5m, MaxQuantityMarket = 1m, PriceStepSize = 0.01m });
        try
        {
            // The simulation's mid moves on from where it opened.
            Assert.True(((SimExchangeMarketDataProvider)bob.MarketDataProvider).TryGetSimulationEngine("SOLUSDT", out var engine));
            await engine.GenerateNewMidPrice();
            Assert.NotEqual(100, config.MidPrice);
            await bob.OnTrade(new SimExchangeMarketTrade { Symbol = "SOLUSDT", Price = 102m, Quantity = 1m, Timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() });

            var metadata = VenueTestHelpers.Field<SWConcDictionary<string, SWTradeMetadatum>>(bob, "_swTradeMetadata").Values.Single(m => m.SymbolExchange == "SOLUSDT");
            Assert.Equal(0.02m, metadata.Change24Hr);
        }
        finally
        {
            await bob.DelistInstrumentFromSimExchange("SOLUSDT");
        }
    }
}
