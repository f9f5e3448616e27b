using MITEVEX.Models.Logging;

namespace MITEVEX.Engine.Logging;

/// <summary>
/// A logger that writes items of type T to its own file and keeps the newest ones in memory.
/// </summary>
public interface IFilePerProcessLogger<T> : IDisposable
{
    List<T> RecentLogItems { get; }
    Task<List<T>> GetFullLogHistory();
    Task LogItem(T logItem, LoggerLevel level);
}
