using System.Text.Json.Serialization;
using MITEVEX.Core.Utilities;

namespace MITEVEX.Engine.Exchanges.Bybit
{
    /// <summary>
    /// The v5 REST envelope: {"retCode":0,"retMsg":"OK","result":{"category":..,"list":[..],"nextPageCursor":..},"time":..}.
    /// </summary>
    public class Bybit_RestResponseJson<T>
    {
        [JsonPropertyName("retCode")] public int? RetCode { get; set; }
        [JsonPropertyName("retMsg")] public string? RetMsg { get; set; }
        [JsonPropertyName("result")] public Bybit_RestResult<T>? Result { get; set; }
        [JsonPropertyName("time")] public long? Time { get; set; }
    }

    public class Bybit_RestResult<T>
    {
        [JsonPropertyName("category")] public string? Category { get; set; }
        [JsonPropertyName("list")] public List<T>? List { get; set; }
        [JsonPropertyName("nextPageCursor")] public string? NextPageCursor { get; set; }
        [JsonPropertyName("timeSecond")] public long? TimeSecond { get; set; }
    }

    public enum Bybit_AccountType
    {
        SPOT,
        CONTRACT,
        UNIFIED,
        FUND,
        OPTION,
        INVESTMENT,
    }

    public enum Bybit_Side
    {
        Buy,
        Sell,
    }

    public enum Bybit_Order_Type
    {
        Market,
        Limit,
    }

    public enum Bybit_Time_In_Force
    {
        GTC,
        IOC,
        FOK,
        PostOnly,
    }

    public enum Bybit_Public_Socket_Topics
    {
        orderbook,
        publicTrade,
        tickers,
        kline,
    }

    public enum Bybit_Private_Socket_Topics
    {
        position,
        execution,
        order,
        wallet,
    }

    /// <summary>
    /// The data of an orderbook.{depth}.{symbol} push. Type ("snapshot" or "delta") and Timestamp
    /// come from the envelope and are copied in by the caller.
    /// </summary>
    public class Bybit_OrderBook_Message
    {
        [JsonIgnore] public string? Type { get; set; }
        [JsonIgnore] public long Timestamp { get; set; }
        [JsonPropertyName("s")] public string? Symbol { get; set; }
        /// <summary>
        /// Levels as [price, size]; a size of 0 removes the level.
        /// </summary>
        [JsonPropertyName("b")] public List<decimal[]>? Bids { get; set; }
        [JsonPropertyName("a")] public List<decimal[]>? Asks { get; set; }
        [JsonPropertyName("u")] public long UpdateId { get; set; }
        [JsonPropertyName("seq")] public long Sequence { get; set; }
    }

    /// <summary>
    /// The tickers push and GET /v5/market/tickers share these names.
    /// </summary>
    public class Bybit_Ticker
    {
        [JsonPropertyName("symbol")] public string? Symbol { get; set; }
        [JsonPropertyName("tickDirection")] public string? TickDirection { get; set; }
        [JsonPropertyName("lastPrice")] public decimal? LastPrice { get; set; }
        [JsonPropertyName("indexPrice")] public decimal? IndexPrice { get; set; }
        [JsonPropertyName("markPrice")] public decimal? MarkPrice { get; set; }
        [JsonPropertyName("prevPrice24h")] public decimal? PrevPrice24h { get; set; }
        [JsonPropertyName("price24hPcnt")] public decimal? Price24hPcnt { get; set; }
        [JsonPropertyName("highPrice24h")] public decimal? HighPrice24h { get; set; }
        [JsonPropertyName("lowPrice24h")] public decimal? LowPrice24h { get; set; }
        [JsonPropertyName("prevPrice1h")] public decimal? PrevPrice1h { get; set; }
        [JsonPropertyName("openInterest")] public decimal? OpenInterest { get; set; }
        [JsonPropertyName("openInterestValue")] public decimal? OpenInterestValue { get; set; }
        [JsonPropertyName("turnover24h")] public decimal? Turnover24h { get; set; }
        [JsonPropertyName("volume24h")] public decimal? Volume24h { get; set; }
        [JsonPropertyName("nextFundingTime")] public long? NextFundingTime { get; set; }
        [JsonPropertyName("fundingRate")] public decimal? FundingRate { get; set; }
        [JsonPropertyName("bid1Price")] public decimal? Bid1Price { get; set; }
        [JsonPropertyName("bid1Size")] public decimal? Bid1Size { get; set; }
        [JsonPropertyName("ask1Price")] public decimal? Ask1Price { get; set; }
        [JsonPropertyName("ask1Size")] public decimal? Ask1Size { get; set; }
        [JsonPropertyName("deliveryTime")] public string? DeliveryTime { get; set; }
        [JsonPropertyName("basisRate")] public decimal? BasisRate { get; set; }
        [JsonPropertyName("deliveryFeeRate")] public decimal? DeliveryFeeRate { get; set; }
        [JsonPropertyName("predictedDeliveryPrice")] public decimal? PredictedDeliveryPrice { get; set; }
        [JsonPropertyName("basis")] public decimal? Basis { get; set; }
        /// <summary>
        /// The open interest in the instrument's default quantity currency.
        /// </summary>
        [JsonIgnore] public decimal? SingleOpenInterest => OpenInterest;
    }

    /// <summary>
    /// An item of the publicTrade push.
    /// </summary>
    public class Bybit_Trade
    {
        [JsonPropertyName("T")] public long Timestamp { get; set; }
        [JsonPropertyName("s")] public string? Symbol { get; set; }
        [JsonPropertyName("S")] public string? SideOfTaker { get; set; }
        [JsonPropertyName("v")] public decimal? Volume { get; set; }
        [JsonPropertyName("p")] public decimal? Price { get; set; }
        [JsonPropertyName("L")] public string? TickDirection { get; set; }
        [JsonPropertyName("i")] public string? Id { get; set; }
        [JsonPropertyName("BT")] public bool BlockTrade { get; set; }
    }

    /// <summary>
    /// An item of GET /v5/market/recent-trade: the pushed trade's fields under the REST names.
    /// </summary>
    public class Bybit_Rest_Trade : Bybit_Trade
    {
        [JsonPropertyName("execId")] public new string? Id { get => base.Id; set => base.Id = value; }
        [JsonPropertyName("symbol")] public new string? Symbol { get => base.Symbol; set => base.Symbol = value; }
        [JsonPropertyName("price")] public new decimal? Price { get => base.Price; set => base.Price = value; }
        [JsonPropertyName("size")] public new decimal? Volume { get => base.Volume; set => base.Volume = value; }
        [JsonPropertyName("side")] public new string? SideOfTaker { get => base.SideOfTaker; set => base.SideOfTaker = value; }
        [JsonPropertyName("time")] public new long Timestamp { get => base.Timestamp; set => base.Timestamp = value; }
        [JsonPropertyName("isBlockTrade")] public new bool BlockTrade { get => base.BlockTrade; set => base.BlockTrade = value; }
    }

    /// <summary>
    /// An item of the kline push. The symbol is not in the item; the caller copies it from the topic.
    /// </summary>
    public class Bybit_Kline
    {
        [JsonIgnore] public string? Symbol { get; set; }
        [JsonPropertyName("start")] public long StartTime { get; set; }
        [JsonPropertyName("end")] public long EndTime { get; set; }
        [JsonPropertyName("interval")] public string? Interval { get; set; }
        [JsonPropertyName("open")] public decimal Open { get; set; }
        [JsonPropertyName("close")] public decimal Close { get; set; }
        [JsonPropertyName("high")] public decimal High { get; set; }
        [JsonPropertyName("low")] public decimal Low { get; set; }
        [JsonPropertyName("volume")] public decimal Volume { get; set; }
        [JsonPropertyName("turnover")] public decimal Turnover { get; set; }
        [JsonPropertyName("confirm")] public bool Confirm { get; set; }
        [JsonPropertyName("timestamp")] public long Timestamp { get; set; }
    }

    public class Bybit_FundingRateHistory
    {
        [JsonPropertyName("symbol")] public string? Symbol { get; set; }
        [JsonPropertyName("fundingRate")] public decimal FundingRate { get; set; }
        [JsonPropertyName("fundingRateTimestamp")] public long FundingRateTimestamp { get; set; }
    }

    public class Bybit_SystemStatusDetail
    {
        [JsonPropertyName("id")] public string? Id { get; set; }
        [JsonPropertyName("title")] public string? Title { get; set; }
        [JsonPropertyName("state")] public string? State { get; set; }
        [JsonPropertyName("begin")] public long Begin { get; set; }
        [JsonPropertyName("end")] public long End { get; set; }
        [JsonPropertyName("product")] public List<int>? Product { get; set; }
        [JsonPropertyName("serviceTypes")] public List<int>? ServiceTypes { get; set; }
        [JsonPropertyName("env")] public int Env { get; set; }
    }

    public class Bybit_PriceFilter
    {
        [JsonPropertyName("minPrice")] public decimal? MinPrice { get; set; }
        [JsonPropertyName("maxPrice")] public decimal? MaxPrice { get; set; }
        [JsonPropertyName("tickSize")] public decimal? TickSize { get; set; }
    }

    public class Bybit_LotSizeFilter
    {
        [JsonPropertyName("basePrecision")] public decimal? BasePrecision { get; set; }
        [JsonPropertyName("quotePrecision")] public decimal? QuotePrecision { get; set; }
        [JsonPropertyName("minOrderQty")] public decimal? MinOrderQty { get; set; }
        [JsonPropertyName("maxOrderQty")] public decimal? MaxOrderQty { get; set; }
        [JsonPropertyName("maxLimitOrderQty")] public decimal? MaxLimitOrderQtyApi { get; set; }
        [JsonPropertyName("maxMarketOrderQty")] public decimal? MaxMarketOrderQtyApi { get; set; }
        [JsonPropertyName("maxMktOrderQty")] public decimal? MaxMarketOrderQty { get; set; }
        [JsonPropertyName("minOrderAmt")] public decimal? MinOrderAmt { get; set; }
        [JsonPropertyName("maxOrderAmt")] public decimal? MaxOrderAmt { get; set; }
        [JsonPropertyName("qtyStep")] public decimal? QtyStep { get; set; }
        [JsonPropertyName("minNotionalValue")] public decimal? MinNotionalValue { get; set; }
    }

    public class Bybit_RiskParameters
    {
        [JsonPropertyName("priceLimitRatioX")] public decimal? PriceLimitRatioX { get; set; }
        [JsonPropertyName("priceLimitRatioY")] public decimal? PriceLimitRatioY { get; set; }
    }

    /// <summary>
    /// An item of GET /v5/market/instruments-info?category=spot.
    /// </summary>
    public class Bybit_Spot_SymbolInfo
    {
        [JsonPropertyName("symbol")] public string? Symbol { get; set; }
        [JsonPropertyName("baseCoin")] public string? BaseCoin { get; set; }
        [JsonPropertyName("quoteCoin")] public string? QuoteCoin { get; set; }
        [JsonPropertyName("status")] public string? Status { get; set; }
        [JsonPropertyName("lotSizeFilter")] public Bybit_LotSizeFilter? LotSizeFilter { get; set; }
        [JsonPropertyName("priceFilter")] public Bybit_PriceFilter? PriceFilter { get; set; }
        [JsonPropertyName("riskParameters")] public Bybit_RiskParameters? RiskParameters { get; set; }
    }

    /// <summary>
    /// An item of GET /v5/market/instruments-info?category=linear|inverse.
    /// </summary>
    public class Bybit_Derivative_SymbolInfo
    {
        [JsonPropertyName("symbol")] public string? Symbol { get; set; }
        [JsonPropertyName("contractType")] public string? ContractType { get; set; }
        [JsonPropertyName("status")] public string? Status { get; set; }
        [JsonPropertyName("baseCoin")] public string? BaseCoin { get; set; }
        [JsonPropertyName("quoteCoin")] public string? QuoteCoin { get; set; }
        [JsonPropertyName("settleCoin")] public string? SettleCoin { get; set; }
        [JsonPropertyName("launchTime")] public long? LaunchTime { get; set; }
        [JsonPropertyName("deliveryTime")] public long? DeliveryTime { get; set; }
        [JsonPropertyName("fundingInterval")] public int? FundingInterval { get; set; }
        [JsonPropertyName("priceFilter")] public Bybit_PriceFilter? PriceFilter { get; set; }
        [JsonPropertyName("lotSizeFilter")] public Bybit_LotSizeFilter? LotSizeFilter { get; set; }
    }

    public class Bybit_SubMember
    {
        [JsonPropertyName("uid")] public string? Uid { get; set; }
        [JsonPropertyName("username")] public string? Username { get; set; }
        [JsonPropertyName("memberType")] public int MemberType { get; set; }
        [JsonPropertyName("status")] public int Status { get; set; }
        [JsonPropertyName("accountMode")] public int AccountMode { get; set; }
        [JsonPropertyName("remark")] public string? Remark { get; set; }
    }

    public class Bybit_MarginOrLeverage_Change
    {
        [JsonPropertyName("category")] public string? Category { get; set; }
        [JsonPropertyName("symbol")] public string? Symbol { get; set; }
        [JsonPropertyName("tradeMode")] public int? TradeMode { get; set; }
        [JsonPropertyName("buyLeverage")] public decimal? BuyLeverage { get; set; }
        [JsonPropertyName("sellLeverage")] public decimal? SellLeverage { get; set; }
    }

    public class Bybit_Margin_Transfer
    {
        [JsonPropertyName("category")] public string? Category { get; set; }
        [JsonPropertyName("symbol")] public string? Symbol { get; set; }
        [JsonPropertyName("margin")] public decimal? Margin { get; set; }
        [JsonPropertyName("positionIdx")] public int? PositionIdx { get; set; }
    }

    public class Bybit_MarginTransfer_Result
    {
        [JsonPropertyName("retCode")] public int? RetCode { get; set; }
        [JsonPropertyName("retMsg")] public string? RetMsg { get; set; }
        [JsonPropertyName("result")] public Bybit_Position? Position { get; set; }
    }

    public class Bybit_Position_Mode_Change
    {
        [JsonPropertyName("category")] public string? Category { get; set; }
        [JsonPropertyName("symbol")] public string? Symbol { get; set; }
        [JsonPropertyName("coin")] public string? Coin { get; set; }
        [JsonPropertyName("mode")] public string? Mode { get; set; }
    }
}
