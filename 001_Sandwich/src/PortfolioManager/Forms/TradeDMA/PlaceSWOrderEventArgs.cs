/*
 * Event data wrapping one PlaceOrderTradeAction holding the order parameters, set at construction
 * and read-only to other code.
 */
using MITEVEX.Models.UIModels;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public class PlaceSWOrderEventArgs : EventArgs
    {
        public PlaceSWOrderEventArgs(PlaceOrderTradeAction orderParameters)
        {
            OrderParameters = orderParameters;
        }

        public PlaceOrderTradeAction OrderParameters { get; private set; }
    }
}
