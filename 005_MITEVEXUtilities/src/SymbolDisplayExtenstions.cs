using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Utilities
{
    /// <summary>
    /// Provides extension methods for generating display strings for trading symbols and instruments.
    /// </summary>
    public static class SymbolDisplayExtenstions
    {
        /// <summary>
        /// In a custom format, '/' is the current culture's date separator, so the output separator
        /// depends on culture.
        /// </summary>
        private static string _dateFormat = "yyyy/MM/dd";

        /// <summary>
        /// Gets the main display text for a symbol, typically the symbol name.
        /// </summary>
        /// <param name="symbolDisplay">The instrument to get the display text for.</param>
        /// <returns>The main display text for the instrument.</returns>
        public static string GetSymbolMainText(this IRequiredInstrumentPropertiesForSymbolDisplay symbolDisplay)
        {
            // Spot and margin use a slash, and derivatives use a dash. Example: base BTC, quote
            // USD gives "BTC/USD" for spot and "BTC-USD" for a future. Options also add the option
            // kind and the strike.
            return symbolDisplay.InstrumentKind switch
            {
                InstrumentKind.Spot => $"{symbolDisplay.BaseCurrency}/{symbolDisplay.QuoteCurrency}",
                InstrumentKind.Margin => $"{symbolDisplay.BaseCurrency}/{symbolDisplay.QuoteCurrency}",
                InstrumentKind.Future => $"{symbolDisplay.BaseCurrency}-{symbolDisplay.QuoteCurrency}",
                InstrumentKind.Perp => $"{symbolDisplay.BaseCurrency}-{symbolDisplay.QuoteCurrency}",
                InstrumentKind.Option => $"{symbolDisplay.BaseCurrency}-{symbolDisplay.QuoteCurrency} {symbolDisplay.OptionKind} @{symbolDisplay.StrikePrice}",
                _ => $"{symbolDisplay.BaseCurrency}-{symbolDisplay.QuoteCurrency}"
            };
        }

        /// <summary>
        /// Gets the subtitle text for a symbol, typically containing the expiry date and instrument type.
        /// </summary>
        /// <param name="symbolDisplay">The instrument to get the subtitle for.</param>
        /// <returns>The subtitle text for the instrument.</returns>
        public static string GetSymbolSubText(this IRequiredInstrumentPropertiesForSymbolDisplay symbolDisplay)
        {
            // Futures and options show their expiry date, and fall back to the kind's name when
            // ExpiryDateTime is null.
            return symbolDisplay.InstrumentKind switch
            {
                InstrumentKind.Spot => "Spot",
                InstrumentKind.Margin => "Margin",
                InstrumentKind.Future => symbolDisplay.ExpiryDateTime?.ToString(_dateFormat) ?? "Future",
                InstrumentKind.Perp => "Perp",
                InstrumentKind.Option => symbolDisplay.ExpiryDateTime?.ToString(_dateFormat) ?? "Option",
                _ => "Unknown"
            };
        }
    }
}
