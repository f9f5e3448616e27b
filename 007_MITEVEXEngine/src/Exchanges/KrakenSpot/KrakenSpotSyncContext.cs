using MITEVEX.WebService.Models;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using ExchangeName = MITEVEX.WebService.Models.ExchangeName;

namespace MITEVEX.Engine.Exchanges.KrakenSpot;

/// <summary>
/// Assigns every REST request to one rate-limit topic with weight 1, so the base class can budget
/// calls per topic.
/// </summary>
public class KrakenSpotSyncContext : SyncContext
{
    public string Non_Matching_Engine_Topic { get; } = "Non_Matching_Engine_Limit";

    public string Matching_Engine_Topic { get; } = "Matching_Engine_Limit";

    public List<string> MatchingEngineEndpoints { get; } = new List<string>();

    public KrakenSpotSyncContext(ExchangeName exchangeName, ILogger logger, RateLimitMonitor rateLimitMonitor) : base(
        exchangeName, logger, rateLimitMonitor)
    {
        // All unauthenticated calls draw from this single topic, which is the only one marked
        // shared.
        SharedRateLimitTopic = "Public_Market_Data_Limit";

        // Matched by exact string against qp.EndPoint; any other authenticated path counts against
        // the non-matching-engine topic.
        MatchingEngineEndpoints.Add("/0/private/AddOrder");
        MatchingEngineEndpoints.Add("/0/private/AddOrderBatch");
        MatchingEngineEndpoints.Add("/0/private/EditOrder");
        MatchingEngineEndpoints.Add("/0/private/CancelOrder");

        ShouldConsumeRateLimitsAndWait = true;
    }

    /// <summary>
    /// Three buckets: public calls, order add/edit/cancel, and every other private call.
    /// </summary>
    protected override Task<List<RateLimitTopicAndWeight>> GetRateLimitTopicsAndWeights(QueryParameters qp)
    {
        // Applies to trading endpoints as well as UserAccount
        var rateLimitTopicAndWeights = new List<RateLimitTopicAndWeight>();

        // is public
        if (!qp.PerformAuthentication)
        {
            rateLimitTopicAndWeights.Add(new RateLimitTopicAndWeight
                { Topic = SharedRateLimitTopic, Weight = 1, Shared = true });
        }

        else
        {
            // is matching engine
            if (MatchingEngineEndpoints.Contains(qp.EndPoint))
            {
                rateLimitTopicAndWeights.Add(new RateLimitTopicAndWeight
                    { Topic = Matching_Engine_Topic, Weight = 1, Shared = false });
            }
            // if is to methods in account e.g OpenOrders, OrderAmends, ClosedOrders, QueryOrders, TradesHistory
            // if is to methods in funding, e.g Withdraw, DepositAddresses, WithdrawStatus, WalletTransfer
            // if is to methods in Earnings e.g AllocateEarn, DeallocateEarn, AllocateStatus
            // if is to the rest of the methods in Trading, e.g BalanceEx, Balance, TradeBalance, OpenPositions, QueryLedgers, QueryTrades, Ledgers
            // if is to the rest of the methods in UserStaking/Transfers, e.g Staking/Transfer, Staking/Assets, Staking/Pending, Transfers ..
            else
            {
                rateLimitTopicAndWeights.Add(new RateLimitTopicAndWeight
                    { Topic = Non_Matching_Engine_Topic, Weight = 1, Shared = false });
            }
        }

        // Nothing here awaits, so the list is returned as an already completed task.
        return Task.FromResult(rateLimitTopicAndWeights);
    }
}
