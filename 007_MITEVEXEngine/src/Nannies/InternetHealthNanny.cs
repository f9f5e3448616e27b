/*
 * Mirrors an OnlineMonitor into the nanny framework. Online-status changes from the monitor become
 * the nanny's InternetStatus and are published as status-changed events. Each batch of endpoint
 * health results becomes an InternetHealthSnapshot, kept as Snapshot and in a rolling history and
 * published as a data update. Both handlers are subscribed in the constructor, and the monitor
 * alone drives them.
 */
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.UtilitiesModels;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using System.Collections.Concurrent;


namespace MITEVEX.Engine.Nannies
{
    public class InternetHealthNanny : NannyBase<InternetHealthSnapshot, InternetStatus>
    {
        private readonly OnlineMonitor _onlineMonitor;

        public override string Name { get; } = "Internet Health";

        /// <summary>
        /// Starts at Loading, so the first report from the monitor with any other online status
        /// counts as a change and is published.
        /// </summary>
        public override InternetStatus Status { get; protected set; } = new(OnlineStatus.Loading, SWDateTime.UTCNow);
        public override List<InternetStatus> StatusHistory { get; } = new();
        public override InternetHealthSnapshot Snapshot { get; protected set; } = new InternetHealthSnapshot();
        public override List<InternetHealthSnapshot> History => _history.ToList();

        private ConcurrentQueue<InternetHealthSnapshot> _history = new();

        public InternetHealthNanny(ILogger logger, IBufferManager bufferManager, OnlineMonitor onlineMonitor, IEngineSettingsService engineSettingsService)
            : base(logger, bufferManager, engineSettingsService)
        {
            _onlineMonitor = onlineMonitor;

            _onlineMonitor.SubscribeToOnlineStatusChanged(SWSubscribeType.Subscribe, OnlineStatusChanged);
            _onlineMonitor.SubscribeToInternetHealthUpdated(SWSubscribeType.Subscribe, OnlineMonitor_InternetHealthUpdated);
        }

        private async Task OnlineStatusChanged(OnlineMonitorEventArgs e)
        {
            try
            {
                // A repeated report of the same online status is ignored and produces no event and
                // no history entry.
                if (Status.OnlineStatus != e.Status)
                {
                    // The event's new status and the stored Status are separate instances built
                    // from the same online status, each with its own timestamp.
                    var statusChangedDTO = new StatusChangedDTO<InternetStatus>(Status, new InternetStatus(e.Status, SWDateTime.UTCNow));
                    Status = new InternetStatus(e.Status, SWDateTime.UTCNow);
                    StatusHistory.Add(Status);
                    await EnqueueToStatusUpdatedBufferIfNotMuted(statusChangedDTO);
                }
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, nameof(OnlineStatusChanged));
            }
        }

        private async Task OnlineMonitor_InternetHealthUpdated(List<EndPointHealth> e)
        {
            try
            {
                var newSnapshot = new InternetHealthSnapshot(e);

                _history.Enqueue(newSnapshot);

                // Keeps the 300 most recent snapshots, dropping the oldest first; History copies
                // the queue on every check.
                while (History.Count > 300)
                {
                    _history.TryDequeue(out InternetHealthSnapshot itemToBeDeleted);
                }
                // Snapshot is set after trimming and before publishing, so subscribers that read
                // Snapshot see the new batch.
                Snapshot = newSnapshot;
                await EnqueueToDataUpdatedBufferIfNotMuted(newSnapshot);
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, nameof(OnlineMonitor_InternetHealthUpdated));
            }
        }

        protected override void SaveMuteUntilSetting(DateTime? mutedUntil)
        {
            var clone = EngineSettingsService.GetEngineSettingsClone();
            clone.InternetHealthNannyMuteUntil = mutedUntil;
            EngineSettingsService.UpdateTo(clone);
        }

        protected override DateTime? LoadMuteUntilSetting()
        {
            return EngineSettingsService.GetEngineSettingsClone().InternetHealthNannyMuteUntil;
        }
    }
}
