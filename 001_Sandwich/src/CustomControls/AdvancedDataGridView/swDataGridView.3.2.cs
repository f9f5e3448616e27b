/*
 * Handles mouse, drag-and-drop and cell-formatting behaviour for a generic grid control. It tracks
 * hover state for header columns, body cells, the header image area and group collapse glyphs, and
 * lets the user reorder columns by dragging header cells within this same grid. A drag starts in
 * OnCellMouseMove once the pointer leaves _dgvMouseDownBox. OnQueryContinueDrag updates the drop
 * target while the drag runs and resets the shared indices (-1 meaning none) when it ends.
 * OnDragDrop performs the move. Most handlers repaint only the header strip, and exceptions are
 * logged instead of being rethrown.
 */
using Sandwich.Forms;
using Sandwich.Theming;

namespace Sandwich.CustomControls.AdvancedDataGridView;


public partial class swDataGridView<T> : DataGridView, IswDataGridView where T : IDisplayObject, IAggregator<T>, new()
{
    /// <summary>
    /// Only header-row moves (RowIndex -1) do work here. It sets the header fore colour by
    /// collapse-glyph hit, starts a column drag when the left button is held, and tracks the
    /// hovered display index when it is not. Last, it recomputes whether the cursor is over the
    /// header image block. Moving into a body row clears the header hover index.
    /// </summary>
    protected override void OnCellMouseMove(DataGridViewCellMouseEventArgs e)
    {
        base.OnCellMouseMove(e);

        // Width in pixels at a header cell's left edge that counts as the boundary with the
        // previous column.
        int hitMargin = 5;

        try
        {

            if (e.RowIndex == -1)
            {
                if (CollapseGlyphHit(e))
                {
                    Columns[e.ColumnIndex].HeaderCell.Style.ForeColor = ThemeColors.DGV_CollapeGlyphHoverColor;
                }
                else
                {
                    Columns[e.ColumnIndex].HeaderCell.Style.ForeColor = ThemeColors.DGV_HeaderForeColor;
                }
            }

            if (e.RowIndex == -1)
            {
                // A drag can only start when a mouse-down box has been recorded and no drag is
                // already in progress.
                if (e.Button == MouseButtons.Left
                && _dgvMouseDownBox != Rectangle.Empty
                && _draggedDisplayIndex == -1)
                {
                    if (!_dgvMouseDownBox.Contains(e.Location)
                        && _draggedDisplayIndex != Columns[e.ColumnIndex].DisplayIndex)
                    {
                        _draggedDisplayIndex = Columns[e.ColumnIndex].DisplayIndex;

                        // DoDragDrop blocks until the drag finishes, so the header repaint that
                        // shows the dragged column is queued first.
                        Invalidate(new Rectangle(0, 0, Width, ColumnHeadersHeight));
                        DataObject data = new DataObject();
                        // The column's Tag and this grid travel in the data object; OnDragOver and
                        // OnDragDrop check "Source" so that columns from another grid are refused.
                        data.SetData("DisplayColumn", Columns[e.ColumnIndex].Tag);
                        data.SetData("Source", this);
                        _ = DoDragDrop(data, DragDropEffects.Move);
                    }
                }
                else if (e.Button != MouseButtons.Left)
                {
                    // e.X is relative to the cell, so a pointer within hitMargin of the left edge
                    // selects the gap before this column. For example, display index 3 with e.X =
                    // 2 gives 2, and e.X = 40 gives 3.
                    int newPos = Columns[e.ColumnIndex].DisplayIndex;

                    // mind that MouseEventArgs.X is relative to the column position
                    newPos -= (e.X < hitMargin ?
                        1 :
                        0
                        );

                    // Repaint only when the hover index changes, not on every mouse move.
                    if (_hoverColumnDisplayIndex != newPos)
                    {
                        _hoverColumnDisplayIndex = newPos;
                        Invalidate(new Rectangle(0, 0, Width, ColumnHeadersHeight));
                    }
                }

                // The flag is cleared first and set again only inside the image band.
                // Cursor.Position is used because the event coordinates are cell-relative, while
                // HitTest needs client coordinates.
                SetHightlightImageBool(false);
                Point cellLocation = this.PointToClient(Cursor.Position);
                HitTestInfo hitTest = HitTest(cellLocation.X, cellLocation.Y);

                if (hitTest.Type == DataGridViewHitTestType.ColumnHeader)
                {
                    // The band lies between the column's right edge minus padding minus the image
                    // block, and the right edge minus padding, with both bounds exclusive. For
                    // example, ColumnX 100, Width 120, padding 4 and block 16 give 200 < x < 216.
                    if (hitTest.ColumnX + Columns[hitTest.ColumnIndex].Width - _leftRightPadding - _imageBlockWidth < cellLocation.X && cellLocation.X < hitTest.ColumnX + Columns[hitTest.ColumnIndex].Width - _leftRightPadding)
                    {
                        SetHightlightImageBool(true);
                    }

                }
            }
            else
            {
                if (_hoverColumnDisplayIndex != -1)
                {
                    _hoverColumnDisplayIndex = -1;
                    Invalidate(new Rectangle(0, 0, Width, ColumnHeadersHeight));
                }
            }
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, nameof(OnCellMouseMove));
        }
    }

    /// <summary>
    /// Stores the header-image highlight flag and repaints the header strip only when the value
    /// actually changes.
    /// </summary>
    private void SetHightlightImageBool(bool hightLightImage)
    {
        if (_highlightImage != hightLightImage)
        {
            _highlightImage = hightLightImage;
            Invalidate(new Rectangle(0, 0, Width, ColumnHeadersHeight));
        }
    }

    /// <summary>
    /// Remembers the body cell under the pointer and repaints it so that painting can show hover.
    /// Header and row-header cells (index -1) are ignored.
    /// </summary>
    protected override void OnCellMouseEnter(DataGridViewCellEventArgs e)
    {
        base.OnCellMouseEnter(e);

        try
        {
            if (e.RowIndex > -1 && e.ColumnIndex > -1)
            {
                DataGridViewCell mouseInCell = Rows[e.RowIndex].Cells[e.ColumnIndex];

                if (mouseInCell != _mouseInCell)
                {
                    _mouseInCell = mouseInCell;
                    InvalidateCell(_mouseInCell);
                }
            }
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(OnCellMouseEnter));
        }
    }

    /// <summary>
    /// Clears the remembered hover cell first, then resets header colour and hover, or group-glyph
    /// hover, for the cell being left. That second part is skipped while the grid context menu is
    /// open.
    /// </summary>
    protected override void OnCellMouseLeave(DataGridViewCellEventArgs e)
    {
        base.OnCellMouseLeave(e);
        try
        {
            if (_mouseInCell != null)
            {
                DataGridViewCell cell = _mouseInCell;
                _mouseInCell = null;

                // Repaint only a cell that still has valid row and column indexes.
                if (cell.RowIndex >= 0 && cell.ColumnIndex >= 0)
                {
                    InvalidateCell(cell);
                }
            }

            //Mouseleave fires on a cell if the mouse moves from cell to the context menu
            //In this case there is no need to do anything here
            if (_gridContextMenuVisible)
            {
                return;
            }

            if (e.RowIndex == -1)
            {
                Columns[e.ColumnIndex].HeaderCell.Style.ForeColor = ThemeColors.DGV_HeaderForeColor;

                // Header hover is kept during a column drag or while the left button is held, so
                // the drop indicator is not lost.
                if (_draggedDisplayIndex == -1 && MouseButtons != MouseButtons.Left)
                {
                    _hoverColumnDisplayIndex = -1;
                    Invalidate(new Rectangle(0, 0, Width, ColumnHeadersHeight));
                }
            }
            else
            {
                // Group rows carry a DisplayRow<T> in their Tag; for any other row the cast yields
                // null and nothing changes.
                DisplayRow<T> collapseGroup = Rows[e.RowIndex].Tag as DisplayRow<T>;

                if (collapseGroup != null && collapseGroup.CollapseGlyphHover)
                {
                    collapseGroup.CollapseGlyphHover = false;
                    InvalidateRow(e.RowIndex);
                }
            }
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(OnCellMouseLeave));
        }
    }

    /// <summary>
    /// The hover cell is cleared and repainted before the base click runs. Cell selection is then
    /// awaited with the click location, so this handler returns to the message loop before
    /// selection completes.
    /// </summary>
    protected async override void OnMouseClick(MouseEventArgs e)
    {
        if (_mouseInCell != null)
        {
            DataGridViewCell cell = _mouseInCell;
            _mouseInCell = null;

            if (cell.RowIndex >= 0 && cell.ColumnIndex >= 0)
            {
                InvalidateCell(cell);
            }
        }
        base.OnMouseClick(e);
        await SS_SelectCell(e.Location);
    }

    /// <summary>
    /// Toggles CollapseGlyphHover for the group row under the pointer. GroupTitleRectangle is
    /// compared with e.Location, so it holds grid client coordinates. Each of the two checks
    /// repaints the row only when the flag actually flips.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        try
        {
            HitTestInfo hit = HitTest(e.X, e.Y);

            if (hit.RowIndex > -1)
            {
                //This is so that when you scroll down the collapse glyph still works, after user mouse over header
                DisplayRow<T> group = Rows[hit.RowIndex].Tag as DisplayRow<T>;
                if (group != null)
                {
                    if (group.GroupTitleRectangle.Contains(e.Location) && group.CollapseGlyphHover == false)
                    {
                        group.CollapseGlyphHover = true;
                        InvalidateRow(hit.RowIndex);
                    }

                    if (!group.GroupTitleRectangle.Contains(e.Location) && group.CollapseGlyphHover == true)
                    {
                        group.CollapseGlyphHover = false;
                        InvalidateRow(hit.RowIndex);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, nameof(OnMouseMove));
        }
    }

    /// <summary>
    /// The column is first sized to its displayed cells. Setting Handled suppresses the grid's
    /// default divider auto-size, then AutoSizeColumn applies its own sizing before the base raises
    /// the event.
    /// </summary>
    protected override void OnColumnDividerDoubleClick(DataGridViewColumnDividerDoubleClickEventArgs e)
    {
        try
        {
            AutoResizeColumn(e.ColumnIndex, DataGridViewAutoSizeColumnMode.DisplayedCells);
            e.Handled = true;

            AutoSizeColumn(e.ColumnIndex);
            base.OnColumnDividerDoubleClick(e);
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, nameof(OnColumnDividerDoubleClick));
        }
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        // The left-button-down flag is always cleared when the pointer leaves the grid, even if
        // the context menu is open.
        if (_leftMouseDown)
        {
            _leftMouseDown = false;
        }

        // Returning before the base call keeps hover state and suppresses MouseLeave while the
        // pointer is over the grid's context menu.
        if (_gridContextMenuVisible)
        {
            return;
        }

        base.OnMouseLeave(e);
        try
        {
            // During a column drag the hover index is kept so the drop indicator stays visible;
            // the header is repainted in either case.
            if (_draggedDisplayIndex == -1)
            {
                _hoverColumnDisplayIndex = -1;
            }

            Invalidate(new Rectangle(0, 0, Width, ColumnHeadersHeight));
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, nameof(OnMouseLeave));
        }
    }

    /// <summary>
    /// Allows a Move effect only for data from this grid that carries a DisplayColumn. The pointer
    /// must also be over a header cell whose column Tag is a DisplayColumn; every other case sets
    /// None.
    /// </summary>
    protected override void OnDragOver(DragEventArgs drgevent)
    {
        base.OnDragOver(drgevent);
        try
        {
            if (!drgevent.Data.GetDataPresent("Source") || drgevent.Data.GetData("Source") != this)
            {
                //Prevent drops from one grid to another
                drgevent.Effect = DragDropEffects.None;
                return;
            }

            if (drgevent.Data?.GetDataPresent("DisplayColumn") ?? false)
            {
                // Drag event coordinates are in screen space and must be converted to client space
                // before HitTest.
                Point point = this.PointToClient(new Point(drgevent.X, drgevent.Y));
                HitTestInfo hitTest = HitTest(point.X, point.Y);

                if (hitTest.RowIndex == -1 && hitTest.ColumnIndex >= 0 && Columns[hitTest.ColumnIndex].Tag is DisplayColumn)
                {
                    drgevent.Effect = DragDropEffects.Move;
                }
                else
                {
                    drgevent.Effect = DragDropEffects.None;
                }
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, nameof(OnDragOver));
        }
    }

    /// <summary>
    /// Moves the dragged column to the display index of the column under the drop point, then
    /// awaits SS_DisplaySavedColumns. The whole grid is repainted and the drop and hover indices
    /// are cleared. Only drops whose data came from this grid are handled.
    /// </summary>
    protected async override void OnDragDrop(DragEventArgs drgevent)
    {
        try
        {
            DataObject data = drgevent.Data as DataObject;
            if (data.GetDataPresent("DisplayColumn") && data.GetData("Source") == this)
            {
                DisplayColumn displayColumnToMove = data.GetData("DisplayColumn") as DisplayColumn;
                Point cellLocation = this.PointToClient(new Point(drgevent.X, drgevent.Y));
                HitTestInfo hitTest = HitTest(cellLocation.X, cellLocation.Y);
                int index1 = displayColumnToMove.ParentDataGridViewColumn.Index;
                int index2 = Columns[hitTest.ColumnIndex].Index;
                string displayColumnToMove_Tag = displayColumnToMove.DataBoundProperty.Name;

                MoveGridViewColumn(displayColumnToMove, Columns[index2].DisplayIndex);
                await SS_DisplaySavedColumns();
                Invalidate();
                _dropDisplayIndex = -1;
                _hoverColumnDisplayIndex = -1;
            }
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, nameof(OnDragDrop));
        }
    }

    /// <summary>
    /// While the drag continues, it tracks which header and which half of it the cursor is over,
    /// stored in _dropDisplayIndex and _left. When the drag ends (drop or cancel), it converts
    /// those into _dragedIndex and _droppedIndex. It then resets all drag state, header back
    /// colours and hover.
    /// </summary>
    protected override void OnQueryContinueDrag(QueryContinueDragEventArgs qcdevent)
    {
        base.OnQueryContinueDrag(qcdevent);
        try
        {
            if (qcdevent.Action != DragAction.Continue)
            {
                _dgvMouseDownBox = Rectangle.Empty;
                _droppedIndex = -1;
                _dragedIndex = -1;

                if (_dropDisplayIndex != -1)
                {
                    _dragedIndex = _draggedDisplayIndex;
                    _droppedIndex = _dropDisplayIndex;
                    // A target left of the dragged column keeps its index for a left-half drop and
                    // adds one for a right half. For example, dragged 5 with the right half of
                    // target 2 gives 3.
                    if (_droppedIndex < _dragedIndex)
                    {
                        _droppedIndex += _left ? 0 : 1;
                    }

                    // A target right of the dragged column loses one for a left-half drop. For
                    // example, dragged 1 with target 4 gives 3 for the left half and 4 for the
                    // right half.
                    if (_droppedIndex > _dragedIndex)
                    {
                        _droppedIndex -= _left ? 1 : 0;
                    }
                }

                _draggedDisplayIndex = -1;
                _dropDisplayIndex = -1;

                foreach (DataGridViewColumn c in Columns)
                {
                    c.HeaderCell.Style.BackColor = DisplaySettings.HeaderColor;
                }

                _hoverColumnDisplayIndex = -1;
                Invalidate(new Rectangle(0, 0, Width, ColumnHeadersHeight));
            }
            else
            {
                Point point = this.PointToClient(Cursor.Position);
                HitTestInfo hitTest = HitTest(point.X, point.Y);

                // Leaving the header row removes any drop indicator but keeps the drag alive.
                if (hitTest.Type != DataGridViewHitTestType.ColumnHeader)
                {
                    _dropDisplayIndex = -1;
                    Invalidate(new Rectangle(0, 0, Width, ColumnHeadersHeight));
                    return;
                }

                Point localPoint = new(point.X - hitTest.ColumnX, point.Y - hitTest.RowY);
                DataGridViewColumn targetColumn = Columns[hitTest.ColumnIndex];
                // The target column is split at its midpoint. For example, Width 80 with local X
                // 30 means the left half.
                bool left = localPoint.X < targetColumn.Width / 2;
                int new_dropDisplayIndex = targetColumn.DisplayIndex;
                // Maps display index to column. This relies on display indices being unique and
                // running from 0 to Count-1, which lets temp[i] index them directly.
                Dictionary<int, DataGridViewColumn> temp = new Dictionary<int, DataGridViewColumn>();
                foreach (DataGridViewColumn column in Columns)
                {
                    temp.Add(column.DisplayIndex, column);
                }

                int lastVisibleColumnToLeft = -1;

                // Finds the nearest column on screen (Displayed, not merely Visible) on each side
                // of the dragged column.
                for (int i = _draggedDisplayIndex - 1; i >= 0; i--)
                {
                    if (temp[i].Displayed == true)
                    {
                        lastVisibleColumnToLeft = temp[i].DisplayIndex;
                        break;
                    }
                }

                int firstVisibleColumnIndexToRight = -1;

                for (int i = _draggedDisplayIndex + 1; i < temp.Count; i++)
                {
                    if (temp[i].Displayed == true)
                    {
                        firstVisibleColumnIndexToRight = temp[i].DisplayIndex;
                        break;
                    }
                }

                // The same target and half as last time need no repaint or state change.
                if (_dropDisplayIndex == new_dropDisplayIndex && _left == left)
                {
                    return;
                }

                Invalidate(new Rectangle(0, 0, this.Width, this.ColumnHeadersHeight));
                _dropDisplayIndex = new_dropDisplayIndex;
                _left = left;

                // A drop marker is kept only if it would really move the column. Dropping on the
                // dragged column itself, on the right half of its nearest displayed left
                // neighbour, or on the left half of its nearest displayed right neighbour leaves
                // the order unchanged. Those cases fall through and reset the indices to -1.
                if (_dropDisplayIndex != _draggedDisplayIndex)
                {
                    if (_dropDisplayIndex != lastVisibleColumnToLeft || _left == true)
                    {
                        if (_dropDisplayIndex != firstVisibleColumnIndexToRight || _left == false)
                        {
                            Invalidate(new Rectangle(0, 0, Width, ColumnHeadersHeight));
                            return;
                        }
                    }
                }

                _dropDisplayIndex = -1;
                _dragedIndex = -1;
                _droppedIndex = -1;
            }
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, nameof(OnQueryContinueDrag));
        }
    }

    /// <summary>
    /// Hit-tests a cell-relative click against affix slots and raises the click event of the affix
    /// hit. Prefixes are laid out from the left edge and suffixes from the right edge. StaticText
    /// and hidden affixes never match, but their widths still advance the offset.
    /// </summary>
    private void FireDisplayColumnAffixEventsIfHit(DisplayRow<T> rowBoundDataObject, DisplayColumn displayColumn, DataGridViewCellMouseEventArgs e)
    {
        if (rowBoundDataObject == null || displayColumn == null)
        {
            return;
        }

        //Prefixes - left to right
        int accOffset = 0;
        foreach (var prefix in displayColumn.Prefixes)
        {
            bool isVisible = false;

            // A per-row OverrideIsVisible delegate takes precedence over the static IsVisible
            // flag.
            if (prefix.OverrideIsVisible != null)
            {
                isVisible =
                    prefix.Type != AffixType.StaticText &&
                    prefix.OverrideIsVisible(rowBoundDataObject, Rows[e.RowIndex].Cells[e.ColumnIndex]);
            }
            else
            {
                isVisible =
                    prefix.Type != AffixType.StaticText &&
                    prefix.IsVisible;
            }

            if (isVisible)
            {
                Size placeholderSize = new Size(prefix.PlaceHolderSize, Rows[e.RowIndex].Height);
                Rectangle paddedPlaceholder = new Rectangle(0, 0, Columns[e.ColumnIndex].Width, Rows[e.RowIndex].Height);
                // For example, prefix widths 16 and 20 give slots at x 0–15 and 16–35, since
                // Rectangle.Contains excludes the right edge.
                Rectangle placeholderTextRect = new Rectangle(paddedPlaceholder.X + accOffset, paddedPlaceholder.Y, placeholderSize.Width, placeholderSize.Height);

                if (placeholderTextRect.Contains(e.X, e.Y))
                {
                    CellAffixClickEventArgs args = new CellAffixClickEventArgs()
                    {
                        ColumnIndex = e.ColumnIndex,
                        RowIndex = e.RowIndex,
                        DataBoundRowItem = rowBoundDataObject
                    };

                    //raise event with args
                    prefix.RaiseCellMouseClickEvent(args);

                    // The first matching prefix ends the search, so no suffix is tested.
                    return;
                }
            }
            accOffset += prefix.PlaceHolderSize;
        }


        //Suffixes - right to left
        int suffixAccOffset = 0;
        foreach (var suffix in displayColumn.Suffixes.FastReverse())
        {
            bool isVisible = false;

            if (suffix.OverrideIsVisible != null)
            {
                isVisible =
                    suffix.Type != AffixType.StaticText &&
                    suffix.OverrideIsVisible(rowBoundDataObject, Rows[e.RowIndex].Cells[e.ColumnIndex]);
            }
            else
            {
                isVisible =
                    suffix.Type != AffixType.StaticText &&
                    suffix.IsVisible;
            }

            if (isVisible)
            {
                int columnWidth = Columns[e.ColumnIndex].Width;
                int rowHeight = Rows[e.RowIndex].Height;
                Size suffixSize = new Size(suffix.PlaceHolderSize, rowHeight);
                Rectangle totalCellSpace = new Rectangle(0, 0, columnWidth, rowHeight);
                // For example, with column width 100 and suffixes taken last-first with widths 18
                // and 12, the slots are x 82–99 and 70–81.
                Rectangle suffixTextRect = new Rectangle(totalCellSpace.X + columnWidth - suffix.PlaceHolderSize - suffixAccOffset, totalCellSpace.Y, suffixSize.Width, suffixSize.Height);

                if (suffixTextRect.Contains(e.X, e.Y))
                {
                    CellAffixClickEventArgs args = new()
                    {
                        ColumnIndex = e.ColumnIndex,
                        RowIndex = e.RowIndex,
                        DataBoundRowItem = rowBoundDataObject
                    };

                    //raise event with args
                    suffix.RaiseCellMouseClickEvent(args);
                }
            }
            // The suffix loop keeps scanning after a hit, though the slots do not overlap.
            suffixAccOffset += suffix.PlaceHolderSize;
        }
    }

    /// <summary>
    /// A click in the rightmost image-width pixels of an SWColumn header that has an Image invokes
    /// the column's header image action. e.X is header-relative, so a width of 120 and an image of
    /// 16 accept x from 104 to 120 inclusive.
    /// </summary>
    protected async override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
    {
        DataGridViewColumn dataGridViewColumn = Columns[e.ColumnIndex];

        DataGridView.HitTestInfo hit = HitTest(e.X, e.Y);

        Rectangle headerRect = base.GetCellDisplayRectangle(e.ColumnIndex, -1, true);
        int imageWidth = 0;
        bool hasImage = false;
        if ((Columns[e.ColumnIndex] as SWColumn)?.Image != null)
        {
            imageWidth = (Columns[e.ColumnIndex] as SWColumn).Image.Width;
            hasImage = true;
        }

        if (hasImage && e.X >= headerRect.Width - imageWidth && e.X <= headerRect.Width)
        {
            (dataGridViewColumn as SWColumn).ColumnHeaderImageClickAction?.Invoke(dataGridViewColumn);
            return;
        }
    }

    /// <summary>
    /// Builds the displayed value and style from the row's DisplayRow&lt;T&gt; and the
    /// DisplayColumn whose bound property name equals the column's DataPropertyName. Failures, such
    /// as a Tag of another type or two matching display columns in SingleOrDefault, are logged.
    /// </summary>
    protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
    {
        //Get DisplayColumn cell display format from DisplayColumn MemberInfo reference,
        //Get Object reference from DataPropertyName for current column (maintained from grouping)
        try
        {
            string headerText = Columns[e.ColumnIndex].HeaderText;
            string dataPropName = Columns[e.ColumnIndex].DataPropertyName;
            var rowBoundDataObject = (DisplayRow<T>)Rows[e.RowIndex].Tag;

            if (rowBoundDataObject == null)
            {
                base.OnCellFormatting(e);
                return;
            }

            //GroupColumn titlebar, single cell display grouped object title
            if (rowBoundDataObject.IsGroup && e.ColumnIndex == rowBoundDataObject.GroupDepth)
            {
                // Only the cell at the group's depth column gets the title text with its collapse
                // glyph; later branches may still replace e.Value.
                string sortGlyph = rowBoundDataObject.GroupIsCollapsed ? "⏵" : "⏷";
                object groupedByPropertyValue = rowBoundDataObject.GetValue(rowBoundDataObject.GroupedOn);
                e.Value = $"{sortGlyph} {rowBoundDataObject.GroupName}: {groupedByPropertyValue}";
            }

            DisplayColumn displayColumn = DisplayColumns.SingleOrDefault(x => x.DataBoundProperty.Name == dataPropName);

            if (displayColumn == null)
            {
                base.OnCellFormatting(e);
                return;
            }

            object cellValue = rowBoundDataObject.GetValue(displayColumn.DataBoundProperty);

            // A null value in a typed cell becomes the type's default instance, for example 0 for
            // int. Types that cannot be created this way stay null.
            if (cellValue == null && Rows[e.RowIndex].Cells[e.ColumnIndex].ValueType != typeof(object))
            {
                try
                {
                    cellValue = Activator.CreateInstance(Rows[e.RowIndex].Cells[e.ColumnIndex].ValueType);
                }
                catch (Exception)
                {
                }

            }

            // A column without a DisplayColumn Tag returns here without the base formatting call.
            if (Columns[e.ColumnIndex].Tag is not DisplayColumn dgvColumn)
            {
                return;
            }

            if (rowBoundDataObject.IsGroup && DisplaySettings.BoldAggregateValues)
            {
                // The bold font goes onto a copied style, so the style object the event supplied
                // is not altered.
                e.CellStyle = new DataGridViewCellStyle(e.CellStyle)
                {
                    Font = new Font(e.CellStyle.Font.FontFamily, e.CellStyle.Font.Size, FontStyle.Bold)
                };
            }

            // Value precedence runs in order: privacy text, then blank for zero, then blank for
            // listed enums, then the custom formatter, then the raw value. Image columns keep the
            // grid's own value when nothing earlier applies.
            if (dgvColumn.HideInPrivacyMode && UserSettings.Instance.PrivacyMode)
            {
                e.Value = dgvColumn.PrivacyModeReplacementText;
            }
            else if (cellValue != null && decimal.TryParse(cellValue.ToString(), out decimal d) && d == 0 && dgvColumn.DisplayZeroValuesAsBlank)
            {
                e.Value = null;
            }
            else if (cellValue is Enum && dgvColumn.DisplayEnumValuesAsBlank.Contains(cellValue))
            {
                e.Value = null;
            }
            else if (dgvColumn.FormatCellValueText != null)
            {
                e.Value = dgvColumn.FormatCellValueText(rowBoundDataObject, e.Value, cellValue, dgvColumn.FormatCellValueSelectedOption);
            }
            else if (dgvColumn.DataGridViewColumnType != DataGridViewColumnType.DataGridViewImageColumn)
            {
                e.Value = cellValue;
            }

            // A null image value is passed to the base unchanged, skipping conditional styles and
            // value formatting.
            if (cellValue == null && dgvColumn.DataGridViewColumnType == DataGridViewColumnType.DataGridViewImageColumn)
            {
                base.OnCellFormatting(e);
                return;
            }

            // Group rows use the group style delegate when one is set; otherwise they fall back to
            // the regular conditional style like any other row.
            if (rowBoundDataObject.IsGroup && dgvColumn.ConditionalGroupRowCellStyle != null)
            {
                e.CellStyle = dgvColumn.ConditionalGroupRowCellStyle(rowBoundDataObject.Row, e.Value, e.CellStyle);
            }
            else if (dgvColumn.ConditionalCellStyle != null)
            {
                e.CellStyle = dgvColumn.ConditionalCellStyle(rowBoundDataObject.Row, e.Value, e.CellStyle);
            }

            // Named formatting is applied last, to whatever value the branches above produced.
            if (dgvColumn.ColumnFormatting_SelectedFormat != CellFormatType.x_None)
            {
                e.Value = Forms.Utils.FormatValue(e.Value, dgvColumn.ColumnFormatting_SelectedFormat);
            }

            base.OnCellFormatting(e);
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, nameof(OnCellFormatting));
        }
    }
}
