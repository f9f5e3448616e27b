/*
 * Runs exchange functional tests against Deribit through the shared FunctionalTesterBase helpers,
 * using fixed symbols for orders and random instruments for public data. The two position-mode
 * switches only log, because the exchange offers no such switch. Multi-symbol order tests run
 * concurrently through Task.WhenAll. The out-of-the-money test is the one exception: it awaits its
 * symbols one at a time.
 */
using MITEVEX.Engine.Exchanges.TradeTesting;
using MITEVEX.Engine.Utilities;
using static MITEVEX.Core.Utilities.Extensions;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;

namespace MITEVEX.Engine.Exchanges.Deribit;



public class DeribitFunctionalTester : FunctionalTesterBase
{
    public DeribitFunctionalTester(ISWExchange swExchange, ILogger logger, IExecutionAlgoHelper executionAlgoHelper, ITheCurrencyConverter currencyConverter) : base(logger, swExchange, executionAlgoHelper, currencyConverter)
    {
    }

    public override async Task TestPublicData()
    {
        // Testing 5 random instruments
        var symbols = GetRandomInstruments(5);

        // The public-data log line is written only if this call finishes without throwing.
        await TestPublicDataOnSymbols(symbols);

        await _logger.Info("No exceptions encountered when retrieving public data on exchange " + _swExchange.IBob.ExchangeName + ".");
    }

    public override async Task SwitchPositionModeToOneWay()
    {
        // Nothing is sent to the exchange; the message only records that the step passed without
        // exceptions.
        await _logger.Info(_swExchange.IBob.ExchangeName + " does not support switching PositionMode. No exceptions when switching positionMode to One-way mode on Exchange " + _swExchange.IBob.ExchangeName);
    }

    public override async Task SwitchPositionModeToHedgeMode()
    {
        await _logger.Info(_swExchange.IBob.ExchangeName + " does not support switching PositionMode. No exceptions when switching positionMode to Hedge mode on Exchange " + _swExchange.IBob.ExchangeName);
    }

    public override async Task OpenOutTheMoneyOrders()
    {
        // Each await finishes before the next starts, so a throw on USDCUSDT means the two
        // perpetuals are never tried.
        await OpenTwoOutTheMoneyOrders("USDCUSDT");
        await OpenTwoOutTheMoneyOrders("BTCUSDC-Perp(USDC)");
        await OpenTwoOutTheMoneyOrders("BTCUSD-Perp(BTC)");
    }

    public override async Task OpenSmallPositionsUsingMarketOrders()
    {
        // Both tasks start before the await, so one symbol's failure does not stop the other from
        // being placed; failures surface after both complete.
        await Task.WhenAll(new List<Task>{ OpenSmallPositionsUsingMarketOrders("BTCUSDC-Perp(USDC)"),
                 OpenSmallPositionsUsingMarketOrders("BTCUSD-Perp(BTC)") }).WithAggregatedExceptions();
    }

    public override async Task OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders()
    {
        await Task.WhenAll(new List<Task>
        {
            OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders("BTCUSDC-Perp(USDC)"),
            OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders("BTCUSD-Perp(BTC)")
        }).WithAggregatedExceptions();
    }

    public override async Task TradeIntoSmallPositionUsingSmartTWAP()
    {
        // Only the USDC-margined perpetual is tested here, not the BTC-margined one.
        await TradeIntoSmallPositionUsingSmartTWAP("BTCUSDC-Perp(USDC)");
    }

    /// <summary>
    /// No resources are held, so there is nothing to release.
    /// </summary>
    public override void Dispose()
    {
    }
}
