using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges.SimExchange.Matching;

/// <summary>
/// Price-time-priority limit order book for one symbol. An incoming order trades against the best
/// resting price first, and within a price against the oldest order, always at the resting order's
/// price. Trades and book changes go to the public listener, order updates and fills to the private
/// one. User 0 is the simulator itself: its orders are forgotten once they leave the book.
/// </summary>
public class MatchingEngine
{
    // Shared by every engine, so order ids are unique across symbols.
    private static long _lastOrderId;

    private readonly SemaphoreSlim _lock = new(1, 1);
    private readonly OrderBook _orderBook = new();
    private readonly Dictionary<long, SimExchangeOrder> _orders = new();
    private readonly IFeeProvider _feeProvider;
    private readonly decimal _stepSize;
    private readonly int _quoteCurrencyDecimalPlaces;

    public IPublicDataListener PublicListener { get; }
    public IPrivateDataListener PrivateListener { get; }

    public MatchingEngine(string symbol, IFeeProvider feeProvider, decimal stepSize, int quoteCurrencyDecimalPlaces, ILogger logger = null)
    {
        _feeProvider = feeProvider;
        _stepSize = stepSize;
        _quoteCurrencyDecimalPlaces = quoteCurrencyDecimalPlaces;
        PublicListener = new PublicDataListener(symbol, logger);
        PrivateListener = new PrivateDataListener(symbol, logger);
    }

    /// <summary>
    /// A price of 0 or the Market type makes a market order: it takes what the book offers and the
    /// rest is cancelled. ImmediateOrCancel cancels the rest of a limit order, FillOrKill cancels the
    /// whole order unless the book can fill all of it at once, and PostOnly cancels an order that
    /// would trade. Other limit orders rest with what is left.
    /// </summary>
    public async Task<SimExchangeOrderMatchingResult> AddOrder(SimExchangeOrder order, bool isOrderTriggered)
    {
        if (order.Quantity <= 0 || order.Price < 0)
        {
            return new() { OrderMatchingStatus = SimExchangeOrderMatchingResultStatus.InvalidPriceOrQuantity, ClientOrderId = order.ClientOrderId };
        }

        if (_stepSize > 0 && order.Quantity % _stepSize != 0)
        {
            return new() { OrderMatchingStatus = SimExchangeOrderMatchingResultStatus.QuantityNotMatchingStepSize, ClientOrderId = order.ClientOrderId };
        }

        await _lock.WaitAsync();
        try
        {
            AddOrderNoLock(order, isOrderTriggered);
            return new() { OrderMatchingStatus = SimExchangeOrderMatchingResultStatus.OK, OrderId = order.OrderId, ClientOrderId = order.ClientOrderId };
        }
        finally
        {
            _lock.Release();
        }
    }

    public async Task<SimExchangeOrderMatchingResultStatus> CancelOrder(OrderId orderId)
    {
        await _lock.WaitAsync();
        try
        {
            if (!_orderBook.TryGetRestingOrder(orderId, out var order))
            {
                return SimExchangeOrderMatchingResultStatus.OrderDoesNotExist;
            }

            _orderBook.RemoveOrder(order);
            Forget(order);
            PrivateListener.OnCancel(order, order.UserId, SimExchangeCancelReason.UserRequested);
            PublicListener.OnBook(_orderBook);
            return SimExchangeOrderMatchingResultStatus.CancelAccepted;
        }
        finally
        {
            _lock.Release();
        }
    }

    public async Task<SimExchangeOrder> GetOrder(OrderId orderId)
    {
        await _lock.WaitAsync();
        try
        {
            return _orders.TryGetValue(orderId, out var order) ? order : null;
        }
        finally
        {
            _lock.Release();
        }
    }

    public async Task<List<SimExchangeOrder>> GetOrders(UserId userId)
    {
        await _lock.WaitAsync();
        try
        {
            return _orders.Values.Where(o => o.UserId == userId).ToList();
        }
        finally
        {
            _lock.Release();
        }
    }

    private void AddOrderNoLock(SimExchangeOrder order, bool isOrderTriggered)
    {
        order.OrderId = Interlocked.Increment(ref _lastOrderId);
        order.FilledQuantity = 0;
        order.Cost = 0;
        order.Fee = 0;
        _orders[order.OrderId] = order;

        if (isOrderTriggered)
        {
            PrivateListener.OnOrderTriggered(order, order.UserId);
        }
        else
        {
            PrivateListener.OnAccept(order, order.UserId);
        }

        var isMarket = order.OrderType == SimExchangeOrderType.Market || order.Price == 0;
        if (order.TimeInForce == SimExchangeTimeInForce.PostOnly && CrossesBook(order, isMarket))
        {
            Cancel(order, SimExchangeCancelReason.PostOnly);
            return;
        }

        if (order.TimeInForce == SimExchangeTimeInForce.FillOrKill && GetCrossingQuantity(order, isMarket) < order.Quantity)
        {
            Cancel(order, SimExchangeCancelReason.FillOrKill);
            return;
        }

        var bookChanged = false;
        while (order.OpenQuantity > 0 && CrossesBook(order, isMarket))
        {
            Match(order, _orderBook.GetBestOpposite(order.IsBuy));
            bookChanged = true;
        }

        if (order.OpenQuantity > 0)
        {
            if (isMarket)
            {
                Cancel(order, SimExchangeCancelReason.NoLiquidity);
            }
            else if (order.TimeInForce == SimExchangeTimeInForce.ImmediateOrCancel)
            {
                Cancel(order, SimExchangeCancelReason.ImmediateOrCancel);
            }
            else
            {
                _orderBook.AddOrder(order);
                bookChanged = true;
            }
        }
        else
        {
            Forget(order);
        }

        if (bookChanged)
        {
            PublicListener.OnBook(_orderBook);
        }
    }

    private void Match(SimExchangeOrder incoming, SimExchangeOrder resting)
    {
        var price = resting.Price;
        var quantity = Math.Min(incoming.OpenQuantity, resting.OpenQuantity);
        var fee = _feeProvider.GetFee(0);
        Fill(incoming, price, quantity, fee.TakerFee);
        Fill(resting, price, quantity, fee.MakerFee);

        if (resting.OpenQuantity == 0)
        {
            _orderBook.RemoveOrder(resting);
            Forget(resting);
        }

        // The remaining quantity, fee and cost of a side are only given once that side is done.
        var ask = incoming.IsBuy ? resting : incoming;
        var bid = incoming.IsBuy ? incoming : resting;
        Quantity? askRemainingQuantity = ask.IsFilled ? ask.OpenQuantity : null;
        Amount? askFee = ask.IsFilled ? ask.Fee : null;
        Amount? bidCost = bid.IsFilled ? bid.Cost : null;
        Amount? bidFee = bid.IsFilled ? bid.Fee : null;

        PublicListener.OnMarketTrade(incoming, resting, incoming.UserId, resting.UserId, incoming.IsBuy, price, quantity, askRemainingQuantity, askFee, bidCost, bidFee);
        PrivateListener.OnFill(incoming, resting, incoming.UserId, resting.UserId, incoming.IsBuy, price, quantity, askRemainingQuantity, askFee, bidCost, bidFee);
    }

    /// <summary>
    /// The fee rate is in percent of the traded amount, rounded to the quote currency's decimals.
    /// </summary>
    private void Fill(SimExchangeOrder order, decimal price, decimal quantity, decimal feeRate)
    {
        order.FilledQuantity += quantity;
        order.Cost += price * quantity;
        order.Fee += Math.Round(price * quantity * feeRate / 100m, _quoteCurrencyDecimalPlaces);
    }

    private bool CrossesBook(SimExchangeOrder order, bool isMarket)
    {
        var best = _orderBook.GetBestOpposite(order.IsBuy);
        return best != null && (isMarket || (order.IsBuy ? order.Price >= best.Price : order.Price <= best.Price));
    }

    private decimal GetCrossingQuantity(SimExchangeOrder order, bool isMarket)
    {
        var quantity = 0m;
        foreach (var resting in _orderBook.GetOpposite(order.IsBuy))
        {
            if (quantity >= order.Quantity || (!isMarket && (order.IsBuy ? order.Price < resting.Price : order.Price > resting.Price)))
            {
                break;
            }

            quantity += resting.OpenQuantity;
        }

        return quantity;
    }

    private void Cancel(SimExchangeOrder order, SimExchangeCancelReason reason)
    {
        Forget(order);
        PrivateListener.OnCancel(order, order.UserId, reason);
    }

    /// <summary>
    /// A finished order of the simulator is dropped; users' orders stay for GetOrder and GetOrders.
    /// </summary>
    private void Forget(SimExchangeOrder order)
    {
        if (order.UserId == 0)
        {
            _orders.Remove(order.OrderId);
        }
    }
}
