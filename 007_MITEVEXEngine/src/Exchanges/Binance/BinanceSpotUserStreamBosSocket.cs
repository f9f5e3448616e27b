/*
 * Socket for the Binance spot user stream, addressed by appending the listen key to the URL, with
 * port 9443 on the live address. Unlike the other listen-key subclasses, it takes its name and
 * description from the caller. Everything else is inherited from BinanceUserStreamBosSocketBase.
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
	public class BinanceSpotUserStreamBosSocket : BinanceUserStreamBosSocketBase
	{
		public override string WsUrlTest => "wss://testnet.binance.vision/ws/" + _listenKey;
		public override string WsUrlLive => "wss://stream.binance.com:9443/ws/" + _listenKey;
		public BinanceSpotUserStreamBosSocket(ApiKey key, ILogger logger, Func<string, Task> messageProcessor, string listenKey, string name, string description, ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) 
			: base(key, logger, messageProcessor, listenKey, name, description, exchangeServicePackage, sWFunnel)
		{
		}
	}
}
