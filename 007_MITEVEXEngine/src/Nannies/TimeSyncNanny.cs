/*
 * Tracks clock agreement between the local PC and an oracle time that arrives with each heartbeat.
 * A self-rearming one-second timer builds a snapshot of time sources from the local clock and the
 * last oracle data, adding to each source its offset from the oracle, and keeps the last 300
 * snapshots. Once oracle data exists it also measures the PC-to-oracle difference, grades it
 * against the acceptable limit, and publishes the snapshot and any status change. The heartbeat
 * handler and the timer share only the stored oracle time.
 */
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace MITEVEX.Engine.Nannies
{
    public class TimeSyncNanny : NannyBase<TimeDataSnapshot, NannyStatus>
    {
        private ConcurrentQueue<TimeDataSnapshot> _history = new ConcurrentQueue<TimeDataSnapshot>();
        /// <summary>
        /// Written by the heartbeat handler and read by the timer callback; stays null until the
        /// first heartbeat carrying oracle time.
        /// </summary>
        private MITEVEX.Engine.Time.SWOracleTime? _oracleTime;
        private MITEVEX.Engine.Time.TimeHelper _timeHelper;

        public override string Name { get; } = "Time Sync";

        /// <summary>
        /// Starts as Unknown, so the first completed check always counts as a change and is
        /// published.
        /// </summary>
        public override NannyStatus Status { get; protected set; } = new NannyStatus(NannyStatusLevel.Unknown, Time.SWDateTime.UTCNow);

        public override List<NannyStatus> StatusHistory { get; } = new List<NannyStatus>();

        public TimeSyncNanny(ILogger logger, IBufferManager bufferManager, MITEVEX.Engine.Time.Heart heart, TimeHelper timeHelper, IEngineSettingsService engineSettingsService) : base(logger, bufferManager,  engineSettingsService)
        {
            _timeHelper = timeHelper;

            heart.SubscribeToHeartbeatTick(SWSubscribeType.Subscribe, Heart_OnHeartbeatTick);

            _refreshTimer = new System.Threading.Timer(OnRefreshTimer);
            // One-shot timer (period Timeout.Infinite) that the callback re-arms itself. Runs therefore never
            // overlap, and the next run starts one second after the previous one ends.
            _refreshTimer.Change(dueTime: 0, period: Timeout.Infinite);
        }

        // Refresh every second
        private System.Threading.Timer _refreshTimer;


        public override TimeDataSnapshot Snapshot
        {
            get;
            protected set;
        }

        public override List<TimeDataSnapshot> History => _history.ToList();

        public long SyncTimeDifference { get; private set; } = 0;

        /// <summary>
        /// Adds each snapshot to the history first, so an update without oracle data still records
        /// a snapshot holding only the local clock entry. That early return skips measuring,
        /// grading and publishing, but the finally block still re-arms the timer.
        /// </summary>
        private async void OnRefreshTimer(object? state)
        {
            try
            {
                var newObjList = new List<TimeDataDTO>();
                Snapshot = new TimeDataSnapshot(newObjList);

                _history.Enqueue(Snapshot);

                // At about one run per second, 300 entries cover roughly the last five minutes.
                while (History.Count > 300)
                {
                    _history.TryDequeue(out _);
                }

                var utcNow = DateTime.UtcNow;

                var clockTimer = new Time.TimeData()
                {
                    Source = "Local PC time",
                    PCClockTimeUTC = utcNow,
                    ServerTimeUTC = utcNow
                };

                newObjList.Add(clockTimer.GetDTO());

                if (_oracleTime == null)
                {
                    return;
                }

                // Takes a local reference so the rest of this run uses one oracle value even if a
                // heartbeat replaces the field meanwhile.
                var timeData = _oracleTime;

                newObjList.Add(timeData.OracleTime);

                newObjList.AddRange(AddOracleDelta(timeData.Constituents, timeData.OracleTime));
                newObjList.AddRange(AddOracleDelta(timeData.InvalidTimes, timeData.OracleTime));

                await GetSyncTimeDifference();

                await DetectAlerts();

                await EnqueueToDataUpdatedBufferIfNotMuted(Snapshot);
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, nameof(OnRefreshTimer));
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                _refreshTimer.Change(dueTime: 1000, period: Timeout.Infinite);
            }
        }

        /// <summary>
        /// Compares the absolute difference with the acceptable limit: above it is Critical, and
        /// within 500 ms below it is Warning. With a limit of 1000 ms, 1200 is Critical, 750 is
        /// Warning and 400 is Good.
        /// </summary>
        private async Task DetectAlerts()
        {
            var status = Status;

            // Check for alerts based on sync time difference
            NannyStatusLevel nannyStatusLevel;

            if (Math.Abs(SyncTimeDifference) > _timeHelper.AcceptibleTimeDifferenceMilliseconds)
            {
                nannyStatusLevel = NannyStatusLevel.Critical; // Red alert
            }
            else if (Math.Abs(SyncTimeDifference) > _timeHelper.AcceptibleTimeDifferenceMilliseconds - 500L && Math.Abs(SyncTimeDifference) < _timeHelper.AcceptibleTimeDifferenceMilliseconds)
            {
                nannyStatusLevel = NannyStatusLevel.Warning; // Yellow alert;
            }
            else
            {
                nannyStatusLevel = NannyStatusLevel.Good; // No alert
            }

            // If status has changed, update and enqueue
            if (nannyStatusLevel != status.StatusLevel)
            {
                Status = new NannyStatus(nannyStatusLevel, Time.SWDateTime.UTCNow);
                StatusHistory.Add(Status);

                await EnqueueToStatusUpdatedBufferIfNotMuted(new StatusChangedDTO<NannyStatus>(status, Status));
            }
        }

        /// <summary>
        /// Stores the result in SyncTimeDifference, which DetectAlerts reads next.
        /// </summary>
        public async Task GetSyncTimeDifference()
        {
            SyncTimeDifference = await _timeHelper.GetMilliSecondsDifferenceBetweenSWOracleAndPC();
        }

        /// <summary>
        /// If the oracle has no server time the input list is returned as it is, without copies or
        /// deltas. Otherwise each entry is copied and given the oracle time minus its own server
        /// time in milliseconds, so an entry 300 ms behind the oracle gets +300; entries without a
        /// server time get a null delta.
        /// </summary>
        private static List<TimeDataDTO> AddOracleDelta(List<TimeDataDTO> timeDataObjects, TimeDataDTO oracleTime)
        {
            if (!oracleTime.ServerTimeUTC.HasValue)
            {
                return timeDataObjects;
            }

            return timeDataObjects.Select(timeDataObject =>
            {
                var copy = timeDataObject.GetDTO();

                copy.OracleDeltaMilliseconds = copy.ServerTimeUTC == null ? null : Convert.ToInt64((oracleTime.ServerTimeUTC.Value - copy.ServerTimeUTC.Value).TotalMilliseconds);

                return copy;
            }).ToList();
        }

        /// <summary>
        /// Stores the mute-until time by cloning the engine settings, setting only
        /// TimeSyncNannyMuteUntil and writing the clone back.
        /// </summary>
        protected override void SaveMuteUntilSetting(DateTime? mutedUntil)
        {
            var cloned = EngineSettingsService.GetEngineSettingsClone();

            cloned.TimeSyncNannyMuteUntil = mutedUntil;

            EngineSettingsService.UpdateTo(cloned);
        }

        protected override DateTime? LoadMuteUntilSetting()
        {
            var settings = EngineSettingsService.GetEngineSettingsClone();

            return settings.TimeSyncNannyMuteUntil;
        }

        /// <summary>
        /// Only stores the heartbeat's oracle time; the next timer run picks it up.
        /// </summary>
        private async Task Heart_OnHeartbeatTick(HeartbeatTick e)
        {
            try
            {
                _oracleTime = e.OracleTime;
            }
            catch (Exception ex)
            {
                await Logger.Error_UI(ex, nameof(Heart_OnHeartbeatTick));
            }
        }
    }
}
