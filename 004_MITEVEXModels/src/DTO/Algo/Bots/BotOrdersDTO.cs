/*
 * Orders of one bot at a UTC time, grouped per leg; leg list starts empty.
 */
using MITEVEX.Models.DTO.Algo.Bots.Legs;

namespace MITEVEX.Models.DTO.Algo.Bots;

public record BotOrdersDTO
{
    public Guid BotGuid { get; set; }
    public DateTime DateTimeUTC { get; set; }
    public List<BotLegOrdersDTO> BotLegOrders { get; set; } = [];
}
