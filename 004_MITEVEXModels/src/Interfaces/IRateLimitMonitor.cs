/*
 * Offers callback subscriptions for rate limits running low, rate limits exceeded, and IP bans.
 */
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Models.Interfaces;

public interface IRateLimitMonitor
{
    public void SubscribeToOnRateLimitsRunningLow(SWSubscribeType subscribeType, Func<RateLimitSnapshotDTO, Task> callback);
    /// <summary>
    /// Exceeded callbacks receive a list of snapshots, not a single one.
    /// </summary>
    public void SubscribeToOnRateLimitsExceeded(SWSubscribeType subscribeType, Func<List<RateLimitSnapshotDTO>, Task> callback);
    public void SubscribeToOnIPBanned(SWSubscribeType subscribeType, Func<IPBannedDTO, Task> callback);


}
