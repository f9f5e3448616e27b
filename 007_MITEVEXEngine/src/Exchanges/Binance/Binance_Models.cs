/*
 * Deserializes an isolated-margin account entry. The pair-level object carries the symbol, status
 * flags and margin figures, and nests one balance object for each side of the pair, base and
 * quote, both built from the same class. Nullable decimals stay null when a key is missing or
 * null, while bools fall back to false.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.Binance;
using MITEVEX.Models;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Binance
{
    public class Binance_Isolated_Margin_Asset
    {
        /// <summary>
        /// BaseAsset and QuoteAsset share one balance type, so any field added to it appears on
        /// both sides.
        /// </summary>
        [JsonPropertyName("baseAsset")]
        public Binance_Isolated_Margin_Asset_Balance BaseAsset { get; set; }
        [JsonPropertyName("quoteAsset")]
        public Binance_Isolated_Margin_Asset_Balance QuoteAsset { get; set; }
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("marginLevelStatus")]
        public string? MarginLevelStatus { get; set; }
        /// <summary>
        /// A missing key leaves these flags false, the same as an explicit false, so callers cannot
        /// detect that the key was absent.
        /// </summary>
        [JsonPropertyName("isolatedCreated")]
        public bool IsolatedCreated { get; set; }
        [JsonPropertyName("tradeEnabled")]
        public bool TradeEnabled { get; set; }
        [JsonPropertyName("marginLevel")]
        public decimal? MarginLevel { get; set; }
        [JsonPropertyName("marginRatio")]
        public decimal? MarginRatio { get; set; }
        [JsonPropertyName("indexPrice")]
        public decimal? IndexPrice { get; set; }
        [JsonPropertyName("liquidatePrice")]
        public decimal? LiquidatePrice { get; set; }
        [JsonPropertyName("liquidateRate")]
        public decimal? LiquidateRate { get; set; }
    }
    public class Binance_Isolated_Margin_Asset_Balance
    {
        [JsonPropertyName("asset")]
        public string? Asset { get; set; }
        [JsonPropertyName("borrowEnabled")]
        public bool BorrowEnabled { get; set; }
        [JsonPropertyName("borrowed")]
        public decimal? Borrowed { get; set; }
        [JsonPropertyName("free")]
        public decimal? Free { get; set; }
        [JsonPropertyName("interest")]
        public decimal? Interest { get; set; }
        [JsonPropertyName("locked")]
        public decimal? Locked { get; set; }
        [JsonPropertyName("netAsset")]
        public decimal? NetAsset { get; set; }
        [JsonPropertyName("netAssetOfBtc")]
        public decimal? NetAssetOfBtc { get; set; }
        /// <summary>
        /// BorrowEnabled and RepayEnabled follow the same false-when-missing rule as the pair-level
        /// flags.
        /// </summary>
        [JsonPropertyName("repayEnabled")]
        public bool RepayEnabled { get; set; }
        [JsonPropertyName("totalAsset")]
        public decimal? TotalAsset { get; set; }
    }
}
