using ConcurrentCollections;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.Interfaces;

/// <summary>
/// Contract for one linked exchange account: cached instruments, balances, positions, orders and
/// fills, plus trading, leverage and transfer requests.
/// </summary>
public interface ISWExchange
{
    /// <summary>
    /// SubscribeToSWExchangeInfo delivers changes to this value.
    /// </summary>
    public SWExchangeInfoDTO SWExchangeInfo { get; }

    public IBob IBob { get; }

    public Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameter);

    public Task Init();

    /// <summary>
    /// Any errors that happened during account instrument creations
    /// </summary>
    public List<string> GetAccountInitializationErrors();

    /// <summary>
    /// ExchangeInstrumentKind also scopes the transfer balance queries below.
    /// </summary>
    public List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds();

    /// <summary>
    /// Gets a snapshot of the currently cached account instruments. <br></br>
    /// Use SubscribeToAccountInstrumentsUpdated() to subscribe for updates.
    /// </summary>
    public List<AccountInstrumentDTO> GetAccountInstruments();

    /// <summary>
    /// Keyed by the symbolSW string, the same key used by GetAvailableBalanceForTrading and the
    /// instrument leverage, margin-mode and position-mode calls.
    /// </summary>
    public bool TryGetAccountInstrument(string symbolSW, out AccountInstrumentDTO accountInstrument);

    /// <summary>
    /// Subscribes to account instrument changes. 
    /// </summary>
    /// <param name="includeSnapshot">When true, an inital account instrument snapshot is included. Otherwise only deltas are sent.</param>
    public Task<bool> SubscribeToAccountInstrumentsUpdated(SWSubscribeType subscribeType, Func<AccountInstrumentsNotification, Task> callback, bool includeSnapshot = false);




    /// <summary>
    /// Fetches a snapshot of all balances currently tracked for this account
    /// </summary>
    public List<SWBalanceDTO> GetBalances();

    /// <summary>
    /// Returns a Task, unlike the synchronous GetBalances snapshot, so it must be awaited.
    /// </summary>
    public Task<AvailableBalanceDTO> GetAvailableBalanceForTrading(string symbolSW);


    /// <summary>
    /// Subscribes to live balance updates by Delta
    /// </summary>
    /// <param name="includeSnapshot">When true, an inital balance snapshot is included. Otherwise only deltas are sent.</param>
    public Task SubscribeToBalanceDeltas(SWSubscribeType subscribeType, Func<SWBalanceNotification, Task> callBack, bool includeSnapshot = false);



    /// <summary>
    /// Fetches a snapshot of all currently open positions in this account
    /// </summary>
    public List<SWPositionDTO> GetPositions();

    /// <summary>
    /// Subscribes to live position updates via Delta
    /// </summary>
    /// <param name="includeSnapshot">When true, an inital order snapshot is included. Otherwise only deltas are sent.</param>
    public Task SubscribeToPositionsDeltas(SWSubscribeType subscribeType, Func<SWPositionNotification, Task> callBack, bool includeSnapshot = false);





    /// <summary>
    /// Fetches a snapshot of all currently active orders in this account
    /// </summary>
    public List<SWOrderDTO> GetOrders();

    /// <summary>
    /// Subscribes to live order updates via Deltas.
    /// </summary>
    /// <param name="includeSnapshot">When true, an inital order snapshot is included. Otherwise only deltas are sent.</param>
    public Task SubscribeToOrderDeltas(SWSubscribeType subscribeType, Func<SWOrderNotification, Task> callBack, bool includeSnapshot = false);






    /// <summary>
    /// Fetches a snapshot of all historical fills cached for the current session. <br></br>
    /// Use SubscribeToFillDeltas() for live updates.
    /// </summary>
    public List<SWFillDTO> GetFills();

    /// <summary>
    /// Subscribes to live fills via Deltas. New fills coming from API get a Delta Change.New status. 
    /// Trading History from previous sessions does not get this treatment.
    /// </summary>
    /// <param name="includeSnapshot">When true, an inital fill snapshot is included. Otherwise only deltas are sent.</param>
    public Task SubscribeToFillDeltas(SWSubscribeType subscribeType, Func<SWFillNotification, Task> callBack, bool includeSnapshot = false);



    /// <summary>
    /// Attempts to place a new Order on the exchange.
    /// </summary>
    public Task<SWPlaceOrderFeedback> PlaceOrder(SWPlaceOrder order);

    /// <summary>
    /// Returns one feedback per entry in a list rather than a single result, so callers should
    /// check every entry.
    /// </summary>
    public Task<List<SWPlaceOrderFeedback>> PlaceBatchOrder(List<SWPlaceOrder> orders);

    /// <summary>
    /// Attempts to cancels an order on the exchange. 
    /// </summary>
    public Task<SWTradeFeedback> CancelOrder(SWCancelOrder order);

    /// <summary>
    /// Attempts to cancel multiple orders on the exchange.
    /// </summary>
    public Task<List<SWTradeFeedback>> CancelOrders(List<SWCancelOrder> orders);

    /// <summary>
    /// Attempts to cancel all open orders on the exchanges.
    /// </summary>
    public Task<List<SWTradeFeedback>> CancelAllOrders();

    /// <summary>
    /// Attempts to amend an existing order on the exchange.
    /// </summary>
    public Task<SWTradeFeedback> AmendOrder(SWAmendOrder amendOrder);
    /// <summary>
    /// Results are keyed by string and hold untyped object lists, so callers must cast the entries
    /// themselves.
    /// </summary>
    public Task<Dictionary<string, List<object>>> GetHistoricalTrades(HistoricalTradesParams historicalTradesParams);

    /// <summary>
    /// Attempts to adjust leverage on the specified instrument on the exchange.
    /// </summary>
    public Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentLeverage(string symbolSW, decimal leverage);

    /// <summary>
    /// Attempts to adjust margin mode on the specified instrument on the exchange.
    /// </summary>
    public Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentMarginMode(string symbolSW, MarginMode newMarginMode);




    /// <summary>
    /// Attempts to adjust leverage of the specified position on the exchange.
    /// </summary>
    public Task<SWMarginAndLeverageFeedback> AdjustPositionLeverage(string positionId, decimal leverage);

    /// <summary>
    /// Attempts to adjust margin mode of the specified position on the exchange.
    /// </summary>
    public Task<SWMarginAndLeverageFeedback> AdjustPositionMarginMode(string positionId, MarginMode newMarginMode);



    /// <summary>
    /// Attemtps to apply a different position mode on the exchange.
    /// </summary>
    public Task<SWPositionModeFeedback> ChangePositionMode(string symbolSW, PositionMode newPositionMode, bool exchangeInstrumentKindWide);



    /// <summary>
    /// Takes a positionId like the position leverage and margin-mode calls, and returns the same
    /// feedback type.
    /// </summary>
    public Task<SWMarginAndLeverageFeedback> TransferPositionMargin(string positionId, decimal amount);



    /// <summary>
    /// Attempts to transfer funds between accounts on the same exchange.
    /// </summary>
    public Task<SWTransferFeedback> AccountTransfer(SWAccountTransfer transfer);

    /// <summary>
    /// Attempts to transfer funds between wallets on the same account
    /// </summary>
    public Task<SWTransferFeedback> InternalTransfer(SWInternalTransfer transfer);



    /// <summary>
    /// Gets a static list of all account transfers of all restrictions this exchange supports.
    /// </summary>
    public Task<ConcurrentHashSet<SupportedAccountTransfer>> GetSupportedAccountTransfers();

    /// <summary>
    /// Gets a static list of all internal transfers of all restrictions this exchange supports.
    /// </summary>
    public Task<ConcurrentHashSet<SupportedInternalTransfer>> GetSupportedInternalTransfers();

    /// <summary>
    /// Check if this exchange supports any account transfers
    /// </summary>
    public Task<bool> SupportsAccountTransfers();
    /// <summary>
    /// Check if this exchange supports any internal transfers
    /// </summary>
    public bool SupportsInternalTransfers();

    /// <summary>
    /// Gets the balance available for transfers.
    /// </summary>
    public decimal? GetAvailableBalanceForTransfers(ExchangeInstrumentKind? kind, string currency);

    /// <summary>
    /// Requests the available balance for a specific subaccount.
    /// </summary>
    public Task<decimal?> GetAvailableSubAccountBalanceForTransfer(string subAccountName, ExchangeInstrumentKind? kind, string currency);


    /// <summary>
    /// Returns every subscription on this exchange; the overload below narrows the list to one
    /// invocation target.
    /// </summary>
    public List<SWSubscription> GetSWSubscriptions();

    /// <summary>
    /// Filters by invocationTargetClass, so an object can find the subscriptions it still holds.
    /// </summary>
    public List<SWSubscription> GetSWSubscriptions(object invocationTargetClass);

    /// <summary>
    /// Async, unlike the rest-request and requestor-health subscriptions below, which return void.
    /// </summary>
    public Task SubscribeToSWExchangeInfo(SWSubscribeType subscribeType, Func<SWExchangeInfoDTO, Task> callback);

    /// <summary>
    /// Callbacks receive the full list of rate-limit snapshots on each update.
    /// </summary>
    public Task SubscribeToRateLimitUpdates(SWSubscribeType subscribeType, Func<List<RateLimitSnapshotDTO>, Task> callback);

    public void SubscribeToRestRequestFeedback(SWSubscribeType subscribeType, Func<RestRequestFeedbackDTO, Task> callBack);
    public void SubscribeToRequestorHealthUpdate(SWSubscribeType subscribeType, Func<List<RequestorHealthDTO>, Task> callBack);

    /// <summary>
    /// Dispose is declared directly rather than inherited from IDisposable, so a using statement
    /// cannot dispose an ISWExchange.
    /// </summary>
    public void Dispose();

    /// <summary>
    /// Redeclaring ToString here does not force implementers to override it, because
    /// object.ToString already satisfies the member.
    /// </summary>
    public string ToString();
}
