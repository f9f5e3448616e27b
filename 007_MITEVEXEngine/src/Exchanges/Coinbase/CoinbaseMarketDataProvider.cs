using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using HttpMethod = MITEVEX.Models.EngineModels.HttpMethod;

namespace MITEVEX.Engine.Exchanges.Coinbase
{
    /// <summary>
    /// Public market data: products over REST, tickers, trades and the level2 book over the public
    /// socket. Socket events reach the subscribers of the product they name.
    /// </summary>
    public class CoinbaseMarketDataProvider : MarketDataProviderBase
    {
        private CoinbasePublicBosSocket _publicSocket;

        public SWConcDictionary<string, CoinbaseInstrument> Instruments { get; } = new SWConcDictionary<string, CoinbaseInstrument>();

        /// <summary>
        /// Keyed by product id: the product a socket subscription uses and the one its messages belong to.
        /// </summary>
        public SWConcDictionary<string, CoinbaseLookup> CoinbaseLookups { get; } = new SWConcDictionary<string, CoinbaseLookup>();

        private SWConcDictionary<string, ConcurrentHashSet<Func<CoinbaseSocketTicker, Task>>> _tickerSubscribers = new();
        private SWConcDictionary<string, ConcurrentHashSet<Func<CoinbaseSocketTrade, Task>>> _tradeSubscribers = new();
        private SWConcDictionary<string, ConcurrentHashSet<Func<CoinbaseSocketEvent, Task>>> _orderbookSubscribers = new();

        public CoinbaseMarketDataProvider(HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(requestor, exchangeServicePackage, subWay, sWFunnel)
        {
        }

        public override async Task Init()
        {
            _publicSocket = new CoinbasePublicBosSocket(PublicSocketMessageHandler, Requestor.Key, Logger, "Coinbase Public Socket", "This socket provides market data for Coinbase Advanced Trade spot products.", _exchangeServicePackage, _sWFunnel);

            await Requestor.Init(false);
            await UpdateInstruments();
            await _publicSocket.SetupCoinbasePublicSocket();

            _publicSocket.BosSocketStabilityReport += OnBosSocketStabilityReport;
        }

        private async Task UpdateInstruments()
        {
            try
            {
                var qp = new QueryParameters()
                {
                    EndPoint = CoinbasePublicEndpoints.GetProductInformation,
                    Method = HttpMethod.Get,
                };
                qp.Parameters.Add("product_type", CoinbaseRestInstrumentTypes.Spot);
                var result = await Requestor.Query<CoinbaseInstruments>(qp);

                var newInstruments = new SWConcDictionary<string, CoinbaseInstrument>();
                foreach (var instrument in result.Result.Products)
                {
                    if (!newInstruments.TryAdd(instrument.ProductId, instrument))
                        await Logger.LogWarningMessageOnce("Duplicate product " + instrument.ProductId + " from exchange " + ExchangeName.ToString() + ". This product will not be available.");
                }
                Instruments.UpdateToOnly(newInstruments);
                InvokeExchangeInstrumentsUpdated();
            }
            catch (Exception exc)
            {
                await Logger.Error("Error updating products. " + exc.Message, nameof(UpdateInstruments));
            }
        }

        public void UpdateCoinbaseLookupsToOnly(SWConcDictionary<string, CoinbaseLookup> newLookups)
        {
            CoinbaseLookups.UpdateToOnly(newLookups);
        }

        public async Task SubscribeToSpotTickers(SWSubscribeType subscribeType, string symbolExchange, Func<CoinbaseSocketTicker, Task> callBack)
        {
            await this.SubscribeToMarketDataTopic(_tickerSubscribers, subscribeType, symbolExchange, callBack, _publicSocket.SubscribeToTickers, null, null);
        }

        public async Task SubscribeToTrades(SWSubscribeType subscribeType, string symbolExchange, Func<CoinbaseSocketTrade, Task> callBack)
        {
            await this.SubscribeToMarketDataTopic(_tradeSubscribers, subscribeType, symbolExchange, callBack, _publicSocket.SubscribeToTrades, null, null);
        }

        public async Task SubscribeToFullOrderbook(SWSubscribeType subscribeType, string symbolExchange, Func<CoinbaseSocketEvent, Task> callBack)
        {
            await this.SubscribeToMarketDataTopic(_orderbookSubscribers, subscribeType, symbolExchange, callBack, _publicSocket.SubscribeToFullOrderBook, null, null);
        }

        /// <summary>
        /// The socket sends a fresh snapshot for a new level2 subscription, so the book is rebuilt by
        /// subscribing again.
        /// </summary>
        public async Task RefreshSpotFullOrderBook(string symbolExchange)
        {
            await _publicSocket.SubscribeToFullOrderBook(SWSubscribeType.UnSubscribe, symbolExchange);
            await _publicSocket.SubscribeToFullOrderBook(SWSubscribeType.Subscribe, symbolExchange);
        }

        private async Task PublicSocketMessageHandler(CoinbaseSocketEvent eventItem)
        {
            foreach (var ticker in eventItem.Tickers)
            {
                ticker.EventDateTimeUTC = eventItem.EventTimestamp;
                if (_tickerSubscribers.TryGetValue(ticker.ProductId, out var tickerDelegates))
                    await this.NotifyChanged(tickerDelegates.ToList(), ticker);
            }

            foreach (var trade in eventItem.Trades)
            {
                if (_tradeSubscribers.TryGetValue(trade.ProductId, out var tradeDelegates))
                    await this.NotifyChanged(tradeDelegates.ToList(), trade);
            }

            if (eventItem.ProductId != null && eventItem.OrderbookUpdate.Count > 0 && _orderbookSubscribers.TryGetValue(eventItem.ProductId, out var orderbookDelegates))
                await this.NotifyChanged(orderbookDelegates.ToList(), eventItem);
        }

        public async Task<CoinbasePublicTrades> GetPublicMarketTrades(string productId)
        {
            var qp = new QueryParameters()
            {
                EndPoint = CoinbasePublicEndpoints.GetPublicMarketTrades.Replace("{product_id}", productId),
                Method = HttpMethod.Get,
            };
            qp.Parameters.Add("limit", 10);
            var result = await Requestor.Query<CoinbasePublicTrades>(qp);
            return result.Result;
        }

        public async Task<CoinbaseOrderbookRest> GetInstrumentOrderbook(string productId, int limit)
        {
            var qp = new QueryParameters()
            {
                EndPoint = CoinbasePublicEndpoints.GetProductOrderbook,
                Method = HttpMethod.Get,
            };
            qp.Parameters.Add("product_id", productId);
            qp.Parameters.Add("limit", limit);
            var result = await Requestor.Query<CoinbaseOrderbookRest>(qp);
            return result.Result;
        }

        public async Task<CoinbaseInstrument> GetSingleCoinbaseInstrument(string productId)
        {
            var qp = new QueryParameters()
            {
                EndPoint = CoinbasePublicEndpoints.GetProductInformation + "/" + productId,
                Method = HttpMethod.Get,
            };
            var result = await Requestor.Query<CoinbaseInstrument>(qp);
            return result.Result;
        }

        public async Task<object> GetServerTime()
        {
            var qp = new QueryParameters()
            {
                EndPoint = CoinbasePublicEndpoints.GetServerTime,
                Method = HttpMethod.Get,
            };
            var result = await Requestor.Query<object>(qp);
            return result.Result;
        }

        public override void Dispose()
        {
            if (_publicSocket != null)
            {
                _publicSocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
                _publicSocket.Dispose();
            }
            base.Dispose();
        }
    }
}
