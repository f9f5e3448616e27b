/*
 * Immutable record that groups the order DTOs belonging to a single bot leg, identified by its
 * Guid and name; values are set only through the constructor.
 */
using System;
using MITEVEX.Models.DTO.Private;

namespace MITEVEX.Models.DTO.Algo.Bots.Legs
{
    public record BotLegOrdersDTO
    {
        public Guid LegGuid { get; private set; }
        public string LegName { get; private set; }
        public List<SWOrderDTO> Orders { get; private set; }

        public BotLegOrdersDTO(Guid legGuid, string legName, List<SWOrderDTO> orders)
        {
            LegGuid = legGuid;
            LegName = legName;
            Orders = orders;
        }
    }
}
