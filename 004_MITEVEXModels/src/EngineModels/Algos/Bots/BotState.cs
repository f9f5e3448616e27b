/*
 * Bot lifecycle states, from None through ready, monitoring, running, stopped and finished.
 */
namespace MITEVEX.Models.EngineModels.Algos.Bots;

public enum BotState
{
    None,
    Ready,
    Monitoring,
    Running,
    Stopped,
    FinishedRunning
}
