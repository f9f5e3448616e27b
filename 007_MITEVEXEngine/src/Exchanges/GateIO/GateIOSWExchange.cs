using MITEVEX.Models.EngineModels;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.GateIO
{
    /// <summary>
    /// Passes its dependencies straight to the base; GateIO trading is not implemented yet.
    /// </summary>
    public class GateIOSWExchange : SWExchangeBase
    {
        public GateIOSWExchange(PrivateExchangeBase privateExchangeBase, ExchangeServicePackage exchangeServicePackage, SubWay subWay,
            ClassificationHelper classificationHelper, SWFunnel sWFunnel) : base(privateExchangeBase, exchangeServicePackage, subWay, classificationHelper, sWFunnel)
        {
        }

        public override List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
        {
            return new List<ExchangeInstrumentKind>() { ExchangeInstrumentKind.Spot };
        }

        protected override Task AssignClientIdToOrder(SWPlaceOrder order, ExchangeInstrumentKind exchangeInstrumentKind, SWPlaceOrderFeedback sWPlaceOrderFeedback)
        {
            throw new NotImplementedException(this.GetType().Name + " does not implement the method AssignClientIdToOrder yet. Please log a feature request.");
        }
    }
}
