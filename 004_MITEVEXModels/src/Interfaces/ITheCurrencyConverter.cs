/*
 * Converts a nullable value between currencies for a given exchange and site, or works on a
 * CurrencyConversion passed in; recursionLevel defaults to 0 on both.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.Interfaces;

public interface ITheCurrencyConverter
{

    public Task<CurrencyConversion> ConvertCurrency(string fromCurrency, string toCurrency, decimal? value, ExchangeName exchangeName, ExchangeSite site, int recursionLevel = 0);
    public Task ConvertCurrency(CurrencyConversion conversion, int recursionLevel = 0);
    public void Dispose();
    public Task Init();
}
