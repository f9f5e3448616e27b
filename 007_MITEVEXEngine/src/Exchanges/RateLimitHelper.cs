/*
 * Builds a model id by joining key, requestor and topic with "|" separators.
 */
namespace MITEVEX.Engine.Exchanges
{
    public static class RateLimitHelper
    {
        public static string GetRateLimitModelUniqueId(string apiKeyUniqueId, string requestorId, string topic)
        {
            return apiKeyUniqueId + "|" + requestorId + "|" + topic;
        }
    }
}
