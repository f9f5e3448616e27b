/*
 * Runs the action directly inside Enqueue, awaited by the caller, without any channel. Length is
 * therefore always 0, and ProcessItems and DiscardContentsOnce do nothing.
 */
using System.Collections.Concurrent;
using System.Threading.Channels;
using System.Threading.Tasks;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.Interfaces;
using System;

namespace MITEVEX.Utilities.Buffers
{
    public class SWStraightThroughBuffer<T> : SWSingleActionBuffer<T>
    {
        internal static SWStraightThroughBuffer<T> OnlyTheBufferManagerShouldUseThisMethodToCreateBuffers(ILogger logger, IBufferManager bufferManager, Func<T, Task> asyncActionToRunOnAllItems, string name, Func<T, bool> filterOutBeforeEnqueue)
        {
            return new SWStraightThroughBuffer<T>(logger, bufferManager, asyncActionToRunOnAllItems, name, filterOutBeforeEnqueue);
        }

        private SWStraightThroughBuffer(ILogger logger, IBufferManager bufferManager, Func<T, Task> asyncActionToRunOnAllItems, string name, Func<T, bool> filterOutBeforeEnqueue) : base(logger, bufferManager)
        {
            AsyncActionToRun = asyncActionToRunOnAllItems;
            _filterOutBeforeEnqueue = filterOutBeforeEnqueue;
            Name = name;
            // A null action is allowed; in that case only the All flag is left out.
            if (asyncActionToRunOnAllItems != null)
            {
                BufferConfiguration.Add(BufferConfig.All);
            }

            SetConfigDisplayString($"");
        }

        public override int Length => 0;

        public override async Task Enqueue(T item)
        {
            if (_completed) return;
            if (_filterOutBeforeEnqueue != null && _filterOutBeforeEnqueue(item)) { return; }
            // The caller waits for the action, and an exception from it reaches the caller,
            // because nothing here catches it.
            if (AsyncActionToRun != null) await AsyncActionToRun(item);
            var utcNow = DateTime.UtcNow;
            // The item is counted as dequeued and timestamped even when no action ran.
            ItemDequeued(utcNow);
            UTCTimeWhenActionRan = utcNow;
        }

        protected override Task ProcessItems(Channel<T> channel)
        {
            return Task.CompletedTask;
        }

        public override void DiscardContentsOnce()
        {
        }

        internal override void Dispose()
        {
            // Dispose only marks completion, since there is no channel to complete.
            if (_completed) return;
            _completed = true;
            base.Dispose();
        }
    }
}
