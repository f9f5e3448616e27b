using MITEVEX.Engine;
using MITEVEX.Engine.Exchanges.Binance;
using MITEVEX.Utilities;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Binance
{
    /// <summary>
    /// The sample reply is an array, so read it into a list of these. PositionAmt stays a string,
    /// unlike the decimal fields, so parse it before arithmetic. MarginType and PositionSide are
    /// declared non-nullable but can be null when their keys are absent.
    /// </summary>
    public class Binance_USDT_Margined_PositionRisk
    {
        /// <summary>
        /// JsonIgnore means the reply never fills this; it is null until set in code.
        /// </summary>
        [JsonIgnore]
        public DateTime? RestRequestTimeUTC { get; set; }
        //[
        //"symbol": "BTCUSDT", // Trading symbol
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }

        //"positionAmt": "0.0", // Position amount
        [JsonPropertyName("positionAmt")]
        public string? PositionAmt { get; set; }

        //"entryPrice": "0.0", // Average entry price
        [JsonPropertyName("entryPrice")]
        public decimal? EntryPrice { get; set; }

        //"markPrice": "29873.5", // Mark price
        [JsonPropertyName("markPrice")]
        public decimal? MarkPrice { get; set; }

        //"unRealizedProfit": "0.00000000", // Unrealized PnL
        [JsonPropertyName("unRealizedProfit")]
        public decimal? UnRealizedProfit { get; set; }

        //"liquidationPrice": "1000000", // Estimated liquidation price
        [JsonPropertyName("liquidationPrice")]
        public decimal? LiquidationPrice { get; set; }

        //"leverage": "50", // Current leverage
        [JsonPropertyName("leverage")]
        public decimal? Leverage { get; set; }

        //"maxNotionalValue": "250000", // Maximum notional value at current leverage
        [JsonPropertyName("maxNotionalValue")]
        public decimal? MaxNotionalValue { get; set; }

        //"marginType": "cross", // Margin mode: "cross" or "isolated"
        [JsonPropertyName("marginType")]
        public string MarginType { get; set; }

        //"isolatedMargin": "0.00000000", // Isolated margin (if isolated)
        [JsonPropertyName("isolatedMargin")]
        public decimal? IsolatedMargin { get; set; }

        //"isAutoAddMargin": "false", // Auto-add margin enabled
        [JsonPropertyName("isAutoAddMargin")]
        public bool IsAutoAddMargin { get; set; }

        //"positionSide": "BOTH", // Position side: "LONG", "SHORT", or "BOTH"
        [JsonPropertyName("positionSide")]
        public string PositionSide { get; set; }

        //"notional": "0", // Current notional value
        [JsonPropertyName("notional")]
        public decimal? Notional { get; set; }

        //"isolatedWallet": "0", // Isolated wallet balance
        [JsonPropertyName("isolatedWallet")]
        public decimal? IsolatedWallet { get; set; }

        //"updateTime": 1629776070153 // Timestamp of last update (ms)
        [JsonPropertyName("updateTime")]
        public long UpdateTime { get; set; }
        //}
        //]
    }

}
