/*
 * Hosts the orders grid, its filter panels and the header buttons, and saves and restores the
 * grid's columns, display settings and filters through ApplicationLayoutManager under the form's
 * Name. The constructor adds a hidden filter that drops acknowledged orders and matches the algo
 * checkbox to the table's OrderSourceFilter. Load sets _loaded, restores the stored layout, then
 * matches the clear-on-completion checkbox to UserSettings and subscribes to its change events. A
 * theme change after Load saves the layout at once; one before Load only sets
 * _themeChangedBeforeLoad, which SetFormLayout and GetFormLayout both read. Closing saves the
 * result of GetFormLayout.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.Theming;
using Sandwich.CustomControls.AdvancedDataGridView.Filters;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSWOrders : WeifenLuo.WinFormsUI.Docking.DockContent, Theming.IIconProvider, Sandwich.Forms.IFormLayout
    {
        /// <summary>
        /// Set at the very start of Load, before any await, so theme changes and GetFormLayout
        /// treat the form as loaded from then on.
        /// </summary>
        private bool _loaded = false;
        /// <summary>
        /// Set when the theme changes before Load; SetFormLayout then skips the stored display
        /// settings once and clears it, and GetFormLayout builds from live controls while it is
        /// set.
        /// </summary>
        private bool _themeChangedBeforeLoad = false;

        /// <summary>
        /// The returned value is read back from the control, so under WinForms rules it is false
        /// while any parent is hidden, even when visible is true.
        /// </summary>
        public bool HideShowTable(bool visible)
        {
            swOrdersMainOrdersTable.Visible = visible;
            return swOrdersMainOrdersTable.Visible;
        }

        public frmSWOrders()
        {
            InitializeComponent();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // ThemeChanged is a static event, so the handler is removed on close; otherwise the
            // closed form would stay referenced and keep saving layouts.
            this.FormClosed += (s, e) => ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;

            swTableComponentContainer1.SetAtsTheme();

            // Runs before Load, so the hidden Acknowledged filter is already in the grid when
            // SetFormLayout restores columns and filters.
            AddFilters();

            // Overrides the designer value of false.
            swOrdersMainOrdersTable.ShowCancelColumn = true;

            btnOpenOTMOrders.Visible = false;
        }

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                // Before Load there is no restored layout yet, so saving here would overwrite the
                // stored one with defaults; the flag defers the work to SetFormLayout.
                if (_loaded == false) { _themeChangedBeforeLoad = true; return; }

                var layout = new Sandwich.Forms.FormLayout();
                layout.FormName = this.Name;
                layout.FormLayoutConfigs = new List<Sandwich.Forms.FormLayoutConfig>();

                // Only the filter-panel filters go into this save; the OrderSourceFilter entry
                // that GetFormLayout adds is not part of it.
                layout.FormLayoutConfigs.Add(new Sandwich.Forms.DataGridViewSettings
                {
                    DataGridName = this.swOrdersMainOrdersTable.Name,
                    DisplayColumns = this.swOrdersMainOrdersTable.DisplayColumns.ToList(),
                    DisplaySettings = swOrdersMainOrdersTable.DataGrid.DisplaySettings,
                    Filters = swFilterCollectionPanel1.GetFilters()
                });

                ApplicationLayoutManager.Instance.SaveFormLayout(layout);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
            }
        }

        public System.Drawing.Icon GetTabIcon()
        {
            return Sandwich.Forms.Utils.IconFromImage(Sandwich.Properties.Resources.Orders_Green);
        }

        private async void frmSWOrders_Load(object sender, EventArgs e)
        {
            try
            {
                _loaded = true;
                swTableComponentContainer1.DoLayout();
                // SetFormLayout catches and logs its own errors, so the settings sync below still
                // runs if restoring fails.
                await SetFormLayout(ApplicationLayoutManager.Instance.GetFormLayout(this.Name));

                // Setting Checked raises ucCBClearOnCompleted_CheckedChanged when the value
                // changes, which writes the same value back to UserSettings and, when true,
                // acknowledges all completed orders right away.
                ucCBClearOnCompleted.Checked = Sandwich.Forms.UserSettings.Instance.AcknowledgedOrdersOnCompletion;

                btnClearCompleted.Enabled = !Sandwich.Forms.UserSettings.Instance.AcknowledgedOrdersOnCompletion;

                // Subscribed only after the initial sync, so changes made before Load are picked
                // up by the assignment above, not by these handlers.
                Sandwich.Forms.UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;
                Sandwich.Forms.UserSettings.Instance.PropertyChanged += Instance_PropertyChanged;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(frmSWOrders_Load));
            }
        }

        /// <summary>
        /// Only Checked is set here; the Clear Completed button's Enabled state and the setting
        /// follow through ucCBClearOnCompleted_CheckedChanged.
        /// </summary>
        private void Instance_OnSettingsChanged(object? sender, EventArgs e)
        {
            try
            {
                // Ensure Clear completed button is disabled when auto-clearing orders
                ucCBClearOnCompleted.Checked = Sandwich.Forms.UserSettings.Instance.AcknowledgedOrdersOnCompletion;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(Instance_OnSettingsChanged));
            }
        }

        private void Instance_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Other UserSettings properties raise this event too and are ignored.
                if (e.PropertyName == nameof(UserSettings.AcknowledgedOrdersOnCompletion))
                {
                    // Ensure Clear completed button is disabled when auto-clearing orders
                    ucCBClearOnCompleted.Checked = Sandwich.Forms.UserSettings.Instance.AcknowledgedOrdersOnCompletion;
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(Instance_PropertyChanged));
            }
        }

        private void AddFilters()
        {
            var filterBy = new Sandwich.CustomControls.AdvancedDataGridView.FilterBy();
            filterBy.HiddenFilter = true;
            // SingleOrDefault throws if two display columns bind to Acknowledged, and leaves
            // FilterByColumn null if none does.
            filterBy.FilterByColumn = swOrdersMainOrdersTable.DataGrid.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.Acknowledged)));
            filterBy.FilterOperator = Sandwich.CustomControls.AdvancedDataGridView.FilterOperator.Equals;
            // With Equals false, only unacknowledged rows stay visible; acknowledging completed
            // orders is what removes them from view.
            filterBy.Value = false;
            swOrdersMainOrdersTable.DataGrid.Filters.Add(filterBy);

            // NoFilter on the source filter means every order source is shown, which the checkbox
            // shows as checked; any other operator leaves it unchecked. Changing Checked here runs
            // swCBShowAlgoOrders_CheckedChanged during construction.
            if (swOrdersMainOrdersTable.OrderSourceFilter.FilterOperator == Sandwich.CustomControls.AdvancedDataGridView.FilterOperator.NoFilter)
            {
                swCBShowAlgoOrders.Checked = true;
            }
            else
            {
                swCBShowAlgoOrders.Checked = false;
            }
        }

        private void frmSWOrders_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Before Load this returns the stored layout unchanged, so closing an unloaded
                // form saves back what was already there.
                Sandwich.Forms.FormLayout layout = GetFormLayout();
                Sandwich.Forms.ApplicationLayoutManager.Instance.SaveFormLayout(layout);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(frmSWOrders_FormClosing));
            }
        }

        private async void btnOpenOTMOrders_Click(object sender, EventArgs e)
        {
            try
            {
                // The button is hidden in the constructor, so this runs only if something makes it
                // visible.
                var accounts = SandwichManager.Instance.GetAccounts();

                if (accounts.Count == 0) { return; }

                var tradeTester = new MITEVEX.Engine.Exchanges.TestFactory();

                // Accounts run one after another; the inner catch logs a failing account and moves
                // on to the next.
                foreach (var accountInfo in accounts)
                {
                    try
                    {
                        var account = accountInfo.SWExchange;

                        await tradeTester.GetTradeTester(account).OpenOutTheMoneyOrders();
                    }
                    catch (Exception ex)
                    {
                        Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnOpenOTMOrders_Click));
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnOpenOTMOrders_Click));
            }
        }

        public void SaveFormLayoutConfig()
        {
            if (_loaded == false) { return; }
        }

        public Sandwich.Forms.FormLayout GetFormLayout()
        {
            // Neither loaded nor theme-changed means the controls still hold designer defaults, so
            // the stored layout is returned as is.
            if (_loaded == false && _themeChangedBeforeLoad == false) { return ApplicationLayoutManager.Instance.GetFormLayout(this.Name); }

            var layout = new Sandwich.Forms.FormLayout();
            layout.FormName = this.Name;
            layout.FormLayoutConfigs = new List<Sandwich.Forms.FormLayoutConfig>();

            Dictionary<string, FilterBy> filters = swFilterCollectionPanel1.GetFilters();
            // Dictionary.Add throws ArgumentException if the panel already returned a filter under
            // this key; FormClosing catches and logs that, and nothing is saved.
            filters.Add(nameof(swOrdersMainOrdersTable.OrderSourceFilter), swOrdersMainOrdersTable.OrderSourceFilter);

            layout.FormLayoutConfigs.Add(new Sandwich.Forms.DataGridViewSettings
            {
                DataGridName = this.swOrdersMainOrdersTable.Name,
                DisplayColumns = this.swOrdersMainOrdersTable.DisplayColumns.ToList(),
                DisplaySettings = swOrdersMainOrdersTable.DataGrid.DisplaySettings,
                Filters = filters
            });

            return layout;
        }

        public async Task SetFormLayout(Sandwich.Forms.FormLayout layout)
        {
            try
            {
                // Stays false when no DataGridViewSettings entry names this grid, which selects
                // the default template below.
                bool layoutFound = false;

                foreach (var config in layout.FormLayoutConfigs)
                {
                    try
                    {
                        // Other config types in the same layout belong to other parts of the form.
                        if (config.LayoutConfigType != Sandwich.Forms.FormLayoutConfigType.DataGridViewSettings) { continue; }

                        var dgvConfig = config as DataGridViewSettings;

                        if (dgvConfig == null) { continue; }

                        if (dgvConfig.DataGridName == this.swOrdersMainOrdersTable.Name)
                        {
                            // Columns are applied before the flag check, so a theme change before
                            // Load keeps the saved columns and skips only the display settings.
                            await this.swOrdersMainOrdersTable.DataGrid.UpdateDisplayColumnsFrom(dgvConfig.DisplayColumns);

                            layoutFound = true;

                            if (_themeChangedBeforeLoad == false)
                            {
                                await swOrdersMainOrdersTable.DataGrid.SetDisplaySettings(dgvConfig.DisplaySettings);
                            }

                            // Cleared after the first matching config, so a later call to
                            // SetFormLayout applies display settings again.
                            _themeChangedBeforeLoad = false;

                            if (dgvConfig.Filters != null)
                            {
                                this.swFilterCollectionPanel1.SetFilters(dgvConfig.Filters);

                                // The OrderSourceFilter entry is written by GetFormLayout, not by
                                // the filter panel; only its operator is copied, and the checkbox
                                // is updated to match it.
                                if (dgvConfig.Filters.Any(x => x.Key == nameof(swOrdersMainOrdersTable.OrderSourceFilter)))
                                {
                                    // Single is safe here because dictionary keys are unique and
                                    // Any has just confirmed the key.
                                    swOrdersMainOrdersTable.OrderSourceFilter.FilterOperator = dgvConfig.Filters.Single(x => x.Key == nameof(swOrdersMainOrdersTable.OrderSourceFilter)).Value.FilterOperator;

                                    if (swOrdersMainOrdersTable.OrderSourceFilter.FilterOperator == FilterOperator.NoFilter)
                                    {
                                        swCBShowAlgoOrders.Checked = true;
                                    }
                                    else
                                    {
                                        swCBShowAlgoOrders.Checked = false;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Loggers.Instance?.LoggerSync?.Error(ex, nameof(SetFormLayout));
                    }
                }

                if (layoutFound == false)
                {
                    // Fallback for a form with no saved entry: the bundled templates are parsed
                    // from JSON and only a single "Default" template for this grid is applied.
                    List<AdvancedGridViewTemplate> lstTemplates = JsonConvert.DeserializeObject<List<AdvancedGridViewTemplate>>(AdvancedGridViewTemplate.Json);

                    // Requiring exactly one match keeps the following Single from throwing on zero
                    // or several templates.
                    if (lstTemplates != null && lstTemplates.Count(x => x.DataGridName == swOrdersMainOrdersTable.DataGrid.Name && x.TemplateName == "Default") == 1)
                    {
                        var layoutTemplate = lstTemplates.Single(x => x.DataGridName == swOrdersMainOrdersTable.DataGrid.Name && x.TemplateName == "Default");

                        await swOrdersMainOrdersTable.DataGrid.UpdateDisplayColumnsFrom(layoutTemplate.DisplayColumns);
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(SetFormLayout));
            }
        }

        private async void ucCBClearOnCompleted_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                bool clear = ucCBClearOnCompleted.Checked == true;

                // While auto-clearing is on, manual clearing is disabled; for example, checking
                // the box disables the button and acknowledges all completed orders at once.
                btnClearCompleted.Enabled = !clear;

                // Writing the setting raises its change events, whose handlers set Checked back to
                // the value just written.
                Sandwich.Forms.UserSettings.Instance.AcknowledgedOrdersOnCompletion = clear;

                if (clear == true)
                {
                    await swOrdersMainOrdersTable.AcknowledgedCompletedOrders(ClearCompletedOrderType.All);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ucCBClearOnCompleted_CheckedChanged));
            }
        }

        private async void btnCancelSelected_Click(object sender, EventArgs e)
        {
            try
            {
                await swOrdersMainOrdersTable.CancelOrders(CancelType.Selected);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnCancelSelected_Click));
            }
        }

        private async void btnCancelAll_Click(object sender, EventArgs e)
        {
            try
            {
                await swOrdersMainOrdersTable.CancelOrders(CancelType.All);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnCancelAll_Click));
            }
        }

        private async void btnClearCompleted_Click(object sender, EventArgs e)
        {
            try
            {
                await swOrdersMainOrdersTable.AcknowledgedCompletedOrders(ClearCompletedOrderType.All);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(btnClearCompleted_Click));
            }
        }

        private async void swCBShowAlgoOrders_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The checkbox only toggles the operator between NoFilter, showing every source,
                // and NotEquals; the operator is written only when it differs, and the grid is
                // refreshed in both cases.
                if (swCBShowAlgoOrders.Checked == true && swOrdersMainOrdersTable.OrderSourceFilter.FilterOperator != FilterOperator.NoFilter)
                {
                    swOrdersMainOrdersTable.OrderSourceFilter.FilterOperator = FilterOperator.NoFilter;
                }
                else if (swCBShowAlgoOrders.Checked == false && swOrdersMainOrdersTable.OrderSourceFilter.FilterOperator != FilterOperator.NotEquals)
                {
                    swOrdersMainOrdersTable.OrderSourceFilter.FilterOperator = FilterOperator.NotEquals;
                }

                // The grid is asked to process an update so that rows match the changed source
                // filter.
                await swOrdersMainOrdersTable.DataGrid.ProcessUpdate(true, false, true);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(swCBShowAlgoOrders_CheckedChanged));
            }
        }
    }
}
