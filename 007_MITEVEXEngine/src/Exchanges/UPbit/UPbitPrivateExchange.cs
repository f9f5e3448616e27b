/*
 * Gives authenticated REST access and a private websocket for one exchange account. Init builds
 * the socket with HandleUPbitBaseSocketMessageMessage as its callback, connects it while the
 * requestor initializes, then subscribes to ping. The REST methods fill a QueryParameters with an
 * endpoint and PerformAuthentication, query through the requestor and return the typed Result. The
 * two order listings page through results 100 at a time. Socket messages are routed by Type to
 * callbacks kept in two concurrent dictionaries, and the socket subscription is sent when the
 * first callback arrives and withdrawn when the last one leaves. Init must run before subscribing
 * because _privateSocket is null until then.
 */
using Microsoft.Extensions.Logging;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities;
using System.Buffers;
using System.Net.WebSockets;
using System.Numerics;
using System.Threading.Channels;
using static System.Net.Mime.MediaTypeNames;
using HttpMethod = MITEVEX.Models.EngineModels.HttpMethod;

namespace MITEVEX.Engine.Exchanges.UPbit;
public class UPbitPrivateExchange : PrivateExchangeBase
{
    private UPbitPrivateBosSocket _privateSocket;
    private UPbitHttpRequestor UPbitHttpRequestor => (UPbitHttpRequestor)Requestor;
    /// <summary>
    /// Only the keys matter here: the dictionaries act as sets of callbacks, and the bool value is
    /// always stored as false.
    /// </summary>
    SWConcDictionary<Func<IUPbitMyAssetSocketMessage, Task>, bool> _myAssetSubscribers = new();
    SWConcDictionary<Func<IUPbitMyOrderSocketMessage, Task>, bool> _myOrderSubscribers = new();

    public UPbitPrivateExchange(Bob bob, HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(bob, requestor, exchangeServicePackage, subWay, sWFunnel)
    {
    }

    public async override Task Init()
    {
        // The socket is given the requestor's key and calls back into this class for every message
        // it receives.
        _privateSocket = new UPbitPrivateBosSocket(Requestor.Key, Logger, HandleUPbitBaseSocketMessageMessage, _exchangeServicePackage, _sWFunnel);
        // Connecting and requestor initialization run in parallel, and the ping subscription waits
        // until both have finished.
        await Task.WhenAll(
        [
            _privateSocket.Connect(),
            Requestor.Init(false),
        ]);
        await _privateSocket.SubscribeToPing();
    }

    public override async Task<Dictionary<string, List<object>>> GetHistoricalTrades(HistoricalTradesParams historicalTradesParams)
    {
        // Pages run newest first back to StartDate, so the fetch can include orders older than
        // StartDate and newer than EndDate; the filter below trims the result to the window.
        var completedOrders = await GetCompletedOrders(fromDate: historicalTradesParams.StartDate);
        completedOrders = completedOrders.Where(x => x.CreatedAt >= historicalTradesParams.StartDate && x.CreatedAt <= historicalTradesParams.EndDate).ToList();
        return new Dictionary<string, List<object>>() { { "Spot", completedOrders.ToList<object>() } };
    }

    internal async override Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameter)
    {
        SWApiKeyValidationResultInfo apiKeyInfo = new SWApiKeyValidationResultInfo();
        try
        {
            var balances = await GetAccounts();
            // Valid is set to true only when at least one account comes back, and a null or empty
            // list does not change it here.
            if (balances?.Count > 0)
                apiKeyInfo.Valid = true;
        }
        catch (Exception e)
        {
            apiKeyInfo.Valid = false;
            apiKeyInfo.Error = e.Message;
        }
        return apiKeyInfo;
    }

    public override void Dispose()
    {
        // Nulling the field makes a second Dispose skip the socket.
        _privateSocket?.Dispose(); _privateSocket = null;
        base.Dispose();
    }

    public async Task<List<UPbitAccount>> GetAccounts()
    {
        var qp = new QueryParameters() { EndPoint = "/v1/accounts", PerformAuthentication = true };
        var result = await UPbitHttpRequestor.Query<List<UPbitAccount>>(qp);
        // Each account is stamped with the request time that the query recorded in qp.
        result.Result.ForEach(o => o.RestRequestTimeUTC = qp.RequestTimeUTC);
        return result.Result;
    }

    public async Task<List<UPbitOrder>> GetOrders()
    {
        List<UPbitOrder> result = new();
        QueryParameters qp = null;

        // limit starts at 100 and is then set to the size of the page just returned, so the loop
        // continues while pages are full. For example, 230 open orders gives pages of 100, 100 and
        // 30, and the loop ends after page 3.
        int limit = 100;
        int page = 1;
        QueryResponseBase<List<UPbitOrder>> qrb;
        do
        {
            qp = new QueryParameters() { EndPoint = "/v1/orders", PerformAuthentication = true };
            // Two states[] entries are added, so Parameters must keep duplicate keys.
            qp.Parameters.Add("states[]", "wait");
            qp.Parameters.Add("states[]", "watch");
            qp.Parameters.Add("page", page);
            qp.Parameters.Add("order_by", "asc");
            qp.Parameters.Add("limit", limit);
            qrb = await UPbitHttpRequestor.Query<List<UPbitOrder>>(qp);
            result.AddRange(qrb.Result);
            limit = qrb.Result.Count;
            page++;
        } while (limit == 100);

        // qp holds only the last page's request, so every order gets that page's time.
        result.ForEach(o => o.RestRequestTimeUTC = qp.RequestTimeUTC);

        return result;
    }

    public async Task<UPbitAvailableOrderInformation> GetOrderInformation(string symbolExchange)
    {
        var qp = new QueryParameters() { EndPoint = "/v1/orders/chance", PerformAuthentication = true };
        qp.Parameters.Add("market", symbolExchange);

        return (await UPbitHttpRequestor.Query<UPbitAvailableOrderInformation>(qp)).Result;
    }

    public async Task<List<UPbitOrder>> GetCompletedOrders(bool sortDesc = true, DateTime? fromDate = null)
    {
        // With MinValue the date check never ends the loop, so only a short page stops it.
        fromDate ??= DateTime.MinValue;
        List<UPbitOrder> result = new();

        int limit = 100;
        int page = 1;
        QueryResponseBase<List<UPbitOrder>> qrb;

        do
        {
            var qp = new QueryParameters() { EndPoint = "/v1/orders", PerformAuthentication = true };
            qp.Parameters.Add("states[]", "done");
            qp.Parameters.Add("states[]", "cancel");
            qp.Parameters.Add("page", page);
            qp.Parameters.Add("order_by", sortDesc ? "desc" : "asc");
            qp.Parameters.Add("limit", limit);
            qrb = await UPbitHttpRequestor.Query<List<UPbitOrder>>(qp);
            result.AddRange(qrb.Result);
            limit = qrb.Result.Count;
            page++;

            // A page with fewer than 100 orders is the last one.
            if (limit != 100)
                break;

            // In descending order the minimum is the oldest order fetched so far. For example,
            // with fromDate on day 10 and a page reaching back to day 9, the loop stops. In
            // ascending order the minimum comes from the first page, so only a short page ends the
            // loop.
            var minDate = result.Min(x => x.CreatedAt);
            if (!(minDate > fromDate))
                break;

        } while (true);

        return result;
    }

    public async Task<UPbitOrder> GetOrder(string uuid)
    {
        var request = new QueryParameters() { EndPoint = "/v1/order", PerformAuthentication = true };
        request.Parameters.Add("uuid", uuid);
        return (await UPbitHttpRequestor.Query<UPbitOrder>(request)).Result;
    }

    public async Task<UPbitOrder> PlaceOrder(UPbitPlaceOrder placeOrder)
    {
        var request = new QueryParameters() { EndPoint = "/v1/orders", Method = HttpMethod.Post, PerformAuthentication = true };
        // The order is sent as a JSON body, and its non-null properties are also added as
        // parameters.
        request.JsonToPost = SWSerializer.Serialize(placeOrder);
        request.Parameters.AddOrOverrideNonNullPocoProperties(placeOrder);
        return (await UPbitHttpRequestor.Query<UPbitOrder>(request)).Result;
    }

    public async Task<UPbitOrder> CancelOrder(string orderId)
    {
        // Cancelling uses the same body-plus-parameters pattern with DELETE on the single-order
        // endpoint.
        var placeOrderRequest = new UPbitCancelOrder() { Uuid = orderId };
        var request = new QueryParameters() { EndPoint = "/v1/order", Method = HttpMethod.Delete, PerformAuthentication = true };
        request.JsonToPost = SWSerializer.Serialize(placeOrderRequest);
        request.Parameters.AddOrOverrideNonNullPocoProperties(placeOrderRequest);
        return (await UPbitHttpRequestor.Query<UPbitOrder>(request)).Result;
    }
    public async Task HandleUPbitBaseSocketMessageMessage(UPbitBaseSocketMessage baseMessage)
    {
        switch (baseMessage.Type)
        {
            case "myAsset":
                // ToList takes a snapshot of the callbacks, so subscribers added or removed during
                // notification do not change this pass.
                await NotifyChanged<IUPbitMyAssetSocketMessage>(_myAssetSubscribers.Keys.ToList(), baseMessage);
                break;
            case "myOrder":
                await NotifyChanged<IUPbitMyOrderSocketMessage>(_myOrderSubscribers.Keys.ToList(), baseMessage);
                break;
            default:
                // A warning is logged for any type other than myAsset and myOrder.
                await Logger.LogWarningMessageOnce($"{ExchangeName} received unhandled message from type: '{baseMessage.Type}'.");
                break;
        }
    }

    internal async Task SubscribeToMyAssets(SWSubscribeType subscribeType, Func<IUPbitMyAssetSocketMessage, Task> onMyAsset)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            // TryAdd fails for a callback that is already present, so the socket subscription is
            // sent only when the set goes from empty to one.
            if (_myAssetSubscribers.TryAdd(onMyAsset, false) && _myAssetSubscribers.Count == 1)
                await _privateSocket.SubscribeToMyAssets(subscribeType);
        }
        else
        {
            // The socket unsubscribe is sent only when removing the last callback. Removing a
            // callback that is not present does nothing.
            if (_myAssetSubscribers.TryRemove(onMyAsset, out _) && _myAssetSubscribers.Count == 0)
                await _privateSocket.SubscribeToMyAssets(subscribeType);
        }
    }
    /// <summary>
    /// Works the same way as SubscribeToMyAssets, but for order updates.
    /// </summary>
    internal async Task SubscribeToMyOrders(SWSubscribeType subscribeType, Func<IUPbitMyOrderSocketMessage, Task> onMyOrder)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            if (_myOrderSubscribers.TryAdd(onMyOrder, false) && _myOrderSubscribers.Count == 1)
                await _privateSocket.SubscribeToMyOrders(subscribeType);
        }
        else
        {
            if (_myOrderSubscribers.TryRemove(onMyOrder, out _) && _myOrderSubscribers.Count == 0)
                await _privateSocket.SubscribeToMyOrders(subscribeType);
        }
    }
}
