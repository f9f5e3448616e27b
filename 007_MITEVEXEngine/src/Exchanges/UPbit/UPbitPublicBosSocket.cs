/*
 * Public UPbit websocket for market data. Each method builds a single-market item for ticker,
 * trade or orderbook and passes it to the base class's PerformActualSubscription, which handles
 * ids, request rebuilding and sending. Orderbook levels come from the market data provider's list
 * of supported levels for that market.
 */
using MITEVEX.Models.DTO.Socket;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.UPbit
{
	public class UPbitPublicBosSocket : UPbitBosSocketBase
	{
        public override string WsUrlLive => "wss://api.upbit.com/websocket/v1";

        private UPbitMarketDataProvider _uPbitMarketDataProvider;

        /// <summary>
        /// isPrivate is false, so subscription ids include the market code.
        /// </summary>
        public UPbitPublicBosSocket(MITEVEX.Engine.Credentials.ApiKey key, ILogger logger, Func<UPbitBaseSocketMessage, Task> messageProcessor, UPbitMarketDataProvider uPbitMarketDataProvider, MITEVEX.Engine.ServicePackages.ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(key, logger, messageProcessor, "UPbit Public WebSocket", "UPbit Public WebSocket", false, exchangeServicePackage, sWFunnel)
		{
			_uPbitMarketDataProvider = uPbitMarketDataProvider;
		}

		protected override Task<Sockets.BosSocketRequestBase> GetAuthenticationRequest()
		{
			throw new NotImplementedException();
		}

        /// <summary>
        /// The id becomes 'ticker_' plus the market code, e.g. 'ticker_KRW-BTC'.
        /// </summary>
        internal async Task SubscribeToTickerFeed(SWSubscribeType subscribeType, string symbolExchange)
        {
            var bosSocketSubscriptionPOCO = new UPbitWebSocketSubscriptionItem
            {
                Codes = new List<string> { symbolExchange },
                Type = "ticker"
            };
            await PerformActualSubscription(subscribeType, bosSocketSubscriptionPOCO);
        }

        internal async Task SubscribeToTradeFeed(SWSubscribeType subscribeType, string symbolExchange)
        {
            var bosSocketSubscriptionPOCO = new UPbitWebSocketSubscriptionItem
            {
                Codes = new List<string> { symbolExchange },
                Type = "trade"
            };
            await PerformActualSubscription(subscribeType, bosSocketSubscriptionPOCO);
        }

        /// <summary>
        /// Picks the lowest supported level. Example: levels {0, 10, 100} give level 0 and the id
        /// 'orderbook_KRW-BTC_0'.
        /// </summary>
        internal async Task SubscribeToOrderbookSmallestLevel(SWSubscribeType subscribeType, string symbolExchange)
        {
            var supportedLevels = await _uPbitMarketDataProvider.GetSupportedLevels(symbolExchange);
            var SmallestLVL = supportedLevels.SupportedLevels.Min();
            var bosSocketSubscriptionPOCO = new UPbitWebSocketOrderBookSubscriptionTypeItem
            {
                Codes = new List<string> { symbolExchange },
                Type = "orderbook",
                Level = SmallestLVL
            };
            await PerformActualSubscription(subscribeType, bosSocketSubscriptionPOCO);
        }

        /// <summary>
        /// Adds one subscription per level, each in turn. The ids differ only in their level
        /// suffix, e.g. 'orderbook_KRW-BTC_10' and 'orderbook_KRW-BTC_100', so they don't collide.
        /// Each add rebuilds every request, so the last request sent lists every level.
        /// </summary>
        internal async Task SubscribeToOrderbookAllLevels(SWSubscribeType subscribeType, string symbolExchange)
        {
            var supportedLevels = await _uPbitMarketDataProvider.GetSupportedLevels(symbolExchange);
            foreach (var level in supportedLevels.SupportedLevels)
            {
                var bosSocketSubscriptionPOCO = new UPbitWebSocketOrderBookSubscriptionTypeItem
                {
                    Codes = new List<string> { symbolExchange },
                    Type = "orderbook",
                    Level = level
                };
                await PerformActualSubscription(subscribeType, bosSocketSubscriptionPOCO);
            }
        }
    }
}
