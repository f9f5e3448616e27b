/*
 * Windows variant of the system service. Clock adjustment is offered only while the process runs
 * as an administrator, in which case the PC time is shifted by the measured difference from the SW
 * oracle. Otherwise the Settings date and time page can be opened for the user.
 */
using MITEVEX.WebService.Models;
using MITEVEX.Engine.PC;
using MITEVEX.Engine.Nannies;
using MITEVEX.Engine.Time;

namespace MITEVEX.Engine.Services;

public class SystemServiceWindows : SystemServiceBase
{
    public SystemServiceWindows(TimeSyncNanny timeSyncNanny, TimeHelper timeHelper) : base(timeSyncNanny, timeHelper)
    {
    }

    public override bool CanAdjustPCTime => IsAdmin();

    /// <summary>
    /// Does not check CanAdjustPCTime itself. The returned flag comes straight from
    /// SetPCDateTimeUsingDiff.
    /// </summary>
    public override async Task<bool> TrySyncPCTime()
    {
        var diffInMilliSeconds = await _timeHelper.GetMilliSecondsDifferenceBetweenSWOracleAndPC();
        bool success = TimeHelper.SetPCDateTimeUsingDiff(diffInMilliSeconds);
        return success;
    }

    public override Task<bool> TryOpenTimeAndDateSettings()
    {
        System.Diagnostics.Process process = new System.Diagnostics.Process();
        System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
        startInfo.UseShellExecute = true;
        startInfo.FileName = "ms-settings:dateandtime";
        process.StartInfo = startInfo;
        process.Start();
        return Task.FromResult(true);
    }
    public override Task<string> GetDirectionsToSyncTime()
    {
        return Task.FromResult("To sync PC time manually please open Settings -> Time & language -> Date & Time.");
    }

    /// <summary>
    /// Evaluated on every read of CanAdjustPCTime, so the answer reflects the current Windows
    /// identity each time.
    /// </summary>
    private bool IsAdmin()
    {
        System.Security.Principal.WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent();
        System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(identity);
        return principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
    }
}
