/*
 * Declares the owner of automation workers: creating, updating, starting, disabling and removing
 * automations by Guid, finding workers by automation or algo Guid, loading accounts, validating
 * parameters and checking whether keys can be unloaded. Additions, updates and removals are
 * exposed through one subscription.
 */
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations;

namespace MITEVEX.Models.Interfaces.Automations;

public interface IAutomationManager
{
    public Task<List<IAutomationWorker>> GetAutomationWorkers();

    public Task<List<AutomationModelOverview>> GetAutomationOverviews();

    public Task<IAutomationWorker> CreateAutomation(AutomationParameters parameters);

    public Task UpdateAutomation(Guid automationId, AutomationParameters getParameters);

    public Task LoadRequiredAccounts(Guid automationId);

    public Task TryStopAndRemoveAutomation(Guid automationId);

    public Task DisableAutomation(Guid automationId);

    public Task ForceRunActions(Guid automationId, bool markAsCompleted = false);

    public Task<bool> StartAutomation(Guid automationId);

    public List<ApiKeyDTO> GetNecessaryAccounts(Guid automationId);

    public bool SubscribeToAutomationAddUpdateRemove(
        SWSubscribeType subscribe,
        Func<AutomationAddedOrRemoved, Task> callback
    );

    /// <summary>
    /// Both lookups declare the out worker nullable, so callers have to handle a null worker.
    /// </summary>
    public bool TryGetAutomationWorker(Guid automationId, out IAutomationWorker? worker);

    public bool TryGetAutomationWorkerFromAlgoGuid(Guid algoGuid, out IAutomationWorker? worker);

    public void PrioritiseLoadingOfAutomation(Guid priorityGuid);

    /// <summary>
    /// Returns Task&lt;bool&gt; and takes an optional explanation that defaults to null.
    /// </summary>
    public Task<bool> SendLogs(Guid id, string? userExplanation = null);

    public bool CanUnloadOrReloadKeysBecauseOfRunningAutomations(
        List<ApiKeyDTO> keys,
        out string message
    );

    public Task<AutomationRevisionValidationResult> ValidateParameters(
        Guid automationId,
        AutomationParameters parameters
    );
}
