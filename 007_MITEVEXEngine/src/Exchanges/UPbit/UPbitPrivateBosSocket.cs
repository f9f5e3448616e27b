/*
 * Private UPbit websocket for the account's asset and order streams. It authenticates with a
 * signed JWT in the authorization header instead of an authentication message. Subscriptions go
 * through the base class, and their ids carry only the stream type, e.g. 'myAsset'. Once
 * SubscribeToPing is called, a PING subscription is registered and a ping request is sent every 10
 * seconds.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Text;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Models.DTO.Socket;
using MITEVEX.Models.Interfaces;
using Microsoft.IdentityModel.Tokens;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.UPbit
{
	public class UPbitPrivateBosSocket : UPbitBosSocketBase
	{
        public override string WsUrlLive => "wss://api.upbit.com/websocket/v1/private";

        /// <summary>
        /// A plain base subscription rather than a UPbit one, so the base class's rebuild and
        /// snapshot steps pass it by; its id matches the 'PING' that the base handler refreshes on
        /// a health reply.
        /// </summary>
        private MITEVEX.Engine.Exchanges.Sockets.BosSocketSubscriptionBase pingSub = new MITEVEX.Engine.Exchanges.Sockets.BosSocketSubscriptionBase()
        {
            SubscriptionId = "PING",
            IsPrivate = false,
            SubscribeRequest = new UPbitPingSocketRequest(BosSocketRequestType.Subscribe)
        };

        private System.Threading.Timer _pingTimer;

        public UPbitPrivateBosSocket(MITEVEX.Engine.Credentials.ApiKey key, ILogger logger, Func<UPbitBaseSocketMessage, Task> messageProcessor, MITEVEX.Engine.ServicePackages.ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(key, logger, messageProcessor, "UPbit Private WebSocket", "UPbit Private WebSocket", true, exchangeServicePackage, sWFunnel)
		{
			UseSubscriptionsNew_ACTIVE_mechanism = true;
			// Headers come through this delegate, and each call to GetCustomHeaderItems signs a
			// new token with a fresh nonce.
			GetCustomHeaders = GetCustomHeaderItems;
		}

		public Dictionary<string, string> GetCustomHeaderItems()
		{
			var authenticationString = GetAuthToken();

			return new Dictionary<string, string> { { "authorization", authenticationString} };
		}


		/// <summary>
		/// Meant to be called once: a second call fails to add PING and throws. The timer is due at
		/// 0, so the first ping goes out immediately, and each tick re-arms it.
		/// </summary>
		public async Task SubscribeToPing()
        {
            if (!await TryAddSubscription("PING", pingSub))
            {
				await WriteToSocketLog("Subscribe - PING - could not be added twice");
				throw new Exception("We tried to add the same subscription twice. This doesn't make sense");
			}
			_pingTimer = new Timer(new TimerCallback(Ping_Tick));
			_pingTimer.Change(0, -1);
        }

		/// <summary>
		/// async void timer callback: failures are logged and swallowed so none escapes, and the
		/// finally block re-arms the timer 10 seconds after each send, so pings never overlap.
		/// </summary>
		private async void Ping_Tick(object state)
		{
            try
            {
                await Send(pingSub.SubscribeRequest, "Ping_Tick");
            }
			catch (Exception ex)
			{
				try
				{
					await Logger.Error("Failed to send ping message for UPbit private socket", "Ping_Tick");
				}
				catch (Exception)
				{
				}
			}
            finally
            {
                // After Dispose the field is null, so the ?. stops any further re-arming.
                _pingTimer?.Change(10000, -1);
            }
        }

		protected override Task<Sockets.BosSocketRequestBase> GetAuthenticationRequest()
        {
            throw new NotImplementedException("UPbit Authentication happens in headers");
        }

        /// <summary>
        /// No authentication message is sent after connecting; the header already carries the
        /// credentials.
        /// </summary>
        protected override bool NeedsAuthentication()
        {
            return false;
        }

        internal async Task SubscribeToMyAssets(SWSubscribeType subscribeType)
        {
            // With Codes null and no level, the subscription id is just the type, 'myAsset'.
            var bosSocketSubscriptionPOCO = new UPbitWebSocketSubscriptionItem
            {
                Codes = null,
                IsOnlyRealtime = null,
                IsOnlySnapshot = null,
                Type = "myAsset"
            };
            await PerformActualSubscription(subscribeType, bosSocketSubscriptionPOCO);
        }

        internal async Task SubscribeToMyOrders(SWSubscribeType subscribeType)
        {
            var bosSocketSubscriptionPOCO = new UPbitWebSocketSubscriptionItem
            {
                Codes = null,
                IsOnlyRealtime = null,
                IsOnlySnapshot = null,
                Type = "myOrder"
            };
            await PerformActualSubscription(subscribeType, bosSocketSubscriptionPOCO);
        }


        /// <summary>
        /// Claims hold the access key, a random lowercase GUID nonce so that no two tokens match,
        /// and the query hash algorithm. The token is signed with HMAC-SHA256 over the secret's
        /// bytes and returned with the 'Bearer ' prefix the header expects.
        /// </summary>
        private string GetAuthToken()
        {
            JwtPayload claims = new JwtPayload
            {
                { "access_key", Key.Id},
                { "nonce", Guid.NewGuid().ToString().ToLower()},
                { "query_hash_alg", "SHA512"}

            };

            var mySecret = Encoding.Default.GetBytes(Key.Secret);
            var mySecurityKey = new SymmetricSecurityKey(mySecret);
            var header = new JwtHeader(new SigningCredentials(mySecurityKey, SecurityAlgorithms.HmacSha256));
            var tokenS = new JwtSecurityToken(header, claims);
            var tokenHandler = new JwtSecurityTokenHandler();
            var tokenString = tokenHandler.WriteToken(tokenS);

            return "Bearer " + tokenString;
        }

        /// <summary>
        /// The ping timer is disposed and nulled after the base, so a tick that finishes later
        /// skips re-arming.
        /// </summary>
        public override void Dispose()
		{
            base.Dispose();
			_pingTimer?.Dispose();
			_pingTimer = null;
        }
    }
}
