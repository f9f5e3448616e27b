/*
 * Assigns each Deribit REST call to a rate limit topic. Order-entry endpoints listed in the
 * constructor count against the matching engine topic, and every other endpoint counts against the
 * non-matching engine topic, each with weight 1.
 */
using Org.BouncyCastle.Tls;
using MITEVEX.Models.Interfaces;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Policy;
using System.Web;

namespace MITEVEX.Engine.Exchanges.Deribit
{
    public class DeribitSyncContext : SyncContext
    {
        public string Non_Matching_Engine_Topic { get; } = "Non_Matching_Engine_Limit";
        public string Matching_Engine_Topic { get; } = "Matching_Engine_Limit";


        /// <summary>
        /// Matched against QueryParameters.EndPoint by exact, case-sensitive string equality, so
        /// any other spelling of a path falls into the non-matching topic.
        /// </summary>
        List<string> MatchingEngineEndpoints = new List<string>();

        public DeribitSyncContext(WebService.Models.ExchangeName exchangeName, ILogger logger, RateLimitMonitor rateLimitMonitor) : base(exchangeName, logger, rateLimitMonitor)
        {
            MatchingEngineEndpoints.Add("/private/buy");
            MatchingEngineEndpoints.Add("/private/sell");
            MatchingEngineEndpoints.Add("/private/edit");
            MatchingEngineEndpoints.Add("/private/cancel");
            MatchingEngineEndpoints.Add("/private/cancel_all");
            MatchingEngineEndpoints.Add("/private/cancel_all_by_instrument");
            MatchingEngineEndpoints.Add("/private/cancel_all_by_currency");
            MatchingEngineEndpoints.Add("/private/close_position");
            MatchingEngineEndpoints.Add("/private/verify_block_trade");
            MatchingEngineEndpoints.Add("/private/execute_block_trade");
            MatchingEngineEndpoints.Add("/private/cancel_by_label");

            ShouldConsumeRateLimitsAndWait = true;
        }   

        /// <summary>
        /// Returns exactly one topic per query. For example, "/private/buy" yields
        /// Matching_Engine_Limit with weight 1, while "/public/ticker" yields
        /// Non_Matching_Engine_Limit with weight 1.
        /// </summary>
        protected override Task<List<RateLimitTopicAndWeight>> GetRateLimitTopicsAndWeights(QueryParameters qp)
        {
            List<RateLimitTopicAndWeight> toReturn = new List<RateLimitTopicAndWeight>();

            if(MatchingEngineEndpoints.Contains(qp.EndPoint))
            {
                toReturn.Add(new RateLimitTopicAndWeight() { Topic = Matching_Engine_Topic, Weight = 1, });
            }
            else
            {
                toReturn.Add(new RateLimitTopicAndWeight() { Topic = Non_Matching_Engine_Topic, Weight = 1, });
            }


            return Task.FromResult(toReturn);
        }
    }
}
