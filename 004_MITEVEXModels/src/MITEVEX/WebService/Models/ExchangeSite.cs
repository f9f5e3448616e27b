/*
 * Live (0) or test environment of an exchange.
 */
namespace MITEVEX.WebService.Models;

public enum ExchangeSite
{
    Live,
    Test,
}
