using System.Text.Json.Serialization;
using MITEVEX.Engine.Exchanges.Sockets;

namespace MITEVEX.Engine.Exchanges.UPbit;

/// <summary>
/// Pairs one ticket with one subscription item, both fixed at construction; only SnapshotReceived
/// can be changed from outside.
/// </summary>
public class UPbitBosSocketSubscription : BosSocketSubscriptionBase
{
    [JsonPropertyName("ticket")]
    public UPbitWebSocketSubscriptionTicket Ticket { get; private set; } = new();

    public UPbitBosSocketSubscription(UPbitWebSocketSubscriptionTicket ticket, UPbitWebSocketSubscriptionItem subscriptionType)
    {
        Ticket = ticket;
        SubscriptionType = subscriptionType;
    }

    [JsonPropertyName("subscriptionType")]
    public UPbitWebSocketSubscriptionItem SubscriptionType { get; private set; }

    [JsonPropertyName("snapshotReceived")]
    public bool SnapshotReceived { get; set; } = false; // 최초 1회 스냅샷을 받았는지 여부 확인(원하지 않는 채널 메세지 수신 시, 스냅샷 메세지를 받았는지 여부 확인 후 무시할 수 있음)
}
