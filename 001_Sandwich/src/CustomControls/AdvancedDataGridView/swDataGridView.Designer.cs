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
            try
            {
                // List-changed events and display-index syncing stay suppressed while columns are
                // edited one by one. Bindings are reset once afterwards, and the finally block
                // turns events back on even when an exception escapes.
                DisplayColumns.RaiseListChangedEvents = false;
                _updatingDisplayIndexFromDisplayColumns = true;
                try
                {

                    const bool syncGroupBy = true;
                    var dgvUpdateInformation = new DgvUpdateInformation();
                    foreach (var item in displayColumnsWorkingList.OrderBy(x => x.ColumnIndex))
                    {
                        var displayColumn = DisplayColumns.SingleOrDefault(x => x.ColumnHeader == item.ColumnHeader);
                        // A case-insensitive match is tried only after the exact header fails.
                        // SingleOrDefault throws when two columns share a header, which sends the
                        // whole layout to the default-template fallback.
                        if (displayColumn == null) displayColumn = DisplayColumns.SingleOrDefault(x => x.ColumnHeader.ToLower() == item.ColumnHeader.ToLower());
                    
                        if (displayColumn != null) 
                        {
                            displayColumn.IsVisible = item.IsVisible;
                            displayColumn.HideOnGroupedRows = item.HideOnGroupedRows;
                            displayColumn.ColumnIndex = item.ColumnIndex;
                            displayColumn.ColumnWidth = item.ColumnWidth;

                            if (syncGroupBy)
                            {
                                displayColumn.GroupByIndex = item.GroupByIndex;
                            }

                        
                            displayColumn.SortByIndex = item.SortByIndex;
                            displayColumn.SortOrder = item.SortOrder;
                            displayColumn.ColumnFormatting_SelectedFormat = item.ColumnFormatting_SelectedFormat;
                            
                            UpdateAffixDetails(displayColumn.Prefixes, item.Prefixes);
                            UpdateAffixDetails(displayColumn.Suffixes, item.Suffixes);
                        }
                        else
                        {
                            // An unmatched saved column is logged and skipped, so the rest of the
                            // layout still applies.
                            ServiceProviders.WinFormsServiceProvider.Logger.Error($"Could not find display column {item.ColumnHeader} on grid {Name}", nameof(UpdateDisplayColumnsFrom));
                            continue;
                        }


                        dgvUpdateInformation = new DgvUpdateInformation
                        {
                            UpdateDisplayTree = false, UpdateDisplayColumns = true, UpdateMemoryTable = true,
                            AllowAutoScroll = false, UseExistingData = true
                        };

                        if (Columns.Contains(item.ColumnHeader))
                        {
                            var gridViewColumn = Columns[displayColumn.ColumnHeader];
                            gridViewColumn.Visible = item.IsVisible;
                            // Group-by columns sit to the left of the data columns, so each saved
                            // index is shifted by the number of current group-by columns. Example:
                            // ColumnIndex 2 with two group-by columns gives DisplayIndex 4.
                            gridViewColumn.DisplayIndex = item.ColumnIndex + _groupByColumns.Count;
                            gridViewColumn.Width = item.ColumnWidth;
                        }
                    }
                    
                    // Events are re-enabled before ResetBindings so that the reset reaches
                    // listeners.
                    DisplayColumns.RaiseListChangedEvents = true;
                    _updatingDisplayIndexFromDisplayColumns = false;
                    DisplayColumns.ResetBindings();

                    ColumnTemplateChanged?.Invoke(this, EventArgs.Empty);
                    
                    dgvUpdateInformation = new DgvUpdateInformation
                    {
                        UpdateDisplayTree = true, UpdateDisplayColumns = true, UpdateMemoryTable = true,
                        AllowAutoScroll = false, UseExistingData = true
                    };
                    // The tree is rebuilt from the data already held, because new group-by indexes
                    // can change the grouping.
                    await ProcessUpdate(dgvUpdateInformation);
                }
                catch (Exception e)
                {
                    try
                    {
                        // A failure while already applying the built-in default rethrows to the
                        // outer handler below, so a broken default layout is logged once instead
                        // of recursing forever.
                        if (_isSettingDefaultColumns) throw;

                        _isSettingDefaultColumns = true;
                        ServiceProviders.WinFormsServiceProvider.Logger.Debug($"Failed to load template for {this.Name}. Attempting to load defaults.");
                        var gridViewTemplates = Newtonsoft.Json.JsonConvert.DeserializeObject<List<PortfolioManager.Forms.AdvancedGridViewTemplate>>(PortfolioManager.Forms.AdvancedGridViewTemplate.Json);

                        // The built-in default is applied only when exactly one template named
                        // "Default" matches this grid's Name; zero or several matches leave the
                        // current columns as they are.
                        if (gridViewTemplates != null && gridViewTemplates.Count(x => x.DataGridName == this.Name && x.TemplateName == "Default") == 1)
                        {
                            var template = gridViewTemplates.Single(x => x.DataGridName == this.Name && x.TemplateName == "Default");

                            // This recursive call runs with _isSettingDefaultColumns set, so any
                            // exception it raises is caught here and logged through Error_UI.
                            await this.UpdateDisplayColumnsFrom(template.DisplayColumns);
                        }

                        _isSettingDefaultColumns = false;
                    }
                    catch (Exception exception)
                    {
                        ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(exception, nameof(UpdateDisplayColumnsFrom));
                    }
                }
            }
            finally
            {
                DisplayColumns.RaiseListChangedEvents = true;
            }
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
                picker.ShowDialog(System.Windows.Forms.Form.ActiveForm);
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
