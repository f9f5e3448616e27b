/*
 * Four log severities ordered from Debug (0) to Error (3), so numeric comparison follows severity.
 */
namespace MITEVEX.Models.Logging;

public enum LoggerLevel
{
    Debug,
    Info,
    Warn,
    Error,
}
