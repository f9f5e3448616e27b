/*
 * One public trade under Bitget's JSON keys, with TradeId read as a number. Symbol has no
 * JsonPropertyName, and InstrumentType is a plain field, which System.Text.Json skips by default.
 */
using MITEVEX.Models;
using MITEVEX.WebService.Models;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public class Bitget_Trade
    {
        public ExchangeInstrumentKind InstrumentType;

        public string Symbol { get; set; }

        [JsonPropertyName("tradeId")]
        public long TradeId { get; set; }

        [JsonPropertyName("price")]
        public decimal? Price { get; set; }

        [JsonPropertyName("size")]
        public decimal? Size { get; set; }

        [JsonPropertyName("side")]
        public string Side { get; set; }

        [JsonPropertyName("ts")]
        public long Timestamp { get; set; }
    }
}
