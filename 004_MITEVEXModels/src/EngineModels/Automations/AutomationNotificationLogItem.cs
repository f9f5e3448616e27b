/*
 * Log entry for notification workers; it takes a message, level and source id, and fills the
 * timestamp with the current UTC time.
 */
namespace MITEVEX.Models.EngineModels.Automations
{
    public record AutomationNotificationLogItem : AutomationLogItemBase
    {
        public AutomationNotificationLogItem(
            string Message,
            AutomationLogLevel LogLevel,
            Guid LoggedFrom
            ) : base(Message, LogLevel, LoggedFrom, DateTime.UtcNow) { }

        public override AutomationLogType AutomationLogType => AutomationLogType.NotificationWorker;
    }
}
