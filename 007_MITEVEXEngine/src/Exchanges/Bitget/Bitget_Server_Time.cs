/*
 * Server-time payload; ServerTime is nullable, so a missing serverTime stays null.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public class Bitget_Server_Time
    {
        [JsonPropertyName("serverTime")]
        public long? ServerTime { get; set; }
    }
}
