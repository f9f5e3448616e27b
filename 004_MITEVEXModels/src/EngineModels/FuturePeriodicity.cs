namespace MITEVEX.Models.EngineModels
{
    /// <summary>
    /// This enum specifies the periodicity of different futures contracts
    /// </summary>
    public enum FuturePeriodicity
    {
        /// <summary>
        /// Members after None run from the shortest period to the longest.
        /// </summary>
        None,
        Daily,
        Weekly,
        Fortnightly,
        Monthly,
        Quarterly,
        HalfYearly,
        Yearly
    }

}
