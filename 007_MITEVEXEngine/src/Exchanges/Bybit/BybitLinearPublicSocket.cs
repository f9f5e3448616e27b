/*
 * Two concrete public Bybit V5 stream sockets, one for linear and one for inverse contracts. Each
 * adds nothing to BybitPublicSocketBase but its endpoint addresses, so all subscription, ping and
 * message handling comes from the base classes, and the constructors only pass their arguments
 * through.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Credentials;

namespace MITEVEX.Engine.Exchanges.Bybit
{
	public class BybitLinearPublicSocket : BybitPublicSocketBase
	{		
		public BybitLinearPublicSocket(Func<BybitSocketResponse, Task> messageHandler,
			ApiKey key,
			ILogger logger,
			string name,
			string description,
			ExchangeServicePackage exchangeServicePackage,			
			SWFunnel sWFunnel)
			: base(messageHandler, key, logger, name, description, exchangeServicePackage, sWFunnel)
		{
		}

		/// <summary>
		/// Testnet and live addresses differ only in host, and the path suffix selects the linear
		/// category.
		/// </summary>
		public override string WsUrlTest => "wss://stream-testnet.bybit.com/v5/public/linear";
		public override string WsUrlLive => "wss://stream.bybit.com/v5/public/linear";
	}

	public class BybitInversePublicSocket : BybitPublicSocketBase
	{
		public BybitInversePublicSocket(Func<BybitSocketResponse, Task> messageHandler,
			ApiKey key,
			ILogger logger,
			string name,
			string description,
			ExchangeServicePackage exchangeServicePackage,
			SWFunnel sWFunnel)
			: base(messageHandler, key, logger, name, description, exchangeServicePackage, sWFunnel)
		{
		}

		/// <summary>
		/// Same layout as the linear socket, with the inverse category in the path.
		/// </summary>
		public override string WsUrlTest => "wss://stream-testnet.bybit.com/v5/public/inverse";
		public override string WsUrlLive => "wss://stream.bybit.com/v5/public/inverse";
	}
}
