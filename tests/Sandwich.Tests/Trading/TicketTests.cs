using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.SimExchange;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.UIModels;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms;
using Sandwich.PortfolioManager.Forms.DOMTrader;
using Sandwich.PortfolioManager.Forms.TradeDMA;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using Sandwich.Tests.Automations;
using Sandwich.Tests.Exchanges;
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
    public async Task Scale_ticket_sends_no_reduce_only_when_the_instrument_does_not_support_it()
    {
        await UiThread.Run(async () =>
        {
            var (instrument, helper) = await Btc(OrderType.Limit);
            using var ticket = new ucScale();
            await ticket.SelectNewInstrument(instrument);
            await ticket.SetTradeHelper(helper);
            await helper.SetQty(CurrencyType.BaseCurrency, 1m);
            // A loaded close order checks the toggle, which this instrument keeps disabled.
            await ticket.SetTradeAction(new AlgoTradeAction(ExecutionAlgoName.Scale,
                new ScaleParams { AccountInstrument = instrument, OrderSide = OrderSide.CloseLong, TotalOrderQuantity = 1m, IndividualOrderQuantity = 0.2m, LowerPrice = 39000m, UpperPrice = 40000m }));

            Assert.True(ticket.ConstructExecutionAlgoParameters(OrderSide.Sell, out var prms, out var error), error);
            Assert.False(prms.ReduceOnly);
        });
    }

    [Fact]
    public async Task Limit_market_ticket_sends_a_plain_market_order_after_a_capped_one()
    {
        await UiThread.Run(async () =>
        {
            var (instrument, helper) = await Btc(OrderType.Market);
            using var ticket = new ucLimitMarket(OrderType.Market);
            await ticket.SetTradeHelper(helper);
            await helper.SetQty(CurrencyType.BaseCurrency, 0.5m);
            var key = new ApiKeyDTO { ExchangeName = ExchangeName.Binance };
            await ticket.SetTradeAction(new PlaceOrderTradeAction(key, instrument, new SWPlaceMaxPercentSlippageIOCLimitOrder { OrderSide = OrderSide.Buy, Quantity = 0.5m, MaxSlippageInPercent = 0.01m }));
            await ticket.SetTradeAction(new PlaceOrderTradeAction(key, instrument, new SWPlaceMarketOrder { OrderSide = OrderSide.Buy, Quantity = 0.5m }));

            Assert.True(ticket.GetOrder(OrderSide.Buy, out var order, out var error), error);
            Assert.IsType<SWPlaceMarketOrder>(order);
        });
    }

    [Fact]
    public async Task Limit_market_ticket_refuses_a_limit_order_without_a_price()
    {
        await UiThread.Run(async () =>
        {
            var (instrument, helper) = await Btc(OrderType.Limit);
            instrument.SupportedTimeInForce = new() { TimeInForce.GTC, TimeInForce.IOC };
            using var ticket = new ucLimitMarket(OrderType.Limit);
            await ticket.SelectNewInstrument(instrument);
            await ticket.SetTradeHelper(helper);
            await helper.SetQty(CurrencyType.BaseCurrency, 0.5m);

            Assert.False(ticket.GetOrder(OrderSide.Buy, out var order, out var error), $"order built at price {(order as SWPlaceLimitOrder)?.Price}");
            Assert.Equal("Please specify price for limit order", error);
        });
    }

    [Fact]
    public async Task Hedge_mode_trading_buttons_are_set_when_the_account_comes_after_the_instrument()
    {
        await UiThread.Run(async () =>
        {
            var (instrument, _) = await Btc(OrderType.Market);
            instrument.HedgeMode = true;
            var logger = new TestLogger();
            var services = VenueTestHelpers.Services(logger);
            var requestor = new SimExchangeHttpRequestor(new ApiKey { ExchangeName = ExchangeName.SimExchange, Site = ExchangeSite.Live }, new EmptySyncContext(ExchangeName.SimExchange, logger), null, services);
            var bob = new SimExchangeBob(1, new SimExchangeMarketDataProvider(requestor, services, null, null), services);
            var account = new SimExchangeSWExchange(new SimExchangePrivateExchange(bob, requestor, services, null, null), services, null, new ClassificationHelper(), null);
            using var trading = new ucTrading();
            await trading.SelectNewInstrument(instrument);
            await trading.SelectNewAccount(account, ExchangeName.Binance);

            var buy = trading.Controls.Find("btnBuy", true).Single();
            Assert.Equal(("Open Long", (object)OrderSide.OpenLong), (buy.Text, buy.Tag));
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
    public async Task Limit_chase_ticket_keeps_a_loaded_chase_distance_above_the_slider_maximum()
    {
        await UiThread.Run(async () =>
        {
            var (instrument, helper) = await Btc(OrderType.Limit);
            using var ticket = new ucLimitChase();
            await ticket.SelectNewInstrument(instrument);
            await ticket.SetTradeHelper(helper);
            await helper.SetQty(CurrencyType.BaseCurrency, 1m);
            await ticket.SetTradeAction(new AlgoTradeAction(ExecutionAlgoName.LimitChase,
                new LimitChaseParams { AccountInstrument = instrument, TotalOrderQuantity = 1m, ChaseDistance = 0.08m, TimeIntervalSeconds = 5 }));

            Assert.True(ticket.ConstructExecutionAlgoParameters(OrderSide.Buy, out var prms, out var error), error);
            Assert.Equal(0.08m, Assert.IsType<LimitChaseParams>(prms).ChaseDistance);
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
    public async Task Adaptive_chase_ticket_keeps_a_loaded_lockout_period()
    {
        await UiThread.Run(async () =>
        {
            var (instrument, helper) = await Btc(OrderType.Limit);
            using var ticket = new ucAdaptiveChase();
            await ticket.SelectNewInstrument(instrument);
            await ticket.SetTradeHelper(helper);
            await helper.SetQty(CurrencyType.BaseCurrency, 1m);
            await ticket.SetTradeAction(new AlgoTradeAction(ExecutionAlgoName.AdaptiveChase,
                new AdaptiveChaseParams { AccountInstrument = instrument, TotalOrderQuantity = 1m, MinOrderSize = 0.1m, MaxOrderSize = 0.2m, LockoutPeriod = TimeSpan.FromSeconds(30) }));

            Assert.True(ticket.ConstructExecutionAlgoParameters(OrderSide.Buy, out var prms, out var error), error);
            Assert.Equal(TimeSpan.FromSeconds(30), Assert.IsType<AdaptiveChaseParams>(prms).LockoutPeriod);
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

    [Fact]
    public async Task Cli_avail_with_a_row_number_selects_the_instrument_on_that_row_for_buy_and_sell()
    {
        await UiThread.Run(async () =>
        {
            using var cli = new swCLIWindow();
            cli.SelectedAccount = new CliAccount(new ApiKeyDTO { ExchangeName = ExchangeName.Bybit, AccountName = "main", UniqueId = Guid.NewGuid().ToString() });
            var selected = new CliInstrument { ExchangeName = ExchangeName.Bybit };
            var row1 = new CliInstrument { ExchangeName = ExchangeName.Bybit };
            cli.SelectedInstrument = selected;
            TableHelper.OutputsByType[typeof(CliInstrument)] = [new CliInstrument { ExchangeName = ExchangeName.Bybit }, row1];

            // No exchange is loaded here, so the command stops at the balance query, after choosing the instrument.
            await Assert.ThrowsAnyAsync<Exception>(() => new AvailableCommand(cli).RunCommand(["avail", "1"]));

            Assert.Same(row1, cli.SelectedInstrument);
        });
    }

    [Fact]
    public async Task Show_all_from_account_in_the_dma_lists_the_selected_instruments_orders_and_the_others()
    {
        await UiThread.Run(async () =>
        {
            var (instrument, _) = await Btc(OrderType.Limit);
            using var panel = new ucPositionsOrders();
            await panel.SelectNewInstrument(instrument);
            var grid = (swDataGridView<DisplayOrder>)((swOrdersTable)panel.Controls.Find("swOrdersDMA", true).Single()).DataGrid;
            await (Task)typeof(swDataGridView<DisplayOrder>).GetMethod("UpdateUnderlyingDataList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(grid, new object[] { new List<DisplayOrder> { new() { SymbolSW = instrument.SymbolSW }, new() { SymbolSW = "ETH-USDT" } } });
            var showAll = (CheckBox)panel.Controls.Find("cbxShowAllOrders", true).Single();
            showAll.Checked = false;
            showAll.Checked = true;
            await grid.ProcessUpdate();

            Assert.Equal(new[] { instrument.SymbolSW, "ETH-USDT" }, grid.DisplayRows.Select(x => x.Row.SymbolSW).OrderBy(x => x == "ETH-USDT"));
        });
    }

    [Fact]
    public async Task Cli_sell_places_a_sell_order()
    {
        var subWay = TestEngine.Services.GetRequiredService<SubWay>();
        var keys = TestEngine.Services.GetRequiredService<KeyFileManager>();
        var bob = (SimExchangeBob)await subWay.GetBob(ExchangeName.SimExchange, ExchangeSite.Live);
        Assert.True(await TestEngine.WaitUntil(() => bob.GetSWInstruments().Any(i => i.SymbolExchange == "BTCUSDT"), 60));
        string path = Path.Combine(Path.GetTempPath(), $"keys_{Guid.NewGuid():N}.swk");
        await keys.New(path);
        await keys.AddKey(new ApiKeyFullDTO { ExchangeName = ExchangeName.SimExchange, Site = ExchangeSite.Live, AccountName = "Cli", Id = "cli-id", Secret = "cli-secret" });
        var keyDTO = keys.GetKeys().Single().GetApiKeyDTO();
        try
        {
            // As RiskManagerTests loads the account; the command finds it in the SubWay.
            var (_, swExchange, _) = await (Task<(bool, SWExchangeBase, SWApiKeyValidationResultInfo)>)VenueTestHelpers.Invoke(subWay, "GetSWExchangeInternal", keyDTO);
            await (Task)VenueTestHelpers.Invoke(swExchange, "UpdateLoadingStatus", SWExchangeLoadingStatus.Done);
            swExchange.TryGetAccountInstrument(bob.GetSWInstruments().First(i => i.SymbolExchange == "BTCUSDT" && i.SWInstrumentTradeable).SymbolSW, out var instrument);
            UserSettings.Instance.CliRequireConfirmation = false;
            await UiThread.Run(async () =>
            {
                using var cli = new swCLIWindow { SelectedAccount = new CliAccount(keyDTO), SelectedInstrument = instrument.As<CliInstrument>() };
                // A sell far above the market rests; a buy there would fill at once.
                await new SellCommand(cli).RunCommand(["sell", "0.002", "100000000"]);
            });

            var order = swExchange.GetOrders().Single(o => o.Price == 100_000_000m);
            await swExchange.CancelOrder(new SWCancelOrder { ApiKeyUniqueId = keyDTO.UniqueId, OrderId = order.Id });
            Assert.Equal((BuySell.Sell, -0.002m), (order.BuySell, order.QuantityExchange));
        }
        finally
        {
            UserSettings.Instance.CliRequireConfirmation = true;
            await subWay.UnloadKey(keyDTO);
            keys.CloseFile();
            File.Delete(path);
        }
    }
}
