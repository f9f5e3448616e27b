/*
 * Automation log levels, in order from Verbose (0) up to Error.
 */
namespace MITEVEX.Models.EngineModels.Automations;

public enum AutomationLogLevel
{
    Verbose,
    Debug,
    Info,
    Warn,
    Error
}
