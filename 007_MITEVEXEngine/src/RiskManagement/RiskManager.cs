/*
 * Values the user's holdings over the last 180 days in the user's base currency and derives Value
 * at Risk and Expected Shortfall figures from the daily series. GetPortfolioRisk drives the work:
 * for each initialised exchange it asks GetConversionRates for daily quote-to-user-currency rates.
 * GetConversionRates uses FindConversionPath to pick a direct or BTC-bridged route and
 * CalculateConversionRate to price that route on each date. Spot balances and futures positions
 * are then priced from daily candles, merged by date and symbol, and turned into returns for the
 * historical, parametric, Cornish-Fisher and contribution calculations.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using MathNet.Numerics.Distributions;
using MathNet.Numerics.Statistics;
using ConcurrentCollections;
using MITEVEX.Engine.Time;

namespace MITEVEX.Engine.RiskManagement;

/// <summary>
/// Holds only the three injected services, set once in the constructor; every result is built from
/// collections created inside each call.
/// </summary>
public class RiskManager
{
    /// <summary>
    /// Supplies exchange DTOs, SW exchanges by unique id, and bobs by exchange name and site; the
    /// bobs are the sources of instruments and daily candles used below.
    /// </summary>
    SubWay _subWay;
    ILogger Logger;
    IEngineSettingsService _engineSettingsService;

    public RiskManager(SubWay subWay, ILogger logger, IEngineSettingsService engineSettingsService)
    {
        _subWay = subWay;
        Logger = logger;
        _engineSettingsService = engineSettingsService;
    }

    /// <summary>
    /// Chooses how to turn one unit of fromCurrency into toCurrency, looking only in the exchange's
    /// own bob and then the live ExchangeName.Binance bob. Each bob may offer one direct pair,
    /// either as listed or reversed with Invert set. Separately, a single two-leg route through BTC
    /// is assembled across both bobs. Instruments flagged DerivativeUnderlyingForCurrencyConversion
    /// are never used, and the method throws when no option is found.
    /// </summary>
    private async Task<ConversionPath> FindConversionPath(ISWExchange swExchange, string fromCurrency, string toCurrency, DateTime testDate)
    {
        var pathOptions = new List<ConversionPathOption>();
        // Fetched before the guarded loops, so an exception from this await leaves the method;
        // only the per-bob instrument lookups are wrapped in try.
        var extraBob = await _subWay.GetBob(ExchangeName.Binance, ExchangeSite.Live);
        List<IBob> bobs = new List<IBob>()
        {
            swExchange.IBob,
            extraBob
        };

        // Pairs are plain concatenations, e.g. ETH and EUR give ETHEUR and EURETH; ETHEUR is used
        // as listed, while EURETH is marked Invert so its rate is taken as 1/close.
        string directPair = fromCurrency + toCurrency;
        string directPairInv = toCurrency + fromCurrency;
        foreach (var ibob in bobs)
        {
            try
            {
                // The else-if means a bob contributes at most one direct option, and the
                // non-inverted symbol wins when both are listed.
                if (ibob.TryGetSWInstrument(directPair, out var dp) && !dp.DerivativeUnderlyingForCurrencyConversion)
                {
                    pathOptions.Add(
                        new ConversionPathOption()
                        {
                            Path = new()
                            {
                                DirectPair = directPair,
                                BobReference = new()
                                {
                                    BobName = ibob.ExchangeName,
                                    BobSite = ibob.ExchangeSite
                                }
                            },
                            PrimaryBob = ibob
                        });
                }
                else if (ibob.TryGetSWInstrument(directPairInv, out var dpi) && !dpi.DerivativeUnderlyingForCurrencyConversion)
                {
                    pathOptions.Add(
                        new ConversionPathOption()
                        {
                            Path = new()
                            {
                                DirectPair = directPairInv,
                                Invert = true,
                                BobReference = new()
                                {
                                    BobName = ibob.ExchangeName,
                                    BobSite = ibob.ExchangeSite
                                }
                            },
                            PrimaryBob = ibob
                        });
                }
            }
            catch (Exception ex)
            {
                // A bob might not be available.
            }
        }

        // IntermediatePairs, IntermediateInversions and BobReferences are parallel lists filled in
        // step, so index i of each describes leg i of the route.
        ConversionPath intermediatePath = new();
        bool fromPathPairFound = false;
        bool toPathPairFound = false;
        foreach (var ibob in bobs)
        {
            try
            {
                // The first bob that lists a from leg fixes it; a later bob cannot replace it.
                if (!fromPathPairFound)
                {
                    // fromCurrency+BTC gives BTC per fromCurrency and is used as listed;
                    // BTC+fromCurrency gives the reverse and is inverted, e.g. a close of 20
                    // contributes 1/20 = 0.05.
                    if (ibob.TryGetSWInstrument(fromCurrency + "BTC", out var fromBtc) && !fromBtc.DerivativeUnderlyingForCurrencyConversion)
                    {
                        intermediatePath.IntermediatePairs.Add(fromCurrency + "BTC");
                        intermediatePath.IntermediateInversions.Add(false);
                        intermediatePath.BobReferences.Add(new BobReference()
                        {
                            BobName= ibob.ExchangeName,
                            BobSite = ibob.ExchangeSite
                        });
                        fromPathPairFound = true;
                    }
                    else if (ibob.TryGetSWInstrument("BTC" + fromCurrency, out var btcFrom) && !btcFrom.DerivativeUnderlyingForCurrencyConversion)
                    {
                        intermediatePath.IntermediatePairs.Add("BTC" + fromCurrency);
                        intermediatePath.IntermediateInversions.Add(true);
                        intermediatePath.BobReferences.Add(new BobReference()
                        {
                            BobName = ibob.ExchangeName,
                            BobSite = ibob.ExchangeSite
                        });
                        fromPathPairFound = true;
                    }
                }
                // Checked in the same iteration, so both legs may come from one bob. If the from
                // leg is found only in the second bob, the to leg must come from that bob too,
                // because the loop ends there.
                if(fromPathPairFound && !toPathPairFound)
                {
                    // Process the opposite side to convert from BTC to toCurrency
                    if (ibob.TryGetSWInstrument("BTC" + toCurrency, out var btcTo) && !btcTo.DerivativeUnderlyingForCurrencyConversion)
                    {
                        intermediatePath.IntermediatePairs.Add("BTC" + toCurrency);
                        intermediatePath.IntermediateInversions.Add(false);
                        intermediatePath.BobReferences.Add(new BobReference()
                        {
                            BobName = ibob.ExchangeName,
                            BobSite = ibob.ExchangeSite
                        });
                        toPathPairFound = true;
                    }
                    else if (ibob.TryGetSWInstrument(toCurrency + "BTC", out var toBtc) && !toBtc.DerivativeUnderlyingForCurrencyConversion)
                    {
                        intermediatePath.IntermediatePairs.Add(toCurrency + "BTC");
                        intermediatePath.IntermediateInversions.Add(true);
                        intermediatePath.BobReferences.Add(new BobReference()
                        {
                            BobName = ibob.ExchangeName,
                            BobSite = ibob.ExchangeSite
                        });
                        toPathPairFound = true;
                    }
                }
                
            }
            catch (Exception ex)
            {
                // A bob might not be available.
            }
        }

        // A route with only one leg found is discarded. PrimaryBob is the bob of the first leg,
        // matched by ExchangeName alone without comparing site.
        if (fromPathPairFound & toPathPairFound)
        {
            pathOptions.Add(new()
            {
                Path = intermediatePath,
                PrimaryBob = bobs.First(b => b.ExchangeName == intermediatePath.BobReferences[0].BobName)
            });
        }

        if (!pathOptions.Any())
            throw new Exception($"Cannot find any conversion path from {fromCurrency} to {toCurrency}");

        // OrderBy on a bool puts false first, so options whose PrimaryBob is the exchange's own
        // bob are ranked ahead. PathLength only decides among options with the same first key, so
        // a direct pair on the own bob beats every option from the other bob.
        return pathOptions.OrderBy(p => p.PrimaryBob.ExchangeName != swExchange.IBob.ExchangeName)
            .ThenBy(p => p.PathLength).First().Path;
    }


    /// <summary>
    /// Prices a path on one date from the per-pair daily closes collected by GetConversionRates.
    /// Every pair on the path must have a key in pairRates, or the indexer throws
    /// KeyNotFoundException. GetConversionRates ensures this by storing an empty map for pairs
    /// whose candles failed, which then shows up here as a missing date.
    /// </summary>
    private decimal CalculateConversionRate(ConversionPath path,
        Dictionary<(string Pair, ExchangeName BobName, ExchangeSite BobSite), Dictionary<DateTime, decimal>> pairRates,
        DateTime date)
    {
        if (path.DirectPair != null)
        {
            var pairKey = (path.DirectPair, path.BobReference.BobName, path.BobReference.BobSite);
            // A direct path that lacks this date falls through to the final throw instead of
            // returning.
            if (pairRates[pairKey].TryGetValue(date, out var rate))
                return path.Invert ? 1m / rate : rate;
        }
        else
        {
            // Legs multiply in order, e.g. an ETHBTC close of 0.05 and then a BTCEUR close of
            // 40000 give 0.05 × 40000 = 2000 EUR per ETH; an inverted leg contributes 1/close.
            decimal result = 1m;
            for (int i = 0; i < path.IntermediatePairs.Count; i++)
            {
                var pairKey = (path.IntermediatePairs[i], path.BobReferences[i].BobName, path.BobReferences[i].BobSite);
                if (pairRates[pairKey].TryGetValue(date, out var rate))
                    result *= path.IntermediateInversions[i] ? 1m / rate : rate;
                else
                    throw new Exception($"Cannot complete conversion rate for path {path.ToString()} on date {date.ToString()}.");
            }
            return result;
        }

        throw new Exception($"Cannot find conversion rate for path {path.ToString()} on date {date.ToString()}.");
    }

    /// <summary>
    /// Builds, for each quote currency, a map from UTC calendar date to the rate that converts one
    /// unit of that currency into userCurrency. Paths are found first, then the pairs they need are
    /// deduplicated per bob so each is fetched once as daily candles, and finally rates are
    /// computed per date. A date missing on any leg throws out of this method; only a zero rate is
    /// filled from an earlier day.
    /// </summary>
    private async Task<Dictionary<string, Dictionary<DateTime, decimal>>> GetConversionRates(
        ISWExchange swExchange,
        HashSet<string> quoteCurrencies,
        string userCurrency,
        DateTime startDate,
        DateTime endDate)
    {
        var conversionRates = new Dictionary<string, Dictionary<DateTime, decimal>>();

        // Find conversion paths for all quote currencies
        var conversionPaths = new Dictionary<string, ConversionPath>();
        foreach (var quoteCurrency in quoteCurrencies)
        {
            // Both ends of this window are inclusive, so a 180-day window yields 181 entries,
            // unlike the trimmed date lists built for the other currencies below.
            if (quoteCurrency == userCurrency)
            {
                // The user's own currency needs no path: it converts at 1 on every day of the window.
                conversionRates[quoteCurrency] = Enumerable.Range(0, (endDate.Date - startDate.Date).Days + 1).ToDictionary(d => startDate.Date.AddDays(d), d => 1m);
            }
            else
            {
                // The path is chosen once, before any candles are seen, and is then used for every
                // date in the window.
                conversionPaths[quoteCurrency] = await FindConversionPath(swExchange, quoteCurrency, userCurrency, endDate.AddDays(-1));
            }
        }
        
        // Group pairs and fetch candles
        var pairsByBob = new Dictionary<(ExchangeName Bob, ExchangeSite Site), HashSet<string>>();
        // The HashSet per bob collapses pairs shared by several paths, e.g. two quote currencies
        // whose BTC routes end in the same BTC-to-userCurrency leg.
        foreach (var path in conversionPaths.Values)
        {
            if (path.DirectPair != null)
            {
                var bobKey = (path.BobReference.BobName, path.BobReference.BobSite);
                if (!pairsByBob.ContainsKey(bobKey))
                    pairsByBob[bobKey] = new HashSet<string>();
                pairsByBob[bobKey].Add(path.DirectPair);
            }
            else
            {
                for (int i = 0; i < path.IntermediatePairs.Count; i++)
                {
                    var bobKey = (path.BobReferences[i].BobName, path.BobReferences[i].BobSite);
                    if (!pairsByBob.ContainsKey(bobKey))
                        pairsByBob[bobKey] = new HashSet<string>();
                    pairsByBob[bobKey].Add(path.IntermediatePairs[i]);
                }
            }
        }

        // Fetch candles per BOB and pair
        var pairRates = new Dictionary<(string Pair, ExchangeName BobName, ExchangeSite BobSite), Dictionary<DateTime, decimal>>();
        foreach (var bobGroup in pairsByBob)
        {
            // Not covered by the try below, so a failure to obtain a bob ends the whole method.
            var bob = await _subWay.GetBob(bobGroup.Key.Bob, bobGroup.Key.Site);
            foreach (var pair in bobGroup.Value)
            {
                try
                {
                    var candles = await bob.GetMarketCandleHistory(
                        pair,
                        MITEVEX.Models.EngineModels.Interval.OneDay,
                        startDate,
                        endDate);

                    // Guarantee one candle per date
                    candles = candles.OrderBy(c => c.StartDateTimeUTC).GroupBy(c => c.StartDateTimeUTC.Date).Select(group => group.First()).ToList();

                    // The dedup above keeps the earliest candle of each UTC date, so this
                    // ToDictionary cannot meet a duplicate key; each close becomes that date's
                    // rate for the pair.
                    pairRates[(pair, bobGroup.Key.Bob, bobGroup.Key.Site)] = candles
                        .ToDictionary(c => c.StartDateTimeUTC.Date, c => c.Close);
                }
                catch (Exception ex)
                {
                    await Logger.Error(ex, nameof(GetConversionRates));
                    // The empty map keeps the key present, so CalculateConversionRate reports a
                    // missing date for this pair instead of failing on the dictionary lookup.
                    pairRates[(pair, bobGroup.Key.Bob, bobGroup.Key.Site)] = new Dictionary<DateTime, decimal>();
                }
            }
        }

        // Calculate conversion rates for all dates
        foreach (var quoteCurrency in quoteCurrencies)
        {
            if (quoteCurrency == userCurrency) continue;

            var path = conversionPaths[quoteCurrency];
            var rates = new Dictionary<DateTime, decimal>();

            // The date list is the union across every fetched pair, not only the pairs on this
            // path. A date known to some other pair but absent from this path's legs therefore
            // makes CalculateConversionRate throw.
            var dates = pairRates.Values
                .SelectMany(r => r.Keys)
                .Distinct()
                .OrderBy(d => d).ToList();

            // Keeps at most the newest days dates, matching TrimCandles, e.g. 181 distinct dates
            // against a 180-day window drop the oldest one.
            var days = endDate.Subtract(startDate).Days;
            if (dates.Count > days)
                dates = dates.Skip(dates.Count - days).ToList();

            foreach (var date in dates)
            {
                var rate = CalculateConversionRate(path, pairRates, date);
                // Dates run in ascending order, so rates holds only earlier dates and the Max over
                // k < date is the latest of them. A zero rate takes that value, and a zero on the
                // first date has no predecessor and throws.
                if (rate != 0m)
                    rates[date] = rate;
                else if (rates.Any())
                    rates[date] = rates[rates.Keys.Where(k => k < date).Max()];
                else
                    throw new Exception($"Cannot find conversion rate for path {path.ToString()} on date {date.ToString()}.");
            }
            conversionRates[quoteCurrency] = rates;
        }

        return conversionRates;
    }

    /// <summary>
    /// Builds (endDate - startDate).Days flat candles starting one day after startDate, so a
    /// 180-day window gives 180 candles whose last falls on endDate's day. Each candle keeps
    /// startDate's time of day, and callers key them by .Date.
    /// </summary>
    private List<MarketCandleDTO> GetUSDTCandles(DateTime startDate, DateTime endDate)
    {
        // Generate USDT candle with constant price 1.0 for each day in the range
        return Enumerable.Range(0, (endDate - startDate).Days)
            .Select(offset => new MarketCandleDTO
            {
                StartDateTimeUTC = startDate.AddDays(offset + 1),
                Open = 1m,
                High = 1m,
                Low = 1m,
                Close = 1m,
                Volume = 0m
            })
            .ToList();
    }

    /// <summary>
    /// confidenceLevel must lie strictly between 0 and 1, because 1 - confidenceLevel is used as a
    /// tail probability and fed to an inverse normal CDF. A holdingPeriodDays above 1 switches the
    /// historical figures to overlapping multi-day returns and scales the parametric ones by its
    /// square root. An exchange id that cannot be resolved throws ArgumentException, while a
    /// failing balance or position is logged and skipped.
    /// </summary>
    public async Task<PortfolioRiskResult> GetPortfolioRisk(double confidenceLevel, int holdingPeriodDays = 1)
    {
        // Get portfolio values over the last 180 days, and calculate daily and holding period returns from these
        // Plus calc current VaR and ES
        var swExchangeDTOs = await _subWay.GetSWExchangeDTOs();

        // Used only to time the run for the final log line.
        var start = SWDateTime.UTCNow;

        string userCurrency = _engineSettingsService.GetUserBaseCurrency();
        if (userCurrency == null) userCurrency = "USD";

        Dictionary<DateTime, List<HistoricalPosition>> dailyAccountValues = new Dictionary<DateTime, List<HistoricalPosition>>();

        foreach (var swExchangeDTO in swExchangeDTOs.Where(a => a.Initialised))
        {
            if (!_subWay.TryGetSWExchange(swExchangeDTO.UniqueId, out var swExchange))
                throw new ArgumentException("Invalid API key");

            const string spotQuoteCurrency = "USDT";

            await Logger.Info($"Starting portfolio risk calculation.");
            var tmpStartTime = SWDateTime.UTCNow;
            // Each exchange computes its window from the current time when its turn comes, so the
            // windows of successive exchanges can differ by the time spent on earlier ones.
            var startDate = tmpStartTime.AddDays(-180);
            var endDate = SWDateTime.UTCNow;
            var balances = swExchange.GetBalances();
            var positions = swExchange.GetPositions();
            // USDT is always included because spot balances are valued in USDT; futures positions
            // add their own quote currencies.
            var quoteCurrencies = positions.Select(p => p.QuoteCurrency).Union(new[] { spotQuoteCurrency }).ToHashSet();

            var conversionRates = await GetConversionRates(swExchange, quoteCurrencies, userCurrency, startDate, endDate);

            // Process Spot balances
            foreach (var balance in balances.Where(b => b.BaseCurrency_WalletBalance != 0))
            {
                try
                {
                    string symbol;
                    List<MarketCandleDTO> candles;
                    // A USDT balance is valued with the flat candles at 1; any other asset is
                    // priced through its asset+USDT pair on the exchange's own bob.
                    if (balance.BaseCurrency == spotQuoteCurrency)
                    {
                        symbol = spotQuoteCurrency;
                        // For USDT balances, directly get the candles without converting
                        candles = GetUSDTCandles(startDate, endDate);
                    }
                    else
                    {
                        symbol = balance.BaseCurrency + spotQuoteCurrency;
                        candles = await swExchange.IBob.GetMarketCandleHistory(
                            symbol,
                            MITEVEX.Models.EngineModels.Interval.OneDay,
                            startDate,
                            endDate);
                    }

                    // Trimming keeps the newest days candles so the series lines up with the
                    // trimmed conversion-rate dates.
                    candles = TrimCandles(candles, startDate, endDate);

                    foreach (var candle in candles)
                    {
                        var date = candle.StartDateTimeUTC.Date;
                        // The indexer throws KeyNotFoundException when the rate map lacks this
                        // date. The catch then logs it and moves to the next balance, and the days
                        // already added for this balance stay in dailyAccountValues.
                        var conversionRate = conversionRates[spotQuoteCurrency][date];
                        if (!dailyAccountValues.ContainsKey(date)) 
                            dailyAccountValues[date] = new List<HistoricalPosition>();

                        // Today's wallet balance is applied to every past close, so the history
                        // shows how the current holdings would have been valued. E.g. 2 ETH at a
                        // close of 3000 USDT with a rate of 0.9 gives 2 × 3000 × 0.9 = 5400 in the
                        // user's currency.
                        dailyAccountValues[date].Add(new HistoricalPosition()
                        {
                            Symbol = symbol,
                            Quantity = balance.BaseCurrency_WalletBalance,
                            Price = candle.Close,
                            QuoteCurrency = spotQuoteCurrency,
                            ConversionRate = conversionRate,
                            ValueInUser = balance.BaseCurrency_WalletBalance * candle.Close * conversionRate
                        });
                    }
                }
                catch (Exception ex)
                {
                    await Logger.Error(ex, nameof(GetPortfolioRisk));
                }
            }
            // Process Futures positions
            foreach (var position in positions.Where(p => p.QuantityExchange != 0))
            {
                try
                {
                    // Same valuation as for spot balances, but the symbol, candles and quote
                    // currency come from the position itself.
                    var candles = await swExchange.IBob.GetMarketCandleHistory(
                        position.SymbolSW,
                        MITEVEX.Models.EngineModels.Interval.OneDay,
                        startDate,
                        endDate);

                    candles = TrimCandles(candles, startDate, endDate);

                    foreach (var candle in candles)
                    {
                        var date = candle.StartDateTimeUTC.Date;
                        // The quote currency is always present in conversionRates because
                        // quoteCurrencies was built from these same positions; a date missing from
                        // its map still throws into the catch.
                        var conversionRate = conversionRates[position.QuoteCurrency][date];

                        if (!dailyAccountValues.ContainsKey(date)) 
                            dailyAccountValues[date] = new List<HistoricalPosition>();

                        // Again the current QuantityExchange multiplies each past close.
                        dailyAccountValues[date].Add(new HistoricalPosition()
                        {
                            Symbol = position.SymbolSW,
                            Quantity = position.QuantityExchange,
                            Price = candle.Close,
                            QuoteCurrency = position.QuoteCurrency,
                            ConversionRate = conversionRate,
                            ValueInUser = position.QuantityExchange * candle.Close * conversionRate
                        });
                    }
                }
                catch (Exception ex)
                {
                    await Logger.Error(ex, nameof(GetPortfolioRisk));
                }
            }
        }

        // Calculate portfolio returns
        var portfolioValues = dailyAccountValues.ToDictionary(
            kvp => kvp.Key,
            kvp => kvp.Value.GroupBy(p => p.Symbol)
                .Select(g => new HistoricalPosition
                {
                    Symbol = g.Key,
                    Quantity = g.Sum(p => p.Quantity),
                    Price = g.Average(p => p.Price),
                    QuoteCurrency = g.First().QuoteCurrency,
                    ConversionRate = g.Average(p => p.ConversionRate),
                    ValueInUser = g.Sum(p => p.ValueInUser)
                })
                .ToList());

        // portfolioValues merges all exchanges per date: positions sharing a Symbol have Quantity
        // and ValueInUser summed, while Price and ConversionRate are averaged. Sorting the keys
        // gives the chronological axis shared by dailyValues, portfolioReturns and the result's
        // Dates.
        var riskPeriodDays = portfolioValues.Keys.OrderBy(d => d).ToArray();
        var dailyValues = new double[riskPeriodDays.Length];
        var portfolioReturns = new double[riskPeriodDays.Length];
        var holdingPeriodReturnsList = new List<double>(); 

        for (int i = 0; i < riskPeriodDays.Length; i++)
        {
            // The sum of ValueInUser for the date, converted from decimal to double for the
            // statistics.
            dailyValues[i] = Convert.ToDouble(portfolioValues[riskPeriodDays[i]].Sum(p => p.ValueInUser));

            // Index 0 has no previous day and stays 0.0, and that zero is part of every statistic
            // taken from portfolioReturns below. E.g. 10000 followed by 9500 gives (9500 - 10000)
            // / 10000 = -0.05.
            if (i > 0)
                portfolioReturns[i] = (dailyValues[i] - dailyValues[i - 1]) / dailyValues[i - 1];
        }

        if (holdingPeriodDays > 1)
        {
            // Windows overlap, e.g. 180 values with holdingPeriodDays 5 give 175 returns, each
            // comparing day i with day i - 5.
            for (int i = holdingPeriodDays; i < dailyValues.Length; i++)
            {
                double periodReturn = (dailyValues[i] - dailyValues[i - holdingPeriodDays]) / dailyValues[i - holdingPeriodDays];
                
                holdingPeriodReturnsList.Add(periodReturn);
            }
        }

        // With no dated values at all, Last() throws InvalidOperationException.
        var currentPortfolioValue = dailyValues.Last();

        // Calculate z-scores from confidence levels
        var normal = Normal.WithMeanStdDev(0, 1);
        // Holds the z for the tail probability 1 - confidenceLevel whatever that level is, e.g.
        // about -1.645 for 0.95. It is negative for any confidence above 0.5, which is why the
        // results below pass through Math.Abs.
        var zScore95 = normal.InverseCumulativeDistribution(1 - confidenceLevel);

        var result = new PortfolioRiskResult
        {
            HoldingPeriodDays = holdingPeriodDays,
            UserCurrency = userCurrency,
            DailyReturns = portfolioReturns,
            Dates = riskPeriodDays,
            PortfolioValues = dailyValues
        };

        // Calculate VaR and ES
        if (holdingPeriodDays == 1)
        {
            // 1-day VaR calculations
            var sortedReturns = portfolioReturns.OrderBy(x => x).ToArray();

            // Position of the tail return: 180 returns at 0.95 give floor(0.05 × 179) = 8, the
            // ninth smallest. The clamp keeps the index inside the array.
            var index = (int)Math.Floor((1 - confidenceLevel) * (sortedReturns.Length - 1));
            index = Math.Max(0, Math.Min(index, sortedReturns.Length - 1));

            var stdDev = portfolioReturns.StandardDeviation();

            // HistoricalES averages the index+1 smallest returns, e.g. the nine worst above. With
            // σ 0.02 and a value of 10000, ParametricVaR is |-1.645 × 0.02 × 10000| ≈ 329.
            result.HistoricalVaR = Math.Abs(sortedReturns[index]) * currentPortfolioValue;
            result.ParametricVaR = Math.Abs(zScore95 * stdDev * currentPortfolioValue);
            result.ModifiedVaR = CalculateModifiedVaR(portfolioReturns, currentPortfolioValue, confidenceLevel);
            result.HistoricalES = Math.Abs(sortedReturns.Take(index+1).Average()) * currentPortfolioValue;
            result.ParametricES = CalculateParametricES(portfolioReturns, currentPortfolioValue, confidenceLevel);
        }
        else
        {
            // Historical holding period returns, parametric measures scaled by the square root of the holding period
            var sortedReturns = holdingPeriodReturnsList.OrderBy(x => x).ToArray();

            // Needs more than holdingPeriodDays dated values; otherwise the list is empty, the
            // clamp yields 0, and indexing the empty array throws.
            var index = (int)Math.Floor((1 - confidenceLevel) * (sortedReturns.Length - 1));
            index = Math.Max(0, Math.Min(index, sortedReturns.Length - 1));

            result.HistoricalVaR = Math.Abs(sortedReturns[index]) * currentPortfolioValue;
            result.HistoricalES = Math.Abs(sortedReturns.Take(index + 1).Average()) * currentPortfolioValue;

            // Volatility still comes from the daily returns and is scaled by √h, e.g. h = 10
            // multiplies each parametric figure by about 3.162.
            var stdDev = portfolioReturns.StandardDeviation();
            var sqrtH = Math.Sqrt(holdingPeriodDays);

            result.ParametricVaR = Math.Abs(zScore95 * stdDev * sqrtH * currentPortfolioValue);
            result.ModifiedVaR = CalculateModifiedVaR(portfolioReturns, currentPortfolioValue, confidenceLevel) * sqrtH;
            result.ParametricES = CalculateParametricES(portfolioReturns, currentPortfolioValue, confidenceLevel) * sqrtH;
        }



        // Calculate VaR contributions using the portfolio values around the VaR return day
        result.VaRContributions = CalculateVaRContributions(portfolioValues, portfolioReturns, result.HistoricalVaR, confidenceLevel);

        await Logger.Info($"Finished {holdingPeriodDays}-day portfolio risk calculation in {SWDateTime.UTCNow.Subtract(start).TotalSeconds} seconds.");
        return result;
    }

    /// <summary>
    /// Drops candles from the front until at most (endDate - startDate).Days remain, which keeps
    /// the newest ones when the list is ascending; shorter lists are returned unchanged. With a
    /// 180-day window, a list of 181 loses its first candle.
    /// </summary>
    private List<MarketCandleDTO> TrimCandles(List<MarketCandleDTO> candles, DateTime startDate, DateTime endDate)
    {
        var days = endDate.Subtract(startDate).Days;

        if (candles.Count > days)
            return candles.Skip(candles.Count - days).ToList();

        return candles;
    }

    /// <summary>
    /// Splits portfolioVaR across symbols in proportion to how far each symbol's value moved on the
    /// day whose return sits at the same tail index used in GetPortfolioRisk. Array.IndexOf returns
    /// the first day with that return. Positions are then taken by enumeration order of
    /// dailyPositions at that index and the one before it, so worstDate must be at least 1.
    /// </summary>
    private Dictionary<string, double> CalculateVaRContributions(
        Dictionary<DateTime, List<HistoricalPosition>> dailyPositions,
        double[] portfolioReturns,
        double portfolioVaR, double confidenceLevel)
    {
        var contributions = new Dictionary<string, double>();

        // Get unique symbols across all dates
        var symbols = dailyPositions.Values
            .SelectMany(v => v.Select(p => p.Symbol)).Distinct().ToList();

        // Find worst return index
        var sortedReturns = portfolioReturns.OrderBy(x => x).ToArray();
        var index = (int)Math.Floor((1 - confidenceLevel) * (sortedReturns.Length - 1));
        index = Math.Max(0, Math.Min(index, sortedReturns.Length - 1));

        // Get corresponding dates for the worst return
        var worstDate = Array.IndexOf(portfolioReturns, sortedReturns[index]);
        var currentPositions = dailyPositions.ElementAt(worstDate).Value;
        var prevPositions = dailyPositions.ElementAt(worstDate - 1).Value;

        // Calculate portfolio change between the worst return days
        var currentTotal = Convert.ToDouble(currentPositions.Sum(p => p.ValueInUser));
        var prevTotal = Convert.ToDouble(prevPositions.Sum(p => p.ValueInUser));
        var totalChange = Math.Abs(currentTotal - prevTotal);

        foreach (var symbol in symbols)
        {
            // Get position values for current and previous day
            var currentSymbolValue = Convert.ToDouble(currentPositions.Where(p => p.Symbol == symbol).Sum(p => p.ValueInUser));
            var prevSymbolValue = Convert.ToDouble(prevPositions.Where(p => p.Symbol == symbol).Sum(p => p.ValueInUser));

            var symbolChange = Math.Abs(currentSymbolValue - prevSymbolValue);
            // Each absolute move is scaled by portfolioVaR / totalChange, e.g. a portfolio move of
            // 500, a symbol move of 300 and a VaR of 400 give 300 × 400 / 500 = 240.
            contributions[symbol] = symbolChange * (portfolioVaR / totalChange);
        }

        return contributions;
    }

    /// <summary>
    /// Beta-based split: each symbol gets a daily return series from consecutive entries of
    /// dailyPositions. That series is regressed on portfolioReturns as covariance over variance,
    /// and the beta is weighted by the symbol's value in the last entry relative to the portfolio
    /// total there. dailyPositions must hold at least portfolioReturns.Length entries.
    /// </summary>
    private Dictionary<string, double> CalculateVaRContributionsAlternative(
        Dictionary<DateTime, List<HistoricalPosition>> dailyPositions,
        double[] portfolioReturns,
        double portfolioVaR)
    {
        var contributions = new Dictionary<string, double>();

        // Get unique symbols across all dates
        var symbols = dailyPositions.Values
            .SelectMany(v => v.Select(p => p.Symbol)).Distinct().ToList();

        // Current total portfolio value
        double currentTotal = Convert.ToDouble(dailyPositions.Values.Last().Sum(p => p.ValueInUser));

        foreach (var symbol in symbols)
        {
            // Calculate asset returns for each time point
            var assetReturns = new double[portfolioReturns.Length];

            for (int i = 1; i < portfolioReturns.Length; i++)
            {
                var prevDayPositions = dailyPositions.ElementAt(i - 1);
                var currentDayPositions = dailyPositions.ElementAt(i);

                var prevValue = prevDayPositions.Value
                    .Where(p => p.Symbol == symbol)
                    .Sum(p => Convert.ToDouble(p.ValueInUser));

                var currentValue = currentDayPositions.Value
                    .Where(p => p.Symbol == symbol)
                    .Sum(p => Convert.ToDouble(p.ValueInUser));

                // Index 0 stays 0 like portfolioReturns[0], and a day with no previous value
                // counts as a zero return, so both arrays keep the same length and alignment.
                assetReturns[i] = prevValue != 0 ? (currentValue - prevValue) / prevValue : 0;
            }

            double beta = assetReturns.Covariance(portfolioReturns) / portfolioReturns.Variance();

            // Current value of the asset
            double weight = Convert.ToDouble(dailyPositions.Values.Last().Where(p => p.Symbol == symbol)
                .Sum(p => p.ValueInUser));

            // E.g. a symbol worth 4000 in a 10000 portfolio, with beta 1.2 and a VaR of 500, gets
            // 4000 × 1.2 × 500 / 10000 = 240.
            contributions[symbol] = weight * beta * (portfolioVaR / currentTotal);
        }

        return contributions;
    }

    /// <summary>
    /// Calculates the Modified Value at Risk (MVaR) using the Cornish-Fisher expansion
    /// </summary>
    private double CalculateModifiedVaR(double[] returns, double currentValue, double confidenceLevel)
    {
        var normal = Normal.WithMeanStdDev(0, 1);
        var z = normal.InverseCumulativeDistribution(1 - confidenceLevel);
        var sigma = returns.StandardDeviation();
        var skewness = returns.Skewness();
        var kurtosis = returns.Kurtosis();

        // Adjusts the normal quantile for the sample's skewness and kurtosis, and with both at
        // zero modifiedZ equals z. E.g. z -1.645 with skewness -0.5 and kurtosis 0 gives -1.645 -
        // 0.142 + 0.005 ≈ -1.782, so negative skew deepens the loss. No mean term is used, and
        // Math.Abs returns the figure as positive.
        var modifiedZ = z + (Math.Pow(z, 2) - 1) * skewness / 6 +
                           (Math.Pow(z, 3) - 3 * z) * kurtosis / 24 -
                           (2 * Math.Pow(z, 3) - 5 * z) * Math.Pow(skewness, 2) / 36;

        return Math.Abs(modifiedZ * sigma * currentValue);
    }

    /// <summary>
    /// Calculates the Expected Shortfall using the parametric (normal) distribution
    /// </summary>
    private double CalculateParametricES(double[] returns, double currentValue, double confidenceLevel)
    {
        var normal = Normal.WithMeanStdDev(0, 1);
        var z = normal.InverseCumulativeDistribution(1 - confidenceLevel);
        var sigma = returns.StandardDeviation();

        // Normal expected shortfall: the density at z divided by the tail probability, times σ and
        // the value, with no mean term. For 0.95, φ(-1.645) ≈ 0.103 and 0.103 / 0.05 ≈ 2.06, so σ
        // 0.02 and a value of 10000 give about 412.
        var es = normal.Density(z) / (1 - confidenceLevel) * sigma * currentValue;

        return Math.Abs(es);
    }
}
