/*
 * Metric choices for pings: none, UPnL, NAV, or ClosestToLiq.
 */
namespace MITEVEX.Models.EngineModels;

public enum PingMetric
{
    None,
    UPnL,
    NAV,
    ClosestToLiq,
}
