/*
 * Shared base for Binance user streams that are addressed by a listen key. Subclasses append the
 * key to their URL, and no login is sent: AuthenticateKey marks the socket authenticated
 * immediately. Every 10 seconds, a timer asks the server to list its subscriptions. If the reply
 * does not contain the current listen key, a SUBSCRIBE for it is sent. Messages containing an "id"
 * field are treated as control replies and consumed; every other message is forwarded unchanged to
 * the injected processor.
 */
using Newtonsoft.Json.Linq;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.Binance
{
	public abstract class BinanceUserStreamBosSocketBase : BosSocketBase
	{
		protected Func<string, Task> _messageProcessor;
		protected string _listenKey;
		Timer _listSubscriptionsTimer;
		int _listSubscriptionsTimerDelayMS = 10000;
		int _listSubscriptionsID = 999999999;

		public BinanceUserStreamBosSocketBase(
			ApiKey key,
			ILogger logger,
			Func<string, Task> messageProcessor,
			string listenKey,
			string name,
			string description,
			ExchangeServicePackage exchangeServicePackage,
			SWFunnel sWFunnel)
			: base(key, logger, name, description, exchangeServicePackage, sWFunnel)
		{
			UseSubscriptionsNew_ACTIVE_mechanism = true;

			_messageProcessor = messageProcessor;
			_listenKey = listenKey;
			// One-shot timer, first firing after 10 seconds; each tick re-arms it in its finally
			// block, so ticks never overlap.
			_listSubscriptionsTimer = new Timer(ListSubscriptionsTimer, null, _listSubscriptionsTimerDelayMS, -1);
		}

		protected override Task<BosSocketRequestBase> GetAuthenticationRequest()
		{
			throw new NotImplementedException("No authentication needed: the listen key is part of the stream's address");
		}

		/// <summary>
		/// async void timer callback, so every exception is caught here, including failures while
		/// logging, to keep them from escaping unobserved.
		/// </summary>
		private async void ListSubscriptionsTimer(object? state)
		{
			try
			{
				if (IsOpen && IsConnected)
				{
					// Produces {"method":"LIST_SUBSCRIPTIONS","id":999999999}; the fixed id is how
					// the reply is recognised below.
					var json = $"{{\"method\":\"LIST_SUBSCRIPTIONS\",\"id\":{_listSubscriptionsID}}}";
					await Send(json);
				}
			}
			catch (Exception ex)
			{
				try
				{
					await Logger.Error(ex, nameof(ListSubscriptionsTimer));
				}
				catch (Exception) { }
			}
			finally
			{
				_listSubscriptionsTimer.Change(_listSubscriptionsTimerDelayMS, -1);
			}
		}

		protected override async Task ProcessMessage(string message)
		{
			try
			{
				await WriteToSocketLog(message);



				// Text match only: any message containing "id": takes this path and is never
				// forwarded, whether or not it answers one of this socket's requests.
				if (message.Contains("\"id\":"))
				{
					var msg = DeserializeObject<Binance_Subscription_Confirmation>(message, nameof(ProcessMessage));
					// Only the list reply is inspected; the reply to the SUBSCRIBE below, with id
					// 123, falls through to the return.
					if (msg.Id == _listSubscriptionsID)
					{
						// A null Result triggers no action.
						if (msg.Result != null && !msg.Result.Contains(_listenKey))
						{
							// We are subscribed to the wrong listenkey! This is usually due to a reconnection. We need to immediately subscribe to new listenkey, as Binance only sends updates from after subscription has happened!
							var subscribeCommand = "{\"method\":\"SUBSCRIBE\",\"params\":[\"" + _listenKey + "\"],\"id\":123}";
							await Send(new SimpleBosSocketRequest(subscribeCommand, BosSocketRequestType.Subscribe), nameof(ProcessMessage));
						}
					}

					return;
				}

				await _messageProcessor(message);

			}
			catch (Exception ex)
			{
				await Logger.Error(ex, nameof(ProcessMessage));
			}
		}
		/// <summary>
		/// No request is sent; the listen key in the address stands in for authentication.
		/// </summary>
		protected override async Task AuthenticateKey()
		{
			await SetAsAuthenticated();
		}

		protected override bool NeedsAuthentication()
		{
			return false;
		}

	}
}
