using System.Text.Json.Serialization;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Sockets;

namespace MITEVEX.Engine.Exchanges.Binance
{
    public class BinanceSpotUserDataWebSocketRequest : BosSocketRequestBase
    {
        public BinanceSpotUserDataWebSocketRequest(BosSocketRequestType requestType) : base(requestType)
        {
        }

        [JsonIgnore]
        public override string Json => SWSerializer.Serialize(this);
        [JsonPropertyName("id")]
        public string? Id { get; set; }
        [JsonPropertyName("method")]
        public string? Method { get; set; }
        [JsonPropertyName("params")]
        public Binance_Socket_UserData_Subscription_ApiKeyParams? Params { get; set; }
    }

    public class BinanceCrossMarginUserDataWebSocketRequest : BosSocketRequestBase
    {
        public BinanceCrossMarginUserDataWebSocketRequest(BosSocketRequestType requestType) : base(requestType)
        {
        }

        [JsonIgnore]
        public override string Json => SWSerializer.Serialize(this);
        [JsonPropertyName("id")]
        public string? Id { get; set; }
        [JsonPropertyName("method")]
        public string? Method { get; set; }
        [JsonPropertyName("params")]
        public Binance_Socket_UserData_Subscription_ListenTokenParams? Params { get; set; }
    }
}
