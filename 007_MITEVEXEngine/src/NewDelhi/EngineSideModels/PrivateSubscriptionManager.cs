/*
 * Connects one private socket to the exchange wrapper for one API key. Subscribe and unsubscribe
 * requests are sent to that exchange, and its notifications are forwarded back over the same
 * socket. HandleSubscriptionRequest checks the channel name, looks up the exchange wrapper through
 * the SubWay, then runs a per-channel handler. Each handler adds or removes a callback, sometimes
 * pushes a snapshot, and finally sends an acknowledgement. Every callback reads the shared
 * _disposed flag before sending. Dispose sets that flag and then removes each subscription the
 * exchange reports for this instance.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.SubscriptionModels;

namespace MITEVEX.Engine.NewDelhi.EngineSideModels;

internal class PrivateSubscriptionManager : IDisposable
{
	/// <summary>
	/// Set only by Dispose and never cleared. Once it is true, requests are ignored and every
	/// callback returns without sending.
	/// </summary>
	private bool _disposed;

	private readonly ExchangeServicePackage _exchangeServicePackage;

	private string _apiKeyUniqueId;

	private EngineSidePrivateSocket _serverSocket;

	private readonly SubWay _subWay;

	/// <summary>
	/// Stays null until the first request for a known channel, because EnsureSWExchangeIsSet runs
	/// only after the channel check. Dispose relies on that null to skip unsubscribing.
	/// </summary>
	private SWExchangeBase _swExchange;

	internal PrivateSubscriptionManager(string apiKeyUniqueId, EngineSidePrivateSocket serverSocket, ExchangeServicePackage exchangeServicePackage, SubWay subWay)
	{
		_exchangeServicePackage = exchangeServicePackage;
		_apiKeyUniqueId = apiKeyUniqueId;
		_serverSocket = serverSocket;
		_subWay = subWay;
	}

	internal async Task HandleSubscriptionRequest(SWPrivateSocketMessage sm)
	{
		if (!_disposed)
		{
			SWChannel channel;
			// A channel name that is not in NewDelhiChannels gets an error reply. The exchange is
			// never looked up for it.
			if (!NewDelhiStatics.NewDelhiChannels.TryGetValue(sm.SubscriptionRequest.Channel, out channel))
			{
				await SendErrorMessage("Unknown Channel " + sm.SubscriptionRequest.Channel, sm);
				return;
			}
			// The exchange is looked up again on every request, and the result overwrites the
			// field each time.
			await EnsureSWExchangeIsSet();
			// A false Subscribe flag maps to UnSubscribe, so each handler below serves both
			// directions.
			SWSubscribeType subscriptionType = ((!sm.SubscriptionRequest.Subscribe) ? SWSubscribeType.UnSubscribe : SWSubscribeType.Subscribe);
			switch (channel)
			{
			case SWChannel.Balances:
				await HandleBalancesSubscription(sm, subscriptionType);
				break;
			case SWChannel.Positions:
				await HandlePositionsSubscription(sm, subscriptionType);
				break;
			case SWChannel.Orders:
				await HandleOrdersSubscription(sm, subscriptionType);
				break;
			case SWChannel.Fills:
				await HandleFillsSubscription(sm, subscriptionType);
				break;
			case SWChannel.ReconFeedback:
				await HandleReconFeedbackSubscription(sm, subscriptionType);
				break;
			case SWChannel.AccountInstruments:
				await HandleAccountInstrumentsSubscription(sm, subscriptionType);
				break;
			case SWChannel.RateLimits:
				await HandleRateLimitSubscription(sm, subscriptionType);
				break;
			// Reached only for a channel that NewDelhiChannels knows but that has no handler here.
			default:
				await SendErrorMessage($"Unknown Channel {channel}", sm);
				break;
			}
		}
	}

	private async Task HandleRateLimitSubscription(SWPrivateSocketMessage sm, SWSubscribeType subscriptionType)
	{
		// When the requestor has no sync context, neither the subscription call nor the
		// acknowledgement happens, so the client gets no reply.
		if (_swExchange.PrivateExchange.Requestor.SyncContext != null)
		{
			await _swExchange.SubscribeToRateLimitUpdates(subscriptionType, OnRateLimitsChanged);
			await CreateSuccessfulSubscriptionResponseAndSendItBack(sm, subscriptionType);
		}
	}

	private async Task HandleBalancesSubscription(SWPrivateSocketMessage sm, SWSubscribeType subscriptionType)
	{
		await _swExchange.SubscribeToBalanceDeltas(subscriptionType, HandleBalances, true);
		// A snapshot of current balances is sent whether the request was to subscribe or
		// unsubscribe. The client receives this data before the SubscriptionResponse.
		SWBalanceNotification snapshot = new SWBalanceNotification
		{
			ApiKeyUniqueId = _swExchange.SWExchangeInfo.KeyDTO.UniqueId,
			AddedOrUpdated = _swExchange.GetBalances()
		};
		await HandleBalances(snapshot);
		await CreateSuccessfulSubscriptionResponseAndSendItBack(sm, subscriptionType);
	}

	private async Task HandlePositionsSubscription(SWPrivateSocketMessage sm, SWSubscribeType subscriptionType)
	{
		await _swExchange.SubscribeToPositionsDeltas(subscriptionType, HandlePositions, true);
		SWPositionNotification snapshot = new SWPositionNotification
		{
			ApiKeyUniqueId = _swExchange.SWExchangeInfo.KeyDTO.UniqueId,
			AddedOrUpdated = _swExchange.GetPositions()
		};
		await HandlePositions(snapshot);
		await CreateSuccessfulSubscriptionResponseAndSendItBack(sm, subscriptionType);
	}

	private async Task HandleOrdersSubscription(SWPrivateSocketMessage sm, SWSubscribeType subscriptionType)
	{
		await _swExchange.SubscribeToOrderDeltas(subscriptionType, HandleOrders, true);
		SWOrderNotification snapshot = new SWOrderNotification
		{
			ApiKeyUniqueId = _swExchange.SWExchangeInfo.KeyDTO.UniqueId,
			AddedOrUpdated = _swExchange.GetOrders()
		};
		await HandleOrders(snapshot);
		await CreateSuccessfulSubscriptionResponseAndSendItBack(sm, subscriptionType);
	}

	/// <summary>
	/// Fills, recon feedback and account instruments send no snapshot, only the acknowledgement.
	/// </summary>
	private async Task HandleFillsSubscription(SWPrivateSocketMessage sm, SWSubscribeType subscriptionType)
	{
		await _swExchange.SubscribeToFillDeltas(subscriptionType, HandleFills, true);
		await CreateSuccessfulSubscriptionResponseAndSendItBack(sm, subscriptionType);
	}

	private async Task HandleReconFeedbackSubscription(SWPrivateSocketMessage sm, SWSubscribeType subscriptionType)
	{
		await _swExchange.SubscribeToReconFeedback(subscriptionType, HandleReconFeedback);
		await CreateSuccessfulSubscriptionResponseAndSendItBack(sm, subscriptionType);
	}

	private async Task HandleAccountInstrumentsSubscription(SWPrivateSocketMessage sm, SWSubscribeType subscriptionType)
	{
		await _swExchange.SubscribeToAccountInstrumentsUpdated(subscriptionType, HandleAccountInstrumentsUpdated, false);
		await CreateSuccessfulSubscriptionResponseAndSendItBack(sm, subscriptionType);
	}

	private Task OnRateLimitsChanged(List<RateLimitSnapshotDTO> snapshots)
	{
		if (_disposed)
		{
			return Task.CompletedTask;
		}
		return _serverSocket.Send(new SWPrivateSocketMessage
		{
			RateLimits = snapshots
		});
	}

	private Task HandleBalances(SWBalanceNotification balances)
	{
		if (_disposed)
		{
			return Task.CompletedTask;
		}
		return _serverSocket.Send(new SWPrivateSocketMessage
		{
			Balances = balances.AddedOrUpdated
		});
	}

	private Task HandlePositions(SWPositionNotification positions)
	{
		if (_disposed)
		{
			return Task.CompletedTask;
		}
		// Cast throws InvalidCastException if any element is not an SWPositionAPIDTO. The orders
		// and fills handlers behave the same way.
		List<SWPositionAPIDTO> posApi = positions.AddedOrUpdated.Cast<SWPositionAPIDTO>().ToList();
		return _serverSocket.Send(new SWPrivateSocketMessage
		{
			Positions = posApi
		});
	}

	private Task HandleOrders(SWOrderNotification orders)
	{
		if (_disposed)
		{
			return Task.CompletedTask;
		}
		List<SWOrderAPIDTO> ordersApi = orders.AddedOrUpdated.Cast<SWOrderAPIDTO>().ToList();
		return _serverSocket.Send(new SWPrivateSocketMessage
		{
			Orders = ordersApi
		});
	}

	private Task HandleFills(SWFillNotification fills)
	{
		if (_disposed)
		{
			return Task.CompletedTask;
		}
		List<SWFillAPIDTO> fillsApi = fills.AddedOrUpdated.Cast<SWFillAPIDTO>().ToList();
		return _serverSocket.Send(new SWPrivateSocketMessage
		{
			Fills = fillsApi
		});
	}

	private Task HandleReconFeedback(ReconTriesExceeded reconTriesExceeded)
	{
		if (_disposed)
		{
			return Task.CompletedTask;
		}
		return _serverSocket.Send(new SWPrivateSocketMessage
		{
			ReconFeedback = reconTriesExceeded
		});
	}

	private Task HandleAccountInstrumentsUpdated(AccountInstrumentsNotification ain)
	{
		if (_disposed)
		{
			return Task.CompletedTask;
		}
		return _serverSocket.Send(new SWPrivateSocketMessage
		{
			AccountInstrumentsNotification = ain
		});
	}

	private async Task SendErrorMessage(string message, SWPrivateSocketMessage sm)
	{
		_exchangeServicePackage.Logger?.Error(message, "SendErrorMessage");
		// The error reply carries the request's MessageId and BobId, so the client can match it to
		// the request that failed.
		await _serverSocket.CreateErrorMessageAndSendItBack(sm.MessageId, message, sm.SubscriptionRequest.BobId, "");
	}

	internal List<SubscriptionStatusResponse> RequestSubscriptionStatus(uint originalMessageId)
	{
		// Passes this instance to the exchange, so only subscriptions registered with this
		// manager's callbacks are expected back. Channel is carried as a string and is parsed
		// again in UnsubscribeFromAllFeeds.
		return (from x in _swExchange.GetSWSubscriptions(this)
			select

			new SubscriptionStatusResponse
			{
				APIKeyUniqueId = _swExchange.SWExchangeInfo.KeyDTO.UniqueId,
				OriginalMessageId = originalMessageId,
				Channel = x.Channel,
				SymbolSW = x.SymbolSW,
				CurrencyType = x.CurrencyType
			}).ToList();
	}

	private async Task UnsubscribeFromAllFeeds()
	{
		// Zero is passed as the message id because only the Channel of each entry is used here.
		foreach (SubscriptionStatusResponse item in RequestSubscriptionStatus(0u))
		{
			// A channel string that does not parse to SWChannel is logged once and skipped, and
			// the loop continues.
			if (!Enum.TryParse<SWChannel>(item.Channel, out var result))
			{
				await _exchangeServicePackage.Logger.LogWarningMessageOnce("Unexpected Channel " + item.Channel + " encountered in " + GetType().Name, null);
				continue;
			}
			// Only six channels have a case. An AccountInstruments entry matches none, so this
			// loop does not remove it.
			switch (result)
			{
			case SWChannel.Balances:
				await _swExchange.SubscribeToBalanceDeltas(SWSubscribeType.UnSubscribe, HandleBalances, false);
				break;
			case SWChannel.Positions:
				await _swExchange.SubscribeToPositionsDeltas(SWSubscribeType.UnSubscribe, HandlePositions, false);
				break;
			case SWChannel.Orders:
				await _swExchange.SubscribeToOrderDeltas(SWSubscribeType.UnSubscribe, HandleOrders, false);
				break;
			case SWChannel.Fills:
				await _swExchange.SubscribeToFillDeltas(SWSubscribeType.UnSubscribe, HandleFills, false);
				break;
			case SWChannel.ReconFeedback:
				await _swExchange.SubscribeToReconFeedback(SWSubscribeType.UnSubscribe, HandleReconFeedback);
				break;
			case SWChannel.RateLimits:
				await _swExchange.SubscribeToRateLimitUpdates(SWSubscribeType.UnSubscribe, OnRateLimitsChanged);
				break;
			}
		}
	}

	private Task EnsureSWExchangeIsSet()
	{
		// The lookup key has only UniqueId set. The method does its work synchronously and returns
		// an already completed task.
		_subWay.TryGetSWExchangeInternal(new ApiKeyDTO
		{
			UniqueId = _apiKeyUniqueId
		}, out _swExchange);
		return Task.CompletedTask;
	}

	private async Task CreateSuccessfulSubscriptionResponseAndSendItBack(SWPrivateSocketMessage osr, SWSubscribeType subscribeType)
	{
		SubscriptionResponse response = new SubscriptionResponse
		{
			BobId = osr.SubscriptionRequest.BobId,
			APIKeyUniqueId = osr.SubscriptionRequest.APIKeyUniqueId,
			OriginalMessageId = osr.MessageId,
			Channel = osr.SubscriptionRequest.Channel,
			Subscribe = (subscribeType == SWSubscribeType.Subscribe),
			Success = true
		};
		await _serverSocket.Send(new SWPrivateSocketMessage
		{
			SubscriptionResponse = response
		});
	}

	public void Dispose()
	{
		// The flag is set before unsubscribing, so callbacks that fire during teardown send
		// nothing to the socket.
		_disposed = true;
		if (_swExchange != null)
		{
			// This call is not awaited, so Dispose can return while the unsubscribe calls are
			// still running.
			UnsubscribeFromAllFeeds();
		}
	}
}
