/*
 * Last-price condition model whose shared Parameters view returns LastPriceParameters, so code
 * handling any price-over-time condition reads the same object.
 */
using MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;

namespace MITEVEX.Models.EngineModels.Automations.Conditions;

public class LastPriceBasedConditionModel : PriceOverTimeBasedConditionModel {
    public override ConditionType Type => ConditionType.LastPrice;

    public required LastPriceConditionParameters LastPriceParameters { get; init; }

    public override PriceOverTimeConditionParameterBase Parameters
        => LastPriceParameters;
}
