/*
 * Price-condition parameters for the BBO condition type, adding the BBOSide to evaluate.
 */
namespace MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;

public class BBOPriceConditionParameters : PriceOverTimeConditionParameterBase {
    public override ConditionType ConditionType => ConditionType.BBO;

    public required BBOSide BBOSide { get; init; }
}
