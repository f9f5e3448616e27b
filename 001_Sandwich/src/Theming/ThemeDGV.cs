/*
 * Styles WinForms DataGridView controls from one place. ApplyColorSchemeToDGV sets the grid's
 * behaviour, fonts and colours, and its flag chooses between two ThemeColors palettes.
 * FormatDgvHeaderAlignment aligns each column header by the type of the property the column is
 * bound to. The static RowTemplateHeight is read only when the scheme is applied, so changing it
 * later affects only grids themed afterwards. The two FontColour properties hand out a font and
 * colour pair that is built fresh on every read.
 */
using Sandwich.CustomControls;
using MITEVEX.Models;
using MITEVEX.Utilities;
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Sandwich.Theming
{
    public class ThemeDGV
    {
        // Rowtemplate Height
        public static int RowTemplateHeight { get; set; } = 30;

        // Columns Height
        public static int ColumnHeaderHeight { get; set; } = 30;

        #region Colors
        /// <summary>
        /// isDMA picks the DMADGV_ colours instead of the DGV_ ones for backgrounds, headers and
        /// selection. The fore colours of ordinary cells and of selected cells come from the DGV_
        /// set in both cases.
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
            dgv.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI Semibold", 8F);
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = isDMA ? ThemeColors.DMADGV_HeaderForeColor : ThemeColors.DGV_HeaderForeColor;
            dgv.ColumnHeadersDefaultCellStyle.SelectionForeColor = isDMA ? ThemeColors.DMADGV_HeaderForeColor : ThemeColors.DGV_HeaderSelectionForeColor;
            dgv.ColumnHeadersDefaultCellStyle.SelectionBackColor = isDMA ? ThemeColors.DMADGV_HeaderSelectionBackColor : ThemeColors.DGV_HeaderSelectionBackColor;
            dgv.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dgv.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
            // Header height is fixed at 20 pixels. DisableResizing on the next line stops the
            // headers from growing to fit wrapped text.
            dgv.ColumnHeadersHeight = 20;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.ColumnHeadersVisible = true;
            dgv.DefaultCellStyle.BackColor = isDMA ? ThemeColors.DMADGV_BackColor : ThemeColors.DGV_BackColor;
            dgv.DefaultCellStyle.Font = new Font("Segoe UI", 9F, FontStyle.Regular);
            dgv.DefaultCellStyle.ForeColor = ThemeColors.DGV_ForeColor;
            dgv.DefaultCellStyle.SelectionBackColor = isDMA ? ThemeColors.DMADGV_SelectionBackColor : ThemeColors.DGV_SelectionBackColor;
            dgv.DefaultCellStyle.SelectionForeColor = ThemeColors.DGV_SelectionForeColor;
            dgv.DefaultCellStyle.WrapMode = DataGridViewTriState.False; // Prevent text wrapping
            dgv.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            dgv.Enabled = true;
            // Header visual styles must be turned off, or the grid draws its headers with the
            // system theme and ignores the header back and selection colours set above.
            dgv.EnableHeadersVisualStyles = false;
            dgv.GridColor = Color.LightGray;
            dgv.Margin = new Padding(3, 3, 3, 3);
            dgv.MultiSelect = true;
            dgv.ReadOnly = true;
            dgv.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dgv.RowHeadersVisible = false;
            dgv.RowsDefaultCellStyle.Font = new Font("Segoe UI", 9F, FontStyle.Regular);
            dgv.RowsDefaultCellStyle.WrapMode = DataGridViewTriState.False; // Prevent text wrapping
            dgv.RowsDefaultCellStyle.ForeColor = ThemeColors.DGV_ForeColor;
            dgv.RowsDefaultCellStyle.SelectionBackColor = isDMA ? ThemeColors.DMADGV_SelectionBackColor : ThemeColors.DGV_SelectionBackColor;
            dgv.RowsDefaultCellStyle.SelectionForeColor = ThemeColors.DGV_SelectionForeColor;
            dgv.RowTemplate.Height = RowTemplateHeight;
            dgv.RowTemplate.DefaultCellStyle.SelectionBackColor = isDMA ? ThemeColors.DMADGV_SelectionBackColor : ThemeColors.DGV_SelectionBackColor;
            dgv.RowTemplate.DefaultCellStyle.SelectionForeColor = ThemeColors.DGV_SelectionForeColor;
            dgv.RowTemplate.DefaultCellStyle.ForeColor = ThemeColors.DGV_ForeColor;
            dgv.RowTemplate.DefaultCellStyle.BackColor = isDMA ? ThemeColors.DMADGV_BackColor : ThemeColors.DGV_BackColor;
            dgv.ScrollBars = ScrollBars.Both;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.ShowCellErrors = true;

            // Rows already in the grid do not pick up later RowTemplate changes, so each existing
            // row is given the template's cell style here. On an empty grid this loop does
            // nothing.
            foreach (DataGridViewRow _dgvRow in dgv.Rows)
            {
                _dgvRow.DefaultCellStyle = dgv.RowTemplate.DefaultCellStyle;
            }
        }



        public class FontColour
        {            
            public Color Colour { get; set; }
            public Font Font { get; set; }
        }

        /// <summary>
        /// Each read returns a new FontColour holding a newly created 8pt bold Consolas Font, so
        /// two reads never give the same Font object.
        /// </summary>
        public static FontColour CurrencySuffixFontColour
        {
            get => new FontColour { Font = new System.Drawing.Font("Consolas", 8, FontStyle.Bold), Colour = ThemeColors.DGV_ForeColorCurrency };
        }

        public static FontColour EditDataIconColor
        {
            get => new FontColour { Font = new System.Drawing.Font("Segoe UI Emoji", 7, FontStyle.Regular), Colour = ThemeColors.DGV_EditValueTextIconColor };
        }
        #endregion

        /// <summary>
        /// Each header is first reset to MiddleLeft. A header is then switched to MiddleRight when
        /// its column's DataPropertyName matches a decimal or nullable decimal property in
        /// properties. For example, a column bound to a decimal Amount property gets a
        /// right-aligned header. Only columns already in the grid are visited.
        /// </summary>
        public static void FormatDgvHeaderAlignment(DataGridView dgv, PropertyInfo[] properties)
        {
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                var propName = col.DataPropertyName;
                // SingleOrDefault gives null when no entry has this name, which leaves the header
                // left-aligned. It throws if two entries in properties share the name.
                var prop = properties.SingleOrDefault(x => x.Name == propName);             
                dgv.Columns[col.Index].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;            

                if (prop != null)
                {
                    // Only decimal types are right-aligned; int, double and other numeric
                    // properties keep left headers.
                    if (prop.PropertyType == typeof(decimal) || prop.PropertyType == typeof(decimal?))
                    {
                        dgv.Columns[col.Index].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                    }                    
                }
            }
        }
    }
}
