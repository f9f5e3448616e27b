/*
 * Rolls the statuses of seven child nannies up into one overall level. The constructor subscribes
 * to each child's status-changed event, and every such event reruns DetermineStatus. That method
 * reads each unmuted child's current level, takes the highest, and publishes a HelicopterMomStatus
 * carrying the overall and per-child levels when the overall level differs from the current one.
 * Muted children are left out of the maximum and reported as Good. The mute time is stored in the
 * engine settings under HelicopterMomMuteUntil.
 */
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;
using System.Collections.Concurrent;

namespace MITEVEX.Engine.Nannies
{
    public class HelicopterMom : NannyBase<Potato, HelicopterMomStatus>
    {
        public override string Name { get; } = "Helicopter Mom";
        public override Potato Snapshot { get; protected set; } = new Potato();
        public override List<Potato> History => _history.ToList();
        public override HelicopterMomStatus Status { get; protected set; }
        public override List<HelicopterMomStatus> StatusHistory { get; } = new();

        private ConcurrentQueue<Potato> _history = new();
        private RateLimitNanny _rateLimitNanny;
        private BuffersNanny _buffersNanny;
        private InternetHealthNanny _internetHealthNanny;
        private SystemStatusNanny _systemStatusNanny;
        private TimeSyncNanny _timeSyncNanny;
        private SecurityNanny _securityNanny;
        private StabilityNanny _stabilityNanny;
        private RestRequestsDurationNanny _restRequestDurationNanny;


        public HelicopterMom(
            ILogger logger,
            IBufferManager bufferManager,
            BuffersNanny buffersNanny,
            RateLimitNanny rateLimitNanny,
            InternetHealthNanny internetHealthNanny,
            SystemStatusNanny systemStatusNanny,
            TimeSyncNanny timeSyncNanny,
            SecurityNanny securityNanny,
            StabilityNanny stabilityNanny,
            RestRequestsDurationNanny restRequestDurationNanny,
            IEngineSettingsService engineSettingsService)
            : base(logger, bufferManager, engineSettingsService)
        {
            _buffersNanny = buffersNanny;
            _rateLimitNanny = rateLimitNanny;
            _internetHealthNanny = internetHealthNanny;
            _systemStatusNanny = systemStatusNanny;
            _timeSyncNanny = timeSyncNanny;
            _securityNanny = securityNanny;
            _stabilityNanny = stabilityNanny;
            _restRequestDurationNanny = restRequestDurationNanny;

            // Each child's event goes to a handler that ignores the payload and recomputes from
            // the children's current Status properties.
            _buffersNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, OnBuffersStatusChanged);
            _rateLimitNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, OnRateLimitsStatusChanged);
            _internetHealthNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, OnInternetStatusChanged);
            _systemStatusNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, OnSystemStatusChanged);
            _timeSyncNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, OnTimeSyncStatusChanged);
            _securityNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, OnSecurityStatusChanged);
            _stabilityNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, OnStabilityStatusChanged);

            // Starts with the overall level and all seven child levels at Good and records that
            // start, so the first DetermineStatus compares against Good. The argument order is
            // overall level, then rate limit, buffers, internet, system, time sync, security and
            // stability, then the timestamp, the same order DetermineStatus uses.
            Status = new HelicopterMomStatus(NannyStatusLevel.Good, NannyStatusLevel.Good, NannyStatusLevel.Good,
                NannyStatusLevel.Good, NannyStatusLevel.Good, NannyStatusLevel.Good,
                NannyStatusLevel.Good, NannyStatusLevel.Good, SWDateTime.UTCNow);
            StatusHistory.Add(Status);
        }

        protected override void SaveMuteUntilSetting(DateTime? mutedUntil)
        {
            var clone = EngineSettingsService.GetEngineSettingsClone();
            clone.HelicopterMomMuteUntil = mutedUntil;
            EngineSettingsService.UpdateTo(clone);
        }

        protected override DateTime? LoadMuteUntilSetting()
        {
            return EngineSettingsService.GetEngineSettingsClone().HelicopterMomMuteUntil;
        }

        /// <summary>
        /// Recomputes from scratch on every call instead of using the triggering event, so the
        /// result reflects whatever each child holds at the moment it runs, including changes from
        /// children that did not raise this event.
        /// </summary>
        private async Task DetermineStatus()
        {
            try
            {
                var currentOverallStatus = Status;
                // Only unmuted children are added here, so only they contribute to the maximum; a
                // muted child keeps Good in its per-child field.
                var statusLevels = new List<NannyStatusLevel>();
                var rateLimitStatus = NannyStatusLevel.Good;
                var buffersStatus = NannyStatusLevel.Good;
                var internetStatus = NannyStatusLevel.Good;
                var systemStatus = NannyStatusLevel.Good;
                var timeSyncStatus = NannyStatusLevel.Good;
                var securityStatus = NannyStatusLevel.Good;
                var stabilityStatus = NannyStatusLevel.Good;

                if (!_rateLimitNanny.IsMuted()) { rateLimitStatus = _rateLimitNanny.Status.StatusLevel; statusLevels.Add(rateLimitStatus); }
                if (!_buffersNanny.IsMuted()) { buffersStatus = _buffersNanny.Status.StatusLevel; statusLevels.Add(buffersStatus); }
                if (!_internetHealthNanny.IsMuted()) { internetStatus = _internetHealthNanny.Status.StatusLevel; statusLevels.Add(internetStatus); }
                if (!_systemStatusNanny.IsMuted()) { systemStatus = _systemStatusNanny.Status.StatusLevel; statusLevels.Add(systemStatus); }
                if (!_timeSyncNanny.IsMuted()) { timeSyncStatus = _timeSyncNanny.Status.StatusLevel; statusLevels.Add(timeSyncStatus); }
                if (!_securityNanny.IsMuted()) { securityStatus = _securityNanny.Status.StatusLevel; statusLevels.Add(securityStatus); }
                if (!_stabilityNanny.IsMuted()) { stabilityStatus = _stabilityNanny.Status.StatusLevel; statusLevels.Add(stabilityStatus); }

                // Takes the highest level by the enum's declared order. If every child is muted
                // the list is empty, Max throws, and the catch below logs it without changing
                // Status.
                var newStatusLevel = statusLevels.Max();

                // If only a per-child level changes while the overall level stays the same,
                // nothing is published and Status and StatusHistory keep the older per-child
                // values.
                if (currentOverallStatus.StatusLevel != newStatusLevel)
                {
                    var newStatus = new HelicopterMomStatus(newStatusLevel, rateLimitStatus, buffersStatus,
                        internetStatus, systemStatus, timeSyncStatus, securityStatus, stabilityStatus, SWDateTime.UTCNow);
                    Status = newStatus;
                    // StatusHistory gains one entry per change of overall level, and this class
                    // sets no cap on its size.
                    StatusHistory.Add(Status);
                    await EnqueueToStatusUpdatedBufferIfNotMuted(new StatusChangedDTO<HelicopterMomStatus>(currentOverallStatus, newStatus));
                }
            }
            catch (Exception ex)
            {
                // The logging call is wrapped on its own so that a failing logger cannot throw out
                // of the handler.
                try { await Logger.Error(ex, nameof(DetermineStatus)); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// All seven handlers discard their event argument and start the same full recomputation.
        /// </summary>
        private Task OnBuffersStatusChanged(StatusChangedDTO<NannyStatus> e) => DetermineStatus();
        private Task OnRateLimitsStatusChanged(StatusChangedDTO<RateLimitStatus> e) => DetermineStatus();
        private Task OnInternetStatusChanged(StatusChangedDTO<InternetStatus> e) => DetermineStatus();
        private Task OnSystemStatusChanged(StatusChangedDTO<NannyStatus> e) => DetermineStatus();
        private Task OnTimeSyncStatusChanged(StatusChangedDTO<NannyStatus> e) => DetermineStatus();
        private Task OnSecurityStatusChanged(StatusChangedDTO<NannyStatus> e) => DetermineStatus();
        private Task OnStabilityStatusChanged(StatusChangedDTO<NannyStatus> e) => DetermineStatus();
    }
}
