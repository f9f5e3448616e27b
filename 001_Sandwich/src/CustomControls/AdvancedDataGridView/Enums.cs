/*
 * Choices used by the advanced grid: affix placement, column kind, how a display column's affix is
 * shown, and filter operators. NoFilter comes first, so it is the default FilterOperator value.
 */
namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public enum AffixType
    {
        Prefix,
        Suffix
    }

    public enum DataGridViewColumnType
    {
        DataGridViewTextBoxColumn,
        DataGridViewCheckBoxColumn,
        DataGridViewImageColumn,
        DataGridViewButtonColumn,
        DataGridViewComboBoxColumn,
        DataGridViewLinkColumn,
        DataGridViewProgressColumn,
        DataGridViewSWInstrumentCell
    }

    public enum DisplayColumnAffixType
    {
        None,
        Image,
        Text
    }

    public enum FilterOperator
    {
        NoFilter,
        Equals,
        NotEquals,
        Between,
        NotBetween,
        LessThan,
        GreaterThan,
        In,
        Contains
    }
}
