using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sandwich.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public partial class swDataGridView<T> : System.Windows.Forms.DataGridView, IswDataGridView
        where T : IDisplayObject, IAggregator<T>, new()
    {
        #region swDataGridView Members

        /// <summary>
        /// Applies the column settings of the given list to the grid's display columns.
        /// </summary>
        public async Task UpdateDisplayColumnsFrom(List<DisplayColumn> displayColumnsWorkingList)
        {
            if (_isBusy == true)
            {
                if (displayColumnsWorkingList != null)
                {
                    foreach (var newColumn in displayColumnsWorkingList)
                    {
                        var existingColumn = DisplayColumns.Where(x => x.DataBoundProperty == newColumn.DataBoundProperty).FirstOrDefault();
                        if (existingColumn != null)
                        {
                            existingColumn.Visible = newColumn.Visible;
                            existingColumn.Width = newColumn.Width;
                            existingColumn.AllowUserToChangeVisibility = newColumn.AllowUserToChangeVisibility;
                            existingColumn.ShowOrder = newColumn.ShowOrder;
                            existingColumn.NotAvailable = newColumn.NotAvailable;
                            existingColumn.SortByIndex = newColumn.SortByIndex;
                            existingColumn.SortByAscending = newColumn.SortByAscending;
                            existingColumn.ColumnFormatting_AllowUserToSetFormat = newColumn.ColumnFormatting_AllowUserToSetFormat;
                            existingColumn.ColumnFormatting_SelectedFormat = newColumn.ColumnFormatting_SelectedFormat;
                        }
                    }
                }
                return;
            }

            var columnsToAdd = new List<DisplayColumn>();
            var columnsToRemove = new List<DisplayColumn>();

            var displayColumnsFilterdBySettings = displayColumnsWorkingList.Where(x => x.IsColumnSupported(this.UseOnCurrencyGrid)).ToList();

            columnsToAdd = displayColumnsFilterdBySettings.Where(x => DisplayColumns.Contains(x) == false).ToList();
            columnsToRemove = DisplayColumns.Where(x => displayColumnsFilterdBySettings.Contains(x) == false).ToList();

            if (columnsToRemove != null)
            {
                foreach (var existingColumn in DisplayColumns)
                {
                    var updatedColumn = displayColumnsWorkingList.Where(x => x == existingColumn).FirstOrDefault();
                    if (updatedColumn != null)
                    {
                        existingColumn.Visible = updatedColumn.Visible;
                        existingColumn.Width = updatedColumn.Width;
                        existingColumn.AllowUserToChangeVisibility = updatedColumn.AllowUserToChangeVisibility;
                        existingColumn.ShowOrder = updatedColumn.ShowOrder;
                        existingColumn.NotAvailable = updatedColumn.NotAvailable;
                        existingColumn.SortByIndex = updatedColumn.SortByIndex;
                        existingColumn.SortByAscending = updatedColumn.SortByAscending;
                        existingColumn.TextAlignOverride = updatedColumn.TextAlignOverride;
                        existingColumn.FormatCellValueSelectedOption = updatedColumn.FormatCellValueSelectedOption;
                        existingColumn.ColumnFormatting_Selected = updatedColumn.ColumnFormatting_Selected;
                        existingColumn.ColumnFormatting_AllowUserToSetFormat = updatedColumn.ColumnFormatting_AllowUserToSetFormat;
                        existingColumn.ColumnFormatting_SelectedFormat = updatedColumn.ColumnFormatting_SelectedFormat;
                        UpdateAffixDetails(existingColumn.Prefixes, updatedColumn.Prefixes);
                        UpdateAffixDetails(existingColumn.Suffixes, updatedColumn.Suffixes);
                    }
                }
                foreach (var column in columnsToRemove)
                {
                    column.Visible = false;
                }
            }
            if (columnsToAdd != null)
            {
                foreach (var displayColumn in columnsToAdd)
                {
                    if (displayColumn.FormatCellValueDefinedValue != null)
                    {
                        displayColumn.FormatCellValueSelectedOption = displayColumn.FormatCellValueOptions.Where(x => x.Description == displayColumn.FormatCellValueDefinedValue).FirstOrDefault();
                    }
                    DisplayColumns.Add(displayColumn);
                }
            }
            RefreshDisplayColumnsWidth();
            TestColumns();
            AutoSizeAllColumns();
            await Forms.TabDock.UpdateCurrentFormState(GetForm());
            Forms.TabDock.SaveUITemplate();
        }

        private void UpdateAffixDetails(List<Affix> affixsToUpdate, List<Affix> affixsDetailsToUse)
        {
            if (affixsToUpdate.Count != affixsDetailsToUse.Count) return;
            for (var i = 0; i < affixsToUpdate.Count; i++)
            {
                affixsToUpdate[i].IsVisible = affixsDetailsToUse[i].IsVisible;
                affixsToUpdate[i].HideForBlankValues = affixsDetailsToUse[i].HideForBlankValues;
                affixsToUpdate[i].Name = affixsDetailsToUse[i].Name;
                affixsToUpdate[i].DisplayOnGroupedRows = affixsDetailsToUse[i].DisplayOnGroupedRows;
            }
        }

        public void AutoSizeAllColumns()
        {
            this.SuspendLayout();
            foreach (System.Windows.Forms.DataGridViewColumn column in Columns)
            {
                if (column.Visible == true && column.Tag is DisplayColumn)
                {
                    AutoResizeColumn(column.Index);
                    this.AutoSizeColumn(column.Index);
                }
            }
            this.ResumeLayout();
        }

        private void AutoSizeColumn(int columnIndex)
        {
            var origninalWidth = this.Columns[columnIndex].Width;
            var text = Columns[columnIndex].HeaderText;
            var font = ColumnHeadersDefaultCellStyle.Font;
            var size = System.Windows.Forms.TextRenderer.MeasureText(
                text,
                font,
                new System.Drawing.Size(400, 100),
                System.Windows.Forms.TextFormatFlags.NoPadding);
            var sortSpace = 0;
            var displayColumn = Columns[columnIndex].Tag as DisplayColumn;
            if (displayColumn != null && displayColumn.SortByIndex != -1)
            {
                sortSpace = _sortGlyphWidth;
            }

            var allSpace = (_leftRightPadding * 2) + _imageBlockWidth + size.Width + sortSpace + 5;

            Columns[columnIndex].Width = Math.Max(allSpace, origninalWidth);
        }

        /// <summary>
        /// Shows the DataGridView Column Picker.
        /// 
        /// This can be called by the user to change what columns are being show on a DataGridView. Its called when
        /// right clicking in the top area of the GridView.
        /// </summary>
        public void ShowColumnPicker()
        {
            using (var picker = new swTableColumnPicker(this))
            {
                picker.ShowDialog(ActiveForm);
            }
            return;
        }

        /// <summary>
        /// Special function copying values to the clipboard
        /// </summary>
        public void CopyAllToClipBoard()
        {
            if (RowCount == 0)
            {
                swMessageBox.Show(
                    "No data to copy",
                    "Sandwich",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }
            ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            // Put the selected text on the clipboard 
            // and make the row header as the selected text
            SelectAll();
            var dataObject = GetClipboardContent();
            try
            {
                // Add the selection to the clipboard.
                System.Windows.Forms.Clipboard.SetText(dataObject.GetText(System.Windows.Forms.TextDataFormat.CommaSeparatedValue));
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
                swMessageBox.Show("The Clipboard could not be accessed. Please try again.");
            }
        }

        private object GetReflectionValue(System.Reflection.PropertyInfo pi, T obj) => pi.GetValue(obj);

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            Forms.UserSettings.Instance.OnSettingsChanged -= Instance_OnSettingsChanged;
            Theming.ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;

            base.Dispose(disposing);
        }
        #endregion
    }
}
