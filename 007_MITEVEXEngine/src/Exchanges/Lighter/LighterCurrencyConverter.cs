/*
 * Builds the currency converter's rate graph for this exchange from perpetual instruments only,
 * then seeds it with 24-hour volumes. Init first checks currencies and instruments. It then
 * replaces the node set with one node per base/quote pair. Last, it copies nonzero volumes from
 * stored price snapshots onto matching nodes. The state is Initialising during the work and
 * Initialised at the end.
 */
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.Lighter;

public class LighterCurrencyConverter : ExchangeCurrencyConverter
{
    public LighterCurrencyConverter(Bob bob, ExchangeServicePackage exchangeServicePackage) : base(bob, exchangeServicePackage)
    {
    }

    public override async Task Init()
    {
        CurrencyConverterState = CurrencyConverterState.Initialising;

        await CheckSWCurrencies();
        await CheckSWInstruments();

        var instruments = Bob.GetSWInstrumentsInternal().Where(i => i.InstrumentKind == InstrumentKind.Perp).ToList();

        var dict = new SWConcDictionary<string, ExchangeRateNode>();
        foreach (var swi in instruments)
        {
            var key = GetKey(swi.BaseCurrency, swi.QuoteCurrency);
            // TryAdd keeps the first node when two perps share a base/quote key, so later
            // duplicates are dropped.
            dict.TryAdd(key,
                new ExchangeRateNode(swi.BaseCurrency, swi.QuoteCurrency, false));
        }

        // The new node set is applied before volume seeding, so the lookups below find these
        // nodes.
        _exchangeRateNodes.UpdateToOnly(dict);

        var ccSnapshots = await Bob.TryGetAllCurrencyConverterPricesForVolumeMapping();
        foreach (var snapShot in ccSnapshots)
        {
            var key = GetKey(snapShot.BaseCurrency, snapShot.QuoteCurrency);
            // A zero volume leaves the node's value unchanged, and snapshots whose pair has no
            // node are ignored.
            if (snapShot.BaseCurrency24HrVolume != 0 &&
                _exchangeRateNodes.TryGetValue(key, out var node))
            {
                node.BaseCurrency24HrVolume = snapShot.BaseCurrency24HrVolume;
            }
        }

        CurrencyConverterState = CurrencyConverterState.Initialised;
    }
}
