/*
 * Turns an action model into the worker that runs it: the model's ActionType picks the worker
 * class and the model must also be of the matching concrete type. The result comes back as an
 * already completed task, and one shared instance is exposed through Instance.
 */
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Services;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Actions;
using MITEVEX.Utilities.Buffers;

namespace MITEVEX.Engine.Automations.Actions;

/// <summary>
/// This class is responsible for creating and managing ActionWorkers.
/// </summary>
public class ActionWorkerFactory : IActionWorkerFactory
{
    /// <summary>
    /// The factory holds no state, so this one instance can serve every caller.
    /// </summary>
    public static ActionWorkerFactory Instance { get; } = new ActionWorkerFactory();

    /// <summary>
    /// Returns an instance from the worker matching the actionModel if it exists.
    /// </summary>
    public Task<IActionWorker> GetWorker(IFilePerProcessLogger<AutomationLogItemBase> logger, ActionModelBase actionModel,
        AutomationServicePackage automationServicePackage)
    {
        IActionWorker worker = null;
        // Both the ActionType value and the model's runtime type must agree. For example,
        // ActionType.PlaceOrder with a model that is not a PlaceOrderActionModel leaves worker
        // null and ends in the exception below.
        switch (actionModel.ActionType)
        {
            case ActionType.StartAlgo:
                if (actionModel is StartAlgoActionModel startAlgoActionModel)
                    worker = new StartAlgoActionWorker(logger, startAlgoActionModel, automationServicePackage);
                break;
            case ActionType.PlaceOrder:
                if (actionModel is PlaceOrderActionModel placeOrderActionModel)
                    worker = new PlaceOrderActionWorker(logger, placeOrderActionModel, automationServicePackage);
                break;
            default:
                // Any ActionType other than StartAlgo or PlaceOrder throws here, before any worker
                // is built.
                throw new Exception($"Unknown action model {actionModel.ActionType}");
        }

        if (worker == null)
            throw new Exception($"Unable to create worked for {actionModel.ActionType}");

        // The work is synchronous, so Task.FromResult wraps the worker to fit the asynchronous
        // interface.
        return Task.FromResult(worker);
    }
}
