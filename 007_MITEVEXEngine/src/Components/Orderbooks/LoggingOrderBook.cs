/*
 * Keeps a sorted bid and offer book that also records a copy of each incoming message, and writes
 * the collected records to a file once a configured count is reached. A full snapshot rebuilds
 * both lists, checks that they do not cross and sets StateValid; every incremental method first
 * rejects work while StateValid is false. The insert, delete and insert-or-update methods hold the
 * shared semaphore while they record through AddEntry and change the lists, DateTimeUTC and
 * OrderBookSize. After a successful write, _dataSaved stops all further recording.
 */
using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using MITEVEX.Core.Utilities;
using MITEVEX.Utilities.FilePathService;
using System.Runtime.CompilerServices;


namespace MITEVEX.Engine.Components.Orderbooks
{
    public class LoggingOrderBook : ListOrderBook
    {
        /// <summary>
        /// All records in arrival order, snapshot and single-entry alike; the list grows until the
        /// write and is never cleared here, so the file holds everything recorded since
        /// construction.
        /// </summary>
        private List<PersistedOrderBookData> _data = new();
        /// <summary>
        /// Threshold on _data.Count, checked only in AddEntry; e.g. with 10000, the first AddEntry
        /// call that leaves 10000 or more records triggers the write.
        /// </summary>
        private int _numberOfMessagesToSave;
        /// <summary>
        /// Becomes true only after a successful write; while it is false and the count is past the
        /// threshold, each AddEntry call tries the write again.
        /// </summary>
        private bool _dataSaved = false;


        public LoggingOrderBook(int numberOfMessagesToSave, int bobId, ExchangeName exchangeName, ExchangeSite exchangeSite, string symbolExchange, ExchangeInstrumentKind exchangeInstrumentKind, string symbolSW, CurrencyType currencyType, bool allowDeleteThatIsNotInOrderBook, Func<UniqueExchangeSymbol, Task> methodToRefreshOrderbook, ILogger logger) : base(bobId, exchangeName, exchangeSite, symbolExchange, exchangeInstrumentKind, symbolSW, currencyType, allowDeleteThatIsNotInOrderBook, methodToRefreshOrderbook, logger)
        {
            SetOrderBookInitialState();
            _numberOfMessagesToSave = numberOfMessagesToSave;
        }


        /// <summary>
        /// The passed lists become the book's own lists and are sorted in place. The snapshot
        /// record holds copies of these levels, so later changes to the book do not alter it.
        /// </summary>
        public override async Task<bool> BootstrapOrderBookFromFullSnapShot(List<OrderBookEntry> bids, List<OrderBookEntry> offers, DateTime dateTimeUTC)
        {
            // Held across the list swap, the sort and the cross check, so no incremental update
            // sees a half-built book.
            await _sem.WaitAsync();

            try
            {
                DateTimeUTC = dateTimeUTC;

                _descendingOrderedBids = bids;

                // Sorting puts the highest bid at index 0 and unpriced entries at the end; the
                // offer sort below puts the lowest offer first.
                _descendingOrderedBids.Sort(_desc);

                _ascendingOrderedOffers = offers;

                _ascendingOrderedOffers.Sort(_asc);


                // Both lists must be non-empty, because index 0 is read without a count check; an
                // empty side throws and the finally still releases the semaphore. If a best entry
                // has no price, the lifted comparison is false and the book is not treated as
                // crossed. E.g. a best bid of 100 and best offer of 100.5 pass; an offer of 100
                // fails.
                if (_ascendingOrderedOffers[0].Price <= _descendingOrderedBids[0].Price)
                {
                    await SetStateInvalidAndRefreshOrderBook("Orderbook crossed internally. Best bid is " + _descendingOrderedBids[0].Price.ToString() + " and best offer is " + _ascendingOrderedOffers[0].Price.ToString());
                    // This method does not set StateValid on this path, and no snapshot record is
                    // made.
                    return false;
                }

                // Recorded only after the cross check passes. This record does not run the
                // save-threshold check, which happens only in AddEntry.
                AddSnapshot(bids.Select(b => new OrderBookEntry { Price = b.Price, Size = b.Size }).ToList(), offers.Select(o => new OrderBookEntry { Price = o.Price, Size = o.Size }).ToList(), dateTimeUTC);

                // Depth of the deeper side, e.g. 12 bids and 8 offers give 12.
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
            if (!StateValid)
                return false;

            // The entry is recorded before UpdateInternal runs, so the record stays even when the
            // update then fails; this method does not take _sem itself before recording.
            await AddEntry(entry, dateTimeUTC);

            return await UpdateInternal(entry, _descendingOrderedBids, dateTimeUTC);
        }

        public override async Task<bool> UpdateOffer(OrderBookEntry entry, DateTime dateTimeUTC)
        {
            if (!StateValid)
                return false;

            await AddEntry(entry, dateTimeUTC);

            return await UpdateInternal(entry, _ascendingOrderedOffers, dateTimeUTC);
        }


        public override async Task<bool> InsertBid(OrderBookEntry newEntry, DateTime dateTimeUTC)
        {
            // Checked before the semaphore is taken, so messages for an invalid book are neither
            // applied nor recorded.
            if (!StateValid)
                return false;

            await _sem.WaitAsync();

            try
            {
                // Recorded under the semaphore, so the record order follows the order in which
                // inserts are applied.
                await AddEntry(newEntry, dateTimeUTC);

                // The caller's object is stored, not a copy, and no existing level at the same
                // price is merged, so two entries can share a price.
                _descendingOrderedBids.Add(newEntry);

                // The whole list is re-sorted after each add to restore best-first order.
                _descendingOrderedBids.Sort(_desc);
                DateTimeUTC = dateTimeUTC;

                // The cross check runs only when the offer side has levels; it compares the best
                // bid after sorting, whichever entry was just added.
                if (_ascendingOrderedOffers.Count > 0)
                {
                    if (_ascendingOrderedOffers[0].Price <= _descendingOrderedBids[0].Price)
                    {
                        await SetStateInvalidAndRefreshOrderBook("Orderbook crossed internally. Best bid is " + _descendingOrderedBids[0].Price.ToString() + " and best offer is " + _ascendingOrderedOffers[0].Price.ToString());
                        // Returns before OrderBookSize is updated, and the crossing entry stays in
                        // the list.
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
                return false;

            await _sem.WaitAsync();

            try
            {
                await AddEntry(newEntry, dateTimeUTC);

                _ascendingOrderedOffers.Add(newEntry);

                _ascendingOrderedOffers.Sort(_asc);
                DateTimeUTC = dateTimeUTC;

                // Same cross check as in InsertBid, here guarded by the bid side being non-empty.
                if (_descendingOrderedBids.Count > 0)
                {
                    if (_ascendingOrderedOffers[0].Price <= _descendingOrderedBids[0].Price)
                    {
                        await SetStateInvalidAndRefreshOrderBook("Orderbook crossed internally. Best bid is " + _descendingOrderedBids[0].Price.ToString() + " and best offer is " + _ascendingOrderedOffers[0].Price.ToString());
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
                return false;

            await _sem.WaitAsync();


            try
            {
                await AddEntry(entry, dateTimeUTC);

                // Matches by price only and takes the first hit; a null price matches the first
                // unpriced level, since lifted equality treats two nulls as equal.
                OrderBookEntry existing = _descendingOrderedBids.Where(b => b.Price == entry.Price).FirstOrDefault();

                if (existing == null)
                {
                    // When configured, a missing level counts as success without changing
                    // DateTimeUTC or OrderBookSize.
                    if (AllowDeleteThatIsNotInOrderBook)
                        return true;

                    await SetStateInvalidAndRefreshOrderBook("Could not delete bid at price " + entry.Price.ToString());
                    return false;
                }
                else
                {
                    _descendingOrderedBids.Remove(existing);
                    _descendingOrderedBids.Sort(_desc);
                    DateTimeUTC = dateTimeUTC;
                }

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
                return false;

            await _sem.WaitAsync();


            try
            {
                await AddEntry(entry, dateTimeUTC);

                // Same price-only match as in DeleteBid, on the offer list.
                OrderBookEntry existing = _ascendingOrderedOffers.Where(b => b.Price == entry.Price).FirstOrDefault();

                if (existing == null)
                {
                    if (AllowDeleteThatIsNotInOrderBook)
                        return true;

                    await SetStateInvalidAndRefreshOrderBook("Could not delete offer at price " + entry.Price.ToString());
                    return false;
                }
                else
                {
                    _ascendingOrderedOffers.Remove(existing);
                    _ascendingOrderedOffers.Sort(_asc);
                    DateTimeUTC = dateTimeUTC;
                }

                OrderBookSize = Math.Max(_descendingOrderedBids.Count, _ascendingOrderedOffers.Count);
            }
            finally
            {
                _sem.Release();
            }


            return true;
        }

        public override async Task<bool> InsertOrUpdateBid(OrderBookEntry entry, DateTime dateTimeUTC)
        {
            if (!StateValid)
                return false;


            await _sem.WaitAsync();

            try
            {
                await AddEntry(entry, dateTimeUTC);

                OrderBookEntry existing = _descendingOrderedBids.Where(b => b.Price == entry.Price).FirstOrDefault();

                // The held entry's Size is overwritten in place; the price is unchanged, so no
                // re-sort is needed. A size of zero is stored rather than treated as a delete, and
                // no crossed-book check runs in this method.
                if (existing != null)
                {
                    existing.Size = entry.Size;
                    DateTimeUTC = dateTimeUTC;
                }
                else
                {
                    _descendingOrderedBids.Add(entry);
                    _descendingOrderedBids.Sort(_desc);
                    DateTimeUTC = dateTimeUTC;
                }

                OrderBookSize = Math.Max(_descendingOrderedBids.Count, _ascendingOrderedOffers.Count);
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
                return false;


            await _sem.WaitAsync();

            try
            {
                await AddEntry(entry, dateTimeUTC);

                OrderBookEntry existing = _ascendingOrderedOffers.Where(b => b.Price == entry.Price).FirstOrDefault();

                if (existing != null)
                {
                    existing.Size = entry.Size;
                    DateTimeUTC = dateTimeUTC;
                }
                else
                {
                    _ascendingOrderedOffers.Add(entry);
                    _ascendingOrderedOffers.Sort(_asc);
                    DateTimeUTC = dateTimeUTC;
                }

                OrderBookSize = Math.Max(_descendingOrderedBids.Count, _ascendingOrderedOffers.Count);
            }
            finally
            {
                _sem.Release();
            }


            return true;
        }

        private void AddSnapshot(List<OrderBookEntry> bids, List<OrderBookEntry> offers, DateTime dateTimeUTC)
        {
            // Action is the fixed text Snapshot, and both sides are kept whole in one record.
            _data.Add(new PersistedOrderBookData() { ExchangeName = ExchangeName, SymbolExchange = SymbolExchange, ExchangeInstrumentKind = ExchangeInstrumentKind, SymbolSW = SymbolSW, Action = "Snapshot", Bids = bids, Offers = offers, DateTimeUTC = dateTimeUTC });
        }

        /// <summary>
        /// CallerMemberName stores the calling public method's name, e.g. InsertBid, as the
        /// record's Action, so each record shows which operation produced it.
        /// </summary>
        private async Task AddEntry(OrderBookEntry entry, DateTime dateTimeUTC, [CallerMemberName] string callingMemberName = "")
        {
            // Nothing is recorded after the file has been written.
            if (_dataSaved)
                return;

            _data.Add(new PersistedOrderBookData() { ExchangeName = ExchangeName, SymbolExchange = SymbolExchange, ExchangeInstrumentKind = ExchangeInstrumentKind, SymbolSW = SymbolSW, Action = callingMemberName, Entry = new OrderBookEntry { Price = entry.Price, Size = entry.Size }, DateTimeUTC = dateTimeUTC });

            // Writes a progress line at every multiple of 5000 records, e.g. 5000 and 10000;
            // snapshot records count toward the total.
            if (_data.Count % 5000 == 0)
                await Logger.Info($"LoggingOrderBook: {_data.Count} messages saved.");

            if (_data.Count >= _numberOfMessagesToSave && !_dataSaved)
            {
                // Awaited, so a caller holding _sem keeps it until the file write finishes.
                await WriteToDisk();
                await Logger.Info("LoggingOrderBook data has been persisted to disk.");
            }
        }

        private async Task WriteToDisk()
        {
            // Files go in an OrderBookData folder under the settings folder; CreateDirectory does
            // nothing if the folder already exists.
            string directoryPath = Path.Combine(FilePathService.GetSettingsFolder(), "OrderBookData");
            Directory.CreateDirectory(directoryPath);
            // The file is named by the current UTC time down to ten-thousandths of a second.
            string fileName = Path.Combine(directoryPath, SWDateTime.UTCNow.ToString("yyyy-MM-dd HH-mm-ss-ffff") + ".txt");

            await Task.Run(async () =>
            {
                try
                {
                    // The whole list is serialized at once; _dataSaved is set only when the write
                    // returns without an exception.
                    File.WriteAllText(fileName, SWSerializer.Serialize(_data));
                    _dataSaved = true;
                }
                catch (Exception e)
                {
                    // A failure from the logger itself is swallowed, so the write task never
                    // faults into the caller.
                    try
                    {
                        await Logger.Error(e);
                    }
                    catch (Exception)
                    {

                    }
                }
            });
        }
    }
}
