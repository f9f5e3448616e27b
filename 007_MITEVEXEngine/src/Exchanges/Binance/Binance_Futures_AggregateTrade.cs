/*
 * Maps one aggregate-trade message from the futures stream onto typed properties: System.Text.Json
 * fills each property from the short key in its attribute, and nothing here converts or checks the
 * values.
 */
namespace MITEVEX.Engine.Exchanges.Binance
{

    using MITEVEX.Models;
    using System.Text.Json.Serialization;

    public class Binance_Futures_AggregateTrade
    {
        [JsonPropertyName("e")]
        public string? EventType { get; set; }
        [JsonPropertyName("E")]
        public long EventTime { get; set; }
        [JsonPropertyName("s")]
        public string? Symbol { get; set; }
        [JsonPropertyName("a")]
        public long AggregateTradeId { get; set; }
        [JsonPropertyName("p")]
        public decimal? Price { get; set; }
        [JsonPropertyName("q")]
        public decimal? Quantity { get; set; }
        [JsonPropertyName("f")]
        public long FirstTradeId { get; set; }
        [JsonPropertyName("l")]
        public long LastTradeId { get; set; }
        [JsonPropertyName("T")]
        public long TradeTime { get; set; }
        /// <summary>
        /// When this key is absent the flag stays false, the same as an explicit false, so a
        /// missing value cannot be told apart.
        /// </summary>
        [JsonPropertyName("m")]
        public bool BuyerMarketMaker { get; set; }
    }
}
