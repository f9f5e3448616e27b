using ConcurrentCollections;
using MITEVEX.Engine.Components.Orderbooks;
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
    public async Task Book_change_reaches_the_book_and_a_user_changes_order_parses_through_the_sockets()
    {
        var logger = Logger();
        var services = Services(logger);
        var key = Key(ExchangeName.Deribit);
        var provider = new DeribitMarketDataProvider(new DeribitHttpRequestor(key, null, null, services), services, null, null);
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

        var messages = new List<string>();
        using var privateSocket = new PrivateDeribitBosSocket(key, logger, provider, m => { messages.Add(m); return Task.CompletedTask; }, services, null);
        await Feed(privateSocket, """{"jsonrpc":"2.0","method":"subscription","params":{"channel":"user.changes.future.BTC.raw","data":{"trades":[],"positions":[],"orders":[{"order_id":"ETH-584827850","instrument_name":"BTC-PERPETUAL","label":"sw123","direction":"sell","order_state":"open","order_type":"limit","time_in_force":"good_til_cancelled","post_only":true,"reduce_only":false,"price":51000.0,"amount":100.0,"filled_amount":40.0,"average_price":51000.0,"creation_timestamp":1700000000000,"last_update_timestamp":1700000000500}]}}}""");
        // As DeribitPrivateExchange.HandleMessage and HandleUserChangesMessage read it.
        var notification = privateSocket.DeserializeObject<Deribit_Subscription_Results>(Assert.Single(messages));
        Assert.StartsWith("user.changes", notification.Channel);
        var order = Assert.Single(privateSocket.DeserializeObject<Deribit_Subscription_User_Changes>(notification.Data.ToString()).Orders);
        Assert.Equal(("ETH-584827850", "BTC-PERPETUAL", "sw123", "sell", "open", "limit", "good_til_cancelled"), (order.Order_Id, order.Instrument_Name, order.Label, order.Direction, order.Order_State, order.Order_Type, order.Time_In_Force));
        Assert.True(order.Post_Only);
        Assert.Equal(("51000.0", 100m, 40m, 1700000000500L), (order.Price, order.Amount, order.Filled_Amount, order.Last_Update_Timestamp));
    }
}
