using System.Drawing;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    /// <summary>
    /// Look of a swTableController: its header, the action item buttons down its side, the body
    /// and the splitter that collapses it.
    /// </summary>
    public class TableProperties
    {
        public string HeaderText { get; set; } = "Toolbox";
        public Font HeaderFont { get; set; } = new Font("Segoe UI Semibold", 12F, FontStyle.Regular, GraphicsUnit.Point);
        public Color HeaderForeColor { get; set; } = Color.White;
        public Color HeaderBackColor { get; set; } = Color.FromArgb(37, 86, 95);
        public int HeaderHeight { get; set; } = 45;
        public bool FilterVisible { get; set; } = true;

        public Font ActionItemFont { get; set; } = new Font("Segoe UI Semibold", 12F, FontStyle.Regular, GraphicsUnit.Point);
        public Color ActionItemForeColor { get; set; } = Color.FromArgb(37, 86, 95);
        public Color ActionItemBackColor { get; set; } = Color.LightGray;
        public int ActionItemHeight { get; set; } = 40;
        public int ActionItemWidth { get; set; } = 40;

        public Color BodyColor { get; set; } = Color.FromArgb(230, 230, 230);
        public int BodyPadding { get; set; } = 5;

        public Color SplitterBodyColor { get; set; } = Color.LightGray;
        public Color SplitterHeaderColor { get; set; } = Color.FromArgb(30, 71, 79);
        public int SplitterCollapseWidth { get; set; } = 1;
        public int SplitterExpandWidth { get; set; } = 5;
        public int SplitterMinSize { get; set; } = 250;
    }
}
