using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.GateIO
{
    // Gate.io signals subscription success by a message.
    public class GateIOSocketSubscriptionResult
    {
        // {
        //  "status": "success"
        //}

        [JsonPropertyName("status")]
        public string Status { get; set; }
    }
}
