/*
 * Kinds of algo notification: state change, progress, error raised or cleared, or added.
 */
namespace MITEVEX.Models.Interfaces;

public enum AlgoNotificationType
{
    StateChanged,
    ProgressUpdate,
    Error,
    ErrorCleared,
    Added
}
