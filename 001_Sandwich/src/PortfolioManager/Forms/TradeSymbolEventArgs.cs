namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// Raised by the positions table when the user asks to trade a position's symbol.
    /// </summary>
    public class TradeSymbolEventArgs : EventArgs
    {
    }
}
