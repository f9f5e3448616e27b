/*
 * Keeps a fixed-depth order book for one exchange symbol in two sorted arrays, bids and offers,
 * each holding exactly OrderBookSize entries. A full snapshot seeds the arrays, after which
 * incremental update, insert and delete calls edit them in place and resort them. Each mutation
 * and the snapshot read hold the shared semaphore _sem, and each checks StateValid both before and
 * after taking it. When an update cannot be applied or the book crosses, the arrays are reset,
 * StateValid is cleared and the refresh callback is invoked, so a new snapshot is required before
 * updates are accepted again.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Components.Orderbooks;

public class ArrayOrderBook : OrderBookBase
{
    /// <summary>
    /// Index 0 is the best bid once sorted with _desc, and the last index is the slot that inserts
    /// overwrite.
    /// </summary>
    private OrderBookEntry[] _descendingOrderedBids;
    /// <summary>
    /// Index 0 is the best offer once sorted with _asc, and the last index is the slot that inserts
    /// overwrite.
    /// </summary>
    private OrderBookEntry[] _ascendingOrderedOffers;

    public ArrayOrderBook(int bobId, ExchangeName exchangeName, ExchangeSite exchangeSite, string symbolExchange, ExchangeInstrumentKind exchangeInstrumentKind, string symbolSW, int orderBookSize, CurrencyType currencyType, bool allowDeleteThatIsNotInOrderBook, Func<UniqueExchangeSymbol, Task> methodToRefreshOrderbook, ILogger logger)
        : base(bobId, exchangeName, exchangeSite, symbolExchange, exchangeInstrumentKind, symbolSW, currencyType, allowDeleteThatIsNotInOrderBook, methodToRefreshOrderbook, logger)
    {
        // The base constructor has already run by this point, so a zero or negative depth throws
        // only after it.
        if (orderBookSize <= 0)
        {
            throw new ArgumentException("Orderbook size must be greater than 0");
        }

        OrderBookSize = orderBookSize;
        // The arrays start out filled with null references rather than entries.
        SetOrderBookInitialState();
    }

    /// <summary>
    /// Also used on invalidation to discard every level, so stale prices cannot survive into the
    /// next bootstrap.
    /// </summary>
    private void SetOrderBookInitialState()
    {
        _ascendingOrderedOffers = new OrderBookEntry[OrderBookSize];
        _descendingOrderedBids = new OrderBookEntry[OrderBookSize];
        DateTimeUTC = DateTime.MinValue;
    }

    public override async Task<bool> BootstrapOrderBookFromFullSnapShot(List<OrderBookEntry> bids, List<OrderBookEntry> offers, DateTime dateTimeUTC)
    {
        // We must ensure we have exactly OrderBookSize bids and OrderBookSize offers
        if (bids.Count > OrderBookSize)
        {
            // A snapshot larger than the depth keeps only the highest-priced bids. For example,
            // with depth 3, bids 10, 9, 8 and 7 become 10, 9 and 8.
            bids = bids.OrderByDescending(b => b.Price).Take(OrderBookSize).ToList();
        }
        else if (bids.Count < OrderBookSize)
        {
            var newBids = new List<OrderBookEntry>();
            newBids.AddRange(bids);
            while (newBids.Count < OrderBookSize)
            {
                // Padding slots carry a null price and zero size so that each array is exactly
                // OrderBookSize long, which the last-slot logic in the insert methods relies on.
                newBids.Add(new OrderBookEntry() { Price = null, Size = 0 });
            }
            bids = newBids;
        }

        if (offers.Count > OrderBookSize)
        {
            // Offers are trimmed the opposite way and keep the lowest prices.
            offers = offers.OrderBy(o => o.Price).Take(OrderBookSize).ToList();
        }
        else if (offers.Count < OrderBookSize)
        {
            var newOffers = new List<OrderBookEntry>();
            newOffers.AddRange(offers);
            while (newOffers.Count < OrderBookSize)
            {
                newOffers.Add(new OrderBookEntry() { Price = null, Size = 0 });
            }
            offers = newOffers;
        }

        // Trimming and padding run on local lists before the lock is taken; only the swap into the
        // fields happens under it.
        await _sem.WaitAsync();
        try
        {
            DateTimeUTC = dateTimeUTC;
            _descendingOrderedBids = bids.ToArray();
            Array.Sort(_descendingOrderedBids, _desc);
            _ascendingOrderedOffers = offers.ToArray();
            Array.Sort(_ascendingOrderedOffers, _asc);
            // A crossed book, where the best offer is at or below the best bid, is rejected. A
            // null price on either side makes this lifted comparison false, so a book with an
            // empty side passes.
            if (_ascendingOrderedOffers[0].Price <= _descendingOrderedBids[0].Price)
            {
                // This runs while _sem is still held and resets the arrays before the finally
                // block releases the lock.
                await SetStateInvalidAndRefreshOrderBook("Orderbook crossed internally. Best bid is " + (_descendingOrderedBids[0].Price).ToString() + " and best offer is " + (_ascendingOrderedOffers[0].Price).ToString());

                return false;
            }

            // The book becomes valid only after the new arrays are in place and have passed the
            // cross check.
            StateValid = true;
        }
        finally
        {
            _sem.Release();
        }

        return true;
    }

    public override async Task<bool> UpdateBid(OrderBookEntry entry, DateTime dateTimeUTC)
    {
        // This unlocked check is a fast path. UpdateInternal checks again under the lock because
        // another caller may invalidate the book while this one waits.
        if (!StateValid)
        {
            return false;
        }

        return await UpdateInternal(entry, _descendingOrderedBids, dateTimeUTC);
    }

    public override async Task<bool> UpdateOffer(OrderBookEntry entry, DateTime dateTimeUTC)
    {
        if (!StateValid)
        {
            return false;
        }

        return await UpdateInternal(entry, _ascendingOrderedOffers, dateTimeUTC);
    }

    /// <summary>
    /// Changes only the size at an existing price level and never reorders the array, because the
    /// price is unchanged.
    /// </summary>
    private async Task<bool> UpdateInternal(OrderBookEntry entry, OrderBookEntry[] entries, DateTime dateTimeUTC)
    {
        await _sem.WaitAsync();
        try
        {
            if (!StateValid)
            {
                return false;
            }

            // This is a linear scan with exact price equality, and the first match wins.
            var match = entries.Where(b => b.Price == entry.Price).FirstOrDefault();
            if (match == null)
            {
                // An update for a price that is not in the book means the local copy has diverged,
                // so the whole book is invalidated instead of the level being guessed.
                await SetStateInvalidAndRefreshOrderBook("Could not update quantity at price " + entry.Price.ToString());

                return false;
            }

            match.Size = entry.Size;
            DateTimeUTC = dateTimeUTC;
        }
        finally
        {
            _sem.Release();
        }

        return true;
    }

    public override async Task<bool> InsertBid(OrderBookEntry newEntry, DateTime dateTimeUTC)
    {
        if (!StateValid)
        {
            return false;
        }

        // A bid priced below the worst kept level is dropped and still reported as success. With
        // depth 3 and bids 10, 9, 8, a bid at 7.5 is ignored. If the last slot holds a null price
        // or a null reference, the comparison is false and the insert goes ahead.
        if (newEntry.Price < _descendingOrderedBids[OrderBookSize - 1]?.Price)
        {
            return true;
        }

        await _sem.WaitAsync();
        try
        {
            if (!StateValid)
            {
                return false;
            }

            // The new entry overwrites the worst slot and is moved into place by the sort. With
            // bids 10, 9, 8, inserting 9.5 gives 10, 9.5, 9.
            _descendingOrderedBids[OrderBookSize - 1] = newEntry;
            Array.Sort(_descendingOrderedBids, _desc);
            DateTimeUTC = dateTimeUTC;
            // Only an insert can raise the best bid, so the cross check is repeated here.
            if (_ascendingOrderedOffers[0].Price <= _descendingOrderedBids[0].Price)
            {
                await SetStateInvalidAndRefreshOrderBook("Orderbook crossed internally. Best bid is " + (_descendingOrderedBids[0].Price).ToString() + " and best offer is " + (_ascendingOrderedOffers[0].Price).ToString());

                return false;
            }
        }
        finally
        {
            _sem.Release();
        }

        return true;
    }

    public override async Task<bool> InsertOffer(OrderBookEntry newEntry, DateTime dateTimeUTC)
    {
        if (!StateValid)
        {
            return false;
        }

        // This mirrors InsertBid: an offer above the worst kept level is ignored and reported as
        // success.
        if (newEntry.Price > _ascendingOrderedOffers[OrderBookSize - 1]?.Price)
        {
            return true;
        }

        await _sem.WaitAsync();
        try
        {
            if (!StateValid)
            {
                return false;
            }

            // The new offer replaces the highest kept offer, and the sort moves it into place.
            _ascendingOrderedOffers[OrderBookSize - 1] = newEntry;
            Array.Sort(_ascendingOrderedOffers, _asc);
            DateTimeUTC = dateTimeUTC;
            if (_ascendingOrderedOffers[0].Price <= _descendingOrderedBids[0].Price)
            {
                await SetStateInvalidAndRefreshOrderBook("Orderbook crossed internally. Best bid is " + (_descendingOrderedBids[0].Price).ToString() + " and best offer is " + (_ascendingOrderedOffers[0].Price).ToString());

                return false;
            }
        }
        finally
        {
            _sem.Release();
        }

        return true;
    }

    public override async Task<bool> DeleteBid(OrderBookEntry entry, DateTime dateTimeUTC)
    {
        if (!StateValid)
        {
            return false;
        }

        await _sem.WaitAsync();
        try
        {
            if (!StateValid)
            {
                return false;
            }

            var match = _descendingOrderedBids.Where(b => b.Price == entry.Price).FirstOrDefault();
            if (match == null)
            {
                // When enabled, a delete for an unknown price is treated as a no-op success
                // instead of a divergence.
                if (AllowDeleteThatIsNotInOrderBook)
                {
                    return true;
                }

                await SetStateInvalidAndRefreshOrderBook("Could not delete bid at price " + entry.Price.ToString());

                return false;
            }

            // The slot is not removed, because the array length must stay fixed. Its price is set
            // to the lowest decimal value instead, so that a descending sort pushes it to the last
            // index, where the next insert reuses it.
            match.Price = decimal.MinValue;
            match.Size = 0;
            Array.Sort(_descendingOrderedBids, _desc);
            DateTimeUTC = dateTimeUTC;
        }
        finally
        {
            _sem.Release();
        }

        return true;
    }

    public override async Task<bool> DeleteOffer(OrderBookEntry entry, DateTime dateTimeUTC)
    {
        if (!StateValid)
        {
            return false;
        }

        await _sem.WaitAsync();
        try
        {
            if (!StateValid)
            {
                return false;
            }

            var match = _ascendingOrderedOffers.Where(b => b.Price == entry.Price).FirstOrDefault();
            if (match == null)
            {
                if (AllowDeleteThatIsNotInOrderBook)
                {
                    return true;
                }

                await SetStateInvalidAndRefreshOrderBook("Could not delete offer at price " + entry.Price.ToString());

                return false;
            }

            // The highest decimal value sends a deleted offer to the end of an ascending sort,
            // where the next insert reuses the slot.
            match.Price = decimal.MaxValue;
            match.Size = 0;
            Array.Sort(_ascendingOrderedOffers, _asc);
            DateTimeUTC = dateTimeUTC;
        }
        finally
        {
            _sem.Release();
        }

        return true;
    }

    /// <summary>
    /// Unlike UpdateBid, an unknown price is inserted rather than treated as divergence.
    /// </summary>
    public override async Task<bool> InsertOrUpdateBid(OrderBookEntry entry, DateTime dateTimeUTC)
    {
        if (!StateValid)
        {
            return false;
        }

        await _sem.WaitAsync();
        try
        {
            if (!StateValid)
            {
                return false;
            }

            var match = _descendingOrderedBids.Where(b => b.Price == entry.Price).FirstOrDefault();
            if (match != null)
            {
                match.Size = entry.Size;
                DateTimeUTC = dateTimeUTC;
            }
            else
            {
                // A new price below the worst level is dropped and reported as success, the same
                // as in InsertBid. No cross check follows this path.
                if (entry.Price < _descendingOrderedBids[OrderBookSize - 1].Price)
                {
                    return true;
                }

                _descendingOrderedBids[OrderBookSize - 1] = entry;
                Array.Sort(_descendingOrderedBids, _desc);
                DateTimeUTC = dateTimeUTC;
            }
        }
        finally
        {
            _sem.Release();
        }

        return true;
    }

    public override async Task<bool> InsertOrUpdateOffer(OrderBookEntry entry, DateTime dateTimeUTC)
    {
        if (!StateValid)
        {
            return false;
        }

        await _sem.WaitAsync();
        try
        {
            if (!StateValid)
            {
                return false;
            }

            var match = _ascendingOrderedOffers.Where(b => b.Price == entry.Price).FirstOrDefault();
            if (match != null)
            {
                match.Size = entry.Size;
                DateTimeUTC = dateTimeUTC;
            }
            else
            {
                // A new offer priced above the worst kept level is dropped, mirroring
                // InsertOrUpdateBid.
                if (entry.Price > _ascendingOrderedOffers[OrderBookSize - 1].Price)
                {
                    return true;
                }

                _ascendingOrderedOffers[OrderBookSize - 1] = entry;
                Array.Sort(_ascendingOrderedOffers, _asc);
                DateTimeUTC = dateTimeUTC;
            }
        }
        finally
        {
            _sem.Release();
        }

        return true;
    }

    /// <summary>
    /// Callers in this class invoke this while already holding _sem, so it does not take the
    /// semaphore itself.
    /// </summary>
    public override async Task SetStateInvalidAndRefreshOrderBook(string reason)
    {
        StateValid = false;

        // The existing arrays are replaced with new empty ones. Entries held elsewhere are not
        // changed, but an UpdateInternal call that was handed the old array before the reset will
        // find StateValid false and exit.
        SetOrderBookInitialState();
        var symbol = new UniqueExchangeSymbol(SymbolExchange, ExchangeInstrumentKind);
        // Without a callback the book just stays invalid until BootstrapOrderBookFromFullSnapShot
        // is called.
        if (_methodToRefreshOrderbook != null)
        {
            await _methodToRefreshOrderbook.Invoke(symbol);
        }
    }

    /// <summary>
    /// Identity fields are filled in before the lock because they do not change with book updates.
    /// </summary>
    public override async Task<OrderBookSnapshot> GetOrderBookSnapshot()
    {
        var obs = new OrderBookSnapshot();
        obs.BobId = BobId;
        obs.ExchangeName = ExchangeName;
        obs.ExchangeSite = ExchangeSite;
        obs.SymbolExchange = SymbolExchange;
        obs.ExchangeInstrumentKind = ExchangeInstrumentKind;
        obs.SymbolSW = SymbolSW;
        obs.OrderBookSize = OrderBookSize;
        obs.CurrencyType = CurrencyType;

        await _sem.WaitAsync();
        try
        {
            if (!StateValid)
            {
                // An invalid book yields a null snapshot, not an empty one, so callers must check
                // for null.
                return null;
            }

            obs.DateTimeUTC = DateTimeUTC;
            // New entries are built for the snapshot so that later in-place size edits do not show
            // through to its readers.
            obs.Bids = _descendingOrderedBids.Select(x => new OrderBookEntry() { Price = x.Price, Size = x.Size }).ToList();
            obs.Offers = _ascendingOrderedOffers.Select(x => new OrderBookEntry() { Price = x.Price, Size = x.Size }).ToList();
        }
        finally
        {
            _sem.Release();
        }

        // The counts run on the copies outside the lock. Only bootstrap padding has a null price;
        // deleted slots hold the lowest or highest decimal value and are counted here.
        obs.NonNullBids = obs.Bids.Where(b => b.Price != null).Count();
        obs.NonNullOffers = obs.Offers.Where(o => o.Price != null).Count();
        return obs;
    }

    /// <summary>
    /// Builds the same shape as GetOrderBookSnapshot but without taking _sem or checking
    /// StateValid, so it reads whatever the arrays hold at that moment.
    /// </summary>
    private OrderBookSnapshot GetSnapshotOfInvalidOrderbook() => new OrderBookSnapshot()
    {
        BobId = BobId,
        ExchangeName = ExchangeName,
        ExchangeSite = ExchangeSite,
        SymbolExchange = SymbolExchange,
        ExchangeInstrumentKind = ExchangeInstrumentKind,
        SymbolSW = SymbolSW,
        OrderBookSize = OrderBookSize,
        CurrencyType = CurrencyType,
        DateTimeUTC = DateTimeUTC,
        Bids = [.. _descendingOrderedBids.Select(x => new OrderBookEntry() { Price = x.Price, Size = x.Size })],
        Offers = [.. _ascendingOrderedOffers.Select(x => new OrderBookEntry() { Price = x.Price, Size = x.Size })]
    };
}
