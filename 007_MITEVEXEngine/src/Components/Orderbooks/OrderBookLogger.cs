/*
 * Keeps a rolling window of the latest 200 order book snapshots. A time flagged through
 * EventuallyWriteSnapShotOfInterestToDisk is stored with its message, and on each later add the
 * snapshot at index 100 of the full window is checked against the flagged times. On a match, the
 * whole window, holding 100 older and 99 newer snapshots around it, is written to a file in the
 * background.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using System.Collections.Concurrent;

namespace MITEVEX.Engine.Components.Orderbooks
{
    public class OrderBookLogger
    {
        private readonly ILogger _logger;
        private int _size = 200;
        private int _eventsAfterSnapshotOfInterest = 100;

        private ConcurrentQueue<OrderBookSnapshot> _orderbookSnapshots = new();

        private SWConcDictionary<DateTime, string> _snapShotsOfInterest = new();

        public OrderBookLogger(ILogger logger)
        {
            _logger = logger;
        }

        public void AddOrderBookSnapshot(OrderBookSnapshot orderBookSnapshot)
        {
            _orderbookSnapshots.Enqueue(orderBookSnapshot);

            // Drops the oldest snapshots until at most 200 remain.
            while (_orderbookSnapshots.Count > _size)
            {
                _orderbookSnapshots.TryDequeue(out _);
            }

            // Nothing is checked until the window is full, so index 100 below is in range.
            if (_orderbookSnapshots.Count < _size)
                return;

            if (_snapShotsOfInterest.Count < 1)
                return;

            OrderBookSnapshot[] snapShotArray = _orderbookSnapshots.ToArray();

            //the snapshot is index of _size - eventsAfterSnapshotOfInterest
            OrderBookSnapshot snapshotOfInterest = snapShotArray[_size - _eventsAfterSnapshotOfInterest];

            // Matched by exact DateTimeUTC; removing the match means each flagged time is written
            // at most once.
            if (_snapShotsOfInterest.TryRemove(snapshotOfInterest.DateTimeUTC, out string message))
            {
                WriteToDisk(snapshotOfInterest.DateTimeUTC, snapShotArray, message);
            }
        }

        public void EventuallyWriteSnapShotOfInterestToDisk(DateTime dateTime, string message)
        {
            _snapShotsOfInterest.TryAdd(dateTime, message);
        }

        private void WriteToDisk(DateTime dateTime, OrderBookSnapshot[] snapShotArray, string message)
        {

            string json = SWSerializer.Serialize(snapShotArray);
            // The message text becomes part of the file name, after the time down to milliseconds.
            string fileName = "c:\\temp\\" + dateTime.ToString("yyyy-MM-dd HH-mm-ss-fff") + " " + message + ".txt";

            // Serialization has already happened, so the written content is fixed; the caller does
            // not wait for the file, and write errors are only logged.
            _ = Task.Run(async () =>
            {
                try
                {
                    File.WriteAllText(fileName, json);
                }
                catch (Exception e)
                {
                    try
                    {
                        await _logger.Error(e);
                    }
                    catch (Exception)
                    {
                        //do nothing.
                    }
                }
            });
        }
    }
}
