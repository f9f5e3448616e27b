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
    /// Group separators and all the decimals the value holds: 12345.6700 gives "12,345.67" in an
    /// English culture. Null gives an empty string.
    /// </summary>
    public static string ToNiceNumber(this decimal value) =>
        value.ToString("N" + value.GetDecimals(), CultureInfo.CurrentCulture);

    public static string ToNiceNumber(this decimal? value) => value.HasValue ? value.Value.ToNiceNumber() : "";
}
