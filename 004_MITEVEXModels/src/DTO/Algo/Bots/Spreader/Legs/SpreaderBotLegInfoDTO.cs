/*
 * Extends the shared leg info with two decimal volumes, one kept for buys and one for sells.
 */
using MITEVEX.Models.DTO.Algo.Bots.Legs;

namespace MITEVEX.Models.DTO.Algo.Bots.Spreader.Legs;

public record SpreaderBotLegInfoDTO : BotLegInfoDTO, ISpreaderBotLegInfo
{
    public decimal VolumeBeyondWhichToPlaceFinalBuyTrade { get; set; }
    
    public decimal VolumeBeyondWhichToPlaceFinalSellTrade { get; set; }
}
