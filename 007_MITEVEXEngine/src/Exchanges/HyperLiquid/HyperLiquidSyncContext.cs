/*
 * Rate-limit context for HyperLiquid that makes calls consume their limits and wait, and charges
 * each query only against the shared topics in its query parameters.
 */
using MITEVEX.Engine.Models;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.HyperLiquid
{
    public class HyperLiquidSyncContext : SyncContext
    {
        public HyperLiquidSyncContext(MITEVEX.WebService.Models.ExchangeName exchangeName, ILogger logger, RateLimitMonitor rateLimitMonitor) : base(exchangeName, logger, rateLimitMonitor)
        {
            ShouldConsumeRateLimitsAndWait = true;
            SharedRateLimitTopic = "HyperLiquid-PublicTopic";
        }

        protected override Task<List<RateLimitTopicAndWeight>> GetRateLimitTopicsAndWeights(QueryParameters qp)
        {
            // Entries not flagged Shared are dropped; if none are flagged, the list is empty.
            return Task.FromResult(qp.RateLimitTopicsAndWeight.Where(taw => taw.Shared).ToList());
        }
    }
}
