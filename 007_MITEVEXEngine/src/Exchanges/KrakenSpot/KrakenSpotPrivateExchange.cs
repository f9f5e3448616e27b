/*
 * Wraps Kraken's authenticated spot REST endpoints and its private websocket feed for one API key.
 * Each REST method builds a QueryParameters with an endpoint and the authentication flag, sends it
 * through the shared Requestor, and unwraps the KrakenSpotResponse envelope. Callers register
 * callbacks for balances, positions, own trades and open orders. The first registration opens the
 * matching socket channel, and the last removal closes it. Socket messages arrive in
 * HandleSocketMessage, which forwards them to subscribers and starts a throttled balance refresh
 * that allows only one run at a time. Init must run first, because it creates the socket that
 * every subscribe method uses.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace MITEVEX.Engine.Exchanges.KrakenSpot;

public class KrakenSpotPrivateExchange : PrivateExchangeBase
{
    /// <summary>
    /// Assigned only in Init, so it is null until Init has run, and any Subscribe call made before
    /// then fails.
    /// </summary>
    private PrivateKrakenSpotBosSocket _krakenBosSocket;
    /// <summary>
    /// A hard cast, so it throws InvalidCastException if the base class was given a requestor of
    /// another type.
    /// </summary>
    public KrakenSpotHttpRequestor KrakenSpotHttpRequestor => (KrakenSpotHttpRequestor)Requestor;
    private KrakenSpotSyncContext KrakenSpotSyncContext => (KrakenSpotSyncContext)Requestor.SyncContext;
    /// <summary>
    /// Each dictionary acts as a set of callbacks. The bool value is never read, and TryAdd
    /// returning false on a duplicate callback is what stops the same callback from triggering a
    /// second socket subscription.
    /// </summary>
    SWConcDictionary<Func<List<KrakenSpotBalance>, Task>, bool> _balancesSubscribers = new();
    SWConcDictionary<Func<List<KrakenSpotPositionInfo>, Task>, bool> _positionsSubscribers = new();
    SWConcDictionary<Func<List<KrakenSpotOrder>, Task>, bool> _ordersChannelSubscribers = new();
    SWConcDictionary<Func<List<KrakenSpotOwnTrade>, Task>, bool> _ownTradesSubscribers = new();
    /// <summary>
    /// MinValue makes the first query's elapsed time huge, so the first balance or position query
    /// never waits for the throttle.
    /// </summary>
    DateTime _lastBalanceQueryTime = DateTime.MinValue;
    DateTime _lastPositionsQueryTime = DateTime.MinValue;
    KrakenSpotAuthToken? _token;
    /// <summary>
    /// Minimum gap between two REST queries of the same kind (balances or positions), enforced
    /// inside the Query...AndNotifyCallbacks methods.
    /// </summary>
    int _privateDataRequestIntervalMs = 5_000;
    /// <summary>
    /// One single-slot semaphore per query kind. It is taken with a zero timeout, so overlapping
    /// requests are dropped rather than queued.
    /// </summary>
    SemaphoreSlim _balancesSem = new SemaphoreSlim(1, 1);
    SemaphoreSlim _positionsSem = new SemaphoreSlim(1, 1);

    public KrakenSpotPrivateExchange(Bob bob, HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage,
                    SubWay subWay, SWFunnel sWFunnel) : base(bob, requestor, exchangeServicePackage, subWay, sWFunnel)
    {
    }
    public override async Task Init()
    {
        // The socket is given HandleSocketMessage as its message handler, so every private channel
        // message is routed back into this class.
        _krakenBosSocket = new PrivateKrakenSpotBosSocket(Requestor.Key, Logger, HandleSocketMessage, this,
                                                                   _exchangeServicePackage, _sWFunnel);
        var connectTask = _krakenBosSocket.Connect();
        var requestorInitTask = Requestor.Init(false);
        // Socket connection and requestor initialisation run concurrently, and Init completes only
        // when both have finished; a failure in either surfaces here.
        await Task.WhenAll(connectTask, requestorInitTask);
    }
    /// <summary>
    /// Balances, positions and own trades all share the single ownTrades socket subscription. The
    /// socket is subscribed only when the combined number of callbacks across the three sets goes
    /// from zero to one, and it is unsubscribed only when that number returns to zero.
    /// </summary>
    public async Task SubscribeToBalances(SWSubscribeType subscribeType, Func<List<KrakenSpotBalance>, Task> callBack)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            // Example: a positions callback already exists and a balance callback is added; the
            // balance count becomes 1 but the positions count is 1, so no second socket subscribe
            // is sent.
            if (_balancesSubscribers.TryAdd(callBack, false) && _balancesSubscribers.Count == 1 &&
                      _positionsSubscribers.Count == 0 && _ownTradesSubscribers.Count == 0)
            {
                //Subscribe to auto balance
                await _krakenBosSocket.SubscribeToOwnTrades(subscribeType);
            }
            // Every new balance subscriber triggers a REST query, so current values arrive without
            // waiting for a trade. Because of the throttle, this await can take up to the full
            // request interval.
            await QueryBalancesAndNotifyCallbacks();
        }
        else
        {
            if (_balancesSubscribers.TryRemove(callBack, out _) && _balancesSubscribers.Count == 0 &&
                        _positionsSubscribers.Count == 0 && _ownTradesSubscribers.Count == 0)
            {
                await _krakenBosSocket.SubscribeToOwnTrades(subscribeType);
            }
        }
    }
    /// <summary>
    /// Mirrors SubscribeToBalances for the positions set, with the same shared-ownTrades counting
    /// rule and an immediate throttled positions query.
    /// </summary>
    public async Task SubscribeToPositions(SWSubscribeType subscribeType, Func<List<KrakenSpotPositionInfo>, Task> callBack)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            if (_positionsSubscribers.TryAdd(callBack, false) && _positionsSubscribers.Count == 1 &&
                        _balancesSubscribers.Count == 0 && _ownTradesSubscribers.Count == 0)
            {
                await _krakenBosSocket.SubscribeToOwnTrades(subscribeType);
            }
            await QueryPositionsAndNotifyCallbacks();
        }
        else
        {
            if (_positionsSubscribers.TryRemove(callBack, out _) && _positionsSubscribers.Count == 0 &&
                        _balancesSubscribers.Count == 0 && _ownTradesSubscribers.Count == 0)
            {
                await _krakenBosSocket.SubscribeToOwnTrades(subscribeType);
            }
        }
    }
    /// <summary>
    /// Open orders use their own socket channel, so only this one set is counted, and no REST
    /// snapshot is fetched on subscribe.
    /// </summary>
    public async Task SubscribeToOpenOrders(SWSubscribeType subscribeType, Func<List<KrakenSpotOrder>, Task> callBack)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            if (_ordersChannelSubscribers.TryAdd(callBack, false) && _ordersChannelSubscribers.Count == 1)
            {
                await _krakenBosSocket.SubscribeToOpenOrders(subscribeType);
            }
        }
        else
        {
            if (_ordersChannelSubscribers.TryRemove(callBack, out _) && _ordersChannelSubscribers.Count == 0)
            {
                await _krakenBosSocket.SubscribeToOpenOrders(subscribeType);
            }
        }
    }

    /// <summary>
    /// Unlike balances and positions, adding an own-trades callback triggers no REST query; data
    /// arrives only through the socket.
    /// </summary>
    public async Task SubscribeToOwnTrades(SWSubscribeType subscribeType, Func<List<KrakenSpotOwnTrade>, Task> callBack)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            if (_ownTradesSubscribers.TryAdd(callBack, false) && _ownTradesSubscribers.Count == 1 &&
                      _balancesSubscribers.Count == 0 && _positionsSubscribers.Count == 0)
            {
                await _krakenBosSocket.SubscribeToOwnTrades(subscribeType);
            }
        }
        else
        {
            if (_ownTradesSubscribers.TryRemove(callBack, out _) && _ownTradesSubscribers.Count == 0 &&
                    _balancesSubscribers.Count == 0 && _positionsSubscribers.Count == 0)
            {
                await _krakenBosSocket.SubscribeToOwnTrades(subscribeType);
            }
        }
    }
    /// <summary>
    /// Single-flight and throttled: if another balance query holds the semaphore, this call returns
    /// at once without notifying anyone. Otherwise it waits until at least
    /// _privateDataRequestIntervalMs has passed since the last query, then fetches and pushes the
    /// result to a snapshot of the current callbacks.
    /// </summary>
    public async Task QueryBalancesAndNotifyCallbacks()
    {
        if (!(await _balancesSem.WaitAsync(0)))
            return;
        try
        {
            //I know the method does not change the wallet between queries. But there can be social effects when users change it from Kraken
            //instead of the bot. We would mistake it thinking the bot did it.
            //Add a delay so the user cannot generate so many queries agains Kraken and we reduce the socket change so much too
            TimeSpan sinceLastCheck = SWDateTime.UTCNow - _lastBalanceQueryTime;
            // Example: the last query was 2 s ago, so 5 s minus 2 s gives a wait of 3 s; if it was
            // 7 s ago, the result is negative and there is no delay.
            TimeSpan timeSpanToWait = TimeSpan.FromMilliseconds(_privateDataRequestIntervalMs) - sinceLastCheck;
            if (timeSpanToWait > TimeSpan.Zero)
                await Task.Delay(timeSpanToWait);
            // The timestamp is taken after the delay and before the request, so the next interval
            // is measured from when this request actually started.
            _lastBalanceQueryTime = SWDateTime.UTCNow;
            var balances = await GetBalances();
            // Keys are copied to a list first, so subscribers added or removed during notification
            // do not affect this round.
            await NotifyChanges(_balancesSubscribers.Keys.ToList(), balances);
        }
        catch(Exception ex)
        {
            // Exceptions are logged and not rethrown, so callers such as the subscribe methods
            // never see a failed query.
            await LogKrakenException(ex);
        }
        finally { _balancesSem?.Release(); }
    }
    /// <summary>
    /// Same single-flight and throttle scheme as the balance query, with its own semaphore and
    /// timestamp, so balance and position queries do not block each other.
    /// </summary>
    public async Task QueryPositionsAndNotifyCallbacks()
    {
        if (!(await _positionsSem.WaitAsync(0)))
            return;
        try
        {
            //I know the method does not change the wallet between queries. But there can be social effects when users change it from Kraken
            //instead of the bot. We would mistake it thinking the bot did it.
            //Add a delay so the user cannot generate so many queries agains Kraken and we reduce the socket change so much too
            TimeSpan sinceLastCheck = SWDateTime.UTCNow - _lastPositionsQueryTime;
            TimeSpan timeSpanToWait = TimeSpan.FromMilliseconds(_privateDataRequestIntervalMs) - sinceLastCheck;
            if (timeSpanToWait > TimeSpan.Zero)
                await Task.Delay(timeSpanToWait);
            _lastPositionsQueryTime = SWDateTime.UTCNow;
            var balances = await GetPositions();
            await NotifyChanges(_positionsSubscribers.Keys.ToList(), balances);
        }
        catch (Exception ex)
        {
            await LogKrakenException(ex);
        }
        finally { _positionsSem?.Release(); }
    }
    /// <summary>
    /// Fire-and-forget wrapper used by the socket handler, so a throttle delay of several seconds
    /// never holds up message processing. Errors are logged, and a failure while logging is
    /// swallowed so the task never faults unobserved.
    /// </summary>
    public void QueryBalancesInTheBackgroundAndNotifyCallbacks()
    {
        _ = Task.Run(async () =>
        {
            try
            {
                await QueryBalancesAndNotifyCallbacks();
            }
            catch (Exception e)
            {
                try
                {
                    await Logger.Error(e, nameof(QueryBalancesInTheBackgroundAndNotifyCallbacks));
                }
                catch (Exception) { }
            }
        });
    }
    /// <summary>
    /// Positions counterpart of the background balance refresh, with the same logging and
    /// swallowing of errors.
    /// </summary>
    public void QueryPositionsInTheBackgroundAndNotifyCallbacks()
    {
        _ = Task.Run(async () =>
        {
            try
            {
                await QueryPositionsAndNotifyCallbacks();
            }
            catch (Exception e)
            {
                try
                {
                    await Logger.Error(e, nameof(QueryPositionsInTheBackgroundAndNotifyCallbacks));
                }
                catch (Exception) { }
            }
        });
    }
    /// <summary>
    /// BalanceEx returns a dictionary keyed by asset code. Each entry becomes one
    /// KrakenSpotBalance, and an empty list is returned when the response has no result.
    /// </summary>
    public async Task<List<KrakenSpotBalance>> GetBalances()
    {
        QueryParameters queryParameters = new QueryParameters()
        {
            EndPoint = "/0/private/BalanceEx",
            Method = MITEVEX.Models.EngineModels.HttpMethod.POST,
            PerformAuthentication = true
        };
        var rs = await Requestor.Query<KrakenSpotResponse<Dictionary<string, KrakenSpotExtendedBalance>>>(queryParameters);
        var toReturn = new List<KrakenSpotBalance>();
        if (rs.Result?.Result != null)
        {
            foreach (var coin in rs.Result.Result.Keys)
            {
                var balanceItem = new KrakenSpotBalance();
                balanceItem.Coin = coin;
                // Read after Query returns, so it carries whatever request time the requestor
                // stored on the parameters.
                balanceItem.RestRequestTimeUTC = queryParameters.RequestTimeUTC;
                if (rs.Result.Result.TryGetValue(coin, out var balance))
                {
                    if (balance.Balance.HasValue)
                    {
                        balanceItem.WalletBalance = balance.Balance.Value;
                    }
                    if (balance.HeldForTrading.HasValue)
                    {
                        // Example: balance 10 and held 2.5 give an available balance of 7.5. If
                        // HeldForTrading is missing, AvailableBalance keeps its default; if
                        // Balance is missing, the subtraction starts from WalletBalance's default.
                        balanceItem.AvailableBalance = balanceItem.WalletBalance - balance.HeldForTrading.Value;
                    }
                    toReturn.Add(balanceItem);
                }
            }
        }
        return toReturn;
    }
    /// <summary>
    /// OpenPositions returns positions keyed by id, and each id is copied into TradeID because the
    /// value object does not carry it. The objects returned are the deserialized instances
    /// themselves, not copies.
    /// </summary>
    public async Task<List<KrakenSpotPositionInfo>> GetPositions()
    {
        QueryParameters queryParameters = new QueryParameters()
        {
            EndPoint = "/0/private/OpenPositions",
            Method = MITEVEX.Models.EngineModels.HttpMethod.POST,
            PerformAuthentication = true
        };
        queryParameters.Parameters.Add("docalcs", true);
        var rs = await Requestor.Query<KrakenSpotResponse<Dictionary<string, KrakenSpotPositionInfo>>>(queryParameters);
        var toReturn = new List<KrakenSpotPositionInfo>();
        if (rs.Result?.Result != null)
        {
            //There can be issues if two distinct exchange ids return the same order id
            //We set it as an extra added field, but must be set in the constructor
            var dic = rs.Result.Result;
            foreach (var orderPosition in dic.Keys)
            {
                dic[orderPosition].TradeID = orderPosition;
                toReturn.Add(dic[orderPosition]);
            }
        }
        return toReturn;
    }
    /// <summary>
    /// Each raw order value is cast to JsonElement and parsed by the KrakenSpotOrder constructor; a
    /// value of another runtime type would throw InvalidCastException. TryAdd keeps the first entry
    /// for a repeated id.
    /// </summary>
    public async Task<List<KrakenSpotOrder>> GetOpenOrders()
    {
        QueryParameters queryParameters = new QueryParameters()
        {
            EndPoint = "/0/private/OpenOrders",
            Method = MITEVEX.Models.EngineModels.HttpMethod.POST,
            PerformAuthentication = true
        };
        var rs = await Requestor.Query<KrakenSpotResponse<KrakenSpotOpenOrdersResult>>(queryParameters);
        var toReturn = new List<KrakenSpotOrder>();
        if (rs.Result?.Result != null)
        {
            //There can be issues if two distinct exchange ids return the same order id
            //We set it as an extra added field, but must be set in the constructor
            var orderDic = new Dictionary<string, KrakenSpotOrder>();
            foreach (var item in rs.Result.Result.OpenOrders)
            {
                orderDic.TryAdd(item.Key, new KrakenSpotOrder(item.Key, (JsonElement)item.Value));
            }
            foreach (var orderId in orderDic.Keys)
            {
                // OrderId is set again after construction, so the dictionary key always wins over
                // anything the constructor parsed.
                orderDic[orderId].OrderId = orderId;
                orderDic[orderId].RestRequestTimeUTC = queryParameters.RequestTimeUTC;
                toReturn.Add(orderDic[orderId]);
            }
        }
        return toReturn;
    }
    /// <summary>
    /// Sends a single txid and returns the first order in the response, or null when the result is
    /// empty or missing.
    /// </summary>
    public async Task<KrakenSpotOrder?> QueryOrderInfo(string orderId)
    {
        QueryParameters queryParameters = new QueryParameters()
        {
            EndPoint = "/0/private/QueryOrders",
            Method = MITEVEX.Models.EngineModels.HttpMethod.POST,
            PerformAuthentication = true
        };
        queryParameters.Parameters.Add("txid", orderId);
        var rs = await Requestor.Query<KrakenSpotResponse<Dictionary<string, object>>>(queryParameters);
        var toReturn = new List<KrakenSpotOrder>();
        if (rs.Result?.Result != null)
        {
            //There can be issues if two distinct exchange ids return the same order id
            //We set it as an extra added field, but must be set in the constructor
            var orderDic = new Dictionary<string, KrakenSpotOrder>();
            foreach (var item in rs.Result.Result)
            {
                orderDic.TryAdd(item.Key, new KrakenSpotOrder(item.Key, (JsonElement)item.Value));
            }
            foreach (var orderIdstr in orderDic.Keys)
            {
                orderDic[orderIdstr].OrderId = orderIdstr;
                toReturn.Add(orderDic[orderIdstr]);
            }
        }
        return toReturn.FirstOrDefault();
    }
    /// <summary>
    /// Returns the cached websocket token unless there is none, it has no Expires value, or its
    /// expiry has passed. Expires is read as Unix milliseconds, so a value of 0 maps to 1970 and
    /// forces a refresh.
    /// </summary>
    public async Task<KrakenSpotAuthToken> GetToken()
    {
        if (_token?.Expires is null || TimeUtils.DateTimeFromMilliseconds(Convert.ToInt64(_token.Expires.Value)) < SWDateTime.UTCNow)
        {
            QueryParameters queryParameters = new QueryParameters()
            {
                EndPoint = "/0/private/GetWebSocketsToken",
                Method = MITEVEX.Models.EngineModels.HttpMethod.POST,
                PerformAuthentication = true
            };
            // The null-forgiving operators mean a response without a result throws here, and
            // _token is left unchanged.
            _token = (await Requestor.Query<KrakenSpotResponse<KrakenSpotAuthToken>>(queryParameters)).Result!.Result!;
        }
        return _token;
    }
    /// <summary>
    /// All spot trades are returned under the single key "All", boxed as objects to fit the base
    /// class's shape.
    /// </summary>
    public override async Task<Dictionary<string, List<object>>> GetHistoricalTrades(HistoricalTradesParams historicalTradesParams)
    {
        var tradesbyType = new Dictionary<string, List<object>>();
        var spotTrades = await GetHistoricalSpotTrades(historicalTradesParams.StartDate, historicalTradesParams.EndDate);
        List<object> trades = new();
        spotTrades.ForEach(x => trades.Add(x));
        tradesbyType.Add("All", trades);
        return tradesbyType;
    }
    /// <summary>
    /// Pages through TradesHistory using the ofs offset, in steps of 50, until the number of
    /// collected trades reaches the Count that the response reports. Start and end are sent as Unix
    /// seconds.
    /// </summary>
    private async Task<List<KrakenSpotTradeObject>> GetHistoricalSpotTrades(DateTime startDate, DateTime endDate)
    {
        QueryParameters queryParameters = new QueryParameters()
        {
            EndPoint = "/0/private/TradesHistory",
            PerformAuthentication = true,
            Method = MITEVEX.Models.EngineModels.HttpMethod.POST
        };
        queryParameters.Parameters.Add("start", TimeUtils.SecondsFromDateTimeUTC(startDate).ToString());
        queryParameters.Parameters.Add("end", TimeUtils.SecondsFromDateTimeUTC(endDate).ToString());
        List<KrakenSpotTradeObject> trades = new();
        var offset = 0;
        queryParameters.Parameters.Add("ofs", offset.ToString());
        int totalTrades;
        do
        {
            var rs = await Requestor.Query<KrakenSpotResponse<KrakenSpotHistoricalTrades>>(queryParameters);
            var dic = rs.Result!.Result!.Trades;
            totalTrades = rs.Result.Result.Count;
            foreach (var id in dic.Keys)
            {
                dic[id].TradeID = id;
                trades.Add(dic[id]);
            }
            // Example: with Count 120, requests are made at ofs 0, 50 and 100, and the loop stops
            // once 120 trades are collected.
            offset += 50;//Increment until reach count
            queryParameters.Parameters.AddOrOverride("ofs", offset.ToString());
        }
        while (trades.Count() < totalTrades);
        return trades;
    }
    public async Task<KrakenSpotResponse<KrakenSpotOrderPlacementFeedback>> PlaceOrder(KrakenSpotPlaceOrder placeOrder)
    {
        QueryParameters queryParameters = new QueryParameters()
        {
            EndPoint = "/0/private/AddOrder",
            Method = MITEVEX.Models.EngineModels.HttpMethod.POST,
            PerformAuthentication = true
        };
        // Every non-null property of the order object becomes a request parameter. The whole
        // response envelope is returned, so callers can inspect it.
        queryParameters.Parameters.AddOrOverrideNonNullPocoProperties(placeOrder);
        var rs = await Requestor.Query<KrakenSpotResponse<KrakenSpotOrderPlacementFeedback>>(queryParameters);
        return rs.Result!;
    }
    public async Task<List<KrakenSpotBatchOrderResult>> PlaceBatchOrder(List<KrakenSpotPlaceOrder> placeOrders)
    {
        QueryParameters queryParameters = new QueryParameters()
        {
            EndPoint = "/0/private/AddOrderBatch",
            Method = MITEVEX.Models.EngineModels.HttpMethod.POST,
            PerformAuthentication = true
        };
        // The batch pair is taken from the first order, so all orders are submitted under that
        // pair; the deadline is 30 seconds from now.
        KrakenSpotBatchPlacement placement = new KrakenSpotBatchPlacement() { Orders = placeOrders, Deadline = SWDateTime.UTCNow.AddSeconds(30),
                                                                                Pair = placeOrders.FirstOrDefault()!.Pair};
        // Unlike single orders, the batch is sent as a JSON body with nulls omitted, not as form
        // parameters.
        queryParameters.JsonToPost = SWSerializer.SerializeIgnoreNull(placement);
        var rs = await Requestor.Query<KrakenSpotResponse<KrakenSpotBatchOrderPlacementFeedback>>(queryParameters);
        return rs.Result?.Result?.Orders ?? new List<KrakenSpotBatchOrderResult>();
    }
    public async Task<KrakenSpotEditOrderFeedback> EditOrder(KrakenSpotEditOrder placeOrder)
    {
        QueryParameters queryParameters = new QueryParameters()
        {
            EndPoint = "/0/private/EditOrder",
            Method = MITEVEX.Models.EngineModels.HttpMethod.POST,
            PerformAuthentication = true
        };
        // Public properties are copied by reflection, and null values are skipped. Names are
        // lower-cased, so a property named OrderId would be sent as "orderid".
        foreach (var item in typeof(KrakenSpotEditOrder).GetProperties())
        {
            if (item.GetValue(placeOrder) != null)
            {
                queryParameters.Parameters.Add(item.Name.ToLower(), item.GetValue(placeOrder)!);
            }
        }
        var rs = await Requestor.Query<KrakenSpotResponse<KrakenSpotEditOrderFeedback>>(queryParameters);
        // A missing result gives an empty feedback object instead of null.
        return rs.Result?.Result ?? new KrakenSpotEditOrderFeedback();
    }
    public async Task CancelOrder(string orderId)
    {
        QueryParameters queryParameters = new QueryParameters()
        {
            EndPoint = "/0/private/CancelOrder",
            Method = MITEVEX.Models.EngineModels.HttpMethod.POST,
            PerformAuthentication = true
        };
        queryParameters.Parameters.Add("txid", orderId);
        // The response body is discarded, so the caller learns of a failure only if Query throws.
        await Requestor.Query<KrakenSpotResponse<Dictionary<string, int>>>(queryParameters);
    }
    public async Task CancelOrders(List<string> orderIds)
    {
        QueryParameters queryParameters = new QueryParameters()
        {
            EndPoint = "/0/private/CancelOrderBatch",
            Method = MITEVEX.Models.EngineModels.HttpMethod.POST,
            PerformAuthentication = true
        };
        var postObject = new KrakenSpotBatchOrderCancel() { OrderIds = orderIds };
        // The id list is posted as a JSON body; as with single cancels, the response is ignored.
        queryParameters.JsonToPost = SWSerializer.SerializeIgnoreNull(postObject);
        await Requestor.Query<KrakenSpotResponse<Dictionary<string, int>>>(queryParameters);
    }
    /// <summary>
    /// Builds two token-bucket rate limit models from the maximum rate count that the socket
    /// subscription event reports: one for the matching-engine topic and one for the
    /// non-matching-engine topic. If no count is present, it only logs a one-time warning.
    /// </summary>
    public async Task CreateRateLimitModel(KrakenSpotSocketEvent socketEvent)
    {
        if (socketEvent?.Subscription?.MaxRateCount is null)
        {
            await Logger.LogWarningMessageOnce("KrakenSpot a blank rate count message. Rate limit models will not be populated.", null);
            return;
        }
        var maxCallsPerSecond = socketEvent.Subscription.MaxRateCount;
        int currencyTokenLimitPerInterval = 1;
        int currencyTokenLimitIntervalMiliseconds = 1_200;
        // Tiers for the matching-engine model: up to 60 gives 1 token per 1200 ms, 61 to 179 gives
        // 7 per 3200 ms, and 180 or more gives 15 per 4200 ms.
        if (maxCallsPerSecond > 60 && maxCallsPerSecond < 180)
        {
            currencyTokenLimitPerInterval = 7;
            currencyTokenLimitIntervalMiliseconds = 3_200;
        }
        else if (maxCallsPerSecond >= 180)
        {
            currencyTokenLimitPerInterval = 15;
            currencyTokenLimitIntervalMiliseconds = 4_200;
        }
        //Cancel order subject to the rate limit model
        Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, Requestor.HttpRequestorId,
                                                KrakenSpotSyncContext.Matching_Engine_Topic, false, 1, maxCallsPerSecond,                                                                                                                                                                  //+1 for the api call weight
                                                Convert.ToInt32((currencyTokenLimitIntervalMiliseconds / currencyTokenLimitPerInterval)) , KrakenSpotSyncContext.DefaultPercentageQueueLengthToNotify);
        int nonMatchingEngineMaxCallsPerSecond = 15;
        int nonCurrencyTokenLimitIntervalMiliseconds = 1_200;
        // Non-matching-engine tiers: up to 60 gives 15 calls and 1200 ms (80), 61 to 179 gives 20
        // and 2200 ms (110), and 180 or more gives 20 and 1200 ms (60). The value in brackets is
        // the integer quotient passed on.
        if (maxCallsPerSecond > 60 && maxCallsPerSecond < 180)
        {
            nonMatchingEngineMaxCallsPerSecond = 20;
            nonCurrencyTokenLimitIntervalMiliseconds = 2_200;
        }
        else if (maxCallsPerSecond >= 180)
        {
            nonMatchingEngineMaxCallsPerSecond = 20;
            nonCurrencyTokenLimitIntervalMiliseconds = 1_200;
        }
        //Cancel order subject to the rate limit model
        Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, Requestor.HttpRequestorId,
                                                KrakenSpotSyncContext.Non_Matching_Engine_Topic, false, 1, nonMatchingEngineMaxCallsPerSecond,                                                                                                                                                                  //+1 for the api call weight
                                                Convert.ToInt32((nonCurrencyTokenLimitIntervalMiliseconds / nonMatchingEngineMaxCallsPerSecond)), KrakenSpotSyncContext.DefaultPercentageQueueLengthToNotify);
    }
    /// <summary>
    /// Routes private socket channels by name. Trade and order updates are pushed to their
    /// subscribers first, then a background balance refresh is started, and its throttle collapses
    /// bursts of messages into at most one query per interval.
    /// </summary>
    public async Task HandleSocketMessage(string channel, JsonElement? tokenArray)
    {
        switch (channel)
        {
            case "ownTrades":
                var trades = new KrakenSpotOwnTradesMessage(tokenArray);
                await NotifyChanges(_ownTradesSubscribers.Keys.ToList(), trades.Trades);
                QueryBalancesInTheBackgroundAndNotifyCallbacks();
                break;
            case "openOrders":
                var openOrders = new KrakenSpotOpenOrdersMessage(tokenArray);
                await NotifyChanges(_ordersChannelSubscribers.Keys.ToList(), openOrders.Orders);
                //A name orders was not found in the open orders, it might trigger a balance change
                QueryBalancesInTheBackgroundAndNotifyCallbacks();
                break;
            default:
                // Unknown channels are logged only once, so a stream of unexpected messages does
                // not flood the log.
                await Logger.LogWarningMessageOnce("KrakenSpot has received an unhandled message type inside PrivateExchange.", tokenArray.ToString());
                break;
        }



    }
    /// <summary>
    /// CallerMemberName records which method caught the exception, and each inner exception of an
    /// AggregateException is logged separately.
    /// </summary>
    private async Task LogKrakenException(Exception ex, [CallerMemberName] string callingMemberName = "")
    {
        if (ex is AggregateException aggEx)
        {
            foreach (var innerEx in aggEx.InnerExceptions)
            {
                await LogKrakenErrorOrDebugIfNonce(innerEx,callingMemberName);
            }
        }
        else
        {
            await LogKrakenErrorOrDebugIfNonce(ex, callingMemberName);
        }
    }

    /// <summary>
    /// Messages mentioning a nonce are logged at debug level and all other errors at error level,
    /// so nonce rejections from Kraken do not appear as errors.
    /// </summary>
    private async Task LogKrakenErrorOrDebugIfNonce(Exception ex, string callingMemberName)
    {
        if (!string.IsNullOrEmpty(ex.Message) && ex.Message.ToLower().Contains("nonce"))
        {
            await Logger.Debug($"Error in Kraken Private Exchange: {ex.Message}. Calling method: {callingMemberName}");
        }
        else
        {
            await Logger.Error(ex, nameof(LogKrakenErrorOrDebugIfNonce));
        }
    }

    /// <summary>
    /// Fetching a websocket token serves as the key check. If a still-valid token is cached, no
    /// request is made and the key is reported valid; any exception marks it invalid and stores the
    /// exception text.
    /// </summary>
    internal override async Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameter)
    {
        var apiKeyInfo = new SWApiKeyValidationResultInfo();
        try
        {
            KrakenSpotAuthToken? token = await GetToken();
            apiKeyInfo.Valid = token != null;
        }
        catch(Exception ex)
        {
            apiKeyInfo.Valid = false;
            apiKeyInfo.Error = ex.ToString();
        }
        return apiKeyInfo;
    }
    public override void Dispose()
    {
        // The socket is disposed before the base class, and the null check covers disposal of an
        // instance whose Init never ran.
        _krakenBosSocket?.Dispose();
        base.Dispose();
    }
}
