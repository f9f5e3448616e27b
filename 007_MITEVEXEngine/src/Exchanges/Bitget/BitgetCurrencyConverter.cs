/*
 * Builds the converter's exchange-rate nodes from the engine's tradeable non-option instruments,
 * then fills in 24-hour base volumes from the converter price feed. The state becomes Initialised
 * only after every step has finished, so conversions that rely on the nodes should wait for Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;

namespace MITEVEX.Engine.Exchanges.Bitget;

public class BitgetCurrencyConverter : ExchangeCurrencyConverter
{
    public BitgetCurrencyConverter(Bob bob, ExchangeServicePackage exchangeServicePackage)
        : base(bob, exchangeServicePackage) { }

    public override async Task Init()
    {
        CurrencyConverterState = CurrencyConverterState.Initialising;

        await CheckSWCurrencies();
        await CheckSWInstruments();

        // Options and non-tradeable instruments are left out, so they never become conversion
        // edges.
        List<Models.Public.SWInstrument> instruments = Bob.GetSWInstrumentsInternal()
            .Where(i => i.ExchangeInstrumentKind != WebService.Models.ExchangeInstrumentKind.Option && i.SWInstrumentTradeable)
            .ToList();
        SWConcDictionary<string, ExchangeRateNode> nodes = new();

        foreach (Models.Public.SWInstrument instrument in instruments)
        {
            string key = GetKey(instrument.BaseCurrency, instrument.QuoteCurrency);
            // TryAdd keeps only the first node for each base/quote key, so two instruments on the
            // same pair, such as a spot and a perpetual, give one node.
            nodes.TryAdd(key, new ExchangeRateNode(instrument.BaseCurrency, instrument.QuoteCurrency, false));
        }

        _exchangeRateNodes.UpdateToOnly(nodes);

        foreach (CurrencyConverterPriceDTO dto in await Bob.TryGetAllCurrencyConverterPricesForVolumeMapping())
        {
            string key = GetKey(dto.BaseCurrency, dto.QuoteCurrency);
            // Zero volumes and pairs without a node are skipped, and those nodes keep their
            // existing volume.
            if (dto.BaseCurrency24HrVolume != 0 && _exchangeRateNodes.TryGetValue(key, out ExchangeRateNode node))
            {
                node.BaseCurrency24HrVolume = dto.BaseCurrency24HrVolume;
            }
        }

        // If any earlier await throws, this line is not reached and the state stays Initialising.
        CurrencyConverterState = CurrencyConverterState.Initialised;
    }
}
