/*
 * Time-based condition deriving from ConditionModelBase directly, so it carries no instrument,
 * only TimeConditionParameters.
 */
using MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;

namespace MITEVEX.Models.EngineModels.Automations.Conditions;

public class TimeBasedConditionModel : ConditionModelBase {
    public override ConditionType Type => ConditionType.TimeBased;
    public required TimeConditionParameters Parameters { get; init; }
}
