/*
 * Side of the best bid and offer: the best bid or the best offer.
 */
namespace MITEVEX.Models.EngineModels.Automations;

public enum BBOSide
{
    BestBid,
    BestOffer
}
