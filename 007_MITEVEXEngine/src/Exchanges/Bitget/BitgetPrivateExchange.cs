/*
 * Links one Bitget API key to the engine's private data. It opens a spot socket and a derivatives
 * socket, wraps the exchange's REST endpoints for account info, transfers, order placement,
 * cancels and amends, leverage and margin settings, balances, positions, open and trigger orders,
 * and order history, and routes socket pushes to registered callbacks. Init must run first,
 * because it creates both sockets that every subscribe method and both message handlers
 * dereference. Each subscribe method keeps its callbacks in a per-channel dictionary, subscribes
 * the socket when the first callback arrives and unsubscribes when the last one leaves; the orders
 * and positions channels also push a REST snapshot when a callback is added. Socket messages are
 * deserialized by channel name, tagged with an instrument kind taken from the product type, and
 * handed to NotifyChanges with the current callbacks.
 */
using MessagePack;
using Microsoft.Diagnostics.Runtime;
using Microsoft.IdentityModel.Tokens;
using Nethereum.Signer;
using Nethereum.Util;
using NuGet.Versioning;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.WebService.Models;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text.Json;

namespace MITEVEX.Engine.Exchanges.Bitget;

/// <summary>
/// Subclass of PrivateExchangeBase: Requestor, Logger, Bob, ExchangeName, NotifyChanges and the
/// fields passed to the sockets come from the base class. Most REST methods below follow one shape:
/// build a QueryParameters with endpoint, method, authentication flag and rate-limit topics, pass
/// it to Requestor.Query, and read Result.Data from the typed reply wrapper.
/// </summary>
public class BitgetPrivateExchange : PrivateExchangeBase
{
    //Fields and props
    private PrivateSpotBitgetBosSocket _bitgetSpotPrivateBosSocket;
    /// <summary>
    /// Derivatives socket. HandleFuturesSocketMessage tags each pushed item with whatever product
    /// type arrives as instType, so within this class the socket's data is not limited to USDT
    /// kinds despite the field name.
    /// </summary>
    private PrivateDerivativesBitgetBosSocket _bitgetUSDTFuturesPrivateBosSocket;

    internal bool RestIsAuthenticated { get; set; }
    /// <summary>
    /// Raised with this exchange as sender whenever either socket raises its own SWBPODone; both
    /// sockets are wired to the same forwarding handler in Init.
    /// </summary>
    public event EventHandler<SWDataType> SWBPODone;
    /// <summary>
    /// Written by ValidateApiKey. It becomes true when the account's ParentId equals its AccountId,
    /// and it keeps the bool default of false until validation has succeeded once.
    /// </summary>
    public bool IsMainAccount;

    /// <summary>
    /// Parent account id. ValidateApiKey copies it here only for sub-accounts; for a main account,
    /// or before validation, it keeps the empty default.
    /// </summary>
    public string ParentId = "";

    //Subscribers
    private SWConcDictionary<Func<List<Bitget_Spot_Balance>, Task>, bool> _accountSpotChannelSubscribers = new();
    /// <summary>
    /// Callback registries, one per channel and market. Keys are the subscriber delegates; the bool
    /// value is always written as false, so only the keys matter and each dictionary acts as a set.
    /// The socket handlers snapshot Keys into a list before notifying, so callbacks added or
    /// removed during a notification do not disturb that pass.
    /// </summary>
    private SWConcDictionary<Func<List<Bitget_Spot_Position>, Task>, bool> _positionsSpotChannelSubscribers = new();
    /// <summary>
    /// Spot order subscribers receive pushes from three socket channels (orders, orders-algo,
    /// algo-advance) as well as REST snapshots taken when a callback is added.
    /// </summary>
    private SWConcDictionary<Func<List<Bitget_Order_Base>, Task>, bool> _ordersSpotChannelSubscribers = new();
    /// <summary>
    /// Spot fill subscribers; spot and derivative fills use the same Bitget_Fill type but separate
    /// registries.
    /// </summary>
    private SWConcDictionary<Func<List<Bitget_Fill>, Task>, bool> _fillsSpotChannelSubscribers = new();

    /// <summary>
    /// Derivative counterparts of the spot registries. They are shared by the USDT, USDC and
    /// coin-margined products, which are told apart only by the instrument kind stamped on each
    /// item.
    /// </summary>
    private SWConcDictionary<Func<List<Bitget_Futures_Balance>, Task>, bool> _accountDerivativeChannelSubscribers = new();
    /// <summary>
    /// Positions subscribers receive both the merged three-product REST snapshot and socket pushes.
    /// </summary>
    private SWConcDictionary<Func<List<Bitget_Futures_Position>, Task>, bool> _positionsDerivativeChannelSubscribers = new();
    private SWConcDictionary<Func<List<Bitget_Futures_Order>, Task>, bool> _ordersDerivativeChannelSubscribers = new();
    private SWConcDictionary<Func<List<Bitget_Fill>, Task>, bool> _fillsDerivativeChannelSubscribers = new();

    /// <summary>
    /// Recomputed on each access by casting Bob's provider to the Bitget type; an
    /// InvalidCastException results if Bob holds another provider type. Init passes it to both
    /// sockets.
    /// </summary>
    private BitgetMarketDataProvider _bitgetMarketDataProvider => (BitgetMarketDataProvider)Bob.MarketDataProvider;

    //Constructor
    public BitgetPrivateExchange(Bob bob, HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) :
        base(bob, requestor, exchangeServicePackage, subWay, sWFunnel)
    {
    }

    //Overrides
    public async override Task Init()
    {
        // Two-second pause before anything is created. The subscribe methods, the socket handlers
        // and Dispose use the socket fields, so subscribing must not start until this method has
        // assigned them.
        await Task.Delay(2000);
        // The spot socket receives HandleSpotSocketMessage as its message callback, the same key
        // object the REST requestor holds, and the shared logger, provider, service package and
        // funnel.
        _bitgetSpotPrivateBosSocket = new PrivateSpotBitgetBosSocket(HandleSpotSocketMessage, Requestor.Key, Logger, "Bitget Spot Private BosSocket", "Bitget Spot Private BosSocket", _bitgetMarketDataProvider, _exchangeServicePackage, _sWFunnel);
        // Hooked before the socket's own Init call, so an SWBPODone raised from that point on is
        // forwarded through this exchange.
        _bitgetSpotPrivateBosSocket.SWBPODone += _bitgetBosSocket_SWBPODone;
        await _bitgetSpotPrivateBosSocket.Init();
        // Same construction for derivatives, with HandleFuturesSocketMessage as callback; both
        // sockets receive identical dependencies apart from the callback and the display names.
        _bitgetUSDTFuturesPrivateBosSocket = new PrivateDerivativesBitgetBosSocket(HandleFuturesSocketMessage, Requestor.Key, Logger, "Bitget Derivative Private BosSocket", "Bitget Derivative Private BosSocket", _bitgetMarketDataProvider, _exchangeServicePackage, _sWFunnel);
        _bitgetUSDTFuturesPrivateBosSocket.SWBPODone += _bitgetBosSocket_SWBPODone;
        // Both sockets are initialised one after the other before the REST requestor; the order of
        // these awaits is sequential, not concurrent.
        await _bitgetUSDTFuturesPrivateBosSocket.Init();
        // Requestor.Init finishes before the first REST call, which is
        // GetSpotAccountConfigurations in the concurrent step below. That step connects both
        // sockets while fetching the spot account info; the fetched configuration is not kept, and
        // the call's own null-response check can still fail the whole Init.
        await Requestor.Init();
        //Connecting
        await Task.WhenAll(_bitgetSpotPrivateBosSocket.Connect(), _bitgetUSDTFuturesPrivateBosSocket.Connect(), GetSpotAccountConfigurations()).WithAggregatedExceptions();

    }


    /// <summary>
    /// Validates the key by fetching spot account info. Any exception, from the request, from the
    /// null-response check in GetSpotAccountConfigurations, or from parsing AccountId, is caught
    /// and reported as Valid = false with the exception message as Error, so callers read the
    /// outcome from the returned object instead of catching.
    /// </summary>
    internal async override Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameter)
    {
        SWApiKeyValidationResultInfo apiKeyInfo = new SWApiKeyValidationResultInfo();
        try
        {
            var accountConfigs = await GetSpotAccountConfigurations();
            // A null Data leaves the result object exactly as constructed: Valid keeps its initial
            // value, no error text is set, and IsMainAccount and ParentId are not touched.
            if (accountConfigs != null)
            {
                apiKeyInfo.Valid = true;
                // Convert.ToInt64 throws FormatException for a non-numeric AccountId and
                // OverflowException for one beyond the long range, both handled by the catch
                // below; a null AccountId converts to 0.
                apiKeyInfo.UserID = Convert.ToInt64(accountConfigs.AccountId);
                
                    // The parsed id is also stored on Requestor.Key, so later users of that key
                    // object see the account id.
                    Requestor.Key.UserID = apiKeyInfo.UserID;
                // Equal ids mark a main account. Example: AccountId "123" with ParentId "123"
                // gives IsMainAccount true and ParentId stays as it was; ParentId "100" gives
                // false and "100" is copied into ParentId.
                IsMainAccount = accountConfigs.ParentId == accountConfigs.AccountId;
                if (!IsMainAccount)
                {
                    ParentId = accountConfigs.ParentId;
                }
            }
        }
        catch (Exception e)
        {
            apiKeyInfo.Valid = false;
            apiKeyInfo.Error = e.Message;
        }
        return apiKeyInfo;
    }

    //Public Methods - External & Other
    public async Task<Bitget_Account_Configuration> GetSpotAccountConfigurations()
    {
        // Authenticated GET of spot account information, used by Init and ValidateApiKey. A reply
        // with no Result throws an exception; a Result whose Data is null is returned as null,
        // which ValidateApiKey treats as a non-result.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/spot/account/info";
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        // Every request in this class charges two rate-limit topics: one named after its own
        // endpoint and not shared, and the shared topic that all requests here charge. A burst on
        // any endpoint therefore draws from the common budget as well as its own.
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Account_Configuration>>(qp);
        if (t.Result == null)
            throw new Exception("AccountConfig - Query response was null");

        return t.Result.Data;
    }

    /// <summary>
    /// Reads the margin account for a single symbol. The three arguments go into the query string
    /// unchanged, for example a symbol with productType "USDT-FUTURES" and marginCoin "USDT"; a
    /// reply without Result throws, like the spot account getter.
    /// </summary>
    public async Task<Bitget_Margin_Account_Configuration> GetFuturesAccountConfigForSymbol(string symbol, string productType, string settlementCurrency)
    {
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/account/account";
        qp.Method = HttpMethod.Get;
        qp.Parameters.Add("marginCoin", settlementCurrency);
        qp.Parameters.Add("productType", productType);
        qp.Parameters.Add("symbol", symbol);
        qp.PerformAuthentication = true;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Margin_Account_Configuration>>(qp);
        if (t.Result == null)
            throw new Exception("MarginAccountConfig - Query response was null");

        return t.Result.Data;
    }
    /// <summary>
    /// Lists the virtual sub-accounts of the authenticated account and returns the Data part of the
    /// reply as received.
    /// </summary>
    public async Task<Bitget_SubAccounts> GetSubaccounts()
    {
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/user/virtual-subaccount-list";
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_SubAccounts>>(qp);
        return t.Result.Data;
    }

    /// <summary>
    /// Posts one transfer as a JSON body and returns the reply's Data as received, with no
    /// substitute object when it is null.
    /// </summary>
    public async Task<Bitget_Transfer_Response> AssetTransfer(Bitget_Transfer transfer)
    {
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/spot/wallet/transfer";
        qp.Method = HttpMethod.Post;
        qp.JsonToPost = SWSerializer.SerializeIgnoreNull(transfer);
        qp.PerformAuthentication = true;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Transfer_Response>>(qp);
        return t.Result.Data;
    }

    /// <summary>
    /// Same request shape as AssetTransfer, sent to the sub-account transfer endpoint with a
    /// Bitget_Subaccount_Transfer body.
    /// </summary>
    public async Task<Bitget_Transfer_Response> AssetSubTransfer(Bitget_Subaccount_Transfer transfer)
    {
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/spot/wallet/subaccount-transfer";
        qp.Method = HttpMethod.Post;
        qp.JsonToPost = SWSerializer.SerializeIgnoreNull(transfer);
        qp.PerformAuthentication = true;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Transfer_Response>>(qp);
        return t.Result.Data;
    }

    //SUBSCRIPTION METHODS

    public async Task SubscribeToSpotAccountChannel(SWSubscribeType subscribeType, Func<List<Bitget_Spot_Balance>, Task> callBack)
    {
        // only subscribe once.
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            // The socket is only touched when TryAdd accepts the callback; a rejected add changes
            // neither the registry nor the socket subscription.
            if (_accountSpotChannelSubscribers.TryAdd(callBack, false))
            {
                // Only the step from zero to one registered callback subscribes the socket, so the
                // exchange holds one subscription however many local callbacks attach. Example: A
                // subscribes, Count becomes 1 and the socket subscribes; B subscribes, Count
                // becomes 2 and nothing is sent.
                if (_accountSpotChannelSubscribers.Count == 1)
                {
                    await _bitgetSpotPrivateBosSocket.SubscribeToAccountChannel(subscribeType);
                }
            }
        }
        // only unsubscribe once.
        else
        {
            // Every subscribeType other than Subscribe lands here. Removing a callback that is not
            // registered does nothing; removing the last one, leaving Count 0, forwards the
            // caller's subscribeType value to the socket unchanged.
            if (_accountSpotChannelSubscribers.TryRemove(callBack, out var found))
            {
                if (_accountSpotChannelSubscribers.Count == 0)
                {
                    await _bitgetSpotPrivateBosSocket.SubscribeToAccountChannel(subscribeType);
                }
            }
        }
    }

    public async Task SubscribeToSpotFillChannel(SWSubscribeType subscribeType, Func<List<Bitget_Fill>, Task> callBack)
    {
        // only subscribe once.
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            // Fill channel follows the same reference counting as the account channel: socket
            // subscribe on the first accepted callback only.
            if (_fillsSpotChannelSubscribers.TryAdd(callBack, false))
            {
                // Count 1 right after a successful add means this callback is the first one for
                // spot fills.
                if (_fillsSpotChannelSubscribers.Count == 1)
                {
                    await _bitgetSpotPrivateBosSocket.SubscribeToFillChannel(subscribeType);
                }
            }
        }
        // only unsubscribe once.
        else
        {
            // Socket unsubscribe happens only when this removal empties the registry; other
            // removals are local only.
            if (_fillsSpotChannelSubscribers.TryRemove(callBack, out var found))
            {
                if (_fillsSpotChannelSubscribers.Count == 0)
                {
                    await _bitgetSpotPrivateBosSocket.SubscribeToFillChannel(subscribeType);
                }
            }
        }
    }

    public async Task SubscribeToSpotOrdersChannel(SWSubscribeType subscribeType, Func<List<Bitget_Order_Base>, Task> callBack)
    {
        // only subscribe once.
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            // Orders subscription covers two socket channels, plain orders and trigger orders,
            // both opened on the first callback and both closed when the last one is removed.
            if (_ordersSpotChannelSubscribers.TryAdd(callBack, false))
            {
                if (_ordersSpotChannelSubscribers.Count == 1)
                {
                    // The two channel requests are awaited one after the other, plain orders
                    // first.
                    await _bitgetSpotPrivateBosSocket.SubscribeToOrdersChannel(subscribeType);
                    await _bitgetSpotPrivateBosSocket.SubscribeToTriggerOrdersChannel(subscribeType);
                }
                // Every accepted add, not only the first, fetches all open spot orders over REST
                // and pushes that snapshot to all registered callbacks, so callbacks already
                // registered receive the snapshot again together with the new one.
                var orders = await GetAllOpenSpotOrders();
                // Keys are copied into a list before the snapshot is delivered.
                await NotifyChanges(_ordersSpotChannelSubscribers.Keys.ToList(), orders);
            }
        }
        // only unsubscribe once.
        else
        {
            if (_ordersSpotChannelSubscribers.TryRemove(callBack, out var found))
            {
                if (_ordersSpotChannelSubscribers.Count == 0)
                {
                    // Both channels are unsubscribed in the same order they were subscribed.
                    await _bitgetSpotPrivateBosSocket.SubscribeToOrdersChannel(subscribeType);
                    await _bitgetSpotPrivateBosSocket.SubscribeToTriggerOrdersChannel(subscribeType);
                }
            }
        }
    }

    public async Task SubscribeToFuturesAccountChannel(SWSubscribeType subscribeType, Func<List<Bitget_Futures_Balance>, Task> callBack)
    {
        // only subscribe once.
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            // Derivatives account channel: callbacks are counted across all futures product types,
            // since one registry serves them all.
            if (_accountDerivativeChannelSubscribers.TryAdd(callBack, false))
            {
                // First accepted callback subscribes the derivatives socket's account channel.
                if (_accountDerivativeChannelSubscribers.Count == 1)
                {
                    await _bitgetUSDTFuturesPrivateBosSocket.SubscribeToAccountChannel(subscribeType);
                }
            }
        }
        // only unsubscribe once.
        else
        {
            // Last removal unsubscribes; earlier removals only shrink the registry.
            if (_accountDerivativeChannelSubscribers.TryRemove(callBack, out var found))
            {
                if (_accountDerivativeChannelSubscribers.Count == 0)
                {
                    await _bitgetUSDTFuturesPrivateBosSocket.SubscribeToAccountChannel(subscribeType);
                }
            }
        }
    }

    public async Task SubscribeToFuturesFillChannel(SWSubscribeType subscribeType, Func<List<Bitget_Fill>, Task> callBack)
    {
        // only subscribe once.
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            // Derivative fills use the same add-then-count rule as the other channels.
            if (_fillsDerivativeChannelSubscribers.TryAdd(callBack, false))
            {
                // Socket subscribe only when this add made the registry size 1.
                if (_fillsDerivativeChannelSubscribers.Count == 1)
                    await _bitgetUSDTFuturesPrivateBosSocket.SubscribeToFillChannel(subscribeType);
            }
        }
        // only unsubscribe once.
        else
        {
            // Removal of an unknown callback is a no-op; the socket is told only when the registry
            // empties.
            if (_fillsDerivativeChannelSubscribers.TryRemove(callBack, out var found))
            {
                if (_fillsDerivativeChannelSubscribers.Count == 0)
                    await _bitgetUSDTFuturesPrivateBosSocket.SubscribeToFillChannel(subscribeType);
            }
        }
    }

    public async Task SubscribeToFuturesOrdersChannel(SWSubscribeType subscribeType, Func<List<Bitget_Futures_Order>, Task> callBack)
    {
        // only subscribe once.
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            // Futures orders follow the spot pattern: two socket channels on the first callback,
            // plus a REST snapshot on every accepted add.
            if (_ordersDerivativeChannelSubscribers.TryAdd(callBack, false))
            {
                if (_ordersDerivativeChannelSubscribers.Count == 1)
                {
                    // Plain and trigger order channels are subscribed sequentially on the
                    // derivatives socket.
                    await _bitgetUSDTFuturesPrivateBosSocket.SubscribeToOrdersChannel(subscribeType);
                    await _bitgetUSDTFuturesPrivateBosSocket.SubscribeToTriggerOrdersChannel(subscribeType);
                }
                // The snapshot holds pending plain orders for all three futures product types, not
                // trigger orders, and goes to every registered callback.
                var orders = await GetAllOpenFuturesOrders();
                await NotifyChanges(_ordersDerivativeChannelSubscribers.Keys.ToList(), orders);
            }
        }
        // only unsubscribe once.
        else
        {
            if (_ordersDerivativeChannelSubscribers.TryRemove(callBack, out var found))
            {
                // Both derivative order channels close only after the last callback leaves.
                if (_ordersDerivativeChannelSubscribers.Count == 0)
                {
                    await _bitgetUSDTFuturesPrivateBosSocket.SubscribeToOrdersChannel(subscribeType);
                    await _bitgetUSDTFuturesPrivateBosSocket.SubscribeToTriggerOrdersChannel(subscribeType);
                }
            }
        }
    }

    public async Task SubscribeToFuturesPositionsChannel(SWSubscribeType subscribeType, Func<List<Bitget_Futures_Position>, Task> callBack)
    {
        // only subscribe once.
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            // Positions subscription: first callback opens the socket channel, and every accepted
            // add pushes a REST snapshot of all three futures product types.
            if (_positionsDerivativeChannelSubscribers.TryAdd(callBack, false))
            {
                if (_positionsDerivativeChannelSubscribers.Count == 1)
                {
                    await _bitgetUSDTFuturesPrivateBosSocket.SubscribeToPositionsChannel(subscribeType);
                }
                // Three sequential REST calls. Each getter returns a one-item list holding a
                // blank, untagged position when the reply's Data is null. Example: USDT with two
                // positions and USDC and coin replies with null Data deliver four items, two real
                // and two blank.
                var positions = await GetUSDTFuturesPositions();
                var posUSDC = await GetUSDCFuturesPositions();
                var posCoin = await GetCoinFuturesPositions();
                // The USDC and coin lists are appended to the USDT list itself, and that list is
                // the one delivered to subscribers.
                positions.AddRange(posUSDC);
                positions.AddRange(posCoin);
                await NotifyChanges(_positionsDerivativeChannelSubscribers.Keys.ToList(), positions);
            }
        }
        // only unsubscribe once.
        else
        {
            if (_positionsDerivativeChannelSubscribers.TryRemove(callBack, out var found))
            {
                // Unsubscribe is forwarded only when no positions callback remains.
                if (_positionsDerivativeChannelSubscribers.Count == 0)
                {
                    await _bitgetUSDTFuturesPrivateBosSocket.SubscribeToPositionsChannel(subscribeType);
                }
            }
        }
    }

    //Rest post methods - Spot, Futures

    public async Task<Bitget_Order_Amendment_Feedback> PlaceSpotOrder(Bitget_Place_Order placeOrder)
    {
        // Places one spot order. The order's SyncHelper is handed to the requestor together with
        // the request.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/spot/trade/place-order";
        qp.Method = HttpMethod.Post;
        qp.PerformAuthentication = true;
        qp.JsonToPost = SWSerializer.SerializeIgnoreNull(placeOrder);
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });
        // Placement and amendment requests in this class carry the X-CHANNEL-API-CODE header;
        // cancels, settings changes and reads do not.
        qp.Headers.Add("X-CHANNEL-API-CODE", "YOUR_CHANNEL_API_CODE");
        qp.SyncHelper = placeOrder.SyncHelper;
        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Order_Amendment_Feedback>>(qp);
        var data = t.Result.Data;
        // When Data is null the method returns a feedback object built from the reply's message
        // and code instead of null, so callers get a non-null object they can inspect for the
        // failure.
        if (data == null)
        {
            return new Bitget_Order_Amendment_Feedback() { Message = t.Result.msg, StatusCode = t.Result.Code };
        }

        return data;
    }

    public async Task<Bitget_Batch_Order_Amendment_Feedback> PlaceSpotOrders(Bitget_Batch_Orders<Bitget_Place_Order> placeOrders)
    {
        // Batch spot placement: the whole Bitget_Batch_Orders object is posted as one JSON body.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/spot/trade/batch-orders";
        qp.Method = HttpMethod.Post;
        qp.PerformAuthentication = true;
        qp.JsonToPost = SWSerializer.SerializeIgnoreNull(placeOrders);

        // Weight is one unit per started group of ten orders: 1 to 10 orders cost 1, 11 cost 2, 25
        // cost ceil(2.5) = 3, and an empty list costs 0. The same weight is charged to the
        // endpoint topic and the shared topic.
        int weight = (int)Math.Ceiling((double)placeOrders.OrderList.Count / 10);
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = weight });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = weight });
        qp.Headers.Add("X-CHANNEL-API-CODE", "YOUR_CHANNEL_API_CODE");

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Batch_Order_Amendment_Feedback>>(qp);
        // Batch feedback is returned as received; there is no fallback object as in single
        // placement.
        return t.Result.Data;
    }

    public async Task<Bitget_Order_Amendment_Feedback> CancelSpotOrder(Bitget_Cancel_Order cancelOrder)
    {
        // Cancels one spot order with a Bitget_Cancel_Order body.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/spot/trade/cancel-order";
        qp.Method = HttpMethod.Post;
        qp.PerformAuthentication = true;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });
        qp.JsonToPost = SWSerializer.SerializeIgnoreNull(cancelOrder);

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Order_Amendment_Feedback>>(qp);
        // A null Data is replaced by a new, empty feedback object, so callers always receive a
        // non-null result, with all fields at their defaults when the reply carried no data.
        var data = t.Result.Data ?? new();
        if (data == null)
        {
            return new Bitget_Order_Amendment_Feedback() { Message = t.Result.msg, StatusCode = t.Result.Code }; ;
        }

        return data;
    }

    public async Task<Bitget_Batch_Order_Amendment_Feedback> CancelSpotOrders(Bitget_Batch_Orders<Bitget_Cancel_Order> cancelOrders)
    {
        // Batch spot cancel; the body is the batch wrapper of cancel requests.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/spot/trade/batch-cancel-order";
        qp.Method = HttpMethod.Post;
        qp.PerformAuthentication = true;
        qp.JsonToPost = SWSerializer.SerializeIgnoreNull(cancelOrders);

        // Weight counts OrderList entries exactly as in batch placement: 40 cancels cost 4.
        int weight = (int)Math.Ceiling((double)cancelOrders.OrderList.Count / 10);
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = weight });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = weight });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Batch_Order_Amendment_Feedback>>(qp);
        return t.Result.Data;
    }

    public async Task<Bitget_Order_Amendment_Feedback> CancelSpotTriggerOrder(Bitget_Cancel_Order cancelOrder)
    {
        QueryParameters qp = new QueryParameters();
        // Cancels a spot trigger order. It uses the same Bitget_Cancel_Order body as plain
        // cancels, posted to the plan-order cancel endpoint.
        qp.EndPoint = "/api/v2/spot/trade/cancel-plan-order";
        qp.Method = HttpMethod.Post;
        qp.PerformAuthentication = true;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        qp.JsonToPost = SWSerializer.SerializeIgnoreNull(cancelOrder);

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Order_Amendment_Feedback>>(qp);
        // Empty Data becomes a default feedback object here as well, so the caller never gets
        // null.
        var data = t.Result.Data ?? new();
        if (data == null)
        {
            return new Bitget_Order_Amendment_Feedback() { Message = t.Result.msg, StatusCode = t.Result.Code }; ;
        }

        return data;
    }

    public async Task<Bitget_Order_Amendment_Feedback> PlaceFuturesOrder(Bitget_Place_Order placeOrder)
    {
        // Places one futures order; like the spot variant it carries the channel header and passes
        // the order's SyncHelper to the requestor.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/place-order";
        qp.Method = HttpMethod.Post;
        qp.PerformAuthentication = true;
        qp.JsonToPost = SWSerializer.SerializeIgnoreNull(placeOrder);
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });
        qp.Headers.Add("X-CHANNEL-API-CODE", "YOUR_CHANNEL_API_CODE");
        qp.SyncHelper = placeOrder.SyncHelper;
        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Order_Amendment_Feedback>>(qp);
        var feedback = t.Result.Data;
        // A null Data yields a feedback object holding the reply's message and code.
        if (feedback == null)
        {
            return new Bitget_Order_Amendment_Feedback() { Message = t.Result.msg, StatusCode = t.Result.Code };
        }

        // A reply may carry the client order id without an exchange order id. In that case the
        // order is looked up by client id through the detail endpoint of its product type and the
        // found OrderId is written into the feedback. Example: ProductType "USDC-FUTURES" with
        // ClientOid set and OrderId empty calls QueryUSDCFuturesOrderByCoid with the order's
        // symbol.
        if (!feedback.ClientOid.IsNullOrEmpty() && feedback.OrderId.IsNullOrEmpty())
        {
            Bitget_Futures_Order order;
            switch (placeOrder.ProductType)
            {
                case "USDT-FUTURES":
                    order = await QueryUSDTFuturesOrderByCoid(placeOrder.Symbol, feedback.ClientOid);
                    break;
                case "USDC-FUTURES":
                    order = await QueryUSDCFuturesOrderByCoid(placeOrder.Symbol, feedback.ClientOid);
                    break;
                case "COIN-FUTURES":
                    order = await QueryCoinFuturesOrderByCoid(placeOrder.Symbol, feedback.ClientOid);
                    break;
                // Any other product type throws NotImplementedException, and it does so after the
                // order request has already been sent.
                default:
                    throw new NotImplementedException($"Instrument type {placeOrder.ProductType} not implemented yet.");
            }

            // The looked-up order is dereferenced directly, so the lookup must return an order for
            // the id to be filled in.
            feedback.OrderId = order.OrderId;
        }

        return feedback;
    }

    public async Task<Bitget_Batch_Order_Amendment_Feedback> PlaceFuturesOrders(Bitget_Batch_Orders<Bitget_Place_Order> placeOrders)
    {
        // Batch futures placement with the channel header; weight as in the spot batch, one unit
        // per started group of ten.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/batch-place-order";
        qp.Method = HttpMethod.Post;
        qp.PerformAuthentication = true;
        qp.JsonToPost = SWSerializer.SerializeIgnoreNull(placeOrders);
        // Example: 12 orders give ceil(1.2) = 2.
        int weight = (int)Math.Ceiling((double)placeOrders.OrderList.Count / 10);
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = weight });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = weight });
        qp.Headers.Add("X-CHANNEL-API-CODE", "YOUR_CHANNEL_API_CODE");

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Batch_Order_Amendment_Feedback>>(qp);
        return t.Result.Data;
    }

    public async Task<Bitget_Order_Amendment_Feedback> CancelFuturesOrder(Bitget_Cancel_Order cancelOrder)
    {
        // Cancels one futures order; a null Data becomes an empty feedback object, as in the spot
        // cancel.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/cancel-order";
        qp.Method = HttpMethod.Post;
        qp.PerformAuthentication = true;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        qp.JsonToPost = SWSerializer.SerializeIgnoreNull(cancelOrder);

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Order_Amendment_Feedback>>(qp);
        var data = t.Result.Data ?? new();
        if (data == null)
        {
            return new Bitget_Order_Amendment_Feedback() { Message = t.Result.msg, StatusCode = t.Result.Code };
        }
        return data;
    }

    public async Task<Bitget_Batch_Order_Amendment_Feedback> CancelFuturesOrders(Bitget_Batch_Orders<Bitget_Cancel_Order> cancelOrders)
    {
        QueryParameters qp = new QueryParameters();
        // Batch futures cancel.
        qp.EndPoint = "/api/v2/mix/order/batch-cancel-orders";
        qp.Method = HttpMethod.Post;
        qp.PerformAuthentication = true;
        qp.JsonToPost = SWSerializer.SerializeIgnoreNull(cancelOrders);
        // Weight counts OrderIdList entries rather than OrderList: 30 ids cost ceil(3.0) = 3, 31
        // ids cost 4.
        int weight = (int)Math.Ceiling((double)cancelOrders.OrderIdList.Count / 10);
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = weight });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = weight });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Batch_Order_Amendment_Feedback>>(qp);
        return t.Result.Data;
    }

    public async Task<Bitget_Batch_Order_Amendment_Feedback> CancelFuturesTriggerOrder(Bitget_Batch_Orders<Bitget_Cancel_Order> cancelOrders)
    {
        QueryParameters qp = new QueryParameters();
        // Cancels futures trigger orders. It takes a batch body but charges a fixed weight of 1
        // whatever the batch size.
        qp.EndPoint = "/api/v2/mix/order/cancel-plan-order";
        qp.Method = HttpMethod.Post;
        qp.PerformAuthentication = true;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        qp.JsonToPost = SWSerializer.SerializeIgnoreNull(cancelOrders);

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Batch_Order_Amendment_Feedback>>(qp);
        // Null Data becomes a default batch feedback object, so the caller always gets a non-null
        // result.
        var data = t.Result.Data ?? new();
        if (data == null)
        {
            return new Bitget_Batch_Order_Amendment_Feedback() { Message = t.Result.msg, StatusCode = t.Result.Code }; ;
        }

        return data;
    }

    public async Task<Bitget_Order_Amendment_Feedback> AmendFuturesOrder(Bitget_Amend_Order orderAmendment)
    {
        QueryParameters qp = new QueryParameters();
        // Amends an existing futures order; carries the channel header and returns Data as
        // received.
        qp.EndPoint = "/api/v2/mix/order/modify-order";
        qp.Method = HttpMethod.Post;
        qp.PerformAuthentication = true;
        qp.JsonToPost = SWSerializer.SerializeIgnoreNull(orderAmendment);
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });
        qp.Headers.Add("X-CHANNEL-API-CODE", "YOUR_CHANNEL_API_CODE");

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Order_Amendment_Feedback>>(qp);
        return t.Result.Data;
    }

    public async Task<Bitget_Change_Leverage_Margin_Feedback> SetInstrumentLeverage(Bitget_Change_Leverage changeLeverage)
    {
        QueryParameters qp = new QueryParameters();
        // Sets leverage for an instrument; the body fields come entirely from the
        // Bitget_Change_Leverage object.
        qp.EndPoint = "/api/v2/mix/account/set-leverage";
        qp.Method = HttpMethod.Post;
        qp.PerformAuthentication = true;
        qp.JsonToPost = SWSerializer.SerializeIgnoreNull(changeLeverage);
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Change_Leverage_Margin_Feedback>>(qp);
        return t.Result.Data;
    }

    public async Task<Bitget_Change_Leverage_Margin_Feedback> SetInstrumentMarginMode(Bitget_Change_Margin changeMargin)
    {
        QueryParameters qp = new QueryParameters();
        // Sets the margin mode; returns the same feedback type as the leverage change.
        qp.EndPoint = "/api/v2/mix/account/set-margin-mode";
        qp.Method = HttpMethod.Post;
        qp.PerformAuthentication = true;
        qp.JsonToPost = SWSerializer.SerializeIgnoreNull(changeMargin);
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Change_Leverage_Margin_Feedback>>(qp);
        return t.Result.Data;
    }

    public async Task<Bitget_Change_Position_Mode_Feedback> SetInstrumentPositionMode(Bitget_Change_Position_Mode changePositionMode)
    {
        QueryParameters qp = new QueryParameters();
        // Switches the position mode; the reply uses its own feedback type.
        qp.EndPoint = "/api/v2/mix/account/set-position-mode";
        qp.Method = HttpMethod.Post;
        qp.JsonToPost = SWSerializer.SerializeIgnoreNull(changePositionMode);
        qp.PerformAuthentication = true;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Change_Position_Mode_Feedback>>(qp);
        return t.Result.Data;
    }

    //Retrieve Balances, Positions - Spot, Derivatives
    public async Task<List<Bitget_Spot_Balance>> GetSpotBalances()
    {
        // Reads spot asset balances and returns Data as received.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/spot/account/assets";
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Spot_Balance>>>(qp);
        return t.Result.Data;
    }

    public async Task<List<Bitget_Spot_Balance>> GetFundingBalances()
    {
        // Funding account balances, deserialized into the same type as spot balances.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/account/funding-assets";
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Spot_Balance>>>(qp);
        return t.Result.Data;
    }

    public async Task<List<Bitget_Futures_Balance>> GetUSDTFuturesBalances()
    {
        // No HTTP method is set in this and the other futures balance getters, so the request uses
        // whatever QueryParameters defaults to.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/account/accounts";
        qp.PerformAuthentication = true;
        qp.Parameters.Add("productType", "USDT-FUTURES");
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Futures_Balance>>>(qp);
        // Each balance is tagged with the USDT-margined kind and the reply's RequestTime. The
        // futures socket account handler fills the same two fields, so REST and socket balances
        // carry matching metadata; a null Data list throws here.
        t.Result.Data.ForEach(x =>
        {
            x.InstrumentType = ExchangeInstrumentKind.USDTMarginedFuture;
            x.RequestTime = t.Result.RequestTime;
        });
        return t.Result.Data;
    }

    public async Task<List<Bitget_Futures_Balance>> GetUSDCFuturesBalances()
    {
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/account/accounts";
        qp.PerformAuthentication = true;
        // USDC variant of the same accounts endpoint, distinguished only by productType.
        qp.Parameters.Add("productType", "USDC-FUTURES");
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Futures_Balance>>>(qp);
        // Tagged with the USDC future kind and the reply's RequestTime.
        t.Result.Data.ForEach(x =>
        {
             x.InstrumentType = ExchangeInstrumentKind.USDCFuture;
             x.RequestTime = t.Result.RequestTime;
        });
        return t.Result.Data;
    }

    public async Task<List<Bitget_Futures_Balance>> GetCoinFuturesBalances()
    {
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/account/accounts";
        qp.PerformAuthentication = true;
        // Coin-margined variant; only the productType parameter differs.
        qp.Parameters.Add("productType", "COIN-FUTURES");
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Futures_Balance>>>(qp);
        // Tagged with the coin-margined kind and the reply's RequestTime.
        t.Result.Data.ForEach(x =>
        {
            x.InstrumentType = ExchangeInstrumentKind.CoinMarginedFuture;
            x.RequestTime = t.Result.RequestTime;
        });
        return t.Result.Data;
    }

    public async Task<List<Bitget_Subaccount_Spot_Balances>> GetSpotSubBalances()
    {
        // Spot balances of all sub-accounts, returned as one entry per sub-account.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/spot/account/subaccount-assets";
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Subaccount_Spot_Balances>>>(qp);
        return t.Result.Data;
    }

    public async Task<List<Bitget_Subaccount_Futures_Balances>> GetFuturesSubBalances()
    {
        // Three sequential requests, one per product type. The result is the USDT list with the
        // USDC and coin lists appended to it, in that order.
        var USDTBals = await GetUSDTFuturesSubBalances();
        var USDCBals = await GetUSDCFuturesSubBalances();
        var CoinBals = await GetCoinFuturesSubBalances();
        USDTBals.AddRange(USDCBals);
        USDTBals.AddRange(CoinBals);

        return USDTBals;
    }

    public async Task<List<Bitget_Subaccount_Futures_Balances>> GetUSDTFuturesSubBalances()
    {
        QueryParameters qp = new QueryParameters();
        // Futures balances of sub-accounts for one product type.
        qp.EndPoint = "/api/v2/mix/account/sub-account-assets";
        qp.PerformAuthentication = true;
        // This line also adds the endpoint rate-limit topic after the productType parameter.
        qp.Parameters.Add("productType", "USDT-FUTURES");        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Subaccount_Futures_Balances>>>(qp);
        // Tags the assets inside each sub-account entry, not the entries themselves, with the
        // USDT-margined kind; no RequestTime is set here, unlike the main-account getters.
        foreach (var balance in t.Result.Data)
        {
            balance.AssetsList.ForEach(x =>
            {
                x.InstrumentType = ExchangeInstrumentKind.USDTMarginedFuture;
            });
        }
        return t.Result.Data;
    }

    public async Task<List<Bitget_Subaccount_Futures_Balances>> GetUSDCFuturesSubBalances()
    {
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/account/sub-account-assets";
        qp.PerformAuthentication = true;
        // Same request with productType "USDC-FUTURES".
        qp.Parameters.Add("productType", "USDC-FUTURES");       
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Subaccount_Futures_Balances>>>(qp);
        // Each sub-account's asset list gets the USDC future kind.
        foreach (var balance in t.Result.Data)
        {
            balance.AssetsList.ForEach(x =>
            {
                x.InstrumentType = ExchangeInstrumentKind.USDCFuture;
            });
        }
        return t.Result.Data;
    }

    public async Task<List<Bitget_Subaccount_Futures_Balances>> GetCoinFuturesSubBalances()
    {
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/account/sub-account-assets";
        qp.PerformAuthentication = true;
        // Same request with productType "COIN-FUTURES".
        qp.Parameters.Add("productType", "COIN-FUTURES");      
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Subaccount_Futures_Balances>>>(qp);
        // Each sub-account's asset list gets the coin-margined kind.
        foreach (var balance in t.Result.Data)
        {
            balance.AssetsList.ForEach(x =>
            {
                x.InstrumentType = ExchangeInstrumentKind.CoinMarginedFuture;
            });
        }
        return t.Result.Data;
    }

    public async Task<List<Bitget_Futures_Position>> GetUSDTFuturesPositions()
    {
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/position/all-position";
        // All open USDT-margined positions, filtered by margin coin and product type.
        qp.Parameters.Add("marginCoin", "USDT");
        qp.Parameters.Add("productType", "USDT-FUTURES");
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Futures_Position>>>(qp);
        var positions = t.Result.Data;
        
        // When Data is null nothing is tagged and the fallback below is returned instead.
        positions?.ForEach(x => x.ExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture);
        // The fallback is a one-item list holding a blank position with the default instrument
        // kind, so callers never receive null; an empty list from the exchange is returned as is.
        return positions ?? new List<Bitget_Futures_Position> { new Bitget_Futures_Position() };
    }

    public async Task<List<Bitget_Futures_Position>> GetUSDCFuturesPositions()
    {
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/position/all-position";
        // USDC positions use "USDC" as margin coin.
        qp.Parameters.Add("marginCoin", "USDC");
        qp.Parameters.Add("productType", "USDC-FUTURES");
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Futures_Position>>>(qp);
        var postions = t.Result.Data;
      
        // Same null handling as the USDT getter: tag when present, otherwise one blank position.
        postions?.ForEach(x => x.ExchangeInstrumentKind = ExchangeInstrumentKind.USDCFuture);
        return postions ?? new List<Bitget_Futures_Position> { new Bitget_Futures_Position() };
    }

    public async Task<List<Bitget_Futures_Position>> GetCoinFuturesPositions()
    {
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/position/all-position";
        // Coin-margined positions are requested without a marginCoin filter; only productType is
        // sent.
        qp.Parameters.Add("productType", "COIN-FUTURES");
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Futures_Position>>>(qp);
        var postions = t.Result.Data;

        // Tagged with the coin-margined kind when Data is present.
        postions?.ForEach(x => x.ExchangeInstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture);
        return postions ?? new List<Bitget_Futures_Position> { new Bitget_Futures_Position() };
    }


    //Orders
    public async Task<List<Bitget_Order_Base>> GetAllOpenSpotOrders()
    {
        // Two sequential requests to the unfilled-orders endpoint: plain orders, then those
        // selected by the tpslType filter.
        List<Bitget_Order_Base> orders = new List<Bitget_Order_Base>();
        var simple_orders = await GetSpotOrders();
        var tpsl_orders = await GetSpotTPSLOrders();
        // Only the plain orders are marked as REST-sourced; the TP/SL list is appended as
        // received, after them.
        foreach (var order in simple_orders)
        {
            order.FromSocketOrRest = "rest";
        }
        if (simple_orders.Count > 0)
        {
            orders.AddRange(simple_orders);
        }
        orders.AddRange(tpsl_orders);
        return orders;
    }

    public async Task<List<Bitget_Futures_Order>> GetAllOpenFuturesOrders()
    {
        // Define the list of all order getter methods
        var orderTasks = new List<Task<List<Bitget_Futures_Order>>>
        {
            GetUSDTFuturesOrders(),
            GetUSDCFuturesOrders(),
            GetCoinFuturesOrders()
        };

        // After all three finish, only tasks that completed successfully contribute.
        await Task.WhenAll(orderTasks).WithAggregatedExceptions();
        var successTasks = orderTasks.Where(t => t.IsCompletedSuccessfully);
        // Results are flattened in list order: USDT, then USDC, then coin orders.
        return successTasks.SelectMany(t => t.Result).ToList();
    }

    public async Task<List<Bitget_Futures_Order>> GetAllOpenFuturesTriggerOrders()
    {
        // All nine trigger getters, three plan types for each of three product types, are invoked
        // while this list is built.
        var orderTasks = new List<Task<List<Bitget_Futures_Order>>>
            {
                GetUSDTFuturesLimitTriggerOrders(),
                GetUSDTFuturesTpSlTriggerOrders(),
                GetUSDTFuturesTrailingStopTriggerOrders(),
                GetUSDCFuturesLimitTriggerOrders(),
                GetUSDCFuturesTpSlTriggerOrders(),
                GetUSDCFuturesTrailingStopTriggerOrders(),
                GetCoinFuturesLimitTriggerOrders(),
                GetCoinFuturesTpSlTriggerOrders(),
                GetCoinFuturesTrailingStopTriggerOrders()
            };

        var results = new List<Bitget_Futures_Order>();

        // Batch(1) gives one task per batch, so the loop awaits them one after another, keeps
        // successful results in list order and pauses 200 ms after each; nine tasks add at least
        // 1.8 seconds of delay.
        foreach (var batch in orderTasks.Batch(1))
        {
            var batchTasks = batch.ToList();
            await Task.WhenAll(batchTasks).WithAggregatedExceptions();
            var successfulTasks = batchTasks.Where(t => t.IsCompletedSuccessfully);
            results.AddRange(successfulTasks.SelectMany(t => t.Result));

            await Task.Delay(200);
        }
        return results;
    }

    public async Task<List<Bitget_Order_Base>> GetSpotOrders()
    {
        QueryParameters qp = new QueryParameters();
        // Plain open spot orders; the same endpoint without the tpslType filter used by
        // GetSpotTPSLOrders.
        qp.EndPoint = "/api/v2/spot/trade/unfilled-orders";
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Order_Base>>>(qp);
        return t.Result.Data;
    }

    public async Task<List<Bitget_Order_Base>> GetSpotTriggerOrders(string symbol)
    {
        QueryParameters qp = new QueryParameters();
        // Unlike the other spot order getters, this one needs a symbol and unwraps the order list
        // from a plan-order container object.
        qp.EndPoint = "/api/v2/spot/trade/current-plan-order";
        qp.Parameters.Add("symbol", symbol);
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Spot_Plan_Orders_Base>>(qp);
        return t.Result.Data.OrderList;
    }

    public async Task<List<Bitget_Order_Base>> GetSpotTPSLOrders()
    {
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/spot/trade/unfilled-orders";
        // The tpslType parameter selects TP/SL orders from the unfilled-orders endpoint.
        qp.Parameters.Add("tpslType", "tpsl");
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Order_Base>>>(qp);
        return t.Result.Data;
    }

    //getters
    public async Task<List<Bitget_Futures_Order>> GetUSDTFuturesOrders()
    {
        // Pending USDT-margined futures orders, gathered over as many pages as needed.
        var qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-pending";
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.Parameters.Add("productType", "USDT-FUTURES");
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var orders = new List<Bitget_Futures_Order>();
        var batch = new List<Bitget_Futures_Order>();
        // Pages are fetched while the previous page held more than 99 orders. Example: replies of
        // 100, 100 and 37 orders give three requests and 237 orders; a first page of 37 stops
        // after one request.
        do
        {
            var b = await Requestor.Query<Bitget_Query_Response_Base<Bitget_USDTFutures_Order_Repsonse>>(qp);
            // A null Orders field counts as an empty page: nothing is added and the loop ends.
            batch = b.Result.Data.Orders ?? new();
            orders.AddRange(batch);

            if (batch.Count > 0)
            {
                var last = batch.Last().OrderId;
                // AddOrOverride replaces the cursor on the reused parameters, so each further
                // request asks for ids below the last order of the previous page.
                qp.Parameters.AddOrOverride("idLessThan", last);
            }

        } while (batch.Count > 99);

        // The instrument kind is resolved once and applied after all pages are gathered.
        var instrumentType = GetInstrumentType("USDT-FUTURES");
        orders.ForEach(o =>
        {
            o.InstrumentType = instrumentType;
        });

        return orders;
    }

    public async Task<List<Bitget_Futures_Order>> GetUSDCFuturesOrders()
    {
        // USDC pending orders. The paging loop matches GetUSDTFuturesOrders and the reply is read
        // into the same response type.
        var qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-pending";
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.Parameters.Add("productType", "USDC-FUTURES");
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var orders = new List<Bitget_Futures_Order>();
        var batch = new List<Bitget_Futures_Order>();
        do
        {
            var b = await Requestor.Query<Bitget_Query_Response_Base<Bitget_USDTFutures_Order_Repsonse>>(qp);
            // Null page treated as empty, ending the loop.
            batch = b.Result.Data.Orders ?? new();
            orders.AddRange(batch);

            if (batch.Count > 0)
            {
                var last = batch.Last().OrderId;
                // Cursor moves to the last order id of this page.
                qp.Parameters.AddOrOverride("idLessThan", last);
            }

        } while (batch.Count > 99);

        // All collected orders receive the USDC future kind.
        var instrumentType = GetInstrumentType("USDC-FUTURES");
        orders.ForEach(o =>
        {
            o.InstrumentType = instrumentType;
        });

        return orders;
    }

    public async Task<List<Bitget_Futures_Order>> GetCoinFuturesOrders()
    {
        // Coin-margined pending orders with the same paging loop and response type.
        var qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-pending";
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.Parameters.Add("productType", "COIN-FUTURES");
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var orders = new List<Bitget_Futures_Order>();
        var batch = new List<Bitget_Futures_Order>();
        do
        {
            var b = await Requestor.Query<Bitget_Query_Response_Base<Bitget_USDTFutures_Order_Repsonse>>(qp);
            // Null page treated as empty, ending the loop.
            batch = b.Result.Data.Orders ?? new();
            orders.AddRange(batch);

            if (batch.Count > 0)
            {
                var last = batch.Last().OrderId;
                // Cursor moves to the last order id of this page.
                qp.Parameters.AddOrOverride("idLessThan", last);
            }

        } while (batch.Count > 99);

        // All collected orders receive the coin-margined kind.
        var instrumentType = GetInstrumentType("COIN-FUTURES");
        orders.ForEach(o =>
        {
            o.InstrumentType = instrumentType;
        });

        return orders;
    }

    //Trigger Orders - Limit and TP/SL
    public async Task<List<Bitget_Futures_Order>> GetUSDTFuturesLimitTriggerOrders()
    {
        // Single request with no idLessThan paging, unlike the pending-order getters.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-plan-pending";
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.Parameters.Add("planType", "normal_plan");
        qp.Parameters.Add("productType", "USDT-FUTURES");
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_USDTFutures_Order_Repsonse>>(qp);
        var orders = t.Result.Data.Orders ?? new();
        // TriggerType is set to the planType just requested, so later code can tell which of the
        // three plan lists an order came from; a null Orders list yields an empty list.
        orders.ForEach(o =>
        {
            o.InstrumentType = GetInstrumentType("USDT-FUTURES");
            o.TriggerType = "normal_plan";
        });

        return orders;
    }

    public async Task<List<Bitget_Futures_Order>> GetUSDTFuturesTpSlTriggerOrders()
    {
        // USDT take-profit and stop-loss plan orders.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-plan-pending";
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.Parameters.Add("planType", "profit_loss");
        qp.Parameters.Add("productType", "USDT-FUTURES");
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_USDTFutures_Order_Repsonse>>(qp);
        var orders = t.Result.Data.Orders ?? new();
        // Marked with TriggerType "profit_loss".
        orders.ForEach(o =>
        {
            o.InstrumentType = GetInstrumentType("USDT-FUTURES");
            o.TriggerType = "profit_loss";
        });

        return orders;
    }

    public async Task<List<Bitget_Futures_Order>> GetUSDTFuturesTrailingStopTriggerOrders()
    {
        // USDT trailing-stop plan orders.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-plan-pending";
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.Parameters.Add("planType", "track_plan");
        qp.Parameters.Add("productType", "USDT-FUTURES");
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_USDTFutures_Order_Repsonse>>(qp);
        var orders = t.Result.Data.Orders ?? new();
        // Marked with TriggerType "track_plan".
        orders.ForEach(o =>
        {
            o.InstrumentType = GetInstrumentType("USDT-FUTURES");
            o.TriggerType = "track_plan";
        });

        return orders;
    }

    public async Task<List<Bitget_Futures_Order>> GetUSDCFuturesLimitTriggerOrders()
    {
        // USDC limit trigger orders, one page.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-plan-pending";
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.Parameters.Add("planType", "normal_plan");
        qp.Parameters.Add("productType", "USDC-FUTURES");
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_USDTFutures_Order_Repsonse>>(qp);
        var orders = t.Result.Data.Orders ?? new();
        // Tagged with the USDC kind and TriggerType "normal_plan".
        orders.ForEach(o =>
        {
            o.InstrumentType = GetInstrumentType("USDC-FUTURES");
            o.TriggerType = "normal_plan";
        });

        return orders;
    }

    public async Task<List<Bitget_Futures_Order>> GetUSDCFuturesTpSlTriggerOrders()
    {
        // USDC TP/SL plan orders.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-plan-pending";
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.Parameters.Add("planType", "profit_loss");
        qp.Parameters.Add("productType", "USDC-FUTURES");
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_USDTFutures_Order_Repsonse>>(qp);
        var orders = t.Result.Data.Orders ?? new();
        // Tagged with the USDC kind and TriggerType "profit_loss".
        orders.ForEach(o =>
        {
            o.InstrumentType = GetInstrumentType("USDC-FUTURES");
            o.TriggerType = "profit_loss";
        });

        return orders;
    }

    public async Task<List<Bitget_Futures_Order>> GetUSDCFuturesTrailingStopTriggerOrders()
    {
        // USDC trailing-stop plan orders.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-plan-pending";
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.Parameters.Add("planType", "track_plan");
        qp.Parameters.Add("productType", "USDC-FUTURES");
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_USDTFutures_Order_Repsonse>>(qp);
        var orders = t.Result.Data.Orders ?? new();
        // Tagged with the USDC kind and TriggerType "track_plan".
        orders.ForEach(o =>
        {
            o.InstrumentType = GetInstrumentType("USDC-FUTURES");
            o.TriggerType = "track_plan";
        });

        return orders;
    }

    public async Task<List<Bitget_Futures_Order>> GetCoinFuturesLimitTriggerOrders()
    {
        // Coin-margined limit trigger orders.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-plan-pending";
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.Parameters.Add("planType", "normal_plan");
        qp.Parameters.Add("productType", "COIN-FUTURES");
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_USDTFutures_Order_Repsonse>>(qp);
        var orders = t.Result.Data.Orders ?? new();
        // Tagged with the coin-margined kind and TriggerType "normal_plan".
        orders.ForEach(o =>
        {
            o.InstrumentType = GetInstrumentType("COIN-FUTURES");
            o.TriggerType = "normal_plan";
        });

        return orders;
    }

    public async Task<List<Bitget_Futures_Order>> GetCoinFuturesTpSlTriggerOrders()
    {
        // Coin-margined TP/SL plan orders.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-plan-pending";
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.Parameters.Add("planType", "profit_loss");
        qp.Parameters.Add("productType", "COIN-FUTURES");
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_USDTFutures_Order_Repsonse>>(qp);
        var orders = t.Result.Data.Orders ?? new();
        // Tagged with the coin-margined kind and TriggerType "profit_loss".
        orders.ForEach(o =>
        {
            o.InstrumentType = GetInstrumentType("COIN-FUTURES");
            o.TriggerType = "profit_loss";
        });

        return orders;
    }

    public async Task<List<Bitget_Futures_Order>> GetCoinFuturesTrailingStopTriggerOrders()
    {
        // Coin-margined trailing-stop plan orders.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-plan-pending";
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.Parameters.Add("planType", "track_plan");
        qp.Parameters.Add("productType", "COIN-FUTURES");
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_USDTFutures_Order_Repsonse>>(qp);
        var orders = t.Result.Data.Orders ?? new();
        // Tagged with the coin-margined kind and TriggerType "track_plan".
        orders.ForEach(o =>
        {
            o.InstrumentType = GetInstrumentType("COIN-FUTURES");
            o.TriggerType = "track_plan";
        });

        return orders;
    }

    public async Task<Bitget_Order_Base> QuerySpotOrder(string clientOid, string orderId)
    {
        // Looks up one spot order; both clientOid and orderId are added to the query.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/spot/trade/orderInfo";
        qp.PerformAuthentication = true;
        qp.Parameters.Add("clientOid", clientOid);
        qp.Parameters.Add("orderId", orderId);
        qp.Method = HttpMethod.Get;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Order_Base>>>(qp);
        // The first order in the reply is used.
        var order = t.Result.Data.FirstOrDefault();
        // No order in the reply is taken to mean the order is gone: a placeholder carrying the
        // requested ids and status "canceled" is returned, so the caller receives a non-null
        // order. The futures trigger placeholders below spell the status "cancelled".
        if (order == null)
        {
            order = new Bitget_Order_Base();
            order.OrderId = orderId;
            order.ClientOid = clientOid;
            order.Status = "canceled";
        }

        // Both real and placeholder results are marked as REST-sourced.
        order.FromSocketOrRest = "rest";
        return order;
    }

    public async Task<Bitget_Futures_Order> QueryUSDTFuturesOrder(string symbol, string orderId)
    {
        // Looks up one USDT futures order by exchange id and tags it with the USDT-margined kind;
        // Data is used directly.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/detail";
        qp.PerformAuthentication = true;
        qp.Parameters.Add("orderId", orderId);
        qp.Parameters.Add("productType", "USDT-FUTURES");
        qp.Parameters.Add("symbol", symbol);
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });
        qp.Method = HttpMethod.Get;

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Futures_Order>>(qp);
        var order = t.Result.Data;
        order.InstrumentType = GetInstrumentType("USDT-FUTURES");
        return order;
    }

    public async Task<Bitget_Futures_Order> QueryUSDCFuturesOrder(string symbol, string orderId)
    {
        // USDC version of the order-detail lookup.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/detail";
        qp.PerformAuthentication = true;
        qp.Parameters.Add("orderId", orderId);
        qp.Parameters.Add("productType", "USDC-FUTURES");
        qp.Parameters.Add("symbol", symbol);
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        qp.Method = HttpMethod.Get;

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Futures_Order>>(qp);
        var order = t.Result.Data;
        order.InstrumentType = GetInstrumentType("USDC-FUTURES");
        return order;
    }

    public async Task<Bitget_Futures_Order> QueryCoinFuturesOrder(string symbol, string orderId)
    {
        // Coin-margined version of the order-detail lookup.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/detail";
        qp.PerformAuthentication = true;
        qp.Parameters.Add("orderId", orderId);
        qp.Parameters.Add("productType", "COIN-FUTURES");
        qp.Parameters.Add("symbol", symbol);
        qp.Method = HttpMethod.Get;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Futures_Order>>(qp);
        var order = t.Result.Data;
        order.InstrumentType = GetInstrumentType("COIN-FUTURES");
        return order;
    }

    public async Task<Bitget_Futures_Order> QueryUSDTFuturesOrderByCoid(string symbol, string clientOid)
    {
        // Detail lookup by client order id; PlaceFuturesOrder calls it when placement returned
        // only a client id.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/detail";
        qp.PerformAuthentication = true;
        qp.Parameters.Add("clientOid", clientOid);
        qp.Parameters.Add("productType", "USDT-FUTURES");
        qp.Parameters.Add("symbol", symbol);
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });
        qp.Method = HttpMethod.Get;

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Futures_Order>>(qp);
        var order = t.Result.Data;
        order.InstrumentType = GetInstrumentType("USDT-FUTURES");
        return order;
    }

    public async Task<Bitget_Futures_Order> QueryUSDCFuturesOrderByCoid(string symbol, string clientOid)
    {
        // USDC lookup by client order id.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/detail";
        qp.PerformAuthentication = true;
        qp.Parameters.Add("clientOid", clientOid);
        qp.Parameters.Add("productType", "USDC-FUTURES");
        qp.Parameters.Add("symbol", symbol);
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });
        qp.Method = HttpMethod.Get;

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Futures_Order>>(qp);
        var order = t.Result.Data;
        order.InstrumentType = GetInstrumentType("USDC-FUTURES");
        return order;
    }

    public async Task<Bitget_Futures_Order> QueryCoinFuturesOrderByCoid(string symbol, string clientOid)
    {
        // Coin-margined lookup by client order id.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/detail";
        qp.PerformAuthentication = true;
        qp.Parameters.Add("clientOid", clientOid);
        qp.Parameters.Add("productType", "COIN-FUTURES");
        qp.Parameters.Add("symbol", symbol);
        qp.Method = HttpMethod.Get;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Futures_Order>>(qp);
        var order = t.Result.Data;
        order.InstrumentType = GetInstrumentType("COIN-FUTURES");
        return order;
    }


    /// <summary>
    /// Finds one pending USDT normal_plan order by id; a found order is tagged with its kind and
    /// flagged IsTrigger.
    /// </summary>
    public async Task<Bitget_Futures_Order> QueryUSDTFuturesLimitTriggerOrder(string symbol, string orderId)
    {
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-plan-pending";
        qp.PerformAuthentication = true;
        qp.Parameters.Add("orderId", orderId);
        qp.Parameters.Add("planType", "normal_plan");
        qp.Parameters.Add("productType", "USDT-FUTURES");
        qp.Method = HttpMethod.Get;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_USDTFutures_Order_Repsonse>>(qp);
        var order = t.Result.Data.Orders?.FirstOrDefault();
        // The reply wraps the matching pending orders in a list, as the list getters read it. No
        // entry (or one without PlanType) means the order is no longer pending, so a cancelled
        // placeholder carrying the requested id and plan type is returned instead.
        if (order?.PlanType == null)
        {
            return new Bitget_Futures_Order() { Status = "cancelled", InstrumentType = ExchangeInstrumentKind.USDTMarginedFuture, OrderId = orderId, PlanType = "normal_plan" };
        }
        order.InstrumentType = GetInstrumentType("USDT-FUTURES");
        // IsTrigger is set only on orders actually found; the placeholder above leaves it at its
        // default.
        order.IsTrigger = true;
        return order;
    }

    public async Task<Bitget_Futures_Order> QueryUSDTFuturesTpSlTriggerOrder(string symbol, string orderId)
    {
        // Same lookup for a USDT TP/SL plan order.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-plan-pending";
        qp.PerformAuthentication = true;
        qp.Parameters.Add("orderId", orderId);
        qp.Parameters.Add("planType", "profit_loss");
        qp.Parameters.Add("productType", "USDT-FUTURES");
        qp.Method = HttpMethod.Get;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_USDTFutures_Order_Repsonse>>(qp);
        var order = t.Result.Data.Orders?.FirstOrDefault();
        // Missing order or missing PlanType returns the cancelled placeholder, here with PlanType
        // "profit_loss".
        if (order?.PlanType == null)
        {
            return new Bitget_Futures_Order() { Status = "cancelled", InstrumentType = ExchangeInstrumentKind.USDTMarginedFuture, OrderId = orderId, PlanType = "profit_loss" };
        }
        order.InstrumentType = GetInstrumentType("USDT-FUTURES");
        order.IsTrigger = true;
        return order;
    }

    public async Task<Bitget_Futures_Order> QueryUSDTFuturesTrailingTriggerOrder(string symbol, string orderId)
    {
        // Same lookup for a USDT trailing-stop plan order.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-plan-pending";
        qp.PerformAuthentication = true;
        qp.Parameters.Add("orderId", orderId);
        qp.Parameters.Add("planType", "track_plan");
        qp.Parameters.Add("productType", "USDT-FUTURES");
        qp.Method = HttpMethod.Get;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_USDTFutures_Order_Repsonse>>(qp);
        var order = t.Result.Data.Orders?.FirstOrDefault();
        // Placeholder carries PlanType "track_plan" and the USDT-margined kind.
        if (order?.PlanType == null)
        {
            return new Bitget_Futures_Order() { Status = "cancelled", InstrumentType = ExchangeInstrumentKind.USDTMarginedFuture, OrderId = orderId, PlanType = "track_plan" };
        }
        order.InstrumentType = GetInstrumentType("USDT-FUTURES");
        order.IsTrigger = true;
        return order;
    }

    public async Task<Bitget_Futures_Order> QueryUSDCFuturesLimitTriggerOrder(string symbol, string orderId)
    {
        // USDC limit trigger lookup.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-plan-pending";
        qp.PerformAuthentication = true;
        qp.Parameters.Add("orderId", orderId);
        qp.Parameters.Add("planType", "normal_plan");
        qp.Parameters.Add("productType", "USDC-FUTURES");
        qp.Method = HttpMethod.Get;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_USDTFutures_Order_Repsonse>>(qp);
        var order = t.Result.Data.Orders?.FirstOrDefault();
        // Placeholder carries the USDC kind and PlanType "normal_plan".
        if (order?.PlanType == null)
        {
            return new Bitget_Futures_Order() { Status = "cancelled", InstrumentType = ExchangeInstrumentKind.USDCFuture, OrderId = orderId, PlanType = "normal_plan" };
        }
        order.InstrumentType = GetInstrumentType("USDC-FUTURES");
        order.IsTrigger = true;
        return order;
    }

    public async Task<Bitget_Futures_Order> QueryUSDCFuturesTpSlTriggerOrder(string symbol, string orderId)
    {
        // USDC TP/SL trigger lookup.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-plan-pending";
        qp.PerformAuthentication = true;
        qp.Parameters.Add("orderId", orderId);
        qp.Parameters.Add("planType", "profit_loss");
        qp.Parameters.Add("productType", "USDC-FUTURES");
        qp.Method = HttpMethod.Get;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_USDTFutures_Order_Repsonse>>(qp);
        var order = t.Result.Data.Orders?.FirstOrDefault();
        // Placeholder carries the USDC kind and PlanType "profit_loss".
        if (order?.PlanType == null)
        {
            return new Bitget_Futures_Order() { Status = "cancelled", InstrumentType = ExchangeInstrumentKind.USDCFuture, OrderId = orderId, PlanType = "profit_loss" };
        }
        order.InstrumentType = GetInstrumentType("USDC-FUTURES");
        order.IsTrigger = true;
        return order;
    }

    public async Task<Bitget_Futures_Order> QueryUSDCFuturesTrailingTriggerOrder(string symbol, string orderId)
    {
        // USDC trailing-stop trigger lookup.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-plan-pending";
        qp.PerformAuthentication = true;
        qp.Parameters.Add("orderId", orderId);
        qp.Parameters.Add("planType", "track_plan");
        qp.Parameters.Add("productType", "USDC-FUTURES");
        qp.Method = HttpMethod.Get;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_USDTFutures_Order_Repsonse>>(qp);
        var order = t.Result.Data.Orders?.FirstOrDefault();
        // Placeholder carries the USDC kind and PlanType "track_plan".
        if (order?.PlanType == null)
        {
            return new Bitget_Futures_Order() { Status = "cancelled", InstrumentType = ExchangeInstrumentKind.USDCFuture, OrderId = orderId, PlanType = "track_plan" };
        }
        order.InstrumentType = GetInstrumentType("USDC-FUTURES");
        order.IsTrigger = true;
        return order;
    }

    public async Task<Bitget_Futures_Order> QueryCoinFuturesLimitTriggerOrder(string symbol, string orderId)
    {
        // Coin-margined limit trigger lookup.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-plan-pending";
        qp.PerformAuthentication = true;
        qp.Parameters.Add("orderId", orderId);
        qp.Parameters.Add("planType", "normal_plan");
        qp.Parameters.Add("productType", "COIN-FUTURES");
        qp.Method = HttpMethod.Get;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_USDTFutures_Order_Repsonse>>(qp);
        var order = t.Result.Data.Orders?.FirstOrDefault();
        // Placeholder carries the coin-margined kind and PlanType "normal_plan".
        if (order?.PlanType == null)
        {
            return new Bitget_Futures_Order() { Status = "cancelled", InstrumentType = ExchangeInstrumentKind.CoinMarginedFuture, OrderId = orderId, PlanType = "normal_plan" };
        }
        order.InstrumentType = GetInstrumentType("COIN-FUTURES");
        order.IsTrigger = true;
        return order;
    }

    public async Task<Bitget_Futures_Order> QueryCoinFuturesTpSlTriggerOrder(string symbol, string orderId)
    {
        // Coin-margined TP/SL trigger lookup.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-plan-pending";
        qp.PerformAuthentication = true;
        qp.Parameters.Add("orderId", orderId);
        qp.Parameters.Add("planType", "profit_loss");
        qp.Parameters.Add("productType", "COIN-FUTURES");
        qp.Method = HttpMethod.Get;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_USDTFutures_Order_Repsonse>>(qp);
        var order = t.Result.Data.Orders?.FirstOrDefault();
        // Placeholder carries the coin-margined kind and PlanType "profit_loss".
        if (order?.PlanType == null)
        {
            return new Bitget_Futures_Order() { Status = "cancelled", InstrumentType = ExchangeInstrumentKind.CoinMarginedFuture, OrderId = orderId, PlanType = "profit_loss" };
        }
        order.InstrumentType = GetInstrumentType("COIN-FUTURES");
        order.IsTrigger = true;
        return order;
    }

    public async Task<Bitget_Futures_Order> QueryCoinFuturesTrailingTriggerOrder(string symbol, string orderId)
    {
        // Coin-margined trailing-stop trigger lookup.
        QueryParameters qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-plan-pending";
        qp.PerformAuthentication = true;
        qp.Parameters.Add("orderId", orderId);
        qp.Parameters.Add("planType", "track_plan");
        qp.Parameters.Add("productType", "COIN-FUTURES");
        qp.Method = HttpMethod.Get;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_USDTFutures_Order_Repsonse>>(qp);
        var order = t.Result.Data.Orders?.FirstOrDefault();
        // Placeholder carries the coin-margined kind and PlanType "track_plan".
        if (order?.PlanType == null)
        {
            return new Bitget_Futures_Order() { Status = "cancelled", InstrumentType = ExchangeInstrumentKind.CoinMarginedFuture, OrderId = orderId, PlanType = "track_plan" };
        }
        order.InstrumentType = GetInstrumentType("COIN-FUTURES");
        order.IsTrigger = true;
        return order;
    }
    //Socket Handling

    public async Task HandleSpotSocketMessage(string channel, string message, string instType)
    {
        // Dispatches a spot push by channel name. Spot data gets no instrument tagging here; each
        // case deserializes with the spot socket and passes Data to the matching registry's
        // callbacks.
        switch (channel)
        {
            case "account":
                {
                    // Spot balance pushes are forwarded as received, without the RequestTime
                    // stamping done for futures balances.
                    var pmsg = _bitgetSpotPrivateBosSocket.DeserializeObject<Bitget_WebSocket_Response_With_Data<List<Bitget_Spot_Balance>>>(message);
                    await NotifyChanges(_accountSpotChannelSubscribers.Keys.ToList(), pmsg.Data);
                    break;
                }
            case "positions":
                {
                    // Spot positions go to their own registry; no subscribe method in this class
                    // adds callbacks to it.
                    var pmsg = _bitgetSpotPrivateBosSocket.DeserializeObject<Bitget_WebSocket_Response_With_Data<List<Bitget_Spot_Position>>>(message);
                    await NotifyChanges(_positionsSpotChannelSubscribers.Keys.ToList(), pmsg.Data);
                    break;
                }
            case "fill":
                {
                    var pmsg = _bitgetSpotPrivateBosSocket.DeserializeObject<Bitget_WebSocket_Response_With_Data<List<Bitget_Fill>>>(message);
                    await NotifyChanges(_fillsSpotChannelSubscribers.Keys.ToList(), pmsg.Data);
                    break;
                }
            // Plain, trigger and advanced algo order channels all deserialize to the same order
            // type and go to the single spot orders registry, matching
            // SubscribeToSpotOrdersChannel, which opens both the orders and trigger channels.
            case "orders":
            case "orders-algo":
            case "algo-advance":
                {
                    var pmsg = _bitgetSpotPrivateBosSocket.DeserializeObject<Bitget_WebSocket_Response_With_Data<List<Bitget_Order_Base>>>(message);
                    await NotifyChanges(_ordersSpotChannelSubscribers.Keys.ToList(), pmsg.Data);
                    break;
                }
            default:
                {
                    // Any other channel is only logged together with its raw message text.
                    await Logger.Info($"{ExchangeName} received message with channel: '{channel}' and message: {message}");
                    break;
                }
        }
    }

    public async Task HandleFuturesSocketMessage(string channel, string message, string instType)
    {
        // Dispatches a derivatives push. instType carries the product type string of the push and
        // is used to tag every item.
        switch (channel)
        {
            case "account":
                {
                    var info =_bitgetUSDTFuturesPrivateBosSocket.DeserializeObject<Bitget_WebSocket_Response_With_Data<List<Bitget_Futures_Balance>>>(message);
                    info.Data.ForEach(x => {
                        // GetInstrumentType throws NotImplementedException for anything other than
                        // the three futures product types, which ends the handler before
                        // subscribers are notified.
                        x.InstrumentType = GetInstrumentType(instType);
                        // The push's Timestamp fills RequestTime, the same field the REST balance
                        // getters fill from the reply.
                        x.RequestTime = info.Timestamp;
                    });
                    await NotifyChanges(_accountDerivativeChannelSubscribers.Keys.ToList(), info.Data);
                    break;
                }
            case "positions":
                {
                    var pmsg = _bitgetUSDTFuturesPrivateBosSocket.DeserializeObject<Bitget_WebSocket_Response_With_Data<List<Bitget_Futures_Position>>>(message);
                    pmsg.Data.ForEach(x => { x.ExchangeInstrumentKind = GetInstrumentType(instType); });
                    // An empty positions push becomes one blank position carrying the product
                    // kind, the same single-placeholder shape the REST position getters return, so
                    // subscribers still receive an item naming the product type the empty update
                    // belongs to.
                    if(pmsg.Data.Count == 0)
                    {
                        pmsg.Data.Add(new Bitget_Futures_Position() { ExchangeInstrumentKind = GetInstrumentType(instType) });
                    }
                    await NotifyChanges(_positionsDerivativeChannelSubscribers.Keys.ToList(), pmsg.Data);
                    break;
                }
            case "fill":
                {
                    var pmsg = _bitgetUSDTFuturesPrivateBosSocket.DeserializeObject<Bitget_WebSocket_Response_With_Data<List<Bitget_Fill>>>(message);
                    // Fills are tagged with the product kind before delivery.
                    pmsg.Data.ForEach(x => { x.InstrumentType = GetInstrumentType(instType); });
                    await NotifyChanges(_fillsDerivativeChannelSubscribers.Keys.ToList(), pmsg.Data);
                    break;
                }
            // Plain and algo order channels share one handler and the derivatives orders registry.
            case "orders":
            case "orders-algo":
                {
                    var pmsg = _bitgetUSDTFuturesPrivateBosSocket.DeserializeObject<Bitget_WebSocket_Response_With_Data<List<Bitget_Futures_Order>>>(message);
                    // Each order gets the kind derived from instType.
                    pmsg.Data.ForEach(x => { x.InstrumentType = GetInstrumentType(instType); });
                    await NotifyChanges(_ordersDerivativeChannelSubscribers.Keys.ToList(), pmsg.Data);
                    break;
                }
            default:
                {
                    // Unknown channels are logged with the raw message.
                    await Logger.Info($"{ExchangeName} received message with channel: '{channel}' and message: {message}");
                    break;
                }
        }
    }
   

    /// <summary>
    /// Shared by both sockets: the event is re-raised with this exchange as sender, so listeners
    /// cannot tell from the arguments which socket raised it.
    /// </summary>
    private void _bitgetBosSocket_SWBPODone(object? sender, SWDataType e)
    {
        SWBPODone?.Invoke(this, e);
    }

    //history 

    public async override Task<Dictionary<string, List<object>>> GetHistoricalTrades(HistoricalTradesParams historicalTradesParams)
    {
        // Collects order history for spot and the three futures product types, in that order, into
        // a dictionary keyed "Spot", "USDT-Futures", "USDC-Futures" and "Coin-Futures"; each value
        // holds the orders boxed as object.
        var tradesByType = new Dictionary<string, List<object>>();

        // Dates become Unix-millisecond strings. new DateTimeOffset(DateTime) treats Local and
        // Unspecified kinds as local time, so the caller's DateTime kind shifts the queried
        // window.
        var orderHistoryParams = new Bitget_Historical_Order_Query_Parameters()
        {
            StartTime = new DateTimeOffset(historicalTradesParams.StartDate).ToUnixTimeMilliseconds().ToString(),
            EndTime = new DateTimeOffset(historicalTradesParams.EndDate).ToUnixTimeMilliseconds().ToString(),
            Symbol = "default"
        };

        var spotTrades = new List<object>();
        var usdtFuturesTrades = new List<object>();
        var usdcFuturesTrades = new List<object>();
        var coinFuturesTrades = new List<object>();

        // Counter drives progress feedback and is incremented before every page request, so
        // starting at 1 the first page reports 200 orders. It keeps climbing across all four kinds
        // rather than restarting for each.
        historicalTradesParams.Counter = 1;
        // maxRecursions of 500 allows up to 501 requests per kind; at 100 orders a page that is at
        // most 50,100 orders.
        var spotOrders = await GetHistorySpotOrders(orderHistoryParams, historicalTradesParams, 500);
        spotOrders.ForEach(x => spotTrades.Add(x));
        tradesByType.Add("Spot", spotTrades);

        // The recursive getters leave IdLessThan at the last cursor they used; clearing it before
        // each product type makes that type start from its first page.
        orderHistoryParams.IdLessThan = null;
        var usdtFuturesOrders = await GetHistoryFuturesOrders(orderHistoryParams, historicalTradesParams, "USDT-FUTURES", 500);
        usdtFuturesOrders.ForEach(x => usdtFuturesTrades.Add(x));
        tradesByType.Add("USDT-Futures", usdtFuturesTrades);

        orderHistoryParams.IdLessThan = null;
        var usdcFuturesOrders = await GetHistoryFuturesOrders(orderHistoryParams, historicalTradesParams, "USDC-FUTURES", 500);
        usdcFuturesOrders.ForEach(x => usdcFuturesTrades.Add(x));
        tradesByType.Add("USDC-Futures", usdcFuturesTrades);

        orderHistoryParams.IdLessThan = null;
        var coinFuturesOrders = await GetHistoryFuturesOrders(orderHistoryParams, historicalTradesParams, "COIN-FUTURES", 500);
        coinFuturesOrders.ForEach(x => coinFuturesTrades.Add(x));
        tradesByType.Add("Coin-Futures", coinFuturesTrades);

        return tradesByType;
    }

    private async Task<List<Bitget_Order_Fee_Detail_History>> GetHistorySpotOrders(Bitget_Historical_Order_Query_Parameters orderHistoryParams, HistoricalTradesParams historicalTradesParams, int maxRecursions, int currentRecursion = 0)
    {
        // Cancellation is checked once per page, so a cancelled run stops before the next request
        // with OperationCanceledException.
        if (historicalTradesParams.CancellationTokenSource.Token.IsCancellationRequested)
        {
            historicalTradesParams.CancellationTokenSource.Token.ThrowIfCancellationRequested();
        }
        // The feedback count is an estimate: it multiplies pages by 100 instead of counting the
        // orders actually received.
        historicalTradesParams.Counter = historicalTradesParams.Counter + 1;
        int ordersReturned = 100 * historicalTradesParams.Counter;
        historicalTradesParams.Feedback($"{ordersReturned} orders retrived", "50K limit per instrument kind");
        var qp = new QueryParameters();
        qp.EndPoint = "/api/v2/spot/trade/history-orders";
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        // Both time bounds are sent on every page; only the cursor changes between pages.
        qp.Parameters.Add("endTime", orderHistoryParams.EndTime);
        qp.Parameters.Add("startTime", orderHistoryParams.StartTime);

        // The first call has no cursor; later calls carry idLessThan from the previous page's last
        // order.
        if (!orderHistoryParams.IdLessThan.IsNullOrEmpty())
        {
            qp.Parameters.Add("idLessThan", orderHistoryParams.IdLessThan);
        }

        var t = await Requestor.Query<Bitget_Query_Response_Base<List<Bitget_Order_Fee_Detail_History>>>(qp);
        var orders = t.Result.Data;
        foreach (var p in orders)
        {
            // FeeDetail arrives as a JSON string inside each order and is parsed separately; an
            // empty string leaves FeeDetail unset.
            if (p.FeeDetailString != "")
            {
                p.FeeDetail = Requestor.DeserializeObject<Bitget_Fee_Detail>(p.FeeDetailString, qp);
            }
            p.InstrumentType = ExchangeInstrumentKind.Spot;
        }

        // A page of more than 99 orders triggers the next page: the cursor is written into the
        // shared parameters object, the next page is fetched recursively and appended. Example:
        // pages of 100, 100 and 42 give three calls and 242 orders.
        if (orders.Count > 99)
        {
            // currentRecursion counts pages fetched after the first one; once it reaches
            // maxRecursions, paging stops even if the last page was full.
            if (currentRecursion < maxRecursions)
            {
                currentRecursion++;
                orderHistoryParams.IdLessThan = orders.Last().OrderId;
                var incomingOrders = await GetHistorySpotOrders(orderHistoryParams, historicalTradesParams, maxRecursions, currentRecursion);
                orders.AddRange(incomingOrders); // Combine the results
            }
        }
        return orders;
    }

    private async Task<List<Bitget_Futures_Order>> GetHistoryFuturesOrders(Bitget_Historical_Order_Query_Parameters orderHistoryParams, HistoricalTradesParams historicalTradesParams, string productType, int maxRecursions, int currentRecursion = 0)
    {
        if (historicalTradesParams.CancellationTokenSource.Token.IsCancellationRequested)
        {
            historicalTradesParams.CancellationTokenSource.Token.ThrowIfCancellationRequested();
        }
        // Same progress counter as the spot history, still shared across all kinds.
        historicalTradesParams.Counter = historicalTradesParams.Counter + 1;
        int ordersReturned = 100 * historicalTradesParams.Counter;
        historicalTradesParams.Feedback($"{ordersReturned} orders retrived", "50K limit per instrument kind");

        var qp = new QueryParameters();
        qp.EndPoint = "/api/v2/mix/order/orders-history";
        qp.Method = HttpMethod.Get;
        qp.PerformAuthentication = true;
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = qp.EndPoint, Shared = false, Weight = 1 });
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Topic = "bitget-shared-topic", Shared = true, Weight = 1 });

        qp.Parameters.Add("endTime", orderHistoryParams.EndTime);
        qp.Parameters.Add("startTime", orderHistoryParams.StartTime);
        // productType selects which futures book the page comes from; all other parameters match
        // the spot history request.
        qp.Parameters.Add("productType", productType);

        if (!orderHistoryParams.IdLessThan.IsNullOrEmpty())
        {
            qp.Parameters.Add("idLessThan", orderHistoryParams.IdLessThan);
        }

        var t = await Requestor.Query<Bitget_Query_Response_Base<Bitget_Futures_History>>(qp);
        // Orders are read from the EntrustedList inside the reply's Data object.
        var orders = t.Result.Data.EntrustedList;
        // GetInstrumentType runs before the null check, so an unsupported productType throws even
        // when the reply holds no orders.
        var instType = GetInstrumentType(productType);
        // A null EntrustedList returns an empty list, which also ends the recursion for this
        // product type.
        if (orders == null)
        {
            return new List<Bitget_Futures_Order>();
        }
        foreach (var p in orders)
        {
            p.InstrumentType = instType;
        }

        // Same paging rule as the spot history: more than 99 orders and depth below the cap fetch
        // one more page.
        if (orders.Count > 99)
        {
            if (currentRecursion < maxRecursions)
            {
                currentRecursion++;
                // The cursor on the shared parameters object is left at this value, which is why
                // GetHistoricalTrades clears it before the next product type.
                orderHistoryParams.IdLessThan = orders.Last().OrderId;
                var incomingOrders = await GetHistoryFuturesOrders(orderHistoryParams, historicalTradesParams, productType, maxRecursions, currentRecursion);
                orders.AddRange(incomingOrders); // Combine the results
            }
        }
        return orders;
    }


    //helpers

    private ExchangeInstrumentKind GetInstrumentType(string productType)
    {
        // Maps the product-type strings to engine instrument kinds, for REST tags and for the
        // instType of futures socket pushes. Any other string, including null or an empty one,
        // throws NotImplementedException.
        switch (productType)
        {
            case "USDT-FUTURES":
                return ExchangeInstrumentKind.USDTMarginedFuture;
            case "USDC-FUTURES":
                return ExchangeInstrumentKind.USDCFuture;
            case "COIN-FUTURES":
                return ExchangeInstrumentKind.CoinMarginedFuture;
            default:
                throw new NotImplementedException($"Instrument type {productType} not implemented yet.");
        }
    }

    public override void Dispose()
    {
        // Clears the spot registries, then disposes the spot socket; the derivative registries and
        // socket follow in the same order.
        _accountSpotChannelSubscribers?.Clear();
        _positionsSpotChannelSubscribers?.Clear();
        _ordersSpotChannelSubscribers?.Clear();
        _fillsSpotChannelSubscribers?.Clear();
        // Null-conditional calls let Dispose run even if Init never created the sockets.
        _bitgetSpotPrivateBosSocket?.Dispose();
        _accountDerivativeChannelSubscribers?.Clear();
        _positionsDerivativeChannelSubscribers?.Clear();
        _ordersDerivativeChannelSubscribers?.Clear();
        _fillsDerivativeChannelSubscribers?.Clear();
        _bitgetUSDTFuturesPrivateBosSocket?.Dispose();
        // base.Dispose runs last, after this class has cleared its registries and disposed both
        // sockets.
        base.Dispose();
    }
}
