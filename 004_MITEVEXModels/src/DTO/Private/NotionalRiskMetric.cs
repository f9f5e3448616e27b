/*
 * Holds one API key's latest derivative notional, wallet balances, unrealised PnL and cross-margin
 * figures, tagged with the exchange, key ID and account name. ResetToZero clears the figures in
 * place. MaxValue reports the largest of the notional, balance and PnL values.
 */
using System.Diagnostics.CodeAnalysis;

using MITEVEX.WebService.Models;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Models.DTO.Private;

/// <summary>
/// Latest derivative notional value and wallet balance for individual user API's. 
/// </summary>
[GenerateUpdateMethod(typeof(NotionalRiskMetric))]
public class NotionalRiskMetric
{
    //SW metaData
    public ExchangeName ExchangeName            { get; set; }
    public string       ApiKeyUniqueId          { get; set; }   //API key unique ID
    public string       AccountName             { get; set; }   //API key name

    //Derivative Notional
    public decimal      DerivativeNotional      { get; set; } = 0;

    //Wallet Balance
    public decimal      SpotWalletBalance       { get; set; } = 0;
    public decimal      StableCoinWalletBalance { get; set; } = 0;
    public decimal      FiatWalletBalance       { get; set; } = 0;

    public decimal      UPnL                    { get; set; } = 0;

    #region custom leverage number
    public decimal      CustomLeverageNumber    { get; set; }
    public string       UserCurrency            { get; set; } = "";
    #endregion custom leverage number



    public decimal      CrossMarginRatio        { get; set; } = 0;
    public decimal      CrossMaintenanceMargin  { get; set; } = 0;
    public decimal      CrossAccountLeverage    { get; set; } = 0;


    /// <summary>
    /// Clears the numeric figures but keeps ExchangeName, ApiKeyUniqueId, AccountName and
    /// UserCurrency, so the instance stays tied to the same key and currency label.
    /// </summary>
    public void ResetToZero()
    {
        DerivativeNotional      = 0;
        SpotWalletBalance       = 0;
        StableCoinWalletBalance = 0;
        FiatWalletBalance       = 0;
        UPnL                    = 0;
        CustomLeverageNumber    = 0;

        CrossMarginRatio        = 0;
        CrossMaintenanceMargin  = 0;
        CrossAccountLeverage    = 0;
    }

    /// <summary>
    /// Takes the largest of the five notional, balance and PnL values and leaves out the leverage
    /// and cross-margin fields. With every value at zero except a UPnL of -50, the result is 0.
    /// </summary>
    public decimal MaxValue() =>
        new List<decimal>
        { 
            DerivativeNotional,
            SpotWalletBalance,
            StableCoinWalletBalance,
            FiatWalletBalance,
            UPnL
        }.Max();

}
