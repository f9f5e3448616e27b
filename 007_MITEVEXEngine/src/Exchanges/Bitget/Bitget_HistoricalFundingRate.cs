/*
 * One historical funding-rate entry; FundingRate and FundingTime are not nullable, so a missing
 * key leaves them at 0.
 */
using MITEVEX.WebService.Models;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public class Bitget_HistoricalFundingRate
    {
        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }

        [JsonPropertyName("fundingRate")]
        public decimal FundingRate { get; set; }

        [JsonPropertyName("fundingTime")]
        public long FundingTime { get; set; }
    }
}
