/*
 * Extends a position with a stop-loss, kept both as a percentage and as a price.
 */
using MITEVEX.Engine.Models.Private;

namespace MITEVEX.Engine.Exchanges;

// Used for backtesting.
public class SWBacktestingPosition : SWPosition
{
    public decimal StopLossPercentage { get; set; }

    public decimal StopLossPrice { get; set; }
}
