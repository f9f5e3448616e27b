/*
 * Progress of a trade request: sending, then successful or failed.
 */
namespace MITEVEX.Models.EngineModels;

public enum TradeState
{
    Unknown,
    Sending,
    Successful,
    Failed
}
