/*
 * Socket for the Binance coin-margined futures user stream. The listen key obtained elsewhere is
 * appended to the test or live address. Message forwarding, the periodic listen-key check and the
 * authentication shortcut all come from BinanceUserStreamBosSocketBase.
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
	public class BinanceCoinMarginedUserStreamBosSocket : BinanceUserStreamBosSocketBase
	{
		/// <summary>
		/// _listenKey is read each time the property is evaluated, so the address reflects the
		/// field's current value.
		/// </summary>
		public override string WsUrlTest => "wss://dstream.binancefuture.com/ws/" + _listenKey;
		public override string WsUrlLive => "wss://dstream.binance.com/ws/" + _listenKey;
		public BinanceCoinMarginedUserStreamBosSocket(
			ApiKey key,
			ILogger logger,
			Func<string, Task> messageProcessor,
			string listenKey,
			ExchangeServicePackage exchangeServicePackage,
			SWFunnel sWFunnel)
			: base(key, logger, messageProcessor, listenKey, "Binance Coin-Margined Derivatives UserStream BosSocket", "Binance makes use of ListenKeys: Authentication happens on the REST call. Also expect zero subscriptions for this socket. Balances and positions get fed via this UserStream.", exchangeServicePackage, sWFunnel)
		{
		}
	}
}
