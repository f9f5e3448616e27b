/*
 * Backtesting version of Bob. It takes instruments and candles pushed in by the caller instead of
 * fetching them from the market data provider, and it answers a forced BBO refresh from its own
 * cache rather than a REST call. AddOrUpdateSWInstruments rebuilds the full instrument set and
 * hands it to the base class. OnMarketCandle writes into the shared _swMarketCandles map.
 */
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.BacktestingExchange
{
	public class BacktestingBob : Bob
	{
		public BacktestingBob(int id, MarketDataProviderBase marketDataProvider, ExchangeServicePackage exchangeServicePackage)
			: base(id, marketDataProvider, exchangeServicePackage)
		{
		}

		/// <summary>
		/// Merges instead of replacing. Existing instruments are indexed by SymbolSW, and incoming
		/// ones overwrite entries with the same symbol. For example, existing {A, B} plus incoming
		/// {B', C} gives {A, B', C}, which is then passed whole to
		/// UpdateSWInstrumentsToOnlyAndNotify.
		/// </summary>
		public async Task AddOrUpdateSWInstruments(List<SWInstrument> swInstruments)
		{
			var existingInstruments = GetSWInstrumentsInternal();
			var instrumentsBySymbol = new SWConcDictionary<string, SWInstrument>();
			// TryAdd keeps the first instrument when the existing list holds two with the same
			// SymbolSW.
			existingInstruments.ForEach(x => instrumentsBySymbol.TryAdd(x.SymbolSW, x));

			foreach (var instrument in swInstruments)
			{
				instrumentsBySymbol[instrument.SymbolSW] = instrument;
			}

			await UpdateSWInstrumentsToOnlyAndNotify(instrumentsBySymbol);
		}

		public async Task OnMarketCandle(MarketCandle candle)
		{
			var subscription = new SWCandleSubscription() { SymbolSW = candle.SymbolSW, Interval = candle.Interval };
			// The indexer overwrites, so only the latest candle is kept for each key built from
			// symbol and interval.
			_swMarketCandles[subscription] = candle;
		}

		/// <summary>
		/// Instruments arrive through AddOrUpdateSWInstruments, not from the market data provider.
		/// </summary>
		protected override Task UpdateSWInstruments()
		{
			return Task.CompletedTask;
		}

		public override Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping()
		{
			return null;
		}

		protected override async Task ForceBBOUpdateViaRest_Internal(SWInstrument swInstrument)
		{
			// Notifies only when both a cached BBO and a subscriber set exist for the symbol;
			// otherwise it does nothing.
			if (_bbos.TryGetValue(swInstrument.SymbolSW, out var bbo) && _bboSubscribers.TryGetValue(swInstrument.SymbolSW, out var subscribers))
			{
				await NotifyChanged<BBODTO>(subscribers, bbo.GetDTO());
			}
		}
	}
}
