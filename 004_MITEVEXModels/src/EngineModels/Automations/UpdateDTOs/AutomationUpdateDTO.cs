namespace MITEVEX.Models.EngineModels.Automations.UpdateDTOs;

/// <summary>
/// Display snapshot of one automation, with per-condition and per-action updates in separate lists.
/// </summary>
public record class AutomationUpdateDTO {

    /// <summary>
    /// Stamped at construction and get-only, so every new update carries its own creation time.
    /// </summary>
    public DateTime UpdateUtc { get; }
         = DateTime.UtcNow;

    /// <summary>
    /// Lets receivers match this update to its automation, and to its conditions and actions.
    /// </summary>
    public required Guid AutomationId { get; init; }

    /// <summary>
    /// Distance to trigger in percent (0.05 = 5%).
    /// </summary>
    public required decimal? DistanceToTrigger { get; init; }

    /// <summary>
    /// Conditions are met (can only trigger if true).
    /// </summary>
    public required bool? ConditionsMet { get; init; }

    /// <summary>
    /// The previous times when the automation's actions ran.
    /// </summary>
    public required IReadOnlyList<DateTime> ActionExecutionTimesUtc { get; init; }

    /// <summary>
    /// The Current Automation State.
    /// </summary>
    public required AutomationState State { get; init; }

    /// <summary>
    /// List of Condition updates.
    /// </summary>
    public required IReadOnlyList<ConditionUpdateDTO> ConditionUpdates { get; init; }

    /// <summary>
    /// List of Action updates.
    /// </summary>
    public required IReadOnlyList<ActionUpdateDTO> ActionUpdates { get; init; }

    /// <summary>
    /// List reasons why model is not ready.
    /// </summary>
    public required AutomationNotReadyReasonsDTO AutomationNotReadyReasons { get; init; }
}
