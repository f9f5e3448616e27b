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
        private void HandleSuffexCellFormatting(System.Windows.Forms.DataGridViewCellPaintingEventArgs e, DisplayColumn displayColumn, DisplayRow<T> dataRow)
        {
            if (dataRow == null) return;
            var pinnedSpace = 0;
            var reversedIfSame = displayColumn.Suffixes.FastReverse();
            foreach (var affix in reversedIfSame)
            {
                var hideColumn = affix.HideForBlankValues && (e.FormattedValue?.ToString() ?? "") == "";
                hideColumn = hideColumn ||
                    (affix.OverrideIsVisible == null && !affix.IsVisible) ||
                    (affix.OverrideIsVisible != null &&
                    !affix.OverrideIsVisible.Invoke(dataRow, Rows[e.RowIndex].Cells[e.ColumnIndex]));
                if (affix.IsVisible && hideColumn) pinnedSpace += affix.PlaceHolderSize;
                if (hideColumn == false && affix.Type != DisplayColumnAffixType.None)
                {
                    if (dataRow.IsGroup == false || affix.DisplayOnGroupedRows)
                    {
                        if (affix.Type == DisplayColumnAffixType.Text)
                        {
                            var text = affix.TextValue;
                            if (affix.ValueProperty != null) text = dataRow.GetValue(affix.ValueProperty)?.ToString();
                            if (text != null)
                            {
                                var font = new Theming.ThemeDGV.FontColour()
                                {
                                    Colour = Theming.ThemeColors.DGV_ForeColorCurrency,
                                    Font = e.CellStyle.Font
                                };
                                if (affix.TextFontColour != null) font = affix.TextFontColour.Invoke(dataRow, e.FormattedValue, Rows[e.RowIndex].Cells[e.ColumnIndex], e.CellStyle);
                                var placeHolder = new System.Drawing.Rectangle(e.CellBounds.Location, e.CellBounds.Size);
                                placeHolder.Width = affix.PlaceHolderSize;
                                placeHolder.X = e.CellBounds.X + e.CellBounds.Width - affix.PlaceHolderSize - pinnedSpace;
                                pinnedSpace += affix.PlaceHolderSize;
                                var colour = System.Drawing.Color.Yellow;
                                if (!dataRow.IsGroup && dataRow.GroupDepth == 0)
                                {
                                    colour = Rows[e.RowIndex].Cells[e.ColumnIndex].Selected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor;
                                }
                                else
                                {
                                    colour = Rows[e.RowIndex].Cells[e.ColumnIndex].Selected ? e.CellStyle.SelectionBackColor : dataRow.IsGroup ? DisplaySettings.GroupColor : DisplaySettings.GroupDataColor;
                                }
                                e.Graphics.FillRectangle(new System.Drawing.SolidBrush(colour), placeHolder);
                                System.Windows.Forms.TextRenderer.DrawText(e.Graphics, text, font.Font, placeHolder, font.Colour,
                                    System.Windows.Forms.TextFormatFlags.Right |
                                    System.Windows.Forms.TextFormatFlags.VerticalCenter |
                                    System.Windows.Forms.TextFormatFlags.EndEllipsis |
                                    System.Windows.Forms.TextFormatFlags.PreserveGraphicsClipping |
                                    System.Windows.Forms.TextFormatFlags.NoPadding);
                                e.Handled = true;
                            }
                        }
                        if (affix.Type == DisplayColumnAffixType.Image)
                        {
                            var value = dataRow.GetValue(affix.ValueProperty);
                            if (value != null && affix.GetImageMethod != null)
                            {
                                var img = affix.GetImageMethod.Invoke(value);
                                if (img != null)
                                {
                                    e.PaintBackground(e.ClipBounds, true);
                                    var placeHolder = new System.Drawing.Rectangle(e.CellBounds.Location, e.CellBounds.Size);
                                    placeHolder.Width = affix.PlaceHolderSize;
                                    placeHolder.X = e.CellBounds.X + e.CellBounds.Width - affix.PlaceHolderSize - pinnedSpace;
                                    pinnedSpace += affix.PlaceHolderSize;
                                    e.Graphics.DrawImage(img, placeHolder);
                                    e.Handled = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void ShowContextMenu(System.Windows.Forms.DataGridViewCellMouseEventArgs e, DisplayColumn displayColumn)
        {
            _contextMenuColumnsIndex = e.ColumnIndex;
            var columnSelected = _contextMenuColumnsIndex != -1 && e.RowIndex != -1;
            _gridContextMenuVisible = true;
            tmiCopyValue.Visible = columnSelected;
            tmiCopyBreak.Visible = columnSelected;
            tmiShowPrefix.Visible = false;
            tmiShowSuffix.Visible = false;
            tmiColumnView.Visible = false;
            tmiShowAffixBreak.Visible = false;
            tmiColumnFormat.Visible = false;
            tmiHideCurrentColumn.Visible = false;
            tmiPopupColumnPicker.Visible = false;
            if (UseMinimalContextMenu == false)
            {
                tmiPopupColumnPicker.Visible = true;
                if (displayColumn != null)
                {
                    AddAffixContextMenuItems(displayColumn.Prefixes, tmiShowPrefix);
                    AddAffixContextMenuItems(displayColumn.Suffixes, tmiShowSuffix);

                    tmiHideCurrentColumn.Tag = displayColumn;
                    tmiHideCurrentColumn.Visible = displayColumn.AllowUserToChangeVisibility;

                    foreach (var existingItem in tmiColumnFormat.DropDownItems)
                    {
                        (existingItem as System.Windows.Forms.ToolStripItem).Click -= tmiColumnFormatSubItemClicked;
                    }
                    tmiColumnFormat.DropDownItems.Clear();


                    tmiColumnFormat.Text = displayColumn.FormatCellMenuItemText ?? "Format Column";
                    tmiColumnFormat.Tag = displayColumn;
                    if (displayColumn.ColumnFormatting_AllowUserToSetFormat)
                    {
                        tmiColumnFormat.Visible = true;
                        foreach (var dcfe in Enum.GetValues<Forms.ColumnFormatting>())
                        {
                            var subItm = new swToolStripMenuItem(dcfe.GetDescription());
                            if (displayColumn.ColumnFormatting_SelectedFormat == dcfe)
                            {
                                subItm.RightText = "✓";
                                subItm.RightTextSelected = "✓";
                                subItm.Checked = true;
                            }
                            subItm.Tag = dcfe;
                            if (dcfe == displayColumn.ColumnFormatting_SelectedFormat) subItm.Checked = true;
                            subItm.Click += tmiColumnFormatSubItemClicked;
                            tmiColumnFormat.DropDownItems.Add(subItm);
                        }
                    }
                    if (displayColumn.FormatCellValueOptions.Count > 0)
                    {
                        if (displayColumn.ColumnFormatting_AllowUserToSetFormat)
                        {
                            var seperator = new System.Windows.Forms.ToolStripSeparator();
                            tmiColumnFormat.DropDownItems.Add(seperator);
                        }
                        tmiColumnFormat.Visible = true;
                        foreach(var formatOption in displayColumn.FormatCellValueOptions)
                        {
                            var subItm = new swToolStripMenuItem(formatOption.ToString());
                            subItm.Tag = formatOption;
                            if (formatOption == displayColumn.FormatCellValueSelectedOption)
                            {
                                subItm.Checked = true;
                            }
                            subItm.Click += tmiColumnFormatSubItemClicked;
                            tmiColumnFormat.DropDownItems.Add(subItm);
                        }
                    }
                }

                IEnumerable<PortfolioManager.Forms.AdvancedGridViewTemplate> viewItems = PortfolioManager.Forms.AdvancedGridViewTemplate.GetTemplate(Name);
                foreach (var existingItem in tmiColumnView.DropDownItems)
                {
                    (existingItem as System.Windows.Forms.ToolStripItem).Click -= tmiColumnViewSubItemClicked;
                }
                tmiColumnView.DropDownItems.Clear();
                if (viewItems.Count() > 0)
                {
                    foreach (var item in viewItems)
                    {
                        var subItm = new swToolStripMenuItem(item.ToString());
                        subItm.Tag = item;
                        subItm.Click += tmiColumnViewSubItemClicked;
                        tmiColumnView.DropDownItems.Add(subItm);
                    }
                    tmiColumnView.Visible = true;
                }

                foreach (var extItm in _externalToolStripItems)
                {
                    if (extItm.Value == null)
                    {
                        extItm.Key.Visible = true;
                    }
                    else if (e.RowIndex > -1 && Rows[e.RowIndex].Tag is DisplayRow<T> item)
                    {
                        extItm.Key.Visible = extItm.Value.Invoke(e, item);
                    }
                    else
                    {
                        extItm.Key.Visible = extItm.Value.Invoke(e, null);
                    }
                }
            }
            cmsRightClickMenu.Show(System.Windows.Forms.Cursor.Position);
        }

        private void AddAffixContextMenuItems(List<Affix> affixes, swToolStripMenuItem tmiShowAffix)
        {
            var somethingToShow = false;
            tmiShowAffix.DropDownItems.Clear();
            if (affixes.Where(x => x.AllowUserToChangeVisibility).Count() == 1 && affixes[0].Type != DisplayColumnAffixType.None)
            {
                SetupAffixContextMenuItem(affixes[0], tmiShowAffix);
                somethingToShow = true;
            }
            else if (affixes.Count > 1)
            {
                foreach (var affix in affixes.Where(x => x.Type != DisplayColumnAffixType.None && x.AllowUserToChangeVisibility))
                {
                    if (!somethingToShow) { somethingToShow = true; }
                    var subTmi = new swToolStripMenuItem();
                    SetupAffixContextMenuItem(affix, subTmi);
                    subTmi.Click += tmiShowAffix_Click;
                    tmiShowAffix.DropDownItems.Add(subTmi);
                }
            }
            if (somethingToShow)
            {
                tmiShowAffix.Visible = true;
                tmiShowAffixBreak.Visible = true;
            }
        }

        private void SetupAffixContextMenuItem(Affix affixe, swToolStripMenuItem tsmi)
        {
            tsmi.Visible = true;
            tsmi.Tag = affixe;
            if (affixe.IsVisible)
            {
                tsmi.Text = "Hide " + (affixe.Name ?? affixe.AffixType.ToString());
                tsmi.Image = _dollar;
            }
            else
            {
                tsmi.Text = "Show " + (affixe.Name ?? affixe.AffixType.ToString());
                tsmi.Image = _dollar;
            }
        }

        // This handles the new context menu close event, setting grid focus
        private async void CmsRightClickMenu_Closed(object sender, System.Windows.Forms.ToolStripDropDownClosedEventArgs e)
        {
            _gridContextMenuVisible = false;
            Focus();
            await Task.Delay(100);
            GC.Collect();
        }

        // Context menu handler for "Copy to clipboard
        private void tmiCopyValue_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Clipboard.SetText(SelectedCells[_contextMenuColumnsIndex].FormattedValue.ToString());
        }

        private void tmiShowAffix_Click(object sender, System.EventArgs e)
        {
            try
            {
                var item = sender as swToolStripMenuItem;
                if (item == null) return;
                if (item.Tag is Affix affix == false) return;

                affix.IsVisible = !affix.IsVisible;
                foreach (System.Windows.Forms.DataGridViewColumn column in Columns)
                {
                    if (column.DataPropertyName == affix.DisplayColumn.DataBoundProperty.Name)
                    {
                        if (affix.AffixType == AffixType.Prefix)
                        {
                            column.DefaultCellStyle.Padding = new System.Windows.Forms.Padding(
                            GetTotalAffixPlaceHolderSize(affix.DisplayColumn.Prefixes),
                             column.DefaultCellStyle.Padding.Top,
                             column.DefaultCellStyle.Padding.Right,
                             column.DefaultCellStyle.Padding.Bottom);
                        }
                        else if (affix.AffixType == AffixType.Suffix)
                        {
                            column.DefaultCellStyle.Padding = new System.Windows.Forms.Padding(
                               column.DefaultCellStyle.Padding.Left,
                               column.DefaultCellStyle.Padding.Top,
                               GetTotalAffixPlaceHolderSize(affix.DisplayColumn.Suffixes),
                               column.DefaultCellStyle.Padding.Bottom);
                        }
                        InvalidateColumn(column.Index);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "tmiShowAffix_Click");
            }
        }

        private async void tmiHideCurrentColumn_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (_contextMenuColumnsIndex == -1 || tmiHideCurrentColumn.Tag is DisplayColumn == false) return;

                var clickedColumn = tmiHideCurrentColumn.Tag as DisplayColumn;
                await ToggleColumnVisibilty(clickedColumn, true);
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "tmiHideCurrentColumn_Click");
            }
        }

        private void tmiColumnView_Click(object sender, System.EventArgs e)
        {
        }

        private void tmiPopupColumnPicker_Click(object sender, System.EventArgs e)
        {
            try
            {
                ShowColumnPicker();
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "tmiPopupColumnPicker_Click");
            }
        }

        private void tmiColumnFormat_Click(object sender, System.EventArgs e)
        {
        }

        private async void tmiColumnFormatSubItemClicked(object sender, System.EventArgs e)
        {
            try
            {
                var selectedColumn = tmiColumnFormat.Tag as DisplayColumn;
                if (selectedColumn == null) return;

                var item = sender as swToolStripMenuItem;
                if (item == null) return;
                
                if (item.Tag is Forms.ColumnFormatting)
                {
                    var format = (Forms.ColumnFormatting)item.Tag;
                    selectedColumn.ColumnFormatting_SelectedFormat = (Forms.ColumnFormatting)item.Tag;
                    
                    await UpdateDisplayColumnsFrom(DisplayColumns);
                }

                if (item.Tag is ColumnFormattingCellValueOption)
                {
                    var cellNumberOption = (ColumnFormattingCellValueOption)item.Tag;
                    selectedColumn.FormatCellValueSelectedOption = cellNumberOption;

                    foreach (var formatOption in selectedColumn.FormatCellValueOptions)
                    {
                        var tsmi = (tmiColumnFormat.DropDownItems.OfType<swToolStripMenuItem>()
                            .Where(x => x.Tag == formatOption)).FirstOrDefault();
                        if (tsmi != null)
                        {
                            tsmi.Checked = formatOption == selectedColumn.FormatCellValueSelectedOption;
                        }
                    }

                    await UpdateDisplayColumnsFrom(DisplayColumns);
                }
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "tmiColumnFormatSubItemClicked");
            }
        }
        
        private async void tmiColumnViewSubItemClicked(object sender, System.EventArgs e)
        {
            try
            {
                var item = sender as swToolStripMenuItem;
                if (item == null) return;
                if (item.Tag is PortfolioManager.Forms.AdvancedGridViewTemplate == false) return;
                var viewItem = item.Tag as PortfolioManager.Forms.AdvancedGridViewTemplate;
                if (viewItem == null) return;
                if (DisplayColumns == null || Name == null) return;

                var orderedDisplayColumns = DisplayColumns.OrderBy(x => x.ShowOrder).ToList();
                foreach (var col in viewItem.Columns.OrderBy(x => x.Order))
                {
                    var displayCol = DisplayColumns.Where(x => x.DataBoundProperty != null)
                        .Where(x => x.DataBoundProperty.Name.Equals(col.PropertyName)).FirstOrDefault();
                    if (displayCol != null)
                    {
                        displayCol.AllowUserToChangeVisibility = true;
                        displayCol.Visible = true;
                        displayCol.ShowOrder = col.Order;
                        if (col.Width.HasValue)
                        {
                            displayCol.Width = col.Width.Value;
                        }
                        foreach (var affix in displayCol.Affixes)
                        {
                            if (affix.IsVisible)
                            {
                                affix.IsVisible = false;
                                var updatedPad = System.Windows.Forms.Padding.Empty;
                                if (affix.AffixType == AffixType.Prefix)
                                {
                                    updatedPad = new System.Windows.Forms.Padding(
                                        0,
                                         displayCol.DefaultCellStyle.Padding.Top,
                                         displayCol.DefaultCellStyle.Padding.Right,
                                         displayCol.DefaultCellStyle.Padding.Bottom);
                                }
                                else if (affix.AffixType == AffixType.Suffix)
                                {
                                    updatedPad = new System.Windows.Forms.Padding(
                                       displayCol.DefaultCellStyle.Padding.Left,
                                       displayCol.DefaultCellStyle.Padding.Top,
                                       0,
                                       displayCol.DefaultCellStyle.Padding.Bottom);
                                }
                                displayCol.DefaultCellStyle.Padding = updatedPad;
                                break;
                            }
                        }
                    }
                }
                foreach (var item2 in orderedDisplayColumns)// remove ability to alter column when not on show
                {
                    if (viewItem.Columns.Where(x => x.PropertyName.Equals(item2.Name)).Count() == 0)
                    {
                        item2.Visible = false;
                        item2.AllowUserToChangeVisibility = false;
                    }
                }
                Sort(Columns[viewItem.SortColumnName], viewItem.SortAscending ? System.ComponentModel.ListSortDirection.Ascending : System.ComponentModel.ListSortDirection.Descending);
                foreach (var col in viewItem.Columns.OrderBy(x => x.Order))
                {
                    var dbCol = DisplayColumns.Where(x => x.FormatCellValueOptions != null)
                       .Where(x => x.Name.Equals(col.PropertyName)).FirstOrDefault();
                    if (dbCol?.FormatCellValueOptions.Count > 0)
                    {
                        var option = dbCol.FormatCellValueSelectedOption.Description.ParseEnum<PortfolioManager.Forms.ColumnFormattingCellValueOption.Option>();
                        if (option.HasValue)
                        {
                            dbCol.FormatCellValueDefinedValue = option.Value;
                        }
                    }
                }
                await UpdateDisplayColumnsFrom(DisplayColumns);
                AutoSizeAllColumns();
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "tmiColumnViewSubItemClicked");
            }
        }

        private void CustomDataGridView_DataError(
            object sender,
            System.Windows.Forms.DataGridViewDataErrorEventArgs e)
        {            
            try
            {
                var gridView = (System.Windows.Forms.DataGridView)sender;
                var column = gridView.Columns[e.ColumnIndex];
                var columnHeader = column.HeaderText;
                var propertyName = column.DataPropertyName;
                var value = gridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                var displayColumn = DisplayColumns.SingleOrDefault(x => x.DataBoundProperty.Name == propertyName);
                var displayColumnObjectType = displayColumn?.DataBoundProperty;
                if (displayColumnObjectType != null && displayColumnObjectType.PropertyType.IsEnum)
                {
                    if (!String.IsNullOrEmpty(column.DefaultCellStyle.Format))
                    {
                        column.DefaultCellStyle.Format = "";
                        return;
                    }
                }
                var exceptionString = Name + " encountered a DataError on property " +
                    (displayColumnObjectType != null ? displayColumnObjectType.Name : "unknown") + ". " +
                    "DataGridViewDataErrorContexts: " + e.Context.ToString() + ".";
                if (e.Exception != null)
                {
                    MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(e.Exception, "CustomDataGridView_DataError");
                    exceptionString += " Exception.ToString(): " + e.Exception.ToString();
                }
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(exceptionString, "CustomDataGridView_DataError");
                e.ThrowException = false;
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "CustomDataGridView_DataError");
            }
        }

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
