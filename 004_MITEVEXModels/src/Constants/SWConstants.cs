namespace MITEVEX.Models.Constants;

public static class SWConstants
{
    /// <summary>
    /// Names of the settings read from the web service's configuration.
    /// </summary>
    public static class PersistedThirdPartyConfigKeys
    {
        /// <summary>
        /// Comma-separated HyperLiquid spot coins whose perpetual stands in for them.
        /// </summary>
        public const string HyperLiquidDropSpotSymbolUseDerivativeUnderlying = "HyperLiquidDropSpotSymbolUseDerivativeUnderlying";
    }
}
