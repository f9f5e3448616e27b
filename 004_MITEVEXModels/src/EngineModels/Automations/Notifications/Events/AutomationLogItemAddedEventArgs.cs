/*
 * Event data carrying one log item, typed as T so that handlers get the specific
 * AutomationLogItemBase subclass without casting.
 */
namespace MITEVEX.Models.EngineModels.Automations.Notifications.Events;

public class AutomationLogItemAddedEventArgs<T> : EventArgs where T : AutomationLogItemBase
{
    public AutomationLogItemAddedEventArgs(T automationLogItem)
    {
        AutomationLogItem = automationLogItem;
    }

    public T AutomationLogItem { get; init; }
}
