/*
 * Turns an aggression level into three adaptive-chase defaults: an order book level in basis
 * points, and the minimum and maximum order size as fractions of the total. Two sets of defaults
 * can be compared value by value.
 */
namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;

public class AdaptiveChaseDefaults
{
    /// <summary>
    /// Property initializers run before this body. A level with no case here keeps 5, 0.15 and
    /// 0.05, the same values that Neutral and Override set.
    /// </summary>
    public AdaptiveChaseDefaults(MITEVEX.Models.Enums.AggressionLevel level)
    {
        switch (level)
        {
            case MITEVEX.Models.Enums.AggressionLevel.Passive:
                OrderbookLevelInBps = 10m;
                // Sizes are fractions rather than whole percentages, so 0.09 means 9% of the
                // total.
                MaxOrderSizePercentageOfTotal = 0.09m;
                MinOrderSizePercentageOfTotal = 0.03m;
                break;
            case MITEVEX.Models.Enums.AggressionLevel.Neutral:
                OrderbookLevelInBps = 5m;
                MaxOrderSizePercentageOfTotal = 0.15m;
                MinOrderSizePercentageOfTotal = 0.05m;
                break;
            case MITEVEX.Models.Enums.AggressionLevel.Aggressive:
                OrderbookLevelInBps = 1m;
                MaxOrderSizePercentageOfTotal = 0.2m;
                MinOrderSizePercentageOfTotal = 0.07m;
                break;
            case MITEVEX.Models.Enums.AggressionLevel.Override:
                OrderbookLevelInBps = 5m;
                MaxOrderSizePercentageOfTotal = 0.15m;
                MinOrderSizePercentageOfTotal = 0.05m;
                break;
        }
    }

    public decimal OrderbookLevelInBps { get; set; } = 5m;
    public decimal MaxOrderSizePercentageOfTotal { get; set; } = 0.15m;
    public decimal MinOrderSizePercentageOfTotal { get; set; } = 0.05m;

    /// <summary>
    /// Decimal equality ignores trailing zeros, so 0.15 and 0.150 count as equal. A null argument
    /// returns false.
    /// </summary>
    public bool Equals(AdaptiveChaseDefaults defaults)
    {
        if (defaults == null)
        {
            return false;
        }

        return defaults.OrderbookLevelInBps == this.OrderbookLevelInBps
               && defaults.MinOrderSizePercentageOfTotal == this.MinOrderSizePercentageOfTotal
               && defaults.MaxOrderSizePercentageOfTotal == this.MaxOrderSizePercentageOfTotal;
    }
}
