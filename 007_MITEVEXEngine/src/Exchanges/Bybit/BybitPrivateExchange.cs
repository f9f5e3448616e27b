/*
 * Wraps the authenticated side of the Bybit v5 API for one key. It offers REST calls for account
 * details, balances, positions, orders, transfers, margin and leverage settings and order history,
 * plus a private socket whose wallet, position, order and execution pushes are passed on to
 * registered callbacks. Init must run first: it reads key and account info to set the account-type
 * flags, then creates the socket and connects it while the requestor initialises. Each REST call
 * builds a QueryParameters with an endpoint and authentication on, passes it to Requestor.Query
 * and unwraps the nested Result; several loop on a page cursor or a time window. Subscriptions are
 * counted per stream, so a socket topic is subscribed when the first callback joins and
 * unsubscribed when the last one leaves.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System.Text;


namespace MITEVEX.Engine.Exchanges.Bybit;

/// <summary>
/// Holds the socket, the four subscriber tables and the account flags read from Bybit; Requestor,
/// Logger, _disposed and the error helpers it uses are inherited from PrivateExchangeBase.
/// </summary>
public class BybitPrivateExchange : PrivateExchangeBase
{
    /// <summary>
    /// Created in Init rather than in the constructor. The Subscribe methods call it without a null
    /// check, so Init must have completed before any of them is used. Dispose sets it back to null.
    /// </summary>
    BybitPrivateSocket _privateSocket;
    /// <summary>
    /// Assigned only in QueryAccountInfoAndUpdate, from the API key info, so it holds nothing
    /// useful before Init has run.
    /// </summary>
    public Bybit_ApiKey_Permissions Permissions;

    /// <summary>
    /// Only forwards its arguments to the base class; no network work happens here, so the flags
    /// and the socket stay unset until Init is awaited.
    /// </summary>
    public BybitPrivateExchange(Bob bob, HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage,
        SubWay subWay, SWFunnel sWFunnel) : base(bob, requestor, exchangeServicePackage, subWay, sWFunnel)
    {
    }

    /// <summary>
    /// Casts the inherited Requestor to the Bybit type to reach its Key; an InvalidCastException
    /// follows if a requestor of another type was passed to the constructor.
    /// </summary>
    BybitHttpRequestor BybitHttpRequestor => (BybitHttpRequestor)Requestor;
    /// <summary>
    /// Casts the requestor's sync context to the Bybit-specific type on every access; no value is
    /// cached.
    /// </summary>
    protected BybitSyncContext _bybitSync => (BybitSyncContext)Requestor.SyncContext;
    /// <summary>
    /// True only when the key info reports UnifiedMarginAccount equal to 1.
    /// </summary>
    public bool IsUnifiedMarginAccount { get; private set; } = false;
    /// <summary>
    /// UTA1 and UTA2 are read from the account info's UnifiedMarginStatus: 3 or 4 sets the first, 5
    /// or 6 the second, and any other status leaves both false.
    /// </summary>
    public bool IsUnifiedTradingAccount1 { get; private set; } = false;
    public bool IsUnifiedTradingAccount2 { get; private set; } = false;

    /// <summary>
    /// If account is in margin mode we can request to borrow coins if wanted
    /// This same property also returns true if the account's margin is locked to isolated on all positions
    /// </summary>
    public bool IsIsolatedMarginMode { get; private set; } = false; //Valid for UTA1 or UTA2

    /// <summary>
    /// Indicates if the account is the main account, or a sub account
    /// </summary>
    public bool IsMainAccount { get; private set; } = false;
    /// <summary>
    /// UserId used to uniquely identify an account
    /// </summary>
    public int UserId { get; private set; }

    /// <summary>
    /// If the account is not the main account, ParentId can be used to get information about the main account
    /// </summary>
    public string? ParentId { get; private set; }

    /// <summary>
    /// Each dictionary acts as a concurrent set of callbacks. The delegate is the key and the bool
    /// value is only ever written as false, never read here. Delegate equality decides duplicates,
    /// so registering the same method on the same target twice stores it once.
    /// </summary>
    private SWConcDictionary<Func<List<Bybit_WalletBalance>, Task>, bool> _balanceSubscribers = new();
    private SWConcDictionary<Func<List<Bybit_Position>, Task>, bool> _positionSubscribers = new();
    private SWConcDictionary<Func<List<Bybit_Order>, Task>, bool> _orderSubscribers = new();
    private SWConcDictionary<Func<List<Bybit_Execution>, Task>, bool> _executionSubscribers = new();

    /// <summary>
    /// Account info is fetched before the socket is built, so the flags are set before any push can
    /// arrive. The socket connect and the requestor's Init then overlap, and this method completes
    /// only when both have finished.
    /// </summary>
    public override async Task Init()
    {
        await QueryAccountInfoAndUpdate();

        // The socket gets SocketMessageHandler as its callback and the requestor's key, so every
        // private push for this key arrives through that one handler.
        _privateSocket = new BybitPrivateSocket(SocketMessageHandler, Requestor.Key, Logger, "Bybit Private v5 Socket",
            "This socket provides private data for Normal and Unified Trading accounts.", _exchangeServicePackage,_sWFunnel);

        // Both tasks are started before either is awaited so the connect and the requestor setup
        // run at the same time.
        Task task1 = _privateSocket.Connect();

        Task task2 = Requestor.Init();

        await Task.WhenAll(task1, task2);
    }

    /// <summary>
    /// Subscribe adds the callback and asks the socket for the wallet topic only when it is the
    /// first one; a duplicate add changes nothing. Unsubscribe removes it and drops the topic only
    /// when none are left; removing an unknown callback does nothing. Example: adding A gives Count
    /// 1 and subscribes, adding B gives 2 and sends nothing; removing A leaves 1, and removing B
    /// leaves 0 and unsubscribes. Calls after dispose are ignored.
    /// </summary>
    public async Task SubscribeToBalances(SWSubscribeType subscribeType,
        Func<List<Bybit_WalletBalance>, Task> callBack)
    {
        if (_disposed) return;

        // Any value other than Subscribe falls through to the removal path below.
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            if (_balanceSubscribers.TryAdd(callBack, false))
            {
                if (_balanceSubscribers.Count == 1)
                {
                    await _privateSocket.SubscribeToWallet(SWSubscribeType.Subscribe);
                }
            }
            return;
        }
        if (_balanceSubscribers.TryRemove(callBack, out _))
        {
            if (_balanceSubscribers.Count == 0)
            {
                await _privateSocket.SubscribeToWallet(SWSubscribeType.UnSubscribe);
            }
        }
    }

    /// <summary>
    /// Same counted pattern as SubscribeToBalances, driving the socket's position topic.
    /// </summary>
    public async Task SubscribeToPositions(SWSubscribeType subscribeType,
        Func<List<Bybit_Position>, Task> callBack)
    {
        if (_disposed) return;

        if (subscribeType == SWSubscribeType.Subscribe)
        {
            if (_positionSubscribers.TryAdd(callBack, false))
            {
                if (_positionSubscribers.Count == 1)
                {
                    await _privateSocket.SubscribeToPositions(SWSubscribeType.Subscribe);
                }
            }
            return;
        }
        if (_positionSubscribers.TryRemove(callBack, out _))
        {
            if (_positionSubscribers.Count == 0)
            {
                await _privateSocket.SubscribeToPositions(SWSubscribeType.UnSubscribe);
            }
        }
    }

    /// <summary>
    /// Same counted pattern as SubscribeToBalances, driving the socket's order topic.
    /// </summary>
    public async Task SubscribeToOrders(SWSubscribeType subscribeType,
        Func<List<Bybit_Order>, Task> callBack)
    {
        if (_disposed) return;

        if (subscribeType == SWSubscribeType.Subscribe)
        {
            if (_orderSubscribers.TryAdd(callBack, false))
            {
                if (_orderSubscribers.Count == 1)
                {
                    await _privateSocket.SubscribeToOrders(SWSubscribeType.Subscribe);
                }
            }
            return;
        }
        if (_orderSubscribers.TryRemove(callBack, out _))
        {
            if (_orderSubscribers.Count == 0)
            {
                await _privateSocket.SubscribeToOrders(SWSubscribeType.UnSubscribe);
            }
        }
    }

    /// <summary>
    /// Same counted pattern as SubscribeToBalances, driving the socket's execution topic.
    /// </summary>
    public async Task SubscribeToExecutions(SWSubscribeType subscribeType,
        Func<List<Bybit_Execution>, Task> callBack)
    {
        if (_disposed) return;

        if (subscribeType == SWSubscribeType.Subscribe)
        {
            if (_executionSubscribers.TryAdd(callBack, false))
            {
                if (_executionSubscribers.Count == 1)
                {
                    await _privateSocket.SubscribeToExecutions(SWSubscribeType.Subscribe);
                }
            }
            return;
        }
        if (_executionSubscribers.TryRemove(callBack, out _))
        {
            if (_executionSubscribers.Count == 0)
            {
                await _privateSocket.SubscribeToExecutions(SWSubscribeType.UnSubscribe);
            }
        }
    }

    /// <summary>
    /// Routes one socket message by topic. A matching branch deserializes Data into a typed list,
    /// takes a snapshot of the current callbacks and awaits NotifyChanges with them. A topic that
    /// matches none of the four is dropped without any action. Deserialization is done even when
    /// nobody is subscribed, and the four checks are separate ifs rather than else-ifs, so each
    /// message is tested against every topic.
    /// </summary>
    private async Task SocketMessageHandler(BybitSocketResponse message)
    {
        if (_disposed) return;

        // String equality here is exact and case-sensitive, so the incoming topic must match the
        // enum member's name character for character.
        if (message.Topic == Bybit_Private_Socket_Topics.wallet.ToString())
        {
            var item = _privateSocket.DeserializeObject<List<Bybit_WalletBalance>>(message.Data.ToString(),
                nameof(SocketMessageHandler));

            // ToList copies the keys at this moment, so a callback added or removed while the
            // notification is being awaited does not affect this message.
            var callBacks = _balanceSubscribers.Keys.ToList();

            if (callBacks.Count > 0)
                await NotifyChanges(callBacks, item);
        }

        if (message.Topic == Bybit_Private_Socket_Topics.position.ToString())
        {
            var item = _privateSocket.DeserializeObject<List<Bybit_Position>>(message.Data.ToString(),
                nameof(SocketMessageHandler));

            var callBacks = _positionSubscribers.Keys.ToList();

            if (callBacks.Count > 0)
                await NotifyChanges(callBacks, item);
        }

        if (message.Topic == Bybit_Private_Socket_Topics.order.ToString())
        {
            var item = _privateSocket.DeserializeObject<List<Bybit_Order>>(message.Data.ToString(),
                nameof(SocketMessageHandler));

            var callBacks = _orderSubscribers.Keys.ToList();

            if (callBacks.Count > 0)
                await NotifyChanges(callBacks, item);
        }

        if (message.Topic == Bybit_Private_Socket_Topics.execution.ToString())
        {
            var item = _privateSocket.DeserializeObject<List<Bybit_Execution>>(message.Data.ToString(),
                nameof(SocketMessageHandler));

            var callBacks = _executionSubscribers.Keys.ToList();

            if (callBacks.Count > 0)
                await NotifyChanges(callBacks, item);
        }
    }

    /// <summary>
    /// See https://bybit-exchange.github.io/docs/v5/user/apikey-info
    /// </summary>
    public async Task<Bybit_ApiKey_Info> GetApiKeyInfo()
    {
        var parms = new QueryParameters
        {
            Method = HttpMethod.Get,
            EndPoint = "/v5/user/query-api",
            PerformAuthentication = true,
        };

        // The response wrapper's Result is the exchange envelope and its own Result is the
        // payload; the null-forgiving operator assumes the envelope is always present.
        var queryResult = await Requestor.Query<Bybit_ApiKey_Result>(parms);
        return queryResult.Result!.Result;
    }

    /// <summary>
    /// See https://bybit-exchange.github.io/docs/v5/account/account-info
    /// </summary>
    public async Task<Bybit_Account_Info> GetAccountInfo()
    {
        var parms = new QueryParameters
        {
            Method = HttpMethod.Get,
            EndPoint = "/v5/account/info",
            PerformAuthentication = true,
        };

        var queryResult = await Requestor.Query<Bybit_AccountInfo_Result>(parms);
        return queryResult.Result!.Result;
    }

    /// <summary>
    /// Required for all derivatives (linear & inverse) trading.
    /// Also used to identify the account type. UTA1, UTA2 or normal account if spot only
    /// </summary>
    public async Task QueryAccountInfoAndUpdate()
    {
        //Update UnifiedMarginAccount 
        Bybit_ApiKey_Info keyInfo = await GetApiKeyInfo();
        // The flag is also written into the key's AdditionalInformation as the string "true" or
        // "false", so other code holding the key can see the account type. Any value other than 1
        // counts as false.
        BybitHttpRequestor.Key.AdditionalInformation["UnifiedMarginAccount"] = keyInfo.UnifiedMarginAccount == 1 ? "true" : "false";
        IsUnifiedMarginAccount = keyInfo.UnifiedMarginAccount == 1;

        // Only the string form of the unified trading flag is stored from key info; the UTA1 and
        // UTA2 properties come from the account info request below.
        BybitHttpRequestor.Key.AdditionalInformation["UnifiedTradingAccount"] = keyInfo.UnifiedTradingAccount == 1 ? "true" : "false";

        // Identity fields are copied straight from the key info, so IsMainAccount, UserId and
        // ParentId reflect the key at Init time.
        UserId = keyInfo.UserId;
        ParentId = keyInfo.ParentUid;
        IsMainAccount = keyInfo.IsMaster;

        Permissions = keyInfo.Permissions;

        //Update UnifiedTradingAccount
        Bybit_Account_Info accountInfo = await GetAccountInfo();
        // Compared after ToUpper, so the match ignores case; a null MarginMode gives null, which
        // does not equal the string, so the flag stays false.
        IsIsolatedMarginMode = accountInfo.MarginMode?.ToUpper() == "ISOLATED_MARGIN";
        IsUnifiedTradingAccount1 = accountInfo.UnifiedMarginStatus == 3 || accountInfo.UnifiedMarginStatus == 4;
        IsUnifiedTradingAccount2 = accountInfo.UnifiedMarginStatus == 5 || accountInfo.UnifiedMarginStatus == 6;
    }


    /// <summary>
    ///https://bybit-exchange.github.io/docs/v5/account/wallet-balance
    /// </summary>
    public async Task<Bybit_WalletBalance> GetWalletBalance(string accountType)
    {
        QueryParameters parms = new()
        {
            Method = HttpMethod.Get,
            EndPoint = "/v5/account/wallet-balance",
            PerformAuthentication = true,
        };

        // The account type is passed through as given and is the only query parameter.
        parms.Parameters.Add("accountType", accountType);

        var queryResult = await Requestor.Query<Bybit_RestResponseJson<Bybit_WalletBalance>>(parms);

        // Only the first entry of the returned list is used; an empty list gives a new default
        // instance instead of null.
        Bybit_WalletBalance result = queryResult.Result!.Result!.List.FirstOrDefault() ?? new();
        // The request time recorded on the parameters is stamped on the result so callers can
        // judge how fresh the balance is.
        result.RestRequestTimeUTC = parms.RequestTimeUTC;

        return result;
    }

    /// <summary>
    /// https://bybit-exchange.github.io/docs/v5/asset/balance/unified-trans-avail
    /// </summary>
    public async Task<Bybit_Unified_AvailableToWithdraw> GetUnifiedAvailableToWithdraw(string coin)
    {
        QueryParameters parms = new()
        {
            Method = HttpMethod.Get,
            EndPoint = "/v5/account/withdrawal",
            PerformAuthentication = true
        };

        // The coin is sent under the parameter name coinName.
        parms.Parameters.Add("coinName", coin);

        var queryResult = await Requestor.Query<Bybit_Unified_AvailableToWithdraw_Response>(parms);

        Bybit_Unified_AvailableToWithdraw result = queryResult.Result!.Result;
        // Stamps the request time on the result, as the balance methods do.
        result.RestRequestTimeUTC = parms.RequestTimeUTC;
        return result;
    }

    /// <summary>
    /// See https://bybit-exchange.github.io/docs/v5/asset/all-balance
    /// </summary>
    public async Task<List<Bybit_CoinBalance>> GetFundingBalances()
    {
        QueryParameters parms = new()
        {
            Method = HttpMethod.Get,
            EndPoint = "/v5/asset/transfer/query-account-coins-balance",
            PerformAuthentication = true
        };

        // Fixed to the FUND account type, unlike QueryAccountCoinsBalance, which takes the type as
        // an argument.
        parms.Parameters.Add("accountType", "FUND");

        var queryResult = await Requestor.Query<Bybit_FundingBalance_Result>(parms);

        List<Bybit_CoinBalance> balances = queryResult.Result!.Result.Balances;
        // Every balance in the list gets the same request time.
        balances.ForEach(r => r.RestRequestTimeUTC = parms.RequestTimeUTC);

        return balances;
    }


    /// <summary>
    /// https://bybit-exchange.github.io/docs/v5/position
    /// </summary>
    public async Task<List<Bybit_Position>> GetLinearPositionInfoBySettleCoin(string settleCoin)
    {
        QueryParameters parms = new()
        {
            Method = HttpMethod.Get,
            EndPoint = "/v5/position/list",
            PerformAuthentication = true
        };

        parms.Parameters.Add("category", "linear");
        parms.Parameters.Add("settleCoin", settleCoin);
        // Page size 200; the loop condition below compares against the same number, so both must
        // change together.
        parms.Parameters.Add("limit","200");

        List<Bybit_Position> positions = new();
        QueryResponseBase<Bybit_RestResponseJson<Bybit_Position>> ret = new();
        // Requests pages until one returns fewer than 200 entries. Example: 450 positions arrive
        // as 200, 200 and 50, and the loop stops after the third call; exactly 400 needs a third
        // call that comes back empty.
        do
        {
            ret = await Requestor.Query<Bybit_RestResponseJson<Bybit_Position>>(parms);
            positions.AddRange(ret.Result!.Result!.List);

            var cursor = ret.Result!.Result!.NextPageCursor;
            // AddOrOverride replaces the previous page's cursor rather than adding a second one.
            if (!string.IsNullOrEmpty(cursor)) parms.Parameters.AddOrOverride("cursor", cursor);

        } while (ret.Result!.Result!.List.Count() == 200);

        return positions;
    }


    /// <summary>
    /// One request with no paging, symbol or settle coin; whatever the first page holds is
    /// returned.
    /// </summary>
    public async Task<List<Bybit_Position>> GetCurrentInversePositions()
    {
        QueryParameters parms = new()
        {
            Method = HttpMethod.Get,
            EndPoint = "/v5/position/list",
            PerformAuthentication = true
        };

        parms.Parameters.Add("category", "inverse");

        var queryResult = await Requestor.Query<Bybit_RestResponseJson<Bybit_Position>>(parms);
        return queryResult.Result!.Result!.List;
    }

    /// <summary>
    /// Symbols are joined into one comma-separated value and sent as a single symbol parameter in
    /// one request, with no paging.
    /// </summary>
    public async Task<List<Bybit_Position>> GetInversePositionInfoBySymbol(List<string> symbols)
    {
        QueryParameters parms = new()
        {
            Method = HttpMethod.Get,
            EndPoint = "/v5/position/list",
            PerformAuthentication = true
        };

        parms.Parameters.Add("category", "inverse");
        parms.Parameters.Add("symbol", string.Join(",", symbols) ?? "");

        var queryResult = await Requestor.Query<Bybit_RestResponseJson<Bybit_Position>>(parms);
        return queryResult.Result!.Result!.List;
    }

    /// <summary>
    /// See https://bybit-exchange.github.io/docs/derivatives/position/position-info
    /// </summary>
    public async Task<Bybit_Position> GetPositionInfoBySymbol(string category, string symbol)
    {
        QueryParameters parms = new()
        {
            Method = HttpMethod.Get,
            EndPoint = "/v5/position/list",
            PerformAuthentication = true
        };

        parms.Parameters.Add("category", category);
        parms.Parameters.Add("symbol", symbol);

        var queryResult = await Requestor.Query<Bybit_RestResponseJson<Bybit_Position>>(parms);
        // Returns the first position, or a new default instance when the list is empty, so callers
        // never receive null.
        return queryResult.Result!.Result!.List.FirstOrDefault() ?? new();
    }

    /// <summary>
    /// Pages 50 at a time and stops at a short page or once 500 orders have been gathered. Example:
    /// with 520 open orders, pages of 50 are read until the tenth brings the count to 500, and the
    /// loop stops with 20 unread. Because full pages add 50 each, the result never exceeds 500.
    /// </summary>
    public async Task<List<Bybit_Order>> GetSpotOpenOrders()
    {
        QueryParameters parms = new()
        {
            Method = HttpMethod.Get,
            EndPoint = "/v5/order/realtime",
            PerformAuthentication = true
        };

        parms.Parameters.Add("category", "spot");
        parms.Parameters.Add("limit", "50");

        List<Bybit_Order> orders = new();
        QueryResponseBase<Bybit_RestResponseJson<Bybit_Order>> ret = new();
        do
        {
            ret = await Requestor.Query<Bybit_RestResponseJson<Bybit_Order>>(parms);
            orders.AddRange(ret.Result!.Result!.List);

            var cursor = ret.Result!.Result!.NextPageCursor;
            if (!string.IsNullOrEmpty(cursor)) parms.Parameters.AddOrOverride("cursor", cursor);

        } while (ret.Result.Result.List.Count == 50 && orders.Count < 500);

        return orders;
    }

    /// <summary>
    /// Same paging and 500-order cap as GetSpotOpenOrders, for the inverse category.
    /// </summary>
    public async Task<List<Bybit_Order>> GetInverseDerivativesOpenOrders()
    {
        QueryParameters parms = new()
        {
            Method = HttpMethod.Get,
            EndPoint = "/v5/order/realtime",
            PerformAuthentication = true
        };

        parms.Parameters.Add("category", "inverse");
        parms.Parameters.Add("limit", "50");

        List<Bybit_Order> orders = new();
        QueryResponseBase<Bybit_RestResponseJson<Bybit_Order>> ret = new();
        do
        {
            ret = await Requestor.Query<Bybit_RestResponseJson<Bybit_Order>>(parms);
            orders.AddRange(ret.Result!.Result!.List);

            var cursor = ret.Result!.Result!.NextPageCursor;
            if (!string.IsNullOrEmpty(cursor)) parms.Parameters.AddOrOverride("cursor", cursor);

        } while (ret.Result.Result.List.Count == 50 && orders.Count < 500);

        return orders;
    }

    /// <summary>
    /// Same paging and 500-order cap as GetSpotOpenOrders, for linear orders of one settle coin.
    /// </summary>
    public async Task<List<Bybit_Order>> GetLinearDerivativesOpenOrders(string settleCoin)
    {
        QueryParameters parms = new()
        {
            Method = HttpMethod.Get,
            EndPoint = "/v5/order/realtime",
            PerformAuthentication = true
        };

        parms.Parameters.Add("category", "linear");
        parms.Parameters.Add("settleCoin", settleCoin);
        parms.Parameters.Add("limit", "50");

        List<Bybit_Order> orders = new();
        QueryResponseBase<Bybit_RestResponseJson<Bybit_Order>> ret = new();
        do
        {
            ret = await Requestor.Query<Bybit_RestResponseJson<Bybit_Order>>(parms);
            orders.AddRange(ret.Result!.Result!.List);

            var cursor = ret.Result!.Result!.NextPageCursor;
            if (!string.IsNullOrEmpty(cursor)) parms.Parameters.AddOrOverride("cursor", cursor);

        } while (ret.Result.Result.List.Count == 50 && orders.Count < 500);

        return orders;
    }


    /// <summary>
    /// Thin wrappers that fix the category string passed to QueryOrderRealtime.
    /// </summary>
    public async Task<Bybit_Order> QuerySpotOrderRealtime(string symbolExchange, string orderId)
    {
        return await QueryOrderRealtime(symbolExchange, orderId, "spot");
    }

    public async Task<Bybit_Order> QueryLinearOrderRealtime(string symbolExchange, string orderId)
    {
        return await QueryOrderRealtime(symbolExchange, orderId, "linear");

    }
    public async Task<Bybit_Order> QueryInverseOrderRealtime(string symbolExchange, string orderId)
    {
        return await QueryOrderRealtime(symbolExchange, orderId, "inverse");
    }

    /// <summary>
    /// Looks up a single open order by symbol and ID. An empty list is turned into an
    /// ExchangeException whose message names the category and order ID, so callers get either an
    /// order or an exception, never null.
    /// </summary>
    public async Task<Bybit_Order> QueryOrderRealtime(string symbolExchange, string orderId, string category)
    {
        QueryParameters parms = new()
        {
            Method = HttpMethod.Get,
            EndPoint = "/v5/order/realtime",
            PerformAuthentication = true
        };

        parms.Parameters.Add("category", category);
        parms.Parameters.Add("limit", "1");
        parms.Parameters.Add("symbol", symbolExchange);
        parms.Parameters.Add("orderId", orderId);

        QueryResponseBase<Bybit_RestResponseJson<Bybit_Order>> ret = await Requestor.Query<Bybit_RestResponseJson<Bybit_Order>>(parms);
        var order = ret.Result!.Result!.List.FirstOrDefault();
        if (order == null)
        {
            // This must run before the next line so that ExchangeError exists before its message
            // is overwritten with the order-specific text.
            Requestor.PopulateExchangeErrorFromQueryParameters(parms, ret, nameof(QueryOrderRealtime));
            ret.ExchangeError!.ExchangeErrorMessage = $"Bybit failed to return order detail for {category} order with order ID: {orderId}";
            throw new ExchangeException(ret.ExchangeError);
        }

        return order;
    }

    /// <summary>
    /// Thin wrappers that fix the category string passed to QueryOrderHistory.
    /// </summary>
    public async Task<Bybit_Order> QuerySpotOrderHistory(string symbolExchange, string orderId)
    {
        return await QueryOrderHistory(symbolExchange, orderId, "spot");
    }

    public async Task<Bybit_Order> QueryLinearOrderHistory(string symbolExchange, string orderId)
    {
        return await QueryOrderHistory(symbolExchange, orderId, "linear");

    }

    public async Task<Bybit_Order> QueryInverseOrderHistory(string symbolExchange, string orderId)
    {
        return await QueryOrderHistory(symbolExchange, orderId, "inverse");
    }

    /// <summary>
    /// Same lookup as QueryOrderRealtime but against the history endpoint, with the same exception
    /// when no order comes back.
    /// </summary>
    public async Task<Bybit_Order> QueryOrderHistory(string symbolExchange, string orderId, string category)
    {
        QueryParameters parms = new()
        {
            Method = HttpMethod.Get,
            EndPoint = "/v5/order/history",
            PerformAuthentication = true
        };

        parms.Parameters.Add("category", category);
        parms.Parameters.Add("limit", "1");
        parms.Parameters.Add("symbol", symbolExchange);
        parms.Parameters.Add("orderId", orderId);

        QueryResponseBase<Bybit_RestResponseJson<Bybit_Order>> ret = await Requestor.Query<Bybit_RestResponseJson<Bybit_Order>>(parms);
        var order = ret.Result!.Result!.List.FirstOrDefault();
        if (order == null)
        {
            Requestor.PopulateExchangeErrorFromQueryParameters(parms, ret, nameof(QueryOrderHistory));
            ret.ExchangeError!.ExchangeErrorMessage = $"Bybit failed to return order detail for {category} order with order ID: {orderId}";
            throw new ExchangeException(ret.ExchangeError);
        }

        return order;
    }

    public async Task<Bybit_PlaceOrCancelOrder_Response> PlaceOrder(Bybit_Order order)
    {
        QueryParameters parms = new()
        {
            Method = HttpMethod.Post,
            EndPoint = "/v5/order/create",
            PerformAuthentication = true,
        };

        // Every non-null property of the order becomes a request parameter, so fields left null
        // are not sent at all.
        parms.Parameters.AddOrOverrideNonNullPocoProperties(order);
        // The order's SyncHelper is handed to the request parameters so the requestor can use it
        // while sending.
        parms.SyncHelper = order.SyncHelper;
        // A Referer header is added to each placed order.
        parms.Headers.Add("Referer", "BROKER_REFERER_ID");

        QueryResponseBase<Bybit_Order_Cancellation_Result> queryResult = await Requestor.Query<Bybit_Order_Cancellation_Result>(parms);

        return queryResult.Result!.Result!;
    }

    public async Task<Bybit_PlaceOrCancelOrder_Response> CancelOrder(string orderId, string symbol, string category)
    {
        QueryParameters parms = new()
        {
            Method = HttpMethod.Post,
            EndPoint = "/v5/order/cancel",
            PerformAuthentication = true
        };

        // The three values are passed as given, with no checks on them here.
        parms.Parameters.Add("orderId", orderId);
        parms.Parameters.Add("symbol", symbol);
        parms.Parameters.Add("category", category);

        var queryResult = await Requestor.Query<Bybit_Order_Cancellation_Result>(parms);
        return queryResult.Result!.Result!;
    }

    public async Task<List<Bybit_PlaceOrCancelOrder_Response>> CancelAllOrders(string category, string settleCoin)
    {
        QueryParameters parms = new()
        {
            Method = HttpMethod.Post,
            EndPoint = "/v5/order/cancel-all",
            PerformAuthentication = true
        };

        parms.Parameters.Add("category", category);
        // settleCoin is sent only when it is non-empty, so null or an empty string leaves the
        // parameter off and only the category is sent.
        if (!string.IsNullOrEmpty(settleCoin))
        {
            parms.Parameters.Add("settleCoin", settleCoin);
        }

        var queryResult = await Requestor.Query<Bybit_RestResponseJson<Bybit_PlaceOrCancelOrder_Response>>(parms);

        // Returns the list of per-order responses from the envelope.
        return queryResult.Result!.Result!.List;
    }

    public async Task<Bybit_PlaceOrCancelOrder_Response> AmendOrder(Bybit_Order order)
    {
        QueryParameters parms = new()
        {
            Method = HttpMethod.Post,
            EndPoint = "/v5/order/amend",
            PerformAuthentication = true
        };
        // Like PlaceOrder it sends the order's non-null properties and a Referer header, but it
        // does not copy the order's SyncHelper onto the request.
        parms.Parameters.AddOrOverrideNonNullPocoProperties(order);
        parms.Headers.Add("Referer", "BROKER_REFERER_ID");

        var queryResult = await Requestor.Query<Bybit_Order_Cancellation_Result>(parms);
        return queryResult.Result!.Result!;
    }

    /// <summary>
    /// See https://bybit-exchange.github.io/docs/v5/asset/create-inter-transfer
    /// </summary>
    public async Task<Bybit_Transfer_Results> CreateInternalTransfer(Bybit_Internal_Transfer transfer)
    {
        var parms = new QueryParameters()
        {
            Method = HttpMethod.Post,
            EndPoint = "/v5/asset/transfer/inter-transfer",
            PerformAuthentication = true
        };

        // The transfer object's non-null properties become the request parameters.
        parms.Parameters.AddOrOverrideNonNullPocoProperties(transfer);

        var queryResult = await Requestor.Query<Bybit_Transfer_Result>(parms);
        return queryResult.Result!.Result!;
    }

    /// <summary>
    /// See https://bybit-exchange.github.io/docs/v5/asset/create-uni-transfer
    /// </summary>
    public async Task<Bybit_Transfer_Results> CreateUniversalTransfer(Bybit_Universal_Transfer transfer)
    {
        var parms = new QueryParameters()
        {
            Method = HttpMethod.Post,
            EndPoint = "/v5/asset/transfer/universal-transfer",
            PerformAuthentication = true
        };

        // The transfer object's non-null properties become the request parameters, as in
        // CreateInternalTransfer.
        parms.Parameters.AddOrOverrideNonNullPocoProperties(transfer);

        var queryResult = await Requestor.Query<Bybit_Transfer_Result>(parms);
        return queryResult.Result!.Result!;
    }

    /// <summary>
    /// See https://bybit-exchange.github.io/docs/v5/asset/transferable-coin
    /// </summary>
    public async Task<HashSet<string>> GetTransferableCoins(string fromAccountType, string toAccountType)
    {
        var parms = new QueryParameters()
        {
            Method = HttpMethod.Get,
            EndPoint = "/v5/asset/transfer/query-transfer-coin-list",
            PerformAuthentication = true
        };

        // Both account types are passed through as given.
        parms.Parameters.Add("fromAccountType",fromAccountType);  
        parms.Parameters.Add("toAccountType", toAccountType);  

        var queryResult = await Requestor.Query<Bybit_RestResponseJson<string>>(parms);
        // ToHashSet drops any repeated coin names and gives a set suited to membership checks.
        return queryResult.Result!.Result!.List.ToHashSet();
    }

    /// <summary>
    /// See https://bybit-exchange.github.io/docs/v5/asset/sub-uid-list
    /// </summary>
    public async Task<Bybit_SubMemberList> GetSubMemberList()
    {
        var parms = new QueryParameters()
        {
            Method = HttpMethod.Get,
            EndPoint = "/v5/asset/transfer/query-sub-member-list",
            PerformAuthentication = true
        };

        // Returns the unwrapped payload with no paging.
        var queryResult = await Requestor.Query<Bybit_SubMemberList_Result>(parms);
        return queryResult.Result!.Result!;
    }

    /// <summary>
    /// See https://bybit-exchange.github.io/docs/v5/user/submembers
    /// </summary>
    public async Task<Bybit_SubMembers> QuerySubMembers()
    {
        var parms = new QueryParameters()
        {
            Method = HttpMethod.Get,
            EndPoint = "/v5/user/query-sub-members",
            PerformAuthentication = true
        };

        // Returns the unwrapped payload with no paging.
        var queryResult = await Requestor.Query<Bybit_SubMembers_Result>(parms);
        return queryResult.Result!.Result!;
    }

    /// <summary>
    /// See https://bybit-exchange.github.io/docs/v5/asset/all-balance
    /// </summary>
    public async Task<Bybit_FundingBalance_Result> QueryAccountCoinsBalance(string userId, string accountType,string? coin = null)
    {
        QueryParameters parms = new()
        {
            Method = HttpMethod.Get,
            EndPoint = "/v5/asset/transfer/query-account-coins-balance",
            PerformAuthentication = true
        };

        // The member ID is sent as a string under memberId, alongside the account type.
        parms.Parameters.Add("memberId", userId);
        parms.Parameters.Add("accountType", accountType);

        // coin is optional; null or empty leaves the parameter off.
        if(!string.IsNullOrEmpty(coin))
        {
            parms.Parameters.Add("coin", coin);
        }

        var queryResult = await Requestor.Query<Bybit_FundingBalance_Result>(parms);
        // Unlike the other methods this returns the whole envelope rather than its inner Result,
        // so callers unwrap it themselves.
        return queryResult.Result;
    }

    public async Task<bool> SwitchCrossIsolatedMargin(Bybit_MarginOrLeverage_Change marginSwitch)
    {
        QueryParameters parms = new()
        {
            Method = HttpMethod.Post,
            EndPoint = "/v5/position/switch-isolated",
            PerformAuthentication = true
        };

        // The change object's non-null properties become the request parameters.
        parms.Parameters.AddOrOverrideNonNullPocoProperties(marginSwitch);

        var queryResult = await Requestor.Query<Bybit_RestResponseJson<object>>(parms);
        // Success is judged only by RetMsg being exactly "OK"; any other message makes the method
        // return false.
        return queryResult.Result!.RetMsg == "OK";
    }

    public async Task<bool> SetLeverage(Bybit_MarginOrLeverage_Change leverageChange)
    {
        QueryParameters parms = new()
        {
            Method = HttpMethod.Post,
            EndPoint = "/v5/position/set-leverage",
            PerformAuthentication = true
        };

        parms.Parameters.AddOrOverrideNonNullPocoProperties(leverageChange);

        var queryResult = await Requestor.Query<Bybit_RestResponseJson<object>>(parms);
        // Same success test as SwitchCrossIsolatedMargin: only an exact "OK" message returns true.
        return queryResult.Result!.RetMsg == "OK";
    }


    /// <summary>
    /// This endpoint can be used to add (and potentially reduce) margin on isolated positions
    /// Must debit or credit at least 1 unit of the price currency (Eg A contract for BTCUSDT is priced in USDT)
    /// See https://bybit-exchange.github.io/docs/v5/position/manual-add-margin
    /// </summary>
    public async Task<Bybit_Position> AddMargin(Bybit_Margin_Transfer margin)
    {
        QueryParameters parms = new()
        {
            Method = HttpMethod.Post,
            EndPoint = "/v5/position/add-margin",
            PerformAuthentication = true
        };

        // The margin object's non-null properties become the request parameters.
        parms.Parameters.AddOrOverrideNonNullPocoProperties(margin);

        var queryResult = await Requestor.Query<Bybit_MarginTransfer_Result>(parms);
        // Returns the Position member of the result, the position as reported after the margin
        // change.
        return queryResult.Result!.Position!;
    }


    public async Task<bool> SetInstrumentPositionMode(Bybit_Position_Mode_Change changePositionMode)
    {
        QueryParameters parms = new()
        {
            Method = HttpMethod.Post,
            EndPoint = "/v5/position/switch-mode",
            PerformAuthentication = true,
        };

        parms.Parameters.AddOrOverrideNonNullPocoProperties(changePositionMode);

        QueryResponseBase<Bybit_RestResponseJson<object>> queryResult = await Requestor.Query<Bybit_RestResponseJson<object>>(parms);
        // Counts either an "OK" message or a zero return code as success, a looser test than the
        // one used by SwitchCrossIsolatedMargin and SetLeverage.
        return queryResult.Result!.RetMsg == "OK" || queryResult.Result!.RetCode == 0;
    }

    /// <summary>
    /// Gets execution data (filled trades) from the start time for the given category.
    /// Can be used to identify if an order has filled, partially filled or never filled
    /// </summary>
    public async Task<List<Bybit_Execution>> GetHistoricalExecutions(string category, DateTime startTimeUTC)
    {
        QueryParameters qp = new()
        {
            EndPoint = "/v5/execution/list",
            Method = HttpMethod.Get,
            PerformAuthentication = true,
        };

        // Page size 100; the loop continues only while a page is full, so this value and the 100
        // in the loop condition must match.
        qp.Parameters.Add("limit", 100);
        // startTime is sent as milliseconds from the UTC date.
        qp.Parameters.Add("startTime", startTimeUTC.MillisecondsFromDateTimeUTC());
        qp.Parameters.Add("category", category);

        // Registers the endpoint path as its own rate-limit topic with weight 1, not shared.
        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

        List<Bybit_Execution> fills = new();
        List<Bybit_Execution> fillsBatch = new();
        // Example: 230 executions after startTime come back as 100, 100 and 30. Each full page
        // moves startTime forward, and the 30-entry page ends the loop.
        do
        {
            QueryResponseBase<Bybit_RestResponseJson<Bybit_Execution>> ret = await Requestor.Query<Bybit_RestResponseJson<Bybit_Execution>>(qp);

            fillsBatch = ret.Result!.Result!.List;

            if (fillsBatch.Count > 0)
            {
                fills.AddRange(fillsBatch);
                // The next page starts 1 ms after the newest execution time in this batch, so the
                // executions already collected are not asked for again. An empty batch leaves
                // startTime unchanged and ends the loop.
                var maxExchangeTime = fillsBatch.Select(f => f.ExecTime).Max();
                qp.Parameters.AddOrOverride("startTime", maxExchangeTime + 1);
            }

        } while (fillsBatch.Count == 100);

        // The category the request was made for is copied onto every execution before returning.
        fills.ForEach(r => r.Category = category);

        return fills;
    }

    /// <summary>
    /// Gets historic orders for all instrument kinds in the inclusive date range.
    /// Unfortunately Bybit does not provide trade data.
    /// </summary>
    public override async Task<Dictionary<string, List<object>>> GetHistoricalTrades(HistoricalTradesParams historicalTradesParams)
    {
        // One task per requested instrument kind, run at the same time; kinds not in the list are
        // skipped, and requesting none gives an empty dictionary.
        var tasks = new List<Task<KeyValuePair<string, List<object>>>>();

        if (historicalTradesParams.InstrumentKinds.Contains(ExchangeInstrumentKind.Spot))
        {
            tasks.Add(GetHistoricalTradesByCategory(historicalTradesParams, "spot"));
        }

        if (historicalTradesParams.InstrumentKinds.Contains(ExchangeInstrumentKind.LinearDerivative))
        {
            tasks.Add(GetHistoricalTradesByCategory(historicalTradesParams, "linear"));
        }

        if (historicalTradesParams.InstrumentKinds.Contains(ExchangeInstrumentKind.InverseDerivative))
        {
            tasks.Add(GetHistoricalTradesByCategory(historicalTradesParams, "inverse"));
        }

        // All category tasks are awaited together before their results are read.
        await Task.WhenAll(tasks).WithAggregatedExceptions();

        Dictionary<string, List<object>> results = new();

        foreach (var task in tasks)
        {
            // Only successfully completed tasks are read, since reading Result on a faulted or
            // cancelled task would throw.
            if (task.IsCompletedSuccessfully)
            {
                // Keys are category names; the merge branch only matters if two tasks return the
                // same key.
                if (results.TryGetValue(task.Result.Key, out var existingList))
                {
                    existingList.AddRange(task.Result.Value);
                }
                else
                {
                    results.Add(task.Result.Key, task.Result.Value);
                }
            }
        }

        return results;
    }

    /// <summary>
    /// Walks the requested range in windows of at most six days, asking for filled orders 50 at a
    /// time, and returns the category paired with every order found as a List of objects.
    /// </summary>
    private async Task<KeyValuePair<string, List<object>>> GetHistoricalTradesByCategory(HistoricalTradesParams tradesParams, string category)
    {
        QueryParameters qp = new()
        {
            EndPoint = "/v5/order/history",
            Method = HttpMethod.Get,
            PerformAuthentication = true,
        };

        qp.Parameters.Add("limit", 50);
        // Only orders with status Filled are requested.
        qp.Parameters.Add("orderStatus", "Filled");
        qp.Parameters.Add("startTime", tradesParams.StartDate.MillisecondsFromDateTimeUTC());
        qp.Parameters.Add("category", category);

        qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

        // End of the whole range in milliseconds; every window end is clamped to it.
        long actualEndTime = tradesParams.EndDate.MillisecondsFromDateTimeUTC();

        //Can only cover a 7 day period at a time so constrain the endtime (make multiple calls)
        long requestEndTime = Math.Min(actualEndTime, tradesParams.StartDate.AddDays(6).MillisecondsFromDateTimeUTC());

        // The first window runs from StartDate to at most six days later. Example: for a 15-day
        // range the first window ends on day 6, and each later window ends six days after its own
        // start, until the clamp reaches the range end.
        qp.Parameters.Add("endTime", requestEndTime);

        List<Bybit_Order> fills = new();
        List<Bybit_Order> fillsBatch = new();
        // Each pass moves startTime to just after the batch, then sets the next window end six
        // days on, clamped to the range end. The loop continues while a page is full or the window
        // end has not yet reached the range end.
        do
        {
            // Cancellation is checked before each request, so a cancelled token stops the walk
            // between pages with OperationCanceledException.
            tradesParams.CancellationTokenSource.Token.ThrowIfCancellationRequested();

            QueryResponseBase<Bybit_RestResponseJson<Bybit_Order>> ret = await Requestor.Query<Bybit_RestResponseJson<Bybit_Order>>(qp);

            fillsBatch = ret.Result!.Result!.List;
            fills.AddRange(fillsBatch);

            // An empty batch starts the next window 1 ms after the current window end; otherwise
            // it starts 1 ms after the newest CreatedTime. Example: a window ending at T with no
            // orders moves to T+1, while a batch whose newest order was created at M moves to M+1,
            // so that order is not fetched again.
            long newStartTime = fillsBatch.Count == 0 ? requestEndTime + 1 : fillsBatch.Where(f => f.CreatedTime.HasValue).Select(f => f.CreatedTime!.Value).Max() + 1;

            requestEndTime = Math.Min(actualEndTime, TimeUtils.DateTimeFromMilliseconds(newStartTime).AddDays(6).MillisecondsFromDateTimeUTC());

            qp.Parameters.AddOrOverride("startTime", newStartTime);
            qp.Parameters.AddOrOverride("endTime", requestEndTime);

        } while (fillsBatch.Count == 50 || (requestEndTime < actualEndTime));

        // Copies the orders into a List of objects to fit the shared return type keyed by
        // category.
        return new KeyValuePair<string, List<object>>(category, fills.ToList<object>());
    }

    /// <summary>
    /// A successful key-info call marks the key valid and fills the result from it. Any exception
    /// marks it invalid and records either the exchange's error message or the exception message,
    /// so this method returns a result instead of throwing. Nothing is stored on this object.
    /// </summary>
    internal override async Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameter)
    {
        SWApiKeyValidationResultInfo keyInfo = new();
        try
        {
            Bybit_ApiKey_Info apiKey = await GetApiKeyInfo();

            keyInfo.Valid = true;
            keyInfo.Created = apiKey.CreatedAt;
            // A missing ExpiredAt or one equal to the Unix epoch is treated as no expiry and
            // becomes DateTime.MaxValue.
            keyInfo.Expiry = apiKey.ExpiredAt.HasValue && apiKey.ExpiredAt.Value != new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc) ? apiKey.ExpiredAt.Value : DateTime.MaxValue;
            keyInfo.Name = apiKey.Note;
            keyInfo.UserID = apiKey.UserId;

            StringBuilder sb = new();
            // Reflects over every public property of the permissions object, casting each to a
            // List of strings, and writes one Name:value| entry per value. Example: a property P
            // holding x and y adds P:x|P:y|, and an empty list adds nothing.
            foreach (var prop in apiKey.Permissions.GetType().GetProperties())
            {
                var values = (List<string>)prop.GetValue(apiKey.Permissions)!;
                foreach (string val in values)
                {
                    sb.Append(prop.Name + ":" + val + "|");
                }
            }

            // The read-only flag is appended last, with no trailing separator.
            sb.Append("Readonly:" + apiKey.ReadOnly);

            keyInfo.Permissions = sb.ToString();
        }
        catch (Exception ex)
        {
            keyInfo.Valid = false;
            // An ExchangeException carries the exchange's own message, which is used in place of
            // the generic exception text.
            if (ex is ExchangeException swex)
            {
                keyInfo.Error = swex.ExchangeError!.ExchangeErrorMessage;
            }
            else { keyInfo.Error = ex.Message; }
        }

        return keyInfo;
    }

    public override void Dispose()
    {
        // Base disposal runs first. The null-conditional then covers a Dispose before Init, and
        // clearing the field lets a second call skip the socket.
        base.Dispose();

        _privateSocket?.Dispose();
        _privateSocket = null!;
    }
}
