using System.Text.Json.Serialization;
using MITEVEX.Models.EngineModels.Automations.Notifications;

namespace MITEVEX.Models.EngineModels.Automations
{
   


 

    /// <summary>
    ///      Represents an overview of an automation model, including its identifier, name, status, and relevant timestamps.
    /// </summary>
    /// <remarks>This record provides a high-level summary of an automation, suitable for displaying key
    /// information in user interfaces or logs.
    /// </remarks>
    public record AutomationModelOverview(
        Guid AutomationID,
        string Name,
        string Description,
        AutomationState AutomationState,
 
        DateTime? LastActionExecutionTimeUtc,
        DateTime LastFileWriteUtc,       
        DateTime? LastRevision, 
        DateTime? lastExecutionUtc, 
        DateTime? ExpireyDateUtc,
        DateTime? LastActionStateChangedUtc);
}
