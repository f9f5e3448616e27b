/*
 * Declares the UPbit currency converter, which adds nothing to the shared exchange converter it
 * passes its dependencies to.
 */
namespace MITEVEX.Engine.Exchanges.UPbit;

using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.DTO.Private;
using MITEVEX.WebService.Models;

public class UPbitCurrencyConverter(Bob bob, ExchangeServicePackage exchangeServicePackage) : ExchangeCurrencyConverter(bob, exchangeServicePackage)
{
}
