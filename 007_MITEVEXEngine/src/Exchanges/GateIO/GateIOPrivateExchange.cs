using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.GateIO
{
    /// <summary>
    /// GateIO has market data only; private calls are not implemented yet.
    /// </summary>
    public class GateIOPrivateExchange : PrivateExchangeBase
    {
        public GateIOPrivateExchange(Bob bob, HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(bob, requestor, exchangeServicePackage, subWay, sWFunnel)
        {
        }

        public override Task Init()
        {
            return Task.CompletedTask;
        }

        internal override Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameter)
        {
            throw new NotImplementedException(this.GetType().Name + " does not implement the method ValidateApiKey yet. Please log a feature request.");
        }
    }
}
