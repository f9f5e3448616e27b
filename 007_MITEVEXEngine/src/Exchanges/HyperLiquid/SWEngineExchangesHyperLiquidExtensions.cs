/*
 * Copies every candle field from an incoming candle onto an existing instance, so the object is
 * updated in place and every holder of it sees the new values; incoming must not be null.
 */
using MITEVEX.Utilities;

namespace MITEVEX.Engine.Exchanges.HyperLiquid
{
    public static class SWEngineExchangesHyperLiquidExtensions
    {
        public static void Update(this HyperliquidCandleData instance, HyperliquidCandleData incoming)
        {
            instance.CloseTime = incoming.CloseTime;
            instance.ClosePrice = incoming.ClosePrice;
            instance.HighPrice = incoming.HighPrice;
            instance.Interval = incoming.Interval;
            instance.LowPrice = incoming.LowPrice;
            instance.TradeCount = incoming.TradeCount;
            instance.OpenPrice = incoming.OpenPrice;
            instance.Symbol = incoming.Symbol;
            instance.OpenTime = incoming.OpenTime;
            instance.Volume = incoming.Volume;
        }
    }
}
