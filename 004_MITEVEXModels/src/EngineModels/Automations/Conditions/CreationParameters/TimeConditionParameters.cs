/*
 * Parameters for a time-based condition, holding a single UTC time.
 */
namespace MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;

public class TimeConditionParameters : IConditionParameters {
    public ConditionType ConditionType => ConditionType.TimeBased;
    public DateTime ConditionTimeUtc { get; set; }
}
