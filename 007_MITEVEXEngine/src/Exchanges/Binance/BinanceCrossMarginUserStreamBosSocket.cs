/*
 * Cross-margin variant of the spot user-data socket that subscribes with a listen token instead of
 * a signed API-key request. The base ProcessMessage sends GetAuthenticationRequest whenever the
 * session's subscription list comes back empty, so every resubscription from this class uses the
 * token.
 */
using Newtonsoft.Json.Linq;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.Interfaces;
using System;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.Binance
{
	public class BinanceCrossMarginUserStreamBosSocket : BinanceSpotUserDataBosSocket
	{
		protected string _listenToken;

		public BinanceCrossMarginUserStreamBosSocket(ApiKey key, ILogger logger, Func<string, Task> messageProcessor, string listenToken, string name, string description, ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel)
			: base(key, logger, messageProcessor, name, description, exchangeServicePackage, sWFunnel)
		{
			_listenToken = listenToken;
		}

		protected override Task<BosSocketRequestBase> GetAuthenticationRequest()
		{
			// A new Guid id is generated for each request, so repeated resubscriptions never share
			// an id.
			var subscribeCommand = new BinanceCrossMarginUserDataWebSocketRequest(BosSocketRequestType.Subscribe)
			{
				Id = Guid.NewGuid().ToString(),
				Method = "userDataStream.subscribe.listenToken",
				Params = new Binance_Socket_UserData_Subscription_ListenTokenParams()
				{
					ListenToken = _listenToken
				}
			};

			return Task.FromResult<BosSocketRequestBase>(subscribeCommand);
		}
	}
}
