/*
 * Kinds of change to an automation: added, removed, or updated.
 */
namespace MITEVEX.Models.EngineModels.Automations;

public enum AutomationChangeType
{
    Added,
    Removed,
    Updated
}
