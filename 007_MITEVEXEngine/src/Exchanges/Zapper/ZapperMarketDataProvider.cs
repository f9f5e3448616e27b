namespace MITEVEX.Engine.Exchanges.Zapper;

/// <summary>
/// A tracked wallet has no market data; only the requestor is prepared.
/// </summary>
internal class ZapperMarketDataProvider : MarketDataProviderBase
{
	public ZapperMarketDataProvider(HttpRequestorBase requestor, ServicePackages.ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(requestor, exchangeServicePackage, subWay, sWFunnel)
	{
	}

	public override Task Init()
	{
		return Task.CompletedTask;
	}
}
