/*
 * Linux variant of the system service that can neither change the clock nor open settings. Both of
 * those attempts report false, and only text directions are offered.
 */
using MITEVEX.WebService.Models;
using MITEVEX.Engine;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Nannies;

namespace MITEVEX.Engine.Services;

public class SystemServiceLinux : SystemServiceBase
{
    public SystemServiceLinux(TimeSyncNanny timeSyncNanny, TimeHelper timeHelper) : base(timeSyncNanny, timeHelper)
    {
    }

    public override bool CanAdjustPCTime => false;

    public override Task<bool> TrySyncPCTime()
    {
        return Task.FromResult(false);
    }

    public override Task<bool> TryOpenTimeAndDateSettings()
    {
        return Task.FromResult(false);
    }

    /// <summary>
    /// Returns fixed text only; nothing on the machine is checked.
    /// </summary>
    public override Task<string> GetDirectionsToSyncTime()
    {
        return Task.FromResult("Linux users are smart people. Please ensure your date and time is synced correctly.");
    }
}
