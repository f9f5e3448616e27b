namespace Sandwich.Forms
{
    public static class SandwichExtension
    {
        /// <summary>
        /// Identity check on exchange name, site, instrument kind and exchange symbol, while other
        /// fields such as leverage are ignored. A null obj returns false.
        /// </summary>
        public static bool IsSameExchangeSWSymbol(this SWInstrument_Display current, SWInstrument_Display obj)
        {
            //If object is null return false
            if (obj is not SWInstrument_Display instrument)
                return false;

            //If ExchangeName is not the same return false
            if (instrument.ExchangeName != current.ExchangeName)
                return false;

            //If ExchangeSite is not the same return false
            if (instrument.ExchangeSite != current.ExchangeSite)
                return false;

            //If ExchangeInstrumentKind is not the same return false
            if (instrument.ExchangeInstrumentKind != current.ExchangeInstrumentKind)
                return false;

            //If SymbolExchange is not the same return false
            if (instrument.SymbolExchange != current.SymbolExchange)
                return false;

            return true;
        }
    }
}
