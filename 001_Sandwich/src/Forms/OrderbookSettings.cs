using Newtonsoft.Json;
using Sandwich.PortfolioManager.Forms;
using Sandwich.SupportTools;

namespace Sandwich.Forms
{
    /// <summary>
    /// Saves form layout data for order books
    /// </summary>
    public class OrderbookSettings : FormLayoutConfig
    {
        public override FormLayoutConfigType LayoutConfigType => FormLayoutConfigType.OrderBookSettings;
        /// <summary>
        /// The only data saved for an order book is its view choice.
        /// </summary>
        public OBView View { get; set; }
   }
}
