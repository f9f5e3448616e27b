using System.Text;

namespace MITEVEX.Core.Utilities;

public static class StringUtils
{
    /// <summary>
    /// Puts a space before each word that starts with a capital: "LimitChase" gives "Limit Chase",
    /// and a run of capitals stays one word, so "SmartTWAP" gives "Smart TWAP" and "POVOrder"
    /// gives "POV Order".
    /// </summary>
    public static string SeparateStringOnCapitalLetters(this string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;

        var builder = new StringBuilder(text.Length + 8);
        for (int i = 0; i < text.Length; i++)
        {
            var c = text[i];
            if (i > 0 && char.IsUpper(c))
            {
                var previous = text[i - 1];
                var nextIsLower = i + 1 < text.Length && char.IsLower(text[i + 1]);
                if (char.IsLower(previous) || char.IsDigit(previous) || (char.IsUpper(previous) && nextIsLower))
                    builder.Append(' ');
            }
            builder.Append(c);
        }
        return builder.ToString();
    }

    public static string SeparateOnCapitalLetters(this Enum value) => value.ToString().SeparateStringOnCapitalLetters();
}
