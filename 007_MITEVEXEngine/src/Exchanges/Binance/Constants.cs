namespace MITEVEX.Engine.Exchanges.Binance
{
    /// <summary>
    /// The venue's values for a coin-margined order's positionSide and type.
    /// </summary>
    public static class Constants
    {
        public static class CoinMarginedFutures
        {
            public enum BotOrderSide
            {
                BOTH,
                LONG,
                SHORT,
            }

            public enum OrderType
            {
                LIMIT,
                MARKET,
            }
        }
    }
}
