using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.Interfaces;

/// <summary>
/// Covers time sync and network helpers. IsPCTimeInSync returns a named tuple, so callers can read
/// isInSync and offsetMillis by name. offsetMillis is a long in milliseconds. When CanAdjustPCTime
/// is false, TryOpenTimeAndDateSettings and GetDirectionsToSyncTime are what remain for the user.
/// GetCurrentIP has no modifier but is still public, because interface members default to public.
/// </summary>
public interface ISystemService
{
    /// <summary>
    /// Subscribe to changes in the time sincronicity between this PC and the server. OnDataUpdated contains how far off this PC is from the server time in millis.
    /// </summary>  
    public void SubscribeToPCTimeSyncStatusChanged(SWSubscribeType subscribeType, Func<StatusChangedDTO<NannyStatus>, Task> callback);

    /// <summary>
    /// True if this PC has supported functionality to adjust it's time on this OS. If false, SW.eXe itself cannot adjust the PC time, and the user has to adjust manually.
    /// </summary>
    public bool CanAdjustPCTime { get; }

    /// <summary>
    /// Computes this PC's time against the servertime. isInSync is true if this PC is within a supported offset from the serverTime.
    /// </summary>
    /// <returns>a bool isInSync and a long offsetMillis</returns>
    public Task<(bool isInSync, long offsetMillis)> IsPCTimeInSync();

    /// <summary>
    /// Makes a best effort to attempt to sync this PC's time with the server's time.
    /// Does NOT work automatially on any OS. Asks the user for Super Admin access and might very on the OS what path is taken.
    /// </summary>
    public Task<bool> TrySyncPCTime();

    /// <summary>
    /// Try to open time and date settings for the user to change manually
    /// </summary>
    public Task<bool> TryOpenTimeAndDateSettings();

    /// <summary>
    /// Gets a string with the added information reagrding sync, mostly options existing. If there are no special mentions it returns null
    /// </summary>
    public Task<string?> GetDirectionsToSyncTime();

    /// <summary>
    /// Passes back a parameter-less call to the SW web service to establish the computer's currently assigned ip and city
    /// </summary>
    Task<IpInfo?> GetCurrentIP();
}
