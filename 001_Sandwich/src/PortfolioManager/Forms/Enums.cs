/*
 * Scopes for the close, cancel and clear-completed actions. ClearCompletedOrderType has no access
 * modifier, so it is internal like the other two.
 */
namespace Sandwich.PortfolioManager.Forms
{
    internal enum CloseType
    {
        Selected,
        All,
        Buys,
        Sells
    }

    internal enum CancelType
    {
        Selected,
        All,
        Buys,
        Sells
    }

    enum ClearCompletedOrderType
    {
        Selected,
        All,
    }
}
