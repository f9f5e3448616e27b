/*
 * Fans rate-limit warnings out to subscribers through three buffers. The public report methods log
 * a warning or error, then enqueue the item on a buffer created by the buffer manager. Each buffer
 * hands its items to a PassAlong method, which awaits every registered callback in turn.
 * Subscriptions live in concurrent hash sets, so a delegate is registered at most once, and
 * removing one that is absent does nothing.
 */
using ConcurrentCollections;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using System.Collections.Concurrent;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges
{

    public class RateLimitMonitor: IRateLimitMonitor
    {
        ConcurrentHashSet<Func<RateLimitSnapshotDTO, Task>> _onRateLimitsRunningLowSubscribers = new ConcurrentHashSet<Func<RateLimitSnapshotDTO, Task>>();
        ConcurrentHashSet<Func<List<RateLimitSnapshotDTO>, Task>> _onRateLimitsExceededSubscribers = new ConcurrentHashSet<Func<List<RateLimitSnapshotDTO>, Task>>();
        ConcurrentHashSet<Func<IPBannedDTO, Task>> _onIPBannedSubscribers = new ConcurrentHashSet<Func<IPBannedDTO, Task>>();
        SWBuffer<RateLimitSnapshotDTO> _onRateLimitRunningLowBuffer;
        SWBuffer<List<RateLimitSnapshotDTO>> _onRateLimitsExceededBuffer;
        SWBuffer<IPBannedDTO> _onIPBannedBuffer;

        public RateLimitMonitor(IBufferManager bufferManager, ILogger logger)
        {
            _logger = logger;
            // Each buffer delivers its queued items to the matching PassAlong method below.
            _onRateLimitRunningLowBuffer = bufferManager.CreateAllItemsBuffer<RateLimitSnapshotDTO>(PassAlongRateLimitsRunningLow, "OnRateLimitsRunningLow");
            _onRateLimitsExceededBuffer = bufferManager.CreateAllItemsBuffer<List<RateLimitSnapshotDTO>>(PassAlongRateLimitsExceeded, "OnRateLimitsExceeded");
            _onIPBannedBuffer = bufferManager.CreateAllItemsBuffer<IPBannedDTO>(PassAlongIPBanned, "OnIPBanned");
        }

        private ILogger _logger { get; set; }

        public void RateLimitsRunningLow(RateLimitSnapshotDTO snapshot) 
        {
            string warn = $"Rate Limits running low on Exchange {snapshot.ExchangeName.ToString()}. Your requests are being queued and are released as fast as possible to avoiding getting rate limited. Please slow down calls to the exchange. The topic getting queued is {snapshot.Topic}.";
            _logger?.Warn(warn);
            // Logging happens on the caller's thread; subscribers are reached only through the
            // buffer.
            _onRateLimitRunningLowBuffer.Enqueue(snapshot);
        }

        public void RateLimitsExceeded(List<RateLimitSnapshotDTO> snapshots) 
        {
            foreach(RateLimitSnapshotDTO snapshot in snapshots)
            {
                _logger?.Warn($"Rate Limit Exceeded! Slow down calls to the exchange. Topic {snapshot.Topic}.");
            }
            // The whole list is buffered as one item after a warning has been logged for each
            // snapshot in it.
            _onRateLimitsExceededBuffer.Enqueue(snapshots);
        }

        public void IPBanned(IPBannedDTO ipBannedInfo) 
        {
            string warning = $"IP banned on Exchange {ipBannedInfo.ExchangeName.ToString()} until {ipBannedInfo.BannedUntilUTC.ToString()} UTC.";
            // An IP ban is logged as an error, unlike the other two reports, which log warnings.
            _logger?.Error(warning, nameof(IPBanned));
            _onIPBannedBuffer.Enqueue(ipBannedInfo);
        }

        async Task PassAlongRateLimitsRunningLow(RateLimitSnapshotDTO snapshot)
        {
            // Callbacks are awaited one after another, so a slow subscriber delays the rest, and
            // an exception from one ends the loop for that item.
            foreach (var callback in _onRateLimitsRunningLowSubscribers)
            {
                await callback(snapshot);
            }
        }

        async Task PassAlongRateLimitsExceeded(List<RateLimitSnapshotDTO> list)
        {
            foreach (var callback in _onRateLimitsExceededSubscribers)
            {
                await callback(list);
            }
        }

        async Task PassAlongIPBanned(IPBannedDTO info)
        {
            foreach (var callback in _onIPBannedSubscribers)
            {
                await callback(info);
            }
        }

        public void SubscribeToOnRateLimitsRunningLow(SWSubscribeType subscribeType, Func<RateLimitSnapshotDTO, Task> callback)
        {
            // Any value other than Subscribe removes the callback; removing a delegate that was
            // never added has no effect.
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                _onRateLimitsRunningLowSubscribers.Add(callback);
            }
            else
            {
                _onRateLimitsRunningLowSubscribers.TryRemove(callback);
            }
        }

        public void SubscribeToOnRateLimitsExceeded(SWSubscribeType subscribeType, Func<List<RateLimitSnapshotDTO>, Task> callback)
        {
            // Same add-or-remove rule as the running-low subscription.
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                _onRateLimitsExceededSubscribers.Add(callback);
            }
            else
            {
                _onRateLimitsExceededSubscribers.TryRemove(callback);
            }
        }

        public void SubscribeToOnIPBanned(SWSubscribeType subscribeType, Func<IPBannedDTO, Task> callback)
        {
            // Same add-or-remove rule as the running-low subscription.
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                _onIPBannedSubscribers.Add(callback);
            }
            else
            {
                _onIPBannedSubscribers.TryRemove(callback);
            }
        }

    }
}
