/*
 * Telegram bot token plus the authorized users and known chat ids; both lists start empty rather
 * than null.
 */
using System.Collections.Generic;

namespace MITEVEX.Models.EngineModels
{
    public record TelegramBotSecrets
    {
        public string BotToken { get; set; }
        public List<TelegramUser> AuthorizedUsers { get; set; } = new List<TelegramUser>();
        public List<long> KnownChatIds { get; set; } = new List<long>();
    }
}
