using System.Text.Json;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges
{
    /// <summary>
    /// Replaces an exchange's error text with one clear to users, and may lower its severity or
    /// keep it out of the app logs. Matched by exchange and error code, or by a message the error
    /// contains.
    /// </summary>
    public class ExchangeErrorOverride
    {
        public ExchangeName ExchangeName { get; set; }
        public string ErrorCode { get; set; }
        public string MessageContains { get; set; }
        public string NewTextMessage { get; set; }
        public ErrorSeverity Severity { get; set; } = ErrorSeverity.High;
        public bool? WriteToAppLogs { get; set; }
    }

    /// <summary>
    /// Holds the error overrides read from ExchangeErrorOverrides.json beside the program.
    /// </summary>
    public class ExchangeErrorHelper
    {
        private readonly List<ExchangeErrorOverride> _overrides;

        public ExchangeErrorHelper() : this(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExchangeErrorOverrides.json"))
        {
        }

        public ExchangeErrorHelper(string overridesFilePath)
        {
            _overrides = File.Exists(overridesFilePath)
                ? JsonSerializer.Deserialize<List<ExchangeErrorOverride>>(File.ReadAllText(overridesFilePath), new JsonSerializerOptions { Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter() } }) ?? new()
                : new();
        }

        /// <summary>
        /// A code match wins; an override without a code matches by the text it contains.
        /// </summary>
        public bool TryGetExchangeErrorOverride(ExchangeName exchange, string errorCode, string errorMessage, out ExchangeErrorOverride errorOverride)
        {
            errorOverride = _overrides.FirstOrDefault(o => o.ExchangeName == exchange && !string.IsNullOrEmpty(o.ErrorCode) && o.ErrorCode == errorCode
                                                         && (string.IsNullOrEmpty(o.MessageContains) || (errorMessage?.Contains(o.MessageContains) ?? false)));
            if (errorOverride == null)
                TryGetExchangeErrorOverrideContainingMessage(exchange, errorMessage, out errorOverride);
            return errorOverride != null;
        }

        public bool TryGetExchangeErrorOverrideContainingMessage(ExchangeName exchange, string errorMessage, out ExchangeErrorOverride errorOverride)
        {
            errorOverride = string.IsNullOrEmpty(errorMessage) ? null
                : _overrides.FirstOrDefault(o => o.ExchangeName == exchange && string.IsNullOrEmpty(o.ErrorCode) && !string.IsNullOrEmpty(o.MessageContains) && errorMessage.Contains(o.MessageContains));
            return errorOverride != null;
        }
    }
}
