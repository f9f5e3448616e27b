namespace Sandwich.CustomControls.AdvancedDataGridView
{
    /// <summary>
    /// Used to forward the contextmenu call from a bottom level child within <see cref="swDataGridView"/>
    /// </summary>
    public interface IDisplayRow
    {
        /// <summary>
        /// Settable, so a row can be switched between group and plain row after it is created.
        /// </summary>
        bool IsGroup { get; set; }
    }
}
