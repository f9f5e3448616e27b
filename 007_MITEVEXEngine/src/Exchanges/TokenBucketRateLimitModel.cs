/*
 * Refills the budget gradually. A one-shot timer fires after each interval and re-arms itself.
 * Each tick adds tokensPerInterval to available, capped at the burst limit the base class uses as
 * its limit, and reports a snapshot if the count changed. The inherited queue loop consumes that
 * weight. The Update overrides let exchange reports lower available or raise used, but never add
 * tokens back.
 */
using MITEVEX.WebService.Models;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges
{
    public class TokenBucketRateLimitModel : BasicRateLimitModel
    {
        int _tokensPerInterval;
        int _timeIntervalInMilliseconds;
        Timer? _timer;

        public TokenBucketRateLimitModel(SyncContext syncContext, string apiKeyUniqueId, string requestorId, string topic, bool shared, WebService.Models.ExchangeName exchangeName,
            int tokensPerInterval, int burstLimit, int timeIntervalInMilliseconds, decimal percQueueLengthToNotify, ILogger logger)
            : base(syncContext, apiKeyUniqueId, requestorId, topic, shared, exchangeName, burstLimit, percQueueLengthToNotify, logger)
        {
            // Short intervals only trigger a one-time debug message; the value is still used.
            if(timeIntervalInMilliseconds < 200)
            {
              _logger?.LogDebugMessageOnce($"{syncContext.GetType().Name} has a TokenBucket with a very short timer interval: {timeIntervalInMilliseconds.ToString()}. Topic: {topic}. " +
              "We generally prefer timer intervals here to be more > 200ms to reduce the amount of work the threads need to do, as well as contention. @devs please see whether we can improve this.");
            }
            _tokensPerInterval = tokensPerInterval;
            _timeIntervalInMilliseconds = timeIntervalInMilliseconds;
            _percentageQueueLengthToNotify = percQueueLengthToNotify;
            _timer = new Timer(Timer_Tick);
            // A period of -1 makes the timer one-shot; Timer_Tick re-arms it at the start of every
            // tick.
            _timer.Change(_timeIntervalInMilliseconds, -1);
        }

#pragma warning disable
        async void Timer_Tick(object state)
        {
            try
            {
                _timer?.Change(_timeIntervalInMilliseconds, -1);
                int initialTokens = _available;
                await AddTokensToBucket();
                // Both reads of _available are taken outside the semaphore; a snapshot is reported
                // only when the refill changed the count.
                if (initialTokens != _available)
                {
                    RateLimitSnapshotDTO snapshot = await GetSnapshot();
                    _syncContext.ModelRateLimitsChanged(false, new List<RateLimitSnapshotDTO>() { snapshot });
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await _logger.Error(ex, "Timer_Tick");
                }
                catch (Exception ex2) { }
            }
        }
#pragma warning restore

        async Task AddTokensToBucket()
        {
            try
            {
                await _singleUserSemaphore.WaitAsync();
                // The refill is capped at the burst limit: limit 10, available 8 and 5 tokens per
                // interval give min(10, 13) = 10 and used 0.
                _available = Math.Min(_limit, _available + _tokensPerInterval);
                _used = _limit - _available;
            }
            finally
            {
                _singleUserSemaphore.Release();
            }
        }

        public override async Task Update(RateLimitAvailable available)
        {
            try
            {
                await _singleUserSemaphore.WaitAsync();
                // A reported value applies only when it is lower than the local count, so the
                // exchange can tighten the count between refills but never add tokens.
                if (_available > available.Available)
                {
                    _available = available.Available;
                    _used = _limit - _available;
                }
            }
            finally
            {
                _singleUserSemaphore.Release();
            }
        }

        public override async Task Update(RateLimitUsed used)
        {
            try
            {
                await _singleUserSemaphore.WaitAsync();
                // Likewise, a reported used applies only when it is higher, and available is then
                // derived from the burst limit.
                if (_used < used.Used)
                {
                    _used = used.Used;
                    _available = _limit - _used;
                }
            }
            finally
            {
                _singleUserSemaphore.Release();
            }
        }

        public override void Dispose()
        {
            // The timer is cleared before the channel is completed, so the null-conditional in
            // Timer_Tick skips re-arming after disposal.
            _timer?.Dispose();
            _timer = null;
            base.Dispose();
        }

    }
}
