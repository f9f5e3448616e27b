/*
 * Runs the shared functional-test routines from FunctionalTesterBase against fixed OKX symbols.
 * Public data is checked on five random instruments. The position-mode switches act on the
 * AVAXUSDT perp and call the exchange only when the current mode differs from the target. A
 * missing account instrument throws, but a failed switch is only logged, so the closing info
 * message always follows. Order tests run one after another, the small-position tests run both
 * perps concurrently, and the TWAP test uses an ADA perp.
 */
using MessagePack;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.TradeTesting;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges.OKX
{
    public class OKXFunctionalTester : FunctionalTesterBase
    {
        public OKXFunctionalTester(ISWExchange swExchange, ILogger logger, MITEVEX.Models.Interfaces.Algos.Execution.IExecutionAlgoHelper executionAlgoHelper, MITEVEX.Models.Interfaces.ITheCurrencyConverter currencyConverter) : base(logger, swExchange, executionAlgoHelper, currencyConverter)
        {
        }

        public override async Task TestPublicData()
        {
            // Five random instruments are drawn on each run, so each run can cover different
            // symbols.
            List<string> instruments = this.GetRandomInstruments(5);

            await this.TestPublicDataOnSymbols(instruments);

            await _logger.Info($"No exceptions encountered when retrieving public data on exchange {_swExchange.IBob.ExchangeName}.");
        }

        public override async Task SwitchPositionModeToOneWay()
        {
            // Symbols use the engine's SW naming, in which the bracket follows the Perp kind.
            string symbolSW = "AVAXUSDT-Perp(USDT)";

            if (!_swExchange.TryGetAccountInstrument(symbolSW, out var accountInstr))
            {
                throw new Exception($"Could not find AccountInstrument {symbolSW} on Exchange {_swExchange.IBob.ExchangeName}");
            }

            // If the instrument is already one-way, no request is sent and only the info message
            // is logged.
            if (accountInstr.PositionMode == PositionMode.Hedge)
            {
                SWPositionModeFeedback positionModeFeedback = await _swExchange.ChangePositionMode(symbolSW, PositionMode.Oneway, true);

                // Failure is logged as an error rather than thrown, so the method still finishes
                // with the info message below.
                if (!positionModeFeedback.Success)
                {
                    await _logger.Error($"Failed to switch positionMode to One-way mode for symbol {symbolSW}. Error message: {positionModeFeedback.ErrorMessage}", nameof(SwitchPositionModeToOneWay));
                }
            }

            await _logger.Info($"No exceptions when switching positionMode to One-way mode on Exchange {_swExchange.IBob.ExchangeName}");
        }

        public override async Task SwitchPositionModeToHedgeMode()
        {
            string symbolSW = "AVAXUSDT-Perp(USDT)";

            if (!_swExchange.TryGetAccountInstrument(symbolSW, out var accountInstr))
            {
                throw new Exception($"Could not find AccountInstrument {symbolSW} on Exchange {_swExchange.IBob.ExchangeName}");
            }

            // Mirrors the one-way switch: an instrument already in hedge mode is left alone.
            if (accountInstr.PositionMode == PositionMode.Oneway)
            {
                SWPositionModeFeedback positionModeFeedback = await _swExchange.ChangePositionMode(symbolSW, PositionMode.Hedge, true);

                if (!positionModeFeedback.Success)
                {
                    await _logger.Error($"Failed to switch positionMode to Hedge mode for symbol {symbolSW}. Error message: {positionModeFeedback.ErrorMessage}", nameof(SwitchPositionModeToHedgeMode));
                }
            }

            await _logger.Info($"No exceptions when switching positionMode to Hedge mode on Exchange {_swExchange.IBob.ExchangeName}");
        }

        public override async Task OpenOutTheMoneyOrders()
        {
            // The three symbols are awaited in turn, so an exception on one stops the later ones
            // from running.
            await this.OpenTwoOutTheMoneyOrders("USDCUSDT");
            await this.OpenTwoOutTheMoneyOrders("AVAXUSDT-Perp(USDT)");
            await this.OpenTwoOutTheMoneyOrders("AVAXUSD-Perp(AVAX)");
        }

        public override async Task OpenSmallPositionsUsingMarketOrders()
        {
            // Both symbols run at the same time, and this method returns only after both tasks
            // have finished.
            await Task.WhenAll(new List<Task>()
            {
                OpenSmallPositionsUsingMarketOrders("AVAXUSDT-Perp(USDT)"),
                OpenSmallPositionsUsingMarketOrders("AVAXUSD-Perp(AVAX)")
            }).WithAggregatedExceptions();
        }

        public override async Task OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders()
        {
            // Same concurrent pattern as the market-order test, here using into-the-money IOC
            // limit orders.
            await Task.WhenAll(new List<Task>()
            {
                OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders("AVAXUSDT-Perp(USDT)"),
                OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders("AVAXUSD-Perp(AVAX)")
            }).WithAggregatedExceptions();
        }

        public override async Task TradeIntoSmallPositionUsingSmartTWAP()
        {
            await this.TradeIntoSmallPositionUsingSmartTWAP("ADAUSDT-Perp(USDT)");
        }

        /// <summary>
        /// The class holds no fields of its own, so there is nothing to release.
        /// </summary>
        public override void Dispose()
        {
        }
    }
}
