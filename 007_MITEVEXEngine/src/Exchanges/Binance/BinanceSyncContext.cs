/*
 * Binance rate-limit context. It turns on consuming rate limits and waiting, names the shared
 * weight topic, and takes topics and weights directly from each request's QueryParameters. It also
 * lists the order-count topics that belong to a given requestor.
 */
using log4net;
using MITEVEX.Core.Utilities;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Binance
{
    public class BinanceSyncContext : SyncContext
    {
        public const string USDTFundingRateLimitTopic = "USDTFundingRateLimitTopic";

        public BinanceSyncContext(ExchangeName exchangeName, MITEVEX.Models.Interfaces.ILogger logger, RateLimitMonitor rateLimitMonitor) : base(exchangeName, logger, rateLimitMonitor)
        {
            ShouldConsumeRateLimitsAndWait = true;

            SharedRateLimitTopic = "x-mbx-used-weight-1m";
        }

        protected override Task<List<RateLimitTopicAndWeight>> GetRateLimitTopicsAndWeights(QueryParameters qp)
        {
            return Task.FromResult(qp.RateLimitTopicsAndWeight);
        }

        /// <summary>
        /// Returns the topics in _privateEndOfPeriodTokenBucketTopics that belong to the given
        /// requestor and contain "x-mbx-order-count"; the list is empty when none match.
        /// </summary>
        public List<string> GetOrderCountTopics(string httpRequestorId)
        {
            var op = new List<string>();

            foreach (var et in _privateEndOfPeriodTokenBucketTopics.Values)
            {
                if (et.HttpRequestorId != httpRequestorId)
                {
                    continue;
                }

                if (et.Topic.Contains("x-mbx-order-count"))
                {
                    op.Add(et.Topic);
                }
            }

            return op;
        }
    }
}
