/*
 * Queues every accepted item in an unbounded channel and runs one async action on each item in
 * arrival order, timing every run. Enqueue applies the optional filter and writes the item;
 * outside debug builds it then reports the queue length to the buffer manager. ProcessItems drains
 * whatever is readable, records each runtime and the running average, and passes both to the
 * manager together with a flag for gen-2 collections. Processing on the channel starts in the
 * constructor, and once Dispose sets _completed, Enqueue returns without writing.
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
    public class SWAllItemsBuffer<T> : SWSingleActionBuffer<T>
    {
        /// <summary>
        /// The channel is unbounded, so writes never wait and never drop items; memory grows with
        /// the backlog.
        /// </summary>
        protected Channel<T> _channel = Channel.CreateUnbounded<T>();

        public override int Length => _channel?.Reader?.Count ?? 0;

        internal static SWAllItemsBuffer<T> OnlyTheBufferManagerShouldUseThisMethodToCreateBuffers(ILogger logger, IBufferManager bufferManager, Func<T, Task> asyncActionToRunOnAllItems, string name, Func<T, bool> filterOutBeforeEnqueue)
        {
            return new SWAllItemsBuffer<T>(logger, bufferManager, asyncActionToRunOnAllItems, name, filterOutBeforeEnqueue);
        }

        private SWAllItemsBuffer(ILogger logger, IBufferManager bufferManager, Func<T, Task> asyncActionToRunOnAllItems, string name, Func<T, bool> filterOutBeforeEnqueue) : base(logger, bufferManager)
        {
            // Without an action, ProcessItems would read and drop every queued item.
            if (asyncActionToRunOnAllItems == null)
            {
                throw new ArgumentException("AsyncActionToRunOnAllItems cannot be null for this type of bufffer.");
            }

            AsyncActionToRun = asyncActionToRunOnAllItems;
            Name = name;
            _filterOutBeforeEnqueue = filterOutBeforeEnqueue;
            BufferConfiguration.Add(BufferConfig.All);
            SetConfigDisplayString($"");
            StartProcessing(_channel);
        }

        public override async Task Enqueue(T item)
        {
            // After Dispose, or when the filter returns true, the item is dropped without an
            // error.
            if (_completed) return;
            if (_filterOutBeforeEnqueue != null && _filterOutBeforeEnqueue(item)) { return; }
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
                // Each pass drains only what is readable at that moment. When DiscardWork is set,
                // or an item is null, the entry is read and dropped without running the action. An
                // exception from the action ends the pass and is logged, and any unread items stay
                // in the channel.
                while (channel.Reader.TryRead(out T item))
                {
                    if (!DiscardWork)
                    {
                        if (item != null)
                        {
                            if (AsyncActionToRun != null)
                            {
                                var before = GC.CollectionCount(2);
                                _stopWatch.Restart();
                                await AsyncActionToRun(item);
                                _stopWatch.Stop();
                                var after = GC.CollectionCount(2);

                                var utcNow = DateTime.UtcNow;
                                ItemDequeued(utcNow);

                                UTCTimeWhenActionRan = utcNow;
                                var runtime = _stopWatch.Elapsed.TotalMilliseconds;
                                var avgRunTime = AddRuntime(runtime);
                                // This is true when at least one gen-2 collection ran during the
                                // action, for example a count of 7 before and 8 after.
                                bool heavyGC = after > before;
                                await _bufferManager.CheckForAboveAverageRunTimeAndRunQuickDiagnosticIfNecessary(heavyGC, runtime, avgRunTime, Name, item);
                                item = default;
                            }
                        }
                    }
                }
            }
            catch (Exception exInner)
            {
                await _logger.Error("SWBuffer " + GetType().Name + " caught an exception whilst processing a message. exInner.ToString(): " + exInner?.ToString(), nameof(ProcessItems));
            }
        }

        public override void DiscardContentsOnce()
        {
            // Reads and drops every item present; items written while the loop runs can be
            // consumed as well.
            if (_channel.Reader.Count > 0)
            {
                while (_channel.Reader.TryRead(out _)) ;
            }
        }

        internal override void Dispose()
        {
            if (_completed) return;
            _completed = true;
            // Completing the writer means the channel accepts no further writes; Enqueue already
            // returns early once _completed is set.
            _channel.Writer.TryComplete();
            AsyncActionToRun = null;
            base.Dispose();
        }
    }
}
