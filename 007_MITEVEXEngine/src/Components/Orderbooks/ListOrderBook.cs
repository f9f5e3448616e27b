/*
 * Keeps a price-level order book for one exchange symbol as two sorted lists: bids with the
 * highest price first and offers with the lowest price first. A full snapshot fills it first, and
 * incremental insert, update and delete messages change it afterwards. Every change takes the
 * shared _sem semaphore, edits one list, re-sorts it where entries were added or removed, and for
 * inserts checks that the best offer stays above the best bid. A missing level or a crossed book
 * calls SetStateInvalidAndRefreshOrderBook, which empties both lists, clears StateValid and asks
 * the refresh callback for a new snapshot. Until BootstrapOrderBookFromFullSnapShot succeeds
 * again, incremental methods return false and GetOrderBookSnapshot returns null.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Components.Orderbooks;

public class ListOrderBook : OrderBookBase
{
    /// <summary>
    /// Sorted with the _desc comparer so index 0 is the best (highest) bid; replaced by a fresh
    /// empty list whenever the book is reset.
    /// </summary>
    protected List<OrderBookEntry> _descendingOrderedBids;
    /// <summary>
    /// Sorted with the _asc comparer so index 0 is the best (lowest) offer; replaced by a fresh
    /// empty list whenever the book is reset.
    /// </summary>
    protected List<OrderBookEntry> _ascendingOrderedOffers;

    public ListOrderBook(
        int bobId,
        ExchangeName exchangeName,
        ExchangeSite exchangeSite,
        string symbolExchange,
        ExchangeInstrumentKind exchangeInstrumentKind,
        string symbolSW,
        CurrencyType currencyType,
        bool allowDeleteThatIsNotInOrderBook,
        Func<UniqueExchangeSymbol, Task> methodToRefreshOrderbook,
        ILogger logger
    )
        : base(
            bobId,
            exchangeName,
            exchangeSite,
            symbolExchange,
            exchangeInstrumentKind,
            symbolSW,
            currencyType,
            allowDeleteThatIsNotInOrderBook,
            methodToRefreshOrderbook,
            logger
        )
    {
        // Starts with empty sides and DateTimeUTC at DateTime.MinValue, so the book holds no
        // levels until a snapshot is bootstrapped.
        SetOrderBookInitialState();
    }

    /// <summary>
    /// Swaps in new empty lists rather than clearing the old ones, so OrderBookSize always comes
    /// out 0 here and DateTimeUTC set to MinValue marks a book with no data.
    /// </summary>
    protected void SetOrderBookInitialState()
    {
        _ascendingOrderedOffers = new List<OrderBookEntry>(1);
        _descendingOrderedBids = new List<OrderBookEntry>(1);
        OrderBookSize = Math.Max(_descendingOrderedBids.Count, _ascendingOrderedOffers.Count);
        DateTimeUTC = DateTime.MinValue;
    }

    public override async Task<bool> BootstrapOrderBookFromFullSnapShot(
        List<OrderBookEntry> bids,
        List<OrderBookEntry> offers,
        DateTime dateTimeUTC
    )
    {
        // Does not look at StateValid, so this is the way back to a valid book after an
        // invalidation.
        await _sem.WaitAsync();
        try
        {
            DateTimeUTC = dateTimeUTC;
            // The caller's lists are stored by reference and sorted in place, so the caller's own
            // lists are reordered and later size updates change those same entry objects.
            _descendingOrderedBids = bids;
            _descendingOrderedBids.Sort(_desc);
            _ascendingOrderedOffers = offers;
            _ascendingOrderedOffers.Sort(_asc);
            // Crossed when the best offer is at or below the best bid. With bids 100, 99 and
            // offers 100, 101, the check 100 <= 100 holds, so the reset drops the snapshot and
            // false is returned with StateValid left false.
            if (_ascendingOrderedOffers.Count > 0 && _descendingOrderedBids.Count > 0
                && _ascendingOrderedOffers[0].Price <= _descendingOrderedBids[0].Price)

            {
                await SetStateInvalidAndRefreshOrderBook(
                    "Orderbook crossed internally. Best bid is "
                        + _descendingOrderedBids[0].Price.ToString()
                        + " and best offer is "
                        + _ascendingOrderedOffers[0].Price.ToString()
                );
                return false;
            }
            // Size is taken from the deeper side: 3 bid levels and 5 offer levels give 5.
            OrderBookSize = Math.Max(_descendingOrderedBids.Count, _ascendingOrderedOffers.Count);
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
        // StateValid is read before the lock is taken; an invalid book ignores updates until it is
        // bootstrapped again.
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
    /// Shared by UpdateBid and UpdateOffer. It only changes the size of an existing level, so there
    /// is no re-sort, no crossing check and no change to OrderBookSize.
    /// </summary>
    protected async Task<bool> UpdateInternal(
        OrderBookEntry entry,
        List<OrderBookEntry> entries,
        DateTime dateTimeUTC
    )
    {
        await _sem.WaitAsync();
        try
        {
            // Matches on exact price equality, and the first entry at that price wins.
            var toUpdate = entries.Where(b => b.Price == entry.Price).FirstOrDefault();
            // An update for a price that is not in the book invalidates it and requests a refresh.
            if (toUpdate == null)
            {
                await SetStateInvalidAndRefreshOrderBook(
                    "Could not update quantity at price " + entry.Price.ToString()
                );
                return false;
            }
            // Mutates the stored entry object in place; that is the object that was passed in at
            // bootstrap or insert time.
            toUpdate.Size = entry.Size;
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
        await _sem.WaitAsync();
        try
        {
            // No check is made for a level already at this price, so inserting an existing price
            // adds a second entry; later lookups by price find whichever of the two sorts first.
            _descendingOrderedBids.Add(newEntry);
            _descendingOrderedBids.Sort(_desc);
            DateTimeUTC = dateTimeUTC;
            // Crossing is only possible when both sides have levels. For example, with bids 101,
            // 100 and best offer 102, inserting a bid at 102 sorts it to the front, 102 <= 102
            // holds, and the book is invalidated.
            if (_ascendingOrderedOffers.Count > 0)
            {
                if (_ascendingOrderedOffers[0].Price <= _descendingOrderedBids[0].Price)

                {
                    await SetStateInvalidAndRefreshOrderBook(
                        "Orderbook crossed internally. Best bid is "
                            + _descendingOrderedBids[0].Price.ToString()
                            + " and best offer is "
                            + _ascendingOrderedOffers[0].Price.ToString()
                    );
                    return false;
                }
            }
            OrderBookSize = Math.Max(_descendingOrderedBids.Count, _ascendingOrderedOffers.Count);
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
        await _sem.WaitAsync();
        try
        {
            // Mirror of InsertBid: the offer is appended and the list re-sorted so that index 0 is
            // the lowest offer before the crossing check runs.
            _ascendingOrderedOffers.Add(newEntry);
            _ascendingOrderedOffers.Sort(_asc);
            DateTimeUTC = dateTimeUTC;
            if (_descendingOrderedBids.Count > 0)
            {
                if (_ascendingOrderedOffers[0].Price <= _descendingOrderedBids[0].Price)

                {
                    await SetStateInvalidAndRefreshOrderBook(
                        "Orderbook crossed internally. Best bid is "
                            + _descendingOrderedBids[0].Price.ToString()
                            + " and best offer is "
                            + _ascendingOrderedOffers[0].Price.ToString()
                    );
                    return false;
                }
            }
            OrderBookSize = Math.Max(_descendingOrderedBids.Count, _ascendingOrderedOffers.Count);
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
            var toRemove = _descendingOrderedBids.Where(b => b.Price == entry.Price).FirstOrDefault();
            if (toRemove == null)
            {
                // When this option is set, deleting an absent price counts as success and leaves
                // DateTimeUTC unchanged; returning from inside try still runs finally, which
                // releases the semaphore.
                if (AllowDeleteThatIsNotInOrderBook)
                {
                    return true;
                }
                await SetStateInvalidAndRefreshOrderBook("Could not delete bid at price " + entry.Price.ToString());
                return false;
            }

            // Remove drops the matched object by reference; taking one entry out of a sorted list
            // leaves the rest in order.
            _descendingOrderedBids.Remove(toRemove);
            _descendingOrderedBids.Sort(_desc);
            DateTimeUTC = dateTimeUTC;
            OrderBookSize = Math.Max(_descendingOrderedBids.Count, _ascendingOrderedOffers.Count);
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
            // Same flow as DeleteBid, applied to the offer side, including the
            // AllowDeleteThatIsNotInOrderBook shortcut.
            var toRemove = _ascendingOrderedOffers.Where(b => b.Price == entry.Price).FirstOrDefault();
            if (toRemove == null)
            {
                if (AllowDeleteThatIsNotInOrderBook)
                {
                    return true;
                }
                await SetStateInvalidAndRefreshOrderBook("Could not delete offer at price " + entry.Price.ToString());
                return false;
            }

            _ascendingOrderedOffers.Remove(toRemove);
            _ascendingOrderedOffers.Sort(_asc);
            DateTimeUTC = dateTimeUTC;
            OrderBookSize = Math.Max(_descendingOrderedBids.Count, _ascendingOrderedOffers.Count);
        }
        finally
        {
            _sem.Release();
        }
        return true;
    }

    /// <summary>
    /// Upsert: an existing price gets its size replaced, otherwise the entry is added and sorted
    /// in. Unlike UpdateBid, a missing price is not an error.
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
            var toUpdate = _descendingOrderedBids.Where(b => b.Price == entry.Price).FirstOrDefault();
            if (toUpdate != null)
            {
                toUpdate.Size = entry.Size;
                DateTimeUTC = dateTimeUTC;
            }
            else
            {
                _descendingOrderedBids.Add(entry);
                _descendingOrderedBids.Sort(_desc);
                DateTimeUTC = dateTimeUTC;
            }

            // The crossing check runs on both paths, though only the insert path can change which
            // price sits at the top of the bids.
            if (_ascendingOrderedOffers.Count > 0)
            {
                if (_ascendingOrderedOffers[0].Price <= _descendingOrderedBids[0].Price)

                {
                    await SetStateInvalidAndRefreshOrderBook(
                        "Orderbook crossed internally. Best bid is "
                            + _descendingOrderedBids[0].Price.ToString()
                            + " and best offer is "
                            + _ascendingOrderedOffers[0].Price.ToString()
                    );
                    return false;
                }
            }
            OrderBookSize = Math.Max(_descendingOrderedBids.Count, _ascendingOrderedOffers.Count);
        }
        finally
        {
            _sem.Release();
        }
        return true;
    }

    /// <summary>
    /// Offer-side mirror of InsertOrUpdateBid, with the crossing check comparing against the best
    /// bid.
    /// </summary>
    public override async Task<bool> InsertOrUpdateOffer(OrderBookEntry entry, DateTime dateTimeUTC)
    {
        if (!StateValid)
        {
            return false;
        }
        await _sem.WaitAsync();
        try
        {
            var toUpdate = _ascendingOrderedOffers.Where(b => b.Price == entry.Price).FirstOrDefault();
            if (toUpdate != null)
            {
                toUpdate.Size = entry.Size;
                DateTimeUTC = dateTimeUTC;
            }
            else
            {
                _ascendingOrderedOffers.Add(entry);
                _ascendingOrderedOffers.Sort(_asc);
                DateTimeUTC = dateTimeUTC;
            }

            if (_descendingOrderedBids.Count > 0)
            {
                if (_ascendingOrderedOffers[0].Price <= _descendingOrderedBids[0].Price)

                {
                    await SetStateInvalidAndRefreshOrderBook(
                        "Orderbook crossed internally. Best bid is "
                            + _descendingOrderedBids[0].Price.ToString()
                            + " and best offer is "
                            + _ascendingOrderedOffers[0].Price.ToString()
                    );
                    return false;
                }
            }
            OrderBookSize = Math.Max(_descendingOrderedBids.Count, _ascendingOrderedOffers.Count);
        }
        finally
        {
            _sem.Release();
        }
        return true;
    }

    /// <summary>
    /// Every caller shown calls this while still holding _sem. It swaps in empty lists, so
    /// OrderBookSize drops to 0, then awaits the refresh callback for this symbol and instrument
    /// kind, skipping it when no callback was given.
    /// </summary>
    public override async Task SetStateInvalidAndRefreshOrderBook(string reason)
    {
        StateValid = false;
        SetOrderBookInitialState();
        UniqueExchangeSymbol ues = new(SymbolExchange, ExchangeInstrumentKind);
        if (_methodToRefreshOrderbook != null)
            await _methodToRefreshOrderbook.Invoke(ues);
    }

    /// <summary>
    /// Header fields are filled before the lock is taken. The price levels and DateTimeUTC are read
    /// under _sem and returned as new OrderBookEntry copies, so callers cannot change the live book
    /// through the snapshot.
    /// </summary>
    public override async Task<OrderBookSnapshot?> GetOrderBookSnapshot()
    {
        OrderBookSnapshot obs = new();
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
            // An invalid book yields null rather than an empty snapshot; the return inside try
            // still releases the semaphore.
            if (!StateValid)
                return null;
            obs.DateTimeUTC = DateTimeUTC;
            obs.Bids = _descendingOrderedBids.Select(x => new OrderBookEntry { Price = x.Price, Size = x.Size })
                .ToList();
            obs.Offers = _ascendingOrderedOffers.Select(x => new OrderBookEntry { Price = x.Price, Size = x.Size })
                .ToList();
        }
        finally
        {
            _sem.Release();
        }
        // Counted on the copies after the lock is released; levels whose Price is null are left
        // out of these counts but stay in Bids and Offers.
        obs.NonNullBids = obs.Bids.Where(b => b.Price != null).Count();
        obs.NonNullOffers = obs.Offers.Where(o => o.Price != null).Count();
        return obs;
    }

    /// <summary>
    /// Builds the same snapshot shape as GetOrderBookSnapshot without taking _sem or checking
    /// StateValid, so it reflects whatever lists are current, which are empty after a reset.
    /// </summary>
    private OrderBookSnapshot GetSnapshotOfInvalidOrderbook()
    {
        return new OrderBookSnapshot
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
            Bids = _descendingOrderedBids.Select(x => new OrderBookEntry { Price = x.Price, Size = x.Size }).ToList(),
            Offers = _ascendingOrderedOffers.Select(x => new OrderBookEntry { Price = x.Price, Size = x.Size }).ToList()
        };
    }
}
