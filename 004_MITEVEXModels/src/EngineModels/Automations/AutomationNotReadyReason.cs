/*
 * Why an automation isn't ready, such as an account not loaded or an algo not ready.
 */
namespace MITEVEX.Models.EngineModels.Automations;

public enum AutomationNotReadyReason
{
    None,
    NeededAccountNotLoaded,
    NeededAccountLoading,
    AlgoNotInReadyState,
    NeededAccountLoadError
}
