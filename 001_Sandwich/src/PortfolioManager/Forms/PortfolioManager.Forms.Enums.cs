/*
 * Update kinds for balances, positions and orders, order filters, and settings pages.
 * UserSettingsView puts None last, so its default value is General.
 */
namespace Sandwich.PortfolioManager.Forms
{
    public enum BPOUpdateType
    {
        None,
        Balance,
        Position,
        Order
    }

    public enum OrdersFilter
    {
        None,
        Open,
        Completed,
        State,
        OrderId
    }

    public enum UserSettingsView
    {
        General,
        InputBoxes,
        Trading,
        TradeConfirmations,
        ToastNotifications,
        TelegramBot,
        HotKeys,
        AlgoDefaults,
        None
    }
}
