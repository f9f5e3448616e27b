/*
 * Shared shape of every automation log entry: message, level, source id and UTC time, plus a log
 * type each subtype fixes.
 */
namespace MITEVEX.Models.EngineModels.Automations
{
    /// <summary>
    /// A with-expression copy keeps LogId and LogEntryUtc instead of getting new ones.
    /// </summary>
    public abstract record AutomationLogItemBase(
        string Message,
        AutomationLogLevel LogLevel,
        Guid LoggedFrom,
        DateTime LogEntryUtc)
    {
        public abstract AutomationLogType AutomationLogType { get; }
        /// <summary>
        /// Unique identifier for a log item.
        /// </summary>
        public Guid LogId { get; init; } = Guid.NewGuid();
    }
}
