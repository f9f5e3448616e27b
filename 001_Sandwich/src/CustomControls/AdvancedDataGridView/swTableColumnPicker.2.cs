/*
 * Lets the user choose which of a grid's columns are shown and in what order, using two list boxes
 * (hidden and shown columns) with buttons, double-click, drag and drop and saved templates. Every
 * edit changes only IsVisible or ColumnIndex on a private working copy of the grid's
 * DisplayColumns, then RepopulateListBoxes rebuilds both boxes from that copy sorted by
 * ColumnIndex. Nothing reaches the grid until the footer's Accept calls UpdateDisplayColumnsFrom.
 * Dragging relies on state shared by the mouse and drag handlers: MouseDown sets a dead zone,
 * MouseMove starts the drag, DragEnter records the target box, GiveFeedback tracks the insertion
 * slot that DrawItem paints, and DragDrop consumes and resets it all. The form's saved layout is
 * applied on Load and written back to UserSettings on closing.
 */
using Newtonsoft.Json;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;

namespace Sandwich.CustomControls.AdvancedDataGridView;

public partial class swTableColumnPicker : Form
{
    /// <summary>
    /// Grid whose columns are being edited; only the constructor that takes a grid sets it, so the
    /// parameterless constructor leaves it null.
    /// </summary>
    private IswDataGridView _dgv;
    /// <summary>
    /// Insertion slot in the box being dragged over, or -1 for none; a value equal to Items.Count
    /// means after the last item.
    /// </summary>
    private int _newIndexRelativeToListBox = -1;
    /// <summary>
    /// Working copy that all edits change; the two list boxes only show it, so it is the single
    /// source of order and visibility.
    /// </summary>
    private List<DisplayColumn> _displayColumnsWorkingList;
    /// <summary>
    /// Area around the mouse-down point that the pointer must leave before a drag starts;
    /// Rectangle.Empty means no drag may start.
    /// </summary>
    private Rectangle _dragBoxFromMouseDown;
    /// <summary>
    /// List box currently under a drag, set in DragEnter and cleared in DragLeave and DragDrop.
    /// </summary>
    private swListBox _draggedOverListBox;

    public swTableColumnPicker()
    {
        InitializeComponent();
        // Keeps BackColor in step with theme switches made while the dialog is open; Load applies
        // the current theme once.
        ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
    }

    private void ThemeColors_ThemeChanged(object sender, EventArgs e) => BackColor = ThemeColors.FRM_BackColor;

    /// <summary>
    /// Chains to this() so InitializeComponent has created cddmTemplates and the list boxes before
    /// they are filled here.
    /// </summary>
    public swTableColumnPicker(IswDataGridView dgv) : this()
    {
        _dgv = dgv;
        cddmTemplates.AddRange(AdvancedGridViewTemplate.GetTemplate(_dgv.Name));
        // Serializing and deserializing produces new DisplayColumn objects, so edits leave the
        // grid's own columns untouched until Accept.
        var json = JsonConvert.SerializeObject(_dgv.DisplayColumns);
        _displayColumnsWorkingList = JsonConvert.DeserializeObject<List<DisplayColumn>>(json);
        RepopulateListBoxes();
    }

    private void clb_MouseDoubleClick(object sender, MouseEventArgs e)
    {
        try
        {
            var clb = sender as swListBox;
            if (clb == null) return;
            // IndexFromPoint gives -1 when the double-click hits no item, which the next check
            // filters out.
            var index = clb.IndexFromPoint(e.Location);
            if (index != -1)
            {
                if (clb.Items[index] is DisplayColumn displayColumn)
                {
                    // Locked columns do not toggle, but the boxes are still rebuilt and the item
                    // reselected in whichever box now holds it.
                    if (displayColumn.AllowUserToChangeVisibility)
                    {
                        displayColumn.IsVisible = !displayColumn.IsVisible;
                    }

                    RepopulateListBoxes();
                    if (displayColumn.IsVisible) clbAddedColumns.SelectedItem = displayColumn;
                    else clbAvailableColumns.SelectedItem = displayColumn;
                }
            }
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex);
        }
    }

    /// <summary>
    /// Shows the header and tooltip of a single selected column, and falls back to the placeholder
    /// texts when the sender isn't a swListBox, several items are selected or nothing is selected.
    /// </summary>
    private void clb_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            var clb = sender as swListBox;
            if (clb == null)
            {
                lblColumnName.Text = "Column Name";
                lblColumnDescription.Text = "Description";
                return;
            }

            //One item at a tiem description
            if (clb.SelectedItems.Count > 1)
            {
                lblColumnName.Text = "Column Name";
                lblColumnDescription.Text = "Description";
                return;
            }

            var displayColumn = clb.SelectedItem as DisplayColumn;
            if (displayColumn == null)
            {
                lblColumnName.Text = "Column Name";
                lblColumnDescription.Text = "Description";
                return;
            }

            // Only one box keeps a selection at a time; the labels are set after this clearing, so
            // they end up showing this box's item even if the clearing re-enters this handler.
            if (clb == clbAvailableColumns) clbAddedColumns.SelectedItems.Clear();
            else if (clb == clbAddedColumns) clbAvailableColumns.SelectedItems.Clear();

            lblColumnName.Text = displayColumn.ColumnHeader;
            lblColumnDescription.Text = displayColumn.ToolTipText;
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex);
        }
    }

    private void btnAdd_Click(object sender, EventArgs e)
    {
        try
        {
            var selected = new List<DisplayColumn>();
            // Newly shown columns keep their ColumnIndex, so after the rebuild they appear among
            // the selected columns at that position rather than at the end.
            foreach (var item in clbAvailableColumns.SelectedItems)
            {
                if (item is DisplayColumn displayColumn)
                {
                    if (displayColumn.AllowUserToChangeVisibility)
                    {
                        displayColumn.IsVisible = true;
                    }

                    clbAddedColumns.SelectedItem = displayColumn;
                    selected.Add(displayColumn);
                }
            }

            RepopulateListBoxes();
            // Items.Clear in RepopulateListBoxes drops the selection, so the moved columns are
            // reselected afterwards in their new box.
            foreach (var item in selected) clbAddedColumns.SelectedItems.Add(item);
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex);
        }
    }

    private void btnRemove_Click(object sender, EventArgs e)
    {
        try
        {
            var selected = new List<DisplayColumn>();
            foreach (var item in clbAddedColumns.SelectedItems)
            {
                if (item is DisplayColumn displayColumn)
                {
                    // A shown column that is locked stays visible and therefore stays in the
                    // selected box after the rebuild.
                    if (displayColumn.AllowUserToChangeVisibility)
                    {
                        displayColumn.IsVisible = false;
                    }

                    clbAvailableColumns.SelectedItem = displayColumn;
                    selected.Add(displayColumn);
                }
            }

            RepopulateListBoxes();
            foreach (var item in selected) clbAvailableColumns.SelectedItems.Add(item);
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex);
        }
    }

    /// <summary>
    /// Moves each selected column one place up by swapping its ColumnIndex with the unselected item
    /// just above its contiguous selected block; with A=0,B=1,C=2,D=3 and C,D selected, C swaps
    /// with B (C=1,B=2), then D also swaps with B (D=2,B=3), giving A,C,D,B.
    /// </summary>
    private void btnMoveUp_Click(object sender, EventArgs e)
    {
        try
        {
            var selected = new List<DisplayColumn>();
            foreach (var item in clbAddedColumns.SelectedItems)
            {
                if (item is DisplayColumn displayColumn)
                {
                    var currentIndex = clbAddedColumns.Items.IndexOf(displayColumn);
                    // SelectedItems lists items top-down, so an item at index 0 is met first and
                    // the method returns before any swap or rebuild.
                    if (currentIndex <= 0) return; //If any is already at the top do nothing
                    var topOfBlock = 1;
                    //If there are multiple cells selected this makes everything shift up the correct amount
                    while (clbAddedColumns.SelectedIndices.Contains(currentIndex - topOfBlock))
                    {
                        if (currentIndex - topOfBlock == 0)
                            return; //If we are in a block that reaches the top do nothing
                        topOfBlock++;
                    }

                    //Does not have children so we swap with the one above. 
                    if (clbAddedColumns.Items[currentIndex - topOfBlock] is DisplayColumn above)
                    {
                        // The box is not rebuilt inside the loop, so Items still reflects the old
                        // order while ColumnIndex values are already being swapped.
                        var aboveIndex = above.ColumnIndex;
                        above.ColumnIndex = displayColumn.ColumnIndex;
                        displayColumn.ColumnIndex = aboveIndex;
                        selected.Add(displayColumn);
                    }
                }
            }

            RepopulateListBoxes();
            foreach (var item in selected) clbAddedColumns.SelectedItems.Add(item);
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex);
        }
    }

    /// <summary>
    /// Moves each selected column one place down by swapping ColumnIndex with the item directly
    /// below; with A=0,B=1,C=2,D=3 and B,C selected, B swaps with C (B=2,C=1), then C swaps with D
    /// (C=3,D=1), giving A,D,B,C.
    /// </summary>
    private void btnMoveDown_Click(object sender, EventArgs e)
    {
        try
        {
            var selected = new List<DisplayColumn>();
            var largestIndex = 0;
            foreach (var index in clbAddedColumns.SelectedIndices) largestIndex = Math.Max(largestIndex, (int) index);

            // When the lowest selected item is already last, nothing moves and the boxes are not
            // rebuilt.
            if (largestIndex == clbAddedColumns.Items.Count - 1) return; //already at the bottom
            foreach (var item in clbAddedColumns.SelectedItems)
            {
                if (item is DisplayColumn displayColumn)
                {
                    if (clbAddedColumns.Items.IndexOf(displayColumn) < clbAddedColumns.Items.Count - 1)
                        if (clbAddedColumns.Items[clbAddedColumns.Items.IndexOf(displayColumn) + 1] is
                            DisplayColumn below)
                        {
                            var belowIndex = displayColumn.ColumnIndex;
                            displayColumn.ColumnIndex = below.ColumnIndex;
                            below.ColumnIndex = belowIndex;
                            selected.Add(displayColumn);
                        }
                }
            }

            RepopulateListBoxes();
            foreach (var item in selected) clbAddedColumns.SelectedItems.Add(item);
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex);
        }
    }

    /// <summary>
    /// Rebuilds both boxes in ColumnIndex order: every visible column goes to the selected box,
    /// locked or not, while hidden columns are listed only if the user may change them, so locked
    /// hidden columns appear in neither box.
    /// </summary>
    private void RepopulateListBoxes()
    {
        clbAvailableColumns.Items.Clear();
        clbAddedColumns.Items.Clear();
        foreach (var displayColumn in _displayColumnsWorkingList.OrderBy(x => x.ColumnIndex))
        {
            if (displayColumn.IsVisible) clbAddedColumns.Items.Add(displayColumn);
            else if (displayColumn.AllowUserToChangeVisibility) clbAvailableColumns.Items.Add(displayColumn);
        }
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
        try
        {
            // DialogResult is set only after the update succeeds, so if it throws the dialog stays
            // open and the error is logged.
            _dgv.UpdateDisplayColumnsFrom(_displayColumnsWorkingList);
            DialogResult = DialogResult.OK;
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex);
        }
    }

    private void ucFormFooter1_Cancel(object sender, EventArgs e)
    {
        // Leaves the grid as it was because the working copy is simply discarded.
        DialogResult = DialogResult.Cancel;
    }

    private void cddmTemplates_SelectedItemChanged(object sender, EventArgs e)
    {
        try
        {
            // Picking a template discards any edits made so far in the working list.
            if (cddmTemplates.SelectedItem is AdvancedGridViewTemplate template)
            {
                // A copy of the template's columns replaces the working list, so edits leave the
                // template itself untouched; the lists are redrawn from its order and visibility.
                var templateJson = JsonConvert.SerializeObject(template.DisplayColumns);
                _displayColumnsWorkingList = JsonConvert.DeserializeObject<List<DisplayColumn>>(templateJson);
                RepopulateListBoxes();
            }
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex);
        }
    }

    #region Form Layout

    private void frmColumnPicker_FormClosing(object sender, FormClosingEventArgs e)
    {
        try
        {
            SaveFormLayout();
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex);
        }
    }

    /// <summary>
    /// Save the current form location and size to the settings file.
    /// </summary>
    private void SaveFormLayout()
    {
        //Get the existing saved size, or create a new saved size.
        var settings = UserSettings.Instance.FormLayoutSettings.SingleOrDefault(x => x.FormName == Name);
        // SingleOrDefault throws if two entries share this form's Name; the closing handler logs
        // that and the form still closes.
        if (settings == null)
        {
            settings = new FormLayoutSettings { FormName = Name };
            UserSettings.Instance.FormLayoutSettings.Add(settings);
        }

        settings.GetFormLocationAndSize(this);
        // The entry is updated from this form before Save, so the written settings hold the
        // current size.
        UserSettings.Instance.Save();
    }

    private void frmColumnPicker_Load(object sender, EventArgs e)
    {
        try
        {
            BackColor = ThemeColors.FRM_BackColor;
            LoadFormLayout();
            // Runs after the saved layout is applied, so the final position is the one centred
            // over the parent.
            CenterToParent();
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex);
        }
    }

    /// <summary>
    /// Apply the size that was saved in the settings file
    /// </summary>
    private void LoadFormLayout()
    {
        var size = UserSettings.Instance.FormLayoutSettings.SingleOrDefault(x => x.FormName == Name);
        // With no saved entry the designer's size is kept.
        if (size == null) return;
        size.SetFormLocationsAndSize(this);
    }

    #endregion

    private void clb_DragEnter(object sender, DragEventArgs e)
    {
        try
        {
            var listbox = sender as swListBox;
            // Only records the target; whether a drop is allowed is decided in DragOver.
            if (listbox != null) _draggedOverListBox = listbox;
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex);
        }
    }

    private void clb_DragLeave(object sender, EventArgs e)
    {
        try
        {
            // Repaints the box being left and forgets it, so GiveFeedback stops tracking a slot
            // there.
            _draggedOverListBox!.Invalidate();
            _draggedOverListBox = null;
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex);
        }
    }

    private void clb_DragOver(object sender, DragEventArgs e)
    {
        try
        {
            // Move is offered only when the data carries an object under the DisplayColumn format
            // name that MouseMove uses; otherwise Effect is left unchanged.
            if (e.Data?.GetDataPresent(nameof(DisplayColumn)) == true) e.Effect = DragDropEffects.Move;
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex);
        }
    }

    /// <summary>
    /// Applies a drop: first flips visibility when the column crosses to the other box, then, for
    /// the selected box only, shifts ColumnIndex values to place it at the marked slot, rebuilds if
    /// anything changed and selects the dropped column.
    /// </summary>
    private void clb_DragDrop(object sender, DragEventArgs e)
    {
        try
        {
            var save = false;
            var listbox = sender as swListBox;
            if (listbox == null)
            {
                return;
            }

            var raw = e.Data?.GetData(nameof(DisplayColumn));
            var displayColumn = raw as DisplayColumn;
            if (displayColumn == null) return;

            // Move to a different list box
            if (sender == clbAddedColumns && !displayColumn.IsVisible && displayColumn.AllowUserToChangeVisibility)
            {
                displayColumn.IsVisible = true;
                save = true;
            }
            else if (sender == clbAvailableColumns && displayColumn.IsVisible && displayColumn.AllowUserToChangeVisibility)
            {
                displayColumn.IsVisible = false;
                save = true;
            }

            // Position in the hidden-columns box follows ColumnIndex anyway, so a drop there
            // ignores the slot.
            if (listbox == clbAvailableColumns) _newIndexRelativeToListBox = -1;

            if (_newIndexRelativeToListBox != -1)
            {
                //The incoming index is the new place to insert.
                int newColumnIndex = -1;

                // A slot on an existing item takes that item's ColumnIndex; a slot of Items.Count
                // appends after the last item.
                if (_newIndexRelativeToListBox < listbox.Items.Count &&
                    listbox.Items[_newIndexRelativeToListBox] is DisplayColumn droppedOn)
                {
                    //Place in position of the consuming index
                    newColumnIndex = droppedOn.ColumnIndex;
                }
                else //Append to the end
                {
                    if (listbox.Items[listbox.Items.Count - 1] is DisplayColumn last)
                    {
                        newColumnIndex = last.ColumnIndex + 1;
                    }
                }

                // Dropping a column onto its own slot changes no order.
                if (newColumnIndex == displayColumn.ColumnIndex) newColumnIndex = -1; //Don't need to move
                if (newColumnIndex != -1)
                {
                    save = true;
                    // The Where covers the whole working list, hidden columns included, so no two
                    // columns come to share an index if none did before; e.g. with A..E at 0..4,
                    // dropping E on B's slot moves B,C,D to 2,3,4 and E to 1, giving A,E,B,C,D.
                    if (newColumnIndex < displayColumn.ColumnIndex)
                    {
                        //We are moving up, nudge down the ones between the new position and old position.
                        foreach (var item in _displayColumnsWorkingList.Where(x => x.ColumnIndex >= newColumnIndex && x.ColumnIndex < displayColumn.ColumnIndex))
                        {
                            item.ColumnIndex += 1;
                        }

                        displayColumn.ColumnIndex = newColumnIndex;
                    }
                    else
                    {
                        //We are moving down, nudge up the ones between the old position and (new-1) position. 
                        newColumnIndex -= 1;
                        foreach (var item in _displayColumnsWorkingList.Where(x => x.ColumnIndex > displayColumn.ColumnIndex && x.ColumnIndex <= newColumnIndex))
                        {
                            item.ColumnIndex -= 1;
                        }

                        displayColumn.ColumnIndex = newColumnIndex;
                    }
                }
            }

            // The boxes are rebuilt only when visibility or order changed.
            if (save) RepopulateListBoxes();

            // Focuses the target box and selects the dropped column, then resets the drag state
            // for the next drag.
            _draggedOverListBox!.Focus();
            _draggedOverListBox.SelectedItem = displayColumn;
            _draggedOverListBox = null;
            _newIndexRelativeToListBox = -1;
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex);
        }
    }

    /// <summary>
    /// A press resets any old insertion slot, and with no DisplayColumn selected it clears the dead
    /// zone so MouseMove cannot start a drag.
    /// </summary>
    private void clb_MouseDown(object sender, MouseEventArgs e)
    {
        try
        {
            _newIndexRelativeToListBox = -1;
            //On drag empty or no selection resets the drag state
            var listbox = sender as swListBox;
            if (listbox == null || !(listbox.SelectedItem is DisplayColumn))
            {
                _dragBoxFromMouseDown = Rectangle.Empty;
                return;
            }

            // Remember the point where the mouse down occurred. The DragSize indicates
            // the size that the mouse can move without a drag operation starting.

            var dragSize = SystemInformation.DragSize;
            // Create a rectangle using the DragSize, with the mouse position being at the center of the rectangle.
            _dragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex);
        }
    }

    private void clb_MouseMove(object sender, MouseEventArgs e)
    {
        try
        {
            // Drags start only while the left button is held.
            if ((e.Button & MouseButtons.Left) != MouseButtons.Left) return;
            var listbox = sender as swListBox;
            if (listbox == null) return;
            var displayColumn = listbox.SelectedItem as DisplayColumn;
            if (displayColumn == null) return;

            //Determine if the distance has moved enough to drag
            if (_dragBoxFromMouseDown != Rectangle.Empty && !_dragBoxFromMouseDown.Contains(e.X, e.Y))
                listbox.DoDragDrop(new DataObject(nameof(DisplayColumn), displayColumn), DragDropEffects.Move);
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex);
        }
    }

    /// <summary>
    /// Wired only to the selected-columns box, so only that box shows the insertion marker; it
    /// draws just a line at the top edge of the slot's item, or under the last item when the slot
    /// is Items.Count.
    /// </summary>
    private void clbAddedColumns_DrawItem(object sender, DrawItemEventArgs e)
    {
        try
        {
            var lbox = sender as swListBox;
            if (lbox == null)
            {
                _newIndexRelativeToListBox = -1;
                _dragBoxFromMouseDown = Rectangle.Empty;
                return;
            }

            // An index of -1 means there is no item to paint.
            if (e.Index == -1) return;

            using (var blackPen = new Pen(Color.Silver))
            {
                if (_newIndexRelativeToListBox == e.Index)
                {
                    var rect = lbox.GetItemRectangle(_newIndexRelativeToListBox);
                    e.Graphics.DrawLine(blackPen, rect.X, rect.Y, rect.Width, rect.Y);
                }
                //Draw below the last index
                else if (_newIndexRelativeToListBox == lbox.Items.Count)
                {
                    var rect = lbox.GetItemRectangle(_newIndexRelativeToListBox - 1);
                    e.Graphics.DrawLine(blackPen, rect.X, rect.Bottom, rect.Width, rect.Bottom);
                }
            }
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex);
        }
    }

    /// <summary>
    /// Raised on the drag source while the drag runs; it maps the cursor to a slot in the box under
    /// it and repaints that box so DrawItem can show the marker.
    /// </summary>
    private void clb_GiveFeedback(object sender, GiveFeedbackEventArgs e)
    {
        try
        {
            // With no target box, no source box or no selected column, the slot and dead zone are
            // reset and nothing is tracked.
            if (_draggedOverListBox == null ||
                sender is not swListBox lbox ||
                lbox.SelectedItem is not DisplayColumn)
            {
                _newIndexRelativeToListBox = -1;
                _dragBoxFromMouseDown = Rectangle.Empty;
                return;
            }

            var clientPoint = _draggedOverListBox.PointToClient(Cursor.Position);
            var index = _draggedOverListBox.IndexFromPoint(clientPoint);

            // A cursor over no item, or an empty box, clears the slot.
            if (index == -1 || _draggedOverListBox.Items.Count == 0)
            {
                _newIndexRelativeToListBox = -1;
                _draggedOverListBox.Invalidate();
                return;
            }

            // With 5 items of height 20, a cursor at Y 130 reported on the last item lies below
            // 100, so the slot becomes 5 and the marker goes under the last item.
            if (index == _draggedOverListBox.Items.Count - 1 &&
                clientPoint.Y > _draggedOverListBox.Items.Count * _draggedOverListBox.ItemHeight)
                index = _draggedOverListBox.Items.Count;
            // Repaints only when the slot changes, not on every feedback event.
            if (index == _newIndexRelativeToListBox) return;
            _newIndexRelativeToListBox = index;
            _draggedOverListBox!.Invalidate();
        }
        catch (Exception ex)
        {
            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex);
        }
    }

    /// <summary>
    /// The designer keeps this button hidden; it saves the working list as a template for this grid
    /// and copies the JSON of all templates to the clipboard.
    /// </summary>
    private void ucSaveTemplate_Click(object sender, EventArgs e)
    {
        var input = new frmInputBox();
        // The same input box is shown twice, first for the name and then for an optional
        // description; cancelling the first skips saving but the clipboard step still runs.
        if (input.ShowDialog() == DialogResult.OK)
        {
            AdvancedGridViewTemplate template = new()
            {
                DataGridName = _dgv.Name,
                DisplayColumns = _displayColumnsWorkingList,
                TemplateName = input.Value
            };
            if (input.ShowDialog() == DialogResult.OK) template.TemplateDescription = input.Value;
            AdvancedGridViewTemplate.AddOrUpdateTemplate(template);
        }

        Clipboard.SetText(AdvancedGridViewTemplate.Json);
        swMessageBox.Show(
            "The new complete JSON has been placed on your clipboard.\nThis includes all templates for all tables.\nYou can use this to update the _templatesJson parameter in code.");
    }
}
