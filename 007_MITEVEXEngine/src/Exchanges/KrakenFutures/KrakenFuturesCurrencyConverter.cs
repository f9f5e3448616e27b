/*
 * Futures currency converter that adds nothing of its own and passes the Bob and service package
 * straight to ExchangeCurrencyConverter.
 */
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.KrakenFutures;

public class KrakenFuturesCurrencyConverter : ExchangeCurrencyConverter
{
    public KrakenFuturesCurrencyConverter(Bob bob, ExchangeServicePackage exchangeServicePackage) : base(bob,
        exchangeServicePackage)
    {
    }
}
