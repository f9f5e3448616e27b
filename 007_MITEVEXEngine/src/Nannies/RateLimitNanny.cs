/*
 * Follows the API rate limits of every exchange account the SubWay has loaded. It keeps their
 * latest snapshots in one dictionary keyed by rate limit id and pushes that dictionary to data
 * subscribers. Load progress events attach each exchange's rate limit updates and detach removed
 * accounts, which also publishes the ids of deleted limits. Rate limit monitor events raise the
 * status to Warning or Critical or flag an exchange as IP banned. A refresh timer every five
 * seconds puts an expired non-Good status back to Good. The mute time is kept in the engine
 * settings.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using ConcurrentCollections;
using MITEVEX.Utilities;
using System.Collections.Concurrent;
using MITEVEX.Engine.Utilities;
using MITEVEX.WebService.Models;
using MITEVEX.Utilities.Buffers;
using Microsoft.IdentityModel.Tokens;
using System.Threading;

namespace MITEVEX.Engine.Nannies
{
    public class RateLimitNanny : NannyBase<RateLimitSnapshot, RateLimitStatus>
    {
        private bool _updatingRateLimits;
        private RateLimitMonitor _rateLimitMonitor;
        private readonly SubWay _subWay;
        private Timer _refreshTimer;
        private ConcurrentHashSet<Func<RatesDeletedEventArgs, Task>> _rateLimitsDeletedSubscribers = new ConcurrentHashSet<Func<RatesDeletedEventArgs, Task>>();
        private List<SWExchangeBase> _currentlyLoadedExchanges = [];
        private SWConcDictionary<string, bool> _apiKeyUniqueIds = new SWConcDictionary<string, bool>();
        /// <summary>
        /// Seconds a non-Good status lasts before the refresh timer resets it to Good.
        /// </summary>
        public const int STATUS_LIFESPAN = 5;
        public const int ALERT_LIFESPAN = 1;
        private SWBuffer<RatesDeletedEventArgs> _rateLimitsDeletedBuffer;
        private ConcurrentQueue<RateLimitSnapshot> _history = new ConcurrentQueue<RateLimitSnapshot>();
        private int _objectDisposedExceptionCounter = 0;
        public override string Name { get; } = "Rate Limits";
        public override RateLimitSnapshot Snapshot { get; protected set; } = new RateLimitSnapshot();
        public override List<RateLimitSnapshot> History { get; } = new List<RateLimitSnapshot>();
        public override RateLimitStatus Status { get; protected set; } = new RateLimitStatus(NannyStatusLevel.Good, null, SWDateTime.UTCNow);
        public override List<RateLimitStatus> StatusHistory { get; } = new List<RateLimitStatus>();
        /// <summary>
        /// Selects the last-item snapshot buffer in the base constructor, with 1000 as its timeout.
        /// </summary>
        protected override int? DataUpdateBufferTimeout { get; } = 1000;
        /// <summary>
        /// True for an exchange after an IP ban is reported; entries are added as false when an
        /// account loads and removed when it unloads.
        /// </summary>
        public SWConcDictionary<ExchangeName, bool> BannedExchanges { get; private set; } = new SWConcDictionary<ExchangeName, bool>();


        /// <summary>
        /// The base constructor has already run here, including loading the mute setting, so Name
        /// and the buffer timeout come from property initializers.
        /// </summary>
        public RateLimitNanny(ILogger logger, IBufferManager bufferManager, RateLimitMonitor rateLimitMonitor, SubWay subWay, IEngineSettingsService engineSettingsService) : base(logger, bufferManager, engineSettingsService)
        {
            _rateLimitMonitor = rateLimitMonitor;
            _subWay = subWay;
            _subWay.SubscribeToSWExchangeLoadProgress(SWSubscribeType.Subscribe, OnAccountsUpdated);

            _rateLimitsDeletedBuffer = BufferManager.CreateAllItemsBuffer<RatesDeletedEventArgs>(PassAlongRateLimitsDeleted, $"NannyRateLimits|Deleted");

            _rateLimitMonitor.SubscribeToOnIPBanned(SWSubscribeType.Subscribe, _rateLimitMonitor_OnIPBanned);
            _rateLimitMonitor.SubscribeToOnRateLimitsRunningLow(SWSubscribeType.Subscribe, _rateLimitMonitor_OnRateLimitsRunningLow);
            _rateLimitMonitor.SubscribeToOnRateLimitsExceeded(SWSubscribeType.Subscribe, _rateLimitMonitor_OnRateLimitsExceeded);

            // Due time 0 with no period fires the first check at once. Each tick re-arms itself,
            // so ticks never overlap.
            _refreshTimer = new Timer(OnRefreshTimer);
            _refreshTimer.Change(0, Timeout.Infinite);
        }

        public void SubscribeToRateLimitsDeleted(SWSubscribeType subscribeType, Func<RatesDeletedEventArgs, Task> callback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                _rateLimitsDeletedSubscribers.Add(callback);
            }
            else
            {
                _rateLimitsDeletedSubscribers.TryRemove(callback);
            }
        }

        private async Task PassAlongRateLimitsDeleted(RatesDeletedEventArgs args)
        {
            foreach (var subscriber in _rateLimitsDeletedSubscribers)
            {
                await subscriber(args);
            }
        }

        /// <summary>
        /// Example: a Warning set at 12:00:00 expires after 12:00:05, and the next tick, at most
        /// about five seconds later, resets it to Good. Such a reset is not added to StatusHistory.
        /// </summary>
        private async void OnRefreshTimer(object? state)
        {
            try
            {
                if (Status.StatusLevel != NannyStatusLevel.Good)
                {
                    if (Status.DateTimeUTC.AddSeconds(STATUS_LIFESPAN) < SWDateTime.UTCNow)
                    {
                        var oldStatus = Status;
                        var newStatus = new RateLimitStatus(NannyStatusLevel.Good, null, SWDateTime.UTCNow);

                        Status = newStatus;
                        await EnqueueToStatusUpdatedBufferIfNotMuted(new StatusChangedDTO<RateLimitStatus>(oldStatus, newStatus));
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, nameof(OnRefreshTimer));
                }
                catch
                {
                }
            }
            finally
            {
                // Re-armed in finally so the five-second polling continues even after an error.
                _refreshTimer?.Change(5000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Runs on every load progress event and re-attaches all loaded exchanges each time. TryAdd
        /// keeps existing entries, so a ban already set to true survives a reload.
        /// </summary>
        private async Task OnAccountsUpdated(SWExchangeLoadProgressDTO e)
        {
            try
            {
                List<SWExchangeBase> loadedExchanges = _subWay.GetLoadedSWExchangesBase();
                foreach (SWExchangeBase exchange in loadedExchanges)
                {
                    await AttachToRateLimits(exchange);

                    _apiKeyUniqueIds.TryAdd(exchange.SWExchangeInfo.KeyDTO.UniqueId, false);
                    BannedExchanges.TryAdd(exchange.SWExchangeInfo.KeyDTO.ExchangeName, false);
                }

                List<ISWExchange> exchanges = _subWay.GetLoadedSWExchanges();
                // Removed accounts are looked for only when the loaded count differs from the
                // previous event's list. Each old exchange is checked with Contains against the
                // current list.
                if (_currentlyLoadedExchanges.Count != exchanges.Count)
                {
                    //We need to find out which account got removed, so we can clean out it API rate limits
                    foreach (SWExchangeBase exchange in _currentlyLoadedExchanges)
                    {
                        if (!exchanges.Contains(exchange))
                        {
                            await DettachRateLimit(exchange);

                            _apiKeyUniqueIds.TryRemove(exchange.SWExchangeInfo.KeyDTO.UniqueId, out var _);
                            BannedExchanges.TryRemove(exchange.SWExchangeInfo.KeyDTO.ExchangeName, out var _);
                        }
                    }
                }

                // The list saved here is what the next event compares against to find removals.
                _currentlyLoadedExchanges = loadedExchanges;
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, nameof(OnAccountsUpdated));
            }
        }

        /// <summary>
        /// Unsubscribes the removed exchange, then asks its sync context for the snapshots under
        /// the account's key id. Each one found in the shared dictionary is removed, except shared
        /// limits while another loaded account has the same exchange name. The list of removed ids
        /// is always published, even when it is empty.
        /// </summary>
        private async Task DettachRateLimit(SWExchangeBase swExchange)
        {
            try
            {
                if (swExchange == null) { return; }
                if (swExchange?.PrivateExchange?.Requestor?.SyncContext != null)
                {
                    await swExchange.SubscribeToRateLimitUpdates(SWSubscribeType.UnSubscribe, OnRateLimitsChanged);
                    var snapshots = await swExchange.PrivateExchange.Requestor.SyncContext.GetRateLimitSnapshots(swExchange.SWExchangeInfo.KeyDTO.UniqueId);

                    List<string> deletedRateLimits = new List<string>();

                    foreach (var rateLimitSnapshot in snapshots)
                    {
                        if (Snapshot.RateLimitDictionary.ContainsKey(rateLimitSnapshot.RateLimitModelUniqueId))
                        {
                            if (rateLimitSnapshot.Shared)
                            {
                                //Since the rate limit is marked shared, that means all accounts using this exchange are hitting the same rate limit number
                                //When one account is removed, other accounts are still on, so the rate limit is still needed so we dont remove it
                                //BUT if all accounts are deleted, the rate limit will still be in the dicitonary, so we have to remove this one when when theres no account for it loaded
                                //eg. you have bybit accounts 1,2 and 3 loaded. they all show the same rate limit info. Then if you delete accounts 1 and 2 the rate limit remains because acoount 3 is loaded still
                                //But if you delete accont 3 as well thenm the rate limit has to remove as there is now no bybitted account loaded.
                                if (!_subWay.GetLoadedSWExchanges().Any(x => x.SWExchangeInfo.KeyDTO.ExchangeName == rateLimitSnapshot.ExchangeName))
                                {
                                    Snapshot.RateLimitDictionary.TryRemove(rateLimitSnapshot.RateLimitModelUniqueId, out var value);
                                    deletedRateLimits.Add(rateLimitSnapshot.RateLimitModelUniqueId);
                                }
                            }
                            else
                            {
                                Snapshot.RateLimitDictionary.TryRemove(rateLimitSnapshot.RateLimitModelUniqueId, out var _);
                                deletedRateLimits.Add(rateLimitSnapshot.RateLimitModelUniqueId);
                            }
                        }
                    }

                    await _rateLimitsDeletedBuffer.Enqueue(new RatesDeletedEventArgs(deletedRateLimits));
                }
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, nameof(DettachRateLimit));
            }
        }

        /// <summary>
        /// Exchanges without a sync context are skipped and never receive rate limit updates here.
        /// </summary>
        private async Task AttachToRateLimits(SWExchangeBase swExchange)
        {
            if (swExchange == null) { return; }

            if (swExchange.PrivateExchange.Requestor.SyncContext != null)
                await swExchange.SubscribeToRateLimitUpdates(SWSubscribeType.Subscribe, OnRateLimitsChanged);
        }

        /// <summary>
        /// Empty or null update lists are ignored before any snapshot is touched.
        /// </summary>
        private async Task OnRateLimitsChanged(List<RateLimitSnapshotDTO> snapshots)
        {
            try
            {
                if (!snapshots.IsNullOrEmpty())
                {
                    await UpdateRateLimits(snapshots);
                }
            }
            catch (ObjectDisposedException)
            {
                //we cant crash the program from this, so we just count it and ignore it. 

                _objectDisposedExceptionCounter++;

                // Warns on every fifth occurrence, that is at counts 5, 10, 15 and so on.
                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                    await Logger.LogWarningMessageOnce($"RateLimitNanny has encountered {_objectDisposedExceptionCounter} {nameof(ObjectDisposedException)}(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, nameof(OnRateLimitsChanged));
            }
        }

        /// <summary>
        /// Inserts or replaces each snapshot by its rate limit id, then enqueues the whole Snapshot
        /// object rather than only the changed entries.
        /// </summary>
        private async Task UpdateRateLimits(List<RateLimitSnapshotDTO> rateLimitSnapshots)
        {
            try
            {
                foreach (var snapshot in rateLimitSnapshots)
                {
                    Snapshot.RateLimitDictionary[snapshot.RateLimitModelUniqueId] = snapshot;
                }
                await EnqueueToDataUpdatedBufferIfNotMuted(Snapshot);
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, nameof(UpdateRateLimits));
            }
        }

        /// <summary>
        /// Any exceeded report sets Critical and replaces the status snapshots with the reported
        /// list, whatever the previous level was.
        /// </summary>
        private async Task _rateLimitMonitor_OnRateLimitsExceeded(List<RateLimitSnapshotDTO> e)
        {
            try
            {
                RateLimitStatus newStatus = new RateLimitStatus(NannyStatusLevel.Critical, e, SWDateTime.UTCNow);
                StatusChangedDTO<RateLimitStatus> statusChanged = new StatusChangedDTO<RateLimitStatus>(Status, newStatus);

                Status = newStatus;
                StatusHistory.Add(newStatus);

                await EnqueueToStatusUpdatedBufferIfNotMuted(statusChanged);
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, nameof(_rateLimitMonitor_OnRateLimitsExceeded));
            }
        }

        /// <summary>
        /// Example: from Good, a low limit A gives Warning [A]; a later low limit B gives Warning
        /// [A, B]. After an exceeded report, more low reports stay Critical and append to that
        /// list. The earlier list is copied, not changed.
        /// </summary>
        private async Task _rateLimitMonitor_OnRateLimitsRunningLow(RateLimitSnapshotDTO e)
        {
            try
            {
                RateLimitStatus newStatus;
                if (Status.StatusLevel == NannyStatusLevel.Good)

                    //If this is the first problem, set it to a warning, otherwise keep the current level
                    newStatus = new RateLimitStatus(NannyStatusLevel.Warning, (Status.Snapshots?.ToList() ?? new List<RateLimitSnapshotDTO>()), SWDateTime.UTCNow);


                else
                    newStatus = new RateLimitStatus(Status.StatusLevel, (Status.Snapshots?.ToList() ?? new List<RateLimitSnapshotDTO>()), SWDateTime.UTCNow);

                newStatus.Snapshots?.Add(e);

                StatusChangedDTO<RateLimitStatus> statusChanged = new StatusChangedDTO<RateLimitStatus>(Status, newStatus);


                Status = newStatus;
                StatusHistory.Add(newStatus);
                await EnqueueToStatusUpdatedBufferIfNotMuted(statusChanged);
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, nameof(_rateLimitMonitor_OnRateLimitsRunningLow));
            }
        }

        private async Task _rateLimitMonitor_OnIPBanned(IPBannedDTO e)
        {
            try
            {
                // Both branches leave the flag true; TryAdd covers an exchange name not seen in a
                // load event.
                if (BannedExchanges.ContainsKey(e.ExchangeName))
                {
                    BannedExchanges[e.ExchangeName] = true;
                }
                else
                {
                    BannedExchanges.TryAdd(e.ExchangeName, true);
                }

                // Only subscribers receive this Critical change. Status and StatusHistory are left
                // as they were, so the refresh timer has nothing to reset.
                await EnqueueToStatusUpdatedBufferIfNotMuted(new StatusChangedDTO<RateLimitStatus>(Status, new RateLimitStatus(NannyStatusLevel.Critical, null, SWDateTime.UTCNow)));
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, "_rateLimitMonitor_OnIPBanned");
            }
        }

        /// <summary>
        /// Edits a clone of the settings and hands the whole object back, so only the mute field
        /// differs.
        /// </summary>
        protected override void SaveMuteUntilSetting(DateTime? mutedUntil)
        {
            var settings = EngineSettingsService.GetEngineSettingsClone();
            settings.RateLimitNannyMuteUntil = mutedUntil;
            EngineSettingsService.UpdateTo(settings);
        }

        /// <summary>
        /// Called from the base constructor, before this class's constructor body has run.
        /// </summary>
        protected override DateTime? LoadMuteUntilSetting()
        {
            return EngineSettingsService.GetEngineSettingsClone().RateLimitNannyMuteUntil;
        }
    }
}
