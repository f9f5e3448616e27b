/*
 * Two abstract bases, one a record and one a class, give derived types the same conversion-cache
 * state: a dirty flag that starts true so new instances need a conversion, the last conversion
 * time, and conversions keyed by string.
 */
using System.Collections.Concurrent;

namespace MITEVEX.Models.EngineModels
{
    public abstract record CCUserRecord
    {
        public bool IsDirtyForCurrencyConversion { get; set; } = true;
        public DateTime LastCurrencyConversionTime { get; set; }
        public Engine.Utilities.SWConcDictionary<string, CurrencyConversion> CurrencyConversions = new();
    }

    public abstract class CCUser
    {
        public bool IsDirtyForCurrencyConversion { get; set; } = true;
        public DateTime LastCurrencyConversionTime { get; set; }
        public Engine.Utilities.SWConcDictionary<string, CurrencyConversion> CurrencyConversions = new();
    }
}
