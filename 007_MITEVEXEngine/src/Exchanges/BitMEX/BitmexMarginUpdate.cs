/*
 * Models an exchange margin-account record read from JSON by the field names in its attributes,
 * and merges a newer record that may be partial into an existing one. Deserialization fills the
 * properties, and UpdateBaseObject then copies values from the update into the base. For any
 * nullable numeric field the update leaves null, the base keeps its value. The base object is
 * changed in place; nothing is returned or allocated.
 */
using System;
using MITEVEX.Models;
using System.Linq;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.BitMEX;

/// <summary>
/// Every numeric field except Account is a nullable decimal. A field missing from the JSON stays
/// null, so it can be told apart from an explicit zero, and the merge below depends on that
/// difference.
/// </summary>
public class BitmexMarginUpdate
{
    /// <summary>
    /// Excluded from JSON both ways, so only code ever sets it. The merge copies it only when the
    /// update carries a value.
    /// </summary>
    [JsonIgnore]
    public DateTime? RestRequestTimeUTC{get;set;}

    /// <summary>
    /// Non-nullable: if the JSON omits account, deserialization leaves it 0, and the merge then
    /// writes that 0 into the base.
    /// </summary>
    [JsonPropertyName("account")]
    public long Account { get; set; }

    /// <summary>
    /// A string, so an absent currency deserializes as null and still overwrites the base's
    /// currency in the merge.
    /// </summary>
    [JsonPropertyName("currency")]
    public string Currency { get; set; }


    [JsonPropertyName("riskLimit")]
    public decimal? RiskLimit { get; set; }

    [JsonPropertyName("prevState")]
    public string PrevState { get; set; }

    [JsonPropertyName("state")]
    public string State { get; set; }

    [JsonPropertyName("action")]
    public string Action { get; set; }

    [JsonPropertyName("amount")]
    public decimal? Amount { get; set; }

    [JsonPropertyName("pendingCredit")]
    public decimal? PendingCredit { get; set; }

    [JsonPropertyName("pendingDebit")]
    public decimal? PendingDebit { get; set; }

    [JsonPropertyName("confirmedDebit")]
    public decimal? ConfirmedDebit { get; set; }

    [JsonPropertyName("prevRealisedPnl")]
    public decimal? PrevRealisedPnl { get; set; }


    [JsonPropertyName("prevUnrealisedPnl")]
    public decimal? PrevUnrealisedPnl { get; set; }


    [JsonPropertyName("grossComm")]
    public decimal? GrossComm { get; set; }


    [JsonPropertyName("grossOpenCost")]
    public decimal? GrossOpenCost { get; set; }


    [JsonPropertyName("grossOpenPremium")]
    public decimal? GrossOpenPremium { get; set; }


    [JsonPropertyName("grossExecCost")]
    public decimal? GrossExecCost { get; set; }

    [JsonPropertyName("grossMarkValue")]
    public decimal? GrossMarkValue { get; set; }

    [JsonPropertyName("riskValue")]
    public decimal? RiskValue { get; set; }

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

    [JsonPropertyName("realisedPnl")]
    public decimal? RealisedPnl { get; set; }

    [JsonPropertyName("unrealisedPnl")]
    public decimal? UnrealisedPnl { get; set; }

    [JsonPropertyName("indicativeTax")]
    public decimal? IndicativeTax { get; set; }

    [JsonPropertyName("unrealisedProfit")]
    public decimal? UnrealisedProfit { get; set; }

    [JsonPropertyName("syntheticMargin")]
    public decimal? SyntheticMargin { get; set; }

    [JsonPropertyName("walletBalance")]
    public decimal? WalletBalance { get; set; }

    [JsonPropertyName("marginBalance")]
    public decimal? MarginBalance { get; set; }

    [JsonPropertyName("marginBalancePcnt")]
    public decimal? MarginBalancePcnt { get; set; }

    [JsonPropertyName("marginLeverage")]
    public decimal? MarginLeverage { get; set; }

    [JsonPropertyName("marginUsedPcnt")]
    public decimal? MarginUsedPcnt { get; set; }

    [JsonPropertyName("excessMargin")]
    public decimal? ExcessMargin { get; set; }

    [JsonPropertyName("excessMarginPcnt")]
    public decimal? ExcessMarginPcnt { get; set; }

    [JsonPropertyName("availableMargin")]
    public decimal? AvailableMargin { get; set; }

    [JsonPropertyName("withdrawableMargin")]
    public decimal? WithdrawableMargin { get; set; }

    [JsonPropertyName("grossLastValue")]
    public decimal? GrossLastValue { get; set; }

    [JsonPropertyName("commission")]
    public decimal? Commission { get; set; }

    [JsonPropertyName("makerFeeDiscount")]
    public decimal? MakerFeeDiscount { get; set; }

    [JsonPropertyName("takerFeeDiscount")]
    public decimal? TakerFeeDiscount { get; set; }

    /// <summary>
    /// Non-nullable like Account: an update without a timestamp carries DateTime.MinValue, which
    /// the merge copies over the base.
    /// </summary>
    [JsonPropertyName("timestamp")]
    public DateTime Timestamp { get; set; }

    /// <summary>
    /// Changes baseObj in place. Example: the base has WalletBalance 500 and MarginBalance 520, and
    /// the update's JSON holds only account, currency, walletBalance 510 and timestamp.
    /// MarginBalance stays 520 and WalletBalance becomes 510. Account, Currency and Timestamp are
    /// replaced, and the three state strings become null. Neither argument is checked for null, so
    /// passing null throws NullReferenceException at the first assignment.
    /// </summary>
    public static void UpdateBaseObject(
    BitmexMarginUpdate baseObj,
    BitmexMarginUpdate updateObj)
    {
        // Always overwrite non-nullable properties from the update object
        baseObj.Account = updateObj.Account;
        baseObj.Currency = updateObj.Currency;

        // Overwrite nullable properties only if they are not null in updateObj
        if (updateObj.RiskLimit.HasValue) baseObj.RiskLimit = updateObj.RiskLimit.Value;
        // Unlike the decimal fields below, these three strings have no null check, so the update's
        // values replace the base's even when they are null.
        baseObj.PrevState = updateObj.PrevState;
        baseObj.State = updateObj.State;
        baseObj.Action = updateObj.Action;
        // Same keep-if-absent rule as the decimals, written as a null comparison on DateTime?. A
        // record produced only by deserialization has null here because of JsonIgnore and the
        // absence of any constructor, so the base's request time survives such updates.
        if (updateObj.RestRequestTimeUTC != null) baseObj.RestRequestTimeUTC = updateObj.RestRequestTimeUTC.Value;
        // From here on each nullable decimal follows one rule: a value present in the update, zero
        // included, replaces the base, and null keeps the base value. As a result a field can
        // never be cleared back to null through this merge.
        if (updateObj.Amount.HasValue) baseObj.Amount = updateObj.Amount.Value;
        if (updateObj.PendingCredit.HasValue) baseObj.PendingCredit = updateObj.PendingCredit.Value;
        if (updateObj.PendingDebit.HasValue) baseObj.PendingDebit = updateObj.PendingDebit.Value;
        if (updateObj.ConfirmedDebit.HasValue) baseObj.ConfirmedDebit = updateObj.ConfirmedDebit.Value;
        if (updateObj.PrevRealisedPnl.HasValue) baseObj.PrevRealisedPnl = updateObj.PrevRealisedPnl.Value;
        if (updateObj.PrevUnrealisedPnl.HasValue) baseObj.PrevUnrealisedPnl = updateObj.PrevUnrealisedPnl.Value;
        if (updateObj.GrossComm.HasValue) baseObj.GrossComm = updateObj.GrossComm.Value;
        if (updateObj.GrossOpenCost.HasValue) baseObj.GrossOpenCost = updateObj.GrossOpenCost.Value;
        if (updateObj.GrossOpenPremium.HasValue) baseObj.GrossOpenPremium = updateObj.GrossOpenPremium.Value;
        if (updateObj.GrossExecCost.HasValue) baseObj.GrossExecCost = updateObj.GrossExecCost.Value;
        if (updateObj.GrossMarkValue.HasValue) baseObj.GrossMarkValue = updateObj.GrossMarkValue.Value;
        if (updateObj.RiskValue.HasValue) baseObj.RiskValue = updateObj.RiskValue.Value;
        if (updateObj.TaxableMargin.HasValue) baseObj.TaxableMargin = updateObj.TaxableMargin.Value;
        if (updateObj.InitMargin.HasValue) baseObj.InitMargin = updateObj.InitMargin.Value;
        if (updateObj.MaintMargin.HasValue) baseObj.MaintMargin = updateObj.MaintMargin.Value;
        if (updateObj.SessionMargin.HasValue) baseObj.SessionMargin = updateObj.SessionMargin.Value;
        if (updateObj.TargetExcessMargin.HasValue) baseObj.TargetExcessMargin = updateObj.TargetExcessMargin.Value;
        if (updateObj.VarMargin.HasValue) baseObj.VarMargin = updateObj.VarMargin.Value;
        if (updateObj.RealisedPnl.HasValue) baseObj.RealisedPnl = updateObj.RealisedPnl.Value;
        if (updateObj.UnrealisedPnl.HasValue) baseObj.UnrealisedPnl = updateObj.UnrealisedPnl.Value;
        if (updateObj.IndicativeTax.HasValue) baseObj.IndicativeTax = updateObj.IndicativeTax.Value;
        if (updateObj.UnrealisedProfit.HasValue) baseObj.UnrealisedProfit = updateObj.UnrealisedProfit.Value;
        if (updateObj.SyntheticMargin.HasValue) baseObj.SyntheticMargin = updateObj.SyntheticMargin.Value;
        if (updateObj.WalletBalance.HasValue) baseObj.WalletBalance = updateObj.WalletBalance.Value;
        if (updateObj.MarginBalance.HasValue) baseObj.MarginBalance = updateObj.MarginBalance.Value;
        if (updateObj.MarginBalancePcnt.HasValue) baseObj.MarginBalancePcnt = updateObj.MarginBalancePcnt.Value;
        if (updateObj.MarginLeverage.HasValue) baseObj.MarginLeverage = updateObj.MarginLeverage.Value;
        if (updateObj.MarginUsedPcnt.HasValue) baseObj.MarginUsedPcnt = updateObj.MarginUsedPcnt.Value;
        if (updateObj.ExcessMargin.HasValue) baseObj.ExcessMargin = updateObj.ExcessMargin.Value;
        if (updateObj.ExcessMarginPcnt.HasValue) baseObj.ExcessMarginPcnt = updateObj.ExcessMarginPcnt.Value;
        if (updateObj.AvailableMargin.HasValue) baseObj.AvailableMargin = updateObj.AvailableMargin.Value;
        if (updateObj.WithdrawableMargin.HasValue) baseObj.WithdrawableMargin = updateObj.WithdrawableMargin.Value;
        if (updateObj.GrossLastValue.HasValue) baseObj.GrossLastValue = updateObj.GrossLastValue.Value;
        if (updateObj.Commission.HasValue) baseObj.Commission = updateObj.Commission.Value;
        if (updateObj.MakerFeeDiscount.HasValue) baseObj.MakerFeeDiscount = updateObj.MakerFeeDiscount.Value;
        if (updateObj.TakerFeeDiscount.HasValue) baseObj.TakerFeeDiscount = updateObj.TakerFeeDiscount.Value;
        // DateTime is a value type, so there is no absent case to skip here, unlike the nullable
        // fields above.
        baseObj.Timestamp = updateObj.Timestamp; // Always overwrite Timestamp
    }

}
