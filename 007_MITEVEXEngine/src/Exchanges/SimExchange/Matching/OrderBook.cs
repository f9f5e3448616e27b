namespace MITEVEX.Engine.Exchanges.SimExchange.Matching;

/// <summary>
/// The resting limit orders of one symbol. Each side is kept by price, best first, and each price
/// level by arrival, so the first order of the best level has priority.
/// </summary>
public class OrderBook
{
    private readonly SortedDictionary<decimal, LinkedList<SimExchangeOrder>> _bids = new(Comparer<decimal>.Create((a, b) => b.CompareTo(a)));
    private readonly SortedDictionary<decimal, LinkedList<SimExchangeOrder>> _offers = new();
    private readonly Dictionary<long, LinkedListNode<SimExchangeOrder>> _restingOrders = new();

    public void AddOrder(SimExchangeOrder order)
    {
        var side = order.IsBuy ? _bids : _offers;
        if (!side.TryGetValue(order.Price, out var level))
        {
            level = new LinkedList<SimExchangeOrder>();
            side.Add(order.Price, level);
        }

        _restingOrders[order.OrderId] = level.AddLast(order);
    }

    public bool TryGetRestingOrder(long orderId, out SimExchangeOrder order)
    {
        order = _restingOrders.TryGetValue(orderId, out var node) ? node.Value : null;
        return order != null;
    }

    public void RemoveOrder(SimExchangeOrder order)
    {
        if (!_restingOrders.TryGetValue(order.OrderId, out var node))
        {
            return;
        }

        _restingOrders.Remove(order.OrderId);
        var level = node.List;
        level.Remove(node);
        if (level.Count == 0)
        {
            (order.IsBuy ? _bids : _offers).Remove(order.Price);
        }
    }

    /// <summary>
    /// The order with priority on the side that a buy (isBuy) or a sell would trade against, or
    /// null when that side is empty.
    /// </summary>
    public SimExchangeOrder GetBestOpposite(bool isBuy)
    {
        var side = isBuy ? _offers : _bids;
        return side.Count == 0 ? null : side.First().Value.First.Value;
    }

    /// <summary>
    /// The orders that a buy (isBuy) or a sell would trade against, in priority order.
    /// </summary>
    public IEnumerable<SimExchangeOrder> GetOpposite(bool isBuy)
    {
        return (isBuy ? _offers : _bids).Values.SelectMany(level => level);
    }

    public SimExchangeOrderBookSnapshot GetOrderBookSnapshot()
    {
        return new SimExchangeOrderBookSnapshot
        {
            Bids = GetLevels(_bids),
            Offers = GetLevels(_offers)
        };
    }

    private static List<SimExchangeOrderBookEntry> GetLevels(SortedDictionary<decimal, LinkedList<SimExchangeOrder>> side)
    {
        return side.Select(level => new SimExchangeOrderBookEntry
        {
            Price = level.Key,
            Quantity = level.Value.Sum(o => o.OpenQuantity)
        }).ToList();
    }
}
