/*
 * Shared base for Bybit public market-data sockets. It turns a topic kind and a symbol into a
 * Bybit topic string and hands it to Subscribe in BybitSocketBase, which handles both subscribing
 * and unsubscribing.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Credentials;

namespace MITEVEX.Engine.Exchanges.Bybit
{
	public abstract class BybitPublicSocketBase : BybitSocketBase
	{		
		public BybitPublicSocketBase(Func<BybitSocketResponse, Task> messageHandler,
			ApiKey key,
			ILogger logger,
			string name,
			string description,
			ExchangeServicePackage exchangeServicePackage,
			SWFunnel sWFunnel)
			: base(messageHandler, key, logger, name, description, exchangeServicePackage, sWFunnel)
		{
			// Public streams set MaximumMessageProcessDelay to 20000, a value the base class
			// interprets.
			MaximumMessageProcessDelay = 20000;
		}


		public async Task SubscribeToTickers(SWSubscribeType subscribeType, string symbolExchange)
		{
			// Topics join with dots, so tickers for BTCUSDT becomes tickers.BTCUSDT.
			await Subscribe(subscribeType, Bybit_Public_Socket_Topics.tickers.ToString() + "." + symbolExchange);
		}

		public async Task SubscribeToTrades(SWSubscribeType subscribeType, string symbolExchange)
		{			
			await Subscribe(subscribeType, Bybit_Public_Socket_Topics.publicTrade.ToString() + "." + symbolExchange);
		}

		/// <summary>
		/// Depth is fixed at 1000 levels in the topic, so BTCUSDT gives orderbook.1000.BTCUSDT.
		/// </summary>
		public async Task SubscribeToOrderBook_L1000(SWSubscribeType subscribeType, string symbolExchange)
		{
			await Subscribe(subscribeType, Bybit_Public_Socket_Topics.orderbook.ToString() + ".1000." + symbolExchange);
		}

		/// <summary>
		/// The interval comes before the symbol, so interval 5 and BTCUSDT give kline.5.BTCUSDT.
		/// </summary>
		public async Task SubscribeToKline(SWSubscribeType subscribeType, string symbolExchange, string interval)
		{
			await Subscribe(subscribeType, $"{Bybit_Public_Socket_Topics.kline.ToString()}.{interval}.{symbolExchange}");
		}
	}
}
