/*
 * Carries a worker together with its current not-ready reasons, each paired with an accompanying
 * value, so ready-state handlers receive both in a single argument.
 */
using MITEVEX.Models.EngineModels.Automations;

namespace MITEVEX.Engine.Automations.Old;

public class AutomationWorkerReadyStateChangedEventArgs : EventArgs
{
    public AutomationWorkerReadyStateChangedEventArgs(
        AutomationWorker automationWorker, 
        List<KeyValuePair<AutomationNotReadyReason, object>> automationNotReadyReasons)
    {
        AutomationWorker = automationWorker;
        AutomationNotReadyReasons = automationNotReadyReasons;
    }

    public AutomationWorker AutomationWorker { get; init; }

    public List<KeyValuePair<AutomationNotReadyReason, object>> AutomationNotReadyReasons { get; init; }
}
