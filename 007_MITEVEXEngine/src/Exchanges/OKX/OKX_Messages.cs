namespace MITEVEX.Engine.Exchanges.OKX
{
    /// <summary>
    /// The venue's instType values.
    /// </summary>
    public enum OKXInstrumentType
    {
        SPOT,
        MARGIN,
        SWAP,
        FUTURES,
        OPTION,
    }

    /// <summary>
    /// The account config's acctLv: 1 simple, 2 single-currency margin, 3 multi-currency margin,
    /// 4 portfolio margin.
    /// </summary>
    public enum OKXAccountMode
    {
        Simple = 1,
        SingleCurrencyMargin = 2,
        MultiCurrencyMargin = 3,
        PortfolioMargin = 4,
    }

    /// <summary>
    /// What an endpoint's rate limit is counted by.
    /// </summary>
    public enum OKXRateLimitRule
    {
        IP,
        UserID,
        UserID_InstrumentID,
    }
}
