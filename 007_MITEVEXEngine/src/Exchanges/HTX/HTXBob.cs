/*
 * Adapts HTX spot market data to the engine's generic Bob model. Instrument and currency lists are
 * built from the provider's cached metadata. Subscriptions route ticker, trade, BBO and
 * market-by-price streams into handlers that update shared per-symbol caches keyed by SymbolSW and
 * notify subscribers. Full order books are bootstrapped from a requested snapshot and then
 * advanced by sequence-numbered deltas. Deltas that don't follow the last applied sequence number
 * are buffered in a per-symbol queue, and a gap triggers a throttled snapshot request. REST calls
 * supply currency conversion prices, forced BBO refreshes and exchange halt status.
 */
using System;
using System.Collections.Concurrent;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.EngineModels.Public;
using MITEVEX.Engine.Time;
using MITEVEX.WebService.Models;
using System.Collections.Generic;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Core.Utilities;
using System.Linq;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges.HTX
{
    /// <summary>
    /// Exchange-specific Bob for HTX spot; the base class owns the shared caches and subscriber
    /// maps that the handlers below fill.
    /// </summary>
    public class HTXBob : Bob
    {

		/// <summary>
		/// Casts the base provider on each access, so the Bob must be constructed with an
		/// HTXMarketDataProvider or every use throws InvalidCastException.
		/// </summary>
		private HTXMarketDataProvider HTXMarketDataProvider => (HTXMarketDataProvider)MarketDataProvider;
		/// <summary>
		/// Per-symbol buffer of market-by-price updates that arrived before a snapshot or out of
		/// sequence; it is drained in arrival order by ProcessFullSpotOrderBookDeltasFromQueue.
		/// </summary>
		private SWConcDictionary<string, ConcurrentQueue<HTX_Spot_Market_By_Price>> _fullOrderBookFIFOQueues = new SWConcDictionary<string, ConcurrentQueue<HTX_Spot_Market_By_Price>>();
		/// <summary>
		/// Last applied SeqNum per SymbolSW; it is set by snapshots and successful deltas, and its
		/// absence means no snapshot has been applied yet.
		/// </summary>
		private SWConcDictionary<string, long> _fullOrderBookLastUpdateIds = new SWConcDictionary<string, long>();
		/// <summary>
		/// One throttle timestamp for snapshot re-requests, shared by all symbols, so a gap on one
		/// symbol delays re-requests for the others by up to 5 seconds.
		/// </summary>
		private DateTime _lastSnapshotRequested = DateTime.MinValue;

		public HTXBob(
			int id,
			MarketDataProviderBase marketDataProvider,
			ExchangeServicePackage exchangeServicePackage) : base(id, marketDataProvider, exchangeServicePackage)
		{
		}

		/// <summary>
		/// Keys currencies by the upper-cased exchange code; a later duplicate after upper-casing
		/// is dropped by TryAdd.
		/// </summary>
		protected override async Task UpdateSWCurrencies()
		{
			var swCurrencies = new SWConcDictionary<string, SWCurrency>();
			foreach (var currency in HTXMarketDataProvider.SpotCurrencies.Values)
			{
				var swCurrency = new SWCurrency();
				swCurrency.BobId = Id;
				swCurrency.CurrencyExchange = currency.CurrencyCode;
				swCurrency.CurrencySW = swCurrency.CurrencyExchange.ToUpper();
				swCurrencies.TryAdd(swCurrency.CurrencySW, swCurrency);
			}

			await UpdateSWCurrenciesToOnlyAndNotify(swCurrencies);
		}

		/// <summary>
		/// Builds one SWInstrument per spot symbol. A failure on one symbol is logged and skipped,
		/// so the rest still publish.
		/// </summary>
		protected override async Task UpdateSWInstruments()
		{
			var newSWInstruments = new SWConcDictionary<string, SWInstrument>();
			foreach (var instrument in HTXMarketDataProvider.SpotSymbols.Values)
			{
				try
				{
					var si = new SWInstrument();
					si.BobId = Id;

					si.ExchangeName = ExchangeName.HTX;
					si.ExchangeTradingView = si.ExchangeName.ToString().ToUpper();
					si.ExchangeSite = HTXMarketDataProvider.ExchangeSite;
					si.SymbolExchange = instrument.Symbol;
					si.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
					si.InstrumentKind = InstrumentKind.Spot;
					si.BaseCurrency = instrument.BaseCurrency.ToUpper();
					si.QuoteCurrency = instrument.QuoteCurrency.ToUpper();

					si.SymbolTradingView = si.SymbolExchange.ToUpper();
					// Both flags are compared case-insensitively, and a null State or ApiTrading
					// makes the instrument non-tradeable.
					si.SWInstrumentTradeable = instrument.State?.ToLower() == "online" && instrument.ApiTrading?.ToLower() == "enabled";
					si.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;

					// Precision counts decimal places, so a precision of 4 gives 10^-4 = 0.0001;
					// Math.Pow works in double and the result is converted to decimal.
					si.ValueStepSize = Convert.ToDecimal(Math.Pow(10, -1 * instrument.ValuePrecision));
					si.QuantityStepSize = Convert.ToDecimal(Math.Pow(10, -1 * instrument.AmountPrecision));
					si.PriceStepSize = Convert.ToDecimal(Math.Pow(10, -1 * instrument.PricePrecision));

					si.MinValue = instrument.MinOrderValue;
					si.MinValueCurrency = si.QuoteCurrency;
					si.MarketOrdersSupported = true;
					si.CanDoNativeAmendOrder = false;
					si.MinQuantity = instrument.MinOrderAmt;
					si.MaxQuantityLimit = NumberUtils.RoundValueDownToStepSize(instrument.LimitOrderMaxOrderAmt, si.QuantityStepSize);
					si.MaxQuantityMarket = instrument.SellMarketMaxOrderAmt;
					si.MaxQuantityMarket = NumberUtils.RoundValueDownToStepSize(si.MaxQuantityMarket, si.QuantityStepSize);
					si.MaxValueLimit = instrument.MaxOrderValue;
					si.MaxValueMarket = instrument.BuyMarketMaxOrderValue;
					si.MaxValueCurrency = "USDT";
					si.SupportedTimeInForce.Add(TimeInForce.IOC);
					si.ExecutedQuantityMayDifferFromSubmittedQuantityBuy = true;

					SetSymbolSW(si);
					SetDisplayCurrenciesAndMultiplier(si, si.BaseCurrency, si.QuoteCurrency);

					// When two symbols map to the same SymbolSW, the first one added wins and
					// later ones are only logged.
					if (!newSWInstruments.TryAdd(si.SymbolSW, si))
					{
						await Logger.LogWarningMessageOnce("There is a duplicate symbolSW " + si.SymbolSW + " in " + GetType().Name + " for a spot instrument. " +
							"You might want to look at how to ensure uniqueness for symbolSW.");
					}
				}
				catch (Exception ex)
				{
					await Logger.LogDebugMessageOnce(ex.Message);
					await Logger.LogWarningMessageOnce($"Could not create SWInstrument for {instrument.Symbol} on {ExchangeName}. Any data associated with this instrument will be unavailable.");
				}
			}

			await UpdateSWInstrumentsToOnlyAndNotify(newSWInstruments);
		}

		protected override async Task SubscribeToPricesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
		{
			await HTXMarketDataProvider.SubscribeToMarketTicker(subscribeType, swInstrument.SymbolExchange, HandleSymbolTickerMessageForSWPrices);
		}

		protected override async Task SubscribeToTradesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
		{
			await HTXMarketDataProvider.SubscribeToTradeDetail(subscribeType, swInstrument.SymbolExchange, HandleTradeMessage);
		}

		protected override async Task SubscribeToBBOInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
		{
			await HTXMarketDataProvider.SubscribeToMarketBBO(subscribeType, swInstrument.SymbolExchange, HandleBBOMessage);
		}

		protected override async Task SubscribeToTradeMetadataInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
		{
			await HTXMarketDataProvider.SubscribeToMarketTicker(subscribeType, swInstrument.SymbolExchange, HandleSymbolTickerMessageForSWTradeMeta);
		}

		/// <summary>
		/// The order book must exist before the stream starts, because
		/// HandleFullSpotOrderBookMessage ignores symbols with no book.
		/// </summary>
		protected override async Task SubscribeToFullOrderBookInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
		{
			if (subscribeType == SWSubscribeType.Subscribe)
			{
				if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase fullOrderBook))
				{
					// Book depth is fixed at 150 levels, and RefreshOrderBook is passed in so the
					// book can ask the provider for a refresh itself.
					fullOrderBook = new FixedSizedDoublyLinkedListDictionaryOrderBook(Id, ExchangeName, ExchangeSite, swInstrument.SymbolExchange, swInstrument.ExchangeInstrumentKind, swInstrument.SymbolSW, 150, swInstrument.DefaultQuantityCurrencyType,
						true, methodToRefreshOrderbook: RefreshOrderBook, Logger);

					_fullOrderBooks.TryAdd(swInstrument.SymbolSW, fullOrderBook);
				}

				await HTXMarketDataProvider.SubscribeToMarketByPrice(subscribeType, swInstrument.SymbolExchange, HandleFullSpotOrderBookMessage);
				// The snapshot is requested only after the subscription is live; updates that
				// arrive first are buffered because no last sequence id exists yet.
				await Task.Delay(1000);
				await HTXMarketDataProvider.RequestMarketByPrice(swInstrument.SymbolExchange);
			}
			else
			{
				// Unsubscribes before removing the book, so in-flight messages for the symbol hit
				// the early return in the handler.
				await HTXMarketDataProvider.SubscribeToMarketByPrice(subscribeType, swInstrument.SymbolExchange, HandleFullSpotOrderBookMessage);
				_fullOrderBooks.TryRemove(swInstrument.SymbolSW, out OrderBookBase fullOrderBook);
			}
		}

		protected override async Task SubscribeToCurrencyConverterPriceInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
		{
			await HTXMarketDataProvider.SubscribeToMarketTicker(subscribeType, swInstrument.SymbolExchange, HandleSymbolTickerMessageForCurrencyConversion);
		}


		/// <summary>
		/// Overwrites the shared BBO entry for the symbol with the stream's bid/ask, and the same
		/// entry is written by HandleSymbolTickerMessageForBBO.
		/// </summary>
		public async Task HandleBBOMessage(HTX_Spot_BBO message)
		{
			var uniqueExchangeSymbol = new UniqueExchangeSymbol(message.Symbol, ExchangeInstrumentKind.Spot);

			if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
			{
				await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + uniqueExchangeSymbol + " on Exchange " + ExchangeName );
				return;
			}

			if (!_bbos.TryGetValue(swInstrument.SymbolSW, out BBO bbo))
			{
				bbo = new BBO(ExchangeName, ExchangeSite, Id);
				bbo.SymbolExchange = swInstrument.SymbolExchange;
				bbo.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
				bbo.SymbolSW = swInstrument.SymbolSW;
				// Sizes are tagged as quote-currency amounts.
				bbo.SizeCurrencyType = CurrencyType.QuoteCurrency;
				_bbos.TryAdd(bbo.SymbolSW, bbo);
			}

			bbo.DateTimeUTC = SWDateTime.UTCNow;
			bbo.Bid = message.Bid;
			bbo.BidSize = message.BidSize;
			bbo.Offer = message.Ask;
			bbo.OfferSize = message.AskSize;

			if (_bboSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<BBODTO, Task>, SWBuffer<BBODTO>> subscribers))
			{
				await NotifyChanged(subscribers, bbo.GetDTO());
			}
		}

		/// <summary>
		/// Same update as HandleBBOMessage but from a ticker payload; it is used by the REST-forced
		/// refresh in ForceBBOUpdateViaRest_Internal.
		/// </summary>
		public async Task HandleSymbolTickerMessageForBBO(HTX_Spot_Ticker ticker)
		{
			var uniqueExchangeSymbol = new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.Spot);

			if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
			{
				await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + uniqueExchangeSymbol + " on Exchange " + ExchangeName);
				return;
			}

			if (!_bbos.TryGetValue(swInstrument.SymbolSW, out BBO bbo))
			{
				bbo = new BBO(ExchangeName, ExchangeSite, Id);
				bbo.SymbolExchange = swInstrument.SymbolExchange;
				bbo.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
				bbo.SymbolSW = swInstrument.SymbolSW;
				bbo.SizeCurrencyType = CurrencyType.QuoteCurrency;
				_bbos.TryAdd(bbo.SymbolSW, bbo);
			}

			bbo.DateTimeUTC = SWDateTime.UTCNow;
			bbo.Bid = ticker.Bid;
			bbo.BidSize = ticker.BidSize;
			bbo.Offer = ticker.Ask;
			bbo.OfferSize = ticker.AskSize;

			if (_bboSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<BBODTO, Task>, SWBuffer<BBODTO>> subscribers))
			{
				await NotifyChanged(subscribers, bbo.GetDTO());
			}
		}

		/// <summary>
		/// Volume is refreshed on every ticker, but subscribers are notified only when Close
		/// differs from the stored LastPrice.
		/// </summary>
		public async Task HandleSymbolTickerMessageForCurrencyConversion(HTX_Spot_Ticker ticker)
		{
			var uniqueExchangeSymbol = new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.Spot);

			if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
			{
				await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + uniqueExchangeSymbol + " on Exchange " + ExchangeName);
				return;
			}

			if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out CurrencyConverterPrice ccp))
			{
				ccp = new CurrencyConverterPrice();
				ccp.BobId = Id;
				ccp.SymbolSW = swInstrument.SymbolSW;
				ccp.BaseCurrency = swInstrument.BaseCurrency;
				ccp.QuoteCurrency = swInstrument.QuoteCurrency;
			}

			ccp.BaseCurrency24HrVolume = ticker.Vol;
			if (ccp.LastPrice != ticker.Close)
			{
				ccp.LastPrice = ticker.Close;

				if (_currencyConverterSubscribers.TryGetValue(swInstrument.SymbolSW, out ConcurrentCollections.ConcurrentHashSet<Func<CurrencyConverterPrice, Task>> subscribers))
				{
					await NotifyChangedWithoutBuffers(subscribers, ccp);
				}
			}
		}

		/// <summary>
		/// Work is done only when the symbol has price subscribers.
		/// </summary>
		public async Task HandleSymbolTickerMessageForSWPrices(HTX_Spot_Ticker ticker)
		{
			var uniqueExchangeSymbol = new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.Spot);

			if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
			{
				await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + uniqueExchangeSymbol + " on Exchange " + MarketDataProvider.Requestor.Key.ExchangeName );
				return;
			}

			if (_swPriceSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWPriceDTO, Task>, SWBuffer<SWPriceDTO>> subscribers))
			{
				if (!_swPrices.TryGetValue(swInstrument.SymbolSW, out SWPrice swPrice))
				{
					swPrice = new SWPrice(ExchangeName, ExchangeSite, Id);
					swPrice.SymbolSW = swInstrument.SymbolSW;
					_swPrices.TryAdd(swPrice.SymbolSW, swPrice);
				}
				swPrice.LastPrice = ticker.Close;

				// Notifies only while IsDirty is set and clears it after notifying, so subscribers
				// see a price once per change.
				if (swPrice.IsDirty)
				{
					await NotifyChanged(subscribers, swPrice);
					swPrice.IsDirty = false;
				}
			}
		}

		public async Task HandleSymbolTickerMessageForSWTradeMeta(HTX_Spot_Ticker ticker)
		{
			var uniqueExchangeSymbol = new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.Spot);

			if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
			{
				await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + uniqueExchangeSymbol + " on Exchange " + MarketDataProvider.Requestor.Key.ExchangeName);
				return;
			}

			if (!_swTradeMetadata.TryGetValue(swInstrument.SymbolSW, out SWTradeMetadatum swTradeMetadata))
			{
				swTradeMetadata = new SWTradeMetadatum(ExchangeName, ExchangeSite, Id);
				swTradeMetadata.SymbolSW = swInstrument.SymbolSW;
				swTradeMetadata.SymbolExchange = swInstrument.SymbolExchange;
				_swTradeMetadata.TryAdd(swTradeMetadata.SymbolSW, swTradeMetadata);
			}

			// Converts quote volume into base units by dividing by the last price, e.g. Vol 50000
			// at LastPrice 2.5 gives 20000.
			swTradeMetadata.Volume24HrInDefaultCurrency = (decimal)ticker.Vol/ticker.LastPrice;
			swTradeMetadata.High24Hr = ticker.High;
			swTradeMetadata.Low24Hr = ticker.Low;
			// A zero open leaves Change24Hr at its previous value; otherwise 105 over an open of
			// 100 gives 0.05.
			if (ticker.Open != 0)
			{
				swTradeMetadata.Change24Hr = ((decimal)ticker.LastPrice / ticker.Open) - 1;
			}

			if (_swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWTradeMetadatumDTO, Task>, SWBuffer<SWTradeMetadatumDTO>> subscribers))
			{
				await NotifyChangedForTradeMetadatumWithCurrencyConversions(subscribers, swTradeMetadata.GetDTO());
			}
		}

		/// <summary>
		/// Each trade in the batch is published separately and in the batch's order.
		/// </summary>
		public async Task HandleTradeMessage(HTX_Spot_Trade_Wrapper trades)
		{
			var uniqueExchangeSymbol = new UniqueExchangeSymbol(trades.Symbol, ExchangeInstrumentKind.Spot);

			if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
			{
				await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + uniqueExchangeSymbol + " on Exchange " + ExchangeName + " when parsing trade information.");
				return;
			}

			foreach (var t in trades.Data)
			{
				var swTrade = new SWTrade();
				swTrade.BobId = Id;
				swTrade.ExchangeName = ExchangeName;
				swTrade.SymbolSW = swInstrument.SymbolSW;
				swTrade.SymbolExchange = trades.Symbol;
				swTrade.DateTimeUTC = TimeUtils.DateTimeFromMilliseconds(t.Timestamp);
				swTrade.Price = t.Price;
				swTrade.Volume = t.Amount;
				// Any direction other than "buy" (case-insensitive) is treated as a sell.
				swTrade.BuySell = t.Direction.ToLower() == "buy" ? BuySell.Buy : BuySell.Sell;
				swTrade.TradeID = t.TradeId.ToString();

				// Only the most recent trade per symbol is kept, because each trade replaces the
				// previous entry.
				_swTrades.AddOrUpdate(swTrade.SymbolSW, swTrade, (key, oldValue) => { return swTrade; });

				if (_swTradeSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWTradeDTO, Task>, SWBuffer<SWTradeDTO>> subscribers))
				{
					await NotifyChanged(subscribers, swTrade.GetDTO());
				}
			}
		}

		/// <summary>
		/// Routes snapshots to bootstrap and sequences updates. An update is applied directly only
		/// when its PrevSeqNum equals the last applied SeqNum; otherwise it goes through the
		/// buffer. For example, with the last id at 100, an update with PrevSeqNum 100 and SeqNum
		/// 101 is applied, while one with PrevSeqNum 105 is queued and sets off a snapshot request.
		/// </summary>
		public async Task HandleFullSpotOrderBookMessage(HTX_Spot_Market_By_Price ou)
		{
			var uniqueExchangeSymbol = new UniqueExchangeSymbol(ou.Symbol, ExchangeInstrumentKind.Spot);

			if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
			{
				// An unknown symbol throws here instead of logging, so the exception goes back to
				// the provider's callback caller.
				throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + uniqueExchangeSymbol + " on Exchange " + ExchangeName);
			}

			// No book means the symbol isn't subscribed (or was just unsubscribed), so the message
			// is dropped.
			if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase orderBook))
			{
				return;
			}

			if (!_fullOrderBookFIFOQueues.TryGetValue(swInstrument.SymbolSW, out ConcurrentQueue<HTX_Spot_Market_By_Price> fifoQueue))
			{
				fifoQueue = new ConcurrentQueue<HTX_Spot_Market_By_Price>();
				_fullOrderBookFIFOQueues.TryAdd(swInstrument.SymbolSW, fifoQueue);
			}

			// Action is matched case-insensitively, and any action other than snapshot or update
			// is ignored.
			if (ou.Action.ToLower() == "snapshot")
			{
				await ProcessFullSpotOrderBookSnapshot(ou, orderBook, swInstrument);
			}
			else if (ou.Action.ToLower() == "update")
			{
				if (_fullOrderBookLastUpdateIds.TryGetValue(swInstrument.SymbolSW, out long lastUpdatedId))
				{
					if (ou.PrevSeqNum == lastUpdatedId)
					{
						await ProcessFullSpotOrderBookDelta(ou, orderBook, swInstrument);
					}
					else
					{
						EnqueueFullSpotOrderBookUpdate(fifoQueue, ou, swInstrument.SymbolExchange);
						await ProcessFullSpotOrderBookDeltasFromQueue(fifoQueue, orderBook, lastUpdatedId);
					}

					// Publishes the book after either path, including after a queue drain that
					// applied nothing.
					await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, swInstrument, orderBook);
				}
				else
				{
					// No snapshot applied yet, so updates are only buffered; they are replayed
					// once the snapshot sets the last id.
					EnqueueFullSpotOrderBookUpdate(fifoQueue, ou, swInstrument.SymbolExchange);
				}
			}
		}

		/// <summary>
		/// Applies deletions (size 0) before insertions or updates on each side. The first
		/// operation the book rejects returns early, so the sequence id stays put and the next
		/// update takes the gap path. The book also isn't published in that case.
		/// </summary>
		public async Task ProcessFullSpotOrderBookDelta(HTX_Spot_Market_By_Price orderbookMessage, OrderBookBase orderBook, SWInstrument swInstrument)
		{
			var bids = new List<OrderBookEntry>();
			// Each level is a [price, size] pair.
			orderbookMessage.Bids.ForEach(b => bids.Add(new OrderBookEntry() { Price = b[0], Size = b[1] }));

			var offers = new List<OrderBookEntry>();
			orderbookMessage.Asks.ForEach(a => offers.Add(new OrderBookEntry() { Price = a[0], Size = a[1] }));

			var dateTime = TimeUtils.DateTimeFromMilliseconds(orderbookMessage.Timestamp);

			var removeBids = bids.Where(b => b.Size == 0).ToList();
			foreach (var removeBid in removeBids)
			{
				if (!await orderBook.DeleteBid(removeBid, dateTime))
				{
					return;
				}
			}
			var removeOffers = offers.Where(b => b.Size == 0).ToList();
			foreach (var removeOffer in removeOffers)
			{
				if (!await orderBook.DeleteOffer(removeOffer, dateTime))
				{
					return;
				}
			}

			var updateBids = bids.Where(b => b.Size != 0).ToList();
			foreach (var updateBid in updateBids)
			{
				if (!await orderBook.InsertOrUpdateBid(updateBid, dateTime))
				{
					return;
				}
			}
			var updateOffers = offers.Where(b => b.Size != 0).ToList();
			foreach (var updateOffer in updateOffers)
			{
				if (!await orderBook.InsertOrUpdateOffer(updateOffer, dateTime))
				{
					return;
				}
			}

			// The sequence id advances only after every level was accepted.
			_fullOrderBookLastUpdateIds.AddOrUpdate(orderBook.SymbolSW, orderbookMessage.SeqNum, (oldKey, oldValue) => orderbookMessage.SeqNum);

			await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, swInstrument, orderBook);
		}

		/// <summary>
		/// Replaces the whole book with the snapshot's non-zero levels and resets the sequence
		/// anchor to the snapshot's SeqNum, which later queued updates are matched against.
		/// </summary>
		public async Task ProcessFullSpotOrderBookSnapshot(HTX_Spot_Market_By_Price orderbookMessage, OrderBookBase orderBook, SWInstrument swInstrument)
		{
			var bids = new List<OrderBookEntry>();
			orderbookMessage.Bids.ForEach(b => { if (b[1] != 0) bids.Add(new OrderBookEntry() { Price = b[0], Size = b[1] }); });

			var offers = new List<OrderBookEntry>();
			orderbookMessage.Asks.ForEach(a => { if (a[1] != 0) offers.Add(new OrderBookEntry() { Price = a[0], Size = a[1] }); });

			await orderBook.BootstrapOrderBookFromFullSnapShot(bids, offers, TimeUtils.DateTimeFromMilliseconds(orderbookMessage.Timestamp));

			_fullOrderBookLastUpdateIds.AddOrUpdate(orderBook.SymbolSW, orderbookMessage.SeqNum, (oldKey, oldValue) => orderbookMessage.SeqNum);

			await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, swInstrument, orderBook);
		}

		/// <summary>
		/// The queue keeps arrival order, which is the order the drain loop processes entries in.
		/// </summary>
		private void EnqueueFullSpotOrderBookUpdate(ConcurrentQueue<HTX_Spot_Market_By_Price> fifoQueue, HTX_Spot_Market_By_Price ou, string symbolExchange)
		{
			fifoQueue.Enqueue(ou);
			_ = fifoQueue.OrderBy(x => x.SeqNum);
		}

		/// <summary>
		/// Drains buffered updates against a local copy of the last id. Entries whose PrevSeqNum is
		/// below the id are stale and discarded. An entry that matches is applied, and the id moves
		/// to its SeqNum. A gap at the head stops the loop.
		/// </summary>
		public async Task ProcessFullSpotOrderBookDeltasFromQueue(ConcurrentQueue<HTX_Spot_Market_By_Price> fifoQueue, OrderBookBase orderBook, long lastUpdatedId)
		{
			while (true)
			{
				if (fifoQueue.TryPeek(out HTX_Spot_Market_By_Price firstOuInQueue))
				{
					if (firstOuInQueue.PrevSeqNum < lastUpdatedId)
					{
						fifoQueue.TryDequeue(out HTX_Spot_Market_By_Price first);
					}
					else if (firstOuInQueue.PrevSeqNum == lastUpdatedId)
					{
						fifoQueue.TryDequeue(out firstOuInQueue);

						// If the instrument can't be found, the delta is skipped but the local id
						// still advances to the entry's SeqNum.
						if (TryGetSWInstrumentInternal(orderBook.SymbolSW, out SWInstrument swInstrument))
						{
							await ProcessFullSpotOrderBookDelta(firstOuInQueue, orderBook, swInstrument);
						}

						lastUpdatedId = firstOuInQueue.SeqNum;
					}
					else if (SWDateTime.UTCNow >= _lastSnapshotRequested.AddSeconds(5))
					{
						_lastSnapshotRequested = SWDateTime.UTCNow;
						await HTXMarketDataProvider.RequestMarketByPrice(orderBook.SymbolExchange);

						break;
					}
					else
					{
						break;
					}
				}
				else
				{
					break;
				}
			}
		}

		/// <summary>
		/// Fetches every ticker over REST on each call and keeps only symbols that map to a known
		/// instrument.
		/// </summary>
		public override async Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping()
		{
			var ccps = new List<CurrencyConverterPriceDTO>();
			var tickers = await HTXMarketDataProvider.GetAllTickers();

			foreach (var t in tickers)
			{
				CurrencyConverterPrice ccp = await TryParseCurrencyConverterPrice(t);
				if (ccp != null)
				{
					ccps.Add(ccp.GetDTO());
				}
			}

			return ccps;
		}

		/// <summary>
		/// Does a full all-tickers fetch for one symbol and returns null when no DTO matches.
		/// </summary>
		public override async Task<CurrencyConverterPriceDTO> GetCurrencyConverterPrice(string symbolSW)
		{
			var ccps = await TryGetAllCurrencyConverterPricesForVolumeMapping();
			return ccps.Where(x => x.SymbolSW == symbolSW).FirstOrDefault();
		}

		/// <summary>
		/// Returns null for unknown symbols. The log is a warning only when the ticker has volume,
		/// so inactive unmapped pairs are logged at debug level.
		/// </summary>
		private async Task<CurrencyConverterPrice> TryParseCurrencyConverterPrice(HTX_Spot_Ticker ticker)
		{
			CurrencyConverterPrice ccp = null;

			var uniqueExchangeSymbol = new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.Spot);
			if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument swInstrument))
			{
				var message = "Could not retrieve swInstrument from UniqueExchangeSymbol " + uniqueExchangeSymbol + " on Exchange " + ExchangeName + ". CurrencyConverterPrices might not be available for this instrument.";
				if (ticker.Vol != 0)
				{
					await Logger.LogWarningMessageOnce(message);
				}
				else
				{
					await Logger.LogDebugMessageOnce(message);
				}
				return ccp;
			}

			// Creates and caches the entry on first sight; later calls update that same shared
			// object.
			if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out ccp))
			{
				ccp = new CurrencyConverterPrice();
				ccp.BobId = Id;
				ccp.BaseCurrency = swInstrument.BaseCurrency;
				ccp.QuoteCurrency = swInstrument.QuoteCurrency;
				ccp.SymbolSW = swInstrument.SymbolSW;
				_currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccp);
			}

			ccp.LastPrice = ticker.Close;
			ccp.BaseCurrency24HrVolume = ticker.Vol;

			return ccp;
		}

		/// <summary>
		/// Pulls all tickers and feeds the matching one through the ticker-based BBO path; an
		/// unmatched symbol leaves the BBO unchanged.
		/// </summary>
		protected override async Task ForceBBOUpdateViaRest_Internal(SWInstrument swInstrument)
		{
			var response = await HTXMarketDataProvider.GetAllTickers();
			var myInstrument = response.Where(x => x.Symbol == swInstrument.SymbolExchange).FirstOrDefault();

			if (myInstrument != null)
			{
				await HandleSymbolTickerMessageForBBO(myInstrument);
			}
		}

		/// <summary>
		/// A status of 1 means stable. Any other status is unstable only inside the halt window,
		/// and it is stable before the window starts. Any exception during the query also marks the
		/// data unstable.
		/// </summary>
		protected override async Task QueryBobStabilityAndUpdateBobInfo()
		{
			try
			{
				var response = await HTXMarketDataProvider.GetMarketStatus();
				if (response.MarketStatus == 1)
				{
					_bobInfo.PublicRestDataIsStable = true;
					return;
				}

				DateTime haltStart = TimeUtils.DateTimeFromMilliseconds(response.HaltStartTime);
				// A zero end time means the halt has no announced end, so it is treated as
				// open-ended.
				DateTime haltEnd = response.HaltEndTime == 0 ? DateTime.MaxValue : TimeUtils.DateTimeFromMilliseconds(response.HaltEndTime);
				DateTime now = SWDateTime.UTCNow;
				if (now >= haltStart && now <= haltEnd)
				{
					_bobInfo.PublicRestDataIsStable = false;
					return;
				}

				_bobInfo.PublicRestDataIsStable = true;
				return;
			}
			catch (Exception ex)
			{
				_bobInfo.PublicRestDataIsStable = false;
			}
		}

		/// <summary>
		/// Callback given to each order book, forwarding by exchange symbol to the provider's
		/// refresh.
		/// </summary>
		private async Task RefreshOrderBook(UniqueExchangeSymbol ues)
		{
			await HTXMarketDataProvider.RefreshOrderBook(ues.SymbolExchange);
		}
	}
}
