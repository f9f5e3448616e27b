/*
 * Initialises the Bybit currency converter in one pass. After the currency and instrument checks,
 * it builds a map of exchange-rate nodes, one per base/quote pair, and swaps that map into
 * _exchangeRateNodes. It then copies 24-hour base volumes onto those nodes. The state reads
 * Initialising throughout and becomes Initialised only if every step completes.
 */
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.Bybit;

public class BybitCurrencyConverter : ExchangeCurrencyConverter
{
    public BybitCurrencyConverter(Bob bob, ExchangeServicePackage exchangeServicePackage) : base(bob, exchangeServicePackage)
    {
    }
    
    public override async Task Init()
    {
        CurrencyConverterState = CurrencyConverterState.Initialising;
        await CheckSWCurrencies();
        await CheckSWInstruments();

        #region build SWConcDictionary<string, ExchangeRateNode>
        var spotInstruments = Bob.GetSWInstrumentsInternal().Where(i => i.InstrumentKind == InstrumentKind.Spot && i.SWInstrumentTradeable).ToList();
        // Adds non-tradeable spot instruments flagged DerivativeUnderlyingForCurrencyConversion,
        // so pairs used only for conversion still get nodes.
        var perpetualInstruments = Bob.GetSWInstrumentsInternal().Where(i => i.InstrumentKind == InstrumentKind.Spot && !i.SWInstrumentTradeable && i.DerivativeUnderlyingForCurrencyConversion).ToList();
        spotInstruments.AddRange(perpetualInstruments);
        var exchangeRateNodes = new SWConcDictionary<string, ExchangeRateNode>();
        foreach (var instrument in spotInstruments)
        {
            var key = GetKey(instrument.BaseCurrency, instrument.QuoteCurrency);
            // TryAdd keeps the first node when two instruments share a base/quote key, so a later
            // duplicate is ignored.
            exchangeRateNodes.TryAdd(key, new ExchangeRateNode(instrument.BaseCurrency, instrument.QuoteCurrency, false));
        }
        _exchangeRateNodes.UpdateToOnly(exchangeRateNodes);
        #endregion

        #region update volumes
        var volumeDtos = await Bob.TryGetAllCurrencyConverterPricesForVolumeMapping();
        foreach (var dto in volumeDtos)
        {
            var key = GetKey(dto.BaseCurrency, dto.QuoteCurrency);
            // Zero volumes, and pairs that got no node above, are skipped and leave the map
            // unchanged.
            if (dto.BaseCurrency24HrVolume != 0 && _exchangeRateNodes.TryGetValue(key, out var exchangeRateNode))
            {
                exchangeRateNode.BaseCurrency24HrVolume = dto.BaseCurrency24HrVolume;
            }
        }
        #endregion

        CurrencyConverterState = CurrencyConverterState.Initialised;
    }
}
