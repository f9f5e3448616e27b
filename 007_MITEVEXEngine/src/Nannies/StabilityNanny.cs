/*
 * Tracks per-exchange BOB stability reports and turns them into a periodic status. Reports arrive
 * through the SWFunnel subscription and are queued per exchange, trimmed to about 90 minutes.
 * Every 5 seconds a one-shot timer copies each exchange's newest report into a snapshot, keeps up
 * to 300 snapshots, publishes the snapshot and then recomputes the status. An unstable report is
 * also written into the newest stored snapshot. The per-exchange queues are shared between the
 * subscription callback and the timer.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MITEVEX.WebService.Models;
namespace MITEVEX.Engine.Nannies;

public class StabilityNanny : NannyBase<StabilitySnapshots, NannyStatus>
{
    #region Fields & Constructors
    private readonly SWFunnel _sWFunnel;
    private readonly Timer _refreshTimer;

    /// <summary>
    /// Field initializers run before this body, so the history collections already exist if a
    /// report arrives as soon as the subscription is made.
    /// </summary>
    public StabilityNanny(ILogger logger, BufferManager bufferManager, IEngineSettingsService engineSettingsService, SWFunnel sWFunnel) : base(logger, bufferManager, engineSettingsService)
    {
        _sWFunnel = sWFunnel;
        // Subscribe to bob info updates
        _sWFunnel.SubscribeToBobInfo(SWSubscribeType.Subscribe, OnBobInfoReceived);
        //Initialize refresh timer with 5s interval
        _refreshTimer = new Timer(OnRefreshTimer);
        _refreshTimer.Change(0, Timeout.Infinite); // start timer immediately
    }
    #endregion

    #region Properties
    public override string Name { get; } = "Stability";
    /// <summary>
    /// Holds each exchange's received reports, oldest first; trimming always leaves at least the
    /// newest report in each queue.
    /// </summary>
    private readonly Utilities.SWConcDictionary<ExchangeName, ConcurrentQueue<BobInfoDTO>> _bobInfoHistory = new();
    private readonly TimeSpan _historyDuration = TimeSpan.FromMinutes(90);
    private readonly ConcurrentQueue<StabilitySnapshots> _history = new();
    public override StabilitySnapshots Snapshot { get; protected set; } = new StabilitySnapshots(new Dictionary<ExchangeName, BobInfoDTO>());
    public override NannyStatus Status { get; protected set; } = new NannyStatus(NannyStatusLevel.Good, SWDateTime.UTCNow);
    private readonly ConcurrentQueue<NannyStatus> _statusHistory = new();
    public override List<StabilitySnapshots> History => _history.ToList();
    public override List<NannyStatus> StatusHistory => _statusHistory.ToList();
    /// <summary>
    /// Reports from any exchange listed here are dropped before they are recorded or counted.
    /// </summary>
    private List<ExchangeName> _exchangesWhoseBobStabilityToIgnore = new List<ExchangeName> {
    };
    #endregion

    #region Data Events
    private Task OnBobInfoReceived(BobInfoDTO dto)
    {
        // Ignore exchanges whose BOB stability status we don't care about.
        if (_exchangesWhoseBobStabilityToIgnore.Contains(dto.ExchangeName))
            return Task.CompletedTask;

        // if unstable, make all unstable after, because if at least one is unstable, whole system not reliable anymore
        if (!dto.PublicDataIsStable || !dto.PublicRestDataIsStable || !dto.PublicSocketDataIsStable)
        {
            PropagateInstabilityToLastSnapshot(dto);
        }

        var queue = _bobInfoHistory.GetOrAdd(dto.ExchangeName, new ConcurrentQueue<BobInfoDTO>());

        queue.Enqueue(dto);
        // Trim old entries
        while (queue.Count > 1 && queue.TryPeek(out var head) && (SWDateTime.UTCNow - head.PublicDataStabilityChangedUTC) > _historyDuration)
        {
            queue.TryDequeue(out _);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Edits the newest stored snapshot in place. Flags only move from stable to unstable here, and
    /// the change time is overwritten with the incoming one. Nothing happens if there is no
    /// snapshot yet or the exchange is not in it.
    /// </summary>
    private void PropagateInstabilityToLastSnapshot(BobInfoDTO incoming)
    {
        var lastSnapshot = _history.LastOrDefault();
        if (lastSnapshot == null)
            return;

        if (!lastSnapshot.LatestInfoPerExchange.TryGetValue(incoming.ExchangeName, out var dtoInSnapshot))
            return;

        // The pattern fails on a null entry, so a null value also ends the method here.
        if (dtoInSnapshot is not BobInfoDTO dto)
            return;

        if (!incoming.PublicDataIsStable)
            dto.PublicDataIsStable = false;

        if (!incoming.PublicRestDataIsStable)
            dto.PublicRestDataIsStable = false;

        if (!incoming.PublicSocketDataIsStable)
            dto.PublicSocketDataIsStable = false;

        // Propagate timestamp of detected instability
        dto.PublicDataStabilityChangedUTC = incoming.PublicDataStabilityChangedUTC;
    }

    #endregion

    #region Refresh
    private async void OnRefreshTimer(object? state)
    {
        // The finally block re-arms the one-shot timer 5 seconds after this run ends, so runs
        // never overlap.
        try
        {
            // Exchanges whose queue is empty are left out of the snapshot.
            var snapshot = new StabilitySnapshots(_bobInfoHistory.Where(kvp => !kvp.Value.IsEmpty).ToDictionary(
                kvp => kvp.Key,
                kvp => kvp.Value.LastOrDefault() with { } // copy the object so future entries don't affect snapshot
            ));



            // Snapshot is replaced by a new object on each refresh. The same object also goes into
            // history, where PropagateInstabilityToLastSnapshot may later edit it.
            Snapshot = snapshot;

            _history.Enqueue(Snapshot);

            // Limit history to last 300 snapshots
            while (_history.Count > 300)
            {
                _history.TryDequeue(out _);
            }

            // Data is published before the status is recomputed, so a status change event follows
            // the data it came from.
            await EnqueueToDataUpdatedBufferIfNotMuted(snapshot);

            await DetectAlerts();
        }
        catch (Exception e) { await Logger.Error(e, nameof(OnRefreshTimer)); }
        finally { _refreshTimer?.Change(5000, Timeout.Infinite); }
    }
    #endregion

    #region Alert Detection

    /// <summary>
    /// Counts the exchanges whose newest report has any of the three flags unstable: 0 gives Good,
    /// 1 gives Warning, and 2 or more give Critical. For example, one exchange with unstable socket
    /// data and another with unstable REST data give Critical. The live queues are read, not the
    /// snapshot just built, so reports that arrive in between are counted.
    /// </summary>
    private async Task DetectAlerts()
    {
        try
        {
            int unstableCount = 0;
            foreach (var kvp in _bobInfoHistory)
            {
                var latest = kvp.Value.LastOrDefault();
                if (latest == null)
                    continue;
                if (!latest.PublicDataIsStable || !latest.PublicRestDataIsStable || !latest.PublicSocketDataIsStable)
                {
                    unstableCount++;
                }
            }

            var oldStatus = Status;

            // A new status with a fresh timestamp is set on every run, even when the level is
            // unchanged.
            if (unstableCount == 0)
            {
                Status = new NannyStatus(NannyStatusLevel.Good, SWDateTime.UTCNow);
            }
            else if (unstableCount == 1)
            {
                Status = new NannyStatus(NannyStatusLevel.Warning, SWDateTime.UTCNow);
            }
            else // 2 or more
            {
                Status = new NannyStatus(NannyStatusLevel.Critical, SWDateTime.UTCNow);
            }

            // Only level changes are recorded, keeping the last 100, and only those are announced.
            if (Status.StatusLevel != oldStatus.StatusLevel)
            {
                _statusHistory.Enqueue(Status);
                while (_statusHistory.Count > 100)
                {
                    _statusHistory.TryDequeue(out _);
                }

                await EnqueueToStatusUpdatedBufferIfNotMuted(new StatusChangedDTO<NannyStatus>(oldStatus, Status));
            }
        }
        catch (Exception e)
        {
            await Logger.Error(e, nameof(DetectAlerts));
        }
    }

    #endregion

    protected override void SaveMuteUntilSetting(DateTime? mutedUntil)
    {
        // The copy returned here is edited and then passed back whole through UpdateTo.
        var settings = EngineSettingsService.GetEngineSettingsClone();
        settings.StabilityNannyMuteUntil = mutedUntil;
        EngineSettingsService.UpdateTo(settings);
    }

    protected override DateTime? LoadMuteUntilSetting()
    {
        var settings = EngineSettingsService.GetEngineSettingsClone();
        return settings.StabilityNannyMuteUntil;
    }


}
