/*
 * Futures private exchange that forwards its Bob, requestor, subscription objects and service
 * package to PrivateExchangeBase. Its initialisation only awaits the requestor's Init with false,
 * the same call the market data provider makes.
 */
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.KrakenFutures;

public class KrakenFuturesPrivateExchange : PrivateExchangeBase
{
    public KrakenFuturesPrivateExchange(Bob bob, HttpRequestorBase requestor,
        ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(bob, requestor,
        exchangeServicePackage, subWay, sWFunnel)
    {
    }

    public override async Task Init()
    {
        await Requestor.Init(false);
    }

    internal override Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameter)
    {
        throw new NotImplementedException(this.GetType().Name +
                                          " does not implement the method ValidateApiKey yet. Please log a feature request.");
    }
}
