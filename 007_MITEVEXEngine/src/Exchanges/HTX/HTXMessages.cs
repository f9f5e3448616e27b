using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.HTX
{
    /// <summary>
    /// Envelope of the v1 REST endpoints: {"status": "ok"|"error", "data", "err-code", "err-msg"}.
    /// </summary>
    public class HTX_Response_Base_v1
    {
        [JsonPropertyName("status")]
        public string Status { get; set; }

        [JsonPropertyName("data")]
        public object Data { get; set; }

        [JsonPropertyName("err-code")]
        public string ErrCode { get; set; }

        [JsonPropertyName("err-msg")]
        public string ErrMsg { get; set; }
    }

    /// <summary>
    /// Envelope of the v2 REST endpoints: {"code", "message", "data", "success"}.
    /// </summary>
    public class HTX_Response_Base_v2
    {
        [JsonPropertyName("code")]
        public int Code { get; set; }

        [JsonPropertyName("message")]
        public string Message { get; set; }

        [JsonPropertyName("success")]
        public bool? Success { get; set; }

        [JsonPropertyName("data")]
        public object Data { get; set; }
    }

    /// <summary>
    /// Envelope of the v2 user endpoints (uid, api-key), whose data is a number or a list.
    /// </summary>
    public class HTX_Validation_Base
    {
        [JsonPropertyName("code")]
        public int Code { get; set; }

        [JsonPropertyName("message")]
        public string Message { get; set; }

        [JsonPropertyName("data")]
        public object Data { get; set; }
    }

    public class APIKeyInfo
    {
        [JsonPropertyName("accessKey")]
        public string AccessKey { get; set; }

        [JsonPropertyName("note")]
        public string Note { get; set; }

        [JsonPropertyName("permission")]
        public string Permission { get; set; }

        [JsonPropertyName("ipAddresses")]
        public string IpAddresses { get; set; }

        [JsonPropertyName("validDays")]
        public int ValidDays { get; set; }

        [JsonPropertyName("status")]
        public string Status { get; set; }

        [JsonPropertyName("createTime")]
        public long CreateTime { get; set; }

        [JsonPropertyName("updateTime")]
        public long UpdateTime { get; set; }
    }

    public class HTX_Account
    {
        [JsonPropertyName("id")]
        public long Id { get; set; }

        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("subtype")]
        public string Subtype { get; set; }

        [JsonPropertyName("state")]
        public string State { get; set; }

        /// <summary>
        /// Filled by GET /v1/account/accounts/{id}/balance only.
        /// </summary>
        [JsonPropertyName("list")]
        public List<HTX_Spot_Account_Update> Balances { get; set; } = new List<HTX_Spot_Account_Update>();
    }

    /// <summary>
    /// tick of market.$symbol.ticker, and one entry of GET /market/tickers.
    /// </summary>
    public class HTX_Spot_Ticker
    {
        /// <summary>
        /// Sent by GET /market/tickers; for the socket it is set from the channel.
        /// </summary>
        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }

        [JsonPropertyName("open")]
        public decimal Open { get; set; }

        [JsonPropertyName("high")]
        public decimal? High { get; set; }

        [JsonPropertyName("low")]
        public decimal? Low { get; set; }

        [JsonPropertyName("close")]
        public decimal Close { get; set; }

        [JsonPropertyName("amount")]
        public decimal? Amount { get; set; }

        [JsonPropertyName("vol")]
        public decimal? Vol { get; set; }

        [JsonPropertyName("count")]
        public long Count { get; set; }

        [JsonPropertyName("bid")]
        public decimal Bid { get; set; }

        [JsonPropertyName("bidSize")]
        public decimal BidSize { get; set; }

        [JsonPropertyName("ask")]
        public decimal Ask { get; set; }

        [JsonPropertyName("askSize")]
        public decimal AskSize { get; set; }

        [JsonPropertyName("lastPrice")]
        public decimal LastPrice { get; set; }

        [JsonPropertyName("lastSize")]
        public decimal LastSize { get; set; }
    }

    /// <summary>
    /// tick of market.$symbol.bbo.
    /// </summary>
    public class HTX_Spot_BBO
    {
        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }

        [JsonPropertyName("seqId")]
        public long SeqId { get; set; }

        [JsonPropertyName("quoteTime")]
        public long QuoteTime { get; set; }

        [JsonPropertyName("bid")]
        public decimal Bid { get; set; }

        [JsonPropertyName("bidSize")]
        public decimal BidSize { get; set; }

        [JsonPropertyName("ask")]
        public decimal Ask { get; set; }

        [JsonPropertyName("askSize")]
        public decimal AskSize { get; set; }
    }

    public class HTX_Spot_Trade
    {
        [JsonPropertyName("id")]
        public decimal Id { get; set; }

        [JsonPropertyName("ts")]
        public long Timestamp { get; set; }

        [JsonPropertyName("tradeId")]
        public long TradeId { get; set; }

        [JsonPropertyName("amount")]
        public decimal Amount { get; set; }

        [JsonPropertyName("price")]
        public decimal Price { get; set; }

        [JsonPropertyName("direction")]
        public string Direction { get; set; }
    }

    /// <summary>
    /// tick of market.$symbol.trade.detail; the symbol comes from the channel.
    /// </summary>
    public class HTX_Spot_Trade_Wrapper
    {
        [JsonIgnore]
        public string Symbol { get; set; }

        [JsonPropertyName("id")]
        public long Id { get; set; }

        [JsonPropertyName("ts")]
        public long Timestamp { get; set; }

        [JsonPropertyName("data")]
        public List<HTX_Spot_Trade> Data { get; set; } = new List<HTX_Spot_Trade>();
    }

    /// <summary>
    /// tick of market.$symbol.mbp.150: levels [price, size], size 0 removes one. Symbol, time and
    /// whether it answers the snapshot request ("snapshot") or the subscription ("update") come from
    /// the envelope.
    /// </summary>
    public class HTX_Spot_Market_By_Price
    {
        [JsonIgnore]
        public string Symbol { get; set; }

        [JsonIgnore]
        public string Action { get; set; }

        [JsonIgnore]
        public long Timestamp { get; set; }

        [JsonPropertyName("seqNum")]
        public long SeqNum { get; set; }

        [JsonPropertyName("prevSeqNum")]
        public long PrevSeqNum { get; set; }

        [JsonPropertyName("bids")]
        public List<List<decimal>> Bids { get; set; } = new List<List<decimal>>();

        [JsonPropertyName("asks")]
        public List<List<decimal>> Asks { get; set; } = new List<List<decimal>>();
    }

    /// <summary>
    /// data of accounts.update#1.
    /// </summary>
    public class HTX_Spot_Account_Update
    {
        [JsonPropertyName("currency")]
        public string Currency { get; set; }

        [JsonPropertyName("accountId")]
        public long AccountId { get; set; }

        [JsonPropertyName("balance")]
        public decimal? Balance { get; set; }

        [JsonPropertyName("available")]
        public decimal? Available { get; set; }

        [JsonPropertyName("changeType")]
        public string ChangeType { get; set; }

        [JsonPropertyName("accountType")]
        public string AccountType { get; set; }

        [JsonPropertyName("changeTime")]
        public long? ChangeTime { get; set; }

        [JsonPropertyName("seqNum")]
        public long? SeqNum { get; set; }
    }

    /// <summary>
    /// A spot order, from REST (dashed names: "id", "client-order-id", "field-amount"...) or from the
    /// orders#$symbol push (camel case: "orderId", "clientOrderId", "orderStatus"...).
    /// </summary>
    public class HTX_Spot_Order
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }

        [JsonPropertyName("orderId")]
        public string OrderId { get; set; }

        [JsonPropertyName("clientOrderId")]
        public string ClientOrderId { get; set; }

        [JsonPropertyName("client-order-id")]
        public string ClOrderId { get; set; }

        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }

        [JsonPropertyName("eventType")]
        public string EventType { get; set; }

        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("orderType")]
        public string OrderType { get; set; }

        [JsonPropertyName("orderSide")]
        public string OrderSide { get; set; }

        [JsonPropertyName("state")]
        public string State { get; set; }

        [JsonPropertyName("orderStatus")]
        public string OrderStatus { get; set; }

        [JsonPropertyName("created-at")]
        public long CreatedAt { get; set; }

        [JsonPropertyName("orderCreateTime")]
        public long OrderCreateTime { get => CreatedAt; set => CreatedAt = value; }

        [JsonPropertyName("lastActTime")]
        public long? LastActTime { get; set; }

        [JsonPropertyName("price")]
        public decimal? Price { get; set; }

        [JsonPropertyName("orderPrice")]
        public decimal? OrderPrice { get; set; }

        [JsonPropertyName("orderSize")]
        public decimal? OrderSize { get; set; }

        [JsonPropertyName("amount")]
        public decimal? Amount { get => OrderSize; set => OrderSize = value; }

        [JsonPropertyName("stopPrice")]
        public decimal? StopPrice { get; set; }

        [JsonPropertyName("stop-price")]
        public decimal? Stop_Price { get; set; }

        [JsonPropertyName("trailingRate")]
        public decimal? TrailingRate { get; set; }

        [JsonPropertyName("field-amount")]
        public decimal? FilledAmount { get; set; }

        [JsonPropertyName("field-cash-amount")]
        public decimal? FilledCashAmount { get; set; }

        [JsonPropertyName("field-fees")]
        public decimal? FilledFees { get; set; }
    }

    /// <summary>
    /// data of trade.clearing#$symbol.
    /// </summary>
    public class HTX_Spot_User_Trade
    {
        [JsonPropertyName("eventType")]
        public string EventType { get; set; }

        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }

        [JsonPropertyName("orderId")]
        public long OrderId { get; set; }

        [JsonPropertyName("clientOrderId")]
        public string ClientOrderId { get; set; }

        [JsonPropertyName("tradeId")]
        public long TradeId { get; set; }

        [JsonPropertyName("tradeTime")]
        public long TradeTime { get; set; }

        [JsonPropertyName("tradePrice")]
        public decimal? TradePrice { get; set; }

        [JsonPropertyName("tradeVolume")]
        public decimal? TradeVolume { get; set; }

        [JsonPropertyName("orderSide")]
        public string OrderSide { get; set; }

        [JsonPropertyName("orderType")]
        public string OrderType { get; set; }

        [JsonPropertyName("aggressor")]
        public bool Aggressor { get; set; }

        [JsonPropertyName("transactFee")]
        public decimal? TransactFee { get; set; }

        [JsonPropertyName("feeCurrency")]
        public string FeeCurrency { get; set; }

        [JsonPropertyName("orderCreateTime")]
        public long OrderCreateTime { get; set; }
    }

    public class HTX_Spot_Place_Order
    {
        [JsonPropertyName("account-id")]
        public long AccountId { get; set; }

        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }

        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("amount")]
        public decimal? Amount { get; set; }

        [JsonPropertyName("price")]
        public decimal? Price { get; set; }

        [JsonPropertyName("client-order-id")]
        public string ClientOrderId { get; set; }
    }

    public class HTX_Spot_BatchOrder_Response
    {
        [JsonPropertyName("order-id")]
        public long? OrderId { get; set; }

        [JsonPropertyName("client-order-id")]
        public string ClientOrderId { get; set; }

        [JsonPropertyName("err-code")]
        public string ErrCode { get; set; }

        [JsonPropertyName("err-msg")]
        public string ErrorMessage { get; set; }
    }

    public class HTX_Spot_Batch_Cancellation
    {
        [JsonPropertyName("client-order-ids")]
        public List<string> ClientOrderIds { get; set; }
    }

    public class HTX_Failed_Order
    {
        [JsonPropertyName("order-id")]
        public string OrderId { get; set; }

        [JsonPropertyName("client-order-id")]
        public string ClientOrderId { get; set; }

        [JsonPropertyName("err-code")]
        public string ErrorCode { get; set; }

        [JsonPropertyName("err-msg")]
        public string ErrorMessage { get; set; }

        [JsonPropertyName("order-state")]
        public int? OrderState { get; set; }
    }

    public class HTX_Batch_Order_Cancellation_Response
    {
        [JsonPropertyName("success")]
        public List<string> Success { get; set; } = new List<string>();

        [JsonPropertyName("failed")]
        public List<HTX_Failed_Order> Failed { get; set; } = new List<HTX_Failed_Order>();
    }

    public class HTX_Spot_Algo_Cancellation
    {
        [JsonPropertyName("clientOrderIds")]
        public List<string> ClientOrderIds { get; set; }
    }

    public class HTX_Batch_AlgoOrder_Cancellation_Response
    {
        [JsonPropertyName("accepted")]
        public List<string> Accepted { get; set; } = new List<string>();

        [JsonPropertyName("rejected")]
        public List<string> Rejected { get; set; } = new List<string>();
    }

    /// <summary>
    /// One currency of GET /v2/settings/common/currencies.
    /// </summary>
    public class HTX_Spot_Currency
    {
        [JsonPropertyName("cc")]
        public string CurrencyCode { get; set; }

        [JsonPropertyName("dn")]
        public string DisplayName { get; set; }

        [JsonPropertyName("fn")]
        public string FullName { get; set; }
    }

    /// <summary>
    /// One symbol of GET /v1/common/symbols.
    /// </summary>
    public class HTX_Spot_Symbol
    {
        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }

        [JsonPropertyName("base-currency")]
        public string BaseCurrency { get; set; }

        [JsonPropertyName("quote-currency")]
        public string QuoteCurrency { get; set; }

        [JsonPropertyName("state")]
        public string State { get; set; }

        [JsonPropertyName("api-trading")]
        public string ApiTrading { get; set; }

        [JsonPropertyName("price-precision")]
        public int PricePrecision { get; set; }

        [JsonPropertyName("amount-precision")]
        public int AmountPrecision { get; set; }

        [JsonPropertyName("value-precision")]
        public int ValuePrecision { get; set; }

        [JsonPropertyName("min-order-amt")]
        public decimal MinOrderAmt { get; set; }

        [JsonPropertyName("min-order-value")]
        public decimal MinOrderValue { get; set; }

        [JsonPropertyName("max-order-value")]
        public decimal? MaxOrderValue { get; set; }

        [JsonPropertyName("limit-order-max-order-amt")]
        public decimal LimitOrderMaxOrderAmt { get; set; }

        [JsonPropertyName("sell-market-max-order-amt")]
        public decimal SellMarketMaxOrderAmt { get; set; }

        [JsonPropertyName("buy-market-max-order-value")]
        public decimal BuyMarketMaxOrderValue { get; set; }
    }

    /// <summary>
    /// data of GET /v2/market-status: marketStatus 1 is normal, 2 halted, 3 cancel-only.
    /// </summary>
    public class HTX_Market_Status
    {
        [JsonPropertyName("marketStatus")]
        public int MarketStatus { get; set; }

        [JsonPropertyName("haltStartTime")]
        public long HaltStartTime { get; set; }

        [JsonPropertyName("haltEndTime")]
        public long HaltEndTime { get; set; }

        [JsonPropertyName("haltReason")]
        public int? HaltReason { get; set; }

        [JsonPropertyName("affectedSymbols")]
        public string AffectedSymbols { get; set; }
    }

    /// <summary>
    /// Reply of GET /v1/common/timestamp: {"status": "ok", "data": ms}.
    /// </summary>
    public class HTX_Time_Request
    {
        [JsonPropertyName("status")]
        public string Status { get; set; }

        [JsonPropertyName("data")]
        public long Data { get; set; }
    }
}
