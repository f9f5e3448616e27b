using System.Text.Json.Serialization;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public enum BitgetRateLimitRule
    {
        IP,
        UserID,
    }

    /// <summary>
    /// GET /api/v2/spot/account/info.
    /// </summary>
    public class Bitget_Account_Configuration
    {
        [JsonPropertyName("userId")]
        public string AccountId { get; set; }
        [JsonPropertyName("inviterId")]
        public string InviterId { get; set; }
        [JsonPropertyName("parentId")]
        public string ParentId { get; set; }
        [JsonPropertyName("traderType")]
        public string TraderType { get; set; }
        [JsonPropertyName("channelCode")]
        public string ChannelCode { get; set; }
        [JsonPropertyName("authorities")]
        public List<string> Authorities { get; set; }
        [JsonPropertyName("ips")]
        public string Ips { get; set; }
        [JsonPropertyName("regisTime")]
        public long RegisTime { get; set; }
    }

    /// <summary>
    /// GET /api/v2/mix/account/account.
    /// </summary>
    public class Bitget_Margin_Account_Configuration
    {
        [JsonPropertyName("marginCoin")]
        public string MarginCoin { get; set; }
        [JsonPropertyName("marginMode")]
        public string MarginMode { get; set; }
        [JsonPropertyName("posMode")]
        public string PosMode { get; set; }
        [JsonPropertyName("crossedMarginLeverage")]
        public decimal? CrossedMarginLeverage { get; set; }
        [JsonPropertyName("isolatedLongLever")]
        public decimal? IsolatedLongLever { get; set; }
        [JsonPropertyName("isolatedShortLever")]
        public decimal? IsolatedShortLever { get; set; }
        [JsonPropertyName("available")]
        public decimal? Available { get; set; }
        [JsonPropertyName("accountEquity")]
        public decimal? AccountEquity { get; set; }
    }

    public class Bitget_Place_Order
    {
        [JsonIgnore]
        public SWSyncHelper SyncHelper { get; set; }
        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }
        [JsonPropertyName("productType")]
        public string ProductType { get; set; }
        [JsonPropertyName("marginMode")]
        public string MarginMode { get; set; }
        [JsonPropertyName("marginCoin")]
        public string MarginCoin { get; set; }
        [JsonPropertyName("size")]
        public string Size { get; set; }
        [JsonPropertyName("price")]
        public string Price { get; set; }
        [JsonPropertyName("side")]
        public string Side { get; set; }
        [JsonPropertyName("tradeSide")]
        public string TradeSide { get; set; }
        [JsonPropertyName("orderType")]
        public string OrderType { get; set; }
        [JsonPropertyName("force")]
        public string Force { get; set; }
        [JsonPropertyName("clientOid")]
        public string ClientOid { get; set; }
        [JsonPropertyName("reduceOnly")]
        public string ReduceOnly { get; set; }
    }

    public class Bitget_Cancel_Order
    {
        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }
        [JsonPropertyName("productType")]
        public string ProductType { get; set; }
        [JsonPropertyName("marginCoin")]
        public string MarginCoin { get; set; }
        [JsonPropertyName("orderId")]
        public string OrderId { get; set; }
        [JsonPropertyName("clientOid")]
        public string ClientOrderId { get; set; }
        [JsonPropertyName("tpslType")]
        public string TpslType { get; set; }
    }

    public class Bitget_Amend_Order
    {
        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }
        [JsonPropertyName("productType")]
        public string ProductType { get; set; }
        [JsonPropertyName("marginCoin")]
        public string MarginCoin { get; set; }
        [JsonPropertyName("orderId")]
        public string OrderId { get; set; }
        [JsonPropertyName("clientOid")]
        public string ClientOid { get; set; }
        [JsonPropertyName("newClientOid")]
        public string NewClientOid { get; set; }
        [JsonPropertyName("newSize")]
        public decimal? NewSize { get; set; }
        [JsonPropertyName("newPrice")]
        public decimal? NewPrice { get; set; }
    }

    /// <summary>
    /// The body of the batch endpoints: orders to place go in orderList, ids to cancel in
    /// orderIdList (spot batch-cancel takes them in orderList).
    /// </summary>
    public class Bitget_Batch_Orders<T>
    {
        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }
        [JsonPropertyName("productType")]
        public string ProductType { get; set; }
        [JsonPropertyName("marginMode")]
        public string MarginMode { get; set; }
        [JsonPropertyName("marginCoin")]
        public string MarginCoin { get; set; }
        [JsonPropertyName("planType")]
        public string PlanType { get; set; }
        [JsonPropertyName("orderList")]
        public List<T> OrderList { get; set; }
        [JsonPropertyName("orderIdList")]
        public List<T> OrderIdList { get; set; }
    }

    /// <summary>
    /// The data of a place, cancel or modify reply. StatusCode and Message come from the envelope.
    /// </summary>
    public class Bitget_Order_Amendment_Feedback
    {
        [JsonIgnore]
        public string StatusCode { get; set; }
        [JsonIgnore]
        public string Message { get; set; }
        [JsonPropertyName("orderId")]
        public string OrderId { get; set; }
        [JsonPropertyName("clientOid")]
        public string ClientOid { get; set; }
        [JsonPropertyName("errorMsg")]
        public string ErrorMsg { get; set; }
        [JsonPropertyName("errorCode")]
        public string ErrorCode { get; set; }
    }

    public class Bitget_Batch_Order_Amendment_Feedback
    {
        [JsonIgnore]
        public string StatusCode { get; set; }
        [JsonIgnore]
        public string Message { get; set; }
        [JsonPropertyName("successList")]
        public List<Bitget_Order_Amendment_Feedback> Successes { get; set; }
        [JsonPropertyName("failureList")]
        public List<Bitget_Order_Amendment_Feedback> Failures { get; set; }
    }

    /// <summary>
    /// An item of the futures order feeDetail list.
    /// </summary>
    public class Fee_Detail
    {
        [JsonPropertyName("feeCoin")]
        public string FeeCoin { get; set; }
        [JsonPropertyName("fee")]
        public decimal? Fee { get; set; }
        [JsonPropertyName("deduction")]
        public string Deduction { get; set; }
        [JsonPropertyName("totalDeductionFee")]
        public decimal? TotalDeductionFee { get; set; }
        [JsonPropertyName("totalFee")]
        public decimal? TotalFee { get; set; }
    }

    /// <summary>
    /// An item of a fill's feeDetail list.
    /// </summary>
    public class Bitget_Fill_Fee_Detail
    {
        [JsonPropertyName("deduction")]
        public string Deduction { get; set; }
        [JsonPropertyName("feeCoin")]
        public string FeeCoin { get; set; }
        [JsonPropertyName("totalDeductionFee")]
        public decimal? TotalDeductionFee { get; set; }
        [JsonPropertyName("totalFee")]
        public decimal? TotalFee { get; set; }
        [JsonPropertyName("fee")]
        public decimal? Fee { get; set; }
    }

    /// <summary>
    /// The spot order history's feeDetail, sent as a JSON text: {"newFees":{..}}.
    /// </summary>
    public class Bitget_Fee_Detail
    {
        [JsonPropertyName("newFees")]
        public Bitget_New_Fees NewFees { get; set; }
    }

    public class Bitget_New_Fees
    {
        [JsonPropertyName("c")]
        public decimal? DeductedByCoupon { get; set; }
        [JsonPropertyName("d")]
        public decimal? DeductedInBGB { get; set; }
        [JsonPropertyName("r")]
        public decimal? RemainingFee { get; set; }
        [JsonPropertyName("t")]
        public decimal? TotalFee { get; set; }
        [JsonPropertyName("deduction")]
        public bool Deduction { get; set; }
        [JsonPropertyName("totalDeductionFee")]
        public decimal? TotalDeductionFee { get; set; }
    }

    /// <summary>
    /// An item of GET /api/v2/spot/trade/history-orders.
    /// </summary>
    public class Bitget_Order_Fee_Detail_History : Bitget_Order_Base
    {
        [JsonPropertyName("feeDetail")]
        public string FeeDetailString { get; set; }
        [JsonIgnore]
        public Bitget_Fee_Detail FeeDetail { get; set; }
    }

    /// <summary>
    /// GET /api/v2/mix/order/orders-history.
    /// </summary>
    public class Bitget_Futures_History
    {
        [JsonPropertyName("entrustedList")]
        public List<Bitget_Futures_Order> EntrustedList { get; set; }
        [JsonPropertyName("endId")]
        public string EndId { get; set; }
    }

    public class Bitget_Historical_Order_Query_Parameters
    {
        public string Symbol { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string IdLessThan { get; set; }
    }

    /// <summary>
    /// GET /api/v2/spot/account/assets and the spot "account" channel.
    /// </summary>
    public class Bitget_Spot_Balance
    {
        [JsonPropertyName("coin")]
        public string Symbol { get; set; }
        [JsonPropertyName("available")]
        public decimal? Available { get; set; }
        [JsonPropertyName("frozen")]
        public decimal? Frozen { get; set; }
        [JsonPropertyName("locked")]
        public decimal? Locked { get; set; }
        [JsonPropertyName("limitAvailable")]
        public decimal? LimitAvailable { get; set; }
        [JsonPropertyName("uTime")]
        public long UTime { get; set; }
    }

    /// <summary>
    /// GET /api/v2/mix/account/accounts and the futures "account" channel. InstrumentType and
    /// RequestTime are set by the caller.
    /// </summary>
    public class Bitget_Futures_Balance
    {
        [JsonIgnore]
        public ExchangeInstrumentKind InstrumentType { get; set; }
        [JsonIgnore]
        public long RequestTime { get; set; }
        [JsonPropertyName("marginCoin")]
        public string MarginCoin { get; set; }
        [JsonPropertyName("locked")]
        public decimal? Locked { get; set; }
        [JsonPropertyName("available")]
        public decimal? Available { get; set; }
        [JsonPropertyName("maxTransferOut")]
        public decimal? MaxTransferOut { get; set; }
        [JsonPropertyName("accountEquity")]
        public decimal? AccountEquity { get; set; }
        [JsonPropertyName("usdtEquity")]
        public decimal? UsdtEquity { get; set; }
        [JsonPropertyName("unrealizedPL")]
        public decimal? UnrealizedPL { get; set; }
        [JsonPropertyName("crossedMaxAvailable")]
        public decimal? CrossedMaxAvailable { get; set; }
        [JsonPropertyName("isolatedMaxAvailable")]
        public decimal? IsolatedMaxAvailable { get; set; }
    }

    /// <summary>
    /// GET /api/v2/mix/position/all-position and the "positions" channel. ExchangeInstrumentKind is
    /// set by the caller.
    /// </summary>
    public class Bitget_Futures_Position
    {
        [JsonIgnore]
        public ExchangeInstrumentKind ExchangeInstrumentKind { get; set; }
        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }
        [JsonPropertyName("instId")]
        public string InstId { set { Symbol = value; } }
        [JsonPropertyName("marginCoin")]
        public string MarginCoin { get; set; }
        [JsonPropertyName("holdSide")]
        public string HoldSide { get; set; }
        [JsonPropertyName("openDelegateSize")]
        public decimal? OpenDelegateSize { get; set; }
        [JsonPropertyName("marginSize")]
        public decimal? MarginSize { get; set; }
        [JsonPropertyName("available")]
        public decimal? Available { get; set; }
        [JsonPropertyName("locked")]
        public decimal? Locked { get; set; }
        [JsonPropertyName("total")]
        public decimal? Total { get; set; }
        [JsonPropertyName("leverage")]
        public decimal? Leverage { get; set; }
        [JsonPropertyName("achievedProfits")]
        public decimal? AchievedProfits { get; set; }
        [JsonPropertyName("openPriceAvg")]
        public decimal? OpenPriceAvg { get; set; }
        [JsonPropertyName("marginMode")]
        public string MarginMode { get; set; }
        [JsonPropertyName("posMode")]
        public string PosMode { get; set; }
        [JsonPropertyName("unrealizedPL")]
        public decimal? UnrealizedPL { get; set; }
        [JsonPropertyName("liquidationPrice")]
        public decimal? LiquidationPrice { get; set; }
        [JsonPropertyName("markPrice")]
        public decimal? MarkPrice { get; set; }
        [JsonPropertyName("cTime")]
        public long CTime { get; set; }
        [JsonPropertyName("uTime")]
        public long UTime { get; set; }
    }

    /// <summary>
    /// An item of the spot "account" channel push.
    /// </summary>
    public class Bitget_Spot_Position : Bitget_Spot_Balance
    {
    }

    public class Bitget_SubAccounts
    {
        [JsonPropertyName("subAccountList")]
        public List<Bitget_SubAccount> SubAccountList { get; set; }
        [JsonPropertyName("endId")]
        public string EndId { get; set; }
    }

    public class Bitget_SubAccount
    {
        [JsonPropertyName("subAccountUid")]
        public string SubAccountUid { get; set; }
        [JsonPropertyName("subAccountName")]
        public string SubAccountName { get; set; }
        [JsonPropertyName("status")]
        public string Status { get; set; }
        [JsonPropertyName("permList")]
        public List<string> PermList { get; set; }
        [JsonPropertyName("accountType")]
        public string AccountType { get; set; }
    }

    public class Bitget_Subaccount_Spot_Balances
    {
        [JsonPropertyName("userId")]
        public string UserId { get; set; }
        [JsonPropertyName("assetsList")]
        public List<Bitget_Spot_Balance> AssetsList { get; set; }
    }

    public class Bitget_Subaccount_Futures_Balances
    {
        [JsonPropertyName("userId")]
        public string UserId { get; set; }
        [JsonPropertyName("assetList")]
        public List<Bitget_Futures_Balance> AssetsList { get; set; }
    }

    public class Bitget_Transfer
    {
        [JsonPropertyName("fromType")]
        public string FromAccountType { get; set; }
        [JsonPropertyName("toType")]
        public string ToAccountType { get; set; }
        [JsonPropertyName("amount")]
        public string Amount { get; set; }
        [JsonPropertyName("coin")]
        public string Coin { get; set; }
        [JsonPropertyName("clientOid")]
        public string ClientOid { get; set; }
    }

    public class Bitget_Subaccount_Transfer
    {
        [JsonPropertyName("fromType")]
        public string FromType { get; set; }
        [JsonPropertyName("toType")]
        public string ToType { get; set; }
        [JsonPropertyName("amount")]
        public string Amount { get; set; }
        [JsonPropertyName("coin")]
        public string Coin { get; set; }
        [JsonPropertyName("fromUserId")]
        public string FromUserId { get; set; }
        [JsonPropertyName("toUserId")]
        public string ToUserId { get; set; }
        [JsonPropertyName("clientOid")]
        public string ClientOid { get; set; }
    }

    public class Bitget_Transfer_Response
    {
        [JsonPropertyName("transferId")]
        public string TransferId { get; set; }
        [JsonPropertyName("clientOid")]
        public string ClientOid { get; set; }
    }
}
