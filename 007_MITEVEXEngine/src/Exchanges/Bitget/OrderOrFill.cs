/*
 * Models Bitget orders. Bitget_Order_Base holds fields common to spot and futures orders,
 * including trigger and plan fields, and maps both the symbol and instId keys onto one backing
 * field. Bitget_Spot_Plan_Orders_Base wraps an orderList of those with nextFlag and idLessThan,
 * while Bitget_USDTFutures_Order_Repsonse reads entrustedList into Bitget_Futures_Order items,
 * which add fee, leverage, margin, position and plan status fields.
 */
using MITEVEX.WebService.Models;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public class Bitget_Order_Base
    {
        [JsonPropertyName("symbol")]
        public string Symbol
        {
            get { return _symbol; }
            set { _symbol = value; }
        }
        private string _symbol;

        [JsonPropertyName("instId")]
        public string InstId
        {
            set { _symbol = value; }
        }

        [JsonPropertyName("orderId")]
        public string OrderId { get; set; }

        [JsonPropertyName("clientOid")]
        public string ClientOid { get; set; }

        [JsonPropertyName("size")]
        public decimal? Size { get; set; }

        [JsonPropertyName("newSize")]
        public decimal? NewSize { get; set; }

        [JsonPropertyName("notional")]
        public decimal? Notional { get; set; }

        [JsonPropertyName("orderType")]
        public string OrderType { get; set; }

        [JsonPropertyName("force")]
        public string Force { get; set; }

        [JsonPropertyName("side")]
        public string Side { get; set; }

        [JsonPropertyName("fillPrice")]
        public decimal? FillPrice { get; set; }

        [JsonPropertyName("price")]
        public decimal? Price { get; set; }

        [JsonPropertyName("tradeId")]
        public string TradeId { get; set; }

        [JsonPropertyName("baseVolume")]
        public decimal? BaseVolume { get; set; }

        [JsonPropertyName("quoteVolume")]
        public decimal? QuoteVolume { get; set; }

        [JsonPropertyName("fillTime")]
        public long? FillTime { get; set; }

        /// <summary>
        /// Virtual, as is FillFeeCoin, so a subclass may override them; none in this file does.
        /// </summary>
        [JsonPropertyName("fillFee")]
        public virtual decimal? FillFee { get; set; }

        [JsonPropertyName("fillFeeCoin")]
        public virtual string FillFeeCoin { get; set; }

        [JsonPropertyName("tradeScope")]
        public string TradeScope { get; set; }

        [JsonPropertyName("accBaseVolume")]
        public decimal? AccBaseVolume { get; set; }

        [JsonPropertyName("priceAvg")]
        public decimal? PriceAvg { get; set; }

        [JsonPropertyName("status")]
        public string Status { get; set; }

        /// <summary>
        /// CTime and UTime are not nullable, unlike FillTime, so a missing key reads as 0.
        /// </summary>
        [JsonPropertyName("cTime")]
        public long CTime { get; set; }

        [JsonPropertyName("uTime")]
        public long UTime { get; set; }

        [JsonPropertyName("enterPointSource")]
        public string EnterPointSource { get; set; }

        /// <summary>
        /// No JsonPropertyName, so it binds only through its own property name under the
        /// serializer's naming rules.
        /// </summary>
        public string FromSocketOrRest { get; set; }

        [JsonPropertyName("basePrice")]
        public decimal? BasePrice { get; set; }

        [JsonPropertyName("triggerPrice")]
        public decimal? TriggerPrice { get; set; }

        [JsonPropertyName("executePrice")]
        public decimal? ExecutePrice { get; set; }

        [JsonPropertyName("planType")]
        public string PlanType { get; set; }

        [JsonPropertyName("triggerType")]
        public string TriggerType { get; set; }

        [JsonPropertyName("tpslType")]
        public string TpslType { get; set; }

        /// <summary>
        /// Not A Bitget field. We do this for track purpose
        /// </summary>
        public ExchangeInstrumentKind InstrumentType { get; set; }
    }

    public class Bitget_Spot_Plan_Orders_Base
    {
        [JsonPropertyName("nextFlag")]
        public bool nextFlag { get; set; }

        [JsonPropertyName("idLessThan")]
        public string idLessThan { get; set; }

        [JsonPropertyName("orderList")]
        public List<Bitget_Order_Base> OrderList { get; set; }
    }

    public class Bitget_USDTFutures_Order_Repsonse
    {
        /// <summary>
        /// Null when entrustedList is absent from the payload.
        /// </summary>
        [JsonPropertyName("entrustedList")]
        public List<Bitget_Futures_Order> Orders { get; set; }
    }

    public class Bitget_Futures_Order : Bitget_Order_Base
    {
        /// <summary>
        /// Element type Fee_Detail, not the Bitget_Fill_Fee_Detail used by fills.
        /// </summary>
        [JsonPropertyName("feeDetail")]
        public List<Fee_Detail> FeeDetail { get; set; }

        [JsonPropertyName("fee")]
        public decimal? Fee { get; set; }

        [JsonPropertyName("fillNotionalUsd")]
        public decimal? FillNotionalUsd { get; set; }

        [JsonPropertyName("leverage")]
        public int? Leverage { get; set; }

        [JsonPropertyName("marginCoin")]
        public string MarginCoin { get; set; }

        [JsonPropertyName("marginMode")]
        public string MarginMode { get; set; }

        /// <summary>
        /// Kept as a string, while FillNotionalUsd is a decimal; ReduceOnly below is likewise text
        /// rather than a bool.
        /// </summary>
        [JsonPropertyName("notionalUsd")]
        public string NotionalUsd { get; set; }

        [JsonPropertyName("pnl")]
        public decimal? Pnl { get; set; }

        [JsonPropertyName("posMode")]
        public string PosMode { get; set; }

        [JsonPropertyName("posSide")]
        public string PosSide { get; set; }

        [JsonPropertyName("reduceOnly")]
        public string ReduceOnly { get; set; }

        [JsonPropertyName("tradeSide")]
        public string TradeSide { get; set; }

        [JsonPropertyName("planStatus")]
        public string PlanStatus { get; set; }

        [JsonPropertyName("orderSource")]
        public string OrderSource { get; set; }

        /// <summary>
        /// Has no JsonPropertyName and defaults to false.
        /// </summary>
        public bool IsTrigger { get; set; }

        [JsonPropertyName("triggerType")]
        public new string TriggerType { get => base.TriggerType; set => base.TriggerType = value; }
    }
}
