/*
 * Runs the shared functional tests against UPbit through the base tester.
 */
namespace MITEVEX.Engine.Exchanges.UPbit;

using Exchanges.TradeTesting;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.WebService.Models;
using System;
using System.Threading.Tasks;

public class UPbitFunctionalTester(
    ISWExchange swExchange,
    ILogger logger,
    IExecutionAlgoHelper executionAlgoHelper,
    ITheCurrencyConverter currencyConverter) : FunctionalTesterBase(
        logger,
        swExchange,
        executionAlgoHelper,
        currencyConverter)
{
    /// <summary>
    /// Places two out-of-the-money orders on each of two symbols, one after the other, awaiting the
    /// first symbol before starting the second.
    /// </summary>
    public override async Task OpenOutTheMoneyOrders()
    {
        await OpenTwoOutTheMoneyOrders("USDPBTC");
        await OpenTwoOutTheMoneyOrders("BTCKRW");
    }

    /// <summary>
    /// Holds no resources of its own, so there is nothing to release.
    /// </summary>
    public override void Dispose()
    {

    }
}
