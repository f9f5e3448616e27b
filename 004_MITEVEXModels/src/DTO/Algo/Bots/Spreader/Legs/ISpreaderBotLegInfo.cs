/*
 * Internal spreader leg info adding volume thresholds for placing final buy and sell trades.
 */
using MITEVEX.Models.DTO.Algo.Bots.Legs;

namespace MITEVEX.Models.DTO.Algo.Bots.Spreader.Legs;

internal interface ISpreaderBotLegInfo : IBotLegInfo
{
    decimal VolumeBeyondWhichToPlaceFinalBuyTrade { get; set; }
    decimal VolumeBeyondWhichToPlaceFinalSellTrade { get; set; }
}
