/*
 * Socket for the Binance options user stream, addressed by a listen key appended to the URL. It
 * reports that no authentication is needed. Incoming binary frames are decompressed and passed as
 * text to the injected processor. Failures are logged and swallowed, so a bad frame does not stop
 * the socket.
 */
using Newtonsoft.Json.Linq;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using System;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.Binance
{
	public class BinanceOptionsUserStreamBosSocket : BosSocketBase
	{
		private Func<string, Task> _messageProcessor;
		private string _listenKey;

		public override string WsUrlTest => "wss://testnetws.binanceops.com/ws/" + _listenKey;
		public override string WsUrlLive => "wss://vstream.binance.com/ws/" + _listenKey;

		public BinanceOptionsUserStreamBosSocket(ApiKey key, ILogger logger, Func<string, Task> messageProcessor, string listenKey, ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel)
			: base(key, logger, "Binance Options UserStream BosSocket", "Binance makes use of ListenKeys: Authentication happens on the REST call. Also expect zero subscriptions for this socket. Balances, Positions and Orders get fed via UserStream.",
				  exchangeServicePackage,
				  sWFunnel,
				  null)
		{
			_messageProcessor = messageProcessor;
			_listenKey = listenKey;
		}
		/// <summary>
		/// Overrides ProcessData rather than ProcessMessage, so every frame goes through
		/// EngineUtils.Decompress first. An exception from either decompression or the processor
		/// lands in the same catch block.
		/// </summary>
		protected override async Task ProcessData(byte[] data)
		{
			try
			{
				var decompressedData = EngineUtils.Decompress(data);
				await _messageProcessor(decompressedData);
			}
			catch (Exception ex)
			{
				await Logger.Error(ex, nameof(ProcessData));
			}
		}

		/// <summary>
		/// Returning false pairs with GetAuthenticationRequest throwing; the base must not request
		/// authentication for this socket.
		/// </summary>
		protected override bool NeedsAuthentication()
		{
			return false;
		}

		protected override Task<BosSocketRequestBase> GetAuthenticationRequest()
		{
			throw new NotImplementedException("Not needed for Binance - uses Rest requests to obtain a listenkey.");
		}
	}
}
