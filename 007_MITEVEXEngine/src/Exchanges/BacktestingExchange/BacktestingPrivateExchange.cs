/*
 * Gives backtests a private-exchange side that answers locally: every API key validates and
 * historical trade queries return null. Init still initialises the requestor, passing false.
 */
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.BacktestingExchange;

public class BacktestingPrivateExchange : PrivateExchangeBase
{
	public BacktestingPrivateExchange(
		Bob bob,
		HttpRequestorBase requestor,
		ExchangeServicePackage exchangeServicePackage,
		SubWay subWay,
		SWFunnel sWFunnel
	)
		: base(
			bob,
			requestor,
			exchangeServicePackage,
			subWay,
			sWFunnel
		)
	{
	}

	#region API Functions

	public override async Task Init()
	{
		await Requestor.Init(false);
	}

	internal override Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameter)
	{
		return Task.FromResult(new SWApiKeyValidationResultInfo { Valid = true });
	}

	public override Task<Dictionary<string, List<object>>?> GetHistoricalTrades(HistoricalTradesParams historicalTradesParams)
	{
		// Callers get null, not an empty dictionary, so they must handle the nullable result.
		return Task.FromResult<Dictionary<string, List<object>>?>(null);
	}

	#endregion API Functions
}
