namespace MITEVEX.Models.EngineModels.Automations;

/// <summary>
/// Expired through NoConditions take values 1 to 6; ConditionsNotInitialized onward take 7 to 10.
/// </summary>
public enum AutomationState
{
    Unknown,
    // IMPORTANT: don't disrupt these pre-completed cases that prevent the automation to continues
    Expired,
    ForcedComplete,
    Completed,
    ActionsNotReady,
    Disabled,
    NoConditions,
    // IMPORTANT: after these pre-completed cases, the automation can continue
    ConditionsNotInitialized,
    ConditionsInitializedButNotMonitoring,
    Monitoring,
    WaitingForRepetitionTimeToLapse //Condition is met and is reset to be monitored again
}
