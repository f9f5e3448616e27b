/*
 * Holds Bitget's rate-limit settings as per-endpoint models in four dictionaries: IP-scoped,
 * user-scoped, a one-per-second private group and a further private group. Each dictionary is
 * keyed by request path, and each model gives an interval in milliseconds and a request count for
 * that interval. The constructor fills all four dictionaries and fixes the shared topic and
 * requestor ID. Before a request, WaitIfNecessaryAndConsumeRateLimits chooses the identity to
 * throttle under and passes it to the base implementation. GetRateLimitTopicsAndWeights returns
 * whatever topics and weights are already attached to the QueryParameters. A separate concurrent
 * map links public API keys to user IDs.
 */
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    /// <summary>
    /// Specialises SyncContext for Bitget. Apart from the settable RequestorID and the API-key map,
    /// all of its state is set once in the constructor.
    /// </summary>
    public class BitgetSyncContext : SyncContext
    {
        /// <summary>
        /// The constructor sets this to "bitget-requestor". The setter is public, so it can be
        /// replaced afterwards.
        /// </summary>
        public string RequestorID { get; set; }
        /// <summary>
        /// Private endpoints limited per user, keyed by request path; every model here uses Rule
        /// UserID. Most use the padded 1300 ms interval built in the constructor.
        /// </summary>
        public Dictionary<string, BitgetRateLimitModel> UIDRateLimitModels;
        /// <summary>
        /// Holds a single endpoint, spot account info, allowed 2 requests per 1200 ms.
        /// </summary>
        public Dictionary<string, BitgetRateLimitModel> Private1PerSecRateLimitModels;
        /// <summary>
        /// Public endpoints limited per IP address, each with Rule IP and a 1200 ms interval.
        /// </summary>
        public Dictionary<string, BitgetRateLimitModel> IPRateLimitModels;
        /// <summary>
        /// Holds a single endpoint, current plan orders, allowed 20 requests per 2000 ms, which
        /// averages 10 per second.
        /// </summary>
        public Dictionary<string, BitgetRateLimitModel> PrivateIgnoreRateLimitModels;
        public Utilities.SWConcDictionary<string, string> BitgetApiKeyToUserIdMapping { get; set; } = new(); //maps the public api key to userid (req for ws subscriptions)
        /// <summary>
        /// Fills all four dictionaries with fresh instances on every construction, so contexts
        /// never share model objects. Every model takes its notify percentage from the base
        /// default, except /api/v2/mix/account/account, which uses 0.8.
        /// </summary>
        public BitgetSyncContext(ExchangeName exchangeName, ILogger logger, RateLimitMonitor rateLimitMonitor) : base(exchangeName, logger, rateLimitMonitor)
        {
            // These three settings are constants, so every BitgetSyncContext gets the same topic
            // string and requestor ID.
            ShouldConsumeRateLimitsAndWait = true;
            SharedRateLimitTopic = "bitget-shared-topic";
            RequestorID = "bitget-requestor";

            // Four public endpoints, all with a 1200 ms interval. symbols and time allow 20
            // requests per interval (about 16.7 per second); tickers and market fills allow 10
            // (about 8.3 per second). A path missing from this dictionary has no IP model here.
            this.IPRateLimitModels = new Dictionary<string, BitgetRateLimitModel>
             {
                 {
                     "/api/v2/spot/public/symbols",
                     new BitgetRateLimitModel
                     {
                         Rule = BitgetRateLimitRule.IP,
                         IntervalMilliseconds = 1200,
                         LimitPerInterval = 20,
                         PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                     }
                 },
                 {
                     "/api/v2/spot/market/tickers",
                     new BitgetRateLimitModel
                     {
                         Rule = BitgetRateLimitRule.IP,
                         IntervalMilliseconds = 1200,
                         LimitPerInterval = 10,
                         PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                     }
                 },
                 {
                     "/api/v2/spot/market/fills",
                     new BitgetRateLimitModel
                     {
                         Rule = BitgetRateLimitRule.IP,
                         IntervalMilliseconds = 1200,
                         LimitPerInterval = 10,
                         PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                     }
                 },
                 {
                     "/api/v2/public/time",
                     new BitgetRateLimitModel
                     {
                         Rule = BitgetRateLimitRule.IP,
                         IntervalMilliseconds = 1200,
                         LimitPerInterval = 20,
                         PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                     }
                 },
            };

            // period evaluates to 1300 ms. Example: place-order allows 10 requests per 1300 ms,
            // about 7.7 per second, below the 10 req/s noted beside it. batch-orders allows 5 per
            // 1300 ms, about 3.8 per second.
            var period = 1000 + 3 * 100;
            // Limits are 5, 10 or 20 per interval. Two entries differ from the rest: all-position
            // uses period * 2 = 2600 ms with 6 requests (about 2.3 per second), and mix
            // account/account uses a 1100 ms interval with 10 requests and a 0.8 notify
            // percentage. Spot and mix endpoints appear under separate path prefixes, so each
            // limit applies only to its own path.
            this.UIDRateLimitModels = new Dictionary<string, BitgetRateLimitModel>
            {
                { // 10 req/s
                    "/api/v2/spot/trade/place-order",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }

                },
                {
                    "/api/v2/spot/trade/cancel-order",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
                { //5 Req/s
                    "/api/v2/spot/trade/batch-orders",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 5,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }

                },
                {
                    "/api/v2/spot/trade/batch-cancel-order",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }

                },
                { // 20 req/s
                    "/api/v2/spot/trade/orderInfo",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 20,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }

                },
                {
                    "/api/v2/spot/trade/unfilled-orders",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 20,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }

                },
                {
                    "/api/v2/spot/trade/history-orders",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 20,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }

                },
                {
                    "/api/v2/spot/trade/fills",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }

                },
                {
                    "/api/v2/spot/wallet/transfer",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }

                },
                {
                    "/api/v2/spot/trade/cancel-plan-order",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 20,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }

                },
                { // 10 req/s
                    "/api/v2/mix/order/place-order",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
                {
                    "/api/v2/mix/order/batch-place-order",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
                {
                    "/api/v2/mix/order/cancel-order",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
                {
                    "/api/v2/mix/order/batch-cancel-orders",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
                {
                    "/api/v2/mix/order/cancel-plan-order",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
                {
                    "/api/v2/mix/order/modify-order",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
                {
                    "/api/v2/mix/account/set-leverage",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
                {
                    "/api/v2/mix/account/accounts",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
                {
                    "/api/v2/mix/account/set-margin-mode",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
                {
                    "/api/v2/account/funding-assets",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }

                },
                {
                    "/api/v2/mix/position/all-position",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period * 2,
                        LimitPerInterval = 6,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }

                },
                { // 10 req/s
                    "/api/v2/mix/order/orders-pending",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
                {
                    "/api/v2/mix/order/orders-plan-pending",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
                {
                    "/api/v2/mix/order/detail",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
                {
                    "/api/v2/mix/order/fills",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
                {
                    "/api/v2/user/virtual-subaccount-list",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
                {
                    "/api/v2/spot/account/subaccount-assets",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
                {
                    "/api/v2/spot/account/assets",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
                {
                    "/api/v2/mix/account/sub-account-assets",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
                {
                    "/api/v2/mix/order/fill-history",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
                {
                    "/api/v2/mix/account/set-position-mode",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 5,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
                {
                    "/api/v2/mix/order/orders-history",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = period,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
                {
                    "/api/v2/mix/account/account",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = 1100,
                        LimitPerInterval = 10,
                        PercentageQueueLengthToNotify = 0.8m,
                    }
                },
            };

            // One entry: spot account info, with an interval of 2 * 100 + 1000 = 1200 ms and 2
            // requests per interval, about 1.7 per second.
            Private1PerSecRateLimitModels = new Dictionary<string, BitgetRateLimitModel>
            {
                { //1/s
                    "/api/v2/spot/account/info",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = 2 * 100 + 1000,
                        LimitPerInterval = 2,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },

            };
            // One entry: spot current plan orders, 20 requests per 2000 ms. Unlike period, this
            // interval has no extra padding, and the average works out to the 10 req/s written
            // beside it.
            PrivateIgnoreRateLimitModels = new Dictionary<string, BitgetRateLimitModel>
            {
                { //10req/s
                    "/api/v2/spot/trade/current-plan-order",
                    new BitgetRateLimitModel
                    {
                        Rule = BitgetRateLimitRule.UserID,
                        IntervalMilliseconds = 1000*2,
                        LimitPerInterval = 20,
                        PercentageQueueLengthToNotify = base.DefaultPercentageQueueLengthToNotify,
                    }
                },
            };
        }

        /// <summary>
        /// Computes nothing: it returns the list already on qp as a completed task. If that
        /// property is null, the task's result is null.
        /// </summary>
        protected override Task<List<RateLimitTopicAndWeight>> GetRateLimitTopicsAndWeights(QueryParameters qp)
        {
            return Task.FromResult(qp.RateLimitTopicsAndWeight);
        }

        /// <summary>
        /// Chooses the identity under which limits are counted, then defers all waiting and
        /// consuming to the base implementation.
        /// </summary>
        public override async Task WaitIfNecessaryAndConsumeRateLimits(Credentials.ApiKey apiKey, string httpRequestorId, QueryParameters qp)
        {
            // IsNullOrWhiteSpace treats a whitespace-only Id as missing too.
            if (string.IsNullOrWhiteSpace(apiKey.Id))
            { //If apikey id is null or blank just use httpRequesterID to check rate limit as the apikeyChecks will fail and message qill never get consumed, but msgs will pile up in queue
                // Every API key without an Id lands in the same empty-string bucket, so such keys
                // are throttled together rather than separately.
                await base.WaitIfNecessaryAndConsumeRateLimitsInternal("", httpRequestorId, qp);
            }
            else
            {
                // Counts against UniqueId rather than Id, so limits are tracked per UniqueId
                // value.
                await base.WaitIfNecessaryAndConsumeRateLimitsInternal(apiKey.UniqueId, httpRequestorId, qp);
            }
        }


    }
}
