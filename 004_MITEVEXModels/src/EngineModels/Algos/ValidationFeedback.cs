/*
 * One validation message tied to a property name and feedback type.
 */
using MITEVEX.Models.EngineModels.Algos.Execution;

namespace MITEVEX.Models.EngineModels.Algos;

public class ValidationFeedback
{
    public string PropertyName { get; set; }

    public string Message { get; set; }

    public ValidationFeedbackType ValidationFeedbackType { get; set; }
}
