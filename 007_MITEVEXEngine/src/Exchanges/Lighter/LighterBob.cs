/*
 * Turns Lighter exchange market data into the engine's generic currencies, instruments, prices,
 * trades, order books, candles, funding rates and currency-converter prices. Init runs the base
 * setup and then subscribes to the all-markets perp and spot stat streams, which keep
 * _currencyConverterPrices filled for volume mapping. UpdateSWInstruments builds the instrument
 * table from the provider's market list and order book details. It also fills the per-symbol
 * leverage, margin-mode and maintenance-margin caches that the internal TryGet helpers read. Each
 * SubscribeTo*Internal override routes one provider stream into a private On* handler. Each
 * handler resolves the Lighter symbol or market index to an SWInstrument, updates a cached model
 * object and notifies subscribers only when that object is dirty.
 */
using System.Diagnostics.CodeAnalysis;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.EngineModels.Public;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Lighter;

public class LighterBob : Bob
{
	/// <summary>
	/// Quote currency appended to a perp's base currency when OnMarketStatUpdateForTradeMetaData
	/// looks up a conversion price, so base "ABC" is looked up as "ABCUSD".
	/// </summary>
	internal static string LighterPerpQuoteCurrency { get; } = "USD";
	/// <summary>
	/// Page size passed to each REST candle request in GetMarketCandleHistory; a batch shorter than
	/// this is taken to mean the requested range is exhausted.
	/// </summary>
	private const int _lighterMaxCandlesPerRequest = 500;
	/// <summary>
	/// Upper bound on REST candle pages per GetMarketCandleHistory call, so a range that never
	/// shrinks cannot loop forever.
	/// </summary>
	private const int _lighterCandleQueryLoopGuard = 200;
	/// <summary>
	/// Casts the base class's provider on every access, so the provider handed to the constructor
	/// must be a LighterMarketDataProvider or each use throws InvalidCastException.
	/// </summary>
	private LighterMarketDataProvider _lighterMarketDataProvider => (LighterMarketDataProvider)MarketDataProvider;

	/// <summary>
	/// Default leverage per SymbolSW, derived in UpdateSWInstruments as 10000 divided by the perp's
	/// default initial margin fraction and read through TryGetDefaultLeverage.
	/// </summary>
	private SWConcDictionary<string, decimal> _lighterPerpDefaultLeverages = new();
	/// <summary>
	/// Market margin mode per SymbolSW, copied from the perp market config when one is present and
	/// read through TryGetDefaultMarginMode.
	/// </summary>
	private SWConcDictionary<string, int> _lighterPerpDefaultMarginModes = new();
	/// <summary>
	/// Maintenance margin fraction per SymbolSW, stored as the raw fraction divided by 10000 and
	/// read through TryGetMaintenanceMarginFraction.
	/// </summary>
	private SWConcDictionary<string, decimal> _lighterPerpMaintenanceMarginFractions = new();
	/// <summary>
	/// Lighter resolution string to engine Interval, used to decode the resolution of incoming
	/// socket candles; filled only by PopulateCandleIntervalMappings.
	/// </summary>
	private Dictionary<string, Interval> _exchangeIntervalToSWIntervalMapping = new();
	/// <summary>
	/// Reverse of the map above, built from it in the same method; its keys are the supported
	/// intervals and its values are sent as the resolution in REST and socket requests.
	/// </summary>
	private Dictionary<Interval, string> _swIntervalToExchangeIntervalMapping = new();

	public LighterBob(int id, MarketDataProviderBase marketDataProvider, ExchangeServicePackage exchangeServicePackage) : base(id, marketDataProvider, exchangeServicePackage)
	{
	}

	public override async Task Init()
	{
		// Base initialisation runs first, before the all-market stat subscriptions whose handlers
		// need instrument lookups to resolve symbols.
		await base.Init();
		// These two streams feed every currency-converter price, which is why
		// SubscribeToCurrencyConverterPriceInternal has nothing to do.
		await _lighterMarketDataProvider.SubscribeToAllLighterPerpMarketStats(SWSubscribeType.Subscribe, HandleAllLighterPerpMarketStatsForCurrencyConverter);
		await _lighterMarketDataProvider.SubscribeToAllLighterSpotMarketStats(SWSubscribeType.Subscribe, HandleAllLighterSpotMarketStatsForCurrencyConverter);
	}

	protected override async Task UpdateSWCurrencies()
	{
		// Built fresh and handed over whole, so a currency absent from the current market list
		// drops out of the published set.
		var newSwCurrencies = new SWConcDictionary<string, SWCurrency>();
		foreach (var lighterMarket in _lighterMarketDataProvider.LighterMarketsBySymbol.Values)
		{
			// Spot symbols carry both currencies split by a slash, while a perp symbol is
			// published whole as one currency.
			if (lighterMarket.IsSpotMarket())
			{
				var currencies = lighterMarket.Symbol.Split("/");
				// A spot symbol without a slash yields one part and adds no currency at all.
				if (currencies.Length >= 2 && currencies[0] != null && currencies[1] != null)
				{
					var baseSwCurrency = new SWCurrency();
					baseSwCurrency.BobId = Id;
					baseSwCurrency.CurrencyExchange = currencies[0];
					baseSwCurrency.CurrencySW = baseSwCurrency.CurrencyExchange.ToUpper();
					// Keys are upper-cased, so for symbols that differ only by case TryAdd keeps
					// whichever market is seen first.
					newSwCurrencies.TryAdd(baseSwCurrency.CurrencySW, baseSwCurrency);

					var quoteSwCurrency = new SWCurrency();
					quoteSwCurrency.BobId = Id;
					quoteSwCurrency.CurrencyExchange = currencies[1];
					quoteSwCurrency.CurrencySW = quoteSwCurrency.CurrencyExchange.ToUpper();
					newSwCurrencies.TryAdd(quoteSwCurrency.CurrencySW, quoteSwCurrency);
				}
			}
			else
			{
				var newSwCurrency = new SWCurrency();
				newSwCurrency.BobId = Id;
				newSwCurrency.CurrencyExchange = lighterMarket.Symbol;
				newSwCurrency.CurrencySW = newSwCurrency.CurrencyExchange.ToUpper();
				newSwCurrencies.TryAdd(newSwCurrency.CurrencySW, newSwCurrency);
			}
		}

		await UpdateSWCurrenciesToOnlyAndNotify(newSwCurrencies);
	}

	protected override async Task UpdateSWInstruments()
	{
		// Every perp gets a fixed 60-minute funding interval, which later sets
		// PredictedFundingTimeUTC one interval after the stat's funding timestamp.
		var fundingIntervalInMinutes = 60;
		var perpMultiplier = 1;

		var newSWInstruments = new SWConcDictionary<string, SWInstrument>();
		// Fetched once, up front, then searched per market by MarketIndex instead of being
		// requested for each symbol.
		var lighterOrderBookDetails = await _lighterMarketDataProvider.GetAllOrderBookDetails();

		foreach (var lm in _lighterMarketDataProvider.LighterMarketsBySymbol.Values)
		{
			// A failure on one market is logged and skipped so the remaining instruments are still
			// published.
			try
			{
				decimal? initialMarginFractionPercent = null;
				int? initialMarginModeForDefaultLeverage = null;
				decimal? maintenanceMarginFractionPercent = null;
				LighterOrderbookDetail? orderBookDetail = null;

				if (lm.IsSpotMarket())
				{
					orderBookDetail = lighterOrderBookDetails.SpotOrderBookDetails
						.FirstOrDefault(x => x.MarketId == lm.MarketIndex);
				}
				else
				{
					orderBookDetail = lighterOrderBookDetails.PerpOrderBookDetails
						.FirstOrDefault(x => x.MarketId == lm.MarketIndex);

					// Only perp details carry margin data; a spot market leaves all three margin
					// values null, so nothing is cached for it.
					if (orderBookDetail is LighterPerpOrderbookDetail perpOrderBookDetail)
					{
						// Skipping zero avoids a divide-by-zero; such a perp simply has no default
						// leverage cached.
						if (perpOrderBookDetail.DefaultInitialMarginFraction != 0)
						{
							var fraction = 10000m;
							// Example: a fraction of 500 gives 10000 / 500 = 20, and 300 gives
							// 33.33 which rounds to 33.
							initialMarginFractionPercent = Math.Round(fraction / perpOrderBookDetail.DefaultInitialMarginFraction, 0);
						}

						if (perpOrderBookDetail.MarketConfig != null)
						{
							initialMarginModeForDefaultLeverage = perpOrderBookDetail.MarketConfig.MarketMarginMode;
						}

						// Example: a raw value of 250 is stored as 0.025.
						maintenanceMarginFractionPercent = perpOrderBookDetail.MaintenanceMarginFraction / 10000m;
					}
				}

				// A market listed by the provider but missing from the detail response is left out
				// of the instrument set.
				if (orderBookDetail == null)
				{
					await Logger.Warn("Unable to find orderbook details for Lighter Symbol " + lm.Symbol + ". This SWInstrument will not be available.");
					continue;
				}

				// Inactive markets are dropped silently without a warning.
				if (orderBookDetail.Status == "inactive")
				{
					continue;
				}

				var newSWInstrument = new SWInstrument();
				newSWInstrument.BobId = Id;
				newSWInstrument.ExchangeName = ExchangeName.Lighter;
				newSWInstrument.ExchangeSite = ExchangeSite;
				newSWInstrument.SymbolExchange = lm.Symbol;
				newSWInstrument.ExchangeTradingView = null;
				newSWInstrument.SymbolTradingView = null;
				// Every instrument uses ExchangeInstrumentKind.None, so every UniqueExchangeSymbol
				// lookup in the handlers below must use None as well.
				newSWInstrument.ExchangeInstrumentKind = ExchangeInstrumentKind.None;

				var currencies = lm.GetBaseAndQuoteCurrencies();
				if (currencies == null)
				{
					await Logger.Warn("Unable to extract base and quote currencies for Lighter Symbol " + lm.Symbol + ". This SWInstrument will not be available.");
					continue;
				}

				newSWInstrument.BaseCurrency = currencies.BaseCurrency;
				(newSWInstrument.SWDisplayBaseCurrency, newSWInstrument.SWDisplayMultiplier) = GetDisplayBaseCurrencyAndMultiplier(currencies.BaseCurrency);
				newSWInstrument.QuoteCurrency = currencies.QuoteCurrency;
				newSWInstrument.SWDisplayQuoteCurrency = currencies.QuoteCurrency;
				newSWInstrument.MarketOrdersSupported = true;
				newSWInstrument.MinValueCurrency = currencies.QuoteCurrency;

				if (lm.IsSpotMarket())
				{
					newSWInstrument.InstrumentKind = InstrumentKind.Spot;
					newSWInstrument.SupportedTimeInForce = new List<TimeInForce> { TimeInForce.IOC, TimeInForce.GTC };
				}
				else
				{
					newSWInstrument.InstrumentKind = InstrumentKind.Perp;
					newSWInstrument.SettlementCurrency = "USDC";
					newSWInstrument.FundingIntervalInMinutes = fundingIntervalInMinutes;
					newSWInstrument.ExposureCurrencyType = CurrencyType.QuoteCurrency;
					newSWInstrument.SupportedTimeInForce = new List<TimeInForce> { TimeInForce.IOC, TimeInForce.GTC };
					newSWInstrument.ReduceOnlyTIFSupported.Add(TimeInForce.IOC);
					newSWInstrument.ReduceOnlyTIFSupported.Add(TimeInForce.GTC);
					newSWInstrument.ReduceOnlyMarketSupported = true;
					newSWInstrument.Multiplier = perpMultiplier;
				}

				// SymbolSW must be set before the margin caches below are written, because they
				// are keyed by it.
				SetSymbolSW(newSWInstrument);

				if (initialMarginFractionPercent.HasValue)
				{
					_lighterPerpDefaultLeverages[newSWInstrument.SymbolSW] = initialMarginFractionPercent.Value;
				}

				if (initialMarginModeForDefaultLeverage.HasValue)
				{
					_lighterPerpDefaultMarginModes[newSWInstrument.SymbolSW] = initialMarginModeForDefaultLeverage.Value;
				}

				if (maintenanceMarginFractionPercent != null)
				{
					_lighterPerpMaintenanceMarginFractions[newSWInstrument.SymbolSW] = maintenanceMarginFractionPercent.Value;
				}

				newSWInstrument.SWInstrumentTradeable = true;
				newSWInstrument.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;
				// Lighter reports precision as a decimal count, converted here to a step, for
				// example 2 becomes 0.01.
				newSWInstrument.PriceStepSize = DecimalsToStepSize(orderBookDetail.PriceDecimals);
				newSWInstrument.QuantityStepSize = DecimalsToStepSize(orderBookDetail.SizeDecimals);
				newSWInstrument.MaxValueLimit = orderBookDetail.OrderQuoteLimit;
				newSWInstrument.MinValue = orderBookDetail.MinQuoteAmount;
				newSWInstrument.MinValueCurrency = newSWInstrument.QuoteCurrency;
				newSWInstrument.MinQuantity = orderBookDetail.MinBaseAmount;

				// On a duplicate SymbolSW the first instrument wins and this one is discarded,
				// although its margin cache entries were already written above.
				if (!newSWInstruments.TryAdd(newSWInstrument.SymbolSW, newSWInstrument))
				{
					await Logger.LogWarningMessageOnce($"There is a duplicate symbolSW {newSWInstrument.SymbolSW} in LighterBob. You might want to look at how to ensure uniqueness for symbolSW.");
				}
			}
			catch (Exception e)
			{
				await Logger.LogDebugMessageOnce(e.Message);
				await Logger.LogWarningMessageOnce($"Could not create SWInstrument for {lm.Symbol} on {ExchangeName}. Any data associated with this instrument will be unavailable.");
				continue;
			}
		}

		// Every perp gets a non-tradeable spot twin with the same base and quote, which the perp
		// stat stream then prices for currency conversion.
		var derivativeUnderlyingSpotInstruments = new List<SWInstrument>();
		foreach (var newSWInstrument in newSWInstruments.Values)
		{
			if (newSWInstrument.InstrumentKind == InstrumentKind.Perp)
			{
				// The twin's exchange symbol is the perp symbol wrapped in this marker, which
				// GetCurrencyConverterPrice strips again to reach the real market.
				var underlyingSpotSymbolExchange = $"{newSWInstrument.SymbolExchange}|UnderlyingSpotForCurrencyConversion|";
				if (!newSWInstruments.ContainsKey(underlyingSpotSymbolExchange))
				{
					var derivativeUnderlyingSpotInstrument = new SWInstrument();
					derivativeUnderlyingSpotInstrument.BobId = Id;
					derivativeUnderlyingSpotInstrument.ExchangeName = ExchangeName.Lighter;
					derivativeUnderlyingSpotInstrument.ExchangeSite = ExchangeSite;
					derivativeUnderlyingSpotInstrument.SymbolExchange = underlyingSpotSymbolExchange;
					derivativeUnderlyingSpotInstrument.ExchangeTradingView = null;
					derivativeUnderlyingSpotInstrument.SymbolTradingView = null;
					derivativeUnderlyingSpotInstrument.ExchangeInstrumentKind = ExchangeInstrumentKind.None;
					derivativeUnderlyingSpotInstrument.BaseCurrency = newSWInstrument.BaseCurrency;
					derivativeUnderlyingSpotInstrument.QuoteCurrency = newSWInstrument.QuoteCurrency;
					derivativeUnderlyingSpotInstrument.InstrumentKind = InstrumentKind.Spot;
					derivativeUnderlyingSpotInstrument.SWInstrumentTradeable = false;
					derivativeUnderlyingSpotInstrument.DerivativeUnderlyingForCurrencyConversion = true;
					derivativeUnderlyingSpotInstrument.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;
					SetSymbolSW(derivativeUnderlyingSpotInstrument);

					derivativeUnderlyingSpotInstruments.Add(derivativeUnderlyingSpotInstrument);
				}
			}
		}

		// Twins are collected in a separate list and added only after the loop, because adding to
		// newSWInstruments while enumerating its Values would disturb that enumeration.
		derivativeUnderlyingSpotInstruments.ForEach(x => newSWInstruments.TryAdd(x.SymbolSW, x));
		await UpdateSWInstrumentsToOnlyAndNotify(newSWInstruments);
	}

	protected override async Task SubscribeToMarketCandlesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument, SWCandleSubscription sWCandleSubscription, ExchangeCandleSubscription exchangeCandleSubcription)
	{
		await _lighterMarketDataProvider.SubscribeToCandles(subscribeType, exchangeCandleSubcription, OnMarketCandle);
	}

	protected override async Task SubscribeToPricesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
	{
		// Perp and spot stats come from separate provider streams, but both end in the same
		// handler, which reads MarkPrice only from the perp type.
		if (swInstrument.InstrumentKind == InstrumentKind.Perp)
		{
			await _lighterMarketDataProvider.SubscribeToLighterPerpMarketStats(subscribeType, swInstrument.SymbolExchange, OnMarketStatUpdateForSWPrices);
		}
		else if (swInstrument.InstrumentKind == InstrumentKind.Spot)
		{
			await _lighterMarketDataProvider.SubscribeToLighterSpotMarketStats(subscribeType, swInstrument.SymbolExchange, OnMarketStatUpdateForSWPrices);
		}
		else
		{
			await Logger.LogWarningMessageOnce($"Could not subscribe to prices on Exchange: {ExchangeName} for Symbol{swInstrument.SymbolExchange} due to unexpected InstuementKind: {swInstrument.InstrumentKind}. Please ask a developer to follow up on this.");
		}
	}

	protected override async Task SubscribeToTradesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
	{
		await _lighterMarketDataProvider.SubscribeToTrades(subscribeType, swInstrument.SymbolExchange, OnTrades);
	}

	protected override async Task SubscribeToBBOInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
	{
		await _lighterMarketDataProvider.SubscribeToBBO(subscribeType, swInstrument.SymbolExchange, OnBBO);
	}

	protected override async Task SubscribeToTradeMetadataInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
	{
		if (swInstrument.InstrumentKind == InstrumentKind.Perp)
		{
			await _lighterMarketDataProvider.SubscribeToLighterPerpMarketStats(subscribeType, swInstrument.SymbolExchange, OnMarketStatUpdateForTradeMetaData);
		}
		else if (swInstrument.InstrumentKind == InstrumentKind.Spot)
		{
			await _lighterMarketDataProvider.SubscribeToLighterSpotMarketStats(subscribeType, swInstrument.SymbolExchange, OnMarketStatUpdateForTradeMetaData);
		}
		else
		{
			await Logger.LogWarningMessageOnce($"Could not subscribe to trade metadata on Exchange: {ExchangeName} for Symbol{swInstrument.SymbolExchange} due to unexpected InstuementKind: {swInstrument.InstrumentKind}. Please ask a developer to follow up on this.");
		}
	}

	protected override async Task SubscribeToFullOrderBookInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
	{
		if (subscribeType == SWSubscribeType.Subscribe)
		{
			// The book is created before subscribing so that the first "subscribed" snapshot finds
			// a book to bootstrap; an existing book is reused.
			if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out var orderBook))
			{
				// RefreshFullOrderBook is the book's recovery callback, used when the book sets
				// itself invalid.
				orderBook = new DoublyLinkedListDictionaryOrderBook(Id, ExchangeName, ExchangeSite,
					swInstrument.SymbolExchange, swInstrument.ExchangeInstrumentKind, swInstrument.SymbolSW,
					swInstrument.DefaultQuantityCurrencyType, true, RefreshFullOrderBook, Logger);

				_fullOrderBooks.TryAdd(swInstrument.SymbolSW, orderBook);
			}

			await _lighterMarketDataProvider.SubscribeToOrderBook(subscribeType, swInstrument.SymbolExchange, OnOrderbookMessage);
		}
		else
		{
			// Unsubscribes before removing the book; any message still in flight finds no book and
			// is dropped by OnOrderbookMessage.
			await _lighterMarketDataProvider.SubscribeToOrderBook(subscribeType, swInstrument.SymbolExchange, OnOrderbookMessage);
			_fullOrderBooks.TryRemove(swInstrument.SymbolSW, out var _);
		}
	}

	protected override Task SubscribeToCurrencyConverterPriceInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
	{
		//Used for volume mapping updates. Will be done within HandleAllLighterPerpMarketStatsForCurrencyConverter and HandleAllLighterSpotMarketStatsForCurrencyConverter
		return Task.CompletedTask;
	}

	private async Task OnMarketCandle(LighterWebSocketCandleMessage lighterCandleMessage)
	{
		if (lighterCandleMessage.Candles == null || lighterCandleMessage.Candles.Count == 0)
		{
			return;
		}

		// The socket message carries the market as a string id plus a resolution, and both must be
		// mapped back before a candle can be stored.
		var (marketId, resolution) = lighterCandleMessage.TryGetCandleParameters();
		if (!int.TryParse(marketId, out var marketIndex))
		{
			await Logger.LogWarningMessageOnce($"Failed to process candle on Exchange: {ExchangeName} due to invalid symbol for market id: {marketId}.");
			return;
		}

		if (!TryGetSymbolExchangeFromMarketIndex(marketIndex, out var symbolExchange))
		{
			await Logger.LogWarningMessageOnce($"Failed to process candle on Exchange: {ExchangeName} due to unknown symbol for market id: {marketId}.");
			return;
		}

		// Instruments are built with ExchangeInstrumentKind.None, so lookups must use None
		// too.
		var ues = new UniqueExchangeSymbol(symbolExchange, ExchangeInstrumentKind.None);
		if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
		{
			await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {ExchangeName} when parsing candles.");
			return;
		}

		if (!_exchangeIntervalToSWIntervalMapping.TryGetValue(resolution, out var sWInterval))
		{
			await Logger.LogWarningMessageOnce($"Could not map Lighter candle resolution {resolution} on Exchange {ExchangeName}.");
			return;
		}

		var sWCandleSubscription = new SWCandleSubscription() { SymbolSW = swInstrument.SymbolSW, Interval = sWInterval };
		// One live candle object is kept per SymbolSW and interval, created on the first message
		// for that pair.
		if (!_swMarketCandles.TryGetValue(sWCandleSubscription, out var marketCandle))
		{
			marketCandle = CreateMarketCandle(swInstrument, sWInterval);
			_swMarketCandles.TryAdd(sWCandleSubscription, marketCandle);
		}

		// Candles are applied oldest first so the shared candle object ends holding the newest
		// one, with a notification for each step that changed it.
		foreach (var lighterCandle in lighterCandleMessage.Candles.OrderBy(x => x.Timestamp))
		{
			UpdateMarketCandle(lighterCandle, marketCandle);
			if (marketCandle.IsDirty)
			{
				await NotifyCandle(marketCandle);
				// Clearing the flag after notifying means an identical later candle does not
				// notify again.
				marketCandle.IsDirty = false;
			}
		}
	}

	private async Task OnMarketStatUpdateForSWPrices(LighterMarketStatBase marketStat)
	{
		var ues = new UniqueExchangeSymbol(marketStat.Symbol, ExchangeInstrumentKind.None);
		if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
		{
			await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {ExchangeName}. A lot of market data won't be available.");
			return;
		}

		// With no price subscribers for the symbol the stat is ignored and no SWPrice is created
		// or updated.
		if (!_swPriceSubscribers.TryGetValue(swInstrument.SymbolSW, out var subscribers))
		{
			return;
		}

		if (!_swPrices.TryGetValue(swInstrument.SymbolSW, out var swPrice))
		{
			swPrice = new SWPrice(ExchangeName, ExchangeSite, Id);
			swPrice.SymbolSW = swInstrument.SymbolSW;
			_swPrices.TryAdd(swPrice.SymbolSW, swPrice);
		}

		swPrice.LastPrice = marketStat.LastTradePrice;
		swPrice.IndexPrice = marketStat.IndexPrice;
		// Spot stats have no mark price, so a spot SWPrice keeps only last and index prices.
		if (marketStat is LighterPerpMarketStat perpMarketStat)
		{
			swPrice.MarkPrice = perpMarketStat.MarkPrice;
		}

		// IsDirty is assumed to be raised by the property setters above, so a stat with unchanged
		// prices sends nothing.
		if (swPrice.IsDirty)
		{
			await NotifyChanged(subscribers, swPrice);
			swPrice.IsDirty = false;
		}
	}

	private async Task OnTrades(List<LighterTrade> lighterTrades)
	{
		if (lighterTrades == null || !lighterTrades.Any())
		{
			return;
		}

		// These four locals cache lookups across consecutive trades of the same market; a change
		// of MarketId clears them.
		int? lastMarketId = null;
		SWInstrument? swInstrument = null;
		SWConcDictionary<Func<SWTradeDTO, Task>, SWBuffer<SWTradeDTO>>? subscribers = null;
		SWTrade? swTrade = null;

		// The list is walked from its last element to its first, so the SWTrade left in _swTrades
		// holds the first listed trade for each market.
		for (int i = lighterTrades.Count - 1; i >= 0; i--)
		{
			var trade = lighterTrades[i];
			if (trade.MarketId != lastMarketId)
			{
				swInstrument = null;
				subscribers = null;
				swTrade = null;
			}
			lastMarketId = trade.MarketId;

			// After a failed lookup swInstrument stays null, so the next trade of the same market
			// retries the lookup.
			if (swInstrument == null)
			{
				if (!_lighterMarketDataProvider.LighterMarketIdToSymbolExchange.TryGetValue(trade.MarketId, out var symbolExchange))
				{
					await Logger.LogWarningMessageOnce($"Failed to proccess trade on Exchange: {ExchangeName} due to unkown symbol for MarketIndex: {trade.MarketId}.");
					continue;
				}

				var ues = new UniqueExchangeSymbol(symbolExchange, ExchangeInstrumentKind.None);
				if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out swInstrument))
				{
					await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {ExchangeName} when parsing trade information.");
					continue;
				}
			}

			// The cached subscriber set is reused for the rest of the run; when the symbol has no
			// subscribers the trade is skipped without parsing price or size.
			if (subscribers != null || _swTradeSubscribers.TryGetValue(swInstrument.SymbolSW, out subscribers))
			{
				if (trade.Size == null)
				{
					await Logger.LogWarningMessageOnce($"Failed to proccess trade on Exchange: {ExchangeName} for Symbol: {swInstrument.SymbolExchange}due to missing trade volume.");
					continue;
				}

				if (trade.Price == null)
				{
					await Logger.LogWarningMessageOnce($"Failed to proccess trade on Exchange: {ExchangeName} for Symbol: {swInstrument.SymbolExchange}due to missing trade price.");
					continue;
				}

				if (swTrade == null && !_swTrades.TryGetValue(swInstrument.SymbolSW, out swTrade))
				{
					swTrade = new SWTrade();
					swTrade.BobId = Id;
					swTrade.ExchangeName = ExchangeName;
					swTrade.SymbolSW = swInstrument.SymbolSW;
					swTrade.SymbolExchange = swInstrument.SymbolExchange;
					_swTrades.TryAdd(swTrade.SymbolSW, swTrade);
				}

				swTrade.DateTimeUTC = TimeUtils.DateTimeFromMilliseconds(trade.TimeStamp);
				// A maker on the ask side means the aggressor bought, so such a trade is reported
				// as a buy.
				swTrade.BuySell = trade.IsMakerAsk ? BuySell.Buy : BuySell.Sell;
				swTrade.TradeID = trade.TradeId.ToString();
				swTrade.Price = trade.Price.Value;
				swTrade.Volume = trade.Size.Value;
				// The same SWTrade is overwritten per trade, so a trade whose fields all equal the
				// previous one sends no notification.
				if (swTrade.IsDirty)
				{
					await NotifyChanged(subscribers, swTrade.GetDTO());
					swTrade.IsDirty = false;
				}
			}
		}
	}

	private async Task OnBBO(LighterBBO lighterBBO)
	{
		var ues = new UniqueExchangeSymbol(lighterBBO.Ticker.Symbol, ExchangeInstrumentKind.None);
		if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
		{
			await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {ExchangeName} when parsing BBO information.");
			return;
		}

		if (!_bboSubscribers.TryGetValue(swInstrument.SymbolSW, out var subscribers))
		{
			return;
		}

		// Bid and ask come straight from the ticker; any null price or size leaves that side of
		// the cached BBO unchanged.
		var bbo = CreateOrUpdateBBO(swInstrument, lighterBBO.Ticker.Bid.Price, lighterBBO.Ticker.Bid.Size, lighterBBO.Ticker.Ask.Price, lighterBBO.Ticker.Ask.Size);
		if (bbo.IsDirty)
		{
			await NotifyChanged(subscribers, bbo.GetDTO());
			bbo.IsDirty = false;
		}
	}

	private async Task OnMarketStatUpdateForTradeMetaData(LighterMarketStatBase marketStat)
	{
		var ues = new UniqueExchangeSymbol(marketStat.Symbol, ExchangeInstrumentKind.None);
		if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
		{
			await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {ExchangeName} when parsing MarketStat information.");
			return;
		}

		if (!_swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW, out var subscribers))
		{
			return;
		}

		// One metadata object is kept per SymbolSW and is updated in place by each stat.
		if (!_swTradeMetadata.TryGetValue(swInstrument.SymbolSW, out var swTradeMetadatum))
		{
			swTradeMetadatum = new SWTradeMetadatum(ExchangeName, ExchangeSite, Id);
			swTradeMetadatum.SymbolSW = swInstrument.SymbolSW;
			swTradeMetadatum.SymbolExchange = swInstrument.SymbolExchange;
			_swTradeMetadata.TryAdd(swTradeMetadatum.SymbolSW, swTradeMetadatum);
		}

		// The stat gives percent, for example 2.5, stored as 0.025.
		swTradeMetadatum.Change24Hr = marketStat.DailyPriceChange / 100m;
		swTradeMetadatum.Low24Hr = marketStat.DailyPriceLow;
		swTradeMetadatum.High24Hr = marketStat.DailyPriceHigh;
		swTradeMetadatum.Volume24HrInDefaultCurrency = marketStat.DailyBaseTokenVolume;

		if (marketStat is LighterPerpMarketStat perpMarketStat)
		{
			if (perpMarketStat.FundingRate.HasValue)
			{
				if (swInstrument.FundingIntervalInMinutes.HasValue)
				{
					// The next funding time is the stat's funding timestamp plus the instrument's
					// interval, which is 60 minutes for every perp built above.
					swTradeMetadatum.PredictedFundingTimeUTC = TimeUtils.DateTimeFromMilliseconds(perpMarketStat.FundingTimestamp).AddMinutes((double)swInstrument.FundingIntervalInMinutes.Value);
				}

				// Percent to fraction, for example 0.01 becomes 0.0001, before the APR is derived
				// from it.
				swTradeMetadatum.PredictedFundingRate = perpMarketStat.CurrentFundingRate / 100m;
				swTradeMetadatum.PopulatePredictedAPR(swInstrument);
			}

			if (perpMarketStat.OpenInterest.HasValue)
			{
				switch (swInstrument.DefaultQuantityCurrencyType)
				{
					case CurrencyType.BaseCurrency:
						// Open interest is converted only when a non-zero price is cached under
						// the base currency plus "USD"; otherwise the old value stays.
						if (_currencyConverterPrices.TryGetValue(swInstrument.BaseCurrency + LighterPerpQuoteCurrency, out var cc) && cc.LastPrice != decimal.Zero)
						{
							// Example: open interest 1,000,000 at a price of 50,000 gives 20,
							// reported as 40 after doubling below.
							var oiInOurCurrency = perpMarketStat.OpenInterest.Value / cc.LastPrice;

							// The division above yields one side's open interest, and doubling it
							// counts both the long and the short side.
							var oiUsingDoubleSidedInterestRule = 2;
							swTradeMetadatum.OpenInterestInDefaultCurrency = oiInOurCurrency * oiUsingDoubleSidedInterestRule;
						}

						break;
					default:
						await Logger.LogWarningMessageOnce($"Unexpeted CurrencyType {swInstrument.DefaultQuantityCurrencyType}, Open Interest will not be available.");
						break;
				}
			}
		}

		if (swTradeMetadatum.IsDirty)
		{
			await NotifyChangedForTradeMetadatumWithCurrencyConversions(subscribers, swTradeMetadatum.GetDTO());
			swTradeMetadatum.IsDirty = false;
		}
	}

	private async Task OnOrderbookMessage(LighterOrderBookMessage orderBookMessage)
	{
		// Unsubscribe confirmations carry no book data.
		if (orderBookMessage.Type.StartsWith("unsubscribed"))
		{
			return;
		}

		// The market index is the part after the first colon in the channel name, for example
		// "x:12" gives 12.
		var parts = orderBookMessage.Channel.Split(":");
		if (parts.Length < 2 || !int.TryParse(parts[1], out var marketIndex))
		{
			await Logger.LogWarningMessageOnce($"Failed to proccess orderbook message on Exchange: {ExchangeName} due to missing MarketIndex.");
			return;
		}

		if (!_lighterMarketDataProvider.LighterMarketIdToSymbolExchange.TryGetValue(marketIndex, out var symbolExchange))
		{
			await Logger.LogWarningMessageOnce($"Failed to proccess orderbook message on Exchange: {ExchangeName} due to unkown symbol for MarketIndex: {marketIndex}.");
			return;
		}

		var ues = new UniqueExchangeSymbol(symbolExchange, ExchangeInstrumentKind.None);
		if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
		{
			await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {ues} on Exchange {ExchangeName} when parsing orderbook information.");
			return;
		}

		if (orderBookMessage.OrderBook == null)
		{
			await Logger.LogWarningMessageOnce($"Failed to proccess orderbook message on Exchange: {ExchangeName} due to missing Orderbook update.");
			return;
		}

		// Messages for a book that SubscribeToFullOrderBookInternal has not created, or has
		// already removed, are dropped.
		if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out var orderBook))
		{
			return;
		}

		var orderbookMessageDateTime = TimeUtils.DateTimeFromMilliseconds(orderBookMessage.Timestamp);
		// A "subscribed" message is a full snapshot that rebuilds the book, while "update"
		// messages are deltas applied to it.
		if (orderBookMessage.Type.StartsWith("subscribed"))
		{
			var bids = new List<OrderBookEntry>();
			var offers = new List<OrderBookEntry>();
			// A missing size becomes 0 in the snapshot lists.
			orderBookMessage.OrderBook.Bids.ForEach(bid => bids.Add(new OrderBookEntry() { Price = bid.Price, Size = bid.Size ?? 0 }));
			orderBookMessage.OrderBook.Asks.ForEach(ask => offers.Add(new OrderBookEntry() { Price = ask.Price, Size = ask.Size ?? 0 }));

			if (!await orderBook.BootstrapOrderBookFromFullSnapShot(bids, offers, orderbookMessageDateTime))
			{
				// A failed bootstrap marks the book invalid and starts a refresh, which
				// resubscribes to get a new snapshot.
				await orderBook.SetStateInvalidAndRefreshOrderBook($"Failed to bootstrap orderbook for {swInstrument.SymbolSW} on {ExchangeName}.");
				return;
			}

			await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, swInstrument, orderBook);
		}
		else if (orderBookMessage.Type.StartsWith("update"))
		{
			// Zero-size levels are deletions, and a missing size counts as zero; all deletions run
			// before any insert or update.
			foreach (var bidUpdate in orderBookMessage.OrderBook.Bids.Where(x => (x.Size ?? 0) == 0M))
			{
				await orderBook.DeleteBid(new OrderBookEntry() { Price = bidUpdate.Price, Size = bidUpdate.Size ?? 0 }, orderbookMessageDateTime);
			}

			foreach (var offerUpdates in orderBookMessage.OrderBook.Asks.Where(x => (x.Size ?? 0) == 0M))
			{
				await orderBook.DeleteOffer(new OrderBookEntry() { Price = offerUpdates.Price, Size = offerUpdates.Size ?? 0 }, orderbookMessageDateTime);
			}

			// Positive sizes set the level to that size, inserting it if it is absent.
			foreach (var bidUpdate in orderBookMessage.OrderBook.Bids.Where(x => x.Size != null && x.Size > 0))
			{
				await orderBook.InsertOrUpdateBid(new OrderBookEntry() { Price = bidUpdate.Price, Size = bidUpdate.Size.Value }, orderbookMessageDateTime);
			}

			foreach (var askUpdate in orderBookMessage.OrderBook.Asks.Where(x => x.Size != null && x.Size > 0))
			{
				await orderBook.InsertOrUpdateOffer(new OrderBookEntry() { Price = askUpdate.Price, Size = askUpdate.Size.Value }, orderbookMessageDateTime);
			}

			// Subscribers get one snapshot per message, after the whole delta has been applied.
			await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, swInstrument, orderBook);
		}
		else
		{
			await Logger.LogWarningMessageOnce($"Unexpected Orderbook message type {orderBookMessage.Type}. Please ask a developer to look into this.");
		}
	}

	public override async Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping()
	{
		// Waits at most ten times 500 ms, about five seconds, for the first stat stream message;
		// after that it returns whatever is cached, possibly an empty list.
		for (int i = 0; i < 10; i++)
		{
			if (!_currencyConverterPrices.IsEmpty)
			{
				break;
			}

			await Task.Delay(500);
		}

		var result = new List<CurrencyConverterPriceDTO>();
		foreach (var currencyConverterPrice in _currencyConverterPrices.Values)
		{
			result.Add(currencyConverterPrice.GetDTO());
		}

		return result;
	}

	/// <summary>
	/// Prices each perp's non-tradeable spot twin from the perp's stats; perps whose twin cannot be
	/// found are skipped.
	/// </summary>
	private async Task HandleAllLighterPerpMarketStatsForCurrencyConverter(List<LighterPerpMarketStat> stats)
	{
		foreach (var stat in stats)
		{
			var ues = new UniqueExchangeSymbol(stat.Symbol, ExchangeInstrumentKind.None);
			if (GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
			{
				// The twin is found by building a spot SymbolSW from the perp's currencies, and it
				// is used only if it is flagged as a non-tradeable conversion underlying.
				var baseSwInstrumentSymbolSW = CreateSpotSymbolSW(swInstrument.BaseCurrency, swInstrument.QuoteCurrency);
				if (TryGetSWInstrumentInternal(baseSwInstrumentSymbolSW, out var baseSwInstrument) && !baseSwInstrument.SWInstrumentTradeable && baseSwInstrument.DerivativeUnderlyingForCurrencyConversion)
				{
					if (!_currencyConverterPrices.TryGetValue(baseSwInstrument.SymbolSW, out var currencyConversionPrice))
					{
						currencyConversionPrice = new CurrencyConverterPrice();
						currencyConversionPrice.BobId = _bobInfo.Id;
						currencyConversionPrice.SymbolSW = baseSwInstrument.SymbolSW;
						currencyConversionPrice.BaseCurrency = baseSwInstrument.BaseCurrency;
						currencyConversionPrice.QuoteCurrency = baseSwInstrument.QuoteCurrency;
						_currencyConverterPrices.TryAdd(baseSwInstrument.SymbolSW, currencyConversionPrice);
					}

					// Index price is preferred, then mark price, then last trade price; a stat
					// with none of them keeps the old price and sends no notification.
					if (stat.IndexPrice != null)
					{
						currencyConversionPrice.LastPrice = stat.IndexPrice.Value;
					}
					else if (stat.MarkPrice != null)
					{
						currencyConversionPrice.LastPrice = stat.MarkPrice.Value;
					}
					else if (stat.LastTradePrice != null)
					{
						currencyConversionPrice.LastPrice = stat.LastTradePrice.Value;
					}
					else
					{
						continue;
					}

					currencyConversionPrice.BaseCurrency24HrVolume = stat.DailyBaseTokenVolume;

					if (_currencyConverterSubscribers.TryGetValue(currencyConversionPrice.SymbolSW, out var subscribers))
					{
						// Subscribers are notified on every stat that had a price, without an
						// IsDirty check.
						await NotifyChangedWithoutBuffers(subscribers.ToList(), currencyConversionPrice);
					}
				}
			}
		}
	}

	/// <summary>
	/// Spot markets are priced under their own SymbolSW, with no twin lookup.
	/// </summary>
	private async Task HandleAllLighterSpotMarketStatsForCurrencyConverter(List<LighterSpotMarketStat> stats)
	{
		foreach (var stat in stats)
		{
			var ues = new UniqueExchangeSymbol(stat.Symbol, ExchangeInstrumentKind.None);
			if (GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out var swInstrument))
			{
				if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out var currencyConversionPrice))
				{
					currencyConversionPrice = new CurrencyConverterPrice();
					currencyConversionPrice.BobId = _bobInfo.Id;
					currencyConversionPrice.SymbolSW = swInstrument.SymbolSW;
					currencyConversionPrice.BaseCurrency = swInstrument.BaseCurrency;
					currencyConversionPrice.QuoteCurrency = swInstrument.QuoteCurrency;
					_currencyConverterPrices.TryAdd(swInstrument.SymbolSW, currencyConversionPrice);
				}

				// The order here is index, last trade, then mid price, since spot stats have no
				// mark price.
				if (stat.IndexPrice != null)
				{
					currencyConversionPrice.LastPrice = stat.IndexPrice.Value;
				}
				else if (stat.LastTradePrice != null)
				{
					currencyConversionPrice.LastPrice = stat.LastTradePrice.Value;
				}
				else if (stat.MidPrice != null)
				{
					currencyConversionPrice.LastPrice = stat.MidPrice.Value;
				}
				else
				{
					continue;
				}

				currencyConversionPrice.BaseCurrency24HrVolume = stat.DailyBaseTokenVolume;

				if (_currencyConverterSubscribers.TryGetValue(currencyConversionPrice.SymbolSW, out var subscribers))
				{
					await NotifyChangedWithoutBuffers(subscribers.ToList(), currencyConversionPrice);
				}
			}
		}
	}

	public override async Task<List<MarketCandleDTO>> GetMarketCandleHistory(string symbolSW, Interval interval, DateTime startDateTimeUtc, DateTime endDateTimeUtc)
	{
		if (!TryGetSWInstrumentInternal(symbolSW, out var swInstrument))
		{
			throw new Exception($"Could not retrieve SWInstrument from symbolSW {symbolSW} on Exchange {ExchangeName}");
		}

		if (!_swIntervalToExchangeIntervalMapping.TryGetValue(interval, out var lighterResolution))
		{
			throw new Exception($"Interval {interval} not supported on Lighter");
		}

		// The market index comes from the provider's symbol map; the null check only narrows the
		// nullable type, since the helper sets a value whenever it returns true.
		if (!TryGetMarketIndexFromSymbolExchange(swInstrument.SymbolExchange, out var marketId) || marketId == null)
		{
			throw new Exception($"Could not retrieve market id from SymbolExchange {swInstrument.SymbolExchange} on Exchange {ExchangeName}");
		}

		// An empty or reversed range returns an empty list without any request, after the
		// instrument, interval and market checks have passed.
		if (endDateTimeUtc <= startDateTimeUtc)
		{
			return new List<MarketCandleDTO>();
		}

		var startTimestamp = startDateTimeUtc.MillisecondsFromDateTimeUTC();
		var endTimestamp = endDateTimeUtc.MillisecondsFromDateTimeUTC();
		// Keyed by timestamp so candles repeated across overlapping pages are kept once.
		var lighterCandlesByTimestamp = new Dictionary<long, LighterRestCandle>();
		var queryEndTimestamp = endTimestamp;
		var page = 0;

		// Pages walk backwards from the range end: each request covers start to queryEndTimestamp
		// and asks for up to 500 candles.
		while (page < _lighterCandleQueryLoopGuard && queryEndTimestamp >= startTimestamp)
		{
			page++;
			var candlesBatch = await _lighterMarketDataProvider.GetCandles(marketId.Value, startTimestamp,
				queryEndTimestamp, lighterResolution, _lighterMaxCandlesPerRequest, false);
			if (!candlesBatch.Any())
			{
				break;
			}

			foreach (var candle in candlesBatch)
			{
				// Candles outside the requested range are dropped.
				if (candle.Timestamp >= startTimestamp && candle.Timestamp <= endTimestamp)
				{
					lighterCandlesByTimestamp[candle.Timestamp] = candle;
				}
			}

			var oldestCandleInBatch = candlesBatch.Min(x => x.Timestamp);
			// Example: a range of 1200 one-minute candles takes three pages, 500, 500 and then 202
			// (counting the repeated edge candles), and the short third page ends the loop.
			if (candlesBatch.Count < _lighterMaxCandlesPerRequest || oldestCandleInBatch <= startTimestamp)
			{
				break;
			}

			// The next page ends at the oldest candle of this one, so that candle is fetched twice
			// and deduplicated by the dictionary.
			var previousQueryEndTimestamp = oldestCandleInBatch;
			// If the oldest candle does not move the end backwards, the loop stops instead of
			// asking for the same page again.
			if (previousQueryEndTimestamp >= queryEndTimestamp)
			{
				break;
			}

			queryEndTimestamp = previousQueryEndTimestamp;
		}

		// Reaching the guard while range is still uncovered is logged, and the candles gathered so
		// far are still returned.
		if (page >= _lighterCandleQueryLoopGuard && queryEndTimestamp >= startTimestamp)
		{
			await Logger.Warn($"[LighterCandlesHistory] symbolSW={symbolSW} interval={interval} marketId={marketId.Value} reached loop guard ({_lighterCandleQueryLoopGuard}) before exhausting range.");
		}

		var marketCandles = new List<MarketCandleDTO>(lighterCandlesByTimestamp.Count);
		// Output is sorted by ascending timestamp whatever order the pages arrived in.
		foreach (var lighterCandle in lighterCandlesByTimestamp.OrderBy(x => x.Key).Select(x => x.Value))
		{
			var marketCandle = CreateMarketCandleDto(swInstrument, interval);
			UpdateMarketCandle(lighterCandle, marketCandle);
			marketCandles.Add(marketCandle);
		}

		return marketCandles;
	}

	protected override async Task ForceBBOUpdateViaRest_Internal(SWInstrument swInstrument)
	{
		var lighterOrderBookResponse = await _lighterMarketDataProvider.GetBBOViaRest(swInstrument.SymbolExchange);
		if (lighterOrderBookResponse == null)
		{
			return;
		}

		// The first entry of each side is taken as the best level; a side with no entries ends the
		// call without touching the BBO.
		var bestBid = lighterOrderBookResponse.Bids.FirstOrDefault();
		var bestAsk = lighterOrderBookResponse.Asks.FirstOrDefault();
		if (bestBid == null || bestAsk == null)
		{
			return;
		}

		// The REST call runs before this check, so it is made even when no BBO subscribers exist.
		if (!_bboSubscribers.TryGetValue(swInstrument.SymbolSW, out var subscribers))
		{
			return;
		}

		var bbo = CreateOrUpdateBBO(swInstrument, bestBid.Price, bestBid.RemainingBaseAmount, bestAsk.Price, bestAsk.RemainingBaseAmount);
		if (bbo.IsDirty)
		{
			await NotifyChanged(subscribers, bbo.GetDTO());
			bbo.IsDirty = false;
		}
	}

	public override async Task<CurrencyConverterPriceDTO?> GetCurrencyConverterPrice(string symbolSW)
	{
		if (!TryGetSWInstrumentInternal(symbolSW, out var swInstrument))
		{
			await Logger.LogWarningMessageOnce($"Could not look up swInstrument from SymbolSW {symbolSW} on Exchange {ExchangeName}. CurrencyConverterPrices might not be available for this instrument.");
			return null;
		}

		var lastTradePriceSymbolExchange = swInstrument.SymbolExchange;
		// A conversion twin has no market of its own, so the marker is removed to read the
		// underlying perp's order book detail.
		if (!swInstrument.SWInstrumentTradeable && swInstrument.InstrumentKind == InstrumentKind.Spot && swInstrument.SymbolExchange.EndsWith("|UnderlyingSpotForCurrencyConversion|"))
		{
			lastTradePriceSymbolExchange = swInstrument.SymbolExchange.Replace("|UnderlyingSpotForCurrencyConversion|", "");
		}

		var orderBookDetails = await _lighterMarketDataProvider.GetOrderbookDetailFromSymbolExchange(lastTradePriceSymbolExchange);
		if (orderBookDetails == null)
		{
			await Logger.LogWarningMessageOnce($"Could not find OrderbookDetail for SymbolSW {symbolSW} on Exchange {ExchangeName}. CurrencyConverterPrices might not be available for this instrument.");
			return null;
		}

		if (!_currencyConverterPrices.TryGetValue(symbolSW, out var currencyConverterPrice))
		{
			currencyConverterPrice = new CurrencyConverterPrice();
			currencyConverterPrice.BobId = Id;
			currencyConverterPrice.BaseCurrency = swInstrument.BaseCurrency;
			currencyConverterPrice.QuoteCurrency = swInstrument.QuoteCurrency;
			currencyConverterPrice.SymbolSW = swInstrument.SymbolSW;
			_currencyConverterPrices.TryAdd(swInstrument.SymbolSW, currencyConverterPrice);
		}

		// Only the last trade price is set here; volume and subscribers are left to the stat
		// stream handlers.
		currencyConverterPrice.LastPrice = orderBookDetails.LastTradePrice;
		return currencyConverterPrice.GetDTO();
	}

	protected override async Task QueryBobStabilityAndUpdateBobInfo()
	{
		try
		{
			var lighterMainNetStatus = await _lighterMarketDataProvider.GetMainNetStatus();
			var lighterMarkets = await _lighterMarketDataProvider.GetLighterMarkets();
			// Stable requires both an HTTP 200 status and at least one market; any exception
			// counts as unstable.
			var stableBobInfo = lighterMainNetStatus.Status == 200 && lighterMarkets.Count > 0;
			if (!stableBobInfo)
			{
				_bobInfo.PublicRestDataIsStable = false;
				return;
			}

			_bobInfo.PublicRestDataIsStable = true;
		}
		catch (Exception)
		{
			_bobInfo.PublicRestDataIsStable = false;
			return;
		}
	}

	public override async Task<List<SWHistoricalFundingRateDTO>> GetHistoricalFundingRates(string symbolSW, DateTime startDateTimeUtc, DateTime endDateTimeUtc)
	{
		// Lighter funding timestamps are in seconds, unlike the millisecond timestamps used for
		// candles.
		var startTimeStamp = TimeUtils.SecondsFromDateTimeUTC(startDateTimeUtc);
		var endTimeStamp = TimeUtils.SecondsFromDateTimeUTC(endDateTimeUtc);

		if (!TryGetSWInstrumentInternal(symbolSW, out var swInstrument))
		{
			throw new Exception($"Could not retrieve SWInstrument from symbolSW {symbolSW} on Exchange {ExchangeName}");
		}

		if (!TryGetMarketIndexFromSymbolExchange(swInstrument.SymbolExchange, out var marketIndex) || marketIndex == null)
		{
			throw new Exception($"Could not retrieve market index from SymbolExchange {swInstrument.SymbolExchange} on Exchange {ExchangeName}");
		}

		var historicalFundingRates = await _lighterMarketDataProvider.GetHistoricalFundingRates(marketIndex.Value, startTimeStamp, endTimeStamp);
		// Entries outside the requested window are dropped even if the provider returns them.
		var selectedHistoricalFundingRates = historicalFundingRates
			.Where(x => x.Timestamp >= startTimeStamp && x.Timestamp <= endTimeStamp)
			.ToList();

		var result = new List<SWHistoricalFundingRateDTO>(historicalFundingRates.Count);
		foreach (var historicalFundingRate in selectedHistoricalFundingRates)
		{
			// One missing rate fails the whole request instead of being skipped.
			if (historicalFundingRate.Rate == null)
			{
				throw new Exception($"Missing funding rate for {swInstrument.SymbolExchange} with timestamp {historicalFundingRate.Timestamp} on Exchange {ExchangeName}");
			}

			var fundingDirectionIsShort = historicalFundingRate.Direction == "short";
			// Percent to fraction, and a "short" direction flips the sign, so a short rate of 0.01
			// is reported as -0.0001.
			var rate = historicalFundingRate.Rate.Value / 100m;

			result.Add(CreateHistoricalFundingRateDTO(swInstrument, fundingDirectionIsShort ? rate * -1 : rate, TimeUtils.DateTimeFromSeconds(historicalFundingRate.Timestamp)));
		}

		// Newest first.
		return result.OrderByDescending(x => x.TimestampUTC).ToList();
	}

	/// <summary>
	/// Gives 10 to the power of minus decimals: 0 gives 1, 3 gives 0.001; a negative count also
	/// gives 1 because the loop never runs.
	/// </summary>
	internal decimal DecimalsToStepSize(int decimals)
	{
		decimal stepSize = 1.0M;
		for (int i = 0; i < decimals; i++)
		{
			stepSize *= 0.1M;
		}

		return stepSize;
	}

	/// <summary>
	/// Splits a leading power-of-ten prefix off a base currency, for example "1000ABC" becomes
	/// ("ABC", 1000); a currency without a listed prefix comes back unchanged with a null
	/// multiplier.
	/// </summary>
	private (string baseCurrencyOutput, int? multiplierOutput) GetDisplayBaseCurrencyAndMultiplier(string baseCurrency)
	{
		//Can extend if further edge cases arise. Don't think they will
		var modifiers = new List<int> { 10_000_000, 1_000_000, 100_000, 10_000, 1_000 };
		// Larger prefixes are tried first, because "1000000ABC" also starts with "1000" and would
		// otherwise become ("000ABC", 1000).
		foreach (var candidateMultiple in modifiers)
		{
			var candidateString = candidateMultiple.ToString();
			if (baseCurrency.StartsWith(candidateString))
			{
				return (baseCurrency.Remove(0, candidateString.Length), candidateMultiple);
			}
		}

		return (baseCurrency, null);
	}

	/// <summary>
	/// The same intervals for every instrument, since the mapping is not per market.
	/// </summary>
	public override List<Interval> GetSupportedCandleIntervals(ISWInstrument instrument)
	{
		return _swIntervalToExchangeIntervalMapping.Keys.ToList();
	}

	internal override bool TryGetExchangeSpecificCandleIntervalForSocketSubscription(Interval interval, SWInstrument instrument, [NotNullWhen(true)] out string? exchangeSpecificInterval)
	{
		return _swIntervalToExchangeIntervalMapping.TryGetValue(interval, out exchangeSpecificInterval);
	}

	/// <summary>
	/// Add throws on a duplicate key, so this must run only once per instance and each resolution
	/// must map to a distinct Interval for the reverse map to build.
	/// </summary>
	protected override void PopulateCandleIntervalMappings()
	{
		_exchangeIntervalToSWIntervalMapping.Add("1m", Interval.OneMinute);
		_exchangeIntervalToSWIntervalMapping.Add("5m", Interval.FiveMinute);
		_exchangeIntervalToSWIntervalMapping.Add("15m", Interval.FifteenMinute);
		_exchangeIntervalToSWIntervalMapping.Add("30m", Interval.ThirtyMinute);
		_exchangeIntervalToSWIntervalMapping.Add("1h", Interval.OneHour);
		_exchangeIntervalToSWIntervalMapping.Add("4h", Interval.FourHours);
		_exchangeIntervalToSWIntervalMapping.Add("12h", Interval.TwelveHours);
		_exchangeIntervalToSWIntervalMapping.Add("1d", Interval.OneDay);
		_exchangeIntervalToSWIntervalMapping.Add("1w", Interval.OneWeek);

		foreach (var candleMapping in _exchangeIntervalToSWIntervalMapping)
		{
			_swIntervalToExchangeIntervalMapping.Add(candleMapping.Value, candleMapping.Key);
		}
	}

	/// <summary>
	/// Used by the order book as its refresh callback; unsubscribing and then resubscribing after
	/// 500 ms makes Lighter send a new full snapshot.
	/// </summary>
	private async Task RefreshFullOrderBook(UniqueExchangeSymbol ues)
	{
		await _lighterMarketDataProvider.SubscribeToOrderBook(SWSubscribeType.UnSubscribe, ues.SymbolExchange, OnOrderbookMessage);
		await Task.Delay(500);
		await _lighterMarketDataProvider.SubscribeToOrderBook(SWSubscribeType.Subscribe, ues.SymbolExchange, OnOrderbookMessage);
	}

	private BBO CreateOrUpdateBBO(SWInstrument swInstrument, decimal? bidPrice, decimal? bidSize, decimal? askPrice, decimal? askSize)
	{
		// A new BBO is cached only if all four values are present; otherwise the object is
		// returned to the caller uncached and rebuilt on the next call.
		if (!_bbos.TryGetValue(swInstrument.SymbolSW, out var bbo))
		{
			bbo = new BBO(ExchangeName, ExchangeSite, Id);
			bbo.SymbolExchange = swInstrument.SymbolExchange;
			bbo.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
			bbo.SymbolSW = swInstrument.SymbolSW;
			bbo.SizeCurrencyType = swInstrument.DefaultQuantityCurrencyType;

			if (bidPrice.HasValue && bidSize.HasValue && askPrice.HasValue && askSize.HasValue)
			{
				_bbos.TryAdd(bbo.SymbolSW, bbo);
			}
		}

		// Each null field keeps its previous value, so a partial ticker updates only the sides it
		// carries.
		if (bidPrice.HasValue)
		{
			bbo.Bid = bidPrice.Value;
		}

		if (bidSize.HasValue)
		{
			bbo.BidSize = bidSize.Value;
		}

		if (askPrice.HasValue)
		{
			bbo.Offer = askPrice.Value;
		}

		if (askSize.HasValue)
		{
			bbo.OfferSize = askSize.Value;
		}

		return bbo;
	}

	/// <summary>
	/// Prices fall back from the parsed value to the raw value and then to 0, and volume is the
	/// quote-currency volume, or 0 when missing.
	/// </summary>
	private void UpdateMarketCandle(LighterRestCandle lighterCandle, IMarketCandle marketCandle)
	{
		marketCandle.StartDateTimeUTC = TimeUtils.DateTimeFromMilliseconds(lighterCandle.Timestamp);
		marketCandle.Open = lighterCandle.OpenPrice ?? lighterCandle.OpenPriceRaw ?? 0m;
		marketCandle.High = lighterCandle.HighPrice ?? lighterCandle.HighPriceRaw ?? 0m;
		marketCandle.Low = lighterCandle.LowPrice ?? lighterCandle.LowPriceRaw ?? 0m;
		marketCandle.Close = lighterCandle.ClosePrice ?? lighterCandle.ClosePriceRaw ?? 0m;
		marketCandle.Volume = lighterCandle.QuoteVolume ?? 0;
	}

	/// <summary>
	/// Looks up by the exact Lighter symbol; a conversion twin's marked symbol is not in the
	/// provider map and returns false.
	/// </summary>
	internal bool TryGetMarketIndexFromSymbolExchange(string symbolExchange, [NotNullWhen(true)] out int? marketId)
	{
		marketId = null;
		if (_lighterMarketDataProvider.LighterMarketsBySymbol.TryGetValue(symbolExchange, out var lighterMarket))
		{
			marketId = lighterMarket.MarketIndex;
			return true;
		}

		return false;
	}

	internal bool TryGetSymbolExchangeFromMarketIndex(int marketIndex, [NotNullWhen(true)] out string? symbolExchange)
	{
		symbolExchange = null;
		if (_lighterMarketDataProvider.LighterMarketIdToSymbolExchange.TryGetValue(marketIndex, out symbolExchange))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Only perps with a non-zero initial margin fraction have an entry; spot symbols and unknown
	/// symbols return false.
	/// </summary>
	internal bool TryGetDefaultLeverage(string symbolSW, [NotNullWhen(true)] out decimal? leverage)
	{
		leverage = null;
		if (_lighterPerpDefaultLeverages.TryGetValue(symbolSW, out var l))
		{
			leverage = l;
			return true;
		}

		return false;
	}

	internal bool TryGetDefaultMarginMode(string symbolSW, [NotNullWhen(true)] out int? marginMode)
	{
		marginMode = null;
		if (_lighterPerpDefaultMarginModes.TryGetValue(symbolSW, out var mm))
		{
			marginMode = mm;
			return true;
		}

		return false;
	}

	internal bool TryGetMaintenanceMarginFraction(string symbolSW, [NotNullWhen(true)] out decimal? maintenanceMarginFraction)
	{
		maintenanceMarginFraction = null;
		if (_lighterPerpMaintenanceMarginFractions.TryGetValue(symbolSW, out var l))
		{
			maintenanceMarginFraction = l;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns false both for an unknown asset and for a known asset without a loan-to-value.
	/// </summary>
	internal bool TryGetLoanToValueFromAssetName(string assetName, [NotNullWhen(true)] out decimal? loanToValue)
	{
		loanToValue = null;
		if (_lighterMarketDataProvider.LighterAssets.TryGetValue(assetName, out var asset))
		{
			if (asset.LoanToValue.HasValue)
			{
				loanToValue = asset.LoanToValue;
				return true;
			}
		}

		return false;
	}

	internal bool TryGetDecimalsFromAssetName(string assetName, [NotNullWhen(true)] out int? decimals)
	{
		decimals = null;
		if (_lighterMarketDataProvider.LighterAssets.TryGetValue(assetName, out var asset))
		{
			decimals = asset.Decimals;
			return true;
		}

		return false;
	}

	/// <summary>
	/// The asset id is narrowed to short, so an id above short.MaxValue wraps to a negative value
	/// without error.
	/// </summary>
	internal bool TryGetAssetindexFromAssetName(string assetName, [NotNullWhen(true)] out short? assetIndex)
	{
		assetIndex = null;
		if (_lighterMarketDataProvider.LighterAssets.TryGetValue(assetName, out var asset))
		{
			assetIndex = (short)asset.AssetId;
			return true;
		}

		return false;
	}
}
