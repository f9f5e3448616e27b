/*
 * Position sides: long, short or net, with None as the zero default.
 */
namespace MITEVEX.Models.EngineModels;

public enum PositionSide
{
    None,
    Long,
    Short,
    Net
}
