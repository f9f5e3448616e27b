/*
 * Keeps a price-level order book for one exchange symbol and holds each side in two forms: a
 * sorted linked list whose head is the best price, and a dictionary keyed by price for direct
 * lookup of a level. A full snapshot builds both sides and marks the book valid. Incremental
 * insert, update and delete calls then change the structures under the shared semaphore _sem and
 * stamp DateTimeUTC. A failed lookup, duplicate insert or crossed book calls
 * SetStateInvalidAndRefreshOrderBook, unless the call is a delete of a missing price and such
 * deletes are allowed. That call empties the book and asks the refresh callback for a new
 * snapshot. Until then every incremental call returns false and snapshots come back null.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Components.Orderbooks;

public class DoublyLinkedListDictionaryOrderBook : OrderBookBase
{
    /// <summary>
    /// Each side's list stays in the order of its comparer (_desc for bids, _asc for offers), so
    /// First is the best level. The dictionaries map the same levels by price, so updates and
    /// deletes find a level without walking the list.
    /// </summary>
    private SortedLinkedList<OrderBookEntry> _descendingOrderedBidsList 
        = null!;
    private SortedLinkedList<OrderBookEntry> _ascendingOrderedOffersList 
        = null!;

    private Dictionary<decimal, OrderBookEntry> _descendingOrderedBidsDict = null!;
    private Dictionary<decimal, OrderBookEntry> _ascendingOrderedOffersDict = null!;

    /// <summary>
    /// _bestBid and _bestOffer read the list heads and are null when a side is empty. The crossing
    /// checks compare them: a best bid of 100.5 and a best offer of 100.5 counts as crossed,
    /// because the check fails any offer at or below the best bid.
    /// </summary>
    private decimal? _bestBid => 
        _descendingOrderedBidsList.First?.Value.Price;
    
    private decimal? _bestOffer => 
        _ascendingOrderedOffersList.First?.Value.Price;

    public DoublyLinkedListDictionaryOrderBook(
        int bobId,
        ExchangeName exchangeName,
        ExchangeSite exchangeSite,
        string symbolExchange,
        ExchangeInstrumentKind exchangeInstrumentKind,
        string symbolSW,
        CurrencyType currencyType,
        bool allowDeleteThatIsNotInOrderBook,
        Func<UniqueExchangeSymbol, Task>? methodToRefreshOrderbook,
        ILogger? logger)
        : base(bobId, exchangeName, exchangeSite, symbolExchange, exchangeInstrumentKind, symbolSW, currencyType, allowDeleteThatIsNotInOrderBook, methodToRefreshOrderbook, logger)
    {
        SetOrderBookInitialState();
    }
    
    /// <summary>
    /// Replaces all four structures with empty ones, so OrderBookSize comes out 0 and DateTimeUTC
    /// is reset to DateTime.MinValue. It runs at construction and whenever the book is invalidated.
    /// </summary>
    private void SetOrderBookInitialState()
    {
        _ascendingOrderedOffersList = new SortedLinkedList<OrderBookEntry>();
        _descendingOrderedBidsList = new SortedLinkedList<OrderBookEntry>();

        _ascendingOrderedOffersDict = new Dictionary<decimal, OrderBookEntry>();
        _descendingOrderedBidsDict = new Dictionary<decimal, OrderBookEntry>();

        OrderBookSize = Math.Max(_descendingOrderedBidsList.Count, _ascendingOrderedOffersList.Count);
        DateTimeUTC   = DateTime.MinValue;
    }
    
    /// <summary>
    /// Does not check StateValid, because this is the call that makes the book valid again after an
    /// invalidation.
    /// </summary>
    public override async Task<bool> BootstrapOrderBookFromFullSnapShot(
        List<OrderBookEntry> bids, List<OrderBookEntry> offers, DateTime dateTimeUTC)
    {
        await _sem.WaitAsync();

        try
        {
            // List.Sort reorders the caller's lists in place. The linked list is built from every
            // sorted entry, while the dictionary skips entries without a price and, for a repeated
            // price, keeps only the first one through TryAdd.
            bids.Sort(_desc);
            _descendingOrderedBidsList = new SortedLinkedList<OrderBookEntry>(bids);
            _descendingOrderedBidsDict.Clear();
            
            foreach (var bid in bids)
                if (bid.Price.HasValue)
                    _descendingOrderedBidsDict.TryAdd(bid.Price.Value, bid);

            offers.Sort(_asc);
            _ascendingOrderedOffersList = new SortedLinkedList<OrderBookEntry>(offers);
            _ascendingOrderedOffersDict.Clear();

            foreach (var offer in offers)
                if (offer.Price.HasValue)
                    _ascendingOrderedOffersDict.TryAdd(offer.Price.Value, offer);

            // Crossing is checked only when both sides have a head. A crossed snapshot empties the
            // book again and leaves StateValid false.
            if (_bestOffer.HasValue && _bestBid.HasValue &&
                _bestOffer <= _bestBid)
            {
                await SetStateInvalidAndRefreshOrderBook(
                    $"Orderbook crossed internally. Best bid is {_bestBid.Value} and best offer is {_bestOffer.Value}");
                    
                return false;
            }

            DateTimeUTC = dateTimeUTC;
            // OrderBookSize is the count of the deeper side, e.g. 12 bids and 7 offers give 12.
            OrderBookSize = Math.Max(_descendingOrderedBidsList.Count, _ascendingOrderedOffersList.Count);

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
        // StateValid is checked before taking the lock, so messages that arrive while the book
        // waits for a refresh are dropped with false.
        if (!StateValid) return false;

        return await UpdateInternal(entry, _descendingOrderedBidsDict, dateTimeUTC);
    }

    public override async Task<bool> UpdateOffer(OrderBookEntry entry, DateTime dateTimeUTC)
    {
        if (!StateValid) return false;

        return await UpdateInternal(entry, _ascendingOrderedOffersDict, dateTimeUTC);
    }

    /// <summary>
    /// Only Size changes on the level found by price, so neither list needs reordering and no
    /// crossing check runs. A null or unknown price invalidates the book.
    /// </summary>
    private async Task<bool> UpdateInternal(
        OrderBookEntry entry, 
        Dictionary<decimal, OrderBookEntry> entries, 
        DateTime dateTimeUTC)
    {
        await _sem.WaitAsync();

        try
        {
            if (entry.Price is null || !entries.TryGetValue(entry.Price.Value, out var listEntry))
            {
                await SetStateInvalidAndRefreshOrderBook($"Could not update quantity at price {entry.Price}");
                return false;
            }

            listEntry.Size = entry.Size;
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
        if (!StateValid) return false;

        await _sem.WaitAsync();

        try
        {
            // TryAdd both rejects a duplicate price and registers the new level, so the dictionary
            // holds it before the list insert. The list insert uses the same comparer the bids
            // were sorted with, which keeps the head as the best bid.
            if (newEntry.Price is null || !_descendingOrderedBidsDict.TryAdd(newEntry.Price.Value, newEntry))
            {
                await SetStateInvalidAndRefreshOrderBook("Orderbook tried to insert bid that already exists.");
                return false;
            }

            _descendingOrderedBidsList.Insert(newEntry, _desc);

            // A new bid can only cross if an offer exists. The comparison uses the heads after
            // insertion, so a bid of 101 against a best offer of 101 invalidates the book.
            if (_ascendingOrderedOffersList.Count > 0 && _bestOffer <= _bestBid)
            {
                await SetStateInvalidAndRefreshOrderBook(
                    $"Orderbook crossed internally. Best bid is {_bestBid.ToString()} and best offer is {_bestOffer.ToString()}");
                return false;
            }

            DateTimeUTC = dateTimeUTC;

            OrderBookSize = Math.Max(_descendingOrderedBidsList.Count, _ascendingOrderedOffersList.Count);
        }
        finally
        {
            _sem.Release();
        }

        return true;
    }

    /// <summary>
    /// Mirrors InsertBid on the offer side, with _asc ordering and a crossing check that runs only
    /// when the bid list is non-empty.
    /// </summary>
    public override async Task<bool> InsertOffer(OrderBookEntry newEntry, DateTime dateTimeUTC)
    {
        if (!StateValid) return false;
        
        await _sem.WaitAsync();

        try
        {
            if (newEntry.Price is null || !_ascendingOrderedOffersDict.TryAdd(newEntry.Price.Value, newEntry))
            {
                await SetStateInvalidAndRefreshOrderBook("Orderbook tried to insert offer that already exists.");
                return false;
            }

            _ascendingOrderedOffersList.Insert(newEntry, _asc);

            if (_descendingOrderedBidsList.Count > 0 && _bestOffer <= _bestBid)
            {
                await SetStateInvalidAndRefreshOrderBook(
                    $"Orderbook crossed internally. Best bid is {_bestBid.ToString()} and best offer is {_bestOffer.ToString()}");
                return false;
            }

            DateTimeUTC = dateTimeUTC;

            OrderBookSize = Math.Max(_descendingOrderedBidsList.Count, _ascendingOrderedOffersList.Count);
        }
        finally
        {
            _sem.Release();
        }

        return true;
    }

    public override async Task<bool> DeleteBid(OrderBookEntry entry, DateTime dateTimeUTC)
    {
        if (!StateValid) return false;

        await _sem.WaitAsync();

        try
        {
            // A null price makes this condition false, so the call falls through and succeeds with
            // a new timestamp. If the dictionary removal succeeds but the list removal does not,
            // the dictionary entry is already gone when the failure branch runs.
            if (entry.Price is not null && (!_descendingOrderedBidsDict.Remove(entry.Price.Value, out var remove) ||
                !_descendingOrderedBidsList.Remove(remove)))
            {
                // With AllowDeleteThatIsNotInOrderBook set, a missing price counts as success, but
                // DateTimeUTC and OrderBookSize stay unchanged. The finally block still releases
                // _sem.
                if (AllowDeleteThatIsNotInOrderBook)
                    return true;
                
                await SetStateInvalidAndRefreshOrderBook($"Could not delete bid at price {entry.Price}");

                return false;
            }
            
            DateTimeUTC = dateTimeUTC;

            OrderBookSize = Math.Max(_descendingOrderedBidsList.Count, _ascendingOrderedOffersList.Count);
        }
        finally
        {
            _sem.Release();
        }

        return true;
    }

    /// <summary>
    /// Applies the same rules as DeleteBid to the offer dictionary and list.
    /// </summary>
    public override async Task<bool> DeleteOffer(OrderBookEntry entry, DateTime dateTimeUTC)
    {
        if (!StateValid) return false;

        await _sem.WaitAsync();

        try
        {
            if (entry.Price is not null && (!_ascendingOrderedOffersDict.Remove(entry.Price.Value, out var remove) ||
                !_ascendingOrderedOffersList.Remove(remove)))
            {
                if (AllowDeleteThatIsNotInOrderBook)
                    return true;
                
                await SetStateInvalidAndRefreshOrderBook($"Could not delete offer at price {entry.Price}");

                return false;
            }

            DateTimeUTC = dateTimeUTC;

            OrderBookSize = Math.Max(_descendingOrderedBidsList.Count, _ascendingOrderedOffersList.Count);
        }
        finally
        {
            _sem.Release();
        }

        return true;
    }

    public override async Task<bool> InsertOrUpdateBid(OrderBookEntry entry, DateTime dateTimeUTC)
    {
        if (!StateValid) return false;

        await _sem.WaitAsync();

        try
        {
            // An existing price only has its Size replaced and skips the crossing check. A new
            // price is added to both structures and then checked for crossing.
            if (entry.Price is not null && _descendingOrderedBidsDict.TryGetValue(entry.Price.Value, out var bid))
            {
                bid.Size = entry.Size;
                DateTimeUTC = dateTimeUTC;
            }
            else if (entry.Price is null || !_descendingOrderedBidsDict.TryAdd(entry.Price.Value, entry))
            {
                // Because the lookup just missed while the lock was held, this branch is reached
                // when the price is null.
                await SetStateInvalidAndRefreshOrderBook($"Orderbook tried to insert bid that already exists.");
                return false;
            }
            else
            {
                _descendingOrderedBidsList.Insert(entry, _desc);
                DateTimeUTC = dateTimeUTC;

                if (_ascendingOrderedOffersList.Count > 0 && _bestOffer <= _bestBid)
                {
                    await SetStateInvalidAndRefreshOrderBook(
                        $"Orderbook crossed internally. Best bid is {_bestBid.ToString()} and best offer is {_bestOffer.ToString()}");
                    return false;
                }
            }

            // OrderBookSize is refreshed on both the update path and the insert path.
            OrderBookSize = Math.Max(_descendingOrderedBidsList.Count, _ascendingOrderedOffersList.Count);
        }
        finally
        {
            _sem.Release();
        }

        return true;
    }

    /// <summary>
    /// Mirrors InsertOrUpdateBid for offers, using _asc and checking crossing only when bids exist.
    /// </summary>
    public override async Task<bool> InsertOrUpdateOffer(OrderBookEntry entry, DateTime dateTimeUTC)
    {
        if (!StateValid) return false;

        await _sem.WaitAsync();

        try
        {
            if (entry.Price is not null && _ascendingOrderedOffersDict.TryGetValue(entry.Price.Value, out var offer))
            {
                offer.Size = entry.Size;
                DateTimeUTC = dateTimeUTC;
            }
            else if (entry.Price is null || !_ascendingOrderedOffersDict.TryAdd(entry.Price.Value, entry))
            {
                await SetStateInvalidAndRefreshOrderBook("Orderbook tried to insert offer that already exists.");
                return false;
            }
            else
            {
                _ascendingOrderedOffersList.Insert(entry, _asc);
                DateTimeUTC = dateTimeUTC;

                if (_descendingOrderedBidsList.Count > 0 && _bestOffer <= _bestBid)
                {
                    await SetStateInvalidAndRefreshOrderBook(
                        $"Orderbook crossed internally. Best bid is {_bestBid.ToString()} and best offer is {_bestOffer.ToString()}");
                    return false;
                }
            }

            OrderBookSize = Math.Max(_descendingOrderedBidsList.Count, _ascendingOrderedOffersList.Count);
        }
        finally
        {
            _sem.Release();
        }

        return true;
    }

    /// <summary>
    /// Called from inside the locked sections of the other methods, so it does not wait on _sem
    /// itself. It clears all levels before awaiting the refresh callback, which receives the
    /// exchange symbol and instrument kind. With no callback, the book stays empty and invalid
    /// until the next bootstrap.
    /// </summary>
    public override async Task SetStateInvalidAndRefreshOrderBook(string reason)
    {
        StateValid = false;
        SetOrderBookInitialState();

        var uniqueSymbol = new UniqueExchangeSymbol(SymbolExchange, ExchangeInstrumentKind);

        if (_methodToRefreshOrderbook is not null)
            await _methodToRefreshOrderbook(uniqueSymbol);
    }

    public override async Task<OrderBookSnapshot?> GetOrderBookSnapshot()
    {
        // The descriptive fields, including OrderBookSize, are filled before the lock is taken.
        // The levels and the timestamp are read under it.
        var obs = new OrderBookSnapshot
        {
            BobId                  = BobId,
            ExchangeName           = ExchangeName,
            ExchangeSite           = ExchangeSite,
            SymbolExchange         = SymbolExchange,
            ExchangeInstrumentKind = ExchangeInstrumentKind,
            SymbolSW               = SymbolSW,
            OrderBookSize          = OrderBookSize,
            CurrencyType           = CurrencyType
        };

        await _sem.WaitAsync();

        try
        {
            if (!StateValid)
                return null;
            
            obs.DateTimeUTC = DateTimeUTC;

            // Each level is copied into a new OrderBookEntry, so later Size changes on the book's
            // own levels do not show in the returned snapshot.
            obs.Bids = _descendingOrderedBidsList.Select(x => new OrderBookEntry{ Price = x.Price, Size = x.Size }).ToList();
            obs.Offers = _ascendingOrderedOffersList.Select(x => new OrderBookEntry { Price = x.Price, Size = x.Size }).ToList();
        }
        finally
        {
            _sem.Release();
        }

        // These counts are taken on the copies after the lock is released. Entries without a price
        // can reach the bid and offer lists through a bootstrap snapshot.
        obs.NonNullBids = obs.Bids.Where(b => b.Price is not null).Count();
        obs.NonNullOffers = obs.Offers.Where(o => o.Price is not null).Count();

        return obs;
    }
}
