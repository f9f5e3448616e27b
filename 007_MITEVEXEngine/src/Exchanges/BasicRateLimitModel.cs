/*
 * Meters requests against a weight budget. A caller awaits Enqueue, which writes a payload to an
 * unbounded channel. One background loop, started by the constructor, reads payloads one at a time
 * and waits until the conservative estimate of free weight exceeds the payload's weight. It then
 * deducts the weight and starts the payload's task so the caller resumes. After construction,
 * _limit, _used and _available change only while _singleUserSemaphore is held, whether by that
 * loop, the Update overloads or subclass timers. Each grant writes a snapshot into a reused ring
 * of 50 and reports it to the sync context.
 */
using MITEVEX.WebService.Models;
using MITEVEX.Engine.Time;
using MITEVEX.Core.Utilities;
using System.Threading.Channels;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges
{
    public class BasicRateLimitModel : IRateLimitModel, IDisposable
    {
        protected int _limit;
        protected int _used;
        protected int _available;
        protected SyncContext _syncContext;
        protected ILogger _logger;
        protected Channel<Payload> _channel;
        protected SemaphoreSlim _singleUserSemaphore;
        /// <summary>
        /// True while ProcessQueue holds a payload it has already read but not yet granted, so
        /// snapshots can count it even though Reader.Count no longer does.
        /// </summary>
        protected bool _itemWaiting;
        /// <summary>
        /// Fraction of the limit that may be used before queued requests are held back; 1 or more
        /// disables the hold-back in SafelyGetConservativeEstimateOfAvailableWeight.
        /// </summary>
        protected decimal _percentageQueueLengthToNotify;
        public string RateLimitModelUniqueId { get => RateLimitHelper.GetRateLimitModelUniqueId(ApiKeyUniqueId, RequestorId, Topic); }
        public string ApiKeyUniqueId { get; private set; }
        public string RequestorId { get; private set; }
        public string Topic { get; private set; }
        public bool Shared { get; private set; }
        public WebService.Models.ExchangeName ExchangeName { get; private set; }
        /// <summary>
        /// Fixed ring of 50 snapshot objects reused by ProcessQueue, so each grant overwrites the
        /// oldest slot instead of allocating a new one.
        /// </summary>
        CircularBuffer _snapshotCircularBuffer = new CircularBuffer(50);

        public BasicRateLimitModel(SyncContext syncContext, string apiKeyUniqueId, string requestorId, string topic, bool shared, WebService.Models.ExchangeName exchangeName,
            int limit, decimal percQueueLengthToNotify, ILogger logger)
        {
            _logger = logger;
            _syncContext = syncContext;
            // A shared model drops the given key, so its unique id depends only on requestor and
            // topic, and every key with that pair maps to the same id.
            if (shared)
            {
                ApiKeyUniqueId = "";
            }
            else
            {
                ApiKeyUniqueId = apiKeyUniqueId;
            }
            RequestorId = requestorId;
            Topic = topic;
            Shared = shared;
            ExchangeName = exchangeName;
            _limit = limit;
            _used = 0;
            _available = limit;
            _percentageQueueLengthToNotify = percQueueLengthToNotify;
            _singleUserSemaphore = new SemaphoreSlim(1, 1);
            _channel = Channel.CreateUnbounded<Payload>();
            // Fire-and-forget consumer that runs until Dispose completes the channel writer and
            // the queue drains.
            _ = Task.Run(async () => await ProcessQueue());
        }

        //should only be for logging purposes
        public RateLimitSnapshotDTO GetDirtySnapshot()
        {
            // Reads the counters and queue length without the semaphore, so values may be
            // mid-update; ProcessQueue calls this while it already holds the semaphore.
            int queueLength = _channel.Reader.Count;
            if (_itemWaiting)
            {
                // The payload taken off the channel but still waiting for capacity is not in
                // Reader.Count, so it is added back.
                queueLength++;
            }
            return new RateLimitSnapshotDTO(RateLimitModelUniqueId, ApiKeyUniqueId, RequestorId, Topic, Shared, ExchangeName, SWDateTime.UTCNow, _limit, _used, _available, queueLength);
        }

        public async Task<RateLimitSnapshotDTO> GetSnapshot()
        {
            try
            {
                await _singleUserSemaphore.WaitAsync();
                int queueLength = _channel.Reader.Count;
                if (_itemWaiting)
                {
                    queueLength++;
                }
                return new RateLimitSnapshotDTO(RateLimitModelUniqueId, ApiKeyUniqueId, RequestorId, Topic, Shared,
                                ExchangeName, SWDateTime.UTCNow, _limit, _used, _available, queueLength);
            }
            finally
            {
                _singleUserSemaphore.Release();
            }
        }

        public virtual async Task Update(RateLimitAvailable available)
        {
            try
            {
                await _singleUserSemaphore.WaitAsync();
                _available = available.Available;
                // Only available is reported, so used is derived from the current limit; for
                // example, limit 1200 and available 900 give used 300.
                _used = _limit - _available;
            }
            finally
            {
                _singleUserSemaphore.Release();
            }
        }

        public virtual async Task Update(RateLimitUsed used)
        {
            try
            {
                await _singleUserSemaphore.WaitAsync();
                _used = used.Used;
                // Mirror of the previous overload; a reported used above the limit makes available
                // negative.
                _available = _limit - _used;
            }
            finally
            {
                _singleUserSemaphore.Release();
            }
        }

        public virtual async Task Update(RateLimitLimit limit)
        {
            try
            {
                await _singleUserSemaphore.WaitAsync();
                // Only the limit changes; _used and _available keep their values until the next
                // Update or refill, so they may not sum to the new limit.
                if (limit.Limit != _limit)
                {
                    _limit = limit.Limit;
                }
            }
            finally
            {
                _singleUserSemaphore.Release();
            }
        }

        public async Task Enqueue(int requiredWeight)
        {
            Payload p = new Payload() { RequiredWeight = requiredWeight };
            await _channel.Writer.WriteAsync(p);
            // Completes only after ProcessQueue has deducted the weight and started p.Task.
            await p.Task;
        }

        async Task<int> SafelyGetConservativeEstimateOfAvailableWeight()
        {
            // No headroom is reserved, so the raw count is returned without taking the semaphore.
            if (_percentageQueueLengthToNotify >= 1)
            {
                return _available;
            }
            try
            {
                // Floor below which the estimate reports zero; a threshold of 0.8 and limit 100
                // give ceil(20) = 20, so 15 available returns 0 and 25 returns 25.
                int roundedUpPercentOfLimit = Convert.ToInt32(Math.Ceiling((1 - _percentageQueueLengthToNotify) * _limit));
                await _singleUserSemaphore.WaitAsync();
                if (_available < roundedUpPercentOfLimit)
                {
                    return 0;
                }
                else
                {
                    return _available;
                }
            }
            finally
            {
                _singleUserSemaphore.Release();
            }
        }

        async Task ProcessQueue()
        {
            try
            {
                while (await _channel.Reader.WaitToReadAsync())
                {
                    try
                    {
                        Payload p = await _channel.Reader.ReadAsync();
                        _itemWaiting = true;
                        // The request proceeds only when the estimate is strictly greater than its
                        // weight, so with 25 available a weight of 25 still waits. Each pass
                        // reports running low and sleeps 100 ms, leaving refills or Update calls
                        // to free capacity.
                        while (await SafelyGetConservativeEstimateOfAvailableWeight() <= p.RequiredWeight)
                        {
                            NotifyRateLimitsRunningLow(await GetSnapshot());
                            await Task.Delay(100);
                        }
                        _itemWaiting = false;
                        //now we do the queue stuff
                        RateLimitSnapshotDTO snapshot;
                        RateLimitSnapshotDTO newSnapshot;
                        try
                        {
                            await _singleUserSemaphore.WaitAsync();
                            _available -= p.RequiredWeight;
                            _used += p.RequiredWeight;
                            // Starting the task under the same lock as the deduction is what
                            // releases the caller awaiting it in Enqueue.
                            p.Task.Start();
                            // The slot is handed out again after 50 more grants, so a held
                            // reference to it later shows newer values.
                            snapshot = _snapshotCircularBuffer.GetPointerToNextMemoryLocation();
                            //use the dirty snapshot because _singleUserSemaphore is already entered,
                            //and entering again would deadlock
                            newSnapshot = GetDirtySnapshot();
                            snapshot.Update(newSnapshot);
                        }
                        finally
                        {
                            _singleUserSemaphore.Release();
                        }
                        // Called after the semaphore is released, so a handler that calls
                        // GetSnapshot or Update on this model does not block on it.
                        _syncContext.ModelRateLimitsChanged(true, new List<RateLimitSnapshotDTO>() { snapshot });
                    }
                    catch (Exception ex)
                    {
                        // A failure with one payload is logged and the loop moves on to the next
                        // item.
                        await _logger.Error(ex, "ProcessQueue");
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only if the channel wait itself throws; a failure while logging is
                // swallowed so the background task ends without throwing.
                try
                {
                    await _logger.Error(ex, "ProcessQueue");
                }
                catch (Exception) { }
            }
        }

        void NotifyRateLimitsRunningLow(RateLimitSnapshotDTO snapshot)
        {
            _syncContext.ModelRateLimitsRunningLow(snapshot);
        }

        public virtual void Dispose()
        {
            // Completing the writer makes WaitToReadAsync return false once queued payloads are
            // drained, which ends ProcessQueue.
            _channel.Writer.TryComplete();
        }


    }
}
