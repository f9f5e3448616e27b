using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Sockets;

namespace MITEVEX.Engine.Exchanges.BitMEX
{
    public enum BitmexBosSocketChannelType
    {
        None,
        Instrument,
        Trade,
        OrderBookL2,
        OrderBookL2_25,
    }

    public enum BitmexBosSocketChannelTypePrivate
    {
        Balances,
        Positions,
        Orders,
        Executions,
    }

    /// <summary>
    /// {"op": "subscribe", "args": [..]}.
    /// </summary>
    public class BitmexSocketRequest : BosSocketRequestBase
    {
        public BitmexSocketRequest(BosSocketRequestType requestType) : base(requestType)
        {
        }

        [JsonPropertyName("op")]
        public string Operation { get; set; }
        [JsonPropertyName("args")]
        public List<object> Args { get; set; } = new List<object>();

        [JsonIgnore]
        public override string Json => SWSerializer.Serialize(this);
    }

    public class BitmexSocketSubscription : BosSocketSubscriptionBase
    {
        public string KeyId { get; set; }
        public bool IsPrivate { get; set; }
    }

    /// <summary>
    /// The echo of a request in a reply: {"success":true,"request":{"op":..,"args":[..]}}.
    /// </summary>
    public class BitmexSocketsRequestEcho
    {
        [JsonPropertyName("op")]
        public string Operation { get; set; }
    }

    /// <summary>
    /// Every socket message: a table push ({"table":..,"action":..,"data":[..]}), a subscription
    /// reply ({"success":true,"subscribe":..}), the welcome ({"info":..}) or an error.
    /// </summary>
    public class BitmexSocketsMessageBase
    {
        [JsonPropertyName("table")]
        public string Table { get; set; }
        [JsonPropertyName("action")]
        public string Action { get; set; }
        [JsonPropertyName("success")]
        public bool? Success { get; set; }
        [JsonPropertyName("subscribe")]
        public string Subscribe { get; set; }
        [JsonPropertyName("unsubscribe")]
        public string Unsubscribe { get; set; }
        [JsonPropertyName("request")]
        public BitmexSocketsRequestEcho Request { get; set; }
        [JsonPropertyName("info")]
        public string Info { get; set; }
        [JsonPropertyName("error")]
        public string Error { get; set; }
        [JsonPropertyName("status")]
        public int? Status { get; set; }
    }

    public class BitmexSocketsDataMessage<T> : BitmexSocketsMessageBase
    {
        [JsonPropertyName("data")]
        public T Data { get; set; }
    }

    public class BitmexOrderBookEntry
    {
        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }
        [JsonPropertyName("id")]
        public long Id { get; set; }
        [JsonPropertyName("side")]
        public string Side { get; set; }
        [JsonPropertyName("size")]
        public decimal Size { get; set; }
        [JsonPropertyName("price")]
        public decimal Price { get; set; }
        [JsonPropertyName("timestamp")]
        public DateTime Timestamp { get; set; }
    }

    /// <summary>
    /// An orderBookL2 push handed to the Bob: the action ("partial", "insert", "update",
    /// "delete") and its rows.
    /// </summary>
    public class BitmexOrderBookUpdate
    {
        public string Action { get; set; }
        public List<BitmexOrderBookEntry> Data { get; set; }
    }

    public class BitmexTrade
    {
        [JsonPropertyName("timestamp")]
        public DateTime Timestamp { get; set; }
        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }
        [JsonPropertyName("side")]
        public string Side { get; set; }
        [JsonPropertyName("size")]
        public decimal Size { get; set; }
        [JsonPropertyName("price")]
        public decimal Price { get; set; }
        [JsonPropertyName("tickDirection")]
        public string TickDirection { get; set; }
        [JsonPropertyName("trdMatchID")]
        public string TrdMatchID { get; set; }
    }

    /// <summary>
    /// GET /instrument and the instrument table. Pushes carry only the changed fields, so every
    /// value is nullable and a merge keeps the stored value where an update has none.
    /// </summary>
    public class BitmexInstrumentUpdate
    {
        [JsonPropertyName("symbol")] public string Symbol { get; set; }
        [JsonPropertyName("rootSymbol")] public string RootSymbol { get; set; }
        [JsonPropertyName("state")] public string State { get; set; }
        [JsonPropertyName("typ")] public string Typ { get; set; }
        [JsonPropertyName("listing")] public DateTime? Listing { get; set; }
        [JsonPropertyName("front")] public DateTime? Front { get; set; }
        [JsonPropertyName("expiry")] public DateTime? Expiry { get; set; }
        [JsonPropertyName("settle")] public DateTime? Settle { get; set; }
        [JsonPropertyName("listedSettle")] public DateTime? ListedSettle { get; set; }
        [JsonPropertyName("relistInterval")] public DateTime? RelistInterval { get; set; }
        [JsonPropertyName("inverseLeg")] public string InverseLeg { get; set; }
        [JsonPropertyName("sellLeg")] public string SellLeg { get; set; }
        [JsonPropertyName("buyLeg")] public string BuyLeg { get; set; }
        [JsonPropertyName("optionStrikePcnt")] public decimal? OptionStrikePcnt { get; set; }
        [JsonPropertyName("optionStrikeRound")] public decimal? OptionStrikeRound { get; set; }
        [JsonPropertyName("optionStrikePrice")] public decimal? OptionStrikePrice { get; set; }
        [JsonPropertyName("optionMultiplier")] public decimal? OptionMultiplier { get; set; }
        [JsonPropertyName("positionCurrency")] public string PositionCurrency { get; set; }
        [JsonPropertyName("underlying")] public string Underlying { get; set; }
        [JsonPropertyName("quoteCurrency")] public string QuoteCurrency { get; set; }
        [JsonPropertyName("underlyingSymbol")] public string UnderlyingSymbol { get; set; }
        [JsonPropertyName("reference")] public string Reference { get; set; }
        [JsonPropertyName("referenceSymbol")] public string ReferenceSymbol { get; set; }
        [JsonPropertyName("calcInterval")] public DateTime? CalcInterval { get; set; }
        [JsonPropertyName("publishInterval")] public DateTime? publishInterval { get; set; }
        [JsonPropertyName("publishTime")] public DateTime? PublishTime { get; set; }
        [JsonPropertyName("maxOrderQty")] public decimal? MaxOrderQty { get; set; }
        [JsonPropertyName("maxPrice")] public decimal? MaxPrice { get; set; }
        [JsonPropertyName("lotSize")] public decimal? LotSize { get; set; }
        [JsonPropertyName("tickSize")] public decimal? TickSize { get; set; }
        [JsonPropertyName("multiplier")] public decimal? Multiplier { get; set; }
        [JsonPropertyName("settlCurrency")] public string SettleCurrency { get; set; }
        [JsonPropertyName("underlyingToPositionMultiplier")] public decimal? UnderlyingToPositionMultiplier { get; set; }
        [JsonPropertyName("underlyingToSettleMultiplier")] public decimal? UnderlyingToSettleMultiplier { get; set; }
        [JsonPropertyName("quoteToSettleMultiplier")] public decimal? QuoteToSettleMultiplier { get; set; }
        [JsonPropertyName("isQuanto")] public bool? IsQuanto { get; set; }
        [JsonPropertyName("isInverse")] public bool? IsInverse { get; set; }
        [JsonPropertyName("initMargin")] public decimal? InitMargin { get; set; }
        [JsonPropertyName("maintMargin")] public decimal? MaintMargin { get; set; }
        [JsonPropertyName("riskLimit")] public decimal? RiskLimit { get; set; }
        [JsonPropertyName("riskStep")] public decimal? RiskStep { get; set; }
        [JsonPropertyName("limit")] public decimal? Limit { get; set; }
        [JsonPropertyName("capped")] public bool? Capped { get; set; }
        [JsonPropertyName("taxed")] public bool? Taxed { get; set; }
        [JsonPropertyName("deleverage")] public bool? Deleverage { get; set; }
        [JsonPropertyName("makerFee")] public decimal? MakerFee { get; set; }
        [JsonPropertyName("takerFee")] public decimal? TakerFee { get; set; }
        [JsonPropertyName("settlementFee")] public decimal? SettlementFee { get; set; }
        [JsonPropertyName("insuranceFee")] public decimal? InsuranceFee { get; set; }
        [JsonPropertyName("fundingBaseSymbol")] public string FundingBaseSymbol { get; set; }
        [JsonPropertyName("fundingQuoteSymbol")] public string FundingQuoteSymbol { get; set; }
        [JsonPropertyName("fundingPremiumSymbol")] public string FundingPremiumSymbol { get; set; }
        [JsonPropertyName("fundingTimestamp")] public DateTime? FundingTimestamp { get; set; }
        [JsonPropertyName("fundingInterval")] public DateTime? Fundingdecimalerval { get; set; }
        [JsonPropertyName("fundingRate")] public decimal? FundingRate { get; set; }
        [JsonPropertyName("indicativeFundingRate")] public decimal? IndicativeFundingRate { get; set; }
        [JsonPropertyName("rebalanceTimestamp")] public DateTime? RebalanceTimestamp { get; set; }
        [JsonPropertyName("rebalanceInterval")] public DateTime? RebalanceInterval { get; set; }
        [JsonPropertyName("openingTimestamp")] public DateTime? OpeningTimestamp { get; set; }
        [JsonPropertyName("closingTimestamp")] public DateTime? ClosingTimestamp { get; set; }
        [JsonPropertyName("sessionInterval")] public DateTime? SessionInterval { get; set; }
        [JsonPropertyName("prevClosePrice")] public decimal? PrevClosePrice { get; set; }
        [JsonPropertyName("limitDownPrice")] public decimal? LimitDownPrice { get; set; }
        [JsonPropertyName("limitUpPrice")] public decimal? LimitUpPrice { get; set; }
        [JsonPropertyName("bankruptLimitDownPrice")] public decimal? BankruptLimitDownPrice { get; set; }
        [JsonPropertyName("bankruptLimitUpPrice")] public decimal? BankruptLimitUpPrice { get; set; }
        [JsonPropertyName("prevTotalVolume")] public decimal? PrevTotalVolume { get; set; }
        [JsonPropertyName("totalVolume")] public decimal? TotalVolume { get; set; }
        [JsonPropertyName("volume")] public decimal? Volume { get; set; }
        [JsonPropertyName("volume24h")] public decimal? Volume24h { get; set; }
        [JsonPropertyName("prevTotalTurnover")] public decimal? PrevTotalTurnover { get; set; }
        [JsonPropertyName("totalTurnover")] public decimal? TotalTurnover { get; set; }
        [JsonPropertyName("turnover")] public decimal? Turnover { get; set; }
        [JsonPropertyName("turnover24h")] public decimal? Turnover24h { get; set; }
        [JsonPropertyName("homeNotional24h")] public decimal? HomeNotional24h { get; set; }
        [JsonPropertyName("foreignNotional24h")] public decimal? ForeignNotional24h { get; set; }
        [JsonPropertyName("prevPrice24h")] public decimal? PrevPrice24h { get; set; }
        [JsonPropertyName("vwap")] public decimal? Vwap { get; set; }
        [JsonPropertyName("highPrice")] public decimal? HighPrice { get; set; }
        [JsonPropertyName("lowPrice")] public decimal? LowPrice { get; set; }
        [JsonPropertyName("lastPrice")] public decimal? LastPrice { get; set; }
        [JsonPropertyName("lastPriceProtected")] public decimal? LastPriceProtected { get; set; }
        [JsonPropertyName("lastTickDirection")] public string LastTickDirection { get; set; }
        [JsonPropertyName("lastChangePcnt")] public decimal? LastChangePcnt { get; set; }
        [JsonPropertyName("bidPrice")] public decimal? BidPrice { get; set; }
        [JsonPropertyName("midPrice")] public decimal? MidPrice { get; set; }
        [JsonPropertyName("askPrice")] public decimal? AskPrice { get; set; }
        [JsonPropertyName("impactBidPrice")] public decimal? ImpactBidPrice { get; set; }
        [JsonPropertyName("impactMidPrice")] public decimal? ImpactMidPrice { get; set; }
        [JsonPropertyName("impactAskPrice")] public decimal? ImpactAskPrice { get; set; }
        [JsonPropertyName("hasLiquidity")] public bool HasLiquidity { get; set; }
        [JsonPropertyName("openInterest")] public decimal? OpenInterest { get; set; }
        [JsonPropertyName("openValue")] public decimal? OpenValue { get; set; }
        [JsonPropertyName("fairMethod")] public string FairMethod { get; set; }
        [JsonPropertyName("fairBasisRate")] public decimal? FairBasisRate { get; set; }
        [JsonPropertyName("fairBasis")] public decimal? FairBasis { get; set; }
        [JsonPropertyName("fairPrice")] public decimal? FairPrice { get; set; }
        [JsonPropertyName("markMethod")] public string MarkMethod { get; set; }
        [JsonPropertyName("markPrice")] public decimal? MarkPrice { get; set; }
        [JsonPropertyName("indicativeTaxRate")] public decimal? IndicativeTaxRate { get; set; }
        [JsonPropertyName("indicativeSettlePrice")] public decimal? IndicativeSettlePrice { get; set; }
        [JsonPropertyName("optionUnderlyingPrice")] public decimal? OptionUnderlyingPrice { get; set; }
        [JsonPropertyName("settledPriceAdjustmentRate")] public decimal? SettledPriceAdjustmentRate { get; set; }
        [JsonPropertyName("settledPrice")] public decimal? SettledPrice { get; set; }
        [JsonPropertyName("timestamp")] public DateTime Timestamp { get; set; }
    }

    /// <summary>
    /// GET/POST /order and the order and execution tables. Pushes carry only the changed fields.
    /// </summary>
    public class BitmexOrder
    {
        [JsonIgnore]
        public DateTime? RestRequestTimeUTC { get; set; }
        [JsonPropertyName("orderID")] public string OrderID { get; set; }
        [JsonPropertyName("clOrdID")] public string ClOrdID { get; set; }
        [JsonPropertyName("account")] public long? Account { get; set; }
        [JsonPropertyName("symbol")] public string Symbol { get; set; }
        [JsonPropertyName("side")] public string Side { get; set; }
        [JsonPropertyName("orderQty")] public decimal? OrderQty { get; set; }
        [JsonPropertyName("price")] public decimal? Price { get; set; }
        [JsonPropertyName("stopPx")] public decimal? StopPx { get; set; }
        [JsonPropertyName("pegOffsetValue")] public decimal? PegOffsetValue { get; set; }
        [JsonPropertyName("pegPriceType")] public string PegPriceType { get; set; }
        [JsonPropertyName("currency")] public string Currency { get; set; }
        [JsonPropertyName("settlCurrency")] public string SettlCurrency { get; set; }
        [JsonPropertyName("ordType")] public string OrdType { get; set; }
        [JsonPropertyName("timeInForce")] public string TimeInForce { get; set; }
        [JsonPropertyName("execInst")] public string ExecInst { get; set; }
        [JsonPropertyName("ordStatus")] public string OrdStatus { get; set; }
        [JsonPropertyName("leavesQty")] public decimal? LeavesQty { get; set; }
        [JsonPropertyName("cumQty")] public decimal? CumQty { get; set; }
        [JsonPropertyName("avgPx")] public decimal? AvgPx { get; set; }
        [JsonPropertyName("text")] public string Text { get; set; }
        [JsonPropertyName("transactTime")] public DateTime? TransactTime { get; set; }
        [JsonPropertyName("timestamp")] public DateTime? Timestamp { get; set; }
        [JsonPropertyName("execID")] public string ExecID { get; set; }
        [JsonPropertyName("execType")] public string ExecType { get; set; }
        [JsonPropertyName("lastQty")] public decimal? LastQty { get; set; }
        [JsonPropertyName("lastPx")] public decimal? LastPx { get; set; }
        [JsonPropertyName("lastLiquidityInd")] public string LastLiquidityInd { get; set; }
        [JsonPropertyName("commission")] public decimal? Commission { get; set; }
        [JsonPropertyName("execComm")] public decimal? ExecComm { get; set; }
        [JsonPropertyName("execCommCcy")] public string ExecCommCcy { get; set; }
        [JsonPropertyName("homeNotional")] public decimal? HomeNotional { get; set; }
        [JsonPropertyName("foreignNotional")] public decimal? ForeignNotional { get; set; }
        [JsonPropertyName("error")] public string Error { get; set; }

        /// <summary>
        /// Merges updateObj into baseObj in place: a value present in the update replaces the
        /// stored one, an absent one keeps it.
        /// </summary>
        public static void UpdateBaseObject(BitmexOrder baseObj, BitmexOrder updateObj)
        {
            if (updateObj.RestRequestTimeUTC.HasValue) baseObj.RestRequestTimeUTC = updateObj.RestRequestTimeUTC;
            if (updateObj.OrderID != null) baseObj.OrderID = updateObj.OrderID;
            if (updateObj.ClOrdID != null) baseObj.ClOrdID = updateObj.ClOrdID;
            if (updateObj.Account.HasValue) baseObj.Account = updateObj.Account;
            if (updateObj.Symbol != null) baseObj.Symbol = updateObj.Symbol;
            if (updateObj.Side != null) baseObj.Side = updateObj.Side;
            if (updateObj.OrderQty.HasValue) baseObj.OrderQty = updateObj.OrderQty;
            if (updateObj.Price.HasValue) baseObj.Price = updateObj.Price;
            if (updateObj.StopPx.HasValue) baseObj.StopPx = updateObj.StopPx;
            if (updateObj.PegOffsetValue.HasValue) baseObj.PegOffsetValue = updateObj.PegOffsetValue;
            if (updateObj.PegPriceType != null) baseObj.PegPriceType = updateObj.PegPriceType;
            if (updateObj.Currency != null) baseObj.Currency = updateObj.Currency;
            if (updateObj.SettlCurrency != null) baseObj.SettlCurrency = updateObj.SettlCurrency;
            if (updateObj.OrdType != null) baseObj.OrdType = updateObj.OrdType;
            if (updateObj.TimeInForce != null) baseObj.TimeInForce = updateObj.TimeInForce;
            if (updateObj.ExecInst != null) baseObj.ExecInst = updateObj.ExecInst;
            if (updateObj.OrdStatus != null) baseObj.OrdStatus = updateObj.OrdStatus;
            if (updateObj.LeavesQty.HasValue) baseObj.LeavesQty = updateObj.LeavesQty;
            if (updateObj.CumQty.HasValue) baseObj.CumQty = updateObj.CumQty;
            if (updateObj.AvgPx.HasValue) baseObj.AvgPx = updateObj.AvgPx;
            if (updateObj.Text != null) baseObj.Text = updateObj.Text;
            if (updateObj.TransactTime.HasValue) baseObj.TransactTime = updateObj.TransactTime;
            if (updateObj.Timestamp.HasValue) baseObj.Timestamp = updateObj.Timestamp;
            if (updateObj.ExecID != null) baseObj.ExecID = updateObj.ExecID;
            if (updateObj.ExecType != null) baseObj.ExecType = updateObj.ExecType;
            if (updateObj.LastQty.HasValue) baseObj.LastQty = updateObj.LastQty;
            if (updateObj.LastPx.HasValue) baseObj.LastPx = updateObj.LastPx;
            if (updateObj.LastLiquidityInd != null) baseObj.LastLiquidityInd = updateObj.LastLiquidityInd;
            if (updateObj.Commission.HasValue) baseObj.Commission = updateObj.Commission;
            if (updateObj.ExecComm.HasValue) baseObj.ExecComm = updateObj.ExecComm;
            if (updateObj.ExecCommCcy != null) baseObj.ExecCommCcy = updateObj.ExecCommCcy;
            if (updateObj.HomeNotional.HasValue) baseObj.HomeNotional = updateObj.HomeNotional;
            if (updateObj.ForeignNotional.HasValue) baseObj.ForeignNotional = updateObj.ForeignNotional;
            if (updateObj.Error != null) baseObj.Error = updateObj.Error;
        }
    }

    /// <summary>
    /// The "filter" query parameter, a JSON object of column values to match.
    /// </summary>
    public class BitmexQueryFilter
    {
        [JsonPropertyName("symbol")]
        public List<string> Symbol { get; set; }
        [JsonPropertyName("typ")]
        public List<string> Types { get; set; }
        [JsonPropertyName("state")]
        public string State { get; set; }
        [JsonPropertyName("interval")]
        public string Interval { get; set; }
        [JsonPropertyName("open")]
        public bool? Open { get; set; }
        [JsonPropertyName("orderID")]
        public string OrderID { get; set; }

        [JsonIgnore]
        public string Json => SWSerializer.SerializeIgnoreNull(this);
    }

    public class BitmexWalletAsset
    {
        [JsonPropertyName("asset")]
        public string Asset { get; set; }
        [JsonPropertyName("currency")]
        public string Currency { get; set; }
        [JsonPropertyName("majorCurrency")]
        public string MajorCurrency { get; set; }
        [JsonPropertyName("name")]
        public string Name { get; set; }
        [JsonPropertyName("currencyType")]
        public string CurrencyType { get; set; }
        [JsonPropertyName("scale")]
        public int Scale { get; set; }
        [JsonPropertyName("enabled")]
        public bool Enabled { get; set; }
    }

    public class BitMexAnnouncement
    {
        [JsonPropertyName("id")]
        public long Id { get; set; }
        [JsonPropertyName("link")]
        public string Link { get; set; }
        [JsonPropertyName("title")]
        public string Title { get; set; }
        [JsonPropertyName("content")]
        public string Content { get; set; }
        [JsonPropertyName("date")]
        public DateTime? Date { get; set; }
    }

    public class BitMexFundingRate
    {
        [JsonPropertyName("timestamp")]
        public DateTime Timestamp { get; set; }
        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }
        [JsonPropertyName("fundingInterval")]
        public DateTime? FundingInterval { get; set; }
        [JsonPropertyName("fundingRate")]
        public decimal FundingRate { get; set; }
        [JsonPropertyName("fundingRateDaily")]
        public decimal? FundingRateDaily { get; set; }
    }

    public class BitmexErrorResponse
    {
        [JsonPropertyName("error")]
        public BitmexError Error { get; set; }
    }

    public class BitmexError
    {
        [JsonPropertyName("message")]
        public string Message { get; set; }
        [JsonPropertyName("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// GET /user; Accounts lists the sub-account ids.
    /// </summary>
    public class BitmexUser
    {
        [JsonPropertyName("id")]
        public long Id { get; set; }
        [JsonPropertyName("username")]
        public string Username { get; set; }
        [JsonPropertyName("accounts")]
        public List<long> Accounts { get; set; }
    }

    public class BitmexApiKey
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }
        [JsonPropertyName("name")]
        public string Name { get; set; }
        [JsonPropertyName("nonce")]
        public long Nonce { get; set; }
        [JsonPropertyName("cidr")]
        public string Cidr { get; set; }
        [JsonPropertyName("permissions")]
        public List<string> Permissions { get; set; }
        [JsonPropertyName("enabled")]
        public bool Enabled { get; set; }
        [JsonPropertyName("userId")]
        public long UserId { get; set; }
        [JsonPropertyName("created")]
        public DateTime Created { get; set; }
    }

    public class BitmexIsolateMargin
    {
        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }
        [JsonPropertyName("enabled")]
        public string Enabled { get; set; }
    }

    public class BitmexPositionLeverage
    {
        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }
        [JsonPropertyName("leverage")]
        public decimal Leverage { get; set; }
    }
}
