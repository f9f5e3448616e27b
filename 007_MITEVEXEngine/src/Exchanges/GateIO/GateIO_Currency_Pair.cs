using System.Text.Json.Serialization;
using System.Text.Json;
using MITEVEX.Core.Utilities;

namespace MITEVEX.Engine.Exchanges.GateIO
{
    // https://www.gate.io/docs/developers/apiv4/en/#retrieve-market-info
    class GateIO_Currency_Pair
    {
        /// <summary>
        /// Id (string) - Currency pair
        /// </summary>
        [JsonPropertyName("id")]
        public string Id { get; set; }

        /// <summary>
        /// Base (string) - Base currency
        /// </summary>
        [JsonPropertyName("base")]
        public string Base { get; set; }

        /// <summary>
        /// Quote (string) - Quote currency
        /// </summary>
        [JsonPropertyName("quote")]
        public string Quote { get; set; }

        /// <summary>
        /// Fee (decimal string) - Maker and taker fee rates for trading
        /// </summary>
        [JsonPropertyName("fee")]
        public decimal? Fee { get; set; }

        /// <summary>
        /// MinBaseAmount (decimal string) - (Optional) Minimum order amount in base currency
        /// </summary>
        [JsonPropertyName("min_base_amount")]
        public decimal? MinBaseAmount { get; set; }

        /// <summary>
        /// MinQuoteAmount (decimal string) - (Optional) Minimum order amount in quote currency
        /// </summary>
        [JsonPropertyName("min_quote_amount")]
        public decimal? MinQuoteAmount { get; set; }

        /// <summary>
        /// MaxQuoteAmount (decimal string) - (Optional) Maximum order amount in quote currency
        /// </summary>
        [JsonPropertyName("max_quote_amount")]
        public decimal? MaxQuoteAmount { get; set; }

        /// <summary>
        /// AmountPrecision (integer) - Amount scale
        /// </summary>
        [JsonPropertyName("amount_precision")]
        public int AmountPrecision { get; set; }

        /// <summary>
        /// Precision (integer) - Price scale
        /// </summary>
        [JsonPropertyName("precision")]
        public int Precision { get; set; }

        /// <summary>
        /// TradeStatus (string) - Whether trading is disabled or enabled
        /// </summary>
        [JsonConverter(typeof(EnumConverter<TradeStatusEnum>))]
        [JsonPropertyName("trade_status")]
        public TradeStatusEnum? TradeStatus { get; set; }

        /// <summary>
        /// SellStart (Unix timestamp) - Sell trading start time
        /// </summary>
        [JsonPropertyName("sell_start")]
        public long SellStart { get; set; }

        /// <summary>
        /// BuyStart (Unix timestamp) - Buy trading start time
        /// </summary>
        [JsonPropertyName("buy_start")]
        public long BuyStart { get; set; }

    }
}
