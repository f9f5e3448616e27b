/*
 * Describes one socket subscription: its identifier, state flags, message and resubscription
 * counters, timing values, and the JSON payloads used to subscribe and unsubscribe.
 */
using System;

namespace MITEVEX.Models.DTO.Socket;

public record BosSocketSubscriptionDTO : IBosSocketSubscription, IGetDTO<BosSocketSubscriptionDTO>
{
    public string SubscriptionId { get; set; }

    public bool MarkedForUnsubscription { get; set; }

    public bool IsPrivate { get; set; }

    public bool IsActive { get; set; }

    public int MessageCount { get; set; }

    public DateTime LastMessageReceivedUTC { get; set; }

    public int ReSubscriptionCount { get; set; }

    public DateTime LastSubscriptionSentUTC { get; set; }

    public DateTime LastActivatedUTC { get; set; }

    public TimeSpan SubscriptionTime { get; set; }

    public string SubscribeJson { get; set; }

    public string UnSubscribeJson { get; set; }

    /// <summary>
    /// Returns a copy through an empty with-expression; every field is a value type or an immutable
    /// string, so the copy shares no mutable state.
    /// </summary>
    public BosSocketSubscriptionDTO GetDTO() => this with {};
}
