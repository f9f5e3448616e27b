/*
 * Routes items by key into one bounded channel per key, and on each drain of a channel runs the
 * action only on the newest item found. Enqueue filters the item and computes its key; the first
 * time a key appears, it creates a channel and starts processing on it, then writes. A full
 * channel drops its oldest item instead of waiting. ProcessItems times the action, updates the
 * runtime average under a semaphore, reports to the buffer manager and then waits for the
 * configured delay.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Models.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using MITEVEX.Engine.Utilities;

namespace MITEVEX.Utilities.Buffers
{
    public class SWChannelPerKeyBuffer<T> : SWBuffer<T>
    {
        /// <summary>
        /// This may be null; items are then still drained, but no action runs.
        /// </summary>
        protected Func<T, Task> _asyncActionToRunOnLastItem;
        protected Func<T, string> _getKeyFunction;
        protected int _millisecondDelay;
        protected SWConcDictionary<string, Channel<T>> _channels = new();
        /// <summary>
        /// With an initial count of 1, only one caller at a time updates the runtime statistics
        /// that all keys share.
        /// </summary>
        protected SemaphoreSlim _semaphore = new SemaphoreSlim(1);
        public override int Length
        {
            get { return GetLength(); }
        }

        internal static SWChannelPerKeyBuffer<T> OnlyTheBufferManagerShouldUseThisMethodToCreateBuffers(ILogger logger, IBufferManager bufferManager, Func<T, Task> asyncActionToRunOnLastItem, int millisecondDelayAfterEachRunAction, Func<T, string> getKey, string name, Func<T, bool> filterOutBeforeEnqueue)
        {
            return new SWChannelPerKeyBuffer<T>(logger, bufferManager, asyncActionToRunOnLastItem, millisecondDelayAfterEachRunAction, getKey, name, filterOutBeforeEnqueue);
        }

        protected SWChannelPerKeyBuffer(ILogger logger, IBufferManager bufferManager, Func<T, Task> asyncActionToRunOnLastItem, int millisecondDelayAfterEachRunAction, Func<T, string> getKey, string name, Func<T, bool> filterOutBeforeEnqueue) : base(logger, bufferManager)
        {
            _asyncActionToRunOnLastItem = asyncActionToRunOnLastItem;
            // Zero means no pause after an action; a negative value throws.
            if (millisecondDelayAfterEachRunAction < 0)
            {
                throw new ArgumentException("Parameter 'millisecondDelayAfterEachRunAction' can't be negative.");
            }

            _millisecondDelay = millisecondDelayAfterEachRunAction;
            _getKeyFunction = getKey;
            Name = name;
            _filterOutBeforeEnqueue = filterOutBeforeEnqueue;
            // Last is listed only when an action exists, while Multi, Drop and Delay always apply.
            // The display string carries the delay, for example "|250".
            if (asyncActionToRunOnLastItem != null)
            {
                BufferConfiguration.Add(BufferConfig.Last);
            }

            BufferConfiguration.Add(BufferConfig.Multi);
            BufferConfiguration.Add(BufferConfig.Drop);
            BufferConfiguration.Add(BufferConfig.Delay);
            SetConfigDisplayString($"|{_millisecondDelay}");
        }

        private int GetLength()
        {
            // After Dispose the dictionary is empty anyway, and 0 is returned without iterating.
            if (_completed) { return 0; }
            int length = 0;
            foreach (var channelEntry in _channels)
            {
                length += channelEntry.Value?.Reader?.Count ?? 0;
            }

            return length;
        }

        public override Task Enqueue(T item)
        {
            if (_completed) return Task.CompletedTask;
            if (_filterOutBeforeEnqueue != null && _filterOutBeforeEnqueue(item)) { return Task.CompletedTask; }
            string key = _getKeyFunction(item);

            // Items whose key is null are dropped, and items with equal keys share one channel.
            if (key == null) { return Task.CompletedTask; }
            if (!_channels.TryGetValue(key, out var channel))
            {
                // With DropOldest, WriteAsync never waits: when the channel is full, its oldest
                // queued item is discarded to make room.
                var newBufferChannel = Channel.CreateBounded<T>(new BoundedChannelOptions(_boundedChannelCapacity) { FullMode = BoundedChannelFullMode.DropOldest });
                _channels.TryAdd(key, newBufferChannel);
                // Processing is started on each channel once, when its key is first seen.
                StartProcessing(newBufferChannel);
                channel = newBufferChannel;
            }
            return channel.Writer.WriteAsync(item).AsTask();

        }

        protected override async Task ProcessItems(Channel<T> channel)
        {
            try
            {
                T lastItem;
                lastItem = default(T);
                // Only the newest non-null item survives the drain. If A, B and C are queued, the
                // action runs once, on C, and A and B are consumed without any action.
                while (channel.Reader.TryRead(out T item))
                {
                    if (item != null)
                    {
                        lastItem = item;
                        item = default(T);
                    }
                }
                // DiscardWork is checked after the drain, so discarded items are still removed
                // from the channel.
                if (DiscardWork) { return; }
                if (lastItem != null && _asyncActionToRunOnLastItem != null)
                {
                    var before = GC.CollectionCount(2);
                    _stopWatch.Restart();
                    await _asyncActionToRunOnLastItem(lastItem);
                    _stopWatch.Stop();
                    var after = GC.CollectionCount(2);

                    var utcNow = DateTime.UtcNow;
                    ItemDequeued(utcNow);

                    UTCTimeWhenActionRan = utcNow;
                    var elapsedMilliseconds = _stopWatch.Elapsed.TotalMilliseconds;
                    await _semaphore.WaitAsync();
                    double avgRunTime;
                    try
                    {
                        avgRunTime = AddRuntime(elapsedMilliseconds);
                    }
                    finally
                    {
                        _semaphore.Release();
                    }
                    bool heavyGC = after > before;
                    await _bufferManager.CheckForAboveAverageRunTimeAndRunQuickDiagnosticIfNecessary(heavyGC, elapsedMilliseconds, avgRunTime, Name, lastItem);
                    // The delay runs after the report, so with 250 ms a pass lasts at least the
                    // action time plus 250 ms.
                    if (_millisecondDelay > 0)
                    {
                        await Task.Delay(_millisecondDelay);
                    }

                    lastItem = default;
                }
            }
            catch (Exception exInner)
            {
                // An exception ends the pass and is logged rather than rethrown.
                await _logger.Error("SWBuffer " + GetType().Name + " caught an exception whilst processing a message. exInner.ToString(): " + exInner?.ToString(), nameof(ProcessItems));
            }
        }

        public override void DiscardContentsOnce()
        {
            foreach (var channelEntry in _channels)
            {
                if (channelEntry.Value?.Reader != null)
                {
                    if (channelEntry.Value.Reader.Count > 0)
                    {
                        while (channelEntry.Value.Reader.TryRead(out _)) ;
                    }
                }
            }
        }

        internal override void Dispose()
        {
            if (_completed) return;
            _completed = true;
            foreach (var channelEntry in _channels)
            {
                // Every writer is completed before the action and the dictionary are released, so
                // afterwards Length and Enqueue see nothing.
                channelEntry.Value?.Writer?.TryComplete();
            }
            _asyncActionToRunOnLastItem = null;
            _channels.Clear();
            base.Dispose();
        }
    }

}
