// Stands in for the Telegram.BotAPI package (not served by NuGet): the client that calls the
// Telegram Bot HTTP API. The server address comes from the constructor, else from the app setting
// "TelegramBotApiServer", else https://api.telegram.org.
using System.Configuration;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Telegram.BotAPI;

public class TelegramBotClient
{
    private const string DefaultServerAddress = "https://api.telegram.org";

    private static readonly HttpClient SharedHttpClient = new HttpClient();

    private static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
    {
        NullValueHandling = NullValueHandling.Ignore
    };

    private readonly HttpClient _httpClient;
    private readonly string _token;
    private readonly string _serverAddress;

    public TelegramBotClient(string botToken, HttpClient httpClient = null, string serverAddress = null)
    {
        if (string.IsNullOrWhiteSpace(botToken)) throw new ArgumentNullException(nameof(botToken));
        _token = botToken;
        _httpClient = httpClient ?? SharedHttpClient;
        _serverAddress = (serverAddress ?? ConfigurationManager.AppSettings["TelegramBotApiServer"] ?? DefaultServerAddress).TrimEnd('/');
    }

    /// <summary>
    /// Posts the arguments as JSON to {server}/bot{token}/{method} and returns the "result" of the
    /// reply. A reply with "ok": false throws a BotRequestException with its code and description.
    /// </summary>
    public async Task<T> CallMethodAsync<T>(string method, object args = null, CancellationToken cancellationToken = default)
    {
        var json = args == null ? "{}" : JsonConvert.SerializeObject(args, SerializerSettings);
        using var content = new StringContent(json, Encoding.UTF8, "application/json");
        using var response = await _httpClient.PostAsync($"{_serverAddress}/bot{_token}/{method}", content, cancellationToken).ConfigureAwait(false);
        var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

        JObject reply;
        try
        {
            reply = JObject.Parse(body);
        }
        catch (JsonReaderException)
        {
            throw new BotRequestException((int)response.StatusCode, $"{method}: the server did not answer with JSON ({response.StatusCode})");
        }

        if (reply.Value<bool?>("ok") != true)
        {
            throw new BotRequestException(
                reply.Value<int?>("error_code") ?? (int)response.StatusCode,
                reply.Value<string>("description") ?? response.ReasonPhrase,
                reply["parameters"]?.ToObject<ResponseParameters>());
        }

        var result = reply["result"];
        return result == null || result.Type == JTokenType.Null ? default : result.ToObject<T>();
    }
}
