/*
 * Defines the data shapes for Binance coin-margined futures, portfolio-margin accounts and
 * options: REST replies, an order-placement request and user-data stream events, each bound to
 * JSON through System.Text.Json attributes. None of the types has behavior beyond storing
 * properties, except that Binance_PM_PositionInfo routes two alternate JSON keys into its public
 * properties through private setters. The types nest into one another: account detail holds lists
 * of assets and positions, an options stream event holds lists of balances, positions and order
 * updates, and each options order update holds fill entries. Nullable decimals keep a missing key
 * apart from a real zero by leaving it null. Non-nullable numbers and booleans fall back to 0 or
 * false when their key is missing.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Models.EngineModels;
using MessagePack;
#nullable disable
#pragma warning disable CS8618 // Non-nullable field is uninitialized.

namespace MITEVEX.Engine.Exchanges.Binance
{
    /// <summary>
    /// One position row from a coin-margined positions reply. Every price and amount is a nullable
    /// decimal, so a key missing from the payload stays null, while UpdateTime falls back to 0.
    /// </summary>
    public class Binance_Coin_Margined_Position
    {
        /// <summary>
        /// The serializer ignores this property in both directions. It is null after
        /// deserialization until code assigns it, and it is never written out.
        /// </summary>
        [JsonIgnore]
        public DateTime? RestRequestTimeUTC {get;set;}
        
        [JsonPropertyName("symbol")]
        public string? Symbol {get;set;}
        
        [JsonPropertyName("positionAmt")]
        public decimal? PositionAmount {get;set;}
        
        [JsonPropertyName("entryPrice")]
        public decimal? EntryPrice {get;set;}
        
        [JsonPropertyName("markPrice")]
        public decimal? MarkPrice {get;set;}

        [JsonPropertyName("unRealizedProfit")]
        public decimal? UnRealizedProfit {get;set;}

        [JsonPropertyName("liquidationPrice")]
        public decimal? LiquidationPrice {get;set;}

        [JsonPropertyName("leverage")]
        public decimal? Leverage {get;set;}

        [JsonPropertyName("maxQty")]
        public decimal? MaxQty {get;set;}
        
        [JsonPropertyName("marginType")]
        public string? MarginType {get;set;}

        [JsonPropertyName("isolatedMargin")]
        public decimal? IsolatedMargin {get;set;}

        [JsonPropertyName("isAutoAddMargin")]
        public string? IsAutoAddMargin {get;set;}

        [JsonPropertyName("positionSide")]
        public string? PositionSide {get;set;}

        [JsonPropertyName("notionalValue")]
        public decimal? NotionalValue {get;set;}

        [JsonPropertyName("isolatedWallet")]
        public decimal? IsolatedWallet {get;set;}

        /// <summary>
        /// This is a plain long, so a position without updateTime reads as 0 rather than null.
        /// Check for 0 before using it as a time value.
        /// </summary>
        [JsonPropertyName("updateTime")]
        public long UpdateTime {get;set;}
    }
    /// <summary>
    /// Binds the reply to a coin-margined order call. It carries both the order fields and the
    /// code/msg pair, so one type can hold either an accepted order or a rejection body.
    /// </summary>
    public class Binance_Coin_Margined_Order
    {
        /// <summary>
        /// OrderId, Time and UpdateTime are plain longs, and ReduceOnly, ClosePosition and
        /// PriceProtect are plain bools. In a rejection body that lacks them, they read as 0 and
        /// false rather than null.
        /// </summary>
        [JsonPropertyName("orderId")]
        public long OrderId {get;set;}
        
        [JsonPropertyName("symbol")]
        public string? Symbol {get;set;}
        
        [JsonPropertyName("status")]
        public string? Status {get;set;}
        
        [JsonPropertyName("clientOrderId")]
        public string? ClientOrderId {get;set;}
        
        [JsonPropertyName("price")]
        public decimal? Price {get;set;}
        
        [JsonPropertyName("priceRate")]
        public decimal? PriceRate {get;set;}
        
        [JsonPropertyName("activatePrice")]
        public decimal? ActivatePrice {get;set;}
        
        [JsonPropertyName("avgPrice")]
        public decimal? AvgPrice {get;set;}
        
        [JsonPropertyName("origQty")]
        public decimal? OrigQty {get;set;}
        
        [JsonPropertyName("executedQty")]
        public decimal? ExecutedQty {get;set;}
        
        [JsonPropertyName("cumBase")]
        public decimal? CumBase {get;set;}
        
        [JsonPropertyName("timeInForce")]
        public string? TimeInForce {get;set;}
        
        [JsonPropertyName("type")]
        public string? Type {get;set;}
        
        [JsonPropertyName("reduceOnly")]
        public bool ReduceOnly {get;set;}
        
        [JsonPropertyName("closePosition")]
        public bool ClosePosition {get;set;}
        
        [JsonPropertyName("side")]
        public string? Side {get;set;}
        
        [JsonPropertyName("positionSide")]
        public string? PositionSide {get;set;}

        [JsonPropertyName("stopPrice")]
        public decimal? StopPrice {get;set;}

        [JsonPropertyName("workingType")]
        public string? WorkingType {get;set;}

        [JsonPropertyName("priceProtect")]
        public bool PriceProtect {get;set;}

        [JsonPropertyName("origType")]
        public string? OrigType {get;set;}

        [JsonPropertyName("time")]
        public long Time {get;set;}

        [JsonPropertyName("updateTime")]
        public long UpdateTime {get;set;}
        
        //If order was rejected
        [JsonPropertyName("code")]
        public long Code {get;set;}

        /// <summary>
        /// When the body has no code key, Code stays 0 and Msg stays null. A nonzero Code is
        /// therefore what separates a rejection body from an order body.
        /// </summary>
        [JsonPropertyName("msg")]
        public string? Msg {get;set;}
    }
    /// <summary>
    /// Holds the reply to a cancellation: the order identifiers plus the same code/msg pair. Code
    /// stays 0 when its key is absent.
    /// </summary>
    public class Binance_Cancellation_Response
    {
        [JsonPropertyName("orderId")]
        public string? OrderId {get;set;}

        [JsonPropertyName("clientOrderId")]
        public string? ClientOrderId {get;set;}
        
        [JsonPropertyName("code")]
        public long Code {get;set;}

        [JsonPropertyName("msg")]
        public string? Msg {get;set;}
    }

    /// <summary>
    /// One entry of a funding-rate history list. FundingRate is non-nullable, so a missing rate
    /// reads as 0 and looks the same as a genuine zero rate.
    /// </summary>
    public class Binance_CoinMargined_FundingRateHistory
    {
        [JsonPropertyName("symbol")]
        public string? Symbol {get;set;}

        [JsonPropertyName("fundingRate")]
        public decimal FundingRate {get;set;}

        [JsonPropertyName("fundingTime")]
        public long FundingTime {get;set;}
    }

    /// <summary>
    /// Portfolio-margin account summary. All monetary fields are nullable, so a missing key is kept
    /// as null, and AccountStatus holds the raw text from the payload.
    /// </summary>
    public class Binance_PM_AccountInfo
    {
        [JsonPropertyName("uniMMR")]
        public decimal? UniMMR {get;set;}
        
        [JsonPropertyName("accountEquity")]
        public decimal? AccountEquity {get;set;}
        
        [JsonPropertyName("actualEquity")]
        public decimal? ActualEquity {get;set;}

        [JsonPropertyName("accountInitialMargin")]
        public decimal? AccountInitialMargin {get;set;}

        [JsonPropertyName("accountMaintMargin")]
        public decimal? AccountMaintMargin {get;set;}

        [JsonPropertyName("accountStatus")]
        public string? AccountStatus {get;set;}
        
        [JsonPropertyName("virtualMaxWithdrawAmount")]
        public decimal? VirtualMaxWithdrawAmount {get;set;}

        [JsonPropertyName("totalAvailableBalance")]
        public decimal? TotalAvailableBalance {get;set;}

        [JsonPropertyName("totalMarginOpenLoss")]
        public decimal? TotalMarginOpenLoss {get;set;}

        [JsonPropertyName("updateTime")]
        public long UpdateTime {get;set;}
    }

    /// <summary>
    /// Portfolio-margin account detail that groups per-asset figures and positions. Both lists are
    /// null, not empty, when the payload lacks them, so iterate them only after a null check.
    /// </summary>
    public class Binance_PM_AccountDetail
    {
        /// <summary>
        /// As on the position type, the serializer skips this property, so it records nothing
        /// unless it is set after the response is parsed.
        /// </summary>
        [JsonIgnore]
        public DateTime? RestRequestTimeUTC {get;set;}
        
        [JsonPropertyName("tradeGroupId")]
        public long TradeGroupId {get;set;}
        
        [JsonPropertyName("assets")]
        public List<Binance_PM_AccountAsset>? Assets {get;set;}

        /// <summary>
        /// Reuses Binance_PM_PositionInfo, which carries both groups of position keys. A USD-M
        /// position and a coin-margined position bind into the same element type, and the fields a
        /// payload does not send stay null.
        /// </summary>
        [JsonPropertyName("positions")]
        public List<Binance_PM_PositionInfo>? Positions {get;set;}
    }

    /// <summary>
    /// Per-asset margin figures as they appear inside Binance_PM_AccountDetail.Assets. Every amount
    /// is nullable, and UpdateTime falls back to 0.
    /// </summary>
    public class Binance_PM_AccountAsset
    {
        [JsonPropertyName("asset")]
        public string? Asset {get;set;}

        [JsonPropertyName("crossWalletBalance")]
        public decimal? CrossWalletBalance {get;set;}

        [JsonPropertyName("crossUnPnl")]
        public decimal? CrossUnPnl {get;set;}

        [JsonPropertyName("maintMargin")]
        public decimal? MaintMargin {get;set;}

        [JsonPropertyName("initialMargin")]
        public decimal? InitialMargin {get;set;}

        [JsonPropertyName("positionInitialMargin")]
        public decimal? PositionInitialMargin {get;set;}

        [JsonPropertyName("openOrderInitialMargin")]
        public decimal? OpenOrderInitialMargin {get;set;}

        [JsonPropertyName("updateTime")]
        public long UpdateTime {get;set;}
    }

    /// <summary>
    /// Portfolio-margin balance for one asset, split into cross-margin, um and cm wallet figures.
    /// It is a separate type from Binance_PM_AccountAsset, and the detail type's Assets list does
    /// not use it.
    /// </summary>
    public class Binance_PM_Asset
    {
        [JsonPropertyName("asset")]
        public string? Asset {get;set;}

        [JsonPropertyName("totalWalletBalance")]
        public decimal? TotalWalletBalance {get;set;}

        [JsonPropertyName("crossMarginAsset")]
        public decimal? CrossMarginAsset {get;set;}

        [JsonPropertyName("crossMarginBorrowed")]
        public decimal? CrossMarginBorrowed {get;set;}

        [JsonPropertyName("crossMarginFree")]
        public decimal? CrossMarginFree {get;set;}

        [JsonPropertyName("crossMarginInterest")]
        public decimal? CrossMarginInterest {get;set;}

        [JsonPropertyName("crossMarginLocked")]
        public decimal? CrossMarginLocked {get;set;}

        [JsonPropertyName("umWalletBalance")]
        public decimal? UmWalletBalance {get;set;}

        [JsonPropertyName("umUnrealizedPNL")]
        public decimal? UmUnrealizedPNL {get;set;}

        [JsonPropertyName("cmWalletBalance")]
        public decimal? CmWalletBalance {get;set;}

        [JsonPropertyName("cmUnrealizedPNL")]
        public decimal? CmUnrealizedPNL {get;set;}

        [JsonPropertyName("updateTime")]
        public long UpdateTime {get;set;}
    }

    /// <summary>
    /// Position shape shared by both groups of portfolio-margin position keys, which land in one
    /// object. Any key the payload does not send leaves its property null, or 0 for UpdateTime.
    /// </summary>
    public class Binance_PM_PositionInfo
    {
        [JsonIgnore]
        public DateTime? RestRequestTimeUTC {get;set;}

        //Used by USD-M
        [JsonPropertyName("symbol")]
        public string? Symbol {get;set;}
        
        [JsonPropertyName("positionAmt")]
        public decimal? PositionAmount {get;set;}
        
        [JsonPropertyName("entryPrice")]
        public decimal? EntryPrice {get;set;}
        
        [JsonPropertyName("markPrice")]
        public decimal? MarkPrice {get;set;}
        
        /// <summary>
        /// Filled from unRealizedProfit here, and also from unrealizedProfit through the private
        /// setter further down. Both keys write into this one property.
        /// </summary>
        [JsonPropertyName("unRealizedProfit")]
        public decimal? UnrealizedProfit {get;set;}
        
        [JsonPropertyName("liquidationPrice")]
        public decimal? LiquidationPrice {get;set;}
        
        [JsonPropertyName("leverage")]
        public decimal? Leverage {get;set;}
        
        /// <summary>
        /// Private write-only property that the serializer may set because of JsonInclude. A
        /// maxNotionalValue key is copied into MaxNotional, so callers read one property whichever
        /// key name the payload used; for example, maxNotionalValue: 250000 leaves MaxNotional at
        /// 250000. With no getter, it adds nothing when the object is serialized.
        /// </summary>
        [JsonInclude]
        [JsonPropertyName("maxNotionalValue")]
        private decimal? _maxNotionalValue {set => MaxNotional = value;}
        
        [JsonPropertyName("positionSide")]
        public string? PositionSide {get;set;}
        
        [JsonPropertyName("notional")]
        public decimal? Notional {get;set;}

        [JsonPropertyName("updateTime")]
        public long UpdateTime {get;set;}
        
        //Used By CoinM
        [JsonPropertyName("maxQty")]
        public decimal? MaxQty {get;set;}

        [JsonPropertyName("notionalValue")]
        public decimal? NotionalValue {get;set;}

        [JsonPropertyName("initialMargin")]
        public decimal? InitialMargin {get;set;}

        [JsonPropertyName("maintMargin")]
        public decimal? MaintMargin {get;set;}

        /// <summary>
        /// Forwards the lower-case unrealizedProfit key into UnrealizedProfit, the same way
        /// _maxNotionalValue forwards its key. This key and unRealizedProfit differ only in case,
        /// so keeping them apart relies on case-sensitive name matching. If both appeared in one
        /// payload, the one parsed later would overwrite the other.
        /// </summary>
        [JsonInclude]
        [JsonPropertyName("unrealizedProfit")]
        private decimal? _unrealizedProfit {set => UnrealizedProfit = value;}

        [JsonPropertyName("positionInitialMargin")]
        public decimal? PositionInitialMargin {get;set;}

        [JsonPropertyName("openOrderInitialMargin")]
        public decimal? OpenOrderInitialMargin {get;set;}

        /// <summary>
        /// Also filled directly from a maxNotional key. If both maxNotional and maxNotionalValue
        /// are present, the key that comes later in the payload sets the final value.
        /// </summary>
        [JsonPropertyName("maxNotional")]
        public decimal? MaxNotional {get;set;}

        [JsonPropertyName("breakEvenPrice")]
        public decimal? BreakEvenPrice {get;set;}
    }

    /// <summary>
    /// Portfolio-margin order record. Ids, times, StrategyId and GoodTillDate are plain longs, and
    /// the flags are plain bools, so missing keys read as 0 or false. Prices and quantities are
    /// nullable decimals and stay null when absent.
    /// </summary>
    public class Binance_PM_Order
    {
        [JsonPropertyName("symbol")]
        public string? Symbol {get;set;}

        [JsonPropertyName("avgPrice")]
        public decimal? AvgPrice {get;set;}

        [JsonPropertyName("clientOrderId")]
        public string? ClientOrderId {get;set;}

        [JsonPropertyName("cumQuote")]
        public decimal? CumQuote {get;set;}

        [JsonPropertyName("executedQty")]
        public decimal? ExecutedQty {get;set;}

        [JsonPropertyName("orderId")]
        public long OrderId {get;set;}

        [JsonPropertyName("origQty")]
        public decimal? OrigQty {get;set;}

        [JsonPropertyName("origType")]
        public string? OrigType {get;set;}

        [JsonPropertyName("price")]
        public decimal? Price {get;set;}

        [JsonPropertyName("reduceOnly")]
        public bool ReduceOnly {get;set;}

        [JsonPropertyName("side")]
        public string? Side {get;set;}

        [JsonPropertyName("positionSide")]
        public string? PositionSide {get;set;}

        [JsonPropertyName("status")]
        public string? Status {get;set;}

        [JsonPropertyName("time")]
        public long Time {get;set;}

        [JsonPropertyName("timeInForce")]
        public string? TimeInForce {get;set;}

        [JsonPropertyName("type")]
        public string? Type {get;set;}

        [JsonPropertyName("updateTime")]
        public long UpdateTime {get;set;}

        [JsonPropertyName("selfTradePreventionMode")]
        public string? SelfTradePreventionMode {get;set;}

        [JsonPropertyName("goodTillDate")]
        public long GoodTillDate {get;set;}

        [JsonPropertyName("newClientStrategyId")]
        public string? NewClientStrategyId {get;set;}

        [JsonPropertyName("strategyId")]
        public long StrategyId {get;set;}

        [JsonPropertyName("strategyStatus")]
        public string? StrategyStatus {get;set;}

        [JsonPropertyName("strategyType")]
        public string? StrategyType {get;set;}

        [JsonPropertyName("stopPrice")]
        public decimal? StopPrice {get;set;}

        [JsonPropertyName("activatePrice")]
        public decimal? ActivatePrice {get;set;}

        [JsonPropertyName("priceRate")]
        public decimal? PriceRate {get;set;}

        [JsonPropertyName("bookTime")]
        public long BookTime {get;set;}

        [JsonPropertyName("workingType")]
        public string? WorkingType {get;set;}

        [JsonPropertyName("priceProtect")]
        public bool PriceProtect {get;set;}

        [JsonPropertyName("cumQty")]
        public decimal? CumQty {get;set;}
    }

    /// <summary>
    /// Order-placement parameters. Quantity, GoodTillDate, RecvWindow and Timestamp are
    /// non-nullable, so an unset one holds 0 rather than being absent. ReduceOnly, Price and the
    /// string fields can be left null, and whether a null is written or dropped depends on the
    /// serializer options used.
    /// </summary>
    public class Binance_PM_PlaceOrder
    {
        [JsonPropertyName("symbol")]
        public string? Symbol {get;set;}

        [JsonPropertyName("side")]
        public string? Side {get;set;}
        
        [JsonPropertyName("positionSide")]
        public string? PositionSide {get;set;}
        
        [JsonPropertyName("type")]
        public string? Type {get;set;}
        
        [JsonPropertyName("timeInForce")]
        public string? TimeInForce {get;set;}
        
        [JsonPropertyName("quantity")]
        public decimal Quantity {get;set;}

        [JsonPropertyName("reduceOnly")]
        public bool? ReduceOnly {get;set;}

        [JsonPropertyName("price")]
        public decimal? Price {get;set;}
        
        [JsonPropertyName("newClientOrderId")]
        public string? NewClientOrderId {get;set;}
        
        [JsonPropertyName("newOrderRespType")]
        public string? NewOrderRespType {get;set;}

        [JsonPropertyName("selfTradePreventionMode")]
        public string? SelfTradePreventionMode {get;set;}
        
        [JsonPropertyName("goodTillDate")]
        public long GoodTillDate {get;set;}
        
        [JsonPropertyName("recvWindow")]
        public long RecvWindow {get;set;}
        
        [JsonPropertyName("timestamp")]
        public long Timestamp {get;set;}
        
        /// <summary>
        /// Excluded from JSON, so it travels with the request object in memory without becoming an
        /// order parameter.
        /// </summary>
        [JsonIgnore]
        public SWSyncHelper SyncHelper {get;set;}
    }

    public class Binance_PM_UserData_Update
    {
        //Generic
        [JsonPropertyName("e")]
        public string EventType {get;set;}
        /// <summary>
        /// The keys e and E, and the key fs, map to different properties. The e and E pair differs
        /// only in case, so correct binding depends on case-sensitive name matching, which is the
        /// System.Text.Json default.
        /// </summary>
        [JsonPropertyName("fs")]
        public string EventBusinessUnit {get;set;}
        /// <summary>
        /// EventTime and TransactionTime are longs, so either one missing from the event reads as
        /// 0.
        /// </summary>
        [JsonPropertyName("E")]
        public long EventTime {get;set;}
        [JsonPropertyName("T")]
        public long TransactionTime {get;set;}
        [JsonPropertyName("i")]
        public string AccountAlias {get;set;}

        //Event Specific
        [JsonPropertyName("a")]
        public Binance_Futures_Balance_And_Position_Update BalanceAndPositionUpdate {get;set;}

        /// <summary>
        /// Only the nested objects present in a given event are set. BalanceAndPositionUpdate or
        /// OrderUpdate stays null when its key is absent, so a handler must check for null on the
        /// one it needs.
        /// </summary>
        [JsonPropertyName("o")]
        public Binance_Futures_Order_Update OrderUpdate {get;set;}
    }

    /// <summary>
    /// Options user-data stream event. The three lists start empty, so an event that omits B, P or
    /// o still gives an empty list to loop over; only an explicit JSON null would replace one with
    /// null.
    /// </summary>
    public class Binance_Options_User_Data_Update
    {
        [JsonPropertyName("e")]
        public string EventType {get;set;}
        [JsonPropertyName("E")]
        public long EventTime {get;set;}
        [JsonPropertyName("B")]
        public List<Binance_Options_Balances> Balances {get;set;} = new List<Binance_Options_Balances>();
        [JsonPropertyName("P")]
        public List<Binance_Options_Position> Positions {get;set;} = new List<Binance_Options_Position>();
        [JsonPropertyName("o")]
        public List<Binance_Options_Order_Update> OrderUpdates {get;set;} = new List<Binance_Options_Order_Update>();
    }

    /// <summary>
    /// One balance entry of an options stream event. Every value is a nullable decimal and is null
    /// when its key is absent, and the properties d, t, g and v keep their key letters as names.
    /// </summary>
    public class Binance_Options_Balances
    {
        [JsonPropertyName("b")]
        public decimal? Balance {get;set;}
        
        [JsonPropertyName("m")]
        public decimal? PositionValue {get;set;}
        
        [JsonPropertyName("u")]
        public decimal? UnrealizedPNL {get;set;}
        
        [JsonPropertyName("U")]
        public decimal? UnrealizedPNLSeller {get;set;}
        
        [JsonPropertyName("o")]
        public decimal? OrderMargin {get;set;}
        
        [JsonPropertyName("p")]
        public decimal? PositionMargin {get;set;}
        
        [JsonPropertyName("r")]
        public decimal? ReduceMargin {get;set;}
        
        [JsonPropertyName("M")]
        public decimal? MaintenanceMargin {get;set;}
        
        [JsonPropertyName("d")]
        public decimal? d {get;set;}

        [JsonPropertyName("t")]
        public decimal? t {get;set;}

        [JsonPropertyName("g")]
        public decimal? g {get;set;}

        [JsonPropertyName("v")]
        public decimal? v {get;set;}
    }

    /// <summary>
    /// One options position from the stream. Only Symbol is a reference type; the amounts are
    /// nullable decimals that stay null when their keys are missing.
    /// </summary>
    public class Binance_Options_Position
    {
        [JsonPropertyName("S")]
        public string Symbol {get;set;}
        
        [JsonPropertyName("c")]
        public decimal? NumberOfCurrentPositions {get;set;}
        
        [JsonPropertyName("r")]
        public decimal? NumberOfPositionsThatCanBeReduced {get;set;}
        
        [JsonPropertyName("p")]
        public decimal? PositionValue {get;set;}
        
        [JsonPropertyName("A")]
        public decimal? AverageEntryPrice {get;set;}
    }

    /// <summary>
    /// Options order change from the stream. Unlike the futures types, its numeric fields are
    /// non-nullable, so a missing price, quantity, fee or status reads as 0 and cannot be told
    /// apart from a real zero.
    /// </summary>
    public class Binance_Options_Order_Update
    {
        [JsonPropertyName("T")]
        public long TradeTime {get;set;}

        [JsonPropertyName("oid")]
        public string Id {get;set;}

        [JsonPropertyName("S")]
        public string Symbol {get;set;}

        [JsonPropertyName("cid")]
        public string ClientOrderId {get;set;}

        [JsonPropertyName("p")]
        public decimal Price {get;set;}

        [JsonPropertyName("q")]
        public decimal Quantity {get;set;}

        [JsonPropertyName("stp")]
        public decimal SelfTradePrevention {get;set;}
        
        [JsonPropertyName("r")]
        public bool ReduceOnly {get;set;}
        
        [JsonPropertyName("c")]
        public bool TemporarilyUnused {get;set;}
        
        /// <summary>
        /// Status is kept as the raw integer from s. Lower-case s and upper-case S (Symbol) are
        /// separate keys within this object.
        /// </summary>
        [JsonPropertyName("s")]
        public int Status {get;set;}
        
        /// <summary>
        /// Within an order update, e binds ExecutedQuantity. The same letter means EventType only
        /// on the enclosing event object, because each class maps its own keys.
        /// </summary>
        [JsonPropertyName("e")]
        public decimal ExecutedQuantity {get;set;}

        [JsonPropertyName("ec")]
        public decimal ExecutedAmount {get;set;}

        [JsonPropertyName("f")]
        public decimal Fee {get;set;}

        /// <summary>
        /// Null when fi is absent, since no empty default is assigned here, unlike the lists on the
        /// enclosing event.
        /// </summary>
        [JsonPropertyName("fi")]
        public List<Binance_Options_Order_FillInfo> FillInfo {get;set;}
    }

    /// <summary>
    /// One fill of an options order. Maker is kept as the int sent in m and is not converted to a
    /// bool.
    /// </summary>
    public class Binance_Options_Order_FillInfo
    {
        [JsonPropertyName("t")]
        public string TradeId {get;set;}

        [JsonPropertyName("p")]
        public decimal Price {get;set;}

        [JsonPropertyName("m")]
        public int Maker {get;set;}

        [JsonPropertyName("q")]
        public decimal Quantity {get;set;}

        [JsonPropertyName("T")]
        public long TradeTime {get;set;}
    }

    /// <summary>
    /// Generic envelope for options REST replies, with code and msg beside a data payload whose
    /// shape is chosen by T. For example,
    /// Binance_Options_Response_Base&lt;List&lt;Binance_Options_Account_Asset_Information&gt;&gt;
    /// would carry a list of per-currency balances. Code falls back to 0 and Data to the default of
    /// T when their keys are absent.
    /// </summary>
    public class Binance_Options_Response_Base<T>
    {
        [JsonPropertyName("code")]
        public long Code {get;set;}

        [JsonPropertyName("msg")]
        public string Message {get;set;}

        [JsonPropertyName("data")]
        public T Data {get;set;}
    }

    /// <summary>
    /// Per-currency options account balance with nullable amounts. As on the other REST models, the
    /// serializer skips RestRequestTimeUTC, so it holds a value only if one is assigned after
    /// parsing.
    /// </summary>
    public class Binance_Options_Account_Asset_Information
    {
        [JsonIgnore]
        public DateTime? RestRequestTimeUTC {get;set;}
        
        [JsonPropertyName("currency")]
        public string Currency {get;set;}

        [JsonPropertyName("equity")]
        public decimal? Equity {get;set;}

        [JsonPropertyName("available")]
        public decimal? Available {get;set;}

        [JsonPropertyName("orderMargin")]
        public decimal? OrderMargin {get;set;}

        [JsonPropertyName("positionMargin")]
        public decimal? PositionMargin {get;set;}

        [JsonPropertyName("unrealizedPNL")]
        public decimal? UnrealizedPNL {get;set;}

        [JsonPropertyName("balance")]
        public decimal? Balance {get;set;}
    }
}
