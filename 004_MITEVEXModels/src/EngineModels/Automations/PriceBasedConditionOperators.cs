/*
 * Comparison for price conditions: at or below, or at or above, the target price.
 */
namespace MITEVEX.Models.EngineModels.Automations;

public enum PriceBasedConditionOperators
{
    LessThanOrEqualToTargetPrice,
    GreaterThanOrEqualToTargetPrice,
}
