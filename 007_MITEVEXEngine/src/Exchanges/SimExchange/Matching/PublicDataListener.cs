/*
 * Sends one symbol's market data to every subscriber, with no filtering by user. The data covers
 * book snapshots, best bid and offer, candles, last price and trades. Subscribers live in one
 * locked HashSet, and Broadcast copies it to an array and then awaits each handler in turn. OnBook
 * sends the full book and then sends a best bid and offer only when the top of book differs from
 * the last one stored. OnMarketTrade sends the price before the trade, and TradeBroadcasted is
 * raised only after the trade message has gone out. Errors are logged rather than thrown.
 */
using MITEVEX.Engine.Time;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges.SimExchange.Matching;

public class PublicDataListener : IPublicDataListener
{
    private ILogger _logger;
    private string _symbol { get; set; }
    /// <summary>
    /// Raised synchronously after the trade message is delivered. It is skipped when that delivery
    /// throws.
    /// </summary>
    public event Action<SimExchangeMarketTrade>? TradeBroadcasted;
    private HashSet<Func<SimExchangeSocketMessage, Task>> _subscribers = new ();
    /// <summary>
    /// Holds the last best bid and offer that was sent. It starts as a default object, so the first
    /// book is compared against that object's default field values.
    /// </summary>
    private SimExchangeBBO _bbo = new();

    public PublicDataListener(string symbolExchange, ILogger logger)
    {
        _logger = logger;
        _symbol = symbolExchange;
    }

    public void AddSubscriber(Func<SimExchangeSocketMessage, Task> subscriber)
    {
        lock (_subscribers) { _subscribers.Add(subscriber); }
    }

    public void RemoveSubscriber(Func<SimExchangeSocketMessage, Task> subscriber)
    {
        lock (_subscribers) { _subscribers.Remove(subscriber); }
    }

    private async Task Broadcast(SimExchangeSocketMessage message)
    {
        Func<SimExchangeSocketMessage, Task>[] subscribers;
        // An array copy taken under the lock lets handlers subscribe or unsubscribe during
        // delivery.
        lock (_subscribers) { subscribers = _subscribers.ToArray(); }
        foreach (var subscriber in subscribers)
        {
            // Handlers run sequentially. One that throws stops delivery to the rest, and the
            // calling method logs the exception.
            await subscriber.Invoke(message);
        }
    }

    public async void OnBook(OrderBook orderbook)
    {
        try
        {
            var snapshot = orderbook.GetOrderBookSnapshot();
            // An empty or one-sided book sends neither a book message nor a best bid and offer.
            // This is why the null and empty checks in BroadcastBBOIfChanged always pass when it
            // is reached from here.
            if (snapshot.Bids.Count == 0 || snapshot.Offers.Count == 0) return;
            snapshot.Symbol = _symbol;
            var message = new SimExchangeSocketMessage
            {
                Topic = SimExchangeSocketTopic.book,
                Data = snapshot,
                Event = EventType.update
            };
            await Broadcast(message);
            // This runs only after the book broadcast completes. If that broadcast throws, no best
            // bid and offer is checked.
            BroadcastBBOIfChanged(snapshot);
        }
        catch (Exception ex)
        {
            try
            {
                await _logger.Error(ex.Message, "OnBook");
            }
            catch (Exception) { }
        }
    }

    private void BroadcastBBOIfChanged(SimExchangeOrderBookSnapshot snapshot)
    {
        var newBBO = new SimExchangeBBO();

        newBBO.Symbol = snapshot.Symbol;
        if (snapshot.Bids != null && snapshot.Bids.Count > 0)
        {
            // The first entry is taken as the best level, so this relies on the snapshot listing
            // bids best first.
            newBBO.BestBidPrice = snapshot.Bids.First().Price;
            newBBO.BestBidQuantity = snapshot.Bids.First().Quantity;
        }

        if (snapshot.Offers != null && snapshot.Offers.Count > 0)
        {
            newBBO.BestAskPrice = snapshot.Offers.First().Price;
            newBBO.BestAskQuantity = snapshot.Offers.First().Quantity;
        }

        bool isChanged = false;

        // A change in any one of the four fields is enough. For example, bid 100 with quantity 5
        // against a stored bid of 100 with quantity 3 counts as a change.
        if (newBBO.BestBidPrice != _bbo.BestBidPrice)
        {
            isChanged = true;
        } 
        else if (newBBO.BestBidQuantity != _bbo.BestBidQuantity)
        {
            isChanged = true;
        } 
        else if (newBBO.BestAskPrice != _bbo.BestAskPrice)
        {
            isChanged = true;
        } 
        else if (newBBO.BestAskQuantity != _bbo.BestAskQuantity)
        {
            isChanged = true;
        }

        if (isChanged)
        {
            // The stored value is replaced before delivery and is not reverted if delivery fails.
            // OnBBO is async void, so this call does not wait for the message.
            _bbo = newBBO;
            OnBBO(newBBO);
        } 
    }

    public async void OnBBO(SimExchangeBBO bbo)
    {
        try
        {
            var message = new SimExchangeSocketMessage
            {
                Topic = SimExchangeSocketTopic.bbo,
                Data = bbo,
                Event = EventType.update
            };
            await Broadcast(message);
        }
        catch (Exception ex)
        {
            try
            {
                await _logger.Error(ex.Message, "OnBBO");
            }
            catch (Exception) { }
        }
    }

    public async void OnCandle(SimExchangeMarketCandle candle)
    {
        try
        {
            var message = new SimExchangeSocketMessage
            {
                Topic = SimExchangeSocketTopic.candles,
                Data = candle,
                Event = EventType.update
            };
            await Broadcast(message);
        }
        catch (Exception ex)
        {
            try
            {
                await _logger.Error(ex, "OnCandle");
            }
            catch (Exception) { }
        }
    }

    public async void OnMarketTrade(SimExchangeOrder incomingOrder, SimExchangeOrder restingOrder, UserId incomingUserId, UserId restingUserId, bool incomingOrderSide, Price matchPrice, Quantity matchQuantity, Quantity? askRemainingQuantity, Amount? askFee, Amount? bidCost, Amount? bidFee)
    {
        try
        {
            // The last price is published before the trade itself.
            await BroadcastNewPrice(matchPrice);
            await BroadcastNewTrade(incomingOrder, restingOrder, incomingUserId, restingUserId, incomingOrderSide, matchPrice, matchQuantity);
        }
        catch (Exception ex)
        {
            try
            {
                await _logger.Error(ex, "OnMarketTrade");
            }
            catch (Exception) { }
        }
    }

    public async Task BroadcastNewTrade(SimExchangeOrder incomingOrder, SimExchangeOrder restingOrder, UserId incomingUserId, UserId restingUserId, bool incomingOrderSide, Price matchPrice, Quantity matchQuantity)
    {
        try
        {
            // The resting order is the maker and the incoming order is the taker. TakerSide
            // carries the incoming side flag unchanged.
            var trade = new SimExchangeMarketTrade
            {
                Symbol = _symbol,
                Price = matchPrice,
                Quantity = matchQuantity,
                MakerOrderId = restingOrder.OrderId,
                TakerOrderId = incomingOrder.OrderId,
                TakerSide = incomingOrderSide,
                Timestamp = Convert.ToInt64(SWDateTime.UTCNow.Subtract(DateTime.UnixEpoch).TotalMilliseconds),
            };

            var message = new SimExchangeSocketMessage
            {
                Topic = SimExchangeSocketTopic.trades,
                Data = trade,
                Event = EventType.update
            };
            await Broadcast(message);
            // A handler that throws here is caught and logged, but only after every socket
            // subscriber already has the trade.
            TradeBroadcasted?.Invoke(trade);
        }
        catch (Exception ex)
        {
            await _logger.Error(ex.Message, "BroadcastNewTrade");
        }
    }

    public async Task BroadcastNewPrice(decimal matchPrice)
    {
        try
        {
            var price = new SimExchangeMarketPrice
            {
                Symbol = _symbol,
                LastPrice = matchPrice
            };

            var message = new SimExchangeSocketMessage
            {
                Topic = SimExchangeSocketTopic.price,
                Data = price,
                Event = EventType.update
            };
            await Broadcast(message);
        }
        catch (Exception ex)
        {
            await _logger.Error(ex.Message, "BroadcastNewPrice");
        }
    }
}
