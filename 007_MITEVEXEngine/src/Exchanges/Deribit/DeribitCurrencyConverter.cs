/*
 * Builds the converter's spot exchange-rate graph and attaches 24-hour base volumes. Init first
 * validates currencies and instruments, then creates one ExchangeRateNode per distinct base/quote
 * pair of the spot instruments and passes that set to _exchangeRateNodes.UpdateToOnly. It then
 * copies non-zero volumes from the fetched price list onto matching nodes. The state moves from
 * Initialising to Initialised only if every awaited step finishes, so a throw leaves it at
 * Initialising.
 */
using System.Net.WebSockets;
using MessagePack;
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.Interfaces;
using static MITEVEX.Core.Utilities.Extensions;
using static MITEVEX.Engine.Models.Private.SWPocoExtensions;

namespace MITEVEX.Engine.Exchanges.Deribit;




public class DeribitCurrencyConverter : ExchangeCurrencyConverter 
{
    
    public DeribitCurrencyConverter(Bob bob, ExchangeServicePackage exchangeServicePackage) : base(bob, exchangeServicePackage)
    {
    }

    public override async Task Init()
    {
        CurrencyConverterState = CurrencyConverterState.Initialising;

        // Currencies are checked before instruments, and both checks finish before the instrument
        // list is read to build nodes.
        await CheckSWCurrencies();

        await CheckSWInstruments();

        var relevantInstruments = Bob.GetSWInstrumentsInternal().Where(i => i.InstrumentKind == MITEVEX.Models.EngineModels.InstrumentKind.Spot).ToList();

        SWConcDictionary<string, ExchangeRateNode> exchangeRateNodes = new();

        foreach (var relevantInstrument in relevantInstruments)
        {
            string key = GetKey(relevantInstrument.BaseCurrency, relevantInstrument.QuoteCurrency);
            // TryAdd keeps the first node for a key, so two spot instruments with the same base
            // and quote give one node.
            exchangeRateNodes.TryAdd(key, new ExchangeRateNode(relevantInstrument.BaseCurrency, relevantInstrument.QuoteCurrency, false));
        }

        _exchangeRateNodes.UpdateToOnly(exchangeRateNodes);

        var exchangeRates = await Bob.TryGetAllCurrencyConverterPricesForVolumeMapping();

        foreach (var exchangeRate in exchangeRates)
        {
            var key = GetKey(exchangeRate.BaseCurrency, exchangeRate.QuoteCurrency);

            // A zero volume is skipped, and so is a price whose pair has no spot node; such
            // entries never create a node.
            if (exchangeRate.BaseCurrency24HrVolume != default(decimal) && _exchangeRateNodes.TryGetValue(key, out var node))
            {
                node.BaseCurrency24HrVolume = exchangeRate.BaseCurrency24HrVolume;
            }
        }
        CurrencyConverterState = CurrencyConverterState.Initialised;
    }
}
