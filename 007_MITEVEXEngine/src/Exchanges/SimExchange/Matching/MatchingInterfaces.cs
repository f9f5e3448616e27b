namespace MITEVEX.Engine.Exchanges.SimExchange.Matching;

public interface IFeeProvider
{
    Fee GetFee(short feeId);
}

public interface ISimulationEngine
{
    void Start();
    void Stop();
}

/// <summary>
/// Receives what the matching engine publishes to everyone: the book after each change, trades
/// and candles.
/// </summary>
public interface IPublicDataListener
{
    void AddSubscriber(Func<SimExchangeSocketMessage, Task> subscriber);
    void RemoveSubscriber(Func<SimExchangeSocketMessage, Task> subscriber);
    void OnBook(OrderBook orderbook);
    void OnCandle(SimExchangeMarketCandle candle);
    void OnMarketTrade(SimExchangeOrder incomingOrder, SimExchangeOrder restingOrder, UserId incomingUserId, UserId restingUserId, bool incomingOrderSide, Price matchPrice, Quantity matchQuantity, Quantity? askRemainingQuantity, Amount? askFee, Amount? bidCost, Amount? bidFee);
}

/// <summary>
/// Receives what the matching engine reports to the owner of an order.
/// </summary>
public interface IPrivateDataListener
{
    void AddSubscriber(Func<SimExchangeSocketMessage, Task> subscriber, UserId userId);
    void RemoveSubscriber(Func<SimExchangeSocketMessage, Task> subscriber, UserId userId);
    void OnAccept(SimExchangeOrder order, UserId userId);
    void OnCancel(SimExchangeOrder order, UserId userId, SimExchangeCancelReason cancelReason);
    void OnOrderTriggered(SimExchangeOrder order, UserId userId);
    void OnFill(SimExchangeOrder incomingOrder, SimExchangeOrder restingOrder, UserId incomingUserId, UserId restingUserId, bool incomingOrderSide, Price matchPrice, Quantity matchQuantity, Quantity? askRemainingQuantity, Amount? askFee, Amount? bidCost, Amount? bidFee);
}
