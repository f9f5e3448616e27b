/*
 * Price-condition parameters for the SweepPrice type, adding a buy or sell side and a quantity.
 */
namespace MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;

public class SweepPriceConditionParameters : PriceOverTimeConditionParameterBase {
    public override ConditionType ConditionType => ConditionType.SweepPrice;

    public required BuySell Side { get; set; }
    public required decimal Quantity { get; set; }
}
