/*
 * Receives one Bitget fill record: order and trade ids, symbol, side, prices, size, amount, fee
 * details, times and position fields. Numeric members are nullable, so keys absent from a payload
 * stay null rather than becoming 0.
 */
using MITEVEX.WebService.Models;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public class Bitget_Fill
    {
        /// <summary>
        /// A public field with no JSON name; System.Text.Json skips fields by default, so it keeps
        /// its default value unless the code handling the fill assigns it.
        /// </summary>
        public ExchangeInstrumentKind InstrumentType;

        [JsonPropertyName("orderId")]
        public string OrderId { get; set; }

        [JsonPropertyName("tradeId")]
        public string TradeId { get; set; }

        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }

        [JsonPropertyName("orderType")]
        public string OrderType { get; set; }

        [JsonPropertyName("side")]
        public string Side { get; set; }

        [JsonPropertyName("priceAvg")]
        public decimal? PriceAvg { get; set; }

        [JsonPropertyName("size")]
        public decimal? Size { get; set; }

        [JsonPropertyName("amount")]
        public decimal? Amount { get; set; }

        [JsonPropertyName("tradeScope")]
        public string TradeScope { get; set; }

        [JsonPropertyName("cTime")]
        public long? CTime { get; set; }

        [JsonPropertyName("uTime")]
        public long? UTime { get; set; }

        /// <summary>
        /// Uses Bitget_Fill_Fee_Detail, a different element type from the Fee_Detail list on
        /// futures orders; null when the key is absent.
        /// </summary>
        [JsonPropertyName("feeDetail")]
        public List<Bitget_Fill_Fee_Detail> FeeDetail { get; set; }

        [JsonPropertyName("posMode")]
        public string PosMode { get; set; }

        [JsonPropertyName("price")]
        public decimal? Price { get; set; }

        [JsonPropertyName("baseVolume")]
        public decimal? BaseVolume { get; set; }

        [JsonPropertyName("quoteVolume")]
        public decimal? QuoteVolume { get; set; }

        [JsonPropertyName("profit")]
        public decimal? Profit { get; set; }

        [JsonPropertyName("tradeSide")]
        public string TradeSide { get; set; }
    }
}
