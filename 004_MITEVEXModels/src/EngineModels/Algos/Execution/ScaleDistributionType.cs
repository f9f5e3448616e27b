namespace MITEVEX.Models.EngineModels.Algos.Execution;

/// <summary>
/// Uniform is value 0, so it is the default distribution.
/// </summary>
public enum ScaleDistributionType
{
    Uniform, //Equal distribution
    Exponential //Randomly variated distribution concentrated on one end of the range.
}
