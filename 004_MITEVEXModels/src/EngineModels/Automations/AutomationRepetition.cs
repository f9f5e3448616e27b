/*
 * How often an automation repeats: once only, or every occurrence limited per second, minute, hour
 * or day.
 */
namespace MITEVEX.Models.EngineModels.Automations;

public enum AutomationRepetition
{
    OnceOnly,
    EveryOccuranceLimitSecond,
    EveryOccuranceLimitMinute,
    EveryOccuranceLimitHour,
    EveryOccuranceLimitDay
}
