using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.KrakenFutures;

/// <summary>
/// Passes its dependencies straight to the base; no order placement, status or feedback handling is
/// overridden here.
/// </summary>
public class KrakenFuturesSWExchange : SWExchangeBase
{
    public KrakenFuturesSWExchange(PrivateExchangeBase privateExchangeBase, ExchangeServicePackage exchangeServicePackage, SubWay subWay,
        ClassificationHelper classificationHelper, SWFunnel sWFunnel) : base(privateExchangeBase, exchangeServicePackage, subWay, classificationHelper, sWFunnel)
    {
    }
}
