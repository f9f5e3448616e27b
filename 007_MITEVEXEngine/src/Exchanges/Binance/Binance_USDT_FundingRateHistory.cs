/*
 * Maps one funding-rate history record. FundingRate and MarkPrice are non-nullable, so an absent
 * key gives 0 and a JSON null makes deserialization throw.
 */
namespace MITEVEX.Engine.Exchanges.Binance
{
    using System.Text.Json.Serialization;

    public class Binance_USDT_FundingRateHistory
    {
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }

        [JsonPropertyName("fundingRate")]
        public decimal FundingRate { get; set; }

        [JsonPropertyName("fundingTime")]
        public long FundingTime { get; set; }

        [JsonPropertyName("markPrice")]
        public decimal MarkPrice { get; set; }
    }

}
