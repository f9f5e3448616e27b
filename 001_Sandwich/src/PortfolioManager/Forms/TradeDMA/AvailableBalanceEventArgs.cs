namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    /// <summary>
    /// A click on an available balance of the account panel: the amount and its currency, which
    /// the ticket takes as its quantity.
    /// </summary>
    public class AvailableBalanceEventArgs : EventArgs
    {
        public AvailableBalanceEventArgs(decimal balance, string currency)
        {
            Balance = balance;
            Currency = currency;
        }

        public decimal Balance { get; private set; }
        public string Currency { get; private set; }
    }
}
