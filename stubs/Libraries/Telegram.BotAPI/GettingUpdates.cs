// Stands in for the Telegram.BotAPI package (not served by NuGet): getUpdates (long polling),
// deleteWebhook, and the Update object that getUpdates returns.
using Newtonsoft.Json;
using Telegram.BotAPI.AvailableTypes;

namespace Telegram.BotAPI.GettingUpdates;

public class Update
{
    [JsonProperty("update_id")]
    public int UpdateId { get; set; }

    [JsonProperty("message")]
    public Message Message { get; set; }

    [JsonProperty("edited_message")]
    public Message EditedMessage { get; set; }

    [JsonProperty("callback_query")]
    public CallbackQuery CallbackQuery { get; set; }
}

public static class GettingUpdatesExtensions
{
    /// <summary>
    /// Asks for the updates from offset on, waiting up to timeoutSeconds on the server for one to
    /// arrive.
    /// </summary>
    public static Task<Update[]> GetUpdatesAsync(this TelegramBotClient client, int? offset = null, int? limit = null, int? timeoutSeconds = null, IEnumerable<string> allowedUpdates = null, CancellationToken cancellationToken = default)
        => client.CallMethodAsync<Update[]>("getUpdates", new { offset, limit, timeout = timeoutSeconds, allowed_updates = allowedUpdates }, cancellationToken);

    /// <summary>
    /// getUpdates is refused while a webhook is set, so a polling bot removes it first.
    /// </summary>
    public static Task<bool> DeleteWebhookAsync(this TelegramBotClient client, bool dropPendingUpdates = false, CancellationToken cancellationToken = default)
        => client.CallMethodAsync<bool>("deleteWebhook", new { drop_pending_updates = dropPendingUpdates }, cancellationToken);
}
