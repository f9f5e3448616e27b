/*
 * A websocket connection per exchange, site and account, identified by Guid. It exposes a status
 * snapshot and settable flags for reconnecting, logging and delayed message processing, along with
 * connect and disconnect. It can send raw requests, list recent log lines, and list or toggle its
 * subscriptions, and it offers callbacks for status, log-line and subscription-list changes.
 */
using MITEVEX.Models.DTO.Socket;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
namespace MITEVEX.Models.Interfaces;
public interface IBosSocket
{
    ExchangeName Exchange { get; }
    ExchangeSite Site { get; }
    Guid Id { get; }
    string AccountName { get; }
    string Name { get; }
    string Description { get; }
    string WsBaseUrl { get; }
    int MaximumMessageProcessDelay { get; }
    BosSocketStatusDTO GetStatusDTO();
    /// <summary>
    /// These three flags have setters, so a caller can change them on an existing instance.
    /// </summary>
    bool ReconnectOnFailure { get; set; }
    bool ShowMessagesInLog { get; set; }
    bool DelayMessagesToBuildUpQueue { get; set; }
    Task Connect();
    Task Disconnect();
    /// <summary>
    /// Sends the caller's content string as it is given.
    /// </summary>
    Task SendManualRequest(string content);
    List<string> GetLatestSocketLogMessages();
    List<BosSocketSubscriptionDTO> GetBosSocketSubscriptions();
    Task SubscribeToSocketSubscription(SWSubscribeType type, string subscriptionId);
    void SubscribeToStatusChanged(SWSubscribeType subscribeType, Func<BosSocketStatusDTO, Task> callBack);
    void SubscribeToSocketLogMessage(SWSubscribeType subscribeType, Func<string, Task> callBack);
    void SubscribeToSocketSubscriptionsChanged(SWSubscribeType subscribeType, Func<List<BosSocketSubscriptionDTO>, Task> callBack);
}
