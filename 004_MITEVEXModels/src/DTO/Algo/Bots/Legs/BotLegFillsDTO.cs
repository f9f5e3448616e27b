/*
 * Pairs a bot leg's guid and name with its fills, set once through the constructor; the list
 * reference is stored as passed, so later changes to it show through.
 */
using MITEVEX.Models.DTO.Private;

namespace MITEVEX.Models.DTO.Algo.Bots.Legs
{
    public record BotLegFillsDTO
    {
        public Guid LegGuid { get; private set; }
        public string LegName { get; private set; }
        public List<SWFillDTO> Fills { get; private set; }

        public BotLegFillsDTO(Guid legGuid, string legName, List<SWFillDTO> fills)
        {
            LegGuid = legGuid;
            LegName = legName;
            Fills = fills;
        }
    }
}
