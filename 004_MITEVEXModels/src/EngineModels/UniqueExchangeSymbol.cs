/*
 * Key that pairs an exchange symbol with its instrument kind; two keys are equal only when both
 * match, and the hash is built from the same two fields.
 */
using System.Collections.Generic;

namespace MITEVEX.Models.EngineModels
{
    public class UniqueExchangeSymbol
    {
        public string SymbolExchange { get; set; }
        public WebService.Models.ExchangeInstrumentKind ExchangeInstrumentKind { get; set; }

        public UniqueExchangeSymbol(string symbolExchange, WebService.Models.ExchangeInstrumentKind exchangeInstrumentKind)
        {
            SymbolExchange = symbolExchange;
            ExchangeInstrumentKind = exchangeInstrumentKind;
        }
        public override bool Equals(object obj)
        {
            if (obj is UniqueExchangeSymbol other)
            {
                // String equality is ordinal and case-sensitive, so symbols that differ only in
                // case give two distinct keys.
                return SymbolExchange == other.SymbolExchange && ExchangeInstrumentKind == other.ExchangeInstrumentKind;
            }
            return false;
        }

        /// <summary>
        /// Both properties have public setters; changing one after the object is stored as a
        /// dictionary key or set member leaves it filed under the old hash.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 1430456555;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(SymbolExchange);
            hashCode = hashCode * -1521134295 + ExchangeInstrumentKind.GetHashCode();
            return hashCode;
        }

        public override string ToString()
        {
            return SymbolExchange + "|" + ExchangeInstrumentKind.ToString();
        }
    }
}
