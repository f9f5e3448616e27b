/*
 * Socket for the Binance WebSocket API user-data stream, which subscribes with a signed request
 * rather than a listen key. Ten seconds after construction, and again after each tick finishes, a
 * timer sends a session.subscriptions query. Each reply carrying a Result list either marks the
 * socket authenticated (non-empty list) or triggers a fresh subscription request (empty list).
 * Messages carrying an Event are forwarded as text to the injected processor. Signatures use
 * Ed25519 when the secret is such a key, and HMAC-SHA256 otherwise.
 */
using Newtonsoft.Json.Linq;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.Binance
{
	public class BinanceSpotUserDataBosSocket : BosSocketBase
	{
		protected Func<string, Task> _messageProcessor;
		/// <summary>
		/// One-shot timer that re-arms itself in the tick's finally block, so ticks never overlap.
		/// </summary>
		private Timer _sessionStatusTimer;

		public override string WsUrlTest => "wss://ws-api.testnet.binance.vision/ws-api/v3";
		public override string WsUrlLive => "wss://ws-api.binance.com:443/ws-api/v3";
		int _sessionStatusTimerDelayMS = 10000;
		int _sessionStatusId = 999999999;

		public BinanceSpotUserDataBosSocket(
			ApiKey key,
			ILogger logger,
			Func<string, Task> messageProcessor,
			string name,
			string description,
			ExchangeServicePackage exchangeServicePackage,
			SWFunnel sWFunnel)
			: base(key, logger, name, description, exchangeServicePackage, sWFunnel)
		{
			UseSubscriptionsNew_ACTIVE_mechanism = true;
			_messageProcessor = messageProcessor;
			// A period of -1 means the timer fires once. Periodic behaviour comes only from the
			// Change call at the end of each tick.
			_sessionStatusTimer = new Timer(SessionStatusTimer_Tick, null, _sessionStatusTimerDelayMS, -1);
		}

		/// <summary>
		/// As an async void handler it must not let exceptions escape, since those would go
		/// unobserved and could bring down the process. The inner try also swallows logging
		/// failures.
		/// </summary>
		private async void SessionStatusTimer_Tick(object? state)
		{
			try
			{
				if (IsOpen && IsConnected)
				{
					// Fixed id; ProcessMessage does not compare ids, and treats any reply with a
					// Result list as the subscription list.
					var request = new { id = _sessionStatusId, method = "session.subscriptions" };
					await Send(SWSerializer.Serialize(request, null));
				}
			}
			catch (Exception ex)
			{
				try
				{
					await Logger.Error(ex, nameof(SessionStatusTimer_Tick));
				}
				catch (Exception) { }
			}
			finally
			{
				// Re-arms after every tick, including failed ones and ticks skipped because the
				// socket was closed, so polling resumes after a reconnect.
				_sessionStatusTimer.Change(_sessionStatusTimerDelayMS, -1);
			}
		}
		protected override async Task ProcessMessage(string message)
		{
			try
			{
				await WriteToSocketLog(message);

				var response = DeserializeObject<BinanceUserDataWebSocketSubscriptionResponse>(message, nameof(ProcessMessage));
				if (response.Result != null)
				{
					// A non-empty list means the user-data subscription is live, which counts as
					// authentication here.
					if (!_isAuthenticated && response.Result.Count > 0)
					{
						await SetAsAuthenticated();
					}

					// An empty list means the subscription was lost, for example after a
					// reconnect, so a new one is sent. With the 10-second poll, recovery takes
					// about one tick.
					if (response.Result.Count == 0)
					{
						var subscribeCommand = await GetAuthenticationRequest();
						await Send(subscribeCommand, nameof(ProcessMessage));
					}
					
					// Subscription-list replies stop here and are never forwarded to the
					// processor.
					return;
				}

				if (response.Event != null)
				{
					// Only the Event payload is forwarded, serialized back to text; the outer
					// envelope is dropped.
					await _messageProcessor(response.Event.ToString());
				}
			}
			catch (Exception ex)
			{
				await Logger.Error(ex, nameof(ProcessMessage));
			}
		}

		protected override Task<BosSocketRequestBase> GetAuthenticationRequest()
		{
			// One millisecond UTC timestamp is used both inside the signed payload and as
			// Params.Timestamp, so the two always match.
			var nonce = TimeUtils.MillisecondsFromDateTimeUTC(SWDateTime.UTCNow);
			// The signed payload holds exactly the apiKey and timestamp pairs, in that order; any
			// change to the params must be mirrored here.
			var signaturePayload = WebRequestHelpers.GetQueryString(new StringObjectPairCollection() { { "apiKey", Key.Id }, { "timestamp", nonce } });
			var signature = GetSignatureFromPayload(signaturePayload);

			var subscribeCommand = new BinanceSpotUserDataWebSocketRequest(BosSocketRequestType.Subscribe)
			{
				Id = Guid.NewGuid().ToString(),
				Method = "userDataStream.subscribe.signature",
				Params = new Binance_Socket_UserData_Subscription_ApiKeyParams()
				{
					Apikey = Key.Id,
					Signature = signature,
					Timestamp = nonce
				}
			};

			return Task.FromResult<BosSocketRequestBase>(subscribeCommand);
		}

		private string GetSignatureFromPayload(string signaturePayload)
		{
			var sigbytes = UTF8Encoding.UTF8.GetBytes(signaturePayload);

			// An Ed25519 secret yields a Base64 signature; any other secret is used as UTF-8 HMAC
			// key material.
			if (SWCryptographyService.IsED25519PrivateKey(Key.Secret))
			{
				var raw = SWCryptographyService.ExtractED25519PrivateKeyBytes(Key.Secret);
				var signature = SWCryptographyService.SignED25519(raw, sigbytes);
				return Convert.ToBase64String(signature);
			}

			var secret = UTF8Encoding.UTF8.GetBytes(Key.Secret);
			using (var hmac = new HMACSHA256(secret))
			{
				// BitConverter produces "AB-01"-style text; removing the dashes and lower-casing
				// gives "ab01", i.e. lowercase hex with no separators.
				return BitConverter.ToString(hmac.ComputeHash(sigbytes)).Replace("-", "").ToLower();
			}
		}
	}
}
