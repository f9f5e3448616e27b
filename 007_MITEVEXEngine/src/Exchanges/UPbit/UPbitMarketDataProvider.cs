using ConcurrentCollections;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities;
using HttpMethod = MITEVEX.Models.EngineModels.HttpMethod;

namespace MITEVEX.Engine.Exchanges.UPbit;

/// <summary>
/// Public market data for UPbit: markets, tickers, order book snapshots and supported order book
/// levels over REST, and ticker, trade and order book feeds from one public socket fanned out to
/// per-market subscribers.
/// </summary>
public class UPbitMarketDataProvider : MarketDataProviderBase
{
    private UPbitHttpRequestor UPbitHttpRequestor => (UPbitHttpRequestor)Requestor;
    private UPbitPublicBosSocket _publicSocket;
    public UPbitPublicBosSocket BosSocket => _publicSocket;

    public SWConcDictionary<string, UPbitMarket> Markets { get; private set; } = new SWConcDictionary<string, UPbitMarket>();
    private SWConcDictionary<string, UPbitSupportedOBLevels> _supportedLevels = new SWConcDictionary<string, UPbitSupportedOBLevels>();

    private SWConcDictionary<string, ConcurrentHashSet<Func<IUPbitTickerSocketMessage, Task>>> _tickerSubscribers = new();
    private SWConcDictionary<string, ConcurrentHashSet<Func<IUPbitTradeSocketMessage, Task>>> _tradeSubscribers = new();
    private SWConcDictionary<string, ConcurrentHashSet<Func<IUPbitOrderbookSocketMessage, Task>>> _smallestLevelOrderbookSubscribers = new();
    private SWConcDictionary<string, ConcurrentHashSet<Func<IUPbitOrderbookSocketMessage, Task>>> _allLevelsOrderbookSubscribers = new();

    public UPbitMarketDataProvider(HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel)
        : base(requestor, exchangeServicePackage, subWay, sWFunnel)
    {
    }

    public override async Task Init()
    {
        await Requestor.Init(false);
        await UpdateMarkets();

        _publicSocket = new UPbitPublicBosSocket(Requestor.Key, Logger, OnSocketMessage, this, _exchangeServicePackage, _sWFunnel);
        await _publicSocket.Connect();
        _publicSocket.BosSocketStabilityReport += OnBosSocketStabilityReport;
    }

    private async Task UpdateMarkets()
    {
        var qp = new QueryParameters() { Method = HttpMethod.GET, EndPoint = "/v1/market/all" };
        var markets = (await UPbitHttpRequestor.Query<List<UPbitMarket>>(qp)).Result;
        SWConcDictionary<string, UPbitMarket> md = new SWConcDictionary<string, UPbitMarket>();
        markets.ForEach(m => md.TryAdd(m.Market, m));
        Markets.UpdateToOnly(md);

        InvokeExchangeCurrenciesUpdated();
        InvokeExchangeInstrumentsUpdated();
    }

    internal async Task GetCheapQueryToCheckThatExchangeResponds()
    {
        var qp = new QueryParameters() { Method = HttpMethod.GET, EndPoint = "/v1/market/all" };
        await UPbitHttpRequestor.Query<List<UPbitMarket>>(qp);
    }

    /// <summary>
    /// Tickers of every known market, asked for by quote currency in one request.
    /// </summary>
    internal async Task<List<UPbitTickerRest>> GetTickers()
    {
        var quoteCurrencies = Markets.Keys.Select(x => x.Split('-')[0]).Distinct();
        var qp = new QueryParameters() { Method = HttpMethod.GET, EndPoint = "/v1/ticker/all" };
        qp.Parameters.Add("quote_currencies", string.Join(",", quoteCurrencies));
        return (await UPbitHttpRequestor.Query<List<UPbitTickerRest>>(qp)).Result;
    }

    internal async Task<UPbitTickerRest> GetTicker(string symbolExchange)
    {
        var qp = new QueryParameters() { Method = HttpMethod.GET, EndPoint = "/v1/ticker" };
        qp.Parameters.Add("markets", symbolExchange);
        return (await UPbitHttpRequestor.Query<List<UPbitTickerRest>>(qp)).Result.First();
    }

    /// <summary>
    /// The REST order book has the socket message's shape, apart from naming the market "market".
    /// </summary>
    internal async Task<List<UPbitBaseSocketMessage>> GetOrderbookSnapshot(string symbolExchange)
    {
        var qp = new QueryParameters() { Method = HttpMethod.GET, EndPoint = "/v1/orderbook" };
        qp.Parameters.Add("markets", symbolExchange);
        return (await UPbitHttpRequestor.Query<List<UPbitBaseSocketMessage>>(qp)).Result;
    }

    /// <summary>
    /// Levels are fetched once per market and kept, so unsubscribing uses the same levels as
    /// subscribing.
    /// </summary>
    public async Task<UPbitSupportedOBLevels> GetSupportedLevels(string symbolExchange)
    {
        if (_supportedLevels.TryGetValue(symbolExchange, out var levels))
        {
            return levels;
        }

        var qp = new QueryParameters() { Method = HttpMethod.GET, EndPoint = "/v1/orderbook/supported_levels" };
        qp.Parameters.Add("markets", symbolExchange);
        var result = (await UPbitHttpRequestor.Query<List<UPbitSupportedOBLevels>>(qp)).Result;
        levels = result.FirstOrDefault(x => x.Market == symbolExchange) ?? new UPbitSupportedOBLevels { Market = symbolExchange, SupportedLevels = [0] };
        if (levels.SupportedLevels.Count == 0)
        {
            levels.SupportedLevels.Add(0);
        }

        _supportedLevels[symbolExchange] = levels;
        return levels;
    }

    internal Task SubscribeToTicker(SWSubscribeType subscribeType, string symbolExchange, Func<IUPbitTickerSocketMessage, Task> callBack)
        => SubscribeToMarketDataTopic(_tickerSubscribers, subscribeType, symbolExchange, callBack, _publicSocket.SubscribeToTickerFeed);

    internal Task SubscribeToTrades(SWSubscribeType subscribeType, string symbolExchange, Func<IUPbitTradeSocketMessage, Task> callBack)
        => SubscribeToMarketDataTopic(_tradeSubscribers, subscribeType, symbolExchange, callBack, _publicSocket.SubscribeToTradeFeed);

    internal Task SubscribeToOrderbookSmallestLevel(SWSubscribeType subscribeType, string symbolExchange, Func<IUPbitOrderbookSocketMessage, Task> callBack)
        => SubscribeToMarketDataTopic(_smallestLevelOrderbookSubscribers, subscribeType, symbolExchange, callBack, _publicSocket.SubscribeToOrderbookSmallestLevel);

    internal Task SubscribeToOrderbookAllLevels(SWSubscribeType subscribeType, string symbolExchange, Func<IUPbitOrderbookSocketMessage, Task> callBack)
        => SubscribeToMarketDataTopic(_allLevelsOrderbookSubscribers, subscribeType, symbolExchange, callBack, _publicSocket.SubscribeToOrderbookAllLevels);

    /// <summary>
    /// Routes a public socket message by its type to the subscribers of its market code. An order
    /// book message goes to the smallest-level subscribers only when it carries that level.
    /// </summary>
    public async Task OnSocketMessage(UPbitBaseSocketMessage message)
    {
        switch (message.Type)
        {
            case "ticker":
                if (_tickerSubscribers.TryGetValue(message.Code, out var tickerSubscribers))
                {
                    await NotifyChanged<IUPbitTickerSocketMessage>(tickerSubscribers.ToList(), message);
                }
                break;
            case "trade":
                if (_tradeSubscribers.TryGetValue(message.Code, out var tradeSubscribers))
                {
                    await NotifyChanged<IUPbitTradeSocketMessage>(tradeSubscribers.ToList(), message);
                }
                break;
            case "orderbook":
                if (_allLevelsOrderbookSubscribers.TryGetValue(message.Code, out var allLevelsSubscribers))
                {
                    await NotifyChanged<IUPbitOrderbookSocketMessage>(allLevelsSubscribers.ToList(), message);
                }
                if (_smallestLevelOrderbookSubscribers.TryGetValue(message.Code, out var smallestLevelSubscribers)
                    && _supportedLevels.TryGetValue(message.Code, out var levels)
                    && (message.Level ?? 0) == levels.SupportedLevels.Min())
                {
                    await NotifyChanged<IUPbitOrderbookSocketMessage>(smallestLevelSubscribers.ToList(), message);
                }
                break;
            default:
                await Logger.LogWarningMessageOnce($"{ExchangeName} received unhandled public message from type: '{message.Type}'.");
                break;
        }
    }

    public override void Dispose()
    {
        if (_publicSocket != null)
        {
            _publicSocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
            _publicSocket.Dispose();
        }
        base.Dispose();
    }
}
