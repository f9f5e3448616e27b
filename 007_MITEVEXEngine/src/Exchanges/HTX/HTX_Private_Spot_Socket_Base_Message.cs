using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.WebService.Models;
using System.Security.Cryptography;
using System.Text.Json.Serialization;

using MessagePack;

namespace MITEVEX.Engine.Exchanges.HTX
{
    // This code is adapted from:
    // https://huobiapi.github.io/docs/spot/v1/en/#websocket-1

    public class HTX_Private_Spot_Socket_Base_Message : BosSocketRequestBase
    {
        /// <summary>
        /// One shape for requests and responses. "action" and "params" go out, while "code" and
        /// "data" come back.
        /// </summary>
        [JsonPropertyName("action")]
        public string Action { get; set; } // sub (for subscribe) or unsub (for unsubscribe)
        [JsonPropertyName("ch")]
        public string Channel { get; set; } // ch of the authentication respond, now is auth
        [JsonPropertyName("code")]
        public string Code { get; set; } // Error code, which can be referenced by customer service
        [JsonPropertyName("data")]
        public object Data { get; set; } // DataType. The "object" will be automatically deserialized based on the request.

        [JsonPropertyName("params")]
        public Dictionary<string, string> Params { get; set; }


        [JsonIgnore]
        public override string Json
        {
            get
            {
                // Unlike the other message types here, this uses Serialize rather than
                // SerializeIgnoreNull.
                return Core.Utilities.SWSerializer.Serialize(this);
            }
            
        }

        public HTX_Private_Spot_Socket_Base_Message(BosSocketRequestType requestType) : base(requestType)
        {

        }

    }
}
