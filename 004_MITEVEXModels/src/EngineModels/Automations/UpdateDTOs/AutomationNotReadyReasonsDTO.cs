using System.Diagnostics.CodeAnalysis;

namespace MITEVEX.Models.EngineModels.Automations.UpdateDTOs
{
    /// <summary>
    /// UpdateUtc has no setter, so it is fixed when the object is built, and a with-expression
    /// keeps that time. The list allows repeated reasons and preserves their order.
    /// </summary>
    public record AutomationNotReadyReasonsDTO
    {
        /// <summary>
        /// The time that the automation gathered the not ready reasons and transmitted them to the API engine, as UTC time.
        /// </summary>
        public DateTime UpdateUtc { get; } = DateTime.UtcNow;
        /// <summary>
        /// The Guid of the associated automation.
        /// </summary>
        public required Guid AutomationId { get; init; }
        /// <summary>
        /// The state of the automation when this AutomationReadinessChange was created.
        /// </summary>
        public required AutomationState State { get; init; }
        /// <summary>
        /// The reasons that the automation was transitioned to the not ready state.
        /// </summary>
        public required List<KeyValuePair<AutomationNotReadyReason, object>> AutomationNotReadyReasons { get; init; }
    }
}
