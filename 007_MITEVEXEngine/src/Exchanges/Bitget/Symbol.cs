/*
 * Symbol metadata for Bitget markets. Bitget_Spot_Symbol holds trade limits, maker and taker fee
 * rates, precisions and buy and sell price-ratio bounds, and ToString joins symbol, base and quote
 * coin with commas. Bitget_Derivative_Symbol holds contract rules: fee and cost ratios, supported
 * margin coins, minimum size, price and volume places, order and position caps, leverage range,
 * and funding and delivery timing. Numeric members are nullable so missing keys stay null, with
 * PricePlace the one exception.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public class Bitget_Spot_Symbol
    {
        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }

        [JsonPropertyName("symbolName")]
        public string SymbolName { get; set; }

        [JsonPropertyName("status")]
        public string Status { get; set; }

        [JsonPropertyName("baseCoin")]
        public string BaseCoin { get; set; }

        [JsonPropertyName("quoteCoin")]
        public string QuoteCoin { get; set; }

        [JsonPropertyName("minTradeAmount")]
        public decimal? MinTradeAmount { get; set; }

        [JsonPropertyName("maxTradeAmount")]
        public decimal? MaxTradeAmount { get; set; }

        [JsonPropertyName("takerFeeRate")]
        public decimal? TakerFeeRate { get; set; }

        [JsonPropertyName("makerFeeRate")]
        public decimal? MakerFeeRate { get; set; }

        /// <summary>
        /// The three precision values are decimals here, while the derivative class gives its
        /// places as integers.
        /// </summary>
        [JsonPropertyName("pricePrecision")]
        public decimal? PricePrecision { get; set; }

        [JsonPropertyName("quantityPrecision")]
        public decimal? QuantityPrecision { get; set; }

        [JsonPropertyName("quotePrecision")]
        public decimal? QuotePrecision { get; set; }

        [JsonPropertyName("minTradeUSDT")]
        public decimal? MinTradeUSDT { get; set; }

        [JsonPropertyName("buyLimitPriceRatio")]
        public decimal? BuyLimitPriceRatio { get; set; }

        [JsonPropertyName("sellLimitPriceRatio")]
        public decimal? SellLimitPriceRatio { get; set; }

        [JsonPropertyName("areaSymbol")]
        public string AreaSymbol { get; set; }

        /// <summary>
        /// Text here, while Bitget_Derivative_Symbol reads offTime as a nullable long.
        /// </summary>
        [JsonPropertyName("offTime")]
        public string OffTime { get; set; }

        /// <summary>
        /// Null members print as empty, so Symbol "BTCUSDT", BaseCoin "BTC" and QuoteCoin "USDT"
        /// give "BTCUSDT,BTC,USDT", and a symbol with no coins gives "BTCUSDT,,".
        /// </summary>
        public override string ToString()
        {
            return $"{Symbol},{BaseCoin},{QuoteCoin}";
        }
    }

    public class Bitget_Derivative_Symbol
    {
        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }

        [JsonPropertyName("baseCoin")]
        public string BaseCoin { get; set; }

        [JsonPropertyName("quoteCoin")]
        public string QuoteCoin { get; set; }

        /// <summary>
        /// Price-ratio and fee fields are decimals, which keep values such as 0.0006 exactly as
        /// written in the JSON, without binary rounding.
        /// </summary>
        [JsonPropertyName("buyLimitPriceRatio")]
        public decimal? BuyLimitPriceRatio { get; set; }

        [JsonPropertyName("sellLimitPriceRatio")]
        public decimal? SellLimitPriceRatio { get; set; }

        [JsonPropertyName("feeRateUpRatio")]
        public decimal? FeeRateUpRatio { get; set; }

        [JsonPropertyName("makerFeeRate")]
        public decimal? MakerFeeRate { get; set; }

        [JsonPropertyName("takerFeeRate")]
        public decimal? TakerFeeRate { get; set; }

        [JsonPropertyName("openCostUpRatio")]
        public decimal? OpenCostUpRatio { get; set; }

        /// <summary>
        /// Null when the key is absent, not an empty list.
        /// </summary>
        [JsonPropertyName("supportMarginCoins")]
        public List<string> SupportMarginCoins { get; set; }

        [JsonPropertyName("minTradeNum")]
        public decimal? MinTradeNum { get; set; }

        [JsonPropertyName("priceEndStep")]
        public int? PriceEndStep { get; set; }

        [JsonPropertyName("volumePlace")]
        public int? VolumePlace { get; set; }

        /// <summary>
        /// The only non-nullable number in this class: a missing pricePlace reads as 0, which
        /// cannot be told apart from a real value of 0.
        /// </summary>
        [JsonPropertyName("pricePlace")]
        public int PricePlace { get; set; }

        [JsonPropertyName("sizeMultiplier")]
        public decimal? SizeMultiplier { get; set; }

        [JsonPropertyName("symbolType")]
        public string SymbolType { get; set; }

        [JsonPropertyName("minTradeUSDT")]
        public decimal? MinTradeUSDT { get; set; }

        /// <summary>
        /// MaxSymbolOrderNum and MaxProductOrderNum are longs and MaxPositionNum an int; all stay
        /// null when absent.
        /// </summary>
        [JsonPropertyName("maxSymbolOrderNum")]
        public long? MaxSymbolOrderNum { get; set; }

        [JsonPropertyName("maxProductOrderNum")]
        public long? MaxProductOrderNum { get; set; }

        [JsonPropertyName("maxPositionNum")]
        public int? MaxPositionNum { get; set; }

        [JsonPropertyName("maxMarketOrderQty")]
        public decimal? MaxMarketOrderQty { get; set; }

        [JsonPropertyName("maxOrderQty")]
        public decimal? MaxOrderQty { get; set; }

        [JsonPropertyName("symbolStatus")]
        public string SymbolStatus { get; set; }

        /// <summary>
        /// Time fields mix types: offTime, limitOpenTime and deliveryTime are nullable longs, while
        /// deliveryStartTime and launchTime are kept as strings.
        /// </summary>
        [JsonPropertyName("offTime")]
        public long? OffTime { get; set; }

        [JsonPropertyName("limitOpenTime")]
        public long? LimitOpenTime { get; set; }

        [JsonPropertyName("deliveryTime")]
        public long? DeliveryTime { get; set; }

        [JsonPropertyName("deliveryStartTime")]
        public string DeliveryStartTime { get; set; }

        [JsonPropertyName("launchTime")]
        public string LaunchTime { get; set; }

        [JsonPropertyName("fundInterval")]
        public int? FundInterval { get; set; }

        [JsonPropertyName("minLever")]
        public int? MinLever { get; set; }

        [JsonPropertyName("maxLever")]
        public int? MaxLever { get; set; }

        [JsonPropertyName("posLimit")]
        public decimal? PosLimit { get; set; }

        /// <summary>
        /// Kept as a string, with no parsing here.
        /// </summary>
        [JsonPropertyName("maintainTime")]
        public string MaintainTime { get; set; }
    }
}
