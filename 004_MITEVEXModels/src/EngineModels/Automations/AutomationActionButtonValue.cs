/*
 * Values an automation's action button can show, from error and loading to enable or run.
 */
namespace MITEVEX.Models.EngineModels.Automations;

public enum AutomationActionButtonValue
{
    None,
    Error,
    LoadAccounts,
    Loading,
    Delete,
    Resume,
    Enable,
    Disable,
    RunActions,
}
