using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.Bybit;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Xunit;
using static Sandwich.Tests.Exchanges.VenueSocketHarness;

namespace Sandwich.Tests.Exchanges;

public class BybitParsingTests
{
    [Fact]
    public async Task A_spot_orderbook_delta_reaches_the_book_through_the_public_socket_and_bob()
    {
        var logger = Logger();
        var services = Services(logger);
        var key = Key(ExchangeName.Bybit);
        var frames = new List<BybitSocketResponse>();
        using var socket = new BybitSpotPublicSocket(m => { frames.Add(m); return Task.CompletedTask; }, key, logger, "test", "test", services, null);

        // Bybit v5 orderbook push: bid 16493.50 goes to 0.006, bid 16493.00 leaves, ask 16611.00 to 0.029.
        await Feed(socket, """{"topic":"orderbook.50.BTCUSDT","type":"delta","ts":1672304484978,"data":{"s":"BTCUSDT","b":[["16493.50","0.006"],["16493.00","0"]],"a":[["16611.00","0.029"]],"u":18521288,"seq":7961638724},"cts":1672304484976}""");

        var frame = Assert.Single(frames);
        Assert.Equal("orderbook.50.BTCUSDT", frame.Topic);
        // As BybitMarketDataProvider does: the payload from Data, type and time from the envelope.
        var update = socket.DeserializeObject<Bybit_OrderBook_Message>(frame.Data.ToString()!)!;
        update.Type = frame.Type;
        update.Timestamp = frame.Timestamp;
        Assert.Equal("BTCUSDT", update.Symbol);
        Assert.Equal(18521288, update.UpdateId);

        var book = new DoublyLinkedListDictionaryOrderBook(1, ExchangeName.Bybit, ExchangeSite.Live, "BTCUSDT", ExchangeInstrumentKind.Spot, "BTCUSDT", CurrencyType.BaseCurrency, false, null, logger);
        await book.BootstrapOrderBookFromFullSnapShot([new OrderBookEntry { Price = 16493.00m, Size = 1 }], [new OrderBookEntry { Price = 16611.00m, Size = 2 }, new OrderBookEntry { Price = 16612.00m, Size = 3 }], DateTime.UtcNow);
        var swInstrument = new SWInstrument { SymbolSW = "BTCUSDT", SymbolExchange = "BTCUSDT", BaseCurrency = "BTC", QuoteCurrency = "USDT", InstrumentKind = InstrumentKind.Spot, ExchangeInstrumentKind = ExchangeInstrumentKind.Spot };
        using var bob = new BybitBob(1, new BybitMarketDataProvider(new BybitHttpRequestor(key, null, null, false, services), services, null, null), services);

        await bob.HandleGeneralOrderBookMessage(update, swInstrument, new SWConcDictionary<string, OrderBookBase> { ["BTCUSDT"] = book });

        var snapshot = await book.GetOrderBookSnapshot();
        Assert.Equal([(16493.50m, 0.006m)], snapshot.Bids.Select(x => (x.Price, x.Size)).ToList());
        Assert.Equal([(16611.00m, 0.029m), (16612.00m, 3m)], snapshot.Offers.Select(x => (x.Price, x.Size)).ToList());
    }

    [Fact]
    public async Task A_linear_perpetual_from_the_instrument_refresh_belongs_to_its_bob()
    {
        var logger = Logger();
        var services = Services(logger);
        using var bob = new BybitBob(7, new BybitMarketDataProvider(new BybitHttpRequestor(Key(ExchangeName.Bybit), null, null, false, services), services, null, null), services);
        // An item of Bybit's documented instruments-info reply for the linear category.
        var symbolInfo = MITEVEX.Core.Utilities.SWSerializer.Deserialize<Bybit_Derivative_SymbolInfo>("""{"symbol":"BTCUSDT","contractType":"LinearPerpetual","status":"Trading","baseCoin":"BTC","quoteCoin":"USDT","settleCoin":"USDT","launchTime":"1585526400000","deliveryTime":"0","fundingInterval":480,"priceFilter":{"minPrice":"0.10","maxPrice":"199999.80","tickSize":"0.10"},"lotSizeFilter":{"maxOrderQty":"100.000","minOrderQty":"0.001","qtyStep":"0.001","maxMktOrderQty":"100.000","minNotionalValue":"5"}}""")!;
        var swInstrument = new SWInstrument();

        Assert.True(await (Task<bool>)VenueTestHelpers.Invoke(bob, "PopulateBybitDerivativeSWInstrument", swInstrument, symbolInfo));
        Assert.Equal(7, swInstrument.BobId);
    }

    [Fact]
    public async Task A_spot_order_push_becomes_a_part_filled_sell_order()
    {
        var logger = Logger();
        var services = Services(logger);
        var key = Key(ExchangeName.Bybit);
        var requestor = new BybitHttpRequestor(key, new BybitSyncContext(ExchangeName.Bybit, logger, null), null, false, services);
        using var bob = new BybitBob(1, new BybitMarketDataProvider(requestor, services, null, null), services);
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "BTCUSDT", SymbolExchange = "BTCUSDT", BaseCurrency = "BTC", QuoteCurrency = "USDT", InstrumentKind = InstrumentKind.Spot, ExchangeInstrumentKind = ExchangeInstrumentKind.Spot, DefaultQuantityCurrencyType = CurrencyType.BaseCurrency });
        var privateExchange = new BybitPrivateExchange(bob, requestor, services, null, null);
        // As Init connects it: the private socket hands each push to the private exchange.
        using var socket = new BybitPrivateSocket(m => VenueTestHelpers.Call(privateExchange, "SocketMessageHandler", m), key, logger, "test", "test", services, null);
        VenueTestHelpers.SetField(privateExchange, "_privateSocket", socket);
        var swExchange = new BybitSWExchange(privateExchange, services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);
        await privateExchange.SubscribeToOrders(SWSubscribeType.Subscribe, VenueTestHelpers.Handler<Func<List<Bybit_Order>, Task>>(swExchange, "OnOrders"));

        // Bybit v5 private "order" topic sample for a spot order.
        await Feed(socket, """
            {"id":"5923240c6880ab-c59f-420b-9adb-3639adc9dd90","topic":"order","creationTime":1672364262474,"data":[{"symbol":"BTCUSDT",
            "orderId":"1586474441585016064","side":"Sell","orderType":"Limit","cancelType":"UNKNOWN","price":"26000","qty":"0.01",
            "orderIv":"","timeInForce":"GTC","orderStatus":"PartiallyFilled","orderLinkId":"","lastPriceOnCreated":"","reduceOnly":false,"leavesQty":"0.006",
            "leavesValue":"156","cumExecQty":"0.004","cumExecValue":"104","avgPrice":"26000","blockTradeId":"","positionIdx":0,"cumExecFee":"0.0416",
            "createdTime":"1672364262444","updatedTime":"1672364262457","rejectReason":"EC_NoError","stopOrderType":"","tpslMode":"","triggerPrice":"",
            "takeProfit":"","stopLoss":"","tpTriggerBy":"","slTriggerBy":"","tpLimitPrice":"","slLimitPrice":"","triggerDirection":0,"triggerBy":"",
            "closeOnTrigger":false,"category":"spot","placeType":"","smpType":"None","smpGroup":0,"smpOrderId":""}]}
            """);

        var order = Assert.Single(swExchange.GetOrders());
        Assert.Equal(("1586474441585016064", "BTCUSDT", OrderState.PartFilled, OrderType.Limit), (order.Id, order.SymbolSW, order.OrderState, order.OrderType));
        Assert.Equal((-0.01m, -0.004m, 26000m, 0.0416m), (order.QuantityExchange, order.FilledQuantity, order.Price, order.ExchangeFee));
    }

    [Fact]
    public async Task A_contract_wallet_push_is_the_available_balance_of_a_linear_perpetual()
    {
        var logger = Logger();
        var services = Services(logger);
        var key = Key(ExchangeName.Bybit);
        var requestor = new BybitHttpRequestor(key, new BybitSyncContext(ExchangeName.Bybit, logger, null), null, false, services);
        using var bob = new BybitBob(1, new BybitMarketDataProvider(requestor, services, null, null), services);
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "BTCUSDT.P", SymbolExchange = "BTCUSDT", BaseCurrency = "BTC", QuoteCurrency = "USDT", SettlementCurrency = "USDT", InstrumentKind = InstrumentKind.Perp, ExchangeInstrumentKind = ExchangeInstrumentKind.LinearDerivative, DefaultQuantityCurrencyType = CurrencyType.BaseCurrency });
        var privateExchange = new BybitPrivateExchange(bob, requestor, services, null, null);
        using var socket = new BybitPrivateSocket(m => VenueTestHelpers.Call(privateExchange, "SocketMessageHandler", m), key, logger, "test", "test", services, null);
        VenueTestHelpers.SetField(privateExchange, "_privateSocket", socket);
        var swExchange = new BybitSWExchange(privateExchange, services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);
        // As Init joins them: the account's instruments follow Bob's, the balances the wallet topic.
        var instruments = new SWInstrumentsNotification();
        instruments.AddedOrUpdated.AddRange(bob.GetSWInstruments());
        await VenueTestHelpers.Call(swExchange, "Bob_SWInstrumentsUpdated", instruments);
        await privateExchange.SubscribeToBalances(SWSubscribeType.Subscribe, VenueTestHelpers.Handler<Func<List<Bybit_WalletBalance>, Task>>(swExchange, "OnBalances"));

        // Bybit v5 private "wallet" topic for a classic account's CONTRACT wallet.
        await Feed(socket, """
            {"id":"592324d2bce751-ad38-48eb-8f42-4671d1fb4d4e","topic":"wallet","creationTime":1700034722104,"data":[{"accountType":"CONTRACT",
            "accountIMRate":"","accountMMRate":"","totalEquity":"","totalWalletBalance":"","totalMarginBalance":"","totalAvailableBalance":"",
            "totalPerpUPL":"","totalInitialMargin":"","totalMaintenanceMargin":"","accountLTV":"","coin":[{"coin":"USDT","equity":"5000",
            "usdValue":"5000","walletBalance":"5000","free":"","locked":"0","availableToWithdraw":"4940","borrowAmount":"0","accruedInterest":"0",
            "totalOrderIM":"0","totalPositionIM":"60","totalPositionMM":"3","unrealisedPnl":"0","cumRealisedPnl":"0","bonus":"0"}]}]}
            """);

        var available = await swExchange.GetAvailableBalanceForTrading("BTCUSDT.P");
        Assert.Equal(("USDT", 4940m), (available.AvailableBalance1Currency, available.AvailableBalance1));
    }
}
