/*
 * Adapts Bitget public market data to the engine's common models. It builds currencies and
 * instruments from the provider's spot and derivative symbol lists, and routes subscriptions for
 * prices, BBOs, trade metadata, trades, candles and full order books to the matching provider
 * stream. Each pushed or fetched message is matched back to an instrument by exchange symbol and
 * instrument kind, then written into shared per-symbol caches that are sent on to subscribers, so
 * instruments must exist before streams deliver data. Full order books are created on subscribe,
 * rebuilt from snapshot messages and then patched by updates whose sequence numbers are checked
 * against per-symbol state; any break triggers a refresh through the provider. REST paths fetch
 * candle history, funding history and tickers for currency conversion, and candle intervals are
 * translated through two pairs of lookup tables filled by the interval-mapping method.
 */
using ConcurrentCollections;
using Microsoft.IdentityModel.Tokens;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.EngineModels.Public;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    /// <summary>
    /// Every handler here resolves its instrument through
    /// GetSWInstrumentFromUniqueExchangeSymbolInternal, and the caches it writes (_bbos, _swPrices,
    /// _fullOrderBooks, _swTradeMetadata and the rest) are keyed by SymbolSW. The symbol that
    /// SetSymbolSW assigns is therefore the join between exchange messages and subscribers.
    /// </summary>
    public class BitgetBob : Bob
    {
        /// <summary>
        /// Casts the provider handed to the base constructor on every access; a provider of any
        /// other type makes each use throw InvalidCastException.
        /// </summary>
        private BitgetMarketDataProvider BitgetMarketDataProvider => (BitgetMarketDataProvider)MarketDataProvider;
        /// <summary>
        /// Per-SymbolSW sequence state for full order books: the last applied seq and whether the
        /// next update is the first after a snapshot. An entry is written on each accepted snapshot
        /// and removed on unsubscribe, on a reset or on any failed check, so a missing entry means
        /// updates are refused until the next snapshot.
        /// </summary>
        private SWConcDictionary<string, OrderBookSeqState> _orderBookSeqStates = new SWConcDictionary<string, OrderBookSeqState>();

        /// <summary>
        /// Spot REST candle names such as 1min or 1day mapped to engine intervals, with the reverse
        /// map in the next field; both are filled in PopulateCandleIntervalMappings.
        /// </summary>
        Dictionary<string, Interval> _spotRestExchangeIntervalToSWIntervalMapping = new Dictionary<string, Interval>();
        Dictionary<Interval, string> _spotRestSwIntervalToExchangeIntervalMapping = new Dictionary<Interval, string>();

        /// <summary>
        /// Socket-style candle names such as 1m or 1H, used for every socket candle channel and for
        /// derivative REST requests; the reverse map also drives GetSupportedCandleIntervals. Keys
        /// are case-sensitive, so 1m is a minute and 1M a month.
        /// </summary>
        Dictionary<string, Interval> _otherExchangeIntervalToSWIntervalMapping = new Dictionary<string, Interval>();
        Dictionary<Interval, string> _otherSwIntervalToExchangeIntervalMapping = new Dictionary<Interval, string>();


        /// <summary>
        /// TryAdd leaves any entry already stored under 1M unchanged.
        /// </summary>
        public BitgetBob(int id, MarketDataProviderBase marketDataProvider, ExchangeServicePackage exchangeServicePackage) : base(id, marketDataProvider, exchangeServicePackage)
        {
            //Add multiplyPrefix for series 1M candles request with multiplyPrefix = 1000000
            MultiplierPrefixesForDisplay.TryAdd("1M", 1000000);
        }

        /// <summary>
        /// Fetches spot and USDT-Futures tickers over REST, passes each through
        /// TryParseCurrencyConverterPrice and collects the non-null results as DTOs. The parse step
        /// also creates or updates entries in the shared _currencyConverterPrices cache, so this
        /// call refreshes that cache as a side effect. Tickers without a known instrument, or whose
        /// instrument is neither tradeable nor a conversion underlying, are left out of the result.
        /// </summary>
        public override async Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping()
        {
            // Both requests pass an empty symbol list and run one after the other; if the first
            // throws, the second is never sent and no list is returned.
            List<Bitget_Ticker> tickers = await BitgetMarketDataProvider.GetSpotTickers(new List<string>());
            List<Bitget_Ticker> USDTFuturesTickers = await BitgetMarketDataProvider.GetDerivativeTickers(new List<string>(), "USDT-Futures");

            List<CurrencyConverterPriceDTO> prices = new List<CurrencyConverterPriceDTO>();

            // Tickers are parsed one at a time in list order, each await finishing before the next
            // starts.
            foreach (Bitget_Ticker ticker in tickers)
            {
                CurrencyConverterPrice? price = await TryParseCurrencyConverterPrice(ticker, ExchangeInstrumentKind.Spot);

                if (price != null)
                {
                    prices.Add(price.GetDTO());
                }
            }
            foreach (Bitget_Ticker ticker in USDTFuturesTickers)
            {
                CurrencyConverterPrice? price = await TryParseCurrencyConverterPrice(ticker, ExchangeInstrumentKind.Spot);

                if (price != null)
                {
                    prices.Add(price.GetDTO());
                }
            }


            return prices;
        }

        /// <summary>
        /// Rebuilds the full price list on every call, which costs two REST requests, then returns
        /// the first DTO whose SymbolSW matches exactly, or null when none does.
        /// </summary>
        public override async Task<CurrencyConverterPriceDTO?> GetCurrencyConverterPrice(string symbolSW)
        {
            List<CurrencyConverterPriceDTO> prices = await TryGetAllCurrencyConverterPricesForVolumeMapping();

            return prices.FirstOrDefault(x => x.SymbolSW == symbolSW);
        }
        /// <summary>
        /// Returns the cached CurrencyConverterPrice for the ticker's instrument, creating it on
        /// first sight, with last price and 24h base volume copied from the ticker. Returns null
        /// when the symbol has no instrument or the instrument is not usable for conversion.
        /// </summary>
        private async Task<CurrencyConverterPrice?> TryParseCurrencyConverterPrice(Bitget_Ticker ticker, ExchangeInstrumentKind exchangeInstrumentKind)
        {
            CurrencyConverterPrice? ccp = null;

            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(ticker.Symbol, exchangeInstrumentKind);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                // Unknown spot symbols starting with an upper-case R return null without logging;
                // every other unknown symbol logs the warning below.
                if (ues.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot && ues.SymbolExchange.StartsWith("R"))
                {
                    //Possibly tokenized stocks, skip
                    return ccp;
                }

                // The once-variant logs each distinct text a single time, so a symbol that keeps
                // appearing does not flood the log.
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol "
                    + ues + " on Exchange " + this.ExchangeName.ToString() + ". CurrencyConverterPrices might not be available for this instrument.");

                //Just return out, since ticker.Symbol might be missing. This happened for one symbol and ConcDict might throw an error.
                return ccp;
            }

            // Instruments that are neither tradeable nor conversion-only specials are dropped; a
            // conversion special, untradeable but with DerivativeUnderlyingForCurrencyConversion
            // set, passes this check.
            if (!swInstrument.SWInstrumentTradeable && !swInstrument.DerivativeUnderlyingForCurrencyConversion)
            {
                return ccp;
            }

            // The cache entry is created once per SymbolSW and then changed in place, so later
            // calls and the stream handler UpdateCurrencyConverterPrice all work on the same
            // object.
            if (!this._currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out ccp))
            {
                ccp = new CurrencyConverterPrice();

                ccp.BobId = this.Id;
                ccp.BaseCurrency = swInstrument.BaseCurrency;
                ccp.QuoteCurrency = swInstrument.QuoteCurrency;
                ccp.SymbolSW = swInstrument.SymbolSW;
                this._currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccp);
            }

            // Null ticker fields leave the previous cached value in place, so an entry can still
            // carry a price from an earlier ticker.
            if (ticker.LastPrice != null)
            {
                ccp.LastPrice = ticker.LastPrice.Value;
            }
            if (ticker.BaseVolume != null)
            {
                ccp.BaseCurrency24HrVolume = ticker.BaseVolume;
            }
            return ccp;
        }


        /// <summary>
        /// Collects upper-cased base and quote currencies of online spot symbols and normal-status
        /// derivatives into a fresh dictionary, then hands it to UpdateSWCurrenciesToOnlyAndNotify.
        /// Keys are the upper-case code, so a coin used by many instruments is stored once; TryAdd
        /// keeps the first SWCurrency and drops later duplicates.
        /// </summary>
        protected override async Task UpdateSWCurrencies()
        {
            SWConcDictionary<string, SWCurrency> newSWCurrencies = new SWConcDictionary<string, SWCurrency>();

            //Add Spot instrument tokens (baseCoin and quoteCoin)
            foreach (Bitget_Spot_Symbol i in BitgetMarketDataProvider.SpotInstruments.Values)
            {
                // The comparison is case-insensitive through ToLower; a null Status yields null
                // and the symbol is skipped.
                if (i.Status?.ToLower() == "online") // Taken from sample because wsInstrument.Status might be missing
                {
                    // Base Token
                    SWCurrency baseC = new SWCurrency();
                    baseC.BobId = this.Id;
                    baseC.CurrencyExchange = i.BaseCoin;
                    // Upper-casing the exchange code gives the engine code, e.g. usdt becomes
                    // USDT, while CurrencyExchange keeps the exchange's spelling.
                    baseC.CurrencySW = baseC.CurrencyExchange.ToUpper();
                    newSWCurrencies.TryAdd(baseC.CurrencySW, baseC);

                    // Quote Token
                    SWCurrency quoteC = new SWCurrency();
                    quoteC.BobId = this.Id;
                    quoteC.CurrencyExchange = i.QuoteCoin;
                    quoteC.CurrencySW = quoteC.CurrencyExchange.ToUpper();
                    newSWCurrencies.TryAdd(quoteC.CurrencySW, quoteC);
                }
            }

            //Add Derivative instrument tokens
            foreach (Bitget_Derivative_Symbol i in BitgetMarketDataProvider.DerivativeInstruments.Values)
            {
                // Derivatives are filtered on SymbolStatus with the value normal, not on the spot
                // value online.
                if (i.SymbolStatus?.ToLower() == "normal") // Taken from sample because wsInstrument.Status might be missing
                {
                    // Base Token
                    SWCurrency baseC = new SWCurrency();
                    baseC.BobId = this.Id;
                    baseC.CurrencyExchange = i.BaseCoin;
                    baseC.CurrencySW = baseC.CurrencyExchange.ToUpper();
                    newSWCurrencies.TryAdd(baseC.CurrencySW, baseC);

                    // Quote / Settlement Token
                    SWCurrency quoteC = new SWCurrency();
                    quoteC.BobId = this.Id;

                    // The settlement coin is the first entry of SupportMarginCoins; with no
                    // entries, CurrencyExchange is not assigned in this block.
                    if (!i.SupportMarginCoins.IsNullOrEmpty())
                    {
                        quoteC.CurrencyExchange = i.SupportMarginCoins.First();
                    }

                    quoteC.CurrencySW = quoteC.CurrencyExchange.ToUpper();
                    newSWCurrencies.TryAdd(quoteC.CurrencySW, quoteC);
                }
            }

            // Currencies that only appear on offline or non-normal symbols are absent from the set
            // handed over here.
            await this.UpdateSWCurrenciesToOnlyAndNotify(newSWCurrencies);
        }


        /// <summary>
        /// Builds the full instrument set from the provider's symbol caches: spot symbols first,
        /// then derivatives, each symbol in its own try block so one bad entry is logged and
        /// skipped without stopping the rest. Spot must come first because the derivative loop
        /// reads newSWInstruments both for display base currency and to decide whether a
        /// conversion-only spot pair is needed. The finished dictionary goes to
        /// UpdateSWInstrumentsToOnlyAndNotify once both loops are done.
        /// </summary>
        protected override async Task UpdateSWInstruments()
        {
            SWConcDictionary<string, SWInstrument> newSWInstruments = new SWConcDictionary<string, SWInstrument>();

            // Add Spot instruments
            foreach (Bitget_Spot_Symbol i in BitgetMarketDataProvider.SpotInstruments.Values)
            {
                try
                {
                    // Base coins starting with a lower-case r are skipped with a one-time warning
                    // and never become instruments.
                    if (i.BaseCoin.StartsWith("r"))
                    {
                        await Logger.LogWarningMessageOnce("Sandwich does not yet support tokenized stock trading (Bitget Stocks 2.0). Please contact support if you would like to see this feature added.");
                        continue;
                    }

                    var si = new SWInstrument();
                    si.BobId = this.Id;
                    si.ExchangeName = ExchangeName.Bitget;
                    si.ExchangeTradingView = si.ExchangeName.ToString().ToUpper();
                    si.ExchangeSite = this.BitgetMarketDataProvider.ExchangeSite;
                    si.SymbolExchange = i.Symbol;
                    si.SymbolTradingView = i.Symbol;
                    si.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
                    si.InstrumentKind = InstrumentKind.Spot;
                    // Non-alphanumeric characters are stripped from the TradingView symbol, so a
                    // symbol written with an underscore or dash loses it while letters and digits
                    // stay.
                    si.SymbolTradingView = System.Text.RegularExpressions.Regex.Replace(si.SymbolTradingView, "[^a-zA-Z0-9]", "");
                    si.BaseCurrency = i.BaseCoin;
                    si.QuoteCurrency = i.QuoteCoin;
                    // SetSymbolSW runs after base and quote currencies are set and before the
                    // instrument is keyed by SymbolSW further down.
                    this.SetSymbolSW(si);

                    // Symbols that are not online are still built and added; only this flag
                    // differs.
                    si.SWInstrumentTradeable = i.Status?.ToLower() == "online";
                    si.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;

                    // The step is only set further down, so one step is taken from the precision
                    // here: a zero minimum with precision 4 gives 0.0001.
                    if (i.MinTradeAmount == 0.0m)
                    {
                        // A null QuantityPrecision leaves MinQuantity null in this branch.
                        si.MinQuantity = i.QuantityPrecision is null ? null : (decimal)Math.Pow(10, -(double)i.QuantityPrecision);
                    }
                    else
                    {
                        si.MinQuantity = i.MinTradeAmount;
                    }

                    si.MaxQuantityLimit = i.MaxTradeAmount;
                    si.MaxQuantityMarket = i.MaxTradeAmount;
                    // Buys are flagged as possibly filling a quantity different from the one
                    // submitted; sells keep the default.
                    si.ExecutedQuantityMayDifferFromSubmittedQuantityBuy = true;

                    // Each step size is ten to the minus precision, e.g. PricePrecision 2 gives
                    // 0.01 and QuotePrecision 6 gives 0.000001; a null precision leaves that step
                    // at its default. The double result of Math.Pow is cast to decimal.
                    if (i.QuantityPrecision is not null)
                        si.QuantityStepSize = (decimal)Math.Pow(10, -(double)i.QuantityPrecision);

                    if (i.PricePrecision is not null)
                        si.PriceStepSize = (decimal)Math.Pow(10, -(double)i.PricePrecision);

                    if (i.QuotePrecision is not null)
                        si.ValueStepSize = (decimal)Math.Pow(10, -(double)i.QuotePrecision);

                    // Price bands around the reference price: if the ratio times the adjustment is
                    // 0.05, bids may reach 1.05 times and asks 0.95 times the reference.
                    // Derivatives use the same formula further down.
                    si.BidPriceLimitMultiplierUp = 1.0m + (i.BuyLimitPriceRatio * EngineStatics.CustomAdjustmentForUnknownPremiumOrReferencePrice);
                    si.AskPriceLimitMultiplierDown = 1.0m - (i.SellLimitPriceRatio * EngineStatics.CustomAdjustmentForUnknownPremiumOrReferencePrice);

                    si.MarketOrdersSupported = true;
                    // The minimum order value comes from MinTradeUSDT and is always labelled USDT,
                    // whatever the symbol's quote coin.
                    si.MinValue = i.MinTradeUSDT;
                    si.MinValueCurrency = "USDT";
                    si.PostOnlySupported = true;
                    si.SupportedTimeInForce.Add(TimeInForce.FOK);
                    si.SupportedTimeInForce.Add(TimeInForce.IOC);
                    si.SupportedTimeInForce.Add(TimeInForce.GTC);

                    //Set display currencies and multiplier
                    this.SetDisplayCurrenciesAndMultiplier(si, si.BaseCurrency, si.QuoteCurrency);

                    // TryAdd keeps the first instrument for a SymbolSW; a later duplicate is
                    // logged once and dropped.
                    if (!newSWInstruments.TryAdd(si.SymbolSW, si))
                    {
                        await Logger.LogWarningMessageOnce("There is a duplicate symbolSW " + si.SymbolSW + " in BitgetBob for a spot instrument. You might want to look at how to ensure uniqueness for symbolSW.");
                    }
                }

                catch (Exception ex)
                {
                    // The exception text goes to the debug log and a warning is logged once; the
                    // symbol is simply left out of the new set.
                    await Logger.LogDebugMessageOnce(ex.Message);
                    await Logger.LogWarningMessageOnce($"Could not create SWInstrument for {i.Symbol} on {ExchangeName}. Any data associated with this instrument will be unavailable");
                }
            }

            // Add Derivative instruments (Do not add invalid SWInstruments to the dict)
            foreach (Bitget_Derivative_Symbol i in BitgetMarketDataProvider.DerivativeInstruments.Values)
            {
                try
                {
                    // Each derivative is classed by its first margin coin: USDT gives a
                    // USDT-margined perp, USDC a USDC perp, and anything else a coin-margined
                    // contract that becomes a dated future when DeliveryTime is set.
                    var swi = new SWInstrument();
                    swi.BobId = this.Id;
                    swi.ExchangeName = ExchangeName.Bitget;
                    swi.ExchangeTradingView = swi.ExchangeName.ToString().ToUpper();
                    swi.ExchangeSite = this.BitgetMarketDataProvider.ExchangeSite;
                    swi.SymbolExchange = i.Symbol;
                    swi.BaseCurrency = i.BaseCoin;
                    swi.InstrumentKind = InstrumentKind.Perp;
                    // Margin adjustments use a fixed increment of 0.01 for every derivative.
                    swi.MarginAdjustmentIncrementSize = 0.01m;

                    // FirstOrDefault yields null for an empty margin-coin list, which falls
                    // through to the coin-margined branch.
                    if (i.SupportMarginCoins.FirstOrDefault() == "USDT")
                    {
                        //New USDT derivative has been added by Bitget (another USDT-Futures instrument with BTCTUSDT)
                        swi.ExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture;

                        swi.QuoteCurrency = i.QuoteCoin;
                        swi.SettlementCurrency = i.QuoteCoin;
                        // USDT perps append .P to the exchange symbol, while USDC perps build the
                        // TradingView symbol from the base coin, e.g. base ETH gives ETHUSDC.P.
                        swi.SymbolTradingView = i.Symbol + ".P";
                        SetSymbolSW(swi);
                    }
                    else if (i.SupportMarginCoins.FirstOrDefault() == "USDC")
                    {
                        swi.ExchangeInstrumentKind = ExchangeInstrumentKind.USDCFuture;

                        swi.QuoteCurrency = "USDC";
                        swi.SettlementCurrency = "USDC";
                        swi.SymbolTradingView = i.BaseCoin + "USDC.P";
                        SetSymbolSW(swi);
                    }
                    else
                    {
                        // Coin-margined contracts are quoted in USD and settle in their own base
                        // coin, e.g. base BTC settles in BTC.
                        swi.ExchangeInstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture;
                        swi.QuoteCurrency = "USD";
                        swi.SettlementCurrency = i.BaseCoin;
                        swi.SymbolTradingView = i.BaseCoin + "USDPERP";
                        SetSymbolSW(swi);

                        // SetSymbolSW runs a second time after InstrumentKind becomes Future and
                        // ExpiryDateTime is set, so the final SymbolSW is built from the
                        // dated-future fields; the TradingView symbol is cleared for these
                        // contracts.
                        if (i.DeliveryTime is not null)
                        {
                            //This is actually a dated future
                            swi.SymbolTradingView = "";
                            swi.InstrumentKind = InstrumentKind.Future;
                            // DeliveryTime is Unix milliseconds and is converted with TimeUtils
                            // like the other exchange timestamps.
                            swi.ExpiryDateTime = TimeUtils.DateTimeFromMilliseconds((long)i.DeliveryTime);
                            SetSymbolSW(swi);
                        }
                    }
                    swi.ReduceOnlyMarketSupported = true;
                    swi.ReduceOnlyTIFSupported.Add(TimeInForce.GTC);
                    swi.ReduceOnlyTIFSupported.Add(TimeInForce.IOC);
                    swi.ReduceOnlyTIFSupported.Add(TimeInForce.FOK);
                    // Tradeability follows SymbolStatus being normal; the instrument is built and
                    // added either way.
                    swi.SWInstrumentTradeable = i.SymbolStatus?.ToLower() == "normal";

                    // Derivatives have two different currency types, amount of contract and underlying exposure
                    swi.ExposureCurrencyType = CurrencyType.BaseCurrency;
                    swi.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;
                    // The quantity step is taken directly from SizeMultiplier rather than derived
                    // from a precision exponent as for spot.
                    swi.QuantityStepSize = i.SizeMultiplier; // SizeMultiplier is only available for derivatives

                    // Price step is ten to the minus PricePlace times PriceEndStep, e.g.
                    // PricePlace 1 with PriceEndStep 5 gives 0.1 × 5 = 0.5, and PricePlace 2 with
                    // PriceEndStep 1 gives 0.01.
                    swi.PriceStepSize = (decimal)Math.Pow(10, -(double)i.PricePlace) * i.PriceEndStep;
                    swi.MarketOrdersSupported = true;
                    swi.MinQuantity = i.MinTradeNum;
                    swi.MinValue = i.MinTradeUSDT;
                    swi.MinValueCurrency = "USDT";
                    swi.MaxQuantityLimit = i.MaxOrderQty;
                    swi.MaxQuantityMarket = i.MaxMarketOrderQty;
                    swi.BidPriceLimitMultiplierUp = 1.0m + (i.BuyLimitPriceRatio * EngineStatics.CustomAdjustmentForUnknownPremiumOrReferencePrice);
                    swi.AskPriceLimitMultiplierDown = 1.0m - (i.SellLimitPriceRatio * EngineStatics.CustomAdjustmentForUnknownPremiumOrReferencePrice);
                    swi.SupportedTimeInForce.Add(TimeInForce.FOK);
                    swi.SupportedTimeInForce.Add(TimeInForce.IOC);
                    swi.SupportedTimeInForce.Add(TimeInForce.GTC);
                    swi.PostOnlySupported = true;
                    swi.CanDoNativeAmendOrder = false;
                    swi.MarginModeRequired = true;
                    // FundInterval is multiplied by 60 to give minutes, e.g. 8 becomes 480;
                    // GetHistoricalFundingRates refuses perps whose value is missing or zero.
                    swi.FundingIntervalInMinutes = i.FundInterval * 60;

                    // Called before this derivative is added, with the dictionary already holding
                    // every spot instrument plus earlier derivatives and their specials.
                    await this.SetDerivativeDisplayBaseCurrency(newSWInstruments, swi);

                    //Special instrument for currency conversion [TokenA][QuoteCurrency] spot instrument for derivative (where the [TokenA][QuoteCurrency] spot instrument doesn't exist)
                    if (!newSWInstruments.Values.Any(x => x.InstrumentKind == InstrumentKind.Spot && x.BaseCurrency == swi.BaseCurrency && x.QuoteCurrency == swi.QuoteCurrency))
                    {
                        // The check above counts only spot instruments, including specials created
                        // for earlier derivatives, so several derivatives on one base and quote
                        // produce a single special. The special is an untradeable spot entry used
                        // for currency conversion and goes into the same dictionary as the real
                        // instruments.
                        SWInstrument specialForTokenAQuoteCurrencySpot = CreateSpecialinstrumentForDerivativeWithoutUnderlyingSpotCurrency(swi);

                        if (!newSWInstruments.TryAdd(specialForTokenAQuoteCurrencySpot.SymbolSW, specialForTokenAQuoteCurrencySpot))
                        {
                            await Logger.LogWarningMessageOnce("There is a duplicate symbolSW " + specialForTokenAQuoteCurrencySpot.SymbolSW + " in BitgetBob for a specal currency converter instrument. You might want to look at how to ensure uniqueness for symbolSW.");
                        }
                    }

                    // TryAdd keeps the first instrument per SymbolSW, and the special above is
                    // added before the derivative itself.
                    if (!newSWInstruments.TryAdd(swi.SymbolSW, swi))
                    {
                        await Logger.LogWarningMessageOnce("There is a duplicate symbolSW " + swi.SymbolSW + " in BitgetBob for a futures instrument. You might want to look at how to ensure uniqueness for symbolSW.");
                    }
                }

                catch (Exception ex)
                {
                    await Logger.LogDebugMessageOnce(ex.Message);
                    await Logger.LogWarningMessageOnce($"Could not create SWInstrument for {i.Symbol} on {ExchangeName}. Any data associated with this instrument will be unavailable");
                }
            }

            // Called once after both loops so the base receives the whole rebuilt set in one step.
            await UpdateSWInstrumentsToOnlyAndNotify(newSWInstruments);
        }

        /// <summary>
        /// Fetches one ticker over REST and feeds it through the same BBO handlers the socket
        /// streams use, so a forced update lands in the same cached BBO and reaches the same
        /// subscribers. The three derivative kinds share one request path, told apart only by
        /// product type.
        /// </summary>
        protected override async Task ForceBBOUpdateViaRest_Internal(SWInstrument swInstrument)
        {
            switch (swInstrument.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    Bitget_Ticker spotTicker = await BitgetMarketDataProvider.GetSpotTicker(swInstrument.SymbolExchange);
                    await OnSpotTickerForSWBBOs(spotTicker);
                    break;
                // A C# or-pattern groups the three derivative kinds into one case.
                case ExchangeInstrumentKind.CoinMarginedFuture or ExchangeInstrumentKind.USDTMarginedFuture or ExchangeInstrumentKind.USDCFuture:
                    Bitget_Ticker derivativeTicker = await BitgetMarketDataProvider.GetDerivativeTicker(swInstrument.SymbolExchange, GetProductType(swInstrument.ExchangeInstrumentKind));
                    await OnDerivativeTickerForSWBBOs(derivativeTicker);
                    break;
                // Any other kind, Wallet for instance, throws.
                default:
                    throw new NotImplementedException($"Exchange instrument kind {swInstrument.ExchangeInstrumentKind} not yet implemented.");
            }
        }

        #region Subscription Handling
        /// <summary>
        /// Spot and each derivative kind have their own provider stream. Prices, BBOs and trade
        /// metadata all use the ticker streams but register different callbacks, so one ticker can
        /// feed several caches.
        /// </summary>
        protected override async Task SubscribeToPricesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            switch (swInstrument.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    await BitgetMarketDataProvider.SubscribeToSpotTickerStream(subscribeType, swInstrument.SymbolExchange, OnSpotTickerForSWPrices);
                    break;
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    await BitgetMarketDataProvider.SubscribeToUSDTFuturesTickerStream(subscribeType, swInstrument.SymbolExchange, OnDerivativeTickerForSWPrices);
                    break;
                case ExchangeInstrumentKind.USDCFuture:
                    await BitgetMarketDataProvider.SubscribeToUSDCFuturesTickerStream(subscribeType, swInstrument.SymbolExchange, OnDerivativeTickerForSWPrices);
                    break;
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    await BitgetMarketDataProvider.SubscribeToCoinFuturesTickerStream(subscribeType, swInstrument.SymbolExchange, OnDerivativeTickerForSWPrices);
                    break;
                default:
                    throw new NotImplementedException($"Could not subscribe to SubscribeToPricesInternal for {swInstrument.ExchangeInstrumentKind}");
            }
        }

        /// <summary>
        /// Pushed trades for unknown symbols are logged once and dropped by the trade handlers,
        /// unlike ticker handlers, which throw.
        /// </summary>
        protected override async Task SubscribeToTradesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            switch (swInstrument.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    await BitgetMarketDataProvider.SubscribeToSpotTrades(subscribeType, swInstrument.SymbolExchange, OnSpotTrades);
                    break;
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    await BitgetMarketDataProvider.SubscribeToUSDTFuturesTrades(subscribeType, swInstrument.SymbolExchange, OnDerivativeTrades);
                    break;
                case ExchangeInstrumentKind.USDCFuture:
                    await BitgetMarketDataProvider.SubscribeToUSDCFuturesTrades(subscribeType, swInstrument.SymbolExchange, OnDerivativeTrades);
                    break;
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    await BitgetMarketDataProvider.SubscribeToCoinFuturesTrades(subscribeType, swInstrument.SymbolExchange, OnDerivativeTrades);
                    break;
                default:
                    throw new NotImplementedException($"Could not subscribe to SubscribeToTradesInternal for {swInstrument.ExchangeInstrumentKind}");
            }
        }
        /// <summary>
        /// Trade metadata rides the ticker stream because 24h change, volume, high, low, funding
        /// and open interest are all read from ticker fields.
        /// </summary>
        protected override async Task SubscribeToTradeMetadataInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            switch (swInstrument.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    await BitgetMarketDataProvider.SubscribeToSpotTickerStream(subscribeType, swInstrument.SymbolExchange, OnSpotTickerForSWTradeMeta);
                    break;
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    await BitgetMarketDataProvider.SubscribeToUSDTFuturesTickerStream(subscribeType, swInstrument.SymbolExchange, OnDerivativeTickerForSWTradeMeta);
                    break;
                case ExchangeInstrumentKind.USDCFuture:
                    await BitgetMarketDataProvider.SubscribeToUSDCFuturesTickerStream(subscribeType, swInstrument.SymbolExchange, OnDerivativeTickerForSWTradeMeta);
                    break;
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    await BitgetMarketDataProvider.SubscribeToCoinFuturesTickerStream(subscribeType, swInstrument.SymbolExchange, OnDerivativeTickerForSWTradeMeta);
                    break;
                default:
                    throw new NotImplementedException($"Could not subscribe to SubscribeToTradeMetadataInternal for {swInstrument.ExchangeInstrumentKind}");
            }
        }
        protected override async Task SubscribeToBBOInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            switch (swInstrument.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    // ForceBBOUpdateViaRest_Internal reuses these same two BBO handlers for REST
                    // tickers.
                    await BitgetMarketDataProvider.SubscribeToSpotTickerStream(subscribeType, swInstrument.SymbolExchange, OnSpotTickerForSWBBOs);
                    break;
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    await BitgetMarketDataProvider.SubscribeToUSDTFuturesTickerStream(subscribeType, swInstrument.SymbolExchange, OnDerivativeTickerForSWBBOs);
                    break;
                case ExchangeInstrumentKind.USDCFuture:
                    await BitgetMarketDataProvider.SubscribeToUSDCFuturesTickerStream(subscribeType, swInstrument.SymbolExchange, OnDerivativeTickerForSWBBOs);
                    break;
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    await BitgetMarketDataProvider.SubscribeToCoinFuturesTickerStream(subscribeType, swInstrument.SymbolExchange, OnDerivativeTickerForSWBBOs);
                    break;
                default:
                    throw new NotImplementedException("Unhandled ExchangeInstrumentKind in BitgetBob when trying to subscribe to SubscribeToBBOInternal.");
            }
        }

        /// <summary>
        /// Only spot instruments are wired for currency conversion. Conversion-only specials are
        /// spot but get no subscription, and every non-spot kind throws, so derivative tickers
        /// never feed conversion prices through this method.
        /// </summary>
        protected override async Task SubscribeToCurrencyConverterPriceInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            if (swInstrument.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot)
            {
                if (!swInstrument.DerivativeUnderlyingForCurrencyConversion)
                {
                    await BitgetMarketDataProvider.SubscribeToSpotTickerStream(subscribeType, swInstrument.SymbolExchange, OnSpotTickerForCurrencyConversion);
                }
            }
            else
            {
                throw new NotImplementedException("Unhandled ExchangeInstrumentKind in BitgetBob when trying to subscribe to SubscribeToCurrencyConverterPriceInternal.");
            }
        }

        /// <summary>
        /// Each branch hands SubscribeToOrderBook the provider's subscribe method for that kind
        /// plus the message handler; spot uses OnSpotOrderBook, which looks up by Spot kind, and
        /// derivatives use OnFuturesOrderBook, which takes the kind from the message.
        /// </summary>
        protected override async Task SubscribeToFullOrderBookInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            switch (swInstrument.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    await SubscribeToOrderBook(BitgetMarketDataProvider.SubscribeToSpotOrderBook, subscribeType, swInstrument, OnSpotOrderBook);
                    break;
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    await SubscribeToOrderBook(BitgetMarketDataProvider.SubscribeToUSDTFuturesOrderBook, subscribeType, swInstrument, OnFuturesOrderBook);
                    break;
                case ExchangeInstrumentKind.USDCFuture:
                    await SubscribeToOrderBook(BitgetMarketDataProvider.SubscribeToUSDCFuturesOrderBook, subscribeType, swInstrument, OnFuturesOrderBook);
                    break;
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    await SubscribeToOrderBook(BitgetMarketDataProvider.SubscribeToCoinFuturesOrderBook, subscribeType, swInstrument, OnFuturesOrderBook);
                    break;
                default:
                    throw new NotImplementedException($"Unhandled ExchangeInstrumentKind {swInstrument.ExchangeInstrumentKind} in BitgetBob when trying to subscribe to SWOrderBook.");
            }
        }
        /// <summary>
        /// The provider call takes exchangeCandleSubcription, which carries the exchange-side
        /// interval; each kind gets its own kline callback that fixes the instrument kind used for
        /// the symbol lookup in OnKline.
        /// </summary>
        protected override async Task SubscribeToMarketCandlesInternal(SWSubscribeType subscribeType, SWInstrument swInstrument, SWCandleSubscription sWCandleSubscription, ExchangeCandleSubscription exchangeCandleSubcription)
        {
            switch (swInstrument.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    await BitgetMarketDataProvider.SubscribeToSpotCandles(subscribeType, exchangeCandleSubcription, OnSpotKline);
                    break;
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    await BitgetMarketDataProvider.SubscribeToUSDTFuturesCandles(subscribeType, exchangeCandleSubcription, OnUSDTFuturesKline);
                    break;
                case ExchangeInstrumentKind.USDCFuture:
                    await BitgetMarketDataProvider.SubscribeToUSDCFuturesCandles(subscribeType, exchangeCandleSubcription, OnUSDCFuturesKline);
                    break;
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    await BitgetMarketDataProvider.SubscribeToCoinFuturesCandles(subscribeType, exchangeCandleSubcription, OnCoinFuturesKline);
                    break;
                default:
                    throw new NotImplementedException($"Could not subscribe to SubscribeToMarketCandlesInternal for {swInstrument.ExchangeInstrumentKind}");
            }
        }

        /// <summary>
        /// Creates or reuses the order book before subscribing, so the first snapshot finds a book,
        /// since HandleGeneralOrderBookMessage drops messages for symbols without one. On
        /// unsubscribe the stream is stopped first and then the book and its sequence state are
        /// removed, so a later subscribe starts empty and must see a snapshot before any update
        /// passes the checks.
        /// </summary>
        public async Task SubscribeToOrderBook(Func<SWSubscribeType, string, Func<Bitget_OrderBook_Message, Task>, Task> mdpSubscriptionMethod, SWSubscribeType subscribeType, SWInstrument swInstrument, Func<Bitget_OrderBook_Message, Task> handlerMethod)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (!this._fullOrderBooks.TryGetValue(swInstrument.SymbolSW, out OrderBookBase orderBook))
                {
                    // RefreshOrderBook is passed as the book's refresh callback; the other
                    // arguments fix the book's symbol, kind and quantity currency.
                    orderBook = new DoublyLinkedListDictionaryOrderBook(this.Id, this.ExchangeName, ExchangeSite, swInstrument.SymbolExchange, swInstrument.ExchangeInstrumentKind, swInstrument.SymbolSW, swInstrument.DefaultQuantityCurrencyType, true, RefreshOrderBook, Logger);
                    this._fullOrderBooks.TryAdd(swInstrument.SymbolSW, orderBook);
                }

                // Subscribing again for a symbol that already has a book keeps that book and its
                // sequence state.
                await mdpSubscriptionMethod(subscribeType, swInstrument.SymbolExchange, handlerMethod);

            }
            else
            {
                // The unsubscribe is sent even when no book exists for the symbol.
                await mdpSubscriptionMethod(subscribeType, swInstrument.SymbolExchange, handlerMethod);

                // Removing the book makes any message still in flight return early in
                // HandleGeneralOrderBookMessage.
                this._fullOrderBooks.TryRemove(swInstrument.SymbolSW, out _);
                this._orderBookSeqStates.TryRemove(swInstrument.SymbolSW, out _);
            }
        }
        #endregion Subscription Handling


        #region Bitget Service Handlers
        /// <summary>
        /// Looks up the instrument under the Spot kind and throws when the symbol is unknown, then
        /// applies the message to the shared book dictionary.
        /// </summary>
        public async Task OnSpotOrderBook(Bitget_OrderBook_Message book)
        {
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(book.Symbol, ExchangeInstrumentKind.Spot);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + this.ExchangeName.ToString());
            }

            await HandleGeneralOrderBookMessage(book, swInstrument, this._fullOrderBooks);
        }

        /// <summary>
        /// Uses the kind carried in the message, so one handler serves USDT, USDC and coin-margined
        /// books.
        /// </summary>
        public async Task OnFuturesOrderBook(Bitget_OrderBook_Message book)
        {
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(book.Symbol, book.InstrumentType);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + this.ExchangeName.ToString());
            }

            await HandleGeneralOrderBookMessage(book, swInstrument, this._fullOrderBooks);
        }

        /// <summary>
        /// Applies one book message. A snapshot rebuilds the book and records its seq; an update is
        /// checked against the recorded seq, applied as deletes followed by inserts or updates, and
        /// then its seq is stored. A failed check removes the seq state and asks the book to
        /// invalidate and refresh; a failed book operation returns without notifying and without
        /// advancing the seq. Only paths that reach the end send the book to subscribers.
        /// </summary>
        public async Task HandleGeneralOrderBookMessage(Bitget_OrderBook_Message orderbookMessage, SWInstrument swInstrument, SWConcDictionary<string, OrderBookBase> orderBookDictionary)
        {
            // A message for a symbol whose book was removed, for example after unsubscribe, is
            // dropped silently.
            if (!orderBookDictionary.TryGetValue(swInstrument.SymbolSW, out OrderBookBase? orderBook))
            {
                return;
            }

            // Levels are copied into new OrderBookEntry lists before the action is checked, so
            // both branches use the same parsed values.
            var bids = new List<OrderBookEntry>();

            // Each level is a two-item array: index 0 is the price and index 1 the size.
            orderbookMessage.Bids.ForEach(b => bids.Add(new OrderBookEntry()
            {
                Price = b[0],
                Size = b[1]
            }));

            var offers = new List<OrderBookEntry>();

            orderbookMessage.Asks.ForEach(a => offers.Add(new OrderBookEntry()
            {
                Price = a[0],
                Size = a[1]
            }));

            // The message timestamp is Unix milliseconds and is stamped on every book operation
            // below.
            DateTime timestampUTC = TimeUtils.DateTimeFromMilliseconds(orderbookMessage.Timestamp);

            // Action is compared case-insensitively; a value that is neither snapshot nor update
            // skips both branches and goes straight to the notification with the book unchanged.
            if (orderbookMessage.Action.ToLower() == "snapshot")
            {
                //Recreate Orderbook
                if (!await orderBook.BootstrapOrderBookFromFullSnapShot(bids, offers, timestampUTC))
                {
                    // When the rebuild fails, no seq state is recorded, so later updates are
                    // refused until a snapshot succeeds.
                    return;
                }
                // Indexer assignment replaces any older state, so each accepted snapshot restarts
                // validation from its own seq.
                _orderBookSeqStates[swInstrument.SymbolSW] = new OrderBookSeqState
                {
                    LastSeq = orderbookMessage.Seq,
                    IsFirstUpdateAfterSnapshot = true
                };
            }
            else if (orderbookMessage.Action.ToLower() == "update")
            {
                // pseq=0 indicates a server-side system reset — always refresh
                if (orderbookMessage.PSeq == 0)
                {
                    // With the state removed, any update that arrives before the next snapshot
                    // hits the missing-state branch below and triggers another refresh.
                    await orderBook.SetStateInvalidAndRefreshOrderBook("Received pseq=0 indicating system reset. Refreshing orderbook.");
                    this._orderBookSeqStates.TryRemove(swInstrument.SymbolSW, out _);
                    return;
                }

                // Sequence validation: ensure updates arrive in order without gaps
                if (!this._orderBookSeqStates.TryGetValue(swInstrument.SymbolSW, out OrderBookSeqState? seqState))
                {
                    // No snapshot received yet for this instrument — cannot validate sequence
                    await orderBook.SetStateInvalidAndRefreshOrderBook($"Received update before snapshot seq was recorded. Refreshing orderbook.");
                    return;
                }

                // Worked example: a snapshot with seq 100 accepts a first update with pseq 98 and
                // seq 103, since 98 ≤ 100 ≤ 103, and the next update must then have pseq 103. A
                // first update with pseq 101 fails because 100 lies below it.
                if (seqState.IsFirstUpdateAfterSnapshot)
                {
                    // First update after snapshot: snapshot seq should be within [pseq, seq] per Bitget spec
                    if (seqState.LastSeq < orderbookMessage.PSeq || seqState.LastSeq > orderbookMessage.Seq)
                    {
                        await orderBook.SetStateInvalidAndRefreshOrderBook($"First update after snapshot failed validation. Snapshot seq={seqState.LastSeq} not in range [{orderbookMessage.PSeq}, {orderbookMessage.Seq}]. Refreshing orderbook.");
                        this._orderBookSeqStates.TryRemove(swInstrument.SymbolSW, out _);
                        return;
                    }
                    // The flag is cleared on the same object held in the dictionary, so only the
                    // first update after a snapshot gets the range check.
                    seqState.IsFirstUpdateAfterSnapshot = false;
                }
                else
                {
                    // Subsequent updates: pseq must match the previous update's seq
                    if (orderbookMessage.PSeq != seqState.LastSeq)
                    {
                        // A gap or repeat, e.g. stored seq 103 with incoming pseq 105 or 100,
                        // refreshes the book instead of applying the message.
                        await orderBook.SetStateInvalidAndRefreshOrderBook($"Sequence gap detected. Expected pseq={seqState.LastSeq}, received pseq={orderbookMessage.PSeq}. Refreshing orderbook.");
                        this._orderBookSeqStates.TryRemove(swInstrument.SymbolSW, out _);
                        return;
                    }
                }

                //Update Orderbook
                //If size is 0 delete, else insert or update
                //Step 1: Delete all bids with size 0
                var bidsToDelete = bids.Where(b => b.Size == decimal.Zero).ToList();
                // Deletes run before inserts or updates, and bids before offers; a zero size means
                // that price level is removed.
                foreach (var bid in bidsToDelete)
                {
                    // A false result from the book stops processing mid-message: levels already
                    // applied stay applied, LastSeq keeps its old value and no notification is
                    // sent.
                    if (!await orderBook.DeleteBid(bid, timestampUTC))
                    {
                        return;
                    }
                }

                //Step 2: Delete all offers with size 0
                var offersToDelete = offers.Where(b => b.Size == decimal.Zero).ToList();
                foreach (var offer in offersToDelete)
                {
                    if (!await orderBook.DeleteOffer(offer, timestampUTC))
                    {
                        return;
                    }
                }

                //Step 3: Insert or update all bids with size > 0
                var bidsToUpdate = bids.Where(b => b.Size != decimal.Zero).ToList();
                // Non-zero sizes add the level or replace the size stored at that price.
                foreach (var bid in bidsToUpdate)
                {
                    if (!await orderBook.InsertOrUpdateBid(bid, timestampUTC))
                    {
                        return;
                    }
                }

                //Step 4: Insert or update all offers with size > 0
                var offersToUpdate = offers.Where(b => b.Size != decimal.Zero).ToList();
                // Offers are upserted last; the message's seq is stored only after all four steps
                // succeed.
                foreach (var offer in offersToUpdate)
                {
                    if (!await orderBook.InsertOrUpdateOffer(offer, timestampUTC))
                    {
                        return;
                    }
                }

                //Mark this sequence as last processed for validation
                seqState.LastSeq = orderbookMessage.Seq;
            }

            //Notify subscribers
            //Create DTO
            await CreateGenericOrderbookSnapshotAndNotifySubscribers(this._fullOrderBookSubscribers, swInstrument, orderBook);
        }

        /// <summary>
        /// The four kline wrappers only fix the instrument kind for OnKline, since each provider
        /// stream delivers a single kind.
        /// </summary>
        private async Task OnSpotKline(Bitget_WebSocket_Response_With_Data<List<List<string>>> klines)
        {
            await OnKline(klines, ExchangeInstrumentKind.Spot);
        }
        private async Task OnUSDTFuturesKline(Bitget_WebSocket_Response_With_Data<List<List<string>>> klines)
        {
            await OnKline(klines, ExchangeInstrumentKind.USDTMarginedFuture);
        }
        private async Task OnUSDCFuturesKline(Bitget_WebSocket_Response_With_Data<List<List<string>>> klines)
        {
            await OnKline(klines, ExchangeInstrumentKind.USDCFuture);
        }
        private async Task OnCoinFuturesKline(Bitget_WebSocket_Response_With_Data<List<List<string>>> klines)
        {
            await OnKline(klines, ExchangeInstrumentKind.CoinMarginedFuture);
        }
        /// <summary>
        /// Turns one candle push into the cached MarketCandle for its symbol and interval and
        /// notifies when it changed. Pushes without an argument or instrument id are ignored, an
        /// unknown symbol is logged once and dropped, and a channel not starting with candle is
        /// ignored.
        /// </summary>
        private async Task OnKline(Bitget_WebSocket_Response_With_Data<List<List<string>>> kLine, ExchangeInstrumentKind exchangeInstrumentKind)
        {
            if (kLine?.Argument == null || string.IsNullOrEmpty(kLine.Argument.InstrumentId))
            {
                return;
            }

            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(kLine.Argument.InstrumentId, exchangeInstrumentKind);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol "
                                    + ues + " on Exchange " + this.ExchangeName.ToString() + " when parsing candles.");
                return;
            }

            if (string.IsNullOrEmpty(kLine.Argument.Channel) ||
                !kLine.Argument.Channel.StartsWith("candle", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // The interval is the channel text after the candle prefix, e.g. candle1H gives 1H,
            // which maps to OneHour. The lookup uses the socket-style names for every kind, spot
            // included; a name missing from the map leaves interval at its default value.
            _otherExchangeIntervalToSWIntervalMapping.TryGetValue(kLine.Argument.Channel.Substring("candle".Length), out Interval interval);

            // An unresolved interval throws, unlike the quiet returns above.
            if (interval == Interval.Unknown)
            {
                throw new Exception(
                    "Could not resolve interval for channel " + kLine.Argument.Channel +
                    " on Exchange " + this.ExchangeName.ToString() + " when parsing candles.");
            }

            // Each WS push can carry a batch (one open + one or more confirmed). Take the
            // most recent entry by timestamp rather than blindly indexing the last row.
            var lastCandle = kLine.Data
                .Where(row => row.Count >= 6)
                .OrderBy(row => ConversionHelper.ParseInto<long>(row[0]))
                .Last();

            // Rows with fewer than six fields are filtered out before ordering, and if none
            // remain, Last throws. The cache key pairs SymbolSW with the interval, so each
            // interval of a symbol has its own candle.
            SWCandleSubscription mapKey = new SWCandleSubscription
            {
                SymbolSW = swInstrument.SymbolSW,
                Interval = interval
            };

            // The candle object is created once per key and overwritten field by field on each
            // push, so a push with a new start time simply replaces the previous candle's values.
            if (!this._swMarketCandles.TryGetValue(mapKey, out MarketCandle? candle))
            {
                candle = CreateMarketCandle(swInstrument, interval);
                this._swMarketCandles.TryAdd(mapKey, candle);
            }

            // Row layout: 0 is the start time in Unix milliseconds, 1 open, 2 high, 3 low, 4 close
            // and 5 volume; any further fields are ignored.
            candle.StartDateTimeUTC = TimeUtils.DateTimeFromMilliseconds(ConversionHelper.ParseInto<long>(lastCandle[0]));
            candle.Open = ConversionHelper.ParseInto<decimal>(lastCandle[1]);
            candle.High = ConversionHelper.ParseInto<decimal>(lastCandle[2]);
            candle.Low = ConversionHelper.ParseInto<decimal>(lastCandle[3]);
            candle.Close = ConversionHelper.ParseInto<decimal>(lastCandle[4]);
            candle.Volume = ConversionHelper.ParseInto<decimal>(lastCandle[5]);

            // Subscribers hear only when IsDirty is set after the field writes; the flag is
            // cleared after NotifyCandle returns, so an exception during notification leaves it
            // set.
            if (candle.IsDirty)
            {
                await NotifyCandle(candle);
                candle.IsDirty = false;
            }
        }

        /// <summary>
        /// Spot ticker handlers resolve by Spot kind and throw on an unknown symbol; each then
        /// passes the ticker to one update method.
        /// </summary>
        private async Task OnSpotTickerForSWPrices(Bitget_Ticker ticker)
        {
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.Spot);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + this.ExchangeName.ToString());
            }

            await UpdatePrice(swInstrument, ticker);
        }
        private async Task OnSpotTickerForSWBBOs(Bitget_Ticker ticker)
        {
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.Spot);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                // The error names the exchange through the provider's requestor key instead of
                // ExchangeName.
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + this.MarketDataProvider.Requestor.Key.ExchangeName.ToString());
            }

            await UpdateTickerForSWBBOs(swInstrument, ticker);
        }
        private async Task OnSpotTickerForSWTradeMeta(Bitget_Ticker ticker)
        {
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.Spot);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + this.MarketDataProvider.Requestor.Key.ExchangeName.ToString());
            }

            await UpdateTradeMetadatum(swInstrument, ticker);
        }
        private async Task OnSpotTickerForCurrencyConversion(Bitget_Ticker ticker)
        {
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.Spot);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + this.ExchangeName.ToString());
            }

            await UpdateCurrencyConverterPrice(swInstrument, ticker);
        }
        /// <summary>
        /// Trades for unknown symbols are logged once and dropped instead of throwing.
        /// </summary>
        private async Task OnSpotTrades(Bitget_Trade trade)
        {
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(trade.Symbol, ExchangeInstrumentKind.Spot);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol "
                    + ues + " on Exchange " + this.ExchangeName.ToString() + " when parsing trade information.");
                return;
            }

            await UpdateTrade(swInstrument, trade);
        }

        /// <summary>
        /// Derivative handlers take the instrument kind from the ticker's InstrumentType, so one
        /// callback serves all three derivative streams.
        /// </summary>
        private async Task OnDerivativeTickerForSWPrices(Bitget_Ticker ticker)
        {
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(ticker.Symbol, ticker.InstrumentType);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + this.ExchangeName.ToString());
            }

            await UpdatePrice(swInstrument, ticker);
        }
        private async Task OnDerivativeTickerForSWBBOs(Bitget_Ticker ticker)
        {
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(ticker.Symbol, ticker.InstrumentType);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + this.MarketDataProvider.Requestor.Key.ExchangeName.ToString());
            }

            await UpdateTickerForSWBBOs(swInstrument, ticker);
        }
        private async Task OnDerivativeTickerForSWTradeMeta(Bitget_Ticker ticker)
        {
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(ticker.Symbol, ticker.InstrumentType);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + this.MarketDataProvider.Requestor.Key.ExchangeName.ToString());
            }

            await UpdateTradeMetadatum(swInstrument, ticker);
        }
        private async Task OnDerivativeTickerForCurrencyConversion(Bitget_Ticker ticker)
        {
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(ticker.Symbol, ExchangeInstrumentKind.Spot);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                throw new Exception("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues + " on Exchange " + this.ExchangeName.ToString());
            }

            await UpdateCurrencyConverterPrice(swInstrument, ticker);
        }
        /// <summary>
        /// Same as OnSpotTrades except that the instrument kind comes from the trade message.
        /// </summary>
        private async Task OnDerivativeTrades(Bitget_Trade trade)
        {
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(trade.Symbol, trade.InstrumentType);

            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
                await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol "
                    + ues + " on Exchange " + this.ExchangeName.ToString() + " when parsing trade information.");
                return;
            }

            await UpdateTrade(swInstrument, trade);
        }
        #endregion Bitget Service Handlers


        #region REST Handling
        /// <summary>
        /// Resolves the instrument, converts the interval with the spot REST names for spot and the
        /// socket-style names for derivatives, fetches raw rows and turns each row of at least six
        /// fields into a DTO. Results are returned oldest first whatever order the provider gives.
        /// Unknown symbols, unsupported intervals and other kinds throw before or instead of a
        /// request.
        /// </summary>
        public override async Task<List<MarketCandleDTO>> GetMarketCandleHistory(string symbolSW, Interval interval, DateTime startDateTime, DateTime endDateTime)
        {
            //Get MarketCandleParams
            if (!this.TryGetSWInstrumentInternal(symbolSW, out SWInstrument swInstrument))
            {
                throw new Exception("Could not retrieve SWInstrument from symbolSW " + symbolSW + " on Exchange " + this.ExchangeName.ToString());
            }

            // An interval absent from the relevant table throws before any request is sent.
            if (!TryGetExchangeSpecificRestCandleInterval(interval, swInstrument, out string exchangeSpecificInterval))
            {
                throw new Exception($"Interval {interval} not supported on {ExchangeName}");
            }

            // Starts empty so the variable is assigned on every path; each case replaces it.
            List<List<string>> candles = new List<List<string>>();
            switch (swInstrument.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    candles = await BitgetMarketDataProvider.GetSpotHistoricalCandles(swInstrument.SymbolExchange, exchangeSpecificInterval, startDateTime, endDateTime);
                    break;
                // Derivatives pass the product type from GetProductType, e.g. USDCFuture sends
                // USDC-FUTURES.
                case ExchangeInstrumentKind.CoinMarginedFuture or ExchangeInstrumentKind.USDTMarginedFuture or ExchangeInstrumentKind.USDCFuture:
                    candles = await BitgetMarketDataProvider.GetDerivativeHistoricalCandles(swInstrument.SymbolExchange, GetProductType(swInstrument.ExchangeInstrumentKind), exchangeSpecificInterval, startDateTime, endDateTime);
                    break;
                default:
                    throw new NotImplementedException($"Exchange instrument kind {swInstrument.ExchangeInstrumentKind} does not support market candle history on {ExchangeName}.");
            }

            // Capacity matches the raw row count; short rows are skipped, so the list can end up
            // shorter.
            var candleDTOs = new List<MarketCandleDTO>(candles.Count);
            foreach (var c in candles)
            {
                if (c.Count < 6) continue;
                MarketCandleDTO marketCandleDTO = CreateMarketCandleDto(swInstrument, interval);
                marketCandleDTO.StartDateTimeUTC = TimeUtils.DateTimeFromMilliseconds(ConversionHelper.ParseInto<long>(c[0]));
                marketCandleDTO.Open = ConversionHelper.ParseInto<decimal>(c[1]);
                marketCandleDTO.High = ConversionHelper.ParseInto<decimal>(c[2]);
                marketCandleDTO.Low = ConversionHelper.ParseInto<decimal>(c[3]);
                marketCandleDTO.Close = ConversionHelper.ParseInto<decimal>(c[4]);
                marketCandleDTO.Volume = ConversionHelper.ParseInto<decimal>(c[5]);
                // Final is left null; nothing in the row is read to set it.
                marketCandleDTO.Final = null;
                candleDTOs.Add(marketCandleDTO);
            }

            return candleDTOs.OrderBy(c => c.StartDateTimeUTC).ToList();
        }

        /// <summary>
        /// Accepts only perps with a non-zero funding interval, converts the provider's records one
        /// by one and returns them newest first, the reverse of the candle history order.
        /// </summary>
        public override async Task<List<SWHistoricalFundingRateDTO>> GetHistoricalFundingRates(string symbolSW, DateTime startDateTimeUtc, DateTime endDateTimeUtc)
        {
            if (!this.TryGetSWInstrumentInternal(symbolSW, out SWInstrument swInstrument))
            {
                throw new Exception("Could not retrieve SWInstrument from symbolSW " + symbolSW + " on Exchange " + this.ExchangeName.ToString());
            }

            if (swInstrument.InstrumentKind != InstrumentKind.Perp)
            {
                throw new Exception($"Cannot request funding history for a symbol of type {swInstrument.InstrumentKind}.");
            }

            // A perp whose FundingIntervalInMinutes is null or zero throws here before any request
            // is made.
            if (!swInstrument.FundingIntervalInMinutes.HasValue || swInstrument.FundingIntervalInMinutes.Value == decimal.Zero)
            {
                throw new Exception($"The FundingIntervalInMinutes for a perp is not set correctly for {swInstrument.SymbolSW} on {this.ExchangeName} bob. Devs investigate.");
            }

            // For a coin-margined perp this is COIN-FUTURES; a kind not handled by GetProductType
            // throws.
            string productType = GetProductType(swInstrument.ExchangeInstrumentKind);

            var fundingHistories = await BitgetMarketDataProvider.GetHistoricalFunding(swInstrument.SymbolExchange, productType, startDateTimeUtc, endDateTimeUtc);

            var dtos = new List<SWHistoricalFundingRateDTO>();

            foreach (var fundingHistory in fundingHistories)
            {
                // Each record's FundingTime is Unix milliseconds; the rate is passed on as given.
                dtos.Add(CreateHistoricalFundingRateDTO(swInstrument, fundingHistory.FundingRate, TimeUtils.DateTimeFromMilliseconds(fundingHistory.FundingTime)));
            }

            return dtos.OrderByDescending(x => x.TimestampUTC).ToList();
        }

        #endregion REST Handling


        #region Update and Notify Methods
        /// <summary>
        /// The server-time request serves only as a probe: success marks public REST as stable and
        /// any exception marks it unstable, without rethrowing or logging.
        /// </summary>
        protected override async Task QueryBobStabilityAndUpdateBobInfo()
        {
            try
            {
                await BitgetMarketDataProvider.GetServerTime();
                _bobInfo.PublicRestDataIsStable = true;
            }
            catch (Exception)
            {
                _bobInfo.PublicRestDataIsStable = false;
            }
        }

        /// <summary>
        /// Creates the metadatum for a symbol on first use and updates it in place. Change24Hr is
        /// copied even when null, while the other fields keep their previous values when the ticker
        /// omits them. Subscribers are notified on every ticker, whether or not a field changed.
        /// </summary>
        private async Task UpdateTradeMetadatum(SWInstrument swInstrument, Bitget_Ticker ticker)
        {
            if (!_swTradeMetadata.TryGetValue(swInstrument.SymbolSW, out SWTradeMetadatum? metadatum))
            {
                metadatum = new SWTradeMetadatum(ExchangeName, ExchangeSite, this.Id);
                metadatum.SymbolSW = swInstrument.SymbolSW;
                metadatum.SymbolExchange = swInstrument.SymbolExchange;
                this._swTradeMetadata.TryAdd(metadatum.SymbolSW, metadatum);
            }

            //Process the exchange-specific models, so they do not need to be cached later
            metadatum.Change24Hr = ticker.Change24h;
            if (ticker.BaseVolume is not null)
            {
                metadatum.Volume24HrInDefaultCurrency = ticker.BaseVolume;
            }
            if (ticker.High24h is not null)
            {
                metadatum.High24Hr = (decimal)ticker.High24h;
            }
            if (ticker.Low24h is not null)
            {
                metadatum.Low24Hr = (decimal)ticker.Low24h;
            }

            if (ticker.FundingRate is not null)
            {
                metadatum.PredictedFundingRate = (decimal)ticker.FundingRate;

                // Both are populated after PredictedFundingRate is set, so they see the new rate;
                // tickers without a funding rate leave them untouched.
                metadatum.PopulatePredictedAPR(swInstrument);
                metadatum.PopulatePredictedEIR(swInstrument);
            }

            if (ticker.HoldingAmount is not null)
            {
                metadatum.OpenInterestInDefaultCurrency = (decimal)ticker.HoldingAmount;
            }

            if (ticker.NextFundingTime is not null)
            {
                // FromUnixTimeMilliseconds gives a zero-offset value, so DateTime here holds UTC
                // time with DateTimeKind.Unspecified.
                metadatum.PredictedFundingTimeUTC = DateTimeOffset.FromUnixTimeMilliseconds((long)ticker.NextFundingTime).DateTime;
            }

            if (this._swTradeMetadataSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWTradeMetadatumDTO, Task>, SWBuffer<SWTradeMetadatumDTO>>? tradeMetadataSubscribers))
            {
                await NotifyChangedForTradeMetadatumWithCurrencyConversions(tradeMetadataSubscribers, metadatum.GetDTO());
            }
        }
        /// <summary>
        /// Keeps one BBO per symbol, created on the first ticker, and overwrites time, bid and
        /// offer only from non-null ticker fields; sizes are not set from the ticker here.
        /// Subscribers get a fresh DTO on every call.
        /// </summary>
        private async Task UpdateTickerForSWBBOs(SWInstrument swInstrument, Bitget_Ticker ticker)
        {
            if (!this._bbos.TryGetValue(swInstrument.SymbolSW, out BBO? bbo))
            {
                bbo = new BBO(this.ExchangeName, this.ExchangeSite, this.Id);
                bbo.SymbolExchange = swInstrument.SymbolExchange;
                bbo.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                bbo.SymbolSW = swInstrument.SymbolSW;
                // Sizes are tagged as quote currency for every kind, spot and derivative alike.
                bbo.SizeCurrencyType = CurrencyType.QuoteCurrency;
                this._bbos.TryAdd(bbo.SymbolSW, bbo);
            }

            if (ticker.SystemTimestamp is not null)
            {
                bbo.DateTimeUTC = TimeUtils.DateTimeFromMilliseconds((long)ticker.SystemTimestamp);
            }
            if (ticker.BidPrice is not null)
            {
                bbo.Bid = (decimal)ticker.BidPrice;
            }
            if (ticker.AskPrice is not null)
            {
                bbo.Offer = (decimal)ticker.AskPrice;
            }

            if (this._bboSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<BBODTO, Task>, SWBuffer<BBODTO>>? bboSubscribers))
            {
                await NotifyChanged(bboSubscribers, bbo.GetDTO());
            }
        }
        /// <summary>
        /// Does nothing unless someone subscribes to prices for the symbol, so tickers before the
        /// first subscription are discarded and the SWPrice is created lazily. LastPrice and
        /// MarkPrice keep their old values when the ticker omits them, so spot tickers without a
        /// mark price leave it unset. The SWPrice object itself is passed to NotifyChanged, not a
        /// DTO.
        /// </summary>
        private async Task UpdatePrice(SWInstrument swInstrument, Bitget_Ticker ticker)
        {
            if (this._swPriceSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWPriceDTO, Task>, SWBuffer<SWPriceDTO>>? swPriceSubscribers))
            {
                if (!this._swPrices.TryGetValue(swInstrument.SymbolSW, out SWPrice? swPrice))
                {
                    swPrice = new SWPrice(this.ExchangeName, this.ExchangeSite, this.Id)
                    {
                        SymbolSW = swInstrument.SymbolSW
                    };
                    this._swPrices.TryAdd(swPrice.SymbolSW, swPrice);
                }

                if (ticker.LastPrice is not null)
                {
                    swPrice.LastPrice = ticker.LastPrice;
                }
                if (ticker.MarkPrice is not null)
                {
                    swPrice.MarkPrice = (decimal)ticker.MarkPrice;
                }

                await NotifyChanged(swPriceSubscribers, swPrice);
            }
        }
        /// <summary>
        /// Updates volume on every ticker but notifies only when the last price changes: a cached
        /// 100 followed by 100 sends nothing, followed by 101 sends the updated object.
        /// Notification goes straight to the handlers without per-subscriber buffers.
        /// </summary>
        private async Task UpdateCurrencyConverterPrice(SWInstrument swInstrument, Bitget_Ticker ticker)
        {
            if (!this._currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out CurrencyConverterPrice? ccp))
            {
                ccp = new CurrencyConverterPrice { BobId = this.Id, SymbolSW = swInstrument.SymbolSW, BaseCurrency = swInstrument.BaseCurrency, QuoteCurrency = swInstrument.QuoteCurrency };
                this._currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccp);
            }

            if (ticker.BaseVolume is not null)
            {
                ccp.BaseCurrency24HrVolume = (decimal)ticker.BaseVolume;
            }

            if (ticker.LastPrice is not null)
            {
                if (ccp.LastPrice != ticker.LastPrice.Value)
                {
                    ccp.LastPrice = ticker.LastPrice.Value;
                    if (this._currencyConverterSubscribers.TryGetValue(swInstrument.SymbolSW, out ConcurrentHashSet<Func<CurrencyConverterPrice, Task>>? exchangeSubscribers))
                    {
                        await NotifyChangedWithoutBuffers(exchangeSubscribers, ccp);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new SWTrade per message; _swTrades holds only the latest trade per symbol, and
        /// subscribers receive that trade's DTO.
        /// </summary>
        private async Task UpdateTrade(SWInstrument swInstrument, Bitget_Trade trade)
        {
            var swTrade = new SWTrade();
            swTrade.BobId = Id;
            swTrade.ExchangeName = ExchangeName;
            swTrade.SymbolSW = swInstrument.SymbolSW;
            swTrade.SymbolExchange = trade.Symbol;
            swTrade.DateTimeUTC = TimeUtils.DateTimeFromMilliseconds(trade.Timestamp);
            // Side is matched case-insensitively; any value other than buy, including an
            // unexpected string, becomes Sell.
            swTrade.BuySell = trade.Side.ToLower() == "buy" ? BuySell.Buy : BuySell.Sell;
            swTrade.TradeID = trade.TradeId.ToString();

            if (trade.Price is not null)
            {
                swTrade.Price = (decimal)trade.Price;
            }

            if (trade.Size is not null)
            {
                swTrade.Volume = (decimal)trade.Size;
            }

            // The update factory ignores the old value, so the newest trade is stored whatever was
            // there before.
            _swTrades.AddOrUpdate(
                swTrade.SymbolSW,
                swTrade,
                (key, oldValue) => swTrade
            );

            if (this._swTradeSubscribers.TryGetValue(swInstrument.SymbolSW, out SWConcDictionary<Func<SWTradeDTO, Task>, SWBuffer<SWTradeDTO>>? tradeSubscribers))
            {
                await NotifyChanged(tradeSubscribers, swTrade.GetDTO());
            }
        }
        #endregion Update and Notify Methods


        #region Helper Methods

        /// <summary>
        /// Refresh callback given to each full order book: maps the book's kind to the spot refresh
        /// or to the futures refresh with its product string; any other kind logs an error and does
        /// not refresh.
        /// </summary>
        private async Task RefreshOrderBook(UniqueExchangeSymbol ues)
        {
            switch (ues.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    await this.BitgetMarketDataProvider.RefreshSpotFullOrderBook(ues.SymbolExchange);
                    break;
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    await this.BitgetMarketDataProvider.RefreshFuturesFullOrderBook(ues.SymbolExchange, "USDT-FUTURES");
                    break;
                case ExchangeInstrumentKind.USDCFuture:
                    await this.BitgetMarketDataProvider.RefreshFuturesFullOrderBook(ues.SymbolExchange, "USDC-FUTURES");
                    break;
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    await this.BitgetMarketDataProvider.RefreshFuturesFullOrderBook(ues.SymbolExchange, "COIN-FUTURES");
                    break;
                default:
                    await Logger.Error("Could not refresh Bitget full orderbook for UniqueExchangeSymbol " + ues.ToString(), "RefreshOrderBook");
                    break;
            }
        }


        /// <summary>
        /// Builds a conversion-only spot instrument for a derivative's base and quote. The exchange
        /// symbol is the two codes joined, e.g. BTC and USDT give BTCUSDT; it is marked untradeable
        /// with DerivativeUnderlyingForCurrencyConversion set. That flag lets
        /// TryParseCurrencyConverterPrice keep it and makes
        /// SubscribeToCurrencyConverterPriceInternal skip it.
        /// </summary>
        private SWInstrument CreateSpecialinstrumentForDerivativeWithoutUnderlyingSpotCurrency(SWInstrument ei)
        {
            //There might not be an underlying spot instrument for a derivative
            //Create an instrument that does not get added to the swInstruments dict, but is used only internally for price conversion using currencyprices
            var si = new SWInstrument();
            si.BobId = this.Id;
            si.ExchangeName = this.ExchangeName;
            si.ExchangeSite = this.ExchangeSite;
            si.SymbolExchange = ei.BaseCurrency + ei.QuoteCurrency;
            si.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
            si.InstrumentKind = InstrumentKind.Spot;

            // The currencies are upper-cased here, while SymbolExchange keeps the casing of the
            // derivative's currencies.
            si.BaseCurrency = ei.BaseCurrency.ToUpper();
            si.QuoteCurrency = ei.QuoteCurrency.ToUpper();
            si.SWInstrumentTradeable = false;
            this.SetSymbolSW(si);
            si.DerivativeUnderlyingForCurrencyConversion = true;

            return si;
        }

        /// <summary>
        /// Maps an instrument kind to the product type string sent with derivative REST requests;
        /// Wallet maps to P2P and any unlisted kind throws NotImplementedException.
        /// </summary>
        private string GetProductType(ExchangeInstrumentKind exchangeInstrumentKind) =>
            exchangeInstrumentKind switch
            {
                ExchangeInstrumentKind.USDTMarginedFuture => "USDT-FUTURES",
                ExchangeInstrumentKind.USDCFuture => "USDC-FUTURES",
                ExchangeInstrumentKind.CoinMarginedFuture => "COIN-FUTURES",
                ExchangeInstrumentKind.Spot => "SPOT",
                ExchangeInstrumentKind.Wallet => "P2P",
                _ => throw new NotImplementedException($"Non spot instrument {exchangeInstrumentKind} not yet catered for")
            };


        #endregion Helper Methods

        #region Interval Mapping

        /// <summary>
        /// Returns the socket-style interval keys for every instrument, spot included, so once the
        /// mappings are populated the list holds the same 13 intervals whatever instrument is
        /// passed.
        /// </summary>
        public override List<Interval> GetSupportedCandleIntervals(ISWInstrument swInstrument)
        {
            return _otherSwIntervalToExchangeIntervalMapping.Keys.ToList();
        }

        /// <summary>
        /// Socket subscriptions use the same names for all kinds; the instrument argument is not
        /// consulted.
        /// </summary>
        internal override bool TryGetExchangeSpecificCandleIntervalForSocketSubscription(Interval interval, SWInstrument swInstrument, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out string? exchangeSpecificInterval)
        {
            return _otherSwIntervalToExchangeIntervalMapping.TryGetValue(interval, out exchangeSpecificInterval);
        }

        /// <summary>
        /// Spot REST requests use the long names such as 1min and 1week; every other kind uses the
        /// socket-style names such as 1m and 1W.
        /// </summary>
        private bool TryGetExchangeSpecificRestCandleInterval(Interval interval, SWInstrument swInstrument, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out string? exchangeSpecificInterval)
        {
            if (swInstrument.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot)
            {
                return _spotRestSwIntervalToExchangeIntervalMapping.TryGetValue(interval, out exchangeSpecificInterval);
            }
            else
            {
                return _otherSwIntervalToExchangeIntervalMapping.TryGetValue(interval, out exchangeSpecificInterval);
            }
        }

        /// <summary>
        /// Fills both forward maps with 13 entries each and derives each reverse map from its
        /// forward map, so every pair appears in both directions. Each engine interval occurs once
        /// per forward map, so no reverse entry is overwritten, and indexer assignment means a
        /// repeat call rewrites the same values instead of throwing.
        /// </summary>
        protected override void PopulateCandleIntervalMappings()
        {
            #region Spot REST Candles

            _spotRestExchangeIntervalToSWIntervalMapping["1min"] = Interval.OneMinute;
            _spotRestExchangeIntervalToSWIntervalMapping["3min"] = Interval.ThreeMinute;
            _spotRestExchangeIntervalToSWIntervalMapping["5min"] = Interval.FiveMinute;
            _spotRestExchangeIntervalToSWIntervalMapping["15min"] = Interval.FifteenMinute;
            _spotRestExchangeIntervalToSWIntervalMapping["30min"] = Interval.ThirtyMinute;
            _spotRestExchangeIntervalToSWIntervalMapping["1h"] = Interval.OneHour;
            _spotRestExchangeIntervalToSWIntervalMapping["4h"] = Interval.FourHours;
            _spotRestExchangeIntervalToSWIntervalMapping["6h"] = Interval.SixHours;
            _spotRestExchangeIntervalToSWIntervalMapping["12h"] = Interval.TwelveHours;
            _spotRestExchangeIntervalToSWIntervalMapping["1day"] = Interval.OneDay;
            _spotRestExchangeIntervalToSWIntervalMapping["3day"] = Interval.ThreeDays;
            _spotRestExchangeIntervalToSWIntervalMapping["1week"] = Interval.OneWeek;
            // Month is 1M in both name sets; in the socket set lower-case 1m is one minute, and
            // the case-sensitive dictionary keeps the two apart.
            _spotRestExchangeIntervalToSWIntervalMapping["1M"] = Interval.OneMonth;

            // Reverse mapping (SW Interval to exchange interval)
            foreach (var kvp in _spotRestExchangeIntervalToSWIntervalMapping)
            {
                _spotRestSwIntervalToExchangeIntervalMapping[kvp.Value] = kvp.Key;
            }

            #endregion

            #region Others REST Candles (Using Websocket Channels)
            // Map the interval names as they are in THIS EXCHANGE to the ones in SW (exchange intervals as keys)
            _otherExchangeIntervalToSWIntervalMapping["1m"] = Interval.OneMinute;
            _otherExchangeIntervalToSWIntervalMapping["3m"] = Interval.ThreeMinute;
            _otherExchangeIntervalToSWIntervalMapping["5m"] = Interval.FiveMinute;
            _otherExchangeIntervalToSWIntervalMapping["15m"] = Interval.FifteenMinute;
            _otherExchangeIntervalToSWIntervalMapping["30m"] = Interval.ThirtyMinute;
            _otherExchangeIntervalToSWIntervalMapping["1H"] = Interval.OneHour;
            _otherExchangeIntervalToSWIntervalMapping["4H"] = Interval.FourHours;
            _otherExchangeIntervalToSWIntervalMapping["6H"] = Interval.SixHours;
            _otherExchangeIntervalToSWIntervalMapping["12H"] = Interval.TwelveHours;
            _otherExchangeIntervalToSWIntervalMapping["1D"] = Interval.OneDay;
            _otherExchangeIntervalToSWIntervalMapping["3D"] = Interval.ThreeDays;
            _otherExchangeIntervalToSWIntervalMapping["1W"] = Interval.OneWeek;
            _otherExchangeIntervalToSWIntervalMapping["1M"] = Interval.OneMonth;

            // Reverse mapping (SW Interval to exchange interval)
            foreach (var kvp in _otherExchangeIntervalToSWIntervalMapping)
            {
                _otherSwIntervalToExchangeIntervalMapping[kvp.Value] = kvp.Key;
            }
            #endregion
        }
        #endregion
    }
}
