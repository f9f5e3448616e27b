/*
 * Carries the four login fields under Bitget's JSON key names; the timestamp is sent as a string,
 * not a number.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public class Bitget_Auth_Request
    {
        [JsonPropertyName("apiKey")]
        public string ApiKey { get; set; }

        [JsonPropertyName("passphrase")]
        public string Passphrase { get; set; }

        [JsonPropertyName("timestamp")]
        public string Timestamp { get; set; }

        [JsonPropertyName("sign")]
        public string Signature { get; set; }
    }
}
