/*
 * Builds the converter's exchange-rate graph from spot instruments. It first runs
 * CheckSWCurrencies and CheckSWInstruments. It then keeps the tradeable spot instruments, makes
 * one ExchangeRateNode per base/quote key, and hands the finished set to _exchangeRateNodes in one
 * call. The state reads Initialising from the start of Init until the swap completes.
 */
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.KrakenSpot;

public class KrakenSpotCurrencyConverter(Bob bob, ExchangeServicePackage exchangeServicePackage)
	: ExchangeCurrencyConverter(bob, exchangeServicePackage)
{

	public override async Task Init()
	{
		CurrencyConverterState = CurrencyConverterState.Initialising;

		await CheckSWCurrencies();
		await CheckSWInstruments();

		// Filter to spot instruments only
		var spotInstruments = Bob.GetSWInstrumentsInternal()
			.Where(i => i.InstrumentKind == InstrumentKind.Spot && i.SWInstrumentTradeable)
			.ToList();

		// Nodes go into a local dictionary first so that the shared set is never seen half-filled.
		var exchangeRateNodes = new SWConcDictionary<string, ExchangeRateNode>();

		foreach (var instrument in spotInstruments)
		{
			var key = GetKey(instrument.BaseCurrency, instrument.QuoteCurrency);
			exchangeRateNodes.TryAdd(key,
				new ExchangeRateNode(instrument.BaseCurrency, instrument.QuoteCurrency, false));
		}

		// UpdateToOnly receives the complete new set, so replacement happens once after every node
		// exists.
		_exchangeRateNodes.UpdateToOnly(exchangeRateNodes);

		CurrencyConverterState = CurrencyConverterState.Initialised;
	}

	public override void Dispose()
	{
		base.Dispose();
	}
}
