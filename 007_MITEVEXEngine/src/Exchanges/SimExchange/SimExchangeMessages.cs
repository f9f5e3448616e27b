using System.Text.Json.Serialization;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.SimExchange;

/// <summary>
/// An order on the simulated exchange. Quantities are in base currency; Cost and Fee in quote.
/// </summary>
public class SimExchangeOrder
{
    public long OrderId { get; set; }
    public long UserId { get; set; }
    public string Symbol { get; set; }
    public string ClientOrderId { get; set; }
    public bool IsBuy { get; set; }
    public SimExchangeOrderType OrderType { get; set; }
    public SimExchangeTimeInForce TimeInForce { get; set; }
    /// <summary>
    /// A price of 0 makes the order a market order.
    /// </summary>
    public decimal Price { get; set; }
    public decimal Quantity { get; set; }
    public decimal FilledQuantity { get; set; }
    public decimal Cost { get; set; }
    public decimal Fee { get; set; }
    public decimal AveragePrice => FilledQuantity == 0 ? 0 : Cost / FilledQuantity;
    public SimExchangeOrderStatus OrderStatus { get; set; }
    public SimExchangeCancelReason? CancelReason { get; set; }
    public long Timestamp { get; set; }
    [JsonIgnore]
    public decimal OpenQuantity => Quantity - FilledQuantity;
    [JsonIgnore]
    public bool IsFilled => FilledQuantity >= Quantity;
}

public enum SimExchangeOrderType
{
    Limit,
    Market
}

public enum SimExchangeTimeInForce
{
    GoodTillCancel,
    ImmediateOrCancel,
    FillOrKill,
    PostOnly
}

public enum SimExchangeOrderStatus
{
    Open,
    Rejected,
    PartFilled,
    Filled,
    Cancelled,
    Untriggered,
    Triggered
}

public enum SimExchangeCancelReason
{
    UserRequested,
    NoLiquidity,
    ImmediateOrCancel,
    FillOrKill,
    PostOnly
}

public enum SimExchangeOrderMatchingResultStatus
{
    OK,
    CancelAccepted,
    OrderDoesNotExist,
    InvalidPriceOrQuantity,
    QuantityNotMatchingStepSize
}

public class SimExchangeOrderMatchingResult
{
    public SimExchangeOrderMatchingResultStatus OrderMatchingStatus { get; set; }
    public long OrderId { get; set; }
    public string ClientOrderId { get; set; }
}

public class SimExchangeFill
{
    public string Symbol { get; set; }
    public string TradeId { get; set; }
    public long OrderId { get; set; }
    public string ClientOrderId { get; set; }
    public decimal Price { get; set; }
    public decimal FilledQuantity { get; set; }
    public bool IsMaker { get; set; }
    /// <summary>
    /// "BUY" or "SELL".
    /// </summary>
    public string BuySell { get; set; }
    public DateTime ExecutionTimeUTC { get; set; }
}

public class SimExchangeMarketTrade
{
    public string Symbol { get; set; }
    public decimal Price { get; set; }
    public decimal Quantity { get; set; }
    public long MakerOrderId { get; set; }
    public long TakerOrderId { get; set; }
    /// <summary>
    /// True when the taker bought.
    /// </summary>
    public bool TakerSide { get; set; }
    public long Timestamp { get; set; }
}

public class SimExchangeMarketPrice
{
    public string Symbol { get; set; }
    public decimal LastPrice { get; set; }
}

public class SimExchangeBBO
{
    public string Symbol { get; set; }
    public decimal BestBidPrice { get; set; }
    public decimal BestBidQuantity { get; set; }
    public decimal BestAskPrice { get; set; }
    public decimal BestAskQuantity { get; set; }
}

public class SimExchangeMarketCandle
{
    public string Symbol { get; set; }
    public Interval Interval { get; set; }
    public DateTime StartDateTimeUTC { get; set; }
    public decimal Open { get; set; }
    public decimal High { get; set; }
    public decimal Low { get; set; }
    public decimal Close { get; set; }
    public decimal Volume { get; set; }
    public bool Final { get; set; }
}

/// <summary>
/// One price level: the summed open quantity of the orders resting at that price.
/// </summary>
public class SimExchangeOrderBookEntry
{
    public decimal Price { get; set; }
    public decimal Quantity { get; set; }
}

/// <summary>
/// Bids from the highest price down, offers from the lowest up.
/// </summary>
public class SimExchangeOrderBookSnapshot
{
    public string Symbol { get; set; }
    public List<SimExchangeOrderBookEntry> Bids { get; set; } = new();
    public List<SimExchangeOrderBookEntry> Offers { get; set; } = new();
}

public enum SimExchangeSocketTopic
{
    book,
    bbo,
    trades,
    price,
    candles,
    orders,
    fills
}

public enum EventType
{
    update
}

/// <summary>
/// Data holds the topic's payload: a snapshot, BBO, trade, price, candle, order or fill.
/// </summary>
public class SimExchangeSocketMessage
{
    public SimExchangeSocketTopic Topic { get; set; }
    public EventType Event { get; set; }
    public object Data { get; set; }
}
