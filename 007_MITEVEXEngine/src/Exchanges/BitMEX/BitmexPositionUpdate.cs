/*
 * Holds one BitMEX position record as read from JSON by System.Text.Json, and merges partial
 * records into a stored one. Each JSON key maps to a property through JsonPropertyName. Apart from
 * Account, every field is nullable, so a key missing from a message reads as null.
 * UpdateBaseObject copies an update onto a base object field by field, writing only where the
 * update holds a value. A stored object therefore gathers the latest known value of each field
 * across many partial messages. RestRequestTimeUTC is never read from JSON, so it reaches the
 * stored object only when a caller sets it on the update.
 */
using System;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.BitMEX
{
    /// <summary>
    /// Mutable, with public setters and no constructor logic, so the same type serves both as the
    /// stored position and as each incoming update. UpdateBaseObject writes only into its first
    /// argument and only reads its second. If either argument is null, it throws
    /// NullReferenceException on its first statement, before any field is written. Passing the same
    /// instance as both arguments changes nothing.
    /// </summary>
    public class BitmexPositionUpdate
    {
        /// <summary>
        /// JsonIgnore excludes this from both reading and writing, so a freshly deserialized
        /// message always has it null. A caller must set it after parsing. Because the merge copies
        /// it only when set, an update that was never stamped keeps the stored time.
        /// </summary>
        [JsonIgnore]
        public DateTime? RestRequestTimeUTC { get; set; }

        /// <summary>
        /// The only non-nullable field, so an absent "account" key deserializes to 0 instead of
        /// null. No HasValue test is possible, and the merge cannot tell an absent account from a
        /// real 0.
        /// </summary>
        [JsonPropertyName("account")]
        public long Account { get; set; }

        /// <summary>
        /// Reference type with no null check in the merge. A message without "symbol" leaves null
        /// here, and the merge copies that null over the stored symbol. The same holds for
        /// Currency, while Underlying and QuoteCurrency are kept when absent.
        /// </summary>
        [JsonPropertyName("symbol")]
        public string Symbol { get; set; }

        [JsonPropertyName("currency")]
        public string Currency { get; set; }

        /// <summary>
        /// Guarded by a null check in the merge, so a message that omits the key keeps the stored
        /// value. An explicit JSON null also reads as null and is ignored in the same way, so no
        /// message can clear this field once it is set. QuoteCurrency below behaves the same.
        /// </summary>
        [JsonPropertyName("underlying")]
        public string Underlying { get; set; }

        [JsonPropertyName("quoteCurrency")]
        public string QuoteCurrency { get; set; }

        /// <summary>
        /// From here on, value fields are nullable. System.Text.Json gives null both for a missing
        /// key and for a JSON null, and the merge treats both as no change. Example: with a stored
        /// Commission of 0.00075, an update without "commission" leaves 0.00075, while an update
        /// carrying 0.0005 replaces it.
        /// </summary>
        [JsonPropertyName("commission")]
        public decimal? Commission { get; set; }

        /// <summary>
        /// Decimal keeps JSON numbers exact within its range. A number too large for decimal makes
        /// the whole message fail to deserialize rather than leaving this field null.
        /// </summary>
        [JsonPropertyName("initMarginReq")]
        public decimal? InitMarginReq { get; set; }

        [JsonPropertyName("maintMarginReq")]
        public decimal? MaintMarginReq { get; set; }

        [JsonPropertyName("riskLimit")]
        public decimal? RiskLimit { get; set; }

        [JsonPropertyName("leverage")]
        public decimal? Leverage { get; set; }

        /// <summary>
        /// Nullable so that an absent key (null) stays distinct from an explicit false, and only a
        /// message carrying the key changes the stored flag. Example: stored true plus an update
        /// with false gives false, while stored true plus an update without the key stays true.
        /// </summary>
        [JsonPropertyName("crossMargin")]
        public bool? CrossMargin { get; set; }

        [JsonPropertyName("deleveragePercentile")]
        public decimal? DeleveragePercentile { get; set; }

        [JsonPropertyName("rebalancedPnl")]
        public decimal? RebalancedPnl { get; set; }

        [JsonPropertyName("prevRealisedPnl")]
        public decimal? PrevRealisedPnl { get; set; }

        [JsonPropertyName("prevUnrealisedPnl")]
        public decimal? PrevUnrealisedPnl { get; set; }

        [JsonPropertyName("prevClosePrice")]
        public decimal? PrevClosePrice { get; set; }

        /// <summary>
        /// Like the other DateTime? fields, this is read from ISO 8601 text. Text that cannot be
        /// parsed as a date makes deserialization of the whole message throw rather than leaving
        /// this null.
        /// </summary>
        [JsonPropertyName("openingTimestamp")]
        public DateTime? OpeningTimestamp { get; set; }

        [JsonPropertyName("openingQty")]
        public decimal? OpeningQty { get; set; }

        [JsonPropertyName("openingCost")]
        public decimal? OpeningCost { get; set; }

        [JsonPropertyName("openingComm")]
        public decimal? OpeningComm { get; set; }

        [JsonPropertyName("openOrderBuyQty")]
        public decimal? OpenOrderBuyQty { get; set; }

        [JsonPropertyName("openOrderBuyCost")]
        public decimal? OpenOrderBuyCost { get; set; }

        [JsonPropertyName("openOrderBuyPremium")]
        public decimal? OpenOrderBuyPremium { get; set; }

        [JsonPropertyName("openOrderSellQty")]
        public decimal? OpenOrderSellQty { get; set; }

        [JsonPropertyName("openOrderSellCost")]
        public decimal? OpenOrderSellCost { get; set; }

        [JsonPropertyName("openOrderSellPremium")]
        public decimal? OpenOrderSellPremium { get; set; }

        [JsonPropertyName("execBuyQty")]
        public decimal? ExecBuyQty { get; set; }

        [JsonPropertyName("execBuyCost")]
        public decimal? ExecBuyCost { get; set; }

        [JsonPropertyName("execSellQty")]
        public decimal? ExecSellQty { get; set; }

        [JsonPropertyName("execSellCost")]
        public decimal? ExecSellCost { get; set; }

        [JsonPropertyName("execQty")]
        public decimal? ExecQty { get; set; }

        [JsonPropertyName("execCost")]
        public decimal? ExecCost { get; set; }

        [JsonPropertyName("execComm")]
        public decimal? ExecComm { get; set; }

        [JsonPropertyName("currentTimestamp")]
        public DateTime? CurrentTimestamp { get; set; }

        [JsonPropertyName("currentQty")]
        public decimal? CurrentQty { get; set; }

        [JsonPropertyName("currentCost")]
        public decimal? CurrentCost { get; set; }

        [JsonPropertyName("currentComm")]
        public decimal? CurrentComm { get; set; }

        [JsonPropertyName("realisedCost")]
        public decimal? RealisedCost { get; set; }

        [JsonPropertyName("unrealisedCost")]
        public decimal? UnrealisedCost { get; set; }

        [JsonPropertyName("grossOpenCost")]
        public decimal? GrossOpenCost { get; set; }

        [JsonPropertyName("grossOpenPremium")]
        public decimal? GrossOpenPremium { get; set; }

        [JsonPropertyName("grossExecCost")]
        public decimal? GrossExecCost { get; set; }

        /// <summary>
        /// Merged like any other field. A later message with false overwrites a stored true, but
        /// nothing in this class clears the other fields when that happens. Figures from before
        /// therefore stay in the stored object until later messages replace them.
        /// </summary>
        [JsonPropertyName("isOpen")]
        public bool? IsOpen { get; set; }

        [JsonPropertyName("markPrice")]
        public decimal? MarkPrice { get; set; }

        [JsonPropertyName("markValue")]
        public decimal? MarkValue { get; set; }

        [JsonPropertyName("riskValue")]
        public decimal? RiskValue { get; set; }

        [JsonPropertyName("homeNotional")]
        public decimal? HomeNotional { get; set; }

        [JsonPropertyName("foreignNotional")]
        public decimal? ForeignNotional { get; set; }

        /// <summary>
        /// Besides Underlying and QuoteCurrency, this is the only string the merge guards with a
        /// null check, so it keeps its stored value when a message omits it.
        /// </summary>
        [JsonPropertyName("posState")]
        public string PosState { get; set; }

        [JsonPropertyName("posCost")]
        public decimal? PosCost { get; set; }

        [JsonPropertyName("posCost2")]
        public decimal? PosCost2 { get; set; }

        [JsonPropertyName("posCross")]
        public decimal? PosCross { get; set; }

        [JsonPropertyName("posInit")]
        public decimal? PosInit { get; set; }

        [JsonPropertyName("posComm")]
        public decimal? PosComm { get; set; }

        [JsonPropertyName("posLoss")]
        public decimal? PosLoss { get; set; }

        [JsonPropertyName("posMargin")]
        public decimal? PosMargin { get; set; }

        [JsonPropertyName("posMaint")]
        public decimal? PosMaint { get; set; }

        [JsonPropertyName("posAllowance")]
        public decimal? PosAllowance { get; set; }

        [JsonPropertyName("taxableMargin")]
        public decimal? TaxableMargin { get; set; }

        [JsonPropertyName("initMargin")]
        public decimal? InitMargin { get; set; }

        [JsonPropertyName("maintMargin")]
        public decimal? MaintMargin { get; set; }

        [JsonPropertyName("sessionMargin")]
        public decimal? SessionMargin { get; set; }

        [JsonPropertyName("targetExcessMargin")]
        public decimal? TargetExcessMargin { get; set; }

        [JsonPropertyName("varMargin")]
        public decimal? VarMargin { get; set; }

        [JsonPropertyName("realisedGrossPnl")]
        public decimal? RealisedGrossPnl { get; set; }

        [JsonPropertyName("realisedTax")]
        public decimal? RealisedTax { get; set; }

        [JsonPropertyName("realisedPnl")]
        public decimal? RealisedPnl { get; set; }

        [JsonPropertyName("unrealisedGrossPnl")]
        public decimal? UnrealisedGrossPnl { get; set; }

        [JsonPropertyName("longBankrupt")]
        public decimal? LongBankrupt { get; set; }

        [JsonPropertyName("shortBankrupt")]
        public decimal? ShortBankrupt { get; set; }

        [JsonPropertyName("taxBase")]
        public decimal? TaxBase { get; set; }

        [JsonPropertyName("indicativeTaxRate")]
        public decimal? IndicativeTaxRate { get; set; }

        [JsonPropertyName("indicativeTax")]
        public decimal? IndicativeTax { get; set; }

        [JsonPropertyName("unrealisedTax")]
        public decimal? UnrealisedTax { get; set; }

        [JsonPropertyName("unrealisedPnl")]
        public decimal? UnrealisedPnl { get; set; }

        [JsonPropertyName("unrealisedPnlPcnt")]
        public decimal? UnrealisedPnlPcnt { get; set; }

        [JsonPropertyName("unrealisedRoePcnt")]
        public decimal? UnrealisedRoePcnt { get; set; }

        [JsonPropertyName("simpleQty")]
        public decimal? SimpleQty { get; set; }

        [JsonPropertyName("simpleCost")]
        public decimal? SimpleCost { get; set; }

        [JsonPropertyName("simpleValue")]
        public decimal? SimpleValue { get; set; }

        [JsonPropertyName("simplePnl")]
        public decimal? SimplePnl { get; set; }

        [JsonPropertyName("simplePnlPcnt")]
        public decimal? SimplePnlPcnt { get; set; }

        [JsonPropertyName("avgCostPrice")]
        public decimal? AvgCostPrice { get; set; }

        [JsonPropertyName("avgEntryPrice")]
        public decimal? AvgEntryPrice { get; set; }

        [JsonPropertyName("breakEvenPrice")]
        public decimal? BreakEvenPrice { get; set; }

        [JsonPropertyName("marginCallPrice")]
        public decimal? MarginCallPrice { get; set; }

        [JsonPropertyName("liquidationPrice")]
        public decimal? LiquidationPrice { get; set; }

        [JsonPropertyName("bankruptPrice")]
        public decimal? BankruptPrice { get; set; }

        /// <summary>
        /// The merge never compares this with the stored value. An older message applied after a
        /// newer one moves this back, along with every other field that message carries, so the
        /// order of calls alone decides the result.
        /// </summary>
        [JsonPropertyName("timestamp")]
        public DateTime? Timestamp { get; set; }

        [JsonPropertyName("lastPrice")]
        public decimal? LastPrice { get; set; }

        [JsonPropertyName("lastValue")]
        public decimal? LastValue { get; set; }

        public static void UpdateBaseObject(BitmexPositionUpdate baseObj, BitmexPositionUpdate updateObj)
        {
            // Account, symbol and currency are copied even when absent from the message. An update
            // must carry them, or the stored values become 0 or null. Underlying and quoteCurrency
            // are kept when absent.
            baseObj.Account = updateObj.Account;
            baseObj.Symbol = updateObj.Symbol;
            baseObj.Currency = updateObj.Currency;
            // String fields are tested with != null, while value fields are tested with HasValue.
            // Any non-null string, including an empty one, replaces the stored text.
            if (updateObj.Underlying != null) baseObj.Underlying = updateObj.Underlying;
            if (updateObj.QuoteCurrency != null) baseObj.QuoteCurrency = updateObj.QuoteCurrency;
            // The caller's stamp gets the same guard as the JSON fields. A stamp set only on the
            // base object therefore survives every update that carries none.
            if (updateObj.RestRequestTimeUTC.HasValue) baseObj.RestRequestTimeUTC = updateObj.RestRequestTimeUTC.Value;
            // Every remaining line follows one pattern: copy only when the update holds a value.
            // Each declared property has exactly one such line, in declaration order. A new
            // property needs both its declaration and a line here. A property that is declared but
            // left out of this list is read from JSON yet never reaches the stored object.
            if (updateObj.Commission.HasValue) baseObj.Commission = updateObj.Commission.Value;
            if (updateObj.InitMarginReq.HasValue) baseObj.InitMarginReq = updateObj.InitMarginReq.Value;
            if (updateObj.MaintMarginReq.HasValue) baseObj.MaintMarginReq = updateObj.MaintMarginReq.Value;
            if (updateObj.RiskLimit.HasValue) baseObj.RiskLimit = updateObj.RiskLimit.Value;
            if (updateObj.Leverage.HasValue) baseObj.Leverage = updateObj.Leverage.Value;
            if (updateObj.CrossMargin.HasValue) baseObj.CrossMargin = updateObj.CrossMargin.Value;
            if (updateObj.DeleveragePercentile.HasValue) baseObj.DeleveragePercentile = updateObj.DeleveragePercentile.Value;
            if (updateObj.RebalancedPnl.HasValue) baseObj.RebalancedPnl = updateObj.RebalancedPnl.Value;
            if (updateObj.PrevRealisedPnl.HasValue) baseObj.PrevRealisedPnl = updateObj.PrevRealisedPnl.Value;
            if (updateObj.PrevUnrealisedPnl.HasValue) baseObj.PrevUnrealisedPnl = updateObj.PrevUnrealisedPnl.Value;
            if (updateObj.PrevClosePrice.HasValue) baseObj.PrevClosePrice = updateObj.PrevClosePrice.Value;
            // Assigning through .Value keeps the update's DateTimeKind as parsed. The merge does
            // no conversion to UTC or any other adjustment.
            if (updateObj.OpeningTimestamp.HasValue) baseObj.OpeningTimestamp = updateObj.OpeningTimestamp.Value;
            if (updateObj.OpeningQty.HasValue) baseObj.OpeningQty = updateObj.OpeningQty.Value;
            if (updateObj.OpeningCost.HasValue) baseObj.OpeningCost = updateObj.OpeningCost.Value;
            if (updateObj.OpeningComm.HasValue) baseObj.OpeningComm = updateObj.OpeningComm.Value;
            if (updateObj.OpenOrderBuyQty.HasValue) baseObj.OpenOrderBuyQty = updateObj.OpenOrderBuyQty.Value;
            if (updateObj.OpenOrderBuyCost.HasValue) baseObj.OpenOrderBuyCost = updateObj.OpenOrderBuyCost.Value;
            if (updateObj.OpenOrderBuyPremium.HasValue) baseObj.OpenOrderBuyPremium = updateObj.OpenOrderBuyPremium.Value;
            if (updateObj.OpenOrderSellQty.HasValue) baseObj.OpenOrderSellQty = updateObj.OpenOrderSellQty.Value;
            if (updateObj.OpenOrderSellCost.HasValue) baseObj.OpenOrderSellCost = updateObj.OpenOrderSellCost.Value;
            if (updateObj.OpenOrderSellPremium.HasValue) baseObj.OpenOrderSellPremium = updateObj.OpenOrderSellPremium.Value;
            if (updateObj.ExecBuyQty.HasValue) baseObj.ExecBuyQty = updateObj.ExecBuyQty.Value;
            if (updateObj.ExecBuyCost.HasValue) baseObj.ExecBuyCost = updateObj.ExecBuyCost.Value;
            if (updateObj.ExecSellQty.HasValue) baseObj.ExecSellQty = updateObj.ExecSellQty.Value;
            if (updateObj.ExecSellCost.HasValue) baseObj.ExecSellCost = updateObj.ExecSellCost.Value;
            if (updateObj.ExecQty.HasValue) baseObj.ExecQty = updateObj.ExecQty.Value;
            if (updateObj.ExecCost.HasValue) baseObj.ExecCost = updateObj.ExecCost.Value;
            if (updateObj.ExecComm.HasValue) baseObj.ExecComm = updateObj.ExecComm.Value;
            if (updateObj.CurrentTimestamp.HasValue) baseObj.CurrentTimestamp = updateObj.CurrentTimestamp.Value;
            // Quantities are copied as given, with no sign check and no recomputation of related
            // fields. Example: an update carrying currentQty 0 but no avgEntryPrice sets the
            // stored quantity to 0 and leaves the stored average entry price unchanged.
            if (updateObj.CurrentQty.HasValue) baseObj.CurrentQty = updateObj.CurrentQty.Value;
            if (updateObj.CurrentCost.HasValue) baseObj.CurrentCost = updateObj.CurrentCost.Value;
            if (updateObj.CurrentComm.HasValue) baseObj.CurrentComm = updateObj.CurrentComm.Value;
            if (updateObj.RealisedCost.HasValue) baseObj.RealisedCost = updateObj.RealisedCost.Value;
            if (updateObj.UnrealisedCost.HasValue) baseObj.UnrealisedCost = updateObj.UnrealisedCost.Value;
            if (updateObj.GrossOpenCost.HasValue) baseObj.GrossOpenCost = updateObj.GrossOpenCost.Value;
            if (updateObj.GrossOpenPremium.HasValue) baseObj.GrossOpenPremium = updateObj.GrossOpenPremium.Value;
            if (updateObj.GrossExecCost.HasValue) baseObj.GrossExecCost = updateObj.GrossExecCost.Value;
            if (updateObj.IsOpen.HasValue) baseObj.IsOpen = updateObj.IsOpen.Value;
            // Figures that depend on a price, such as MarkValue or UnrealisedPnl, are not
            // recomputed here when MarkPrice moves. Each one changes only when the same or a later
            // message carries it.
            if (updateObj.MarkPrice.HasValue) baseObj.MarkPrice = updateObj.MarkPrice.Value;
            if (updateObj.MarkValue.HasValue) baseObj.MarkValue = updateObj.MarkValue.Value;
            if (updateObj.RiskValue.HasValue) baseObj.RiskValue = updateObj.RiskValue.Value;
            if (updateObj.HomeNotional.HasValue) baseObj.HomeNotional = updateObj.HomeNotional.Value;
            if (updateObj.ForeignNotional.HasValue) baseObj.ForeignNotional = updateObj.ForeignNotional.Value;
            if (updateObj.PosState != null) baseObj.PosState = updateObj.PosState;
            if (updateObj.PosCost.HasValue) baseObj.PosCost = updateObj.PosCost.Value;
            if (updateObj.PosCost2.HasValue) baseObj.PosCost2 = updateObj.PosCost2.Value;
            if (updateObj.PosCross.HasValue) baseObj.PosCross = updateObj.PosCross.Value;
            if (updateObj.PosInit.HasValue) baseObj.PosInit = updateObj.PosInit.Value;
            if (updateObj.PosComm.HasValue) baseObj.PosComm = updateObj.PosComm.Value;
            if (updateObj.PosLoss.HasValue) baseObj.PosLoss = updateObj.PosLoss.Value;
            if (updateObj.PosMargin.HasValue) baseObj.PosMargin = updateObj.PosMargin.Value;
            if (updateObj.PosMaint.HasValue) baseObj.PosMaint = updateObj.PosMaint.Value;
            if (updateObj.PosAllowance.HasValue) baseObj.PosAllowance = updateObj.PosAllowance.Value;
            if (updateObj.TaxableMargin.HasValue) baseObj.TaxableMargin = updateObj.TaxableMargin.Value;
            if (updateObj.InitMargin.HasValue) baseObj.InitMargin = updateObj.InitMargin.Value;
            if (updateObj.MaintMargin.HasValue) baseObj.MaintMargin = updateObj.MaintMargin.Value;
            if (updateObj.SessionMargin.HasValue) baseObj.SessionMargin = updateObj.SessionMargin.Value;
            if (updateObj.TargetExcessMargin.HasValue) baseObj.TargetExcessMargin = updateObj.TargetExcessMargin.Value;
            if (updateObj.VarMargin.HasValue) baseObj.VarMargin = updateObj.VarMargin.Value;
            if (updateObj.RealisedGrossPnl.HasValue) baseObj.RealisedGrossPnl = updateObj.RealisedGrossPnl.Value;
            if (updateObj.RealisedTax.HasValue) baseObj.RealisedTax = updateObj.RealisedTax.Value;
            if (updateObj.RealisedPnl.HasValue) baseObj.RealisedPnl = updateObj.RealisedPnl.Value;
            if (updateObj.UnrealisedGrossPnl.HasValue) baseObj.UnrealisedGrossPnl = updateObj.UnrealisedGrossPnl.Value;
            if (updateObj.LongBankrupt.HasValue) baseObj.LongBankrupt = updateObj.LongBankrupt.Value;
            if (updateObj.ShortBankrupt.HasValue) baseObj.ShortBankrupt = updateObj.ShortBankrupt.Value;
            if (updateObj.TaxBase.HasValue) baseObj.TaxBase = updateObj.TaxBase.Value;
            if (updateObj.IndicativeTaxRate.HasValue) baseObj.IndicativeTaxRate = updateObj.IndicativeTaxRate.Value;
            if (updateObj.IndicativeTax.HasValue) baseObj.IndicativeTax = updateObj.IndicativeTax.Value;
            if (updateObj.UnrealisedTax.HasValue) baseObj.UnrealisedTax = updateObj.UnrealisedTax.Value;
            if (updateObj.UnrealisedPnl.HasValue) baseObj.UnrealisedPnl = updateObj.UnrealisedPnl.Value;
            // Percentage fields are stored exactly as received, with no scaling or rounding.
            // Whatever unit the message uses is the unit held here.
            if (updateObj.UnrealisedPnlPcnt.HasValue) baseObj.UnrealisedPnlPcnt = updateObj.UnrealisedPnlPcnt.Value;
            if (updateObj.UnrealisedRoePcnt.HasValue) baseObj.UnrealisedRoePcnt = updateObj.UnrealisedRoePcnt.Value;
            if (updateObj.SimpleQty.HasValue) baseObj.SimpleQty = updateObj.SimpleQty.Value;
            if (updateObj.SimpleCost.HasValue) baseObj.SimpleCost = updateObj.SimpleCost.Value;
            if (updateObj.SimpleValue.HasValue) baseObj.SimpleValue = updateObj.SimpleValue.Value;
            if (updateObj.SimplePnl.HasValue) baseObj.SimplePnl = updateObj.SimplePnl.Value;
            if (updateObj.SimplePnlPcnt.HasValue) baseObj.SimplePnlPcnt = updateObj.SimplePnlPcnt.Value;
            if (updateObj.AvgCostPrice.HasValue) baseObj.AvgCostPrice = updateObj.AvgCostPrice.Value;
            if (updateObj.AvgEntryPrice.HasValue) baseObj.AvgEntryPrice = updateObj.AvgEntryPrice.Value;
            if (updateObj.BreakEvenPrice.HasValue) baseObj.BreakEvenPrice = updateObj.BreakEvenPrice.Value;
            if (updateObj.MarginCallPrice.HasValue) baseObj.MarginCallPrice = updateObj.MarginCallPrice.Value;
            if (updateObj.LiquidationPrice.HasValue) baseObj.LiquidationPrice = updateObj.LiquidationPrice.Value;
            if (updateObj.BankruptPrice.HasValue) baseObj.BankruptPrice = updateObj.BankruptPrice.Value;
            if (updateObj.Timestamp.HasValue) baseObj.Timestamp = updateObj.Timestamp.Value;
            if (updateObj.LastPrice.HasValue) baseObj.LastPrice = updateObj.LastPrice.Value;
            // The last field. After this line, the base object holds, for each guarded field, the
            // value from the most recent update that carried one, or its earlier value if none
            // did.
            if (updateObj.LastValue.HasValue) baseObj.LastValue = updateObj.LastValue.Value;
        }
    }

}
