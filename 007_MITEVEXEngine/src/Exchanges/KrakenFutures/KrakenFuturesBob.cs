/*
 * Connects the futures venue to the shared Bob machinery. The constructor only forwards its id,
 * market data provider and service package to the base. The one working override sends the cached
 * best bid and offer for a symbol to that symbol's subscriber, using the _bbos and _bboSubscribers
 * state the class reads.
 */
using Microsoft.Extensions.Logging;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.KrakenFutures;

public class KrakenFuturesBob : Bob
{
    public KrakenFuturesBob(int id, MarketDataProviderBase marketDataProvider,
        ExchangeServicePackage exchangeServicePackage) : base(id, marketDataProvider,
        exchangeServicePackage)
    {
    }

    public override Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping()
    {
        throw new NotImplementedException(this.GetType().Name +
                                          " does not implement the method TryGetAllCurrencyConverterPricesForVolumeMapping yet. Please log a feature request.");
    }

    protected override Task UpdateSWInstruments()
    {
        throw new NotImplementedException(this.GetType().Name +
                                          " does not implement the method UpdateSWInstruments yet. Please log a feature request.");
    }

    //no ws
    protected override async Task ForceBBOUpdateViaRest_Internal(SWInstrument swInstrument)
    {
        await Logger.LogWarningMessageOnce("TODO: Come implement ForceBBOUpdateViaRest_Internal in KrakenFuturesBob");
        // BBO

        if (_bbos.TryGetValue(swInstrument.SymbolSW, out var bbo) &&
            _bboSubscribers.TryGetValue(swInstrument.SymbolSW, out var msg))
        {
            // Both lookups are keyed on SymbolSW. If either the cached BBO or the subscriber entry
            // is missing, nothing is sent, so a symbol with no cached quote yet stays silent.
            await this.NotifyChanged(msg, bbo.GetDTO());
        }
    }
}
