/*
 * Keeps a concurrent set of async callbacks and sends each automation add, update or remove event
 * to every registered callback in turn.
 */
using ConcurrentCollections;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations;

namespace MITEVEX.Engine.Automations;

public abstract class AutomationManagerBase
{
    public bool SubscribeToAutomationAddUpdateRemove(SWSubscribeType subscribe, Func<AutomationAddedOrRemoved, Task> callback)
    {
        // Subscribe adds the callback and any other value removes it; the result is false when the
        // callback is already present on add or absent on remove.
        return subscribe switch
        {
            SWSubscribeType.Subscribe => AutomationsAddUpdateRemoveSubscribers.Add(callback),
            _ => AutomationsAddUpdateRemoveSubscribers.TryRemove(callback)
        };
    }
    
    public async Task NotifyAutomationAddUpdateRemoveChanged(Guid automationId, AutomationModel model, AutomationChangeType changeType)
    {
        var obj = new AutomationAddedOrRemoved(automationId, model, changeType);
        // Each subscriber is awaited before the next starts, and a failing subscriber is logged
        // without stopping delivery to the rest.
        foreach (var subscriber in AutomationsAddUpdateRemoveSubscribers)
        {
            try
            {
                await subscriber.Invoke(obj);
            }
            catch (Exception e)
            {
                await MITEVEX.Utilities.GlobalServices.Logger.Error_UI(e, nameof(NotifyAutomationAddUpdateRemoveChanged));
            }
        }
    }
    protected readonly ConcurrentHashSet<Func<AutomationAddedOrRemoved, Task>> AutomationsAddUpdateRemoveSubscribers = [];
}
