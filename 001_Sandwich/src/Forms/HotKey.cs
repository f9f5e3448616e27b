/*
 * Lists the hotkey targets. Members take values from 0 upward in declaration order, so reordering
 * them changes their integers.
 */
namespace Sandwich.Forms
{
    public enum HotKey
    {
        Balances,
        Positions,
        Orders,
        PortfolioDashboard,
        Exposures,
        AutomationStation,
        AlgoManager,
        Watchlist,
        CLI,
        DMA,
        DOM, 
        Keys, 
        DuplicateWindow,
    }
}
