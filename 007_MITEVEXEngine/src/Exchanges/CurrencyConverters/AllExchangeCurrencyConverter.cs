/*
 * Performs no actual conversion. Init only logs a one-time warning, and ConvertCurrency returns a
 * CurrencyConversion that carries just the source currency, the target currency and the initial
 * value, with no rate looked up.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.CurrencyConverters;

public class AllExchangeCurrencyConverter : ExchangeCurrencyConverter
{
    public AllExchangeCurrencyConverter(Bob bob, ServicePackages.ExchangeServicePackage exchangeServicePackage)
        : base(bob, exchangeServicePackage)
    {


    }

    public override async Task Init()
    {
        await _logger.LogWarningMessageOnce("We should not make requests to AllExchangeCurrencyConverter. Make use of the explicit exchange name where you want to do the conversion. Default to Binance if you don't know.", null);
    }

    /// <summary>
    /// exchangeName, site and recursionLevel are ignored, and the result is completed at once
    /// through Task.FromResult.
    /// </summary>
    public override Task<CurrencyConversion> ConvertCurrency(string fromCurrency, string toCurrency, decimal? value, ExchangeName exchangeName, ExchangeSite site, int recursionLevel)
    {
        
        var retval = new CurrencyConversion
        {
            From = fromCurrency,
            To = toCurrency,
            Initialvalue = value
        };

        return Task.FromResult(retval);
    }

}
