using ConcurrentCollections;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Logging;
using MITEVEX.WebService.Models;
using System.Collections.Concurrent;

namespace MITEVEX.Models.Interfaces;

/// <summary>
/// Snapshots return notification types, except exposures, which come back as SWExposureDTO.
/// </summary>
public interface ISWFunnel
{
    public bool SubscribeToBalances(SWSubscribeType subscribe, Func<SWBalanceNotification, Task> callback);
    public bool SubscribeToPositions(SWSubscribeType subscribe, Func<SWPositionNotification, Task> callback);
    public bool SubscribeToOrders(SWSubscribeType subscribe, Func<SWOrderNotification, Task> callback);
    public bool SubscribeToFills(SWSubscribeType subscribe, Func<SWFillNotification, Task> callback);

    /// <summary>
    /// Delivers SWExposureNotification, while GetExposures returns SWExposureDTO, so subscription
    /// and snapshot use different types.
    /// </summary>
    public bool SubscribeToExposures(SWSubscribeType subscribe, Func<SWExposureNotification, Task> callback);

    /// <summary>
    /// A list of summaries for all risk metrics
    /// </summary>
    public bool SubscribeToNotionalRiskMetric(SWSubscribeType subscribe, Func<List<NotionalRiskMetric>, Task> callback);




    /// <summary>
    /// Get a snapshot of all balances
    /// </summary>
    public List<SWBalanceNotification> GetBalances();

    /// <summary>
    /// Get a snapshot of all positions
    /// </summary>
    public List<SWPositionNotification> GetPositions();

    /// <summary>
    /// Get a snapshot of all orders
    /// </summary>
    public List<SWOrderNotification> GetOrders();

    /// <summary>
    /// Get a snapshot of all fills
    /// </summary>
    public List<SWFillNotification> GetFills();

    /// <summary>
    /// Get a snapshot of all exposures
    /// </summary>
    public List<SWExposureDTO> GetExposures();

    /// <summary>
    /// Get a snapshot of all risk metrics
    /// </summary>
    public List<NotionalRiskMetric> GetNotionalRiskMetrics();




    /// <summary>
    /// Converts a positions Wallet Balance to the userBase currency. Undefined behaviour when the currency sites are different.
    /// </summary>
    public decimal GetWalletBalanceInUserCurrency();

    /// <summary>
    /// Converts a positions NAV to the userBase currency. Undefined behaviour when the currency sites are different.
    /// </summary>
    public decimal GetNAVInUserCurrency();

    /// <summary>
    /// Converts a position UPNL to the userBase currency. Undefined behaviour when the currency sites are different.
    /// </summary>
    public decimal GetUpnlInUserCurrency();




    /// <summary>
    /// Requests to cancel multiple (not all) orders on an exchange
    /// </summary>
    public Task<List<SWTradeFeedback>> CancelOrders(List<SWCancelOrder> orders);

    /// <summary>
    /// Requests to cancel all orders on an exchange.
    /// </summary>
    public Task<List<SWTradeFeedback>> CancelAllOrders();


    /// <summary>
    /// Feedback subscriptions are synchronous and return bool, while the matching producer methods
    /// below return Task.
    /// </summary>
    public bool SubscribeToAppFeedback(SWSubscribeType subscribe, Func<SWAppFeedback, Task> callback);
    public bool SubscribeToTradeFeedback(SWSubscribeType subscribe, Func<SWTradeFeedback, Task> callback);
    public bool SubscribeToTransferFeedback(SWSubscribeType subscribe, Func<SWTransferFeedback, Task> callback);
    public bool SubscribeToMarginAndLeverageFeedback(SWSubscribeType subscribe, Func<SWMarginAndLeverageFeedback, Task> callback);
    public bool SubscribeToPositionModeFeedback(SWSubscribeType subscribe, Func<SWPositionModeFeedback, Task> callback);


    /// <summary>
    /// There are two overloads: a free-form message with a level and an optional exchange and
    /// sender, or a prebuilt ExchangeError. exchangeName defaults to ExchangeName.None.
    /// </summary>
    public Task AppFeedback(string message, LoggerLevel logLevel, ExchangeName exchangeName = ExchangeName.None, object sender = null);
    public Task AppFeedback(ExchangeError exchangeError);
    /// <summary>
    /// Producer side of SubscribeToTradeFeedback; the transfer, margin-and-leverage and
    /// position-mode methods pair with their subscriptions in the same way.
    /// </summary>
    public Task TradeFeedback(SWTradeFeedback swTradeFeedback);
    public Task TransferFeedback(SWTransferFeedback swTransferFeedback);
    public Task MarginAndLeverageFeedback(SWMarginAndLeverageFeedback swMarginAndLeverageFeedback);
    public Task PositionModeFeedback(SWPositionModeFeedback swPositionModeFeedback);
}
