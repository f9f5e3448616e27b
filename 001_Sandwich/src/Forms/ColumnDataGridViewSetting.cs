using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Sandwich.Forms
{
    /*
     * Also includes other GridsSettings that will be saved using JSON format
     */

    /// <summary>
    /// Columns in Datagrid that will be saved in JSON format.
    /// </summary>
    public class GridColumnSetting
    {
        #region Columns Properties
        public string ColumnName { set; get; }
        public int ColumnIndex { set; get; }
        public int DisplayIndex { set; get; }
        public int Width { set; get; }
        public bool Checked { set; get; }
        public string ColumnHeaderText { set; get; }
        public string ToolTip { set; get; }
        public string ColumnFormat { get; set; }
        public int PaddingRight { get; set; }
        #endregion

        public override string ToString()
        {
            return this.ColumnHeaderText!=null?this.ColumnHeaderText:"";
        }
    }

    public class GridViewSettings
    {
        /// <summary>
        /// Gets the properties of all columns and stores them in ColumnSettings,
        /// ordered by display index.
        /// </summary>
        /// <param name="dgv"></param>
        public void GetData(DataGridView dgv)
        {
            // ColumnSettings is replaced, not added to, so calling this again keeps only the
            // current columns.
            GridViewName = dgv.Name;
            ColumnSettings = new List<GridColumnSetting>();
            // get the properties of every column in the datagrid and save it in ColumnSettings.
            foreach (DataGridViewColumn c in dgv.Columns)
            {
                ColumnSettings.Add(new GridColumnSetting()
                {
                    Checked = c.Visible,
                    ColumnHeaderText = c.HeaderText,
                    ColumnIndex = c.Index,
                    DisplayIndex = c.DisplayIndex,
                    Width = c.Width,
                    ToolTip = c.ToolTipText,
                    ColumnName = c.Name,
                    ColumnFormat = c.DefaultCellStyle.Format,
                    PaddingRight = c.DefaultCellStyle.Padding.Right
                });
            }

            // Sorting by DisplayIndex means SetData gives display indexes in ascending order,
            // which stops later assignments from shifting columns that are already placed.
            ColumnSettings = ColumnSettings.OrderBy(x => x.DisplayIndex).ToList();
        }

        /// <summary>
        /// Sets the properties of the ColumnSettings in Datagrid. Means, what is saved in this JSON file
        /// will be the one applied in the Datagrid.
        /// </summary>
        /// <param name="dgv"></param>
        public void SetData(DataGridView dgv)
        {
            List<string> savedColumn = new List<string>();
            for (int i = 0; i < ColumnSettings.Count; i++)
            {
                GridColumnSetting colSetting = ColumnSettings[i];
                savedColumn.Add(colSetting.ColumnName);
                // Skips saved columns the grid no longer has, so an old settings file doesn't
                // throw for a renamed or removed column.
                if (colSetting.ColumnIndex < dgv.Columns.Count
                    && dgv.Columns.Contains(colSetting.ColumnName))
                {
                    // A column that fails is logged and skipped, so one bad entry doesn't stop the
                    // other columns from being restored.
                    try
                    {
                        dgv.Columns[colSetting.ColumnName].DisplayIndex = colSetting.DisplayIndex;
                        dgv.Columns[colSetting.ColumnName].Width = colSetting.Width;
                        dgv.Columns[colSetting.ColumnName].Visible = colSetting.Checked;
                        if(colSetting.ColumnFormat != null)
                            dgv.Columns[colSetting.ColumnName].DefaultCellStyle.Format = colSetting.ColumnFormat;
                        // Zero counts as unset, and button columns keep their own padding.
                        if (colSetting.PaddingRight != 0)
                        {
                          
                            if(!(dgv.Columns[colSetting.ColumnName] is DataGridViewButtonColumn))
                                dgv.Columns[colSetting.ColumnName].DefaultCellStyle.Padding = new Padding(0, 0, colSetting.PaddingRight, 0);
                        }
                    }
                    catch (Exception e)
                    {
                        Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error(e, "SetData for GridView in UserSettings");
                    }
                }
                
            }

            // Columns that were added after the settings were saved start hidden until the user
            // turns them on.
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                if (!savedColumn.Contains(col.Name))
                {
                    col.Visible = false;
                }
            }
        }

        #region Properties 
        public string GridViewName { get; set; }
        public List<GridColumnSetting> ColumnSettings { get; set; }
        #endregion
    }
   
}
