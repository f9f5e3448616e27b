/*
 * Position modes: one-way or hedge, with None as the zero default.
 */
namespace MITEVEX.Models.EngineModels;

public enum PositionMode
{
    None,
    Oneway,
    Hedge,
}
