using System.Net.Http;
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.Bitget;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;
using Sandwich.Tests.Utilities;
using Xunit;
using static Sandwich.Tests.Exchanges.VenueSocketHarness;

namespace Sandwich.Tests.Exchanges;

public class BitgetParsingTests
{
    [Fact]
    public async Task A_books_snapshot_and_update_reach_the_book_through_the_public_socket_and_bob()
    {
        var logger = Logger();
        var services = Services(logger);
        var key = Key(ExchangeName.Bitget);
        var frames = new List<(string Channel, string Message, string InstrumentType)>();
        using var socket = new SpotPublicBitgetBosSocket((c, m, t) => { frames.Add((c, m, t)); return Task.CompletedTask; }, key, logger, "test", "test", services, null);

        // Bitget v2 "books" channel: a snapshot, then an update whose [pseq, seq] covers it (bid 27000.5 goes to 3, ask 27001 leaves).
        await Feed(socket, """{"action":"snapshot","arg":{"instType":"SPOT","channel":"books","instId":"BTCUSDT"},"data":[{"asks":[["27001.0","1.5"],["27002.0","2"]],"bids":[["27000.5","8.76"],["27000.0","0.002"]],"checksum":0,"seq":123,"ts":"1695716059516"}],"ts":1695716059516}""");
        await Feed(socket, """{"action":"update","arg":{"instType":"SPOT","channel":"books","instId":"BTCUSDT"},"data":[{"asks":[["27001.0","0"]],"bids":[["27000.5","3"]],"checksum":0,"pseq":123,"seq":124,"ts":"1695716059616"}],"ts":1695716059616}""");

        Assert.Equal([("books", "SPOT"), ("books", "SPOT")], frames.Select(x => (x.Channel, x.InstrumentType)).ToList());

        var book = new DoublyLinkedListDictionaryOrderBook(1, ExchangeName.Bitget, ExchangeSite.Live, "BTCUSDT", ExchangeInstrumentKind.Spot, "BTCUSDT", CurrencyType.BaseCurrency, false, null, logger);
        var swInstrument = new SWInstrument { SymbolSW = "BTCUSDT", SymbolExchange = "BTCUSDT", BaseCurrency = "BTC", QuoteCurrency = "USDT", InstrumentKind = InstrumentKind.Spot, ExchangeInstrumentKind = ExchangeInstrumentKind.Spot };
        using var bob = new BitgetBob(1, new BitgetMarketDataProvider(new BitgetHttpRequestor(key, new BitgetSyncContext(ExchangeName.Bitget, logger, null), null, false, services), services, null, null), services);

        foreach (var (_, message, _) in frames)
        {
            // As BitgetMarketDataProvider does: every data item, with action and instId from the envelope.
            var response = socket.DeserializeObject<Bitget_WebSocket_Response_With_Data<List<Bitget_OrderBook_Message>?>>(message)!;
            foreach (var update in response.Data!)
            {
                update.Action = response.Action;
                update.Symbol = response.Argument!.InstrumentId;
                await bob.HandleGeneralOrderBookMessage(update, swInstrument, new SWConcDictionary<string, OrderBookBase> { ["BTCUSDT"] = book });
            }
        }

        var snapshot = await book.GetOrderBookSnapshot();
        Assert.Equal([(27000.5m, 3m), (27000.0m, 0.002m)], snapshot.Bids.Select(x => (x.Price, x.Size)).ToList());
        Assert.Equal([(27002.0m, 2m)], snapshot.Offers.Select(x => (x.Price, x.Size)).ToList());
    }

    [Fact]
    public async Task A_spot_orders_push_becomes_a_part_filled_buy_order()
    {
        var logger = Logger();
        var services = Services(logger);
        var key = Key(ExchangeName.Bitget);
        var requestor = new BitgetHttpRequestor(key, new BitgetSyncContext(ExchangeName.Bitget, logger, null), null, false, services);
        using var bob = new BitgetBob(1, new BitgetMarketDataProvider(requestor, services, null, null), services);
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "BTCUSDT", SymbolExchange = "BTCUSDT", BaseCurrency = "BTC", QuoteCurrency = "USDT", InstrumentKind = InstrumentKind.Spot, ExchangeInstrumentKind = ExchangeInstrumentKind.Spot, DefaultQuantityCurrencyType = CurrencyType.BaseCurrency });
        var privateExchange = new BitgetPrivateExchange(bob, requestor, services, null, null);
        // As Init connects it: the spot private socket hands each push to the private exchange.
        using var socket = new PrivateSpotBitgetBosSocket(privateExchange.HandleSpotSocketMessage, key, logger, "test", "test", (BitgetMarketDataProvider)bob.MarketDataProvider, services, null);
        VenueTestHelpers.SetField(privateExchange, "_bitgetSpotPrivateBosSocket", socket);
        var swExchange = new BitgetSWExchange(privateExchange, services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);
        // As the SWExchange's subscription to the orders channel leaves it.
        VenueTestHelpers.Field<SWConcDictionary<Func<List<Bitget_Order_Base>, Task>, bool>>(privateExchange, "_ordersSpotChannelSubscribers")[VenueTestHelpers.Handler<Func<List<Bitget_Order_Base>, Task>>(swExchange, "OnSpotOrders")] = false;

        // Bitget v2 spot "orders" channel sample (trimmed).
        await Feed(socket, """
            {"action":"snapshot","arg":{"instType":"SPOT","channel":"orders","instId":"default"},"data":[{"instId":"BTCUSDT","orderId":"1116515595178356737",
            "clientOid":"7a8d6c2b-5b3c-4f47-9f18-0d2f1b9e5c1a","size":"0.0002","newSize":"0.0002","notional":"0","orderType":"limit","force":"gtc","side":"buy",
            "fillPrice":"26000","tradeId":"1116515595178356738","baseVolume":"0.0001","fillTime":"1695797773286","fillFee":"-0.0000001","fillFeeCoin":"BTC",
            "tradeScope":"T","accBaseVolume":"0.0001","priceAvg":"26000","status":"partially_filled","cTime":"1695797773257","uTime":"1695797773326",
            "stpMode":"cancel_taker","feeDetail":[{"feeCoin":"BTC","fee":"-0.0000001"}],"enterPointSource":"WEB","price":"26000"}],"ts":1695797773370}
            """);

        var order = Assert.Single(swExchange.GetOrders());
        Assert.Equal(("1116515595178356737", "BTCUSDT", OrderState.PartFilled, OrderType.Limit), (order.Id, order.SymbolSW, order.OrderState, order.OrderType));
        Assert.Equal((0.0002m, 0.0001m, 26000m), (order.QuantityExchange, order.FilledQuantity, order.Price));
    }

    [Fact]
    public async Task A_hedge_mode_close_short_is_sent_as_a_closing_sell()
    {
        var logger = Logger();
        var services = Services(logger);
        var key = Key(ExchangeName.Bitget);
        var requestor = new BitgetHttpRequestor(key, new BitgetSyncContext(ExchangeName.Bitget, logger, null), null, false, services);
        using var bob = new BitgetBob(1, new BitgetMarketDataProvider(requestor, services, null, null), services);
        var swExchange = new BitgetSWExchange(new BitgetPrivateExchange(bob, requestor, services, null, null), services, null, new ClassificationHelper(), null);
        var ai = new MITEVEX.Engine.Models.Private.AccountInstrument("k1") { SymbolExchange = "BTCUSDT", ExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture, MarginMode = MarginMode.Cross, PositionMode = PositionMode.Hedge };

        // Buying back a short: Bitget's hedge mode closes a short with side "sell" and tradeSide "close".
        var order = new SWPlaceLimitOrder { SymbolSW = "BTCUSDT.P", Quantity = 0.01m, Price = 26000m, OrderSide = OrderSide.CloseShort };
        var sent = await (Task<Bitget_Place_Order>)VenueTestHelpers.Invoke(swExchange, "CreateOrder", order, ai, null);

        Assert.Equal(("sell", "close"), (sent.Side, sent.TradeSide));
    }

    [Fact]
    public async Task A_hedge_mode_order_without_a_side_is_not_built()
    {
        var logger = Logger();
        var services = Services(logger);
        var key = Key(ExchangeName.Bitget);
        var requestor = new BitgetHttpRequestor(key, new BitgetSyncContext(ExchangeName.Bitget, logger, null), null, false, services);
        using var bob = new BitgetBob(1, new BitgetMarketDataProvider(requestor, services, null, null), services);
        var swExchange = new BitgetSWExchange(new BitgetPrivateExchange(bob, requestor, services, null, null), services, null, new ClassificationHelper(), null);
        var ai = new AccountInstrument("k1") { SymbolExchange = "BTCUSDT", ExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture, MarginMode = MarginMode.Cross, PositionMode = PositionMode.Hedge };
        var order = new SWPlaceLimitOrder { SymbolSW = "BTCUSDT.P", Quantity = 0.01m, Price = 26000m, ProvideTradingFeedback = false };

        // Hedge mode needs a side to tell opening from closing; the order fails, and a batch leaves it out (a null request).
        var sent = await (Task<Bitget_Place_Order>)VenueTestHelpers.Invoke(swExchange, "CreateOrder", order, ai, new SWPlaceOrderFeedback(order, ExchangeName.Bitget, ExchangeSite.Live));

        Assert.Null(sent);
    }

    [Fact]
    public async Task A_usdc_futures_ticker_is_labelled_a_usdc_future()
    {
        var logger = Logger();
        var services = Services(logger);
        // Bitget v2 mix market ticker (trimmed).
        var requestor = Requestor(logger, services, new VenueTestHelpers.Answers(_ => """{"code":"00000","msg":"success","requestTime":1695806875837,"data":[{"symbol":"BTCPERP","lastPr":"26000"}]}"""));
        var provider = new BitgetMarketDataProvider(requestor, services, null, null);

        var ticker = await provider.GetDerivativeTicker("BTCPERP", "USDC-FUTURES");

        Assert.Equal(ExchangeInstrumentKind.USDCFuture, ticker!.InstrumentType);
    }

    [Fact]
    public async Task A_batch_order_that_cannot_be_built_keeps_its_failure_reason()
    {
        var logger = Logger();
        var services = Services(logger);
        var answers = new VenueTestHelpers.Answers(_ => """{"code":"00000","msg":"success","requestTime":1695806875837,"data":{"successList":[],"failureList":[]}}""");
        var requestor = Requestor(logger, services, answers);
        using var bob = new BitgetBob(1, new BitgetMarketDataProvider(requestor, services, null, null), services);
        var swExchange = SWExchange(bob, requestor, services);
        // The client order id is built with the algo manager, which these tests' services leave out.
        VenueTestHelpers.SetField(services, "<ExecutionAlgoManager>k__BackingField", Automations.TestEngine.Services.GetRequiredService<ExecutionAlgoManager>());
        VenueTestHelpers.Field<SWConcDictionary<string, AccountInstrument>>(swExchange, "<_accountInstruments>k__BackingField")["BTCUSDT.P"] =
            new AccountInstrument("k1") { SymbolSW = "BTCUSDT.P", SymbolExchange = "BTCUSDT", ExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture, MarginMode = MarginMode.Cross, PositionMode = PositionMode.Hedge };
        // Hedge mode with no side: CreateOrder fails the order and returns no request.
        var order = new SWPlaceLimitOrder { SymbolSW = "BTCUSDT.P", Quantity = 0.01m, Price = 26000m, ProvideTradingFeedback = false };

        var feedbacks = await (Task<List<SWPlaceOrderFeedback>>)VenueTestHelpers.Invoke(swExchange, "PlaceBatchOrder_Internal", new List<SWPlaceOrder> { order });

        var feedback = Assert.Single(feedbacks);
        Assert.Equal(TradeState.Failed, feedback.TradeState);
        Assert.StartsWith("Unknown orderside", feedback.ErrorMessage);
        Assert.Empty(answers.Bodies);
    }

    [Fact]
    public async Task A_spot_symbol_without_a_minimum_trade_amount_has_one_quantity_step_as_its_minimum()
    {
        var logger = Logger();
        var services = Services(logger);
        var provider = new BitgetMarketDataProvider(new BitgetHttpRequestor(Key(ExchangeName.Bitget), new BitgetSyncContext(ExchangeName.Bitget, logger, null), null, false, services), services, null, null);
        using var bob = new BitgetBob(1, provider, services);
        VenueTestHelpers.SetField(bob, "_swInstrumentsUpdatedBuffer", services.BufferManager.CreateAllItemsBuffer<SWInstrumentsNotification>(_ => Task.CompletedTask, "instruments"));
        // Bitget v2 spot symbols entry (trimmed) whose minimum trade amount is zero.
        provider.SpotInstruments["BTCUSDT"] = SWSerializer.Deserialize<Bitget_Spot_Symbol>("""
            {"symbol":"BTCUSDT","baseCoin":"BTC","quoteCoin":"USDT","minTradeAmount":"0","maxTradeAmount":"10000000000","takerFeeRate":"0.002","makerFeeRate":"0.002",
            "pricePrecision":"2","quantityPrecision":"4","quotePrecision":"6","status":"online","minTradeUSDT":"5","buyLimitPriceRatio":"0.05","sellLimitPriceRatio":"0.05","areaSymbol":"no","offTime":""}
            """);

        await VenueTestHelpers.Call(bob, "UpdateSWInstruments");

        var instrument = Assert.Single(bob.GetSWInstruments());
        Assert.Equal((0.0001m, 0.0001m), (instrument.QuantityStepSize, instrument.MinQuantity));
    }

    [Fact]
    public async Task A_live_trigger_order_queried_by_id_comes_back_live()
    {
        var logger = Logger();
        var services = Services(logger);
        // Bitget v2 orders-plan-pending (trimmed): the pending trigger orders come in a list, as for the list getters.
        var answers = new VenueTestHelpers.Answers(_ => """
            {"code":"00000","msg":"success","requestTime":1695806875837,"data":{"entrustedList":[{"planType":"normal_plan","symbol":"BTCUSDT","size":"0.01","orderId":"1118016418394013698",
            "clientOid":"1118016418394013699","price":"25000","executePrice":"25000","triggerPrice":"25500","planStatus":"live","side":"buy","posSide":"net","marginCoin":"USDT",
            "marginMode":"crossed","enterPointSource":"API","tradeSide":"open","posMode":"one_way_mode","orderType":"limit","orderSource":"plan","cTime":"1695806875837","uTime":"1695806875837"}],"endId":"1118016418394013698"}}
            """);
        var requestor = Requestor(logger, services, answers);
        using var bob = new BitgetBob(1, new BitgetMarketDataProvider(requestor, services, null, null), services);
        var privateExchange = new BitgetPrivateExchange(bob, requestor, services, null, null);

        var order = await privateExchange.QueryUSDTFuturesLimitTriggerOrder("BTCUSDT", "1118016418394013698");

        Assert.Equal(("1118016418394013698", "normal_plan", "live", null, true), (order.OrderId, order.PlanType, order.PlanStatus, order.Status, order.IsTrigger));
    }

    [Fact]
    public async Task The_order_history_of_each_futures_kind_starts_from_its_newest_order()
    {
        var logger = Logger();
        var services = Services(logger);
        var queries = new List<string>();
        // Spot history has a full page of 100 orders and then an empty page; every futures kind has none.
        var spotPage = string.Join(",", Enumerable.Range(1, 100).Select(i => $$"""{"orderId":"{{1000 - i}}","symbol":"BTCUSDT","feeDetail":""}"""));
        var answers = new VenueTestHelpers.Answers(r =>
        {
            queries.Add(r.RequestUri.PathAndQuery);
            if (r.RequestUri.AbsolutePath == "/api/v2/mix/order/orders-history")
                return """{"code":"00000","msg":"success","requestTime":1695806875837,"data":{"entrustedList":[],"endId":""}}""";
            return r.RequestUri.Query.Contains("idLessThan") ? """{"code":"00000","msg":"success","requestTime":1695806875837,"data":[]}"""
                : "{\"code\":\"00000\",\"msg\":\"success\",\"requestTime\":1695806875837,\"data\":[" + spotPage + "]}";
        });
        var requestor = Requestor(logger, services, answers);
        using var bob = new BitgetBob(1, new BitgetMarketDataProvider(requestor, services, null, null), services);
        var privateExchange = new BitgetPrivateExchange(bob, requestor, services, null, null);

        var trades = await privateExchange.GetHistoricalTrades(new HistoricalTradesParams { StartDate = new DateTime(2023, 9, 1, 0, 0, 0, DateTimeKind.Utc), EndDate = new DateTime(2023, 10, 1, 0, 0, 0, DateTimeKind.Utc), Feedback = (_, _) => { }, CancellationTokenSource = new CancellationTokenSource() });

        Assert.Equal(100, trades["Spot"].Count);
        Assert.Equal(3, queries.Count(q => q.StartsWith("/api/v2/mix/order/orders-history")));
        Assert.DoesNotContain(queries, q => q.StartsWith("/api/v2/mix/order/orders-history") && q.Contains("idLessThan"));
    }

    [Fact]
    public void The_route_from_funding_to_usdt_futures_offers_the_usdt_held_in_funding()
    {
        var logger = Logger();
        var services = Services(logger);
        var requestor = Requestor(logger, services, new VenueTestHelpers.Answers(_ => "{}"));
        using var bob = new BitgetBob(1, new BitgetMarketDataProvider(requestor, services, null, null), services);
        var swExchange = SWExchange(bob, requestor, services);

        // USDT and BTC are held in the funding wallet, and nothing is held in the futures wallets.
        var routes = (List<SupportedAccountTransfer>)VenueTestHelpers.Invoke(swExchange, "CreateSupportedAccountTransfers", "Main Account", "Sub", new List<string> { "USDT", "BTC" }, new List<string>(), new List<string>(), new List<string>(), new List<string>());

        Assert.Equal(["USDT"], routes.Single(r => r.FromExchangeInstrumentKind == ExchangeInstrumentKind.Funding && r.ToExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture).TransferableCoins);
    }

    [Fact]
    public async Task A_batch_cancel_of_futures_trigger_orders_carries_each_order_product_type()
    {
        var logger = Logger();
        var services = Services(logger);
        var answers = new VenueTestHelpers.Answers(_ => """{"code":"00000","msg":"success","requestTime":1695806875837,"data":{"successList":[],"failureList":[]}}""");
        var requestor = Requestor(logger, services, answers);
        using var bob = new BitgetBob(1, new BitgetMarketDataProvider(requestor, services, null, null), services);
        var swExchange = SWExchange(bob, requestor, services);
        // Two resting trigger orders, one on USDT futures and one on coin futures.
        var orders = VenueTestHelpers.Field<SWConcDictionary<string, SWOrder>>(swExchange, "_orders");
        orders["111"] = new SWOrder("USDT") { Id = "111", SymbolSW = "BTCUSDT.P", SymbolExchange = "BTCUSDT", ExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture, OrderType = OrderType.Trigger, OrderState = OrderState.Open };
        orders["222"] = new SWOrder("USDT") { Id = "222", SymbolSW = "BTCUSDPERP", SymbolExchange = "BTCUSD", ExchangeInstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture, OrderType = OrderType.Trigger, OrderState = OrderState.Open };

        await swExchange.CancelOrders([new SWCancelOrder { OrderId = "111", ProvideTradingFeedback = false }, new SWCancelOrder { OrderId = "222", ProvideTradingFeedback = false }]);

        Assert.Equal(2, answers.Bodies.Count);
        Assert.Contains(answers.Bodies, b => b.Contains("\"productType\":\"USDT-FUTURES\"") && b.Contains("111") && !b.Contains("222"));
        Assert.Contains(answers.Bodies, b => b.Contains("\"productType\":\"COIN-FUTURES\"") && b.Contains("222") && !b.Contains("111"));
    }

    [Fact]
    public async Task A_batch_cancel_sends_a_spot_one_cancels_other_order_with_the_regular_spot_orders()
    {
        var logger = Logger();
        var services = Services(logger);
        var answers = new VenueTestHelpers.Answers(_ => """{"code":"00000","msg":"success","requestTime":1695806875837,"data":{"successList":[],"failureList":[]}}""");
        var requestor = Requestor(logger, services, answers);
        using var bob = new BitgetBob(1, new BitgetMarketDataProvider(requestor, services, null, null), services);
        var swExchange = SWExchange(bob, requestor, services);
        // A resting spot limit order and a spot one-cancels-other order, which a single cancel sends as a regular order.
        var orders = VenueTestHelpers.Field<SWConcDictionary<string, SWOrder>>(swExchange, "_orders");
        orders["111"] = new SWOrder("USDT") { Id = "111", SymbolSW = "BTCUSDT", SymbolExchange = "BTCUSDT", ExchangeInstrumentKind = ExchangeInstrumentKind.Spot, OrderType = OrderType.Limit, OrderState = OrderState.Open };
        orders["222"] = new SWOrder("USDT") { Id = "222", SymbolSW = "BTCUSDT", SymbolExchange = "BTCUSDT", ExchangeInstrumentKind = ExchangeInstrumentKind.Spot, OrderType = OrderType.OneCancelsOther, OrderState = OrderState.Open };

        await swExchange.CancelOrders([new SWCancelOrder { OrderId = "111", ProvideTradingFeedback = false }, new SWCancelOrder { OrderId = "222", ProvideTradingFeedback = false }]);

        var body = Assert.Single(answers.Bodies);
        Assert.Contains("111", body);
        Assert.Contains("222", body);
    }

    [Fact]
    public async Task A_futures_order_placed_in_a_batch_is_confirmed_through_the_futures_order_query()
    {
        var logger = Logger();
        var services = Services(logger);
        // A measured round trip, so that the confirmation asks the exchange after its short wait.
        VenueTestHelpers.SetField(services.OnlineMonitor, "<LatestAverageRoundTripTimes>k__BackingField", new SWConcDictionary<ExchangeName, decimal> { [ExchangeName.Bitget] = 10m });
        // Bitget v2 futures order detail (trimmed); any other query finds no order.
        var answers = new VenueTestHelpers.Answers(r => r.RequestUri.AbsolutePath == "/api/v2/mix/order/detail" ? """
            {"code":"00000","msg":"success","requestTime":1695806875837,"data":{"symbol":"BTCUSDT","size":"0.01","orderId":"1118016418394013698","clientOid":"c1","baseVolume":"0",
            "fee":"0","price":"26000","status":"live","side":"buy","force":"gtc","posSide":"net","marginCoin":"USDT","orderType":"limit","leverage":"20","marginMode":"crossed",
            "reduceOnly":"NO","enterPointSource":"API","tradeSide":"open","posMode":"one_way_mode","orderSource":"normal","cTime":"1695806875837","uTime":"1695806875837"}}
            """ : """{"code":"00000","msg":"success","requestTime":1695806875837,"data":[]}""");
        var requestor = Requestor(logger, services, answers);
        using var bob = new BitgetBob(1, new BitgetMarketDataProvider(requestor, services, null, null), services);
        var swExchange = SWExchange(bob, requestor, services);
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "BTCUSDT.P", SymbolExchange = "BTCUSDT", BaseCurrency = "BTC", QuoteCurrency = "USDT", SettlementCurrency = "USDT", InstrumentKind = InstrumentKind.Perp, ExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture, DefaultQuantityCurrencyType = CurrencyType.BaseCurrency });
        VenueTestHelpers.Field<SWConcDictionary<string, AccountInstrument>>(swExchange, "<_accountInstruments>k__BackingField")["BTCUSDT.P"] =
            new AccountInstrument("k1") { SymbolSW = "BTCUSDT.P", SymbolExchange = "BTCUSDT", ExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture, MarginMode = MarginMode.Cross, PositionMode = PositionMode.Oneway };
        var order = new SWPlaceLimitOrder { SymbolSW = "BTCUSDT.P", ClientOrderId = "c1", Quantity = 0.01m, Price = 26000m, OrderSide = OrderSide.Buy, ProvideTradingFeedback = false };
        var feedbacks = new Dictionary<string, SWPlaceOrderFeedback> { ["c1"] = new(order, ExchangeName.Bitget, ExchangeSite.Live) { TradeState = TradeState.Sending } };
        // The batch placement's answer: the order is accepted, and is not yet known locally.
        var placed = Task.FromResult(new Bitget_Batch_Order_Amendment_Feedback { Successes = [new() { OrderId = "1118016418394013698", ClientOid = "c1" }], Failures = [] });

        // The cashier, which these tests' services leave out, is told of the placement after it is confirmed.
        await Record.ExceptionAsync(() => (Task)VenueTestHelpers.Invoke(swExchange, "LoopThroughBatchOrderPlacementTasksAndProvideFeedback", feedbacks, new List<Task<Bitget_Batch_Order_Amendment_Feedback>> { placed }, ""));

        var confirmed = Assert.Single(swExchange.GetOrders());
        Assert.Equal(("1118016418394013698", ExchangeInstrumentKind.USDTMarginedFuture, OrderState.Open), (confirmed.Id, confirmed.ExchangeInstrumentKind, confirmed.OrderState));
    }

    private static BitgetHttpRequestor Requestor(TestLogger logger, MITEVEX.Engine.ServicePackages.ExchangeServicePackage services, VenueTestHelpers.Answers answers)
    {
        var key = new ApiKey { ExchangeName = ExchangeName.Bitget, Site = ExchangeSite.Live, Id = "key", Secret = "secret", ThirdEntry = "passphrase" };
        var requestor = new BitgetHttpRequestor(key, new BitgetSyncContext(ExchangeName.Bitget, logger, null), null, false, services);
        VenueTestHelpers.SetField(requestor, "_httpClient", new HttpClient(answers));
        return requestor;
    }

    private static BitgetSWExchange SWExchange(BitgetBob bob, BitgetHttpRequestor requestor, MITEVEX.Engine.ServicePackages.ExchangeServicePackage services)
    {
        var swExchange = new BitgetSWExchange(new BitgetPrivateExchange(bob, requestor, services, null, null), services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);
        return swExchange;
    }
}
