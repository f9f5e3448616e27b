/*
 * Why an algorithm stopped, including reduce-only position checks and a halt-and-sweep of the
 * remaining order.
 */
namespace MITEVEX.Models.EngineModels.Algos.Execution;

public enum AlgorithmStopReason
{
    None,
    Manually,
    PCWentToSleep,
    ReconFailed,
    ReduceOnlyMultiplePositions,
    ReduceOnlyWithExternalOrders,
    NoPositionForReduceOnly,
    HaltAndSweepRemaining
}
