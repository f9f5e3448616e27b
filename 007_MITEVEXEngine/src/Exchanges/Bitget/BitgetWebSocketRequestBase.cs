/*
 * Builds outgoing Bitget WebSocket messages: a generic envelope whose "op" names the operation and
 * whose "args" list holds typed arguments, turned into text by its Json override, plus the
 * subscription argument shape that also comes back in responses.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Sockets;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public class Bitget_WebSocket_Request_Base<T> : BosSocketRequestBase
    {
        public Bitget_WebSocket_Request_Base(BosSocketRequestType requestType) : base(requestType)
        {

        }

        [JsonPropertyName("op")]
        public string Operation { get; set; }

        [JsonPropertyName("args")]
        public List<T> Arguments { get; set; } = new List<T>();

        /// <summary>
        /// JsonIgnore keeps Json out of the output; the getter serializes this same object, so
        /// including it would make the getter call itself.
        /// </summary>
        [JsonIgnore]
        public override string Json
        {
            get
            {
                return SWSerializer.Serialize(this);
            }
        }
    }

    public class Bitget_WebSocket_Subscription
    {
        [JsonPropertyName("channel")]
        public string Channel { get; set; }

        [JsonPropertyName("instType")]
        public string InstrumentType { get; set; }

        [JsonPropertyName("instId")]
        public string InstrumentId { get; set; }

        [JsonPropertyName("coin")]
        public string Coin { get; set; }
    }

}
