/*
 * Marks which kind of worker wrote a log entry.
 */
namespace MITEVEX.Models.EngineModels.Automations
{
    public enum AutomationLogType
    {
        /// <summary>
        /// Zero is the enum default, so an unset value reads as NullOrCorrupt.
        /// </summary>
        NullOrCorrupt = 0,
        AutomationWorker = 1,
        ActionWorker = 2,
        ConditionWorker = 3,
        NotificationWorker = 4
    }
}
