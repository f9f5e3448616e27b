/*
 * Bybit rate-limit context. Each request is mapped to two weight-1 topics: one for its endpoint,
 * suffixed with its category when present, and one shared topic. Keyed requests are counted under
 * the Bybit user id mapped from the API key's unique id. Public requests go under an empty id, and
 * keyed requests with no mapping are neither delayed nor counted. Snapshot lookups resolve the id
 * in the same way.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Bybit;

public class BybitSyncContext : SyncContext
{
    public HashSet<string> OneMinuteEndpoints { get; }
    public HashSet<string> NotifyAt100Endpoints { get; }
    public HashSet<string> OrderPlacementEndpoints { get; }
    public Dictionary<string, int> StaticEndpoints { get; }
    /// <summary>
    /// Filled from outside this class, and it must hold an entry for a key before that key's
    /// requests are rate limited.
    /// </summary>
    public SWConcDictionary<string, string> BybitApiKeyToUserIdMapping { get; set; } = new();
    public string RequestorId { get; set; }
    public BybitSyncContext(ExchangeName exchangeName, ILogger logger, RateLimitMonitor rateLimitMonitor) : base(exchangeName, logger, rateLimitMonitor)
    {
        ShouldConsumeRateLimitsAndWait = true;
        // Added as the second topic on every request, so all requests under one id share this
        // budget as well as their per-endpoint one.
        SharedRateLimitTopic = "bybit-shared";
        RequestorId = "bybit-requestor";
        OneMinuteEndpoints = new(
        [
            //assets
            "/v5/asset/transfer/query-asset-info",
            "/v5/asset/transfer/query-transfer-coin-list",
            "/v5/asset/transfer/query-inter-transfer-list",
            "/v5/asset/transfer/query-sub-member-list",
            "/v5/asset/deposit/query-record",
            "/v5/asset/deposit/query-sub-member-record",
            "/v5/asset/deposit/query-address",
            "/v5/asset/deposit/query-sub-member-address",
            "/v5/asset/withdraw/query-record",
            "/v5/asset/exchange/order-record",
            "/v5/asset/transfer/inter-transfer",
            "/v5/asset/transfer/save-transfer-sub-member",
            "/v5/asset/withdraw/create",
            "/v5/asset/withdraw/cancel"
        ]);

        NotifyAt100Endpoints = new(
        [
            //assets
            "/v5/asset/transfer/query-universal-transfer-list",
            "/v5/asset/transfer/query-account-coins-balance",
            "/v5/asset/coin/query-info"
        ]);

        // Entries use the same "endpoint|category" form that GetRateLimitTopicsAndWeights builds
        // for its topics.
        OrderPlacementEndpoints = new(
        [
            "/v5/order/create|spot", "/v5/order/create|linear", "/v5/order/create|inverse",
            "/v5/order/cancel|spot", "/v5/order/cancel|linear", "/v5/order/cancel|inverse"
        ]);

        StaticEndpoints = new()
        {
            { "/v5/account/info", 50 }
        }; // https://bybit-exchange.github.io/docs/v5/rate-limit
    }

    protected override Task<List<RateLimitTopicAndWeight>> GetRateLimitTopicsAndWeights(QueryParameters qp)
    {

        var e = qp.EndPoint;
        // For example, "/v5/order/create" with category "linear" becomes the topic
        // "/v5/order/create|linear"; without a category the bare endpoint is used.
        if (qp.Parameters.ToStringStringDictionary().TryGetValue("category", out var category))
        {
            e += "|" + category;
        }

        var res = new List<RateLimitTopicAndWeight>()
        {
            new (){ Topic = e, Shared = false, Weight = 1},
            new () {Topic = SharedRateLimitTopic, Shared= true, Weight = 1}
        };

        return Task.FromResult(res);
    }

    public override async Task WaitIfNecessaryAndConsumeRateLimits(ApiKey apiKey, string httpRequestorId, QueryParameters qp)
    {
        if (string.IsNullOrWhiteSpace(apiKey.Id)) //method called to look up public data, not API key specific
        {
            await WaitIfNecessaryAndConsumeRateLimitsInternal("", httpRequestorId, qp);
            return;
        }

        // Rate limits are tracked per Bybit user id rather than per API key, so several keys
        // mapped to one user share limits.
        var haveUserId = BybitApiKeyToUserIdMapping.TryGetValue(apiKey.UniqueId, out var memberId);
        
        // Without a mapping the request is neither delayed nor counted.
        if (haveUserId)
        {
            await WaitIfNecessaryAndConsumeRateLimitsInternal(memberId, httpRequestorId, qp);
        }
    }

    public override Task<List<RateLimitSnapshotDTO>> GetRateLimitSnapshots(string apiKeyUniqueId)
    {
        // A null id or an unmapped key gives an empty list rather than an error.
        if (apiKeyUniqueId != null && BybitApiKeyToUserIdMapping.TryGetValue(apiKeyUniqueId, out var userId)){
            var res = GetDirtyRateLimitSnapshotsInternal(userId);
            return Task.FromResult(res);
        }

        return Task.FromResult(new List<RateLimitSnapshotDTO>());
    }
}
