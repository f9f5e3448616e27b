/*
 * Log entry for automation workers; the caller supplies the message, level and source id, and the
 * UTC timestamp is set on construction.
 */
namespace MITEVEX.Models.EngineModels.Automations
{
    public record AutomationWorkerLogItem : AutomationLogItemBase
    {
        public AutomationWorkerLogItem(
            string Message,
            AutomationLogLevel LogLevel,
            Guid LoggedFrom
            ) : base(Message, LogLevel, LoggedFrom, DateTime.UtcNow) { }

        public override AutomationLogType AutomationLogType => AutomationLogType.AutomationWorker;
    }
}
