/*
 * Shapes incoming Bitget WebSocket messages: a base with event, code, msg, arg, action, op and ts,
 * and two generic subclasses adding a "data" payload as one object or as a list.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Bitget
{

    public class Bitget_WebSocket_Response_Base
    {
        [JsonPropertyName("event")]
        public string Event { get; set; }

        /// <summary>
        /// Nullable, so a message without a code stays null instead of reading as 0.
        /// </summary>
        [JsonPropertyName("code")]
        public int? Code { get; set; }

        [JsonPropertyName("msg")]
        public string Message { get; set; }

        [JsonPropertyName("arg")]
        public Bitget_WebSocket_Subscription Argument { get; set; }

        [JsonPropertyName("action")]
        public string Action { get; set; }

        [JsonPropertyName("op")]
        public string Operation { get; set; }

        /// <summary>
        /// Not nullable: a message without ts reads as 0.
        /// </summary>
        [JsonPropertyName("ts")]
        public long Timestamp { get; set; }
    }

    public class Bitget_WebSocket_Response_With_Data<T> : Bitget_WebSocket_Response_Base
    {
        [JsonPropertyName("data")]
        public T Data { get; set; }
    }

    public class Bitget_WebSocket_Response_With_Data_List<T> : Bitget_WebSocket_Response_Base
    {
        [JsonPropertyName("data")]
        public List<T> Data { get; set; }
    }
}
