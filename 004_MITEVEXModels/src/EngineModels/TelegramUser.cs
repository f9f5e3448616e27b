/*
 * Telegram user identity with record value equality; ToString shows the id and the first and last
 * names but not UserName.
 */
namespace MITEVEX.Models.EngineModels
{
    public record TelegramUser
    {
        public long UserId { get; init; }
        public string FirstName { get; init; }
        public string LastName { get; init; }
        public string UserName { get; init; }
        public override string ToString()
        {
            return $"{UserId} ({FirstName} {LastName})"; ;
        }
    }
}
