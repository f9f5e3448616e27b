/*
 * Order types, from market and limit through stop-loss, take-profit, trailing, OCO and stop-limit.
 */
namespace MITEVEX.Models.EngineModels;

public enum OrderType
{
    Unknown,
    Market,
    Limit,
    Trigger,
    StopLossLimit,
    StopLossMarket,
    TakeProfitLimit,
    TakeProfitMarket,
    TrailingStop,
    OneCancelsOther,
    StopLimit,
}
