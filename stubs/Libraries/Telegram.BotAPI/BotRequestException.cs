// Stands in for the Telegram.BotAPI package (not served by NuGet): the error that a failed Bot API
// call raises, with the code, description and parameters of the server's reply.
using Newtonsoft.Json;

namespace Telegram.BotAPI;

public class BotRequestException : Exception
{
    public BotRequestException(int errorCode, string description, ResponseParameters parameters = null)
        : base(description)
    {
        ErrorCode = errorCode;
        Description = description;
        Parameters = parameters;
    }

    public int ErrorCode { get; }

    public string Description { get; }

    public ResponseParameters Parameters { get; }
}

public class ResponseParameters
{
    [JsonProperty("migrate_to_chat_id")]
    public long? MigrateToChatId { get; set; }

    [JsonProperty("retry_after")]
    public int? RetryAfter { get; set; }
}
