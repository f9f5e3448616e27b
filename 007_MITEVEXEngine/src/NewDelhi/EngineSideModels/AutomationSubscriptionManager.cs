/*
 * Routes channel subscription requests for one automation, arriving on the engine-side socket, to
 * that automation's worker, and sends the worker's pushes back over the same socket.
 * HandleSubscriptionRequest checks the channel name and maps it to a channel. A per-channel
 * wrapper then hands HandleAutomationSubscription a function that registers one of the Handle
 * callbacks with the worker. A success response goes out only when that registration returns true.
 * Once Dispose sets the shared _disposed flag, new requests and outgoing pushes are dropped, and
 * Dispose then unsubscribes from each channel the worker still reports.
 */
using MITEVEX.Engine.Automations;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.UpdateDTOs;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Automations;
using MITEVEX.Models.SubscriptionModels;

namespace MITEVEX.Engine.NewDelhi.EngineSideModels;

/// <summary>
/// Serves a single automation, fixed by the id given at construction; every request and push uses
/// that id rather than one taken from the message.
/// </summary>
internal class AutomationSubscriptionManager : IDisposable
{
    internal AutomationSubscriptionManager(
        Guid automationId,
        EngineSideAutomationSocket serverSocket,
        ILogger logger,
        AutomationManager automationManager)
    {
        _automationId = automationId;
        _serverSocket = serverSocket;
        _logger = logger;
        _automationManager = automationManager;
    }

    /// <summary>
    /// Requests that arrive after disposal are ignored silently, with no error reply. A missing or
    /// unknown channel gets an error reply and stops there.
    /// </summary>
    internal async Task HandleSubscriptionRequest(SWAutomationSocketMessage sm)
    {
        if (_disposed)
        {
            return;
        }

        if (sm.SubscriptionRequest?.Channel == null)
        {
            await SendErrorMessage("Channel must be populated on automation subscription", sm);
            return;
        }

        // The channel arrives as a string and is looked up in the NewDelhiChannels table. A name
        // missing from that table is rejected before the switch runs.
        if (!NewDelhiStatics.NewDelhiChannels.TryGetValue(sm.SubscriptionRequest.Channel, out var channel))
        {
            await SendErrorMessage($"Unknown Channel " + sm.SubscriptionRequest.Channel, sm);
            return;
        }

        // The request's boolean picks the direction. For example, Subscribe = false becomes
        // UnSubscribe, and the same wrapper then removes the callback instead of adding it.
        var subscriptionType = sm.SubscriptionRequest.Subscribe ? SWSubscribeType.Subscribe : SWSubscribeType.UnSubscribe;

        switch (channel)
        {
            case SWChannel.AutomationFeedback:
                await HandleAutomationFeedbackSubscription(sm, subscriptionType);
                break;
            case SWChannel.AutomationConditionUpdate:
                await HandleAutomationConditionUpdateSubscription(sm, subscriptionType);
                break;
            case SWChannel.AutomationUpdate:
                await HandleAutomationUpdateSubscription(sm, subscriptionType);
                break;
            case SWChannel.AutomationReadyStateChanged:
                await HandleAutomationReadyStateChangedSubscription(sm, subscriptionType);
                break;
            // Reached when the table maps a name to a channel that this manager has no handler
            // for.
            default:
                await SendErrorMessage($"Unknown Channel {channel}", sm);
                break;
        }
    }

    private Task HandleAutomationFeedbackSubscription(SWAutomationSocketMessage sm, 
        SWSubscribeType subscriptionType)
    {
        return HandleAutomationSubscription(sm, subscriptionType, SubscribeToAutomationFeedback);
    }

    private Task HandleAutomationConditionUpdateSubscription(SWAutomationSocketMessage sm, 
        SWSubscribeType subscriptionType)
    {
        return HandleAutomationSubscription(sm, subscriptionType, SubscribeToAutomationConditionUpdate);
    }

    private Task HandleAutomationUpdateSubscription(SWAutomationSocketMessage sm, 
        SWSubscribeType subscriptionType)
    {
        return HandleAutomationSubscription(sm, subscriptionType, SubscribeToAutomationUpdate);
    }

    private Task HandleAutomationReadyStateChangedSubscription(SWAutomationSocketMessage sm, 
        SWSubscribeType subscriptionType)
    {
        return HandleAutomationSubscription(sm, subscriptionType, SubscribeToAutomationReadyStateChanged);
    }

    /// <summary>
    /// Finds the worker, or sends an error if there is none, then runs subscribeFunc. When
    /// subscribeFunc returns false, nothing is sent back, not even an error.
    /// </summary>
    private async Task HandleAutomationSubscription(SWAutomationSocketMessage sm, 
        SWSubscribeType subscriptionType, 
        Func<IAutomationWorker, SWSubscribeType, bool> subscribeFunc)
    {
        // The error for a missing worker is tied to the request's MessageId, but it carries no
        // BobId or API key.
        var automationWorker = await TryGetAutomationAndSendErrorMessageIfNotFound(sm.MessageId);

        if (automationWorker != null && subscribeFunc(automationWorker, subscriptionType))
        {
            // The response's AutomationId is read from the worker's latest model, not from
            // _automationId.
            var automation = await automationWorker.GetLatestAutomationModel();
            await CreateSuccessfulSubscriptionResponseAndSendItBack(sm, automation.Id, subscriptionType);
        }
    }

    /// <summary>
    /// The Subscribe methods below each register one Handle callback with the worker. The direction
    /// argument decides whether it is added or removed. The bool result controls whether a success
    /// response is sent.
    /// </summary>
    private bool SubscribeToAutomationFeedback(IAutomationWorker automationWorker, SWSubscribeType subscriptionType)
    {
        return automationWorker.SubscribeToFeedback(subscriptionType, HandleFeedback);
    }

    private bool SubscribeToAutomationConditionUpdate(IAutomationWorker automationWorker, SWSubscribeType subscriptionType)
    {
        return automationWorker.SubscribeToConditionUpdate(subscriptionType, HandleConditionUpdate);
    }

    private bool SubscribeToAutomationRevisionUpdate(IAutomationWorker automationWorker, SWSubscribeType subscriptionType)
    {
        return automationWorker.SubscribeToAutomationRevisionUpdate(subscriptionType, HandleAutomationRevisionUpdate);
    }

    private bool SubscribeToAutomationUpdate(IAutomationWorker automationWorker, SWSubscribeType subscriptionType)
    {
        return automationWorker.SubscribeToAutomationUpdate(subscriptionType, HandleAutomationUpdate);
    }

    private bool SubscribeToAutomationReadyStateChanged(IAutomationWorker automationWorker, SWSubscribeType subscriptionType)
    {
        return automationWorker.SubscribeToAutomationReadyStateChanged(subscriptionType, HandleAAutomationReadyStateChanged);
    }

    /// <summary>
    /// The callbacks below all follow one pattern. Each drops the push once disposed. Otherwise it
    /// wraps the payload in a socket message that has only AutomationId and that one payload
    /// property set.
    /// </summary>
    private Task HandleFeedback(AutomationLogItemBase logItem)
    {
        if (_disposed)
        {
            return Task.CompletedTask;
        }

        return _serverSocket.Send(new SWAutomationSocketMessage
        {
            AutomationId = _automationId,
            AutomationLogItem = logItem
        });
    }

    private Task HandleConditionUpdate(ConditionUpdateDTO conditionUpdateDTO)
    {
        if (_disposed)
        {
            return Task.CompletedTask;
        }

        return _serverSocket.Send(new SWAutomationSocketMessage
        {
            AutomationId = _automationId,
            AutomationConditionUpdate = conditionUpdateDTO
        });
    }

    private Task HandleAutomationRevisionUpdate(AutomationRevisionUpdateDTO automationRevisionUpdate)
    {
        if (_disposed)
        {
            return Task.CompletedTask;
        }

        return _serverSocket.Send(new SWAutomationSocketMessage
        {
            AutomationId = _automationId,
            AutomationRevisionUpdate = automationRevisionUpdate
        });
    }

    private Task HandleAutomationUpdate(AutomationUpdateDTO automationUpdate)
    {
        if (_disposed)
        {
            return Task.CompletedTask;
        }

        return _serverSocket.Send(new SWAutomationSocketMessage
        {
            AutomationId = _automationId,
            AutomationUpdate = automationUpdate
        });
    }

    private Task HandleAAutomationReadyStateChanged(AutomationNotReadyReasonsDTO dto)
    {
        if (_disposed)
        {
            return Task.CompletedTask;
        }

        return _serverSocket.Send(new SWAutomationSocketMessage
        {
            AutomationId = _automationId,
            AutomationNotReadyReasons = dto
        });
    }

    /// <summary>
    /// Reads BobId and APIKeyUniqueId from the request when present. A missing API key is sent as
    /// an empty string.
    /// </summary>
    private async Task SendErrorMessage(string message, SWAutomationSocketMessage sm)
    {
        await _serverSocket.CreateErrorMessageAndSendItBack(sm.MessageId, message, 
            sm.SubscriptionRequest?.BobId, 
            sm.SubscriptionRequest?.APIKeyUniqueId ?? "");
    }

    /// <summary>
    /// Used when no request is available, so BobId is null and the API key is empty.
    /// </summary>
    private async Task SendErrorMessage(uint messageId, string message)
    {
        await _serverSocket.CreateErrorMessageAndSendItBack(messageId, message, null, "");
    }

    private async Task<AutomationWorker?> TryGetAutomationAndSendErrorMessageIfNotFound(uint messageId)
    {
        // The lookup always uses this manager's own _automationId.
        if (_automationManager.TryGetAutomationWorker(_automationId, out AutomationWorker? automationWorker))
        {
            return automationWorker;
        }

        await SendErrorMessage(messageId, $"Could not find Automation with Id: {_automationId}");

        return null;
    }

    private async Task CreateSuccessfulSubscriptionResponseAndSendItBack(SWAutomationSocketMessage osr, Guid automationId, SWSubscribeType subscribeType)
    {
        // The response echoes BobId, API key, channel and the original MessageId from the request,
        // so the client can match it to what it asked for. Success is always true here because
        // failures never reach this method.
        var subr = new SubscriptionResponse
        {
            BobId = osr.SubscriptionRequest.BobId,
            APIKeyUniqueId = osr.SubscriptionRequest.APIKeyUniqueId,
            OriginalMessageId = osr.MessageId,
            AutomationId = automationId,
            Channel = osr.SubscriptionRequest.Channel,
            Subscribe = subscribeType == SWSubscribeType.Subscribe,
            Success = true
        };

        await _serverSocket.Send(new SWAutomationSocketMessage
        {
            SubscriptionResponse = subr
        });
    }

    /// <summary>
    /// Unsubscribes each channel the worker lists for this manager. The handlers it calls do not
    /// check _disposed, so this still runs after Dispose has set the flag.
    /// </summary>
    private async Task UnsubscribeFromAllFeeds()
    {
        // Passes message id 0 because there is no client request. If the worker is missing, the
        // error is sent under id 0 and the list comes back empty.
        var subscriptionStatus = await RequestSubscriptionStatus(0);

        foreach(var status in subscriptionStatus)
        {
            // Status channels are parsed by enum member name, not through the NewDelhiChannels
            // table. A name that does not parse is logged once as a warning and skipped.
            var success = Enum.TryParse(status.Channel, out SWChannel channel);
            if (success)
            {
                switch (channel)
                {
                    case SWChannel.AutomationFeedback:
                        await HandleAutomationFeedbackSubscription(new SWAutomationSocketMessage(), 
                            SWSubscribeType.UnSubscribe);
                        break;
                    case SWChannel.AutomationConditionUpdate:
                        await HandleAutomationConditionUpdateSubscription(new SWAutomationSocketMessage(), 
                            SWSubscribeType.UnSubscribe);
                        break;
                    case SWChannel.AutomationUpdate:
                        await HandleAutomationUpdateSubscription(new SWAutomationSocketMessage(), 
                            SWSubscribeType.UnSubscribe);
                        break;
                    case SWChannel.AutomationReadyStateChanged:
                        await HandleAutomationReadyStateChangedSubscription(new SWAutomationSocketMessage(), 
                            SWSubscribeType.UnSubscribe);
                        break;
                    // Channels with no handler here, such as revision updates, are left as they
                    // are.
                    default:
                        break;
                }

            }
            else
            {
                await _logger.LogWarningMessageOnce($"Unexpected Channel {status.Channel} encountered in {GetType().Name}", null);
            }
        }
    }

    /// <summary>
    /// Returns one status entry per subscription the worker reports for this manager instance. Each
    /// entry is tagged with _automationId and the given messageId. When the worker is missing, the
    /// list is empty and an error has been sent.
    /// </summary>
    internal async Task<List<SubscriptionStatusResponse>> RequestSubscriptionStatus(uint messageId)
    {
        var ssrs = new List<SubscriptionStatusResponse>();

        var automationWorker = await TryGetAutomationAndSendErrorMessageIfNotFound(messageId);

        if (automationWorker != null)
        {
            // Passes this instance to the worker when asking for its subscriptions.
            var subs = automationWorker.GetSWSubscriptions(this);

            ssrs.AddRange(subs.Select(x => new SubscriptionStatusResponse
            {
                AutomationId = _automationId,
                OriginalMessageId = messageId,
                Channel = x.Channel,
                SymbolSW = x.SymbolSW,
                CurrencyType = x.CurrencyType
            }).ToList());
        }

        return ssrs;
    }

    /// <summary>
    /// Sets the flag first so the callbacks stop sending, then starts the unsubscribe pass. The
    /// returned task is not awaited, so Dispose returns before the pass completes.
    /// </summary>
    public void Dispose()
    {
        _disposed = true;
        UnsubscribeFromAllFeeds();
    }

    /// <summary>
    /// Written by Dispose and read by the entry point and by every callback. It is never reset, so
    /// disposal is one-way.
    /// </summary>
    private bool _disposed;
    private readonly Guid _automationId;
    private readonly EngineSideAutomationSocket _serverSocket;
    private readonly ILogger _logger;
    private readonly AutomationManager _automationManager;
}
