/*
 * Functional tester that opens two out-of-the-money orders on the USDC-settled BTC perpetual
 * through the base class; Dispose has nothing to release.
 */
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Engine.Exchanges.TradeTesting;

namespace MITEVEX.Engine.Exchanges.Lighter;

public class LighterFunctionalTester(
    ISWExchange swExchange,
        ILogger logger,
        IExecutionAlgoHelper executionAlgoHelper,
        ITheCurrencyConverter currencyConverter) : 
    FunctionalTesterBase(logger, swExchange, executionAlgoHelper, currencyConverter)
{
    public override async Task OpenOutTheMoneyOrders()
    {
        await OpenTwoOutTheMoneyOrders("BTCUSD-Perp(USDC)");
    }

    public override void Dispose()
    {
        
    }
}
