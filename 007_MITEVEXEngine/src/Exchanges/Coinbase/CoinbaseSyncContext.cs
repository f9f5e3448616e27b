/*
 * Applies Coinbase rate-limit rules before HTTP requests. Authenticated queries keep the topics
 * and weights they carry and are throttled under the key's UniqueId, so each key has its own
 * budget. Unauthenticated queries are all charged weight 1 against the shared "coinbase-public"
 * topic under an empty id, so every Coinbase requestor draws from one public budget.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MITEVEX.Engine.Credentials;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Coinbase;

public class CoinbaseSyncContext : SyncContext
{
    public CoinbaseSyncContext(ExchangeName exchangeName, ILogger logger, RateLimitMonitor rateLimitMonitor) : base(exchangeName, logger, rateLimitMonitor)
    {
        SharedRateLimitTopic = "coinbase-public";
        ShouldConsumeRateLimitsAndWait = true;
    }

    protected override Task<List<RateLimitTopicAndWeight>> GetRateLimitTopicsAndWeights(QueryParameters qp)
    {
        var items = new List<RateLimitTopicAndWeight>();

        // for private data, each distinct key has its own 10,000/hr rate limit
        // for public data, we need to respect the same 'PUBLIC' rate limit across all Coinbase requestors.
        if (qp.PerformAuthentication)
        {
            // The caller's topics are copied unchanged, so an empty list yields no topics to
            // charge.
            foreach(var rte in qp.RateLimitTopicsAndWeight)
                items.Add(rte);
        }
        else
        {
            // The weight is 1 per public request, whatever topics the query itself lists.
            items.Add(new RateLimitTopicAndWeight
            {
                Topic  = SharedRateLimitTopic,
                Weight = 1,
                Shared = true
            });
        }

        return Task.FromResult(items);
    }

    public override async Task WaitIfNecessaryAndConsumeRateLimits(ApiKey apiKey, string httpRequestorId, QueryParameters qp)
    {
        if (qp.PerformAuthentication)
        {
            await this.WaitIfNecessaryAndConsumeRateLimitsInternal(apiKey.UniqueId, httpRequestorId, qp);
        }
        else
        {
            // The empty id groups every unauthenticated request under the same identity, whatever
            // key the requestor holds.
            await this.WaitIfNecessaryAndConsumeRateLimitsInternal("", httpRequestorId, qp);
        }
    }


}
