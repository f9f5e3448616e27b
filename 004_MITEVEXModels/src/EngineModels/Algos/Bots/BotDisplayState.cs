/*
 * Display states for a bot: none, displayed, archived, or marked for deletion.
 */
namespace MITEVEX.Models.EngineModels.Algos.Bots;

public enum BotDisplayState
{
    None,
    Displayed,
    Archived,
    Delete
}
