/*
 * Carries one limit reading for a rate-limit model identified by API key, requestor and topic,
 * passed to IRateLimitModel.Update.
 */
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges
{
    public class RateLimitLimit
    {
        /// <summary>
        /// Recomputed on every read from the three identifiers via RateLimitHelper; none of them
        /// can change after construction.
        /// </summary>
        public string RateLimitModelUniqueId => RateLimitHelper.GetRateLimitModelUniqueId(ApiKeyUniqueId, RequestorId, Topic);
        public string ApiKeyUniqueId { get; private set; }
        public string RequestorId { get; private set; }
        public string Topic { get; private set; }
        public int Limit { get; private set; }

        public RateLimitLimit(string apiKeyUniqueId, string requestorId, string topic, int limit)
        {
            ApiKeyUniqueId = apiKeyUniqueId;
            RequestorId = requestorId;
            Topic = topic;
            Limit = limit;
        }
    }
}
