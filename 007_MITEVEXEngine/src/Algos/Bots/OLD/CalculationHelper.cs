/*
 * Plain holder of settable decimals: gross and net PnL, an expected net PnL in basis points, and
 * limit bid and offer prices and sizes.
 */
namespace MITEVEX.Engine.Algos.Bots.OLD
{
    public class CalculationHelper
    {
        public decimal GrossPnL { get; set; }

        public decimal NettPnL { get; set; }

        public decimal ExpectedNetPnLBps { get; set; }

        public decimal LimitBidPrice { get; set; }

        public decimal LimitBidSize { get; set; }

        public decimal LimitOfferPrice { get; set; }

        public decimal LimitOfferSize { get; set; }
    }
}
