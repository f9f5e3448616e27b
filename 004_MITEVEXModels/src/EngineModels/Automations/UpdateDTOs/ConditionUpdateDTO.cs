namespace MITEVEX.Models.EngineModels.Automations.UpdateDTOs;

public record class ConditionUpdateDTO {

    /// <summary>
    /// Set once when this update is created.
    /// </summary>
    public DateTime UpdateUtc { get; }
          = DateTime.UtcNow;

    public required Guid ConditionId { get; init; }

    /// <summary>
    /// Condition is currently met.
    /// </summary>
    public required bool? IsMet { get; init; }

    /// <summary>
    /// Distance for the whole automation, repeated on each condition update next to the condition's
    /// own distance.
    /// </summary>
    public required decimal? AutomationDistanceToTrigger { get; init; }

    /// <summary>
    /// Price gap in percent (0.05 = 5%), includes y-Axis Only.
    /// Only property off the last 500 items, make sure this is the last condition before triggering.
    /// </summary>
    public required decimal? ConditionDistanceToTrigger { get; init; }

    /// <summary>
    /// condition's last passed value, for knowing what the last passed value is.
    /// Cannot use ConditionSnapshot because the snapshots are being cleared each time they are sent to the socket.
    /// </summary>
    public required object? LastValue { get; init; }
}
