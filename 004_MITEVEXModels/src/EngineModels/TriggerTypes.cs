/*
 * Trigger price sources: last, index, or mark, starting at zero.
 */
namespace MITEVEX.Models.EngineModels;

public enum TriggerTypes
{
    Last,
    Index,
    Mark
}
