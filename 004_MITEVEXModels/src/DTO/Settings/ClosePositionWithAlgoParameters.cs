/*
 * Bundles the inputs for closing one position with an algo: the chosen configuration, the
 * position, the API key and account instrument, and how much to close. The amount is given as a
 * percentage or a quantity, along with the action type. All properties are init-only, so the
 * object cannot change after it is built.
 */
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.Enums;
using MITEVEX.Models.UIModels.PositionHelperModels;

namespace MITEVEX.Models.DTO.Settings;


public class ClosePositionWithAlgoParameters
{
    public ClosePositionWithAlgoConfiguration ClosePositionWithAlgoConfiguration { get; init; } = null!;

    public SWPositionDTO Position { get; init; } = null!;

    public ApiKeyDTO ApiKey { get; init; } = null!;
    public AccountInstrumentDTO AccountInstrument { get; init; } = null!;

    public decimal ClosePercentage { get; init; }

    public ClosePositionActionType CloseActionType { get; init; }

    public Guid? AlgoGuid { get; init; }

    public decimal MinValueInDefaultQuantityCurrency { get; init; }

    public decimal Quantity { get; init; }
}

/// <summary>
/// Adds the adaptive-chase order size bounds and the chase distance.
/// </summary>
public class ClosePositionWithAdaptiveChaseParameters : ClosePositionWithAlgoParameters
{
    public decimal MaxOrderSize { get; init; }

    public decimal MinOrderSize { get; init; }

    public decimal ChaseDistance { get; init; }
}
