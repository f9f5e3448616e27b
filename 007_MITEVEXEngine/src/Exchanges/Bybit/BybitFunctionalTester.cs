/*
 * Runs the Bybit functional test scenarios on top of FunctionalTesterBase and chooses the symbols
 * each shared helper is driven with. Position-mode switches act on BTCUSDT-Perp(USDT) through the
 * exchange's account instrument and log rather than throw when the exchange refuses. Order and
 * position tests call base helpers per symbol, one after another for out-of-the-money orders and
 * concurrently for small positions. Dispose holds no resources.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.TradeTesting;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Bybit;

public class BybitFunctionalTester : FunctionalTesterBase
{
    public BybitFunctionalTester(ISWExchange swExchange, ILogger logger, IExecutionAlgoHelper executionAlgoHelper, ITheCurrencyConverter currencyConverter) : base(logger, swExchange, executionAlgoHelper, currencyConverter)
    {
    }

    public override async Task TestPublicData()
    {
        var existingExchangeInstrumentKinds = GetTradeableExchangeInstrumentKindsFromSWInstruments();
        await TestPublicDataByExchangeInstrumentKind(existingExchangeInstrumentKinds);
    }

    public override async Task SwitchPositionModeToOneWay()
    {
        var symbolSW = "BTCUSDT-Perp(USDT)";
        // A missing account instrument is the only case that throws, so the symbol must already be
        // loaded on the exchange before this test runs.
        if (!_swExchange.TryGetAccountInstrument(symbolSW, out var accountInstrument))
        {
            throw new Exception($"Could not find AccountInstrument {symbolSW} on Exchange {_swExchange.IBob.ExchangeName.ToString()}");
        }

        // Only a Hedge account is switched, so calling this when the account is already One-way
        // does nothing but log.
        if (accountInstrument.PositionMode == PositionMode.Hedge)
        {
            var feedback = await _swExchange.ChangePositionMode(symbolSW, PositionMode.Oneway, true);
            // A refused change is logged as an error but not thrown, so the Info line below is
            // still written afterwards.
            if (!feedback.Success)
            {
                await _logger.Error($"Failed to switch positionMode to One-way mode for symbol {symbolSW}. Error message: {feedback.ErrorMessage}", nameof(SwitchPositionModeToOneWay));
            }
        }

        await _logger.Info($"No exceptions when switching positionMode to One-way mode on Exchange {_swExchange.IBob.ExchangeName.ToString()}");
    }

    public override async Task SwitchPositionModeToHedgeMode()
    {
        var symbolSW = "BTCUSDT-Perp(USDT)";
        if (!_swExchange.TryGetAccountInstrument(symbolSW, out var accountInstrument))
        {
            throw new Exception($"Could not find AccountInstrument {symbolSW} on Exchange {_swExchange.IBob.ExchangeName.ToString()}");
        }

        // Mirrors the One-way switch: only a One-way account is changed, and a refused change is
        // logged, not thrown.
        if (accountInstrument.PositionMode == PositionMode.Oneway)
        {
            var feedback = await _swExchange.ChangePositionMode(symbolSW, PositionMode.Hedge, true);
            if (!feedback.Success)
            {
                await _logger.Error($"Failed to switch positionMode to Hedge mode for symbol {symbolSW}. Error message: {feedback.ErrorMessage}", nameof(SwitchPositionModeToHedgeMode));
            }
        }

        await _logger.Info($"No exceptions when switching positionMode to Hedge mode on Exchange {_swExchange.IBob.ExchangeName.ToString()}");
    }

    public override async Task OpenOutTheMoneyOrders()
    {
        // Symbols run one after another: the spot symbol first, then the two Perp symbols, each
        // getting two out-of-the-money orders.
        await OpenTwoOutTheMoneyOrders("BTCUSDT");
        await OpenTwoOutTheMoneyOrders("BTCUSDT-Perp(USDT)");
        await OpenTwoOutTheMoneyOrders("BTCUSD-Perp(BTC)");
    }

    public override async Task OpenSmallPositionsUsingMarketOrders()
    {
        // Both Perp symbols run concurrently, and the combined task is awaited through
        // WithAggregatedExceptions.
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

    public override void Dispose()
    {
    }
}
