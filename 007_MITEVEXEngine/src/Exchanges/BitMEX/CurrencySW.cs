namespace MITEVEX.Engine.Exchanges.BitMEX
{
    /// <summary>
    /// Currency codes as the engine names them.
    /// </summary>
    public static class CurrencySW
    {
        public const string USDT = "USDT";
        public const string ETH = "ETH";
        public const string SOL = "SOL";
    }
}
