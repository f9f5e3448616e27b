/*
 * Socket for the Binance portfolio-margin user stream, addressed by appending the listen key. Its
 * test address is the same as the USDT-margined user stream's, while the live address uses the
 * /pm/ws/ path. All behaviour is inherited from BinanceUserStreamBosSocketBase.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.Interfaces;
using System;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.Binance
{
	public class BinancePortfolioMarginedUserStreamBosSocket : BinanceUserStreamBosSocketBase
	{
		public override string WsUrlTest => "wss://stream.binancefuture.com/ws/" + _listenKey;
		public override string WsUrlLive => "wss://fstream.binance.com/pm/ws/" + _listenKey;

		public BinancePortfolioMarginedUserStreamBosSocket(
			ApiKey key,
			ILogger logger,
			Func<string, Task> messageProcessor,
			string listenKey,
			ExchangeServicePackage exchangeServicePackage,
			SWFunnel sWFunnel)
			: base(key, logger, messageProcessor, listenKey, "Binance Portfolio-Margined Derivatives UserStream BosSocket", "Binance makes use of ListenKeys: Authentication happens on the REST call. Also expect zero subscriptions for this socket. Balances and positions get fed via this UserStream.", exchangeServicePackage, sWFunnel)
		{
		}
	}
}
