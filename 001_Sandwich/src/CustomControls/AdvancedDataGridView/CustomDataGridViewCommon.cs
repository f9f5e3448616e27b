/*
 * Static callbacks for grid columns: cell-style selectors, font-colour getters and display-value
 * formatters, each shaped to a delegate signature with parameters it may ignore. The tick
 * formatters turn booleans into symbols, and TickCellValueTextCellStyle colours cells by those
 * same symbols, so the two are used together.
 */
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using System.Windows.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public static class CustomDataGridViewCommon
    {
        /// <summary>
        /// Only decimal values are coloured. For example, -5M gets NegativeRed, 3M gets
        /// PositiveGreen, and 0M or a non-decimal gets the incoming style back unchanged. On any
        /// error the original style is returned after logging.
        /// </summary>
        public static DataGridViewCellStyle NegativePositiveRedGreen(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                if (cellValue is null || !(cellValue is decimal))
                {
                    return cellStyle;
                }

                // Colours are set on a copy so the style passed in, which may be shared by other
                // cells, is not changed.
                DataGridViewCellStyle style = new DataGridViewCellStyle(cellStyle);

                if (((decimal)cellValue) < 0M)
                {
                    style.ForeColor = ThemeColors.NegativeRed;
                    style.SelectionForeColor = ThemeColors.NegativeRed;
                }
                else if (((decimal)cellValue) > 0M)
                {
                    style.ForeColor = ThemeColors.PositiveGreen;
                    style.SelectionForeColor = ThemeColors.PositiveGreen;
                }
                else
                {
                    return cellStyle;
                }

                return style;
            }
            catch (Exception ex)
            {
                WinFormsServiceProvider.Logger?.Error(ex, nameof(NegativePositiveRedGreen));
                return cellStyle;
            }
        }

        /// <summary>
        /// Returns true only for a real, non-group row and a real cell. An index of -1 means a
        /// header row or column was clicked.
        /// </summary>
        public static bool DisplayDetailsContextMenuItem(DataGridViewCellMouseEventArgs dataGridViewCellMouseEventArgs, IDisplayRow displayRow)
        {
            if (displayRow == null || displayRow.IsGroup)
            {
                return false;
            }

            if (dataGridViewCellMouseEventArgs.RowIndex == -1 || dataGridViewCellMouseEventArgs.ColumnIndex == -1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The arguments are unused and exist to match the callback signature. The catch only
        /// rethrows.
        /// </summary>
        public static ThemeDGV.FontColour GetCurrencySuffixFontColour(object rowValue, object cellValue, DataGridViewCell cell, DataGridViewCellStyle cellStyle)
        {
            try
            {
                return ThemeDGV.CurrencySuffixFontColour;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The match is case-sensitive: only the exact text "None" becomes "-", and every other
        /// value passes through.
        /// </summary>
        public static object? FormatNoneAsBlank(object? dataRow, object? value, object? displayValue, object? formatCellValueSelectedOption)
        {
            if (displayValue?.ToString() == "None")
            {
                return "-";
            }

            return displayValue;
        }
        /// <summary>
        /// Hides every value in the column whatever its content.
        /// </summary>
        public static object? FormatAllAsBlank(object? dataRow, object? value, object? displayValue, object? formatCellValueSelectedOption)
        {
            return "";
        }
        /// <summary>
        /// Returns the theme colour for edit icons. The arguments are unused.
        /// </summary>
        public static ThemeDGV.FontColour GetEditDataFontColour(object rowValue, object CellValue, DataGridViewCell cell, DataGridViewCellStyle cellStyle)
        {
            try
            {
                return ThemeDGV.EditDataIconColor;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// With no row object the display value is returned as is. Matching is case-insensitive, so
        /// "True" gives ✓ and "FALSE" gives ❌. Blank or non-boolean text gives null.
        /// </summary>
        public static object? FormatBoolAsTickCrossCellValueText(object? dataRow, object? value, object? displayValue, object? formatCellValueSelectedOption)
        {
            if (dataRow is null)
            {
                return displayValue;
            }

            var str = displayValue?.ToString()?.ToLower();
            if (string.IsNullOrWhiteSpace(str))
            {
                return null;
            }

            if (str == "true")
            {
                return "✓";
            }
            else if (str == "false")
            {
                return "❌";
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike the tick-cross variant, false gives null, so only true values show a mark.
        /// </summary>
        public static object? FormatBoolAsTickBlankCellValueText(object? dataRow, object? value, object? displayValue, object? formatCellValueSelectedOption)
        {
            if (dataRow is null)
            {
                return displayValue;
            }

            var str = displayValue?.ToString()?.ToLower();
            if (string.IsNullOrWhiteSpace(str))
            {
                return null;
            }

            if (str == "true")
            {
                return "✓";
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the symbols produced by the tick formatters. ✓ uses the positive quantity colour
        /// and ❌ the negative one. Any other string, or a non-string value, returns an uncoloured
        /// copy.
        /// </summary>
        public static DataGridViewCellStyle TickCellValueTextCellStyle(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                if (rowValue is null)
                {
                    return cellStyle;
                }

                DataGridViewCellStyle style = new DataGridViewCellStyle(cellStyle);
                var val = cellValue as string;
                if (val is null)
                {
                    return style;
                }

                if (val == "✓")
                {
                    style.ForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                    style.SelectionForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                }
                else if (val == "❌")
                {
                    style.ForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
                    style.SelectionForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
                }

                return style;
            }
            catch (Exception ex)
            {
                WinFormsServiceProvider.Logger?.Error(ex, nameof(TickCellValueTextCellStyle));
                return cellStyle;
            }
        }

        /// <summary>
        /// Shows the affix for every cell whatever its values.
        /// </summary>
        public static bool ShowAffixFunction(object rowValue, object cellValue)
        {
            return true;
        }
    }
}
