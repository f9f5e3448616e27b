using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.ServicePackages;

namespace MITEVEX.Engine.Exchanges.HTX
{
    /// <summary>
    /// Adds nothing to the base converter; all behaviour is inherited.
    /// </summary>
    public class HTXCurrencyConverter : ExchangeCurrencyConverter
    {
        public HTXCurrencyConverter(Bob bob, ExchangeServicePackage exchangeServicePackage) : base(bob, exchangeServicePackage)
        {
        }
    }
}
