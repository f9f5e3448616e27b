// Stands in for the Telegram.BotAPI package (not served by NuGet): the Bot API methods getMe,
// sendMessage and answerCallbackQuery, and the arguments of sendMessage.
using Newtonsoft.Json;
using Telegram.BotAPI.AvailableTypes;

namespace Telegram.BotAPI.AvailableMethods;

public class SendMessageArgs
{
    public SendMessageArgs(long chatId, string text)
    {
        ChatId = chatId;
        Text = text;
    }

    [JsonProperty("chat_id")]
    public long ChatId { get; set; }

    [JsonProperty("text")]
    public string Text { get; set; }

    [JsonProperty("parse_mode")]
    public string ParseMode { get; set; }

    [JsonProperty("reply_markup")]
    public ReplyMarkup ReplyMarkup { get; set; }

    [JsonProperty("disable_notification")]
    public bool? DisableNotification { get; set; }
}

public static class AvailableMethodsExtensions
{
    public static Task<User> GetMeAsync(this TelegramBotClient client, CancellationToken cancellationToken = default)
        => client.CallMethodAsync<User>("getMe", null, cancellationToken);

    public static Task<Message> SendMessageAsync(this TelegramBotClient client, SendMessageArgs args, CancellationToken cancellationToken = default)
        => client.CallMethodAsync<Message>("sendMessage", args, cancellationToken);

    public static Task<bool> AnswerCallbackQueryAsync(this TelegramBotClient client, string callbackQueryId, string text = null, CancellationToken cancellationToken = default)
        => client.CallMethodAsync<bool>("answerCallbackQuery", new { callback_query_id = callbackQueryId, text }, cancellationToken);

}
