/*
 * Builds the BitMEX converter's exchange-rate nodes from perpetual instruments only, then fills in
 * their 24-hour base-currency volumes. Init first runs the base currency and instrument checks,
 * then builds a fresh node dictionary keyed by base/quote pair and applies it to
 * _exchangeRateNodes. It then pulls converter prices from Bob and copies non-zero volumes onto
 * matching nodes, marking the converter Initialised only at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.BitMEX
{
    public class BitmexCurrencyConverter: ExchangeCurrencyConverter
    {
        public BitmexCurrencyConverter(Bob bob, ExchangeServicePackage exchangeServicePackage) : base(bob, exchangeServicePackage)
        {
        }

        public override async Task Init()
        {
            this.CurrencyConverterState = CurrencyConverterState.Initialising;

            await base.CheckSWCurrencies();
            await base.CheckSWInstruments();

            // Only perpetuals become nodes, so a pair traded only as some other kind has no node
            // here.
            List<SWInstrument> instruments = Bob.GetSWInstrumentsInternal().Where(i => i.InstrumentKind == InstrumentKind.Perp).ToList();
            SWConcDictionary<string, ExchangeRateNode> newExchangeRateNodes = new SWConcDictionary<string, ExchangeRateNode>();
            foreach (SWInstrument instrument in instruments)
            {
                string exchangeRateNodeKey = GetKey(instrument.BaseCurrency, instrument.QuoteCurrency);
                newExchangeRateNodes.TryAdd(exchangeRateNodeKey, new ExchangeRateNode(instrument.BaseCurrency, instrument.QuoteCurrency, false));
            }
            // Nodes are collected in a separate dictionary first and then applied to the shared
            // _exchangeRateNodes in a single UpdateToOnly call.
            _exchangeRateNodes.UpdateToOnly(newExchangeRateNodes);

            var exchangeRates = await Bob.TryGetAllCurrencyConverterPricesForVolumeMapping();
            foreach (var exchangeRate in exchangeRates)
            {
                string key = GetKey(exchangeRate.BaseCurrency, exchangeRate.QuoteCurrency);
                // A zero volume is skipped, so that node keeps whatever volume it already had. A
                // rate whose pair has no perpetual node is ignored.
                if (exchangeRate.BaseCurrency24HrVolume != 0 && _exchangeRateNodes.TryGetValue(key, out ExchangeRateNode exchangeRateNode))
                {
                    exchangeRateNode.BaseCurrency24HrVolume = exchangeRate.BaseCurrency24HrVolume;
                }
            }

            // This is reached only if every await above completes; an exception leaves the state
            // at Initialising.
            this.CurrencyConverterState = CurrencyConverterState.Initialised;
        }
    }
}
