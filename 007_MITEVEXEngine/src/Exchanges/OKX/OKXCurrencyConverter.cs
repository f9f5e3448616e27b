/*
 * Builds the OKX exchange-rate graph from perpetual instruments and seeds each edge with a 24-hour
 * base-currency volume. Init marks the converter as initialising and runs the currency and
 * instrument checks. It then creates one node per base/quote key from tradeable perps plus
 * non-tradeable perps flagged as conversion underlyings, and swaps that set into the shared node
 * dictionary. Finally it copies non-zero volumes from the volume-mapping prices onto matching
 * nodes before marking the converter initialised.
 */
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.OKX
{
    public class OKXCurrencyConverter : ExchangeCurrencyConverter
    {
        public OKXCurrencyConverter(Bob bob, ExchangeServicePackage exchangeServicePackage) : base(bob, exchangeServicePackage) { }

        public override async Task Init()
        {
            CurrencyConverterState = CurrencyConverterState.Initialising;

            await CheckSWCurrencies();
            await CheckSWInstruments();

            var initialisationInstruments = Bob.GetSWInstrumentsInternal().Where(i => i.InstrumentKind == InstrumentKind.Perp && i.SWInstrumentTradeable).ToList(); //We currently don't support Futures instrument because the kind of OKX futures are completely different, with things like alias
            // Non-tradeable perps are still kept as conversion edges, but only when they are
            // flagged as derivative underlyings for currency conversion.
            var derivativeUnderlyingInstruments = Bob.GetSWInstrumentsInternal().Where(i => i.InstrumentKind == InstrumentKind.Perp && !i.SWInstrumentTradeable && i.DerivativeUnderlyingForCurrencyConversion).ToList();
            initialisationInstruments.AddRange(derivativeUnderlyingInstruments);
            SWConcDictionary<string, ExchangeRateNode> newExchangeRateNodes = new SWConcDictionary<string, ExchangeRateNode>();

            foreach (SWInstrument instrument in initialisationInstruments)
            {
                // Two instruments with the same base and quote give the same key, and TryAdd keeps
                // the first node, so each pair yields one node.
                string key = GetKey(instrument.BaseCurrency, instrument.QuoteCurrency);
                newExchangeRateNodes.TryAdd(key, new ExchangeRateNode(instrument.BaseCurrency, instrument.QuoteCurrency, false));
            }

            // The full set is built in a separate dictionary first and handed over in a single
            // call.
            _exchangeRateNodes.UpdateToOnly(newExchangeRateNodes);

            List<CurrencyConverterPriceDTO> initialPrices = await Bob.TryGetAllCurrencyConverterPricesForVolumeMapping();
            foreach (var initialPrice in initialPrices)
            {
                string key = GetKey(initialPrice.BaseCurrency, initialPrice.QuoteCurrency);
                // A zero volume leaves the node's existing value untouched, and prices whose pair
                // has no node are ignored.
                if (initialPrice.BaseCurrency24HrVolume != 0 && _exchangeRateNodes.TryGetValue(key, out var node))
                {
                    node.BaseCurrency24HrVolume = initialPrice.BaseCurrency24HrVolume;
                }
            }

            // Reached only if no awaited step throws; an exception leaves the state at
            // Initialising.
            CurrencyConverterState = CurrencyConverterState.Initialised;
        }
    }
}
