using MITEVEX.Engine.ServicePackages;

namespace MITEVEX.Engine.Exchanges.KrakenFutures;

/// <summary>
/// No futures-specific behaviour; everything comes from the base provider.
/// </summary>
public class KrakenFuturesMarketDataProvider : MarketDataProviderBase
{
    public KrakenFuturesMarketDataProvider(HttpRequestorBase requestor,
        ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(requestor,
        exchangeServicePackage,
        subWay, sWFunnel)
    {
    }

    public override Task Init()
    {
        throw new NotImplementedException(this.GetType().Name +
                                          " does not implement the method Init yet. Please log a feature request.");
    }
}
