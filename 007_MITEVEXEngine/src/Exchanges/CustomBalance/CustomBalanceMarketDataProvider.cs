/*
 * Market data provider for custom balances that keeps all of MarketDataProviderBase's behaviour
 * and overrides Init to complete at once, with no setup work.
 */
using MITEVEX.Engine.ServicePackages;

namespace MITEVEX.Engine.Exchanges.CustomBalance
{
    public class CustomBalanceMarketDataProvider : MarketDataProviderBase
    {
        public CustomBalanceMarketDataProvider(HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(requestor, exchangeServicePackage, subWay, sWFunnel)
        {
        }

        public override Task Init()
        {
            return Task.CompletedTask;
        }
    }
}
