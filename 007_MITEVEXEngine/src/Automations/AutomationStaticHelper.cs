using System;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.Logging;

namespace MITEVEX.Engine.Automations;

public static class AutomationStaticHelper
{
    public static LoggerLevel GetLoggerLevel(this AutomationLogLevel automationLogLevel)
    {
        // Critical turns logging off just like Off does. Any value not listed here, including an
        // undefined cast number, throws.
        return automationLogLevel switch
        {
            AutomationLogLevel.Off => LoggerLevel.none,
            AutomationLogLevel.Critical => LoggerLevel.none,
            AutomationLogLevel.Error => LoggerLevel.Error,
            AutomationLogLevel.Warning => LoggerLevel.Info,
            AutomationLogLevel.Information => LoggerLevel.Debug,
            _ => throw new Exception($"Unknown AutomationLogLevel: {automationLogLevel}")
        };
    }
}
