/*
 * Tool strip renderer whose colours come from CustomContextMenuRendererColorTable, handed to the
 * base constructor.
 */
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public class OrderbookRenderer : ToolStripProfessionalRenderer
    {
        public OrderbookRenderer() : base(new CustomContextMenuRendererColorTable())
        {
        }
    }
}
