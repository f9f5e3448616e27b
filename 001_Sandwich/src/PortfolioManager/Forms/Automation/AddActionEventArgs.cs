/*
 * Carries one TradeAction as event data, set once in the constructor and read-only to subscribers.
 */
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    public class AddActionEventArgs : System.EventArgs
    {
        public AddActionEventArgs(TradeAction action)
        {
            Action = action;
        }

        public TradeAction Action { get; private set; }
    }
}
