namespace MITEVEX.Models.EngineModels.Automations.UpdateDTOs;

/// <summary>
/// Progress snapshot pushing one automation's latest model revision and its state together.
/// </summary>
public record class AutomationRevisionUpdateDTO {

    /// <summary>
    /// Stamped at construction and get-only, so an object initializer cannot set it.
    /// </summary>
    public DateTime UpdateUtc { get; }
          = DateTime.UtcNow;

    public required Guid AutomationId { get; init; }

    /// <summary>
    /// The complete ModelRevision.
    /// </summary>
    public required AutomationModelRevision LatestRevision { get; init; }
 
    /// <summary>
    /// The Current Automation State.
    /// </summary>
    public required AutomationState CurrentState { get; init; }

}
