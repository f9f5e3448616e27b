/*
 * Paints a grid cell holding a DisplayInstrumnet as one line with two runs of text: its
 * SymbolExchange in an 8pt semibold font, then its InstrumentKindSW.DisplayString() in a smaller
 * font and the sub-text theme color. Selecting the row switches the background and the main text
 * color. Exceptions thrown while painting are logged instead of propagating.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Sandwich.Theming;

using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms;
using MITEVEX.Engine.Logging;

namespace Sandwich.CustomControls.AdvancedDataGridView;

public class DataGridViewDisplayInstrumnetCell : DataGridViewCell
{
    public DataGridViewDisplayInstrumnetCell()
    {
        this.ValueType = typeof(DisplayInstrumnet);
    }

    protected override void Paint(Graphics g, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object? value, object? formattedValue, string? errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
    {
        try
        {
            // The header row (index -1) is left unpainted by this cell.
            if (rowIndex == -1) return;
            // Null values or values of any other type leave the cell unpainted.
            if (!(formattedValue is DisplayInstrumnet instrument)) return;

            // Highlighting follows whole-row selection, not cellState, so a cell selected without
            // its row is drawn as unselected.
            bool selected = this.DataGridView.SelectedRows.Contains(this.DataGridView.Rows[rowIndex]);
             
            Color main_text_clr = selected ? ThemeColors.LBL_ActiveLinkColor : ThemeColors.DGV_ForeColor;
            
            Color sub_text_clr = ThemeColors.LBL_SubText;
            FontStyle font_style = FontStyle.Regular;

            string main_line_text = instrument?.SymbolExchange ?? "";
            string sub_line_text = instrument?.InstrumentKindSW.DisplayString() ?? "";


            // The cell does its own background fill because it never calls the base Paint.
            Color bkClr = selected ? cellStyle.SelectionBackColor : cellStyle.BackColor;
            g.FillRectangle(new SolidBrush(bkClr), cellBounds);


            var text_flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter;
            using var main_text_font = new Font("Segoe UI Semibold", 8, font_style);
            using var sub_text_font = new Font(cellStyle.Font.FontFamily, 7, font_style);

            // The main rectangle is only as wide as the measured symbol text, and the sub text
            // starts where it ends. Example: Left 100, Right 250, text width 80 gives an end of
            // 180, and the sub text gets 70 pixels. A width of 200 is clamped to 250.
            int main_text_length = TextRenderer.MeasureText(main_line_text ?? "", main_text_font).Width;
            int main_text_end = Math.Min(cellBounds.Left + main_text_length, cellBounds.Right);
            Rectangle main_text_rect = new Rectangle(cellBounds.Left, cellBounds.Top, 
                                                     main_text_end - cellBounds.Left, cellBounds.Height);

            TextRenderer.DrawText(g, main_line_text ?? "", main_text_font, main_text_rect, main_text_clr, text_flags);

            // If the clamped main text reaches the right edge, nothing is left for the sub text.
            if (main_text_end == cellBounds.Right) return;

            Rectangle sub_text_rect = new Rectangle(main_text_end, cellBounds.Top,
                                                    cellBounds.Right - main_text_end, cellBounds.Height);
            TextRenderer.DrawText(g, sub_line_text, sub_text_font, sub_text_rect, sub_text_clr, text_flags);


        }
        catch (Exception E)
        {
            // If no logger instance exists, the exception is swallowed silently.
            Loggers.Instance?.LoggerSync?.Error_UI(E, "Paint");
        }


    }
}
