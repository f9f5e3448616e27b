namespace MITEVEX.Engine.Exchanges.Binance
{
    using MITEVEX.Engine;
    using MITEVEX.Engine.Exchanges.Binance;
    using MITEVEX.Utilities;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Success and error replies share this model. When a reply carries only "code" and "msg",
    /// OrderId, Time and UpdateTime read 0, the flags read false, and the strings stay null even
    /// though they are declared non-nullable. When "code" is absent, Code reads 0. Check Code
    /// before trusting the other fields; the sample error is -2022 with its text in Msg.
    /// </summary>
    public class Binance_USDT_Margined_Order
    {
        //"orderId": 283909836217, // System order ID
        [JsonPropertyName("orderId")]
        public long OrderId { get; set; }

        //"symbol": "ADAUSDT", // Trading symbol
        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }

        //"status": "NEW", // Order status
        [JsonPropertyName("status")]
        public string Status { get; set; }

        //    "clientOrderId": "web_JUgE0ulAH2WAZDla3P9p", // Customized client order ID 
        [JsonPropertyName("clientOrderId")]
        public string ClientOrderId { get; set; }

        //"price": "1", // Average filled price 
        [JsonPropertyName("price")]
        public decimal? Price { get; set; }

        //"priceRate": null, // Price ratio (specific to some order types)
        [JsonPropertyName("priceRate")]
        public decimal? PriceRate { get; set; }

        //"activatePrice": null, // Trigger price (for TRAILING_STOP_MARKET)
        [JsonPropertyName("activatePrice")]
        public decimal? ActivatePrice { get; set; }

        //"avgPrice": "0.00000", // Average filled price
        [JsonPropertyName("avgPrice")]
        public decimal? AvgPrice { get; set; }

        //"origQty": "1", // Original order quantity
        [JsonPropertyName("origQty")]
        public decimal? OrigQty { get; set; }

        //"executedQty": "0", // Executed quantity
        [JsonPropertyName("executedQty")]
        public decimal? ExecutedQty { get; set; }

        //"cumQuote": "0", // Executed quote asset quantity (USDT)
        [JsonPropertyName("cumQuote")]
        public decimal? CumQuote { get; set; }

        //"timeInForce": "GTC", // Time in force: GTC, IOC, FOK
        [JsonPropertyName("timeInForce")]
        public string TimeInForce { get; set; }

        //"type": "LIMIT", // Order type: LIMIT, MARKET, etc.
        [JsonPropertyName("type")]
        public string Type { get; set; }

        //"reduceOnly": false, // Reduce-only flag
        [JsonPropertyName("reduceOnly")]
        public bool ReduceOnly { get; set; }

        //"closePosition": false, // Close position flag
        [JsonPropertyName("closePosition")]
        public bool ClosePosition { get; set; }

        //"side": "BUY", // Order side: BUY or SELL
        [JsonPropertyName("side")]
        public string Side { get; set; }

        //"positionSide": "SHORT", // Position side: LONG, SHORT, BOTH
        [JsonPropertyName("positionSide")]
        public string PositionSide { get; set; }

        //"stopPrice": "0", // Trigger price for stop orders
        [JsonPropertyName("stopPrice")]
        public decimal? StopPrice { get; set; }

        //"workingType": "CONTRACT_PRICE", // Price type: CONTRACT_PRICE or MARK_PRICE
        [JsonPropertyName("workingType")]
        public string WorkingType { get; set; }

        //"priceProtect": false, // Price protection flag
        [JsonPropertyName("priceProtect")]
        public bool PriceProtect { get; set; }

        //"origType": "LIMIT", // Original order type
        [JsonPropertyName("origType")]
        public string OrigType { get; set; }

        //"time": 1578962303000, // Order creation time (ms)
        [JsonPropertyName("time")]
        public long Time { get; set; }

        //"updateTime": 1578962303000 // Last update time (ms)
        [JsonPropertyName("updateTime")]
        public long UpdateTime { get; set; }

        //"code": -2022, // Error code (if any)
        [JsonPropertyName("code")]
        public long Code { get; set; }

        //"msg": "ReduceOnly Order is rejected." // Error message (if any)
        [JsonPropertyName("msg")]
        public string Msg { get; set; }
    }

}
