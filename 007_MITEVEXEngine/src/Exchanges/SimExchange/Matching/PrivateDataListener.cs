/*
 * Turns order events from the matching engine into socket messages for the user who owns each
 * order. The accept, cancel, trigger and fill callbacks first set the order's status, and accept
 * also sets its timestamp. BroadcastOrderUpdate then wraps the order in an orders-topic message,
 * and Broadcast hands it to the handlers registered for the order's own UserId. A fill also sends
 * a fills-topic message to each side. The callbacks are async void, so callers never wait for
 * delivery, and their errors are logged rather than thrown.
 */
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges.SimExchange.Matching;

public class PrivateDataListener : IPrivateDataListener
{
    private ILogger _logger;
    private string _symbol { get; set; }
    /// <summary>
    /// Maps each user id to that user's handler set. Each HashSet is locked on itself whenever it
    /// is read or changed.
    /// </summary>
    private SWConcDictionary<long, HashSet<Func<SimExchangeSocketMessage, Task>>> _subscribers = new ();

    public PrivateDataListener(string symbolExchange, ILogger logger)
    {
        _logger = logger;
        _symbol = symbolExchange;
    }

    public void AddSubscriber(Func<SimExchangeSocketMessage, Task> subscriber, UserId userId)
    {
        // There are three cases. If the user already has a set, master holds it and the handler is
        // added under the lock. If TryAdd creates the set, it already holds the handler and master
        // stays null, so nothing more is added. If another thread created the set first, it is
        // fetched again and the handler is added to it.
        if (!_subscribers.TryGetValue(userId, out var master) && !_subscribers.TryAdd(userId, new() { subscriber }))
        {
            _subscribers.TryGetValue(userId, out master);
        }
        if (master != null)
        {
            lock (master)
            {
                // HashSet ignores a duplicate, so registering the same delegate twice still means
                // one delivery.
                master.Add(subscriber);
            }
        }
    }

    public void RemoveSubscriber(Func<SimExchangeSocketMessage, Task> subscriber, UserId userId)
    {
        if (_subscribers.TryGetValue(userId, out var master))
        {
            lock (master)
            {
                // A user with no set, or a handler that was never added, leaves nothing to do. An
                // emptied set stays in the dictionary.
                master.Remove(subscriber);
            }
        }
    }

    private async Task Broadcast(SimExchangeSocketMessage message, UserId userId)
    {
        if (_subscribers.TryGetValue(userId, out var master))
        {
            List<Func<SimExchangeSocketMessage, Task>> snapshot;
            lock (master)
            {
                // Handlers run on a copy taken under the lock. Add or remove calls made during
                // delivery then cannot change the set while it is being enumerated.
                snapshot = new List<Func<SimExchangeSocketMessage, Task>>(master);
            }
            foreach (var subscriber in snapshot)
            {
                // Handlers are awaited one after another. If one throws, the handlers after it get
                // nothing and the exception reaches the caller's catch.
                await subscriber.Invoke(message);
            }
        }
    }

    public async Task BroadcastOrderUpdate(SimExchangeOrder order)
    {
        try
        {
            var message = new SimExchangeSocketMessage
            {
                Topic = SimExchangeSocketTopic.orders,
                Data = order,
                Event = EventType.update
            };
            await Broadcast(message, order.UserId);
        }
        catch (Exception ex)
        {
            await _logger.Error(ex.Message, "BroadcastOrderUpdate");
        }
    }

    public async void OnAccept(SimExchangeOrder order, UserId userId)
    {
        try
        {
            order.OrderStatus = SimExchangeOrderStatus.Open;
            // Milliseconds since the Unix epoch. Convert.ToInt64 rounds any fractional millisecond
            // to the nearest whole value.
            order.Timestamp = Convert.ToInt64(SWDateTime.UTCNow.Subtract(DateTime.UnixEpoch).TotalMilliseconds);
            await BroadcastOrderUpdate(order);
        }
        catch (Exception ex)
        {
            // Logging is wrapped too, because an exception escaping an async void method cannot be
            // caught by whoever called it.
            try
            {
                await _logger.Error(ex, "OnAccept");
            }
            catch (Exception) { }
        }
    }

    public async void OnCancel(SimExchangeOrder order, UserId userId, SimExchangeCancelReason cancelReason)
    {
        try
        {
            order.OrderStatus = SimExchangeOrderStatus.Cancelled;
            order.CancelReason = cancelReason;
            await BroadcastOrderUpdate(order);
        }
        catch (Exception ex)
        {
            try
            {
                await _logger.Error(ex, "OnCancel");
            }
            catch (Exception) { }
        }
    }

    public async void OnOrderTriggered(SimExchangeOrder order, UserId userId)
    {
        try
        {
            order.OrderStatus = SimExchangeOrderStatus.Triggered;
            await BroadcastOrderUpdate(order);
        }
        catch (Exception ex)
        {
            try
            {
                await _logger.Error(ex, "OnOrderTriggered");
            }
            catch (Exception) { }
        }
    }

    private void PopulateOrderState(SimExchangeOrder order)
    {
        // The full-fill check comes first. For example, 10 of 10 filled gives Filled, 3 of 10
        // gives PartFilled, and 0 gives Open.
        if (order.IsFilled)
        {
            order.OrderStatus = SimExchangeOrderStatus.Filled;
            return;
        }

        if (order.FilledQuantity > 0)
        {
            order.OrderStatus = SimExchangeOrderStatus.PartFilled;
            return;
        }

        order.OrderStatus = SimExchangeOrderStatus.Open;
    }

    public async void OnFill(SimExchangeOrder incomingOrder, SimExchangeOrder restingOrder, UserId incomingUserId, UserId restingUserId, bool incomingOrderSide, Price matchPrice, Quantity matchQuantity, Quantity? askRemainingQuantity, Amount? askFee, Amount? bidCost, Amount? bidFee)
    {
        try
        {
            // Both ids being 0 suppresses the whole fill. If only one is 0, both sides are still
            // reported.
            if (incomingOrder.OrderId == 0 && restingOrder.OrderId == 0)
            {
                return;
            }

            // Both sides get the same trade id. For example, incoming order 12 against resting
            // order 7 gives "12_7".
            string tradeId = $"{incomingOrder.OrderId}_{restingOrder.OrderId}";

            PopulateOrderState(incomingOrder);
            await BroadcastOrderUpdate(incomingOrder);
            // The incoming order is reported as the taker, on its own side. Its update and fill go
            // out before the resting side's.
            await BroadcastNewFill(incomingUserId, tradeId, incomingOrder.OrderId, incomingOrder.ClientOrderId, matchPrice, matchQuantity, false, incomingOrderSide);

            PopulateOrderState(restingOrder);
            await BroadcastOrderUpdate(restingOrder);
            // The resting order is the maker, and its side is the opposite of the incoming side.
            await BroadcastNewFill(restingUserId, tradeId, restingOrder.OrderId, restingOrder.ClientOrderId, matchPrice, matchQuantity, true, !incomingOrderSide);
        }
        catch (Exception ex)
        {
            try
            {
                await _logger.Error(ex, "OnFill");
            }
            catch (Exception) { }
        }
    }

    public async Task BroadcastNewFill(UserId userId, string tradeId, OrderId orderId, string clientOrderId, Price matchPrice, Quantity matchQuantity, bool isMaker, bool isBuying)
    {
        try
        {
            // A fill for user 0 is dropped. The order update in OnFill is still sent, because it
            // is routed by order.UserId.
            if (userId == 0)
            {
                return;
            }

            var fill = new SimExchangeFill
            {
                Symbol = _symbol,
                Price = matchPrice,
                FilledQuantity = matchQuantity,
                TradeId = tradeId,
                OrderId = orderId,
                ClientOrderId = clientOrderId,
                IsMaker = isMaker,
                BuySell = isBuying ? "BUY" : "SELL",
                ExecutionTimeUTC = SWDateTime.UTCNow
            };

            var message = new SimExchangeSocketMessage
            {
                Topic = SimExchangeSocketTopic.fills,
                Data = fill,
                Event = EventType.update
            };
            await Broadcast(message, userId);
        }
        catch (Exception ex)
        {
            await _logger.Error(ex.Message, "BroadcastNewFill");
        }
    }
}
