/*
 * macOS variant of the system service. The clock cannot be set from the engine, but the Date &
 * Time preference pane can be opened and directions for fixing the time by hand are given.
 */
using MITEVEX.WebService.Models;
using MITEVEX.Engine;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Nannies;
using System.Diagnostics;

namespace MITEVEX.Engine.Services;

public class SystemServiceMac : SystemServiceBase
{
    public SystemServiceMac(TimeSyncNanny timeSyncNanny, TimeHelper timeHelper) : base(timeSyncNanny, timeHelper)
    {
    }

    public override bool CanAdjustPCTime => false;

    public override Task<bool> TrySyncPCTime()
    {
        return Task.FromResult(false);
    }

    /// <summary>
    /// Launches the pane through the open command and reports true as soon as Start returns,
    /// without waiting for the process to finish. A failure to start surfaces as an exception
    /// rather than a false result.
    /// </summary>
    public override Task<bool> TryOpenTimeAndDateSettings()
    {
        Process process = new Process()
        {
            StartInfo = new ProcessStartInfo
            {
                FileName = "open",
                Arguments = "/System/Library/PreferencePanes/DateAndTime.prefPane",
                UseShellExecute = true,
                CreateNoWindow = true
            }
        };
        process.Start();
        return Task.FromResult(true);
    }

    public override Task<string> GetDirectionsToSyncTime()
    {
        return Task.FromResult("Navigate to Date & Time -> Set time and date automatically or Set... and ensure value is correct.");
    }
}
