/*
 * Helpers for sending Telegram messages. Text is escaped and packed with an inline keyboard into
 * MarkdownV2 send arguments, and callback data is stored as a path and a payload joined by a pipe.
 */
using MITEVEX.Models.Interfaces;
using Telegram.BotAPI.AvailableMethods;
using Telegram.BotAPI.AvailableTypes;

namespace MITEVEX.Engine.TelegramBot;

public static class TelegramHelper
{
   public static string GetBoolEmoji(bool val)
   {
      return val ? "✅" : "🟩";
   }

   public static string EscapeSpecialCharacters(string input)
   {
      // Only these five characters are escaped; for example "1.5 (BTC)" becomes "1\.5 \(BTC\)".
      string escaped = input
        .Replace(".", @"\.")
        .Replace("#", @"\#")
        .Replace("-", @"\-")
        .Replace("(", @"\(")
        .Replace(")", @"\)");

      return escaped;
   }

   public static SendMessageArgs BuildSendMessageArgs(long chatId, string messageText, List<List<InlineKeyboardButton>> keyboardButtons)

   {
      InlineKeyboardMarkup replyKeyboardMarkup = new InlineKeyboardMarkup(keyboardButtons.ToArray());

      SendMessageArgs args =
         new SendMessageArgs(chatId, EscapeSpecialCharacters(messageText))
         {
            ParseMode = ParseMode.MarkdownV2,
            ReplyMarkup = replyKeyboardMarkup
         };

      return args;
   }

}

public class CallbackQueryCallbackData
{

   /// <summary>
   /// Requires exactly one '|': "a|b" gives Path "a" and Data "b", while "", "a" or "a|b|c" throw,
   /// so a Data value containing '|' cannot round-trip through ToString.
   /// </summary>
   public CallbackQueryCallbackData(string data)
   {
      string[] parts = data.Split('|');
      if (parts.Length != 2)
      {
         throw new ArgumentException("Must pass in data as <type>|<data> or use another constructor");
      }

      this.Path = parts[0];
      this.Data = parts[1];
   }


   public CallbackQueryCallbackData(string path, string data)
   {
      this.Path = path;
      this.Data = data;
   }

   public string Path { get; init; }
   public string Data { get; init; }

   public override string ToString()
   {
      return this.Path + "|" + this.Data;
   }

}
