using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Binance;

public class BinanceCurrencyConverter : ExchangeCurrencyConverter
{
    private BinanceBob BinanceBob => (BinanceBob)Bob;

    public BinanceCurrencyConverter(Bob bob, ExchangeServicePackage exchangeServicePackage) : base(bob, exchangeServicePackage)
    {
    }

    public override async Task Init()
    {
        // Stays Initialising if any step below throws; it becomes Initialised only at the end.
        CurrencyConverterState = CurrencyConverterState.Initialising;
        await CheckSWCurrencies();
        await CheckSWInstruments();

        //Binance works by Rest querying (it has no websocket subscirption for single Book Ticker Price) so we will only use cached instrument Price (calcualted as (bid + ask)/2)
        //Binance has the ability to turn off Instrument trading entirely (e.g. Maintenance) so we want to limit API requests to only those tradeable (to lessen the impact of us bombarding them with useless requests)
        List<SWInstrument> instrumentsToInit = Bob.GetSWInstrumentsInternal().Where(i => i.InstrumentKind == InstrumentKind.Spot && i.SWInstrumentTradeable).ToList();
        // Non-tradeable spot instruments are kept only when flagged as an underlying for currency
        // conversion.
        List<SWInstrument> derivatives = Bob.GetSWInstrumentsInternal().Where(i => i.InstrumentKind == InstrumentKind.Spot && !i.SWInstrumentTradeable && i.DerivativeUnderlyingForCurrencyConversion).ToList();
        instrumentsToInit.AddRange(derivatives); //we also want to include USD - FIAT instruments i.e. EUR or whatever Algo fiat has been set to when EnableAllFiatInstrument is set to false
        SWConcDictionary<string, ExchangeRateNode> nodes = new();
        foreach (SWInstrument inst in instrumentsToInit)
        {
            var key = GetKey(inst.BaseCurrency, inst.QuoteCurrency);
            // Nodes are keyed by base/quote, so a duplicate pair keeps the first instrument added.
            nodes.TryAdd(key, new ExchangeRateNode(inst.BaseCurrency, inst.QuoteCurrency, false));
        }
        _exchangeRateNodes.UpdateToOnly(nodes);
        //Since Binance uses a RestLogger only the exchange rates only get created and then rest points for instantaneous rates are called by the execution algos.
        //To combat this we query Binance Ticker24hr endpoint for Base Currency Volumes only. This gives us enough information to make informed decisions about
        //how best to convert currency amounts in ABOOK given reasonable data for the symbols.

        //we could in theory whittle this down further to only those symbols required, but today we get all symbols to ensure complete agreement with Binance on what instruments exist and what are the 24hr volumes
        List<CurrencyConverterPriceDTO> allPrices = await Bob.TryGetAllCurrencyConverterPricesForVolumeMapping();
        foreach (var price in allPrices)
        {
            var key = GetKey(price.BaseCurrency, price.QuoteCurrency);
            // A zero volume is skipped, leaving the node's volume unchanged. Prices for pairs with
            // no node are ignored.
            if (price.BaseCurrency24HrVolume != 0 && _exchangeRateNodes.TryGetValue(key, out var node))
            {
                node.BaseCurrency24HrVolume = price.BaseCurrency24HrVolume;
            }
        }
        //set the dummy instrument which will ensure getting cached data is used and will let us keep track of RestQuery Frequency (Synthetic Bid/Ask updates)
        await Bob.SubscribeToCurrencyConverterPrice(SWSubscribeType.Subscribe, BinanceStatics.DummyCurrencyConverterSymbolSW, OnCurrencyConverterPrice);
        CurrencyConverterState = CurrencyConverterState.Initialised;
    }
}
