using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Logging;
using System.Runtime.CompilerServices;

namespace MITEVEX.Models.Interfaces;

/// <summary>
/// Listeners can attach either through the OnLog event or through async callbacks registered with
/// SubscribeToLogEvents.
/// </summary>
public interface ILogger
{
    public event EventHandler<SWLogEvent> OnLog;
    public bool SubscribeToLogEvents(SWSubscribeType subscribe, Func<SWLogEvent, Task> callback);

    public List<SWLogEvent> GetHistoricalLogEventArgs();
    public List<SWAppFeedback> GetHistoricalAppFeedbackEventArgs();

    /// <summary>
    /// Only persisted to txt
    /// </summary>
    public Task Debug(string message);

    /// <summary>
    /// Only persisted to txt
    /// </summary>
    public Task Info(string message);
    /// <summary>
    /// Visible in app, but not persisted to DB
    /// </summary>
    public Task Warn(string message);


    /// <summary>
    /// Visible in app and persisted to DB
    /// </summary>
    public Task Error(string message, [CallerMemberName] string callingMemberName = "");
    /// <summary>
    /// Visible in app and persisted to DB
    /// </summary>
    public Task Error(Exception exception, [CallerMemberName] string callingMemberName = "");
    /// <summary>
    /// The compiler fills callingMemberName with the caller's member name, so callers normally
    /// leave it out.
    /// </summary>
    public Task Error_UI(Exception exception, [CallerMemberName] string callingMemberName = "");



    /// <summary>
    /// The optional object o travels with the message; like the other calls these return Task and
    /// should be awaited.
    /// </summary>
    public Task LogDebugMessageOnce(string message, object o = null);
    public Task LogInfoMessageOnce(string message, object o = null);
    public Task LogWarningMessageOnce(string message, object o = null);
    public Task LogErrorMessageOnce(string message, [CallerMemberName] string callingMemberName = "");


}
