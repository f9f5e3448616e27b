/*
 * Adapts Hyperliquid market data to the engine's generic instrument, price, order book, candle and
 * trade-metadata model by subclassing the base exchange adapter. UpdateSWInstruments and
 * UpdateSWCurrencies rebuild instruments and currencies from the provider's spot universe, token
 * list and perp map. That pass also fills the coin-to-symbol tables that every socket callback
 * uses to turn an incoming coin string into a stored instrument, so it must run before perp
 * messages can be resolved. Subscription methods register Hyperliquid-native callbacks with the
 * provider, and those callbacks update base-class caches and notify subscribers. Full order books
 * are built by merging per-precision snapshots, and static helpers derive tick sizes and market
 * size caps from exchange metadata.
 */
using ConcurrentCollections;
using Microsoft.IdentityModel.Tokens;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.EngineModels.Public;
using MITEVEX.Engine.Exchanges.HyperLiquid;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.SubscriptionModels;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Text.Json;
using CurrencyConverterPrice = MITEVEX.Models.EngineModels.CurrencyConverterPrice;
using InstrumentKind = MITEVEX.Models.EngineModels.InstrumentKind;
using OrderBookEntry = MITEVEX.Models.EngineModels.OrderBookEntry;
using OrderBookSnapshot = MITEVEX.Models.EngineModels.OrderBookSnapshot;
using SWCurrency = MITEVEX.Engine.EngineModels.Public.SWCurrency;
using SWInstrument = MITEVEX.Engine.Models.Public.SWInstrument;
using SWTrade = MITEVEX.Models.EngineModels.SWTrade;
using SWTradeMetadatum = MITEVEX.Models.EngineModels.SWTradeMetadatum;

namespace MITEVEX.Engine.Exchanges.HyperLiquid
{
    public class HyperLiquidBob : Bob
    {
        /// <summary>
        /// Upper bounds on price decimals. GetPriceStepSize subtracts an instrument's size decimals
        /// from them: 6 for USDC perpetuals and 8 for everything else.
        /// </summary>
        private const int MAX_DECIMALS_PERPS = 6;
        private const int MAX_DECIMALS_SPOT = 8;

        /// <summary>
        /// Casts the base-class provider on every access. This throws InvalidCastException if the
        /// constructor was given a provider of another type.
        /// </summary>
        public HyperLiquidMarketDataProvider HyperLiquidMarketDataProvider => (HyperLiquidMarketDataProvider)MarketDataProvider;

        /// <summary>
        /// Keyed first by SymbolSW and then by the significant-figures value carried in each order
        /// book message. Each entry holds a fixed-size 20-level book for one precision, and
        /// RebuildFullOrderbook merges all precisions of a symbol into its full book.
        /// </summary>
        private SWConcDictionary<string, SWConcDictionary<int, OrderBookBase>> _orderBooksAtLevels = new SWConcDictionary<string, SWConcDictionary<int, OrderBookBase>>();
        /// <summary>
        /// Holds, per SymbolSW, a queue of one-minute candles capped at 1440 (24 hours) together
        /// with the newest candle. MergeCandles updates that newest candle in place when the same
        /// minute arrives again.
        /// </summary>
        private readonly SWConcDictionary<string, (ConcurrentQueue<HyperliquidCandleData>, HyperliquidCandleData)> _24HourMinuteCandles = new SWConcDictionary<string, (ConcurrentQueue<HyperliquidCandleData>, HyperliquidCandleData)>();

        /// <summary>
        /// Filled once by PopulateCandleIntervalMappings. It translates interval strings from
        /// candle messages such as "1h" into engine intervals, and OnMarketCandle throws on any
        /// string that is missing here.
        /// </summary>
        private Dictionary<string, Interval> _exchangeIntervalToSWIntervalMapping = new Dictionary<string, Interval>();
        /// <summary>
        /// Inverse of the mapping above, built from it. Used for history requests and socket
        /// subscriptions, and its keys are the supported candle intervals.
        /// </summary>
        private Dictionary<Interval, string> _swIntervalToExchangeIntervalMapping = new Dictionary<Interval, string>();
        /// <summary>
        /// Maps an upper-cased perp base currency to the exchange's original mixed-case coin name.
        /// An entry exists only when the two differ. GetTrueSymbolExchange uses it to send the
        /// exchange its own casing, and SetDerivativeDisplayBaseCurrency uses it to detect prefixed
        /// names.
        /// </summary>
        private SWConcDictionary<string, string> _upperCaseToLowerCaseMapping = new SWConcDictionary<string, string>();
        /// <summary>
        /// Filled during perp setup with the exchange's original coin casing as key. GetUESFromCoin
        /// depends on it for perps, so a perp coin not seen in the last instrument setup makes that
        /// method throw.
        /// </summary>
        public SWConcDictionary<string, string> CoinToSymbolExchange = new SWConcDictionary<string, string>();
        public SWConcDictionary<string, string> SymbolExchangeToCoin = new SWConcDictionary<string, string>();
        public SWConcDictionary<string, string> CoinToQuote = new SWConcDictionary<string, string>();
        /// <summary>
        /// Keeps the first settlement currency seen for each dex name. Later perps with a different
        /// currency only log a warning and do not overwrite it.
        /// </summary>
        public SWConcDictionary<string, string> DexToSettlementCurrency = new SWConcDictionary<string, string>();

        /// <summary>
        /// Spot base-token names read from configuration. Spot pairs with one of these bases are
        /// not built as instruments.
        /// </summary>
        private HashSet<string> _spot_coins_names_for_exclusion = new HashSet<string>();
        /// <summary>
        /// Universe names of the spot pairs dropped because of the set above. They are refilled on
        /// each instrument setup, and TryGetAllCurrencyConverterPricesForVolumeMapping uses them to
        /// skip those pairs' mid prices.
        /// </summary>
        private HashSet<string> _spot_coins_token_ids_for_exclusion = new HashSet<string>();

        public HyperLiquidBob(int id, MarketDataProviderBase marketDataProvider, ExchangeServicePackage exchangeServicePackage) : base(id, marketDataProvider, exchangeServicePackage)
        {
            // Registers "K" with factor 1000 as a display multiplier prefix in the base class's
            // table. TryAdd leaves any existing entry unchanged.
            MultiplierPrefixesForDisplay.TryAdd("K", 1000);
            // Overrides the base-class stability interval with 20000 milliseconds.
            _bobStabilityIntervalMilliseconds = 20000;
        }

        public override async Task Init()
        {
            await base.Init();
        }

        /// <summary>
        /// For each spot pair in the provider's universe, builds a tradeable spot instrument whose
        /// base and quote names come from the token list, looked up by the pair's two token
        /// indexes. The instrument is added to newSWInstruments keyed by SymbolSW. Any exception
        /// for one pair is logged and that pair is dropped, so the loop continues with the rest.
        /// </summary>
        private async Task SetupSpotInstruments(SWConcDictionary<string, SWInstrument> newSWInstruments, Dictionary<string, decimal?> mids)
        {
            // Minimum order value, expressed in the pair's quote currency through MinValueCurrency
            // below.
            int MIN_SPOT_TRADE_SIZE_USD = 10;
            foreach (var ei in this.HyperLiquidMarketDataProvider.SpotInstruments.Universe)
            {
                try
                {
                    SWInstrument swi = new SWInstrument();
                    swi.BobId = this.Id;
                    swi.ExchangeName = MITEVEX.WebService.Models.ExchangeName.Hyperliquid;
                    swi.ExchangeTradingView = swi.ExchangeName.ToString().ToUpper();
                    swi.ExchangeSite = this.HyperLiquidMarketDataProvider.ExchangeSite;
                    swi.ExchangeInstrumentKind = WebService.Models.ExchangeInstrumentKind.Spot;
                    swi.InstrumentKind = InstrumentKind.Spot;
                    swi.SWInstrumentTradeable = true;

                    // First() throws if no token has this index. The catch below then drops just
                    // this pair.
                    HyperLiquidToken? details = this.HyperLiquidMarketDataProvider.SpotInstruments.Tokens.Where(x => x.Index == ei.Tokens[0]).Select(x => x).First();
                    // When the base token is on the configured exclusion list, the pair's universe
                    // name is recorded and no instrument is built. Its mid price is then also
                    // skipped when converter prices are listed.
                    if (_spot_coins_names_for_exclusion.Contains(details.Name))
                    {
                        _spot_coins_token_ids_for_exclusion.Add(ei.Name);
                        continue;
                    }

                    swi.BaseCurrency = details.Name;
                    swi.QuoteCurrency = this.HyperLiquidMarketDataProvider.SpotInstruments.Tokens.Where(x => x.Index == ei.Tokens[1]).Select(x => x.Name).First();
                    // SymbolExchange takes the form BASE/QUOTE. Containing "/" is what makes
                    // GetUESFromCoin treat such a coin as spot.
                    swi.SymbolExchange = swi.BaseCurrency + "/" + swi.QuoteCurrency;
                    // The mids dictionary is keyed by the exchange's own coin identifiers.
                    // GetTrueSymbolExchange therefore maps the BASE/QUOTE name to its universe id
                    // before the lookup. A missing or null mid leaves PriceStepSize at its default
                    // and only logs.
                    if (mids.TryGetValue(GetTrueSymbolExchange(swi), out decimal? mid) && mid.HasValue)
                    {
                        swi.PriceStepSize = GetPriceStepSize(swi.ExchangeInstrumentKind, details.SzDecimals, mid.Value);
                    }
                    else
                    {
                        await Logger.LogWarningMessageOnce($"Could not set PriceStepSize for {swi.BaseCurrency}-{swi.QuoteCurrency} on Exchange HyperLiquid");
                    }
                    // SymbolSW must be set before the TryAdd below, which uses it as the key.
                    SetSymbolSW(swi);
                    // Quantity step is 10 to the power of minus SzDecimals; for example,
                    // SzDecimals 2 gives 0.01.
                    swi.QuantityStepSize = (decimal)Math.Pow(10, -details.SzDecimals);
                    swi.DefaultQuantityCurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
                    swi.MarketOrdersSupported = true;
                    swi.MinValue = MIN_SPOT_TRADE_SIZE_USD;
                    swi.MinValueCurrency = swi.QuoteCurrency;
                    swi.SupportedTimeInForce.Add(TimeInForce.GTC);
                    swi.SupportedTimeInForce.Add(TimeInForce.IOC);
                    swi.PostOnlySupported = true;
                    SetDisplayCurrenciesAndMultiplier(swi, swi.BaseCurrency, swi.QuoteCurrency);

                    // TryAdd returns false when the SymbolSW is already present. The first
                    // instrument keeps the slot and this one is discarded after a warning.
                    if (!newSWInstruments.TryAdd(swi.SymbolSW, swi))
                    {
                        await Logger.LogWarningMessageOnce("There is a duplicate symbolSW " + swi.SymbolSW + " in HyperLiquidBob for a spot instrument. You might want to look at how to ensure uniqueness for symbolSW.");
                    }
                }
                catch (Exception ex)
                {
                    await Logger.LogDebugMessageOnce(ex.Message);
                    await Logger.LogWarningMessageOnce($"Could not create SWInstrument for index {ei.Index} and name {ei.Name} on {ExchangeName}. Any data associated with this instrument will be unavailable.");
                }
            }
        }

        private async Task SetupPerpInstruments(SWConcDictionary<string, SWInstrument> newSWInstruments, Dictionary<string, decimal?> mids)
        {
            int MIN_PERP_TRADE_SIZE_USD = 10;
            int FUNDING_INTERVAL_HOURS = 1;
            // One-hour funding interval expressed in minutes (60). GetHistoricalFundingRates
            // rejects perps where this is unset or zero.
            int FUNDING_INTERVAL_MINUTES = FUNDING_INTERVAL_HOURS * 60;

            foreach (var ei in this.HyperLiquidMarketDataProvider.PerpInstruments.Values)
            {
                try
                {
                    SWInstrument swi = new SWInstrument();
                    swi.BobId = this.Id;
                    swi.ExchangeName = MITEVEX.WebService.Models.ExchangeName.Hyperliquid;
                    swi.ExchangeTradingView = swi.ExchangeName.ToString().ToUpper();
                    swi.ExchangeSite = this.HyperLiquidMarketDataProvider.ExchangeSite;
                    // The base currency is upper-cased for the engine. The original name is kept
                    // only when casing changed, which feeds GetTrueSymbolExchange and the
                    // display-multiplier logic.
                    swi.BaseCurrency = ei.Name.ToUpper();
                    if (swi.BaseCurrency != ei.Name)
                        _upperCaseToLowerCaseMapping[swi.BaseCurrency] = ei.Name;
                    swi.InstrumentKind = InstrumentKind.Perp;
                    swi.ExchangeInstrumentKind = WebService.Models.ExchangeInstrumentKind.USDCPerpetual;
                    // Single() throws if no token, or more than one, has the collateral index. The
                    // catch below then drops this perp.
                    HyperLiquidToken? tokenDetail = this.HyperLiquidMarketDataProvider.SpotInstruments.Tokens.Where(x => x.Index == ei.CollateralToken).Single();
                    swi.QuoteCurrency = tokenDetail.Name.ToUpper();
                    // The exchange symbol joins the original-case coin and the upper-cased
                    // collateral with "-"; a coin "abc" with collateral "usdc" gives "abc-USDC".
                    // Because it contains no "/", GetUESFromCoin never mistakes it for spot.
                    swi.SymbolExchange = ei.Name + "-" + swi.QuoteCurrency;

                    // These three tables use the original-case coin as key, which is the form the
                    // socket callbacks pass to GetUESFromCoin.
                    CoinToSymbolExchange[ei.Name] = swi.SymbolExchange;
                    SymbolExchangeToCoin[swi.SymbolExchange] = ei.Name;
                    CoinToQuote[ei.Name] = swi.QuoteCurrency;

                    swi.SettlementCurrency = swi.QuoteCurrency;

                    // Only perps whose symbol the provider attributes to a dex take part in the
                    // settlement-currency bookkeeping.
                    string? dexName = HyperLiquidMarketDataProvider.GetDexNameFromSymbolExchange(swi.SymbolExchange);
                    if (!string.IsNullOrEmpty(dexName))
                    {
                        // When a different settlement currency is already stored for this dex, it
                        // only warns and keeps the stored value. Otherwise it stores or re-stores
                        // the current one.
                        if (DexToSettlementCurrency.TryGetValue(dexName, out string? existingSettlementCurrency) && existingSettlementCurrency != swi.SettlementCurrency)
                        {
                            await Logger.LogWarningMessageOnce($"Encountered multiple settlement currencies on Hyperliquid Dex: {existingSettlementCurrency}. Currency: {swi.SettlementCurrency} in addition to {existingSettlementCurrency}. Dex balances in standard account mode may not behave intuitively.");
                        }
                        else
                        {
                            DexToSettlementCurrency[dexName] = swi.SettlementCurrency;
                        }
                    }

                    // For perps the true symbol is the coin in exchange casing, which is how mids
                    // are keyed. A missing mid leaves PriceStepSize unset.
                    if (mids.TryGetValue(GetTrueSymbolExchange(swi), out decimal? mid) && mid.HasValue)
                    {
                        swi.PriceStepSize = GetPriceStepSize(swi.ExchangeInstrumentKind, ei.SzDecimals, mid.Value);
                    }
                    else
                    {
                        await Logger.LogWarningMessageOnce($"Could not set PriceStepSize for {swi.BaseCurrency}-{swi.QuoteCurrency} on Exchange HyperLiquid");
                    }
                    swi.QuantityStepSize = (decimal)Math.Pow(10, -ei.SzDecimals);
                    SetSymbolSW(swi);
                    // Perps are tradeable unless the provider lists the coin as not tradeable.
                    swi.SWInstrumentTradeable = !this.HyperLiquidMarketDataProvider.PerpInstrumentsThatAreNotTradeable.Contains(ei.Name);
                    swi.PostOnlySupported = true;
                    swi.ReduceOnlyMarketSupported = true;
                    swi.ExposureCurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
                    swi.DefaultQuantityCurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
                    swi.MarginModeRequired = true;
                    swi.MinValue = MIN_PERP_TRADE_SIZE_USD;
                    swi.MinValueCurrency = swi.QuoteCurrency;
                    swi.MarketOrdersSupported = true;
                    swi.SupportedTimeInForce.Add(TimeInForce.GTC);
                    swi.SupportedTimeInForce.Add(TimeInForce.IOC);
                    swi.ReduceOnlyTIFSupported = swi.SupportedTimeInForce; // HIP3 perps have to support RO TIFs, for exchange to correctly determine post only against reduce only.
                    // The market-order cap comes from max leverage; for example, MaxLeverage 20
                    // gives 5,000,000 in the quote currency.
                    swi.MaxValueMarket = GetMaxAllowedMarketSize(ei.MaxLeverage);
                    swi.MaxValueCurrency = swi.QuoteCurrency;
                    // The limit-order cap is the market cap times 10, reusing the minimum-size
                    // constant as the factor; 5,000,000 becomes 50,000,000.
                    swi.MaxValueLimit = swi.MaxValueMarket * MIN_PERP_TRADE_SIZE_USD; // This can be revisited when we know what the margining looks like for limit orders, cross margin acct mode will give more room.
                    swi.FundingIntervalInMinutes = FUNDING_INTERVAL_MINUTES;

                    // Display currencies are set before insertion. This depends on the casing
                    // mapping and SymbolExchange filled above.
                    await SetDerivativeDisplayBaseCurrency(newSWInstruments, swi);

                    if (!newSWInstruments.TryAdd(swi.SymbolSW, swi))
                    {
                        await Logger.LogWarningMessageOnce("There is a duplicate symbolSW " + swi.SymbolSW + " in HyperLiquidBob for a futures instrument. You might want to look at how to ensure uniqueness for symbolSW.");
                    }

                    if (!newSWInstruments.Values.Any(x => x.InstrumentKind == InstrumentKind.Spot && x.BaseCurrency == swi.BaseCurrency))
                    {
                        SWInstrument createdInstrument = CreateSpecialinstrumentForDerivativeWithoutUnderlyingSpotCurrency(swi);

                        if (!newSWInstruments.TryAdd(createdInstrument.SymbolSW, createdInstrument))
                        {
                            await Logger.LogWarningMessageOnce("There is a duplicate symbolSW " + createdInstrument.SymbolSW + " in HyperLiquidBob for a special currency converter instrument. You might want to look at how to ensure uniqueness for symbolSW.");
                        }
                    }
                }
                catch (Exception ex)
                {
                    await Logger.LogDebugMessageOnce(ex.Message);
                    await Logger.LogWarningMessageOnce($"Could not create SWInstrument for index {ei.Index} and name {ei.Name} on {ExchangeName}. Any data associated with this instrument will be unavailable.");
                }
            }
        }

        /// <summary>
        /// Builds converter prices from the provider's most recently fetched mids. It skips one
        /// hard-coded coin, "@" ids without a spot mapping, "#" coins, pairs excluded by
        /// configuration, and null prices. Each remaining coin goes through
        /// TryParseCurrencyConverterPrice, which also refreshes the shared converter-price cache.
        /// An exception for a coin, such as GetUESFromCoin throwing for an unmapped perp, is logged
        /// and that coin is skipped.
        /// </summary>
        public override async Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping()
        {
            List<CurrencyConverterPriceDTO> prices = new List<CurrencyConverterPriceDTO>();
            foreach (var (coin, price) in this.HyperLiquidMarketDataProvider.LastMidsFetched)
            {
                if (coin == "@98") // This symbol is temporarily large and incorrect.
                {
                    continue;
                }
                // An "@" coin with no universe-to-token mapping could not be resolved by
                // GetUESFromCoin, so it is skipped up front.
                if (coin.StartsWith("@") && !this.HyperLiquidMarketDataProvider.SpotUniverseToTokenMapping.TryGetValue(coin, out _))
                {
                    continue;
                }
                if (coin.StartsWith("#") || _spot_coins_token_ids_for_exclusion.Contains(coin))
                {
                    // not observing these endpoints, for now exclude their prices
                    continue;
                }
                if (price is null)
                {
                    continue;
                }
                // Returned prices are DTOs made from the cached objects via GetDTO.
                try
                {
                    (bool parsed, CurrencyConverterPrice ccp) = await TryParseCurrencyConverterPrice(coin, price.Value);
                    if (parsed)
                    {
                        prices.Add(ccp.GetDTO());
                    }
                }
                catch (Exception)
                {
                    await Logger.LogWarningMessageOnce("Failed to parse coin " + coin + " for currency conversion on Hyperliquid Bob.");
                }
            }

            return prices;
        }

        private async Task<(bool, CurrencyConverterPrice?)> TryParseCurrencyConverterPrice(string coin, decimal price)
        {
            CurrencyConverterPrice? ccp = null;
            UniqueExchangeSymbol ues = this.GetUESFromCoin(coin);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument? swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName + ". CurrencyConverterPrices might not be available for this instrument.");
                return (false, ccp);
            }

            if (!swInstrument.SWInstrumentTradeable && !swInstrument.DerivativeUnderlyingForCurrencyConversion)
                return (false, ccp);

            // The entry is created only on first sight. Later calls mutate the same object, so
            // price subscribers holding it see the new LastPrice.
            if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out ccp))
            {
                ccp = new CurrencyConverterPrice();
                ccp.BobId = Id;
                ccp.BaseCurrency = swInstrument.BaseCurrency;
                ccp.QuoteCurrency = swInstrument.QuoteCurrency;
                ccp.SymbolSW = swInstrument.SymbolSW;
                _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccp);
            }

            ccp.LastPrice = price;
            return (true, ccp);
        }

        /// <summary>
        /// Recomputes the whole list on every call, which also refreshes every cached converter
        /// price. It then returns the first entry whose SymbolSW is exact or contains symbolSW
        /// followed by "-Perp". Because of that containment match, a perp can be returned when no
        /// exact spot match comes first.
        /// </summary>
        public override async Task<CurrencyConverterPriceDTO?> GetCurrencyConverterPrice(string symbolSW)
        {
            var prices = await TryGetAllCurrencyConverterPricesForVolumeMapping();
            return prices.FirstOrDefault(x => x.SymbolSW == symbolSW || x.SymbolSW.Contains(symbolSW + "-Perp"));
        }

        /// <summary>
        /// Public REST data counts as stable only when the exchange status response lists no
        /// statuses. Any entry, whatever its content, marks it unstable.
        /// </summary>
        protected override async Task QueryBobStabilityAndUpdateBobInfo()
        {
            var exchangeStatuses = await this.HyperLiquidMarketDataProvider.GetExchangeStatus();

            if (exchangeStatuses.Statuses.IsNullOrEmpty())
            {
                _bobInfo.PublicRestDataIsStable = true;
            }
            else
            {
                _bobInfo.PublicRestDataIsStable = false;
            }
        }

        // Subscription methods.
        protected override async Task SubscribeToMarketCandlesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument, SWCandleSubscription sWCandleSubscription, ExchangeCandleSubscription exchangeCandleSubcription)
        {
            // The subscription object is rewritten with the exchange's own identifier (universe id
            // or coin casing) before it reaches the provider.
            exchangeCandleSubcription.SymbolExchange = GetTrueSymbolExchange(swInstrument);

            await this.HyperLiquidMarketDataProvider.SubscribeToCandleFeed(subscribeType, exchangeCandleSubcription, OnMarketCandle);
        }

        protected override async Task SubscribeToTradesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            await this.HyperLiquidMarketDataProvider.SubscribeToTrades(subscribeType, GetTrueSymbolExchange(swInstrument), OnTrades);
        }

        /// <summary>
        /// Trade metadata is fed by three sources. The asset-context stream supplies change,
        /// volume, funding and open interest. On subscribe only, a REST fetch of the last 24 hours
        /// of minute candles seeds the high/low window. A live one-minute candle feed then keeps
        /// that window current. Seeding happens before the live feed subscription so live candles
        /// merge onto an existing window.
        /// </summary>
        protected override async Task SubscribeToTradeMetadataInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            var symbolExchange = GetTrueSymbolExchange(swInstrument);

            await this.HyperLiquidMarketDataProvider.SubscribeToAssetContext(subscribeType, symbolExchange, OnAssetContextForTradeMetadata);
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                var candles = await this.HyperLiquidMarketDataProvider.Get24HMinuteCandles(symbolExchange);
                await OnCandlesForTradeMetadata(candles);
            }
            // The interval string "1m" here must match the minute-sized steps MergeCandles assumes
            // when filling gaps.
            ExchangeCandleSubscription exchangeCandleSubscription = new ExchangeCandleSubscription()
            {
                ExchangeSpecificInterval = "1m",
                SymbolExchange = symbolExchange
            };
            await this.HyperLiquidMarketDataProvider.SubscribeToCandleFeed(subscribeType, exchangeCandleSubscription, OnCandleForTradeMetadata);
        }

        /// <summary>
        /// Prices come from two feeds: mark and index prices from the asset context, and last price
        /// from trades.
        /// </summary>
        protected override async Task SubscribeToPricesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            await this.HyperLiquidMarketDataProvider.SubscribeToAssetContext(subscribeType, GetTrueSymbolExchange(swInstrument), OnAssetContextForMarkPrice);
            await this.HyperLiquidMarketDataProvider.SubscribeToTrades(subscribeType, GetTrueSymbolExchange(swInstrument), OnTradesForLastPrice);
        }

        protected override async Task SubscribeToBBOInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            await this.HyperLiquidMarketDataProvider.SubscribeToBBOFeed(subscribeType, GetTrueSymbolExchange(swInstrument), OnBBOFeed);
        }

        /// <summary>
        /// Converter prices also come from two feeds: the asset context sets 24-hour base volume on
        /// an existing entry, and trades set the last price.
        /// </summary>
        protected override async Task SubscribeToCurrencyConverterPriceInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            await this.HyperLiquidMarketDataProvider.SubscribeToAssetContext(subscribeType, GetTrueSymbolExchange(swInstrument), OnAssetContextForCCPs);
            await this.HyperLiquidMarketDataProvider.SubscribeToTrades(subscribeType, GetTrueSymbolExchange(swInstrument), OnTradesFoCCPs);
        }

        protected override async Task SubscribeToFullOrderBookInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            await SubscribeToOrderBook(this.HyperLiquidMarketDataProvider.SubscribeToAllOrderbookLevels, subscribeType, swInstrument, OnOrderBook);
        }

        /// <summary>
        /// Creates the full order book for the symbol before subscribing.
        /// HandleGeneralOrderBookMessage silently drops messages for symbols without a book, so the
        /// book must exist before messages arrive. It then subscribes the provider's all-levels
        /// feed with OnOrderBook under the exchange identifier.
        /// </summary>
        public async Task SubscribeToOrderBook(Func<SWSubscribeType, string, Func<HyperLiquidOrderbookMessage, Task>, Task> mdpSubscriptionMethod, SWSubscribeType subscribeType, SWInstrument swInstrument, Func<HyperLiquidOrderbookMessage, Task> handlerMethod)
        {
            if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase orderBookBase))
            {
                // The full book is built with deleting unknown levels disabled. It is only ever
                // replaced wholesale by RebuildFullOrderbook.
                orderBookBase = new DoublyLinkedListDictionaryOrderBook(this.Id, ExchangeName, ExchangeSite, swInstrument.SymbolExchange, swInstrument.ExchangeInstrumentKind, swInstrument.SymbolSW, swInstrument.DefaultQuantityCurrencyType, allowDeleteThatIsNotInOrderBook: false, null, Logger);
                _fullOrderBooks.TryAdd(swInstrument.SymbolSW, orderBookBase);// this will be a new OB.
            }

            await this.HyperLiquidMarketDataProvider.SubscribeToAllOrderbookLevels(subscribeType, GetTrueSymbolExchange(swInstrument), OnOrderBook);
        }

        // Some callbacks are hyperliquid native and not generic MITEVEX for performance reasons.
        private async Task OnMarketCandle(HyperliquidCandleData hlCandle)
        {
            SWCandleSubscription? swCandleSubscription = null;
            UniqueExchangeSymbol ues = GetUESFromCoin(hlCandle.Symbol);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument? swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName + " when parsing candles.");
                return;
            }

            if (!_exchangeIntervalToSWIntervalMapping.TryGetValue(hlCandle.Interval, out Interval interval))
            {
                throw new Exception("Cannot find lookup for interval " + hlCandle.Interval);
            }
            swCandleSubscription = new SWCandleSubscription() { SymbolSW = swInstrument.SymbolSW, Interval = interval };
            if (!_swMarketCandles.TryGetValue(swCandleSubscription, out MarketCandle marketCandle))
            {
                marketCandle = CreateMarketCandle(swInstrument, interval);
                _swMarketCandles.TryAdd(swCandleSubscription, marketCandle);
            }

            UpdateMarketCandle(hlCandle, marketCandle);

            if (marketCandle.IsDirty)
            {
                await NotifyCandle(marketCandle);
                marketCandle.IsDirty = false;
            }
        }

        /// <summary>
        /// Unlike the other callbacks, an unresolvable coin throws instead of logging.
        /// GetUESFromCoin itself can also throw for an unmapped perp.
        /// </summary>
        public async Task OnOrderBook(HyperLiquidOrderbookMessage book)
        {
            UniqueExchangeSymbol ues = GetUESFromCoin(book.Coin);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument? swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName);
            }
            await HandleGeneralOrderBookMessage(book, swInstrument);
        }

        /// <summary>
        /// Updates the precision book for this message, rebuilds the merged full book, then sends a
        /// snapshot to full-book subscribers. It returns early, without notifying, when no full
        /// book exists or either update step fails.
        /// </summary>
        private async Task HandleGeneralOrderBookMessage(HyperLiquidOrderbookMessage ou, SWInstrument swInstrument)
        {
            if (!_fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase orderBook))
            {
                return;
            }

            if (!await UpdateFullOrderbook(_orderBooksAtLevels, ou, orderBook, swInstrument))
            {
                return;
            }

            await CreateGenericOrderbookSnapshotAndNotifySubscribers(_fullOrderBookSubscribers, swInstrument, orderBook);
        }

        /// <summary>
        /// Each message carries one precision, given by SignificantFigures, with Levels[0] as bids
        /// and Levels[1] as offers. The message replaces that precision's 20-level book in full.
        /// All precision books known for the symbol are then merged into the full book. Returns
        /// false, leaving the full book untouched, if bootstrapping the precision book fails.
        /// </summary>
        private async Task<bool> UpdateFullOrderbook(SWConcDictionary<string, SWConcDictionary<int, OrderBookBase>> orderBooksAtLevels, HyperLiquidOrderbookMessage ou, OrderBookBase orderBook, SWInstrument swInstrument)
        {
            DateTime utcTimestamp = TimeUtils.DateTimeFromMilliseconds(ou.Time);

            List<OrderBookEntry> bids = new List<OrderBookEntry>();
            List<OrderBookEntry> offers = new List<OrderBookEntry>();

            if (!orderBooksAtLevels.TryGetValue(orderBook.SymbolSW, out SWConcDictionary<int, OrderBookBase>? obAllLevels))
            {
                obAllLevels = new SWConcDictionary<int, OrderBookBase>();
                // GetOrAdd returns an instance another thread may have added after the failed
                // TryGetValue. Taking its result keeps a single shared dictionary per symbol.
                obAllLevels = orderBooksAtLevels.GetOrAdd(orderBook.SymbolSW, obAllLevels);
            }

            if (!obAllLevels.TryGetValue(ou.SignificantFigures, out OrderBookBase? orderBookForThisLevel))
            {
                orderBookForThisLevel = new FixedSizedDoublyLinkedListDictionaryOrderBook(orderBook.BobId, orderBook.ExchangeName, orderBook.ExchangeSite, swInstrument.SymbolExchange, swInstrument.ExchangeInstrumentKind, swInstrument.SymbolSW, 20, swInstrument.DefaultQuantityCurrencyType, allowDeleteThatIsNotInOrderBook: false, null, Logger);
                // Same pattern per precision: the book that ends up stored is the one used, even
                // if this thread's new book is discarded.
                orderBookForThisLevel = obAllLevels.GetOrAdd(ou.SignificantFigures, orderBookForThisLevel);
            }


            ou.Levels[0].ForEach(b =>
            {
                bids.Add(new OrderBookEntry() { Price = b.Price, Size = b.Size });
                return;
            });
            ou.Levels[1].ForEach(a =>
             {
                 offers.Add(new OrderBookEntry() { Price = a.Price, Size = a.Size });
                 return;
             });

            if (!await orderBookForThisLevel.BootstrapOrderBookFromFullSnapShot(bids, offers, utcTimestamp)) // this is written to accept NULLS on certain instruments, so we don't have to split out the logic for different Update types. This causes the ComparerOrderbooks function to cause a shutdown because both levels have prices of null
            {
                return false;
            }


            // The precision map now contains at least the current precision. RebuildFullOrderbook
            // relies on this, since Max() on its keys throws when there are none.
            return await RebuildFullOrderbook(orderBook, obAllLevels, utcTimestamp);
        }

        /// <summary>
        /// Merges the per-precision snapshots into one book, walking from the highest significance
        /// (the finest buckets) to coarser ones. Each coarser level contributes only prices outside
        /// the range covered by the level before it. Where a coarse bucket overlaps that range, the
        /// finer level's size inside the bucket is subtracted to avoid counting it twice. The
        /// result replaces the full book through a full snapshot bootstrap.
        /// </summary>
        private async Task<bool> RebuildFullOrderbook(OrderBookBase orderBook, SWConcDictionary<int, OrderBookBase> obAllLevels, DateTime dateTime)
        {
            List<OrderBookEntry> bids = new List<OrderBookEntry>();
            List<OrderBookEntry> offers = new List<OrderBookEntry>();
            OrderBookSnapshot? prevHighSnapshot = null;
            // The boundaries start open, so every bid and offer of the finest level is taken.
            decimal prevHighBidPrice = decimal.MaxValue;
            decimal prevLowOfferPrice = decimal.MinValue;
            if (!this.TryGetSWInstrumentInternal(orderBook.SymbolSW, out var swInstrument))
            {
                return false;
            }

            int highestSignificance = obAllLevels.Keys.Max();
            foreach (var ob in obAllLevels.OrderByDescending(x => x.Key))
            {
                OrderBookSnapshot snapshot = await ob.Value.GetOrderBookSnapshot();
                decimal? currentBucketSize = null;
                // Bucket width for a coarser level is PriceStepSize times 10 to the power of the
                // significance gap. With highest 5, level 4 and step 0.1, the width is 1.0. The
                // finest level uses width 0.
                if (ob.Key != highestSignificance)
                {
                    decimal bucket = (decimal)Math.Pow(10, highestSignificance - ob.Key);
                    currentBucketSize = swInstrument.PriceStepSize * bucket;
                }
                else
                {
                    currentBucketSize = 0;
                }

                foreach (var offer in snapshot.Offers)
                {
                    // Offers at or below the highest offer of the previous, finer snapshot are
                    // already covered and are skipped. An offer with a null price is never skipped
                    // here and is added with its full size.
                    if (offer.Price is not null && offer.Price <= prevLowOfferPrice)
                    {
                        //ignore prices lower than what we already have;
                        continue;
                    }
                    decimal? prevPriceInBucket = offer.Price - currentBucketSize;
                    decimal prevOfferSize = 0;
                    // Example: the finer level's offers run up to 101.9, and a coarse offer at
                    // 102.0 with size 50 has its bucket start at 101.0. The finer offers priced
                    // above 101.0 are summed, say to 20, so 102.0 is added with size 30.
                    if (prevPriceInBucket < prevLowOfferPrice && prevHighSnapshot is not null)
                    {
                        prevOfferSize = prevHighSnapshot.Offers.Where(x => x.Price > prevPriceInBucket).Sum(x => x.Price > prevPriceInBucket ? x.Size : 0);
                    }
                    // If the finer sum exceeds the coarse size, say 60 against 50, the coarse
                    // entry is kept at its full size rather than going negative.
                    if (offer.Size - prevOfferSize < 0)
                    {
                        offers.Add(new OrderBookEntry() { Price = offer.Price, Size = offer.Size });
                    }
                    else
                    {
                        offers.Add(new OrderBookEntry() { Price = offer.Price, Size = offer.Size - prevOfferSize });
                    }
                }
                // The boundary is the highest offer of only this snapshot, not a running maximum.
                // An empty snapshot yields null, which resets the boundary to MinValue.
                prevLowOfferPrice = snapshot.Offers.Max(x => x.Price) ?? decimal.MinValue;

                foreach (var bid in snapshot.Bids)
                {
                    // Mirror of the offer side: bids at or above the lowest bid of the finer
                    // snapshot are skipped. Bids with null prices pass through.
                    if (bid.Price is not null && bid.Price >= prevHighBidPrice)
                    {
                        //ignore prices higher than what we already have;
                        continue;
                    }
                    decimal? prevPriceInBucket = bid.Price + currentBucketSize;
                    decimal prevBidSize = 0;
                    // A bid's bucket extends upward by the bucket width. Finer bids priced below
                    // that upper edge are summed and subtracted, just as on the offer side.
                    if (prevPriceInBucket > prevHighBidPrice && prevHighSnapshot is not null)
                    {
                        prevBidSize = prevHighSnapshot.Bids.Where(x => x.Price < prevPriceInBucket).Sum(x => x.Price < prevPriceInBucket ? x.Size : 0);
                    }
                    if (bid.Size - prevBidSize < 0)
                    {
                        bids.Add(new OrderBookEntry() { Price = bid.Price, Size = bid.Size });
                    }
                    else
                    {
                        bids.Add(new OrderBookEntry() { Price = bid.Price, Size = bid.Size - prevBidSize });
                    }
                }
                // The lowest bid of this snapshot becomes the next boundary. An empty snapshot
                // sets it to -1, so no bid of the next level is skipped.
                prevHighBidPrice = snapshot.Bids.Min(x => x.Price) ?? -1;
                prevHighSnapshot = snapshot;
            }

            if (!await orderBook.BootstrapOrderBookFromFullSnapShot(bids, offers, dateTime))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resolves the instrument from the first trade's coin and applies the whole batch to it,
        /// assuming every trade in the batch is for the same coin.
        /// </summary>
        private async Task OnTrades(List<HyperLiquidTrade> trades)
        {
            UniqueExchangeSymbol ues = GetUESFromCoin(trades.FirstOrDefault()?.Coin ?? "");
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument? swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName + " when parsing trade information.");
                return;
            }
            await UpdateTrade(swInstrument, trades);
        }

        private async Task OnAssetContextForTradeMetadata(HyperLiquidAssetContextMessage assetContext)
        {
            UniqueExchangeSymbol ues = GetUESFromCoin(assetContext.Coin);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument? swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName + " when parsing AssetContext information.");
                return;
            }
            await UpdateTradeMetadatum(swInstrument, assetContext.AssetContext);
        }

        /// <summary>
        /// Live one-minute candles go through MergeCandles so the 24-hour high and low stay
        /// current.
        /// </summary>
        private async Task OnCandleForTradeMetadata(HyperliquidCandleData candle)
        {
            UniqueExchangeSymbol ues = GetUESFromCoin(candle.Symbol);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument? swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName + " when parsing Candle information.");
                return;
            }
            await UpdateTradeMetadatumFromCandle(swInstrument, candle);
        }
        /// <summary>
        /// An empty or null list is ignored. Otherwise the first candle's coin picks the instrument
        /// for the whole list.
        /// </summary>
        private async Task OnCandlesForTradeMetadata(List<HyperliquidCandleData> list)
        {
            if (list.IsNullOrEmpty())
            {
                return;
            }
            UniqueExchangeSymbol ues = GetUESFromCoin(list.First().Symbol);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument? swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName + " when parsing Candle information.");
                return;
            }
            await UpdateTradeMetadatumFromCandles(swInstrument, list);
        }

        /// <summary>
        /// Only the last trade of the batch sets the last price; earlier trades in the same message
        /// are not used for it.
        /// </summary>
        private async Task OnTradesForLastPrice(List<HyperLiquidTrade> trades)
        {
            if (trades.IsNullOrEmpty())
            {
                return;
            }
            UniqueExchangeSymbol ues = GetUESFromCoin(trades.Last().Coin);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument? swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName + " when parsing trade information.");
                return;
            }
            await UpdateLastPriceFromTrade(swInstrument, trades.Last());
        }

        private async Task OnAssetContextForMarkPrice(HyperLiquidAssetContextMessage assetContext)
        {
            UniqueExchangeSymbol ues = GetUESFromCoin(assetContext.Coin);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument? swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName + " when parsing AssetContext information.");
                return;
            }
            await UpdateMarkPriceFromAssetContext(swInstrument, assetContext.AssetContext);
        }

        private async Task OnBBOFeed(HyperLiquidBBO bbo)
        {
            UniqueExchangeSymbol ues = GetUESFromCoin(bbo.Coin);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument? swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName + " when parsing OrderBook information.");
                return;
            }

            await UpdateBBOsFromBBOFeed(swInstrument, bbo);
        }

        private async Task OnAssetContextForCCPs(HyperLiquidAssetContextMessage assetContext)
        {
            UniqueExchangeSymbol ues = GetUESFromCoin(assetContext.Coin);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument? swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName + " when parsing AssetContext information.");
                return;
            }
            await UpdateCurrencyConverterPrice(swInstrument, assetContext.AssetContext);

        }

        private async Task OnTradesFoCCPs(List<HyperLiquidTrade> trades)
        {
            string coin = trades.Last().Coin;
            UniqueExchangeSymbol ues = GetUESFromCoin(coin);
            if (ues.ExchangeInstrumentKind == WebService.Models.ExchangeInstrumentKind.USDCPerpetual)
            {
                ues = new UniqueExchangeSymbol(coin + "-" + CoinToQuote[coin], WebService.Models.ExchangeInstrumentKind.Spot);
            }
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument? swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + ExchangeName + " when parsing trade information.");
                return;
            }
            await UpdateCurrencyConverterPrice(swInstrument, trades.Last());
        }


        /// <summary>
        /// Collects the base and quote token names of every spot pair and each perp coin, plus
        /// "USDC" for perps, all keyed by upper-cased name. TryAdd keeps the first entry per key,
        /// and spot pairs are processed first, so a spot token's exchange casing wins over a perp
        /// coin with the same upper-cased name. The collected set replaces the published
        /// currencies.
        /// </summary>
        protected override async Task UpdateSWCurrencies()
        {
            SWConcDictionary<string, SWCurrency> currencies = new SWConcDictionary<string, SWCurrency>();

            foreach (var ei in this.HyperLiquidMarketDataProvider.SpotInstruments.Universe)
            {
                // First() throws if the token index is not in the token list. Unlike instrument
                // setup, nothing here catches it.
                HyperLiquidToken? details = this.HyperLiquidMarketDataProvider.SpotInstruments.Tokens.Where(x => x.Index == ei.Tokens[0]).Select(x => x).First();

                SWCurrency swc = new SWCurrency();
                swc.BobId = this.Id;
                swc.CurrencyExchange = details.Name;
                swc.CurrencySW = swc.CurrencyExchange.ToUpper();
                currencies.TryAdd(swc.CurrencySW, swc);

                SWCurrency swq = new SWCurrency();
                swq.BobId = this.Id;
                swq.CurrencyExchange = this.HyperLiquidMarketDataProvider.SpotInstruments.Tokens.Where(x => x.Index == ei.Tokens[1]).Select(x => x.Name).First();
                swq.CurrencySW = swq.CurrencyExchange.ToUpper();
                currencies.TryAdd(swq.CurrencySW, swq);
            }

            foreach (var ei in this.HyperLiquidMarketDataProvider.PerpInstruments.Values)
            {
                SWCurrency swc = new SWCurrency();
                swc.BobId = this.Id;
                swc.CurrencyExchange = ei.Name;
                swc.CurrencySW = swc.CurrencyExchange.ToUpper();
                currencies.TryAdd(swc.CurrencySW, swc);

                SWCurrency swq = new SWCurrency();
                swq.BobId = this.Id;
                swq.CurrencyExchange = "USDC";
                swq.CurrencySW = swq.CurrencyExchange.ToUpper();
                currencies.TryAdd(swq.CurrencySW, swq);
            }

            await UpdateSWCurrenciesToOnlyAndNotify(currencies);
        }

        /// <summary>
        /// Runs in a fixed order. It fetches all mids, reloads the comma-separated exclusion list
        /// from configuration and resets both exclusion sets. It then builds spot instruments, then
        /// perps, and publishes the new set. If reading the configuration throws, the error is
        /// logged and the previous exclusion sets remain in use. The coin mapping tables are never
        /// cleared here; perp setup only overwrites them by key.
        /// </summary>
        protected override async Task UpdateSWInstruments()
        {

            SWConcDictionary<string, SWInstrument> newSWInstruments = new SWConcDictionary<string, SWInstrument>();

            var mids = await HyperLiquidMarketDataProvider.GetAllMidPrices();

            try
            {
                // Split does not trim, so each configured name must match a token name exactly,
                // with no spaces around the commas.
                string[]? spotSymbolsToExcludeWithThisDerivativeAsReplacement = (await _exchangeServicePackage.SW_WebService.GetConfigValue(MITEVEX.Models.Constants.SWConstants.PersistedThirdPartyConfigKeys.HyperLiquidDropSpotSymbolUseDerivativeUnderlying))?.Split(",");
                if (spotSymbolsToExcludeWithThisDerivativeAsReplacement is null)
                {
                    spotSymbolsToExcludeWithThisDerivativeAsReplacement = [];
                }

                _spot_coins_names_for_exclusion.Clear();
                _spot_coins_token_ids_for_exclusion.Clear();
                foreach (var spotName in spotSymbolsToExcludeWithThisDerivativeAsReplacement)
                {
                    _spot_coins_names_for_exclusion.Add(spotName);
                }
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, nameof(UpdateSWInstruments));
            }
            await SetupSpotInstruments(newSWInstruments, mids);
            await SetupPerpInstruments(newSWInstruments, mids);
            await UpdateSWInstrumentsToOnlyAndNotify(newSWInstruments);
        }

        /// <summary>
        /// Builds one engine trade per exchange trade. _swTrades keeps only the latest trade per
        /// SymbolSW, while subscribers are notified once per trade in batch order.
        /// </summary>
        private async Task UpdateTrade(SWInstrument swInstrument, List<HyperLiquidTrade> trades)
        {
            foreach (var trade in trades)
            {
                SWTrade swTrade = new SWTrade();
                swTrade.BobId = this.Id;
                swTrade.ExchangeName = this.ExchangeName;
                swTrade.SymbolSW = swInstrument.SymbolSW;
                swTrade.SymbolExchange = trade.Coin;
                swTrade.DateTimeUTC = TimeUtils.DateTimeFromMilliseconds(trade.Time);
                // Side "B" maps to buy; any other value maps to sell.
                swTrade.BuySell = trade.Side == "B" ? BuySell.Buy : BuySell.Sell;
                swTrade.TradeID = trade.TradeId.ToString();
                swTrade.Price = trade.Price;
                swTrade.Volume = trade.Size;
                _swTrades.AddOrUpdate(swTrade.SymbolSW, swTrade, (key, oldValue) => swTrade);

                if (_swTradeSubscribers.TryGetValue(swInstrument.SymbolSW, out var swTradeSubscribers))
                {
                    await NotifyChanged(swTradeSubscribers, swTrade.GetDTO());
                }
            }
        }

        /// <summary>
        /// Gets or creates the metadatum for the symbol, updates the fields the asset context
        /// allows, then notifies subscribers with currency conversions.
        /// </summary>
        private async Task UpdateTradeMetadatum(SWInstrument swInstrument, HyperLiquidAssetContext assetContext)
        {
            if (!_swTradeMetadata.TryGetValue(swInstrument.SymbolSW, out SWTradeMetadatum? tradeMetadatum))
            {
                tradeMetadatum = new SWTradeMetadatum(ExchangeName, ExchangeSite, Id);
                tradeMetadatum.SymbolSW = swInstrument.SymbolSW;
                tradeMetadatum.SymbolExchange = swInstrument.SymbolExchange;
                _swTradeMetadata.TryAdd(tradeMetadatum.SymbolSW, tradeMetadatum);
            }

            if (assetContext.PreviousDayPrice != 0)
            {
                // Fractional 24-hour change; mark 105 with previous day 100 gives 0.05. A zero
                // previous-day price leaves the old value in place.
                tradeMetadatum.Change24Hr = assetContext.MarkPrice / assetContext.PreviousDayPrice - 1;
            }
            if (assetContext.MarkPrice != 0)
            {
                // Converts notional volume to base units; 1,000,000 notional at mark 50 gives
                // 20,000. A zero mark leaves the old value in place.
                tradeMetadatum.Volume24HrInDefaultCurrency = assetContext.DayNotionalVolume / assetContext.MarkPrice;
            }
            if (assetContext.Funding.HasValue)
            {
                tradeMetadatum.PredictedFundingRate = assetContext.Funding.Value;
                DateTime utcNow = Engine.Time.SWDateTime.UTCNow;
                // The predicted funding time is the next whole UTC hour, so 14:37 gives 15:00.
                // This matches the one-hour funding interval set on perps.
                tradeMetadatum.PredictedFundingTimeUTC = new DateTime(utcNow.Year, utcNow.Month, utcNow.Day, utcNow.Hour, 0, 0, DateTimeKind.Utc).AddHours(1);
                tradeMetadatum.PopulatePredictedAPR(swInstrument);
                tradeMetadatum.PopulatePredictedEIR(swInstrument);
            }
            if (assetContext.OpenInterest.HasValue)
            {
                tradeMetadatum.OpenInterestInDefaultCurrency = assetContext.OpenInterest.Value;
            }

            if (_swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW, out var tradeMetadataSubscribers))
            {
                await NotifyChangedForTradeMetadatumWithCurrencyConversions(tradeMetadataSubscribers, tradeMetadatum.GetDTO());
            }
        }

        private async Task UpdateTradeMetadatumFromCandle(SWInstrument swInstrument, HyperliquidCandleData candle)
        {
            if (!_swTradeMetadata.TryGetValue(swInstrument.SymbolSW, out SWTradeMetadatum? tradeMetadatum))
            {
                tradeMetadatum = new SWTradeMetadatum(ExchangeName, ExchangeSite, Id);
                tradeMetadatum.SymbolSW = swInstrument.SymbolSW;
                tradeMetadatum.SymbolExchange = swInstrument.SymbolExchange;
                _swTradeMetadata.TryAdd(tradeMetadatum.SymbolSW, tradeMetadatum);
            }

            // The single candle is merged into the rolling window first, so the high and low below
            // are taken over the whole window, including filled gaps.
            MergeCandles(swInstrument.SymbolSW, [candle]);

            if (_24HourMinuteCandles.TryGetValue(swInstrument.SymbolSW, out var tuple))
            {
                var candles = tuple.Item1;
                if (candles.Count > 0)
                {
                    tradeMetadatum.High24Hr = candles.ToList().Max(x => x.HighPrice);
                    tradeMetadatum.Low24Hr = candles.ToList().Min(x => x.LowPrice);
                }
            }

            if (_swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW, out var tradeMetadataSubscribers))
            {
                await NotifyChangedForTradeMetadatumWithCurrencyConversions(tradeMetadataSubscribers, tradeMetadatum.GetDTO());
            }
        }

        /// <summary>
        /// Merges the seeded list into the window, but takes the high and low from the given list
        /// only. The caller guarantees that list is non-empty.
        /// </summary>
        private async Task UpdateTradeMetadatumFromCandles(SWInstrument swInstrument, List<HyperliquidCandleData> candles)
        {
            if (!_swTradeMetadata.TryGetValue(swInstrument.SymbolSW, out SWTradeMetadatum? tradeMetadatum))
            {
                tradeMetadatum = new SWTradeMetadatum(ExchangeName, ExchangeSite, Id);
                tradeMetadatum.SymbolSW = swInstrument.SymbolSW;
                tradeMetadatum.SymbolExchange = swInstrument.SymbolExchange;
                _swTradeMetadata.TryAdd(tradeMetadatum.SymbolSW, tradeMetadatum);
            }

            MergeCandles(swInstrument.SymbolSW, candles);
            tradeMetadatum.High24Hr = candles.ToList().Max(x => x.HighPrice);
            tradeMetadatum.Low24Hr = candles.ToList().Min(x => x.LowPrice);

            if (_swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW, out var tradeMetadataSubscribers))
            {
                await NotifyChangedForTradeMetadatumWithCurrencyConversions(tradeMetadataSubscribers, tradeMetadatum.GetDTO());
            }
        }

        /// <summary>
        /// Adds candles to the symbol's one-minute window in OpenTime order. A gap of more than one
        /// minute is filled with flat zero-volume candles at the last close. A candle for the same
        /// minute as the newest one updates it in place. The window is then trimmed from the oldest
        /// end to 1440 entries.
        /// </summary>
        private void MergeCandles(string symbolSW, IEnumerable<HyperliquidCandleData> newCandles)
        {
            var (dq, lastCandle) = _24HourMinuteCandles.GetOrAdd(symbolSW, _ => (new ConcurrentQueue<HyperliquidCandleData>(), null));

            foreach (var newCandle in newCandles.OrderBy(x => x.OpenTime))
            {
                if (lastCandle != null)
                {
                    // OpenTime is in milliseconds. Integer division by 60,000 gives whole minutes;
                    // last 10:00 and new 10:03 give 3, so 10:01 and 10:02 are inserted.
                    var deltaMinutes = (newCandle.OpenTime - lastCandle.OpenTime) / 60_000;

                    // gap fill
                    if (deltaMinutes > 1)
                    {
                        for (int i = 1; i < deltaMinutes; i++)
                        {
                            var interpolatedOpenTime = lastCandle.OpenTime + i * 60_000L;
                            HyperliquidCandleData interpolatedCandle = new HyperliquidCandleData()
                            {
                                OpenTime = interpolatedOpenTime,
                                CloseTime = interpolatedOpenTime + 60_000 - 1,
                                OpenPrice = lastCandle.ClosePrice,
                                HighPrice = lastCandle.ClosePrice,
                                LowPrice = lastCandle.ClosePrice,
                                ClosePrice = lastCandle.ClosePrice,
                                Volume = 0
                            };

                            dq.Enqueue(interpolatedCandle);
                            lastCandle = interpolatedCandle;
                        }
                    }
                }

                if (lastCandle != null && lastCandle.OpenTime == newCandle.OpenTime)
                {
                    lastCandle.Update(newCandle);
                }
                else
                {
                    dq.Enqueue(newCandle);
                    lastCandle = newCandle;
                }
            }

            while (dq.Count > 1440)
            {
                dq.TryDequeue(out _);
            }

            // The dictionary value is a value tuple. The updated newest candle must be written
            // back, or the next merge would start from the old one.
            _24HourMinuteCandles[symbolSW] = (dq, lastCandle);
        }

        /// <summary>
        /// The price object is created and updated only while someone is subscribed to prices for
        /// the symbol.
        /// </summary>
        private async Task UpdateLastPriceFromTrade(SWInstrument swInstrument, HyperLiquidTrade trade)
        {
            if (_swPriceSubscribers.TryGetValue(swInstrument.SymbolSW, out var swPriceSubscribers))
            {
                if (!_swPrices.TryGetValue(swInstrument.SymbolSW, out SWPrice? swPrice))
                {
                    swPrice = new SWPrice(ExchangeName, ExchangeSite, Id);
                    swPrice.SymbolSW = swInstrument.SymbolSW;
                    _swPrices.TryAdd(swPrice.SymbolSW, swPrice);
                }

                swPrice.LastPrice = trade.Price;
                await NotifyChanged(swPriceSubscribers, swPrice);
            }
        }

        private async Task UpdateMidPriceFromMid(SWInstrument swInstrument, decimal midPrice)
        {
            if (!_swPrices.TryGetValue(swInstrument.SymbolSW, out SWPrice? swPrice))
            {
                swPrice = new SWPrice(ExchangeName, ExchangeSite, Id);
                swPrice.SymbolSW = swInstrument.SymbolSW;
                _swPrices.TryAdd(swPrice.SymbolSW, swPrice);
            }

            await Logger.LogDebugMessageOnce("swPrice.MidPrice = midPrice; is commented out");

            if (_swPriceSubscribers.TryGetValue(swInstrument.SymbolSW, out var swPriceSubscribers))
            {
                await NotifyChanged(swPriceSubscribers, swPrice);
            }
        }

        /// <summary>
        /// Writes the asset context's mark price and oracle price, the latter as IndexPrice. As
        /// with last price, this happens only while price subscribers exist.
        /// </summary>
        private async Task UpdateMarkPriceFromAssetContext(SWInstrument swInstrument, HyperLiquidAssetContext assetContext)
        {
            if (_swPriceSubscribers.TryGetValue(swInstrument.SymbolSW, out var swPriceSubscribers))
            {
                if (!_swPrices.TryGetValue(swInstrument.SymbolSW, out SWPrice? swPrice))
                {
                    swPrice = new SWPrice(ExchangeName, ExchangeSite, Id);
                    swPrice.SymbolSW = swInstrument.SymbolSW;
                    _swPrices.TryAdd(swPrice.SymbolSW, swPrice);
                }

                swPrice.MarkPrice = assetContext.MarkPrice;
                swPrice.IndexPrice = assetContext.OraclePrice;
                await NotifyChanged(swPriceSubscribers, swPrice);
            }
        }

        /// <summary>
        /// Creates the converter price on first trade. It sets LastPrice and notifies subscribers,
        /// without buffering, only when the price actually changed.
        /// </summary>
        private async Task UpdateCurrencyConverterPrice(SWInstrument swInstrument, HyperLiquidTrade trade)
        {
            if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out CurrencyConverterPrice? ccp))
            {
                ccp = new CurrencyConverterPrice();
                ccp.BobId = this.Id;
                ccp.SymbolSW = swInstrument.SymbolSW;
                ccp.BaseCurrency = swInstrument.BaseCurrency;
                ccp.QuoteCurrency = swInstrument.QuoteCurrency;
                _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccp);
            }

            if (ccp.LastPrice != trade.Price)
            {
                ccp.LastPrice = trade.Price;
                if (_currencyConverterSubscribers.TryGetValue(swInstrument.SymbolSW, out var ccpSubscribers))
                {
                    await NotifyChangedWithoutBuffers(ccpSubscribers, ccp);
                }
            }
        }

        /// <summary>
        /// An empty or null level list is ignored. Levels[0] supplies the bid and Levels[1] the
        /// offer, and a missing or null side keeps its previous value. Only prices are set, which
        /// is why SizeCurrencyType is None.
        /// </summary>
        private async Task UpdateBBOsFromBBOFeed(SWInstrument swInstrument, HyperLiquidBBO bboMessage)
        {
            if (bboMessage.Levels.IsNullOrEmpty())
            {
                return;
            }
            if (!_bbos.TryGetValue(swInstrument.SymbolSW, out BBO? bbo))
            {
                bbo = new BBO(ExchangeName, ExchangeSite, this.Id);
                bbo.SymbolExchange = swInstrument.SymbolExchange;
                bbo.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                bbo.SymbolSW = swInstrument.SymbolSW;
                bbo.SizeCurrencyType = MITEVEX.Models.EngineModels.CurrencyType.None;
                _bbos.TryAdd(bbo.SymbolSW, bbo);
            }


            bbo.DateTimeUTC = TimeUtils.DateTimeFromMilliseconds(bboMessage.Time);
            if (bboMessage.Levels.Count > 0 && bboMessage.Levels[0] is not null)
            {
                bbo.Bid = bboMessage.Levels[0].Price;
            }
            if (bboMessage.Levels.Count > 1 && bboMessage.Levels[1] is not null)
            {
                bbo.Offer = bboMessage.Levels[1].Price;
            }

            if (_bboSubscribers.TryGetValue(swInstrument.SymbolSW, out var bboSubscribers))
            {
                await NotifyChanged(bboSubscribers, bbo.GetDTO());
            }
        }

        /// <summary>
        /// Only updates a converter price that already exists; it never creates one and never
        /// notifies. Volume in base units is notional divided by mark, skipped when the mark is
        /// zero.
        /// </summary>
        private Task UpdateCurrencyConverterPrice(SWInstrument swInstrument, HyperLiquidAssetContext assetContext)
        {
            //BaseCurrency 24-Hour Volume.
            if (_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out CurrencyConverterPrice? ccp))
            {
                if (assetContext.MarkPrice != 0)
                {
                    ccp.BaseCurrency24HrVolume = assetContext.DayNotionalVolume / assetContext.MarkPrice;
                }
            }

            return Task.CompletedTask;
        }

        //History Methods.
        public async override Task<List<MarketCandleDTO>> GetMarketCandleHistory(string symbolSW, Interval interval, DateTime startDateTime, DateTime endDateTime)
        {

            if (!TryGetSWInstrumentInternal(symbolSW, out SWInstrument? swInstrument))
            {
                throw new Exception("Could not retrieve SWInstrument from symbolSW " + symbolSW + " on Exchange " + ExchangeName);
            }

            if (!_swIntervalToExchangeIntervalMapping.TryGetValue(interval, out string? exchangeInterval))
            {
                throw new Exception($"Interval {interval} not supported on HyperLiquid");
            }

            var fetchedCandles = await HyperLiquidMarketDataProvider.GetCandles(GetTrueSymbolExchange(swInstrument), startDateTime, endDateTime, exchangeInterval, interval);

            List<MarketCandleDTO> marketCandles = new List<MarketCandleDTO>(fetchedCandles.Count);

            foreach (var candle in fetchedCandles)
            {
                MarketCandleDTO marketCandle = CreateMarketCandleDto(swInstrument, interval);
                UpdateMarketCandle(candle, marketCandle);
                marketCandles.Add(marketCandle);
            }

            return marketCandles;
        }

        /// <summary>
        /// Perps only, and only when a nonzero funding interval is set. Results are converted with
        /// timestamps from milliseconds and returned newest first.
        /// </summary>
        public async override Task<List<SWHistoricalFundingRateDTO>> GetHistoricalFundingRates(string symbolSW, DateTime startDateTimeUtc, DateTime endDateTimeUtc)
        {
            if (!TryGetSWInstrumentInternal(symbolSW, out SWInstrument? swInstrument))
            {
                throw new Exception("Could not retrieve SWInstrument from symbolSW " + symbolSW + " on Exchange " + ExchangeName);
            }
            if (swInstrument.InstrumentKind != InstrumentKind.Perp)
            {
                throw new Exception($"Cannot request funding history for a symbol of type {swInstrument.InstrumentKind}.");
            }
            if (swInstrument.FundingIntervalInMinutes is null || swInstrument.FundingIntervalInMinutes == 0)
            {
                throw new Exception($"The FundingIntervalInMinutes for a perp is not set correctly for {swInstrument.SymbolSW} on {ExchangeName} bob. Devs investigate.");
            }

            var fundingHistory = await HyperLiquidMarketDataProvider.GetHistoricalFundingRates(GetTrueSymbolExchange(swInstrument), startDateTimeUtc, endDateTimeUtc);

            List<SWHistoricalFundingRateDTO> allFundingRates = new List<SWHistoricalFundingRateDTO>(fundingHistory.Count);

            foreach (var funding in fundingHistory)
            {
                allFundingRates.Add(CreateHistoricalFundingRateDTO(swInstrument, funding.FundingRate, TimeUtils.DateTimeFromMilliseconds(funding.Time)));
            }

            return allFundingRates.OrderByDescending(x => x.TimestampUTC).ToList();
        }

        /// <summary>
        /// Fetches the order book over REST, already packaged as a BBO, and sends it through the
        /// same callback as the socket feed.
        /// </summary>
        protected override async Task ForceBBOUpdateViaRest_Internal(SWInstrument swInstrument)
        {
            var bbo = await this.HyperLiquidMarketDataProvider.GetOrderbookPackagedAsBBO(GetTrueSymbolExchange(swInstrument));
            await OnBBOFeed(bbo);
        }

        /// <summary>
        /// Null prices or volume become 0 in the engine candle.
        /// </summary>
        private void UpdateMarketCandle(HyperliquidCandleData hlCandle, IMarketCandle marketCandle)
        {
            marketCandle.StartDateTimeUTC = TimeUtils.DateTimeFromMilliseconds(hlCandle.OpenTime);
            marketCandle.Open = hlCandle.OpenPrice.GetValueOrDefault();
            marketCandle.High = hlCandle.HighPrice.GetValueOrDefault();
            marketCandle.Low = hlCandle.LowPrice.GetValueOrDefault();
            marketCandle.Close = hlCandle.ClosePrice.GetValueOrDefault();
            marketCandle.Volume = hlCandle.Volume.GetValueOrDefault();
        }

        /// <summary>
        /// Copies the perp's exchange symbol and currencies into a spot-kind instrument. It is
        /// marked not tradeable and flagged for currency conversion; GetTrueSymbolExchange then
        /// routes it to the perp's coin feeds.
        /// </summary>
        private SWInstrument CreateSpecialinstrumentForDerivativeWithoutUnderlyingSpotCurrency(SWInstrument ei)
        {
            SWInstrument swi = new SWInstrument();
            swi.BobId = this.Id;
            swi.ExchangeName = ExchangeName;
            swi.ExchangeSite = ExchangeSite;
            swi.SymbolExchange = ei.SymbolExchange;
            swi.ExchangeInstrumentKind = WebService.Models.ExchangeInstrumentKind.Spot;
            swi.InstrumentKind = InstrumentKind.Spot;
            swi.BaseCurrency = ei.BaseCurrency.ToUpper();
            swi.QuoteCurrency = ei.QuoteCurrency;
            SetSymbolSW(swi);
            swi.SWInstrumentTradeable = false;
            swi.DerivativeUnderlyingForCurrencyConversion = true;

            return swi;
        }

        /// <summary>
        /// Turns a coin string from a message into an instrument key in three steps. First, an "@"
        /// id with a universe mapping becomes spot under the mapped symbol. Next, any string
        /// containing "/" is spot as is. Finally, a coin in CoinToSymbolExchange is a USDC
        /// perpetual. Anything else throws, including an "@" id with no mapping.
        /// </summary>
        public UniqueExchangeSymbol GetUESFromCoin(string coin)
        {
            // If we are dealing with a spot symbol only by its token id, we account for this now.
            if (coin.StartsWith("@") && this.HyperLiquidMarketDataProvider.SpotUniverseToTokenMapping.TryGetValue(coin, out string? symbol))
            {
                return new UniqueExchangeSymbol(symbol, WebService.Models.ExchangeInstrumentKind.Spot);
            }
            else if (coin.Contains("/"))// For a spot asset, like PURR/USDC.
            {
                return new UniqueExchangeSymbol(coin, WebService.Models.ExchangeInstrumentKind.Spot);
            }
            // Otherwise we are dealing with a perp.
            else if (this.CoinToSymbolExchange.TryGetValue(coin, out string? symbolExchange))
            {
                return new UniqueExchangeSymbol(symbolExchange, WebService.Models.ExchangeInstrumentKind.USDCPerpetual);
            }

            throw new Exception("Missing mapping in CoinToSymbolExchange for coin: " + coin);
        }

        /// <summary>
        /// Same spot tests as GetUESFromCoin, but never throws: anything not recognised as spot is
        /// reported as a perpetual.
        /// </summary>
        public WebService.Models.ExchangeInstrumentKind GetExchangeInstrumentFromCoin(string coin)
        {
            if (coin.StartsWith("@") && this.HyperLiquidMarketDataProvider.SpotUniverseToTokenMapping.TryGetValue(coin, out string? symbol))
            {
                return WebService.Models.ExchangeInstrumentKind.Spot;
            }
            else if (coin.Contains("/"))// For a spot asset, like PURR/USDC.
            {
                return WebService.Models.ExchangeInstrumentKind.Spot;
            }
            else
            {
                return WebService.Models.ExchangeInstrumentKind.USDCPerpetual;
            }
        }

        public string GetTrueSymbolExchange(MITEVEX.Models.DTO.Public.ISWInstrument swi)
        {
            if (swi.ExchangeInstrumentKind == WebService.Models.ExchangeInstrumentKind.Spot && this.HyperLiquidMarketDataProvider.SpotTokensToUniverseMapping.TryGetValue(swi.SymbolExchange, out string? spotId))
            {
                return spotId;
            }
            else if (swi.ExchangeInstrumentKind == WebService.Models.ExchangeInstrumentKind.Spot && !swi.DerivativeUnderlyingForCurrencyConversion)
            {
                return swi.SymbolExchange;
            }
            else if (_upperCaseToLowerCaseMapping.TryGetValue(swi.BaseCurrency, out string? lowerCaseSymbol))
            {
                return lowerCaseSymbol;
            }
            return swi.BaseCurrency;
        }

        /// <summary>
        /// Derives a price tick from the instrument kind, its size decimals and a reference price.
        /// Example: a perp with SzDecimals 2 at 45000 gets decimals 4 and step 0.0001. Exponent 4
        /// gives scale 10000, the five-significant-figure floor raises the step to 1, and the
        /// result is 1.
        /// </summary>
        public static decimal GetPriceStepSize(WebService.Models.ExchangeInstrumentKind eik, int szDecimals, decimal price)
        {
            List<decimal> oomStep = new List<decimal>
            {
                (decimal)0.1,
                decimal.One,
                new decimal(10),
                new decimal(100),
                new decimal(1000),
                new decimal(10000),
                new decimal(100000),
                new decimal(1000000),
                new decimal(10000000)
            };

            // A price within 30 percent of a power of ten is raised to 1.3 times it, so 0.95
            // counts as 1.3 with exponent 0 rather than -1. Prices between 1.3 and 7 times a power
            // of ten keep their value.
            foreach (decimal m in oomStep)
            {
                if (price > (decimal)0.7 * m && price < (decimal)1.3 * m)
                {
                    price = (decimal)1.3 * m;
                    break;
                }
            }

            int maxDecimals = eik == WebService.Models.ExchangeInstrumentKind.USDCPerpetual ? MAX_DECIMALS_PERPS : MAX_DECIMALS_SPOT; // quote currency usd always is 6
            // Decimals never go below zero, so SzDecimals larger than the cap gives a base step of
            // 1.
            int decimals = Math.Max(0, maxDecimals - szDecimals); // hyperliquid back end logic

            decimal step = (decimal)Math.Pow(10, -decimals); // exchange observation.


            // The hyperliquid API / function attempts to defend against having too many significant figures, but it doesn't
            // have a guard against setting the price step size so deep that it truncates orders.
            int priceExponent = price == 0 ? 0 : (int)Math.Floor(Math.Log10((double)Math.Abs(price)));
            decimal scale = (decimal)Math.Pow(10, priceExponent);

            const decimal ORDER_OF_MAGNITUDE_ADJ = 10000;// will give us 5 sig. fig of tick size adj from price.
            decimal minStep = step;

            if (priceExponent > 0)
            {
                // For prices of 10 and above, the step is raised to at least one ten-thousandth of
                // the price's power of ten, which keeps about five significant figures.
                minStep = Math.Max(step, scale / ORDER_OF_MAGNITUDE_ADJ);
            }
            else if (priceExponent < 0)
            {
                // For prices below 1, the step is capped at the price's own power of ten.
                minStep = Math.Min(step, scale);
            }
            // this just implements the guard against too many sig figs that the api uses.
            decimal maxStepForSafety = scale / (decimal)Math.Pow(10, 4);
            // Example: spot SzDecimals 0 at 0.95 (treated as 1.3) has decimals 8, step 1e-8 and
            // scale 1. This floor lifts the step to 0.0001, which is the result.
            if (minStep < maxStepForSafety)
            {
                minStep = maxStepForSafety;
            }
            // this guards against setting the tick size so deep that the base unit is smaller than a currency conversion unit.
            if (-(int)Math.Floor(Math.Log10((double)minStep)) > decimals)
            {
                minStep = (decimal)Math.Pow(10, -decimals);
            }

            // The tick is never larger than 1.
            return Math.Min(minStep, decimal.One);

        }

        /// <summary>
        /// After the first non-zero digit following the first '.', every '0' becomes '1'; "0.0102"
        /// becomes "0.0112". Leading zeros after the point stay, and input without a '.' is
        /// returned unchanged.
        /// </summary>
        public static string ReplaceZerosAfterDecimal(string input)
        {
            if (!input.Contains('.'))
            {
                return input;
            }

            char[] chars = input.ToCharArray();
            int decimalIndex = input.IndexOf('.');

            bool nonZeroEncountered = false;

            for (int i = decimalIndex + 1; i < chars.Length; i++)
            {
                if (!nonZeroEncountered && chars[i] != '0')
                {
                    nonZeroEncountered = true;
                }
                else if (nonZeroEncountered && chars[i] == '0')
                {
                    chars[i] = '1';
                }
            }


            return new string(chars);
        }

        /// <summary>
        /// Mirror of the method above for the integer part. Scanning leftward from the '.', zeros
        /// after the first non-zero digit become '1'; "1020.5" becomes "1120.5". Input without a
        /// '.' is returned unchanged.
        /// </summary>
        public static string ReplaceZerosBeforeDecimal(string input)
        {
            if (!input.Contains('.'))
            {
                return input;
            }

            char[] chars = input.ToCharArray();
            int decimalIndex = input.IndexOf('.');

            bool nonZeroEncountered = false;

            for (int i = decimalIndex - 1; i >= 0; i--)
            {
                if (!nonZeroEncountered && chars[i] != '0')
                {
                    nonZeroEncountered = true;
                }
                else if (nonZeroEncountered && chars[i] == '0')
                {
                    chars[i] = '1';
                }
            }

            return new string(chars);
        }

        /// <summary>
        /// Thresholds are inclusive: leverage 25 or more gives 15,000,000, 20 to below 25 gives
        /// 5,000,000, 10 to below 20 gives 2,000,000, and anything lower gives 500,000.
        /// </summary>
        public static decimal GetMaxAllowedMarketSize(decimal maxLeverage)
        {
            if (maxLeverage >= 25)
            {
                return 15_000_000;
            }
            else if (maxLeverage >= 20)
            {
                return 5_000_000;
            }
            else if (maxLeverage >= 10)
            {
                return 2_000_000;
            }
            else
            {
                return 500_000;
            }
        }


        /// <summary>
        /// Every instrument gets the same list; the instrument argument is ignored.
        /// </summary>
        public override List<Interval> GetSupportedCandleIntervals(MITEVEX.Models.DTO.Public.ISWInstrument _)
        {
            return _swIntervalToExchangeIntervalMapping.Keys.ToList();
        }

        internal override bool TryGetExchangeSpecificCandleIntervalForSocketSubscription(Interval interval, SWInstrument instrument, [NotNullWhen(true)] out string? exchangeSpecificInterval)
        {
            return _swIntervalToExchangeIntervalMapping.TryGetValue(interval, out exchangeSpecificInterval);
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so this must run only once per instance. The
        /// reverse map is built from the forward one, so both stay consistent.
        /// </summary>
        protected override void PopulateCandleIntervalMappings()
        {
            _exchangeIntervalToSWIntervalMapping.Add("1m", Interval.OneMinute);
            _exchangeIntervalToSWIntervalMapping.Add("3m", Interval.ThreeMinute);
            _exchangeIntervalToSWIntervalMapping.Add("5m", Interval.FiveMinute);
            _exchangeIntervalToSWIntervalMapping.Add("15m", Interval.FifteenMinute);
            _exchangeIntervalToSWIntervalMapping.Add("30m", Interval.ThirtyMinute);
            _exchangeIntervalToSWIntervalMapping.Add("1h", Interval.OneHour);
            _exchangeIntervalToSWIntervalMapping.Add("2h", Interval.TwoHours);
            _exchangeIntervalToSWIntervalMapping.Add("4h", Interval.FourHours);
            _exchangeIntervalToSWIntervalMapping.Add("8h", Interval.EightHours);
            _exchangeIntervalToSWIntervalMapping.Add("12h", Interval.TwelveHours);
            _exchangeIntervalToSWIntervalMapping.Add("1d", Interval.OneDay);
            _exchangeIntervalToSWIntervalMapping.Add("3d", Interval.ThreeDays);
            _exchangeIntervalToSWIntervalMapping.Add("1w", Interval.OneWeek);
            _exchangeIntervalToSWIntervalMapping.Add("1M", Interval.OneMonth);

            foreach (var keyVal in _exchangeIntervalToSWIntervalMapping)
            {
                _swIntervalToExchangeIntervalMapping.Add(keyVal.Value, keyVal.Key);
            }
        }

        /// <summary>
        /// Display currencies default to the instrument's own base and quote. For a dex perp whose
        /// base has the form "X:Y", the part after the colon is shown. If the display base has a
        /// casing entry whose exchange name starts with lowercase "k", the first character is
        /// dropped and the multiplier becomes 1000. For example, coin "kABC" has base "KABC" and
        /// shows "ABC" times 1000. Info is logged only when the caller passes logMessage, which
        /// perp setup does not.
        /// </summary>
        protected override async Task SetDerivativeDisplayBaseCurrency(SWConcDictionary<string,SWInstrument> newSWInstruments, SWInstrument deriv, bool logMessage = false)
        {
            deriv.SWDisplayBaseCurrency = deriv.BaseCurrency;
            deriv.SWDisplayQuoteCurrency = deriv.QuoteCurrency;


            if (!string.IsNullOrEmpty(this.HyperLiquidMarketDataProvider.GetDexNameFromSymbolExchange(deriv.SymbolExchange)))
            {
                var split = deriv.BaseCurrency.Split(':');
                if (split.Length == 2)
                {
                    deriv.SWDisplayBaseCurrency = split[1];
                }
            }

            if (_upperCaseToLowerCaseMapping.TryGetValue(deriv.SWDisplayBaseCurrency, out string? exchangeSymbol)) // Two possibilities : k Mapping or Normal Name
            {
                string multiplierPrefix = "k";
                int multiplierForDisplay = 1000;
                string unscaledBaseCurrency = deriv.SWDisplayBaseCurrency.Substring(1);

                if (exchangeSymbol.StartsWith(multiplierPrefix))
                {
                    deriv.SWDisplayBaseCurrency = unscaledBaseCurrency;
                    deriv.SWDisplayMultiplier = multiplierForDisplay;
                    deriv.SWDisplayQuoteCurrency = deriv.QuoteCurrency;

                    // Records the stripped name for the original base currency. TryAdd keeps the
                    // first mapping if the method runs again for the same base.
                    BaseToDisplayBaseCurrencyMapping.TryAdd(deriv.BaseCurrency, unscaledBaseCurrency);

                    if (logMessage)
                    {
                        await Logger.LogInfoMessageOnce($"---------- Set derivative base currency for display to {unscaledBaseCurrency} for {deriv.SymbolSW} on {ExchangeName}");
                    }
                }
                else
                {
                    // A mixed-case coin without the "k" prefix keeps its upper-cased display name
                    // and multiplier; only a debug message is logged.
                    await Logger.LogDebugMessageOnce($"Encountered mapped base currency {deriv.BaseCurrency} on {ExchangeName} without a multiplier. Might be a symbol that includes lowercase and doesn't need a multiplier");
                }
            }
        }
    }
}
