/*
 * Holds the platform-independent part of the system service. It relays time sync status changes
 * from TimeSyncNanny to its own subscribers, measures the PC clock against the SW oracle through
 * TimeHelper, and looks up the current IP. Platform subclasses decide whether the clock can be
 * fixed and how. The constructor subscribes to the nanny and Dispose unsubscribes, so Dispose is
 * what stops the relaying.
 */
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Engine.Nannies;
using MITEVEX.Models.Interfaces;
using MITEVEX.Engine.Time;
using MITEVEX.WebService.Models;
using MITEVEX.Engine.PC;

namespace MITEVEX.Engine.Services;

public abstract class SystemServiceBase : ISystemService, IDisposable
{
    private readonly TimeSyncNanny _timeSyncNanny;
    protected readonly TimeHelper _timeHelper;

    public abstract bool CanAdjustPCTime { get; }
    public abstract Task<bool> TrySyncPCTime();
    public abstract Task<bool> TryOpenTimeAndDateSettings();
    public abstract Task<string> GetDirectionsToSyncTime();

    /// <summary>
    /// Because this is a set, subscribing the same delegate twice keeps one entry, and that
    /// delegate is called once per change.
    /// </summary>
    private HashSet<Func<StatusChangedDTO<NannyStatus>, Task>> _pcTimeSyncSubscribers = new();

    public SystemServiceBase(TimeSyncNanny timeSyncNanny, TimeHelper timeHelper)
    {
        _timeSyncNanny = timeSyncNanny;
        _timeHelper = timeHelper;
        _timeSyncNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, OnTimeSyncChanged);
    }

    public void SubscribeToPCTimeSyncStatusChanged(SWSubscribeType subscribeType, Func<StatusChangedDTO<NannyStatus>, Task> callback)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
            _pcTimeSyncSubscribers.Add(callback);
        else
            _pcTimeSyncSubscribers.Remove(callback);
    }

    /// <summary>
    /// Subscribers are awaited one after another. A slow callback delays the later ones, and an
    /// exception stops the rest from being called.
    /// </summary>
    private async Task OnTimeSyncChanged(StatusChangedDTO<NannyStatus> args)
    {
        foreach (var subscriber in _pcTimeSyncSubscribers)
            await subscriber(args);
    }

    /// <summary>
    /// Only the size of the difference is checked. With a limit of 1000, a difference of -1200 is
    /// out of sync and 999 is in sync, and the signed value is still returned. The tuple literal's
    /// names are replaced by the declared ones.
    /// </summary>
    public async Task<(bool isInSync, long offsetMillis)> IsPCTimeInSync()
    {
        var diff = await _timeHelper.GetMilliSecondsDifferenceBetweenSWOracleAndPC();
        return (inSync: Math.Abs(diff) < _timeHelper.AcceptibleTimeDifferenceMilliseconds, msOff: diff);
    }

    public Task<IpInfo> GetCurrentIP()
    {
        return HardwareUtils.GetIpInfo();
    }

    public void Dispose()
    {
        _timeSyncNanny.SubscribeToStatusChanged(SWSubscribeType.UnSubscribe, OnTimeSyncChanged);
    }
}
