namespace MITEVEX.Engine.Exchanges.Sockets;

/// <summary>
/// What a request sent on a socket does. Subscription and UnSubscription are other names for
/// Subscribe and Unsubscribe.
/// </summary>
public enum BosSocketRequestType
{
    None,
    Subscribe,
    Unsubscribe,
    Ping,
    Other,
    Subscription = Subscribe,
    UnSubscription = Unsubscribe,
}
