/*
 * Builds the accounts screen of the Telegram bot. RunInitCommand fetches the loaded exchanges
 * through TelegramDataProvider and renders them as text grouped by exchange, with a coloured
 * status dot for each account. It then hands that text and a single home-button row to
 * BaseSendOrUpdate. The callback, message and cleanup hooks do nothing, so this screen only
 * displays.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Utilities;
using MITEVEX.Engine.TelegramBot;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using Telegram.BotAPI.AvailableTypes;

namespace MITEVEX.Engine.TelegramBot.Controllers;

public class AccountsTelegramController : BaseTelegramController
{
   /// <summary>
   /// Per-chat map from a long chat id to an int, owned by this controller; here it is only passed
   /// into BaseSendOrUpdate.
   /// </summary>
   private SWConcDictionary<long, int> _chatIdToMessageId = new SWConcDictionary<long, int>();

   public AccountsTelegramController(ILogger logger, SubWay subWay, SWFunnel sWFunnel, IEngineSettingsService engineSettingsService) : base(logger, subWay, sWFunnel, engineSettingsService)
   {

   }

   public override Task HandleCallbackQuery(CallbackQuery update, string path, CallbackQueryCallbackData data)
   {
      return Task.CompletedTask;
   }

   /// <summary>
   /// Always reports false; this controller takes no action on plain messages.
   /// </summary>
   public override Task<bool> HandleMessage(Message update)
   {
      return Task.FromResult(false);
   }

   public override async Task RunInitCommand(long chatId)
   {
      List<ISWExchange> exchanges = TelegramDataProvider.GetLoadedExchanges(_subWay);
      string text = "";
      List<List<InlineKeyboardButton>> buttonRows = [];
      if (exchanges.Count == 0)
      {
         text = $"{GetHeaderText("👝 Accounts", "", false)}" + $"\r\n\r\nYou do not have any loaded accounts. You need to load accounts in your Sandwich before using the telegram bot.";
      }
      else
      {
         // The backtick after the count opens a code span that the backtick appended after the
         // loop closes, so the whole account list shows in monospace; the empty branch never opens
         // one.
         text = $"{GetHeaderText("👝 Accounts", "", false)}" + $"\r\n\r\nNumber of loaded accounts: {exchanges.Count}`";

         // Groups are sorted by the exchange name's string form, and accounts are sorted by name
         // within each group.
         foreach (var group in exchanges.GroupBy(x => x.SWExchangeInfo.KeyDTO.ExchangeName).OrderBy(x => x.Key.ToString()))
         {
            text += Environment.NewLine;
            text += Environment.NewLine;

            text += $"{group.Key}";
            foreach (var exchange in group.OrderBy(x => x.SWExchangeInfo.KeyDTO.AccountName))
            {
               text += Environment.NewLine;
               var status = "⚪";
               // Any status not listed here keeps the white default.
               switch (exchange.SWExchangeInfo.LoadingStatus)
               {
                  case MITEVEX.Models.EngineModels.SWExchangeLoadingStatus.None:
                     status = "⚪";
                     break;
                  case MITEVEX.Models.EngineModels.SWExchangeLoadingStatus.Loading:
                     status = "🔵";
                     break;
                  case MITEVEX.Models.EngineModels.SWExchangeLoadingStatus.Done:
                     status = "🟢";
                     break;
                  case MITEVEX.Models.EngineModels.SWExchangeLoadingStatus.Error:
                     status = "🔴";
                     break;
              }
               // A disposed exchange shows red whatever its loading status.
               if (exchange.SWExchangeInfo.IsDisposed) status = "🔴";
               // Names longer than 25 characters are cut to 25.
               text = $"{text} {status} {exchange.SWExchangeInfo.KeyDTO.AccountName.Truncate(25)}";
            }

         }
         text += "`";
      }
      buttonRows = new List<List<InlineKeyboardButton>>
         {
             HomeButtonRow
         };

      await BaseSendOrUpdate(_chatIdToMessageId, chatId, text, buttonRows);
   }

   public override Task CleanUp(long chatId)
   {
      return Task.CompletedTask;
   }
}
