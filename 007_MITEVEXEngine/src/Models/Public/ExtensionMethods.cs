/*
 * Extension helpers for the public models: merging per-exchange sets of ExchangeRate, caching
 * currency conversions by property name, and deriving APR and effective interest rates from an
 * instrument's funding interval. Further helpers rehash an SWInstrument and read clock timings out
 * of TimeData. The methods are independent and keep no state of their own.
 */
using System;
using System.Threading.Tasks;
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Models.Public;

public static class ExtensionMethods
{

    public static void AddRange(this ConcurrentHashSet<ExchangeRate> original, ConcurrentHashSet<ExchangeRate> toAdd)
    {
        foreach (var conversion in toAdd)
        {
            original.Add(conversion);
        }
    }

    /// <summary>
    /// Merges pathToAdd into originalPath exchange by exchange, creating a set only for exchanges
    /// that bring at least one rate, so empty sets are never added. TryGetValue covers a key listed
    /// in Keys that is gone by lookup time.
    /// </summary>
    public static void Add(this SWConcDictionary<ExchangeName, ConcurrentHashSet<ExchangeRate>> originalPath, SWConcDictionary<ExchangeName, ConcurrentHashSet<ExchangeRate>> pathToAdd)
    {
        foreach (ExchangeName exchange in pathToAdd.Keys)
        {
            if (pathToAdd.TryGetValue(exchange, out var conversions))
            {
                if (conversions.Count > 0)
                {
                    originalPath.GetOrAdd(exchange, x => new ConcurrentHashSet<ExchangeRate>()).AddRange(conversions);
                }
            }
        }
    }

    /// <summary>
    /// The cache key is propertyName alone. On a miss the converter's result is stored under that
    /// key. On a hit the cached CurrencyConversion has its inputs overwritten and is passed to the
    /// converter's single-argument overload. Its ReturnedValue is then returned.
    /// </summary>
    public static async Task<decimal?> CacheConversionAndReturnValue(this SWConcDictionary<string, CurrencyConversion> conversionsCache, ITheCurrencyConverter currencyConverter, string propertyName, string fromCurrency, string toCurrency, decimal ?sourceValue, ExchangeName exchangeName, ExchangeSite site)
    {
        if(!conversionsCache.TryGetValue(propertyName, out var conversion))
        {
            var converted = await currencyConverter.ConvertCurrency(fromCurrency, toCurrency, sourceValue, exchangeName, site);
            conversion = converted;
            conversionsCache[propertyName] = conversion;
        }
        else
        {
            conversion.From = fromCurrency;
            conversion.To = toCurrency;
            conversion.Initialvalue = sourceValue;
            conversion.ExchangeName = exchangeName;
            conversion.ExchangeSite = site;
            await currencyConverter.ConvertCurrency(conversion);
        }

        return conversion.ReturnedValue;
    }

    public static void PopulatePredictedAPR(this SWTradeMetadatum swMetadatum, ISWInstrument swi)
    {
        swMetadatum.PredictedFundingAPR = InstrumentHelper.CalculateAPR(swi, swMetadatum.PredictedFundingRate);
    }
    public static void PopulateLastAPR(this SWTradeMetadatum swMetadatum, ISWInstrument swi)
    {
        swMetadatum.LastFundingAPR = InstrumentHelper.CalculateAPR(swi, swMetadatum.LastFundingRate);
    }
    public static void PopulatePredictedEIR(this SWTradeMetadatum swMetadatum, ISWInstrument swi)
    {
        var subtractAmount = 1;
        decimal? pow_exponent = null;
        if (swi.FundingIntervalInMinutes == null || swi.FundingIntervalInMinutes == 0)
            return; //no interest is earned.

        // Number of funding periods in a 365-day year, e.g. a 480-minute interval gives 525600 /
        // 480 = 1095.
        pow_exponent = 60 * 24 * 365 / swi.FundingIntervalInMinutes.Value;

        if (swMetadatum.PredictedFundingRate == null)
        {
            return;
        }

        // Compounds the per-period rate over a year. With rate 0.0001 and 1095 periods,
        // 1.0001^1095 − 1 ≈ 0.1157. The maths runs in double, and the cast back to decimal throws
        // if Pow returns NaN or a value outside decimal range.
        swMetadatum.PredictedFundingEIR = (decimal)(Math.Pow((double)(subtractAmount + swMetadatum.PredictedFundingRate)!.Value, (double)pow_exponent.Value) - 1);
    }
    public static void PopulateLastEIR(this SWTradeMetadatum swMetadatum, ISWInstrument swi)
    {
        var subtractAmount = 1;
        decimal? pow_exponent = null;
        if (swi.FundingIntervalInMinutes == null || swi.FundingIntervalInMinutes == 0)
            return; //no interest is earned.
        pow_exponent = 60 * 24 * 365 / swi.FundingIntervalInMinutes.Value;

        if (swMetadatum.LastFundingRate == null)
        {
            return;
        }

        swMetadatum.LastFundingEIR = (decimal)(Math.Pow((double)(subtractAmount + swMetadatum.LastFundingRate)!.Value, (double)pow_exponent.Value) - 1);
    }
    public static void SetSWInstrumentHash(this SWInstrument swi)
    {
        // The hash is built from ExchangeName, ExchangeSite and SymbolSW only, so other field
        // changes do not alter it.
        var newHashCode = MITEVEX.Models.EngineModels.Extensions.GetSWInstrumentHash(swi.ExchangeName, swi.ExchangeSite, swi.SymbolSW);

        swi.HashCode = newHashCode;
    }

    public static DateTime? GetPCClockTimeUTC(this TimeData timeData)
    {
        // Null unless both the before and after REST-call times are present; otherwise the PC time
        // is the average of the two.
        return timeData.DateTimeUtcBeforeRestCall != null && timeData.DateTimeUtcAfterRestCall != null ? TimeUtils.GetAverageDateTime(timeData.DateTimeUtcBeforeRestCall.Value, timeData.DateTimeUtcAfterRestCall.Value) : null;
    }
    public static long GetTimestampDeltaMilliseconds(this TimeData timeData)
    {
        // Server time minus PC clock time, so a positive result means the server is ahead, e.g.
        // 250 when the server reads 0.25 s later. It returns 0 when either is missing, which looks
        // the same as no offset; Valid tells the cases apart.
        if (timeData.ServerTimeUTC != null && timeData.PCClockTimeUTC != null)
        {
            return Convert.ToInt64((timeData.ServerTimeUTC.Value - timeData.PCClockTimeUTC.Value).TotalMilliseconds);
        }

        return 0;
    }

    public static bool Valid(this TimeData timeData)
    {
        return timeData.ServerTimeUTC != null && timeData.PCClockTimeUTC != null;
    }

    public static long GetRestRoundtripTimeMilliseconds(this TimeData timeData)
    {
        // Returns 0 when either timestamp is missing.
        if(timeData.DateTimeUtcAfterRestCall != null && timeData.DateTimeUtcBeforeRestCall != null)
        {
            return Convert.ToInt64((timeData.DateTimeUtcAfterRestCall.Value - timeData.DateTimeUtcBeforeRestCall.Value).TotalMilliseconds);
        }

        return 0;
    }
}
