using ConcurrentCollections;
using MITEVEX.Engine.Exchanges.SimExchange.Matching;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Logging;

namespace MITEVEX.Engine.Exchanges.SimExchange;

/// <summary>
/// The account side of the simulated exchange. Orders go straight to the simulation engine of
/// their symbol that the market data provider runs, and that engine's order updates and fills for
/// the account's user come back to the subscribers here.
/// </summary>
public class SimExchangePrivateExchange : PrivateExchangeBase
{
    // The engine user that SimExchangeSWExchange places every order under.
    private static readonly UserId _userId = new(1);

    private readonly ConcurrentHashSet<Func<SimExchangeOrder, Task>> _orderSubscribers = new();
    private readonly ConcurrentHashSet<Func<SimExchangeFill, Task>> _fillSubscribers = new();

    private SimExchangeMarketDataProvider _simExchangeMarketDataProvider => (SimExchangeMarketDataProvider)MarketDataProviderBase;

    public SimExchangePrivateExchange(Bob bob, HttpRequestorBase requestor,
        ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(bob, requestor,
        exchangeServicePackage, subWay, sWFunnel)
    {
    }

    /// <summary>
    /// Engines started later, such as for a newly listed instrument, are joined as they are added.
    /// </summary>
    public override async Task Init()
    {
        await Requestor.Init(false);
        _simExchangeMarketDataProvider.OnEngineAdded += (_, engine) => engine.AddPrivateSubscriber(SocketMessageHandler, _userId);
        foreach (var engine in _simExchangeMarketDataProvider.GetEngines())
        {
            engine.AddPrivateSubscriber(SocketMessageHandler, _userId);
        }
    }

    internal override Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameter)
    {
        // The simulator has no keys to check.
        return Task.FromResult(new SWApiKeyValidationResultInfo { Valid = true });
    }

    public override Task<Dictionary<string, List<object>>?> GetHistoricalTrades(HistoricalTradesParams historicalTradesParams)
    {
        return Task.FromResult<Dictionary<string, List<object>>?>(null);
    }

    public Task SubscribeToOrders(SWSubscribeType subscribeType, Func<SimExchangeOrder, Task> callBack)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
            _orderSubscribers.Add(callBack);
        else
            _orderSubscribers.TryRemove(callBack);
        return Task.CompletedTask;
    }

    public Task SubscribeToFills(SWSubscribeType subscribeType, Func<SimExchangeFill, Task> callBack)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
            _fillSubscribers.Add(callBack);
        else
            _fillSubscribers.TryRemove(callBack);
        return Task.CompletedTask;
    }

    private async Task SocketMessageHandler(SimExchangeSocketMessage message)
    {
        if (message.Topic == SimExchangeSocketTopic.orders)
        {
            await NotifyChanged(_orderSubscribers.ToList(), (SimExchangeOrder)message.Data);
        }
        else if (message.Topic == SimExchangeSocketTopic.fills)
        {
            await NotifyChanged(_fillSubscribers.ToList(), (SimExchangeFill)message.Data);
        }
    }

    public async Task<SimExchangeOrderMatchingResult> PlaceOrder(SimExchangeOrder order)
    {
        if (!_simExchangeMarketDataProvider.TryGetSimulationEngine(order.Symbol, out var engine))
        {
            throw new ExchangeException(new ExchangeError
            {
                CallingMethodName = nameof(PlaceOrder),
                ExchangeErrorMessage = $"{order.Symbol} is not listed on {ExchangeName}."
            });
        }

        return await engine.PlaceOrder(order);
    }

    /// <summary>
    /// A symbol that no engine runs holds no orders.
    /// </summary>
    public async Task<SimExchangeOrderMatchingResultStatus> CancelOrder(string symbolExchange, string orderId)
    {
        if (!_simExchangeMarketDataProvider.TryGetSimulationEngine(symbolExchange, out var engine) || !long.TryParse(orderId, out var id))
        {
            return SimExchangeOrderMatchingResultStatus.OrderDoesNotExist;
        }

        return await engine.CancelOrder(id);
    }

    /// <summary>
    /// Order ids are unique across engines, so the first engine that knows the id holds the order.
    /// Null when none does.
    /// </summary>
    public async Task<SimExchangeOrder> GetOrder(string orderId)
    {
        var id = long.Parse(orderId);
        foreach (var engine in _simExchangeMarketDataProvider.GetEngines())
        {
            var order = await engine.GetOrder(id);
            if (order != null)
            {
                return order;
            }
        }

        return null;
    }
}
