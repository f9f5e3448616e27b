// Stands in for the Telegram.BotAPI package (not served by NuGet): the Bot API objects that the
// engine's Telegram bot reads and sends (users, chats, messages, callback queries, inline
// keyboards, bot commands and the parse modes), with the API's JSON names.
using Newtonsoft.Json;

namespace Telegram.BotAPI.AvailableTypes;

public class User
{
    [JsonProperty("id")]
    public long Id { get; set; }

    [JsonProperty("is_bot")]
    public bool IsBot { get; set; }

    [JsonProperty("first_name")]
    public string FirstName { get; set; }

    [JsonProperty("last_name")]
    public string LastName { get; set; }

    [JsonProperty("username")]
    public string Username { get; set; }
}

public class Chat
{
    [JsonProperty("id")]
    public long Id { get; set; }

    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("title")]
    public string Title { get; set; }

    [JsonProperty("username")]
    public string Username { get; set; }

    [JsonProperty("first_name")]
    public string FirstName { get; set; }
}

public class Message
{
    [JsonProperty("message_id")]
    public int MessageId { get; set; }

    [JsonProperty("from")]
    public User From { get; set; }

    /// <summary>
    /// Unix time in seconds.
    /// </summary>
    [JsonProperty("date")]
    public long Date { get; set; }

    [JsonProperty("chat")]
    public Chat Chat { get; set; }

    [JsonProperty("text")]
    public string Text { get; set; }

    [JsonProperty("reply_markup")]
    public InlineKeyboardMarkup ReplyMarkup { get; set; }
}

public class CallbackQuery
{
    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("from")]
    public User From { get; set; }

    [JsonProperty("message")]
    public Message Message { get; set; }

    [JsonProperty("data")]
    public string Data { get; set; }
}

/// <summary>
/// Base of the reply markups a message can carry.
/// </summary>
public abstract class ReplyMarkup
{
}

public class InlineKeyboardMarkup : ReplyMarkup
{
    public InlineKeyboardMarkup()
    {
    }

    public InlineKeyboardMarkup(IEnumerable<IEnumerable<InlineKeyboardButton>> inlineKeyboard)
    {
        InlineKeyboard = inlineKeyboard;
    }

    [JsonProperty("inline_keyboard")]
    public IEnumerable<IEnumerable<InlineKeyboardButton>> InlineKeyboard { get; set; }
}

public class InlineKeyboardButton
{
    public InlineKeyboardButton()
    {
    }

    public InlineKeyboardButton(string text)
    {
        Text = text;
    }

    [JsonProperty("text")]
    public string Text { get; set; }

    [JsonProperty("callback_data")]
    public string CallbackData { get; set; }

    [JsonProperty("url")]
    public string Url { get; set; }
}

public class BotCommand
{
    public BotCommand()
    {
    }

    public BotCommand(string command, string description)
    {
        Command = command;
        Description = description;
    }

    [JsonProperty("command")]
    public string Command { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }
}

/// <summary>
/// Values of the parse_mode field.
/// </summary>
public static class ParseMode
{
    public const string MarkdownV2 = "MarkdownV2";
    public const string HTML = "HTML";
}
