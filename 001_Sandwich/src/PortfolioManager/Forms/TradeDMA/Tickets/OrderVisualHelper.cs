/*
 * Holds a decimal price and quantity pair and renders both as one labelled text string.
 */
namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public class OrderVisualHelper
    {
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public override string ToString()
        {
            return $"Price: {Price}, Quantity: {Quantity}";
        }
    }
}
