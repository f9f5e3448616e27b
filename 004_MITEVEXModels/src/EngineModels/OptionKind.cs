/*
 * Option kinds: call or put, with None as the zero default.
 */
namespace MITEVEX.Models.EngineModels;

public enum OptionKind
{
    None,
    Call,
    Put,
}
