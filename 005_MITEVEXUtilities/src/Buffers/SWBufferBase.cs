/*
 * Shared bookkeeping for buffers: identity, name, configuration text and runtime statistics,
 * reported through GetBufferStatus. Subclasses call ItemDequeued with each dequeue time to feed a
 * one-minute sliding window of timestamps, and AddRuntime with each measured duration to feed a
 * runtime history. GetBufferStatus turns these into throughput, average runtime and a percent-busy
 * figure. DoHouseKeeping prunes the window on demand even when no items arrive.
 */
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace MITEVEX.Utilities.Buffers
{
    public abstract class SWBufferBase
    {
        private readonly int _numberOfRuntimeObservations = 50;
        /// <summary>
        /// Pruning only removes from the head, so it relies on timestamps being added in ascending
        /// order; the count of what remains is the throughput figure.
        /// </summary>
        private readonly ConcurrentQueue<DateTime> _itemsDequeuedInLastMinute = new();
        private CircularBuffer _millisecondsRuntimes;

        protected ILogger _logger;
        protected readonly IBufferManager _bufferManager;

        protected int _boundedChannelCapacity = 10;
        public Guid Id { get; } = Guid.NewGuid();
        public HashSet<BufferConfig> BufferConfiguration { get; protected set; } = new HashSet<BufferConfig>();
        public DateTime UTCTimeWhenActionRan { get; protected set; } = DateTime.MinValue;
        public abstract int Length { get; }
        protected SWBufferBase(ILogger logger, IBufferManager bufferManager)
        {
            // The runtime history is constructed with the count 50.
            _millisecondsRuntimes = new(_numberOfRuntimeObservations);
            _logger = logger;
            _bufferManager = bufferManager;
        }
        public string Name { get; set; }
        public string Configuration { get; protected set; }
        public bool DiscardWork { get; internal set; }
        protected void SetConfigDisplayString(string textToAppend = "")
        {
            // HashSet enumeration order is not defined, so segment order can vary; for example,
            // configs "A" and "B" with suffix "|x" give "A|B|x" or "B|A|x".
            Configuration = string.Join("|", BufferConfiguration.Select(x => x.ToString())) + textToAppend;
        }
        protected void ItemDequeued(DateTime now)
        {
            _itemsDequeuedInLastMinute.Enqueue(now);
            // The cutoff is relative to the caller's now rather than the clock, so entries more
            // than one minute older than the given time are removed.
            var expiryTime = now.AddMinutes(-1);
            while (_itemsDequeuedInLastMinute.TryPeek(out var timestamp) && timestamp < expiryTime)
                _itemsDequeuedInLastMinute.TryDequeue(out _);
        }
        protected double AddRuntime(double milliseconds)
        {
            return _millisecondsRuntimes.AddOrOverride(milliseconds);
        }
        public BufferStatus GetBufferStatus()
        {
            var dto = new BufferStatus();
            dto.Id = Id;
            dto.Name = Name;
            dto.Configuration = Configuration;
            dto.Length = Length;
            dto.AvgRuntime = GetAverageRuntime();
            dto.ThroughputInLastMinute = _itemsDequeuedInLastMinute.Count;
            // Average milliseconds times items per minute gives busy milliseconds per minute, and
            // dividing by 600 (60000 ms / 100) gives a percentage; for example, 120 ms × 300 items
            // = 36000 ms, which yields 60.0.
            dto.PercentUsed = Math.Round((dto.AvgRuntime * dto.ThroughputInLastMinute) / 600, 1);
            dto.DiscardWork = DiscardWork;
            dto.UTCTimeWhenActionRan = UTCTimeWhenActionRan;

            return dto;
        }
        public abstract void DiscardContentsOnce();
        private double GetAverageRuntime()
        {
            return _millisecondsRuntimes.GetAverage();
        }
        internal void DoHouseKeeping()
        {
            // ItemDequeued is the only other place that prunes, so without this a buffer that
            // stops dequeuing would keep reporting its last minute's throughput.
            var expiryTime = DateTime.UtcNow.AddMinutes(-1);
            while (_itemsDequeuedInLastMinute.TryPeek(out var timestamp) && timestamp < expiryTime)
                _itemsDequeuedInLastMinute.TryDequeue(out _);

            if (_itemsDequeuedInLastMinute.Count > 0)
            {
                var min2MinutesAgo = DateTime.UtcNow.AddMinutes(-2);
                var plus2Minutes = DateTime.UtcNow.AddMinutes(2);
                var timestamps = _itemsDequeuedInLastMinute.ToArray();
                var hasTimestampOutsideRange = false;
                foreach (var timestamp in timestamps)
                {
                    // A timestamp more than two minutes before or at least two minutes after
                    // UtcNow cannot be handled by head-only pruning, so the whole window is
                    // cleared and throughput restarts from zero.
                    if (timestamp < min2MinutesAgo || timestamp >= plus2Minutes)
                    {
                        hasTimestampOutsideRange = true;
                        break;
                    }
                }

                if (hasTimestampOutsideRange)
                    _itemsDequeuedInLastMinute.Clear();
            }
        }
        internal virtual void Dispose() { }
    }
}
