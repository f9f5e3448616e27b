/*
 * Per-leg parameters of a bot keyed by Guid; null until assigned.
 */
using MITEVEX.Models.DTO.Algo.Bots.Legs;

namespace MITEVEX.Models.DTO.Algo.Bots;

public record BotParametersDTO
{
    public Dictionary<Guid, BotLegParameterDTO> BotLegParameters { get; set; }
}
