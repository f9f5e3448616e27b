using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.Binance;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Xunit;
using static Sandwich.Tests.Exchanges.VenueSocketHarness;

namespace Sandwich.Tests.Exchanges;

public class BinanceParsingTests
{
    [Fact]
    public async Task A_spot_depth_update_reaches_the_book_through_the_market_data_socket_and_bob()
    {
        var logger = Logger();
        var services = Services(logger);
        var key = Key(ExchangeName.Binance);
        var frames = new List<(string Message, string EventType)>();
        using var socket = new BinanceSpotMarketDataBosSocket(key, logger, (m, e) => { frames.Add((m, e)); return Task.CompletedTask; }, services, null);

        // Binance's documented diff-depth event: bid 0.0024 goes to 10, ask 0.0026 to 100, bid 0.0023 leaves.
        await Feed(socket, """{"e":"depthUpdate","E":1672515782136,"s":"BNBBTC","U":157,"u":160,"b":[["0.0024","10"],["0.0023","0"]],"a":[["0.0026","100"]]}""");

        var (message, eventType) = Assert.Single(frames);
        Assert.Equal(socket.OrderBookSubscriptionReturnName, eventType);
        var update = socket.DeserializeObject<Binance_Diff_Depth_OrderBook>(message)!;
        Assert.Equal("BNBBTC", update.Symbol);
        Assert.Equal(157, update.FirstUpdateId);
        Assert.Equal(160, update.FinalUpdateId);

        var book = new DoublyLinkedListDictionaryOrderBook(1, ExchangeName.Binance, ExchangeSite.Live, "BNBBTC", ExchangeInstrumentKind.Spot, "BNBBTC", CurrencyType.BaseCurrency, false, null, logger);
        await book.BootstrapOrderBookFromFullSnapShot([new OrderBookEntry { Price = 0.0023m, Size = 5 }], [new OrderBookEntry { Price = 0.0027m, Size = 1 }], DateTime.UtcNow);
        var swInstrument = new SWInstrument { SymbolSW = "BNBBTC", SymbolExchange = "BNBBTC", BaseCurrency = "BNB", QuoteCurrency = "BTC", InstrumentKind = InstrumentKind.Spot, ExchangeInstrumentKind = ExchangeInstrumentKind.Spot };
        using var bob = new BinanceBob(1, new BinanceMarketDataProvider(new BinanceSpotHttpRequestor(key, null, null, services, false), services, null, null), services);

        await bob.ProcessFullSpotOrderBookDelta(update, book, swInstrument);

        var snapshot = await book.GetOrderBookSnapshot();
        Assert.Equal([(0.0024m, 10m)], snapshot.Bids.Select(x => (x.Price, x.Size)).ToList());
        Assert.Equal([(0.0026m, 100m), (0.0027m, 1m)], snapshot.Offers.Select(x => (x.Price, x.Size)).ToList());
    }

    [Fact]
    public async Task A_spot_execution_report_becomes_a_part_filled_order_and_its_fill()
    {
        var logger = Logger();
        var services = Services(logger, "BTC");
        var key = Key(ExchangeName.Binance);
        var requestor = new BinanceSpotHttpRequestor(key, new BinanceSyncContext(ExchangeName.Binance, logger, null), null, services, false);
        using var bob = new BinanceBob(1, new BinanceMarketDataProvider(requestor, services, null, null), services);
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "ETHBTC", SymbolExchange = "ETHBTC", BaseCurrency = "ETH", QuoteCurrency = "BTC", InstrumentKind = InstrumentKind.Spot, ExchangeInstrumentKind = ExchangeInstrumentKind.Spot, DefaultQuantityCurrencyType = CurrencyType.BaseCurrency });
        var privateExchange = new BinancePrivateExchange(bob, requestor, services, null, null);
        // As the private exchange connects it: its user-data socket hands each event to the private exchange.
        using var socket = new BinanceSpotUserDataBosSocket(key, logger, m => VenueTestHelpers.Call(privateExchange, "HandleSpotAccountMessage", m), "test", "test", services, null);
        VenueTestHelpers.SetField(privateExchange, "_binanceSpotUserStreamBosSocket", socket);
        var swExchange = new BinanceSWExchange(privateExchange, services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);
        await VenueTestHelpers.Call(swExchange, "SubscribeToSpotUserDataUpdates", SWSubscribeType.Subscribe);

        // The WebSocket API wraps user-data events as {"subscriptionId":..,"event":{..}}; this is the documented executionReport.
        await Feed(socket, """
            {"subscriptionId":0,"event":{"e":"executionReport","E":1499405658658,"s":"ETHBTC","c":"mUvoqJxFIILMdfAW5iGSOW","S":"BUY","o":"LIMIT","f":"GTC",
            "q":"1.00000000","p":"0.10264410","P":"0.00000000","F":"0.00000000","g":-1,"C":"","x":"TRADE","X":"PARTIALLY_FILLED","r":"NONE","i":4293153,
            "l":"0.40000000","z":"0.40000000","L":"0.10264410","n":"0.00004000","N":"BNB","T":1499405658657,"t":1234,"v":3,"I":8641984,"w":true,"m":false,
            "M":false,"O":1499405658657,"Z":"0.04105764","Y":"0.04105764","Q":"0.00000000","W":1499405658657,"V":"NONE"}}
            """);

        var order = Assert.Single(swExchange.GetOrders());
        Assert.Equal(("4293153", "ETHBTC", OrderState.PartFilled, OrderType.Limit), (order.Id, order.SymbolSW, order.OrderState, order.OrderType));
        Assert.Equal((1m, 0.4m, 0.10264410m), (order.QuantityExchange, order.FilledQuantity, order.Price));
        var fill = Assert.Single(swExchange.GetFills());
        Assert.Equal(("4293153", 0.4m, 0.10264410m), (fill.OrderId, fill.FilledQuantity, fill.Price));
    }

    [Fact]
    public async Task A_cross_margin_execution_report_for_a_new_order_is_a_spot_order()
    {
        var logger = Logger();
        var services = Services(logger, "BTC");
        var requestor = new BinanceSpotHttpRequestor(Key(ExchangeName.Binance), new BinanceSyncContext(ExchangeName.Binance, logger, null), null, services, false);
        using var bob = new BinanceBob(1, new BinanceMarketDataProvider(requestor, services, null, null), services);
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "ETHBTC", SymbolExchange = "ETHBTC", BaseCurrency = "ETH", QuoteCurrency = "BTC", InstrumentKind = InstrumentKind.Spot, ExchangeInstrumentKind = ExchangeInstrumentKind.Spot, DefaultQuantityCurrencyType = CurrencyType.BaseCurrency });
        var swExchange = new BinanceSWExchange(new BinancePrivateExchange(bob, requestor, services, null, null), services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);

        // The documented executionReport, as the cross-margin user-data stream sends it.
        await VenueTestHelpers.Call(swExchange, "OnCrossMarginOrderUpdate", MITEVEX.Core.Utilities.SWSerializer.Deserialize<List<Binance_Spot_Order_Update>>("""
            [{"e":"executionReport","E":1499405658658,"s":"ETHBTC","c":"mUvoqJxFIILMdfAW5iGSOW","S":"BUY","o":"LIMIT","f":"GTC",
            "q":"1.00000000","p":"0.10264410","P":"0.00000000","F":"0.00000000","g":-1,"C":"","x":"NEW","X":"NEW","r":"NONE","i":4293153,
            "l":"0.00000000","z":"0.00000000","L":"0.00000000","n":"0","N":null,"T":1499405658657,"t":-1,"v":3,"I":8641984,"w":true,"m":false,
            "M":false,"O":1499405658657,"Z":"0.00000000","Y":"0.00000000","Q":"0.00000000","W":1499405658657,"V":"NONE"}]
            """)!);

        var order = Assert.Single(swExchange.GetOrders());
        Assert.Equal((InstrumentKind.Spot, ExchangeInstrumentKind.CrossMargin), (order.InstrumentKind, order.ExchangeInstrumentKind));
    }

    [Fact]
    public void Hedge_mode_usdt_margined_orders_name_the_side_they_open_or_close()
    {
        var logger = Logger();
        var services = Services(logger);
        var requestor = new BinanceSpotHttpRequestor(Key(ExchangeName.Binance), new BinanceSyncContext(ExchangeName.Binance, logger, null), null, services, false);
        using var bob = new BinanceBob(1, new BinanceMarketDataProvider(requestor, services, null, null), services);
        var swExchange = new BinanceSWExchange(new BinancePrivateExchange(bob, requestor, services, null, null), services, null, new ClassificationHelper(), null);
        string PositionSide(OrderSide side, decimal quantity) => ((Binance_Futures_PlaceOrder)VenueTestHelpers.Invoke(swExchange, "CreateOrder_USDTMarginedFutures", new SWPlaceMarketOrder { OrderSide = side, Quantity = quantity }, new SWInstrument { SymbolExchange = "BTCUSDT" })).PositionSide;

        Assert.Equal(("LONG", "SHORT", "LONG", "SHORT"), (PositionSide(OrderSide.OpenLong, 1), PositionSide(OrderSide.OpenShort, -1), PositionSide(OrderSide.CloseLong, -1), PositionSide(OrderSide.CloseShort, 1)));
    }

    [Fact]
    public void A_usdt_margined_position_shows_its_unrealised_profit_over_its_initial_margin_as_exchange_roi()
    {
        var position = new MITEVEX.Engine.Models.Private.SWPosition { ExchangeName = ExchangeName.Binance, UnrealisedPnLSettlementCurrency = 5m, MarginInitialSettlementCurrency = 50m, Tag = new Binance_USDT_Margined_PositionRisk() };

        Assert.Equal(0.1m, position.ROIExchange);
    }

    [Fact]
    public void A_usdt_margined_price_ticker_keeps_its_time_and_counts_an_unsuffixed_symbol_as_perpetual()
    {
        // Binance's documented /fapi/v1/ticker/price reply, and a quarterly contract beside it.
        var tickers = MITEVEX.Core.Utilities.SWSerializer.Deserialize<List<Binance_USDT_PriceTicker>>("""[{"symbol":"BTCUSDT","price":"6000.01","time":1589437530011},{"symbol":"BTCUSDT_200925","price":"6100.5","time":1589437530011}]""")!;

        Assert.Equal(new DateTime(2020, 5, 14, 6, 25, 30, 11), tickers[0].Time);
        Assert.Equal(InstrumentKind.Perp, tickers[0].InstrumentKind);
        Assert.Equal(InstrumentKind.Future, tickers[1].InstrumentKind);
    }

    [Fact]
    public async Task A_spot_fill_carries_the_trade_time_not_the_order_creation_time()
    {
        var logger = Logger();
        var services = Services(logger, "BTC");
        var key = Key(ExchangeName.Binance);
        var requestor = new BinanceSpotHttpRequestor(key, new BinanceSyncContext(ExchangeName.Binance, logger, null), null, services, false);
        using var bob = new BinanceBob(1, new BinanceMarketDataProvider(requestor, services, null, null), services);
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "ETHBTC", SymbolExchange = "ETHBTC", BaseCurrency = "ETH", QuoteCurrency = "BTC", InstrumentKind = InstrumentKind.Spot, ExchangeInstrumentKind = ExchangeInstrumentKind.Spot, DefaultQuantityCurrencyType = CurrencyType.BaseCurrency });
        var privateExchange = new BinancePrivateExchange(bob, requestor, services, null, null);
        using var socket = new BinanceSpotUserDataBosSocket(key, logger, m => VenueTestHelpers.Call(privateExchange, "HandleSpotAccountMessage", m), "test", "test", services, null);
        VenueTestHelpers.SetField(privateExchange, "_binanceSpotUserStreamBosSocket", socket);
        var swExchange = new BinanceSWExchange(privateExchange, services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);
        await VenueTestHelpers.Call(swExchange, "SubscribeToSpotUserDataUpdates", SWSubscribeType.Subscribe);

        // A resting order placed at O fills an hour later, at T.
        await Feed(socket, """
            {"subscriptionId":0,"event":{"e":"executionReport","E":1499409258658,"s":"ETHBTC","c":"mUvoqJxFIILMdfAW5iGSOW","S":"BUY","o":"LIMIT","f":"GTC",
            "q":"1.00000000","p":"0.10264410","P":"0.00000000","F":"0.00000000","g":-1,"C":"","x":"TRADE","X":"PARTIALLY_FILLED","r":"NONE","i":4293153,
            "l":"0.40000000","z":"0.40000000","L":"0.10264410","n":"0.00004000","N":"BNB","T":1499409258657,"t":1234,"v":3,"I":8641984,"w":true,"m":false,
            "M":false,"O":1499405658657,"Z":"0.04105764","Y":"0.04105764","Q":"0.00000000","W":1499405658657,"V":"NONE"}}
            """);

        var fill = Assert.Single(swExchange.GetFills());
        Assert.Equal(new DateTime(2017, 7, 7, 6, 34, 18, 657), fill.ExecutionTimeUTC);
    }

    [Fact]
    public async Task A_take_profit_update_on_a_futures_user_socket_keeps_its_limit_price_and_sets_its_trigger()
    {
        var logger = Logger();
        var services = Services(logger);
        var requestor = new BinanceSpotHttpRequestor(Key(ExchangeName.Binance), new BinanceSyncContext(ExchangeName.Binance, logger, null), null, services, false);
        using var bob = new BinanceBob(1, new BinanceMarketDataProvider(requestor, services, null, null), services);
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "BTCUSDT-Perp", SymbolExchange = "BTCUSDT", BaseCurrency = "BTC", QuoteCurrency = "USDT", SettlementCurrency = "USDT", InstrumentKind = InstrumentKind.Perp, ExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture, DefaultQuantityCurrencyType = CurrencyType.BaseCurrency });
        BinanceSWExchange Exchange()
        {
            var swExchange = new BinanceSWExchange(new BinancePrivateExchange(bob, requestor, services, null, null), services, null, new ClassificationHelper(), null);
            VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);
            return swExchange;
        }

        // An ORDER_TRADE_UPDATE for a TAKE_PROFIT sell: limit 31,000, triggered at 30,000 ("fs" is read on the portfolio-margin socket only).
        var json = """
            [{"e":"ORDER_TRADE_UPDATE","fs":"UM","E":1568879465651,"T":1568879465650,"i":"SfsR","o":{"s":"BTCUSDT","c":"TEST","S":"SELL","o":"TAKE_PROFIT","f":"GTC",
            "q":"0.001","p":"31000","ap":"0","sp":"30000","x":"NEW","X":"NEW","i":8886774,"l":"0","z":"0","L":"0","T":1568879465650,"t":0,"b":"0","a":"0",
            "m":false,"R":false,"wt":"CONTRACT_PRICE","ot":"TAKE_PROFIT","ps":"BOTH","cp":false,"rp":"0"}}]
            """;
        var portfolioMargin = Exchange();
        await VenueTestHelpers.Call(portfolioMargin, "OnPortfolioMarginedUserDataUpdates", MITEVEX.Core.Utilities.SWSerializer.Deserialize<List<Binance_PM_UserData_Update>>(json)!);
        var usdtMargined = Exchange();
        await VenueTestHelpers.Call(usdtMargined, "OnUSDTMarginedUserDataUpdates", MITEVEX.Core.Utilities.SWSerializer.Deserialize<List<Binance_USDT_Margined_User_Data_Update>>(json)!);

        foreach (var order in new[] { Assert.Single(portfolioMargin.GetOrders()), Assert.Single(usdtMargined.GetOrders()) })
            Assert.Equal((OrderType.TakeProfitLimit, (decimal?)31000m, (decimal?)30000m), (order.OrderType, order.Price, order.TriggerPrice));
    }
}
