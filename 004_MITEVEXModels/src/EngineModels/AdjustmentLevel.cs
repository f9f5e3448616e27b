namespace MITEVEX.Models.EngineModels
{
    /// <summary>
    /// The type/level at which the adjustment should be made
    /// </summary>
    public enum AdjustmentLevel
    {
        /// <summary>
        /// None is 0, so an unset AdjustmentLevel reads None rather than any real level.
        /// </summary>
        None,
        /// <summary>
        /// Do it on account level
        /// </summary>
        SubAccount,
        /// <summary>
        /// Do it for a given instrument
        /// </summary>
        AccountInstrument,
        /// <summary>
        /// Do it for a position
        /// </summary>
        Position,
    }
}
