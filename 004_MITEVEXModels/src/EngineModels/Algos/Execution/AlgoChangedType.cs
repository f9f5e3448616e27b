namespace MITEVEX.Models.EngineModels.Algos.Execution;

public enum AlgoChangedType
{
    /// <summary>
    /// Added is value 0, so an unset change type reads as Added.
    /// </summary>
    Added,
    /// <summary>
    /// The user has asked to archive the algo
    /// </summary>
    Archived,
    /// <summary>
    /// The user has asked for the algo to be deleted
    /// </summary>
    Removed, // The user has deleted (removed) the algo
    ArchivedAndRemoved, // The user has deleted and archived the algo
}
