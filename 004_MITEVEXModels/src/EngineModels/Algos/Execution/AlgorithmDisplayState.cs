/*
 * Display states for an algorithm: none, displayed, archived, or marked for deletion.
 */
namespace MITEVEX.Models.EngineModels.Algos.Execution;

public enum AlgorithmDisplayState
{
    None,
    Displayed,
    Archived,
    Delete
}
