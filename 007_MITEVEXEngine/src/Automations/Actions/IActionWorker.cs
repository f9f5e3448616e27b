using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Actions;

namespace MITEVEX.Engine.Automations.Actions;

/// <summary>
/// One action of an automation, as its automation worker runs it.
/// </summary>
public interface IActionWorker
{
    ActionModelBase ActionModel { get; }
    bool IsReadyToRunAction { get; }
    Task Initialize();
    Task<bool> RunAction(AutomationModel model);
    Task ShutdownWorker();
    IEnumerable<ApiKeyDTO> GetNecessaryAccounts();
    List<KeyValuePair<AutomationNotReadyReason, object>> GetAutomationNotReadyReason();
}
