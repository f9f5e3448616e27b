/*
 * Deserialisation target for one row of a trade list, matching the sample above. Identifiers,
 * side, role and currency are kept as raw strings, not enums. Amounts, prices and fees are
 * decimals, although the sample shows them as quoted strings, so reading them relies on the
 * serializer's number-handling options.
 */
using System.Text.Json.Serialization;


/// <summary>
///
/// Sample response:
/// 
/// [
/// {
///   "id": "1234567",
///   "create_time": 1548000000,
///   "create_time_ms": "1548000000123.456",
///   "order_id": "4128442423",
///   "side": "buy",
///   "role": "taker",
///   "amount": "0.15",
///   "price": "0.03",
///   "fee": "0.0005",
///   "fee_currency": "BTC",
///   "point_fee": "0",
///   "gt_fee": "0",
///   "sequence_id": "123456",
///   "text": "apiv4"
/// }
/// ]
/// 
/// </summary>


namespace MITEVEX.Engine.Exchanges.GateIO
{
    /// <summary>
    /// GetSpotTrades returns a list of these for a single pair.
    /// </summary>
    public class GateIO_Trade
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }


        [JsonPropertyName("create_time")]
        public long CreateTime { get; set; }

        /// <summary>
        /// This is a decimal rather than a long because the value has a fractional part, as in
        /// "1548000000123.456".
        /// </summary>
        [JsonPropertyName("create_time_ms")]
        public decimal CreateTimeMs { get; set; }

        [JsonPropertyName("order_id")]
        public string OrderId { get; set; }

        [JsonPropertyName("side")]
        public string Side { get; set; }

        [JsonPropertyName("role")]
        public string Role { get; set; }

        [JsonPropertyName("amount")]
        public decimal Amount { get; set; }

        [JsonPropertyName("price")]
        public decimal Price { get; set; }

        [JsonPropertyName("fee")]
        public decimal Fee { get; set; }

        [JsonPropertyName("fee_currency")]
        public string FeeCurrency { get; set; }

        [JsonPropertyName("point_fee")]
        public decimal PointFee { get; set; }

        [JsonPropertyName("gt_fee")]
        public decimal GtFee { get; set; }

        /// <summary>
        /// Kept as a string, matching the quoted value in the sample, so compare it as text rather
        /// than as a number.
        /// </summary>
        [JsonPropertyName("sequence_id")]
        public string SequenceId { get; set; }

        [JsonPropertyName("text")]
        public string Text { get; set; }

    }
}
