/*
 * Per-account view of an instrument, extending ISWInstrument with tradeability, hedge and position
 * mode, API key, position limits, and margin mode and leverage settings.
 */
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Models.DTO.Private;

public interface IAccountInstrument : ISWInstrument
{
    bool AccountInstrumentTradeable { get; set; }
    bool HedgeMode { get; set; }
    bool CanAdjustHedgeMode { get; set; }
    PositionMode PositionMode { get; set; }
    string ApiKeyUniqueId { get; set; }
    decimal? MaxPositionQuantity { get; set; }
    decimal? MaxPositionValue { get; set; }
    /// <summary>
    /// The value limit's currency is nullable, like the limits themselves.
    /// </summary>
    string? MaxPositionValueCurrency { get; set; }
    MarginMode MarginMode { get; set; }
    /// <summary>
    /// Each margin setting has a matching AdjustmentLevel member.
    /// </summary>
    AdjustmentLevel MarginModeAdjustmentLevel { get; set; }
    decimal? CrossMarginLeverage { get; set; }
    decimal? IsolatedMarginLeverage { get; set; }
    AdjustmentLevel CrossMarginLeverageAdjustmentLevel { get; set; }
    AdjustmentLevel IsolatedMarginLeverageAdjustmentLevel { get; set; }
}
