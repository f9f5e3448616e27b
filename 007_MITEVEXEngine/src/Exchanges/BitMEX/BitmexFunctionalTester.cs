/*
 * Supplies the BitMEX-specific steps of the shared functional test run, with each override
 * choosing the symbols to exercise and delegating the work to FunctionalTesterBase helpers.
 * Position-mode switching sends no request and only logs. The order-opening tests run their
 * symbols one after another, while the position tests start both symbols concurrently and await
 * them together.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.TradeTesting;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;

namespace MITEVEX.Engine.Exchanges.BitMEX
{
	public class BitmexFunctionalTester : FunctionalTesterBase
    {
        public BitmexFunctionalTester(ISWExchange swExchange, ILogger logger, IExecutionAlgoHelper executionAlgoHelper, ITheCurrencyConverter currencyConverter) : 
            base(logger, swExchange, executionAlgoHelper, currencyConverter) { }

        public override async Task TestPublicData()
        {
            // Five instruments are chosen at random, and the success message is logged only if
            // TestPublicDataOnSymbols returns without throwing.
            var instruments = GetRandomInstruments(5);
            await TestPublicDataOnSymbols(instruments);
            await _logger.Info($"No exceptions encountered when retrieving public data on exchange {_swExchange.IBob.ExchangeName}.");
        }

        public override async Task SwitchPositionModeToOneWay()
        {
            // Nothing is sent to the exchange; the log line simply lets this step of the test
            // sequence complete.
            await _logger.Info($"{_swExchange.IBob.ExchangeName} does not support switching PositionMode. No exceptions when switching positionMode to One-way mode on Exchange {_swExchange.IBob.ExchangeName}");
        }


        public override async Task SwitchPositionModeToHedgeMode()
        {
            await _logger.Info($"{_swExchange.IBob.ExchangeName} does not support switching PositionMode. No exceptions when switching positionMode to Hedge mode on Exchange {_swExchange.IBob.ExchangeName}");
        }



        public override async Task OpenOutTheMoneyOrders()
        {
            // These run one after another, so an exception on one symbol stops the remaining
            // symbols from being tried.
            await OpenTwoOutTheMoneyOrders("ETHUSDT");
            await OpenTwoOutTheMoneyOrders("BTCUSDT-Perp(USDT)");
            await OpenTwoOutTheMoneyOrders("BTCUSD-Perp(BTC)");
        }


        public override async Task OpenSmallPositionsUsingMarketOrders()
        {
            // Both tasks are started before either is awaited, so the two symbols trade at the
            // same time.
            await Task.WhenAll(new List<Task>
            {
                OpenSmallPositionsUsingMarketOrders("BTCUSDT-Perp(USDT)"),
                OpenSmallPositionsUsingMarketOrders("BTCUSD-Perp(BTC)")
            }).WithAggregatedExceptions();
        }

        public override async Task OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders()
        {
            await Task.WhenAll(new List<Task>
            {
                OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders("BTCUSDT-Perp(USDT)"),
                OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders("BTCUSD-Perp(BTC)")
            }).WithAggregatedExceptions();
        }

        public override async Task TradeIntoSmallPositionUsingSmartTWAP()
        {
            // Only one symbol is exercised for the TWAP test.
            await TradeIntoSmallPositionUsingSmartTWAP("ADAUSDT-Perp(USDT)");
        }

        /// <summary>
        /// The class holds no fields of its own, so there is nothing to release.
        /// </summary>
        public override void Dispose()
        {
		}
    }
}
