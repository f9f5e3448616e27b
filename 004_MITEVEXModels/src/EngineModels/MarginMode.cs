/*
 * Margin mode choices: cross or isolated, with None as the zero default.
 */
namespace MITEVEX.Models.EngineModels;

public enum MarginMode
{
    None,
    Cross,
    Isolated
}
