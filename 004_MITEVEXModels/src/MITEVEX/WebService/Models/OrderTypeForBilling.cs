/*
 * Order type used for billing; Unknown is 0 and the default.
 */
namespace MITEVEX.WebService.Models;

public enum OrderTypeForBilling
{
    Unknown = 0,
    Market,
    Limit
}
