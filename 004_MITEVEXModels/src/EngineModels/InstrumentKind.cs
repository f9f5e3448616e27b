namespace MITEVEX.Models.EngineModels
{
    /// <summary>
    /// This is the standardised representation/classification of instruments in sandwich.
    /// </summary>
    public enum InstrumentKind
    {
        /// <summary>
        /// Coarser than InstrumentKindSW, but has a separate Margin member.
        /// </summary>
        None,
        Spot,
        Margin,
        Future,
        Perp,
        Option
    }
}
