/*
 * Extension helpers that shape values and strings for fixed-width Telegram text.
 */
using MITEVEX.Engine.TelegramBot.Controllers;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Utilities;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.TelegramBot;

public static class TelegramUtils
{
   /// <summary>
   /// Decimals are used as they are; other values are parsed from ToString. Unparseable values, and
   /// the None or unknown formats, return the input object unchanged, and null stays null.
   /// TwoDecimals uses the current culture, so 1234.5 gives "1,234.50" under en-US.
   /// </summary>
   internal static object FormatValue(this object? displayValue, TelegramFormatting selectedFormat)
   {
      if (displayValue == null) return null;
      decimal value;
      if (displayValue is decimal decimalValue)
      {
         value = decimalValue;
      }
      else if (!decimal.TryParse(displayValue.ToString(), out value))
      {
         return displayValue;
      }

      switch (selectedFormat)
      {
         case TelegramFormatting.None:
            return displayValue;
         case TelegramFormatting.Magnitude:
            return NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(value));
         case TelegramFormatting.TwoDecimals:
            return value.ToString("N2");
         case TelegramFormatting.Abbreviated:
            return NumberUtils.AbbreviateNumber(value);
         default:
            return displayValue;
      }


   }

   /// <summary>
   /// Cuts the text to length, or pads it with spaces to length, so columns line up.
   /// </summary>
   internal static string TruncateAndStuff(this string text, int length)
   {
      // Null becomes empty, so the result always has exactly length characters; "abc" with length
      // 5 gives "abc  ".
      text ??= "";
      return text.Length > length ? text.Substring(0, length) : text.PadRight(length);
   }

   internal static string Truncate(this string text, int maxLength)
   {
      // Null or empty input is returned as it is, and shorter text is never padded.
      if (string.IsNullOrEmpty(text) || text.Length <= maxLength) return text;
      return text.Substring(0, maxLength);
   }

   /// <summary>
   /// Returns the full enum member name.
   /// </summary>
   internal static string GetShortExchangeName(this ExchangeName exchangeName) => exchangeName.ToString();
}
