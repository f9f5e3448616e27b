/*
 * Market data provider for backtesting whose Init completes at once without fetching anything, so
 * startup does no network work; all other behaviour comes from MarketDataProviderBase.
 */
using MITEVEX.Engine.ServicePackages;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.BacktestingExchange
{
	public class BacktestingMarketDataProvider : MarketDataProviderBase
	{
		public BacktestingMarketDataProvider(HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel)
			: base(requestor, exchangeServicePackage, subWay, sWFunnel)
		{
		}

		public override Task Init()
		{
			return Task.CompletedTask;
		}
	}
}
