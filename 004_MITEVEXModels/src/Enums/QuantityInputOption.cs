/*
 * Which currency quantity input accepts: any, the exchange's currency, or the user's currency.
 */
namespace MITEVEX.Models.Enums;

public enum QuantityInputOption
{
    Any,
    ExchangeCurrency,
    UserCurrency
}
