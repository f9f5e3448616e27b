/*
 * Adds a Multiplier to the shared leg parameters, which the constructor sets to one.
 */
using MITEVEX.Models.DTO.Algo.Bots.Legs;

namespace MITEVEX.Models.DTO.Algo.Bots.Spreader.Legs;

public record AnchorLegParameterDTO : BotLegParameterDTO
{
    public decimal Multiplier { get; set; }

    public AnchorLegParameterDTO() =>
        this.Multiplier = decimal.One;
}
