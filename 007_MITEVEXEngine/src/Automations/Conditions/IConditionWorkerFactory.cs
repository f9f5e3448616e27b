using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Engine.Logging;

namespace MITEVEX.Engine.Automations.Conditions
{
    /// <summary>
    /// Builds the condition worker for a condition model.
    /// </summary>
    public interface IConditionWorkerFactory
    {
        Task<IInternalConditionWorker> GetWorker(IFilePerProcessLogger<AutomationLogItemBase> logger, ConditionModelBase conditionModelBase, AutomationServicePackage automationServicePackage);
    }
}
