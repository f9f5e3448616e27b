/*
 * Binance subscribe or unsubscribe request whose Json is its own serialization, with params,
 * method and id fields, for example method "SUBSCRIBE", params ["btcusdt@trade"] and id 1.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Binance
{
    public class BinanceWebSocketRequest(MITEVEX.Engine.Exchanges.Sockets.BosSocketRequestType requestType) : MITEVEX.Engine.Exchanges.Sockets.BosSocketRequestBase(requestType)
    {
        [JsonPropertyName("params")]
        public List<string> Params { get; set; } = new List<string>();
        [JsonPropertyName("method")]
        public string Method { get; set; }
        [JsonPropertyName("id")]
        public uint Id { get; set; }

        /// <summary>
        /// Marked JsonIgnore so that, under System.Text.Json attributes, the Json property is left
        /// out of its own serialized output.
        /// </summary>
        [JsonIgnore]
        public override string Json => MITEVEX.Core.Utilities.SWSerializer.Serialize(this);
    }
}
