/*
 * Bybit V5 public spot stream socket that inherits its ticker, trade, order book and kline
 * subscriptions from BybitPublicSocketBase and only supplies the spot endpoints for testnet and
 * live.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Credentials;

namespace MITEVEX.Engine.Exchanges.Bybit
{
	public class BybitSpotPublicSocket : BybitPublicSocketBase
	{
		public BybitSpotPublicSocket(Func<BybitSocketResponse, Task> messageHandler,
			ApiKey key,
			ILogger logger,
			string name,
			string description,
			ExchangeServicePackage exchangeServicePackage,			
			SWFunnel sWFunnel)
			: base(messageHandler, key, logger, name, description, exchangeServicePackage, sWFunnel)
		{
		}

		public override string WsUrlTest => "wss://stream-testnet.bybit.com/v5/public/spot";
		public override string WsUrlLive => "wss://stream.bybit.com/v5/public/spot";
	}
}
