using MITEVEX.Models.Enums;

namespace MITEVEX.Models.Interfaces;

/// <summary>
/// The tuple elements have no names, so callers read Item1 to Item3 in the order the summary lists
/// them.
/// </summary>
public interface ISleepHelper
{
    /// <summary>
    /// Check if the PC is currently set to sleep.
    /// </summary>
    /// <returns>
    /// 1) bool? will be true if PC is set to sleep, and false if not, or null if the platform didn't suppor it or some error happened
    /// 2) int is the minutes until sleep. -1 if not set to sleep or null or unsupported.
    /// 3) ACLineStatus enum is the battery status. Windows only, .Unknown otherwise.
    /// </returns>
    public Task<(bool?, int, ACLineStatus)> ComputerIsSetToSleep();

    /// <summary>
    /// Watches when the PC is attempted to go to sleep
    /// </summary>
    public event EventHandler? ComputerWokeUpAfterSleep;
}
