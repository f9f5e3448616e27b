using System.Runtime.CompilerServices;
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using MITEVEX.WebService.Models;

namespace Sandwich.Tests.Utilities;

/// <summary>Collects the errors and information the code under test logs.</summary>
public class TestLogger : ILogger
{
    public List<string> Errors { get; } = new();
    public List<string> Infos { get; } = new();
    public event EventHandler<SWLogEvent> OnLog;
    public bool SubscribeToLogEvents(SWSubscribeType subscribe, Func<SWLogEvent, Task> callback) => true;
    public List<SWLogEvent> GetHistoricalLogEventArgs() => new();
    public List<SWAppFeedback> GetHistoricalAppFeedbackEventArgs() => new();
    public Task Debug(string message) => Task.CompletedTask;
    public Task Info(string message) { lock (Infos) Infos.Add(message); return Task.CompletedTask; }
    public Task Warn(string message) => Task.CompletedTask;
    public Task Error(string message, [CallerMemberName] string callingMemberName = "") { lock (Errors) Errors.Add(message); return Task.CompletedTask; }
    public Task Error(Exception exception, [CallerMemberName] string callingMemberName = "") => Error(exception.ToString(), callingMemberName);
    public Task Error_UI(Exception exception, [CallerMemberName] string callingMemberName = "") => Error(exception.ToString(), callingMemberName);
    public Task LogDebugMessageOnce(string message, object o = null) => Task.CompletedTask;
    public Task LogInfoMessageOnce(string message, object o = null) => Task.CompletedTask;
    public Task LogWarningMessageOnce(string message, object o = null) => Task.CompletedTask;
    public Task LogErrorMessageOnce(string message, [CallerMemberName] string callingMemberName = "") => Error(message, callingMemberName);
}

/// <summary>Engine settings with a fixed user currency.</summary>
public class TestEngineSettings : IEngineSettingsService
{
    public string UserBaseCurrency { get; set; } = "USDT";
    public string GetUserBaseCurrency() => UserBaseCurrency;
    public EngineSettingsDTO GetEngineSettingsClone() => new();
    public bool UpdateTo(EngineSettingsDTO newEngineSettings) => true;
    public bool SubscribeToSettingsChanged(SWSubscribeType subscribeType, Func<EngineSettingsDTO, Task> callback) => true;
}

/// <summary>Converts a currency only to itself: the tests keep the user currency on the quote currency.</summary>
public class TestCurrencyConverter : ITheCurrencyConverter
{
    public Task<CurrencyConversion> ConvertCurrency(string fromCurrency, string toCurrency, decimal? value, ExchangeName exchangeName, ExchangeSite site, int recursionLevel = 0)
        => fromCurrency == toCurrency
            ? Task.FromResult(new CurrencyConversion { From = fromCurrency, To = toCurrency, Initialvalue = value, ReturnedValue = value })
            : throw new NotSupportedException($"{fromCurrency}->{toCurrency}");
    public Task ConvertCurrency(CurrencyConversion conversion, int recursionLevel = 0) => throw new NotSupportedException();
    public void Dispose() { }
    public Task Init() => Task.CompletedTask;
}
