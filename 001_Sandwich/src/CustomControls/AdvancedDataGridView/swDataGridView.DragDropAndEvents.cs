using HighCharts;
using HighCharts.Wrapper;
using LiveChartsCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using System.Data;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
	public partial class swDataGridView<T> : DataGridView, IswDataGridView where T : IDisplayObject, IAggregator<T>, new()
	{
		protected override async void OnMouseLeave(EventArgs e)
		{
			if (_leftMouseDown)
			{
				_leftMouseDown = false;
			}
			// While the grid context menu is open, the hover highlight is kept and the base leave
			// handling is skipped.
			if (_gridContextMenuVisible)
				return;

			base.OnMouseLeave(e);
			try
			{
				// During a column drag the hovered index stays, so the drop marker does not
				// flicker off.
				if (_draggedDisplayIndex == -1)
					_hoverColumnDisplayIndex = -1;

				this.Invalidate(new Rectangle(0, 0, this.Width, this.ColumnHeadersHeight));
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error_UI(ex);
				}
				catch (Exception)
				{
				}
			}
		}

		protected override async void OnDragOver(DragEventArgs drgevent)
		{
			base.OnDragOver(drgevent);

			try
			{
				// Rejects drags that did not start in this grid, including column drags from
				// another instance of this control.
				if (!drgevent.Data.GetDataPresent("Source") || drgevent.Data.GetData("Source") != this)
				{
					drgevent.Effect = DragDropEffects.None;
					return;
				}

				if (drgevent.Data?.GetDataPresent(nameof(DisplayColumn)) ?? false)
				{
					Point p = this.PointToClient(new Point(drgevent.X, drgevent.Y));
					DataGridView.HitTestInfo hitTestInfo = this.HitTest(p.X, p.Y);

					// Only a header cell (RowIndex -1) of a bound column is a valid target.
					// Group-by and spacer columns carry no DisplayColumn tag.
					if (hitTestInfo.RowIndex == -1 && hitTestInfo.ColumnIndex >= 0 && Columns[hitTestInfo.ColumnIndex].Tag is DisplayColumn)
						drgevent.Effect = DragDropEffects.Move;
					else
						drgevent.Effect = DragDropEffects.None;
				}
				else
					drgevent.Effect = DragDropEffects.None;
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error_UI(ex);
				}
				catch (Exception)
				{
				}
			}
		}

		protected override async void OnDragDrop(DragEventArgs drgevent)
		{
			try
			{
				base.OnDragDrop(drgevent);

				if (_dragedIndex == -1 || _droppedIndex == -1)
				{
					return;
				}

				if (drgevent.Data?.GetDataPresent(nameof(DisplayColumn)) ?? false)
				{
					Point p = this.PointToClient(new Point(drgevent.X, drgevent.Y));

					DataGridView.HitTestInfo hitTestInfo = this.HitTest(p.X, p.Y);
					if (hitTestInfo.RowIndex != -1)
						return;

					//check if we're over a column
					if (!(Columns[hitTestInfo.ColumnIndex].Tag is DisplayColumn))
						return;

					DisplayColumn displayColumnBeingDragged = drgevent.Data.GetData(nameof(DisplayColumn)) as DisplayColumn;
					if (displayColumnBeingDragged == null)
						return;

					//All columns between the old index and the new slot shift by one
					int newColumnIndexForDraggedColumn = _droppedIndex - _groupByColumns.Count;
					if (newColumnIndexForDraggedColumn < displayColumnBeingDragged.ColumnIndex)
					{
						// Moving left from 6 to 3 gives columns 3 to 5 a +1. Moving right from 3
						// to 6 gives columns 4 to 6 a -1. The ranges exclude the dragged column,
						// so every index stays unique.
						foreach (DisplayColumn displayColumn in DisplayColumns.Where(x => x.ColumnIndex >= newColumnIndexForDraggedColumn && x.ColumnIndex < displayColumnBeingDragged.ColumnIndex))
						{
							displayColumn.ColumnIndex = displayColumn.ColumnIndex + 1;
						}
					}
					else
					{
						foreach (DisplayColumn displayColumn in DisplayColumns.Where(x => x.ColumnIndex > displayColumnBeingDragged.ColumnIndex && x.ColumnIndex <= newColumnIndexForDraggedColumn))
						{
							displayColumn.ColumnIndex = displayColumn.ColumnIndex - 1;
						}
					}
					// Assigned last because both filters above read the dragged column's old
					// ColumnIndex.
					displayColumnBeingDragged.ColumnIndex = newColumnIndexForDraggedColumn;

					//Filter update by current grouped columns
					swDataGridView<T>.DgvUpdateInformation dvgUpdateInformation = new()
					{
						UpdateDisplayTree = false,
						UpdateDisplayColumns = true,
						UpdateMemoryTable = true,
						AllowAutoScroll = true,
						UseExistingData = true
					};
					// Only the column order changed, so existing data is reused and the column
					// layout and memory table are rebuilt.
					await ProcessUpdate(dvgUpdateInformation);
				}
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error_UI(ex);
				}
				catch (Exception)
				{
				}
			}
		}

		protected override async void OnQueryContinueDrag(QueryContinueDragEventArgs qcdevent)
		{
			base.OnQueryContinueDrag(qcdevent);

			try
			{
				//Performing the drop. Determine final values for dragedIndex and droppedIndex
				//This is done so OnDragDrop (may be in extending class) can determine their values.
				if (qcdevent.Action != DragAction.Continue)
				{
					// The drag is ending by drop or cancel. Both indexes stay -1 unless a drop
					// target survived the neighbour check, and OnDragDrop returns early on -1.
					_dgvMouseDownBox = Rectangle.Empty;
					_droppedIndex = -1;
					_dragedIndex = -1;

					if (_dropDisplayIndex != -1)
					{
						_dragedIndex = _draggedDisplayIndex;
						_droppedIndex = _dropDisplayIndex;
						// Removing the dragged column shifts every later slot down by one, so the
						// index is corrected for the side of the hovered header. Example: dragging
						// display index 5 onto the right half of index 2 gives 3, onto its left
						// half 2. Dragging 2 onto the left half of 5 gives 4, onto its right half
						// 5.
						if (_droppedIndex < _dragedIndex)
						{
							_droppedIndex = _droppedIndex + (_left ? 0 : 1);
						}

						if (_droppedIndex > _dragedIndex)
						{
							_droppedIndex = _droppedIndex - (_left ? 1 : 0);
						}
					}
					_draggedDisplayIndex = -1;
					_dropDisplayIndex = -1;

					foreach (DataGridViewColumn headerColumn in this.Columns)
					{
						headerColumn.HeaderCell.Style.BackColor = DisplaySettings.HeaderColor;
					}
					_hoverColumnDisplayIndex = -1;
					Invalidate(new Rectangle(0, 0, this.Width, this.ColumnHeadersHeight));
					return;
				}
				//Locate currently hovered cell.
				Point p = this.PointToClient(Cursor.Position);
				DataGridView.HitTestInfo hitTestInfo = this.HitTest(p.X, p.Y);

				if (hitTestInfo.Type != DataGridViewHitTestType.ColumnHeader)
				{
					_dropDisplayIndex = -1;
					this.Invalidate(new Rectangle(0, 0, this.Width, this.ColumnHeadersHeight));
					return;
				}

				Point pointInCell = new Point(
					p.X - hitTestInfo.ColumnX,
					p.Y - hitTestInfo.RowY);

				DataGridViewColumn column = this.Columns[hitTestInfo.ColumnIndex];
				bool left = pointInCell.X < column.Width / 2;
				int dropDisplayIndex = column.DisplayIndex;

				//Determine scroll orientation so the drop index does not get mixed up
				// when placing left or right of cells that are not displayed.
				Dictionary<int, DataGridViewColumn> columns = new Dictionary<int, DataGridViewColumn>();
				foreach (DataGridViewColumn dgvColumn in this.Columns)
				{
					// Keyed by DisplayIndex, which DataGridView keeps unique and contiguous from
					// 0. The lookups below rely on every index from 0 to Count - 1 being present.
					columns.Add(dgvColumn.DisplayIndex, dgvColumn);
				}

				int firstDisplayed = -1;
				// Looks only at displayed neighbours, so hidden or scrolled-off columns between
				// the dragged column and the cursor do not count as adjacent.
				for (int displayIndex = _draggedDisplayIndex - 1; displayIndex >= 0; displayIndex--)
				{
					if (columns[displayIndex].Displayed)
					{
						firstDisplayed = columns[displayIndex].DisplayIndex;
						break;
					}
				}

				int lastDisplayed = -1;
				for (int displayIndex = _draggedDisplayIndex + 1; displayIndex < columns.Count; displayIndex++)
				{
					if (columns[displayIndex].Displayed)
					{
						lastDisplayed = columns[displayIndex].DisplayIndex;
						break;
					}
				}

				//Determine whether cursor is higher/lower than the one previously set.
				// If not, no redraw operation needs to be done.
				if (_dropDisplayIndex == dropDisplayIndex && _left == left)
				{
					return;
				}

				//Invalidate old display cells
				this.Invalidate(new Rectangle(0, 0, this.Width, this.ColumnHeadersHeight));
				_dropDisplayIndex = dropDisplayIndex;
				_left = left;

				//Check so dragged cell does not have the same position as the one being dragged
				// Assuming that the dragged display index has already been set prior to performing
				// the drag'n drop operation.
				if (_dropDisplayIndex != _draggedDisplayIndex)
				{
					//Check so the drop position is not neighbour to the dragged one.
					if (_dropDisplayIndex != firstDisplayed || _left)
					{
						if (_dropDisplayIndex != lastDisplayed || !_left)
						{
							this.Invalidate(new Rectangle(0, 0, this.Width, this.ColumnHeadersHeight));
							return;
						}
					}
				}
				_dropDisplayIndex = -1;
				_dragedIndex = -1;
				_droppedIndex = -1;
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error_UI(ex);
				}
				catch (Exception)
				{
				}
			}
		}

		#region Events
		private void FireDisplayColumnAffixEventsIfHit(DisplayRow<T>? rowBoundDataObject, DisplayColumn? displayColumn, DataGridViewCellMouseEventArgs e)
		{
			if (rowBoundDataObject == null || displayColumn == null)
				return;

			int totalPrefixWidth = 0;
			bool show = false;

			//render each prefix item
			foreach (var item in displayColumn.Prefixes)
			{
				if (item.OverrideIsVisible != null)
				{
					show = item.Type != DisplayColumnAffixType.None && item.OverrideIsVisible(rowBoundDataObject, this.Rows[e.RowIndex].Cells[e.ColumnIndex]);
				}
				else
				{
					show = item.Type != DisplayColumnAffixType.None && item.IsVisible;
				}

				if (show)
				{
					Size placeHolderSize = new Size(item.PlaceHolderSize, this.Rows[e.RowIndex].Height);
					// The event coordinates are relative to the cell, so the cell is taken to
					// start at 0,0.
					Rectangle cellBounds = new Rectangle(0, 0, this.Columns[e.ColumnIndex].Width, this.Rows[e.RowIndex].Height);
					var prefixRowRect = new Rectangle(cellBounds.X + totalPrefixWidth, cellBounds.Y, placeHolderSize.Width, placeHolderSize.Height);

					if (prefixRowRect.Contains(e.X, e.Y))
					{
						CellAffixClickEventArgs cellAffixClickEventArgs = new()
						{
							ColumnIndex = e.ColumnIndex,
							RowIndex = e.RowIndex,
							DataBoundRowItem = rowBoundDataObject
						};
						item.RaiseCellMouseClickEvent(cellAffixClickEventArgs);
						// A prefix hit ends the search; suffixes are not tested.
						return;
					}
				}
				// The offset grows even for hidden affixes, so each affix keeps its slot whether
				// or not it is shown.
				totalPrefixWidth += item.PlaceHolderSize;
			}

			int totalSuffixWidth = 0;
			//render each of the suffix items
			foreach (var item in displayColumn.Suffixes.FastReverse())
			{
				if (item.OverrideIsVisible != null)
				{
					show = item.Type != DisplayColumnAffixType.None && item.OverrideIsVisible(rowBoundDataObject, this.Rows[e.RowIndex].Cells[e.ColumnIndex]);
				}
				else
				{
					show = item.Type != DisplayColumnAffixType.None && item.IsVisible;
				}

				if (show)
				{
					Size placeHolderSize = new Size(item.PlaceHolderSize, this.Rows[e.RowIndex].Height);
					int colWidth = this.Columns[e.ColumnIndex].Width;
					int rowHeight = this.Rows[e.RowIndex].Height;
					Rectangle cellBounds = new Rectangle(0, 0, colWidth, rowHeight);
					//calculate from the cells right its position
					var sufficRowRect = new Rectangle(cellBounds.X + colWidth - item.PlaceHolderSize - totalSuffixWidth, cellBounds.Y, placeHolderSize.Width, placeHolderSize.Height);

					if (sufficRowRect.Contains(e.X, e.Y))
					{
						CellAffixClickEventArgs cellAffixClickEventArgs = new()
						{
							ColumnIndex = e.ColumnIndex,
							RowIndex = e.RowIndex,
							DataBoundRowItem = rowBoundDataObject
						};
						item.RaiseCellMouseClickEvent(cellAffixClickEventArgs);
					}
				}
				totalSuffixWidth += item.PlaceHolderSize;
			}
		}

		protected override async void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
		{
			try
			{
				if (_gridContextMenuVisible)
					return;

				base.OnColumnHeaderMouseClick(e);

				//only interested in left mouse button click
				if (e.Button != MouseButtons.Left)
					return;

				if (this.Columns[e.ColumnIndex].Name == _rightSpacerColumnName)
					return;

				//Determine our actual display column that we have clicked on
				var displayColumn = this.Columns[e.ColumnIndex].Tag as DisplayColumn;

				//Otherwise take the one from the group by set at that index
				if (displayColumn == null)
				{
					// Columns without a DisplayColumn tag are taken to be group-by columns, which
					// occupy the leading column indexes.
					displayColumn = _groupByColumns[e.ColumnIndex];
				}

				if (displayColumn == null)
					return;


				if (_groupByColumns.Count > e.ColumnIndex)
				{
					//by using the actual grouping depth we are capable of determining what groups at that level are active or expanded
					int groupingDepth = e.ColumnIndex;

					List<DisplayRow<T>> groupsThatNeedManipulation = [];
					lock (_displayMemoryTableLockObject)
					{
						groupsThatNeedManipulation = _displayMemoryTable.Where(x => x.IsGroup && x.GroupDepth == groupingDepth).ToList();
					}

					//evaluate
					bool? commonCollapsed = null;
					foreach (var group in groupsThatNeedManipulation)
					{
						// The first group seeds the shared state; any group that differs clears it
						// to null.
						commonCollapsed ??= group.GroupIsCollapsed;

						//All groups share common group state of being expanded or collapsed
						if (commonCollapsed != group.GroupIsCollapsed)
						{
							commonCollapsed = null;
							break;
						}
					}

					//perform the action from a settled stance before touching things
					foreach (var group in groupsThatNeedManipulation)
					{
						// If all groups at this depth share a state, all are toggled. If the
						// states are mixed, the expanded ones collapse. An empty list changes
						// nothing but still refreshes.
						if (commonCollapsed != null)
						{
							group.GroupIsCollapsed = !group.GroupIsCollapsed;
						}
						else if (!group.GroupIsCollapsed)
						{
							//bias to collapse if we dont have a common state
							group.GroupIsCollapsed = true;
						}
					}

					swDataGridView<T>.DgvUpdateInformation dvgUpdateInformation = new()
					{
						UpdateDisplayTree = false,
						UpdateDisplayColumns = false,
						UpdateMemoryTable = true,
						AllowAutoScroll = false,
						UseExistingData = true
					};
					await ProcessUpdate(dvgUpdateInformation);
					return;
				}

				if (SettingImageHit(e))
				{
					//left click to group or bind
					ShowContextMenu(e, displayColumn);
					return;
				}


				// Suppresses ListChanged while several SortByIndex values change, so the single
				// ResetBindings below causes one re-sort.
				DisplayColumns.RaiseListChangedEvents = false;

				//We are on a sort column
				var dataGridViewColumn = _sortByColumns.SingleOrDefault(x => x.DataBoundProperty.Name == this.Columns[e.ColumnIndex].DataPropertyName);
				if (dataGridViewColumn != null)
				{
					//remove the column if ctrl is selected when we are on a column that is currently being sorted by
					if (ModifierKeys == Keys.Control)
					{
						dataGridViewColumn.SortByIndex = -1;
					}
					//Reverse the current sort order if only a single column is sorted or alt is selected
					else if (_sortByColumns.Count == 1 || ModifierKeys == Keys.Alt)
					{
						dataGridViewColumn.ReverseOrder();
					}
					//Focus the current single sort column, remove others, retain grouped by
					else
					{
						foreach (var sortColumn in _sortByColumns)
						{
							sortColumn.SortByIndex = -1;
						}
						displayColumn.SortByIndex = 0;
					}
				}
				else
				{
					//add to sort columns if control is clicked
					if (ModifierKeys == Keys.Control)
					{
						// Ctrl on an unsorted column appends it as the lowest-priority sort key.
						displayColumn.SortByIndex = _sortByColumns.Count;
					}
					else
					{
						//we are sorting on a new column, remove other sorted by columns
						foreach (var dat in _sortByColumns)
						{
							dat.SortByIndex = -1;
						}
						displayColumn.SortByIndex = 0;
					}
				}
				DisplayColumns.RaiseListChangedEvents = true;
				DisplayColumns.ResetBindings();
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error_UI(ex);
				}
				catch (Exception)
				{
				}
			}
		}

		protected override async void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
		{
			try
			{
				var colHeaderText = this.Columns[e.ColumnIndex].HeaderText;

				var colPropName = this.Columns[e.ColumnIndex].DataPropertyName;

				DisplayRow<T> displayRow = (DisplayRow<T>)this.Rows[e.RowIndex].Tag;
				if (displayRow == null)
				{
					base.OnCellFormatting(e);
					return;
				}

				// The group row shows its expand glyph, name and value in the column that matches
				// its depth.
				if (displayRow.IsGroup && e.ColumnIndex == displayRow.GroupDepth)
				{
					string arrow = displayRow.GroupIsCollapsed ? "\u23F5" : "\u23F7";

					object groupValue = displayRow.GetValue(displayRow.GroupedOn);
					e.Value = $"{arrow} {displayRow.GroupName}: {groupValue}";
				}

				//We need this for our math functions to display the correct value
				var dgvDisplayColumn = DisplayColumns.SingleOrDefault(x => x.DataBoundProperty.Name == colPropName);
				if (dgvDisplayColumn == null)
				{
					base.OnCellFormatting(e);
					return;
				}
				var val = displayRow.GetValue(dgvDisplayColumn.DataBoundProperty);

				//If we have a null item like a past date, we still need to add a control but without a value
				if (val == null && this.Rows[e.RowIndex].Cells[e.ColumnIndex].ValueType != typeof(object))
				{
					try
					{
						val = Activator.CreateInstance(this.Rows[e.RowIndex].Cells[e.ColumnIndex].ValueType);
					}
					catch (Exception)
					{
					}
				}

				//Reject non bound columns e.g. spacer columns
				if (!(this.Columns[e.ColumnIndex].Tag is DisplayColumn displayColumn))
					return;

				//Bold total value
				if (displayRow.IsGroup && DisplaySettings.BoldAggregateValues)
				{
					// Copies the style so the bold font does not change the shared cell style.
					e.CellStyle = new DataGridViewCellStyle(e.CellStyle)
					{
						Font = new Font(e.CellStyle.Font.FontFamily, e.CellStyle.Font.Size, FontStyle.Bold)
					};
				}

				// Privacy masking comes before zero blanking and the format callback, so masked
				// columns never show the real value.
				if (displayColumn.HideInPrivacyMode && UserSettings.Instance.PrivacyMode)
				{
					e.Value = displayColumn.PrivacyModeReplacementText;
				}
				else
				{
					//Remove zero values where required
					if (val != null && decimal.TryParse(val.ToString(), out decimal bdval) && bdval == decimal.Zero && displayColumn.DisplayZeroValuesAsBlank)
					{
						e.Value = null;
					}
					else if (val is Enum && displayColumn.DisplayEnumValuesAsBlank.Contains(val))
					{
						e.Value = null;
					}
					else
					{
						//Use Format method over formatting strings so we can enforce a use of a grouped by value when provided
						//this relies on the actual values and not the display
						if (displayColumn.FormatCellValueText != null)
						{
							//take the value from the cells and let our caller indenpendetly perform other operations.
							//We support changing only the display format, like a currency whilst grouping by the raw data
							e.Value = displayColumn.FormatCellValueText(displayRow, e.Value, val, displayColumn.FormatCellValueSelectedOption);
						}
						else if (displayColumn.DataGridViewColumnType != DataGridViewColumnType.DataGridViewImageColumn)
						{
							e.Value = val;
						}
					}
				}

				// An image column with no value skips the conditional styles and column
				// formatting.
				if (val == null && displayColumn.DataGridViewColumnType == DataGridViewColumnType.DataGridViewImageColumn)
				{
					base.OnCellFormatting(e);
					return;
				}

				// A group row falls back to the normal conditional style when no group style is
				// set.
				if (displayRow.IsGroup && displayColumn.ConditionalGroupRowCellStyle != null)
				{
					e.CellStyle = displayColumn.ConditionalGroupRowCellStyle(displayRow.Row, e.Value, e.CellStyle);
				}
				else if (displayColumn.ConditionalCellStyle != null)
				{
					e.CellStyle = displayColumn.ConditionalCellStyle(displayRow.Row, e.Value, e.CellStyle);
				}

				if (displayColumn.ColumnFormatting_SelectedFormat != ColumnFormatting.None)
				{
					// Runs after the style callbacks, so they see the value before this formatting
					// is applied.
					e.Value = Utils.FormatValue(e.Value, displayColumn.ColumnFormatting_SelectedFormat);
				}

				base.OnCellFormatting(e);
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error_UI(ex);
				}
				catch (Exception)
				{
				}
			}
		}

		protected override void OnSelectionChanged(EventArgs e)
		{
			base.OnSelectionChanged(e);
			if (!AllowUserSelection)
				return;

			// Selection set by code during virtual-mode fills or refreshes must not overwrite the
			// model's selection flags.
			if (_ignoreSelectionChangedDueToCellValueNeededSettingSelection)
				return;

			if (_ignoreSelectionChangedDueToGridRefresh)
				return;

			lock (_displayMemoryTableLockObject)
			{
				// The model's selection is rebuilt from scratch to mirror the grid's selected
				// rows.
				foreach (var item in _displayMemoryTable)
				{
					item.Selected = false;
				}
			}
			foreach (DataGridViewRow displayRow in this.SelectedRows)
			{
				if (displayRow.Tag != null)
				{
					DisplayRow<T>? row = displayRow.Tag as DisplayRow<T>;
					if (row != null)
					{
						row.Selected = true;
					}
				}
			}
		}

		protected override async void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
		{
			try
			{
				base.OnRowPostPaint(e);
				if (e.RowIndex == -1)
					return;

				DisplayRow<T> dataRow = (DisplayRow<T>)this.Rows[e.RowIndex].Tag;
				if (dataRow == null)
					return;

				if (!dataRow.IsGroup)
					return;

				if (_groupByColumns.Count == 0)
					return;

				var rowBounds = e.RowBounds;

				// Single throws unless exactly one display column binds the grouped property.
				var col = DisplayColumns.Single(x => x.DataBoundProperty.Name == _groupByColumns[dataRow.GroupDepth].DataBoundProperty.Name);

				int xStartPosition = base.RowHeadersVisible ? base.RowHeadersWidth : 0;

				// Sums the widths of the columns left of the group's depth. Example: row headers
				// 40 and depth 2 with two 20px columns gives x = 80.
				int howMuchToDraw = dataRow.IsGroup ? dataRow.GroupDepth : _groupByColumns.Count;
				for (int i = 0; i < howMuchToDraw; ++i)
				{
					xStartPosition += this.Columns[i].Width;
				}

				if (!dataRow.IsGroup)
					return;

				// Draws the separator under the deepest expanded group row, from the end of its
				// group column to the row's right edge.
				if (DisplaySettings.ShowVerticleLines && DisplaySettings.ShowHorizontalLines && dataRow.GroupDepth == _groupByColumns.Count - 1 && !dataRow.GroupIsCollapsed)
				{
					e.Graphics.DrawLine(new Pen(DisplaySettings.SeperatorColor), rowBounds.X + xStartPosition + this.Columns[dataRow.GroupDepth].Width - 1, rowBounds.Y + rowBounds.Height - 1, rowBounds.X + rowBounds.Width, rowBounds.Y + rowBounds.Height - 1);
				}

				if (DisplaySettings.ShowHorizontalLines)
				{
					int initialX = DisplaySettings.ShowVerticleLines ? rowBounds.X + xStartPosition : rowBounds.X;
					e.Graphics.DrawLine(new Pen(DisplaySettings.SeperatorColor), initialX, rowBounds.Y, rowBounds.X + rowBounds.Width, rowBounds.Y);
				}

				string arrow = dataRow.GroupIsCollapsed ? "\u23F5" : "\u23F7";

				Object groupValue = dataRow.GetValue(dataRow.GroupedOn);
				String displayText = $"{groupValue}";
				if (String.IsNullOrWhiteSpace(displayText))
					displayText = "Other";
				bool selected = (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected;

				Font font = new Font("Segoe UI", 9, FontStyle.Bold);
				SolidBrush brush = dataRow.CollapseGlyphHover ? new SolidBrush(Sandwich.Theming.ThemeColors.DGV_CollapeGlyphHoverColor) : new SolidBrush(selected ? DefaultCellStyle.SelectionForeColor : DefaultCellStyle.ForeColor);

				//measure text, V imp for the selection model as it underlines group text that is not required and overflows into other cells
				Size stringSize = System.Windows.Forms.TextRenderer.MeasureText(displayText, font);
				Rectangle groupedColumnRect = new Rectangle(xStartPosition, rowBounds.Y, _groupedColumnWidth, rowBounds.Height);

				System.Windows.Forms.TextRenderer.DrawText(e.Graphics, arrow, font, groupedColumnRect, brush.Color, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);

				int totalImageWidth = 0;

				foreach (var item in col.Prefixes)
				{
					Image? imageToRender = null;
					if (item.IsVisible && item.Type == DisplayColumnAffixType.Image)
					{

						object objPropertyValue = dataRow.GetValue(item.ValueProperty);
						if (objPropertyValue != null)
						{
							imageToRender = item.GetImageMethod(objPropertyValue);
						}
					}

					//Start from the left and make our way across the first row we hit in the group, starting from the first group column and putting some padding between then
					Rectangle imageRect = new Rectangle();
					if (imageToRender != null)
					{
						// Every visible image prefix starts at the same X next to the glyph area,
						// while totalImageWidth still adds each width for the text offset.
						imageRect.X = groupedColumnRect.X + groupedColumnRect.Width + 2;
						imageRect.Y = rowBounds.Y + (rowBounds.Height - imageToRender.Height) / 2;
						imageRect.Width = imageToRender.Width;
						imageRect.Height = imageToRender.Height;
						totalImageWidth += imageToRender.Width;
						e.Graphics.DrawImage(imageToRender, imageRect);
					}
				}
				Rectangle textRect = new Rectangle(groupedColumnRect.X + groupedColumnRect.Width + totalImageWidth, rowBounds.Y, stringSize.Width, rowBounds.Height);
				System.Windows.Forms.TextRenderer.DrawText(e.Graphics, displayText, font, textRect, brush.Color, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);


				//descriptive text
				Rectangle groupDescriptionQueryRect = new Rectangle(groupedColumnRect.X, groupedColumnRect.Y, groupedColumnRect.Width + totalImageWidth + textRect.Width, rowBounds.Height);
				// Records the area covered by the glyph, images and text for later hit tests.
				dataRow.GroupTitleRectangle = groupDescriptionQueryRect;

				//badge
				if (DisplaySettings.ShowGroupCount)
				{
					Font sFont = new Font(font.FontFamily, 7.5f);
					// The badge shows the number of items under the group, counted from its
					// flattened collection.
					var itemNumber = $"{dataRow.FlattenCollection(dataRow.Groups, false).Count}";
					var itemNumberWidth = TextRenderer.MeasureText(itemNumber, sFont).Width;
					e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

					Rectangle badgeRect = new Rectangle(groupDescriptionQueryRect.X + groupDescriptionQueryRect.Width + 7, rowBounds.Y, 30, rowBounds.Height);
					Rectangle badgeTextRect = new Rectangle(badgeRect.X + 5, badgeRect.Y + (badgeRect.Height - 10) / 2, itemNumberWidth, 12);

					using (var tBrush = new SolidBrush(Sandwich.Theming.ThemeColors.DGV_SeparatorColor))
					{
						//round
						e.Graphics.FillEllipse(tBrush, new Rectangle(badgeTextRect.X - badgeTextRect.Height / 2, badgeTextRect.Y, 12, 12));
						//round
						e.Graphics.FillEllipse(tBrush, new Rectangle(badgeTextRect.X + badgeTextRect.Width - (badgeTextRect.Height / 2), badgeTextRect.Y, 12, 12));
						//rectangle
						e.Graphics.FillRectangle(tBrush, badgeTextRect);
					}

					TextRenderer.DrawText(e.Graphics, itemNumber, sFont, badgeTextRect, DisplaySettings.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPadding);

					e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
					//Update the bounds of our group descriptive label so the cells of the row it overlaps can be repainted
					dataRow.GroupTitleRectangle = new Rectangle(groupDescriptionQueryRect.X, groupDescriptionQueryRect.Y, groupDescriptionQueryRect.Width + badgeRect.Width, groupDescriptionQueryRect.Height);
				}

				for (int i = 0; i < this.Rows[e.RowIndex].Cells.Count; ++i)
				{
					var cell = this.Rows[e.RowIndex].Cells[i];

					Rectangle cellRectangle = this.GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, true);
					// Only cells past the group-by columns are invalidated.
					if (cell.Style.Tag != "blank" && cellRectangle.IntersectsWith(groupDescriptionQueryRect) && cell.OwningColumn.DisplayIndex >= _groupByColumns.Count)
					{
						this.InvalidateCell(cell);
					}
				}
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error_UI(ex);
				}
				catch (Exception)
				{
				}
			}
		}

		protected override async void OnScroll(ScrollEventArgs e)
		{
			try
			{
				base.OnScroll(e);
				if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
				{
					// Group header text is drawn over several columns in post-paint, so after a
					// horizontal scroll every group row must be repainted to follow the new
					// offsets.
					foreach (DataGridViewRow visibleRow in this.Rows)
					{
						if (visibleRow.Tag != null)
						{
							DisplayRow<T>? row = visibleRow.Tag as DisplayRow<T>;
							if (row != null && row.IsGroup)
							{
								this.InvalidateRow(visibleRow.Index);
							}
						}
					}
					// Handles pending messages at once so the group rows are repainted during the
					// scroll. A grid without a window (the main window closing) has nothing to repaint,
					// and on Mono DoEvents would take the quit message that closing the main window posted.
					if (IsHandleCreated)
						Application.DoEvents();
				}
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error_UI(ex);
				}
				catch (Exception)
				{
				}
			}
		}

		protected override async void OnColumnWidthChanged(DataGridViewColumnEventArgs e)
		{
			try
			{
				base.OnColumnWidthChanged(e);
				// The whole grid is repainted because group headers span several columns, whose
				// positions have moved.
				this.Invalidate();

				var displayColumn = e.Column?.Tag as DisplayColumn;
				if (displayColumn != null)
				{
					// Stores the new width on the bound column so the layout keeps it when it is
					// rebuilt.
					displayColumn.ColumnWidth = e.Column.Width;
				}

			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error_UI(ex);
				}
				catch (Exception)
				{
				}
			}
		}
		#endregion
	}
}
