/*
 * Builds the socket request text from a ticket followed by the subscription items, and hands the
 * request type to the base class.
 */
using System.Text.Json.Serialization;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Sockets;

namespace MITEVEX.Engine.Exchanges.UPbit;

public class UPbitBosSocketRequest : BosSocketRequestBase
{
    public UPbitWebSocketSubscriptionTicket Ticket { get; private set; } = new();

    public List<UPbitWebSocketSubscriptionItem> SubscriptionItems { get; private set; } = [];

    public UPbitBosSocketRequest(UPbitWebSocketSubscriptionTicket ticket, BosSocketRequestType requestType) : base(requestType)
    {
        this.Ticket = ticket;
    }

    public void SetUPbitWebSocketSubscriptionTypes(List<UPbitWebSocketSubscriptionItem> subscriptionItems)
    {
        // Keeps the caller's list itself, and Json rebuilds its text on each read, so later edits
        // to that list show up in the next Json.
        SubscriptionItems = subscriptionItems;
    }

    [JsonIgnore]
    public override string Json
    {
        get
        {
            // Typed as the shared interface so ticket and items fit one list, with the ticket
            // first and then the items in list order.
            List<IUPbitWebSocketSubscriptionField> items = [];
            items.Add(Ticket);
            items.AddRange(SubscriptionItems);

            return items.SerializeIgnoreNull();
        }
    }
}
