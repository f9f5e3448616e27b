/*
 * Futures market data provider whose only behaviour beyond the base is awaiting its requestor's
 * Init with false.
 */
using MITEVEX.Engine.ServicePackages;

namespace MITEVEX.Engine.Exchanges.KrakenFutures;

public class KrakenFuturesMarketDataProvider : MarketDataProviderBase
{
    public KrakenFuturesMarketDataProvider(HttpRequestorBase requestor,
        ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(requestor,
        exchangeServicePackage,
        subWay, sWFunnel)
    {
    }

    public override async Task Init()
    {
        await Requestor.Init(false);
    }
}
