/*
 * Holds items in one bounded channel that drops its oldest entry when full. On each drain it runs
 * the action only on the newest non-null item and then pauses for the configured delay. Enqueue
 * filters and writes the item; outside debug builds it then reports the queue length to the buffer
 * manager. ProcessItems times the action, records the runtime and the average, and passes them to
 * the manager with a gen-2 collection flag. Processing starts in the constructor once the channel
 * exists, and Dispose completes the channel and clears the action.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Models.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace MITEVEX.Utilities.Buffers
{
    public class SWLastItemBuffer<T> : SWSingleActionBuffer<T>
    {
        protected Channel<T> _channel;
        protected int _millisecondDelay;
        public override int Length => _channel?.Reader?.Count ?? 0;

        internal static SWLastItemBuffer<T> OnlyTheBufferManagerShouldUseThisMethodToCreateBuffers(ILogger logger, IBufferManager bufferManager, Func<T, Task> asyncActionToRunOnLastItem, int millisecondDelayAfterEachRunAction, string name, Func<T, bool> filterOutBeforeEnqueue)
        {
            return new SWLastItemBuffer<T>(logger, bufferManager, asyncActionToRunOnLastItem, millisecondDelayAfterEachRunAction, name, filterOutBeforeEnqueue);
        }

        private SWLastItemBuffer(ILogger logger, IBufferManager bufferManager, Func<T, Task> asyncActionToRunOnLastItem, int millisecondDelayAfterEachRunAction, string name, Func<T, bool> filterOutBeforeEnqueue) : base(logger, bufferManager)
        {
            // The action is required and the delay must be zero or more; either failure throws
            // ArgumentException before the channel is created or started.
            if (asyncActionToRunOnLastItem == null)
            {
                throw new ArgumentException("AsyncActionToRunOnLastItem cannot be null for this type of bufffer.");
            }

            AsyncActionToRun = asyncActionToRunOnLastItem;
            if (millisecondDelayAfterEachRunAction < 0)
            {
                throw new ArgumentException("Parameter 'millisecondDelayAfterEachRunAction' must be non-negative.");
            }

            _millisecondDelay = millisecondDelayAfterEachRunAction;
            Name = name;
            _filterOutBeforeEnqueue = filterOutBeforeEnqueue;
            // The capacity comes from the base class. With DropOldest, a full channel discards its
            // oldest item, so WriteAsync in Enqueue never waits.
            var channelOptions = new BoundedChannelOptions(_boundedChannelCapacity);
            channelOptions.FullMode = BoundedChannelFullMode.DropOldest;
            _channel = Channel.CreateBounded<T>(channelOptions);
            BufferConfiguration.Add(BufferConfig.Last);
            BufferConfiguration.Add(BufferConfig.Drop);
            BufferConfiguration.Add(BufferConfig.Delay);
            SetConfigDisplayString($"|{_millisecondDelay}");
            // Processing starts last, after the channel and the configuration are in place.
            StartProcessing(_channel);
        }

        public override async Task Enqueue(T item)
        {
            if (_completed) return;
            if (_filterOutBeforeEnqueue != null && _filterOutBeforeEnqueue(item)) { return; }
            if (_channel == null) { return; }
            await _channel.Writer.WriteAsync(item);
            if (!BuildConfigStatics.IsDebug)
            {
                await _bufferManager.CheckQueueLengthAndRunQuickDiagnosticIfNecessary(Length, Name);
            }
        }

        protected override async Task ProcessItems(Channel<T> channel)
        {
            try
            {
                T lastItem;
                lastItem = default(T);
                // The drain keeps only the newest non-null item: if X, null and Y are queued, the
                // action runs once, on Y.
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
                if (lastItem != null && AsyncActionToRun != null)
                {
                    var before = GC.CollectionCount(2);
                    _stopWatch.Restart();
                    await AsyncActionToRun(lastItem);
                    _stopWatch.Stop();
                    var after = GC.CollectionCount(2);

                    var utcNow = DateTime.UtcNow;
                    ItemDequeued(utcNow);

                    UTCTimeWhenActionRan = utcNow;
                    var ms = _stopWatch.Elapsed.TotalMilliseconds;
                    var avgRunTime = AddRuntime(ms);
                    // This is true when the gen-2 collection count rose during the action, for
                    // example from 3 before to 4 after.
                    bool heavyGC = after > before;
                    await _bufferManager.CheckForAboveAverageRunTimeAndRunQuickDiagnosticIfNecessary(heavyGC, ms, avgRunTime, Name, lastItem);
                    // With a delay of 500, the pass ends no sooner than 500 ms after the report.
                    if (_millisecondDelay > 0)
                    {
                        await Task.Delay(_millisecondDelay);
                    }

                    lastItem = default;
                }
            }
            catch (Exception exInner)
            {
                await _logger.Error("SWBuffer " + GetType().Name + " caught an exception whilst processing a message. exInner.ToString(): " + exInner?.ToString(), nameof(ProcessItems));
            }
        }

        public override void DiscardContentsOnce()
        {
            // Reads until the channel is empty; no action runs and no statistics are recorded for
            // these items.
            if (_channel.Reader.Count > 0)
            {
                while (_channel.Reader.TryRead(out _)) ;
            }
        }

        internal override void Dispose()
        {
            if (_completed) return;
            _completed = true;
            // Enqueue returns early once _completed is set, and completing the writer means the
            // channel accepts no further items.
            _channel.Writer.TryComplete();
            AsyncActionToRun = null;
            base.Dispose();
        }
    }
}
