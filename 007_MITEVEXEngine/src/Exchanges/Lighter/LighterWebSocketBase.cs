/*
 * Base for the exchange's live WebSocket stream. It parses each incoming text into a
 * LighterWebSocketMessageBase and answers server pings with a pong. Replies of type "subscribed"
 * or "unsubscribed" switch the matching subscription's IsActive flag, and the message then goes to
 * the injected processor along with the first segment of its channel. Subclasses map a channel to
 * a subscription object through GetBosSocketSubscriptionBase, which Subscribe uses to register it
 * and send subscribe or unsubscribe requests.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges.Lighter;

// WS Docs
// https://apidocs.lighter.xyz/docs/websocket-reference

public abstract class LighterWebSocketBase : BosSocketBase
{
	/// <summary>
	/// The processor is called with the channel's first colon-separated segment, the raw message
	/// text and the parsed response, in that order.
	/// </summary>
	protected Func<string, string, LighterWebSocketMessageBase, Task> _messageProcessor;

	protected abstract Task<BosSocketSubscriptionBase> GetBosSocketSubscriptionBase(string channel);

	public override string WsUrlLive => "wss://mainnet.zklighter.elliot.ai/stream";

	/// <summary>
	/// Reading this property always throws, so only the live URL is usable.
	/// </summary>
	public override string WsUrlTest => throw new NotSupportedException("No testnet address is available for Lighter");


	protected LighterWebSocketBase(Func<string, string, LighterWebSocketMessageBase, Task> messageProcessor, ApiKey key, ILogger logger, string name, string description, ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(key, logger, name, description, exchangeServicePackage, sWFunnel, null)
	{
		_messageProcessor = messageProcessor;
	}


	protected override async Task ProcessMessage(string message)
	{
		var response = SWSerializer.Deserialize<LighterWebSocketMessageBase>(message);

		// A message that deserializes to null is logged once and dropped before it reaches the
		// processor.
		if (response is null)
		{
			await Logger.LogDebugMessageOnce("LighterBosSocket deserialized a message to null. Please ask a developer to follow up on this: " + message.ToString());
			return;
		}

		if (response.Type == "connected")
		{
			/*
				On WS connected wait for the first Ping command from the server. Once received -> send back the Pong command.

				https://github.com/elliottech/lighter-python/blob/main/examples/ws.py#L30
			 */
			return;
		}

		// Connected, ping and pong messages return early, so the processor never sees them.
		if (response.Type == "ping")
		{
			await Send("{\"type\":\"pong\"}");
			return;
		}

		if (response.Type == "pong")
		{
			return;
		}

		var typeSplit = response.Type.Split("/");
		string rootLabel = string.Empty;

		// Split returns at least one element, so rootLabel is the text before the first "/"; for
		// example, "subscribed/x" gives "subscribed".
		if (typeSplit.Length >= 1)
		{
			rootLabel = typeSplit[0];
		}

		// https://apidocs.lighter.xyz/reference/subscribe
		string channel = response.Channel.Replace(':', '/');

		// Subscriptions are keyed with slashes, so a channel "a:1" is looked up as "a/1".
		if (TryGetSubscription(channel, out var sub))
		{
			sub.MessageNoticed();

			if (string.Equals(rootLabel, "subscribed"))
			{
				sub.IsActive = true;
			}
			else if (string.Equals(rootLabel, "unsubscribed"))
			{
				sub.IsActive = false;

				// The entry is removed only if Subscribe marked it; an "unsubscribed" reply for
				// one that was re-subscribed in the meantime leaves it in place.
				if (sub.MarkedForUnsubscription)
				{
					await TryRemoveSubscription(channel);
				}
			}
		}

		// This runs whether or not a subscription matched, so acknowledgements reach the processor
		// too.
		var splitChannel = response.Channel.Split(":");
		response.SplitChannel = splitChannel;

		var rootLabelFromChannel = string.Empty;

		if (splitChannel.Length >= 1)
		{
			rootLabelFromChannel = splitChannel[0];
		}

		await _messageProcessor(rootLabelFromChannel, message, response);
	}

	protected async Task Subscribe(SWSubscribeType subscribeType, string channel)
	{
		var lighterSubscription = await GetBosSocketSubscriptionBase(channel);

		if (subscribeType == SWSubscribeType.Subscribe)
		{
			await WriteToSocketLog("Subscribe - " + lighterSubscription.SubscriptionId);
			// https://apidocs.lighter.xyz/reference/subscribe

			if (TryGetSubscription(lighterSubscription.SubscriptionId, out var sub))
			{
				sub.MarkedForUnsubscription = false;
			}
			else
			{
				await TryAddSubscription(lighterSubscription.SubscriptionId, lighterSubscription);
			}

			await Send(lighterSubscription.SubscribeRequest, "Subscribe");
		}
		else
		{
			await WriteToSocketLog("Unsubscribe - " + lighterSubscription.SubscriptionId);

			// Tries up to three times, two seconds apart, for the subscription to be registered;
			// if it never appears, no unsubscribe request is sent.
			for (int i = 0; i < 3; i++)
			{
				if (TryGetSubscription(lighterSubscription.SubscriptionId, out var sub))
				{
					sub.MarkedForUnsubscription = true; // this is so add channel callback gets execute to show subscription is gone
					await Send(lighterSubscription.UnSubscribeRequest, "Subscribe");
					break;
				}
				else
				{
					await Task.Delay(2_000);
				}
			}
		}
	}
}
