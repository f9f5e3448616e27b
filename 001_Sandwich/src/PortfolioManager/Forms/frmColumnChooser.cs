/*
 * A dialog for choosing which columns of a DataGridView are shown and in what order. The
 * DataGridView constructor reads the grid's column settings into _gridSettings, lists them as
 * checkable items, and fills the template drop-down with templates saved for a grid of the same
 * Name. The user can check or uncheck items, move them, or pick a template that rebuilds the list.
 * Accept writes each item's position into DisplayIndex and applies the settings back to the grid.
 * The window's location and size are stored in UserSettings under the form's Name: they are loaded
 * on Load and saved on FormClosing.
 */
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmColumnChooser : Form
    {
        private DataGridView _dgv;
        /// <summary>
        /// Set only by the DataGridView constructor. The list, move and accept handlers all read
        /// it.
        /// </summary>
        private GridViewSettings _gridSettings;

        public frmColumnChooser()
        {
            InitializeComponent();

            SetColours();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // ThemeChanged is reached through the type, so it holds this handler until it is
            // removed here on Dispose.
            this.Disposed += (s, e) => ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
        }

        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            SetColours();
        }

        private void SetColours()
        {
            this.BackColor = ThemeColors.FRM_BackColor;
            // Overrides the white set in the designer so the description panel follows the theme.
            pnlColumnNameDescription.BackColor = ThemeColors.FRM_BackColor;
            this.Refresh();
        }

        /// <summary>
        /// Chaining to this() builds the controls first. The code below fills the checklist and the
        /// drop-down, so they must already exist.
        /// </summary>
        public frmColumnChooser(DataGridView dgv) : this()
        {
            _dgv = dgv;
            _gridSettings = new GridViewSettings();
            _gridSettings.GetData(dgv);


            var templates = GridViewTemplate.GetTemplates(null);
            var associatedTemplates = GetAssociatedTemplates(templates);

            ucCustomDropDownMenu1.AddRange(associatedTemplates.ToArray());
            UpdateCheckedItems();

        }

        /// <summary>
        /// Matches on the grid's Name only. If there are no matches, the drop-down is empty.
        /// </summary>
        private List<GridViewTemplate> GetAssociatedTemplates(List<GridViewTemplate> templates)
        {
            var associatedTemplates = new List<GridViewTemplate>();
            foreach (var template in templates)
            {
                if (template.DataGridName == _dgv.Name)
                {
                    associatedTemplates.Add(template);
                }

            }
            return associatedTemplates;
        }


        /// <summary>
        /// Shows the header text and tooltip of the selected column in the description panel.
        /// MoveItem also triggers this when it sets SelectedIndex.
        /// </summary>
        private async void clbColumns_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // if nothing selected, return
                if (clbColumns.SelectedItem == null)
                {
                    return;
                }


                var currentSetting = (GridColumnSetting)clbColumns.SelectedItem;

                lblColumnName.Text = currentSetting.ColumnHeaderText;
                lblColumnDescription.Text = currentSetting.ToolTip;
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error(ex, "clbColumns_SelectedIndexChanged"); } catch { }
            }
        }

        private async void btnMoveUp_Click(object sender, EventArgs e)
        {
            try
            {
                // The test for greater than zero covers both no selection (-1) and the first item.
                if (clbColumns.SelectedIndex > 0)
                {
                    MoveItem(clbColumns.SelectedIndex, clbColumns.SelectedIndex - 1);
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error(ex, "btnMoveUp_Click"); } catch { }
            }
        }

        private async void btnMoveDown_Click(object sender, EventArgs e)
        {
            try
            {
                // Example: with 3 items, only indexes 0 and 1 can move down.
                if (clbColumns.SelectedIndex >= 0 && clbColumns.SelectedIndex < clbColumns.Items.Count - 1)
                {
                    MoveItem(clbColumns.SelectedIndex, clbColumns.SelectedIndex + 1);
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error(ex, "btnMoveDown_Click"); } catch { }
            }
        }

        /// <summary>
        /// Example: for items A, B, C with B selected, MoveItem(1, 0) gives B, A, C and leaves B
        /// selected, so pressing the button again keeps moving the same column.
        /// </summary>
        private void MoveItem(int oldIndex, int newIndex)
        {
            var currentItem = clbColumns.Items[oldIndex];
            clbColumns.Items.RemoveAt(oldIndex);
            clbColumns.Items.Insert(newIndex, currentItem);

            // set back the checkbox removed from line above...
            if (((GridColumnSetting)currentItem!).Checked)
            {
                // Re-checking raises ItemCheck, which writes the same true back into the setting.
                clbColumns.SetItemChecked(newIndex, true);
            }

            clbColumns.SelectedIndex = newIndex;
        }

        /// <summary>
        /// ItemCheck fires before the check state changes, so the new state is taken from
        /// e.NewValue and not read from the list box.
        /// </summary>
        private async void clbColumns_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            try
            {
                var setting = (GridColumnSetting)clbColumns.Items[e.Index];
                setting.Checked = (e.NewValue == CheckState.Checked);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error(ex, "clbColumns_ItemCheck"); } catch { }
            }
        }

        private void UpdateCheckedItems()
        {
            // Clear drops all check marks, so the loop below restores them from each setting's
            // Checked.
            clbColumns.Items.Clear();
            clbColumns.Items.AddRange(_gridSettings.ColumnSettings.ToArray());

            for (int i = 0; i < clbColumns.Items.Count; i++)
            {
                if (((GridColumnSetting)clbColumns.Items[i]).Checked)
                {
                    clbColumns.SetItemChecked(i, true);
                }
            }
        }

        private async void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // The list order is what counts. Any DisplayIndex copied from a template is
                // overwritten here with the item's position.
                for (var i = 0; i < clbColumns.Items.Count; i++)
                {
                    var setting = ((GridColumnSetting)clbColumns.Items[i]);
                    setting.DisplayIndex = i;
                }

                _gridSettings.SetData(_dgv);

                // This is set only if SetData succeeds. After a logged exception the dialog stays
                // open.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error(ex, "btnOK_Click"); } catch { }
            }
        }

        private void ucFormFooter1_Cancel(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private async void ucCustomDropDownMenu1_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                // currentSettings is the live list. Matched entries are removed from it, so it
                // ends up holding only the columns the template does not mention.
                var currentSettings = _gridSettings.ColumnSettings;
                var newSettings = new List<GridColumnSetting>();

                // A null SelectedItem makes this cast throw, and the catch below logs it.
                foreach (GridColumnSetting columnSetting in ((GridViewTemplate)ucCustomDropDownMenu1.SelectedItem).Settings.ColumnSettings)
                {
                    // Template columns that the grid lacks are skipped. A duplicate name in the
                    // template also fails this test, because its first match was already removed.
                    if (currentSettings.Exists(x => x.ColumnName == columnSetting.ColumnName))
                    {
                        GridColumnSetting found = currentSettings.Find(x => x.ColumnName == columnSetting.ColumnName);
                        found.Checked = columnSetting.Checked;
                        found.DisplayIndex = columnSetting.DisplayIndex;
                        found.Width = columnSetting.Width;
                        found.ColumnFormat = columnSetting.ColumnFormat;
                        newSettings.Add(found);
                        currentSettings.Remove(found);
                    }
                }


                // add the remaining items to the list
                foreach (GridColumnSetting columnSetting in currentSettings)
                {
                    columnSetting.DisplayIndex = newSettings.Count();
                    columnSetting.Checked = false;
                    newSettings.Add(columnSetting);
                }

                _gridSettings.ColumnSettings = newSettings;

                UpdateCheckedItems();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error(ex, "ucCustomDropDownMenu1_SelectedItemChanged"); } catch { }
            }
        }

        private async void frmColumnChooser_FormClosing(object sender, FormClosingEventArgs e)
        {
            try { SaveFormLayout(); }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error(ex, "frmColumnChooser_FormClosing"); } catch { }
            }
        }

        private void SaveFormLayout()
        {
            var userSettingsInstance = UserSettings.Instance;
            // SingleOrDefault throws if two entries share this Name. The FormClosing handler
            // catches and logs that.
            var formLayoutSetting = userSettingsInstance.FormLayoutSettings.SingleOrDefault(x => x.FormName == this.Name);
            if (formLayoutSetting == null)
            {
                formLayoutSetting = new FormLayoutSettings();
                formLayoutSetting.FormName = this.Name;
                userSettingsInstance.FormLayoutSettings.Add(formLayoutSetting);
            }

            formLayoutSetting.GetFormLocationAndSize(this);
            userSettingsInstance.Save();
        }

        private async void frmColumnChooser_Load(object sender, EventArgs e)
        {
            try { LoadFormLayout(); }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error(ex, "frmColumnChooser_Load"); } catch { }
            }
        }

        private void LoadFormLayout()
        {
            var formLayoutSetting = UserSettings.Instance.FormLayoutSettings.SingleOrDefault(x => x.FormName == this.Name);
            if (formLayoutSetting == null)
            {
                // With no stored layout, the designer's size and CenterParent start position stay
                // in effect.
                return;
            }
            formLayoutSetting.SetFormLocationsAndSize(this);
        }
    }
}
