/*
 * Price condition for the BBO type, whose shared Parameters view returns the BBO-specific
 * parameters, including the side.
 */
using MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;

namespace MITEVEX.Models.EngineModels.Automations.Conditions;

public class BBOBasedConditionModel : PriceOverTimeBasedConditionModel {
    public override ConditionType Type => ConditionType.BBO;
  
    public required BBOPriceConditionParameters BBOPriceParameters { get; init; }

    public override PriceOverTimeConditionParameterBase Parameters
        => BBOPriceParameters;
}
