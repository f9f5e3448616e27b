/*
 * Log entry for action workers; the constructor takes only message, level and source id, and
 * stamps the entry with the current UTC time.
 */
namespace MITEVEX.Models.EngineModels.Automations
{
    public record AutomationActionLogItem : AutomationLogItemBase
    {
        public AutomationActionLogItem(
            string Message,
            AutomationLogLevel LogLevel,
            Guid LoggedFrom
            ) : base(Message, LogLevel, LoggedFrom, DateTime.UtcNow) { }

        /// <summary>
        /// Comes from the type and not from constructor input, so every instance reports
        /// ActionWorker.
        /// </summary>
        public override AutomationLogType AutomationLogType => AutomationLogType.ActionWorker;
    }
}
