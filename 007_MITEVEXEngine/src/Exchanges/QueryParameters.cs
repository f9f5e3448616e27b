using MITEVEX.Core.Utilities;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges
{
    /// <summary>
    /// One REST request: where it goes, what it carries and which rate-limit topics it consumes.
    /// </summary>
    public class QueryParameters
    {
        public string EndPoint { get; set; }
        public MITEVEX.Models.EngineModels.HttpMethod Method { get; set; }
        public bool PerformAuthentication { get; set; }
        public StringObjectPairCollection Parameters { get; set; } = new();
        public StringObjectPairCollection Headers { get; set; } = new();
        public string JsonToPost { get; set; }
        public List<RateLimitTopicAndWeight> RateLimitTopicsAndWeight { get; set; } = new();
        /// <summary>
        /// Set when the request is one of a group sent at the same moment.
        /// </summary>
        public SWSyncHelper SyncHelper { get; set; }
        public DateTime RequestTimeUTC { get; set; }

        public QueryParametersLite ToLite()
        {
            return new QueryParametersLite(RequestTimeUTC, EndPoint, Parameters.ToStringStringDictionary(), Headers.ToStringStringDictionary(), Method, PerformAuthentication, JsonToPost);
        }

        /// <summary>
        /// For example "GET /api/v3/order?symbol=BTCUSDT".
        /// </summary>
        public override string ToString()
        {
            var query = string.Join("&", Parameters.Select(p => $"{p.Key}={p.Value}"));
            return $"{Method} {EndPoint}{(query.Length > 0 ? "?" + query : "")}";
        }
    }

    /// <summary>
    /// The outcome of a request: the raw reply and, when it failed, the error built from it.
    /// </summary>
    public class QueryResponseBase
    {
        public string ResultJson { get; set; }
        public MITEVEX.Models.Logging.ExchangeError ExchangeError { get; set; }
    }

    public class QueryResponseBase<T> : QueryResponseBase
    {
        public T Result { get; set; }
    }
}
