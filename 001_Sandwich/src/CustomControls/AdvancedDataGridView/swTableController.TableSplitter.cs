/*
 * Draws a splitter whose top band, as tall as the table header, takes the splitter header color so
 * it lines up with the header row.
 */
namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public partial class swTableController
    {
        private class TableSplitter : Splitter
        {
            private TableProperties _ats;
            public TableSplitter(TableProperties ats)
            {
                _ats = ats;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                // Drawn after the base paint so the band covers it; below HeaderHeight the
                // splitter keeps its own BackColor.
                Rectangle topRect = new Rectangle(0, 0, Width, _ats.HeaderHeight);
                e.Graphics.FillRectangle(new SolidBrush(_ats.SplitterHeaderColor), topRect);
            }
        }
    }
}
