/*
 * Severity of validation feedback: warning, error, system requirement, or not supported.
 */
namespace MITEVEX.Models.EngineModels.Algos.Execution;
public enum ValidationFeedbackType
{
    Warning,
    Error,
    SystemRequirement,
    NotSupported
}
