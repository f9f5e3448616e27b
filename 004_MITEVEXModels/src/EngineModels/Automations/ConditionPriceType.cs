/*
 * Price a condition watches: last price, best bid or best offer.
 */
namespace MITEVEX.Models.EngineModels.Automations;
public enum ConditionPriceType
{
    LastPrice,
    BestBid,
    BestOffer,
}
