/*
 * Failed (5) sits above Done (4), so a check like status >= Done also matches Failed.
 */
namespace MITEVEX.Models.DTO.Public
{
    public enum ReloadAllStatus
    {
        NotStarted,
        Started,
        MarketDataProvidersLoaded,
        CurrencyConverterLoaded,
        Done,
        Failed,
    }
}
