/*
 * Keeps a depth-capped order book of bid and offer price levels for one exchange symbol. Each side
 * is held twice: in a FixedSizeSortedLinkedList, whose order gives the best price from its first
 * node, and in a Dictionary from price to the same OrderBookEntry object, so a size changed
 * through the dictionary also shows in the list. A full snapshot fills both sides and sets
 * StateValid. Until then every insert, update and delete returns false, and each one runs while
 * holding _sem. A missing price, a duplicate insert or a crossed book calls
 * SetStateInvalidAndRefreshOrderBook, which empties both sides and hands the symbol to the refresh
 * callback to get a new snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Components.Orderbooks
{
    public class FixedSizedDoublyLinkedListDictionaryOrderBook : OrderBookBase
    {
        /// <summary>
        /// Sorted with the _desc and _asc comparers on insert, and their first nodes are read as
        /// the best bid and best offer.
        /// </summary>
        private FixedSizeSortedLinkedList<OrderBookEntry> _descendingOrderedBidsList;
        private FixedSizeSortedLinkedList<OrderBookEntry> _ascendingOrderedOffersList;

        /// <summary>
        /// Price-keyed views of the same entry objects held in the lists, used to find a level
        /// without walking the list.
        /// </summary>
        private Dictionary<decimal, OrderBookEntry> _descendingOrderedBidsDict;
        private Dictionary<decimal, OrderBookEntry> _ascendingOrderedOffersDict;

        /// <summary>
        /// Null when a side is empty. The lifted comparison `_bestOffer &lt;= _bestBid` is then
        /// false, so an empty side never counts as crossed.
        /// </summary>
        private decimal? _bestBid => _descendingOrderedBidsList.First?.Value.Price;
        private decimal? _bestOffer => _ascendingOrderedOffersList.First?.Value.Price;

        /// <summary>
        /// When true, an InsertOrUpdate that makes the best bid equal the best offer drops the
        /// opposite side's top level instead of invalidating the book.
        /// </summary>
        private bool _removeBestBidOrOfferWhenEqual;

        /// <summary>
        /// Fixed list capacity; OrderBookSize instead follows the current depth after each change.
        /// </summary>
        private readonly int _orderBookCapacity;


        // sets the size and the initial state.
        public FixedSizedDoublyLinkedListDictionaryOrderBook(
            int bobId,
            ExchangeName exchangeName,
            ExchangeSite exchangeSite,
            string symbolExchange,
            ExchangeInstrumentKind exchangeInstrumentKind,
            string symbolSW,
            int orderBookSize,
            CurrencyType currencyType,
            bool allowDeleteThatIsNotInOrderBook,
            Func<UniqueExchangeSymbol, Task> methodToRefreshOrderbook,
            ILogger logger,
            bool removeBestBidOrOfferWhenEqual = false
            )
            : base(bobId, exchangeName, exchangeSite, symbolExchange, exchangeInstrumentKind, symbolSW, currencyType, allowDeleteThatIsNotInOrderBook, methodToRefreshOrderbook, logger)
        {
            if (orderBookSize <= 0)
                throw new ArgumentException("Orderbook size must be greater than 0");

            // Starts out equal to the capacity and is later replaced by the deeper side's count.
            OrderBookSize = orderBookSize;
            _orderBookCapacity = orderBookSize;
            _removeBestBidOrOfferWhenEqual = removeBestBidOrOfferWhenEqual;
            // Builds empty structures only; StateValid is not set here, so updates are refused
            // until a snapshot is bootstrapped.
            SetOrderBookInitialState();
        }

        private void SetOrderBookInitialState()
        {
            _ascendingOrderedOffersList = new FixedSizeSortedLinkedList<OrderBookEntry>(_orderBookCapacity);
            _descendingOrderedBidsList = new FixedSizeSortedLinkedList<OrderBookEntry>(_orderBookCapacity);

            _ascendingOrderedOffersDict = new Dictionary<decimal, OrderBookEntry>();
            _descendingOrderedBidsDict = new Dictionary<decimal, OrderBookEntry>();


            // DateTime.MinValue marks a book that holds no data yet.
            DateTimeUTC = DateTime.MinValue;
        }

        /// <summary>
        /// Inserting into a full list makes it drop its last node, but the dictionary still holds
        /// that entry. This removes every key whose entry is no longer in the list, matched by
        /// OrderBookEntry equality. Example: capacity 3, bids 10, 9, 8, then insert 9.5 gives 10,
        /// 9.5, 9, and the key 8 is removed. The keys are copied with ToList first because a
        /// dictionary can't be changed while it is being enumerated.
        /// </summary>
        private static void RemoveEntriesNotInList(Dictionary<decimal, OrderBookEntry> dict, FixedSizeSortedLinkedList<OrderBookEntry> list)
        {
            var kept = new HashSet<OrderBookEntry>(list);
            foreach (var price in dict.Where(kv => !kept.Contains(kv.Value)).Select(kv => kv.Key).ToList())
                _ = dict.Remove(price);
        }

        /// <summary>
        /// Replaces both sides from a full snapshot. Sort reorders the caller's lists in place, and
        /// the list constructor keeps that order as it is, without calling Insert.
        /// </summary>
        public async override Task<bool> BootstrapOrderBookFromFullSnapShot(List<OrderBookEntry> bids, List<OrderBookEntry> offers, DateTime dateTimeUTC)
        {
            await _sem.WaitAsync();
            try
            {
                // Sort before trimming, so the levels kept are the first configured size in _desc
                // order.
                bids.Sort(_desc);
                if (bids.Count > _orderBookCapacity)
                    bids = bids.Take(_orderBookCapacity).ToList();

                _descendingOrderedBidsList = new FixedSizeSortedLinkedList<OrderBookEntry>(bids, _orderBookCapacity); ;
                _descendingOrderedBidsDict = new Dictionary<decimal, OrderBookEntry>();
                // If two bids share a price, the list keeps both but the dictionary keeps only the
                // first one, because TryAdd skips the second. An entry with no price goes into the
                // list but not the dictionary.
                foreach (var bid in bids)
                {
                    // TryAdd() returns true if the key value pair was added. 
                    // False if the key already exists
                    if (bid.Price.HasValue)
                        _ = _descendingOrderedBidsDict.TryAdd(bid.Price.Value, bid);
                }


                offers.Sort(_asc);
                if (offers.Count > _orderBookCapacity)
                    offers = offers.Take(_orderBookCapacity).ToList();

                _ascendingOrderedOffersList = new FixedSizeSortedLinkedList<OrderBookEntry>(offers, _orderBookCapacity);
                _ascendingOrderedOffersDict = new Dictionary<decimal, OrderBookEntry>();
                foreach (var offer in offers)
                {
                    if (offer.Price.HasValue)
                        _ = _ascendingOrderedOffersDict.TryAdd(offer.Price.Value, offer);
                }


                // Checked only when both sides have levels. An equal bid and offer counts as
                // crossed here, whatever _removeBestBidOrOfferWhenEqual is set to.
                if (_bestOffer.HasValue && _bestBid.HasValue)
                {
                    if (_bestOffer.Value <= _bestBid.Value)
                    {
                        await SetStateInvalidAndRefreshOrderBook("Orderbook crossed internally. Best bid is " + _bestBid.Value.ToString() + " and best offer is " + _bestOffer.Value.ToString());
                        return false;
                    }
                }

                DateTimeUTC = dateTimeUTC;
                // Depth is reported as the deeper side, e.g. 5 bids and 3 offers gives 5.
                OrderBookSize = Math.Max(_descendingOrderedBidsList.Count, _ascendingOrderedOffersList.Count);
                // Set last, so a crossed snapshot returns false with StateValid still false.
                StateValid = true;

            }
            finally
            {
                _ = _sem.Release();
            }
            return true;
        }

        public async override Task<bool> UpdateBid(OrderBookEntry entry, DateTime dateTimeUTC)
        {
            if (!StateValid)
                return false;
            // Both sides share UpdateInternal; only the dictionary passed in decides which side is
            // changed.
            return await UpdateInternal(entry, _descendingOrderedBidsDict, dateTimeUTC);
        }

        public async override Task<bool> UpdateOffer(OrderBookEntry entry, DateTime dateTimeUTC)
        {
            if (!StateValid)
                return false;
            return await UpdateInternal(entry, _ascendingOrderedOffersDict, dateTimeUTC);
        }

        /// <summary>
        /// Changes only the size of an existing level. A price that is not in the dictionary, or an
        /// entry with no price, invalidates the book.
        /// </summary>
        private async Task<bool> UpdateInternal(OrderBookEntry entry, Dictionary<decimal, OrderBookEntry> entries, DateTime dateTimeUTC)
        {
            await _sem.WaitAsync();
            try
            {
                if (entry.Price != null && entries.TryGetValue(entry.Price.Value, out var orderBookEntry))
                {
                    // Writes to the shared object, so the list sees the new size too. The price
                    // does not change, so the list needs no re-sorting, and a size of zero stays
                    // in the book as a level.
                    orderBookEntry.Size = entry.Size;

                }
                else
                {
                    await SetStateInvalidAndRefreshOrderBook("Could not update quantity at price " + entry.Price.ToString());
                    return false;
                }

                DateTimeUTC = dateTimeUTC;
            }
            finally
            {
                _ = _sem.Release();
            }
            return true;
        }

        public async override Task<bool> InsertBid(OrderBookEntry newEntry, DateTime dateTimeUTC)
        {
            if (!StateValid)
                return false;

            await _sem.WaitAsync();
            try
            {
                // TryAdd does the lookup and the insert in one step. A price that already exists,
                // or an entry with no price, takes the else branch and invalidates the book.
                if (newEntry.Price != null && _descendingOrderedBidsDict.TryAdd(newEntry.Price.Value, newEntry))
                {
                    // Read before Insert, because Insert trims the list back to capacity. Only a
                    // list that was already full can lose a node that the dictionary still refers
                    // to.
                    var bidsWereFull = _descendingOrderedBidsList.Count >= _orderBookCapacity;
                    _descendingOrderedBidsList.Insert(newEntry, _desc);
                    if (bidsWereFull)
                        RemoveEntriesNotInList(_descendingOrderedBidsDict, _descendingOrderedBidsList);
                }
                else
                {
                    await SetStateInvalidAndRefreshOrderBook("Orderbook tried to insert bid that already exists.");
                    return false;
                }

                // The new bid may now be at or above the best offer, e.g. a bid at 101 against a
                // best offer of 100, which invalidates the book.
                if (_ascendingOrderedOffersList.Count > 0)
                {
                    if (_bestOffer <= _bestBid)
                    {
                        await SetStateInvalidAndRefreshOrderBook("Orderbook crossed internally. Best bid is " + _bestBid.ToString() + " and best offer is " + _bestOffer.ToString());
                        return false;
                    }
                }

                DateTimeUTC = dateTimeUTC;
                OrderBookSize = Math.Max(_descendingOrderedBidsList.Count, _ascendingOrderedOffersList.Count);
            }
            finally
            {
                _ = _sem.Release();
            }
            return true;
        }

        public async override Task<bool> InsertOffer(OrderBookEntry newEntry, DateTime dateTimeUTC)
        {
            if (!StateValid)
                return false;

            await _sem.WaitAsync();
            try
            {
                // Same flow as InsertBid, applied to the offer structures with the _asc comparer.
                if (newEntry.Price != null && _ascendingOrderedOffersDict.TryAdd(newEntry.Price.Value, newEntry))
                {
                    var offersWereFull = _ascendingOrderedOffersList.Count >= _orderBookCapacity;
                    _ascendingOrderedOffersList.Insert(newEntry, _asc);
                    if (offersWereFull)
                        RemoveEntriesNotInList(_ascendingOrderedOffersDict, _ascendingOrderedOffersList);
                }
                else
                {
                    await SetStateInvalidAndRefreshOrderBook("Orderbook tried to insert offer that already exists.");
                    return false;
                }


                // A new offer at or below the best bid crosses the book.
                if (_descendingOrderedBidsList.Count > 0)
                {
                    if (_bestOffer <= _bestBid)
                    {
                        await SetStateInvalidAndRefreshOrderBook("Orderbook crossed internally. Best bid is " + _bestBid.ToString() + " and best offer is " + _bestOffer.ToString());
                        return false;
                    }

                }

                DateTimeUTC = dateTimeUTC;
                OrderBookSize = Math.Max(_descendingOrderedBidsList.Count, _ascendingOrderedOffersList.Count);
            }
            finally
            {
                _ = _sem.Release();
            }
            return true;
        }

        public async override Task<bool> DeleteBid(OrderBookEntry entry, DateTime dateTimeUTC)
        {
            if (!StateValid)
                return false;
            await _sem.WaitAsync();
            try
            {
                // The list removal runs only if the dictionary removal worked, and it uses the
                // dictionary's stored object. An entry with no price skips the whole test, so the
                // call removes nothing and still returns true with a new timestamp.
                if (entry.Price.HasValue && (!_descendingOrderedBidsDict.Remove(entry.Price.Value, out var orderBookEntry) || !_descendingOrderedBidsList.Remove(orderBookEntry)))
                {
                    // A level that can't be found may be ignored. The call then returns true
                    // without changing the timestamp or the depth.
                    if (AllowDeleteThatIsNotInOrderBook)
                        return true;
                    await SetStateInvalidAndRefreshOrderBook("Could not delete bid at price " + entry.Price.ToString());
                    return false;
                }
                DateTimeUTC = dateTimeUTC;
                OrderBookSize = Math.Max(_descendingOrderedBidsList.Count, _ascendingOrderedOffersList.Count);
            }
            finally
            {
                _ = _sem.Release();
            }
            return true;
        }

        public async override Task<bool> DeleteOffer(OrderBookEntry entry, DateTime dateTimeUTC)
        {
            if (!StateValid)
                return false;

            await _sem.WaitAsync();
            try
            {
                // Same short-circuit order as DeleteBid: the dictionary is updated first, then the
                // list.
                if (entry.Price.HasValue && (!_ascendingOrderedOffersDict.Remove(entry.Price.Value, out var orderBookEntry) || !_ascendingOrderedOffersList.Remove(orderBookEntry)))
                {
                    if (AllowDeleteThatIsNotInOrderBook)
                        return true;

                    await SetStateInvalidAndRefreshOrderBook("Could not delete offer at price " + entry.Price.ToString());
                    return false;
                }

                DateTimeUTC = dateTimeUTC;
                OrderBookSize = Math.Max(_descendingOrderedBidsList.Count, _ascendingOrderedOffersList.Count);
            }
            finally
            {
                _ = _sem.Release();
            }
            return true;
        }


        /// <summary>
        /// Updates the size at an existing price without checking for a crossed book. A new price
        /// is inserted and only then checked against the offers.
        /// </summary>
        public async override Task<bool> InsertOrUpdateBid(OrderBookEntry entry, DateTime dateTimeUTC)
        {
            if (!StateValid)
                return false;

            await _sem.WaitAsync();
            try
            {
                if (entry.Price != null && _descendingOrderedBidsDict.TryGetValue(entry.Price.Value, out var orderBookEntry))
                {
                    // update size
                    orderBookEntry.Size = entry.Size;
                    DateTimeUTC = dateTimeUTC;
                }
                else
                {
                    // Reached when the price is missing or absent. An entry with no price fails
                    // here too and invalidates the book.
                    if (entry.Price != null && _descendingOrderedBidsDict.TryAdd(entry.Price.Value, entry))
                    {
                        // Unlike InsertBid, this doesn't prune the dictionary when Insert trims
                        // the list at capacity.
                        _descendingOrderedBidsList.Insert(entry, _desc);
                        DateTimeUTC = dateTimeUTC;
                    }
                    else
                    {
                        await SetStateInvalidAndRefreshOrderBook("Orderbook tried to insert bid that already exists.");
                        return false;
                    }

                    if (_ascendingOrderedOffersList.Count > 0)
                    {
                        if (_bestOffer <= _bestBid)
                        {
                            // Example: the best bid becomes 100 and the best offer is 100. With
                            // the option set, the offer level at 100 is removed from the list and
                            // the dictionary, and the book stays valid. A best offer of 99 still
                            // invalidates it.
                            if (_bestOffer == _bestBid && _removeBestBidOrOfferWhenEqual)
                            {
                                var removedOffer = _ascendingOrderedOffersList.First.Value;
                                _ascendingOrderedOffersList.RemoveFirst();
                                _ = _ascendingOrderedOffersDict.Remove(removedOffer.Price.Value);
                            }
                            else
                            {
                                await SetStateInvalidAndRefreshOrderBook("Orderbook crossed internally. Best bid is " + _bestBid.ToString() + " and best offer is " + _bestOffer.ToString());
                                return false;
                            }
                        }
                    }
                }

                // Recomputed after an update or an insert, including after the opposite side loses
                // a level.
                OrderBookSize = Math.Max(_descendingOrderedBidsList.Count, _ascendingOrderedOffersList.Count);
            }
            finally
            {
                _ = _sem.Release();
            }
            return true;
        }

        public async override Task<bool> InsertOrUpdateOffer(OrderBookEntry entry, DateTime dateTimeUTC)
        {
            if (!StateValid)
                return false;

            await _sem.WaitAsync();
            try
            {
                // Mirrors InsertOrUpdateBid on the offer side, and on equal prices it drops the
                // best bid instead.
                if (entry.Price != null && _ascendingOrderedOffersDict.TryGetValue(entry.Price.Value, out var orderBookEntry))
                {
                    //update size
                    orderBookEntry.Size = entry.Size;
                    DateTimeUTC = dateTimeUTC;
                }
                else
                {
                    if (entry.Price != null && _ascendingOrderedOffersDict.TryAdd(entry.Price.Value, entry))
                    {
                        _ascendingOrderedOffersList.Insert(entry, _asc);
                        DateTimeUTC = dateTimeUTC;
                    }
                    else
                    {
                        await SetStateInvalidAndRefreshOrderBook("Orderbook tried to insert offer that already exists.");
                        return false;
                    }



                    if (_descendingOrderedBidsList.Count > 0)
                    {
                        if (_bestOffer <= _bestBid)
                        {
                            // On equal prices with the option set, only the top bid level is
                            // removed, from both the list and the dictionary.
                            if (_bestOffer == _bestBid && _removeBestBidOrOfferWhenEqual)
                            {
                                var removedBid = _descendingOrderedBidsList.First.Value;
                                _descendingOrderedBidsList.RemoveFirst();
                                _ = _descendingOrderedBidsDict.Remove(removedBid.Price.Value);
                            }
                            else
                            {
                                await SetStateInvalidAndRefreshOrderBook("Orderbook crossed internally. Best bid is " + _bestBid.ToString() + " and best offer is " + _bestOffer.ToString());
                                return false;
                            }
                        }

                    }
                }

                OrderBookSize = Math.Max(_descendingOrderedBidsList.Count, _ascendingOrderedOffersList.Count);
            }
            finally
            {
                _ = _sem.Release();
            }
            return true;
        }


        /// <summary>
        /// Callers run this while they hold _sem, and it doesn't take _sem itself. It clears both
        /// sides, and the refresh callback is awaited while that lock is still held.
        /// </summary>
        public async override Task SetStateInvalidAndRefreshOrderBook(string reason)
        {
            StateValid = false;
            SetOrderBookInitialState();
            var uniqueExchangeSymbol = new UniqueExchangeSymbol(SymbolExchange, ExchangeInstrumentKind);
            // Copied to a local so that the null check and the call use the same delegate.
            var refreshOrderbook = _methodToRefreshOrderbook;
            if (refreshOrderbook != null)
                await refreshOrderbook(uniqueExchangeSymbol);
        }

        /// <summary>
        /// Header fields are set before the lock is taken. The method returns null while the book
        /// is invalid.
        /// </summary>
        public async override Task<OrderBookSnapshot> GetOrderBookSnapshot()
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
                    return null;

                obs.DateTimeUTC = DateTimeUTC;

                // New entry objects are built so the caller can't change the book's own levels.
                // The bids come out in list order, best first.
                obs.Bids =  this._descendingOrderedBidsList.Select(x => new OrderBookEntry { Price = x.Price, Size = x.Size }).ToList();
                obs.Offers =  this._ascendingOrderedOffersList.Select(x => new OrderBookEntry { Price = x.Price, Size = x.Size }).ToList();
            }
            finally
            {
                _ = _sem.Release();
            }
            // Counted on the copies after the lock is released, so later book changes don't affect
            // the counts.
            obs.NonNullBids = obs.Bids.Where(b => b.Price.HasValue).Count();
            obs.NonNullOffers = obs.Offers.Where(o => o.Price.HasValue).Count();

            return obs;
        }

    }
}
