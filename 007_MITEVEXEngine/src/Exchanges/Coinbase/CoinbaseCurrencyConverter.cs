using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.ServicePackages;

namespace MITEVEX.Engine.Exchanges.Coinbase
{
    /// <summary>
    /// Adds nothing to the base converter; all behaviour is inherited.
    /// </summary>
    public class CoinbaseCurrencyConverter : ExchangeCurrencyConverter
    {
        public CoinbaseCurrencyConverter(Bob bob, ExchangeServicePackage exchangeServicePackage) : base(bob, exchangeServicePackage)
        {
        }
    }
}
