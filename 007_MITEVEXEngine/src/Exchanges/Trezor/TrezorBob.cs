/*
 * Connects a Trezor account to the Bob base class. Construction is forwarded to Bob unchanged.
 * Init only awaits the market data provider's own Init, with a debug line logged before it and
 * another after it.
 */
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.Socket;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.Trezor
{
	internal class TrezorBob : Bob
	{
		public TrezorBob(int id, MarketDataProviderBase marketDataProvider, MITEVEX.Engine.ServicePackages.ExchangeServicePackage exchangeServicePackage) : base(id, marketDataProvider, exchangeServicePackage)
		{
		}

		public override async Task Init()
		{
			await Logger.Debug("Initializing Bob for " + ExchangeName.ToString() + " " + ExchangeSite.ToString());
			// Awaited, so the second debug line is written only after the provider finishes; if
			// the provider throws, that line is skipped.
			await MarketDataProvider.Init();
			await Logger.Debug("Initialized Bob for " + ExchangeName.ToString() + " " + ExchangeSite.ToString());
		}

		protected override Task UpdateSWInstruments()
		{
			throw new NotImplementedException();
		}

		protected override Task ForceBBOUpdateViaRest_Internal(SWInstrument swInstrument)
		{
			throw new NotImplementedException();
		}

		// Currency Converter

		public override Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping()
		{
			throw new NotImplementedException();
		}
	}
}
