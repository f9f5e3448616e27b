/*
 * Bundles the Telegram user, chat id and starting message id that travel together; ToString shows
 * only the user.
 */
namespace MITEVEX.Models.EngineModels
{
    public class HelloMessageBufferArgs
    {
        public HelloMessageBufferArgs(TelegramUser user, long chatId, int initialMessageId)
        {
            User = user;
            ChatId = chatId;
            InitialMessageId = initialMessageId;
        }
        public TelegramUser User { get; }
        public long ChatId { get; }
        public int InitialMessageId { get; }
        public override string ToString()
        {
            return User.ToString();
        }
    }
}
