/*
 * Price-condition parameters for the LastPrice type, adding nothing to the shared base.
 */
namespace MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;

public class LastPriceConditionParameters : PriceOverTimeConditionParameterBase {
    public override ConditionType ConditionType => ConditionType.LastPrice;
}
