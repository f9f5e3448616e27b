/*
 * Shows the algos held by DOM_Algos in swAlgosTable1 inside a docked tab, with header buttons that
 * start, stop, archive or delete them and a checkbox that hides archived rows. The constructor
 * subscribes to DOM_Algos display-list updates, which keep a count in the tab title. Load applies
 * the saved layout, then restores the checkbox from UserSettings, then links the checkbox to the
 * table's HideArchivedFilter in both directions. Closing passes the buffer id back to DOM_Algos
 * and stores the layout built by GetFormLayout. Every handler logs its exception through the UI
 * logger, and any failure of the logging itself is swallowed.
 */
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.Theming;
using MITEVEX.Models.SubscriptionModels;
using Sandwich.ServiceProviders;
using WeifenLuo.WinFormsUI.Docking;
using Sandwich.PortfolioManager.Forms.Algos;

namespace Sandwich.PortfolioManager.Forms;
public partial class frmSWAlgoDetailGrid : DockContent, IIconProvider, IFormLayout
{
    /// <summary>
    /// Id returned by the subscription made in the constructor; FormClosing only passes it back to
    /// DOM_Algos when it has a value.
    /// </summary>
    Guid? _domAlgosBufferId = null;
    /// <summary>
    /// Set as the first step of Load; until then GetFormLayout returns the stored layout instead of
    /// reading the controls.
    /// </summary>
    bool _loaded = false;

    public frmSWAlgoDetailGrid()
    {
        InitializeComponent();
        swTableComponentContainer1.SetAtsTheme();

        // The subscription exists from construction, so updates can arrive before Load and on a
        // thread other than the UI thread.
        _domAlgosBufferId = DOM_Algos.Instance.CreateBufferAndSubscribeToDisplayListUpdated(Instance_DisplayListUpdated, $"DOM_Algos-{nameof(frmSWAlgoDetailGrid)}");
    }

    /// <summary>
    /// Counts entries that have an Algo not loaded from cache and not completed; with 3 such
    /// entries the title becomes "Algo Detail Grid (3)", and with 0 it drops the suffix. The count
    /// is taken on the calling thread, and only the title write is marshalled.
    /// </summary>
    private Task Instance_DisplayListUpdated(EmptyBufferType a)
    {
        var restartingCount = DOM_Algos.Instance.GetDisplayList().Where(x => x.Algo != null && !x.Algo.WasLoadedFromCache() && !x.Algo.Completed()).Count();

        Action set = new Action(() =>
        {
            if (restartingCount > 0)
            {
                this.Text = $"Algo Detail Grid ({restartingCount})";
            }
            else
            {
                this.Text = "Algo Detail Grid";
            }
        });

        // Invoke blocks the caller until the UI thread has run the title update.
        if (InvokeRequired)
        {
            Invoke(set);
        }
        else
        {
            set();
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// When true, GetFormLayout reads the controls even before Load and SetFormLayout skips
    /// applying display settings; SetFormLayout resets it to false once a matching grid config is
    /// applied.
    /// </summary>
    bool _themeChangedBeforeLoad = false;
    public Icon GetTabIcon()
    {
        return Sandwich.Forms.Utils.IconFromImage(Sandwich.Properties.Resources.Algo_Green);
    }

    /// <summary>
    /// The saved layout, which may include filters, is applied before the checkbox is restored from
    /// the user setting.
    /// </summary>
    private async void frmAlgoDetailTable_Load(object sender, EventArgs e)
    {
        try
        {
            _loaded = true;
            swTableComponentContainer1.DoLayout();

            await SetFormLayout(ApplicationLayoutManager.Instance.GetFormLayout(this.Name));
            ucCBHideArchived.Checked = UserSettings.Instance.HideArchivedAlgosOnAlgoDetailGrid;
            // Called directly so that the filter operator and a grid refresh are applied on load,
            // without depending on the assignment above raising CheckedChanged.
            ucCBShowArchived_CheckedChanged(this, EventArgs.Empty);
            // Subscribed only after the checkbox is restored, so the load steps above do not route
            // operator changes back into the checkbox.
            swAlgosTable1.HideArchivedFilter.FilterOperatorChanged += HideArchivedFilter_FilterOperatorChanged;
            swFilterHideArchived1.SetFilter(this.swAlgosTable1.HideArchivedFilter);
        }
        catch (Exception ex)
        {
            try
            {
                // Logging errors are swallowed because an exception leaving an async void handler
                // would reach the UI thread unhandled.
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(frmAlgoDetailTable_Load));
            }
            catch (Exception lex)
            {

            }
        }
    }
    #region Buttons
    private async void btnStartSelected_Click(object sender, EventArgs e)
    {
        try
        {
            await swAlgosTable1.StartSelectedAlgos();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnStartSelected_Click));
            }
            catch (Exception lex)
            {

            }
        }
    }
    /// <summary>
    /// Passes the whole DOM_Algos display list, not only the rows the filters leave visible.
    /// </summary>
    private async void btnStartAll_Click(object sender, EventArgs e)
    {
        try
        {
            await SharedDisplayAlgoUIHelper.StartAlgos(DOM_Algos.Instance.GetDisplayList(), false);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnStartAll_Click));
            }
            catch (Exception lex)
            {

            }
        }
    }
    private async void btnStopSelected_Click(object sender, EventArgs e)
    {
        try
        {
            await swAlgosTable1.StopSelectedAlgos();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnStopSelected_Click));
            }
            catch (Exception lex)
            {

            }
        }
    }
    private async void btnStopAll_Click(object sender, EventArgs e)
    {
        try
        {
            // Like Start All, this acts on the whole display list rather than the filtered rows.
            await SharedDisplayAlgoUIHelper.StopAlgos(DOM_Algos.Instance.GetDisplayList(), false);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnStopAll_Click));
            }
            catch (Exception lex)
            {

            }
        }
    }

    private async void btnArchiveCompleted_Click(object sender, EventArgs e)
    {
        try
        {
            await swAlgosTable1.ArchiveCompleted();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnArchiveCompleted_Click));
            }
            catch (Exception lex)
            {

            }
        }
    }

    private async void btnDeleteArchived_Click(object sender, EventArgs e)
    {
        try
        {
            // The Delete Archived button calls the table's DeleteCompleted.
            await this.swAlgosTable1.DeleteCompleted();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnDeleteArchived_Click));
            }
            catch (Exception lex)
            {

            }
        }
    }
    #endregion

    /// <summary>
    /// A checked box maps to FilterOperator.Equals and an unchecked one to NoFilter; the operator
    /// is written only when it disagrees, so any other operator is left as it is. The user setting
    /// is saved only when it actually changes, and the grid is then reprocessed.
    /// </summary>
    private async void ucCBShowArchived_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            var filter = swAlgosTable1.HideArchivedFilter;

            if (ucCBHideArchived.Checked && filter.FilterOperator == FilterOperator.NoFilter)
            {
                filter.FilterOperator = FilterOperator.Equals;
            }
            else if (!ucCBHideArchived.Checked && filter.FilterOperator == FilterOperator.Equals)
            {
                filter.FilterOperator = FilterOperator.NoFilter;
            }

            if (ucCBHideArchived.Checked != UserSettings.Instance.HideArchivedAlgosOnAlgoDetailGrid)
            {
                UserSettings.Instance.HideArchivedAlgosOnAlgoDetailGrid = ucCBHideArchived.Checked;
                UserSettings.Instance.Save();
            }

            await this.swAlgosTable1.DataGrid.ProcessUpdate(true, true, true);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucCBShowArchived_CheckedChanged));
            }
            catch (Exception lex)
            {

            }
        }
    }

    /// <summary>
    /// Mirrors the filter back into the checkbox, the reverse of ucCBShowArchived_CheckedChanged;
    /// assigning Checked can run that handler, which then finds the operator already matching.
    /// </summary>
    private async void HideArchivedFilter_FilterOperatorChanged(object? sender, EventArgs e)
    {
        try
        {
            var filter = swAlgosTable1.HideArchivedFilter;

            // Any operator other than NoFilter or Equals is thrown into the log and the checkbox
            // is left as it was.
            if (filter.FilterOperator != FilterOperator.NoFilter && filter.FilterOperator != FilterOperator.Equals)
            {
                throw new Exception($"Cannot set hide dust filter operator to anything other than {nameof(FilterOperator.NoFilter)} or {nameof(FilterOperator.Equals)}");
            }

            ucCBHideArchived.Checked = filter.FilterOperator == FilterOperator.Equals;
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(HideArchivedFilter_FilterOperatorChanged));
            }
            catch (Exception lex)
            {

            }
        }
    }

    private async void frmSWAlgoDetailGrid_FormClosing(object sender, FormClosingEventArgs e)
    {
        try
        {
            // The unsubscribe happens before the layout is saved.
            if (_domAlgosBufferId.HasValue)
            {
                DOM_Algos.Instance.UnSubscribeToAutomationReadyStateChanged(_domAlgosBufferId.Value);
            }

            var layout = GetFormLayout();
            ApplicationLayoutManager.Instance.SaveFormLayout(layout);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(frmSWAlgoDetailGrid_FormClosing));
            }
            catch (Exception lex)
            {

            }
        }
    }
    /// <summary>
    /// Before Load, returns the layout already stored under this form's name, so closing a tab that
    /// never loaded does not save its default control state. Otherwise it returns a single
    /// DataGridViewSettings entry holding the table's columns, display settings and the filter
    /// panel's filters.
    /// </summary>
    public FormLayout GetFormLayout()
    {
        if (!_loaded && !_themeChangedBeforeLoad)
        {
            return ApplicationLayoutManager.Instance.GetFormLayout(this.Name);
        }

        FormLayout layout = new FormLayout()
        {
            FormName = this.Name,
            FormLayoutConfigs = new List<FormLayoutConfig>()
        };

        var dataGridViewSettings = new DataGridViewSettings()
        {
            DataGridName = this.swAlgosTable1.Name,
            DisplayColumns = this.swAlgosTable1.DisplayColumns.ToList(),
            DisplaySettings = this.swAlgosTable1.DataGrid.DisplaySettings,
            Filters = this.swFilterCollectionPanel1.GetFilters()
        };

        layout.FormLayoutConfigs.Add(dataGridViewSettings);

        return layout;
    }

    /// <summary>
    /// Applies only DataGridViewSettings entries whose DataGridName equals swAlgosTable1.Name, in
    /// the order columns, display settings, filters; other entries are ignored. Any exception,
    /// including one from a null layout, is logged through Error rather than Error_UI and not
    /// rethrown.
    /// </summary>
    public async Task SetFormLayout(FormLayout layout)
    {
        try
        {
            var confis = layout.FormLayoutConfigs;
            foreach (var c in confis)
            {
                if (c.LayoutConfigType == FormLayoutConfigType.DataGridViewSettings)
                {
                    var dataGridViewSetting = c as DataGridViewSettings;
                    if (dataGridViewSetting != null)
                    {
                        if (dataGridViewSetting.DataGridName == swAlgosTable1.Name)
                        {

                            await swAlgosTable1.DataGrid.UpdateDisplayColumnsFrom(dataGridViewSetting.DisplayColumns);
                            if (!_themeChangedBeforeLoad)
                            {
                                await swAlgosTable1.DataGrid.SetDisplaySettings(dataGridViewSetting.DisplaySettings);
                            }

                            _themeChangedBeforeLoad = false;

                            // A null filter list leaves the filter panel as it is.
                            if (dataGridViewSetting.Filters != null)
                            {
                                swFilterCollectionPanel1.SetFilters(dataGridViewSetting.Filters);
                            }
                        }
                    }
                }

            }

        }
        catch (Exception e)
        {
            await WinFormsServiceProvider.Logger.Error(e, nameof(SetFormLayout));
        }
    }

    public void SaveFormLayoutConfig()
    {
        if (!_loaded)
            return;

    }
}
