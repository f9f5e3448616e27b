using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Models.Interfaces;

/// <summary>
/// Base contract for a monitor that can be muted; the generic INanny below adds status and snapshot
/// tracking on top.
/// </summary>
public interface INanny
{
    public string Name { get; }

    /// <summary>
    /// null if this nanny is not currently muted
    /// </summary>
    public DateTime? MutedUntil { get; }

    /// <summary>
    /// Temporarily mutes the nanny (for example while a trading function is loading) <br></br>
    /// May or may not Unmute() by itself after some time elapses
    /// </summary>
    /// <param name="timeToMuteFor">Recommended but not required that this is at least 5 seconds</param>
    public Task Mute(TimeSpan timeToMuteFor);

    /// <summary>
    /// Resume accepting new events to consider
    /// </summary>
    public Task Unmute();

    /// <summary>
    /// Per the MutedUntil contract, a null MutedUntil means the nanny is not muted.
    /// </summary>
    public bool IsMuted();

    /// <summary>
    /// The value is DateTime?, so a null value means the nanny is no longer muted.
    /// </summary>
    public void SubscribeToMuteUntilUpdated(SWSubscribeType type, Func<StatusChangedDTO<DateTime?>, Task> callback);

}

/// <summary>
/// TStatus must derive from NannyStatus, so every status type shares that base; TSnapshot has no
/// constraint.
/// </summary>
public interface INanny<TSnapshot, TStatus> : INanny where TStatus : NannyStatus
{
    /// <summary>
    /// The current health status of this nanny
    /// </summary>
    public TStatus Status { get; }

    /// <summary>
    /// A history containing all status changes from startup up to now
    /// </summary>
    public List<TStatus> StatusHistory { get; }


    /// <summary>
    /// Each status change reaches callbacks wrapped in a StatusChangedDTO of TStatus.
    /// </summary>
    public void SubscribeToStatusChanged(SWSubscribeType subscribeType, Func<StatusChangedDTO<TStatus>, Task> callback);

    /// <summary>
    /// The current internal state of this nanny
    /// </summary>
    public TSnapshot Snapshot { get; }

    /// <summary>
    /// A history containing all internal state changes
    /// </summary>
    public List<TSnapshot> History { get; }

    public void SubscribeToDataUpdated(SWSubscribeType subscribeType, Func<TSnapshot, Task> callback);
}
