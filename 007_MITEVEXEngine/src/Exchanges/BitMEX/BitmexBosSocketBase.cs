using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.BitMEX;

/// <summary>
/// https://www.bitmex.com/app/wsAPI#Subscriptions
/// The rate limit is 5 messages per second, but there are no limits to the number of messages the server can send to you.
/// There is a maximum allowance of 200 streams per connection.
/// The API supports multiple connections as well subject to a rate limit of 240 requests/IP per 5 minutes.
/// https://www.bitmex.com/app/wsAPI#Connect
/// Each address is rate limited to 240 requests per 5 minutes. Each connection is also rate limited to 20 connect/disconnect events per hour. If you exceed this, you will be IP banned.
/// </summary>
public abstract class BitmexBosSocketBase : BosSocketBase
{
    protected Func<BitmexSocketsMessageBase, Task> _messageProcessor;

    public override string WsUrlLive { get; } = "wss://ws.bitmex.com/realtime";
    public override string WsUrlTest { get; } = "wss://ws.testnet.bitmex.com/realtime";

    protected BitmexBosSocketBase(
        ApiKey key,
        ILogger logger,
        Func<BitmexSocketsMessageBase, Task> messageProcessor,
        string name,
        string description,
        ExchangeServicePackage exchangeServicePackage,
        SWFunnel sWFunnel
        )
        : base(key, logger, name, description, exchangeServicePackage, sWFunnel)
    {
        _messageProcessor = messageProcessor;
        // One-shot timer (period Infinite) that is re-armed in the finally block. Each check runs
        // only after the previous one ends, so checks never overlap. The first check runs 5 s
        // after construction.
        _inactiveSubscriptionsCheckTimer = new System.Threading.Timer(_inactiveSubscriptionsCheckTimerCallBack, null, 5000, Timeout.Infinite);
    }
    
    /// <summary>
    /// The topic must equal SubscriptionId exactly, e.g. "trade:XBTUSD". Any other casing or format
    /// is not counted.
    /// </summary>
    protected void LogMessageCount(string topic)
    {
        foreach (var subscription in GetBosSocketSubscriptionsInternal())
        {
            if (subscription.SubscriptionId == topic)
            {
                subscription.MessageNoticed();
            }
        }
    }

    #region InactiveSubscriptionsCheckTimer
    //DEV: https://github.com/BitMEX/sample-market-maker/issues/287
    //peculiar case of server subscribing to one channel but later not sending any messages: https://support.bitmex.com/hc/en-us/requests/5036149
    System.Threading.Timer? _inactiveSubscriptionsCheckTimer;
    /// <summary>
    /// This is async void, so no exception may escape. An unhandled one here would tear down the
    /// process, which is why even the logging call is wrapped.
    /// </summary>
    private async void _inactiveSubscriptionsCheckTimerCallBack(Object? state)
    {
        try
        {
            foreach (var subscription in GetBosSocketSubscriptionsInternal())
            {
                // Sends the subscribe again only when the server confirmed the subscription but
                // LastMessageReceivedUTC is still DateTime.MinValue. A subscription that received
                // something and then went quiet is not resent.
                if (subscription.IsActive && subscription.LastMessageReceivedUTC == DateTime.MinValue)
                {
                    await Send(subscription.SubscribeRequest, nameof(_inactiveSubscriptionsCheckTimerCallBack));
                }
            }
        }
        catch (Exception e)
        {
            try
            {
                await Logger.Error(e, nameof(_inactiveSubscriptionsCheckTimerCallBack));
            }
            catch (Exception)
            {
                //nothing we can do
            }
        }
        finally
        {
            // Re-armed after every pass, including failed ones. After Dispose the field is null,
            // so the check stops.
            try
            {
                _inactiveSubscriptionsCheckTimer?.Change(5000, Timeout.Infinite);
            }
            catch (ObjectDisposedException)
            {
                //timer was disposed while this pass was running
            }
        }

    }
    #endregion

    public override void Dispose()
    {
        _inactiveSubscriptionsCheckTimer?.Dispose();
        // Nulled so that a callback still running skips the re-arm in its finally block.
        _inactiveSubscriptionsCheckTimer = null;
        base.Dispose();
    }
}
