/*
 * Declares the shapes that Bybit REST JSON is read into and written from with System.Text.Json:
 * wallet and per-coin balances, API key and account details, positions, orders, executions,
 * transfers and sub-member lists. Most outer *_Result types keep only the result object of a
 * reply, so a caller deserializes the whole body and then reads the inner model. JsonPropertyName
 * attributes, not the C# names, decide each JSON key, and JsonIgnore members (request timestamps,
 * AccountName, SyncHelper) live only in memory and are never read from or written to JSON.
 * Bybit_CoinBalance is shared: wallet replies nest it under Coins and funding replies under
 * Balances. The types hold no behavior and share no state, so no call order applies.
 */
using System.Text.Json.Serialization;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.Bybit
{
    /// <summary>
    /// Account-level totals of one wallet plus its per-coin rows. Every amount is decimal?, so a
    /// key missing from the payload stays null instead of reading as 0, which lets callers tell
    /// "not sent" from zero. No attribute here allows numbers written as quoted strings, so reading
    /// those depends on the serializer options in use.
    /// </summary>
    public class Bybit_WalletBalance
    {
        /// <summary>
        /// JsonIgnore keeps this timestamp out of JSON in both directions. It stays null until the
        /// owning code assigns it.
        /// </summary>
        [JsonIgnore] public DateTime? RestRequestTimeUTC { get; set; }

        [JsonPropertyName("totalEquity")]
        public decimal? TotalEquity { get; set; }

        [JsonPropertyName("accountIMRate")]
        public decimal? AccountIMRate { get; set; }

        [JsonPropertyName("totalMarginBalance")]
        public decimal? TotalMarginBalance { get; set; }

        [JsonPropertyName("totalInitialMargin")]
        public decimal? TotalInitialMargin { get; set; }

        [JsonPropertyName("accountType")] public string? AccountType { get; set; }

        [JsonPropertyName("totalAvailableBalance")]
        public decimal? TotalAvailableBalance { get; set; }

        [JsonPropertyName("accountMMRate")]
        public decimal? AccountMMRate { get; set; }

        [JsonPropertyName("totalPerpUPL")]
        public decimal? TotalPerpUPL { get; set; }

        [JsonPropertyName("totalWalletBalance")]
        public decimal? TotalWalletBalance { get; set; }

        [JsonPropertyName("accountLTV")]
        public decimal? AccountLTV { get; set; }

        [JsonPropertyName("totalMaintenanceMargin")]
        public decimal? TotalMaintenanceMargin { get; set; }

        /// <summary>
        /// The property has no initializer, so if the coin key is absent it is null despite its
        /// non-nullable type. Callers that iterate it must allow for that.
        /// </summary>
        [JsonPropertyName("coin")] public List<Bybit_CoinBalance> Coins { get; set; }
    }

    /// <summary>
    /// Unlike the *_Result wrappers below, this keeps the whole reply envelope (retCode, retMsg,
    /// retExtInfo and time) beside result. A reply whose Result is null can therefore still be
    /// inspected through the other fields.
    /// </summary>
    public class Bybit_Unified_AvailableToWithdraw_Response
    {
        [JsonPropertyName("retCode")] public int? RetCode { get; set; }

        [JsonPropertyName("retMsg")] public string? RetMsg { get; set; }

        [JsonPropertyName("result")] public Bybit_Unified_AvailableToWithdraw? Result { get; set; }

        /// <summary>
        /// Typed as object, so System.Text.Json stores whatever arrives here as a JsonElement, or
        /// null, rather than as a typed model.
        /// </summary>
        [JsonPropertyName("retExtInfo")] public object? RetExtInfo { get; set; }

        /// <summary>
        /// Time is a non-nullable long, so a missing key reads as 0 and an explicit JSON null makes
        /// deserialization throw.
        /// </summary>
        [JsonPropertyName("time")] public long Time { get; set; }
    }

    public class Bybit_Unified_AvailableToWithdraw
    {
        /// <summary>
        /// Set in memory only, as on Bybit_WalletBalance.
        /// </summary>
        [JsonIgnore] public DateTime? RestRequestTimeUTC { get; set; }

        [JsonPropertyName("availableWithdrawal")]
        public decimal? AvailableWithdrawal { get; set; }
    }

    /// <summary>
    /// One coin's row, used both inside Bybit_WalletBalance.Coins and inside
    /// Bybit_CoinBalance_Response.Balances, so a change to it affects both replies.
    /// </summary>
    public class Bybit_CoinBalance
    {
        [JsonIgnore] public DateTime? RestRequestTimeUTC { get; set; }

        [JsonPropertyName("availableToBorrow")]
        public decimal? AvailableToBorrow { get; set; }

        [JsonPropertyName("bonus")]
        public decimal? Bonus { get; set; }

        [JsonPropertyName("accruedInterest")]
        public decimal? AccruedInterest { get; set; }

        [JsonPropertyName("availableToWithdraw")]
        public decimal? AvailableToWithdraw { get; set; }

        [JsonPropertyName("totalOrderIM")]
        public decimal? TotalOrderIM { get; set; }

        [JsonPropertyName("equity")]
        public decimal? Equity { get; set; }

        [JsonPropertyName("totalPositionMM")]
        public decimal? TotalPositionMM { get; set; }

        [JsonPropertyName("usdValue")]
        public decimal? UsdValue { get; set; }

        [JsonPropertyName("unrealisedPnl")]
        public decimal? UnrealisedPnl { get; set; }

        /// <summary>
        /// CollateralSwitch and MarginCollateral are plain bool. An absent key reads as false, so
        /// false does not prove the payload said false, and a quoted "true" would fail to bind.
        /// </summary>
        [JsonPropertyName("collateralSwitch")] public bool CollateralSwitch { get; set; }

        [JsonPropertyName("borrowAmount")]
        public decimal? BorrowAmount { get; set; }

        [JsonPropertyName("totalPositionIM")]
        public decimal? TotalPositionIM { get; set; }

        [JsonPropertyName("walletBalance")]
        public decimal? WalletBalance { get; set; }

        [JsonPropertyName("transferBalance")]
        public decimal? TransferBalance { get; set; }

        [JsonPropertyName("cumRealisedPnl")]
        public decimal? CumRealisedPnl { get; set; }

        [JsonPropertyName("locked")]
        public decimal? Locked { get; set; }

        [JsonPropertyName("marginCollateral")] public bool MarginCollateral { get; set; }

        [JsonPropertyName("coin")] public string? Coin { get; set; }
    }

    /// <summary>
    /// Reads only the result object of the API key reply. Other envelope keys are skipped, since
    /// System.Text.Json ignores unknown members by default.
    /// </summary>
    public class Bybit_ApiKey_Result
    {
        [JsonPropertyName("result")] public Bybit_ApiKey_Info? Result { get; set; }
    }

    public class Bybit_ApiKey_Info
    {
        [JsonPropertyName("id")] public string? Id { get; set; }

        [JsonPropertyName("note")] public string? Note { get; set; }

        [JsonPropertyName("apiKey")] public string? ApiKey { get; set; }

        /// <summary>
        /// ReadOnly, Type, DeadlineDay and the other int fields here are non-nullable. A missing
        /// key reads as 0, and a JSON null makes deserialization throw.
        /// </summary>
        [JsonPropertyName("readOnly")] public int ReadOnly { get; set; }

        [JsonPropertyName("secret")] public string? Secret { get; set; }

        [JsonPropertyName("permissions")] public Bybit_ApiKey_Permissions? Permissions { get; set; }

        [JsonPropertyName("ips")] public List<string?>? Ips { get; set; }

        [JsonPropertyName("type")] public int Type { get; set; }

        [JsonPropertyName("deadlineDay")] public int DeadlineDay { get; set; }

        /// <summary>
        /// ExpiredAt and CreatedAt go through the built-in DateTime converter, which expects ISO
        /// 8601 text. A JSON null is accepted for ExpiredAt but throws for the non-nullable
        /// CreatedAt.
        /// </summary>
        [JsonPropertyName("expiredAt")] public DateTime? ExpiredAt { get; set; }

        [JsonPropertyName("createdAt")] public DateTime CreatedAt { get; set; }

        /// <summary>
        /// The short keys "unified" and "uta" map to longer C# names. Renaming these properties
        /// keeps binding intact, but editing the attribute strings breaks it.
        /// </summary>
        [JsonPropertyName("unified")] public int UnifiedMarginAccount { get; set; }

        [JsonPropertyName("uta")] public int UnifiedTradingAccount { get; set; }

        [JsonPropertyName("userID")] public int UserId { get; set; }

        [JsonPropertyName("inviterID")] public int InviterId { get; set; }

        [JsonPropertyName("vipLevel")] public string? VipLevel { get; set; }

        [JsonPropertyName("mktMakerLevel")] public string? MktMakerLevel { get; set; }

        [JsonPropertyName("affiliateID")] public int AffiliateId { get; set; }

        [JsonPropertyName("rsaPublicKey")] public string? RsaPublicKey { get; set; }

        [JsonPropertyName("isMaster")] public bool IsMaster { get; set; }

        [JsonPropertyName("parentUid")] public string? ParentUid { get; set; }
    }

    public class Bybit_AccountInfo_Result
    {
        [JsonPropertyName("result")] public Bybit_Account_Info? Result { get; set; }
    }

    /// <summary>
    /// UpdatedTime is kept as raw text here, while Bybit_Position and Bybit_Order hold their times
    /// as long?.
    /// </summary>
    public class Bybit_Account_Info
    {
        [JsonPropertyName("unifiedMarginStatus")] public int UnifiedMarginStatus { get; set; }

        [JsonPropertyName("marginMode")] public string? MarginMode { get; set; }

        [JsonPropertyName("dcpStatus")] public string? DcpStatus { get; set; }

        [JsonPropertyName("timeWindow")] public int TimeWindow { get; set; }

        [JsonPropertyName("smpGroup")] public int SmpGroup { get; set; }

        [JsonPropertyName("isMasterTrader")] public bool IsMasterTrader { get; set; }

        [JsonPropertyName("updatedTime")] public string? UpdatedTime { get; set; }
    }

    /// <summary>
    /// Keys here are PascalCase, unlike the camelCase keys elsewhere, and must match the payload
    /// exactly unless case-insensitive matching is enabled. Each list holds the permission strings
    /// for one area and is null when its key is absent.
    /// </summary>
    public class Bybit_ApiKey_Permissions
    {
        [JsonPropertyName("ContractTrade")] public List<string?>? ContractTrade { get; set; }

        [JsonPropertyName("Spot")] public List<string?>? Spot { get; set; }

        [JsonPropertyName("Wallet")] public List<string?>? Wallet { get; set; }

        [JsonPropertyName("Options")] public List<string?>? Options { get; set; }

        [JsonPropertyName("Derivatives")] public List<string?>? Derivatives { get; set; }

        [JsonPropertyName("CopyTrading")] public List<string?>? CopyTrading { get; set; }

        [JsonPropertyName("BlockTrade")] public List<string?>? BlockTrade { get; set; }

        [JsonPropertyName("Exchange")] public List<string?>? Exchange { get; set; }

        [JsonPropertyName("NFT")] public List<string?>? NFT { get; set; }
    }

    /// <summary>
    /// Same result-only wrapper pattern. Result is declared non-nullable yet is still null if the
    /// reply lacks result.
    /// </summary>
    public class Bybit_FundingBalance_Result
    {
        [JsonPropertyName("result")] public Bybit_CoinBalance_Response Result { get; set; }
    }

    public class Bybit_CoinBalance_Response
    {
        /// <summary>
        /// Never filled by deserialization because of JsonIgnore, so it stays null until code
        /// assigns it.
        /// </summary>
        [JsonIgnore] public string AccountName { get; set; }

        [JsonPropertyName("memberId")] public string? MemberId { get; set; }

        /// <summary>
        /// JsonStringEnumConverter&lt;Bybit_AccountType&gt; writes the enum as its member name.
        /// When reading, it accepts a name, or by default an integer. A name with no matching
        /// Bybit_AccountType member makes deserialization throw.
        /// </summary>
        [JsonPropertyName("accountType")]
        [JsonConverter(typeof(JsonStringEnumConverter<Bybit_AccountType>))]
        public Bybit_AccountType AccountType { get; set; }

        [JsonPropertyName("balance")] public List<Bybit_CoinBalance> Balances { get; set; }
    }

    /// <summary>
    /// One position row. PositionIndex is a string, while TradeMode, RiskId and AdlRankIndicator
    /// are non-nullable int. Each slot binds only to its matching JSON token kind, and a missing
    /// int key reads as 0.
    /// </summary>
    public class Bybit_Position
    {
        [JsonPropertyName("positionIdx")] public string? PositionIndex { get; set; }

        [JsonPropertyName("tradeMode")] public int TradeMode { get; set; }

        [JsonPropertyName("riskId")] public int RiskId { get; set; }

        [JsonPropertyName("riskLimitValue")]
        public decimal? RiskLimitValue { get; set; }

        [JsonPropertyName("symbol")] public string? Symbol { get; set; }

        [JsonPropertyName("side")] public string? Side { get; set; }

        [JsonPropertyName("size")]
        public decimal? Size { get; set; }

        [JsonPropertyName("entryPrice")]
        public decimal? EntryPrice { get; set; }

        [JsonPropertyName("avgPrice")]
        public decimal? AvgPrice { get; set; }

        [JsonPropertyName("leverage")]
        public decimal? Leverage { get; set; }

        [JsonPropertyName("positionValue")]
        public decimal? PositionValue { get; set; }

        [JsonPropertyName("positionBalance")]
        public decimal? PositionBalance { get; set; }

        [JsonPropertyName("markPrice")]
        public decimal? MarkPrice { get; set; }

        [JsonPropertyName("positionIM")]
        public decimal? PositionIM { get; set; }

        [JsonPropertyName("positionMM")]
        public decimal? PositionMM { get; set; }

        [JsonPropertyName("takeProfit")]
        public decimal? TakeProfit { get; set; }

        [JsonPropertyName("stopLoss")]
        public decimal? StopLoss { get; set; }

        [JsonPropertyName("trailingStop")]
        public decimal? TrailingStop { get; set; }

        [JsonPropertyName("unrealisedPnl")]
        public decimal? UnrealisedPnl { get; set; }

        [JsonPropertyName("cumRealisedPnl")]
        public decimal? CumRealisedPnl { get; set; }

        [JsonPropertyName("createdTime")]
        public long? CreatedTime { get; set; }

        [JsonPropertyName("updatedTime")]
        public long? UpdatedTime { get; set; }

        [JsonPropertyName("tpslMode")] public string? TpslMode { get; set; }

        [JsonPropertyName("liqPrice")]
        public decimal? LiqPrice { get; set; }

        [JsonPropertyName("bustPrice")]
        public decimal? BustPrice { get; set; }

        [JsonPropertyName("category")] public string? Category { get; set; }

        [JsonPropertyName("positionStatus")] public string? PositionStatus { get; set; }

        [JsonPropertyName("adlRankIndicator")] public int AdlRankIndicator { get; set; }
    }

    /// <summary>
    /// Order snapshot. Prices and quantities are decimal?, while flag-like fields such as
    /// reduceOnly, triggerDirection and positionIdx stay strings, so checks on them are text
    /// comparisons.
    /// </summary>
    public class Bybit_Order
    {
        [JsonPropertyName("symbol")] public string? Symbol { get; set; }

        [JsonPropertyName("orderId")] public string? OrderId { get; set; }

        [JsonPropertyName("side")] public string? Side { get; set; }

        [JsonPropertyName("orderType")] public string? OrderType { get; set; }

        [JsonPropertyName("cancelType")] public string? CancelType { get; set; }

        [JsonPropertyName("price")]
        public decimal? Price { get; set; }

        [JsonPropertyName("qty")]
        public decimal? Quantity { get; set; }

        [JsonPropertyName("orderIv")] public string? OrderIv { get; set; }

        [JsonPropertyName("timeInForce")] public string? TimeInForce { get; set; }

        [JsonPropertyName("orderStatus")]
        public string? OrderStatus { get; set; }

        [JsonPropertyName("orderLinkId")] public string? OrderLinkId { get; set; }

        [JsonPropertyName("lastPriceOnCreated")]
        public decimal? LastPriceOnCreated { get; set; }

        [JsonPropertyName("reduceOnly")] public string? ReduceOnly { get; set; }

        [JsonPropertyName("leavesQty")]
        public decimal? LeavesQty { get; set; }

        [JsonPropertyName("leavesValue")]
        public decimal? LeavesValue { get; set; }

        [JsonPropertyName("cumExecQty")]
        public decimal? CumulativeExecutedQuantity { get; set; }

        [JsonPropertyName("cumExecValue")]
        public decimal? CumulativeExecutedValue { get; set; }

        [JsonPropertyName("avgPrice")]
        public decimal? AveragePrice { get; set; }

        [JsonPropertyName("blockTradeId")] public string? BlockTradeId { get; set; }

        [JsonPropertyName("positionIdx")] public string? PositionIndex { get; set; }

        [JsonPropertyName("cumExecFee")]
        public decimal? CumulativeExecutedFee { get; set; }

        [JsonPropertyName("createdTime")]
        public long? CreatedTime { get; set; }

        [JsonPropertyName("updatedTime")]
        public long? UpdatedTime { get; set; }

        [JsonPropertyName("rejectReason")] public string? RejectReason { get; set; }

        [JsonPropertyName("stopOrderType")] public string? StopOrderType { get; set; }

        [JsonPropertyName("tpslMode")] public string? TpslMode { get; set; }

        [JsonPropertyName("triggerPrice")]
        public decimal? TriggerPrice { get; set; }

        [JsonPropertyName("takeProfit")]
        public decimal? TakeProfit { get; set; }

        [JsonPropertyName("stopLoss")]
        public decimal? StopLoss { get; set; }

        [JsonPropertyName("tpTriggerBy")] public string? TpTriggerBy { get; set; }

        [JsonPropertyName("slTriggerBy")] public string? SlTriggerBy { get; set; }

        [JsonPropertyName("tpLimitPrice")]
        public decimal? TpLimitPrice { get; set; }

        [JsonPropertyName("slLimitPrice")]
        public decimal? SlLimitPrice { get; set; }

        [JsonPropertyName("triggerDirection")] public string? TriggerDirection { get; set; }

        [JsonPropertyName("triggerBy")] public string? TriggerBy { get; set; }

        /// <summary>
        /// CloseOnTrigger is bool?, unlike the string ReduceOnly, so the two flag-like fields need
        /// different handling when read.
        /// </summary>
        [JsonPropertyName("closeOnTrigger")] public bool? CloseOnTrigger { get; set; }

        [JsonPropertyName("category")] public string? Category { get; set; }

        [JsonPropertyName("placeType")] public string? PlaceType { get; set; }

        [JsonPropertyName("smpType")] public string? SmpType { get; set; }

        [JsonPropertyName("smpGroup")] public string? SmpGroup { get; set; }

        [JsonPropertyName("smpOrderId")] public string? SmpOrderId { get; set; }

        [JsonPropertyName("feeCurrency")] public string? FeeCurrency { get; set; }

        /// <summary>
        /// JsonIgnore keeps SyncHelper attached to the order in memory only. Serializing or
        /// deserializing an order never touches it.
        /// </summary>
        [JsonIgnore] public SWSyncHelper? SyncHelper { get; set; }
    }

    /// <summary>
    /// One fill. IsMaker, ExecTime and Seq are non-nullable, so missing keys read as false or 0,
    /// and a JSON null for them throws. IsLeverage and ClosedSize are strings, not numbers.
    /// </summary>
    public class Bybit_Execution
    {
        [JsonPropertyName("category")] public string? Category { get; set; }

        [JsonPropertyName("symbol")] public string? Symbol { get; set; }

        [JsonPropertyName("execFee")]
        public decimal? ExecFee { get; set; }

        [JsonPropertyName("execId")] public string? ExecId { get; set; }

        [JsonPropertyName("execPrice")]
        public decimal? ExecPrice { get; set; }

        [JsonPropertyName("execQty")]
        public decimal? ExecQty { get; set; }

        [JsonPropertyName("execType")] public string? ExecType { get; set; }

        [JsonPropertyName("execValue")]
        public decimal? ExecValue { get; set; }

        [JsonPropertyName("isMaker")] public bool IsMaker { get; set; }

        [JsonPropertyName("feeRate")]
        public decimal? FeeRate { get; set; }

        [JsonPropertyName("tradeIv")]
        public decimal? TradeIv { get; set; }

        [JsonPropertyName("markIv")]
        public decimal? MarkIv { get; set; }

        [JsonPropertyName("blockTradeId")] public string? BlockTradeId { get; set; }

        [JsonPropertyName("markPrice")]
        public decimal? MarkPrice { get; set; }

        [JsonPropertyName("indexPrice")]
        public decimal? IndexPrice { get; set; }

        [JsonPropertyName("underlyingPrice")]
        public decimal? UnderlyingPrice { get; set; }

        [JsonPropertyName("leavesQty")]
        public decimal? LeavesQty { get; set; }

        [JsonPropertyName("orderId")] public string? OrderId { get; set; }

        [JsonPropertyName("orderLinkId")] public string? OrderLinkId { get; set; }

        [JsonPropertyName("orderPrice")]
        public decimal? OrderPrice { get; set; }

        [JsonPropertyName("orderQty")]
        public decimal? OrderQty { get; set; }

        [JsonPropertyName("orderType")] public string? OrderType { get; set; }

        [JsonPropertyName("stopOrderType")] public string? StopOrderType { get; set; }

        [JsonPropertyName("side")] public string? Side { get; set; }

        [JsonPropertyName("execTime")]
        public long ExecTime { get; set; }

        [JsonPropertyName("isLeverage")] public string? IsLeverage { get; set; }

        [JsonPropertyName("closedSize")] public string? ClosedSize { get; set; }

        [JsonPropertyName("seq")] public long Seq { get; set; }
    }

    public class Bybit_Order_Cancellation_Result
    {
        [JsonPropertyName("result")] public Bybit_PlaceOrCancelOrder_Response Result { get; set; }
    }

    /// <summary>
    /// Place and cancel replies share this shape. Only orderId and orderLinkId are read, and either
    /// may be null.
    /// </summary>
    public class Bybit_PlaceOrCancelOrder_Response
    {
        [JsonPropertyName("orderId")] public string? OrderId { get; set; }

        [JsonPropertyName("orderLinkId")] public string? OrderLinkId { get; set; }
    }

    /// <summary>
    /// Narrows Side and OrderType from string to the Bybit_Side and Bybit_Order_Type enums using
    /// new, which hides rather than overrides. Code holding the object as a Bybit_Order reads the
    /// base string properties, which are separate storage and stay null unless set. No converter
    /// attribute appears here, so whether the enums are written as names or numbers depends on the
    /// serializer options.
    /// </summary>
    public class Bybit_PlaceOrder : Bybit_Order
    {
        [JsonPropertyName("side")] public new Bybit_Side Side { get; set; }

        [JsonPropertyName("orderType")] public new Bybit_Order_Type OrderType { get; set; }
    }

    /// <summary>
    /// Has no JSON attributes, so both its key names and its enum form come from the serializer
    /// options. By default that means the C# names and integer enum values.
    /// </summary>
    public class Bybit_Transfer
    {
        public Bybit_AccountType FromAccount { get; set; }

        public Bybit_AccountType ToAccount { get; set; }
    }

    public class Bybit_Internal_Transfer
    {
        [JsonPropertyName("transferId")] public string? TransferId { get; set; }

        [JsonPropertyName("coin")] public string? Coin { get; set; }

        /// <summary>
        /// Amount is a string, so its text passes through unchanged with no decimal parsing or
        /// formatting.
        /// </summary>
        [JsonPropertyName("amount")] public string? Amount { get; set; }

        [JsonPropertyName("fromAccountType")]
        [JsonConverter(typeof(JsonStringEnumConverter<Bybit_AccountType>))]
        public Bybit_AccountType FromAccountType { get; set; }

        [JsonPropertyName("toAccountType")]
        [JsonConverter(typeof(JsonStringEnumConverter<Bybit_AccountType>))]
        public Bybit_AccountType ToAccountType { get; set; }
    }

    /// <summary>
    /// Adds the two member ids to the internal transfer shape. The inherited transfer id, coin,
    /// amount and account-type fields serialize alongside them.
    /// </summary>
    public class Bybit_Universal_Transfer : Bybit_Internal_Transfer
    {
        [JsonPropertyName("fromMemberId")] public string? FromMemberId { get; set; }

        [JsonPropertyName("toMemberId")] public string? ToMemberId { get; set; }
    }

    /// <summary>
    /// Result-only wrapper. The transfer reply is reduced to the transferId in
    /// Bybit_Transfer_Results.
    /// </summary>
    public class Bybit_Transfer_Result
    {
        [JsonPropertyName("result")] public Bybit_Transfer_Results Result { get; set; }
    }

    public class Bybit_Transfer_Results
    {
        [JsonPropertyName("transferId")] public string? TransferId { get; set; }
    }

    public class Bybit_SubMemberList_Result
    {
        [JsonPropertyName("result")] public Bybit_SubMemberList Result { get; set; }
    }

    /// <summary>
    /// Two id lists, each declared non-nullable yet null when its key is absent, since neither has
    /// an initializer.
    /// </summary>
    public class Bybit_SubMemberList
    {
        [JsonPropertyName("subMemberIds")] public List<string?> SubMemberIds { get; set; }

        [JsonPropertyName("transferableSubMemberIds")]
        public List<string?> TransferableSubMemberIds { get; set; }
    }

    public class Bybit_SubMembers_Result
    {
        [JsonPropertyName("result")] public Bybit_SubMembers Result { get; set; }
    }

    /// <summary>
    /// Only the subMembers list is read. It follows the same null-when-absent rule as the other
    /// uninitialized lists.
    /// </summary>
    public class Bybit_SubMembers
    {
        [JsonPropertyName("subMembers")] public List<Bybit_SubMember> SubMembers { get; set; }
    }
}
