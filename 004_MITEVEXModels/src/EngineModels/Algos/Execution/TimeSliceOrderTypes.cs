namespace MITEVEX.Models.EngineModels.Algos.Execution;

public enum TimeSliceOrderTypes
{
    /// <summary>
    /// Market is value 0, so an unset order type reads as Market.
    /// </summary>
    Market,
    Limit,
    Mix // A mix of market and limit orders
}
