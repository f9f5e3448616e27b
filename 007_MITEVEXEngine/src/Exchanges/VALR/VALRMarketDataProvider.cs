/*
 * Keeps VALR reference data and live market streams for the engine. The constructor loads
 * credentials at once, because the trade socket needs signed headers. Init then prepares the
 * requestor, fetches currencies and pairs over REST, and connects the socket, all at the same
 * time. Each Subscribe method files a callback under a pair symbol in one of four topic
 * dictionaries and forwards the subscription to the socket. Incoming socket messages reach
 * OnTradesMessage, which decodes them by type and calls every callback held for that pair. Init
 * must finish before any Subscribe call, because the socket field is only set during Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MITEVEX.Core;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using ConcurrentCollections;

namespace MITEVEX.Engine.Exchanges.VALR
{
	/// <summary>
	/// A single VALRTradeBosSocket carries all four topics. Each topic has its own dictionary that
	/// maps a pair symbol to its set of callbacks.
	/// </summary>
	public class VALRMarketDataProvider : MarketDataProviderBase
	{
		//--------------------------------------------------------
		private VALRHttpRequestor VALRHttpRequestor => (VALRHttpRequestor)Requestor;
		//--------------------------------------------------------
		public SWConcDictionary<string, VALR_CurrencyPair> CurrencyPairs { get; private set; } = new SWConcDictionary<string, VALR_CurrencyPair>();
		/// <summary>
		/// Keyed by currency symbol and refilled by UpdateCurrencies. CurrencyPairs is keyed the
		/// same way by pair symbol.
		/// </summary>
		public SWConcDictionary<string, VALR_Currency> Currencies { get; private set; } = new SWConcDictionary<string, VALR_Currency>();
		//--------------------------------------------------------
		protected SWConcDictionary<string, ConcurrentHashSet<Func<VALR_Aggregated_Orderbook_Update, Task>>> _aggregatedOrderbookSubscribers
			= new SWConcDictionary<string, ConcurrentHashSet<Func<VALR_Aggregated_Orderbook_Update, Task>>>();

		/// <summary>
		/// Callbacks are held in a ConcurrentHashSet, so adding the same delegate twice for a
		/// symbol keeps only one copy.
		/// </summary>
		private SWConcDictionary<string, ConcurrentHashSet<Func<VALR_Trade_Bucket, Task>>> _tradeBucketSubscribers
			= new SWConcDictionary<string, ConcurrentHashSet<Func<VALR_Trade_Bucket, Task>>>();

        private SWConcDictionary<string, ConcurrentHashSet<Func<VALR_Market_Summary_Update, Task>>> _marketSummaryUpdateSubscribers
            = new SWConcDictionary<string, ConcurrentHashSet<Func<VALR_Market_Summary_Update, Task>>>();

        private SWConcDictionary<string, ConcurrentHashSet<Func<VALR_Trade, Task>>> _tradeSubscribers
            = new SWConcDictionary<string, ConcurrentHashSet<Func<VALR_Trade, Task>>>();

        /// <summary>
        /// This stays null until CreateTradesBosSocketAndInit runs. The Subscribe methods read its
        /// subscribe methods when they are called, so calling them before Init throws a
        /// NullReferenceException.
        /// </summary>
        private VALRTradeBosSocket _tradeBossocket;
        //--------------------------------------------------------
        public VALRMarketDataProvider(
			HttpRequestorBase requestor,
			ExchangeServicePackage exchangeServicePackage,
			SubWay subWay, 
			SWFunnel sWFunnel)
			: base(requestor, exchangeServicePackage, subWay, sWFunnel)
		{
            // The VALRHttpRequestor cast throws if the requestor is of another type. Credentials
            // are loaded here, so a missing or bad valr.json makes construction fail instead of
            // Init.
            VALRHttpRequestor.InitPublicHttpRequestor();
        }
		//--------------------------------------------------------
		public override async Task Init()
		{
			// The requestor is ready before the three tasks below start, since two of them query
			// it.
			await Requestor.Init(false);
			// The REST fetches and the socket setup run at the same time. WithAggregatedExceptions
			// is applied to the combined task.
			await Task.WhenAll(
                UpdateCurrencies(),
                UpdateCurrencyPairs(),
                CreateTradesBosSocketAndInit()
            ).WithAggregatedExceptions();
			// The stability handler is attached only after all three tasks have finished without
			// throwing. Dispose removes it again.
			_tradeBossocket.BosSocketStabilityReport += OnBosSocketStabilityReport;
        }
		
		private async Task CreateTradesBosSocketAndInit()
		{
			// OnTradesMessage is the socket's message callback, so every frame it receives comes
			// through the switch below.
			_tradeBossocket = new VALRTradeBosSocket (Requestor.Key, Logger, OnTradesMessage, _exchangeServicePackage, _sWFunnel);
            // The header delegate is set before Connect, so the handshake can carry the signed
            // headers from GetCustomHeaderItems.
            _tradeBossocket.GetCustomHeaders = GetCustomHeaderItems;
            await _tradeBossocket.Connect();
            await _tradeBossocket.Init();
        }
		//-----------------------------------------------------------------------------------
		internal async Task SubscribeToTradeBucket(SWSubscribeType subscribeType, ExchangeCandleSubscription exchangeCandleSubscription, Func<VALR_Trade_Bucket, Task> callBack)
			=> await SubscribeToMarketDataTopic(_tradeBucketSubscribers, subscribeType, exchangeCandleSubscription.SymbolExchange, callBack, _tradeBossocket.SubscribeToTradeBuckets);
        //-----------------------------------------------------------------------------------
        public async Task SubscribeToMarketSummaryUpdates(SWSubscribeType subscribeType, string symbolExchange, Func<VALR_Market_Summary_Update, Task> callBack)
			=> await SubscribeToMarketDataTopic(_marketSummaryUpdateSubscribers, subscribeType, symbolExchange, callBack, _tradeBossocket.SubscribeToMarketSummaryUpdates);
        //-----------------------------------------------------------------------------------
        public async Task SubscribeToTrades(SWSubscribeType subscribeType, string symbolExchange, Func<VALR_Trade, Task> callBack)
            => await SubscribeToMarketDataTopic(_tradeSubscribers, subscribeType, symbolExchange, callBack, _tradeBossocket.SubscribeToTrades);
        //-----------------------------------------------------------------------------------
        public async Task SubscribeToAggregatedOrderbookUpdate(SWSubscribeType subscribeType, string symbolExchange, Func<VALR_Aggregated_Orderbook_Update, Task> callBack)
            => await SubscribeToMarketDataTopic(_aggregatedOrderbookSubscribers, subscribeType, symbolExchange, callBack, _tradeBossocket.SubscribeToAggregatedOrderbook);
        //--------------------------------------------------------
        public async Task OnTradesMessage(VALR_Base_Socket_Message<object> bsm)
        {
            // The message type picks the payload model. Orderbook and market summary updates are
            // matched to subscribers by the envelope's CurrencyPairSymbol. Trade buckets and
            // trades are matched by a pair field inside the decoded payload.
            switch (bsm.Type)
            {
                case "AGGREGATED_ORDERBOOK_UPDATE":
                    // Data comes in as an untyped object and is turned back into a string, so the
                    // socket's deserializer can read it as the concrete model.
                    var aou = _tradeBossocket.DeserializeObject<VALR_Aggregated_Orderbook_Update>(bsm.Data.ToString(), nameof(OnTradesMessage));
                    if (_aggregatedOrderbookSubscribers.TryGetValue(bsm.CurrencyPairSymbol, out var funcs1))
                    {
                        // ToList takes a snapshot of the callbacks, so a callback that subscribes
                        // or unsubscribes during notification does not change the set being
                        // walked.
                        await NotifyChanged(funcs1.ToList(), aou);
                    }
                    break;
                case "MARKET_SUMMARY_UPDATE":
                    var msu = _tradeBossocket.DeserializeObject<VALR_Market_Summary_Update>(bsm.Data.ToString(), nameof(OnTradesMessage));
                    if (_marketSummaryUpdateSubscribers.TryGetValue(bsm.CurrencyPairSymbol, out var funcs2))
                    {
                        await NotifyChanged(funcs2.ToList(), msu);
                    }
                    break;
                case "NEW_TRADE_BUCKET":
                    var tb = _tradeBossocket.DeserializeObject<VALR_Trade_Bucket>(bsm.Data.ToString(), nameof(OnTradesMessage));
                    // Unlike the two cases above, the key comes from the payload's own
                    // CurrencyPairSymbol.
                    if (_tradeBucketSubscribers.TryGetValue(tb.CurrencyPairSymbol, out var funcs3))
                    {
                        await NotifyChanged(funcs3.ToList(), tb);
                    }
                    break;
                case "NEW_TRADE":
                    var t = _tradeBossocket.DeserializeObject<VALR_Trade>(bsm.Data.ToString(), nameof(OnTradesMessage));
                    // For trades, the payload's field is named CurrencyPair, and that value is
                    // used as the key.
                    if (_tradeSubscribers.TryGetValue(t.CurrencyPair, out var funcs4))
                    {
                        await NotifyChanged(funcs4.ToList(), t);
                    }
                    break;
                default:
                    // Types this switch does not route, such as acknowledgements, are only logged
                    // at debug level and then dropped.
                    await Logger.Debug($"Unhandled message type {bsm.Type} from VALR Trades Socket. bsm.Data?.ToString(): {bsm.Data?.ToString()}");
                    break;
            }
        }
        //--------------------------------------------------------
        private async Task UpdateCurrencies()
        {
            var qp = new QueryParameters();
            qp.Method = HttpMethod.GET;
            qp.EndPoint = "/v1/public/currencies";
            var currencies = (await VALRHttpRequestor.Query<List<VALR_Currency>>(qp)).Result;
            SWConcDictionary<string, VALR_Currency> cd = new SWConcDictionary<string, VALR_Currency>();
            // TryAdd keeps the first entry when the list holds the same symbol twice.
            currencies.ForEach(c => cd.TryAdd(c.Symbol, c));
            // The fresh map is passed to UpdateToOnly on the existing Currencies instance, not
            // assigned over it, so anyone holding a reference keeps the same dictionary.
            Currencies.UpdateToOnly(cd);

            // The event fires only after the dictionary has been refreshed, so handlers see the
            // new currencies.
            InvokeExchangeCurrenciesUpdated();
        }

        private async Task UpdateCurrencyPairs()
        {
            var qp = new QueryParameters();
            qp.Method = HttpMethod.GET;
            qp.EndPoint = "/v1/public/pairs";
            var cps = (await VALRHttpRequestor.Query<List<VALR_CurrencyPair>>(qp)).Result;
            SWConcDictionary<string, VALR_CurrencyPair> cpd = new SWConcDictionary<string, VALR_CurrencyPair>();
            // Pairs are keyed by Symbol, the same key the subscriber dictionaries use. If a symbol
            // appears twice, the first one is kept.
            cps.ForEach(cp => cpd.TryAdd(cp.Symbol, cp));
            CurrencyPairs.UpdateToOnly(cpd);

            // As with currencies, listeners are told only after CurrencyPairs holds the new data.
            InvokeExchangeInstrumentsUpdated();
        }
        //--------------------------------------------------------
        //--------------------------------------------------------
        //--------------------------------------------------------
        // REST API 
        public async Task<List<VALR_Market_Summary_Rest>> GetAllMarketSummaries()
        {
            var qp = new QueryParameters();
            qp.Method = HttpMethod.GET;
            qp.EndPoint = $"/v1/public/marketsummary";
            // This public endpoint returns the summary of every pair in one call. It needs no
            // authentication flag.
            return (await VALRHttpRequestor.Query<List<VALR_Market_Summary_Rest>>(qp)).Result;
        }

        public async Task<VALR_Market_Summary_Rest> GetMarketSummary(string symbolExchange)
        {
            var qp = new QueryParameters();
            qp.Method = HttpMethod.GET;
            // The symbol is placed into the path unchanged, so it must be in VALR's own pair
            // format.
            qp.EndPoint = $"/v1/public/{symbolExchange}/marketsummary";
            return (await VALRHttpRequestor.Query<VALR_Market_Summary_Rest>(qp)).Result;
        }
        //----------------------------------------------------------------
        public Dictionary<string, string> GetCustomHeaderItems()
        {
            // API Timestamp
            string timestamp = TimeUtils.MillisecondsFromDateTimeUTC(SWDateTime.UTCNow).ToString();
            // The handshake is signed as a GET of /ws/trade with an empty body, which SignRequest
            // leaves out of the pre-hash. A new timestamp is taken each time this is called, so
            // every connect or reconnect gets its own signature.
            string signed = VALRHttpRequestor.SignRequest(Requestor.Key.Secret, timestamp, HttpMethod.GET.ToString(), "/ws/trade", "");

            return new Dictionary<string, string>()
            {
                { "X-VALR-API-KEY", Requestor.Key.Id },
                { "X-VALR-SIGNATURE", signed },
                { "X-VALR-TIMESTAMP", timestamp }
            };
        }

        public override void Dispose()
        {
			// The null check covers a Dispose call made before Init has created the socket.
			if (_tradeBossocket != null)
			{
				// The handler is removed before disposing, so this provider no longer receives the
				// socket's stability reports.
				_tradeBossocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
				_tradeBossocket.Dispose();
			}
			// The base class is disposed last, after this provider's own socket.
			base.Dispose();
        }
    }
}
