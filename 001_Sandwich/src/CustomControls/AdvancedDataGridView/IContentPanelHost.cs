namespace Sandwich.CustomControls.AdvancedDataGridView
{
    /// <summary>
    /// Used by the <see cref="ContentPanel"/> and implemented by its host <see cref="swDataGridView"/>
    /// </summary>
    public interface IContentPanelHost
    {
        /// <summary>
        /// Getter only: a host exposes its panel, but callers cannot swap it through this
        /// interface.
        /// </summary>
        ContentPanel ContentsPanel { get; }
    }
}
