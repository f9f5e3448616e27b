using System.Reflection;
using MITEVEX.Engine.TelegramBot;
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using Sandwich.Tests.Utilities;
using Telegram.BotAPI.AvailableTypes;
using Telegram.BotAPI.GettingUpdates;
using Message = Telegram.BotAPI.AvailableTypes.Message;
using Xunit;

namespace Sandwich.Tests.Engine;

public class TelegramBotTests
{
    /// <summary>Engine settings kept in memory, saved by UpdateTo as the settings service does.</summary>
    private class HeldSettings : IEngineSettingsService
    {
        public EngineSettingsDTO Saved = new() { TelegramSecrets = new TelegramBotSecrets { AuthorizedUsers = { new TelegramUser { UserId = 1001 } } } };
        public string GetUserBaseCurrency() => Saved.UserBaseCurrency;
        public EngineSettingsDTO GetEngineSettingsClone() => Saved with { };
        public bool UpdateTo(EngineSettingsDTO newEngineSettings) { Saved = newEngineSettings; return true; }
        public bool SubscribeToSettingsChanged(SWSubscribeType subscribeType, Func<EngineSettingsDTO, Task> callback) => true;
    }

    private static Update MessageFrom(long userId, string text) => new()
    {
        Message = new Message { MessageId = 7, From = new User { Id = userId, FirstName = "U" + userId }, Chat = new Chat { Id = userId, Type = "private" }, Text = text }
    };

    [Fact]
    public async Task A_message_from_an_unauthorised_user_is_only_offered_for_authorisation_and_an_authorised_users_chat_gets_the_alerts()
    {
        var settings = new HeldSettings();
        var bot = new SWTelegramBot(new TestLogger(), settings, null, null);
        var hellos = new List<HelloMessageBufferArgs>();
        bot.SubscribeToHelloMessageRecived(SWSubscribeType.Subscribe, hello => { hellos.Add(hello); return Task.CompletedTask; });
        var handleUpdate = typeof(SWTelegramBot).GetMethod("HandleUpdate", BindingFlags.Instance | BindingFlags.NonPublic)!;

        await (Task)handleUpdate.Invoke(bot, [MessageFrom(2002, "/balances")])!;
        await (Task)handleUpdate.Invoke(bot, [MessageFrom(1001, "/home")])!;

        var hello = Assert.Single(hellos);
        Assert.Equal((2002L, 2002L, 7), (hello.User.UserId, hello.ChatId, hello.InitialMessageId));
        Assert.Equal([1001L], settings.Saved.TelegramSecrets.KnownChatIds);
    }
}
