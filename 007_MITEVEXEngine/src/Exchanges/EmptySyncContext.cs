using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges
{
    /// <summary>
    /// For requestors that are not rate limited: no query consumes any topic.
    /// </summary>
    public class EmptySyncContext : SyncContext
    {
        public EmptySyncContext(ExchangeName exchangeName, ILogger logger = null, RateLimitMonitor rateLimitMonitor = null)
            : base(exchangeName, logger, rateLimitMonitor)
        {
        }

        protected override Task<List<RateLimitTopicAndWeight>> GetRateLimitTopicsAndWeights(QueryParameters qp)
        {
            return Task.FromResult(new List<RateLimitTopicAndWeight>());
        }
    }
}
