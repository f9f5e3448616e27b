/*
 * Shows API keys in a table with a header toolbar for loading, adding, editing, deleting and
 * tagging keys. The button and menu handlers pass the work to the inner swApiKeyTable1, which owns
 * the selected rows, while the selection handler turns buttons on or off by how many rows are
 * selected. Every handler is async void and catches its own exceptions, logging them through
 * WinFormsServiceProvider.Logger and ignoring any failure of the logger itself. A theme change
 * first saves the grid's column and display settings, then recolors the control; the ThemeChanged
 * subscription made in the constructor is removed in Dispose.
 */
using Newtonsoft.Json;
using Sandwich.Forms;
using Sandwich.PortfolioManager;
using Sandwich.PortfolioManager.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Engine.Credentials;
using MITEVEX.Models.Enums;
using System.ComponentModel;

namespace Sandwich.SupportTools.ApiKeys.Controls;

public partial class ucApiKeyTable : UserControl, CustomControls.AdvancedDataGridView.IswTable
{
    #region Fields

    private bool _loaded;
    private bool _themeChangedBeforeLoad;

    #endregion

    #region Properties

    /// <summary>
    /// These three properties implement IswTable by passing straight through to the inner key
    /// table.
    /// </summary>
    public Control Table => swApiKeyTable1.Table;

    public CustomControls.AdvancedDataGridView.IswDataGridView DataGrid => swApiKeyTable1.DataGrid;

    public BindingList<CustomControls.AdvancedDataGridView.DisplayColumn> DisplayColumns => swApiKeyTable1.DisplayColumns;

    #endregion

    #region Constructors

    /// <summary>
    /// The subscriptions must follow InitializeComponent, because swApiKeyTable1 and its DataGrid
    /// are created there.
    /// </summary>
    public ucApiKeyTable()
    {
        InitializeComponent();

        swApiKeyTable1.DataGrid.SelectionChanged += new EventHandler(_dgv_SelectionChanged);

        ThemeColors.ThemeChanged += new EventHandler(ThemeColors_ThemeChanged);

        // Applies the current theme to the container's table properties, which InitializeComponent
        // set to fixed colors.
        swTableComponentContainer1.SetAtsTheme();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Focus is passed on to the inner table so keyboard input reaches the grid rather than this
    /// wrapper.
    /// </summary>
    public void FocusOnTable()
    {
        swApiKeyTable1.Focus();
    }

    #endregion

    #region Events

    private void UcApiKeyTable_GotFocus(object sender, EventArgs e)
    {
        swApiKeyTable1.Focus();
    }

    /// <summary>
    /// One non-group row enables Edit; two rows, or a single group row, leave Edit disabled while
    /// Tags, Load Selected and Delete are enabled. With zero rows all four are disabled, which
    /// matches their disabled starting state from InitializeComponent.
    /// </summary>
    private async void _dgv_SelectionChanged(object sender, EventArgs e)
    {
        try
        {
            List<CustomControls.AdvancedDataGridView.DisplayRow<DisplayApiKey>> displayRows = swApiKeyTable1.SelectedRows;
            if (displayRows.Count > 0)
            {
                // Edit works on one key only, so a group row or a multi-row selection keeps it
                // off.
                if (displayRows.Count() == 1 && !displayRows.Single().IsGroup)
                {
                    btnEditSelected.Enabled = true;
                }
                else
                {
                    btnEditSelected.Enabled = false;
                }

                btnTags.Enabled = true;
                btnLoadSelected.Enabled = true;
                btnDeleteSelect.Enabled = true;
            }
            else
            {
                btnEditSelected.Enabled = false;
                btnTags.Enabled = false;
                btnLoadSelected.Enabled = false;
                btnDeleteSelect.Enabled = false;
            }
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "_dgv_SelectionChanged");
            }
            catch (Exception) { }
        }
    }

    #endregion

    #region Theme

    /// <summary>
    /// Saves a layout under this control's Name holding one DataGridViewSettings entry, keyed by
    /// the grid's Name, with a copied list of the display columns and the grid's current
    /// DisplaySettings. Recoloring happens only after the save.
    /// </summary>
    private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
    {
        try
        {
            FormLayout layout = new FormLayout();
            layout.FormName = Name;

            layout.FormLayoutConfigs = new List<FormLayoutConfig>();

            layout.FormLayoutConfigs.Add(new DataGridViewSettings
            {
                DataGridName = swApiKeyTable1.Name,
                DisplayColumns = swApiKeyTable1.DisplayColumns.ToList(),
                DisplaySettings = swApiKeyTable1.DataGrid.DisplaySettings
            });

            ApplicationLayoutManager.Instance.SaveFormLayout(layout);

            SetThemeColors();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "ThemeColors_ThemeChanged");
            }
            catch (Exception) { }
        }
    }

    public void SetThemeColors()
    {
        BackColor = ThemeColors.FRM_BackColor;
        // Recolors the icons of every child control; false is passed through to ThemeIcons
        // unchanged.
        ThemeIcons.SetColours(Controls, false);
    }

    #endregion

    #region Load

    /// <summary>
    /// Ignores the selection and sends every key held by KeyFileManager, each converted with
    /// GetApiKeyDTO, to LoadKeys in one list.
    /// </summary>
    private async void btnLoadAll_Click(object sender, EventArgs e)
    {
        try
        {
            await WinFormsServiceProvider.SubWay.LoadKeys(WinFormsServiceProvider.KeyFileManager.GetKeys().Select(x => x.GetApiKeyDTO()).ToList());
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error(ex, "btnLoadAll_Click");
            }
            catch (Exception) { }
        }
    }

    private async void btnLoadSelected_Click(object sender, EventArgs e)
    {
        try
        {
            await swApiKeyTable1.LoadSelectedKeys();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "btnLoadSelected_Click");
            }
            catch (Exception) { }
        }
    }

    #endregion

    #region Management

    /// <summary>
    /// The button is enabled only when exactly one non-group row is selected, so EditSelectedKey is
    /// not reached with zero or several rows through this button.
    /// </summary>
    private async void btnEditSelected_Click(object sender, EventArgs e)
    {
        try
        {
            swApiKeyTable1.EditSelectedKey();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "btnEditSelected_Click");
            }
            catch (Exception) { }
        }
    }

    /// <summary>
    /// The cast on null chooses the frmApiKey constructor that takes an ApiKey. The using block
    /// disposes the dialog after it closes, since a form shown with ShowDialog is not disposed on
    /// close.
    /// </summary>
    private async void btnAddKey_Click(object sender, EventArgs e)
    {
        try
        {
            // Add New
            using (frmApiKey f = new frmApiKey((ApiKey)null, false))
            {
                f.ShowDialog();
            }
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "btnAddKey_Click");
            }
            catch (Exception) { }
        }
    }

    private async void btnDeleteSelect_Click(object sender, EventArgs e)
    {
        try
        {
            await swApiKeyTable1.DeleteSelectedKeys();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "btnDeleteSelect_Click");
            }
            catch (Exception) { }
        }
    }

    #endregion

    #region Tags

    /// <summary>
    /// Hooked to the menu's Opened event, so the Remove One and Add Existing submenus are rebuilt
    /// each time the menu is shown and reflect the table at that moment.
    /// </summary>
    private async void cmsTags_DropDownOpening(object sender, EventArgs e)
    {
        try
        {
            swApiKeyTable1.Tags_SetupRemoveOneMenuItems(miRemoveSingle);
            swApiKeyTable1.Tags_SetupAddExistingMenuItems(miAddExistingTag);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error(ex, "cmsTags_DropDownOpening");
            }
            catch (Exception) { }
        }
    }

    private async void cmsTagAddNew_Click(object sender, EventArgs e)
    {
        try
        {
            await swApiKeyTable1.Tags_AddNew();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error(ex, "cmsTagAddNew_Click");
            }
            catch (Exception) { }
        }
    }

    /// <summary>
    /// The clicked item's Text is used as the tag name; a sender that is not a ToolStripMenuItem
    /// makes the cast throw, and the error is logged.
    /// </summary>
    private async void cmsTagAddExisting_Click(object sender, EventArgs e)
    {
        try
        {
            ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
            await swApiKeyTable1.Tags_AddExisting(menuItem.Text);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error(ex, "cmsTagAddExisting_Click");
            }
            catch (Exception) { }
        }
    }

    private async void cmsTagRemoveAll_Click(object sender, EventArgs e)
    {
        try
        {
            await swApiKeyTable1.Tags_RemoveAll();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error(ex, "cmsTagRemoveAll_Click");
            }
            catch (Exception) { }
        }
    }

    /// <summary>
    /// Same pattern as the add handler: the item's Text names the tag to remove from the selected
    /// keys.
    /// </summary>
    private async void cmsTagRemoveSingle_Click(object sender, EventArgs e)
    {
        try
        {
            ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
            await swApiKeyTable1.Tags_RemoveSinge(menuItem.Text);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error(ex, "cmsTagRemoveSingle_Click");
            }
            catch (Exception) { }
        }
    }

    /// <summary>
    /// The point is the button's bottom-left corner in ContentsPanel coordinates, converted to
    /// screen coordinates; with btnTags at (0, 0) and height 45 it is (0, 45), so the menu opens
    /// just under the button.
    /// </summary>
    private async void btnTags_Click(object sender, EventArgs e)
    {
        try
        {
            // CMS > Tags
            cmsTagsMenuStrip.Show(swTableHeader1.ContentsPanel.PointToScreen(new Point(btnTags.Location.X, btnTags.Location.Y + btnTags.Height)));
            // The theme is applied after Show, on the menu as it is displayed.
            ThemeCMS.ApplyToolstripTheme(cmsTagsMenuStrip, ThemeStyleOption.StyleOptionOne);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "btnTags_Click");
            }
            catch (Exception) { }
        }
    }

    #endregion

    #region Layout

    private async void ucApiKeyTable_Load(object sender, EventArgs e)
    {
        try
        {
            // Lays out the table and header inside the container once the control loads, replacing
            // the fixed designer positions.
            swTableComponentContainer1.DoLayout();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "ucApiKeyTable_Load");
            }
            catch (Exception) { }
        }
    }

    #endregion

    #region Dispose

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // A new delegate instance still removes the subscription, because delegates compare
            // equal by target and method. Without it, ThemeChanged would keep a reference to this
            // disposed control and keep calling its handler on later theme changes.
            ThemeColors.ThemeChanged -= new EventHandler(ThemeColors_ThemeChanged);
        }

        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #endregion    
}
