/*
 * Lets the user pick which columns of a DataGridView are shown and in what order. It works on a
 * GridViewSettings copy read from the grid and writes it back only when the user accepts. The
 * checklist holds the same GridColumnSetting objects as that copy, so check changes and moves
 * update the settings directly. Picking a template whose DataGridName matches the grid's Name
 * rewrites the copy and rebuilds the list. Theme colours are reapplied on ThemeChanged, and the
 * window's position and size are kept in UserSettings across openings.
 */
using Sandwich.Forms;
using Sandwich.Theming;
using MITEVEX.Engine.Logging;
using System.Linq;

namespace Sandwich.PortfolioManager.Forms;
public partial class frmColumnChooser : Form
{
    /// <summary>
    /// Grid being edited; its Name selects templates and SetData writes the accepted settings back
    /// to it.
    /// </summary>
    private DataGridView _dgv;
    private GridViewSettings _gridSettings;

    public frmColumnChooser()
    {
        InitializeComponent();

        SetColours();
        ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
    }

    private void ThemeColors_ThemeChanged(object sender, EventArgs e)
    {
        SetColours();
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
        base.OnVisibleChanged(e);

        if (Visible)
        {
            // Removing before adding keeps exactly one handler, whether or not the constructor's
            // subscription is still in place or FormClosing has removed it.
            ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            SetColours();
        }
    }

    private void SetColours()
    {
        BackColor = ThemeColors.FRM_BackColor;

        pnlColumnNameDescription.BackColor = ThemeColors.FRM_BackColor;
        
        Refresh();
    }

    /// <summary>
    /// Order matters: the settings copy must exist before templates are filtered and before the
    /// checklist is filled from it.
    /// </summary>
    public frmColumnChooser(DataGridView dgv) : this()
    {
        _dgv = dgv;
        _gridSettings = new GridViewSettings();
        _gridSettings.GetData(dgv);

        List<GridViewTemplate> templates = GridViewTemplate.GetTemplates(null);
        List<GridViewTemplate> associatedTemplates = GetAssociatedTemplates(templates);
        ucCustomDropDownMenu1.AddRange(associatedTemplates.ToArray());

        UpdateCheckedItems();
    }

    private List<GridViewTemplate> GetAssociatedTemplates(List<GridViewTemplate> templates)
    {
        List<GridViewTemplate> associatedTemplates = new List<GridViewTemplate>();

        foreach (GridViewTemplate template in templates)
        {
            // Templates are matched by grid Name only; if none match, the drop-down stays empty.
            if (template.DataGridName == _dgv.Name)
                associatedTemplates.Add(template);
        }

        return associatedTemplates;
    }

    private void clbColumns_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            if(clbColumns.SelectedItem == null)
                return;

            var settings = (GridColumnSetting)clbColumns.SelectedItem;

            lblColumnName.Text = settings.ColumnHeaderText;
            lblColumnDescription.Text = settings.ToolTip;
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, "clbColumns_SelectedIndexChanged");
        }
    }

    private void btnMoveUp_Click(object sender, EventArgs e)
    {
        try
        {
            // Index 0 cannot move up, and -1 means nothing is selected, so both are skipped.
            if (clbColumns.SelectedIndex > 0)
            {
                MoveItem(clbColumns.SelectedIndex, clbColumns.SelectedIndex - 1);
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, "btnMoveUp_Click");
        }
    }

    private void btnMoveDown_Click(object sender, EventArgs e)
    {
        try
        {
            // The last item cannot move down; for three items only indexes 0 and 1 pass.
            if (clbColumns.SelectedIndex >= 0 && clbColumns.SelectedIndex < clbColumns.Items.Count - 1)
            {
                MoveItem(clbColumns.SelectedIndex, clbColumns.SelectedIndex + 1);
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, "btnMoveDown_Click");
        }
    }

    /// <summary>
    /// Removing and reinserting drops the item's check box state, so it is restored from the item's
    /// Checked flag. Selecting newIndex keeps the moved item selected, so repeated clicks keep
    /// moving it. Example: A,B,C with B selected and Move Up gives B,A,C with index 0 selected.
    /// </summary>
    private void MoveItem(int oldIndex, int newIndex)
    {
        object item = clbColumns.Items[oldIndex];
        clbColumns.Items.RemoveAt(oldIndex);
        clbColumns.Items.Insert(newIndex, item);

        if (((GridColumnSetting)item).Checked)
            clbColumns.SetItemChecked(newIndex, true);
            

        clbColumns.SelectedIndex = newIndex;
    }

    private void clbColumns_ItemCheck(object sender, ItemCheckEventArgs e)
    {
        try
        {
            ((GridColumnSetting)clbColumns.Items[e.Index]).Checked = (e.NewValue == CheckState.Checked);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, "clbColumns_ItemCheck");
        }
    }

    private void UpdateCheckedItems()
    {
        // Items are added unchecked in ColumnSettings list order, so the loop re-checks those
        // flagged Checked.
        clbColumns.Items.Clear();
        clbColumns.Items.AddRange(_gridSettings.ColumnSettings.ToArray());
        for (int i = 0; i < clbColumns.Items.Count; i++)
        {
            if (((GridColumnSetting)clbColumns.Items[i]).Checked)
                clbColumns.SetItemChecked(i, true);
        }
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
        try
        {
            // List position becomes DisplayIndex, so the third row gets 2; on failure DialogResult
            // stays unset and the form remains open.
            for (int i = 0; i < clbColumns.Items.Count; i++)
            {
                ((GridColumnSetting)clbColumns.Items[i]).DisplayIndex = i;
            }

            _gridSettings.SetData(_dgv);
            DialogResult = DialogResult.OK;
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, "btnOK_Click");
        }
    }
    private void ucFormFooter1_Cancel(object sender, EventArgs e) => DialogResult = DialogResult.Cancel;

    private void ucCustomDropDownMenu1_SelectedItemChanged(object sender, EventArgs e)
    {
        try
        {
            // This is the same list object as the copy's ColumnSettings, so Remove below empties
            // it until it is replaced.
            List<GridColumnSetting> currentColumns = _gridSettings.ColumnSettings;
            List<GridColumnSetting> templateProccesedColumns = new List<GridColumnSetting>();

            // Columns are processed in the template's list order; template columns missing from
            // the grid are ignored.
            foreach(var setting in ((GridViewTemplate)ucCustomDropDownMenu1.SelectedItem).Settings.ColumnSettings)
            {
                if(currentColumns.Exists(x => x.ColumnName == setting.ColumnName))
                {
                    var col = currentColumns.Find(x => x.ColumnName == setting.ColumnName);
                    col.Checked = setting.Checked;
                    col.DisplayIndex = setting.DisplayIndex;
                    col.Width = setting.Width;
                    col.ColumnFormat = setting.ColumnFormat;

                    templateProccesedColumns.Add(col);
                    currentColumns.Remove(col);
                }
            }

            // Grid columns the template lacks are appended hidden at the end. Example: grid A,B,C
            // and template C,A gives C,A,B, with B unchecked and DisplayIndex 2.
            foreach(var setting in currentColumns)
            {
                setting.DisplayIndex = templateProccesedColumns.Count();
                setting.Checked = false;
                templateProccesedColumns.Add(setting);
            }

            _gridSettings.ColumnSettings = templateProccesedColumns;

            UpdateCheckedItems();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, "ucCustomDropDownMenu1_SelectedItemChanged");
        }
    }

    private void frmColumnChooser_FormClosing(object sender, FormClosingEventArgs e)
    {
        // Unsubscribing happens outside the try, so it still runs if saving the layout fails.
        ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;

        try
        {
            SaveFormLayout();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, "frmColumnChooser_FormClosing");
        }
    }
    private void SaveFormLayout()
    {
        // Entries are keyed by form Name. SingleOrDefault throws if two entries share the name,
        // and the caller logs that. An entry is created on the first close.
        var fls = UserSettings.Instance.FormLayoutSettings.SingleOrDefault(x => x.FormName == Name);
        if (fls == null)
        {
            fls = new FormLayoutSettings();
            fls.FormName = Name;

            UserSettings.Instance.FormLayoutSettings.Add(fls);
        }


        fls.GetFormLocationAndSize(this);


        UserSettings.Instance.Save();
    }
    private void frmColumnChooser_Load(object sender, EventArgs e)
    {
        try
        {
            LoadFormLayout();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, "frmColumnChooser_Load");
        }
    }
    private void LoadFormLayout()
    {
        var fls = UserSettings.Instance.FormLayoutSettings.SingleOrDefault(x => x.FormName == Name);

        // With no saved entry, the designer's size and CenterParent start position stay in effect.
        if (fls == null)
            return;

        fls.SetFormLocationsAndSize(this);
    }
}
