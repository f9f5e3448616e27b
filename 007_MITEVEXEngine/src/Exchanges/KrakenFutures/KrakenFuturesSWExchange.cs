/*
 * Futures order-routing exchange built on SWExchangeBase around a private exchange; it declares
 * which instrument kinds it handles and otherwise relies on the base.
 */
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.KrakenFutures;

public class KrakenFuturesSWExchange : SWExchangeBase
{
    public KrakenFuturesSWExchange(PrivateExchangeBase privateExchangeBase, ExchangeServicePackage exchangeServicePackage, SubWay subWay,
        ClassificationHelper classificationHelper, SWFunnel sWFunnel) : base(privateExchangeBase, exchangeServicePackage, subWay, classificationHelper, sWFunnel)
    {
    }

    public override List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
    {
        // A fresh list is built on every call, so a caller that changes the result cannot alter
        // what later callers see; Future is the only kind reported.
        return new List<ExchangeInstrumentKind>() { ExchangeInstrumentKind.Future };
    }

    protected override Task AssignClientIdToOrder(SWPlaceOrder order, ExchangeInstrumentKind exchangeInstrumentKind, SWPlaceOrderFeedback sWPlaceOrderFeedback)
    {
        throw new NotImplementedException(this.GetType().Name +
                                          " does not implement the method AssignClientIdToOrder yet. Please log a feature request.");
    }
}
