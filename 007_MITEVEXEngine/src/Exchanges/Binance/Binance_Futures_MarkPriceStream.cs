/*
 * Holds one mark-price stream message as it arrives, with prices and the funding rate as nullable
 * decimals and both times as raw longs.
 */
using MITEVEX.Models;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Binance
{
    public class Binance_Futures_MarkPriceStream
    {
        [JsonPropertyName("e")]
        public string? EventType { get; set; }
        [JsonPropertyName("E")]
        public long EventTime { get; set; }
        [JsonPropertyName("s")]
        public string? Symbol { get; set; }
        [JsonPropertyName("p")]
        public decimal? MarkPrice { get; set; }
        [JsonPropertyName("i")]
        public decimal? IndexPrice { get; set; }
        /// <summary>
        /// Uppercase "P" and lowercase "p" are separate keys, as are "e" and "E", so name matching
        /// must stay case-sensitive to keep them apart.
        /// </summary>
        [JsonPropertyName("P")]
        public decimal? EstimatedSettlePrice { get; set; }
        [JsonPropertyName("r")]
        public decimal? FundingRate { get; set; }
        [JsonPropertyName("T")]
        public long NextFundingTime { get; set; }
    }
}
