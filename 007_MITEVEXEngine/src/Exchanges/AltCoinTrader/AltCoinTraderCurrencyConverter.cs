/*
 * Gives AltCoinTrader an ExchangeCurrencyConverter bound to a Bob and service package, adding no
 * behaviour of its own.
 */
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.ServicePackages;

namespace MITEVEX.Engine.Exchanges.AltCoinTrader;

public class AltCoinTraderCurrencyConverter : ExchangeCurrencyConverter
{
    public AltCoinTraderCurrencyConverter(Bob bob, ExchangeServicePackage exchangeServicePackage) : base(bob, exchangeServicePackage)
    {
    }
}
