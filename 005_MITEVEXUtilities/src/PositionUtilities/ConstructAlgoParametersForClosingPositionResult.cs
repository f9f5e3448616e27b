using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Execution;

namespace MITEVEX.Utilities.PositionUtilities;

/// <summary>
/// Carries the built algo parameters or an error. ValidationFeedbacks defaults to an empty list, so
/// callers can iterate it without setting it.
/// </summary>
public class ConstructAlgoParametersForClosingPositionResult
{
    /// <summary>
    /// The algo parameters upon success; defaulted to null on error
    /// </summary>
    public ExecutionAlgoParameters? AlgoParameters { get; init; }

    /// <summary>
    /// Did the method error? If true Close With Algo Execution UI should show the error.
    /// </summary>
    public bool HasError { get; init; }

    /// <summary>
    /// The error message associated with the error.
    /// </summary>
    public string? ErrorMessage { get; init; }

    /// <summary>
    /// Validation feedback error will be properties are null or will not work with executing the trade live.
    /// </summary>
    public List<ValidationFeedback> ValidationFeedbacks { get; init; } = [];

}
