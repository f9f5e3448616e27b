/*
 * Decides how OKX REST calls draw on rate limits. Unauthenticated calls share one public topic at
 * weight 1, while authenticated calls use the topics already attached to their query parameters.
 * Before waiting and consuming, an API key is translated to an OKX user ID through
 * OKXApiKeyToUserIdMapping, so keys mapped to one user ID reach the limiter under that single
 * identity. The same mapping picks which snapshots GetRateLimitSnapshots returns.
 * PrivateRateLimitModels holds per-endpoint limits for private calls.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.OKX
{
    /// <summary>
    /// Logger, exchange name and RateLimitMonitor go straight to SyncContext; the per-endpoint
    /// limit table is filled at construction.
    /// </summary>
    public class OKXSyncContext : SyncContext
    {
        /// <summary>
        /// Keyed by exact request path with default case-sensitive string comparison; each entry
        /// gives whether the limit counts per user or per user and instrument, the window length in
        /// milliseconds and the calls allowed per window.
        /// </summary>
        public Dictionary<string, OKXRateLimitModel> PrivateRateLimitModels;

        /// <summary>
        ///     Mapping to UserID for OKX sub accounts
        /// </summary>
        public SWConcDictionary<string, string> OKXApiKeyToUserIdMapping { get; set; } = new();

        public OKXSyncContext(ExchangeName exchangeName,
            ILogger logger,
            RateLimitMonitor rateLimitMonitor) : base(exchangeName, logger,
            rateLimitMonitor)
        {
            ShouldConsumeRateLimitsAndWait = true;
            // The one topic every unauthenticated request is charged to in
            // GetRateLimitTopicsAndWeights.
            SharedRateLimitTopic = "okx-publicTopic";
            // Twenty-five entries: seventeen count per user and eight, covering order placement,
            // amendment, cancellation, batch variants, algo cancels and fills history, count per
            // user and instrument. For example "/api/v5/trade/order" allows 60 calls per 2000 ms
            // for each user and instrument pair, about 30 per second, while
            // "/api/v5/asset/transfer" allows only 1 call per 1000 ms per user.
            PrivateRateLimitModels = new()
            {
                {
                    "/api/v5/asset/balances", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID,
                        IntervalMilliseconds = 1000,
                        LimitPerInterval = 3
                    }
                },
                {
                    "/api/v5/account/balance", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID,
                        IntervalMilliseconds = 2000,
                        LimitPerInterval = 5
                    }
                },
                {
                    "/api/v5/finance/savings/balance", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID,
                        IntervalMilliseconds = 1000,
                        LimitPerInterval = 3
                    }
                },
                {
                    "/api/v5/finance/staking-defi/eth/balance", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID,
                        IntervalMilliseconds = 1000,
                        LimitPerInterval = 3
                    }
                },
                {
                    "/api/v5/account/positions", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID,
                        IntervalMilliseconds = 2000,
                        LimitPerInterval = 5
                    }
                },
                {
                    "/api/v5/trade/orders-pending", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID,
                        IntervalMilliseconds = 2000,
                        LimitPerInterval = 30
                    }
                },
                {
                    "/api/v5/trade/orders-algo-pending", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID,
                        IntervalMilliseconds = 2000,
                        LimitPerInterval = 10
                    }
                },
                {
                    "/api/v5/asset/transfer", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID,
                        IntervalMilliseconds = 1000,
                        LimitPerInterval = 1
                    }
                },
                {
                    "/api/v5/users/subaccount/list", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID,
                        IntervalMilliseconds = 2000,
                        LimitPerInterval = 2
                    }
                },
                {
                    "/api/v5/account/subaccount/balances", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID,
                        IntervalMilliseconds = 2000,
                        LimitPerInterval = 3
                    }
                },
                {
                    "/api/v5/account/leverage-info", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID,
                        IntervalMilliseconds = 2000,
                        LimitPerInterval = 10
                    }
                },
                {
                    "/api/v5/account/set-leverage", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID,
                        IntervalMilliseconds = 2000,
                        LimitPerInterval = 10
                    }
                },
                {
                    "/api/v5/account/set-position-mode", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID,
                        IntervalMilliseconds = 2000,
                        LimitPerInterval = 5
                    }
                },
                {
                    "/api/v5/account/position/margin-balance", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID,
                        IntervalMilliseconds = 2000,
                        LimitPerInterval = 10
                    }
                },
                {
                    "/api/v5/account/max-avail-size", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID,
                        IntervalMilliseconds = 2000,
                        LimitPerInterval = 10
                    }
                },
                {
                    "/api/v5/account/config", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID,
                        IntervalMilliseconds = 2000,
                        LimitPerInterval = 3
                    }
                },
                {
                    "/api/v5/account/instruments", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID,
                        IntervalMilliseconds = 2000,
                        LimitPerInterval = 20
                    }
                },
                {
                    "/api/v5/trade/order", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID_InstrumentID,
                        IntervalMilliseconds = 2000,
                        LimitPerInterval = 60
                    }
                },
                {
                    "/api/v5/trade/batch-orders", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID_InstrumentID,
                        IntervalMilliseconds = 2000,
                        LimitPerInterval = 300
                    }
                },
                {
                    "/api/v5/trade/amend-order", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID_InstrumentID,
                        IntervalMilliseconds = 2000,
                        LimitPerInterval = 60
                    }
                },
                {
                    "/api/v5/trade/cancel-order", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID_InstrumentID,
                        IntervalMilliseconds = 2000,
                        LimitPerInterval = 60
                    }
                },
                {
                    "/api/v5/trade/cancel-batch-orders", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID_InstrumentID,
                        IntervalMilliseconds = 2000,
                        LimitPerInterval = 300
                    }
                },
                {
                    "/api/v5/trade/cancel-algos", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID_InstrumentID,
                        IntervalMilliseconds = 2000,
                        LimitPerInterval = 20
                    }
                },
                {
                    "/api/v5/trade/cancel-advance-algos", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID_InstrumentID,
                        IntervalMilliseconds = 2000,
                        LimitPerInterval = 20
                    }
                },
                {
                    "/api/v5/trade/fills-history", new OKXRateLimitModel()
                    {
                        Rule = OKXRateLimitRule.UserID_InstrumentID,
                        IntervalMilliseconds = 2000,
                        LimitPerInterval = 10
                    }
                }
            };
        }

        /// <summary>
        /// Authenticated calls get back qp.RateLimitTopicsAndWeight unchanged, so the topics are
        /// whatever the caller put there.
        /// </summary>
        protected override Task<List<RateLimitTopicAndWeight>> GetRateLimitTopicsAndWeights(QueryParameters qp)
        {
            if (qp.PerformAuthentication)
            {
                return Task.FromResult(qp.RateLimitTopicsAndWeight);
            }

            // Every public request costs weight 1 on the shared topic, so all unauthenticated
            // callers draw from that same topic.
            return Task.FromResult(new List<RateLimitTopicAndWeight>()
            {
                new RateLimitTopicAndWeight()
                {
                    Topic = SharedRateLimitTopic,
                    Shared = true,
                    Weight = 1
                }
            });
        }
        /// <summary>
        /// A null apiKey throws at the Id check. When Id has content, the lookup uses UniqueId
        /// rather than Id; an unmapped UniqueId makes the method return without waiting or
        /// consuming any limit.
        /// </summary>
        public override async Task WaitIfNecessaryAndConsumeRateLimits(ApiKey apiKey,
            string httpRequestorId,
            QueryParameters qp)
        {

            // IsNullOrWhiteSpace treats null, empty and blank Ids alike as a public call charged
            // under an empty user ID.
            if (string.IsNullOrWhiteSpace(apiKey.Id))
            {
                // We have an null or empty api key so assume we are not private requests
                await WaitIfNecessaryAndConsumeRateLimitsInternal("",
                    httpRequestorId, qp);
            }
            else
            {
                // The limiter sees the user ID, not the key, so two keys mapped to the same user
                // ID are passed under that same ID.
                if (OKXApiKeyToUserIdMapping.TryGetValue(apiKey.UniqueId,
                    out string userId))
                {
                    await WaitIfNecessaryAndConsumeRateLimitsInternal(userId,
                         httpRequestorId, qp);
                }
            }
        }

        /// <summary>
        /// keyId is looked up in the same dictionary that WaitIfNecessaryAndConsumeRateLimits
        /// searches by ApiKey.UniqueId; a null or unmapped keyId yields an empty list rather than
        /// an error.
        /// </summary>
        public override Task<List<RateLimitSnapshotDTO>> GetRateLimitSnapshots(string keyId)
        {

            if (keyId != null && OKXApiKeyToUserIdMapping.TryGetValue(keyId, out string userId))
            {

                return Task.FromResult(GetDirtyRateLimitSnapshotsInternal(userId));

            }

            return Task.FromResult(new List<RateLimitSnapshotDTO>());

        }
    }
}
