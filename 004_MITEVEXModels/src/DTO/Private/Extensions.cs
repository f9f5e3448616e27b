/*
 * Formats fills as one-line log and toast text, passes account-instrument currency and kind
 * lookups to the public extensions, and answers small questions about exposures, balances and
 * positions. The currency helpers read the instrument's own multiplier, exposure or
 * default-quantity currency type and send it to the same public lookup, so their output follows
 * that lookup. Each IsNonZero overload tests different fields, so what counts as empty depends on
 * the DTO type.
 */
#nullable enable
using System;
using System.Security.Principal;


using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Public = MITEVEX.Models.DTO.Public;

namespace MITEVEX.Models.DTO.Private;

public static class Extensions
{

    #region ISWFill Extensions

    /// <summary>
    /// The sign of FilledQuantity is dropped because BuySell already gives the side. The
    /// user-currency suffix appears only when both the amount and the currency are set, and the
    /// amount is rounded to two places, e.g. 1234.5678 becomes 1234.57.
    /// </summary>
    public static string ToLogString(this ISWFill swFill) =>
        $"{swFill.BuySell} {Math.Abs(swFill.FilledQuantity)} {swFill.QuantityExchangeUnit} of {swFill.SymbolSW} on {swFill.ExchangeName}"
        + (swFill.FilledQuantityUserCurrency == null || string.IsNullOrEmpty(swFill.UserCurrency)
        ? ""
        : $" in {Math.Round(swFill.FilledQuantityUserCurrency.Value,2)} {swFill.UserCurrency}");

    /// <summary>
    /// Same shape as the log text, but it uses the exchange's symbol instead of SymbolSW and has no
    /// user-currency part.
    /// </summary>
    public static string ToToastString(this ISWFill swFill) =>
        $"{swFill.BuySell} {Math.Abs(swFill.FilledQuantity)} {swFill.QuantityExchangeUnit} of {swFill.SymbolExchange} on {swFill.ExchangeName}";
  
    #endregion ISWFill Extensions

    #region AI Extensions

    public static string GetCurrencyString(this IAccountInstrument ai, CurrencyType currencyType) =>
        Public.Extensions.GetCurrencyString(ai, currencyType);

    public static InstrumentKindSW GetInstrumentKindSW(this IAccountInstrument ai) =>
        Public.Extensions.GetInstrumentKindSW(ai);

    public static string GetMultiplierCurrency(this IAccountInstrument ai) =>
        Public.Extensions.GetCurrencyString(ai, ai.MultiplierCurrencyType);

    public static string GetExposureCurrency(this IAccountInstrument ai) =>
        Public.Extensions.GetCurrencyString(ai, ai.ExposureCurrencyType);

    public static string GetDefaultQuantityCurrency(this IAccountInstrument ai) =>
        Public.Extensions.GetCurrencyString(ai, ai.DefaultQuantityCurrencyType);

    public static string ToString(this IAccountInstrument ai) =>
        ai.SymbolSW;

    /// <summary>
    /// Returns null for any margin mode other than Cross or Isolated.
    /// </summary>
    public static decimal? GetLeverageForCurrentMarginMode(this IAccountInstrument ai) =>
        ai.MarginMode switch
        {
            MarginMode.Cross    => ai.CrossMarginLeverage,
            MarginMode.Isolated => ai.IsolatedMarginLeverage,
            _                   => null
        };

    #endregion AI Extensions

    #region SWExposure Extensions

    public static string GetSide(this SWExposureDTO swe)
    {
        // An unset DataType is treated as the long side.
        if (swe.DataType == default(SWDataType)) 
            return "Long";

        // Other data types have no side, so they give an empty string.
        if (swe.DataType != SWDataType.Positions)
            return "";

        // Zero counts as Long; only a negative EE_FromPositions gives Short.
        return (swe.EE_FromPositions >= 0) ? "Long" : "Short";
    }
        
    public static bool IsNonZero(this SWExposureDTO swExposure) =>
        swExposure.Effective_Exposure != 0;

    #endregion SWExposure Extensions

    #region SWBalance Extensions

    /// <summary>
    /// A missing Available value counts as zero, so a balance with zero NAV and null Available is
    /// treated as empty.
    /// </summary>
    public static bool IsNonZero(this SWBalanceDTO swBalance) =>
        swBalance.BaseCurrency_NAV  != 0 ||
        swBalance.BaseCurrency_Available.HasValue && swBalance.BaseCurrency_Available.Value != 0;

    #endregion SWBalance Extensions

    #region SWPosition Extensions

    public static bool IsNonZero(this SWPositionDTO swPosition) =>
        swPosition.QuantityExchange != 0;

    #endregion SWPosition Extensions
        
}
