// Stands in for the Telegram.BotAPI package (not served by NuGet): setMyCommands, the bot's
// command menu.
using Telegram.BotAPI.AvailableTypes;

namespace Telegram.BotAPI.AvailableBots;

public static class AvailableBotsExtensions
{
    public static Task<bool> SetMyCommandsAsync(this TelegramBotClient client, IEnumerable<BotCommand> commands, CancellationToken cancellationToken = default)
        => client.CallMethodAsync<bool>("setMyCommands", new { commands }, cancellationToken);
}
