/*
 * Runs live functional checks of the exchange adapter by passing fixed instrument symbols to the
 * shared test routines of its base class. Public data is tested on randomly chosen instruments.
 * Position-mode switches walk three perpetual symbols in turn, and out-of-the-money orders are
 * placed one symbol at a time. The small-position tests run their symbols concurrently. A missing
 * account instrument aborts a test with an exception, while a rejected exchange operation is only
 * logged and the test carries on.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.TradeTesting;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;

namespace MITEVEX.Engine.Exchanges.Bitget;

/// <summary>
/// Live tests against real account instruments. The symbols are fixed names in the engine's
/// MITEVEX format and must exist on the account.
/// </summary>
public class BitgetFunctionalTester : FunctionalTesterBase
{
    /// <summary>
    /// Passes its dependencies on to the base constructor in the base's own order, with the logger
    /// first.
    /// </summary>
    public BitgetFunctionalTester(
        ISWExchange swExchange,
        ILogger logger,
        IExecutionAlgoHelper executionAlgoHelper,
        ITheCurrencyConverter currencyConverter
    )
        : base(logger, swExchange, executionAlgoHelper, currencyConverter) { }

    public override async Task TestPublicData()
    {
        // Five random instruments are drawn on each run, so successive runs cover different
        // symbols.
        List<string> symbolsSW = GetRandomInstruments(5);

        await TestPublicDataOnSymbols(symbolsSW);

        // Reached only when TestPublicDataOnSymbols returns without throwing.
        await _logger.Info($"No exceptions encountered when retrieving public data on exchange {_swExchange.IBob.ExchangeName}.");
    }

    public override async Task SwitchPositionModeToOneWay()
    {
        // Each of the three symbols goes through the same check. A missing account instrument
        // throws and stops the remaining symbols, a Hedge instrument is switched, and an
        // instrument in any other mode is left alone.
        string symbolSW = "BTCUSDT-Perp(USDT)";

        if (!_swExchange.TryGetAccountInstrument(symbolSW, out MITEVEX.Models.DTO.Private.AccountInstrumentDTO accountInstrument))
        {
            throw new Exception($"Could not find AccountInstrument {symbolSW} on Exchange {_swExchange.IBob.ExchangeName}");
        }
        else if (accountInstrument.PositionMode == MITEVEX.Models.EngineModels.PositionMode.Hedge)
        {
            // A switch is requested only from Hedge mode, so running this test a second time sends
            // no further requests for symbols that are already one-way.
            MITEVEX.Models.EngineModels.GeneralFeedback.SWPositionModeFeedback positionModeFeedback = await _swExchange.ChangePositionMode(
                symbolSW,
                MITEVEX.Models.EngineModels.PositionMode.Oneway,
                true
            );

            // A rejected switch is logged rather than thrown, so the next symbol is still tried.
            if (!positionModeFeedback.Success)
            {
                await _logger.Error(
                    $"Failed to switch positionMode to One-way mode for symbol {symbolSW}. Error message: {positionModeFeedback.ErrorMessage}",
                    nameof(SwitchPositionModeToOneWay)
                );
            }
        }

        symbolSW = "BTCUSDC-Perp(USDC)";

        // The same accountInstrument variable is reused as the out argument, and each lookup
        // replaces its value.
        if (!_swExchange.TryGetAccountInstrument(symbolSW, out accountInstrument))
        {
            throw new Exception($"Could not find AccountInstrument {symbolSW} on Exchange {_swExchange.IBob.ExchangeName}");
        }
        else if (accountInstrument.PositionMode == MITEVEX.Models.EngineModels.PositionMode.Hedge)
        {
            MITEVEX.Models.EngineModels.GeneralFeedback.SWPositionModeFeedback positionModeFeedback = await _swExchange.ChangePositionMode(
                symbolSW,
                MITEVEX.Models.EngineModels.PositionMode.Oneway,
                true
            );

            if (!positionModeFeedback.Success)
            {
                await _logger.Error(
                    $"Failed to switch positionMode to One-way mode for symbol {symbolSW}. Error message: {positionModeFeedback.ErrorMessage}",
                    nameof(SwitchPositionModeToOneWay)
                );
            }
        }

        symbolSW = "ETHUSD-Perp(ETH)";

        if (!_swExchange.TryGetAccountInstrument(symbolSW, out accountInstrument))
        {
            throw new Exception($"Could not find AccountInstrument {symbolSW} on Exchange {_swExchange.IBob.ExchangeName}");
        }
        else if (accountInstrument.PositionMode == MITEVEX.Models.EngineModels.PositionMode.Hedge)
        {
            MITEVEX.Models.EngineModels.GeneralFeedback.SWPositionModeFeedback positionModeFeedback = await _swExchange.ChangePositionMode(
                symbolSW,
                MITEVEX.Models.EngineModels.PositionMode.Oneway,
                true
            );

            if (!positionModeFeedback.Success)
            {
                await _logger.Error(
                    $"Failed to switch positionMode to One-way mode for symbol {symbolSW}. Error message: {positionModeFeedback.ErrorMessage}",
                    nameof(SwitchPositionModeToOneWay)
                );
            }
        }

        // This message is logged even when a switch was rejected above, because rejections are
        // only logged; it means no exception occurred, not that every switch succeeded.
        await _logger.Info($"No exceptions when switching positionMode to One-way mode on Exchange {_swExchange.IBob.ExchangeName}");
    }

    /// <summary>
    /// Mirrors SwitchPositionModeToOneWay for the same three symbols: only instruments currently in
    /// Oneway mode are switched to Hedge, a missing instrument throws, and a rejected switch is
    /// logged.
    /// </summary>
    public override async Task SwitchPositionModeToHedgeMode()
    {
        string symbolSW = "BTCUSDT-Perp(USDT)";

        if (!_swExchange.TryGetAccountInstrument(symbolSW, out MITEVEX.Models.DTO.Private.AccountInstrumentDTO accountInstrument))
        {
            throw new Exception($"Could not find AccountInstrument {symbolSW} on Exchange {_swExchange.IBob.ExchangeName}");
        }
        else if (accountInstrument.PositionMode == MITEVEX.Models.EngineModels.PositionMode.Oneway)
        {
            MITEVEX.Models.EngineModels.GeneralFeedback.SWPositionModeFeedback positionModeFeedback = await _swExchange.ChangePositionMode(
                symbolSW,
                MITEVEX.Models.EngineModels.PositionMode.Hedge,
                true
            );

            if (!positionModeFeedback.Success)
            {
                await _logger.Error(
                    $"Failed to switch positionMode to Hedge mode for symbol {symbolSW}. Error message: {positionModeFeedback.ErrorMessage}",
                    nameof(SwitchPositionModeToHedgeMode)
                );
            }
        }

        symbolSW = "BTCUSDC-Perp(USDC)";

        if (!_swExchange.TryGetAccountInstrument(symbolSW, out accountInstrument))
        {
            throw new Exception($"Could not find AccountInstrument {symbolSW} on Exchange {_swExchange.IBob.ExchangeName}");
        }
        else if (accountInstrument.PositionMode == MITEVEX.Models.EngineModels.PositionMode.Oneway)
        {
            MITEVEX.Models.EngineModels.GeneralFeedback.SWPositionModeFeedback positionModeFeedback = await _swExchange.ChangePositionMode(
                symbolSW,
                MITEVEX.Models.EngineModels.PositionMode.Hedge,
                true
            );

            if (!positionModeFeedback.Success)
            {
                await _logger.Error(
                    $"Failed to switch positionMode to Hedge mode for symbol {symbolSW}. Error message: {positionModeFeedback.ErrorMessage}",
                    nameof(SwitchPositionModeToHedgeMode)
                );
            }
        }

        symbolSW = "ETHUSD-Perp(ETH)";

        if (!_swExchange.TryGetAccountInstrument(symbolSW, out accountInstrument))
        {
            throw new Exception($"Could not find AccountInstrument {symbolSW} on Exchange {_swExchange.IBob.ExchangeName}");
        }
        else if (accountInstrument.PositionMode == MITEVEX.Models.EngineModels.PositionMode.Oneway)
        {
            MITEVEX.Models.EngineModels.GeneralFeedback.SWPositionModeFeedback positionModeFeedback = await _swExchange.ChangePositionMode(
                symbolSW,
                MITEVEX.Models.EngineModels.PositionMode.Hedge,
                true
            );

            if (!positionModeFeedback.Success)
            {
                await _logger.Error(
                    $"Failed to switch positionMode to Hedge mode for symbol {symbolSW}. Error message: {positionModeFeedback.ErrorMessage}",
                    nameof(SwitchPositionModeToHedgeMode)
                );
            }
        }

        // As in the one-way test, this message can follow logged failures.
        await _logger.Info($"No exceptions when switching positionMode to Hedge mode on Exchange {_swExchange.IBob.ExchangeName}");
    }

    /// <summary>
    /// The calls are awaited one at a time, so an exception from any of them skips the symbols
    /// after it.
    /// </summary>
    public override async Task OpenOutTheMoneyOrders()
    {
        // This is the only symbol here without the perpetual suffix; the other three are
        // perpetuals.
        await OpenTwoOutTheMoneyOrders("BTCUSDT");
        await OpenTwoOutTheMoneyOrders("BTCUSDT-Perp(USDT)");
        await OpenTwoOutTheMoneyOrders("BTCUSDC-Perp(USDC)");
        await OpenTwoOutTheMoneyOrders("ETHUSD-Perp(ETH)");
    }

    public override async Task OpenSmallPositionsUsingMarketOrders()
    {
        // Each task starts as the list is built, so the three symbols run concurrently.
        List<Task> tasks = new()
        {
            OpenSmallPositionsUsingMarketOrders("BTCUSDT-Perp(USDT)"),
            OpenSmallPositionsUsingMarketOrders("BTCUSDC-Perp(USDC)"),
            OpenSmallPositionsUsingMarketOrders("ETHUSD-Perp(ETH)"),
        };

        // Task.WhenAll completes only after every task has finished, so a failure on one symbol
        // does not stop the others.
        await Task.WhenAll([.. tasks]).WithAggregatedExceptions();
    }

    /// <summary>
    /// Uses the same concurrent pattern as the market-order test, on the same three perpetual
    /// symbols.
    /// </summary>
    public override async Task OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders()
    {
        List<Task> tasks = new()
        {
            OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders("BTCUSDT-Perp(USDT)"),
            OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders("BTCUSDC-Perp(USDC)"),
            OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders("ETHUSD-Perp(ETH)"),
        };

        await Task.WhenAll([.. tasks]).WithAggregatedExceptions();
    }

    public override async Task TradeIntoSmallPositionUsingSmartTWAP()
    {
        // Uses a single perpetual symbol that no other test in this class touches.
        await TradeIntoSmallPositionUsingSmartTWAP("ADAUSDT-Perp(USDT)");
    }

    /// <summary>
    /// The class holds no resources of its own, so there is nothing to release.
    /// </summary>
    public override void Dispose() { }
}
