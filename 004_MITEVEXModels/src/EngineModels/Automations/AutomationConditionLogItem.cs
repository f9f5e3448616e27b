/*
 * Log entry from a condition check that also records whether the condition held and the last value
 * it read. The timestamp is taken in UTC when the record is built.
 */
namespace MITEVEX.Models.EngineModels.Automations
{
    public record AutomationConditionLogItem(
        bool ConditionWasMet,
        object? LastConditionValue,
        string Message,
        AutomationLogLevel LogLevel,
        Guid LoggedFrom
        ) : AutomationLogItemBase(Message, LogLevel, LoggedFrom, DateTime.UtcNow)
    {
        public bool ConditionWasMet { get; init; } = ConditionWasMet;
        /// <summary>
        /// May be null and may hold any type, so record equality compares it through that value's
        /// own Equals.
        /// </summary>
        public object? LastConditionValue { get; init; } = LastConditionValue;

        public override AutomationLogType AutomationLogType => AutomationLogType.ConditionWorker;
    }
}
