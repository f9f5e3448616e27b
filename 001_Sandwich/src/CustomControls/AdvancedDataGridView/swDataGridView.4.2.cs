/*
 * Custom painting and mouse hit-testing for a generic grid whose rows carry DisplayRow<T> tags and
 * whose columns carry DisplayColumn tags, with the leading columns used as group-by indentation
 * columns. OnCellPainting draws column headers (hover highlight, gear icon, sort glyph, drag-drop
 * insertion lines) and body cells (group indentation fill, then default content with prefixes and
 * suffixes on top). OnRowPostPaint then draws each group row's title and stores its
 * GroupTitleRectangle, which later cell paints use to blank covered cells and CollapseGlyphHit
 * uses for hit testing. Several overrides copy grid changes (selection, width, display order,
 * visibility) back into the DisplayRow and DisplayColumn objects. Shared state includes
 * _groupByColumns, _hoverColumnDisplayIndex, _dropDisplayIndex, _left, _mouseInCell and
 * _displayMemoryTable.
 */
using MITEVEX.Engine.Logging;
using Sandwich.Theming;
using Sandwich.Core.Entity.Audit;
using Sandwich.Core.Security;
using Sandwich.Properties;
using ConcurrentCollections;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public partial class swDataGridView<T> : DataGridView, IswDataGridView
       where T : IDisplayObject, IAggregator<T>, new()
    {
        #region EventHandlers

        /// <summary>
        /// Paints every cell itself and sets Handled so the grid skips its default drawing; any
        /// exception is logged and swallowed, and if it happens before Handled is set the grid
        /// paints the cell normally.
        /// </summary>
        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            // The wrapper carries the event args plus a scratch rectangle (rect) reused for the
            // header separator and drop-indicator geometry.
            var bgw = new bgw()
            {
                e = e
            };
            try
            {
                var mouseOverValueColumn = false;
                // Hover colouring applies only when the cell has a formatted value, its column is
                // a DisplayColumn with UseMouseOverFormatting, and it is the cell recorded in
                // _mouseInCell; the flag also decides the grouped-row background further down.
                if ((bgw.e.FormattedValue ?? "") != "")
                {
                    var dataColumn = Columns[bgw.e.ColumnIndex].Tag as DisplayColumn;
                    if (dataColumn != null && dataColumn.UseMouseOverFormatting)
                    {
                        if (_mouseInCell != null && bgw.e.RowIndex == _mouseInCell.RowIndex && bgw.e.ColumnIndex == _mouseInCell.ColumnIndex)
                        {
                            bgw.e.CellStyle.BackColor = ThemeColors.DGV_CellSelectionBackColor;
                            bgw.e.CellStyle.SelectionBackColor = ThemeColors.DGV_CellSelectionBackColor;
                            mouseOverValueColumn = true;
                        }
                    }
                }


                // paint background
                bgw.e.PaintBackground(bgw.e.CellBounds, (bgw.e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected);

                // Row-header cells get only the background; Handled stays false so the grid then
                // draws its own row-header content.
                if (bgw.e.ColumnIndex == -1)
                {
                    return;
                }

                // Column header path: every branch below ends by setting Handled or returning
                // early for untagged headers.
                if (bgw.e.RowIndex == -1)
                {
                    // Headers without a DisplayColumn tag keep default painting.
                    if (Columns[bgw.e.ColumnIndex].Tag is not DisplayColumn headerDisplayColumn) return;

                    var headerText = Columns[bgw.e.ColumnIndex].HeaderText;
                    var font = ColumnHeadersDefaultCellStyle.Font;
                    var color = ColumnHeadersDefaultCellStyle.ForeColor;
                    // SortByIndex of -1 means the column is not part of the sort.
                    var sortColumn = headerDisplayColumn.SortByIndex != -1;

                    // fill cell selction color only for column header
                    var flag = _hoverColumnDisplayIndex == Columns[bgw.e.ColumnIndex].DisplayIndex;
                    // Space on the right is reserved for the sort glyph only on sorted columns,
                    // and for the gear block only on the hovered header when the full context menu
                    // is in use.
                    var glyphWidth = sortColumn ? _sortGlyphWidth : 0;
                    var iconBlockSize = flag && !UseMinimalContextMenu ? _imageBlockWidth : 0;

                    // Text area is the cell minus padding on both sides and the reserved blocks;
                    // e.g. X=100, width 150, padding 4, gear 20, glyph 12 gives X=104, width
                    // 150-8-20-12=110.
                    var headerArea = new Rectangle(bgw.e.CellBounds.X + _leftRightPadding, bgw.e.CellBounds.Y,
                                                 bgw.e.CellBounds.Width - (_leftRightPadding * 2) - iconBlockSize - glyphWidth, bgw.e.CellBounds.Height);

                    // Only the hovered header gets the highlight and gear; while a column is being
                    // dragged the highlight uses the drag colour instead of the selection colour.
                    if (flag && !UseMinimalContextMenu)
                    {
                        // background highlight
                        var bhBrush = new SolidBrush(_draggedDisplayIndex == -1 ? DisplaySettings.SelectionColor : DisplaySettings.ColumnHeaderDragColor);
                        // Shrinking by one pixel keeps the right and bottom edge pixels unfilled.
                        var selctionRect = bgw.e.CellBounds;
                        selctionRect.Width -= 1;
                        selctionRect.Height -= 1;
                        bgw.e.Graphics.FillRectangle(bhBrush, selctionRect);

                        // paint gear icon
                        var setupActionColor = _highlightImage ? ThemeColors.DGV_EditColumnGearHover : ThemeColors.DGV_EditColumnGear;
                        // The gear bitmap is recoloured on each paint, using the hover colour
                        // while _highlightImage is set.
                        var image = ThemeIcons.ChangeColor(Resources.gear, setupActionColor);
                        // Centres the image inside the gear block at the right edge, inside the
                        // padding; with X=100, width 150, image 16, block 20, padding 4 the image
                        // starts at 250-18-4=228, centred in 226..246.
                        var gearRect = new Rectangle(bgw.e.CellBounds.X + bgw.e.CellBounds.Width - (image.Width + ((iconBlockSize - image.Width) / 2)) - _leftRightPadding,
                                                     bgw.e.CellBounds.Y + ((bgw.e.CellBounds.Height - image.Height) / 2), image.Width, image.Height);
                        bgw.e.Graphics.DrawImage(image, gearRect);
                    }
                    else
                    {
                        // Headers that are not hovered are repainted unselected over the clip
                        // area.
                        bgw.e.PaintBackground(bgw.e.ClipBounds, false);
                    }

                    // Width is clamped to the measured text so the sort glyph sits right after the
                    // text, not at the far end of the area; e.g. text 60 wide in a 110 area leaves
                    // width 60.
                    var size = TextRenderer.MeasureText(headerText, font, headerArea.Size, TextFormatFlags.NoPrefix);
                    var mWidth = Math.Min(size.Width, headerArea.Width);
                    headerArea.Width = mWidth;

                    var title = new SolidBrush(color);
                    // HideColumnHeader suppresses only the text; the glyph, separators and drop
                    // indicator are still drawn.
                    if (!headerDisplayColumn.HideColumnHeader)
                        TextRenderer.DrawText(bgw.e.Graphics, headerText, font, headerArea, color, TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);

                    if (sortColumn)
                    {
                        // With SortOrder None the glyph stays empty but its space stays reserved.
                        var glyph = "";
                        if (headerDisplayColumn.SortOrder == SortOrder.Ascending)
                        {
                            glyph = "▲";
                        }
                        else if (headerDisplayColumn.SortOrder == SortOrder.Descending)
                        {
                            glyph = "▼";
                        }

                        // The glyph box starts where the clamped text area ends.
                        var gRect = new Rectangle(headerArea.X + headerArea.Width, bgw.e.CellBounds.Y, glyphWidth, bgw.e.CellBounds.Height);
                        TextRenderer.DrawText(bgw.e.Graphics, glyph, new Font("Segoe UI Symbol", 7), gRect, ThemeColors.DGV_SortColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
                    }

                    // Widening one pixel to the left puts the left separator on the boundary
                    // shared with the previous column.
                    bgw.rect = bgw.e.CellBounds;
                    bgw.rect = new Rectangle(bgw.rect.X - 1, bgw.rect.Y, bgw.rect.Width + 1, bgw.rect.Height);
                    // While any header is hovered, every header draws dashed lines on both edges,
                    // not only the hovered one.
                    if (_hoverColumnDisplayIndex != -1)
                    {
                        var dash = new[] { 5f, 2f };
                        var seperatorPen = new Pen(ThemeColors.DGV_HeaderSeparatorHoverColor);
                        seperatorPen.DashPattern = dash;

                        bgw.e.Graphics.DrawLine(seperatorPen, bgw.rect.X, bgw.rect.Y, bgw.rect.X, bgw.rect.Bottom);
                        bgw.e.Graphics.DrawLine(seperatorPen, bgw.rect.Right, bgw.rect.Y, bgw.rect.Right, bgw.rect.Bottom);
                    }

                    // Is there a drag drop? If not, we are done...
                    if (_dropDisplayIndex == -1)
                    {
                        // No drop target is active, so header painting is complete.
                        bgw.e.Handled = true;
                        return;
                    }

                    // We are dragging, but what edge?
                    bgw.rect = bgw.e.CellBounds;
                    // Drop indicator uses the cell bounds shrunk so the right-edge line stays
                    // inside the cell.
                    bgw.rect.Width -= 2;
                    bgw.rect.Height -= 1;

                    // Maps display position to column so neighbours can be found by display order
                    // rather than by collection index.
                    var displayOrder = new Dictionary<int, DataGridViewColumn>();
                    foreach (DataGridViewColumn column in Columns)
                    {
                        displayOrder.Add(column.DisplayIndex, column);
                    }

                    var priorColumnIndex = -1;
                    // Finds the nearest displayed column before the drop position, skipping
                    // columns that are scrolled out or hidden.
                    for (int i = _dropDisplayIndex - 1; i >= 0; i--)
                    {
                        if (displayOrder[i].Displayed)
                        {
                            priorColumnIndex = displayOrder[i].DisplayIndex;
                            break;
                        }
                    }

                    var followingColumnIndex = -1;
                    // Same search to the right of the drop position.
                    for (int i = _dropDisplayIndex + 1; i < displayOrder.Count; i++)
                    {
                        if (displayOrder[i].Displayed)
                        {
                            followingColumnIndex = displayOrder[i].DisplayIndex;
                            break;
                        }
                    }

                    // The insertion line is drawn on both sides of the boundary: e.g. dropping
                    // left of display index 3 draws column 3's left edge and the prior displayed
                    // column's right edge, so it reads as one mark.
                    var index = Columns[bgw.e.ColumnIndex].DisplayIndex;
                    var highlightPen = new Pen(DisplaySettings.ColumnHeaderDragColor);
                    if (index == _dropDisplayIndex)
                    {
                        if (_left)
                            bgw.e.Graphics.DrawLine(highlightPen, bgw.rect.X, bgw.rect.Y, bgw.rect.X, bgw.rect.Bottom);
                        else
                            bgw.e.Graphics.DrawLine(highlightPen, bgw.rect.Right, bgw.rect.Y, bgw.rect.Right, bgw.rect.Bottom);
                    }
                    else if (index == priorColumnIndex && _left)
                        bgw.e.Graphics.DrawLine(highlightPen, bgw.rect.Right, bgw.rect.Y, bgw.rect.Right, bgw.rect.Bottom);
                    else if (index == followingColumnIndex && !_left)
                        bgw.e.Graphics.DrawLine(highlightPen, bgw.rect.X, bgw.rect.Y, bgw.rect.X, bgw.rect.Bottom);

                    // Header done after the drop indicator.
                    bgw.e.Handled = true;
                    return;
                }


                // Body cells need a DisplayRow<T> tag; untagged rows keep default painting.
                var dataRow = (Rows[bgw.e.RowIndex].Tag as DisplayRow<T>);
                if (dataRow == null)
                {
                    return;
                }

                //need to fill in the left portion of the cell portion of the grouped rows

                if (_groupByColumns.Count > 0)
                {
                    // Group rows fill only the indentation columns before their own depth, data
                    // rows fill all of them; with two group columns, a depth-1 group row fills
                    // column 0 and a data row fills columns 0 and 1.
                    var groupDepth = dataRow.IsGroup ? dataRow.GroupDepth : _groupByColumns.Count;
                    Color backColor = dataRow.IsGroup ? DisplaySettings.GroupColor : DisplaySettings.GroupDataColor;

                    // Background priority: edit colour, then indentation group colour, then hover
                    // colour, then selection colour, else the group or data default.
                    if (bgw.e.RowIndex != -1 && bgw.e.CellStyle.SelectionBackColor == ThemeColors.DGV_CellEditBackColor)
                    {
                        backColor = bgw.e.CellStyle.SelectionBackColor;
                    }
                    else if (bgw.e.ColumnIndex < groupDepth)
                    {
                        backColor = DisplaySettings.GroupColor;
                    }
                    else if (mouseOverValueColumn)
                    {
                        backColor = DisplaySettings.ActionCellMouseOverBackColor;
                    }
                    else
                    {
                        backColor = (bgw.e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected ? DisplaySettings.SelectionColor : backColor;
                    }

                    // The fill covers the whole cell so the later default content paint lands on
                    // this colour.
                    bgw.e.Graphics.FillRectangle(new SolidBrush(backColor), bgw.e.CellBounds);
                    // A vertical separator closes the right edge of each indentation column.
                    if (DisplaySettings.ShowVerticleLines && bgw.e.ColumnIndex < groupDepth)
                    {
                        bgw.e.Graphics.DrawLine(new Pen(DisplaySettings.SeperatorColor), new Point(bgw.e.CellBounds.Right - 1, bgw.e.CellBounds.Top), new Point(bgw.e.CellBounds.Right - 1, bgw.e.CellBounds.Bottom));
                    }
                }

                // Columns without a DisplayColumn tag get single side borders and no content.
                var displayColumn = Columns[bgw.e.ColumnIndex].Tag as DisplayColumn;
                if (displayColumn == null)
                {
                    // Returning with Handled set leaves only the fill painted above.
                    bgw.e.AdvancedBorderStyle.Left = DataGridViewAdvancedCellBorderStyle.Single;
                    bgw.e.AdvancedBorderStyle.Right = DataGridViewAdvancedCellBorderStyle.Single;
                    bgw.e.Handled = true;
                    return;
                }

                // Group rows draw their title across cells in OnRowPostPaint, so cells under the
                // title are left blank here.
                if (dataRow.IsGroup)
                {
                    var handled = false;
                    // A cell whose left edge starts before the title's right edge is under the
                    // title, using the rectangle stored by the last OnRowPostPaint.
                    if (bgw.e.CellBounds.X < (dataRow.GroupTitleRectangle.X + dataRow.GroupTitleRectangle.Width))
                    {
                        bgw.e.AdvancedBorderStyle.Left = DataGridViewAdvancedCellBorderStyle.Single;
                        bgw.e.AdvancedBorderStyle.Right = DataGridViewAdvancedCellBorderStyle.Single;
                        handled = true;
                    }

                    // Tagging the cell style "blank" lets OnRowPostPaint skip invalidating these
                    // cells; columns with HideOnGroupedRows are blanked the same way.
                    if (handled || displayColumn.HideOnGroupedRows)
                    {
                        Rows[bgw.e.RowIndex].Cells[bgw.e.ColumnIndex].Style.Tag = "blank";
                        bgw.e.Handled = true;
                        return;
                    }
                }

                // Default content is painted first so prefixes and suffixes can draw over it.
                bgw.e.PaintContent(bgw.e.ClipBounds);

                // Prefixes run before suffixes, each drawing over the default content.
                HandlePrefixCellFormatting(bgw.e, displayColumn, dataRow);
                HandleSuffexCellFormatting(bgw.e, displayColumn, dataRow);

                // Cells in the edit colour get an outline shifted one pixel up and left.
                if (bgw.e.RowIndex != -1 && bgw.e.CellStyle.SelectionBackColor == ThemeColors.DGV_CellEditBackColor)
                {
                    var rect = bgw.e.CellBounds;
                    rect.X--;
                    rect.Y--;
                    bgw.e.Graphics.DrawRectangle(new Pen(ThemeColors.NVC_PaddingFillColor), rect);
                }

                // Marks the cell as fully painted.
                bgw.e.Handled = true;
            }
            catch (Exception ex)
            {
                // Paint errors are only logged.
                Loggers.Instance?.LoggerSync?.Error(ex, $"OnCellPainting");
            }

        }

        /// <summary>
        /// Mirrors grid selection into DisplayRow.Selected; base runs first so subscribers are
        /// always notified, and mirroring is skipped when user selection is off or while selection
        /// is set programmatically during value lookup or a refresh.
        /// </summary>
        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            if (!AllowUserSelection)
            {
                return;
            }

            if (_ignoreSelectionChangedDueToCellValueNeededSettingSelection)
            {
                return;
            }

            if (_ignoreSelectionChangedDueToGridRefresh)
            {
                return;
            }

            // Every row in the memory table is cleared under its lock before the current selection
            // is re-marked, so rows no longer selected end up false.
            lock (_displayMemoryTableLockObject)
            {
                foreach (var row in _displayMemoryTable)
                {
                    row.Selected = false;
                }
            }

            // Only rows whose Tag is a DisplayRow<T> are marked.
            foreach (DataGridViewRow selectedRow in SelectedRows)
            {
                if (selectedRow.Tag != null)
                {
                    var dataRow = selectedRow.Tag as DisplayRow<T>;
                    if (dataRow != null)
                    {
                        dataRow.Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Draws the group title (collapse glyph, prefix images, group value, optional count badge)
        /// over a group row after its cells are painted.
        /// </summary>
        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            DisplayRow<T> dataRow = null;
            try
            {
                base.OnRowPostPaint(e);
                if (e.RowIndex == -1)
                {
                    return;//no group rows on column header rows
                }

                // A direct cast, so a Tag of another type throws and is logged by the catch.
                dataRow = (DisplayRow<T>)Rows[e.RowIndex].Tag;
                if (dataRow == null)
                {
                    return;
                }

                if (!dataRow.IsGroup)
                {
                    return;
                }

                if (_groupByColumns.Count == 0)
                {
                    return;
                }

                // get the bounding rectangle of the row
                var rect = e.RowBounds;
                // Single needs exactly one DisplayColumn matching this depth's group-by property;
                // otherwise it throws and the catch skips the title.
                var displayColumn = DisplayColumns.Single(x => x.DataBoundProperty.Name == _groupByColumns[dataRow.GroupDepth].DataBoundProperty.Name);
                // Left offset is the row header width plus the widths of the indentation columns
                // before this depth; e.g. headers 40 and depth 1 with column 0 at 20 gives 60.
                var leftHandWidth = RowHeadersVisible ? RowHeadersWidth : 0;
                var depth = dataRow.IsGroup ? dataRow.GroupDepth : _groupByColumns.Count;
                for (int i = 0; i < depth; i++)
                {
                    leftHandWidth += Columns[i].Width;
                }

                if (!dataRow.IsGroup)
                {
                    return;
                }

                // An expanded group at the deepest level gets a bottom line starting past its own
                // indentation column.
                if (DisplaySettings.ShowVerticleLines && DisplaySettings.ShowHorizontalLines
                    && dataRow.GroupDepth == _groupByColumns.Count - 1 && !dataRow.GroupIsCollapsed)
                {
                    e.Graphics.DrawLine(new Pen(DisplaySettings.SeperatorColor),
                        rect.X + leftHandWidth + Columns[dataRow.GroupDepth].Width - 1,
                            rect.Y + rect.Height - 1, rect.X + rect.Width, rect.Y + rect.Height - 1);
                }

                // With vertical lines on, the top line starts after the indentation so indentation
                // columns look continuous.
                if (DisplaySettings.ShowHorizontalLines)
                {
                    var start = DisplaySettings.ShowVerticleLines ? rect.X + leftHandWidth : rect.X;
                    e.Graphics.DrawLine(new Pen(DisplaySettings.SeperatorColor), start, rect.Y, rect.X + rect.Width, rect.Y);
                }

                //draw a arrow down/of curt for expanded/collapsed
                var glyph = dataRow.GroupIsCollapsed ? "⏵" : "⏷";

                // Blank group values are shown as "Other".
                var value = $"{dataRow.GetValue(dataRow.GroupedOn)}";
                if (string.IsNullOrWhiteSpace(value))
                {
                    value = "Other";
                }

                // Text colour follows selection unless the pointer is over the collapse glyph.
                var selected = (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected;
                var font = new Font("Segoe UI", 9, FontStyle.Bold);
                var brush = dataRow.CollapseGlyphHover ? new SolidBrush(ThemeColors.DGV_CollapeGlyphHoverColor) :
                    new SolidBrush(selected ? DefaultCellStyle.SelectionForeColor : DefaultCellStyle.ForeColor);

                // The glyph box is _groupedColumnWidth wide at the left offset, with value text
                // following it.
                var size = TextRenderer.MeasureText(value, font);
                var updatedCellRectangle = new Rectangle(leftHandWidth, rect.Y, _groupedColumnWidth, rect.Height);

                TextRenderer.DrawText(e.Graphics, glyph, font, updatedCellRectangle, brush.Color, TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
                var imageBlockSize = 0;
                // Visible image prefixes of the grouped column are drawn to the right of the glyph
                // box, and their widths add to imageBlockSize so the text moves right.
                foreach (var prefix in displayColumn.Prefixes)
                {
                    Image prefixImage = null;
                    if (prefix.IsVisible && prefix.Type == DisplayColumnAffixType.Image)
                    {
                        var imageSource = dataRow.GetValue(prefix.ValueProperty);
                        if (imageSource != null)
                        {
                            prefixImage = prefix.GetImageMethod(imageSource);
                        }
                    }

                    var dest = new Rectangle();
                    if (prefixImage != null)
                    {
                        dest.X = updatedCellRectangle.X + updatedCellRectangle.Width + 2;
                        dest.Y = rect.Y + (rect.Height - prefixImage.Height) / 2;
                        dest.Width = prefixImage.Width;
                        dest.Height = prefixImage.Height;
                        imageBlockSize += prefixImage.Width;
                        e.Graphics.DrawImage(prefixImage, dest);
                    }
                }

                // Text box is exactly the measured text width.
                var txtRectangle = new Rectangle(updatedCellRectangle.X + updatedCellRectangle.Width + imageBlockSize, rect.Y, size.Width, rect.Height);
                TextRenderer.DrawText(e.Graphics, value, font, txtRectangle, brush.Color, TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);

                //now report the group title rectangle to be used for hit testing
                var groupTitleRect = new Rectangle(updatedCellRectangle.X, updatedCellRectangle.Y, updatedCellRectangle.Width + imageBlockSize + txtRectangle.Width, rect.Height);
                // Stored for hit testing in CollapseGlyphHit and for blanking cells in
                // OnCellPainting.
                dataRow.GroupTitleRectangle = groupTitleRect;
                // The badge shows how many entries FlattenCollection returns for the group and is
                // drawn as a pill: a 12-pixel rectangle with a 12-pixel circle at each end.
                if (DisplaySettings.ShowGroupCount)
                {
                    var countFont = new Font(font.FontFamily, 7.5f);
                    var countText = $"{dataRow.FlattenCollection(dataRow.Groups, false).Count}";
                    var cSize = TextRenderer.MeasureText(countText, countFont).Width;
                    e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    var cRect = new Rectangle(groupTitleRect.X + groupTitleRect.Width + 7, rect.Y, 30, rect.Height);
                    // Pill body starts 5 pixels into a 30-pixel slot placed 7 pixels after the
                    // title, as wide as the count text.
                    var rrect = new Rectangle(cRect.X + 5, cRect.Y + (cRect.Height - 10) / 2, cSize, 12);
                    using (var backgroundFill = new SolidBrush(ThemeColors.DGV_SeparatorColor))
                    {
                        e.Graphics.FillEllipse(backgroundFill, new Rectangle(rrect.X - rrect.Height / 2, rrect.Y, 12, 12));
                        e.Graphics.FillEllipse(backgroundFill, new Rectangle(rrect.X + rrect.Width - rrect.Height / 2, rrect.Y, 12, 12));
                        e.Graphics.FillRectangle(backgroundFill, rrect);
                    }
                    TextRenderer.DrawText(e.Graphics, countText, countFont, rrect, DisplaySettings.ForeColor, TextFormatFlags.NoPadding | TextFormatFlags.HorizontalCenter);
                    e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
                    // The stored title rectangle grows by the 30-pixel badge slot so the badge is
                    // part of the hit area.
                    dataRow.GroupTitleRectangle = new Rectangle(groupTitleRect.X, groupTitleRect.Y, groupTitleRect.Width + cRect.Width, groupTitleRect.Height);
                }

                //determine if the parts of the row that are to the right of the grouped column that don't have highlighted
                //backgrounds are invalidated
                foreach (DataGridViewCell cell in Rows[e.RowIndex].Cells)
                {
                    // Cells right of the indentation columns that overlap the title and are not
                    // tagged blank are invalidated so they repaint.
                    var pRect = GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, true);
                    if (cell.Style.Tag != "blank" && pRect.IntersectsWith(groupTitleRect) && cell.OwningColumn.DisplayIndex >= _groupByColumns.Count)
                    {
                        InvalidateCell(cell);
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, $"OnRowPostPaint");
            }
        }

        /// <summary>
        /// Horizontal scroll invalidates every group row, since their titles are drawn in
        /// post-paint; DoEvents then processes pending messages so the repaint happens during the
        /// scroll.
        /// </summary>
        protected override void OnScroll(ScrollEventArgs e)
        {
            try
            {
                base.OnScroll(e);
                if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
                {
                    foreach (DataGridViewRow row in Rows)
                    {
                        if (row.Tag != null)
                        {
                            var dataRow = row.Tag as DisplayRow<T>;
                            if (dataRow != null)
                            {
                                if (dataRow.IsGroup)
                                {
                                    InvalidateRow(row.Index);
                                }
                            }
                        }
                    }
                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, $"OnScroll");
            }
        }
        /// <summary>
        /// Any width change repaints the whole grid, since group titles and indentation offsets
        /// depend on column widths, and the new width is stored on the DisplayColumn.
        /// </summary>
        protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs e)
        {
            try
            {
                base.OnColumnWidthChanged(e);
                Invalidate();

                var displayColumn = e.Column?.Tag as DisplayColumn;
                if (displayColumn != null)
                {
                    displayColumn.ColumnWidth = e.Column.Width;
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, $"OnColumnWidthChanged");
            }
        }

        /// <summary>
        /// Display order is copied back as a position excluding the group columns; e.g. two group
        /// columns and display index 5 give ColumnIndex 3.
        /// </summary>
        protected override void OnColumnDisplayIndexChanged(DataGridViewColumnEventArgs e)
        {
            try
            {
                base.OnColumnDisplayIndexChanged(e);
                // Skipped while display indexes are being applied from the DisplayColumns, so
                // those changes are not written back.
                if (_updatingDisplayIndexFromDisplayColumns)
                {
                    return;
                }

                if (e.Column.Tag == null || e.Column.Tag is not DisplayColumn)
                {
                    return;
                }

                (e.Column.Tag as DisplayColumn).ColumnIndex = e.Column.DisplayIndex - _groupByColumns.Count;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, $"OnColumnDisplayIndexChanged");
            }
        }

        /// <summary>
        /// Copies grid visibility into the DisplayColumn matched by property name.
        /// </summary>
        protected override void OnColumnStateChanged(DataGridViewColumnStateChangedEventArgs e)
        {
            try
            {
                base.OnColumnStateChanged(e);
                if (e.StateChanged == DataGridViewElementStates.Visible)
                {
                    var displayColumn = DisplayColumns.SingleOrDefault(x => x.DataBoundProperty.Name == e.Column.DataPropertyName);
                    if (displayColumn != null)
                    {
                        // While HideGroupedColumns is set, any hide of a column whose
                        // DisplayColumn is visible leaves IsVisible true.
                        if (!e.Column.Visible && displayColumn.IsVisible && DisplaySettings.HideGroupedColumns)
                        {
                            return;
                        }

                        displayColumn.IsVisible = e.Column.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, $"OnColumnStateChanged");
            }
        }

        /// <summary>
        /// For group-by columns that are not sorted, tests the mouse against an 18x18 box centred
        /// in the first 20 pixels of the cell; for group rows it tests the cursor against the
        /// stored group title rectangle instead.
        /// </summary>
        private bool CollapseGlyphHit(DataGridViewCellMouseEventArgs e)
        {
            var rowHeight = e.RowIndex == -1 ? ColumnHeadersHeight : Rows[e.RowIndex].Height;
            var setupActionWidth = 20;
            var setupActionImageSize = new Size(18, 18);

            // Coordinates are cell-relative, matching e.X and e.Y; e.g. row height 24 puts the box
            // at (1,3,18,18).
            var headerRect = new Rectangle(0, 0, Columns[e.ColumnIndex].Width, rowHeight);
            var setupActionImageRect = new Rectangle(headerRect.X + ((setupActionWidth - setupActionImageSize.Width) / 2),
                                     headerRect.Y + ((headerRect.Height - setupActionImageSize.Height) / 2),
                                     setupActionImageSize.Width, setupActionImageSize.Height);
            // SingleOrDefault throws if more than one sort column has this property name.
            var sortColumn = _sortByColumns.SingleOrDefault(x => x.DataBoundProperty.Name == Columns[e.ColumnIndex].DataPropertyName);
            if (sortColumn == null && _groupByColumns.Count > e.ColumnIndex)
            {
                return setupActionImageRect.Contains(e.X, e.Y);
            }
            if (e.RowIndex == -1)
            {
                return false;

            }
            var row = Rows[e.RowIndex].Tag as DisplayRow<T>;
            if (row == null || !row.IsGroup)
            {
                return false;
            }

            // The title rectangle is in client coordinates, so the cursor is converted rather than
            // using the cell-relative e.X and e.Y.
            var point = PointToClient(Cursor.Position);
            setupActionImageRect = row.GroupTitleRectangle;
            return setupActionImageRect.Contains(point);
        }

        /// <summary>
        /// Tests the mouse against the gear block at the right of the cell, inside the padding;
        /// e.g. width 150, padding 4, block 20, height 30 gives (126,5,20,20).
        /// </summary>
        private bool SettingImageHit(DataGridViewCellMouseEventArgs e)
        {
            if (UseMinimalContextMenu)
            {
                return false;
            }

            var rowHeight = e.RowIndex == -1 ? ColumnHeadersHeight : Rows[e.RowIndex].Height;
            var leftRightPadding = _leftRightPadding;
            var setupActionWidth = _imageBlockWidth;
            var setupActionImageSize = new Size(setupActionWidth, setupActionWidth);

            var headerRect = new Rectangle(0, 0, Columns[e.ColumnIndex].Width, rowHeight);
            var setupActionImageRect = new Rectangle(headerRect.Width - leftRightPadding - setupActionImageSize.Width,
                                         headerRect.Y + ((headerRect.Height - setupActionImageSize.Height) / 2),
                                         setupActionImageSize.Width, setupActionImageSize.Height);
            return setupActionImageRect.Contains(e.X, e.Y);
        }

        /// <summary>
        /// Draws a column's prefixes left to right over the cell, with currentImageBlockSize
        /// tracking the x offset each prefix advances.
        /// </summary>
        private void HandlePrefixCellFormatting(DataGridViewCellPaintingEventArgs e, DisplayColumn displayColumn, DisplayRow<T> dataRow)
        {
            if (dataRow == null)
            {
                return;
            }

            var currentImageBlockSize = 0;
            foreach (var prefix in displayColumn.Prefixes)
            {
                // A prefix is hidden when its value is blank and HideForBlankValues is set, when
                // it has no override and IsVisible is false, or when its OverrideIsVisible
                // callback returns false.
                var shouldNotBeVisible = prefix.HideForBlankValues && ((e.FormattedValue?.ToString() ?? "") == "");
                shouldNotBeVisible = shouldNotBeVisible || (prefix.OverrideIsVisible == null && !prefix.IsVisible);
                shouldNotBeVisible = shouldNotBeVisible || (prefix.OverrideIsVisible != null && !prefix.OverrideIsVisible(dataRow, Rows[e.RowIndex].Cells[e.ColumnIndex]));
                // Placeholder space is reserved only when IsVisible is false; a visible prefix
                // hidden by a blank value or an override reserves nothing.
                if (!prefix.IsVisible && shouldNotBeVisible)
                {
                    currentImageBlockSize += prefix.PlaceHolderSize;
                }

                if (!shouldNotBeVisible && prefix.Type != DisplayColumnAffixType.None)
                {
                    // On group rows only prefixes with DisplayOnGroupedRows are drawn.
                    if (!dataRow.IsGroup || prefix.DisplayOnGroupedRows)
                    {
                        if (prefix.Type == DisplayColumnAffixType.Text)
                        {
                            // A ValueProperty takes precedence over the fixed TextValue.
                            var txt = prefix.TextValue;
                            if (prefix.ValueProperty != null)
                            {
                                txt = dataRow.GetValue(prefix.ValueProperty).ToString();
                            }

                            if (txt != null)
                            {
                                // Default is dim gray in the cell font; a TextFontColour callback
                                // can supply both per row and cell.
                                var mouseOverStyle = new ThemeDGV.FontColour() { Colour = Color.DimGray, Font = e.CellStyle.Font };
                                if (prefix.TextFontColour != null)
                                {
                                    mouseOverStyle = prefix.TextFontColour(dataRow, e.FormattedValue, Rows[e.RowIndex].Cells[e.ColumnIndex], e.CellStyle);
                                }

                                // Text gets a PlaceHolderSize-wide box at the current offset,
                                // filled with the cell background first so default content
                                // underneath is covered.
                                var txtRect = new Rectangle(e.CellBounds.Location.X + currentImageBlockSize, e.CellBounds.Location.Y, e.CellBounds.Size.Width, e.CellBounds.Size.Height);
                                txtRect.Width = prefix.PlaceHolderSize;
                                currentImageBlockSize += prefix.PlaceHolderSize;
                                var backgroundColor = Rows[e.RowIndex].Cells[e.ColumnIndex].Selected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor;

                                e.Graphics.FillRectangle(new SolidBrush(backgroundColor), txtRect);
                                TextRenderer.DrawText(e.Graphics, txt, mouseOverStyle.Font, txtRect, mouseOverStyle.Colour, TextFormatFlags.NoPadding | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
                                e.Handled = true;
                            }
                        }

                        if (prefix.Type == DisplayColumnAffixType.Image)
                        {
                            var val = dataRow.GetValue(prefix.ValueProperty);
                            if (val != null)
                            {
                                if (prefix.GetImageMethod != null)
                                {
                                    var image2 = prefix.GetImageMethod(val);
                                    if (image2 != null)
                                    {
                                        // Default content is repainted before each image is drawn.
                                        e.PaintContent(e.ClipBounds);
                                        var xAdjust = 2;
                                        var p = new Point();
                                        // Images sit 2 pixels in plus the offset so far; e.g.
                                        // after a 30-pixel text prefix a 16-pixel image starts at
                                        // X+32 and the offset becomes 46.
                                        p.X = e.CellBounds.X + xAdjust + currentImageBlockSize;
                                        p.Y = e.CellBounds.Y + (e.CellBounds.Height - image2.Height) / 2;
                                        currentImageBlockSize += image2.Width;
                                        e.Graphics.DrawImage(image2, p);
                                        e.Handled = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
