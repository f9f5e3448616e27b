using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using HttpMethod = MITEVEX.Models.EngineModels.HttpMethod;

namespace MITEVEX.Engine.Exchanges.HTX
{
    /// <summary>
    /// Public spot market data: currencies, symbols and tickers over REST; ticker, bbo, trade detail
    /// and market-by-price over the public socket. A socket message reaches the subscribers of the
    /// symbol in its channel ("market.btcusdt.ticker").
    /// </summary>
    public class HTXMarketDataProvider : MarketDataProviderBase
    {
        private HTXPublicSpotBosSocket _spotSocket;

        public SWConcDictionary<string, HTX_Spot_Currency> SpotCurrencies { get; } = new SWConcDictionary<string, HTX_Spot_Currency>();
        public SWConcDictionary<string, HTX_Spot_Symbol> SpotSymbols { get; } = new SWConcDictionary<string, HTX_Spot_Symbol>();

        private SWConcDictionary<string, ConcurrentHashSet<Func<HTX_Spot_Ticker, Task>>> _tickerSubscribers = new();
        private SWConcDictionary<string, ConcurrentHashSet<Func<HTX_Spot_BBO, Task>>> _bboSubscribers = new();
        private SWConcDictionary<string, ConcurrentHashSet<Func<HTX_Spot_Trade_Wrapper, Task>>> _tradeSubscribers = new();
        private SWConcDictionary<string, ConcurrentHashSet<Func<HTX_Spot_Market_By_Price, Task>>> _marketByPriceSubscribers = new();

        public HTXMarketDataProvider(HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(requestor, exchangeServicePackage, subWay, sWFunnel)
        {
        }

        public override async Task Init()
        {
            _spotSocket = new HTXPublicSpotBosSocket(SpotSocketMessageHandler, Requestor.Key, Logger, _exchangeServicePackage, _sWFunnel);

            await Requestor.Init(false);
            await Task.WhenAll(new List<Task>() { UpdateCurrencies(), UpdateSymbols() }).WithAggregatedExceptions();

            _spotSocket.BosSocketStabilityReport += OnBosSocketStabilityReport;
        }

        private async Task UpdateCurrencies()
        {
            try
            {
                var qp = new QueryParameters() { EndPoint = "/v2/settings/common/currencies", Method = HttpMethod.Get };
                var response = await Requestor.Query<HTX_Response_Base_v2>(qp);
                var currencies = Requestor.DeserializeObject<List<HTX_Spot_Currency>>(response.Result.Data.ToString(), qp);
                var newCurrencies = new SWConcDictionary<string, HTX_Spot_Currency>();
                foreach (var currency in currencies)
                    newCurrencies.TryAdd(currency.CurrencyCode, currency);
                SpotCurrencies.UpdateToOnly(newCurrencies);
                InvokeExchangeCurrenciesUpdated();
            }
            catch (Exception exc)
            {
                await Logger.Error("Error updating currencies. " + exc.Message, nameof(UpdateCurrencies));
            }
        }

        private async Task UpdateSymbols()
        {
            try
            {
                var qp = new QueryParameters() { EndPoint = "/v1/common/symbols", Method = HttpMethod.Get };
                var response = await Requestor.Query<HTX_Response_Base_v1>(qp);
                var symbols = Requestor.DeserializeObject<List<HTX_Spot_Symbol>>(response.Result.Data.ToString(), qp);
                var newSymbols = new SWConcDictionary<string, HTX_Spot_Symbol>();
                foreach (var symbol in symbols)
                {
                    if (!newSymbols.TryAdd(symbol.Symbol, symbol))
                        await Logger.LogWarningMessageOnce("Duplicate symbol " + symbol.Symbol + " from exchange " + ExchangeName.ToString() + ". This symbol will not be available.");
                }
                SpotSymbols.UpdateToOnly(newSymbols);
                InvokeExchangeInstrumentsUpdated();
            }
            catch (Exception exc)
            {
                await Logger.Error("Error updating symbols. " + exc.Message, nameof(UpdateSymbols));
            }
        }

        public async Task<List<HTX_Spot_Ticker>> GetAllTickers()
        {
            var qp = new QueryParameters() { EndPoint = "/market/tickers", Method = HttpMethod.Get };
            var response = await Requestor.Query<HTX_Response_Base_v1>(qp);
            return Requestor.DeserializeObject<List<HTX_Spot_Ticker>>(response.Result.Data.ToString(), qp);
        }

        public async Task<HTX_Market_Status> GetMarketStatus()
        {
            var qp = new QueryParameters() { EndPoint = "/v2/market-status", Method = HttpMethod.Get };
            var response = await Requestor.Query<HTX_Response_Base_v2>(qp);
            return Requestor.DeserializeObject<HTX_Market_Status>(response.Result.Data.ToString(), qp);
        }

        public async Task SubscribeToMarketTicker(SWSubscribeType subscribeType, string symbolExchange, Func<HTX_Spot_Ticker, Task> callBack)
        {
            await this.SubscribeToMarketDataTopic(_tickerSubscribers, subscribeType, symbolExchange, callBack, _spotSocket.SubscribeToMarketTicker, null, null);
        }

        public async Task SubscribeToMarketBBO(SWSubscribeType subscribeType, string symbolExchange, Func<HTX_Spot_BBO, Task> callBack)
        {
            await this.SubscribeToMarketDataTopic(_bboSubscribers, subscribeType, symbolExchange, callBack, _spotSocket.SubscribeToBestBidOffer, null, null);
        }

        public async Task SubscribeToTradeDetail(SWSubscribeType subscribeType, string symbolExchange, Func<HTX_Spot_Trade_Wrapper, Task> callBack)
        {
            await this.SubscribeToMarketDataTopic(_tradeSubscribers, subscribeType, symbolExchange, callBack, _spotSocket.SubscribeToTradeDetail, null, null);
        }

        public async Task SubscribeToMarketByPrice(SWSubscribeType subscribeType, string symbolExchange, Func<HTX_Spot_Market_By_Price, Task> callBack)
        {
            await this.SubscribeToMarketDataTopic(_marketByPriceSubscribers, subscribeType, symbolExchange, callBack, _spotSocket.SubscribeToMarketByPriceUpdates, null, null);
        }

        /// <summary>
        /// Asks the socket for a full market-by-price snapshot, which reaches the subscribers as a "snapshot".
        /// </summary>
        public async Task RequestMarketByPrice(string symbolExchange)
        {
            await _spotSocket.RequestMarketByPriceSnapshot(symbolExchange);
        }

        public async Task RefreshOrderBook(string symbolExchange)
        {
            await RequestMarketByPrice(symbolExchange);
        }

        /// <summary>
        /// A subscription pushes its channel in "ch" and data in "tick"; the answer to a snapshot
        /// request names it in "rep" and carries it in "data".
        /// </summary>
        private async Task SpotSocketMessageHandler(HTX_Public_Spot_Socket_Base_Message message)
        {
            string channel = message.Channel ?? message.Rep;
            if (string.IsNullOrEmpty(channel))
                return;
            var parts = channel.Split('.');
            if (parts.Length < 3)
                return;
            string symbol = parts[1];
            string payload = (message.Tick ?? message.Data)?.ToString();
            if (payload == null)
                return;

            if (channel.EndsWith(_spotSocket.MarketTickerSuffix))
            {
                var ticker = SWSerializer.Deserialize<HTX_Spot_Ticker>(payload);
                ticker.Symbol = symbol;
                if (_tickerSubscribers.TryGetValue(symbol, out var delegates))
                    await this.NotifyChanged(delegates.ToList(), ticker);
            }
            else if (channel.EndsWith(_spotSocket.MarketBBOSuffix))
            {
                var bbo = SWSerializer.Deserialize<HTX_Spot_BBO>(payload);
                bbo.Symbol ??= symbol;
                if (_bboSubscribers.TryGetValue(symbol, out var delegates))
                    await this.NotifyChanged(delegates.ToList(), bbo);
            }
            else if (channel.EndsWith(_spotSocket.TradeDetailSuffix))
            {
                var trades = SWSerializer.Deserialize<HTX_Spot_Trade_Wrapper>(payload);
                trades.Symbol = symbol;
                if (_tradeSubscribers.TryGetValue(symbol, out var delegates))
                    await this.NotifyChanged(delegates.ToList(), trades);
            }
            else if (channel.EndsWith(_spotSocket.MarketByPriceSuffix))
            {
                var book = SWSerializer.Deserialize<HTX_Spot_Market_By_Price>(payload);
                book.Symbol = symbol;
                book.Timestamp = message.TimeStamp ?? 0;
                book.Action = message.Rep != null ? "snapshot" : "update";
                if (_marketByPriceSubscribers.TryGetValue(symbol, out var delegates))
                    await this.NotifyChanged(delegates.ToList(), book);
            }
        }

        public override void Dispose()
        {
            if (_spotSocket != null)
            {
                _spotSocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
                _spotSocket.Dispose();
            }
            base.Dispose();
        }
    }
}
