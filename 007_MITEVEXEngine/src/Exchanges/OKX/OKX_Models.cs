/*
 * Data shapes for an exchange's REST and WebSocket messages, with each JsonPropertyName giving the
 * wire key and the property name giving the engine's name for it. Inbound replies are read through
 * OKX_QueryResponse_Base<T>, whose Data holds one of the record types below. Outbound requests
 * such as placing, amending or cancelling orders, transfers and margin changes are filled in by
 * callers and serialized as they stand. Apart from the millisecond-to-DateTime conversion on
 * transaction history and the Json property on the WebSocket request base, these classes hold no
 * logic, and nothing validates values on either side.
 */
namespace MITEVEX.Engine.Exchanges.OKX
{
    using System;
    using System.Collections.Generic;
    using System.Text.Json.Serialization;
    using MITEVEX.Core.Utilities;
    using MITEVEX.Engine.Exchanges.Sockets;
    using MITEVEX.Models.EngineModels;

    /// <summary>
    /// Pairs a rate-limit rule with an interval length in milliseconds and a count for that
    /// interval. The class only stores the three values; any limiting based on them is up to its
    /// consumer.
    /// </summary>
    public class OKXRateLimitModel {
        public OKXRateLimitRule Rule { get; set; }
        public int IntervalMilliseconds { get; set; }
        public int LimitPerInterval { get; set; }
    }


    /// <summary>
    /// One row of a lookup that links the exchange's instrument type to the engine's
    /// InstrumentKind. A collection of these serves as a two-way mapping. Nothing here stops two
    /// rows from sharing either side.
    /// </summary>
    public class OKX_InstrumentType_Mapping {
        public OKXInstrumentType OKXInstrumentType { get; set; }
        public InstrumentKind InstrumentKind { get; set; }
    }

    /// <summary>
    /// Common envelope around every REST reply. Code and Message describe the outcome. Data is
    /// typed by T, for example a list of OKX_Server_Time, so one class can wrap every endpoint.
    /// </summary>
    public class OKX_QueryResponse_Base<T>
    {
        /// <summary>
        /// Nullable so a reply that lacks "code" reads as null rather than 0, which keeps a missing
        /// code distinct from a real 0.
        /// </summary>
        [JsonPropertyName("code")]
        public int? Code { get; set; }

        [JsonPropertyName("msg")]
        public string Message { get; set; }

        [JsonPropertyName("data")]
        public T Data { get; set; }  // Generic data container to support different data types
    }

    /// <summary>
    /// Account-level balance snapshot. The decimal? fields stay null when the key is absent, so
    /// callers can tell "not reported" from zero. Per-currency figures sit in BalanceDetails.
    /// </summary>
    public class OKX_QueryBalance_Response
    {
        [JsonPropertyName("adjEq")]
        public decimal? AdjustedEquity { get; set; }

        [JsonPropertyName("borrowFroz")]
        public decimal? BorrowFrozen { get; set; }

        /// <summary>
        /// One entry per currency, in the shape shared with OKX_SubAccount_Balances.Details.
        /// </summary>
        [JsonPropertyName("details")]
        public List<OKX_Currency_Balance> BalanceDetails { get; set; }

        [JsonPropertyName("imr")]
        public decimal? InitialMarginRequirement { get; set; }

        [JsonPropertyName("isoEq")]
        public decimal? IsolatedMarginEquity { get; set; }

        [JsonPropertyName("mgnRatio")]
        public decimal? MarginRatio { get; set; }

        [JsonPropertyName("mmr")]
        public decimal? MaintenanceMarginRequirement { get; set; }

        [JsonPropertyName("notionalUsd")]
        public decimal? NotionalUsd { get; set; }

        [JsonPropertyName("ordFroz")]
        public decimal? CrossMarginFrozenForPendingOrders { get; set; }

        [JsonPropertyName("totalEq")]
        public decimal? TotalEquity { get; set; }

        [JsonPropertyName("uTime")]
        public decimal? UTime { get; set; }
    }


    /// <summary>
    /// Server clock reading. The value stays in raw form, and any conversion is left to the caller.
    /// </summary>
    public class OKX_Server_Time
    {
        [JsonPropertyName("ts")]
        public long? UnixTimeStamp { get; set; }
    }

    /// <summary>
    /// Service status or maintenance record. Begin and End are numeric, while PreOpenBegin and the
    /// descriptive fields stay as text for the caller to parse or show.
    /// </summary>
    public class OKX_Status
    {
        [JsonPropertyName("begin")]
        public long? Begin { get; set; }

        [JsonPropertyName("end")]
        public long? End { get; set; }

        [JsonPropertyName("href")]
        public string Href { get; set; }

        [JsonPropertyName("preOpenBegin")]
        public string PreOpenBegin { get; set; }

        [JsonPropertyName("scheDesc")]
        public string ScheDesc { get; set; }

        [JsonPropertyName("serviceType")]
        public string ServiceType { get; set; }

        [JsonPropertyName("state")]
        public string State { get; set; }

        [JsonPropertyName("maintType")]
        public string MaintType { get; set; }

        [JsonPropertyName("env")]
        public string Env { get; set; }

        [JsonPropertyName("system")]
        public string System { get; set; }

        [JsonPropertyName("title")]
        public string Title { get; set; }
    }

    /// <summary>
    /// Account configuration reply. The string-typed fields keep the exchange's text codes as they
    /// arrive. The non-nullable bools read as false when their key is missing, so an absent flag
    /// cannot be told apart from an explicit false.
    /// </summary>
    public class AccountConfiguration
    {
        [JsonPropertyName("uid")]
        public string AccountId { get; set; }

        [JsonPropertyName("mainUid")]
        public string MainAccountId { get; set; }

        [JsonPropertyName("acctLv")]
        public string AccountLevel { get; set; }

        [JsonPropertyName("acctStpMode")]
        public string AccountSelfTradePreventionMode { get; set; }

        [JsonPropertyName("posMode")]
        public string PositionMode { get; set; }

        [JsonPropertyName("autoLoan")]
        public bool AutoBorrow { get; set; }

        [JsonPropertyName("greeksType")]
        public string GreeksType { get; set; }

        [JsonPropertyName("feeType")]
        public string FeeType { get; set; }

        [JsonPropertyName("level")]
        public string Level { get; set; }

        [JsonPropertyName("levelTmp")]
        public string LevelTemp { get; set; }

        [JsonPropertyName("ctIsoMode")]
        public string ContractIsolatedMarginMode { get; set; }

        [JsonPropertyName("mgnIsoMode")]
        public string MarginIsolatedMarginMode { get; set; }

        [JsonPropertyName("spotOffsetType")]
        public string SpotOffsetType { get; set; }

        [JsonPropertyName("stgyType")]
        public string StrategyType { get; set; }

        [JsonPropertyName("roleType")]
        public string RoleType { get; set; }

        /// <summary>
        /// Arrays stay null, not empty, when the key is absent, so check for null before
        /// enumerating.
        /// </summary>
        [JsonPropertyName("traderInsts")]
        public string[] LeadingTradeInstruments { get; set; }

        [JsonPropertyName("spotRoleType")]
        public string SpotRoleType { get; set; }

        [JsonPropertyName("spotTraderInsts")]
        public string[] SpotLeadingTradeInstruments { get; set; }

        [JsonPropertyName("opAuth")]
        public string OptionalTradingActivated { get; set; }

        [JsonPropertyName("kycLv")]
        public string KycLevel { get; set; }

        [JsonPropertyName("label")]
        public string ApiKeyLabel { get; set; }

        /// <summary>
        /// A single string, even though the property name is plural. Any splitting into separate
        /// entries is up to the reader.
        /// </summary>
        [JsonPropertyName("ip")]
        public string IpAddresses { get; set; }

        [JsonPropertyName("perm")]
        public string Permissions { get; set; }

        [JsonPropertyName("liquidationGear")]
        public string LiquidationAlertLevel { get; set; }

        [JsonPropertyName("enableSpotBorrow")]
        public bool EnableSpotBorrow { get; set; }

        [JsonPropertyName("spotBorrowAutoRepay")]
        public bool SpotBorrowAutoRepay { get; set; }

        [JsonPropertyName("type")]
        public string AccountType { get; set; }

        [JsonPropertyName("settleCcy")]
        public string SettlementCurrencyForUsdMarginedContracts { get; set; }

        [JsonPropertyName("settleCcyList")]
        public string[] SettlementCurrencyListForUsdMarginedContracts { get; set; }
    }



    /// <summary>
    /// Instrument metadata. Sizes, limits, tick size, leverage and times are all kept as raw
    /// strings. The exact digits survive, but every numeric use needs an explicit parse, and an
    /// empty string has to be handled by the parser.
    /// </summary>
    public class OkxAccountInstrument
    {
        [JsonPropertyName("auctionEndTime")]
        public string AuctionEndTime { get; set; }

        [JsonPropertyName("baseCcy")]
        public string BaseCcy { get; set; }

        [JsonPropertyName("ctMult")]
        public string CtMult { get; set; }

        [JsonPropertyName("ctType")]
        public string CtType { get; set; }

        [JsonPropertyName("ctVal")]
        public string CtVal { get; set; }

        [JsonPropertyName("ctValCcy")]
        public string CtValCcy { get; set; }

        [JsonPropertyName("contTdSwTime")]
        public string ContTdSwTime { get; set; }

        /// <summary>
        /// Non-nullable, so it reads as false when the key is absent.
        /// </summary>
        [JsonPropertyName("futureSettlement")]
        public bool FutureSettlement { get; set; }

        [JsonPropertyName("instFamily")]
        public string InstFamily { get; set; }

        [JsonPropertyName("instId")]
        public string InstId { get; set; }

        [JsonPropertyName("instType")]
        public string InstType { get; set; }

        [JsonPropertyName("lever")]
        public string Lever { get; set; }

        [JsonPropertyName("listTime")]
        public string ListTime { get; set; }

        [JsonPropertyName("lotSz")]
        public string LotSz { get; set; }

        [JsonPropertyName("maxIcebergSz")]
        public string MaxIcebergSz { get; set; }

        [JsonPropertyName("maxLmtAmt")]
        public string MaxLmtAmt { get; set; }

        [JsonPropertyName("maxLmtSz")]
        public string MaxLmtSz { get; set; }

        [JsonPropertyName("maxMktAmt")]
        public string MaxMktAmt { get; set; }

        [JsonPropertyName("maxMktSz")]
        public string MaxMktSz { get; set; }

        [JsonPropertyName("maxPlatOILmt")]
        public string MaxPlatOILmt { get; set; }

        [JsonPropertyName("maxStopSz")]
        public string MaxStopSz { get; set; }

        [JsonPropertyName("maxTriggerSz")]
        public string MaxTriggerSz { get; set; }

        [JsonPropertyName("maxTwapSz")]
        public string MaxTwapSz { get; set; }

        [JsonPropertyName("minSz")]
        public string MinSz { get; set; }

        [JsonPropertyName("optType")]
        public string OptType { get; set; }

        [JsonPropertyName("openType")]
        public string OpenType { get; set; }

        [JsonPropertyName("preMktSwTime")]
        public string PreMktSwTime { get; set; }

        [JsonPropertyName("posLmtPct")]
        public string PosLmtPct { get; set; }

        [JsonPropertyName("posLmtAmt")]
        public string PosLmtAmt { get; set; }

        [JsonPropertyName("quoteCcy")]
        public string QuoteCcy { get; set; }

        /// <summary>
        /// Stays null, not an empty list, when the key is missing.
        /// </summary>
        [JsonPropertyName("tradeQuoteCcyList")]
        public List<string> TradeQuoteCcyList { get; set; }

        [JsonPropertyName("settleCcy")]
        public string SettleCcy { get; set; }

        [JsonPropertyName("state")]
        public string State { get; set; }

        [JsonPropertyName("ruleType")]
        public string RuleType { get; set; }

        [JsonPropertyName("stk")]
        public string Stk { get; set; }

        [JsonPropertyName("tickSz")]
        public string TickSz { get; set; }

        [JsonPropertyName("uly")]
        public string Uly { get; set; }

        /// <summary>
        /// A long, unlike the other ids here. It is 0 if the key is absent.
        /// </summary>
        [JsonPropertyName("instIdCode")]
        public long InstIdCode { get; set; }
    }

    /// <summary>
    /// Leverage setting for an instrument or currency under a margin mode and position side.
    /// Leverage is numeric here, while the same "lever" key is a string in OkxAccountInstrument.
    /// </summary>
    public class OKX_Leverage
    {
        [JsonPropertyName("instId")]
        public string InstrumentId { get; set; }

        [JsonPropertyName("ccy")]
        public string Currency { get; set; }

        [JsonPropertyName("mgnMode")]
        public string MarginMode { get; set; }

        [JsonPropertyName("posSide")]
        public string PositionSide { get; set; }

        [JsonPropertyName("lever")]
        public decimal? Leverage { get; set; }
    }

    /// <summary>
    /// Order placement payload. Size and Price are strings, so the caller decides how decimals are
    /// formatted before sending. ReduceOnly is nullable so it can be left unset rather than forced
    /// to false.
    /// </summary>
    public class OKX_PlaceOrder
    {
        [JsonPropertyName("instId")]
        public string InstrumentId { get; set; }

        [JsonPropertyName("tdMode")]
        public string TdMode { get; set; }

        [JsonPropertyName("ccy")]
        public string Ccy { get; set; }

        [JsonPropertyName("tradeQuoteCcy")]
        public string TradeQuoteCcy { get; set; }

        [JsonPropertyName("clOrdId")]
        public string ClientOrderId { get; set; }

        [JsonPropertyName("tag")]
        public string Tag { get; set; }

        [JsonPropertyName("side")]
        public string Side { get; set; }

        [JsonPropertyName("posSide")]
        public string PosSide { get; set; }

        [JsonPropertyName("ordType")]
        public string OrdType { get; set; }

        [JsonPropertyName("sz")]
        public string Size { get; set; }

        [JsonPropertyName("px")]
        public string Price { get; set; }

        [JsonPropertyName("reduceOnly")]
        public bool? ReduceOnly { get; set; }

        [JsonPropertyName("tgtCcy")]
        public string TgtCcy { get; set; }


        /// <summary>
        /// Never written to JSON. It travels with the order object so whatever tracks the request
        /// can reach its helper, while the wire payload stays limited to the exchange fields.
        /// </summary>
        [JsonIgnore]
        public SWSyncHelper SyncHelper { get; set; }
    }

    /// <summary>
    /// Amend request that targets an order by OrderId or ClientOrderId. NewSz and NewPx carry the
    /// replacement size and price as text.
    /// </summary>
    public class OKX_Amend_Order
    {
        [JsonPropertyName("instId")]
        public string InstrumentId { get; set; }

        [JsonPropertyName("ordId")]
        public string OrderId { get; set; }

        /// <summary>
        /// A plain bool, so it always carries a value and defaults to false unless the caller sets
        /// it.
        /// </summary>
        [JsonPropertyName("cxlOnFail")]
        public bool CxlOnFail { get; set; }

        [JsonPropertyName("clOrdId")]
        public string ClientOrderId { get; set; }

        [JsonPropertyName("reqId")]
        public string ReqId { get; set; }

        [JsonPropertyName("newSz")]
        public string NewSz { get; set; }

        [JsonPropertyName("newPx")]
        public string NewPx { get; set; }

        [JsonPropertyName("expTime")]
        public string ExpTime { get; set; }
    }

    /// <summary>
    /// Per-order result of an amend. StatusCode and StatusMessage are kept as strings, exactly as
    /// they come in each element.
    /// </summary>
    public class OKX_Order_Amendment_Feedback
    {
        [JsonPropertyName("ordId")]
        public string OrderId { get; set; }

        [JsonPropertyName("algoId")]
        public string AlgoId { get; set; }

        [JsonPropertyName("clOrdId")]
        public string ClientOrderId { get; set; }

        [JsonPropertyName("tag")]
        public string Tag { get; set; }

        [JsonPropertyName("sCode")]
        public string StatusCode { get; set; }

        [JsonPropertyName("sMsg")]
        public string StatusMessage { get; set; }
    }

    /// <summary>
    /// Cancel request. It carries OrderId, AlgoId and ClientOrderId side by side, and the caller
    /// fills whichever one identifies the order.
    /// </summary>
    public class OKX_Cancel_Order
    {
        [JsonPropertyName("instId")]
        public string InstrumentId { get; set; }

        [JsonPropertyName("ordId")]
        public string OrderId { get; set; }

        [JsonPropertyName("algoId")]
        public string AlgoId { get; set; }

        [JsonPropertyName("clOrdId")]
        public string ClientOrderId { get; set; }
    }


    /// <summary>
    /// Fill record with price, size and fee kept as strings. The "ts" value is read into a private
    /// property and exposed only as a DateTime.
    /// </summary>
    public class OKX_Transaction_History
    {
        [JsonPropertyName("instType")]
        public string InstrumentType { get; set; }

        [JsonPropertyName("instId")]
        public string InstrumentId { get; set; }

        [JsonPropertyName("tradeId")]
        public string TradeId { get; set; }

        [JsonPropertyName("ordId")]
        public string OrderId { get; set; }

        /// <summary>
        /// Maps "clOrdId", the same key that ClientOrderId maps in OKX_Historical_Fill.
        /// </summary>
        [JsonPropertyName("clOrdId")]
        public string CloseOrderId { get; set; }

        [JsonPropertyName("billId")]
        public string BillId { get; set; }

        [JsonPropertyName("tag")]
        public string Tag { get; set; }

        [JsonPropertyName("fillPx")]
        public string FillPrice { get; set; }

        [JsonPropertyName("fillSz")]
        public string FillSize { get; set; }

        [JsonPropertyName("side")]
        public string Side { get; set; }

        [JsonPropertyName("posSide")]
        public string PositionSide { get; set; }

        [JsonPropertyName("execType")]
        public string ExecType { get; set; }

        [JsonPropertyName("feeCcy")]
        public string FeeCurrency { get; set; }

        [JsonPropertyName("fee")]
        public string Fee { get; set; }

        /// <summary>
        /// JsonInclude lets the serializer set this private property from "ts"; without it the
        /// property would be skipped and stay 0. If "ts" is absent, it stays 0 and TimeStamp is
        /// whatever TimeUtils returns for 0.
        /// </summary>
        [JsonInclude]
        [JsonPropertyName("ts")]
        private long _timestamp { get; set; }
        /// <summary>
        /// Computed on every read, never stored. As a public getter-only property it is written out
        /// as "TimeStamp" when the object is serialized, but it is not read back from that key.
        /// </summary>
        public DateTime TimeStamp => TimeUtils.DateTimeFromMilliseconds(_timestamp);
    }

    /// <summary>
    /// Same keys as OKX_Transaction_History, but price, size and fee are decimal? and "ts" stays a
    /// raw long. Pick this type when numeric values are wanted directly.
    /// </summary>
    public class OKX_Historical_Fill
    {
        [JsonPropertyName("instType")]
        public string InstrumentType { get; set; }

        [JsonPropertyName("instId")]
        public string InstrumentId { get; set; }

        [JsonPropertyName("tradeId")]
        public string TradeId { get; set; }

        [JsonPropertyName("ordId")]
        public string OrderId { get; set; }

        [JsonPropertyName("clOrdId")]
        public string ClientOrderId { get; set; }

        [JsonPropertyName("billId")]
        public string BillId { get; set; }

        [JsonPropertyName("tag")]
        public string Tag { get; set; }

        [JsonPropertyName("fillPx")]
        public decimal? FillPrice { get; set; }

        [JsonPropertyName("fillSz")]
        public decimal? FillSize { get; set; }

        [JsonPropertyName("side")]
        public string Side { get; set; }

        [JsonPropertyName("posSide")]
        public string PositionSide { get; set; }

        [JsonPropertyName("execType")]
        public string ExecType { get; set; }

        [JsonPropertyName("feeCcy")]
        public string FeeCurrency { get; set; }

        [JsonPropertyName("fee")]
        public decimal? Fee { get; set; }

        [JsonPropertyName("ts")]
        public long TimeStamp { get; set; }
    }

    /// <summary>
    /// Request body carrying only the position mode text.
    /// </summary>
    public class OXK_Position_Mode_Change
    {
        [JsonPropertyName("posMode")]
        public string PosMode { get; set; }
    }


    /// <summary>
    /// Fund transfer between accounts or sub-accounts. Amount is text so its formatting is up to
    /// the caller. LoanTrans is a plain bool, so it is sent as false unless set.
    /// </summary>
    public class OKX_Transfer
    {
        [JsonPropertyName("ccy")]
        public string Currency { get; set; }

        [JsonPropertyName("amt")]
        public string Amount { get; set; }

        [JsonPropertyName("from")]
        public string FromAccount { get; set; }

        [JsonPropertyName("to")]
        public string ToAccount { get; set; }

        [JsonPropertyName("subAcct")]
        public string SubAccount { get; set; }

        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("loanTrans")]
        public bool LoanTrans { get; set; }

        [JsonPropertyName("clientId")]
        public string ClientId { get; set; }

        [JsonPropertyName("transId")]
        public string TransactionId { get; set; }

        [JsonPropertyName("omitPosRisk")]
        public string OmitPosRisk { get; set; }
    }

    /// <summary>
    /// Margin adjustment for a position. Type and Amount are strings set by the caller. Auto and
    /// LoanTrans default to false.
    /// </summary>
    public class OKX_Margin
    {

        [JsonPropertyName("instId")]
        public string InstrumentId { get; set; }

        [JsonPropertyName("posSide")]
        public string PositionSide { get; set; }

        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("amt")]
        public string Amount { get; set; }

        [JsonPropertyName("ccy")]
        public string Currency { get; set; }

        [JsonPropertyName("auto")]
        public bool Auto { get; set; }

        [JsonPropertyName("loanTrans")]
        public bool LoanTrans { get; set; }
    }



    /// <summary>
    /// Sub-account listing entry. Timestamp is 0 and the bools are false when their keys are
    /// missing.
    /// </summary>
    public class OKX_SubAccount
    {
        [JsonPropertyName("enable")]
        public bool Enable { get; set; }

        [JsonPropertyName("subAcct")]
        public string SubAcct { get; set; }

        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("label")]
        public string Label { get; set; }

        [JsonPropertyName("mobile")]
        public string Mobile { get; set; }

        [JsonPropertyName("gAuth")]
        public bool GAuth { get; set; }

        [JsonPropertyName("canTransOut")]
        public bool CanTransOut { get; set; }

        [JsonPropertyName("ts")]
        public long Timestamp { get; set; }
    }

    /// <summary>
    /// Balances for one sub-account. Details reuses the per-currency type from
    /// OKX_QueryBalance_Response, and Message carries any per-entry text.
    /// </summary>
    public class OKX_SubAccount_Balances {

        [JsonPropertyName("adjEq")]
        public decimal? AdjustedEquity { get; set; }

        [JsonPropertyName("details")]
        public List<OKX_Currency_Balance> Details { get; set; }

        [JsonPropertyName("msg")]
        public string Message { get; set; }
    }

    /// <summary>
    /// One funding-rate record. FundingRate and RealizedRate are non-nullable, so a missing key
    /// reads as 0 and looks the same as a genuine zero rate.
    /// </summary>
    public class OKX_FundingRateHistory
    {
        [JsonPropertyName("formulaType")]
        public string FormulaType { get; set; }

        [JsonPropertyName("fundingRate")]
        public decimal FundingRate { get; set; }

        /// <summary>
        /// Raw numeric time. It is not converted to DateTime here.
        /// </summary>
        [JsonPropertyName("fundingTime")]
        public long FundingTime { get; set; }

        [JsonPropertyName("instId")]
        public string InstId { get; set; }

        [JsonPropertyName("instType")]
        public string InstType { get; set; }

        [JsonPropertyName("method")]
        public string Method { get; set; }

        [JsonPropertyName("realizedRate")]
        public decimal RealizedRate { get; set; }
    }

    /// <summary>
    /// Ticker snapshot. Prices, sizes and volumes are decimal? and stay null when absent. Only
    /// TimeStamp is non-nullable and defaults to 0.
    /// </summary>
    public class OKX_Ticker
    {
        [JsonPropertyName("instType")]
        public string InstType { get; set; }

        [JsonPropertyName("instId")]
        public string InstId { get; set; }

        [JsonPropertyName("last")]
        public decimal? Last { get; set; }

        [JsonPropertyName("lastSz")]
        public decimal? LastSz { get; set; }

        [JsonPropertyName("askPx")]
        public decimal? AskPx { get; set; }

        [JsonPropertyName("askSz")]
        public decimal? AskSz { get; set; }

        [JsonPropertyName("bidPx")]
        public decimal? BidPx { get; set; }

        [JsonPropertyName("bidSz")]
        public decimal? BidSz { get; set; }

        [JsonPropertyName("open24h")]
        public decimal? Open24h { get; set; }

        [JsonPropertyName("high24h")]
        public decimal? High24h { get; set; }

        [JsonPropertyName("low24h")]
        public decimal? Low24h { get; set; }

        [JsonPropertyName("volCcy24h")]
        public decimal? VolCcy24h { get; set; }

        [JsonPropertyName("vol24h")]
        public decimal? Vol24h { get; set; }

        [JsonPropertyName("ts")]
        public long TimeStamp { get; set; }

        [JsonPropertyName("sodUtc0")]
        public decimal? SodUtc0 { get; set; }

        [JsonPropertyName("sodUtc8")]
        public decimal? SodUtc8 { get; set; }
    }

    /// <summary>
    /// Public trade print. TradeId is a long here, unlike the string trade ids in the fill types,
    /// so it has to deserialize as a number.
    /// </summary>
    public class OKX_Trade
    {
        [JsonPropertyName("instId")]
        public string InstrumentId { get; set; }

        [JsonPropertyName("tradeId")]
        public long TradeId { get; set; }

        [JsonPropertyName("px")]
        public decimal? Price { get; set; }

        [JsonPropertyName("sz")]
        public decimal? Size { get; set; }

        [JsonPropertyName("side")]
        public string Side { get; set; }

        [JsonPropertyName("ts")]
        public long Timestamp { get; set; }
    }

    /// <summary>
    /// Base for WebSocket requests. Operation fills "op" and Arguments fills "args". The request
    /// type goes to BosSocketRequestBase through the constructor, so each instance is tied to one
    /// request type from creation.
    /// </summary>
    public class OKX_WebSocket_Request_Base<T> : BosSocketRequestBase
    {
        /// <summary>
        /// Starts as an empty list so callers can Add arguments straight away without a null check.
        /// Left empty, it is sent as an empty "args" array.
        /// </summary>
        [JsonPropertyName("args")]
        public List<T> Arguments { get; set; } = new List<T>();

        /// <summary>
        /// Sets only the base request type. Operation is left null until the caller assigns it.
        /// </summary>
        public OKX_WebSocket_Request_Base(BosSocketRequestType requestType) : base(requestType)
        {
        }

        [JsonPropertyName("op")]
        public string Operation { get; set; }

        /// <summary>
        /// Excluded from serialization because it serializes this same object. If the serializer
        /// read this property while writing the object, it would call Serialize again and recurse
        /// without end. The JSON text is rebuilt on every access, so it reflects Arguments and
        /// Operation as they are at that moment.
        /// </summary>
        [JsonIgnore]
        public override string Json => SWSerializer.Serialize(this);
    }

}
