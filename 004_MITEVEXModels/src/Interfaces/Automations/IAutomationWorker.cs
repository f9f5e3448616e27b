/*
 * Declares one automation: its latest model, synchronous subscriptions to revision, feedback,
 * condition, update and ready-state notifications, recent and full log reads, not-ready reasons,
 * revision validation and process start.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.UpdateDTOs;

namespace MITEVEX.Models.Interfaces.Automations;

public interface IAutomationWorker
{
    public Task<AutomationModel> GetLatestAutomationModel();

    public bool SubscribeToAutomationRevisionUpdate(
        SWSubscribeType subscribe,
        Func<AutomationRevisionUpdateDTO, Task> callback
    );

    public bool SubscribeToFeedback(
        SWSubscribeType subscribe,
        Func<AutomationLogItemBase, Task> callback
    );

    public bool SubscribeToConditionUpdate(
        SWSubscribeType subscribe,
        Func<ConditionUpdateDTO, Task> callback
    );

    public bool SubscribeToAutomationUpdate(
        SWSubscribeType subscribe,
        Func<AutomationUpdateDTO, Task> callback
    );

    public bool SubscribeToAutomationReadyStateChanged(
        SWSubscribeType subscribe,
        Func<AutomationNotReadyReasonsDTO, Task> callback
    );

    /// <summary>
    /// Both log reads are async and share AutomationLogItemBase, the same type the feedback
    /// subscription delivers.
    /// </summary>
    public Task<List<AutomationLogItemBase>> GetRecentLogs();

    public Task<List<AutomationLogItemBase>> GetFullLogHistory();

    /// <summary>
    /// Each reason comes paired with an object payload, so the payload's concrete type is known
    /// only at run time.
    /// </summary>
    public Task<List<KeyValuePair<AutomationNotReadyReason, object>>> GetAutomationNotReadyReason();

    public Task<AutomationRevisionValidationResult> ValidateRevision(
        AutomationModelRevision newAutomationModelRevision
    );

    public Task<bool> StartAutomationProcesses();
}
