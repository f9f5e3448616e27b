/*
 * Runs the exchange test suite for a spot-only venue on top of FunctionalTesterBase. The
 * public-data test samples random spot instruments. The limit-order test places the base class's
 * two out-of-the-money orders on a fixed symbol. The position-mode and position-opening tests send
 * nothing and only log that spot trading has no such feature. Because of this, a run that calls
 * every test still completes without exceptions.
 */
using MITEVEX.Engine.Exchanges.TradeTesting;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.KrakenSpot;

public class KrakenSpotFunctionalTester : FunctionalTesterBase
{
	public KrakenSpotFunctionalTester(ISWExchange swExchange,
		ILogger logger,
		IExecutionAlgoHelper executionAlgoHelper,
		ITheCurrencyConverter currencyConverter) : base(logger, swExchange, executionAlgoHelper,
		currencyConverter)
	{
		
	}

	#region Public Data

	public override async Task TestPublicData()
	{
		// The 5 is how many spot instruments GetRandomInstruments draws, so different runs may
		// exercise different symbols.
		var randomNumberOfTesterInstruments = GetRandomInstruments(5, ExchangeInstrumentKind.Spot);
		await TestPublicDataOnSymbols(randomNumberOfTesterInstruments);
		// This message is logged only if TestPublicDataOnSymbols returned without throwing.
		await _logger.Info($"No exceptions encountered when retrieving public data on exchange {_swExchange.IBob.ExchangeName}.");
	}
	
	#endregion
	#region Position Mode
	
	public override async Task SwitchPositionModeToOneWay()
	{
		// This test logs instead of throwing, so the test sequence carries on past a feature the
		// exchange lacks.
		await _logger.Info($"{_swExchange.IBob.ExchangeName} only supports spot trading and as such does not support switching PositionMode. No exceptions when switching positionMode to One-way mode on Exchange {_swExchange.IBob.ExchangeName}");
	}

	public override async Task SwitchPositionModeToHedgeMode()
	{
		await _logger.Info($"{_swExchange.IBob.ExchangeName} only supports spot trading and as such does not support switching PositionMode. No exceptions when switching positionMode to Hedge mode on Exchange {_swExchange.IBob.ExchangeName}");
	}

	#endregion
	#region Limit Orders

	public override async Task OpenOutTheMoneyOrders()
	{
		// Unlike the public-data test, this symbol is hard-coded rather than picked at random.
		await OpenTwoOutTheMoneyOrders("BTCUSDT");
	}

	#endregion
	#region Market and IOC Limit Orders

	public override async Task OpenSmallPositionsUsingMarketOrders()
	{
		// Both position-opening tests are no-ops apart from this log line, so they cannot fail.
		await _logger.Info($"{_swExchange.IBob.ExchangeName} only supports spot trading and as such does not support opening positions. No exceptions when opening small positions on Exchange {_swExchange.IBob.ExchangeName}");
	}

	public override async Task OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders()
	{
		await _logger.Info($"{_swExchange.IBob.ExchangeName} only supports spot trading and as such does not support opening positions. No exceptions when opening small positions on Exchange {_swExchange.IBob.ExchangeName}");
	}

	#endregion

	public override void Dispose()
	{
		
	}
}
