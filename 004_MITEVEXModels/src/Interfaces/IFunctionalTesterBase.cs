namespace MITEVEX.Models.Interfaces;

/// <summary>
/// List of integration tests that need access to exchange api keys. It is functionally based
/// and not bot or algo specific.
/// </summary>
public interface IFunctionalTesterBase: IDisposable
{
    Task ListTradeableExchangeInstrumentKindsFromSWInstruments();
    Task ListTradeablePerpsWithTheSmallestMinValue();
    Task TestPublicData();
    /// <summary>
    /// These change the account's position mode, so later tests see whichever mode was set last.
    /// </summary>
    Task SwitchPositionModeToOneWay();
    Task SwitchPositionModeToHedgeMode();
    Task OpenOutTheMoneyOrders();
    Task OpenSmallPositionsUsingMarketOrders();
    Task OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders();
    Task TradeIntoSmallPositionUsingSmartTWAP();
}
