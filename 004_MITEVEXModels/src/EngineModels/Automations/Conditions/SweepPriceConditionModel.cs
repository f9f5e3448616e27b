/*
 * Sweep-price condition model; Parameters returns SweepPriceParameters, whose side and quantity
 * are reachable only through that concrete property.
 */
using MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;

namespace MITEVEX.Models.EngineModels.Automations.Conditions;

public class SweepPriceConditionModel : PriceOverTimeBasedConditionModel {
    public override ConditionType Type => ConditionType.SweepPrice;

    public required SweepPriceConditionParameters SweepPriceParameters { get; init; }
    public override PriceOverTimeConditionParameterBase Parameters
        => SweepPriceParameters;
}
