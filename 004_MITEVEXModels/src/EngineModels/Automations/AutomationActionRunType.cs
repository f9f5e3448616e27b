/*
 * How automation actions run: manually, automatically, or manually to force completion.
 */
namespace MITEVEX.Models.EngineModels.Automations;

public enum AutomationActionRunType
{
    Manual,
    Automatic,
    ManualToForceCompletion
}
