/*
 * Units for order book quantities. Each value is set explicitly, so UserCurrency is 5 and
 * Contracts is 4 whatever their order here.
 */
namespace MITEVEX.Models.EngineModels;

public enum OrderbookQuantityCurrencyType
{
    BaseCurrency = 1,
    QuoteCurrency = 2,
    UserCurrency = 5,
    Contracts = 4,
}
