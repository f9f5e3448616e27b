/*
 * Kinds of trade request: place, amend, or cancel.
 */
namespace MITEVEX.Models.EngineModels;

public enum TradeType
{
    Unknown,
    Place,
    Amend,
    Cancel
}
