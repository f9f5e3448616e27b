using System.Globalization;

namespace MITEVEX.Core.Utilities;

public static class NumberUtils
{
    /// <summary>
    /// The decimal places the value needs, trailing zeros left out: 0.00123 and 0.001230 give 5,
    /// 100 gives 0. Null gives 0.
    /// </summary>
    public static int GetDecimals(this decimal value)
    {
        // Dividing by 1 with 28 zeros strips the trailing zeros from the scale.
        var normalized = value / 1.0000000000000000000000000000m;
        return (decimal.GetBits(normalized)[3] >> 16) & 0xFF;
    }

    public static int GetDecimals(this decimal? value) => value.HasValue ? value.Value.GetDecimals() : 0;

    /// <summary>
    /// The step of the value's last decimal place: 1.25 gives 0.01, 0.0010 gives 0.001, 3 gives 1.
    /// </summary>
    public static decimal GetExactIncrement(decimal value) => 1m / (decimal)Math.Pow(10, value.GetDecimals());

    /// <summary>
    /// Group separators and all the decimals the value holds: 12345.6700 gives "12,345.67" in an
    /// English culture. Null gives an empty string.
    /// </summary>
    public static string ToNiceNumber(this decimal value) =>
        value.ToString("N" + value.GetDecimals(), CultureInfo.CurrentCulture);

    public static string ToNiceNumber(this decimal? value) => value.HasValue ? value.Value.ToNiceNumber() : "";

    /// <summary>
    /// A minimum or step size as text: "" for null, else ToNiceNumber.
    /// </summary>
    public static string FormatQuantity(decimal? value) => value.ToNiceNumber();

    /// <summary>
    /// The value without trailing zeros; decimals is the count left: 0.123400 gives 0.1234 and 4.
    /// </summary>
    public static decimal TrimDecimal(decimal value, out int decimals)
    {
        decimals = value.GetDecimals();
        return Math.Round(value, decimals);
    }

    /// <summary>
    /// The nearest multiple of stepSize (halves to even): 0.123456 with step 0.001 gives 0.123. A
    /// zero step returns the value.
    /// </summary>
    public static decimal RoundToNearestValue(this decimal value, decimal stepSize)
    {
        if (stepSize == 0)
            return value;
        return TrimDecimal(Math.Round(value / stepSize) * stepSize, out _);
    }

    /// <summary>
    /// The smallest multiple of stepSize not below the value: 1.231 with step 0.01 gives 1.24. A
    /// zero step returns the value.
    /// </summary>
    public static decimal RoundUpToNearestValue(decimal value, decimal stepSize)
    {
        if (stepSize == 0)
            return value;
        return TrimDecimal(Math.Ceiling(value / stepSize) * stepSize, out _);
    }

    /// <summary>
    /// The largest multiple of stepSize not above the value: 1.239 with step 0.01 gives 1.23. A
    /// zero step returns the value.
    /// </summary>
    public static decimal RoundDownToNearestValue(decimal value, decimal stepSize)
    {
        if (stepSize == 0)
            return value;
        return TrimDecimal(Math.Floor(value / stepSize) * stepSize, out _);
    }

    /// <summary>
    /// The largest multiple of stepSize not above the value: 1.2399 with step 0.01 gives 1.23.
    /// Null when the value or step is missing, or the step is zero.
    /// </summary>
    public static decimal? RoundValueDownToStepSize(this decimal value, decimal? stepSize) => RoundValueDownToStepSize((decimal?)value, stepSize);

    public static decimal? RoundValueDownToStepSize(this decimal? value, decimal? stepSize)
    {
        if (value is null || stepSize is null || stepSize.Value == 0)
            return null;
        return TrimDecimal(Math.Floor(value.Value / stepSize.Value) * stepSize.Value, out _);
    }

    /// <summary>
    /// Rounds to the given number of significant digits: 1234.5 to 4 gives 1235, 0.00123456 gives
    /// 0.001235.
    /// </summary>
    public static decimal RoundToSignificantPlaces(this decimal value, int significantPlaces)
    {
        if (value == 0)
            return 0;
        int decimals = significantPlaces - ((int)Math.Floor(Math.Log10((double)Math.Abs(value))) + 1);
        if (decimals >= 0)
            return Math.Round(value, Math.Min(decimals, 28), MidpointRounding.AwayFromZero);
        decimal scale = (decimal)Math.Pow(10, -decimals);
        return Math.Round(value / scale, MidpointRounding.AwayFromZero) * scale;
    }

    /// <summary>
    /// Rounds by magnitude: four significant digits, but never into the whole part. 2500.37 gives
    /// 2500, 12.3456 gives 12.35, 0.00123456 gives 0.001235.
    /// </summary>
    public static decimal RoundDecimalForDisplay(this decimal value)
    {
        var abs = Math.Abs(value);
        if (abs >= 1000 || abs == 0)
            return Math.Round(value, 0);
        var decimals = 3;
        for (var x = abs; x >= 10; x /= 10) decimals--;
        for (var x = abs; x < 1; x *= 10) decimals++;
        return TrimDecimal(Math.Round(value, Math.Min(decimals, 28)), out _);
    }

    /// <summary>
    /// Short form with a K, M, B or T suffix: 1234567 gives "1.2M", 950 gives "950".
    /// </summary>
    public static string AbbreviateNumber(decimal value, int maxDecimalPlaces = 1)
    {
        var abs = Math.Abs(value);
        var (divisor, suffix) = abs >= 1_000_000_000_000m ? (1_000_000_000_000m, "T")
            : abs >= 1_000_000_000m ? (1_000_000_000m, "B")
            : abs >= 1_000_000m ? (1_000_000m, "M")
            : abs >= 1_000m ? (1_000m, "K")
            : (1m, "");
        var format = maxDecimalPlaces > 0 ? "0." + new string('#', maxDecimalPlaces) : "0";
        return Math.Round(value / divisor, maxDecimalPlaces).ToString(format, CultureInfo.CurrentCulture) + suffix;
    }

    /// <summary>
    /// Simple annual rate of a rate paid every period: 0.0001 per 8 hours over 1095 periods gives 0.1095.
    /// </summary>
    public static decimal GetSimpleRateGivenPeriodRate(decimal periodRate, decimal periodsPerYear) => periodRate * periodsPerYear;

    /// <summary>
    /// Effective annual rate of a continuously compounded one: e^r - 1, so 0.1 gives about 0.10517.
    /// </summary>
    public static decimal GetSimpleRateGivenContinuouslyCompoundedRate(decimal continuouslyCompoundedRate) => (decimal)(Math.Exp((double)continuouslyCompoundedRate) - 1);

    /// <summary>
    /// Order-book price groupings: the price increment times 1, 2, 5, 10, 20, 50 and so on, twelve
    /// at most, none above a hundredth of the price when a price is given.
    /// </summary>
    public static List<decimal> GetPriceGroupingIncrements(decimal? price, decimal priceIncrement)
    {
        var increments = new List<decimal>();
        decimal[] steps = { 1m, 2m, 5m };
        decimal magnitude = priceIncrement;
        for (int i = 0; priceIncrement > 0 && increments.Count < 12; i++)
        {
            decimal increment = magnitude * steps[i % 3];
            if (price.HasValue && increments.Count > 0 && increment > price.Value / 100)
                break;
            increments.Add(increment);
            if (i % 3 == 2)
                magnitude *= 10;
        }
        return increments;
    }
}
