/*
 * Samples the buffer manager's buffer statuses on a self-rescheduling timer. It keeps the latest
 * sample as Snapshot plus a short rolling history, and derives a Good, Warning or Critical status
 * from how many buffers are over a length limit. Each run publishes the new snapshot through the
 * base class's data-updated path, then calls DetectAlerts, which publishes a status-changed event
 * only when the level moves. The mute time is stored in the engine settings under
 * BufferNannyMuteUntil.
 */
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;
using System.Collections.Concurrent;

namespace MITEVEX.Engine.Nannies
{
    public class BuffersNanny : NannyBase<BufferSnapshots, NannyStatus>
    {
        public override string Name { get; } = "Buffers";
        public override BufferSnapshots Snapshot { get; protected set; }
        public override List<BufferSnapshots> History => _history.ToList();
        public override NannyStatus Status { get; protected set; }
        public override List<NannyStatus> StatusHistory { get; } = new();

        private Timer _refreshTimer;
        private ConcurrentQueue<BufferSnapshots> _history = new();

        public BuffersNanny(IBufferManager bufferManager, ILogger logger, IEngineSettingsService engineSettingsService) : base(logger, bufferManager, engineSettingsService)
        {
            _refreshTimer = new Timer(OnRefreshTimer);
            // A due time of 0 with period Timeout.Infinite fires once right away. Each run reschedules itself in
            // the finally block, so runs never overlap and each starts 5 seconds after the
            // previous one finishes.
            _refreshTimer.Change(0, Timeout.Infinite);
            Status = new NannyStatus(NannyStatusLevel.Good, SWDateTime.UTCNow);
            // Seeds Snapshot from the current buffer statuses so it holds data even if no timer
            // run has finished yet.
            Snapshot = new BufferSnapshots(bufferManager.GetBufferStatuses());
        }

        /// <summary>
        /// async void because it is a timer callback; the outer catch handles every failure, and
        /// the logging call is itself guarded so no exception escapes onto the timer thread.
        /// </summary>
        private async void OnRefreshTimer(object state)
        {
            try
            {
                var newSnapshot = new BufferSnapshots(BufferManager.GetBufferStatuses());
                Snapshot = newSnapshot;

                _history.Enqueue(newSnapshot);
                // Trims the queue to the 10 most recent snapshots, dropping the oldest first;
                // History copies the queue on each check.
                while (History.Count > 10)
                    _history.TryDequeue(out _);

                await EnqueueToDataUpdatedBufferIfNotMuted(newSnapshot);
                // Runs after Snapshot is assigned because DetectAlerts reads the Snapshot
                // property, not the local variable.
                await DetectAlerts();
            }
            catch (Exception ex)
            {
                try { await Logger.Error(ex, nameof(OnRefreshTimer)); }
                catch (Exception) { }
            }
            finally
            {
                _refreshTimer?.Change(5000, Timeout.Infinite);
            }
        }

        private async Task DetectAlerts()
        {
            try
            {
                // A buffer counts as critical when its Length exceeds 500. For buffer lengths 20,
                // 600 and 900 the count is 2, which maps to Critical; exactly one such buffer
                // gives Warning, and none gives Good.
                var criticalCount = Snapshot.BufferStatuses.Count(x => x.Length > 500);
                var currentStatus = Status;
                var level = criticalCount switch
                {
                    0 => NannyStatusLevel.Good,
                    1 => NannyStatusLevel.Warning,
                    _ => NannyStatusLevel.Critical
                };
                // Only a change of level publishes, so Status keeps the timestamp of the last
                // change rather than of the last check.
                if (level != currentStatus.StatusLevel)
                {
                    var statusChangedDTO = new StatusChangedDTO<NannyStatus>(currentStatus, new NannyStatus(level, SWDateTime.UTCNow));
                    Status = statusChangedDTO.NewStatus;
                    await EnqueueToStatusUpdatedBufferIfNotMuted(statusChangedDTO);
                }
            }
            catch (Exception ex) { await Logger.Error(ex, nameof(DetectAlerts)); }
        }

        protected override void SaveMuteUntilSetting(DateTime? mutedUntil)
        {
            var clone = EngineSettingsService.GetEngineSettingsClone();
            clone.BufferNannyMuteUntil = mutedUntil;
            EngineSettingsService.UpdateTo(clone);
        }

        protected override DateTime? LoadMuteUntilSetting()
        {
            return EngineSettingsService.GetEngineSettingsClone().BufferNannyMuteUntil;
        }
    }
}
