/*
 * Wraps one HyperLiquid account's private side. Signed "/exchange" actions (orders, cancels,
 * margin and abstraction settings) and "/info" account queries go through the shared Requestor. A
 * user web socket streams account channels, which are fanned out to registered callbacks. Init
 * must run first: it builds the socket with SocketMessageProcessor as its handler, seeds the
 * per-user "L1-User-RateLimits" model from the account's reported request budget, and starts a
 * one-shot timer that keeps re-reading that budget. Order and cancel calls charge that per-user
 * topic, while the /info queries outside ValidateApiKey charge the requestor's shared topic and
 * target GetUserAddress.
 */
using ConcurrentCollections;
using Microsoft.IdentityModel.Tokens;
using Nethereum.Signer;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.ApiKeyHelpers;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using System.Text.Json;
using ExchangeName = MITEVEX.WebService.Models.ExchangeName;

namespace MITEVEX.Engine.Exchanges.HyperLiquid
{
  /// <summary>
  /// Per-account private exchange; each instance owns one user socket and one rate-limit refresh
  /// timer, and Dispose releases both.
  /// </summary>
  public class HyperLiquidPrivateExchange : PrivateExchangeBase
  {
    private HyperLiquidUserWebSocket _userSocket;
    /// <summary>
    /// A single callback shared by every coin in _coinsSubscribedToAssetData; each
    /// SubscribeToActiveAssetDataChannel call replaces it.
    /// </summary>
    private Func<HyperLiquidWsActiveAssetData, Task> _assetDataCallback;
    /// <summary>
    /// One-shot timer, created with period -1 (Timeout.Infinite) and re-armed at the end of each
    /// run, so two refreshes never run at once.
    /// </summary>
    private Timer _updateUserRateLimitsTimer;
    /// <summary>
    /// Delay in milliseconds before the next rate-limit refresh; it starts at 20000 and
    /// UpdateRateLimitTimerDelay recomputes it after each run.
    /// </summary>
    private int _updateUserRateLimitsTimerDelay { get; set; } = 20000;

    /// <summary>
    /// Each of these dictionaries serves as a set of callbacks; only the keys are read, and the
    /// matching socket channel stays subscribed while its set is non-empty.
    /// </summary>
    private SWConcDictionary<Func<List<HyperLiquidOrderWrapper>, Task>, bool> _ordersChannelSubscribers = new();
    private SWConcDictionary<Func<List<HyperLiquidWebData3>, Task>, bool> _userWebData3ChannelSubscribers = new();
    private SWConcDictionary<Func<HyperLiquidBalancesResponse, Task>, bool> _spotStateChannelSubscribers = new();
    private SWConcDictionary<Func<List<HyperLiquidFill>, Task>, bool> _fillChannelSubscribers = new();
    private SWConcDictionary<Func<ClearinghouseStateWrapper, Task>, bool> _clearingHouseStateChannelSubscribers = new();
    /// <summary>
    /// Coins with a live activeAssetData socket subscription, so repeated subscribe or unsubscribe
    /// calls for the same coin do nothing.
    /// </summary>
    private ConcurrentHashSet<string> _coinsSubscribedToAssetData = new();

    /// <summary>
    /// Latest perp account state per dex name, with "" for the main dex; both
    /// GetAllPerpsAccountSummary and clearinghouseState socket messages write it.
    /// </summary>
    public SWConcDictionary<string, ClearinghouseStateWrapper> ClearingHouseStates = new();
    public static string BuilderAddress { get; } = "YOUR_BUILDER_ADDRESS";
    public HyperliquidSignatureUtils SigningBoss;

    /// <summary>
    /// Both casts throw InvalidCastException if Bob or its market data provider is of another type.
    /// </summary>
    private HyperLiquidBob HyperLiquidBob => (HyperLiquidBob)Bob;
    private HyperLiquidMarketDataProvider HyperLiquidMdp => (HyperLiquidMarketDataProvider)HyperLiquidBob.MarketDataProvider;
    /// <summary>
    /// ValidateApiKey sets these from whether the ThirdEntry address is found among the key id's
    /// sub-accounts or among the vaults it leads.
    /// </summary>
    public bool IsSubAccount { get; private set; }
    public bool IsVaultAccount { get; private set; }
    /// <summary>
    /// Set in Init from BranTheBuilder; it stays false when that lookup returns no value or throws.
    /// </summary>
    public bool HasSignedBuilderFee { get; private set; }

    public HyperLiquidPrivateExchange(Bob bob, HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage,
      SubWay subWay, SWFunnel sWFunnel) : base(bob, requestor, exchangeServicePackage, subWay, sWFunnel)
    {
      SigningBoss = new HyperliquidSignatureUtils(Logger);
    }

    /// <summary>
    /// Order matters here. The socket and its handler are created first, and the user rate-limit
    /// model is created before Requestor.Init. The socket connects only at the end, after the
    /// builder-fee lookup, whose failure is logged without stopping startup.
    /// </summary>
    public override async Task Init()
    {
      // SocketMessageProcessor is passed here as the handler for every private channel, together
      // with the market data provider's dex list.
      _userSocket =
        new HyperLiquidUserWebSocket(Requestor.Key, Logger, "Hyperliquid Private BosSocket", "Hyperliquid Private BosSocket",
          SocketMessageProcessor, _exchangeServicePackage, _sWFunnel, HyperLiquidBob.HyperLiquidMarketDataProvider.Dexes);

      await _userSocket.Init();

      await InitializeUserRateLimits();

      await Requestor.Init(false);

      try
      {
        var builderResult = await BranTheBuilder.HasSignedBuilderCodeInternal(Requestor.Key.Site, Requestor.Key.ExchangeName,
          Requestor.Key.Id);

        if (builderResult.HasValue)
        {
          HasSignedBuilderFee = builderResult.Value;
        }
      }
      catch (Exception e)
      {
        await Logger.Error(e);
      }

      await _userSocket.Connect();
    }

    /// <summary>
    /// Seeds the "L1-User-RateLimits" topic that PlaceOrder and CancelOrder charge, using the
    /// account's own cap and used count, then arms the first refresh 20000 ms later.
    /// </summary>
    private async Task InitializeUserRateLimits()
    {
      var rawLimits = await GetUserRateLimitsRaw();

      var (capToUse, usedRates) = AdjustLimits(rawLimits);

      // The model is created only once, keyed by user address and requestor id; later refreshes
      // only update its limit and used values.
      await Requestor.SyncContext.CreateBasicRateLimitModel(GetUserAddress(), Requestor.HttpRequestorId, "L1-User-RateLimits", false, capToUse, 0.95m);
      await UpdateUserRateLimits(capToUse, usedRates);

      _updateUserRateLimitsTimer = new Timer(OnRateLimitUpdateTimerElapsed, null, 20000, -1);
    }

    /// <summary>
    /// Timer callbacks cannot be awaited, hence async void. Every exception is caught, including
    /// one thrown by the logger, because an exception escaping an async void method is rethrown on
    /// the thread pool and ends the process.
    /// </summary>
    private async void OnRateLimitUpdateTimerElapsed(object state)
    {
      try
      {
        var rawLimits = await GetUserRateLimitsRaw();

        var (capToUse, usedRates) = AdjustLimits(rawLimits);

        await UpdateUserRateLimits(capToUse, usedRates);

        await UpdateRateLimitTimerDelay();
      }
      catch (Exception e)
      {
        try
        {
          await Logger.LogErrorMessageOnce(e.ToString(), nameof(OnRateLimitUpdateTimerElapsed));
        }
        catch (Exception)
        {
        }
      }
      finally
      {
        // Re-arming in finally keeps the refresh loop alive after a failed fetch; once Dispose has
        // nulled the field, the loop stops here.
        _updateUserRateLimitsTimer?.Change(_updateUserRateLimitsTimerDelay, -1);
      }

    }

    /// <summary>
    /// Pushes the cap and the used count to the same topic as two separate updates, limit first.
    /// </summary>
    private async Task UpdateUserRateLimits(int capToUse, int usedRates)
    {
      var ratesUsed = new RateLimitUsed(GetUserAddress(), Requestor.HttpRequestorId, "L1-User-RateLimits", usedRates);
      var limit = new RateLimitLimit(GetUserAddress(), Requestor.HttpRequestorId, "L1-User-RateLimits",
        capToUse);

      await Requestor.SyncContext.UpdateRateLimits(new List<RateLimitLimit> { limit });
      await Requestor.SyncContext.UpdateRateLimits(new List<RateLimitUsed> { ratesUsed });
    }

    /// <summary>
    /// Clamps the reported cap and used counts to int. When the cap exceeds int.MaxValue, used is
    /// lowered by the excess so the remaining headroom is kept. For example, cap = int.MaxValue +
    /// 100 and used = 500 give (int.MaxValue, 400), which leaves int.MaxValue - 400 either way.
    /// Used never drops below 0.
    /// </summary>
    private static (int capToUse, int usedRates) AdjustLimits(HyperLiquidUserRateLimits rawLimits)
    {
      var convertedCap = (int)Math.Min(rawLimits.NRequestsCap, int.MaxValue);
      var convertedUsed = (int)Math.Min(rawLimits.NRequestsUsed, int.MaxValue);

      if (convertedCap != rawLimits.NRequestsCap)
      {
        convertedUsed = Math.Max(0, convertedUsed - (int)(rawLimits.NRequestsCap - convertedCap));
      }

      return (convertedCap, convertedUsed);
    }

    /// <summary>
    /// Prefers the key's ThirdEntry, which ValidateApiKey checks as a sub-account or vault address,
    /// over the key id; a null or empty ThirdEntry falls back to the id.
    /// </summary>
    public string GetUserAddress()
    {
      if (!string.IsNullOrEmpty(Requestor.Key.ThirdEntry))
      {
        return Requestor.Key.ThirdEntry;
      }

      return Requestor.Key.Id;
    }

    public async Task<AbstractionState> QueryAbstractionState()
    {
      QueryParameters queryParams = new QueryParameters();
      queryParams.EndPoint = "/info";
      queryParams.Method = HttpMethod.Post;
      queryParams.Parameters.Add("type", "userAbstraction");
      queryParams.Parameters.Add("user", GetUserAddress());
      queryParams.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Shared = true, Topic = Requestor.SyncContext.SharedRateLimitTopic, Weight = 2 });

      var result = await Requestor.Query<AbstractionState>(queryParams);
      return result.Result;
    }

    /// <summary>
    /// The response body is a bare JSON value: true and false map directly, and any other kind
    /// (null, object, string) gives null.
    /// </summary>
    public async Task<bool?> QueryHIP3AbstractionState()
    {
      QueryParameters queryParams = new QueryParameters();
      queryParams.EndPoint = "/info";
      queryParams.Method = HttpMethod.Post;
      queryParams.Parameters.Add("type", "userDexAbstraction");
      queryParams.Parameters.Add("user", GetUserAddress());
      queryParams.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Shared = true, Topic = Requestor.SyncContext.SharedRateLimitTopic, Weight = 2 });

      var result = await Requestor.Query<JsonDocument>(queryParams);
      if (result.Result.RootElement.ValueKind == JsonValueKind.True)
      {
        return true;
      }
      else if (result.Result.RootElement.ValueKind == JsonValueKind.False)
      {
        return false;
      }
      else
      {
        return null;
      }
    }

    public async Task<HyperLiquidBalancesResponse> GetSpotBalances()
    {
      QueryParameters queryParams = new QueryParameters();
      queryParams.EndPoint = "/info";
      queryParams.Method = HttpMethod.Post;
      queryParams.Parameters.Add("type", "spotClearinghouseState");
      queryParams.Parameters.Add("user", GetUserAddress());
      queryParams.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Shared = true, Topic = Requestor.SyncContext.SharedRateLimitTopic, Weight = 2 });

      var result = await Requestor.Query<HyperLiquidBalancesResponse>(queryParams);
      return result.Result;
    }

    /// <summary>
    /// Starts one clearinghouseState request per dex at once; a null dex stands for the main dex.
    /// Task.WhenEach yields tasks in completion order, so the list follows arrival order, not the
    /// dex list. Each result also refreshes ClearingHouseStates. If any request throws, the await
    /// rethrows, and states cached before that point remain.
    /// </summary>
    public async Task<List<ClearinghouseStateWrapper>> GetAllPerpsAccountSummary()
    {
      List<Task<ClearinghouseStateWrapper>> requests = new();

      foreach (var dex in HyperLiquidBob.HyperLiquidMarketDataProvider.Dexes)
      {
        requests.Add(GetPerpAccountSummary(dex?.Name ?? ""));
      }

      List<ClearinghouseStateWrapper> results = new();
      await foreach (var request in Task.WhenEach(requests))
      {
        var state = await request;
        results.Add(state);
        ClearingHouseStates[state.Dex] = state;
      }

      return results;
    }

    /// <summary>
    /// Fetches the same activeAssetData shape the socket pushes; it is weighted 20 on the shared
    /// topic, against 2 for most other queries.
    /// </summary>
    public async Task<HyperLiquidWsActiveAssetData> GetActiveAssetDataForCoin(string coin)
    {
      QueryParameters queryParams = new QueryParameters();
      queryParams.EndPoint = "/info";
      queryParams.Method = HttpMethod.Post;
      queryParams.Parameters.Add("type", "activeAssetData");
      queryParams.Parameters.Add("user", GetUserAddress());
      queryParams.Parameters.Add("coin", coin);
      queryParams.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Shared = true, Topic = Requestor.SyncContext.SharedRateLimitTopic, Weight = 20 });

      var result = await Requestor.Query<HyperLiquidWsActiveAssetData>(queryParams);
      return result.Result;
    }

    /// <summary>
    /// The dex parameter is left out for the main dex.
    /// </summary>
    public async Task<ClearinghouseStateWrapper> GetPerpAccountSummary(string dexName)
    {
      QueryParameters queryParams = new QueryParameters();
      queryParams.EndPoint = "/info";
      queryParams.Method = HttpMethod.Post;
      queryParams.Parameters.Add("type", "clearinghouseState");
      if (!string.IsNullOrEmpty(dexName))
      {
        queryParams.Parameters.Add("dex", dexName);
      }
      queryParams.Parameters.Add("user", GetUserAddress());
      queryParams.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Shared = true, Topic = Requestor.SyncContext.SharedRateLimitTopic, Weight = 2 });

      var result = await Requestor.Query<ClearinghouseState>(queryParams);

      var wrapper = new ClearinghouseStateWrapper();
      // Both null and "" become "", so the main dex has a single key in ClearingHouseStates.
      wrapper.Dex = string.IsNullOrEmpty(dexName) ? "" : dexName;
      wrapper.User = GetUserAddress();
      wrapper.ClearinghouseState = result.Result;
      return wrapper;
    }

    public async Task<List<HyperLiquidVaultEquity>> GetVaultEquities()
    {
      QueryParameters queryParams = new QueryParameters();
      queryParams.EndPoint = "/info";
      queryParams.Method = HttpMethod.Post;
      queryParams.Parameters.Add("type", "userVaultEquities");
      queryParams.Parameters.Add("user", GetUserAddress());
      queryParams.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Shared = true, Topic = Requestor.SyncContext.SharedRateLimitTopic, Weight = 2 });

      var result = await Requestor.Query<List<HyperLiquidVaultEquity>>(queryParams);
      return result.Result;
    }

    /// <summary>
    /// Queries each dex in turn, not in parallel. Every order is tagged "open" with a local
    /// Unix-millisecond timestamp taken when that dex's response arrives, giving the same wrapper
    /// shape as socket orderUpdates.
    /// </summary>
    public async Task<List<HyperLiquidOrderWrapper>> GetOpenOrders()
    {
      List<HyperLiquidOrderWrapper> wsOrders = new List<HyperLiquidOrderWrapper>();

      foreach (var dex in HyperLiquidBob.HyperLiquidMarketDataProvider.Dexes)
      {
        QueryParameters queryParams = new QueryParameters();
        queryParams.EndPoint = "/info";
        queryParams.Method = HttpMethod.Post;
        // A null dex entry stands for the main dex and is sent without a dex parameter.
        if (dex != null)
        {
          queryParams.Parameters.Add("dex", dex.Name);
        }
        queryParams.Parameters.Add("type", "frontendOpenOrders");
        queryParams.Parameters.Add("user", GetUserAddress());
        queryParams.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Shared = true, Topic = Requestor.SyncContext.SharedRateLimitTopic, Weight = 20 });

        var result = await Requestor.Query<List<HyperLiquidBasicOrder>>(queryParams);
        // One timestamp per dex, shared by all of that dex's orders.
        var timestamp = new DateTimeOffset(SWDateTime.Now).ToUnixTimeMilliseconds();
        result.Result.ForEach(x => wsOrders.Add(new HyperLiquidOrderWrapper()
        {
          Order = x,
          Status = "open",
          StatusTimestamp = timestamp
        }));
      }

      return wsOrders;
    }

    /// <summary>
    /// orderId must be a decimal unsigned integer; otherwise ulong.Parse throws FormatException or
    /// OverflowException before any request is sent. The returned order may be null; when present
    /// it is stamped with local time.
    /// </summary>
    public async Task<HyperLiquidOrderWrapper> QueryOrder(string orderId)
    {
      QueryParameters queryParams = new QueryParameters();
      queryParams.EndPoint = "/info";
      queryParams.Method = HttpMethod.Post;
      queryParams.Parameters.Add("user", GetUserAddress());
      queryParams.Parameters.Add("type", "orderStatus");
      queryParams.Parameters.Add("oid", ulong.Parse(orderId));
      queryParams.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Shared = true, Topic = Requestor.SyncContext.SharedRateLimitTopic, Weight = 2 });

      var result = await Requestor.Query<HyperLiquidQueryOrderResponse>(queryParams);

      if (result.Result.Order != null)
      {
        result.Result.Order.StatusTimestamp = new DateTimeOffset(SWDateTime.Now).ToUnixTimeMilliseconds();
      }
      return result.Result.Order;
    }

    /// <summary>
    /// Returns the user's fills from startTime onward as one list, weighted 20 on the shared topic.
    /// </summary>
    public async Task<List<HyperLiquidFill>> GetFills(long startTime)
    {
      QueryParameters queryParams = new QueryParameters();
      queryParams.EndPoint = "/info";
      queryParams.Method = HttpMethod.Post;
      queryParams.Parameters.Add("type", "userFillsByTime");
      queryParams.Parameters.Add("user", GetUserAddress());
      queryParams.Parameters.Add("startTime", startTime);
      queryParams.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Shared = true, Topic = Requestor.SyncContext.SharedRateLimitTopic, Weight = 20 });

      var result = await Requestor.Query<List<HyperLiquidFill>>(queryParams);
      return result.Result;
    }

    /// <summary>
    /// Serializes the whole signed action as the request body. The weight grows with the number of
    /// orders and is charged to the per-user topic (Shared = false), not the shared one.
    /// </summary>
    public async Task<HyperLiquidOrderPlacementResponse?> PlaceOrder(HyperLiquidPlaceOrderAction order)
    {
      QueryParameters queryParams = new QueryParameters();
      queryParams.EndPoint = "/exchange";
      queryParams.Method = HttpMethod.Post;
      queryParams.JsonToPost = SWSerializer.Serialize(order);
      queryParams.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Shared = false, Topic = "L1-User-RateLimits", Weight = GetExchangeRateLimitWeight(order.Action.Orders.Count) });

      var result = await Requestor.Query<HyperLiquidOrderPlacementResponse>(queryParams);
      return result.Result;
    }

    /// <summary>
    /// Same as the other overload, for an action that carries a builder fee.
    /// </summary>
    public async Task<HyperLiquidOrderPlacementResponse?> PlaceOrder(HyperLiquidPlaceOrderWithBuilderFeeAction order)
    {
      QueryParameters queryParams = new QueryParameters();
      queryParams.EndPoint = "/exchange";
      queryParams.Method = HttpMethod.Post;
      queryParams.JsonToPost = SWSerializer.Serialize(order);
      queryParams.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Shared = false, Topic = "L1-User-RateLimits", Weight = GetExchangeRateLimitWeight(order.Action.Orders.Count) });

      var result = await Requestor.Query<HyperLiquidOrderPlacementResponse>(queryParams);
      return result.Result;
    }

    /// <summary>
    /// Cancels are weighted the same way as orders, by the number of cancels in the batch.
    /// </summary>
    public async Task<HyperLiquidOrderCancellationResponse?> CancelOrder(HyperLiquidCancelOrderAction order)
    {
      QueryParameters queryParams = new QueryParameters();
      queryParams.EndPoint = "/exchange";
      queryParams.Method = HttpMethod.Post;
      queryParams.JsonToPost = SWSerializer.Serialize(order);
      queryParams.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Shared = false, Topic = "L1-User-RateLimits", Weight = GetExchangeRateLimitWeight(order.Action.Cancels.Count) });

      var result = await Requestor.Query<HyperLiquidOrderCancellationResponse>(queryParams);
      return result.Result;
    }

    /// <summary>
    /// Leverage and margin updates reuse the order-placement response type.
    /// </summary>
    public async Task<HyperLiquidOrderPlacementResponse?> UpdateLeverageOrMargin(HyperLiquidUpdateLeverageAction action)
    {
      QueryParameters queryParams = new QueryParameters();
      queryParams.EndPoint = "/exchange";
      queryParams.Method = HttpMethod.Post;
      queryParams.JsonToPost = SWSerializer.Serialize(action);

      var result = await Requestor.Query<HyperLiquidOrderPlacementResponse>(queryParams);
      return result.Result;
    }

    public async Task<HyperLiquidOrderPlacementResponse?> UpdateIsolatedMargin(HyperLiquidUpdateIsolatedMarginAction action)
    {
      QueryParameters queryParams = new QueryParameters();
      queryParams.EndPoint = "/exchange";
      queryParams.Method = HttpMethod.Post;
      queryParams.JsonToPost = SWSerializer.Serialize(action);

      var result = await Requestor.Query<HyperLiquidOrderPlacementResponse>(queryParams);
      return result.Result;
    }

    /// <summary>
    /// Sets the dex abstraction flag that QueryHIP3AbstractionState reads back; weighted 2 on the
    /// shared topic.
    /// </summary>
    public async Task<HyperLiquidOrderPlacementResponse?> SetHIP3AbstractionState(HyperLiquidDexAbstractionAction action)
    {
      QueryParameters queryParams = new QueryParameters();
      queryParams.EndPoint = "/exchange";
      queryParams.Method = HttpMethod.Post;
      queryParams.JsonToPost = SWSerializer.Serialize(action);
      queryParams.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Shared = true, Topic = Requestor.SyncContext.SharedRateLimitTopic, Weight = 2 });

      var result = await Requestor.Query<HyperLiquidOrderPlacementResponse>(queryParams);
      return result.Result;
    }

    /// <summary>
    /// Write counterpart of QueryAbstractionState, charged to the shared topic like the queries.
    /// </summary>
    public async Task<HyperLiquidOrderPlacementResponse?> SetUserAbstractionState(HyperLiquidUserAbstractionAction action)
    {
      QueryParameters queryParams = new QueryParameters();
      queryParams.EndPoint = "/exchange";
      queryParams.Method = HttpMethod.Post;
      queryParams.JsonToPost = SWSerializer.Serialize(action);
      queryParams.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Shared = true, Topic = Requestor.SyncContext.SharedRateLimitTopic, Weight = 2 });

      var result = await Requestor.Query<HyperLiquidOrderPlacementResponse>(queryParams);
      return result.Result;
    }

    /// <summary>
    /// Reads the account's request cap and used count. It is charged to the shared topic with
    /// weight 20, not to the per-user topic it feeds.
    /// </summary>
    private async Task<HyperLiquidUserRateLimits> GetUserRateLimitsRaw()
    {
      QueryParameters queryParams = new QueryParameters();
      queryParams.EndPoint = "/info";
      queryParams.Method = HttpMethod.Post;
      queryParams.Parameters.Add("type", "userRateLimit");
      queryParams.Parameters.Add("user", GetUserAddress());
      queryParams.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Shared = true, Topic = Requestor.SyncContext.SharedRateLimitTopic, Weight = 20 });

      var result = await Requestor.Query<HyperLiquidUserRateLimits>(queryParams);
      return result.Result;
    }

    public async Task<HyperliquidStakingInfo> GetStakingInfo()
    {
      QueryParameters queryParams = new QueryParameters();
      queryParams.EndPoint = "/info";
      queryParams.Method = HttpMethod.Post;
      queryParams.Parameters.Add("type", "delegatorSummary");
      queryParams.Parameters.Add("user", GetUserAddress());
      queryParams.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight() { Shared = true, Topic = Requestor.SyncContext.SharedRateLimitTopic, Weight = 20 });

      var result = await Requestor.Query<HyperliquidStakingInfo>(queryParams);
      return result.Result;
    }

    /// <summary>
    /// Dispatches each private socket message by channel name, deserializing it into the matching
    /// wrapper and handing its Data to that channel's subscribers. Subscriber keys are copied with
    /// ToList first, so callbacks added or removed during notification do not disturb the loop.
    /// </summary>
    private async Task SocketMessageProcessor(string channel, string message,
      HyperLiquidSocketMessageWithData<HyperLiquidOrderbookMessage> notNeededForPrivateSocket)
    {
      switch (channel)
      {
        case "webData3":
          var webData3 = _userSocket.DeserializeObject<HyperLiquidSocketMessageWithData<HyperLiquidWebData3>>(message,
            nameof(SocketMessageProcessor));
          // webData3 arrives as one object and is wrapped in a list to fit the list-taking
          // subscribers.
          await NotifyChanges(_userWebData3ChannelSubscribers.Keys.ToList(), new List<HyperLiquidWebData3> { webData3.Data });
          break;
        case "spotState":
          var spotBalances = _userSocket.DeserializeObject<HyperLiquidSocketMessageWithData<HyperliquidSpotState>>(message,
            nameof(SocketMessageProcessor));
          await NotifyChanged(_spotStateChannelSubscribers.Keys.ToList(), spotBalances.Data.SpotState);
          break;
        case "clearinghouseState":
          var marginSummary = _userSocket.DeserializeObject<HyperLiquidSocketMessageWithData<ClearinghouseStateWrapper>>(message,
            nameof(SocketMessageProcessor));
          // The cache is updated before subscribers run, so a callback reading ClearingHouseStates
          // already sees this message.
          ClearingHouseStates[marginSummary.Data.Dex] = marginSummary.Data;
          await NotifyChanged(_clearingHouseStateChannelSubscribers.Keys.ToList(), marginSummary.Data);
          break;
        case "orderUpdates":
          var orders = _userSocket.DeserializeObject<HyperLiquidSocketMessageWithData<List<HyperLiquidOrderWrapper>>>(message,
            nameof(SocketMessageProcessor));
          await NotifyChanges(_ordersChannelSubscribers.Keys.ToList(), orders.Data);
          break;
        case "userFills":
          var fills = _userSocket.DeserializeObject<HyperLiquidSocketMessageWithData<HyperLiquidWsUserFills>>(message,
            nameof(SocketMessageProcessor));
          // Messages flagged as snapshots are dropped; a null flag counts as not a snapshot, so
          // only non-snapshot fills reach subscribers.
          if (fills.Data.IsSnapshot == true)
            break;
          await NotifyChanges(_fillChannelSubscribers.Keys.ToList(), fills.Data.Fills);
          break;
        case "activeAssetData":
          var activeAssetData =
            _userSocket.DeserializeObject<HyperLiquidSocketMessageWithData<HyperLiquidWsActiveAssetData>>(message,
            nameof(SocketMessageProcessor));
          // With no callback registered, the message is parsed and then discarded.
          if (_assetDataCallback == null)
            break;
          await _assetDataCallback(activeAssetData.Data);
          break;
        default:
          // Unrecognized channels go to LogErrorMessageOnce and are otherwise ignored.
          await Logger.LogErrorMessageOnce("unknown HyperLiquidChannel " + channel, nameof(SocketMessageProcessor));
          break;
      }
    }

    /// <summary>
    /// Reference-counts the socket subscription. TryAdd rejects a callback that is already present;
    /// the socket subscribes only when the set grows from empty to one, and unsubscribes only when
    /// the last callback is removed. The orders, fills and clearinghouse methods follow the same
    /// pattern.
    /// </summary>
    public async Task SubscribeToSpotStateChannel(SWSubscribeType subscribeType, Func<HyperLiquidBalancesResponse, Task> callBack)
    {
      if (subscribeType == SWSubscribeType.Subscribe)
      {
        if (_spotStateChannelSubscribers.TryAdd(callBack, false))
        {
          if (_spotStateChannelSubscribers.Count == 1)
          {
            await _userSocket.SubscribeToSpotState(subscribeType, GetUserAddress());
          }
        }
      }
      else
      {
        if (_spotStateChannelSubscribers.TryRemove(callBack, out _))
        {
          if (_spotStateChannelSubscribers.Count == 0)
          {
            await _userSocket.SubscribeToSpotState(subscribeType, GetUserAddress());
          }
        }
      }
    }

    public async Task SubscribeToOrdersChannel(SWSubscribeType subscribeType, Func<List<HyperLiquidOrderWrapper>, Task> callBack)
    {
      if (subscribeType == SWSubscribeType.Subscribe)
      {
        if (_ordersChannelSubscribers.TryAdd(callBack, false))
        {
          // Only the first subscriber gets a REST snapshot of open orders, delivered before the
          // socket subscription starts; later subscribers receive only socket updates.
          if (_ordersChannelSubscribers.Count == 1)
          {
            var orders = await GetOpenOrders();
            await NotifyChanges(_ordersChannelSubscribers.Keys.ToList(), orders);
            await _userSocket.SubscribeToOrders(subscribeType, GetUserAddress());
          }
        }
      }
      else
      {
        if (_ordersChannelSubscribers.TryRemove(callBack, out _))
        {
          if (_ordersChannelSubscribers.Count == 0)
          {
            await _userSocket.SubscribeToOrders(subscribeType, GetUserAddress());
          }
        }
      }
    }

    public async Task SubscribeToFillChannel(SWSubscribeType subscribeType, Func<List<HyperLiquidFill>, Task> callBack)
    {
      if (subscribeType == SWSubscribeType.Subscribe)
      {
        if (_fillChannelSubscribers.TryAdd(callBack, false))
        {
          if (_fillChannelSubscribers.Count == 1)
          {
            await _userSocket.SubscribeToFills(subscribeType, GetUserAddress());
          }
        }
      }
      else
      {
        if (_fillChannelSubscribers.TryRemove(callBack, out _))
        {
          if (_fillChannelSubscribers.Count == 0)
          {
            await _userSocket.SubscribeToFills(subscribeType, GetUserAddress());
          }
        }
      }
    }

    /// <summary>
    /// Tracks coins, not callbacks: the callback field is replaced on every call, unsubscribes
    /// included, and the socket is told only when a coin enters or leaves the set. The market data
    /// provider resolves the dex from the coin symbol.
    /// </summary>
    public async Task SubscribeToActiveAssetDataChannel(SWSubscribeType subscribeType, string coin, Func<HyperLiquidWsActiveAssetData, Task> callBack)
    {
      _assetDataCallback = callBack;
      if (subscribeType == SWSubscribeType.Subscribe)
      {
        if (!_coinsSubscribedToAssetData.Contains(coin))
        {
          _coinsSubscribedToAssetData.Add(coin);
          var dex = HyperLiquidMdp.GetDexNameFromSymbolExchange(coin);
          await _userSocket.SubscribeToActiveAssetData(subscribeType, GetUserAddress(), coin, dex);
        }
      }
      else
      {
        if (_coinsSubscribedToAssetData.Contains(coin))
        {
          var dex = HyperLiquidMdp.GetDexNameFromSymbolExchange(coin);
          // The socket unsubscribe runs before the coin leaves the set, so if it throws, the coin
          // stays recorded.
          await _userSocket.SubscribeToActiveAssetData(subscribeType, GetUserAddress(), coin, dex);
          _coinsSubscribedToAssetData.TryRemove(coin);
        }
      }
    }

    /// <summary>
    /// One socket subscription covers every dex; each clearinghouseState message then updates that
    /// dex's entry in ClearingHouseStates.
    /// </summary>
    public async Task SubscribeToClearingHouseStateForAllDexes(SWSubscribeType subscribeType, Func<ClearinghouseStateWrapper, Task> callBack)
    {
      if (subscribeType == SWSubscribeType.Subscribe)
      {
        if (_clearingHouseStateChannelSubscribers.TryAdd(callBack, false))
        {
          if (_clearingHouseStateChannelSubscribers.Count == 1)
          {
            await _userSocket.SubscribeToClearingHouseStateForAllDexes(subscribeType, GetUserAddress());
          }
        }
      }
      else
      {
        if (_clearingHouseStateChannelSubscribers.TryRemove(callBack, out _))
        {
          if (_clearingHouseStateChannelSubscribers.Count == 0)
          {
            await _userSocket.SubscribeToClearingHouseStateForAllDexes(subscribeType, GetUserAddress());
          }
        }
      }
    }

    public override Task<Dictionary<string, List<object>>> GetHistoricalTrades(HistoricalTradesParams historicalTradesParams)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Checks run in order and return at the first hard failure: builder-fee status, then agent key
    /// match, then ownership of ThirdEntry as a sub-account or vault. Any exception, such as a
    /// malformed secret rejected by EthECKey, marks the key invalid with the mismatch message and
    /// is logged at debug level.
    /// </summary>
    internal override async Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameter)
    {
      // When ThirdEntry starts with "HL:", its leading 'H', 'L' and ':' characters are trimmed in
      // place, so GetUserAddress later sees the trimmed value.
      if (Requestor.Key.ThirdEntry?.StartsWith("HL:") == true)
      {
        Requestor.Key.ThirdEntry = Requestor.Key.ThirdEntry.TrimStart('H', 'L', ':');
      }
      var result = new SWApiKeyValidationResultInfo();

      try
      {
        if (validationParameter.IsRequiredToSignBuilderCodes)
        {
          var builderFeeResult = await BranTheBuilder.HasSignedBuilderCodeInternal(Requestor.Key.Site, Requestor.Key.ExchangeName,
            Requestor.Key.Id);

          // A null result means the builder status is unknown and validation goes on; only an
          // explicit false fails here.
          if (builderFeeResult != null && !builderFeeResult.Value)
          {
            result.Valid = false;
            result.Error = "Builder fee has not been accepted. Please sign the builder code.";
            return result;
          }
        }

        QueryParameters queryParams = new QueryParameters();
        queryParams.EndPoint = "/info";
        queryParams.Parameters.Add("type", "extraAgents");
        queryParams.Parameters.Add("user", Requestor.Key.Id);
        queryParams.Method = HttpMethod.Post;

        var agentQuery = await Requestor.Query<List<HyperLiquidWallet>>(queryParams);

        // The agent address is derived from the secret key with Nethereum and lowercased before it
        // is compared with the agents that extraAgents lists for the key id.
        var address = new EthECKey(Requestor.Key.Secret).GetPublicAddress().ToLower();
        // The key is valid only if some listed agent has exactly this address string.
        var valid = agentQuery.Result.Any(x => x.Address == address);

        if (!valid)
        {
          result.Valid = false;
          result.Error = "We couldn’t find the API key for this wallet address. It may be expired, not authorized, or incorrect.";
        }

        result.Valid = valid;

        queryParams = new QueryParameters();
        queryParams.EndPoint = "/info";
        queryParams.Parameters.Add("type", "webData3");
        queryParams.Parameters.Add("user", Requestor.Key.Id);
        queryParams.Method = HttpMethod.Post;
        var webDataQuery = await Requestor.Query<HyperLiquidWebData3>(queryParams);

        queryParams = new QueryParameters();
        queryParams.EndPoint = "/info";
        queryParams.Parameters.Add("type", "subAccounts");
        queryParams.Parameters.Add("user", Requestor.Key.Id);
        queryParams.Method = HttpMethod.Post;

        var accountQuery = await Requestor.Query<List<HyperLiquidAccountState>>(queryParams);

        // With no ThirdEntry, the agent match alone decides validity; otherwise ThirdEntry must
        // also be a sub-account of the key id or a vault it leads.
        if (!Requestor.Key.ThirdEntry.IsNullOrEmpty())
        {
          IsSubAccount = accountQuery.Result?.Any(x => x.SubAccountUser == Requestor.Key.ThirdEntry) ?? false;
          IsVaultAccount = webDataQuery.Result?.PerpDexStates?.Any(x => x.LeadingVaults?.Any(y => y.Address == Requestor.Key.ThirdEntry) == true) ?? false;

          result.Valid = result.Valid && (IsVaultAccount || IsSubAccount);
        }

      }
      catch (Exception e)
      {
        result.Valid = false;
        result.Error = "Private key and wallet address do not match";
        await Logger.Debug(e.ToString());
      }

      return result;
    }

    /// <summary>
    /// Clearing subscribers and dropping the callback stops further fan-out. Nulling the timer
    /// field also ends the refresh loop, because its finally block re-arms only a non-null timer.
    /// </summary>
    public override void Dispose()
    {
      _fillChannelSubscribers?.Clear();
      _ordersChannelSubscribers?.Clear();
      _userWebData3ChannelSubscribers?.Clear();
      _userSocket?.Dispose();
      _assetDataCallback = null;

      _updateUserRateLimitsTimer?.Dispose();
      _updateUserRateLimitsTimer = null;
      base.Dispose();
    }

    /// <summary>
    /// Spaces refreshes further apart as more Hyperliquid exchanges are configured in _subWay.
    /// Fewer than 2 keep 20000 ms; otherwise the delay is 10000 + 20000 × count, so 2 give 50000 ms
    /// and 3 give 70000 ms.
    /// </summary>
    private async Task UpdateRateLimitTimerDelay()
    {
      var exchangeDtos = await _subWay.GetSWExchangeDTOs();
      var count = exchangeDtos.Where(x => x.ExchangeName == ExchangeName.Hyperliquid).Count();

      if (count < 2)
      {
        _updateUserRateLimitsTimerDelay = 20000;
        return;
      }

      _updateUserRateLimitsTimerDelay = 10000 + (20000 * count);
    }

    /// <summary>
    /// One unit plus one per full batch of 40 actions: 0 to 39 actions weigh 1, 40 to 79 weigh 2,
    /// and 80 weigh 3.
    /// </summary>
    private static int GetExchangeRateLimitWeight(int actions)
    {
      return 1 + (int)Math.Floor(actions / 40.0m);
    }
  }
}
