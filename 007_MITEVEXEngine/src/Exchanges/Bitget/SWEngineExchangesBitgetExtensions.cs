/*
 * Keeps a cached Bitget ticker current by copying a freshly received ticker into it field by
 * field. Code holding a reference to the cached instance sees the new values without the object
 * being replaced.
 */
namespace MITEVEX.Engine.Exchanges.Bitget
{
    public static class SWEngineExchangesBitgetExtensions
    {
        /// <summary>
        /// Each listed field, Symbol included, is overwritten without any check, so a null or
        /// default value in incoming replaces the value held before. A null instance or incoming
        /// throws NullReferenceException on the first assignment.
        /// </summary>
        public static void Update(this Bitget_Ticker instance, Bitget_Ticker incoming)
        {
            instance.High24h = incoming.High24h;
            instance.Close = incoming.Close;
            instance.Low24h = incoming.Low24h;
            instance.SystemTimestamp = incoming.SystemTimestamp;
            instance.BaseVolume = incoming.BaseVolume;
            instance.QuoteVolume = incoming.QuoteVolume;
            instance.BidSize = incoming.BidSize;
            instance.AskSize = incoming.AskSize;
            instance.UsdtVolume = incoming.UsdtVolume;
            instance.OpenUtc0 = incoming.OpenUtc0;
            instance.ChangeUtc = incoming.ChangeUtc;
            instance.Change = incoming.Change;
            instance.Open = incoming.Open;
            instance.Open24h = incoming.Open24h;
            instance.LastPrice = incoming.LastPrice;
            instance.BidPrice = incoming.BidPrice;
            instance.AskPrice = incoming.AskPrice;
            instance.OpenUtc = incoming.OpenUtc;
            instance.ChangeUtc24h = incoming.ChangeUtc24h;
            instance.Change24h = incoming.Change24h;

            // The mark, index, funding and delivery fields are copied the same way, so whatever
            // incoming holds for them replaces the cached values.
            instance.MarkPrice = incoming.MarkPrice;
            instance.IndexPrice = incoming.IndexPrice;
            instance.FundingRate = incoming.FundingRate;
            instance.HoldingAmount = incoming.HoldingAmount;
            instance.DeliveryStartTime = incoming.DeliveryStartTime;
            instance.DeliveryTime = incoming.DeliveryTime;
            instance.DeliveryStatus = incoming.DeliveryStatus;
            instance.NextFundingTime = incoming.NextFundingTime;

            instance.Symbol = incoming.Symbol;
        }
    }
}
