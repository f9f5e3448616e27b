/*
 * Socket for the Binance USDT-margined futures user stream, addressed by appending the listen key.
 * The live address uses the /private/ws/ path, and the test address matches the portfolio-margin
 * socket's. Message handling, the periodic listen-key check and the authentication shortcut are
 * all inherited from BinanceUserStreamBosSocketBase.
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
	public class BinanceUSDTMarginedUserStreamBosSocket : BinanceUserStreamBosSocketBase
	{
		public override string WsUrlTest => "wss://stream.binancefuture.com/ws/" + _listenKey;
		public override string WsUrlLive => "wss://fstream.binance.com/private/ws/" + _listenKey;

		public BinanceUSDTMarginedUserStreamBosSocket(
			ApiKey key,
			ILogger logger,
			Func<string, Task> messageProcessor,
			string listenKey,
			ExchangeServicePackage exchangeServicePackage,
			SWFunnel sWFunnel)
			: base(key, logger, messageProcessor, listenKey, "Binance USDT-Margined Derivatives UserStream BosSocket", "Binance makes use of ListenKeys: Authentication happens on the REST call. Also expect zero subscriptions for this socket. Balances, Positions and Orders get fed via UserStream.", exchangeServicePackage, sWFunnel)
		{
		}
	}
}
