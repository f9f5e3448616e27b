/*
 * Paints an integer percentage as an outlined bar with a filled portion and a centered "N%" label.
 * Background follows row selection. A value of -1 shows only the background, and painting errors
 * are logged.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Sandwich.Theming;
using MITEVEX.Engine.Logging;

namespace Sandwich.CustomControls.AdvancedDataGridView;

public class DataGridViewProgressCell : DataGridViewCell
{
    public DataGridViewProgressCell()
    {
        this.ValueType = typeof(int);
    }

    protected override void Paint(Graphics g, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object? value, object? formattedValue, string? errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
    {
        try
        {

            // Null or non-int values are drawn as 0% rather than failing the cast below.
            if (formattedValue == null) formattedValue = 0;
            if (!(formattedValue is int)) formattedValue = 0;

            var value_int = (int)formattedValue;

            // Example: a value of 50 in a 120-pixel-wide cell gives 0.5, an outline 100 pixels
            // wide inset 10 pixels on each side, and a filled part 50 pixels wide.
            float progressVal = (value_int / 100f);
            Color bkClr = this.DataGridView.SelectedRows.Contains(this.DataGridView.Rows[rowIndex]) ? cellStyle.SelectionBackColor : cellStyle.BackColor;
            g.FillRectangle(new SolidBrush(bkClr), cellBounds);

            // -1 acts as a "no progress" marker: background only, with no outline or label.
            if (formattedValue.Equals(-1))
            {
                return;
            }

            //create rectangle for total bar area
            var newRect = new Rectangle(cellBounds.X + 10,  cellBounds.Y + 5, cellBounds.Width - 20, cellBounds.Height - 10);

            //draw outline of the bar
            g.DrawRectangle(new Pen(cellStyle.ForeColor), newRect);

            //create rectangle for colored progress bar
            var newRect2 = new Rectangle(cellBounds.X + 10, cellBounds.Y + 5, (int)((progressVal) * (cellBounds.Width - 20)), cellBounds.Height - 10);

            // Zero or negative values draw the outline with no fill.
            if (progressVal > 0)
                g.FillRectangle(new SolidBrush(cellStyle.ForeColor), newRect2);

            // The label uses the theme fore color whether or not the row is selected.
            TextRenderer.DrawText(g, value_int.ToString() + "%", cellStyle.Font, cellBounds,
                ThemeColors.DGV_ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);

        }
        catch (Exception E)
        {
            // If no logger instance exists, the exception is swallowed silently.
            Loggers.Instance?.LoggerSync?.Error_UI(E, "Paint");
        }


    }
}
