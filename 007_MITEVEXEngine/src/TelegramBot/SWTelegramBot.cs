using ConcurrentCollections;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.TelegramBot.Controllers;
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using Telegram.BotAPI;
using Telegram.BotAPI.AvailableBots;
using Telegram.BotAPI.AvailableMethods;
using Telegram.BotAPI.AvailableTypes;
using Telegram.BotAPI.GettingUpdates;
using Telegram.BotAPI.UpdatingMessages;

namespace MITEVEX.Engine.TelegramBot;

/// <summary>
/// The user's own Telegram bot. It runs while it is enabled and a bot token is set in the engine settings, polls the
/// Bot API for updates and answers authorized users with the home menu and its screens. A message
/// from anyone else is passed on as a hello, so the user can authorize that person in Sandwich.
/// </summary>
public class SWTelegramBot : ISWTelegramBot
{
   public const string HomePath = "home";
   public static SWTelegramBot Instance { get; private set; }

   private readonly ILogger _logger;
   private readonly IEngineSettingsService _engineSettingsService;
   private readonly Dictionary<string, BaseTelegramController> _controllers;
   private readonly ConcurrentHashSet<Func<HelloMessageBufferArgs, Task>> _helloSubscribers = [];
   private readonly SemaphoreSlim _startStopSemaphore = new(1, 1);
   private TelegramBotClient _client;
   private CancellationTokenSource _pollingCts;
   private string _runningToken;

   public bool IsRunning { get; private set; }

   public SWTelegramBot(ILogger logger, IEngineSettingsService engineSettingsService, SubWay subWay, SWFunnel sWFunnel)
   {
      _logger = logger;
      _engineSettingsService = engineSettingsService;
      _controllers = new Dictionary<string, BaseTelegramController>
      {
         ["balances"] = new BalancesTelegramController(logger, subWay, sWFunnel, engineSettingsService),
         ["orders"] = new OrdersTelegramController(logger, subWay, sWFunnel, engineSettingsService),
         ["accounts"] = new AccountsTelegramController(logger, subWay, sWFunnel, engineSettingsService),
         ["exposures"] = new ExposuresTelegramController(logger, subWay, sWFunnel, engineSettingsService),
      };
      Instance = this;
      _engineSettingsService.SubscribeToSettingsChanged(SWSubscribeType.Subscribe, OnSettingsChanged);
      _ = OnSettingsChanged(_engineSettingsService.GetEngineSettingsClone());
   }

   /// <summary>
   /// Starts the bot when it is enabled and a token is set, restarts it when the token changes and
   /// stops it when the token is removed or the bot is disabled.
   /// </summary>
   private async Task OnSettingsChanged(EngineSettingsDTO settings)
   {
      var token = settings?.TelegramSettings?.Enabled == true ? settings.TelegramSecrets?.BotToken : null;
      await _startStopSemaphore.WaitAsync();
      try
      {
         if (token == _runningToken && (IsRunning || string.IsNullOrWhiteSpace(token)))
            return;
         Stop();
         if (string.IsNullOrWhiteSpace(token))
            return;
         var client = new TelegramBotClient(token);
         await client.GetMeAsync();
         await client.DeleteWebhookAsync();
         await client.SetMyCommandsAsync(new[] { new BotCommand(HomePath, "Show the Sandwich menu") });
         _client = client;
         _runningToken = token;
         _pollingCts = new CancellationTokenSource();
         IsRunning = true;
         _ = Task.Run(() => PollUpdates(client, _pollingCts.Token));
      }
      catch (Exception ex)
      {
         await _logger.Error($"The Telegram bot could not start: {ex.Message}", nameof(OnSettingsChanged));
      }
      finally
      {
         _startStopSemaphore.Release();
      }
   }

   private void Stop()
   {
      _pollingCts?.Cancel();
      _pollingCts = null;
      _client = null;
      _runningToken = null;
      IsRunning = false;
   }

   private async Task PollUpdates(TelegramBotClient client, CancellationToken token)
   {
      int? offset = null;
      while (!token.IsCancellationRequested)
      {
         try
         {
            var updates = await client.GetUpdatesAsync(offset, timeoutSeconds: 30, cancellationToken: token);
            foreach (var update in updates ?? Array.Empty<Update>())
            {
               offset = update.UpdateId + 1;
               await HandleUpdate(update);
            }
         }
         catch (OperationCanceledException) when (token.IsCancellationRequested)
         {
         }
         catch (Exception ex)
         {
            await _logger.LogWarningMessageOnce($"Telegram bot polling failed: {ex.Message}");
            try { await Task.Delay(5000, token); } catch (OperationCanceledException) { }
         }
      }
   }

   private bool IsAuthorized(User user, EngineSettingsDTO settings)
   {
      return user != null && (settings.TelegramSecrets?.AuthorizedUsers?.Any(x => x.UserId == user.Id) ?? false);
   }

   internal async Task HandleUpdate(Update update)
   {
      try
      {
         var settings = _engineSettingsService.GetEngineSettingsClone();
         if (update.CallbackQuery != null)
         {
            var query = update.CallbackQuery;
            await _client.AnswerCallbackQueryAsync(query.Id);
            if (!IsAuthorized(query.From, settings) || query.Message?.Chat == null)
               return;
            var data = new CallbackQueryCallbackData(query.Data ?? $"{HomePath}|");
            if (_controllers.TryGetValue(data.Path, out var controller))
            {
               if (string.IsNullOrEmpty(data.Data))
                  await controller.RunInitCommand(query.Message.Chat.Id);
               else
                  await controller.HandleCallbackQuery(query, data.Path, data);
            }
            else
               await SendHomeScreen(query.Message.Chat.Id);
            return;
         }

         var message = update.Message;
         if (message?.Chat == null || message.From == null)
            return;
         if (!IsAuthorized(message.From, settings))
         {
            var user = new TelegramUser { UserId = message.From.Id, FirstName = message.From.FirstName, LastName = message.From.LastName, UserName = message.From.Username };
            var args = new HelloMessageBufferArgs(user, message.Chat.Id, message.MessageId);
            foreach (var subscriber in _helloSubscribers)
               await subscriber(args);
            return;
         }

         await RememberChat(message.Chat.Id, settings);
         foreach (var controller in _controllers.Values)
         {
            if (await controller.HandleMessage(message))
               return;
         }
         foreach (var controller in _controllers.Values)
            await controller.CleanUp(message.Chat.Id);
         await SendHomeScreen(message.Chat.Id);
      }
      catch (Exception ex)
      {
         await _logger.Error(ex, nameof(HandleUpdate));
      }
   }

   /// <summary>
   /// Alerts go to every chat an authorized user has written from.
   /// </summary>
   private Task RememberChat(long chatId, EngineSettingsDTO settings)
   {
      if (settings.TelegramSecrets.KnownChatIds.Contains(chatId))
         return Task.CompletedTask;
      settings.TelegramSecrets.KnownChatIds.Add(chatId);
      _engineSettingsService.UpdateTo(settings);
      return Task.CompletedTask;
   }

   private Task SendHomeScreen(long chatId)
   {
      var buttons = _controllers.Keys
         .Select(path => new InlineKeyboardButton(char.ToUpper(path[0]) + path.Substring(1)) { CallbackData = new CallbackQueryCallbackData(path, "").ToString() })
         .Chunk(2)
         .Select(row => row.ToList())
         .ToList();
      return SendMessageAsync(TelegramHelper.BuildSendMessageArgs(chatId, "*🥪 Sandwich*", buttons));
   }

   internal async Task<Message> SendMessageAsync(SendMessageArgs args)
   {
      var client = _client;
      if (client == null)
         return null;
      try
      {
         return await client.SendMessageAsync(args);
      }
      catch (Exception ex)
      {
         await _logger.Error($"Telegram message to {args.ChatId} failed: {ex.Message}", nameof(SendMessageAsync));
         return null;
      }
   }

   /// <summary>
   /// Null when the message could not be edited, for example because it was deleted.
   /// </summary>
   internal async Task<Message> EditMessageAsync(long chatId, int messageId, string text, List<List<InlineKeyboardButton>> keyboardButtons)
   {
      var client = _client;
      if (client == null)
         return null;
      try
      {
         return await client.EditMessageTextAsync(new EditMessageTextArgs(chatId, messageId, TelegramHelper.EscapeSpecialCharacters(text))
         {
            ParseMode = ParseMode.MarkdownV2,
            ReplyMarkup = new InlineKeyboardMarkup(keyboardButtons.ToArray()),
         });
      }
      catch (BotRequestException ex) when (ex.Description?.Contains("message is not modified") == true)
      {
         return new Message { MessageId = messageId, Chat = new Chat { Id = chatId } };
      }
      catch (Exception)
      {
         return null;
      }
   }

   public async Task SendMessageAsync(long chatId, string message, bool showHomeScreenOnError)
   {
      var sent = await SendMessageAsync(TelegramHelper.BuildSendMessageArgs(chatId, message, new List<List<InlineKeyboardButton>>()));
      if (sent == null && showHomeScreenOnError)
         await SendHomeScreen(chatId);
   }

   public async Task<bool> DeleteMessageAsync(long chatId, int messageId, bool logFailure)
   {
      var client = _client;
      if (client == null)
         return false;
      try
      {
         return await client.DeleteMessageAsync(chatId, messageId);
      }
      catch (Exception ex)
      {
         if (logFailure)
            await _logger.Error($"Telegram message {messageId} in {chatId} could not be deleted: {ex.Message}", nameof(DeleteMessageAsync));
         return false;
      }
   }

   public static Task StaticSendMessageAsync(long chatId, string message, bool showHomeScreenOnError, ILogger logger)
   {
      if (Instance == null)
         return logger?.LogWarningMessageOnce("The Telegram bot is not running, so a message was not sent.") ?? Task.CompletedTask;
      return Instance.SendMessageAsync(chatId, message, showHomeScreenOnError);
   }

   public static Task<bool> StaticDeleteMessageAsync(long chatId, int messageId, bool logFailure, ILogger logger)
   {
      return Instance?.DeleteMessageAsync(chatId, messageId, logFailure) ?? Task.FromResult(false);
   }

   public async Task SendAlert(string message)
   {
      var settings = _engineSettingsService.GetEngineSettingsClone();
      foreach (var chatId in settings.TelegramSecrets?.KnownChatIds ?? new List<long>())
         await SendMessageAsync(chatId, message, false);
   }

   public void SubscribeToHelloMessageRecived(SWSubscribeType subscribeType, Func<HelloMessageBufferArgs, Task> callback)
   {
      if (subscribeType == SWSubscribeType.Subscribe)
         _helloSubscribers.Add(callback);
      else
         _helloSubscribers.TryRemove(callback);
   }
}
