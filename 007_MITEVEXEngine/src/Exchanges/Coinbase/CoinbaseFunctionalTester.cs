using MITEVEX.Engine.Exchanges.KrakenSpot;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;

namespace MITEVEX.Engine.Exchanges.Coinbase;

/// <summary>
/// Coinbase trades spot only, so it runs the same spot checks as KrakenSpot: public data on five random
/// spot instruments, out-of-the-money BTCUSDT limit orders, and no position tests.
/// </summary>
public class CoinbaseFunctionalTester : KrakenSpotFunctionalTester
{
	public CoinbaseFunctionalTester(ISWExchange swExchange,
		ILogger logger,
		IExecutionAlgoHelper executionAlgoHelper,
		ITheCurrencyConverter currencyConverter) : base(swExchange, logger, executionAlgoHelper, currencyConverter)
	{
	}
}
