/*
 * Why a bot stopped: manually, sleep, failed recon, or error.
 */
namespace MITEVEX.Models.EngineModels.Algos.Bots;

public enum BotStopReason
{
    None,
    Manually,
    PCWentToSleep,
    ReconFailed,
    Error
}
