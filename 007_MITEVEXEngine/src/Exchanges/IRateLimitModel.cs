/*
 * Contract for a rate-limit tracker tied to an API key, requestor and topic: it takes available,
 * used and limit readings, returns snapshots, and lets callers queue a request weight.
 */
using MITEVEX.Models.DTO.Private;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges
{
    public interface IRateLimitModel : IDisposable
    {
        string RateLimitModelUniqueId { get; }
        string ApiKeyUniqueId { get; }
        string RequestorId { get; }
        string Topic { get; }
        bool Shared { get; }

        ExchangeName ExchangeName { get; }

        RateLimitSnapshotDTO GetDirtySnapshot();
        Task<RateLimitSnapshotDTO> GetSnapshot();
        Task Update(RateLimitAvailable available);
        Task Update(RateLimitUsed used);
        Task Update(RateLimitLimit limit);
        Task Enqueue(int requiredWeight);
    }
}
