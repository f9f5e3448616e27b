/*
 * Maps one mark-price REST entry for a symbol. NextFundingTime and Time stay raw longs, unlike the
 * price ticker, which turns its time into a DateTime through TimeUtils.
 */
namespace MITEVEX.Engine.Exchanges.Binance
{
    using MITEVEX.Engine;
    using MITEVEX.Engine.Exchanges.Binance;
    using MITEVEX.Utilities;
    using System.Text.Json.Serialization;

    public class Binance_USDTM_Mark_Price
    {
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("markPrice")]
        public decimal? MarkPrice { get; set; }
        [JsonPropertyName("indexPrice")]
        public decimal? IndexPrice { get; set; }
        [JsonPropertyName("estimatedSettlePrice")]
        public decimal? EstimatedSettlePrice { get; set; }
        [JsonPropertyName("lastFundingRate")]
        public decimal? LastFundingRate { get; set; }
        /// <summary>
        /// Non-nullable longs read 0 when the key is absent, so a zero here can mean the key was
        /// not sent.
        /// </summary>
        [JsonPropertyName("nextFundingTime")]
        public long NextFundingTime { get; set; }
        [JsonPropertyName("interestRate")]
        public decimal? InterestRate { get; set; }
        [JsonPropertyName("time")]
        public long Time { get; set; }
    }

}
