using MITEVEX.Engine.Models.Public;
using MITEVEX.Models.DTO.Public;

namespace MITEVEX.Engine.Exchanges.Zapper;

/// <summary>
/// Bob for a tracked wallet: it offers no instruments or prices.
/// </summary>
internal class ZapperBob : Bob
{
	public ZapperBob(int id, MarketDataProviderBase marketDataProvider, ServicePackages.ExchangeServicePackage exchangeServicePackage) : base(id, marketDataProvider, exchangeServicePackage)
	{
	}

	public override async Task Init()
	{
		await MarketDataProvider.Init();
	}

	protected override Task UpdateSWInstruments()
	{
		throw new NotImplementedException();
	}

	protected override Task ForceBBOUpdateViaRest_Internal(SWInstrument swInstrument)
	{
		throw new NotImplementedException();
	}

	public override Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping()
	{
		throw new NotImplementedException();
	}
}
