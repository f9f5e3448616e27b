/*
 * Builds the currency-conversion graph for HyperLiquid from perpetual instruments only. Init
 * collects every perp that is either tradeable or marked as a conversion underlying, and turns
 * each base/quote pair into an exchange-rate node. It then installs that set and copies 24-hour
 * base volumes onto the matching nodes. The state flag brackets the work, so it reads Initialised
 * only after every step has finished.
 */
using MITEVEX.Models.DTO.Private;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System.Collections.Concurrent;
using static MITEVEX.Utilities.ExchangeUtils;

namespace MITEVEX.Engine.Exchanges.HyperLiquid;

public class HyperLiquidCurrencyConverter : ExchangeCurrencyConverter
{
    public HyperLiquidCurrencyConverter(Bob bob, ExchangeServicePackage exchangeServicePackage) : base(bob, exchangeServicePackage)
    {
    }
    
    public override async Task Init()
    {
        CurrencyConverterState = CurrencyConverterState.Initialising;

        // Both checks run before the instrument list is read below, so the queries that follow see
        // their results; if either throws, the state stays Initialising.
        await CheckSWCurrencies();
        await CheckSWInstruments();

        var swInstrumentsTradeable = Bob.GetSWInstrumentsInternal().Where(i =>
            i.InstrumentKind == InstrumentKind.Perp && i.SWInstrumentTradeable).ToList();

        var swInstrumentsAddedForCurrencyConversion = Bob.GetSWInstrumentsInternal().Where(i =>
            i.InstrumentKind == InstrumentKind.Perp && i.SWInstrumentTradeable == false && i.DerivativeUnderlyingForCurrencyConversion == true)
            .ToList();

        swInstrumentsTradeable.AddRange(swInstrumentsAddedForCurrencyConversion);

        var exchangeRateNodes = new SWConcDictionary<string, ExchangeRateNode>();
        foreach (var instrument in swInstrumentsTradeable)
        {
            var key = GetKey(instrument.BaseCurrency, instrument.QuoteCurrency);
            // TryAdd keeps the first node for a pair, so two instruments sharing the same base and
            // quote currency give a single node.
            exchangeRateNodes.TryAdd(key, new ExchangeRateNode(instrument.BaseCurrency, instrument.QuoteCurrency, false));
        }
        
        _exchangeRateNodes.UpdateToOnly(exchangeRateNodes);

        // This runs after UpdateToOnly because the lookup below goes through _exchangeRateNodes.
        // Prices for pairs that have no node, or whose volume is zero, are skipped.
        var list = await Bob.TryGetAllCurrencyConverterPricesForVolumeMapping();
        foreach (var p in list)
        {
            var key = GetKey(p.BaseCurrency, p.QuoteCurrency);
            if (p.BaseCurrency24HrVolume != default(decimal) && _exchangeRateNodes.TryGetValue(key, out var node))
            {
                node.BaseCurrency24HrVolume = p.BaseCurrency24HrVolume; 
            }
        }
        
        CurrencyConverterState = CurrencyConverterState.Initialised;
    }
}
