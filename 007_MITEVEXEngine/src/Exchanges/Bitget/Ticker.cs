/*
 * Ticker data for Bitget instruments. Bitget_Ticker_Base maps both symbol and instId onto one
 * backing field, so either key fills Symbol. Bitget_Ticker adds prices, 24-hour and UTC-day
 * figures, best bid and ask with sizes, volumes, mark and index price, funding and delivery
 * fields; every one is nullable, so a push carrying only some keys leaves the rest null.
 */
using MITEVEX.Models;
using MITEVEX.WebService.Models;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public class Bitget_Ticker_Base
    {
        /// <summary>
        /// Backing store for both setters below; whichever of symbol and instId is read last
        /// decides the value.
        /// </summary>
        private string _symbol;

        [JsonPropertyName("symbol")]
        public string Symbol
        {
            get { return _symbol; }
            set { _symbol = value; }
        }

        [JsonPropertyName("instId")]
        public string InstId
        {
            set { _symbol = value; }
        }
    }

    [GenerateUpdateMethod(typeof(Bitget_Ticker))]
    public class Bitget_Ticker : Bitget_Ticker_Base
    {
        /// <summary>
        /// A public field with no JSON name, skipped by System.Text.Json by default, so it keeps
        /// its default unless code assigns it.
        /// </summary>
        public ExchangeInstrumentKind InstrumentType;

        [JsonPropertyName("high24h")]
        public decimal? High24h { get; set; }

        [JsonPropertyName("close")]
        public decimal? Close { get; set; }

        [JsonPropertyName("low24h")]
        public decimal? Low24h { get; set; }

        /// <summary>
        /// The short keys map to fuller names: ts to SystemTimestamp, bidSz and askSz to sizes, and
        /// lastPr, bidPr and askPr to prices.
        /// </summary>
        [JsonPropertyName("ts")]
        public long? SystemTimestamp { get; set; }

        [JsonPropertyName("baseVolume")]
        public decimal? BaseVolume { get; set; }

        [JsonPropertyName("quoteVolume")]
        public decimal? QuoteVolume { get; set; }

        [JsonPropertyName("bidSz")]
        public decimal? BidSize { get; set; }

        [JsonPropertyName("askSz")]
        public decimal? AskSize { get; set; }

        [JsonPropertyName("usdtVolume")]
        public decimal? UsdtVolume { get; set; }

        [JsonPropertyName("openUtc0")]
        public decimal? OpenUtc0 { get; set; }

        [JsonPropertyName("changeUtc")]
        public decimal? ChangeUtc { get; set; }

        [JsonPropertyName("change")]
        public decimal? Change { get; set; }

        [JsonPropertyName("open")]
        public decimal? Open { get; set; }

        [JsonPropertyName("open24h")]
        public decimal? Open24h { get; set; }

        [JsonPropertyName("lastPr")]
        public decimal? LastPrice { get; set; }

        [JsonPropertyName("bidPr")]
        public decimal? BidPrice { get; set; }

        [JsonPropertyName("askPr")]
        public decimal? AskPrice { get; set; }

        [JsonPropertyName("openUtc")]
        public decimal? OpenUtc { get; set; }

        [JsonPropertyName("changeUtc24h")]
        public decimal? ChangeUtc24h { get; set; }

        [JsonPropertyName("change24h")]
        public decimal? Change24h { get; set; }

        [JsonPropertyName("markPrice")]
        public decimal? MarkPrice { get; set; }

        [JsonPropertyName("indexPrice")]
        public decimal? IndexPrice { get; set; }

        [JsonPropertyName("fundingRate")]
        public decimal? FundingRate { get; set; }

        [JsonPropertyName("holdingAmount")]
        public decimal? HoldingAmount { get; set; }

        /// <summary>
        /// A nullable long here, whereas Bitget_Derivative_Symbol keeps deliveryStartTime as a
        /// string.
        /// </summary>
        [JsonPropertyName("deliveryStartTime")]
        public long? DeliveryStartTime { get; set; }

        [JsonPropertyName("deliveryTime")]
        public long? DeliveryTime { get; set; }

        [JsonPropertyName("deliveryStatus")]
        public string DeliveryStatus { get; set; }

        [JsonPropertyName("nextFundingTime")]
        public long? NextFundingTime { get; set; }
    }
}
