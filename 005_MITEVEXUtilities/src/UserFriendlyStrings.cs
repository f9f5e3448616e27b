/*
 * Turns four enum types into display text through extension methods that look up dictionaries
 * built once in the static constructor. Most texts are the enum member names; instrument kinds use
 * two fixed labels and pass the rest through StringUtils.SeparateOnCapitalLetters.
 */
namespace MITEVEX.Utilities;

public static class UserFriendlyStrings
{
    static UserFriendlyStrings()
    {
        SExchangeNames = GetEnumNames<WebService.Models.ExchangeName>();
        SCoinClassificationNames = GetEnumNames<Models.EngineModels.CoinClassification>();
        SExchangeSiteNames = GetEnumNames<WebService.Models.ExchangeSite>();
        SExchangeInstrumentKindNames = GetEnumNames<WebService.Models.ExchangeInstrumentKind>(x => x switch
        {
            WebService.Models.ExchangeInstrumentKind.LinearDerivative => "Stable Coin Margined Derivative",
            WebService.Models.ExchangeInstrumentKind.InverseDerivative => "Coin Margined Derivative",
            _ => Core.Utilities.StringUtils.SeparateOnCapitalLetters(x)
        });
    }

    private static readonly Dictionary<int, string> SExchangeNames;
    private static readonly Dictionary<int, string> SCoinClassificationNames;
    private static readonly Dictionary<int, string> SExchangeInstrumentKindNames;
    private static readonly Dictionary<int, string> SExchangeSiteNames;

    public static string ToFriendlyName(this Models.EngineModels.CoinClassification value)
    {
        // An undefined value, such as an arbitrary integer cast to the enum, has no key, and the
        // lookup throws KeyNotFoundException.
        return SCoinClassificationNames[(int)value];
    }

    public static string ToFriendlyName(this WebService.Models.ExchangeInstrumentKind value)
    {
        return SExchangeInstrumentKindNames[(int)value];
    }

    public static string ToFriendlyName(this WebService.Models.ExchangeName value)
    {
        return SExchangeNames[(int)value];
    }

    public static string ToFriendlyName(this WebService.Models.ExchangeSite value)
    {
        return SExchangeSiteNames[(int)value];
    }

    /// <summary>
    /// For int-based enums GetHashCode returns the numeric value, matching the (int) casts in the
    /// lookups; two members sharing one value would give a duplicate key, which ToDictionary
    /// rejects, failing type initialization.
    /// </summary>
    private static Dictionary<int, string> GetEnumNames<TEnum>() where TEnum : struct, Enum =>
        Enum.GetValues<TEnum>().ToDictionary(x => x.GetHashCode(), x => x.ToString());

    private static Dictionary<int, string> GetEnumNames<TEnum>(Func<TEnum, string> transform) where TEnum : struct, Enum =>
        Enum.GetValues<TEnum>().ToDictionary(x => x.GetHashCode(), transform);
}
