/*
 * Gives a generic data grid its column-to-settings sync, its prefix and suffix painting, its
 * right-click menu and its data-error logging. When the user moves or hides a grid column, the new
 * state is written back into the matching DisplayColumn, found by comparing DataPropertyName with
 * DataBoundProperty.Name. During cell painting, each affix is drawn into a fixed-width strip at
 * the left or right edge of the cell. ShowContextMenu rebuilds the menu on every right-click and
 * stores a DisplayColumn, Affix, format value or template in each item's Tag. The click handlers
 * read that Tag back, change the settings, and then refresh the grid through ProcessUpdate,
 * UpdateDisplayColumnsFrom or column padding plus InvalidateColumn. Each async void handler
 * catches its own exceptions and logs them, and it also swallows any failure of the logger itself.
 */
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms;
using Sandwich.Theming;
using MITEVEX.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.Metrics;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public partial class swDataGridView<T> : DataGridView, IswDataGridView where T : IDisplayObject, IAggregator<T>, new()
    {
        /// <summary>
        /// The base call comes first so the ColumnDisplayIndexChanged event still fires. The user's
        /// new position is then copied into the column's DisplayColumn. Because this override is
        /// async void, nothing awaits it, so exceptions are caught and logged here.
        /// </summary>
        protected override async void OnColumnDisplayIndexChanged(DataGridViewColumnEventArgs e)
        {
            try
            {
                base.OnColumnDisplayIndexChanged(e);

                // Moves made while the DisplayColumns are being applied to the grid are not copied
                // back into them. Columns whose Tag is not a DisplayColumn have nothing to update.
                // The stored index leaves out the leading group-by columns: with 2 group-by
                // columns, display index 5 becomes ColumnIndex 3.
                if (_updatingDisplayIndexFromDisplayColumns || e.Column.Tag == null || e.Column.Tag is not DisplayColumn)
                {
                    return;
                }

                (e.Column.Tag as DisplayColumn).ColumnIndex = e.Column.DisplayIndex - _groupByColumns.Count;
            }
            catch (Exception ex) 
            {
                try
                {
                    // The logger call has its own try so that a failing logger cannot throw out of
                    // an async void method. Such an exception would be rethrown on the UI
                    // synchronization context.
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "OnColumnDisplayIndexChanged");
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Copies a user's show or hide of a grid column into DisplayColumn.IsVisible, so the
        /// settings follow what the grid shows. All other column state changes are ignored.
        /// </summary>
        protected override async void OnColumnStateChanged(DataGridViewColumnStateChangedEventArgs e)
        {
            try
            {
                base.OnColumnStateChanged(e);

                // This will be true when a column is hidden by a user
                if (e.StateChanged == DataGridViewElementStates.Visible)
                {
                    // SingleOrDefault throws if two DisplayColumns share a property name. That
                    // exception ends in the catch below, and the column's state is not copied.
                    DisplayColumn displayedColumn = this.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty.Name == e.Column.DataPropertyName);
                    if (displayedColumn != null)
                    {
                        // If the column is false and the display column shows true;
                        if (e.Column.Visible == false && displayedColumn.IsVisible == true && DisplaySettings.HideGroupedColumns == true)
                        {
                            // With HideGroupedColumns on, a grid column that turns invisible while
                            // its DisplayColumn is still marked visible is left alone. The
                            // DisplayColumn keeps IsVisible true in that case.
                            return;
                        }

                        // In every other case, including a column being shown again, the grid's
                        // visibility wins.
                        displayedColumn.IsVisible = e.Column.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "OnColumnStateChanged");
                }
                catch (Exception) { }
            }
        }






        /// <summary>
        /// Tests whether a mouse event on a cell landed on an expand/collapse box. In the leading
        /// group-by columns that are not sort columns, the box is a fixed 18x18 square centred in
        /// the first 20 px of the cell, tested with the cell-relative e.X and e.Y. With a row
        /// height of 24 the box is at (1,3), so e.X from 1 to 18 and e.Y from 3 to 20 count as
        /// hits.
        /// </summary>
        bool CollapseGlyphHit(DataGridViewCellMouseEventArgs e)
        {
            int height = e.RowIndex == -1 ? this.ColumnHeadersHeight : this.Rows[e.RowIndex].Height;

            int widthPerLevel = 20;
            Size plusMinusBoxSize = new Size(18, 18);
            Rectangle rectangle = new Rectangle(0, 0, this.Columns[e.ColumnIndex].Width, height);
            Rectangle plusMinusBox = new Rectangle(rectangle.X + ((widthPerLevel - plusMinusBoxSize.Width) / 2), rectangle.Y + ((rectangle.Height - plusMinusBoxSize.Height) / 2), plusMinusBoxSize.Width, plusMinusBoxSize.Height);

            // This matches the clicked column against the sort columns by property name and throws
            // if two sort columns share that name. A column index below the group-by count with no
            // sort match takes the fixed-box branch.
            DisplayColumn displayColumn = _sortByColumns.SingleOrDefault(x => x.DataBoundProperty.Name == this.Columns[e.ColumnIndex].DataPropertyName);
            if (displayColumn == null && _groupByColumns.Count > e.ColumnIndex)
            {
                return plusMinusBox.Contains(e.X, e.Y);
            }
            else
            {
                // The header row has no DisplayRow behind it, so in the other columns a header
                // click never hits a glyph.
                if (e.RowIndex == -1)
                {
                    return false;
                }

                // Only group rows carry a title rectangle. Data rows and rows whose Tag is not a
                // DisplayRow return false.
                DisplayRow<T> row = this.Rows[e.RowIndex].Tag as DisplayRow<T>;
                if (row == null || row.IsGroup == false)
                {
                    return false;
                }

                // Here the cursor is converted to grid client coordinates instead of using the
                // cell-relative e.X and e.Y. This means GroupTitleRectangle is compared in grid
                // client coordinates.
                Point mousePointInGrid = this.PointToClient(Cursor.Position);
                plusMinusBox = row.GroupTitleRectangle;
                return plusMinusBox.Contains(mousePointInGrid);
            }
        }

        /// <summary>
        /// Tests whether a click landed on the settings image at the right edge of a cell, header
        /// row included. It always returns false when the minimal context menu is in use. The
        /// square has a side of _imageBlockWidth, sits _leftRightPadding from the right edge, and
        /// is centred vertically. For example, cell width 100, padding 4, block 16 and height 24
        /// give a square at x 80 to 95 and y 4 to 19.
        /// </summary>
        bool SettingImageHit(DataGridViewCellMouseEventArgs e)
        {
            if (UseMinimalContextMenu == true)
            {
                return false;
            }

            int height = e.RowIndex == -1 ? this.ColumnHeadersHeight : this.Rows[e.RowIndex].Height;

            int imageSize = this._leftRightPadding;
            Size plusMinusBoxSize = new Size(_imageBlockWidth, _imageBlockWidth);
            Rectangle rectangle = new Rectangle(0, 0, this.Columns[e.ColumnIndex].Width, height);
            Rectangle plusMinusBox = new Rectangle(rectangle.Width - _leftRightPadding - plusMinusBoxSize.Width, rectangle.Y + ((rectangle.Height - plusMinusBoxSize.Height) / 2), plusMinusBoxSize.Width, plusMinusBoxSize.Height);

            return plusMinusBox.Contains(e.X, e.Y);
        }

        /// <summary>
        /// Paints a column's prefixes during CellPainting from the cell's left edge rightward.
        /// placeHolderOffset advances past each strip that is used. Setting e.Handled stops the
        /// grid from painting the cell again over the prefixes. The column's left padding, set from
        /// GetTotalAffixPlaceHolderSize when a prefix is toggled, keeps the cell's own text clear
        /// of this area.
        /// </summary>
        void HandlePrefixCellFormatting(DataGridViewCellPaintingEventArgs e, DisplayColumn displayColumn, DisplayRow<T> dataRow)
        {
            //Do not display empty columns
            if (dataRow == null)
            {
                // A row with no DisplayRow behind it gets no prefixes.
                return;
            }

            int placeHolderOffset = 0;
            foreach (var affix in displayColumn.Prefixes)
            {
                // An affix is hidden in three cases: its HideForBlankValues flag is set and the
                // formatted value is blank; no override exists and IsVisible is false; or the
                // OverrideIsVisible delegate returns false for this row and cell. When an override
                // exists, it decides visibility instead of IsVisible.
                var hidden = affix.HideForBlankValues && (e.FormattedValue?.ToString() ?? "") == "";
                hidden = hidden || (affix.OverrideIsVisible == null && affix.IsVisible == false);
                hidden = hidden || (affix.OverrideIsVisible != null && !affix.OverrideIsVisible.Invoke(dataRow, Rows[e.RowIndex].Cells[e.ColumnIndex]));
                // A hidden prefix that is not marked visible still reserves its PlaceHolderSize.
                // For example, a hidden 20 px prefix followed by a visible text prefix puts the
                // text at the cell's X plus 20.
                if (!affix.IsVisible && hidden)
                {
                    placeHolderOffset = placeHolderOffset + affix.PlaceHolderSize;
                }

                if (!hidden && affix.Type != DisplayColumnAffixType.None)
                {
                    // On group rows, affixes not meant for grouped rows are skipped without using
                    // any width.
                    if (dataRow.IsGroup && !affix.DisplayOnGroupedRows)
                    {
                        continue;
                    }

                    if (affix.Type == DisplayColumnAffixType.Text)
                    {
                        string text = affix.TextValue;
                        // A ValueProperty replaces the fixed TextValue with a per-row value. A
                        // null result draws nothing and uses no width.
                        if (affix.ValueProperty != null)
                        {
                            text = dataRow.GetValue(affix.ValueProperty)?.ToString();
                        }
                        if (text == null)
                        {
                            continue;
                        }


                        // The default is DimGray in the cell's own font. TextFontColour can
                        // replace it per row, value and cell.
                        ThemeDGV.FontColour fontColour = new ThemeDGV.FontColour { Colour = Color.DimGray, Font = e.CellStyle.Font };
                        if (affix.TextFontColour != null)
                        {
                            fontColour = affix.TextFontColour(dataRow, e.FormattedValue, Rows[e.RowIndex].Cells[e.ColumnIndex], e.CellStyle);
                        }

                        // The strip starts at the running offset and is exactly PlaceHolderSize
                        // wide. Longer text is cut with an ellipsis instead of running into the
                        // cell value.
                        Rectangle rectangle = new Rectangle(e.CellBounds.Location.X + placeHolderOffset, e.CellBounds.Location.Y,
                            e.CellBounds.Size.Width, e.CellBounds.Size.Height);

                        rectangle.Width = affix.PlaceHolderSize;
                        placeHolderOffset = placeHolderOffset + affix.PlaceHolderSize;
                        // The strip is filled with the cell's selected or normal back colour so it
                        // blends with the rest of the cell.
                        Color color = Rows[e.RowIndex].Cells[e.ColumnIndex].Selected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor;

                        e.Graphics.FillRectangle(new SolidBrush(color), rectangle); //fix for when highlighting the different colors shadow around the text
                        TextRenderer.DrawText(
                            e.Graphics,
                            text,
                            fontColour.Font,
                            rectangle,
                            fontColour.Colour,
                            TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.NoPadding);
                        e.Handled = true;
                    }
                    // A text affix and an image affix are tested separately, and an affix's Type
                    // matches at most one of them.
                    if (affix.Type == DisplayColumnAffixType.Image)
                    {
                        object value = dataRow.GetValue(affix.ValueProperty);

                        if (value != null && affix.GetImageMethod != null)
                        {
                            // The image comes from GetImageMethod applied to the row's value. A
                            // null value, a missing method or a null image draws nothing and uses
                            // no width.
                            Image image = affix.GetImageMethod(value);
                            if (image != null)
                            {
                                // The cell's normal content is painted first and the image is
                                // drawn over it. It is placed 2 px in from the running offset and
                                // centred vertically: a 16 px tall image in a 24 px cell sits 4 px
                                // below the top. The offset then grows by the image's own width,
                                // not by PlaceHolderSize.
                                e.PaintContent(e.ClipBounds);

                                int leftPadding = 2;
                                Point imageLocation = new Point();
                                imageLocation.X = e.CellBounds.X + leftPadding + placeHolderOffset;//Thumbnail horizontal location
                                imageLocation.Y = e.CellBounds.Y + (e.CellBounds.Height - image.Height) / 2;
                                placeHolderOffset += image.Width;

                                e.Graphics.DrawImage(image, imageLocation);
                                e.Handled = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Paints a column's suffixes from the cell's right edge leftward. Each one goes just left
        /// of the ones already drawn, so placeHolderOffset is measured from the right edge. The
        /// hiding rules are the same as for prefixes, and the right padding set from
        /// GetTotalAffixPlaceHolderSize keeps the cell's text clear of the suffix area.
        /// </summary>
        void HandleSuffexCellFormatting(DataGridViewCellPaintingEventArgs e, DisplayColumn displayColumn, DisplayRow<T> dataRow)
        {
            if (dataRow == null)
            {
                return;
            }

            int placeHolderOffset = 0;

            foreach (var affix in displayColumn.Suffixes.FastReverse())
            {
                var hidden = affix.HideForBlankValues && (e.FormattedValue?.ToString() ?? "") == "";
                hidden = hidden || (affix.OverrideIsVisible == null && affix.IsVisible == false);
                hidden = hidden || (affix.OverrideIsVisible != null && !affix.OverrideIsVisible.Invoke(dataRow, Rows[e.RowIndex].Cells[e.ColumnIndex]));
                // Here a suffix that is hidden but still marked visible, for example because its
                // value is blank, keeps its slot. The suffixes after it therefore do not move: a
                // hidden 25 px suffix followed by a 30 px one puts the second one 55 px in from
                // the right edge.
                if (affix.IsVisible && hidden)
                {
                    placeHolderOffset = placeHolderOffset + affix.PlaceHolderSize;
                }

                if (!hidden && affix.Type != DisplayColumnAffixType.None)
                {
                    if (dataRow.IsGroup && !affix.DisplayOnGroupedRows)
                    {
                        continue;
                    }

                    if (affix.Type == DisplayColumnAffixType.Text)
                    {
                        string text = affix.TextValue;
                        if (affix.ValueProperty != null)
                        {
                            text = dataRow.GetValue(affix.ValueProperty)?.ToString();
                        }
                        if (text == null)
                        {
                            continue;
                        }
                        // Suffix text defaults to the theme's currency fore colour in the cell's
                        // font, and TextFontColour can replace it.
                        ThemeDGV.FontColour fontColour = new ThemeDGV.FontColour { Colour = ThemeColors.DGV_ForeColorCurrency, Font = e.CellStyle.Font };
                        if (affix.TextFontColour != null)
                        {
                            fontColour = affix.TextFontColour(dataRow, e.FormattedValue, Rows[e.RowIndex].Cells[e.ColumnIndex], e.CellStyle);
                        }

                        Rectangle rectangle = new Rectangle(e.CellBounds.Location, e.CellBounds.Size);

                        rectangle.Width = affix.PlaceHolderSize;
                        // For example, with cell X 100, width 200, PlaceHolderSize 40 and offset
                        // 0, the strip spans x 260 to 299. A following 30 px suffix then starts at
                        // 300 - 30 - 40 = 230.
                        rectangle.X = e.CellBounds.X + e.CellBounds.Width - affix.PlaceHolderSize - placeHolderOffset;
                        placeHolderOffset = placeHolderOffset + affix.PlaceHolderSize;

                        Color color = Color.Yellow;
                        // Group rows and the rows inside a group are filled with
                        // DisplaySettings.GroupColor or GroupDataColor, unless selected. This
                        // makes the strip match the group shading, and other rows use the cell's
                        // back colour.
                        if (dataRow.IsGroup || dataRow.GroupDepth != 0)
                        {
                            color = Rows[e.RowIndex].Cells[e.ColumnIndex].Selected ? e.CellStyle.SelectionBackColor : dataRow.IsGroup ? DisplaySettings.GroupColor : DisplaySettings.GroupDataColor;
                        }
                        else
                        {
                            color = Rows[e.RowIndex].Cells[e.ColumnIndex].Selected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor;
                        }

                        e.Graphics.FillRectangle(new SolidBrush(color), rectangle); //fix for when highlighting the different colors shadow around the text
                        TextRenderer.DrawText(
                            e.Graphics,
                            text,
                            fontColour.Font,
                            rectangle,
                            fontColour.Colour,
                            TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.NoPadding);
                        e.Handled = true;
                    }

                    if (affix.Type == DisplayColumnAffixType.Image)
                    {
                        object value = dataRow.GetValue(affix.ValueProperty);

                        if (value != null && affix.GetImageMethod != null)
                        {
                            Image image = affix.GetImageMethod(value);
                            if (image != null)
                            {
                                // Unlike a prefix image, a suffix image is drawn over the
                                // background only and is scaled into a rectangle PlaceHolderSize
                                // wide and the full cell height. The offset grows by
                                // PlaceHolderSize.
                                e.PaintBackground(e.ClipBounds, true);
                                Rectangle rectangle = new Rectangle(e.CellBounds.Location, e.CellBounds.Size);

                                rectangle.Width = affix.PlaceHolderSize;
                                rectangle.X = e.CellBounds.X + e.CellBounds.Width - affix.PlaceHolderSize - placeHolderOffset;
                                placeHolderOffset = placeHolderOffset + affix.PlaceHolderSize;

                                e.Graphics.DrawImage(image, rectangle);
                                e.Handled = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds and opens the right-click menu on every call. It first hides all optional items
        /// and then turns on those that apply to the clicked column. The column index is kept for
        /// the copy handler. _gridContextMenuVisible stays set until shortly after the menu closes.
        /// Copy items appear only for a real cell, not the header row or the row headers.
        /// </summary>
        void ShowContextMenu(DataGridViewCellMouseEventArgs e, DisplayColumn displayColumn)
        {
            _contextMenuColumnsIndex = e.ColumnIndex;
            var enabled = _contextMenuColumnsIndex != -1 && e.RowIndex != -1;
            _gridContextMenuVisible = true;

            tmiCopyValue.Visible = enabled;
            tmiCopyBreak.Visible = enabled;
            tmiShowPrefix.Visible = false;
            tmiShowSuffix.Visible = false;
            tmiColumnView.Visible = false;
            tmiShowAffixBreak.Visible = false;
            tmiColumnFormat.Visible = false;
            tmiHideCurrentColumn.Visible = false;
            tmiPopupColumnPicker.Visible = false;

            // With the minimal menu only the copy items can show. Everything below, including
            // external items, is skipped.
            if (UseMinimalContextMenu == false)
            {
                tmiPopupColumnPicker.Visible = true;

                if (displayColumn != null)
                {
                    AddAffixContextMenuItems(displayColumn.Prefixes, tmiShowPrefix);
                    AddAffixContextMenuItems(displayColumn.Suffixes, tmiShowSuffix);

                    // The clicked DisplayColumn is stored in the hide item's Tag, which is how
                    // tmiHideCurrentColumn_Click learns which column to hide.
                    tmiHideCurrentColumn.Tag = displayColumn;
                    tmiHideCurrentColumn.Visible = displayColumn.AllowUserToChangeVisibility;

                    //Column Formatting
                    foreach (ToolStripItem tsmi in tmiColumnFormat.DropDownItems)
                    {
                        // Handlers are detached before Clear so the discarded items do not keep
                        // calling back. New items are built on every open.
                        tsmi.Click -= tmiColumnFormatSubItemClicked;
                    }
                    tmiColumnFormat.DropDownItems.Clear();
                    tmiColumnFormat.Text = displayColumn.FormatCellMenuItemText ?? "Format Column";
                    tmiColumnFormat.Tag = displayColumn;

                    if (displayColumn.ColumnFormatting_AllowUserToSetFormat)
                    {
                        tmiColumnFormat.Visible = true;

                        // There is one item per ColumnFormatting value, captioned by
                        // GetDescription. The enum value goes in the Tag, which is how
                        // tmiColumnFormatSubItemClicked tells these items apart from the
                        // FormatCellValueOptions items.
                        foreach (Forms.ColumnFormatting cf in Enum.GetValues<Forms.ColumnFormatting>())
                        {
                            swToolStripMenuItem tsmi = new swToolStripMenuItem(cf.GetDescription());

                            if (displayColumn.ColumnFormatting_SelectedFormat == cf)
                            {
                                tsmi.RightText = "✓";
                                tsmi.RightTextSelected = "✓";
                                tsmi.Checked = true;
                            }

                            tsmi.Tag = cf;

                            if (cf == displayColumn.ColumnFormatting_SelectedFormat)
                            {
                                tsmi.Checked = true;
                            }

                            tsmi.Click += tmiColumnFormatSubItemClicked;
                            tmiColumnFormat.DropDownItems.Add(tsmi);
                        }
                    }
                    // A separator is added only when both the enum formats and the custom options
                    // are listed.
                    if (displayColumn.FormatCellValueOptions.Count > 0)
                    {
                        if (displayColumn.ColumnFormatting_AllowUserToSetFormat)
                        {
                            ToolStripSeparator sep = new ToolStripSeparator();
                            tmiColumnFormat.DropDownItems.Add(sep);
                        }

                        tmiColumnFormat.Visible = true;
                        foreach (object item in displayColumn.FormatCellValueOptions)
                        {
                            swToolStripMenuItem tsmi = new swToolStripMenuItem(item.ToString());

                            tsmi.Tag = item;
                            // Both sides are typed object, so this compares references. An option
                            // is marked checked only when it is the same instance as the selected
                            // one.
                            if (item == displayColumn.FormatCellValueSelectedOption)
                            {
                                tsmi.Checked = true;
                            }

                            tsmi.Click += tmiColumnFormatSubItemClicked;
                            tmiColumnFormat.DropDownItems.Add(tsmi);
                        }
                    }
                }

                //Column Views
                var templates = AdvancedGridViewTemplate.GetTemplate(this.Name);
                // Saved column views are looked up by the grid's Name. The view menu is rebuilt on
                // each open and shown only when at least one template exists.
                foreach (ToolStripItem tsmi in tmiColumnView.DropDownItems)
                {
                    tsmi.Click -= tmiColumnViewSubItemClicked;
                }

                tmiColumnView.DropDownItems.Clear();

                if (templates.Count() > 0)
                {
                    foreach (var item in templates)
                    {
                        swToolStripMenuItem tsmi = new swToolStripMenuItem(item.ToString());

                        tsmi.Tag = item;

                        tsmi.Click += tmiColumnViewSubItemClicked;
                        tmiColumnView.DropDownItems.Add(tsmi);
                    }

                    tmiColumnView.Visible = true;
                }

                // Each external item is paired with an optional predicate. A null predicate always
                // shows the item. Otherwise the predicate receives the mouse arguments and the
                // clicked DisplayRow, or null for the header row or a row whose Tag is not a
                // DisplayRow.
                foreach (var item in _externalToolStripItems)
                {
                    if (item.Value == null)
                    {
                        item.Key.Visible = true;
                    }
                    else
                    {
                        if (e.RowIndex > -1 && Rows[e.RowIndex].Tag is DisplayRow<T>)
                        {
                            item.Key.Visible = item.Value(e, (DisplayRow<T>)Rows[e.RowIndex].Tag);
                        }
                        else
                        {
                            item.Key.Visible = item.Value(e, null);
                        }
                    }
                }
            }

            // The menu opens at the cursor's screen position.
            cmsRightClickMenu.Show(Cursor.Position);
        }

        /// <summary>
        /// Fills one affix menu entry. When exactly one affix may be toggled by the user and the
        /// first affix has a type, the parent entry itself becomes the toggle for affixes[0], with
        /// no submenu. Otherwise, with more than one affix, each user-toggleable affix that has a
        /// type gets its own sub-item. An empty list, or a single affix the user may not change,
        /// adds nothing.
        /// </summary>
        private void AddAffixContextMenuItems(List<Affix> affixes, swToolStripMenuItem tmiShowAffix)
        {
            bool changed = false;
            tmiShowAffix.DropDownItems.Clear();
            if (affixes.Where(x => x.AllowUserToChangeVisibility).Count() == 1 && affixes[0].Type != DisplayColumnAffixType.None)
            {
                SetupAffixContextMenuItem(affixes[0], tmiShowAffix);
                changed = true;
            }
            else if (affixes.Count > 1)
            {
                foreach (Affix item in affixes.Where(x => x.Type != DisplayColumnAffixType.None && x.AllowUserToChangeVisibility))
                {
                    if (!changed)
                    {
                        changed = true;
                    }

                    swToolStripMenuItem tsmi = new swToolStripMenuItem();
                    SetupAffixContextMenuItem(item, tsmi);

                    tsmi.Click += tmiShowAffix_Click;
                    tmiShowAffix.DropDownItems.Add(tsmi);
                }
            }
            // The entry and its separator appear only if something was set up. Otherwise they stay
            // hidden from the reset in ShowContextMenu.
            if (changed)
            {
                tmiShowAffix.Visible = true;
                tmiShowAffixBreak.Visible = true;
            }
        }

        /// <summary>
        /// The caption offers the opposite of the affix's current state, using its Name or, when
        /// that is null, its AffixType. Both states use the same image.
        /// </summary>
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

        /// <summary>
        /// Clears the hovered-column marker and repaints. _gridContextMenuVisible stays true for
        /// 250 ms after closing, so any code reading it during that window still treats the menu as
        /// open.
        /// </summary>
        private async void CmsRightClickMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            try
            {
                _hoverColumnDisplayIndex = -1;
                this.Invalidate();

                await System.Threading.Tasks.Task.Delay(250);
                _gridContextMenuVisible = false;
            }
            catch (Exception ex)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "CmsRightClickMenu_Closed");
                }
                catch (Exception) { }
            }
        }

        void tmiCopyValue_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(this.SelectedCells[_contextMenuColumnsIndex].FormattedValue.ToString());
        }

        /// <summary>
        /// Flips the affix's visibility and then resets the padding of the first grid column bound
        /// to its DisplayColumn. A prefix sets the left padding and a suffix sets the right
        /// padding, to GetTotalAffixPlaceHolderSize of that list. The cell text moves with the
        /// affix area, and InvalidateColumn repaints the column.
        /// </summary>
        async void tmiShowAffix_Click(object sender, EventArgs e)
        {
            try
            {
                swToolStripMenuItem tsmi = sender as swToolStripMenuItem;
                if (tsmi == null)
                {
                    return;
                }
                Affix affix = tsmi.Tag as Affix;
                if (affix == null)
                {
                    return;
                }

                affix.IsVisible = !affix.IsVisible;

                foreach (DataGridViewColumn col in Columns)
                {
                    if (col.DataPropertyName == affix.DisplayColumn.DataBoundProperty.Name)
                    {
                        if (affix.AffixType == AffixType.Prefix)
                        {
                            col.DefaultCellStyle.Padding = new Padding(GetTotalAffixPlaceHolderSize(affix.DisplayColumn.Prefixes), col.DefaultCellStyle.Padding.Top, col.DefaultCellStyle.Padding.Right, col.DefaultCellStyle.Padding.Bottom);
                        }
                        else if (affix.AffixType == AffixType.Suffix)
                        {
                            col.DefaultCellStyle.Padding = new Padding(col.DefaultCellStyle.Padding.Left, col.DefaultCellStyle.Padding.Top, GetTotalAffixPlaceHolderSize(affix.DisplayColumn.Suffixes), col.DefaultCellStyle.Padding.Bottom);
                        }
                        this.InvalidateColumn(col.Index);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "tmiShowAffix_Click");
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Hides the DisplayColumn that ShowContextMenu stored in this item's Tag. It then asks
        /// ProcessUpdate to rebuild the display columns and memory table from the existing data,
        /// without rebuilding the display tree or auto-scrolling.
        /// </summary>
        async void tmiHideCurrentColumn_Click(object sender, EventArgs e)
        {
            try
            {
                // A direct cast is used, so a null Tag gives null and returns early here.
                DisplayColumn displayColumn = (DisplayColumn)tmiHideCurrentColumn.Tag;

                if (displayColumn == null)
                {
                    return;
                }

                displayColumn.IsVisible = false;
                var updates = new DgvUpdateInformation
                {
                    UpdateDisplayTree = false,
                    UpdateDisplayColumns = true,
                    UpdateMemoryTable = true,
                    AllowAutoScroll = false,
                    UseExistingData = true
                };
                await ProcessUpdate(updates);
            }
            catch (Exception ex)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "tmiHideCurrentColumn_Click");
                }
                catch (Exception) { }
            }
        }

        void tmiColumnView_Click(object sender, EventArgs e)
        { }

        /// <summary>
        /// Any exception thrown while opening the column picker is logged here instead of leaving
        /// the handler.
        /// </summary>
        async void tmiPopupColumnPicker_Click(object sender, EventArgs e)
        {
            try
            {
                ShowColumnPicker();
            }
            catch (Exception ex)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "tmiPopupColumnPicker_Click");
                }
                catch (Exception) { }
            }
        }

        async void tmiColumnFormat_Click(object sender, EventArgs e) { }

        /// <summary>
        /// Applies the clicked format. An item tagged with a ColumnFormatting value sets the
        /// column's format, and any other Tag becomes the selected custom option. The DisplayColumn
        /// comes from the parent menu's Tag. The column's right padding is then reset from its
        /// suffixes, and ProcessUpdate refreshes the columns and memory table from the existing
        /// data.
        /// </summary>
        async void tmiColumnFormatSubItemClicked(object sender, EventArgs e)
        {
            try
            {
                // A direct cast throws InvalidCastException for any sender that is not an
                // swToolStripMenuItem, and the catch logs it. The null check only covers a null
                // sender.
                swToolStripMenuItem tsmi = (swToolStripMenuItem)sender;
                if (tsmi == null)
                {
                    return;
                }
                DisplayColumn displayColumn = (DisplayColumn)tmiColumnFormat.Tag;
                if (displayColumn == null)
                {
                    return;
                }

                if (tsmi.Tag is Forms.ColumnFormatting)
                {
                   displayColumn.ColumnFormatting_SelectedFormat = (Forms.ColumnFormatting)tsmi.Tag;
                }
                else
                {
                    displayColumn.FormatCellValueSelectedOption = tsmi.Tag;
                }

                foreach (DataGridViewColumn col in Columns)
                {
                    if (col.DataPropertyName == displayColumn.DataBoundProperty.Name)
                    {
                        int padding = GetTotalAffixPlaceHolderSize(displayColumn.Suffixes);
                        col.DefaultCellStyle.Padding = new Padding(col.DefaultCellStyle.Padding.Left, col.DefaultCellStyle.Padding.Top, padding, col.DefaultCellStyle.Padding.Bottom);
                        this.InvalidateColumn(col.Index);
                        break;
                    }
                }

                DgvUpdateInformation updates = new DgvUpdateInformation
                {
                    UpdateDisplayTree = false,
                    UpdateDisplayColumns = true,
                    UpdateMemoryTable = true,
                    AllowAutoScroll = false,
                    UseExistingData = true
                };

                await ProcessUpdate(updates);
            }
            catch (Exception ex)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "tmiColumnFormatSubItemClicked");
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Applies a saved column view by passing that template's DisplayColumns to
        /// UpdateDisplayColumnsFrom.
        /// </summary>
        async void tmiColumnViewSubItemClicked(object sender, EventArgs e)
        {
            try
            {
                swToolStripMenuItem tsmi = sender as swToolStripMenuItem;
                if (tsmi == null)
                {
                    return;
                }
                AdvancedGridViewTemplate advancedGridViewTemplate = tsmi.Tag as AdvancedGridViewTemplate;
                if (advancedGridViewTemplate == null)
                {
                    return;
                }

                await UpdateDisplayColumnsFrom(advancedGridViewTemplate.DisplayColumns);    
            }
            catch (Exception ex)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "tmiColumnViewSubItemClicked");
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Handles the grid's DataError event. For an enum-bound column that has a format string,
        /// it clears the format and returns without logging, leaving e.ThrowException and e.Cancel
        /// as they came in. In every other case it logs the property, the context and any
        /// exception, then stops the grid from throwing and cancels the failed operation.
        /// </summary>
        async void CustomDataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            try
            {
                var senderGrid = (DataGridView)sender;
                var column = senderGrid.Columns[e.ColumnIndex];
                var columnHeader = column.HeaderText;
                var columnDataPropertyName = column.DataPropertyName;
                var value = senderGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                // SingleOrDefault throws if two DisplayColumns share this property name, and that
                // exception goes to the outer catch.
                var info = DisplayColumns.SingleOrDefault(x => x.DataBoundProperty.Name == columnDataPropertyName)?.DataBoundProperty;

                if (info != null && info.PropertyType.IsEnum == true)
                {
                    if (string.IsNullOrEmpty(column.DefaultCellStyle.Format) == false)
                    {
                        // this will happen when we have have that weird blank row from the datatable. It causes blank lookups for the enums
                        column.DefaultCellStyle.Format = "";
                        return;
                    }
                }

                // The message uses "unknown" when no DisplayColumn matches the column's property.
                string msg = this.Name + " encountered a DataError on property " + (info != null ? info.Name : "unknown") + ". DataGridViewDataErrorContexts: " + e.Context.ToString() + ".";
                if (e.Exception != null)
                {
                    // The exception is logged on its own through GlobalServices.Logger and also
                    // appended to the text message logged just after.
                    await GlobalServices.Logger.Error_UI(e.Exception, "CustomDataGridView_DataError");
                    msg += " Exception.ToString(): " + e.Exception.ToString();
                }

                await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error(msg, "CustomDataGridView_DataError");

                // Setting ThrowException to false keeps the grid from raising the exception, and
                // setting Cancel to true abandons the operation that failed.
                e.ThrowException = false;
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "CustomDataGridView_DataError");
                }
                catch (Exception) { }
            }
        }
    }
}
