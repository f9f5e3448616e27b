/*
 * Common Bybit V5 socket logic on top of BosSocketBase. Subscribe keeps one subscription record
 * per topic and sends its request, and ProcessMessage matches the server's acknowledgement back by
 * ReqId to set or clear IsActive. Data messages go to the handler given at construction. Until
 * Dispose, two timers send a ping every five seconds and resend subscribe requests that have
 * produced no message yet.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges.Bybit
{


	public abstract class BybitSocketBase : BosSocketBase
	{

		/// <summary>
		/// This handler receives only responses that carry Data, and replies to ops never reach it.
		/// </summary>
		protected Func<BybitSocketResponse, Task> _messageProcessor;
		protected Timer _pingTimer;
		private Timer _inactiveSubscriptionsCheckTimer;

		public BybitSocketBase(Func<BybitSocketResponse, Task> messageHandler,
			ApiKey key,
			ILogger logger,
			string name,
			string description,
			ExchangeServicePackage exchangeServicePackage,
			SWFunnel sWFunnel)
			: base(key, logger, name, description, exchangeServicePackage, sWFunnel)
		{
			UseSubscriptionsNew_ACTIVE_mechanism = true;
			_messageProcessor = messageHandler;
			// The first ping goes out after 1000 ms, then one every 5000 ms.
			_pingTimer = new Timer(_pingTimerCallBack, null, 1000, 5000);
			// A period of -1 makes this a one-shot timer, and the callback re-arms it itself so
			// runs never overlap.
			_inactiveSubscriptionsCheckTimer = new Timer(_inactiveSubscriptionsCheckTimerCallBack, null, 5000,-1);
		}

		private async void _inactiveSubscriptionsCheckTimerCallBack(object? state)
		{
			try
			{
				foreach (var subscriptioN in GetBosSocketSubscriptionsInternal())
				{
					// An active subscription whose LastMessageReceivedUTC is still
					// DateTime.MinValue has had no message yet, so its subscribe request is sent
					// again.
					if (subscriptioN.IsActive && subscriptioN.LastMessageReceivedUTC == DateTime.MinValue)
					{
						await Send(subscriptioN.SubscribeRequest, nameof(_inactiveSubscriptionsCheckTimerCallBack));
					}
				}
			}
			catch (Exception ex)
			{
				try
				{
					await Logger.Error(ex, nameof(_inactiveSubscriptionsCheckTimerCallBack));
				}
				catch (Exception) { }
				
			}
			finally
			{
				// Re-arming in finally keeps the check running every 5 seconds even after errors.
				// ObjectDisposedException is caught because Dispose may already have released the
				// timer.
				try { _inactiveSubscriptionsCheckTimer?.Change(5000,-1); } catch (ObjectDisposedException) { }
			}
		}

		private async void _pingTimerCallBack(object? state)
		{
			try
			{
				if (IsOpen)
				{
					await Send(new BybitSocketPingRequest(), nameof(_pingTimerCallBack));
				}				
			}
			catch (Exception ex)
			{
				try { await Logger.Error(ex, nameof(_pingTimerCallBack)); } catch (Exception) { }
				
			}
		}

		/// <summary>
		/// Calls MessageNoticed on each subscription whose SubscriptionId equals the message topic.
		/// </summary>
		private void LogMessageCount(string? topic)
		{
			foreach (var subscription in GetBosSocketSubscriptionsInternal())
			{
				if(subscription.SubscriptionId == topic)
				{
					subscription.MessageNoticed();
				}
			}
		}

		/// <summary>
		/// Both requests use the topic as ReqId, which lets ProcessMessage find the record again
		/// from the acknowledgement.
		/// </summary>
		private BosSocketSubscriptionBase CreateBaseSubscription(string topic)
		{
			var subscribeMessage = new BybitSocketRequest(BosSocketRequestType.Subscribe);
			subscribeMessage.Op = "subscribe";
			subscribeMessage.ReqId = topic;
			subscribeMessage.Args.Add(topic);

			var unSubscribeMessage = new BybitSocketRequest(BosSocketRequestType.Unsubscribe);
			unSubscribeMessage.Op = "unsubscribe";
			unSubscribeMessage.ReqId = topic;
			unSubscribeMessage.Args.Add(topic);

			BosSocketSubscriptionBase bosSocketSubscriptionPOCO = new BosSocketSubscriptionBase();
			bosSocketSubscriptionPOCO.SubscribeRequest = subscribeMessage;
			bosSocketSubscriptionPOCO.UnSubscribeRequest = unSubscribeMessage;

			return bosSocketSubscriptionPOCO;
		}

		protected override async Task ProcessMessage(string message)
		{
			try
			{

				var response = DeserializeObject<BybitSocketResponse>(message);


				if (!string.IsNullOrEmpty(response.Topic))
				{
					if (!TryGetSubscription(response.Topic, out var bosSocketSubscriptionPOCOTemp))
					{
						//this create is to allow unknown messages to be traced
						var bosSocketSubscriptionPOCO = CreateBaseSubscription(response.Topic);
						// Marked active at once because data is already arriving on this topic.
						bosSocketSubscriptionPOCO.IsActive = true;
						await TryAddSubscription(response.Topic, bosSocketSubscriptionPOCO);
					}

					if (ShowMessagesInLog)
					{
						await WriteToSocketLog(response.Topic);
					}
				}

				// Runs for every message, including replies that have no topic.
				LogMessageCount(response.Topic);				

				//trades, orderbook and candles are "data" messages
				if (response.Data != null)
				{
					await _messageProcessor.Invoke(response);
					return;
				}

				if (response.Op == "subscribe")
				{

					await WriteToSocketLog(message);

					// A failed subscribe reply is only logged, and IsActive stays as it was.
					if (response.Success)
					{
						if (TryGetSubscription(response.ReqId!, out var bosSocketSubscriptionPOCO))
						{
							bosSocketSubscriptionPOCO.IsActive = true;						
						}
					}

					return;

				}
				if (response.Op == "unsubscribe")
				{

					await WriteToSocketLog(message);

					// IsActive is cleared on any unsubscribe reply, but the record is removed only
					// when Subscribe marked it for unsubscription.
					if (TryGetSubscription(response.ReqId!, out var bosSocketSubscriptionPOCO))
					{
						bosSocketSubscriptionPOCO.IsActive = false;

						if(bosSocketSubscriptionPOCO.MarkedForUnsubscription)
						{
							await TryRemoveSubscription(response.ReqId);
						}										
					}

					return;
				}


				if (response.Op == "auth")
				{
					await WriteToSocketLog(message);
					if (response.Success)
					{
						await SetAsAuthenticated();
					}

					return;
				}

				// Ping replies need no handling, and any other op is ignored.
				if (response.Op == "ping")
				{
					return;
				}


			}
			catch (Exception ex)
			{
				await Logger.Error("Unknown message inside " + this.GetType().Name + ": " + ex.Message, nameof(ProcessMessage));
			}
		}

		protected async Task Subscribe(SWSubscribeType subscribeType, string topic)
		{
	
			var bosSocketSubscriptionPOCO = CreateBaseSubscription(topic);
						
			if (subscribeType == SWSubscribeType.Subscribe)
			{
				await WriteToSocketLog("Subscribe - " + topic);

				await TryAddSubscription(topic, bosSocketSubscriptionPOCO);
					
				await Send(bosSocketSubscriptionPOCO.SubscribeRequest, nameof(Subscribe));

				

			}
			else
			{
				await WriteToSocketLog("Unsubscribe - " + topic);

				// The record may not exist yet, so the lookup is tried up to three times, 2
				// seconds apart. If it is never found, no unsubscribe request is sent.
				for(int i = 0; i < 3; i++)
				{
					if (TryGetSubscription(topic, out var foundPOCO))
					{
						foundPOCO.MarkedForUnsubscription = true;

						await Send(foundPOCO.UnSubscribeRequest, nameof(Subscribe));

						break;
					}

					await Task.Delay(2000);
				}

				
			}
		}

		/// <summary>
		/// Public sockets have nothing to sign and return null, while BybitPrivateSocket overrides
		/// this.
		/// </summary>
		protected override async Task<BosSocketRequestBase?> GetAuthenticationRequest()
		{
			await Logger.Warn("Not expecting socket authentication for public data.");
			return null;
		}

		public override void Dispose()
		{
			// Both timers are stopped before base.Dispose runs.
			_pingTimer?.Dispose();
			_pingTimer = null;
			_inactiveSubscriptionsCheckTimer?.Dispose();
			_inactiveSubscriptionsCheckTimer = null;
			base.Dispose();
		}
	}

}
