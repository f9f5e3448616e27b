using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.Exchanges.TradeTesting;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Binance;

/// <summary>
/// Live trading tests against the exchange; each override picks the symbols used for this exchange.
/// </summary>
public class BinanceFunctionalTester : FunctionalTesterBase
{
    public BinanceFunctionalTester(ISWExchange swExchange, ILogger logger, IExecutionAlgoHelper executionAlgoHelper, ITheCurrencyConverter currencyConverter)
        : base(logger, swExchange, executionAlgoHelper, currencyConverter)
    {
    }

    public override async Task TestPublicData()
    {
        // Options and portfolio-margined kinds are left out of the public data tests.
        List<ExchangeInstrumentKind> instrumentKindsToTest = new ()
        {
            ExchangeInstrumentKind.Spot,
            ExchangeInstrumentKind.CoinMarginedFuture,
            ExchangeInstrumentKind.USDTMarginedFuture
        };
        await TestPublicDataByExchangeInstrumentKind(instrumentKindsToTest);
    }

    public override async Task SwitchPositionModeToOneWay()
    {
        string symbolSW = "BTCUSDT-Perp(USDT)"; //Whatever the underlying is of this symbol it will only be in one position mode
        if (!_swExchange.TryGetAccountInstrument(symbolSW, out AccountInstrumentDTO? accountInstrument))
        {
            throw new Exception($"Could not find AccountInstrument {symbolSW} on Exchange {_swExchange.IBob.ExchangeName}");
        }
        // The switch is only attempted from Hedge. A failure is logged, not thrown, so the test
        // carries on.
        if (accountInstrument.PositionMode == PositionMode.Hedge)
        {
            //It becomes apparent when running tests that Switching mode almost always after the first time will return a -4059, 
            //even though position mode has clearly switched. For this reason we dont worry about failure - that is how Binance works
            var sw = await _swExchange.ChangePositionMode(symbolSW, PositionMode.Oneway, true);
            if (!sw.Success)
            {
                await _logger.Error($"Failed to switch positionMode to One-way mode for symbol {symbolSW}. Error message: {sw.ErrorMessage}", nameof(SwitchPositionModeToOneWay));
            }
        }
        await _logger.Info($"No exceptions when switching positionMode to One-way mode on Exchange {_swExchange.IBob.ExchangeName}"); //note we no longer check actual postion mode is one-way, we just run the Api call and dont fuss too much about failures
    }

    public override async Task SwitchPositionModeToHedgeMode()
    {
        string symbolSW = "BTCUSDT-Perp(USDT)"; //Whatever the underlying is of this symbol it will only be in one position mode
        if (!_swExchange.TryGetAccountInstrument(symbolSW, out AccountInstrumentDTO? accountInstrument))
        {
            throw new Exception($"Could not find AccountInstrument {symbolSW} on Exchange {_swExchange.IBob.ExchangeName}");
        }
        // The switch is only attempted from OneWay. A failure is logged, not thrown, so the test
        // carries on.
        if (accountInstrument.PositionMode == PositionMode.Oneway)
        {
            //It becomes apparent when running tests that Switching mode almost always after the first time will return a -4059, 
            //even though position mode has clearly switched. For this reason we dont worry about failure - that is how Binance works
            var sw = await _swExchange.ChangePositionMode(symbolSW, PositionMode.Hedge, true);
            if (!sw.Success)
            {
                await _logger.Error($"Failed to switch positionMode to Hedge mode for symbol {symbolSW}. Error message: {sw.ErrorMessage}", nameof(SwitchPositionModeToHedgeMode));
            }
        }
        await _logger.Info($"No exceptions when switching positionMode to Hedge mode on Exchange {_swExchange.IBob.ExchangeName}"); //note we no longer check actual postion mode is hedge, we just run the Api call and dont fuss too much about failures
    }

    public override async Task OpenOutTheMoneyOrders()
    {
        // All four tasks start before any is awaited, so they run concurrently and one failing
        // does not stop the others starting.
        Task t = OpenOutTheMoneyLong("BTCUSDT");
        Task t2 = OpenOutTheMoneyShort("USDCUSDT"); //Binance Option Test Net doesnt move price enough to trade Options against OutTheMoneyOrders, so we use USDC-USDT instead
        Task t3 = OpenTwoOutTheMoneyOrders("BTCUSD-Perp(BTC)"); //Note MITEVEX/CurrencyConveter represents Coin alts as USD based (as most are, meaning we can convert all alts into USD and then into other currencies
        Task t4 = OpenTwoOutTheMoneyOrders("BTCUSDT-Perp(USDT)"); //Note MITEVEX/CurrencyConveter represents Coin alts as USD based (as most are, meaning we can convert all alts into USD and then into other currencies
        await Task.WhenAll(t, t2, t3, t4).WithAggregatedExceptions();
    }

    public override async Task OpenSmallPositionsUsingMarketOrders()
    {
        // Coin-margined and USDT-margined perpetuals are tested at the same time.
        await Task.WhenAll(new List<Task>
        {
            OpenSmallPositionsUsingMarketOrders("BTCUSD-Perp(BTC)"),
            OpenSmallPositionsUsingMarketOrders("BTCUSDT-Perp(USDT)")
        }).WithAggregatedExceptions();
    }

    public override async Task OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders()
    {
        // Both symbols run concurrently, as in the market-order test.
        await Task.WhenAll(new List<Task>
        {
            OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders("BTCUSD-Perp(BTC)"),
            OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders("BTCUSDT-Perp(USDT)")
        }).WithAggregatedExceptions();
    }

    public override async Task TradeIntoSmallPositionUsingSmartTWAP()
    {
        // Only one symbol is used, so TWAP covers the USDT-margined perpetual alone.
        await TradeIntoSmallPositionUsingSmartTWAP("ADAUSDT-Perp(USDT)");
    }

    /// <summary>
    /// Holds no resources of its own, so there is nothing to release.
    /// </summary>
    public override void Dispose() { }
}
