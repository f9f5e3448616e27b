/*
 * Shared base for the spot public and private websockets. It stores the callback that receives
 * routed data messages and runs the subscribe and unsubscribe handshake both subclasses call.
 * Subscribing registers or revives the tracked subscription before sending; unsubscribing flags it
 * and sends its stored request, leaving removal to the subclass once the server confirms.
 */
using System.Net.WebSockets;
using System.Text.Json;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using ILogger = MITEVEX.Models.Interfaces.ILogger;

namespace MITEVEX.Engine.Exchanges.KrakenSpot;

public abstract class KrakenSpotBosSocketBase : BosSocketBase
{
    /// <summary>
    /// Receives a channel name and the message's root JSON element; the subclasses dispose the
    /// owning document after the returned task completes, so the element must not be kept.
    /// </summary>
    protected Func<string, JsonElement?, Task> _messageProcessor;

    protected KrakenSpotBosSocketBase(ApiKey key, ILogger logger, Func<string, JsonElement?, Task> messageProcessor,
        string name, string description, ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(key,
        logger, name, description, exchangeServicePackage, sWFunnel)
    {
        _messageProcessor = messageProcessor;
    }

    protected async Task PerformActualSubscription(SWSubscribeType subscribeType, BosSocketSubscriptionBase bosSocketSubscriptionPOCO)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            await WriteToSocketLog("Subscribe - " + bosSocketSubscriptionPOCO.SubscriptionId);
            // An existing entry is reused and only has its unsubscribe flag cleared, so a
            // subscribe during a pending unsubscribe cancels it; the new object's subscribe
            // request is still sent.
            if (TryGetSubscription(bosSocketSubscriptionPOCO.SubscriptionId,
                    out var requestSubscriptionPerformed))
            {
                requestSubscriptionPerformed.MarkedForUnsubscription = false;
            }
            else
            {
                await TryAddSubscription(bosSocketSubscriptionPOCO.SubscriptionId, bosSocketSubscriptionPOCO);
            }

            await Send(bosSocketSubscriptionPOCO.SubscribeRequest, nameof(PerformActualSubscription));
        }
        else
        {
            await WriteToSocketLog("Unsubscribe - " + bosSocketSubscriptionPOCO.SubscriptionId);
            const int iterations = 3;

            // Three lookups, each followed by a 2000 ms wait on a miss, allow for a subscription
            // not yet registered; if all three miss, about 6 seconds pass and nothing is sent.
            for (var i = 0; i < iterations; i++)
            {
                if (TryGetSubscription(bosSocketSubscriptionPOCO.SubscriptionId, out var requestSubscriptionPerformed))
                {
                    requestSubscriptionPerformed.MarkedForUnsubscription = true;
                    await Send(requestSubscriptionPerformed.UnSubscribeRequest, nameof(PerformActualSubscription));
                    break;
                }

                await Task.Delay(2000);
            }
        }
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}
