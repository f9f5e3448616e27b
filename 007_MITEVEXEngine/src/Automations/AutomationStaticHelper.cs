using System;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.Logging;

namespace MITEVEX.Engine.Automations;

public static class AutomationStaticHelper
{
    public static LoggerLevel GetLoggerLevel(this AutomationLogLevel automationLogLevel)
    {
        // Verbose and Debug both log at Debug. Any value not listed here, including an undefined
        // cast number, throws.
        return automationLogLevel switch
        {
            AutomationLogLevel.Verbose => LoggerLevel.Debug,
            AutomationLogLevel.Debug => LoggerLevel.Debug,
            AutomationLogLevel.Error => LoggerLevel.Error,
            AutomationLogLevel.Warn => LoggerLevel.Info,
            AutomationLogLevel.Info => LoggerLevel.Debug,
            _ => throw new Exception($"Unknown AutomationLogLevel: {automationLogLevel}")
        };
    }
}
