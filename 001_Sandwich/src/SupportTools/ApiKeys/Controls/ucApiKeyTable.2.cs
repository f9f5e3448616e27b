/*
 * Hosts the API key grid swApiKeyTable1 inside a table container whose header holds the action
 * buttons, and passes most actions straight to that grid. Grid selection changes switch the header
 * buttons on and off. A theme change saves the grid's column layout and then recolors the control.
 * The Tags button opens a context menu whose "Remove One" and "Add Existing" entries are filled in
 * by the grid each time it opens. Most handlers catch and log their exceptions instead of letting
 * them escape.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms;
using Sandwich.Theming;
using MITEVEX.Engine.Credentials;
using SWE = MITEVEX.Engine.Exchanges;

namespace Sandwich.SupportTools.ApiKeys.Controls {

    public partial class ucApiKeyTable : UserControl, IswTable {
        /// <summary>
        /// These three members meet IswTable by returning the inner grid's own table, data grid and
        /// column list.
        /// </summary>
        public Control Table {
            get {
                return swApiKeyTable1.Table;
            }
        }
        public IswDataGridView DataGrid {
            get {
                return swApiKeyTable1.DataGrid;
            }
        }
        public BindingList<DisplayColumn> DisplayColumns {
            get {
                return swApiKeyTable1.DisplayColumns;
            }
        }

        private bool _loaded = false;
        private bool _themeChangedBeforeLoad = false;

        /// <summary>
        /// The handlers are attached after InitializeComponent because swApiKeyTable1 does not
        /// exist before it runs. ThemeChanged is a static event, so Dispose detaches it; otherwise
        /// the event would keep this control reachable.
        /// </summary>
        public ucApiKeyTable() {
            InitializeComponent();

            swApiKeyTable1.DataGrid.SelectionChanged += _dgv_SelectionChanged;
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            swTableComponentContainer1.SetAtsTheme();
        }

        public void FocusOnTable() {
            swApiKeyTable1.Focus();
        }

        void UcApiKeyTable_GotFocus(object sender, EventArgs e) {
            swApiKeyTable1.Focus();
        }

        /// <summary>
        /// Edit needs exactly one selected row that is not a group. Tags, Load and Delete need at
        /// least one selected row, and group rows count. For example, two selected key rows turn on
        /// Tags, Load and Delete and turn off Edit.
        /// </summary>
        void _dgv_SelectionChanged(object sender, EventArgs e) {
            try {
                List<DisplayRow<DisplayApiKey>> selectedKeys = swApiKeyTable1.SelectedRows;
                if (selectedKeys.Count != 0) {
                    if (selectedKeys.Count() == 1 && !selectedKeys.Single().IsGroup) {
                        btnEditSelected.Enabled = true;
                    } else {
                        btnEditSelected.Enabled = false;
                    }
                    btnTags.Enabled = true;
                    btnLoadSelected.Enabled = true;
                    btnDeleteSelect.Enabled = true;
                } else {
                    btnEditSelected.Enabled = false;
                    btnTags.Enabled = false;
                    btnLoadSelected.Enabled = false;
                    btnDeleteSelect.Enabled = false;
                }
            } catch(Exception ex) {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "_dgv_SelectionChanged");
            }
        }
        /// <summary>
        /// The layout is saved under this control's Name with one settings entry for the grid
        /// before recoloring. Both steps share one try block, so if the save throws, SetThemeColors
        /// does not run for that change.
        /// </summary>
        void ThemeColors_ThemeChanged(object sender, EventArgs e) {
            try {
                FormLayout frm = new FormLayout();
                frm.FormName = Name;
                frm.FormLayoutConfigs = new List<FormLayoutConfig>();
                frm.FormLayoutConfigs.Add(new DataGridViewSettings() { DataGridName = swApiKeyTable1.Name, DisplayColumns = swApiKeyTable1.DisplayColumns.ToList(), DisplaySettings = swApiKeyTable1.DataGrid.DisplaySettings });
                ApplicationLayoutManager.Instance.SaveFormLayout(frm);

                SetThemeColors();
            } catch (Exception ex) {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "ThemeColors_ThemeChanged");
            }
        }
        public void SetThemeColors() {
            BackColor = ThemeColors.FRM_BackColor;

            // ThemeIcons is handed the whole Controls collection, so icon colors are updated under
            // this control as well as the back color.
            ThemeIcons.SetColours(Controls);
        }

        /// <summary>
        /// Loads every key that KeyFileManager returns, each turned into its DTO, whatever is
        /// selected in the grid. This is why the button is never disabled by selection.
        /// </summary>
        private async void btnLoadAll_Click(object sender, EventArgs e) {
            try {
                await SWE.SandwichManager.Instance.LoadKeys(KeyFileManager.Instance.GetKeys().Select(x => x.GetDTO()).ToList());
            } catch (Exception ex) {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "btnLoadAll_Click");
            }
        }
        private async void btnLoadSelected_Click(object sender, EventArgs e) {
            try {
                await swApiKeyTable1.LoadSelectedKeys();
            } catch (Exception ex) {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnLoadSelected_Click");
            }
        }
        void btnEditSelected_Click(object sender, EventArgs e) {
            try {
                swApiKeyTable1.EditSelectedKeys();
            } catch (Exception ex) {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnEditSelected_Click");
            }
        }
        void btnAddKey_Click(object sender, EventArgs e) {
            try {
                // The dialog is shown modally with a null argument, and the using block disposes
                // it once it closes.
                using(frmApiKey frm = new frmApiKey(null)) frm.ShowDialog();
            } catch (Exception ex) {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnAddKey_Click");
            }
        }
        private async void btnDeleteSelect_Click(object sender, EventArgs e) {
            try {
                await swApiKeyTable1.DeleteSelectedKeys();
            } catch (Exception ex) {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnDeleteSelect_Click");
            }
        }

        /// <summary>
        /// Wired to the menu's Opened event, so both submenus are rebuilt each time the menu is
        /// shown.
        /// </summary>
        void cmsTags_DropDownOpening(object sender, EventArgs e) {
            try {
                swApiKeyTable1.Tags_SetupRemoveOneMenuItems(miRemoveSingle);
                swApiKeyTable1.Tags_SetupAddExistingMenuItems(miAddExistingTag);
            } catch (Exception ex) {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "cmsTags_DropDownOpening");
            }
        }
        void cmsTagAddNew_Click(object sender, EventArgs e) {
            try {
                swApiKeyTable1.Tags_AddNew();
            } catch (Exception ex) {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "cmsTagAddNew_Click");
            }
        }
        /// <summary>
        /// The tag name is the clicked item's Text. A sender that is not a ToolStripMenuItem throws
        /// InvalidCastException, which is caught and logged.
        /// </summary>
        void cmsTagAddExisting_Click(object sender, EventArgs e) {
            try {
                ToolStripMenuItem mi = (ToolStripMenuItem)sender;

                swApiKeyTable1.Tags_AddExisting(mi.Text);
            } catch (Exception ex) {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "cmsTagAddExisting_Click");
            }
        }
        void cmsTagRemoveAll_Click(object sender, EventArgs e) {
            try {
                swApiKeyTable1.Tags_RemoveAll();
            } catch (Exception ex) {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "cmsTagRemoveAll_Click");
            }
        }
        /// <summary>
        /// Like the add-existing handler, this reads the tag name from the menu item's Text.
        /// </summary>
        void cmsTagRemoveSingle_Click(object sender, EventArgs e) {
            try {
                ToolStripMenuItem mi = (ToolStripMenuItem)sender;

                swApiKeyTable1.Tags_RemoveSinge(mi.Text);
            } catch (Exception ex) {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "cmsTagRemoveSingle_Click");
            }
        }

        private void btnTags_Click(object sender, EventArgs e) {
            try {
                // The button's Location is relative to ContentsPanel, so that panel converts it to
                // screen coordinates. With btnTags at (0,0) and a height of 45, the menu opens at
                // panel point (0,45), just under the button.
                cmsTagsMenuStrip.Show(swTableHeader1.ContentsPanel.PointToScreen(new Point(btnTags.Location.X, btnTags.Location.Y + btnTags.Height)));
                // The theme is applied after Show, once the menu has been created.
                ThemeCMS.ApplyToolstripTheme(cmsTagsMenuStrip, ThemeStyleOption.StyleOptionOne);
            } catch (Exception ex) {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnTags_Click");
            }
        }

        void ucApiKeyTable_Load(object sender, EventArgs e) {
            try {
                // The container's layout is run once the control loads.
                swTableComponentContainer1.DoLayout();
            } catch (Exception ex) {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "ucApiKeyTable_Load");
            }
        }
    }
}
