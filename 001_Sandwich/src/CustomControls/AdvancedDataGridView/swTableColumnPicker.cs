/*
 * Dialog that lets the user choose which of a grid's columns are shown and in what order, working
 * on a private copy of the grid's DisplayColumn list. The constructor makes the copy. The add,
 * remove, move, double-click and drag-drop handlers edit it, and it is written back to the grid
 * only when Proceed is pressed. Every edit changes IsVisible or ColumnIndex on the working list
 * and then calls RepopulateListBoxes, which rebuilds both list boxes from scratch, so handlers
 * reselect the moved items afterwards. Drag-and-drop is spread across mouse, drag and paint
 * handlers that share three fields describing the drag in progress. Window size and position are
 * kept in user settings under the form's Name.
 */
using Newtonsoft.Json;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms;
using static Sandwich.PortfolioManager.Forms.AdvancedGridViewTemplate;
using Sandwich.ServiceProviders;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public partial class swTableColumnPicker : Form
    {
        /// <summary>
        /// Grid whose columns are edited; the constructor reads its name and columns, and
        /// btnOK_Click updates it.
        /// </summary>
        private IswDataGridView _dgv;
        /// <summary>
        /// Private copy of the grid's columns and the source of truth for both list boxes, which
        /// only mirror it ordered by ColumnIndex.
        /// </summary>
        private List<DisplayColumn> _displayColumnsWorkingList;
        /// <summary>
        /// Area around the mouse-down point that the cursor must leave before a drag starts;
        /// Rectangle.Empty means no drag may start.
        /// </summary>
        private Rectangle _dragBoxFromMouseDown;
        /// <summary>
        /// List box the cursor is currently dragging over; clb_DragEnter sets it, and leave or drop
        /// clears it.
        /// </summary>
        private swListBox? _draggedOverListBox;
        /// <summary>
        /// Row position inside _draggedOverListBox where a drop would insert, or -1 for none; it
        /// equals Items.Count when the cursor is below the last row.
        /// </summary>
        private int _newIndexRelativeToListBox = -1;

        public swTableColumnPicker()
        {
            InitializeComponent();
            // Keeps the background in step with theme switches while the dialog is open; the Load
            // handler sets the initial colour.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            BackColor = ThemeColors.FRM_BackColor;
        }

        public swTableColumnPicker(IswDataGridView dgv) :
            this()
        {
            // The template save button is shown only in debug builds.
            if (MITEVEX.Core.Utilities.BuildConfigStatics.IsDebug)
            {
                ucSaveTemplate.Visible = true;
            }

            _dgv = dgv;

            // Offers the stored templates for this grid, looked up by the grid's Name.
            cddmTemplates.AddRange(AdvancedGridViewTemplate.GetTemplate(_dgv.Name));

            // Round-tripping through JSON builds new DisplayColumn objects, so edits here leave
            // the grid's own columns untouched until Proceed, and Cancel simply discards the copy.
            string jsonCopy = JsonConvert.SerializeObject(_dgv.DisplayColumns);
            _displayColumnsWorkingList = JsonConvert.DeserializeObject<List<DisplayColumn>>(jsonCopy);
            RepopulateListBoxes();
        }

        /// <summary>
        /// Toggles the visibility of the double-clicked column, which moves it to the other list,
        /// then selects it in whichever list now holds it. A column that does not allow visibility
        /// changes stays where it is but is still reselected.
        /// </summary>
        private async void clb_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (sender is not swListBox clb)
                {
                    return;
                }

                // NoMatches means the click landed on empty space rather than a row, so nothing
                // changes.
                int index = clb.IndexFromPoint(e.Location);
                if (index != System.Windows.Forms.ListBox.NoMatches)
                {
                    if (clb.Items[index] is DisplayColumn col)
                    {
                        if (col.AllowUserToChangeVisibility)
                        {
                            col.IsVisible = !col.IsVisible;
                        }

                        // Rebuild first, because RepopulateListBoxes clears both lists and any
                        // selection made before it would be lost.
                        RepopulateListBoxes();

                        if (col.IsVisible)
                        {
                            clbAddedColumns.SelectedItem = col;
                        }
                        else
                        {
                            clbAvailableColumns.SelectedItem = col;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // The handler is async void, so exceptions are logged here; a failure of the
                // logger itself is swallowed so nothing escapes to the message loop.
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "clb_MouseDoubleClick"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Shows the header and tooltip text of a single selected column; the placeholders come
        /// back for a multi-selection, an empty selection or an item that is not a column.
        /// </summary>
        private async void clb_SelectedIndexChanged(object? sender, EventArgs e)
        {
            try
            {
                if (sender is not swListBox clb)
                {
                    lblColumnName.Text = "Column Name";
                    lblColumnDescription.Text = "Description";
                    return;
                }

                if (clb.SelectedItems.Count > 1)
                {
                    lblColumnName.Text = "Column Name";
                    lblColumnDescription.Text = "Description";
                    return;
                }

                if (clb.SelectedItem is not DisplayColumn col)
                {
                    lblColumnName.Text = "Column Name";
                    lblColumnDescription.Text = "Description";
                    return;
                }

                // Only one list holds a selection at a time. Clearing the other list can raise
                // this handler for it, but the labels below are set afterwards and take effect.
                if (clb == clbAvailableColumns)
                {
                    clbAddedColumns.SelectedItems.Clear();
                }
                else if (clb == clbAddedColumns)
                {
                    clbAvailableColumns.SelectedItems.Clear();
                }

                lblColumnName.Text = col.ColumnHeader;
                lblColumnDescription.Text = col.ToolTipText;
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "clb_SelectedIndexChanged"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Makes every selected available column visible, then reselects those columns in the
        /// Selected list once it has been rebuilt.
        /// </summary>
        private async void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                List<DisplayColumn> displayColumns = new List<DisplayColumn>();
                foreach (object item in clbAvailableColumns.SelectedItems)
                {
                    if (item is DisplayColumn col)
                    {
                        if (col.AllowUserToChangeVisibility)
                        {
                            col.IsVisible = true;
                        }

                        clbAddedColumns.SelectedItem = col;

                        displayColumns.Add(col);
                    }
                }

                RepopulateListBoxes();

                // Rebuilding clears all selection; the same object references are found in the new
                // Items, so adding them restores the selection in the destination list.
                foreach (DisplayColumn item in displayColumns)
                {
                    clbAddedColumns.SelectedItems.Add(item);
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "btnAdd_Click"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Mirror of btnAdd_Click: hides the selected columns that allow it and reselects them in
        /// the Available list after the rebuild.
        /// </summary>
        private async void btnRemove_Click(object sender, EventArgs e)
        {
            try
            {
                List<DisplayColumn> displayColumns = new List<DisplayColumn>();
                foreach (object item in clbAddedColumns.SelectedItems)
                {
                    if (item is DisplayColumn col)
                    {
                        if (col.AllowUserToChangeVisibility)
                        {
                            col.IsVisible = false;
                        }

                        clbAvailableColumns.SelectedItem = col;

                        displayColumns.Add(col);
                    }
                }

                RepopulateListBoxes();

                foreach (DisplayColumn item in displayColumns)
                {
                    clbAvailableColumns.SelectedItems.Add(item);
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "btnRemove_Click"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Moves each selected row up past the nearest unselected row above it by swapping
        /// ColumnIndex values. The list box Items keep their old order until the rebuild, so later
        /// items look up positions as they were. For A0 B1 C2 with B and C selected, B swaps with A
        /// (B0 A1), then C skips the selected B and swaps with A (C1 A2), giving B C A.
        /// </summary>
        private async void btnMoveUp_Click(object sender, EventArgs e)
        {
            try
            {
                List<DisplayColumn> displayColumns = new List<DisplayColumn>();
                foreach (object item in clbAddedColumns.SelectedItems)
                {
                    if (item is DisplayColumn itemDataGridViewColumn)
                    {
                        int currentIndex = clbAddedColumns.Items.IndexOf(itemDataGridViewColumn);
                        // A selected row already at the top blocks the whole move and the handler
                        // returns.
                        if (currentIndex <= 0)
                        {
                            return;
                        }
                        int indexMoveDown = 1;
                        // Skips over a run of selected rows directly above; if that run reaches
                        // row 0, there is no free slot to move into.
                        while (clbAddedColumns.SelectedIndices.Contains(currentIndex - indexMoveDown))
                        {
                            if (currentIndex - indexMoveDown == 0)
                            {
                                return;
                            }
                            indexMoveDown++;
                        }

                        if (clbAddedColumns.Items[currentIndex - indexMoveDown] is DisplayColumn itemDataGridViewColumnToSwitchWith)
                        {
                            // Swapping ColumnIndex values, not list positions, is what reorders
                            // the list, because RepopulateListBoxes sorts by ColumnIndex; hidden
                            // columns keep their own indices in between.
                            int passThruDisplayIndex = itemDataGridViewColumn.ColumnIndex;
                            itemDataGridViewColumn.ColumnIndex = itemDataGridViewColumnToSwitchWith.ColumnIndex;
                            itemDataGridViewColumnToSwitchWith.ColumnIndex = passThruDisplayIndex;

                            displayColumns.Add(itemDataGridViewColumn);
                        }
                    }
                }

                RepopulateListBoxes();

                foreach (DisplayColumn item in displayColumns)
                {
                    clbAddedColumns.SelectedItems.Add(item);
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "btnMoveUp_Click"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Moves the selected block down one row. Each selected row, taken top to bottom, swaps
        /// ColumnIndex with whichever row sits below it in the not-yet-rebuilt list, even a
        /// selected one, so the first unselected row below ends up above the block. For A0 B1 C2 D3
        /// with A and B selected, A and B swap (A1 B0), then B and C swap (B2 C0), giving C A B D.
        /// </summary>
        private async void btnMoveDown_Click(object sender, EventArgs e)
        {
            try
            {
                List<DisplayColumn> displayColumns = new List<DisplayColumn>();
                int highestSelectedIndex = 0;
                foreach (int highestSelectedIndexTest in clbAddedColumns.SelectedIndices)
                {
                    highestSelectedIndex = Math.Max(highestSelectedIndex, highestSelectedIndexTest);
                }
                // Nothing moves when the lowest selected row is already last; with no selection
                // the maximum stays 0, so a single-item list also returns here.
                if (highestSelectedIndex == clbAddedColumns.Items.Count - 1)
                {
                    return;
                }

                foreach (object item in clbAddedColumns.SelectedItems)
                {
                    if (item is DisplayColumn itemDataGridViewColumn)
                    {
                        if (clbAddedColumns.Items.IndexOf(itemDataGridViewColumn) < clbAddedColumns.Items.Count - 1)
                        {
                            if (clbAddedColumns.Items[clbAddedColumns.Items.IndexOf(itemDataGridViewColumn) + 1] is DisplayColumn itemDataGridViewColumnToSwitchWith)
                            {
                                int passThruDisplayIndex = itemDataGridViewColumn.ColumnIndex;
                                itemDataGridViewColumn.ColumnIndex = itemDataGridViewColumnToSwitchWith.ColumnIndex;
                                itemDataGridViewColumnToSwitchWith.ColumnIndex = passThruDisplayIndex;

                                displayColumns.Add(itemDataGridViewColumn);
                            }
                        }
                    }
                }

                RepopulateListBoxes();

                foreach (DisplayColumn item in displayColumns)
                {
                    clbAddedColumns.SelectedItems.Add(item);
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "btnMoveDown_Click"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Rebuilds both lists from the working list in ColumnIndex order. Visible columns go to
        /// Selected, and hidden columns the user may show go to Available. Hidden columns the user
        /// may not show appear in neither.
        /// </summary>
        private void RepopulateListBoxes()
        {
            clbAvailableColumns.Items.Clear();
            clbAddedColumns.Items.Clear();

            foreach (DisplayColumn col in _displayColumnsWorkingList.OrderBy(x => x.ColumnIndex))
            {
                if (col.IsVisible)
                {
                    clbAddedColumns.Items.Add(col);
                }
                else
                {
                    if (col.AllowUserToChangeVisibility)
                    {
                        clbAvailableColumns.Items.Add(col);
                    }
                }
            }
        }

        /// <summary>
        /// Hands the working list to the grid and closes the modal dialog with OK. If the update
        /// throws, the error is logged and the dialog stays open because DialogResult is never set.
        /// </summary>
        private async void btnOK_Click(object? sender, EventArgs e)
        {
            try
            {
                await _dgv.UpdateDisplayColumnsFrom(_displayColumnsWorkingList);

                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "btnOK_Click"); } catch (Exception) { }
            }
        }

        private void ucFormFooter1_Cancel(object? sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Replaces the working list with a fresh copy of the template's columns, discarding
        /// unsaved edits; the copy keeps later edits from changing the template's own objects.
        /// </summary>
        private async void cddmTemplates_SelectedItemChanged(object? sender, EventArgs e)
        {
            try
            {
                if (cddmTemplates.SelectedItem is AdvancedGridViewTemplate template)
                {
                    string templateJson = JsonConvert.SerializeObject(template.DisplayColumns);
                    _displayColumnsWorkingList = JsonConvert.DeserializeObject<List<DisplayColumn>>(templateJson);
                    RepopulateListBoxes();
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "cddmTemplates_SelectedItemChanged"); } catch (Exception) { }
            }
        }

        private async void frmColumnPicker_FormClosing(object? sender, FormClosingEventArgs e)
        {
            try
            {
                // Layout is saved on every close, whether by Proceed, Cancel or the window frame.
                SaveFormLayout();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "frmColumnPicker_FormClosing"); } catch (Exception) { }
            }
        }

        private void SaveFormLayout()
        {
            // Settings are matched by form Name; SingleOrDefault throws if two entries share it,
            // and the closing handler logs that exception.
            FormLayoutSettings? formLayoutSettings = UserSettings.Instance.FormLayoutSettings.SingleOrDefault(x => x.FormName == Name);
            if (formLayoutSettings == null)
            {
                formLayoutSettings = new FormLayoutSettings
                {
                    FormName = Name
                };
                UserSettings.Instance.FormLayoutSettings.Add(formLayoutSettings);
            }

            formLayoutSettings.GetFormLocationAndSize(this);

            UserSettings.Instance.Save();
        }

        private async void frmColumnPicker_Load(object? sender, EventArgs e)
        {
            try
            {
                BackColor = ThemeColors.FRM_BackColor;
                LoadFormLayout();
                // Centering runs after the saved layout is applied, so the stored size is kept
                // while the window is placed over its parent.
                CenterToParent();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "frmColumnPicker_Load"); } catch (Exception) { }
            }
        }

        private void LoadFormLayout()
        {
            FormLayoutSettings? formLayoutSettings = UserSettings.Instance.FormLayoutSettings.SingleOrDefault(x => x.FormName == Name);
            if (formLayoutSettings == null)
            {
                return;
            }

            formLayoutSettings.SetFormLocationsAndSize(this);
        }

        /// <summary>
        /// Records which list box is under the drag; clb_GiveFeedback reads it to find the
        /// insertion row, and clb_DragDrop selects the dropped column in it.
        /// </summary>
        private async void clb_DragEnter(object? sender, DragEventArgs e)
        {
            try
            {
                if (sender is swListBox listBox)
                {
                    _draggedOverListBox = listBox;
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "clb_DragEnter"); } catch (Exception) { }
            }
        }

        private async void clb_DragLeave(object? sender, EventArgs e)
        {
            try
            {
                // Repainting removes any insertion line drawn by clbAddedColumns_DrawItem before
                // the target is forgotten.
                _draggedOverListBox.Invalidate();
                _draggedOverListBox = null;
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "clb_DragLeave"); } catch (Exception) { }
            }
        }

        private async void clb_DragOver(object? sender, DragEventArgs e)
        {
            try
            {
                // Only data stored under the DisplayColumn format by clb_MouseMove is accepted,
                // and only as a move.
                if (e.Data?.GetDataPresent(nameof(DisplayColumn)) == true)
                {
                    e.Effect = DragDropEffects.Move;
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "clb_DragOver"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// A drop does two things: it moves a column between lists by flipping IsVisible, and, for
        /// drops onto Selected, it reorders by shifting ColumnIndex values across the whole working
        /// list.
        /// </summary>
        private async void clb_DragDrop(object? sender, DragEventArgs e)
        {
            try
            {
                bool updateListBoxes = false;
                if (sender is not swListBox clb)
                {
                    return;
                }

                object? draggedItem = e.Data?.GetData(nameof(DisplayColumn));
                if (draggedItem is not DisplayColumn displayColumn)
                {
                    return;
                }

                if (sender == clbAddedColumns && 
                    displayColumn.IsVisible == false && 
                    displayColumn.AllowUserToChangeVisibility == true)
                {
                    displayColumn.IsVisible = true;
                    updateListBoxes = true;
                }
                else if (sender == clbAvailableColumns && 
                         displayColumn.IsVisible == true && 
                         displayColumn.AllowUserToChangeVisibility == true)
                {
                    displayColumn.IsVisible = false;
                    updateListBoxes = true;
                }

                // Drops onto Available only change visibility; the insertion row is ignored there.
                if (clb == clbAvailableColumns)
                {
                    _newIndexRelativeToListBox = -1;
                }

                int newColumnIndex;

                // The target ColumnIndex is taken from the row at the insertion point, or is one
                // past the last row's index when dropping below the end.
                if (_newIndexRelativeToListBox != -1)
                {
                    newColumnIndex = -1;
                    if (_newIndexRelativeToListBox < clb.Items.Count)
                    {
                        if (clb.Items[_newIndexRelativeToListBox] is DisplayColumn item)
                        {
                            newColumnIndex = item.ColumnIndex;
                        }
                    }
                    else
                    {
                        if (clb.Items[clb.Items.Count - 1] is DisplayColumn item)
                        {
                            newColumnIndex = item.ColumnIndex + 1;
                        }
                    }

                    // Dropping a column onto its own position is not a move.
                    if (newColumnIndex == displayColumn.ColumnIndex)
                    {
                        newColumnIndex = -1;
                    }

                    if (newColumnIndex != -1)
                    {
                        updateListBoxes = true;

                        // Moving up: every column from the target up to the old position shifts
                        // down one slot. For A0 B1 C2 D3, dragging D onto B's row gives target 1;
                        // B and C become 2 and 3, and D becomes 1, giving A D B C.
                        if (newColumnIndex < displayColumn.ColumnIndex)
                        {
                            foreach (DisplayColumn dataGridViewColumn in _displayColumnsWorkingList.Where(x => x.ColumnIndex >= newColumnIndex && x.ColumnIndex < displayColumn.ColumnIndex))
                            {
                                dataGridViewColumn.ColumnIndex += 1;
                            }
                        }
                        else
                        {
                            // Moving down: the insertion line sits above the target row, so the
                            // column lands one before it and the columns in between shift up. For
                            // A0 B1 C2 D3, dragging A onto D's row turns target 3 into 2; B and C
                            // become 0 and 1, and A becomes 2, giving B C A D.
                            newColumnIndex -= 1;
                            foreach (DisplayColumn dataGridViewColumn in _displayColumnsWorkingList.Where(x => x.ColumnIndex > displayColumn.ColumnIndex && x.ColumnIndex <= newColumnIndex))
                            {
                                dataGridViewColumn.ColumnIndex -= 1;
                            }
                        }

                        displayColumn.ColumnIndex = newColumnIndex;
                    }
                }

                if (updateListBoxes)
                {
                    RepopulateListBoxes();
                }

                // Selects the dropped column in the list it landed on, then clears the shared drag
                // state for the next drag.
                _draggedOverListBox.Focus();
                _draggedOverListBox.SelectedItem = displayColumn;

                _draggedOverListBox = null;
                _newIndexRelativeToListBox = -1;
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "clb_DragDrop"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Every press clears the insertion point, and a drag box is set only when a column is
        /// already selected.
        /// </summary>
        private async void clb_MouseDown(object? sender, MouseEventArgs e)
        {
            try
            {
                _newIndexRelativeToListBox = -1;
                if (sender is not swListBox clb ||
                    clb.SelectedItem is not DisplayColumn)
                {
                    _dragBoxFromMouseDown = Rectangle.Empty;
                    return;
                }

                // Remember the point where the mouse down occurred. 
                // The DragSize indicates the size that the mouse can move 
                // before a drag event should be started.                
                Size dragSize = SystemInformation.DragSize;

                // Create a rectangle using the DragSize, with the mouse position being
                // at the center of the rectangle.
                _dragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "clb_MouseDown"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Starts the drag once the left button is held and the cursor has left the drag box. The
        /// selected column travels under the DisplayColumn format name, which clb_DragOver and
        /// clb_DragDrop look for.
        /// </summary>
        private async void clb_MouseMove(object? sender, MouseEventArgs e)
        {
            try
            {
                if ((e.Button & MouseButtons.Left) != MouseButtons.Left)
                {
                    return;
                }

                if (sender is not swListBox clb)
                {
                    return;
                }

                if (clb.SelectedItem is not DisplayColumn selectedItem)
                {
                    return;
                }

                if (_dragBoxFromMouseDown != Rectangle.Empty && !_dragBoxFromMouseDown.Contains(e.X, e.Y))
                {
                    // DoDragDrop blocks until the drop or cancel, and the drag events and
                    // clb_GiveFeedback run during that time.
                    DragDropEffects dragDropEffects = clb.DoDragDrop(new DataObject(nameof(DisplayColumn), selectedItem), DragDropEffects.Move);
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "clb_MouseMove"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Paints only the insertion marker for clbAddedColumns: a line across the top of the
        /// target row, or across the bottom of the last row when the target is one past the end.
        /// Each row's redraw checks whether it is the row concerned.
        /// </summary>
        private async void clbAddedColumns_DrawItem(object? sender, DrawItemEventArgs e)
        {
            try
            {
                if (sender is not swListBox listBox)
                {
                    _newIndexRelativeToListBox = -1;
                    _dragBoxFromMouseDown = Rectangle.Empty;
                    return;
                }

                if (e.Index == -1)
                {
                    return;
                }

                using Pen pen = new Pen(Color.Silver);

                if (_newIndexRelativeToListBox == e.Index)
                {
                    Rectangle rect = listBox.GetItemRectangle(_newIndexRelativeToListBox);
                    e.Graphics.DrawLine(pen, rect.X, rect.Y, rect.Width, rect.Y);
                    return;
                }

                if (_newIndexRelativeToListBox == listBox.Items.Count)
                {
                    Rectangle rect = listBox.GetItemRectangle(_newIndexRelativeToListBox - 1);
                    e.Graphics.DrawLine(pen, rect.X, rect.Bottom, rect.Width, rect.Bottom);
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "clbAddedColumns_DrawItem"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Runs on the source list during a drag and turns the cursor position into an insertion
        /// row in the list being dragged over, repainting only when that row changes.
        /// </summary>
        private async void clb_GiveFeedback(object? sender, GiveFeedbackEventArgs e)
        {
            try
            {
                if (_draggedOverListBox == null || sender is not swListBox clb || clb.SelectedItem is not DisplayColumn)
                {
                    _newIndexRelativeToListBox = -1;
                    _dragBoxFromMouseDown = Rectangle.Empty;
                    return;
                }

                Point pnt = _draggedOverListBox.PointToClient(Cursor.Position);
                int index = _draggedOverListBox.IndexFromPoint(pnt);
                if (index == -1 || _draggedOverListBox.Items.Count == 0)
                {
                    _newIndexRelativeToListBox = -1;
                    _draggedOverListBox.Invalidate();
                    return;
                }

                // A point below the last row can still map to the last row, so a cursor lower than
                // the rows' total height means insert at the end. With ItemHeight 20 and 5 rows, Y
                // 105 exceeds 100 and gives index 5.
                if (index == _draggedOverListBox.Items.Count - 1)
                {
                    if (pnt.Y > _draggedOverListBox.Items.Count * _draggedOverListBox.ItemHeight)
                    {
                        index = _draggedOverListBox.Items.Count;
                    }
                }

                if (index == _newIndexRelativeToListBox)
                {
                    return;
                }

                _newIndexRelativeToListBox = index;
                _draggedOverListBox.Invalidate();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "clb_GiveFeedback"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Debug-only: asks for a template name, then an optional description, stores the working
        /// list itself as a template for this grid, and copies Json to the clipboard for pasting
        /// into code. The clipboard copy and message also run when the name prompt is cancelled.
        /// </summary>
        private void ucSaveTemplate_Click(object? sender, EventArgs e)
        {
            frmInputBox frmInputBox = new frmInputBox();
            if (frmInputBox.ShowDialog() == DialogResult.OK)
            {
                AdvancedGridViewTemplate agvt = new AdvancedGridViewTemplate
                {
                    DataGridName = _dgv.Name,
                    DisplayColumns = _displayColumnsWorkingList,
                    TemplateName = frmInputBox.Value
                };

                if (frmInputBox.ShowDialog() == DialogResult.OK)
                {
                    agvt.TemplateDescription = frmInputBox.Value;
                }

                AddOrUpdateTemplate(agvt);
            }

            Clipboard.SetText(Json);
            swMessageBox.Show("The new complete JSON has been placed on your clipboard.\n" +
                "This includes all templates for all tables.\n" +
                "You can use this to update the _templatesJson parameter in code.");
        }
    }
}
