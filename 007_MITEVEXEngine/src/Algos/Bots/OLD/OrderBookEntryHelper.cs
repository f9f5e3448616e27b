/*
 * Holds one order book level's price and size, an average price, a cumulative size, and a
 * CalculationHelper held as MaxPnL.
 */
namespace MITEVEX.Engine.Algos.Bots.OLD
{
    public class OrderBookEntryHelper
    {
        public decimal Price { get; set; }

        public decimal Size { get; set; }

        public decimal AveragePrice { get; set; }

        public decimal CumulativeSize { get; set; }

        public CalculationHelper MaxPnL { get; set; }
    }
}
