/*
 * Carries the account picked when an exchange account is selected, as an ISWExchange and an
 * ExchangeName, either of which may be null, both set only by the constructor.
 */
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public class ExchangeAccountSelectedEventArgs : EventArgs
    {
        public ISWExchange? SelectedSwExchange { get; private set; }
        public ExchangeName? SelectedExchange { get; private set; }

        public ExchangeAccountSelectedEventArgs(ISWExchange? swExchange, ExchangeName? exchange)
        {
            SelectedSwExchange = swExchange;
            SelectedExchange = exchange;
        }
    }
}
