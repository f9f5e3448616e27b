/*
 * Wraps Deribit's public market data. REST queries fill the currency, index and instrument caches
 * at startup and again every five minutes. A public socket streams ticker, trade, order book,
 * index price and chart trade messages. Each subscribe method passes its callback dictionary, the
 * matching socket subscribe function and, for some feeds, a REST fetch to the base class.
 * HandleMessage sends each socket message, by channel prefix, to a handler that deserializes it
 * and calls the callbacks stored under its instrument or index name. Init must finish before any
 * subscribe or refresh call, because those use the socket it creates.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using System.Threading.Tasks;
using System.Timers;


namespace MITEVEX.Engine.Exchanges.Deribit;

public class DeribitMarketDataProvider(HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : MarketDataProviderBase(requestor, exchangeServicePackage, subWay, sWFunnel) {
    /// <summary>
    /// The subscriber dictionaries map an instrument or index name to its set of callbacks; the
    /// handlers below look up these names in them.
    /// </summary>
    private SWConcDictionary<string, ConcurrentHashSet<Func<Deribit_Ticker_Interval, Task>>> _tickerIntervalSubscribers = new();
    private SWConcDictionary<string, ConcurrentHashSet<Func<Deribit_OrderBook_Snapshot, Task>>> _orderbookSubscribers = new();
    private SWConcDictionary<string, ConcurrentHashSet<Func<Deribit_OrderBook_Snapshot_or_Delta, Task>>> _fullOrderbookSubscribers = new();
    /// <summary>
    /// Chart trade subscribers are keyed by instrument name plus interval, not by name alone, so
    /// one instrument can have separate callback sets per interval.
    /// </summary>
    private SWConcDictionary<ExchangeCandleSubscription, ConcurrentHashSet<Func<Deribit_Chart_Trade, Task>>> _chartTradeSubscribers = new();
    private SWConcDictionary<string, ConcurrentHashSet<Func<Deribit_Socket_Index_Price, Task>>> _indexPriceSubscribers = new();
    private SWConcDictionary<string, ConcurrentHashSet<Func<Deribit_Trade, Task>>> _tradeSubscribers = new();
    /// <summary>
    /// Latest merged ticker per instrument name. Both the REST GetTicker and the socket ticker
    /// handler feed it through UpdateTicker, and it is handed to the base subscribe logic for
    /// ticker feeds.
    /// </summary>
    private SWConcDictionary<string, Deribit_Ticker_Interval> _tickers = new();
	public SWConcDictionary<string, Deribit_Currencies> Currencies { get; } = [];
    public ConcurrentHashSet<string> Indices { get; } = [];
	public SWConcDictionary<string, Deribit_Instrument> Instruments { get; } = [];
	private System.Timers.Timer _publicDataUpdateTimer;
	private PublicDeribitBosSocket _deribitBosSocket;

	/// <summary>
	/// Order matters: the requestor is initialised before any query, and the caches are filled
	/// before the socket connects and messages can arrive. The stability report handler is attached
	/// only after Connect returns.
	/// </summary>
	public override async Task Init() {
		await Requestor.Init(false);
		await UpdateDeribitCurrenciesAndIndices();
		await UpdateInstruments();
		// 300000 ms is five minutes; the refresh repeats on each interval until the timer is
		// disposed.
		_publicDataUpdateTimer = new System.Timers.Timer(300000);
		_publicDataUpdateTimer.Elapsed += _publicDataUpdateTimer_Elapsed;
		_publicDataUpdateTimer.Start();
        // HandleMessage is the socket's message callback, so every streamed message enters this
        // class through it.
        _deribitBosSocket = new PublicDeribitBosSocket(Requestor.Key, Logger, HandleMessage, _exchangeServicePackage, _sWFunnel);
		await _deribitBosSocket.Connect();
		_deribitBosSocket.BosSocketStabilityReport += OnBosSocketStabilityReport;
	}

	/// <summary>
	/// This async void event handler has no caller that can observe its exceptions, so every
	/// failure is caught here. That includes a failure of the error logging itself.
	/// </summary>
	private async void _publicDataUpdateTimer_Elapsed(object sender, ElapsedEventArgs e) {
		try {
			// No refresh is attempted while the online monitor reported the exchange offline at
			// its last check.
			if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck) return;
			await UpdateDeribitCurrenciesAndIndices();
			await UpdateInstruments();
		}
		catch (Exception ex) {
			try {
				await Logger.Error(ex, "_publicDataUpdateTimer_Elapsed");
			}
			catch (Exception) {

			}
		}
	}

	/// <summary>
	/// The currency list and the index names are each fetched and swapped into their public
	/// collections with UpdateToOnly. The update event fires only after both succeed; an exception
	/// in either query propagates before the event.
	/// </summary>
	public async Task UpdateDeribitCurrenciesAndIndices() {
		var qp = new QueryParameters {
			EndPoint = "/public/get_currencies",
			Method = MITEVEX.Models.EngineModels.HttpMethod.Get,
		};
		var response = await Requestor.Query<Deribit_QueryResponse<List<Deribit_Currencies>>>(qp);
		var currencyDictionary = new SWConcDictionary<string, Deribit_Currencies>();
		var currenciesList = response.Result.Result;
		// If the API lists a currency code twice, the later entry wins.
		currenciesList.ForEach(c => {
			currencyDictionary[c.Currency] = c;
		});
		Currencies.UpdateToOnly(currencyDictionary);
		qp = new QueryParameters {
			EndPoint = "/public/get_index_price_names",
			Method = MITEVEX.Models.EngineModels.HttpMethod.Get,
		};
		var indexQueryResponse = await Requestor.Query<Deribit_QueryResponse<ConcurrentHashSet<string>>>(qp);
		var apiIndices = indexQueryResponse.Result.Result;
		Indices.UpdateToOnly(apiIndices);
		InvokeExchangeCurrenciesUpdated();
	}

	private async Task UpdateInstruments() {
		var newInstruments = new SWConcDictionary<string, Deribit_Instrument>();
		var qp = new QueryParameters {
			EndPoint = "/public/get_instruments",
			Method = MITEVEX.Models.EngineModels.HttpMethod.Get,
		};
		// Non-expired instruments of every currency come back in one request and are keyed by
		// instrument name.
		qp.Parameters.Add("currency", "any");
		qp.Parameters.Add("expired", "false");
		var rtn = await Requestor.Query<Deribit_QueryResponse<List<Deribit_Instrument>>>(qp);
		var apiInstruments = rtn.Result.Result;
		apiInstruments.ForEach(i => {
			newInstruments[i.Instrument_Name] = i;
		});
		Instruments.UpdateToOnly(newInstruments);
		InvokeExchangeInstrumentsUpdated();
	}

	/// <summary>
	/// The returned object is stamped with the requested index name, so REST results carry the same
	/// key that HandlePriceIndexMessage uses for socket prices.
	/// </summary>
	public async Task<Deribit_Socket_Index_Price> GetIndexPrice(string index_name) {
		var qp = new QueryParameters {
			EndPoint = "/public/get_index_price",
			Method = MITEVEX.Models.EngineModels.HttpMethod.Get,
		};
		qp.Parameters.Add("index_name", index_name);
		var rtn = await Requestor.Query<Deribit_QueryResponse<Deribit_Index_Price>>(qp);
		var indexPrice = rtn.Result.Result;
		indexPrice.Index_Name = index_name;
		return indexPrice;
	}

	/// <summary>
	/// Besides returning the ticker, this merges it into the _tickers cache, as socket updates do.
	/// </summary>
	public async Task<Deribit_Ticker_Interval> GetTicker(string instrument_name) {
		var qp = new QueryParameters {
			EndPoint = "/public/ticker",
			Method = MITEVEX.Models.EngineModels.HttpMethod.Get,
		};
		qp.Parameters.Add("instrument_name", instrument_name);
		var rtn = await Requestor.Query<Deribit_QueryResponse<Deribit_Ticker_Interval>>(qp);
		var ticker = rtn.Result.Result;
		UpdateTicker(ticker);
		return ticker;
	}

	/// <summary>
	/// Only the newest trade is requested. If the instrument has no trades, an empty Deribit_Trade
	/// is returned instead of null.
	/// </summary>
	public async Task<Deribit_Trade> GetLatestTrade(string instrument_name) {
		var qp = new QueryParameters {
			EndPoint = "/public/get_last_trades_by_instrument",
			Method = MITEVEX.Models.EngineModels.HttpMethod.Get,
		};
		qp.Parameters.Add("instrument_name", instrument_name);
		qp.Parameters.Add("count", "1");
		var rtn = await Requestor.Query<Deribit_QueryResponse<Deribit_Trade_Result>>(qp);
		return rtn.Result.Result.Trades.FirstOrDefault() ?? new Deribit_Trade();
	}

	/// <summary>
	/// Calls the public test endpoint and returns the API version it reports.
	/// </summary>
	public async Task<Deribit_APIVersion> SuccessfullyReceivedApiVersion() {
		var qp = new QueryParameters {
			EndPoint = "/public/test",
			Method = MITEVEX.Models.EngineModels.HttpMethod.Get,
		};
		var rtn = await Requestor.Query<Deribit_QueryResponse<Deribit_APIVersion>>(qp);
		return rtn.Result.Result;
	}

	/// <summary>
	/// Pages backwards from endTimeUTC toward startTimeUTC. Each request moves end_timestamp to one
	/// millisecond before the oldest record received. Example: start 1000 and end 5000; the first
	/// page's oldest record is 3000, so the next request ends at 2999; if that page's oldest is
	/// 900, which is not above 1000, the loop stops. It also stops on an empty page or after 500
	/// requests. A reversed range returns an empty list without any query.
	/// </summary>
	public async Task<List<Deribit_FundingRateHistory>> GetFundingRateHistory(string instrument_name, DateTime startTimeUTC, DateTime endTimeUTC) {
		var result = new List<Deribit_FundingRateHistory>();
		if(endTimeUTC < startTimeUTC) return result;
		var start_timestamp = TimeUtils.MillisecondsFromDateTimeUTC(startTimeUTC);
		var end_timestamp = TimeUtils.MillisecondsFromDateTimeUTC(endTimeUTC);
		var qp = new QueryParameters {
			EndPoint = "/public/get_funding_rate_history",
			Method = MITEVEX.Models.EngineModels.HttpMethod.Get,
		};
		qp.Parameters.Add("instrument_name", instrument_name);
		qp.Parameters.Add("start_timestamp", start_timestamp);
		var fullHistory = new List<Deribit_FundingRateHistory>();
		for (int i = 0; i < 500; i++) {
			qp.Parameters.AddOrOverride("end_timestamp", end_timestamp);
			var partialResult = (await Requestor.Query<Deribit_QueryResponse<List<Deribit_FundingRateHistory>>>(qp)).Result.Result;
			if (partialResult.Count == 0) break;
			fullHistory.AddRange(partialResult);
			var oldestTimestamp = partialResult.Min(x => x.Timestamp);
			if (oldestTimestamp <= start_timestamp) break;
			// Subtracting 1 keeps the boundary record from being fetched again on the next page.
			end_timestamp = oldestTimestamp - 1;
		}
		return fullHistory;
	}

	/// <summary>
	/// Ticker subscriptions also supply GetTicker as a REST fetch and the _tickers cache to the
	/// base subscribe logic.
	/// </summary>
	public async Task SubscribeToTickerIntervalFeed(SWSubscribeType subscribeType, string symbolExchange, Func<Deribit_Ticker_Interval, Task> callBack) {
		await SubscribeToMarketDataTopic(
			_tickerIntervalSubscribers,
			subscribeType,
			symbolExchange,
			callBack,
			_deribitBosSocket.SubscribeToTickerIntervalFeed,
			GetTicker,
			_tickers);
	} 

	public async Task SubscribeToTradeFeed(SWSubscribeType subscribeType, string symbolExchange, Func<Deribit_Trade, Task> callBack) {
		await SubscribeToMarketDataTopic(
			_tradeSubscribers,
			subscribeType,
			symbolExchange,
			callBack,
			_deribitBosSocket.SubscribeToTradeFeed,
			GetLatestTrade);
	}

	/// <summary>
	/// Order book subscriptions pass no REST fetch, only the socket subscribe function.
	/// </summary>
	public async Task SubscribeToOrderbook(SWSubscribeType subscribeType, string symbolExchange, Func<Deribit_OrderBook_Snapshot, Task> callBack) {
		await SubscribeToMarketDataTopic(
			_orderbookSubscribers,
			subscribeType,
			symbolExchange,
			callBack,
			_deribitBosSocket.SubscribeToOrderbookFeed);
	}

	public async Task SubscribeToFullOrderbook(SWSubscribeType subscribeType, string symbolExchange, Func<Deribit_OrderBook_Snapshot_or_Delta, Task> callBack) {
		await SubscribeToMarketDataTopic(
			_fullOrderbookSubscribers,
			subscribeType,
			symbolExchange,
			callBack,
			_deribitBosSocket.SubscribeToFullOrderbookFeed);
	}

	internal async Task SubscribeToChartTrades(SWSubscribeType subscribeType, ExchangeCandleSubscription candleSubscription, Func<Deribit_Chart_Trade, Task> callBack) {
		await SubscribeToMarketCandles(
			_chartTradeSubscribers,
			subscribeType,
			candleSubscription,
			callBack,
			_deribitBosSocket.SubscribeToChartTradesFeed);
	}

	/// <summary>
	/// A REST fetch is supplied only when the name is in the cached Indices set; otherwise null is
	/// passed.
	/// </summary>
	public async Task SubscribeToIndexPrice(SWSubscribeType subscribeType, string symbolExchange, Func<Deribit_Socket_Index_Price, Task> callBack) {
		await SubscribeToMarketDataTopic(
			_indexPriceSubscribers,
			subscribeType,
			symbolExchange,
			callBack,
			_deribitBosSocket.SubscribeToIndexPriceFeed,
			Indices.Contains(symbolExchange) ? GetIndexPrice : null
			);
	}

	/// <summary>
	/// Channels are matched by prefix in this order; a message on any other channel is ignored.
	/// </summary>
	public async Task HandleMessage(string message) {
		var subscriptionResults = _deribitBosSocket.DeserializeObject<Deribit_Subscription_Results>(message);
		if (subscriptionResults.Channel.StartsWith("ticker.")) await HandleTickerIntervalMessage(subscriptionResults.Data.ToString());
		else if (subscriptionResults.Channel.StartsWith("trades.")) await HandleTradeMessage(subscriptionResults.Data.ToString());
		else if (subscriptionResults.Channel.StartsWith("book.")) {
			// A book channel with exactly two dots, such as "book.X.Y", goes to the full order
			// book handler. Any other dot count goes to the snapshot handler.
			if (subscriptionResults.Channel.Count(c => c == '.') == 2) {
				await HandleFullOrderBookMessage(subscriptionResults.Data.ToString());
			}
			else {
				await HandleOrderBookMessage(subscriptionResults.Data.ToString());
			}
		}
		else if (subscriptionResults.Channel.StartsWith("deribit_price_index.")) await HandlePriceIndexMessage(subscriptionResults.Data.ToString());
		else if (subscriptionResults.Channel.StartsWith("chart.trades.")) await this.HandleChartTradeMessage(subscriptionResults);
	}

	/// <summary>
	/// The cache is updated even when nobody subscribes to the instrument. Callbacks are copied
	/// with ToList so that subscribing or unsubscribing during notification does not alter the set
	/// being walked.
	/// </summary>
	private async Task HandleTickerIntervalMessage(string message) {
		var ticker = _deribitBosSocket.DeserializeObject<Deribit_Ticker_Interval>(message);
		UpdateTicker(ticker);
		if (!this._tickerIntervalSubscribers.TryGetValue(ticker.InstrumentName, out var callbacks)) return;
		await NotifyChanged(callbacks.ToList(), ticker);
	}

	/// <summary>
	/// The first ticker for an instrument is stored as the same instance passed in. Later tickers
	/// are merged field by field into that stored object: a null field keeps the earlier value, so
	/// a partial update never erases known data.
	/// </summary>
	private void UpdateTicker(Deribit_Ticker_Interval newTicker) {
		if (!_tickers.TryGetValue(newTicker.InstrumentName, out var existingTicker)) {
			_tickers.TryAdd(newTicker.InstrumentName, newTicker);
			return;
		}
		// Timestamp is always overwritten, even though the other fields keep earlier values when
		// null.
		existingTicker.Timestamp = newTicker.Timestamp;
		existingTicker.Stats = newTicker.Stats ?? existingTicker.Stats;
		existingTicker.State = newTicker.State ?? existingTicker.State;
		existingTicker.SettlementPrice = newTicker.SettlementPrice ?? existingTicker.SettlementPrice;
		existingTicker.OpenInterest = newTicker.OpenInterest ?? existingTicker.OpenInterest;
		existingTicker.MinPrice = newTicker.MinPrice ?? existingTicker.MinPrice;
		existingTicker.MaxPrice = newTicker.MaxPrice ?? existingTicker.MaxPrice;
		existingTicker.MarkPrice = newTicker.MarkPrice ?? existingTicker.MarkPrice;
		existingTicker.LastPrice = newTicker.LastPrice ?? existingTicker.LastPrice;
		existingTicker.InstrumentName = newTicker.InstrumentName ?? existingTicker.InstrumentName;
		existingTicker.IndexPrice = newTicker.IndexPrice ?? existingTicker.IndexPrice;
		existingTicker.Funding8h = newTicker.Funding8h ?? existingTicker.Funding8h;
		existingTicker.DeliveryPrice = newTicker.DeliveryPrice ?? existingTicker.DeliveryPrice;
		existingTicker.EstimatedDeliveryPrice = newTicker.EstimatedDeliveryPrice ?? existingTicker.EstimatedDeliveryPrice;
		existingTicker.CurrentFunding = newTicker.CurrentFunding ?? existingTicker.CurrentFunding;
		existingTicker.BestBidPrice = newTicker.BestBidPrice ?? existingTicker.BestBidPrice;
		existingTicker.BestBidAmount = newTicker.BestBidAmount ?? existingTicker.BestBidAmount;
		existingTicker.BestAskPrice = newTicker.BestAskPrice ?? existingTicker.BestAskPrice;
		existingTicker.BestAskAmount = newTicker.BestAskAmount ?? existingTicker.BestAskAmount;
		existingTicker.UnderlyingPrice = newTicker.UnderlyingPrice ?? existingTicker.UnderlyingPrice;
		existingTicker.UnderlyingIndex = newTicker.UnderlyingIndex ?? existingTicker.UnderlyingIndex;
		existingTicker.MarkIv = newTicker.MarkIv ?? existingTicker.MarkIv;
		existingTicker.InterestRate = newTicker.InterestRate ?? existingTicker.InterestRate;
		existingTicker.Greeks = newTicker.Greeks ?? existingTicker.Greeks;
		existingTicker.BidIv = newTicker.BidIv ?? existingTicker.BidIv;
		existingTicker.AskIv = newTicker.AskIv ?? existingTicker.AskIv;
	}

	/// <summary>
	/// One message can carry several trades. Each trade is dispatched separately, in order, and
	/// each notification is awaited before the next trade.
	/// </summary>
	private async Task HandleTradeMessage(string message) {
		var trades = _deribitBosSocket.DeserializeObject<List<Deribit_Trade>>(message);
		foreach (var trade in trades) { 
			if (!_tradeSubscribers.TryGetValue(trade.InstrumentName, out var callbacks)) continue;
			await NotifyChanged(callbacks.ToList(), trade);
		}
	}

	private async Task HandleOrderBookMessage(string message) {
		var book = this._deribitBosSocket.DeserializeObject<Deribit_OrderBook_Snapshot>(message);
		if (!this._orderbookSubscribers.TryGetValue(book.InstrumentName, out var callbacks)) return;
		await NotifyChanged(callbacks.ToList(), book);
	}

	private async Task HandleFullOrderBookMessage(string message) {
		var book = this._deribitBosSocket.DeserializeObject<Deribit_OrderBook_Snapshot_or_Delta>(message);
		if (!this._fullOrderbookSubscribers.TryGetValue(book.InstrumentName, out var callbacks)) return;
		await NotifyChanged(callbacks.ToList(), book);
	}

	private async Task HandlePriceIndexMessage(string message) {
		var price = this._deribitBosSocket.DeserializeObject<Deribit_Socket_Index_Price>(message);
		if (!this._indexPriceSubscribers.TryGetValue(price.Index_Name, out var callbacks)) return;
		await NotifyChanged(callbacks.ToList(), price);
	}

	/// <summary>
	/// The channel must split into exactly four parts, with the instrument third and the interval
	/// fourth. Any other shape is dropped.
	/// </summary>
	private async Task HandleChartTradeMessage(Deribit_Subscription_Results dsr) {
		var messageData = _deribitBosSocket.DeserializeObject<Deribit_Chart_Trade>(dsr.Data.ToString());
		var channelParts = dsr.Channel.Split('.');
		if (channelParts.Length != 4) return;
		messageData.InstrumentName = channelParts[2];
		messageData.Interval = channelParts[3];
		// The key is rebuilt from the channel's instrument and interval so it lines up with the
		// key used when subscribing.
		var subscription = new ExchangeCandleSubscription {
			ExchangeSpecificInterval = messageData.Interval,
			SymbolExchange = messageData.InstrumentName,
		};
		if (!_chartTradeSubscribers.TryGetValue(subscription, out var callbacks)) {	
			return;
		}
		await NotifyChanged(callbacks.ToList(), messageData);
	}

	//Used when, for example, an order has timed out--we want to do a hard refresh of the order book.
	public async Task RefreshOrderBook(string symbolExchange) {
		//We simulate a resubscription to refresh the order book
		await _deribitBosSocket.SubscribeToOrderbookFeed(SWSubscribeType.UnSubscribe, symbolExchange);
		// Unsubscribing and resubscribing the socket makes the feed resend the book. The callback
		// dictionaries are left untouched, so existing subscribers keep receiving updates.
		await Logger.Debug("Refreshing Deribit OrderBook for symbolExchange " + symbolExchange);
		await _deribitBosSocket.SubscribeToOrderbookFeed(SWSubscribeType.Subscribe, symbolExchange);
	}

	public async Task RefreshFullOrderBook(string symbolExchange) {
		//We simulate a resubscription to refresh the order book
		await _deribitBosSocket.SubscribeToFullOrderbookFeed(SWSubscribeType.UnSubscribe, symbolExchange);
		await Logger.Debug("Refreshing Deribit Full OrderBook for symbolExchange " + symbolExchange);
		await _deribitBosSocket.SubscribeToFullOrderbookFeed(SWSubscribeType.Subscribe, symbolExchange);
	}

	/// <summary>
	/// The timer is disposed first so no refresh starts during teardown. The stability handler is
	/// detached before the socket is disposed.
	/// </summary>
	public override void Dispose() {
		_publicDataUpdateTimer?.Dispose();
		_publicDataUpdateTimer = null;
		_tickerIntervalSubscribers?.Clear();
		if(_deribitBosSocket != null) {
			_deribitBosSocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
			_deribitBosSocket.Dispose();
		}
		base.Dispose();
    }
}
