/*
 * Immutable notice that an automation was added or removed, carrying its id, its model and the
 * change type, all fixed by the constructor with no setters.
 */
namespace MITEVEX.Models.EngineModels.Automations;

public class AutomationAddedOrRemoved
{
    public AutomationAddedOrRemoved(Guid automationId, AutomationModel automationModel, AutomationChangeType changeType)
    {
        AutomationId = automationId;
        AutomationModel = automationModel;
        ChangeType = changeType;
    }

    public Guid AutomationId { get; }
    public AutomationModel AutomationModel { get; }
    public AutomationChangeType ChangeType { get; }
}
