/*
 * Property bag for one grid column: name, index, display order, width, checked flag, header,
 * tooltip, format and right padding. ToString gives the header text, or an empty string when it is
 * null.
 */
namespace Sandwich.Forms;

public class GridColumnSetting
{
    public string ColumnName { get; set; }
    public int ColumnIndex { get; set; }
    public int DisplayIndex { get; set; }
    public int Width { get; set; }
    public bool Checked { get; set; }
    public string ColumnHeaderText { get; set; }
    public string ToolTip { get; set; }
    public string ColumnFormat { get; set; }
    public int PaddingRight { get; set; }

    public override string ToString() => ColumnHeaderText ?? "";
}
