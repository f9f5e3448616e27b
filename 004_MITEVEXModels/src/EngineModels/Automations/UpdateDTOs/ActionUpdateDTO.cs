/*
 * Immutable update for one action, giving its id, execution count and last state; each must be set
 * when the record is created.
 */
using System.Diagnostics.CodeAnalysis;

namespace MITEVEX.Models.EngineModels.Automations.UpdateDTOs
{
    public record ActionUpdateDTO
    {
        public required Guid ActionId { get; init; }
        public required int TimesExecuted { get; init; }
        public required object LastState { get; init; }
    }
}
