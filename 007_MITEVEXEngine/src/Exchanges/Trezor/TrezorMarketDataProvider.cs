/*
 * Market data provider for Trezor that passes its dependencies to the base class and needs no
 * startup work: Init returns an already completed task.
 */
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.Socket;

namespace MITEVEX.Engine.Exchanges.Trezor
{
	internal class TrezorMarketDataProvider : MarketDataProviderBase
	{
		public TrezorMarketDataProvider(HttpRequestorBase requestor, MITEVEX.Engine.ServicePackages.ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(requestor, exchangeServicePackage, subWay, sWFunnel)
		{
		}

		public override Task Init()
		{
			return Task.CompletedTask;
		}
	}
}
