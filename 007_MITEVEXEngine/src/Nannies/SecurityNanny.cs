/*
 * Samples the machine's security state on a self-rearming timer and publishes it. Each refresh
 * first copies the current Snapshot's metric and status pairs into a new SecuritySnapshot that is
 * queued as history. It then updates Snapshot in place from SecurityChecker calls and the
 * environment, so each history entry holds the values from before that refresh. UpdateStatus then
 * folds the per-item statuses into one overall level by reflection and reports a change only when
 * that level moves. The mute time is read from and written to the engine settings service.
 */
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;
using System.Collections.Concurrent;
using System.Reflection;

namespace MITEVEX.Engine.Nannies;

#nullable enable

public class SecurityNanny : NannyBase<SecuritySnapshot, NannyStatus>
{
    private Timer _refreshTimer;
    private readonly SecurityChecker _securityChecker;
    private WebService.Models.SandwichUser? _sandwichUser;
    /// <summary>
    /// Holds at most 60 snapshots, with the oldest removed first.
    /// </summary>
    private ConcurrentQueue<SecuritySnapshot> _history = new();

    public override string Name { get; } = "Security";
    public override SecuritySnapshot Snapshot { get; protected set; } = new SecuritySnapshot();
    public override NannyStatus Status { get; protected set; } = new NannyStatus(NannyStatusLevel.Good, SWDateTime.UTCNow);
    public override List<NannyStatus> StatusHistory { get; } = new();
    public override List<SecuritySnapshot> History => _history.ToList();

    public SecurityNanny(
        ILogger logger,
        IBufferManager bufferManager,
        SecurityChecker securityChecker,
        IEngineSettingsService engineSettingsService)
    : base(logger, bufferManager, engineSettingsService)
    {
        _securityChecker = securityChecker;
        _refreshTimer = new Timer(OnRefreshTimer); // fires every 30 seconds
        // A period of Timeout.Infinite makes the timer one-shot, and the finally block re-arms it, so two
        // refreshes never run at the same time.
        _refreshTimer.Change(0, Timeout.Infinite); // start timer immediately
        // The initial Good status is recorded so StatusHistory starts with one entry before any
        // change happens.
        StatusHistory.Add(Status);
    }

    private async void OnRefreshTimer(object? state)
    {
        try
        {
            SecuritySnapshot snapshot = new SecuritySnapshot();
            // Each pair is copied into a new object because Snapshot is changed in place below.
            // Queueing Snapshot's own objects would let later refreshes rewrite entries already in
            // history.
            snapshot.SandwichUserName = new() { Metric = Snapshot.SandwichUserName.Metric, Status = Snapshot.SandwichUserName.Status };
            snapshot.PendingUpdates = new() { Metric = Snapshot.PendingUpdates.Metric, Status = Snapshot.PendingUpdates.Status };
            snapshot.PasswordLastChanged = new() { Metric = Snapshot.PasswordLastChanged.Metric, Status = Snapshot.PasswordLastChanged.Status };
            snapshot.IsPasswordRequired = new() { Metric = Snapshot.IsPasswordRequired.Metric, Status = Snapshot.IsPasswordRequired.Status };
            snapshot.FailedLogins = new() { Metric = Snapshot.FailedLogins.Metric, Status = Snapshot.FailedLogins.Status };
            snapshot.IsFirewalleEnabled = new() { Metric = Snapshot.IsFirewalleEnabled.Metric, Status = Snapshot.IsFirewalleEnabled.Status };
            snapshot.WindowsUserName = new() { Metric = Snapshot.WindowsUserName.Metric, Status = Snapshot.WindowsUserName.Status };
            _history.Enqueue(snapshot);

            // Limit history to last 60 snapshots
            while (_history.Count > 60)
            {
                _history.TryDequeue(out _);
            }

            // When no user object is set, the metric becomes "Dev-" followed by the Windows user
            // name.
            Snapshot.SandwichUserName.Metric = _sandwichUser == null ? "Dev-" + Environment.UserName : _sandwichUser.Email;
            Snapshot.WindowsUserName.Metric = Environment.UserName;
            // On non-Windows the && short-circuits to false without calling the checker, so the
            // status on the next line becomes Warning.
            Snapshot.IsPasswordRequired.Metric = OperatingSystem.IsWindows() && await Task.Run(SecurityChecker.PasswordRequired);
            Snapshot.IsPasswordRequired.Status = Snapshot.IsPasswordRequired.Metric.Value == true ? NannyStatusLevel.Good : NannyStatusLevel.Warning;
            // On non-Windows this is null, and the status of this item is not touched here, so it
            // keeps whatever it already held.
            Snapshot.PasswordLastChanged.Metric = OperatingSystem.IsWindows() ? await Task.Run(SecurityChecker.GetLastOSPasswordChange) : null;

            Snapshot.FailedLogins.Metric = await Task.Run(SecurityChecker.GetNumberOfFailedRemoteLogin);
            var failedLogins = Snapshot.FailedLogins.Metric;
            // A null count or 0 to 3 failures gives Good; 4 or more gives Warning. For example, 3
            // is Good and 4 is Warning.
            Snapshot.FailedLogins.Status = failedLogins == null || failedLogins < 4 ? NannyStatusLevel.Good : NannyStatusLevel.Warning;

            // Get pending updates
            var updates = await Task.Run(_securityChecker.PendingOSUpdates);
            // A null result counts as zero, which gives Good; any pending update, for example 1,
            // gives Warning.
            Snapshot.PendingUpdates.Metric = updates != null ? updates.Count() : 0;
            Snapshot.PendingUpdates.Status = Snapshot.PendingUpdates.Metric == 0 ? NannyStatusLevel.Good : NannyStatusLevel.Warning;
            Snapshot.IsFirewalleEnabled.Metric = await Task.Run(SecurityChecker.FirewallEnabled);
            Snapshot.IsFirewalleEnabled.Status = Snapshot.IsFirewalleEnabled.Metric.Value == true ? NannyStatusLevel.Good : NannyStatusLevel.Warning;




            // The overall level is derived only after every item has been updated, and before the
            // data is published.
            await UpdateStatus();
            await EnqueueToDataUpdatedBufferIfNotMuted(Snapshot);
        }
        catch (Exception s)
        {
            try
            {
                await Logger.Error(s, "OnRefreshTimer");
            }
            catch (Exception e)
            {

            }
        }
        finally
        {
            // The timer is re-armed only after the refresh has finished or failed, so the 30
            // seconds run from the end of one refresh to the start of the next.
            _refreshTimer?.Change(30 * 1000, Timeout.Infinite);
        }
    }

    /// <summary>
    /// Takes the highest level across all items, which relies on worse levels having larger enum
    /// values. For example, Good, Warning and Good give Warning.
    /// </summary>
    private async Task UpdateStatus()
    {
        var previousStatus = Status;

        NannyStatusLevel worst = NannyStatusLevel.Good;
        // Every public property of SecuritySnapshot is read. A property whose type has no Status
        // property yields null and is skipped, so a new item affects the overall level only if it
        // exposes Status.
        var props = typeof(SecuritySnapshot).GetProperties();
        foreach (var prop in props)
        {
            var securityTaskType = prop.PropertyType;
            var snapshot1Value = prop.GetValue(Snapshot);
            var snapshot1Property = securityTaskType.GetProperty("Status");
            var securityTaskStatus = (NannyStatusLevel?)snapshot1Property?.GetValue(snapshot1Value);
            if (securityTaskStatus != null && securityTaskStatus.Value > worst)
            {
                worst = securityTaskStatus.Value;
            }
        }
        // The status, its timestamp and StatusHistory change only when the level differs from the
        // current one, and only then is a change event queued.
        if (worst != previousStatus.StatusLevel)
        {
            var changedStatus = new NannyStatus(worst, SWDateTime.UTCNow);
            Status = changedStatus;
            StatusHistory.Add(changedStatus);
            await EnqueueToStatusUpdatedBufferIfNotMuted(new StatusChangedDTO<NannyStatus>(previousStatus, Status));
        }
    }

    protected override void SaveMuteUntilSetting(DateTime? mutedUntil)
    {
        // The copy returned here is edited and then handed back whole through UpdateTo.
        var settings = EngineSettingsService.GetEngineSettingsClone();
        settings.SecurityNannyMuteUntil = mutedUntil;
        EngineSettingsService.UpdateTo(settings);
    }

    protected override DateTime? LoadMuteUntilSetting()
    {
        var settings = EngineSettingsService.GetEngineSettingsClone();
        return settings.SecurityNannyMuteUntil;
    }
}
