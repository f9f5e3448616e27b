/*
 * A body cell whose Value is a MultiSubColumnValue and which paints one string per sub-column of
 * its owning MultiSubColumnDataGridViewColumn. Slice widths come from GetSubColumnDisplayWidths,
 * the same source the header cell uses. Text alignment comes from each SubColumn's Flags. A
 * single-value cell ignores the sub-columns and spans the whole cell. Painting errors are logged
 * rather than thrown.
 */
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Sandwich.CustomControls
{
    public class MultiSubColumnDataGridViewCell : DataGridViewCell
    {
        public MultiSubColumnDataGridViewCell()
        {
            ValueType = typeof(MultiSubColumnValue);
        }

        public MultiSubColumnDataGridViewCell(MultiSubColumnValue value)
            : this()
        {
            Value = value;
        }

        public void Update(MultiSubColumnValue value)
        {
            Value = value;
        }

        /// <summary>
        /// Requires Value to already be a MultiSubColumnValue. It replaces that object's strings in
        /// place rather than assigning a new Value.
        /// </summary>
        public void Update(params string[] values)
        {
            if (Value is not MultiSubColumnValue multiValue)
            {
                throw new Exception("MultiSubColumnDataGridViewCell does not have the correct value type to update");
            }

            multiValue.Update(values);
        }

        protected override void Paint(
            Graphics graphics,
            Rectangle clipBounds,
            Rectangle cellBounds,
            int rowIndex,
            DataGridViewElementStates cellState,
            object? value,
            object? formattedValue,
            string? errorText,
            DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle? advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            try
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

                if (value is not MultiSubColumnValue multiSubColumnValue)
                {
                    return;
                }

                if (OwningColumn is not MultiSubColumnDataGridViewColumn multiColumn)
                {
                    return;
                }

                // Selected cells use the style's selection colors for both background and text.
                var color = cellState.HasFlag(DataGridViewElementStates.Selected) ? cellStyle.SelectionBackColor : cellStyle.BackColor;
                var foreColor = cellState.HasFlag(DataGridViewElementStates.Selected) ? cellStyle.SelectionForeColor : cellStyle.ForeColor;

                //Clear / Repaint the back color
                graphics.FillRectangle(new SolidBrush(color), cellBounds);

                // A single value is drawn left-aligned across the full cell width, with only the
                // left border line.
                if (multiSubColumnValue.Values.Count() == 1)
                {
                    var valueText = multiSubColumnValue.Values[0];

                    TextRenderer.DrawText(graphics, valueText,
                                             cellStyle.Font, cellBounds,
                                             foreColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);

                    // Draw left border
                    graphics.DrawLine(new Pen(ThemeColors.DGV_SeparatorColor),
                        new Point(cellBounds.Left, cellBounds.Top),
                        new Point(cellBounds.Left, cellBounds.Bottom));

                    return;
                }

                var currentLeft = 0;

                var subColumnDisplayWidths = multiColumn.GetSubColumnDisplayWidths();

                // SubColumns and widths are indexed by value position, so more values than
                // sub-columns throws and ends in the catch. Fewer values leave the remaining
                // slices painted only with the background. Unlike the header, the last slice is
                // not stretched to the cell's right edge.
                for (var i = 0; i < multiSubColumnValue.Values.Count(); i++)
                {
                    var subColumn = multiColumn.SubColumns[i];
                    var currentSubColumnDisplayWidth = subColumnDisplayWidths[i];

                    var subRect = new Rectangle(cellBounds.Left + currentLeft, cellBounds.Top, currentSubColumnDisplayWidth, cellBounds.Height);

                    //Draw border
                    var color2 = i == 0 ? ThemeColors.DGV_SeparatorColor : ThemeColors.SLD_BarColor1;

                    var valueText = multiSubColumnValue.Values[i];

                    TextRenderer.DrawText(graphics, valueText,
                                             cellStyle.Font, subRect,
                                             foreColor, subColumn.Flags);

                    // Draw left border
                    graphics.DrawLine(new Pen(color2), new Point(subRect.Left, cellBounds.Top), new Point(subRect.Left, cellBounds.Bottom));

                    currentLeft += currentSubColumnDisplayWidth;
                }
            }
            catch (Exception ex)
            {
                WinFormsServiceProvider.Logger?.Error_UI(ex, nameof(Paint));
            }
        }
    }
}
