using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.ClientSide
{
    /// <summary>
    /// This class extends <see cref="MarketDataProviderBase"/> and implements <see cref="IClientSidePublicPipeline"/>
    /// </summary>
    public class ClientSideMarketDataProvider : MarketDataProviderBase, IClientSidePublicPipeline
    {
        private int _bobId;
        private ClientSidePublicBosSocket _clientSidePublicSocket;
        private IClientSidePublicPipeline? _clientSidePipeline;

        public List<SWCurrencyDTO> ExchangeCurrencies = new List<SWCurrencyDTO>();
        public List<SWInstrumentDTO> ExchangeInstruments = new List<SWInstrumentDTO>();

        public ClientSideMarketDataProvider(int bobId, HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage,
            ClientSidePublicBosSocket clientSidePublicBosSocket, SubWay subWay, SWFunnel sWFunnel)
            : base(requestor, exchangeServicePackage, subWay, sWFunnel)
        {
            _clientSidePublicSocket = clientSidePublicBosSocket;
            _bobId = bobId;
        }
        public override async Task Init()
        {
            // Both registrations must happen before Connect, or messages arriving right after
            // connecting would have no target.
            _clientSidePublicSocket.RegisterClientSideMarketDataProvider(_bobId, this);
            _clientSidePublicSocket.RegisterClientSidePipeLine(_bobId, this);
            await _clientSidePublicSocket.Connect();
            // Currencies and instruments are subscribed before the REST snapshot below is loaded,
            // so updates sent during loading are still delivered.
            await _clientSidePublicSocket.SubscribeToSWCurrencies(SWSubscribeType.Subscribe, _bobId);
            await _clientSidePublicSocket.SubscribeToSWInstruments(SWSubscribeType.Subscribe, _bobId);

            // This handler is removed again in Dispose before the socket is disposed.
            _clientSidePublicSocket.BosSocketStabilityReport += OnBosSocketStabilityReport;

            // The requestor is initialised only here, after the socket is up, and must be ready
            // before the REST queries that follow.
            await Requestor.Init();

            // Currencies are loaded before instruments; both go through the same handlers as
            // socket updates, so they are dropped if disposed meanwhile.
            await UpdateSWCurrencies();
            await UpdateSWInstruments();
        }
        protected async Task UpdateSWCurrencies()
        {
            HandleCurrencies(await GetSWCurrencies(_bobId));
        }
        protected async Task UpdateSWInstruments()
        {
            HandleInstruments(await GetSWInstruments(_bobId));
        }
        /// <summary>
        /// This method is added next to the pre-existing IOut and ILog registration. This method stands outside of the normal constructor
        /// because in the use of a MarketDataProvider it is mostly intended that there should be several IOut/ILog's, but just one pipeline.
        /// If another pipeline is attempted to be registered, it will cause an exception.
        /// </summary>
        /// <param name="pipeLine"></param>
        /// <exception cref="Exception"></exception>
        internal void RegisterClientSidePipeLine(IClientSidePublicPipeline pipeLine)
        {
            // Only one pipeline may ever be registered; a second call throws even if it passes the
            // same instance. Only Dispose clears it.
            if (_clientSidePipeline != null) throw new Exception("Cannot register more than one with the MDP!");
            _clientSidePipeline = pipeLine;
        }

        #region Get and Subscribe messages
        public virtual Task SubscribeToCurrencyConverterPrice(SWSubscribeType subscribeType, string symbolSW)
        {
            return _clientSidePublicSocket.SubscribeToGenericChannel
                (subscribeType, symbolSW, _bobId, SWChannel.CurrencyConverterPrices, 0);
        }
        public Task SubscribeToSWBBO(SWSubscribeType subscribeType, string symbolSW)
        {
            return _clientSidePublicSocket.SubscribeToGenericChannel
                (subscribeType, symbolSW, _bobId, SWChannel.BBOs, 100);
        }
        public Task SubscribeToSWPrices(SWSubscribeType subscribeType, string symbolSW)
        {
            return _clientSidePublicSocket.SubscribeToGenericChannel
                    (subscribeType, symbolSW, _bobId, SWChannel.Prices, 100);
        }
        public Task SubscribeToSWTrades(SWSubscribeType subscribeType, string symbolSW)
        {
            return _clientSidePublicSocket.SubscribeToGenericChannel
                (subscribeType, symbolSW, _bobId, SWChannel.Trades, 0);
        }
        public Task SubscribeToSWTradeMetadata(SWSubscribeType subscribeType, string symbolSW)
        {
            return _clientSidePublicSocket.SubscribeToGenericChannel
                (subscribeType, symbolSW, _bobId, SWChannel.TradeMetadata, 100);
        }
        public virtual Task SubscribeToSWOrderBookSnapshots(SWSubscribeType subscribeType, string symbolSW)
        {
            return _clientSidePublicSocket.SubscribeToGenericChannel
                (subscribeType, symbolSW, _bobId, SWChannel.FullOrderbookSnapshots, 0);
        }
        public virtual Task SubscribeToSWFullOrderBookSnapshots(SWSubscribeType subscribeType, string symbolSW)
        {
            return _clientSidePublicSocket.SubscribeToGenericChannel
                (subscribeType, symbolSW, _bobId, SWChannel.FullOrderbookSnapshots, 0);
        }
        public virtual Task SubscribeToSWFullOrderBookDeltas(SWSubscribeType subscribeType, string symbolSW)
        {
            return _clientSidePublicSocket.SubscribeToGenericChannel
                (subscribeType, symbolSW, _bobId, SWChannel.FullOrderbookDeltas, 0);
        }
        public virtual Task SubscribeToMarketCandles(SWSubscribeType subscribeType, string symbolSW)
        {
            return _clientSidePublicSocket.SubscribeToGenericChannel
                (subscribeType, symbolSW, _bobId, SWChannel.MarketCandles, 0);
        }
        public async Task<List<SWCurrencyDTO>> GetSWCurrencies(int bobId)
        {
            var qp = new QueryParameters();
            // Example: bobId 7 gives the endpoint "public/7/currencies".
            qp.EndPoint = "public/" + bobId + "/currencies";
            // new CancellationToken() can never be cancelled, so this query runs until the
            // requestor completes or fails it.
            return (await Requestor.Query<List<SWCurrencyDTO>>(qp, new CancellationToken())).Result;
        }
        public async Task<List<SWInstrumentDTO>> GetSWInstruments(int bobId)
        {
            var qp = new QueryParameters();
            qp.EndPoint = "public/" + bobId + "/instruments";
            return (await Requestor.Query<List<SWInstrumentDTO>>(qp, new CancellationToken())).Result;
        }
        public async Task<List<CurrencyConverterPrice>> TryGetAllCurrencyConverterPricesForVolumeMapping(int bobId)
        {
            var qp = new QueryParameters();
            qp.EndPoint = "public/" + bobId + "/currency-converter-price";
            return (await Requestor.Query<List<CurrencyConverterPrice>>(qp, new CancellationToken())).Result;
        }
        public async Task<CurrencyConverterPrice> GetCurrencyConverterPrice(int bobId, string symbolSW)
        {
            var qp = new QueryParameters();
            // symbolSW is appended as given, so it must already be a valid path segment.
            qp.EndPoint = "public/" + bobId + "/currency-converter-price/" + symbolSW;
            return (await Requestor.Query<CurrencyConverterPrice>(qp, new CancellationToken())).Result;
        }
        #endregion

        #region Handlers for ClientSidePublicBosSocket
        public void HandleCurrencies(List<SWCurrencyDTO> sWCurrencies)
        {
            // Noop if this Mdp is no longer in use, preventing trading on deregistered mdp
            if (_disposed) return;
            // The list is replaced whole, not merged; code still holding the old list keeps seeing
            // the old contents.
            ExchangeCurrencies = sWCurrencies;
            InvokeExchangeCurrenciesUpdated();
        }
        public void HandleInstruments(List<SWInstrumentDTO> swInstruments)
        {
            // Noop if this Mdp is no longer in use, preventing trading on deregistered mdp
            if (_disposed) return;
            // Instruments are replaced whole in the same way as currencies, then listeners are
            // notified.
            ExchangeInstruments = swInstruments;
            InvokeExchangeInstrumentsUpdated();
        }
        // ==IClientSidePublicPipeline methods, pipeline to calling code==
        async Task IClientSidePublicPipeline.HandleBBO(BBODTO bbo)
        {
            // Noop if this Mdp is no longer in use, preventing trading on deregistered mdp
            if (_disposed || _clientSidePipeline == null) return;
            await _clientSidePipeline.HandleBBO(bbo);
        }
        async Task IClientSidePublicPipeline.HandleSWPrice(SWPriceDTO swp)
        {
            // Noop if this Mdp is no longer in use, preventing trading on deregistered mdp
            if (_disposed || _clientSidePipeline == null) return;
            await _clientSidePipeline.HandleSWPrice(swp);
        }
        async Task IClientSidePublicPipeline.HandleSWTrade(SWTradeDTO swt)
        {
            // Noop if this Mdp is no longer in use, preventing trading on deregistered mdp
            if (_disposed || _clientSidePipeline == null) return;
            await _clientSidePipeline.HandleSWTrade(swt);
        }
        async Task IClientSidePublicPipeline.HandleSWTradeMetadatum(SWTradeMetadatumDTO tm)
        {
            // Noop if this Mdp is no longer in use, preventing trading on deregistered mdp
            if (_disposed || _clientSidePipeline == null) return;
            await _clientSidePipeline.HandleSWTradeMetadatum(tm);
        }
        async Task IClientSidePublicPipeline.HandleOrderBook(OrderBookSnapshot obs)
        {
            // Noop if this Mdp is no longer in use, preventing trading on deregistered mdp
            if (_disposed || _clientSidePipeline == null) return;
            await _clientSidePipeline.HandleOrderBook(obs);
        }
        async Task IClientSidePublicPipeline.HandleFullOrderbookSnapshots(OrderBookSnapshot obs)
        {
            // Noop if this Mdp is no longer in use, preventing trading on deregistered mdp
            if (_disposed || _clientSidePipeline == null) return;
            await _clientSidePipeline.HandleFullOrderbookSnapshots(obs);
        }
        async Task IClientSidePublicPipeline.HandleFullOrderbookDeltas(SWOrderBookUpdate obu)
        {
            // Noop if this Mdp is no longer in use, preventing trading on deregistered mdp
            if (_disposed || _clientSidePipeline == null) return;
            await _clientSidePipeline.HandleFullOrderbookDeltas(obu);
        }
        async Task IClientSidePublicPipeline.HandleCurrencyConverterPrice(CurrencyConverterPrice ccp)
        {
            // Noop if this Mdp is no longer in use, preventing trading on deregistered mdp
            if (_disposed || _clientSidePipeline == null) return;
            await _clientSidePipeline.HandleCurrencyConverterPrice(ccp);
        }
        async Task IClientSidePublicPipeline.HandleMarketCandle(MarketCandleDTO mc)
        {
            // Noop if this Mdp is no longer in use, preventing trading on deregistered mdp
            if (_disposed || _clientSidePipeline == null) return;
            await _clientSidePipeline.HandleMarketCandle(mc);
        }
        #endregion

        public override void Dispose()
        {
            // After the first call the socket is null, so a repeated Dispose skips this block.
            if (_clientSidePublicSocket != null)
            {
                // The stability handler is removed before the socket is disposed, so no report
                // reaches this instance during teardown.
                _clientSidePublicSocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
                _clientSidePublicSocket.Dispose();
                _clientSidePublicSocket = null;
            }
            // With the pipeline cleared, every feed handler returns early from here on.
            _clientSidePipeline = null;
            base.Dispose();
        }
    }
}
