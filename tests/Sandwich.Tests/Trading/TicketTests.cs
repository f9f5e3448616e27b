using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.UIModels;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.DOMTrader;
using Sandwich.PortfolioManager.Forms.TradeDMA;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using Sandwich.Tests.Automations;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Trading;

public class TicketTests
{
    static TicketTests()
    {
        TestEngine.InitializeProgramServices();
        // The trade helpers on the program's services again, whatever another test class set.
        _ = ActivatorUtilities.CreateInstance<SWTradeHelperManager>(TestEngine.Services);
    }

    /// <summary>A BTC/USDT instrument ordered in BTC, with its trade helper at 40000.</summary>
    private static async Task<(SWInstrument_Display, SWTradeHelper)> Btc(OrderType orderType)
    {
        var instrument = new SWInstrument_Display
        {
            ExchangeName = ExchangeName.Binance,
            SymbolSW = "BTC-USDT" + Guid.NewGuid(),
            BaseCurrency = "BTC",
            QuoteCurrency = "USDT",
            DefaultQuantityCurrencyType = CurrencyType.BaseCurrency,
            QuantityStepSize = 0.01m,
            PriceStepSize = 0.1m,
            MinQuantity = 0.01m,
            MaxQuantityMarket = 5m,
            MaxQuantityLimit = 10m,
        };
        var helper = await SWTradeHelperManager.GetHelper(instrument);
        helper.OrderType = orderType;
        helper.Price = 40000m;
        return (instrument, helper);
    }

    [Fact]
    public async Task Limit_market_ticket_refuses_an_order_with_zero_quantity()
    {
        await UiThread.Run(async () =>
        {
            var (instrument, helper) = await Btc(OrderType.Market);
            using var ticket = new ucLimitMarket(OrderType.Market);
            await ticket.SetTradeHelper(helper);
            await helper.SetQty(CurrencyType.BaseCurrency, 0m);

            Assert.False(ticket.GetOrder(OrderSide.Buy, out _, out var error));
            Assert.Equal("Please specify a quantity for the order", error);
        });
    }

    [Fact]
    public async Task Start_up_market_close_fills_the_tickets_quantity()
    {
        await UiThread.Run(async () =>
        {
            var (instrument, helper) = await Btc(OrderType.Market);
            instrument.SupportedTimeInForce = new() { TimeInForce.GTC, TimeInForce.IOC };
            using var tickets = new ucTickets();
            await tickets.SelectNewInstrument(instrument);
            await tickets.SetTradeHelper(helper);
            await tickets.SetStartUpTradeAction(new PlaceOrderTradeAction(new ApiKeyDTO { ExchangeName = ExchangeName.Binance }, instrument,
                new SWPlaceMarketOrder { OrderSide = OrderSide.CloseLong, Quantity = -0.05m, ReduceOnly = true }));

            Assert.Equal(0.05m, helper.QtyBase.Value);
        });
    }

    [Fact]
    public async Task Scale_ticket_spreads_its_orders_over_its_price_range()
    {
        await UiThread.Run(async () =>
        {
            var (instrument, helper) = await Btc(OrderType.Limit);
            using var ticket = new ucScale();
            await ticket.SelectNewInstrument(instrument);
            await ticket.SetTradeHelper(helper);
            await helper.SetQty(CurrencyType.BaseCurrency, 1m);
            await ticket.SetTradeAction(new AlgoTradeAction(ExecutionAlgoName.Scale,
                new ScaleParams { AccountInstrument = instrument, TotalOrderQuantity = 1m, IndividualOrderQuantity = 0.2m, LowerPrice = 39000m, UpperPrice = 40000m }));

            Assert.True(ticket.ConstructExecutionAlgoParameters(OrderSide.Buy, out var prms, out var error), error);
            var scale = Assert.IsType<ScaleParams>(prms);
            var ladder = Scale.GetTradeQuantitiesAndPrices(instrument, scale.TotalOrderQuantity, scale.IndividualOrderQuantity, scale.LowerPrice, scale.UpperPrice);

            Assert.Equal(5, ladder[1].Length);
            Assert.Equal(39000m, ladder[1].Min());
            Assert.Equal(40000m, ladder[1].Max());
            Assert.Equal(1m, ladder[0].Sum());
        });
    }

    [Fact]
    public async Task Dom_ladder_puts_the_clicked_price_into_a_limit_order()
    {
        await UiThread.Run(async () =>
        {
            var (instrument, helper) = await Btc(OrderType.Limit);
            using var dom = new ucDOMTrader();
            await dom.SelectNewInstrument(instrument);
            dom.SetTradeHelper(helper);
            await helper.SetQty(CurrencyType.BaseCurrency, 0.5m);

            var order = dom.CreateOrder(new DOMPlaceOrderEventArgs(40100m, BuySell.Sell), out var error);

            Assert.True(order != null, error);
            Assert.Equal(40100m, order.Price);
            Assert.Equal(OrderSide.Sell, order.OrderSide);
            Assert.Equal(-0.5m, order.Quantity);
            Assert.Equal(instrument.SymbolSW, order.SymbolSW);
        });
    }
}
