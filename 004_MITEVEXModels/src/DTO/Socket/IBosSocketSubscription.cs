/*
 * State of one socket subscription: its id, flags, message and resubscription counts, timing, and
 * optional subscribe and unsubscribe JSON. SubscriptionTime is read-only and supplied by the
 * implementing type.
 */
using System;

namespace MITEVEX.Models.DTO.Socket
{
    public interface IBosSocketSubscription
    {
        string SubscriptionId { get; set; }
        bool MarkedForUnsubscription { get; set; }
        bool IsPrivate { get; set; }
        bool IsActive { get; set; }
        int MessageCount { get; set; }
        DateTime LastMessageReceivedUTC { get; set; }
        int ReSubscriptionCount { get; set; }
        DateTime LastSubscriptionSentUTC { get; set; }
        DateTime LastActivatedUTC { get; set; }
        TimeSpan SubscriptionTime { get; }
        string? SubscribeJson { get; set; }
        string? UnSubscribeJson { get; set; }
    }
}
