/*
 * Carries one available-capacity reading for a rate-limit model identified by API key, requestor
 * and topic, passed to IRateLimitModel.Update.
 */
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges
{
    public class RateLimitAvailable
    {
        /// <summary>
        /// Recomputed on every read from the three identifiers via RateLimitHelper; none of them
        /// can change after construction.
        /// </summary>
        public string RateLimitModelUniqueId => RateLimitHelper.GetRateLimitModelUniqueId(ApiKeyUniqueId, RequestorId, Topic);
        public string ApiKeyUniqueId { get; private set; }
        public string RequestorId { get; private set; }
        public string Topic { get; private set; }
        public int Available { get; private set; }

        public RateLimitAvailable(string apiKeyUniqueId, string requestorId, string topic, int available)
        {
            ApiKeyUniqueId = apiKeyUniqueId;
            RequestorId = requestorId;
            Topic = topic;
            Available = available;
        }
    }
}
