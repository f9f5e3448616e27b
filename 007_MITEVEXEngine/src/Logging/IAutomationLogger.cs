using MITEVEX.Models.EngineModels.Automations;

namespace MITEVEX.Engine.Logging;

/// <summary>
/// An automation's log, with the newest entries of each kind of worker.
/// </summary>
public interface IAutomationLogger : IFilePerProcessLogger<AutomationLogItemBase>
{
    List<AutomationWorkerLogItem> RecentAutomationWorkerLogs { get; }
    List<AutomationConditionLogItem> RecentConditionWorkerLogs { get; }
    List<AutomationActionLogItem> RecentActionWorkerLogs { get; }
    List<AutomationNotificationLogItem> RecentNotificationWorkerLogs { get; }
}
