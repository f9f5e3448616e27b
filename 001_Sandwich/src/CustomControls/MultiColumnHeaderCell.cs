/*
 * A column header cell whose Value is an array of sub-header strings. When the owning column is a
 * MultiSubColumnDataGridViewColumn, it paints a bold title above a row of sub-header boxes. Box
 * widths come from the column's GetSubColumnDisplayWidths, which the body cells also use, so
 * headers and cell contents share the same boundaries. A left press within 4 pixels of a
 * sub-column boundary sets _isResizing and mouse up clears it. Mouse move only reads the flag.
 * Exceptions in painting and mouse handling are logged instead of propagated.
 */
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Sandwich.CustomControls
{
    public class MultiColumnHeaderCell : DataGridViewColumnHeaderCell
    {
        public string HeaderText { get; private set; } = "";
        private bool _isResizing = false;
        private SubColumn _resizingSubColumn = null;

        private MultiColumnHeaderCell()
        {
            ValueType = typeof(string[]);
        }

        public MultiColumnHeaderCell(string headerText, params string[] subHeaders) : this()
        {
            Value = subHeaders;
            HeaderText = headerText;
        }

        protected override void Paint(
            Graphics graphics,
            Rectangle clipBounds,
            Rectangle cellBounds,
            int rowIndex,
            DataGridViewElementStates dataGridViewElementState,
            object value,
            object formattedValue,
            string errorText,
            DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            try
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

                // Returning after base.Paint leaves the default header drawing in place for values
                // or columns this cell does not handle.
                if (value is not string[] subHeaders)
                {
                    return;
                }

                if (OwningColumn is not MultiSubColumnDataGridViewColumn multiColumn)
                {
                    return;
                }

                var subHeadersCount = subHeaders.Length;

                var color = cellStyle.BackColor;

                graphics.FillRectangle(new SolidBrush(color), cellBounds);

                // With sub-headers the title gets the top half. For a height of 40 it takes rows
                // 0–19, and the sub-header boxes start at headerRect.Bottom with height 20.
                var headerRect = subHeadersCount == 0
                    ? new Rectangle(cellBounds.Left, cellBounds.Top, cellBounds.Width, cellBounds.Height)
                    : new Rectangle(cellBounds.Left, cellBounds.Top, cellBounds.Width, (cellBounds.Height) / 2);

                TextRenderer.DrawText(graphics, HeaderText,
                    new Font(cellStyle.Font, FontStyle.Bold), headerRect,
                    cellStyle.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);

                if (subHeaders.Count() == 0)
                {
                    //Draw border
                    graphics.DrawRectangle(new Pen(ThemeColors.DGV_SeparatorColor),
                        new Rectangle(cellBounds.Left, cellBounds.Top, cellBounds.Width, cellBounds.Height - 1));

                    return;
                }

                var subColumnDisplayWidths = multiColumn.GetSubColumnDisplayWidths();
                var subColumns = multiColumn.SubColumns;

                var currentLeft = 0;

                // Indexes the widths by the sub-header position, so the widths array must be at
                // least as long as subHeaders. The column builds both from the same SubColumns
                // list.
                for (var i = 0; i < subHeaders.Count(); i++)
                {
                    _ = subColumns[i];
                    var currentSubColumnDisplayWidth = subColumnDisplayWidths[i];

                    var subHeaderRect = new System.Drawing.Rectangle(
                        cellBounds.Left + currentLeft,
                        headerRect.Bottom,
                        currentSubColumnDisplayWidth,
                        cellBounds.Height / 2);

                    // The last box is stretched to the cell's right edge. With a cell width of 200
                    // and widths 60 and 60, the second box grows from 60 to 140 wide.
                    if (i == subHeaders.Length - 1)
                    {
                        subHeaderRect.Width += cellBounds.Right - subHeaderRect.Right;
                    }

                    var subHeader = subHeaders[i];

                    TextRenderer.DrawText(graphics, subHeader,
                        cellStyle.Font, subHeaderRect,
                        cellStyle.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);

                    //Draw border
                    graphics.DrawRectangle(new Pen(ThemeColors.DGV_SeparatorColor), subHeaderRect);

                    // Running offset from the cell's left edge. Each box starts where the previous
                    // one ended.
                    currentLeft += currentSubColumnDisplayWidth;
                }

                //Draw border
                graphics.DrawRectangle(new Pen(ThemeColors.DGV_SeparatorColor),
                    new Rectangle(cellBounds.Left, cellBounds.Top, cellBounds.Width, cellBounds.Height - 1));
            }
            catch (Exception ex)
            {
                // The null-conditional means a missing logger silently skips logging.
                WinFormsServiceProvider.Logger?.Error_UI(ex, nameof(Paint));
            }
        }

        protected override async void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            try
            {
                base.OnMouseDown(e);

                if (e.Button != MouseButtons.Left)
                {
                    return;
                }

                // Only the header row, whose row index is -1, can start a resize.
                if (e.RowIndex != -1)
                {
                    return;
                }

                if (this.OwningColumn is not MultiSubColumnDataGridViewColumn multiColumn)
                {
                    return;
                }

                var subColumnDisplayWidths = multiColumn.GetSubColumnDisplayWidths();

                var isResizing = false;

                var left = 0;
                var distance = 4;

                // Boundaries are running totals of widths starting at 0. For widths 60 and 80 they
                // are 60 and 140, and X from 57 to 63 hits the first boundary. The strict
                // comparisons exclude exactly 4 pixels away. The right edge of the last sub-column
                // counts as a boundary too.
                foreach (var subColumnDisplayWidth in subColumnDisplayWidths)
                {
                    left += subColumnDisplayWidth;

                    if (left - distance < e.X
                        && left + distance > e.X)
                    {
                        isResizing = true;
                        break;
                    }
                }

                if (!isResizing)
                {
                    return;
                }

                _isResizing = true;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnMouseDown));
                }
                catch (Exception) { }
            }
        }

        protected override async void OnMouseUp(DataGridViewCellMouseEventArgs e)
        {
            try
            {
                base.OnMouseUp(e);

                // Cleared for any mouse button, so a press of any kind ends the resizing state.
                _isResizing = false;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnMouseUp));
                }
                catch (Exception) { }
            }
        }

        protected override async void OnMouseMove(DataGridViewCellMouseEventArgs e)
        {
            try
            {
                base.OnMouseMove(e);

                if (!_isResizing)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnMouseMove));
                }
                catch (Exception) { }
            }
        }
    }
}
