using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;

namespace Sandwich.PortfolioManager.Forms.DOMTrader
{
    /// <summary>
    /// A click on the bid or ask column of the ladder: the price of the clicked row and the side.
    /// </summary>
    public class DOMPlaceOrderEventArgs : EventArgs
    {
        public DOMPlaceOrderEventArgs(decimal price, BuySell buySell)
        {
            Price = price;
            BuySell = buySell;
        }

        public decimal Price { get; private set; }
        public BuySell BuySell { get; private set; }
    }

    /// <summary>
    /// Orders dragged from one row of the ladder to another: they move to the new price.
    /// </summary>
    public class DOMAmendOrdersEventArgs : EventArgs
    {
        public DOMAmendOrdersEventArgs(List<SWOrderDTO> orders, decimal newPrice)
        {
            Orders = orders;
            NewPrice = newPrice;
        }

        public List<SWOrderDTO> Orders { get; private set; }
        public decimal NewPrice { get; private set; }
    }

    /// <summary>
    /// Orders of one row of the ladder that the user cancels.
    /// </summary>
    public class DOMCancelOrdersEventArgs : EventArgs
    {
        public DOMCancelOrdersEventArgs(List<SWOrderDTO> orders)
        {
            Orders = orders;
        }

        public List<SWOrderDTO> Orders { get; private set; }
    }
}
