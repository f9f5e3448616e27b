/*
 * Which worker wrote an automation log entry: automation, condition, action or notification.
 */
namespace MITEVEX.Models.EngineModels.Automations;

public enum AutomationLogType
{
    AutomationWorker,
    ConditionWorker,
    ActionWorker,
    NotificationWorker
}
