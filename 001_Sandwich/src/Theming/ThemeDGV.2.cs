/*
 * Applies one shared visual theme to WinForms DataGridView controls and supplies font-and-colour
 * pairs for drawing grid content. ApplyColorSchemeToDGV sets behaviour, fonts and colours on a
 * grid, and isDMA switches backgrounds, header colours and selection back colours to the DMA
 * palette. Text and selection fore colours come from the standard palette in both modes.
 * FormatDgvHeaderAlignment is a separate pass that needs the grid's columns to exist, because it
 * reads each column's DataPropertyName.
 */
using Sandwich.CustomControls;
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Sandwich.Theming
{
    public class ThemeDGV
    {
        /// <summary>
        /// Read each time ApplyColorSchemeToDGV runs, so a new value only affects grids themed
        /// after it is set.
        /// </summary>
        public static int RowTemplateHeight { get; set; } = 30;
        public static int ColumnHeaderHeight { get; set; } = 30;
        /// <summary>
        /// Pairs a Font with a Color for content painted into grid cells.
        /// </summary>
        public class FontColour
        {
            public Color Colour { get; set; }
            public Font Font { get; set; }
        }
        /// <summary>
        /// Can be called on a grid that already has rows, and the final loop restyles those rows.
        /// </summary>
        public static void ApplyColorSchemeToDGV(DataGridView dgv, bool isDMA = false)
        {
            dgv.AllowDrop = true;
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToResizeRows = false;
            dgv.AllowUserToOrderColumns = true;
            dgv.AllowUserToResizeColumns = true;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = isDMA ? ThemeColors.DMADGV_AlternatingRowsBackColor : ThemeColors.DGV_AlternatingRowsBackColor;
            dgv.BackgroundColor = isDMA ? ThemeColors.DMADGV_BackgroundColor : ThemeColors.DGV_BackgroundColor;
            dgv.BorderStyle = BorderStyle.None;
            dgv.CausesValidation = true;
            dgv.CellBorderStyle = DataGridViewCellBorderStyle.None;
            dgv.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dgv.ColumnHeadersDefaultCellStyle.BackColor = isDMA ? ThemeColors.DMADGV_HeaderBackColor : ThemeColors.DGV_HeaderBackColor;
            dgv.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", Convert.ToSingle(9), FontStyle.Bold);
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = isDMA ? ThemeColors.DMADGV_HeaderForeColor : ThemeColors.DGV_HeaderForeColor;
            dgv.ColumnHeadersDefaultCellStyle.SelectionForeColor = isDMA ? ThemeColors.DMADGV_HeaderForeColor : ThemeColors.DGV_HeaderSelectionForeColor;
            dgv.ColumnHeadersDefaultCellStyle.SelectionBackColor = isDMA ? ThemeColors.DMADGV_HeaderSelectionBackColor : ThemeColors.DGV_HeaderSelectionBackColor;
            dgv.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dgv.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
            // Header height is fixed at 20 pixels, and DisableResizing stops it growing to fit the
            // wrapped header text set above.
            dgv.ColumnHeadersHeight = 20;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.ColumnHeadersVisible = true;
            dgv.DefaultCellStyle.BackColor = isDMA ? ThemeColors.DMADGV_BackColor : ThemeColors.DGV_BackColor;
            dgv.DefaultCellStyle.Font = new Font("Segoe UI", Convert.ToSingle(9), FontStyle.Regular);
            dgv.DefaultCellStyle.ForeColor = ThemeColors.DGV_ForeColor;
            dgv.DefaultCellStyle.SelectionBackColor = isDMA ? ThemeColors.DMADGV_SelectionBackColor : ThemeColors.DGV_SelectionBackColor;
            dgv.DefaultCellStyle.SelectionForeColor = ThemeColors.DGV_SelectionForeColor;
            dgv.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
            dgv.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            dgv.Enabled = true;
            dgv.EnableHeadersVisualStyles = false;
            dgv.GridColor = Color.LightGray;
            dgv.Margin = new Padding(3, 3, 3, 3);
            dgv.MultiSelect = true;
            dgv.ReadOnly = true;
            dgv.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dgv.RowHeadersVisible = false;
            dgv.RowsDefaultCellStyle.Font = new Font("Segoe UI", Convert.ToSingle(9), FontStyle.Regular);
            dgv.RowsDefaultCellStyle.WrapMode = DataGridViewTriState.False;
            dgv.RowsDefaultCellStyle.ForeColor = ThemeColors.DGV_ForeColor;
            dgv.RowsDefaultCellStyle.SelectionBackColor = isDMA ? ThemeColors.DMADGV_SelectionBackColor : ThemeColors.DGV_SelectionBackColor;
            dgv.RowsDefaultCellStyle.SelectionForeColor = ThemeColors.DGV_SelectionForeColor;
            // RowTemplate only shapes rows added after this point, so existing rows are handled by
            // the loop below.
            dgv.RowTemplate.Height = RowTemplateHeight;
            dgv.RowTemplate.DefaultCellStyle.SelectionBackColor = isDMA ? ThemeColors.DMADGV_SelectionBackColor : ThemeColors.DGV_SelectionBackColor;
            dgv.RowTemplate.DefaultCellStyle.SelectionForeColor = ThemeColors.DGV_SelectionForeColor;
            dgv.RowTemplate.DefaultCellStyle.ForeColor = ThemeColors.DGV_ForeColor;
            dgv.RowTemplate.DefaultCellStyle.BackColor = isDMA ? ThemeColors.DMADGV_BackColor : ThemeColors.DGV_BackColor;
            dgv.ScrollBars = ScrollBars.Both;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.ShowCellErrors = true;

            // Points every existing row's DefaultCellStyle at the template's style object, so rows
            // loaded before theming get the same colours as rows added later.
            foreach (DataGridViewRow row in dgv.Rows)
            {
                row.DefaultCellStyle = dgv.RowTemplate.DefaultCellStyle;
            }
        }

        /// <summary>
        /// Right-aligns headers of columns bound to decimal or nullable decimal properties and
        /// left-aligns every other header. For example, a column with DataPropertyName "Amount" of
        /// type decimal? becomes MiddleRight, while "Name" of type string stays MiddleLeft.
        /// </summary>
        public static void FormatDgvHeaderAlignment(DataGridView dgv, PropertyInfo[] properties)
        {
            foreach (DataGridViewColumn dgvColumn in dgv.Columns)
            {
                var propertyName = dgvColumn.DataPropertyName;
                // SingleOrDefault returns null when no property has that name, and throws if two
                // entries in the array share it.
                var correspondingProperty = properties.SingleOrDefault(x => x.Name == propertyName);
                // Every header is reset to left first, so a column no longer bound to a decimal
                // property does not keep an earlier right alignment.
                dgv.Columns[dgvColumn.Index].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                if (correspondingProperty != null)
                {
                    if (correspondingProperty.PropertyType == typeof(decimal) || correspondingProperty.PropertyType == typeof(decimal?))
                        dgv.Columns[dgvColumn.Index].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                }
            }
        }

        /// <summary>
        /// Each access builds a new FontColour holding a new Font, so callers get separate
        /// instances instead of a shared one.
        /// </summary>
        public static FontColour CurrencySuffixFontColour
        {
            get
            {
                return new FontColour
                {
                    Font = new Font("Consolas", 8, FontStyle.Bold),
                    Colour = ThemeColors.DGV_ForeColorCurrency
                };
            }
        }

        /// <summary>
        /// Like CurrencySuffixFontColour, this creates a new Font on every access.
        /// </summary>
        public static FontColour EditDataIconColor
        {
            get
            {
                return new FontColour
                {
                    Font = new Font("Segoe UI Emoji", 7, FontStyle.Regular),
                    Colour = ThemeColors.DGV_EditValueTextIconColor
                };
            }
        }
    }
}
