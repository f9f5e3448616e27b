/*
 * Deserialisation target for one /spot/tickers item, returned by GetAllSpotTickersInfo and
 * GetSingleSpotTickerInfo. Only LowestAsk and HighestBid are nullable. Every other numeric field
 * is left at 0 when absent from the JSON, which cannot be told apart from a real zero.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.GateIO
{
    public class GateIO_Ticker_Info
    {
        /// <summary>
        /// GetSingleSpotTickerInfo does not check this against the requested pair. It takes the
        /// first list item.
        /// </summary>
        [JsonPropertyName("currency_pair")]
        public string CurrencyPair { get; set; }
        [JsonPropertyName("last")]
        public decimal Last { get; set; }

        [JsonPropertyName("lowest_ask")]
        public decimal? LowestAsk { get; set; }

        [JsonPropertyName("highest_bid")]
        public decimal? HighestBid { get; set; }

        [JsonPropertyName("change_percentage")]
        public decimal ChangePercentage { get; set; }

        [JsonPropertyName("change_utc0")]
        public decimal ChangeUtc0 { get; set; }

        [JsonPropertyName("change_utc8")]
        public decimal ChangeUtc8 { get; set; }



        [JsonPropertyName("base_volume")]
        public decimal BaseVolume { get; set; }

        [JsonPropertyName("quote_volume")]
        public decimal QuoteVolume { get; set; }

        [JsonPropertyName("high_24h")]
        public decimal High24h { get; set; }

        [JsonPropertyName("low_24h")]
        public decimal Low24h { get; set; }


        // ETF
        [JsonPropertyName("etf_net_value")]
        public decimal EtfNetValue { get; set; }

        [JsonPropertyName("etf_pre_net_value")]
        public decimal EtfPreNetValue { get; set; }

        [JsonPropertyName("etf_pre_timestamp")]
        public long EtfPreTimestamp { get; set; }

        [JsonPropertyName("etf_leverage")]
        public decimal EtfLeverage { get; set; }

    }
}
