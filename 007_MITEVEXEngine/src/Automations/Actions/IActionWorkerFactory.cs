using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Actions;
using MITEVEX.Engine.Logging;

namespace MITEVEX.Engine.Automations.Actions;

/// <summary>
/// Builds the action worker for an action model.
/// </summary>
public interface IActionWorkerFactory
{
    Task<IActionWorker> GetWorker(IFilePerProcessLogger<AutomationLogItemBase> logger, ActionModelBase actionModel, AutomationServicePackage automationServicePackage);
}
