using MITEVEX.Engine.Logging;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public static class CustomDataGridViewCommon
    {
        /// <summary>
        /// Returns a cell style that represents the cell value as a positve and negative value, 
        /// if the cell value is positive then it returns the cell style with the 
        /// foreground color set to green, else red if it is negative
        /// </summary>
        /// <param name="cellValue"></param>
        /// <param name="cellStyle"></param>
        /// <returns></returns>
        public static DataGridViewCellStyle NegativePositiveRedGreen(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                // Non-decimal values, including other numeric types such as int or double, are
                // left unstyled.
                if (cellValue == null || !(cellValue is decimal))
                {
                    return cellStyle;
                }

                // Works on a copy so the shared style passed in is never changed.
                DataGridViewCellStyle newCellStyle = new DataGridViewCellStyle(cellStyle);

                // Selection colour is set too, so the sign colour stays visible on selected rows.
                if ((decimal)cellValue < 0)
                {
                    newCellStyle.ForeColor = Sandwich.Theming.ThemeColors.NegativeRed;
                    newCellStyle.SelectionForeColor = Sandwich.Theming.ThemeColors.NegativeRed;
                }
                else if ((decimal)cellValue > 0)
                {
                    newCellStyle.ForeColor = Sandwich.Theming.ThemeColors.PositiveGreen;
                    newCellStyle.SelectionForeColor = Sandwich.Theming.ThemeColors.PositiveGreen;
                }
                else
                {
                    // Zero keeps the original style rather than the copy.
                    return cellStyle;
                }
                return newCellStyle;
            }
            catch (System.Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(NegativePositiveRedGreen));
                return cellStyle;
            }

        }

        /// <summary>
        /// This is a wrapper that will invoke the function to determine if we should show the context menu strip item
        /// </summary>
        /// <param name="dataGridViewCellMouseEventArgs"></param>
        /// <param name="displayRow"></param>
        /// <returns></returns>
        public static bool DisplayDetailsContextMenuItem(DataGridViewCellMouseEventArgs dataGridViewCellMouseEventArgs, IDisplayRow displayRow)
        {
            // Group rows and header cells (index -1) never get the details menu item.
            if (displayRow == null || displayRow.IsGroup) return false;
            if (dataGridViewCellMouseEventArgs.RowIndex == -1 || dataGridViewCellMouseEventArgs.ColumnIndex == -1) return false;
            return true;
        }

        /// <summary>
        /// Returns a theme font colour, that is specifically used for filtering currencies by their symbols
        /// </summary>
        /// <param name="rowValue"></param>
        /// <param name="cellValue"></param>
        /// <param name="cell"></param>
        /// <param name="cellStyle"></param>
        /// <returns></returns>
        public static Sandwich.Theming.ThemeDGV.FontColour GetCurrencySuffixFontColour(object rowValue, object cellValue, DataGridViewCell cell, DataGridViewCellStyle cellStyle)
        {
            try
            {
                return Sandwich.Theming.ThemeDGV.CurrencySuffixFontColour;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This will check will check the formatValueCell options for none as blank and return either the blank or the display value
        /// </summary>
        /// <param name="dataRow"></param>
        /// <param name="value"></param>
        /// <param name="displayValue"></param>
        /// <param name="formatCellValueSelectedOption"></param>
        /// <returns></returns>
        public static object? FormatNoneAsBlank(object dataRow, object value, object displayValue, object formatCellValueSelectedOption)
        {
            // Only the exact text "None" becomes a dash; every other value passes through.
            if (displayValue?.ToString() == "None") return "-";
            return displayValue;
        }
        /// <summary>
        /// This will always return a blank value, whatever the display value is
        /// </summary>
        /// <param name="dataRow"></param>
        /// <param name="value"></param>
        /// <param name="displayValue"></param>
        /// <param name="formatCellValueSelectedOption"></param>
        /// <returns></returns>
        public static object? FormatAllAsBlank(object dataRow, object value, object displayValue, object formatCellValueSelectedOption)
        {
            return "";
        }

        /// <summary>
        /// Returns a theme font colour, that is specifically used for the edit data icon
        /// </summary>
        /// <param name="rowValue"></param>
        /// <param name="CellValue"></param>
        /// <param name="cell"></param>
        /// <param name="cellStyle"></param>
        /// <returns></returns>
        public static Sandwich.Theming.ThemeDGV.FontColour GetEditDataFontColour(object rowValue, object CellValue, DataGridViewCell cell, DataGridViewCellStyle cellStyle)
        {
            try
            {
                return Sandwich.Theming.ThemeDGV.EditDataIconColor;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Formats the cell value to '✓' if the value is true and '❌' if the value is false.
        /// </summary>
        /// <param name="dataRow">The data row containing the cell value.</param>
        /// <param name="value">The actual copy of the cell value.</param>
        /// <param name="displayValue">The display value associated with the cell value.</param>
        /// <param name="formatCellValueSelectedOption">The selected option for formatting the cell value.</param>
        /// <returns>The formatted cell value.</returns>
        public static object? FormatBoolAsTickCellValueText(object dataRow, object value, object displayValue, object formatCellValueSelectedOption)
        {
            // Without a data row the display value is returned unchanged.
            if (dataRow == null)
            {
                return displayValue;
            }
            else
            {
                // Comparison is case-insensitive, so "True" and "TRUE" both give a tick.
                string? displayValueStr = displayValue?.ToString()?.ToLower();

                if (string.IsNullOrWhiteSpace(displayValueStr))
                    return null;
                if (displayValueStr == "true")
                {
                    return "✓";
                }
                else if (displayValueStr == "false")
                {
                    return "❌";
                }
                // Any text other than true or false renders as an empty cell.
                return null;
            }
        }

        /// <summary>
        /// Sets the cell style for displaying a tick mark or a cross mark based on the cell value.
        /// </summary>
        /// <param name="rowValue">The value of the row.</param>
        /// <param name="cellValue">The value of the cell.</param>
        /// <param name="cellStyle">The current cell style.</param>
        /// <returns>The updated cell style.</returns>
        public static DataGridViewCellStyle TickCellValueTextCellStyle(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                if (rowValue == null)
                {
                    return cellStyle;
                }
                // The copy is returned even when the value is neither symbol, so the original
                // style is never handed back on this path.
                DataGridViewCellStyle newCellStyle = new DataGridViewCellStyle(cellStyle);

                string? tickCross = cellValue as string;
                if (tickCross == null)
                    return newCellStyle;

                // These symbols must match those produced by FormatBoolAsTickCellValueText.
                if (tickCross == "✓")
                {
                    newCellStyle.ForeColor = Sandwich.Theming.ThemeColors.DGV_ForeColorQuantityPositive;
                    newCellStyle.SelectionForeColor = Sandwich.Theming.ThemeColors.DGV_ForeColorQuantityPositive;
                }
                else if (tickCross == "❌")
                {
                    newCellStyle.ForeColor = Sandwich.Theming.ThemeColors.DGV_ForeColorQuantityNegative;
                    newCellStyle.SelectionForeColor = Sandwich.Theming.ThemeColors.DGV_ForeColorQuantityNegative;
                }
                return newCellStyle;

            }
            catch (System.Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(TickCellValueTextCellStyle));
                return cellStyle;
            }
        }

        /// <summary>
        /// Determines whether to show the affix (prefix or suffix) for a cell value in a data grid view.
        /// </summary>
        /// <param name="rowValue"></param>
        /// <param name="cellValue"></param>
        /// <returns><c>true</c> if the affix is shown; otherwise, <c>false</c>.</returns>

        public static bool ShowAffixFunction(object rowValue, object cellValue)
        {
            return true;
        }
    }
}
