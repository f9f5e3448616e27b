using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Engine;

public class OrderBookTests
{
    private static OrderBookEntry E(decimal price, decimal size) => new() { Price = price, Size = size };

    private static List<(decimal?, decimal)> Levels(List<OrderBookEntry> entries) => entries.Select(x => (x.Price, x.Size)).ToList();

    [Fact]
    public async Task Snapshot_then_deltas_keep_bids_descending_and_offers_ascending()
    {
        var book = new DoublyLinkedListDictionaryOrderBook(1, ExchangeName.Binance, ExchangeSite.Live, "BTCUSDT", ExchangeInstrumentKind.Spot, "BTCUSDT", CurrencyType.BaseCurrency, false, null, new TestLogger());
        Assert.True(await book.BootstrapOrderBookFromFullSnapShot([E(99, 1), E(100, 2), E(98, 3)], [E(102, 1), E(101, 4)], DateTime.UtcNow));

        Assert.True(await book.UpdateBid(E(100, 5), DateTime.UtcNow));
        Assert.True(await book.InsertOffer(E(103, 7), DateTime.UtcNow));
        Assert.True(await book.DeleteBid(E(98, 0), DateTime.UtcNow));

        var snapshot = await book.GetOrderBookSnapshot();
        Assert.Equal([(100m, 5m), (99m, 1m)], Levels(snapshot.Bids));
        Assert.Equal([(101m, 4m), (102m, 1m), (103m, 7m)], Levels(snapshot.Offers));
        Assert.Equal(3, snapshot.OrderBookSize);
    }

    [Fact]
    public async Task A_delta_that_crosses_the_book_invalidates_it_and_asks_for_a_refresh()
    {
        var refreshed = new List<UniqueExchangeSymbol>();
        var book = new DoublyLinkedListDictionaryOrderBook(1, ExchangeName.Binance, ExchangeSite.Live, "BTCUSDT", ExchangeInstrumentKind.Spot, "BTCUSDT", CurrencyType.BaseCurrency, false,
            s => { refreshed.Add(s); return Task.CompletedTask; }, new TestLogger());
        await book.BootstrapOrderBookFromFullSnapShot([E(100, 1)], [E(101, 1)], DateTime.UtcNow);

        Assert.False(await book.InsertBid(E(101.5m, 1), DateTime.UtcNow));

        Assert.False(book.StateValid);
        Assert.Equal("BTCUSDT", Assert.Single(refreshed).SymbolExchange);
        Assert.Null(await book.GetOrderBookSnapshot());
        Assert.False(await book.UpdateOffer(E(101, 2), DateTime.UtcNow));
    }

    [Fact]
    public async Task An_unknown_price_update_resyncs_unless_deletes_of_missing_levels_are_allowed()
    {
        var book = new DoublyLinkedListDictionaryOrderBook(1, ExchangeName.Binance, ExchangeSite.Live, "BTCUSDT", ExchangeInstrumentKind.Spot, "BTCUSDT", CurrencyType.BaseCurrency, true, null, new TestLogger());
        await book.BootstrapOrderBookFromFullSnapShot([E(100, 1)], [E(101, 1)], DateTime.UtcNow);

        Assert.True(await book.DeleteOffer(E(105, 0), DateTime.UtcNow));
        Assert.True(book.StateValid);
        Assert.False(await book.UpdateBid(E(90, 1), DateTime.UtcNow));
        Assert.False(book.StateValid);
    }

    [Fact]
    public async Task Fixed_size_book_keeps_only_the_best_levels()
    {
        var book = new FixedSizedDoublyLinkedListDictionaryOrderBook(1, ExchangeName.KrakenSpot, ExchangeSite.Live, "XBTUSD", ExchangeInstrumentKind.Spot, "BTCUSD", 2, CurrencyType.BaseCurrency, false, null, new TestLogger());
        await book.BootstrapOrderBookFromFullSnapShot([E(97, 1), E(99, 1), E(98, 1)], [E(101, 1), E(102, 1), E(103, 1)], DateTime.UtcNow);
        Assert.True(await book.InsertBid(E(99.5m, 2), DateTime.UtcNow));

        var snapshot = await book.GetOrderBookSnapshot();
        Assert.Equal([(99.5m, 2m), (99m, 1m)], Levels(snapshot.Bids));
        Assert.Equal([(101m, 1m), (102m, 1m)], Levels(snapshot.Offers));
    }

    [Fact]
    public async Task Array_book_pads_to_its_depth_and_applies_deltas()
    {
        var book = new ArrayOrderBook(1, ExchangeName.AltCoinTrader, ExchangeSite.Live, "BTC-ZAR", ExchangeInstrumentKind.Spot, "BTCZAR", 3, CurrencyType.BaseCurrency, false, null, new TestLogger());
        Assert.True(await book.BootstrapOrderBookFromFullSnapShot([E(99, 1), E(100, 2)], [E(101, 1)], DateTime.UtcNow));
        Assert.True(await book.InsertOrUpdateOffer(E(102, 3), DateTime.UtcNow));
        Assert.True(await book.InsertOrUpdateBid(E(100, 4), DateTime.UtcNow));

        var snapshot = await book.GetOrderBookSnapshot();
        Assert.Equal((100m, 4m), Levels(snapshot.Bids)[0]);
        Assert.Equal((99m, 1m), Levels(snapshot.Bids)[1]);
        Assert.Equal([(101m, 1m), (102m, 3m)], Levels(snapshot.Offers).Take(2).ToList());
    }

    [Fact]
    public async Task Fixed_size_book_keeps_its_depth_after_a_shallow_snapshot()
    {
        var book = new FixedSizedDoublyLinkedListDictionaryOrderBook(1, ExchangeName.KrakenSpot, ExchangeSite.Live, "XBTUSD", ExchangeInstrumentKind.Spot, "BTCUSD", 2, CurrencyType.BaseCurrency, false, null, new TestLogger());
        await book.BootstrapOrderBookFromFullSnapShot([E(99, 1)], [E(101, 1)], DateTime.UtcNow);
        await book.BootstrapOrderBookFromFullSnapShot([E(99, 1), E(98, 1), E(97, 1)], [E(101, 1), E(102, 1)], DateTime.UtcNow);

        var snapshot = await book.GetOrderBookSnapshot();
        Assert.Equal([(99m, 1m), (98m, 1m)], Levels(snapshot.Bids));
        Assert.Equal([(101m, 1m), (102m, 1m)], Levels(snapshot.Offers));
    }
}
