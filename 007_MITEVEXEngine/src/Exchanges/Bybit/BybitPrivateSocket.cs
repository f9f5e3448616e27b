/*
 * Bybit V5 private stream socket that subscribes to account topics through the shared Subscribe in
 * BybitSocketBase. It also builds the signed auth message, whose successful reply ProcessMessage
 * in BybitSocketBase turns into SetAsAuthenticated.
 */
using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Credentials;
using System.Security.Cryptography;
using System.Text;

namespace MITEVEX.Engine.Exchanges.Bybit
{
	public class BybitPrivateSocket : BybitSocketBase
	{
		public BybitPrivateSocket(Func<BybitSocketResponse, Task> messageHandler,
			ApiKey key,
			ILogger logger,
			string name,
			string description,
			ExchangeServicePackage exchangeServicePackage,
			SWFunnel sWFunnel)
			: base(messageHandler, key, logger, name, description, exchangeServicePackage, sWFunnel)
		{
		}

		public override string WsUrlTest => "wss://stream-testnet.bybit.com/v5/private";
		public override string WsUrlLive => "wss://stream.bybit.com/v5/private";


		/// <summary>
		/// Private topics carry no symbol suffix, so the topic string is just the enum name, for
		/// example wallet.
		/// </summary>
		public async Task SubscribeToWallet(SWSubscribeType subscribeType)
		{
			await Subscribe(subscribeType, Bybit_Private_Socket_Topics.wallet.ToString());
		}

		public async Task SubscribeToPositions(SWSubscribeType subscribeType)
		{
			await Subscribe(subscribeType, Bybit_Private_Socket_Topics.position.ToString());
		}

		public async Task SubscribeToOrders(SWSubscribeType subscribeType)
		{
			await Subscribe(subscribeType, Bybit_Private_Socket_Topics.order.ToString());
		}

		public async Task SubscribeToExecutions(SWSubscribeType subscribeType)
		{
			await Subscribe(subscribeType, Bybit_Private_Socket_Topics.execution.ToString());
		}
		

		/// <summary>
		/// Builds the auth op. The expiry is the current UTC time in milliseconds plus 60000, one
		/// minute ahead. The signature is HMAC-SHA256 of "GET/realtime" followed by that number,
		/// keyed with the API secret.
		/// </summary>
		protected override Task<BosSocketRequestBase?> GetAuthenticationRequest()
		{
			long expires = TimeUtils.MillisecondsFromDateTimeUTC(SWDateTime.UTCNow) + 60000;

			byte[] keyBytes = Encoding.UTF8.GetBytes(Key.Secret);

			byte[] signatureBytes = Encoding.UTF8.GetBytes("GET/realtime" + expires);

			byte[]? messageHash = null;

			using (var hmac = new HMACSHA256(keyBytes))
			{
				messageHash = hmac.ComputeHash(signatureBytes);
			}

			// The hash is written as lowercase hex, two characters per byte, so 32 bytes give a
			// 64-character signature.
			StringBuilder sb = new StringBuilder(messageHash.Length * 2);

			foreach (byte b in messageHash)
			{
				sb.AppendFormat("{0:x2}", b);
			}

			var signature = sb.ToString();

			var authRequest = new BybitSocketRequest(BosSocketRequestType.Other);
			authRequest.Op = "auth";

			// Arguments go in the order key id, expiry, signature, and the expiry sent is the same
			// value that was signed.
			authRequest.Args = new List<string>()
			{
				Key.Id, expires.ToString(), signature
			};

			return Task.FromResult<BosSocketRequestBase?>(authRequest);
		}
	}


}
