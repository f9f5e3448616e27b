using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.Interfaces;
using Telegram.BotAPI.AvailableTypes;

namespace MITEVEX.Engine.TelegramBot.Controllers;

/// <summary>
/// One screen of the Telegram bot, reached from the home menu by its path. A screen keeps one
/// message per chat and edits it in place when the user presses its buttons.
/// </summary>
public abstract class BaseTelegramController
{
   protected readonly ILogger gar;
   protected readonly SubWay _subWay;
   protected readonly SWFunnel _sWFunnel;
   protected readonly IEngineSettingsService _engineSettingsService;

   protected BaseTelegramController(ILogger logger, SubWay subWay, SWFunnel sWFunnel, IEngineSettingsService engineSettingsService)
   {
      gar = logger;
      _subWay = subWay;
      _sWFunnel = sWFunnel;
      _engineSettingsService = engineSettingsService;
   }

   public abstract Task HandleCallbackQuery(CallbackQuery update, string path, CallbackQueryCallbackData data);

   /// <summary>
   /// True when this screen used the typed message.
   /// </summary>
   public abstract Task<bool> HandleMessage(Message update);

   public abstract Task RunInitCommand(long chatId);

   public abstract Task CleanUp(long chatId);

   protected List<InlineKeyboardButton> HomeButtonRow => new List<InlineKeyboardButton>
   {
      new InlineKeyboardButton("🏠 Home") { CallbackData = new CallbackQueryCallbackData(SWTelegramBot.HomePath, "").ToString() }
   };

   /// <summary>
   /// The bold title line of a screen; pin marks a screen that is kept up to date in place.
   /// </summary>
   protected string GetHeaderText(string title, string subTitle, bool pin)
   {
      return $"{(pin ? "📌 " : "")}*{title}*{(string.IsNullOrEmpty(subTitle) ? "" : " " + subTitle)}";
   }

   /// <summary>
   /// Edits the screen's message in this chat, or sends a new one when there is none or it can no
   /// longer be edited, and remembers its id.
   /// </summary>
   protected async Task<Message> BaseSendOrUpdate(SWConcDictionary<long, int> chatIdToMessageId, long chatId, string text, List<List<InlineKeyboardButton>> keyboardButtons)
   {
      var bot = SWTelegramBot.Instance;
      if (bot == null)
         return null;
      if (chatIdToMessageId.TryGetValue(chatId, out var messageId))
      {
         var edited = await bot.EditMessageAsync(chatId, messageId, text, keyboardButtons);
         if (edited != null)
            return edited;
      }
      var sent = await bot.SendMessageAsync(TelegramHelper.BuildSendMessageArgs(chatId, text, keyboardButtons));
      if (sent != null)
         chatIdToMessageId[chatId] = sent.MessageId;
      return sent;
   }

   /// <summary>
   /// A button pressed on an older message of this screen makes that message the one to edit.
   /// </summary>
   protected Task EnsureExpectedMessageIdMatchesCallbackMessageId(SWConcDictionary<long, int> chatIdToMessageId, CallbackQuery update, string path)
   {
      if (update.Message?.Chat != null)
         chatIdToMessageId[update.Message.Chat.Id] = update.Message.MessageId;
      return Task.CompletedTask;
   }
}
