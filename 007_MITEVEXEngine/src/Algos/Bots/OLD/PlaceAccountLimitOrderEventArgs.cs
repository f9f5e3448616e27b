/*
 * Event arguments carrying a list of account limit orders and an expected net PnL in basis points.
 * The list reference is stored as passed and cannot be replaced afterwards, while the PnL figure
 * stays settable.
 */
namespace MITEVEX.Engine.Algos.Bots.OLD
{
    public class PlaceAccountLimitOrderEventArgs : EventArgs
    {
        public List<SWPlaceAccountLimitOrder> Orders { get; private set; }
        public decimal ExpectedNetPnLBps { get; set; }
        public PlaceAccountLimitOrderEventArgs(List<SWPlaceAccountLimitOrder> orders, decimal expectedNetPnLBps)
        {
            Orders = orders;
            ExpectedNetPnLBps = expectedNetPnLBps;
        }
    }
}
