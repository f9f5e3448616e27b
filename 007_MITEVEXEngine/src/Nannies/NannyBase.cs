/*
 * Keeps a nanny's mute state and fans out its mute, status and snapshot changes to subscribers
 * through buffers made by the buffer manager. A derived nanny reports through the two protected
 * enqueue methods. Each buffer later calls a PassAlong method, which awaits every registered
 * callback in turn. The mute end time is restored from settings when the nanny is built and saved
 * again on each change. A one-shot timer clears the mute when that time is reached.
 */
using ConcurrentCollections;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;
using System.Threading;

namespace MITEVEX.Engine.Nannies
{
    /// <summary>
    /// This is the base class for nannies. The base class handles mute and unmute functionality and passes status and data updates along to subscribers, 
    /// this allows all nannies to have the exact same mute and unmute functionality. 
    /// Each nanny inheriting from the nanny base class must still handle their own state and anything else they are required to do.
    /// </summary>
    public abstract class NannyBase<TSnapshot, TStatus> : INanny<TSnapshot, TStatus>,
                                                          IDisposable
                                                          where TStatus : NannyStatus
    {
        protected readonly ILogger Logger;
        protected readonly IBufferManager BufferManager;
        protected readonly IEngineSettingsService EngineSettingsService;
        /// <summary>
        /// Hash sets of callbacks, so subscribing the same delegate twice stores it once, and
        /// unsubscribing needs an equal delegate.
        /// </summary>
        private readonly ConcurrentHashSet<Func<StatusChangedDTO<DateTime?>, Task>> _muteUntilCallbacks = [];
        private readonly ConcurrentHashSet<Func<StatusChangedDTO<TStatus>, Task>> _statusChangedSubscribers = [];
        private readonly ConcurrentHashSet<Func<TSnapshot, Task>> _dataUpdatedSubscribers = [];
        /// <summary>
        /// Each buffer's flush target is the matching PassAlong method; all three are created in
        /// the constructor.
        /// </summary>
        private readonly SWBuffer<StatusChangedDTO<DateTime?>> _muteUntilBuffer;
        private readonly SWBuffer<StatusChangedDTO<TStatus>> _statusChangedBuffer;
        private readonly SWBuffer<TSnapshot> _dataUpdatedBuffer;



        /// <summary>
        /// One-shot timer that calls Unmute when MutedUntil is reached; it is replaced each time
        /// the mute time changes.
        /// </summary>
        private Timer? _muteTimer;



        public abstract string Name { get; }
        public abstract TStatus Status { get; protected set; }
        public abstract List<TStatus> StatusHistory { get; }
        public abstract TSnapshot Snapshot { get; protected set; }
        public abstract List<TSnapshot> History { get; }
        protected abstract DateTime? LoadMuteUntilSetting();
        protected abstract void SaveMuteUntilSetting(DateTime? mutedUntil);
        /// <summary>
        /// UTC time the mute lasts until, or null when not muted; a past value means not muted even
        /// before the timer clears it.
        /// </summary>
        public DateTime? MutedUntil { get; protected set; }


        /// <summary>
        /// If not null, the Nanny will buffer the snapshots it produces and give them out at a specified interval, if null, no buffering will take place and all snapshots are passed along to the subscribers.
        /// </summary>
        protected virtual int? DataUpdateBufferTimeout { get; } = null;

        /// <summary>
        /// Runs before the derived constructor body, yet it reads Name and DataUpdateBufferTimeout
        /// and calls LoadMuteUntilSetting. A derived class must therefore set these through
        /// property initializers or constant getters, not in its own constructor. In C#, derived
        /// initializers run before the base constructor.
        /// </summary>
        protected NannyBase(ILogger logger, IBufferManager bufferManager, IEngineSettingsService engineSettingsService)
        {
            Logger = logger;
            BufferManager = bufferManager;
            EngineSettingsService = engineSettingsService;
            // Mute changes go to a last-item buffer with 100 as its timing argument, and no
            // IsMuted predicate, unlike the status and data buffers.
            _muteUntilBuffer = BufferManager.CreateLastItemBuffer<StatusChangedDTO<DateTime?>>(PassAlongMuteUntilChanged, 100, $"Nanny|{Name}|Mute");
            _statusChangedBuffer = BufferManager.CreateAllItemsBuffer<StatusChangedDTO<TStatus>>
                                       (PassAlongStatusChanged, $"Nanny|{Name}|Status", (StatusChangedDTO<TStatus> status) => IsMuted());


            // With a timeout, snapshots go to a last-item buffer using that value, for example
            // 1000 in the rate limit nanny. With null, every snapshot goes to an all-items buffer.
            if (DataUpdateBufferTimeout != null)
            {
                _dataUpdatedBuffer = BufferManager.CreateLastItemBuffer<TSnapshot>(PassAlongDataUpdated, (int)DataUpdateBufferTimeout, $"Nanny|{Name}|Snapshot", (TSnapshot snapshot) => IsMuted());
            }
            else
            {
                _dataUpdatedBuffer = BufferManager.CreateAllItemsBuffer<TSnapshot>(PassAlongDataUpdated, $"Nanny|{Name}|Snapshot", (TSnapshot snapshot) => IsMuted());
            }

            // Restores a persisted mute; a stored time that has already passed starts no timer.
            MutedUntil = LoadMuteUntilSetting();
            StartMuteTimerIfRequired(MutedUntil);
        }

        public Task Mute(TimeSpan timeToMuteFor)
        {
            // Example: a 30 minute mute requested at 10:00 UTC sets MutedUntil to 10:30 UTC and
            // arms the timer for 30 minutes.
            var muteUntil = SWDateTime.UTCNow.Add(timeToMuteFor);
            return UpdateMutedUntilAndNotifyIfChanged(muteUntil);
        }

        public Task Unmute()
        {
            return UpdateMutedUntilAndNotifyIfChanged(null);
        }

        public bool IsMuted()
        {
            return MutedUntil == null ? false : MutedUntil.Value > SWDateTime.UTCNow;
        }

        /// <summary>
        /// Any type other than Subscribe removes the callback; removing one that was never added is
        /// harmless.
        /// </summary>
        public void SubscribeToMuteUntilUpdated(SWSubscribeType type, Func<StatusChangedDTO<DateTime?>, Task> callback)
        {
            if (type == SWSubscribeType.Subscribe)
            {
                _muteUntilCallbacks.Add(callback);
            }
            else
            {
                _muteUntilCallbacks.TryRemove(callback);
            }
        }

        public void SubscribeToStatusChanged(SWSubscribeType subscribeType, Func<StatusChangedDTO<TStatus>, Task> callback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                _statusChangedSubscribers.Add(callback);
            }
            else
            {
                _statusChangedSubscribers.TryRemove(callback);
            }
        }

        public void SubscribeToDataUpdated(SWSubscribeType subscribeType, Func<TSnapshot, Task> callback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                _dataUpdatedSubscribers.Add(callback);
            }
            else
            {
                _dataUpdatedSubscribers.TryRemove(callback);
            }
        }


        /// <summary>
        /// Enqueues unconditionally; the only mute check is the IsMuted predicate handed to this
        /// buffer in the constructor.
        /// </summary>
        protected Task EnqueueToStatusUpdatedBufferIfNotMuted(StatusChangedDTO<TStatus> statusChanged)
        {
            return _statusChangedBuffer.Enqueue(statusChanged);
        }

        protected Task EnqueueToDataUpdatedBufferIfNotMuted(TSnapshot data)
        {
            return _dataUpdatedBuffer.Enqueue(data);
        }

        /// <summary>
        /// Awaits subscribers one after another, so a slow callback delays the rest, and an
        /// exception stops the remaining ones.
        /// </summary>
        private async Task PassAlongMuteUntilChanged(StatusChangedDTO<DateTime?> muteUntil)
        {
            foreach (var subscriber in _muteUntilCallbacks)
            {
                await subscriber(muteUntil);
            }
        }

        private async Task PassAlongStatusChanged(StatusChangedDTO<TStatus> args)
        {
            foreach (var subscriber in _statusChangedSubscribers)
            {
                await subscriber(args);
            }
        }

        private async Task PassAlongDataUpdated(TSnapshot snapshot)
        {
            foreach (var subscriber in _dataUpdatedSubscribers)
            {
                await subscriber(snapshot);
            }
        }

        /// <summary>
        /// Timer callback, hence async void: every exception must be caught here, and even a
        /// failure while logging is swallowed.
        /// </summary>
        private async void OnMuteTimerTick(object? state)
        {
            try
            {
                await Unmute();
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, nameof(OnMuteTimerTick));
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Does nothing when the new value equals the current one, so Unmute while unmuted sends no
        /// notification and saves nothing. On a change it updates the field, re-arms the timer,
        /// notifies subscribers of old and new values, and only then persists.
        /// </summary>
        private async Task UpdateMutedUntilAndNotifyIfChanged(DateTime? muteUntil)
        {
            var oldMuteUntil = MutedUntil;
            var currentMuteUntil = MutedUntil;
            if (currentMuteUntil != muteUntil)
            {
                MutedUntil = muteUntil;
                StartMuteTimerIfRequired(muteUntil);
                await _muteUntilBuffer.Enqueue(new StatusChangedDTO<DateTime?>(oldMuteUntil, muteUntil));
                SaveMuteUntilSetting(muteUntil);
            }
        }

        /// <summary>
        /// Always disposes the previous timer first, so at most one unmute is pending. A null or
        /// past time leaves no timer running.
        /// </summary>
        private void StartMuteTimerIfRequired(DateTime? muteUntil)
        {
            _muteTimer?.Dispose();
            _muteTimer = null;

            var utcNow = SWDateTime.UTCNow;
            if (muteUntil != null && muteUntil > utcNow)
            {
                TimeSpan delay = muteUntil.Value - utcNow;
                _muteTimer = new Timer(OnMuteTimerTick, null, delay, Timeout.InfiniteTimeSpan);
            }
        }

        /// <summary>
        /// Only the mute timer is released; subscriptions and buffers are left as they are.
        /// </summary>
        public void Dispose()
        {
            _muteTimer?.Dispose();
        }
    }
}
