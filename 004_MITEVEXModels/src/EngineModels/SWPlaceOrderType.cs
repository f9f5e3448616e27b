/*
 * Order placement types; Unknown is -1, so Market is 0.
 */
namespace MITEVEX.Models.EngineModels;

public enum SWPlaceOrderType
{
    Unknown = -1,
    Market,
    Limit,
    MaxSlippageLimitIOC,
    BacktestingLimit,
    BackTestingMarket
}
