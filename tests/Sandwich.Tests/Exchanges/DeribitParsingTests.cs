using System.Net.Http;
using ConcurrentCollections;
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.Deribit;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Xunit;
using static Sandwich.Tests.Exchanges.VenueSocketHarness;

namespace Sandwich.Tests.Exchanges;

public class DeribitParsingTests
{
    [Fact]
    public async Task Book_change_reaches_the_book_and_a_user_changes_order_becomes_a_part_filled_post_only_sell()
    {
        var logger = Logger();
        var services = Services(logger);
        var key = Key(ExchangeName.Deribit);
        var provider = new DeribitMarketDataProvider(new DeribitHttpRequestor(key, new DeribitSyncContext(ExchangeName.Deribit, logger, null), null, services), services, null, null);
        using var publicSocket = new PublicDeribitBosSocket(key, logger, provider.HandleMessage, services, null);
        // As Init leaves it: the provider reads its socket's messages.
        VenueTestHelpers.SetField(provider, "_deribitBosSocket", publicSocket);
        using var bob = new DeribitBob(1, provider, services);
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "BTCUSD-Perp(BTC)", SymbolExchange = "BTC-PERPETUAL", BaseCurrency = "BTC", QuoteCurrency = "USD", InstrumentKind = InstrumentKind.Perp, ExchangeInstrumentKind = ExchangeInstrumentKind.Future });
        var book = new DoublyLinkedListDictionaryOrderBook(1, ExchangeName.Deribit, ExchangeSite.Live, "BTC-PERPETUAL", ExchangeInstrumentKind.Future, "BTCUSD-Perp(BTC)", CurrencyType.QuoteCurrency, false, null, logger);
        await book.BootstrapOrderBookFromFullSnapShot([new() { Price = 49990m, Size = 2m }], [new() { Price = 50010m, Size = 100m }], DateTime.UtcNow);
        VenueTestHelpers.Field<SWConcDictionary<string, OrderBookBase>>(bob, "_fullOrderBooks")["BTCUSD-Perp(BTC)"] = book;
        VenueTestHelpers.Field<SWConcDictionary<string, ConcurrentHashSet<Func<Deribit_OrderBook_Snapshot_or_Delta, Task>>>>(provider, "_fullOrderbookSubscribers")["BTC-PERPETUAL"] = new() { bob.HandleFullOrderBookUpdate };

        // Documented book.{instrument}.100ms change: a bid comes in, one leaves, an ask changes.
        await Feed(publicSocket, """{"jsonrpc":"2.0","method":"subscription","params":{"channel":"book.BTC-PERPETUAL.100ms","data":{"type":"change","timestamp":1700000000123,"prev_change_id":41,"instrument_name":"BTC-PERPETUAL","change_id":42,"bids":[["new",50000.5,1200.0],["delete",49990.0,0.0]],"asks":[["change",50010.0,300.0]]}}}""");

        var snapshot = await book.GetOrderBookSnapshot();
        Assert.Equal([(50000.5m, 1200m)], snapshot.Bids.Select(x => (x.Price.Value, x.Size)));
        Assert.Equal([(50010m, 300m)], snapshot.Offers.Select(x => (x.Price.Value, x.Size)));

        var privateExchange = new DeribitPrivateExchange(bob, provider.Requestor, services, null, null);
        // As Init connects it: the private socket hands each notification to the private exchange.
        using var privateSocket = new PrivateDeribitBosSocket(key, logger, provider, privateExchange.HandleMessage, services, null);
        VenueTestHelpers.SetField(privateExchange, "_deribitBosSocket", privateSocket);
        var swExchange = new DeribitSWExchange(privateExchange, services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);
        // As the SWExchange's subscription to user changes leaves it.
        VenueTestHelpers.Field<ConcurrentHashSet<Func<List<Deribit_Subscription_User_Changes>, Task>>>(privateExchange, "_userChangesSubscribers").Add(VenueTestHelpers.Handler<Func<List<Deribit_Subscription_User_Changes>, Task>>(swExchange, "OnUserChanges"));

        await Feed(privateSocket, """{"jsonrpc":"2.0","method":"subscription","params":{"channel":"user.changes.future.BTC.raw","data":{"trades":[],"positions":[],"orders":[{"order_id":"ETH-584827850","instrument_name":"BTC-PERPETUAL","label":"sw123","direction":"sell","order_state":"open","order_type":"limit","time_in_force":"good_til_cancelled","post_only":true,"reduce_only":false,"price":51000.0,"amount":100.0,"filled_amount":40.0,"average_price":51000.0,"creation_timestamp":1700000000000,"last_update_timestamp":1700000000500}]}}}""");

        var order = Assert.Single(swExchange.GetOrders());
        Assert.Equal(("ETH-584827850", "BTCUSD-Perp(BTC)", "sw123", OrderState.Open, OrderType.Limit, true), (order.Id, order.SymbolSW, order.ClientOrderId, order.OrderState, order.OrderType, order.PostOnly));
        Assert.Equal((-100m, -40m, 51000m), (order.QuantityExchange, order.FilledQuantity, order.Price));
    }

    [Fact]
    public async Task A_position_reconciliation_asked_before_a_websocket_change_leaves_the_newer_size()
    {
        // As the engine's start leaves them: a position's figures log through the global services.
        _ = global::Sandwich.Tests.Automations.TestEngine.Services;
        var logger = Logger();
        var services = Services(logger);
        var key = Key(ExchangeName.Deribit);
        Func<Task> websocketChange = null;
        // The reconciliation's answer holds the position at 100; while its request is in flight the websocket reports it grown to 200.
        var answers = new VenueTestHelpers.Answers(_ =>
        {
            websocketChange().GetAwaiter().GetResult();
            return """{"jsonrpc":"2.0","result":[{"instrument_name":"BTC-PERPETUAL","kind":"future","direction":"buy","size":100.0,"size_currency":0.002,"average_price":50000.0,"mark_price":50000.0,"initial_margin":0.0001,"maintenance_margin":0.00005,"floating_profit_loss":0.0,"realized_profit_loss":0.0,"total_profit_loss":0.0,"leverage":50,"delta":0.002}]}""";
        });
        var requestor = new DeribitHttpRequestor(key, new DeribitSyncContext(ExchangeName.Deribit, logger, null), null, services) { RestAuthenticationPackage = new() { Access_Token = "token" } };
        VenueTestHelpers.SetField(requestor, "_httpClient", new HttpClient(answers));
        var provider = new DeribitMarketDataProvider(requestor, services, null, null);
        using var bob = new DeribitBob(1, provider, services);
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "BTCUSD-Perp(BTC)", SymbolExchange = "BTC-PERPETUAL", BaseCurrency = "BTC", QuoteCurrency = "USD", SettlementCurrency = "BTC", InstrumentKind = InstrumentKind.Perp, ExchangeInstrumentKind = ExchangeInstrumentKind.Future });
        var privateExchange = new DeribitPrivateExchange(bob, requestor, services, null, null);
        VenueTestHelpers.SetField(privateExchange, "<RestIsAuthenticated>k__BackingField", true);
        using var privateSocket = new PrivateDeribitBosSocket(key, logger, provider, privateExchange.HandleMessage, services, null);
        websocketChange = () => Feed(privateSocket, """{"jsonrpc":"2.0","method":"subscription","params":{"channel":"user.changes.future.BTC.raw","data":{"trades":[],"orders":[],"positions":[{"instrument_name":"BTC-PERPETUAL","kind":"future","direction":"buy","size":200.0,"size_currency":0.004,"average_price":50000.0,"mark_price":50000.0,"initial_margin":0.0002,"maintenance_margin":0.0001,"floating_profit_loss":0.0,"realized_profit_loss":0.0,"total_profit_loss":0.0,"leverage":50,"delta":0.004}]}}}""");
        VenueTestHelpers.SetField(privateExchange, "_deribitBosSocket", privateSocket);
        var swExchange = new DeribitSWExchange(privateExchange, services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);
        VenueTestHelpers.Field<ConcurrentHashSet<Func<List<Deribit_Subscription_User_Changes>, Task>>>(privateExchange, "_userChangesSubscribers").Add(VenueTestHelpers.Handler<Func<List<Deribit_Subscription_User_Changes>, Task>>(swExchange, "OnUserChanges"));

        await VenueTestHelpers.Call(swExchange, "GetPositionsAndUpdate");

        var position = Assert.Single(swExchange.GetPositions());
        Assert.Equal((200m, 0.0002m), (position.QuantityExchange, position.MarginInitialSettlementCurrency));
    }

    [Fact]
    public async Task Cancel_all_reports_the_tracked_order_after_one_it_does_not_track()
    {
        var logger = Logger();
        var services = Services(logger);
        var key = Key(ExchangeName.Deribit);
        // Detailed private/cancel_all: an OTO order, which the connector does not track, and then a tracked order.
        var answers = new VenueTestHelpers.Answers(_ => """{"jsonrpc":"2.0","result":[{"currency":"BTC","type":"limit","instrument_name":"BTC-PERPETUAL","result":[{"order_id":"OTO-1234","instrument_name":"BTC-PERPETUAL","order_state":"cancelled"},{"order_id":"ETH-584827850","instrument_name":"BTC-PERPETUAL","order_state":"cancelled"}]}]}""");
        var requestor = new DeribitHttpRequestor(key, new DeribitSyncContext(ExchangeName.Deribit, logger, null), null, services) { RestAuthenticationPackage = new() { Access_Token = "token" } };
        VenueTestHelpers.SetField(requestor, "_httpClient", new HttpClient(answers));
        var provider = new DeribitMarketDataProvider(requestor, services, null, null);
        using var bob = new DeribitBob(1, provider, services);
        await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "BTCUSD-Perp(BTC)", SymbolExchange = "BTC-PERPETUAL", BaseCurrency = "BTC", QuoteCurrency = "USD", InstrumentKind = InstrumentKind.Perp, ExchangeInstrumentKind = ExchangeInstrumentKind.Future });
        var privateExchange = new DeribitPrivateExchange(bob, requestor, services, null, null);
        using var privateSocket = new PrivateDeribitBosSocket(key, logger, provider, privateExchange.HandleMessage, services, null);
        VenueTestHelpers.SetField(privateExchange, "_deribitBosSocket", privateSocket);
        var swExchange = new DeribitSWExchange(privateExchange, services, null, new ClassificationHelper(), global::Sandwich.Tests.Automations.TestEngine.Services.GetRequiredService<SWFunnel>());
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);
        VenueTestHelpers.Field<ConcurrentHashSet<Func<List<Deribit_Subscription_User_Changes>, Task>>>(privateExchange, "_userChangesSubscribers").Add(VenueTestHelpers.Handler<Func<List<Deribit_Subscription_User_Changes>, Task>>(swExchange, "OnUserChanges"));
        await Feed(privateSocket, """{"jsonrpc":"2.0","method":"subscription","params":{"channel":"user.changes.future.BTC.raw","data":{"trades":[],"positions":[],"orders":[{"order_id":"ETH-584827850","instrument_name":"BTC-PERPETUAL","label":"sw123","direction":"sell","order_state":"open","order_type":"limit","time_in_force":"good_til_cancelled","post_only":true,"reduce_only":false,"price":51000.0,"amount":100.0,"filled_amount":0.0,"average_price":0.0,"creation_timestamp":1700000000000,"last_update_timestamp":1700000000500}]}}}""");

        var feedback = await swExchange.CancelAllOrders();

        Assert.Contains(feedback, f => f.ExchangeOrderId == "ETH-584827850" && f.TradeState == TradeState.Successful);
    }

    [Fact]
    public async Task Book_change_reaches_the_book_under_a_comma_decimal_culture()
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            var logger = Logger();
            var services = Services(logger);
            var key = Key(ExchangeName.Deribit);
            var provider = new DeribitMarketDataProvider(new DeribitHttpRequestor(key, new DeribitSyncContext(ExchangeName.Deribit, logger, null), null, services), services, null, null);
            using var publicSocket = new PublicDeribitBosSocket(key, logger, provider.HandleMessage, services, null);
            VenueTestHelpers.SetField(provider, "_deribitBosSocket", publicSocket);
            using var bob = new DeribitBob(1, provider, services);
            await VenueTestHelpers.AddInstruments(bob, new SWInstrument { SymbolSW = "BTCUSD-Perp(BTC)", SymbolExchange = "BTC-PERPETUAL", BaseCurrency = "BTC", QuoteCurrency = "USD", InstrumentKind = InstrumentKind.Perp, ExchangeInstrumentKind = ExchangeInstrumentKind.Future });
            var book = new DoublyLinkedListDictionaryOrderBook(1, ExchangeName.Deribit, ExchangeSite.Live, "BTC-PERPETUAL", ExchangeInstrumentKind.Future, "BTCUSD-Perp(BTC)", CurrencyType.QuoteCurrency, false, null, logger);
            await book.BootstrapOrderBookFromFullSnapShot([new() { Price = 49990m, Size = 2m }], [new() { Price = 50010m, Size = 100m }], DateTime.UtcNow);
            VenueTestHelpers.Field<SWConcDictionary<string, OrderBookBase>>(bob, "_fullOrderBooks")["BTCUSD-Perp(BTC)"] = book;
            VenueTestHelpers.Field<SWConcDictionary<string, ConcurrentHashSet<Func<Deribit_OrderBook_Snapshot_or_Delta, Task>>>>(provider, "_fullOrderbookSubscribers")["BTC-PERPETUAL"] = new() { bob.HandleFullOrderBookUpdate };

            // The venue's numbers use a decimal point whatever the host's regional settings.
            await Feed(publicSocket, """{"jsonrpc":"2.0","method":"subscription","params":{"channel":"book.BTC-PERPETUAL.100ms","data":{"type":"change","timestamp":1700000000123,"prev_change_id":41,"instrument_name":"BTC-PERPETUAL","change_id":42,"bids":[["new",50000.5,1200.0],["delete",49990.0,0.0]],"asks":[["change",50010.0,300.0]]}}}""");

            var snapshot = await book.GetOrderBookSnapshot();
            Assert.Equal([(50000.5m, 1200m)], snapshot.Bids.Select(x => (x.Price.Value, x.Size)));
            Assert.Equal([(50010m, 300m)], snapshot.Offers.Select(x => (x.Price.Value, x.Size)));
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }
}
