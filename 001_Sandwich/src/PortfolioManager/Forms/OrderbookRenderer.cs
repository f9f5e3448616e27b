/*
 * Holds event data that wraps a place-order trade action, and a tool strip renderer whose colours
 * come from a custom colour table.
 */
using Sandwich.Theming;
using System;
using System.Windows.Forms;


namespace Sandwich.PortfolioManager.Forms
{
    public class PlaceSWOrderEventArgs : EventArgs
    {
        public PlaceSWOrderEventArgs(TradeDMA.Tickets.PlaceOrderTradeAction orderParameters)
        {
            OrderParameters = orderParameters;
        }

        public TradeDMA.Tickets.PlaceOrderTradeAction OrderParameters { get; private set; }
    }

    public class OrderbookRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// All colours come from the table given to the base renderer, because no drawing method is
        /// overridden.
        /// </summary>
        public OrderbookRenderer() : base(new CustomContextMenuRendererColorTable())
        {
        }
    }
}
