/*
 * Request bodies and reply shapes for changing leverage, position mode and margin mode on Bitget,
 * serialized with System.Text.Json. Each property is bound to the key in its JsonPropertyName
 * attribute, so C# names can differ from JSON keys without changing what is sent or read.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public class Bitget_Change_Leverage
    {
        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }
        [JsonPropertyName("productType")]
        public string ProductType { get; set; }
        [JsonPropertyName("marginCoin")]
        public string MarginCoin { get; set; }
        /// <summary>
        /// Kept as a string, so leverage is sent as a JSON string and the caller chooses its
        /// formatting.
        /// </summary>
        [JsonPropertyName("leverage")]
        public string Leverage { get; set; }
        [JsonPropertyName("holdSide")]
        public string HoldSide { get; set; }
    }
    public class Bitget_Change_Leverage_Margin_Feedback
    {
        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }
        [JsonPropertyName("marginCoin")]
        public string MarginCoin { get; set; }
        /// <summary>
        /// Nullable, so a missing or null key in the reply leaves the value null rather than zero.
        /// </summary>
        [JsonPropertyName("longLeverage")]
        public decimal? LongLeverage { get; set; }
        /// <summary>
        /// Bound to shortLeverage by the attribute; the property's own spelling plays no part in
        /// the JSON.
        /// </summary>
        [JsonPropertyName("shortLeverage")]
        public decimal? ShortLeveage { get; set; }
        [JsonPropertyName("crossMarginLeverage")]
        public decimal? CrossMarginLeverage { get; set; }
        [JsonPropertyName("marginMode")]
        public string MarginMode { get; set; }
    }

    public class Bitget_Change_Position_Mode
    {
        [JsonPropertyName("productType")]
        public string ProductType { get; set; }
        [JsonPropertyName("posMode")]
        public string PositionMode { get; set; }

    }
    public class Bitget_Change_Position_Mode_Feedback
    {
        [JsonPropertyName("posMode")]
        public string PositionMode { get; set; }
    }
    public class Bitget_Change_Margin
    {
        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }
        [JsonPropertyName("productType")]
        public string ProductType { get; set; }
        [JsonPropertyName("marginCoin")]
        public string MarginCoin { get; set; }
        [JsonPropertyName("marginMode")]
        public string MarginMode { get; set; }
    }
}
