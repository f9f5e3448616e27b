using MITEVEX.Engine.Models;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges.GateIO
{
    /// <summary>
    /// Only topics flagged Shared are returned, so non-shared topics in the query parameters never
    /// count against a limit through this context.
    /// </summary>
    public class GateIOSyncContext : SyncContext
    {
        public GateIOSyncContext(MITEVEX.WebService.Models.ExchangeName exchangeName, ILogger logger, RateLimitMonitor rateLimitMonitor) : base(exchangeName, logger, rateLimitMonitor)
        {
        }

        protected override Task<List<RateLimitTopicAndWeight>> GetRateLimitTopicsAndWeights(QueryParameters qp)
        {
            return Task.FromResult(qp.RateLimitTopicsAndWeight.Where(taw => taw.Shared).ToList());
        }
    }
}
