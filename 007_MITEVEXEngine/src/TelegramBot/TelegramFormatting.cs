namespace MITEVEX.Engine.TelegramBot;

/// <summary>
/// How TelegramUtils.FormatValue writes a number in a bot message.
/// </summary>
public enum TelegramFormatting
{
   None,
   Magnitude,
   TwoDecimals,
   Abbreviated,
}
