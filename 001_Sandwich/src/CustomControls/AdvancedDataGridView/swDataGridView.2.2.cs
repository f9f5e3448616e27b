/*
 * Builds the grid's columns from a list of DisplayColumn settings, and filters, sorts and hides
 * the rows and columns it shows. UpdateColumns matches the existing grid columns by name against
 * DisplayColumns and the group-by list. Frozen group key columns go first, display columns follow
 * in ColumnIndex order, and a fill spacer column sits at the right unless some column fills
 * itself; CreateColumn and CreateCellTemplate supply the column and cell types. Filter narrows
 * items with lazy LINQ predicates that read properties by reflection, and Sort orders display rows
 * by each sort column in turn. HideAllGroupedColumns and SetPreviouslyVisibleColumnsToVisible
 * share _previouslyVisibleGroupedColumns so that columns hidden for grouping can be shown again,
 * while the mouse handlers track the left button and record a drag box around a press on a column
 * header.
 */
using MITEVEX.Engine;
using MITEVEX.Engine.Logging;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView
{

    /// <summary>
    ///  A datagridview capable of displaying dynamically created columns based on a list and dynamic filtering and sorting
    /// </summary>
    public partial class swDataGridView<T> : DataGridView, IswDataGridView where T : IDisplayObject, IAggregator<T>, new()
    {
        #region Column View

        /// <summary>
        /// Rebuilds the column set to match DisplayColumns and _groupByColumns without recreating
        /// columns that already exist. Every current column name starts on a removal list, each
        /// name still wanted is struck off as it is matched, and only the leftovers are removed at
        /// the end.
        /// </summary>
        private void UpdateColumns()
        {
            try
            {
                // Returns early on a torn-down control before Columns is touched.
                if (IsDisposed || Disposing)
                    return;

                // Column changes must run on the UI thread, so a call from any other thread is
                // re-run there through Invoke, which blocks until the UI thread has finished it.
                if (InvokeRequired)
                {
                    Invoke(new Action(() => UpdateColumns()));
                    return;
                }

                // Snapshot of the names present before the rebuild; whatever is still on this list
                // after matching is stale.
                List<string> columnsToRemove = new List<string>();
                foreach (DataGridViewColumn keyColumn in Columns)
                {
                    columnsToRemove.Add(keyColumn.Name);
                }

                bool needSpacerColumn = false;
                // With no display columns this whole block is skipped, and the final pass removes
                // every existing column except the spacer, which is then kept or added.
                if (DisplayColumns.Count > 0)
                {
                    int gapIndex = 0;
                    int maxIndex = 0;
                    // Unplaced columns get indexes counting up from the highest assigned one, and
                    // the new values are written back to the DisplayColumn objects. For example,
                    // indexes {0, 3, -1, -1} give the unplaced ones 3 and 4; if every index is -1,
                    // the maximum is clamped to 0 and they become 0, 1, 2 and so on.
                    maxIndex = DisplayColumns.Max(x => x.ColumnIndex);
                    if (maxIndex == -1)
                    {
                        maxIndex = 0;
                    }

                    foreach (DisplayColumn displayColumn in DisplayColumns.Where(x => x.ColumnIndex == -1))
                    {
                        displayColumn.ColumnIndex = gapIndex + maxIndex;
                        gapIndex++;
                    }

                    // Group key columns are inserted at positions 0 to n-1 in group order, frozen
                    // and not resizable, so they stay pinned at the left edge. Their Tag holds the
                    // grouped property rather than a DisplayColumn, which is how the next loop
                    // tells them apart.
                    for (int i = 0; i < _groupByColumns.Count; i++)
                    {
                        // The "GroupedOn: " prefix keeps a group key column's name distinct from
                        // the display column of the same header.
                        string gpsColumnName = "GroupedOn: " + _groupByColumns[i].ColumnHeader;
                        if (columnsToRemove.Count(x => x == gpsColumnName) == 0)
                        {
                            DataGridViewColumn keyColumn = new DataGridViewColumn
                            {
                                Name = gpsColumnName,
                                HeaderText = "⏷",
                                DataPropertyName = "GroupName",
                                CellTemplate = new DataGridViewTextBoxCell(),
                                Width = _groupedColumnWidth,
                                Frozen = true,
                                Resizable = DataGridViewTriState.False,
                                Tag = _groupByColumns[i].DataBoundProperty,
                                ToolTipText = "", //If we don't reset the tool tip, it always says "GroupedOn: "
                            };

                            keyColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.TopRight;

                            Columns.Insert(i, keyColumn);
                        }
                        else
                        {
                            columnsToRemove.Remove(gpsColumnName);
                        }
                    }

                    // This first cleanup pass removes only stale columns that are neither
                    // DisplayColumn-backed nor the spacer, such as group key columns for groupings
                    // that no longer apply. Display columns stay so they can be matched and reused
                    // by name below, and the names stay on the list, which is why the later pass
                    // checks Contains first.
                    foreach (string oldColumn in columnsToRemove)
                    {
                        if (Columns.Contains(oldColumn) && Columns[oldColumn].Tag is DisplayColumn == false && oldColumn != _rightSpacerColumnName)
                        {
                            Columns.Remove(oldColumn);
                        }
                    }

                    int columnIndex = 0;
                    // Ordering by ColumnIndex fixes the display order, and OrderBy is stable, so
                    // equal indexes keep their order in DisplayColumns. columnIndex counts
                    // positions in this order, not the stored ColumnIndex values.
                    foreach (DisplayColumn displayColumn in DisplayColumns.OrderBy(x => x.ColumnIndex))
                    {
                        bool isVisible = displayColumn.IsVisible;
                        // While grouped with HideGroupedColumns set, the column is hidden in the
                        // grid but its own IsVisible is left unchanged.
                        if (displayColumn.GroupByIndex > -1 && DisplaySettings.HideGroupedColumns)
                        {
                            isVisible = false;
                        }

                        string columnName = displayColumn.ColumnHeader;
                        // An empty header is replaced by the column's position as its name; for
                        // example, the third column in order is named "2".
                        if (columnName == "")
                            columnName = columnIndex.ToString();

                        // A name absent from the removal list did not exist before this call, so a
                        // new column is built; otherwise the existing column is updated in place.
                        if (columnsToRemove.Count(x => x == columnName) == 0)
                        {
                            DataGridViewColumn columnDisplay = CreateColumn(displayColumn);
                            columnDisplay.Name = columnName;
                            // "(User)" in a header is replaced by the user's base currency in
                            // parentheses. Only HeaderText changes, and Name keeps "(User)", so
                            // matching by name on later calls is unaffected.
                            columnDisplay.HeaderText = displayColumn.ColumnHeader.Replace("(User)", "(" + Sandwich.Forms.UserSettings.Instance.UserBaseCurrency + ")");
                            columnDisplay.DataPropertyName = displayColumn.DataBoundProperty.Name;
                            columnDisplay.Tag = displayColumn;
                            //In order to set the uniform cell type for column grids,
                            //the cell template needs to be set, which then
                            //populates the Cells with the specified type
                            columnDisplay.CellTemplate = CreateCellTemplate(displayColumn.DataGridViewColumnType);
                            // A width of 0 means unset and falls back to 100 pixels; the same rule
                            // sets the minimum width of fill columns below.
                            columnDisplay.Width = displayColumn.ColumnWidth == 0 ? 100 : displayColumn.ColumnWidth;
                            columnDisplay.SortMode = DataGridViewColumnSortMode.Automatic;
                            columnDisplay.Frozen = displayColumn.Frozen;
                            columnDisplay.ToolTipText = displayColumn.ToolTipText;
                            columnDisplay.Visible = isVisible;
                            columnDisplay.DefaultCellStyle.Alignment = displayColumn.ColumnAlignment;
                            columnDisplay.AutoSizeMode = displayColumn.AutoSizeMode;
                            // A fill column already takes up the spare width, so setting the flag
                            // means the right spacer is neither kept nor added further down.
                            if (displayColumn.AutoSizeMode == DataGridViewAutoSizeColumnMode.Fill)
                            {
                                columnDisplay.MinimumWidth = displayColumn.ColumnWidth == 0 ? 100 : displayColumn.ColumnWidth;
                                needSpacerColumn = true;
                            }

                            // Cell padding reserves room for visible prefixes on the left and
                            // suffixes on the right, keeping the current top and bottom padding.
                            int suffixPlaceHolderSize = GetTotalAffixPlaceHolderSize(displayColumn.Suffixes);
                            int prefixPlaceHolderSize = GetTotalAffixPlaceHolderSize(displayColumn.Prefixes);
                            columnDisplay.DefaultCellStyle.Padding = new Padding(prefixPlaceHolderSize, columnDisplay.DefaultCellStyle.Padding.Top, suffixPlaceHolderSize, columnDisplay.DefaultCellStyle.Padding.Bottom);

                            // A blank DefaultFormat leaves the column's format as the style
                            // already has it.
                            if (string.IsNullOrWhiteSpace(displayColumn.DefaultFormat) == false)
                            {
                                columnDisplay.DefaultCellStyle.Format = displayColumn.DefaultFormat;
                            }

                            Columns.Add(columnDisplay);
                            // The display index is offset by the number of group key columns so
                            // those stay in front; for example, with two group columns the first
                            // display column sits at display index 2.
                            columnDisplay.DisplayIndex = columnIndex + _groupByColumns.Count;
                        }
                        else
                        {
                            // An existing column only gets its visibility, position and padding
                            // refreshed; its type, width, format, header text and tooltip keep
                            // their earlier values, so later changes to those settings do not
                            // reach it here.
                            Columns[columnName].Visible = isVisible;
                            Columns[columnName].DisplayIndex = columnIndex + _groupByColumns.Count;

                            int suffixPlaceHolderSize = GetTotalAffixPlaceHolderSize(displayColumn.Suffixes);
                            int prefixPlaceHolderSize = GetTotalAffixPlaceHolderSize(displayColumn.Prefixes);
                            Columns[columnName].DefaultCellStyle.Padding = new Padding(prefixPlaceHolderSize, Columns[columnName].DefaultCellStyle.Padding.Top, suffixPlaceHolderSize, Columns[columnName].DefaultCellStyle.Padding.Bottom);
                            columnsToRemove.Remove(columnName);
                        }

                        columnIndex++;
                    }
                }

                //Remove columns which are no longer displayed
                foreach (string oldColumn in columnsToRemove)
                {
                    // The flag doubles as "no spacer wanted". When no fill column was seen, the
                    // existing spacer is kept and the flag is set so that no second one is added;
                    // when a fill column exists, the spacer is removed like any other stale
                    // column.
                    if (needSpacerColumn == false && oldColumn == _rightSpacerColumnName)
                    {
                        needSpacerColumn = true;
                        continue;
                    }

                    if (Columns.Contains(oldColumn))
                    {
                        Columns.Remove(oldColumn);
                    }
                }

                // The spacer takes the spare width at the right when no column fills. Its minimum
                // width is 2, and it has no Tag.
                if (needSpacerColumn == false)
                {
                    DataGridViewColumn spacerColumn = new DataGridViewColumn
                    {
                        AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                        //In order to set the uniform cell type for column grids,
                        //the cell template needs to be set, which then
                        //populates the Cells with the specified type
                        CellTemplate = new DataGridViewTextBoxCell(),
                        MinimumWidth = 2,
                        Name = _rightSpacerColumnName,
                        HeaderText = "",
                    };
                    Columns.Add(spacerColumn);
                }
            }
            catch (ObjectDisposedException) { }
            catch (Exception ex)
            {
                // A control disposed mid-rebuild is ignored. Any other failure is logged and
                // leaves the columns as far as the rebuild got, including an unknown column type
                // thrown by CreateColumn or CreateCellTemplate.
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(UpdateColumns));
            }
        }

        /// <summary>
        /// Sums PlaceHolderSize over affixes that are visible and not of the Empty type, and an
        /// empty list gives 0. For example, a visible 12 and a hidden 8 give 12.
        /// </summary>
        private int GetTotalAffixPlaceHolderSize(List<Affix> affixes)
        {
            int size = 0;
            foreach (Affix affix in affixes)
            {
                if (affix.Type == AffixType.Empty)
                {
                    continue;
                }
                else if (affix.IsVisible == false)
                {
                    continue;
                }

                size += affix.PlaceHolderSize;
            }
            return size;
        }

        /// <summary>
        /// Suspends or resumes layout on the UI thread, using Invoke when called from another
        /// thread; the disposed check runs only on that path. Each SuspendLayout needs a matching
        /// ResumeLayout before layout runs again, so calls belong in pairs.
        /// </summary>
        private void InvokeLayoutOperation(bool suspend)
        {
            if (InvokeRequired)
            {
                if (IsDisposed || Disposing)
                    return;

                Invoke(new Action(() => InvokeLayoutOperation(suspend)));
                return;
            }

            if (suspend)
                SuspendLayout();
            else
                ResumeLayout();
        }

        private DataGridViewCell CreateCellTemplate(DataGridViewColumnType dataGridViewColumnType)
        {
            // Maps the column type to the cell kind used as CellTemplate. It covers the same cases
            // as CreateColumn, so a column and its cells agree.
            switch (dataGridViewColumnType)
            {
                case DataGridViewColumnType.DataGridViewTextBoxColumn:
                    return new DataGridViewTextBoxCell();
                case DataGridViewColumnType.DataGridViewCheckBoxColumn:
                    return new DataGridViewCheckBoxCell();
                case DataGridViewColumnType.DataGridViewImageColumn:
                    return new DataGridViewImageCell();
                case DataGridViewColumnType.DataGridViewButtonColumn:
                    // Button cells are drawn flat with a transparent back colour.
                    return new swDataGridViewButtonCell()
                    {
                        FlatStyle = FlatStyle.Flat,
                        Style =
                        {
                            BackColor = System.Drawing.Color.Transparent,
                        },
                    };
                case DataGridViewColumnType.DataGridViewComboBoxColumn:
                    return new DataGridViewComboBoxCell();
                case DataGridViewColumnType.DataGridViewLinkColumn:
                    return new DataGridViewLinkCell();
                case DataGridViewColumnType.DataGridViewProgressColumn:
                    return new DataGridViewProgressCell();
                case DataGridViewColumnType.DataGridViewSWInstrumentCell:
                    return new DataGridViewDisplayInstrumnetCell();
                default:
                    // Unlisted types throw; inside UpdateColumns this is caught and logged.
                    throw new Exception($"Unknown DataGridView Column type {dataGridViewColumnType}");
            }
        }

        private DataGridViewColumn CreateColumn(DisplayColumn displayColumn)
        {
            // Creates the column object for a display column's type, and image columns also take
            // the display column's Image.
            switch (displayColumn.DataGridViewColumnType)
            {
                case DataGridViewColumnType.DataGridViewTextBoxColumn:
                    return new DataGridViewTextBoxColumn();
                case DataGridViewColumnType.DataGridViewCheckBoxColumn:
                    return new DataGridViewCheckBoxColumn();
                case DataGridViewColumnType.DataGridViewImageColumn:
                    return new DataGridViewImageColumn()
                    {
                        Image = displayColumn.Image,
                    };
                case DataGridViewColumnType.DataGridViewButtonColumn:
                    return new DataGridViewButtonColumn();
                case DataGridViewColumnType.DataGridViewComboBoxColumn:
                    return new DataGridViewComboBoxColumn();
                case DataGridViewColumnType.DataGridViewLinkColumn:
                    return new DataGridViewLinkColumn();
                case DataGridViewColumnType.DataGridViewProgressColumn:
                    return new DataGridViewProgressColumn();
                case DataGridViewColumnType.DataGridViewSWInstrumentCell:
                    return new DataGridViewDisplayInstrumnetColumn();
                default:
                    throw new Exception($"Unknown DataGridView Column type {displayColumn.DataGridViewColumnType}");
            }
        }

        #endregion

        #region Refresh Grid

        /// <summary>
        /// Hides the base Invalidate so that repaint requests made through this type are dropped
        /// while ShowGridData is false. Being a new method rather than an override, it is bypassed
        /// by calls through a Control or DataGridView reference, which still repaint.
        /// </summary>
        public new void Invalidate()
        {
            if (ShowGridData)
            {
                base.Invalidate();
            }
        }

        #endregion

        #region Selecting

        private IEnumerable<T> Filter(IEnumerable<T> list)
        {
            // Each filter is applied in turn as a chained Where, so an item must pass all of them.
            // The predicates are lazy and read each property by reflection only when the result is
            // enumerated, so cast errors inside them surface then, while the unsupported-type
            // exceptions below are thrown at once.
            if (Filters.Count != 0)
            {
                foreach (FilterBy currentFilter in Filters)
                {
                    // Each Where lambda captures this local, so each predicate keeps its own
                    // filter when it is evaluated later.
                    FilterBy filterBy = currentFilter;
                    //No filter is selected
                    //Let all values run through.
                    if (filterBy.Value == null)
                    {
                        continue;
                    }
                    else if (filterBy.FilterByColumn?.DataBoundProperty?.PropertyType == null)
                    {
                        // A filter whose column, property or property type is missing is skipped,
                        // like one with no value.
                        continue;
                    }

                    switch (filterBy.FilterOperator)
                    {
                        case FilterOperator.NoFilter:
                            break;
                        case FilterOperator.Equals:
                            // Strings compare case-insensitively, with a null property value read
                            // as "". Other types compare with object.Equals on boxed values, with
                            // null replaced by false, so the filter value must be of the very same
                            // type; for example, a boxed long 5 does not equal an int property of
                            // 5.
                            if (filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(string) && filterBy.Value is string)
                            {
                                list = list.Where(x => (((string)(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? ""))).ToLowerInvariant().Equals(((string)filterBy.Value).ToLower()));
                            }
                            else
                            {
                                list = list.Where(x => (GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? false).Equals(filterBy.Value));
                            }
                            break;
                        case FilterOperator.NotEquals:
                            if (filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(string) && filterBy.Value is string)
                            {
                                list = list.Where(x => (((string)(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? ""))).ToLowerInvariant().Equals(((string)filterBy.Value).ToLower()) == false);
                            }
                            else
                            {
                                list = list.Where(x => (GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? false).Equals(filterBy.Value) == false);
                            }
                            break;
                        // Between is exclusive at both ends: with Value 1 and Value2 10 on an int
                        // column, 5 passes but 1 and 10 do not. A null property value becomes
                        // MinValue in the lower test and so fails it, and without Value2 the
                        // filter has no effect. Both bounds must be boxed as the property's own
                        // type, or the cast fails when the list is enumerated.
                        case FilterOperator.Between:
                            if (filterBy.Value2 != null)
                            {
                                if (filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(DateTime) || filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(DateTime?))
                                {
                                    list = list.Where(x => (DateTime)(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? DateTime.MinValue) > (DateTime)filterBy.Value && (DateTime)(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? DateTime.MaxValue) < (DateTime)filterBy.Value2);
                                }
                                else if (filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(int) || filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(int?))
                                {
                                    list = list.Where(x => (int)(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? int.MinValue) > (int)filterBy.Value && (int)(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? int.MaxValue) < (int)filterBy.Value2);
                                }
                                else if (filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(decimal) || filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(decimal?))
                                {
                                    list = list.Where(x => (decimal)(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? decimal.MinValue) > (decimal)filterBy.Value && (decimal)(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? decimal.MaxValue) < (decimal)filterBy.Value2);
                                }
                                else
                                {
                                    throw new Exception($"The between operator cannot be used with the {filterBy.FilterByColumn.DataBoundProperty.PropertyType} type.");
                                }
                            }
                            break;
                        // NotBetween is the complement of Between: items at or below Value, or at
                        // or above Value2, pass, so 1 and 10 pass for bounds 1 and 10. A null
                        // property value becomes MaxValue in the first test and MinValue in the
                        // second, so with ordinary bounds it fails both and is excluded.
                        case FilterOperator.NotBetween:
                            if (filterBy.Value2 != null)
                            {
                                if (filterBy.FilterByColumn?.DataBoundProperty.PropertyType == typeof(DateTime) || filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(DateTime?))
                                {
                                    list = list.Where(x => (DateTime)(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? DateTime.MaxValue) <= (DateTime)filterBy.Value || (DateTime)(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? DateTime.MinValue) >= (DateTime)filterBy.Value2);
                                }
                                else if (filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(int) || filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(int?))
                                {
                                    list = list.Where(x => (int)(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? int.MaxValue) <= (int)filterBy.Value || (int)(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? int.MinValue) >= (int)filterBy.Value2);
                                }
                                else if (filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(decimal) || filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(decimal?))
                                {
                                    list = list.Where(x => (decimal)(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? decimal.MaxValue) <= (decimal)filterBy.Value || (decimal)(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? decimal.MinValue) >= (decimal)filterBy.Value2);
                                }
                                else
                                {
                                    throw new Exception($"The between operator cannot be used with the {filterBy.FilterByColumn.DataBoundProperty.PropertyType} type.");
                                }
                            }
                            break;
                        case FilterOperator.LessThan:
                            // A strict less-than test; a null property value becomes MaxValue and
                            // so is excluded.
                            if (filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(DateTime) || filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(DateTime?))
                            {
                                list = list.Where(x => (DateTime)(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? DateTime.MaxValue) < (DateTime)filterBy.Value);
                            }
                            else if (filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(int) || filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(int?))
                            {
                                list = list.Where(x => (int)(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? int.MaxValue) < (int)filterBy.Value);
                            }
                            else if (filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(decimal) || filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(decimal?))
                            {
                                list = list.Where(x => (decimal)(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? decimal.MaxValue) < (decimal)filterBy.Value);
                            }
                            else
                            {
                                throw new Exception($"The between operator cannot be used with the {filterBy.FilterByColumn.DataBoundProperty.PropertyType} type.");
                            }
                            break;
                        case FilterOperator.GreaterThan:
                            // A strict greater-than test; a null property value becomes MinValue
                            // and so is excluded.
                            if (filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(DateTime) || filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(DateTime?))
                            {
                                list = list.Where(x => (DateTime)(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? DateTime.MinValue) > (DateTime)filterBy.Value);
                            }
                            else if (filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(int) || filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(int?))
                            {
                                list = list.Where(x => (int)(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? int.MinValue) > (int)filterBy.Value);
                            }
                            else if (filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(decimal) || filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(decimal?))
                            {
                                list = list.Where(x => (decimal)(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) ?? decimal.MinValue) > (decimal)filterBy.Value);
                            }
                            else
                            {
                                throw new Exception($"The between operator cannot be used with the {filterBy.FilterByColumn.DataBoundProperty.PropertyType} type.");
                            }
                            break;
                        case FilterOperator.In:
                            try
                            {
                                // Value is read as a sequence of objects. For an enum property
                                // with string entries, each item's enum value is matched by its
                                // ToString name; otherwise the boxed property value itself must
                                // equal one of the entries.
                                if (filterBy.FilterByColumn.DataBoundProperty.PropertyType.IsEnum && (filterBy.Value as IEnumerable<object>).OfType<string>().Any())
                                {
                                    list = list.Where(x => (filterBy.Value as IEnumerable<object>).OfType<string>().Contains(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x).ToString()));
                                }
                                else
                                {
                                    list = list.Where(x => (filterBy.Value as IEnumerable<object>).Contains(GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x)));
                                }
                            }
                            catch (Exception)
                            {
                                throw;
                            }
                            break;
                        case FilterOperator.Contains:
                            // A case-insensitive substring match on string properties, with null
                            // read as ""; any other property or value type throws at once.
                            if (filterBy.FilterByColumn.DataBoundProperty.PropertyType == typeof(string) && filterBy.Value is string)
                            {
                                list = list.Where(x => ((GetReflectionValue(filterBy.FilterByColumn.DataBoundProperty, x) as string) ?? "").ToLowerInvariant().Contains(((string)filterBy.Value).ToLower()));
                            }
                            else
                            {
                                throw new Exception($"Contains operator cannot be used on column of type {filterBy.FilterByColumn.DataBoundProperty.PropertyType} with data of type {filterBy.Value.GetType()}.");
                            }
                            break;
                        default:
                            throw new Exception($"Unknown filter operator {filterBy.FilterOperator}. This needs to still be implemented.");
                    }
                }
            }

            return list;
        }

        /// <returns>The sorted list</returns>
        private IEnumerable<DisplayRow<T>> Sort(IEnumerable<DisplayRow<T>> list)
        {
            // With no sort columns the input is returned unchanged, in its incoming order.
            if (_sortByColumns.Count == 0)
            {
                return list;
            }

            IOrderedEnumerable<DisplayRow<T>> orderBy;
            if (_sortByColumns[0].DataBoundProperty.PropertyType.IsEnum)
            {
                orderBy = _sortByColumns[0].SortOrder == SortOrder.Ascending ? list.OrderBy(x => x.GetValue(_sortByColumns[0].DataBoundProperty)?.ToString()) : list.OrderByDescending(x => x.GetValue(_sortByColumns[0].DataBoundProperty)?.ToString());
            }
            else
            {
                orderBy = _sortByColumns[0].SortOrder == SortOrder.Ascending ? list.OrderBy(x => x.GetValue(_sortByColumns[0].DataBoundProperty)) : list.OrderByDescending(x => x.GetValue(_sortByColumns[0].DataBoundProperty));
            }

            if (_sortByColumns.Count == 1)
            {
                return orderBy;
            }

            // sortOn is a fresh variable on each iteration, so each lazy ThenBy keeps its own
            // column when the sort finally runs.
            foreach (DisplayColumn sortOn in _sortByColumns.Skip(1))
            {
                if (sortOn.DataBoundProperty.PropertyType.IsEnum)
                {
                    orderBy = sortOn.SortOrder == SortOrder.Ascending ? orderBy.ThenBy(x => x.GetValue(sortOn.DataBoundProperty)?.ToString()) : orderBy.ThenByDescending(x => x.GetValue(sortOn.DataBoundProperty)?.ToString());
                }
                else
                {
                    orderBy = sortOn.SortOrder == SortOrder.Ascending ? orderBy.ThenBy(x => x.GetValue(sortOn.DataBoundProperty)) : orderBy.ThenByDescending(x => x.GetValue(sortOn.DataBoundProperty));
                }
            }

            return orderBy;
        }

        /// <remarks>
        /// Loop through the grouped columns and hide the columns when they're visible
        /// also track them so they can be made visible again
        /// </remarks>
        private void HideAllGroupedColumns()
        {
            // Walks the group columns in GroupByIndex order and records each visible one in
            // _previouslyVisibleGroupedColumns without duplicates. Columns are recorded even when
            // HideGroupedColumns is off, so they can be restored later, but IsVisible is set to
            // false only when that setting is on.
            foreach (DisplayColumn displayColumn in _groupByColumns.OrderBy(x => x.GroupByIndex))
            {
                if (displayColumn.IsVisible == false)
                {
                    continue;
                }

                //Track the columns which have been hidden
                if (_previouslyVisibleGroupedColumns.Contains(displayColumn) == false)
                {
                    _previouslyVisibleGroupedColumns.Add(displayColumn);
                }

                if (DisplaySettings.HideGroupedColumns == false)
                {
                    continue;
                }

                displayColumn.IsVisible = false;
            }
        }

        /// <summary>
        /// Restores the columns recorded by HideAllGroupedColumns and drops them from the list. A
        /// column that is still grouped while hiding is on stays hidden and stays recorded, and
        /// walking backwards lets Remove run inside the loop without skipping entries.
        /// </summary>
        private void SetPreviouslyVisibleColumnsToVisible()
        {
            //Show the columns which were set to hidden previously
            //Because we loop through the columns backwards, they should end up back in the same order after setting them to visible
            for (int i = _previouslyVisibleGroupedColumns.Count - 1; i >= 0; i--)
            {
                DisplayColumn column = _previouslyVisibleGroupedColumns[i];

                if (DisplaySettings.HideGroupedColumns && _groupByColumns.Contains(column))
                {
                    continue;
                }

                column.IsVisible = true;
                _previouslyVisibleGroupedColumns.Remove(column);
            }
        }

        #endregion

        #region Context Menu

        /// <summary>
        /// When the mouse picks up a Grouped column, set the mouse to mode to a drag box.
        /// </summary>
        protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // The flag is set only for the left button, while OnCellMouseUp clears it for any
                // button. The base handler runs before the drag box is set.
                if (e.Button == MouseButtons.Left)
                {
                    _leftMouseDown = true;
                }
                base.OnCellMouseDown(e);
                SetDragBox(e);
            }
            catch (Exception ex)
            {
                // Errors are logged rather than thrown, so a failure here does not escape the
                // mouse event.
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(OnCellMouseDown));
            }
        }

        protected override void OnCellMouseUp(DataGridViewCellMouseEventArgs e)
        {
            _leftMouseDown = false;
            base.OnCellMouseUp(e);
        }

        /// <summary>
        /// Records a drag box only for a press on the header of a non-group column, away from its
        /// edges, with neither Ctrl nor Shift held on its own. Every other press clears the box to
        /// Rectangle.Empty.
        /// </summary>
        private void SetDragBox(DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // Row -1 is the header row, so a press on any data cell clears the box, as does a
                // press on a group key column, since those hold the first indexes.
                if (e.RowIndex != -1 || e.ColumnIndex < _groupByColumns.Count)
                {
                    _dgvMouseDownBox = Rectangle.Empty;
                    return;
                }
                //Check if the mouse is over the splitter bar either side of a datacolumn
                else if (e.X <= 5 || (Columns[e.ColumnIndex].Width - e.X) <= 5)
                {
                    // e.X is relative to the cell, so a press within 5 pixels of either edge is
                    // taken as a column resize; on a 100-pixel column, X values of 3 or 96 clear
                    // the box.
                    _dgvMouseDownBox = Rectangle.Empty;
                    return;
                }
                else if (Control.ModifierKeys == Keys.Control || Control.ModifierKeys == Keys.Shift)
                {
                    // The whole modifier state is compared, so Ctrl or Shift alone clears the box,
                    // but Ctrl and Shift pressed together do not match.
                    _dgvMouseDownBox = Rectangle.Empty;
                    return;
                }

                // Converts the cell-relative point to grid coordinates so HitTest can confirm that
                // the press lies in a column header.
                Rectangle cellBounds = GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                Point gridPoint = new Point(cellBounds.X + e.X, cellBounds.Y + e.Y);
                DataGridView.HitTestInfo hitTest = HitTest(gridPoint.X, gridPoint.Y);

                if (hitTest.RowIndex == -1 && hitTest.ColumnIndex != -1)
                {
                    //we only support dragging Group Element Headers
                    //the Group Element Headers store the datamember as the Tag
                    //we can use this as the sort element
                    if (Columns[e.ColumnIndex].Tag != null)
                    {
                        Size dragSize = SystemInformation.DragSize;
                        // The box is the system drag size centred on the mouse point, in cell
                        // coordinates as OnCellMouseMove tests it. A drag begins only once the
                        // mouse leaves this box.
                        _dgvMouseDownBox = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
                    }
                }
                else
                {
                    _dgvMouseDownBox = Rectangle.Empty;
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(SetDragBox));
            }
        }

        #endregion

    }
}
