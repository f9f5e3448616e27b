/*
 * Enums for the DMA screens: the kind of selection change, the DMA purpose, and a dropdown's
 * purpose.
 */
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public enum ChangeType
    {
        Instrument,
        Account,
        Exchange
    }

    public enum DMAPurpose
    {
        Default,
        DOM,
    }

    public enum DropDownPurpose
    {
        DMA,
        PriceCondition,
        DOM
    }
}
