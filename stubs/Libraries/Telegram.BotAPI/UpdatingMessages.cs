// Stands in for the Telegram.BotAPI package (not served by NuGet): editMessageText and
// deleteMessage.
using Newtonsoft.Json;
using Telegram.BotAPI.AvailableTypes;

namespace Telegram.BotAPI.UpdatingMessages;

public class EditMessageTextArgs
{
    public EditMessageTextArgs(long chatId, int messageId, string text)
    {
        ChatId = chatId;
        MessageId = messageId;
        Text = text;
    }

    [JsonProperty("chat_id")]
    public long ChatId { get; set; }

    [JsonProperty("message_id")]
    public int MessageId { get; set; }

    [JsonProperty("text")]
    public string Text { get; set; }

    [JsonProperty("parse_mode")]
    public string ParseMode { get; set; }

    [JsonProperty("reply_markup")]
    public InlineKeyboardMarkup ReplyMarkup { get; set; }
}

public static class UpdatingMessagesExtensions
{
    /// <summary>
    /// Returns the edited message.
    /// </summary>
    public static Task<Message> EditMessageTextAsync(this TelegramBotClient client, EditMessageTextArgs args, CancellationToken cancellationToken = default)
        => client.CallMethodAsync<Message>("editMessageText", args, cancellationToken);

    public static Task<bool> DeleteMessageAsync(this TelegramBotClient client, long chatId, int messageId, CancellationToken cancellationToken = default)
        => client.CallMethodAsync<bool>("deleteMessage", new { chat_id = chatId, message_id = messageId }, cancellationToken);
}
