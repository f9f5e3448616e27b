/*
 * Handles the BitMEX private WebSocket for one API key. It parses each incoming message into a
 * base envelope first. Updates from the margin, position, order and execution tables are
 * deserialized into typed lists and passed to the supplied processor delegate, while
 * acknowledgement and info replies are only logged or change socket state. Subscriptions are
 * stored under the key "channel|keyId", and the same format is rebuilt when data or a subscribe
 * acknowledgement arrives. Authentication uses an HMAC-SHA256 signature over "GET/realtime" plus
 * an expiry time, signed with the key secret.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using System.Security.Cryptography;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using System.Text;

namespace MITEVEX.Engine.Exchanges.BitMEX
{
	public class BitmexPrivateSocket : BitmexBosSocketBase
	{
		public BitmexPrivateSocket(ApiKey key, ILogger logger, Func<BitmexSocketsMessageBase, Task> messageProcessor, ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel)
			: base(key, logger, messageProcessor, "BitMEX Private WebSocket", "BitMEX Private WebSocket", exchangeServicePackage, sWFunnel)
		{
			// The same delegate goes to the base constructor and into this field, and
			// ProcessMessage awaits it with each non-empty typed update.
			_messageProcessor = messageProcessor;
		}

		protected override async Task ProcessMessage(string message)
		{
			try
			{
				// This first pass reads only the common fields (Table, Success, Request,
				// Subscribe, Info), so the concrete data type can be chosen before a second
				// deserialization.
				var envelope = DeserializeObject<BitmexSocketsMessageBase>(message);

				// The branches run in order, so a message with a Table is treated as data even if
				// it also carries other fields.
				if (envelope.Table != null)
				{
					// For example, table "order" with key id "abc" gives "order|abc", the same key
					// that SubscribeToChannel stores.
					var subscriptionKey = envelope.Table + "|" + Key.Id;

					LogMessageCount(subscriptionKey);

					if (ShowMessagesInLog)
						await WriteToSocketLog(message);

					BitmexSocketsMessageBase responseObj = null;

					switch (envelope.Table)
					{
						case "margin":
							var balanceUpdateObj = DeserializeObject<BitmexSocketsDataMessage<List<BitmexMarginUpdate>>>(message);

							// A missing or empty Data list leaves responseObj null, so the
							// processor is never called with zero items.
							if (balanceUpdateObj.Data != null && balanceUpdateObj.Data.Count > 0)
								responseObj = balanceUpdateObj;

							break;
						case "position":
							var positionUpdateObj = DeserializeObject<BitmexSocketsDataMessage<List<BitmexPositionUpdate>>>(message);

							if (positionUpdateObj.Data != null && positionUpdateObj.Data.Count > 0)
								responseObj = positionUpdateObj;

							break;
						case "order":
							var orderUpdateObj = DeserializeObject<BitmexSocketsDataMessage<List<BitmexOrder>>>(message);

							if (orderUpdateObj.Data != null && orderUpdateObj.Data.Count > 0)
								responseObj = orderUpdateObj;

							break;
						case "execution":
							// Execution rows are read into the same BitmexOrder type as the order
							// table.
							var executionObj = DeserializeObject<BitmexSocketsDataMessage<List<BitmexOrder>>>(message);

							if (executionObj.Data != null && executionObj.Data.Count > 0)
								responseObj = executionObj;

							break;
					}

					if (responseObj != null)
						await _messageProcessor(responseObj);
				}
				else if (envelope.Success == true && envelope.Request.Operation == "authKeyExpires")
				{
					await WriteToSocketLog(message);

					// This runs when the exchange accepts the authKeyExpires request built by
					// GetAuthenticationRequest.
					await SetAsAuthenticated();
				}
				else if (envelope.Success == true)
				{
					await WriteToSocketLog(message);

					if (envelope.Subscribe != null)
					{
						// The acknowledgement names the channel, so this rebuilds the stored key
						// and flags that subscription as active; an unknown key is ignored.
						var subscriptionKey = envelope.Subscribe + "|" + Key.Id;

						LogMessageCount(subscriptionKey);

						BosSocketSubscriptionBase socketSubscription;

						if (TryGetSubscription(subscriptionKey, out socketSubscription))
							socketSubscription.IsActive = true;
					}
				}
				else if (envelope.Info != null)
				{
					await WriteToSocketLog(message);
				}
			}
			catch (Exception exc)
			{
				// Parse or processing failures, including ones thrown by the processor delegate,
				// are logged and not rethrown.
				await Logger.Error($"Unknown message inside {GetType().Name}: {exc.Message}", "ProcessMessage");
			}
		}

		public async Task SubscribeToBalances()
		{
			await SubscribeToChannel(BitmexBosSocketChannelTypePrivate.Balances, Key);
		}

		public async Task SubscribeToPositions()
		{
			await SubscribeToChannel(BitmexBosSocketChannelTypePrivate.Positions, Key);
		}

		public async Task SubscribeToOrders()
		{
			await SubscribeToChannel(BitmexBosSocketChannelTypePrivate.Orders, Key);
		}

		public async Task SubscribeToExecutions()
		{
			await SubscribeToChannel(BitmexBosSocketChannelTypePrivate.Executions, Key);
		}

		string GetChannelName(BitmexBosSocketChannelTypePrivate channelType)
		{
			switch (channelType)
			{
				case BitmexBosSocketChannelTypePrivate.Balances:
					return "margin";
				case BitmexBosSocketChannelTypePrivate.Positions:
					return "position";
				case BitmexBosSocketChannelTypePrivate.Orders:
					return "order";
				case BitmexBosSocketChannelTypePrivate.Executions:
					return "execution";
				default:
					// An enum value outside the four mapped channels throws.
					throw new Exception("Bitmex private channel type not recognised");
			}
		}

		async Task SubscribeToChannel(BitmexBosSocketChannelTypePrivate channelType, ApiKey key)
		{
			var channelName = GetChannelName(channelType);

			var subscriptionKey = channelName + "|" + key.Id;

			var subscribeRequest = new BitmexSocketRequest(BosSocketRequestType.Subscribe);
			subscribeRequest.Operation = "subscribe";
			subscribeRequest.Args.Add(channelName);

			// The unsubscribe request is built together with the subscribe request and stored with
			// the same subscription record.
			var unsubscribeRequest = new BitmexSocketRequest(BosSocketRequestType.Unsubscribe);
			unsubscribeRequest.Operation = "unsubscribe";
			unsubscribeRequest.Args.Add(channelName);

			var subscription = new BosSocketSubscriptionBase()
			{
				SubscribeRequest = subscribeRequest,
				UnSubscribeRequest = unsubscribeRequest
			};

			var bitmexSocketSubscriptionPOCO = new BitmexSocketSubscription();
			bitmexSocketSubscriptionPOCO.KeyId = key.Id;
			bitmexSocketSubscriptionPOCO.IsPrivate = true;				
			bitmexSocketSubscriptionPOCO.SubscribeRequest = subscribeRequest;
			bitmexSocketSubscriptionPOCO.UnSubscribeRequest = unsubscribeRequest;

			await WriteToSocketLog("Subscribe - " + subscriptionKey);

			BosSocketSubscriptionBase socketSubscription;

			// An existing subscription keeps its stored requests and is only unmarked for
			// unsubscription. The new record is added only when no entry exists, and the subscribe
			// request is sent in both cases.
			if (TryGetSubscription(subscriptionKey, out socketSubscription))
				socketSubscription.MarkedForUnsubscription = false;
			else
				await TryAddSubscription(subscriptionKey, bitmexSocketSubscriptionPOCO);

			await Send(bitmexSocketSubscriptionPOCO.SubscribeRequest, nameof(SubscribeToChannel));
		}

		protected override Task<BosSocketRequestBase> GetAuthenticationRequest()
		{
			var authRequest = new BitmexSocketRequest(BosSocketRequestType.Other);
			authRequest.Operation = "authKeyExpires";

			// Each call yields a fresh expiry and signature.
			GetWebSocketAuthentication(Key, out long expires, out var signature);

			// The arguments must stay in this order: key id, expiry, then signature.
			authRequest.Args.Add(Key.Id);
			authRequest.Args.Add(expires);
			authRequest.Args.Add(signature);

			return Task.FromResult<BosSocketRequestBase>(authRequest);
		}

		public void GetWebSocketAuthentication(ApiKey key, out long expires,out string signature)
		{
			expires = Expires();

			// With an expiry of 1000060 the signed text is "GET/realtime1000060".
			var message = "GET" + "/realtime" + expires.ToString();
			var hmac = hmacsha256(Encoding.UTF8.GetBytes(key.Secret), Encoding.UTF8.GetBytes(message));
			// The 32-byte HMAC becomes a 64-character lowercase hex string.
			signature = ByteArrayToString(hmac);	
		}

		private byte[] hmacsha256(byte[] keyByte, byte[] messageBytes)
		{
			using (var hash = new HMACSHA256(keyByte))
			{
				return hash.ComputeHash(messageBytes);
			}
		}

		public static string ByteArrayToString(byte[] ba)
		{
			// Capacity is two characters per byte, and "x2" zero-pads, so 0x0A becomes "0a".
			StringBuilder hex = new StringBuilder(ba.Length * 2);
			foreach (byte b in ba)
				hex.AppendFormat("{0:x2}", b);
			return hex.ToString();
		}

		/// <summary>
		/// The expiry is the current UTC time in seconds, as returned by SecondsFromDateTimeUTC,
		/// plus 60.
		/// </summary>
		private long Expires()
		{
			return TimeUtils.SecondsFromDateTimeUTC(Time.SWDateTime.UTCNow) + 60; // 1 min in the future
		}
	}
}
