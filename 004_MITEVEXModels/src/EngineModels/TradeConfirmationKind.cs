/*
 * Kinds of trade action that need confirmation, such as cancel, place, amend, or an algo close.
 */
namespace MITEVEX.Models.EngineModels;

public enum TradeConfirmationKind
{
    Cancel,
    Place,
    QuickTrade,
    MarketClose,
    Amend,
    AlgoClose
}
