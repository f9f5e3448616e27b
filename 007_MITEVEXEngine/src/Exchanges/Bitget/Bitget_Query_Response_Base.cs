/*
 * Generic envelope for Bitget query responses, with code and msg kept as strings, a typed data
 * payload and an error text. The null! and default! initializers only quiet nullable warnings;
 * those members still start as null, or as the default of a value-type T.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public class Bitget_Query_Response_Base<T> : QueryResponseBase
    {
        [JsonPropertyName("code")]
        public string Code { get; set; } = null!;

        [JsonPropertyName("msg")]
        public string msg { get; set; } = null!;

        [JsonPropertyName("data")]
        public T Data { get; set; } = default!;

        [JsonPropertyName("error")]
        public string Error { get; set; } = null!;

        [JsonPropertyName("requestTime")]
        public long RequestTime { get; set; }
    }
}
