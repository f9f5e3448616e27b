/*
 * Extends SWPlaceLimitOrder with an ISWExchange account and a UTC timestamp.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Algos.Bots.OLD
{
    public class SWPlaceAccountLimitOrder : SWPlaceLimitOrder
    {
        public ISWExchange Account { get; set; }
        public DateTime TimestampUtc { get; set; }
    }
}
