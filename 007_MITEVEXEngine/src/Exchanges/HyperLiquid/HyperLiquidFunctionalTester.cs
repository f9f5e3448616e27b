/*
 * Runs the shared functional test steps against HyperLiquid with fixed symbols and a few
 * exchange-specific overrides. Public data is checked on a random sample of instruments.
 * Position-mode switching only logs, because these overrides make no exchange call. Order tests
 * drive the base class helpers on named symbols. The short out-of-the-money order is built here as
 * a post-only GTC limit sell at the highest out-of-the-money price for the minimum quantity.
 */
using System.Collections.Immutable;
using MITEVEX.Core.Utilities;
using MITEVEX.Utilities;
using MITEVEX.Engine.Exchanges.TradeTesting;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.HyperLiquid;

public class HyperLiquidFunctionalTester : FunctionalTesterBase
{
    public HyperLiquidFunctionalTester(ISWExchange swExchange, ILogger logger, IExecutionAlgoHelper executionAlgoHelper,
        ITheCurrencyConverter currencyConverter)
        : base(logger, swExchange, executionAlgoHelper, currencyConverter)
    {
        // Overrides the base timeout with 3000 milliseconds, that is three seconds, for this
        // exchange.
        _dataTimeoutMilliseconds = 3000;
    }

    public override async Task TestPublicData()
    {
        const int numberOfSymbols = 5;
        // Five instruments are drawn at random, so each run may exercise a different set of
        // symbols.
        var symbolsSW = GetRandomInstruments(numberOfSymbols);
        await TestPublicDataOnSymbols(symbolsSW);
        
        await _logger.Info($"No exceptions encountered when retrieving public data on exchange {_swExchange.IBob.ExchangeName}.");
    }

    public override async Task SwitchPositionModeToOneWay()
    {
        await _logger.Info($"{_swExchange.IBob.ExchangeName} does not support switching PositionMode. No exceptions when switching positionMode to One-way mode on Exchange {_swExchange.IBob.ExchangeName}");
    }

    public override async Task SwitchPositionModeToHedgeMode()
    {
        await _logger.Info($"{_swExchange.IBob.ExchangeName} does not support switching PositionMode. No exceptions when switching positionMode to Hedge mode on Exchange {_swExchange.IBob.ExchangeName}");
    }

    public override async Task OpenOutTheMoneyOrders()
    {
        // These steps are awaited one after another, so an exception in an earlier step stops the
        // later ones from running.
        await OpenOutTheMoneyLong("USDEUSDC");
        await OpenOutTheMoneyShort("USDEUSDC");
        
        await OpenTwoOutTheMoneyOrders("BTCUSDC-Perp(USDC)");
        await OpenTwoOutTheMoneyOrders("HYNA:ADAUSDE-Perp(USDE)");
    }

    public override async Task OpenSmallPositionsUsingMarketOrders()
    {
        // Both symbols are started before either is awaited, so they run at the same time and a
        // failure on one does not keep the other from starting.
        await Task.WhenAll(new List<Task>
        {
            OpenSmallPositionsUsingMarketOrders("BTCUSDC-Perp(USDC)"),
            OpenSmallPositionsUsingMarketOrders("HYNA:ADAUSDE-Perp(USDE)")
        }).WithAggregatedExceptions();
    }

    public override async Task OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders()
    {
        await Task.WhenAll(new List<Task>
        {
            OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders("BTCUSDC-Perp(USDC)"),
            OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders("HYNA:ADAUSDE-Perp(USDE)")
        }).WithAggregatedExceptions();
    }

    protected override async Task OpenOutTheMoneyShort(string symbolSW)
    {
        if (!_swExchange.TryGetAccountInstrument(symbolSW, out var instrument))
        {
            throw new Exception($"Could not find AccountInstrument {symbolSW} on Exchange {_swExchange.IBob.ExchangeName}");
        }

        var currentPrice = await GetLastPrice(symbolSW);

        var placeOrder = new SWPlaceLimitOrder();
        placeOrder.AddOrderCreationSource(OrderCreationSource.Tester);
        placeOrder.SymbolSW = symbolSW;
        placeOrder.Price = InstrumentHelper.GetHighestOutTheMoneySellPrice(instrument, currentPrice);
        // The minimum quantity is negated, so a minimum of 10 is sent as -10. Quantity is set
        // before OrderSide, which reads BuySell from this same order.
        placeOrder.Quantity = (-1)*await GetMinQuantity(instrument, currentPrice);
        placeOrder.OrderSide = instrument.HedgeMode ? ExchangeUtils.GetOrderSide(placeOrder.BuySell, PositionSide.Short) : ExchangeUtils.GetOrderSide(placeOrder.BuySell, PositionSide.Net);
        // Post-only means the exchange rejects the order rather than filling it as a taker, and
        // GTC keeps it open until it is cancelled.
        placeOrder.PostOnly = true;
        placeOrder.TimeInForce = TimeInForce.GTC;

        await _swExchange.PlaceOrder(placeOrder);
    }

    public override async Task TradeIntoSmallPositionUsingSmartTWAP()
    {
        await TradeIntoSmallPositionUsingSmartTWAP("ADAUSDC-Perp(USDC)");
    }
    
    /// <summary>
    /// The tester holds nothing of its own to release.
    /// </summary>
    public override void Dispose()
    {
    }
}
