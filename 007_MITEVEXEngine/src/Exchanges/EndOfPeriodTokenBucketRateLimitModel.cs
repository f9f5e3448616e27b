/*
 * Refills the whole budget at fixed wall-clock boundaries rather than gradually. A one-shot timer
 * is aimed 100 ms past the next multiple of the timespan counted from UTC midnight. Each tick
 * re-arms the timer, resets available to the limit and reports a snapshot if the count changed.
 * The inherited queue loop consumes what the tick restores. The Update overrides only lower
 * available or raise used, so exchange reports can tighten the local count within a period but not
 * loosen it.
 */
using MITEVEX.WebService.Models;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Engine.Time;

namespace MITEVEX.Engine.Exchanges
{
    //only bug with this i can see is:
    //  if many requests come in on the same mili second, the buckets will be set to the top at the wrong time
    //however, this only then at most lowers the potential weight by the number of requests in that mili second
    public class EndOfPeriodTokenBucketRateLimitModel : BasicRateLimitModel
    {
        TimeSpan _timeSpan;
        Timer? _timer;

        public EndOfPeriodTokenBucketRateLimitModel(SyncContext syncContext, string apiKeyUniqueId, string requestorId, string topic, bool shared, WebService.Models.ExchangeName exchangeName,
            int limit, TimeSpan timeSpan, decimal percQueueLengthToNotify, ILogger logger)
            : base(syncContext, apiKeyUniqueId, requestorId, topic, shared, exchangeName, limit, percQueueLengthToNotify, logger)
        {
            // Timespans under one second only produce a one-time debug message; the value is still
            // used as given.
            TimeSpan veryShortTimeSpan = new TimeSpan(0, 0, 1);
            if (timeSpan < veryShortTimeSpan)
            {
                _logger?.LogDebugMessageOnce($"{syncContext.GetType().Name} has an EndOfPeriodTokenBucket with a very short timespan: {timeSpan.ToString()}. Topic: {topic}. " +
                "We generally prefer timespans here to be greater than 1 second to reduce contention. @devs please see whether we can improve this.");
            }
            _timeSpan = timeSpan;
            _percentageQueueLengthToNotify = percQueueLengthToNotify;
            _timer = new Timer(Timer_Tick);
            // The first tick lands on the next period boundary rather than one full timespan after
            // construction; a period of -1 keeps the timer from repeating by itself.
            long dueTime = GetMillisecondsToNextInterval();
            _timer.Change(dueTime, -1);
        }

        //if these go wrong the whole app can get stuck, and exchanges ban IP's for getting > 429 errors
        long GetMillisecondsToNextInterval()
        {
            DateTime now = SWDateTime.UTCNow;
            long nowTotalMilliseconds = TimeUtils.MillisecondsFromDateTimeUTC(now);
            long startOfThisDayTotalMilliseconds = TimeUtils.MillisecondsFromDateTimeUTC(now.Date);
            long milisecondsSinceDayStart = nowTotalMilliseconds - startOfThisDayTotalMilliseconds;
            long dayTimeSpanInMilliseconds = Convert.ToInt64(_timeSpan.TotalMilliseconds);
            // A zero timespan would make the modulus below divide by zero, so
            // TimeUtils.MS_IN_MINUTE is used instead.
            if(dayTimeSpanInMilliseconds == 0)
            {
                //for sims etc
                dayTimeSpanInMilliseconds = TimeUtils.MS_IN_MINUTE;
            }
            long modulusOfCurrentTimeDividedByTimeSpan = milisecondsSinceDayStart % dayTimeSpanInMilliseconds;
            // With a 60000 ms span at 00:10:15.250 UTC, 615250 % 60000 = 15250, so the result is
            // 60000 - 15250 + 100 = 44850 ms, landing at 00:11:00.100.
            return dayTimeSpanInMilliseconds - modulusOfCurrentTimeDividedByTimeSpan + 100;
        }

#pragma warning disable
        async void Timer_Tick(object state)
        {
            try
            {
                // Re-arming first keeps the schedule on period boundaries even if the reset below
                // throws.
                _timer?.Change(GetMillisecondsToNextInterval(), -1);
                int initialTokens = _available;
                await ResetTokensInBucket();
                // Both reads of _available are taken outside the semaphore; a snapshot is reported
                // only when they differ.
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
                    await _logger.Error(ex,"Timer_Tick");
                }
                catch (Exception ex2) { }
            }
        }
#pragma warning restore

        async Task ResetTokensInBucket()
        {
            try
            {
                await _singleUserSemaphore.WaitAsync();
                _available = _limit;
                _used = _limit - _available;
                // The delay keeps the semaphore held for 250 ms after the reset, so Update calls
                // and queue grants wait until it ends.
                await Task.Delay(250); //mex workaround, server timestamps come in the past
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
                // A reported value applies only when it is lower than the local count; a higher
                // one is ignored until the next reset restores the limit.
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
                // A reported used applies only when it is higher, and available is then derived
                // from the limit.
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
